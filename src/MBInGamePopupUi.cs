using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//////////////////////////////////////////////////////////////////////////
//
// class MBInGamePopupUi
//
// 인게임 팝업 기본
//
// m_objRoot 아래의 Btn_N 은 버튼 (그 아래 Edit_N 은 버튼 글자), 버튼 밖의 Edit_N 은 팝업 글자.
// Btn_1 ~ Btn_3 은 OnClickedBtn_1 ~ 3 에 연결된다.
//
//////////////////////////////////////////////////////////////////////////

/// <summary>
/// Base of the in-game popups that MBPopupManager loads once per MB_POPUP_TYPE and opens again on
/// each use (a popup pushed on the UI state stack, like the user info, works as any popup layer).
/// Its buttons send the player's choice of the popup's type (buy, take over, travel, prison exit,
/// gold key choice, ...) to the room server.
/// </summary>
public class MBInGamePopupUi : MBPopupLayer
{
	[Header("[MBInGamePopupUi]")]
	public MB_POPUP_TYPE		m_eType				= MB_POPUP_TYPE.NULL;
	public List<UILabel>		l_lable				= new List<UILabel>();
	public List<GameObject>		m_listTutorialBalloon	= new List<GameObject>();

	[HideInInspector] public MB_POPUP_SUB_TYPE		m_eSubType		= MB_POPUP_SUB_TYPE.NULL;
	[HideInInspector] public MB_POPUP_MAKE_TYPE		m_eMakeType		= MB_POPUP_MAKE_TYPE.NULL;
	[HideInInspector] public List<MBPopupButton>	m_listButton	= new List<MBPopupButton>();
	[HideInInspector] public List<MBPopupElement>	m_listElement	= new List<MBPopupElement>();

	[HideInInspector] public bool	m_blnFromPrefab				= false;
	[HideInInspector] public bool	m_bFinished					= true;
	[HideInInspector] public int	m_nLandId					= -1;
	[HideInInspector] public int	nClickId					= -1;		// 선택한 땅
	[HideInInspector] public bool	bTutoTouch					= false;
	[HideInInspector] public bool	bOnClickCloseBtn			= false;

	/// <summary>
	/// Close request of the popup's own close buttons; closes the popup unless the owner sets
	/// another action.
	/// </summary>
	public Action popupCloseCB;

	// 0: 버튼 사용, 1: 자동진행 (보이지만 누를 수 없음), 2: 버튼 숨김
	const int BTN_SET_USE		= 0;
	const int BTN_SET_AUTO		= 1;
	const int BTN_SET_HIDE		= 2;

	const int BTN_CONFIRM		= 2;	// Btn_3

	private bool	m_bInit				= false;
	private int		m_nBtnSetType		= BTN_SET_USE;

	#region Unity
	protected override void Start()
	{
		if (!m_bInit)
		{
			InitUI();
		}

		base.Start();
	}
	#endregion

	#region Init
	/// <summary>
	/// MBPopupManager calls this once after loading the popup: the popup is set up and waits
	/// hidden until the manager opens it.
	/// </summary>
	public void Init()
	{
		if (!m_bInit)
		{
			InitUI();
		}

		gameObject.SetActive(false);
	}

	/// <summary>
	/// Finds the root and builds the button and text lists from the Btn_N / Edit_N children, and
	/// connects Btn_1 to Btn_3 to their handlers.
	/// </summary>
	void InitUI()
	{
		m_bInit = true;

		if (m_objRoot == null && transform.childCount > 0)
		{
			m_objRoot = transform.GetChild(0).gameObject;
		}

		if (popupCloseCB == null)
		{
			popupCloseCB = CloseStart;
		}

		if (m_objRoot == null)
			return;

		SortedDictionary<int, GameObject> dicButton = new SortedDictionary<int, GameObject>();
		SortedDictionary<int, GameObject> dicElement = new SortedDictionary<int, GameObject>();
		CollectChildren(m_objRoot.transform, dicButton, dicElement);

		m_listButton.Clear();
		foreach (KeyValuePair<int, GameObject> pair in dicButton)
		{
			MBPopupButton button = new MBPopupButton(pair.Value);
			SortedDictionary<int, GameObject> dicEdit = new SortedDictionary<int, GameObject>();
			CollectChildren(pair.Value.transform, null, dicEdit);
			foreach (KeyValuePair<int, GameObject> edit in dicEdit)
			{
				button.m_listEditElement.Add(MakeElement(edit.Value, edit.Key));
			}
			button.m_nIdx = m_listButton.Count;
			m_listButton.Add(button);
		}

		m_listElement.Clear();
		foreach (KeyValuePair<int, GameObject> pair in dicElement)
		{
			m_listElement.Add(MakeElement(pair.Value, pair.Key));
		}

		EventDelegate.Callback[] handlers = { OnClickedBtn_1, OnClickedBtn_2, OnClickedBtn_3 };
		for (int i = 0; i < m_listButton.Count && i < handlers.Length; i++)
		{
			// A button the prefab already connects keeps its own handler.
			UIButton uiButton = m_listButton[i].m_GameObj.GetComponent<UIButton>();
			if (uiButton != null && uiButton.onClick.Count == 0)
			{
				EventDelegate.Add(uiButton.onClick, handlers[i]);
			}
		}
	}

	// Btn_N goes to dicButton (its Edit_N are the button's), other Edit_N to dicElement.
	void CollectChildren(Transform parent, SortedDictionary<int, GameObject> dicButton, SortedDictionary<int, GameObject> dicElement)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			int nIdx;

			if (dicButton != null && TryGetIndex(child.name, "Btn_", out nIdx))
			{
				if (!dicButton.ContainsKey(nIdx))
					dicButton.Add(nIdx, child.gameObject);
				continue;
			}

			if (TryGetIndex(child.name, "Edit_", out nIdx) && !dicElement.ContainsKey(nIdx))
			{
				dicElement.Add(nIdx, child.gameObject);
			}

			CollectChildren(child, dicButton, dicElement);
		}
	}

	static bool TryGetIndex(string strName, string strPrefix, out int nIdx)
	{
		nIdx = 0;
		return strName.StartsWith(strPrefix) && int.TryParse(strName.Substring(strPrefix.Length), out nIdx);
	}

	static MBPopupElement MakeElement(GameObject obj, int nIdx)
	{
		MBPopupElement element = new MBPopupElement(obj);
		element.m_nIdx = nIdx;

		if (obj.GetComponent<UILabel>() != null)
			element.m_eType = MB_POPUP_ELEMENT_TYPE.TEXT;
		else if (obj.GetComponent<UISprite>() != null)
			element.m_eType = MB_POPUP_ELEMENT_TYPE.SPRITE;
		else if (obj.GetComponent<UITexture>() != null)
			element.m_eType = MB_POPUP_ELEMENT_TYPE.TEXTURE;
		else
			element.m_eType = MB_POPUP_ELEMENT_TYPE.NULL;

		return element;
	}

	public bool IsElementType(MB_POPUP_ELEMENT_TYPE eType, int nIdx)
	{
		return nIdx >= 0 && nIdx < m_listElement.Count && m_listElement[nIdx].m_eType == eType;
	}
	#endregion

	#region Open / Close
	public void Enable(bool blnSrc)
	{
		if (gameObject.activeSelf != blnSrc)
		{
			gameObject.SetActive(blnSrc);
		}

		// A popup removed at once was left transparent.
		if (blnSrc)
		{
			UIPanel panel = GetComponent<UIPanel>();
			if (panel != null)
				panel.alpha = 1.0f;
		}
	}

	/// <summary>
	/// Notices and info popups that show at full size at once.
	/// </summary>
	public bool isStartAniSkipType(MB_POPUP_TYPE eType)
	{
		switch (eType)
		{
			case MB_POPUP_TYPE.LAND_INFO:
			case MB_POPUP_TYPE.EVENT_LAND_INFO:
			case MB_POPUP_TYPE.BANK_POPUP:
			case MB_POPUP_TYPE.LADDER_GAME:
			case MB_POPUP_TYPE.PACKET_DELAY:
			case MB_POPUP_TYPE.NETWORK_DELAY:
				return true;
			default:
				return false;
		}
	}

	/// <summary>
	/// Closing marks the popup finished; the close animation is that of the popup layer.
	/// </summary>
	public override void CloseStart()
	{
		m_bFinished = true;

		if (!gameObject.activeInHierarchy)
		{
			RemovePopup();
			return;
		}

		base.CloseStart();
	}

	/// <summary>
	/// The next CloseStart hides the popup at once; the next PopupStart brings the animation back.
	/// </summary>
	public void CloseAniSkip()
	{
		m_fPopDuration = 0f;
	}

	/// <summary>
	/// A popup on the UI state stack leaves it; an in-game popup only hides, to be opened again.
	/// </summary>
	protected override void RemovePopup()
	{
		m_bFinished = true;

		if (MBUIStateManager.Instance.ContainsState(this))
		{
			base.RemovePopup();
			return;
		}

		if (m_objRoot != null)
		{
			m_objRoot.transform.localScale = Vector3.one;
		}
		// Hidden to be opened again, so its close lock is released.
		m_bCloseStart = false;
		gameObject.SetActive(false);

		if (onClose != null)
		{
			onClose();
		}
	}

	/// <summary>
	/// Hides the popup at once, without animation.
	/// </summary>
	public void Remove()
	{
		StopAllCoroutines();
		RemovePopup();
	}

	/// <summary>
	/// Like Remove, and also stops a running open or close tween of the root.
	/// </summary>
	public void ForceRemove()
	{
		if (m_objRoot != null)
		{
			UITweener[] tweens = m_objRoot.GetComponents<UITweener>();
			for (int i = 0; i < tweens.Length; i++)
			{
				tweens[i].enabled = false;
			}
		}
		Remove();
	}

	/// <summary>
	/// Back key: notices and info popups close, popups waiting for a choice stay.
	/// </summary>
	public override void OnClickedBackKey()
	{
		switch (m_eType)
		{
			case MB_POPUP_TYPE.OK:
			case MB_POPUP_TYPE.INFO:
			case MB_POPUP_TYPE.LAND_INFO:
			case MB_POPUP_TYPE.EVENT_LAND_INFO:
			case MB_POPUP_TYPE.BANK_POPUP:
			case MB_POPUP_TYPE.USER_INFO:
			case MB_POPUP_TYPE.BLOCK:
				CloseStart();
				break;
		}
	}
	#endregion

	#region Tutorial
	/// <summary>
	/// Finds the tutorial balloons (children named TutorialBalloon...) when none are set.
	/// </summary>
	public void LinkedUIMember()
	{
		if (m_listTutorialBalloon.Count > 0 || m_objRoot == null)
			return;

		FindTutorialBalloons(m_objRoot.transform);
	}

	void FindTutorialBalloons(Transform parent)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.name.StartsWith("TutorialBalloon"))
			{
				m_listTutorialBalloon.Add(child.gameObject);
				continue;
			}
			FindTutorialBalloons(child);
		}
	}

	/// <summary>
	/// Shows tutorial balloon nIdx only, or none.
	/// </summary>
	public void ShowTutorialBalloon(bool bShow, int nIdx)
	{
		for (int i = 0; i < m_listTutorialBalloon.Count; i++)
		{
			if (m_listTutorialBalloon[i] != null)
			{
				m_listTutorialBalloon[i].SetActive(bShow && i == nIdx);
			}
		}
	}
	#endregion

	#region Buttons
	/// <summary>
	/// Buttons of a land arrival choice (buy, take over, prison exit): usable only by the player
	/// whose turn it is, and only while bEnable. Locked buttons stay locked.
	/// </summary>
	public void NoOwnerBtn(MB_AUTOPLAYTYPE eType, bool bEnable)
	{
		MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		bool bMine = chessMan != null && chessMan.e_UserType == MB_USER_TYPE.LOCAL;

		for (int i = 0; i < m_listButton.Count; i++)
		{
			m_listButton[i].EnableButton(bEnable && bMine);
		}
	}

	public void GoldKeyBtnActive(bool bActive, MB_AUTOPLAYTYPE eType)
	{
		SetSelectBtnState(bActive ? BTN_SET_USE : BTN_SET_AUTO, false);
	}

	public void SetGoldKeyPopupBtn(int nSetType, bool bInit = true)
	{
		SetSelectBtnState(nSetType, bInit);
	}

	public void TravelBtnSetting(int nSetType, bool bInit = true)
	{
		SetSelectBtnState(nSetType, bInit);
	}

	public void StartBtnSetting(int nSetType, bool bInit = true)
	{
		SetSelectBtnState(nSetType, bInit);
	}

	public void SpeedBtnSetting(int nSetType, bool bInit = true)
	{
		SetSelectBtnState(nSetType, bInit);
	}

	public void SPMissionBtnSetting(int nSetType, bool bInit = true)
	{
		SetSelectBtnState(nSetType, bInit);
	}

	/// <summary>
	/// Buttons of a popup that waits for a land to be chosen: usable, shown but locked (auto
	/// play) or hidden (another player's choice). bInit forgets the land chosen before. The
	/// confirm button (Btn_3) waits for a land.
	/// </summary>
	void SetSelectBtnState(int nSetType, bool bInit)
	{
		m_nBtnSetType = nSetType;
		if (bInit)
		{
			nClickId = -1;
		}

		for (int i = 0; i < m_listButton.Count; i++)
		{
			MBPopupButton button = m_listButton[i];
			button.m_GameObj.SetActive(nSetType != BTN_SET_HIDE);

			bool bEnable = nSetType == BTN_SET_USE;
			if (i == BTN_CONFIRM && nClickId < 0)
				bEnable = false;
			button.EnableButton(bEnable);
		}
	}

	/// <summary>
	/// A land chosen on the board for this popup. bEnableBtn lets the confirm button be pressed
	/// (when the buttons are usable); bArrow marks the land on the board.
	/// </summary>
	public void PopupSetting(MB_POPUP_TYPE eType, int nId, bool bEnableBtn, bool bArrow)
	{
		if (eType != m_eType)
			return;

		nClickId = nId;

		if (m_listButton.Count > BTN_CONFIRM)
		{
			m_listButton[BTN_CONFIRM].EnableButton(bEnableBtn && m_nBtnSetType == BTN_SET_USE);
		}

		if (nId < 0)
			return;

		MBLand land = MBLandManager.Instance().GetLandById(nId);
		if (land == null)
			return;

		// 선택한 땅 이름
		if (IsElementType(MB_POPUP_ELEMENT_TYPE.TEXT, 1) && land.obj_LandData != null)
		{
			MBNGUIUtil.SetLabelText(m_listElement[1].m_GameObj, land.obj_LandData.str_Name);
		}

		if (bArrow)
		{
			land.MakeCheckArrow();
		}
	}

	public void OnClickedBtn_1()
	{
		OnClickedBtn(0);
	}

	public void OnClickedBtn_2()
	{
		OnClickedBtn(1);
	}

	public void OnClickedBtn_3()
	{
		OnClickedBtn(2);
	}

	/// <summary>
	/// Sends the choice of button nBtn (0 = Btn_1) for this popup's type and closes the popup. A
	/// choice made by hand replaces the auto play action waiting for it.
	/// </summary>
	void OnClickedBtn(int nBtn)
	{
		MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan();
		MB_CHESSMAN eOrder = (chessMan != null) ? chessMan.e_Order : MB_CHESSMAN.NULL;
		bool bClose = true;

		switch (m_eType)
		{
			case MB_POPUP_TYPE.BUY_LAND:
				// Btn_1 사기, Btn_2 안사기
				if (nBtn > 1) return;
				MBNetworkTCP.Send_RoomEcho_LandBuySelect(eOrder, m_nLandId, nBtn == 0 ? 1 : 0);
				break;

			case MB_POPUP_TYPE.TRANSFER_SELECT:
				// Btn_1 안함, Btn_2 인수
				if (nBtn > 1) return;
				MBNetworkTCP.Send_RoomEcho_LandArrivalOthersToMineSelect(eOrder, nBtn, m_nLandId);
				break;

			case MB_POPUP_TYPE.PRISON_SELECT:
				// Btn_1 주사위, Btn_2 돈 내고 탈출, Btn_3 탈출권
				MBNetworkTCP.Send_RoomEcho_LandPrisonSelect(eOrder, nBtn);
				break;

			case MB_POPUP_TYPE.SELL_SELECT:
				// Btn_1 포기, Btn_2 매각, Btn_3 대출 (the loan popup asks first)
				if (nBtn == 2)
				{
					MBPopupManager.Instance().AddPopup_Loan(chessMan);
					return;
				}
				MBNetworkTCP.Send_RoomEcho_LandArrivalOthersSellSelect(eOrder, nBtn);
				break;

			case MB_POPUP_TYPE.LOAN_SELECT:
				// Btn_1 취소, Btn_2 대출 (its gold)
				if (nBtn == 1)
				{
					MBNetworkTCP.Send_RoomEcho_LandArrivalOthersSellSelect(eOrder, 2);
					MBPopupManager.Instance().RemoveGamePopupUi(MB_POPUP_TYPE.SELL_SELECT, 0.0f);
				}
				break;

			case MB_POPUP_TYPE.YES_OR_NO:
				if (nBtn > 1) return;
				if (m_eSubType == MB_POPUP_SUB_TYPE.CARD_BUILDING_SELECT)
					MBNetworkTCP.Send_RoomEcho_LandArrivalMyLandBuildSelect(eOrder, nBtn == 0 ? 1 : 0, m_nLandId);
				else if (m_eSubType == MB_POPUP_SUB_TYPE.CARD_REFILL_SELECT)
					MBNetworkTCP.Send_RoomEcho_BuildingRefillSelect(eOrder, nBtn == 0);
				break;

			case MB_POPUP_TYPE.ANGEL_SELECTING_HELPER:
				// 0 도와준다, 1 거절
				if (nBtn > 1) return;
				MBNetworkTCP.Send_RoomEcho_CouplePayForSelect(nBtn);
				break;

			case MB_POPUP_TYPE.TRAVEL_SELECT:
				if (nBtn == BTN_CONFIRM && nClickId < 0) return;
				MBLandManager.Instance().ChangeBlockToNormal();
				if (nBtn == BTN_CONFIRM)
					MBNetworkTCP.Send_RoomEcho_TravelSelect(eOrder, 1, nClickId);
				else
					MBNetworkTCP.Send_RoomEcho_TravelSelect(eOrder, 0, 0);
				break;

			case MB_POPUP_TYPE.START_SELECT:
				if (nBtn == BTN_CONFIRM && nClickId < 0) return;
				MBLandManager.Instance().ChangeBlockToNormal();
				if (nBtn == BTN_CONFIRM)
					MBNetworkTCP.Send_RoomEcho_LandArrivalStartSelect(eOrder, 1, nClickId);
				else
					MBNetworkTCP.Send_RoomEcho_LandArrivalStartSelect(eOrder, 0, 0);
				break;

			case MB_POPUP_TYPE.SPEED_SELECT:
				if (nBtn == BTN_CONFIRM && nClickId < 0) return;
				MBLandManager.Instance().ChangeBlockToNormal();
				MBNetworkTCP.Send_RoomEcho_SpeedSelect(eOrder, nBtn == BTN_CONFIRM ? 1 : 0, nBtn == BTN_CONFIRM ? nClickId : 0);
				break;

			case MB_POPUP_TYPE.SPMISSION_SELECT:
				if (nBtn == BTN_CONFIRM && nClickId < 0) return;
				MBLandManager.Instance().ChangeBlockToNormal();
				MBNetworkTCP.Send_RoomEcho_SPMissionSelect(eOrder, nBtn == BTN_CONFIRM ? FMSPMissiondata.Instance().m_nMissionId : 0, nBtn == BTN_CONFIRM ? nClickId : 0);
				break;

			case MB_POPUP_TYPE.DICE_NUM_SELECT:
				if (nBtn == BTN_CONFIRM)
				{
					int nStep = GetStepToLand(chessMan, nClickId);
					if (nStep <= 0) return;
					MBGamePlayManager.Instance().obj_GameDiceButton.DiceNumberPress(eOrder, (byte)nStep);
				}
				break;

			case MB_POPUP_TYPE.GOLDKEY_INFO:
			case MB_POPUP_TYPE.GOLDKEY_MOVE_FESTIVAL_SELECT:
				if (nBtn == BTN_CONFIRM && nClickId < 0) return;
				bClose = SendGoldKeyChoice(nBtn == BTN_CONFIRM);
				break;
		}

		// An exchange gold key goes on to its second land; everything else is done.
		if (bClose)
		{
			if (!MBAutoPlay.Instance().IsAction())
			{
				MBAutoPlay.Instance().ActionEnd();
			}
			CloseStart();
		}
	}

	/// <summary>
	/// Gold key choice of the player drawing it: confirm (the land in nClickId) or decline. The
	/// exchange takes two lands: the first confirm only keeps the player's own land. Returns
	/// whether the choice is complete.
	/// </summary>
	bool SendGoldKeyChoice(bool bConfirm)
	{
		MBChessMan chessMan = MBLandManager.Instance().obj_ChessmanGoldKey;
		if (chessMan == null)
			return true;

		MB_CHESSMAN eOrder = chessMan.e_Order;
		int nSelect = bConfirm ? 1 : 0;
		int nLandId = bConfirm ? nClickId : 0;

		switch (chessMan.GetCurrentGoldKeyType())
		{
			case MB_GOLDKEY_TYPE.EXCHANGE:
				if (bConfirm && chessMan.m_nGoldKeyStep == 0)
				{
					chessMan.m_nTempGoldKeyValue = nClickId;
					chessMan.m_nGoldKeyStep = 1;
					MBCardGoldkeyUI.Instance().UpdateCardInfoText();
					nClickId = -1;
					if (m_listButton.Count > BTN_CONFIRM)
						m_listButton[BTN_CONFIRM].EnableButton(false);
					MBLandManager.Instance().ChangeLandColorGoldKeySelect(eOrder);
					return false;
				}
				MBLandManager.Instance().ChangeBlockToNormal();
				MBNetworkTCP.Send_RoomEcho_GoldKeyExchangeOthersSelect(eOrder, nSelect, bConfirm ? chessMan.m_nTempGoldKeyValue : 0, nLandId);
				break;

			case MB_GOLDKEY_TYPE.KINGKONG:
				MBLandManager.Instance().ChangeBlockToNormal();
				if (bConfirm)
					MBNetworkTCP.Send_RoomEcho_GoldKeyKingkongSelect(eOrder, nLandId);
				break;

			case MB_GOLDKEY_TYPE.OTHERS_LAND_BUY_SALE:
				MBLandManager.Instance().ChangeBlockToNormal();
				MBNetworkTCP.Send_RoomEcho_GoldKeyOthersLandBuySaleSelect(eOrder, nSelect, nLandId);
				break;

			case MB_GOLDKEY_TYPE.MOVE_FESTIVAL:
				MBLandManager.Instance().ChangeBlockToNormal();
				MBNetworkTCP.Send_RoomEcho_GoldKeyMoveFestivalSelect(eOrder, nSelect, nLandId);
				break;
		}

		return true;
	}

	// Steps from the chessman's land to nLandId (1 to 12), 0 when it is not that close ahead.
	static int GetStepToLand(MBChessMan chessMan, int nLandId)
	{
		if (chessMan == null || nLandId < 0)
			return 0;

		int nCurLandId = chessMan.n_LandId;
		for (int nStep = 1; nStep <= MBConst.MAX_DICE_NUM; nStep++)
		{
			nCurLandId = MBLandManager.Instance().GetNextLandId(nCurLandId);
			if (nCurLandId == nLandId)
				return nStep;
		}

		return 0;
	}
	#endregion
}
