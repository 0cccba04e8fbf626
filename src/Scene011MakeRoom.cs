using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Channel selection of the friendly wait room (Scene012WaitRoom.m_objChannel). The player picks
/// a game type with the match buttons and a money channel in the scroll list; choosing the centred
/// channel asks the web server for a room server, connects to it and joins a room of that channel.
/// It also tells the player how money moved between game money and safe money.
/// </summary>
public class Scene011MakeRoom : MonoBehaviour
{
    public enum TYPE_PLAYER
    {
        TWO = 2,
        THREE = 3,
        FOUR = 4,
    }

    public enum FM_MATCH_BTN_TYPE
    {
        Null = 0,
        Single_2,
        Single_3,
        Team,
        Couple,
    }

    [Header("[Channel]")]
    public UIScrollView m_uiScrollView;
    public UIGrid m_gridChannel;
    public GameObject m_objChannelModel;
    public GameObject m_objChangeNtf;              // 바이인 변경 알림

    [Header("[Match Button]")]
    public List<GameObject> m_listMatchBtnSelect = new List<GameObject>();  // FM_MATCH_BTN_TYPE - 1 순서
    public GameObject m_objCoupleRegisterBtn;

    [Header("[Tutorial]")]
    public List<GameObject> m_listTutoTarget = new List<GameObject>();     // Scene011_1 부터

    [HideInInspector] public int nRoomLevel = 0;
    [HideInInspector] public int nRoomMaxPlayer = (int)TYPE_PLAYER.TWO;
    [HideInInspector] public int nRoomType = (int)MB_TYPE_PLAY.SINGLE;

    const string PREF_MATCH_BTN = "MakeRoom_MatchBtn";

    private List<ChannelItem> m_listChannelItem = new List<ChannelItem>();
    private ChannelItem m_selectChannel = null;
    private FM_MATCH_BTN_TYPE m_eMatchBtn = FM_MATCH_BTN_TYPE.Null;
    private MB_TYPE_PLAY m_ePlayType = MB_TYPE_PLAY.SINGLE;
    private TYPE_PLAYER m_ePlayers = TYPE_PLAYER.TWO;

    private bool m_bClickJoinRoom = false;
    private bool m_bTcpConnect = false;
    private bool m_bJoinSent = false;
    private bool m_bLockBackkey = false;

    private Popup_ChannelSafeMoney m_popupSafeMoney = null;
    private double m_dLastMoney = -1;
    private double m_dLastSafeMoney = -1;

    private Dictionary<GameObject, Transform> m_dicTutoParent = new Dictionary<GameObject, Transform>();

    #region Properties
    /// <summary>
    /// Set when a channel was chosen; the join goes out once the room server is connected.
    /// </summary>
    public bool ClickJoinRoom
    {
        get { return m_bClickJoinRoom; }
        set
        {
            m_bClickJoinRoom = value;
            if (!value)
            {
                m_bJoinSent = false;
                m_bLockBackkey = false;
            }
        }
    }

    public bool TcpConnect
    {
        get { return m_bTcpConnect; }
        set { m_bTcpConnect = value; }
    }

    /// <summary>
    /// True while joining a room: the back key is ignored.
    /// </summary>
    public bool LockBackkey
    {
        get { return m_bLockBackkey; }
    }

    public MB_TYPE_PLAY SetPlayType
    {
        set
        {
            m_ePlayType = value;
            nRoomType = (int)value;
        }
    }

    public TYPE_PLAYER SetPlayers
    {
        set
        {
            m_ePlayers = value;
            nRoomMaxPlayer = (int)value;
        }
    }
    #endregion

    #region Unity
    void Update()
    {
        // Joins once per choice, as soon as the room server connection is up.
        if (m_bClickJoinRoom && m_bTcpConnect && !m_bJoinSent)
        {
            m_bJoinSent = true;
            MBNetworkTCP.SendJoinRoom((int)m_ePlayers, m_ePlayType, true, (MB_TYPE_CHANNEL)nRoomLevel);
        }
    }
    #endregion

    #region Channel list
    /// <summary>
    /// Fills the channel list from the room design (speed or normal channels), in display order,
    /// and centres the chosen channel.
    /// </summary>
    public void SetChannel()
    {
        List<ChannelInfo> listInfo = new List<ChannelInfo>(MBGlobal.Instance().IsSpeed
            ? MBDesignData.m_ChannelInfoManager.SpeedChannelList : MBDesignData.m_ChannelInfoManager.NormalChannelList);
        listInfo.Sort((a, b) => a.Seq.CompareTo(b.Seq));

        for (int i = 0; i < m_listChannelItem.Count; i++)
        {
            if (m_listChannelItem[i] != null)
                Destroy(m_listChannelItem[i].gameObject);
        }
        m_listChannelItem.Clear();
        m_selectChannel = null;

        if (m_objChannelModel == null || m_gridChannel == null)
            return;

        m_objChannelModel.SetActive(false);
        for (int i = 0; i < listInfo.Count; i++)
        {
            ChannelInfo info = listInfo[i];
            int nChannel = (int)info.ID;
            int nOpen = MBGamePlayManager.Instance().GetOpenGameMoneyChannel(nChannel);

            GameObject obj = (GameObject)Instantiate(m_objChannelModel);
            obj.transform.parent = m_gridChannel.transform;
            obj.transform.localScale = Vector3.one;
            obj.name = string.Format("Channel_{0:00}", nChannel);
            obj.SetActive(true);

            ChannelItem item = obj.GetComponent<ChannelItem>();
            item.Init(this, nChannel, nOpen, info.Min, info.Max, info.CardBuff, nOpen == (int)eGameMoneyChannel.AVAILABLE, false, null, info.NoOwnerLandSkip);
            m_listChannelItem.Add(item);

            if (nChannel == MBGamePlayManager.Instance().OpenChannelLevel)
                m_selectChannel = item;
        }

        if (m_selectChannel == null && m_listChannelItem.Count > 0)
            m_selectChannel = m_listChannelItem[0];

        m_gridChannel.Reposition();
        UpdateChannelEventIcon();
        StartCoroutine(SetCenter());
    }

    /// <summary>
    /// Opens or closes each channel by the room server's open list.
    /// </summary>
    public void UpdateChannelOpen()
    {
        for (int i = 0; i < m_listChannelItem.Count; i++)
        {
            ChannelItem item = m_listChannelItem[i];
            if (item == null)
                continue;

            item.nOpenFlag = MBGamePlayManager.Instance().GetOpenGameMoneyChannel(item.nIndex);
            if (item.nOpenFlag == (int)eGameMoneyChannel.AVAILABLE)
                item.Open();
            else
                item.RoomClose();
        }
    }

    /// <summary>
    /// Centres the scroll view on the chosen channel, after one frame so the grid is laid out.
    /// </summary>
    public IEnumerator SetCenter()
    {
        yield return null;

        if (m_selectChannel == null || m_uiScrollView == null || m_uiScrollView.panel == null)
            yield break;

        UIPanel panel = m_uiScrollView.panel;
        Transform panelTrans = panel.cachedTransform;
        Vector3[] corners = panel.worldCorners;
        Vector3 panelCenter = (corners[2] + corners[0]) * 0.5f;

        Vector3 offset = panelTrans.InverseTransformPoint(m_selectChannel.transform.position) - panelTrans.InverseTransformPoint(panelCenter);
        if (!m_uiScrollView.canMoveHorizontally) offset.x = 0f;
        if (!m_uiScrollView.canMoveVertically) offset.y = 0f;
        offset.z = 0f;

        SpringPanel.Begin(panel.cachedGameObject, panelTrans.localPosition - offset, 13f);
    }

    /// <summary>
    /// A channel off centre is brought to the centre; the centred one is joined when it is open.
    /// </summary>
    public void OnSelectChannel(GameObject objChannel)
    {
        ChannelItem item = (objChannel != null) ? objChannel.GetComponent<ChannelItem>() : null;
        if (item == null || m_bClickJoinRoom)
            return;

        if (item != m_selectChannel)
        {
            m_selectChannel = item;
            StartCoroutine(SetCenter());
            return;
        }

        if (item.nOpenFlag != (int)eGameMoneyChannel.AVAILABLE || m_eMatchBtn == FM_MATCH_BTN_TYPE.Null)
            return;

        nRoomLevel = item.nIndex;
        MBGamePlayManager.Instance().OpenChannelLevel = item.nIndex;
        MBGamePlayManager.Instance().SetPlayType(m_ePlayType);
        SetRoomServerInfo();
    }

    /// <summary>
    /// After a channel pass purchase: reopens the channels and the money flow.
    /// </summary>
    public void OnSafeMoney()
    {
        UpdateChannelOpen();
        StartCoroutine(FlowSafeMoney(false, false, false));
    }

    /// <summary>
    /// The buy-in (game money share) changed: the channel locks and the money flow are redone.
    /// </summary>
    public void OnBannedRefreshUserInfo()
    {
        UpdateChannelOpen();
        StartCoroutine(FlowSafeMoney(false, false, false));
    }

    /// <summary>
    /// The buy-in settings are open: the note that the buy-in changed is read.
    /// </summary>
    public void OnClickedBuyInChangeMoneyNtf()
    {
        if (m_objChangeNtf != null)
            m_objChangeNtf.SetActive(false);
    }

    void UpdateChannelEventIcon()
    {
        ChannelItem.GameMode eMode = ChannelItem.GameMode.None;
        switch (m_eMatchBtn)
        {
            case FM_MATCH_BTN_TYPE.Single_2: eMode = ChannelItem.GameMode.Single_2; break;
            case FM_MATCH_BTN_TYPE.Single_3: eMode = ChannelItem.GameMode.Single_3; break;
            case FM_MATCH_BTN_TYPE.Team: eMode = ChannelItem.GameMode.Team; break;
            case FM_MATCH_BTN_TYPE.Couple: eMode = ChannelItem.GameMode.Couple; break;
        }

        for (int i = 0; i < m_listChannelItem.Count; i++)
        {
            if (m_listChannelItem[i] != null)
                m_listChannelItem[i].SetEventIcon(eMode, null);
        }
    }
    #endregion

    #region Match buttons
    /// <summary>
    /// Restores the game type chosen last time (kept in PlayerPrefs) and fills the channel list.
    /// </summary>
    public void LoadRoomInfoAndBTSetting()
    {
        int nSaved = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID(PREF_MATCH_BTN), (int)FM_MATCH_BTN_TYPE.Single_2);
        FM_MATCH_BTN_TYPE eBtn = (FM_MATCH_BTN_TYPE)nSaved;
        // 커플 등록 전이면 커플전은 고를 수 없음
        if (eBtn == FM_MATCH_BTN_TYPE.Couple && !IsCoupleRegistered())
            eBtn = FM_MATCH_BTN_TYPE.Single_2;

        SetMatchBtn(eBtn);
        UpdateCouplePlayerRegisterBtn();
        SetChannel();
    }

    /// <summary>
    /// Selects a game type: two or three player single game, team game, or couple game (a team
    /// game of four). Null clears the choice.
    /// </summary>
    public void SetMatchBtn(FM_MATCH_BTN_TYPE eBtn)
    {
        m_eMatchBtn = eBtn;

        for (int i = 0; i < m_listMatchBtnSelect.Count; i++)
        {
            if (m_listMatchBtnSelect[i] != null)
                m_listMatchBtnSelect[i].SetActive(i == (int)eBtn - 1);
        }

        switch (eBtn)
        {
            case FM_MATCH_BTN_TYPE.Single_2:
                SetPlayType = MB_TYPE_PLAY.SINGLE;
                SetPlayers = TYPE_PLAYER.TWO;
                break;
            case FM_MATCH_BTN_TYPE.Single_3:
                SetPlayType = MB_TYPE_PLAY.SINGLE;
                SetPlayers = TYPE_PLAYER.THREE;
                break;
            case FM_MATCH_BTN_TYPE.Team:
            case FM_MATCH_BTN_TYPE.Couple:
                SetPlayType = MB_TYPE_PLAY.TEAM;
                SetPlayers = TYPE_PLAYER.FOUR;
                break;
        }

        MBGamePlayManager.Instance().IsClinetCouple = (eBtn == FM_MATCH_BTN_TYPE.Couple);

        if (eBtn != FM_MATCH_BTN_TYPE.Null)
            PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(PREF_MATCH_BTN), (int)eBtn);

        UpdateChannelEventIcon();
    }

    /// <summary>
    /// Couple game: a player not registered yet registers first.
    /// </summary>
    public void OnClickedCouple()
    {
        if (!IsCoupleRegistered())
        {
            MBUIStateManager.Instance.PushState(new MBUIStateMessage(FMCoupleRegist.StateName), FM_COMMON_POPUPTYPE.Null);
            return;
        }

        SetMatchBtn(FM_MATCH_BTN_TYPE.Couple);
    }

    /// <summary>
    /// The register button shows until the player's couple profile is registered.
    /// </summary>
    public void UpdateCouplePlayerRegisterBtn()
    {
        if (m_objCoupleRegisterBtn != null)
            m_objCoupleRegisterBtn.SetActive(!IsCoupleRegistered());
    }

    bool IsCoupleRegistered()
    {
        return FMRecommandCouple.s_MyData != null && FMRecommandCouple.s_MyData.gender != 0;
    }
    #endregion

    #region Room server
    public void TcpConnectInit()
    {
        m_bTcpConnect = false;
        ClickJoinRoom = false;
    }

    /// <summary>
    /// Asks the web server for a room server of the chosen type and channel, then connects. A game
    /// still running restarts the game; no room server ends the join with a notice.
    /// </summary>
    public void SetRoomServerInfo()
    {
        ClickJoinRoom = true;
        m_bLockBackkey = true;
        StartCoroutine(ReceiveServerInfo());
    }

    IEnumerator ReceiveServerInfo()
    {
        if (MBNetworkTcpManager.Instance().IsConnected())
        {
            MBNetworkTcpManager.Instance().Disconnect();
        }
        m_bTcpConnect = false;

        int nTcpType = -1;
        bool bFail = false;
        MB_TYPE_CHANNEL eChannel = (MB_TYPE_CHANNEL)nRoomLevel;

        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRoomServerInfo(m_ePlayType, m_ePlayers, eChannel,
            new NetResponse(result =>
            {
                if (result.isSuccess() && result.retdata["tcp_type"] != null)
                    nTcpType = result.retdata["tcp_type"].AsInt;
                else
                    bFail = !result.isSuccess();
            })));

        if (nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_ALIVE_ROOM_FOUND)
        {
            ClickJoinRoom = false;
            MBUtil.RestartGame();
            yield break;
        }

        if (bFail || nTcpType == (int)MBConst.JOINROOM_PACKEY_TYPE.TYPE_NO_ROOM_FOUND)
        {
            ClickJoinRoom = false;
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_error_no_room, MBText.popup_error_no_room);
            yield break;
        }

        MBNetworkTcpManager.Instance().Connection(0);
    }
    #endregion

    #region Safe money
    /// <summary>
    /// Shows how money moved between game money and safe money since the last look: safe money
    /// that grew went in (bIn forces that view), safe money that shrank came out (bOut). On the
    /// first look, or with no change, nothing shows unless forced.
    /// </summary>
    public IEnumerator FlowSafeMoney(bool bIn, bool bOut, bool bReWait)
    {
        // 서버 갱신 후 확인
        yield return null;

        double dMoney = MBUserInfo.Instance.dGame_Money;
        double dSafeMoney = MBUserInfo.Instance.dGame_Safe_Money;
        double dOldMoney = (m_dLastMoney < 0) ? dMoney : m_dLastMoney;
        double dOldSafeMoney = (m_dLastSafeMoney < 0) ? dSafeMoney : m_dLastSafeMoney;

        m_dLastMoney = dMoney;
        m_dLastSafeMoney = dSafeMoney;

        bool bMovedIn = bIn || dSafeMoney > dOldSafeMoney;
        bool bMovedOut = bOut || dSafeMoney < dOldSafeMoney;
        if (!bMovedIn && !bMovedOut)
            yield break;

        CloseFlowSafeMoneyPopups();
        int nChannel = bReWait ? (int)MBGamePlayManager.Instance().m_eTypeChannel : nRoomLevel;
        m_popupSafeMoney = MBUIStateManager.Instance.PushPopupChannelSafeMoney(bMovedIn, nChannel, dOldMoney, dMoney, dOldSafeMoney, dSafeMoney,
            () => { m_popupSafeMoney = null; });
    }

    public void CloseFlowSafeMoneyPopups()
    {
        if (m_popupSafeMoney != null)
        {
            m_popupSafeMoney.CloseStart();
            m_popupSafeMoney = null;
        }
    }
    #endregion

    #region Popups
    public void CloseGuidePopup()
    {
        ClosePopup(FMCoupleGuide.StateName);
    }

    public void CloseCoupleRegistPop()
    {
        ClosePopup(FMCoupleRegist.StateName);
    }

    public void CloseCoupleMyProfile()
    {
        ClosePopup(FMCoupleMyprofile.StateName);
    }

    void ClosePopup(string strStateName)
    {
        MBPopupLayer popup = MBUIStateManager.Instance.GetLoadedPopup(strStateName) as MBPopupLayer;
        if (popup != null && popup.gameObject.activeInHierarchy)
        {
            popup.CloseStart();
        }
    }

    /// <summary>
    /// The channel list leaves the screen: its popups close and a pending choice is dropped.
    /// </summary>
    public void Close()
    {
        CloseFlowSafeMoneyPopups();
        CloseGuidePopup();
        CloseCoupleRegistPop();
        CloseCoupleMyProfile();
        m_bJoinSent = false;
    }

    /// <summary>
    /// Back key in the channel list: closes an open popup first, otherwise leaves for the main
    /// menu. Ignored while joining.
    /// </summary>
    public void OnClickedBackKey()
    {
        if (m_bLockBackkey)
            return;

        string[] popups = { FMCoupleGuide.StateName, FMCoupleRegist.StateName, FMCoupleMyprofile.StateName };
        for (int i = 0; i < popups.Length; i++)
        {
            MBPopupLayer popup = MBUIStateManager.Instance.GetLoadedPopup(popups[i]) as MBPopupLayer;
            if (popup != null && popup.gameObject.activeInHierarchy)
            {
                popup.CloseStart();
                return;
            }
        }

        if (MBSceneManager.Instance().IsSceneMove)
            return;

        MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
    }
    #endregion

    #region Tutorial
    /// <summary>
    /// During the channel tutorial the part the balloon points at is lifted under the balloon so
    /// it shows over the dim; false puts it back.
    /// </summary>
    public void ChangeLayerTuto(bool bChange, FM_MENU_TUTOBALLOON eType, GameObject objBalloon)
    {
        int nIdx = (int)eType - (int)FM_MENU_TUTOBALLOON.Scene011_1;
        if (nIdx < 0 || nIdx >= m_listTutoTarget.Count || m_listTutoTarget[nIdx] == null)
            return;

        GameObject objTarget = m_listTutoTarget[nIdx];
        if (bChange)
        {
            if (objBalloon == null)
                return;

            if (!m_dicTutoParent.ContainsKey(objTarget))
                m_dicTutoParent.Add(objTarget, objTarget.transform.parent);
            MBUtil.ChangeParent(objBalloon, objTarget, true);
        }
        else if (m_dicTutoParent.ContainsKey(objTarget))
        {
            MBUtil.ChangeParent(m_dicTutoParent[objTarget].gameObject, objTarget, true);
            m_dicTutoParent.Remove(objTarget);
        }
    }
    #endregion

    /// <summary>
    /// Whether the player owns the building card of this card id.
    /// </summary>
    public static bool IsContain(int nCardId)
    {
        return MBUserInfo.Instance.listCard.Exists(card => card.m_nId == nCardId);
    }
}
