namespace DataGame
{
    /// <summary>
    /// Room status codes of a status packet after a game. The rematch refusals 11 to 14 are the
    /// reasons MBGameUserInfo.SetRematchRefuse shows a text for.
    /// </summary>
    public class STATUS_TYPE
    {
        public const int NONE = 0;
        public const int REMATCH_REMAIN = 1;
        public const int REMATCH_START = 2;
        public const int DROP_OTHER_PLAYER = 3;

        public const int REMATCH_RES_REJECT_CNL = 11;
        public const int REMATCH_RES_REJECT_FRIEND = 12;
        public const int REMATCH_RES_REJECT_TIMEOUT_NAMER = 13;
        public const int REMATCH_RES_REJECT_TIMEOUT_OTHER = 14;
    }
}
