/*
 * Drives a lobby scene that switches between a channel picker and a four-seat waiting room. It
 * keeps seat states, friend invites, the random item card, ready countdowns and stalled-matching
 * prompts in step with a TCP room server. Outgoing requests go through SendNetworkReq, which
 * allows one pending request at a time in m_eNetworkState and queues the rest for Update to send
 * once a Recv handler sets the state back to eNone. Incoming replies arrive through the public
 * Recv methods, which update m_dicSeatState, the invite dictionaries and the player list;
 * RefreshRoomPlayerInfo then rebuilds the seat widgets, the owner controls and the countdown
 * coroutines. Awake builds the item card wrapper and the mission rows that OnEnable and Start use,
 * and ClearRoomInfo resets the per-room state when the player leaves.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Scene012WaitRoom : MBSceneUIState
{
    #region Networking.
    //! @brief 요청별 응답 완료 콜백 목록.
    private Dictionary<MB_TCP_MSG_TYPE, RecvFinishedAction> m_dicFinishedAction = new Dictionary<MB_TCP_MSG_TYPE, RecvFinishedAction>();

    //! @brief 현재 초대 처리중인 유저 UID.
    private string m_strCurrentInviteUID = string.Empty;
    #endregion

    #region [Member Variables]
    private const int SHOW_BEST_NATION_CNT = 3;
    private const int PLAYER_WAIT_POS_CNT = 4;

    //! @brief 준비 카운트다운 알림을 띄우는 시간.
    private const float WAITFORALERTTIME = 10f;

    //! @brief 대기 자리 변경 상태.
    public enum eChangeWaitPos : int
    {
        /// <summary>
        /// Returned by IsChangePlayer for one seat: eNone when the same UID still sits there,
        /// eChangeNone when the seat is now empty or has no UID, eChangePlayer when a different UID
        /// sits there, and eNoData when no earlier UID was recorded for that position.
        /// </summary>
        eNone = 0,
        eChangeNone = 1,
        eChangePlayer = 2,
        eNoData = 3,
    }

    //! @brief 대기방 현재 모드 정보.
    public static WAIT_ROOM_MODE OpenState = WAIT_ROOM_MODE.eChannel;

    //! @brief 게임시작 준비.
    public static bool m_isStartGame = false;

    //! @brief 게임 재시작 상태 처리.
    public static bool m_bRewait = false;

    //! @brief 주인이 바뀌는 상황에서 변경상태를 확인용.
    public static Dictionary<int, string> m_charDataBefore = new Dictionary<int, string>();

    //! @brief 채널 이벤트 아이콘 정보.
    public Dictionary<string, List<int>> m_dicChannelEventIcon = new Dictionary<string, List<int>>();

    //! @brief 최초 데이터가 갱신됨.
    private bool m_bFirstRefresh = true;

    //! @brief 게임시작을 기다리는 시간 기본값.
    public static float WAITFORREADYTIME_OWNER = 30.0f;
    /// <summary>
    /// Countdown length for guests. RefreshRoomPlayerInfo passes WAITFORREADYTIME_OWNER to
    /// CheckAllReady when the local player owns the room and this value otherwise. Both are static,
    /// so a change made anywhere applies to every later refresh, in any instance.
    /// </summary>
    public static float WAITFORREADYTIME = 30.0f;

    //! @brief 현재 방장 정보.
    private MBChessManRoomInfo m_currentOwner = null;

    //! @brief 초대 실패 팝업.
    private MBBasicBtn1Popup m_invitePopupFailed = null;

    //! @brief 튜토리얼 가이드.
    GameObject objEventGuide = null;

    //! @brief 자동매칭 정보 표시.
    public GameObject m_objAutoMatchingInfo;

    //! @brief 채널 선택 UI.
    [Header("[Channel]")]
    public Scene011MakeRoom m_objChannel = null;
    /// <summary>
    /// Shown while the channel picker is active and hidden when the waiting room takes over;
    /// OnSelectChannelMode, OnWaitRoomMode and Enter_WaitRoomMode flip it together with the channel
    /// panel position.
    /// </summary>
    public GameObject m_bottomUIInChannel;
    public GameObject m_objTutorialEffectForChannel;

    //! @brief 입장머니 부족 팝업 표시 여부.
    public bool bNotEnoughMoneyPopup = false;

    /// @brief 현재 모드 (채널 선택 / 대기방).
    [Header("[Main]")]
    public WAIT_ROOM_MODE m_eState;

    //! @brief 준비 카운트다운 알림.
    public GameObject m_readyAlertPop = null;

    //! @brief 채널 알림 팝업.
    public GameObject m_channelAlertPop = null;

    //! @brief 준비 카운트다운 문구.
    public UILabel m_readyAlertLabel = null;

    //! @brief 채널 알림 문구.
    public UILabel m_channelAlertLabel = null;

    //! @brief 예치금 처리 팝업.
    public GameObject m_buyInAlertPop = null;

    //! @brief 예치금 팝업 내용.
    public UILabel m_buyInAlertLabel = null;

    public Animator m_animChangeMode = null;

    public Light m_lightDice;
    
    //! @brief 튜토리얼 이펙트.
    GameObject m_objEventTutorial = null;

    //! @brief 내 플레이어 정보.
    [HideInInspector]
    public MBChessManRoomInfo m_MyRoomInfo = null;

    /// <summary>
    /// m_objWaitRoom is parked 3000 units below its place on entry and moved to the origin by
    /// ActiveOnBottomUI once a server-driven refresh has landed, so the room stays off screen while
    /// its seat data is still missing.
    /// </summary>
    [Header("[WaitRoom]")]
    public GameObject m_objWaitRoom;
    /// <summary>
    /// UpdateRoomTitle replaces this with the Label under RoomInfo_new when that child exists, so
    /// the inspector value is only used when the child is absent.
    /// </summary>
    public UILabel m_lbChannelGrade;
    public UISprite m_sprGameStartText;
    public UISprite m_sprGameStartBg;
    public GameObject m_sprGameStartTwinkel;
    /// <summary>
    /// The button, its collider and the sprites below are switched together by SetStartButton; the
    /// owner and the guests share the same widget with different sprite names.
    /// </summary>
    public UIButton m_GameStartBT;
    public BoxCollider m_startBoxCollider;
    /// <summary>
    /// Original parents recorded in Start, so that ChangeLayerTuto and ChangeLayerStartTuto can put
    /// the item button, its tutorial effect and the start button back after lifting them under the
    /// tutorial guide.
    /// </summary>
    private GameObject m_objRandomParent;
    private GameObject m_objStartParent;
    /// <summary>
    /// The same list object that SetFriendListinfo filters in place, so entries removed there are
    /// also missing from what OnClickedFriendShow passes to the friend card popup.
    /// </summary>
    private List<WaitRoomFriendInfo> m_listFriendInWaitRoom;
    public GameObject m_bottomUI;
    public UIToggle m_toggleTeamInfo;

    [Header("[RandomItemUI]")]
    public UILabel m_lbItemPrice;
    public UILabel m_lbItemDesc;
    public UIButton m_btnRandomItemBuy;
    public TweenScale m_tweenRandomItemButton;
    public GameObject m_objRandomItemAnim;
    public GameObject m_objDisableButton;
    public UISprite m_sprItemBg;
    public UISprite m_sprItem;
    public UIToggledObjects m_togglePurchaseButton;
    public GameObject m_objTutorialEffectForItem;
    public GameObject m_buyEff;
    /// <summary>
    /// Bundles the widgets, button state and shop entry of the random item card. It is built once
    /// in Awake and read by nearly every item method, so none of those can run before Awake.
    /// </summary>
    private WaitRoomItemUI m_uiRoomItemButton;
    /// <summary>
    /// Last purchase reply recorded by RecvResultRoomBuyItem; it is created on first use and
    /// overwritten on each reply.
    /// </summary>
    private RcvRoomBuyItem m_rcvBuyItemInfo;
    /// <summary>
    /// True until the first card flip in SetBuyRandomItemEff. While it is true, that coroutine
    /// skips its half-second minimum delay, so the first flip after entering plays as soon as the
    /// card is visible.
    /// </summary>
    private bool isFirstInWaitRoom;

    [Header("[WaitPositionUI]")]
    public MBWaitCharacterUi[] m_waitCharUI;
    /// <summary>
    /// Two info panels for private rooms; SetMatchingInfo shows the second one only for a private,
    /// non-ranking team room with exactly two connected players, and the first one in the other
    /// private cases it handles.
    /// </summary>
    public GameObject m_objRoomChangeInfo;
    public GameObject m_objRoomChangeInfoTwo;
    /// <summary>
    /// Looked up in Start under the TeamAlert child. The team set and the couple set resolve to the
    /// same red and blue objects, and MatchingColorChange shows one colour for two seconds.
    /// </summary>
    private GameObject m_objTeamAlertParent;
    private GameObject m_objTeamRed;
    private GameObject m_objTeamBlue;
    private GameObject m_objCoupleAlertParent;
    private GameObject m_objCoupleRed;
    private GameObject m_objCoupleBlue;
    /// <summary>
    /// Animator and label of the matching toggle; UpdateAutoMatchingUI plays the matching or the
    /// end animation and sets the label text and the check mark to match.
    /// </summary>
    public Animator m_animMatching;
    public TweenScale m_tweenStartBtn;
    public UILabel m_OpenRoomChangeLabel;
    public GameObject m_OpenRoomChangeCheck;

    //! @brief 초대 팝업.
    private MBSelectInviteFriendPopup invitePopup;

    /// <summary>
    /// Make-room button variants and the level tooltip; Start hides the tooltip and sets its text,
    /// SetMakeBtn shows only the active variant.
    /// </summary>
    [Header("[MakeRoomLock]")]
    public GameObject m_objMakeBtnActive;
    public GameObject m_objMakeBtnDisible;
    public GameObject m_objToolTip;
    public UILabel m_lableToolTip;

    /// <summary>
    /// Background textures that Start stretches on screens wider than 16:9; the couple texture
    /// replaces the normal one while the room is a couple room.
    /// </summary>
    [Header("[화면대응]")]
    public UITexture m_BGTexure;
    public UITexture m_BgCoupleTexture;

    /// <summary>
    /// Watchdog for a reply that never arrives. Update counts fReqWaitTime only while other
    /// requests are queued behind the pending one, moving nReqWaitStep from 0 to 1 after 20 seconds
    /// and from 1 to 2 after another 15, when it drops the TCP connection. Step 2 then holds until
    /// the next dequeue resets both values to zero.
    /// </summary>
    private int nReqWaitStep;
    private float fReqWaitTime;
    private float fEventTutorialTouchTime;
    private bool bEventTutorialTouchFlag;
    /// <summary>
    /// Debounce for the guest ready button. GameStart sets m_bReReadyBtnPush when sending ready,
    /// Update advances m_fReReadyTime through UpdateDelayReadyBtn, and the flag clears after
    /// m_fReReadyDelay seconds. While it is set, a ready guest cannot unready and item purchases
    /// are ignored.
    /// </summary>
    private float m_fReReadyTime;
    private bool m_bReReadyBtnPush;
    /// <summary>
    /// The server-move prompt opened by Update when matching stalls. It is kept so the prompt is
    /// not stacked, and so it can be closed when the room fills, when leaving the wait room, on
    /// disable or when the ready countdown runs out.
    /// </summary>
    private MBBasicBtn2Popup popupMoveToServer;
    /// <summary>
    /// Seconds the matching room has stayed short of players. It resets whenever IsAutoMatching
    /// flips, the room fills, the prompt fires, or the recorded inviter is already in the room.
    /// </summary>
    private float m_fMatchingTime;
    /// <summary>
    /// Zero means no start timer is running. ResetGameStartTime stores realtimeSinceStartup, and
    /// SetOwner sets it back to zero whenever someone is missing or not ready.
    /// </summary>
    private float m_fGameStartTime;
    /// <summary>
    /// Leave request set by the back key handlers and consumed in FixedUpdate, which sends the exit
    /// with a fade.
    /// </summary>
    private bool m_bGameBackEnable;
    /// <summary>
    /// Auto flag handed to GameStart when the server approves a start check; OnClickedGameStart
    /// sets it to false in its onBefore.
    /// </summary>
    private bool m_bStartAuto;
    /// <summary>
    /// Once either flag is set, SendNetworkReq drops every new request and user info taps are
    /// ignored. m_startGame is set by the start check's onBefore and cleared when the server
    /// rejects the start or ResetGameStartTime runs; m_exitRoom is set by SendExitRoom and cleared
    /// by ClearRoomInfo.
    /// </summary>
    private bool m_startGame;
    private bool m_exitRoom;
    private bool m_bRestarting;
    /// <summary>
    /// Handles of the running CheckAllReady and StartPopReady coroutines. Each is stopped before a
    /// new one is stored, so only one chain of each kind runs at a time.
    /// </summary>
    private IEnumerator m_readyTime;
    private IEnumerator m_readyPop;

    /// <summary>
    /// Cached by UpdateRoomTitle on first use from the RoomInfo_new and RoomInfo2_new children.
    /// Only one of the two panels is shown, chosen by the skip-buy flag passed to UpdateRoomTitle.
    /// </summary>
    private GameObject m_objOldRoomRule;
    private GameObject m_objNewRoomRule;
    private UILabel m_labelRoomRule;

    /// <summary>
    /// UID seen at each of the four wait positions on the last UpdateEmoticon pass, used to close a
    /// seat's emoticon when the occupant of that position changes.
    /// </summary>
    private string[] m_charUID = new string[] { string.Empty, string.Empty, string.Empty, string.Empty };
    #endregion

    #region Networking
    /// @brief 네트워킹 상태.
    private WAIT_ROOM_NETWORK m_eNetworkState = WAIT_ROOM_NETWORK.eNone;

    //! @brief 네트워킹 대기 리스트.
    private Queue<ReqData> m_queueNextReq = null;
    #endregion

    #region [Member functions]
    /// <summary>
    /// Time of the last refresh that rebuilt the seats from server data, or zero.
    /// Enter_WaitRoomMode and ReWaitRoom wait until it is non-zero before showing the bottom UI.
    /// </summary>
    private float m_fLastRefreshTime = 0;

    //! @brief 자동 대전을 시작할지 여부.
    private bool m_bAutoMatching = false;

    /// <summary>
    /// When true, a card that was already drawn (state eGotit) may be bought again at the price of
    /// shop item index 8 instead of index 4, and the price button is labelled as a repeat purchase.
    /// </summary>
    public bool IsRepeatBuyItem { get; set; }

    //! @brief 방 나갔는지 체크.
    public bool IsWaitingExitRoom { get { return m_exitRoom; } }

    /// <summary>
    /// Exposes the serialized couple button transform read-only.
    /// </summary>
    public Transform CoupleBT { get { return m_coupleBT; } }

    //! @brief 자동 매칭 여부.
    public bool IsAutoMatching
    {
        // Read by Update to decide whether stalled matching time is counted, and by
        // OnClickedInviteElement to block owner invites while matching runs.
        get { return m_bAutoMatching; }
        set
        {
            if (m_bAutoMatching != value)
            {
                // 시작이건 끝이건 이전 타임 초기화.
                m_fMatchingTime = 0.0f;
            }
            m_bAutoMatching = value;
        }
    }

    /// <summary>
    /// Both make-room button variants are turned off and then the active one is turned back on, so
    /// the disabled variant is always hidden and the active one passes through its disable and
    /// enable cycle again.
    /// </summary>
    public void SetMakeBtn()
    {
        m_objMakeBtnActive.SetActive(false);
        m_objMakeBtnDisible.SetActive(false);
        m_objMakeBtnActive.SetActive(true);
    }

    public void OnClickedMakeDisable()
    {
        // Shows the level tooltip. If the object is already active but its label has faded to zero
        // alpha, it is toggled off and on so it goes through its enable cycle and appears again.
        if (m_objToolTip.activeSelf == false)
        {
            m_objToolTip.SetActive(true);
        }

        if (m_lableToolTip.alpha == 0)
        {
            m_objToolTip.SetActive(false);
            m_objToolTip.SetActive(true);
        }
    }

    /// @brief 팀 컬러 효과.
    public void MatchingColorChange(MB_TEAM BeforeTeam)
    {
        // Couple rooms use the couple alert set and return early; other rooms fall through to the
        // team set. In both, TEAM_A_1 and TEAM_A_2 light the blue object and any other team lights
        // red, and both colours are hidden first so only one shows.
        if (MBGamePlayManager.Instance().IsCouple)
        {
            if (m_objCoupleBlue != null)
            {
                m_objCoupleBlue.SetActive(false);
            }
            if (m_objCoupleRed != null)
            {
                m_objCoupleRed.SetActive(false);
            }

            if (BeforeTeam == MB_TEAM.TEAM_A_1 || BeforeTeam == MB_TEAM.TEAM_A_2)
            {
                if (m_objCoupleBlue != null)
                {
                    m_objCoupleBlue.SetActive(true);
                }
            }
            else
            {
                if (m_objCoupleRed != null)
                {
                    m_objCoupleRed.SetActive(true);
                }
            }

            if (m_objCoupleAlertParent != null)
            {
                m_objCoupleAlertParent.SetActive(true);
            }

            // The delayed hide checks the parent again, so a parent that is missing by then is
            // skipped.
            MBGlobal.Instance().DelayFunc(2.0f, () =>
            {
                if (m_objCoupleAlertParent != null)
                {
                    m_objCoupleAlertParent.SetActive(false);
                }
            });

            return;
        }

        if (m_objTeamBlue != null)
        {
            m_objTeamBlue.SetActive(false);
        }
        if (m_objTeamRed != null)
        {
            m_objTeamRed.SetActive(false);
        }

        if (BeforeTeam == MB_TEAM.TEAM_A_1 || BeforeTeam == MB_TEAM.TEAM_A_2)
        {
            if (m_objTeamBlue != null)
            {
                m_objTeamBlue.SetActive(true);
            }
        }
        else
        {
            if (m_objTeamRed != null)
            {
                m_objTeamRed.SetActive(true);
            }
        }
        if (m_objTeamAlertParent != null)
        {
            m_objTeamAlertParent.SetActive(true);
        }

        MBGlobal.Instance().DelayFunc(2.0f, () =>
        {
            if (m_objTeamAlertParent != null)
            {
                m_objTeamAlertParent.SetActive(false);
            }
        });
    }

    public override void OnClickedBackKey()
    {
        // While the user info popup reports open, the back key does nothing here. Otherwise
        // leaving is only flagged, and FixedUpdate sends the exit.
        if (m_userInfoPopup != null && m_userInfoPopup.IsOpen())
        {
            return;
        }

        m_bGameBackEnable = true;
    }

    /// @brief 나갈 상황인지 체크. 채팅창이 열려 있으면 닫고, 준비 상태면 나가지 못하게 함.
    public void ExitSceneCheck()
    {
        // Checks run in priority order: a locked back key blocks everything, an open chat is
        // closed instead of leaving, a ready guest stays in the room with the back button turned
        // off, and a disabled back button blocks leaving. Only when all of them pass is the exit
        // flagged for FixedUpdate.
        if (m_objChannel.LockBackkey == true)
        {
            return;
        }

        if (m_chat.m_objBackGround.activeInHierarchy)
        {
            m_chat.Open(false);

            return;
        }

        if (m_MyRoomInfo != null && m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
        {
            //룸을 나갈 수 없다는 문구
            MBTopInfomation.Instance.SetBackButton(false);

            return;
        }

        if (MBTopInfomation.Instance.IsBackButtonEnable() == false)
        {
            return;
        }

        m_bGameBackEnable = true;
    }
    #endregion

    #region [Initialize]
    /// @brief 초기화.
    private void Awake()
    {
        // Marks the next card flip as the first one of this component, which lets
        // SetBuyRandomItemEff skip its half-second minimum wait.
        isFirstInWaitRoom = true;

        // The item card wrapper is built only once per component. It copies inspector references
        // and takes the entry at index 4 of the in-game shop list, so that list must hold at least
        // five entries.
        if (m_uiRoomItemButton == null)
        {
            m_uiRoomItemButton = new WaitRoomItemUI();

            m_uiRoomItemButton.m_btnPurchase = m_btnRandomItemBuy;
            m_uiRoomItemButton.m_tweenScale = m_tweenRandomItemButton;
            List<MBShopItem> listItemInfo = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.INGAME_ITEM);
            m_uiRoomItemButton.m_shopItemInfo = listItemInfo[4]; //인게임 아이템중에서 바로버프 정보를 가져옴
            m_uiRoomItemButton.lbPrice = m_lbItemPrice;
            if (m_btnRandomItemBuy != null)
            {
                // The price name label is found by the child name text under the purchase button;
                // without a purchase button lbPriceName stays null.
                m_uiRoomItemButton.lbPriceName = m_btnRandomItemBuy.transform.Find("text").GetComponent<UILabel>();
            }

            // The price label is filled now and its outline colour saved in cPriceOutline, which
            // UpdateRoomItemButton restores after it has shown the red not-enough-gold colours.
            MBUtil.SetTextMultiLabel(m_uiRoomItemButton.lbPrice, MBUtil.GetCommaNumber(m_uiRoomItemButton.m_shopItemInfo.nPrice));
            m_uiRoomItemButton.cPriceOutline = m_uiRoomItemButton.lbPrice.effectColor;

            m_uiRoomItemButton.m_objDiableButton = m_objDisableButton;
            m_uiRoomItemButton.m_objItemAnim = m_objRandomItemAnim;
            m_uiRoomItemButton.m_animItemCard = m_objRandomItemAnim.GetComponent<Animator>();
            m_uiRoomItemButton.m_sprItem = m_sprItem;
            m_uiRoomItemButton.m_sprItemBg = m_sprItemBg;
            // The purchase button stays hidden until SettingRoomItemRepurchase or a card flip
            // decides whether a draw already exists in this room.
            if (m_uiRoomItemButton.m_btnPurchase != null)
            {
                m_uiRoomItemButton.m_btnPurchase.gameObject.SetActive(false);
            }
        }

        // One mission row wrapper is built per inspector GameObject, each expected to have
        // children named Label and stamp; OnEnable fills as many rows as there are listed
        // missions.
        if (m_listMissionElement == null && m_listMissionGo.Count > 0)
        {
            m_listMissionElement = new List<WaitRoomMissionElementUI>();
            for (int i = 0; i < m_listMissionGo.Count; i++)
            {
                WaitRoomMissionElementUI missionUI = new WaitRoomMissionElementUI();
                missionUI.lbMissionText = m_listMissionGo[i].transform.Find("Label").GetComponent<UILabel>();
                missionUI.goStamp = m_listMissionGo[i].transform.Find("stamp").gameObject;
                m_listMissionElement.Add(missionUI);
            }
        }

        // The static OpenState, set before the scene loads, picks the start mode. Entering
        // straight into the wait room first asks the server for room info and then enters without
        // the entry animation.
        switch (OpenState)
        {
            case WAIT_ROOM_MODE.eChannel:
                OnSelectChannelMode(false);
                break;
            case WAIT_ROOM_MODE.eWaitRoom:
                MBNetworkTCP.SendRoomInfo();
                OnWaitRoomMode(false);
                break;
        }
    }

    /// <summary>
    /// Destroys the previous flip effect at once, then clones m_buyEff under the same parent at a
    /// fixed local position and scale. Auto destruct is turned off, so each effect lives until the
    /// next call replaces it.
    /// </summary>
    void SetItemCardFlipEffect()
    {
        if (m_uiRoomItemButton.m_effItemCard != null)
        {
            DestroyImmediate(m_uiRoomItemButton.m_effItemCard.gameObject);
        }

        GameObject objEffItemCard = Instantiate(m_buyEff);
        objEffItemCard.transform.parent = m_buyEff.transform.parent;
        objEffItemCard.transform.localPosition = new Vector3(-4, 28, 0);
        objEffItemCard.transform.localScale = new Vector3(370, 390, 300);
        objEffItemCard.SetActive(true);

        m_uiRoomItemButton.m_effItemCard = objEffItemCard.GetComponent<NcCurveAnimation>();
        m_uiRoomItemButton.m_effItemCard.m_bAutoDestruct = false;
    }

    protected override void Start()
    {
        // Without a main frame setup is skipped; OnEnable, OnApplicationPause and
        // RefreshRoomPlayerInfo guard on the same condition.
        if (MBGlobal.Instance().m_MainFrame == null)
        {
            return;
        }

        // 자동매칭 중단하기.
        if (m_OpenRoomChange != null && m_OpenRoomChange.Length > 2)
        {
            // The third matching control is wired to OnClickedOffMatchingBtn, which shows a reason
            // popup when the player count rules matching out.
            UIButton btn = m_OpenRoomChange[2].GetComponent<UIButton>();
            if (btn != null)
            {
                MBNGUIUtil.AddButtonCallback(btn, OnClickedOffMatchingBtn);
            }
        }

        // Both alert sets are looked up from the same TeamAlert child, so the team and couple
        // alerts share their red and blue objects and differ only in when they are used.
        if (m_objTeamAlertParent == null)
        {
            Transform tr = transform.Find("TeamAlert");
            if (tr != null)
            {
                m_objTeamAlertParent = tr.gameObject;
                m_objTeamRed = m_objTeamAlertParent.transform.Find("Root/red").gameObject;
                m_objTeamBlue = m_objTeamAlertParent.transform.Find("Root/blue").gameObject;
            }
        }

        if (m_objCoupleAlertParent == null)
        {
            Transform tr = transform.Find("TeamAlert");
            if (tr != null)
            {
                m_objCoupleAlertParent = tr.gameObject;
                m_objCoupleRed = m_objCoupleAlertParent.transform.Find("Root/red").gameObject;
                m_objCoupleBlue = m_objCoupleAlertParent.transform.Find("Root/blue").gameObject;
            }
        }

        MBGlobal.Instance().SetDirectLogin(false);

        // 우상단 툴팁.
        m_objToolTip.SetActive(false);
        // The tooltip text is fixed here; OnClickedMakeDisable only shows the tooltip again.
        m_lableToolTip.text = MBText.make_room_need_level;

        m_objTutorialEffectForItem.SetActive(false);
        m_objTutorialEffectForChannel.SetActive(false);

        MBTopInfomation.Instance.SetBackButton(true);

        SetMakeBtn();

        // Invite bookkeeping left from a previous visit is dropped before base.Start runs.
        if (m_dicInviteFriend != null)
        {
            m_dicInviteFriend.Clear();
        }

        base.Start();

        //게임 시작 체크 초기화.
        m_isStartGame = false;

        // UpdateRoomTitle also caches the room rule panels and the speed and original mode markers
        // used later.
        UpdateRoomTitle();

        // The card animator stays off until a purchase or a repurchase replay plays the flip.
        m_uiRoomItemButton.m_animItemCard.enabled = false;

        // m_uiTeamType starts as TYPE_NULL, so this first call always numbers the seats and
        // applies the play type.
        ChangeTeamTypeToWaitCharacterUI();

        if (MBTutorialManager.Instance().IsReadyRoomTutorial)
        {
            MBTutorialManager.Instance().ProcessCurrentTutorial();
        }

        //친구 행운권 정보 갱신.
        MBNetworkHTTP.Instance().RequestFuncDiceMission(null);

        // aspect is height over width. Below 9/16 the screen is wider than 16:9, and the
        // backgrounds are scaled up by (9/16)/aspect; for example 1080 by 2340 gives about 0.4615
        // and a scale factor of about 1.22.
        float aspect = ((float)Screen.height) / ((float)Screen.width);
        if (aspect < (9.0f / 16.0f))
        {
            Vector3 vec = m_BGTexure.transform.localScale;
            vec *= (9.0f / 16.0f) / aspect;

            m_BGTexure.transform.localScale = vec;

            if (m_BgCoupleTexture != null)
            {
                vec = m_BgCoupleTexture.transform.localScale;
                vec *= (9.0f / 16.0f) / aspect;
                m_BgCoupleTexture.transform.localScale = vec;
            }
        }

        // Records the original parents of the item card and start button for the tutorial
        // re-parenting methods.
        m_objRandomParent = m_objRandomItemAnim.gameObject;
        m_objStartParent = m_tweenStartBtn.transform.parent.gameObject;
        // The seasonal effect component is optional; only when present is it told that it is in
        // the wait room.
        m_seasonEff = gameObject.GetComponent<FMBGEffect>();
        if (m_seasonEff != null)
        {
            m_seasonEff.AddinWaitRoom();
        }
    }

    public void SetRemainTime(float fRemainTime)
    {
        // eWaitRoom 이 아닐때는 실행되지 않도록 한다.
        if (IsOpenSelectChannel() == false)
        {
            // Restarts the ready countdown from a server-given number of seconds, stopping both
            // the silent ticker and the visible popup countdown first so only one chain runs.
            if(m_readyPop != null)
            {
                StopCoroutine(m_readyPop);
            }

            if (m_readyTime != null)
            {
                StopCoroutine(m_readyTime);
            }
            
            StartCoroutine(m_readyTime = CheckAllReady(fRemainTime));
        }
    }
    #endregion

    #region [Activity Delegate]
    private void OnApplicationPause(bool bPause)
    {
        if (MBGlobal.Instance().m_MainFrame == null)
        {
            return;
        }

        //Ping 신호 정지하라는 명령
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max
            && IsOpenSelectChannel() == false)
        {
            // The pause flag is passed straight through to EnablePing, only after the main
            // tutorial is finished and only in wait room mode.
            MBNetworkTCP.EnablePing(bPause);
        }

        //방안으로 들어오는 상황인지 체크 후 들어왔으면 정보 동기화.
        if (bPause == false && IsOpenSelectChannel() == false && MBNetworkTcpManager.Instance().IsConnected())
        {
            // On resume in the wait room with a live connection, the client asks the server for
            // the remaining countdown time so the local countdown can be resynced.
            MBNetworkTCP.SendRemainTime();
        }
    }
    #endregion

    #region [Base] 개체들의 OnEnable, OnDisable 이벤트들을 Activity 로 돌림.

    private void OnEnable()
    {
        // Runs on every enable. It resets per-visit flags and panels first, then, with a main
        // frame present, compares the stored seat info with the equipped dice and character,
        // refreshes the item button, seats, money and the daily mission rows.
        bNotEnoughMoneyPopup = false;
        if (m_objAutoMatchingInfo != null)
        {
            m_objAutoMatchingInfo.SetActive(false);
        }

        if (m_objRoomChangeInfo != null)
        {
            m_objRoomChangeInfo.SetActive(false);
        }

        if (m_objRoomChangeInfoTwo != null)
        {
            m_objRoomChangeInfoTwo.SetActive(false);
        }

        MBGlobal.Instance().m_aiChatData.Init();

        m_fReReadyTime = 0.0f;
        m_bReReadyBtnPush = false;

        m_bChatStartState = false;

        // The menu BGM is only started when another track is playing, so re-enabling does not
        // restart it.
        if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_main_menu")
        {
            MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu", 0.4f);
        }
        //메인 프레임이 없는데 들어온 상황.
        if (MBGlobal.Instance().m_MainFrame == null)
        {
            return;
        }

        // A pending back request and the start timer from before the disable are dropped.
        m_bGameBackEnable = false;
        m_fGameStartTime = 0.0f;

        m_MyRoomInfo = MBChessManManager.Instance().GetMyRoomInfo();

        // 캐릭터 변경시 대기방 업데이트.
        if (m_MyRoomInfo != null)
        {
            // A changed dice or character means the server copy of the seat is out of date, so a
            // status change request is sent and no local redraw is done in that branch; otherwise
            // a local redraw is enough.
            if (m_MyRoomInfo.nDiceIndex != MBUserInfo.Instance.usingDice.m_dataId
                || m_MyRoomInfo.nCharacterIndex != MBUserInfo.Instance.usingCharacter.m_nId)
            {
                if (MBNetworkTcpManager.Instance().IsConnected())
                {
                    SendNetworkReq(WAIT_ROOM_NETWORK.eStatChange);
                }
            }
            else
            {
                // With bGetServer false the seats are not rebuilt and m_fLastRefreshTime is set to
                // zero, so the bottom UI waits for the next server-driven refresh.
                RefreshRoomPlayerInfo(false);
            }
        }
        else
        {
            RefreshRoomPlayerInfo(false);
        }

        m_uiRoomItemButton.m_animItemCard.enabled = false;
        UpdateRoomItemButton();

        // When the global three-turn-end flag is set, a fixed five-byte buffer is sent as a room
        // echo message.
        if (MBGlobal.Instance().m_b3TurnEnd)
        {
            byte[] buf = new byte[5];
            buf[0] = 3;
            buf[1] = 0;
            buf[2] = 0;
            buf[3] = 0;
            buf[4] = 0;

            MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.FM_ROOM_ECHO_CHEAT, buf);
        }

        MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kAll);

        // Indexes 0 to 3 directly, so m_waitCharUI needs at least four entries; this also brings
        // back seats 2 and 3 if SetNewTeamSeatReady hid them.
        for (int i = 0; i < 4; i++)
        {
            m_waitCharUI[i].gameObject.SetActive(true);
        }

        if (null != MBTopInfomation.Instance)
        {
            MBTopInfomation.Instance.RefreshMoney();
        }

        // 미션 정보 갱신.
        List<MBInfoDailyMission> listSort = new List<MBInfoDailyMission>();
        // Only missions whose m_use is 1 are listed: unfinished ones first, ordered by their
        // m_nSort, then finished ones in their original list order.
        List<MBInfoDailyMission> listNonActive = new List<MBInfoDailyMission>();
        foreach (MBInfoDailyMission info in MBUserInfo.Instance.listDailyMission)
        {
            if (info.IsComplete == false)
            {
                if (info.m_objData.m_use == 1)
                {
                    listNonActive.Add(info);
                }
            }
        }
        // The comparer returns 1 also when the sort keys are equal, and 0 when either mission has
        // no data, so a mission without data compares equal to anything.
        listNonActive.Sort(
            (MBInfoDailyMission x, MBInfoDailyMission y) =>
            {
                if (x.GetMissionData() != null && y.GetMissionData() != null)
                {
                    if (x.GetMissionData().m_nSort >= y.GetMissionData().m_nSort)
                    {
                        return 1;
                    }

                    return -1;
                }

                return 0;
            });

        for (int i = 0; i < listNonActive.Count; i++)
        {
            listSort.Add(listNonActive[i]);
        }

        foreach (MBInfoDailyMission info in MBUserInfo.Instance.listDailyMission)
        {
            if (info.IsComplete == true)
            {
                if (info.m_objData.m_use == 1)
                {
                    listSort.Add(info);
                }
            }
        }

        // Rows beyond the number of listed missions keep whatever text they had. Each filled row
        // shows the description formatted with the goal, followed by progress over goal.
        for (int i = 0; i < m_listMissionElement.Count; i++)
        {
            if (listSort.Count > i)
            {
                MBInfoDailyMission data = listSort[i];
                string strUpTxt = string.Format(data.m_objData.m_desc, data.m_objData.m_maxCount);
                // Counts above 10000 go through the money formatter, smaller ones print as plain
                // numbers; for example 3 of 5 prints as (3/5), while a goal of 25000 uses the
                // shortened money form.
                m_listMissionElement[i].lbMissionText.text = string.Format("{0} ({1}/{2})", 
                    strUpTxt,
                    (data.m_count > 10000 ? MBUtil.GetMoneyStringTwoLayer(System.Convert.ToDouble(data.m_count), false) : data.m_count.ToString()),
                    (data.m_objData.m_maxCount > 10000 ? MBUtil.GetMoneyStringTwoLayer(System.Convert.ToDouble(data.m_objData.m_maxCount), false) : data.m_objData.m_maxCount.ToString())
                );
                m_listMissionElement[i].lbMissionText.color = data.IsComplete ? MBUtil.ColorBy256(144, 229, 22, 255) : Color.white;
                // Finished rows get the highlight colour and their stamp; unfinished rows are
                // white with the stamp hidden.
                m_listMissionElement[i].goStamp.SetActive(data.IsComplete);
            }
        }

        // Chat ban data recorded for a different UID than the logged-in user is reset, so bans are
        // not applied to the wrong account.
        if (Singleton<FMChatBanData>.Instance.m_userId != MBUserInfo.Instance.strUID)
        {
            Debug.Log(string.Format("### 채팅차단정보 아이디가 안맞을 경우. {0}, {1}", Singleton<FMChatBanData>.Instance.m_userId, MBUserInfo.Instance.strUID));
            Singleton<FMChatBanData>.Instance.BanPlayerInit();
        }
    }

    private void OnDisable()
    {
        // The server-move prompt is closed when the scene object is disabled, so it is not left on
        // screen for another scene.
        if (popupMoveToServer != null && popupMoveToServer.gameObject.activeInHierarchy)
        {
            popupMoveToServer.CloseStart();
        }
    }
    #endregion

    #region Callbacks
    public void TcpConnectInit()
    {
        // Turns off back touch on the main frame before the channel UI starts a new connection
        // attempt.
        MBGlobal.Instance().m_MainFrame.SetBackTouch(false);

        m_objChannel.TcpConnectInit();
    }

    public void SetTcpConnect(bool bSuccess)
    {
        // A failed connection also resets ClickJoinRoom on the channel UI.
        m_objChannel.TcpConnect = bSuccess;

        if (bSuccess == false)
        {
            m_objChannel.ClickJoinRoom = false;
        }
    }

    //! @brief 대기방 초대에 상응하는 방장의 요청 처리용.
    public void RecieveRoomCommEcho(string uid, int option)
    {
        // Acts only when this client has a recorded inviter UID and the echo comes from that UID.
        // It then clears the record, shows a two-second notice and leaves the room; the option
        // argument is not read.
        if (!string.IsNullOrEmpty(MBEventQueueIngameInvite.invitePlayerUID))
        {
            if (MBEventQueueIngameInvite.invitePlayerUID == uid)
            {
                MBEventQueueIngameInvite.invitePlayerUID = string.Empty;
                //우리는 강제퇴장당하였습니다.
                m_popupInviteFriendExit = MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose(string.Empty, MBText.toast_popup_master_out, 2.0f, true);
                SendExitRoom();
            }
        }
    }

    //! @brief 방 나가기 요청.
    public void SendExitRoom(bool fade = true, bool moveServer = false)
    {
        // Closes the channel money popups, optionally starts the fade-out loading popup, marks the
        // room as being exited so SendNetworkReq ignores further requests, and sends the exit
        // packet.
        if (m_objChannel != null)
        {
            m_objChannel.CloseFlowSafeMoneyPopups();
        }

        if (fade)
        {
            MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(
                    true, FMINGAME_PACKET_ERROR.EXITROOM, ChangeEffect.Fade_Out);
        }

        m_exitRoom = true;
        // A normal exit clears m_bMoveToServer so RecvExitRoom returns to the channel list; a
        // server move keeps it set so RecvExitRoom continues to the new server instead.
        if (moveServer == false)
        {
            m_bMoveToServer = false;
        }

        MBNetworkTCP.SendExitRoom();
    }

    public void ClickJoinRoomInit()
    {
        // Lets the channel UI accept the join button again.
        m_objChannel.ClickJoinRoom = false;
    }
    #endregion

    #region Callbacks for Update Emoticon
    public void RecieveRoomCommEcho_ChatOnOff(string uid, int option, bool bOn)
    {
        Debug.Log(string.Format("### 대기방 에코 채팅ON,OFF 변경. {0} -> {1}", uid, bOn));

        // Redraws the chat indicator of the seat showing that UID; nothing happens when no seat
        // shows it. The option and bOn values are only logged here.
        MBWaitCharacterUi characterUi = GetWaitCharacterUI(uid);
        if (characterUi != null)
        {
            Debug.Log(string.Format("### 자리 정보 업데이트: UID:{0}", uid));
            characterUi.RefreshChatOnOff();
        }
    }

    #endregion

    #region [AI]
    /// <summary>
    /// Seconds the ready button stays locked after sending ready; UpdateDelayReadyBtn compares the
    /// accumulated time against it.
    /// </summary>
    private float m_fReReadyDelay = 1.0f;

    /// <summary>
    /// fAiChatDeltaTime accumulates frame time until it passes fAiChatDelayTime, which
    /// NomalChatReset re-rolls between 3 and 5 seconds. bAiChatPlay marks that the current interval
    /// has already fired.
    /// </summary>
    private float fAiChatDeltaTime;
    private bool bAiChatPlay;
    private float fAiChatDelayTime = 4.0f;

    private void NomalChatReset()
    {
        // Starts a new random interval; called after each request, when a request is skipped, and
        // when an AI chat line is played.
        bAiChatPlay = false;
        fAiChatDeltaTime = 0.0f;
        fAiChatDelayTime = UnityEngine.Random.Range(3.0f, 5.0f);
    }

    public void PlayNormalChatting()
    {
        // Only the client whose m_bOwner flag is set drives AI chat requests; SettingWaitUI sets
        // that flag for a human owner and clears it otherwise.
        if (MBGlobal.Instance().m_aiChatData.m_bOwner == false)
        {
            return;
        }

        fAiChatDeltaTime += Time.deltaTime;
        if (fAiChatDeltaTime > fAiChatDelayTime)
        {
            if (!bAiChatPlay)
            {
                bAiChatPlay = true;

                // A room holding only the local player, or one without any AI seat, skips sending
                // and starts a new random interval.
                if (MBChessManManager.Instance().l_ChessManRoomInfo.Count == 1)
                {
                    NomalChatReset();
                    return;
                }

                bool isExistAI = false;
                for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
                {
                    if (MBChessManManager.Instance().l_ChessManRoomInfo[i].bAI == true)
                    {
                        isExistAI = true;
                        break;
                    }
                }

                if (isExistAI == false)
                {
                    NomalChatReset();
                    return;
                }

                // PlayAiChatting also resets the timer when a line is played. Right after the send
                // bAiChatPlay is still true, so the interval is reset here in any case.
                MBNetworkTCP.SendAIChat();

                // 패킷 못받았으면. 리셋.
                if (bAiChatPlay)
                {
                    NomalChatReset();
                }
            }
        }
    }
    #endregion

    #region [Update]
    public void UpdateDelayReadyBtn()
    {
        // Example: with the 1 second delay, a ready tap at time 0 keeps m_bReReadyBtnPush set
        // until the first frame where the accumulated time exceeds 1.0, after which the counter
        // starts again from zero.
        m_fReReadyTime += Time.deltaTime;
        if (m_fReReadyTime > m_fReReadyDelay)
        {
            m_bReReadyBtnPush = false;
            m_fReReadyTime = 0.0f;
        }
    }

    protected override void Update()
    {
        // Per-frame order: base update, popups, the ready debounce, the request queue and its
        // watchdog, invite timeouts, the stalled-matching prompt and finally AI chat.
        base.Update();

        MBPopupManager.Instance().Update();

        if (m_bReReadyBtnPush)
        {
            UpdateDelayReadyBtn();
        }

        //네트워크 요청. 큐는 함수 호출때도 사용함.
        if (m_queueNextReq != null && m_queueNextReq.Count > 0)
        {
            // A queued request is sent only when no reply is pending. The send itself sets
            // m_eNetworkState again if it expects a reply, so at most one queued request leaves
            // per frame, and the watchdog counters restart with each dequeue.
            if (m_eNetworkState == WAIT_ROOM_NETWORK.eNone)
            {
                ReqData data = m_queueNextReq.Dequeue();
                if (data != null)
                {
                    SendNetworkReq(data.eNetwork, data.listParam, data.onBefore, data.onSuccess, data.onFailed);
                }

                nReqWaitStep = 0;
                fReqWaitTime = 0.0f;
            }
            else
            {
                // Example: a reply pending with one request queued behind it reaches step 1 after
                // 20 seconds and disconnects at 35 seconds; with an empty queue these counters do
                // not advance.
                if (nReqWaitStep == 0)
                {
                    fReqWaitTime += Time.deltaTime;
                    if (fReqWaitTime >= 20.0f)
                    {
                        nReqWaitStep = 1;
                        fReqWaitTime = 0.0f;
                    }
                }
                else if (nReqWaitStep == 1)
                {
                    fReqWaitTime += Time.deltaTime;
                    if (fReqWaitTime >= 15.0f)
                    {
                        nReqWaitStep = 2;
                        fReqWaitTime = 0.0f;

                        // 재접속 팝업 호출.
                        if (MBNetworkTcpManager.Instance().IsConnected())
                        {
                            // Init is called before Disconnect, the same order RecvExitRoom uses.
                            MBNetworkTcpManager.Instance().Init();
                            MBNetworkTcpManager.Instance().Disconnect();
                        }
                    }
                }
            }
        }

        //x초간 대기방에 응답이 없으면 강퇴 처리하는 명령
        if (m_dicInviteFriendTimer != null && m_dicInviteFriendTimer.Count > 0)
        {
            // Each timer entry maps an invited UID to the Time.time at which the server accepted
            // the invite. Once 30 seconds pass without the friend joining, a cancel request is
            // sent for that slot, and the owner sees a popup whose text depends on whether it was
            // a recommended-friend invite.
            float fGapTime = 0.0f;
            string strDeleteUID = string.Empty;

            var enumerator = m_dicInviteFriendTimer.GetEnumerator();
            while (enumerator.MoveNext())
            {
                fGapTime = Time.time - enumerator.Current.Value;
                if (fGapTime >= 30.0f)
                {
                    if (m_dicInviteFriend != null || m_dicInviteFriend.Count > 0)
                    {
                        if (m_dicInviteFriend.ContainsKey(enumerator.Current.Key))
                        {
                            string uid = m_dicInviteFriend[enumerator.Current.Key].strUID;
                            byte slotNum = (byte)m_dicInviteFriend[enumerator.Current.Key].nSlot;
                            bool isRecommendFriend = m_dicInviteFriend[enumerator.Current.Key].isRecommendFriend;

                            // The cancel reply is matched through m_strCurrentInviteUID, so it is
                            // pointed at this invite before the request is sent; the slot is boxed
                            // as a byte for the eCancelInvite cast.
                            m_strCurrentInviteUID = uid;
                            List<object> list = new List<object>();
                            list.Add(uid);
                            list.Add(slotNum);
                            SendNetworkReq(WAIT_ROOM_NETWORK.eCancelInvite, list);

                            MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, isRecommendFriend ? MBText.waitroom_invite_reject : MBText.waitroom_invite_normal_reject, 2, 34, false, true); // 응답이 없어서 초대를 취소합니다.
                        }
                    }

                    // strDeleteUID holds the last expired key seen in this pass. Only that key is
                    // removed from the timer map after the loop, since a Dictionary cannot be
                    // changed while it is being enumerated.
                    strDeleteUID = enumerator.Current.Key;
                }
            }

            if (m_dicInviteFriendTimer.ContainsKey(strDeleteUID))
            {
                m_dicInviteFriendTimer.Remove(strDeleteUID);
            }
        }

        // The stalled-matching prompt is only considered while m_bPrivateRoom is false and both
        // the channel UI and the local seat info exist; otherwise the timer is kept at zero.
        if (m_objChannel != null && m_MyRoomInfo != null && MBGamePlayManager.Instance().m_bPrivateRoom == false)
        {
            // 초대한 유저가 방에 들어와 있으면 매칭 시간을 세지 않는다.
            bool isCheckMatching = true;
            if (!string.IsNullOrEmpty(MBEventQueueIngameInvite.invitePlayerUID) && IsUserInRoom(MBEventQueueIngameInvite.invitePlayerUID))
            {
                m_fMatchingTime = 0.0f;
                isCheckMatching = false;
            }

            if (isCheckMatching && m_eState == WAIT_ROOM_MODE.eWaitRoom && IsAutoMatching)
            {
                // Time only counts while no server-move prompt is on screen and while fewer
                // players are connected than there are open seats; a full room resets the timer
                // each frame.
                if (popupMoveToServer == null || popupMoveToServer.gameObject.activeInHierarchy == false)
                {
                    // n초동안 전원인원이 참여되지 않으면 자동매칭 여부를 물음.
                    if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber < m_nUsingSeatCount)
                    {
                        // Example: with three seats in use and one player connected, each frame
                        // adds its delta; if the configured fail time is 60, the prompt logic runs
                        // on the first frame at or beyond 60 seconds and the timer restarts from
                        // zero.
                        m_fMatchingTime += Time.deltaTime;
                    }
                    else
                    {
                        m_fMatchingTime = 0.0f;
                    }

                    // A configured fail time of zero or less turns the prompt off.
                    if (Kakao3.FailMatchingTime > 0.0f && m_fMatchingTime >= Kakao3.FailMatchingTime)
                    {
                        m_fMatchingTime = 0.0f;

                        // When the last invited friend, invited directly rather than as a
                        // recommendation, is among the connected players, the prompt uses the
                        // invite-specific wording.
                        bool isIncludingInvitedUserOrFriend = false;
                        if (m_myLastInviteFriend != null)
                        {
                            for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
                            {
                                if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
                                {
                                    continue;
                                }

                                MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
                                if (m_myLastInviteFriend.isRecommendFriend == false)
                                {
                                    if (roomInfo.str_uid == m_myLastInviteFriend.strUID)
                                    {
                                        isIncludingInvitedUserOrFriend = true;
                                        break;
                                    }
                                }
                            }
                        }

                        // 해당 팝업이 열려있으면 해당 누락시킨다. 실시간으로 참여도를 확인하여 열려있으면 콜백도 없게 한다.
                        bool isOpenPopup = false;

                        // Any of these popups being open skips this round without a prompt; the
                        // timer was already reset, so another full interval must pass before the
                        // next try.
                        isOpenPopup |= (MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy);
                        MBUIState shop = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
                        isOpenPopup |= shop != null && shop.gameObject.activeInHierarchy;
                        isOpenPopup |= (Scene400Store1.m_systemPopup != null && Scene400Store1.m_systemPopup.gameObject.activeInHierarchy);
                        isOpenPopup |= isOpenUserInfoPopup();
                        MBBasicBtn2Popup popup1btn1 = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName_01) as MBBasicBtn2Popup;
                        isOpenPopup |= popup1btn1 != null;
                        MBBasicBtn1Popup popupMoveServer = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_03) as MBBasicBtn1Popup;
                        isOpenPopup |= popupMoveServer != null;
                        MBBasicBtn1Popup popupRestart = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_04) as MBBasicBtn1Popup;
                        isOpenPopup |= popupRestart != null;

                        if (isOpenPopup == false)
                        {
                            // The prompt is not shown while a server move is already under way;
                            // before asking, a ready guest is set back to not ready.
                            if (m_bMoveToServer == false)
                            {
                                FalseReadyState();

                                popupMoveToServer = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(
                                    string.Empty,
                                    (isIncludingInvitedUserOrFriend ? MBText.popup_waitingroom_other_server_invite : MBText.popup_waitingroom_other_server),
                                    true,
                                    false);

                                // Confirming either shows a restart notice when the local and
                                // server channel versions differ, or marks the server move, tells
                                // the server which UID is moving and exits the room without a
                                // fade; RecvExitRoom then continues the move.
                                popupMoveToServer.m_onBtn0 = () =>
                                {
                                    // 채널 버전이 다르면 재시작.
                                    if (Kakao3.nChannelVersion_local != Kakao3.nChannelVersion_server)
                                    {
                                        MBBasicBtn1Popup popupPatch = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.check_server_change_patch, true);
                                        popupPatch.m_onBtn0 = () =>
                                        {
                                            MBUtil.RestartGame();
                                        };
                                    }
                                    else
                                    {
                                        m_bMoveToServer = true;
                                        Debug.Log("서버이동 태그: " + m_bMoveToServer.ToString());
                                        MBNetworkTCP.SendExitRoomToServerChange(m_MyRoomInfo.str_uid);
                                        SendExitRoom(false, true);
                                    }
                                };
                            }
                        }
                    }
                }
                else
                {
                    // Outside matching mode an open prompt is closed once every open seat is
                    // filled.
                    if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber >= m_nUsingSeatCount && popupMoveToServer != null && popupMoveToServer.gameObject.activeInHierarchy)
                    {
                        popupMoveToServer.CloseStart();
                    }

                    m_fMatchingTime = 0f;
                }
            }
            else
            {
                m_fMatchingTime = 0f;
            }
        }

        //! @brief AI 대화창 보여줌.
        if (m_eState == WAIT_ROOM_MODE.eWaitRoom && m_bChatStartState == false)
        {
            // AI chat only runs in the wait room before the start sequence has begun, and only
            // when the global AI chat switch is on.
            if (MBConst.AI_CHATTING_ONOFF)
            {
                PlayNormalChatting();
            }
        }
    }

    void FixedUpdate()
    {
        // Exit requests raised by the back key are sent here rather than inside the input
        // handlers; the flag is cleared first, so one request produces one exit.
        if (m_bGameBackEnable == true)
        {
            m_bGameBackEnable = false;
            SendExitRoom(true, false);
        }
    }
    #endregion

    #region [Override] State Load Result Callback
    public override void OnStateResponse(MBUIStateMessage responseMsg)
    {
        base.OnStateResponse(responseMsg);
    }
    #endregion

    #region Network Process.
    /// <summary>
    /// Single entry point for wait room requests. Requests are dropped, not queued, while the game
    /// is starting, the room is being exited, the connection is down or a server move is in
    /// progress. listParam must hold the exact count and boxed types each case casts to; otherwise
    /// the case sends nothing and the state is freed.
    /// </summary>
    public void SendNetworkReq(WAIT_ROOM_NETWORK eNetwork, List<object> listParam = null, Action onBefore = null, Action onSuccess = null, Action onFailed = null)
    {
        if (m_startGame || m_exitRoom)
        {
            Debug.Log(string.Format("GameStart:{0} ExitRoom:{1} Ignore:{2}",
                m_startGame, m_exitRoom, eNetwork.ToString()));
            return;
        }

        if (MBNetworkTcpManager.Instance().IsConnected() == false)
        {
            Debug.Log("Disconnected! Ignore: " + eNetwork.ToString());
            return;
        }

        if (m_bMoveToServer)
        {
            Debug.Log("MoveToServer: True Ignore: " + eNetwork.ToString());
            return;
        }


        // 네트워크 응답처리중이면 일단 큐에 담아놓는다.
        if (m_eNetworkState != WAIT_ROOM_NETWORK.eNone)
        {
            //집중응답 하도록 무시하지 않음.
            Debug.Log(string.Format("# 잠시만 기다려 주세요: {0}, {1}", m_eNetworkState.ToString(), eNetwork.ToString()));

            // The request and its callbacks are stored unchanged; Update replays them through this
            // method once the pending reply has freed the state.
            ReqData data = new ReqData();
            data.eNetwork = eNetwork;
            data.listParam = listParam;
            data.onBefore = onBefore;
            data.onSuccess = onSuccess;
            data.onFailed = onFailed;

            if (m_queueNextReq == null)
            {
                m_queueNextReq = new Queue<ReqData>();
            }

            m_queueNextReq.Enqueue(data);

            return;
        }

        // Setting the state before onBefore and the send means any request made from inside them
        // is queued behind this one.
        m_eNetworkState = eNetwork;

        Debug.Log("# 요청: " + m_eNetworkState.ToString());

        if (onBefore != null)
        {
            onBefore();
        }

        // isFinished true means a reply is awaited and the state stays busy until a Recv handler
        // clears it; false means no reply is tracked, so the state is freed as soon as the switch
        // ends.
        bool isFinished = false;
        switch (m_eNetworkState)
        {
            // The status change is sent, but its reply is not tracked here, so the state is
            // released right after sending.
            case WAIT_ROOM_NETWORK.eStatChange:
                MBNetworkTCP.SendReqStatusChange();
                isFinished = false;
                break;
            // This case only logs the chessman order and keeps the state busy;
            // RecvUserInfoWaitRoom clears it.
            case WAIT_ROOM_NETWORK.eUserInfo:
                if (listParam != null && listParam.Count == 1)
                {
                    Debug.Log(string.Format("# Send eUserInfo: {0}", (MB_CHESSMAN)listParam[0]));
                    isFinished = true;
                }
                break;
            // The single boolean parameter is forwarded as the last argument of SendRoomBuyItem,
            // and SendBuyRandomItem always passes true. The reply lands in RecvResultRoomBuyItem
            // or RecvResultRoomBuyItem_Failed, both of which free the state.
            case WAIT_ROOM_NETWORK.ePurchaseItem:
                if (listParam != null && listParam.Count == 1)
                {
                    Debug.Log(string.Format("# Send ePurchaseItem: {0}", (bool)listParam[0]));
                    MBNetworkTCP.SendRoomBuyItem(m_uiRoomItemButton.m_shopItemInfo.nID, m_uiRoomItemButton.m_shopItemInfo.eTypePrice, null, (bool)listParam[0]);
                    isFinished = true;
                }
                break;
            // The reply arrives in RecvRoomItemRepurchase, which applies the draw and frees the
            // state.
            case WAIT_ROOM_NETWORK.eRepurchase:
                MBNetworkTCP.SendRoomItemRepurchase();
                isFinished = true;
                break;
            // Parameters are (slot, SEAT_STATE), where slot -1 names no single seat.
            // SendSeatStateChange checks owner and slot, and frees the state itself when a
            // concrete slot is unknown.
            case WAIT_ROOM_NETWORK.eSeatState:
                if (listParam != null && listParam.Count == 2)
                {
                    Debug.Log(string.Format("# Send eSeatState: slot:{0} state:{1}",
                        (int)listParam[0], (SEAT_STATE)listParam[1]));
                    SendSeatStateChange((int)listParam[0], (SEAT_STATE)listParam[1]);
                    isFinished = true;
                }
                break;
            // Parameters are (new max players, slot, state). The visible countdown coroutine is
            // stopped first, and the request is tracked only when SendMaxPlayerChange reports a
            // real change of the count.
            case WAIT_ROOM_NETWORK.eMaxPlayer:
                if (listParam != null && listParam.Count == 3)
                {
                    Debug.Log(string.Format("# Send eMaxPlayer: maxPlayer:{0} slot:{1} state:{2}",
                        (int)listParam[0], (int)listParam[1], (SEAT_STATE)listParam[2]));

                    if (m_readyPop != null)
                    {
                        StopCoroutine(m_readyPop);
                        m_readyPop = null;
                    }

                    isFinished = SendMaxPlayerChange((int)listParam[0], (int)listParam[1], (SEAT_STATE)listParam[2]);
                }
                break;
            // Unboxing with a (byte) cast requires the caller to box a byte, as
            // OnClickedInviteElement does; a boxed int would throw InvalidCastException.
            case WAIT_ROOM_NETWORK.eChangeTeam:
                if (listParam != null && listParam.Count == 2)
                {
                    Debug.Log(string.Format("# Send eChangeTeam: team:{0} waitpos:{1}",
                        (bool)listParam[0], (byte)listParam[1]));
                    // The team and position parameters are checked and logged; the packet carries
                    // the tapped wait position.
                    MBNetworkTCP.SendChangeTeam((byte)listParam[1], 0);
                    isFinished = true;
                }
                break;
            // The reply goes to RecieveGameStartCheck, which either starts the game or rolls the
            // start flags back.
            case WAIT_ROOM_NETWORK.eCheckStart:
                MBNetworkTCP.SendCheckStart();
                isFinished = true;
                break;
            // Parameters are (uid, slot, invite type as int); the reply handler is
            // RecvInviteRequest.
            case WAIT_ROOM_NETWORK.eInviteFriend:
                if (listParam != null && listParam.Count == 3)
                {
                    Debug.Log(string.Format("# Send eInviteFriend: uid:{0} slotNum:{1}", (string)listParam[0], (int)listParam[1]));
                    MBNetworkTCP.SendInviteFriend((string)listParam[0], (int)listParam[1], (int)listParam[2]);
                    isFinished = true;
                }
                break;
            // Parameters are (uid, slot as a boxed byte); replies reach RecvInviteCancel.
            case WAIT_ROOM_NETWORK.eCancelInvite:
                if (listParam != null && listParam.Count == 2)
                {
                    Debug.Log(string.Format("# Send eCancelInvite: uid:{0} slotNum:{1}", (string)listParam[0], (byte)listParam[1]));
                    MBNetworkTCP.SendCancelInviteWaitingRoom((string)listParam[0], (byte)listParam[1]);
                    isFinished = true;
                }
                break;
        }

        if (isFinished == false)
        {
            m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
        }
        else
        {
            //응답결과를 기대할 땐
            if (onSuccess != null || onFailed != null)
            {
                // Only invite and cancel requests keep callbacks, keyed by the reply message type;
                // a second request of the same type before the reply replaces the first one's
                // callbacks.
                if (eNetwork == WAIT_ROOM_NETWORK.eInviteFriend)
                {
                    RecvFinishedAction action = new RecvFinishedAction();
                    action.msgType = MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ;
                    action.onSuccess = onSuccess;
                    action.onFailed = onFailed;

                    if (m_dicFinishedAction.ContainsKey(action.msgType))
                    {
                        m_dicFinishedAction[action.msgType] = action;
                    }
                    else
                    {
                        m_dicFinishedAction.Add(action.msgType, action);
                    }
                }
                else if (eNetwork == WAIT_ROOM_NETWORK.eCancelInvite)
                {
                    RecvFinishedAction action = new RecvFinishedAction();
                    action.msgType = MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL;
                    action.onSuccess = onSuccess;
                    action.onFailed = onFailed;

                    if (m_dicFinishedAction.ContainsKey(action.msgType))
                    {
                        m_dicFinishedAction[action.msgType] = action;
                    }
                    else
                    {
                        m_dicFinishedAction.Add(action.msgType, action);
                    }
                }
            }
        }
    }

    //! @brief 내 자리 정보를 확인한다.
    bool SendWaitRoomMyUserInfo()
    {
        // Looks up the local player's chessman order by UID in the room list and reports whether
        // it was found; it only logs and sends no packet.
        MB_CHESSMAN eChessman = MB_CHESSMAN.NULL;
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
            if (MBUserInfo.Instance.strUID.CompareTo(roomInfo.str_uid) == 0)
            {
                eChessman = roomInfo.eOrder;
                break;
            }
        }

        if (eChessman == MB_CHESSMAN.NULL)
        {
            return false;
        }

        Debug.LogRed("# SendUserInfoInWaitRoom: " + eChessman.ToString());
        return true;
    }

    public void SendSeatStateChange(int slotNum, SEAT_STATE state)
    {
        // Only the owner passes these checks. With a concrete slot, the slot must already be in
        // m_dicSeatState, or an error is logged and the pending state is freed; slot -1 skips that
        // check.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }

        if (slotNum != -1)
        {
            if (m_dicSeatState == null || m_dicSeatState.ContainsKey(slotNum) == false)
            {
                Debug.LogError("[Error] Not Found WaitRoom Slot Number. " + slotNum);
                m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
                return;
            }
        }
    }

    public bool SendMaxPlayerChange(int maxPlayer, int slotNum, SEAT_STATE state)
    {
        // Returns true only for the owner when the slot is known and the requested count differs
        // from m_nMaxPlayerCount. Example: with 3 players allowed, opening a slot asks for 4 and
        // returns true; asking for 3 again returns false and SendNetworkReq frees the state.
        if (m_MyRoomInfo == null)
        {
            return false;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return false;
        }

        if (m_dicSeatState != null && m_dicSeatState.ContainsKey(slotNum))
        {
            if (maxPlayer != m_nMaxPlayerCount)
            {
                return true;
            }
        }
        else
        {
            Debug.LogError("[Error] Not Found WaitRoom Slot Number. " + slotNum);
        }

        return false;
    }

    //! @brief 좌석 상태 정보를 바이트 배열로 변환함.
    private byte[] WaitPosDicToByteArray(int maxPlayer, int slotNum = -1, SEAT_STATE changeState = SEAT_STATE.eClose)
    {
        // Layout: byte 0 is the max player count and bytes 1 to 4 are the states of seats 0 to 3,
        // with slotNum replaced by changeState. Example: maxPlayer 3, slot 2, eClose gives [3,
        // seat0, seat1, eClose, seat3].
        byte[] writeBuffer = new byte[5];
        writeBuffer[0] = (byte)maxPlayer;
        Debug.LogRed(string.Format("MaxPlayer Number: {0}", maxPlayer));
        for (int i = 0; i < 4; i++)
        {
            if (m_dicSeatState != null && m_dicSeatState.ContainsKey(i))
            {
                if (i == slotNum)
                {
                    writeBuffer[i + 1] = (byte)changeState;
                }
                else
                {
                    writeBuffer[i + 1] = (byte)m_dicSeatState[i];
                }

                Debug.LogRed(string.Format("<{0}>- 앉은자리 [{1}][{2}]",
                    (slotNum < 0 ? "정보변경없음" : slotNum.ToString()),
                    (i + 1), (i == slotNum ? changeState.ToString() : m_dicSeatState[i].ToString())));
            }
            else
            {
                // Any missing slot among 0 to 3 aborts with null, so a buffer is only built once
                // all four seat states are known.
                return null;
            }
        }

        return writeBuffer;
    }

    //! @brief 랜덤아이템 대기방 무료 여부.
    bool IsRoomItemFree = false;

    public void RecvRoomItemFree(bool IsFree)
    {
        // Stores whether the next draw is free and redraws the card button, which then shows the
        // free toggle and the tutorial glow.
        IsRoomItemFree = IsFree;

        UpdateRoomItemButton();
    }

    public void RecvUserInfoWaitRoom(Popup_UserInfo.UserInfo userInfo)
    {
        Debug.LogRed(string.Format("# RecvUserInfoWaitRoom: {0}, {1}",
            userInfo.eOrder.ToString(), m_eNetworkState.ToString()));

        // Pairs with OnClickedOpenUserInfoPop: the seat saved there is filled with the reply and
        // cleared so the next tap can ask again. The request state is freed whether or not a seat
        // was waiting.
        if (m_focusWaitCharUI != null)
        {
            SetUserInfoPopup(m_focusWaitCharUI, userInfo);
            m_focusWaitCharUI = null;
        }
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 채널 UI 전환 처리 명령.
    public void RecvExitRoom()
    {
        // Fades in over the loading popup and drops the TCP connection, then either continues a
        // server move or returns to the channel list.
        MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(
                true, FMINGAME_PACKET_ERROR.EXITROOM, ChangeEffect.Fade_In);

        if (MBNetworkTcpManager.Instance().IsConnected())
        {
            MBNetworkTcpManager.Instance().Init();
            Debug.Log("Disconnect - 107");
            MBNetworkTcpManager.Instance().Disconnect();
        }

        if (m_chat != null)
        {
            if (m_chat.m_objBackGround.activeInHierarchy)
            {
                m_chat.Open(false);
            }
        }

        // Server move branch: the channel UI is given the current play type and room size, then
        // asked to join on the new server.
        if (m_bMoveToServer)
        {
            Debug.Log("서버이동 팝업인 경우.");

            // 친구초대인 경우.
            if (m_myLastInviteFriend != null && m_myLastInviteFriend.isRecommendFriend == false)
            {
                // A pending direct friend invite makes the next room private, which
                // RecvCommRoomInfo_Finished relies on to invite the same friend again after the
                // move.
                if (string.IsNullOrEmpty(m_myLastInviteFriend.strUID) == false)
                {
                    MBGamePlayManager.Instance().m_bPrivateRoom = true;
                }
            }

            MBGamePlayManager.Instance().ServerJoinState = MBGamePlayManager.FM_Join_State.Scene012;

            if (m_objChannel != null)
            {
                m_objChannel.SetPlayType = MBGamePlayManager.Instance().ePlayType;
                // m_nMaxPlayerCount maps to the new room size: 2 or fewer gives TWO, 3 gives
                // THREE, anything else FOUR; for example a count of 0 still yields TWO.
                if(m_nMaxPlayerCount <= 2)
                {
                    m_objChannel.SetPlayers = Scene011MakeRoom.TYPE_PLAYER.TWO;
                }
                else if(m_nMaxPlayerCount == 3)
                {
                    m_objChannel.SetPlayers = Scene011MakeRoom.TYPE_PLAYER.THREE;
                }
                else
                {
                    m_objChannel.SetPlayers = Scene011MakeRoom.TYPE_PLAYER.FOUR;
                }
            }

            // The current couple setting is copied to IsClinetCouple before the channel UI reads
            // the room server info.
            MBGamePlayManager.Instance().IsClinetCouple = MBGamePlayManager.Instance().IsCouple;
            m_objChannel.SetRoomServerInfo();
        }
        else
        {
            Debug.Log("그냥 채널로 숑.");
            // ClearRoomInfo runs after the mode switch, so OnSelectChannelMode still sees the room
            // state it is leaving.
            m_objChannel.SetChannel();
            OnSelectChannelMode();

            ClearRoomInfo();
        }
    }

    //! @brief 랜덤아이템 구매 처리 명령.
    public void RecvResultRoomBuyItem(int nItemID, int nRandom, bool bIsBuy, bool bResult, bool bFree)
    {
        // Records the reply, then either only redraws the button, or on a successful purchase of
        // the card item plays the flip, settles the cost and updates the tutorial and repurchase
        // record.
        if (m_rcvBuyItemInfo == null)
        {
            m_rcvBuyItemInfo = new RcvRoomBuyItem();
        }
        m_rcvBuyItemInfo.nItemID = nItemID;
        m_rcvBuyItemInfo.bBuy = bIsBuy;
        m_rcvBuyItemInfo.bResult = bResult;
        m_rcvBuyItemInfo.byRandomIdx = nRandom;

        // A failed result only redraws the button and frees the request state.
        if (bResult == false)
        {
            UpdateRoomItemButton();
            m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
            return;
        }

        // level is the last decimal digit of the item ID minus one; for example ID 25 gives 4 and
        // ID 19 gives 8. Only level 4, or level 8 with a non-zero draw, plays the flip; anything
        // else just redraws the button.
        int level = (nItemID % 10) - 1;

        if (bIsBuy)
        {
            if (level == 4 || (level == 8 && nRandom > 0))
            {
                // (아이템 구입 즉시 아이템카드에 뒷면 빌딩카드 이미지 보여주고, 뒤집으면서 아이템 이미지로 교체 연출)
                m_uiRoomItemButton.m_animItemCard.enabled = true;
                m_uiRoomItemButton.m_animItemCard.Play("randomItem");
                SetItemCardFlipEffect();
                m_uiRoomItemButton.m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eClose;
                // The coroutine loads the card effect, waits 0.35 seconds and then sets the button
                // state from the draw number.
                StartCoroutine(FlippingRandomItemButton(nRandom));
                MBSoundManager.Instance().PlayOneShot("buy_item");

                // A free draw clears the free flag and stops the button pulse, while a paid draw
                // deducts the shop price from the local balance.
                if (bFree)
                {
                    // 무료구입
                    IsRoomItemFree = false;

                    if (m_uiRoomItemButton.m_tweenScale != null)
                    {
                        m_uiRoomItemButton.m_tweenScale.enabled = false;
                    }
                }
                else
                {
                    MBUserInfo.Instance.PayCost(m_uiRoomItemButton.m_shopItemInfo.eTypePrice, m_uiRoomItemButton.m_shopItemInfo.dPrice);
                }

                m_objTutorialEffectForItem.SetActive(false);
                // During the Ready tutorial step the current balloons are closed and, 1.2 seconds
                // later, the start button balloon is shown and the start button turned on.
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
                {
                    FMMenuTutorial eventScript = objEventGuide.GetComponent<FMMenuTutorial>();
                    eventScript.AllBalloonOff(true);

                    MBGlobal.Instance().DelayFunc(1.2f, () => 
                    {
                        eventScript.StartBalloon(FM_MENU_TUTOBALLOON.Scene012_3, EventTutoBalloonType.RightDown, m_GameStartBT.gameObject, new Vector3(270, 170), MBText.tutorial_menu_waitingroom_all_ready_new2, true, true, 3.0f, UIBasicSprite.Flip.Nothing, 0.5f, new Vector3(9, -149, 0), default(Vector3), false);
                        OnStartBT();
                    });
                }

                // Marks the repurchase record as applied with this draw, so RefreshRoomPlayerInfo
                // does not replay the flip.
                if (m_repurchaseItem != null)
                {
                    m_repurchaseItem.IsSettingUI = true;
                    m_repurchaseItem.byRepurchaseItem = (byte)nRandom;
                }
            }
            else
            {
                UpdateRoomItemButton();
            }
        }
        else
        {
            UpdateRoomItemButton();
        }

        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 아이템 구매 실패.
    public void RecvResultRoomBuyItem_Failed()
    {
        // Only frees the request state.
        Debug.LogRed("# RecvResultRoomBuyItem_Failed");
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 좌석상태 정보 전달.
    public void RecvWaitPositionStateInfo(int maxPlayer, Dictionary<int, byte> IsOpen_Pos)
    {
        // Overwrites the local seat states with the server's, repairs a mismatch where more seats
        // are seated than players are connected, and recounts seats that are not closed into
        // m_nUsingSeatCount.
        if (m_nMaxPlayerCount != maxPlayer)
        {
            m_nMaxPlayerCount = maxPlayer;
        }

        // IsOpen_Pos is read by keys 0 up to its count minus one, so it must use consecutive keys
        // starting at zero.
        if (m_dicSeatState == null)
        {
            m_dicSeatState = new Dictionary<int, SEAT_STATE>();
            m_dicSeatState.Clear();
        }

        Debug.LogRed("### 각 자리 상태 정보 받아옴.");

        // 좌석 상태 정보 갱신.
        for (int i = 0; i < IsOpen_Pos.Count; i++)
        {
            if (m_dicSeatState.ContainsKey(i))
            {
                m_dicSeatState[i] = (SEAT_STATE)IsOpen_Pos[i];
            }
            else
            {
                m_dicSeatState.Add(i, (SEAT_STATE)IsOpen_Pos[i]);
            }

            Debug.LogRed(string.Format("### 슬롯번호:{0} 상태:{1}", i, m_dicSeatState[i].ToString()));
        }

        // 점유한 좌석과 앉은 사람 수 비교 동기화 처리.
        int nSeatDownNumber = 0;
        var enumerator = m_dicSeatState.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value == SEAT_STATE.eSeatDonw)
            {
                nSeatDownNumber++;
            }
        }

        bool isChangeState = false;
        List<int> listDeleteSlot = new List<int>();
        listDeleteSlot.Clear();
        // Example: two players connected but three seats marked seated; every seated slot whose
        // number matches no player's byWaitPosition is set back to eOpen, and the owner then
        // issues an eSeatState request with slot -1.
        if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber < nSeatDownNumber)
        {
            Debug.LogRed(string.Format("### 오류 상황! 접속자보다 앉은자리가 더 많음. NetworkPlayerNum:{0} < SeatDown:{1}",
                MBGamePlayManager.Instance().m_nNetworkPlayerNumber, nSeatDownNumber));

            enumerator = m_dicSeatState.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // 내 캐릭터가 앉을 수 도있으니 주의.
                if (enumerator.Current.Value == SEAT_STATE.eSeatDonw)
                {
                    bool existRoomInfo = false;
                    for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
                    {
                        if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
                        {
                            Debug.LogRed(string.Format("### 룸정보와 플레이어 숫자가 맞지않음. ChessManRoomInfo.Count = {0} nNetworkPlayerNumber = {1}",
                                MBChessManManager.Instance().l_ChessManRoomInfo.Count,
                                MBGamePlayManager.Instance().m_nNetworkPlayerNumber));
                            continue;
                        }

                        // slot 해당 자리를 상태가 서로 맞지 않기 때문에 실제 게임 플레이어 정보 체크를 통한 잘못된 슬롯 정보 번호 삭제.
                        byte slotNum = MBChessManManager.Instance().l_ChessManRoomInfo[i].byWaitPosition;
                        if (enumerator.Current.Key == slotNum)
                        {
                            Debug.LogRed(string.Format("### 생존 확인됨. {0}", MBChessManManager.Instance().l_ChessManRoomInfo[i].str_UserName));
                            existRoomInfo = true;
                            break;
                        }
                    }

                    // 서버 동접자들이 없으면 모두 닫음.
                    if (existRoomInfo == false)
                    {
                        listDeleteSlot.Add(enumerator.Current.Key);
                    }
                }
            }

            for (int i = 0; i < listDeleteSlot.Count; i++)
            {
                if (m_dicSeatState.ContainsKey(listDeleteSlot[i]))
                {
                    m_dicSeatState[listDeleteSlot[i]] = SEAT_STATE.eOpen;
                }
            }
            isChangeState = true;
        }

        //인원 체크.
        int nUsingSeatCount = 0;
        // Example: states Close, Open, Seated and InviteWaiting give a using count of 3; Update
        // compares this count with the connected players to decide whether matching has stalled.
        var enFinal = m_dicSeatState.GetEnumerator();
        while (enFinal.MoveNext())
        {
            if (enFinal.Current.Value != SEAT_STATE.eClose)
            {
                nUsingSeatCount++;
            }
        }

        m_nUsingSeatCount = nUsingSeatCount;
        Debug.LogRed("### 인원수 계산: " + m_nUsingSeatCount);

        // The state is freed before the request below, so that request goes out at once instead of
        // being queued.
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;

        // 잘못된 슬롯 상태정보로 인해 재동기화 요청을 할 경우를 체크함. 나는 방장이다.
        if (isChangeState)
        {
            if (m_MyRoomInfo != null && m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
            {
                List<object> list = new List<object>();
                list.Insert(0, -1);
                list.Insert(1, SEAT_STATE.eClose);
                SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list);
            }
        }
    }

    //! @brief 팀변경 처리루틴.
    public void ReceiveChangeTeam(byte teamType, byte waitPosition)
    {
        // Only logs the reply and frees the request state.
        Debug.LogRed(string.Format("# teamType:{0} waitPos:{1}",
            teamType, waitPosition));

        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    public void RecieveGameStartCheck(bool bStartCheck = false)
    {
        // On approval the start proceeds through GameStart with the stored auto flag. On rejection
        // the start flags set by OnClickedGameStart's onBefore are rolled back, so requests and AI
        // chat resume.
        if (bStartCheck)
        {
            GameStart(m_bStartAuto);
        }
        else
        {
            m_bChatStartState = false;
            m_startGame = false;
        }
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }
    #endregion

    #region Refresh
    /// @brief 해당 서버 상에서 무료아이템 뽑기가 있었는지를 체크함.
    private WaitRoomRepurchase m_repurchaseItem = null;
    public void RecvRoomItemRepurchase(byte byRandomBuffItemNumber)
    {
        // Applies the server's draw number and frees the request state.
        SettingRoomItemRepurchase(byRandomBuffItemNumber);
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    public void SettingRoomItemRepurchase(byte byRandomBuffItemNumber)
    {
        // A non-zero draw number means a card was already drawn in this room, so the flip is
        // replayed, switching to the repeat price entry at index 8 when repeat buying is on; zero
        // only shows the purchase button.
        if (m_repurchaseItem == null)
        {
            m_repurchaseItem = new WaitRoomRepurchase();
        }
        m_repurchaseItem.IsSettingUI = true;
        m_repurchaseItem.byRepurchaseItem = byRandomBuffItemNumber;

        if (m_repurchaseItem.byRepurchaseItem != 0)
        {
            if (IsRepeatBuyItem)
            {
                List<MBShopItem> listItemInfo = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.INGAME_ITEM);
                m_uiRoomItemButton.m_shopItemInfo = listItemInfo[8]; //인게임 반복구매 정보를 가져옴
            }

            StartCoroutine(SetBuyRandomItemEff(byRandomBuffItemNumber));
        }
        else
        {
            m_uiRoomItemButton.m_btnPurchase.gameObject.SetActive(true);
        }
    }

    IEnumerator SetBuyRandomItemEff(byte byRandomBuffItemNumber)
    {
        // Waits until the card is actually visible, then keeps at least half a second from the
        // start unless this is the first entry. Example: if the card became visible after 0.2
        // seconds on a later visit, the coroutine waits another 0.3 seconds before playing.
        float startTime = Time.time;

        m_uiRoomItemButton.m_animItemCard.enabled = true;
        m_uiRoomItemButton.m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eClose;

        while(m_uiRoomItemButton.m_animItemCard.gameObject.activeInHierarchy == false)
        {
            yield return null;
        }

        float gap = Time.time - startTime;
        if (gap < 0.5f && this.isFirstInWaitRoom == false)
        {
            yield return new WaitForSeconds(0.5f - gap);
        }

        isFirstInWaitRoom = false;

        m_uiRoomItemButton.m_animItemCard.Play("randomItem");
        SetItemCardFlipEffect();

        StartCoroutine(FlippingRandomItemButton(byRandomBuffItemNumber));
        MBSoundManager.Instance().PlayOneShot("buy_item");
    }

    //! @brief 초대 요청 응답.
    public void RecvInviteRequest(bool success)
    {
        // The stored callbacks are taken out before any check, so they run at most once even when
        // the handler returns early.
        Action onSuccess = (m_dicFinishedAction != null && m_dicFinishedAction.ContainsKey(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ)) ? m_dicFinishedAction[MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ].onSuccess : null;
        Action onFailed = (m_dicFinishedAction != null && m_dicFinishedAction.ContainsKey(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ)) ? m_dicFinishedAction[MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ].onFailed : null;
        m_dicFinishedAction.Remove(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_REQ);

        // Only the owner's client handles the reply; when the seat info cannot be found or the
        // player is not the owner, the failure callback runs and the state is freed.
        if (m_MyRoomInfo == null)
        {
            m_MyRoomInfo = GetMyRoomInfo();
            if (m_MyRoomInfo == null)
            {
                Debug.LogWarning(string.Format("COMM_ROOM_INVITE_REQ {0}! but myRoomInfo == null.", success));
                m_eNetworkState = WAIT_ROOM_NETWORK.eNone;

                if (onFailed != null)
                {
                    onFailed();
                }
                return;
            }
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            Debug.LogWarning(string.Format("COMM_ROOM_INVITE_REQ {0}! but not RoomOwner.", success));
            m_eNetworkState = WAIT_ROOM_NETWORK.eNone;

            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        if (success)
        {
            // m_strCurrentInviteUID must still name an entry added by InviteFriend. The seat then
            // shows the invite panel, is marked invite-waiting, the matching controls are redrawn
            // and the 30-second response timer starts.
            if (string.IsNullOrEmpty(m_strCurrentInviteUID) == false
                && m_dicInviteFriend.ContainsKey(m_strCurrentInviteUID))
            {
                int nSlot = m_dicInviteFriend[m_strCurrentInviteUID].nSlot;
                string strUID = m_dicInviteFriend[m_strCurrentInviteUID].strUID;
                string strNickName = m_dicInviteFriend[m_strCurrentInviteUID].strNickName;
                string strPicUrl = m_dicInviteFriend[m_strCurrentInviteUID].strPicUrl;

                // A profile URL from the friend list takes precedence over the one stored with the
                // invite.
                MBFriendInfo friendInfo = LeaderBoardForKakao.GetKakaoFriendBystrUID(strUID);
                string profileUrl = (friendInfo == null) ? strPicUrl : friendInfo.ProfileURL;

                m_waitCharUI[nSlot].SetInvitePannel(true);
                m_waitCharUI[nSlot].SetInvitePannelProfile(strNickName, profileUrl);

                List<object> list = new List<object>();
                list.Insert(0, nSlot);
                list.Insert(1, SEAT_STATE.eInviteWaiting);
                SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list);

                // 자동매칭 버튼 공유.
                SettingMatchingBtnUI();

                if (m_dicInviteFriendTimer == null)
                {
                    m_dicInviteFriendTimer = new Dictionary<string, float>();
                }
                m_dicInviteFriendTimer.Add(strUID, Time.time);

                if (onSuccess != null)
                {
                    onSuccess();
                }
            }
            else
            {
                Debug.LogWarning("COMM_ROOM_INVITE_REQ Success! but inviteInfo == null.");
                if (onFailed != null)
                {
                    onFailed();
                }
            }
        }
        else
        {
            // A rejected invite shows a notice and runs the failure callback; the local invite
            // entry added by InviteFriend is not removed here.
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, MBText.make_room_invite_failed);
            if (onFailed != null)
            {
                onFailed();
            }
        }

        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 초대 취소 요청 응답.
    public void RecvInviteCancel(bool success)
    {
        // On success the local invite is removed through CancelInviteFriend, which reopens the
        // seat, and the callbacks follow that method's result. A failure only logs, and the state
        // is freed in every case.
        Action onSuccess = (m_dicFinishedAction != null && m_dicFinishedAction.ContainsKey(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL)) ? m_dicFinishedAction[MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL].onSuccess : null;
        Action onFailed = (m_dicFinishedAction != null && m_dicFinishedAction.ContainsKey(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL)) ? m_dicFinishedAction[MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL].onFailed : null;
        m_dicFinishedAction.Remove(MB_TCP_MSG_TYPE.COMM_ROOM_INVITE_CANCEL);

        if (success)
        {
            if (string.IsNullOrEmpty(m_strCurrentInviteUID) == false
                && m_dicInviteFriend.ContainsKey(m_strCurrentInviteUID))
            {
                bool isComplete = CancelInviteFriend(m_strCurrentInviteUID);
                if (isComplete)
                {
                    if (onSuccess != null)
                    {
                        onSuccess();
                    }
                }
                else
                {
                    if (onFailed != null)
                    {
                        onFailed();
                    }
                }
            }
            else
            {
                Debug.LogWarning("COMM_ROOM_INVITE_CANCEL Success! but inviteInfo == null.");
            }
        }
        else
        {
            Debug.LogWarning("COMM_ROOM_INVITE_CANCEL failed!");
        }

        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief uid 로 초대 상태가 있으면 초대 목록을 날린다. 주로 초대창에서 취소 시그널을 알렸을 시 들어옴.
    public void InviteCancel(string uid)
    {
        // Removes the invite locally without sending a cancel request, then frees the request
        // state; an unknown UID changes nothing else.
        CancelInviteFriend(uid);
        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 메인 UI 컨트롤 조절.
    public void EnableMainMenuCameraUI(bool enable)
    {
        // Toggles input on the first camera whose layer is 13; other cameras are left as they are.
        for (int i = 0; i < m_cameras.Length; i++)
        {
            if (m_cameras[i].gameObject.layer == 13)
            {
                m_cameras[i].GetComponent<UICamera>().enabled = enable;
                break;
            }
        }
    }
    #endregion

    #region [Tools]
    //! @brief 현재 채널 모드냐 여부.
    public bool IsOpenSelectChannel()
    {
        return m_eState == WAIT_ROOM_MODE.eChannel;
    }

    //! @brief 초대를 대기중인 사람인지 확인.
    public bool IsInviteWaiting(string uid)
    {
        // Looks for the UID among the invited keys; a null dictionary means no invites.
        if (m_dicInviteFriend != null)
        {
            var enumerator = m_dicInviteFriend.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Key == uid)
                {
                    return true;
                }
            }
        }

        return false;
    }

    public void CoupleVS_ParticleReset(ParticleSystem sender)
    {
        if (sender != null)
        {
            sender.Play();
        }
    }

    public void CoupleVS_ParticleFinish(ParticleSystem sender)
    {
        if (sender != null)
        {
            sender.Stop();
        }
    }

    //! @brief 초대 팝업을 닫음.
    public void CloseInvitePopup()
    {
        // The reference is dropped right after the close starts, so other checks see no invite
        // popup while it animates closed.
        if (invitePopup != null)
        {
            invitePopup.CloseStart();
            invitePopup = null;
        }
    }

    //! @brief 대기방에서 나갈 경우 처리 할 루틴.
    public void ClearRoomInfo()
    {
        // Resets the state tied to one room: seat widgets, invite maps and timers, queued
        // requests, seat states, the static owner-change snapshot, the item card and the
        // first-refresh flags, and frees the request state.
        CloseInvitePopup();

        if (m_waitCharUI != null)
        {
            for (int i = 0; i < m_waitCharUI.Length; i++)
            {
                m_waitCharUI[i].DeleteCharacterObject();
                m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eNone);
            }
        }

        if (m_dicInviteFriend != null)
        {
            m_dicInviteFriend.Clear();
        }

        // 자동 대전 토글.
        m_OpenRoomChange[0].SetActive(true);
        m_OpenRoomChange[1].SetActive(false);
        m_OpenRoomChange[2].SetActive(false);

        // The matching controls are reset to show only the first one, then SetMatchingInfo
        // recomputes them and the start button is turned off.
        SetMatchingInfo();
        SetStartButton(true, false);

        if (m_queueNextReq != null)
        {
            m_queueNextReq.Clear();
        }

        if (m_uiRoomItemButton != null)
        {
            // The card goes back to an open, purchasable state and its description back to the
            // default text.
            m_uiRoomItemButton.m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eOpen;
            m_uiRoomItemButton.m_objDiableButton.SetActive(false);
            if (m_lbItemDesc != null)
            {
                // 이전 버프치 초기화.
                m_lbItemDesc.text = MBText.make_room_left_buff_text;
            }
        }

        if (m_dicSeatState != null)
        {
            m_dicSeatState.Clear();
        }

        if (m_charDataBefore != null)
        {
            m_charDataBefore.Clear();
        }

        if (m_dicInviteFriendTimer != null)
        {
            m_dicInviteFriendTimer.Clear();
        }

        // IsSettingUI false makes the next refresh replay the stored draw, if any, in the next
        // room.
        if (m_repurchaseItem != null)
        {
            m_repurchaseItem.IsSettingUI = false;
        }

        // Clearing m_exitRoom here is what lets SendNetworkReq send again in the next room.
        m_exitRoom = false;
        m_bFirstRefresh = true;

        m_bFirstRoomInfo = true;

        m_eNetworkState = WAIT_ROOM_NETWORK.eNone;
    }

    //! @brief 최소 입장머니 정보를 체크함.
    private void UpdateMoneyCheck()
    {
        // Compares the channel minimum with the balance. With refills remaining, a balance below
        // the refill amount is counted with the refill added; otherwise the balance alone is used.
        // Example: minimum 1000, balance 300 and refill 500 give 800, so the popup opens; a refill
        // of 2000 gives 2300, so it does not.
        double dMoney = GetChannelMinMoney();
        Debug.Log(string.Format("#### 최소 입장머니 체크하기. {0}", MBUtil.GetMoneyStringTwoLayer(dMoney)));
        string strMent = MBText.error_popup_cant_join_money;
        double dMoneyGeted = MBDesignData.refillMoneyResetData.game_money_charge_total;
        if (dMoneyGeted == 0)
        {
            dMoneyGeted = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;
        }

        if (dMoney > MBUserInfo.Instance.dGame_Money)
        {
            double dGiftMoney = 0.0f;

            // nPlusTicketCount is how many refills remain; when none remain, any shortfall opens
            // the popup.
            int nPlusTicketCount = MBDesignData.refillMoneyResetData.game_money_max_charge_cnt - MBUserInfo.Instance.nGame_Money_Charge_Cnt;
            float fDelayTime = 0.5f;
            if (nPlusTicketCount > 0)
            {
                if (dMoneyGeted > MBUserInfo.Instance.dGame_Money)
                {
                    dGiftMoney = dMoneyGeted + MBUserInfo.Instance.dGame_Money;
                }
                else
                {
                    dGiftMoney = MBUserInfo.Instance.dGame_Money;
                }

                // bNotEnoughMoneyPopup prevents stacking: only one popup is scheduled until its OK
                // button clears the flag.
                if (dGiftMoney < dMoney && bNotEnoughMoneyPopup == false)
                {
                    bNotEnoughMoneyPopup = true;
                    // The popup opens after half a second; its OK leaves the room if still in a
                    // connected wait room and then re-arms the check.
                    MBGlobal.Instance().DelayFunc(fDelayTime, () =>
                    {
                        var popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strMent);
                        popup.m_onBtn0 = () =>
                        {
                            if (!IsOpenSelectChannel() && MBNetworkTcpManager.Instance().IsConnected())
                            {
                                SendExitRoom();
                            }
                            bNotEnoughMoneyPopup = false;
                        };
                    });
                }
            }
            else if (bNotEnoughMoneyPopup == false)
            {
                bNotEnoughMoneyPopup = true;
                MBGlobal.Instance().DelayFunc(fDelayTime, () =>
                {
                    var popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strMent);
                    popup.m_onBtn0 = () =>
                    {
                        if (!IsOpenSelectChannel() && MBNetworkTcpManager.Instance().IsConnected())
                        {
                            SendExitRoom();
                        }
                        bNotEnoughMoneyPopup = false;
                    };
                });
            }
        }
    }

    private double GetChannelMinMoney()
    {
        // Collects channels that are not closed, sorts them by Seq with null entries first, and
        // returns the Min of the first one whose ID equals the current channel type.
        int nTypeChannel = (int)MBGamePlayManager.Instance().m_eTypeChannel;

        List<ChannelInfo> listChannelInfo = new List<ChannelInfo>();
        foreach (ChannelInfo data in MBDesignData.m_ChannelInfoManager.ChannelList)
        {
            if (MBGamePlayManager.Instance().GetOpenGameMoneyChannel((int)data.ID) != (int)MB_TYPE_GAME_MONEY_CHANNEL.CLOSE)
            {
                listChannelInfo.Add(data);
            }
        }

        // 해당 정보의 순서를 따로 저장하지 않고 있음. 시퀀스 순으로 정렬시키는 루틴 대입.
        listChannelInfo.Sort(
            delegate(ChannelInfo obj_1, ChannelInfo obj_2)
            {
                if (obj_1 == null)
                {
                    return -1;
                }
                if (obj_2 == null)
                {
                    return 1;
                }
                return obj_1.Seq.CompareTo(obj_2.Seq);
            }
        );

        for (int i = 0; i < listChannelInfo.Count; i++)
        {
            if ((int)listChannelInfo[i].ID == nTypeChannel)
            {
                return listChannelInfo[i].Min;
            }
        }

        // A closed or unknown channel yields 0, so any balance passes the money checks.
        return 0.0f;
    }

    //! @brief 채널이름 갱신 명령.
    private void UpdateRoomTitle(bool bSkipBuyLand = false)
    {
        // Builds a 'channel / detail' label: single play shows the player count, team play shows
        // the couple or team mode name, and any other play type renames the channel to the solo
        // label. With channel type 0 both details stay empty, so the label ends with a slash.
        Debug.Log1("UpdateRoomTitle");
        int nTypeChannel = (int)MBGamePlayManager.Instance().m_eTypeChannel;

        string strChannel = MBUtil.GetChannelName(nTypeChannel);

        string strPlayType = string.Empty;
        string strNumber = string.Empty;
        if ((int)MBGamePlayManager.Instance().m_eTypeChannel != 0)
        {
            switch (MBGamePlayManager.Instance().ePlayType)
            {
                // Example: four chessmen in single play show the channel name, a slash, then 4
                // followed by the player-count suffix.
                case MB_TYPE_PLAY.SINGLE:
                    strNumber = (MBGamePlayManager.Instance().n_ChessManNumber).ToString() + MBText.make_room_play_mode_number;
                    strPlayType = MBText.make_room_play_mode_btn_single;
                    m_toggleTeamInfo.gameObject.SetActive(false);
                    break;
                case MB_TYPE_PLAY.TEAM:
                    strNumber = MBText.make_room_player_vs;
                    strPlayType = MBGamePlayManager.Instance().IsCouple ? MBText.make_room_player_mode_couple : MBText.make_room_play_mode_btn_team;
                    m_toggleTeamInfo.gameObject.SetActive(true);
                    break;
                default:
                    strNumber = (MBGamePlayManager.Instance().n_ChessManNumber).ToString() + MBText.make_room_play_mode_number;
                    strChannel = MBText.make_room_play_mode_solo;
                    m_toggleTeamInfo.gameObject.SetActive(false);
                    break;
            }
        }

        Transform transNewSkip = null;
        transNewSkip = m_objWaitRoom.transform.Find("Center/RoomInfo/RoomInfo_new");
        // Panels and labels are looked up once and cached; later calls reuse them.
        if (m_objOldRoomRule == null && transNewSkip != null)
        {
            m_objOldRoomRule = transNewSkip.gameObject;
            m_lbChannelGrade = transNewSkip.transform.Find("Label").GetComponent<UILabel>();
        }

        if (m_objOldRoomRule != null)
        {
            m_objOldRoomRule.SetActive(false);
        }

        if (m_objNewRoomRule == null)
        {
            transNewSkip = m_objWaitRoom.transform.Find("Center/RoomInfo/RoomInfo2_new");
            if (transNewSkip != null)
            {
                m_objNewRoomRule = transNewSkip.gameObject;
                m_objNewRoomRule.SetActive(false);
            }
        }

        if (m_objNewRoomRule != null)
        {
            m_objNewRoomRule.SetActive(false);
        }

        if (m_labelRoomRule == null)
        {
            transNewSkip = m_objWaitRoom.transform.Find("Center/RoomInfo/RoomInfo2_new");
            if (transNewSkip != null)
            {
                m_labelRoomRule = transNewSkip.transform.Find("Label").GetComponent<UILabel>();
            }
        }

        // bSkipBuyLand picks the second panel and its label; otherwise the first panel and
        // m_lbChannelGrade are used. Both panels were hidden above, so only the chosen one shows.
        if (bSkipBuyLand == true)
        {
            if (m_objNewRoomRule != null)
            {
                m_objNewRoomRule.SetActive(true);
            }

            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
            {
                m_labelRoomRule.text = string.Format("{0} / {1}", strChannel, strNumber);
            }
            else
            {
                m_labelRoomRule.text = string.Format("{0} / {1}", strChannel, strPlayType);
            }
        }
        else
        {
            if (m_objOldRoomRule != null)
            {
                m_objOldRoomRule.SetActive(true);
            }

            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
            {
                m_lbChannelGrade.text = string.Format("{0} / {1}", strChannel, strNumber);
            }
            else
            {
                m_lbChannelGrade.text = string.Format("{0} / {1}", strChannel, strPlayType);
            }
        }

        //스킵구매.
        GameObject objSkipBuyRoom = m_objWaitRoom.transform.Find("Center/RoomInfo/RoomInfo").gameObject;
        // The older RoomInfo and RoomInfo2 children are always hidden.
        if (objSkipBuyRoom != null)
        {
            objSkipBuyRoom.SetActive(false);
        }

        objSkipBuyRoom = m_objWaitRoom.transform.Find("Center/RoomInfo/RoomInfo2").gameObject;
        if (objSkipBuyRoom != null)
        {
            objSkipBuyRoom.SetActive(false);
        }

        // The speed and original mode markers are looked up under whichever panel is shown and
        // toggled from the global speed flag, so exactly one of them is visible.
        GameObject objOriginalNewSkip = bSkipBuyLand ? m_objNewRoomRule : m_objOldRoomRule;
        m_originalMode = objOriginalNewSkip.transform.Find("Mode/originalMode").gameObject;
        m_speedMode = objOriginalNewSkip.transform.Find("Mode/speedMode").gameObject;

        m_speedMode.SetActive(MBGlobal.Instance().IsSpeed);
        m_originalMode.SetActive(!MBGlobal.Instance().IsSpeed);
    }


    //! @brief 채널선택창으로 돌아감.
    public void OnSelectChannelMode(bool playAni = true)
    {
        // Clears the server-move and invite memory and closes the move prompt even when already in
        // channel mode; the rest, which tears down the wait room and shows the channel list, only
        // runs when switching from the wait room. playAni is not read.
        m_bMoveToServer = false;
        Debug.Log("서버이동 태그: " + m_bMoveToServer.ToString());
        m_focusWaitCharUI = null; //대기방 화면터치시 유저정보 팝업방지
        m_myLastInviteFriend = null;

        if (popupMoveToServer != null && popupMoveToServer.gameObject.activeInHierarchy)
        {
            popupMoveToServer.CloseStart();
        }

        MBTopInfomation.Instance.SetBackButton(true);

        if (m_eState == WAIT_ROOM_MODE.eChannel)
        {
            return;
        }

        if (m_objChannel != null)
        {
            m_objChannel.m_objChangeNtf.SetActive(false);
        }

        if (invitePopup != null && invitePopup.gameObject.activeInHierarchy)
        {
            invitePopup.CloseStart();
        }

        // Touch is re-enabled for the in-game invite queue before the channel list appears.
        MBEventQueueIngameInvite.EnableTouchInInviting(true);

        m_eState = WAIT_ROOM_MODE.eChannel;

        if (m_BgCoupleTexture != null)
        {
            m_BgCoupleTexture.gameObject.SetActive(false);
            m_BGTexure.gameObject.SetActive(true);
        }

        // Both countdown chains are stopped so no countdown exit can fire after leaving the room.
        if (m_readyTime != null)
        {
            StopCoroutine(m_readyTime);
        }

        if (m_readyPop != null)
        {
            StopCoroutine(m_readyPop);
        }

        m_readyAlertPop.SetActive(false);
        
        CloseUserInfoPopup();

        m_objWaitRoom.SetActive(false);
        m_chat.CloseEmoticonAll();
        m_objChannel.transform.localPosition = Vector3.zero;
        m_bottomUIInChannel.SetActive(true);

        // The channel list is refreshed and its room info and buttons reloaded after the wait room
        // is hidden.
        m_objChannel.UpdateChannelOpen();
        m_objChannel.LoadRoomInfoAndBTSetting();
    }

    //! @brief 대기방 처리.
    public void OnWaitRoomMode(bool playAni = true)
    {
        // Prepares the wait room: resets the four stored order keys to 0, unticks team info,
        // switches state, and closes the shop, user info, server-move, restart and couple popups
        // that may be open from the channel screen.
        m_focusWaitCharUI = null; //대기방 화면터치시 유저정보 팝업방지

        if (m_popupInviteFriendExit != null && m_popupInviteFriendExit.gameObject.activeInHierarchy)
        {
            m_popupInviteFriendExit.CloseStart();
        }

        PlayerPrefs.SetInt(MB_CHESSMAN_USERINFO.ORDER_0.ToString(), 0);
        PlayerPrefs.SetInt(MB_CHESSMAN_USERINFO.ORDER_1.ToString(), 0);
        PlayerPrefs.SetInt(MB_CHESSMAN_USERINFO.ORDER_2.ToString(), 0);
        PlayerPrefs.SetInt(MB_CHESSMAN_USERINFO.ORDER_3.ToString(), 0);

        if(m_toggleTeamInfo != null)
        {
            m_toggleTeamInfo.value = false;
            m_toggleTeamInfo.GetComponent<UIToggledObjects>().SetToggle(false);
        }

        MBEventQueueIngameInvite.EnableTouchInInviting(true);

        m_eState = WAIT_ROOM_MODE.eWaitRoom;

        if(Scene400Store1.m_shopPop != null
            && Scene400Store1.m_shopPop.gameObject.activeInHierarchy)
        {
            Scene400Store1.m_shopPop.CloseStart();
        }

        if (MBTopInfomation.Instance.m_userInfo != null
            && MBTopInfomation.Instance.m_userInfo.gameObject.activeInHierarchy)
        {
            MBTopInfomation.Instance.m_userInfo.CloseStart();
        }
        var popupCancelServerMove = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn2Popup.StateName_01) as MBBasicBtn2Popup;
        if (popupCancelServerMove != null)
        {
            popupCancelServerMove.CloseStart();
        }
        var popupMoveServer = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_03) as MBBasicBtn1Popup;
        if (popupMoveServer != null)
        {
            popupMoveServer.CloseStart();
        }
        var popupRestart = MBUIStateManager.Instance.GetLoadedPopup(MBBasicBtn1Popup.StateName_04) as MBBasicBtn1Popup;
        if (popupRestart != null)
        {
            popupRestart.CloseStart();
        }
        m_objChannel.CloseGuidePopup();
        m_objChannel.CloseCoupleRegistPop();
        m_objChannel.CloseCoupleMyProfile();

        FMCoupleInvite coupleInvite = MBUIStateManager.Instance.isOpenPopupCoupleInviteRequestMode();
        if (null != coupleInvite)
	    {
            coupleInvite.CloseStart();
	    }

        // The room starts 3000 units below its place with the bottom UI hidden; ActiveOnBottomUI
        // later moves it to the origin.
        m_objWaitRoom.transform.localPosition = new Vector3(0, -3000, 0);
        m_objWaitRoom.SetActive(true);
        m_bottomUI.SetActive(false);
        // The card back is turned 90 degrees on Y and the item sprite hidden, so the card starts
        // turned away with its face hidden until a flip plays.
        m_uiRoomItemButton.m_animItemCard.enabled = false;
        m_uiRoomItemButton.m_sprItemBg.gameObject.SetActive(true);
        m_uiRoomItemButton.m_sprItemBg.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
        m_uiRoomItemButton.m_sprItem.gameObject.SetActive(false);

        CloseUserInfoPopup();
        m_uiRoomItemButton.m_animItemCard.enabled = false;
        UpdateRoomItemButton();

        // With animation, Enter_WaitRoomMode waits for the first server refresh. Without it, the
        // channel UI is closed, the bottom UI shown at once, and the next invite popup scheduled
        // one second later on the main frame.
        if (playAni)
        {
            StartCoroutine(Enter_WaitRoomMode());
        }
        else
        {
            if (MBGlobal.Instance().m_MainFrame != null)
            {
                MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(
                       true, FMINGAME_PACKET_ERROR.JOINROOM, ChangeEffect.Fade_In);
            }

            m_objChannel.transform.localPosition = new Vector3(0, 3000);
            m_bottomUIInChannel.SetActive(false);
            m_objChannel.Close();

            ActiveOnBottomUI();

            Debug.LogRed("++ ReWaitRoom === " + MBMissionTickerManager.s_ShowGoAchievement_Waitroom);
            if (MBMissionTickerManager.s_ShowGoAchievement_Waitroom)
            {
                MBMissionTickerManager.Instance.ShowGoAchievement();
            }

            if (MBEventQueueIngameInvite.IsOpenInvitePopup() == false
                && MBGlobal.Instance().m_MainFrame != null)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBEventQueueIngameInvite.NextInvite(1.0f));
            }

            if (MBGlobal.Instance().m_MainFrame != null
                && MBGlobal.Instance().m_MainFrame.IsBackTouchDisable() == true)
            {
                MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
            }
        }

        // 채팅 설정.
        if (m_chat != null)
        {
            m_chat.SetChattingOnOff(MBUserInfo.Instance.IsMyChattingOnOff);
        }

        // Chat on or off is announced unless the room is being left; the last argument says
        // whether the local UID contains the literal prefix checked here.
        if (IsWaitingExitRoom == false)
        {
            MBNetworkTCP.SendChatOnOff(MBUserInfo.Instance.strUID, MBUserInfo.Instance.IsMyChattingOnOff, MBUserInfo.Instance.strUID.Contains("xai_"));
        }

        // m_bRewait is one-shot: when it was set before entry, the channel's safe money flow runs
        // once, and the flag is cleared either way.
        if (m_bRewait && m_objChannel != null)
        {
            Debug.Log("### (3)예치금 처리 호출: true");
            m_objChannel.StartCoroutine(m_objChannel.FlowSafeMoney(false, false, true));
        }
        m_bRewait = false;
    }

    private void ActiveOnBottomUI()
    {
        // Once the bottom UI is active nothing changes; otherwise the room moves to the origin and
        // the bottom UI appears.
        if (m_bottomUI.activeInHierarchy)
        {
            return;
        }

        m_objWaitRoom.transform.localPosition = new Vector3(0, 0, 0);
        m_bottomUI.SetActive(true);
    }

    private IEnumerator ReWaitRoom()
    {
        // Waits for a server-driven refresh before showing the bottom UI.
        while (m_fLastRefreshTime == 0f)
        {
            yield return null;
        }

        ActiveOnBottomUI();
    }

    IEnumerator Enter_WaitRoomMode()
    {
        // Hides the channel UI first, then waits for a server-driven refresh and 0.3 seconds more
        // before showing the room, ending the loading fade, showing achievements, invites and
        // finally the tutorial.
        m_objChannel.transform.localPosition = new Vector3(0, 3000);
        m_bottomUIInChannel.SetActive(false);
        m_objChannel.Close();

        while (m_fLastRefreshTime == 0f)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.3f);

        ActiveOnBottomUI();

        Debug.LogRed("++ Enter_WaitRoomMode === " + MBMissionTickerManager.s_ShowGoAchievement_Waitroom);
        MBGlobal.Instance().m_MainFrame.DisConnectLoadingPopup(
                       true, FMINGAME_PACKET_ERROR.JOINROOM, ChangeEffect.Fade_In);

        if (MBMissionTickerManager.s_ShowGoAchievement_Waitroom)
        {
            MBMissionTickerManager.Instance.ShowGoAchievement();
        }

        if (MBEventQueueIngameInvite.IsOpenInvitePopup() == false)
        {
            // Waits for the invite queue coroutine, run on the main frame, before back touch is
            // re-enabled and the tutorial checked.
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBEventQueueIngameInvite.NextInvite(1.0f));
        }

        if (MBGlobal.Instance().m_MainFrame != null
            && MBGlobal.Instance().m_MainFrame.IsBackTouchDisable() == true)
        {
            MBGlobal.Instance().m_MainFrame.SetBackTouch(false);
        }

        CheckTuto();
    }

    void CheckTuto()
    {
        // Loads the tutorial guide once, only during the Ready tutorial step, and chains its
        // balloons: a title, the item button, a touch step on the item button, and a touch step on
        // the start button that turns the start button on. IsAllReady also calls this, so the
        // guide can be created from there.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready && objEventGuide == null)
        {
            objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "FMMenuTutoGuide_new", m_objWaitRoom, true, 1);
            MBUtil.SetLayerIncludeChild(objEventGuide, 10);

            FMMenuTutorial eventScript = objEventGuide.GetComponent<FMMenuTutorial>();
            eventScript.StartTitleBalloon(FM_MENU_TUTOBALLOON.Scene012_0, 1.0f, null, new Vector3(0, 0, 0), MBText.tutorial_menu_waitingroom_center_new2, true, false, 3.0f);
            eventScript.SetAutoNextStep(FM_MENU_TUTOBALLOON.Scene012_1, EventTutoBalloonType.RightDown, m_tweenRandomItemButton.gameObject, new Vector3(165, 150), MBText.tutorial_waitingroom_random_item_new2, true, false, 1.0f, UIBasicSprite.Flip.Horizontally, 0.5f, true, null, default(Vector3), new Vector3(-317, 16, 0));
            if (eventScript.StopCoroutine != null)
            {
                StopCoroutine(eventScript.StopCoroutine);
            }
            eventScript.SetTouchNextStep(FM_MENU_TUTOBALLOON.Scene012_2, EventTutoBalloonType.RightDown, m_tweenRandomItemButton.gameObject, new Vector3(165, 150), MBText.tutorial_menu_waitingroom_random_btn_new2, true, false, 0.0f, UIBasicSprite.Flip.Horizontally, 0.5f, null, new Vector3(70, -120, 0), new Vector3(-317, 16, 0), false);
            eventScript.SetTouchNextStep(FM_MENU_TUTOBALLOON.Scene012_3, EventTutoBalloonType.RightDown, m_GameStartBT.gameObject, new Vector3(270, 170), MBText.tutorial_menu_waitingroom_all_ready_new2, true, true, 0.0f, UIBasicSprite.Flip.Horizontally, 0.5f, () =>
            {
                OnStartBT();
            }, new Vector3(9, -149, 0), default(Vector3), false);
        }
    }

    //! @brief 아이템 구매 버튼 클릭 체크. 
    public bool IsItemBuy()
    {
        // True only after a draw has landed and the card is in state eGotit.
        bool isBuyRoomItem = false;

        //룰렛 아이템 버프버튼
        if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eGotit)
        {
            isBuyRoomItem = true;
        }

        return isBuyRoomItem;
    }

    //! @brief 튜토리얼 가이드 위로 랜덤아이템 버튼을 옮기거나 원래 위치로 되돌림.
    public void ChangeLayerTuto(bool bChange)
    {
        // Moving the item button and its effect under the guide object places them in the guide's
        // hierarchy; false moves them back to the parent saved in Start. Nothing happens when no
        // guide exists.
        if (objEventGuide != null)
        {
            if (bChange)
            {
                MBUtil.ChangeParent(objEventGuide, m_btnRandomItemBuy.gameObject, true);
                MBUtil.ChangeParent(objEventGuide, m_objTutorialEffectForItem.gameObject, true);
            }
            else
            {
                MBUtil.ChangeParent(m_objRandomParent, m_btnRandomItemBuy.gameObject, true);
                MBUtil.ChangeParent(m_objRandomParent, m_objTutorialEffectForItem.gameObject, true);
            }
        }
    }

    public void ChangeLayerStartTuto(bool bChange)
    {
        // Same as ChangeLayerTuto for the start button, also switching its Tutorial_Effect child
        // on while lifted and off when returned; the item tutorial glow is hidden when the start
        // button is lifted.
        if (objEventGuide != null)
        {
            if (bChange)
            {
                MBUtil.ChangeParent(objEventGuide, m_tweenStartBtn.gameObject, true);
                m_tweenStartBtn.transform.Find("Animation/Tutorial_Effect").gameObject.SetActive(true);

                m_objTutorialEffectForItem.SetActive(false);
            }
            else if (m_objStartParent != null)
            {
                MBUtil.ChangeParent(m_objStartParent, m_tweenStartBtn.gameObject, true);
                m_tweenStartBtn.transform.Find("Animation/Tutorial_Effect").gameObject.SetActive(false);
            }
        }
    }

    /// @brief order 0 ~ 3
    public void PlayAiChatting(int _nOrder, FM_AI_CHATTINGTYPE eChatType, int _nCharacterIdx)
    {
        if (MBConst.AI_CHATTING_ONOFF == false)
        {
            return;
        }

        // Forwards to the shared AI chat data for this scene and restarts the random interval, so
        // an incoming AI line postpones the next request.
        MBGlobal.Instance().m_aiChatData.PlayAiChatting(_nOrder, eChatType, _nCharacterIdx, MB_SCENE._012_WAIT_ROOM);
        NomalChatReset();
    }

    //! @brief 슬롯 번호를 가져온다.
    int GetSlotNum(GameObject obj)
    {
        // Maps the first digit from 1 to 4 found in the object name to slots 0 to 3, checking 1
        // first; for example Slot3 gives 2. A name without those digits gives 0 and a null object
        // gives -1.
        int slotNum = 0;

        if (obj == null)
        {
            return -1;
        }

        if (obj.name.Contains("1"))
        {
            slotNum = 0;
        }
        else if (obj.name.Contains("2"))
        {
            slotNum = 1;
        }
        else if (obj.name.Contains("3"))
        {
            slotNum = 2;
        }
        else if (obj.name.Contains("4"))
        {
            slotNum = 3;
        }

        return slotNum;
    }

    IEnumerator FlippingRandomItemButton(int nRandom)
    {
        // Skill IDs for the room card are the draw number plus 1000; for example draw 7 looks up
        // skill 1007 and shows its image and description. A missing skill leaves the sprite and
        // text as they were.
        MBSkillData skill = MBSkillData.GetBuildingSkillByID(nRandom + 1000);
        if (skill != null && m_uiRoomItemButton.m_sprItem != null)
        {
            m_uiRoomItemButton.m_sprItem.spriteName = skill.strImg;
            if (m_lbItemDesc != null)
            {
                m_lbItemDesc.text = skill.strInfo;
            }
        }

        // The card effect prefab is placed under the item animation object with a fixed rotation
        // and a scale of 400.
        GameObject obj = MBUtil.LoadPrefabOrigTransform(string.Format("{0}/buildingcard123", MBResConst.effects_common), m_uiRoomItemButton.m_objItemAnim, true, 1);
        obj.transform.rotation = new Quaternion(0, -90, 0, 0);
        obj.transform.localScale = Vector3.one * 400;

        yield return new WaitForSeconds(0.35f);

        m_uiRoomItemButton.m_btnPurchase.gameObject.SetActive(true);

        // A non-zero draw marks the card as obtained; without repeat buying, or during the Ready
        // tutorial step, the disable overlay blocks another purchase. A zero draw reopens the
        // button with the overlay hidden.
        if (nRandom > 0)
        {
            m_uiRoomItemButton.m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eGotit;

            if (IsRepeatBuyItem)
            {
                //인게임 반복구매 정보를 가져옴
                List<MBShopItem> listItemInfo = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.INGAME_ITEM);
                m_uiRoomItemButton.m_shopItemInfo = listItemInfo[8];
            }
            else
            {
                m_uiRoomItemButton.m_objDiableButton.SetActive(true);
            }

            if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
            {
                m_uiRoomItemButton.m_objDiableButton.SetActive(true);
            }
        }
        else
        {
            m_uiRoomItemButton.m_eButtonState = WAIT_ROOM_ITEM_BTN_STATE.eOpen;
            m_uiRoomItemButton.m_objDiableButton.SetActive(false);
        }

        UpdateRoomItemButton();
    }

    //! @brief 게임 시작 대기 시간을 초기화.
    private void ResetGameStartTime()
    {
        // Channel type 0 never starts the timer. Otherwise the started flag is cleared,
        // realtimeSinceStartup is stored, and the back button is turned on.
        if ((int)MBGamePlayManager.Instance().m_eTypeChannel == 0)
        {
            return;
        }

        m_startGame = false;
        m_fGameStartTime = Time.realtimeSinceStartup;
        MBTopInfomation.Instance.SetBackButton(true);
    }

    void SetChannelCenter()
    {
        // The centring coroutine belongs to the channel UI but is run on this component.
        StartCoroutine(m_objChannel.SetCenter());
    }

    //! @brief 팀전, 개인전으로 토글하면 내 팀컬러로 변경되었던 슬롯 선택색들을 다시 원복시킴.
    public void ChangeTeamTypeToWaitCharacterUI()
    {
        // Work is done only when the play type differs from the one last applied; each seat is
        // renumbered by index before its team type is set.
        if (m_uiTeamType == MBGamePlayManager.Instance().ePlayType)
        {
            return;
        }

        m_uiTeamType = MBGamePlayManager.Instance().ePlayType;
        for (int i = 0; i < m_waitCharUI.Length; i++)
        {
            m_waitCharUI[i].SetSlotNumber(i);
            m_waitCharUI[i].SetTeamType();
        }
    }

    public void TutorialRoomPlayerInfo()
    {
        // Fills only seat 0 with a locally built owner entry from the user's character, dice and
        // UID; the other seats are closed, except slot 3 in single play, which is marked not used.
        // strNumber stays null, so the title reads the practice label followed by a slash.
        string playType = null;
        playType = MBText.make_room_play_mode_practice;

        string strNumber = null;

        m_lbChannelGrade.text = string.Format("{0}/{1}", playType, strNumber);

        int maxCountInTuto = 1;
        for (int i = 0; i < m_waitCharUI.Length; i++)
        {
            if (i < maxCountInTuto)
            {
                MBChessManRoomInfo info = new MBChessManRoomInfo();

                info.nCharacterIndex = MBUserInfo.Instance.usingCharacter.GetCharacterData().m_nId;
                info.nDiceIndex = MBUserInfo.Instance.usingDice.GetDiceData().m_nId;
                info.str_uid = MBUserInfo.Instance.strUID;
                info.str_UserName = MBUserInfo.Instance.strNickname;
                info.e_RoomUserType = MB_ROOM_UER_TYPE.OWNER;
                info.bAI = false;
                info.eOrder = (MB_CHESSMAN)i;

                m_waitCharUI[i].SetPlayerRoomInfo(info);

                if (info.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
                {
                    MBTopInfomation.Instance.SetBackButton(true);
                }
            }
            else
            {
                // 사용하지 않는 자리는 닫음.
                WAIT_CHAR_UI_STATE uistate = WAIT_CHAR_UI_STATE.eClose;

                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
                {
                    if(m_waitCharUI[i].GetSlotNumber() == 3)
                    {
                        uistate = WAIT_CHAR_UI_STATE.eNotUse;
                    }
                }

                // m_MyRoomInfo must be set before this runs, since the owner flag for the closed
                // seats is read from it.
                m_waitCharUI[i].SetUIState(uistate, m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER);
            }
        }

        SetStartButton(true, true);

        UpdateRoomItemButton();
    }
    #endregion

    #region [Room Changeable]
    /// <summary>
    /// Three matching controls indexed 0, 1 and 2. SetMatchingInfo, UpdateAutoMatchingUI and
    /// SettingMatchingBtnUI toggle them, and index 2 is also wired to OnClickedOffMatchingBtn in
    /// Start.
    /// </summary>
    public GameObject[] m_OpenRoomChange = new GameObject[3];

    /// <summary>
    /// Labels of controls 0 and 2, rewritten by SetNewTeamSeatReady.
    /// </summary>
    public UILabel[] m_OpenRoomChangeText = new UILabel[3];

    public void OffOpenRoomChangeBtn()
    {
        // Hides every matching control; SetMatchingInfo starts from this.
        for (int i = 0; i < m_OpenRoomChange.Length; i++)
        {
            m_OpenRoomChange[i].gameObject.SetActive(false);
        }
    }

    public void SetMatchingInfo()
    {
        // Starts with every control and info panel hidden, then shows exactly what the room type
        // calls for, so its result is the final visibility.
        OffOpenRoomChangeBtn();

        if (m_objRoomChangeInfo != null)
        {
            m_objRoomChangeInfo.gameObject.SetActive(false);
        }

        if (m_objRoomChangeInfoTwo != null)
        {
            m_objRoomChangeInfoTwo.gameObject.SetActive(false);
        }

        //싱글 자동매칭 구분.
        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
        {
            // Single play: a private room shows the first info panel, a random room shows control
            // 1.
            if (MBGamePlayManager.Instance().m_bPrivateRoom)
            {
                if (m_objRoomChangeInfo != null)
                {
                    m_objRoomChangeInfo.gameObject.SetActive(true);
                }
            }
            else
            {
                if (m_OpenRoomChange != null && m_OpenRoomChange.Length >= 2)
                {
                    m_OpenRoomChange[1].gameObject.SetActive(true);
                }
            }
        }
        //이하 팀전의 경우.
        else
        {
            if (MBGamePlayManager.Instance().m_bPrivateRoom)
            {
                // Private team play: a ranking match with two players shows control 0 to the owner
                // and control 2 to a guest, and with other counts shows control 2; a non-ranking
                // room shows the second info panel for two players and the first otherwise.
                if (MBGlobal.Instance().isTeamRankingMatch)
                {
                    if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber == 2)
                    {
                        if (m_MyRoomInfo == null)
                        {
                            m_MyRoomInfo = GetMyRoomInfo();
                        }

                        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
                        {
                            if (m_OpenRoomChange != null && m_OpenRoomChange.Length >= 1)
                            {
                                m_OpenRoomChange[0].gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if (m_OpenRoomChange != null && m_OpenRoomChange.Length >= 3)
                            {
                                m_OpenRoomChange[2].gameObject.SetActive(true);
                            }
                        }

                    }
                    else
                    {
                        if (m_OpenRoomChange != null && m_OpenRoomChange.Length >= 3)
                        {
                            m_OpenRoomChange[2].gameObject.SetActive(true);
                        }
                    }


                }
                else
                {
                    if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber == 2)
                    {
                        if (m_objRoomChangeInfo != null)
                        {
                            m_objRoomChangeInfo.gameObject.SetActive(false);
                        }
                        if (m_objRoomChangeInfoTwo != null)
                        {
                            m_objRoomChangeInfoTwo.gameObject.SetActive(true);
                        }

                    }
                    else
                    {
                        if (m_objRoomChangeInfo != null)
                        {
                            m_objRoomChangeInfo.gameObject.SetActive(true);
                        }
                    }
                }
            }
            else
            {
                // Random team rooms show control 1, like random single rooms.
                if (m_OpenRoomChange != null && m_OpenRoomChange.Length >= 2)
                {
                    m_OpenRoomChange[1].gameObject.SetActive(true);
                }
            }
        }
    }

    public void SetNewTeamSeatReady(bool bAccecpt)
    {
        // Accepting hides seats 2 and 3 and shows the matching info; declining shows them again.
        // Labels 0 and 2 get the text matching the choice.
        string strUIText = "자동매칭";

        if (bAccecpt)
        {
            m_waitCharUI[2].gameObject.SetActive(false);
            m_waitCharUI[3].gameObject.SetActive(false);
            m_objAutoMatchingInfo.SetActive(true);
            strUIText = "팀매칭";
        }
        else
        {
            m_waitCharUI[2].gameObject.SetActive(true);
            m_waitCharUI[3].gameObject.SetActive(true);
            m_objAutoMatchingInfo.SetActive(false);
        }

        if (m_OpenRoomChangeText[0] != null)
        {
            m_OpenRoomChangeText[0].text = strUIText;
        }

        if (m_OpenRoomChangeText[2] != null)
        {
            m_OpenRoomChangeText[2].text = strUIText;
        }
    }
    #endregion

    #region [Refresh Room Information]
    //! @brief 대기방 리뉴얼로 채팅방 인원 변경시 방정보 갱신. 룸 패킷 갱신 후 대기방 처리 명령. 해당 명령 직후 대기방 UI 갱신. 주의.
    public void RecvCommRoomInfo_Finished(bool bChangeRoom)
    {
        // After a server move made with a direct friend invite, the friend is invited again if
        // they are still in the menu or a wait room; otherwise the invite memory is cleared and a
        // failure notice shown. Either way the move flag ends and emoticons close.
        if (bChangeRoom)
        {
            //친구 초대를 통해서 강제 서버이동을 하는 상황.
            if (m_bMoveToServer && m_myLastInviteFriend != null
                && m_myLastInviteFriend.isRecommendFriend == false)
            {
                if (m_MyRoomInfo == null)
                {
                    m_MyRoomInfo = GetMyRoomInfo();
                }

                string strUID = m_myLastInviteFriend.strUID;
                if (string.IsNullOrEmpty(strUID) == false)
                {
                    //돌아오기전에 해당 친구들을 가지고 해당 채널에 있던 유저들만 필터 하여서 다시 초대함.
                    InviteFriendUID inviteFriend = MBUserInfo.Instance.listInviteFriendUids.Find(
                            delegate(InviteFriendUID findObj)
                            {
                                return findObj.uid == strUID;
                            }
                        );

                    if (inviteFriend != null && 
                        (inviteFriend.location == InviteFriendUID.eOnlineInfo.kMENU || inviteFriend.location == InviteFriendUID.eOnlineInfo.kWAIT_ROOM))
                    {
                        m_bMoveToServer = false;
                        Debug.Log("서버이동 태그: " + m_bMoveToServer.ToString());

                        if (m_MyRoomInfo != null && m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
                        {
                            // Invites into the same slot with no callbacks, and only when this
                            // client owns the new room.
                            InviteFriend(
                                strUID,
                                m_myLastInviteFriend.nSlot,
                                m_myLastInviteFriend.strPicUrl,
                                m_myLastInviteFriend.strNickName,
                                null,
                                null);
                        }
                    }
                    else
                    {
                        m_myLastInviteFriend = null;
                        MBUIStateManager.Instance.PushPopupBasic0BtnAutoClose(string.Empty, MBText.popup_auto_invite_fail, 2.0f, true);
                    }
                }
            }

            m_bMoveToServer = false;
            Debug.Log("서버이동 태그: " + m_bMoveToServer.ToString());

            if (m_chat != null)
            {
                m_chat.CloseEmoticonAll();
            }
        }
        else
        {
            if (m_MyRoomInfo != null && m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
            {
                // Without a room change, guests get the back button only while they are not ready.
                MBTopInfomation.Instance.SetBackButton(m_MyRoomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY);
            }
        }
    }
 
    //! @brief 대기방 정보 갱신 처리 명령.
    public void RefreshRoomPlayerInfo(bool bGetServer = true, bool bChannelChange = false, bool bForceBuyLand = false)
    {
        // 메인 프레임 없음.
        if (MBGlobal.Instance().m_MainFrame == null)
        {
            return;
        }

        // 채널 선택 상태다.
        if (m_eState == WAIT_ROOM_MODE.eChannel)
        {
            return;
        }

        // Everything below needs the player's own seat info, so a refresh before it has arrived is
        // skipped.
        if (MBChessManManager.Instance().GetMyRoomInfo() == null)
        {
            return;
        }

        m_MyRoomInfo = GetMyRoomInfo();
        if(m_MyRoomInfo == null)
        {
            return;
        }

        // Order matters: chat data, the money check and the title come first; seats are rebuilt
        // only when bGetServer brings server data; the countdown is stopped before SetOwner
        // updates the start state and restarted after it.
        LoadEmoticon();

        UpdateMoneyCheck();
        UpdateRoomTitle(bForceBuyLand);

        if (bGetServer)
        {
            SettingWaitUI();
        }

        if (m_readyTime != null)
        {
            StopCoroutine(m_readyTime);
        }

        //대기방 갱신 시 무료정보 갱신 명령.
        if (m_repurchaseItem == null)
        {
            // The first refresh in a room creates the repurchase record and asks the server
            // whether a card was already drawn; later refreshes replay a known draw only when it
            // has not been applied yet.
            m_repurchaseItem = new WaitRoomRepurchase();
            m_repurchaseItem.IsSettingUI = false;
            m_repurchaseItem.byRepurchaseItem = 0;
            SendNetworkReq(WAIT_ROOM_NETWORK.eRepurchase);
        }
        else if (m_repurchaseItem.IsSettingUI == false)
        {
            SettingRoomItemRepurchase(m_repurchaseItem.byRepurchaseItem);
        }

        SetOwner();
        UpdateRoomItemButton();

        //정보 갱신될 시 초대창에 뜨는 목록들도 갱신.
        if (invitePopup != null)
        {
            // The invite list is refreshed as well, so friends who just joined or left show their
            // current state.
            invitePopup.m_gridFriend.RefreshScrollElement();
        }

        // Owner and guest use different static durations, both 30 seconds by default.
        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            StartCoroutine(m_readyTime = CheckAllReady(WAITFORREADYTIME_OWNER));
        }
        else
        {
            StartCoroutine(m_readyTime = CheckAllReady(WAITFORREADYTIME));
        }

        // 팀 정보.
        m_teamUI.SetActive(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM);

        // The couple versus marker under the team UI follows the couple flag, and so do the two
        // background textures.
        GameObject objCouple = m_teamUI.transform.Find("couple_vs").gameObject;
        if (MBGamePlayManager.Instance().IsCouple)
        {
            if(objCouple != null)
            {
                objCouple.SetActive(true);
            }
        }
        else
        {
            if (objCouple != null)
            {
                objCouple.SetActive(false);
            }
        }

        if (m_BgCoupleTexture != null)
        {
            m_BgCoupleTexture.gameObject.SetActive(MBGamePlayManager.Instance().IsCouple);
            m_BGTexure.gameObject.SetActive(!MBGamePlayManager.Instance().IsCouple);
        }

        UpdateAutoMatchingUI();
        UpdateEmoticon();

        // A channel alert is only shown for private rooms and only after a server-driven refresh.
        if (bGetServer && bChannelChange)
        {
            if (MBGamePlayManager.Instance().m_bPrivateRoom == true)
            {
                StartCoroutine(ChannelChange());
            }
        }

        // m_fLastRefreshTime becomes non-zero only after a server-driven refresh, which releases
        // Enter_WaitRoomMode and ReWaitRoom.
        if (bGetServer)
        {
            m_fLastRefreshTime = Time.time;
        }
        else
        {
            m_fLastRefreshTime = 0;
        }
    }

    IEnumerator ChannelChange()
    {
        // The first alert in a room uses the join text and is skipped when the player is alone;
        // later alerts use the change text; each one is shown for two seconds.
        if (m_channelAlertPop != null)
        {
            int nChannelType = (int)MBGamePlayManager.Instance().m_eTypeChannel;
            string strChannel = MBUtil.GetChannelName(nChannelType);

            if (m_bFirstRefresh)
            {
                m_bFirstRefresh = false;
                m_channelAlertLabel.text = string.Format(MBText.waiting_room_join_text, strChannel);

                if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber == 1)
                {
                    m_channelAlertPop.SetActive(false);
                }
                else
                {
                    m_channelAlertPop.SetActive(true);
                    yield return new WaitForSeconds(2.0f);
                    m_channelAlertPop.SetActive(false);
                }
            }
            else
            {
                m_channelAlertLabel.text = string.Format(MBText.waiting_room_change_text, strChannel);
                m_channelAlertPop.SetActive(true);
                yield return new WaitForSeconds(2.0f);
                m_channelAlertPop.SetActive(false);
            }
        }
    }

    MBChessManRoomInfo GetMyRoomInfo()
    {
        // In team play the seat info is fetched from the chessman manager, and when its team type
        // differs from the manager's current one it is fetched again and the start timer reset;
        // other play types simply return the manager's entry.
        MBChessManRoomInfo info = null;

        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
        {
            //획득 불가. 타이밍을 초기화 시킨다.
            if (info == null)
            {
                info = new MBChessManRoomInfo();
                info = MBChessManManager.Instance().GetMyRoomInfo();
            }

            //개인전에서 팀전으로 바뀌었으면 이전 팀플레이 시점에서 팀을 바꾸지 않은 상황이라map 정보를 0으로 초기화가 안됨. 체크.
            if (info.e_TeamType != MBChessManManager.Instance().GetMyRoomInfo().e_TeamType)
            {
                info = MBChessManManager.Instance().GetMyRoomInfo();
                ResetGameStartTime();
            }
        }
        else
        {
            info = MBChessManManager.Instance().GetMyRoomInfo();
        }

        return info;
    }

    void SetOwner()
    {
        // Updates the start button and start timer for owner or guest, and on owner hand-over
        // reopens seats left in an invite state. Ends by remembering who the owner is.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            // 주인 변경 체크.
            if (m_currentOwner != null && m_currentOwner.eOrder != m_MyRoomInfo.eOrder)
            {
                // Seats still marked as invite-selecting or invite-waiting are set back to eOpen
                // right before the eSeatState request with slot -1 is sent.
                System.Action onBefore = delegate ()
                                        {
                                            var enumerator = m_dicSeatState.GetEnumerator();
                                            List<int> listInitInviteSlots = new List<int>();
                                            while (enumerator.MoveNext())
                                            {
                                                if (enumerator.Current.Value == SEAT_STATE.eInviteSelecting ||
                                                    enumerator.Current.Value == SEAT_STATE.eInviteWaiting)
                                                {
                                                    listInitInviteSlots.Add(enumerator.Current.Key);
                                                }
                                            }

                                            for (int i = 0; i < listInitInviteSlots.Count; i++)
                                            {
                                                if (m_dicSeatState.ContainsKey(listInitInviteSlots[i]))
                                                {
                                                    m_dicSeatState[listInitInviteSlots[i]] = SEAT_STATE.eOpen;
                                                }
                                            }
                                        };

                List<object> list = new List<object>();
                list.Insert(0, -1);
                list.Insert(1, SEAT_STATE.eOpen);
                SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list, onBefore);
            }

            // The owner's start button is enabled only when IsAllReady reports every other player
            // ready.
            SetStartButton(true, IsAllReady());
            MBTopInfomation.Instance.SetBackButton(true);

            //주인은 자신을 제외한 다른 사람들이 모두 준비해제를 누르면 초기화된다.

            MBChessManRoomInfo roomInfo;
            // isChanged here means the player list is complete and every non-owner is ready; only
            // then is a zero start timer stamped, and only before the game has started.
            bool isChanged = true;

            //인원수와 현재 접속하여 참여된 인원의 숫자가 다르므로 완성이 되기 전까지 초기화.
            if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber != MBChessManManager.Instance().l_ChessManRoomInfo.Count)
            {
                m_fGameStartTime = 0;
                isChanged = false;
            }
            else
            {
                for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
                {
                    if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
                    {
                        continue;
                    }

                    roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
                    if (roomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
                    {
                        continue;
                    }
                    //레디 상태라면.
                    else if (roomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
                    {
                        continue;
                    }
                    else
                    {
                        //준비되지않은 UI가 하나라도 있다면.
                        m_fGameStartTime = 0;
                        isChanged = false;
                        break;
                    }
                }
            }

            if (isChanged && m_fGameStartTime == 0 && m_startGame == false)
            {
                ResetGameStartTime();
            }
        }
        else
        {
            //준비 완료인 경우.
            if (m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
            {
                // A ready guest sees the cancel face and an unready guest the ready face; an
                // unready guest with no running start timer stamps a new one.
                SetStartButton(false, false);
            }
            else
            {
                //방장이 아니고 준비가 안되어있다면 상단중앙 카운트 다운은 계속된다.
                SetStartButton(false, true);
            }

            //플레이어들은 자신을 제외한 다른 사람들이 모두 준비해제를 누르면 초기화.
            if (m_MyRoomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY && m_fGameStartTime == 0 && m_startGame == false)
            {
                ResetGameStartTime();
            }
        }

        // Remembers the current owner so the next call can detect a hand-over by comparing
        // chessman orders.
        for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
            {
                continue;
            }
            MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];

            if (roomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
            {
                m_currentOwner = roomInfo;
                break;
            }
        }
    }

    void LoadEmoticon()
    {
        // Chat receives the latest own seat info on every refresh, but Set only runs when room
        // data is assigned for the first time; the chat object and its children are then put on
        // layer 10.
        if (m_chat == null)
        {
            return;
        }

        if (m_MyRoomInfo != null)
        {
            bool isFirstConnect = false;
            if (m_chat.m_roomData == null)
            {
                isFirstConnect = true;
            }
            m_chat.m_roomData = m_MyRoomInfo;
            if (isFirstConnect)
            {
                m_chat.Set(m_MyRoomInfo);
            }
        }

        MBUtil.SetLayerIncludeChild(m_chat.gameObject, 10);
    }

    void SettingWaitUI()
    {
        // Maps each known seat state to its widget state, handles seats whose occupant changed,
        // draws every connected player at their wait position, and when the owner sees a change,
        // re-marks seats and issues a seat-state request.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        bool isChanged = false;

        for (int i = 0; i < m_waitCharUI.Length; i++)
        {
            if (m_dicSeatState != null && m_dicSeatState.ContainsKey(i))
            {
                bool isOwner = m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER;

                switch (m_dicSeatState[i])
                {
                    // A closed seat in single play at slot 3 shows as not used instead of closed;
                    // every closed seat loses its character model and emoticon.
                    case SEAT_STATE.eClose:
                        WAIT_CHAR_UI_STATE uistate = WAIT_CHAR_UI_STATE.eClose;
                        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
                        {
                            if (m_waitCharUI[i].GetSlotNumber() == 3)
                            {
                                uistate = WAIT_CHAR_UI_STATE.eNotUse;
                            }
                        }

                        m_waitCharUI[i].SetUIState(uistate, isOwner);
                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        break;
                    case SEAT_STATE.eOpen:
                        // An open seat shows as open in private rooms and as matching in random
                        // rooms.
                        if (MBGamePlayManager.Instance().m_bPrivateRoom)
                        {
                            Debug.Log(string.Format("### SetUIState:{0}, eOpen", i));
                            m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eOpen, isOwner);
                        }
                        else
                        {
                            m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eMatching, isOwner);
                        }
                        
                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        m_waitCharUI[i].SettingSlotColor(false);
                        break;
                    case SEAT_STATE.eInviteSelecting:
                        Debug.Log(string.Format("### SetUIState:{0}, eInviteSelecting", i));
                        m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eInviteSelecting, isOwner);
                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        m_waitCharUI[i].SettingSlotColor(true);
                        break;
                    case SEAT_STATE.eInviteWaiting:
                        m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eInviteWaiting, isOwner);
                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        m_waitCharUI[i].SettingSlotColor(true);
                        break;
                    case SEAT_STATE.eSeatDonw:
                        m_waitCharUI[i].SetUIState(WAIT_CHAR_UI_STATE.eSeatDown, isOwner);
                        m_waitCharUI[i].SettingSlotColor(false);
                        break;
                }

                m_waitCharUI[i].SetMaxPlayerInRoom(m_nMaxPlayerCount, isOwner);
            }

            // For seats with a stored previous UID, an emptied seat is reopened by the owner
            // unless closed, and a changed occupant loses its character model so it is rebuilt;
            // either case sets isChanged.
            if (m_charDataBefore.ContainsKey(i))
            {
                //주인이 바뀌면 이전 데이터와 비교하여 항상 오른쪽의 데이터를 우선하도록 초기화.
                switch (IsChangePlayer(i))
                {
                    case eChangeWaitPos.eNone:
                        break;
                    case eChangeWaitPos.eChangeNone:
                        isChanged = true;

                        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER && m_dicSeatState[i] != SEAT_STATE.eClose)
                        {
                            m_dicSeatState[i] = SEAT_STATE.eOpen;
                        }

                        //UI 리셋.
                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        break;
                    case eChangeWaitPos.eChangePlayer:
                        isChanged = true;

                        m_waitCharUI[i].DeleteCharacterObject();
                        m_chat.CloseEmoTicon((MB_CHESSMAN)i);
                        break;
                    case eChangeWaitPos.eNoData:
                        break;
                }
            }
        }

        // Each connected player's eOrder is set from their wait position before their widget is
        // drawn.
        for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
            {
                continue;
            }

            MBChessManRoomInfo roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];

            //서버와 슬롯 상태에 대한 UI 표기 순서가 비트맞질 않음. 수동으로 맞춰줌.
            roomInfo.eOrder = (MB_CHESSMAN)roomInfo.byWaitPosition;

            // An invited friend who is now seated is remembered as the last invite and removed
            // from both invite maps.
            if (m_dicInviteFriend != null && m_dicInviteFriend.ContainsKey(roomInfo.str_uid))
            {
                m_myLastInviteFriend = new WaitRoomInviteFriendInfo(
                    m_dicInviteFriend[roomInfo.str_uid].strUID,
                    m_dicInviteFriend[roomInfo.str_uid].nSlot,
                    m_dicInviteFriend[roomInfo.str_uid].strPicUrl,
                    m_dicInviteFriend[roomInfo.str_uid].strNickName,
                    m_dicInviteFriend[roomInfo.str_uid].isRecommendFriend);

                if (m_dicInviteFriendTimer != null && m_dicInviteFriendTimer.ContainsKey(roomInfo.str_uid))
                {
                    m_dicInviteFriendTimer.Remove(roomInfo.str_uid);
                }
                else
                {
                    Debug.LogError("[Error] 초대 취소 오류. 타이머 정보 누락.");
                }

                m_dicInviteFriend.Remove(roomInfo.str_uid);
            }

            m_waitCharUI[roomInfo.byWaitPosition].SetPlayerRoomInfo(roomInfo);
        }

        if (m_MyRoomInfo == null)
        {
            m_MyRoomInfo = GetMyRoomInfo();
        }

        // Only a human owner drives AI chat requests through m_bOwner.
        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.bAI == false)
        {
            MBGlobal.Instance().m_aiChatData.m_bOwner = true;
        }
        else
        {
            MBGlobal.Instance().m_aiChatData.m_bOwner = false;
        }

        // The own seat is drawn last from m_MyRoomInfo, so it wins over any list entry for the
        // same position.
        m_waitCharUI[m_MyRoomInfo.byWaitPosition].SetPlayerRoomInfo(m_MyRoomInfo);

        //인원이 줄어든 상황이면.
        if (m_charDataBefore.Count != MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
        {
            // A player count different from the size of the stored snapshot also counts as a
            // change.
            isChanged = true;
        }

        // 점유한 좌석과 앉은 사람 수 비교 동기화 처리.
        // 방장 기준이므로 리더만이 실행한다.
        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER && isChanged)
        {
            // Owner only: every connected player's position is marked seated. If the seated count
            // fits, one invite-selecting seat is reopened when no invite popup is open, and an
            // eSeatState request with slot -1 follows.
            for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
            {
                if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
                {
                    continue;
                }

                MBChessManRoomInfo info = MBChessManManager.Instance().l_ChessManRoomInfo[i];

                //접속중이면 앉음 처리.
                m_dicSeatState[info.byWaitPosition] = SEAT_STATE.eSeatDonw;
            }
  
            int nSeatDownNumber = 0;
            var enumerator = m_dicSeatState.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value == SEAT_STATE.eSeatDonw)
                {
                    nSeatDownNumber++;
                }
            }

            if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber < nSeatDownNumber)
            {
                Debug.LogError(string.Format("[Error] 접속 유저보다 앉은유저가 많음: NetworkPlayerNum:{0} < SeatDown:{1}",
                    MBGamePlayManager.Instance().m_nNetworkPlayerNumber, nSeatDownNumber));
            }
            else
            {
                bool invitePopupOpen = false;
                if (invitePopup != null && invitePopup.gameObject.activeInHierarchy && !invitePopup.IsCloseStart())
                {
                    invitePopupOpen = true;
                }

                //초대상태가 아닌 상황에만 동기화함.
                if (invitePopupOpen == false)
                {
                    int nFindInvite = -1;
                    var enInvite = m_dicSeatState.GetEnumerator();
                    while (enInvite.MoveNext())
                    {
                        if (enInvite.Current.Value == SEAT_STATE.eInviteSelecting)
                        {
                            nFindInvite = enInvite.Current.Key;
                            break;
                        }
                    }

                    if (nFindInvite != -1)
                    {
                        m_dicSeatState[nFindInvite] = SEAT_STATE.eOpen;
                    }
                }

                //재동기화.
                List<object> list = new List<object>();
                list.Insert(0, -1);
                list.Insert(1, SEAT_STATE.eOpen);
                SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list);
            }
        }

        if (isChanged)
        {
            // Chat on or off is announced again after a change, except during a server move, while
            // leaving, or in a room with one seat.
            if (m_bMoveToServer == false
                && IsWaitingExitRoom == false
                && m_nMaxPlayerCount > 1)
            {
                MBNetworkTCP.SendChatOnOff(MBUserInfo.Instance.strUID, MBUserInfo.Instance.IsMyChattingOnOff, MBUserInfo.Instance.strUID.Contains("xai_"));
            }
        }
    }

    void UpdateEmoticon()
    {
        // Closes the emoticon at every position whose occupant is gone or changed, then rebuilds
        // the position map. Example: position 2 last held UID A and now holds B, so its emoticon
        // closes and position 2 is recorded as B.
        for (int i = 0; i < m_charUID.Length; i++)
        {
            MBChessManRoomInfo info = MBChessManManager.Instance().l_ChessManRoomInfo.Find(
                delegate(MBChessManRoomInfo findObj)
                {
                    return findObj.byWaitPosition == i;
                }
            );

            if (info == null || m_charUID[i] != info.str_uid)
            {
                m_chat.CloseEmoTicon((MB_CHESSMAN)i);
            }
        }

        // 즉시 전부 밀어버리고 나간사람이 있을 수 있다.
        for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
        {
            // Only the first m_nNetworkPlayerNumber entries are blanked before the map is rebuilt
            // from the room list.
            m_charUID[i] = string.Empty;
        }

        // 체크 메모리의 초기화용.
        for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
            {
                continue;
            }

            MBChessManRoomInfo info = MBChessManManager.Instance().l_ChessManRoomInfo[i];
            m_charUID[info.byWaitPosition] = info.str_uid;
        }
    }

    void UpdateAutoMatchingUI()
    {
        // A full room shows matching as complete; a private room owned by this client outside
        // channel type 0 turns matching off and shows the invite controls; any other room shows
        // matching in progress.
        if (MBGamePlayManager.Instance().n_ChessManNumber == MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
        {
            IsAutoMatching = true;

            // 자동 대전 토글
            m_OpenRoomChange[0].SetActive(false);
            m_OpenRoomChange[1].SetActive(true);
            m_OpenRoomChange[2].SetActive(false);

            m_animMatching.enabled = true;
            m_animMatching.Play("WaitRoom_End_ani");
            m_OpenRoomChangeLabel.text = MBText.waiting_room_match_complete;
            m_OpenRoomChangeCheck.SetActive(true);
        }
        else if (
            m_MyRoomInfo != null &&
            MBGamePlayManager.Instance().m_bPrivateRoom &&
            m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER &&
            (int)MBGamePlayManager.Instance().m_eTypeChannel != 0)
        {
            IsAutoMatching = false;
            SettingMatchingBtnUI();

        }
        else
        {
            IsAutoMatching = true;

            // 자동 대전 토글
            m_OpenRoomChange[0].SetActive(false);
            m_OpenRoomChange[1].SetActive(true);
            m_OpenRoomChange[2].SetActive(false);

            m_animMatching.enabled = true;
            m_animMatching.Play("WaitRoom_matching_ani");
            m_OpenRoomChangeLabel.text = MBText.waiting_room_match_matching;
            m_OpenRoomChangeCheck.SetActive(false);
        }

        // Guests have all controls hidden here; SetMatchingInfo runs last and decides the final
        // visibility.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            m_OpenRoomChange[0].SetActive(false);
            m_OpenRoomChange[1].SetActive(false);
            m_OpenRoomChange[2].SetActive(false);
        }

        SetMatchingInfo();
    }

    //! @brief 서버에서 자동 대전 진입시 오류가 발생한 경우.
    public void ServerMatchingError(int nResonError)
    {
        // Matching is always switched off. Codes of zero or less end there silently, codes 1 to 6
        // pick a reason text, and 99 or any other code shows the unknown error text.
        IsAutoMatching = false;

        if (nResonError <= 0)
        {
            return;
        }

        string roomStateInfo = MBText.unknown_error;

        switch (nResonError)
        {
            case 1: roomStateInfo = MBText.cant_auto_match_server1; break;
            case 2: roomStateInfo = MBText.cant_auto_match_server2; break;
            case 3: roomStateInfo = MBText.cant_auto_match_server3; break;
            case 4: roomStateInfo = MBText.cant_auto_match_server4; break;
            case 5: roomStateInfo = MBText.cant_auto_match_server5; break;
            case 6: roomStateInfo = MBText.cant_auto_match_server6; break;
            case 99: roomStateInfo = MBText.unknown_error; break;
            default: roomStateInfo = MBText.unknown_error; break;
        }

        MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, roomStateInfo);
    }

    //! @brief 자동매칭 진행 못하는 상황인데, 버튼을 눌러 자동매칭 취소 신호를 보냈을 때 띄우는 팝업.
    public void OnClickedOffMatchingBtn()
    {
        // 자동매칭 못하는 상황. Fail 사유.
        bool isFail = false;
        // Team play fails with one, three or four players, and with two players on different
        // teams; other play types fail with one or two players. In every other case no popup is
        // shown.
        string strFail = string.Empty;

        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
        {
            // 자동 매칭 못하는 상황.
            switch (MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
            {
                case 1:
                    isFail = true;
                    strFail = MBText.cant_auto_match_client1;
                    break;
                case 2:
                    // With two players only entries 0 and 1 of the room list are compared.
                    if (MBChessManManager.Instance().l_ChessManRoomInfo[0] != null
                        && MBChessManManager.Instance().l_ChessManRoomInfo[1] != null
                        && MBUtil.IsSameTeam(MBChessManManager.Instance().l_ChessManRoomInfo[0].e_TeamType, MBChessManManager.Instance().l_ChessManRoomInfo[1].e_TeamType) == false)
                    {
                        isFail = true;
                        strFail = MBText.cant_auto_match_client2;
                    }
                    break;
                case 3:
                    isFail = true;
                    strFail = MBText.cant_auto_match_client3;
                    break;
                case 4:
                    isFail = true;
                    strFail = MBText.cant_auto_match_client4;
                    break;
            }
        }
        else
        {
            // 자동 매칭 못하는 상황.
            switch (MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
            {
                case 1:
                    isFail = true;
                    strFail = MBText.cant_auto_match_client1;
                    break;
                case 2:
                    isFail = true;
                    strFail = MBText.cant_auto_match_client6;
                    break;
            }
        }

        if (isFail)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, strFail);
        }
    }

    //! @brief 현재 인원을 체크해서 자동매칭이 되었는지 여부를 체크하여 띄워줌. 주로 인원 체크가 끝났거나, 팝업에서 인원을 초대하였을 시 이 객체 UI를 갱신하기 위해 쓰임.
    public void SettingMatchingBtnUI()
    {
        //랜덤 매칭.
        if (MBGamePlayManager.Instance().m_bPrivateRoom == false)
        {
            return;
        }

        // 자동매칭 인원수 체크.
        bool isFill = true;

        // 초대중인 상황.
        for (int i = 0; i < m_waitCharUI.Length; i++)
        {
            // Any seat with an open invite popup marks the room as not filled for matching.
            if (m_waitCharUI[i].OpenSendInvitePopup == true)
            {
                isFill = false;
            }
        }

        // Example: team play with two players on the same team keeps isFill true, so control 0
        // shows; with four players isFill is false and control 2 shows instead. In other play
        // types three players keep it true.
        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
        {
            // 자동 매칭 못하는 상황.
            switch (MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
            {
                case 1:
                    isFill = false;
                    break;
                case 2:
                    if (MBChessManManager.Instance().l_ChessManRoomInfo[0] != null
                        && MBChessManManager.Instance().l_ChessManRoomInfo[1] != null
                        && MBUtil.IsSameTeam(MBChessManManager.Instance().l_ChessManRoomInfo[0].e_TeamType, MBChessManManager.Instance().l_ChessManRoomInfo[1].e_TeamType) == false)
                    {
                        isFill = false;
                    }
                    break;
                case 3:
                    isFill = false;
                    break;
                case 4:
                    isFill = false;
                    break;
            }
        }
        else
        {
            // 자동 매칭 못하는 상황.
            switch (MBGamePlayManager.Instance().m_nNetworkPlayerNumber)
            {
                case 1:
                    isFill = false;
                    break;
                case 2:
                    isFill = false;
                    break;
                case 4:
                    isFill = false;
                    break;
            }
        }

        //팀전 겸용이므로 행이 바뀌는 시점.
        m_OpenRoomChange[0].SetActive(isFill);
        m_OpenRoomChange[1].SetActive(false);
        m_OpenRoomChange[2].SetActive(isFill == false);

        // Guests have all three controls hidden.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            m_OpenRoomChange[0].SetActive(false);
            m_OpenRoomChange[1].SetActive(false);
            m_OpenRoomChange[2].SetActive(false);
        }

        // SetMatchingInfo starts by hiding all three controls and applies its own rules, so its
        // result is what stays on screen.
        SetMatchingInfo();
    }
    #endregion

    #region [StartingGame]
    public void OnStartBT()
    {
        // Turns the start button fully on regardless of ready states; the tutorial calls it after
        // its start balloon.
        SetStartButton(true, true);
    }

    void SetStartButton(bool isStart, bool isOn)
    {
        // isStart selects the owner's start faces: off disables the button, collider and child
        // effects. Otherwise the guest faces are used, ready when isOn and cancel when not, with
        // the collider always on. Twinkle and tween follow isOn in both cases.
        m_GameStartBT.enabled = true;

        if (isStart)
        {
            if(isOn == false)
            {
                m_GameStartBT.enabled = false;
            }

            m_sprGameStartText.spriteName = isOn ? "txt_start" : "txt_start_off";
            m_sprGameStartBg.spriteName = isOn ? "btn_start" : "btn_start_off";
            m_startBoxCollider.enabled = isOn;
            for (int i = 0; i < m_sprGameStartBg.transform.childCount; i++)
            {
                m_sprGameStartBg.transform.GetChild(i).gameObject.SetActive(isOn);
            }
        }
        else
        {
            m_sprGameStartText.spriteName = isOn ? "txt_ready_01" : "txt_cancel";
            m_sprGameStartBg.spriteName = isOn ? "btn_start" : "btn_start_cancel";
            m_startBoxCollider.enabled = true;
            for (int i = 0; i < m_sprGameStartBg.transform.childCount; i++)
            {
                m_sprGameStartBg.transform.GetChild(i).gameObject.SetActive(true);
            }
        }

        m_sprGameStartText.MakePixelPerfect();

        m_sprGameStartTwinkel.SetActive(isOn);
        m_tweenStartBtn.enabled = isOn;
    }
    #endregion

    #region [Tools]
    //! @brief 새로운 유저가 교체되어 앉았는지 여부를 체크함.
    eChangeWaitPos IsChangePlayer(int waitPosition)
    {
        // Finds the player at this wait position and compares their UID with the one stored
        // before. Example: stored A and now B gives eChangePlayer, stored A and nobody gives
        // eChangeNone, and no stored entry gives eNoData.
        string strDataBefore = string.Empty;
        MBChessManRoomInfo roomInfo = null;

        // 바뀐 자리의 정보.
        for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
            {
                continue;
            }

            MBChessManRoomInfo info = MBChessManManager.Instance().l_ChessManRoomInfo[i];
            if (waitPosition == info.byWaitPosition)
            {
                roomInfo = info;
                break;
            }
        }

        // 이전 UID 정보.
        if (m_charDataBefore.ContainsKey(waitPosition))
        {
            strDataBefore = m_charDataBefore[waitPosition];
        }
        else
        {
            return eChangeWaitPos.eNoData;
        }

        if (roomInfo == null || string.IsNullOrEmpty(roomInfo.str_uid))
        {
            return eChangeWaitPos.eChangeNone;
        }

        // UID 비교해서.
        if (roomInfo.str_uid.CompareTo(strDataBefore) != 0)
        {
            return eChangeWaitPos.eChangePlayer;
        }

        return eChangeWaitPos.eNone;
    }

    //! @brief 모두 준비완료 상태냐 체크.
    bool IsAllReady()
    {
        // Example: in a four-player room the owner needs 3 other players ready; with only 2 ready
        // it returns false. A room where the owner is alone always returns false, as do guests.
        if (m_MyRoomInfo == null)
        {
            return false;
        }

        // 주인이 아니다.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return false;
        }

        // 나 혼자면 false.
        if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= 1)
        {
            return false;
        }

        // 준비된 자리 체크.
        int readyCount = 0;
        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            MBChessManRoomInfo chessmanRoomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
            if (chessmanRoomInfo == null)
            {
                continue;
            }

            // 나는 제외.
            if (m_MyRoomInfo.str_uid == chessmanRoomInfo.str_uid)
            {
                continue;
            }

            if (chessmanRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
            {
                readyCount += 1;
            }
        }

        bool enoughReadinessOfPlayers = (MBGamePlayManager.Instance().n_ChessManNumber - 1) == readyCount;

        // The tutorial is checked first; while its guide exists and has not reached the start
        // balloon, a fully ready room still reports not ready.
        CheckTuto();
        if (enoughReadinessOfPlayers && objEventGuide != null)
        {
            FMMenuTutorial eventScript = objEventGuide.GetComponent<FMMenuTutorial>();

            if (eventScript.EventType < FM_MENU_TUTOBALLOON.Scene012_3)
            {
                return false;
            }
        }

        return enoughReadinessOfPlayers;
    }

    //! @brief 강제퇴장을 당할때까지의 시간정보를 처리하는 루틴.
    IEnumerator CheckAllReady(float waitTime)
    {
        // Runs only while the room is all ready for the owner, or full with this guest not ready.
        // Example with 30 seconds: each call subtracts one and, while above 10, waits a second and
        // restarts with the new value; the call that reaches 10 shows the alert and starts
        // StartPopReady(10).
        if (IsAllReady() || (MBGamePlayManager.Instance().n_ChessManNumber == MBGamePlayManager.Instance().m_nNetworkPlayerNumber && m_MyRoomInfo != null && m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY))
        {
            if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Ready)
            {
                float maxValue = 1; //0초이전까지 갔을 시 재시작.
                waitTime = waitTime - 1;
                // nextTime never goes below 1, so the silent ticker keeps a positive value.
                float nextTime = Mathf.Max(maxValue, waitTime);

                if (waitTime <= WAITFORALERTTIME)
                {
                    m_readyAlertPop.SetActive(true);
                    m_readyAlertLabel.text = m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER ? string.Format(MBText.waiting_room_master_count_text, WAITFORALERTTIME) : string.Format(MBText.waiting_room_guest_count_text, WAITFORALERTTIME);

                    if(m_readyPop != null)
                    {
                        StopCoroutine(m_readyPop);
                    }

                    StartCoroutine(m_readyPop = StartPopReady(waitTime));
                }
                else
                {
                    // Above the alert threshold the coroutine waits a second and restarts itself,
                    // storing the new handle in m_readyTime so RefreshRoomPlayerInfo and
                    // SetRemainTime can stop the chain.
                    yield return new WaitForSeconds(1.0f);

                    if (m_readyTime != null)
                    {
                        StopCoroutine(m_readyTime);
                    }

                    StartCoroutine(m_readyTime = CheckAllReady(nextTime));
                }

                yield break;
            }
        }
            
        // When the condition no longer holds, or during the Ready tutorial step, the alert is
        // hidden and the chain ends.
        if(m_readyAlertPop != null)
        {
            m_readyAlertPop.SetActive(false);
        }
    }

    IEnumerator StartPopReady(float remainTime)
    {
        if (m_MyRoomInfo == null)
        {
            yield break;
        }

        // Shows the remaining seconds, waits one second and decrements while the same condition
        // holds. Example: starting at 3 it shows 3, 2 and 1, and when 1 drops to 0 it leaves the
        // room unless the game is starting.
        m_readyAlertLabel.text = m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER ? string.Format(MBText.waiting_room_master_count_text, remainTime) : string.Format(MBText.waiting_room_guest_count_text, remainTime);

        yield return new WaitForSeconds(1.0f);

        if (IsAllReady() || (MBGamePlayManager.Instance().n_ChessManNumber == MBGamePlayManager.Instance().m_nNetworkPlayerNumber && m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY))
        {
            //0초이전까지 갔을 시 재시작.
            float maxValue = 0;
            remainTime = --remainTime;
            maxValue = Mathf.Max(maxValue, remainTime);

            if (m_readyPop != null)
            {
                StopCoroutine(m_readyPop);
            }

            if (maxValue <= 0)
            {
                // The server-move prompt is closed before leaving so it does not outlive the room.
                if (popupMoveToServer != null && popupMoveToServer.gameObject.activeInHierarchy)
                {
                    popupMoveToServer.CloseStart();
                }

                //이런 상황이 없어야 되는데.
                if (m_startGame == false)
                {
                    SendExitRoom();
                }
                else
                {
                    Debug.LogError("No ExitRoom Because Game Start");
                }

                yield break;
            }

            StartCoroutine(m_readyPop = StartPopReady(maxValue));
        }
        else
        {
            // If the condition fails during the count, the alert is hidden and the chain stops.
            if (m_readyAlertPop != null)
            {
                m_readyAlertPop.SetActive(false);
            }
        }
    }

    void ApplyUserInfo(GameObject objSrc, MBChessManRoomInfo objRoomInfo)
    {
        // Fills a seat template's State_Bg label by user type and ready state and its Info_Text
        // with the user name, then hides Profile_Bg after setting its first child's sprite to the
        // character's thumbnail.
        if (objSrc == null || objRoomInfo == null)
        {
            return;
        }

        GameObject obj = objSrc.transform.Find("State_Bg").gameObject;

        if (obj != null)
        {
            if (objRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.NORMAL)
            {
                if (objRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
                {
                    MBNGUIUtil.SetLabelText(obj.transform.GetChild(0).gameObject, MBText.waiting_room_player_ready_ok);
                }
                else
                {
                    MBNGUIUtil.SetLabelText(obj.transform.GetChild(0).gameObject, MBText.waiting_room_player_ready);
                }
            }
            else if (objRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
            {
                MBNGUIUtil.SetLabelText(obj.transform.GetChild(0).gameObject, MBText.waiting_room_owner);
            }
        }

        obj = objSrc.transform.Find("Info_Text").gameObject;
        if (obj != null)
        {
            MBNGUIUtil.SetLabelText(obj, objRoomInfo.str_UserName);
        }

        obj = objSrc.transform.Find("Profile_Bg").gameObject;
        //방안으로 못들어가서 빈자리 처리 명령.
        obj.SetActive(false);

        if (obj != null)
        {
            MBCharacterData data = MBCharacterData.GetCharById(objRoomInfo.nCharacterIndex);
            GameObject objChild = obj.transform.GetChild(0).gameObject;
            
            objChild.GetComponent<UISprite>().spriteName = data.m_strThumbFile;
        }
    }
    #endregion

    #region OnClicked
    public void OnInvitePopup(int slotNum,int genderType)
    {
        // Only the owner can open the invite list.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        // 팀원은 초대 할 수 없다.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }

        int waitPos = System.Convert.ToInt32(m_MyRoomInfo.byWaitPosition);
        bool teammateCand = false;

        // 커플전은 기수간에 따라 팀원 여부를 따진다.
        if (MBGamePlayManager.Instance().IsCouple)
        {
            // In couple rooms the seat paired with the owner's position, 0 with 1 and 2 with 3, is
            // marked as a teammate candidate for the invite list.
            switch (waitPos)
            {
                case 0:
                    if (slotNum == 1)
                    {
                        teammateCand = true;
                    }
                    break;
                case 1:
                    if (slotNum == 0)
                    {
                        teammateCand = true;
                    }
                    break;
                case 2:
                    if (slotNum == 3)
                    {
                        teammateCand = true;
                    }
                    break;
                case 3:
                    if (slotNum == 2)
                    {
                        teammateCand = true;
                    }
                    break;
            }
        }

        // 친구 리스트 정보가 없다.
        if (MBUserInfo.Instance.listGameFriends.Count == 0)
        {
            // Without any game friends a notice is shown instead, and its handle is kept for
            // HideInviteFailPopup.
            m_invitePopupFailed = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.make_room_invite, MBText.make_room_invite_not_have_friend);
            return;
        }

        CloseInvitePopup();

        // Opens the invite list for this slot after closing any earlier one, and marks the seat
        // invite-selecting.
        invitePopup = MBUIStateManager.Instance.PushInviteFriendFromWaitRoomPopup(slotNum, genderType, teammateCand);
        
        List<object> list = new List<object>();
        list.Insert(0, slotNum);
        list.Insert(1, SEAT_STATE.eInviteSelecting);
        SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list);
    }

    public bool HideInviteFailPopup()
    {
        // Returns true only when a stored notice was closed.
        if (m_invitePopupFailed == null)
        {
            return false;
        }

        m_invitePopupFailed.CloseStart();
        m_invitePopupFailed = null;

        return true;
    }

    public void OnClickedOpenUserInfoPop(GameObject ui)
    {
        // One user info request at a time: a stored focus seat blocks new taps until
        // RecvUserInfoWaitRoom clears it, and an empty seat clears the focus at once.
        if (m_startGame || m_exitRoom)
        {
            return;
        }

        if (m_focusWaitCharUI != null)
        {
            return;
        }

        m_focusWaitCharUI = ui.GetComponent<MBWaitCharacterUi>();
        if (m_focusWaitCharUI != null && m_focusWaitCharUI.ChessMan != null)
        {
            m_focusWaitCharUI.ChessMan.str_Name = m_focusWaitCharUI.UserName;

            List<object> list = new List<object>();
            list.Add(m_focusWaitCharUI.ChessMan.e_Order);
            Debug.LogRed("# Send: " + m_focusWaitCharUI.ChessMan.e_Order.ToString());
            SendNetworkReq(WAIT_ROOM_NETWORK.eUserInfo, list);
        }
        else
        {
            m_focusWaitCharUI = null;
        }
    }

    public void OnClickedOpenElement(GameObject obj)
    {
        //해당 객체의 상태에 대한 정보를 갱신함.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        //창 조절은 방장이며 방장 상태에서 채널 선택 중이 아닌 상태.
        if (MBGamePlayManager.Instance().m_bPrivateRoom == false)
        {
            return;
        }

        //연습 채널이면 제외.
        if ((int)MBGamePlayManager.Instance().m_eTypeChannel == 0)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }

        int slotNum = GetSlotNum(obj);
        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE && slotNum == 3)
        {
            return;
        }

        List<object> list = new List<object>();
        list.Add(m_nMaxPlayerCount + 1);
        list.Add(slotNum);
        list.Add(SEAT_STATE.eOpen);
        SendNetworkReq(WAIT_ROOM_NETWORK.eMaxPlayer, list);
    }

    public void OnclickedCloseElement(GameObject obj)
    {
        //해당 객체의 상태에 대한 정보를 갱신함.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        //창 조절은 방장이며 방장 상태에서 채널 선택 중이 아닌 상태.
        if (MBGamePlayManager.Instance().m_bPrivateRoom == false)
        {
            return;
        }

        //연습 채널이면 제외.
        if ((int)MBGamePlayManager.Instance().m_eTypeChannel == 0)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }

        if (m_eNetworkState == WAIT_ROOM_NETWORK.eMaxPlayer)
        {
            return;
        }

        int slotNum = GetSlotNum(obj);
        List<object> list = new List<object>();
        list.Add(m_nMaxPlayerCount - 1);
        list.Add(slotNum);
        list.Add(SEAT_STATE.eClose);
        SendNetworkReq(WAIT_ROOM_NETWORK.eMaxPlayer, list);
    }

    public void OnClickedInviteElement(GameObject srcObj)
    {
        if (m_MyRoomInfo == null)
        {
            return;
        }
        
        GameObject obj = srcObj;
        if (obj == null)
        {
            Debug.LogError("not found waitcharui obj.");
            return;
        }

        // 오픈 되어 있어야 한다.
        if (!obj.activeSelf)
        {
            return;
        }

        // 자동매칭 중이면 제외.
        if (IsAutoMatching && m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }
        
        int slotNum = GetSlotNum(obj);

        //방장이 친구 초대를 선택.
        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            //친구 리스트가 갱신되어 있지 않으면 준비 후 리스트를 돌려줌.
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSFriendAtWaitRoom(
                delegate ()
                {
                    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                    {
                        if (isOpenUserInfoPopup())
                        {
                            CloseUserInfoPopup();
                        }

                        if (MBTopInfomation.Instance.m_userInfo != null && MBTopInfomation.Instance.m_userInfo.IsOpen())
                        {
                            MBTopInfomation.Instance.m_userInfo.CloseStart();
                        }

                        if (MBGamePlayManager.Instance().IsCouple)
                        {
                            if (slotNum == 1 || slotNum == 2)
                                OnInvitePopup(slotNum, 1);
                            else if (slotNum == 0 || slotNum == 3)
                                OnInvitePopup(slotNum, 2);
                            else
                                OnInvitePopup(slotNum, 0);
                        }
                        else
                            OnInvitePopup(slotNum,0);
                    }
                },
                null));
        }
        else
        {
            //유저가 팀 변경을 누를수 있는 유일한 상황.
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {   
                //준비상태에서 팀변경은 막자.
                if (m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
                {
                    return;
                }

                // A guest in team play taps a seat to move: positions 0 and 1 count as blue and 2
                // and 3 as red, and the position is boxed as a byte for the eChangeTeam cast.
                // Ready guests cannot move.
                for (int eOrder = 0; eOrder < m_waitCharUI.Length; eOrder++)
                {
                    GameObject objIndex = m_waitCharUI[eOrder].gameObject;
                    if (objIndex == obj)
                    {
                        List<object> list = new List<object>();
                        bool isBlueTeam = true;

                        if (eOrder == 0 || eOrder == 1)
                        {
                            //blue
                           isBlueTeam = true;
                        }
                        else
                        {
                            //red
                            isBlueTeam = false;
                        }

						list.Add(isBlueTeam);
						list.Add((byte)eOrder);
                        SendNetworkReq(WAIT_ROOM_NETWORK.eChangeTeam, list);
                    }
                }
            }
        }
    }

    public void OnClickedInviteFriend(MBFriendInfo friendInfo, int nSlot, Action onSuccess, Action onFailed)
    {
        // Only the owner can invite; callers are told of refusal through onFailed.
        if (m_MyRoomInfo == null)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        //방장만 초대할 수 있음.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        //초대 시그널을 보냄. 거절 처리를 받으면 아래 함수는 호출하여 초대 취소 정보를 보냄.
        InviteFriend(friendInfo.strUID, nSlot, friendInfo.ProfileURL, friendInfo.strNickname, onSuccess, onFailed);
    }

    public void OnClickedRecommendFriend(FMRecommandCoupleInfo receiver, int nSlot, string input, Action onSuccess, Action onFailed)
    {
        // Recommended invites also need the main frame, which runs the HTTP step, and the channel
        // UI, which supplies the room level, size and type.
        if (m_MyRoomInfo == null)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        //방장만 초대할 수 있음.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        if (MBGlobal.Instance().m_MainFrame == null)
        {
            if (onFailed != null)
            {
                onFailed();
            }

            return;
        }

        if (m_objChannel == null)
        {
            if (onFailed != null)
            {
                onFailed();
            }

            return;
        }

        //초대 시그널을 보냄. 거절 처리를 받으면 아래 함수는 호출하여 초대 취소 정보를 보냄.
        InviteFriend(receiver.uid, nSlot, receiver.pic_url, receiver.nickname, onSuccess, onFailed, true, receiver, input);
    }

    //! @brief 친구 초대 상황.
    public void InviteFriend(string strUID, int nSlot, string strPicUrl, string strNickName, Action onSuccess, Action onFailed, bool recommend = false, FMRecommandCoupleInfo receiver = null, string input = "")
    {
        // Rejects an empty UID, a UID already invited, and a slot that already has an invite, each
        // through onFailed.
        if (m_dicInviteFriend == null)
        {
            m_dicInviteFriend = new Dictionary<string, WaitRoomInviteFriendInfo>();
            m_dicInviteFriend.Clear();
        }

        if (string.IsNullOrEmpty(strUID))
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        // 이미 초대 중인 UID
        if (m_dicInviteFriend.ContainsKey(strUID))
        {
            if (onFailed != null)
            {
                onFailed();
            }
            return;
        }

        // 슬롯에 이미 초대 중.
        var enumerator = m_dicInviteFriend.GetEnumerator();
        // Each slot holds at most one pending invite.
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.nSlot == nSlot)
            {
                if (onFailed != null)
                {
                    onFailed();
                }
                return;
            }
        }

        // Recommended invites go through an HTTP message first; the invite is recorded and sent
        // only when the response reports invite_success equal to 1.
        if (recommend)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCoupleInviteMsgSend(
                MBGamePlayManager.Instance().n_NetworkRoomIdx,
                m_objChannel.nRoomLevel,
                m_objChannel.nRoomMaxPlayer,
                m_objChannel.nRoomType,
                FMRecommandCouple.s_MyData,
                receiver,
                input,
                MBGlobal.Instance().IsSpeed,
                new NetResponse((NetResponse result) =>
                {
                    if (result.isSuccess())
                    {
                        // retdata is read as parsed response data; any value other than 1 runs
                        // onFailed.
                        int inviteSuccess = result.retdata["invite_success"].AsInt;

                        if (inviteSuccess == 1)
                        {
                            WaitRoomInviteFriendInfo info = new WaitRoomInviteFriendInfo(strUID, nSlot, strPicUrl, strNickName, recommend);
                            m_dicInviteFriend.Add(strUID, info);
                            m_strCurrentInviteUID = strUID;
                            List<object> list = new List<object>();
                            list.Add(strUID);
                            list.Add(nSlot);
                            list.Add(recommend ? (int)MB_ROOM_INVITE_TYPE.RECOMMEND : (int)MB_ROOM_INVITE_TYPE.FRIEND);
                            SendNetworkReq(WAIT_ROOM_NETWORK.eInviteFriend, list, null, onSuccess, onFailed);
                        }
                        else
                        {
                            if (onFailed != null)
                            {
                                onFailed();
                            }
                        }
                    }
                    else
                    {
                        if (onFailed != null)
                        {
                            onFailed();
                        }
                    }
                })));
        }
        else
        {
            // Direct invites are recorded and sent at once, with m_strCurrentInviteUID pointing at
            // them for the reply.
            WaitRoomInviteFriendInfo info = new WaitRoomInviteFriendInfo(strUID, nSlot, strPicUrl, strNickName, recommend);
            m_dicInviteFriend.Add(strUID, info);
            m_strCurrentInviteUID = strUID;
            List<object> list = new List<object>();
            list.Add(strUID);
            list.Add(nSlot);
            list.Add(recommend ? (int)MB_ROOM_INVITE_TYPE.RECOMMEND : (int)MB_ROOM_INVITE_TYPE.FRIEND);
            SendNetworkReq(WAIT_ROOM_NETWORK.eInviteFriend, list, null, onSuccess, onFailed);
        }
    }

    //! @brief 초대를 취소 신호.
    public void OnClickedCancelInviteFriend(int slotNum)
    {
        // Finds the invite on this slot and sends a cancel; the local entry is removed only when
        // RecvInviteCancel succeeds. m_dicInviteFriend must already exist.
        var enumerator = m_dicInviteFriend.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.nSlot == slotNum)
            {
                m_strCurrentInviteUID = enumerator.Current.Key;

                // UID 를 통해서 초대를 취소시키므로 로컬 상황에서는 지워줄 필요가 없다.
                List<object> list = new List<object>();
                list.Add(enumerator.Current.Value.strUID);
                list.Add((byte)enumerator.Current.Value.nSlot);
                SendNetworkReq(WAIT_ROOM_NETWORK.eCancelInvite, list);
                break;
            }
        }
    }

    //! @brief 초대받은 친구가 거절 메시지를 보냈을 시.
    public void CancelInviteFriendFromListner(string uid, int rejectType, bool recommend = false)
    {
        if (m_dicInviteFriend.ContainsKey(uid))
        {
            // rejectType = 0 초대거절, 1 수동 초대거절, 2 인게임, -1 서버 오류, 3 튜토리얼, 4 프로필 거절, 5 게스트 일반거절, 6 일반거절, 7 9999 , 8 경쟁전 매칭 초대 거절
            string rejectMsg = string.Empty;
            // Recommended invites mostly share one reject text, while direct invites get separate
            // wording for in-game and fallback cases.
            switch (rejectType)
            {
                case 0:
                case 1:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_reject;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_normal_reject;
                    }

                    break;
                case 2:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_error_ingame;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_error_normal_ingame;
                    }
                    break;
                case 3: rejectMsg = MBText.waitroom_invite_off_tuto; break;
                case 4: rejectMsg = MBText.waitroom_invite_off_profile; break;
                case 5:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_reject;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_normal_reject;
                    }
                    break;
                case 6:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_reject;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_normal_reject;
                    }
                    break;
                case 7:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_reject;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_normal_9999;
                    }
                    break;
                case 8: rejectMsg = MBText.waitroom_invite_error_competition_matching; break;
                default:
                    if (recommend)
                    {
                        rejectMsg = MBText.waitroom_invite_reject;
                    }
                    else
                    {
                        rejectMsg = MBText.waitroom_invite_normal_9999;
                    }
                    break;
            }

            m_strCurrentInviteUID = uid;
            List<object> list = new List<object>();
            list.Add(m_dicInviteFriend[uid].strUID);
            list.Add((byte)m_dicInviteFriend[uid].nSlot);

            // The reject popup only appears after the server confirms the cancel.
            SendNetworkReq(WAIT_ROOM_NETWORK.eCancelInvite, list, null,() =>
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, rejectMsg, 2, 34, false, true);
            },
            () =>
            {
                Debug.Log(string.Format("COMM_ROOM_INVITE_CANCEL WaitRoom InviteUserInfo == null"));
            });
        }
    }

    //! @brief UID 로 초대 정보를 제거.
    public bool CancelInviteFriend(string uid)
    {
        // Removes the invite and its timer, hides the seat's invite panel, reopens the seat and
        // redraws the matching controls; returns false when the UID is not invited.
        if (m_dicInviteFriend == null || m_dicInviteFriend.Count <= 0)
        {
            return false;
        }

        if (m_dicInviteFriend.ContainsKey(uid) == false)
        {
            return false;
        }

        int nSlot = m_dicInviteFriend[uid].nSlot;
        m_dicInviteFriend.Remove(uid);

        if (m_dicInviteFriendTimer != null && m_dicInviteFriendTimer.ContainsKey(uid))
        {
            m_dicInviteFriendTimer.Remove(uid);
        }

        m_waitCharUI[nSlot].SetInvitePannel(false);

        List<object> list = new List<object>();
        list.Insert(0, nSlot);
        list.Insert(1, SEAT_STATE.eOpen);
        SendNetworkReq(WAIT_ROOM_NETWORK.eSeatState, list);

        //자동매칭.
        SettingMatchingBtnUI();

        return true;
    }

    //! @brief 방 공개설정 변경.
    public void OnClickedChangeRoomOpenState()
    {
        // The owner of a private room with no invite popup open switches the room to open
        // matching: a notice is shown, matching is turned on locally, and the change is sent.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        // 방장만.
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
        {
            return;
        }

        // 랜덤매칭.
        if (MBGamePlayManager.Instance().m_bPrivateRoom == false)
        {
            return;
        }

        // 초대창이 열려있다!
        if (invitePopup != null && invitePopup.gameObject.activeInHierarchy)
        {
            return;
        }

        MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, "방장과 팀컬러가 변경 될수 있습니다.", true, 2.5f);

        IsAutoMatching = true;

        MBNetworkTCP.SendChangeRoomOpenState();
    }

    //! @brief 게임시작 버튼 클릭 시 처리하는 루틴.
    public void OnClickedGameStart()
    {
        if (m_MyRoomInfo == null)
        {
            return;
        }

        // 방장만.
        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            // 인원 체크.
            MBChessManRoomInfo roomInfo;
            // Outside channel type 0 every connected player must be in the room list, and every
            // non-owner must be ready; otherwise nothing is sent.
            if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber != MBChessManManager.Instance().l_ChessManRoomInfo.Count && (int)MBGamePlayManager.Instance().m_eTypeChannel != 0)
            {
                return;
            }

            for (int i = 0; i < MBGamePlayManager.Instance().m_nNetworkPlayerNumber; i++)
            {
                if (MBChessManManager.Instance().l_ChessManRoomInfo.Count <= i)
                {
                    continue;
                }

                roomInfo = MBChessManManager.Instance().l_ChessManRoomInfo[i];
                if (roomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
                {
                    continue;
                }
                else if (roomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY)
                {
                    return;
                }
            }

            // The start flags are set in onBefore, right before the check is sent, so every other
            // request is dropped until RecieveGameStartCheck answers.
            SendNetworkReq(WAIT_ROOM_NETWORK.eCheckStart, null, () =>
            {
                m_bChatStartState = true;
                m_startGame = true;
                m_bStartAuto = false;

                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready)
                {
                    ChangeLayerStartTuto(false);
                }
            }, null, null);
        }
        else
        {
            // Guests use the same button to toggle their ready state.
            GameStart(false);
        }
    }

    public void OnClickedOpenToolTip(GameObject target)
    {
    }

    public void OnClickedCloseToolTip()
    {
    }

    public void OnClickBestNation(GameObject sender)
    {
    }

    public void OnClickCloseBestNation()
    {
    }

    //! @brief 유저 본인이 준비를 푸는 버튼.
    public void FalseReadyState()
    {
        // Sends not-ready only for a ready guest; owners and unready guests send nothing.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
        {
            MBNetworkTCP.SendReadyState(false);
        }
    }

    //! @brief 유저 본인이 준비를 실행하는 버튼.
    public void TurnOnReadyState()
    {
        // Sends ready only for an unready guest.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos != MB_PLAYER_POSITION.POS_PLAYREADY)
        {
            MBNetworkTCP.SendReadyState(true);
        }
    }

    public bool IsUserInRoom(string uid)
    {
        // Linear search of the room list by UID; a null list means nobody is in the room.
        if (MBChessManManager.Instance().l_ChessManRoomInfo == null)
        {
            return false;
        }

        for (int i = 0; i < MBChessManManager.Instance().l_ChessManRoomInfo.Count; i++)
        {
            if (MBChessManManager.Instance().l_ChessManRoomInfo[i].str_uid == uid)
            {
                return true;
            }
        }

        return false;
    }

    //! @brief 강제로 닫을 시.
    public void CloseAlertRepeatPopup()
    {
        // Closes the repeat purchase confirmation if it exists; the reference is kept.
        if (m_alertRepeat != null)
        {
            m_alertRepeat.CloseStart();
        }
    }

    //! @brief 반복 구매 확인 팝업.
    public MBBasicBtn2Popup m_alertRepeat;

    /// <summary>
    /// Set while the start check is pending or granted; it stops AI chat in Update and is cleared
    /// by OnEnable or a rejected start.
    /// </summary>
    public bool m_bChatStartState = false;

    public void OnClickedBuyRandomItem()
    {
        if (m_MyRoomInfo == null)
        {
            return;
        }

        // With repeat buying a drawn card may be bought again; without it only an open card can be
        // bought.
        if (IsRepeatBuyItem)
        {
            if (m_uiRoomItemButton.m_eButtonState != WAIT_ROOM_ITEM_BTN_STATE.eOpen &&
                m_uiRoomItemButton.m_eButtonState != WAIT_ROOM_ITEM_BTN_STATE.eGotit)
            {
                return;
            }
        }
        else
        {
            if (m_uiRoomItemButton.m_eButtonState != WAIT_ROOM_ITEM_BTN_STATE.eOpen)
            {
                return;
            }
        }

        // Purchases are ignored while the ready debounce is active, and a ready guest is set back
        // to not ready before buying.
        if (m_bReReadyBtnPush)
        {
            return;
        }


        // 클릭시 준비취소 한다.
        FalseReadyState();

        // 무료 구입 가능 여부 확인.
        if (IsRoomItemFree)
        {
            // A free draw clears the flag and the pulse, hides the tutorial glow and sends the
            // purchase without a gold check.
            IsRoomItemFree = false;

            if (m_uiRoomItemButton.m_tweenScale != null)
            {
                m_uiRoomItemButton.m_tweenScale.enabled = false;
            }

            m_objTutorialEffectForItem.SetActive(false);
            SendBuyRandomItem();
        }
        else
        {
            //재화구매 및 반복 구매 가격 체크
            List<MBShopItem> listItemInfo = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.INGAME_ITEM);
            if (listItemInfo != null)
            {
                int nPrice = 0;

                // Example: with repeat buying on and a card already drawn, the price of entry 8 is
                // charged and the card switches to that entry; an open card always costs entry 4.
                if (IsRepeatBuyItem)
                {
                    if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                    {
                        nPrice = listItemInfo[4].nPrice;
                    }
                    else if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eGotit)
                    {
                        if (listItemInfo != null && listItemInfo.Count > 8)
                        {
                            nPrice = listItemInfo[8].nPrice;
                            m_uiRoomItemButton.m_shopItemInfo = listItemInfo[8];
                        }
                    }
                }
                else
                {
                    if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                    {
                        nPrice = listItemInfo[4].nPrice;
                    }
                }

                // CheckForBuy runs the gold check; the callback proceeds only if the current scene
                // is still the wait room. A repeat purchase asks for confirmation once while
                // IsRepeatIteminfoView is false and then buys directly.
                MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.GOLD, nPrice,
                    () =>
                    {
                        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
                        {
                            Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom();

                            if (waitRoom != null)
                            {
                                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                                {
                                    waitRoom.SendBuyRandomItem();
                                    MBGlobal.Instance().IsRepeatIteminfoView = false;//방사이에 안찢어지게.
                                }
                                else
                                {
                                    if (MBGlobal.Instance().IsRepeatIteminfoView == false)
                                    {
                                        MBGlobal.Instance().IsRepeatIteminfoView = true;
                                        m_alertRepeat = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(
                                                MBText.popup_eventqueue_buildingcard_sell_title,
                                                MBText.buy_repeat_txt,
                                                false
                                            );

                                        m_alertRepeat.m_onBtn0 = () =>
                                        {
                                            waitRoom.SendBuyRandomItem();
                                        };

                                        m_alertRepeat.m_onBtn1 = () =>
                                        {
                                            m_alertRepeat.CloseStart();
                                            m_alertRepeat = null;
                                        };
                                    }
                                    else
                                    {
                                        waitRoom.SendBuyRandomItem();
                                    }
                                }
                            }
                        }
                    }
                );
            }
        }
    }

    bool m_bfirstBuyItem = false;

    //! @brief 게임시작 처리.
    private void GameStart(bool bAuto)
    {
        // Owner: after the player and money checks the game starts. Guest: the money check gates
        // toggling the ready state.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            if (MBGamePlayManager.Instance().m_nNetworkPlayerNumber != MBChessManManager.Instance().l_ChessManRoomInfo.Count && (int)MBGamePlayManager.Instance().m_eTypeChannel != 0)
            {
                return;
            }

            if (GetChannelMinMoney() > MBUserInfo.Instance.dGame_Money)
            {
                ResetGameStartTime();
                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.error_popup_cant_join_money, true, 2.5f);
                return;
            }

            StartGame();
        }
        else
        {
            // A ready guest inside the debounce window cannot unready; turning ready on starts the
            // debounce.
            if (m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY && m_bReReadyBtnPush)
            {
                return;
            }

            if (GetChannelMinMoney() > MBUserInfo.Instance.dGame_Money)
            {
                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.error_popup_cant_join_money, true, 2.5f);
                return;
            }

            if (m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
            {
                FalseReadyState();
            }
            else
            {
                m_bReReadyBtnPush = true;
                TurnOnReadyState();
            }
        }

        // Every path that reaches this point clears the start timer and records whether the start
        // was automatic.
        m_fGameStartTime = 0;
        MBGamePlayManager.Instance().m_bGameStartAuto = bAuto;
    }

    //! @brief 오른쪽 상단 도전 여부 버튼용.
    public void UpdateRoomItemButton()
    {
        // Redraws the price label and re-enables the purchase button in states that allow buying.
        // Example: price 500 with 300 gold and no free draw shows the price in red; with 600 gold
        // it shows white with the saved outline.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (!IsRoomItemFree && m_uiRoomItemButton.m_shopItemInfo.nPrice > MBUserInfo.Instance.nGold.Val)
        {
            string strPriceName = string.Empty;

            if (IsRepeatBuyItem)
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                {
                    strPriceName = MBText.button_buy;
                }
                else
                {
                    strPriceName = MBText.button_buy_repeat;
                }
            }
            else
            {
                strPriceName = MBText.button_buy;
            }

            MBUtil.SetTextMultiLabel(m_uiRoomItemButton.lbPriceName, strPriceName);
            MBUtil.SetTextMultiLabel(m_uiRoomItemButton.lbPrice, MBUtil.GetCommaNumber(m_uiRoomItemButton.m_shopItemInfo.nPrice));
            m_uiRoomItemButton.lbPrice.color = MBConstUI.GoldRedTextColor;
            m_uiRoomItemButton.lbPrice.effectColor = MBConstUI.GoldRedTextColor_Outline;

            if (IsRepeatBuyItem)
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen ||
                    m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eGotit)
                {
                    m_uiRoomItemButton.m_btnPurchase.enabled = true;
                }
            }
            else
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                {
                    m_uiRoomItemButton.m_btnPurchase.enabled = true;
                }
            }
        }
        else
        {
            string strPriceName = string.Empty;

            if (IsRepeatBuyItem)
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                {
                    strPriceName = MBText.button_buy;
                }
                else
                {
                    strPriceName = MBText.button_buy_repeat;
                }
            }
            else
            {
                strPriceName = MBText.button_buy;
            }

            MBUtil.SetTextMultiLabel(m_uiRoomItemButton.lbPriceName, strPriceName);
            MBUtil.SetTextMultiLabel(m_uiRoomItemButton.lbPrice, MBUtil.GetCommaNumber(m_uiRoomItemButton.m_shopItemInfo.nPrice));
            m_uiRoomItemButton.lbPrice.color = Color.white;
            m_uiRoomItemButton.lbPrice.effectColor = m_uiRoomItemButton.cPriceOutline;

            // Only with enough gold or a free draw is the purchase toggle set and the tutorial
            // glow shown while the draw is free.
            if (m_togglePurchaseButton != null)
            {
                m_togglePurchaseButton.SetToggle(!IsRoomItemFree);
                m_objTutorialEffectForItem.SetActive(IsRoomItemFree);
            }

            if (IsRepeatBuyItem)
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen ||
                    m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eGotit)
                {
                    m_uiRoomItemButton.m_btnPurchase.enabled = true;
                }
            }
            else
            {
                if (m_uiRoomItemButton.m_eButtonState == WAIT_ROOM_ITEM_BTN_STATE.eOpen)
                {
                    m_uiRoomItemButton.m_btnPurchase.enabled = true;
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Set once by StartGame; no code in this class clears it, so the board size message is sent at
    /// most once per component.
    /// </summary>
    bool bGamestarting = false;
    /// <summary>
    /// The purchase button is disabled right after the request is queued, so further taps have no
    /// button to press.
    /// </summary>
    public void SendBuyRandomItem()
    {
        // 오른쪽 구매 아이템 네트워크 함수 호출
        List<object> list = new List<object>();
        list.Add(true);
        SendNetworkReq(WAIT_ROOM_NETWORK.ePurchaseItem, list);
        m_uiRoomItemButton.m_btnPurchase.enabled = false;
    }

    void StartGame()
    {
        // Fixes the board size at 9 and announces it to the room; later calls do nothing.
        if (!bGamestarting)
        {
            bGamestarting = true;
            m_nBoardSize = 9;
            MBNetworkTCP.Send_RoomEcho_BlockNumber(m_nBoardSize);
        }
    }

    //! @brief 대기방 시퀀스 결과 처리. 최초 실행됨.
    public void SetFriendListinfo(List<WaitRoomFriendInfo> listWaitRoomFriendInfo)
    {
        // Keeps the list reference, attaches friend details to friends and removes non-friends
        // other than the room master from the same list in place.
        m_listFriendInWaitRoom = listWaitRoomFriendInfo;
        List<WaitRoomFriendInfo> deleteFriends = new List<WaitRoomFriendInfo>();

        foreach (WaitRoomFriendInfo friendInfo in listWaitRoomFriendInfo)
        {
            MBFriendInfo info = MBUserInfo.Instance.listGameFriends.Find(delegate(MBFriendInfo obj)
                {
                    return obj.strUID == friendInfo.strUID;
                });

            if (info != null)
            {
                // 친구인 경우는 보여주는 처리.
                friendInfo.detailInfo = info;
            }
            else
            {
                // 방장 자신이 아닌 형태로 친구가 아니라면 목록에서 제외 시킨다.
                if (friendInfo.IsMaster == false)
                {
                    deleteFriends.Add(friendInfo);
                }
            }
        }

        // 친구가 아닌 항목은 목록에서 제외.
        foreach (WaitRoomFriendInfo info in deleteFriends)
        {
            listWaitRoomFriendInfo.Remove(info);
        }
    }

    #region [Extra]
    private Popup_UserInfo m_userInfoPopup;

    //! @brief 유저정보 팝업 갱신.
    private void SetUserInfoPopup(MBWaitCharacterUi characterUI, Popup_UserInfo.UserInfo userInfo)
    {
    }

    //! @brief 유저정보 갱신 닫기.
    public void CloseUserInfoPopup()
    {
        // Starts closing the user info popup if one is stored.
        if (m_userInfoPopup != null)
        {
            m_userInfoPopup.CloseStart();
        }
    }


    //! @brief 유저정보 갱신 열림 여부.
    public bool isOpenUserInfoPopup()
    {
        // Reports open only when the popup exists and is active in the hierarchy.
        if (m_userInfoPopup != null && m_userInfoPopup.gameObject.activeInHierarchy)
        {
            return true;
        }

        return false;
    }
    #endregion

    public MBWaitCharacterUi GetWaitCharacterUI(string uid)
    {
        // Returns the first seat whose chessman UID matches, or null.
        for (int i = 0; i < m_waitCharUI.Length; i++)
        {
            if (m_waitCharUI[i].ChessMan != null && m_waitCharUI[i].ChessMan.str_uid == uid)
            {
                return m_waitCharUI[i];
            }
        }

        return null;
    }

    public void AlertBuyIn(float openTime, string text)
    {
        // Starts the timed buy-in alert on this component.
        StartCoroutine(DoAlertBuyIn(openTime, text));
    }

    public IEnumerator DoAlertBuyIn(float openTime, string text)
    {
        // Shows the alert with the given text for openTime seconds; nothing happens if either
        // widget is unassigned.
        if (m_buyInAlertPop != null && m_buyInAlertLabel != null)
        {
            m_buyInAlertLabel.text = text;

            m_buyInAlertPop.SetActive(true);
            yield return new WaitForSeconds(openTime);
            m_buyInAlertPop.SetActive(false);
        }
    }

    #region [Debug]
    /// <summary>
    /// Values parsed from the debug text fields in OnGUI and packed into the echo buffer; the
    /// string fields keep the editable text between frames.
    /// </summary>
    private int m_cheatGoldKey;
    private bool m_cheatIsAi;
    private int m_cheatRoomItem;
    private int m_cheatMissionId;
    private int m_cheatSPMissionId;
    private int m_cheatSPMissionTurn;
    private int m_cheatOrderSelect;
    private int m_cheatNorMissionTurn;
    private int m_cheatSkillId;
    private int m_cheatBuilding;
    private int m_cheatMaxTurn = 15;
    private int m_cheatBuildSkill = 1;
    private string strMaxTurn = "15";
    private string strGoldKey = "9";
    private string strDiceCheat = "1";
    private string strBDSkill = "1";
    private string strRoomItem = "5";
    private string strMissionId = "55";
    private string strSPMissionId = "0";
    private string strNorMissionTurn = "1";
    private string strSkillIdx = "0";
    private string strSPMissionTurn = "0";
    private string strOrderSelect = "0";
    private string strBuilding = "0";
    private string strLoginTime = "2018.01.01";
    private bool bCheatView = true;
    #endregion

    // 치트 뷰 켜기 끄기.
    public void OnGUI()
    {
        // Debug panel, drawn only while the global debug flag is set and the view has not been
        // turned off.
        if (bCheatView == false)
        {
            return;
        }

        if (MBGlobal.Instance().m_bCheat)
        {
            // The friend button sits 200 units from the right and 100 above the bottom, then moves
            // 200 lower.
            Rect rect = new Rect(MBConst.GAME_WIDTH - 200, MBConst.GAME_HEIGHT - 100, 100, 100);
            rect.y += 200;
            GUI.contentColor = Color.white;
            if (MBGUI.Button(rect, "JUMP Friend"))
            {
                OnClickedGoAddFriend();
            }


            // 가장 처음의 텍스트필드.
            rect = new Rect(0, 100, 100, 50);
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(rect), "Turn");
            rect.y += 50;

            GUI.contentColor = Color.white;
            strMaxTurn = MBGUI.TextArea(rect, strMaxTurn);
            // Non-empty text is parsed with int.Parse, which throws on text that is not an
            // integer.
            if (strMaxTurn != null && strMaxTurn.Length > 0)
            {
                m_cheatMaxTurn = int.Parse(strMaxTurn);
            }

            rect.x = 150;
            rect.y -= 50;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(rect), "GoldKey");
            rect.y += 50;

            GUI.contentColor = Color.white;
            strGoldKey = MBGUI.TextArea(rect, strGoldKey);
            if (strGoldKey != null && strGoldKey.Length > 0)
            {
                m_cheatGoldKey = int.Parse(strGoldKey);
            }

            rect.x = 0;
            rect.y += 50;
            rect.width = 150;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(rect), "RoomItem");
            rect.y += 50;
            rect.width = 100;

            GUI.contentColor = Color.white;
            strRoomItem = MBGUI.TextArea(rect, strRoomItem);
            if (strRoomItem != null && strRoomItem.Length > 0)
            {
                m_cheatRoomItem = int.Parse(strRoomItem);
            }


            rect.x = 150;
            rect.y -= 50;
            GUI.contentColor = Color.black;
            GUI.Label(MBUtil.GetResizedRect(rect), "Dice");
            rect.y += 50;

            GUI.contentColor = Color.white;
            strDiceCheat = MBGUI.TextArea(rect, strDiceCheat);
            if (strDiceCheat != null && strDiceCheat.Length > 0)
            {
                m_cheatBuildSkill = int.Parse(strDiceCheat);
            }

            rect.x = 0;
            rect.y += 50;
            GUI.contentColor = Color.black;
            rect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(rect), "MissionId");
            rect.y += 50;
            rect.width = 100;

            GUI.contentColor = Color.white;
            strMissionId = MBGUI.TextArea(rect, strMissionId);
            if (strMissionId != null && strMissionId.Length > 0)
            {
                m_cheatMissionId = int.Parse(strMissionId);
            }


            rect.x = 150;
            rect.y -= 50;
            GUI.contentColor = Color.black;
            rect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(rect), "SPMissionId");
            GUI.contentColor = Color.white;
            rect.y += 50;
            rect.width = 100;
            strSPMissionId = MBGUI.TextArea(rect, strSPMissionId);
            if (strSPMissionId != null && strSPMissionId.Length > 0)
            {
                m_cheatSPMissionId = int.Parse(strSPMissionId);
            }


            rect.x = 0;
            rect.y += 50;
            GUI.contentColor = Color.black;
            rect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(rect), "MissionTurn");
            rect.y += 50;
            rect.width = 100;

            GUI.contentColor = Color.white;
            strNorMissionTurn = MBGUI.TextArea(rect, strNorMissionTurn);
            if (strNorMissionTurn != null && strNorMissionTurn.Length > 0)
            {
                m_cheatNorMissionTurn = int.Parse(strNorMissionTurn);
            }

            rect.x = 150;
            rect.y -= 50;
            GUI.contentColor = Color.black;
            rect.width = 200;
            GUI.Label(MBUtil.GetResizedRect(rect), "SPMissionTurn");
            rect.y += 50;
            rect.width = 100;
            GUI.contentColor = Color.white;
            strSPMissionTurn = MBGUI.TextArea(rect, strSPMissionTurn);
            if (strSPMissionTurn != null && strSPMissionTurn.Length > 0)
            {
                m_cheatSPMissionTurn = int.Parse(strSPMissionTurn);
            }

            rect.x = 0;
            rect.y += 50;
            GUI.contentColor = Color.black;
            rect.width = 150;
            GUI.Label(MBUtil.GetResizedRect(rect), "SKillIdx");
            rect.y += 50;
            rect.width = 100;

            GUI.contentColor = Color.white;
            strSkillIdx = MBGUI.TextArea(rect, strSkillIdx);
            if (strSkillIdx != null && strSkillIdx.Length > 0)
            {
                m_cheatSkillId = int.Parse(strSkillIdx);
            }

            rect.x = 150;
            rect.y -= 50;
            GUI.contentColor = Color.black;
            rect.width = 200;
            GUI.Label(MBUtil.GetResizedRect(rect), "OrderSelect");
            rect.y += 50;
            rect.width = 100;

            GUI.contentColor = Color.white;
            strOrderSelect = MBGUI.TextArea(rect, strOrderSelect);
            if (strOrderSelect != null && strOrderSelect.Length > 0)
            {
                m_cheatOrderSelect = int.Parse(strOrderSelect);
            }

            rect.x = 0;
            rect.y += 80;
            rect.width = 200;
            GUI.contentColor = Color.black;

            // The two send buttons build the same 13-byte buffer and differ only at index 6, 0 for
            // the Me button and 1 for the All button; byte casts keep only the low 8 bits of each
            // value.
            if (GUI.Button(MBUtil.GetResizedRect(rect), "CHEAT Me"))
            {
                byte[] buf = new byte[13];
                buf[0] = (byte)m_cheatMaxTurn;
                buf[1] = (byte)(m_cheatGoldKey + 1);       //값 0은 제어값이므로 1을 넣는다.
                buf[2] = (byte)m_cheatBuildSkill;
                if (m_cheatIsAi == true)
                {
                    buf[3] = 1;
                }
                else
                {
                    buf[3] = 0;
                }
                buf[4] = (byte)m_cheatRoomItem;
                buf[5] = (byte)m_cheatMissionId;
                buf[6] = 0;
                buf[7] = (byte)m_cheatBuilding;
                buf[8] = (byte)m_cheatSPMissionId;
                buf[9] = (byte)m_cheatNorMissionTurn;
                buf[10] = (byte)m_cheatSPMissionTurn;
                buf[11] = (byte)m_cheatSkillId;
                buf[12] = (byte)m_cheatOrderSelect;
                // The game manager's flag is set before the buffer is sent.
                MBGamePlayManager.Instance().IsCheatOn = true;
                MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.FM_ROOM_ECHO_CHEAT, buf);


            }
            rect.y += 80;
            if (GUI.Button(MBUtil.GetResizedRect(rect), "CHEAT All"))
            {
                byte[] buf = new byte[13];
                buf[0] = (byte)m_cheatMaxTurn;
                buf[1] = (byte)(m_cheatGoldKey + 1);       //값 0은 제어값이므로 1을 넣는다.
                buf[2] = (byte)m_cheatBuildSkill;
                if (m_cheatIsAi == true)
                {
                    buf[3] = 1;
                }
                else
                {
                    buf[3] = 0;
                }
                buf[4] = (byte)m_cheatRoomItem;
                buf[5] = (byte)m_cheatMissionId;
                buf[6] = 1;
                buf[7] = (byte)m_cheatBuilding;
                buf[8] = (byte)m_cheatSPMissionId;
                buf[9] = (byte)m_cheatNorMissionTurn;
                buf[10] = (byte)m_cheatSPMissionTurn;
                buf[11] = (byte)m_cheatSkillId;
                buf[12] = (byte)m_cheatOrderSelect;
                MBGamePlayManager.Instance().IsCheatOn = true;

                MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.FM_ROOM_ECHO_CHEAT, buf);
            }

            rect.y += 80;
            if (GUI.Button(MBUtil.GetResizedRect(rect), "VIEW OFF"))
            {
                bCheatView = false;
            }
        }
    }

    public void AutoMatchingStart()
    {
        // Opens the matching popup on the main frame and then sends the auto start.
        MBGlobal.Instance().m_MainFrame.MatchingPopup();
        MBNetworkTCP.SendAutoStart();
    }

    #region [Buy Random item]
    //! @brief 아이템 구매하기.
    private void StartPopupRandomBuff()
    {
        // Confirmation popup whose first button sends the purchase.
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(
               MBText.popup_buy_randombuff_title,
               MBText.popup_buy_randombuff_text
           );
        popup.m_onBtn0 = () =>
        {
            SendBuyRandomItem();
        };
    }

    public void OnclickbuildBtn()
    {
        // Opens the card deck scene on top; a ready guest is set back to not ready first.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        MBSceneManager.Instance().AddScene(MB_SCENE._021_CARD_DECK);
        
        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
        {
            // 대기방을 나갈 때 준비승자들은 준비를 취소해준다
            MBNetworkTCP.SendReadyState(false);
        }
    }

    //같은 건물 카드 몇개나 들고 있는지 팝업을 띄운다

    public void OnClickedPopUpMyBuildingBtn()
    {
        // Flips the building popup flag.
        if (MBGamePlayManager.Instance().bPopUpMyBuilding == true)
        {
            MBGamePlayManager.Instance().bPopUpMyBuilding = false;
        }
        else if (MBGamePlayManager.Instance().bPopUpMyBuilding == false)
        {
            MBGamePlayManager.Instance().bPopUpMyBuilding = true;
        }
    }

    public void OnClickedRouletteTypeBtn()
    {
        // Switches the roulette type between NORMAL and SIMPLE.
        MBGamePlayManager.Instance().m_eRouletteType =
            MBGamePlayManager.Instance().m_eRouletteType == MB_ROULETTE_TYPE.NORMAL ? MB_ROULETTE_TYPE.SIMPLE : MB_ROULETTE_TYPE.NORMAL;
    }

    public void OnClickedFriendShow()
    {
        // 대기방 친구 보기
        if (m_listFriendInWaitRoom != null && m_listFriendInWaitRoom.Count > 0)
        {
            MBUIStateManager.Instance.PushSelectFriendCardPopup(m_listFriendInWaitRoom);
        }
    }



    public void OnClickedCharacterDeck()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._100_CHARACTER_MANAGE);
    }

    public void OnClickedDiceDeck()
    {
        MBSceneManager.Instance().AddScene(MB_SCENE._200_DICE_MANAGE);
    }
    #endregion

    #region OnClicked
    public void OnClickedUserElement(GameObject srcObj)
    {
    }

    //! @brief 친구 추가하기.
    public void OnClickedGoAddFriend()
    {
        // A ready guest is set back to not ready before the friend search popup opens.
        if (m_MyRoomInfo == null)
        {
            return;
        }

        if (m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER && m_MyRoomInfo.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
        {
            // 추가하기를 클릭한 후 처리할 준비취소 코드 작성
            MBNetworkTCP.SendReadyState(false);
        }

        MBUIStateManager.Instance.PushSearchFriendPopup();
    }

    //! @brief 랜덤뽑기 필요 정보를 모두 구비한 후, 보내줌.
    private void OnClickedItemBuyByInvite(List<MBFriendInfo> listFriend)
    {
        // Sends the card purchase with the invite price type and the friend list.
        MBNetworkTCP.SendRoomBuyItem(m_uiRoomItemButton.m_shopItemInfo.nID, MB_SHOP_TYPE_PRICE.SNS_INVITE, listFriend, true);
    }

    #endregion

    #region [Renewal for ReadyAchievement & ReadyMission]
    //! @brief 미션 정보.
    [Header("[DailyMissionUI]")]
    public List<GameObject> m_listMissionGo;
    /// <summary>
    /// Row wrappers built in Awake, one per entry of m_listMissionGo, and filled in OnEnable.
    /// </summary>
    private List<WaitRoomMissionElementUI> m_listMissionElement;
    #endregion

    //! @brief 가저장된 데이터로 대기방 정보를 갱신하는지 여부 처리 boolean.
    private bool m_bFirstRoomInfo = true;

    #region [커플전]
    [Header("[커플전]")]
    private bool m_bCouple = false;
    [SerializeField]
    private Transform m_coupleBT;
    #endregion

    #region [멤버변수들]
    /// <summary>
    /// 보드의 사이즈.
    /// </summary>
    int m_nBoardSize = MBConst.DEFAULT_BOARD_SIZE;
    #endregion

    /// <summary>
    /// Last play type applied to the seats; TYPE_NULL forces the first
    /// ChangeTeamTypeToWaitCharacterUI call to run.
    /// </summary>
    private MB_TYPE_PLAY m_uiTeamType = MB_TYPE_PLAY.TYPE_NULL;

    #region [스피드전 관련]
    /// <summary>
    /// m_speedMode and m_originalMode are set by UpdateRoomTitle from the shown panel's Mode
    /// children on each title update.
    /// </summary>
    [Header("[스피드전 관련]")]
    private GameObject m_speedMode;
    private GameObject m_originalMode;
    #endregion

    /// <summary>
    /// Chat and emoticon controller; LoadEmoticon gives it the room data, and the seat methods tell
    /// it which seat emoticons to close.
    /// </summary>
    public FMChat m_chat;

    /// <summary>
    /// Optional seasonal effect found on this object in Start.
    /// </summary>
    private FMBGEffect m_seasonEff;

    /// <summary>
    /// Team panel shown only in team play; RefreshRoomPlayerInfo looks up its couple_vs child.
    /// </summary>
    public GameObject m_teamUI;


    #region [대기방 도전여부 슬롯]
    /// <summary>
    /// Seat waiting for a user info reply; set by OnClickedOpenUserInfoPop and cleared by
    /// RecvUserInfoWaitRoom or when switching modes.
    /// </summary>
    private MBWaitCharacterUi m_focusWaitCharUI = null;

    #endregion

    #region [Renewal for Innovation Mode] 변수들을 선언한다.
    //! @brief 현재 대기방에서 사용하고 있는 슬롯의 숫자.
    [HideInInspector]
    public int m_nMaxPlayerCount = 0;
    #endregion

    #region [Renewal for Innovation Mode] 대기방 상황에서 주변 슬롯 정보들을 유니티에서 서버로 전달.
    //! @brief 로컬에서 켜져좌석 닫혀좌석 정보등으로 갱신시킴.
    private int m_nUsingSeatCount = 0;

    //! @brief 그리드 구분을 위해 서버에서 오는 상태를 로컬코드가 이해할 수 있게 변환.
    private Dictionary<int, SEAT_STATE> m_dicSeatState;
    #endregion

    #region [Renewal for Friend Invite] 초대된 친구들의 최종 정보.
    //! @brief 초대된 친구 정보.
    Dictionary<string, WaitRoomInviteFriendInfo> m_dicInviteFriend = null;

    //! @brief 강제 서버 이동 전에 초대한 친구 정보.
    private WaitRoomInviteFriendInfo m_myLastInviteFriend = null;

    //! @brief 강제퇴장 알림 팝업.
    private MBBasicBtn0Popup m_popupInviteFriendExit = null;

    //! @brief x초간 초대친구가 응답이 없을 시 초대 취소처리.
    private Dictionary<string, float> m_dicInviteFriendTimer = null;
    #endregion

    #region [Renewal for Invite To Waiting Room] 대기방에서 서버이동을 명령으로만 1회 처리하고, 서버는 동접 인원 명령만 전송하므로 해당 명령을 보내기 위해 플래그 처리.
    //! @brief 대기방 상세정보를 체크하나 서버에서 이동시켜야 되는 상황. 해당 항목이 참일 시 채널선택으로 안돌아감.
    private bool m_bMoveToServer = false;
    #endregion
}
