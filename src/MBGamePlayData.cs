namespace KakaoGame
{
    /// <summary>
    /// How a player enters a game.
    /// </summary>
    public class MBGamePlayData
    {
        public class EnterType
        {
            // Quick entry rejoins the running game on the configured TCP port; Connection takes 0
            // as that port.
            public const int QUICK = 0;
        }
    }
}
