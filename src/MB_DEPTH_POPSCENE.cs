/// <summary>
/// Panel depths of popups over a scene; Event puts a popup above the event guide.
/// </summary>
public enum MB_DEPTH_POPSCENE
{
    Event = 5000,
}
