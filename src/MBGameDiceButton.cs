/*
 * Drives the in-game dice button: it shows and hides the button, gauge and arrows, turns a
 * press-and-hold into a gauge value, and sends that value to the server as the roll. Enable(true)
 * resets the timers through Visiable and fades the widgets in. Each frame, Update advances the
 * timers, fills the gauge while m_bPressing is held, and calls DicePress when the player waits too
 * long or is on auto play. OnPress starts a hold and OnRelease ends it; DicePress then encodes the
 * gauge with the session key stored by SetDiceEncryptValue, sends it after a short delay and calls
 * Enable(false). In speed mode, SettingDiceGaugeMode swaps in a second, fever set of widgets, and
 * the Get* accessors choose between the two sets, while ShowLandMoveCount labels the squares ahead
 * of the local piece from a prefab cached at Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MBGameDiceButton : MonoBehaviour
{
	public GameObject m_objArrowWhite;                  // 화살표 흰박스
	public GameObject m_objArrowColor;                  // 화살표 컬러박스

	public GameObject m_objButton;						// 주사위버튼

	public MBDiceGage m_diceGage;                           // 주사위 컬러게이지 UI
	public GameObject m_diceGageBG;                        // 주사위 게이지 배경

	public GameObject m_ObjEffect;                        // 주사위 효과(주사위 효과 및 계기판, 게이지) 
	public GameObject m_ObjOddEvenSelect;
    public GameObject m_ObjOddEvenButton1;
    public GameObject m_ObjOddEvenButton2;

	public UISlider m_ObjTimeBar;
	public GameObject m_ObjTimeBarBg;
    /// <summary>
    /// Highlight child "Img2" of each odd/even button, cached by SetButtonEvent and compared in
    /// OnOddEvenClick to tell which button was clicked.
    /// </summary>
    GameObject m_objoddActiveBtn1 = null;
    GameObject m_objoddActiveBtn2 = null;
	public GameObject m_ObjDice;
    public GameObject m_ObjTutorialGauge;               // 주사위 튜토리얼 게이지바 UI
	public GameObject m_ObjTutorialRoot;                // 주사위 튜토리얼 게이지바 루트


    [Header("[주사위피버]")]
    public GameObject m_objNormalGauge;                     // 일반 게이지 묶음 오브젝트
    public GameObject m_objFeverGauge;                      // 피버 묶음 오브젝트

    public GameObject m_objArrowWhite_fever;                // 화살표 흰박스
    public GameObject m_objArrowColor_fever;                // 화살표 컬러박스
    public MBDiceGage m_diceGage_fever;                     // 주사위 컬러게이지 UI
    public GameObject m_diceGageBG_fever;                   // 주사위 게이지 배경
    public GameObject m_objButton_fever;                    // 주사위 버튼
    /// <summary>
    /// Indexed by the chosen number minus two: entry 0 is shown for a pick of 2 and entry 10 for a
    /// pick of 12, as set in DicePress.
    /// </summary>
    public List<GameObject> m_listSelectFeverNum;           // 피버 주사위 최종 선택된 숫자 리스트

    /// <summary>
    /// Set only by SettingDiceGaugeMode; together with IsSpeed it decides which widget set the Get*
    /// accessors return.
    /// </summary>
    private bool m_bFeverMode = false;                      // 피버 모드 여부
    /// <summary>
    /// Raised by UseDoubleDiceItem and cleared by ShowNumberSelect, OnPress, the fever HUD step of
    /// Enable, and after a roll is sent in speed mode; while it is set, Enable hides the mini fever
    /// UI when the fever gauge is full.
    /// </summary>
    private bool m_bDoubleDiceItem = false;                 // 더블 주사위 아이템 사용여부
    private bool m_bFeverArrow = false;                      // 화살표 노출 여부

	/// <summary>
	/// Idle time since the button was shown; reaching the wait limits in Update triggers an
	/// automatic roll, and it is held at 0 every frame while the button is pressed.
	/// </summary>
	private float m_fDiceTimer;
	/// <summary>
	/// How long the current press has lasted; Update turns it into the gauge fill and zeroes it
	/// whenever the button is not held.
	/// </summary>
	private float m_fDicedurationTimer;
	/// <summary>
	/// Time since the button was shown; a held press is released automatically once this reaches
	/// the wait limit minus 0.2 s.
	/// </summary>
	private float m_fVisibleTimer;
    /// <summary>
    /// Time since the entry effect was switched on; Update compares it with the 1.5 s and 2 s
    /// thresholds.
    /// </summary>
    private float m_fEffectTimer;
	/// <summary>
	/// Current widget alpha, written by UpdageObjectAlpha; presses are refused below 0.9, and the
	/// timers only run when it is exactly 1.
	/// </summary>
	private float m_fAlpha;
	/// <summary>
	/// Set once a roll has been issued; it stops Update and further DicePress calls until
	/// Enable(true) clears it.
	/// </summary>
	private bool m_blnPressed;

	public bool IsFeverMode { get { return m_bFeverMode; } }
    
    public bool bFeverArrow
    {
        get { return m_bFeverArrow; }
        set { m_bFeverArrow = value; }
    }
	/// <summary>
	/// The setter only logs and stores when the value actually changes.
	/// </summary>
	public bool IsPressed { 
		get{ 
			return m_blnPressed; 
		}
		set{
			if(m_blnPressed != value){
				Debug.Log4(string.Format("### Dice Pressed: {0}", m_blnPressed));
				Debug.LogWarning (string.Format ("$$$$$$ Dice Pressed: {0}", m_blnPressed));
				m_blnPressed = value; 
			}
		}
	}

	/// <summary>
	/// Reports m_bShowButton, which Enable sets to its argument.
	/// </summary>
	public bool IsEnable()
	{
		return m_bShowButton;
	}

    DICE_BUTTON_TYPE m_emDiceButtonType;
    public DICE_BUTTON_TYPE emDiceButtonType
    {
        get { return m_emDiceButtonType; }
    }
    #region DiceGage Encrypt
    /// <summary>
    /// XOR mask shared by the gauge decode in SetDiceEncryptValue and the session key decode in
    /// DicePress.
    /// </summary>
    const byte ENCODE_DICE_KEY_MASK = (byte)0x8A;
    byte m_encryptDiceSessionKey;   // 서버에서 받아온 세션키
	/// <summary>
	/// In seconds, derived in SetDiceEncryptValue; Update compares it with m_fDiceTimer on the
	/// auto-roll path.
	/// </summary>
	float m_fStartValue;			// 게이지 시작값
	#endregion

    [Header("[멤버변수]")]
	public bool m_bPressing = false;
	public bool m_bPressButton = false;
    private MBDiceIdle m_diceIdle = null;
	/// <summary>
	/// Whether the button is live for this turn; DicePress and DiceNumberPress return early while
	/// it is false.
	/// </summary>
	private bool m_bShowButton;

	/// <summary>
	/// Decodes the gauge by XOR with the mask and scales it by 0.01 of USER_DICE_GAGE_TIME, so a
	/// decoded 50 gives a start value of half the gauge time. The session key is stored as
	/// received, still encoded, and is decoded only when a roll is sent. Any nonzero bOdden turns
	/// on the odd/even state.
	/// </summary>
	public void SetDiceEncryptValue(byte encryptDiceGage, byte encryptDiceSessionKey, byte bOdden)
    {
		// 주사위 게이지 복호화
		int diceGage = (int)(encryptDiceGage ^ ENCODE_DICE_KEY_MASK);
		m_fStartValue = diceGage * 0.01f * MBConst.USER_DICE_GAGE_TIME;
        Debug.Log(string.Format("### m_encryptDiceSessionKey:{0} -> encryptDiceSessionKey:{1}", m_encryptDiceSessionKey, encryptDiceSessionKey));
		m_encryptDiceSessionKey = encryptDiceSessionKey;

		m_bOdden = bOdden > 0 ? true : false;
    }

	public bool m_bDoubleNumber;
	/// <summary>
	/// 0 when no odd/even choice is made, and 1 or 2 for the first or second button; it is sent
	/// with the roll and reset to 0 by Enable(true).
	/// </summary>
	public int m_nOddenClickIdx;
	public bool m_bOdden;
	
	public bool IsLandClickAvailable()
	{
		if (!m_bShowButton) {
			return true;
		}

		return true;
	}
    
    /// <summary>
    /// Set once SettingDiceButtonAnchor has moved the button under the fever root, so the reparent
    /// happens only once.
    /// </summary>
    bool m_bSettingAnchor;

    /// <summary>
    /// Returns the fever gauge only when it is assigned, fever mode is on and the game is in speed
    /// mode; every other case falls back to the normal gauge. GetDiceGaugeBG, GetArrowWhite and
    /// GetArrowColor follow the same rule for their own widgets.
    /// </summary>
    public MBDiceGage GetDiceGauge()
    {
        if (m_diceGage_fever == null)
        {
            return this.m_diceGage;
        }

        if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
            return this.m_diceGage_fever;
        else
            return this.m_diceGage;
    }
    
    public GameObject GetDiceGaugeBG()
    {
        if (m_diceGageBG_fever == null)
        {
            return this.m_diceGageBG;
        }

        if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
            return this.m_diceGageBG_fever;
        else
            return this.m_diceGageBG;
    }

    public GameObject GetArrowWhite()
    {
        if (m_objArrowWhite_fever == null)
        {
            return this.m_objArrowWhite;
        }

        if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
            return this.m_objArrowWhite_fever;
        else
            return this.m_objArrowWhite;
    }

    public GameObject GetArrowColor()
    {
        if (m_objArrowColor_fever == null)
        {
            return this.m_objArrowColor;
        }

        if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
            return this.m_objArrowColor_fever;
        else
            return this.m_objArrowColor;
    }

    /// <summary>
    /// Unlike the other accessors, this always returns the normal button; SettingDiceGaugeMode
    /// shows or hides the fever button on its own.
    /// </summary>
    public GameObject GetButton()
    {
        return this.m_objButton;
    }

	/// <summary>
	/// Registers this instance with the play manager, scales the button by the main root scale, and
	/// starts fully transparent with both gauges hidden; Enable(true) later fades them in.
	/// </summary>
	void Awake ()
	{
		m_bPressing = false;

		// 게임 UI 매니져에 등록
		MBGamePlayManager.Instance().obj_GameDiceButton = this;

		m_fEffectTimer = 0;
		m_fDiceTimer = 0f;
		m_fDicedurationTimer = 0f;
        

        base.transform.localScale = new Vector3(base.transform.localScale.x * MBGlobal.Instance().v_MainRootScale.x, base.transform.localScale.y * MBGlobal.Instance().v_MainRootScale.x, base.transform.localScale.z);
		
        UpdageObjectAlpha(0);

        m_diceGage.gameObject.SetActive(false);
        m_diceGageBG.SetActive(false);

        if (m_diceGage_fever != null)
            m_diceGage_fever.gameObject.SetActive(false);
        if (m_diceGageBG_fever != null)
            m_diceGageBG_fever.SetActive(false);

        // Caches the odd/even highlight objects before any click can reach OnOddEvenClick.
        SetButtonEvent();
	}
	
    GameObject m_objLandNumber;
	/// <summary>
	/// Loads the step-number prefab for the board size, then caches each child so ShowLandMoveCount
	/// and GetLandNumberUIPos can look it up by name.
	/// </summary>
	void Start()
	{
		// Board sizes 8 and 9 get their own prefabs; any other size uses number2.
		string strLandPath = "number2";
		if (MBConst.BOARD_SIZE == 8)
			strLandPath = "number3";
		else if (MBConst.BOARD_SIZE == 9)
			strLandPath = "number4";

		m_objLandNumber = MBUtil.LoadPrefabOrigTransform(
			MBResConst.IN_GAME_PREFAB_PATH + strLandPath,
			MBGamePlayManager.Instance().m_SceneGame.m_objChessManOver,
			true,
			2);
		m_objLandNumber.transform.localScale = new Vector3( MBGlobal.Instance().v_MainRootScale.x, MBGlobal.Instance().v_MainRootScale.y, 1f );

		#region LandNumberObject Caching
		if (m_objLandNumber != null) 
		{
			// Each child must hold one inner object that carries an Animator, a TweenPosition and
			// a TweenScale, with children named bg, light and number; a missing bg, light or
			// number child throws, and Add throws if two children share a name.
			for(int i=0;i<m_objLandNumber.transform.childCount;i++)
			{
				GameObject obj = m_objLandNumber.transform.GetChild(i).gameObject;
				LandNumberObject stLandNumberObj = new LandNumberObject ();
				stLandNumberObj.objRoot = obj;

                Transform trNumber = obj.transform.GetChild(0);

				stLandNumberObj.animBuff = trNumber.GetComponent<Animator>();
				stLandNumberObj.tweenPos = trNumber.GetComponent<TweenPosition>();
				stLandNumberObj.tweenScale = trNumber.GetComponent<TweenScale>();
				stLandNumberObj.sprBg = trNumber.Find("bg").GetComponent<UISprite>();
				stLandNumberObj.sprLight = trNumber.Find("light").GetComponent<UISprite>();
				stLandNumberObj.lbText = trNumber.Find("number").GetComponent<UILabel>();

				// Keyed by child name, such as number5, which is the form ShowLandMoveCount builds
				// from a square id.
				m_listLandNumber.Add(obj.name, stLandNumberObj);
			}
		}
		#endregion

        
        m_ObjEffect.SetActive(false);

		// With diceNumber 0 this only hides every step number.
		ShowLandMoveCount(false);

        SettingDiceButtonAnchor();

        // m_bFeverMode starts false, so this call returns at once unless the mode was changed
        // earlier.
        SettingDiceGaugeMode(false);

	}

    /// <summary>
    /// Runs only in speed mode and only once: it disables the UIWidget and FMCurvedPanel on this
    /// object, then moves the object under the scene's fever root so it follows that root's
    /// rotation and animation.
    /// </summary>
    void SettingDiceButtonAnchor()
    {
        if (MBGlobal.Instance().IsSpeed && MBUtil.GetScene013Game() != null && !m_bSettingAnchor && MBUtil.GetScene013Game().m_objDiceFeverRoot != null)
        {
            if (this.GetComponent<UIWidget>() != null)
                this.GetComponent<UIWidget>().enabled = false;
            if (this.GetComponent<FMCurvedPanel>() != null)
                this.GetComponent<FMCurvedPanel>().enabled = false;

            transform.parent = MBUtil.GetScene013Game().m_objDiceFeverRoot.transform;

            m_bSettingAnchor = true;
        }
    }

    /// <summary>
    /// Switches between the normal and fever gauges; a call with the current mode does nothing. In
    /// speed mode it toggles the gauge groups and fever button, resets the gauge when entering
    /// fever, and calls FeverSetting on the local piece (on entry only on that user's turn);
    /// outside speed mode it forces normal mode whatever the argument.
    /// </summary>
    public void SettingDiceGaugeMode(bool fever)
    {
        if (m_bFeverMode == fever)
            return;

        // Clearing this lets OnPress accept presses again in speed mode.
        MBUserInfo.Instance.m_bSendFeveraction = false;

        if (MBGlobal.Instance().IsSpeed)
        {
            if (m_objNormalGauge != null)
                m_objNormalGauge.SetActive(!fever);
            if (m_objFeverGauge != null)
                m_objFeverGauge.SetActive(fever);
            if (m_objButton_fever != null)
                m_objButton_fever.SetActive(fever);

            m_bFeverMode = fever;
            m_bFeverArrow = fever;

            Debug.Log(string.Format("피버 주사위 게이지 적용: {0}", fever.ToString()));
            if (m_bFeverMode)
            {
                // GetDiceGauge now returns the fever gauge, because m_bFeverMode was just set.
                GetDiceGauge().InitGage();
                GetDiceGauge().gameObject.SetActive(true);
                GetDiceGaugeBG().SetActive(true);

                if (MBChessManManager.Instance().GetLocalUser() != null && MBGamePlayManager.Instance().IsMyTurn())
                {
                    MBChessManManager.Instance().GetLocalUser().FeverSetting(true);
                }

                // 전체 게이지가 찼을때, 튜토리얼이면 튜토
                if(MBGamePlayManager.Instance().obj_GameDiceFever.IsFullGauge())
                {
                    int eventTutorial = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.FeverDiceGauge));

                    eventTutorial = MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.FeverDiceGauge) == true ? 1 : 0;

                    if (MBConst.EVENT_TUTORIAL_ENABLE && eventTutorial == 0)
                    {
                        MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.FeverDiceGauge, -1);
                        MBGamePlayManager.Instance().obj_GameDiceFever.ShowTutorialBalloon(true, MBText.tutorial_ingame_event_fever2, 3);
                        PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.FeverDiceGauge), 1);
                    }
                }
            }
            else if (MBChessManManager.Instance().GetLocalUser() != null)
            {
                MBChessManManager.Instance().GetLocalUser().FeverSetting(false);
            }
            
        }
        else
        {
            // 일반모드
            if (m_objNormalGauge != null)
                m_objNormalGauge.SetActive(true);
            if (m_objFeverGauge != null)
                m_objFeverGauge.SetActive(false);
            if (m_objButton_fever != null)
                m_objButton_fever.SetActive(false);

            m_bFeverMode = false;
            m_bFeverArrow = false;
        }
    }

    public void DiceGaugeView(bool bView)
    {
    }

    void DiceGauseSet(float fGaugeValue)
    {
    }

	//튜토리얼 말풍선 보여주기
	public float ShowTutorialBalloon(bool bShow, int index, int diceNum = 0)
	{
		string eventTuto = GetEventTutorialResName();

		if (MBGamePlayManager.Instance().m_objEventTutorial == null)
			MBGamePlayManager.Instance().m_objEventTutorial = MBUtil.LoadPrefabInitTransform(eventTuto, MBGamePlayManager.Instance().m_SceneGame.m_objGameUI);

        GameObject objEventTutorial = MBGamePlayManager.Instance().m_objEventTutorial;

		objEventTutorial.SetActive(bShow);

        if (bShow == false)
        {
            m_ObjTutorialGauge.SetActive(false);
        }

        FMBalloonEventTutorial objTutorial = objEventTutorial.GetComponent<FMBalloonEventTutorial>();
		if (objTutorial != null && bShow)
		{
			if (index == 0)
			{
				objTutorial.PlayAnimDiceButton(MBText.tutorial_ingame_event_dicecontrol1_new2, index);
			}
			else if(index == 1)
			{
                int iDiceNum = 1;
                // Groups of three: a diceNum of 8 gives group 3 and plays Tutorial_Gage_Fx_ani_3;
                // values outside 1 to 12 use group 1.
                if (diceNum >= 1 && diceNum <= 3) { iDiceNum = 1; }
                else if (diceNum >= 4 && diceNum <= 6) { iDiceNum = 2; }
                else if (diceNum >= 7 && diceNum <= 9) { iDiceNum = 3; }
                else if (diceNum >= 10 && diceNum <= 12) { iDiceNum = 4; }
                else { iDiceNum = 1; }

                objTutorial.PlayAnimDiceButton(MBText.tutorial_ingame_event_dicecontrol2_new2, index);

                Animator animGauge = m_ObjTutorialGauge.GetComponent<Animator>();
                m_ObjTutorialGauge.SetActive(bShow);
                string animName = string.Format("Tutorial_Gage_Fx_ani_{0}", iDiceNum);
                animGauge.Play(animName, 0, 0);
                return MBUtil.GetPlayTimeInAnimator(animGauge, animName, MBConst.EVENT_TUTORIAL_WAIT_TIME);
			}
		}

		return MBConst.EVENT_TUTORIAL_WAIT_TIME;
	}

	#region [피버] 회전 애니메이션

    public static string GetEventTutorialResName()
    {
        return string.Format("{0}Text_Event_Tutorial_new", MBResConst.IN_GAME_PREFAB_PATH);
    }

	/// <summary>
	/// Enables the fever root's Animator, rebinds it and plays the named clip; does nothing outside
	/// speed mode or when the fever HUD, the scene or the root is missing.
	/// </summary>
	void RotationAnim(string animName = "")
	{
		if (MBGlobal.Instance().IsSpeed &&
			MBGamePlayManager.Instance().obj_GameDiceFever != null &&
			MBGamePlayManager.Instance().m_SceneGame != null &&
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot != null)
		{
			var anim = MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot.GetComponent<Animator>();
			if (anim != null)
			{
				anim.enabled = true;
				anim.Rebind();
				anim.Play(animName);
			}
		}
	}

	/// <summary>
	/// True when layer 0 of the fever root's Animator is in the named state; false if any of the
	/// required objects is missing. Enable uses this to play the out clip only after the in clip.
	/// </summary>
	bool IsRotationAniName(string animName)
	{
		if (MBGlobal.Instance().IsSpeed &&
			MBGamePlayManager.Instance().obj_GameDiceFever != null &&
			MBGamePlayManager.Instance().m_SceneGame != null &&
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot != null)
		{
			var anim = MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot.GetComponent<Animator>();
			if (anim != null)
			{
				return anim.GetCurrentAnimatorStateInfo(0).IsName(animName);
			}
		}

		return false;
	}
	#endregion

    /// <summary>
    /// Only sets the flag; Enable consumes it the next time the button is shown with arrows
    /// running.
    /// </summary>
    public void UseDoubleDiceItem()
    {
        Debug.Log("@@@ 인게임 더블주사위 아이템 사용");

        m_bDoubleDiceItem = true;
    }

    /// <summary>
    /// Switches to number-select mode: hides the roll button, dice and gauge, returns the fever HUD
    /// to its normal place and opens the number-select popup. In this mode Update does not drive
    /// the gauge, and the wait-based auto roll also waits for USER_DICE_WAIT_TIME.
    /// </summary>
    public void ShowNumberSelect()
    {
        m_emDiceButtonType = DICE_BUTTON_TYPE.NUMBER_SELECT;
        GetButton().SetActive(false);
        m_ObjDice.SetActive(false);
        GetDiceGauge().gameObject.SetActive(false);
        GetDiceGaugeBG().SetActive(false);

        if( MBGlobal.Instance().IsSpeed &&
            MBGamePlayManager.Instance().obj_GameDiceFever != null)
        {
            MBGamePlayManager.Instance().obj_GameDiceFever.SettingPosition_Normal();
            MBGamePlayManager.Instance().obj_GameDiceFever.HideFeverUI_Mini();
        }
        m_bDoubleDiceItem = false;

        int nCurMBLandID = MBGamePlayManager.Instance().GetCurrentChessMan().n_LandId;
        nCurMBLandID = MBLandManager.Instance().GetNextLandId(nCurMBLandID);

        // 숫자선택 플레이중
        MBInGamePopupUi dice_num_pop = MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.DICE_NUM_SELECT, true, true, false);
        dice_num_pop.PopupSetting(dice_num_pop.m_eType, -1, true, true);
    }

    /// <summary>
    /// Odd/even mode: hides the button, dice and gauge and clears m_bDoubleNumber; the choice
    /// itself arrives through OnOddEvenClick.
    /// </summary>
    public void ShowOddEvenSelect()
    {
        m_emDiceButtonType = DICE_BUTTON_TYPE.ODDEVEN_SELECT;
        GetButton().SetActive(false);
        m_ObjDice.SetActive(false);
        GetDiceGauge().gameObject.SetActive(false);
        GetDiceGaugeBG().SetActive(false);
        m_bDoubleNumber = false;
    }

    private void SetButtonEvent()
    {
        if (m_ObjOddEvenButton1 != null)
            m_objoddActiveBtn1 = m_ObjOddEvenButton1.transform.Find("Img2").gameObject;
        if (m_ObjOddEvenButton2 != null)
            m_objoddActiveBtn2 = m_ObjOddEvenButton2.transform.Find("Img2").gameObject;
    }

    /// <summary>
    /// Toggles the clicked button's Img2 highlight, clears the other button's highlight, then
    /// records which one is left lit: 1 for the first, 2 for the second, 0 for neither. Needs
    /// SetButtonEvent to have cached both highlights.
    /// </summary>
    public void OnOddEvenClick(GameObject obj)
    {
        bool selectValue = ( obj.transform.Find("Img2").gameObject.activeSelf ) ? false : true;

        obj.transform.Find("Img2").gameObject.SetActive(selectValue);

        GameObject goActiveBtn = obj.transform.Find("Img2").gameObject;

        if (m_objoddActiveBtn1 == goActiveBtn)
        {
            if(obj.activeSelf)
                m_objoddActiveBtn2.SetActive(false);
        }
        else
        {
            if (obj.activeSelf)
                m_objoddActiveBtn1.SetActive(false);
        }

        if (m_objoddActiveBtn1.activeSelf)
            m_nOddenClickIdx = 1;
        else if (m_objoddActiveBtn2.activeSelf)
            m_nOddenClickIdx = 2;
        else
            m_nOddenClickIdx = 0;
    }

	/// <summary>
	/// Destroys the idle dice object created by AddUserDiceIdle.
	/// </summary>
	void OnDestroy()
    {
	    if (null != m_diceIdle)
        {
            Destroy(m_diceIdle.gameObject);
        }
    }

	/// <summary>
	/// Loads the idle animation prefab of the equipped dice under m_ObjDice, puts it and its
	/// children on layer 17, and leaves it inactive; does nothing if one is already loaded or no
	/// dice is equipped.
	/// </summary>
	private void AddUserDiceIdle()
	{
		if (null == m_diceIdle)
		{
			MBUserInfo user = MBUserInfo.Instance;
			if (null == user.usingDice)
				return;

			string diceIdlePath = MBResConst.dice_idle + "/" + user.usingDice.GetDiceData().m_strAniFileReady;
			GameObject obj = MBUtil.LoadPrefabOrigTransform(diceIdlePath, m_ObjDice, true, 2);
			MBUtil.SetLayerIncludeChild(obj, 17);
			m_diceIdle = obj.GetComponent<MBDiceIdle>();
			obj.SetActive(false);
		}
	}

	/// <summary>
	/// Called every frame by the iTween fades in Enable with the interpolated value. Tints every
	/// normal widget, and each assigned fever widget, white with that alpha, and stores it in
	/// m_fAlpha for the press and timer checks.
	/// </summary>
	public void UpdageObjectAlpha(float fAlpha){
		MBWidgetUtil.SetColor(m_objArrowWhite, new Color(1, 1, 1, fAlpha));
		MBWidgetUtil.SetColor(m_objArrowColor, new Color(1, 1, 1, fAlpha));
		MBWidgetUtil.SetColor(m_diceGage.gameObject, new Color(1, 1, 1, fAlpha));
		MBWidgetUtil.SetColor(m_diceGageBG, new Color(1, 1, 1, fAlpha));
		MBWidgetUtil.SetColor(m_objButton, new Color(1, 1, 1, fAlpha));

        if (m_objArrowWhite_fever != null)
		    MBWidgetUtil.SetColor(m_objArrowWhite_fever, new Color(1, 1, 1, fAlpha));
        if (m_objArrowColor_fever != null)
		    MBWidgetUtil.SetColor(m_objArrowColor_fever, new Color(1, 1, 1, fAlpha));
        if (m_diceGage_fever != null)
    		MBWidgetUtil.SetColor(m_diceGage_fever.gameObject, new Color(1, 1, 1, fAlpha));
        if (m_diceGageBG_fever != null)
    		MBWidgetUtil.SetColor(m_diceGageBG_fever, new Color(1, 1, 1, fAlpha));
        if (m_objButton_fever != null)
    		MBWidgetUtil.SetColor(m_objButton_fever, new Color(1, 1, 1, fAlpha));

		m_fAlpha = fAlpha;
	}

	/// <summary>
	/// Rotates the fever root about z by -55 degrees per unit: 1 gives -55 and 0.5 gives -27.5.
	/// Runs in speed mode only.
	/// </summary>
	public void UpdateRotationRoot(float fValue)
	{
		if (false == MBGlobal.Instance().IsSpeed)
			return;

		if (MBGamePlayManager.Instance().m_SceneGame != null &&
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot != null)
		{
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot.transform.localRotation = Quaternion.Euler(0, 0, (-55f * fValue));
            Debug.Log(string.Format("주사위 버튼 각도: {0}", (-55f * fValue)));
        }
	}

	/// <summary>
	/// Undoes UpdateRotationRoot and restores the root panel to full alpha.
	/// </summary>
	public void InitRotationRoot()
	{
		if (false == MBGlobal.Instance().IsSpeed)
			return;

		if (MBGamePlayManager.Instance().m_SceneGame != null &&
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot != null)
		{
			MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot.transform.localRotation = Quaternion.identity;

            UIPanel objDiceFeverRootPanel = MBGamePlayManager.Instance().m_SceneGame.m_objDiceFeverRoot.GetComponent<UIPanel>();
            if (objDiceFeverRootPanel != null)
            {
                objDiceFeverRootPanel.alpha = 1;
            }
		}
	}

    /// <summary>
    /// Runs in a fixed order: entry-effect timing or idle timers, then the order-select shortcut,
    /// then the auto-roll and auto-release checks, then the gauge fill. Nothing runs once IsPressed
    /// is set.
    /// </summary>
    void Update()
	{
		if (IsPressed == true) return;

        // While the entry effect is active the idle timers are frozen: the idle dice stays off for
        // 1.5 s and is on from 1.5 s to 2 s, after which the effect object is passed to
        // MBUtil.DestroyImmediateObject.
        if( m_ObjEffect != null && m_ObjEffect.activeSelf)
        {
            m_fEffectTimer += Time.deltaTime;

            if(m_fEffectTimer >= 2)
            {
                MBUtil.DestroyImmediateObject(m_ObjEffect);
            }
            else if (m_fEffectTimer >= 1.5f)
            {
                if(m_diceIdle != null)
                    m_diceIdle.Enable(true);
            }else
            {
                if(m_diceIdle != null)
                    m_diceIdle.Enable(false);
            }
        }
        else if (m_fAlpha == 1)
        {
			if (null == MBGamePlayManager.Instance().m_objTutorialManager || false == MBGamePlayManager.Instance().m_objTutorialManager.IsActive()) {
                m_fDiceTimer += Time.deltaTime;
                m_fDicedurationTimer += Time.deltaTime;
                m_fVisibleTimer += Time.deltaTime;
            }
		}

        // 성별 선택중
        if(MBGamePlayManager.Instance().m_objGameOrderSelect != null)
        {
            if (MBGamePlayManager.Instance().m_objGameOrderSelect.m_blnLocalUserSelected == false &&
                m_fDiceTimer >= MBConst.USER_DICE_WAIT_TIME)
            {
                if (m_bPressing == false)
                    MBGamePlayManager.Instance().IncreaseAutoCount();
                DicePress();
            }
            return ;
        }

		// Speed mode uses a fixed 10 s wait instead of DICE_ROLL_SELECT_TIME.
		float fWaitTimer = MBConst.DICE_ROLL_SELECT_TIME;
		if (MBGlobal.Instance().IsSpeed)
		{
			fWaitTimer = 10f;
		}

		// 자동 롤링인지 체크 후 자동 롤링일 경우 숫자 선택을 랜덤으로 돌린다.
        if ((MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsAutoPlay) ||
            (GetButton().activeSelf == false && emDiceButtonType != DICE_BUTTON_TYPE.NUMBER_SELECT))
        {
            if ((m_fDiceTimer >= m_fStartValue && m_encryptDiceSessionKey != 0) ||
            	(m_fDiceTimer >= 0.1f))
			{
                if (emDiceButtonType == DICE_BUTTON_TYPE.NUMBER_SELECT)
                {
                    MBLandManager.Instance().ChangeLandColorTravel(true);
                }
                DicePress();
            }
        }
		else if (m_bPressing &&
			m_fVisibleTimer >= fWaitTimer - 0.2f &&
            emDiceButtonType == DICE_BUTTON_TYPE.NORMAL &&
			!MBTutorialManager.Instance().IsIngameTutorial)
        {
			OnRelease();
			m_fVisibleTimer = 0f;
		} 
		else if (m_fDiceTimer >= fWaitTimer && !MBTutorialManager.Instance().IsIngameTutorial)
		{
            if (emDiceButtonType == DICE_BUTTON_TYPE.NORMAL)
            {
                if (m_bPressing == false)
                {
                    MBGamePlayManager.Instance().IncreaseAutoCount();
                    DicePress();
                }
            }
            else if (m_fDiceTimer >= MBConst.USER_DICE_WAIT_TIME)
            {
                MBLandManager.Instance().ChangeLandColorTravel(true);
                if (m_bPressing == false)
                    MBGamePlayManager.Instance().IncreaseAutoCount();
                DicePress();
            }
			
		}
		
		// The gauge is driven only on the local turn, in the DICE or DOUBLE_DICE state, and
		// outside number select.
		if (MBGamePlayManager.Instance().IsMyTurn() && !IsPressed && emDiceButtonType != DICE_BUTTON_TYPE.NUMBER_SELECT && 
			((MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE ) || 
            (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DOUBLE_DICE)))
        {
			if(m_bPressing){

				// Keeping the idle timer at 0 while the button is held stops the auto-roll branch
				// from firing mid-press.
				m_fDiceTimer = 0;
                float fGaugeTime = MBConst.USER_DICE_GAGE_TIME;
                // The fill falls from 1 toward 0 as the press lasts: with a 2 s gauge time and 0.5
                // s held, (2 - 0.5) / 2 = 0.75. Past the gauge time the value goes negative and is
                // passed on unchanged.
                float fFillAmount = (fGaugeTime - m_fDicedurationTimer) / fGaugeTime;

                if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
                {
                    GetDiceGauge().SetGageValue2(fFillAmount, Time.deltaTime, m_bFeverMode);
                }
                else
                {
                    GetDiceGauge().SetGageValue2(fFillAmount, Time.deltaTime);
                }

				GetDiceGauge().SetEffectObj(true);
			}
			else
			{
				// Not held: the press length restarts and the gauge is shown full.
				m_fDicedurationTimer = 0;
				GetDiceGauge().SetGageValue(1.0f);
				GetDiceGauge().SetEffectObj(false);
			}
		}
	}

	/// <summary>
	/// Returns the world position of the cached step number for a square, or zero when the prefab
	/// or the entry is missing. Square id 0 maps to entry (BOARD_SIZE - 1) * 4, which for a board
	/// size of 9 is 32, the key ShowLandMoveCount uses when an index wraps to 0. Other squares use
	/// their index in l_Land; an unknown id gives number-1, which is never found.
	/// </summary>
	public Vector3 GetLandNumberUIPos(MBLand land)
	{
		if (m_objLandNumber == null)
			return Vector3.zero;

		int nLandNumIndex = 0;
		
		if(land.n_Id == 0)
		{
			nLandNumIndex = (MBConst.BOARD_SIZE - 1) * 4;
		}
		else
		{
			nLandNumIndex = MBLandManager.Instance().l_Land.FindIndex( (MBLand obj) => {
				return obj.n_Id == land.n_Id;
			}) ;
		}
		
		string strNumber =  string.Format("number{0}", nLandNumIndex);
		if(m_listLandNumber.ContainsKey(strNumber))
		{
			return m_listLandNumber[strNumber].objRoot.transform.position;
		}

		return Vector3.zero;
	}

	/// <summary>
	/// Hides every step number, then walks the squares ahead of the local piece, labelling each
	/// with its step count and a background chosen from the square's type, owner and cards. With
	/// bShow true every step is labelled; with bShow false only the step equal to diceNumber is,
	/// and a diceNumber of 0 leaves everything hidden.
	/// </summary>
	public void ShowLandMoveCount(bool bShow, int diceNumber = 0)
	{
		#region Landd Number Object hide
		foreach(var kvp in m_listLandNumber)
		{
			kvp.Value.objRoot.SetActive(false);
		}
		#endregion

		// 출발 칸 찾기
		int curLandId = 0;
		MBChessMan obj = MBChessManManager.Instance().GetLocalUser();
		if (obj != null) 
		{
			MBLand land = obj.GetCurrentLand();
			if(land != null)
			{
				curLandId = land.n_Id;
			}
		}

		// startIndex is the first square after the piece; if the piece's square is not found,
		// FindIndex gives -1 and counting starts at index 0.
		int startIndex = MBLandManager.Instance().l_Land.FindIndex(
			(MBLand aLand) => { return aLand.n_Id == curLandId; });
		startIndex = startIndex + 1;

		int land_id = 0;
		// The ring is taken as 32 squares here, whatever BOARD_SIZE is.
		int land_finish = 32;
		int land_index = 0;

        // 12 steps normally; the double dice skill doubles both the steps walked and diceNumber,
        // so a 5 with the skill highlights step 10.
        int landCityNum = 12;
		// 주사위 2배 카드 체크
		MBChessMan localuser = MBGamePlayManager.Instance().GetCurrentChessMan();
		if (localuser != null && localuser.m_dIcGoldKeySkill != null && localuser.m_dIcGoldKeySkill.ContainsKey(MB_SKILL_GOLDKEY.DOUBLEDICE) && localuser.m_dIcGoldKeySkill[MB_SKILL_GOLDKEY.DOUBLEDICE])
		{
            landCityNum = 24;
			diceNumber = diceNumber * 2;
		}

        bool bTollEnable = false;
		UILabel lableLandNumber = null;
		for (int i = 0; i < landCityNum; i++) 
		{
            bTollEnable = false;
			// Key ids run from 1 to 32 while land_index runs from 0 to 31: with startIndex 31,
			// step i = 1 gives land_index 0 and the key number32.
			land_id = startIndex + i;

			land_id = land_id % land_finish;
			if(land_id == 0)
			{
				land_id = land_finish;
			}

			land_index = startIndex + i;
			land_index = land_index % land_finish;

			if(!bShow)
			{
				if(diceNumber == 0)
					continue;

				if(diceNumber != i + 1)
					continue;
			}

			MBLand land = MBLandManager.Instance().GetLandById(land_index);

			// Counts the user's cards from this square's nation, capped at 3, to choose step_4_0
			// to step_4_3 for ordinary squares.
			int buildcount = 0;
			for (int j = 0; j < MBUserInfo.Instance.listCard.Count; j++)
			{
				if (MBUserInfo.Instance.listCard[j].nationCode == land.obj_LandData.m_objNation.m_eNation)
				{
					buildcount++;
				}
			}

			if (buildcount > 3)
				buildcount = 3;

			// A toll applies when the square belongs to an opponent (another team in team play)
			// and holds a card whose group id is not one of the three listed; bank squares never
			// count.
			if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM )
			{
				if(land.e_Owner != MB_CHESSMAN.NULL && MBUtil.IsSameTeam(land.e_Owner, MBGamePlayManager.Instance().GetCurrentChessMan().e_Order) == false)
				{
					for (int c = 0; c < land.l_CardList.Count; c++)
					{
						if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
							continue;

						int grouopId = land.l_CardList[c].GetCard().m_description.m_nGroupId;
						if (grouopId != 10097 &&
							grouopId != 10098 &&
							grouopId != 10099)
						{
							bTollEnable = true;
							break;
						}

					}
				}
			}
			else
			{
				if(land.e_Owner != MB_CHESSMAN.NULL && land.e_Owner != MBGamePlayManager.Instance().GetCurrentChessMan().e_Order)
				{
					for (int c = 0; c < land.l_CardList.Count; c++)
					{
						if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
							continue;

						int grouopId = land.l_CardList[c].GetCard().m_description.m_nGroupId;
						if (grouopId != 10097 &&
							grouopId != 10098 &&
							grouopId != 10099)
						{
							bTollEnable = true;
							break;
						}
					}
				}
			}

			string strNumber =  string.Format("number{0}", land_id);
			if(m_listLandNumber.ContainsKey(strNumber))
			{
				// Animations are stopped and tweens rewound before the entry is shown, so each
				// call replays them from the start.
				m_listLandNumber[strNumber].animBuff.enabled = false;
				m_listLandNumber[strNumber].tweenPos.enabled = false;
				m_listLandNumber[strNumber].tweenPos.ResetToBeginning();
				m_listLandNumber[strNumber].tweenScale.enabled = false;
				m_listLandNumber[strNumber].tweenScale.ResetToBeginning();

				m_listLandNumber[strNumber].objRoot.SetActive(true);

				// Buffed squares without a toll, other than the first step, enable the buff
				// animation after 0.3 s; the rest play the position and scale tweens.
				if (land.m_bCardBuff && !bTollEnable && i != 0)
				{
					MBGlobal.Instance().DelayFunc(0.3f, () => {
						m_listLandNumber[strNumber].animBuff.enabled = true;
					});
				}
				else
				{
					m_listLandNumber[strNumber].tweenPos.enabled = true;
					m_listLandNumber[strNumber].tweenPos.PlayForward();
					m_listLandNumber[strNumber].tweenScale.enabled = true;
					m_listLandNumber[strNumber].tweenScale.PlayForward();
				}

				lableLandNumber = m_listLandNumber[strNumber].lbText;
			}

			if(lableLandNumber != null)
			{
				if(!lableLandNumber.gameObject.activeSelf)
					lableLandNumber.gameObject.SetActive(true);

				lableLandNumber.text = (i+1).ToString();
			}

			// Background precedence: squares at index 16 or 24 first; then index 8, tax and toll
			// squares; then index 0, bank, golden key and refund squares; then buffed squares; and
			// last the card count.
			string strColor;
			if (land_index == 16 ||
				land_index == 24)
			{
				strColor = "step_4_5";
				lableLandNumber.effectColor = new Color(59f/255, 36f/255, 15f/255);
				lableLandNumber.effectStyle = UILabel.Effect.Outline8;
			}
			else if( land_index == 8 ||
				land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT ||
				bTollEnable)
			{
				strColor = "step_4_4";
				lableLandNumber.effectColor = new Color(89f/255, 42f/255, 0f/255);
				lableLandNumber.effectStyle = UILabel.Effect.Outline8;
			}
			else if(land_index == 0 ||
				land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK ||
				land.e_LandEventType == MB_LAND_EVENT_TYPE.GOLDKEY ||
				land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
			{
				strColor = "step_4";
				lableLandNumber.effectColor = new Color(93f/255, 45f/255, 1f/255);
				lableLandNumber.effectStyle = UILabel.Effect.Outline8;
			}
			else if(land.m_bCardBuff)
			{
                strColor = "step_4_6";
				lableLandNumber.effectColor = new Color(89f/255, 42f/255, 0f/255);
				lableLandNumber.effectStyle = UILabel.Effect.Outline8;
			}
			else
			{
				strColor = string.Format("step_4_{0}", buildcount);
				lableLandNumber.effectColor = new Color(59f/255, 36f/255, 15f/255);
				lableLandNumber.effectStyle = UILabel.Effect.Outline8;
			}
			
			lableLandNumber.color = new Color(255f/255, 255f/255f, 255f/255);
			
			if(m_listLandNumber.ContainsKey(strNumber))
			{
				if(m_listLandNumber[strNumber].sprBg != null)
				{
					m_listLandNumber[strNumber].sprBg.spriteName = strColor;
				}
				if(m_listLandNumber[strNumber].sprLight != null)
				{
					// The light sprite shows only with the buffed-square background.
					m_listLandNumber[strNumber].sprLight.gameObject.SetActive(strColor == "step_4_6");
				}

                int curIndex = i + 1;
                // The double-dice state comes from the earlier skill test, which set landCityNum
                // to 24.
                if (landCityNum == 24)
                {
                    // Steps 1 to 3 and every odd step are dimmed to 0.6: step 3 dims, step 4 is
                    // full and step 5 dims.
                    if(curIndex < 4 || curIndex % 2 == 1)
                    {
                        // 출발블럭 근처로 알파값
                        m_listLandNumber[strNumber].sprBg.alpha = 0.6f;
                        lableLandNumber.alpha = 0.6f;
                    }
                    else
                    {
                        m_listLandNumber[strNumber].sprBg.alpha = 1;
                        lableLandNumber.alpha = 1;
                    }
                }
				else if (i == 0)
				{
					m_listLandNumber[strNumber].sprBg.alpha = 0.6f;
					lableLandNumber.alpha = 0.6f;
				}
				else
				{
					m_listLandNumber[strNumber].sprBg.alpha = 1;
					lableLandNumber.alpha = 1;
				}

                // In competition mode during the first dice selection, squares whose LinkNum is
                // not -1 have their number and light hidden.
                if(MBGlobal.Instance().IsCompetition && MBGamePlayManager.Instance().IsFirstSelectDice && land.LinkNum != -1)
                {
                    if (m_listLandNumber[strNumber].sprBg != null)
					{
                        m_listLandNumber[strNumber].sprBg.alpha = 0;
                        lableLandNumber.alpha = 0;
                    }
                    if (m_listLandNumber[strNumber].sprLight != null)
                    {
                        m_listLandNumber[strNumber].sprLight.gameObject.SetActive(false);
                    }
                }
			}
		}
	}
    
    // 링크독점 : 처음 주사위 선택중에 (첫 이동 선택 때 번호 숨기기)
    public void SetDicePointSelectLinkLandCount()
    {
        int curLandId = 0;

        int startIndex = MBLandManager.Instance().l_Land.FindIndex(
           (MBLand aLand) => { return aLand.n_Id == curLandId; });
        startIndex = startIndex + 1;

        int land_id = 0;
        int land_finish = 32;
        int landCityNum = 12;

        int land_index = 0;
        for (int i = 0; i < landCityNum; i++)
        {
            land_id = startIndex + i;

            land_id = land_id % land_finish;
            if (land_id == 0)
            {
                land_id = land_finish;
            }

            land_index = startIndex + i;
            land_index = land_index % land_finish;

            MBLand land = MBLandManager.Instance().GetLandById(land_index);

            string strNumber = string.Format("number{0}", land_id);
            if (m_listLandNumber.ContainsKey(strNumber))
            {
                if(MBGlobal.Instance().IsCompetition && MBGamePlayManager.Instance().IsFirstSelectDice && land.LinkNum != -1)
                {
                    if (m_listLandNumber[strNumber].sprBg != null && m_listLandNumber[strNumber].lbText != null)
                    {
                        m_listLandNumber[strNumber].sprBg.alpha = 0;
                        m_listLandNumber[strNumber].lbText.alpha = 0;
                    }
                    if (m_listLandNumber[strNumber].sprLight != null)
                    {
                        m_listLandNumber[strNumber].sprLight.gameObject.SetActive(false);
                    }
                }
            }
        }
    }


    public void SetDiceGaugeOff()
    {
        GetDiceGauge().gameObject.SetActive(false);
    }

	/// <summary>
	/// The pending delayed Enable; DelayEnable and every direct Enable cancel it, so a stale
	/// delayed call cannot override a later one.
	/// </summary>
	Coroutine m_coDelayEnable;
	/// <summary>
	/// The coroutine runs on the main frame object rather than on this one, so it keeps running
	/// while this button's GameObject is inactive.
	/// </summary>
	public void DelayEnable(bool enable)
	{
		if (m_coDelayEnable != null) {
			MBGlobal.Instance().m_MainFrame.StopCoroutine (m_coDelayEnable);
			m_coDelayEnable = null;
		}

		m_coDelayEnable = MBGlobal.Instance().m_MainFrame.StartCoroutine (OnDelayEnable(enable));
	}

	IEnumerator OnDelayEnable(bool enable)
	{
		yield return new WaitForSeconds(1f);
		Enable(enable);
	}

	/// <summary>
	/// Shows or hides the button for a turn. Showing resets fever mode, picks the auto-play or
	/// manual layout, resets timers through Visiable, shows step numbers on the local turn and
	/// fades in over 0.5 s. Hiding resets the mode to NORMAL, removes the entry effect, and (except
	/// in speed mode) fades out over 0.2 s before HideDice. The fever HUD is then moved or animated
	/// depending on whether arrows are running.
	/// </summary>
	public void Enable(bool bln_Src, bool bSelectOrder = false)
	{
		if (m_coDelayEnable != null) {
			MBGlobal.Instance().m_MainFrame.StopCoroutine (m_coDelayEnable);
			m_coDelayEnable = null;
		}

        SettingDiceButtonAnchor();
        
        Debug.Log4("### Dice Button Enable: "+ bln_Src.ToString());

        m_bShowButton = bln_Src;

		bool bArrowRunning = true;
		bool bAnimEnd = false;
        bool autoPlay = (MBChessManManager.Instance().GetLocalUser() != null && MBChessManManager.Instance().GetLocalUser().IsAutoPlay);

        if (bln_Src)
        {
			// 피버찬스 주사위 숨기기
            if (m_listSelectFeverNum != null)
            {
                for (int i = 0; i < m_listSelectFeverNum.Count; i++)
                {
                    m_listSelectFeverNum[i].SetActive(false);
                }
            }
            
            SettingDiceGaugeMode(false);

			// On auto play the button stays logically enabled but nothing is drawn, and the
			// auto-play branch of Update rolls for the user.
			if (autoPlay)
			{
				IsPressed = false;
				m_bShowButton = true;

				GetButton().SetActive(false);
				m_ObjDice.SetActive(false);
				GetDiceGauge().gameObject.SetActive(false);
				GetDiceGaugeBG().SetActive(false);

				bArrowRunning = false;
			}
			else
			{
                GetButton().SetActive(true);

                // Scale 0.7 and this position are the idle layout; OnPress switches to scale 1 and
                // a higher position.
                this.transform.localScale = Vector3.one * 0.7f;
                if (MBGlobal.Instance().IsSpeed)
                {
                    this.transform.localPosition = new Vector3( -210f, 317, 0 );
                }
                else
                {
                    this.transform.localPosition = new Vector3(846, -212, 28);
                }

				//odd even
				m_nOddenClickIdx = 0;
				//OddEven상태 : 출발지는 주사위 흰색상태, 인원수 홀수일 경우 OddEven상태
				bSelectOrder = m_bOdden;

                m_ObjDice.SetActive(false);
                GetDiceGaugeBG().SetActive(true);
                GetDiceGauge().gameObject.SetActive(true);
			}
			
			// Clearing IsPressed lets Update and DicePress run again for the new turn.
			IsPressed = false;

			Visiable (true);

            if (null != m_ObjEffect && true == m_ObjEffect.activeSelf)
            {
                MBSoundManager.Instance().PlayOneShot("firstdice", 1.0f);
            }

			// 건물 크기 표시가능 판단
			if(MBGamePlayManager.Instance().GetCurrentChessMan() == MBChessManManager.Instance().GetLocalUser())
			{
                // for flicking showlandmovecount only myturn
				ShowLandMoveCount(true);
			}
			else
			{
				bArrowRunning = false;
			}

			//주사위 게이지 표시
			if (MBTutorialManager.Instance().IsIngameTutorial || null == MBGamePlayManager.Instance().m_objTutorialManager || false == MBGamePlayManager.Instance().m_objTutorialManager.IsActive())
            {
                m_fAlpha = 0f;

                iTween.Stop(base.gameObject);
                iTween.ValueTo(base.gameObject, iTween.Hash(
                    "from", m_fAlpha,
                    "to", 1f,
                    "time", 0.5f,
                    "onupdate", "UpdageObjectAlpha"));
            }
            
            // In the in-game tutorial, a nonzero option picks the animation numbered by that
            // option, the same value OnRelease compares the gauge result with.
            if (MBTutorialManager.Instance().IsIngameTutorial)
			{
                // TUTORIAL DIAMOND
                // 튜토리얼 화살표 변경(ani)
                MBInGameTutoData data = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
				int nResult = data.m_option;
				if (0 != nResult)
				{
					var resultAni = MBGamePlayManager.Instance().m_SceneGame.m_AniTutoDice;
                    resultAni.gameObject.SetActive(true);
					string animName = string.Format("Tutorial_Gage_Fx_ani_{0}", data.m_option);
					resultAni.Play(animName);
				}
			}
		}
		else
		{
			bArrowRunning = false;
			m_emDiceButtonType = DICE_BUTTON_TYPE.NORMAL;

            if (m_diceIdle != null)
                m_diceIdle.gameObject.SetActive(false);
            // Hiding deactivates and destroys the entry effect; OnRelease refuses releases while
            // it still exists.
            if (m_ObjEffect != null)
            {
                m_ObjEffect.SetActive(false);
                DestroyImmediate(m_ObjEffect);
                m_ObjEffect = null;
            }

			if(MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.TRAVEL_SELECT)
			{
				ShowLandMoveCount(false);
			}

			iTween.Stop(base.gameObject);
			bAnimEnd = true;
			// In speed mode no fade-out runs, so the widgets keep their alpha and HideDice is not
			// called here.
			if (!MBGlobal.Instance().IsSpeed) {
				iTween.ValueTo (base.gameObject, iTween.Hash (
					"from", m_fAlpha,
					"to", 0f,
					"time", 0.2f,
					"onupdate", "UpdageObjectAlpha",
					"oncomplete", "HideDice"));
			}
		}

		//순서 정하기 모드일 경우 (자신의 주사위 끝난 다음 다시 보이지 않도록 강제로 값 셋팅)
		if (MBGamePlayManager.Instance().m_objGameOrderSelect != null)
		{
			// Forcing true keeps the emoticon button hidden and stops the fever HUD from being
			// activated below.
			bln_Src = true;
		}
		
		// 이모디콘 말풍선
		if (MBUtil.GetScene013Game () != null) 
		{
			if (MBUtil.GetScene013Game().m_objEmoBalloonBtn != null)
			{
                if (MBTutorialManager.Instance().IsIngameTutorial)
                {
                    MBUtil.GetScene013Game().m_objEmoBalloonBtn.SetActive(false);
                }
                else
                {
                    MBUtil.GetScene013Game().m_objEmoBalloonBtn.SetActive(!bln_Src);
                }
			}

            // 피버찬스 HUD
            if (MBGlobal.Instance().IsSpeed &&
                MBGamePlayManager.Instance().obj_GameDiceFever != null)
            {
                if (MBGamePlayManager.Instance().obj_GameDiceFever.gameObject.activeSelf == false)
                {
                    MBGamePlayManager.Instance().obj_GameDiceFever.gameObject.SetActive(!bln_Src);
                }
            }
        }

        // 피버찬스 HUD
        if (MBGlobal.Instance().IsSpeed &&
            MBGamePlayManager.Instance().obj_GameDiceFever != null)
        {
            // Arrows are not running when the button is hidden, on auto play, or on another user's
            // turn. A show without arrows puts the fever HUD back in place, and a hide plays the
            // out clip only if the in clip is the current state.
            if(bArrowRunning == false)
            {
                if( bAnimEnd == false)
                {
                    MBGamePlayManager.Instance().obj_GameDiceFever.SettingPosition_Normal();                    
                }
                else if (IsRotationAniName("DiceButtonRoot_in_ani"))
                {
					RotationAnim("DiceButtonRoot_out_ani");
                }
            }
            else
            {
                // With arrows running, the HUD moves to the button, a pending double dice item is
                // consumed, and the in clip plays.
                if (MBGamePlayManager.Instance().obj_GameDiceFever != null)
                {
                    MBGamePlayManager.Instance().obj_GameDiceFever.SettingPosition_DiceButton();

                    if(m_bDoubleDiceItem)
                    {
                        if (MBGamePlayManager.Instance().obj_GameDiceFever.IsFullGauge())
                        {
                            Debug.Log("@@@ 더블아이템 사용이라서 감춤.");
                            MBGamePlayManager.Instance().obj_GameDiceFever.HideFeverUI_Mini();
                        }
                        m_bDoubleDiceItem = false;
                    }
                    else
                    {
                        // 전체 게이지가 찼을때, 튜토리얼이면 튜토
                        if(MBGamePlayManager.Instance().obj_GameDiceFever.IsFullGauge())
                        {
                            int eventTutorial = PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.FeverDiceFull));

                            eventTutorial = MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.FeverDiceFull) == true ? 1 : 0;

                            if (MBConst.EVENT_TUTORIAL_ENABLE && eventTutorial == 0)
                            {
                                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.FeverDiceFull, -1);
                                MBGamePlayManager.Instance().obj_GameDiceFever.ShowTutorialBalloon(true, MBText.tutorial_ingame_event_fever1, 2);
                                PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_EVENT_TUTORIAL.FeverDiceFull), 1);
                            }
                        }                        
                    }
                }             

                RotationAnim("DiceButtonRoot_in_ani");
            }
        }
    }

	/// <summary>
	/// Completion callback of the fade-out started by Enable(false); deactivates the button and
	/// returns the fever HUD to its normal place.
	/// </summary>
	public void HideDice()
	{
		Visiable (false);

        if (MBGlobal.Instance().IsSpeed &&
            MBGamePlayManager.Instance().obj_GameDiceFever != null)
        {
            MBGamePlayManager.Instance().obj_GameDiceFever.SettingPosition_Normal();
        }
	}

    // 숫자선택 및 홀짝 선택 모드에서 누를때 사용.
    public bool DiceNumberPress(MB_CHESSMAN eOrder, byte byOrder)
    {
        // 로컬 유저 턴이 아니면 무시
        if(!m_bShowButton && MBGamePlayManager.Instance().IsCheatOn == false)
        {
            return false;
        }

        if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
        {
            Debug.LogWarning("============================================== GameDiceRollStartl !!  :: " + MBGamePlayManager.Instance().GetCurrentChessMan().str_Name);
        }

        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE_PRESSED)
            return false;

        m_bPressing = false;
        IsPressed = true;
        
        MBNetworkTCP.Send_RoomEcho_DicePointSelect(eOrder, byOrder);

        MBSoundManager.Instance().PlayOneShot("throw_dice", 1.0f);
        
        MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DICE_PRESSED, MB_GAME_ACTION.NONE);

        Enable(false);

        return true;
    }

    // 주사위 누를때 사용.
    public void DicePress(bool b_pushBtn = false, bool bPauseBtn = false)
    {
        if (IsPressed == true)
            return;
        
        DiceGaugeView(false);
        // Clearing m_bPressing before the early returns ends any hold even when the roll is
        // refused.
        m_bPressing = false;

        if (!m_bShowButton)
            return;

        if (MBGamePlayManager.Instance().GetCurrentChessMan() != null)
        {
            Debug.LogWarning("============================================== GameDiceRollStartl !!  :: " + MBGamePlayManager.Instance().GetCurrentChessMan().str_Name);
        }
        else
        {
            Debug.LogWarning("============================================== GameDiceRollStartl !! ");
        }
		
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE_PRESSED)
            return;

        if (!MBTutorialManager.Instance().IsIngameTutorial)
		{
            MBSoundManager.Instance().StopOneShot();

            if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
            {
                MBSoundManager.Instance().PlayOneEffect("fever_gauge_choice", false);
            }
            else
            {
                MBSoundManager.Instance().PlayOneShot("dice_gauge_choice", 1.0f);
            }
            MBSoundManager.Instance().PlayOneShotDelay("throw_dice", 0.4f);
        }

        // 순서 정하기 화면 중일 때 - 성별 정하기
		if (MBGamePlayManager.Instance().m_objGameOrderSelect != null &&
			MBGamePlayManager.Instance().m_objGameOrderSelect.m_blnLocalUserSelected == false)
		{
			MBGamePlayManager.Instance().m_objGameOrderSelect.m_blnLocalUserSelected = true;

            if(MBTutorialManager.Instance().IsIngameTutorial)
            {
                MBGamePlayManager.Instance().UpdateTutorialAction();
            }
            else
			    MBNetworkTCP.Send_RoomEcho_SelectOrder (MBChessManManager.Instance().e_LocalUserOrder);

			MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DICE_PRESSED, MB_GAME_ACTION.NONE);
        } 
        else if(MBTutorialManager.Instance().IsIngameTutorial)
        {
            Enable(false);

            MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DICE_PRESSED, MB_GAME_ACTION.NONE);

            MBSoundManager.Instance().StopOneShot();
            MBSoundManager.Instance().PlayOneShot("dice_gauge_choice", 1.0f);
        } 
        else 
        {
            if (MBChessManManager.Instance().GetLocalUser() != null && !MBChessManManager.Instance().GetLocalUser().IsAutoPlay && b_pushBtn)
            {
                GetDiceGauge().ShowGageActiveEffect();
            }

			// The gauge value is read once here and captured by the delayed send, so later gauge
			// changes do not affect the roll.
			int byFeverGauge = GetDiceGauge().GetCurDiceGauge();
            if (MBGlobal.Instance().IsSpeed && m_bFeverMode && m_listSelectFeverNum != null)
            {
                for (int i = 0; i < m_listSelectFeverNum.Count; i++)
                {
                    m_listSelectFeverNum[i].SetActive(false);
                }

                // 다른 사람은 주사위 돌리기 보여지지 않도록 처리
                if(MBChessManManager.Instance().GetLocalUser() != null && !MBChessManManager.Instance().GetLocalUser().IsAutoPlay && b_pushBtn)
                {
                    int selectNumIndex = 0;

                    // Maps the gauge to a pick of 2 to 12 and shows the matching
                    // m_listSelectFeverNum entry: a gauge of 30 falls in the up-to-34 band, giving
                    // pick 5 and list index 3.
                    if (byFeverGauge <= 8)           // 선택값2
                        selectNumIndex = 2;
                    else if (byFeverGauge <= 16)     // 선택값3
                        selectNumIndex = 3;
                    else if (byFeverGauge <= 25)     // 선택값4
                        selectNumIndex = 4;
                    else if (byFeverGauge <= 34)     // 선택값5
                        selectNumIndex = 5;
                    else if (byFeverGauge <= 43)     // 선택값6
                        selectNumIndex = 6;
                    else if (byFeverGauge <= 53)     // 선택값7
                        selectNumIndex = 7;
                    else if (byFeverGauge <= 63)     // 선택값8
                        selectNumIndex = 8;
                    else if (byFeverGauge <= 72)     // 선택값9
                        selectNumIndex = 9;
                    else if (byFeverGauge <= 81)     // 선택값10
                        selectNumIndex = 10;
                    else if (byFeverGauge <= 89)     // 선택값11
                        selectNumIndex = 11;
                    else                        // 선택값12
                        selectNumIndex = 12;

                    // 선택값2이 0번리스트
                    selectNumIndex = selectNumIndex - 2;

                    if (selectNumIndex >= 0 && m_listSelectFeverNum.Count > selectNumIndex)
                    {
                        m_listSelectFeverNum[selectNumIndex].SetActive(true);
                    }
                }
            }
            
			MBGlobal.Instance().DelayFunc(bPauseBtn ? 0f : 0.5f, () => {
				if(m_diceIdle != null)
					m_diceIdle.Enable(false);

				int diceNumber = byFeverGauge;

                // Dev builds that show FPS also float the raw value on screen for 2 s.
                if (MBBuildSetting.DEV_SETTING && MBBuildSetting.s_isShowFPS)
				{
    				GameObject temp = new GameObject();
					UILabel lb = temp.AddComponent<UILabel>();
					
					temp.gameObject.name = "labeltemp";
					temp.gameObject.transform.parent = this.gameObject.transform.parent;
					temp.gameObject.transform.localPosition = Vector3.zero;
					temp.gameObject.transform.localScale = Vector3.one;
					lb.text = diceNumber.ToString();

					lb.color = new Color(0, 0, 0);
					lb.fontSize = 50;
					if(m_listLandNumber["number1"] != null)
					{
						lb.bitmapFont = m_listLandNumber["number1"].lbText.bitmapFont;
					}

					MBGlobal.Instance().DelayFunc(2, () => {
						Destroy(temp);
					});
				}

                // The stored session key is decoded with the same mask, and the gauge value is
                // XORed with the result; the server receives the encoded value, the still-encoded
                // key, the odd/even pick and the plain value.
                int encodeSessionKey = (int)(m_encryptDiceSessionKey ^ ENCODE_DICE_KEY_MASK);
                byte encryptDiceGageValue = (byte)(diceNumber ^ encodeSessionKey);

                Debug.Log(string.Format("### m_encryptDiceSessionKey:{0} MASK:{1} = {2}", m_encryptDiceSessionKey, ENCODE_DICE_KEY_MASK, encodeSessionKey));

				// send to server
				MBNetworkTCP.SendGameDiceRoll(encryptDiceGageValue, m_encryptDiceSessionKey, (byte)m_nOddenClickIdx, (byte)diceNumber);

                if (MBGlobal.Instance().IsSpeed)
                {
                    // 더블아이템 사용해서 던진후에는 초기화.
                    m_bDoubleDiceItem = false;
                }

                // TUTORIAL DIAMOND
                //다이아몬드 튜토리얼이면서 주사위 컨트롤 튜토리얼이면 버튼 감추지 마세요.
                if(MBGamePlayManager.Instance().IsDiceControllTutorial() && MBGamePlayManager.Instance().IsMyTurn())
                {

                }else
                {
    				Enable(false);
                }
                MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DICE_PRESSED, MB_GAME_ACTION.NONE);
                m_encryptDiceSessionKey = 0;
                Debug.Log(string.Format("### m_encryptDiceSessionKey:{0} -> 0", m_encryptDiceSessionKey));
            });
            
        }


        // Whatever the path, the mode returns to NORMAL and any number-select popup is removed.
        m_emDiceButtonType = DICE_BUTTON_TYPE.NORMAL;
		MBPopupManager.Instance().RemoveGamePopupUi( MB_POPUP_TYPE.DICE_NUM_SELECT, 0f );

		IsPressed = true;

	}

	/// <summary>
	/// Activates or deactivates the button object. Showing also zeroes all three timers, ends any
	/// hold and resets both gauges to 0, then starts the entry effect if one exists and is
	/// inactive, or enables the idle dice otherwise.
	/// </summary>
	void Visiable(bool blnSrc)
	{
		if( base.gameObject.activeSelf != blnSrc )
			base.gameObject.SetActive(blnSrc);

		if(blnSrc == true)
		{
			m_fVisibleTimer = 0;
			m_fDiceTimer = 0;
			m_fDicedurationTimer = 0;
			m_bPressing = false;
			m_diceGage.ResetState();
			m_diceGage.SetGageValue(0);

            if(m_diceGage_fever != null)
            {
			    m_diceGage_fever.ResetState();
			    m_diceGage_fever.SetGageValue(0);
            }

			if (m_ObjEffect != null && !m_ObjEffect.activeSelf) 
			{
				// The effect timer restarts, and Update keeps the idle dice off until it reaches
				// 1.5 s.
				m_fEffectTimer = 0.001f;
				m_ObjEffect.SetActive(true);
                if(m_diceIdle != null)
                    m_diceIdle.Enable(false);
			} else 
			{
                if(m_diceIdle != null)
                    m_diceIdle.Enable(true);
			}
		}
	}

	/// <summary>
	/// Starts a hold. It is ignored while a hold is already running, during the fade-in, after a
	/// roll, or in speed mode once a fever action was sent. It hides the mini fever HUD, drops any
	/// pending double dice item, enlarges and raises the button and plays the gauge sound; Update
	/// then fills the gauge from m_fDicedurationTimer.
	/// </summary>
	public void OnPress() 
	{
        Debug.Log1("m_bPressing : " + m_bPressing);
        Debug.Log1("m_fAlpha : " + m_fAlpha);
        Debug.Log1("IsPressed : " + IsPressed);

        if (m_bPressing || m_fAlpha < 0.9f || IsPressed)
            return;

        if(MBGlobal.Instance().IsSpeed && MBUserInfo.Instance.m_bSendFeveraction)
        {
            return;
        }

        SettingDiceButtonAnchor();

        m_bPressButton = true;
        m_bPressing = true;
        DiceGaugeView(false);

        if (MBGlobal.Instance().IsSpeed &&
            MBGamePlayManager.Instance().obj_GameDiceFever != null)
        {
            MBGamePlayManager.Instance().obj_GameDiceFever.HideFeverUI_Mini();
        }

        m_bDoubleDiceItem = false;

        this.transform.localScale = Vector3.one;
        if (MBGlobal.Instance().IsSpeed)
        {
            this.transform.localPosition = new Vector3(-210f, 379, 0);
        }
        else
        {
            this.transform.localPosition = new Vector3(846, -150, 28);
        }


        if (m_bFeverMode && MBGlobal.Instance().IsSpeed)
        {
            MBSoundManager.Instance().PlayOneEffect("fever_gauge_up", false);
        }
        else
        {
            MBSoundManager.Instance().PlayOneShot("dice_gauge_up", 1f);
        }

        //튜토리얼 미니 풍선 없애기
        if (MBTutorialManager.Instance().IsIngameTutorial && null != MBGamePlayManager.Instance().m_objTutorialManager && true == MBGamePlayManager.Instance().m_objTutorialManager.MiniBallon.activeSelf)
        {
            MBGamePlayManager.Instance().m_objTutorialManager.OffMiniBalloon();
        }
    }

	/// <summary>
	/// Ends a hold and rolls. It is ignored after a roll, without a hold, while the button is
	/// hidden or fading, while the entry effect exists, or while the roll button is inactive.
	/// </summary>
	public void OnRelease() 
	{
		if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.DICE_PRESSED && IsPressed ) {
			return;
		}
			
		if (!m_bPressing )
		{
			return ;
		}
		
		if (!base.gameObject.activeSelf || m_fAlpha < 0.9f || m_ObjEffect != null || 
            !GetButton().activeSelf)
		{
			return;
		}
			
		m_bPressing = false;

		if (MBTutorialManager.Instance().IsIngameTutorial) 
		{
			// TUTORIAL DIAMOND

			MBInGameTutoData data = MBInGameTutoData.GetData(MBGamePlayManager.Instance().m_nTutoIdx);
			int nResult = data.m_option;
            if (0 != nResult)
			{
				int result = 0;
				float rotate = GetDiceGauge().GetGageRotate();
				// Sorts the gauge angle into four zones: 70 gives 1, 30 gives 2, 0 gives 3 and -40
				// gives 4.
				if ((95 > rotate && rotate > 59) || rotate > 95) 
					result = 1;
				else if (59 >= rotate && rotate > 15) 
					result = 2;
				else if (15 >= rotate && rotate > -27) 
					result = 3;
				else
					result = 4;
				
				// A matching zone rolls; a miss shrinks the button back, shows the hint balloon
				// and resets the gauge so the player can try again.
				if (result == nResult)
				{
                    DicePress(true);
				}
				else 
				{
					this.transform.localScale = Vector3.one * 0.7f;
					if (null != MBGamePlayManager.Instance().m_objTutorialManager && false == MBGamePlayManager.Instance().m_objTutorialManager.MiniBallon.activeSelf)
					{
                        MBGamePlayManager.Instance().m_objTutorialManager.SetMiniBalloon(true);
                    }
					Visiable (true);
					
					m_bPressing = false;
					m_fDicedurationTimer = 0;
					GetDiceGauge().SetGageValue(1.0f);
					GetDiceGauge().SetEffectObj(false);
				}
			}
            else
            {
                DicePress(true);
            }
		} 
		else 
		{
			// 주사위 누를때 사운드 작업
			DicePress(true);
            // A manual release while on auto play sends an auto-play status of false to the
            // server.
            if (MBChessManManager.Instance().GetLocalUser().IsAutoPlay)
			{
				MBNetworkTCP.SendOnlineAutoPlayStatus(false);
			}
		}
	}

	#region LandNumberObject Class
	/// <summary>
	/// Cached components of one step-number entry, filled in Start from a prefab child and its
	/// inner number object.
	/// </summary>
	public class LandNumberObject
	{
		public GameObject objRoot;
		public Animator animBuff;
		public TweenPosition tweenPos;
		public TweenScale tweenScale;
		public UISprite sprLight;
		public UISprite sprBg;
		public UILabel lbText;
	}

	private Dictionary<string, LandNumberObject> m_listLandNumber = new Dictionary<string, LandNumberObject>();
	#endregion
}
