using UnityEngine;

/// <summary>
/// 인게임에서 사용하는 ENUM 정말 변수는 clsGlobal.cs참조
/// </summary>

public enum ADVENTURE_BONUS_TYPE
{
    /// <summary>
    /// Numbering starts at 1, so default(ADVENTURE_BONUS_TYPE) is 0 and matches no named member.
    /// FRIENDS_GROUP is 2, DESIGNATED_FRIENDS is 3 and MAX is 4.
    /// </summary>
    NATION = 1,
    FRIENDS_GROUP,
    DESIGNATED_FRIENDS,
    MAX,
}
public enum ADVENTURE_STATE
{
    READY = 0,
    ADVENTURE,
    ENDED_BEFORE_REWARD,
    ENDED_REWARD_COMP_SUCCESS,          //모험완료후 보상획득 성공
    ENDED_REWARD_COMP_FAIL,             //모험완료후 보상획득 실패
    /// <summary>
    /// MAX is 5, the number of real states, because READY is 0. New states must go before it.
    /// </summary>
    MAX,
}
public enum AND_PERFORMANCE_LEVEL
{
    NONE = 0,
    VERY_LOW,
    LOW,
    NORMAL,
}
public enum BUNDLE_STATE
{
    NONE = 0,
    BUNDLE_STATE_SET,
    BUNDLE_STATE_FLY,
    BUNDLE_STATE_FALL,
    BUNDLE_STATE_PAY,
    BUNDLE_STATE_DELETE,
    MAX,
}
public enum CARDFRAME_STATE
{
    NONE = 0,
    UNTOUCH,
    MAIN,
    SUB,
    SUB_SELECT,
    ELEMENT,
}
public enum ChangeEffect
{
    None,
    Fade_Out,
    Fade_In
}
public enum CharacterPart
{
    /// <summary>
    /// Max is set to 2 explicitly, so it does not move if parts are added above it.
    /// </summary>
    CharacterScene = 1,
    Max = 2
}
public enum DICE_BUTTON_TYPE
{
    NORMAL = 0,
    NUMBER_SELECT,
    ODDEVEN_SELECT,
}
/// <summary>
/// Debug record. A default instance has every field at 0.
/// </summary>
public struct DebugSkillValue
{
    public int nSkillID;
    public int nGagueValue;
    public int nConstValue;
    public int nApplyValue;
}

public delegate void DelegateUpdateFunc(float fVal);
public delegate void DelegateCompleteFunc();

public enum DirectConnectState
{
    REQUEST_CONNECT = 0,
    WAITING_CONNECT,
    COMPLETE_CONNECT,
    WAITING_JOIN_ROOM,
    COMPLETE_JOIN_ROOM,
    FAIL_JOIN_ROOM,
    Undefine,
}
public enum EVENT_TUTORIAL_TYPE
{
    /// <summary>
    /// NULL is -1 so GETFIRST is 0 and MAX is 25, the count of tutorial types. Inserting a member
    /// shifts every later value.
    /// </summary>
    NULL = -1,
    GETFIRST,
    FESTIVAL,
    TAKEOVER,
    COMBO,
    LEVELUP,
    TIME_OUT,
    CHANCE,
    PARTS,
    MAGICKEY,
    SKIP,
    FRIEND_CARD,
    BUILDING_SKILL,
    DICE_SKILL,
    WARNING,
    SELL,
    LOAN,
    PRICERISE,
    ISLAND,
    WORLDTOUR,
    START,
    GETREWARD1,
    GETREWARD2,
    MULTI_CHANCE,
    DICE_CONTROL,
    CHARACTER_BONUS,
    MAX,

}

public enum EventTutoBalloonType
{
    RightDown,
    RightUp,
    Center,
    Title,
    RightCenter,
}

/// <summary>
/// Values after NULL are implicit, so inserting a member renumbers every error that follows.
/// </summary>
public enum FMINGAME_PACKET_ERROR
{
    NULL = 0,
    PINGDELAY,              //딜레이적임
    DISCONNECT_CONNECT,     //인게임 들어가면서 접속끊김
    DISCONNECT_SEND,        //보내는 도중 끊김
    DISCONNECT_RECEIVE,     //받는 도중 접속 끊김
    DISCONNECT,             //서버 접속 끊겼다
    RECONNECT,              //재접속 성공
    RECONNECT_3,            //재접속 중 퇴장
    SERVERERROR,            //서버 처리 지연
    NETWORKDELAY,           //네트워크 처리 지연
    SCENELOADING,           //씬로딩 중
    JOINROOM,               //방입장 중
    EXITROOM,               //방퇴장 중
    OUTCHANNEL,             //채널탈주
    GAME_END,				//플레이 도중 퇴장
	GAME_DATA_RESET,		//서버 재접속했는데 재접속 성공하지 못해 게임 리셋됨
	LADDERGAME_ING,			//사다리 게임 도중 퇴장함.
}
