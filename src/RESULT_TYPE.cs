namespace DataGame
{
    /// <summary>
    /// Result byte of a reply packet; any other value is an error code.
    /// </summary>
    public enum RESULT_TYPE
    {
        SUCCESS = 0,
    }
}
