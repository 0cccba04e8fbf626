/// <summary>
/// Shared integer-backed enumerations naming game states, UI and tutorial keys, skills, mail kinds,
/// resources, animation options and camera layers, plus two small interfaces for callbacks and text
/// access. The types carry no logic. Code elsewhere stores, compares and casts these values, so
/// each member's number matters as much as its name. Where numbering starts at 0, a trailing MAX or
/// Max equals the count of members before it; here MAX is 5, one past the five chat slots. A field
/// of any of these types defaults to 0, which is not the NULL member in enums that put NULL at -1.
/// </summary>
public enum FM_EMOTICONTEXT
{
    EDIT_CHAT_1,
    EDIT_CHAT_2,
    EDIT_CHAT_3,
    EDIT_CHAT_4,
    EDIT_CHAT_5,
    MAX,
}

public enum FM_EVENTLAND_TYPE
{
    Null,
    MainEventPlace,
    SubEventPlace,
    MultyEventPlace,
    Max,
}

public enum FM_EVENT_GUIDE
{
    LandMarkInfo,
    Max,
}

public enum FM_EVENT_TUTORIAL
{
    PrisonSelect,
    LuckArrival,
    LastPang,
    ConArrival,
    BonusCard,
    Mission,
    BuyLand,
    OtherBuyLand,
    DiceControlUse,
    TeamSame,
    TeamOther,
    FeverDiceFull,
    FeverDiceGauge,
    Max,
}

public enum FM_FREESHOP_POS
{
    NONE,
    BUILDING_SHOP,
    CHRACTER_SHOP,
    SKILL_SHOP,
}

public enum FM_GAUGE_TYPE
{
    Null,
    DICE,
    SPEED,
    MAX,
}

public enum FM_IMG_TYPE
{
    colorUse,
    colorNotUse,
}

public enum FM_INGAME_AICHAT_STATE
{
    Null,
    NoOwnerBuy,
    OtherLandArrival,
    BonusCard,
    LandAndMulty,
}

public enum FM_INGAME_CHAT_TARGET
{
    Null,
    Me,
    Other,
    MeAndOther,
}

public enum FM_LandMarkPlace
{
    Landmark,
    Result,
    Collection,
}

public enum FM_MENU_TUTOBALLOON
{
    Null,
    Scene010_0,
    Scene010_1,
    Scene011_0,
    Scene011_1,
    Scene011_2,
    Scene011_3,
    Scene011_4,
    Scene011_5,
    Scene011_6,
    Scene011_7,
    Scene011_8,
    Scene012_0,
    Scene012_1,
    Scene012_2,
    Scene012_3,
    InGameResultCard_0,
    InGameResultCard_1,
    shop_0,
    shop_1,
    FreeCardResult_0,
    FreeCardResult_1,
    Scene040_0,
    Scene040_1,
}

public enum FM_MailType
{
    None,
    Normal,
    Social,
    MESSAGE,
}

public enum FM_Main_Tuto_Step
{
    None,
    Ready,
    IngameResult,
    Shop,
    FreeCardResult,
    FriendMission,
    MainProccess,
    Max,
}

public enum FM_MoneyPos
{
    None,
    LeftUp,
    LeftDown,
    RightUp,
    RightDown,
    Max,
}

public enum FM_MultyMoneyProcess
{
    OneToAll,
    AllToAll,
    AllToOne,
}

public enum FM_TCP_USER_STATE
{
    Null,
    Connect,
    JoinRoom,
    IngameStart,
}

public enum FM_TOOL_TIP
{
    Money,
    FriendsLock,
    LandMarkUpgrade,
    MainLandMark,
    Max,
}

public enum FM_TUTORIAL_DESCRIPTION
{
    WaitRoomRankDefault,
    WaitRoomRankGameSetting,
    WaitRoomFriendlyDefault,
    WaitRoomFriendlyGameSetting,
    OpenCardPackGuide,
    SeasonPass,
    FriendsScene,
    LandmarkBase,
    LandMarkHave,
    LandMarkMore,
    LandMarkNoHave,
    /// <summary>
    /// LandMarkShop is pinned to 10, the value LandMarkNoHave already gets by counting, so the two
    /// names are equal as values and Enum.ToString on 10 may return either one. Counting resumes
    /// from 11 at SkillScene.
    /// </summary>
    LandMarkShop = 10,
    SkillScene,
    SkillSceneNoneFree,
    Adventure,
    Adventure2,
    LandMarkCollection,
    LandMarkCollectionReward,
    /// <summary>
    /// The thirteen names from PrisonSelect to FeverDiceGauge follow FM_EVENT_TUTORIAL in the same
    /// order but start at 17 instead of 0, so a plain cast between the two enums does not keep the
    /// name. Max here is 33.
    /// </summary>
    PrisonSelect,
    LuckArrival,
    LastPang,
    ConArrival,
    BonusCard,
    Mission,
    BuyLand,
    OtherBuyLand,
    DiceControlUse,
    TeamSame,
    TeamOther,
    FeverDiceFull,
    FeverDiceGauge,
    GameMode,
    CurrentTierIndex,
    Season2Guide,
    Max,
}

public enum GAME_LAND_MISSION
{
    GAME_LAND_MISSION_NULL,
    GAME_LAND_MISSION_GOLD_10,
    GAME_LAND_MISSION_GOLD_30,
    GAME_LAND_MISSION_GOLD_50,
    GAME_LAND_MISSION_DIA_1,
    GAME_LAND_MISSION_DIA_3,
    GAME_LAND_MISSION_CASH_100000,
    GAME_LAND_MISSION_CASH_300000,
    GAME_LAND_MISSION_CASH_500000,
    GAME_LAND_MISSION_MULTIPLE_1,
    GAME_LAND_MISSION_MULTIPLE_2,
    GAME_LAND_MISSION_MULTIPLE_3,
    GAME_LAND_MISSION_EXP_3,
    GAME_LAND_MISSION_EXP_5,
    GAME_LAND_MISSION_FP_5,
    GAME_LAND_MISSION_FP_10,
    GAME_LAND_MISSION_PLUS_DICE,
    GAME_LAND_MISSION_OLYMPIC,
    GAME_LAND_MISSION_TRAVEL,
    GAME_LAND_MISSION_BULIDING_PLUS,
    GAME_LAND_MISSION_SHEILD,
    GAME_LAND_MISSION_BDPACK_1,
    GAME_LAND_MISSION_BDPACK_3,
}

public enum GAME_SKILL_BUILDING_CARD
{
    /// <summary>
    /// No member has the value 0. BDSKILL_NULL is -1 and counting starts at 1, so the last member,
    /// BDSKILL_MOVE, is 22, and a default-initialized field holds an unnamed 0.
    /// </summary>
    BDSKILL_NULL = -1,
    BDSKILL_FREE_DICE = 1,
    BDSKILL_TEAM_PLUS_ROLL_DICE,
    BDSKILL_GO_PRSION,
    BDSKILL_GO_AIRPORT,
    BDSKILL_GO_GOLDKEY,
    BDSKILL_GO_TAXREFUND,
    BDSKILL_TURN_DOWN,
    BDSKILL_BUILDCHANGE,
    BDSKILL_ONEPLUS,
    BDSKILL_DEFENCE,
    BDSKILL_BLACKOUT,
    BDSKILL_MAGNET,
    BDSKILL_WALL,
    BDSKILL_NEXT_DOUBLE_DICE,
    BDSKILL_CARNIVAL_MULTIPLE_ADD,
    BDSKILL_LANDMARK_MULTIPLE_ADD,
    BDSKILL_BUILD_MONEY_BACK,
    BDSKILL_BUILDINGWOOD,
    BDSKILL_BLOCKADE,
    BDSKILL_SHIELD,
    BDSKILL_TRAP,
    BDSKILL_MOVE,
}

public enum GAME_SKILL_USER
{
    USER_SKILL_NULL = -1,
    USER_SKILL_DICE_CONTROL = 1,
    USER_SKILL_BUILDING_CHANCE,
    USER_SKILL_TAX_SALE,
    USER_SKILL_TRANSFER_SALE,
    USER_SKILL_PRISON_SALE,
    USER_SKILL_PASSAGE_SALE,
    USER_SKILL_DONATION_SALE,
    USER_SKILL_PURCHASE_SALE,
    USER_SKILL_EXP_BONUS,
    USER_SKILL_PRISON_ESC,
    USER_SKILL_SALARY_BONUS,
    USER_SKILL_GOLD_BONUS,
    USER_SKILL_TRAVEL_SALE,
    USER_SKILL_LANDMARK_BUILD,
    USER_SKILL_MYBUILDING_UP,
    USER_SKILL_FEVER,
    USER_SKILL_BANKRUPT_SHILD,
    /// <summary>
    /// The numbering jumps to 22 after BANKRUPT_SHILD at 17, leaving 18 through 21 unnamed. As in
    /// GAME_SKILL_BUILDING_CARD, 0 has no name and -1 marks no skill.
    /// </summary>
    USER_SKILL_ALLYBUILDING_UP = 22,
}

public enum GOLDLABEL_COLLECTION_STATE
{
    REWARD_COMPLETE,
    READY,
    BEFORE_REWARD,
    MAX,
}

public enum GooglePlusConnectResult
{
    connected,
    suspended,
    failed,
}

/// <summary>
/// Purchase outcome callbacks. Only the success path receives data, an IAPReceipt. Failure and
/// cancel carry nothing, so an implementer can tell them apart only by which method is called.
/// </summary>
public interface IAPDelegate
{
    void OnInAppSuccess(IAPReceipt itemIndex);
    void OnInAppFail();
    void OnInAppCancel();
}

/// <summary>
/// Internal contract for an object whose text is written with SetText and read back with GetText.
/// </summary>
internal interface IBoard
{
    void SetText(string str);
    string GetText();
}

/// <summary>
/// Unknown is 0, so an uninitialized KakaoAction reads as Unknown. The rest count from Init at 1 up
/// to DeleteUser at 27.
/// </summary>
public enum KakaoAction
{
    Unknown,
    Init,
    Authorized,
    Login,
    LocalUser,
    Friends,
    SendLinkMessage,
    PostToKakaoStory,
    Logout,
    Unregister,
    Token,
    ShowAlertMessage,
    Test,
    LoadGameInfo,
    LoadGameUserInfo,
    UpdateUser,
    UseHeart,
    UpdateResult,
    UpdateMultipleResults,
    LoadLeaderboard,
    BlockMessage,
    SendGameMessage,
    SendInviteGameMessage,
    LoadGameFriends,
    LoadGameMessages,
    AcceptGameMessage,
    AcceptAllGameMessages,
    DeleteUser,
}

public enum KakaoMessageType
{
    Unknown,
    LinkMessage,
    GameMessage,
}

public enum KakaoViewType
{
    Login,
    Main,
    Friends,
    Leaderboard,
    Messages,
    GameFriends,
    Test,
}

public enum LandMarkPart
{
    /// <summary>
    /// Numbering starts at 1, so LandMarkShop is 5, Max is 6 and 0 has no name. The similar names
    /// in FM_TUTORIAL_DESCRIPTION sit at 7 through 10 instead.
    /// </summary>
    LandMarkBase = 1,
    LandMarkHave,
    LandMarkMore,
    LandMarkNoHave,
    LandMarkShop,
    Max,
}

/// <summary>
/// Every member pins its number, and the list is not in numeric order: KAKAO_MAIL is 7 though it
/// follows USER at 2. Values cover 0 to 15 with no gaps, and Last_Game_Result stands apart at 99. A
/// cast from a stored integer must therefore use these numbers, not the listed positions.
/// </summary>
public enum MAIL_TYPE
{
    NONE = 0,
    ADMIN = 1,
    USER = 2,
    KAKAO_MAIL = 7,
    Attend_Reward = 3,
    LevelUp_Reward = 4,
    Achive_Reward = 5,
    PackageItem_Reward = 6,
    Rank_Reward = 8,
    BADGE_Reward = 14,
    Ticket_Reward = 9,
    FP_BOX_Reward = 10,
    FRI_INVITE_Reward = 11,
    SP_GIFT_Reward = 12,
    Overtake_Reward = 13,
    ComeBack_Reward = 15,
    Last_Game_Result = 99,
}

public enum MBRES
{
    /// <summary>
    /// NULL is -1, so FONT_GODO is 0 and each DICE_n equals n. CARD_FRAME_1 starts at 7,
    /// CARD_FRAME_SMALL is 17, and MAX is 18, the count of real entries.
    /// </summary>
    NULL = -1,
    FONT_GODO,
    DICE_1,
    DICE_2,
    DICE_3,
    DICE_4,
    DICE_5,
    DICE_6,
    CARD_FRAME_1,
    CARD_FRAME_2,
    CARD_FRAME_3,
    CARD_FRAME_4,
    CARD_FRAME_5,
    CARD_FRAME_6,
    CARD_FRAME_7,
    CARD_FRAME_8,
    CARD_FRAME_9,
    CARD_FRAME_10,
    CARD_FRAME_SMALL,
    MAX,
}

public enum MBSCENE_UI_STATE
{
    NORMAL,
    DISAPPEARING,
    DISAPPEAR,
}

public enum MB_ACTION_STATE
{
    NULL,
    NO_OWNER_LAND_EFFECT,
    NO_OWNER_LAND_BUY,
    OTHER_LAND_EFFECT,
    OTHER_LAND_SELECTING,
    OTHER_LAND_BUY,
    SHOW_SLOT,
    ARRIVAL_BANK,
    RESULT,
    SLOT_MONEY_BALLOON,
    INGAMEMSSION,
    TRAVEL_SELECT,
    LAND_ITEM,
    LINK_LAND,
}

public enum MB_ACTIVE_SKILL
{
    NULL = 0,
    /// <summary>
    /// There are two separate numeric ranges: the ROOM_ROMM entries use 101 to 104 and the
    /// ROOM_BUFF entries use 1001 to 1008. A value's range therefore shows which group it belongs
    /// to. NULL is 0.
    /// </summary>
    ROOM_ROMM_DICE_HALF = 101,
    ROOM_ROMM_SALARY_BONUS = 102,
    ROOM_ROMM_DICE_DOUBLE = 103,
    ROOM_ROMM_DICE_HIGHLOW = 104,
    ROOM_BUFF_INFLATION = 1001,
    ROOM_BUFF_LUCKEYDAY = 1002,
    ROOM_BUFF_TRAVEL = 1003,
    ROOM_BUFF_FESTIVAL = 1004,
    ROOM_BUFF_DICEPOINT_SELECT = 1005,
    ROOM_BUFF_FIRSTCLASS = 1006,
    ROOM_BUFF_INITCASH_ADD = 1007,
    ROOM_BUFF_DOUBLEDICE = 1008,
}

/// <summary>
/// Every non-zero member is a distinct power of two from 16 upward, so members can be combined with
/// | and tested with &amp;. For example, TRANSLATE | ALPHA is 16 + 512 = 528. The type has no Flags
/// attribute, so ToString on such a combination gives the number rather than the names.
/// </summary>
public enum MB_ANI_ATTRIB
{
    NONE = 0,
    TRANSLATE = 16,
    ROTATE = 32,
    ROTATESELF = 64,
    SCALE = 128,
    COLOR = 256,
    ALPHA = 512,
    ALPHA_NGUI = 1024,
    ORTHOCAMERA = 16384,
    PERSPECTIVECAMERA = 32768,
}

public enum MB_ANI_MOVE
{
    LINEAR,
    SLERP,
    TRIGONAL,
    TRIGONALHALF,
    CONSTANT,
    DECREASE,
    MAX,
}

/// <summary>
/// Each option has its own bit from 1 through 4096, and options combine the same way: LOOP |
/// DESTROY | LOCALPOS is 1 + 4 + 8 = 13.
/// </summary>
public enum MB_ANI_PARAM
{
    NONE = 0,
    LOOP = 1,
    ROLLING = 2,
    DESTROY = 4,
    LOCALPOS = 8,
    LOCALROT = 16,
    SRCBEGIN = 32,
    COLORONLYSELF = 64,
    ALPHAONLY = 128,
    SUBCOLOR = 256,
    LINERENDERER = 512,
    GUITEXTURE = 1024,
    EXCEPTCOLORPOINTATTACH = 2048,
    SPECULAR = 4096,
}

public enum MB_AUTOPLAYTYPE
{
    NULL,
    GOLDKEY_EXCHANGE,
    GOLDKEY_KINGKONG,
    GOLDKEY_LANDBUYSALE,
    GOLDKEY_MOVE_FESTIVAL_SELECT,
    GOLDKEY_PASSAGE_FREE,
    BUY_NO_ONWER,
    OTHERS_TO_MINE_SELECTING,
    PRISON_SELECT,
    TRAVEL_SELECT,
    START_SELECT,
    LADDER_GAME,
    LAST_PANG,
    COUPLE_PAYFOR_SELECTING,
    SPEED,
    SPECIAL_MISSION,
    NATION_SKILL_SELECT,
    NATION_SKILL_SELECT_V2,
    GOLDKEY_SELECTING,
    LUCKEY_SELECTING,
}

public enum MB_AUTO_ACTION
{
    NULL,
    SLOT_AUTOPLAY_NO_OWNER,
    SLOT_AUTOPLAY_OTHER_BUY,
}

public enum MB_BALLON_TYPE
{
    NULL,
    DICE,
    TRAVEL,
    SPEED,
    SPMISSION,
    NATIONSKILL,
    NATIONSKILL_V2,
    MAKEBUILDING,
}

public enum MB_BALLOON_STATE
{
    NULL = -1,
    APPEAR,
    DISAPPEAR,
    MAX,
}

public enum MB_BALLOON_TYPE
{
    FOR_ORDER,
    FOR_LAND,
    FOR_LAST_BOOM,
    FOR_NETWORK,
}

public enum MB_BUFF_TYPE
{
    MONEY_BONUS,
    EXP_BONUS,
    POINT_BONUS,
    SALARY_BONUS,
    FIRST_BONUS,
    GEM_BONUS,
    MAX,
}

public enum MB_BUILDING_STANDARD
{
    NULL = -1,
    ST_2X2,
    ST_3X3,
    ST_6X3,
    ST_3X6,
    ST_6X6,
    MAX,
}

public enum MB_BUILDING_STATE
{
    NULL = -1,
    SCALE_DROP,
    DOWN,
    COMPLETED,
    SHOW_AREA,
}

public enum MB_BUILDING_TYPE
{
    /// <summary>
    /// NULL is -4, so DONATE, LUCKY and BANK count up as -3, -2 and -1. TREE is then 0 and BUILDING
    /// is 1, which means a default field reads as TREE.
    /// </summary>
    NULL = -4,
    DONATE,
    LUCKY,
    BANK,
    TREE,
    BUILDING,
}

/// <summary>
/// All values lie between 0 and 31, so each fits one bit of a 32-bit mask; for example, HIGHLIGHT
/// is 1 &lt;&lt; 21. The list is not in numeric order, and 13 appears only further down.
/// </summary>
public enum MB_CAMERA_LAYER
{
    DEFAULT = 0,
    TRANSPARENT_FX = 1,
    IGNORE_RAYCAST = 2,
    EMPTY_0 = 3,
    WATER = 4,
    UI = 5,
    EMPTY_1 = 6,
    EMPTY_2 = 7,
    BOARD = 8,
    BOARD_OVER = 9,
    MB_UI = 10,
    CARD = 11,
    DICE = 12,
    CHESSMAN_OVER = 14,
    MBMAIN_FRAME = 15,
    HIGHLIGHT = 21,
    HIGHLIGHT_OVER = 22,
    PARTICLE_OBJECT = 25,
    EFFECT_UNDER_UI = 28,
    TUTORIAL_OBJECT = 30,
    MAINMENU_UI = 13,
    UI_SCROLL_0 = 16,
    UI_GAME = 17,
    UI_SCROLL_1 = 18,
    MAINMENU_UI_OTHERS = 19,
    MAINMENU_UI_TOP = 20,
    MAINMENU_BG = 23,
    MAINMENU_DICE = 24,
    GLOBAL_UI = 26,
    PACK_BG = 27,
    EFFECT_ON_UI = 29,
    POPUP_SYSTEM = 31,
    /// <summary>
    /// From here on, each name reuses a number already taken. ORDER_SELECT and CARD are both 11,
    /// INGAME_CHESSMAN and BOARD_OVER are both 9, and BUST_EFFECT and HIGHLIGHT are both 21.
    /// Equality checks cannot tell such pairs apart.
    /// </summary>
    ORDER_SELECT = 11,
    INGAME_CHESSMAN = 9,
    RENDERTEXTURE_INGAME = 19,
    RENDERTEXTURE_ORDER_SELECT = 27,
    BOARD_EFFECT = 23,
    BUST_EFFECT = 21,
}

public enum MB_CARDGROUP
{
    /// <summary>
    /// Values run from 10097 to 10099, while the same three names in MB_CARDGROUP_TYPE are 0 to 2.
    /// Converting between the two enums by cast does not keep the name.
    /// </summary>
    VILLA = 10097,
    BUILDING = 10098,
    HOTEL = 10099,
}

public enum MB_CARDGROUP_TYPE
{
    VILLA,
    BUILDING,
    HOTEL,
    BASIC_LANDMARK,
    LANDMARK,
    MAX,
}

public enum MB_CARD_GRADE
{
    NULL = -1,
    LV_1,
    LV_2,
    LV_3,
    LV_4,
    LV_5,
    LV_6,
    LV_7,
    LV_8,
    LV_9,
    LV_10,
    MAX,
    /// <summary>
    /// From here on, the grade names reuse level values. MB_CARD_GRADE_F is 0 like LV_1, MB_GRADE_E
    /// is 1 like LV_2, and so on up to MB_GRADE_A_PLUS at 6 like LV_7. MAX stays at 10, the count
    /// of levels.
    /// </summary>
    MB_GRADE_E = 1,
    MB_GRADE_D = 2,
    MB_GRADE_C = 3,
    MB_GRADE_B = 4,
    MB_GRADE_A = 5,
    MB_GRADE_A_PLUS = 6,
    MB_CARD_GRADE_F = 0,
}

public enum MB_CARD_SKILL
{
    NONE,
    DICE_CONTROL,
    DICE_PLUS,
    DICE_DOUBLE,
    FESTIVAL,
    LANDMARK,
    NATION_PROPERTY,
    FORCE_GET_MONEY,
    DIAMOND,
    LUCKY,
    ADD_MONEY,
    REWARD_MONEY,
    HELP_TOGETHER,
    TRAP,
    CHANGE_ADDRESS,
    WARF,
    MAX,
}

public enum MB_CARD_SKILL_RESET_TYPE
{
    NORMAL,
    LUCKY,
}

public enum MB_CARD_TYPE
{
    NORMAL = 0,
    BONUS = 1,
    SUPER = 2,
    /// <summary>
    /// Multy is pinned to 11 and Gold to 12, so SELECTKEY and SELECTOR count on to 13 and 14,
    /// leaving 3 through 10 unnamed.
    /// </summary>
    Multy = 11,
    Gold = 12,
    SELECTKEY,
    SELECTOR,
}

public enum MB_CHARACTER_STAT
{
    NULL = -1,
    SKILL_0,
    CONSTRUCTION_PROBABILITY,
    TAX_SALE,
    TRANSFER_SALE,
    JAIL_ESCAPE_SALE,
    PASSAGE_SALE,
    DONATION_SALE,
    PURCHASE_COST_DISCOUNT,
    INC_FEVER_GAUGE,
    BANKRUPTCY_IMMUNITY,
    SALARY_BONUS,
    MULTIPLE_CONSTRUCTION_PROB,
    WORLD_TRAVEL_SALE,
    CONSTRUCTION_LANDMARK,
    INC_NATION_PASSAGE,
    SKILL_15,
    SKILL_16,
    SKILL_17,
    SKILL_18,
    SKILL_19,
    SKILL_20,
    /// <summary>
    /// MAX is 21 both here and in MB_DICE_STAT. Both enums place TRANSFER_SALE through
    /// PURCHASE_COST_DISCOUNT at 3 to 7, SALARY_BONUS at 10 and WORLD_TRAVEL_SALE at 12, and each
    /// SKILL_n placeholder equals n.
    /// </summary>
    MAX,
}

public enum MB_CHAR_STATUS
{
    LUCKY,
    GOLDENKEY,
    DISCOUNT_CONSTRUCT,
    DISCOUNT_TAKEOVER,
    DISCOUNT_SPECIALAREA,
    DISCOUNT_TRANSITDUTY,
    TREASUREBOX,
    ESCAPE_DESERTISLAND,
    SURVIVAL,
    IWILLBEBACK,
    BONUS_MONTHLYPAY,
    BONUS_LOAN,
    GAMBLER,
    VIP,
    DONATION,
    MAX,
}

public enum MB_CHESSMAN
{
    NULL = -1,
    ORDER_0,
    ORDER_1,
    ORDER_2,
    ORDER_3,
    /// <summary>
    /// MAX is 4, the count of ORDER_0 to ORDER_3, yet ORDER_4 and ORDER_5 follow it at 5 and 6. A
    /// loop bounded by MAX never reaches those two.
    /// </summary>
    MAX,
    ORDER_4,
    ORDER_5,
}

public enum MB_CHESSMAN_ANI_STATE
{
    NULL,
    GAMESTART,
    JUMP,
    JUMP_FINISH,
    BAD,
    BAD_BANKRUPT,
    GOOD,
    BAD_LOOP,
    GOOD_LOOP,
    PROVOKE,
    TRAVEL,
    COLLAPSE,
}

public enum MB_CHESSMAN_CAM
{
    NULL = -1,
    ORDERSELECT_LEFT_T,
    ORDERSELECT_RIGHT_T,
    ORDERSELECT_LEFT_BT,
    ORDERSELECT_RIGHT_BT,
    INGAME_MY_CAM,
    ORDERSELECT_LEFT,
    ORDERSELECT_RIGHT,
    /// <summary>
    /// MAX_COUNT is 7, the number of camera entries starting from ORDERSELECT_LEFT_T at 0.
    /// </summary>
    MAX_COUNT,
}

public enum MB_CHESSMAN_STATE
{
    NULL = -1,
    READY,
    MOVE,
    GOLDKEY,
    TRAVEL,
    SHOP,
    MAX,
}

public enum MB_CHESSMAN_USERINFO
{
    NULL = -1,
    ORDER_0,
    ORDER_1,
    ORDER_2,
    ORDER_3,
    MAX,
}

public enum MB_COMMONUI
{
    TOPINFO,
    TOPBACK,
    TOPBACK2,
    SIDETAB,
    MAINBACKGROUND,
    BOTTOMTAB,
    TOPGOMAIN,
    LEFTMENU,
    OPTION,
    EVENTPARENT,
    MAX,
}

public enum MB_CURGOLDKEY_TYPE
{
    NULL,
    OTHER_LAND_BUY_SALE,
    GOLDKEY_EXCHANGE_SELECTING,
    GOLDKEY_KINGKONG_SELECTING,
    GOLDKEY_FESTIVAL,
    GOLDKEY_SELECTING,
}

public enum MB_CardFrame_Type
{
    NULL,
    LAND_CARD,
}

public enum MB_DAY_EVENT_ID
{
    INGAME_REWARD_GOLD,
    INGAME_REWARD_EXP,
    INGAME_CARNIVAL,
    INGAME_CHARACTER,
    INGAME_COMBO,
    INGAME_BD_SKILL,
    INGAME_CR_AND_DICE_SKILL,
    INGAME_GOLDKEY,
    INGAME_TRAVEL,
    INGAME_M_BD,
    MENU_BD_SKILL_RESET,
    MENU_BD_AND_CR_LEVELUP_PERCENT,
    MENU_BD_AND_CR_LEVEL_MONEY,
    MENU_BD_AND_CR_GRADE_MONEY,
    MENU_BD_GRADE_PERCENT,
    MENU_CR_PACK,
    MENU_FP,
}

public enum MB_DAY_UNIT_TYPE
{
    NONE,
    MULTIPLE,
    NUMBER,
    MONEY,
    PERCENT,
}

public enum MB_DECK_SORT_TYPE
{
    NULL = -1,
    GRADE,
    LEVEL,
    PASSAGE_PRICE,
    GET_TIME,
    MAX,
}

public enum MB_DICE_STAT
{
    NULL = -1,
    DICE_CONTROL,
    SKILL_1,
    SKILL_2,
    TRANSFER_SALE,
    JAIL_ESCAPE_SALE,
    PASSAGE_SALE,
    DONATION_SALE,
    PURCHASE_COST_DISCOUNT,
    EXP_BONUS,
    JAIL_ESCAPE_TICKET,
    SALARY_BONUS,
    CON_BONUS,
    WORLD_TRAVEL_SALE,
    SKILL_13,
    SKILL_14,
    SKILL_15,
    SKILL_16,
    SKILL_17,
    SKILL_18,
    SKILL_19,
    SKILL_20,
    MAX,
}

public enum MB_DIRECTION
{
    HORIZON,
    VERTICAL,
}

public enum MB_EFFECT_TYPE
{
    NULL,
    imageUp,
    COLOR,
}

public enum MB_EVENT_TYPE
{
    /// <summary>
    /// NULL is -1, so MB_EVENT_GOLD is 0, and a default-initialized field reads as the gold event
    /// rather than NULL. MB_EVENT_PUZZLE is 9.
    /// </summary>
    NULL = -1,
    MB_EVENT_GOLD,
    MB_EVENT_EXP,
    MB_EVENT_FASTIVAL,
    MB_EVENT_CHARATERBONUS,
    MB_EVENT_COMBO,
    MB_EVENT_BUILDINGSKILL,
    MB_EVENT_CHARANDDICESKILL,
    MB_EVENT_GOLDKEY,
    MB_EVENT_AIRPLANEPRICE,
    MB_EVENT_PUZZLE,
}
