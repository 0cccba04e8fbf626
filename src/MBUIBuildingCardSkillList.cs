/*
 * Drives the panel that rerolls the skills of one selected building card. OnEnable puts the shared
 * inventory into skill-up mode and clears the selection. Clicks on stored cards then go through
 * SelectMainSelection, which redraws the card frame, the skill icon slots, the description and the
 * price buttons. A normal reset goes straight to the purchase check, while a premium reset first
 * asks for confirmation. The chain then runs purchase check, deck sync, server request and picker
 * animation, and finally reselects the card. The reset type, price type and price are stored in
 * fields between these callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUIBuildingCardSkillList : MonoBehaviour {
	
	public MBUIBuildingCardInventory inventory;
	public MBCardFrame m_objCardSkill;
	public GameObject m_objCardSkillEffect;
	public GameObject m_objCardSkillSelector;
	public UILabel m_labelCardSkillDesc;
	public GameObject m_objCardSkillDescBG;
	public List<MBUIBinder> m_listIconSkill;
	public MBImgRandomPicker m_objSkillPicker;
	public MBBuyButton buyNormalButton;
	public MBBuyButton buyPremiumButton;
	public MBUIBinder binderDayEventSkillChance;
	
	/// <summary>
	/// Card whose skills are shown, or null for none; SelectMainSelection sets it and all the
	/// redraw code reads it.
	/// </summary>
	public MBInfoCard m_cardMainSelection;
	
	//메인 선택을 잠금 상태로 OnEnable 이벤트를 호출한다.
	[HideInInspector]
	public  bool isLockMainSlot = true;
	
	/// <summary>
	/// Written by the two click handlers and read later by OnPopupYesBuySkill and
	/// OnSyncUsingCardIfNeeded, so they must be set before the purchase callback chain starts.
	/// </summary>
	MB_CARD_SKILL_RESET_TYPE eResetType;
	MB_SHOP_TYPE_PRICE ePriceType;
	int price;
	
	public delegate void OnBuySkill(MBInfoCard card);
	/// <summary>
	/// Static, so every instance and NotifySkillUp share one subscriber list.
	/// </summary>
	public static event OnBuySkill onSkillUpList;

	void OnEnable() {
		if (inventory != null)
		{
			inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.SkillUp;
			// The grid is reset and scrolled to the top, activated so the second reset runs on an
			// active object, then left visible only when the main slot is unlocked.
			inventory.ResetInventory();
			inventory.inventoryGrid.SetScroll(0, false, false);
			inventory.gameObject.SetActive(true);
			inventory.ResetInventory();
			inventory.gameObject.SetActive(!isLockMainSlot);
		}
		// Every enable starts with no card selected, which hides the buy buttons.
		SelectMainSelection(null);
	}

	public void OnClickedCardStorage(GameObject obj) {
		MBCardFrame cardFrame = obj.GetComponent<MBCardFrame>();
		if (cardFrame == null) {
			return;
		}
		MBUserInfo userInfo = MBUserInfo.Instance;
		long cardInvenId = cardFrame.id;
		MBInfoCard infoCard = userInfo.GetCardInfoByInvenId(cardInvenId);
		// Clicking the card that is already selected deselects it.
		if (m_cardMainSelection == infoCard) {
			SelectMainSelection(null);
		}
		else {
			SelectMainSelection(infoCard);
		}
	}

	public void SelectMainSelection(MBInfoCard card) {
		// A card with zero skill slots is rejected: the previous selection stays and only the
		// inventory is refreshed.
		if (card != null && card.m_nSlotNum == 0) {
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_skillup_lack_slot_title, MBText.popup_skillup_lack_slot_text);
			MBSoundManager.Instance().PlayOneShot("lack_source");
			inventory.RefreshScrollElement(m_cardMainSelection);
			inventory.ResetInventory();
			return;
		}

		m_cardMainSelection = card;
		// Number of filled skills. Slots below it show a skill, slots from it up to m_nSlotNum
		// show empty, and the rest are hidden. For example, m_nSlotNum 3 with one skill shows icon
		// 0 filled, icons 1–2 empty and icons 3+ hidden.
		int nSkillEmptySlotIndex = 0;
		if (m_cardMainSelection == null) {
			m_objCardSkill.gameObject.SetActive(false);
			m_objCardSkillEffect.SetActive(true);
		}
		else {
			m_objCardSkill.gameObject.SetActive(true);
			m_objCardSkillEffect.SetActive(false);
			m_objCardSkill.SetCard(m_cardMainSelection);
			nSkillEmptySlotIndex = m_cardMainSelection.GetSkillNumber();
		}

		// Shows the no-skill text first; a real skill is selected after the loop if the card has
		// slots.
		SelectSkillIcon(null,null);
		
		for (int i=0; i<m_listIconSkill.Count; i++) {
			// Declared inside the loop, so each tooltip delegate captures its own binder and skill
			// instead of the last iteration's.
			MBUIBinder skillBinder;

			if (m_cardMainSelection == null || i >= m_cardMainSelection.m_nSlotNum) {
				m_listIconSkill[i].gameObject.SetActive(false);
				continue;
			}
			else {
				m_listIconSkill[i].gameObject.SetActive(true);
			}
			skillBinder = m_listIconSkill[i];
			
			MBTooltip skillTooltip = skillBinder.GetComponent<MBTooltip>();
			if (i < nSkillEmptySlotIndex) {
				MBCardSkill skill = m_cardMainSelection.m_cardSkill[i];
				m_listIconSkill[i].GetUI(0).SetActive(true);
				m_listIconSkill[i].GetUI(0).GetComponent<UISprite>().spriteName = string.Format("skill_{0}", skill.m_nSkill);
				m_listIconSkill[i].GetUI(1).SetActive(true);
				m_listIconSkill[i].GetUI(1).GetComponent<UILabel>().text = skill.m_nLv.ToString();
				
				skillTooltip.isTooltip = true;
				// Tooltip state is reset before the new handler is attached, so reselection
				// rebinds it cleanly.
				skillTooltip.reset();
				skillTooltip.onTooltip = delegate(GameObject objTooltip) {
					SelectSkillIcon(skillBinder, skill);
				};
			}
			else {
				m_listIconSkill[i].GetUI(0).SetActive(false);
				m_listIconSkill[i].GetUI(1).SetActive(false);
				skillTooltip.isTooltip = false;
			}
		}

		// The first slot is auto-selected; if it holds no skill (m_nSkill <= 0), SelectSkillIcon
		// shows the no-skill text.
		if (m_cardMainSelection != null && m_cardMainSelection.m_nSlotNum > 0) {
			MBCardSkill skill = m_cardMainSelection.m_cardSkill[0];
			SelectSkillIcon(m_listIconSkill[0], skill);
		}
		else {
			m_labelCardSkillDesc.gameObject.SetActive(false);
			m_objCardSkillDescBG.gameObject.SetActive(false);
		}

		UpdatePriceButtonText();
		UpdateButtonColor(true);
		inventory.RefreshScrollElement(m_cardMainSelection);
		inventory.ResetInventory();
		// The tutorial coroutine starts only when this panel is active and the card has slots.
		if (this.gameObject.activeSelf
			&& m_cardMainSelection != null && m_cardMainSelection.m_nSlotNum > 0) {
			StartCoroutine(MBMenuTutorialManager.PlayBuildingSkillUp(this, this));
		}
	}
	
	/// <summary>
	/// A null binder short-circuits before skill is read, so skill may be null in that case.
	/// </summary>
	void SelectSkillIcon(MBUIBinder selectBinder, MBCardSkill skill) 
	{
		if (selectBinder == null || skill.m_nSkill <= 0) {
			m_objCardSkillDescBG.gameObject.SetActive(true);
			m_labelCardSkillDesc.gameObject.SetActive(true);
			m_labelCardSkillDesc.text = MBText.popup_text_noskill;
			m_objCardSkillSelector.SetActive(false);
		}
		else {
			m_objCardSkillDescBG.gameObject.SetActive(true);
			m_labelCardSkillDesc.gameObject.SetActive(true);
			
			MBSkillData skillData = 
					MBSkillData.GetBuildingSkillByID(skill.m_nSkill);
			
			m_labelCardSkillDesc.text = string.Format("{0}\n[7cfaff]{1}", 
					skillData.strName, skillData.strInfo);
			
			// The name and info text becomes argument {0} of the tooltip title format.
			m_labelCardSkillDesc.text  = string.Format(MBText.building_skill_tooltip_title,m_labelCardSkillDesc.text); ;
			
			m_objCardSkillSelector.SetActive(true);
			// The selector is moved onto the chosen icon's world position.
			m_objCardSkillSelector.transform.position = selectBinder.transform.position;
		}
	}

	void UpdatePriceButtonText() {
		int priceNormal = 0;
		int pricePremium = 0;
		// With no selection, both buttons show a price of 0.
		if (m_cardMainSelection != null) {
			priceNormal = m_cardMainSelection.GetSkillUpPriceNormal();
		}
		if (m_cardMainSelection != null) {
			pricePremium = m_cardMainSelection.GetSkillUpPricePremium();
		}
		MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_SKILL_RESET
			, binderDayEventSkillChance);
		buyNormalButton.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
		buyNormalButton.SetPrice(priceNormal);
		buyPremiumButton.SetPriceType(MB_SHOP_TYPE_PRICE.DIAMOND);
		buyPremiumButton.SetPrice(pricePremium);
	}
	
	void UpdateButtonColor(bool blnDirect = false) {
		bool blnValid = true;
		if (m_cardMainSelection == null) {
			blnValid = false;
		}
		// The buy buttons are shown only while a card is selected.
		buyNormalButton.gameObject.SetActive(blnValid);
		buyPremiumButton.gameObject.SetActive(blnValid);
	}

	/// <summary>
	/// Gold reset with no confirmation popup.
	/// </summary>
	public void OnClickedSkillNormal() {
		if (m_cardMainSelection == null) {
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text);
			return;
		}
		eResetType = MB_CARD_SKILL_RESET_TYPE.NORMAL;
		ePriceType = MB_SHOP_TYPE_PRICE.GOLD;
		price = m_cardMainSelection.GetSkillUpPriceNormal();
		MBUtil.CheckForBuy(ePriceType, price, OnCheckForBuy);
	}

	/// <summary>
	/// Diamond reset, which asks yes/no first; only the first button continues the purchase.
	/// </summary>
	public void OnClickedSkillPremium() {
		if (m_cardMainSelection == null) {
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text);
			return;
		}
		eResetType = MB_CARD_SKILL_RESET_TYPE.LUCKY;
		ePriceType = MB_SHOP_TYPE_PRICE.DIAMOND;
		price = m_cardMainSelection.GetSkillUpPricePremium();
		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_skill_ask_title,
			string.Format(MBText.carddeck_skill_ask_text, price));
		popup.m_onBtn0 = OnPopupYesBuySkill;
	}
	
	public void OnClickedSkillCard() {
		//메인 카드 잠금 상태면 메인 카드를 해제하지 않는다.
		if (isLockMainSlot == true)	return;
		SelectMainSelection(null);
	}


	void OnPopupYesBuySkill() {
		MBUtil.CheckForBuy(ePriceType, price, OnCheckForBuy);
	}

	/// <summary>
	/// The purchase check is followed by a deck sync before the reset request is sent.
	/// </summary>
	void OnCheckForBuy() {
		MBUtilBuilding.SyncBuildingDeck(this, OnSyncUsingCardIfNeeded);
	}

	void OnSyncUsingCardIfNeeded() {
		RequestCardSkillReset(ePriceType, price, eResetType);
	}

	void RequestCardSkillReset(MB_SHOP_TYPE_PRICE priceType, int price, MB_CARD_SKILL_RESET_TYPE resetType) {
		// Redraws the current selection before the request goes out.
		SelectMainSelection(m_cardMainSelection);
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSkillReset(m_cardMainSelection, 
			priceType, price,
			resetType,
			new NetResponse((result) => {
			if (result.isSuccess()) {
				if (onSkillUpList != null) {
					onSkillUpList(m_cardMainSelection);
				}
				List<string> skillIconList = new List<string>();
				// Icon names for every skill value from DICE_CONTROL up to but not including 16,
				// used as the picker's spinning pool.
				for(MB_CARD_SKILL skill = MB_CARD_SKILL.DICE_CONTROL; (int)skill < 16; ++ skill) {
					int nSkill = (int)skill;
					skillIconList.Add("skill_"+nSkill);
				}
				List<string> skillLevelList = new List<string>();
				// Level labels "1" through "9" for the picker.
				for (int i = 1; i < 10; i++) {
					skillLevelList.Add(i.ToString());
				}
				List<string> cardSkillList = new List<string>();
				int nSkillNumber = 0;
				if(m_cardMainSelection != null) {
					nSkillNumber = m_cardMainSelection.GetSkillNumber();
				}
				// The card's actual skills and levels, which the picker lands on.
				for(int i = 0; i < nSkillNumber; ++i) {
					cardSkillList.Add("skill_"+m_cardMainSelection.m_cardSkill[i].m_nSkill.ToString());
				}
				List<string> cardSkillLevelList = new List<string>();
				for(int i = 0; i < nSkillNumber; ++i) {
					cardSkillLevelList.Add(m_cardMainSelection.m_cardSkill[i].m_nLv.ToString());
				}
				// Touch stays disabled during the animation; the completion delegate restores it
				// and redraws the card.
				MBGlobal.Instance().m_MainFrame.EnableTouch(false);
				m_objSkillPicker.StartAni(m_cardMainSelection.m_nSlotNum,skillIconList,cardSkillList,skillLevelList,cardSkillLevelList
					,delegate{
					MBGlobal.Instance().m_MainFrame.EnableTouch(true);
					SelectMainSelection(m_cardMainSelection);
				});
			}
			else {
				// On failure only a popup is shown; touch was never disabled on this path.
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_skill_fail_title, MBText.carddeck_skill_fail_text);
			}
		})));
	}
	
	/// <summary>
	/// Lets other code push a card's new skills to listeners without holding an instance.
	/// </summary>
	public static void NotifySkillUp(MBInfoCard infoCard) {
		//카드 인벤에 있는 스킬 새로운 값 보내기
		if (onSkillUpList != null) {
			onSkillUpList(infoCard);
			}
		}
					
}
