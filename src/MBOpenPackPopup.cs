/*
 * Drives the building-pack opening popup: it reads the drawn building cards from the popup's
 * request data, sorts them by board position, and plays a fixed state sequence that builds a
 * miniature on each card's board tile and then deals a row of card frames. SetState is the hub.
 * NONE reloads the cards and resets the boards, OPEN_BUILDING_PACK plays the pack animation and
 * schedules AnimateAll, ALL starts AnimateSetBuilding, and DONE shows the closing buttons,
 * tutorial balloons and star-point reward. Three pools supply the cards, the miniatures and the
 * simple cards. The m_releaseObjs and m_releaseCardObjs lists record every pooled object in use,
 * so that a repurchase, a mail reward or CloseStart can return them. On close, the popup restores
 * the scene, cameras and top menu that it hid when it opened.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MBOpenPackPopup : MBPopupLayer
{
    [Header("[MBOpenPackPopup]")]
    public float m_moveUpDelay = 0.12f;
    public float m_moveDownDelay = 0.12f;

    private const int cardDepth = 300;

    private const float SCALE = 1f;

    /// <summary>
    /// Resource path of this popup's prefab, built from the shared UI popup folder constant.
    /// </summary>
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_OpenPackBuilding"}";

    /// <summary>
    /// Static, so it is shared by every instance and keeps its value after the popup closes.
    /// </summary>
    public static PACK_TYPE receivePackType = PACK_TYPE.NONE;

    public static bool visibleBuildingInfoPopup = true;

    /// <summary>
    /// Static purchase info, read at open time. Start and OnClickedBuy copy it into the attached
    /// MBShopInfomation, so it must be set before the popup starts and before a rebuy.
    /// </summary>
    public static MBShopItem shopItem;             // 구매정보가 있으면 표시
    public static MBShopItem shopItemFree;         // 구매정보가 있으면 표시

    /// <summary>
    /// Number of cards to deal and build. The default is overwritten from the card list in Start,
    /// InGameResultStart and the NONE state, and becomes 0 when that list is null.
    /// </summary>
    [HideInInspector]
    public int m_nTotalCardNumber = 15;

    /// <summary>
    /// Pool of dealt card frames, created in Awake from the loaded card prefab. CloseStart releases
    /// it and sets it to null.
    /// </summary>
    public MBGameObjectPool cardPool = null;
    /// <summary>
    /// Pool of board miniatures. It is created lazily in AnimateSetBuilding from the BUILD_BUILDING
    /// animator object, and released and set to null in CloseStart.
    /// </summary>
    public MBGameObjectPool buildingPool = null;
    /// <summary>
    /// Pool of simple cards, parented under Root. It is passed to each card frame through
    /// SetSimpleCardPool.
    /// </summary>
    public MBGameObjectPool simplePool = null;

    /// <summary>
    /// Keys into _stateRequest data. Only BUILDING_LIST and CHAR_LIST are read or written here.
    /// </summary>
    public enum KEY
    {
        PACK_TYPE = 0,
        CHAR_LIST = 1,
        BUILDING_LIST = 2,
        SKILL_LIST = 3,
    }

    /// <summary>
    /// Progress of the opening sequence. SetState ignores a request for the current state, so
    /// re-running the sequence from DONE has to pass through NONE.
    /// </summary>
    public enum ANIMATION_STATE
    {
        NONE,
        OPEN_BUILDING_PACK,
        DONE,
        ALL
    }

    public GameObject m_objUIRoot;
    public UIButton m_btnDone;
    public GameObject m_objTutoBtnEffect;

    public UIButton m_btnCardDeck;

    /// <summary>
    /// Indexes into m_listAnimators, which takes the children of Root/Animators in hierarchy order.
    /// READY_PACK must be the first child and BUILD_BUILDING the second.
    /// </summary>
    public enum ANIMATOR_TYPE
    {
        READY_PACK = 0,
        BUILD_BUILDING = 1
    }

    /// <summary>
    /// The Root/Animators children, filled once in Awake.
    /// </summary>
    List<GameObject> m_listAnimators = new List<GameObject>();
    /// <summary>
    /// The Board_4_None children. The NONE state greys each board's Tile and hides its Name before
    /// a rerun.
    /// </summary>
    List<GameObject> m_listBoards = new List<GameObject>();

    private List<MBCardFrame2> m_listOpenPackFrame = new List<MBCardFrame2>();
    /// <summary>
    /// Length of the pack-start clip. It is read from the animator in OPEN_BUILDING_PACK, with
    /// 1.633333 used when the clip cannot be timed.
    /// </summary>
    private float m_fPackAnimTime = 1.5f;
    /// <summary>
    /// Card-frame prefab instance, used as the template of cardPool and kept inactive.
    /// </summary>
    MBPackOpenCardFrame m_buildingOpenCard;
    public MBPackOpenSimpleCard m_simpleOpenCard;
    /// <summary>
    /// Cards being shown, sorted by CompareCard. Indexes 0 to m_nTotalCardNumber-1 are read by
    /// AnimateSetBuilding.
    /// </summary>
    List<MBInfoCard> m_cards = null;
    /// <summary>
    /// Card frames taken from cardPool in this run. They are reset with SetReadyCopy and stored
    /// back before a rerun or on close.
    /// </summary>
    List<MBPackOpenCardFrame> m_releaseCardObjs = new List<MBPackOpenCardFrame>();
    /// <summary>
    /// Miniatures taken from buildingPool in this run, stored back the same way.
    /// </summary>
    List<GameObject> m_releaseObjs = new List<GameObject>();

    /// <summary>
    /// Set by the opener. In the DONE state it is forced to false unless the main tutorial step is
    /// Max.
    /// </summary>
    [HideInInspector]
    public bool m_visibleBuyButton = false;

    public List<UIAtlas> m_listBuildingAtlas;

    /// <summary>
    /// Current state. Only SetState writes it, and OnClickedBackKey and the card click lambda wait
    /// for DONE.
    /// </summary>
    private ANIMATION_STATE _state = ANIMATION_STATE.NONE;
    
    /// <summary>
    /// Board_4_None under Root. SetMiniBuiding looks up "Board_{index}/Tile" under it.
    /// </summary>
    Transform boardRoot = null;

    /// <summary>
    /// True while this popup owns a looping sound. The NONE and DONE states stop the loop only when
    /// it is set.
    /// </summary>
    private bool isPlayBuildingRollingSound = false;

    // 카드뽑기 종료상태.
    private bool OnComplete = false;

    /// <summary>
    /// How many miniatures have been built in the current run. AnimateSetBuilding starts from it
    /// and advances it, and it is reset to 0 before each run.
    /// </summary>
    private int _iOpenCardCount = 0;

    private int m_iTotalAddCount = 0;

    /// <summary>
    /// Realtime of the last tap, shared by OnClickedBuy and OnClickOpenNextMail. A tap on either
    /// button within 0.2 s of the last recorded one is dropped.
    /// </summary>
    float realtimeSinceStartupLast = 0;

    /// <summary>
    /// Called with the purchase result after OnResultShopItemBuy has restarted the sequence with
    /// the new cards.
    /// </summary>
    [HideInInspector]
    public System.Action<BuyItemResponse> onResultBuy;
    [HideInInspector]
    public System.Action onDone;

    [HideInInspector]
    public MBShopInfomation shopInfomation = null;

    /// <summary>
    /// The Root child, found in Awake. AnimateAll and the purchase and mail paths scale it, and
    /// tooltips and guides are created under it.
    /// </summary>
    private GameObject m_root;

    /// <summary>
    /// When set, closing through the plain CloseStart path reactivates the building store popup.
    /// </summary>
    public bool m_fromStore = false;

    /// <summary>
    /// Set in Awake when the current scene state is Scene013Game. It selects the in-game layout,
    /// delayed start, exit flow and button layout.
    /// </summary>
    private bool bInGameScene = false;

    /// <summary>
    /// Upgrade tooltip, created on demand by LoadToolTip and destroyed when a card is clicked, the
    /// run restarts or no upgrade tip applies.
    /// </summary>
    private GameObject m_objToolTip = null;

    private bool m_isOptionOn = false;

    private GameObject objEventGuide = null;

    /// <summary>
    /// Top menu type that was active before this popup. Awake forces kDefault and OnDisable
    /// restores this value.
    /// </summary>
    private MBTopInfomation.eType m_topMenuType = MBTopInfomation.eType.kDefault;

    /// <summary>
    /// Object name of the card that the upgrade tooltip points at. OnClickedCard compares the
    /// clicked card's name with it.
    /// </summary>
    private string m_nClickedCardName = string.Empty;

    /// <summary>
    /// True once _OnClickedDone has started the close path.
    /// </summary>
    public bool IsComplete()
    {
        return OnComplete;
    }

    /// <summary>
    /// True for pack type values 0 through 12 inclusive. For example, 12 returns true and 13
    /// returns false.
    /// </summary>
    public bool IsBuildingPack(PACK_TYPE type)
    {
        return (int)type >= 0 && (int)type < 13;
    }

    /// <summary>
    /// Building info popup, loaded in Awake and parented here. Clicking a dealt card opens it.
    /// </summary>
    private MBUIBuildingInfoPopup m_infoPopup = null;
    /// <summary>
    /// Confirmation popup pushed by GoCardDeck. IsOpenSubPopup and CloseSubPopup treat it as a
    /// sub-popup.
    /// </summary>
    private MBPopupLayer m_goLandmarkPopup = null;

    /// <summary>
    /// CameraUI child. It is hidden while the info popup is open or when leaving, and the info
    /// popup's CloseCallback shows it again.
    /// </summary>
    private Camera m_effCamer = null;

    /// <summary>
    /// Scene state captured at start. It is hidden or has its cameras disabled while the popup is
    /// shown, and _OnClickedDone restores it.
    /// </summary>
    MBSceneUIState m_curScene = null;

    /// <summary>
    /// A channel-restore popup found on the UI state stack in Start. It is hidden without animation
    /// and shown again in _OnClickedDone.
    /// </summary>
    private Popup_ChannelRestore m_channelRestorePop = null;

    public UIButton m_nextBuildingPackBT;
    /// <summary>
    /// Set when the pack came from the mailbox. The DONE state then offers to open the next
    /// landmark mail instead of only the OK button.
    /// </summary>
    public bool m_isOpenOnMailBox          = false;
    public bool m_isOpenInSocialMailBox    = false;
    public UILabel m_nextMailCnt;
    /// <summary>
    /// Set on the first "open next mail" tap, which moves the final Done button to the centre.
    /// </summary>
    bool m_isFirst                         = false;

    public UILabel m_rewardCnt;
    public UISprite m_rewardIcon;

    /// <summary>
    /// Star-point reward display, filled in the DONE state from MBGlobal.m_starPointInfo.
    /// </summary>
    [Header("[뽑기 마일리지(가제: 스타포인트)]")]
    public GameObject m_starPoint;
    public GameObject m_starPointTag;
    public GameObject m_starPointLabel;
    public UILabel m_starPointTagLabel;
    public UISprite m_starPointBg;
    public UILabel m_starPointLabelSub;

    /// <summary>
    /// Awake gathers the animators and boards, loads the info popup and card prefabs, builds the
    /// card pools and saves the top menu type. Everything later depends on these references, so the
    /// Root/Animators, Root/Board_4_None and CameraUI children must exist.
    /// </summary>
    void Awake()
    {
        // LineBg Start() 에서 NULL로 오기 때문에 여기서.
        m_root = transform.Find("Root").gameObject;

        Transform trAnimator = transform.Find("Root/Animators");
        for (int i = 0; i < trAnimator.childCount; i++)
        {
            m_listAnimators.Add(trAnimator.GetChild(i).gameObject);
        }

        boardRoot = transform.Find("Root/Board_4_None");
        for (int i = 0; i < boardRoot.childCount; i++)
        {
            m_listBoards.Add(boardRoot.GetChild(i).gameObject);
        }

        // CameraUI must have a Camera component. It is toggled when the info popup opens and
        // closes.
        m_effCamer = transform.Find("CameraUI").GetComponent<Camera>();
       
        MBLandData.LoadLandData();

        // Only Scene013Game counts as in-game. In-game, the popup content is scaled to 0.73.
        MBSceneUIState sceneUIState = MBSceneManager.Instance().GetCurrentSceneState();
        if (sceneUIState != null)
        {
            if (sceneUIState is Scene013Game)
            {
                bInGameScene = true;
            }
        }

        if (bInGameScene == true)
        {
            this.m_objRoot.transform.localScale = Vector3.one * 0.73f;
        }

        // Raises every panel depth of the info popup by 200 so it draws above this popup's panels.
        // The popup is then parented here, hidden, and made to show the effect camera again when
        // it closes.
        GameObject goBuildingPopup =
            MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);
        if (goBuildingPopup != null)
        {
            UIPanel[] panels = goBuildingPopup.GetComponentsInChildren<UIPanel>();
            if (panels != null)
            {
                for (int i = 0; i < panels.Length; i++)
                {
                    panels[i].depth += 200;
                }
            }

            m_infoPopup = goBuildingPopup.GetComponent<MBUIBuildingInfoPopup>();
            m_infoPopup.transform.parent = this.transform;
            m_infoPopup.transform.localPosition = Vector3.zero;
            m_infoPopup.transform.Find("Root").localScale = Vector3.one;
            m_infoPopup.transform.Find("Root").localPosition = new Vector3(0f, -50f, 0f);

            m_infoPopup.gameObject.SetActive(false);
            m_infoPopup.CloseCallback = () =>
            {
                m_effCamer.gameObject.SetActive(true);
            };
            goBuildingPopup.transform.localScale = Vector3.one * 1f;
        }

        // Card-frame template, parented to Root. A UIWidget of depth 100 is added, and an
        // MBPackOpenCardFrame is added if the prefab lacks one, so that cardPool always produces
        // card frames.
        GameObject goBuildingCard =
            MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "Building_Card_01_0614", m_root, true, 1);
        UIWidget widget = goBuildingCard.AddComponent<UIWidget>();
        widget.depth = 100;

        goBuildingCard.SetActive(false);
        m_buildingOpenCard = goBuildingCard.GetComponent<MBPackOpenCardFrame>();
        if (m_buildingOpenCard == null)
        {
            m_buildingOpenCard = goBuildingCard.AddComponent<MBPackOpenCardFrame>();
        }

        // Simple Card
        if (m_simpleOpenCard == null)
        {
            // Loaded only when no simple card was assigned in the inspector. Either way, the
            // template is kept inactive.
            GameObject go = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "Building_Card_01_simple");
            m_simpleOpenCard = go.GetComponent<MBPackOpenSimpleCard>();
        }
        m_simpleOpenCard.gameObject.SetActive(false);

        cardPool = new MBGameObjectPool(m_buildingOpenCard.gameObject, 0);
        simplePool = new MBGameObjectPool(m_simpleOpenCard.gameObject, 0, null, m_root);

        // Remembers the current top menu type for OnDisable and switches the top menu to kDefault
        // without its second argument's effect.
        m_topMenuType = MBTopInfomation.Instance.Type;
        MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kDefault, false);
    }

    /// <summary>
    /// Marks the top bar as showing this popup and hides the back button in the competition scene.
    /// OnDestroy shows that button again.
    /// </summary>
    void OnEnable()
    {
        // Resets the board scale before the scale tween runs.
        boardRoot.localScale = Vector3.one;
        iTween.ScaleTo(boardRoot.gameObject, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.5f, "islocal", true));

        MBTopInfomation.Instance.m_isOpenPackBuildingPopup = true;

        MBTopInfomation.Instance.TopMenuControl(true, true);

        switch (MBSceneManager.Instance().GetCurrentScene())
        {
            case MB_SCENE._010_MAIN_MENU:
                break;
            case MB_SCENE._013_GAME:
                break;
            case MB_SCENE._030_COMPETITION:
                MBTopInfomation.Instance.SetBackButton(false);
                break;
        }
    }

    /// <summary>
    /// Clears the shared star-point info so a later popup doesn't show a stale reward. It also
    /// stops the loop sound while the main frame still exists and restores the saved top menu type.
    /// </summary>
    void OnDisable()
    {
        MBGlobal.m_starPointInfo = null;

        // 메인프레임이 파괴된건 이쪽 조건으로 들어오기 어려우니 여기서 사운드 정지시킨다.
        if (null != MBGlobal.Instance().m_MainFrame)
        {
            MBSoundManager.Instance().StopLoop();
        }
        switch (MBSceneManager.Instance().GetCurrentScene())
        {
            case MB_SCENE._010_MAIN_MENU:
                break;
            case MB_SCENE._013_GAME:
                break;
        }

        if (MBGlobal.Instance().m_MainFrame != null)
            MBGlobal.Instance().m_MainFrame.BuffAlert = false;

        if (MBTopInfomation.Instance != null)
        {
            MBTopInfomation.Instance.SetType(m_topMenuType);
            MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;
        }
    }

    /// <summary>
    /// iTween callback that InGameResultStart drives from 1 to 0 over 0.2 s.
    /// </summary>
    public void UpdateAlpha(float fAlpha)
    {
    }

    /// <summary>
    /// In-game entry point used instead of Start's automatic run, since Start deactivates the popup
    /// in the game scene. It loads the result cards, starts the sequence 0.2 s later, and hides the
    /// game cameras except the UI camera until _OnClickedDone turns them back on.
    /// </summary>
    public void InGameResultStart()
    {
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            m_objRoot.transform.localScale = Vector3.one;
            MBGamePlayManager.Instance().m_SceneGame.m_objAutoOn.SetActive(false);
        }
        else
        {
            m_objRoot.transform.localScale = Vector3.one;
            MBGamePlayManager.Instance().m_SceneGame.m_objAutoOn.SetActive(false);

            // Puts the game result cards into the request data first, so that the NONE state of a
            // later rerun reads the same list.
            _stateRequest.SetData((int)KEY.BUILDING_LIST, MBGamePlayManager.Instance().listResultCard);
            m_cards = _stateRequest.GetData((int)KEY.BUILDING_LIST, (List<MBInfoCard>)null);
            m_cards.Sort(CompareCard);
            m_nTotalCardNumber = m_cards.Count;
        }

        iTween.ValueTo(gameObject, iTween.Hash(
            "from", 1f,
            "to", 0f,
            "easetype", iTween.EaseType.linear,
            "onupdate", "UpdateAlpha",
            "time", 0.2f));

        MBGlobal.Instance().DelayFunc(0.20f, () =>
        {
            SetState(ANIMATION_STATE.OPEN_BUILDING_PACK);
        });

        MBTopInfomation.Instance.UpdateUI();
        MBTopInfomation.Instance.SetType(MBTopInfomation.eType.kDefault);
        m_curScene = MBSceneManager.Instance().GetCurrentSceneState();
        if (m_curScene is Scene013Game)
        {
            MBGamePlayManager.Instance().GetObjCameraGame().EnabledCameraWithOutUICamera(false);
        }
    }

    /// <summary>
    /// Start picks the card list, hides the star point, tutorial button effect and UI root, then
    /// either starts the sequence or, in game, deactivates itself to wait for InGameResultStart. It
    /// also hides whatever lies behind the popup.
    /// </summary>
    protected override void Start()
    {
        // Turns off the base class's root scale tween before base.Start runs, so that AnimateAll
        // controls the root scale.
        enableRootTweenScale = false;

        base.Start();

        // Without request data there is no card list, so every later step is skipped.
        if (_stateRequest == null)
            return;

        // 뽑기 마일리지 변수 SetData() 보다 먼저 초기화 처리.
        m_starPoint.SetActive(false);
        m_starPointTag.SetActive(false);

        m_objTutoBtnEffect.SetActive(false);

        shopInfomation = GetComponent<MBShopInfomation>();

        shopInfomation.shopItem = shopItem;

        _iOpenCardCount = 0;
        // In the in-game tutorial, the cards come from the user's own card list, capped at 5. For
        // example, 8 owned cards give 5 shown cards and 3 give 3. Each one is marked new, and its
        // added experience is set to its full experience.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            int nLoopCnt = MBUserInfo.Instance.listCard.Count;
            nLoopCnt = nLoopCnt > 5 ? 5 : nLoopCnt;
            if (m_cards == null)
            {
                m_cards = new List<MBInfoCard>();
            }
            for (int i = 0; i < nLoopCnt; i++)
            {
                m_cards.Add(new MBInfoCard(MBUserInfo.Instance.listCard[i]));
            }

            m_cards.Sort(CompareCard);

            for (int i = 0; i < m_cards.Count; i++)
            {
                m_cards[i].isNewTag = true;
                m_cards[i].m_nAddExpValue = m_cards[i].m_nExp;
            }
        }
        else
        {
            // Outside the tutorial, the list comes from BUILDING_LIST and is sorted only when it
            // is non-empty.
            m_cards = _stateRequest.GetData((int)KEY.BUILDING_LIST, (List<MBInfoCard>)null);
            if (m_cards != null && m_cards.Count > 0)
            {
                m_cards.Sort(CompareCard);
            }
        }

        if (m_cards != null)
        {
            m_nTotalCardNumber = m_cards.Count;
        }
        else
        {
            m_nTotalCardNumber = 0;
        }

        m_objUIRoot.SetActive(false);

        // In the game scene the popup must stay hidden until InGameResultStart runs.
        if (bInGameScene == true)
            this.gameObject.SetActive(false); // 인게임에서 보이는 문제.
        else
            SetState(ANIMATION_STATE.OPEN_BUILDING_PACK);

        m_isOptionOn = MBTopInfomation.Instance.GetOptionButton().activeInHierarchy;

        m_curScene = MBSceneManager.Instance().GetCurrentSceneState();
        // Card deck scene: only the first camera is turned off, and only when there are at least
        // two. Game and competition scenes are left as they are. Any other scene object is
        // deactivated, and _OnClickedDone reverses each case.
        if (m_curScene is Scene021CardDeck)
        {
            if (m_curScene != null && m_curScene.m_cameras != null && m_curScene.m_cameras.Length > 1)
            {
                m_curScene.m_cameras[0].enabled = false;
            }
        }
        else if(m_curScene is Scene013Game || MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
        {

        }
        else
        {
            m_curScene.gameObject.SetActive(false);
        }

        // Scans the whole UI state stack. If several channel-restore popups exist, the last one
        // found is kept.
        for (var i = 0; i < MBUIStateManager.Instance.m_sSceneState.Count; i++)
        {
            var tmp = MBUIStateManager.Instance.m_sSceneState.ElementAt(i);
            if (tmp is Popup_ChannelRestore)
            {
                m_channelRestorePop = tmp as Popup_ChannelRestore;
            }
        }

        if (m_channelRestorePop != null)
        {
            m_channelRestorePop.SetActiveWithoutAnimator(false);
        }
    }

    /// <summary>
    /// While this popup is the top popup, the main frame must keep accepting touches under popups,
    /// so it is re-enabled every frame whenever it is found disabled.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (MBGlobal.Instance().m_MainFrame != null)
        {
            MBOpenPackPopup bPopup = MBPopupLayer.GetTopPopup() as MBOpenPackPopup;
            if (bPopup != null && !MBGlobal.Instance().m_MainFrame.IsEnableTouchUnderPopup())
            {
                MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
            }
        }
    }

    /// <summary>
    /// Orders cards by the board position of their nation, so cards and miniatures follow the board
    /// order.
    /// </summary>
    int CompareCard(MBInfoCard card_1, MBInfoCard card_2)
    {
        var firstNumber = GetPos(card_1.nationCode);
        var secondNumber = GetPos(card_2.nationCode);

        return firstNumber.CompareTo(secondNumber);
    }

    /// <summary>
    /// Maps a nation to its index in MBLandData's tile tables. It finds the nation's tile number in
    /// the land data list, then returns the first index i where s_landTileNums[i] equals that
    /// number. If there is no match, it returns 0, so such cards sort with index 0.
    /// </summary>
    int GetPos(MB_NATION nationalCode)
    {
        var loadList = MBLandManager.Instance().GetLandDataList();

        var tileNumber = 0;

        for (int n = 0; n < loadList.Count; n++)
        {
            if (loadList[n].m_objNation.m_eNation == nationalCode)
            {
                tileNumber = loadList[n].n_TileNum;
                break;
            }
        }

        for (int i = 0; i < MBLandData.s_landNames.Count; i++)
        {
            if (tileNumber == MBLandData.s_landTileNums[i])
            {
                return i;
            }
        }

        return 0;
    }

    // 건물 정보창이 열려있으면 빌딩정보창을 제어.
    public bool IsOpenSubPopup()
    {
        // A sub-popup is either the building info popup or the card-deck confirmation, and counts
        // only while it is active in the hierarchy.
        if (m_infoPopup != null && m_infoPopup.gameObject.activeInHierarchy == true)
            return true;

        if (m_goLandmarkPopup != null && m_goLandmarkPopup.gameObject.activeInHierarchy == true)
            return true;

        return false;
    }

    public void CloseSubPopup()
    {
        if (m_infoPopup != null && m_infoPopup.gameObject.activeInHierarchy == true)
        {
            m_infoPopup.OnClickX();
        }

        if (m_goLandmarkPopup != null && m_goLandmarkPopup.gameObject.activeInHierarchy == true)
        {
            m_goLandmarkPopup.CloseStart();
        }
    }

    /// <summary>
    /// Returns every pooled object in use to its pool, releases all three pools and sets them to
    /// null, then runs the base close. The card frames are reset with SetReadyCopy before being
    /// stored.
    /// </summary>
    public override void CloseStart()
    {
        // Clears the star-point info here as well, because OnDisable may run later.
        MBGlobal.m_starPointInfo = null;
        if (buildingPool != null)
        {
            if (m_releaseObjs.Count > 0)
            {
                for (int i = 0; i < m_releaseObjs.Count; i++)
                {
                    m_releaseObjs[i].SetActive(false);
                    buildingPool.Store(m_releaseObjs[i], true);
                }

                m_releaseObjs.Clear();
            }

            buildingPool.Release();
            buildingPool = null;
        }

        if (cardPool != null)
        {
            if (m_releaseCardObjs.Count > 0)
            {
                for (int i = 0; i < m_releaseCardObjs.Count; i++)
                {
                    m_releaseCardObjs[i].SetReadyCopy();
                    m_releaseCardObjs[i].gameObject.SetActive(false);
                    cardPool.Store(m_releaseCardObjs[i].gameObject, true);
                }

                m_releaseCardObjs.Clear();
            }

            cardPool.Release();
            cardPool = null;
        }


        if (simplePool != null)
        {
            simplePool.Release();
            simplePool = null;
        }
        base.CloseStart();
    }

    /// <summary>
    /// The back key closes sub-popups first, in this order: the rebuy finish popup, the building
    /// info popup, then the shop system popup. The last two consume the key. Before the sequence
    /// reaches DONE the key is ignored, and a two-button popup on top of the stack gets the key
    /// first.
    /// </summary>
    public override void OnClickedBackKey()
    {
        if(shopInfomation.m_RebuyEventFinishPopup)
        {
            MBMainFrame.s_bRebuy_Landmark = false;
            shopInfomation.m_RebuyEventFinishPopup.CloseStart();
        }

        if (m_infoPopup != null && m_infoPopup.gameObject.activeInHierarchy == true)
        {
            m_infoPopup.OnClickX();
            return;
        }

        if(shopInfomation != null && shopInfomation.m_systemPopup != null && shopInfomation.m_systemPopup.gameObject.activeInHierarchy == true)
        {
            shopInfomation.m_systemPopup.CloseStart();
            return;
        }

        if (_state != ANIMATION_STATE.DONE)
            return;

        // A two-button popup on top of the stack, such as the rebuy or mail confirmation, handles
        // the key instead of this popup.
        if (MBUIStateManager.Instance.m_sSceneState.Peek() as MBBasicBtn2Popup)
        {
            MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
            return;
        }

        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._013_GAME)
        {
            if (_state == ANIMATION_STATE.DONE)
            {
                OnClickedDone();
            }
        }
        else if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._010_MAIN_MENU)
        {
            if (_state == ANIMATION_STATE.DONE)
                OnClickedDone();
        }
        else if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._021_CARD_DECK)
        {
            if (_state == ANIMATION_STATE.DONE)
                OnClickedDone();
        }
        else if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._100_CHARACTER_MANAGE
            || MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._200_DICE_MANAGE)
        {
            // In the character and dice scenes, OnClickedDone runs without rechecking the state.
            // The DONE check above has already passed.
            OnClickedDone();
        }
        else if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._300_NATION_SKILL_MANAGE)
        {
            if (_state == ANIMATION_STATE.DONE)
                OnClickedDone();
        }

        else if (_state == ANIMATION_STATE.DONE)
        {
            // Other scenes fall back to the base popup's back handling.
            base.OnClickedBackKey();
        }
    }

    public void OnClickedOpenCard()
    {
    }

    public void OnClickedSkipCard()
    {
    }

    public void OnClickedCardPack()
    {
    }

    public void OnClickedNext()
    {
    }

    /// <summary>
    /// Chooses how the popup closes. After the in-game tutorial has finished, it checks the asset
    /// version first. During the main tutorial step it clears the rebuy flag and closes directly.
    /// While a landmark rebuy is pending, it asks for confirmation. Otherwise it closes directly.
    /// </summary>
    public void OnClickedDone()
    {
        // 튜토리얼이 끝나서 랜드마크 팩을 연후 닫으면 구매창 없이 바로 메인.
        if(FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max
            && bInGameScene
            && MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            CheckAssetVersion(() =>
            {
                _OnClickedDone();
            });

            return;
        }
        else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.MainProccess)
        {
            MBMainFrame.s_bRebuy_Landmark = false;
            _OnClickedDone();
            return;
        }

        // The rebuy flag requires an OK/Cancel confirmation. Only OK clears the flag, runs the
        // base back handling and finishes the close, and Cancel leaves the popup open.
        if (MBMainFrame.s_bRebuy_Landmark == true)
        {
            Action onOk = () =>
            {
                MBMainFrame.s_bRebuy_Landmark = false;
                base.OnClickedBackKey();
                _OnClickedDone();
            };

            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.shop_landmark_alert_close, true, false);
            popup.m_onBtn0 = onOk;
            return;
        }

        _OnClickedDone();
    }

    /// <summary>
    /// Requests the app version and calls complet only when the request succeeds and the server's
    /// asset bundle version equals Scene002Title's. A different version shows a one-button popup
    /// that restarts the game, and a failed request calls neither.
    /// </summary>
    private void CheckAssetVersion(Action complet)
    {
        var resp = new MBNetworkHTTP.VersionResponse();
        resp.onDone = (NetResponse result) =>
        {
            if (resp.isSuccess() == true)
            {
                if (Scene002Title.m_nAssetBundleVersion != resp.m_nAssetBundleVersion)
                {
                    var popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.popup_bundleasset_update_text, "확인", 2, 34, false, false, false);
                    popup.m_onBtn0 = () =>
                    {
                        MBUtil.RestartGame();
                    };
                }
                else if (complet != null)
                {
                    complet();
                }
            }
        };

        // Runs on the main frame's MonoBehaviour, not on this popup.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAppVersionCheck(resp));
    }

    /// <summary>
    /// Leaves the game scene after the result popup and returns the server-close flag that was
    /// used. A room ban or a server close sends the player to a lobby scene without unloading the
    /// game scene normally. In every other case, ExitGameSceneUnload is called.
    /// </summary>
    private bool EndIngame()
    {
        // The close flag is replaced by the game manager's room-server-close flag when
        // RoomSerVersion is 190125 or higher.
        var kakaoCloseInfo = MBUtil.IsKaKaoCloseServer(eKaKaoEventType.server_change_info);

        if (MBUtil.RoomSerVersion >= 190125)    // 방리뉴얼 미반영 빌드 경고띄우고 방리스트로 이동 처리.
        {
            kakaoCloseInfo = MBGamePlayManager.Instance().m_bRoomServerClose;
        }

        //방장님이 강퇴한 경우와 게임 종료 시점에 방장 강퇴를 했을 경우 게임 씬이 종료하지 않도록 처리.
        if (MBGamePlayManager.Instance().m_bRoomBan == true || kakaoCloseInfo == true)
        {
            // With the newer room server and a close, the move to the main menu waits for the
            // popup's confirm button. A ban, or a close on an older server, goes straight to the
            // wait room in channel mode.
            if (MBUtil.RoomSerVersion >= 190125 && kakaoCloseInfo == true)
            {
                MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(
                    MBText.http_http_error_title, MBText.popup_roomserver_change_text, "확인", 2, 34, false, false, false);
                popup.m_onBtn0 = () =>
                {
                    MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

                    //전적 갱신 실패를 대비하여 MainMenu 진입시 전적갱신 여부 확인 할 수 있도록 설정.
                    MBSceneManager.Instance().m_eSceneMoveResultToOther = MB_SCENE.NULL;
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);

                };
            }
            else
            {
                MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

                //전적 갱신 실패를 대비하여 MainMenu 진입시 전적갱신 여부 확인 할 수 있도록 설정.
                MBSceneManager.Instance().m_eSceneMoveResultToOther = MB_SCENE.NULL;
                Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
                MBSceneManager.Instance().ChangeScene(MB_SCENE._012_WAIT_ROOM);
            }
        }
        else
        {
            MBGamePlayManager.ExitGameSceneUnload(this);
        }

        // Ticker missions tied to the game are removed on every exit path.
        MBMissionTickerManager.Instance.RemoveAll_InGameEnd();
        return kakaoCloseInfo;
    }

    /// <summary>
    /// Finishes closing the popup. It restores the scene and cameras hidden in Start, refreshes the
    /// card deck, and then either changes scene for a tutorial, leaves the game, or closes the
    /// popup in place. OnComplete is set first so IsComplete reports true during these calls.
    /// </summary>
    private void _OnClickedDone()
    {
        OnComplete = true;

        MBGlobal.Instance().m_MainFrame.BuffAlert = false;


        // This mirrors Start case by case. The card deck's first camera comes back on, the game
        // cameras are turned on again, and other scene objects are reactivated.
        if (m_curScene is Scene021CardDeck)
        {
            if (m_curScene != null && m_curScene.m_cameras != null && m_curScene.m_cameras.Length > 1)
            {
                m_curScene.m_cameras[0].enabled = true;
            }
        }
        else if(m_curScene is Scene013Game)
        {
            MBGamePlayManager.Instance().GetObjCameraGame().EnabledCameraWithOutUICamera(true);
        }
        else
        {
            m_curScene.gameObject.SetActive(true);
        }


        if (m_channelRestorePop != null)
        {
            m_channelRestorePop.SetActiveWithoutAnimator(true);
        }

        var scene = MBSceneManager.Instance().GetCurrentSceneState();
        if (scene is Scene021CardDeck)
        {
            Scene021CardDeck scene021CardDeck = scene as Scene021CardDeck;
            if (scene021CardDeck != null)
            {
                scene021CardDeck.UpdateAllDeck();
            }
        }


        // The effect camera is hidden on every close path.
        m_effCamer.gameObject.SetActive(false);
        bool kakaoCloseInfo = false;
        // Finishing the in-game tutorial saves the main tutorial step as Ready, ends the tutorial
        // state, resets the game state and goes to the main menu. The main-menu event queue runs
        // first and the achievement tickers are suppressed.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Ready);
            MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            MBGlobal.Instance().m_MainFrame.PushWaiting();
            MBEventQueue.enableEventQueue_mainMenuFirst = true;

            MBMissionTickerManager.s_ShowGoAchievement_MainMenu = false;
            MBMissionTickerManager.s_ShowGoAchievement_Waitroom = false;
        }
        // 인게임에선 전단계가 처음 보상 상자이기 때문에 tutorial step으로 구분함.
        else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready
            || FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.IngameResult)
        {
            // Coming from the first reward, the tutorial advances to Shop and goes to the main
            // menu.
            FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.Shop);
            MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
            MBGlobal.Instance().m_MainFrame.PushWaiting();

            MBMissionTickerManager.s_ShowGoAchievement_MainMenu = false;
            MBMissionTickerManager.s_ShowGoAchievement_Waitroom = false;
        }
        else if (bInGameScene == true)
        {
            kakaoCloseInfo = EndIngame();
        }
        else
        {
            // Outside game and tutorial flows, the popup closes in place. A popup opened from the
            // store shows the store again.
            CloseStart();

            if (m_fromStore)
                Popup_BuildingStore.Instance.gameObject.SetActive(true);
        }

        // After an in-game close, the game scene object is hidden unless a server close kept the
        // popup flow. Lobby counts are refreshed either way.
        if (bInGameScene == true)
        {

            if (kakaoCloseInfo == false)
            {
                scene.gameObject.SetActive(false);
            }

            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncLobbyUiCount());

            if (Kakao3.IS_SNS_CONNECT)
            {
                FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);
            }
        }
    }

    /// <summary>
    /// Card deck button. It checks the asset version before asking to leave the game.
    /// </summary>
    public void OnClickedGoCardDeck()
    {
        CheckAssetVersion(() =>
        {
            GoCardDeck();
        });
    }

    /// <summary>
    /// Acts only in the game scene. It pushes a confirmation whose OK exits the game and opens the
    /// card deck, using the same ban and server-close rules as EndIngame.
    /// </summary>
    public void GoCardDeck()
    {
        if (bInGameScene == true)
        {
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.option_notification, MBText.popup_text_golandmark, true, true);

            // Sorting order 5 keeps the confirmation above this popup's panels.
            popup.GetComponent<UIPanel>().sortingOrder = 5;

            popup.m_onBtn0 = () =>
            {
                var changeScene = MBSceneManager.Instance().GetCurrentSceneState();

                if (bInGameScene == true)
                {
                    StartCoroutine(MBNetworkHTTP.Instance().RequestFuncLobbyUiCount());
                    changeScene.gameObject.SetActive(false);

                    // Same rule as EndIngame: for RoomSerVersion 190125 and above, the
                    // room-server-close flag replaces the default close check.
                    var kakaoInfo = MBUtil.IsKaKaoCloseServer(eKaKaoEventType.server_change_info);

                    if (MBUtil.RoomSerVersion >= 190125)    // 방리뉴얼 미반영 빌드 경고띄우고 방리스트로 이동 처리.
                    {
                        kakaoInfo = MBGamePlayManager.Instance().m_bRoomServerClose;
                    }

                    //방장님이 강퇴한 경우와 게임 종료 시점에 방장 강퇴를 했을 경우 게임 씬이 종료하지 않도록 처리.
                    if (MBGamePlayManager.Instance().m_bRoomBan == true || kakaoInfo == true)
                    {
                        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

                        //전적 갱신 실패를 대비하여 MainMenu 진입시 전적갱신 여부 확인 할 수 있도록 설정.
                        MBSceneManager.Instance().m_eSceneMoveResultToOther = MB_SCENE.NULL;
                        MBSceneManager.Instance().ChangeScene(MB_SCENE._021_CARD_DECK);
                    }
                    else
                        MBGamePlayManager.ExitGameSceneAndChangeScene(MB_SCENE._021_CARD_DECK);

                    m_effCamer.gameObject.SetActive(false);

                    if (Kakao3.IS_SNS_CONNECT)
                    {
                        FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 1);
                    }
                }
            };

            // Kept so that the back key and CloseSubPopup can close this confirmation while it is
            // open.
            m_goLandmarkPopup = popup;
        }
    }

    /// <summary>
    /// Buy-again button. It hands the purchase to MBShopInfomation with OnResultShopItemBuy as the
    /// result handler.
    /// </summary>
    public void OnClickedBuy()
    {
        // A tap within 0.2s of the last recorded one is dropped and moves the mark forward. The
        // mark also moves on an accepted tap, so the check is against the last tap of either kind.
        if (Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
        {
            realtimeSinceStartupLast = Time.realtimeSinceStartup;
            return;
        }
        realtimeSinceStartupLast = Time.realtimeSinceStartup;

        if (shopInfomation != null)
        {
            shopInfomation.shopItem = shopItem;    // 재구매하려면 값들고 있어서 구매하기 눌러야함!
            shopInfomation.onResultBuy = OnResultShopItemBuy;

            shopInfomation.BuyItem(this);
        }

        MBGlobal.Instance().m_MainFrame.BuffAlert = false;
    }

    /// <summary>
    /// Purchase result: it clears the upgrade tooltip, stores the new building and character cards
    /// in the request data, returns all pooled objects and sets NONE. Because _state is DONE here,
    /// NONE reloads the cards and reruns the whole sequence.
    /// </summary>
    private void OnResultShopItemBuy(BuyItemResponse result)
    {
        if(m_objToolTip != null)
        {
            Destroy(m_objToolTip);
        }

        m_bLandMakeTipView = false;
        m_infoPopup.SetUpgradeEffectView(false);

        // An empty card list leaves the previous BUILDING_LIST in place, so the rerun shows the
        // old cards again.
        if (result.m_cards.Count > 0)
        {
            _stateRequest.SetData((int)KEY.BUILDING_LIST, result.m_cards);
        }

        if (result.m_chars.Count > 0)
        {
            _stateRequest.SetData((int)KEY.CHAR_LIST, result.m_chars);
        }

        // Resets Root's scale so that AnimateAll's shrink loop has nothing to do.
        m_root.transform.localScale = Vector3.one;
        for (int i = 0; i < m_releaseObjs.Count; i++)
        {
            m_releaseObjs[i].SetActive(false);
            buildingPool.Store(m_releaseObjs[i], true);
        }

        m_releaseObjs.Clear();

        for (int i = 0; i < m_releaseCardObjs.Count; i++)
        {
            m_releaseCardObjs[i].SetReadyCopy();
            m_releaseCardObjs[i].gameObject.SetActive(false);
            cardPool.Store(m_releaseCardObjs[i].gameObject, true);
        }

        m_releaseCardObjs.Clear();

        SetState(ANIMATION_STATE.NONE);

        if (onResultBuy != null)
        {
            onResultBuy(result);
        }
    }

    /// <summary>
    /// Waits one frame through WaitForSeconds(0), then closes and moves to the card deck scene.
    /// </summary>
    public void OnClickedBuildingScene()
    {
        StartCoroutine(StartBuildingScene());
    }

    IEnumerator StartBuildingScene()
    {
        yield return new WaitForSeconds(0f);

        CloseStart();
        MBSceneManager.Instance().PopSceneToTopAndAddScene(MB_SCENE._021_CARD_DECK, null);
    }

    public void OnClickedCharacterScene()
    {
        CloseStart();
        MBSceneManager.Instance().PopSceneToTopAndAddScene(MB_SCENE._100_CHARACTER_MANAGE, null);
    }

    /// <summary>
    /// State machine for the opening sequence. Each state triggers the next: NONE leads straight to
    /// OPEN_BUILDING_PACK, then after 0.5 s AnimateAll leads to ALL, and AnimateSetBuilding ends in
    /// DONE. A request for the current state returns at once.
    /// </summary>
    void SetState(ANIMATION_STATE state)
    {
        Debug.LogRed(string.Format("state: {0}", state));
        if (_state == state)
            return;

        _state = state;

        switch (state)
        {
            // Reset for a rerun: it stops the loop sound, reloads and sorts the cards, and resets
            // the counters. Each board that has children gets its Name hidden and its Tile tinted
            // grey (100,100,100). The miniature animator and the button area are hidden before the
            // pack opens again.
            case ANIMATION_STATE.NONE:
                if (isPlayBuildingRollingSound)
                {
                    isPlayBuildingRollingSound = false;
                    MBSoundManager.Instance().StopLoop();
                }

                m_cards = _stateRequest.GetData((int)KEY.BUILDING_LIST, (List<MBInfoCard>)null);
                m_cards.Sort(CompareCard);

                _iOpenCardCount = 0;
                // The count drops to 0 when the reloaded list is null or empty, which makes
                // AnimateSetBuilding deal nothing.
                m_nTotalCardNumber = 0;
                if (m_cards != null && m_cards.Count > 0)
                {
                    m_nTotalCardNumber = m_cards.Count;
                }
                
                for(int i = 0; i < m_listBoards.Count; i++)
                {
                    GameObject goBoard = m_listBoards[i];
                    if (goBoard.transform.childCount == 0)
                    {
                        continue;
                    }

                    Transform name = goBoard.transform.Find("Name");
                    if (name != null)
                    {
                        name.gameObject.SetActive(false);
                    }

                    MBWidgetUtil.SetColor(goBoard.transform.Find("Tile").gameObject, new Color32(100, 100, 100, 255));
                }

                if (m_listAnimators.Count > 1)
                {
                    GameObject goAll = m_listAnimators[(int)ANIMATOR_TYPE.BUILD_BUILDING];
                    goAll.SetActive(false);
                }

                m_objUIRoot.SetActive(false);

                SetState(ANIMATION_STATE.OPEN_BUILDING_PACK);
                break;
            case ANIMATION_STATE.OPEN_BUILDING_PACK:
                // Shows the READY_PACK animator and plays the pack-start clip from time 0. After
                // 0.5 s the open counter resets and AnimateAll starts, but only while a card list
                // exists.
                m_buildingOpenCard.gameObject.SetActive(false);

                if (m_listAnimators.Count > 0)
                {
                    GameObject goReady = m_listAnimators[(int)ANIMATOR_TYPE.READY_PACK];
                    Animator anim = goReady.GetComponent<Animator>();
                    goReady.SetActive(true);
                    anim.Play("Popup_OpenPackBuilding3_pack_start_skip", 0, 0f);

                    // The measured clip length is stored here, with 1.633333 s as the fallback.
                    m_fPackAnimTime = MBUtil.GetPlayTimeInAnimator(anim, "Popup_OpenPackBuilding3_pack_start_skip", 1.633333f);
                }

                MBGlobal.Instance().DelayFunc(0.5f,
                    () =>
                    {
                        _iOpenCardCount = 0;
                        if (m_cards != null)
                        {
                            StartCoroutine(AnimateAll());
                            m_buildingOpenCard.gameObject.SetActive(false);
                        }
                        else
                        {
                            Debug.LogError("card list is Null.");
                        }
                    });

                break;
            // End of the sequence. It places the tutorial balloons for the matching tutorial step,
            // shows the button area, and picks the button layout from the buy, mailbox and default
            // cases. It then shows the star-point reward and calls onDone.
            case ANIMATION_STATE.DONE:
                // <--------이벤트 가이드 넣는 부분
                FMMenuTutorial objEventGuideScript;
                // At the Ready and IngameResult tutorial steps, a two-step guide points first at
                // the cards and then at the Done button, and the second step turns on the button
                // effect.
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Ready
                    || FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.IngameResult)
                {
                    objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH
                        + "FMMenuTutoGuide_new",
                        m_root, true, 1);
                    MBUtil.SetLayerIncludeChild(objEventGuide, 10);
                    objEventGuideScript = objEventGuide.GetComponent<FMMenuTutorial>();
                    objEventGuideScript.StartBalloon(
                        FM_MENU_TUTOBALLOON.InGameResultCard_0,
                        EventTutoBalloonType.RightDown,
                        null,
                        new Vector3(0, -335, 0),
                        MBText.tutorial_menu_landmark4_new2,
                        true,
                        false,
                        0,
                        UIBasicSprite.Flip.Nothing,
                        1.5f);

                    objEventGuideScript.SetTouchNextStep(
                        FM_MENU_TUTOBALLOON.InGameResultCard_1,
                        EventTutoBalloonType.RightUp,
                        m_btnDone.gameObject,
                        new Vector3(260f, 130, 0),
                        MBText.tutorial_menu_result_ok_btn_new2,
                        true,
                        true,
                        0,
                        UIBasicSprite.Flip.Horizontally,
                        1,
                        () =>
                        {
                            m_objTutoBtnEffect.SetActive(true);
                        },
                        new Vector3(26, -109, 0));
                }
                else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
                {
                    // The free-card result step saves MainProccess before showing its guide.
                    // OnClickedDone then takes its direct-close branch.
                    FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.MainProccess);
                    objEventGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH
                        + "FMMenuTutoGuide_new",
                        m_root, true, 1);
                    MBUtil.SetLayerIncludeChild(objEventGuide, 10);
                    objEventGuideScript = objEventGuide.GetComponent<FMMenuTutorial>();
                    objEventGuideScript.StartBalloon(
                        FM_MENU_TUTOBALLOON.FreeCardResult_0,
                        EventTutoBalloonType.RightDown,
                        null,
                        new Vector3(0, -335, 0),
                        MBText.tutorial_menu_landmark6_new2,
                        true,
                        false,
                        0,
                        UIBasicSprite.Flip.Nothing,
                        1.5f,
                        new Vector3(360, -96));

                    objEventGuideScript.SetTouchNextStep(
                        FM_MENU_TUTOBALLOON.FreeCardResult_1,
                        EventTutoBalloonType.RightDown,
                        null,
                        new Vector3(0, -335, 0),
                        MBText.tutorial_menu_landmark5_new2,
                        true,
                        false,
                        0,
                        UIBasicSprite.Flip.Horizontally,
                        1.5f,
                        null,
                        new Vector3(325, -96));
                }
                // ---------> 이벤트 가이드 넣는 부분

                m_objUIRoot.SetActive(true);

                // The next-pack button is hidden here and shown again only in the mailbox case
                // when landmark mails remain.
                m_nextBuildingPackBT.gameObject.SetActive(false);

                if (m_listOpenPackFrame.Count == 0)
                {
                    if (isPlayBuildingRollingSound)
                    {
                        isPlayBuildingRollingSound = false;
                        MBSoundManager.Instance().StopLoop();
                    }

                    // The buy button only appears once the main tutorial is complete.
                    if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
                        m_visibleBuyButton = false;

                    if (m_visibleBuyButton)
                    {
                        m_btnDone.gameObject.SetActive(true);
                        shopInfomation.VisibleButtons(true);

                        // Shows a price-specific event balloon on the UI root: one for gold prices
                        // and one for diamond prices.
                        if (shopInfomation.shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.GOLD)
                        {
                            MBUtil.SetEventTextBalloon_Landmark_Friends(m_objUIRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI));
                        }

                        if (shopInfomation.shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
                        {
                            MBUtil.SetEventTextBalloon_Landmark_Friends(m_objUIRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI));
                        }
                    }
                    else if (m_isOpenOnMailBox)
                    {
                        // Collects the mails whose reward group is landmark from either the social
                        // list or the normal mail list, depending on which mailbox opened the
                        // popup.
                        var landmarkMailList = new List<MBMailInfo>();
                        var mailList = new List<MBMailInfo>();

                        if (m_isOpenInSocialMailBox)
                        {
                            mailList = MBUserInfo.Instance.socialList;
                        }
                        else
                        {
                            mailList = MBUserInfo.Instance.nowMailList;
                        }

                        for (var i = 0; i < mailList.Count; i++)
                        {
                            var tmp = mailList[i];
                            if (PopUpMailBox.GetRewardGroup(tmp.reward.itemType) == eREWARDGROUP.kLANDMARK)
                            {
                                landmarkMailList.Add(tmp);
                            }
                        }

                        // 랜드 마크 다음 玹기 버튼 존재
                        if (landmarkMailList.Count > 0)
                        {
                            m_btnDone.gameObject.SetActive(true);

                            // The button label shows the remaining landmark mail count. Its
                            // callback opens the first of those mails.
                            m_nextMailCnt.text = string.Format(MBText.popup_pack_button_count, landmarkMailList.Count);
                            MBNGUIUtil.SetButtonCallback(m_nextBuildingPackBT,
                                new EventDelegate.Callback(() => { OnClickOpenNextMail(landmarkMailList); }));
                            m_nextBuildingPackBT.gameObject.SetActive(true);
                        }
                        // 마지막 버튼
                        else if (m_isFirst == true)
                        {
                            // 1바퀴돌았다.
                            m_btnDone.gameObject.SetActive(true);
                            // No landmark mail left after at least one "next" tap: Done is shown
                            // and centred on x.
                            m_btnDone.transform.localPosition = new Vector3(0, m_btnDone.transform.localPosition.y, m_btnDone.transform.localPosition.z);
                        }
                        else
                        {
                            SetOnlyOKButton();
                        }
                    }
                    else
                    {
                        SetOnlyOKButton();
                    }

                    // The star point shows only while its total is above 0. The displayed value is
                    // the point times the multiple: for example, 10 with multiple 2 shows "20",
                    // and the multi tag appears because the multiple is above 1.
                    if (MBGlobal.m_starPointInfo != null
                        && MBGlobal.m_starPointInfo.m_update_total_point > 0)
                    {
                        m_starPoint.SetActive(true);
                        MBUtil.SetTextMultiLabel(m_starPointLabel, (MBGlobal.m_starPointInfo.m_update_point * MBGlobal.m_starPointInfo.m_update_multiple).ToString());

                        // 2배 이상이면 텍스트 표시.
                        if (MBGlobal.m_starPointInfo.m_update_multiple > 1)
                        {
                            m_starPointTag.SetActive(true);
                            m_starPointTagLabel.text = string.Format(MBText.event_starpoint_get_point_multi, MBGlobal.m_starPointInfo.m_update_multiple);
                        }
                        else
                        {
                            m_starPointTag.SetActive(false);
                        }

                        // The background sprite and text colour follow Popup_StarPoint's UI type.
                        // Unknown types use the landmark look.
                        if (m_starPointBg != null
                            && m_starPointLabelSub != null)
                        {
                            UILabel tmp = m_starPointLabel.GetComponent<UILabel>();
                            if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
                            {
                                m_starPointBg.spriteName = "bg_sp";
                                tmp.effectColor = new Color((float)27 / (float)255, (float)76 / (float)255, (float)27 / (float)255);
                                m_starPointLabelSub.color = new Color((float)27 / (float)255, (float)76 / (float)255, (float)27 / (float)255);
                            }
                            else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
                            {
                                m_starPointBg.spriteName = "bg_sp_1";
                                tmp.effectColor = new Color((float)111 / (float)255, (float)0 / (float)255, (float)71 / (float)255); ;
                                m_starPointLabelSub.color = new Color((float)111 / (float)255, (float)0 / (float)255, (float)71 / (float)255); ;
                            }
                            else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
                            {
                                m_starPointBg.spriteName = "bg_sp_2";
                                tmp.effectColor = new Color((float)128 / (float)255, (float)24 / (float)255, (float)0 / (float)255); ;
                                m_starPointLabelSub.color = new Color((float)128 / (float)255, (float)24 / (float)255, (float)0 / (float)255); ;
                            }
                            else
                            {
                                m_starPointBg.spriteName = "bg_sp";
                                tmp.effectColor = new Color((float)27 / (float)255, (float)76 / (float)255, (float)27 / (float)255); ;
                                m_starPointLabelSub.color = new Color((float)27 / (float)255, (float)76 / (float)255, (float)27 / (float)255); ;
                            }
                        }
                    }
                    else
                    {
                        m_starPoint.SetActive(false);
                        m_starPointTag.SetActive(false);
                    }

                    // onDone fires only in this branch, after the buttons are set.
                    if (onDone != null)
                    {
                        onDone();
                    }
                }

                break;
            // Starts the miniature and card dealing coroutine, which ends by setting DONE.
            case ANIMATION_STATE.ALL:
                StartCoroutine(AnimateSetBuilding());
                break;
        }
    }

    /// <summary>
    /// Confirms opening the first landmark mail of the list. The dialog text uses the item's name
    /// from the item type table (empty if the type is unknown) and the reward amount. OK requests
    /// the reward.
    /// </summary>
    private void OnClickOpenNextMail(List<MBMailInfo> landmarkMailList)
    {
        // Shares the 0.2 s debounce timestamp with OnClickedBuy.
        if (Time.realtimeSinceStartup - realtimeSinceStartupLast < 0.2f)
        {
            realtimeSinceStartupLast = Time.realtimeSinceStartup;
            return;
        }
        realtimeSinceStartupLast = Time.realtimeSinceStartup;

        if (m_isFirst == false)
        {
            m_isFirst = true;
        }

        var itemName = string.Empty;

        var reward = landmarkMailList[0].reward;

        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)reward.itemType))
        {
            var itemInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)reward.itemType];
            if(itemInfo != null)
            {
                itemName = itemInfo.strName;
            }
        }

        var popupText = string.Format(m_isOpenInSocialMailBox ? MBText.popup_pack_snsmail_text : MBText.popup_pack_mail_text, itemName, reward.amount);
        var popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, popupText, true, false);

        popup.m_onBtn0 = () =>
        {
            MBGlobal.Instance().m_MainFrame.BuffAlert = false;
            RequestMailReward(landmarkMailList[0]);
        };
    }

    /// <summary>
    /// Runs the reward request on the main frame's MonoBehaviour rather than on this popup.
    /// </summary>
    private void RequestMailReward(MBMailInfo mail)
    {
        MBGlobal.Instance().m_MainFrame.StartCoroutine(PlayRequestMailReward(mail));
    }

    /// <summary>
    /// Claims the mail reward. On success with building cards, it resets the display the same way
    /// OnResultShopItemBuy does and sets NONE to rerun with the new cards. A failed inventory check
    /// stops the request before it is sent.
    /// </summary>
    private IEnumerator PlayRequestMailReward(MBMailInfo mail)
    {
        if (!MBUtil.CheckInven(mail.reward.itemType, (int)mail.reward.amount))
        {
            yield break;
        }

        // The containers are filled by the request coroutine, which receives them by reference.
        var bdCards = new Container<List<MBInfoCard>>();
        var chaCards = new Container<List<MBInfoCharacterData>>();
        var skills = new Container<List<FMNationSkillServerData>>();
        var resp = new MBNetworkHTTP.MailResponse();

        // The mail type follows the mailbox that opened the popup: social or normal.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailReward(mail, bdCards, chaCards, skills, false, resp, m_isOpenInSocialMailBox ? FM_MailType.Social : FM_MailType.Normal));

        if (resp.isSuccess() == true)
        {
            if (bdCards.contents != null && bdCards.contents.Count > 0)
            {
                if (m_objToolTip != null)
                {
                    Destroy(m_objToolTip);
                }

                m_bLandMakeTipView = false;
                m_infoPopup.SetUpgradeEffectView(false);

                if (bdCards.contents.Count > 0)
                {
                    _stateRequest.SetData((int)KEY.BUILDING_LIST, bdCards.contents);
                }

                m_root.transform.localScale = Vector3.one;
                for (int i = 0; i < m_releaseObjs.Count; i++)
                {
                    m_releaseObjs[i].SetActive(false);
                    buildingPool.Store(m_releaseObjs[i], true);
                }

                m_releaseObjs.Clear();

                for (int i = 0; i < m_releaseCardObjs.Count; i++)
                {
                    m_releaseCardObjs[i].SetReadyCopy();
                    m_releaseCardObjs[i].gameObject.SetActive(false);
                    cardPool.Store(m_releaseCardObjs[i].gameObject, true);
                }

                m_releaseCardObjs.Clear();

                SetState(ANIMATION_STATE.NONE);
            }
        }
    }

    /// <summary>
    /// Default button layout. In game it shows the card deck button, which is hidden again during
    /// the result or in-game tutorial, where the tutorial action is marked complete. In game and on
    /// the main menu it then centres Done.
    /// </summary>
    public void SetOnlyOKButton()
    {
        if (bInGameScene == true)
        {
            m_btnCardDeck.gameObject.SetActive(true);

            if(MBTutorialManager.Instance().IsResultTutorial || MBTutorialManager.Instance().IsIngameTutorial)
            {
                m_btnCardDeck.gameObject.SetActive(false);
                MBTutorialManager.Instance().CompleteAction = true;
            }

            StartCoroutine(co_CenterPosX(m_btnDone.tweenTarget.transform));
        }
        else if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        {
            StartCoroutine(co_CenterPosX(m_btnDone.tweenTarget.transform));
        }

        // During the in-game tutorial at main tutorial step 0, the game's tutorial index is reset
        // to 0.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            if ((int)FMMenuTutorialData.Instance().GetTutorialStep() == 0)
            {
                MBGamePlayManager.Instance().SetNextTutorialIndex(0);
            }
        }
    }

    /// <summary>
    /// Waits for the end of the frame so that the layout has settled, then moves the transform to
    /// world x 0 and only then shows the Done button.
    /// </summary>
    IEnumerator co_CenterPosX(Transform tr)
    {
        if (null == tr)
            yield break;

        yield return new WaitForEndOfFrame();
        Vector3 v = tr.position;

        tr.position = new Vector3(0, v.y, v.z);

        m_btnDone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Reparents the tutorial guide under the Done button while keeping its world position.
    /// </summary>
    public void ChangeLayerTuto()
    {
        if(objEventGuide != null)
        {
            MBUtil.ChangeParent(objEventGuide, m_btnDone.gameObject, true);
        }
    }
    bool m_bLandMakeTipView = false;
    /// <summary>
    /// Places the upgrade tooltip above card nCardIdx of a row of nCardCnt cards, each 330 wide,
    /// shifted right by 200. With integer maths, 3 cards at index 1 give -(990)/2 + 330 + 165 + 200
    /// = 200. The last card of a five-card row is a special case: it uses x 624 with a mirrored
    /// balloon.
    /// </summary>
    public void LoadToolTip(int nCardCnt, int nCardIdx)
    {
        if(m_objToolTip == null)
        {
            m_objToolTip = MBUtil.LoadPrefabOrigTransform(MBResConst.BUNDLE_INGAME_PATH + "LandMarkToolTip_new", m_root, true, 1);
        }

        MBSoundManager.Instance().PlayOneShot("tuto_small_talk");

        int nGabCap = 330;
        int nWindowAdj = 200;
        float fPosX = -(nCardCnt * nGabCap) / 2 + nCardIdx * nGabCap + nGabCap / 2 + nWindowAdj;
        float fPosY = 181;

        UILabel m_title = m_objToolTip.transform.Find("Text").GetComponent<UILabel>();
        m_title.text = MBText.landmark_guide_text1_new2;

        UISprite sprite = m_objToolTip.transform.Find("balloon").GetComponent<UISprite>();
        sprite.flip = UIBasicSprite.Flip.Nothing;

        if(nCardCnt == 5 && nCardIdx == nCardCnt -1)
        {
            fPosX = 624;
            sprite.flip = UIBasicSprite.Flip.Horizontally;
        }

        m_objToolTip.transform.localPosition = new Vector3(fPosX, fPosY, 0);
    }

    /// <summary>
    /// Builds one miniature per remaining card on its board tile. After 1.4 s, it deals the card
    /// frames with a 0.07 s stagger and sums the gold rewards. It then chooses the upgrade tooltip,
    /// marks new cards and plays the grade effects, and finally sets DONE.
    /// </summary>
    IEnumerator AnimateSetBuilding()
    {
        MBSoundManager.Instance().PlayOneShotDelay("result_07", 0.4f);

        // Starts from _iOpenCardCount, which has just been reset to 0, so every card gets a
        // miniature, in sorted order.
        for (int i = _iOpenCardCount; i < m_nTotalCardNumber; i++)
        {
            GameObject goMiniBuilding = m_listAnimators[(int)ANIMATOR_TYPE.BUILD_BUILDING];
            // The miniature pool is created on first use from the BUILD_BUILDING animator object
            // and stays alive until CloseStart.
            if (buildingPool == null)
            {
                buildingPool = new MBGameObjectPool(goMiniBuilding);
            }

            // Every miniature goes into m_releaseObjs, so a rerun or close can return it to the
            // pool.
            GameObject effGO = buildingPool.Get(m_listAnimators[1].transform.parent, 10, true);
            effGO.SetActive(true);
            effGO.name = string.Format("miniBuilding{0}", i);
            effGO.transform.localPosition = goMiniBuilding.transform.localPosition;
            effGO.transform.localScale = goMiniBuilding.transform.localScale;
            m_releaseObjs.Add(effGO);
            SetMiniBuiding(m_cards[_iOpenCardCount++], effGO, false);
        }
        yield return new WaitForSeconds(1.4f);

        float cardSize = 330;

        bool isNew = false;

        var takeCards = new List<MBPackOpenCardFrame>();

        // Index of the card that gets the upgrade tooltip. -1 means none so far. The loop visits
        // cards in rising order, so it keeps the first qualifying card.
        int nUpCardIdx = -1;
        bool bCardUpGrade = false;

        int nTotalCon = 0;
        for (int i = 0; i < m_nTotalCardNumber; i++)
        {
            MBInfoCard card = m_cards[i];
            if (card == null)
                continue;

            // Each frame comes from cardPool under the animators' parent and is recorded in
            // m_releaseCardObjs for the same return logic.
            GameObject obj = cardPool.Get(m_listAnimators[(int)ANIMATOR_TYPE.READY_PACK].transform.parent, true);

            obj.name = string.Format("Building_Card_01_{0}", i);

            var cardFrame = obj.GetComponent<MBPackOpenCardFrame>();

            // Clicks do nothing until the sequence has reached DONE.
            Action<GameObject> click = (GameObject clickCard) =>
            {
                if (_state == ANIMATION_STATE.DONE)
                    OnClickedCard(clickCard);
            };

            cardFrame.SetSimpleCardPool(simplePool);
            // The last argument shrinks by 0.07 per index. With 3 cards it is 0.21, 0.14 and 0.07.
            cardFrame.SetCard(card, cardDepth, true, MBCardFrame2.eFrameType.Small, false, 1, true, (m_nTotalCardNumber - i) * 0.07f);
            cardFrame.SetClick(click);

            // Centres the row: x = -(count*330)/2 + i*330 + 165. With 3 cards this gives -330, 0
            // and 330.
            obj.transform.localPosition = new Vector3(-(m_nTotalCardNumber * cardSize) / 2f + (i * cardSize) + (cardSize / 2f), 0);

            cardFrame.transform.localPosition = new Vector3(-(m_nTotalCardNumber * cardSize) / 2f + (i * cardSize) + (cardSize / 2f), 0);
            cardFrame.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);

            m_releaseCardObjs.Add(cardFrame);

            cardFrame.ActiveProgress(false, false);

            takeCards.Add(cardFrame);

            bool bUpgrade = cardFrame.GetUpGradePossible();

            int nToolTip = PlayerPrefs.GetInt(FM_TOOL_TIP.LandMarkUpgrade.ToString(), 0);

            // A card qualifies for the tooltip when it can be upgraded, the global tooltip switch
            // is on and the LandMarkUpgrade tooltip has never been shown (its PlayerPrefs value is
            // still 0).
            if (nToolTip == 0 && bUpgrade && MBConst.EVENT_TOOLTIP_ENABLE)
            {
                bCardUpGrade = true;

                if(nUpCardIdx == -1)
                {
                    nUpCardIdx = i;
                    m_nClickedCardName = obj.name;
                }
                else if(i <= nUpCardIdx)
                {
                    nUpCardIdx = i;
                    m_nClickedCardName = obj.name;
                }
            }

            MBSoundManager.Instance().PlayOneShot(GetSoundName(card));

            // isNew becomes true once any card is new on the server and stays true.
            if (isNew == false)
                isNew = card.isNewTagForServer;

            // Only maximum rewards paid in gold are summed. Outside the game scene, the sum is
            // added to the user's gold after dealing.
            if (card.m_eMaxRewardType == MB_SHOP_TYPE_ITEM.GOLD)
            {
                nTotalCon += card.m_nMaxRewardAmount;
            }

            yield return new WaitForSeconds(0.07f);            
            obj.SetActive(true);
        }

        yield return new WaitForSeconds(0.15f);


        if (MBSceneManager.Instance().GetCurrentScene() != MB_SCENE._013_GAME)
        {
            if (nTotalCon > 0)
            {
                MBUserInfo.Instance.AddCost(MB_SHOP_TYPE_PRICE.GOLD, nTotalCon);
            }
        }

        // The tooltip is shown once. Setting the PlayerPrefs value to 1 stops it from appearing in
        // later runs, and an old tooltip is destroyed when no tip applies.
        if (bCardUpGrade)
        {
            int nToolTip = PlayerPrefs.GetInt(FM_TOOL_TIP.LandMarkUpgrade.ToString(), 0);

            if (nToolTip == 0 && MBConst.EVENT_TOOLTIP_ENABLE)
            {
                m_bLandMakeTipView = true;
                LoadToolTip(m_nTotalCardNumber, nUpCardIdx);

                PlayerPrefs.SetInt(FM_TOOL_TIP.LandMarkUpgrade.ToString(), 1);
            }
            else if (m_objToolTip != null)
            {
                Destroy(m_objToolTip);
            }
        }
        else if (m_objToolTip != null)
        {
            Destroy(m_objToolTip);
        }

        // A new card turns on the main frame's buff alert ticker with the new-card text.
        if (isNew)
        {
            MBGlobal.Instance().m_MainFrame.BuffAlert = isNew;
            MBGlobal.Instance().m_MainFrame.BuffAlertText = MBText.Popup_newcard_get;
            MBGlobal.Instance().m_MainFrame.SetNewTickerPos();
        }

        for (int i = 0; i < takeCards.Count; i++)
        {
            var card = takeCards[i].m_infoCard;

            if (takeCards[i] == null)
                continue;

            // Server-new cards play the new effect, and their id is added to the user's new card
            // list unless it is already there.
            if (card.isNewTagForServer)
            {
                takeCards[i].OnNewEffect();

                if (!MBUserInfo.Instance.m_NewCardList.Contains(card.m_nId))
                    MBUserInfo.Instance.m_NewCardList.Add(card.m_nId);
            }

            takeCards[i].ActiveProgress(true, true);
        }

        // Together the two waits give 0.91 s before the grade effects.
        yield return new WaitForSeconds(0.41f);

        yield return new WaitForSeconds(0.5f);

        for (int i = 0; i < takeCards.Count; i++)
        {
            var card = takeCards[i].m_infoCard;

            takeCards[i].m_changeEff.SetActive(false);

            // Cards flagged new skip the gauge and grade effects.
            if (card.isNewTag == true)
                continue;

            // Full max effect only when the level is at max and the grade equals the card's
            // maximum grade.
            bool bMaxLevel = false;
            if (card.IsLevelMax() == true && card.GetCard().m_eMaxGrade == card.grade)
            {
                bMaxLevel = true;
            }
            // 이미 강화된 랜드는 여기서 굳이 강화될 게이지 채울 필요가 없으며 보상도 없음.
            if (card.grade <= card.GetCard().m_eStartGrade)
            {
                // A card at or below its start grade plays the max effect with 0 and no flag when
                // it has a gold reward. A higher grade plays it with 1 and the max-level flag, and
                // also shows the original card for its grade.
                if (card.m_nMaxRewardAmount > 0 && card.m_eMaxRewardType == MB_SHOP_TYPE_ITEM.GOLD)
                {
                    takeCards[i].PlayMaxEffect(0f, false);
                }
            }
            else
            {
                if (card.m_nMaxRewardAmount > 0 && card.m_eMaxRewardType == MB_SHOP_TYPE_ITEM.GOLD)
                {
                    takeCards[i].PlayMaxEffect(1f, bMaxLevel);
                }

                StartCoroutine(takeCards[i].ActionShowOrigCard(card.grade, card.GetCard().m_imgType));
            }
        }

        // Reaching DONE enables card clicks, the back key and the closing buttons.
        SetState(ANIMATION_STATE.DONE);
    }

    string GetSoundName(MBInfoCard card)
    {
        return "evolution_2";
    }

    void OnClick()
    {
    }

    /// <summary>
    /// Places and animates one board miniature. It finds the card's land data by nation, builds the
    /// sprite name from the building type and a grade code, and offsets the miniature by the land's
    /// direction and the building size. It then puts the miniature on board n_ID's tile, lights the
    /// tile and shows the land name. A board index of 0 hides the miniature.
    /// </summary>
    void SetMiniBuiding(MBInfoCard infoCard, GameObject buildAnimObj, bool isFast)
    {
        Animator animator = buildAnimObj.GetComponent<Animator>();

        Transform spriteObj = buildAnimObj.transform.Find("Building/Sprite_Building");

        UISprite sBuilding = spriteObj.GetComponent<UISprite>();
        UISprite sBuildingChild = spriteObj.GetChild(0).GetComponent<UISprite>();

        int boardIdx = 0;
        string buildingSpriteName = "";

        Vector3 buildingPosD = Vector3.zero;
        Vector3 buildingScale = Vector3.zero;
        
        // The first land data entry whose nation matches the card is used. Its n_ID is the board
        // index.
        var loadList = MBLandManager.Instance().GetLandDataList();
        MBLandData md = null;      

        for (int i = 0; i < loadList.Count; i++)
        {
            if (loadList[i].m_objNation.m_eNation == infoCard.nationCode)
            {
                md = loadList[i];
                Debug.LogWarning(string.Format("### nationCode:{0}", infoCard.nationCode));                
                break;
            }
        }
        boardIdx = md.n_ID;
        if (boardIdx < 0)
            boardIdx = 0;

        if (infoCard != null)
        {
            if (infoCard.GetCard() != null)
            {
                Debug.LogWarning(string.Format("### Name:{0}", infoCard.GetCard().StrName));
                Debug.LogWarning(string.Format("### ID:{0}", infoCard.GetCard().m_nId));
                Debug.LogWarning(string.Format("### Type:{0}", infoCard.GetCard().m_nBuildingType));
            }
            else
                Debug.LogError(string.Format("### MBCard is NULL."));
        }
        else
            Debug.LogError(string.Format("### MBInfoCard is NULL."));

        // Building type and size both come from the card's building type value.
        int buildingType = MBBuilding.GetBuildingType(infoCard.GetCard().m_nBuildingType);
        MB_BUILDING_STANDARD buildingStandard = MBBuilding.GetBuildingSize(infoCard.GetCard().m_nBuildingType);

        // Grade code in the sprite name: LV_1 gives 4, LV_2 gives 3, LV_3 gives 1, LV_4 gives 2,
        // LV_5 and LV_6 give 5, and anything else gives 4. For example, type 7 at LV_3 gives
        // "card_buiding_line_7_1". Cards with image type colorNotUse drop the grade suffix.
        int nGrade = 4;

        switch (infoCard.grade)
        {
            case MB_CARD_GRADE.LV_1: nGrade = 4; break;
            case MB_CARD_GRADE.LV_2: nGrade = 3; break;
            case MB_CARD_GRADE.LV_3: nGrade = 1; break;
            case MB_CARD_GRADE.LV_4: nGrade = 2; break;
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6: nGrade = 5; break;
            default: nGrade = 4; break;
        }

        if (infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
        {
            buildingSpriteName = string.Format("card_buiding_line_{0}", buildingType);
        }
        else
        {
            buildingSpriteName = string.Format("card_buiding_line_{0}_{1}", buildingType, nGrade);
        }

        // 건물 사이즈에 따른 y 보정값.
        switch (MBLand.GetLandDirection(boardIdx))
        {
            // Offset from the tile centre, by land direction and building size. For example, a 6x6
            // building on a LINE_RIGHT land moves by (33, -1). Other directions get no offset.
            case MB_LAND_DIRECTION.LINE_RIGHT:
                switch (buildingStandard)
                {
                    case MB_BUILDING_STANDARD.ST_2X2:
                    case MB_BUILDING_STANDARD.ST_3X3:
                        buildingPosD = new Vector3(43f, 19);
                        break;

                    case MB_BUILDING_STANDARD.ST_3X6:
                        buildingPosD = new Vector3(24, 3);
                        break;

                    case MB_BUILDING_STANDARD.ST_6X3:
                        buildingPosD = new Vector3(41f, 9f);
                        break;

                    case MB_BUILDING_STANDARD.ST_6X6:
                        buildingPosD = new Vector3(33f, -1);
                        break;

                    default:
                        buildingPosD = new Vector3(20, -10);
                        break;
                }
                break;

            case MB_LAND_DIRECTION.LINE_LEFT:
                switch (buildingStandard)
                {
                    case MB_BUILDING_STANDARD.ST_2X2:
                    case MB_BUILDING_STANDARD.ST_3X3:
                        buildingPosD = new Vector3(-37f, 18);
                        break;

                    case MB_BUILDING_STANDARD.ST_3X6:
                        buildingPosD = new Vector3(-22, -10);
                        break;

                    case MB_BUILDING_STANDARD.ST_6X3:
                        buildingPosD = new Vector3(-45f, -3f);
                        break;

                    case MB_BUILDING_STANDARD.ST_6X6:
                        buildingPosD = new Vector3(-29f, -8);
                        break;

                    default:
                        buildingPosD = new Vector3(-20, -15);
                        break;
                }
                break;

            default:
                buildingPosD = Vector3.zero;
                break;
        }

        // Uses the first atlas in m_listBuildingAtlas that has the sprite. With no match, the
        // sprites keep their previous atlas and name.
        UIAtlas atlas = null;
        if (m_listBuildingAtlas != null)
        {
            for (int i = 0; i < m_listBuildingAtlas.Count; ++i)
            {
                if (m_listBuildingAtlas[i].GetSprite(buildingSpriteName) != null)
                {
                    atlas = m_listBuildingAtlas[i];
                    break;
                }
            }
        }

        if ( boardIdx != 0 )
        {
            if (atlas != null && !string.IsNullOrEmpty(buildingSpriteName))
            {
                sBuilding.atlas = atlas;
                sBuilding.spriteName = buildingSpriteName;
                sBuildingChild.atlas = atlas;
                sBuildingChild.spriteName = buildingSpriteName;

                MBWidgetUtil.SetDimensionSizeSnap(sBuilding.gameObject);
                MBWidgetUtil.SetDimensionSizeSnap(sBuildingChild.gameObject);

                // Boards 1-7 and 17-23 are drawn unmirrored and 9-15 and 25-31 mirrored. Boards
                // outside these ranges keep the flip they already had.
                if (boardIdx >= 1 && boardIdx <= 7)
                {
                    sBuilding.flip = UIBasicSprite.Flip.Nothing;
                    sBuildingChild.flip = UIBasicSprite.Flip.Nothing;
                }
                else if (boardIdx >= 9 && boardIdx <= 15)
                {
                    sBuilding.flip = UIBasicSprite.Flip.Horizontally;
                    sBuildingChild.flip = UIBasicSprite.Flip.Horizontally;
                }
                else if (boardIdx >= 17 && boardIdx <= 23)
                {
                    sBuilding.flip = UIBasicSprite.Flip.Nothing;
                    sBuildingChild.flip = UIBasicSprite.Flip.Nothing;
                }
                else if (boardIdx >= 25 && boardIdx <= 31)
                {
                    sBuilding.flip = UIBasicSprite.Flip.Horizontally;
                    sBuildingChild.flip = UIBasicSprite.Flip.Horizontally;
                }
            }

            string tileName = string.Format("Board_{0}/Tile", boardIdx);
            Transform tileTr = boardRoot.Find(tileName);

            // Moves to the board's world position, then adds the offset in local space.
            buildAnimObj.transform.position = tileTr.parent.position;

            Vector3 pos = buildAnimObj.transform.localPosition;
            buildAnimObj.transform.localPosition = pos + buildingPosD;
            // Colour images are scaled by 1.2 on x and y. Both cases set z to 1.
            if (infoCard != null && infoCard.GetCard() != null && infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
            {
                buildAnimObj.transform.localScale = new Vector3(buildAnimObj.transform.localScale.x, buildAnimObj.transform.localScale.y, 1f);
            }
            else
            {
                buildAnimObj.transform.localScale = new Vector3(buildAnimObj.transform.localScale.x * 1.2f, buildAnimObj.transform.localScale.y * 1.2f, 1f);
            }

            buildAnimObj.SetActive(true);

            // The building sprites draw 10 depth units above the tile, and the tile is tinted
            // white to undo the NONE state's grey.
            int tileDepth = tileTr.GetComponent<UISprite>().depth;

            sBuilding.depth = tileDepth + 10;
            sBuildingChild.depth = tileDepth + 10;

            MBWidgetUtil.SetColor(tileTr.gameObject, Color.white);

            // The Name sprite is "a" followed by the land's name index. Its starting position
            // depends on which side of the board the tile is on.
            Transform nameObj = tileTr.parent.Find("Name");
            if (nameObj != null)
            {
                UISprite nameSprite = nameObj.GetComponent<UISprite>();
                if (null != nameSprite)
                {
                    nameSprite.spriteName = "a" + md.n_nameIndex;
                    nameObj.gameObject.SetActive(true);
                }

                if (boardIdx >= 1 && boardIdx <= 7)
                {
                    nameObj.localPosition = new Vector3(-11f, 11f);
                }
                else if (boardIdx >= 9 && boardIdx <= 15)
                {
                    nameObj.localPosition = new Vector3(8, 10f);
                }
                else if (boardIdx >= 17 && boardIdx <= 23)
                {
                    nameObj.localPosition = new Vector3(-11f, 11f);
                }
                else if (boardIdx >= 25 && boardIdx <= 31)
                {
                    nameObj.localPosition = new Vector3(8, 10f);
                }

            }

            animator.Play(isFast ? "Popup_OpenPackBuilding3_BD01_fast" : "Popup_OpenPackBuilding3_Building", 0, 0f);

            // 이름 처리.
            if (nameObj != null)
            {
                // After 70% of the clip's length, the name moves to its final spot. For example, a
                // clip of 1.0 s moves it at 0.7 s, and a clip that can't be timed gives 0, so it
                // moves at once.
                float t = MBUtil.GetPlayTimeInAnimator(animator, isFast ? "Popup_OpenPackBuilding3_BD01_fast" : "Popup_OpenPackBuilding3_BD01", 0f);
                MBGlobal.Instance().DelayFunc((t * 0.7f), () =>
                {
                    if (boardIdx >= 1 && boardIdx <= 7)
                    {
                        nameObj.localPosition = new Vector3(-35f, 0f);
                    }
                    else if (boardIdx >= 9 && boardIdx <= 15)
                    {
                        nameObj.localPosition = new Vector3(40f, -5f);
                    }
                    else if (boardIdx >= 17 && boardIdx <= 23)
                    {
                        nameObj.localPosition = new Vector3(-35f, 0f);
                    }
                    else if (boardIdx >= 25 && boardIdx <= 31)
                    {
                        nameObj.localPosition = new Vector3(40f, -5f);
                    }
                });
            }
        }
        else
        {
            buildAnimObj.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the shop buttons and the Done button after the given delay.
    /// </summary>
    IEnumerator VisibleShopButton(float delay)
    {
        yield return new WaitForSeconds(delay);
        shopInfomation.VisibleButtons(true);
        m_btnDone.gameObject.SetActive(true);
    }

    /// <summary>
    /// Hides the pack animator, then shrinks Root by 0.05 per frame while its x scale is above 1.
    /// For example, 1.3 takes 6 frames. It then sets the scale to exactly SCALE and, after 0.1 s,
    /// moves to ALL.
    /// </summary>
    IEnumerator AnimateAll()
    {
        m_listAnimators[(int)ANIMATOR_TYPE.READY_PACK].SetActive(false);
        while (m_root.transform.localScale.x > 1f)
        {
            yield return null;
            Vector3 scale = m_root.transform.localScale;
            scale.x -= 0.05f;
            scale.y -= 0.05f;
            m_root.transform.localScale = scale;
        }

        m_root.transform.localScale = Vector3.one * SCALE;

        yield return new WaitForSeconds(0.1f);

        SetState(ANIMATION_STATE.ALL);
    }

    // Called mouse click event.
    public void OnClickedCard(GameObject card)
    {
        // Reached only through the per-card click lambda, which checks for DONE. It opens the info
        // popup for the clicked frame and hides the effect camera, which the popup's CloseCallback
        // shows again.
        if (card == null)
        {
            return;
        }

        MBPackOpenCardFrame buildingCard = card.GetComponent<MBPackOpenCardFrame>();
        if (buildingCard != null)
        {
            m_effCamer.gameObject.SetActive(false);
            m_infoPopup.OpenOnResultScene(buildingCard);
            
            // The upgrade effect is shown only for the card the tooltip points at, and only once:
            // the flag is cleared and the tooltip destroyed after that click.
            if (m_bLandMakeTipView == true && card.name == m_nClickedCardName)
            {
                m_infoPopup.SetUpgradeEffectView(true);
                m_bLandMakeTipView = false;

                if (m_objToolTip != null)
                {
                    Destroy(m_objToolTip);
                }
            }
            else
            {
                m_infoPopup.SetUpgradeEffectView(false);
            }
        }

        MBGlobal.Instance().m_MainFrame.BuffAlert = false;
    }

    /// <summary>
    /// Stops this popup's coroutines before the base teardown. Coroutines started on the main frame
    /// keep running.
    /// </summary>
    protected override void OnDestroy()
    {
        this.StopAllCoroutines();
        base.OnDestroy();

        // Restores the competition scene's back button that OnEnable hid.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
        {
            MBTopInfomation.Instance.SetBackButton(true);
        }
    }

    /// <summary>
    /// Builds "a" followed by the index, the same pattern SetMiniBuiding uses for name sprites.
    /// </summary>
    private string GetNationSpriteNameOnTile(int boardIDX)
    {
        return string.Format("a{0}", boardIDX);
    }
}
