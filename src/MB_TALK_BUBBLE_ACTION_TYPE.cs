/// <summary>
/// Warning effect kinds on a land: ME shows the remaining effect after a delay, REI the get effect at once.
/// </summary>
public enum MB_TALK_BUBBLE_ACTION_TYPE
{
    ME,
    REI,
}
