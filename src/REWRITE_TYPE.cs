namespace DataGame
{
    /// <summary>
    /// A player's answer to the rematch question.
    /// </summary>
    public enum REWRITE_TYPE
    {
        REGAME_REASK_NONE = 0,
        REGAME_REASK_SELCT = 1,
    }
}
