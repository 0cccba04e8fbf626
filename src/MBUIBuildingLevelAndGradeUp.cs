/*
 * Runs a card growth screen: the player picks one main card and up to six material cards from an
 * inventory, previews the level and grade that would result, and pays gold or sends friend invites
 * to request the upgrade from the server. Clicks on inventory cards or slot frames change the
 * shared fields m_cardMainSelection and m_cardSubSelections. SelectMainSelection and
 * SelectSubSelection then redraw the slots, gauges, price, button visibility and inventory from
 * those fields. A purchase passes ConditionCheckGrowthUp, then a deck sync, then
 * RequestLevelAndGradeUp. That coroutine plays the effect coroutines, clears the materials,
 * selects the returned card and raises onLevelAndGradeUp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBUIBuildingLevelAndGradeUp : MonoBehaviour
{
	/// <summary>
	/// Caps the number of material cards. It is checked when a card is clicked, passed to the
	/// auto-pick and slot checks, and shown as the denominator of the count label.
	/// </summary>
	public const int SUB_CARD_GROWTHUP_NUMBER_MAX = 6;
	public delegate void OnLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards);
	/// <summary>
	/// Raised only at the end of a successful request, after the materials have been cleared, so
	/// subscribers always receive an empty sub list. The event is static, so handlers see the
	/// upgrades of every instance.
	/// </summary>
	public static event OnLevelAndGradeUp onLevelAndGradeUp;
	public MBPopupLayer parentPopup;
	public MBUIBuildingCardInventory inventory;
	public GameObject objLevelInfo;
	public UILabel labelLevelInfo;
	public UILabel textSubNumber;
	public UILabel textMaxLv;
	public UILabel textUpBeforeGrade;
	public UILabel textUpBeforeLv;
	public UISlider gaugeBefore;
	public MBProgressBar progressBefore;
	public UILabel textBeforeGuage;
	public UILabel textAfterGrade;
	public UILabel textAfterLv;
	public UISlider guageAfter;
	public MBProgressBar progressAfter;
	public UILabel textAfterGage;
	public MBCardFrame cardFrame;
	public MBCardFrame m_objCardGrowthUpMain;
	public List<MBCardFrame> m_listCardGrowthUpSub;
	public GameObject m_objCardGrowthUpMainEffect;
	public GameObject m_objCardGrowthUpSubEffect;
	public GameObject m_objForeground;
	public MBBuyButton btnGrowthUp;
	public MBInvitePurcaseButton m_btnGrowthUpInvite;
	public AnimationCurve curveGuageLevelUp;
	public GameObject objSubBuildingArrow;
	public MBUIBinder binderDayEventLevelupSale ;
	public MBUIBinder binderDayEventLevelupChance ;
	
	/// <summary>
	/// While true, clicking the main frame does not clear it and a fully maxed main card cannot be
	/// swapped for another. It also makes the max-level popup close parentPopup when that popup is
	/// dismissed.
	/// </summary>
	[HideInInspector]
	public bool isLockMainSlot = true;

	public MBInfoCard m_cardMainSelection;
	public List<MBInfoCard> m_cardSubSelections = new List<MBInfoCard>();
	public GameObject m_originLVUPEffect;
	public GameObject m_originLVUPComplete;

	public GameObject[] m_originLVUPBonus;
	public Transform m_LVUPTransParent;

	public float m_LVUPEffectDelay = 1.0f;
	public float m_fExpUpSpeed = 1.5f;

	public MBUISelector infoSelector;

	public GameObject objButtonAutoSlot;
	
	/// <summary>
	/// Wires the invite button so that it runs the same pre-checks as the gold button before it
	/// calls OnClickedGrowthUpByInvite. The foreground stays hidden until the upgrade effect shows
	/// it.
	/// </summary>
	void Start()
	{
		m_btnGrowthUpInvite.m_onConditionCheck = ConditionCheckGrowthUp;
		m_btnGrowthUpInvite.m_onInvited = OnClickedGrowthUpByInvite;
		m_btnGrowthUpInvite.SetTitle(MBText.carddeck_tab_growthup_btn);

		if (m_objForeground != null)
		{
			m_objForeground.SetActive(false);
		}
	}

	/// <summary>
	/// Resets the screen each time it is enabled. The materials are cleared before
	/// SelectMainSelection(null), so the redraw it triggers already sees an empty list and shows
	/// the blank state.
	/// </summary>
	void OnEnable()
	{
		inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.LevelAndGradeUp;
		inventory.ResetInventory();
		inventory.inventoryGrid.SetScroll (0, false, false, 5.0f, null);
		m_cardSubSelections.Clear();
		SelectMainSelection(null);
		SelectSubSelection();

		if (objSubBuildingArrow != null)
		{
			objSubBuildingArrow.SetActive(false);
		}
		
		if (inventory != null && inventory.gameObject.activeSelf == false)
		{
			inventory.gameObject.SetActive(true);
		}
	}

	void OnDisable()
	{
		if (objSubBuildingArrow != null)
		{
			objSubBuildingArrow.SetActive(false);
		}
	}

	public void StartExpAni(MBInfoCard srcInfo, int expFrom, int expTo, System.Action onLvup = null, System.Action onEnd = null)
	{
		StartCoroutine(ExpAni(srcInfo, expFrom, expTo, onLvup, onEnd));
	}

	/// <summary>
	/// Animates experience from expFrom to expTo, one step per frame. onLvup is called whenever the
	/// level has changed since the last check, and onEnd runs after the loop, even when expFrom is
	/// already above expTo and the loop body never runs.
	/// </summary>
	private IEnumerator ExpAni(MBInfoCard srcInfo, int expFrom, int expTo, System.Action onLvup, System.Action onEnd = null)
	{
		int lvFrom = srcInfo.GetCard().GetExpData().GetLevel(expFrom);

		yield return null;

		float curExp = expFrom;
		int exLv = lvFrom;

		MBUIBinder cardUi = null;
		if (cardFrame != null && cardFrame.obj_bdCardFrame != null)
		{
			cardUi = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
		}

		if (cardUi != null)
		{
			cardUi.GetUI<UIProgressBar>(17).gameObject.SetActive(true);
		}

		// The loop normally ends through the break below once curExp reaches expTo. The clamp
		// further down makes the last frame land exactly on expTo.
		while (curExp <= expTo)
		{
			int curLv = srcInfo.GetCard().GetExpData().GetLevel((int)curExp);
			float displayExp = curExp - srcInfo.GetCard().GetExpData().GetExp(curLv);
			int displayExpMax = srcInfo.GetCard().GetExpData().GetExpToNext(curLv);
			float displayExpTo = expTo - srcInfo.GetCard().GetExpData().GetExp(curLv);

			float guageBeforeValue = 0f;
			if (displayExpMax > 0)
			{
				guageBeforeValue = displayExp / displayExpMax;
			}
			if (gaugeBefore != null)
			{
				gaugeBefore.value = guageBeforeValue;
			}
			if (progressAfter != null)
			{
				progressAfter.value = guageBeforeValue;
			}
			textBeforeGuage.text = ((int)(guageBeforeValue * 100f)).ToString() + "%";

			// Gives a small extra speed only to levels that need fewer than 4 experience. For
			// displayExpMax 2: lowLVAcc is 1 - 0.5 = 0.5. For 100: the result is -24, clamped to
			// 0.
			float lowLVAcc = 1f - displayExpMax * 0.25f;
			if (lowLVAcc < 0f)
			{
				lowLVAcc = 0f;
			}

			// exLv starts at the starting level, so onLvup fires only on a real change. If one
			// frame crosses several levels, it still fires only once.
			if (exLv != curLv)
			{
				exLv = curLv;
				// Levels are zero-based internally, so 1 is added for display.
				textUpBeforeLv.text = "LV." + (curLv + 1).ToString();

				if (onLvup != null)
				{
					onLvup();
				}
			}

			if (curExp >= expTo)
			{
				break;
			}

			// The gain per second is about one level's worth times m_fExpUpSpeed. With
			// displayExpMax 100 and speed 1.5, 150 experience is added per second, so each level
			// fills in about 0.67 s whatever its size.
			curExp += Time.deltaTime * (displayExpMax + lowLVAcc) * m_fExpUpSpeed;

			if (curExp > expTo)
			{
				curExp = expTo;
			}

			if (cardUi != null)
			{
				// Binder element 10 gets the progress inside the current level and element 17 gets
				// the target inside that same level. The target value goes above 1 while expTo
				// still lies in a later level.
				cardUi.GetUI<UIProgressBar>(10).value = displayExp / displayExpMax;
				cardUi.GetUI<UIProgressBar>(17).value = displayExpTo / displayExpMax;
				cardUi.GetUI<UILabel>(4).text = (curLv + 1).ToString();
			}

			yield return null;
		}

		if (cardUi != null)
		{
			cardUi.GetUI<UIProgressBar>(17).gameObject.SetActive(false);
		}

		if (onEnd != null)
		{
			onEnd();
		}
	}

	/// <summary>
	/// Fills the before and after panels. A null main card blanks everything. Without materials the
	/// after panel mirrors the before panel; with materials it shows the server-side rule's preview
	/// from MBInfoCard.GetLevelAndGradeUp.
	/// </summary>
	public void UpdateInfo(MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		textSubNumber.text = subCards.Count.ToString() + "/" + SUB_CARD_GROWTHUP_NUMBER_MAX.ToString();

		if (objLevelInfo != null)
		{
			objLevelInfo.SetActive(mainCard != null);
		}

		if (mainCard == null)
		{
			if (labelLevelInfo != null)
			{
				labelLevelInfo.text = null;
			}

			textMaxLv.text = null;
			textBeforeGuage.text = "0%";
			textUpBeforeLv.text = null;

			if (gaugeBefore != null)
			{
				gaugeBefore.value = 0f;
			}

			if (progressBefore != null)
			{
				progressBefore.value = 0f;
			}

			textAfterGage.text = "0%";
			textAfterLv.text = null;

			if (guageAfter != null)
			{
				guageAfter.value = 0f;
			}

			if (progressAfter != null)
			{
				progressAfter.value = 0f;
			}
		}
		else
		{
			// Example: 200 experience needed for the next level and 50 earned in this level gives
			// fRate 0.25, shown as "25%". A zero requirement is treated as full (100%) to avoid
			// dividing by zero, and other results are clamped to 0..1.
			float fExpToNextLv = mainCard.GetExpToNextLv();
			float fExpCurrLv = (float)mainCard.m_nExp - mainCard.GetExpCurentLv();

			float fRate;
			if (fExpToNextLv == 0)
			{
				fRate = 1f;
			}
			else
			{
				fRate = Mathf.Max ( 0f, Mathf.Min ( 1f, fExpCurrLv / fExpToNextLv));
			}
			
			textMaxLv.text = mainCard.GetCard().m_nLvMax.ToString();
			textBeforeGuage.text = ((int)(fRate * 100f)).ToString() + "%";
			if (textUpBeforeGrade != null)
			{
				textUpBeforeGrade.text = string.Format(MBText.building_grade_format, mainCard.GradeString);
			}
			textUpBeforeLv.text = "LV." + (mainCard.m_nLevel + 1).ToString();

			if (gaugeBefore != null)
			{
				// At max level the bars are emptied even though the percentage text still shows
				// fRate.
				if (mainCard.IsLevelMax(mainCard.m_nLevel) == true)
				{
					gaugeBefore.value = 0f;
				}
				else
				{
					gaugeBefore.value = fRate;
				}
			}

			if (progressBefore != null)
			{
				if (mainCard.IsLevelMax(mainCard.m_nLevel) == true)
				{
					progressBefore.value = 0f;
				}
				else
				{
				progressBefore.value = fRate;
				}
			}

			if (subCards.Count > 0)
			{
				MBInfoCard.LevelAndGradeUpResult result = MBInfoCard.GetLevelAndGradeUp(mainCard, subCards);
				textAfterGage.text = ((int)(result.ExpScale * 100f)).ToString() + "%";
                textAfterLv.text = "LV." + MBUtilBuilding.LevelToString(result.level);
				if (textAfterGrade != null)
				{
					textAfterGrade.text = string.Format(MBText.building_grade_format, MBUtilBuilding.GradeToString(result.grade));
				}

				if (guageAfter != null)
				{
					guageAfter.value = result.ExpScale;

					// The preview bar is emptied when the predicted level is the card's maximum.
					if (mainCard.IsLevelMax(result.level) == true)
					{
						guageAfter.value = 0f;
					}
				}

				if (progressAfter != null)
				{
					progressAfter.value = result.ExpScale;

					if (mainCard.IsLevelMax(result.level) == true)
					{
						progressAfter.value = 0f;
					}
				}
			}
			else
			{
				textAfterGage.text = ((int)(fRate * 100f)).ToString() + "%";
				textAfterLv.text = "LV." + (mainCard.m_nLevel + 1).ToString();
				if (textAfterGrade != null)
				{
					textAfterGrade.text = mainCard.GradeString;
				}

				if (guageAfter != null)
				{
					guageAfter.value = fRate;

					if (mainCard.IsLevelMax() == true)
					{
						guageAfter.value = 0f;
					}
				}

				if (progressAfter != null)
				{
					progressAfter.value = fRate;
					
					if (mainCard.IsLevelMax() == true)
					{
						progressAfter.value = 0f;
					}
				}
			}

			if (labelLevelInfo != null)
			{
				labelLevelInfo.text = string.Format(MBText.building_level_info_before, mainCard.m_nLevel + 1, mainCard.GetCard().m_nLvMax.ToString());
			}
		}
	}

	/// <summary>
	/// Handles a click on an inventory card. A card already picked as material is removed. With no
	/// main card, the clicked card becomes main unless it is at both max grade and max level.
	/// Clicking the main card clears it. An unlocked, fully maxed main card is replaced by any card
	/// that can still grow. Otherwise the card is added as material, if the count cap,
	/// CanPickLevelAndGradeSlot and the max-level rule all allow it.
	/// </summary>
	public void OnClickedCardStorage(GameObject obj)
	{
		
		MBCardFrame clickedFrame = obj.GetComponent<MBCardFrame>();
		if ( clickedFrame == null )
			return;
		
		MBUserInfo userInfo = MBUserInfo.Instance;
		long invenId = clickedFrame.id;
		
		MBInfoCard info = userInfo.GetCardInfoByInvenId( invenId );

		if(m_cardSubSelections.Contains(info))
		{
			m_cardSubSelections.Remove(info);
			SelectSubSelection();
		}
		else
		{
			if (m_cardMainSelection == null)
			{
				if(info.IsMaxGrade() && info.IsLevelMax())
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text, withClose: true);
					return;
				}
				else
					SelectMainSelection(info);
			}
			else
			{
				if (info == m_cardMainSelection)
				{
					SelectMainSelection(null);
				}
				else
				{
					if (isLockMainSlot == false && m_cardMainSelection.IsMaxGrade() && m_cardMainSelection.IsLevelMax() && info.CanLevelAndGradeUp())
					{
						SelectMainSelection(info);
					}
					else
					{
						if (m_cardSubSelections.Count >= SUB_CARD_GROWTHUP_NUMBER_MAX)
						{
							MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_max_number_exceed_title,
																		   string.Format(MBText.carddeck_max_number_exceed_text, SUB_CARD_GROWTHUP_NUMBER_MAX),
																		   withClose: true);
						}
						else
						{
							if(!m_cardSubSelections.Contains(info))
								if(MBUtilBuilding.CanPickLevelAndGradeSlot(m_cardMainSelection, m_cardSubSelections, SUB_CARD_GROWTHUP_NUMBER_MAX) == false)
								{ 
									MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_levelup_enough_material_title,
																				   string.Format(MBText.popup_building_levelup_enough_material_desc, SUB_CARD_GROWTHUP_NUMBER_MAX),
																				   withClose: true);
									return;
								}
							
							// A max-grade material is refused while the main card is already at
							// max level, and a popup explains why.
							if (info.IsMaxGrade() && m_cardMainSelection.IsLevelMax())
							{
								MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text, withClose: true);
							}
							else
							{
								if (m_cardSubSelections.Count < SUB_CARD_GROWTHUP_NUMBER_MAX)
								{
									m_cardSubSelections.Add(info);
									SelectSubSelection();
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Sets or clears the main card and redraws everything from the current selections. It does not
	/// touch m_cardSubSelections, so callers that change the main card must clear or keep the
	/// materials themselves. Unlike SelectSubSelection, it also resets the inventory after
	/// refreshing its elements.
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
            m_objCardGrowthUpMain.SetCard(m_cardMainSelection, false, false, null );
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
	/// Shows material i in slot frame i and hides the frames that have no material. A card gets the
	/// exp-up icon only when its nation code matches a main card whose nation code is not NULL.
	/// </summary>
	public void SelectSubSelection()
	{
		for (int i = 0; i < m_listCardGrowthUpSub.Count; i++)
		{
			if (i < m_cardSubSelections.Count)
			{
				m_listCardGrowthUpSub[i].SetCard(m_cardSubSelections[i], false, false, null);
				m_listCardGrowthUpSub[i].gameObject.SetActive(true);

				
				if ( m_cardMainSelection != null ) {
					
					// if main card is none, all sub card is not exp up
					if ( m_cardMainSelection.nationCode != MB_NATION.NULL && m_cardMainSelection.nationCode == m_cardSubSelections[i].nationCode)
						m_listCardGrowthUpSub[i].VisibleExpUpIcon(true);
					else
						m_listCardGrowthUpSub[i].VisibleExpUpIcon(false);
				}
				else {
					
					m_listCardGrowthUpSub[i].VisibleExpUpIcon(false);
				}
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

		if (objSubBuildingArrow != null)
		{
			objSubBuildingArrow.SetActive(m_cardSubSelections.Count > 0);
		}
	}

	/// <summary>
	/// Moves the "next slot" highlight onto the first empty frame. For example, with 2 materials it
	/// sits on frame index 2. It is hidden when the slots are full or there is no main card.
	/// </summary>
	void UpdateSelectionEffect()
	{
		int index = m_cardSubSelections.Count;
		if (index >= SUB_CARD_GROWTHUP_NUMBER_MAX || 
			index >= m_listCardGrowthUpSub.Count)
		{
			m_objCardGrowthUpSubEffect.SetActive(false);
		}
		else
		{
			if (m_cardMainSelection == null)
			{
				m_objCardGrowthUpSubEffect.SetActive(false);
			}
			else
			{
				m_objCardGrowthUpSubEffect.SetActive(true);
				m_objCardGrowthUpSubEffect.transform.position = m_listCardGrowthUpSub[index].transform.position;
			}
		}
	}

	/// <summary>
	/// The price is 0 while no main card is chosen. The invite button receives the same number as
	/// the gold price.
	/// </summary>
	void UpdatePriceButtonText()
	{
		int price = 0;

		if (m_cardMainSelection != null)
		{
			price = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);
		}

		MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVEL_MONEY, binderDayEventLevelupSale);
		MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVELUP_PERCENT, binderDayEventLevelupChance);
		
		btnGrowthUp.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
		btnGrowthUp.SetPrice(price);
		
		m_btnGrowthUpInvite.SetInviteNumber(price);
	}

	/// <summary>
	/// Both purchase buttons are hidden when there is no main card, when the main card is at max
	/// grade and max level, or when any material has m_bUsing set.
	/// </summary>
	void UpdateButtonColor(bool blnDirect = false)
	{
		bool blnActive = true;
		if (m_cardMainSelection == null)
		{
			blnActive = false;
		}
		else if (m_cardMainSelection.IsMaxGrade() && m_cardMainSelection.IsLevelMax())
		{
			blnActive = false;
		}
		else
		{
			for (int i = 0; i < m_cardSubSelections.Count; ++i)
			{
				if(m_cardSubSelections[i].m_bUsing == true)
				{
					blnActive = false;
					break;
				}
			}
		}
		
		btnGrowthUp.gameObject.SetActive(blnActive);
		m_btnGrowthUpInvite.gameObject.SetActive(blnActive);
	}

	/// <summary>
	/// Uses the same rules as UpdateButtonColor, and also requires at least one material. Only the
	/// first failing rule shows its popup before false is returned. Both the gold path and the
	/// invite button call it.
	/// </summary>
	bool ConditionCheckGrowthUp()
	{
		if (m_cardMainSelection == null)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text, withClose: true);
			return false;
		}

		if (m_cardSubSelections.Count <= 0)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_sub_card_title, MBText.carddeck_select_sub_card_text, withClose: true);
			return false;
		}

		if (m_cardMainSelection.IsMaxGrade() && m_cardMainSelection.IsLevelMax())
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_growthup_mainlv_max_title, MBText.carddeck_growthup_mainlv_max_text, withClose: true);
			return false;
		}

		for (int i = 0; i < m_cardSubSelections.Count; ++i )
		{
			if(m_cardSubSelections[i].m_bUsing == true)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title, MBText.carddeck_using_card_target_text, withClose: true);
				return false;
			}
		}
		
		return true;
	}

	/// <summary>
	/// Gold path: this check, then MBUtil.CheckForBuy, then OnCheckForBuy (deck sync), then
	/// OnSyncUsingCardIfNeeded, then RequestLevelAndGradeUp.
	/// </summary>
	public void OnClickedGrowthUpGold()
	{
		if (!ConditionCheckGrowthUp())
		{
			return;
		}

		if (m_cardMainSelection == null)
		{
			return;
		}
		
		MB_SHOP_TYPE_PRICE priceType = MB_SHOP_TYPE_PRICE.GOLD;
		int price = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);

		MBUtil.CheckForBuy(priceType, price, OnCheckForBuy);
	}

	public void OnClickedLevelUpCardMain()
	{
		if (!isLockMainSlot)
		{
			SelectMainSelection(null);
		}
	}

	public void OnClickedLevelUpCardSub(GameObject objClicked)
	{
		MBInfoCard info = objClicked.GetComponent<MBCardFrame>().currentCard;
		if (info != null && m_cardSubSelections.Contains(info))
		{
			m_cardSubSelections.Remove(info);
			SelectSubSelection();
		}
	}
	
	void OnCheckForBuy()
	{
		MBUtilBuilding.SyncBuildingDeck(this, OnSyncUsingCardIfNeeded);
	}

	/// <summary>
	/// The invite path skips CheckForBuy. It recomputes the price after the deck sync and sends it
	/// with the SNS_INVITE price type and the chosen friends.
	/// </summary>
	void OnClickedGrowthUpByInvite(List<MBFriendInfo> listFriend)
	{
		MBUtilBuilding.SyncBuildingDeck(this, () =>{
			int price = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);
			StartCoroutine(RequestLevelAndGradeUp(MB_SHOP_TYPE_PRICE.SNS_INVITE, price, listFriend));
		});
	}
	
	/// <summary>
	/// The price is recomputed here rather than reused from the click, so it reflects the
	/// selections as they are after the sync.
	/// </summary>
	void OnSyncUsingCardIfNeeded()
	{
		int price = m_cardMainSelection.GetGrowthUPPrice(m_cardSubSelections);
		
		StartCoroutine(RequestLevelAndGradeUp(MB_SHOP_TYPE_PRICE.GOLD, price));
	}

	void ChangeMainBuildingInfo()
	{
	}

	/// <summary>
	/// Maps the server's bonus multiplier to an effect index: 1.0 gives 0, 1.5 gives 1 and 2.0
	/// gives 2. The comparison is exact, so any other value skips the whole card effect, but the
	/// sound still plays.
	/// </summary>
	IEnumerator PlayBuildingLevelAndGradeUp(MB_CARD_GRADE startGrade, int startExp, MBInfoCard resultBuldingInfo, float levelBonus)
	{
		if (levelBonus == 1.0f)
		{
			yield return StartCoroutine(CardLevelUPEffect(startGrade, startExp, resultBuldingInfo, 0));
		}
		else if (levelBonus == 1.5f)
		{
			yield return StartCoroutine(CardLevelUPEffect(startGrade, startExp, resultBuldingInfo, 1));
		}
		else if (levelBonus == 2.0f)
		{
			yield return StartCoroutine(CardLevelUPEffect(startGrade, startExp, resultBuldingInfo, 2));
		}

		MBSoundManager.Instance().PlayOneShot("levelup_plus", 1.0f);
		
		yield return new WaitForSeconds(0f);
	}

	IEnumerator PlayBuildingLevelUp()
	{
		yield return new WaitForSeconds(0f);
	}

	IEnumerator PlayBuildingGradeUp()
	{
		yield return new WaitForSeconds(0f);
	}

	private static System.Action cdo;
		/// <summary>
		/// Sends the upgrade request and plays its result. The starting grade and experience are
		/// captured first, because the effect animates from those values to the response. On
		/// failure a popup is shown and the selections are left as they were.
		/// </summary>
		IEnumerator RequestLevelAndGradeUp ( MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null)
	{
		long prevInvenId = m_cardMainSelection.m_i64InvenId;
		
		MB_CARD_GRADE startGrade = m_cardMainSelection.grade;
		int startExp = m_cardMainSelection.m_nExp;

		MBNetworkHTTP.CardLevelAndGradeResponse response = new MBNetworkHTTP.CardLevelAndGradeResponse();

		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardLevelAndGradeUp(m_cardMainSelection, m_cardSubSelections, priceType, price, listFriend, response));
		if (response.isSuccess() == false)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_levelup_fail_title, MBText.carddeck_levelup_fail_text, withClose: true);
			yield break;
		}

		// A different inventory id in the result means the main card was replaced, so the building
		// deck is saved again before the effect plays.
		if (prevInvenId != response.resultBuldingInfo.m_i64InvenId )
		{
			yield return StartCoroutine(MBUtilBuilding.PlaySaveBuildingDeck( this));
		}

		inventory.ResetInventory();
		
		if (objButtonAutoSlot != null)
		{
			objButtonAutoSlot.SetActive(false);
		}
		if (objSubBuildingArrow != null)
		{
			objSubBuildingArrow.SetActive(false);
		}
		// 그레이드업 레벨업 효과
		if (m_objForeground != null)
		{
			m_objForeground.SetActive(true);
		}
		
		yield return StartCoroutine(PlayBuildingLevelAndGradeUp(startGrade, startExp, response.resultBuldingInfo, response.levelBonus));

		if (objSubBuildingArrow != null)
		{
			objSubBuildingArrow.SetActive(true);
		}
		if (m_objForeground != null)
		{
			m_objForeground.SetActive(false);
		}
		
		// Materials are cleared and redrawn against the old main card first; the returned card
		// then becomes main and triggers a full redraw.
		m_cardSubSelections.Clear();
		SelectSubSelection();
		SelectMainSelection(response.resultBuldingInfo);

		if (onLevelAndGradeUp != null)
		{
			onLevelAndGradeUp(m_cardMainSelection, m_cardSubSelections);
		}

		if (m_cardMainSelection != null)
		{
			// When the new card is fully maxed, closing this popup also closes the parent popup,
			// but only while the main slot is locked.
			if (m_cardMainSelection.IsMaxGrade() && m_cardMainSelection.IsLevelMax())
			{
				MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_levelup_title, MBText.popup_building_levelup_max_level_desc, withClose: true);
				popup.onClose = () => 
				{
					if (isLockMainSlot == true && parentPopup != null)
					{
						parentPopup.CloseStart();
					}
				};
			}
		}
	}

	/// <summary>
	/// Plays the upgrade sequence with touch disabled until the end. The effect elements matching
	/// the material count are enabled and each unused one cuts 0.2 s from the completion delay.
	/// Example: 6 elements and 2 materials give 2.0 - 4 × 0.2 = 1.2 s.
	/// </summary>
	public IEnumerator CardLevelUPEffect(MB_CARD_GRADE startGrade, int startExp, MBInfoCard resultBuldingInfo, int levelBonusIndex, System.Action onDone = null)
	{
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		m_objCardGrowthUpSubEffect.SetActive(false);

		GameObject LVUPEffect = Instantiate(m_originLVUPEffect);
		LVUPEffect.transform.parent = m_LVUPTransParent;
		LVUPEffect.transform.localPosition = m_originLVUPEffect.transform.localPosition;
		LVUPEffect.transform.localScale = m_originLVUPEffect.transform.localScale;
		MBUtil.SetLayerIncludeChild(m_originLVUPEffect, 20);

		float fDelayCompleteEffect = 2.0f;
		
        MBUIBinder effectBinder = LVUPEffect.GetComponent<MBUIBinder>();
        for (int i = 0; i < effectBinder.m_UIElements.Length; i++)
        {
            if(i < m_cardSubSelections.Count)
				effectBinder.GetUI(i).SetActive(true);
            else 
            {
	            fDelayCompleteEffect -= 0.2f;
				effectBinder.GetUI(i).SetActive(false);
            }
        }
		
		// 리소스 로딩 + 카드들 모음
		yield return new WaitForSeconds(0.5f);

		for (int i = 0; i < m_listCardGrowthUpSub.Count; i++)
		{
			m_listCardGrowthUpSub[i].gameObject.SetActive(false);
		}
		
		// 일정시간 뒤 연출 완료
		yield return new WaitForSeconds(fDelayCompleteEffect);

		// 레벨업 보너스 이펙트
		if (levelBonusIndex < m_originLVUPBonus.Length)
		{
			GameObject levelBonus = m_originLVUPBonus[levelBonusIndex];
			GameObject LVUPCompleteEffect = Instantiate(levelBonus);
			LVUPCompleteEffect.transform.parent = m_LVUPTransParent;
			LVUPCompleteEffect.transform.localPosition = levelBonus.transform.localPosition;
			LVUPCompleteEffect.transform.localScale = levelBonus.transform.localScale;
			MBUtil.SetLayerIncludeChild(LVUPCompleteEffect, 20);
		}
		
		// LVUP완료 애니메이션 딥레이
		if (levelBonusIndex > 0)
			yield return new WaitForSeconds(m_LVUPEffectDelay);

		MBUIBinder binder = null;
		if (cardFrame != null && cardFrame.obj_bdCardFrame != null)
		{
			binder = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
		}
		
		// The label counter starts at the level of startExp and each callback adds one. Example:
		// starting at internal level 3 (LV.4), the first level-up shows LV.5.
		int curLevel = m_cardMainSelection.GetCard().GetExpData().GetLevel ( startExp );
		
		System.Action onLevelUp = () =>
		{
			if (labelLevelInfo != null)
			{
				// The counter advances only while the label exists.
				curLevel++;
				
				labelLevelInfo.text = string.Format(MBText.building_level_info_before, curLevel + 1, resultBuldingInfo.GetCard().m_nLvMax.ToString());
			}
		};
		
		yield return StartCoroutine(MBUtil.StartCardBuildingLevelAndGradeUp(this,
																		  binder, 
																		  m_cardMainSelection, 
																		  resultBuldingInfo, 
																		  startGrade, 
																		  resultBuldingInfo.grade, 
																		  startExp, 
																		  resultBuldingInfo.m_nExp, 
																		  0.6f, 
																		  onLevelUp ));

		RefreshStorageCardScrollElement();
		
		// Clearing here lets callers other than RequestLevelAndGradeUp also end with empty
		// material slots.
		m_cardSubSelections.Clear();
		SelectSubSelection();

		MBGlobal.Instance().m_MainFrame.EnableTouch(true);

		if (onDone != null)
		{
			onDone();
		}
	}

	void RefreshStorageCardScrollElement( bool isNoSort = false )
	{
		inventory.ResetInventory();
	}

	/// <summary>
	/// Reads the inventory's own m_cardSubSelections rather than this component's list. Selector UI
	/// 1 is shown when that list has entries and UI 0 when it is empty.
	/// </summary>
	public void UpdateAutoPick ()
	{
		if(infoSelector != null)
		{
			if (inventory.m_cardSubSelections.Count > 0)
			{
				infoSelector.SetActiveUI(1);
			}
			else
			{
				infoSelector.SetActiveUI(0);
			}
		}
	}
	
	public void OnClickAutoPick ()
	{
		BuildingMaterialAutoPick();
	}

	public void UpdateAutoSlotForLevelUp ()
	{
		if ( objButtonAutoSlot != null )
		{
			// The auto-slot button is shown only for an inventory main card below max level with
			// fewer than 6 materials.
			if ( inventory.m_cardMainSelection != null  && inventory.m_cardMainSelection.IsLevelMax () == false  &&  inventory.m_cardSubSelections.Count >= 0 && inventory.m_cardSubSelections.Count < 6 )
			{
				objButtonAutoSlot.SetActive (true);
			}
			else
			{
				objButtonAutoSlot.SetActive (false);
			}
		}
	}
	
	public void OnClickAutoSlotForLevelUp ()
	{
		BuildingMaterialAutoPick();
	}
	
	/// <summary>
	/// Fills the free material slots automatically. When GetBuildingLevelUpSubCount reports none
	/// available, a yes/no popup is shown and its first button opens the building pack shop.
	/// Otherwise the list from GetAutoPickList is appended, and a null list leaves the selection
	/// unchanged.
	/// </summary>
	public void BuildingMaterialAutoPick ()
	{
		int cntNeedSub = MBUtilBuilding.GetBuildingLevelUpSubCount(m_cardMainSelection);
		
		if (cntNeedSub <= 0)
		{
			System.Action OnClick = () =>
			{
				Scene400Store1.GoBuildingPackShop();
			};

			var sb = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo( MBText.popup_building_material_lack_titie, MBText.popup_building_material_lack_text);
			sb.m_onBtn0 = OnClick;
			MBSoundManager.Instance().PlayOneShot ( "lack_source", 1 );
			return;
		}

		List<MBInfoCard> autoList = MBUtilBuilding.GetAutoPickList(m_cardMainSelection, m_cardSubSelections, SUB_CARD_GROWTHUP_NUMBER_MAX, false);

		if (autoList != null)
		{
			m_cardSubSelections.AddRange(autoList);
			SelectSubSelection();
			MBSoundManager.Instance().PlayOneShot ( "autocount", 1 );
		}
	}

	/// <summary>
	/// Returns true as soon as any card has a skill number above zero; an empty list gives false.
	/// </summary>
	public static bool HasBuildingSkill(List<MBInfoCard> list)
	{
		foreach(var item in list)
		{
			if(item.GetSkillNumber() > 0)
				return true;
		}
		return false;
	}
}
