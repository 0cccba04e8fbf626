/*
 * Drives one player's in-game info panel: money, name, rank, character card or profile photo, turn
 * gauge, skill and mission icons, chat-block and rematch controls. InitUserInfo binds a chess man
 * and, unless a regame is starting, runs Enable. Enable finds child objects by path and caches
 * them in fields that almost every later setter dereferences, so InitUserInfo must come before the
 * setters. After that, Update polls the bound chess man every frame for money and bankruptcy, and
 * it advances the turn gauge until TimeOver fires. Balloons, the random item, the gold popup and
 * the couple rule popup are spawned from prefabs and placed by the chess man's user-info order,
 * which picks a screen corner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class MBGameUserInfo : MonoBehaviour
{
	/// <summary>
	/// Static, so every panel instance shares this one value; it starts at MB_CHESSMAN.NULL.
	/// </summary>
	public static MB_CHESSMAN s_curShowUserInfoPopupOrder = MB_CHESSMAN.NULL;

    /// <summary>
    /// Backing field for IsClickedSkill. ShowUserinfo sets it so a second click cannot send a
    /// second lucky-select or skill-select echo, and only the public setter clears it again.
    /// </summary>
    private bool bClickedSkill;

    /// <summary>
    /// Tax sticker. Enable hides it and SetTaxLabel shows it with the formatted rate.
    /// </summary>
    public GameObject m_objTax = null;
    public UILabel m_labelTax = null;

    /// <summary>
    /// Last-turn marker toggled by SetLastTurn; m_sprLastTurn is re-fetched from its "Img" child in
    /// Enable for other players, and SetChangeUrl changes its depth.
    /// </summary>
    public GameObject m_objLastTurn = null;
    public UISprite m_sprLastTurn = null;

    /// <summary>
    /// The "allin" child: Enable hides it, and Update shows it once the chess man reports
    /// bankruptcy.
    /// </summary>
    private GameObject obj_Bankrupt;
    private UISprite spr_CharBack1;
    private UISprite spr_CharBack2;

    private UISprite spr_bg;

    /// <summary>
    /// The character card chosen in Enable, either the normal card or the rank card, according to
    /// m_bRankGame.
    /// </summary>
    private GameObject obj_characterProfile;

    private GameObject obj_Photo;
    private GameObject obj_MoneyAll;
    private GameObject obj_MoneyPossess;
    private GameObject obj_MoneyAllText;
    private GameObject obj_MoneyPossessText;
    private GameObject obj_Name;
    private GameObject obj_Rank;
    private GameObject obj_RankText;
    private GameObject obj_Current;
    private GameObject obj_Off;
    private UISprite spr_CharGradeBg;
    private GameObject obj_CharGradeText;
    private GameObject obj_CharLvText;
    private UISprite spr_CharNationImg;
    private GameObject skillObj;
    private GameObject obj_turnGauge;

    private GameObject obj_bestRank;
    /// <summary>
    /// The floating money clone made by SetGoldEffect and faded by UpdateAlpha.
    /// </summary>
    private GameObject objGoldEffect;
    /// <summary>
    /// Font size captured by AnimFontBounce before it tweens, and restored by SizeUpEnd when the
    /// bounce ends.
    /// </summary>
    private int m_nDefaultFontSize;
    /// <summary>
    /// Screen corner for corner popups; GetPos yields only the four corner values, never Null or
    /// Max.
    /// </summary>
    public enum BalloonPos
    {
        Null = -1,
        LeftTop,
        LeftBottom,
        RightTop,
        RightBottom,
        Max
    }
    private GameObject obj_Team;
    /// <summary>
    /// Bound in InitUserInfo. Most methods dereference it without a null check, so they must run
    /// after InitUserInfo.
    /// </summary>
    private MBChessMan m_ChessMan;
    /// <summary>
    /// The collider whose click runs BtnRunAction, registered in Enable.
    /// </summary>
    private BoxCollider m_SelectBoxCollider;
    private UISprite m_UISprite;
    private GameObject m_obj_LastSkillBalloon;
    /// <summary>
    /// Dice or bonus balloon captured for tutorial pause/resume; it is only captured while it is
    /// null, so one balloon is held at a time.
    /// </summary>
    private GameObject m_obj_LastDiceBalloon;
    [HideInInspector]
    public MBInfoCharacterData m_usingCharacter;
    [HideInInspector]
    public MBInfoDiceData m_usingDiceData;
    [HideInInspector]
    public Color m_colorUser;
    /// <summary>
    /// Money-change wrappers found and renamed in Enable; GetMoneyWrapperUI hands them out.
    /// </summary>
    private GameObject m_obj_MoneyUp;
    private GameObject m_obj_MoneyDown;
    private UISprite turnGaugeSprite;
    private UISprite rankBG;
    private UISprite nameBG;
    private UISprite turnGaugeBGSprite;
    public FM_MoneyPos m_eMoneyPos;

    public bool m_bSetTutoPosition = false;
    public GameObject m_objChatOffParent;
    public GameObject m_objBanMark;

    public GameObject m_objBlockParent;
    public GameObject m_objBlockNormal;
    public GameObject m_objBlockBan;
    public GameObject m_objOffChat;
    
    /// <summary>
    /// Filled in Start from this object's UIWidget when the inspector left it empty.
    /// </summary>
    private UIWidget m_uiWidgetBuff = null;
    /// <summary>
    /// Skill and item indices in arrival order; UpdateSkillIcon maps entry i onto m_skillSprite[i],
    /// so positions in both lists must correspond.
    /// </summary>
    private List<int> m_listSkillIndex = new List<int>();
    /// <summary>
    /// Sprite slots collected from the "skill" child in Enable.
    /// </summary>
    private List<UISprite> m_skillSprite = new List<UISprite>();
    [HideInInspector]
    public List<MBInt> m_listBuffCount = new List<MBInt>();
    /// <summary>
    /// Gates the gauge countdown in Update; SetTurnGaugeStart sets and clears it.
    /// </summary>
    private bool bTurnGaugeStart;

    /// <summary>
    /// Special and normal mission counts. SetActiveMissionIcon clamps both at zero and
    /// SortMissionIcon draws icons from them.
    /// </summary>
    private int m_nSPMissionCnt;
    private int m_nNorMalMissionCnt;

    /// <summary>
    /// Children of "mission_icon" in child order; SortMissionIcon fills them front to back.
    /// </summary>
    private List<GameObject> m_listMissionIcon = new List<GameObject>();

    private GameObject m_goFirstTurn = null;
    private UISprite m_objfirstImg = null;

    /// <summary>
    /// Img means the character card is shown and Pic means the profile photo is shown. Pic is value
    /// 0, which is what InitUserInfo and UpdateColor compare against.
    /// </summary>
    private FM_PicChangeType m_eImgType = FM_PicChangeType.Img;


	/// <summary>
	/// SetDatainit stores the first chess man on the local player's team that is not the local
	/// player.
	/// </summary>
	public MB_CHESSMAN sameTeamOrder = MB_CHESSMAN.NULL;

    /// <summary>
    /// This object's BoxCollider, disabled in Enable for other players' panels.
    /// </summary>
    private BoxCollider m_mainBox = null;
    private GameObject m_objProfileParent = null;

    private UITexture m_texSmallProfileImg = null;
    private UISprite m_sprSmallFrame = null;
    private UISprite m_sprSmallBg = null;
    private GameObject m_objSmallProfile = null;

    private GameObject m_objBigProfile = null;
    private UISprite m_sprBigFrame = null;
    private UISprite m_sprBigBg = null;
    private UITexture m_texBigProfileImg = null;

    private GameObject m_objParentCharInfo = null;
    private GameObject m_objUserInfoTouch = null;
    private UISprite m_objSprProBtn = null;
    private UILabel m_objLabProBtn = null;

    private UILabel m_labelSpMissionCnt = null;

    /// <summary>
    /// Child path prefix of the active character card. Enable sets it before building the Bg,
    /// Frame, Img, GradeText, Lv and Flag lookups from it.
    /// </summary>
    string frameName = "N_CardCharacter_Small";

    private GameObject objRandomItem = null;
    private FMRandomSkill skillScript = null;

    private UITexture m_texProfileImg = null;
    private ImageDownloader m_imgDownloader = null;
    /// <summary>
    /// Chosen photo size; its default is Small, the first enum member.
    /// </summary>
    private FM_PicSize m_eImgSize;

    public bool[] m_bSmallImgDownload = new bool[4];
    public bool[] m_bBigImgDownload = new bool[4];
    public bool[] m_bDownLoadFinish;
    // 스킬 타겟 표시용!
    [Header ("[스킬 타겟 표기용!]")]
    public GameObject m_objSkillTargetParent;
    public GameObject m_objSkillTargetDefault;
    public GameObject m_objSkillTargetSelect;
    public GameObject m_objSkillTargetChange;
    public GameObject m_objSkillTargetNone;

    // 유저 정보창 동맹국가
    [Header("[유저 정보창 동맹국가]")]
    public GameObject m_objAllyParent;
    public List<UISprite> m_listAllyNation = new List<UISprite>();

    // 챌린지 모드 정보창 적용 변수
    [Header("[챌린지모드 정보창]")]
    public GameObject	objUserinfoParentCom = null;
    public GameObject	objUserinfoParentOri = null;
    public UISprite		m_spriteCpoint = null;
    public UILabel		m_labelGoldAll = null;
    public UILabel		m_labelName = null;
    public UISprite		m_spriteGoldme = null;
    public UILabel		m_labelMoey = null;
    public UILabel		m_labelRankText = null;	
    public UILabel		m_labelRankInfoText = null;

    // Debug
    [Header("Debug")]
    public GameObject   DebugSkillValueParent = null;
    private GameObject  m_debugValueObj = null;
    private DebugSkillValue[]  m_stDebugCharSkillValues = null;
    private DebugSkillValue[]  m_stDebugDiceSkillValues = null;
    public DebugSkillValue[]  DebugCharSkillValues { set { m_stDebugCharSkillValues = value; } }
    public DebugSkillValue[]  DebugDiceSkillValues { set { m_stDebugDiceSkillValues = value; } }

    // 리매치
    public GameObject m_objReMatch;
    public UILabel m_labelReMatchRemainTime;
    /// <summary>
    /// Handle to the running countdown so SetRematchBtn can stop it.
    /// </summary>
    private Coroutine m_coReMatchTimer;
    /// <summary>
    /// Loop condition of CoReMatchTimerUpdate; clearing it ends the loop at its next check.
    /// </summary>
    private bool bRematchStartTimer;
    /// <summary>
    /// True only for another player's panel in competition or rank matching. It selects the rank
    /// card, hides grade and level, and turns a click on a remote panel into a timed friend button.
    /// </summary>
    private bool m_bRankGame;

    //리매치 거부 팝업
    public GameObject m_objRematchRefuse;
    public UILabel m_labelRematchRefuse;

    public UILabel m_labelReamtchText;

    //체스맨 하단 이벤트 버튼
    [Header("Event")]
    public Animator ballCntAni = null;
    public UILabel labelBallCnt = null;
	public UITexture m_eventIcon = null;
	public UITexture m_eventEffectIcon = null;

    private Vector3 m_vOriGoldPos = Vector3.zero;

    // 커플 - 게임룰 정보
    public GameObject m_objCpRuleInfoPop = null;

    public FM_SkillState eSkillState;
    public UISprite m_sprFriend = null;
    public BoxCollider m_boxFriend = null;

    /// <summary>
    /// Does nothing when no skill balloon is stored.
    /// </summary>
    public void PauseLastSkillBalloon()
    {
        if (m_obj_LastSkillBalloon == null)
        {
            return;
        }
        MBWidgetUtil.PauseAnimation(m_obj_LastSkillBalloon);
    }
    public void ResumeLastSkillBalloon()
    {
        if (m_obj_LastSkillBalloon == null)
        {
            return;
        }
        MBWidgetUtil.ResumeAnimation(m_obj_LastSkillBalloon);
    }
    public void PauseDiceSkillBalloon()
    {
        if (m_obj_LastDiceBalloon == null)
        {
            return;
        }
        MBWidgetUtil.PauseAnimation(m_obj_LastDiceBalloon);
    }
    /// <summary>
    /// After resuming it forgets the balloon, so the tutorial checks in SetUserSkillBalloonText and
    /// ShowCharacterBonusBalloon can capture the next one.
    /// </summary>
    public void ResumeDiceSkillBalloon()
    {
        if (m_obj_LastDiceBalloon == null)
        {
            return;
        }
        MBWidgetUtil.ResumeAnimation(m_obj_LastDiceBalloon);
        m_obj_LastDiceBalloon = null;
    }

    public MBChessMan UserChessMan
    {
        get
        {
            return m_ChessMan;
        }
    }
    public Color GetUIColor()
    {
        return m_colorUser;
    }

    public void SetMoneyEffect(bool bUp, bool bView)
    {
    }
    /// <summary>
    /// Returns null until Enable has found the wrappers.
    /// </summary>
    public GameObject GetMoneyWrapperUI(bool up)
    {
        if(up)
        {
            return m_obj_MoneyUp;
        }
        else
        {
            return m_obj_MoneyDown;
        }
    }
    public void RestartGameHideObj()
    {
        if (m_obj_MoneyUp != null)
            m_obj_MoneyUp.SetActive(false);
        if (m_obj_MoneyDown != null)
            m_obj_MoneyDown.SetActive(false);
    }
    /// <summary>
    /// Any code other than 11 to 14 leaves the text empty while still showing the refuse popup.
    /// </summary>
    public void SetRematchRefuse(int _reson)    //_msgType[41]
    {
        //41리매치 거부 메시지
        //11 : 상대방이 이 게임 플레이어를 숨김
        //12 : 상대방이 망통이라 게임 못함
        //13 : 내가 망통이라 게임 못함
        //14 : 최대 게임플레이 숫자에 걸림

        string result = string.Empty;
        switch (_reson)
        {
            case 11:
                result = MBText.waiting_room_regame_hide;
                break;
            case 12:
                result = MBText.waiting_room_regame_other_money_none;
                break;
            case 13:
                result = MBText.waiting_room_regame_my_money_none;
                break;
            case 14:
                result = MBText.waiting_room_regame_play_max;
                break;
            default:
                break;
        }
        if (m_objRematchRefuse != null)
        {
            m_objRematchRefuse.SetActive(true);
        }
        if (m_labelRematchRefuse != null)
        {
            m_labelRematchRefuse.text = result;
        }
    }
    /// <summary>
    /// Hiding stops the countdown. Showing with bClick false sets the prompt text and starts a
    /// countdown. Showing with bClick true only switches to the request-sent text, so a countdown
    /// already running keeps going.
    /// </summary>
    public void SetRematchBtn(bool _visible, int _nRematchTime = 0, bool bClick = false)
    {
        // 1. 버튼 setactive

        if (m_objReMatch != null)
        {
            m_objReMatch.SetActive(_visible);
        }

        // 2. 타이머 동작

        if (_visible)
        {
            if (!bClick)
            {
                m_labelReamtchText.text = MBText.waiting_room_regame_text;
                StartReMatchSelectTimer(_nRematchTime);
            }
            else
            {
                m_labelReamtchText.text = MBText.waiting_room_regame_request;
            }
        }
        else
        {
            if (m_coReMatchTimer != null)
            {
                StopCoroutine(m_coReMatchTimer);
            }
            bRematchStartTimer = false;
        }
    }
    /// <summary>
    /// Measures elapsed whole seconds from Unix timestamps taken at the start and on each
    /// half-second tick. For example, with 10 s, 3.6 s elapsed truncates to 3 and shows 7. At 0 it
    /// calls SetRematchBtn(false), which clears the loop flag.
    /// </summary>
    private IEnumerator CoReMatchTimerUpdate(int _nRematchTime)
    {
        double dOrisec = MBUtil.ConvertToUnixTimestamp(DateTime.Now);
        int nPassTime = 0;
        int nRemainTime = 0;

        while (bRematchStartTimer)
        {
            yield return new WaitForSeconds(0.5f);

            double dCurrentSec = MBUtil.ConvertToUnixTimestamp(DateTime.Now);
            // Cast truncates, so the displayed remainder drops only after a full second has
            // passed.
            nPassTime = (int)(dCurrentSec - dOrisec);
            nRemainTime = _nRematchTime - nPassTime;
            // Pins the remainder at 0 once time runs out, so a late tick cannot show a negative
            // count.
            if (nPassTime >= _nRematchTime)
            {
                nRemainTime = 0;
            }

            SetRematchRemainTime(nRemainTime);
            if (nRemainTime == 0)
            {
                SetRematchBtn(false, 0,false);
            }
        }
    }
    private void StartReMatchSelectTimer(int _nRematchTime)
    {
        bRematchStartTimer = true;
        m_coReMatchTimer = StartCoroutine(CoReMatchTimerUpdate(_nRematchTime));
    }
    public void SetRematchRemainTime(int _nRemainTime)
    {
        if (m_labelReMatchRemainTime != null)
        {
            // For example, 7 is shown as "7초".
            m_labelReMatchRemainTime.text = string.Format("{0}초", _nRemainTime);
        }
    }
    /// <summary>
    /// Sends selection 1 to the server, then switches the button to its requested text without
    /// stopping the countdown.
    /// </summary>
    public void OnclickedRematch()
    {
        MBNetworkTCP.SendRegameSelect(1);
        SetRematchBtn(true,0,true);
    }

    /// <summary>
    /// The panel starts hidden; something outside this class must activate it.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(false);
    }
    void Start ()
    {
        // SetLastTurn has no null check, so m_objLastTurn must be assigned in the inspector.
        SetLastTurn(false);
        if(null == m_uiWidgetBuff)
        {
            m_uiWidgetBuff = gameObject.GetComponent<UIWidget>();
        }
        SetRematchBtn(false, 0, false);
    }
    public void SetLastTurn(bool bVisible)
    {
        m_objLastTurn.SetActive(bVisible);
    }
    /// <summary>
    /// Wires the "chatOff_new2" block button and shows the icon that matches the current ban state.
    /// Enable calls it for other players' panels.
    /// </summary>
    public void SetBlockBtn()
    {
        Transform checkobj = transform.Find("chatOff_new2");
        if(checkobj != null)
        {
            m_objBlockParent = transform.Find("chatOff_new2").gameObject;
            if (m_objBlockParent != null)
            {
                UIButton blockbtn = m_objBlockParent.GetComponent<UIButton>();
                if (null != blockbtn)
                {
                    // Each call adds another callback to the button.
                    MBNGUIUtil.AddButtonCallback(blockbtn, new EventDelegate.Callback(OnclickedBlockBtn));
                }

                // All three state icons are hidden first; SetBlockPlayer or the no-chessman branch
                // then turns on the one that applies.
                m_objBlockParent.SetActive(true);
                m_objBlockNormal = m_objBlockParent.transform.Find("NormalChat").gameObject;
                m_objBlockBan = m_objBlockParent.transform.Find("BanChat").gameObject;
                m_objOffChat = m_objBlockParent.transform.Find("OffChat").gameObject;
                if (m_objOffChat != null)
                {
                    m_objOffChat.SetActive(false);
                }
                if (m_objBlockNormal != null)
                {
                    m_objBlockNormal.SetActive(false);
                }
                if (m_objBlockBan != null)
                {
                    m_objBlockBan.SetActive(false);
                }

            }
            if (m_ChessMan != null)
            {
                string uid = m_ChessMan.str_uid;
                if (FMChatBanData.Instance.IsBanPlayer(uid))
                {
                    SetBlockPlayer(true);
                }
                else
                {
                    SetBlockPlayer(false);
                }
            }
            else
            {
                if (m_objBlockNormal != null)
                {
                    m_objBlockNormal.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// For a banned player who was also reported, the ban stays and a notice auto-closes after 2.5
    /// s. Otherwise the ban is lifted and the icons are refreshed. An unbanned player gets the
    /// block popup instead.
    /// </summary>
    public void OnclickedBlockBtn()
    {
        if(IsBanPlayer())
        {
            if(FMChatBanData.Instance.IsReportPlayer(m_ChessMan.str_uid))
            {
                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, MBText.ingame_report_unlock, true, 2.5f);
                return;
            }

            if (m_ChessMan != null)
            {
                string uid = m_ChessMan.str_uid;
                FMChatBanData.Instance.RemoveBanList(uid);
            }
            SetBlockPlayer(false);
        }
        else
        {
            MBSoundManager.Instance().PlayOneEffect("touch", false, null, 1.0f);
            MBPopupManager.Instance().AddBlockPopup(m_ChessMan);
        }
    }
    /// <summary>
    /// Returns false when no chess man is bound.
    /// </summary>
    public bool IsBanPlayer()
    {
        bool _isBan = false;
        if (m_ChessMan != null)
        {
            string uid = m_ChessMan.str_uid;
            if (FMChatBanData.Instance.IsBanPlayer(uid))
            {
                _isBan = true;
            }
            else
            {
                _isBan = false;
            }
        }
        return _isBan;
    }
    /// <summary>
    /// Hides all three icons, then shows the ban icon when blocked. When not blocked it shows the
    /// normal or off-chat icon according to the chess man's chatting flag, and with no chess man it
    /// shows the normal icon.
    /// </summary>
    public void SetBlockPlayer(bool _bBlock)
    {
        if (m_objBlockNormal != null)
        {
            m_objBlockNormal.SetActive(false);
        }
        if (m_objBlockBan != null)
        {
            m_objBlockBan.SetActive(false);
        }
        if(m_objOffChat != null)
        {
            m_objOffChat.SetActive(false);
        }
        if (_bBlock)
        {
            if (m_objBlockBan != null)
            {
                m_objBlockBan.SetActive(true);
            }
        }
        else
        {
            if (m_ChessMan != null)
            {
                bool _bChattingOn = MBChessManManager.Instance().GetChattingOn(m_ChessMan.str_uid);
                if (m_objOffChat != null)
                {
                    m_objOffChat.SetActive(!_bChattingOn);
                }

                if (m_objBlockNormal != null)
                {
                    m_objBlockNormal.SetActive(_bChattingOn);
                }
            }
            else
            {
                if (m_objOffChat != null)
                {
                    m_objOffChat.SetActive(false);
                }
                if (m_objBlockNormal != null)
                {
                    m_objBlockNormal.SetActive(true);
                }
            }
        }
    }
    /// <summary>
    /// Leaves the ban icon alone for banned players and shows nothing for the local player's own
    /// panel; otherwise it mirrors the chatting flag as SetBlockPlayer does.
    /// </summary>
    public void RefreshChatOnOff()
    {
        Debug.Log("### 게임유저정보 채팅아이콘 ON,OFF 리프레쉬");
        if (IsBanPlayer())
        {
            Debug.Log("### 밴된 유저");
            return;
        }
        if (m_ChessMan != null)
        {
            if(m_ChessMan.str_uid == MBUserInfo.Instance.strUID)
            {
                Debug.Log("### 나 자신이면 채팅아이콘 안띄움.");
                return;
            }
            bool _bChattingOn = MBChessManManager.Instance().GetChattingOn(m_ChessMan.str_uid);
            Debug.Log("### 채팅ON,OFF 변경: " + _bChattingOn.ToString());

            if (m_objOffChat != null)
            {
                m_objOffChat.SetActive(!_bChattingOn);
            }

            if (m_objBlockNormal != null)
            {
                m_objBlockNormal.SetActive(_bChattingOn);
            }
        }
        else
        {
            Debug.Log("### m_ChessMan == null");
            if (m_objBlockNormal != null)
            {
                m_objBlockNormal.SetActive(true);
            }
            if (m_objOffChat != null)
            {
                m_objOffChat.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Toggles the ban list entry and the ban mark together. Needs m_ChessMan, which it reads
    /// without a check.
    /// </summary>
    public void OnClickedBanChat()
    {
        string uid = m_ChessMan.str_uid;
        if (FMChatBanData.Instance.IsBanPlayer(uid))
        {
            if (m_objBanMark != null)
            {
                m_objBanMark.SetActive(false);
            }
            FMChatBanData.Instance.RemoveBanList(uid);
        }
        else
        {
            if (m_objBanMark != null)
            {
                m_objBanMark.SetActive(true);
            }
            FMChatBanData.Instance.AddBanList(uid, false);
        }
    }
    /// <summary>
    /// Lays out the total and possession labels for a top or bottom panel with left or right
    /// alignment. For example, bUp with left puts the total at y 4, possession at y -60, their
    /// captions at x 170 and the name at y 62.
    /// </summary>
    void SetUserInfoUi(bool bUp, bool left)
    {
        UILabel all = obj_MoneyAll.GetComponent<UILabel>();
        UILabel possess = obj_MoneyPossess.GetComponent<UILabel>();
        UILabel allText = obj_MoneyAllText.GetComponent<UILabel>();
        UILabel possessText = obj_MoneyPossessText.GetComponent<UILabel>();

        all.fontSize = 38;
        possess.fontSize = 48;
        allText.fontSize = 30;
        possessText.fontSize = 31;

        Vector3 allPos = Vector3.zero;
        Vector3 possessPos = Vector3.zero;
      
        Vector3 allTextPos = Vector3.zero;
        Vector3 possessTextPos = Vector3.zero;
        Vector3 namePos = obj_Name.transform.localPosition;

        if (bUp)
        {
            allPos = new Vector3(0, 4, 0);
            possessPos = new Vector3(0, -60, 0);

            if(left)
            {
                all.alignment = NGUIText.Alignment.Left;
                possess.alignment = NGUIText.Alignment.Left;
                allTextPos = new Vector3(170, -2, 0);
                possessTextPos = new Vector3(170, -62, 0);
            }
            else
            {
                all.alignment = NGUIText.Alignment.Right;
                possess.alignment = NGUIText.Alignment.Right;
                allTextPos = new Vector3(-170, -2, 0);
                possessTextPos = new Vector3(-170, -62, 0);
            }
            obj_Name.transform.localPosition = new Vector3(namePos.x, 62, namePos.z);
        }
        else
        {
            // The bottom layout mirrors the top one: possession goes above the total and the name
            // moves to y -62.
            allPos = new Vector3(0, -4, 0);
            possessPos = new Vector3(0, 61, 0);

            if (left)
            {
                all.alignment = NGUIText.Alignment.Left;
                possess.alignment = NGUIText.Alignment.Left;
                allTextPos = new Vector3(170, -2, 0);
                possessTextPos = new Vector3(170, 61, 0);
            }
            else
            {
                all.alignment = NGUIText.Alignment.Right;
                possess.alignment = NGUIText.Alignment.Right;
                allTextPos = new Vector3(-170, -2, 0);
                possessTextPos = new Vector3(-170, 61, 0);
            }            
            obj_Name.transform.localPosition = new Vector3(namePos.x, -62, namePos.z);
        }

        all.gameObject.transform.localPosition = allPos;
        possess.gameObject.transform.localPosition = possessPos;

        allText.gameObject.transform.localPosition = allTextPos;
        possessText.gameObject.transform.localPosition = possessTextPos;
    }
    

    /// <summary>
    /// False when the effect object was not found.
    /// </summary>
    bool GetBestEffectVisible()
    {
        if (obj_bestRank != null)
        {
            return obj_bestRank.activeSelf;
        }
        return false;
    }
    /// <summary>
    /// On VERY_LOW or LOW Android performance levels a show request is dropped, but a hide request
    /// still goes through.
    /// </summary>
    void SetBestEffectVisible(bool bVisible)
    {
        if (bVisible && MBGlobal.Instance().m_MainFrame != null)
        {
            if (MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.VERY_LOW || MBGlobal.Instance().m_MainFrame.m_androidPerformanceLevel == AND_PERFORMANCE_LEVEL.LOW)
            {
                return;
            }
        }

        if (obj_bestRank != null)
        {
            obj_bestRank.SetActive(bVisible);
        }
    }

    /// <summary>
    /// Only works in couple mode. The prefab is loaded on first use, shifted by a per-corner offset
    /// and shown; hiding destroys it, so the next show reloads it.
    /// </summary>
    public void CoupleRuleInfo(bool bView)
    {
        if(!MBGamePlayManager.Instance().IsCouple)
        {
            return;
        }

        if (m_objCpRuleInfoPop == null)
        {
            m_objCpRuleInfoPop = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "popup_couple_explain", this.gameObject, true, 1);
        }
        if (m_objCpRuleInfoPop != null)
        {
            float _fdeltaX = 0;
            float _fdeltaY = 0;
            Vector3 originalPos = m_objCpRuleInfoPop.transform.localPosition;
            // Offsets per corner; for example, ORDER_2 shifts +105 on x and -180 on y. They are
            // added to the popup's current local position.
            switch (m_ChessMan.e_UserInfoOrder)
            {
                case MB_CHESSMAN_USERINFO.ORDER_0:
                    _fdeltaX = -76f;
                    _fdeltaY = -180f;
                    break;
                case MB_CHESSMAN_USERINFO.ORDER_1:
                    _fdeltaX = -67f;
                    _fdeltaY = -180f;
                    break;
                case MB_CHESSMAN_USERINFO.ORDER_2:
                    _fdeltaX = 105f;
                    _fdeltaY = -180f;
                    break;
                case MB_CHESSMAN_USERINFO.ORDER_3:
                    _fdeltaX = -76f;
                    _fdeltaY = 170f;
                    break;
            }

            m_objCpRuleInfoPop.transform.localPosition = new Vector3(originalPos.x + _fdeltaX, originalPos.y + _fdeltaY, originalPos.z);
            
            if (bView)
            {
                m_objCpRuleInfoPop.SetActive(bView);
            }
            else
            {
                Destroy(m_objCpRuleInfoPop);
            }
        }
    }

    /// <summary>
    /// Both downloads request a 128x128 RGB565 texture from the chess man's picture URL or the
    /// cache, falling back to the default profile, through the downloader found on the small
    /// picture.
    /// </summary>
    public void DownLoadBigImg()
    {
        string urlStr = m_ChessMan.m_strUserPicURL;

        m_imgDownloader.RequestProfileFromURLOrCache(m_texBigProfileImg, 128, 128, TextureFormat.RGB565, urlStr, MBImageDownload.Instance.GetDefaultProfile(), false);
    }

    public void DownLoadSmallImg()
    {
        string urlStr = m_ChessMan.m_strUserPicURL;

        m_imgDownloader.RequestProfileFromURLOrCache(m_texSmallProfileImg, 128, 128, TextureFormat.RGB565, urlStr, MBImageDownload.Instance.GetDefaultProfile(), false);
    }

    /// <summary>
    /// Does not download; when the downloader and both textures were found, it only resets the view
    /// to the small profile with the big one hidden.
    /// </summary>
    public void SetUrlImg(string strUrl)
    {
        if (m_imgDownloader != null && m_texBigProfileImg != null && m_texSmallProfileImg != null)
        {
            m_objSmallProfile.gameObject.SetActive(true);
            m_objBigProfile.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Switches between the photo (true) and the character card (false). It works only when Enable
    /// found ProfileInfo and a card parent, which happens only for other players' panels.
    /// </summary>
    public void SetChangeUrl(bool bViewPicture)
    {
        if(m_objProfileParent != null && m_objParentCharInfo != null)
        {
            Vector3 originalPos = Vector3.one;
            if(m_objfirstImg != null)
                originalPos = m_objfirstImg.transform.localPosition;

            if(bViewPicture)
            {
                m_eImgType = FM_PicChangeType.Pic;

                // In photo view the first-turn mark sits lower, at y -44, than in card view (-24).
                if(m_objfirstImg != null)
                    m_objfirstImg.transform.localPosition = new Vector3(originalPos.x, -44.0f, originalPos.z);

                // In team mode the team badge is hidden in photo view and shown again in card
                // view.
                if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    obj_Team.SetActive(false);
                if(m_objLabProBtn != null)
                    m_objLabProBtn.text = MBText.ingame_profile_char;

                // NGUI draws higher depth on top, so the markers get depth 916 in photo view and
                // 905 in card view.
                if(m_sprLastTurn != null)
                    m_sprLastTurn.depth = 916;

                if(m_objfirstImg != null)
                    m_objfirstImg.depth = 916;

                DownLoadSmallImg();
            }
            else
            {
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    obj_Team.SetActive(true);

                if(m_objfirstImg != null)
                    m_objfirstImg.transform.localPosition = new Vector3(originalPos.x, -24.0f, originalPos.z);

                m_eImgType = FM_PicChangeType.Img;
                if(m_objLabProBtn != null)
                    m_objLabProBtn.text = MBText.ingame_profile_photo;

                if(m_sprLastTurn != null)
                    m_sprLastTurn.depth = 905;

                if(m_objfirstImg != null)
                    m_objfirstImg.depth = 905;
            }

            m_objProfileParent.gameObject.SetActive(bViewPicture);
            m_objParentCharInfo.SetActive(!bViewPicture);
        }
    }

    /// <summary>
    /// Toggles the photo size; the big texture is requested only when switching to big.
    /// </summary>
    public void OnclickedImgSize()
    {
        if(m_eImgSize == FM_PicSize.Small)
        {
            DownLoadBigImg();
            m_objSmallProfile.SetActive(false);
            m_objBigProfile.SetActive(true);
            m_eImgSize = FM_PicSize.Big;
        }
        else
        {
            m_objSmallProfile.SetActive(true);
            m_objBigProfile.SetActive(false);
            m_eImgSize = FM_PicSize.Small;
        }
    }
    /// <summary>
    /// With bGunStart true it forces the small view without touching m_eImgSize; when called with
    /// false it restores the big view if big was the chosen size.
    /// </summary>
    public void SetProFileSizeByGun(bool bGunStart)
    {
        if(bGunStart)
        {
            m_objSmallProfile.SetActive(true);
            m_objBigProfile.SetActive(false);
        }
        else
        {
            if(m_eImgSize == FM_PicSize.Big)
            {
                DownLoadBigImg();
                m_objSmallProfile.SetActive(false);
                m_objBigProfile.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Flips whichever view is showing.
    /// </summary>
    public void OnclickdedChProfile()
    {
        SetChangeUrl(m_eImgType == FM_PicChangeType.Img ? true : false);
    }

    /// <summary>
    /// Records the local player's teammate, then opens the panel in photo view only when the given
    /// chess man is that teammate; every other panel opens in card view.
    /// </summary>
    public void SetDatainit(MBChessMan curChessman)
    {
        List<MBChessMan> chessmanList = MBChessManManager.Instance().GetChessManList();

        for (int i = 0; i < chessmanList.Count; i++)
        {
            MB_CHESSMAN otherChessmanOrder = chessmanList[i].e_Order;
            if (MBUtil.IsSameTeam(otherChessmanOrder, MBChessManManager.Instance().e_LocalUserOrder) == true && otherChessmanOrder != MBChessManManager.Instance().e_LocalUserOrder)
            {
                sameTeamOrder = otherChessmanOrder;
                break;
            }
        }

        if (MBUtil.IsSameTeam(curChessman.e_Order, MBChessManManager.Instance().e_LocalUserOrder) == true && curChessman.e_Order != MBChessManManager.Instance().e_LocalUserOrder)
        {
            SetChangeUrl(true);
        }
        else
        {
            SetChangeUrl(false);
        }
    }
    /// <summary>
    /// For example, 3 is shown as "x3".
    /// </summary>
    public void SetBallCnt(int nCnt)
    {
        if (labelBallCnt != null)
        {
            labelBallCnt.text = string.Format("x{0}", nCnt);
        }
    }
    /// <summary>
    /// Shows the Effect child and rebinds the animator so the clip restarts from its first frame.
    /// After 1 s the effect is hidden again and the animator disabled, which is the state Enable
    /// leaves it in.
    /// </summary>
    public void SetBallCntEffect()
    {
        if(ballCntAni != null)
        {
            Transform checkobj =  ballCntAni.transform.Find("Effect");
            if(checkobj!=null)
            {
                checkobj.gameObject.SetActive(true);
            }
            ballCntAni.Rebind();
            ballCntAni.enabled = true;
            ballCntAni.Play("EventSoccerBall_ani");

            MBGlobal.Instance().DelayFunc(1.0f,()=> {
                if (checkobj != null)
                {
                    checkobj.gameObject.SetActive(false);
                }
                ballCntAni.enabled = false;
            });
        }
    }
    /// <summary>
    /// Later checks override earlier ones: a recorded friend request or an add in progress shows
    /// the wait sprite even for an existing friend. The button collider stays enabled only while
    /// none of the three apply.
    /// </summary>
    public void SetFriendIcon()
    {
        bool bFriend = Popup_UserInfo.IsMyFriend(m_ChessMan.str_uid);
        bool bEnabled = true;
        string spriteName = "btn_friend_add";
        if (bFriend)
        {
            spriteName = "btn_friend_on";
            bEnabled = false;
        }
        if (MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(m_ChessMan.str_uid))
        {
            spriteName = "btn_friend_wait";
            bEnabled = false;
        }
        if (m_ChessMan.bAddFriending)
        {
            spriteName = "btn_friend_wait";
            bEnabled = false;
        }
        if(m_sprFriend != null)
            m_sprFriend.spriteName = spriteName;

        if(m_boxFriend != null)
        {
            m_boxFriend.enabled = bEnabled;
        }
    }
    /// <summary>
    /// Called by InitUserInfo except when a regame is starting. It resolves every child object by
    /// path into the fields the setters use, so most public methods fail if it has not run.
    /// </summary>
    private void Enable(MB_CHESSMAN_USERINFO eOrder, MBChessMan curChessman)
    {
        // 수호신 추천 창일 경우 - M 버튼이 숨겨짐
        m_bRankGame = MBChessManManager.Instance().e_LocalUserOrder != curChessman.e_Order
            && (MBGlobal.Instance().IsCompetition || FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank);

        // 세금 스티커 초기화
        if(m_objTax != null)
            m_objTax.SetActive(false);

        // 스킬 타겟표시 초기화
        if(m_objSkillTargetParent != null)
            m_objSkillTargetParent.SetActive(false);
        
        // The drop-event ball counter is set up only for the local player's own panel and only
        // outside the in-game tutorial.
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            if (FMDropEvent.Instance().IsAvaible() && MBChessManManager.Instance().e_LocalUserOrder == curChessman.e_Order)
            {
                string _strDropUrl = FMDropEvent.Instance().GetdropUrl();

                Debug.LogError("url : " + _strDropUrl);

                if (m_eventIcon != null)
                {
                    // The icon download runs as a coroutine on the main frame, not on this panel.
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.co_ImageDownLoad(m_eventIcon, _strDropUrl, m_eventEffectIcon));
                }

				Transform eventTrans = transform.Find("Event_SoccerBall");
				if(eventTrans != null)
				{
					eventTrans.gameObject.SetActive(true);
				}
                // The animator is left disabled and its Effect hidden until SetBallCntEffect plays
                // it.
                if (eventTrans != null)
                {
                    ballCntAni = eventTrans.GetComponent<Animator>();
                    if (ballCntAni != null)
                    {
                        ballCntAni.enabled = false;
                    }
                    if(ballCntAni != null)
                    {
                        Transform effTrans = ballCntAni.transform.Find("Effect");
                        if(effTrans != null)
                        {
                            effTrans.gameObject.SetActive(false);
                        }
                    }
                }

                // 텍스트 표시
                eventTrans = transform.Find("Event_SoccerBall/Label_num");
                if(eventTrans != null)
                {
                    labelBallCnt = eventTrans.GetComponent<UILabel>();
                    
                    SetBallCnt(0);
                }
            }
        }
        // The rest of this block applies only to other players' panels.
        if (MBChessManManager.Instance().e_LocalUserOrder != curChessman.e_Order)
        {
            Transform t = transform.Find("chatOff");
            if(t != null)
            {
                GameObject gmOff = transform.Find("chatOff").gameObject;
                gmOff.gameObject.SetActive(false);
            }

            if (m_objLastTurn != null)
            {
                t = m_objLastTurn.transform.Find("Img");
                if (t != null)
                {
                    m_sprLastTurn = m_objLastTurn.transform.Find("Img").GetComponent<UISprite>();
                }
            }
            
            // The block button needs m_ChessMan, which InitUserInfo sets before calling Enable.
            SetBlockBtn();
            m_mainBox = GetComponent<BoxCollider>();
            if (m_mainBox != null)
            {
                m_mainBox.enabled = false;
            }

            // Photo frame and background follow the team in team mode and the user-info index
            // otherwise; the same is done for the big photo below.
            t = transform.Find("ProfileInfo");
            if (t != null)
            {
                m_objProfileParent = transform.Find("ProfileInfo").gameObject;
                m_objProfileParent.SetActive(false);

                m_objSmallProfile = m_objProfileParent.transform.Find("smallProfile").gameObject;
                if (m_objSmallProfile != null)
                {
                    m_texSmallProfileImg = m_objSmallProfile.transform.Find("user_picture").GetComponent<UITexture>();
                    if (m_texSmallProfileImg != null)
                    {
                        // This one downloader serves both the small and the big photo.
                        m_imgDownloader = m_texSmallProfileImg.GetComponent<ImageDownloader>();
                    }
                    m_sprSmallFrame = m_objSmallProfile.transform.Find("FrameBg").GetComponent<UISprite>();
                    m_sprSmallBg = m_objSmallProfile.transform.Find("bg1").GetComponent<UISprite>();
                    if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    {
                        m_sprSmallFrame.spriteName = MBUtil.GetCoupleCircleColorNameTeam(curChessman.e_Team);
                        m_sprSmallBg.color = MBUtil.GetCoupleBgColorTeam(curChessman.e_Team);
                    }
                    else
                    {
                        m_sprSmallFrame.spriteName = MBUtil.GetCoupleCircleColorName(curChessman.nUserInfoIndex);
                        m_sprSmallBg.color = MBUtil.GetCoupleBgColor(curChessman.nUserInfoIndex);
                    }
                }

                m_objBigProfile = m_objProfileParent.transform.Find("BiglProfile").gameObject;
                if (m_objBigProfile != null)
                {
                    m_texBigProfileImg = m_objBigProfile.transform.Find("user_picture").GetComponent<UITexture>();
                    m_sprBigFrame = m_objBigProfile.transform.Find("FrameBg").GetComponent<UISprite>();
                    m_sprBigBg = m_objBigProfile.transform.Find("bg1").GetComponent<UISprite>();
                    if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    {
                        m_sprBigFrame.spriteName = MBUtil.GetCoupleCircleColorNameTeam(curChessman.e_Team);
                        m_sprBigBg.color = MBUtil.GetCoupleBgColorTeam(curChessman.e_Team);
                    }
                    else
                    {
                        m_sprBigFrame.spriteName = MBUtil.GetCoupleCircleColorName(curChessman.nUserInfoIndex);
                        m_sprBigBg.color = MBUtil.GetCoupleBgColor(curChessman.nUserInfoIndex);
                    }
                }
            }
            
            // 프로필 버튼 처리
            if (m_sprFriend != null)
                m_sprFriend.gameObject.SetActive(false);
            // Rank games use the rank card as the card parent and prepare the friend button icon;
            // other games use the normal card.
            if (m_bRankGame)
            {
                t = transform.Find("N_CardCharacter_Small_rank");
                if (t != null)
                {
                    m_objParentCharInfo = transform.Find("N_CardCharacter_Small_rank").gameObject;
                }

                SetFriendIcon();
            }
            else
            {
                t = transform.Find("N_CardCharacter_Small");
                if (t != null)
                {
                    m_objParentCharInfo = transform.Find("N_CardCharacter_Small").gameObject;
                }
            }

            t = transform.Find("TouchUserInfo");
            if (t != null)
            {
                m_objUserInfoTouch = transform.Find("TouchUserInfo").gameObject;
                m_objUserInfoTouch.SetActive(true);
            }

            // The profile button sprite follows the team in team mode and the waiting-room
            // position otherwise. Positions 1 and 3 both select the blue frame, and a position
            // outside 0 to 3 leaves the name empty.
            t = transform.Find("ProfileBtn");
            if (t != null)
            {
                m_objSprProBtn = transform.Find("ProfileBtn").GetComponent<UISprite>();
                String strColor = String.Empty;
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    switch (curChessman.e_Team)
                    {
                        case MB_TEAM.TEAM_A_1:
                            strColor = "cha_frame3_red";
                            break;
                        case MB_TEAM.TEAM_A_2:
                            strColor = "cha_frame3_pink";
                            break;
                        case MB_TEAM.TEAM_B_1:
                            strColor = "cha_frame3_blue";
                            break;
                        case MB_TEAM.TEAM_B_2:
                            strColor = "cha_frame3_sky";
                            break;                            
                    }
                }
                else
                {
                    int nWaitPos = MBUtil.GetWaitPosition(curChessman.nUserInfoIndex);
                    if(nWaitPos >= 0)
                    {
                        switch (nWaitPos)
                        {
                            case 0:
                                strColor = "cha_frame3_red";
                                break;
                            case 1:
                                strColor = "cha_frame3_blue";
                                break;
                            case 2:
                                strColor = "cha_frame3_yellow";
                                break;
                            case 3:
                                strColor = "cha_frame3_blue";
                                break;
                        }
                    }
                }
                m_objSprProBtn.spriteName = strColor;
                m_objSprProBtn.gameObject.SetActive(true);

                m_objLabProBtn = transform.Find("ProfileBtn/Label").GetComponent<UILabel>();
                if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                {
                    m_objLabProBtn.color = MBUtil.GetCoupleFontColorTeam(curChessman.e_Team);
                }
                else
                {
                    m_objLabProBtn.color = MBUtil.GetCoupleFontColor(curChessman.nUserInfoIndex);
                }
                m_objLabProBtn.gameObject.SetActive(true);
            }
        }

        // The special-mission count label stays hidden until SetActiveMissionIcon counts more than
        // one special mission.
        Transform missionLabel = transform.Find("mission_icon/missionicon1/Label");
        if (missionLabel != null)
        {
            m_labelSpMissionCnt = transform.Find("mission_icon/missionicon1/Label").GetComponent<UILabel>();
            m_labelSpMissionCnt.gameObject.SetActive(false);
        }


        // The ban mark reflects the ban list at setup time; OnClickedBanChat toggles it later.
        String uid = curChessman.str_uid;
        if (m_objBanMark != null)
        {
            if (FMChatBanData.Instance.IsBanPlayer(uid))
            {
                m_objBanMark.gameObject.SetActive(true);
            }
            else
            {
                m_objBanMark.gameObject.SetActive(false);
            }
        }

        // Background sprite renamed by SetUIColor and SetUITeamColor.
        GameObject obj_Bg = transform.Find("Bg/bg").gameObject;
        m_UISprite = obj_Bg.GetComponent<UISprite>();

        obj_Bankrupt = transform.Find("allin").gameObject;
        obj_Bankrupt.SetActive(false);

        GameObject notUseObj = null;
        string notUseObjName = string.Empty;

        // A rank game hides the normal card and uses the rank card. Other games use the normal
        // card and hide the rank card only on other players' panels.
        if (m_bRankGame)
        {
            //랭킹 : 일반
            notUseObjName = "N_CardCharacter_Small";
            notUseObj = transform.Find(notUseObjName).gameObject;
            if(notUseObj != null)
                notUseObj.SetActive(false);
            else
                Debug.LogError("null");

            //랭킹 : 수호신
            frameName = "N_CardCharacter_Small_rank";
            obj_characterProfile = transform.Find(frameName).gameObject;
            if(obj_characterProfile != null)
                obj_characterProfile.SetActive(true);
        }
        else
        {
            if (MBChessManManager.Instance().e_LocalUserOrder != curChessman.e_Order)
            {
                //죄수 상태 표시 - 수호신
                notUseObjName = "N_CardCharacter_Small_rank";
                notUseObj = transform.Find(notUseObjName).gameObject;
                if(notUseObj != null)
                    notUseObj.SetActive(false);
            }

            //일반
            frameName = "N_CardCharacter_Small";
            obj_characterProfile = transform.Find(frameName).gameObject;
            if(obj_characterProfile != null)
                obj_characterProfile.SetActive(true);
        }

        //이미지 관련
        spr_bg = transform.Find(frameName + "/Bg").GetComponent<UISprite>();

        spr_CharBack1 = transform.Find(frameName + "/Frame1").GetComponent<UISprite>();
        spr_CharBack2 = transform.Find(frameName + "/Frame2").GetComponent<UISprite>();

        obj_Photo = transform.Find(frameName + "/Img").gameObject;

        //캐릭터 칸수
        if(!m_bRankGame)
        {
            obj_CharGradeText = transform.Find(frameName + "/GradeText").gameObject;
            obj_CharLvText = transform.Find(frameName + "/Lv").gameObject;
        }
        
        //국가
        spr_CharNationImg = transform.Find(frameName + "/Flag").GetComponent<UISprite>();

        // SetComUserInfo may later repoint these fields at the competition labels.
        obj_MoneyAll = transform.Find("User_Info/Money_Gold_all").gameObject;
        obj_MoneyPossess = transform.Find("User_Info/Money_Gold_me").gameObject;
        obj_MoneyPossessText = transform.Find("User_Info/Gold_me_text").gameObject;
        obj_MoneyPossessText.GetComponent<UILabel>().text = MBText.userinfogold;

        obj_Name = transform.Find("User_Info/Name").gameObject;
        obj_Rank = transform.Find("User_Info/rank").gameObject;
        obj_Rank.SetActive(false);
        obj_RankText = transform.Find("User_Info/rank_text").gameObject;
        obj_RankText.GetComponent<UILabel>().text = MBText.ingame_rank_text;
        obj_RankText.SetActive(false);

        rankBG = transform.Find("Bg/rank").GetComponent<UISprite>();
        nameBG = transform.Find("Bg/name").GetComponent<UISprite>();

        obj_bestRank = transform.Find("1st_cheklight").gameObject;
        // SetRank turns the effect on for rank 1.
        SetBestEffectVisible(false);

        turnGaugeBGSprite = transform.Find("Gauge").GetComponent<UISprite>();
        obj_turnGauge = transform.Find("Gauge/timegauge").gameObject;
        turnGaugeSprite = obj_turnGauge.GetComponent<UISprite>();
        // The gauge stays hidden until SetTurnGaugeStart(true).
        turnGaugeBGSprite.gameObject.SetActive(false);

        obj_Team = transform.Find("team").gameObject;
        obj_Team.SetActive(false);
        obj_Current = transform.Find("User_Ui_Effect_02").gameObject;
        obj_Off = transform.Find("off").gameObject;
        // The off overlay starts shown; SetUserInfoOff toggles it.
        obj_Off.SetActive(true);

        m_obj_MoneyUp = transform.Find("money_up").gameObject;
        // Renamed with the user-info order so each panel's wrapper has a distinct name, then
        // reparented here with unit scale.
        m_obj_MoneyUp.name = string.Format("MoneyUp{0}", eOrder.ToString());
        m_obj_MoneyUp.transform.parent = transform;
        m_obj_MoneyUp.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        m_obj_MoneyUp.SetActive(false);

		// In competition mode every effect sprite name swaps "_money_" for "_cpoint_"; the
		// money-down wrapper below gets the same swap.
		if(MBGlobal.Instance().IsCompetition)
		{
			Transform eff_center = m_obj_MoneyUp.transform.Find("eff_center");
			UISprite[] childSpriteList = eff_center.GetComponentsInChildren<UISprite>();
			for(int i=0; i<childSpriteList.Length; i++)
			{
				childSpriteList[i].spriteName = childSpriteList[i].spriteName.Replace("_money_", "_cpoint_");
			}

			Transform line = m_obj_MoneyUp.transform.Find("line/icon_money");
			UISprite lineSprite = line.GetComponent<UISprite>();
			lineSprite.spriteName = lineSprite.spriteName.Replace("_money_", "_cpoint_");
		}

        m_obj_MoneyDown = transform.Find("money_down").gameObject;
        m_obj_MoneyDown.name = string.Format("MoneyDown{0}", eOrder.ToString());
		m_obj_MoneyDown.transform.parent = transform;
        m_obj_MoneyDown.transform.localScale = new UnityEngine.Vector3(1.0f, 1.0f, 1.0f);
        m_obj_MoneyDown.SetActive(false);


		if(MBGlobal.Instance().IsCompetition)
		{
			Transform eff_center = m_obj_MoneyDown.transform.Find("eff_center");
			UISprite[] childSpriteList = eff_center.GetComponentsInChildren<UISprite>();
			for (int i = 0; i < childSpriteList.Length; i++)
			{
				childSpriteList[i].spriteName = childSpriteList[i].spriteName.Replace("_money_", "_cpoint_");
			}


            Transform line = m_obj_MoneyDown.transform.Find("line/icon_money");
            UISprite lineSprite = line.GetComponent<UISprite>();

            lineSprite.spriteName = lineSprite.spriteName.Replace("_money_", "_cpoint_");
		}
			



        m_SelectBoxCollider = gameObject.GetComponent<BoxCollider>();
        // Uses +=, so every Enable call adds one more click handler.
        UIEventListener.Get(m_SelectBoxCollider.gameObject).onClick += BtnRunAction;

        //주사위 버프 사용 여부 스킬 파트
        skillObj = transform.Find("skill").gameObject;
        // Children without a UISprite are logged and skipped, so an index in m_skillSprite can
        // differ from the child index.
        for (int i = 0; i < skillObj.transform.childCount; i++)
        {
            Transform child = skillObj.transform.GetChild(i);
            UISprite childSprite = child.GetComponent<UISprite>();
            if (childSprite != null)
            {
                m_skillSprite.Add(childSprite);
                childSprite.gameObject.SetActive(false);
            }
            else
            {
                Debug.LogError("UserInfo Enable - not found skill sprite.");
            }
        }

        m_nSPMissionCnt = 0;
        m_nNorMalMissionCnt = 0;
        // Mission icons are rebuilt from scratch and all start hidden.
        GameObject missionRoot = transform.Find("mission_icon").gameObject;
        if (null != missionRoot)
        {
            m_listMissionIcon.Clear();
            for (int i = 0; i < missionRoot.transform.childCount; i++)
            {
                Transform missionChild = missionRoot.transform.GetChild(i);
                missionChild.gameObject.SetActive(false);
                m_listMissionIcon.Add(missionChild.gameObject);
            }
        }        

        // 황금종 획득 알림
        m_goFirstTurn = transform.Find("FirstTurn").gameObject;
        if (m_goFirstTurn != null)
        {
            m_objfirstImg = transform.Find("FirstTurn/Img").GetComponent<UISprite>();
        }
        
        //종 버그로 여기서 체크
        if (MBGlobal.Instance().IsDirectLogin)
        {
            MBGlobal.Instance().DelayFunc(1.0f, ()=> {
                if (m_ChessMan && m_ChessMan.e_Order == MB_CHESSMAN.ORDER_0)
                {
                    ShowFirstTurnMark();
                }
            });
        }

        // Chooses the initial photo or card view.
        SetDatainit(curChessman);

        if (MBGlobal.Instance().IsCompetition)
        {
            SetComUserInfo();
        }
    }
    /// <summary>
    /// Hides the original panel, shows the competition one and repoints the cached label fields, so
    /// later SetMoneyTotal, SetName and SetMoneyPossess calls write into the competition labels. A
    /// field is repointed only if it was found before.
    /// </summary>
    public void SetComUserInfo()
    {
        if (objUserinfoParentCom == null)
            return;

        if (objUserinfoParentOri != null)
            objUserinfoParentOri.SetActive(false);

        objUserinfoParentCom.SetActive(true);

        if(m_labelGoldAll != null && obj_MoneyAll != null)
        {
            obj_MoneyAll = m_labelGoldAll.gameObject;
        }
        if(m_labelName != null && obj_Name != null)
        {
            obj_Name = m_labelName.gameObject;
        }
        if(m_labelMoey != null && obj_MoneyPossess != null)
        {
            obj_MoneyPossess = m_labelMoey.gameObject;
        }
        if(m_labelRankText != null && obj_Rank != null)
        {
            obj_Rank = m_labelRankInfoText.gameObject;
        }
        if(obj_RankText != null && m_labelRankInfoText != null)
        {
            obj_RankText = m_labelRankText.gameObject;
        }
    }
    /// <summary>
    /// Hides every icon and zeroes both counters without scheduling SortMissionIcon.
    /// </summary>
    public void SetActiveMissionAllOff()
    {
        for (int i = 0; i < m_listMissionIcon.Count; i++)
        {
            m_listMissionIcon[i].SetActive(false);
        }

        m_nSPMissionCnt = 0;
        m_nNorMalMissionCnt = 0;
    }
    /// <summary>
    /// Builds "missionSP_star_" plus the team or user color name, with "red" when no chess man is
    /// bound.
    /// </summary>
    public string GetSPMissionIconName()
    {
        string strCharColor = "red";
        if (null != m_ChessMan)
        {
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                strCharColor = MBUtil.GetUserTeamColorName(m_ChessMan.e_Team);
            }
            else
            {
                strCharColor = MBUtil.GetUserColorName(m_ChessMan.nUserInfoIndex);
            }
        }

        strCharColor = "missionSP_star_" + strCharColor;
        return strCharColor;
    }
    /// <summary>
    /// Builds the same "mission_star_" name as GetMissionIconName; SortMissionIcon and
    /// SetActiveMissionIcon use it in competition mode.
    /// </summary>
    public string GetComMissionIconName()
    {
        string strCharColor = "red";
        if (null != m_ChessMan)
        {
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                strCharColor = MBUtil.GetUserTeamColorName(m_ChessMan.e_Team);
            }
            else
            {
                strCharColor = MBUtil.GetUserColorName(m_ChessMan.nUserInfoIndex);
            }
        }

        strCharColor = "mission_star_" + strCharColor;
        return strCharColor;
    }
    public string GetMissionIconName()
    {
        string strCharColor = "red";
        if (null != m_ChessMan)
        {
            if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
            {
                strCharColor = MBUtil.GetUserTeamColorName(m_ChessMan.e_Team);
            }
            else
            {
                strCharColor = MBUtil.GetUserColorName(m_ChessMan.nUserInfoIndex);
            }
        }

        strCharColor = "mission_star_" + strCharColor;
        return strCharColor;
    }
    /// <summary>
    /// Draws icons front to back from the counters, with at most one icon counted for special
    /// missions. For example, 1 special and 2 normal give three active icons: icon 0 gets the
    /// special star and icons 1 and 2 get the normal star.
    /// </summary>
    public void SortMissionIcon()
    {
        int nActiveIconCnt = 0;        

        int nSPMissionCnt = 1;

        // Caps the special count at one icon; a larger count is shown through the "xN" label
        // instead.
        nSPMissionCnt = (m_nSPMissionCnt > nSPMissionCnt) ? nSPMissionCnt : m_nSPMissionCnt;
        nActiveIconCnt = nSPMissionCnt + m_nNorMalMissionCnt;
        for (int i = 0; i < m_listMissionIcon.Count; i++)
        {
            if (i < nActiveIconCnt)
            {
                m_listMissionIcon[i].SetActive(true);                
                UISprite sprite = m_listMissionIcon[i].GetComponent<UISprite>();
                if (m_nSPMissionCnt > 0 && m_nSPMissionCnt > i)
                {
                    if (MBGlobal.Instance().IsCompetition)
                    {
                        sprite.spriteName = GetComMissionIconName();
                    }
                    else
                    {
                        sprite.spriteName = GetSPMissionIconName();
                    }                    
                }
                else
                {
                    sprite.spriteName = GetMissionIconName();
                }
            }
            else
            {
                m_listMissionIcon[i].SetActive(false);
            }
        }
    }

    public int GetNormalActMissionCnt()
    {
        return m_nNorMalMissionCnt;
    }

    /// <summary>
    /// Adjusts one counter and clamps it at zero, updates the "xN" label, and flips a single icon
    /// at once. After 2.5 s SortMissionIcon redraws every icon from the counters, so the immediate
    /// flip is provisional.
    /// </summary>
    public void SetActiveMissionIcon(bool bActive, bool bNormal = true)
    {
        if (!bNormal)
        {
            if (bActive)
            {
                m_nSPMissionCnt++;                
            }
            else
            {
                m_nSPMissionCnt--;
            }
        }
        else
        {
            if (bActive)
                m_nNorMalMissionCnt++;
            else
                m_nNorMalMissionCnt--;
        }

        if (m_nSPMissionCnt < 0)
        {
            m_nSPMissionCnt = 0;
        }
        if (m_nNorMalMissionCnt < 0)
        {
            m_nNorMalMissionCnt = 0;
        }

        // For example, a third special mission shows "x3"; a count of one hides the label.
        if (m_nSPMissionCnt > 1)
        {
            if (m_labelSpMissionCnt != null)
            {
                m_labelSpMissionCnt.text = string.Format("x{0}", m_nSPMissionCnt);
                m_labelSpMissionCnt.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_labelSpMissionCnt != null)
            {
                m_labelSpMissionCnt.gameObject.SetActive(false);
            }
        }

        if (bActive)
        {
            if (m_nSPMissionCnt == 0 && false == bNormal)
            {    
                for (int i = 0; i < m_listMissionIcon.Count; i++)
                {
                    if (bActive != m_listMissionIcon[i].activeSelf)
                    {
                        UISprite sprite = m_listMissionIcon[i].GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            if (MBGlobal.Instance().IsCompetition)
                            {
                                sprite.spriteName = GetComMissionIconName();
                            }
                            else
                            {
                                sprite.spriteName = GetSPMissionIconName();
                            }                            
                        }
                        m_listMissionIcon[i].SetActive(bActive);
                        break;
                    }
                }
            }
            if (bNormal)
            {
                // A new normal mission lights the first hidden icon with the normal star.
                for (int i = 0; i < m_listMissionIcon.Count; i++)
                {
                    if (bActive != m_listMissionIcon[i].activeSelf)
                    {
                        UISprite sprite = m_listMissionIcon[i].GetComponent<UISprite>();
                        if (sprite != null)
                        {
                            sprite.spriteName = GetMissionIconName();
                        }
                        m_listMissionIcon[i].SetActive(bActive);
                        break;
                    }
                }
            }            
        }
        else
        {
            if (bNormal)
            {
                //마지막 것부터 비활성화
                for (int i = (m_listMissionIcon.Count - 1); i >= 0; i--)
                {
                    if (bActive != m_listMissionIcon[i].activeSelf)
                    {
                        m_listMissionIcon[i].SetActive(bActive);
                        break;
                    }
                }
            }
            else
            {
                //처음 것부터 비활성화
                for (int i = 0; i < m_listMissionIcon.Count; i++)
                {
                    if (bActive != m_listMissionIcon[i].activeSelf)
                    {
                        m_listMissionIcon[i].SetActive(bActive);
                        break;
                    }
                }
            }
        }

        MBGlobal.Instance().DelayFunc(2.5f, ()=> {
            SortMissionIcon();
        });
    }

    public void SetUserInfoOff(bool bEnable)
    {
        obj_Off.SetActive(bEnable);
    }
    /// <summary>
    /// Shows a building skill's corner banner and a bubble at the chess man. The sound plays before
    /// the lookup, so an unknown skill index still plays it but shows nothing.
    /// </summary>
    public void SetBalloonText(int nSkillIndex, int nLevel = 0, bool bNoUse = false)
    {
        MBSoundManager.Instance().PlayOneShot("skill_subtitle");

        MBSkillData data = MBSkillData.GetBuildingSkillByID(nSkillIndex);
        if (null == data)
        {
            return;
        }

        string strObjectName = "StartSkillBalloon_L";
        // Orders 0 and 3 use the left prefab, and 1 and 2 the right one, matching the corner
        // parents below.
        if (m_ChessMan.e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_0 || m_ChessMan.e_UserInfoOrder == MB_CHESSMAN_USERINFO.ORDER_3)
        {
            strObjectName = "StartSkillBalloon_L";
        }
        else
        {
            strObjectName = "StartSkillBalloon_R";
        }
        GameObject parent = null;
        switch (m_ChessMan.e_UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftTop;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_3:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftBottom;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_2:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightTop;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_1:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightBottom;
                break;
        }
        string strPath = string.Format("{0}{1}", MBResConst.IN_GAME_PREFAB_PATH, strObjectName);
        GameObject m_obj_SkillBalloon = MBUtil.LoadPrefabOrigTransform(strPath, parent);
        // Sets layer 17 on the banner and all its children.
        MBUtil.SetLayerIncludeChild(m_obj_SkillBalloon, 17);

        Vector3 vPos = Vector3.one;
        switch (m_ChessMan.e_UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                vPos = new Vector3(-456, 270, 0);
                break;
            case MB_CHESSMAN_USERINFO.ORDER_3:
                vPos = new Vector3(-456, -270, 0);
                break;
            case MB_CHESSMAN_USERINFO.ORDER_2:
                vPos = new Vector3(452, 270, 0);
                break;
            case MB_CHESSMAN_USERINFO.ORDER_1:
                vPos = new Vector3(452, -270, 0);
                break;
        }
        m_obj_SkillBalloon.transform.localPosition = vPos;

        Transform t = null;
        t = m_obj_SkillBalloon.transform.transform.Find("Root/Bg_Arrow");
        t.GetComponent<UISprite>().spriteName = data.strImg;
        Transform noUse = m_obj_SkillBalloon.transform.transform.Find("Root/NoUse");
        if (noUse != null)
        {
            // bNoUse shows the NoUse overlay and replaces the description with the free-pass
            // failure text.
            if (bNoUse)
            {
                noUse.gameObject.SetActive(true);
            }
            else
            {
                noUse.gameObject.SetActive(false);
            }
        }
        
        m_obj_SkillBalloon.transform.transform.Find("Root/Text_1").GetComponent<UILabel>().text = data.strName;
        if (bNoUse)
        {
            m_obj_SkillBalloon.transform.transform.Find("Root/Text_2").GetComponent<UILabel>().text = MBText.randomitem_freepass_fail_txt;
        }
        else
        {
            m_obj_SkillBalloon.transform.transform.Find("Root/Text_2").GetComponent<UILabel>().text = data.strInfo;
        }

        // 말풍선
        strPath = string.Format("{0}skill_cha1", MBResConst.IN_GAME_PREFAB_PATH);
        // The bubble is created beside the chess man and then moved under the chess-man-over
        // layer; only the corner banner is scheduled for destruction here.
        GameObject skillInfo = MBUtil.LoadPrefabInitTransform(strPath, m_ChessMan.transform.parent.gameObject);
        skillInfo.transform.localPosition = new Vector3(m_ChessMan.transform.localPosition.x, m_ChessMan.transform.localPosition.y, m_ChessMan.transform.localPosition.z);
        t = skillInfo.transform.Find("BG_Arrow");
        t.GetComponent<UISprite>().spriteName = data.strImg;
        if (nLevel != 0)
        {
            t.Find("level").GetComponent<UILabel>().text = nLevel.ToString();
        }
        else
        {
            t.Find("level").gameObject.SetActive(false);
        }
        skillInfo.transform.Find("TEXT1").GetComponent<UILabel>().text = data.strName;
        skillInfo.transform.Find("TEXT2").GetComponent<UILabel>().text = data.strName;
        skillInfo.transform.parent = MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver.transform;

        MBGlobal.Instance().DelayFunc(5.0f, () =>
        {
            if (m_obj_SkillBalloon != null)
            {
                Destroy(m_obj_SkillBalloon);
            }
        });
    }
    /// <summary>
    /// Set user skill balloon text.
    /// 유저 스킬(캐릭, 주사위) 게임내 스킬 연출.
    /// </summary>
    /// <param name="nSkillIndex">Skill index.</param>
    /// <param name="nUserSkillType">User skill type.</param>
    /// <param name="bRentSkill">If set to <c>true</c> b rent skill.</param>
    /// <param name="nSkillPer">Skill per.</param>
    public void SetUserSkillBalloonText(int nSkillIndex, int nUserSkillType,
                                        bool bRentSkill = false, int nSkillPer = 0,
                                        bool bFly = false, MBChessMan _chessman = null)
    {
        MBSoundManager.Instance().PlayOneShot("skill_subtitle");

        MBSkillData data = MBSkillData.GetBuildingSkillByID(nSkillIndex);
        if (null == data)
        {
            return;
        }

        MBChessMan curChessMan = null;
        // The current turn's chess man is used unless one is passed in.
        if (_chessman == null)
        {
            curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        }
        else
        {
            curChessMan = _chessman;
        }
        // A skill type of -1 shows nothing, though the sound has already played.
        if (nUserSkillType != -1)
        {
            string strSkillObject = String.Empty;
            GameObject skillInfo = null;
            bool bRedSkill = false;

            Vector3 vPos = MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order).transform.localPosition;
            if (nSkillIndex == 10015 || nSkillIndex == 10022)
            {
                strSkillObject = String.Format("{0}skill_Blue", MBResConst.IN_GAME_PREFAB_PATH);
            }
            else
            {
                strSkillObject = String.Format("{0}skill_Red", MBResConst.IN_GAME_PREFAB_PATH);
                bRedSkill = true;
            }
            skillInfo = MBUtil.LoadPrefabOrigTransform(strSkillObject, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver);
            skillInfo.transform.localPosition = new Vector3(vPos.x, vPos.y, 1.0f);

			UILabel label = null;
			// Every index except 10014 gets a percent label; 10014 hides all children of the
			// effect instead.
			if(nSkillIndex != 10014)
			{
				label = skillInfo.transform.Find("BG_Arrow").Find("TEXT2").GetComponent<UILabel>();
				label.text = String.Format("{0}%", nSkillPer);
			}
			else
			{
				// 알뜰 주사위 스킬은 간소화 처리
				for(int i = 0; i < skillInfo.transform.childCount; i++)
				{
					skillInfo.transform.GetChild(i).gameObject.SetActive(false);
				}
			}

            if (nSkillIndex == 10015 || nSkillIndex == 10022)
            {
                skillInfo.transform.Find("skill_1").gameObject.SetActive(true);
            }
            else if (nSkillIndex == 10006)
            {
                skillInfo.transform.Find("skill_2").gameObject.SetActive(true);
            }
            else if (nSkillIndex == 10004)
            {
                skillInfo.transform.Find("skill_1").gameObject.SetActive(true);
                curChessMan.m_objRentUserSkill = skillInfo;
            }
            else if (nSkillIndex == 10005)
            {
                skillInfo.transform.Find("skill_3").gameObject.SetActive(true);                
                curChessMan.m_objRentUserSkill = skillInfo;
            }
            else if(nSkillIndex == 10011)
            {
                // For 10011, bFly moves it to a fixed spot, it is raised by 35. It rises 56 more
                // when a salary bonus is active and the bank belongs to this player, or to the
                // team in team mode.
                if(bFly)
                    vPos = new Vector3(0.0f, -413.0f, 0.0f);

                skillInfo.transform.Find("skill_4").gameObject.SetActive(true);
                vPos.y += 35f;
                if (MBPopupManager.Instance().m_dSalaryBonus > 0.0f)
                {
                    bool bBank = false;
                    MBLand bank = MBLandManager.Instance().GetBank();
                    if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    {
                        if(MBUtil.IsSameTeam(curChessMan.e_Order, bank.e_Owner))
                        {
                            bBank = true;
                        }
                    }
                    else
                    {
                        if (curChessMan.e_Order == bank.e_Owner)
                        {
                            bBank = true;
                        }
                    }

                    if (bBank)
                        vPos.y += 56.0f;
                }
                skillInfo.transform.localPosition = new Vector3(vPos.x, vPos.y, 1.0f);
            }
			if(label != null)
			{
				label.gameObject.SetActive(true);
			}

            // A rented skill stays on screen: auto-destruct is turned off and the last two curve
            // entries are dropped.
            if (bRentSkill)
            {
                skillInfo.transform.GetComponent<NcCurveAnimation>().m_bAutoDestruct = false;
                int nListCnt = skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList.Count;
                skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList.RemoveAt(nListCnt - 1);
                nListCnt = skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList.Count;
                skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList.RemoveAt(nListCnt - 1);
                skillInfo.SetActive(true);
                curChessMan.m_objRentUserSkill = skillInfo;
            }

            // Clamps the first curve's scale so the position plus the scale stays within
            // POPUP_MAXHEIGHT. This uses the position before the red-skill shift below.
            float maxHeight = MBConst.POPUP_MAXHEIGHT - skillInfo.transform.localPosition.y;
            if (skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList[0].m_fValueScale + skillInfo.transform.localPosition.y > MBConst.POPUP_MAXHEIGHT)
            {
                skillInfo.transform.GetComponent<NcCurveAnimation>().m_CurveInfoList[0].m_fValueScale = maxHeight;
            }

            // Red effects start 310 above the chess man at 0.8 scale, grow to full size in 0.5 s
            // and are destroyed after 1.4 s (1.0 s for 10011), unless rented.
            if (bRedSkill)
            {

                skillInfo.transform.localPosition = new Vector3(vPos.x, vPos.y + 310, 0);
                skillInfo.transform.localScale = Vector3.one * 0.8f;
                iTween.ScaleTo(skillInfo, iTween.Hash("scale", Vector3.one, "time", 0.5f));

                float fDelTime = 1.4f;
                if (nSkillIndex == 10011)
                {
                    fDelTime = 1.0f;
                }

                MBGlobal.Instance().DelayFunc(fDelTime, () =>
                {
                    if (bRentSkill == false)
                    {
                        Destroy(skillInfo);
                    }

                });
            }

            // While the dice skill tutorial has not ended, the first such effect is kept for pause
            // and resume.
            if(MBGamePlayManager.Instance().m_objTutorialManager != null && 
               MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorialEnd(EVENT_TUTORIAL_TYPE.DICE_SKILL) == false &&
               m_obj_LastDiceBalloon == null)
            {
                m_obj_LastDiceBalloon = skillInfo;
            }
            
            if(skillInfo != null)
            {
                // The manager always receives the newest effect.
                MBGameUserInfoManager.Instance().m_objUserSkill = skillInfo;
            }
        }       
    }

    /// <summary>
    /// Spawns the combo effect at the current turn's chess man.
    /// </summary>
    public void SetUserComboBalloon()
    {
        MBChessMan curChessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
        string strSkillObject = String.Format("{0}Combo_x2", MBResConst.IN_GAME_PREFAB_PATH);
        GameObject skillInfo = MBUtil.LoadPrefabOrigTransform(strSkillObject, MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver);
        Vector3 vPos = MBChessManManager.Instance().GetChessManByOrder(curChessMan.e_Order).transform.localPosition;
        skillInfo.transform.localPosition = new Vector3(vPos.x, vPos.y, 1.0f);
        skillInfo.SetActive(true);
    }

    /// <summary>
    /// Spawns the character bonus bubble at this panel's chess man; TEXT3 and TEXT4 are cleared.
    /// </summary>
    public void ShowCharacterBonusBalloon()
    {
        string strSkillObject = String.Format("{0}skill_cha4", MBResConst.IN_GAME_PREFAB_PATH);
        GameObject skillInfo = MBUtil.LoadPrefabInitTransform(strSkillObject, m_ChessMan.transform.parent.gameObject);
        skillInfo.transform.localPosition = new Vector3(m_ChessMan.transform.localPosition.x, m_ChessMan.transform.localPosition.y, m_ChessMan.transform.localPosition.z);
        skillInfo.transform.Find("TEXT1").GetComponent<UILabel>().text = MBText.ingame_character_bonus;
        skillInfo.transform.Find("TEXT2").GetComponent<UILabel>().text = MBText.ingame_character_bonus;
        skillInfo.transform.Find("TEXT3").GetComponent<UILabel>().text = string.Empty;
        skillInfo.transform.Find("TEXT4").GetComponent<UILabel>().text = string.Empty;

        // Kept for tutorial pause and resume under the same rule as dice effects.
        if (MBGamePlayManager.Instance().m_objTutorialManager != null &&
            MBGamePlayManager.Instance().m_objTutorialManager.CheckEventTutorialEnd(EVENT_TUTORIAL_TYPE.CHARACTER_BONUS) == false &&
            m_obj_LastDiceBalloon == null)
        {
            m_obj_LastDiceBalloon = skillInfo;
        }
    }

    /// <summary>
    /// Adds or removes a building skill icon. A duplicate add is ignored, and an index unknown to
    /// MBSkillData is ignored both ways.
    /// </summary>
    public void SetSkillReserve(int nSkillIndex, bool bOn)
    {
        if (bOn && m_listSkillIndex.Contains(nSkillIndex))
        {
            return;
        }

        MBSkillData data = MBSkillData.GetBuildingSkillByID(nSkillIndex);
        if (null == data)
        {
            return;
        }

        if (bOn)
        {
            m_listSkillIndex.Add(nSkillIndex);
            UpdateSkillIcon();
        }
        else
        {
            int nDeleteIdx = m_listSkillIndex.FindIndex((int obj) =>
            {
                return obj == nSkillIndex;
            });
            if (nDeleteIdx != -1)
            {
                // Plays the removal effect on the slot of the first match. The icons are refreshed
                // only after 1 s, so the old icon stays under the effect meanwhile.
                MBUtil.LoadPrefabOrigTransform(MBResConst.SKILL_OBJ_PATH + "BuildingSkill_S", m_skillSprite[nDeleteIdx].gameObject, false);
            }
            m_listSkillIndex.Remove(nSkillIndex);

            MBGlobal.Instance().DelayFunc(1.0f, () =>
            {
                UpdateSkillIcon();
            });
        }
    }

    /// <summary>
    /// Adds or removes an item icon, by default 101. An index above 100 other than 102, 103 or 105
    /// is exclusive: earlier such entries are dropped and their gold key flag on the chess man is
    /// cleared.
    /// </summary>
    public void SetStartRandomItem(bool bOn, int nSkillIdx = 101)
    {
        int nSkillIndex = nSkillIdx;
        if (bOn && m_listSkillIndex.Contains(nSkillIndex))
        {
            return;
        }

        if (bOn)
        {
            if (nSkillIdx > 100 && nSkillIdx != 102 && nSkillIdx != 105 && nSkillIdx != 103)
            {
                //기존 스킬 제거
                List<int> nRemoveIdxList = new List<int>();                
                // Indices are gathered from the end, so each RemoveAt leaves the remaining
                // gathered indices valid. For example, [3, 101, 104] plus 106 removes index 2,
                // then index 1, and ends as [3, 106].
                for (int i = (m_listSkillIndex.Count - 1); i >= 0; i--)
                {
                    if (m_listSkillIndex[i] > 100 && m_listSkillIndex[i] != 102 && m_listSkillIndex[i] != 103 && m_listSkillIndex[i] != 105)
                    {
                        nRemoveIdxList.Add(i);
                    }
                }

                for (int j = 0; j < nRemoveIdxList.Count; j++)
                {
                    m_ChessMan.m_dIcGoldKeySkill[(MB_SKILL_GOLDKEY)m_listSkillIndex[nRemoveIdxList[j]]] = false;
                    m_listSkillIndex.RemoveAt(nRemoveIdxList[j]);
                }
            }

            m_listSkillIndex.Add(nSkillIndex);
            UpdateSkillIcon(); 
        }
        else
        {
            int nDeleteIdx = m_listSkillIndex.FindIndex((int obj) =>
            {
                return obj == nSkillIndex;
            });
            if (nDeleteIdx != -1)
            {
                MBUtil.LoadPrefabOrigTransform(MBResConst.SKILL_OBJ_PATH + "BuildingSkill_S", m_skillSprite[nDeleteIdx].gameObject, false);
            }
            m_listSkillIndex.Remove(nSkillIndex);

            MBGlobal.Instance().DelayFunc(1.0f, () =>
            {
                UpdateSkillIcon();
            });
        }
    }

	/// <summary>
	/// ORDER_0 maps to the left top, ORDER_1 to the right bottom, ORDER_2 to the right top and
	/// ORDER_3 to the left bottom; any other order falls back to the left top.
	/// </summary>
	public BalloonPos GetPos(MBChessMan chessman)
	{
		BalloonPos balloonPos = BalloonPos.LeftTop;

		switch (chessman.e_UserInfoOrder)
		{
			case MB_CHESSMAN_USERINFO.ORDER_0:
				balloonPos = BalloonPos.LeftTop;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_1:
				balloonPos = BalloonPos.RightBottom;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_2:
				balloonPos = BalloonPos.RightTop;
				break;
			case MB_CHESSMAN_USERINFO.ORDER_3:
				balloonPos = BalloonPos.LeftBottom;
				break;
		}

		return balloonPos;
	}

    /// <summary>
    /// Lets the random item script remove its object; objRandomItem itself is not cleared here.
    /// </summary>
    public void DestroyRandomItem()
    {
        if (skillScript != null)
        {
            skillScript.DestroyObj();
        }
    }

    /// <summary>
    /// Shows the random item effect in this panel's corner. It is created once under the first
    /// call's parent. Later calls deactivate and reactivate it, which re-triggers OnDisable and
    /// OnEnable on its components.
    /// </summary>
    public void SetRandomItem(int nSkillIdx)
    {
        BalloonPos newPos = GetPos(m_ChessMan);
        GameObject parent = null;
        switch (newPos)
        {
            case BalloonPos.LeftTop:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftTop;
                break;
            case BalloonPos.LeftBottom:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiLeftBottom;
                break;
            case BalloonPos.RightTop:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightTop;
                break;
            case BalloonPos.RightBottom:
                parent = MBGamePlayManager.Instance().m_SceneGame.m_objUiRightBottom;
                break;
        }

        if (parent == null)
            return;

        if (objRandomItem == null)
        {
            objRandomItem = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Skill_RandomItem", parent);
        }
        else
        {
            objRandomItem.SetActive(false);
            objRandomItem.SetActive(true);
        }

        if(objRandomItem != null)
        {
            if(skillScript == null)
            {
                skillScript = objRandomItem.GetComponent<FMRandomSkill>();
            }
            if(skillScript != null)
            {
                skillScript.SetItemImg(nSkillIdx, m_ChessMan);
            }

            Vector3 pos = Vector3.one;

            switch (newPos)
            {
                case BalloonPos.LeftTop:
                    pos = new Vector3(-380.0f, 330.0f, 1.0f);
                    break;
                case BalloonPos.LeftBottom:
                    pos = new Vector3(-380.0f, -330.0f, 1.0f);
                    break;
                case BalloonPos.RightTop:
                    pos = new Vector3(430.0f, 330.0f, 1.0f);
                    break;
                case BalloonPos.RightBottom:
                    pos = new Vector3(430.0f, -330.0f, 1.0f);
                    break;
            }

            objRandomItem.transform.localPosition = pos;
            MBUtil.SetLayerIncludeChild(objRandomItem, 17);
        }
    }

    /// <summary>
    /// Works like SetSkillReserve but without the MBSkillData check; bDirect refreshes icons
    /// immediately instead of after 1 s.
    /// </summary>
    public void SetPrisonExitReserve(bool bOn, int nSkillIdx = 101, bool bDirect = false)
    {
        int nSkillIndex = nSkillIdx;
        if (bOn && m_listSkillIndex.Contains(nSkillIndex))
        {
            return;
        }

        if (bOn)
        {
            m_listSkillIndex.Add(nSkillIndex);
            UpdateSkillIcon();
        }
        else
        {
            int nDeleteIdx = m_listSkillIndex.FindIndex((int obj) =>
            {
                return obj == nSkillIndex;
            });
            if (nDeleteIdx != -1)
            {
                MBUtil.LoadPrefabOrigTransform(MBResConst.SKILL_OBJ_PATH + "BuildingSkill_S", m_skillSprite[nDeleteIdx].gameObject, false);
            }
            m_listSkillIndex.Remove(nSkillIndex);
            if (!bDirect)
            {
                MBGlobal.Instance().DelayFunc(1.0f, () =>
                {
                    UpdateSkillIcon();
                });
            }
            else
            {
                UpdateSkillIcon();
            }
        }
    }

    /// <summary>
    /// Returns the position of the last filled slot, or of the next slot when bAdd is true. For
    /// example, two skills with bAdd give index 2. The position is the sprite's local position plus
    /// its parent's, or Vector3.zero when that slot does not exist.
    /// </summary>
    public Vector3 GetCurrentIdxSkillPos(bool bAdd)
    {
        int nIndex = (m_listSkillIndex.Count - 1);
        if (bAdd)
        {
            nIndex++;
        }

        if (nIndex < 0)
        {
            nIndex = 0;
        }
        if (m_skillSprite.Count > nIndex)
        {
            Transform userbg = m_skillSprite[nIndex].transform.parent; //UserInfo 오브젝트의 transform
            return (m_skillSprite[nIndex].transform.localPosition + userbg.transform.localPosition);
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Fills slot i from entry i and hides slots past the end of the list.
    /// </summary>
    void UpdateSkillIcon()
    {
        if (null == m_skillSprite)
        {
            return;
        }

        for (int i = 0; i < m_skillSprite.Count; i++)
        {
            if (null != m_listSkillIndex && m_listSkillIndex.Count > i)
            {

                // Items above 100 use "skill_<index>", except 105, which shares the "skill_104"
                // sprite.
                if (m_listSkillIndex[i] > 100)
                {
                    if (m_listSkillIndex[i] == 105)
                    {
                        m_skillSprite[i].spriteName = "skill_104";
                    }
                    else
                    {
                        m_skillSprite[i].spriteName = "skill_" + m_listSkillIndex[i];
                    }
                }
                else
                {
                    // Building indices 3, 5, 7 and 9 are looked up as 1003, 1005, 1007 and 1009,
                    // others as they are, and shown as the skill image name plus "_1".
                    int nBuildingSkillIndex = m_listSkillIndex[i];
                    switch (m_listSkillIndex[i])
                    {
                        case 3:
                            {
                                nBuildingSkillIndex = 1003;
                            }
                            break;
                        case 5:
                            {
                                nBuildingSkillIndex = 1005;
                            }
                            break;
                        case 7:
                            {
                                nBuildingSkillIndex = 1007;
                            }
                            break;
                        case 9:
                            {
                                nBuildingSkillIndex = 1009;
                            }
                            break;
                    }
                    MBSkillData data = MBSkillData.GetBuildingSkillByID(nBuildingSkillIndex);
                    string spriteName = string.Format("{0}_1", data.strImg);
                    m_skillSprite[i].spriteName = spriteName;
                }
                m_skillSprite[i].gameObject.SetActive(true);
                
            }
            else
            {
                m_skillSprite[i].gameObject.SetActive(false);
            }
        }
    }

	/// <summary>
	/// When false, the next TimeOver skips the my-turn check and then resets it to true.
	/// </summary>
	bool bUseMyTurn = true;
	public void setUseMyTurn(bool _bUseMyTurn){bUseMyTurn = _bUseMyTurn;}
    /// <summary>
    /// Called from Update when the gauge empties. In the dice state it acts only while the dice
    /// button is not being held. It reports auto-play only if the button was never pressed, then
    /// echoes the time-over selection.
    /// </summary>
    void TimeOver()
    {
		if(bUseMyTurn)
		{
			if (MBGamePlayManager.Instance().IsMyTurn())
	        {
				Debug.Log(string.Format("### TimeOver, GameState:{0}", MBGamePlayManager.Instance().e_GameState.ToString()));

				if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE)
				{
					if (!MBGamePlayManager.Instance().obj_GameDiceButton.m_bPressing)
					{
						if (!MBGamePlayManager.Instance().obj_GameDiceButton.IsPressed)
						{
							MBNetworkTCP.SendOnlineAutoPlayStatus(true);
						}

						MBAutoPlay.Instance().SendEchoTimeOverSelect();
					}
					
				}
				else
				{
					MBNetworkTCP.SendOnlineAutoPlayStatus(true);
					MBAutoPlay.Instance().SendEchoTimeOverSelect();
				}

	            
	        }

		}
		else
		{
			MBNetworkTCP.SendOnlineAutoPlayStatus(true);
			MBAutoPlay.Instance().SendEchoTimeOverSelect();
			setUseMyTurn(true);
		}
        
    }

    /// <summary>
    /// Starting resets elapsed time and shows the gauge; speed and competition modes shorten dice
    /// turns to 10 s and speed turns to 8 s. On the local player's turn the duration goes to the
    /// server as a byte, so a fraction is truncated.
    /// </summary>
    public void SetTurnGaugeStart(bool bStart, float DurationTime = 20.0f, FM_GAUGE_TYPE eType = FM_GAUGE_TYPE.Null)
    {
        if (bStart)
        {

            if (MBGlobal.Instance().IsSpeed || MBGlobal.Instance().IsCompetition)
            {
                switch (eType)
                {
                    case FM_GAUGE_TYPE.DICE:
                        DurationTime = 10.0f;
                        break;
                    case FM_GAUGE_TYPE.SPEED:
                        DurationTime = 8.0f;
                        break;
                }
            }
            if (MBGamePlayManager.Instance().IsMyTurn())
            {
                MBNetworkTCP.SendTimeGaugeTime((byte)DurationTime);
            }

            // Only the local player's own panel runs the warning sound and side light.
            if (m_ChessMan != null && MBChessManManager.Instance().e_LocalUserOrder == m_ChessMan.e_Order)
            {
                StartTurnTimeOutWarningSound(DurationTime);
            }

            bTurnGaugeStart = true;
            fTime = 0;
            fTurnGaugeCurTime = DurationTime;
            fTurnGaugeDurationTime = DurationTime;
            if (turnGaugeBGSprite != null)
            {
                turnGaugeBGSprite.gameObject.SetActive(true);
            }
        }
        else
        {
            if (turnGaugeBGSprite != null)
            {
                turnGaugeBGSprite.gameObject.SetActive(false);
            }

            bTurnGaugeStart = false;

            if (m_ChessMan != null && MBChessManManager.Instance().e_LocalUserOrder == m_ChessMan.e_Order)
            {
                StopTurnTimeOutWarningSound();
            }
        }
    }

    public void SetTurnTimeSvr(float DurationTime = 40.0f)
    {
        MBNetworkTCP.SendTimeGaugeTime((byte)DurationTime);
    }

    /// <summary>
    /// Stops any running warning first so only one runs. It is started by name because
    /// StopCoroutine with a string stops only coroutines that were started by that name.
    /// </summary>
    void StartTurnTimeOutWarningSound(float fTimeOutBuffer)
    {
        StopTurnTimeOutWarningSound();
        m_fTimeOutBuffer = fTimeOutBuffer;
        StartCoroutine("co_TurnTimeOutWarningSound");
    }

    void StopTurnTimeOutWarningSound()
    {
        Scene013Game sceneGame = MBGamePlayManager.Instance().m_SceneGame;

        if (sceneGame != null)
        {
            sceneGame.SetSideLight(false);
        }

        StopCoroutine("co_TurnTimeOutWarningSound");
    }

    /// <summary>
    /// Waits until 5 s remain, then lights the side and beeps five times a second apart. For
    /// example, a 20 s turn starts warning at 15 s.
    /// </summary>
    IEnumerator co_TurnTimeOutWarningSound()
    {
        yield return new WaitForSeconds(m_fTimeOutBuffer - 5.0f);

        Scene013Game sceneGame = MBGamePlayManager.Instance().m_SceneGame;

        if (sceneGame != null)
        {
            sceneGame.SetSideLight(true);
        }

        MBSoundManager.Instance().PlayOneShot("dice_timeout");
        yield return new WaitForSeconds(1.0f);

        MBSoundManager.Instance().PlayOneShot("dice_timeout");
        yield return new WaitForSeconds(1.0f);

        MBSoundManager.Instance().PlayOneShot("dice_timeout");
        yield return new WaitForSeconds(1.0f);

        MBSoundManager.Instance().PlayOneShot("dice_timeout");
        yield return new WaitForSeconds(1.0f);

        MBSoundManager.Instance().PlayOneShot("dice_timeout");
        yield return new WaitForSeconds(1.0f);

        if (sceneGame != null)
        {
            sceneGame.SetSideLight(false);
        }
    }

    /// <summary>
    /// Carries the duration into the coroutine, which takes no arguments.
    /// </summary>
    float m_fTimeOutBuffer = 0f;
    private float fTime;
    private float fTurnGaugeDurationTime = 20f;
    private float fTurnGaugeCurTime = 20f;

    /// <summary>
    /// Polls the chess man each frame so money labels follow its changes, and shows the bankrupt
    /// mark once bankruptcy is reported.
    /// </summary>
    void Update()
    {
        if(null == m_ChessMan)
        {
            return;
        }
        m_ChessMan.UpdateUserMoney();
        if(m_ChessMan.IsBankrupt && !obj_Bankrupt.activeSelf)
        {
            obj_Bankrupt.SetActive(true);
        }
        if (bTurnGaugeStart)
        {
            fTime += Time.deltaTime;

            // Rate is 1 minus the elapsed share; for example, 5 s into a 20 s turn gives 0.75, and
            // the gauge's x scale shrinks to match.
            float fRate = ((fTurnGaugeCurTime - fTime) / fTurnGaugeDurationTime);
            // On expiry the gauge is stopped before TimeOver runs, so the time-over request is
            // sent once.
            if (fRate < 0)
            {
                fRate = 0f;
                SetTurnGaugeStart(false);
                TimeOver();
            }
            turnGaugeSprite.transform.localScale = new Vector3(fRate, 1.0f, 1.0f);
        }
        
    }

    public bool IsClickedSkill
    {
        get
        {
            return bClickedSkill;
        }
        set
        {
            bClickedSkill = value;
        }
    }

    public enum FM_PicChangeType
    {
        Pic = 0,
        Img,
    }
    public enum FM_PicSize
    {
        Small = 0,
        Big,
    }
    /// <summary>
    /// SetSKillState shows the target marker for each state except Null, which hides the whole
    /// marker.
    /// </summary>
    public enum FM_SkillState
    {
        Null = 0    // 사용 안함
        ,Default    // 기본 상태
        ,Select     // 타겟 가능
        ,Change     // 타겟 가능 - 다른 색
        ,None
    }
    /// <summary>
    /// Shows the parent, hides all four markers, then lights the one for the state; Null hides the
    /// parent again.
    /// </summary>
    public void SetSKillState(FM_SkillState _eState)
    {
        eSkillState = _eState;
        if(m_objSkillTargetParent != null)
        {
            m_objSkillTargetParent.SetActive(true);
        }

        if(m_objSkillTargetDefault != null)
        {
            m_objSkillTargetDefault.SetActive(false);
        }
        if(m_objSkillTargetSelect != null)
        {
            m_objSkillTargetSelect.SetActive(false);
        }
        if(m_objSkillTargetChange != null)
        {
            m_objSkillTargetChange.SetActive(false);
        }
        if(m_objSkillTargetNone != null)
        {
            m_objSkillTargetNone.SetActive(false);
        }
        switch (_eState)
        {
            case FM_SkillState.Null:
            {
                if(m_objSkillTargetParent != null)
                {
                    m_objSkillTargetParent.SetActive(false);
                }
                break;
            }
            case FM_SkillState.Default:
            {
                if(m_objSkillTargetDefault != null)
                {
                    m_objSkillTargetDefault.SetActive(true);
                }
                break;
            }
            case FM_SkillState.Select:
            {
                if(m_objSkillTargetSelect != null)
                {
                    m_objSkillTargetSelect.SetActive(true);
                }
                break;
            }
            case FM_SkillState.Change:
            {
                if(m_objSkillTargetChange!= null)
                {
                    m_objSkillTargetChange.SetActive(true);
                }
                break;
            }
            case FM_SkillState.None:
            {
                if(m_objSkillTargetNone!= null)
                {
                    m_objSkillTargetNone.SetActive(true);
                }
                break;
            }
        }
    }

	/// <summary>
	/// Opens an OK/Cancel popup naming the player; OK runs AddFriend.
	/// </summary>
	public void OnClickedAddFreind()
	{
        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, String.Format(MBText.popup_friend_request, m_ChessMan.str_Name), true);
        popup.m_onBtn0 = () => { AddFriend(); };
	}
    /// <summary>
    /// On success the request is marked pending and time-recorded, so SetFriendIcon shows the wait
    /// state. For an AI player a PlayerPrefs flag keyed by the user-info order name is set to 1.
    /// </summary>
    private void AddFriend()
    {
        String namenickname = m_ChessMan.str_Name;
        MBUtil.AddFriendRequestOrAccept(m_ChessMan.str_uid, namenickname, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, m_ChessMan.isAi, (success, openPopup) =>
        {
            if (success)
            {
                m_ChessMan.bAddFriending = true;
                MBUserInfo.Instance.friendRequestTimeRecord.Record(m_ChessMan.str_uid);
                if (m_ChessMan.isAi)
                    PlayerPrefs.SetInt(m_ChessMan.e_UserInfoOrder.ToString(), 1);

                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, String.Format(MBText.popup_friend_request_txt, m_ChessMan.m_strFriendNickName), true, 2.5f);
                SetFriendIcon();
            }
        });
    }

	/// <summary>
	/// Handles a click on the panel. During lucky nation selection or the 50024 land item
	/// selection, the click picks this player as a target. Otherwise it opens the user info popup,
	/// asks the server for missing data, or in rank games shows the friend button for 5 s.
	/// </summary>
	public void ShowUserinfo()
    {
        if(MBTutorialManager.Instance().IsIngameTutorial || MBTutorialManager.Instance().IsPraticeTutorial)
        {
            return;
        }

        //사다리 팝업을 못 닫아서 팝업 안 띄우도록 조건넣음
        MBInGamePopupUi laddergamePopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LADDER_GAME);
        if (null != laddergamePopup && laddergamePopup.gameObject.activeInHierarchy)
        {
            return;
        }

        //순서 지정.
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.LUCKY_SELECTING_NATION)
        {
            MBInGamePopupUi popupObj = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.LUCKY_SELECT);
            if (popupObj != null)
            {
                FMLuckySelect po_select = popupObj.transform.GetComponent<FMLuckySelect>();
                if (po_select.SelectType != 1)
                    return;

                MB_CHESSMAN curPlayerOrder = MBGamePlayManager.Instance()
                    .GetCurrentChessMan().e_Order;

                if (MBUtil.IsSameTeam(m_ChessMan.e_Order, curPlayerOrder))
                    return;

                if (m_ChessMan.IsBankrupt)
                    return;
                if (IsClickedSkill)
                    return;

                IsClickedSkill = true;
                MBNetworkTCP.Send_RoomEcho_LuckySelect(po_select.Order, po_select.LuckyId, 1,
                    (int)m_ChessMan.e_Order);
    
                return;                
            }
        }
        else if(MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.LANDITEM_SELECT_V2)
        {
           
            if (MBGamePlayManager.Instance().m_nMainSKillIdx == 50024)
            {
                MB_CHESSMAN curPlayerOrder = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order;
                if (MBUtil.IsSameTeam(m_ChessMan.e_Order, curPlayerOrder))
                    return;

                if (m_ChessMan.IsBankrupt)
                    return;
                if (IsClickedSkill)
                    return;


                // The target must hold at least one nation whose skill can be used.
                int nUseSkillCount = MBLandManager.Instance().GetNationUseSkillCnt(m_ChessMan.e_Order);

                if (nUseSkillCount < 1)
                    return;

                IsClickedSkill = true;
                MBNetworkTCP.SendSpeedSelect(PACKET_ECHO_TYPE.SKILL_SELECT_V2, (byte)((int)m_ChessMan.e_Order), 0);

         
                MBInGamePopupUi popupObj = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.NATION_SKILL_SELECT_V2);
                if (popupObj != null)
                {
                    FMSkillSelect po_select = popupObj.transform.GetComponent<FMSkillSelect>();
                    if (po_select != null)
                    {
                        po_select.DisableArrow();
                        po_select.SetConetensText();
                    }
                }
                return;
            }
        }

        MBSoundManager.Instance().PlayOneShot("touch");

        if((int)m_ChessMan.e_UserType == (int)MB_USER_TYPE.LOCAL)
        {
            MBPopupManager.Instance().AddPopup_UserInfo(m_ChessMan.e_Order, MBUserInfo.Instance.usingCharacter, MBUserInfo.Instance.usingDice, MBUserInfo.Instance.m_listBuffCount);
        }
        else
        {
            if (m_usingCharacter == null || m_usingDiceData == null)
            {
                MBNetworkTCP.SendUserInfo(m_ChessMan.e_Order);
            }
            else
            {
                if (false == m_bRankGame)
                {
                    MBPopupManager.Instance().AddPopup_UserInfo(m_ChessMan.e_Order, m_usingCharacter, m_usingDiceData, m_listBuffCount);
                }
                else
                {
                    Debug.Log("Clicked");
                    // While the friend button is showing, a repeat click does nothing until the 5
                    // s timer hides it.
                    if (m_sprFriend != null && m_sprFriend.gameObject.activeInHierarchy)
                        return;
                    SetFriendIcon();

                    if (m_sprFriend != null)
                        m_sprFriend.gameObject.SetActive(true);

                    MBGlobal.Instance().DelayFunc(5.0f, () =>
                    {
                        if (m_sprFriend != null)
                            m_sprFriend.gameObject.SetActive(false);
                    });
                }
            }
        }
    }

    /// <summary>
    /// Click handler from Enable. It is ignored during tutorials, during order selection, while the
    /// panel is inactive and while the manager is selecting a user info.
    /// </summary>
    void BtnRunAction(GameObject go)
    {
        if (MBTutorialManager.Instance().IsIngameTutorial || MBTutorialManager.Instance().IsPraticeTutorial)
        {
            return;
        }

        if (null != MBGamePlayManager.Instance().m_objGameOrderSelect)
        {
            return;
        }

        if (false == gameObject.activeSelf)
        {
            return;
        }

        if (!MBGameUserInfoManager.Instance().IsUserInfoSelecting)
        {
            // In the gold key state a click invites this player, if possible, and resets every
            // chess man's gold key flag.
            if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.GOLDKEY && m_ChessMan.bGoldKeyPossible == true)
            {
                MB_CHESSMAN eChatingOrder = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order;
                MB_CHESSMAN eSelectUserInfoOrder = m_ChessMan.e_Order;
                MBNetworkTCP.Send_RoomEcho_GoldKeyInviteSelect(eChatingOrder, eSelectUserInfoOrder);
                MBChessManManager.Instance().GoldKeyPossibleInit();
            }
            else if (MBChessManManager.Instance().e_LocalUserOrder == m_ChessMan.e_Order)
            {
                //본인 유저 정보 보여주기
                ShowUserinfo();
            }
            else if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                if(MBGlobal.Instance().IsCompetition == false)
                    ShowUserinfo();
            }
            else
            {
                // Match types other than normal send a friend request directly, without the
                // confirmation that OnClickedAddFreind shows.
                AddFriend();
            }
        }
    }

    /// <summary>
    /// Destroys the cached parts, then the whole panel. For the two UISprite fields Destroy removes
    /// only the component, not its GameObject.
    /// </summary>
    public static void Release(MBGameUserInfo obj_Info)
    {
        if (null == obj_Info)
        {
            return;
        }

        if (null != obj_Info.obj_Photo)
        {
            Destroy(obj_Info.obj_Photo);
            obj_Info.obj_Photo = null;
        }

        if (null != obj_Info.spr_CharBack1)
        {
            Destroy(obj_Info.spr_CharBack1);
            obj_Info.spr_CharBack1 = null;
        }

        if (null != obj_Info.spr_CharBack2)
        {
            Destroy(obj_Info.spr_CharBack2);
            obj_Info.spr_CharBack2 = null;
        }

        if (null != obj_Info.obj_MoneyAll)
        {
            Destroy(obj_Info.obj_MoneyAll);
            obj_Info.obj_MoneyAll = null;
        }

        if (null != obj_Info.obj_MoneyPossess)
        {
            Destroy(obj_Info.obj_MoneyPossess);
            obj_Info.obj_MoneyPossess = null;
        }

        if (null != obj_Info.obj_Name)
        {
            Destroy(obj_Info.obj_Name);
            obj_Info.obj_Name = null;
        }

        if (null != obj_Info.obj_Rank)
        {
            Destroy(obj_Info.obj_Rank);
            obj_Info.obj_Rank = null;
        }

        if (null != obj_Info.obj_Team)
        {
            Destroy(obj_Info.obj_Team);
            obj_Info.obj_Team = null;
        }

        Destroy(obj_Info.gameObject);
    }

	/// <summary>
	/// Every sprite name is built from the user color name, for example "user_bg_" plus that name.
	/// Rank games use the "user_frame" frames and other games the "cha_frame" frames.
	/// </summary>
	private void SetUIColor(int userInfoIndex)
	{
		string strColorName = MBUtil.GetUserColorName(userInfoIndex);
		m_UISprite.spriteName = string.Format("user_bg_{0}", strColorName);

		MBNGUIUtil.SetTextAndOutLineColor(obj_Rank, MBUtil.GetUserInfoRankTextColor(userInfoIndex), MBUtil.GetUserInfoRankTextOutlineColor(userInfoIndex));
		MBNGUIUtil.SetTextAndOutLineColor(obj_RankText, MBUtil.GetUserInfoRankTextColor(userInfoIndex), MBUtil.GetUserInfoRankTextOutlineColor(userInfoIndex));
        rankBG.spriteName = string.Format("user_rank_{0}", strColorName);
        
        nameBG.color = MBUtil.GetRankBgColorByIdx(userInfoIndex);
		MBNGUIUtil.SetOutlineColor(obj_Name, MBUtil.GetUserNameTextColor(userInfoIndex));
        MBNGUIUtil.SetTextColor(obj_MoneyAll, MBUtil.GetUserMoneyTextColor(userInfoIndex));

        spr_bg.color = GetUserBGColor(userInfoIndex);

        if (m_bRankGame)
        {
            spr_CharBack1.spriteName = string.Format("user_frame_{0}", strColorName);
            spr_CharBack2.spriteName = string.Format("user_frame2_{0}", strColorName);
        }
        else
        {
            spr_CharBack1.spriteName = string.Format("cha_frame1_{0}", strColorName);
            spr_CharBack2.spriteName = string.Format("cha_frame2_{0}", strColorName);
        }

        turnGaugeBGSprite.spriteName = string.Format("user_gauge_{0}", strColorName);

        if (obj_CharGradeText != null)
        {
            MBNGUIUtil.SetMultiOutlineColor(obj_CharGradeText, MBUtil.GetCharGradeColor(userInfoIndex));
        }
    }

	/// <summary>
	/// Same as SetUIColor, keyed by team instead of user-info index.
	/// </summary>
	private void SetUITeamColor(MB_TEAM eTeam)
	{
		string strColorName = MBUtil.GetUserTeamColorName(eTeam);
		m_UISprite.spriteName = string.Format("user_bg_{0}", strColorName);

		MBNGUIUtil.SetTextAndOutLineColor(obj_Rank, MBUtil.GetUserInfoRankTextTeamColor(eTeam), MBUtil.GetUserInfoRankTextOutlineTeamColor(eTeam));
		MBNGUIUtil.SetTextAndOutLineColor(obj_RankText, MBUtil.GetUserInfoRankTextTeamColor(eTeam), MBUtil.GetUserInfoRankTextOutlineTeamColor(eTeam));
        rankBG.spriteName = string.Format("user_rank_{0}", strColorName);
		
        nameBG.color = MBUtil.GetRankBgTeamColorByIdx(eTeam);
		MBNGUIUtil.SetOutlineColor(obj_Name, MBUtil.GetUserNameTextTeamColor(eTeam));
        MBNGUIUtil.SetTextColor(obj_MoneyAll, MBUtil.GetUserMoneyTextTeamColor(eTeam));

        spr_bg.color = GetUserTeamBGColor(eTeam);

        if (m_bRankGame)
        {
            spr_CharBack1.spriteName = string.Format("user_frame_{0}", strColorName);
            spr_CharBack2.spriteName = string.Format("user_frame2_{0}", strColorName);
        }
        else
        {
            spr_CharBack1.spriteName = string.Format("cha_frame1_{0}", strColorName);
            spr_CharBack2.spriteName = string.Format("cha_frame2_{0}", strColorName);
        }

        turnGaugeBGSprite.spriteName = string.Format("user_gauge_{0}", strColorName);

        if (obj_CharGradeText != null)
        {
            MBNGUIUtil.SetMultiOutlineColor(obj_CharGradeText, MBUtil.GetCharGradeTeamColor(eTeam));
        }
    }

    /// <summary>
    /// An unknown team returns the same color as TEAM_A_1.
    /// </summary>
    Color32 GetUserTeamBGColor(MB_TEAM eTeam)
    {
        switch (eTeam)
        {
            case MB_TEAM.TEAM_A_1:                
                return new Color32(159, 40, 24, 255);                
            case MB_TEAM.TEAM_A_2:
                return new Color32(215, 65, 119, 255);                
            case MB_TEAM.TEAM_B_1:
                return new Color32(45, 81, 137, 255);
            case MB_TEAM.TEAM_B_2:
                return new Color32(28, 120, 145, 255);                
        }
        return new Color32(159, 40, 24, 255);
    }
    /// <summary>
    /// Waiting positions 1 to 5 get their own colors, and 0 or any other value the default. A
    /// negative position returns the default RGB with alpha byte 1.
    /// </summary>
    Color32 GetUserBGColor(int userInfoIndex)
    {
        int nWaitPosition = MBUtil.GetWaitPosition(userInfoIndex);
        if (nWaitPosition >= 0)
        {
            switch (nWaitPosition)
            {
                case 1:
                    return new Color32(45, 81, 137, 255);
                case 2:
                    return new Color32(138, 77, 37, 255);
                case 3:
                    return new Color32(132, 29, 157, 255);
                case 4:
                    return new Color32(215, 65, 119, 255);
                case 5:
                    return new Color32(28, 120, 145, 255);
                default:
                    return new Color32(159, 40, 24, 255);
            }
        }
        return new Color32(159, 40, 24, 1);
    }
    
    /// <summary>
    /// Entry point that binds the chess man, runs Enable unless a regame is starting, and then
    /// fills every label and color. On a regame the references from the earlier Enable are reused.
    /// </summary>
    public void InitUserInfo (MBChessMan obj_SrcChessMan)
    {
        m_ChessMan = obj_SrcChessMan;

        if (!MBGlobal.Instance().ReGameStart)
        {
            Enable(obj_SrcChessMan.e_UserInfoOrder, obj_SrcChessMan); 
        }

        SetMoneyTotal(obj_SrcChessMan.GetMoneyTotal());
        SetMoneyPossess(obj_SrcChessMan.GetMoneyCash());
        SetName(obj_SrcChessMan.str_Name);
        SetUrlImg(obj_SrcChessMan.m_strUserPicURL);
        obj_SrcChessMan.SetMyRank(obj_SrcChessMan.e_Order);
        // The rank starts at order plus one; for example, ORDER_0 shows 1 and turns on the best
        // effect.
        SetRank((int)obj_SrcChessMan.e_Order + 1);

        //튜토리얼 레벨 고정
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            SetLevel(1, false);
        }
        else
        {
            // Shows CharLevel minus one, and MAX when that equals m_nMaxLeve; for example,
            // CharLevel 5 shows "Lv.4".
            int charLv = obj_SrcChessMan.CharLevel - 1;
            if (charLv == obj_SrcChessMan.m_nMaxLeve)
                SetLevel(charLv, true);
            else
                SetLevel(charLv, false);
        }
        
        string strGrade = MBUtil.GetCharacterGradeText(obj_SrcChessMan.CharGrade);
        SetGrade(strGrade);
        SetNation(MBNationData.GetNationSpriteName((MB_NATION)obj_SrcChessMan.m_nNation));

		SetAllyNation(obj_SrcChessMan);

        if (null != obj_Photo)
        {
			obj_Photo.GetComponent<UISprite>().spriteName = obj_SrcChessMan.CharacterData.m_strThumbFile;
        }

        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
        {
            // Value 0 is Pic, so in photo view the team badge stays hidden.
            if ((int)m_eImgType == 0)
            {
                obj_Team.SetActive(false);
            }
            else
            {
                obj_Team.SetActive(true);
            }

            for (int i = 0; i < obj_Team.transform.childCount; i++)
            {
                obj_Team.transform.GetChild(i).gameObject.SetActive(false);
            }
            m_colorUser = MBUtil.GetLadderGameUserUIColor(m_ChessMan.e_Team);
            SetUITeamColor(m_ChessMan.e_Team);
            switch (m_ChessMan.e_Team)
            {
                case MB_TEAM.TEAM_A_1:
                case MB_TEAM.TEAM_A_2:
                    obj_Team.transform.Find("team_red").gameObject.SetActive(true);
                    break;
                case MB_TEAM.TEAM_B_1:
                case MB_TEAM.TEAM_B_2:
                    obj_Team.transform.Find("team_blue").gameObject.SetActive(true);
                    break;
            }
        }
        else
        {
            m_colorUser = MBUtil.GetLadderGameUserUIColor(m_ChessMan.nUserInfoIndex);
            SetUIColor(m_ChessMan.nUserInfoIndex);
            obj_Team.SetActive(false);
        }

        if (m_ChessMan.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
        {
            m_usingCharacter = MBUserInfo.Instance.usingCharacter;
            m_usingDiceData = MBUserInfo.Instance.usingDice;
        }

        // UpdateColor below repeats this coloring and also turns the rank labels on.
        UpdateAIState();

		UpdateColor();

        SetCurrent(false);

        // Resets every mission icon to the normal star in this player's color.
        foreach (GameObject eachChild in m_listMissionIcon)
        {
            UISprite curSprite = eachChild.transform.GetComponent<UISprite>();
            if (null != curSprite)
            {
                String strColor = "red";
                if (null != m_ChessMan)
                {
                    if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    {
                        strColor = MBUtil.GetUserTeamColorName(m_ChessMan.e_Team);
                    }
                    else
                    {
                        strColor = MBUtil.GetUserColorName(m_ChessMan.nUserInfoIndex);
                    }
                }
                curSprite.spriteName = "mission_star_" + strColor;
            }
        }        
    }

	/// <summary>
	/// Shows the rank labels, then reapplies team or user colors and the badge like InitUserInfo.
	/// </summary>
	private void UpdateColor()
	{
		obj_Rank.SetActive(true);
		obj_RankText.SetActive(true);

		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
		{
			if ((int)m_eImgType == 0)
			{
				obj_Team.SetActive(false);
			}
			else
			{
				obj_Team.SetActive(true);
			}

			for (int i = 0; i < obj_Team.transform.childCount; i++)
			{
				obj_Team.transform.GetChild(i).gameObject.SetActive(false);
			}
			m_colorUser = MBUtil.GetLadderGameUserUIColor(m_ChessMan.e_Team);
			SetUITeamColor(m_ChessMan.e_Team);
			switch (m_ChessMan.e_Team)
			{
				case MB_TEAM.TEAM_A_1:
				case MB_TEAM.TEAM_A_2:
					obj_Team.transform.Find("team_red").gameObject.SetActive(true);
					break;
				case MB_TEAM.TEAM_B_1:
				case MB_TEAM.TEAM_B_2:
					obj_Team.transform.Find("team_blue").gameObject.SetActive(true);
					break;
			}
		}
		else
		{
			m_colorUser = MBUtil.GetLadderGameUserUIColor(m_ChessMan.nUserInfoIndex);
			SetUIColor(m_ChessMan.nUserInfoIndex);
			obj_Team.SetActive(false);
		}
	}

    /// <summary>
    /// Only the local player's panel toggles the auto-play button, and nothing changes once the
    /// game state is FINISH.
    /// </summary>
    public void UpdateAIState()
    {
        Scene013Game sceneGame = MBGamePlayManager.Instance().m_SceneGame;
        if (sceneGame == null)
            return;

        if (MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.FINISH)
        {
            if (m_ChessMan.IsAutoPlay)
            {
                if (m_ChessMan.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                {
                    sceneGame.SetAutoStateButton(true);
                }
            }
            else
            {
                if (m_ChessMan.e_Order == MBChessManManager.Instance().e_LocalUserOrder)
                {
                    sceneGame.SetAutoStateButton(false);
                }
            }
        }
    }
    /// <summary>
    /// Chains four linear tweens, each a quarter of time long, for two up-down bounces. For
    /// example, addSize 10 over 1 s grows to base+10 by 0.25 s, returns by 0.5 s and repeats;
    /// SizeUpEnd then restores the base size.
    /// </summary>
    public void AnimFontBounce(int addSize, float time)
    {
        m_nDefaultFontSize = obj_MoneyAll.GetComponent<UILabel>().fontSize;
        iTween.ValueTo(gameObject, iTween.Hash("from", m_nDefaultFontSize, "to", m_nDefaultFontSize + addSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateFontSize", "time", time / 4.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", m_nDefaultFontSize + addSize, "to", m_nDefaultFontSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateFontSize", "delay", time / 4.0f, "time", time / 4.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", m_nDefaultFontSize, "to", m_nDefaultFontSize + addSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateFontSize", "delay", time * 2.0f / 4.0f, "time", time / 4.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", m_nDefaultFontSize + addSize, "to", m_nDefaultFontSize, "easetype", iTween.EaseType.linear, "onupdate", "UpdateFontSize", "delay", time * 3.0f / 4.0f, "time", time / 4.0f, "oncomplete", "SizeUpEnd"));
    }
    void UpdateFontSize(int nValue)
    {
        if (obj_MoneyAll.GetComponent<UILabel>().fontSize != nValue)
        {
            obj_MoneyAll.GetComponent<UILabel>().fontSize = nValue;
        }
    }
    void SizeUpEnd()
    {
        obj_MoneyAll.GetComponent<UILabel>().fontSize = m_nDefaultFontSize;
    }

    /// <summary>
    /// Outside competition, zero shows the revenue text, a positive value gets "+", and a negative
    /// value is left to the formatter. In competition the value is formatted without a sign, zero
    /// included.
    /// </summary>
    public void SetMoneyTotal(double d_Src)
    {
        string strSign = string.Empty;
        
        if (false == MBGlobal.Instance().IsCompetition)
        {            
            if (0 == d_Src)
            {
                MBNGUIUtil.SetLabelText(obj_MoneyAll, MBText.userinforevenue);
            }
            else
            {
                if (0 < d_Src)
                {
                    strSign = "+";
                }
                MBNGUIUtil.SetLabelText(obj_MoneyAll, strSign + MBUtil.GetMoneyStringTwoLayer(d_Src, false));
            }
        }
        else
        {
            MBNGUIUtil.SetLabelText(obj_MoneyAll, strSign + MBUtil.GetMoneyStringTwoLayer(d_Src, false));
        }        
    }

    public void GoldEffectEnd(GameObject _obj)
    {
        Destroy(_obj);
    }

    /// <summary>
    /// The tax arrives in hundredths of a percent: 1550 becomes 15.5 and shows "15.5", while 1500
    /// shows "15".
    /// </summary>
    public void SetTaxLabel(int nIncomeTax)
    {
        if (m_objTax != null)
        {
            m_objTax.SetActive(true);
        }

        if (m_labelTax != null)
        {
            float fTax = nIncomeTax/100f;
            m_labelTax.text = string.Format(MBText.ingame_popup_result_tax_sticker, fTax.ToString("##0.#"));
        }
    }

	/// <summary>
	/// Clones the total money label as a popup that rises 55.7 over 3 s while fading after 0.3 s.
	/// It is destroyed 3 s later, and zero skips the popup.
	/// </summary>
	public void SetGoldEffect(double _dMoney)
	{        
        if (_dMoney == 0)
        {
            return;
        }
        if (objGoldEffect != null)
        {
            // Stops every iTween on this object, including a running font bounce, before replacing
            // the previous popup.
            iTween.Stop(gameObject);
            Destroy(objGoldEffect);
        }

        //골드 구매 시 골드 변화 팝업 생성함
		objGoldEffect = Instantiate(obj_MoneyAll);
		objGoldEffect.name = "goldTextEffect";
        objGoldEffect.transform.parent = transform; //생성하는 손자를 할아버지인 Info의 자식으로 만들어줌
        objGoldEffect.transform.localRotation = obj_MoneyAll.transform.localRotation;

        objGoldEffect.transform.localPosition = obj_MoneyAll.transform.localPosition;
        objGoldEffect.transform.localScale = Vector3.one;

        string strSign = string.Empty;

        if (_dMoney > 0)
        {
            strSign = "+";
        }
        MBNGUIUtil.SetLabelText(objGoldEffect, strSign + MBUtil.GetMoneyStringTwoLayer(_dMoney, false));
		
		Vector3 pos = objGoldEffect.transform.localPosition;
        
        objGoldEffect.GetComponent<UILabel>().fontSize = 43;
        iTween.MoveTo(objGoldEffect, iTween.Hash("y", pos.y+ 55.7f, "islocal", true, "easetype", iTween.EaseType.easeOutQuint, "time", 3.0f));
        iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, "to", 0.0f, "easetype", iTween.EaseType.easeOutQuint, "onupdate", "UpdateAlpha", "time", 2.6f, "delay", 0.3f));

		MBGlobal.Instance().DelayFunc(3.0f, () =>
			{

				GoldEffectEnd(objGoldEffect);
			});
	}

    /// <summary>
    /// Fades the popup's text and outline together; it does nothing once the popup is gone.
    /// </summary>
    void UpdateAlpha(float fValue)
    {
        if(objGoldEffect == null)
        {
            return;
        }
        UILabel label = objGoldEffect.GetComponent<UILabel>();
        if(label != null)
        {
            label.color = new Color(label.color.r, label.color.g, label.color.b, fValue);
            label.effectColor = new Color(label.effectColor.r, label.effectColor.g, label.effectColor.b, fValue);
        }
    }

    /// <summary>
    /// In competition a zero value shows a fixed text instead of a number.
    /// </summary>
    public void SetMoneyPossess(double d_Src)
    {
        if (MBGlobal.Instance().IsCompetition)
        {
            if (0 == d_Src)
            {
                MBNGUIUtil.SetLabelText(obj_MoneyPossess, "보유 국가 없음");
            }
            else
            {
                MBNGUIUtil.SetLabelText(obj_MoneyPossess, MBUtil.GetMoneyStringTwoLayer(d_Src, false));
            }

        }
        else
        {
            MBNGUIUtil.SetLabelText(obj_MoneyPossess, MBUtil.GetMoneyStringTwoLayer(d_Src, false));
        }
    }

    public void SetName(string str_Name)
    {
        MBNGUIUtil.SetLabelText(obj_Name, str_Name);
    }

    public void SetLevel(string str_Name)
    {
        if (null == obj_CharLvText)
        {
            return;
        }

        MBNGUIUtil.SetLabelText(obj_CharLvText, "Lv." + str_Name);
    }
    /// <summary>
    /// MAX uses the gradient constants and other levels use the plain level color, so a label
    /// switched back from MAX drops the gradient.
    /// </summary>
    public void SetLevel(int lv, bool isMax)
    {
        if (null == obj_CharLvText)
        {
            return;
        }

        UILabel labelLevel = obj_CharLvText.GetComponent<UILabel>();
        if (isMax)
        {
            labelLevel.text = "Lv.MAX";
            labelLevel.applyGradient = true;
            labelLevel.gradientBottom = MBConstUI.characterMaxLevelLabel_gradientBottom;
            labelLevel.gradientTop = MBConstUI.characterMaxLevelLabel_gradientTop;
        }
        else
        {
            labelLevel.text = String.Format("Lv.{0}", lv);
            labelLevel.applyGradient = false;
            labelLevel.color = MBConstUI.characterLevelLabel_color;
        }
    }

    public void SetGrade(string str_Name)
    {
        if(obj_CharGradeText != null)
        {
            MBUtil.SetTextMultiLabel(obj_CharGradeText, str_Name);
        }
        str_Name = str_Name.ToLower();
    }

    public void SetNation(string str_Name)
    {
        UISprite sprite = spr_CharNationImg;
        sprite.spriteName = str_Name;
    }

	/// <summary>
	/// Hides the ally row, fills at most as many flags as there are sprite slots, and shows the row
	/// when the chess man has any ally.
	/// </summary>
	public void SetAllyNation(MBChessMan obj_SrcChessMan)
	{
		if (m_objAllyParent != null)
		{
			m_objAllyParent.SetActive(false);
		}

        if (obj_SrcChessMan.m_listAllyNation != null)
        {
            for (int i = 0; i < obj_SrcChessMan.m_listAllyNation.Count; i++)
            {
                if (i < m_listAllyNation.Count && m_listAllyNation[i] != null)
                {
                    m_listAllyNation[i].spriteName = MBNationData.GetNationSpriteName((MB_NATION)obj_SrcChessMan.m_listAllyNation[i]);
                }
            }

            if (obj_SrcChessMan.m_listAllyNation.Count > 0)
            {
                if (m_objAllyParent != null)
                {
                    m_objAllyParent.SetActive(true);
                }
            }
        }

        
	}

    /// <summary>
    /// Rank 1 turns the best effect on (subject to the Android performance limit) and any other
    /// rank turns it off.
    /// </summary>
    public void SetRank(int n_Src)
    {
        MBNGUIUtil.SetLabelText(obj_Rank, n_Src.ToString());

        if (1 == n_Src)
        {
            SetBestEffectVisible(true);
        }
        else
        {
            SetBestEffectVisible(false);
        }
    }

    public void OnScaleUp(bool blnSrc)
    {
    }
    public void SetCurrent(bool blnSrc)
    {
        if (null != obj_Current)
        {
            obj_Current.SetActive(blnSrc);
            OnScaleUp(blnSrc);
        }
    }
    /// <summary>
    /// Toggles the current-turn effect only when its state differs.
    /// </summary>
    public void SetDirectCurrent(bool blnSrc, float fScale = 1.0f)
    {
        if (null != obj_Current)
        {
            if (obj_Current.activeSelf != blnSrc)
            {
                obj_Current.SetActive(blnSrc);
            }
        }
    }

    void SetActiveCurrent()
    {
        obj_Current.SetActive(true);
    }

    /// <summary>
    /// Gives the next skill slot's position: a fixed x per corner minus 55 per active skill child,
    /// with y and z from the panel plus the skill root. For example, ORDER_0 with two active skills
    /// gives x -603.
    /// </summary>
    public Vector3 GetSkillPos()
    {
        Vector3 rank = base.gameObject.transform.localPosition;
        Vector3 skill = skillObj.transform.localPosition;
        int count = 0;
        for (int i = 0; i < skillObj.transform.childCount; i++)
        {
            if (skillObj.transform.GetChild(i).gameObject.activeSelf)
            {
                count++;
            }
        }
        float continueSpace = 55.0f;

        float firstPosX = 0.0f;
        switch (m_ChessMan.e_UserInfoOrder)
        {
            case MB_CHESSMAN_USERINFO.ORDER_0:
                firstPosX = -493.0f;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_1:
                firstPosX = 750.0f;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_2:
                firstPosX = 750.0f;
                break;
            case MB_CHESSMAN_USERINFO.ORDER_3:
                firstPosX = -493.0f;
                break;
        }

        Vector3 position = new Vector3(firstPosX - (count * continueSpace), rank.y + skill.y, rank.z + skill.z);
        return position;
    }

	public void ShowFirstTurnMark()
	{
		if (null != m_goFirstTurn)
		{
			m_goFirstTurn.SetActive(true);
		}
	}
	public void OffFirstTurnMark()
	{
		if (null != m_goFirstTurn)
		{
			m_goFirstTurn.SetActive(false);
		}
	}
    /// <summary>
    /// 개발 - 캐릭터, 주사위 스킬 수치 Debug
    /// </summary>
    public void HideDebugSkillValue()
    {
        if (m_debugValueObj != null)
            m_debugValueObj.SetActive(false);
    }
    /// <summary>
    /// Builds a table with a header row, then one row per skill: stat name, gauge, weight and
    /// applied value. The weight is nConstValue times 0.01, so 150 prints "1.50". For the FRIENDS
    /// stat with id 2 the applied value is also scaled by 0.01, and the last row has no line break.
    /// </summary>
    private string GetDebugSkillValueString(DebugSkillValue[] _skillValues , MB_STAT_TYPE _eStatType)
    {
        StringBuilder szDebugValue = new StringBuilder();
        szDebugValue.AppendLine("스킬명 | pt | 가중치 | 적용값");
        for (int i = 0; i < _skillValues.Length; i++)
        {

            if (_eStatType == MB_STAT_TYPE.FRIENDS)
            {
                szDebugValue.Append(MBUtil.GetCharacterStatText((MB_CHARACTER_STAT)_skillValues[i].nSkillID)).Append(" | ");
            }
            else if (_eStatType == MB_STAT_TYPE.DICE)
            {
                szDebugValue.Append(MBUtil.GetDiceStatText((MB_DICE_STAT)_skillValues[i].nSkillID)).Append(" | ");
            }
            szDebugValue.Append(_skillValues[i].nGagueValue).Append(" | ").AppendFormat("{0:f2}", _skillValues[i].nConstValue * 0.01).Append(" | ");
            int oriApplyValue = _skillValues[i].nApplyValue;
            if (_eStatType == MB_STAT_TYPE.FRIENDS && _skillValues[i].nSkillID == 2)
            {
                float applyValue = oriApplyValue * 0.01f;
                if (i != _skillValues.Length - 1)
                {
                    szDebugValue.AppendFormat("{0:f2}", applyValue).AppendLine();
                }
                else if (i == _skillValues.Length - 1)
                {
                    szDebugValue.AppendFormat("{0:f2}", applyValue);
                }
            }
            else if (i != _skillValues.Length - 1)
            {
                szDebugValue.AppendLine(oriApplyValue.ToString());
            }
            else if (i == _skillValues.Length - 1)
            {
                szDebugValue.Append(_skillValues[i].nApplyValue.ToString());
            }
            
        }
        return szDebugValue.ToString();
    }
    /// <summary>
    /// Loads the debug prefab once under DebugSkillValueParent on layer 17; a reactivated panel is
    /// first reset to a centered pivot. It then fills the text with the character table, pivoted by
    /// this panel's corner.
    /// </summary>
    public void ShowDebugCharSkillValue()
    {
        if (DebugSkillValueParent == null)
            return;
        if (m_stDebugCharSkillValues == null)
            return;

        StringBuilder szDebug = new StringBuilder();
        if (m_debugValueObj == null)
        {
            szDebug.Append(MBResConst.LOCAL_ASSET_BUNDLE_PATH)
                .Append("Prefab/InGame/Debug_SkillValue");
            m_debugValueObj = MBUtil.LoadPrefabOrigTransform(szDebug.ToString(), DebugSkillValueParent);
            NGUITools.SetLayer(m_debugValueObj, 17);
        }
        else
        {
            if (m_debugValueObj.activeSelf == false)
            {
                m_debugValueObj.SetActive(true);
                m_debugValueObj.GetComponent<Debug_SkillValue>().Description.pivot = UIWidget.Pivot.Center;
                m_debugValueObj.GetComponent<Debug_SkillValue>().Description.transform.localPosition = Vector3.zero;
            }
        }

        // Without the Debug_SkillValue component the object is destroyed and nothing is shown.
        if (m_debugValueObj.GetComponent<Debug_SkillValue>() == null)
        {
            DestroyObject(m_debugValueObj);
            return;
        }
        szDebug.Length = 0;
        szDebug.AppendLine("[캐릭터]").Append(GetDebugSkillValueString(m_stDebugCharSkillValues, MB_STAT_TYPE.FRIENDS));
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.pivot = MBGameUserInfoManager.Instance().GetUserInfoPivot(m_ChessMan.e_UserInfoOrder);
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.transform.localPosition = Vector3.zero;
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.text = szDebug.ToString();
    }
    /// <summary>
    /// 개발 - 주사위 스킬 수치 Debug
    /// </summary>
    public void ShowDebugDiceSkillValue()
    {
        if (DebugSkillValueParent == null)
            return;
        if (m_stDebugDiceSkillValues == null)
            return;

        StringBuilder szDebug = new StringBuilder();
        if (m_debugValueObj == null)
        {
            szDebug.Append(MBResConst.LOCAL_ASSET_BUNDLE_PATH)
                .Append("Prefab/InGame/Debug_SkillValue");
            m_debugValueObj = MBUtil.LoadPrefabOrigTransform(szDebug.ToString(), DebugSkillValueParent);
            NGUITools.SetLayer(m_debugValueObj, 17);
        }
        else
        {
            if (m_debugValueObj.activeSelf == false)
            {
                m_debugValueObj.SetActive(true);
                m_debugValueObj.GetComponent<Debug_SkillValue>().Description.pivot = UIWidget.Pivot.Center;
                m_debugValueObj.GetComponent<Debug_SkillValue>().Description.transform.localPosition = Vector3.zero;
            }
        }

        if (m_debugValueObj.GetComponent<Debug_SkillValue>() == null)
        {
            DestroyObject(m_debugValueObj);
            return;
        }
        szDebug.Length = 0;
        szDebug.AppendLine("[주사위]").Append(GetDebugSkillValueString(m_stDebugDiceSkillValues, MB_STAT_TYPE.DICE));
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.pivot = MBGameUserInfoManager.Instance().GetUserInfoPivot(m_ChessMan.e_UserInfoOrder);
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.transform.localPosition = Vector3.zero;
        m_debugValueObj.GetComponent<Debug_SkillValue>().Description.text = szDebug.ToString();
    }
}
