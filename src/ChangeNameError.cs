namespace KakaoGame
{
    /// <summary>
    /// Results of FuncChangeNickname: the success retcode (1) and the nickname errors 1100 to 1103
    /// (NetwriteRetCode LEGTH, TYPO, BLACK and NULL are the same numbers).
    /// </summary>
    public enum ChangeNameError
    {
        ALL_COMPLETE = 1,
        KOR_ENG_SMALL_32 = 1100,
        SPECIAL_KEY_ENG = 1101,
        ALREADY_EXISTS = 1102,
        BAN = 1103,
    }
}
