/*
 * Runs a ladder minigame popup: it draws a ladder from a dictionary of "column x row" keys to link
 * values, works out each column's walking path, and moves player chessmen from the main board onto
 * the ladder and back. Server callbacks drive the flow: the info callback sets m_gameInfo, which
 * SetState reads, so it must come first. The create callback then draws the ladder, select
 * callbacks place chessmen on columns, the result coroutine walks them to reward slots, and the
 * retry callbacks settle each player's outcome. m_eUIstate changes only through SetState, which
 * starts the local turn timer, while Setting_UI_Object and Setting_UI_Production switch panels.
 * Delayed AI picks sit in m_dicSelectedBtn until LateUpdate or AllUserSelected fires them, and
 * CloseStart puts chessmen back and pays the winners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 사다리게임 팝업
///		*.prefab 에셋 이름은 "Root" 이걸로 해야함
/// </summary>
public class Popup_LadderGameWnd : MBInGamePopupUi
{
	#region [property or variable]

	/// <summary>
	/// One waypoint of a walking path: a ladder-local position, already offset by startPosition,
	/// and the facing to use while walking to it.
	/// </summary>
	public class FollowData
	{
		public Vector3 crossPos;
		public eChessmanWalkDir dir;
	}

	/// <summary>
	/// One player's entry for a round: selectLine is 1-based (callers subtract 1 to get the
	/// column), joinType holds eMINIGAME_LADDER_JOINTYPE values as an int, and addMoney is
	/// multiplied by 10000 wherever it is shown or paid.
	/// </summary>
	public class LadderUserData
	{
		public MBChessMan chessMan;
		public int joinType;
		public int selectLine;
		public int addMoney;

		public LadderUserData(MBChessMan chessMan, int joinType, int selectLine, int addMoney)
		{
			this.chessMan = chessMan;
			this.joinType = joinType;
			this.selectLine = selectLine;
			this.addMoney = addMoney;
		}
	}

	/// <summary>
	/// Where one line ends: itemID is the 0-based reward slot, and m_dicRewardPlace is keyed by
	/// itemID + 1.
	/// </summary>
	public struct LadderResultData
	{
		public int itemID;
		public int winMoney;

		public LadderResultData(int itemID, int winMoney)
		{
			this.itemID = itemID;
			this.winMoney = winMoney;
		}
	}

	/// <summary>
	/// Snapshot of a round. rewardData maps a 0-based slot to its amount, resultData maps a 1-based
	/// line to its result, and m_localOrder is set to NULL by SetState after the local timer
	/// starts, so the timer starts once per value that is set.
	/// </summary>
	public class LadderGameData
	{
		public int meJoinType;
		public int joinMoney;
		public int joinCnt;
		public int multi;
		public List<LadderUserData> userData;
		public Dictionary<int, int> rewardData;
		public Dictionary<int, LadderResultData> resultData;
		public MB_CHESSMAN m_localOrder;
		public int roundCnt;

		/// <summary>
		/// The lineData argument is stored as rewardData.
		/// </summary>
		public LadderGameData(int joinCnt, int joinMoney, int multi, List<LadderUserData> userData, Dictionary<int, int> lineData, int meJoinType, 
		                      Dictionary<int, LadderResultData> resultData, MB_CHESSMAN eLocalOrder, int roundCnt)
		{
			this.joinCnt = joinCnt;
			this.joinMoney = joinMoney;
			this.multi = multi;
			this.userData = userData;
			rewardData = lineData;
			this.meJoinType = meJoinType;
			this.resultData = resultData;
			this.m_localOrder = eLocalOrder;
			this.roundCnt = roundCnt;
		}
	}

	/// <summary>
	/// The parent, layer and local transform a chessman had before it was moved onto the ladder,
	/// kept so AllChessmanLadderGameToInGame can restore it.
	/// </summary>
	public class ChessmanToInGameData
	{
		public GameObject obj;
		public Vector3 position;
		public Vector3 scale;
		public Quaternion rotation;
		public Transform parent;
		public int layer;
	}

	/// <summary>
	/// The widgets of one reward slot below the ladder; sprPlace comes from a different root and is
	/// filled in by a second pass in Awake.
	/// </summary>
	public class RewardPlaceMember
	{
		public Animator anim;
		public UISprite sprObject;
		public UISprite sprPlace;
		public UILabel lbPrice;
	}

	/// <summary>
	/// A chessman queued to walk in OnRcvLadderGameResult: lineIndex is the 0-based column,
	/// resultIndex the 0-based reward slot, and money the amount won.
	/// </summary>
	public class WaitingChessman
	{
		#region [others]
		public MBChessMan chessMan;
		public double money;
		public int lineIndex;
		public int resultIndex;
		public eMINIGAME_LADDER_JOINTYPE type;
		#endregion
	}

	/// <summary>
	/// A chessman owed money when the popup closes; CloseStart pays every queued entry and then
	/// empties the list.
	/// </summary>
	public class RewardingChessman
	{
		#region [others]
		public MBChessMan chessMan;
		public double money;
		#endregion
	}

	#region [others]
	/// <summary>
	/// A pending pick for one line button. When isAI and isReady are set, play is called once after
	/// delayTime seconds have passed since startTime, and is then cleared.
	/// </summary>
	public class SelectedButtonInfo
	{
		#region [others]
		public bool isReady;
		public bool isAI;
		public float startTime;
		public float delayTime;
		public Action<bool> play;
		#endregion
	}
	#endregion

	#region [enum]
	/// <summary>
	/// Popup phases; SetState reacts only when the phase actually changes.
	/// </summary>
	public enum eUI 
	{
		Default,
		Round_Select,
		Round_Selected,
		Round_Ready,
		Round_Go,
		Round_Result,
		Round_Retry,
		Other_Waiting,
		Retry_Other_Waiting,
		LadderGameFinish
	}

	public enum eChessmanWalkDir
	{
		Stop,
		Right,
		Left,
		Forward,
		Back,
		Observer_Right,
		Observer_Left
	}

	public enum eLadderLink
	{
		None,
		Right,
		Left
	}

	/// <summary>
	/// The integer values are also compared as plain numbers elsewhere (2, 3, 4, 5, 6, 7), so they
	/// must not be renumbered.
	/// </summary>
	public enum eMINIGAME_LADDER_JOINTYPE
	{
		LADDER_JOINTYPE_SELECTING = 0,      // 선택중
		LADDER_JOINTYPE_SELECT = 1,			// 선택지 선택
		LADDER_JOINTYPE_NO_MONEY = 2,		// 보상금액 부족 또는 보상금액 핀마감
		LADDER_JOINTYPE_BANKRUPT = 3,		// 파산
		LADDER_JOINTYPE_GIVEUP = 4,			// 기권
		LADDER_JOINTYPE_BOOM = 5,			// 꽝
		LADDER_JOINTYPE_RETRY_GO = 6,		// 재도전 10만금
		LADDER_JOINTYPE_RETRY_ING = 7		// 재도전 대기
	}

	/// <summary>
	/// Selects which text or bomb icon UpdateRewardTag shows on a player's reward tag.
	/// </summary>
	public enum eWaitState
	{
		Ing,
		Retry,
		Bomb,
		TakeMoney
	}
	#endregion

	#region [const]
	/// <summary>
	/// ROW and COLUMN are overwritten by OnRcvLadderGameCreate, and Awake recomputes LADDER_HEIGHT
	/// and LINE_WIDTH from sprPositionInfo; the starting values matter only before those calls.
	/// </summary>
	private int ROW = 5;
	private int COLUMN = 5;
	private int LINE_THICK = 20;
	private int LINE_WIDTH = 298;
	private int LADDER_HEIGHT = 1500;
	/// <summary>
	/// The usable height is LADDER_HEIGHT - LADDER_LIMIT, split into ROW cells, and row j sits at y
	/// = -LADDER_LIMIT/2 - j*cellHeight. With 1500, 400 and 5 rows, cellHeight is 220 and row 2 is
	/// at -640.
	/// </summary>
	private int LADDER_LIMIT = 400; // 도로끝 마진값
	private int FOLLOW_LINE_THICK = 28;
	/// <summary>
	/// X tilt applied to both ladder roots; name tags are given the opposite tilt so they stay flat
	/// to the view.
	/// </summary>
	private const float ROTATION_MAP_ANGLE = 67.5f;
	private const float CHESSMAN_SCALE = 900f;

	#endregion
	//********************************************************************

	private Popup_LadderGameWnd.LadderGameData m_gameInfo;
	/// <summary>
	/// Rung sprites from PrintLadder. They are created at alpha 0 and stay hidden until
	/// ShowHorizontal(true) reveals them when a round starts.
	/// </summary>
	private List<UISprite> m_listHorizontalSprite = new List<UISprite>();
	/// <summary>
	/// Maps a 0-based column to the chessman that picked it; it is cleared at ladder creation and
	/// at close.
	/// </summary>
	private Dictionary<int, MBChessMan> m_dicChessman = new Dictionary<int, MBChessMan>();
	/// <summary>
	/// Side seats, keyed by (int)e_UserInfoOrder. Awake fills only keys 0 to 3.
	/// </summary>
	private Dictionary<int, Vector3> m_dicWaitPosition = new Dictionary<int, Vector3>();
	/// <summary>
	/// Maps a column to the path FindLadderRoad built for it; WalkRoad needs an entry for the
	/// column it walks.
	/// </summary>
	private Dictionary<int, List<FollowData>> m_dicFollowData = new Dictionary<int, List<FollowData>>();

	/// <summary>
	/// Line buttons, keyed by the number after the last underscore of the child's name, which is
	/// the 1-based line number.
	/// </summary>
	private Dictionary<int, UIButton> m_dicButtons = new Dictionary<int, UIButton>();

	/// <summary>
	/// Keyed by nUserInfoIndex. Only the first capture for an index is kept, so repeated moves onto
	/// the ladder keep the original board transform until CloseStart clears the map.
	/// </summary>
	private Dictionary<int, ChessmanToInGameData> m_dicInGameData = new Dictionary<int, ChessmanToInGameData>();
	/// <summary>
	/// Reward slots, keyed by the numeric suffix of the child name and looked up with itemID + 1.
	/// </summary>
	private Dictionary<int, RewardPlaceMember> m_dicRewardPlace = new Dictionary<int, RewardPlaceMember>();
	/// <summary>
	/// Markers above the columns, keyed by the 1-based line number and recolored for whoever picks
	/// that line.
	/// </summary>
	private Dictionary<int, UISprite> m_dicUpPlace = new Dictionary<int, UISprite>();
	/// <summary>
	/// Chessmen of the current round's result, in resultData order; the retry callbacks look
	/// players up here.
	/// </summary>
	private List<WaitingChessman> m_listWaitChessman = new List<WaitingChessman>();
	private List<RewardingChessman> m_listRewardingChessman = new List<RewardingChessman>();
	/// <summary>
	/// Name tags are created lazily and kept per nUserInfoIndex. Reward tags are existing children
	/// of objChessmanOver, cached on first use.
	/// </summary>
	private Dictionary<int, GameObject> m_dicNameTag = new Dictionary<int, GameObject>();
	private Dictionary<int, GameObject> m_dicRewardTag = new Dictionary<int, GameObject>();

	/// <summary>
	/// Current phase; change it only through SetState so timers and autoplay follow it.
	/// </summary>
	private eUI m_eUIstate;
	/// <summary>
	/// The local player's last join type. BOOM or GIVEUP blocks further line clicks, and CloseStart
	/// resets it to SELECT.
	/// </summary>
	private eMINIGAME_LADDER_JOINTYPE eMyType = eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT;

	//********************************************************************

	private Dictionary<int, SelectedButtonInfo> m_dicSelectedBtn = new Dictionary<int, SelectedButtonInfo>();

	/// <summary>
	/// Reward amounts sorted highest first; WalkRoad uses the index of the amount won as its rank.
	/// </summary>
	private List<double> m_listRewardMoney = new List<double>();

	/// <summary>
	/// The most recent ColumnSelect coroutine; OnRcvLadderGameResult waits for it before revealing
	/// the ladder.
	/// </summary>
	private Coroutine coroutineInAction;

	[Header("[LadderGameWnd]")]
	#region [shared_variable]
	#region [enum]
	public MB_CAMERA_LAYER eChessmanLayer = MB_CAMERA_LAYER.PACK_BG;
	/// <summary>
	/// Layer used for name tags and the overlay root, so they draw above the ladder chessmen.
	/// </summary>
	public MB_CAMERA_LAYER eChessmanOverLayer = MB_CAMERA_LAYER.CHESSMAN_OVER;
	#endregion
	#endregion
	#region [own_variable]
	#region [others]
	/// <summary>
	/// The trace sprite currently growing. The iTween update callbacks resize whatever this field
	/// points to, so each new segment takes over from the one before.
	/// </summary>
	private UISprite followLine;
	private GameObject objPopup_1;
	private GameObject objPopup_2;
	private GameObject objPopup_3;
	private GameObject objPopup_4;
	private GameObject objUpPlace;
	private GameObject objDownBtns; 
	private GameObject objDownRewards; 
	private GameObject objDownRewardBg; 
	private GameObject objUpRewards;
	public UISprite sprPositionInfo;    // 사다리 전체 길이 확인
	public UISprite sprWaitPosInfo_0;   // 대기위치 0,1 
	public UISprite sprWaitPosInfo_1;   // 대기위치 2,3
	public GameObject linePrefab;		// 라인 하나하나가 가지는 프리팹
	public GameObject nameTagPrefab;	// 네임태그
	public GameObject objLineRoot;		// 기존의 사다리 회전루트
	public GameObject objChessmanOver;	// 10플레이어들이 회전루트
	public GameObject objLineRootSync;	// 회전 싱크를 맞춰줄 루트
	public GameObject objNtfStart;		// ntf
	public UILabel lbTakeMoney;
	public UILabel lbRoundText;
	public GameObject objClippingBox;
	public GameObject objBaseLine;

	/// <summary>
	/// Top-left corner of sprPositionInfo in local space; every ladder coordinate is an offset from
	/// it.
	/// </summary>
	private Vector3 startPosition;

	private static Comparison<double> brp;
	/// <summary>
	/// Source of ladder and trace sprites; AllReset returns them all before each redraw.
	/// </summary>
	private FMSpritePool m_spritePool;
	#endregion
	#endregion
	#endregion
	//********************************************************************
	/// <summary>
	/// MonoBehavior functions
	/// </summary>
	#region [event_function]
	private void Awake()
	{
		// Both flags belong to the MBInGamePopupUi base and are switched off before anything else
		// runs.
		enableRootTweenScale = false;
		enableRootTweenPosition = false;

		#region [init_pool]
		// Line sprites are parented under objLineRoot, so they tilt with RotationLadderMap.
		if(m_spritePool == null)
		{
			m_spritePool = new FMSpritePool(linePrefab, objLineRoot.transform);
		}

		// This reset uses the field's starting LINE_WIDTH, because the value is recomputed only
		// below.
		m_spritePool.AllReset(LINE_WIDTH, LINE_THICK);
		#endregion

		#region [init_var]
		// Centre x minus half the width and centre y plus half the height gives the top-left
		// corner. For example, a 1192x1500 sprite at (0,0) gives (-596, 750, 0); width/2 is
		// integer division.
		startPosition = new Vector3(sprPositionInfo.transform.localPosition.x - (sprPositionInfo.width / 2), sprPositionInfo.transform.localPosition.y + (sprPositionInfo.height / 2), 0f); // 사다리의 시작좌표
		LADDER_HEIGHT = sprPositionInfo.height;
		// Column spacing is width / (COLUMN - 1), using COLUMN as it stands at Awake; 1192 / 4
		// gives 298. Integer division drops any remainder.
		LINE_WIDTH = sprPositionInfo.width / (COLUMN - 1);

		// Keys 1 and 2 hang off the left edge of the first info sprite and keys 0 and 3 off the
		// right edge of the second. Keys 1 and 3 sit 30 further out at the bottom, and keys 0 and
		// 2 are raised 520.
		m_dicWaitPosition.Add(1, new Vector3(sprWaitPosInfo_0.transform.localPosition.x - (sprWaitPosInfo_0.width / 2) - 30f, sprWaitPosInfo_0.transform.localPosition.y - (sprWaitPosInfo_0.height / 2), 0f));
		m_dicWaitPosition.Add(2, new Vector3(sprWaitPosInfo_0.transform.localPosition.x - (sprWaitPosInfo_0.width / 2), sprWaitPosInfo_0.transform.localPosition.y - (sprWaitPosInfo_0.height / 2) + 520f, 0f));
		
		m_dicWaitPosition.Add(0, new Vector3(sprWaitPosInfo_1.transform.localPosition.x + (sprWaitPosInfo_1.width / 2), sprWaitPosInfo_1.transform.localPosition.y - (sprWaitPosInfo_1.height / 2) + 520f, 0f));
		m_dicWaitPosition.Add(3, new Vector3(sprWaitPosInfo_1.transform.localPosition.x + (sprWaitPosInfo_1.width / 2) + 30f, sprWaitPosInfo_1.transform.localPosition.y - (sprWaitPosInfo_1.height / 2), 0f));
		#endregion

		#region [init_objects]
		// Each Find must succeed, because .gameObject on a missing child throws and stops the rest
		// of Awake.
		objPopup_1 = objChessmanOver.transform.Find("popup_1").gameObject;
		objPopup_2 = objChessmanOver.transform.Find("popup_2").gameObject;
		objPopup_3 = objChessmanOver.transform.Find("popup_3").gameObject;
		objPopup_4 = objChessmanOver.transform.Find("popup_4").gameObject;
		objDownRewards = objChessmanOver.transform.Find("start_down_reward").gameObject;

		// These lookups need a direct child named "Root", as the class summary requires.
		Transform root = transform.Find("Root");
		objUpPlace = root.Find("start_up").gameObject;
		objDownBtns = root.Find("start_down_btn").gameObject;
		objDownRewardBg = root.Find("start_down_reward").gameObject;
		#endregion

		#region [dicButtons]
		// The button number is the text after the last underscore; "btn_3" gives 3.
		// Convert.ToInt32 throws on non-digits, and a repeated number throws on Add.
		for(int i = 0; i < objDownBtns.transform.childCount; i++)
		{
			Transform tr = objDownBtns.transform.GetChild(i);
			string[] spliter = tr.name.Split(new char[] { '_' });
			string lastToken = spliter[spliter.Length - 1];
			int n_num = Convert.ToInt32(lastToken);

			m_dicButtons.Add(n_num, tr.GetComponent<UIButton>());

			// Every button gets an idle slot, so AllUserSelected counts one entry per line whether
			// or not anyone picks it.
			SelectedButtonInfo btn = new SelectedButtonInfo();
			btn.isAI = false;
			btn.isReady = false;
			btn.delayTime = 0f;
			btn.startTime = 0f;
			btn.play = null;
			m_dicSelectedBtn.Add(n_num, btn);
		}
		#endregion

		#region [dicWaitPosition]
		for(int i = 0; i < objUpPlace.transform.childCount; i++)
		{
			Transform tr = objUpPlace.transform.GetChild(i);
			string[] spliter = tr.name.Split(new char[] { '_' });
			string lastToken = spliter[spliter.Length - 1];
			m_dicUpPlace.Add(Convert.ToInt32(lastToken), tr.GetComponent<UISprite>());
		}
		#endregion

		#region [dicRewardPlace]
		// Each reward child must have "object" and "price" children, and its name must end in
		// "_<number>".
		for(int i = 0; i < objDownRewards.transform.childCount; i++)
		{
			Transform tr = objDownRewards.transform.GetChild(i);

			RewardPlaceMember rtr = new RewardPlaceMember();
			rtr.anim = tr.GetComponent<Animator>();
			rtr.sprObject = tr.Find("object").GetComponent<UISprite>();
			rtr.sprPlace = null; // m_dicRewardPlace 초기화 끝나고 할당
			rtr.lbPrice = tr.Find("price").GetComponent<UILabel>();

			string[] spliter = tr.name.Split(new char[] { '_' });
			string lastToken = spliter[spliter.Length - 1];
			m_dicRewardPlace.Add(Convert.ToInt32(lastToken), rtr);
		}

		// A second pass attaches backgrounds by the same suffix. Every reward slot needs one,
		// because the phase methods call SetActive on sprPlace for each slot.
		for(int i = 0; i < objDownRewardBg.transform.childCount; i++)
		{
			Transform tr = objDownRewardBg.transform.GetChild(i);
			string[] spliter = tr.name.Split(new char[] { '_' });
			string lastToken = spliter[spliter.Length - 1];
			int n_num = Convert.ToInt32(lastToken);

			if(m_dicRewardPlace.ContainsKey(n_num)) 
			{
				m_dicRewardPlace[n_num].sprPlace = tr.Find("bg").GetComponent<UISprite>();
			}
		}
		#endregion

		#region [etc]
		lbRoundText.text = "1Round";
		#endregion

		#region test_16:9 global
		// When the aspect ratio is above 0.5625 (9/16) and the camera gap is not zero, both roots
		// shrink by the gap; a gap of 0.05 scales them to 0.95.
		float gap = Mathf.Abs(MBCameraScale.Gap);
		if(MBCameraScale.AspectRatio > 0.5625f && gap > 0.001f) // 16:9보다 비율 작을경우 ( 16:10 테블릿 대응 )
		{
			m_objRoot.transform.localScale = new Vector3(1.0f - gap, 1.0f - gap, 1.0f);
			objChessmanOver.transform.localScale = new Vector3(1.0f - gap, 1.0f - gap, 1.0f);
		}
		#endregion
	}
	#endregion
	#region [local_function]

	/// <summary>
	/// 전체 사다리를 rotation 시킴.
	/// </summary>
	/// <param name="angle"></param>
	private void RotationLadderMap(float angle)
	{
		// Both roots tilt together, so name tags under the sync root stay lined up with chessmen
		// under the line root.
		objLineRoot.transform.localRotation = Quaternion.Euler(angle, 0, 0);
		objLineRootSync.transform.localRotation = Quaternion.Euler(angle, 0, 0);
	}

	/// <summary>
	/// Fixed facings for the tilted map; Stop, Back and any value not listed share one rotation.
	/// </summary>
	private Quaternion RotationChessmanForMap(eChessmanWalkDir dir)
	{
		switch(dir)
		{
		case eChessmanWalkDir.Stop:			return Quaternion.Euler(-80, 23f, -21.5f);
		case eChessmanWalkDir.Right:		return Quaternion.Euler(-38.63f, -62.82f, 67.79f);
		case eChessmanWalkDir.Left:			return Quaternion.Euler(46.07f, 93.17f, -64.82f);
		case eChessmanWalkDir.Forward:		return Quaternion.Euler(80, -157, 21.5f);
		case eChessmanWalkDir.Back:         return Quaternion.Euler(-80, 23f, -21.5f);
		case eChessmanWalkDir.Observer_Right:	return Quaternion.Euler(-52, 80, -75);
		case eChessmanWalkDir.Observer_Left:	return Quaternion.Euler(-65f, -70, 68);
		default:							return Quaternion.Euler(-80, 23f, -21.5f);
		}
	}

	/// <summary>
	/// Only alpha changes, so the rung sprites keep their pool slots and positions.
	/// </summary>
	private void ShowHorizontal(bool show)
	{
		for( int i = 0; i < m_listHorizontalSprite.Count; i++ )
		{
			m_listHorizontalSprite[i].alpha = (show) ? 1 : 0;
		}
	}

	/// <summary>
	/// Builds a column's path: an entry point at y = -LADDER_LIMIT/2, then two points per rung from
	/// FindNextCrossPoint, then an exit at -LADDER_LIMIT - row*cellHeight. With 400, 5 rows and a
	/// cellHeight of 220, the exit is at -1500, the bottom edge of sprPositionInfo.
	/// </summary>
	private List<FollowData> FindLadderRoad(int startColumn, int column, int row, Dictionary<string, int> ladderData)
	{
		int nextColumn = startColumn;
		int nextRow = 0;

		float cellHeight = ((float)(LADDER_HEIGHT - LADDER_LIMIT) / (float)row);

		List<FollowData> listCrossPoint = new List<FollowData>();

		// 첫 줄만 회전각에 맞게 보정
		Vector3 point = new Vector3(nextColumn * LINE_WIDTH, (-LADDER_LIMIT / 2.0f), 1);
		point += startPosition;

		FollowData data = new FollowData();
		data.crossPos = point;
		data.dir = eChessmanWalkDir.Back;
		listCrossPoint.Add(data);

		// Each call moves currentRow past the rung it found, so the loop ends after at most row
		// calls.
		while(FindNextCrossPoint(row, column, ladderData, ref nextColumn, ref nextRow, ref listCrossPoint) == true)
		{

		}

		// 마지막 줄 보정치
		Vector3 lastpoint = new Vector3(nextColumn * LINE_WIDTH, -LADDER_LIMIT + ((float)row) * -cellHeight, 1);
		lastpoint += startPosition;

		data = new FollowData();
		data.crossPos = lastpoint;
		data.dir = eChessmanWalkDir.Back;
		listCrossPoint.Add(data);

		return listCrossPoint;
	}

	/// <summary>
	/// Scans the current column from currentRow downward. At the first Right or Left link it adds
	/// the crossing point facing Back and the neighbour's point facing sideways, moves the column,
	/// and returns true. It returns false when no link is left, and keys that are missing or None
	/// are skipped. For example, a Right link at column 1, row 2 adds points at x = LINE_WIDTH and
	/// 2*LINE_WIDTH, both at y = -640 with the defaults.
	/// </summary>
	private bool FindNextCrossPoint(int row, int column, Dictionary<string, int> ladderData, ref int currentColumn, ref int currentRow, ref List<FollowData> listCrossPoint)
	{
		float cellHeight = ((float)(LADDER_HEIGHT - LADDER_LIMIT) / (float)row);
		for( int i = currentRow; i < row; i++ )
		{
			string key = GetKey(currentColumn, i);

			if( ladderData.ContainsKey(key) == true )
			{
				if( ladderData[key] == (int)eLadderLink.Right )
				{
					Vector3 point = new Vector3(currentColumn * LINE_WIDTH, -LADDER_LIMIT / 2.0f + ((float)i) * -cellHeight, 1);
					point += startPosition;

					FollowData data = new FollowData();
					data.crossPos = point;
					data.dir = eChessmanWalkDir.Back;
					listCrossPoint.Add(data);

					currentColumn += 1;
					if( currentColumn > column )
					{
						Debug.LogError("Ladder Data Error.(1)");
					}

					// 하나 오른쪽으로 가는거니 우측으로 보냄.
					point = new Vector3(currentColumn * LINE_WIDTH, -LADDER_LIMIT / 2.0f + ((float)i) * -cellHeight, 1);
					point += startPosition;

					data = new FollowData();
					data.crossPos = point;
					data.dir = eChessmanWalkDir.Right;
					listCrossPoint.Add(data);

					// 다음에 찾아야할 로우셀은 다음줄로.
					currentRow = i + 1;
					// 계속 찾아
					return true;
				}
				else if( ladderData[key] == (int)eLadderLink.Left )
				{
					// 우물정자로 좌표 이동하면서 현재위치에 보낸다.
					Vector3 point = new Vector3(currentColumn * LINE_WIDTH, -LADDER_LIMIT/2.0f + ((float)i) * -cellHeight, 1);
					point += startPosition;

					FollowData data = new FollowData();
					data.crossPos = point;
					data.dir = eChessmanWalkDir.Back;
					listCrossPoint.Add(data);


					// 현재칸 컬럼 그 다음칸이 현재 칸이니 역행으로 이동.
					currentColumn -= 1;
					if( currentColumn < 0 )
					{
						Debug.LogError("Ladder Data Error.(2)");
					}

					// 우물정자로 좌표 이동하면서 다음 위치에 보낸다.
					point = new Vector3(currentColumn * LINE_WIDTH, -LADDER_LIMIT/2.0f + ((float)i) * -cellHeight, 1);
					point += startPosition;

					data = new FollowData();
					data.crossPos = point;
					data.dir = eChessmanWalkDir.Left;
					listCrossPoint.Add(data);


					// 다음 찾아야할 Row 셀은 다음 줄로 진행.
					currentRow = i + 1;
					// 계속 찾아
					return true;
				}
			}
		}

		// 끝을 찾은 경우
		return false;
	}

	/// <summary>
	/// PUBLIC
	/// </summary>
	/// <param name="gameData"></param>
	public void OnRcvLadderGameInfo(Popup_LadderGameWnd.LadderGameData gameData)
	{
		// Must run before any SetState call, since SetState reads m_gameInfo.m_localOrder without
		// a null check.
		m_gameInfo = gameData;
	}

	/// <summary>
	/// Resizes the grid, clears the old lines, tilt and column picks, then hands off to the
	/// Go_LadderGameCreate coroutine, which calls complet when it finishes. m_dicInGameData is
	/// kept, so board transforms saved earlier survive.
	/// </summary>
	public void OnRcvLadderGameCreate(int column, int row, Dictionary<string, int> ladderData, Action complet)
	{
		// 클립의 레이어를 바꿔주는데 클립에 달린 오브젝트의 레이어도 바뀌어줘야함.
		MBUtil.SetLayerIncludeChild(objClippingBox, 27);
		objClippingBox.SetActive(true);

		COLUMN = column;
		ROW = row;

		objBaseLine.SetActive(true);

		// 전체 선 초기화
		m_spritePool.AllReset(LINE_WIDTH, LINE_THICK);

		// 사다리 로테이션 초기화
		RotationLadderMap(0);

		// 모델링 회전 초기화
		m_dicChessman.Clear();

		StartCoroutine(Go_LadderGameCreate(ladderData, complet));
	}

	public void OnRcvLadderGameSelect(MBChessMan chessMan, int joinType, int selectLine, bool isAi = false)
	{

	}

	/// <summary>
	/// Handles both outcomes of a pick. With reasonType 0 it records the chessman on the column and
	/// plays the pick at once for a person, or after a random 0.3 to 1 second delay for an AI. With
	/// any other reason, only the local player returns to Round_Select, and reason 1 also shows
	/// popup_4.
	/// </summary>
	public void OnRcvLadderGameSelectFail(MBChessMan chessMan, int joinType, int reasonType, int selectLine, bool isAi = false)
	{
		if(reasonType == 0) // success
		{
			int lineIndex = selectLine - 1;
			
			#region [boosh server]
			// 내 클라이언트가 선택했을경우, 시간 리셋시킴.
			if(chessMan.e_UserType == MB_USER_TYPE.LOCAL) 
			{ 
				Debug.LogRed("# 선택지 완료 메시지안에 타임아웃 체크: " + m_eUIstate.ToString());

				// The autoplay step is ended only when autoplay is not already acting.
				if(MBAutoPlay.Instance().IsAction() == false)
				{
					MBAutoPlay.Instance().ActionEnd();
				}

				#region [timer_action]
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart(false, 20f, FM_GAUGE_TYPE.Null);
				#endregion

				// The panel switch runs before SetState; entering Round_Ready also sets the server
				// turn time to 40 seconds.
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn(true);
				Setting_UI_Object(eUI.Other_Waiting);
				SetState (eUI.Round_Ready);
			}
			#endregion

			// The deferred part of a pick: recolor the line's upper marker, play the "Me" or plain
			// out-trigger on the chosen button, reset other buttons still in the "me" idle state,
			// show the marker after 0.2 seconds, and drop the chessman in at the column top.
			Action<bool> play = (bool isMe) => 
				{
					MBUtil.SetLayerIncludeChild(objClippingBox, 27);

					GameObject objPlace = null;
					if(m_dicUpPlace.ContainsKey(selectLine))
					{
						m_dicUpPlace[selectLine].spriteName = GetColorSpriteName(chessMan, m_dicUpPlace[selectLine].spriteName, 1);
						objPlace = m_dicUpPlace[selectLine].gameObject;
					}

					float disableBtnThisTime = 0.2f;
					
					foreach(KeyValuePair<int, UIButton> pair in m_dicButtons)
					{
						if(selectLine == pair.Key) // 선택된 버튼을 누르고 나서
						{
							Animator anim = pair.Value.GetComponent<Animator>();
							
							if(isMe == false)
							{
								anim.SetTrigger("OutButton");
							}
							else
							{
								anim.SetTrigger("OutButtonMe");
							}
							
							break;
						}
					}

					if(isMe == true)
					{
						foreach(KeyValuePair<int, UIButton> pair in m_dicButtons)
						{
							Animator anim = pair.Value.GetComponent<Animator>();
							if( anim.GetCurrentAnimatorStateInfo(0).IsName("LadderGame_Btn_idle_ani_me") )
							{
								anim.SetTrigger("Default");
							}
						}
					}

					MBGlobal.Instance().DelayFunc(disableBtnThisTime, () => 
					{
						if(objPlace != null) { objPlace.SetActive(true); }
					});
					
					objUpPlace.SetActive(true);
					
					// Only the latest ColumnSelect is kept, so the result coroutine waits on the
					// last pick started.
					coroutineInAction = StartCoroutine(ColumnSelect(lineIndex, ROW, false));
				};

			// For an AI pick, the slot is armed with the play action and a start time; for a
			// person's pick, the slot is cleared, because play runs right below.
			foreach(KeyValuePair<int, SelectedButtonInfo> pair in m_dicSelectedBtn) // start 누르고 start 한 선택지
			{
				if(selectLine == pair.Key)
				{
					pair.Value.isAI = (isAi) ? true : false;
					pair.Value.isReady = (isAi) ? true : false;
					pair.Value.delayTime = (isAi) ? UnityEngine.Random.Range(0.3f, 1f) : 0f;
					pair.Value.startTime = (isAi) ? Time.time : 0f;
					pair.Value.play = (isAi) ? play : null;
				}
			}
			
			// The chessman is moved onto the ladder before it is recorded; a later pick of the
			// same column replaces the entry.
			ChessmanInGameToLadderGame(lineIndex, chessMan);
			
			if(m_dicChessman.ContainsKey(lineIndex) == true)
			{
				m_dicChessman[lineIndex] = chessMan;
			}
			else
			{
				m_dicChessman.Add(lineIndex, chessMan);
			}
			
			// isMe compares board orders, so only the local player's own chessman gets the "Me"
			// button animation.
			bool isMe = (MBChessManManager.Instance().GetLocalUser().e_Order == m_dicChessman[lineIndex].e_Order);
			if(isAi == false)
			{
				play.Invoke(isMe);
			}
		}
		else
		{
			if(chessMan.e_UserType == MB_USER_TYPE.LOCAL)
			{
				// Only reason 1 shows popup_4; any non-zero reason sends the local player back to
				// picking.
				if(reasonType == 1) // 돈이 부족함
				{
					objPopup_4.gameObject.SetActive (true);
				}
				SetState (eUI.Round_Select);
			}
		}
    }

    /// <summary>
    /// Settles one player's retry answer. It finds the player's entry from the last result to get
    /// the money won and the slot, stores the new type, and moves the chessman to its side seat
    /// with a matching tag. BOOM shows the bomb, GIVEUP shows the money and queues it for payment
    /// when it is above 0, and RETRY_GO shows the retry text.
    /// </summary>
    public void OnRcvLadderRetrySelct(MBChessMan chessMan, int joinType, bool isAi = false)
	{
		int idx = (int)chessMan.e_UserInfoOrder;
		eMINIGAME_LADDER_JOINTYPE jointype = (eMINIGAME_LADDER_JOINTYPE)joinType;

		double money = 0;
		int resultIdx = 0;

		for(int i = 0; i < m_listWaitChessman.Count; i++)
		{
			if(m_listWaitChessman[i].chessMan.nUserInfoIndex == chessMan.nUserInfoIndex)
			{
				money = m_listWaitChessman[i].money;
				m_listWaitChessman[i].type = jointype;
				// Adding 1 turns the 0-based slot into a reward-place key, so MoveToWaitPlace
				// clears that slot's price label. If the player has no entry, money and resultIdx
				// stay 0.
				resultIdx = m_listWaitChessman[i].resultIndex + 1;
				break;
			}
		}

		Debug.Log(string.Format("재도전 메시지: [{0}] {1}", chessMan.str_Name, jointype.ToString()));

		switch(jointype)
		{
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM:		// 꽝
			MoveToWaitPlace(chessMan, 0, eWaitState.Bomb, resultIdx);
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP:		// 기권
			MoveToWaitPlace(chessMan, money, eWaitState.TakeMoney, resultIdx);

			if(money > 0) // 기권+돈
			{
				RewardingChessman reward = new RewardingChessman();
				reward.chessMan = chessMan;
				reward.money = money;
				m_listRewardingChessman.Add(reward);
			}
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_GO:	// 도전
			MoveToWaitPlace(chessMan, money, eWaitState.Retry, resultIdx);
			break;
		}

		Debug.LogRed("# RetrySelect " + chessMan.e_UserType.ToString());

		// As a pick does, the local player's answer stops the turn gauge it was given.
		if(chessMan.e_UserType == MB_USER_TYPE.LOCAL)
		{
			// Storing the answer in eMyType makes a GIVEUP or BOOM block further line clicks.
			eMyType = jointype;
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart(false, 20f, FM_GAUGE_TYPE.Null);
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn(true);

			SetState(eUI.Retry_Other_Waiting);
			Setting_UI_Object(eUI.Retry_Other_Waiting);
		}
	}

	/// <summary>
	/// Plays a round's reveal in a fixed order. It waits for pending AI picks and the last drop-in,
	/// hides the buttons, shows the rungs and the start notice, then queues one walker per result
	/// line that has a chessman and walks them one at a time. Afterwards it either updates tags and
	/// phases (isShowGetMoney false) or queues every winner for payment, then sets the round label
	/// and calls complet.
	/// </summary>
	public IEnumerator OnRcvLadderGameResult(List<LadderUserData> userData, Dictionary<int, LadderResultData> resultData, bool isShowGetMoney, MB_CHESSMAN eLocalUser, Action complet)
	{
		// Setting the local order again lets the next SetState into Round_Retry or Round_Select
		// start the local timer.
		m_gameInfo.m_localOrder = eLocalUser;

		yield return StartCoroutine(AllUserSelected());

		if(coroutineInAction != null)
		{
			yield return coroutineInAction;
			coroutineInAction = null;
		}
		yield return new WaitForSeconds(1.0f);

		Setting_UI_Object(eUI.Round_Selected);

		yield return StartCoroutine(Setting_UI_Production(eUI.Round_Ready));

		ShowHorizontal(true);

		yield return new WaitForSeconds(0.3f);
		objNtfStart.SetActive(true);

		yield return new WaitForSeconds(1.0f);

		bool isWin = false;
		double myMoney = 0;

		m_listWaitChessman.Clear();
		foreach(KeyValuePair<int, LadderResultData> pair in resultData)
		{
			int index = (pair.Key - 1);

			for(int i = 0; i < userData.Count; i++)
			{
				int lineIndex = userData[i].selectLine - 1;

				if(lineIndex == index)
				{
					if(m_dicChessman.ContainsKey(index) == true)
					{
						WaitingChessman wait = new WaitingChessman();
						wait.chessMan = m_dicChessman[index];
						wait.money = userData[i].addMoney;
						
						wait.resultIndex = pair.Value.itemID;
						wait.lineIndex = index;

						// Only a positive addMoney counts as a win. Winners keep the default type,
						// SELECTING, and everyone else is marked BOOM.
						if(userData[i].addMoney > 0) // 보상 있을 때
						{
							if(userData[i].chessMan.e_UserType == MB_USER_TYPE.LOCAL)
							{
								isWin = true;
								myMoney = userData[i].addMoney;
							}
						}
						else // 보상 없을 때
						{
							wait.type = eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM;

							if(userData[i].chessMan.e_UserType == MB_USER_TYPE.LOCAL)
							{
								eMyType = eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM;
							}
						}

						m_listWaitChessman.Add(wait);
					}
					break;
				}
			}
		}

		SetState(eUI.Round_Go);
		Setting_UI_Object(eUI.Round_Go);

		for(int i = 0; i < m_listWaitChessman.Count; i++)
		{
			double money = m_listWaitChessman[i].money;
			int index = m_listWaitChessman[i].lineIndex;
			int resultIndex = m_listWaitChessman[i].resultIndex;

			// Each walk finishes before the next one starts, so chessmen move one at a time in
			// queue order.
			yield return StartCoroutine(WalkRoad(index, resultIndex, money));
		}
		
		yield return new WaitForSeconds(0.3f);
		
		SetState(eUI.Round_Result);
		Setting_UI_Object(eUI.Round_Result);

		if(isShowGetMoney == false)
		{
			// The local winner sees the amount scaled by 10000 and is offered a retry; anyone else
			// goes straight to waiting.
			if(isWin)
			{
				//오브젝트가 볼 결과
				lbTakeMoney.text = string.Format(MBText.ladder_game_btn_getmoney, MBUtil.GetMoneyStringTwoLayer(myMoney * 10000.0, false));

				#region [boosh server]
				SetState(eUI.Round_Retry);
				Setting_UI_Object(eUI.Round_Retry);
				#endregion
			}
			else
			{
				#region [boosh server]
				SetState(eUI.Retry_Other_Waiting);
				Setting_UI_Object(eUI.Retry_Other_Waiting);

				#endregion
			}

			foreach(KeyValuePair<int, MBChessMan> pair in m_dicChessman)
			{
				MBUtil.SetLayerIncludeChild(pair.Value.gameObject, (int)eChessmanLayer);
			}

			float animTime = 0.5f;
			// animTime ends up as the start-animation time of the last BOOM chessman, or 0.5 if
			// there is none.
			for(int i = 0; i < m_listWaitChessman.Count; i++)
			{
				if(m_listWaitChessman[i].type == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM)
				{
					animTime = MoveToWaitPlace(m_listWaitChessman[i].chessMan, 0, eWaitState.Bomb, m_listWaitChessman[i].resultIndex + 1, true);
				}
			}

			yield return new WaitForSeconds(animTime);
		}
		else
		{
			for(int i = 0; i < m_listWaitChessman.Count; i++)
			{
				// Every positive amount is queued here, so CloseStart pays these players without a
				// retry step.
				if(m_listWaitChessman[i].money > 0) // 기권 proxy
				{
					RewardingChessman reward = new RewardingChessman();
					reward.chessMan = m_listWaitChessman[i].chessMan;
					reward.money = m_listWaitChessman[i].money;
					m_listRewardingChessman.Add(reward);
				}
			}

			if(isWin)
			{
				MBSoundManager.Instance().PlayOneShot("escape_island_ok");
			}
			else
			{
				MBSoundManager.Instance().PlayOneShot("escape_island_fail");
			}
		}

		yield return new WaitForSeconds(1.0f);
		lbRoundText.text = "2Round";
		complet();
	}

	/// <summary>
	/// Tears the round down in order: reset phase and panels, clear lines and tilt, restore every
	/// chessman to the board, clear the maps, reset the local state and label, then pay out. The
	/// restore must come before m_dicInGameData is cleared, because it reads that map.
	/// </summary>
	public override void CloseStart()
	{
		SetState(eUI.Default);
		Setting_UI_Object(eUI.Default);
		objBaseLine.SetActive(true);

		// 전체 선 초기화
		m_spritePool.AllReset(LINE_WIDTH, LINE_THICK);

		RotationLadderMap(0);

		// 인게임으로 보내야할 인물들 다 보낸다.
		AllChessmanLadderGameToInGame();

		m_dicChessman.Clear();
		m_dicInGameData.Clear();

		eMyType = eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT;
		lbRoundText.text = "1Round";

		RemovePopup();

		List<MB_CHESSMAN> listChessman = new List<MB_CHESSMAN>();
		List<double> listMoney = new List<double>();
		double sumMoney = 0f;

		// Bankrupt players and amounts of 0 or less are skipped, and amounts are scaled by 10000.
		// Entries 30 and 0 give one payee of 300000 and a sum of 300000.
		for(int i = 0; i < m_listRewardingChessman.Count; i++)
		{
			if(m_listRewardingChessman[i].chessMan.IsBankrupt) { continue; } // 파산 제외
			if(m_listRewardingChessman[i].money <= 0) { continue; } // 0원 제외

			listChessman.Add(m_listRewardingChessman[i].chessMan.e_Order);
			listMoney.Add(m_listRewardingChessman[i].money * 10000.0);

			sumMoney += m_listRewardingChessman[i].money * 10000.0;
		}

		// The bank is paid only when the total is above zero in display units.
		if(sumMoney > 0.0 && listChessman.Count > 0 && listMoney.Count > 0)
		{
			MBGamePlayManager.Instance().m_SceneGame.m_objMoneyProcess.PayMoneyMultyFromBank(listChessman, sumMoney, listMoney);
		}

		m_listRewardingChessman.Clear();
	}

	/// <summary>
	/// On every enable, the main board's overlay is hidden and each chessman is captured onto the
	/// ladder and then placed at its side seat with a "selecting" tag; bankrupt chessmen end up
	/// hidden.
	/// </summary>
	private void OnEnable()
	{
		Debug.LogRed("### 사다리 OnEnable");
		this.gameObject.transform.localPosition = new Vector3(0, 500, 0);

		MBPopupManager.Instance().CloseSelectPopup(MB_POPUP_TYPE.NULL);


		Scene013Game scene013Game = MBUtil.GetScene013Game();
		if(scene013Game != null)
		{
			scene013Game.m_objChessManOver.SetActive(false);
		}

		
		List<MBChessMan> listChessman = MBChessManManager.Instance().GetChessManList();
		for(int i = 0 ; i < listChessman.Count ; i++)
		{
			// The capture stores the board transform (only the first time for each index) before
			// MoveToWaitPlace overrides the position and facing.
			ChessmanInGameToLadderGame(0, listChessman[i]);
			MoveToWaitPlace(listChessman[i], 0, eWaitState.Ing, 0);

			if(m_dicRewardTag.ContainsKey(listChessman[i].nUserInfoIndex))
			{
				m_dicRewardTag[listChessman[i].nUserInfoIndex].SetActive(false);
			}

			// MoveToWaitPlace may activate the chessman, so this last line is what decides
			// visibility, from bankruptcy.
			listChessman[i].gameObject.SetActive(!listChessman[i].IsBankrupt);
		}


		MBUtil.SetLayerIncludeChild(objChessmanOver, (int)eChessmanOverLayer);
	}

	/// <summary>
	/// Brings back the main board overlay that OnEnable hid.
	/// </summary>
	private void OnDisable()
	{
		Scene013Game scene013Game = MBUtil.GetScene013Game();
		if(scene013Game != null)
		{
			scene013Game.m_objChessManOver.SetActive(true);
		}

	}

	/// <summary>
	/// While players are picking (Round_Select or Other_Waiting), this fires each armed AI pick
	/// once its delay has passed. isReady is cleared and play is set to null so the pick runs once.
	/// </summary>
	private void LateUpdate()
	{
		if( !gameObject.activeInHierarchy )
		{
			return;
		}
		else
		{
			// ai가 선택 할 딜레이시간 체크하여 선택하기 위한
			if( m_eUIstate == eUI.Round_Select || m_eUIstate == eUI.Other_Waiting )
			{
				if( m_dicSelectedBtn != null )
				{
					foreach(KeyValuePair<int, SelectedButtonInfo> pair in m_dicSelectedBtn)
					{
						if(pair.Value.isAI == true)
						{
							if(pair.Value.isReady)
							{
								if(pair.Value.startTime > 0f)
								{
									if(pair.Value.delayTime > 0)
									{
										float timeGap = Time.time - pair.Value.startTime;

										if(timeGap < 0)
										{
											Debug.LogError(string.Format("# Ai Select Delay Time Error.(StartTime:{0} DelayTime:{1})", pair.Value.startTime, pair.Value.delayTime));
										}
										
										if(timeGap >= pair.Value.delayTime)
										{
											pair.Value.isReady = false;
											if(pair.Value.play != null)
											{
												pair.Value.play.Invoke(false);
												pair.Value.play = null;
											}
										}
									}
								}
							}
						}
					}
				}
			}
		}
	}

	#endregion
	//********************************************************************
	//< Func_Start >
	#region [coroutine]

	/// <summary>
	/// 모든 사용자가 선택지버튼을 선택 했는지 확인하는 코루틴
	/// </summary>
	/// <returns></returns>
	private IEnumerator AllUserSelected()
	{
		// Loops one frame at a time until every slot counts as done. Non-AI slots, disarmed slots
		// and slots with no start time or no delay count at once. An armed slot whose delay has
		// passed is fired and counted on the next pass, once isReady is false. Unlike LateUpdate,
		// this runs whatever the phase is.
		bool isContinue = true;

		while(isContinue)
		{
			if(m_dicSelectedBtn != null)
			{
				int complet = 0;
				foreach(KeyValuePair<int, SelectedButtonInfo> pair in m_dicSelectedBtn)
				{
					if(pair.Value.isAI == true)
					{
						if(pair.Value.isReady)
						{
							if(pair.Value.startTime > 0f)
							{
								if(pair.Value.delayTime > 0)
								{
									float timeGap = Time.time - pair.Value.startTime;

									if(timeGap < 0)
									{
										Debug.LogError(string.Format("# Ai Select Delay Time Error.(StartTime:{0} DelayTime:{1})", pair.Value.startTime, pair.Value.delayTime));
										complet++;
										continue;
									}
									
									if(timeGap >= pair.Value.delayTime)
									{
										pair.Value.isReady = false;
										if(pair.Value.play != null)
										{
											pair.Value.play.Invoke(false);
											pair.Value.play = null;
										}
									}
									continue;
								}
							}
							complet++;
						}
						else
						{
							complet++;
						}
					}
					else
					{
						complet++;
					}
				}

				if(complet >= (m_dicSelectedBtn.Count))
				{
					isContinue = false;
				}

				yield return null;
			}
			else
			{
				// With no slot dictionary, the wait ends at once.
				yield break;
			}
		}
	}
	
	/// <summary>
	/// Moves a chessman from the board onto the ladder, hidden, at the top of column lineIndex:
	/// scale 400, facing Stop, and its MBChessMan component disabled. It saves the board transform
	/// first and creates the name tag on first use. The reward tag is positioned per seat and
	/// cached. Bankrupt chessmen only have their reward tag hidden.
	/// </summary>
	private void ChessmanInGameToLadderGame(int lineIndex, MBChessMan chessMan)
	{
		if(chessMan.IsBankrupt)
		{
			if(m_dicRewardTag != null)
			{
				if(m_dicRewardTag.ContainsKey(chessMan.nUserInfoIndex))
				{
					m_dicRewardTag[chessMan.nUserInfoIndex].SetActive(false);
				}
			}
			return;
		}

		ChessmanToInGameData inGameData = new ChessmanToInGameData();
		inGameData.obj = chessMan.gameObject;
		inGameData.position = chessMan.transform.localPosition;
		inGameData.scale = chessMan.transform.localScale;
		inGameData.rotation = chessMan.transform.localRotation;
		inGameData.parent = chessMan.transform.parent;
		inGameData.layer = chessMan.gameObject.layer;

		if(m_dicInGameData.ContainsKey(chessMan.nUserInfoIndex) == false)
		{
			m_dicInGameData.Add(chessMan.nUserInfoIndex, inGameData);
		}

		// The component stays disabled while on the ladder; AllChessmanLadderGameToInGame switches
		// it back on.
		chessMan.enabled = false;

		chessMan.transform.parent = objLineRoot.transform;
		chessMan.gameObject.SetActive(false);
		// The column top is at y 0 relative to startPosition; x steps by LINE_WIDTH, so column 2
		// is at 2*LINE_WIDTH.
		chessMan.transform.localPosition = new Vector3(lineIndex * LINE_WIDTH, 0, 0);
		chessMan.transform.localPosition += startPosition;
		MBUtil.SetLayerIncludeChild(chessMan.gameObject, (int)eChessmanLayer);
		chessMan.transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Stop);
		chessMan.transform.localScale = (Vector3.one) * 400f;

		if(m_dicNameTag.ContainsKey(chessMan.nUserInfoIndex) == true)
		{
			NameTagToChessman(chessMan.nUserInfoIndex, chessMan.transform.localPosition, 0);
			m_dicNameTag[chessMan.nUserInfoIndex].SetActive(false);
		}
		else
		{
			m_dicNameTag.Add(chessMan.nUserInfoIndex, GameObject.Instantiate(nameTagPrefab));
			m_dicNameTag[chessMan.nUserInfoIndex].transform.parent = objLineRootSync.transform;
			m_dicNameTag[chessMan.nUserInfoIndex].transform.localScale = Vector3.one;
			// The tag's opposite tilt cancels the sync root's ROTATION_MAP_ANGLE, so the tag faces
			// the view.
			m_dicNameTag[chessMan.nUserInfoIndex].transform.localRotation = Quaternion.Euler(-ROTATION_MAP_ANGLE, 0f, 0f);

			NameTagToChessman(chessMan.nUserInfoIndex, chessMan.transform.localPosition, 0);

			UILabel lb = m_dicNameTag[chessMan.nUserInfoIndex].transform.Find("text").GetComponent<UILabel>();
			lb.text = chessMan.str_Name;
			lb.effectColor = GetColorTextOutline(chessMan);

			m_dicNameTag[chessMan.nUserInfoIndex].SetActive(false);
		}


		if(m_dicRewardTag != null)
		{
			if(m_dicRewardTag.ContainsKey(chessMan.nUserInfoIndex) == true)
			{
				GameObject rewardTag = m_dicRewardTag[chessMan.nUserInfoIndex];
				if(rewardTag != null)
				{
					rewardTag.SetActive(false);
				}
			}
			else
			{
				if(objChessmanOver != null)
				{
					// Reward tags already exist as children named notice_reward_<nUserInfoIndex>.
					// If none is found, nothing is cached and later reward-tag lookups for that
					// player are skipped.
					Transform trTag = objChessmanOver.transform.Find(string.Format("notice_reward_{0}", chessMan.nUserInfoIndex));
					if(trTag != null)
					{
						UISprite sprTag = null;
						// Seats 0 and 3 flip the background horizontally and seats 1 and 2 keep it
						// as is; any other order leaves position and flip unchanged.
						switch(chessMan.e_UserInfoOrder)
						{
						case MB_CHESSMAN_USERINFO.ORDER_0: // left
							trTag.transform.localPosition = new Vector3(-549f, 315f, 0f);
							sprTag = trTag.transform.Find("bg").GetComponent<UISprite>();
							if(sprTag != null) { sprTag.flip = UIBasicSprite.Flip.Horizontally;	}
							break;
						case MB_CHESSMAN_USERINFO.ORDER_1: // right
							trTag.transform.localPosition = new Vector3(615f, 158f, 0f);
							sprTag = trTag.transform.Find("bg").GetComponent<UISprite>();
							if(sprTag != null) { sprTag.flip = UIBasicSprite.Flip.Nothing; }
							break;
						case MB_CHESSMAN_USERINFO.ORDER_2: // right
							trTag.transform.localPosition = new Vector3(539f, 315f, 0f);
							sprTag = trTag.transform.Find("bg").GetComponent<UISprite>();
							if(sprTag != null) { sprTag.flip = UIBasicSprite.Flip.Nothing; }
							break;
						case MB_CHESSMAN_USERINFO.ORDER_3: // left
							trTag.transform.localPosition = new Vector3(-598f, 158f, 0f);
							sprTag = trTag.transform.Find("bg").GetComponent<UISprite>();
							if(sprTag != null) { sprTag.flip = UIBasicSprite.Flip.Horizontally; }
							
							break;
						}

						m_dicRewardTag.Add(chessMan.nUserInfoIndex, trTag.gameObject);
					}
				}

				if(m_dicRewardTag.ContainsKey(chessMan.nUserInfoIndex) == true)
				{
					GameObject rewardTag = m_dicRewardTag[chessMan.nUserInfoIndex];
					if(rewardTag != null)
					{
						UILabel lb = rewardTag.transform.Find("text").GetComponent<UILabel>();
						if(lb != null)
						{
							// On first caching, the text is cleared and the outline and background
							// take the player's color.
							lb.text = string.Empty;
							lb.effectColor = GetColorTextOutline(chessMan);
						}

						rewardTag.SetActive(false);

						UISprite spr = rewardTag.transform.Find("bg").GetComponent<UISprite>();
						if(spr != null)
						{
							spr.spriteName = GetColorSpriteName(chessMan, spr.spriteName, 1);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores each saved chessman. The parent is set before scale, rotation and position, because
	/// those local values only mean something under the original parent.
	/// </summary>
	private void AllChessmanLadderGameToInGame()
	{
		foreach(KeyValuePair<int, ChessmanToInGameData> pair in m_dicInGameData)
		{
			int index = pair.Key;
			GameObject gameObject = pair.Value.obj;

			gameObject.transform.parent = pair.Value.parent;
			MBUtil.SetLayerIncludeChild(gameObject, pair.Value.layer);
			gameObject.transform.localScale = pair.Value.scale;
			gameObject.transform.localRotation = pair.Value.rotation;
			gameObject.transform.localPosition = pair.Value.position;
			gameObject.SetActive(true);
			gameObject.GetComponent<MBChessMan>().enabled = true;

			Debug.LogRed(string.Format("### Idx:{0} Name:{1} Parent:{2} Layer:{3}", index, gameObject.name, gameObject.transform.parent.name, gameObject.layer));

			if(m_dicNameTag.ContainsKey(index))
			{
				m_dicNameTag[index].SetActive(false);
			}

			if(m_dicRewardTag.ContainsKey(index))
			{
				m_dicRewardTag[index].SetActive(false);
			}
		}
	}

	/// <summary>
	/// In team mode the color comes from the team. Otherwise it comes from the wait position (0 to
	/// 5), and any other value falls back to the first color.
	/// </summary>
	public Color GetColorFollowLine(MBChessMan chessMan)
	{
		Color rtn = Color.white;

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			switch(chessMan.e_Team)
			{
			case MB_TEAM.TEAM_A_1: rtn = (new Color32(242, 119, 117, 255)); break;
			case MB_TEAM.TEAM_B_1: rtn = (new Color32(89, 165, 254, 255)); break;
			case MB_TEAM.TEAM_A_2: rtn = (new Color32(254, 141, 181, 255)); break;
			case MB_TEAM.TEAM_B_2: rtn = (new Color32(134, 219, 243, 255)); break;
			default: rtn = (new Color32(242, 119, 117, 255)); break;
			}
		}
		else // 솔로 또는 뭔가 이상하면
		{
			switch(MBUtil.GetWaitPosition(chessMan.nUserInfoIndex))
			{
			case 0: rtn = (new Color32(242, 119, 117, 255)); break;
			case 1: rtn = (new Color32(89, 165, 254, 255)); break;
			case 2: rtn = (new Color32(255, 215, 114, 255)); break;
			case 3: rtn = (new Color32(213, 112, 241, 255)); break;
			case 4: rtn = (new Color32(254, 141, 181, 255)); break;
			case 5: rtn = (new Color32(134, 219, 243, 255)); break;
			default: rtn = (new Color32(242, 119, 117, 255)); break;
			}
		}

		return rtn;
	}

	/// <summary>
	/// Uses the same branching as GetColorFollowLine, with a second palette for text outlines.
	/// </summary>
	public Color GetColorTextOutline(MBChessMan chessMan)
	{
		Color rtn = Color.white;

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			switch(chessMan.e_Team)
			{
			case MB_TEAM.TEAM_A_1: rtn = (new Color32(137, 11, 21, 255)); break;
			case MB_TEAM.TEAM_B_1: rtn = (new Color32(23, 66, 110, 255)); break;
			case MB_TEAM.TEAM_A_2: rtn = (new Color32(188, 16, 78, 255)); break;
			case MB_TEAM.TEAM_B_2: rtn = (new Color32(18, 80, 97, 255)); break;
			default: rtn = (new Color32(137, 11, 21, 255)); break;
			}
		}
		else // 이상하면
		{
			switch(MBUtil.GetWaitPosition(chessMan.nUserInfoIndex))
			{
			case 0: rtn = (new Color32(137, 11, 21, 255)); break;
			case 1: rtn = (new Color32(23, 66, 110, 255)); break;
			case 2: rtn = (new Color32(136, 70, 0, 255)); break;
			case 3: rtn = (new Color32(109, 32, 128, 255)); break;
			case 4: rtn = (new Color32(188, 16, 78, 255)); break;
			case 5: rtn = (new Color32(18, 80, 97, 255)); break;
			default: rtn = (new Color32(137, 11, 21, 255)); break;
			}
		}

		return rtn;
	}

	/// <summary>
	/// Splits the sprite name on underscores and replaces the token tokenIdx from the end with a
	/// color word; "x_bg_red" for TEAM_B_1 becomes "x_bg_blue". string.Replace changes every
	/// occurrence of that token text, not only the suffix.
	/// </summary>
	public string GetColorSpriteName(MBChessMan chessMan, string spriteName, int tokenIdx = 1)
	{
		string[] spliter = spriteName.Split(new char[] { '_' });
		string lastToken = spliter[spliter.Length - tokenIdx];
		string newName = string.Empty;

		if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			switch(chessMan.e_Team)
			{
			case MB_TEAM.TEAM_A_1: newName = spriteName.Replace(lastToken, "red"); break;
			case MB_TEAM.TEAM_B_1: newName = spriteName.Replace(lastToken, "blue"); break;
			case MB_TEAM.TEAM_A_2: newName = spriteName.Replace(lastToken, "pink"); break;
			case MB_TEAM.TEAM_B_2: newName = spriteName.Replace(lastToken, "sky"); break;
			default: newName = spriteName.Replace(lastToken, "red"); break;
			}
		}
		else // 이상하면
		{
			switch(MBUtil.GetWaitPosition(chessMan.nUserInfoIndex))
			{
			case 0:	newName = spriteName.Replace(lastToken, "red"); break;
			case 1: newName = spriteName.Replace(lastToken, "blue"); break;
			case 2: newName = spriteName.Replace(lastToken, "yellow"); break;
			case 3: newName = spriteName.Replace(lastToken, "cobal"); break;
			case 4:	newName = spriteName.Replace(lastToken, "pink"); break;
			case 5:	newName = spriteName.Replace(lastToken, "sky");	break;
			default: newName = spriteName.Replace(lastToken, "red"); break;
			}
		}

		return newName;
	}

	public bool IsMe(MBChessMan chessMan)
	{
		if(MBChessManManager.Instance().GetLocalUser().e_Order == chessMan.e_Order)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// 유저가 선택지 버튼을 클릭했을 때 실행되는 함수
	/// </summary>
	/// <param name="sender"></param>
	public void OnClickedSelectButton(GameObject sender)
	{
		// Clicks are ignored under autoplay, outside Round_Select, after the local BOOM or GIVEUP,
		// or when the local player has not joined.
		if( MBChessManManager.Instance().GetLocalUser() != null &&
		    MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true )
		{
			return;
		}

		if(m_eUIstate != eUI.Round_Select) { return; }

		if(eMyType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM ||
		   eMyType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP) { return; }

		if(IsJoinMe() == false) { return; }


		// The line number is the second underscore token, so "btn_3" gives 3; names with more
		// tokens need the number in that position.
		string[] spliter = sender.name.Split(new char[] { '_' });
		if(spliter.Length < 2) { return; }

		int selectLine = Convert.ToInt32(spliter[1]);
		int lineIndex = selectLine - 1;

		// A free column is requested from the server with join type 1 (SELECT). The phase moves to
		// Other_Waiting first, so a second click is ignored.
		if(m_dicChessman.ContainsKey(lineIndex) == false)
		{
			SetState(eUI.Other_Waiting);

			#region [boosh server]
			MBNetworkTCP.Send_LadderGame_Select(1, selectLine);
			#endregion
		}
		else
		{
			// Clicking a column that holds a pending AI pick fires that pick at once and shows
			// popup_4.
			if(m_dicSelectedBtn.ContainsKey(selectLine))
			{
				if(m_dicSelectedBtn[selectLine].isAI == true)
				{
					if(m_dicSelectedBtn[selectLine].play != null)
					{
						if(m_dicSelectedBtn[selectLine].isReady == true)
						{
							m_dicSelectedBtn[selectLine].isReady = false;
							m_dicSelectedBtn[selectLine].play(false);
							objPopup_4.SetActive(true);
						}
					}
				}
			}

		}
	}

	/// <summary>
	/// Accepts only during Round_Retry; sends retry type 6 (RETRY_GO) after switching to waiting,
	/// so the button cannot be pressed twice.
	/// </summary>
	public void OnClickedGo()
	{
		if( MBChessManManager.Instance().GetLocalUser() != null &&
		    MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true )
		{
			return;
		}

		if(m_eUIstate != eUI.Round_Retry) { return; }
		if(IsJoinMe() == false) { return; }


		SetState(eUI.Retry_Other_Waiting);
		Setting_UI_Object(eUI.Retry_Other_Waiting);

		#region [boosh server]
		MBNetworkTCP.Send_LadderGame_Retry(6); // 도전
		#endregion
	}


	/// <summary>
	/// Same guards as OnClickedGo, but sends type 4 (GIVEUP).
	/// </summary>
	public void OnClickedStopButton()
	{
		if( MBChessManManager.Instance().GetLocalUser() != null &&
		    MBChessManManager.Instance().GetLocalUser().IsAutoPlay == true )
		{
			return;
		}

		if(m_eUIstate != eUI.Round_Retry) { return; }

		if(IsJoinMe() == false) { return; }

		SetState(eUI.Retry_Other_Waiting);
		Setting_UI_Object(eUI.Retry_Other_Waiting);

		#region [boosh server]
		MBNetworkTCP.Send_LadderGame_Retry(4); // 기권
		#endregion
	}

	/// <summary>
	/// Draws each column's upright in segments that break at its own Right rungs, and draws the
	/// rungs hidden. Left links are not drawn, because the neighbour's Right rung already spans the
	/// gap. With rungs at rows 1 and 3 (cellHeight 220), the segments run 0 to -420, -420 to -860,
	/// and -860 to -1300.
	/// </summary>
	private void PrintLadder(int column, int row, Dictionary<string, int> ladderData)
	{
		m_listHorizontalSprite.Clear();

		float cellHeight = ((LADDER_HEIGHT - LADDER_LIMIT) / (float)row);

		UnityEngine.Color color = new Color(1.0f, 1.0f, 1.0f);

		List<float> listVertical = new List<float>();

		for (int i = 0; i < column; i++)
		{
			listVertical.Clear();
			for(int j = 0; j < row; j++)
			{
				string key = GetKey(i, j);

				if (ladderData.ContainsKey(key) == true && ladderData[key] == (int)eLadderLink.Right)
				{
					UISprite spr = PrintHorizontalLink((float)i * LINE_WIDTH, -LADDER_LIMIT / 2.0f + ((float)j) * -cellHeight, true, color, LINE_THICK);
					listVertical.Add(-LADDER_LIMIT / 2.0f + ((float)j) * -cellHeight);
					spr.alpha = 0;
					spr.gameObject.SetActive(true);
					spr.name = "H_R_Line";
					m_listHorizontalSprite.Add(spr);
				}
			}

			if(listVertical.Count == 0)
			{
				// A column with no rungs gets a single upright from the top to the bottom row.
				UISprite spr = PrintVerticalLink((float)i * LINE_WIDTH, 0, -LADDER_LIMIT / 2.0f + ((float)row) * -cellHeight, color, LINE_THICK);
				spr.alpha = 1;
				spr.gameObject.SetActive(true);
				spr.name = "V_Last_Line";
			}
			else
			{
				float lastListVertical = 0;
				for(int j = 0; j < listVertical.Count; j++)
				{
					// The heights passed in are negative; PrintVerticalLink takes the absolute
					// value and adds 2*LINE_THICK, so segments overlap at joints: -420 gives 460.
					UISprite spr = PrintVerticalLink((float)i * LINE_WIDTH, lastListVertical, listVertical[j] - lastListVertical, color, LINE_THICK);
					spr.alpha = 1;
					spr.gameObject.SetActive(true);
					spr.name = "V_Line";
					lastListVertical = listVertical[j];
				}

				UISprite spr1 = PrintVerticalLink((float)i * LINE_WIDTH, lastListVertical, -LADDER_LIMIT / 2.0f + ((float)row) * -cellHeight - lastListVertical, color, LINE_THICK);
				spr1.alpha = 1;
				spr1.gameObject.SetActive(true);
				spr1.name = "V_Last_Line";
			}
		}

		// The placeholder base line is hidden once real lines are drawn.
		objBaseLine.SetActive(false);
	}

	/// <summary>
	/// The width is LINE_WIDTH plus the thickness, so a rung covers both uprights. A TopRight pivot
	/// for leftward links makes the sprite grow left from the anchor, and the anchor is offset by
	/// startPosition.
	/// </summary>
	private UISprite PrintHorizontalLink(float x, float y, bool rightDir, UnityEngine.Color color, int lineThick, int depth = 5, string spriteName = "img_ladder_game_line_1")
	{
		UISprite spr = m_spritePool.GetSprite();

		spr.spriteName = spriteName;
		spr.pivot = (rightDir == true) ? UIWidget.Pivot.TopLeft : UIWidget.Pivot.TopRight;
		spr.width = LINE_WIDTH + lineThick;
		spr.height = lineThick;
		spr.color = color;
		spr.depth = depth;

		Vector3 point = new Vector3(x + startPosition.x, y + startPosition.y, 1);
		spr.transform.localPosition = point;
		spr.gameObject.SetActive(true);

		return spr;
	}

	/// <summary>
	/// A TopLeft pivot makes the height grow downward from the anchor; the height is |height| +
	/// 2*LINE_THICK whatever the thickness argument is.
	/// </summary>
	private UISprite PrintVerticalLink(float x, float y, float height, UnityEngine.Color color, int lineThick, int depth = 5, string spriteName = "img_ladder_game_line_1")
	{
		UISprite spr = m_spritePool.GetSprite();

		spr.spriteName = spriteName;
		spr.pivot = UIWidget.Pivot.TopLeft;
		spr.width = lineThick;
		spr.height = Mathf.Abs((int)(height)) + LINE_THICK * 2;
		spr.color = color;
		spr.depth = depth;

		Vector3 point = new Vector3(x + startPosition.x, y + startPosition.y, 1);
		spr.transform.localPosition = point;
		spr.gameObject.SetActive(true);

		return spr;
	}

	/// <summary>
	/// Builds keys as column, "x", row, so (2, 3) becomes "2x3"; ladder data from the server or
	/// CreateRandomLadder must use the same form.
	/// </summary>
	private string GetKey(int column, int row)
	{
		return column + (string.Format("x") + row);
	}

	/// <summary>
	/// Inverse of GetKey for the row: "2x3" gives 3, a key without "x" gives -1, and a non-numeric
	/// row throws.
	/// </summary>
	private int GetRowFromLaddermapkey(string key)
	{
		string[] token = key.Split(new char[] { 'x' });

		if(token.Length < 2)
		{
			return -1;
		}
		else
		{
			return Convert.ToInt32(token[1]);
		}
	}

	/// <summary>
	/// Switches panels for a phase without animation. Phases with no case, such as Round_Ready,
	/// change nothing. Round_Select also refills every reward slot from m_gameInfo.rewardData.
	/// </summary>
	public void Setting_UI_Object(eUI state)
	{
		switch(state)
		{
		case eUI.Default:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objUpPlace.SetActive(false);
			objDownBtns.SetActive(false);
			objDownRewards.SetActive(false);
			objDownRewardBg.SetActive(false);
			objNtfStart.SetActive(false);

			foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
			{
				pair.Value.sprPlace.gameObject.SetActive(false);
			}

			foreach(KeyValuePair<int, UISprite> pair in m_dicUpPlace)
			{
				pair.Value.gameObject.SetActive(false);
			}
			break;

		case eUI.Round_Selected:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objDownRewards.SetActive(false);
			objDownRewardBg.SetActive(false);
			objNtfStart.SetActive(false);

			foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
			{
				pair.Value.sprPlace.gameObject.SetActive(false);
			}
			break;

		case eUI.Round_Go:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objNtfStart.SetActive(false);
			break;

		case eUI.Round_Result:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			break;

		case eUI.Round_Retry:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(true);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objDownBtns.SetActive(false);
			objDownRewards.SetActive(true);
			break;

		case eUI.Other_Waiting:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(true);
			objPopup_4.SetActive(false);
			objNtfStart.SetActive(false);
			break;

		case eUI.Retry_Other_Waiting:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(true);
			objPopup_4.SetActive(false);
			objNtfStart.SetActive(false);
			break;

		case eUI.Round_Select:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objUpPlace.SetActive(false);
			objDownBtns.SetActive(false);
			objDownRewards.SetActive(false);
			objDownRewardBg.SetActive(false);

			foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
			{
				pair.Value.sprPlace.gameObject.SetActive(false);
			}

			foreach(KeyValuePair<int, UISprite> pair in m_dicUpPlace)
			{
				pair.Value.gameObject.SetActive(false);
			}

			if(m_gameInfo != null)
			{
				{
					m_listRewardMoney.Clear();

					foreach(KeyValuePair<int, int> pair in m_gameInfo.rewardData)
					{
						// rewardData keys are 0-based and reward places are 1-based.
						int lebel = pair.Key + 1;

						if(m_dicRewardPlace.ContainsKey(lebel) == false) { continue; }
						// The sprite base is the name with its last token removed. The tier suffix
						// comes from the amount: 0 or less is 0 with the fail label, then up to 50
						// is 1, 300 is 2, 400 is 3, 500 is 4, 1500 is 5, and anything above is 6.
						// For example, 350 gives tier 3.
						string[] spliter = m_dicRewardPlace[lebel].sprObject.spriteName.Split(new char[] { '_' });
						string lastToken = spliter[spliter.Length - 1];
						string name = m_dicRewardPlace[lebel].sprObject.spriteName.Replace(lastToken, string.Empty);

						double money = (double)pair.Value;
						m_listRewardMoney.Add(money);
						Debug.LogRed("++ Money Reward: " + money);

						m_dicRewardPlace[lebel].lbPrice.text = MBUtil.GetMoneyStringTwoLayer(money * 10000.0, false);
						MBWidgetUtil.SetAlpha(m_dicRewardPlace[lebel].lbPrice.gameObject, 1.0f);

						if(money <= 0)
						{
							m_dicRewardPlace[lebel].lbPrice.text = MBText.ladder_game_btn_failed;
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}0", name);
						}
						else if(money > 0 && money <= 50)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}1", name);
						}
						else if(money > 50 && money <= 300)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}2", name);
						}
						else if(money > 300 && money <= 400)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}3", name);
						}
						else if(money > 400 && money <= 500)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}4", name);
						}
						else if(money > 500 && money <= 1500)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}5", name);
						}
						else
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}6", name);
						}

						m_dicRewardPlace[lebel].lbPrice.gameObject.SetActive(true);
						m_dicRewardPlace[lebel].sprObject.gameObject.SetActive(true);
					}


					// Sorted highest first, so index 0 is the top prize when WalkRoad ranks a win.
					m_listRewardMoney.Sort(delegate(double a, double b)
					                       {
						                         if(a > b) { return -1; }
											     else if( a < b) { return 1; }
											     else { return 0; }
						                   });

					objDownRewards.SetActive(true);
				}
			}

			objPopup_1.SetActive(true);
			objDownBtns.SetActive(true);
			break;

		}
	}

	/// <summary>
	/// The animated counterpart of Setting_UI_Object. Round_Select refills and animates the reward
	/// slots, then after 0.7 seconds shows popup_1 if the local player joined (popup_3 if not) and
	/// brings the buttons in. Round_Ready hides panels, sends buttons out and recolors each result
	/// slot's background for the chessman whose line ends there. Other phases only wait one frame.
	/// </summary>
	public IEnumerator Setting_UI_Production(eUI state)
	{
		switch(state)
		{

		case eUI.Round_Select: // 빠져나감.
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objUpPlace.SetActive(false);
			objDownBtns.SetActive(false);
			objDownRewards.SetActive(false);
			objDownRewardBg.SetActive(false);
			
			foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
			{
				pair.Value.sprPlace.gameObject.SetActive(false);
			}
			
			foreach(KeyValuePair<int, UISprite> pair in m_dicUpPlace)
			{
				pair.Value.gameObject.SetActive(false);
			}
			
			if(m_gameInfo != null)
			{
				{
					m_listRewardMoney.Clear();
					
					foreach(KeyValuePair<int, int> pair in m_gameInfo.rewardData)
					{
						int lebel = pair.Key + 1;
						
						if(m_dicRewardPlace.ContainsKey(lebel) == false) { continue; }
						string[] spliter = m_dicRewardPlace[lebel].sprObject.spriteName.Split(new char[] { '_' });
						string lastToken = spliter[spliter.Length - 1];
						string name = m_dicRewardPlace[lebel].sprObject.spriteName.Replace(lastToken, string.Empty);
						
						double money = (double)pair.Value;
						m_listRewardMoney.Add(money);
						
						m_dicRewardPlace[lebel].lbPrice.text = MBUtil.GetMoneyStringTwoLayer(money * 10000.0, false);
						MBWidgetUtil.SetAlpha(m_dicRewardPlace[lebel].lbPrice.gameObject, 1.0f);
						
						if(money <= 0)
						{
							m_dicRewardPlace[lebel].lbPrice.text = MBText.ladder_game_btn_failed;
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}0", name);
						}
						else if(money > 0 && money <= 50)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}1", name);
						}
						else if(money > 50 && money <= 300)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}2", name);
						}
						else if(money > 300 && money <= 400)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}3", name);
						}
						else if(money > 400 && money <= 500)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}4", name);
						}
						else if(money > 500 && money <= 1500)
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}5", name);
						}
						else
						{
							m_dicRewardPlace[lebel].sprObject.spriteName = string.Format("{0}6", name);
						}
						
						m_dicRewardPlace[lebel].lbPrice.gameObject.SetActive(true);
						m_dicRewardPlace[lebel].sprObject.gameObject.SetActive(true);
					}
					
					m_listRewardMoney.Sort(delegate(double a, double b)
					                       {
						                         if(a > b) { return -1; }
												 else if( a < b) { return 1; }
												 else { return 0; }
					                       });
					
					objDownRewards.SetActive(true);

					foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
					{
						Animator anim = pair.Value.anim;
						anim.Play("LadderGame_reward_in_ani", 0, 0f);
					}
				}
			}
			
			yield return new WaitForSeconds(0.7f);
			if(IsJoinMe() == false) { objPopup_3.SetActive(true); }
			else { objPopup_1.SetActive(true); }
			objDownBtns.SetActive(true);

			foreach(KeyValuePair<int, UIButton> pair in m_dicButtons)
			{
				Animator anim = pair.Value.GetComponent<Animator>();

				if(IsJoinMe() == true)
				{
					anim.SetTrigger("InButtonMe");
				}
				else
				{
					anim.SetTrigger("InButton");
				}
			}

			yield return new WaitForSeconds(0.2f);
			break;

		case eUI.Round_Ready:
			objPopup_1.SetActive(false);
			objPopup_2.SetActive(false);
			objPopup_3.SetActive(false);
			objPopup_4.SetActive(false);
			objDownRewards.SetActive(false);
			objDownRewardBg.SetActive(false);
			objNtfStart.SetActive(false);
			
			foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
			{
				pair.Value.sprPlace.gameObject.SetActive(false);
			}

			foreach(KeyValuePair<int, UIButton> pair in m_dicButtons)
			{
				Animator anim = pair.Value.GetComponent<Animator>();
				// Buttons already playing the out animation are left alone, so it does not
				// restart.
				if(anim.GetCurrentAnimatorStateInfo(0).IsName("LadderGame_Btn_out_ani") == false)
				{
					anim.SetTrigger("OutButton");
				}	
			}

			objDownBtns.SetActive(false);

			if(m_gameInfo != null)
			{
				foreach(KeyValuePair<int, LadderResultData> pair in m_gameInfo.resultData)
				{
					// The slot key is itemID + 1 and the column is the line key - 1. A slot whose
					// line has no chessman stays hidden, and recolored slots also stay hidden
					// until WalkRoad shows them.
					int lebel = (pair.Value.itemID + 1);
					int line = (pair.Key - 1);

					if(m_dicRewardPlace.ContainsKey(lebel) == false) { continue; }
					if(m_dicChessman.ContainsKey(line) == false)
					{
						m_dicRewardPlace[lebel].sprPlace.gameObject.SetActive(false);
						continue;
					}

					m_dicRewardPlace[lebel].sprPlace.spriteName = GetColorSpriteName(m_dicChessman[line], m_dicRewardPlace[lebel].sprPlace.spriteName, 1);
					m_dicRewardPlace[lebel].sprPlace.gameObject.SetActive(false);
				}
			}

			objDownRewards.SetActive(true);
			break;

		}

		yield return null;
	}

	/// <summary>
	/// Runs in order: reset to Default, draw, tilt, build every column's path, enter Round_Select
	/// with its animation, refresh reward tags, then call complet. The tilt comes after drawing,
	/// and paths must exist before any WalkRoad call.
	/// </summary>
	public IEnumerator Go_LadderGameCreate(Dictionary<string, int> ladderData, Action complet)
	{
		SetState(eUI.Default);
		Setting_UI_Object(eUI.Default);

		PrintLadder(COLUMN, ROW, ladderData);

		RotationLadderMap(ROTATION_MAP_ANGLE);

		m_dicFollowData.Clear();

		for(int l = 0; l < COLUMN; l++)
		{
			// One column per frame spreads the path building over several frames.
			m_dicFollowData.Add(l, FindLadderRoad(l, COLUMN, ROW, ladderData));
			yield return null;
		}

		SetState(eUI.Round_Select);
		yield return StartCoroutine(Setting_UI_Production(eUI.Round_Select));

		List<MBChessMan> listChessman = MBChessManManager.Instance().GetChessManList();

		for(int k = 0; k < listChessman.Count; k++)
		{
			if(m_dicRewardTag.ContainsKey(listChessman[k].nUserInfoIndex) == true)
			{
				m_dicRewardTag[listChessman[k].nUserInfoIndex].SetActive(!listChessman[k].IsBankrupt);

				if(listChessman[k].IsBankrupt == false)
				{
					if(m_gameInfo != null)
					{
						// On a round-2 entry, tags come from the stored join types: 5 shows a
						// bomb, 4 the money, 3 or 2 hides the tag, 6 or 7 shows retry, and
						// anything else shows selecting.
						if(m_gameInfo.roundCnt == 2) // 2라운드로 재진입 했다.
						{
							if(m_gameInfo.userData != null)
							{
								for(int w = 0; w < m_gameInfo.userData.Count; w++)
								{
									if(listChessman[k].e_Order == m_gameInfo.userData[w].chessMan.e_Order)
									{
										if(m_gameInfo.userData[w].joinType == 5) // 꽝
										{
											UpdateRewardTag(listChessman[k].nUserInfoIndex, 0, eWaitState.Bomb);
										}
										else if(m_gameInfo.userData[w].joinType == 4) // 기권
										{
											UpdateRewardTag(listChessman[k].nUserInfoIndex, Convert.ToDouble(m_gameInfo.userData[w].addMoney), eWaitState.TakeMoney);
										}
										else if(m_gameInfo.userData[w].joinType == 3 || m_gameInfo.userData[w].joinType == 2) // 파산 || 돈없음
										{
											m_dicRewardTag[listChessman[k].nUserInfoIndex].SetActive(false);
										}
										else if(m_gameInfo.userData[w].joinType == 6 || m_gameInfo.userData[w].joinType == 7) // 재도전
										{
											UpdateRewardTag(listChessman[k].nUserInfoIndex, 0, eWaitState.Retry);
										}
										else
										{
											UpdateRewardTag(listChessman[k].nUserInfoIndex, 0, eWaitState.Ing);
										}

										break;
									}
								}
							}
						}
					}
				}
			}
		}

		// Players who have not joined go straight to waiting, over the select panel just shown.
		if(IsJoinMe() == false)
		{
			SetState(eUI.Other_Waiting);
			Setting_UI_Object(eUI.Other_Waiting);
		}

		if( complet != null )
		{
			complet();
		}
	}

	public bool IsOpenPopup()
	{
		return (m_eUIstate != eUI.Default);
	}

	/// <summary>
	/// Returns false and does nothing when the phase is unchanged. Entering Round_Select or
	/// Round_Retry while m_localOrder is set starts autoplay and the local turn gauge, then clears
	/// m_localOrder so the gauge is not restarted until it is set again. Entering Round_Ready sets
	/// a 40-second server turn time.
	/// </summary>
	public bool SetState(eUI uiState)
	{
		if(m_eUIstate != uiState)
		{
			m_eUIstate = uiState;

			if(m_gameInfo.m_localOrder != MB_CHESSMAN.NULL)
			{
				switch(m_eUIstate)
				{
					case eUI.Round_Select: // 선택지 시간 세팅
					case eUI.Round_Retry: // 재도전 시간 세팅
						#region [timer_action]
						MBAutoPlay.Instance().SetAutoData(MB_AUTOPLAYTYPE.LADDER_GAME, MBChessManManager.Instance().GetLocalUser(), true);
						MBAutoPlay.Instance().SetStep(0);
						MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart(true, MBConst.LADDER_SELECT_TIME, FM_GAUGE_TYPE.Null);
						#endregion

						MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn(false);
						m_gameInfo.m_localOrder = MB_CHESSMAN.NULL;
						break;
                    default:
                        break;
				}
			}
			
			if(m_eUIstate == eUI.Round_Ready)
			{
				#region [boosh server]
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnTimeSvr(40f);
				#endregion
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Only changes the phase, from selecting to Round_Selected or from retry to waiting; it sends
	/// nothing and updates no panels.
	/// </summary>
	public void TimeOut() // only local client
	{
		switch(m_eUIstate)
		{
		case eUI.Round_Select: // 선택지 끝남.
			Debug.LogRed("# Select TimeOut.");
			SetState(eUI.Round_Selected);
			break;

		case eUI.Round_Retry:
			Debug.LogRed("# Retry TimeOut.");
			SetState(eUI.Retry_Other_Waiting);
			break;
		default:
			Debug.LogRed("# TimeOut. " + m_eUIstate.ToString());
            break;
		}
	}

	/// <summary>
	/// Returns null when the asset is missing. Otherwise it replaces each "{a}" with "@", parses
	/// the text with SimpleJSON, and unloads the asset afterwards.
	/// </summary>
	public JSONNode JsonParseBundle( string bundleName, string assetName )
	{
		TextAsset txt = GetTextBundle(bundleName, assetName);
		if(txt == null)
		{
			return null;
		}
		string convertJsonString = txt.ToString();
		convertJsonString	= convertJsonString.Replace ("{a}","@");
		JSONNode node = JSONNode.Parse(convertJsonString);

		Resources.UnloadAsset(txt);

		return node;
	}

	public TextAsset GetTextBundle( string bundleName, string assetName, string ext = ".json")
	{
		// A missing asset is logged and null is returned.
		TextAsset txt = MBUtil.LoadTextAssetBundleOrPath(bundleName, assetName);
		if(txt == null)
		{
			Debug.LogError(bundleName + " : " + assetName + " is not exist!");
			return null;
		}
		return txt;
	}

	/// <summary>
	/// Walks column index's chessman along its path with a colored trace growing behind it. It then
	/// plays a win or fail animation, the slot's reveal animation and a voice line picked by rank,
	/// shakes the popup for a bomb, shows the slot background, and waits for the longer of the two
	/// animations.
	/// </summary>
	public IEnumerator WalkRoad(int index, int resultIndex, double addMoney = 0)
	{
		if(m_dicChessman == null) { yield break; }
		if(m_dicChessman.ContainsKey(index) == false) { yield break; }
		if(m_dicChessman[index] == null) { yield break; }

		// A column with no path means the ladder was never built for this column; the popup closes
		// and the scene restarts through ReConnectGameStart.
		if(m_dicFollowData == null || m_dicFollowData.ContainsKey(index) == false)
		{
			Scene013Game scene013Game = MBUtil.GetScene013Game();
			if(scene013Game != null)
			{
				CloseStart();
				scene013Game.ReConnectGameStart();
			}
			yield break;
		}

		List<FollowData> followRoad = m_dicFollowData[index];

		MBChessMan chessMan = m_dicChessman[index];
		Animator anim = chessMan.GetComponent<Animator>();
		chessMan.gameObject.SetActive(true);
		anim.SetTrigger(MBCharAniConst.RUN01);
		anim.speed = 1f;

		NameTagToChessman(chessMan.nUserInfoIndex, chessMan.transform.localPosition, -300);

		chessMan.dustEffect();

        MBSoundManager.Instance().PlayOneShot("price_rise"); // 가격 상승음

        for ( int i = 0; i < followRoad.Count; i++ )
		{
            chessMan.SetChessmanRotation(RotationChessmanForMap(followRoad[i].dir));
			float distance = 0;
			float moveTime = 0;
			float tokenCount = 0;

			// i > 0 일때만 선을 그려준다.
			if(i - 1 < 0) 
			{
				moveTime = 0.1f;
			}
			else
			{
				// Time scales with distance: distance / LINE_WIDTH * 0.135. A full rung (298)
				// takes 0.135 seconds and a 220 drop about 0.1 seconds; the first waypoint always
				// takes 0.1 seconds.
				distance = Vector3.Distance(followRoad[i].crossPos, followRoad[i - 1].crossPos);
				tokenCount = distance / LINE_WIDTH;
				moveTime = tokenCount * 0.135f;
			}

			if(i > 0)
			{
				if(followRoad[i].dir == eChessmanWalkDir.Back)
				{
					// The Print helpers add startPosition, but crossPos already includes it, so it
					// is subtracted again. Height starts at 0 and the tween grows it to distance +
					// half the thickness.
					followLine = PrintVerticalLink(followRoad[i - 1].crossPos.x, followRoad[i - 1].crossPos.y, distance + 5, GetColorFollowLine(chessMan), FOLLOW_LINE_THICK, 7, "img_ladder_game_line_color");
					followLine.height = 0;
					followLine.transform.localRotation = Quaternion.identity;
					followLine.transform.localPosition -= startPosition;
					iTween.ValueTo(followLine.gameObject, iTween.Hash("from", 0f, "to", distance + FOLLOW_LINE_THICK / 2.0f, "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear, "onupdatetarget", this.gameObject, "onupdate", "TweenValueToVerticalLine"));
				}
				else if(followRoad[i].dir == eChessmanWalkDir.Right)
				{
					followLine = PrintHorizontalLink(followRoad[i - 1].crossPos.x, followRoad[i - 1].crossPos.y, true, GetColorFollowLine(chessMan), FOLLOW_LINE_THICK, 6, "img_ladder_game_line_color");
					followLine.width = 0;
					followLine.transform.localRotation = Quaternion.identity;
					followLine.transform.localPosition -= startPosition;
					iTween.ValueTo(followLine.gameObject, iTween.Hash("from", 0f, "to", (float)(LINE_WIDTH + FOLLOW_LINE_THICK), "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear, "onupdatetarget", this.gameObject, "onupdate", "TweenValueToHorizontalLine"));
				}
				else if(followRoad[i].dir == eChessmanWalkDir.Left)
				{
					// The leftward trace uses a TopRight pivot shifted by the thickness, so it
					// grows left from the upright's far edge.
					followLine = PrintHorizontalLink(followRoad[i - 1].crossPos.x + FOLLOW_LINE_THICK, followRoad[i - 1].crossPos.y, false, GetColorFollowLine(chessMan), FOLLOW_LINE_THICK, 6, "img_ladder_game_line_color");
					followLine.width = 0;
					followLine.transform.localRotation = Quaternion.identity;
					followLine.transform.localPosition -= startPosition;
					iTween.ValueTo(followLine.gameObject, iTween.Hash("from", 0f, "to", (float)(LINE_WIDTH + FOLLOW_LINE_THICK), "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear, "onupdatetarget", this.gameObject, "onupdate", "TweenValueToHorizontalLine"));
				}
			}

			iTween.MoveTo(chessMan.gameObject, iTween.Hash("position", followRoad[i].crossPos, "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear));

			if(m_dicNameTag.ContainsKey(chessMan.nUserInfoIndex) == true)
			{
				iTween.MoveTo(m_dicNameTag[chessMan.nUserInfoIndex], iTween.Hash("position", GetNameTagToChessmanVec(followRoad[i].crossPos, -300), "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear));
			}

			// The wait is 0.01 seconds shorter than the tween, and the position is then snapped to
			// the waypoint exactly.
			yield return new WaitForSeconds(moveTime - 0.01f);

			iTween.Stop(chessMan.gameObject);
			chessMan.transform.localPosition = followRoad[i].crossPos;
			
			// followLine stays set after the first segment, so every later step waits another 0.02
			// seconds before stopping the trace tween.
			if(followLine != null)
			{
				yield return new WaitForSeconds(0.02f);
				iTween.Stop(followLine.gameObject);
			}
		}


		float animTime = 0.5f;
		string strModel = chessMan.CharacterData.m_strModel;

		if( addMoney > 0 )
		{
			anim.SetTrigger(MBCharAniConst.SUCCESS02);
			anim.speed = 1f;
			animTime = MBUtil.GetPlayTimeInAnimator( anim, string.Format("{0}_{1}", strModel, MBCharAniConst.SUCCESS02), 0.5f );
		}
		else
		{
			anim.SetTrigger(MBCharAniConst.FAIL01);
			anim.speed = 1f;
			animTime = MBUtil.GetPlayTimeInAnimator( anim, string.Format("{0}_{1}", strModel, MBCharAniConst.FAIL01), 0.5f );
		}

		chessMan.SetChessmanRotation(RotationChessmanForMap(eChessmanWalkDir.Stop));

		// 모션 리스트 나오도록
		float animTime_1 = 0f;
		foreach(KeyValuePair<int, RewardPlaceMember> pair in m_dicRewardPlace)
		{
			int idx = (resultIndex + 1);

			if(idx == pair.Key)
			{
				if(addMoney > 0)
				{
					pair.Value.anim.Play("LadderGame_reward_out_ani", 0, 0f);
					animTime_1 = MBUtil.GetPlayTimeInAnimator(pair.Value.anim, "LadderGame_reward_out_ani", 0.5f);

					MBSoundManager.Instance().PlayOneShot("open_card2"); // 카드꺼내는소리

					// Rank is the first index in the descending list whose value equals the amount
					// won. For [500, 300, 50, 0] and 300 the rank is 1, which plays tier 4; ranks
					// 3 and above share tier 2.
					if(m_listRewardMoney != null && m_listRewardMoney.Count > 0)
					{
						int rank = 0;

						for(int i = 0; i < m_listRewardMoney.Count; i++)
						{
							if(m_listRewardMoney[i] == addMoney)
							{
								rank = i;
								break;
							}
						}

						Debug.LogRed("## 보상순위: " + rank);
						if(rank == 0)
						{
							MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_5");
						}
						else if(rank == 1)
						{
							MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_4");
						}
						else if(rank == 2)
						{
							MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_3");
						}
						else if(rank == 3)
						{
							MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_2");
						}
						else
						{
							MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_2");
						}
					}
					else
					{
						Debug.LogRed("## 머니순위정보 없음");

						MBSoundManager.Instance().PlayOneVoice("nar_minigame_tier_4");
					}
				}
				else
				{
					pair.Value.anim.Play("LadderGame_bomb_out_ani", 0, 0f);
					animTime_1 = MBUtil.GetPlayTimeInAnimator(pair.Value.anim, "LadderGame_bomb_out_ani", 0.5f);

					MBSoundManager.Instance().PlayOneShot("paper_sellmine"); // 폭탄판매 소리

					MBSoundManager.Instance().PlayOneVoice(UnityEngine.Random.Range(0, 2) == 0 ? "nar_minigame_tier_0" : "nar_minigame_tier_1");

					// When each shake finishes, it sets its root to a fixed position.
					m_objRoot.GetComponent<MBObjectShake>().ShakeObject(30, 0.2f, false, () =>
					                                            {
																	m_objRoot.transform.localPosition = new Vector3(0, 1050, 1500);
						                                        });

					objChessmanOver.GetComponent<MBObjectShake>().ShakeObject(30, 0.2f, false, () =>
					                                                  {
																			objChessmanOver.transform.localPosition = new Vector3(0, 1050, 0);
						                                              });
				}

				break;
			}
		}

		// resultIndex + 1 must be a reward-place key; the indexer throws for a missing slot.
		m_dicRewardPlace[resultIndex + 1].sprPlace.gameObject.SetActive(true);
		objDownRewardBg.SetActive(true);

		yield return new WaitForSeconds((animTime > animTime_1) ? animTime : animTime_1);
	}

	/// <summary>
	/// Called by iTween on every update; the value is truncated to int and applied to the current
	/// followLine.
	/// </summary>
	private void TweenValueToVerticalLine(float fValue)
	{
		if(followLine != null)
		{
			followLine.height = (int)fValue;
		}
	}

	private void TweenValueToHorizontalLine(float fValue)
	{
		if(followLine != null)
		{
			followLine.width = (int)fValue;
		}
	}


	/// <summary>
	/// Drops a chessman in at its column, 30 above the top, or at the bottom when isBottom is true
	/// (-1500 with the defaults). After 0.2 seconds it shows the chessman with its start animation,
	/// and 0.2 seconds later it shows the name tag and hides the reward tag. The column must be in
	/// m_dicChessman.
	/// </summary>
	public IEnumerator ColumnSelect(int index, int row, bool isBottom = true)
	{
		float lineHeight = (float)(LADDER_HEIGHT - LADDER_LIMIT) / (float)row;

		if(isBottom == true)
		{
			Vector3 startPos = new Vector3(index * LINE_WIDTH, -LADDER_LIMIT + ((float)row) * -lineHeight, 1);
			startPos += startPosition;
			m_dicChessman[index].transform.localPosition = startPos;
		}
		else
		{
			Vector3 startPos = new Vector3(index * LINE_WIDTH, 30, 1);
			startPos += startPosition;
			m_dicChessman[index].transform.localPosition = startPos;
		}
		

		NameTagToChessman(m_dicChessman[index].nUserInfoIndex, m_dicChessman[index].transform.localPosition, 0);

		Animator anim = m_dicChessman[index].GetComponent<Animator>();

		yield return new WaitForSeconds(0.2f);

		m_dicChessman[index].gameObject.SetActive(true);
		anim.SetTrigger(MBCharAniConst.START01);
		anim.speed = 1f;
		
		yield return new WaitForSeconds(0.2f);

		NameTagToChessman(m_dicChessman[index].nUserInfoIndex, m_dicChessman[index].transform.localPosition, 0);

		if(m_dicNameTag.ContainsKey(m_dicChessman[index].nUserInfoIndex) == true)
		{
			m_dicNameTag[m_dicChessman[index].nUserInfoIndex].SetActive(true);
		}

		if(m_dicRewardTag.ContainsKey(m_dicChessman[index].nUserInfoIndex) == true)
		{
			m_dicRewardTag[m_dicChessman[index].nUserInfoIndex].SetActive(false);
		}
	}

	/// <summary>
	/// Runs the chessman to 30 above its column top over one second, facing Forward with the name
	/// tag following, then snaps it there, faces it Stop and ends the run animation.
	/// </summary>
	public IEnumerator WalkReady(int index)
	{
		Vector3 startPos = new Vector3(index * LINE_WIDTH, 30f, 1);
		startPos += startPosition;

		Animator anim = m_dicChessman[index].GetComponent<Animator>();

		m_dicChessman[index].gameObject.SetActive(true);
		anim.SetTrigger(MBCharAniConst.RUN01);
		anim.speed = 1f;
		
		m_dicChessman[index].transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Forward);

		NameTagToChessman(m_dicChessman[index].nUserInfoIndex, m_dicChessman[index].transform.localPosition, -300);

		float moveTime = 1.0f;

		iTween.MoveTo(m_dicChessman[index].gameObject, iTween.Hash("position", startPos, "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear));

		if(m_dicNameTag.ContainsKey(m_dicChessman[index].nUserInfoIndex) == true)
		{
			iTween.MoveTo(m_dicNameTag[m_dicChessman[index].nUserInfoIndex], iTween.Hash("position", GetNameTagToChessmanVec(startPos, -300), "time", moveTime, "islocal", true, "easetype", iTween.EaseType.linear));
		}

		yield return new WaitForSeconds(moveTime + 0.1f);

		iTween.Stop(m_dicChessman[index].gameObject);
		m_dicChessman[index].transform.localPosition = startPos;
		m_dicChessman[index].transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Stop);
		anim.SetTrigger(MBCharAniConst.RUNEND);
		anim.speed = 1f;
		NameTagToChessman(m_dicChessman[index].nUserInfoIndex, m_dicChessman[index].transform.localPosition, 0);
	}
	#endregion
	//< Func_End >
	//********************************************************************
	#region [local_subject_function]
	private void TweenPathUpdate()
	{
		Debug.LogRed("### TweenPathUpdate");
	}

	/// <summary>
	/// Seats a chessman at its side place with scale 400 and a facing chosen by seat. With a reward
	/// tag, it optionally plays the start animation and returns that animation's length, updates
	/// the tag, and shows it. It clears the price label of slot resultLineNum (1-based). Bankrupt
	/// chessmen only have the tag hidden, and the method returns 0.
	/// </summary>
	private float MoveToWaitPlace(MBChessMan chessMan, double money, eWaitState state, int resultLineNum, bool ani = true)
	{
		chessMan.transform.localScale = (Vector3.one) * 400f;

		if(chessMan.IsBankrupt)
		{
			if(m_dicRewardTag != null)
			{
				if(m_dicRewardTag.ContainsKey(chessMan.nUserInfoIndex))
				{
					m_dicRewardTag[chessMan.nUserInfoIndex].SetActive(false);
				}
			}
			return 0;
		}



		float animTime = 0f;

		// Only orders 0 to 3 have seats, so any other order makes this lookup throw.
		chessMan.transform.localPosition = m_dicWaitPosition[(int)chessMan.e_UserInfoOrder];
		NameTagToChessman(chessMan.nUserInfoIndex, chessMan.transform.localPosition, -300);

		switch(chessMan.e_UserInfoOrder)
		{
		case MB_CHESSMAN_USERINFO.ORDER_0: chessMan.transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Observer_Left);	break;
		case MB_CHESSMAN_USERINFO.ORDER_1: chessMan.transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Observer_Right);	break;
		case MB_CHESSMAN_USERINFO.ORDER_2: chessMan.transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Observer_Right);	break;
		case MB_CHESSMAN_USERINFO.ORDER_3: chessMan.transform.localRotation = RotationChessmanForMap(eChessmanWalkDir.Observer_Left);	break;
		}
		
		if(m_dicRewardTag.ContainsKey(chessMan.nUserInfoIndex))
		{
			if(ani == true)
			{
				Animator anim = chessMan.GetComponent<Animator>();

				if(chessMan.gameObject.activeSelf == false) { chessMan.gameObject.SetActive(true); }
				anim.enabled = true;
				anim.SetTrigger(MBCharAniConst.START01);
				anim.speed = 1f;
				string startKey = string.Format("{0}_{1}", chessMan.CharacterData.m_strModel, MBCharAniConst.START01);
				animTime = MBUtil.GetPlayTimeInAnimator(anim, startKey, 0.5f);
			}

			UpdateRewardTag(chessMan.nUserInfoIndex, money, state);

			if(chessMan.IsBankrupt == false)
			{
				m_dicRewardTag[chessMan.nUserInfoIndex].SetActive(true);
			}
		}

		if(m_dicRewardPlace.ContainsKey(resultLineNum))
		{
			Debug.LogRed("$# Reward Price Erase. " + resultLineNum);
			m_dicRewardPlace[resultLineNum].lbPrice.text  = string.Empty;
		}

		return animTime;
	}

	/// <summary>
	/// Sets the tag's text and bomb icon for a state. The reward tag must exist for userInfoIndex,
	/// because it is indexed directly.
	/// </summary>
	private void UpdateRewardTag(int userInfoIndex, double money, eWaitState state) // 돈을 얻었는지 꽝 났는지 변경작업.
	{
		UILabel lb = null;

		switch(state)
		{
		case eWaitState.TakeMoney:
			lb = m_dicRewardTag[userInfoIndex].transform.Find("text").GetComponent<UILabel>();

			if(money > 0)
			{
				// Money is split into whole units of 10000 and a remainder, both scaled by 10000
				// for display. For 12345, the top part is 1*10000*10000 = 100000000 and the
				// remainder 23450000, shown on two lines; for 500, only 5000000 is shown.
				double ten_thousandMoney = System.Math.Truncate(money / 10000) * 10000 * 10000; // 억단위는 그대로 표시.
				double remainMoney = (money * 10000) - ten_thousandMoney;

				if(ten_thousandMoney <= 0)
				{
					lb.text = string.Format("{0}", MBUtil.GetMoneyStringTwoLayer(remainMoney, false));
				}
				else if(remainMoney <= 0)
				{
					lb.text = string.Format("{0}", MBUtil.GetMoneyStringTwoLayer(ten_thousandMoney, false));
				}
				else
				{
					lb.text = string.Format("{0}\n{1}", MBUtil.GetMoneyStringTwoLayer(ten_thousandMoney, false), MBUtil.GetMoneyStringTwoLayer(remainMoney, false));
				}
			}
			else
			{
				lb.text = "기권";
			}

			m_dicRewardTag[userInfoIndex].transform.Find("bomb").gameObject.SetActive(false);
			break;

		case eWaitState.Bomb:
			lb = m_dicRewardTag[userInfoIndex].transform.Find("text").GetComponent<UILabel>();
			lb.text = string.Empty;
			m_dicRewardTag[userInfoIndex].transform.Find("bomb").gameObject.SetActive(true);
			break;

		case eWaitState.Retry:
			lb = m_dicRewardTag[userInfoIndex].transform.Find("text").GetComponent<UILabel>();
			lb.text = "재도전";
			m_dicRewardTag[userInfoIndex].transform.Find("bomb").gameObject.SetActive(false);
			break;

		case eWaitState.Ing:
			lb = m_dicRewardTag[userInfoIndex].transform.Find("text").GetComponent<UILabel>();
			lb.text = "선택중";
			m_dicRewardTag[userInfoIndex].transform.Find("bomb").gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// Moves the tag to the position plus y on the local z axis and puts it on the overlay layer.
	/// It returns early only when no tags exist at all.
	/// </summary>
	private void NameTagToChessman(int userInfoIndex, Vector3 localPosition, float y) // y = -300 (기본)
	{
		if(m_dicNameTag == null || m_dicNameTag.Count <= 0) { return; }
		m_dicNameTag[userInfoIndex].transform.localPosition = localPosition + new Vector3(0, 0, y);
		MBUtil.SetLayerIncludeChild(m_dicNameTag[userInfoIndex], (int)eChessmanOverLayer);
	}

	private Vector3 GetNameTagToChessmanVec(Vector3 localPosition, float y)
	{
		return (localPosition + new Vector3(0, 0, y));
	}

	/// <summary>
	/// 내가 조인한 사람인지 판단
	/// </summary>
	/// <returns></returns>
	private bool IsJoinMe()
	{
		// Bankruptcy, or a stored join type of 5, 4 or 2, counts as not joined; this reads
		// m_gameInfo.meJoinType, not eMyType.
		if(MBChessManManager.Instance().GetLocalUser().IsBankrupt == true)
		{
			return false;
		}

		if(m_gameInfo != null)
		{
			if(m_gameInfo.meJoinType == 5 || // 꽝
			   m_gameInfo.meJoinType == 4 || // 기권
			   m_gameInfo.meJoinType == 2)   //  돈없음
			{
				return false;
			}
		}

		return true;
	}
	#endregion
	//********************************************************************
	#region [local_my_function]

	public Dictionary<string, int> CreateRandomLadder(int column, int row)
	{
		// Builds a random ladder keyed like GetKey. The first and last rows get 0 in every column.
		// Column 0 is randomly Right or None, a middle column is Left when its left neighbour is
		// Right and otherwise random, and the last column is Left or None. As a result, two rungs
		// never share an upright in the same row.
		Dictionary<string, int> ladderData = new Dictionary<string, int>();
		
		string s = "\n";
		
		for(int j = 0; j < row; j++)
		{
			for(int i = 0; i < column; i++)
			{
				if(j == 0 || j == row - 1)
				{
					ladderData.Add(GetKey(i, j), 0);
					s += "O"; continue;
				}
				
				if(i == 0)
				{
					// The integer overload of Random.Range excludes its upper bound, so this
					// yields 0 or 1, and 1 equals eLadderLink.Right, a one-in-two chance.
					if(UnityEngine.Random.Range((int)eChessmanWalkDir.Stop, (int)eChessmanWalkDir.Right + 1) == (int)eLadderLink.Right)
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.Right); s += ">";
					}
					else
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.None); s += "O";
					}
				}
				else if(i == column - 1)
				{
					if(ladderData[GetKey(i - 1, j)] == (int)eLadderLink.Right)
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.Left); s += "<";
					}
					else
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.None); s += "O";
					}
				}
				else
				{
					if(ladderData[GetKey(i - 1, j)] == (int)eLadderLink.Right)
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.Left); s += "<";
					}
					else if(UnityEngine.Random.Range((int)eChessmanWalkDir.Stop, (int)eChessmanWalkDir.Right + 1) == (int)eLadderLink.Right)
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.Right); s += ">";
					}
					else
					{
						ladderData.Add(GetKey(i, j), (int)eLadderLink.None); s += "O";
					}
				}
			}
			s += "\n";
		}
		
		return ladderData;
	}
	#endregion
	//********************************************************************
}
