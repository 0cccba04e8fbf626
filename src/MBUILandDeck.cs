/*
 * Keeps the land screen's row of nation land cards and its building-card deck panel in sync with
 * the player's building cards. While enabled, it subscribes to static events from the deck,
 * level-up, grade-up, skill and rearrangement screens. Each event refreshes only the land card
 * whose nationCode matches the changed card, then recomputes the summary labels through
 * UpdateInfo. OpenBuildingCardDeck toggles the deck for a nation, and the static
 * MBUILandCard.currentNationCode, shared with the land cards, records which nation it is focused
 * on. Buttons for parts, reserved cards and the shop first run the
 * MBUtilBuilding.CheckBuildingDeck coroutine, which decides between a cancel action and an ok
 * action.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUILandDeck : MonoBehaviour {

	/// <summary>
	/// In Default mode the deck hides its own land card list and selection highlights are refreshed
	/// here; in World mode the deck shows the list and selection updates are skipped.
	/// </summary>
	public enum DeckType {
		Default = 0,
		World,
	}

	public DeckType deckType = DeckType.Default;

	public Transform transBuildingCardDeck;
	public MBUIBuildingCardDeck uiBuildingCardDeck;
	public MBUIBuildingPartsDeck uiBuildingPartsDeck = null;

	public MBBuildingBadge buildingBadge = null;

	public UILabel labelBuildingCardTotalPrice = null;
	public UILabel labelBuildingCardReservedCount = null;
	public UILabel labelBuildingPartsCount = null;

	public UIScrollView scrollViewLand = null;

	/// <summary>
	/// Entries are matched to nations by position: entry i gets MBNationDeck.nationList[i] in
	/// UpdateLandCard and UpdateLandCardByIndex.
	/// </summary>
	public MBUILandCard[] landCardList = null;
	private MBUIBuildingArrangement buildingArrangement;
	
	private bool openedPopup = false;

	public GameObject objRearrangementTarget;

#region events
	/// <summary>
	/// Cards are refreshed before the deck is reopened for the remembered nation. force is required
	/// here because currentNationCode already equals that nation, and without it
	/// OpenBuildingCardDeck would treat the call as a toggle and close the deck.
	/// </summary>
	private void OnEnable() {
        MBUIBuildingCardDeck.onAddedList += OnBuildingCardAdded;
		MBUIBuildingCardDeck.onRemovedList += OnBuildingCardRemoved;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardLevelUp.onLevelUpList += OnBuildingCardLevelUp;
		MBUIBuildingCardGradeUp.onGradeUpList += OnBuildingCardGradeUp;
		MBUIBuildingCardSkillList.onSkillUpList += OnBuildingCardSkillUp;
		MBUIBuildingCardDeck.onRearrangementList += OnRearrangementFinish;
		
		MBUtilBuilding.ArrangementEmptySlot();
		
		if(uiBuildingCardDeck) {
			uiBuildingCardDeck.gameObject.SetActive(false);
		}

		UpdateLandCard();

		if(MBUILandCard.currentNationCode != 0) {
			OpenBuildingCardDeck(MBUILandCard.currentNationCode, true);
		}

		UpdateInfoSelection();
		if(uiBuildingCardDeck != null)
		    uiBuildingCardDeck.onClose = OnCloseBuildingDeck;

		if(scrollViewLand != null) {
			scrollViewLand.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Each handler added in OnEnable is removed here; the events are static, so a leftover
	/// subscription would keep calling into this component while it is disabled.
	/// </summary>
	private void OnDisable() {
		if(scrollViewLand != null) {
			scrollViewLand.gameObject.SetActive(false);
		}

		MBUIBuildingCardDeck.onAddedList -= OnBuildingCardAdded;
		MBUIBuildingCardDeck.onRemovedList -= OnBuildingCardRemoved;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardLevelUp.onLevelUpList -= OnBuildingCardLevelUp;
		MBUIBuildingCardGradeUp.onGradeUpList -= OnBuildingCardGradeUp;
		MBUIBuildingCardSkillList.onSkillUpList -= OnBuildingCardSkillUp;
		MBUIBuildingCardDeck.onRearrangementList -= OnRearrangementFinish;
	}

	void Start() {
		buildingArrangement = GetComponent<MBUIBuildingArrangement>();
	}
	
	private static System.Action OnClose;
	
	void Update() {

		// Checked every frame, so the full card refresh happens on the first frame the state
		// manager's scene-state stack is empty while openedPopup is set, and only once per
		// setting.
		if(openedPopup && MBUIStateManager.Instance.m_sSceneState.Count == 0) {
			openedPopup = false;
			UpdateLandCard();
		}
	}
#endregion
	
#region uis
	/// <summary>
	/// Null entries are skipped. nationList must have at least as many entries as landCardList,
	/// because it is indexed by the same i.
	/// </summary>
	public void UpdateLandCard() {
		for(int i = 0 ; i < landCardList.Length; i++) {
			if(landCardList[i] != null) {
				landCardList[i].nationCode = MBNationDeck.nationList[i];
				landCardList[i].UpdateCard();
			}
		}
		UpdateInfo();
	}
	
	/// <summary>
	/// Only the first card with a matching nationCode is refreshed. If none matches, for example a
	/// card not placed in any deck, only the summary labels update.
	/// </summary>
	private void UpdateLandCard(int nationCode) {
		for(int i = 0 ; i < landCardList.Length; i++) {
			if(landCardList[i] != null) {
				if(landCardList[i].nationCode == nationCode) {
					landCardList[i].UpdateCard();
					break;
				}
			}
		}
		UpdateInfo();
	}

	public MBUILandCard GetLandCard(MB_NATION nationCode) {
		foreach(MBUILandCard card in landCardList) {
			if(card != null && card.nationCode == (int)nationCode) {
				return card;
			}
		}
		return null;
	}

	/// <summary>
	/// Out-of-range indexes return without touching anything, and reset is passed straight to the
	/// card's UpdateCard.
	/// </summary>
	public void UpdateLandCardByIndex(int index, bool reset = false) {
		if(index < 0) {
			return;
		}

		if(index >= landCardList.Length) {
			return;
		}

		landCardList[index].nationCode = MBNationDeck.nationList[index];
		landCardList[index].UpdateCard(reset);
		UpdateInfo();
	}
	
	public void UpdateInfo() {
		if (labelBuildingCardTotalPrice) {
			float myBuildingPrice = (float)GetTotalPrice();
			// The summed price is scaled down by 10,000 and then truncated, so 1,234,567 becomes
			// 123.4567 and is shown as 123.
			myBuildingPrice *= 0.0001f;
			labelBuildingCardTotalPrice.text = MBUtil.NumberFormat((int)myBuildingPrice);
		}
		if(labelBuildingCardReservedCount != null) {
			// The reserved count adds unused building cards to all building parts. For example, 5
			// unused cards and 3 parts show 8, while the parts label shows 3.
			labelBuildingCardReservedCount.text = (MBUserInfo.Instance.GetUnUsingBuildingCardCount() + MBUserInfo.Instance.listBuildingParts.Count).ToString();
		}
		if(labelBuildingPartsCount != null) {
			labelBuildingPartsCount.text = MBUserInfo.Instance.listBuildingParts.Count.ToString();
		}
		if(buildingBadge != null) {
			buildingBadge.UpdateInfo();
		}
		if(buildingArrangement != null) {
			buildingArrangement.UpdateInfo();
		}
        if (GetComponent<MBUIBuildingTotalInfo>() != null)
        {
            GetComponent<MBUIBuildingTotalInfo>().UpdatePriceInfo();
        }
	}

	private void UpdateInfoSelection() {
		if(deckType == DeckType.Default) {
			for(int i = 0; i < landCardList.Length; i++) {
				landCardList[i].UpdateInfoSelection();
			}
		}
	}

	/// <summary>
	/// Only cards with a nonzero m_deckNation, meaning cards placed in some nation's deck, add to
	/// the total.
	/// </summary>
	public double GetTotalPrice() {
		double totalPrice = 0;
		for(int i = 0; i < MBUserInfo.Instance.listCard.Count; i++) {
			if(MBUserInfo.Instance.listCard[i].m_deckNation != 0) {
				totalPrice += MBUserInfo.Instance.listCard[i].GetPriceValue();
			}
		}
		return totalPrice;
	}
#endregion
	
#region events
	public void CloseBuildingCardDeck() {
		if(uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.CloseWindow(true, null);
		}
	}

	/// <summary>
	/// Codes of zero or less are ignored. Asking again for the nation already focused, without
	/// force, only closes the deck if it is open.
	/// </summary>
	public void OpenBuildingCardDeck(int nationCode, bool force = false) {
		if(nationCode <= 0)
			return;
		
		if(!force && MBUILandCard.currentNationCode == nationCode) {
			if(uiBuildingCardDeck.gameObject.activeSelf) {
				uiBuildingCardDeck.CloseWindow(true, null);
			}
			return;
		}
		
		// The reopening work is wrapped in a delegate so it can run right away or be passed to
		// CloseWindow when the deck is still open.
		System.Action action = delegate() {
			uiBuildingCardDeck.buttonCloseBackground.gameObject.SetActive(false);
			uiBuildingCardDeck.buttonCloseBackgroundWorld.gameObject.SetActive(true);
			if(deckType == DeckType.Default) {
				uiBuildingCardDeck.visibleLandCardList = false;
			}
			else {
				uiBuildingCardDeck.visibleLandCardList = true;
			}
			
			if(!uiBuildingCardDeck.gameObject.activeSelf) {
				uiBuildingCardDeck.gameObject.SetActive(true);
			}
			
			uiBuildingCardDeck.OpenWindow(null);
			
			if(transBuildingCardDeck != null) {
				// The deck is placed at the anchor's position but 10 units lower, and takes the
				// anchor's rotation and scale.
				uiBuildingCardDeck.transform.localPosition = new Vector3(transBuildingCardDeck.localPosition.x, transBuildingCardDeck.localPosition.y - 10, transBuildingCardDeck.localPosition.z);
				uiBuildingCardDeck.transform.localRotation = transBuildingCardDeck.localRotation;
				uiBuildingCardDeck.transform.localScale = transBuildingCardDeck.localScale;
			}
			
			uiBuildingCardDeck.Focus(nationCode);
			// currentNationCode is recorded only after the deck opens, so the next click on the
			// same land card takes the toggle-close branch above.
			MBUILandCard.currentNationCode = nationCode;

			UpdateInfoSelection();
			// 보유건뺏지창 - 로딩 후 포커스를 국가위치로 이동하는게 제대로 안되어서 추가
			if(uiBuildingCardDeck.pivotRect != null) {
				// The land card for this nation becomes the pivot target, so the deck's focus
				// follows that card's pivotTransform.
				MBUILandCard card = null;
				foreach(MBUILandCard c in landCardList) {
					if(c.nationCode == nationCode) {
						card = c;
						break;
					}
				}
				if(card != null) {
					uiBuildingCardDeck.pivotRect.target = card.pivotTransform;
					uiBuildingCardDeck.pivotRect.UpdatePivot();
				}
			}
		};
		
		if(uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.CloseWindow(false, action);
		}
		else {
			action();
		}
	}

	public void OpenBuildingPartsDeck() {
		
		System.Action cancelAction = delegate() {
			UpdateLandCard();
		};
		
		System.Action okAction = delegate() {
			OnOpenBuildingPartsDeck();
		};
		
		// Nothing opens directly: the coroutine runs okAction to show the parts popup or
		// cancelAction to refresh every land card.
		StartCoroutine( MBUtilBuilding.CheckBuildingDeck(this, cancelAction, okAction) );
	}
	
	private void OnOpenBuildingPartsDeck() {
		MBBuildingCardSellPopup popup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingParts, false, true, 0, false);
		popup.onClose = () => {
			popup.inventory.enableGroup = true;
			UpdateInfo();
		};
	}
	
	public void OpenBuildingCardReservedDeck() {
		
		System.Action cancelAction = delegate() {
			UpdateLandCard();
		};
		
		System.Action okAction = delegate() {
			OpenBuildingReservedDeck();
		};
		
		StartCoroutine( MBUtilBuilding.CheckBuildingDeck(this, cancelAction, okAction) );
	}
	
	public MBBuildingCardSellPopup OpenBuildingReservedDeck() {
		MBBuildingCardSellPopup popup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingCardReserved, false, true, 0, true);
		if(popup != null) {
			// Before the reserved-card popup closes, MBInfoCard records are cleared and the
			// summary labels are recomputed.
			popup.onClosePreStart = () => {
				MBInfoCard.RecordClear();
				UpdateInfo();
			};
			popup.onClose = () => {
			};
			popup.inventory.enableGroup = true;
			popup.inventory.inventoryGrid.m_scrollView.ResetPosition();
		}
		return popup;
	}

	public void OpenBuildingCardShop() {

		System.Action cancelAction = delegate() {
			UpdateLandCard();
		};
		
		System.Action okAction = delegate() {
			OnOpenBuildingCardShop();
		};

		StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, cancelAction, okAction));
	}

	private void OnOpenBuildingCardShop() {
		Scene400Store1.GoBuildingPackShop(true, false, false);
	}

	public void OnClickRearrangement() {
		// The finish handler clears itself after running once, so a later arrangement started
		// elsewhere does not repeat this refresh.
		buildingArrangement.onFinishArrangment = delegate() {
			UpdateInfo();
			buildingArrangement.onFinishArrangment = null;
		};

		StartCoroutine(buildingArrangement.Arrangement());
		// Starting a rearrangement flags building missions for syncing whatever the arrangement's
		// outcome.
		MBUserInfo.Instance.m_needToSyncBuildingMission = true;
	}
	
	private void OnRearrangementFinish() {
		UpdateLandCard();
		UpdateInfo();
	}
	
	/// <summary>
	/// A removal is ignored when the inventory id no longer resolves to a card; otherwise the
	/// nation the card left is refreshed.
	/// </summary>
	private void OnBuildingCardRemoved(int deckNation, long inventoryId) {
		MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoByInvenId(inventoryId);
		if(cardInfo == null)
			return;
		
		UpdateLandCard(deckNation);
	}
	
	private void OnBuildingCardAdded(MBInfoCard cardInfo) {
		if(cardInfo == null)
			return;
		
		UpdateLandCard(cardInfo.m_deckNation);
	}
	
	/// <summary>
	/// The main card refreshes its nation only when it is in a deck. Sub-cards are passed on as
	/// they are, and a nation of 0 normally matches no land card, so only the labels update. The
	/// open deck then rebuilds its slots, land list and inventory.
	/// </summary>
	private void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards) {
		if(mainCard.m_deckNation > 0) {
			UpdateLandCard(mainCard.m_deckNation);
		}
		for(int i = 0; i < subCards.Count; i++) {
			UpdateLandCard(subCards[i].m_deckNation);
		}
		
		if(uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.UpdateSlots();
			uiBuildingCardDeck.UpdateLandCardList();
			uiBuildingCardDeck.inventory.ResetInventory();
		}
	}
	
	private void OnBuildingCardLevelUp(MBInfoCard mainCard, List<MBInfoCard> subCards) {
		if(mainCard.m_deckNation > 0) {
			UpdateLandCard(mainCard.m_deckNation);
		}
		for(int i = 0; i < subCards.Count; i++) {
			UpdateLandCard(subCards[i].m_deckNation);
		}
		
		if(uiBuildingCardDeck != null  && uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.UpdateSlots();
			uiBuildingCardDeck.UpdateLandCardList();
			uiBuildingCardDeck.inventory.ResetInventory();
		}
	}
	
	/// <summary>
	/// Both the main card and the consumed card may sit in decks, so each one's nation is refreshed
	/// separately when it is positive.
	/// </summary>
	private void OnBuildingCardGradeUp(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard) {
		if(mainCard.m_deckNation > 0) {
			UpdateLandCard(mainCard.m_deckNation);
		}
		if(subCard.m_deckNation > 0) {
			UpdateLandCard(subCard.m_deckNation);
		}
		
		if(uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.UpdateLandCardList();
			uiBuildingCardDeck.UpdateSlots();
			uiBuildingCardDeck.inventory.ResetInventory();
		}
	}
	
	private void OnBuildingCardSkillUp(MBInfoCard mainCard) {
		if(mainCard.m_deckNation > 0) {
			UpdateLandCard(mainCard.m_deckNation);
		}
		if(uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf) {
			uiBuildingCardDeck.UpdateSlots();
			uiBuildingCardDeck.UpdateLandCardList();
			uiBuildingCardDeck.inventory.ResetInventory();
		}
	}
	
	/// <summary>
	/// In Default mode the clicked object's scale tween is reset to its start. The nation is read
	/// from an MBUILandCard under the clicked object, so clicking the card of the focused nation
	/// closes the deck.
	/// </summary>
	public void OnClickLandCard(GameObject param) {
		if(param == null)
			return;
		
		if(deckType == DeckType.Default) {
			TweenScale scaleTween = param.GetComponent<TweenScale>();
			if(scaleTween != null) {
				scaleTween.tweenFactor = 0;
			}
		}
		MBUILandCard landCard = param.GetComponentInChildren<MBUILandCard>();
		if(landCard != null) {
			OpenBuildingCardDeck(landCard.nationCode);
		}
	}
	
	public void OnClickedCardStorage(GameObject obj) {
		if(uiBuildingCardDeck != null) {
			uiBuildingCardDeck.OnClickedCardStorage(obj);
		}
	}
	
	/// <summary>
	/// Set as the deck's onClose in OnEnable, so land card selection highlights are refreshed
	/// whenever the deck closes.
	/// </summary>
	private void OnCloseBuildingDeck() {
		UpdateInfoSelection();
	}
#endregion
}
