/// <summary>
/// Declares byte-backed chat options and the integer enums for chat type, cooldown, popup, action
/// item and AI emoticon and chat kinds, each numbered upward from an explicit start.
/// </summary>
public enum FM_Chat_Option : byte
{
    None = 0,
    TeamA,
    TeamB,
}

public enum FM_CHAT_TYPE 
{
    All = 0,
    Team,
    Couple,
}
public enum FM_COOLTIME_TYPE
{
    MoneyShop = 0,
    INGAME_STARTITEM_SHOP,
    COMPETITION,
}


public enum FM_COMMON_POPUPTYPE
{
    Null = 0,
    IngameResultLevelUp = 1,
}

public enum FM_ACTION_ITEM_TYPE
{
    NULL = 0,
    SLOT = 1,
    MULTY_UP_DOWN,
    NOEXISTS_TARGET,
    USER_PASSIVE,
    SPECAILLAND,
    USER_PASSIVE_NOTURN,
    NO_EFFECT,
    OTHER_MAKE_SLOT,
}

public enum FM_AI_EMOTICONTYPE
{
    Null = 0,
    Text = 1,
    Img = 2,
}

public enum FM_AI_CHATTINGTYPE
{
    Null = 0,
    /// <summary>
    /// Ready shares 0 with Null, so the two compare equal.
    /// </summary>
    Ready = 0,
    Normal = 1,
}
