/// <summary>
/// Open state of a game money channel (MBGamePlayManager.GetOpenGameMoneyChannel); a channel not sent reads CLOSE.
/// </summary>
public enum MB_TYPE_GAME_MONEY_CHANNEL
{
    CLOSE = 2,
}
