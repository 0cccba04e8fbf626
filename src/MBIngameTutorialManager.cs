/*
 * Runs the in-game tutorial overlay on one NGUI panel: speech balloons, a focus marker, a
 * highlight texture and a reward building-card sequence. Step tutorials read the MBInGameTutoData
 * row picked by MBGamePlayManager's m_nTutoIdx, which SetTutorialText and SetBulloonPosAndTale
 * turn into text, balloon choice and layout; a balloon click then advances that index after a
 * short delay. Event tutorials start in ShowEventTutorialText and page through consecutive text
 * IDs on each accepted OnBalloonClick. On the last page they record a per-type completion flag,
 * which is saved to a text file under persistentDataPath and sent over TCP. Clicks count only
 * after ShowExplainOjbect's 0.8 s appear delay and Update's 0.5 s touch timer, which
 * SetBulloonPosAndTale restarts; most other timing runs through iTween, coroutines and
 * MBGlobal.DelayFunc.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MBIngameTutorialManager : MonoBehaviour
{
	/// <summary>
	/// Width, height and local position of one highlight rectangle; SetFocusData appends seven of
	/// these to l_foucsData.
	/// </summary>
	public class focusData
	{
		public int width;

		public int height;

		public Vector3 vPos;
	}

	private const int START_TUTORIAL_TEXT_ID = 202001;

	/// <summary>
	/// Small balloon shown by SetMiniBalloon; its child named "text" must carry a UILabel, because
	/// the text is written through Find("text").
	/// </summary>
	public GameObject MiniBallon;

	/// <summary>
	/// Page offset within the running event tutorial, added to GetCurEventTutorialTextStartID to
	/// pick the text; ShowEventTutorialText resets it to 0 and OnBalloonClick increments it before
	/// comparing against GetCurEventTutorialCount.
	/// </summary>
	private int m_nEventTutorialTextIndex;

	/// <summary>
	/// Label used when m_nMentTarget is 2 (tail down); m_label_TutoText3 is used for target 3 and
	/// m_label_TutoText2 for every other target, matching the balloon SetMainBalloonViewOn
	/// activates.
	/// </summary>
	[SerializeField]
	private UILabel m_label_TutoText;

	[SerializeField]
	private UILabel m_label_TutoText2;

	[SerializeField]
	private UILabel m_label_TutoText3;

	/// <summary>
	/// Cached in Start from this object's UIPanel; UpdateTutorialColor drives its alpha.
	/// </summary>
	private UIPanel m_panelTutorial;

	/// <summary>
	/// Shown for ment target 2, while m_obj_Balloon2 covers the other targets except 3;
	/// ShowExplainOjbect and SetBulloonPosAndTale always move both to the same position, so
	/// switching between them does not jump.
	/// </summary>
	[SerializeField]
	private GameObject m_obj_Balloon;

	[SerializeField]
	private GameObject m_obj_Balloon2;

	[SerializeField]
	private UISprite m_sprite_Balloon;

	[SerializeField]
	private UISprite m_sprite_Balloon_Tail;

	[SerializeField]
	private UISprite m_sprite_Balloon2;

	[SerializeField]
	private GameObject m_obj_ExplainObject;

	[SerializeField]
	private GameObject m_obj_NextArrow;

	[SerializeField]
	private GameObject m_obj_BlackBackground;

	public GameObject m_obj_CardBuilding;

	public UILabel m_objRemainTurn;

	/// <summary>
	/// Parallel to m_listMyBuildingCard2: entry i here is the flippable card and entry i there is
	/// its half-scale copy under "Main". ShowBuildingCard destroys both by the shared index, so the
	/// two lists must keep equal counts.
	/// </summary>
	private List<MBDeckRouletteCard> m_listMyBuildingCard = new List<MBDeckRouletteCard>();

	private List<GameObject> m_listMyBuildingCard2 = new List<GameObject>();

	/// <summary>
	/// focusErase highlights spawned by ShowEventFinger for MULTI_CHANCE; OnBalloonClick destroys
	/// and clears them when that event tutorial ends.
	/// </summary>
	private List<GameObject> m_listFocusErase = new List<GameObject>();

	/// <summary>
	/// Current tutorial row. Many methods reload it from m_nTutoIdx, but isBalloonTaleDown,
	/// SetMainBalloonViewOn, SetTutorialText and SetBulloonPosAndTale read it as is, so it must
	/// already be loaded before they run.
	/// </summary>
	private MBInGameTutoData TutoData;

	public GameObject m_objFocusNemo;

	public GameObject m_obj_TargetFocus;

	public GameObject m_objSkipBtn;

	public GameObject m_objTitleBalloon;

	public UILabel m_lbTitleBalloon;

	public UILabel m_lbTouch;

	public GameObject m_goTouch;

	/// <summary>
	/// True while co_ActiveTouchText is waiting, which tells SetTutorialText to stop the pending
	/// run before starting a new one.
	/// </summary>
	private bool m_bActiveTouchTextCoroutine;

	private Animator m_animBalloon;

	public Animator m_talkBallon;

	public Animator m_talkBallon_1;

	public Animator m_talkBallon_2;

	public Animator m_miniBallon;

	public Animator m_TitleBalloon;

	public GameObject m_objTalkBallon;

	public GameObject m_objTalkBallon_1;

	public GameObject m_objTalkBallon_2;

	public GameObject m_objMiniBallon;

	public GameObject m_objTitleBalloonNew;

	/// <summary>
	/// NULL means no event tutorial is running. OnBalloonClick branches on it to choose event
	/// paging or step advancing, and ShowExplainOjbect and ShowEventFinger use it to pick layouts.
	/// </summary>
	private EVENT_TUTORIAL_TYPE m_emCurEventTuto = EVENT_TUTORIAL_TYPE.NULL;

	/// <summary>
	/// Callback stored by ShowEventTutorialText; OnBalloonClick invokes it once after the last page
	/// and then sets it to null.
	/// </summary>
	private Action m_EventEndAction;

	/// <summary>
	/// Completion flag per event tutorial, indexed by the EVENT_TUTORIAL_TYPE value cast to int;
	/// the 25 slots match the 25 entries the save methods write, so an enum value of 25 or more
	/// would throw IndexOutOfRangeException here.
	/// </summary>
	private bool[] m_bEventTutorialEnd = new bool[25];

	/// <summary>
	/// Mirrors the active state that ShowExplainOjbect last gave m_obj_ExplainObject, letting it
	/// skip repeated show or hide transitions.
	/// </summary>
	private bool m_bExplainShow;

	/// <summary>
	/// Set false when the explain object appears and true 0.8 s later by AppearAniend; until then
	/// OnBalloonClick ignores clicks. EndClock forces it true.
	/// </summary>
	private bool m_bAppearAniEnd;

	/// <summary>
	/// Non-null once the skip popup has been pushed, which makes IsActive report the overlay as
	/// busy.
	/// </summary>
	private MBBasicBtn2Popup m_popup_skip;

	/// <summary>
	/// Touch gating: while m_bBalloonStart is true, Update adds frame time to m_fProcessTime, and
	/// once it exceeds m_fTouchDelayTime (0.5 s) it sets m_bTouchPossible and shows the touch texts
	/// once, tracked by bUseTouchText.
	/// </summary>
	private bool m_bBalloonStart;

	private bool m_bTouchPossible;

	private float m_fProcessTime;

	private float m_fTouchDelayTime = 0.5f;

	private bool bUseTouchText;

	/// <summary>
	/// Text last put into the mini balloon; CheckMiniBalloon compares the new text against it.
	/// </summary>
	private string strLastMent = string.Empty;

	[Header("BALLOON")]
	public List<GameObject> m_listTouchText;

	public GameObject m_miniBalloonTouch;

	public List<GameObject> m_objTouchBalloonText;

	/// <summary>
	/// Tutorial index whose text goes into m_objTalkBallon_2 with a fixed layout; ShowExplainOjbect
	/// skips SetMainBalloonViewOn for this index so that balloon stays on.
	/// </summary>
	private int TUTOLANDMARKCARDINFO = 49;

	/// <summary>
	/// Makes Skipbtn run its scene change only once per instance, however often the button fires.
	/// </summary>
	private bool bSkip;

	public bool bGameEnd;

	private string strCharName;

	/// <summary>
	/// Target width and height of the highlight texture; SetFocus stores them, UpdateFocus scales
	/// them by the tween value, and OnCompleteFocus snaps to them.
	/// </summary>
	private int nOriginXScale;

	private int nOriginYScale;

	private List<focusData> l_foucsData = new List<focusData>();

	/// <summary>
	/// Timing pieces, in seconds, that HideMyBuildingCardAndShowRoulette adds up into its card
	/// animation timeline.
	/// </summary>
	private float SELECT_CARD_SHOW_MOVE = 0.4f;

	private float FLIP_TIME = 0.2f;

	private float ATTENTION_TIME = 0.15f;

	/// <summary>
	/// True during the 0.3 s delay between a step click and SetNextTutorialIndex, so extra clicks
	/// in that window do not advance twice.
	/// </summary>
	private bool bClickAction;

	/// <summary>
	/// Reports the overlay as busy when the explain object is shown, the skip popup exists, or the
	/// focus marker is active; any one of these is enough.
	/// </summary>
	public bool IsActive()
	{
		if (m_bExplainShow)
		{
			return true;
		}
		if (m_popup_skip != null)
		{
			return true;
		}
		if (m_obj_TargetFocus.activeSelf)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Reads the in-memory flag only; LoadEventTutorialData must run first for saved progress to
	/// count, otherwise every flag is false.
	/// </summary>
	public bool CheckEventTutorialEnd(EVENT_TUTORIAL_TYPE emType)
	{
		return m_bEventTutorialEnd[(int)emType];
	}

	/// <summary>
	/// Yes on the popup clears the game state, drops the TCP connection and returns to the main
	/// menu; No has no handler set here.
	/// </summary>
	public void ShowPraticeTutorialSkip()
	{
		m_popup_skip = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_buy_randombuff_title, MBText.tutorial_practice_skip, false);
		m_popup_skip.transform.localPosition = new Vector3(0f, 0f, -40f);
		m_popup_skip.m_onBtn0 = delegate
		{
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
			MBNetworkTcpManager.Instance().Disconnect();
			MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
		};
	}

	/// <summary>
	/// Writes the same format as SaveEventTutorialData with every flag false, so a later
	/// LoadEventTutorialData reads all 25 types as not done; FileMode.Create truncates any existing
	/// file.
	/// </summary>
	public static void ResetInegameEventTutorial()
	{
		bool[] array = new bool[25];
		for (int i = 0; i < 25; i++)
		{
			array[i] = false;
		}
		string path = Application.persistentDataPath + "/eventTutoData.dat";
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter streamWriter = new StreamWriter(fileStream);
		streamWriter.WriteLine(25);
		for (int j = 0; j < 25; j++)
		{
			streamWriter.WriteLine(((EVENT_TUTORIAL_TYPE)j).ToString());
			streamWriter.WriteLine(array[j]);
		}
		streamWriter.Close();
		fileStream.Close();
	}

	/// <summary>
	/// Registers itself with MBGamePlayManager in Awake, so game code can reach the manager before
	/// Start hides its GameObject.
	/// </summary>
	private void Awake()
	{
		MBGamePlayManager.Instance().m_objTutorialManager = this;
		m_objTalkBallon_2.SetActive(false);
	}

	/// <summary>
	/// Hides every balloon and the explain object, caches the panel and then deactivates its own
	/// GameObject; it stays inactive until ShowEventTutorialText reactivates it. Outside the
	/// in-game tutorial, the skip-button setup and Animator lookup are skipped.
	/// </summary>
	private void Start()
	{
		AllBalloonOff();
		m_obj_ExplainObject.SetActive(false);
		m_panelTutorial = base.gameObject.GetComponent<UIPanel>();
		base.gameObject.SetActive(false);
		if (!MBTutorialManager.Instance().IsIngameTutorial)
		{
			return;
		}
		if (MBGamePlayManager.Instance().bPracticeTutorial)
		{
			m_objSkipBtn.SetActive(true);
		}
		else
		{
			m_objSkipBtn.SetActive(false);
		}
		if (null == m_animBalloon)
		{
			m_animBalloon = base.transform.GetComponent<Animator>();
		}
	}

	/// <summary>
	/// Restarts the open animation from time 0 on layer 0 for the first visible balloon in this
	/// order: talk, talk 1, talk 2, mini, title. Only that first match plays its sound and
	/// animation.
	/// </summary>
	public void PlayBalloonAnimation(string strAnim)
	{
		if (m_objTalkBallon.activeSelf)
		{
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk");
			m_talkBallon.Play("InGame_Tutorial_Ballon_on_ani", 0, 0f);
		}
		else if (m_objTalkBallon_1.activeInHierarchy)
		{
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk");
			m_talkBallon_1.Play("InGame_Tutorial_Ballon_on_ani", 0, 0f);
		}
		else if (m_objTalkBallon_2.activeInHierarchy)
		{
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk");
			m_talkBallon_2.Play("InGame_Tutorial_Ballon_on_ani", 0, 0f);
		}
		else if (m_objMiniBallon.activeInHierarchy)
		{
			MBSoundManager.Instance().PlayOneShot("tuto_small_talk");
			m_miniBallon.Play("InGame_Tutorial_Ballon_on_ani", 0, 0f);
		}
		else if (m_objTitleBalloonNew.activeInHierarchy)
		{
			MBSoundManager.Instance().PlayOneShot("tuto_big_title");
			m_TitleBalloon.Play("Event_Tutorial_Title_ani", 0, 0f);
		}
	}

	/// <summary>
	/// Shows the balloon that matches m_nMentTarget: 2 uses m_obj_Balloon, 3 uses m_objTalkBallon_2
	/// and hides talk balloons 0 and 1, and any other value uses m_obj_Balloon2. The black
	/// background is hidden in all cases.
	/// </summary>
	private void SetMainBalloonViewOn()
	{
		m_obj_BlackBackground.SetActive(value: false);
		if (isBalloonTaleDown())
		{
			m_obj_Balloon.SetActive(value: true);
			m_obj_Balloon2.SetActive(value: false);
			m_objTalkBallon_2.SetActive(value: false);
		}
		else if (TutoData.m_nMentTarget == 3)
		{
			m_objTalkBallon.SetActive(value: false);
			m_objTalkBallon_1.SetActive(value: false);
			m_objTalkBallon_2.SetActive(value: true);
		}
		else
		{
			m_obj_Balloon.SetActive(value: false);
			m_obj_Balloon2.SetActive(value: true);
			m_objTalkBallon_2.SetActive(value: false);
		}
	}

	/// <summary>
	/// Practice runs mark the tutorial END; other runs move on to MENU_TUTORIAL before the main
	/// menu loads.
	/// </summary>
	public void Skipbtn()
	{
		if (!bSkip)
		{
			bSkip = true;
			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
			if (MBGamePlayManager.Instance().bPracticeTutorial)
			{
				MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
			}
			else
			{
				MBTutorialManager.Instance().SetTutorialState(TutorialType.MENU_TUTORIAL);
			}
			MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
		}
	}

	/// <summary>
	/// Reads a count line, then that many name/value line pairs. For example "1", "COMBO", "True"
	/// sets only COMBO's flag and leaves the others unchanged.
	/// </summary>
	public void LoadEventTutorialData()
	{
		string path = Application.persistentDataPath + "/eventTutoData.dat";
		// OpenOrCreate makes an empty file when none exists; the zero-length check then returns
		// with the flags untouched.
		FileStream fileStream = new FileStream(path, FileMode.OpenOrCreate, FileAccess.Read);
		if (fileStream.Length <= 0)
		{
			fileStream.Close();
			return;
		}
		StreamReader streamReader = new StreamReader(fileStream);
		try
		{
			string s = streamReader.ReadLine();
			int num = int.Parse(s);
			for (int i = 0; i < num; i++)
			{
				s = streamReader.ReadLine();
				EVENT_TUTORIAL_TYPE index = (EVENT_TUTORIAL_TYPE)Enum.Parse(typeof(EVENT_TUTORIAL_TYPE), s);
				s = streamReader.ReadLine();
				m_bEventTutorialEnd[(int)index] = bool.Parse(s);
			}
			streamReader.Close();
			fileStream.Close();
		}
		catch (Exception)
		{
			for (int j = 0; j < 25; j++)
			{
				m_bEventTutorialEnd[j] = false;
			}
			// Both streams are closed before SaveEventTutorialData because it reopens the same
			// path with FileMode.Create.
			streamReader.Close();
			fileStream.Close();
			SaveEventTutorialData();
		}
	}

	/// <summary>
	/// Writes "25", then each type name and its flag as "True" or "False", which bool.Parse in
	/// LoadEventTutorialData accepts.
	/// </summary>
	private void SaveEventTutorialData()
	{
		string path = Application.persistentDataPath + "/eventTutoData.dat";
		FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);
		StreamWriter streamWriter = new StreamWriter(fileStream);
		streamWriter.WriteLine(25);
		for (int i = 0; i < 25; i++)
		{
			streamWriter.WriteLine(((EVENT_TUTORIAL_TYPE)i).ToString());
			streamWriter.WriteLine(m_bEventTutorialEnd[i]);
		}
		streamWriter.Close();
		fileStream.Close();
	}

	public void ShowBackGround(bool bShow)
	{
		MBWidgetUtil.SetColor(m_obj_BlackBackground, new Color(0f, 0f, 0f, 0.01f));
	}

	/// <summary>
	/// Reloads the row for m_nTutoIdx. Rows 3 and 32 anchor the balloon to the dice button and show
	/// the touch hint after 1 s; any other row places it at m_vPos with a centered pivot. Showing
	/// drops the panel depth to 0, and hiding restores 1000.
	/// </summary>
	public void SetMiniBalloon(bool _view, bool bAni = false)
	{
		if (_view)
		{
			TutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
			string text = TutoData.m_ment;
			UIWidget component = MiniBallon.GetComponent<UIWidget>();
			// Clears anchors left from a previous step so they cannot pull the balloon away from
			// the position set below.
			component.ResetAnchors();
			m_miniBalloonTouch.SetActive(value: false);
			switch (TutoData.m_nIdx)
			{
			case 3:
				MiniBallon.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
				MiniBallon.transform.localPosition = new Vector3(664f, 5f);
				component.SetAnchor(MBGamePlayManager.Instance().obj_GameDiceButton.gameObject, -457, 425, -320, 1246);
				m_miniBalloonTouch.transform.localPosition = new Vector3(290f, -330f);
				// OnTouch is a coroutine, so this object must be active here.
				StartCoroutine(OnTouch());
				break;
			case 32:
				MiniBallon.GetComponent<UIWidget>().pivot = UIWidget.Pivot.BottomRight;
				MiniBallon.transform.localPosition = new Vector3(290f, -330f);
				component.SetAnchor(MBGamePlayManager.Instance().obj_GameDiceButton.gameObject, -457, 425, -320, 1246);
				m_miniBalloonTouch.transform.localPosition = new Vector3(290f, -330f);
				StartCoroutine(OnTouch());
				break;
			default:
				MiniBallon.transform.localPosition = TutoData.m_vPos;
				MiniBallon.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				break;
			}
			strLastMent = text;
			MiniBallon.transform.Find("text").GetComponent<UILabel>().text = text;
			MiniBallon.SetActive(value: true);
			_SetMainPanelDepth(0);
			PlayBalloonAnimation("MiniBalloon_on");
		}
		else
		{
			MiniBallon.SetActive(value: false);
			_SetMainPanelDepth(1000);
		}
	}

	/// <summary>
	/// Shows the mini-balloon touch hint one second after it starts.
	/// </summary>
	private IEnumerator OnTouch()
	{
		yield return new WaitForSeconds(1f);
		m_miniBalloonTouch.SetActive(value: true);
	}

	public void OffMiniBalloon()
	{
		MiniBallon.SetActive(value: false);
		_SetMainPanelDepth(1000);
	}

	/// <summary>
	/// Changes the panel only if this object has a UIPanel. The sort order falls back to 0; only
	/// the force-buy layout for index 15 passes 1.
	/// </summary>
	private void _SetMainPanelDepth(int nDepth, int nSortOrder = 0)
	{
		UIPanel uIPanel = base.gameObject.GetComponent<UIPanel>();
		if (null != uIPanel)
		{
			uIPanel.depth = nDepth;
			uIPanel.Update();
			uIPanel.sortingOrder = nSortOrder;
		}
	}

	/// <summary>
	/// Type 1 rows hide the mini balloon at once. Type 2 rows wait MBConst.POPUP_MY_TURN_WAIT_TIME,
	/// and every other type goes through DelayFunc with no delay. The text is read now, but
	/// SetMiniBalloon reloads the row itself when the callback runs.
	/// </summary>
	public void CheckMiniBalloon()
	{
		TutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
		string strText = TutoData.m_ment;
		if (TutoData.m_nTutoType == 1)
		{
			OffMiniBalloon();
			return;
		}
		float delay = 0f;
		if (TutoData.m_nTutoType == 2)
		{
			delay = MBConst.POPUP_MY_TURN_WAIT_TIME;
		}
		MBGlobal.Instance().DelayFunc(delay, delegate
		{
			// A ment of "0" means the row has no mini-balloon text, so the balloon is hidden.
			if (strText == "0")
			{
				OffMiniBalloon();
			}
			else
			{
				bool flag = false;
				if (strLastMent != strText)
				{
					flag = true;
				}
				SetMiniBalloon(_view: true, flag);
			}
		});
	}

	/// <summary>
	/// Always hides the focus marker first. A call that does not change the shown state only
	/// refreshes the in-game text and returns, so the positioning, appear delay and animation run
	/// only on a real hide-to-show change.
	/// </summary>
	public void ShowExplainOjbect(bool bShow)
	{
		m_obj_TargetFocus.SetActive(value: false);
		if (bShow && m_emCurEventTuto == EVENT_TUTORIAL_TYPE.NULL)
		{
			ShowBackGround(bShow: true);
		}
		else
		{
			ShowBackGround(bShow: false);
		}
		if (bShow == m_bExplainShow)
		{
			if (m_bExplainShow && MBTutorialManager.Instance().IsIngameTutorial)
			{
				UpdateIngameTutorialText();
			}
			return;
		}
		m_bExplainShow = bShow;
		m_obj_ExplainObject.SetActive(bShow);
		if (bShow)
		{
			// The chained assignment resets both balloons' scale to one.
			Vector3 vector = m_obj_Balloon.transform.localScale = Vector3.one;
			Transform transform = m_obj_Balloon2.transform;
			transform.localScale = vector;
			// Picks the balloon spot for the running event, scaled for resolution by
			// GetResolutionVector3; the step tutorial (NULL event) falls to the last branch.
			if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.MAGICKEY || m_emCurEventTuto == EVENT_TUTORIAL_TYPE.COMBO || m_emCurEventTuto == EVENT_TUTORIAL_TYPE.FESTIVAL)
			{
				Transform transform2 = m_obj_Balloon.transform;
				Vector3 vector2 = MBUtil.GetResolutionVector3(new Vector3(-326f, -420f, -500f));
				m_obj_Balloon2.transform.localPosition = vector2;
				transform2.localPosition = vector2;
			}
			else if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.START)
			{
				Transform transform2 = m_obj_Balloon.transform;
				Vector3 vector3 = MBUtil.GetResolutionVector3(new Vector3(-326f, 0f, -20f));
				m_obj_Balloon2.transform.localPosition = vector3;
				transform2.localPosition = vector3;
			}
			else if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.LEVELUP || m_emCurEventTuto == EVENT_TUTORIAL_TYPE.BUILDING_SKILL)
			{
				Transform transform2 = m_obj_Balloon.transform;
				Vector3 vector4 = MBUtil.GetResolutionVector3(new Vector3(-326f, -400f, -500f));
				m_obj_Balloon2.transform.localPosition = vector4;
				transform2.localPosition = vector4;
			}
			else
			{
				Transform transform2 = m_obj_Balloon.transform;
				Vector3 vector5 = MBUtil.GetResolutionVector3(new Vector3(-326f, -300f, -500f));
				m_obj_Balloon2.transform.localPosition = vector5;
				transform2.localPosition = vector5;
			}
			m_bAppearAniEnd = false;
			// Opens the click gate after 0.8 s, which gives the appear animation time to finish.
			MBGlobal.Instance().DelayFunc(0.8f, delegate
			{
				AppearAniend();
			});
			bool flag = false;
			// COMBO and MAGICKEY move the balloon left when the current piece stands on LINE_1 or
			// LINE_2, and FESTIVAL always does; this overrides the position chosen above.
			if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.COMBO || m_emCurEventTuto == EVENT_TUTORIAL_TYPE.MAGICKEY)
			{
				MBLand currentLand = MBGamePlayManager.Instance().GetCurrentChessMan().GetCurrentLand();
				if (currentLand.emLandLine == MB_LAND_LINE.LINE_1 || currentLand.emLandLine == MB_LAND_LINE.LINE_2)
				{
					flag = true;
				}
			}
			else if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.FESTIVAL)
			{
				flag = true;
			}
			if (flag)
			{
				Transform transform2 = m_obj_Balloon.transform;
				Vector3 vector6 = MBUtil.GetResolutionVector3(new Vector3(-597f, -420f, -500f));
				m_obj_Balloon2.transform.localPosition = vector6;
				transform2.localPosition = vector6;
			}
			if (MBTutorialManager.Instance().IsIngameTutorial)
			{
				UpdateIngameTutorialText();
			}
			// For TUTOLANDMARKCARDINFO, SetTutorialText has already set up m_objTalkBallon_2, and
			// SetMainBalloonViewOn would hide it for any ment target other than 3.
			if (MBTutorialManager.Instance().IsIngameTutorial && MBGamePlayManager.Instance().m_nTutoIdx != TUTOLANDMARKCARDINFO)
			{
				SetMainBalloonViewOn();
			}
		}
		if (MBTutorialManager.Instance().IsIngameTutorial && bShow)
		{
			PlayBalloonAnimation("TalkBalloon_on");
		}
	}

	public void ShowFinger(Vector2 vPos, bool bLocal = true)
	{
	}

	/// <summary>
	/// When bLocal is true, vPos is in design units and is multiplied by the root scale. GETFIRST
	/// uses the x scale on both axes, and LOAN and SELL are not scaled. With vPos (820,-300) and
	/// scale (0.5,0.6), GETFIRST gives (410,-150) and the default gives (410,-180).
	/// </summary>
	public void ShowFocusObject(Vector2 vPos, bool bLocal = true)
	{
		m_obj_TargetFocus.SetActive(value: true);
		if (bLocal)
		{
			if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.GETFIRST)
			{
				m_obj_TargetFocus.transform.localPosition = new Vector3(vPos.x * MBGlobal.Instance().v_MainRootScale.x, vPos.y * MBGlobal.Instance().v_MainRootScale.x, -50f);
			}
			else if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.LOAN || m_emCurEventTuto == EVENT_TUTORIAL_TYPE.SELL)
			{
				m_obj_TargetFocus.transform.localPosition = new Vector3(vPos.x, vPos.y, -50f);
			}
			else
			{
				m_obj_TargetFocus.transform.localPosition = new Vector3(vPos.x * MBGlobal.Instance().v_MainRootScale.x, vPos.y * MBGlobal.Instance().v_MainRootScale.y, -50f);
			}
		}
		else
		{
			// When bLocal is false, vPos is a world position; after placing the marker there, only
			// its local z is forced to -50.
			m_obj_TargetFocus.transform.position = vPos;
			m_obj_TargetFocus.transform.localPosition = new Vector3(m_obj_TargetFocus.transform.localPosition.x, m_obj_TargetFocus.transform.localPosition.y, -50f);
		}
	}

	/// <summary>
	/// Called 0.8 s after the explain object appears; reloads the row and opens the click gate.
	/// </summary>
	private void AppearAniend()
	{
		TutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
		m_bAppearAniEnd = true;
	}

	private void UpdateTutorialColor(float fValue)
	{
		m_panelTutorial.alpha = fValue;
	}

	private void UpdateIngameTutorialText()
	{
		string strTutorialText = string.Empty;
		TutoData = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
		strTutorialText = TutoData.m_ment;
		SetTutorialText(strTutorialText);
	}

	private void AllBalloonOff()
	{
		m_objTalkBallon.SetActive(value: false);
		m_objTalkBallon_1.SetActive(value: false);
		m_objTalkBallon_2.SetActive(value: false);
		m_objMiniBallon.SetActive(value: false);
		m_objTitleBalloonNew.SetActive(value: false);
	}

	/// <summary>
	/// Touch-prompt texts are shown for every tutorial index except 1.
	/// </summary>
	private bool IsTouchText()
	{
		bool flag = true;
		switch (MBGamePlayManager.Instance().m_nTutoIdx)
		{
		case 1:
			flag = false;
			break;
		}
		return flag;
	}

	/// <summary>
	/// Index TUTOLANDMARKCARDINFO gets a fixed layout in m_objTalkBallon_2. Every other index
	/// writes to the label for its ment target, sets the touch texts, restarts the touch coroutine
	/// and then lays out the balloon. TutoData must already be loaded.
	/// </summary>
	private void SetTutorialText(string strTutorialText)
	{
		if (MBGamePlayManager.Instance().m_nTutoIdx == TUTOLANDMARKCARDINFO)
		{
			AllBalloonOff();
			m_objTalkBallon_2.SetActive(value: true);
			m_objTalkBallon_2.transform.Find("text3").GetComponent<UILabel>().text = strTutorialText;
			m_objTalkBallon_2.GetComponent<UIWidget>().ResetAnchors();
			m_objTalkBallon_2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
			m_objTalkBallon_2.transform.localPosition = new Vector3(8f, -354f);
			m_objTalkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -641, -75, 656, -634);
			// StopCoroutine with a string stops only coroutines started with the same string,
			// which is why the coroutine is started by name below.
			if (m_bActiveTouchTextCoroutine)
			{
				StopCoroutine("co_ActiveTouchText");
			}
			m_bActiveTouchTextCoroutine = false;
			if (null != m_lbTouch)
			{
				m_lbTouch.gameObject.SetActive(value: false);
			}
			if (null != m_goTouch)
			{
				m_goTouch.SetActive(value: false);
			}
			// Starting a coroutine needs this GameObject to be active, which ShowEventTutorialText
			// ensures before calling here.
			StartCoroutine("co_ActiveTouchText");
		}
		else
		{
			if (isBalloonTaleDown())
			{
				m_label_TutoText.text = strTutorialText;
			}
			else if (TutoData.m_nMentTarget == 3)
			{
				m_label_TutoText3.text = strTutorialText;
			}
			else
			{
				m_label_TutoText2.text = strTutorialText;
			}
			if (IsTouchText())
			{
				for (int i = 0; i < m_objTouchBalloonText.Count; i++)
				{
					m_objTouchBalloonText[i].SetActive(value: true);
				}
			}
			else
			{
				for (int j = 0; j < m_objTouchBalloonText.Count; j++)
				{
					m_objTouchBalloonText[j].SetActive(value: false);
				}
			}
			if (m_bActiveTouchTextCoroutine)
			{
				StopCoroutine("co_ActiveTouchText");
			}
			m_bActiveTouchTextCoroutine = false;
			if (null != m_lbTouch)
			{
				m_lbTouch.gameObject.SetActive(value: false);
			}
			if (null != m_goTouch)
			{
				m_goTouch.SetActive(value: false);
			}
			StartCoroutine("co_ActiveTouchText");
			SetBulloonPosAndTale();
		}
	}

	/// <summary>
	/// Keeps the touch label and icon hidden for 0.1 s after a text change and then shows them; the
	/// flag is true only during that wait.
	/// </summary>
	private IEnumerator co_ActiveTouchText()
	{
		m_bActiveTouchTextCoroutine = true;
		yield return new WaitForSeconds(0.1f);
		if (null != m_lbTouch)
		{
			m_lbTouch.gameObject.SetActive(value: true);
		}
		if (null != m_goTouch)
		{
			m_goTouch.SetActive(value: true);
		}
		m_bActiveTouchTextCoroutine = false;
	}

	/// <summary>
	/// Restarts the touch timer and hides the touch texts until Update shows them 0.5 s later. It
	/// then lays out both balloons for the row index, and finally picks balloon and tail sprites
	/// from m_nMentTarget.
	/// </summary>
	private void SetBulloonPosAndTale()
	{
		_SetMainPanelDepth(1000);
		InitTouchDelayTime();
		TouchTextVisible(bVisible: false);
		// Clears old anchors first so an index without a case below is positioned only by m_vPos.
		m_obj_Balloon.GetComponent<UIWidget>().ResetAnchors();
		m_obj_Balloon2.GetComponent<UIWidget>().ResetAnchors();
		// The normal and force-buy tables hold the same cases; in force-buy mode, index 16 uses
		// different anchors, 42 also plays a sound, and 15 gets sort order 1.
		if (!MBGlobal.Instance().IsForceBuyTuto)
		{
			switch (TutoData.m_nIdx)
			{
			case 2:
			{
				UIWidget component9 = m_obj_Balloon.GetComponent<UIWidget>();
				// The chained assignments set the pivot, and then the local position, on both
				// balloons at once; SetAnchor takes left, bottom, right and top offsets relative
				// to this object.
				component9.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft);
				Transform transform16 = m_obj_Balloon.transform;
				Vector3 localPosition16 = m_obj_Balloon2.transform.localPosition = new Vector3(-620f, 268f);
				transform16.localPosition = localPosition16;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 340, 0, -540, -273);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 277, 0, -540, -218);
				break;
			}
			case 4:
			{
				UIWidget component8 = m_obj_Balloon.GetComponent<UIWidget>();
				component8.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform15 = m_obj_Balloon.transform;
				Vector3 localPosition15 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform15.localPosition = localPosition15;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -294);
				break;
			}
			case 7:
			{
				UIWidget component7 = m_obj_Balloon.GetComponent<UIWidget>();
				component7.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform14 = m_obj_Balloon.transform;
				Vector3 localPosition14 = m_obj_Balloon2.transform.localPosition = new Vector3(-400f, -240f);
				transform14.localPosition = localPosition14;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -640, -240, -160, -240);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -640, -240, -160, -240);
				break;
			}
			case 12:
			{
				UIWidget component6 = m_obj_Balloon.GetComponent<UIWidget>();
				component6.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform13 = m_obj_Balloon.transform;
				Vector3 localPosition13 = m_obj_Balloon2.transform.localPosition = new Vector3(0f, -32f);
				transform13.localPosition = localPosition13;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 229, 0, 0, -567);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 229, 0, 0, -567);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -652);
				break;
			}
			case 14:
			{
				UIWidget component5 = m_obj_Balloon.GetComponent<UIWidget>();
				component5.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform12 = m_obj_Balloon.transform;
				Vector3 localPosition12 = m_obj_Balloon2.transform.localPosition = new Vector3(-88f, -312f);
				transform12.localPosition = localPosition12;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 27, 30, -202, -596);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 27, 30, -202, -596);
				break;
			}
			case 16:
			{
				UIWidget component4 = m_obj_Balloon.GetComponent<UIWidget>();
				component4.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform11 = m_obj_Balloon.transform;
				Vector3 localPosition11 = m_obj_Balloon2.transform.localPosition = new Vector3(-248f, -359f);
				transform11.localPosition = localPosition11;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -133, -586, -362, -132);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -133, -586, -362, -132);
				break;
			}
			case 20:
			{
				UIWidget component3 = m_obj_Balloon.GetComponent<UIWidget>();
				component3.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform10 = m_obj_Balloon.transform;
				Vector3 localPosition10 = m_obj_Balloon2.transform.localPosition = new Vector3(-648f, -279f);
				transform10.localPosition = localPosition10;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -1297, 0, 0, -559);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -1297, 0, 0, -559);
				break;
			}
			case 22:
			{
				UIWidget component2 = m_obj_Balloon.GetComponent<UIWidget>();
				component2.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform9 = m_obj_Balloon.transform;
				Vector3 localPosition9 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform9.localPosition = localPosition9;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -456);
				break;
			}
			case 24:
			{
				UIWidget component = m_obj_Balloon.GetComponent<UIWidget>();
				component.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform8 = m_obj_Balloon.transform;
				Vector3 localPosition8 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform8.localPosition = localPosition8;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -471);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -471);
				break;
			}
			case 30:
			{
				UIWidget component14 = m_obj_Balloon.GetComponent<UIWidget>();
				component14.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform21 = m_obj_Balloon.transform;
				Vector3 localPosition21 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform21.localPosition = localPosition21;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				break;
			}
			case 34:
			{
				UIWidget component19 = m_obj_Balloon.GetComponent<UIWidget>();
				component19.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform26 = m_obj_Balloon.transform;
				Vector3 localPosition26 = m_obj_Balloon2.transform.localPosition = new Vector3(46f, -169f);
				transform26.localPosition = localPosition26;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -598, 120, 699, -439);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -598, 120, 699, -439);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -456);
				break;
			}
			case 41:
			{
				UIWidget component18 = m_obj_Balloon.GetComponent<UIWidget>();
				component18.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform25 = m_obj_Balloon.transform;
				Vector3 localPosition25 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform25.localPosition = localPosition25;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				break;
			}
			case 42:
			{
				UIWidget component15 = m_obj_Balloon.GetComponent<UIWidget>();
				component15.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform22 = m_obj_Balloon.transform;
				Vector3 localPosition22 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform22.localPosition = localPosition22;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				break;
			}
			// Any index without a case uses the row's m_vPos with a centered pivot and no anchors.
			default:
			{
				Transform transform7 = m_obj_Balloon.transform;
				Vector3 localPosition7 = m_obj_Balloon2.transform.localPosition = TutoData.m_vPos;
				transform7.localPosition = localPosition7;
				m_obj_Balloon.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				break;
			}
			}
		}
		else
		{
			if (TutoData.m_nIdx == 15)
			{
				_SetMainPanelDepth(1000, 1);
			}
			else
			{
				_SetMainPanelDepth(1000);
			}
			switch (TutoData.m_nIdx)
			{
			case 2:
			{
				UIWidget component28 = m_obj_Balloon.GetComponent<UIWidget>();
				component28.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.TopLeft);
				Transform transform34 = m_obj_Balloon.transform;
				Vector3 localPosition34 = m_obj_Balloon2.transform.localPosition = new Vector3(-620f, 268f);
				transform34.localPosition = localPosition34;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 340, 0, -540, -273);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 277, 0, -540, -218);
				break;
			}
			case 4:
			{
				UIWidget component27 = m_obj_Balloon.GetComponent<UIWidget>();
				component27.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform33 = m_obj_Balloon.transform;
				Vector3 localPosition33 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform33.localPosition = localPosition33;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -294);
				break;
			}
			case 7:
			{
				UIWidget component26 = m_obj_Balloon.GetComponent<UIWidget>();
				component26.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform32 = m_obj_Balloon.transform;
				Vector3 localPosition32 = m_obj_Balloon2.transform.localPosition = new Vector3(-400f, -240f);
				transform32.localPosition = localPosition32;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -640, -240, -160, -240);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -640, -240, -160, -240);
				break;
			}
			case 12:
			{
				UIWidget component25 = m_obj_Balloon.GetComponent<UIWidget>();
				component25.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform31 = m_obj_Balloon.transform;
				Vector3 localPosition31 = m_obj_Balloon2.transform.localPosition = new Vector3(0f, -32f);
				transform31.localPosition = localPosition31;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 229, 0, 0, -567);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 229, 0, 0, -567);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -652);
				break;
			}
			case 14:
			{
				UIWidget component24 = m_obj_Balloon.GetComponent<UIWidget>();
				component24.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform30 = m_obj_Balloon.transform;
				Vector3 localPosition30 = m_obj_Balloon2.transform.localPosition = new Vector3(-88f, -312f);
				transform30.localPosition = localPosition30;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, 27, 30, -202, -596);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 27, 30, -202, -596);
				break;
			}
			case 16:
			{
				UIWidget component23 = m_obj_Balloon.GetComponent<UIWidget>();
				component23.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform29 = m_obj_Balloon.transform;
				Vector3 localPosition29 = m_obj_Balloon2.transform.localPosition = new Vector3(-248f, -359f);
				transform29.localPosition = localPosition29;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -363, -501, -515, -132);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -363, -501, -515, -132);
				break;
			}
			case 20:
			{
				UIWidget component22 = m_obj_Balloon.GetComponent<UIWidget>();
				component22.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform28 = m_obj_Balloon.transform;
				Vector3 localPosition28 = m_obj_Balloon2.transform.localPosition = new Vector3(-648f, -279f);
				transform28.localPosition = localPosition28;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -1297, 0, 0, -559);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -1297, 0, 0, -559);
				break;
			}
			case 22:
			{
				UIWidget component21 = m_obj_Balloon.GetComponent<UIWidget>();
				component21.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform27 = m_obj_Balloon.transform;
				Vector3 localPosition27 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform27.localPosition = localPosition27;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -431);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -456);
				break;
			}
			case 24:
			{
				UIWidget component20 = m_obj_Balloon.GetComponent<UIWidget>();
				component20.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform24 = m_obj_Balloon.transform;
				Vector3 localPosition24 = m_obj_Balloon2.transform.localPosition = new Vector3(-68f, -142f);
				transform24.localPosition = localPosition24;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -471);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -716, 137, 581, -471);
				break;
			}
			case 30:
			{
				UIWidget component17 = m_obj_Balloon.GetComponent<UIWidget>();
				component17.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform20 = m_obj_Balloon.transform;
				Vector3 localPosition20 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform20.localPosition = localPosition20;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				break;
			}
			case 34:
			{
				UIWidget component16 = m_obj_Balloon.GetComponent<UIWidget>();
				component16.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform23 = m_obj_Balloon.transform;
				Vector3 localPosition23 = m_obj_Balloon2.transform.localPosition = new Vector3(46f, -169f);
				transform23.localPosition = localPosition23;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -598, 120, 699, -439);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -598, 120, 699, -439);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -456);
				break;
			}
			case 41:
			{
				UIWidget component13 = m_obj_Balloon.GetComponent<UIWidget>();
				component13.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform19 = m_obj_Balloon.transform;
				Vector3 localPosition19 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform19.localPosition = localPosition19;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				break;
			}
			case 42:
			{
				UIWidget component12 = m_obj_Balloon.GetComponent<UIWidget>();
				component12.pivot = (m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center);
				Transform transform18 = m_obj_Balloon.transform;
				Vector3 localPosition18 = m_obj_Balloon2.transform.localPosition = new Vector3(72f, -318f);
				transform18.localPosition = localPosition18;
				m_obj_Balloon.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_obj_Balloon2.GetComponent<UIWidget>().SetAnchor(base.gameObject, -576, -39, 721, -598);
				m_talkBallon_2.GetComponent<UIWidget>().SetAnchor(base.gameObject, 0, 0, 0, -651);
				MBSoundManager.Instance().PlayOneShot("tuto_small_talk");
				break;
			}
			default:
			{
				Transform transform17 = m_obj_Balloon.transform;
				Vector3 localPosition17 = m_obj_Balloon2.transform.localPosition = TutoData.m_vPos;
				transform17.localPosition = localPosition17;
				m_obj_Balloon.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				m_obj_Balloon2.GetComponent<UIWidget>().pivot = UIWidget.Pivot.Center;
				break;
			}
			}
		}
		// Targets 1 and 2 set the balloon background and tail sprite; 2 uses the down tail
		// unflipped and 1 the up tail flipped horizontally. Targets 3 and 4 reset
		// m_sprite_Balloon2 unflipped, and any other value leaves the sprites as they were.
		switch (TutoData.m_nMentTarget)
		{
		case 1:
			m_sprite_Balloon2.spriteName = "img_balloon_BG";
			m_sprite_Balloon_Tail.spriteName = "img_balloon_Up_2";
			m_sprite_Balloon_Tail.flip = UIBasicSprite.Flip.Horizontally;
			break;
		case 2:
			m_sprite_Balloon.spriteName = "img_balloon_BG";
			m_sprite_Balloon_Tail.spriteName = "img_balloon_Down_2";
			m_sprite_Balloon_Tail.flip = UIBasicSprite.Flip.Nothing;
			break;
		case 3:
			m_sprite_Balloon2.spriteName = "img_balloon_BG";
			m_sprite_Balloon2.flip = UIBasicSprite.Flip.Nothing;
			break;
		case 4:
			m_sprite_Balloon2.spriteName = "img_balloon_BG";
			m_sprite_Balloon2.flip = UIBasicSprite.Flip.Nothing;
			break;
		}
	}

	/// <summary>
	/// Ment target 2 is the only one that counts as tail down.
	/// </summary>
	private bool isBalloonTaleDown()
	{
		if (TutoData.m_nMentTarget == 2)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Resolves the text ID through MBText and uses the string path; event tutorials reach their
	/// pages this way.
	/// </summary>
	private void SetTutorialText(MBText.TEXTID textID)
	{
		SetTutorialText(MBText.Get(textID));
	}

	/// <summary>
	/// Loads the EraseNemo prefab under the explain object on first use and keeps it hidden. Each
	/// call appends seven more rectangles to l_foucsData, so a second call duplicates them.
	/// </summary>
	public void SetFocusData()
	{
		if (m_objFocusNemo == null)
		{
			m_objFocusNemo = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "EraseNemo", m_obj_ExplainObject);
		}
		m_objFocusNemo.SetActive(value: false);
		focusData item = new focusData();
		item.width = 350;
		item.height = 50;
		item.vPos = new Vector3(594f, -506.5f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 350;
		item.height = 60;
		item.vPos = new Vector3(594f, -437.4f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 350;
		item.height = 150;
		item.vPos = new Vector3(597f, -473.4f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 200;
		item.height = 197;
		item.vPos = new Vector3(330f, -438.4f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 500;
		item.height = 550;
		item.vPos = new Vector3(761.42f, -224.4f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 250;
		item.height = 320;
		item.vPos = new Vector3(-202.88f, -85f, -1f);
		l_foucsData.Add(item);
		item = new focusData();
		item.width = 130;
		item.height = 59;
		item.vPos = new Vector3(-246f, -194f, -1f);
		l_foucsData.Add(item);
	}

	public void FocusOff()
	{
		if (m_objFocusNemo != null)
		{
			m_objFocusNemo.SetActive(value: false);
		}
	}

	/// <summary>
	/// iTween oncomplete target for SetFocus; snaps the texture to the exact stored size after
	/// rounding during the tween.
	/// </summary>
	public void OnCompleteFocus()
	{
		m_objFocusNemo.transform.GetComponent<UITexture>().width = nOriginXScale;
		m_objFocusNemo.transform.GetComponent<UITexture>().height = nOriginYScale;
	}

	/// <summary>
	/// iTween onupdate target for SetFocus: each value is a factor from 1.3 down to 1 applied to
	/// the stored size, truncated to int.
	/// </summary>
	public void UpdateFocus(float fValue)
	{
		int num = nOriginXScale;
		int num2 = nOriginYScale;
		m_objFocusNemo.transform.GetComponent<UITexture>().width = (int)((float)num * fValue);
		m_objFocusNemo.transform.GetComponent<UITexture>().height = (int)((float)num2 * fValue);
	}

	/// <summary>
	/// Does nothing until SetFocusData has created the texture. A tween runs only when both width
	/// and height differ from the stored size; if either matches, the new size is set directly and
	/// the stored size stays unchanged.
	/// </summary>
	public void SetFocus(Vector3 vPos, Vector2 vScale)
	{
		if (!(m_objFocusNemo == null))
		{
			// Start factor of the pop. For vScale (200,100) the texture starts at 260x130, is
			// 230x115 at factor 1.15, and OnCompleteFocus ends it at 200x100 after 0.3 s.
			float num = 1.3f;
			if (nOriginXScale != vScale.x && nOriginYScale != vScale.y)
			{
				nOriginXScale = (int)vScale.x;
				nOriginYScale = (int)vScale.y;
				float time = 0.3f;
				m_objFocusNemo.transform.GetComponent<UITexture>().width = (int)(vScale.x * num);
				m_objFocusNemo.transform.GetComponent<UITexture>().height = (int)(vScale.y * num);
				iTween.ValueTo(base.gameObject, iTween.Hash("from", num, "to", 1f, "easetype", iTween.EaseType.linear, "onupdate", "UpdateFocus", "time", time, "onupdatetarget", base.gameObject, "oncomplete", "OnCompleteFocus"));
			}
			else
			{
				m_objFocusNemo.transform.GetComponent<UITexture>().width = (int)vScale.x;
				m_objFocusNemo.transform.GetComponent<UITexture>().height = (int)vScale.y;
			}
			Debug.Log1("vPos : " + vPos);
			m_objFocusNemo.transform.localPosition = vPos;
			// Scales the texture uniformly by the root x scale, so both axes follow the horizontal
			// resolution factor.
			m_objFocusNemo.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
		}
	}

	/// <summary>
	/// Ignores a click while the appear delay is running, while any iTween runs on this object, or
	/// before the touch timer allows it. A running event pages forward or finishes; otherwise an
	/// in-game step advances after 0.3 s.
	/// </summary>
	public void OnBalloonClick()
	{
		if (!m_bAppearAniEnd)
		{
			return;
		}
		if (iTween.Count(base.gameObject) != 0 || !m_bTouchPossible)
		{
			return;
		}
		// Stops Update's timer; m_bTouchPossible stays true until the next InitTouchDelayTime.
		m_bBalloonStart = false;
		if (m_emCurEventTuto != EVENT_TUTORIAL_TYPE.NULL)
		{
			m_nEventTutorialTextIndex++;
			// Text IDs for one event must be consecutive in MBText.TEXTID. PARTS has 4 pages:
			// clicks 1 to 3 show start+1 to start+3, and the fourth click ends it.
			if (GetCurEventTutorialCount() > m_nEventTutorialTextIndex)
			{
				SetTutorialText(GetCurEventTutorialTextStartID() + m_nEventTutorialTextIndex);
				ShowExplainOjbect(bShow: true);
				ShowEventFinger();
				return;
			}
			// Marks the event done, sends and saves that, hides the overlay and resumes the land
			// animations paused by ShowEventTutorialText.
			SetCurrentEventEnd(m_emCurEventTuto);
			ShowExplainOjbect(bShow: false);
			MBLandManager.Instance().AllLandSetPlayAnimation(bPlay: true);
			switch (m_emCurEventTuto)
			{
			case EVENT_TUTORIAL_TYPE.GETFIRST:
			{
				for (int i = 0; i < MBGamePlayManager.Instance().m_objGameOrderSelect.listDiceObjData.Length; i++)
				{
					Animation component = MBGamePlayManager.Instance().m_objGameOrderSelect.listDiceObjData[i].m_objChildDiceRotate.GetComponent<Animation>();
					component.Play();
				}
				// GETFIRST restarts the dice spin stopped at its start, removes the dice button
				// effect, restores the button's alpha and rotation, and moves the focus marker
				// onto it.
				MBUtil.DestroyImmediateObject(MBGamePlayManager.Instance().obj_GameDiceButton.m_ObjEffect);
				ShowFocusObject(new Vector2(820f, -300f));
				MBGamePlayManager.Instance().obj_GameDiceButton.UpdageObjectAlpha(1f);
				MBGamePlayManager.Instance().obj_GameDiceButton.InitRotationRoot();
				break;
			}
			case EVENT_TUTORIAL_TYPE.MULTI_CHANCE:
			{
				for (int j = 0; j < m_listFocusErase.Count; j++)
				{
					MBUtil.DestroyImmediateObject(m_listFocusErase[j].gameObject);
				}
				m_listFocusErase.Clear();
				break;
			}
			}
			// The event is cleared before the callback runs, so the callback sees no running event
			// tutorial.
			m_emCurEventTuto = EVENT_TUTORIAL_TYPE.NULL;
			if (m_EventEndAction != null)
			{
				m_EventEndAction();
			}
			m_EventEndAction = null;
			return;
		}
		if (!MBTutorialManager.Instance().IsIngameTutorial)
		{
			return;
		}
		if (!bClickAction)
		{
			bClickAction = true;
			MBGlobal.Instance().DelayFunc(0.3f, delegate
			{
				MBGamePlayManager.Instance().SetNextTutorialIndex();
				bClickAction = false;
			});
		}
	}

	/// <summary>
	/// Sets the flag in memory, reports it over TCP and rewrites the whole save file.
	/// </summary>
	private void SetCurrentEventEnd(EVENT_TUTORIAL_TYPE emType)
	{
		m_bEventTutorialEnd[(int)emType] = true;
		MBNetworkTCP.SendIngameEventTutorialState(emType);
		SaveEventTutorialData();
	}

	public bool CheckEventTutorial(EVENT_TUTORIAL_TYPE emType)
	{
		return false;
	}

	/// <summary>
	/// START and GETFIRST never open; they run EndAction at once and return false. When
	/// CheckEventTutorial returns false, EndAction runs only if bFalseRunFunc is true, and the
	/// method returns false. Otherwise it pauses land animations, opens the first page and returns
	/// true.
	/// </summary>
	public bool ShowEventTutorialText(EVENT_TUTORIAL_TYPE emType, Action EndAction = null, bool bFalseRunFunc = true)
	{
		if (emType == EVENT_TUTORIAL_TYPE.START || emType == EVENT_TUTORIAL_TYPE.GETFIRST)
		{
			if (EndAction != null)
			{
				EndAction();
			}
			return false;
		}
		if (!CheckEventTutorial(emType))
		{
			if (EndAction != null && bFalseRunFunc)
			{
				EndAction();
			}
			return false;
		}
		MBSoundManager.Instance().PlayOneShot("point_tutorial");
		MBLandManager.Instance().AllLandSetPlayAnimation(bPlay: false);
		m_emCurEventTuto = emType;
		m_nEventTutorialTextIndex = 0;
		m_EventEndAction = EndAction;
		// Activated before SetTutorialText because that starts a coroutine, which an inactive
		// GameObject cannot run.
		base.gameObject.SetActive(value: true);
		SetTutorialText(GetCurEventTutorialTextStartID());
		ShowExplainOjbect(bShow: true);
		if (emType == EVENT_TUTORIAL_TYPE.GETFIRST || emType == EVENT_TUTORIAL_TYPE.MULTI_CHANCE)
		{
			ShowBackGround(bShow: true);
			if (emType == EVENT_TUTORIAL_TYPE.MULTI_CHANCE)
			{
				// MULTI_CHANCE darkens the background to 0.7 alpha so its focusErase highlights
				// stand out.
				MBWidgetUtil.SetColor(m_obj_BlackBackground, new Color(0f, 0f, 0f, 0.7f));
			}
		}
		if (emType == EVENT_TUTORIAL_TYPE.GETFIRST)
		{
			// GETFIRST stops the order-select dice spin; OnBalloonClick plays it again when the
			// event ends.
			for (int i = 0; i < MBGamePlayManager.Instance().m_objGameOrderSelect.listDiceObjData.Length; i++)
			{
				Animation component = MBGamePlayManager.Instance().m_objGameOrderSelect.listDiceObjData[i].m_objChildDiceRotate.GetComponent<Animation>();
				component.Stop();
			}
		}
		if (emType == EVENT_TUTORIAL_TYPE.FRIEND_CARD)
		{
			MBDeckRouletteCard friendDeckCard = MBGamePlayManager.Instance().GetFriendDeckCard();
			if (friendDeckCard != null)
			{
				friendDeckCard.StartFriendObjectScaling();
			}
		}
		// Invoked by name after 0.6 s, so renaming ShowEventFinger breaks this call silently.
		Invoke("ShowEventFinger", 0.6f);
		return true;
	}

	/// <summary>
	/// Returns early once the explain object is hidden, so a delayed Invoke after closing does
	/// nothing. Otherwise it resets the marker scale, then places and sizes it per event type.
	/// </summary>
	private void ShowEventFinger()
	{
		if (!m_obj_ExplainObject.activeSelf)
		{
			return;
		}
		m_obj_TargetFocus.transform.localScale = Vector3.one;
		switch (m_emCurEventTuto)
		{
		case EVENT_TUTORIAL_TYPE.BUILDING_SKILL:
			ShowFocusObject(new Vector2(640f, -245f));
			m_obj_TargetFocus.transform.localScale = new Vector3(1.8f, 0.7f, 1f);
			break;
		case EVENT_TUTORIAL_TYPE.FESTIVAL:
		{
			MBLand mBLand3 = MBGamePlayManager.Instance().l_LandOpened[MBGamePlayManager.Instance().n_ShowOpenLandNumber];
			// Projects the land through the board camera to screen space, then back into the
			// tutorial camera's world, so the marker lines up with the land on screen.
			Vector3 position3 = MBGamePlayManager.Instance().GetObjCameraGame().m_BoardOverCameara.WorldToScreenPoint(mBLand3.transform.position);
			Vector3 vector3 = MBGamePlayManager.Instance().GetObjCameraGame().m_TutorialCameara.ScreenToWorldPoint(position3);
			ShowFocusObject(new Vector2(vector3.x, vector3.y), bLocal: false);
			break;
		}
		case EVENT_TUTORIAL_TYPE.COMBO:
		case EVENT_TUTORIAL_TYPE.MAGICKEY:
		{
			MBLand currentLand = MBGamePlayManager.Instance().GetCurrentChessMan().GetCurrentLand();
			Vector3 position = MBGamePlayManager.Instance().GetObjCameraGame().m_BoardOverCameara.WorldToScreenPoint(currentLand.transform.position);
			Vector3 vector = MBGamePlayManager.Instance().GetObjCameraGame().m_TutorialCameara.ScreenToWorldPoint(position);
			int landId = 0;
			currentLand = MBLandManager.Instance().GetLandById(landId);
			position = MBGamePlayManager.Instance().GetObjCameraGame().m_BoardOverCameara.WorldToScreenPoint(currentLand.transform.position);
			Vector3 vector2 = MBGamePlayManager.Instance().GetObjCameraGame().m_TutorialCameara.ScreenToWorldPoint(position);
			Vector2 vPos = default(Vector2);
			// The focus goes to the midpoint between the current land and land id 0 in tutorial
			// space; with lands at (2,4) and (6,0) it lands on (4,2).
			vPos.x = vector.x + (vector2.x - vector.x) * 0.5f;
			vPos.y = vector.y + (vector2.y - vector.y) * 0.5f;
			ShowFocusObject(vPos, bLocal: false);
			if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.COMBO)
			{
				m_obj_TargetFocus.transform.localScale = new Vector3(1.3f, 0.8f, 1f);
			}
			break;
		}
		case EVENT_TUTORIAL_TYPE.SELL:
			ShowFocusObject(new Vector2(192f, -118f));
			m_obj_TargetFocus.transform.localScale = new Vector3(1f, 0.5f, 1f);
			break;
		case EVENT_TUTORIAL_TYPE.LOAN:
			ShowFocusObject(new Vector2(-82f, -118f));
			m_obj_TargetFocus.transform.localScale = new Vector3(0.6f, 0.3f, 1f);
			break;
		case EVENT_TUTORIAL_TYPE.PRICERISE:
			ShowFocusObject(new Vector2(0f, 430f));
			break;
		case EVENT_TUTORIAL_TYPE.WORLDTOUR:
			ShowFocusObject(new Vector2(830f, 60f));
			break;
		case EVENT_TUTORIAL_TYPE.START:
			ShowFocusObject(new Vector2(0f, -330f));
			break;
		case EVENT_TUTORIAL_TYPE.MULTI_CHANCE:
		{
			// Spawns five focusErase highlights, each scaled by the root x scale and tracked for
			// removal when the event ends; another call adds five more.
			GameObject gameObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusErase", m_obj_ExplainObject);
			gameObject.transform.localPosition = MBUtil.GetResolutionVector3(new Vector3(737f, -181f, -20f));
			gameObject.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
			m_listFocusErase.Add(gameObject);
			gameObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusErase", m_obj_ExplainObject);
			gameObject.transform.localPosition = MBUtil.GetResolutionVector3(new Vector3(438f, -135f, -20f));
			gameObject.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
			m_listFocusErase.Add(gameObject);
			gameObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusErase", m_obj_ExplainObject);
			gameObject.transform.localPosition = MBUtil.GetResolutionVector3(new Vector3(123f, -96f, -20f));
			gameObject.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
			m_listFocusErase.Add(gameObject);
			gameObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusErase", m_obj_ExplainObject);
			gameObject.transform.localPosition = MBUtil.GetResolutionVector3(new Vector3(-179f, -102f, -20f));
			gameObject.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
			m_listFocusErase.Add(gameObject);
			gameObject = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "focusErase", m_obj_ExplainObject);
			gameObject.transform.localPosition = MBUtil.GetResolutionVector3(new Vector3(-471f, -152f, -20f));
			gameObject.transform.localScale = Vector3.one * MBGlobal.Instance().v_MainRootScale.x;
			m_listFocusErase.Add(gameObject);
			break;
		}
		}
	}

	/// <summary>
	/// First page's text ID for the running event; OnBalloonClick adds the page index to it. NULL
	/// and any unlisted type fall back to the GETFIRST text.
	/// </summary>
	public MBText.TEXTID GetCurEventTutorialTextStartID()
	{
		switch (m_emCurEventTuto)
		{
		case EVENT_TUTORIAL_TYPE.GETFIRST:
			return MBText.TEXTID.tutorial_practice_getfirst;
		case EVENT_TUTORIAL_TYPE.FESTIVAL:
			return MBText.TEXTID.tutorial_practice_festival;
		case EVENT_TUTORIAL_TYPE.TAKEOVER:
			return MBText.TEXTID.tutorial_practice_takeover;
		case EVENT_TUTORIAL_TYPE.COMBO:
			return MBText.TEXTID.tutorial_practice_combo;
		case EVENT_TUTORIAL_TYPE.LEVELUP:
			return MBText.TEXTID.tutorial_practice_levelup;
		case EVENT_TUTORIAL_TYPE.TIME_OUT:
			return MBText.TEXTID.tutorial_practice_timeout;
		case EVENT_TUTORIAL_TYPE.CHANCE:
			return MBText.TEXTID.tutorial_practice_chance_0;
		case EVENT_TUTORIAL_TYPE.PARTS:
			return MBText.TEXTID.tutorial_practice_parts_0;
		case EVENT_TUTORIAL_TYPE.MAGICKEY:
			return MBText.TEXTID.tutorial_practice_magickey;
		case EVENT_TUTORIAL_TYPE.FRIEND_CARD:
			return MBText.TEXTID.tutorial_normalgame_friendsbuilding;
		case EVENT_TUTORIAL_TYPE.BUILDING_SKILL:
			return MBText.TEXTID.tutorial_normalgame_buildingskill_0;
		case EVENT_TUTORIAL_TYPE.DICE_SKILL:
			return MBText.TEXTID.tutorial_normalgame_chadiceskill;
		case EVENT_TUTORIAL_TYPE.WARNING:
			return MBText.TEXTID.tutorial_normalgame_danger;
		case EVENT_TUTORIAL_TYPE.SELL:
			return MBText.TEXTID.tutorial_normalgame_sell;
		case EVENT_TUTORIAL_TYPE.LOAN:
			return MBText.TEXTID.tutorial_normalgame_loan;
		case EVENT_TUTORIAL_TYPE.PRICERISE:
			return MBText.TEXTID.tutorial_normalgame_pricerise;
		case EVENT_TUTORIAL_TYPE.ISLAND:
			return MBText.TEXTID.tutorial_normalgame_island;
		case EVENT_TUTORIAL_TYPE.WORLDTOUR:
			return MBText.TEXTID.tutorial_normalgame_worldtour;
		case EVENT_TUTORIAL_TYPE.START:
			return MBText.TEXTID.tutorial_normalgame_start;
		case EVENT_TUTORIAL_TYPE.GETREWARD1:
			return MBText.TEXTID.tutorial_normalgame_getprize_1;
		case EVENT_TUTORIAL_TYPE.GETREWARD2:
			return MBText.TEXTID.tutorial_normalgame_getprize_2;
		case EVENT_TUTORIAL_TYPE.MULTI_CHANCE:
			return MBText.TEXTID.tutorial_practice_chancebuildings;
		case EVENT_TUTORIAL_TYPE.DICE_CONTROL:
			return MBText.TEXTID.tutorial_normalgame_dicecontrol;
		case EVENT_TUTORIAL_TYPE.CHARACTER_BONUS:
			return MBText.TEXTID.tutorial_normalgame_characterbonus;
		default:
			return MBText.TEXTID.tutorial_practice_getfirst;
		}
	}

	/// <summary>
	/// Number of text pages per event: CHANCE and BUILDING_SKILL have 2, PARTS has 4, and all
	/// others have 1.
	/// </summary>
	public int GetCurEventTutorialCount()
	{
		switch (m_emCurEventTuto)
		{
		case EVENT_TUTORIAL_TYPE.CHANCE:
			return 2;
		case EVENT_TUTORIAL_TYPE.PARTS:
			return 4;
		case EVENT_TUTORIAL_TYPE.BUILDING_SKILL:
			return 2;
		default:
			return 1;
		}
	}

	public bool CheckEventTutorialType(EVENT_TUTORIAL_TYPE emType)
	{
		return m_emCurEventTuto == emType;
	}

	/// <summary>
	/// Does nothing without a running event. Otherwise it opens the appear gate and acts as a
	/// click, which still needs the touch timer to have elapsed and no iTween to be running.
	/// </summary>
	private void EndClock()
	{
		if (m_emCurEventTuto == EVENT_TUTORIAL_TYPE.NULL)
		{
			return;
		}
		m_bAppearAniEnd = true;
		OnBalloonClick();
	}

	public void TouchTextVisible(bool bVisible)
	{
		for (int i = 0; i < m_listTouchText.Count; i++)
		{
			m_listTouchText[i].SetActive(bVisible);
		}
	}

	public void InitTouchDelayTime()
	{
		m_bBalloonStart = true;
		m_fProcessTime = 0f;
		m_bTouchPossible = false;
		bUseTouchText = false;
	}

	/// <summary>
	/// Counts time only after InitTouchDelayTime. At 0.016 s per frame, the 32nd frame reaches
	/// 0.512 s, which passes 0.5 and enables touch; the touch texts are then shown once.
	/// </summary>
	private void Update()
	{
		if (m_bBalloonStart)
		{
			m_fProcessTime += Time.deltaTime;
			if (m_fProcessTime > m_fTouchDelayTime)
			{
				m_bTouchPossible = true;
				if (!bUseTouchText)
				{
					bUseTouchText = true;
					TouchTextVisible(bVisible: true);
				}
			}
		}
	}

	public void GetTutorialRewardCard()
	{
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncInGameTutorialReward());
	}

	/// <summary>
	/// Rebuilds the reward card display. It clears old cards, labels the nation from the current
	/// land, builds three card holders with hidden half-scale copies under "Main", pops the panel
	/// in, and advances the tutorial after 0.4 s.
	/// </summary>
	public void ShowBuildingCard()
	{
		for (int i = 0; i < m_listMyBuildingCard.Count; i++)
		{
			MBUtil.DestroyImmediateObject(m_listMyBuildingCard[i].gameObject);
			MBUtil.DestroyImmediateObject(m_listMyBuildingCard2[i]);
		}
		m_listMyBuildingCard.Clear();
		m_listMyBuildingCard2.Clear();
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		m_obj_CardBuilding.transform.localScale = Vector3.one;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		UISprite component = m_obj_CardBuilding.transform.Find("Main").Find("NationImage").GetComponent<UISprite>();
		MBLand currentLand = MBGamePlayManager.Instance().GetCurrentChessMan().GetCurrentLand();
		component.spriteName = currentLand.obj_LandData.m_objNation.GetSpriteName();
		component.transform.GetChild(0).GetComponent<UILabel>().text = currentLand.obj_LandData.m_objNation.m_strName;
		int num = 0;
		int num2 = 0;
		List<MBInfoCard> list = new List<MBInfoCard>();
		// The card list is built from the tutorial card at key 0 of m_dicTutorialCard.
		list.Add(MBTutorialManager.Instance().m_dicTutorialCard[num2]);
		int count = list.FindAll(MBUtil.IsBonusANDSuperCard).Count;
		MBInfoCard card = null;
		for (int j = 0; j < 3; j++)
		{
			GameObject gameObject2 = new GameObject("MyCard_" + j);
			GameObject gameObject3 = m_obj_CardBuilding.transform.Find("CardFrameList").Find("CardFrame_Large_" + (j + 1)).gameObject;
			gameObject3.transform.localRotation = Quaternion.identity;
			gameObject3.transform.localScale = Vector3.one;
			// Frames sit 575 apart: x is -95, 480 and 1055 for j = 0, 1 and 2.
			gameObject3.transform.localPosition = new Vector3((float)(-95 + j * 575), 0f, 0f);
			gameObject2.transform.parent = gameObject3.transform;
			gameObject2.transform.localPosition = Vector3.zero;
			gameObject2.layer = m_obj_CardBuilding.layer;
			MBDeckRouletteCard mBDeckRouletteCard = gameObject2.gameObject.AddComponent<MBDeckRouletteCard>();
			mBDeckRouletteCard.LoadDeckObject(bSetDepth: false);
			mBDeckRouletteCard.FrontPanel.depth = 45;
			num = 0;
			for (int k = 0; k < list.Count; k++)
			{
				if (list[k].m_blnChanceCard == 0)
				{
					if (num == j)
					{
						card = list[k];
						break;
					}
					num++;
				}
			}
			mBDeckRouletteCard.SetHandCard(card, j, count, bBackCardSizeUp: true);
			mBDeckRouletteCard.m_bFrontFlip = false;
			mBDeckRouletteCard.UpdateCardFlipRotate(0f);
			mBDeckRouletteCard.transform.localScale = Vector3.one;
			m_listMyBuildingCard.Add(mBDeckRouletteCard);
			// The copy keeps the holder's world position under "Main" at half scale; its
			// MBDeckRouletteCard is removed, and ShowMyBuildingObject shows the copy later.
			GameObject gameObject4 = UnityEngine.Object.Instantiate(gameObject2);
			gameObject4.transform.parent = gameObject.transform;
			gameObject4.transform.position = gameObject2.transform.position;
			gameObject4.transform.localScale = Vector3.one * 0.5f;
			MBDeckRouletteCard component2 = gameObject4.gameObject.GetComponent<MBDeckRouletteCard>();
			UnityEngine.Object.Destroy(component2);
			mBDeckRouletteCard.FrontPanel.depth = 50;
			gameObject4.SetActive(value: false);
			m_listMyBuildingCard2.Add(gameObject4);
		}
		Vector3 localScale = Vector3.one;
		Vector3 value = new Vector3(localScale.x * 1.2f, localScale.y * 1.2f, localScale.z * 1.2f);
		m_obj_CardBuilding.SetActive(value: true);
		m_obj_CardBuilding.transform.localScale = Vector3.zero;
		m_obj_CardBuilding.transform.localScale = Vector3.one;
		// Two-stage pop: the panel scales to 1.2 over 0.25 s, then back to 1 over 0.125 s starting
		// at 0.25 s.
		iTween.ScaleTo(m_obj_CardBuilding, iTween.Hash("scale", value, "easetype", iTween.EaseType.easeInOutSine, "time", 0.25f, "islocal", true));
		iTween.ScaleTo(m_obj_CardBuilding, iTween.Hash("scale", localScale, "easetype", iTween.EaseType.easeInOutSine, "time", 0.125f, "islocal", true, "delay", 0.25f));
		UpdateMyBuildingAlpha(1f);
		UpdateMyBuildingCardBackAlpha(0.5f);
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0.5f, "to", 0.01f, "easetype", iTween.EaseType.easeOutQuint, "time", 0.5f, "delay", 1f, "onupdate", "UpdateMyBuildingCardBackAlpha"));
		MBGlobal.Instance().DelayFunc(0.4f, delegate
		{
			MBGamePlayManager.Instance().SetNextTutorialIndex();
		});
	}

	private void UpdateMyBuildingCardBackAlpha(float fValue)
	{
		MBWidgetUtil.SetAlpha(m_obj_BlackBackground, 0.01f);
	}

	/// <summary>
	/// Timeline with the field values: start = 0.2 + 0.15 + 0.15 + 0.2 = 0.7 s and end = 0.7 + 0.4
	/// + 0.5 = 1.6 s. Cards flip 0 to 180 over 0.3 s, grow to 1.15 at 0.2 s, settle at 0.35 s, then
	/// at 0.7 s grow to 1.55 while their frames drop 2000 units. "Main" shrinks away, and the
	/// roulette action is queued at 1.6 s.
	/// </summary>
	public void HideMyBuildingCardAndShowRoulette()
	{
		float num = FLIP_TIME + ATTENTION_TIME + ATTENTION_TIME + 0.2f;
		float time = num + SELECT_CARD_SHOW_MOVE + 0.5f;
		for (int i = 0; i < m_listMyBuildingCard.Count; i++)
		{
			Vector3 value = new Vector3(m_listMyBuildingCard[i].transform.parent.gameObject.transform.localPosition.x, m_listMyBuildingCard[i].transform.parent.gameObject.transform.localPosition.y - 2000f, m_listMyBuildingCard[i].transform.parent.gameObject.transform.localPosition.z);
			iTween.ValueTo(m_listMyBuildingCard[i].gameObject, iTween.Hash("from", 0f, "to", 180f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.3f, "onupdate", "UpdateCardFlipRotate"));
			iTween.ScaleTo(m_listMyBuildingCard[i].gameObject, iTween.Hash("scale", Vector3.one * 1.15f, "easetype", iTween.EaseType.easeInOutQuad, "delay", FLIP_TIME, "time", ATTENTION_TIME));
			iTween.ScaleTo(m_listMyBuildingCard[i].gameObject, iTween.Hash("scale", Vector3.one, "easetype", iTween.EaseType.easeInOutQuad, "delay", FLIP_TIME + ATTENTION_TIME, "time", ATTENTION_TIME));
			iTween.ScaleTo(m_listMyBuildingCard[i].gameObject, iTween.Hash("scale", Vector3.one * 1.55f, "easetype", iTween.EaseType.easeInCubic, "delay", num, "time", SELECT_CARD_SHOW_MOVE));
			iTween.MoveTo(m_listMyBuildingCard[i].transform.parent.gameObject, iTween.Hash("position", value, "easetype", iTween.EaseType.linear, "delay", num, "time", SELECT_CARD_SHOW_MOVE, "islocal", true));
		}
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.linear, "delay", num, "time", SELECT_CARD_SHOW_MOVE));
		MBGlobal.Instance().DelayFunc(time, delegate
		{
			MBGamePlayManager.Instance().AddGameTutorialAction(MB_GAME_ACTION.BUILDING_ROULETTE_SELECTING);
		});
	}

	public void VisibleMainObj(bool setVisible = false)
	{
		m_obj_CardBuilding.SetActive(setVisible);
	}

	/// <summary>
	/// iTween onupdate target from HideMainObject; sets the alpha of "Main" and its widgets.
	/// </summary>
	private void UpdateMyBuildingAlpha(float fValue)
	{
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		MBWidgetUtil.SetAlpha(gameObject, fValue);
	}

	/// <summary>
	/// Lays the copies out at x -275, 0 and 275, y -70, then pops "Main" in at y 100: to 0.9 at 1.6
	/// s and 0.7 at 1.7 s.
	/// </summary>
	public void ShowMyBuildingObject()
	{
		for (int i = 0; i < m_listMyBuildingCard2.Count; i++)
		{
			m_listMyBuildingCard2[i].transform.localPosition = new Vector3((float)(-275 + i * 275), -70f, 0f);
			m_listMyBuildingCard2[i].SetActive(value: true);
		}
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		gameObject.transform.localPosition = new Vector3(0f, 100f, 0f);
		gameObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.9f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.1f, "islocal", true, "delay", 1.6f));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.7f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.1f, "islocal", true, "delay", 1.7f));
	}

	public void MoveMainObject()
	{
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		// The target position is multiplied by the root scale so it matches the current
		// resolution.
		iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(-600f * MBGlobal.Instance().v_MainRootScale.x, 250f * MBGlobal.Instance().v_MainRootScale.y, 0f), "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f, "islocal", true));
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.one * 0.7f, "easetype", iTween.EaseType.easeInOutSine, "time", 0.5f, "islocal", true));
	}

	public void HideMainObject()
	{
		GameObject gameObject = m_obj_CardBuilding.transform.Find("Main").gameObject;
		// The scale-out and alpha fade both wait MBConst.CARD_SHOW plus 0.1 s, then run for 0.1 s.
		iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "easetype", iTween.EaseType.easeInOutSine, "delay", MBConst.CARD_SHOW + 0.1f, "time", 0.1f, "islocal", true));
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 1f, "to", 0f, "delay", MBConst.CARD_SHOW + 0.1f, "time", 0.1f, "onupdate", "UpdateMyBuildingAlpha"));
	}

	public void ShowTitleBalloon(string strTitle)
	{
		StartCoroutine(co_ShowTitleBalloon(strTitle));
	}

	/// <summary>
	/// Closes the explain and mini balloons, waits 1 s, shows the title for 3 s, then hides it and
	/// advances the tutorial index even if the title object is missing.
	/// </summary>
	private IEnumerator co_ShowTitleBalloon(string strTitle)
	{
		ShowExplainOjbect(bShow: false);
		OffMiniBalloon();
		yield return new WaitForSeconds(1f);
		if (null != m_objTitleBalloon)
		{
			m_objTitleBalloon.SetActive(value: true);
			m_lbTitleBalloon.text = strTitle;
			PlayBalloonAnimation("Title_balloon");
		}
		yield return new WaitForSeconds(3f);
		if (null != m_objTitleBalloon)
		{
			m_objTitleBalloon.SetActive(value: false);
		}
		MBGamePlayManager.Instance().SetNextTutorialIndex();
	}
}
