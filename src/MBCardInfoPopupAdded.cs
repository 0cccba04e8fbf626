/*
 * Shows one building card in a popup: its name and description, its card frame, a grid of skill
 * icons with levels, a description of the selected skill, and a set of action buttons that depends
 * on the mode. StartPopup is the main entry and fills everything from an MBInfoCard, and SelectBtn
 * then decides which action buttons appear. While a popup is enabled it sits in the static
 * listPopup and listens to the static level, grade and skill-up events, which redraw it and
 * reapply the last button mode. Several buttons store a TYPE_BUTTON under key 2 of m_msgResponse
 * before closing, and RemovePopup reads it back to choose which callback to fire. A skill reroll
 * runs as a chain: price check, deck sync, server request, then a picker animation with touch
 * disabled until it ends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBCardInfoPopupAdded : MBPopupLayer
{
    /// <summary>
    /// Resource paths built by prefixing MBResConst.UI_POPUP_PATH; StateName_02 is a full prefab
    /// path that SetNewPartsTag loads the first time the parts tag is needed.
    /// </summary>
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CardInfo_Added");
    public static string StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CardInfo_Added_Skill");
    public static string StateName_02 = "Prefab/UIPopup/Popup_CardInfo_puzle";

	public enum Key
	{
		ClickedBtn,
	}
	
	/// <summary>
	/// Decides which action buttons SelectBtn shows, and is also the response value stored under
	/// key 2 of m_msgResponse that RemovePopup acts on.
	/// </summary>
	public enum TYPE_BUTTON : int 
	{
		none,
		sell,
		change,
		up,
        upsell
	}

    public Action onSkillUp;//스킬 Up시 콜백 함수
	public Action m_onSell;                             // 카드를 판 경우의 콜백함수
    public Action<MBCardInfoPopupAdded> m_onSell_v2;    // 판매콜백 함수. v2 버전에은 팝업 인스턴스를 보낸다.
	public Action m_onClose;							// 팝업이 닫긴 경우의 콜백함수
	public Action m_onRearrangement;					// 재배치 버튼을 선택하여 팝업이 닫기는 경우의 콜백함수
	
	
	/// <summary>
	/// Skill slot buttons in slot order; a button's index in this list is the skill index passed to
	/// SetSkillInfo, and the selector is moved to that button's position.
	/// </summary>
	public List<GameObject> m_listBtnSkill;
	public GameObject m_objBtnBg;							
	public GameObject m_objBtnClose;
    public GameObject m_objTextTitle;						
	public MBScrollText	m_scrollTextInfo;
	public UILabel m_textSkill;
	public UILabel m_labelPartsCount;
	public UILabel m_labelPartsMaxCount;
	
	public MBCardFrame m_objCard;
	
	public GameObject m_objBtnChange;
	public GameObject m_objBtnSell;							
	public GameObject m_objBtnPowerUp;						// 강화버튼
	public GameObject m_objBtnLevelUp;						// 레벨업버튼
    public GameObject m_objBtnGradeUp;                      // 등급업 버튼
    public GameObject m_objBtnSkillUp;                      // 스킬 버튼
	public GameObject m_objLvUPTag;							//레벨UP 태그
	public GameObject m_objLvUPTagEffect;					// 레벨 UP 효과
	public GameObject m_objLvUPArrow;						// 레벨 업 화살표
	public GameObject m_objNewTag;							//NEW 태그
	public GameObject m_objNewTagEffect;					//NEW 태그
	public GameObject m_objNewPartsTag;						// Parts 태그
	public GameObject m_objCardSkillSelector;
	public GameObject m_objDescBg;
	public GameObject m_objNoSkill;							//스킬이 없다면 표기

	/// <summary>
	/// When false, the selector, the description background and the skill text stay hidden whatever
	/// the slot count, both in SetSkillInfo and in SetNewPartsTag.
	/// </summary>
	[HideInInspector]
	public bool enableSkillInfo = true;						// 스킬표시가능

	/// <summary>
	/// These two flags are read only in PopupStart, to decide whether the NEW and level-up tag
	/// effects are switched on when the popup starts.
	/// </summary>
	[HideInInspector]
	public bool enableNewTagEffect = true;
	[HideInInspector]
	public bool enableLevelUpTagEffect = true;
    public MBGrid m_gridSkill;

    public MBImgRandomPicker m_skillPicker;
	/// <summary>
	/// Together with a slot count above zero, decides in UpdatePrice whether both skill reset buy
	/// buttons are shown.
	/// </summary>
	public bool visibleSkillBuyButton;
	public MBUIBuildingPartsInfo partsInfo;

	/// <summary>
	/// Optional; after a successful sell, ResetInventory is called on it when it is set.
	/// </summary>
	[HideInInspector]
	public MBUIBuildingCardInventory inventory;

	MBInfoCard m_infoCard;

	/// <summary>
	/// Index of the skill button last selected; it is written only in SetSkillInfo, after that
	/// method's range and null checks pass.
	/// </summary>
	int m_nSkillIdx;
	
	/// <summary>
	/// Last mode passed to SelectBtn; the upgrade event handlers pass it back in after redrawing,
	/// so the button set matches the card's new state.
	/// </summary>
	TYPE_BUTTON typeButton;

	// 구매 버튼
	public MBBuyButton buyNormalButton;
	public MBBuyButton buyPremiumButton;
	public MBUIBinder binderDayEventSkillChance;

	/////////////////////////////////////////////////
	MB_CARD_SKILL_RESET_TYPE eResetType;
	/// <summary>
	/// These three fields hold the choice made by OnClickedSkillNormal or OnClickedSkillPremium
	/// across the confirm popup, the purchase check and the deck sync, until
	/// OnSyncUsingCardIfNeeded passes them on to RequestCardSkillReset.
	/// </summary>
	MB_SHOP_TYPE_PRICE ePriceType;
	int price;

    /// <summary>
    /// Handle returned by MBAnimationBuildingLevelUp.Begin in PlayLevelUp.
    /// </summary>
    MBAnimationBuildingLevelUp animationLevelUp;

	////////////////////////////////////////////////
	public static List<MBCardInfoPopupAdded> listPopup = new List<MBCardInfoPopupAdded>();
	/// <summary>
	/// Returns the last entry of listPopup, which is the most recently enabled popup that is still
	/// enabled, or null when the list is empty; with popups A and then B enabled it gives B, and
	/// once B is disabled it gives A.
	/// </summary>
	public static MBCardInfoPopupAdded currentPopup
    {
        get
        {
            if(listPopup.Count > 0)
            {
                return listPopup[listPopup.Count - 1];
            }
            return null;
        }
    }

    public MBInfoCard cardInfo
    {
        get
        {
            return m_infoCard;
        }
    }

    /// <summary>
    /// The tags and their effects start hidden; SetLevelUpTag, SetNewTag and PopupStart switch them
    /// on later when needed.
    /// </summary>
    void Awake()
    {
        if(m_objLvUPTag != null)
            m_objLvUPTag.SetActive(false);
        if(m_objLvUPTagEffect != null)
            m_objLvUPTagEffect.SetActive(false);

        if(m_objNewTag != null)
            m_objNewTag.SetActive(false);
        if(m_objNewTagEffect != null)
            m_objNewTagEffect.SetActive(false);
    }

    /// <summary>
    /// Adding here and removing in OnDisable keeps listPopup and the static events limited to
    /// enabled popups, so a hidden popup neither counts as current nor reacts to upgrade events.
    /// </summary>
    void OnEnable()
    {
        listPopup.Add(this);

        MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList += MBUIBuildingCardLevelUp_onLevelUpList;
        MBUIBuildingCardGradeUp.onGradeUpList += MBUIBuildingCardGradeUp_onGradeUpList;
        MBUIBuildingCardSkillList.onSkillUpList += MBUIBuildingCardSkillList_onSkillUpList;
    }

    void OnDisable()
    {
        listPopup.Remove(this);

        MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList -= MBUIBuildingCardLevelUp_onLevelUpList;
        MBUIBuildingCardGradeUp.onGradeUpList -= MBUIBuildingCardGradeUp_onGradeUpList;
        MBUIBuildingCardSkillList.onSkillUpList -= MBUIBuildingCardSkillList_onSkillUpList;
    }

    /// <summary>
    /// After a combined level and grade up, the popup takes the returned main card, redraws from it
    /// and reapplies the previous button mode, so visibility follows the new CanLevelUp and
    /// CanGradeUp results.
    /// </summary>
    void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        m_infoCard = mainCard;
        UpdateInfo();
        SelectBtn(typeButton);
    }

    void MBUIBuildingCardLevelUp_onLevelUpList(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        m_infoCard = mainCard;
        UpdateInfo();
        SelectBtn(typeButton);
    }

    /// <summary>
    /// Unlike the two level-up handlers, this keeps the current m_infoCard and only redraws it; the
    /// result card passed in is not stored.
    /// </summary>
    void MBUIBuildingCardGradeUp_onGradeUpList(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard)
    {
        UpdateInfo();
        SelectBtn(typeButton);
    }

    /// <summary>
    /// A skill up only redraws; the button mode is left as it is.
    /// </summary>
    void MBUIBuildingCardSkillList_onSkillUpList(MBInfoCard card)
    {
        UpdateInfo();
    }

    /// <summary>
    /// Redraws from the stored card by rerunning StartPopup, which logs and returns early when that
    /// card is null.
    /// </summary>
    void UpdateInfo()
    {
        StartPopup(cardInfo);
    }

	public void SetActiveCloseButton(bool value)
	{
		if(m_objBtnClose != null)
			m_objBtnClose.SetActive(value);
	}

	/// <summary>
	/// The NEW and level-up effects are switched on or off on every start, after the base start has
	/// run, following the two enable flags.
	/// </summary>
	public override void PopupStart()
	{
        bool fTrue = true;
		base.PopupStart();
		
		if(m_objNewTagEffect != null)
        	m_objNewTagEffect.SetActive((enableNewTagEffect == fTrue));
        
		if(m_objLvUPTagEffect != null)
        	m_objLvUPTagEffect.SetActive((enableLevelUpTagEffect == fTrue));
	}
	
	public override void CloseStart()
	{
		base.CloseStart();
	}
	
	/// <summary>
	/// Close and skip both go straight to CloseStart and set no response value themselves.
	/// </summary>
	public void OnClickedClose()
	{
		CloseStart();
	}
	
	public void OnClickedSkip()
	{
		CloseStart();
	}

	public void OnClickedBg()
	{
	}


	/// <summary>
	/// Each mode sets every action button explicitly, so changing modes never leaves a button from
	/// the previous mode visible, and any button that is not assigned is skipped. In up and upsell
	/// the power-up button shows when the card can level up or grade up, the level and grade
	/// buttons follow their own checks, and skill-up shows for non-material cards; upsell is up
	/// with the sell button added. With no card, all the upgrade buttons are hidden.
	/// </summary>
	public void SelectBtn(TYPE_BUTTON type)
	{
		switch(type)
		{
		case TYPE_BUTTON.none:
			{
				if(m_objBtnSell)
					m_objBtnSell.SetActive(false);
				if(m_objBtnChange)
					m_objBtnChange.SetActive(false);
				if(m_objBtnPowerUp)
					m_objBtnPowerUp.SetActive(false);
				if(m_objBtnLevelUp)
					m_objBtnLevelUp.SetActive(false);
                if (m_objBtnGradeUp)
                    m_objBtnGradeUp.SetActive(false);
                if (m_objBtnSkillUp)
                    m_objBtnSkillUp.SetActive(false);
            }
			break;
		case TYPE_BUTTON.sell:
			{
				if(m_objBtnSell)
					m_objBtnSell.SetActive(true);
				if(m_objBtnChange)
					m_objBtnChange.SetActive(false);
				if(m_objBtnPowerUp)
					m_objBtnPowerUp.SetActive(false);
				if(m_objBtnLevelUp)
					m_objBtnLevelUp.SetActive(false);
                if (m_objBtnGradeUp)
                    m_objBtnGradeUp.SetActive(false);
                if (m_objBtnSkillUp)
                    m_objBtnSkillUp.SetActive(false);
            }
			break;
		case TYPE_BUTTON.change:
			{
				if(m_objBtnSell)
					m_objBtnSell.SetActive(false);
				if(m_objBtnChange)
					m_objBtnChange.SetActive(true);
				if(m_objBtnPowerUp)
					m_objBtnPowerUp.SetActive(false);
				if(m_objBtnLevelUp)
					m_objBtnLevelUp.SetActive(false);
                if (m_objBtnGradeUp)
                    m_objBtnGradeUp.SetActive(false);
                if (m_objBtnSkillUp)
                    m_objBtnSkillUp.SetActive(false);
            }
			break;
		case TYPE_BUTTON.up:
			{
				if(m_objBtnSell)
					m_objBtnSell.SetActive(false);
				if(m_objBtnChange)
					m_objBtnChange.SetActive(false);
				if(m_objBtnPowerUp)
					m_objBtnPowerUp.SetActive(cardInfo != null && (cardInfo.CanLevelUp() || cardInfo.CanGradeUp()));
				if(m_objBtnLevelUp)
					m_objBtnLevelUp.SetActive(cardInfo != null && cardInfo.CanLevelUp());
                if (m_objBtnGradeUp)
                    m_objBtnGradeUp.SetActive(cardInfo != null && cardInfo.CanGradeUp());
                // GetCard() is reached only once the null check has passed, because &&
                // short-circuits.
                if (m_objBtnSkillUp)
                    m_objBtnSkillUp.SetActive(cardInfo != null && cardInfo.GetCard().m_isMaterial == false);
            }
            break;
        case TYPE_BUTTON.upsell:
            {
                if (m_objBtnSell)
                    m_objBtnSell.SetActive(true);
                if (m_objBtnChange)
                    m_objBtnChange.SetActive(false);
                if (m_objBtnPowerUp)
                    m_objBtnPowerUp.SetActive(cardInfo != null && (cardInfo.CanLevelUp() || cardInfo.CanGradeUp()));
                if (m_objBtnLevelUp)
                    m_objBtnLevelUp.SetActive(cardInfo != null && cardInfo.CanLevelUp());
                if (m_objBtnGradeUp)
                    m_objBtnGradeUp.SetActive(cardInfo != null && cardInfo.CanGradeUp());
                if (m_objBtnSkillUp)
                    m_objBtnSkillUp.SetActive(cardInfo != null && cardInfo.GetCard().m_isMaterial == false);
            }
            break;
		}

		// Stored even for values that match no case, so the event handlers reapply exactly the
		// mode last asked for.
		typeButton = type;
    }


	/// <summary>
	/// Finds the index of the clicked object by reference in m_listBtnSkill; a sender not in the
	/// list is ignored. For example, clicking the third button calls SetSkillInfo(2).
	/// </summary>
	public void OnClickedSkill( GameObject srcObj)
	{
		int	nIdx = -1;
		for( int i = 0; i < m_listBtnSkill.Count; i++)
		{
			if( m_listBtnSkill[i] == srcObj)
			{
				nIdx = i;
				break;
			}
		}

		if( nIdx < 0)
			return;

		SetSkillInfo( nIdx);
	}

	/// <summary>
	/// Fills the whole display for one card: stores it, selects the first skill, sets the texts and
	/// the frame, lays out the skill grid and refreshes the buy button prices. A null card is
	/// logged and the previous display stays as it was.
	/// </summary>
	public void	StartPopup( MBInfoCard objInfoCard)
	{
		if(objInfoCard == null)
		{
		    MBUtil.Log("[StartPopup] InfoCard is null");
			return;
		}
		
		m_infoCard = objInfoCard;
		
		// m_infoCard must already be set here, because SetSkillInfo reads its slot count before
		// its own null check.
		SetSkillInfo( 0);
		UpdateText();

        m_objCard.SetCard(objInfoCard, false, false);

		int	nSkillNum = objInfoCard.GetSkillNumber();
		
		
		
		// Grid cells with an index below m_nSlotNum are shown. Of those, the first GetSkillNumber
		// cells get an icon named skill_ plus the skill id and a level label, and the rest show as
		// empty slots. With 3 slots and 1 skill in a 5-cell grid: cell 0 is filled, cells 1 and 2
		// are empty, cells 3 and 4 are hidden. Binder entries 0 and 2 are the icon sprite and the
		// level label.
		for( int i = 0; i < m_gridSkill.Elements.Count; i++)
		{
			if(i >= objInfoCard.m_nSlotNum)
			{
				m_gridSkill.Elements[i].gameObject.SetActive(false);
			}
			else
			{
				m_gridSkill.Elements[i].gameObject.SetActive(true);
				
				MBUIBinder obj_bd = m_gridSkill.Elements[i].gameObject.GetComponent<MBUIBinder>();

				UISprite objSkill = obj_bd.GetUI(0).GetComponent<UISprite>();
				UILabel skillLevel = obj_bd.GetUI(2).GetComponent<UILabel>();

				// A cell with no icon sprite stays visible but is otherwise left untouched, and
				// its level label is skipped too.
				if( objSkill == null)
				    continue;
				
				if( i < nSkillNum)
				{
					objSkill.gameObject.SetActive(true);
					objSkill.spriteName = "skill_" + objInfoCard.m_cardSkill[i].m_nSkill.ToString();
				}
				else
				{				
					objSkill.gameObject.SetActive(false);				
				}
				
				if(skillLevel != null)
				{
					skillLevel.gameObject.SetActive((i < nSkillNum));
					if(skillLevel.gameObject.activeSelf)
					{
						skillLevel.text = objInfoCard.m_cardSkill[i].m_nLv.ToString();
					}
				}
			}
		}

        // The no-skill marker shows only for cards with zero slots.
        if (m_objNoSkill != null)
        {
            if (objInfoCard != null)
            {
                m_objNoSkill.SetActive(objInfoCard.m_nSlotNum == 0);
            }
            else
            {
                m_objNoSkill.SetActive(false);
            }
        }

		UpdatePrice();
	}

	/// <summary>
	/// First sets panel visibility from the slot count. Then, for a valid button index, it moves
	/// the selector onto that button and writes the text: the name and info of the skill in that
	/// slot, a no-skill message for an empty slot, or nothing when the card has no slots. An index
	/// out of range still updates visibility but leaves the text and the selection unchanged.
	/// </summary>
	public void	SetSkillInfo( int nIdx = 0)
	{
		if(m_objCardSkillSelector != null)
		{
			m_objCardSkillSelector.SetActive(enableSkillInfo && m_infoCard.m_nSlotNum > 0);			
		}

		if(m_objDescBg != null)
		{
			m_objDescBg.SetActive(enableSkillInfo && m_infoCard.m_nSlotNum > 0);			
		}

		if(m_textSkill != null)
		{
			m_textSkill.gameObject.SetActive(enableSkillInfo && m_infoCard.m_nSlotNum > 0);			
		}

		if(m_gridSkill != null)
		{
			// The grid follows only the slot count, and is shown even when enableSkillInfo is
			// false.
			m_gridSkill.gameObject.SetActive((m_infoCard.m_nSlotNum > 0));			
		}

		if( nIdx < 0 || nIdx >= m_listBtnSkill.Count )
			return;

		if(m_infoCard == null)
		{
		    MBUtil.Log("[SetSkill] InfoCard is null");
			return;
		}

		m_nSkillIdx = nIdx;

		if( nIdx < m_listBtnSkill.Count && m_objCardSkillSelector != null)
		{
			m_objCardSkillSelector.transform.position = m_listBtnSkill[nIdx].transform.position;
		}

		
		if( nIdx < m_infoCard.GetSkillNumber()) // 세팅이 되어있음
		{
			MBSkillData skillData = MBSkillData.GetBuildingSkillByID(m_infoCard.m_cardSkill[nIdx].m_nSkill);
			// The skill name and info are joined by a line break, with a color code before the
			// info line, and the result is then wrapped in the tooltip title format.
			m_textSkill.text = skillData.strName + "\n[7cfaff]" + skillData.strInfo;

			m_textSkill.text = string.Format(MBText.building_skill_tooltip_title, m_textSkill.text);
		}
		else
		{
			if(m_infoCard.m_nSlotNum > 0)
			{
				m_textSkill.text = MBText.popup_text_noskill;
			}
			else
			{
				m_textSkill.text = string.Empty;
			}
		}
	}
	
	/// <summary>
	/// Showing the tag plays the level-up sound after 0.2 seconds; the arrow is set separately from
	/// the tag, so it can show without the tag.
	/// </summary>
	public void SetLevelUpTag(bool isTag, bool visibleArrow = true)
	{
		if(m_objLvUPTag != null)
			m_objLvUPTag.SetActive(isTag);

		if(m_objLvUPArrow != null)
			m_objLvUPArrow.SetActive(visibleArrow);

		if(isTag)
		{
			MBSoundManager.Instance().PlayOneShotDelay("levelup_card", 0.2f);
		}
	}
	
	
	/// <summary>
	/// When the tag is shown, the sound depends on the card grade: LV_4 and LV_5 each have their
	/// own, LV_6 to LV_10 share one, and any other grade uses evolution_1. m_objNewTag must be set,
	/// and so must m_infoCard when isTag is true.
	/// </summary>
	public void SetNewTag(bool isTag)
	{
		m_objNewTag.SetActive(isTag);

		if(isTag)
		{
			switch(m_infoCard.grade)
			{
			case MB_CARD_GRADE.LV_4:
				MBSoundManager.Instance().PlayOneShotDelay("evolution_2", 0.2f);
				break;
			case MB_CARD_GRADE.LV_5:
				MBSoundManager.Instance().PlayOneShotDelay("evolution_3", 0.2f);
				break;
			case MB_CARD_GRADE.LV_6:
			case MB_CARD_GRADE.LV_7:
			case MB_CARD_GRADE.LV_8:
			case MB_CARD_GRADE.LV_9:
			case MB_CARD_GRADE.LV_10:
				MBSoundManager.Instance().PlayOneShotDelay("evolution_4", 0.2f);
				break;
			default:
				MBSoundManager.Instance().PlayOneShotDelay("evolution_1", 0.2f);
				break;
			}
		}
	}

	/// <summary>
	/// Refreshes the parts panel from the current card, when the panel is assigned.
	/// </summary>
	public void VisiblePartsInfo(bool value)
	{
		if(partsInfo != null)
		{
			partsInfo.UpdateInfo(cardInfo);
		}
	}

    /// <summary>
    /// Stores none as the response before closing, so RemovePopup then runs the m_onClose callback.
    /// </summary>
    public void OnClickedLock()
    {
        m_msgResponse.SetData(2, TYPE_BUTTON.none);
        CloseStart();
    }

	/// <summary>
	/// Switches the popup between the parts view and the normal card view. The parts tag prefab is
	/// loaded under m_objRoot the first time it is needed and reused after that. Part counts show
	/// as current and /max, or 0 and /0 when there is no card. In the parts view, the frame's
	/// skill, slot and level elements, the skill grid, the text, the selector and the description
	/// are hidden, and a price label that is active shows a dash.
	/// </summary>
	public void SetNewPartsTag(bool isTag)
	{
        if (m_objNewPartsTag == null && isTag)
        {
            m_objNewPartsTag = MBUtil.LoadPrefabOrigTransform(StateName_02, m_objRoot);
        }

		if(m_objNewPartsTag != null)
		{
			m_objNewPartsTag.SetActive(isTag);
		}

		if(m_labelPartsCount != null)
		{
			m_labelPartsCount.text = cardInfo != null ? cardInfo.partsCount.ToString() : "0";
		}

		if(m_labelPartsMaxCount != null)
		{
			m_labelPartsMaxCount.text = cardInfo != null ? "/" + cardInfo.partsMaxCount.ToString() : "/0";
		}

		if(m_objCard != null && m_objCard.obj_bdCardFrame != null)
		{
			MBUIBinder obj_bd = m_objCard.obj_bdCardFrame.GetComponent<MBUIBinder>();

			if(obj_bd != null)
			{
				GameObject go = obj_bd.GetUI("Skill");
				if(go != null)
				{
					go.SetActive(!isTag);
				}

				go = obj_bd.GetUI("SkillSlot");
				if(go != null)
				{
					go.SetActive(!isTag);
				}

				go = obj_bd.GetUI("Lv");
				if(go != null)
				{
					go.SetActive(!isTag);
				}

				go = obj_bd.GetUI("Price");
				if(go != null && go.activeSelf)
				{
					UILabel obj_price = go.GetComponent<UILabel>();
					if(obj_price != null)
						obj_price.text = "-";
				}

				go = obj_bd.GetUI("PieceCount");
				if(go!= null && isTag)
				{
					// Hides the whole parent of the piece count, not only the label, and this is
					// not undone here when isTag is false.
					go.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		
		if(m_objCardSkillSelector != null)
		{
			m_objCardSkillSelector.SetActive(enableSkillInfo && !isTag);
		}
		
		if(m_gridSkill.gameObject != null)
		{
			m_gridSkill.gameObject.SetActive(!isTag);
		}
		
		if(m_textSkill.gameObject != null)
		{
			m_textSkill.gameObject.SetActive(enableSkillInfo && !isTag);
		}
		
		if(m_objDescBg != null)
		{
			m_objDescBg.SetActive(enableSkillInfo && !isTag);
		}

		// Entering the parts view plays the same delayed level-up sound as SetLevelUpTag.
		if(isTag)
		{
			MBSoundManager.Instance().PlayOneShotDelay("levelup_card", 0.2f);
		}
	}

	/// <summary>
	/// Builds a five-entry skill array from the reward's skill1 to skill5 fields, in that order,
	/// then draws the price and the skills; a null reward changes nothing.
	/// </summary>
	public void SetBuldingInfo(MBRewardInfo.BuildingInfo buildingInfo)
	{
		if(buildingInfo == null)
		{
			return;
		}

		SetPrice(buildingInfo.price);

		MBCardSkill[] skills = new MBCardSkill[5];
		skills[0] = new MBCardSkill();
		skills[0].m_nSkill = buildingInfo.skill1;
		skills[0].m_nLv = buildingInfo.skill1Level;

		skills[1] = new MBCardSkill();
		skills[1].m_nSkill = buildingInfo.skill2;
		skills[1].m_nLv = buildingInfo.skill2Level;

		skills[2] = new MBCardSkill();
		skills[2].m_nSkill = buildingInfo.skill3;
		skills[2].m_nLv = buildingInfo.skill3Level;

		skills[3] = new MBCardSkill();
		skills[3].m_nSkill = buildingInfo.skill4;
		skills[3].m_nLv = buildingInfo.skill4Level;

		skills[4] = new MBCardSkill();
		skills[4].m_nSkill = buildingInfo.skill5;
		skills[4].m_nLv = buildingInfo.skill5Level;

		SetSkills(skills);
	}

	public void SetPrice(int value)
	{
		if(m_objCard != null && m_objCard.obj_bdCardFrame != null)
		{
			MBUIBinder obj_bd = m_objCard.obj_bdCardFrame.GetComponent<MBUIBinder>();

			MBUtil.SetBuildingPrice(obj_bd, value);
		}
	}

	/// <summary>
	/// Lays out the grid the same way as StartPopup but takes the skills from the array, while the
	/// number of visible cells still comes from m_infoCard's slot count, so a card must already be
	/// set. MBCardSkill.GetSkillCount decides how many cells are filled.
	/// </summary>
	public void SetSkills(MBCardSkill[] skills)
	{
		if(m_objCard != null && m_objCard.obj_bdCardFrame != null)
		{
			MBUIBinder obj_bd = m_objCard.obj_bdCardFrame.GetComponent<MBUIBinder>();
			
			MBUtil.SetBuildingSkills(obj_bd, skills);
		}

        int skillNum = MBCardSkill.GetSkillCount(skills);

        for (int i = 0; i < m_gridSkill.Elements.Count; i++)
        {
            if (i >= m_infoCard.m_nSlotNum)
            {
                m_gridSkill.Elements[i].gameObject.SetActive(false);
            }
            else
            {
                m_gridSkill.Elements[i].gameObject.SetActive(true);

                MBUIBinder obj_bd = m_gridSkill.Elements[i].gameObject.GetComponent<MBUIBinder>();

                UISprite objSkill = obj_bd.GetUI(0).GetComponent<UISprite>();
                UILabel skillLevel = obj_bd.GetUI(2).GetComponent<UILabel>();

                if (objSkill == null)
                    continue;

                if (i < skillNum)
                {
                    objSkill.gameObject.SetActive(true);
                    objSkill.spriteName = "skill_" + skills[i].m_nSkill.ToString();
                }
                else
                {
                    objSkill.gameObject.SetActive(false);
                }

                if (skillLevel != null)
                {
                    skillLevel.gameObject.SetActive((i < skillNum));
                    if (skillLevel.gameObject.activeSelf)
                    {
                        skillLevel.text = skills[i].m_nLv.ToString();
                    }
                }
            }
        }
	}

	/// <summary>
	/// Sets the title from the card's name and the scrolling text from its description.
	/// </summary>
	public void	UpdateText()
	{
	    if(m_infoCard == null)
	    {
	        MBUtil.Log("[UpdateText] InfoCard is null");
	        return;
	    }
	    
		MBNGUIUtil.SetLabelText(m_objTextTitle, m_infoCard.GetCard().StrName);
		m_scrollTextInfo.SetText( m_infoCard.GetCard().StrInfo);
	}

	/// <summary>
	/// Stores change as the response before closing; RemovePopup fires no callback for change.
	/// </summary>
	public void OnClickedChange()
	{
		m_msgResponse.SetData(2, TYPE_BUTTON.change);
		CloseStart();
	}

	/// <summary>
	/// Parts cards and normal cards take separate sell paths; with no card nothing happens.
	/// </summary>
	public void OnClickedSell()
	{
	    if(cardInfo == null)
            return;
        
        if(cardInfo.isPartsCard)
        {
          OnSellBuildingParts();
        }
        else
        {
          OnSellBuildingCard();
        }
	}

	
	/// <summary>
	/// After the base removal, acts on the stored response: sell fires both sell callbacks, none
	/// fires m_onClose, and change or any other value fires nothing.
	/// </summary>
	protected override void RemovePopup()
	{
		// 나갔을 때의 버튼의 의미에 따른 액션을 실행해준다.	

		base.RemovePopup();

		TYPE_BUTTON eType = m_msgResponse.GetData(2, TYPE_BUTTON.none);
		switch(eType)
		{
		case TYPE_BUTTON.change:
			break;
		case TYPE_BUTTON.sell:
			{
			    if(m_onSell != null)
				    m_onSell();
                
                if(m_onSell_v2 != null)
                    m_onSell_v2(this);
			}
			break;
		case TYPE_BUTTON.none:
			{
				if(m_onClose != null)
					m_onClose();
			}
			break;
		}
	}

	/// <summary>
	/// While the building level-up tutorial can still play, that tutorial runs instead of the
	/// power-up screen opening.
	/// </summary>
	public void OnBuildingPowerUp()
	{
		if (MBMenuTutorialManager.CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_LEVELUP))
		{
			StartCoroutine(MBMenuTutorialManager.PlayBuildingLevelUp(this, m_infoCard, 0, null));
		}
		else
		{
			MBUIStateManager.Instance.PushBuildingCardPowerUp(m_infoCard, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP);
		}
	}

    /// <summary>
    /// When GetBuildingLevelUpSubCount returns 0, a yes/no popup offers to go to the building pack
    /// shop and a lack sound plays; otherwise this behaves like OnBuildingPowerUp.
    /// </summary>
    public void OnBuildingLevelUp()
    {
        if (MBUtilBuilding.GetBuildingLevelUpSubCount(m_infoCard) == 0)
        {
            System.Action cb = () => 
            {
				Scene400Store1.preTab = Scene400Store1.MBStoreTab.Building;
			    Scene400Store1.GoBuildingPackShop(true, false, false);
            };

            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_building_material_lack_titie, MBText.popup_building_material_lack_text);
            popup.m_onBtn0 = cb;

            MBSoundManager.Instance().PlayOneShot("lack_source");
        }
        else
        {
		    if (MBMenuTutorialManager.CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_LEVELUP))
		    {
			    StartCoroutine(MBMenuTutorialManager.PlayBuildingLevelUp(this, m_infoCard, 0, null));
		    }
		    else
		    {
			    MBUIStateManager.Instance.PushBuildingCardPowerUp(m_infoCard, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP);
		    }
        }
    }

    /// <summary>
    /// Does nothing when the card cannot grade up.
    /// </summary>
    public void OnBuildingGradeUp()
    {
        if (m_infoCard.CanGradeUp())
        {
            MBUIStateManager.Instance.PushBuildingCardPowerUp(m_infoCard, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP);
        }
    }

    /// <summary>
    /// Puts OnOpenBuildingCardSkillUp in the inherited onClose and starts closing, so the next step
    /// runs from the close path and not right away.
    /// </summary>
    public void OnBuildingSkillUp()
    {
        onClose = OnOpenBuildingCardSkillUp;
        CloseStart();
	}

    /// <summary>
    /// Runs CheckBuildingDeck as a coroutine with two callbacks: the first fires m_onRearrangement,
    /// the second pushes the skill-up screen for this card.
    /// </summary>
    void OnOpenBuildingCardSkillUp()
    {
        // current popup이 닫긴 후에 진행
        var checkEvent = MBUtilBuilding.CheckBuildingDeck(this, () =>
        {
            if (m_onRearrangement != null)
                m_onRearrangement();
        }, () =>
        {
            MBUIStateManager.Instance.PushBuildingCardSkillUp(m_infoCard);
        });
        StartCoroutine(checkEvent);
    }

    /// <summary>
    /// When rearrangement is true, the rearrangement callback runs before the level-up screen is
    /// pushed; OnOpenBuildingCardGradeUp below follows the same order.
    /// </summary>
    void OnOpenBuildingCardLevelUp(bool rearrangement)
    {
        if(rearrangement && m_onRearrangement != null)
            m_onRearrangement();
        
        MBUIStateManager.Instance.PushBuildingCardLevelUp(m_infoCard);
    }

    void OnOpenBuildingCardGradeUp(bool rearrangement)
    {
        if(rearrangement && m_onRearrangement != null)
            m_onRearrangement();
        
        MBUIStateManager.Instance.PushBuildingCardGradeUp(m_infoCard);
    }

    /// <summary>
    /// A card that is in use gets an information popup and nothing more. Otherwise a yes/no popup,
    /// whose text is formatted with the value 50, asks for confirmation, and only Yes sends the
    /// sell request. On success the sound plays, the inventory resets, m_onSell runs and the popup
    /// closes; on failure the popup stays open and no message is shown.
    /// </summary>
    void OnSellBuildingCard()
    {
        if (cardInfo == null)
            return;

        if(cardInfo.m_bUsing)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title,
                                                           MBText.carddeck_using_card_target_text,
                                                           MBBasicPopup.eTEXT_ALIGN.Left);
            return;
        }

        MBBasicBtn2Popup basicPopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_user_card_sell_popup_title, 
                                                                                          string.Format(MBText.carddeck_user_card_sell_popup_text, 50));
        basicPopup.m_onBtn0 = () => 
        {
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSell(cardInfo, new NetResponse((rersult) =>
            {
                if (rersult.isSuccess())
                {
                    MBSoundManager.Instance().PlayOneShot("sell_card");
                    if (inventory)
                    {
                        inventory.ResetInventory();
                    }

                    if (m_onSell != null)
                        m_onSell();

                    CloseStart();
                }
            })));
        };

    }

    /// <summary>
    /// Turns away cards that are in use in the same way as OnSellBuildingCard, then builds a
    /// parts-sell response whose success handler matches the card sale: sound, inventory reset,
    /// m_onSell, then close.
    /// </summary>
    void OnSellBuildingParts()
    {
        if (cardInfo == null)
            return;

        if(cardInfo.m_bUsing)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title,
                                                           MBText.carddeck_using_card_target_text,
                                                           MBBasicPopup.eTEXT_ALIGN.Left);
            return;
        }

		MBNetworkHTTP.NetResponsePartsSell rp = new MBNetworkHTTP.NetResponsePartsSell();

		rp.onDone = delegate(NetResponse result) {
			if (result.isSuccess()) {
				MBSoundManager.Instance().PlayOneShot("sell_card");
				if (inventory) {
					inventory.ResetInventory();
				}
				
				if (m_onSell != null)
					m_onSell();
				
				CloseStart();
			}
		};
    }
       
    /// <summary>
    /// Both buy buttons show only when visibleSkillBuyButton is set and the card has slots. The
    /// normal button takes gold and the normal price, the premium button takes diamonds and the
    /// premium price, and the day event binder is updated only when the normal button exists.
    /// </summary>
    void UpdatePrice()
    {
        if(m_infoCard == null)
            return;

        int normalValue = 0;
        int premiumValue = 0;
        if (m_infoCard != null)
        {
            normalValue = m_infoCard.GetSkillUpPriceNormal();
        }
        if (m_infoCard != null)
        {
            premiumValue = m_infoCard.GetSkillUpPricePremium();
        }
		bool visibleButton = (visibleSkillBuyButton && m_infoCard.m_nSlotNum > 0);

        if(buyNormalButton != null)
        {
			MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_SKILL_RESET, binderDayEventSkillChance);

            buyNormalButton.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
            buyNormalButton.SetPrice(normalValue);
            buyNormalButton.gameObject.SetActive(visibleButton);
        }
        if(buyPremiumButton != null)
        {
            buyPremiumButton.SetPriceType(MB_SHOP_TYPE_PRICE.DIAMOND);
            buyPremiumButton.SetPrice(premiumValue);
            buyPremiumButton.gameObject.SetActive(visibleButton);
        }
    }

    /// <summary>
    /// The gold reroll skips the confirm popup and goes straight to the purchase check; without a
    /// card, a popup asks the player to select a main card.
    /// </summary>
    public void OnClickedSkillNormal()
    {
        if (m_infoCard == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text, true);
            return;
        }

        eResetType = MB_CARD_SKILL_RESET_TYPE.NORMAL;
        ePriceType = MB_SHOP_TYPE_PRICE.GOLD;
        price = m_infoCard.GetSkillUpPriceNormal();

        MBUtil.CheckForBuy(ePriceType, price, OnCheckForBuy);
    }

    /// <summary>
    /// The diamond reroll first asks for confirmation, with the price in the text, and only Yes
    /// reaches the purchase check.
    /// </summary>
    public void OnClickedSkillPremium()
    {
        if (m_infoCard == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, MBText.carddeck_select_main_card_text, true);
            return;
        }

        eResetType = MB_CARD_SKILL_RESET_TYPE.LUCKY;
        ePriceType = MB_SHOP_TYPE_PRICE.DIAMOND;
        price = m_infoCard.GetSkillUpPricePremium();

        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_skill_ask_title, string.Format(MBText.carddeck_skill_ask_text, price));
        popup.m_onBtn0 = OnPopupYesBuySkill;
    }

    void OnPopupYesBuySkill()
    {
      MBUtil.CheckForBuy(ePriceType, price, OnCheckForBuy);
    }
    
    /// <summary>
    /// After the purchase check passes, the building deck is synced before the reset request is
    /// sent, and the stored choice fields are read only once the sync callback runs.
    /// </summary>
    void OnCheckForBuy()
    {
        MBUtilBuilding.SyncBuildingDeck(this, OnSyncUsingCardIfNeeded);
    }
    
    void OnSyncUsingCardIfNeeded()
    {
      RequestCardSkillReset(ePriceType, price, eResetType);  
    }

    /// <summary>
    /// On success the skill-up callback runs first, then the picker animation is set up; on failure
    /// a popup reports it.
    /// </summary>
    void RequestCardSkillReset(MB_SHOP_TYPE_PRICE priceType, int price, MB_CARD_SKILL_RESET_TYPE resetType)
    {
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSkillReset(m_infoCard, priceType, price, resetType, new NetResponse((result) => {
			if (result.isSuccess()) {
				if (onSkillUp != null)
					onSkillUp();

				// skill picker
				List<string> skillNameList = new List<string>();
				// The picker gets the icon names for skill ids from DICE_CONTROL while the numeric
				// value stays below 16, level strings 1 to 9, and the card's own skills and levels
				// as read after the reset.
				for (MB_CARD_SKILL skill = MB_CARD_SKILL.DICE_CONTROL; (int)skill < 16; ++skill)
				{
					skillNameList.Add("skill_" + (int)skill);
				}

				List<string> skillLevelList = new List<string>();
				for (int i=1; i<10; i++)
				{
					skillLevelList.Add( i.ToString() );
				}

				List<string> cardSkillNameList = new List<string>();
				int skillNum = 0;
				if(m_infoCard != null) {
					skillNum = m_infoCard.GetSkillNumber();
				}
                for (int i=0; i<skillNum; i++)
                {
					cardSkillNameList.Add("skill_" + m_infoCard.m_cardSkill[i].m_nSkill);
                }

				List<string> cardSkillLevelList = new List<string>();
                for (int i=0; i<skillNum; i++)
                {
                    cardSkillLevelList.Add(m_infoCard.m_cardSkill[i].m_nLv.ToString());
                }

				// Touch stays off for the whole picker animation and comes back on in its
				// completion callback, which then notifies MBUIBuildingCardSkillList of the skill
				// up for this card.
				MBGlobal.Instance().m_MainFrame.EnableTouch(false);
				m_skillPicker.StartAni(m_infoCard.m_nSlotNum, skillNameList, cardSkillNameList, skillLevelList, cardSkillLevelList, () => {
					MBGlobal.Instance().m_MainFrame.EnableTouch(true);
					MBUIBuildingCardSkillList.NotifySkillUp(m_infoCard);
				});
				

			} else {
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_skill_fail_title, MBText.carddeck_skill_fail_text, true);
			}
		})));
    }

	// ------------------------------ Animation -----------------------------
	public void PlayPartsComplete(System.Action onFinished = null)
	{
        // With no card, or with no MBAniBuildingPartsComplete component whose group equals the
        // number of parts needed for the card's grade, onFinished runs at once; otherwise the
        // matching animation gets the card and the callback, and plays.
        if (cardInfo == null)
        {
            if (onFinished != null)
                onFinished();

            return;
        }

		int needCount = MBInfoCard.GetPartsNeedCount( cardInfo.grade);
		MBAniBuildingPartsComplete[] listAni = gameObject.GetComponents<MBAniBuildingPartsComplete>();
		MBAniBuildingPartsComplete aniComplete = null;
		foreach(MBAniBuildingPartsComplete ani in listAni)
		{
			if(ani.group == needCount) {
				aniComplete = ani;
				break;
			}
		}

		if(aniComplete != null)
		{
			aniComplete.buildingInfo = cardInfo;
			aniComplete.onPlayFinished = onFinished;
			aniComplete.Play();
		}
		else if(onFinished != null)
		{
			onFinished();
		}
	}

	public IEnumerator PlayNew(float delay = 0)
	{
		// After the delay, the NEW tag is shown with no action buttons and with the level-up tag
		// and background hidden; isNewTag is true only while this is set up and both tag flags end
		// false.
		yield return new WaitForSeconds(delay);

		cardInfo.tagEventQueueNew = false;						// NEW태그가 있었다는 걸 소비
		cardInfo.isNewTag = true;

		SelectBtn(TYPE_BUTTON.none);
		SetLevelUpTag(false);
		SetNewTag(true);
        SetActiveBackground(false);

		cardInfo.isNewTag = false;
		cardInfo.isLVUPTag = false;
	}

	/// <summary>
	/// Starts the level-up animation from the queued starting exp to the card's current exp,
	/// passing isSimpleMode through.
	/// </summary>
	public void PlayLevelUp(bool isSimpleMode = false)
	{
        animationLevelUp = MBAnimationBuildingLevelUp.Begin(this, cardInfo.tagEventQueueLevelUpExpFrom, cardInfo.m_nExp, isSimpleMode);
	}

	public IEnumerator PlayLevelUpFast(int depth = -1, float delay = 0f)
	{
        // Shows the result without the animation: after the delay, the root returns to its local
        // origin and two inherited start flags are set before PopupStart, then the card is redrawn
        // with the level-up tag. A depth of -1 leaves the panel depth unchanged.
        yield return new WaitForSeconds(delay);

        m_objRoot.transform.localPosition = Vector3.zero;
        popupStartAfterLoading = false;
        enablePopupStart = true;

        StartPopup(cardInfo);
        PopupStart();

        SetSkillInfo( 0);
        SetLevelUpTag(true);
        SetNewTag(false);

        cardInfo.isNewTag = false;
        cardInfo.isLVUPTag = false;

        if (depth != -1)
        {
            UpdatePanelDepth(depth, -1);
        }
	}

	public IEnumerator PlayBuildingParts(float delay = 0)
	{
		// After the delay, switches to the parts view with the NEW tag, no action buttons and no
		// background.
		yield return new WaitForSeconds(delay);

        SelectBtn(TYPE_BUTTON.none);
        SetLevelUpTag(false);
        cardInfo.isLVUPTag = false;

		SetNewPartsTag(true);
		SetNewTag(true);
		SetActiveBackground(false);
	}

	public IEnumerator PlayBuldingPartsComplete(float delay = 0)
	{
		// Goes back to the normal card view, then plays the completion animation whose group
		// matches the number of needed parts and waits its delay plus duration, plus 1.5 seconds,
		// so a caller yielding on this coroutine resumes only after that. If none matches, only
		// the 1.5 seconds are waited; delay 0.5 and duration 1 give 3 seconds in all.
		yield return new WaitForSeconds(delay);

		cardInfo.isNewTag = true;
		
		SelectBtn(TYPE_BUTTON.none);
		SetLevelUpTag(false);
		SetNewPartsTag(false);
		SetNewTag(false);
        SetActiveBackground(false);

        cardInfo.isNewTag = false;
        cardInfo.isLVUPTag = false;

		int needCount = MBInfoCard.GetPartsNeedCount(cardInfo.grade);
		float lifeTime = 0;

		MBAniBuildingPartsComplete[] listAni = gameObject.GetComponents<MBAniBuildingPartsComplete>();
		foreach(MBAniBuildingPartsComplete ani in listAni)
		{
			if(ani.group == needCount) {
				lifeTime = ani.delay + ani.duration;
				ani.buildingInfo = cardInfo;
				ani.enabled = true;
				ani.Play();
				break;
			}
		}

		yield return new WaitForSeconds(lifeTime);
        yield return new WaitForSeconds(1.5f);
    }
}
