/// <summary>
/// Open state of a game money channel (MBGamePlayManager.GetOpenGameMoneyChannel).
/// </summary>
public enum eGameMoneyChannel
{
    AVAILABLE = 1,
}
