/*
 * Runs the building card deck screen. Start hides the lobby, moves the top info bar, opens the
 * landmark shop if a mission link asked for it, and keeps the main menu music playing. OnDisable
 * reverses the lobby and top bar changes and clears every card's new tag. Other scenes request a
 * card's info popup through OnStateRequest with an inventory id. Most deck work is delegated to
 * MBUtilBuilding and to the land tab in m_landTab, and the back key's behaviour depends on
 * tutorial progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene021CardDeck : MBSceneUIState
{
	/// <summary>
	/// NULL (-1) means no deck view is chosen; ALL_CARD starts at 0.
	/// </summary>
	public enum MB_CARDDECK_TYPE
	{
		NULL = -1,
		ALL_CARD,
		LINE_1_CARD,
		LINE_2_CARD,
		LINE_3_CARD,
		LINE_4_CARD,
		MAX
	}

	public enum MB_CARDDECK_MANAGE_STATE
	{
		NORMAL,
		ADD
	}

	public const int SUB_CARD_GROWTHUP_NUMBER_MAX = 6;

	public const int SUB_CARD_EVOLUTION_NUMBER_MAX = 1;

	[HideInInspector]
	public List<MBInfoCard> m_fakeCardList = new List<MBInfoCard>();

	[Header("[Scene021CardDeck]")]
	public MBUIBuildingTabLand m_landTab;

	public Animator m_BuyBtnAni;

	[HideInInspector]
	public MBUIBuildingTab buildingTab;

	/// <summary>
	/// Starts as NULL, and OnEnable resets ALL_CARD back to NULL. OnClickedQuestion acts only when
	/// this is ALL_CARD.
	/// </summary>
	private Scene021CardDeck.MB_CARDDECK_TYPE m_eCardDeckType = Scene021CardDeck.MB_CARDDECK_TYPE.NULL;

	private MBInvitePurcaseButton m_btnGrowthUpInvite;

	private MBInvitePurcaseButton m_btnEvolutionInvite;

	/// <summary>
	/// The scene cannot be closed while the building deck is short of cards.
	/// </summary>
	public override bool CanFinishScene()
	{
		if (MBUtilBuilding.IsLackBuildingDeck())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// The sync coroutine starts only after the check coroutine has finished, because each yield
	/// return waits for its coroutine.
	/// </summary>
	public IEnumerator SyncBuldingDeck()
	{
		yield return base.StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, null, null));
		yield return base.StartCoroutine(MBUtilBuilding.PlaySyncBuildingDeck(this, null));
	}

	public void SyncUsingCardIfNeeded(Action onSynced = null)
	{
		MBUtilBuilding.SyncBuildingDeck(this, onSynced);
	}

	public void CloseInvenPopup()
	{
		if (this.m_landTab == null)
		{
			return;
		}
		if (this.m_landTab.InvenPopup == null)
		{
			return;
		}
		this.m_landTab.InvenPopup.Close(true);
	}

	public void ResetGrid()
	{
		if (this.m_landTab != null)
		{
			this.m_landTab.LineReset();
		}
	}

	/// <summary>
	/// Sorts in descending order, which is why card2 is compared with card1: by base price, then
	/// grade, then level. For example, prices 200 and 100 put the 200 card first; with equal price
	/// and grade, level 5 comes before level 3.
	/// </summary>
	public static int SortBuildingCard(MBInfoCard card1, MBInfoCard card2)
	{
		double num = (double)card2.m_basePrice.CompareTo(card1.m_basePrice);
		if (num == 0.0)
		{
			num = (double)card2.grade.CompareTo(card1.grade);
			if (num == 0.0)
			{
				return card2.m_nLevel.CompareTo(card1.m_nLevel);
			}
			return card2.grade.CompareTo(card1.grade);
		}
		else
		{
			return card2.m_basePrice.CompareTo(card1.m_basePrice);
		}
	}

	private void OnEnable()
	{
		MBUtilBuilding.ArrangementEmptySlot();
		if (this.m_eCardDeckType == Scene021CardDeck.MB_CARDDECK_TYPE.ALL_CARD)
		{
			this.m_eCardDeckType = Scene021CardDeck.MB_CARDDECK_TYPE.NULL;
		}
	}

	/// <summary>
	/// Every card's new tag and the new-card list are cleared on leaving, so new markers appear
	/// only on the first visit after a card is gained.
	/// </summary>
	private void OnDisable()
	{
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.EnableLobby();
		}
		MBTopInfomation.Instance.MoveContentsScene(false);
		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
		{
			if (MBUserInfo.Instance.listCard[i].isNewTag)
			{
				MBUserInfo.Instance.listCard[i].isNewTag = false;
			}
		}
		MBUserInfo.Instance.m_NewCardList.Clear();
	}

	protected override void Start()
	{
		base.Start();
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.DisableLobby();
		}
		MBTopInfomation.Instance.MoveContentsScene(true);
		this.buildingTab = base.GetComponent<MBUIBuildingTab>();
		// If the LandMarkGacha link is flagged true, the shop opens. The link is removed
		// afterwards so it triggers only once.
		Dictionary<MissionSceneLink, bool>.Enumerator enumerator = MBGlobal.Instance().m_dicMissionLink.GetEnumerator();
		while (enumerator.MoveNext())
		{
			KeyValuePair<MissionSceneLink, bool> current = enumerator.Current;
			if (current.Key == MissionSceneLink.LandMarkGacha && current.Value)
			{
				this.OnClickedShop();
			}
		}
		MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.LandMarkGacha);
		// Playback starts only when another track is playing, so returning here does not restart
		// the same music.
		if (MBSoundManager.Instance().CurPlayBGMSoundName != "BGM_main_menu")
		{
			MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu", 0.4f);
		}
	}

	public void UpdateAllDeck()
	{
		if (this.m_landTab != null)
		{
			this.m_landTab.RefreshTap();
			this.m_landTab.UpdateAll();
		}
	}

	protected override void Update()
	{
		base.Update();
	}

	public override void OnStateRequest(MBUIStateMessage requestMsg)
	{
		// Data slot 0 holds an inventory id. The default of -1, or any negative value, means no
		// popup is wanted.
		long data = requestMsg.GetData(0, -1L);
		if (data >= 0L)
		{
			MBInfoCard cardInfoByInvenId = MBUserInfo.Instance.GetCardInfoByInvenId(data);
			if (cardInfoByInvenId == null)
			{
				return;
			}
			MBCardInfoPopupAdded mBCardInfoPopupAdded = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(cardInfoByInvenId, null, null);
			if (mBCardInfoPopupAdded != null)
			{
				mBCardInfoPopupAdded.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
				// The popup shows the level-up and new tags first, and the card's flags are
				// cleared afterwards so each tag appears only once.
				mBCardInfoPopupAdded.SetLevelUpTag(cardInfoByInvenId.isLVUPTag, true);
				mBCardInfoPopupAdded.SetNewTag(cardInfoByInvenId.isNewTag);
				cardInfoByInvenId.isLVUPTag = false;
				cardInfoByInvenId.isNewTag = false;
				mBCardInfoPopupAdded.m_onClose = delegate()
				{
				};
			}
		}
	}

	public void OnClickedTab(MBUiTab tab)
	{
	}

	public void OnClickedCardStorage(GameObject obj)
	{
	}

	public void OnClickedQuestion()
	{
		Scene021CardDeck.MB_CARDDECK_TYPE eCardDeckType = this.m_eCardDeckType;
		if (eCardDeckType == Scene021CardDeck.MB_CARDDECK_TYPE.ALL_CARD)
		{
			MBHelpScreenPopup mBHelpScreenPopup = MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_020_1);
			MBUIBinder component = mBHelpScreenPopup.GetComponent<MBUIBinder>();
			// The help layout expects at least nine cards. Slots 0 to 5 show cards 0 to 5 with
			// SetCard's second flag set to true, and slots 6 to 14 show cards 0 to 8 with it set
			// to false.
			for (int i = 0; i < 6; i++)
			{
				component.GetUI(i).GetComponent<MBCardFrame>().SetCard(MBUserInfo.Instance.listCard[i], true, false, null, true, MB_DECK_SORT_TYPE.NULL, false, default(EventDelegate));
			}
			for (int j = 6; j < 15; j++)
			{
				component.GetUI(j).GetComponent<MBCardFrame>().SetCard(MBUserInfo.Instance.listCard[j - 6], false, false, null, true, MB_DECK_SORT_TYPE.NULL, false, default(EventDelegate));
			}
			mBHelpScreenPopup.onCloseStart = delegate()
			{
			};
		}
	}

	public void OnClickedShop()
	{
		if (this.m_BuyBtnAni != null)
		{
			this.m_BuyBtnAni.Play("Landmark_icon_selet_ani");
		}
		// Touches under popups are blocked for 0.5 seconds while the button animation plays. The
		// delayed callback re-enables them and then opens the building pack.
		MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(false);
		MBGlobal.Instance().DelayFunc(0.5f, delegate()
		{
			MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
			MBTopInfomation.Instance.OnClickedBtnBuildingPack(false);
		});
	}

	public void OnClickedUsingCardAuto()
	{
	}

	public override void OnClickedBackKey()
	{
		// In the landmark tutorial states, the back key asks to quit the app instead of leaving
		// the scene.
		if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandmarkBase || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkHave || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkMore || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkNoHave || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.LandMarkNoHave)
		{
			MBBasicBtn2Popup mBBasicBtn2Popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit, false);
			// The depth and sortingOrder are raised so the quit prompt sits above the tutorial
			// layers.
			mBBasicBtn2Popup.transform.GetComponent<UIPanel>().depth = 5000;
			mBBasicBtn2Popup.transform.GetComponent<UIPanel>().sortingOrder = 12;
			mBBasicBtn2Popup.m_onBtn0 = delegate()
			{
				global::UnityEngine.Application.Quit();
			};
		}
		else if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max)
		{
			if (this.IsOpenPopup())
			{
				this.CloseAllPopup();
			}
			else
			{
				base.OnClickedBackKey();
			}
		}
		else
		{
			base.OnClickedBackKey();
		}
	}

	public bool IsOpenPopup()
	{
		return this.m_landTab != null && this.m_landTab.IsOpenPopup();
	}

	public void CloseAllPopup()
	{
		if (this.m_landTab != null)
		{
			this.m_landTab.CloseCurrentPopup();
		}
	}

	public void OnClickedHelp()
	{
	}

	/// <summary>
	/// Checks the building deck before upgrading. Cancelling the check opens the power-up popup in
	/// level-and-grade-up mode.
	/// </summary>
	public void OpenBuildingLevelUp()
	{
		Action onResult = delegate()
		{
			if (buildingTab != null)
			{
			}
		};
		Action onCancel = delegate()
		{
			MBUIStateManager.Instance.PushBuildingCardPowerUp(null, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP, null);
		};
		base.StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, onResult, onCancel));
	}
}
