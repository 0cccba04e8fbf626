/// <summary>
/// Holds the game's enumerations, most with explicit numbers that leave gaps, and NULL, NONE or MAX
/// members for empty and upper-bound values. The types share no code, and related enums give the
/// same names different numbers, so a plain cast from one to another keeps the number but changes
/// the name. MB_SCENE itself runs from -1 to 31, skipping 1, 4, 9, 13, 26 and 29, with MAX at 32,
/// one past the highest. Because NULL is -1, default(MB_SCENE) is _000_COMMON, not NULL.
/// </summary>
public enum MB_SCENE
{
    NULL = -1,
    _000_COMMON = 0,
    _002_TITLE = 2,
    _010_MAIN_MENU = 3,
    _012_WAIT_ROOM = 5,
    _013_GAME = 6,
    _014_CARD_VIEW = 7,
    _016_CARD_INFO = 8,
    _021_CARD_DECK = 10,
    _100_CHARACTER_MANAGE = 11,
    _200_DICE_MANAGE = 12,
    _401_STORE_CHARACTER = 14,
    _402_STORE_BUILDING = 15,
    _403_STORE_ENERGY = 16,
    _404_STORE_GOLD = 17,
    _405_STORE_GEM = 18,
    _500_MAILBOX = 19,
    _510_INVITE_FRIENDS = 20,
    _520_MISSION_TODAY = 21,
    _530_SYSTEM_SETTING = 22,
    _540_MISSION_FRIEND = 23,
    _LOADING = 24,
    _010_MAIN_MENU_RANKING = 25,
    _300_NATION_SKILL_MANAGE = 27,
    _030_COMPETITION = 28,
    _040_WAIT_ROOM = 30,
    _LOADING_SCENE = 31,
    MAX = 32,
}

public enum MB_SCENE_CHANGE_TYPE
{
    NULL = -1,
    CHANGE = 0,
    POP = 1,
    ADD = 2,
    POP_AND_ADD = 3,
    POP_TO_TOP = 4,
    POP_TO_TOP_AND_ADD = 5,
    POPUP_ADD = 6,
}

/// <summary>
/// Uses MB_SCENE's names but numbers them densely from 1. For example _010_MAIN_MENU is 2 here and
/// 3 in MB_SCENE, and _030_COMPETITION is 17 here and 28 there, so casting one enum to the other by
/// number lands on the wrong scene.
/// </summary>
public enum MB_SCENE_SERVER
{
    /// <summary>
    /// NULL is 0 here, so an uninitialized value reads as NULL, unlike MB_SCENE, where NULL is -1.
    /// </summary>
    NULL = 0,
    _002_TITLE = 1,
    _010_MAIN_MENU = 2,
    _021_CARD_DECK = 3,
    _100_CHARACTER_MANAGE = 4,
    _200_DICE_MANAGE = 5,
    /// <summary>
    /// _400_STORE has no member of the same name in MB_SCENE.
    /// </summary>
    _400_STORE = 6,
    _401_STORE_CHARACTER = 7,
    _402_STORE_BUILDING = 8,
    _403_STORE_ENERGY = 9,
    _404_STORE_GOLD = 10,
    _405_STORE_GEM = 11,
    _500_MAILBOX = 12,
    _510_INVITE_FRIENDS = 13,
    _520_MISSION_TODAY = 14,
    _010_MAIN_MENU_RANKING = 15,
    _300_NATION_SKILL_MANAGE = 16,
    _030_COMPETITION = 17,
}

public enum MB_SCENE_START_TYPE
{
    NONE = 0,
    FADEIN = 1,
    BLACK = 2,
}

public enum MB_SHOP_EVENTTAG
{
    NONE = 0,
    SALE = 1,
    BONUS = 2,
    /// <summary>
    /// SALE_BONUS equals SALE | BONUS (1 | 2 = 3), so combining the two bitwise gives the named
    /// member even though the enum has no Flags attribute.
    /// </summary>
    SALE_BONUS = 3,
}

/// <summary>
/// The numbers skip 16 and 21 to 23, and MAIL_BOX sits apart at 99.
/// </summary>
public enum MB_SHOP_POSITION
{
    NONE = 0,
    MAIN_MENU = 1,
    CHARACTER_SHOP = 2,
    BUILDING_SHOP = 3,
    DICE_SHOP = 4,
    IN_GAME = 5,
    PACKAGE_ITEM = 6,
    FREE_CHARACTER_SHOP = 7,
    FREE_BUILDING_SHOP = 8,
    SALE_DIAMOND_CHARACTER_SHOP = 9,
    SALE_DIAMOND_BUILDING_SHOP = 10,
    ALLIN_CARE_SHOP = 11,
    MONTHLY_AMOUNT_SHOP = 12,
    PACKAGE_ITEM_AT_SHOP = 13,
    NATION_ITEM_SHOP = 14,
    FREE_NATION_ITEM_SHOP = 15,
    CHALLENGE_TICKET_SHOP = 17,
    TROPHY_SHOP = 18,
    INGAME_STARTITEM_SHOP = 19,
    SEASON_PASS = 20,
    MONEYSHOP = 24,
    MAIL_BOX = 99,
}

/// <summary>
/// Mixes small item codes with range bounds. NATION_BUILDING_CARD_PACK_0 and _MAX bound 7001 to
/// 7023, and NATION_SKILL_0 and NATION_SKILL_MAX bound 14000 to 14999, where only the first eleven
/// skill numbers have names.
/// </summary>
public enum MB_SHOP_TYPE_ITEM
{
    NONE = 0,
    GOLD = 1,
    DIAMOND = 2,
    FRIENDPOINT = 3,
    TICKET = 4,
    ENERGY = 5,
    CHARACTER_CARD_PACK = 6,
    BUILDING_CARD_PACK = 7,
    INGAME_ITEM = 8,
    DICE = 9,
    CHARACTER = 10,
    PACKAGE = 11,
    INGAME_MONEY = 12,
    MONTHLY_AMOUNT_SHOP = 13,
    PACKAGE_ITEM_AT_SHOP = 14,
    USER_EXP_POINT = 16,
    TROPHY = 17,
    CHALLENGE_TICKET = 18,
    SEASON_PASS_TICKET = 20,
    MAGIC_BEAD = 21,
    LUCKY_BOX = 22,
    LUCKY_BOX_KEY = 23,
    CHARACTER_CARD_PACK_PREMIUM = 60,
    CHARACTER_CARD = 61,
    CHARACTER_CARD_PACK_KPOP = 62,
    CHARACTER_CARD_PACK_RION = 63,
    CHARACTER_CARD_PACK_TUBE_AP = 64,
    CHARACTER_CARD_PACK_APLUS = 65,
    CHARACTER_CARD_PACK_RION_AP = 66,
    BUILDING_CARD_PACK_PREMIUM = 70,
    BUILDING_CARD = 71,
    M_BUILDING_CARD_PACK_1 = 72,
    M_BUILDING_CARD_PACK_2 = 73,
    M_BUILDING_CARD_PACK_3 = 74,
    BUILDING_CARD_PACK_LEGEND = 75,
    CHARACTER_CARD_PACK_LEGEND = 76,
    BUILDING_CARD_BY_PARTS = 77,
    BUILDING_PARTS = 78,
    INVEN_ITEM = 81,
    EVENT_MONEY = 83,
    FREE_CHARACTER_CARD_PACK = 620,
    FREE_CHARACTER_PRIMIUM_CARD_PACK = 621,
    BUILDING_NATION_GROUP1_CARD_PACK = 701,
    BUILDING_NATION_GROUP2_CARD_PACK = 702,
    BUILDING_NATION_GROUP3_CARD_PACK = 703,
    BUILDING_NATION_GROUP4_CARD_PACK = 704,
    BUILDING_CARD_PACK_HIGHEST_1 = 706,
    BUILDING_CARD_PACK_HIGHEST_2 = 707,
    BUILDING_CARD_PACK_HIGHEST_3 = 737,
    FREE_BUILDING_CARD_PACK = 790,
    FREE_BUILDING_PRIMIUM_CARD_PACK = 791,
    /// <summary>
    /// Numbers 7002 to 7022 have no member. A cast such as (MB_SHOP_TYPE_ITEM)7010 still compiles,
    /// but Enum.IsDefined returns false for it and ToString prints the bare number.
    /// </summary>
    NATION_BUILDING_CARD_PACK_0 = 7001,
    NATION_BUILDING_CARD_PACK_MAX = 7023,
    NATION_SKILL_0 = 14000,
    NATION_SKILL_1 = 14001,
    NATION_SKILL_2 = 14002,
    NATION_SKILL_3 = 14003,
    NATION_SKILL_4 = 14004,
    NATION_SKILL_5 = 14005,
    NATION_SKILL_6 = 14006,
    NATION_SKILL_7 = 14007,
    NATION_SKILL_8 = 14008,
    NATION_SKILL_9 = 14009,
    NATION_SKILL_10 = 14010,
    NATION_SKILL_MAX = 14999,
    /// <summary>
    /// The two negative members are declared last, but member order has no effect on their values,
    /// which sit below NONE (0).
    /// </summary>
    LIMITED_EDITION_PACKAGE_ITEM_AT_SHOP = -14,
    NOT_AVAILABLE = -1,
}

public enum MB_SHOP_TYPE_PRICE
{
    NONE = 0,
    GOLD = 1,
    DIAMOND = 2,
    FRIENDPOINT_GIFTBOX = 3,
    CASH = 4,
    SNS_INVITE = 5,
    FP_BOX = 6,
    EVENT_MONEY = 7,
    STAR_POINT = 8,
    /// <summary>
    /// GAME_MONEY and TROPHY jump over 9 to 11 and 13 to 16, which have no members.
    /// </summary>
    GAME_MONEY = 12,
    TROPHY = 17,
    /// <summary>
    /// This member and the five after it have no explicit number and count up from TROPHY = 17.
    /// FREE_DICE_REWARD is 18, LIMIED_PERIOD_PIECE 19, NOT_FOR_SALE 20, MONTH_PACKAGE_0 21,
    /// MONTH_PACKAGE_1 22 and PERMANENT_CLOSED 23, so changing 17 or inserting a member above them
    /// renumbers all six.
    /// </summary>
    FREE_DICE_REWARD,
    LIMIED_PERIOD_PIECE,
    NOT_FOR_SALE,
    MONTH_PACKAGE_0,
    MONTH_PACKAGE_1,
    PERMANENT_CLOSED,
}

/// <summary>
/// Starts at 101 with no zero member, so default(MB_SKILL_GOLDKEY) is 0, which names nothing.
/// </summary>
public enum MB_SKILL_GOLDKEY
{
    PRISONEXIT = 101,
    DOUBLEDICE = 102,
    TRANSFERFREE = 103,
    INVINCIBILITY = 104,
    REALDOUBLEDICE = 105,
}

public enum MB_SLOT_REEL_TYPE
{
    NULL = -1,
    USER_CARD = 0,
    CHANCE_CARD = 1,
    FREE_CARD = 2,
    SUPER_CARD = 3,
    MULTY_CARD = 4,
    NATION_CARD = 5,
    VILLA_CARD = 6,
    BD_CARD = 7,
    HOTEL_CARD = 8,
    LANDMARK_CARD = 9,
    TUTO_FREE_CARD = 10,
    MULTY_VALUE_CARD = 11,
    GOLD_CARD = 12,
    FAIL_CARD = 13,
}

public enum MB_SNS_MESSAGE_TYPE
{
    INVITE = 0,
    SEND = 1,
    WAKE = 2,
    REQUEST = 3,
    /// <summary>
    /// NONE has no explicit number and follows REQUEST = 3, so it is 4. Since INVITE is 0, a
    /// default value reads as INVITE, not NONE.
    /// </summary>
    NONE,
}

public enum MB_STAT_TYPE
{
    DICE = 0,
    FRIENDS = 1,
}

public enum MB_SlotType
{
    NORMAL = 0,
    MINI = 1,
}

public enum MB_TAB_STYLE
{
    MOVE = 0,
    BUTTON = 1,
}

/// <summary>
/// Backed by byte, so every member must fit 0 to 255. COMM_NULL takes the top value 255, while the
/// zero default is COMM_CONNECT.
/// </summary>
public enum MB_TCP_MSG_TYPE : byte
{
    COMM_NULL = 255,
    COMM_CONNECT = 0,
    COMM_PING = 1,
    COMM_DISCONNECT = 2,
    COMM_ERROR = 3,
    COMM_ZOMBIE = 4,
    COMM_JOIN_ROOM = 5,
    COMM_EXIT_ROOM = 6,
    COMM_ROOM_GAMESTART = 7,
    COMM_ROOM_INFO = 8,
    COMM_ROOM_DATA_ECHO = 9,
    COMM_ROOM_GAME_END = 10,
    COMM_ROOM_INGAME_START = 11,
    COMM_ROOM_SELECT_FIRST = 12,
    COMM_ROOM_EXIT_OTHER = 13,
    COMM_USER_CARD_DECK = 14,
    COMM_GAME_LAND_INFO = 15,
    COMM_GAME_DICE_ROLL = 16,
    COMM_GAME_READY = 17,
    COMM_GAME_READY_CANCEL = 18,
    COMM_GAME_CHANGE_TEAM = 19,
    COMM_ROOM_SIZE_CHANGE = 20,
    COMM_ROOM_KICK_USER = 21,
    COMM_TURNFINISH_BAN_WAIT = 22,
    COMM_GAME_BONUS_REWARD = 23,
    COMM_GAME_BONUS_REWARD_SELECT = 24,
    COMM_GAME_BONUS_REWARD_ITEM = 25,
    COMM_GAME_BONUS_REWARD_ADD_TICKET = 26,
    COMM_ROOM_BUY_ITEM = 27,
    COMM_ROOM_STATUS_CHANGE = 28,
    COMM_GAME_AUTOPLAY_CHANGE = 29,
    COMM_GAME_OPENCARD_CHANGE = 30,
    COMM_GAME_ALL_LAND_INFO = 31,
    COMM_GAME_LAST_PLAY = 32,
    COMM_GAME_LAST_PLAY_RESTART = 33,
    COMM_ROOM_INVITE_FRIEND_LIST = 34,
    COMM_ROOM_INVITE_REQ = 35,
    COMM_ROOM_INVITE_RES = 36,
    COMM_ROOM_HOST_MOVE_SLOT_REQ = 37,
    COMM_GAME_LAST_CARD_DECK = 38,
    COMM_ROOM_OPEN_STATUS_CHANGE = 39,
    COMM_GAME_EXIT = 40,
    COMM_ROOM_DEBUG = 41,
    COMM_GAME_TUTORIAL = 42,
    COMM_GAME_USER_INFO = 43,
    COMM_RE_WAIT_ROOM = 44,
    COMM_DUPLICATE_PLAYER = 45,
    COMM_GAME_SPECIAL_LAND_INFO = 46,
    COMM_GAME_DAY_EVENT = 47,
    COMM_GAME_RESERVATION_EXIT = 48,
    COMM_GAME_CHECK_START = 49,
    COMM_MATCHING_START = 50,
    /// <summary>
    /// 51 has no member between COMM_MATCHING_START (50) and this code.
    /// </summary>
    COMM_GAME_RESULT_REWORD_BD_PACK = 52,
    COMM_GAME_USER_BD_LIST = 53,
    COMM_USER_INFO_NOT_HAVE = 54,
    COMM_GAME_SLOT_DEFALT_LIST = 55,
    COMM_WAITROOM_USER_INFO = 56,
    COMM_GAME_END_WAIT_BAN = 57,
    COMM_RESTART_LADDER_INFO = 58,
    COMM_GAME_USER_SET_GAGETIME = 59,
    COMM_GAME_GAGE_TIMEOUT = 60,
    COMM_ROOM_INVITE_CANCEL = 61,
    COMM_GAME_ALL_LAND_INFO_DETAIL = 62,
    COMM_ROOM_ITEM_REPURCHASE = 63,
    COMM_ROOM_ITEM_FREE = 64,
    COMM_GAME_CHAT_INFO = 65,
    COMM_GAME_GET_ROUND_KEY = 66,
    COMM_ROOM_MATCHING_FORCEJOIN = 67,
    COMM_GAME_USER_IS_AI = 68,
    COMM_GAME_LAND_EVENT = 69,
    COMM_ROOM_EXIT_TIMEOUT = 70,
    COMM_ROOMITEM_BUFF = 71,
    COMM_GAME_ALL_LAND_INFO_NATIONITEM = 72,
    COMM_COMPETITION_MATCH_CANCEL = 73,
    COMM_COMPETITION_ORDER_INFO = 74,
    COMM_COMPETITION_ORDER_SELECT = 75,
    COMM_COMPETITION_ORDER_RESULT = 76,
    COMM_GAME_LAND_INFO_DETAIL = 77,
    COMM_GAME_TIME_OVER_SEC = 78,
    COMM_GAME_SPECIAL_LAND_INFO_NEW = 79,
    COMM_GAME_USER_INFO_V2 = 80,
    COMM_WAITROOM_USER_INFO_V2 = 81,
    COMM_HUD_SKILL_INFO = 82,
    COMM_ORDER_SYNC = 83,
    /// <summary>
    /// Codes 84 to 86 have no member.
    /// </summary>
    COMM_FRIENDLY_ROOM = 87,
    COMM_COMPETITION_ROOM = 88,
    COMM_ROOM_INFOV2 = 89,
    COMM_MATCHING_ROOM = 90,
    COMM_MATCHING_CANCEL = 91,
    COMM_MATCHING_INVITE_RES_S2 = 92,
    COMM_MATCHING_TEAM_INFO_S2 = 93,
    COMM_MATCHING_INFO_CHANGE_S2 = 94,
    COMM_MATCHING_READY = 95,
    COMM_REGAME_SELECT_S2 = 96,
    COMM_REGAME_INFO_S2 = 97,
    COMM_REGAME_STATUS_S2 = 98,
    COMM_REGAME_BUYITEM_DONE = 99,
    COMM_TEMP_START = 100,
    COMM_ROOM_CHANGE_HOST = 101,
    /// <summary>
    /// These three COMM_ codes, 196, 198 and 200, sit above the 102 block, which
    /// COMM_ROOM_CHANGE_HOST (101) borders from below.
    /// </summary>
    COMM_CLIENT_SUSPEND = 196,
    COMM_DESTROY_ROOM = 198,
    COMM_ECHO = 200,
    /// <summary>
    /// Client-to-server messages, numbered from 102 in the free range 102 to 195.
    /// </summary>
    COMPETITION_CANCEL = 102,
    COMMON_SUSPEND = 103,
    /// <summary>
    /// PING (104) and COMM_PING (1) are separate codes, as are ROOM_CHANGE_HOST (114) and
    /// COMM_ROOM_CHANGE_HOST (101).
    /// </summary>
    PING = 104,
    MATCHING_RESPONSE = 105,
    MEMBER_RULE_CHANGE = 106,
    MATCH_CHANGE = 107,
    ROOM_WAITING = 108,
    ROOM_COM_WAITING = 109,
    ROOM_JOIN_RECONNECT = 110,
    ROOM_EXIT = 111,
    MEMBER_GAMEMONEY = 112,
    ROOM_USER_KICK = 113,
    ROOM_CHANGE_HOST = 114,
    MEMBER_INVITAION_LIST_REQ = 115,
    GAME_TURN_FINISHED_TIME_DELAY = 116,
    ROOM_START = 117,
    ROOM_RESTART = 118,
    GAME_START_READY = 119,
    ROOM_TEAM_CHANGE = 120,
    INVITATION_WAITING_ROOM_CANCEL = 121,
    ROOM_WAITING_CANCEL = 122,
    ROOM_WAITING_REQ = 123,
    CHANGE_HOST_USER = 124,
    TEST_START = 125,
    GAME_CHEAT_REQUEST = 126,
    ROOM_WAITING_RES = 127,
    MEMBER_REGAME_BUY_ITEM = 128,
    MEMBER_REGAME_SELECT = 129,
    READY = 130,
    GAME_ALL_LANDINFO = 131,
    GAME_AUTOPLAY = 132,
    GAME_RE_ALL_LANDINFO = 133,
    GAME_DICE = 134,
    GAME_BONUSREWARD = 135,
    GAME_S2BONUSREWARD = 136,
    GAME_S2BONUSREWARD_EXPAND = 137,
    GAME_S2BONUSREWARD_ADDTICKET = 138,
    S2ROOM_BUY_ITEM = 139,
    S2ROOM_ITEM_REPURCHASE = 140,
    S2GDESTROY = 141,
    OPCODE_ROOM_AI_CHATTING = 142,
    OPCODE_ROUND_KEY = 143,
    OPCODE_ROOM_OPEN = 144,
    OPCODE_ROOM_INVITE_FRIEND = 145,
    OPCODE_ROOM_INVITE_RESPOND = 146,
    OPCODE_ROOM_INVITE_RESPOND_S2 = 147,
    CMD_CHANGE_OPENCARD_WAY = 148,
    CMD_BANKRUPT_GAME_EXIT = 149,
    CMD_INGAME_EVENT_TUTORIAL_STATE = 150,
    CMD_EVENT_LAND_INFO_NEW = 151,
    CMD_RESRVATION_EXIT = 152,
    CMD_CHECK_START = 153,
    CMD_REMOTE_AUTO_START = 154,
    CMD_GAME_RESULT_REWARD_PACK = 155,
    CMD_USER_DB_LIST = 156,
    CMD_SLOT_REEL_DB_LIST = 157,
    CMD_USER_INFO = 158,
    CMD_ORDER_SELECT_CARD_INFO = 159,
    CMD_USER_INFO_IN_ROOM = 160,
    CMD_COMPETITION_REMAIN_TIME = 161,
    CMD_TIMEGAUGE_TIME = 162,
    CMD_EXIT_ROOM_TO_SERVER_CHANGE = 163,
    CMD_SERVER_COMMON = 164,
    CMD_CHAT_ON_OFF = 165,
    CMD_CHAT_INGAME = 166,
    DATA = 167,
    RWAIT_ROOM = 168,
    ROOM_INFO = 169,
    MSG_CLIENT_ECHO = 170,
    /// <summary>
    /// The client block ends at 171, so 172 to 195 stay free below COMM_CLIENT_SUSPEND (196).
    /// </summary>
    FM_ROOM_ECHO_CHEAT = 171,
}

/// <summary>
/// Team A holds values 0 and 1 and team B holds 2 and 3, so value / 2 gives 0 for A and 1 for B.
/// MAX equals the four seats.
/// </summary>
public enum MB_TEAM
{
    NULL = -1,
    TEAM_A_1 = 0,
    TEAM_A_2 = 1,
    TEAM_B_1 = 2,
    TEAM_B_2 = 3,
    MAX = 4,
}

public enum MB_TYPE_CHANNEL
{
    /// <summary>
    /// NONE is -1, so a default MB_TYPE_CHANNEL is PRACTICE.
    /// </summary>
    NONE = -1,
    PRACTICE = 0,
    BEGINNER = 1,
    NORMAL = 2,
    EXPERT = 3,
    FOUR = 4,
    FIVE = 5,
    SIX = 6,
    SEVEN = 7,
}

/// <summary>
/// No member is 0, so a default MB_TYPE_PLAY is neither TYPE_NULL nor a play type.
/// </summary>
public enum MB_TYPE_PLAY
{
    TYPE_NULL = -1,
    SINGLE = 1,
    TEAM = 2,
}

public enum MB_USER_TYPE
{
    LOCAL = 0,
    NETWORK = 1,
    DEVICE_AI = 2,
    /// <summary>
    /// MAX equals the count of the three user types.
    /// </summary>
    MAX = 3,
}

public enum MissionKind
{
    Null = 0,
    Daily = 1,
    Week = 2,
    AchiveMent = 3,
}

public enum MissionSceneLink
{
    Null = 0,
    Main = 1,
    MainGift = 2,
    Refill = 3,
    Frineds = 4,
    FrinedsEnhancement = 5,
    FrinedsSynthesis = 6,
    FriendGacha = 7,
    Dice = 8,
    LandMark = 9,
    LandMarkGacha = 10,
    ShopCon = 11,
    ShopRuby = 12,
    Channel = 13,
    FriendsMissionPopup = 14,
}

public enum MissionType
{
    Achivement = 0,
    dailyMission = 1,
    weeklyMission = 2,
    friendMission = 3,
    diceMission = 4,
}

public enum PACKET_ECHO_TYPE : byte
{
    NULL = 0,
    SPEED_SELECT = 1,
    SPMISSION_SELECT = 2,
    SKILL_SELECT = 3,
    SKILL_SELECT_V2 = 4,
    /// <summary>
    /// Backed by byte, with MAX at the byte's top value 255 and 5 to 254 unnamed.
    /// </summary>
    MAX = 255,
}

public enum PACKET_TYPE
{
    NULL = 0,
    CHEAT = 1,
}

/// <summary>
/// Building packs occupy 0 to 12 and character packs 13 to 22. MAX = 23 equals the number of
/// members other than NONE and MAX.
/// </summary>
public enum PACK_TYPE
{
    NONE = -1,
    BUILDING = 0,
    BUILDING_5 = 1,
    BUILDING_10 = 2,
    BUILDING_30 = 3,
    BUILDING_PREMIUM_5 = 4,
    BUILDING_PREMIUM_10 = 5,
    BUILDING_PREMIUM_30 = 6,
    BUILDING_PREMIUM = 7,
    BUILDING_LEGEND = 8,
    BUILDING_NATION_GROUP_1 = 9,
    BUILDING_NATION_GROUP_2 = 10,
    BUILDING_NATION_GROUP_3 = 11,
    BUILDING_NATION_GROUP_4 = 12,
    CHARACTER = 13,
    CHARACTER_5 = 14,
    CHARACTER_10 = 15,
    CHARACTER_30 = 16,
    CHARACTER_PREMIUM_5 = 17,
    CHARACTER_PREMIUM_10 = 18,
    CHARACTER_PREMIUM_30 = 19,
    CHARACTER_PREMIUM = 20,
    CHARACTER_LEGEND = 21,
    CHARACTER_PACKAGE = 22,
    MAX = 23,
}

public enum PRATICE_CONNECT
{
    NULL = 0,
    SEND_CONNECT = 1,
    CONNECT = 2,
    SEND_MAKE_ROOM = 3,
    MAKE_ROOM = 4,
    GAME_START = 5,
    DIRECT_GAME_START = 6,
}

public enum PURCHASE_INVITE_TYPE
{
    BUILDING_MIX = 0,
    BUILDING_UPGRADE = 1,
    CHARACTER_LEVELUP = 2,
    CHARACTER_MIX = 3,
    INGAME_ITEM = 4,
}

public enum REWARD_SELECT_TYPE
{
    NULL = 0,
    CARD_SELECT = 1,
    ONE_MORE = 2,
    CARD_SELECT_END = 3,
}

public enum ROULETTE_SPEED
{
    NORMAL = 0,
    NORMAL_MIDDLE = 1,
    MIDDLE = 2,
    MIDDLE_FAST = 3,
    FAST = 4,
    CUSTOM = 5,
}

/// <summary>
/// SEAT_STATE and WAIT_CHAR_UI_STATE share names but not numbers. eClose is 0 here and 1 there,
/// eOpen 1 and 3, eInviteSelecting 2 and 6, and eInviteWaiting 3 and 7, so a cast between them
/// changes the state.
/// </summary>
public enum SEAT_STATE
{
    eClose = 0,
    eOpen = 1,
    eInviteSelecting = 2,
    eInviteWaiting = 3,
    eSeatDonw = 4,
}

public enum STATUS_BAR_COLOR
{
    BLUE = 0,
    GREEN = 1,
    RED = 2,
    GRAY = 3,
}

public enum SendTimeCheckType
{
    Null = 0,
    Comm_Connect = 1,
    Join_Room = 2,
    Exit_Room = 3,
}

public enum ServerChangeState
{
    NULL = -1,
    REQUEST_DISCONNECT = 0,
    WAITING_DISCONNECT = 1,
    REQUEST_CONNECT = 2,
    WAITING_CONNECT = 3,
    COMPLETE_CONNECT = 4,
    ERROR = 5,
}

/// <summary>
/// Starts at 1 with Max one past the last member, so the default 0 names nothing.
/// </summary>
public enum SkillPart
{
    SkillBase = 1,
    SkillNoneFree = 2,
    Max = 3,
}

public enum SocialType
{
    None = 0,
    Kakao = 1,
    Facebook = 2,
    Google = 3,
    /// <summary>
    /// MAX equals the count of members from None to Google.
    /// </summary>
    MAX = 4,
}

/// <summary>
/// NULL is -2 and no member is 0, so a default value is neither NULL nor a tutorial. The named
/// values skip 2 to 4 and 9 to 10, and MAX sits at 12.
/// </summary>
public enum TutorialType
{
    NULL = -2,
    INGAME = 1,
    END = 5,
    MENU_TUTORIAL = 6,
    CHANNEL_TUTORIAL = 7,
    READYROOM_TUTORIAL = 8,
    RESULT_TUTORIAL = 11,
    MAX = 12,
}

/// <summary>
/// The thresholds rise from 100 through 1000 and 2000 to 5000, and USER_BUNDLE_MAX sits one above
/// the last.
/// </summary>
public enum USER_BUNDLE_STATE
{
    NONE = 0,
    USER_BUNDEL_MONEY = 100,
    USER_BUNDLE_GOLD_MONEY = 1000,
    USER_BUNDLE_GOLD = 2000,
    USER_BUNDLE_RICH = 5000,
    USER_BUNDLE_MAX = 5001,
}

public enum WAIT_CHAR_UI_ACTION
{
    eNone = 0,
    eLoading = 1,
}

public enum WAIT_CHAR_UI_STATE
{
    eNone = 0,
    eClose = 1,
    eNotUse = 2,
    eOpen = 3,
    eSeatDown = 4,
    eMatching = 5,
    eInviteSelecting = 6,
    eInviteWaiting = 7,
}

public enum WAIT_ROOM_ITEM_BTN_STATE
{
    eClose = 0,
    eOpen = 1,
    eGotit = 2,
    eNoMoney = 3,
}

public enum WAIT_ROOM_MODE
{
    eChannel = 0,
    eWaitRoom = 1,
}

public enum WAIT_ROOM_NETWORK
{
    eNone = 0,
    ePurchaseItem = 1,
    eUserInfo = 2,
    eStatChange = 3,
    eSeatState = 4,
    eMaxPlayer = 5,
    eChangeTeam = 6,
    eCheckStart = 7,
    eInviteFriend = 8,
    eCancelInvite = 9,
    eRepurchase = 10,
}

public enum eFEVER_GAUGE
{
    FEVERGAUGE_INIT = 0,
    FEVERGAUGE_PASSAGE = 1,
    FEVERGAUGE_LANDMARK_FAIL = 2,
    FEVERGAUGE_TAX = 3,
    FEVERGAUGE_PRISON = 4,
    FEVERGAUGE_STEAL_LAND = 5,
    FEVERGAUGE_BDSLOT_FAIL = 6,
    FEVERGAUGE_LADDER_FAIL = 7,
    FEVERGAUGE_BONUS_BUILDING = 8,
    FEVERGAUGE_MULTI_BUILD = 9,
}

/// <summary>
/// Success results are 1 and 3 with DICE_RESULT_FEVER at 2 between them, so a range test such as
/// value &gt;= 1 includes the fever result. The hack result is the only negative value.
/// </summary>
public enum eGAME_DICE_RESULT_TYPE
{
    DICE_RESULT_HACK = -1,
    DICE_RESULT_CONTROL_FAIL = 0,
    DICE_RESULT_CONTROL_SUCCESS1 = 1,
    DICE_RESULT_FEVER = 2,
    DICE_RESULT_CONTROL_SUCCESS3 = 3,
}

public enum eGAME_RESULT_TYPE
{
    GAME_RESULT_TYPE_TURN_END = 0,
    GAME_RESULT_TYPE_BANKRUPT = 1,
    GAME_RESULT_TYPE_LINE = 2,
    GAME_RESULT_TYPE_FESTIVAL = 3,
    GAME_RESULT_TYPE_COMBO = 4,
    GAME_RESULT_TYPE_CHONGTONG = 5,
    GAME_RESULT_TYPE_TIMEOVER = 6,
}

/// <summary>
/// Numbered 0 to 40 without gaps, with Null as the zero default.
/// </summary>
public enum eKaKaoEventType
{
    Null = 0,
    open_bead_event = 1,
    open_Limited = 2,
    open_Limited_txt1 = 3,
    open_Limited_txt2 = 4,
    open_badge_event = 5,
    open_InviteFriend = 6,
    open_Shop_Landmark_Normal_EventUI = 7,
    open_Shop_Landmark_Primium_EventUI = 8,
    open_Shop_Landmark_Luxury_EventUI = 9,
    open_Shop_Friends_Normal_EventUI = 10,
    open_Shop_Friends_Primium_EventUI = 11,
    open_Shop_Skill_Primium_EventUI = 12,
    main_Event_Btn = 13,
    gamePlay_Event_Icon = 14,
    social_Event_Icon = 15,
    server_change_info = 16,
    event_gameplay_icon_season_match = 17,
    event_gameplay_icon_friend = 18,
    event_gameplay_icon_challenge = 19,
    review_link = 20,
    open_Limited2 = 21,
    force_buy_land = 22,
    optionKey_ver_1_1_3 = 23,
    gamePlay_Event_Icon_speed = 24,
    main_slot_Btn = 25,
    buy_in_recommend = 26,
    main_skill_btn_update = 27,
    random_item_info_skill = 28,
    main_building_btn_update = 29,
    main_sns_event_btn = 30,
    gameplay_event_icon_competition = 31,
    delete_main_competition_btn = 32,
    mode_competition_btn_event = 33,
    skill_tooltip = 34,
    main_event_drop = 35,
    lobby_event_icon_priority = 36,
    lobby_icon_emoticon = 37,
    lobby_icon_luckybox = 38,
    lobby_icon_season2_guide = 39,
    lobby_icon_web_event = 40,
}

public enum eLAST_PANG_GAMETYPE
{
    LAST_PANG_GAMETYPE_READY = 0,
    LAST_PANG_GAMETYPE_LEADER_WAIT = 1,
    LAST_PANG_GAMETYPE_JOINER_WAIT = 2,
    LAST_PANG_GAMETYPE_YES = 3,
    LAST_PANG_GAMETYPE_NO = 4,
    LAST_PANG_GAMETYPE_PLAY = 5,
    LAST_PANG_GAMETYPE_GAME_END = 6,
    LAST_PANG_GAMETYPE_FORCE_STOP = 7,
}

/// <summary>
/// TYPE_MAX equals the count of the thirteen map types 0 to 12.
/// </summary>
public enum eMAP_TYPE
{
    TYPE_START = 0,
    TYPE_NORMAL = 1,
    TYPE_CHANCE = 2,
    TYPE_PRISON = 3,
    TYPE_OLYMPIC = 4,
    TYPE_TRAVEL = 5,
    TYPE_BANK = 6,
    TYPE_GIVE = 7,
    TYPE_BANK_1LV = 8,
    TYPE_BANK_2LV = 9,
    TYPE_BANK_3LV = 10,
    TYPE_GOLDKEY = 11,
    TYPE_LUCKY = 12,
    TYPE_MAX = 13,
}

/// <summary>
/// The value cannot be read from the name. M05 to M25 equal the suffix minus 4 (M05 = 1, M25 = 21),
/// but there is no M26, so from M27 on the value is the suffix minus 5 (M27 = 22, M33 = 28).
/// </summary>
public enum eModelKind
{
    None = 0,
    M05 = 1,
    M06 = 2,
    M07 = 3,
    M08 = 4,
    M09 = 5,
    M10 = 6,
    M11 = 7,
    M12 = 8,
    M13 = 9,
    M14 = 10,
    M15 = 11,
    M16 = 12,
    M17 = 13,
    M18 = 14,
    M19 = 15,
    M20 = 16,
    M21 = 17,
    M22 = 18,
    M23 = 19,
    M24 = 20,
    M25 = 21,
    M27 = 22,
    M28 = 23,
    M29 = 24,
    M30 = 25,
    M31 = 26,
    M32 = 27,
    M33 = 28,
}

public enum eOpenKakaoPage
{
    eNone = 0,
    eEvent = 1,
    eNotice = 2,
}

/// <summary>
/// Values 1 to 5 have no member.
/// </summary>
public enum eREWARDGROUP
{
    kNONE = 0,
    kFRIEND = 6,
    kLANDMARK = 7,
}

/// <summary>
/// Each level's value equals its suffix, 0 to 7.
/// </summary>
public enum eROOM_LEVEL
{
    ROOM_LEVEL_0 = 0,
    ROOM_LEVEL_1 = 1,
    ROOM_LEVEL_2 = 2,
    ROOM_LEVEL_3 = 3,
    ROOM_LEVEL_4 = 4,
    ROOM_LEVEL_5 = 5,
    ROOM_LEVEL_6 = 6,
    ROOM_LEVEL_7 = 7,
}

public enum eRightIcon
{
    kFriendMission = 0,
    kSNS = 1,
    kWorldCup = 2,
    kStarPoint = 3,
    kDownImage = 4,
    kNew = 5,
    kEmoticon = 6,
}

public enum eTopInfo
{
    kLevel = 0,
    kGold = 1,
    kDiamond = 2,
    kBuild = 3,
    kMoney = 4,
    kClose = 5,
    /// <summary>
    /// kMax equals the count of the six entries 0 to 5.
    /// </summary>
    kMax = 6,
}
