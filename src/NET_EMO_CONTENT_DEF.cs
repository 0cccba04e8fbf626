/// <summary>
/// Emoticon kinds sent in CMD_CHAT_INGAME; NET_EMO_TICON_EX is typed text (FMChat.EmoticonType.kInputText).
/// </summary>
public static class NET_EMO_CONTENT_DEF
{
    public const int NET_EMO_TICON_EX = (int)FMChat.EmoticonType.kInputText;
}
