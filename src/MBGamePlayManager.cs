/*
 * Holds the play state of one game round: turn counters, dice values, roulette and slot card data,
 * mission, tutorial and reconnect flags, and references to the scene's UI objects, most of them
 * public fields that other code sets directly. The constructor puts a new instance into a known
 * starting state before anything else runs, with an empty action list, two zeroed dice, empty
 * hand-deck lists and game state NULL. The methods here read and reset that shared state:
 * finishing the current action clears the acting flag, and the action controller is made the first
 * time it is asked for. Order selection switches its scene objects on before starting. The load
 * check polls per-seat flags held by MBChessManManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public partial class MBGamePlayManager
{
    /// <summary>
    /// Any nonzero value makes IsDiceControllTutorial report true; it starts at 0, which reads as
    /// inactive.
    /// </summary>
    private int m_nTutoActive;

    // 현재 행동 처리.
    public MB_ACTION_STATE m_eActionState;

    /// <summary>
    /// The build-skill numbers all start at 0 and are public, so other code sets them directly.
    /// </summary>
    public int m_nBuildSkillLevel = 0;
    public int m_nBuildSkillIdx = 0;
    public int m_nBuildSkillTurn = 0;
    public int m_nBuildSkillValue = 0;

    /// <summary>
    /// Created with the object, so it starts empty rather than null.
    /// </summary>
    public List<MBLand> m_listFestivalLandBuf = new List<MBLand>();

    /// <summary>
    /// Starts as BDSKILL_NULL; because the field is private, outside code reads it through
    /// GetCurrnetBuildSkill.
    /// </summary>
    private GAME_SKILL_BUILDING_CARD m_emCurrentValidSkill = GAME_SKILL_BUILDING_CARD.BDSKILL_NULL;

    private List<int> nEventLandIdxList = new List<int>();

    private int m_nDiceSkillIndexBuffer = 0;
    /// <summary>
    /// Read-only view of m_nDiceSkillIndexBuffer; with no setter, outside code cannot change the
    /// buffered index through it.
    /// </summary>
    public int DiceSkillIndexBuffer
    {
        get
        {
            return m_nDiceSkillIndexBuffer;
        }
    }

    public GAME_SKILL_BUILDING_CARD GetCurrnetBuildSkill()
    {
        return m_emCurrentValidSkill;
    }

    private bool bReadyOrderselect = false;
    /// <summary>
    /// IsLoadFinishedCheck declares a local with this same name and does not read or write this
    /// field.
    /// </summary>
    private bool bLoadFinished = false;   // 로딩 완료 체크.

    /// <summary>
    /// Starts null and is filled on first use by GetActionControler.
    /// </summary>
    public MBGameActionControler m_orderControl = null;

    private BurstData m_burstData;

    public bool bActionErrorCheck = false;

    private bool bStopSaveFile = false;
    /// <summary>
    /// Unlike bStopSaveFile above, this flag is marked NonSerialized, so it is left out when the
    /// class is serialized.
    /// </summary>
    [NonSerialized]
    private bool bNullSaveFile = false;

    public long m_lStopCheckDelayTime;
    private MB_GAME_ACTION eActionDelayType;

    public bool StopFrame = false;

    private bool bActioning = false;

    public bool bCircleEffectEnd = false;

    /// <summary>
    /// These timers are marked NonSerialized, so they are left out of the serialized state of this
    /// class.
    /// </summary>
    [System.NonSerialized]
    private float fDelayTimer;

    [System.NonSerialized]
    private float fShowAnotherCardDelay;
    // 양 옆 손 덱 카드 펼쳐지는 딜레이

    [System.NonSerialized]
    public bool m_bOtherRoulette = false;   // other 전용 룰렛 플래그

    [System.NonSerialized]
    public bool bBuildEffectAni = false;    // 건물 생성 연출

    [System.NonSerialized]
    private float fPopupDelayTimer = 0f;

    [NonSerialized]
    private bool bPopupDelay = false;

    private float m_bPopupDelay = 2f;

    private bool m_bExpEffectSkip = true;

    [NonSerialized]
    private bool bRouletteSkip = false;     // 룰렛 스킵설정.( 메이드 로드 되면 스킵 )

    [NonSerialized]
    private bool m_bPopUpMyBuilding = false; // 내 건물 생성 팝업 열린 후 체크

    [NonSerialized]
    private bool m_bCompleteRoulette = false; // 룰렛 돌린 후 체크

    public bool bGameModeOpen = false;
    public bool bGameModeDelay = false;

    public GameObject m_objConFrostbite;
    public FMEventLandCon m_ScriptConLand;

    public MBCardUI m_objCardUi;
    public MBSimpleResultCard m_objSlotResultCard = null;

    public FMCardView m_objCardView = null;

    public GameObject m_objCardDeck;
    private MBCardRoulette m_currentCardRoulette;
    /// <summary>
    /// Fixed at five entries, each null until assigned, so only indexes 0 to 4 are valid.
    /// </summary>
    private MBCardRoulette[] m_CardRouletteList = new MBCardRoulette[5];
    private MBUIRenderTexture m_renderTexture;
    private GameObject m_objCardClockUI;

    public MBDeckRouletteCard m_SelectRouletteCard;
    private List<MBDeckRouletteCard> m_listHandDeckCard;
    private List<MBInfoCard> m_listHandDeckInfo;

    private bool m_bCoupleType = false;

    private bool m_bClientCoupleType = false;

    private FM_Join_State m_serverJoinState;

    private bool m_bMissionPlaying = false;     // 내 미션 중인지 체크.

    public bool m_bDuplecate = false;

    public ReconnectStruct m_reconnectStruct;

    private bool m_bIngameSceneLoading;

    private bool m_bReconnectMission;

    [NonSerialized]
    public bool m_nFestivalLand = false;
    public GameObject m_objOtherBuildPop;
    public GameObject m_objRouletteBuildPop;

    private readonly float CARD_GAP = 5.88f;
    private readonly float SELECT_CARD_FLIP = 0.5f;

    /// <summary>
    /// Not readonly, unlike the card timing values around it, so it can be reassigned after
    /// construction.
    /// </summary>
    private float SELECT_CARD_SHOW_MOVE = 0.5f;
    private readonly float HIDE_DELAY = 2.5f;

    private readonly float SELECT_CARD_SHOW_DELAY = 0.2f;

    private float m_fOldValue = 0.0f;
    public MBInfoCard otherCard;

    public Dictionary<string, List<MBSimpleRouletteData>> dicRouletteCard;

    public List<MBInfoCard> listRouletteResultCard;

    public List<MissionBuildInfo> m_listMissionBuilding;


    //슬롯 결과 관련///////////////
    public int m_nCardLand = 0;
    /// <summary>
    /// These slot result fields have no initializers, so the lists and the flag array stay null
    /// until something assigns them.
    /// </summary>
    public List<int> listSelectCardIdx;
    public bool[] bIsSelectResultCard;
    private int nSlotCnt = 0;
    private int nLapAdd = 0;
    public List<MBInfoCard> m_listInfoCard;
    public byte m_drawingCardID;
    /////////////////////////////
    public GameObject m_objResultPopup;

    [NonSerialized]
    private bool m_bClickedGoldKey = false;   // 골든키 연두부 상점에서 클릭

    [NonSerialized]
    private bool m_bClickGoldKeyPossible = false;   // 한턴 동안 골든키 클릭 한 뒤 3초 지났는지

    [NonSerialized]
    public Coroutine CoGoldKeyUpdate;

    public bool IsSuspendGameStart = false;

    [NonSerialized]
    public bool m_bRematch = false;

    private FMResultRank m_rankResultData = null;

    private FMResultFriendly m_friendLyResultData = null;

    [NonSerialized]
    public FMSlotReelData m_SlotReelDataInfo = null; // 슬롯 자르르륵 ㄱㄱ

    public int m_nSpeedCurCnt = 0;

    public int m_nSpeedTotalCnt = 0;

    public List<int> m_listSelectOrderCard = null;

    private bool m_ReceiveOrderInfo = false;

    //First3에서 획득한 드래곤볼.(Order, Straight 미션 체크를 위함)
    private List<int> m_listDragonBall = null;

    public bool bMissionSalay = false;

    ///점령전 - 합계미션 부터 추가된 내용
    public List<FMComboMission> m_listComboMission = null;

    public int m_nMainSKillIdx = 0;
    private bool m_bTravelMoneyEffect = false;


    private bool m_bFriendMatchRankOnOff;
    public List<FMLanditemActiveInfo> m_listLanditemActiveInfo;


    public bool m_bLinkAction = false;     // true면 링크 돌리는 중.
    private bool bSetReconnect = false;
    public List<int> m_listDeleteLink;
    public int nReamtchCnt = 0;

    private bool bTaxEffectView = false;

    private bool m_bSendCheat = false;

    // 치트 사용 여부.(사용시 gs에 통계 요청이 들어가지 않는다)
    private bool m_bCheatOn = false;

    ///////////////////////////튜토리얼//////////////////////////

    private bool m_bFirstItemUseAir = false;
    private bool m_bFirstSelectDice = false;
    private bool bSPMissionPrison = false;

    [System.NonSerialized]
    public bool m_bTravelSelect;

    private bool bStartPosSoundOff = false;

    // 채팅을 저장할 리스트.
    public List<string> m_listChat;

    public int m_nNetworkPlayerNumber = 1;

    public bool m_bTutorialGame = true;

    public int m_nTutoIdx = -1;

    private MBIngameTutorialInfo m_tutoInfo = new MBIngameTutorialInfo();

    public int currentTutoIdx = -1;

    [NonSerialized]
    public GameObject m_objEventTutorial;

    ///////////////////////////////커플///////////////////////////
    ///////////////////////////////////////////////////////////

    public bool m_bTest = false;

    private bool m_bConAniPlaying = false; //건물 연출 체크용

    private bool m_bPrisonAniPlaying = false; //죄수이동 연출 체크용

    private bool m_bMissionCon = false; //미션 연출 체크용

    public bool bRewardCardReceive = false;

    [NonSerialized]
    public bool m_bBankPopupSkip = false;

    [NonSerialized]
    public bool m_bTravelPopupSkip = false;

    //봉인관련 처리 - 사용프리패스 선택이 만약 다이스전이라면 마지막 이동지점의 랜드를 오픈시켜주지 못해서 연출완료시 체크하기위하여 제작.
    private bool m_bForceDiceUi = false;

    //크리티컬 페이크레이스에서 프리패스가 작동 하지 않도록 대처함.
    private bool m_bDirectConAni = false;

    public Dictionary<string, List<MBSlotReelData>> m_dicSlotData = null;

    public List<MBInfoCard> listResultCard;

    private bool m_bSkipBuyLand = false;
    private bool m_bOtherMakeBuilding = false;
    private bool m_bLinkBuyLand = false;

    // 패스관련(통행료 면제 아이템)
    public MBChessMan m_freePassChessman;

    double m_dSlotByLandBuyMoney;    // 슬롯 효과로 인한 구매 금액 변경

    public MissionKeyStruct[] m_missionkeyStructArr = null;

    public List<int> m_listMissionKey = null;

    public SuperKeyStruct[] m_superkeyStructArr = null;

    public SPMissionKey[] m_SPMissionArr;

    bool bRouleteStart = false;

    ///////////////////////////////////////////////////////////

    public int m_nMaxTurn;

    private bool m_bMissionClick = false;
    public bool m_isDelayPopUp = false;
    public int m_nUseRoulette = 0;

    public bool m_emoTiconView;

    public bool m_bGameStartAuto = false;

    private bool m_bGamePlayReady = false;

    private MB_CHESSMAN m_eChessManCurrent;
    private MB_CHESSMAN m_eLandChessManCurrent;
    /// <summary>
    /// Initialised from MBConst.CHESSMAN_NUMBER here, and set again to the same constant in the
    /// constructor.
    /// </summary>
    public int n_ChessManNumber = MBConst.CHESSMAN_NUMBER;
    public int m_heartCnt = 0; //하트(보너스 주사위 10/20/30)
    /// <summary>
    /// Holds two dice values; the constructor allocates the array and zeroes both entries.
    /// </summary>
    public int[] n_Dice;

    public int m_nSlotOrder = -1;
    public int m_nSlotLandId = -1;
    public MB_ROULETTE_TYPE m_eRouletteType = MB_ROULETTE_TYPE.SIMPLE;
    private MB_CHESSMAN m_conMissionOrder = MB_CHESSMAN.NULL;

    private bool m_bOrderSelectFinished = true;
    public float f_StateTimer = 0.0f;   // 현재 진행중인 상태에 대한 타이머
    public float f_PlayTime = 0.0f;   // 진행 중인 시간 ( 방 플레이 시간 )
    public double d_PriceRiseMultipleValue;   // 땅 값 상승 정도.
    public MBGameUIDice obj_Dice;
    private MBCameraGame obj_CameraGame;

    public int n_ShowOpenLandNumber = 0; // 한 번에 몇개의 산업단지를 보여줄 것인지?

    public UILabel labelRemainTime;

    private MBDice m_CurrentDice3D;

    public List<MBLand> l_LandOpened;
    public MBGameDiceButton obj_GameDiceButton;
    public FMGameDiceFever obj_GameDiceFever;
    /// <summary>
    /// Both turn counters start at MBConst.GAME_PLAY_TURN_MAX, not at zero.
    /// </summary>
    public int m_nStartTurn = MBConst.GAME_PLAY_TURN_MAX;
    public bool m_bFirstTurn = false;
    public int m_nCurTurn = MBConst.GAME_PLAY_TURN_MAX;

    #region NETWORKING_SYSTEM
    public int n_RoomInfoMyIdx = 0;
    public MBActionList m_ActionListNetwork;
    /// <summary>
    /// ActionFinish calls ActionFinished on this only when it is not null.
    /// </summary>
    public MBAction m_CurAction;
    #endregion NETWORKING_SYSTEM

    public long m_lWaitPacketTime = -100L;

    public Vector3 vTestPos = Vector3.zero;

    public GameObject m_objPlaneStop;
    public GameObject m_objPlaneFly;
    public Animation m_AniPlaneFly;

    public MB_CHESSMAN m_eMonopolyUser;      // 땅값 독점체제.
    public MBProfileImg m_objProfileImg;    // 인게임 프로필 이미지

    public MBGameOrderSelect m_objGameOrderSelect;

    // 튜토리얼관련///////
    public MBIngameTutorialManager m_objTutorialManager;
    ////////////////////// 

    public MBBondCard m_objBondCardUi;

    public MB_TYPE_CHANNEL m_eTypeChannel = MB_TYPE_CHANNEL.NONE;

    MB_TYPE_PLAY m_eTypePlay = MB_TYPE_PLAY.TYPE_NULL;

    public bool m_blnGameStarted = false;

    private bool m_bCreateBuilding = false;

    public MBMecanimTest m_MecanimTest; // Mecanim Mode : Character making for test

    public MBClockUI m_currentClockUI = null;

    private MB_GAME_STATE m_eGameState = MB_GAME_STATE.NULL;

    public GameObject m_objGoldKeyIdle = null;

    public float m_fStartBuildTime = 0.0f;

    public int m_nAutoChangeCount = 0;

    public bool m_bBankruptExit = false;

    private bool m_bRefreshUserInfoOff = false;

    public bool bTest = false;

    public bool bHaveSlot;

    public int m_bdcard_buff = 0;
    public int m_land_buff = 0;

    private bool m_bMissionDirectLogin;

    public string str_UserName = string.Empty;
    private bool m_bDisableBank = false;

    /////////황금키 갯수 관련////////
    public MB_CURGOLDKEY_TYPE m_curGoldKey;
    /////////////////////////////////


    public List<MissionLandInfo> m_listMissionInfoData;
    public MBInGameMission m_MissionClass = null;

    public FMSpecialMission m_SPMissionClass = null;
    public FMCompetitionMission m_competitionMissionClass = null;

    public bool m_bLastPang;

    public bool m_bMissionInit = true;
    public bool m_bMissionChangeMode = false;

    public bool bTransferActionFinished = false;


    /// <summary>
    /// Both int-to-int maps are created empty together with the object.
    /// </summary>
    Dictionary<int, int> m_dicOpenChannel = new Dictionary<int, int>();

    Dictionary<int, int> m_dicOpenChannel_Speed = new Dictionary<int, int>();


    private int m_nOpenChannelLv = 0;
    public bool m_bGradeUp;
    public bool m_bRoomServerClose;
    public bool m_bRoomBan;
    /// <summary>
    /// This attribute applies to m_angelData below; the blank line between them does not end its
    /// reach.
    /// </summary>
    [System.NonSerialized]

    public MBGamePlayManager.Angeldata m_angelData;

    private int n_LoadSceneDummy = 0;
    public int n_RoundSubkey = 0;
    public string c_RoundUid = null;
    public int n_NetworkRoomIdx = 0;

    public bool m_bPrivateRoom = false;

    public bool m_bBuildingParts = false;

    /// <summary>
    /// Static, so one value is shared by every MBGamePlayManager; it starts null.
    /// </summary>
    private static MBGamePlayManager _instance = null;

    public Scene013Game m_SceneGame = null;

    public MBGameObjectPool m_poolRouletteCard = null;

    public int n_LoadCount = 0;

    [NonSerialized]
    public bool m_nbTravel = false; // 여행지로 이동.
    /// <summary>
    /// This attribute applies to m_nRankArrow below, not to m_nbTravel, which carries its own
    /// attribute.
    /// </summary>
    [System.NonSerialized]

    public bool m_nRankArrow = false;

    private int m_nInfiGameMoneyJo = 10;

    public bool bPracticeTutorial = false;



    public MBInGameTutoData TutoData;
    public int nCardSelectNum = 0;
    public double m_dTutoRoulleteCost = 0;

    private int m_nResultSlotType = -1;
    private double m_nTotalBuildingPrice = 0.0f;

    /// <summary>
    /// Creates the action list and hand-deck lists here, so code that adds to them later does not
    /// meet null. n_Dice gets exactly two entries set to 0. Slot order and slot land id go back to
    /// -1, and both speed counts go to 0. ChangeGameState is called with NULL and NONE so the game
    /// state starts from its empty value.
    /// </summary>
    public MBGamePlayManager()
    {
        m_ActionListNetwork = new MBActionList();
        n_ChessManNumber = MBConst.CHESSMAN_NUMBER;
        e_ChessManCurrent = MB_CHESSMAN.NULL;

        n_Dice = new int[2];
        n_Dice[0] = 0;
        n_Dice[1] = 0;

        ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);

        m_listHandDeckCard = new List<MBDeckRouletteCard>();
        m_listHandDeckInfo = new List<MBInfoCard>();

        IsGamePlayReady = false;
        m_nSlotOrder = -1;
        m_nSpeedCurCnt = 0;
        m_nSpeedTotalCnt = 0;
        m_nSlotLandId = -1;
        m_bDuplecate = false;
        IsFirstAirPlan = false;
        IsFirstSelectDice = false;

        // m_listMissionBuilding has no field initializer, so on a fresh object it is null and a
        // new list is made. If it already holds a list, that list is cleared instead, so either
        // way it ends up empty.
        if (m_listMissionBuilding == null)
        {
            m_listMissionBuilding = new List<MissionBuildInfo>();
        }
        else
        {
            m_listMissionBuilding.Clear();
        }
    }

    /// <summary>
    /// Example: m_nTutoActive of 0 gives false, while 1 or -1 both give true.
    /// </summary>
    public bool IsDiceControllTutorial()
    {
        return m_nTutoActive != 0;
    }

    public void SetActionState(MB_ACTION_STATE _eActionState)
    {
        m_eActionState = _eActionState;
    }

    public MB_ACTION_STATE GetActionState()
    {
        return m_eActionState;
    }

    /// <summary>
    /// Tells the current action that it finished, passing stopAction and an empty string, then
    /// clears bActioning. The flag is cleared even when m_CurAction is null, so calling this with
    /// no action running still leaves the manager marked as not acting. With the default argument,
    /// NONE is passed on.
    /// </summary>
    public void ActionFinish(MB_GAME_ACTION stopAction = MB_GAME_ACTION.NONE)
    {
        if (m_CurAction != null)
        {
            m_CurAction.ActionFinished(stopAction, string.Empty);
        }

        bActioning = false;
    }

    private MBGamePlayManager.SlotData m_slotDataArr;

    private bool bNextTuto = false;

    private double dTotalMoney = 0.0f;

    private void Hide3DDice()
    {
        // With no 3D dice held, this returns at once, so it can be called before any dice has been
        // assigned.
        if (m_CurrentDice3D == null)
        {
            return;
        }

        m_CurrentDice3D.HideDice();
    }

    /// <summary>
    /// 씬 상태에 맞는 BGM을 재생한다
    /// </summary>
    private void onFadeInFinished()
    {
        // In competition mode no BGM call is made here; otherwise the normal in-game track is
        // requested with true as the second argument.
        if (MBGlobal.Instance().IsCompetition == false)
        {
            MBSoundManager.Instance().PlayBGM_N("BGM_ingame_normal", true);
        }
    }

    private Action DelayAction;


    /// <summary>
    /// Builds the controller on the first call and returns that same object afterwards. Because
    /// m_orderControl is public, setting it to null makes the next call build a new one.
    /// </summary>
    public MBGameActionControler GetActionControler()
    {
        if (m_orderControl == null)
        {
            m_orderControl = new MBGameActionControler();
        }

        return m_orderControl;
    }

    public bool bAction = false;

    /// <summary>
    /// Reaches the order-select object through Instance() rather than through this object, and
    /// switches the objects on before asking it to start.
    /// </summary>
    void PlayOrderSelect()
    {
        // The null check covers SetActive; the PlayOrderSelect call at the end is checked the
        // same way, so nothing is called on m_objGameOrderSelect while it is unassigned.
        if (MBGamePlayManager.Instance().m_objGameOrderSelect != null)
        {
            MBGamePlayManager.Instance().m_objGameOrderSelect.gameObject.SetActive(true);
        }

        // The chess-man root is activated only when both the scene and its object are set, so a
        // missing scene skips this step without stopping the order select.
        if (m_SceneGame != null && m_SceneGame.m_objGameChessMan != null)
        {
            m_SceneGame.m_objGameChessMan.SetActive(true);
        }

        // Called last, after both objects have been switched on.
        if (MBGamePlayManager.Instance().m_objGameOrderSelect != null)
        {
            MBGamePlayManager.Instance().m_objGameOrderSelect.PlayOrderSelect();
        }
    }

    /// <summary>
    /// Returns true when every seat that is neither AI nor auto-play has finished loading. The loop
    /// stops at the first such seat whose flag in listLoadFinished is false. listLoadFinished is
    /// read with the same index n as l_ChessManRoomInfo, so it must be at least as long. An empty
    /// room list gives true. Example: seats AI, loaded human and unloaded human give false at n =
    /// 2.
    /// </summary>
    bool IsLoadFinishedCheck()
    {
        // This local hides the field of the same name, so the check leaves that field unchanged.
        bool bLoadFinished = true;

        for (int n = 0; n < MBChessManManager.Instance().l_ChessManRoomInfo.Count; n++)
        {
            MBChessManRoomInfo obj = MBChessManManager.Instance().l_ChessManRoomInfo[n];

            if (obj.bAI == true)
            {
                continue;
            }

            if (obj.bAutoPlay == true)
            {
                continue;
            }

            if (MBChessManManager.Instance().listLoadFinished[n] == false)
            {
                bLoadFinished = false;
                break;
            }
        }

        return bLoadFinished;
    }
}
