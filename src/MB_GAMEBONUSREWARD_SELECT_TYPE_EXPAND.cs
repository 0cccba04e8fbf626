/// <summary>
/// What an expanded bonus reward is taken as.
/// </summary>
public enum MB_GAMEBONUSREWARD_SELECT_TYPE_EXPAND
{
    NONE = 0,
    MONEY = 1,
    TICKET = 2,
}
