namespace DataGame
{
    /// <summary>
    /// Text style of a message box. The basic popup takes it where it takes the text alignment, so
    /// white text is centred (2) like the other basic popups.
    /// </summary>
    public enum MBMessageBoxTextColorType
    {
        E_MESSAGE_TEXT_COLOR_WHITE = (int)NGUIText.Alignment.Center,
    }
}
