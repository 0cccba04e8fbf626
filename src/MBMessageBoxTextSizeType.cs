namespace DataGame
{
    /// <summary>
    /// Font size of the message box text; the basic popups use 34, and 30 for small text.
    /// </summary>
    public enum MBMessageBoxTextSizeType
    {
        E_MESSAGE_TEXT_SIZE_SMALL = 30,
    }
}
