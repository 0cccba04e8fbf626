/// <summary>
/// Server retcodes of the nickname and nation skill requests. The nickname codes are the 1100 to
/// 1103 that RequestFuncChangeNicknameByItem ignores, in the order of the texts Scene010MainMenu
/// shows for them; the nation skill codes are those Scene300SkillManage.PushErrorPopup_NetworkHTTP
/// shows a text for.
/// </summary>
public enum NetwriteRetCode
{
    LEGTH = 1100,
    TYPO = 1101,
    BLACK = 1102,
    NULL = 1103,

    FIND_MINE_NATION_ITEM = 1210,
    ALREADY_EQUIP_S01_NATIONITEM = 1211,
    NO_SK161 = 1212,
    UPDATE_MINE_NATION_ITEM = 1214,
    NOT_ENOUGH_MONEY = 1215,
    ALREADY_IS_FINAL_LEVEL = 1216,
    VALUE_NOT_MAX = 1217,
    NOT_ENOUGH_MATERIAL = 1218,
    IS_MAX_GRADE = 1220,
    EMPTY_SELL_ARRAY = 1221,
    OVER_EXPAND_COUNT = 1223,
    OVER_EQUIPPED_COUNT = 1308,
    NATION_ITEM_CODE_NOT_MATCH = 1309,
}
