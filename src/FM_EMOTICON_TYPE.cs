/// <summary>
/// Emoticon kinds sent in an echo; CHATING is typed text (FMChat.EmoticonType.kInputText).
/// </summary>
public enum FM_EMOTICON_TYPE
{
    CHATING = (int)FMChat.EmoticonType.kInputText,
}
