/*
 * Drives the top information bar of the UI. It shows level and experience progress, gold, diamonds
 * and game money, plus a refill-count bubble that appears when money is low. The component exposes
 * itself through a static instance assigned in Awake. While enabled it subscribes its Refresh
 * methods to the user-info change delegates and pulls current values once through UpdateUI.
 * SetType chooses which info slots are visible through the m_map table. The button handlers check
 * tutorial, scene and popup state, disable touch, and then open the store or refill popups through
 * coroutines that refresh user info from the server first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBTopInfomation : MonoBehaviour
{
	/// <summary>
	/// Each value except kMax is cast to an int and used as a row index into m_map, in declaration
	/// order, so a new value needs a matching row there.
	/// </summary>
	public enum eType{
		kNone,
		kDefault,
		kAll,
		kPayment,
		kLevel,
		kAddBuilding,
		kMax
	}
	/// <summary>
	/// Invoked at the end of RefreshMoney, but only when both the money label and the refill-count
	/// label are assigned.
	/// </summary>
	public delegate void onChangeDel();
	public onChangeDel			m_onMoneyChangeDelegate = null;
    eType m_type = eType.kDefault;
    public eType Type { get { return m_type; } }
    /// <summary>
    /// Indexed by eTopInfo values cast to int in SetType, so slot positions must follow that enum's
    /// order.
    /// </summary>
    public GameObject[] m_infoList = new GameObject[6];
    public UISlider m_prgExp;
    public UILabel m_lableLevel;
    public UILabel m_lableExp;
    public UILabel m_lableGold;
    public UILabel m_lableDiamond;
	public UILabel m_lableMoney;
	public UILabel m_lableRefillCnt;
	public UISprite m_sprRefillBg;
	public UISprite m_sprRefillPop;
	Color m_colorNoHeart;

	/// <summary>
	/// Handle of the delayed HideSubWnd call scheduled by ShowSubWnd. It is kept so that a new
	/// ShowSubWnd can stop the pending hide before scheduling another one.
	/// </summary>
	Coroutine chideSubWnd;

	/// <summary>
	/// One row per eType value in order: kNone shows nothing, kDefault shows level, gold and
	/// diamond, kAll adds money, kPayment shows gold and diamond, kLevel holds a single zero-valued
	/// entry, and kAddBuilding adds the building slot.
	/// </summary>
	eTopInfo[][] m_map = new eTopInfo[][]
	{
		new eTopInfo[0],
		new eTopInfo[] { eTopInfo.kLevel, eTopInfo.kGold, eTopInfo.kDiamond },
		new eTopInfo[] { eTopInfo.kLevel, eTopInfo.kGold, eTopInfo.kDiamond, eTopInfo.kMoney },
		new eTopInfo[] { eTopInfo.kGold, eTopInfo.kDiamond },
		new eTopInfo[1],
		new eTopInfo[] { eTopInfo.kLevel, eTopInfo.kGold, eTopInfo.kDiamond, eTopInfo.kBuild },
	};

	/// <summary>
	/// Assigned in Awake, so it stays null until the first instance wakes, and the most recently
	/// awakened instance replaces any earlier one.
	/// </summary>
	static MBTopInfomation m_instance = null;

    public GameObject m_objSubWnd;
    public Camera m_camera;
	public FMPopupMoneyShop				RefillPopup { set { m_refillPop = value;} }
	public GameObject					m_backBT;
	public GameObject					m_backBT_event;
	public GameObject					m_optionBT;
	public GameObject					m_optionBT_event;
	public GameObject					m_eventBT;
	public GameObject					m_right;
	public Popup_UserInfo				m_userInfo;
	public UIPanel						m_panelTop;
	public UIPanel						m_panelTopMenuLeft;
	public UIPanel						m_panelTopMenuRight;
	public UIPanel						m_panelTopMenuXBtn;
	public UIPanel						m_panelTopMenuXBtn_event;
	public bool							m_isOpenPackBuildingPopup		= false;
	public bool							m_isOpenPackCharacterPopup		= false;
	public MBParticleMesh				m_ConEffectSorting;
	public MBParticleMesh				m_RubyEffectSorting;
	public bool							m_isOpenShopPopup				= false;
	public GameObject					m_goMaxLevel;
	public GameObject					m_objConEvent;
	public GameObject					m_objRubyEvent;
	/// <summary>
	/// Forwards directly to m_camera, so m_camera must be assigned before this property is read or
	/// written.
	/// </summary>
	public float CameraDepth
	{
		get
		{
			return m_camera.depth;
		}
		set
		{
			m_camera.depth = value;
		}
	}
	
	// 이벤트 팝업을 끈다.
	public void OffEvent()
	{
		m_objConEvent.SetActive(false);
		m_objRubyEvent.SetActive(false);
	}

	// 이벤트 팝업을 킨다.
	public void OnEvent ()
	{
		// Both event objects are switched off first, so any event type other than Both, Con or
		// Ruby leaves both hidden.
		FMDayEvent.FM_ShopEventType eventType = FMDayEvent.IsAvaibleShopEvent();
		m_objConEvent.SetActive(false);
		m_objRubyEvent.SetActive(false);
		if(eventType == FMDayEvent.FM_ShopEventType.Both)
		{
			m_objConEvent.SetActive(true);
			m_objRubyEvent.SetActive(true);
		}
		else if(eventType == FMDayEvent.FM_ShopEventType.Con)
		{
			m_objConEvent.SetActive(true);
		}
		else if(eventType == FMDayEvent.FM_ShopEventType.Ruby)
		{
			m_objRubyEvent.SetActive(true);
		}
	}
	public static MBTopInfomation Instance
	{
		get
		{
			return m_instance;
		}
	}
	void Awake()
	{
		// SetType also activates the object and resets the visible slots to the kAll layout.
		m_instance = this;
		SetType(eType.kAll, false);
	}

	void Start()
    {
		// Runs after Awake's SetType re-activated the object. It leaves the bar hidden until a
		// later SetType call or another activation shows it.
		this.gameObject.SetActive(false);
    }


	
	/// <summary>
	/// Toggles the UICamera on the main frame's UI camera, which switches UI input on or off.
	/// Nothing happens when that camera is missing.
	/// </summary>
	public void EnableTouch(bool enable)
	{
		if (MBGlobal.Instance ().m_MainFrame.CameraUI != null)
		{
			MBGlobal.Instance ().m_MainFrame.CameraUI.GetComponent<UICamera>().enabled = enable;
		}
	}
	/// <summary>
	/// Set while a refill popup open is in flight, so repeated clicks do not start a second
	/// request. OpenRefillMoneyPopup clears it once the popup is pushed.
	/// </summary>
	private bool m_bOpenRefillPop = false;
	enum eOpenKakaoPage
	{
		eNone,
		eNotice
	}
	/// <summary>
	/// Becomes eNotice while the Kakao3 notice view is showing. Its close callback resets it to
	/// eNone, so clicks in between are ignored.
	/// </summary>
	private eOpenKakaoPage eKakaoPage = eOpenKakaoPage.eNone;

    void OnEnable()
    {
        // Started on the main frame rather than on this component, so the coroutine is not tied to
        // this object's active state.
        if (MBGlobal.Instance().m_MainFrame != null)
            MBGlobal.Instance().m_MainFrame.StartCoroutine(CheckRefillReset());


        // Each handler added here is removed in OnDisable, so every enable and disable pair leaves
        // exactly one subscription per value.
        MBUserInfo.Instance.nEnergy.m_onChangeDelegate  += RefreshEnergy;
        MBUserInfo.Instance.nGold.m_onChangeDelegate    += RefreshGold;
        MBUserInfo.Instance.nDiamond.m_onChangeDelegate += RefreshDiamond;
        MBUserInfo.Instance.nExp.m_onChangeDelegate     += RefreshExp;
        MBUserInfo.Instance.nLevel.m_onChangeDelegate   += RefreshLevel;

		FMDayEvent.FM_ShopEventType eventType = FMDayEvent.IsAvaibleShopEvent();

		m_objConEvent.SetActive(false);
		m_objRubyEvent.SetActive(false);
		// The plain X-button panel is hidden and the event variant is shown, matching
		// GetBackButton and GetOptionButton, which return the event variants.
		if(m_panelTopMenuXBtn != null)
			m_panelTopMenuXBtn.gameObject.SetActive(false);
		if(m_panelTopMenuXBtn_event != null)
			m_panelTopMenuXBtn_event.gameObject.SetActive(true);

		if(eventType == FMDayEvent.FM_ShopEventType.Both)
		{
			m_objConEvent.SetActive(true);
			m_objRubyEvent.SetActive(true);
		}
		else if(eventType == FMDayEvent.FM_ShopEventType.Con)
		{
			m_objConEvent.SetActive(true);
		}
		else if(eventType == FMDayEvent.FM_ShopEventType.Ruby)
		{
			m_objRubyEvent.SetActive(true);
		}

		// The change delegates only fire on later changes, so the current values are pushed once
		// here.
		UpdateUI();
    }

    public void UpdateUI()
    {
		// Feeds each stored value through its Refresh method. RefreshEnergy and RefreshBuiding
		// have empty bodies, so energy and building display nothing.
		RefreshGold(MBUserInfo.Instance.nGold.Val);
        RefreshEnergy(MBUserInfo.Instance.nEnergy.Val);
        RefreshDiamond(MBUserInfo.Instance.nDiamond.Val);
        RefreshExp(MBUserInfo.Instance.nExp.Val);
        RefreshLevel(MBUserInfo.Instance.nLevel.Val);

        RefreshBuiding();
		RefreshMoney();
	}

    void OnDisable()
    {
        MBUserInfo.Instance.nEnergy.m_onChangeDelegate  -= RefreshEnergy;
        MBUserInfo.Instance.nGold.m_onChangeDelegate    -= RefreshGold;
        MBUserInfo.Instance.nDiamond.m_onChangeDelegate -= RefreshDiamond;
        MBUserInfo.Instance.nExp.m_onChangeDelegate     -= RefreshExp;
        MBUserInfo.Instance.nLevel.m_onChangeDelegate   -= RefreshLevel;
    }
	/// <summary>
	/// Passing false normally hides the back button. In the 012 wait room, however, the button is
	/// forced visible while the channel selection is open.
	/// </summary>
	public void SetBackButton(bool enable = true)
    {
        if (GetBackButton() != null)
        {
			bool bEnable = enable;
			// 매칭대기방에서 채널전환 시에는 강제로 버튼을 활성화 한다.
			if(bEnable == false && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
			{
				Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom ();
				if(waitRoom != null && waitRoom.IsOpenSelectChannel() == true)
				{
					bEnable = true;
				}
			}

			SetActiveBackButton(bEnable);
        }
    }
    
    /// <summary>
    /// Uses activeInHierarchy, so an inactive parent also counts as disabled.
    /// </summary>
    public bool IsBackButtonEnable()
	{
		return ((GetBackButton () != null) && (GetBackButton().activeInHierarchy == true));
	}

    /// <summary>
    /// Fades in the sub window's children, and the first time per user it also activates the window
    /// itself. It then schedules HideSubWnd five seconds later.
    /// </summary>
    public void ShowSubWnd(int type)
    {
        if (m_objSubWnd == null)
            m_objSubWnd = transform.Find("Layer_TopUserInfo_new/SubWnd").gameObject;

		// The PlayerPrefs key combines the user's UID with the Money tooltip kind. Once it holds
		// 1, later calls no longer activate the window, though they still fade its children.
		int	showTootip	= PlayerPrefs.GetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.Money), 0);

		if(showTootip == 0 && MBConst.EVENT_TOOLTIP_ENABLE)
		{
			m_objSubWnd.SetActive(true);
			PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.Money),1);
		}

		// Cancels any pending hide, so repeated calls restart the five-second timer instead of
		// stacking hides.
		if (chideSubWnd != null)
        {
			MBGlobal.Instance().m_MainFrame.StopCoroutine(chideSubWnd);
            chideSubWnd = null;
        }

		// Every child with a TweenAlpha is rewound and played from alpha 0 to 1 over 0.5 seconds.
		// Children without one are left untouched.
		for (int i = 0; i < m_objSubWnd.transform.childCount; i++)
		{
			Transform child = m_objSubWnd.transform.GetChild(i);
			if (child != null && (child.GetComponent<TweenAlpha>() != null))
			{
				TweenAlpha ta = child.GetComponent<TweenAlpha>();
				ta.from = 0;
				ta.to = 1;
				ta.duration = 0.5f;
				ta.ResetToBeginning();
				ta.PlayForward();
			}
		}

        chideSubWnd = MBGlobal.Instance().DelayFunc(5.0f, ()=> { HideSubWnd(); } );
    }
    
    /// <summary>
    /// With rightNow the window is deactivated at once. Otherwise the children only fade from 1 to
    /// 0 over 0.5 seconds, and the window object itself stays active.
    /// </summary>
    public void HideSubWnd(bool rightNow = false)
    {
        // Unity's overloaded equality reports a destroyed component as null. This guards the
        // delayed call from ShowSubWnd if the component is gone by then.
        if (this == null || this.transform == null)
            return;

        if (m_objSubWnd == null)
            m_objSubWnd = transform.Find("Layer_TopUserInfo_new/SubWnd").gameObject;

        if (rightNow)
        {
            m_objSubWnd.SetActive(false);
            return;
        }

        for (int i = 0; i < m_objSubWnd.transform.childCount; i++)
        {
            Transform child = m_objSubWnd.transform.GetChild(i);
            if (child != null && (child.GetComponent<TweenAlpha>() != null))
            {
                TweenAlpha ta = child.GetComponent<TweenAlpha>();
                ta.from = 1;
                ta.to = 0;
                ta.duration = 0.5f;
                ta.ResetToBeginning();
                ta.PlayForward();
            }
        }
    }

    /// <summary>
    /// Activates the bar, hides the sub window immediately, and turns every slot off. It then turns
    /// on only the slots listed in the row for the given type.
    /// </summary>
    public void SetType(eType type, bool showWnd = false)
    { 
        m_type = type;

        if(this.gameObject != null)
            this.gameObject.SetActive(true);

        HideSubWnd(true);

        for (int i = 0; i < m_infoList.Length; i++)
        {
            if (m_infoList[i] != null)
                m_infoList[i].SetActive(false);
        }

        // The enum value is the row index. For example, kPayment (3) gives gold and diamond, so
        // only those two slots end up active.
        eTopInfo[] infos = m_map[(int)type] ;

        for (int i = 0; i < infos.Length; i++)
        {
            if (m_infoList[i] != null)
            {
                // The slot that is activated is the one at the eTopInfo value's index, not the
                // loop position.
                m_infoList[(int)(infos[i])].SetActive(true);

                // Only the money slot can trigger the sub window, and only when showWnd is true.
                // For example, SetType(kAll, true) shows it.
                if (infos[i] == eTopInfo.kMoney && showWnd == true )
                    ShowSubWnd(0);
            }
        }
    }

    /// <summary>
    /// At or above MBMainFrame.s_nUserMaxLevel, the exp label is hidden, the max-level marker is
    /// shown and the bar is zeroed. Below the cap the bar is left for RefreshExp to set.
    /// </summary>
    void RefreshLevel(int n)
    {
        if (m_lableLevel == null)
            return;

		m_lableLevel.text = MBUtil.NumberFormat(n);

		bool levelMax = (n >= MBMainFrame.s_nUserMaxLevel);

		if(m_lableExp != null)
		{
			m_lableExp.gameObject.SetActive(!levelMax);
		}

		if(m_goMaxLevel != null)
		{
			m_goMaxLevel.SetActive(levelMax);
		}

		if(m_prgExp != null && levelMax == true)
		{
			m_prgExp.value = 0;
		}
    }

    /// <summary>
    /// Computes progress within the current level from the level table. For example, a
    /// current-level exp of 100, a next-level exp of 300 and n = 150 give 50 / 200 = 0.25, so the
    /// bar is 0.25 and the label reads "25.0%". The level comes from MBUserInfo, not from the
    /// parameter.
    /// </summary>
    void RefreshExp(int n)
    {
        if (m_prgExp == null || m_lableExp == null)
            return;


        int nLevel = MBUserInfo.Instance.nLevel.Val;
        int nLevelNext = nLevel + 1;

        UserLevelData pUserLevelData = null;
        UserLevelData pUserLevelDataNext = null;
        if (MBUserLevelData.dicUserLevelData.ContainsKey(nLevel))
        {
            pUserLevelData = MBUserLevelData.dicUserLevelData[nLevel];
        }
        if (MBUserLevelData.dicUserLevelData.ContainsKey(nLevelNext))
        {
            pUserLevelDataNext = MBUserLevelData.dicUserLevelData[nLevelNext];
        }

        // If either the current or the next level is missing from the table, the bar and label
        // keep their previous values.
        if (pUserLevelData != null && pUserLevelDataNext != null)
        {
			float fExp = System.Convert.ToSingle(n - pUserLevelData.exp);
			float fNextLevelExp = System.Convert.ToSingle(pUserLevelDataNext.exp - pUserLevelData.exp);
			
            // A zero gap between the two levels is replaced by 1 to avoid dividing by zero.
            float fPer =  fExp / ((fNextLevelExp == 0) ? 1 : fNextLevelExp);

            if (fPer < 0)
                fPer = 0;

            // Only the bar is capped at 1. The label uses the uncapped ratio, so 1.2 shows
            // "120.0%".
            m_prgExp.value = (fPer >= 1) ? 1 : fPer;
            m_lableExp.text = string.Format("{0:F1}%", fPer * 100);
        }
    }

    void RefreshEnergy(int n)
    {
    }

    /// <summary>
    /// The label shows the stored gold minus FMStartItemManager's StartItemPriceCon, while the
    /// stored value is unchanged. For example, 1000 and 200 display as 800.
    /// </summary>
    public void RefreshGold(int n)
    {
        if (m_lableGold == null)
            return;
		
		n = n - FMStartItemManager.Instance().StartItemPriceCon;
        m_lableGold.text = MBUtil.NumberFormat(n);
    }

	/// <summary>
	/// Displays game money plus safe money. When the total is below the basic charge quantity, it
	/// turns the label red and shows a bubble with the remaining refill count; otherwise it resets
	/// the label to white and hides the bubble.
	/// </summary>
	public void RefreshMoney()
	{
		if (m_lableMoney == null)
			return;

		double nMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
		m_lableMoney.text = string.Format("{0}", MBUtil.GetMoneyStringTwoLayer(nMoney, false));

		// Without the refill-count label the method returns here, so m_onMoneyChangeDelegate is
		// not invoked.
		if (m_lableRefillCnt == null)
			return;

		double nNeedCharge = MBDesignData.refillMoneyResetData.game_money_charge_total;
		if (nNeedCharge == 0)
			nNeedCharge = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;

		double nChargeQuantity = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;

		if (nMoney < nChargeQuantity)
		{
			m_lableMoney.color = Color.red;
			m_sprRefillBg.gameObject.SetActive(true);
			// Remaining = max charge count minus the user's charges used. For example, 5 and 2
			// give 3, which selects the red "img_bubble_05" bubble, while 0 or less selects the
			// grey "img_bubble_04" bubble.
			int RemainCnt = MBDesignData.refillMoneyResetData.game_money_max_charge_cnt - MBUserInfo.Instance.nGame_Money_Charge_Cnt;
			m_lableRefillCnt.text = string.Format(MBText.refill_popup_refillcount_1, RemainCnt);
			if (RemainCnt > 0)
			{
				m_lableRefillCnt.color = Color.red;
				m_sprRefillBg.spriteName = "img_bubble_05";
			}
			else
			{
				m_lableRefillCnt.color = Color.grey;
				m_sprRefillBg.spriteName = "img_bubble_04";
			}
		}
		else
		{
			m_lableMoney.color = Color.white;
			m_sprRefillBg.gameObject.SetActive(false);
			m_lableRefillCnt.text = string.Empty;
			m_sprRefillBg.spriteName = "img_bubble_04";
		}

		if(m_onMoneyChangeDelegate != null)
		{
			m_onMoneyChangeDelegate();
		}
	}

    /// <summary>
    /// Mirrors RefreshGold, subtracting StartItemPriceRuby from the displayed diamonds only.
    /// </summary>
    public void RefreshDiamond(int n)
    {
        if (m_lableDiamond == null)
            return;
	
		n = n - FMStartItemManager.Instance().StartItemPriceRuby;
        m_lableDiamond.text = MBUtil.NumberFormat(n);
    }

    /// <summary>
    /// itemType is cast to MB_SHOP_TYPE_ITEM. Only GOLD and DIAMOND write the new amount into
    /// MBUserInfo and refresh the label; other types do nothing.
    /// </summary>
    public void RefreshCashes(int itemType, int n)
    {
        MB_SHOP_TYPE_ITEM type = (MB_SHOP_TYPE_ITEM)itemType;
        if (type == MB_SHOP_TYPE_ITEM.GOLD)
        {
            MBUserInfo.Instance.nGold.Val = n;
            RefreshGold(MBUserInfo.Instance.nGold.Val);
        }
        else if (type == MB_SHOP_TYPE_ITEM.DIAMOND)
        {
            MBUserInfo.Instance.nDiamond.Val = n;
            RefreshDiamond(MBUserInfo.Instance.nDiamond.Val);
        }
    }

    void RefreshBuiding()
    {
    }
    
	// 호감도 버튼
	public void OnClickedBtnEnergy()
	{
	}
	
	// 골드상점 버튼
	public void OnClickedBtnGold(bool bDeepLink = false)
	{
		// Any refill popup is told to close first, even if a later check aborts opening the gold
		// shop.
		if (m_refillPop != null)
			m_refillPop.CloseStart();
		
		if(FMStartItemManager.Instance().IsReMatch)
			return ;
		
		if(IsResultTuto() || IsGuide())
			return ;
		
		// In the 040 wait room, a starting match blocks the shop and shows that scene's warning
		// popup instead.
		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
		{
			Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
			if(scene.IsMatchStarting == true)
			{
				scene.WarringPopup ();
				return ;
			}
		}
		
		// Returns if the shop popup is already loaded on the gold tab, which prevents reopening
		// the same tab.
		MBShopPopup findPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
		if(findPopup != null && findPopup.StoreType == MBShopPopup.StorePopupType.Gold)
			return ;
		
		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom Wcene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			// In plain wait-room mode, the ready state is cleared before leaving for the shop. In
			// channel mode, a pending room join blocks the shop.
			if(null != Wcene && Wcene.m_eState == WAIT_ROOM_MODE.eWaitRoom)
			{
				Wcene.FalseReadyState();
			}
			if(null != Wcene && Wcene.m_eState == WAIT_ROOM_MODE.eChannel && Wcene.m_objChannel.ClickJoinRoom)
		   		return ;
		}
		
		FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
		if(ftuto == FM_Main_Tuto_Step.FreeCardResult)
			return ;
		
		// Another open popup blocks the shop unless its object name equals the last path segment
		// of PopUpMission.StateName, which lets the mission popup stay open.
		if (null != MBMainFrame.m_curPopUp && MBMainFrame.m_curPopUp.gameObject.activeInHierarchy)
		{
			string[] parse = PopUpMission.StateName.Split('/');
			if(MBMainFrame.m_curPopUp.name.CompareTo(parse[parse.Length-1]) != 0)
				return ;
		}
		
		// Touch stays disabled until OpenShopPopup finishes switching to the store.
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		StartCoroutine(OpenShopPopup(Scene400Store1.MBStoreTab.Gold, bDeepLink));
	}

    // 다이아 상점 버튼
    public void OnClickedBtnDiamond(bool bDeepLink = false)
    {
		// Performs the same checks in the same order as the gold button, but compares against the
		// Gem tab and opens the Gem tab.
		if (m_refillPop != null)
			m_refillPop.CloseStart();

		if(FMStartItemManager.Instance().IsReMatch)
			return ;

		if(IsResultTuto() || IsGuide())
			return ;

		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
		{
			Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
			if(scene.IsMatchStarting == true)
			{
				scene.WarringPopup ();
				return ;
			}
		}

		MBShopPopup findPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
		if(findPopup != null && findPopup.StoreType == MBShopPopup.StorePopupType.Gem)
			return ;

		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom Wcene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if(null != Wcene && Wcene.m_eState == WAIT_ROOM_MODE.eWaitRoom)
			{
				Wcene.FalseReadyState();
			}
			if(null != Wcene && Wcene.m_eState == WAIT_ROOM_MODE.eChannel && Wcene.m_objChannel.ClickJoinRoom)
				return ;
		}

		FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
		if(ftuto == FM_Main_Tuto_Step.FreeCardResult)
			return ;

		if (null != MBMainFrame.m_curPopUp && MBMainFrame.m_curPopUp.gameObject.activeInHierarchy)
		{
			string[] parse = PopUpMission.StateName.Split('/');
			if(MBMainFrame.m_curPopUp.name.CompareTo(parse[parse.Length-1]) != 0)
				return ;
		}

		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		
		StartCoroutine (OpenShopPopup (Scene400Store1.MBStoreTab.Gem, bDeepLink));
    }

	/// <summary>
	/// Skips every check the gold and diamond buttons make, and it does not disable touch before
	/// opening the tab.
	/// </summary>
	public void OpenShopPopupSelectTab (Scene400Store1.MBStoreTab tab)
	{
		StartCoroutine (OpenShopPopup (tab));
	}

	// 랜드마크 버튼
	public void OnClickedBtnBuildingPack(bool bDeepLink = false)
	{
		// Like the other pack buttons below, this only disables touch before opening its tab. None
		// of the tutorial, scene or popup checks apply.
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		StartCoroutine(OpenShopPopup(Scene400Store1.MBStoreTab.Building, bDeepLink));
	}

	// 스킬팩 버튼
	public void OnClickedBtnSkillPack(bool bDeepLink = false)
	{
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		StartCoroutine(OpenShopPopup(Scene400Store1.MBStoreTab.Skill, bDeepLink));
	}
	// 캐릭터팩 버튼
	public void OnClickedBtnCharacterPack(bool bDeepLink = false)
	{
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		
		StartCoroutine(OpenShopPopup(Scene400Store1.MBStoreTab.Character, bDeepLink));
	}

	// 패키지 버튼
	public void OnClickedBtnPackage(bool bDeepLink = false)
	{
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		StartCoroutine(OpenShopPopup(Scene400Store1.MBStoreTab.Package, bDeepLink));
	}
	
    /// <summary>
    /// When the shop is not already open, the user info is refreshed from the server first. After
    /// the frame finishes rendering, the current screen is captured as the store background and the
    /// underlying scene is hidden before the requested tab opens.
    /// </summary>
    IEnumerator OpenShopPopup(Scene400Store1.MBStoreTab selectTab, bool bDeepLink = false)
    {
		Debug.LogError("OpenShopPopup : " + selectTab);
		if(MBShopPopup.IsOpenShop == false)
			yield return StartCoroutine (MBNetworkHTTP.Instance ().RequestFuncUserInfo (null));

		yield return new WaitForEndOfFrame ();

		// The card deck scene takes priority. Its land tab receives the screenshot and is hidden;
		// otherwise the main menu, if present, receives the screenshot and its lobby is disabled.
		Scene021CardDeck landmarkScene = MBSceneManager.Instance ().GetSceneState (MB_SCENE._021_CARD_DECK) as Scene021CardDeck;
		if (landmarkScene != null)
		{
			MBUtil.ScreenShot (landmarkScene.m_landTab.BGTexture, null);

			landmarkScene.m_landTab.gameObject.SetActive (false);
		}
		else
		{
			Scene010MainMenu scene = MBUtil.GetScene010MainMenu ();
			if (scene != null)
			{
				MBUtil.ScreenShot (scene.ScreenShotBG, null);
				scene.DisableLobby ();
			}
		}

		if (selectTab == Scene400Store1.MBStoreTab.Gem)
		{
			Scene400Store1.GoGemShop (false, false,0, bDeepLink);
		}
		else if (selectTab == Scene400Store1.MBStoreTab.Gold)
		{
			Scene400Store1.GoGoldShop (false, false, 0, bDeepLink);
		}
		else if (selectTab == Scene400Store1.MBStoreTab.Character)
		{
			Scene400Store1.GoCharacterPackShop (true, false, bDeepLink);
		}
		else if (selectTab == Scene400Store1.MBStoreTab.Building)
		{
			Scene400Store1.GoBuildingPackShop (true, false, bDeepLink);
		}
		else if(selectTab == Scene400Store1.MBStoreTab.Package)
		{
			Scene400Store1.GoPackageShop (false,false, bDeepLink);
		}
		else if(selectTab == Scene400Store1.MBStoreTab.Skill)
		{
			Scene400Store1.GoSkillShop(false, false, bDeepLink);
		}

		// Touch is re-enabled here for every tab except Gem. On the Gem path, touch is left as the
		// earlier disable set it.
		if (selectTab != Scene400Store1.MBStoreTab.Gem && MBGlobal.Instance ().m_MainFrame != null) {
			MBGlobal.Instance ().m_MainFrame.EnableTouch (true);
		}
    }
      

    // 건설현장 버튼
    public void OnClickedBtnBuilding()
	{
		// Adding the card deck scene is skipped only during the FreeCardResult tutorial step.
		FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
		if(ftuto == FM_Main_Tuto_Step.FreeCardResult)
			return ;

		MBSceneManager.Instance().AddScene(MB_SCENE._021_CARD_DECK, null, false);
	}

	/// <summary>
	/// Opens the player's own info after the tutorial, refill-popup and other-popup checks pass. In
	/// the 012 wait room, the scene's user-info popup is closed and the own view is opened here;
	/// elsewhere the main menu's rank view is used when present.
	/// </summary>
	public void onClickedMyInfo()
	{
		if(IsResultTuto() || IsGuide())
			return ;

		FMPopupMoneyShop findPopup = MBUIStateManager.Instance.GetLoadedPopup(FMPopupMoneyShop.StateName) as FMPopupMoneyShop;
		if(findPopup != null)
			return ;
		
		FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
		if(ftuto == FM_Main_Tuto_Step.FreeCardResult)
			return ;

		if(isOpenRefillPopup())
			return;

		if (null != MBMainFrame.m_curPopUp && MBMainFrame.m_curPopUp.gameObject.activeInHierarchy)
			return ;

		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
		{
			Scene012WaitRoom Wcene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
			if(null != Wcene)
			{
				Wcene.CloseUserInfoPopup();
				OpenUserInfoView(MBUserInfo.Instance, true);
			}
		}
		
		else
		{
			Scene010MainMenu Mcene = MBSceneManager.Instance().GetSceneState (MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if(null != Mcene && null != Mcene.m_viewRank)
				Mcene.m_viewRank.OpenMyInfoView ();
			else
				OpenUserInfoView (MBUserInfo.Instance, true);
		}
	}

	/// <summary>
	/// Returns on a null UID, and loads the popup lazily. The server request fills m_userInfo, and
	/// success then goes through SetUserInfoViewOther; wall opening is enabled only in the 030
	/// competition scene.
	/// </summary>
	public void OpenUserInfoView(MBUserInfo user, bool isMe)
	{
		if (user.strUID == null)
			return;

		if (m_userInfo == null)
		{
			m_userInfo = LoadUserInfoPopup();
		}

		bool	wallOpenEnable	= false;

		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
		{
			wallOpenEnable	= true;
		}

		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendUserInfoInMenu(user, m_userInfo, new NetResponse(
		(NetResponse result) =>
		{
			if (result.isSuccess())
			{
				SetUserInfoViewOther(0.1f, user);
			}
		}), isMe, true, wallOpenEnable));
	}
	
	/// <summary>
	/// After the delay, this only ensures the popup instance exists. CloseUserInfoViewAni has an
	/// empty body.
	/// </summary>
	void SetUserInfoViewOther(float delay, MBUserInfo user)
	{
		CloseUserInfoViewAni();
		MBGlobal.Instance().DelayFunc(delay, ()=> {
			if (m_userInfo == null)
			{
				m_userInfo = LoadUserInfoPopup();
			}
		});
	}

	public void CloseUserInfoViewAni()
	{
	}
	
	/// <summary>
	/// Instantiates the user-info prefab and hides it before returning. Its close callback
	/// deactivates whatever m_userInfo holds at close time, not necessarily this instance.
	/// </summary>
	Popup_UserInfo LoadUserInfoPopup()
	{
		Popup_UserInfo userInfo = null;
		GameObject obj = MBUtil.LoadPrefabOrigTransform(Popup_UserInfo.StateName_01);
        obj.transform.localPosition = Vector3.zero;
		if (obj == null)
			return null;

		userInfo = obj.GetComponent<Popup_UserInfo>();
		if (userInfo == null)
			return null;

		userInfo.CloseCallback = ()=>{
			if (null != m_userInfo)
			{
				m_userInfo.gameObject.SetActive(false);
			}
		};
		
		obj.SetActive(false);
		return userInfo;
	}
	
	/// <summary>
	/// Acts only in the 040 wait room. The right panel is raised to depth 300 only when ready items
	/// are shown and _bOn is true; otherwise it is set to 0. Other scenes are left untouched.
	/// </summary>
	public void RightPanelChange(bool _bOn)
	{
		if(MBSceneManager.Instance ().GetCurrentScene () == MB_SCENE._040_WAIT_ROOM)
		{
			if (MBUtil.GetScene040WaitRoom().IsReadyItemShow == true)
			{
				if(_bOn)
				{
					m_panelTopMenuRight.depth = +300;
				}
				else
				{
					m_panelTopMenuRight.depth = 0;
				}
			}
			else
			{
				m_panelTopMenuRight.depth = 0;
			}
		}
	}
	
	public void onClickedRefillMoney( bool bForceOpen = false )
	{
		// 머니상점팝업이 열려있으면 실행하지말자.
		FMPopupMoneyShop findPopup = MBUIStateManager.Instance.GetLoadedPopup(FMPopupMoneyShop.StateName) as FMPopupMoneyShop;
		if(findPopup != null && findPopup.IsMoneyShopOpen)
			return ;

		// bForceOpen bypasses only the guide check. The result tutorial still blocks the refill
		// popup.
		if(IsResultTuto() || (IsGuide() && !bForceOpen))
			return ;

		FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
		if(ftuto == FM_Main_Tuto_Step.FreeCardResult)
			return ;

		if (null != m_userInfo && m_userInfo.gameObject.activeInHierarchy)
			return ;
		
		if (null != MBMainFrame.m_curPopUp && MBMainFrame.m_curPopUp.gameObject.activeInHierarchy)
		{
			string[] parse = PopUpMission.StateName.Split('/');
			if(MBMainFrame.m_curPopUp.name.CompareTo(parse[parse.Length-1]) != 0)
				return ;
		}
		
		if(MBSceneManager.Instance ().GetCurrentScene () == MB_SCENE._040_WAIT_ROOM)
		{
			Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
			if(scene.IsMatchStarting == true)
			{
				scene.WarringPopup ();
				return ;
			}
		}
		else
		{
			Scene010MainMenu scene = MBSceneManager.Instance().GetSceneState (MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
			if(null != scene && null != scene.m_viewRank && null != scene.m_viewRank.m_userInfo && scene.m_viewRank.m_userInfo.gameObject.activeInHierarchy )
				return ;
		}

		// A non-null m_refillPop counts as an open refill popup, so a second one is never pushed.
		if(m_refillPop != null)
			return;

		if (m_bOpenRefillPop == false)
		{
			MBGlobal.Instance().bViewRefillPopup = true;
			m_bOpenRefillPop = true;
			// An empty money-shop item list is fetched from the server first, and the popup opens
			// from the response callback. Otherwise the popup opens immediately.
			if ( MBGlobal.Instance().m_listMoneyShopItem.Count == 0 )
			{
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo( MB_SHOP_POSITION.MONEYSHOP, new NetResponse(
				(NetResponse ret) =>
				{
					StartCoroutine(OpenRefillMoneyPopup());
				}), false ));
			}
			else
			{
				StartCoroutine(OpenRefillMoneyPopup());
			}
		}

	}

	/// <summary>
	/// Assigned in the shown code only by OpenRefillMoneyPopup and the RefillPopup setter.
	/// isOpenRefillPopup treats any non-null value as open.
	/// </summary>
	FMPopupMoneyShop m_refillPop;
	void OnCloseRefillPopup()
	{
		// With all flags false, every top panel drops to depth and sorting order 0. The exception
		// is while m_isOpenPackBuildingPopup is set, when left, right and X panels all go to depth
		// 1300.
		TopMenuControl(false, false, 0, false, false);
	}
	void OnClickBackGround()
	{
		CloseRefillPopup();
	}

    /// <summary>
    /// Touch stays off while the user info is refetched. The money label is refreshed before the
    /// popup is pushed, so the popup opens on current values.
    /// </summary>
    IEnumerator OpenRefillMoneyPopup()
	{
		Debug.Log("상단 리필머니 창 누름.");
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		yield return StartCoroutine( MBNetworkHTTP.Instance().RequestFuncUserInfo(null) );
		
		RefreshMoney();
		m_refillPop = MBUIStateManager.Instance.PushPopupMoneyShop( false );
		if(MBGlobal.Instance().m_MainFrame != null)
			MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		
		m_bOpenRefillPop = false;
	}
	
	/// <summary>
	/// Runs only after at least one refill has been used. When the stored reset time's day of month
	/// differs from today and the hour has reached the cooltime, the user info is refetched. For
	/// example, with a cooltime of 5, a reset on the 3rd and now 06:00 on the 4th, it refetches; at
	/// 04:00 it does not.
	/// </summary>
	IEnumerator CheckRefillReset()
	{
		if (MBUserInfo.Instance.nGame_Money_Charge_Cnt != 0)
		{
			System.DateTime resetDate = MBUtil.ToDateTimeFromEpoch(MBUserInfo.Instance.lGame_Money_Charge_Reset_Time);
			System.DateTime nowDate = MBUtil.ToDateTimeFromNow();

			if (resetDate.Day != nowDate.Day)
			{
				if (nowDate.Hour >= MBDesignData.refillMoneyResetData.game_money_cooltime)
				{
					yield return StartCoroutine( MBNetworkHTTP.Instance().RequestFuncUserInfo(null) );
					RefreshMoney();
				}
			}
		}
	}

	/// <summary>
	/// True when the refill popup or the user-info popup is open, or when the m_isOpenShopPopup
	/// flag is set.
	/// </summary>
	public bool isOpenTapInfoPopup()
	{
		if(isOpenRefillPopup() == true)
			return true;

		if (null != m_userInfo && m_userInfo.gameObject.activeInHierarchy)
			return true;

		return m_isOpenShopPopup;
   	}

	public bool isOpenRefillPopup()
	{
		if(null == m_refillPop)
			return false;

		return true;
	}

	/// <summary>
	/// Starts the popup's close and resets the top menu layering. m_refillPop itself is not changed
	/// here.
	/// </summary>
	public void CloseRefillPopup()
	{
		if(null != m_refillPop)
		{
			m_refillPop.CloseStart();
			OnCloseRefillPopup();
		}
	}

	// 무과금 확률 버튼
	public void OnClickedMainEvent ()
	{
		// Ignored while main-frame touch is disabled. Only the eNone state opens the notice view,
		// so a second click while it is open does nothing.
		if(MBGlobal.Instance().m_MainFrame.IsEnableTouch() == false)
			return ;

		switch (eKakaoPage)
		{
			case eOpenKakaoPage.eNone:
				eKakaoPage = eOpenKakaoPage.eNotice;
				Kakao3.ShowNoticeView (() => {
					eKakaoPage = eOpenKakaoPage.eNone;
				});
				break;
			
			default:
				break;
		}
	}

	// 환경설정 버튼
	int				m_beforeBGM;
	public void OnClickedOption()
	{
		if(MBGlobal.Instance().m_MainFrame.IsEnableTouch() == false)
			return ;

		if (null != MBMainFrame.m_curPopUp && MBMainFrame.m_curPopUp.gameObject.activeInHierarchy)
			return ;
		
		// Records the BGM choice before the options popup opens. When the popup closes with a
		// different choice, a notice is shown that auto-closes after 5 seconds.
		m_beforeBGM		= EncryptedPlayerPrefs.GetInt("selectBGM", 1);

		MBMainFrame.m_curPopUp = MBUIStateManager.Instance.PushPopupOption (MBSceneManager.Instance().GetCurrentSceneState().GetComponentInChildren<UIRoot>().transform, ()=>
		{
			if(m_beforeBGM != EncryptedPlayerPrefs.GetInt("selectBGM", 1))
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.option_bgm_notice, true, 5f);
			}
		} );
	}

    /// <summary>
    /// True only at the IngameResult main tutorial step.
    /// </summary>
    public bool IsResultTuto()
	{
		bool		bResult =  false;
		FM_Main_Tuto_Step eTuto = FMMenuTutorialData.Instance ().GetTutorialStep ();

		if(FM_Main_Tuto_Step.IngameResult == eTuto)
			bResult = true;

		return bResult;
	}

	// 랜드마크, 영웅, 메인 튜토리얼에서 못건드림.
	public bool IsGuide()
	{
		// True in the card deck scene during the LandmarkBase tutorial state, or in any other
		// scene during the FriendsScene state. The main tutorial's Ready step makes it true
		// regardless of scene.
		bool		bResult =  false;

		if(MBSceneManager.Instance ().GetCurrentScene () == MB_SCENE._021_CARD_DECK)
		{
			if(MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandmarkBase)
				bResult = true;
		}
		else if(MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.FriendsScene)
		{
			if(MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.FriendsScene)
				bResult = true;
		}

		if( FM_Main_Tuto_Step.Ready == FMMenuTutorialData.Instance ().GetTutorialStep ())
		{
			bResult = true;
		}



		return bResult;
	}

	/// <summary>
	/// A raised side panel gets depth 1300 and sorting order 10; a lowered one gets 0 for both.
	/// </summary>
	public void SetTopmenuControl (bool bLeft, bool bRight = false )
	{
		if(bLeft)
		{
			m_panelTopMenuLeft.depth = 1300;
			m_panelTopMenuLeft.sortingOrder = 10;
		}
		else
		{
			m_panelTopMenuLeft.depth = 0;
			m_panelTopMenuLeft.sortingOrder = 0;
		}
		
		if(bRight)
		{
			m_panelTopMenuRight.depth = 1300;
			m_panelTopMenuRight.sortingOrder = 10;
		}
		else
		{
			m_panelTopMenuRight.depth = 0;
			m_panelTopMenuRight.sortingOrder = 0;
		}
	}

	public void TopMenuControl(bool bLeft, bool bRight = false, int nSortingOrder = 0, bool isOpenBuildingUpgradePopup = false, bool bPresent = false)
	{
		// With the pack building popup open and no upgrade popup, passing neither side raises
		// left, right and both X panels to 1300. Raising one side keeps the other at 0. For
		// example, bLeft alone gives left 1300, right 0 and X 0.
		if(m_isOpenPackBuildingPopup)
		{
			if( !isOpenBuildingUpgradePopup )
			{
				int		temp	= 0;

				if(!bLeft && !bRight)
				{
					temp = 1300;
				}

				m_panelTopMenuLeft.depth = bLeft ? 1300 : temp;
				m_panelTopMenuRight.depth = bRight ? 1300 : temp;
				if(m_panelTopMenuXBtn != null)
					m_panelTopMenuXBtn.depth = (!bLeft && !bRight) ? 1300 : 0;
				if(m_panelTopMenuXBtn_event != null)
					m_panelTopMenuXBtn_event.depth = (!bLeft && !bRight) ? 1300 : 0;
			}
			else
			{
				m_panelTopMenuLeft.depth = bLeft ? 1300 : 0;
				m_panelTopMenuRight.depth = bRight ? 1300 : 0;
				if(m_panelTopMenuXBtn != null)
					m_panelTopMenuXBtn.depth = (!bLeft && !bRight) ? 0 : 0;
				if(m_panelTopMenuXBtn_event != null)
					m_panelTopMenuXBtn_event.depth = (!bLeft && !bRight) ? 0 : 0;
			}
		}
		else
		{
			m_panelTopMenuLeft.depth = bLeft ? 1300 : 0;
			m_panelTopMenuRight.depth = bRight ? 1300 : 0;
			if(m_panelTopMenuXBtn != null)
				m_panelTopMenuXBtn.depth = 0;
			if(m_panelTopMenuXBtn_event != null)
				m_panelTopMenuXBtn_event.depth = 0;
		}

		// Raised sides get sorting order 10, while lowered sides, the whole top panel and the X
		// panels take nSortingOrder.
		m_panelTopMenuLeft.sortingOrder = bLeft ? 10 : nSortingOrder;
		m_panelTopMenuRight.sortingOrder = bRight ? 10 : nSortingOrder;
		m_panelTop.sortingOrder = nSortingOrder;
		if(m_panelTopMenuXBtn != null)
			m_panelTopMenuXBtn.sortingOrder = nSortingOrder;
		if(m_panelTopMenuXBtn_event != null)
			m_panelTopMenuXBtn_event.sortingOrder = nSortingOrder;
		
		// Effect sorting is 11 while the shop popup is open, 10 if the tutorial is at the Shop
		// step, and bPresent forces it back to 0.
		int	sortingOrder	= 0;
		if(m_isOpenShopPopup)
			sortingOrder = 11;
		
		if(m_isOpenShopPopup)
		{
			FM_Main_Tuto_Step ftuto = FMMenuTutorialData.Instance().GetTutorialStep();
			if(ftuto == FM_Main_Tuto_Step.Shop)
				sortingOrder = 10;
		}
		
		if(bPresent)
			sortingOrder = 0;
		
		m_ConEffectSorting.SetSortingOrder(sortingOrder);
		m_RubyEffectSorting.SetSortingOrder(sortingOrder);
	}

    /// <summary>
    /// Both back-button variants are switched together. GetBackButton only reports the event
    /// variant.
    /// </summary>
    void SetActiveBackButton(bool bActive)
    {
        if (m_backBT != null) m_backBT.SetActive(bActive);
        if (m_backBT_event != null) m_backBT_event.SetActive(bActive);
    }

	public void SetActiveOptionButton(bool bActive)
	{
		if (m_optionBT != null) m_optionBT.SetActive(bActive);
		if (m_optionBT_event != null) m_optionBT_event.SetActive(bActive);
		if (m_eventBT != null) m_eventBT.SetActive(bActive);
		// The right panel is moved to this fixed position whether the buttons are being shown or
		// hidden.
		if (m_panelTopMenuRight != null) m_panelTopMenuRight.transform.localPosition = new Vector3(-100f, -55f, 0f);
	}

	/// <summary>
	/// SetBackButton and IsBackButtonEnable both go through this, so they depend only on the event
	/// variant.
	/// </summary>
	public GameObject GetBackButton()
	{
		return m_backBT_event;
	}
	public GameObject GetOptionButton()
	{
		return m_optionBT_event;
	}

	//type -- true : 컨텐츠로 들어 갔다. false : 메인으로 나왔다.
	public void MoveContentsScene ( bool _bIn)
	{
		// Only the event variants are toggled here: the option and event buttons show on the main
		// screen, and the back button shows inside content.
		m_optionBT_event.SetActive(!_bIn);
		m_eventBT.SetActive(!_bIn);

		m_backBT_event.SetActive(_bIn);
	}

	/// <summary>
	/// Requires a Kakao3 login and an active main SNS event window. A "state" of "on" (any case)
	/// enables the button, and "test" enables it only if the player ID exactly equals one
	/// comma-separated entry of "white_list". Entries are not trimmed, so a space after a comma
	/// prevents a match.
	/// </summary>
	public bool IsSNSButton ()
	{
		bool bReturn = false;

		if (false == Kakao3.IsLoggedIn ())
			return false;

		if (MBUtil.IsKaKaoEventTime (eKaKaoEventType.main_sns_event_btn))
		{
			KakaoOptionParam optionParam = MBUtil.GetKakaoParams (eKaKaoEventType.main_sns_event_btn);
			
			if (optionParam.mapData != null)
			{
				if (optionParam.mapData.ContainsKey ("state"))
				{
					string state = optionParam.mapData["state"];

					if (state.ToLower() == "on")
					{
						bReturn = true;
					}
					else if (state.ToLower() == "test")
					{
						if (optionParam.mapData.ContainsKey ("white_list"))
						{
							string whiteList = optionParam.mapData["white_list"];
							
							string[] arrWhiteList = whiteList.Split(',');
							
							for (int i = 0; i < arrWhiteList.Length; i++)
							{
								if (MBUserInfo.Instance.KakaoPlayerID == arrWhiteList[i])
								{
									bReturn = true;
									break;
								}
							}
						}
					}
				}
			}
		}

		return bReturn;
	}
}
