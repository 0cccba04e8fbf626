/*
 * Holds client state shared across scenes in one lazily created object: match and mode flags, shop
 * item lists by category, free-pack counters, the notice log and a reference to the main frame.
 * Members that need a MonoBehaviour, such as coroutines, fades, config and settings, go through
 * m_MainFrame and mostly degrade to null or nothing while it is unset. Deferred work goes through
 * DelayFunc: positive delays become coroutines, while zero or negative delays wait in a queue
 * until ExcuteQueueImpements drains it. Notice log entries persist as tab-separated id and time
 * lines in a file under persistentDataPath and are pruned against the current Unix time. Free-pack
 * helpers join the free shop lists with mListFreePackInfo by id to answer availability and totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.IO;

[Serializable]
public class MBGlobal
{
    /// <summary>
    /// Backing field of the lazy singleton; ResetInstance swaps in a new object, so any caller
    /// still holding the old reference keeps reading the old state.
    /// </summary>
    static MBGlobal _instance = null;

    public int m_nSendGuestTicket_max = 30;
    public int m_nSendKakaoTicket_max = 50;


    /// <summary>
    /// GetScale reads only the x component; with the default of one, GetScale returns its input
    /// unchanged.
    /// </summary>
    public Vector3 v_MainRootScale = Vector3.one;

    /// <summary>
    /// Host for coroutines and source of config, settings and the time record path; StartFadeIn and
    /// StartFadeOut dereference it directly, so it must be set before they are called.
    /// </summary>
    public MBMainFrame m_MainFrame;

    public MBFriendInfo PlayerInfo;

    public Action m_skillTutoAction;
    public bool bReelDataReset = false;
    public bool bVibrate= false;

    /// <summary>
    /// Wraps the public field m_bJoinRoom, so writing either one changes the same state.
    /// </summary>
    public bool IsCompetitionJoinRoom
    {
        get
        {
            return m_bJoinRoom;
        }
        set
        {
            m_bJoinRoom = value;
        }

    }

    public bool m_bJoinRoom = false;
    public bool m_isShopDataOnMainMenu = false;
    /// <summary>
    /// Wraps the public field m_skillTutoAction, so assigning through either name replaces the same
    /// delegate.
    /// </summary>
    public System.Action SkillTutoAction
    {
        get
        {
            return m_skillTutoAction;
        }
        set
        {
            m_skillTutoAction = value;
        }
    }

    public long rankResetTime = 0; // 정기랭킹 리셋 일시

    /// <summary>
    /// The backing field starts at 15 and the character count below starts at 20; both are declared
    /// near the constructor.
    /// </summary>
    public int TotalDiceSkillCnt
    {
        get {
            return m_nTotalDiceSkillCnt;
        }
        set
        {
            m_nTotalDiceSkillCnt = value;
        }
    }
    public int TotalCharSkillCnt
    {
        get {
            return m_nTotalCharSkillCnt;
        }
        set
        {
            m_nTotalCharSkillCnt = value;
        }
    }

    /// <summary>
    /// The constructor assigns a new empty dictionary again after this initializer, so every
    /// instance starts with an empty map.
    /// </summary>
    public Dictionary<MissionSceneLink, bool> m_dicMissionLink = new Dictionary<MissionSceneLink, bool>();

    int m_nCompetitionCardBuffCnt = 0;

    public int CompetitionCardBuffCnt
    {
        get {
            return m_nCompetitionCardBuffCnt;
        }
        set
        {
            m_nCompetitionCardBuffCnt = value;
        }
    }

    public bool bViewRefillPopup = false;

    public bool bViewRestorePopup = false;

    bool m_bReGameStart = false;
    public bool ReGameStart
    {
        get { return m_bReGameStart; }
        set { m_bReGameStart = value; }
    }

    public bool m_bReConnecting = false;

    public bool m_bReconnectingImg;
    public int m_nWantGoToChannel = 0;

    public int m_nGameserver_fri_accept = 20;
    public int m_nGameserver_fri_req = 20;
    public int m_nGameserver_fri_gift = 50;

    public int m_fp_point_max = 50;
    public int m_fp_point_box = 10;

    public float fCharMoveSpeed = 1.0f;

    public bool bSkipDelayPopup = false;

	int nMaxMultyRevisit;
	public int MaxMultyRevisit {
		get { 
			return nMaxMultyRevisit;
		}
		set {
			nMaxMultyRevisit = value;
		}
	}

	int nMaxMultyOlympic;
	public int MaxMultyOlympic {
		get { 
			return nMaxMultyOlympic;
		}
		set {
			nMaxMultyOlympic = value;
		}
	}

	bool m_meVIP = false;

	bool m_openVIP = false;

    public bool IsVIP
    {
        get { return m_meVIP; }
        set { m_meVIP = value; }
    }

    public bool IsOpenVIP
    {
        get { return m_openVIP; }
        set { m_openVIP = value; }
    }

    bool m_CompetitionMatch = false;

    int m_nSeasonMatchConnectCnt = 0;

    /// <summary>
    /// The setter logs every assignment, including repeats of the same value, before storing it.
    /// </summary>
    public bool IsCompetition
    {
        get { return m_CompetitionMatch; }
        set { 
            Debug.Log1("=========================== Set Competition : " + value);
            m_CompetitionMatch = value; 
        }
    }

    public int SeasonMatchConnectCnt
    {
        get { return m_nSeasonMatchConnectCnt; }
        set { m_nSeasonMatchConnectCnt = value; }
    }

    /// <summary>
    /// Its backing field starts at 1, while SeasonMatchConnectCnt starts at 0.
    /// </summary>
    public int CompetitonConnectCnt
    {
        get { return m_nCompetitionConnectCnt; }
        set { m_nCompetitionConnectCnt = value; }
    }

    int m_nCompetitionConnectCnt = 1;

    bool bRepeatItemInfoView = false;
    public bool IsRepeatIteminfoView
    {
        get { return bRepeatItemInfoView; }
        set { bRepeatItemInfoView = value; }
    }

    bool m_bTeamRankingMatch = false;
    public bool isTeamRankingMatch
    {
        get { return m_bTeamRankingMatch; }
        set { m_bTeamRankingMatch = value; }
    }

    /// <summary>
    /// Clears only the speed and competition flags; team ranking, join room and the other match
    /// flags keep their values. Setting IsCompetition here also emits its log line.
    /// </summary>
    public void InitMatchingState()
    {
        IsSpeed = false;
        IsCompetition = false;
    }


    bool m_bSpeedType = false;
    public bool IsSpeed
    {
        get { return m_bSpeedType; }
        set { m_bSpeedType = value; }
    }

    bool bForceBuyTuto = false;
    public bool IsForceBuyTuto
    {
        get { return bForceBuyTuto; }
        set { bForceBuyTuto = value; }
    }

    bool m_bNewRule = false;

    public bool ISNewRule
    {
        get { return m_bNewRule; }
        set { m_bNewRule = value;}
    }


    /// <summary>
    /// Null while no main frame is registered, so callers must check before use.
    /// </summary>
    public MBConfig config
    {
        get{
            return m_MainFrame != null ? m_MainFrame.Config : null;
        }
    }

    public string TimeRecordSavePath
    {
        get
        {
            return m_MainFrame != null ? m_MainFrame.szTimeRecordSavePath : string.Empty;
        }
    }

    /// <summary>
    /// Creates the MBSettingData on the main frame the first time it is found missing. Once a frame
    /// is set this getter never returns null and later calls return that same object; it returns
    /// null only while m_MainFrame is unset.
    /// </summary>
    public MBSettingData SettingData
    {
        get
        {
            if (m_MainFrame != null)
            {
                if (m_MainFrame.m_settingData != null)
                {
                    return m_MainFrame.m_settingData;
                }
                else
                {
					m_MainFrame.m_settingData = new MBSettingData ();
					return m_MainFrame.m_settingData;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// Writes 0 to the per-user tutorial key for each index below the fixed bound, here only index
    /// 0. The bound is a literal and does not follow the enum, and the key depends on
    /// MBUserInfo.Instance.strUID, so user info must be loaded first.
    /// </summary>
    public void SetEventGuideReset()
    {
        for (int i = 0; i < 1; ++i)
        {
            PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, (FM_EVENT_GUIDE)i), 0);
        }
    }

    /// <summary>
    /// Same per-user reset for tool tip indices 0 through 3.
    /// </summary>
    public void SetToolTipReset()
    {
        for (int i = 0; i < 4; ++i)
        {
            PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, (FM_TOOL_TIP)i), 0);
        }
    }

    /// <summary>
    /// Same per-user reset for event tutorial indices 0 through 12.
    /// </summary>
    public void SetEventTutorialReset()
    {
        for (int i = 0; i < 13; ++i)
        {
            PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, (FM_EVENT_TUTORIAL)i), 0);
        }
    }

    /// <summary>
    /// Building items sit at indices 0-3 and 8-9 of the shared inventory list, interleaved with the
    /// character items used by CharInvenItem. Levels 0-3 map straight through, 4 maps to 8 and 5
    /// maps to 9, and any other level falls back to index 0. For example, lv 5 returns
    /// mListInvenItem[9], so that level needs at least 10 entries. Only an empty list yields null.
    /// </summary>
    public MBShopItem BuildingInvenItem(int lv)
    {
        if (mListInvenItem.Count == 0)
            return null;

        switch (lv)
        {
            case 0:
                return mListInvenItem[0];
            case 1:
                return mListInvenItem[1];
            case 2:
                return mListInvenItem[2];
            case 3:
                return mListInvenItem[3];
            case 4:
                return mListInvenItem[8];
            case 5:
                return mListInvenItem[9];

        }

        return mListInvenItem[0];
    }

    /// <summary>
    /// Character items sit at indices 4-7 and 10-11: levels 0-3 map to 4-7, 4 and 5 map to 10 and
    /// 11, and any other level falls back to index 4. The list must therefore hold at least 5
    /// entries, and 12 for level 5.
    /// </summary>
    public MBShopItem CharInvenItem(int lv)
    {
        switch (lv)
        {
            case 0:
                return mListInvenItem[4];
            case 1:
                return mListInvenItem[5];
            case 2:
                return mListInvenItem[6];
            case 3:
                return mListInvenItem[7];
            case 4:
                return mListInvenItem[10];
            case 5:
                return mListInvenItem[11];

        }

        return mListInvenItem[4];
    }
    
    bool m_bDirectLogin = false;
    /// <summary>
    /// Read-only; changed only through SetDirectLogin.
    /// </summary>
    public bool IsDirectLogin
    {
        get { return m_bDirectLogin; }
    }

    bool m_bReconnect = false;
    /// <summary>
    /// Read-only; changed only through SetReconnect.
    /// </summary>
    public bool IsReconnect
    {
        get { return m_bReconnect; }
    }

    public void SetReconnect(bool bReconnect)
    {
        m_bReconnect = bReconnect;
    }

    /// <summary>
    /// Starts at Undefine and is changed only through SetDirectConnectState.
    /// </summary>
    DirectConnectState m_emDirectConnectState = DirectConnectState.Undefine;
    public DirectConnectState emDirectConnectState
    {
        get { return m_emDirectConnectState; }
    }
    public void SetDirectConnectState(DirectConnectState emState)
    {
        m_emDirectConnectState = emState;
    }

    public void SetDirectLogin(bool bLogin)
    {
        m_bDirectLogin = bLogin;
    }

    /// <summary>
    /// Returns the live list on the current singleton rather than a copy, so edits by the caller
    /// change shared state. Reading through Instance() means a stale MBGlobal reference still
    /// returns the current lists. Types outside the switch, such as
    /// FREE_BUILDING_PRIMIUM_CARD_PACK, return null.
    /// </summary>
    public List<MBShopItem> GetShopItemList(MB_SHOP_TYPE_ITEM type)
    {
        switch (type)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                return Instance().mListShopGold;
            case MB_SHOP_TYPE_ITEM.DIAMOND:
                return Instance().mListShopDiamond;
            case MB_SHOP_TYPE_ITEM.ENERGY:
                return Instance().mListShopEnergy;
            case MB_SHOP_TYPE_ITEM.TICKET:
                return Instance().mListShopTicket;
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
                return Instance().mListShopCharacterPack;
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
                return Instance().mListShopBuildingPack;
            case MB_SHOP_TYPE_ITEM.DICE:
                return Instance().mListShopDice;
            case MB_SHOP_TYPE_ITEM.INGAME_ITEM:
                return Instance().mListShopItem;
            case MB_SHOP_TYPE_ITEM.INVEN_ITEM:
                return Instance().mListInvenItem;
            case MB_SHOP_TYPE_ITEM.PACKAGE:
                return Instance().mListPackageItem;
            case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK:
                return Instance().mListShopFreeCharacterPack;
            case MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK:
                return Instance().mListShopFreeBuildingPack;
            case MB_SHOP_TYPE_ITEM.CHALLENGE_TICKET:
                return Instance().mListShopChallengeTicket;
            case MB_SHOP_TYPE_ITEM.TROPHY:
                return Instance().mListShopTrophy;
        }
        return null;
    }

    /// <summary>
    /// For example, 100 with a root scale x of 0.8 returns 80.
    /// </summary>
    public float GetScale(float scaleSrc)
    {
        return scaleSrc * v_MainRootScale.x;
    }

    /// <summary>
    /// Creates the object on the first call; later calls return that same object until
    /// ResetInstance replaces it.
    /// </summary>
    public static MBGlobal Instance()
    {
        if (_instance == null)
        {
            _instance = new MBGlobal();
        }
        return _instance;
    }


    public bool m_isShopDataOnCharacterPack = false;
    public bool m_isShopDataOnBuildingPack = false;
    public bool m_isShopDataOnDice = false;
    public bool m_isShopDataOnInGameItem = false;
    public bool m_isShopDataOnPackageItem = false;
    public bool m_isShopDataOnFreeCharacterPack = false;
    public bool m_isShopDataOnFreeBuildingPack = false;
    public bool m_isShopDataOnMonthlyItem = false;
    public bool m_isShopDataOnNewPackageItem = false;
    public bool m_isShopDataOnStone = false;
    public bool m_isShopDataOnChallengeTicket = false;
    public bool m_isShopDataOnTrophyShop = false;
    public double m_dTrophyShopRefreshTime = 0;
    public DateTime m_dTrophyShopRecvTime;
    
    public List<MBShopItem> mListShopCharacterPack = new List<MBShopItem>();
    public List<MBShopItem> mListShopBuildingPack = new List<MBShopItem>();
    public List<MBShopItem> mListShopDice = new List<MBShopItem>();
    public List<MBShopItem> mListShopItem = new List<MBShopItem>();
    public List<MBShopItem> mListPackageItem = new List<MBShopItem>();
    public List<MBShopItem> mListShopFreeCharacterPack = new List<MBShopItem>();
    public List<MBShopItem> mListShopFreeBuildingPack = new List<MBShopItem>();
    public List<MBShopItem> mListShopMonthlyItem = new List<MBShopItem>();
    public List<FMMonthlyItemHistory> mListMonthlyItemHistory = new List<FMMonthlyItemHistory>();
    public List<MBShopItem> mListShopNewPackageItem = new List<MBShopItem>();
    public List<MBShopItem> mListShopNewPackageItemSort = new List<MBShopItem>();
    public List<FMPackageItemHistory> mListNewPackageItemHistory = new List<FMPackageItemHistory>();
    public List<MBShopItem> mListShopStoneItem = new List<MBShopItem>();
    public List<FMStoneItemHistory> mListStoneItemHistory = new List<FMStoneItemHistory>();
    public List<MBShopItem> mListShopChallengeTicket = new List<MBShopItem>();
    public List<FMPackageItemHistory> mListChallengeTicketHistory = new List<FMPackageItemHistory>();
    public List<MBShopItem> mListShopTrophy = new List<MBShopItem>();
    public List<FMPackageItemHistory> mListShopTrophyHistory = new List<FMPackageItemHistory>();

    public string m_strTrophyShopRefreshUi = string.Empty;

    public List<MBShopItem> m_listStartItem = new List<MBShopItem>();
    public List<MBShopItem> m_listMoneyShopItem = new List<MBShopItem>();

    public Dictionary<int, FMItemTypeInfo> mDicItemTypeInfo = new Dictionary<int, FMItemTypeInfo>();
    public List<MBFreePackInfo> mListFreePackInfo = new List<MBFreePackInfo>();

    public List<MBNoticeInfo> mListNoticeInfo = new List<MBNoticeInfo>();
	public List<byte[]> mListProfile = new List<byte[]>();
    /// <summary>
    /// Maps a notice id to a Unix time. LoadNoticeLogFromFile keeps only entries whose time is
    /// still in the future, and RemoveExpiredNoticeLog drops entries whose time is already past.
    /// </summary>
    public Dictionary<string, long> mNoticeLog = new Dictionary<string, long>();
    public Queue<MBBroadcastInfo> mQueueBroadcast = new Queue<MBBroadcastInfo>();

    public List<MBShopItem> mListShopEnergy = new List<MBShopItem>();
    public List<MBShopItem> mListShopGold = new List<MBShopItem>();
    public List<MBShopItem> mListShopDiamond = new List<MBShopItem>();
    public List<MBShopItem> mListShopTicket = new List<MBShopItem>();
    public List<MBShopItem> mListInvenItem = new List<MBShopItem>();
    public List<MBPackageInfo> mListPackageInfo = new List<MBPackageInfo>();
    public Dictionary<string, FMInAppProductInfo> mDicInAppProductInfo = new Dictionary<string, FMInAppProductInfo>();

    /// <summary>
    /// Both counters start at -1, a value that sums of non-negative userCount values cannot
    /// produce, and keep it until UpdateStoreFreePackCount writes the computed totals.
    /// </summary>
    public MBInt nBuildingFreePack = new MBInt(-1);
    public MBInt nCharacterFreePack = new MBInt(-1);

    public bool m_IngameResetProcess = false;

    public MBShopItem m_seasonItem = null;
    /// <summary>
    /// Static, so unlike the instance fields it keeps its value across ResetInstance.
    /// </summary>
    public static StarPointInfo m_starPointInfo;

    public bool m_isCharAniCached = false;

    public MBInfoCard ingameTutorialCard;
    public bool m_b3TurnEnd;
    public bool m_bCheat;
    public WaitRoomFriendInfo m_lastSelectedRoomFriendInfo;
    public string m_strTextLog;
    public byte[] cheatbyte_data = new byte[12];
    public string strErrorWebPacketName = string.Empty;
    public FMAiChattingData m_aiChatData = new FMAiChattingData();

    /// <summary>
    /// Runs after the field initializers, so these assignments repeat their defaults.
    /// </summary>
    public MBGlobal()
    {
        v_MainRootScale = Vector3.one;

        m_dicMissionLink = new Dictionary<MissionSceneLink, bool>();
    }

    int m_nTotalDiceSkillCnt = 15;
    int m_nTotalCharSkillCnt = 20;

    /// <summary>
    /// Holds actions that DelayFunc received with a non-positive delay. They run only when
    /// ExcuteQueueImpements is called, and ResetInstance drops any still pending because the new
    /// object starts with an empty queue.
    /// </summary>
    Queue<System.Action> _queueImplements = new Queue<System.Action>();
    #region Utility
    public void AddScreenlog(string strText)
    {
        // Each entry is prefixed with a newline, so the text after LogClear starts with "\n". A
        // null log concatenates as empty.
        m_strTextLog = m_strTextLog + "\n" + strText;
    }

    public void LogClear()
    {
        m_strTextLog = string.Empty;
    }

    /// ================================================================================
    public static void ResetInstance()
    {
        // Only the main frame reference is carried over. Every other instance field, including
        // shop lists, notice log, queued actions and the controller, returns to its default, while
        // static fields stay as they were.
        MBMainFrame mainFrame = null;
        if(_instance != null)
        {
            mainFrame = _instance.m_MainFrame;
        }
        
        _instance = new MBGlobal();
        if(mainFrame != null)
        {
            _instance.m_MainFrame = mainFrame;
        }
    }

    public void LoadNoticeLogFromFile()
    {
        // Clearing first makes a reload replace the in-memory log instead of merging into it.
        mNoticeLog.Clear();

        long curTime = MBUtil.UnixTimeNow();
        string filePath = Application.persistentDataPath + "/noticeLog.dat";

        if (!File.Exists(filePath))
        {
            // File.Create returns an open stream, and closing it releases the handle before
            // ReadAllLines opens the same file.
            FileStream fs = File.Create(filePath);
            fs.Close();
        }

        string[] lines = File.ReadAllLines(filePath);
        
        foreach(string line in lines)
        {
            // Each line must be "id<TAB>unixTime". A line without a tab throws
            // IndexOutOfRangeException, and a non-numeric time makes Convert.ToInt64 throw
            // FormatException.
            string[] k = line.Split('\t');
            string id = k[0];
            long time = System.Convert.ToInt64(k[1]);

            // Strictly later than now: with now at 1000, a "n1<TAB>1200" line is kept, while lines
            // with 900 or 1000 are dropped.
            if(time > curTime)
            {
                // Add throws ArgumentException if the same id appears on two kept lines.
                mNoticeLog.Add(id, time);
            }
        }
    }

    /// <summary>
    /// Inserts or overwrites the id, then rewrites the whole file on every call.
    /// </summary>
    public void SetNoticeLog(string id, long time)
    {
        if (mNoticeLog.ContainsKey(id))
        {
            mNoticeLog[id] = time;
        }
        else
        {
            mNoticeLog.Add(id, time);
        }
        SaveNoticeLogToFile();
    }

    public void RemoveExpiredNoticeLog()
    {
        long curTime = MBUtil.UnixTimeNow();
        // Keys are collected first because removing from a Dictionary while enumerating it with
        // foreach throws InvalidOperationException.
        List<string> removeList = new List<string>();

        foreach(var item in mNoticeLog)
        {
            // The strict comparison keeps an entry whose time equals now, although a later load
            // would drop it.
            if(item.Value < curTime)
            {
                removeList.Add(item.Key);
            }
        }

        foreach(var id in removeList)
        {
            mNoticeLog.Remove(id);
        }

        SaveNoticeLogToFile();
    }

    /// <summary>
    /// Overwrites the file with one tab-separated line per entry, in dictionary enumeration order,
    /// matching the split in LoadNoticeLogFromFile. An empty log produces an empty file.
    /// </summary>
    public void SaveNoticeLogToFile()
    {
        string[] lines = new string[mNoticeLog.Count];

        int count = 0;
        foreach(var item in mNoticeLog)
        {
            lines[count] = item.Key + "\t" + item.Value.ToString();
            ++count;
        }

        string filePath = Application.persistentDataPath + "/noticeLog.dat";

        File.WriteAllLines(filePath, lines);
    }
    #endregion

    public void StartFadeIn()
    {
        m_MainFrame.StartFadeIn(null);
    }

    public void StartFadeOut()
    {
        m_MainFrame.StartFadeOut(null, false);
    }

    public void SetScreenMessage(string strMsg)
    {
        if (m_MainFrame != null)
        {
            m_MainFrame.SetScreenMessage(strMsg);
        }
    }

    public bool IsMainFrameLoaded()
    {
        return m_MainFrame != null;
    }

    public void CheckMainFrame()
    {
        if (!IsMainFrameLoaded())
        {
            // LoadScene with only a scene name uses single mode, so every currently loaded scene
            // is replaced by the common scene.
            SceneManager.LoadScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._000_COMMON));
        }
    }

    /// <summary>
    /// Runs queued actions in FIFO order. Actions enqueued while draining, for example by an action
    /// calling DelayFunc with delay 0, also run in this call because Count is checked on each pass.
    /// An exception stops the loop and leaves later actions queued.
    /// </summary>
    public void ExcuteQueueImpements()
    {
        while (_queueImplements.Count > 0)
        {
            System.Action action = _queueImplements.Dequeue();
            action();
        }
    }

    //macro [ Delay ]
    public Coroutine DelayFunc(MonoBehaviour context, float delay, System.Action action)
    {
        // A positive delay starts the wait on the given context, so it ends without running the
        // action if that object is disabled or destroyed first. Otherwise the action is queued and
        // null is returned, which means StopFunc cannot cancel it.
        if (delay > 0.0f)
        {
            return context.StartCoroutine(DelayFuncCourutine(delay, action));
        }
        else
        {
            _queueImplements.Enqueue(action);
        }
        
        return null;
    }

    public Coroutine DelayFunc(float delay, System.Action action)
    {
        // Same as the overload above, but the main frame is the host. With a positive delay and no
        // active frame, the action is dropped after a warning; for example, delay 0.5 with the
        // frame inactive runs nothing.
        if (delay > 0.0f)
        {
            if (m_MainFrame != null && m_MainFrame.gameObject.activeInHierarchy)
            {
                return m_MainFrame.StartCoroutine(DelayFuncCourutine(delay, action));
            }
            else
            {
                Debug.LogWarning("[DelayFunc] MBGlobal.DelayFunc Dont Run.");
            }
        }
        else
        {
            _queueImplements.Enqueue(action);
        }

        return null;
    }

    public Coroutine DelayFunc(IEnumerator coroutine)
    {
        // Starts the coroutine on the main frame; with no frame it returns null and the enumerator
        // never runs.
        if(m_MainFrame != null)
        {
            return m_MainFrame.StartCoroutine(coroutine);
        }
        return null;
    }

    /// <summary>
    /// Itself an iterator, so nothing happens until the caller runs it as a coroutine. It waits for
    /// the inner coroutine only when the frame is present and active, and otherwise skips it. It
    /// then waits one more frame and calls complet either way.
    /// </summary>
    public IEnumerator DelayFunc(IEnumerator coroutine, System.Action complet)
    {
        if (m_MainFrame != null && m_MainFrame.gameObject.activeInHierarchy)
        {
            yield return m_MainFrame.StartCoroutine(coroutine);
        }

        yield return null;

        if (complet != null)
            complet();
    }

    public void StopFunc(Coroutine reserved)
    {
        // Null-safe. It stops only coroutines started on the main frame, not ones started on
        // another context by the first DelayFunc overload.
        if (reserved != null && m_MainFrame != null)
        {
            m_MainFrame.StopCoroutine(reserved);
        }
    }

    private IEnumerator DelayFuncCourutine(float delay, System.Action action)
    {
        // WaitForSeconds counts scaled time, so with Time.timeScale at 0 the action does not run
        // until time resumes.
        yield return new WaitForSeconds(delay);

        action();
    }

    public static void StopFadeInOut(GameObject obj)
    {
        // Stops every coroutine on the widget, fades included, leaving alpha wherever it was, and
        // never calls their onComplete.
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget == null)
            return;
        widget.StopAllCoroutines();
    }

    public static void FadeIn(GameObject obj, float fadeTime, float startAlpha, System.Action onComplete)
    {
        // Does nothing when the object has no UIWidget. The fade runs on the widget itself, so it
        // stops along with that widget.
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget == null)
            return;
        AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1.0f, 1.0f);
        widget.StartCoroutine(DoFadeInSingle(widget, fadeTime, fadeCurve, startAlpha, onComplete));
    }

    private static IEnumerator DoFadeInSingle(UIWidget uiWidgets, float fadeTime, AnimationCurve fadeCurve, float startAlpha, System.Action onComplete)
    {
        // The target is the current color at alpha 1. The start alpha is startAlpha when it is
        // non-negative, or the widget's current alpha otherwise.
        Color endCol = uiWidgets.color;
        endCol.a = 1.0f;
        Color startCol = uiWidgets.color;
        if (startAlpha >= 0.0f)
            startCol.a = startAlpha;

        float fTimer = 0.0f;
        // With fadeTime 0 or less the loop is skipped: no alpha is written, not even startAlpha,
        // and onComplete runs at once.
        while (fTimer < fadeTime)
        {
            fTimer += Time.deltaTime;

            // With fadeTime 0.5 and start alpha 0, after 0.25 s the ratio is 0.5 and the ease
            // curve gives 0.5, so alpha is 0.5. Color.Lerp clamps its factor, so an overshooting
            // last frame lands exactly on 1.
            Color col = Color.Lerp(startCol, endCol, fadeCurve.Evaluate(fTimer / fadeTime));
            
            // Only alpha is replaced, so RGB changes made by others during the fade are kept.
            Color curCol = uiWidgets.color;
            curCol.a = col.a;
            uiWidgets.color = curCol;

            yield return null;
        }
        if (onComplete != null)
            onComplete();
    }

    public static void FadeOut(GameObject obj, float fadeTime, System.Action onComplete)
    {
        UIWidget widget = obj.GetComponent<UIWidget>();
        if (widget == null)
            return;
        AnimationCurve fadeCurve = AnimationCurve.EaseInOut(0f, 0f, 1.0f, 1.0f);
        widget.StartCoroutine(DoFadeOut(widget, fadeTime, fadeCurve, onComplete));
    }

    private static IEnumerator DoFadeOut(UIWidget uiWidgets, float fadeTime, AnimationCurve fadeCurve, System.Action onComplete)
    {
        // Fades from the widget's current alpha to 0 along the same ease curve as DoFadeInSingle.
        // It has no start alpha parameter, and fadeTime 0 or less likewise skips straight to
        // onComplete.
        Color endCol = uiWidgets.color;
        endCol.a = 0.0f;
        Color startCol = uiWidgets.color;

        float fTimer = 0.0f;
        while (fTimer < fadeTime)
        {
            fTimer += Time.deltaTime;

            Color col = Color.Lerp(startCol, endCol, fadeCurve.Evaluate(fTimer / fadeTime));
            
            Color curCol = uiWidgets.color;
            curCol.a = col.a;
            uiWidgets.color = curCol;

            yield return null;
        }
        if (onComplete != null)
            onComplete();
    }

    public bool CanBuyFreeShopItem(MB_SHOP_TYPE_ITEM type, int itemId)
    {
        // True only when the item is in the free list matching the type and its pack info has
        // userCount above 0. Any type other than the four free pack kinds gives false.
        MBShopItem shopItem = GetFreeShopItem(type, itemId);
        if (shopItem == null)
        {
            return false;
        }

        MBFreePackInfo freePackInfo = GetFreePackInfo(itemId);
        if (freePackInfo == null)
        {
            return false;
        }

        if (freePackInfo.userCount > 0)
        {
            return true;
        }

        return false;
    }

    public bool HasBuildingFreeItem()
    {
        MBShopItem shopItem;
        MBFreePackInfo freePackInfo;
        // Items with no pack info are skipped; the first item with a positive count returns true.
        for (int i = 0, cnt = mListShopFreeBuildingPack.Count; i < cnt; ++i)
        {
            shopItem = mListShopFreeBuildingPack[i];
            freePackInfo = GetFreePackInfo(shopItem.nID);
            if (freePackInfo == null)
                continue;
            if (freePackInfo.userCount <= 0)
                continue;
            return true;
        }
        return false;
    }

    public bool HasCharacterFreeItem()
    {
        MBShopItem shopItem;
        MBFreePackInfo freePackInfo;
        for (int i = 0, cnt = mListShopFreeCharacterPack.Count; i < cnt; ++i)
        {
            shopItem = mListShopFreeCharacterPack[i];
            freePackInfo = GetFreePackInfo(shopItem.nID);
            if (freePackInfo == null)
                continue;
            if (freePackInfo.userCount <= 0)
                continue;
            return true;
        }
        return false;
    }

    public MBShopItem GetFreeShopItem(MB_SHOP_TYPE_ITEM type, int itemId)
    {
        // Premium free types are looked up in the same lists as the basic ones, and the first item
        // with a matching nID wins.
        if (type == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK ||
            type == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK)
        {
            for (int i = 0; i < mListShopFreeBuildingPack.Count; ++i)
            {
                if (itemId == mListShopFreeBuildingPack[i].nID)
                {
                    return mListShopFreeBuildingPack[i];
                }
            }
        }
        else if (type == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK ||
            type == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK)
        {
            for (int i = 0; i < mListShopFreeCharacterPack.Count; ++i)
            {
                if (itemId == mListShopFreeCharacterPack[i].nID)
                {
                    return mListShopFreeCharacterPack[i];
                }
            }
        }
        return null;
    }

    public MBFreePackInfo GetFreePackInfo(int itemId)
    {
        // Linear search; if ids repeat, the first entry wins.
        for (int i = 0; i < mListFreePackInfo.Count; ++i)
        {
            if (itemId == mListFreePackInfo[i].id)
            {
                return mListFreePackInfo[i];
            }
        }
        return null;
    }

    public MBPackageInfo GetPackageInfo(int itemId)
    {
        MBPackageInfo packageInfo = null;
        for (int i = 0; i < Instance().mListPackageInfo.Count; ++i)
        {
            if (Instance().mListPackageInfo[i].id == itemId)
            {
                packageInfo = Instance().mListPackageInfo[i];
                break;
            }
        }

        return packageInfo;
    }

    public int GetBuildingFreePackCount()
    {
        int ret = 0;

        MBShopItem shopItem;
        MBFreePackInfo freePackInfo;
        // Items without pack info add nothing, and pack info whose id has no item in this list is
        // ignored. For example, counts 2 and 1 plus an item without info give 3.
        for (int i = 0, cnt = Instance().mListShopFreeBuildingPack.Count; i < cnt; ++i)
        {
            shopItem = Instance().mListShopFreeBuildingPack[i];
            freePackInfo = Instance().GetFreePackInfo(shopItem.nID);
            if (freePackInfo == null)
                continue;
            ret += freePackInfo.userCount;
        }
        return ret;
    }

    public int GetCharacterFreePackCount()
    {
        int ret = 0;

        MBShopItem shopItem;
        MBFreePackInfo freePackInfo;
        for (int i = 0, cnt = Instance().mListShopFreeCharacterPack.Count; i < cnt; ++i)
        {
            shopItem = Instance().mListShopFreeCharacterPack[i];
            freePackInfo = Instance().GetFreePackInfo(shopItem.nID);
            if (freePackInfo == null)
                continue;
            ret += freePackInfo.userCount;
        }
        return ret;
    }

    public void UpdateStoreFreePackCount()
    {
        // Writes through Val into the singleton's MBInt counters, replacing their -1 start value.
        Instance().nBuildingFreePack.Val = Instance().GetBuildingFreePackCount();
        Instance().nCharacterFreePack.Val = Instance().GetCharacterFreePackCount();
    }


    public void UpdateFreePackTime()
    {
        bool isUpdate = false;
        for(int i = 0, cnt = mListFreePackInfo.Count; i < cnt; ++i)
        {
            MBFreePackInfo freePackInfo = mListFreePackInfo[i];
            // A nextAddtime of 0 or less means no refill is pending. For example, nextAddtime 1000
            // at now 1005 with userCount 2 and maxCount 3 becomes 3 and resets to 0. Only one pack
            // is added however long ago the time passed, and nothing more is added until something
            // sets a new nextAddtime.
            if (freePackInfo.nextAddtime > 0)
            {
                int remain = (int)(freePackInfo.nextAddtime - MBUtil.UnixTimeNow());
                if (remain <= 0)
                {
                    freePackInfo.nextAddtime = 0;
                    freePackInfo.userCount++;
                    if (freePackInfo.userCount > freePackInfo.maxCount)
                    {
                        freePackInfo.userCount = freePackInfo.maxCount;
                    }
                    isUpdate = true;
                }
            }
        }
        // Totals are recomputed only when at least one pack was added.
        if (isUpdate == true)
        {
            UpdateStoreFreePackCount();
        }      
    }

    public void CompareDiceMissionList(SimpleJSON.JSONArray newDiceMissionList, System.Action noneMissionFunc)
    {
        List<int> havingDiceMissionIDs = new List<int>();   //보유중인 주사위 미션ID
        List<int> newDiceMissionIDs = new List<int>();      //신규획득한 주사위 미션ID
        // Read before SetDiceMissionList runs, so the decision to show popups uses the flag as it
        // stood before this update.
        bool isCheckAlready = MBUserInfo.Instance.alreadyMissionCheck;
        foreach (System.Collections.Generic.KeyValuePair<int, MBDiceMission> kvp in MBUserInfo.Instance.DiceMissionList)
        {
            // This snapshot must be taken before the update; otherwise missions completed by it
            // would look as if they were already held.
            if (kvp.Value != null && kvp.Value.IsComplete == true)
            {
                havingDiceMissionIDs.Add(kvp.Value.ID);
            }
        }
        //기존 주사위 미션 진행상황 갯수갱신
        MBUserInfo.Instance.SetDiceMissionList(newDiceMissionList);
        // 새로운 미션 비교 수행 부분 - 미완료 -> 완료 조건일 때 얻은 주사위 미션 수집,
        // 이미 보유 중인 주사위 미션은 제외
        // IsHaveDice() 로 판정해서 주사위 보유중인 미션ID는 제외시키기
        foreach (KeyValuePair<int, MBDiceMission> kvp in MBUserInfo.Instance.DiceMissionList)
        {
            // A mission counts as new only if it is complete now, was not complete before the
            // update and its dice is not already retained.
            if (kvp.Value != null && kvp.Value.IsComplete == true && havingDiceMissionIDs.Contains(kvp.Value.ID) == false && isHaveDice(kvp.Value.ID) == false)
                newDiceMissionIDs.Add(kvp.Value.ID);
        }
        // With no new missions, or the flag off, noneMissionFunc runs at once; otherwise it runs
        // after the last popup closes.
        if (newDiceMissionIDs.Count > 0 && isCheckAlready)
        {
            OpenDiceMissionPop(newDiceMissionIDs, noneMissionFunc);
        }
        else
        {
            if (noneMissionFunc != null)
                noneMissionFunc();
        }
    }
    /// <summary>
    /// 이미 가지고 있는 주사위인지 판정 | 갖고있다면 true return
    /// </summary>
    /// <param name="missionID"></param>
    /// <returns></returns>
    bool isHaveDice(int missionID)
    {
        // The first dice whose mission id matches decides the answer through its IsRetain; later
        // matches are not checked.
        for (int i = 0; i < MBUserInfo.Instance.listDice.Count; i++)
        {
            MBDiceData diceData = MBUserInfo.Instance.listDice[i].GetDiceData();
            if (diceData != null && diceData.m_mission_id == missionID)
                return MBUserInfo.Instance.listDice[i].IsRetain;
        }
        return false;
    }

    void OpenDiceMissionPop(List<int> diceMissionIDs, System.Action CloseCallback)
    {
        // The caller's list is consumed from the front. If the first id maps to no dice data,
        // nothing is shown and CloseCallback is not called.
        MBDiceData diceData = GetDiceDataIDByMissionID(diceMissionIDs[0]);
        if (diceData != null)
        {
            diceMissionIDs.RemoveAt(0);
            // One popup a mission; the last one's close ends with CloseCallback.
            MBUIStateManager.Instance.PushPopupDiceMissionPopup(diceData, () =>
            {
                if (diceMissionIDs.Count > 0)
                    OpenDiceMissionPop(diceMissionIDs, CloseCallback);
                else if (CloseCallback != null)
                    CloseCallback();
            });
        }
    }

    MBDiceData GetDiceDataIDByMissionID(int missionID)
    {
		for (int i = 0; i < MBUserInfo.Instance.listDice.Count; i ++)
        {
            MBDiceData diceData = MBUserInfo.Instance.listDice[i].GetDiceData(); 
            if (diceData != null && diceData.m_mission_id == missionID)
                return diceData;
        }
        return null;
    }

    /// <summary>
    /// Grades 2 through 8 get fixed colors, with 3-4, 5-6 and 7-8 sharing one each; any other grade
    /// gets the light blue default. Channels are 0-255 values divided by 255, so grade 4 gives
    /// (234, 61, 75)/255 with alpha 1.
    /// </summary>
    public static Color GetProfileBgColor(int grade)
    {
        switch (grade)
        {
            case 2: // A
                return new Color(0/255f, 138/255f, 242/255f);
            case 3:
            case 4:
                return new Color(234/255f, 61/255f, 75/255f);
            case 5:
            case 6:
                return new Color(146/255f, 70/255f, 200/255f);
            case 7:
            case 8:
                return new Color(245/255f, 191/255f, 27/255f);
        }
        return new Color(142/255f, 200/255f, 228/255f);
    }

    public static string GetRewardIconSpriteName(MB_SHOP_TYPE_ITEM type)
    {
        // Checked in order: type values 7001 to 7023 always use one icon, then a server-provided
        // icon id from mDicItemTypeInfo, then the fixed switch, and finally an empty string. A
        // type in the dictionary therefore overrides its switch entry.
        int v = (int)type;
        
        if (v >= 7001 && v <= 7023)
        {
            return "icon_reward_06";
        }

        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)type))
        {
            return FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)type].nIconID);
        }
        
        switch (type)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:                        return "icon_reward_02";
            case MB_SHOP_TYPE_ITEM.DIAMOND:                     return "icon_reward_01";
            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:                 return "icon_reward_08";
            case MB_SHOP_TYPE_ITEM.ENERGY:                      return "icon_reward_03";
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:         return "icon_reward_05";
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM: return "icon_reward_04";
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD:              return "icon_reward_05";
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND:  return "icon_reward_04";
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_APLUS:   return "icon_reward_04";
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:          return "icon_reward_07";
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:  return "icon_reward_06";
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD:               return "icon_reward_07";
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND:   return "icon_reward_06";
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:                return "icon_reward_03";
            case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK:
                return "icon_reward_07";
            case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK:
                return "icon_reward_10";
            case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK:
                return "icon_reward_10";
            case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK:
                return "icon_reward_10";
            case MB_SHOP_TYPE_ITEM.EVENT_MONEY:
                return "icon_reward_21";
			case MB_SHOP_TYPE_ITEM.USER_EXP_POINT:
                return "icon_reward_25";
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_1:
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_2:
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_3:
                return "icon_reward_31";
        }

        return string.Empty;
    }

    public static string GetPriceIconSpriteName(MB_SHOP_TYPE_PRICE type)
    {
        // CASH shares the diamond icon; unlisted price types return an empty string.
        switch (type)
        {
            case MB_SHOP_TYPE_PRICE.GOLD:                   return "icon_con";
            case MB_SHOP_TYPE_PRICE.DIAMOND:                return "icon_ruby";
            case MB_SHOP_TYPE_PRICE.CASH:                   return "icon_ruby";
            case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:    return "Friendship_social";
        }

        return string.Empty;
    }

    public static string GetPriceIconSpriteNameNew(MB_SHOP_TYPE_PRICE type)
    {
        // Returns the same name as GetPriceIconSpriteName for every price type.
        switch (type)
        {
            case MB_SHOP_TYPE_PRICE.GOLD:                   return "icon_con";
            case MB_SHOP_TYPE_PRICE.DIAMOND:                return "icon_ruby";
            case MB_SHOP_TYPE_PRICE.CASH:                   return "icon_ruby";
            case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:    return "Friendship_social";
        }

        return string.Empty;
    }

    public static void SetCharacter(GameObject obj, int grade, string picUrl)
    {
        MBWidgetUtil.SetColor(obj, GetProfileBgColor(grade));
        // The object must have a direct child named "Img"; otherwise Find returns null and reading
        // gameObject throws. picUrl is used directly as a sprite name.
        UISprite sprite = obj.transform.Find("Img").gameObject.GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = picUrl;
        }
    }

    public int m_newsIndex = -1;

    // 위에 띄우는 UI의 panel depth
    public enum eDepthUI
    {
        _high_1 = 1000,
        _top_orange = 2000,
    }

    /// <summary>
    /// Checks a store purchase with the game server: the receipt goes with the item's buy request,
    /// and the server gives the item when the store accepts the receipt.
    /// </summary>
    public class EvxController
    {
        public void RequestBuyResultValidation(BuyItemResponse response, Action<NetResponse> onDone, string receiptData, string publicKey)
        {
            // The item is searched for first among diamond items and then among package items,
            // matching response.ItemId against nID.
            MBShopItem item = Instance().mListShopDiamond.Find(i => i.nID == response.ItemId);
            if (item == null)
                item = Instance().mListPackageItem.Find(i => i.nID == response.ItemId);

            // With no matching item, no server request is made and onDone receives the unchanged
            // response.
            if (item == null)
            {
                Debug.LogError("RequestBuyResultValidation : no shop item " + response.ItemId);
                if (onDone != null)
                    onDone(response);
                return;
            }

            // onDone travels on the response into MBNetworkHTTP's request. The coroutine runs on
            // the main frame, which must be set.
            response.onDone = onDone;
            IAPReceipt receipt = new IAPReceipt(string.Empty, InApp.ItemToProductId(item.nID), string.Empty, receiptData);
            Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, receipt, response));
        }
    }

    /// <summary>
    /// One controller per MBGlobal object; ResetInstance replaces it along with the rest of the
    /// state.
    /// </summary>
    private EvxController m_evxController = new EvxController();

    public EvxController GetEvxController()
    {
        return m_evxController;
    }
}
