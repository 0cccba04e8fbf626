/*
 * Shows the local player's fever gauge and swaps it for a fever dice button once the gauge reaches
 * 1000, which is displayed as 100%. Server updates come in through SetFeverGauge. Each increase
 * runs as one UpdateGauge coroutine: an effect flies from the player's current land, then the
 * water texture and percent label fill up. Updates that arrive while an animation is running are
 * queued, and Update replays them one per frame once idle. SettingTotalGauge_NoAction and
 * StopGaugeAction bypass the animation by clearing the queue and snapping to a server value.
 * posState decides whether this full widget or the mini widget is visible, and updates are
 * animated only in the eNormal position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class FMGameDiceFever : MonoBehaviour
{
    /// <summary>
    /// One deferred SetFeverGauge call, stored with its exact arguments so Update can replay it
    /// once the running gauge animation ends.
    /// </summary>
    public class GaugeAction
    {
        public MB_CHESSMAN eOrder;
        public eFEVER_GAUGE type;
        public int addGauge;
        public int extraGauge;
        public int totalGauge;
    }

    /// <summary>
    /// Where the widget currently sits. eNull is the default value, so the first
    /// SettingPosition_Normal call from Start passes its early-return guard.
    /// </summary>
    public enum eState
    {
        eNull,
        eNormal,
        eDiceButton
    }

    [Header("[피버주사위]")]
    public GameObject m_ObjFever;
    public Animator m_AnimFeverButton;
    public Animator m_AnimFeverGauge;
    public GameObject m_objReason;
    public UILabel m_lbAddGauge;
    public UILabel m_lbAddGaugeReason;
    public UILabel m_lbTotalGauge;
    public UITexture m_txtWaterGauge;
    public GameObject m_effFeverAddGauge;
    public Vector3 m_vNormalPosition;
    public Vector3 m_vDiceRollPosition;

    public GameObject m_buttonRoot;

    [Header("[알파]")]
    public List<UIWidget> listButtonWidget;
    public List<UIWidget> listGaugeWidget;
    public UIWidget m_wgGaugeHL;

    public GameObject m_objButtonEffectOn;
    public GameObject m_objButtonEffectReady;

    [Header("[피버 정보 팝업]")]
    public GameObject m_objInfoPopup;
    public GameObject m_objInfoPopup2;

    [Header("[피버주사위 미니]")]
    public FMGameDiceFeverMini m_miniFever;

    /// <summary>
    /// The water texture height is 0 when empty, and otherwise Y_MIN plus up to (Y_MAX - Y_MIN)
    /// pixels spread over 0..100 percent. With the defaults that is 1.2 pixels per percent, topping
    /// out at 142.
    /// </summary>
    public int m_nWaterGauge_Y_MIN = 22;
    public int m_nWaterGauge_Y_MAX = 142;
    public int m_nWaterGauge_X = 142;

    /// <summary>
    /// Filled by SetFeverGauge while an animation is busy, drained by Update, and cleared by
    /// StopGaugeAction whenever a value is forced.
    /// </summary>
    Queue<GaugeAction> m_queueGaugeAction = new Queue<GaugeAction>();

    // -------------------------------------
    int m_nTotalGaugeToSvr = 0;
    int m_nGauge;     // 실제 갯수(누적)
    /// <summary>
    /// Gauge value the fill animation starts from. CompleteResonObj resets it to 0 once the fill is
    /// done.
    /// </summary>
    int m_AnimGauge;  // 기존 수치
    /// <summary>
    /// Sum of base and extra gauge for the current animation, so the fill ends at m_AnimGauge +
    /// m_nAddGauge.
    /// </summary>
    int m_nAddGauge;  // 추가 갯수
    int m_nExtraGauge; // 추가 부스트 갯수.
    Vector3 m_vEffStart;

    /// <summary>
    /// Non-null while UpdateGauge is running. Together with m_isGaugeActionFlag it blocks new
    /// animations and routes updates into the queue.
    /// </summary>
    Coroutine gaugeUpdate;
    bool m_isGaugeActionFlag;
    /// <summary>
    /// True when the gauge was already full before this animation started. It suppresses the water
    /// refill and the "on" button celebration.
    /// </summary>
    bool m_isOverGauge;

    eState posState;

    /// <summary>
    /// Time.time when the tutorial balloon was shown, or 0 when it is hidden. Update uses a
    /// non-zero value to run the 5 second auto-close timer kept in fTutoDeltaTime.
    /// </summary>
    float m_fOpenTime = 0;
    float fTutoDeltaTime = 0;

    private void Awake()
    {
        // Registers this instance with the game manager so other systems can reach it.
        MBGamePlayManager.Instance().obj_GameDiceFever = this;
    }
    /// <summary>
    /// 초기화
    /// </summary>
    void Start()
    {
        // InitFever toggles activity by speed mode, but the object is then deactivated regardless,
        // and the gauge counters start at zero.
        InitFever();
        gameObject.SetActive(false);

        m_nGauge = 0;
        m_AnimGauge = 0;
        m_nAddGauge = 0;
        m_nExtraGauge = 0;
        m_nTotalGaugeToSvr = 0;

        SettingPosition_Normal();
    }
    /// <summary>
    /// 피버주사위 초기화
    /// </summary>
    public void InitFever()
    {
        // Resets the visuals to an empty gauge: both animators and the reason object hidden,
        // labels cleared, 0%, and a water texture of zero height. It does not touch the gauge
        // counters, so callers reset those themselves.
        gameObject.SetActive(MBGlobal.Instance().IsSpeed);
        m_objReason.SetActive(false);
        if (m_AnimFeverButton != null)
            m_AnimFeverButton.gameObject.SetActive(false);
        if (m_AnimFeverGauge != null)
            m_AnimFeverGauge.gameObject.SetActive(false);
        if (m_lbAddGaugeReason != null)
            m_lbAddGaugeReason.text = string.Empty;
        if (m_lbAddGauge != null)
            m_lbAddGauge.text = string.Empty;
        if (m_lbTotalGauge != null)
            m_lbTotalGauge.text = "0%";

        if (m_txtWaterGauge != null)
            MBWidgetUtil.SetDimensionSize(m_txtWaterGauge.gameObject, m_nWaterGauge_X, 0);
    }

    /// <summary>
    /// 주사위 버튼 활성화 여부.(전투전 UI 상황에 따라 KO)
    /// </summary>
    /// <returns></returns>
    public bool TriggerButtonOrGauge()
    {
        // Exactly one of gauge and button is left active, and the result tells the caller whether
        // the button state was chosen.
        bool bFever = (m_nGauge >= 1000);
        m_AnimFeverGauge.gameObject.SetActive(!bFever);
        m_AnimFeverButton.gameObject.SetActive(bFever);
        return bFever;
    }

    #region ::: PUBLIC
    public bool IsFullGauge()
    {
        return (m_nGauge >= 1000);
    }

    public bool IsShowButton()
    {
        return m_AnimFeverButton.gameObject.activeSelf;
    }
    #endregion
    #region ::: 위치값
    /// <summary>
    /// 기본 피버 게이지 자리로 이동
    /// </summary>
    public void SettingPosition_Normal()
    {
        // Returning early makes repeated calls harmless. Without it the fade would be cancelled
        // and the "ready" trigger would replay every time.
        if (posState == eState.eNormal)
            return;

        posState = eState.eNormal;

        OpenFeverInfoPopup(false);
        ShowTutorialBalloon(false, string.Empty);
        HideFeverUI_Mini();
        m_buttonRoot.SetActive(true);
        transform.localScale = Vector3.one;
        transform.localPosition = m_vNormalPosition;
        transform.localRotation = Quaternion.identity;

        TriggerButtonOrGauge();
        // Cancels a HideFeverUI fade still in progress, which would otherwise keep pushing alpha
        // toward 0 after it is set back to 1.
        iTween.StopByName("alphaFever");
        UpdateAlpha_Fever(1);

        if (m_nGauge >= 1000)
        {
            m_AnimFeverButton.SetTrigger("ready");
        }
    }
    /// <summary>
    /// 주사위 버튼 자리로 이동
    /// </summary>
    public void SettingPosition_DiceButton()
    {
        // Hides the full widget at once and hands the current gauge to the mini widget, which
        // shows it in its place.
        if (posState == eState.eDiceButton)
            return;

        posState = eState.eDiceButton;

        OpenFeverInfoPopup(false);
        HideFeverUI_NoAction();     // 버튼 사라진건 다음턴에나.ㅜㅜ
        m_miniFever.SettingTotalGauge_NoAction(m_nGauge);
    }
    /// <summary>
    /// 버튼 사라짐 액션없이
    /// </summary>
    public void HideFeverUI_NoAction()
    {
        // Drops alpha to 0 at once, which also hides both button effects. HideFeverUI does the
        // same thing with a 0.5 second fade.
        UpdateAlpha_Fever(0);

        posState = eState.eNull;
        OpenFeverInfoPopup(false);
        m_buttonRoot.SetActive(false);
    }

    /// <summary>
    /// 화면 사라짐.
    /// </summary>
    public void HideFeverUI()
    {
        // The tween is named "alphaFever" so SettingPosition_Normal can stop it by that name.
        iTween.ValueTo(gameObject, iTween.Hash("from", 1f, "to", 0f, "easetype", iTween.EaseType.easeOutQuint,
        "onupdate", "UpdateAlpha_Fever", "time", 0.5f, "name", "alphaFever"));

        posState = eState.eNull;
        OpenFeverInfoPopup(false);
        m_buttonRoot.SetActive(false);
    }
    /// <summary>
    /// 미니멈 주사위 UI 숨김.
    /// </summary>
    public void HideFeverUI_Mini()
    {
        Debug.Log("@@@ HideFeverUI_Mini");
        if (m_miniFever != null)
            m_miniFever.HideFeverUI();
    }
    #endregion
    #region ::: 원격 패킷
    // 유저가 본인 게이지 확인 후, 원격으로 피버 게이지 갱신.
    public void SetFeverGauge(MB_CHESSMAN eOrder, eFEVER_GAUGE type, int addGauge, int extraGauge, int totalGauge)
    {
        // Only the local player's gauge is drawn, so updates for other players are ignored.
        if (MBChessManManager.Instance().GetLocalUser().e_Order == eOrder)
        {
            // 무조건 갱신
            m_nTotalGaugeToSvr = totalGauge;

            // 주사위 위치에 있을 경우, 액션 처리하지 않음.
            if (posState != eState.eNormal)
            {
                return;
            }

            // 게이지 업데이트 중 or 연출 Flag가 걸려있는 경우 다음 처리를 위해서 Queue에 넣음.
            if (gaugeUpdate != null || m_isGaugeActionFlag)
            {
                Debug.Log(string.Format("## Queue에 넣음. {0}", m_queueGaugeAction.Count));
                var action = new FMGameDiceFever.GaugeAction();
                action.eOrder = eOrder;
                action.type = type;
                action.addGauge = addGauge;
                action.extraGauge = extraGauge;
                action.totalGauge = totalGauge;
                m_queueGaugeAction.Enqueue(action);
                return;
            }

            // Units are tenths of a percent. For example, addGauge 150 with extraGauge 50 gives
            // nAddGauge 200, a 20% rise.
            int nAddGauge = addGauge + extraGauge;
            // 게이지 변화 없음 : 갯수가 같고, 게이지가 0이면.
            if ((m_nGauge == totalGauge) && (nAddGauge <= 0))
            {
                bool bFever = (m_nGauge >= 1000);
                bool IsShow = IsShowButton();
                if (bFever != IsShow)
                {
                    TriggerButtonOrGauge();

                    if (bFever)
                        m_AnimFeverButton.SetTrigger("ready");
                }
                return;
            }
            // 게이지 증가 없이 값만 셋팅 요청
            if (nAddGauge == 0)
            {
                SettingTotalGauge_NoAction(totalGauge);
                return;
            }
            // 게이지 증가 요청 들어옴.
            // Reason
            if (m_lbAddGaugeReason != null)
            {
                switch (type)
                {
                    case eFEVER_GAUGE.FEVERGAUGE_INIT:
                        m_lbAddGaugeReason.text = string.Empty;
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_PASSAGE:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_1;//지나감!
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_LANDMARK_FAIL:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_3;//랜드마크 세금
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_TAX:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_4;//세  금
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_PRISON:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_5;//감옥!
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_STEAL_LAND:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_6;//수상한 도주!
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_BDSLOT_FAIL:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_2;//건 물 세 금
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_LADDER_FAIL:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_7;//*Tip:유인책
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_BONUS_BUILDING:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_8;//Tip:보호준비
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_MULTI_BUILD:
                        m_lbAddGaugeReason.text = MBText.ingame_reason_fever_9;//월드 성장
                        break;
                }
                if (MBChessManManager.Instance().GetLocalUser() != null)
                {
                    // The reason popup is placed over the land the local player is standing on.
                    m_objReason.transform.position = MBChessManManager.Instance().GetLocalUser().GetCurrentLand().transform.position;
                }

            }
            // AddGauge
            if (m_lbAddGauge != null)
            {
                switch (type)
                {
                    case eFEVER_GAUGE.FEVERGAUGE_INIT:         // 초기화.
                        m_lbAddGauge.text = string.Empty;
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_PASSAGE:     // 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_LANDMARK_FAIL:     // 랜드마크 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_TAX:     // 세금 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_PRISON:     // 감옥?
                    case eFEVER_GAUGE.FEVERGAUGE_STEAL_LAND:     // 토지 뺏기
                    case eFEVER_GAUGE.FEVERGAUGE_BDSLOT_FAIL:     // 건물 슬롯 세금 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_LADDER_FAIL:     // 건물 슬롯 사다리 지나가기 
                    case eFEVER_GAUGE.FEVERGAUGE_BONUS_BUILDING:     // 건물 보호준비
                    case eFEVER_GAUGE.FEVERGAUGE_MULTI_BUILD: // 건물 월드 성장(건물팔기) -_-
                        // The extra portion is shown in a second color only when it reaches at
                        // least 1%. For example, addGauge 150 and extraGauge 50 give "15% +5%",
                        // while extraGauge 5 gives just "15%".
                        if (extraGauge / 10 > 0)
                        {
                            m_lbAddGauge.text = string.Format("[FFED00FF]{0}% [FF5858FF]+{1}%", addGauge / 10, extraGauge / 10);
                        }
                        else
                        {
                            m_lbAddGauge.text = string.Format("[FFED00FF]{0}%", addGauge / 10);
                        }
                        break;
                }
            }

            // 액션 이펙트 표시 위치 셋팅.
            if (m_effFeverAddGauge != null)
            {
                // A zero start position means no flying effect. FEVERGAUGE_INIT leaves it at zero,
                // and UpdateGauge checks for zero to skip the fly step.
                m_vEffStart = Vector3.zero;
                switch (type)
                {
                    case eFEVER_GAUGE.FEVERGAUGE_INIT:         // 초기화.
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_PASSAGE:     // 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_LANDMARK_FAIL:     // 랜드마크 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_TAX:     // 세금 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_PRISON:     // 감옥?
                    case eFEVER_GAUGE.FEVERGAUGE_BDSLOT_FAIL:     // 건물 슬롯 세금 지나가기
                    case eFEVER_GAUGE.FEVERGAUGE_LADDER_FAIL:     // 건물 슬롯 사다리 지나가기 
                    case eFEVER_GAUGE.FEVERGAUGE_BONUS_BUILDING:     // 건물 보호준비
                    case eFEVER_GAUGE.FEVERGAUGE_MULTI_BUILD: // 건물 월드 성장(건물팔기) -_-
                        if (MBChessManManager.Instance().GetLocalUser() != null)
                        {
                            m_vEffStart = MBChessManManager.Instance().GetLocalUser().GetCurrentLand().transform.position;
                        }
                        break;
                    case eFEVER_GAUGE.FEVERGAUGE_STEAL_LAND:     // 토지 뺏기
                        if (MBChessManManager.Instance().GetLocalUser() != null)
                        {
                            m_vEffStart = MBChessManManager.Instance().GetLocalUser().GetCurrentLand().transform.position;
                        }
                        break;
                }
                m_effFeverAddGauge.transform.position = m_vEffStart;
            }

            // The old value becomes the animation start and the new total is stored straight away,
            // so IsFullGauge and the popups see the final value even while the fill is still
            // running.
            m_AnimGauge = m_nGauge;
            m_nGauge = totalGauge;
            m_nAddGauge = nAddGauge;
            m_nExtraGauge = extraGauge;
            Debug.Log(string.Format ("## AnimG:{0} G:{1} AddG:{2} ExtraG:{3}", m_AnimGauge, m_nGauge, m_nAddGauge,m_nExtraGauge));
            m_isGaugeActionFlag = true;

            // Passing whether the gauge was already full before this update lets the coroutine
            // skip the refill and the "on" trigger when there is nothing new to show.
            gaugeUpdate = StartCoroutine(UpdateGauge(m_AnimGauge >= 1000));
        }
    }

    /// <summary>
    /// Sequence: the effect flies to the widget over 0.9s (the coroutine waits 0.8s); then a 0.5s
    /// tween after a 0.2s delay fills the water; then the button or gauge is updated. The busy
    /// markers are cleared only at the end, which lets Update release the next queued action.
    /// </summary>
    IEnumerator UpdateGauge(bool isOverGauge, System.Action complet = null)
    {
        Debug.Log(string.Format ("## 코루틴 시작"));
        m_isOverGauge = isOverGauge;
        // 1. 일단 이팩트를 이동.
        if (m_vEffStart != Vector3.zero && m_effFeverAddGauge != null)
        {
            Vector3 targetPos = transform.position;
            // 이펙트가 날라가는 동시에 추가적인 물 차오르기가 처리됨.
            iTween.MoveTo(m_effFeverAddGauge, iTween.Hash(
                "position",targetPos ,
                "time", 0.9f,
                "islocal", false,
                "easetype" , iTween.EaseType.easeOutQuint
            ));
            Debug.Log(string.Format ("### 피버 이팩트 목표점: {0} -> {1}", m_vEffStart,targetPos));
            m_effFeverAddGauge.SetActive(true);
            m_objReason.SetActive(true);
            yield return new WaitForSeconds(0.8f);
        }

        // 2. 피버 게이지 스케일 업  
        if (m_AnimFeverGauge != null) 
            m_AnimFeverGauge.SetTrigger("FeverUp");
        MBSoundManager.Instance().PlayOneEffect("fever_gauge");
        
        // 3. 피버 게이지 차오르기.
        iTween.ValueTo(gameObject , iTween.Hash ("from", 1f, "to", 0f,"easetype" , iTween.EaseType.linear,
                    "onupdate", "UpdateAlphaReasonObj", "time", 0.5f, "delay" , 0.2f,
                    "oncomplete", "CompleteResonObj"));

        // 0.7s matches the tween's 0.2s delay plus its 0.5s duration, so the steps below run once
        // the fill is done.
        yield return new WaitForSeconds(0.7f);
        if (complet != null) complet();
        yield return null;
        m_objReason.SetActive(false);

        if (m_lbAddGaugeReason != null)
            m_lbAddGaugeReason.text = string.Empty;
        if (m_lbAddGauge != null)
            m_lbAddGauge.text = string.Empty;


        bool bFever = TriggerButtonOrGauge();

        // false 증가한적 없음.
        if (bFever && m_nAddGauge > 0 && !m_isOverGauge)
        {
            MBSoundManager.Instance().PlayOneEffect("fever_gauge_max");
            m_AnimFeverButton.SetTrigger("on");

            LogDataForKakao data = new LogDataForKakao ();
            data.label = MBGamePlayManager.Instance ().m_eTypeChannel.ToString ();
            LogForKakao.SendActionLog (LogForKakao.eActionLog.fever_dice_on, data);
        }
        if (m_effFeverAddGauge != null)
        {
            Debug.LogRed ("게이지 이팩트 삭제!");
            m_effFeverAddGauge.SetActive(false);
        }
        yield return null;
        // The flag and the coroutine handle are cleared together, which is the signal Update waits
        // for before dequeuing.
        gaugeUpdate = null;

        m_isGaugeActionFlag = false;
    }
    /// <summary>
    /// 물게이지 업데이트 
    /// </summary>
    /// <param name="fValue"></param>
    void UpdateWaterGauge(float fValue)
    {
        // Interpolates in percent from m_AnimGauge toward m_AnimGauge + m_nAddGauge. For example,
        // with anim 600, add 250 and progress 0.5: (600 + 125) / 10 = 72.5, which is 87 pixels, so
        // the height is 22 + 87 = 109.
        float fCurrentValue = (m_AnimGauge + (m_nAddGauge * fValue)) / 10.0f;
        if (fCurrentValue >= 100)
            fCurrentValue = 100;

        if (m_txtWaterGauge != null)
        {
            float fValue2 = (m_nWaterGauge_Y_MAX - m_nWaterGauge_Y_MIN) / 100.0f;
            float fCurrentAmount = fValue2 * fCurrentValue;
            int nValue = System.Convert.ToInt32(fCurrentAmount);

            MBWidgetUtil.SetDimensionSize(m_txtWaterGauge.gameObject, m_nWaterGauge_X, (nValue == 0 ? 0 : m_nWaterGauge_Y_MIN + nValue));
        }
        if (m_lbTotalGauge != null)
        {
            // While animating, the label stops at 99% even when the value rounds to 100.
            // CompleteResonObj then writes the true m_nGauge / 10.
            if (System.Convert.ToInt32(fCurrentValue) >= 100)
            {
                m_lbTotalGauge.text = "99%";
            }
            else
            {
                // Convert.ToInt32 rounds half to even, so 72.5 is shown as 72 and 45.5 as 46.
                m_lbTotalGauge.text = string.Format("{0}%", System.Convert.ToInt32(fCurrentValue));
            }
        }
    }
    /// <summary>
    /// 물게이지 반값 
    /// </summary>
    /// <param name="fValue"></param>
    void UpdateAlphaReasonObj(float fValue)
    {
        // When the gauge was already full before the update, the water is left as it is.
        if (!m_isOverGauge)
        {
            UpdateWaterGauge(1f - fValue);
        }
    }
    /// <summary>
    /// 물게이지 셋팅 완료
    /// </summary>
    void CompleteResonObj()
    {
        // Resets the animation start point. The label below then shows the stored total using
        // integer division, so 995 shows as 99%.
        m_AnimGauge = 0;

        if (m_lbTotalGauge != null)
            m_lbTotalGauge.text = string.Format("{0}%", m_nGauge / 10);
    }
    /// <summary>
    /// 알파 셋팅
    /// </summary>
    /// <param name="fValue"></param>
    void UpdateAlpha_Fever(float fValue)
    {
        for (int i = 0; i < listButtonWidget.Count; i++)
        {
            MBWidgetUtil.SetAlpha(listButtonWidget[i].gameObject, fValue);
        }
        for (int i = 0; i < listGaugeWidget.Count; i++)
        {
            MBWidgetUtil.SetAlpha(listGaugeWidget[i].gameObject, fValue);
        }

        // The highlight widget follows the fade at 21.5% of the common alpha, so it never becomes
        // fully opaque.
        MBWidgetUtil.SetAlpha(m_wgGaugeHL.gameObject, fValue * 0.215f);

        // Button effects are switched off only at exactly 0, which is where both the instant hide
        // and the completed fade end.
        if (fValue == 0)
        {
            if (m_objButtonEffectOn != null)
                m_objButtonEffectOn.SetActive(false);
            if (m_objButtonEffectReady != null)
                m_objButtonEffectReady.SetActive(false);
        }
    }
    #endregion
    #region ::: 플레이어 행동
    /// <summary>
    /// 사용했다/못했다 체크를 받음. 버튼에서도 공용으로 사용.
    /// </summary>
    /// <param name="eOrder"></param>
    /// <param name="byError"></param>
    public void SetFeverAction(MB_CHESSMAN eOrder, byte byError, int totalGauge)
    {
        if (MBChessManManager.Instance().GetLocalUser().e_Order == eOrder)
        {
            // A zero error code means the fever was used. The gauge is spent completely, the dice
            // button switches to gauge mode, and the counters and visuals return to empty.
            if (byError == 0)
            {
                MBSoundManager.Instance().PlayOneEffect("fever_btn");
                Debug.Log(string.Format("피버 게이지로 전환"));
                if (MBGamePlayManager.Instance().obj_GameDiceButton != null)
                {
                    MBGamePlayManager.Instance().obj_GameDiceButton.SettingDiceGaugeMode(true);
                }

                if (m_miniFever != null)
                {
                    m_miniFever.SettingTotalGauge_NoAction(0);
                    HideFeverUI_Mini();
                }

                // The counters are reset directly instead of through SettingTotalGauge_NoAction,
                // so any queued or running gauge animation is not stopped here.
                m_nGauge = 0;
                m_AnimGauge = 0;
                m_nAddGauge = 0;
                m_nExtraGauge = 0;
                InitFever();

                LogDataForKakao data = new LogDataForKakao ();
                data.label = MBGamePlayManager.Instance ().m_eTypeChannel.ToString ();
                LogForKakao.SendActionLog (LogForKakao.eActionLog.fever_dice_use, data);
            }
            else
            {
                Debug.Log(string.Format("피버 사용 실패: {0}", byError));
                // 게이지 갯수를 서버와 별도로 맞춘다.
                if (m_nGauge != totalGauge)
                {
                    SettingTotalGauge_NoAction(totalGauge);
                    if (m_miniFever != null)
                    {
                        m_miniFever.SettingTotalGauge_NoAction(totalGauge);
                        if (posState != eState.eDiceButton)
                        {
                            HideFeverUI_Mini();
                        }
                    }
                }
            }
        }

    }
    // 주사위 확정
    public void OnDiceReady(MB_CHESSMAN eOrder, int totalGauge)
    {
        if (MBChessManManager.Instance().GetLocalUser().e_Order == eOrder)
        {
            // Skips the resync when the server total matches the last value received. That value
            // is set even when an animation was skipped, so this check can be true while the
            // display is still behind.
            if (m_nTotalGaugeToSvr == totalGauge)
            {
                return;
            }

            m_nTotalGaugeToSvr = totalGauge;
            SettingTotalGauge_NoAction(totalGauge);
        }
    }
    /// <summary>
    /// 피버 게이지 강제 셋팅
    /// </summary>
    /// <param name="totalGauge"></param>
    void SettingTotalGauge_NoAction(int totalGauge)
    {
        // 값이 변한것 없으면 셋팅 안함.
        if (m_nGauge == totalGauge)
            return;

        // Any running or queued animation is dropped, so an older fill cannot overwrite the forced
        // value afterward.
        StopGaugeAction();

        // 갑자기 혼란을 막기 위해.. 무조건 받았을 때 셋팅한다.
        float fValue = (totalGauge / 10.0f);
        int nValue = System.Convert.ToInt32(fValue);
        // Always switches to the gauge view, whatever the total, and leaves the button hidden.
        if (m_AnimFeverButton != null)
            m_AnimFeverButton.gameObject.SetActive(false);
        if (m_AnimFeverGauge != null)
            m_AnimFeverGauge.gameObject.SetActive(true);
        if (m_lbTotalGauge != null)
        {
            m_lbTotalGauge.text = string.Format("{0}%", nValue);
        }
        // 스케일 값
        if (m_txtWaterGauge != null)
        {
            float fValue2 = (m_nWaterGauge_Y_MAX - m_nWaterGauge_Y_MIN) / 100.0f;
            float fCurrentAmount = fValue2 * nValue;
            int nValue2 = System.Convert.ToInt32(fCurrentAmount);

            MBWidgetUtil.SetDimensionSize(m_txtWaterGauge.gameObject, m_nWaterGauge_X, (nValue2 == 0 ? 0 : m_nWaterGauge_Y_MIN + nValue2));
        }
        m_nGauge = totalGauge;
        m_nAddGauge = 0;
        m_nExtraGauge = 0;
    }
    /// <summary>
    /// 게이지 업데이트 코루틴 중지.
    /// </summary>
    void StopGaugeAction()
    {
        if (m_queueGaugeAction != null)
        {
            m_queueGaugeAction.Clear();
        }
        if (gaugeUpdate != null)
        {
            StopCoroutine(gaugeUpdate);
            gaugeUpdate = null;
        }

        m_isGaugeActionFlag = false;

        if (m_effFeverAddGauge != null)
        {
            iTween.Stop(m_effFeverAddGauge);
            Debug.LogRed("게이지 이팩트 삭제!!");
            m_effFeverAddGauge.SetActive(false);
        }
        if (gameObject != null)
        {
            // Also stops the fill tween and the "alphaFever" fade, since both run on this
            // GameObject.
            iTween.Stop(gameObject);
        }
    }
    #endregion

    #region ::: 튜토리얼
    // 튜토리얼
    public void ShowTutorialBalloon(bool bShow, string content = "", int type = 2)
    {
        // The balloon prefab is loaded lazily into the game UI the first time it is needed, and is
        // then shared through the game manager.
        string tutoName = MBGameDiceButton.GetEventTutorialResName();
        if (MBGamePlayManager.Instance().m_objEventTutorial == null)
        {
            MBGamePlayManager.Instance().m_objEventTutorial = MBUtil.LoadPrefabInitTransform(tutoName, MBGamePlayManager.Instance().m_SceneGame.m_objGameUI);
        }

        var target = MBGamePlayManager.Instance().m_objEventTutorial;
        target.SetActive(bShow);
        if (bShow)
            m_fOpenTime = Time.time;  // 닫는 기점.
        else
        {
            m_fOpenTime = 0;
            fTutoDeltaTime = 0;
        }
        if (m_miniFever != null)
        {
            // The mini widget cannot be clicked while the balloon is showing.
            m_miniFever.SetClickAble(!bShow);
        }

        FMBalloonEventTutorial script = target.GetComponent<FMBalloonEventTutorial>();
        if (script != null && bShow == true)
        {
            script.PlayAnimDiceButton(content, type);
        }
    }
    #endregion

    private void Update()
    {
        // 게이지 업데이트 중이 아니고 Queue에 데이터가 있다면 활성화
        if (m_queueGaugeAction != null && m_queueGaugeAction.Count > 0 && gaugeUpdate == null && m_isGaugeActionFlag == false)
        {
            Debug.Log(string.Format ("## Queue 처리로 진입."));
            GaugeAction gauge = m_queueGaugeAction.Dequeue();
            SetFeverGauge(gauge.eOrder, gauge.type, gauge.addGauge, gauge.extraGauge, gauge.totalGauge);
        }


        if (m_fOpenTime != 0)
        {
            fTutoDeltaTime += Time.deltaTime;
            // Closes the balloon after more than 5 seconds of accumulated frame time.
            if (fTutoDeltaTime > 5f) //5초 지나면 강제로 닫음,
            {
                m_fOpenTime = 0;
                fTutoDeltaTime = 0;
                ShowTutorialBalloon(false);
            }

            if (MBGamePlayManager.Instance().m_objEventTutorial != null)
            {
                var balloon = MBGamePlayManager.Instance().m_objEventTutorial.GetComponent<FMBalloonEventTutorial>();
                if (balloon != null)
                {
                    // A touch closes the balloon only while its first touch animation is visible,
                    // so earlier touches do not dismiss it.
                    if (balloon.m_listTouchAni[0].gameObject.activeSelf == true)  //탭 모션 나올때 터치하면 닫힘
                    {
                        if (Input.touchCount > 0)
                        {
                            ShowTutorialBalloon(false);
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 정보 팝업 오픈
    /// </summary>
    /// <param name="enable"></param>
    public void OpenFeverInfoPopup(bool enable)
    {
        // Info popups appear only in the normal position. A full gauge selects the second popup,
        // and the other one is always switched off.
        if (posState == eState.eNormal)
        {
            if (IsFullGauge())
            {
                m_objInfoPopup2.SetActive(enable);
                m_objInfoPopup.SetActive(false);
            }
            else
            {
                m_objInfoPopup2.SetActive(false);
                m_objInfoPopup.SetActive(enable);
            }
        }
        else
        {
            m_objInfoPopup.SetActive(false);
            m_objInfoPopup2.SetActive(false);
        }
    }
    /// <summary>
    /// 팝업을 탭할 경우
    /// </summary>
    public void OnClickedInfoPopup()
    {
        m_objInfoPopup.SetActive(false);
        m_objInfoPopup2.SetActive(false);
    }
    /// <summary>
    /// 피버 버튼을 터치
    /// </summary>
    public void OnClickedFeverAction()
    {
        if (!MBGlobal.Instance().IsSpeed)
        {
            Debug.Log("스피드전 아님.");
            return;
        }

        if (!MBGamePlayManager.Instance().IsMyTurn())
        {
            Debug.Log("내턴 아님.");
            // When the fever can't be used, the tap toggles whichever info popup matches the
            // current gauge state.
            OpenFeverInfoPopup((IsFullGauge() == true ? !m_objInfoPopup2.activeSelf: !m_objInfoPopup.activeSelf));
            return;
        }

        if (MBChessManManager.Instance().GetLocalUser() != null)
        {
            if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
            {
                Debug.Log("자동 진행중.");
                OpenFeverInfoPopup((IsFullGauge() == true ? !m_objInfoPopup2.activeSelf : !m_objInfoPopup.activeSelf));
                return;
            }
        }

        if (MBGamePlayManager.Instance().obj_GameDiceButton != null)
        {
            if (!MBGamePlayManager.Instance().obj_GameDiceButton.IsEnable())
            {
                Debug.Log("주사위 버튼 없음.");
                OpenFeverInfoPopup((IsFullGauge() == true ? !m_objInfoPopup2.activeSelf : !m_objInfoPopup.activeSelf));
                return;
            }

            // When the dice button is already being pressed, the popup is closed instead of
            // toggled.
            if (MBGamePlayManager.Instance().obj_GameDiceButton.m_bPressing || MBGamePlayManager.Instance().obj_GameDiceButton.IsPressed)
            {
                Debug.Log("주사위 이미 누르는중.");
                OpenFeverInfoPopup(false);
                return;
            }
        }
    }
}
