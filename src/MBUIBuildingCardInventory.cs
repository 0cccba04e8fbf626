/*
 * Shows the user's building cards or building parts as a scrollable grid, filtered by the current
 * InventoryType, sorted by the saved sort setting and optionally grouped into rows. SetupInventory
 * fills listCard and adds one grid element per entry, storing the entry's index. The grid then
 * calls UpdateSlot with that index, and UpdateSlot reads listCard to draw each frame. So listCard
 * must be rebuilt before the grid is refreshed. m_cardMainSelection and m_cardSubSelections are
 * shared by drawing, selecting, selling and the count labels. UpdateInfo syncs labels and buttons
 * after any change, and sell requests end by rebuilding the whole inventory.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBUIBuildingCardInventory : MonoBehaviour
{
	/// <summary>
	/// Selects which user cards SetupInventory collects and how UpdateSlotType0 sets each frame's
	/// state. BuildingParts reads the parts list and the parts slot count instead of the card list.
	/// </summary>
	public enum InventoryType
	{
		BuildingCard,
		BuildingCardReserved,
		BuildingParts,
		LevelAndGradeUp,
		LevelUp,
		GradeUp,
		SkillUp,
	}

	/// <summary>
	/// Raised after every sort in SortStorageCard and every in-place reversal in
	/// ReverseStorageCard.
	/// </summary>
	public System.Action onChangeSort;
	/// <summary>
	/// Read only by the BuildingCardReserved filter, where false leaves material cards out of
	/// listCard.
	/// </summary>
	public bool visibleMaterialCard = true;
	public int minRequireSlotCount = 24;
	public List<long> listTargetInventoryId = new List<long>();
	/// <summary>
	/// When non-empty, this list replaces the usual filter. In BuildingCard mode, in SkillUp mode,
	/// and in the LevelAndGradeUp, LevelUp and GradeUp modes while no main card is chosen, only
	/// cards contained here are listed.
	/// </summary>
	public List<MBInfoCard> listReservedMainSlots = new List<MBInfoCard>();
	public MB_NATION targetDeckNationCode;

	[HideInInspector]
	public bool enableBuildingCardItem = true;

	[HideInInspector]
	public bool enableGroup = false;

	[SerializeField] InventoryType _inventoryType = InventoryType.BuildingCard;
	/// <summary>
	/// The setter only stores the value, so the caller must call ResetInventory afterwards for
	/// listCard to match the new mode.
	/// </summary>
	public InventoryType inventoryType
	{
		get { return _inventoryType; }
		set
		{
			if (_inventoryType != value)
			{
				_inventoryType = value;
			}
		}
	}

	/// <summary>
	/// When set, frames mark whether their card matches this nation. BuildingCardReserved also
	/// keeps only cards of this nation or cards with no nation.
	/// </summary>
	public MB_NATION nationCode = MB_NATION.NULL;

	/// <summary>
	/// Sell mode shows per-card checkboxes, hides the level, grade and skill buttons, and swaps
	/// objDefaultInfo for objSelectionInfo in UpdateInfo.
	/// </summary>
	public bool enableModeSell = false;
	public bool enableButtonSellCancel = false;
	public bool isSelectAll = false;

	/// <summary>
	/// Number of cards PreSelection adds to the sub selections after sorting with
	/// MBSort.CardSortByGradeIngoreReverse; zero or less adds nothing.
	/// </summary>
	public int preSelectionCountGradeLow = 0;

	public MBGridOptimized inventoryGrid;
	public GameObject backgroundObject;

	[HideInInspector]
	public List<MBInfoCard> listCard = new List<MBInfoCard> ();

	[HideInInspector]
	public MBInfoCard m_cardMainSelection;

	[HideInInspector]
	public List<MBInfoCard> m_cardSubSelections = new List<MBInfoCard> ();

	/// <summary>
	/// Capacity shown next to the count and used as the slot total by SetupFakeInventory: the parts
	/// slot number in BuildingParts mode, otherwise the card slot number.
	/// </summary>
	public int InventorySlotCount
	{
		get
		{
			if (inventoryType == InventoryType.BuildingParts)
			{
				return MBUserInfo.Instance.m_nBuildingPartsSlotNumber;
			}
			return MBUserInfo.Instance.m_nCardSlotNumber;
		}
	}

	// 빌딩 이름 표시를 위한 폰트 캐시에 사용할 폰트
	public Font dynamicFont = null;
	public int slotCountPerLine = 0;
	public int reservedLineCount = 0;
	public bool sellTutorialMode = false;
	/// <summary>
	/// Adds a type-2 element with index -1 at the front of the grid; UpdateSlotType2 wires it to
	/// OnClickBuildingShop.
	/// </summary>
	public bool enableBuyButton = false;

	/// <summary>
	/// Hooks the grid callbacks before any element is added, so elements created by SetupInventory
	/// are bound through UpdateSlot.
	/// </summary>
	void Awake()
	{
		inventoryGrid.OnElementDetailUpdate = UpdateSlot;
		inventoryGrid.OnElementOut = OnElementOut_Inventory;

		SetupFontCache();
	}

	/// <summary>
	/// Asks the dynamic font to put into its texture the glyphs of every owned card's nation name,
	/// of "Lv.1" to "Lv.20" and of "1" to "10", each at its own size, so they are present when
	/// frames draw those labels. Nothing happens without a font.
	/// </summary>
	private void SetupFontCache()
	{
		if (dynamicFont == null)
			return;

		// 유저의 덱에 담긴 카드의 국가명 폰트 캐시
		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
		{
			string nationName = MBUserInfo.Instance.listCard[i].GetCard().m_objNation.m_strName;
			dynamicFont.RequestCharactersInTexture(nationName, 60);
		}

		// Load Level Texture (Lv.1 ~ Lv.20)
		for (int i = 1; i <= 20; ++i)
		{
			string levelStr = "Lv." + i.ToString();
			dynamicFont.RequestCharactersInTexture(levelStr, 70);
		}

		// Load Grade Texture (1 ~ 10)
		for (int i = 1; i <= 10; ++i)
		{
			string strGradeNum = i.ToString();
			dynamicFont.RequestCharactersInTexture(strGradeNum, 100);
		}
	}

	bool isinit = false;
	/// <summary>
	/// Subscribes to the static level-and-grade-up and skill-up events and resets every selection.
	/// OnDeselectAll rebinds the grid and updates the labels. The sort tab is restored to the saved
	/// index, passing false.
	/// </summary>
	void OnEnable()
	{
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardSkillList.onSkillUpList += MBUIBuildingCardSkillList_onBuildingCardSkillUp;
		if (backgroundObject != null)
		{
			backgroundObject.gameObject.SetActive(true);
		}

		isSelectAll = false;
		m_cardSubSelections.Clear();
		isinit = true;
		OnDeselectAll ();
		if (tabSort != null)
		{
			tabSort.Set(MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx, false);
		}
	}

	/// <summary>
	/// Unsubscribes from the same static events OnEnable joined, so they stop calling this
	/// component while it is hidden.
	/// </summary>
	void OnDisable()
	{
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardSkillList.onSkillUpList -= MBUIBuildingCardSkillList_onBuildingCardSkillUp;

		// Destroys each child frame's obj_bdCardFrame through GameObjectManager and clears the
		// reference. LoadCardImages skips frames whose reference is null.
		for (int i = 0; i < inventoryGrid.transform.childCount; i++)
		{
			GameObject child = inventoryGrid.transform.GetChild(i).gameObject;
			if (child != null)
			{
				MBCardFrame cardFrame = child.GetComponent<MBCardFrame>();
				if (cardFrame && cardFrame.obj_bdCardFrame)
				{
					if (GameObjectManager.Instance != null)
					{
						GameObjectManager.Instance.DestroyObject(cardFrame.obj_bdCardFrame);
						cardFrame.obj_bdCardFrame = null;
					}
				}
			}
		}

		if (backgroundObject != null)
		{
			backgroundObject.gameObject.SetActive(false);
		}

		// Stops any SpringPanel on this object so it does not keep moving the panel while
		// disabled.
		if (GetComponent<SpringPanel>() != null)
		{
			GetComponent<SpringPanel>().enabled = false;
		}
	}

	void Update()
	{
		if (isinit)
		{
			isinit = false;
		}
	}

	/// <summary>
	/// enableLoadImage requests a fresh run of LoadCardImages; loadingImage is true while that
	/// coroutine is between its start and its end.
	/// </summary>
	bool enableLoadImage = false;
	bool loadingImage = false;

	/// <summary>
	/// When the scroll view's momentum is below 0.001 and a load is requested, any running
	/// LoadCardImages is stopped and the coroutine is started again. It is started by name so
	/// StopCoroutine with the same string can find it.
	/// </summary>
	void LateUpdate()
	{
		if (inventoryGrid != null)
		{
			if (inventoryGrid.m_scrollView.currentMomentum.magnitude < 0.001f) // 정지되어있을 자주 호출
			{
				if (inventoryGrid.m_scrollView.currentMomentum.magnitude < 0.001f)
				{
					if (enableLoadImage) // 비동 중복 호출되어 재비동한다.
					{
						enableLoadImage = false;
						if (loadingImage)
						{
							StopCoroutine("LoadCardImages");
						}
						loadingImage = false;
						StartCoroutine("LoadCardImages");
					}
				}
				else
				{
					if (loadingImage)
					{
						loadingImage = false;
						StopCoroutine("LoadCardImages");
					}
				}
			}
		}
	}

	/// <summary>
	/// Walks the grid elements and refreshes the image of each active frame that still has
	/// obj_bdCardFrame. It waits 0.03 seconds after every active frame, with or without an image,
	/// so 24 active frames take about 0.72 seconds.
	/// </summary>
	IEnumerator LoadCardImages()
	{
		if (inventoryGrid == null)
		{
			yield break;
		}
		if (inventoryGrid.Elements == null)
		{
			yield break;
		}

		enableLoadImage = false;
		loadingImage = true;

		for (int i = 0; i < inventoryGrid.Elements.Count; i++)
		{
			if (inventoryGrid.Elements[i].gameObject != null && inventoryGrid.Elements[i].gameObject.activeSelf)
			{
				MBCardFrame frame = inventoryGrid.Elements[i].gameObject.GetComponent<MBCardFrame>();
				if (frame != null)
				{
					if (frame.obj_bdCardFrame != null)
					{
						frame.UpdateCardImage();
					}
					yield return new WaitForSeconds(0.03f);
				}
			}
		}

		loadingImage = false;
	}

	/**
		덱 이외의 카드 숫자
	 */ 
	public int GetUnEquipCardCount()
	{
		// Scans the whole user card list rather than listCard, so filters, padding and selections
		// do not change the count.
		int count = 0;
		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
		{
			if (MBUserInfo.Instance.listCard[i].m_deckNation == (int)MB_NATION.NULL)
			{
				count++;
			}
		}
		return count;
	}

	public void UpdateInfo()
	{
		// Walks backwards so RemoveAt does not shift an unvisited entry into the current index. It
		// drops selections whose inventory id the user no longer owns, checking parts or buildings
		// to match the mode. Null entries stay.
		for (int i = m_cardSubSelections.Count - 1; i >= 0; i--)
		{
			if (inventoryType == InventoryType.BuildingParts)
			{
				if (m_cardSubSelections[i] != null && (!MBUtil.ContainsBuildingParts(m_cardSubSelections[i].m_i64InvenId)))
				{
					m_cardSubSelections.RemoveAt(i);
				}
			}
			else
			{
				if (m_cardSubSelections[i] != null && (!MBUtil.ContainsBuilding(m_cardSubSelections[i].m_i64InvenId)))
				{
					m_cardSubSelections.RemoveAt(i);
				}
			}
		}


		if (inventoryType == InventoryType.BuildingParts)
		{
			if (labelTitleBuildingCardReserved != null)
				labelTitleBuildingCardReserved.gameObject.SetActive(false);
			if (labelTitleBuildingParts != null)
				labelTitleBuildingParts.gameObject.SetActive(true);
		}
		else
		{
			if (labelTitleBuildingCardReserved != null)
				labelTitleBuildingCardReserved.gameObject.SetActive(true);
			if (labelTitleBuildingParts != null)
				labelTitleBuildingParts.gameObject.SetActive(false);
		}

		if (labelTotalCount != null)
		{
			int resultTotalCount = 0;
			// Counts only non-null entries, so group padding is left out. For example, three cards
			// plus one padding null show 3, while m_CardCount shows (4).
			for (int t = 0; t < listCard.Count; t++)
			{
				if (listCard[t] != null)
				{
					resultTotalCount++;
				}
			}

			for (int i = 0; i < labelTotalCount.Length; i++)
			{
				labelTotalCount[i].text = resultTotalCount.ToString();
			}
		}
		if (labelInventoryMaxCount != null)
		{
			labelInventoryMaxCount.text = InventorySlotCount.ToString();
		}

		if (labelSelectionCount != null)
		{
			int selectedTotal = 0;
			foreach (var item in m_cardSubSelections)
			{
				if (item != null)
				{
					selectedTotal++;
				}
			}

			labelSelectionCount.text = selectedTotal.ToString();
		}

		if (uiLandDeck != null && uiLandDeck.gameObject.activeSelf)
		{
			uiLandDeck.UpdateInfo();
		}

		if (uiReservedDeck != null && uiReservedDeck.gameObject.activeSelf)
		{
			uiReservedDeck.UpdateInfo();
		}

		if (uiPartsDeck != null && uiPartsDeck.gameObject.activeSelf)
		{
			uiPartsDeck.UpdateInfo();
		}

		if (buttonSellCancel != null)
		{
			if (enableButtonSellCancel == true)
			{
				buttonSellCancel.gameObject.SetActive(enableModeSell);
			}
			else
			{
				buttonSellCancel.gameObject.SetActive(false);
			}
		}

		if (objDefaultInfo != null)
		{
			objDefaultInfo.SetActive(!enableModeSell);
		}

		if (objSelectionInfo != null)
		{
			objSelectionInfo.SetActive(enableModeSell);
		}

		if (buttonDeselectAll != null)
		{
			buttonDeselectAll.gameObject.SetActive(isSelectAll);
		}

		if (buttonSelectAll != null)
		{
			buttonSelectAll.gameObject.SetActive(!isSelectAll);
		}

		// Upgrade buttons are hidden in sell mode and in parts mode, and shown otherwise.
		bool enableButtonUpgrade = true;
		if (enableModeSell)
		{
			enableButtonUpgrade = false;
		}
		if (_inventoryType == InventoryType.BuildingParts)
		{
			enableButtonUpgrade = false;
		}

		if (buttonLevelUp != null)
		{
			buttonLevelUp.gameObject.SetActive(enableButtonUpgrade);
		}
		if (buttonGradeUp != null)
		{
			buttonGradeUp.gameObject.SetActive(enableButtonUpgrade);
		}
		if (buttonSkillUp != null)
		{
			buttonSkillUp.gameObject.SetActive(enableButtonUpgrade);
		}

		if (tabSort != null)
		{
			// Parts mode hides the normal sort tab but still sets it below. A saved index of 2 is
			// first reset to 0, so the tab is set to an index parts can use.
			if (inventoryType == InventoryType.BuildingParts)
			{
				if (tabSort.SelectIndex == 2)
				{
					MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = 0;
				}
				if (tabSort != null)
				{
					tabSort.gameObject.SetActive(false); // 외부 로직과 충돌을 막기위해 보이지 않고 작동 시키기
				}
				if (tabSortBuildingParts != null)
				{
					tabSortBuildingParts.gameObject.SetActive(true);
				}

			}
			else
			{
				if (tabSort != null)
				{
					tabSort.gameObject.SetActive(true);
				}
				if (tabSortBuildingParts != null)
				{
					tabSortBuildingParts.gameObject.SetActive(false);
				}
			}

			tabSort.Set(MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx, false);
		}
	}

	void OnElementOut_Inventory(Int32 index, Int32 type, GameObject obj)
	{
	}

	/// <summary>
	/// Grid binding callback. Type 0 is a card slot whose objIndex points into listCard, and type 2
	/// is the buy button. Other types, such as the type 1 slots SetupFakeInventory adds, get no
	/// binding.
	/// </summary>
	void UpdateSlot(Int32 index, Int32 type, GameObject obj, Int32 objIndex)
	{
		if (obj == null)
		{
			return;
		}
		if (type == 0)
		{
			UpdateSlotType0(index, obj, objIndex);
		}
		else if (type == 2)
		{
			UpdateSlotType2(index, obj);
		}
	}

	void UpdateSlotType0(Int32 index, GameObject obj, Int32 objIndex)
	{
		if (obj == null)
		{
			return;
		}

		// The click callback is bound only when the element has none, so pooled elements bound
		// again by a refresh do not stack handlers. targetBehaviour, when set, receives the click
		// instead of this component.
		if (MBNGUIUtil.GetButtonCallbackCount(obj) == 0)
		{
			if (targetBehaviour != null)
				MBNGUIUtil.SetButtonCallback(obj, targetBehaviour, "OnClickBuilding", obj);
			else
				MBNGUIUtil.SetButtonCallback(obj, this, "OnClickBuilding", obj);
		}

		MBUIBinder uiBinder = obj.GetComponent<MBUIBinder>();
		// UI 0 is hidden first on every bind; only the SkillUp branch shows it again for cards
		// with no skill slot.
		uiBinder.GetUI(0).SetActive(false);

		MBCardFrame mbCardFrame = obj.GetComponent<MBCardFrame>();
		if (mbCardFrame == null)
		{
			return;
		}

		// A null entry is padding from grouping, so the frame is hidden and nothing else is drawn.
		MBInfoCard cardInfo = listCard[objIndex];
		if (cardInfo == null)
		{
			mbCardFrame.gameObject.SetActive(false);
			return;
		}
		else
		{
			mbCardFrame.gameObject.SetActive(true);
		}

		mbCardFrame.id = cardInfo.m_i64InvenId;
		// The frame receives the card and the current sort type read from the saved setting.
		mbCardFrame.SetCard(cardInfo, false, false, null, true, (MB_DECK_SORT_TYPE)MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx);
		MBUtil.SetLayerIncludeChild(mbCardFrame.layerMainSelection, 16);// UI 카메라
		MBUtil.SetLayerIncludeChild(mbCardFrame.layerSubSelection, 16);// UI 카메라

		mbCardFrame.SetLVUPTag(false);
		mbCardFrame.SetNewTag(cardInfo.isNewTag ? true : false);
		mbCardFrame.SetSubFrame(cardInfo.m_bUsing);

		if (nationCode != MB_NATION.NULL)
		{
			bool isMyNationalCard = cardInfo.EqualsNation(nationCode);
			mbCardFrame.SetNationMatched(isMyNationalCard);
		}

		// In sell mode the new tag is hidden and one of the two checkboxes is shown, depending on
		// whether the card is selected. The visible checkbox's button is rewired on every bind,
		// because a pooled frame may now show a different card.
		if (enableModeSell)
		{
			mbCardFrame.SetNewTag(false);
			if (m_cardSubSelections.Contains(cardInfo))
			{
				if (mbCardFrame.objCheckBoxSellOn != null)
				{
					UIButton button = mbCardFrame.objCheckBoxSellOn.GetComponent<UIButton>();
					if (button != null)
					{
						button.onClick.Clear();
						button.onClick.Add(new EventDelegate(this, "OnDeselectedBuildingCard"));
						// The handler gets this frame's GameObject as its single GameObject
						// argument, from which it reads currentCard.
						button.onClick[0].parameters[0] = new EventDelegate.Parameter();
						button.onClick[0].parameters[0].expectedType = typeof(GameObject);
						button.onClick[0].parameters[0].obj = mbCardFrame.gameObject;
					}
					mbCardFrame.objCheckBoxSellOn.gameObject.SetActive(true);
				}
				if (mbCardFrame.objCheckBoxSellOff != null)
				{
					mbCardFrame.objCheckBoxSellOff.gameObject.SetActive(false);
				}
			}
			else
			{
				if (mbCardFrame.objCheckBoxSellOn != null)
				{
					mbCardFrame.objCheckBoxSellOn.gameObject.SetActive(false);
				}

				if (mbCardFrame.objCheckBoxSellOff != null)
				{
					UIButton button = mbCardFrame.objCheckBoxSellOff.GetComponent<UIButton>();
					if (button != null)
					{
						button.onClick.Clear();
						button.onClick.Add(new EventDelegate(this, "OnSelectedBuildingCard"));
						button.onClick[0].parameters[0] = new EventDelegate.Parameter();
						button.onClick[0].parameters[0].expectedType = typeof(GameObject);
						button.onClick[0].parameters[0].obj = mbCardFrame.gameObject;
					}
					mbCardFrame.objCheckBoxSellOff.gameObject.SetActive(true);
				}
			}
		}
		else
		{
			if (mbCardFrame.objCheckBoxSellOff != null)
			{
				mbCardFrame.objCheckBoxSellOff.gameObject.SetActive(false);
			}

			if (mbCardFrame.objCheckBoxSellOn != null)
			{
				mbCardFrame.objCheckBoxSellOn.gameObject.SetActive(false);
			}
		}

		// BuildingCard and BuildingCardReserved leave the frame state unchanged.
		switch (_inventoryType)
		{
		case InventoryType.BuildingCard:
		{
			break;
		}
		case InventoryType.BuildingCardReserved:
		{
			break;
		}
		// Main and sub selections are both drawn as MAIN. With no main card yet, material cards
		// are untouchable; once a main card is chosen, cards that are in use are untouchable
		// instead.
		case InventoryType.LevelAndGradeUp:
		case InventoryType.LevelUp:
		{
			// 메인 카드마다 command 와 상태값이 다르다.
			if (m_cardMainSelection == cardInfo)
			{
				mbCardFrame.SetState(CARDFRAME_STATE.MAIN);
			}
			else if (m_cardSubSelections.Contains(cardInfo))
			{
				mbCardFrame.SetState(CARDFRAME_STATE.MAIN);
			}
			else if (m_cardMainSelection == null)
			{
				if (cardInfo.GetCard().m_isMaterial)
				{
					mbCardFrame.SetState(CARDFRAME_STATE.UNTOUCH);
				}
				else
				{
					mbCardFrame.SetState(CARDFRAME_STATE.NONE);
				}
			}
			else if (cardInfo.m_bUsing)
			{
				mbCardFrame.SetState(CARDFRAME_STATE.UNTOUCH);
			}
			else
			{
				mbCardFrame.SetState(CARDFRAME_STATE.NONE);
			}
			break;
		}
		// While a main card is chosen, cards in use and material cards become untouchable; every
		// other unselected card is NONE.
		case InventoryType.GradeUp:
		{
			if (m_cardMainSelection == cardInfo)
			{
				mbCardFrame.SetState(CARDFRAME_STATE.MAIN);
			}
			else if (m_cardSubSelections.Contains(cardInfo))
			{
				mbCardFrame.SetState(CARDFRAME_STATE.MAIN);
			}
			else
			{
				if (m_cardMainSelection != null)
				{
					if (cardInfo.m_bUsing || cardInfo.GetCard().m_isMaterial)
						mbCardFrame.SetUnTouchable(true);
					else
						mbCardFrame.SetState(CARDFRAME_STATE.NONE);
				}
				else
				{
					mbCardFrame.SetState(CARDFRAME_STATE.NONE);
				}
			}
			break;
		}
		// Material cards are untouchable. Cards with m_nSlotNum of zero or less are untouchable
		// with UI 0 shown. Only the rest can be MAIN or NONE.
		case InventoryType.SkillUp:
		{
			if (cardInfo.GetCard().m_isMaterial)
			{
				mbCardFrame.SetUnTouchable(true);
				uiBinder.GetUI(0).SetActive(false);
			}
			else if (cardInfo.m_nSlotNum <= 0)
			{
				mbCardFrame.SetUnTouchable(true);
				uiBinder.GetUI(0).SetActive(true);
			}
			else
			{
				uiBinder.GetUI(0).SetActive(false);
				if (m_cardMainSelection == cardInfo)
				{
					mbCardFrame.SetState(CARDFRAME_STATE.MAIN);
				}
				else
				{
					mbCardFrame.SetState(CARDFRAME_STATE.NONE);
				}
			}
			break;
		}
		}
	}

	/// <summary>
	/// Binds the buy element's click to OnClickBuildingShop once, on targetBehaviour if set or on
	/// this component otherwise.
	/// </summary>
	void UpdateSlotType2(Int32 index, GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		if (MBNGUIUtil.GetButtonCallbackCount(obj) == 0)
		{
			if (targetBehaviour != null)
				MBNGUIUtil.SetButtonCallback(obj, targetBehaviour, "OnClickBuildingShop", obj);
			else
				MBNGUIUtil.SetButtonCallback(obj, this, "OnClickBuildingShop", obj);
		}
	}

	/// <summary>
	/// Sorts a copy of listCard so the displayed order is kept, then appends the first
	/// preSelectionCountGradeLow cards to the sub selections without clearing them. For example,
	/// with 3 and 10 cards, the first 3 cards after sorting are added.
	/// </summary>
	private void PreSelection()
	{
		if (preSelectionCountGradeLow > 0)
		{
			List<MBInfoCard> sortGrade = new List<MBInfoCard>();
			sortGrade.AddRange(listCard);
			sortGrade.Sort(MBSort.CardSortByGradeIngoreReverse);
			for (int i = 0; i < preSelectionCountGradeLow && i < sortGrade.Count; i++)
			{
				m_cardSubSelections.Add(sortGrade[i]);
			}
			inventoryGrid.RefreshScrollElement();
		}
	}

	/// <summary>
	/// Order matters: listCard and the elements are rebuilt first, then rebound, and only then are
	/// the labels that count listCard updated.
	/// </summary>
	public void ResetInventory()
	{
		SetupInventory();
		inventoryGrid.RefreshScrollElement();
		UpdateInfo();
	}

	/// <summary>
	/// Rebuilds listCard from user data for the current mode, sorts it, optionally pads groups with
	/// nulls, then recreates the grid elements.
	/// </summary>
	void SetupInventory()
	{
		if (isFakeInventory)
		{
			SetupFakeInventory();
			return;
		}

		if (inventoryType == InventoryType.BuildingParts)
		{
			// Parts mode always sorts by index 0, and this choice is saved for the sort below.
			MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = 0;
		}

		listCard.Clear();
		if (_inventoryType == InventoryType.BuildingCard)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
			{
				// BuildingCard uses the reserved list when it is non-empty. Otherwise it lists
				// cards with no deck nation, leaving out the main selection.
				if (listReservedMainSlots.Count > 0)
				{
					if (listReservedMainSlots.Contains(MBUserInfo.Instance.listCard[i]) == true)
					{
						listCard.Add(MBUserInfo.Instance.listCard[i]);
					}
				}
				else
				{
					if (MBUserInfo.Instance.listCard[i].m_deckNation == (int)MB_NATION.NULL && MBUserInfo.Instance.listCard[i] != m_cardMainSelection)
					{
						listCard.Add(MBUserInfo.Instance.listCard[i]);
					}
				}
			}
		}
		else if (_inventoryType == InventoryType.BuildingCardReserved)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
			{
				if (MBUserInfo.Instance.listCard[i].m_deckNation == (int)MB_NATION.NULL && MBUserInfo.Instance.listCard[i] != m_cardMainSelection)
				{
					// A NULL nation on either side works as a wildcard, so a card is kept unless
					// both nations are set and differ.
					if (nationCode == MB_NATION.NULL || MBUserInfo.Instance.listCard[i].nationCode == MB_NATION.NULL || nationCode == MBUserInfo.Instance.listCard[i].nationCode)
					{
						// Amounts to: keep the card if it is not a material card, or if material
						// cards are visible.
						if (MBUserInfo.Instance.listCard[i].GetCard().m_isMaterial == false || (MBUserInfo.Instance.listCard[i].GetCard().m_isMaterial == true && visibleMaterialCard == true))
						{
							listCard.Add(MBUserInfo.Instance.listCard[i]);
						}
					}
				}
			}
		}
		else if (_inventoryType == InventoryType.LevelAndGradeUp)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for( int i=0; i<MBUserInfo.Instance.listCard.Count; i++ )
			{
				// With a main card chosen, every card not in a deck except the main card is listed
				// as a material candidate. Without one, the reserved list or CanLevelAndGradeUp
				// decides.
				if (m_cardMainSelection != null)
				{
					if (MBUserInfo.Instance.listCard [i].m_deckNation == (int)MB_NATION.NULL && MBUserInfo.Instance.listCard [i] != m_cardMainSelection)
					{
						listCard.Add (MBUserInfo.Instance.listCard [i]);
					}
				}
				else
				{
					if (listReservedMainSlots.Count > 0)
					{
						if (listReservedMainSlots.Contains(MBUserInfo.Instance.listCard[i]) == true)
						{
							listCard.Add(MBUserInfo.Instance.listCard[i]);
						}
					}
					else if (MBUserInfo.Instance.listCard[i].CanLevelAndGradeUp())
					{
						listCard.Add(MBUserInfo.Instance.listCard[i]);
					}
				}
			}
		}
		else if (_inventoryType == InventoryType.LevelUp)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for( int i=0; i<MBUserInfo.Instance.listCard.Count; i++ )
			{
				if (m_cardMainSelection != null)
				{
					if ((MBUserInfo.Instance.listCard [i].m_deckNation == (int)MB_NATION.NULL && MBUserInfo.Instance.listCard [i] != m_cardMainSelection))
					{
						listCard.Add (MBUserInfo.Instance.listCard [i]);
					}
				}
				else
				{
					if (listReservedMainSlots.Count > 0)
					{
						if (listReservedMainSlots.Contains(MBUserInfo.Instance.listCard[i]) == true)
						{
							listCard.Add(MBUserInfo.Instance.listCard[i]);
						}
					}
					else if (MBUserInfo.Instance.listCard [i].CanLevelUp ())
					{
						listCard.Add (MBUserInfo.Instance.listCard [i]);
					}
				}
			}
		}
		else if (_inventoryType == InventoryType.GradeUp)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for( int i=0; i<MBUserInfo.Instance.listCard.Count; i++ )
			{
				if (m_cardMainSelection != null)
				{
					// In GradeUp with a main card, candidates must also pass CanGradeUp against
					// that main card. Without one, CanGradeUp(true) decides.
					if (MBUserInfo.Instance.listCard [i].m_deckNation == (int)MB_NATION.NULL && MBUserInfo.Instance.listCard [i] != m_cardMainSelection && MBUserInfo.Instance.listCard [i].CanGradeUp (m_cardMainSelection))
					{
						listCard.Add (MBUserInfo.Instance.listCard [i]);
					}
				}
				else
				{
					if (listReservedMainSlots.Count > 0)
					{
						if (listReservedMainSlots.Contains(MBUserInfo.Instance.listCard[i]) == true)
						{
							listCard.Add(MBUserInfo.Instance.listCard[i]);
						}
					}
					else if (MBUserInfo.Instance.listCard [i].CanGradeUp (true))
					{
						listCard.Add (MBUserInfo.Instance.listCard [i]);
					}
				}
			}
		}
		else if (_inventoryType == InventoryType.SkillUp)
		{
			listCard.Capacity = MBUserInfo.Instance.listCard.Count;
			for( int i=0; i<MBUserInfo.Instance.listCard.Count; i++ )
			{
				// SkillUp ignores the main selection. Reserved cards are listed only when they are
				// not material cards.
				if (listReservedMainSlots.Count > 0)
				{
					if (listReservedMainSlots.Contains(MBUserInfo.Instance.listCard[i]) == true && !MBUserInfo.Instance.listCard[i].GetCard().m_isMaterial)
					{
						listCard.Add(MBUserInfo.Instance.listCard[i]);
					}
				}
				else if (MBUserInfo.Instance.listCard [i].CanSkillUp ())
				{
					listCard.Add (MBUserInfo.Instance.listCard [i]);
				}
			}
		}
		else if (_inventoryType == InventoryType.BuildingParts)
		{
			// Parts are listed unfiltered, apart from the padding added below when grouping is on.
			listCard.Capacity = MBUserInfo.Instance.listBuildingParts.Count;
			for (int i = 0; i < MBUserInfo.Instance.listBuildingParts.Count; i++)
			{
				listCard.Add(MBUserInfo.Instance.listBuildingParts[i]);
			}
		}

		// The flag passed as isAscending is true when the saved reverse value for this sort type
		// is negative, for example -1 for index 1 gives true.
		MB_DECK_SORT_TYPE sortingType = (MB_DECK_SORT_TYPE)MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx;
		SortStorageCard(sortingType, (MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[(int)sortingType] < 0));

		// At each boundary between two adjacent non-null cards with different keys, nulls fill the
		// rest of the row. The count is columns - i % columns - 1: with 4 columns and a boundary
		// after index 2, one null goes to index 3 and the next group starts at index 4. A boundary
		// in the last column adds none, and the inserted nulls are skipped by the next iterations.
		if (enableGroup == true)
		{
			if (sortingType == MB_DECK_SORT_TYPE.GRADE)
			{
				for (int i = 0; i < listCard.Count - 1; i++)
				{
					if (listCard[i] != null && listCard[i + 1] != null && listCard[i].grade != listCard[i + 1].grade)
					{
						int count = inventoryGrid.m_nColumns - i % inventoryGrid.m_nColumns - 1;
						for (int k = 0; k < count; k++)
						{
							listCard.Insert(i + 1, null);
						}
					}
				}
			}
			else if (sortingType == MB_DECK_SORT_TYPE.LEVEL)
			{
				for (int i = 0; i < listCard.Count - 1; i++)
				{
					if (listCard[i] != null && listCard[i + 1] != null && listCard[i].m_nLevel != listCard[i + 1].m_nLevel)
					{
						int count = inventoryGrid.m_nColumns - i % inventoryGrid.m_nColumns - 1;
						for (int k = 0; k < count; k++)
						{
							listCard.Insert(i + 1, null);
						}
					}
				}
			}
			else if (sortingType == MB_DECK_SORT_TYPE.PASSAGE_PRICE)
			{
				for (int i = 0; i < listCard.Count - 1; i++)
				{
					if (listCard[i] != null && listCard[i + 1] != null)
					{
						// Price groups compare the grades GetGradeByPrice gives for the two
						// adjacent prices, each cast to int, rather than the raw prices.
						MB_CARD_GRADE grade = MBCard.GetGradeByPrice((int)listCard[i + 1].GetPriceValue());
						MB_CARD_GRADE gradeNext = MBCard.GetGradeByPrice((int)listCard[i].GetPriceValue());

						if (grade != gradeNext)
						{
							int count = inventoryGrid.m_nColumns - i % inventoryGrid.m_nColumns - 1;
							for (int k = 0; k < count; k++)
							{
								listCard.Insert(i + 1, null);
							}
						}
					}
				}
			}
		}

		// This count includes padding nulls, unlike the total in UpdateInfo.
		if (m_CardCount != null)
		{
			m_CardCount.text = "(" + listCard.Count.ToString () + ")";
		}

		MBUserInfo userInfo = MBUserInfo.Instance;
		// Both directions rebuild the same way: the optional buy element first with index -1, then
		// one type-0 element per listCard index, padding included. The horizontal path also calls
		// Press(false) on the scroll view.
		if (inventoryGrid.m_direction == MBGrid.DIRECTION.VERTICAL)
		{
			inventoryGrid.RemoveAll();

			if (enableBuyButton == true)
			{
				inventoryGrid.AddObject(2, -1);
			}
			for (int i = 0; i < listCard.Count; ++i)
			{
				inventoryGrid.AddObject(0, i);
			}

			inventoryGrid.resetPosAll();
		}
		else
		{
			inventoryGrid.RemoveAll();

			if (enableBuyButton == true)
			{
				inventoryGrid.AddObject(2, -1);
			}
			for (int i = 0; i < listCard.Count; ++i)
			{
				inventoryGrid.AddObject(0, i);
			}

			inventoryGrid.resetPosAll();
			inventoryGrid.m_scrollView.Press(false);
		}
	}

	/// <summary>
	/// When true, SetupInventory calls SetupFakeInventory and ignores user data.
	/// </summary>
	public bool isFakeInventory = false;

	/// <summary>
	/// Builds locally created random LV_1 cards with random prices: two each for BuildingCard and
	/// LevelUp, and two at their max level for GradeUp. Other modes stay empty. Slots up to
	/// InventorySlotCount are typed 0 for cards and 1 for the rest, so 24 slots and 2 cards give 2
	/// and 22.
	/// </summary>
	void SetupFakeInventory()
	{
		listCard.Clear();
		if (_inventoryType == InventoryType.BuildingCard)
		{
			MBInfoCard testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			listCard.Add(testFake);
			testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			listCard.Add(testFake);
		} 
		else if (_inventoryType == InventoryType.BuildingCardReserved)
		{

		}
		else if (_inventoryType == InventoryType.LevelUp)
		{
			MBInfoCard testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			listCard.Add (testFake);
			testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			listCard.Add (testFake);
		} 
		else if (_inventoryType == InventoryType.GradeUp)
		{
			MBInfoCard testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			testFake.m_nLevel = testFake.maxLevel;
			listCard.Add(testFake);
			testFake = new MBInfoCard (MBCard.GetRandomCard(MB_CARD_GRADE.LV_1).m_nId);
			testFake.SetRandomPrice();
			testFake.m_nLevel = testFake.maxLevel;
			listCard.Add(testFake);
		} 

		MBUserInfo userInfo = MBUserInfo.Instance;
		int maxslot = InventorySlotCount;

		// 최초로 slot을 구성한다. 
		if (inventoryGrid.Elements.Count > 0 && inventoryGrid.Elements.Count != maxslot)
		{
			inventoryGrid.resetPosAll();
		}

		if (inventoryGrid.Elements.Count == 0)
		{
			for (int i = 0; i < maxslot; i++)
			{
				if (i < listCard.Count)
					inventoryGrid.InsertObject(i, 0, false, 0);
				else
					inventoryGrid.InsertObject(i, 1, false, 0);
			}
		}
		else // change data
		{
			for (int i = 0; i < inventoryGrid.Elements.Count; i++)
			{
				if (i < listCard.Count)
					inventoryGrid.SetObject(i, 0);
				else
					inventoryGrid.SetObject(i, 1);
			}
		}
		inventoryGrid.resetPosAll();
	}

	[Header("정보 갱신용")]
	public UILabel labelTitleBuildingCardReserved;
	public UILabel labelTitleBuildingParts;
	public UILabel[] labelTotalCount;
	public UILabel labelInventoryMaxCount;
	public UILabel labelSelectionCount;
	public UILabel m_CardCount;

	public UIButton buttonSelectAll;
	public UIButton buttonDeselectAll;
	public UIButton buttonSellOk;
	public UIButton buttonSellCancel;
	public UIButton buttonLevelUp;
	public UIButton buttonGradeUp;
	public UIButton buttonSkillUp;

	public GameObject objDefaultInfo;
	public GameObject objSelectionInfo;

	public MBUILandDeck uiLandDeck;
	public MBUIBuildingCardReservedDeck uiReservedDeck;
	public MBUIBuildingPartsDeck uiPartsDeck;

	/// <summary>
	/// When assigned, this component receives the OnClickBuilding and OnClickBuildingShop messages
	/// instead of this component.
	/// </summary>
	public MonoBehaviour targetBehaviour;

	/// <summary>
	/// Rebinds the existing elements to listCard without rebuilding or re-sorting it.
	/// </summary>
	public void RefreshScrollElement()
	{
		inventoryGrid.RefreshScrollElement();
	}

	/// <summary>
	/// Replaces the main selection and copies the given sub selections into the existing list, so
	/// outside references to m_cardSubSelections stay valid. Null clears them.
	/// </summary>
	public void RefreshScrollElement(MBInfoCard mainSelection, List<MBInfoCard> subSelections = null)
	{
		m_cardMainSelection = mainSelection;

		m_cardSubSelections.Clear();
		if (subSelections != null)
			m_cardSubSelections.AddRange(subSelections);

		inventoryGrid.RefreshScrollElement();
	}

	/**
		정렬하기
	 */ 
	void SortStorageCard(MB_DECK_SORT_TYPE eSortingType, bool isAscending, bool exist_arrow = false)
	{
		MBUserInfo userInfo = MBUserInfo.Instance;

		switch (eSortingType)
		{
		case MB_DECK_SORT_TYPE.GRADE:
			MBSort.SortCard(MB_DECK_SORT_TYPE.GRADE, ref listCard, isAscending); //grade
			break;
		case MB_DECK_SORT_TYPE.LEVEL:
		{
			MBSort.SortCard(MB_DECK_SORT_TYPE.LEVEL, ref listCard, isAscending); //level
		}
		break;
		case MB_DECK_SORT_TYPE.PASSAGE_PRICE:
		{
			MBSort.SortCard(MB_DECK_SORT_TYPE.PASSAGE_PRICE, ref listCard, isAscending); //passage price
		}
		break;
		default:
		{
			MBSort.SortCard(MB_DECK_SORT_TYPE.GRADE, ref listCard, isAscending); //grade
		}
		break;
		}
			
		// cache
		MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = (int)eSortingType;
		MBGlobal.Instance().SettingData.SaveUserSetting();
			

		if (exist_arrow)
		{
			SetBtSortMark(m_tabSort);
		}

		if (onChangeSort != null)
		onChangeSort();
	}

	/// <summary>
	/// Reverses the current order, padding nulls included, instead of sorting again. When grouping
	/// is on, callers follow with ResetInventory, which sorts and pads again from scratch.
	/// </summary>
	void ReverseStorageCard()
	{
		listCard.Reverse();

		SetBtSortMark(m_tabSort);
		if (onChangeSort != null)
			onChangeSort();
	}

	/**
		전체 선택
	 */ 
	public void OnSelectAll()
	{
		isSelectAll = true;
		m_cardSubSelections.Clear();
		m_cardSubSelections.AddRange(listCard);
		RefreshScrollElement();
		UpdateInfo();
	}

	/**
		전체 선택 취소
	 */ 
	public void OnDeselectAll()
	{
		isSelectAll = false;
		m_cardSubSelections.Clear();
		RefreshScrollElement();
		UpdateInfo();
	}

	public void OnSell()
	{
		OnToggleModeSell();
	}

	public void OnSellCancel()
	{
		enableModeSell = false;
		OnDeselectAll();
	}

	/// <summary>
	/// Raised after a successful card or parts sell, once the inventory has been rebuilt.
	/// </summary>
	public static event System.Action onSell;

	/// <summary>
	/// The first call enters sell mode. A later call with selections sends a sell request only in
	/// BuildingCardReserved mode, and OnDoneFuncCardSell handles the reply. An empty selection
	/// shows a popup and leaves sell mode on.
	/// </summary>
	public void OnToggleModeSell()
	{
		if (enableModeSell == false)
		{
			enableModeSell = true;
			RefreshScrollElement();
			UpdateInfo();
		}
		else
		{
			if (m_cardSubSelections.Count == 0)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk (MBText.popup_inventory_select_lack_title, MBText.popup_inventory_select_lack_text, true);
				return;
			}

			if (inventoryType == InventoryType.BuildingCardReserved)
			{
				NetResponse response = new NetResponse ();
				response.onDone = OnDoneFuncCardSell;
				StartCoroutine (MBNetworkHTTP.Instance ().RequestFuncCardSell (m_cardSubSelections, response));
			}
		}
	}

	/// <summary>
	/// Coroutine form of the sell: it waits for the request and then for the result popup to close.
	/// It only handles BuildingCardReserved.
	/// </summary>
	public IEnumerator PlaySell()
	{
		if (m_cardSubSelections.Count == 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk (MBText.popup_inventory_select_lack_title, MBText.popup_inventory_select_lack_text);
			yield break;
		}

		if (inventoryType == InventoryType.BuildingCardReserved)
		{
			NetResponse response = new NetResponse ();
			yield return StartCoroutine (MBNetworkHTTP.Instance ().RequestFuncCardSell (m_cardSubSelections, response));
			if (response.isSuccess ())
			{
				// On success the selections are dropped before the rebuild, so UpdateInfo does not
				// count cards that were sold.
				isSelectAll = false;
				m_cardSubSelections.Clear ();
				ResetInventory ();
				UpdateInfo ();

				if (onSell != null)
				{
					onSell ();
				}

				MBSoundManager.Instance ().PlayOneShot ("sell_card", 1.0f);

				var popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk (MBText.popup_sell_success_title, MBText.popup_sell_success_desc);
				yield return StartCoroutine (MBPopupLayer.WaitForClose (popup));
			}
			else
			{
				RefreshScrollElement();
				var popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk (MBText.popup_sell_fail_title, MBText.popup_sell_fail_desc);
				yield return StartCoroutine (MBPopupLayer.WaitForClose (popup));
			}
		}
	}

	/// <summary>
	/// Callback form of the success and failure steps in PlaySell. A failure only rebinds the grid,
	/// so the selections stay.
	/// </summary>
	private void OnDoneFuncCardSell(NetResponse result)
	{
		if (result.isSuccess())
		{
			isSelectAll = false;
			m_cardSubSelections.Clear();
			ResetInventory();
			UpdateInfo();
			if (onSell != null)
			{
				onSell();
			}
			MBSoundManager.Instance ().PlayOneShot ("sell_card", 1.0f);
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sell_success_title, MBText.popup_sell_success_desc);
		}
		else
		{
			RefreshScrollElement();
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sell_fail_title, MBText.popup_sell_fail_desc);
		}
	}

	/// <summary>
	/// Counts as a success only when the reply also names at least one sold part id.
	/// </summary>
	private void OnDoneFuncPartsSell(NetResponse response)
	{
		MBNetworkHTTP.NetResponsePartsSell result = (MBNetworkHTTP.NetResponsePartsSell)response;
		if (result.isSuccess() && result.listBuildingPartsId.Count > 0)
		{
			isSelectAll = false;
			m_cardSubSelections.Clear();
			ResetInventory();
			UpdateInfo();
			if (onSell != null)
			{
				onSell();
			}
			MBSoundManager.Instance ().PlayOneShot ("sell_card", 1.0f);
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sell_success_title, MBText.popup_sell_success_desc);
		}
		else
		{
			RefreshScrollElement();
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sell_fail_title, MBText.popup_sell_fail_desc);
		}
	}


	/// <summary>
	/// Adds the frame's card when it is not already selected and rewires the On checkbox to
	/// deselect it. A card that is already selected is only recounted.
	/// </summary>
	public void OnSelectedBuildingCard(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		MBCardFrame uiCardFrame = obj.GetComponent<MBCardFrame>();
		if (uiCardFrame == null)
		{
			return;
		}
		if (uiCardFrame.currentCard == null)
		{
			return;
		}

		if (!m_cardSubSelections.Contains(uiCardFrame.currentCard))
		{
			m_cardSubSelections.Add(uiCardFrame.currentCard);

			if (uiCardFrame.objCheckBoxSellOff != null)
			{
				uiCardFrame.objCheckBoxSellOff.gameObject.SetActive(false);
			}
			if (uiCardFrame.objCheckBoxSellOn != null)
			{
				UIButton button = uiCardFrame.objCheckBoxSellOn.GetComponent<UIButton>();
				if (button != null)
				{
					button.onClick.Clear();
					button.onClick.Add(new EventDelegate(this, "OnDeselectedBuildingCard"));
					button.onClick[0].parameters[0] = new EventDelegate.Parameter();
					button.onClick[0].parameters[0].expectedType = typeof(GameObject);
					button.onClick[0].parameters[0].obj = uiCardFrame.gameObject;
				}

				uiCardFrame.objCheckBoxSellOn.gameObject.SetActive(true);
			}
		}

		UpdateInfo();
	}

	/// <summary>
	/// Mirror of OnSelectedBuildingCard: it removes the card and rewires the Off checkbox to select
	/// it again.
	/// </summary>
	public void OnDeselectedBuildingCard(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}

		MBCardFrame uiCardFrame = obj.GetComponent<MBCardFrame>();
		if (uiCardFrame == null)
		{
			return;
		}
		if (uiCardFrame.currentCard == null)
		{
			return;
		}

		if (m_cardSubSelections.Contains(uiCardFrame.currentCard))
		{
			m_cardSubSelections.Remove(uiCardFrame.currentCard);

			if (uiCardFrame.objCheckBoxSellOff != null)
			{
				UIButton button = uiCardFrame.objCheckBoxSellOff.GetComponent<UIButton>();
				if (button != null)
				{
					button.onClick.Clear();
					button.onClick.Add(new EventDelegate(this, "OnSelectedBuildingCard"));
					button.onClick[0].parameters[0] = new EventDelegate.Parameter();
					button.onClick[0].parameters[0].expectedType = typeof(GameObject);
					button.onClick[0].parameters[0].obj = uiCardFrame.gameObject;
				}

				uiCardFrame.objCheckBoxSellOff.gameObject.SetActive(true);
			}
			if (uiCardFrame.objCheckBoxSellOn != null)
			{
				uiCardFrame.objCheckBoxSellOn.gameObject.SetActive(false);
			}
		}

		UpdateInfo();
	}

	/// <summary>
	/// Opens the level-up screen with no card chosen in advance; the grade and skill openers below
	/// do the same.
	/// </summary>
	public void OnOpenBuildingCardLevelUp()
	{
		MBUIStateManager.Instance.PushBuildingCardLevelUp(null);
	}

	public void OnOpenBuildingCardGradeUp()
	{
		MBUIStateManager.Instance.PushBuildingCardGradeUp(null);
	}

	public void OnOpenBuildingCardSkillUp()
	{
		MBUIStateManager.Instance.PushBuildingCardSkillUp(null);
	}

	/// <summary>
	/// Parts open the info popup with the parts panel shown and the sell button chosen. Cards open
	/// the skill popup, which gets a callback that rebinds this grid, with the upsell button
	/// chosen.
	/// </summary>
	public void OpenBuildingInfo(MBInfoCard cardInfo)
	{
		if (cardInfo == null)
		{
			return;
		}

		MBCardInfoPopupAdded popupCardInfoAdded = null;


		if (inventoryType == InventoryType.BuildingParts)
		{
			popupCardInfoAdded = MBUIStateManager.Instance.PushCardInfoPopupAdded (cardInfo, this);
			if (popupCardInfoAdded != null)
			{
				popupCardInfoAdded.m_objCard.VisiblePartsInfo(false);
				popupCardInfoAdded.VisiblePartsInfo(true);
			}
		}
		else
		{
			System.Action refreshInventory = delegate ()
			{
				RefreshScrollElement();
				return;
			};
			popupCardInfoAdded = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(cardInfo, this, refreshInventory);
		}

		if (popupCardInfoAdded != null)
		{
			if (inventoryType == InventoryType.BuildingParts)
			{
				popupCardInfoAdded.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.sell);
			}
			else
			{
				popupCardInfoAdded.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.upsell);
			}
		}
	}

	/**
		정렬 순서 변경
	 */ 
	public void OnClickedSortTab(MBUiTab tab)
	{
		GameObject tabFocus = tab.m_listElement[tab.SelectIndex];
		SortStorageCard((MB_DECK_SORT_TYPE)tab.SelectIndex, (MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[tab.SelectIndex] < 0), true);

		if (inventoryGrid != null)
		{
			if (enableGroup == true)
			{
				ResetInventory();
			}
			else
			{
				inventoryGrid.RefreshScrollElement();
			}
			inventoryGrid.SetScroll(0, false, false, 5.0f);
		}
	}

	/**
		정렬 역순
	 */
	public void OnClickedSortTabOverlab(MBUiTab tab)
	{
		switch ((MB_DECK_SORT_TYPE)tab.SelectIndex)
		{
		case MB_DECK_SORT_TYPE.GRADE:
			MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[0] *= -1;
			break;
		case MB_DECK_SORT_TYPE.LEVEL:
			MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[1] *= -1;
			break;
		case MB_DECK_SORT_TYPE.PASSAGE_PRICE:
			MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[2] *= -1;
			break;
		}

		ReverseStorageCard();

		if (inventoryGrid != null)
		{
			if (enableGroup == true)
			{
				ResetInventory();
			}
			else
			{
				inventoryGrid.RefreshScrollElement();
			}
			inventoryGrid.SetScroll(0, false, false, 5.0f);
		}
	}

	public MBUiTab tabSort;
	public UIGrid tabSortGrid;
	public MBUiTab tabSortBuildingParts;
	public UIGrid tabSortGridBuildingParts;
	public MBUiTab m_tabSort;

	/// <summary>
	/// For each tab element i, the ascending icons are shown when the saved value at index i is not
	/// 1, so -1 shows ascending and 1 shows descending. Both the Focus and Normal children are set.
	/// </summary>
	private void SetBtSortMark(MBUiTab tab)
	{
		if (tab == null)
		{
			return;
		}

		bool isAsc = false;
		for (int i = 0; i < tab.m_listElement.Count; ++i)
		{
			isAsc = (MBGlobal.Instance().SettingData.m_nCardDeckSortingReverse[i] != 1);
			// normal
			tab.m_listElement [i].transform.Find ("Focus/ascending").gameObject.SetActive (isAsc);
			tab.m_listElement [i].transform.Find ("Focus/descending").gameObject.SetActive (!isAsc);

			// focus
			tab.m_listElement [i].transform.Find ("Normal/ascending").gameObject.SetActive (isAsc);
			tab.m_listElement [i].transform.Find ("Normal/descending").gameObject.SetActive (!isAsc);
		}
	}

	public void OnClickedCardStorageAdd()
	{
		
	}

	/// <summary>
	/// Hides the frame's new tag and then opens the info popup for the card the frame currently
	/// shows.
	/// </summary>
	public void OnClickBuilding(GameObject obj)
	{
		MBCardFrame mbCardFrame = obj.GetComponent<MBCardFrame>();
		if (mbCardFrame == null)
		{
			return;
		}
		mbCardFrame.SetNewTag(false);

		MBInfoCard cardInfo = mbCardFrame.currentCard;
		OpenBuildingInfo(cardInfo);
	}

	/// <summary>
	/// Runs the deck check coroutine, which is given two callbacks: one that does nothing and one
	/// that opens the building pack shop.
	/// </summary>
	public void OnClickBuildingShop(GameObject obj)
	{
		System.Action onLackToBuildingDeck = () =>
		{
		};

		System.Action onGoShop = () =>
		{
			Scene400Store1.GoBuildingPackShop(true, false);
		};

		StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, onLackToBuildingDeck, onGoShop));
	}

	/// <summary>
	/// A full rebuild, because ResetInventory reads the user's card list again after the level or
	/// grade change.
	/// </summary>
	void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp (MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		ResetInventory();
	}

	/// <summary>
	/// Only rebinds the elements: listCard is kept as it is and each frame is drawn again from its
	/// card.
	/// </summary>
	void MBUIBuildingCardSkillList_onBuildingCardSkillUp (MBInfoCard mainCard)
	{
		RefreshScrollElement();
	}
}
