/*
 * Runs a ladder-draw minigame popup: it draws vertical rails and horizontal rungs from a link map
 * keyed "column x row", lets each player claim a starting line, then traces every claimed path
 * with an animated highlight down to a prize slot. Game data arrives through SetLadderGameInfo or
 * RestartLadderGame, LadderGameStart draws the board, and SetSelectInfo, SetFailSelectInfo and
 * SetRetryInfo apply each player's choices as they come in. ResultAction then plays the reveal and
 * pays winners. SetState ties it together by switching panels, buttons, the local turn gauge and
 * autoplay, and RoundStart advances the round counter. SetLadderGameInfo or RestartLadderGame must
 * run first, because they create the sprite pool that ResetGame and PrintLadder draw from.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class Popup_LadderGame : MBInGamePopupUi
{
	#region ## Const & Enum ##
	/// <summary>
	/// Thickness of every line sprite. It is also added to rung length so a rung covers the rail it
	/// reaches.
	/// </summary>
	const int LINE_THICK = 15;
	/// <summary>
	/// Horizontal distance between neighbouring rails, so the x position of column c is c * 201.
	/// </summary>
	const int LINE_WIDTH = 201;
	/// <summary>
	/// Vertical span of the ladder. lineHeight spreads the same 380 evenly over the row count.
	/// </summary>
	const int LADDER_HEIGHT = 380;

	/// <summary>
	/// SetState maps each value to a panel layout. SelectMode shows the board with pick buttons,
	/// Waiting and Result show the board without buttons, GiveupGo shows only the stop window,
	/// RetryWaiting shows only the retry wait panel, and Ready changes no panel.
	/// </summary>
	public enum eState
	{
		Ready,
		GiveupGo,
		SelectMode,
		Waiting,
		RetryWaiting,
		Result
	};

	/// <summary>
	/// RoundStart steps this from Ready to Round1 to Round2 and then leaves it at Round2. From
	/// Round2 on, ResultAction pays each winner right after their line is revealed.
	/// </summary>
	public enum eLadderRound
	{
		Ready,
		Round1,
		Round2
	};

	public enum eFailReason
	{
		None,
		ChoiceLate,
		NoMoney,
		Bankrupt
	};

	/// <summary>
	/// These values travel as plain ints. SetSelectInfo tests 0, 1 and 4, OnClickedGo sends 6,
	/// OnClickedStopButton sends 4, and the select message sends 1, so the members must keep their
	/// order.
	/// </summary>
	public enum eMINIGAME_LADDER_JOINTYPE
	{
		LADDER_JOINTYPE_SELECTING = 0,
		LADDER_JOINTYPE_SELECT,
		LADDER_JOINTYPE_NO_MONEY,
		LADDER_JOINTYPE_BANKRUPT,
		LADDER_JOINTYPE_GIVEUP,
		LADDER_JOINTYPE_BOOM,
		LADDER_JOINTYPE_RETRY_GO,
		LADDER_JOINTYPE_RETRY_ING
	};

	/// <summary>
	/// Value stored at a grid key. Right moves the tracer from this column to column + 1 at this
	/// row, Left moves it to column - 1, and None or a missing key means straight down.
	/// </summary>
	public enum eLadderLink
	{
		None,
		Right,
		Left
	};
	#endregion

	#region ## public variable ##
	public string			m_sUpdateDate;
	public Transform		uiRoot;
	public Transform		buttonList;
	public Transform		resultList;
	public Transform		balloonList;

	public List<UIButton>	m_listBtn			= new List<UIButton>();
	public UIButton			m_StopBtn;
	public UILabel			m_lbStopBtn;
	public UILabel			m_lbGameWait;
	public List<UILabel>	m_listResultlb		= new List<UILabel>();
	public GameObject		m_StopWnd;
	public GameObject		m_RetryWait;
	public GameObject		m_Head;
	public GameObject		m_SelectWnd;
	public GameObject		m_Face;
	public UILabel			m_BinderNotify;

	/// <summary>
	/// Round counter shared by RoundStart, SetStopBtnState and ResultAction. CloseStart resets it
	/// to Ready.
	/// </summary>
	eLadderRound			ladderRound;

	/// <summary>
	/// Keys come from GetKey(column, row). PrintLadder draws only the Right entries, while
	/// PrintFollowLine follows both Right and Left.
	/// </summary>
	public Dictionary<string, eLadderLink>		m_ladderData;
	#endregion

	#region ## private variable ##
	
	public GameObject		linePrefab;
	public Transform		startPosition;
	public Color			lineColor;
	// 선택중, 당첨시 선표현 색상 개인별 색으로 표현
	private Color			highlightColor;

	private int				currentDrawRaw;
	private int				currentColumn;
	private int				currentRow;
	private FMSpritePool	m_spritePool;
	/// <summary>
	/// Pixel height of one row. For example, 5 rows give 380 / 5 = 76.
	/// </summary>
	private int				lineHeight;
	/// <summary>
	/// Prize of the local user from the last reveal, in game units. It is shown multiplied by
	/// 10000.
	/// </summary>
	private int				meCurrentGetMoney		= 0;
	
	// 당첨 타입 변경시 출력될 아이콘, 배경 이미지
	public List<FMChildSpriteSwitch>	m_listResultBg			= new List<FMChildSpriteSwitch>();
	/// <summary>
	/// Indexed by result slot in parallel with m_listResultBgRibbonChild. SettingGameData assumes
	/// the child list is at least as long as this one.
	/// </summary>
	public List<UISprite>				m_listResultBgRibbon	= new List<UISprite>();
	public List<UISprite>				m_listResultBgRibbonChild	= new List<UISprite>();
	public List<FMChildSpriteSwitch>	m_listResultIcon		= new List<FMChildSpriteSwitch>();
	/// <summary>
	/// Winners of the current reveal mapped to their prize in units. Only lines with money above 0
	/// are added, and TakeMoneyAction reads this map to pay out.
	/// </summary>
	Dictionary<MBChessMan,int>			dicChessMan = new Dictionary<MBChessMan,int>();

	/// <summary>
	/// Round in which the local user pressed stop. It decides whether the disabled stop button
	/// reads "stop" or "got money".
	/// </summary>
	eLadderRound						giveupLadderRound			= eLadderRound.Round1;

	public List<GameObject>		m_listInfoLabel			= new List<GameObject>();

	/// <summary>
	/// Rung sprites that PrintLadder creates with alpha 0. ResultAction sets them to alpha 1 so the
	/// rungs only appear at the reveal.
	/// </summary>
	List<UISprite>				m_listLadderHorizontal	= new List<UISprite>();

	/// <summary>
	/// Running sum of the random delays given to AI picks. ResultAction waits half of it before
	/// stopping the pending picks.
	/// </summary>
	private float m_fAiSelectTime = 0f;
	/// <summary>
	/// SelectLineAction coroutines run on the main frame object, not on this popup. Disabling the
	/// popup therefore does not stop them, so ResultAction stops them through this list.
	/// </summary>
	private List<Coroutine>		m_listSelectLineRoutine	= new List<Coroutine>();

	public UITexture			m_textureClipping;
	public bool					isPlaying;
	private bool				isResultAction;
	#endregion

	#region ## ladder data ##
	/// <summary>
	/// Current pick of each player, keyed by user info order. The same order also indexes
	/// m_listTalkBalloon.
	/// </summary>
	private Dictionary<int, UserSelectInfo>	m_dicSelectInfo		= new Dictionary<int, UserSelectInfo>();

	public List<TalkBalloon>	m_listTalkBalloon	= new List<TalkBalloon>();

	/// <summary>
	/// Cached parts of one speech balloon, filled in Awake by matching child names. A field stays
	/// null if its child is missing.
	/// </summary>
	public class TalkBalloon
	{
		public GameObject		rootObj;
		public UISprite			balloon_v;
		public UISprite			icon;
		public UILabel			content;
		public UISprite			icon_num;
		public UISprite			icon_num_top;
		public UILabel			content_num;
		public UISprite			icon_complet;

		public bool				isView;
	};

	// 선택 정보
	private class UserSelectInfo
	{
		/// <summary>
		/// joinType comes in as the raw server int and is cast to the enum here.
		/// </summary>
		public UserSelectInfo(int userInfoIndex, int userInfoOrder, int selectedLine, string userName, int joinType, MB_TEAM team)
		{
			this.userInfoOrder	= userInfoOrder;
			this.selectedLine	= selectedLine;
			this.userName		= userName;
			this.userInfoIndex	= userInfoIndex;
			this.joinType		= (eMINIGAME_LADDER_JOINTYPE)joinType;
			this.eTeam			= team;
		}
		public int selectedLine;
		public string userName;
		public int userInfoOrder;
		public int userInfoIndex;
		public eMINIGAME_LADDER_JOINTYPE joinType;
		public MB_TEAM eTeam;
	}

	// 그리기 정보용 구조체
	private struct DrawLink
	{
		/// <summary>
		/// One step of a traced path. None marks a point on a vertical run, and Right or Left marks
		/// a rung taken at (x, y).
		/// </summary>
		public DrawLink(int x, int y, eLadderLink link)
		{
			this.x		= x;
			this.y		= y;
			this.link	= link;
		}
		public int x;
		public int y;
		public eLadderLink link;
	}

	// 게임 데이타 구조체
	public class LadderUserData
	{
		/// <summary>
		/// selectLine is 1-based, and ResultAction subtracts 1 to compare it with result keys.
		/// joinType holds the raw enum int.
		/// </summary>
		public LadderUserData(MBChessMan chessMan, int joinType, int selectLine, int addMoney)
		{
			this.chessMan	= chessMan;
			this.joinType	= joinType;
			this.selectLine	= selectLine;
			this.addMoney	= addMoney;
		}
		public MBChessMan chessMan;
		public int joinType;
		public int selectLine;
		public int addMoney;
	}

	/// <summary>
	/// Reveal entry keyed in ResultAction by a 1-based line. itemID is the result slot index used
	/// for the icon and background lists, and winMoney is in units of 10000.
	/// </summary>
	public struct LadderResultData
	{
		public LadderResultData(int itemID, int winMoney)
		{
			this.itemID   = itemID;
			this.winMoney = winMoney;
		}
		public int itemID;
		public int winMoney;
	}

	// 게임 데이타 구조체
	public class LadderGameData
	{
		/// <summary>
		/// lineData maps a 0-based result slot to its prize in units, where 0 or less shows the
		/// failed label. meJoinType is the local user's join type, which SettingGameData copies
		/// into m_joinType.
		/// </summary>
		public LadderGameData(int joinCnt, int joinMoney, int multi, List<LadderUserData> userData, Dictionary<int, int> lineData, int meJoinType, Dictionary<int, LadderResultData> resultData)
		{
			this.joinCnt = joinCnt;
			this.joinMoney = joinMoney;
			this.multi = multi;
			this.userData = userData;
			this.lineData = lineData;
			this.meJoinType = meJoinType;
			this.resultData = resultData;
		}
		public int meJoinType;
		public int joinMoney;
		public int joinCnt;
		public int multi;
		public List<LadderUserData> userData;
		public Dictionary<int, int> lineData;
		public Dictionary<int, LadderResultData> resultData;
	}

	/// <summary>
	/// Changed only through SetState, which returns early when the value is the same.
	/// </summary>
	public eState m_state = eState.Ready;
	/// <summary>
	/// Local user's join type, copied from the game data. It gates the pick buttons and picks the
	/// notice and stop-button texts.
	/// </summary>
	public eMINIGAME_LADDER_JOINTYPE	m_joinType;
	LadderGameData currentLadderGameData;
	#endregion

	/// <summary>
	/// Turns both button groups off, then turns on only the one that matches the state. In any
	/// state other than GiveupGo or SelectMode both stay off.
	/// </summary>
	public void SetBtn(bool bActive)
	{
		EnableSelectBtn(false);
		EnableStopBtn(false);

		switch (m_state)
		{
		case eState.GiveupGo:
			EnableStopBtn(bActive);
			break;
		case eState.SelectMode:
			EnableSelectBtn(bActive);
			break;
		}
	}

	/// <summary>
	/// Because of the early return, the timer, autoplay and tutorial side effects run only when the
	/// state actually changes. Panels are switched first, then the turn gauge, then the tutorial,
	/// and the stop label comes last because SetStopBtnState reads the enabled flag set earlier.
	/// </summary>
	public void SetState(eState state)
	{
		if (m_state == state)
			return;
		Debug.Log4("SetState: " + state.ToString());
		m_state = state;

		
		
		if (m_state == eState.Result)
		{
			m_objRoot.SetActive(true);
			m_Head.SetActive(true);
			m_StopWnd.SetActive(false);
			m_RetryWait.SetActive(false);

			EnableSelectBtn(false);
			EnableStopBtn(false);
		}
		else if (m_state == eState.Waiting)
		{
			m_objRoot.SetActive(true);
			m_Head.SetActive(true);
			m_StopWnd.SetActive(false);
			m_RetryWait.SetActive(false);

			m_BinderNotify.text = MBText.ladder_game_state_selectwait;

			EnableSelectBtn(false);
			EnableStopBtn(false);
		}
		else if (m_state == eState.RetryWaiting)
		{
			m_objRoot.SetActive(false);
			m_Head.SetActive(false);
			m_StopWnd.SetActive(false);
			m_RetryWait.SetActive(true);

			m_BinderNotify.text = MBText.ladder_game_state_selectwait;
			EnableSelectBtn(false);
			EnableStopBtn(false);
		}
		else if (m_state == eState.GiveupGo)
		{
			m_objRoot.SetActive(false);
			m_Head.SetActive(false);
			m_StopWnd.SetActive(true);
			m_RetryWait.SetActive(false);

			EnableSelectBtn(false);
			EnableStopBtn(true);
		}
		else if (m_state == eState.SelectMode)
		{
			m_objRoot.SetActive(true);
			m_Head.SetActive(true);
			m_StopWnd.SetActive(false);
			m_RetryWait.SetActive(false);

			// Bankrupt or broke players see the wait text even in SelectMode. EnableSelectBtn also
			// keeps their buttons off, because their join type is neither SELECT nor SELECTING.
			if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BANKRUPT || m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_NO_MONEY)
				m_BinderNotify.text = MBText.ladder_game_state_selectwait;
			else
				m_BinderNotify.text = MBText.ladder_game_state_input;

			EnableSelectBtn(true);
			EnableStopBtn(false);
		}
		
		// 클라이언트 유저 타이머 설정
		if (m_state == eState.GiveupGo || m_state == eState.SelectMode)
		{
			// Only the two states that expect local input arm ladder autoplay at step 0 and start
			// the select countdown.
			MBAutoPlay.Instance().SetAutoData(MB_AUTOPLAYTYPE.LADDER_GAME, MBChessManManager.Instance().GetLocalUser(), true);
			MBAutoPlay.Instance().SetStep(0);

			// A bankrupt local user gets no countdown gauge, though autoplay is still armed.
			if (!MBChessManManager.Instance().GetLocalUser().IsBankrupt)
				MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart(true, MBConst.LADDER_SELECT_TIME, FM_GAUGE_TYPE.Null);
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn(false);
		}
		else
		{
			// Any other state stops the gauge. The 20 seconds are passed along with the off flag.
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.SetTurnGaugeStart(false, 20f, FM_GAUGE_TYPE.Null);
			MBChessManManager.Instance().GetLocalUser().obj_UserInfo.setUseMyTurn(true);
			// ActionEnd is called only when autoplay is not in the middle of an action.
			if (!MBAutoPlay.Instance().IsAction())
				MBAutoPlay.Instance().ActionEnd();
	
		}



		// 튜토리얼 체크
		{
			if (m_state == eState.SelectMode)
			{
				// The tutorial balloon shows at most once per device, because the PlayerPrefs flag
				// is set to 1 as soon as it is shown. It also needs the event tutorial switch and
				// a user level below 5.
				int nTuto = PlayerPrefs.GetInt("FM_LADDER_GAME_TUTORIAL", 0);
				if (MBConst.EVENT_TUTORIAL_ENABLE && nTuto == 0 && MBUserInfo.Instance.nLevel.Val < 5)
				{
					LinkedUIMember();

					ShowTutorialBalloon(true, 0);

					PlayerPrefs.SetInt("FM_LADDER_GAME_TUTORIAL", 1);
				}
				else
				{
					ShowTutorialBalloon(false, 0);
				}
			}
			else
			{
				ShowTutorialBalloon(false, 0);
			}
		}





		// Must stay last, because the label depends on m_StopBtn.isEnabled as set by EnableStopBtn
		// in the branches above.
		SetStopBtnState();
	}

	/// <summary>
	/// True only while the local user is still choosing a line.
	/// </summary>
	public bool IsButtonEnable()
	{
		if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECTING)
			return true;
		return false;
	}
	/// <summary>
	/// Builds one TalkBalloon per child of balloonList, in child order, so balloon i later belongs
	/// to the player whose user info order is i. A child named icon_number must have at least one
	/// child of its own for the top sprite.
	/// </summary>
	void Awake()
	{
		// Overrides any colour set in the inspector.
		lineColor = MBUtil.ColorBy256(207f, 189f, 124f, 255f);		// 노란색 밝은 사다리 색

		m_listTalkBalloon.Clear();
		TalkBalloon stuTalkBalloon = null;

		Transform trsChild;
		for (int i = 0; i < balloonList.childCount; i++)
		{
			trsChild = balloonList.GetChild(i);

			stuTalkBalloon = new TalkBalloon();

			stuTalkBalloon.rootObj = trsChild.gameObject;

			Transform trsChild2;
			for (int j = 0; j < trsChild.childCount; j++)
			{
				trsChild2 = trsChild.GetChild(j);

				if (trsChild2.name.CompareTo("balloon_v") == 0)
				{
					stuTalkBalloon.balloon_v = trsChild2.GetComponent<UISprite>();
				}
				else if (trsChild2.name.CompareTo("icon_money") == 0)
				{
					stuTalkBalloon.icon = trsChild2.GetComponent<UISprite>();
				}
				else if (trsChild2.name.CompareTo("content_money") == 0)
				{
					stuTalkBalloon.content = trsChild2.GetComponent<UILabel>();
				}
				else if (trsChild2.name.CompareTo("icon_number") == 0)
				{
					stuTalkBalloon.icon_num = trsChild2.GetComponent<UISprite>();
					stuTalkBalloon.icon_num_top = trsChild2.GetChild(0).GetComponent<UISprite>();
				}
				else if (trsChild2.name.CompareTo("content_number") == 0)
				{
					stuTalkBalloon.content_num = trsChild2.GetComponent<UILabel>();
				}
				else if (trsChild2.name.CompareTo("icon_complet") == 0)
				{
					stuTalkBalloon.icon_complet = trsChild2.GetComponent<UISprite>();
				}
			}

			m_listTalkBalloon.Add(stuTalkBalloon);
		}

		// The clipping texture stays hidden until OnClipping shows it for the slide-in.
		m_textureClipping.gameObject.SetActive(false);

	}
	protected override void Start()
	{
		base.Start();
	}

	protected override void Update()
	{
		base.Update();
	}

	/// <summary>
	/// Needs currentLadderGameData to be set. It turns every participant's info panel back off
	/// except the one whose turn it is, resets the round, money and flags, and sets Ready, which
	/// stops the local gauge through SetState.
	/// </summary>
	public override void CloseStart()
	{
		for (int i = 0; i < currentLadderGameData.userData.Count; ++i)
		{
			MBChessMan chessMan = currentLadderGameData.userData[i].chessMan;
			if (chessMan != null)
			{
				MBGameUserInfo gameUserInfo = MBGameUserInfoManager.Instance().GetUserInfo(chessMan.e_Order);
				if (gameUserInfo != null) { gameUserInfo.SetUserInfoOff(chessMan.e_Order == MBGamePlayManager.Instance().e_ChessManCurrent ? false : true); }
			}
		}

		isPlaying = false;
		isResultAction = false;
		MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView(false);
		ladderRound = eLadderRound.Ready;
		// Ready takes SetState's else branch, which turns the turn gauge off and gives the local
		// user back their turn.
		SetState(eState.Ready);
		meCurrentGetMoney = 0;
		
		RemovePopup();
	}

	/// <summary>
	/// Opening the popup closes any select popup, dims the background and starts the slide-in.
	/// </summary>
	void OnEnable()
	{
		// 강화창 닫는다
		MBPopupManager.Instance().CloseSelectPopup(MB_POPUP_TYPE.NULL);
		MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView(true);

		OnClipping(true);
	}

	void OnDisable()
	{
		MBGamePlayManager.Instance().m_SceneGame.SetBlackBgView(false);

	}

	/// <summary>
	/// Parks the board root 630 units up behind the clipping texture and hides the labels. With
	/// isStart set, it tweens a value from 1 to 0 over 0.5 s after a 0.2 s delay, which
	/// UpdateClipping turns into a slide down to 0. With isStart false the root stays parked.
	/// </summary>
	void OnClipping(bool isStart = true)
	{
		transform.localPosition = Vector3.zero;

		m_objRoot.transform.localPosition = new Vector3(0, 630f, 0);

		m_textureClipping.gameObject.SetActive(true);
		for (int loop = 0; loop < m_listInfoLabel.Count; ++loop)
		{
			if (m_listInfoLabel[loop] == null)
				continue;

			m_listInfoLabel[loop].SetActive(false);
		}
		m_BinderNotify.gameObject.SetActive(false);
		if (isStart)
			iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0.0f, "easetype", iTween.EaseType.easeOutCubic, "onupdate", "UpdateClipping", "time", 0.5f, "delay", 0.2f, "oncomplete", "EndClipping"));
		m_objRoot.transform.localScale = Vector3.one;
	}
	/// <summary>
	/// Tween callback, called by name. For example, a value of 0.5 puts the root at y = 315.
	/// </summary>
	void UpdateClipping(float fValue)
	{
		m_objRoot.transform.localPosition = new Vector3(0, 630f * fValue, 0);
	}
	/// <summary>
	/// Tween completion callback. It restores the position, texture and labels, moves the whole
	/// popup hierarchy to layer 10, reparents it under the game UI popup root and zeroes its local
	/// position again.
	/// </summary>
	void EndClipping()
	{
		m_objRoot.transform.localPosition = Vector3.zero;
		m_textureClipping.gameObject.SetActive(false);
		m_objRoot.transform.localScale = Vector3.one;
		for (int loop = 0; loop < m_listInfoLabel.Count; ++loop)
		{
			if (m_listInfoLabel[loop] == null)
				continue;

			m_listInfoLabel[loop].SetActive(true);
		}
		m_BinderNotify.gameObject.SetActive(true);
		MBUtil.SetLayerIncludeChild(gameObject, 10);
		MBUtil.ChangeParent(MBGamePlayManager.Instance().m_SceneGame.m_objGameUIPopup, gameObject, true);
		transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// Sets Ready first so the RoundStart coroutine waits. SettingGameData copies the join type and
	/// fills the prize labels. The sprite pool is created once and reused for later games.
	/// </summary>
	public void SetLadderGameInfo(LadderGameData gameData)
	{
		isPlaying = true;
		SetState(eState.Ready);
		
		currentLadderGameData = gameData;

		SettingGameData();

		if (m_spritePool == null)
			m_spritePool = new FMSpritePool(linePrefab, m_objRoot.transform);

		// RoundStart keeps waiting while the state is Ready or GiveupGo, so it resumes once
		// LadderGameStart or RestartLadderGame moves to another state.
		MBGlobal.Instance().DelayFunc(RoundStart());
	}

	/// <summary>
	/// ResetGame uses m_spritePool, so SetLadderGameInfo must run before this. ResetGame hides the
	/// board, so it has to come before SetState(SelectMode), which shows the board again.
	/// </summary>
	public void LadderGameStart(int columnCount, int rowCount, Dictionary<string, eLadderLink> ladderData)
	{
		ResetGame(true);

		SetState(eState.SelectMode);

		currentColumn = columnCount;
		currentRow = rowCount;
		// rowCount must be positive. For example, 4 rows give 95, while 0 gives infinity, which
		// Convert.ToInt32 rejects with an exception.
		lineHeight = System.Convert.ToInt32(380f / (rowCount*1.0f));
		m_ladderData = ladderData;

		currentDrawRaw = 0;
		PrintLadder();
	}

	/// <summary>
	/// Combines SetLadderGameInfo and LadderGameStart for joining a game already in progress. It
	/// then picks the state from the local join type and replays every player's current pick.
	/// </summary>
	public void RestartLadderGame(LadderGameData gameData, int columnCount, int rowCount, Dictionary<string, eLadderLink> ladderData)
	{
		isPlaying = true;
		SetState(eState.Ready);

		currentLadderGameData = gameData;

		SettingGameData();

		if (m_spritePool == null)
			m_spritePool = new FMSpritePool(linePrefab, m_objRoot.transform);

		MBGlobal.Instance().DelayFunc(RoundStart());

		// ResetGame runs after SetState(Ready), and Ready changes no panels. The board therefore
		// stays hidden unless the switch below picks Waiting or SelectMode.
		ResetGame(true);

		currentColumn = columnCount;
		currentRow = rowCount;
		lineHeight = System.Convert.ToInt32(380f / (rowCount*1.0f));
		m_ladderData = ladderData;
		
		currentDrawRaw = 0;
		PrintLadder();


		Debug.LogWarning(string.Format("### LadderGame JoinType: {0}",m_joinType.ToString()));
		switch(m_joinType)
		{
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT: // 1 = 선택 // Button
			SetState(eState.Waiting);
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECTING: // 0 = 선택 하는중 // Button
			SetState(eState.SelectMode);
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP: // 4 = O 단계에서 지급 포기로 실패// GO 누름
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_GO:
			SetState(eState.RetryWaiting);
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_ING:
			SetState(eState.GiveupGo);
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_NO_MONEY:
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BANKRUPT:
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM:
			SetState(eState.Waiting);
			break;
		default:
			break;
		}

		// Picks are not replayed while the local user is in the retry or give-up flow.
		if (m_joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_GO && m_joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP && m_joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_ING)
		{
			for (int i = 0; i < currentLadderGameData.userData.Count; ++i)
			{
				LadderUserData info = currentLadderGameData.userData[i];

				MBChessMan chessMan = info.chessMan;
				// The local player is never delayed like an AI, so its own pick shows at once.
				bool bIsAi = chessMan.isAi;
				if (chessMan.e_UserType == MB_USER_TYPE.LOCAL)
				{
					bIsAi = false;
				}

				SetSelectInfo(chessMan, info.joinType, info.selectLine, bIsAi);
			}
		}
	}

	/// <summary>
	/// GIVEUP pays out the player's stored win through TakeMoneyAction. The local user moves to
	/// RetryWaiting only when that payout belonged to them. RETRY_GO moves only the local user to
	/// RetryWaiting, and every other join type is ignored.
	/// </summary>
	public void SetRetryInfo(MBChessMan chessMan, int joinType, bool isAi = false)
	{
		int userInfoOrder	= (int)chessMan.e_UserInfoOrder;

		switch ((eMINIGAME_LADDER_JOINTYPE)joinType)
		{
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP:
			{
				bool result = TakeMoneyAction(userInfoOrder, true);

				// 나의 다음 싸이클 완료
				if (result)
					SetState(eState.RetryWaiting);
			}
			break;
		case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_GO:
			{
				// 나의 다음 싸이클 진행
				if (MBChessManManager.Instance().GetLocalUser().nUserInfoIndex == chessMan.nUserInfoIndex)
					SetState(eState.RetryWaiting);
			}
			break;
		default:
			return;
		}
	}
	/// <summary>
	/// Adds or updates the pick for this user info order. Join types 0 and 1 start the animated
	/// pick coroutine, and 4 pays out from dicChessMan. Other types are only recorded.
	/// </summary>
	public void SetSelectInfo(MBChessMan chessMan, int joinType, int selectLine, bool isAi = false)
	{
		int userInfoIndex	= chessMan.nUserInfoIndex;
		int userInfoOrder	= (int)chessMan.e_UserInfoOrder;
		string userName		= chessMan.str_Name;
		MB_TEAM eTeam		= chessMan.e_Team;

		if (m_dicSelectInfo.ContainsKey(userInfoOrder))
		{
			m_dicSelectInfo[userInfoOrder].selectedLine	= selectLine;
			m_dicSelectInfo[userInfoOrder].userInfoIndex	= userInfoIndex;
			m_dicSelectInfo[userInfoOrder].userInfoOrder	= userInfoOrder;
			m_dicSelectInfo[userInfoOrder].userName		= userName;
			m_dicSelectInfo[userInfoOrder].joinType		= (eMINIGAME_LADDER_JOINTYPE)joinType;
			m_dicSelectInfo[userInfoOrder].eTeam			= eTeam;
		}
		else
		{
			m_dicSelectInfo.Add(userInfoOrder, new UserSelectInfo(userInfoIndex, userInfoOrder, selectLine, userName, joinType, eTeam));
		}

		if (joinType == 0 || joinType == 1)
		{
			// Stored so ResultAction can stop picks that are still waiting on an AI delay.
			m_listSelectLineRoutine.Add(MBGlobal.Instance().m_MainFrame.StartCoroutine(SelectLineAction(userInfoOrder, userInfoIndex, selectLine, userName, eTeam, isAi)));
		}
		else if (joinType == 4)
		{
			TakeMoneyAction(userInfoOrder, true);
		}


	}

	/// <summary>
	/// Removes the player's pick, returns the markers to neutral and redraws every remaining pick.
	/// If the local user had been waiting and this failure is theirs, it returns them to SelectMode
	/// to choose again.
	/// </summary>
	public void SetFailSelectInfo(int userInfoIndex, int userInfoOrder, int joinType, int reasonType)
	{
		// 기존 정보 삭제
		if (m_dicSelectInfo.ContainsKey(userInfoOrder))
			m_dicSelectInfo.Remove(userInfoOrder);

		// With false, button scale tweens are kept, but the markers, result icons and label
		// colours are reset before the redraw.
		SetButtonIdle(false);

		// 다시 그림
		Dictionary<int, UserSelectInfo>.Enumerator it = m_dicSelectInfo.GetEnumerator();
		while (it.MoveNext())
		{
			SettingSelectLine(it.Current.Value.userInfoIndex, it.Current.Key, it.Current.Value.selectedLine, it.Current.Value.userName, it.Current.Value.eTeam);
		}

		// 대화창 숨김
		HideTalkBalloon(userInfoOrder);


		if (m_state == eState.Waiting)
		{
			if (MBChessManManager.Instance().GetLocalUser().nUserInfoIndex == userInfoIndex)
				SetState(eState.SelectMode);
		}
	}
	
	/// <summary>
	/// Marker children under each button's img_btn are named "name|N". Only N = -1, the neutral
	/// marker, stays visible. A child name without '|' makes the index lookup throw.
	/// </summary>
	public void SetButtonIdle(bool initBtnAnim = true)
	{
		if (initBtnAnim)
		{
			for (int loop = 0; loop < m_listBtn.Count; ++loop)
			{
				iTween uiTween = m_listBtn[loop].GetComponent<iTween>();
				if (uiTween != null)
					UnityEngine.Object.DestroyImmediate(uiTween);
				m_listBtn[loop].transform.localScale = Vector3.one;
			}
		}

		for (int loop = 0; loop < m_listResultIcon.Count; ++loop)
		{
			iTween uiTween = m_listResultIcon[loop].GetComponent<iTween>();
			if (uiTween != null)
				Object.DestroyImmediate(uiTween);
			m_listResultIcon[loop].transform.localScale = Vector3.one;
		}

		for(int loop = 0; loop < m_listBtn.Count; ++loop)
		{
			for(int loop2 = 0; loop2 < m_listBtn[loop].transform.childCount; ++loop2)
			{
				Transform trs = m_listBtn[loop].transform.GetChild(loop2);
				if (trs.name.CompareTo("img_btn") == 0)
				{
					for(int loop3 = 0; loop3 < trs.childCount; ++loop3)
					{
						Transform trs2 = trs.GetChild(loop3);
						string[] ReceiveKeyName = trs2.name.Split('|');
						int value = System.Convert.ToInt32(ReceiveKeyName[1]);
						trs2.gameObject.SetActive(-1 == value ? true : false);
					}
				}
			}
		}

		// Unlike OnClipping, this loop does not skip null info labels.
		for (int loop = 0; loop < m_listInfoLabel.Count; ++loop)
		{
			m_listInfoLabel[loop].GetComponent<UILabel>().effectColor = MBUtil.ColorBy256(115, 61, 9, 255);
		}

	}

	/// <summary>
	/// Returns every pooled line sprite, hides the board, shows the select window and forgets all
	/// picks. The rung list is cleared separately by PrintLadder.
	/// </summary>
	public void ResetGame(bool closePopup = false)
	{
		m_spritePool.AllReset(LINE_WIDTH, LINE_THICK);
		
		m_objRoot.SetActive(false);
		m_Head.SetActive(false);

		m_SelectWnd.SetActive(true);

		m_dicSelectInfo.Clear();
		
		if (closePopup)
		{
			for (int loop = 0; loop < m_listTalkBalloon.Count; ++loop)
			{
				m_listTalkBalloon[loop].rootObj.SetActive(false);
				m_listTalkBalloon[loop].icon_complet.gameObject.SetActive(false);
			}
		}
	}

	public bool IsResultAction()
	{
		return isResultAction;
	}

	#region ## Method ##
	void SettingSelectLine(int userInfoIndex, int userInfoOrder, int selectLine, string userName, MB_TEAM team)
	{
		for (int loop = 0; loop < m_listBtn.Count; ++loop)
		{
			int clickIndex	= selectLine - 1;

			if (loop != clickIndex)
				continue;

			for(int loop2 = 0; loop2 < m_listBtn[loop].transform.childCount; ++loop2)
			{
				Transform trs = m_listBtn[loop].transform.GetChild(loop2);
				if (trs.name.CompareTo("img_btn") == 0)
				{
					for (int loop3 = 0; loop3 < trs.childCount; ++loop3)
					{
						Transform trs2 = trs.GetChild(loop3);
						string[] ReceiveKeyName = trs2.name.Split('|');
						int value = System.Convert.ToInt32(ReceiveKeyName[1]);

						// In team mode the marker variant follows the team: A_1 shows 0, B_1 shows
						// 1, A_2 shows 4 and B_2 shows 5, and any other team shows the neutral -1.
						// In solo play the variant is the player's wait position.
						if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
						{
							switch (team)
							{
							case MB_TEAM.TEAM_A_1:
								trs2.gameObject.SetActive(value == 0);
								break;
							case MB_TEAM.TEAM_A_2:
								trs2.gameObject.SetActive(value == 4);
								break;
							case MB_TEAM.TEAM_B_1:
								trs2.gameObject.SetActive(value == 1);
								break;
							case MB_TEAM.TEAM_B_2:
								trs2.gameObject.SetActive(value == 5);
								break;
							default:
								trs2.gameObject.SetActive(value == -1);
								break;
							}
						}
						else
						{
							int nIndex = MBUtil.GetWaitPosition(userInfoIndex);
							trs2.gameObject.SetActive(nIndex == value);
						}
					}
				}
				else if (trs.name.CompareTo("Label") == 0)
				{
					trs.GetComponent<UILabel>().effectColor = MBUtil.GetLadderGameTextEffectColor(userInfoIndex, team);
				}
			}
		}
	}

	/// <summary>
	/// Does nothing without game data. For each result slot it shows the prize or the failed text
	/// and resets the icon: 0 for money with a money image, 1 for failed. It then clears every slot
	/// background and ribbon, so the end of ResultAction also uses it to restore the board.
	/// </summary>
	void SettingGameData()
	{
		if (currentLadderGameData == null)
			return;

		m_joinType = (eMINIGAME_LADDER_JOINTYPE)currentLadderGameData.meJoinType;

		Dictionary<int, int>.Enumerator it = currentLadderGameData.lineData.GetEnumerator();
		while (it.MoveNext())
		{
			int iKey = it.Current.Key;

			// Slot keys outside the label or icon lists are skipped. For example, a value of 5 is
			// shown as 5 * 10000 = 50000.
			if (m_listResultlb.Count > iKey && iKey >= 0)
			{
				if (it.Current.Value > 0)
					m_listResultlb[iKey].text = MBUtil.GetMoneyStringTwoLayer(it.Current.Value * 10000);
				else
					m_listResultlb[iKey].text = MBText.ladder_game_lb_failed;
			}

			if (m_listResultIcon.Count > iKey && iKey >= 0)
			{
				int idx = 0;
				if (it.Current.Value > 0)
					idx = 0;
				else
					idx = 1;

				m_listResultIcon[iKey].AllHide();
				UISprite spr = m_listResultIcon[iKey].ChangeSprite(idx);

				if (spr != null)
				{
					if (idx == 0)
					{
						spr.spriteName = MBUtil.GetMoneyImageName(it.Current.Value);
					}
				}
			}
		}

		for (int i = 0; i < m_listResultBg.Count; ++i)
			m_listResultBg[i].AllHide();
		for (int i = 0; i < m_listResultBgRibbon.Count; ++i)
		{
			m_listResultBgRibbon[i].spriteName = MBUtil.GetBgRibbonImageName(-1, MB_TEAM.NULL);
			m_listResultBgRibbonChild[i].spriteName = MBUtil.GetBgRibbonImageName(-1, MB_TEAM.NULL);
		}
	}

	/// <summary>
	/// Forces the buttons off for any join type other than SELECT or SELECTING, even when enable is
	/// true.
	/// </summary>
	void EnableSelectBtn(bool enable)
	{
		bool isEnable = enable;
		if (m_joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT && m_joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECTING)
		{
			isEnable = false;
		}

		for (int loop = 0; loop < m_listBtn.Count; ++loop)
		{
			m_listBtn[loop].isEnabled = isEnable;
		}
	}

	/// <summary>
	/// Sets the visual state immediately as well as the clickable flag, so the look matches at
	/// once.
	/// </summary>
	void EnableStopBtn(bool enable)
	{
		m_StopBtn.isEnabled = enable;
		m_StopBtn.SetState(enable ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled, true);
	}

	// 보상 가지기 액션
	bool TakeMoneyAction(int userInfoOrder, bool bOnlyUp)
	{
		// Scans the winners for this user info order and plays a money animation of value * 10000.
		// Only a found winner gets its balloon hidden after 0.5 s. The return value is true only
		// when the paid player is the local user.
		bool result = false;
		bool bIsMe = false;
		Dictionary<MBChessMan, int>.Enumerator it = dicChessMan.GetEnumerator();
		while (it.MoveNext())
		{
			if (userInfoOrder == (int)it.Current.Key.e_UserInfoOrder)
			{
				if (it.Current.Value > 0)
					it.Current.Key.MoneyUpDownAni(it.Current.Value * 10000, bOnlyUp);

				if (it.Current.Key.e_UserType == MB_USER_TYPE.LOCAL)
				{
					bIsMe = true;
				}

				result = true;
				break;
			}
		}

		if (result)
			MBGlobal.Instance().DelayFunc(0.5f, () =>
			{
				// 대화창 숨김
				HideTalkBalloon(userInfoOrder);
			});

		return bIsMe;
	}

	/// <summary>
	/// Enabled stop button: plain stop text with no winnings, otherwise "get money" with the
	/// amount. Disabled: failed text for BOOM, and for GIVEUP plain stop text when the user stopped
	/// in round 1 or earlier, otherwise "got money". Every other join type gets the join text.
	/// </summary>
	void SetStopBtnState()
	{
		string btnTitle = MBText.ladder_game_btn_stop;
		if (m_StopBtn.isEnabled)
		{
			if (meCurrentGetMoney <= 0)
				btnTitle = MBText.ladder_game_btn_stop;
			else
				btnTitle = string.Format(MBText.ladder_game_btn_getmoney, MBUtil.GetMoneyStringTwoLayer(meCurrentGetMoney * 10000));
		}
		else
		{
			if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM)
				btnTitle = MBText.ladder_game_btn_failed;
			else if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP)
			{
				if (giveupLadderRound <= eLadderRound.Round1)
					btnTitle = MBText.ladder_game_btn_stop;
				else
					btnTitle = string.Format(MBText.ladder_game_btn_gotmoney, MBUtil.GetMoneyStringTwoLayer(meCurrentGetMoney * 10000));
			}
			else if (ladderRound <= eLadderRound.Round1)
			{
				btnTitle = MBText.ladder_game_btn_join;
			}
			else
			{
				btnTitle = MBText.ladder_game_btn_join;
			}
		}

		m_lbStopBtn.text		= btnTitle;
	}
	#endregion

	#region ## Balloon ##
	/// <summary>
	/// The balloon index is the user info order, and an order past the end of the balloon list is
	/// ignored.
	/// </summary>
	void HideTalkBalloon(int userInfoOrder)
	{
		// 전체 순번을 돌아서 해당되는 말풍선을 끈다.
		int balloonIndex = userInfoOrder;
		if (m_listTalkBalloon.Count <= balloonIndex)
			return;

		m_listTalkBalloon[balloonIndex].rootObj.SetActive(false);
		m_listTalkBalloon[balloonIndex].icon_complet.gameObject.SetActive(false);
	}

	/// <summary>
	/// isMoney chooses between the money content and icon or the number content and icon. Number
	/// mode also tints the top of the select box with the player's colour. The balloon restarts
	/// from scale 0 and either grows to 1 over 0.3 s or snaps to 1.
	/// </summary>
	void ShowTalkBalloon(int userInfoIndex, int userInfoOrder, string content, string spriteName, bool isMoney, bool isAnimation, MB_TEAM team)
	{
		// 전체 순번을 돌아서 해당되는 말풍선을 켠다.
		int balloonIndex = userInfoOrder;
		if (m_listTalkBalloon.Count <= balloonIndex)
			return;

		m_listTalkBalloon[balloonIndex].content.gameObject.SetActive(isMoney);
		m_listTalkBalloon[balloonIndex].content_num.gameObject.SetActive(!isMoney);
		m_listTalkBalloon[balloonIndex].icon.gameObject.SetActive(isMoney);
		m_listTalkBalloon[balloonIndex].icon_num.gameObject.SetActive(!isMoney);

		if (isMoney)
			m_listTalkBalloon[balloonIndex].content.text = content;
		else
			m_listTalkBalloon[balloonIndex].content_num.text = content;

		if (isMoney)
			m_listTalkBalloon[balloonIndex].icon.spriteName = spriteName;
		else
		{
			m_listTalkBalloon[balloonIndex].icon_num.spriteName = spriteName;
			m_listTalkBalloon[balloonIndex].icon_num_top.spriteName = MBUtil.GetSelectBoxTopImageName(userInfoIndex, team);	// 선택곳에 유저 색상을 표시
		}

		GameObject balloon = m_listTalkBalloon[balloonIndex].rootObj;
		// Stops any running scale tween so a fresh show does not fight an earlier one.
		iTween.Stop(balloon);
		balloon.transform.localScale = Vector3.zero;

		Color color = Color.white;

		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			color = MBUtil.GetLadderGameUserUIColor(team);
		else
			color = MBUtil.GetLadderGameUserUIColor(userInfoIndex);

		UISprite spr = balloon.GetComponent<UISprite>();
		if (spr != null)
		{
			spr.color = color;
			m_listTalkBalloon[balloonIndex].balloon_v.spriteName = MBUtil.GetBalloonBgImageName(userInfoIndex, team);
		}

		balloon.SetActive(true);

		if (isAnimation)
			iTween.ScaleTo(balloon, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "easytype", iTween.EaseType.easeInQuad, "time", 0.3f));
		else
			balloon.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Toggles the complete mark on one balloon, ignoring indexes past the end of the list.
	/// </summary>
	void ShowCompletInBalloon(int balloonIndex, bool isComplet)
	{
		if (m_listTalkBalloon.Count > balloonIndex)
		{
			m_listTalkBalloon[balloonIndex].icon_complet.gameObject.SetActive(isComplet);
		}
	}
	#endregion

	#region ## Print Ladder ##
	/// <summary>
	/// A right-going rung uses a left pivot at x so it grows rightward. A left-going rung uses a
	/// right pivot at x + LINE_THICK so it grows leftward over the source rail. Its full width is
	/// 201 + 15 = 216, reaching across the far rail.
	/// </summary>
	UISprite PrintHorizontalLink(float x, float y, bool rightDir, Color color)
	{
		UISprite uiSprite = m_spritePool.GetSprite();

		uiSprite.pivot	= rightDir ? UIWidget.Pivot.Left : UIWidget.Pivot.Right;
		uiSprite.width	= LINE_WIDTH + LINE_THICK;
		uiSprite.height	= LINE_THICK;
		uiSprite.color	= color;

		uiSprite.transform.localPosition = new Vector3(rightDir ? x : x + LINE_THICK, y, 1);
		uiSprite.transform.localPosition += startPosition.localPosition;
		uiSprite.gameObject.SetActive(true);

		return uiSprite;
	}

	/// <summary>
	/// Uses the absolute height because PrintLadder passes downward spans as negative values.
	/// Positions are offset by startPosition, like the rungs.
	/// </summary>
	UISprite PrintVerticalLink(float x, float y, int height, Color color)
	{
		UISprite uiSprite = m_spritePool.GetSprite();

		uiSprite.transform.localPosition = new Vector3(x, y, 1);
		uiSprite.transform.localPosition += startPosition.localPosition;

		uiSprite.width	= LINE_THICK;
		uiSprite.height	= Mathf.Abs(height);
		uiSprite.color	= color;
		uiSprite.gameObject.SetActive(true);

		return uiSprite;
	}

	void PrintFaceImageShow(bool show)
	{
		m_Face.SetActive(show);
	}
	/// <summary>
	/// Uses the same startPosition offset as the line sprites, so the face tracks the tip of the
	/// growing line.
	/// </summary>
	void PrintFaceImage(float x, float y)
	{
		m_Face.transform.localPosition = new Vector3(x, y);
		m_Face.transform.localPosition += startPosition.localPosition;
	}
	/// <summary>
	/// Works in three passes. It first walks the link map into a list of steps, then measures the
	/// total path length to choose a growth speed, then draws that list as growing vertical runs
	/// and rungs, one step per FixedUpdate, with an optional face sprite at the tip.
	/// </summary>
	IEnumerator PrintFollowLine(int startLine, float totalFrame, bool isFaceAnim)
	{
		int column = startLine;
		int row = 0;

		// Pixels added to the growing sprite each fixed tick. It may be raised below so long paths
		// finish in about totalFrame ticks.
		int tickVariant = 20;

		// Walks rows 0 through currentRow inclusive and records a gap None entry after each rung.
		// For example, a start at column 0 with a Right rung at (0,1) gives (0,0,None),
		// (0,1,Right), (1,1,None), (1,2,None), and so on.
		List<DrawLink> listDrawInfo = new List<DrawLink>();
		// Set Draw List Data...
		while (row <= currentRow)
		{
			string key = GetKey(column, row);
			if (m_ladderData.ContainsKey(key))
			{
				if (m_ladderData[key] == eLadderLink.Right)
				{
					listDrawInfo.Add(new DrawLink(column, row, eLadderLink.Right));
					column++;
					listDrawInfo.Add(new DrawLink(column, row, eLadderLink.None)); // 중간 갭값
				}
				else if (m_ladderData[key] == eLadderLink.Left)
				{
					listDrawInfo.Add(new DrawLink(column, row, eLadderLink.Left));
					column--;
					listDrawInfo.Add(new DrawLink(column, row, eLadderLink.None)); // 중간 갭값
				}
				else
				{
					listDrawInfo.Add(new DrawLink(column, row, eLadderLink.None));
				}
			}
			else
			{
				listDrawInfo.Add(new DrawLink(column, row, eLadderLink.None));
			}

			row++;
		}

		// Check Total Time
		int continuityNoneCnt = 0;
		// A run of n None entries counts n * lineHeight, the last run counts (n - 2) * lineHeight,
		// and each rung counts 216.
		int maxDrawValue = 0;
		for (int loop = 0; loop < listDrawInfo.Count; ++loop)
		{
			if (listDrawInfo[loop].link == eLadderLink.None)
			{
				++continuityNoneCnt;

				if (loop == listDrawInfo.Count - 1)
				{
					int height = lineHeight * (continuityNoneCnt - 2);

					maxDrawValue += height;
					continuityNoneCnt = 0;
				}
			}
			else if (continuityNoneCnt > 0)
			{
				int height = lineHeight * continuityNoneCnt;

				maxDrawValue += height;
				continuityNoneCnt = 0;
			}


			if (listDrawInfo[loop].link == eLadderLink.Right)
			{
				int width = (LINE_WIDTH + LINE_THICK);
				maxDrawValue += width;
			}
			else if (listDrawInfo[loop].link == eLadderLink.Left)
			{
				int width = (LINE_WIDTH + LINE_THICK);
				maxDrawValue += width;
			}
		}

		// For example, a length of 1000 gives 50 ticks. With totalFrame 20 the gap ratio is (50 -
		// 20) / 20 = 1.5, which Convert.ToInt32 rounds to 2, so tickVariant becomes 22.
		int drawFrameCnt = System.Convert.ToInt32((float)maxDrawValue / (float)tickVariant);
		if (drawFrameCnt > totalFrame)
		{
			float gapFrameRate = (float)(drawFrameCnt - totalFrame) / (float)totalFrame;
			tickVariant += System.Convert.ToInt32(gapFrameRate);
		}

		// Display Draw
		PrintFaceImageShow(isFaceAnim);

		// Each vertical run starts at the position of its first None entry, and its length depends
		// on how many follow before the next rung or the end.
		int x = 0;
		int y = 0;
		continuityNoneCnt = 0;
		for (int loop = 0; loop < listDrawInfo.Count; ++loop)
		{
			if (listDrawInfo[loop].link == eLadderLink.None)
			{
				if (continuityNoneCnt == 0)
				{
					x = listDrawInfo[loop].x * (LINE_WIDTH);
					y = listDrawInfo[loop].y * -lineHeight;
				}

				++continuityNoneCnt;


				if (loop == listDrawInfo.Count - 1)
				{
					UISprite lineSpr = PrintVerticalLink(x, y, 0, highlightColor);

					if (isFaceAnim)
						PrintFaceImage(x, y);

					// Subtracting 2 makes the last run end exactly at the rail bottom. For
					// example, with no rungs and 4 rows there are 5 entries, giving 3 *
					// lineHeight, the same (currentRow - 1) * lineHeight span that PrintLadder
					// draws.
					int maxHeight = lineHeight * (continuityNoneCnt - 2);
					while (lineSpr.height < maxHeight)
					{
						yield return new WaitForFixedUpdate();
						lineSpr.height += tickVariant;

						if (isFaceAnim)
							PrintFaceImage(x, y - lineSpr.height);
					}
					lineSpr.height = maxHeight;

					if (isFaceAnim)
						PrintFaceImage(x, y - lineSpr.height);

					continuityNoneCnt = 0;
				}
			}
			else if (continuityNoneCnt > 0)
			{
				// A run ends at the rung that follows it. For example, a start at row 0 with a
				// rung at row 2 covers entries 0 and 1, which is 2 * lineHeight.
				UISprite lineSpr = PrintVerticalLink(x, y, 0, highlightColor);

				if (isFaceAnim)
					PrintFaceImage(x, y);

				int maxHeight = lineHeight * continuityNoneCnt;
				while (lineSpr.height < maxHeight)
				{
					yield return new WaitForFixedUpdate();
					lineSpr.height += tickVariant;

					if (isFaceAnim)
						PrintFaceImage(x, y - lineSpr.height);
				}
				lineSpr.height = maxHeight;

				if (isFaceAnim)
					PrintFaceImage(x, y - lineSpr.height);

				continuityNoneCnt = 0;
			}


			// Width is set back to 0 after creation so the rung grows from its pivot, and the
			// final assignment clamps any overshoot from the last tick.
			if (listDrawInfo[loop].link == eLadderLink.Right)
			{
				{
					x = listDrawInfo[loop].x * (LINE_WIDTH);
					y = listDrawInfo[loop].y * -lineHeight;

					UISprite lineSpr = PrintHorizontalLink(x, y, true, highlightColor);
					lineSpr.width = 0;
					if (isFaceAnim)
						PrintFaceImage(x, y);

					int maxWidth = (LINE_WIDTH + LINE_THICK);
					while (lineSpr.width < maxWidth)
					{
						yield return new WaitForFixedUpdate();
						lineSpr.width += tickVariant;

						if (isFaceAnim)
							PrintFaceImage(x + lineSpr.width, y);
					}
					lineSpr.width = maxWidth;

					if (isFaceAnim)
						PrintFaceImage(x + lineSpr.width, y);
				}
			}
			else if (listDrawInfo[loop].link == eLadderLink.Left)
			{
				{
					x = listDrawInfo[loop].x * (LINE_WIDTH);
					y = listDrawInfo[loop].y * -lineHeight;

					// The right pivot keeps the anchor at the source rail, so the face moves to x
					// minus the width.
					UISprite lineSpr = PrintHorizontalLink(x, y, false, highlightColor);
					lineSpr.width = 0;
					if (isFaceAnim)
						PrintFaceImage(x, y);

					int maxWidth = (LINE_WIDTH + LINE_THICK);
					while (lineSpr.width < maxWidth)
					{
						yield return new WaitForFixedUpdate();
						lineSpr.width += tickVariant;

						if (isFaceAnim)
							PrintFaceImage(x - lineSpr.width, y);
					}
					lineSpr.width = maxWidth;

					if (isFaceAnim)
						PrintFaceImage(x - lineSpr.width, y);
				}
			}
		}

		PrintFaceImageShow(false);
	}

	/// <summary>
	/// For each column, draws its Right rungs hidden at alpha 0 and records their y values, then
	/// draws the column's rail in pieces that meet at those y values and end at (currentRow - 1) *
	/// -lineHeight. Only Right keys produce a drawn rung.
	/// </summary>
	void PrintLadder()
	{
		m_listLadderHorizontal.Clear();
		
		List<int> listFormerVertLadder = new List<int>();
		for (int colum = 0; colum < currentColumn; colum++)
		{
			listFormerVertLadder.Clear();
			// Draw Horizontal Link
			for (int row = 0; row < currentRow; row++)
			{
				string key = GetKey(colum, row);

				UISprite lineSpr;
				if (m_ladderData.ContainsKey(key) && m_ladderData[key] == eLadderLink.Right)
				{
					lineSpr = PrintHorizontalLink(colum * LINE_WIDTH, row * -lineHeight, true, lineColor);

					// Example: 4 rows of 95 with rungs at rows 1 and 2 give y values of -95 and
					// -190. The rail pieces are then 0 to -95, -95 to -190, and finally -190 to
					// -285.
					listFormerVertLadder.Add(row * -lineHeight);
					lineSpr.alpha = 0;
					lineSpr.gameObject.SetActive(true);
					m_listLadderHorizontal.Add(lineSpr);
				}
			}


			if (listFormerVertLadder.Count <= 0)
			{
				// A column with no rungs gets a single rail of full height.
				UISprite lineSpr = PrintVerticalLink(colum * LINE_WIDTH, 0, (currentRow -1) * -lineHeight, lineColor);		// 사다리 라인이 짤리는 현상처리.
				lineSpr.alpha = 1;
				lineSpr.gameObject.SetActive(true);
			}
			else
			{
				int formerValue = 0;
				for (int index = 0; index < (listFormerVertLadder.Count); ++index)
				{
					UISprite lineSpr = PrintVerticalLink(colum * LINE_WIDTH, System.Convert.ToSingle(formerValue), listFormerVertLadder[index]-formerValue, lineColor);
					lineSpr.alpha = 1;
					lineSpr.gameObject.SetActive(true);

					formerValue = listFormerVertLadder[index];
				}

				// Tail piece from the last rung down to the rail bottom. A rung on the last drawn
				// row leaves it with a height of 0.
				UISprite lineSprEnd = PrintVerticalLink(colum * LINE_WIDTH, System.Convert.ToSingle(formerValue), (currentRow - 1) * -lineHeight - formerValue, lineColor);		// 사다리 라인이 짤리는 현상처리.
				lineSprEnd.alpha = 1;
				lineSprEnd.gameObject.SetActive(true);
			}
		}		
	}

	/// <summary>
	/// Ignored under autoplay or outside SelectMode. The button name carries the 1-based line after
	/// '|'.
	/// </summary>
	public void OnClickedSelectButton(GameObject sender)
	{
		if (MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
			return;

		if (m_state != eState.SelectMode)
			return;
	
		string[] ReceiveKeyName = sender.name.Split('|');
		if (ReceiveKeyName.Length < 2)
			return;

		int value = System.Convert.ToInt32(ReceiveKeyName[1]);

		{
			// A line already held by any player is refused without sending anything.
			Dictionary<int, UserSelectInfo>.Enumerator it = m_dicSelectInfo.GetEnumerator();
			while (it.MoveNext())
			{
				if (it.Current.Value.selectedLine == value)
				{
					// 중복된 라인 선택
					return;
				}
			}
		}

		// Moves to Waiting before the send, so further clicks fail the SelectMode check until the
		// server answers.
		SetState(eState.Waiting);

		iTween.ScaleTo(sender, iTween.Hash("scale", new Vector3(1.1f, 1.1f, 1f), "time", 0.25f, "looptype", iTween.LoopType.none));
		// Sends join type 1 (SELECT) with the chosen line.
		MBNetworkTCP.Send_LadderGame_Select(1, value);
	}

	/// <summary>
	/// No state check here beyond autoplay. It replays the slide-in and sends join type 6
	/// (RETRY_GO).
	/// </summary>
	public void OnClickedGo()
	{
		if (MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
			return;

		OnClipping(true);

		SetState(eState.RetryWaiting);
		MBNetworkTCP.Send_LadderGame_Retry(6);
	}

	/// <summary>
	/// Only valid in GiveupGo. The round is stored before sending join type 4 (GIVEUP) so the stop
	/// label can tell an early stop from a paid one.
	/// </summary>
	public void OnClickedStopButton()
	{
		if (MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
			return;

		if (m_state != eState.GiveupGo)
			return;

		SetState(eState.RetryWaiting);

		giveupLadderRound = ladderRound;

		MBNetworkTCP.Send_LadderGame_Retry(4);
	}

	/// <summary>
	/// Polls each frame until the state leaves Ready and GiveupGo. From Ready it turns every
	/// participant's info panel on and moves to Round1. From Round1 it turns panels off for
	/// eliminated join types and on for active ones, then moves to Round2. Finally it sets the
	/// notice text.
	/// </summary>
	IEnumerator RoundStart()
	{
		while (m_state == eState.Ready || m_state == eState.GiveupGo)
		{
			yield return null;
		}

		if (ladderRound == eLadderRound.Ready)
		{
			for (int loop = 0; loop < currentLadderGameData.userData.Count; ++loop)
			{
				MBChessMan chessMan = currentLadderGameData.userData[loop].chessMan;
				if (chessMan != null)
				{
					MBGameUserInfo gameUserInfo = MBGameUserInfoManager.Instance().GetUserInfo(chessMan.e_Order);
					if (gameUserInfo != null) { gameUserInfo.SetUserInfoOff(false); }
				}
			}
			ladderRound = eLadderRound.Round1;
		}
		else if (ladderRound == eLadderRound.Round1)
		{
			for (int loop = 0; loop < currentLadderGameData.userData.Count; ++loop)
			{
				MBChessMan chessMan = currentLadderGameData.userData[loop].chessMan;
				eMINIGAME_LADDER_JOINTYPE joinType = (eMINIGAME_LADDER_JOINTYPE)currentLadderGameData.userData[loop].joinType;
				if (chessMan != null)
				{
					MBGameUserInfo gameUserInfo = MBGameUserInfoManager.Instance().GetUserInfo(chessMan.e_Order);
					if (gameUserInfo != null)
					{
						switch (joinType)
						{
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_NO_MONEY:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BANKRUPT:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM:
							gameUserInfo.SetUserInfoOff(true);
							break;
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECTING:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_GO:
						case eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_RETRY_ING:
							gameUserInfo.SetUserInfoOff(false);
							break;
						default:
							break;
						}
					}
				}
			}
			ladderRound = eLadderRound.Round2;

		}

		// Nothing yields after the wait loop, so the state here is neither Ready nor GiveupGo, and
		// only SelectMode can match.
		if (m_state == eState.Ready || m_state == eState.GiveupGo || m_state == eState.SelectMode)
		{
			m_BinderNotify.text = string.Empty;
		}


		// Players who are out, broke or bankrupt always see the game-wait notice, whatever the
		// state.
		if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BOOM || m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_GIVEUP)
		{
			m_BinderNotify.text = MBText.ladder_game_state_gamewait;
		}
		else if (m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_BANKRUPT || m_joinType == eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_NO_MONEY)
		{
			m_BinderNotify.text = MBText.ladder_game_state_gamewait;
		}
		else if (m_state == eState.Ready || m_state == eState.GiveupGo || m_state == eState.SelectMode)
		{
			if (ladderRound <= eLadderRound.Round1)
			{
				m_BinderNotify.text = MBText.ladder_game_state_input;
			}
			else if (ladderRound == eLadderRound.Round2)
			{
				m_BinderNotify.text = MBText.ladder_game_state_input1;
			}
			else
				m_BinderNotify.text = string.Empty;
		}
	}

	/// <summary>
	/// If the chooser is the local user, it moves to Waiting at once. For an AI it waits a random 0
	/// to 3.25 s in 0.25 s steps, because Random.Range with ints excludes 14, and adds that delay
	/// to m_fAiSelectTime. It then marks the button and shows a numbered balloon.
	/// </summary>
	public IEnumerator SelectLineAction(int userInfoOrder, int userInfoIndex, int selectLine, string userName, MB_TEAM team, bool isAi = false)
	{
		if (MBChessManManager.Instance().GetLocalUser().nUserInfoIndex == userInfoIndex)
		{
			SetState(eState.Waiting);
		}



		if (isAi)
		{
			float randTime = UnityEngine.Random.Range(0, 14) * 0.25f;
			m_fAiSelectTime += randTime;
			yield return new WaitForSeconds(randTime);
		}

		SettingSelectLine(userInfoIndex, userInfoOrder, selectLine, userName, team);

		if (selectLine > 0)
		{
			// 대화창 출력
			ShowTalkBalloon(userInfoIndex, userInfoOrder, selectLine.ToString(), MBUtil.GetSelectBoxBottomImageName(userInfoIndex, team), false, true, team);
		}
	}

	/// <summary>
	/// Reveal sequence. It settles the picks and shows the rungs, then walks each result line. For
	/// a claimed line it traces the path, colours the slot, shows the prize balloon and, from
	/// Round2, pays out. Afterwards it restores the labels, may change state, and runs the
	/// callback. isResultAction is set for the whole run.
	/// </summary>
	public IEnumerator ResultAction
	(
			List<LadderUserData> userData
		, Dictionary<int, LadderResultData> resultData
		, bool isShowGetMoney
		, System.Action complet
	)
	{
		isResultAction = true;

		// Waits half the total of the queued AI delays. AI picks not shown by then are stopped,
		// and the final balloons are redrawn below without animation.
		yield return new WaitForSeconds(m_fAiSelectTime / 2f);

		// The sum is cleared so delays from the next round start at zero.
		m_fAiSelectTime = 0;
		for (int loop = 0; loop < m_listSelectLineRoutine.Count; ++loop)
		{
			if (m_listSelectLineRoutine[loop] != null)
				MBGlobal.Instance().m_MainFrame.StopCoroutine(m_listSelectLineRoutine[loop]);
		}
		m_listSelectLineRoutine.Clear();

		// Button Idle 초기화
		SetButtonIdle(false);

		// 콜한놈들 대화창 출력
		Dictionary<int, UserSelectInfo>.Enumerator it = m_dicSelectInfo.GetEnumerator();
		// Redraws every pick without animation, so picks whose coroutine was just stopped still
		// appear.
		while (it.MoveNext())
		{
			if (it.Current.Value.joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECTING && it.Current.Value.joinType != eMINIGAME_LADDER_JOINTYPE.LADDER_JOINTYPE_SELECT)
				continue;

			SettingSelectLine(it.Current.Value.userInfoIndex, it.Current.Value.userInfoOrder, it.Current.Value.selectedLine, it.Current.Value.userName, it.Current.Value.eTeam);

			// 대화창 출력
			ShowTalkBalloon(it.Current.Value.userInfoIndex, it.Current.Value.userInfoOrder, it.Current.Value.selectedLine.ToString(), MBUtil.GetSelectBoxBottomImageName(it.Current.Value.userInfoIndex, it.Current.Value.eTeam), false, false, it.Current.Value.eTeam);
		}

		m_SelectWnd.SetActive(false);

		// 내가 참여중인지 확인
		bool bMeJoinGame = false;
		// The local user counts as taking part only with join type 0 or 1. Otherwise a pulsing
		// "game wait" label is shown.
		for (int loop = 0; loop < userData.Count; ++loop)
		{
			if (userData[loop].joinType == 0 || userData[loop].joinType == 1)
			{
				if (userData[loop].chessMan.e_UserType == MB_USER_TYPE.LOCAL)
				{
					Debug.Log5(string.Format("### GameWait: {0}", userData[loop].chessMan.str_Name));
					bMeJoinGame = true;
					break;
				}
			}
		}

		if (!bMeJoinGame)
		{
			m_lbGameWait.gameObject.SetActive(true);
			iTween.Stop(gameObject);
			// Alpha ping-pongs between 0 and 0.8 once per second through UpdateAlpha.
			iTween.ValueTo(gameObject, iTween.Hash("from", 0f, "to", 0.8f, "easetype", iTween.EaseType.easeInSine, "onupdate", "UpdateAlpha", "time", 1f, "looptype", iTween.LoopType.pingPong));
		}

		for (int loop = 0; loop < m_listLadderHorizontal.Count; ++loop)
		{
			m_listLadderHorizontal[loop].alpha = 1f;
		}

		yield return new WaitForSeconds(1f);

		bool isWin = false;
		int	myResultIdx = -1;

		dicChessMan.Clear();

		Dictionary<int, LadderResultData>.Enumerator item = resultData.GetEnumerator();
		while (item.MoveNext())
		{
			// Result keys are 1-based lines. For example, key 3 is compared with selectLine - 1 =
			// 2.
			int LineIndex		= item.Current.Key - 1;
			int LineResultIdx	= item.Current.Value.itemID;
			int LineResultMoney = item.Current.Value.winMoney;

			int userInfoIndex	= 0;
			int userInfoOrder	= 0;
			int meLineIndex		= -1;
			bool isSelected		= false;
			MB_TEAM eTeam = MB_TEAM.NULL;
			// The first player on the line wins the match. A line nobody picked keeps index 0,
			// team NULL and isSelected false, so it is only logged.
			for (int loop = 0; loop < userData.Count; ++loop)
			{
				int userSelectIndex = userData[loop].selectLine - 1;
				if (userSelectIndex == LineIndex)
				{
					userInfoIndex	= userData[loop].chessMan.nUserInfoIndex;
					userInfoOrder	= (int)userData[loop].chessMan.e_UserInfoOrder;
					isSelected		= (userData[loop].joinType == 0 || userData[loop].joinType == 1);
					eTeam			= userData[loop].chessMan.e_Team;

					if (userData[loop].chessMan.e_UserType == MB_USER_TYPE.LOCAL)
					{
						// These are set only from the local user's own line, so later lines leave
						// them unchanged.
						isWin				= (LineResultMoney > 0);
						meCurrentGetMoney	= LineResultMoney;
						myResultIdx			= LineResultIdx;
						meLineIndex			= LineIndex;
					}

					if (LineResultMoney > 0)
						dicChessMan.Add(userData[loop].chessMan, LineResultMoney);

					break;
				}
			}

			// 선택중, 당첨시 선표현 색상 개인별 색으로 표현
			highlightColor = Color.white;
			// Each revealed line gets its owner's colour, either by team or by user index, and
			// PrintFollowLine uses it.
			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				highlightColor = MBUtil.GetLadderGameUserUIColor(eTeam);
			else
				highlightColor = MBUtil.GetLadderGameUserUIColor(userInfoIndex);

			
			// 선긋기
			if (isSelected)
			{
				// Waits for the whole path animation, aiming for 20 ticks, and shows the face only
				// on the local user's line.
				yield return new WaitForSeconds(0.5f);
				MBSoundManager.Instance().PlayOneShot("price_rise");
				yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(PrintFollowLine(LineIndex, 20, meLineIndex == LineIndex));

				// Shakes the board and head only when the local user lost and the board is
				// visible.
				if ( !isWin && meLineIndex == LineIndex && m_objRoot.activeInHierarchy)
				{
					m_objRoot.GetComponent<MBObjectShake>().ShakeObject(30f,0.2f);
					
					if(m_Head.activeInHierarchy)
						m_Head.GetComponent<MBObjectShake>().ShakeObject(30f,0.2f);
				}


				// 보상처리
				if (LineResultIdx >= 0 && m_listResultIcon.Count > LineResultIdx)
				{
					// 결과값 배경 개인별 색으로 처리.
					if (m_listResultBg.Count > LineResultIdx)
					{
						// Uses the same team-to-variant mapping as the pick markers. In team mode,
						// an unknown team leaves the background unchanged but the ribbons are
						// still set.
						if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
						{
							switch (eTeam)
							{
							case MB_TEAM.TEAM_A_1:
								m_listResultBg[LineResultIdx].ChangeSprite(0);
								break;
							case MB_TEAM.TEAM_A_2:
								m_listResultBg[LineResultIdx].ChangeSprite(4);
								break;
							case MB_TEAM.TEAM_B_1:
								m_listResultBg[LineResultIdx].ChangeSprite(1);
								break;
							case MB_TEAM.TEAM_B_2:
								m_listResultBg[LineResultIdx].ChangeSprite(5);
								break;
							default:
								break;
							}
						}
						else
						{
							int nIndex = MBUtil.GetWaitPosition(userInfoIndex);
							m_listResultBg[LineResultIdx].ChangeSprite(nIndex);
						}

						m_listResultBgRibbon[LineResultIdx].spriteName = MBUtil.GetBgRibbonImageName(userInfoIndex, eTeam);
						m_listResultBgRibbonChild[LineResultIdx].spriteName = MBUtil.GetBgRibbonImageName(userInfoIndex, eTeam);
					}

					if (LineResultMoney > 0)
						MBSoundManager.Instance().PlayOneShot("open_card2");
					else
						MBSoundManager.Instance().PlayOneShot("paper_sellmine");

					// Variants 2 and 3 highlight the local user's win or loss, in place of the 0
					// and 1 that SettingGameData sets.
					if (myResultIdx == LineResultIdx)
					{
						int listIdx;
						if (LineResultMoney > 0)
							listIdx = 2;
						else
							listIdx = 3;

						m_listResultIcon[LineResultIdx].ChangeSprite(listIdx);
						iTween.ScaleTo(m_listResultIcon[LineResultIdx].gameObject, iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1f), "time", 0.25f, "looptype", iTween.LoopType.none));
					}
					ShowTalkBalloon(userInfoIndex, userInfoOrder, LineResultMoney > 0 ? MBUtil.GetMoneyStringTwoLayer(LineResultMoney * 10000) : MBText.ladder_game_lb_failed, MBUtil.GetMoneyImageName(LineResultMoney), true, true, eTeam);

					// Before Round2 the win stays in dicChessMan until a give-up message pays it
					// through TakeMoneyAction.
					if (ladderRound >= eLadderRound.Round2)
					{
						yield return new WaitForSeconds(0.2f);
						TakeMoneyAction(userInfoOrder, false);
					}
				}


				yield return new WaitForSeconds(0.5f);
			}
			else
			{
				Debug.Log5(string.Format("\t#### {0}번 라인에 참여자가 없습니다.", item.Current.Key));
			}

			yield return null;
		}

		m_lbGameWait.gameObject.SetActive(false);
		iTween.Stop(m_lbGameWait.gameObject);

		yield return new WaitForSeconds(1.5f);


		// When isShowGetMoney is true the state is left unchanged. Otherwise a win offers stop or
		// retry through GiveupGo, and a loss goes to RetryWaiting.
		if (!isShowGetMoney)
		{
			if (isWin)
				SetState(eState.GiveupGo);
			else
				SetState(eState.RetryWaiting);
		}

		// Puts back the prize labels and the plain icons, and clears the coloured backgrounds and
		// ribbons from the reveal.
		SettingGameData();

		if (complet != null)
		{
			// The result sound plays only when a callback is given.
			complet();

			// 사다리 당첨사운드
			if (isWin)
				MBSoundManager.Instance().PlayOneShot("escape_island_ok");
			else
				MBSoundManager.Instance().PlayOneVoice("nar_escape_fail");
		}

		// Cleared only at the very end, so IsResultAction stays true through the final delays.
		isResultAction = false;
	}
	#endregion

	#region ## Util ##
	/// <summary>
	/// Builds a key in the same format as the link map. For example, column 2 and row 3 give "2x3".
	/// </summary>
	string GetKey(int column, int row)
	{
		return string.Format("{0}x{1}", column, row);
	}

	/// <summary>
	/// For example, "2x3" gives 3. A key without 'x' gives -1, and a non-numeric part makes Convert
	/// throw.
	/// </summary>
	int GetRowFromLaddermapkey(string key)
	{
		string[] ReceiveKeyName = key.Split('x');
		if (ReceiveKeyName.Length < 2)
			return -1;

		return System.Convert.ToInt32(ReceiveKeyName[1]);
	}
	#endregion
	/// <summary>
	/// Tween update callback found by name, used by the pulsing wait label in ResultAction.
	/// </summary>
	void UpdateAlpha(float fValue)
	{
		m_lbGameWait.alpha = fValue;
	}
}
