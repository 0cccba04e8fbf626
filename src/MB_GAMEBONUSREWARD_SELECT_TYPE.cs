/// <summary>
/// Kind of bonus reward chosen after a game: a building card (sent with its card id) or any other
/// reward (sent with its data id).
/// </summary>
public enum MB_GAMEBONUSREWARD_SELECT_TYPE
{
    NONE = 0,
    BUILDING = 1,
    COMMON = 2,
}
