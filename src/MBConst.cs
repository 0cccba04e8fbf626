
/// <summary>
/// 게임 상수.
/// Times are in seconds, depths are NGUI widget depths, lengths are byte counts of the fixed-width
/// TCP fields.
/// </summary>
public class MBConst
{
	// [Network] ===========================================================
	// TCP 프레임: ui16 길이, ui8 버전, ui8 메시지 타입, ui8 예약 + 본문
	public const int NETWORK_TCP_HEADER_SIZE		= 5;
	/// <summary>
	/// A byte count, in the same unit as the header size above, whose 5 bytes are one ui16 (2) plus
	/// three ui8 (1 each).
	/// </summary>
	public const int NETWORK_TCP_BUFFER_SIZE		= 8192;
	// 본문 앞의 프로토콜 타입 자리. 타입은 프레임 헤더에 있으므로 본문은 0부터 읽는다.
	public const int TCP_PROTOCOL_TYPE_LENGTH		= 0;
	/// <summary>
	/// A const is copied into each place that uses it at build time, so code built against an old
	/// value keeps that value until it is rebuilt.
	/// </summary>
	public const int TCP_UINT8_LENGTH				= 1;
	public const int TCP_UINT32_LENGTH				= 4;

	// 고정 길이 문자열 필드 (UTF-8, 남는 자리는 0)
	public const int NETWORK_UERNAME_LENGTH			= 40;
	/// <summary>
	/// These widths include the zero padding: a uid written as 8 bytes of UTF-8 text in this
	/// 20-byte field is followed by 12 zero bytes.
	/// </summary>
	public const int NETWORK_UID_LENGTH				= 20;
	public const int NETWORK_VISION_LENGTH			= 10;
	/// <summary>
	/// At 256 bytes this is the widest fixed field; a non-ASCII character takes two to four UTF-8
	/// bytes, so fewer characters fit than the byte count.
	/// </summary>
	public const int NETWORK_PICURL_LENGTH			= 256;
	public const int NETWORK_CHAT_lENGTH			= 128;
	public const int NETWORK_CHEAT_LENGTH			= 64;

	// 핑 주기(초). 대기실에서 바꾼다.
	public static int NETWORK_TCP_PING_DURATION		= 5;
	/// <summary>
	/// 15 seconds is three ping periods at the default of 5. NETWORK_TCP_PING_DURATION can change
	/// at run time, so that ratio holds only for the default.
	/// </summary>
	public const int NETWORK_TCP_PING_DELAY_MAX		= 15;
	/// <summary>
	/// These are float seconds, unlike the int ping values above; both are 10.
	/// </summary>
	public const float TCP_DELAY_DISCONNECT_TIME	= 10.0f;
	public const float TCP_INGAME_RECONNECT_TIME	= 10.0f;
	/// <summary>
	/// HTTP_PACKEY_DELAY waits 10 seconds and JOINROOM_PACKEY_DELAY half as long.
	/// </summary>
	public const float HTTP_PACKEY_DELAY			= 10.0f;
	public const float JOINROOM_PACKEY_DELAY		= 5.0f;

	// 방 정보의 전송 타입 (COMM_JOIN_ROOM)
	public static class ROOM_SEND_TYPE
	{
		/// <summary>
		/// As byte constants these compare with a byte value without a cast; 1 and 2 are the only
		/// values this class names.
		/// </summary>
		public const byte COMPETITON		= 1;
		public const byte MATCHING_FAILED	= 2;
	}

	// 방 서버 조회의 tcp_type
	public enum JOINROOM_PACKEY_TYPE
	{
		/// <summary>
		/// No member has the value 2. A tcp_type of 2 cast to this enum is still legal C# but
		/// matches neither name, so a switch over it falls to default.
		/// </summary>
		TYPE_ALIVE_ROOM_FOUND	= 1,	// 진행중인 게임이 있다
		TYPE_NO_ROOM_FOUND		= 3,
	}

	// [Screen] ===========================================================
	public const float GAME_WIDTH					= 1280.0f;
	/// <summary>
	/// 1280 by 720 is a 16:9 layout.
	/// </summary>
	public const float GAME_HEIGHT					= 720.0f;
	public const float TEMP_NGUI_POS				= 1.0f;
	public const int POPUP_MAXHEIGHT				= 300;
	/// <summary>
	/// As a float this rounds to the same value as Unity's Mathf.PI.
	/// </summary>
	public const float PI							= 3.14159265f;

	// [Board] ===========================================================
	// 한 변의 칸 수. 방 정보로 바뀐다.
	public static int BOARD_SIZE					= 9;
	/// <summary>
	/// Holds the 9 that BOARD_SIZE starts with, as a const that keeps that value when BOARD_SIZE is
	/// reassigned.
	/// </summary>
	public const int DEFAULT_BOARD_SIZE				= 9;
	public const int CHESSMAN_NUMBER				= 4;
	public const int LAND_BUILDING_NUMBER_MAX		= 4;
	public const int CARD_DECK_INVEN_COUNT_OF_LAND	= 3;
	public const int CARD_DECK_INVEN_USING_MAX		= 200;
	public const int CHARACTER_DECK_COUNT			= 10;
	public const int MAX_DICE_NUM					= 12;
	public const int PRISON_STAY_NUM_MAX			= 3;
	public const int PRISONMAXCNT					= 3;
	public const int ROULETTE_MAX_CARD_CNT			= 10;
	public const int INGAME_MISSON_TOTALCNT			= 3;
	public const int INGAME_SPMISSON_TOTALCNT		= 3;
	public const int GAME_PLAY_TURN_MAX				= 30;
	public const int nNormalChangeSoundTurn			= 5;
	public const int nCompetitionChangeSoundTurn	= 5;
	public const int AUTO_CHANGE_COUNT				= 3;

	/// <summary>
	/// One land step of 1.0 equals ten character steps of 0.1.
	/// </summary>
	public const float POS_GAP_Z_LAND				= 1.0f;
	public const float POS_GAP_Z_CHARACTER			= 0.1f;

	// [Depth] ===========================================================
	public const int LAND_TILE_IMG_DEPTH			= 10;
	/// <summary>
	/// Within an NGUI panel a higher depth draws over a lower one, so tile 10, building 20, name
	/// 30, price 40 and festival 50 stack upward in that order.
	/// </summary>
	public const int LAND_NAME_IMG_DEPTH			= 30;
	public const int LAND_PRICE_IMG_DEPTH			= 40;
	public const int LAND_FESTIVAL_IMG_DEPTH		= 50;
	/// <summary>
	/// 6000, and the chessman values of 7000 and 7100, sit far above the land layers, so in the
	/// same panel those widgets draw over every tile piece.
	/// </summary>
	public const int LAND_MISSION_IMG_DEPTH			= 6000;
	public const int DEPTH_BO_BUILDING				= 20;
	public const int CHESSMANOVER_DEPTH_START		= 7000;
	public const int CHESSMANOVER_DEPTH_LABEL		= 7100;
	public const int DEFAULT_DEEP_LINK_PANEL_DEPTH	= 1000;
	public const int DEFAULT_DEEP_LINK_SORTINGORDER	= 10;

	// [Time] ===========================================================
	public const float DICE_ROLL_TIME				= 1.5f;
	public const float DICE_ROLL_SHOW_UI_TIME		= 1.0f;
	public const float DICE_ROLL_SELECT_TIME		= 15.0f;
	public const float USER_DICE_GAGE_TIME			= 1.0f;
	public const float USER_DICE_WAIT_TIME			= 0.3f;
	public const float SHOW_OPEN_LAND_TIME			= 0.5f;
	public const float LAND_NAME_ANI_TIME			= 1.0f;
	public const float GOLDKEY_CARD_SHOW			= 1.0f;
	public const float GOLDKEY_SHOW_DELAY			= 0.2f;
	public const float SELECT_ANOTHER_CARD_SHOW		= 0.5f;
	public const float CARD_SHOW					= 1.0f;
	public const float SHOW_BOND_CARD				= 1.0f;
	public const float MOVE_BOND_CARD				= 0.7f;
	public const float CHESSMAN_JUMP_ANI_TIME		= 0.5f;
	/// <summary>
	/// GAMESTART_JUMP_HEIGHT, CONLAND_JUMP_HEIGHT, MONEYBUNDLE_DROPPING_Y and CARD_DISTANCE sit
	/// under [Time] but are heights and distances, not seconds.
	/// </summary>
	public const float GAMESTART_JUMP_HEIGHT		= 300.0f;
	public const float GAMESTART_JUMP_HEIGHT_INGAME	= 300.0f;
	public const float CONLAND_JUMP_HEIGHT			= 30.0f;
	public const float CONLAND_JUMP_ANITIME			= 0.3f;
	public const float CONLANDEFFECT				= 1.0f;
	public const float LINK_ACTIONTIME				= 0.5f;
	public const float SKILL_DELAY_TIME				= 1.0f;
	public const float PARTS_DELAY_TIME				= 1.0f;
	public const float UPDATE_TIC_CHECK				= 1.0f;
	public const float BUILDING_SIN_VALUE_MAX		= 0.5f;
	public const float MONEY_DISPLAY_ANI_TIME		= 1.0f;
	public const float MoneyUpDownAniTime			= 1.0f;
	public const float MONEYBUNDLE_SPEED			= 0.5f;
	public const float MONEYBUNDLE_DROPPING_Y		= 300.0f;
	public const float CARD_DISTANCE				= 400.0f;
	public const float POPUP_APPEAR_TIME			= 0.3f;
	public const float POPUP_INFO_SHOW_TIME			= 2.0f;
	public const float POPUP_MY_TURN_WAIT_TIME		= 1.5f;
	public const float SELECTING_ZOOMIN_TIME		= 0.5f;
	/// <summary>
	/// All four select timers from here down give 10 seconds.
	/// </summary>
	public const float REWARD_SELECT_TIME			= 10.0f;
	public const float RESULT_SELECT_TIME			= 10.0f;
	public const float LADDER_SELECT_TIME			= 10.0f;
	public const float LASTPANG_SELECT_TIME			= 10.0f;
	public const float WIN_POPUP_TIME				= 5.0f;
	public const float CHATTINGVIEWTIME				= 3.0f;
	public const float EVENT_TUTORIAL_WAIT_TIME		= 0.5f;
	public const float EVENT_GUIDE_REMAINTIME		= 1.0f;
	public const float COOTIME_REQUESTFRIENDSLISTWORLD = 60.0f;
	public const float PAUSE_SUSPENDTIME			= 1.0f;
	public const float PAUSE_MAX_SPEED				= 10.0f;

	// [Money] ===========================================================
	public const int PRICE_USER_INIT_GOLD			= 0;
	/// <summary>
	/// Money is double, so integer amounts stay exact up to 2^53, far past int's range; the
	/// starting 2,000,000 is 200 times GAME_PLAY_MIN_MONEY.
	/// </summary>
	public const double PRICE_GAME_INIT_CASH		= 2000000;
	public const double GAME_PLAY_MIN_MONEY			= 10000;

	// [User] ===========================================================
	public const int USER_MAX_LEVEL					= 100;
	public const int MAX_DAYINVITECOUNT				= 30;
	public const int CAHT_BAN_PLAYER_MAX_CNT		= 20;

	// [Switch] ===========================================================
	public static bool EVENT_TUTORIAL_ENABLE		= true;
	/// <summary>
	/// Unlike EVENT_TUTORIAL_ENABLE, the switches from here down are const and change only when the
	/// code is rebuilt.
	/// </summary>
	public const bool EVENT_TOOLTIP_ENABLE			= true;
	public const bool START_TUTORIAL_ENABLE			= true;
	public const bool SKIP_TUTORIAL					= false;
	public const bool SKIP_MENU_TUTORIAL			= false;
	public const bool AI_CHATTING_ONOFF				= true;
	public const bool USE_CHEAT_DATA				= false;
	public const bool IS_DRAW_FPS					= false;
}
