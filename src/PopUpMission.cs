/*
 * Runs the missions popup: the daily mission, weekly mission and achievement tabs share one
 * optimized grid, and page 3 opens a separate daily bonus popup instead. SetData stores the start
 * page and flags, and Start wires the badge counters, picks a page from them and calls SetTab.
 * SetTab first lets syncMissionProcess fetch that tab's list from the server, at most once until
 * the MBUserInfo flags are cleared. It then rebuilds the ordered list that the grid reads through
 * its element-update callback. Reward claims go through network requests that either let the row
 * advance or reload the tab, and Update reloads the lists when the local day changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

public class PopUpMission : MBPopupLayer
{
	/// <summary>
	/// Resource path the UI state manager uses to load this popup; it is built from the in-game
	/// bundle path constant.
	/// </summary>
	public static string StateName = MBResConst.BUNDLE_INGAME_CONST_PATH + "PopupMission_170706";

	/// <summary>
	/// Badge labels, by index: 0 is daily, 1 is weekly and 2 is achievements. This is the same
	/// order as the page numbers, which is why Start can map the first non-zero badge straight to a
	/// page.
	/// </summary>
	private UILabel[] m_lCounts = new UILabel[3];

	/// <summary>
	/// The int value of EM_CARDFRAME_SMALL is passed to MBGrid.InsertObject as the element type
	/// when card frames are added to collection grids.
	/// </summary>
	public enum ELEMENT_TYPE
	{
		EM_CARDFRAME_SMALL,
		EM_COLLECTION
	}

	private ELEMENT_TYPE m_eElementType;

	/// <summary>
	/// Fixed number of card frame slots built into each collection grid. Cards past this count are
	/// not shown, and unused slots are shrunk to zero scale.
	/// </summary>
	public const int maxCount_collectionSubBuilding=8;

	/// <summary>
	/// Current page: 0 daily, 1 weekly, 2 achievements, 3 daily bonus. SetTab keeps it in step, and
	/// Update reads it after a day change.
	/// </summary>
	private int m_page;
	/// <summary>
	/// When true, Start keeps the page given to SetData instead of jumping to the first tab that
	/// has a badge.
	/// </summary>
	private bool m_isMoveTab;

	/// <summary>
	/// The one grid reused by all three list tabs. Each Set method clears it, rebinds
	/// OnElementUpdate and refills it.
	/// </summary>
	private MBGridOptimized m_gridAchievement;
	private MBUiTab m_tab;
    /// <summary>
    /// Daily bonus popup pushed for page 3. It is held only so it can be closed when another tab is
    /// chosen or this popup closes.
    /// </summary>
    private MBDailyBonusPopup m_DailyBonusTab;
    /// <summary>
    /// Whether the daily bonus popup should play its stamp animation. It is cleared after the first
    /// push so later visits to page 3 do not replay it.
    /// </summary>
    private bool m_isStampAni;


    /// <summary>
    /// Display-ordered copies of MBUserInfo's lists. The grid's element index maps straight into
    /// these, so their order must match the rows that were inserted.
    /// </summary>
    private List<MBInfoDailyMission> m_listDailyMissions = new List<MBInfoDailyMission>();
    private List<MBInfoAchievement> m_listAchievements = new List<MBInfoAchievement>();
	private List<MBInfoWeeklyMission> m_listWeeklyMissions = new List<MBInfoWeeklyMission>();
    /// <summary>
    /// Set by SetData. When true, the daily bonus popup gets the deep-link panel depth and sorting
    /// order instead of the fixed depth 1200.
    /// </summary>
    private bool m_bDeepLink;

    private MBUISelector selectorUI;

    /// <summary>
    /// Completion popup. While it is active, a close request dismisses only it and leaves this
    /// popup open.
    /// </summary>
    public MBBasicBtnPopupWithIcon completPopup;

    /// <summary>
    /// When the popup goes to the background it closes through the same path as a back press.
    /// </summary>
    public override void OnBackground()
    {
        base.OnBackground();
        CloseStart();
    }

    private DateTime m_dtOpenTime;

    /// <summary>
    /// Closing takes two steps when the completion popup is showing: the first call closes only
    /// that inner popup and returns, and a later call closes this popup and any open daily bonus
    /// popup.
    /// </summary>
    public override void CloseStart()
    {
        if (completPopup != null && completPopup.gameObject.activeInHierarchy)
        {
            completPopup.CloseStart();
            return;
        }

        base.CloseStart();
        CloseDailyBonusTab();
    }

    /// <summary>
    /// Guards against calling CloseStart twice on a daily bonus popup that is already closing, and
    /// does nothing when none was pushed.
    /// </summary>
    void CloseDailyBonusTab()
    {
        if (null != m_DailyBonusTab && m_DailyBonusTab.IsCloseStart() == false)
        {
            m_DailyBonusTab.CloseStart();
        }
    }

	/// <summary>
	/// The steps must run in this order: badges are filled before the page is chosen, because the
	/// choice reads their text.
	/// </summary>
	protected override void Start()
	{
		base.Start();

		GameObject objRoot = transform.Find("UIRoot/PopupRoot").gameObject;

		m_gridAchievement = transform.Find("UIRoot/PopupRoot/Scroll/ScrollView/Grid").GetComponent<MBGridOptimized>();
        m_tab = transform.Find("UIRoot/PopupRoot/1 SwitchTab").GetComponent<MBUiTab>();

        // Clearing these flags forces each tab to fetch its list from the server the first time it
        // is shown in this opening of the popup.
        MBUserInfo.Instance.isGetDailyMission = false;
        MBUserInfo.Instance.isGetAchievement = false;
        MBUserInfo.Instance.isGetWeeklyMission = false;

        selectorUI = GetComponent<MBUISelector>();

        m_lCounts[0] = objRoot.transform.Find("1 SwitchTab/iconGrid/dailyBadge").GetComponent<UILabel>();
		m_lCounts[1] = objRoot.transform.Find("1 SwitchTab/iconGrid/weeklyBadge").GetComponent<UILabel>();
        m_lCounts[2] = objRoot.transform.Find("1 SwitchTab/iconGrid/AchieveBadge").GetComponent<UILabel>();
		// Each subscription is paired with a removal in OnDestroy. Each handler is also called
		// once with the current value, so the badge is correct before any change event fires.
		MBUserInfo.Instance.iRewardCountDaily.m_onChangeDelegate += RefreshDailyCount;
        
		RefreshDailyCount(MBUserInfo.Instance.iRewardCountDaily.Val);
		MBUserInfo.Instance.iRewardCountAchievement.m_onChangeDelegate += RefreshAchieveCount;       
		RefreshAchieveCount(MBUserInfo.Instance.iRewardCountAchievement.Val);
		MBUserInfo.Instance.iRewardCountWeeklyMission.m_onChangeDelegate += RefreshWeeklyMissionCount;        
		RefreshWeeklyMissionCount(MBUserInfo.Instance.iRewardCountWeeklyMission.Val);
		MBUserInfo.Instance.iRewardCountCollection.m_onChangeDelegate += RefreshCollection;        
		RefreshCollection(MBUserInfo.Instance.iRewardCountCollection.Val);

		//일일미션에 보상획득 또는 완료한 미션이 없으면 주간미션탭으로.
		//주간미션에 보상획득 또는 완료한 미션이 없으면 업적탭으로.
		if(m_page != 3 && m_isMoveTab == false)
		{
			// The comparison is against the label text, so "99+" also counts as non-zero. For
			// example, daily "0", weekly "5" and achievements "12" gives page 1. When all three
			// are "0", page 0 is used.
			if(m_lCounts[0].text.Equals("0") == false)
			{
				m_page = 0;
			}
			else if(m_lCounts[1].text.Equals("0") == false)
			{
				m_page = 1;
			}
			else if(m_lCounts[2].text.Equals("0") == false)
			{
				m_page = 2;
			}
			else
			{
				m_page = 0;
			}
		}

		// The tab control's highlight is set before SetTab so that the selected button and the
		// loaded content agree.
		m_tab.SetDefualtSelect(m_page);
		SetTab(m_page);

        // The local time at opening is kept so Update can notice when the day changes while the
        // popup is open.
        m_dtOpenTime = MBUtil.ToDateTimeFromNow().ToLocalTime();

        // Opening this popup closes any user-info view: the popup in the wait room scene, or
        // otherwise the lobby rank view's panel if the main menu scene state exists.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
        {
            Scene012WaitRoom waitRoomState = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
            if (null != waitRoomState)
            {
                waitRoomState.CloseUserInfoPopup();
            }
        }
        else
        {
            Scene010MainMenu lobbyState = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
            if (null != lobbyState && null != lobbyState.m_viewRank)
            {
                lobbyState.m_viewRank.CloseUserInfoView();
            }
        }
    }

	/// <summary>
	/// Lets callers switch page from outside. It moves both the tab highlight and the content,
	/// unlike SetTab on its own.
	/// </summary>
	public void SetPage(int page)
	{
		m_page = page;
		m_tab.SetDefualtSelect(page);
		SetTab(page);
	}

	/// <summary>
	/// Meant to be called before Start runs, since Start is what reads m_page and m_isMoveTab to
	/// choose the first page.
	/// </summary>
	public void SetData(bool isStampAni, int page, Action callback, bool isMoveTab, bool bDeepLink)
	{
		CloseCallback = callback;
		// Resets x to 0 and keeps y; z also becomes 0 because the two-argument Vector3 constructor
		// sets it to 0.
		gameObject.transform.localPosition = new Vector3(0, gameObject.transform.localPosition.y);
		UIPanel panel = gameObject.transform.Find("UIRoot").GetComponent<UIPanel>();
		if(panel != null)
		{
			panel.depth = 1001;
		}
		m_isMoveTab = isMoveTab;
		m_page = page;
        m_isStampAni = isStampAni;
        m_bDeepLink = bDeepLink;
    }

	/// <summary>
	/// Clears the fetched flag for the current list tab so the next SetTab requests that list from
	/// the server again. Page 3 has no flag and simply reloads.
	/// </summary>
	public void ReFreshItem()
	{
		switch(m_page)
		{
		case 0:
			MBUserInfo.Instance.isGetDailyMission = false;		
			break;
		case 1:
			MBUserInfo.Instance.isGetWeeklyMission = false;
			break;
		case 2:
			MBUserInfo.Instance.isGetAchievement = false;
			break;
		default:
			break;
		}

		SetTab(m_page);
	}

	/// <summary>
	/// Removes the four handlers that Start added. Without this, MBUserInfo's counters would keep
	/// calling into a destroyed popup.
	/// </summary>
	public void OnDestroy()
	{
		MBUserInfo.Instance.iRewardCountDaily.m_onChangeDelegate -= RefreshDailyCount;

		MBUserInfo.Instance.iRewardCountAchievement.m_onChangeDelegate -= RefreshAchieveCount;

		MBUserInfo.Instance.iRewardCountWeeklyMission.m_onChangeDelegate -= RefreshWeeklyMissionCount;

		MBUserInfo.Instance.iRewardCountCollection.m_onChangeDelegate -= RefreshCollection;
	}

	void OnEnable()
	{
		MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, false);
	}

	void OnDisable()
	{
		MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, false);

		// On hide, the main menu scene, if present, drops its screenshot and turns its lobby back
		// on.
		Scene010MainMenu main = MBUtil.GetScene010MainMenu();
		if(main != null)
		{
			main.DestroyScreenShot();
			main.EnableLobby();
		}
	}

	/// <summary>
	/// Opens the help screen that fits the selected tab. Tabs 0 and 1 share a mission help page,
	/// and tab 2 shows a collection help page.
	/// </summary>
	public void OnClickedQuestion()
	{
		switch(m_tab.SelectIndex)
		{
		case 0:
		case 1:
            MBHelpScreenPopup msp = MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_520_1);
            MBUIBinder binder = msp.GetComponent<MBUIBinder>();
            {
                // Builds sample achievement rows to show the row states. Ids 2 and 3 are at their
                // max count and unrewarded, ids 4 and 5 have small counts, and id 1 is at max and
                // rewarded. A null button callback makes them display only.
                MBInfoAchievement dummy = new MBInfoAchievement(null);
                dummy.m_dataId = 2;
                dummy.m_count = dummy.GetData().m_maxCount;
                dummy.m_isRewarded = false;
                UpdateMissionData(0, 0, binder.GetUI(0), dummy, null);

                MBInfoAchievement dummy2 = new MBInfoAchievement(null);
                dummy2.m_dataId = 3;
                dummy2.m_count = dummy2.GetData().m_maxCount;
                dummy2.m_isRewarded = false;
                UpdateMissionData(0, 0, binder.GetUI(1), dummy2, null);

                MBInfoAchievement dummy3 = new MBInfoAchievement(null);
                dummy3.m_dataId = 4;
                dummy3.m_count = 1;
                dummy3.m_isRewarded = false;
                UpdateMissionData(0, 0, binder.GetUI(2), dummy3, null);

                MBInfoAchievement dummy4 = new MBInfoAchievement(null);
                dummy4.m_dataId = 5;
                dummy4.m_count = 2;
                dummy4.m_isRewarded = false;
                UpdateMissionData(0, 0, binder.GetUI(3), dummy4, null);

                MBInfoAchievement dummy5 = new MBInfoAchievement(null);
                dummy5.m_dataId = 1;
                dummy5.m_count = dummy5.GetData().m_maxCount;
                dummy5.m_isRewarded = true;
                UpdateMissionData(0, 0, binder.GetUI(4), dummy5, null);

                // Inside this case SelectIndex is 0 or 1, so this element is always hidden here.
                binder.GetUI(5).SetActive(m_tab.SelectIndex == 2);

                UILabel label_current_tab_text = binder.GetUI(6).GetComponent<UILabel>();
                UILabel label_get_tab_text = binder.GetUI(7).GetComponent<UILabel>();
                UILabel label_complet_tab_text = binder.GetUI(8).GetComponent<UILabel>();

                // The tab name is put into three help strings. Its default is the achievement
                // text, and the switch may replace it.
                string tabName = MBText.achievement_tab_achievement;
                switch (m_tab.SelectIndex)
                {
                    case 0:
                        tabName = MBText.achievement_tab_daily;
                        break;
                    case 1:
                        tabName = MBText.achievement_tab_achievement;
                        break;
                    case 2:
                        tabName = MBText.achievement_tab_event;
                        break;
                }
                label_current_tab_text.text = string.Format(MBText.helptext_520_1_2, tabName);
                label_get_tab_text.text = string.Format(MBText.helptext_520_1_3, tabName);
                label_complet_tab_text.text = string.Format(MBText.helptext_520_1_4, tabName);
            }
			break;
		case 2:
            MBHelpScreenPopup mmhsp = MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_020_5);
            MBUIBinder binder2 = mmhsp.GetComponent<MBUIBinder>();
            {
                //01번 쪽- 일반 드래곤 컬렉션
                for (int nCount = 0; nCount < 3; nCount++)
                {
                    // Reads the first three entries of listCollections, so at least three
                    // collections must be loaded when tab 2's help is opened.
                    MBInfoCardCollection infoCollection = MBUserInfo.Instance.listCollections[nCount];
                    MBUIBinder binderCollection = binder2.GetUI(nCount).GetComponent<MBUIBinder>();

                    MBGrid cards = binderCollection.GetUI(0).GetComponent<MBGrid>();
                    UILabel collectionName = binderCollection.GetUI(1).GetComponent<UILabel>();

                    collectionName.text = infoCollection.GetData().m_strName;

                    MBCardFrame cardFrameClear = binderCollection.GetUI(2).GetComponent<MBCardFrame>();
                    GameObject objPartsAni = binderCollection.GetUI(3);
                    GameObject objDimeGo = binderCollection.GetUI(4);

                    MBUtil.SetLayerIncludeChild(objDimeGo, 29);

                    cardFrameClear.id = infoCollection.GetData().m_nDataId;
                    MBCard cardReward = MBCard.GetCardById(infoCollection.GetData().m_nRewardAmount);

                    if (cardReward != null)
                    {
                        MBInfoCard infoCard = new MBInfoCard(cardReward.m_nId);
                        cardFrameClear.SetCard(infoCard, false, false, null, true, MB_DECK_SORT_TYPE.NULL, false);
                    }
                    // Collections 1 and 2 get a touchable reward frame. Collection 2 shows the
                    // parts animation, collection 1 shows the dime object, and collection 0 stays
                    // untouchable with both hidden.
                    if (nCount == 1 || nCount == 2)//buildingCollction or dailyCollection
                    {
                        cardFrameClear.SetUnTouchable(false);
                        if (nCount == 2)//buildingCollction
                        {
                            objPartsAni.SetActive(true);
                            objDimeGo.SetActive(false);
                        }
                        else
                        {
                            objPartsAni.SetActive(false);
                            objDimeGo.SetActive(true);
                        }
                    }
                    else
                    {
                        cardFrameClear.SetUnTouchable(true);
                        objPartsAni.SetActive(false);
                        objDimeGo.SetActive(false);
                    }

                    // The help grid is emptied before being refilled, so repeated opens do not
                    // stack duplicate frames.
                    cards.RemoveAll();

                    for (int nIndex = 0; nIndex < infoCollection.GetData().m_listCard.Count; nIndex++)
                    {
                        MBCard cardData = infoCollection.GetData().m_listCard[nIndex];
                        MBCardFrame frame = cards.InsertObject(nIndex, (int)ELEMENT_TYPE.EM_CARDFRAME_SMALL).GetComponent<MBCardFrame>();

                        frame.id = cardData.m_nId;
                        MBInfoCard infoCard = new MBInfoCard(cardData.m_nId);
                        frame.SetCard(infoCard, false, false, null, true, MB_DECK_SORT_TYPE.NULL, false);

                        // Every card is active in collections 1 and 2. In collection 0 only the
                        // first card is active and the rest are greyed out as untouchable.
                        if (nCount == 1 || nCount == 2 || nIndex == 0)
                        {
                            frame.SetState(CARDFRAME_STATE.NONE);
                        }
                        else
                        {
                            frame.SetState(CARDFRAME_STATE.UNTOUCH);
                        }
                    }
                }
            }
			break;
		}
    }

    /// <summary>
    /// Badge for page 0. Counts above 99 show "99+". A count of zero or less writes "0" before
    /// hiding the badge, and Start relies on that text to pick the page.
    /// </summary>
    void RefreshDailyCount(int n)
	{
		if(n > 0)
		{
			m_lCounts[0].gameObject.SetActive(true);
            if (n > 99)
            {
                m_lCounts[0].text = "99+";
            }
            else
            {
                m_lCounts[0].text = n.ToString();
            }
        }
        else
        {
			m_lCounts[0].text = "0";
			m_lCounts[0].gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Same rule as the daily badge, applied to the achievement badge at index 2.
	/// </summary>
	void RefreshAchieveCount(int n)
	{
		if(n > 0)
		{
			m_lCounts[2].gameObject.SetActive(true);
            if (n > 99)
            {
                m_lCounts[2].text = "99+";
            }
            else
            {
                m_lCounts[2].text = n.ToString();
            }
        }
        else
        {
            m_lCounts[2].text = "0";
			m_lCounts[2].gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Same rule as the daily badge, applied to the weekly badge at index 1.
	/// </summary>
	void RefreshWeeklyMissionCount(int n)
	{
		if(n > 0)
		{
			m_lCounts[1].gameObject.SetActive(true);
            if (n > 99)
            {
                m_lCounts[1].text = "99+";
            }
            else
            {
                m_lCounts[1].text = n.ToString();
            }
        }
        else
        {
            m_lCounts[1].text = "0";
			m_lCounts[1].gameObject.SetActive(false);
        }
	}

	void RefreshCollection(int n)
	{
		
	}


	/// <summary>
	/// Tab control callback. The control has already changed its selection, so only the content is
	/// loaded.
	/// </summary>
	public void OnTab(MBUiTab tab)
	{
		SetTab(tab.SelectIndex);
	}

	/// <summary>
	/// Loads the achievement content without changing the tab control's selection, unlike SetPage.
	/// </summary>
	public void SetAchieveTab()
	{
		SetTab(2);
	}

	/// <summary>
	/// m_page is updated at once, but the content is built only after syncMissionProcess finishes
	/// any network fetch. Two quick calls can therefore both run their callbacks, in the order
	/// their fetches end.
	/// </summary>
	void SetTab(int index)
	{
		m_page = index;

		StartCoroutine(syncMissionProcess(index, (() =>
		{
			switch (index)
			{
				case 0:
                    selectorUI.SetActiveUI(0);
					SetDaily();
                    CloseDailyBonusTab();
					break;

				case 1:
                    selectorUI.SetActiveUI(0);
					SetWeeklyMission();
                    CloseDailyBonusTab();
					break;

				case 2:
                    selectorUI.SetActiveUI(0);
					SetAchievement();
                    CloseDailyBonusTab();
					break;

				case 3:
                    // Pushes the daily bonus popup with the user's attendance set and day. It is
                    // pushed again each time page 3 is chosen.
                    m_DailyBonusTab = MBUIStateManager.Instance.PushPopupDailyBonusPopup(MBUserInfo.Instance.iAttendSet, MBUserInfo.Instance.iAttendDay, m_isStampAni);
                    if (m_bDeepLink)
                    {
                        int popupCnt = m_DailyBonusTab.DeepLinkCnt;
                        // Deep-link depth is the default base plus 100 per deep-link popup already
                        // counted plus 1500. For example, with a count of 2 the depth is the base
                        // plus 1700.
                        int value = MBConst.DEFAULT_DEEP_LINK_PANEL_DEPTH + (popupCnt * 100) + 1500;

                        m_DailyBonusTab.UpdatePanelDepth(value, MBConst.DEFAULT_DEEP_LINK_SORTINGORDER);
                        
                    }
                    else
                    {
                        m_DailyBonusTab.UpdatePanelDepth(1200, -1);
                    }

                    m_isStampAni = false;
					break;
			}

			// Runs for every page, including page 3, after the tab's content has been set.
			StartCoroutine(co_RefreshGridAchievement());
		})));
	}

	/// <summary>
	/// Turning the grid off for one frame and back on makes it lay out again after its elements
	/// changed.
	/// </summary>
	IEnumerator co_RefreshGridAchievement()
	{
		m_gridAchievement.gameObject.SetActive(false);
		yield return new WaitForEndOfFrame();

		m_gridAchievement.gameObject.SetActive(true);

	}

	/// <summary>
	/// For pages 0 to 2 the flag is set before the request is started, so a second SetTab during
	/// the fetch does not send a duplicate request. Page 3 and other indexes call onDone at once
	/// with no fetch.
	/// </summary>
	IEnumerator syncMissionProcess(int index, Action onDone)
	{
		switch (index)
		{
			case 0:
				if (false == MBUserInfo.Instance.isGetDailyMission)
				{
					MBUserInfo.Instance.isGetDailyMission = true;
					yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDailyMissionList(false));
				}
				break;

			case 1:
				if (false == MBUserInfo.Instance.isGetWeeklyMission)
				{
					MBUserInfo.Instance.isGetWeeklyMission = true;
					yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncWeekMissionList(false));
				}
				break;

			case 2:
				if (false == MBUserInfo.Instance.isGetAchievement)
				{
					MBUserInfo.Instance.isGetAchievement = true;
					yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAchieveList(false));
				}
				break;
		}

		onDone();
	}

	/// <summary>
	/// Comparison for mission lists that places unrewarded missions before rewarded ones, and,
	/// among unrewarded ones, completed before incomplete. For example, a completed unrewarded
	/// mission against an incomplete one returns -1, so it sorts first. It logs an error-level
	/// entry on every comparison.
	/// </summary>
	private int SortMission(MBInfoMission a, MBInfoMission b)
	{
		Debug.LogError("SortMission()");
		// 모든 미션은 보상 전/후, 완료 전/후로 4개의 상태를 지님.
		// 각각의 과정은 아래와 같으며, 교차될 수 없음
		// 1. 보상을 주지 않음
		// 1.1 완료하지 않음
		// 1.2 완료함~
		// 2. 완료한 것
		// 2.1 보상을 줌
		// 보상을 받은 미션이 가장 아래로, 그 윗단계 항목은 완성한 미션이므로 가장 위로.
		// 그 사이에 완료하지 않은 미션을 넣어줌
		bool isxrewarded = a.m_isRewarded;
		bool isyrewarded = b.m_isRewarded;
		bool isxcompleted = a.IsComplete;
		bool isycompleted = b.IsComplete;

		if(isxrewarded == true && isyrewarded == true)
		{
			return 0;
		}

		if(isxrewarded == true && isyrewarded == false)
		{
			return 1;
		}
		
		if(isxrewarded == false && isyrewarded == true)
		{
			return -1;
		}

		if(isxcompleted == true && isycompleted == true)
		{
			return 0;
		}

		if(isxcompleted == true && isycompleted == false)
		{
			return -1;
		}

		if(isxcompleted == false && isycompleted == true)
		{
			return 1;
		}

		return 0;

	}


    /// <summary>
    /// Rows are built in three passes over listDailyMission: completed but unrewarded first, then
    /// incomplete missions sorted by m_nSort, then completed and rewarded. For example, sorts 3 and
    /// 1 that are both incomplete come out as 1, 3 after the claimable ones.
    /// </summary>
    void SetDaily()
    {
        m_gridAchievement.RemoveAll();
        // The grid creates rows empty and fills each one through this callback with its index, so
        // the list below has to be complete before the rows are inserted.
        m_gridAchievement.OnElementUpdate = UpdateMission;

        m_listDailyMissions.Clear();

        foreach (MBInfoDailyMission mission in MBUserInfo.Instance.listDailyMission)
        {
            if (mission.IsComplete == true && mission.m_isRewarded == false)
            {
                m_listDailyMissions.Add(mission);
            }
        }

        List<MBInfoDailyMission> tempList = new List<MBInfoDailyMission>();
        foreach (MBInfoDailyMission mission in MBUserInfo.Instance.listDailyMission)
        {
            // Any mission that is not complete lands here whatever its reward flag, so each
            // mission appears in exactly one of the three passes.
            if (mission.IsComplete == false)
            {
                tempList.Add(mission);
            }
        }

        // Equal m_nSort keys compare as equal, and List.Sort is not stable, so it may reorder
        // them. Missions without data compare as equal.
        tempList.Sort(
            (MBInfoDailyMission x, MBInfoDailyMission y) =>
            {
                if (x.GetMissionData() != null && y.GetMissionData() != null)
                {
                    int compareX = ((MBDailyMissionData)x.GetMissionData()).m_nSort;
                    int compareY = ((MBDailyMissionData)y.GetMissionData()).m_nSort;
                    if (compareX > compareY)
                    {
                        return 1;
                    }
                    else if (compareX < compareY)
                    {
                        return -1;
                    }
                }
                return 0;
            }
            );

        for (int index = 0; index < tempList.Count; ++index)
        {
            m_listDailyMissions.Add(tempList[index]);
        }

        foreach (MBInfoDailyMission mission in MBUserInfo.Instance.listDailyMission)
        {
            if (mission.IsComplete == true && mission.m_isRewarded == true)
            {
                m_listDailyMissions.Add(mission);
            }
        }

        // One blank row is added per mission; UpdateMission fills the contents later by index.
        foreach (var mission in m_listDailyMissions)
        {
            m_gridAchievement.InsertObject(0, 0);
        }

        m_gridAchievement.RefreshScrollElement();
        // Scrolls back to the top after each rebuild.
        m_gridAchievement.SetScroll(0, false, false, 5.0f,null);
    }

	/// <summary>
	/// Grid row callback for daily missions. It skips indexes outside the list, because the grid
	/// may ask for an index after the list has been rebuilt shorter.
	/// </summary>
	void UpdateMission(int index, int type, GameObject obj)
	{
		if(index < m_listDailyMissions.Count && m_listDailyMissions[index] != null)
		{
			MBInfoDailyMission mission = m_listDailyMissions[index];
			MBDailyMissionData mdata = mission.GetData();

			// The button handler receives onSuccess from the row and calls it only after the
			// server confirms the reward. The row's own follow-up therefore never runs on a failed
			// claim.
			UpdateMissionData(index, type, obj, mission, 
				(Action onSuccess) =>
				{
					StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDailyMissionReward(mission,
						new NetResponse((NetResponse result) =>
						{

                            // A claim counts as a success only when the response succeeds and its
                            // "result.success" field is 1. The action log records the mission id
                            // and reward type and amount before the row is told to advance.
                            JSONNode data = result.retdata["result"].AsObject;
                            int nSendMail = result.retdata["send_reward_mail"].AsInt;
                            int state = data["success"].AsInt;
                            if (result.isSuccess() && state == 1)
                            {
                                var log_data = new LogDataForKakao();
                                log_data.label = "일일 미션";
                                log_data.valueStr = mission.m_dataId.ToString();
                                log_data.memo = mdata.m_rewardType.ToString();
                                log_data.valueNo = mdata.m_rewardAmount;
                                LogForKakao.SendActionLog(LogForKakao.eActionLog.mission_complet, log_data);

                                onSuccess();
                            }
                            else
                            {
                                MBBasicBtn1Popup p = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_http_error_title, MBText.popup_reward_fail_daily);
                                // On failure the current tab is rebuilt. The daily fetch flag is
                                // still set, so this redraws from the cached list rather than
                                // requesting it again.
                                SetTab(m_tab.SelectIndex);
                            }
                        })
						));
				},
				null,
				mdata.m_missionLink
				);
		}
	}

	/// <summary>
	/// Uses the same three-pass ordering as the daily list, but incomplete achievements keep their
	/// source order because no sort is applied.
	/// </summary>
	void SetAchievement()
	{
		m_gridAchievement.RemoveAll();
		m_gridAchievement.OnElementUpdate = UpdateAchievement;

		m_listAchievements.Clear();

		foreach(MBInfoAchievement achievement in MBUserInfo.Instance.listAchievement)
		{
			if(achievement.IsComplete == true && achievement.m_isRewarded == false)
			{
				m_listAchievements.Add(achievement);
			}
		}
		foreach(MBInfoAchievement achievement in MBUserInfo.Instance.listAchievement)
		{
			if(achievement.IsComplete == false)
			{
				m_listAchievements.Add(achievement);
			}
		}				
		
		foreach(MBInfoAchievement achievement in MBUserInfo.Instance.listAchievement)
		{
			if(achievement.IsComplete == true && achievement.m_isRewarded == true)
			{
				m_listAchievements.Add(achievement);
			}
		}				
		
		foreach(var achievement in m_listAchievements)
		{
			m_gridAchievement.InsertObject(0, 0);
		}

        m_gridAchievement.RefreshScrollElement();
        m_gridAchievement.SetScroll(0, false, false, 5.0f,null);
    }


	/// <summary>
	/// Grid row callback for achievements. Achievement rows get no claim handler here;
	/// ElementAchieve is given a reset action that reloads the tab instead.
	/// </summary>
	void UpdateAchievement(int index, int type, GameObject obj)
	{
		if(index < m_listAchievements.Count && m_listAchievements[index] != null)
		{
			MBInfoAchievement achievement = m_listAchievements[index];
			MBAchievementData adata = achievement.GetData();

			UpdateAchievementData(index,type, obj, achievement,null,adata.m_missionLink);
		}
	}



	/// <summary>
	/// Weekly missions use the same three-pass ordering as achievements, with no sort of the
	/// incomplete group.
	/// </summary>
	void SetWeeklyMission()
	{
		m_gridAchievement.RemoveAll();
		m_gridAchievement.OnElementUpdate = UpdateWeeklyMission;

		m_listWeeklyMissions.Clear();

		foreach(MBInfoWeeklyMission mission in MBUserInfo.Instance.listWeeklyMission)
		{
			if(mission.IsComplete == true && mission.m_isRewarded == false)
			{
				m_listWeeklyMissions.Add(mission);
			}
		}
		foreach(MBInfoWeeklyMission mission in MBUserInfo.Instance.listWeeklyMission)
		{
			if(mission.IsComplete == false)
			{
				m_listWeeklyMissions.Add(mission);
			}
		}				
		
		foreach(MBInfoWeeklyMission mission in MBUserInfo.Instance.listWeeklyMission)
		{
			if(mission.IsComplete == true && mission.m_isRewarded == true)
			{
				m_listWeeklyMissions.Add(mission);
			}
		}				
		
		foreach(var mission in m_listWeeklyMissions)
		{
			m_gridAchievement.InsertObject(0, 0);
		}

        m_gridAchievement.RefreshScrollElement();
        m_gridAchievement.SetScroll(0, false, false, 5.0f,null);
    }

	/// <summary>
	/// Mirrors UpdateMission but claims through the weekly reward request and uses the weekly
	/// failure text.
	/// </summary>
	void UpdateWeeklyMission(int index, int type, GameObject obj)
	{
		if(index < m_listWeeklyMissions.Count && m_listWeeklyMissions[index] != null)
		{
			MBInfoWeeklyMission mission = m_listWeeklyMissions[index];
			MBWeeklyMissionData wdata = mission.GetData();

			UpdateMissionData(index, type, obj, mission, 
				(Action onSuccess) =>
				{
					StartCoroutine(MBNetworkHTTP.Instance().RequestFuncWeekMissionReward(mission,
						new NetResponse((NetResponse result) =>
						{
                            JSONNode data = result.retdata["result"].AsObject;
                            int nSendMail = result.retdata["send_reward_mail"].AsInt;
                            int state = data["success"].AsInt;
                            if (result.isSuccess() && state == 1)
                            {
                                var log_data = new LogDataForKakao();
                                log_data.label = "주간 미션";
                                log_data.valueStr = mission.m_dataId.ToString();
                                log_data.memo = wdata.m_rewardType.ToString();
                                log_data.valueNo = wdata.m_rewardAmount;
                                LogForKakao.SendActionLog(LogForKakao.eActionLog.mission_complet, log_data);

                                onSuccess();
                            }
                            else
                            {
                                MBBasicBtn1Popup p = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_http_error_title, MBText.popup_reward_fail_weekly);
                                SetTab(m_tab.SelectIndex);
                            }
                        })
						));
				},
				null,
				wdata.m_missionLink
				);
		}
	}



	/// <summary>
	/// The name parameter is not used. In the wait room scene the scene link is replaced with Null,
	/// so the row gets no link out of that scene.
	/// </summary>
	void UpdateAchievementData(int index, int type, GameObject obj, MBInfoAchievement achievement,
		string name = null, MissionSceneLink link = MissionSceneLink.Null)
	{
		ElementAchieve element = obj.GetComponent<ElementAchieve>();

		// Passed to the row so it can rebuild the currently selected tab, for example after the
		// achievement state changes.
		Action resetMission = () =>
		{
			SetTab(m_tab.SelectIndex);
		};
		if (MBSceneManager.Instance().m_eCurrentScene == MB_SCENE._012_WAIT_ROOM)
		{
			element.SetAchievement(achievement, MissionSceneLink.Null, resetMission);
		}
		else
		{
			element.SetAchievement(achievement, link, resetMission);
		}
	}

	/// <summary>
	/// Shared by the daily and weekly rows and by the help screen's sample rows. The wait room
	/// scene always gets a Null link, and other scenes get the mission's own link.
	/// </summary>
	void UpdateMissionData(int index, int type, GameObject obj, MBInfoMission mission,
		Action<Action> onBtn, string name = null, MissionSceneLink link = MissionSceneLink.Null)
	{

		ElementAchieve element = obj.GetComponent<ElementAchieve>();
        if (MBSceneManager.Instance().m_eCurrentScene == MB_SCENE._012_WAIT_ROOM)
        {
            element.SetMission(mission, onBtn, MissionSceneLink.Null);
        }
        else
        {
            element.SetMission(mission, onBtn, link);
        }
	}


	// 별도의 업적아이템에 적용
	void UpdateCollections(int index, int type, GameObject obj)
	{
        Debug.LogError("UpdateCollections()");
        MBUIBinder binder = obj.GetComponent<MBUIBinder>();

        MBInfoCardCollection infoCollection = MBUserInfo.Instance.listCollections[index];

        UpdateCollections(binder, infoCollection);
    }

	/// <summary>
	/// Draws one collection block: the reward card frame, the state objects for collected or
	/// rewarded, and up to eight member card frames.
	/// </summary>
	void UpdateCollections(MBUIBinder uiBinderCollection, MBInfoCardCollection collection)
	{       
        MBGrid cards = uiBinderCollection.GetUI(0).GetComponent<MBGrid>();
        UILabel collectionName = uiBinderCollection.GetUI(1).GetComponent<UILabel>();

        collectionName.text = collection.GetData().m_strName;

        MBCardFrame cardFrameClear = uiBinderCollection.GetUI(2).GetComponent<MBCardFrame>();
        GameObject objPartsAni = uiBinderCollection.GetUI(3);
        GameObject objDimeGo = uiBinderCollection.GetUI(4);
        GameObject objPartsIcon = uiBinderCollection.GetUI(5);

        // Sets the rendering layer of the dime object and its children to 19, while the help
        // screen path uses 29.
        MBUtil.SetLayerIncludeChild(objDimeGo, 19);

        cardFrameClear.id = collection.GetData().m_nDataId;
        MBCard cardReward = MBCard.GetCardById(collection.GetData().m_nRewardAmount);
        
        if (cardReward != null)
        {
            MBInfoCard infoCard = new MBInfoCard(cardReward.m_nId);
            // The reward card copies the collection's slot count and skills. Only as many skill
            // entries as both arrays hold are copied; for example, lengths 3 and 2 copy two.
            infoCard.m_nSlotNum = collection.GetData().m_nSlotNum;
            for (int idx = 0; idx < infoCard.m_cardSkill.Length && idx < collection.GetData().m_cardSkill.Length; idx++)
            {
                infoCard.m_cardSkill[idx].m_nSkill = collection.GetData().m_cardSkill[idx].m_nSkill;
                infoCard.m_cardSkill[idx].m_nLv = collection.GetData().m_cardSkill[idx].m_nLv;
            }
            cardFrameClear.SetCard(infoCard, false, false, null, true, MB_DECK_SORT_TYPE.NULL, false);
        }

        // Collected and rewarded shows the parts animation. Collected but not rewarded shows the
        // dime object and the parts icon. Not collected makes the reward frame untouchable and
        // hides all three.
        if (collection.IsCollected())
        {
            cardFrameClear.SetState(CARDFRAME_STATE.MAIN);
            if (collection.isRewarded)
            {
                objPartsAni.SetActive(true);
                objDimeGo.SetActive(false);
                if (objPartsIcon)
                {
                    objPartsIcon.SetActive(false);
                }

                // The animation plays only the first time a newly rewarded collection is drawn.
                // Clearing tagNew makes later redraws show it stopped.
                if (collection.tagNew)
                {
                    collection.tagNew = false;

                    objPartsAni.GetComponentInChildren<Animation>().playAutomatically = false;
                    objPartsAni.GetComponentInChildren<Animation>().Play();
                }
                else
                {
                    objPartsAni.GetComponentInChildren<Animation>().playAutomatically = false;
                    objPartsAni.GetComponentInChildren<Animation>().Stop();
                }
            }
            else
            {
                objPartsAni.SetActive(false);
                objDimeGo.SetActive(true);
                if (objPartsIcon)
                {
                    objPartsIcon.SetActive(true);
                }
            }
        }
        else
        {
            cardFrameClear.SetUnTouchable(true);
            objPartsAni.SetActive(false);
            objDimeGo.SetActive(false);
            if (objPartsIcon)
            {
                objPartsIcon.SetActive(false);
            }
        }

        // The eight frames are created only when the grid is empty. Later redraws reuse them, and
        // the loops below index m_objElements as if it held eight entries.
        if (cards.Elements.Count == 0)
        {
            for (int nCount = 0; nCount < maxCount_collectionSubBuilding; nCount++)
            {
                MBCardFrame frame = cards.InsertObject(nCount, (int)ELEMENT_TYPE.EM_CARDFRAME_SMALL).GetComponent<MBCardFrame>();
            }
        }

        for (int nIndex = 0; nIndex < collection.GetData().m_listCard.Count && nIndex < maxCount_collectionSubBuilding; nIndex++)
        {
            MBCard cardData = collection.GetData().m_listCard[nIndex];
            GameObject objFrame = cards.m_objElements[nIndex].gameObject;

            if (objFrame != null)
            {
                objFrame.transform.localScale = new Vector3(0.90f, 0.90f);

                MBCardFrame cardFrame = objFrame.GetComponent<MBCardFrame>();
                if (cardFrame != null)
                {
                    cardFrame.id = cardData.m_nId;
                    MBInfoCard infoCard = new MBInfoCard(cardData.m_nId);
                    cardFrame.SetCard(infoCard, false, false, null, true, MB_DECK_SORT_TYPE.NULL, false);

                    // A card the user has collected is shown active; otherwise it is greyed out as
                    // untouchable.
                    if (collection.m_listCollection.Contains(cardData))
                    {
                        cardFrame.SetState(CARDFRAME_STATE.NONE);
                    }
                    else
                    {
                        cardFrame.SetState(CARDFRAME_STATE.UNTOUCH);
                    }

                    if (cardFrame.cardFrameBuilding != null)
                        cardFrame.cardFrameBuilding.objParts.SetActive(false);

                    // If the user holds building parts for this card, the parts counter is shown
                    // and the frame is made active even when the card is not collected. The first
                    // matching entry wins.
                    foreach (MBInfoCard info_parts in MBUserInfo.Instance.listBuildingParts)
                    {
                        if (info_parts.m_nId == cardData.m_nId)
                        {
                            if (cardFrame.cardFrameBuilding != null)
                            {
                                cardFrame.cardFrameBuilding.objParts.SetActive(true);
                                cardFrame.cardFrameBuilding.SetPartsCount(info_parts.partsCount, info_parts.partsMaxCount);
                                cardFrame.SetState(CARDFRAME_STATE.NONE);
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Slots past the collection's card count are shrunk to zero scale instead of removed, so
        // the eight pooled frames stay in place for reuse.
        for (int nIndex = collection.GetData().m_listCard.Count; nIndex < maxCount_collectionSubBuilding; nIndex++)
        {
            GameObject objFrame = cards.m_objElements[nIndex].gameObject;
            if (objFrame != null && objFrame.activeSelf)
            {
                objFrame.transform.localScale = Vector3.zero;
            }
        }
    }

	/// <summary>
	/// The reward frame's id holds the collection's data id, so the matching collection is looked
	/// up by it. Only the first match is handled.
	/// </summary>
	public void OnClickedRewardCard(GameObject clickedUi, GameObject clickUiCollection)
	{
        Debug.LogError("OnClickedRewardCard");

        MBCardFrame cardFrame = clickedUi.GetComponent<MBCardFrame>();
        long id = cardFrame.id;

        foreach (MBInfoCardCollection collection in MBUserInfo.Instance.listCollections)
        {
            if (collection.GetData().m_nDataId == id)
            {
                // A collected collection that is not yet rewarded claims its reward. On success a
                // sound plays and the clicked collection block is redrawn to its rewarded state.
                if (false == collection.isRewarded && collection.IsCollected())
                {
                    MBCardInfoNetworkResult onDone = new MBCardInfoNetworkResult();
                    onDone.onDone = (NetResponse result) =>
                        {
                            if (result.isSuccess())
                            {
                                MBSoundManager.Instance().PlayOneShot("buy_dime", 1.0f);
                                UpdateCollections(clickUiCollection.GetComponent<MBUIBinder>() ,collection);
                            }
                        };
                    StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBDCollectionReward(collection, onDone));
                }
                else
                {
                    // In any other state the click only previews the reward card, and it returns
                    // quietly if the card id is unknown.
                    MBCard realObj = MBCard.GetCardById(collection.GetData().m_nRewardAmount);
                    if (realObj == null)
                    {
                        return;
                    }

                    MBInfoCard item = new MBInfoCard(realObj.m_nId);
                    item.SetMinPrice();
                    MBCardInfoPopupAdded p = MBUIStateManager.Instance.PushCardInfoPopupAdded(item, null,false);
					p.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                }

                break;
            }
        }
    }

	/// <summary>
	/// Here the frame id is a card id, so it is cast to int and shown in the card info popup with
	/// no action button.
	/// </summary>
	public void OnClickedCollectionCard(GameObject clickedUi)
	{
        Debug.LogError("OnClickedCollectionCard");
        MBCardFrame cardFrame = clickedUi.GetComponent<MBCardFrame>();
        long id = cardFrame.id;

        MBInfoCard item = new MBInfoCard((int)id);
        item.SetMinPrice();
        MBCardInfoPopupAdded p = MBUIStateManager.Instance.PushCardInfoPopupAdded(item, null,false);
		p.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);

        if (p.partsInfo != null)
        {
            // The parts panel is hidden first and shown only if the user holds parts for this
            // card, so a parts count is never left over from a previous card.
            p.partsInfo.gameObject.SetActive(false);

            foreach (MBInfoCard info_parts in MBUserInfo.Instance.listBuildingParts)
            {
                if (info_parts.m_nId == item.m_nId)
                {
                    p.partsInfo.gameObject.SetActive(true);
                    p.partsInfo.SetPartsCount(info_parts.partsCount, info_parts.partsMaxCount);
                    break;
                }
            }
        }
    }

    public void OnClickedBackGround()
    {
        Debug.LogWarning("OnClickedBackGround");
    }

    /// <summary>
    /// Polls each frame for a change in the day-of-month. For example, opening at 23:59 and staying
    /// past midnight triggers one reload at 00:00.
    /// </summary>
    protected override void Update()
    {
        DateTime curTime = MBUtil.ToDateTimeFromNow().ToLocalTime();

        if (m_dtOpenTime.Day != curTime.Day)
        {
            m_dtOpenTime = curTime;

            // All three fetch flags are cleared so every list is requested again with the new
            // day's data.
            MBUserInfo.Instance.isGetDailyMission = false;
            MBUserInfo.Instance.isGetWeeklyMission = false;
            MBUserInfo.Instance.isGetAchievement = false;

            // The daily bonus page is not reopened on a day change; the view falls back to the
            // daily missions tab.
            if (m_page == 3)
            {
                m_page = 0;
            }

            SetPage(m_page);
        }
    }
}
