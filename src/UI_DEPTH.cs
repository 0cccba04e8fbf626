/// <summary>
/// Widget depths of the game scene UI.
/// </summary>
public enum UI_DEPTH
{
    MBORDERSELECT_BACKBLUR,
}
