namespace KakaoGame
{
    /// <summary>
    /// Results of FuncChangeNickname: the success retcode (1) and the nickname errors, the retcodes
    /// that NetwriteRetCode names.
    /// </summary>
    public enum ChangeNameError
    {
        ALL_COMPLETE = 1,
        KOR_ENG_SMALL_32 = (int)NetwriteRetCode.LEGTH,
        SPECIAL_KEY_ENG = (int)NetwriteRetCode.TYPO,
        ALREADY_EXISTS = (int)NetwriteRetCode.BLACK,
        BAN = (int)NetwriteRetCode.NULL,
    }
}
