/*
 * Drives a card level-up screen: the player picks one main card and up to
 * SUB_CARD_GROWTHUP_NUMBER_MAX material cards from the inventory, sees the current and projected
 * level and gauge, then pays gold or uses friend invites to level the main card. Clicks on the
 * inventory, the main frame or a sub frame change m_cardMainSelection and m_cardSubSelections, and
 * each change goes through SelectMainSelection or SelectSubSelection, which redraw slots, gauges,
 * price, buttons and the inventory together. A purchase runs ConditionCheckGrowthUp, then a deck
 * sync, then the network request; on success the static onLevelUpList event fires and
 * CardLevelUPEffect plays the effects and the experience animation before clearing the materials
 * and reselecting the main card. Touch on the main frame is disabled for the length of that
 * effect.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBUIBuildingCardLevelUp : MonoBehaviour
{
	#region - Constants -
	/// <summary>
	/// Cap on material cards per level-up; it bounds selection clicks, auto-pick, the "n/6" counter
	/// and the next-slot highlight.
	/// </summary>
	public const int SUB_CARD_GROWTHUP_NUMBER_MAX = 6;
	#endregion

	#region - Delegates -
	/// <summary>
	/// Signature for the level-up event, called with the main card and the material list right
	/// after a successful request, before the effect clears the materials.
	/// </summary>
	public delegate void OnLevelUp(MBInfoCard mainCard, List<MBInfoCard> subCards);
	#endregion

	#region - Events -
	/// <summary>
	/// Static, so subscribers hear level-ups from every instance of this screen; it is invoked only
	/// when not null.
	/// </summary>
	public static event OnLevelUp onLevelUpList;
	#endregion

	#region - Public Properties -
	public MBPopupLayer parentPopup;
	public MBUIBuildingCardInventory inventory;
	public GameObject objLevelInfo;
	public UILabel labelLevelInfo;
	public UILabel textSubNumber;
	public UILabel textMaxLv;

	public UILabel textUpBeforeLv;
	public UISlider gaugeBefore;
	public MBProgressBar progressBefore;
	public UILabel textBeforeGuage;

	public UILabel textAfterLv;
	public UISlider guageAfter;
	public MBProgressBar progressAfter;
	public UILabel textAfterGage;

	public MBCardFrame cardFrame;
	public MBCardFrame m_objCardGrowthUpMain;
	public List<MBCardFrame> m_listCardGrowthUpSub;
	public GameObject m_objCardGrowthUpMainEffect;
	public GameObject m_objCardGrowthUpSubEffect;
	public MBBuyButton btnGrowthUp;
	public MBInvitePurcaseButton m_btnGrowthUpInvite;

	public AnimationCurve curveGuageLevelUp;

	public GameObject objSubBuildingArrow;

	public MBUIBinder binderDayEventLevelupSale;
	public MBUIBinder binderDayEventLevelupChance;
	#endregion

	#region - Public Properties -
	/// <summary>
	/// When true, clicking the main frame does not clear it, a max-level main card cannot be
	/// swapped for another from the inventory, and reaching max level closes the parent popup once
	/// the notice is dismissed.
	/// </summary>
	[HideInInspector]
	public bool isLockMainSlot = true;
	#endregion

	#region - Properties -
	/// <summary>
	/// The card being levelled; null hides the level info and hides both purchase buttons.
	/// </summary>
	public MBInfoCard m_cardMainSelection;
	/// <summary>
	/// Material cards in click order; slot i in m_listCardGrowthUpSub shows entry i.
	/// </summary>
	public List<MBInfoCard> m_cardSubSelections = new List<MBInfoCard>();

	public GameObject m_originLVUPEffect = null;
	public GameObject m_originLVUPComplete = null;
	/// <summary>
	/// Bonus effect prefabs indexed by the bonus tier from the server reply (0, 1 or 2); a tier
	/// beyond the array length shows no bonus effect.
	/// </summary>
	public GameObject[] m_originLVUPBonus = null;
	public Transform m_LVUPTransParent = null;
	/// <summary>
	/// Multiplier on the experience fill rate in ExpAni.
	/// </summary>
	public float m_fExpUpSpeed = 1.5f;
	/// <summary>
	/// Extra wait after the bonus effect, used only when the bonus tier is above zero.
	/// </summary>
	public float m_LVUPEffectDelay = 1f;

	public MBUISelector infoSelector = null;
	public GameObject objButtonAutoSlot = null;
	#endregion

	#region - Unity Methods -
	/// <summary>
	/// Hooks the invite button to the same checks as the gold button and to the invite request
	/// path.
	/// </summary>
	private void Start()
	{
		m_btnGrowthUpInvite.m_onConditionCheck = ConditionCheckGrowthUp;
		m_btnGrowthUpInvite.m_onInvited = OnClickedGrowthUpByInvite;

		m_btnGrowthUpInvite.SetTitle(MBText.carddeck_tab_growthup_btn);
	}

	/// <summary>
	/// Each time the screen is shown, the inventory is switched to level-up mode and all selections
	/// are dropped; SelectMainSelection(null) then SelectSubSelection redraw everything from that
	/// empty state.
	/// </summary>
	private void OnEnable()
	{
		inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.LevelUp;
		inventory.ResetInventory();
		inventory.inventoryGrid.SetScroll();
		m_cardSubSelections.Clear();
		SelectMainSelection(null);
		SelectSubSelection();		
		if ( objSubBuildingArrow != null )
		{
			objSubBuildingArrow.SetActive( false );
		}
	}
	private void OnDisable() {
		if ( objSubBuildingArrow != null ) {
			objSubBuildingArrow.SetActive( false );
		}
	}
	#endregion

	#region - Custom Methods -
	/// <summary>
	/// Public wrapper so callers can run the animation without starting the coroutine themselves.
	/// </summary>
	public void StartExpAni(MBInfoCard srcInfo, int expFrom, int expTo, Action onLvup = null, Action onEnd = null)
	{
		StartCoroutine(ExpAni(srcInfo, expFrom, expTo, onLvup, onEnd));
	}

	/// <summary>
	/// Animates the gauge from expFrom to expTo, recomputing the level each frame so the bar wraps
	/// at each level boundary and onLvup fires whenever the level changes between frames.
	/// </summary>
	IEnumerator ExpAni(MBInfoCard srcInfo, int expFrom, int expTo, Action onLvup, Action onEnd = null)
	{
		// The starting level seeds exLv, so onLvup does not fire for the level the animation
		// begins in.
		int lvFrom = srcInfo.GetCard().GetExpData().GetLevel(expFrom);

		// Waits one frame before touching the UI.
		yield return null;

		float curExp = expFrom;
		int exLv = lvFrom;
		MBUIBinder cardUi = null;

		if (cardFrame != null && cardFrame.obj_bdCardFrame != null) {
			cardUi = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
		}

		if (cardUi != null) {
			cardUi.GetUI<UIProgressBar>(17).gameObject.SetActive(true);
		}
		
		// The loop runs at least once even when expFrom equals expTo, and the break below stops it
		// after drawing the final value.
		while (curExp <= expTo) {
			int curLv = srcInfo.GetCard().GetExpData().GetLevel((int)curExp); // 경험치와 레벨 체크.
			float displayExp = curExp - srcInfo.GetCard().GetExpData().GetExp(curLv); // 현재 카드의 경험치
			int displayExpMax = srcInfo.GetCard().GetExpData().GetExpToNext(curLv); // 현재 카드의 경험치
			float displayExpTo = expTo - srcInfo.GetCard().GetExpData().GetExp(curLv); // 현재 카드에 플러스되는 경험치.

			float guageBeforeValue = 0;
			// A zero span leaves the gauge at 0 instead of dividing by zero.
			if (displayExpMax > 0) {
				guageBeforeValue = displayExp / displayExpMax;
			}

			if (gaugeBefore != null) {
				gaugeBefore.value = guageBeforeValue;
			}
			if (progressAfter != null) {
				progressAfter.value = guageBeforeValue;
			}
			textBeforeGuage.text = ((int)(guageBeforeValue * 100)).ToString() + "%";

			// Boost for levels with small spans so they still fill visibly: a span of 2 gives 1 -
			// 0.5 = 0.5, a span of 100 gives 1 - 25 = -24, clamped to 0.
			float lowLVAcc = 1 - displayExpMax * 0.25f;
			if ( lowLVAcc < 0 )
				lowLVAcc = 0;
			// 레벨 표시.
			if (exLv != curLv) {
				exLv = curLv;
				// Levels are stored from zero, so level 4 is shown as LV.5.
				textUpBeforeLv.text = "LV." + (curLv + 1).ToString();
				
				if (onLvup != null)
					onLvup();
			}

			if (curExp >= expTo) {
				break;
			}
			// Fill speed scales with the span, so each level takes about the same time: span 100
			// at speed 1.5 adds 150 experience per second, span 2 adds (2 + 0.5) × 1.5 = 3.75 per
			// second.
			curExp += Time.deltaTime * (displayExpMax + lowLVAcc) * m_fExpUpSpeed; // 속도
			// Clamping makes the next pass draw exactly expTo and then break.
			if (curExp > expTo)
				curExp = expTo;

			if (cardUi != null) {
				cardUi.GetUI<UIProgressBar>(10).value = displayExp / displayExpMax;
				cardUi.GetUI<UIProgressBar>(17).value = displayExpTo / displayExpMax;
				cardUi.GetUI<UILabel>(4).text = (curLv + 1).ToString();
			}

			yield return null;
		}

		// The extra bar on the card is shown only while the animation runs.
		if (cardUi != null) {
			cardUi.GetUI<UIProgressBar>(17).gameObject.SetActive(false);
		}

		if (onEnd != null)
			onEnd();
	}

	/// <summary>
	/// Fills the before and after panels; the after panel projects the level reached by adding the
	/// material experience to the main card's experience.
	/// </summary>
	public void UpdateInfo(MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		// Counter shows selected over maximum, e.g. "3/6".
		textSubNumber.text = subCards.Count.ToString() + "/" + SUB_CARD_GROWTHUP_NUMBER_MAX.ToString();

		if (objLevelInfo != null)
		{
			objLevelInfo.SetActive(mainCard != null);
		}

		// With no main card every label and gauge is blanked or zeroed.
		if (mainCard == null)
		{
			if (labelLevelInfo != null)
			{
				labelLevelInfo.text = null;
			}
			textMaxLv.text = null;

			textBeforeGuage.text = "0%";
			textUpBeforeLv.text = null;

			if (gaugeBefore != null) gaugeBefore.value = 0;
			if (progressBefore != null) progressBefore.value = 0;

			textAfterGage.text = "0%";
			textAfterLv.text = null;

			if (guageAfter != null) guageAfter.value = 0;
			if (progressAfter != null) progressAfter.value = 0;
		}
		else
		{
			MBInfoCard mbInfoCard = mainCard;
			float expToNext = mbInfoCard.GetExpToNextLv();
			float expCurExp = mbInfoCard.m_nExp - mbInfoCard.GetExpCurentLv();
			float expNow = 0;
			// A zero span counts as full; otherwise the fraction is clamped to 0–1, e.g. 50 into a
			// 200 span gives 0.25 and "25%".
			if ( expToNext == 0 )
				expNow = 1;
			else
				expNow = Mathf.Max(0, Mathf.Min(1, expCurExp / expToNext));

			textMaxLv.text = mbInfoCard.GetCard().m_nLvMax.ToString();


			textBeforeGuage.text = ((int)(expNow * 100)).ToString() + "%";
			textUpBeforeLv.text = "LV." + (mbInfoCard.m_nLevel + 1).ToString();

			if (gaugeBefore != null)
			{
				// At max level the gauge is emptied regardless of the computed fraction.
				if (mainCard.IsLevelMax(mbInfoCard.m_nLevel))
				{
					gaugeBefore.value = 0;
				}
				else
				{
					gaugeBefore.value = expNow;
				}
			}

			if (progressBefore != null)
			{
				if (mainCard.IsLevelMax(mbInfoCard.m_nLevel))
				{
					progressBefore.value = 0;
				}
				else
				{
					progressBefore.value = expNow;
				}
			}

			if (subCards.Count > 0)
			{
				// Projected total: current experience plus what the materials grant, then the
				// level that total falls in and the progress inside it.
				int totalExp = mbInfoCard.m_nExp + mbInfoCard.GetGrowthUPExp( subCards );

				int totalLvEstimate = mbInfoCard.GetCard().GetExpData().GetLevel(totalExp);

				expToNext = mbInfoCard.GetCard().GetExpData().GetExpToNext(totalLvEstimate);
				expCurExp = totalExp - mbInfoCard.GetCard().GetExpData().GetExp(totalLvEstimate);
                if (expToNext == 0)
                    expNow = 1;
                else
                    expNow = Mathf.Max(0, Mathf.Min(1, expCurExp / expToNext));

				textAfterGage.text = ((int)(expNow * 100)).ToString() + "%";
				textAfterLv.text = "LV." + (totalLvEstimate + 1).ToString();

				if (guageAfter != null)
				{
					guageAfter.value = expNow;
					if (mainCard.IsLevelMax(totalLvEstimate))
					{
						guageAfter.value = 0;
					}
				}

				if (progressAfter != null)
				{
					progressAfter.value = expNow;
					if (mainCard.IsLevelMax(totalLvEstimate))
					{
						progressAfter.value = 0;
					}
				}
			}
			else
			{
				// Without materials the after panel repeats the current level and fraction.
				textAfterGage.text = ((int)(expNow * 100)).ToString() + "%";
				textAfterLv.text = "LV." + (mbInfoCard.m_nLevel + 1).ToString();

				if (guageAfter != null)
				{
					guageAfter.value = expNow;
					if (mainCard.IsLevelMax())
					{
						guageAfter.value = 0;
					}
				}
				if (progressAfter != null)
				{
					progressAfter.value = expNow;
					if (mainCard.IsLevelMax())
					{
						progressAfter.value = 0;
					}
				}
			}


			if (labelLevelInfo != null)
			{
				// Shows the one-based level and the maximum.
				labelLevelInfo.text = String.Format(MBText.building_level_info_before, mbInfoCard.m_nLevel + 1, mbInfoCard.GetCard().m_nLvMax.ToString());
			}
		}
	}

	/// <summary>
	/// Inventory click handler; the checks run in order, so deselecting a material wins over
	/// everything, the first pick becomes the main card, and later picks become materials only if
	/// every guard passes.
	/// </summary>
	public void OnClickedCardStorage(GameObject obj)
	{
		MBCardFrame cardFrame = obj.GetComponent<MBCardFrame>();
		if (cardFrame == null)
		{
			return;
		}

		MBUserInfo userInfo = MBUserInfo.Instance;

		long nCardInvenId = cardFrame.id;
		MBInfoCard infoCard = userInfo.GetCardInfoByInvenId(nCardInvenId);

		// A card already among the materials is removed on a second click.
		if (m_cardSubSelections.Contains(infoCard))
		{
			m_cardSubSelections.Remove(infoCard);
			SelectSubSelection();
		}
		else if (m_cardMainSelection == null )
		{
			// A card already at its last level cannot become the main card; with m_nLvMax 10,
			// level 9 (LV.10) is rejected.
			if (infoCard.m_nLevel >= infoCard.GetCard().m_nLvMax - 1)
			{
				// 안내창 : 이미 만렙.
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text);
			}
			else
			{
				SelectMainSelection(infoCard);
			}
		}
		else if (infoCard == m_cardMainSelection)
		{
			// Clicking the main card again clears it.
			SelectMainSelection(null);
		}
		else if (!isLockMainSlot && m_cardMainSelection.IsLevelMax() && (infoCard.CanLevelUp()))
		{
			// Only when the slot is unlocked and the current main card is maxed can another card
			// replace it.
			SelectMainSelection(infoCard);
		}
		else if (m_cardSubSelections.Count >= SUB_CARD_GROWTHUP_NUMBER_MAX)
		{
			// 안내창 : 최대 선택수 초과.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_max_number_exceed_title, string.Format(MBText.carddeck_max_number_exceed_text, SUB_CARD_GROWTHUP_NUMBER_MAX));
		}
		else if (infoCard.m_bUsing == true)
		{
			// 안내창 : 사용중인 카드
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title, MBText.carddeck_using_card_target_text);
		}
		else if (!m_cardSubSelections.Contains(infoCard) && !MBUtilBuilding.CanPickLevelUpSlot(m_cardMainSelection, m_cardSubSelections, infoCard))
		{
			// 안내창 : 기본 재료 최대 개수
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_levelup_enough_material_title, string.Format(MBText.popup_building_levelup_enough_material_desc, SUB_CARD_GROWTHUP_NUMBER_MAX));
		}
		else if ( m_cardMainSelection.m_nLevel >= m_cardMainSelection.GetCard().m_nLvMax - 1)
		{
			// 안내창 : 이미 만렙.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text);
		}
		else if (m_cardSubSelections.Count < SUB_CARD_GROWTHUP_NUMBER_MAX)
		{
			// Reaching this branch means every check above passed; the count test repeats the cap.
			m_cardSubSelections.Add(infoCard);
			SelectSubSelection();
		}
	}

	/// <summary>
	/// Sets or clears the main card and redraws the whole screen; unlike SelectSubSelection it also
	/// resets the inventory after refreshing its elements.
	/// </summary>
	public void SelectMainSelection(MBInfoCard card)
	{
		m_cardMainSelection = card;

		if (m_cardMainSelection == null)
		{
			m_objCardGrowthUpMain.gameObject.SetActive(false);
			m_objCardGrowthUpMainEffect.SetActive(true);
		}
		else
		{
			m_objCardGrowthUpMain.gameObject.SetActive(true);
			m_objCardGrowthUpMainEffect.SetActive(false);
			m_objCardGrowthUpMain.SetCard(m_cardMainSelection, false);
		}

		UpdateInfo(m_cardMainSelection, m_cardSubSelections);
		UpdateSelectionEffect();
		UpdatePriceButtonText();
		UpdateButtonColor(true);

		inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);
		inventory.ResetInventory();

		UpdateAutoPick();
		UpdateAutoSlotForLevelUp();
	}

	/// <summary>
	/// Syncs the slot frames to m_cardSubSelections, hiding frames past the end of the list, then
	/// redraws the same parts as SelectMainSelection.
	/// </summary>
	public void SelectSubSelection()
	{
		for (int i = 0; i < m_listCardGrowthUpSub.Count; i++)
		{
			if (i < m_cardSubSelections.Count)
			{
				m_listCardGrowthUpSub[i].SetCard(m_cardSubSelections[i], false);
				m_listCardGrowthUpSub[i].gameObject.SetActive(true);
			}
			else
			{
				m_listCardGrowthUpSub[i].gameObject.SetActive(false);
			}
		}
		UpdateInfo(m_cardMainSelection, m_cardSubSelections);

		UpdateSelectionEffect();
		UpdatePriceButtonText();
		UpdateButtonColor(true);

		inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);

		UpdateAutoPick();
		UpdateAutoSlotForLevelUp();
		if ( objSubBuildingArrow != null ) {
			// The arrow shows only while at least one material is picked.
			objSubBuildingArrow.SetActive( m_cardSubSelections.Count > 0 );
		}
	}

	/// <summary>
	/// Moves the highlight to the first empty material slot, e.g. with two materials it sits on
	/// slot 2; it is hidden when slots are full or no main card is chosen.
	/// </summary>
	private void UpdateSelectionEffect()
	{
		int idxNextSlot = m_cardSubSelections.Count;
		if (idxNextSlot >= SUB_CARD_GROWTHUP_NUMBER_MAX || idxNextSlot >= m_listCardGrowthUpSub.Count)
		{
			m_objCardGrowthUpSubEffect.SetActive(false);
		}
		else if (m_cardMainSelection == null)
		{
			m_objCardGrowthUpSubEffect.SetActive(false);
		}
		else
		{
			m_objCardGrowthUpSubEffect.SetActive(true);
			m_objCardGrowthUpSubEffect.transform.position = m_listCardGrowthUpSub[idxNextSlot].transform.position;
		}
	}

	/// <summary>
	/// Price comes from the main card and the materials, 0 with no main card; the same number
	/// drives the gold button and the invite count.
	/// </summary>
	private void UpdatePriceButtonText()
	{
		int price = 0;
		if (m_cardMainSelection != null)
		{
			price = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);
		}

		MBDayEvent.UpdateBinder( MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVEL_MONEY, binderDayEventLevelupSale );
		MBDayEvent.UpdateBinder( MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVELUP_PERCENT, binderDayEventLevelupChance );
		
		btnGrowthUp.SetPriceType( MB_SHOP_TYPE_PRICE.GOLD );
		btnGrowthUp.SetPrice( price );

		m_btnGrowthUpInvite.SetInviteNumber(price);
	}

	/// <summary>
	/// Both purchase buttons are hidden when there is no main card, it is at its last level, or any
	/// material is in use.
	/// </summary>
	private void UpdateButtonColor(bool blnDirect = false)
	{
		bool isPossible = true;

		if ( m_cardMainSelection == null ) {
			isPossible = false;
		} else if ( m_cardMainSelection.m_nLevel >= m_cardMainSelection.GetCard().m_nLvMax - 1 ) {
			isPossible = false;
		} else {
			for (int i = 0; i < m_cardSubSelections.Count; i++) {
				if ( m_cardSubSelections[i].m_bUsing == true ) {
					isPossible = false;
					break;
				}
			}
		}

		btnGrowthUp.gameObject.SetActive(isPossible);
		m_btnGrowthUpInvite.gameObject.SetActive(isPossible);
	}

	/// <summary>
	/// Gate for both the gold and invite purchases: each failing check shows its own notice, and
	/// the first failure returns false.
	/// </summary>
	private bool ConditionCheckGrowthUp()
	{
		if (m_cardMainSelection == null)
		{
			// 안내창 : 카드를 선택해주세요
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text);
			return false;
		}


		if (m_cardSubSelections.Count <= 0)
		{
			// 안내창 : 강화에 사용할 카드를 선택해주세요
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_sub_card_title, MBText.carddeck_select_sub_card_text);
			return false;
		}

		if (m_cardMainSelection.m_nLevel >= m_cardMainSelection.GetCard().m_nLvMax - 1)
		{
			// 안내창 : 이미 만렙.
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text);
			return false;
		}


		for (int i = 0; i < m_cardSubSelections.Count; i++ ) {
			if ( m_cardSubSelections[i].m_bUsing == true ) {
				// 안내창 : 사용중인 카드
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title, MBText.carddeck_using_card_target_text);
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Gold path: checks, then the buy confirmation, whose callback leads to the deck sync and the
	/// request.
	/// </summary>
	public void OnClickedGrowthUpGold()
	{
		if (ConditionCheckGrowthUp() == false)
		{
			return;
		}

		if (m_cardMainSelection == null)
		{
			return;
		}

		MB_SHOP_TYPE_PRICE buyType = MB_SHOP_TYPE_PRICE.GOLD;
		int total = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);

		MBUtil.CheckForBuy(buyType, total, OnCheckForBuy);
	}

	/// <summary>
	/// Only an unlocked main slot can be cleared from its frame.
	/// </summary>
	public void OnClickedLevelUpCardMain()
	{
		if (!isLockMainSlot)
		{
			SelectMainSelection(null);
		}
	}

	/// <summary>
	/// Removes a material clicked in its slot; frames with no card or an unselected card are
	/// ignored.
	/// </summary>
	public void OnClickedLevelUpCardSub(GameObject objClicked)
	{
		MBInfoCard infoCard = objClicked.GetComponent<MBCardFrame>().currentCard;
		if (infoCard != null && m_cardSubSelections.Contains(infoCard))
		{
			m_cardSubSelections.Remove(infoCard);
			SelectSubSelection();
		}
	}

	/// <summary>
	/// After the buy check, syncs the building deck before the request goes out.
	/// </summary>
	private void OnCheckForBuy()
	{
		MBUtilBuilding.SyncBuildingDeck(this, OnSyncUsingCardIfNeeded);
	}

	/// <summary>
	/// Invite path: syncs the deck, then sends an invite-priced request with the chosen friends;
	/// the price is read inside the callback, after the sync.
	/// </summary>
	private void OnClickedGrowthUpByInvite(List<MBFriendInfo> listFriend)
	{
		MBUtilBuilding.SyncBuildingDeck( this, delegate {
			int totalPrice = m_cardMainSelection.GetGrowthUPPrice( m_cardSubSelections );
			RequestCardGrowthUp( MB_SHOP_TYPE_PRICE.SNS_INVITE, totalPrice, listFriend );
		} );
	}

	/// <summary>
	/// Recomputes the price after the sync and sends a gold request.
	/// </summary>
	private void OnSyncUsingCardIfNeeded()
	{
		int total = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);
		RequestCardGrowthUp(MB_SHOP_TYPE_PRICE.GOLD, total);
	}

	/// <summary>
	/// Sends the level-up request and, on success, refreshes the inventory, raises onLevelUpList
	/// and plays the effect for the bonus tier in the reply.
	/// </summary>
	private void RequestCardGrowthUp( MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null )
	{
		// Runs after the effect; at max level it shows a notice, and closing that notice closes
		// the parent popup when the main slot is locked.
		Action onFinishedLevelUpAni = () =>
		{
			if ( m_cardMainSelection != null && m_cardMainSelection.IsLevelMax() )
			{
				// isLockMainSlot 값에 따라 팝업 클로우즈할때 창을 닫음.
				MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_levelup_title, MBText.popup_building_levelup_max_level_desc, true);
				popup.onClose = delegate
				{
					if (isLockMainSlot)
					{
						if (parentPopup != null)
						{
							parentPopup.CloseStart();	
						}
					}
				};
			}
		};

		// Experience before the request, kept so the effect animates from the old value to the new
		// one.
		int exExp = m_cardMainSelection.m_nExp;
		NetResponse cardResult = new NetResponse();
		cardResult.onDone = delegate(NetResponse result) 
		{
			if (cardResult.isSuccess()) {
				RefreshStorageCardScrollElement(false);
				if (onLevelUpList != null)
					onLevelUpList(m_cardMainSelection, m_cardSubSelections);

				// Bonus "1", "1.5" and "2" map to tiers 0, 1 and 2; any other value starts no
				// effect, so onFinishedLevelUpAni does not run, though the sound still plays.
				switch((string)cardResult.retdata["bonus"]) 
				{
				case "1":
					StartCoroutine(CardLevelUPEffect(0, exExp, onFinishedLevelUpAni));
					break;
				case "1.5":
					StartCoroutine(CardLevelUPEffect(1, exExp, onFinishedLevelUpAni));
					break;
				case "2":
					StartCoroutine(CardLevelUPEffect(2, exExp, onFinishedLevelUpAni));
					break;
				}
				MBSoundManager.Instance().PlayOneShot("levelup_plus", 1);
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_levelup_fail_title, MBText.carddeck_levelup_fail_text);
			}
		};
		
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardLevelUp(m_cardMainSelection, m_cardSubSelections, priceType, price, listFriend, cardResult));
	}

	/// <summary>
	/// Blocks touch, plays the material and bonus effects, animates experience from exExp to the
	/// card's current m_nExp, then clears the materials and reselects the main card before calling
	/// onDone.
	/// </summary>
	public IEnumerator CardLevelUPEffect(int BounsLv, int exExp, Action onDone = null)
	{
		// effect
		MBGlobal.Instance().m_MainFrame.EnableTouch( false );
		m_objCardGrowthUpSubEffect.SetActive(false);
		GameObject effect = Instantiate(m_originLVUPEffect);
		effect.transform.parent = m_LVUPTransParent;
		effect.transform.localPosition = m_originLVUPEffect.transform.localPosition;
		effect.transform.localScale = m_originLVUPEffect.transform.localScale;
		MBUtil.SetLayerIncludeChild(m_originLVUPEffect, 20);

		float fDelayCompleteEffect = 2f;
		MBUIBinder effectBinder = effect.GetComponent<MBUIBinder>();
		// One binder element per material slot; each unused one shortens the wait by 0.2 s, e.g.
		// six elements and two materials give 2 - 4 × 0.2 = 1.2 s.
		for (int i = 0; i < effectBinder.m_UIElements.Length; ++i)
		{
			if(i < m_cardSubSelections.Count)
			{
				effectBinder.GetUI(i).SetActive(true);
			}
			else
			{
				fDelayCompleteEffect -= 0.2f;
				effectBinder.GetUI(i).SetActive(false);
			}
		}
		yield return new WaitForSeconds(0.5f);
		// Material frames are hidden half a second in, while the effect plays.
		for(int i = 0; i < m_listCardGrowthUpSub.Count; ++i)
			m_listCardGrowthUpSub[i].gameObject.SetActive(false);
		yield return new WaitForSeconds(fDelayCompleteEffect);

		// Complete Effect
		if ( BounsLv < m_originLVUPBonus.Length ) {
			GameObject originalBonusEffect = m_originLVUPBonus[BounsLv];
			GameObject BonusEffect = Instantiate( originalBonusEffect );
			BonusEffect.transform.parent = m_LVUPTransParent;
			BonusEffect.transform.localPosition = originalBonusEffect.transform.localPosition;
			BonusEffect.transform.localScale = originalBonusEffect.transform.localScale;
			MBUtil.SetLayerIncludeChild( BonusEffect, 20 );
		}

		if ( BounsLv > 0 ) {
			yield return new WaitForSeconds( m_LVUPEffectDelay );
		}

		MBUIBinder binder = null;
		if ( cardFrame != null && cardFrame.obj_bdCardFrame != null )  {
			binder = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
		}

		// Level before the gain; the level-up callback below steps it by one each time and shows
		// it one-based.
		int curLevel = m_cardMainSelection.GetCard().GetExpData().GetLevel( exExp );

		yield return StartCoroutine(MBUtil.PlayBuildingLevelUp( m_cardMainSelection, binder, exExp, m_cardMainSelection.m_nExp, 0.6f,
			delegate{ 
				if ( labelLevelInfo != null ) {
					curLevel = curLevel + 1;

					labelLevelInfo.text = string.Format(MBText.building_level_info_before, curLevel + 1, m_cardMainSelection.GetCard().m_nLvMax.ToString());
				}
			}, null, 
			delegate{
				// Runs when the animation ends: clears the materials, redraws with the same main
				// card and restores touch.
				RefreshStorageCardScrollElement(false);
				m_cardSubSelections.Clear();
				SelectSubSelection();
				SelectMainSelection(m_cardMainSelection);

				MBGlobal.Instance().m_MainFrame.EnableTouch( true );
			} ) );

		// onDone runs only after the nested animation coroutine finishes.
		if ( onDone != null ) {
			onDone();
		}

		yield break;
	}
	

	/// <summary>
	/// Rebuilds the inventory list.
	/// </summary>
	private void RefreshStorageCardScrollElement(bool isNoSort = false)
	{
		inventory.ResetInventory();
	}

	/// <summary>
	/// Picks the selector state from the inventory's material list: 1 when it has any, 0 when
	/// empty.
	/// </summary>
	public void UpdateAutoPick() {
		if ( infoSelector != null ) {
			if ( inventory.m_cardSubSelections.Count > 0 ) {
				infoSelector.SetActiveUI( 1 );
			} else {
				infoSelector.SetActiveUI( 0 );
			}
		}
	}
	
	public void OnClickAutoPick() {
		BuildingMaterialAutoPick();
	}

	public void UpdateAutoSlotForLevelUp() {
		if ( objButtonAutoSlot != null ) {
			// Shows the auto-slot button only when the inventory's main card is set, not at max
			// level, and its material list is below the cap.
			if ( inventory.m_cardMainSelection != null &&
				!inventory.m_cardMainSelection.IsLevelMax() && inventory.m_cardSubSelections.Count >= 0 && inventory.m_cardSubSelections.Count < SUB_CARD_GROWTHUP_NUMBER_MAX ) {
				objButtonAutoSlot.SetActive( true );
			} else {
				objButtonAutoSlot.SetActive( false );
			}
		}
	}

	public void OnClickAutoSlotForLevelUp() {
		BuildingMaterialAutoPick();
	}

	/// <summary>
	/// With no usable materials it offers a store popup whose first button opens the building pack
	/// shop; otherwise it appends an auto-picked list bounded by the cap and redraws.
	/// </summary>
	public void BuildingMaterialAutoPick() {
		int count = MBUtilBuilding.GetBuildingLevelUpSubCount(m_cardMainSelection);
		if (count <= 0) {
			Action onStore = delegate() {
				Scene400Store1.GoBuildingPackShop( true, false, false );
			};
			
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_building_material_lack_titie, MBText.popup_building_material_lack_text);
			popup.m_onBtn0 = onStore;
			MBSoundManager.Instance().PlayOneShot("lack_source", 1);
		} else {
			List<MBInfoCard> listPick = MBUtilBuilding.GetAutoPickList( m_cardMainSelection, m_cardSubSelections, SUB_CARD_GROWTHUP_NUMBER_MAX, false );
			if ( listPick != null ) {
				m_cardSubSelections.AddRange( listPick );
				SelectSubSelection();
				MBSoundManager.Instance().PlayOneShot("autocount", 1);
			}
		}
	}

	/// <summary>
	/// True if any card has a skill number above 0; an empty list gives false.
	/// </summary>
	public static bool HasBuildingSkill( List<MBInfoCard> list ) {
		foreach ( MBInfoCard card in list ) {
			if ( card.GetSkillNumber() > 0 ) {
				return true;
			}
		}

		return false;
	}
	#endregion
}
