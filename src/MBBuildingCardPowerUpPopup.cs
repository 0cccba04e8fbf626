/*
 * Hosts four building card tabs: combined level-and-grade, skill, level-up and grade-up. Clicks
 * and selections go to whichever tab currentTab names. currentCard holds the main card across tab
 * switches and is applied again to each tab that is opened. It is also updated by inventory clicks
 * and by the level-and-grade-up event. A static list, kept in OnEnable and OnDisable, tracks
 * enabled instances, so currentPopup is the one enabled most recently.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBBuildingCardPowerUpPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CardDeck_PowerUp");

	public static List<MBBuildingCardPowerUpPopup> listPopup = new List<MBBuildingCardPowerUpPopup>();
	public static MBBuildingCardPowerUpPopup currentPopup
	{
		get
		{
			// Returns null when no instance is enabled.
			if(listPopup.Count > 0)
			{
				return listPopup[listPopup.Count -1];
			}
			return null;
		}
	}

    public Camera uiScrollCamera;

    public MBUiTab m_tabRoot;
	public MBUIBuildingLevelAndGradeUp tabBuildingLevelAndGradeUp;
	public MBUIBuildingCardLevelUp tabBuildingLevelUp;
	public MBUIBuildingCardGradeUp tabBuildingGradeUp;
	public MBUIBuildingCardSkillList tabBuildingSkillUp;

	[HideInInspector]
	public MBInfoCard currentCard = null;

	public MBInfoCard CurrentCard
	{
		get
		{
			return currentCard;
		}
	}

	[HideInInspector]
	public BUILDINGTAB_TYPE currentTab = BUILDINGTAB_TYPE.NULL;

	/// <summary>
	/// The values follow the tab order, because OnClickedTab casts the tab's SelectIndex straight
	/// to this enum. Index 1 is SKILL.
	/// </summary>
	public enum BUILDINGTAB_TYPE
	{
		NULL = -1,

		LEVEL_AND_GRADEUP,
		SKILL,
		LEVELUP,
		GRADEUP,
		MAX,
	}

	public enum PopupType
	{
		Default,

		Target,
	}
	
	void OnEnable()
	{
		listPopup.Add(this);
		// Subscribing here and unsubscribing in OnDisable means only enabled popups get the event.
		// Removing a new delegate instance works because delegates compare equal by target and
		// method.
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += new MBUIBuildingLevelAndGradeUp.OnLevelAndGradeUp(MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp);
	}
	
	void OnDisable()
	{
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= new MBUIBuildingLevelAndGradeUp.OnLevelAndGradeUp(MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp);
		listPopup.Remove(this);
	}

	protected override void OnOpenFinished()
	{
		base.OnOpenFinished();

		// When opened on the grade-up tab with a card that has no usable material cards, a warning
		// popup and sound are played.
		if (currentTab == BUILDINGTAB_TYPE.GRADEUP)
		{
			if(currentCard != null)
			{
				if(MBUtilBuilding.GetBuildingGradeUpSubCount(currentCard) == 0)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_gradeup_material_lack_title, MBText.popup_building_gradeup_material_lack_text, true);
					MBSoundManager.Instance().PlayOneShot("lack_source", 1.0f);
				}
			}
		}
	}

	public override void CloseStart()
	{
		base.CloseStart();
		if(tabBuildingLevelUp.gameObject.activeSelf && tabBuildingLevelUp.objSubBuildingArrow != null)
		{
			tabBuildingLevelUp.objSubBuildingArrow.SetActive(false);
        }

        if (uiScrollCamera != null)
        {
            uiScrollCamera.gameObject.SetActive(false);
        }
    }

	public void LockMainSlot(bool value)
	{
		// The lock is passed to every tab that is assigned.
		if(tabBuildingLevelAndGradeUp != null)
		{
			tabBuildingLevelAndGradeUp.isLockMainSlot = value;
		}

		if(tabBuildingLevelUp != null)
		{
			tabBuildingLevelUp.isLockMainSlot = value;
		}

		if(tabBuildingGradeUp != null)
		{
			tabBuildingGradeUp.isLockMainSlot = value;
		}

		if(tabBuildingSkillUp != null)
		{
			tabBuildingSkillUp.isLockMainSlot = value;
		}
	}

	public void SetTargetDeckNation(MB_NATION nationCode)
	{
		if (tabBuildingLevelAndGradeUp != null)
		{
			// Only the combined tab's reserved main slots are filled, using every user card whose
			// deck nation matches.
			tabBuildingLevelAndGradeUp.inventory.listReservedMainSlots.Clear();

			foreach(MBInfoCard card in MBUserInfo.Instance.listCard)
			{
				if(card.deckNationCode == nationCode)
				{
					tabBuildingLevelAndGradeUp.inventory.listReservedMainSlots.Add(card);
				}
			}
		}
	}
	
	public void SetMainCardSelection(MBInfoCard infoCard)
	{
		// The card is stored before it is sent on, so ChangeCardDectType can apply it again after
		// a tab switch.
		currentCard = infoCard;

		switch (currentTab)
		{
		case BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP:
			if(tabBuildingLevelAndGradeUp != null)
			{
				tabBuildingLevelAndGradeUp.SelectMainSelection(infoCard);
			}
			
			break;
		case BUILDINGTAB_TYPE.LEVELUP:
			if(tabBuildingLevelUp != null)
			{
				tabBuildingLevelUp.SelectMainSelection(infoCard);
			}
			
			break;
		case BUILDINGTAB_TYPE.GRADEUP:
			if(tabBuildingGradeUp != null)
			{
				tabBuildingGradeUp.SelectMainSelection(infoCard, false);
			}
			break;
		case BUILDINGTAB_TYPE.SKILL:
			if(tabBuildingSkillUp != null)
			{
                tabBuildingSkillUp.SelectMainSelection(infoCard);
			}
			break;
		}
	}

	public void OnClickedHelp()
	{
		if(currentTab == BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP)
		{
			MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_020_2);
		}
		else if(currentTab == BUILDINGTAB_TYPE.GRADEUP)
		{
			MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_020_3);
		}
		else if(currentTab == BUILDINGTAB_TYPE.SKILL)
		{
			MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_020_4);
		}
	}

	public void OnClickedSkillBook()
	{
		MBUIStateManager.Instance.PushSkillBookPopup();
	}

	public void OnClickedTab(MBUiTab tab)
	{
		ChangeCardDectType((BUILDINGTAB_TYPE)tab.SelectIndex);
	}
	
	public void ChangeCardDectType(BUILDINGTAB_TYPE type)
	{
        // All tabs are hidden first, so at most one is active afterward. NULL or MAX shows none.
        if (tabBuildingLevelAndGradeUp != null)
        {
            tabBuildingLevelAndGradeUp.gameObject.SetActive(false);
        }

        if (tabBuildingLevelUp != null)
        {
            tabBuildingLevelUp.gameObject.SetActive(false);
        }

		if(tabBuildingGradeUp != null)
		{
			tabBuildingGradeUp.gameObject.SetActive(false);
		}

		if(tabBuildingSkillUp != null)
		{
			tabBuildingSkillUp.gameObject.SetActive(false);
		}

		currentTab = type;

		switch (type)
		{
		case BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP:
			tabBuildingLevelAndGradeUp.gameObject.SetActive(true);
			break;
		case BUILDINGTAB_TYPE.LEVELUP:
				tabBuildingLevelUp.gameObject.SetActive(true);
			break;
		case BUILDINGTAB_TYPE.GRADEUP:
				tabBuildingGradeUp.gameObject.SetActive(true);
			break;
		case BUILDINGTAB_TYPE.SKILL:
			tabBuildingSkillUp.gameObject.SetActive(true);
			break;
		}

		if (CurrentCard != null)
		{
			// The kept card is selected again in the newly shown tab.
			SetMainCardSelection(CurrentCard);
		}
	}

	public void OnClickBuilding(GameObject obj)
	{
		OnClickInventorySlot(obj);
	}

	public void OnClickInventorySlot(GameObject obj)
	{
		switch (currentTab)
		{
		case BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP:
			tabBuildingLevelAndGradeUp.OnClickedCardStorage(obj);
			// After the tab handles the click, its main selection is read back so currentCard
			// follows what the tab chose.
			currentCard = tabBuildingLevelAndGradeUp.m_cardMainSelection;
			break;
		case BUILDINGTAB_TYPE.LEVELUP:
			tabBuildingLevelUp.OnClickedCardStorage(obj);
				currentCard = tabBuildingLevelUp.m_cardMainSelection;
			break;
		case BUILDINGTAB_TYPE.GRADEUP:
			tabBuildingGradeUp.OnClickedCardStorage(obj);
				currentCard = tabBuildingGradeUp.m_cardMainSelection;
			break;
		case BUILDINGTAB_TYPE.SKILL:
			tabBuildingSkillUp.OnClickedCardStorage(obj);
			currentCard = tabBuildingSkillUp.m_cardMainSelection;
			break;
		}
	}

	public void OnClickSubSelection(GameObject obj)
	{
		switch (currentTab)
		{
		case BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP:
			tabBuildingLevelAndGradeUp.OnClickedLevelUpCardSub(obj);
			break;
		case BUILDINGTAB_TYPE.LEVELUP:
			tabBuildingLevelUp.OnClickedLevelUpCardSub(obj);
			break;
		case BUILDINGTAB_TYPE.GRADEUP:
				// The grade-up tab does not use the clicked object.
				tabBuildingGradeUp.OnClickedEvolutionCardSub();
			break;
		case BUILDINGTAB_TYPE.SKILL:
			break;
		}
	}
	
	public void OnClickedTabItem(GameObject obj)
	{
		if(m_tabRoot == null)
		{
			return;
		}

		// A result of -1 means the object is not one of the tabs.
		int index = m_tabRoot.GetIndex(obj);
		if(index == -1)
		{
			return;
		}

		bool isNext = true;

		float waitTime = 0.0f;

		// Opening the skill tab is blocked when the card has no slots. When the skill-up tutorial
		// can play, it starts, and the tab switch is delayed by one second.
		if(index == 1) // 스킬 업
		{
			if(CurrentCard != null)
			{
                if (CurrentCard.m_nSlotNum > 0)
                {
                    if (MBMenuTutorialManager.CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_SKILLUP))
                    {
                        waitTime = 1.0f;
                        StartCoroutine(MBMenuTutorialManager.PlayBuildingSkillUp(this, tabBuildingSkillUp, 0.0f, null, null, false));
                    }
                }
                else
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_skillup_lack_slot_title, MBText.popup_skillup_lack_slot_text, true);
                    MBSoundManager.Instance().PlayOneShot("lack_source", 1.0f);
                    isNext = false;
                }			
			}
		}

		if(isNext)
		{
			System.Action act = delegate() 
			{
				m_tabRoot.OnClicked(obj);
			};

			// The switch itself happens in m_tabRoot.OnClicked after waitTime.
			MBGlobal.Instance().DelayFunc(waitTime, act);
		}
	}

	void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		// Keeps currentCard in step with the main card reported after a level-and-grade-up.
		currentCard = mainCard;
	}
}
