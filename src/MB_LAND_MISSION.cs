/// <summary>
/// Mission kinds of a land's spot effect: NORMAL shows the normal tile, the others the event tile.
/// </summary>
public enum MB_LAND_MISSION
{
    NORMAL,
}
