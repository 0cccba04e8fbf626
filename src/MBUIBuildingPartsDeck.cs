/*
 * Shows the building-parts card inventory and a total-count label, and sells a card after a yes/no
 * popup. Enabling the panel switches the inventory to the building-parts view, shows it, resets it
 * and refreshes the count; disabling the panel hides the inventory. SyncUsingCardIfNeeded is a
 * static helper that uploads the cards assigned to a deck nation while the user's sync flag is
 * set.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBUIBuildingPartsDeck : MonoBehaviour
{
	public static OnAddedBuildingCard onAdded = null;
	public static OnRemovedBuildingCard onRemoved = null;
	public static OnArragementLand onArrangementLand = null;
	public static bool m_isCardUsingNeedToSync = false;

	public delegate void OnAddedBuildingCard(MBInfoCard cardInfo);
	public delegate void OnArragementLand(int nationCode);
	public delegate void OnRemovedBuildingCard(int deckNation, long inventoryId);

	public UILabel labelPartsCount;

	public MBUIBuildingCardInventory inventory;

	void Awake()
	{
	}

	void OnEnable()
	{
		if(inventory != null)
		{
			inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingParts;
			inventory.gameObject.SetActive(true);
			inventory.ResetInventory();
		}

		UpdateInfo();
	}

	void OnDisable()
	{
		if(inventory != null)
		{
			inventory.gameObject.SetActive(false);
		}
	}
		
	public void UpdateInfo()
	{
		// The total comes from MBUserInfo each time, so calling this after any change to the parts
		// keeps the label current.
		if(labelPartsCount != null)
			labelPartsCount.text = string.Format(MBText.building_parts_count, MBUserInfo.Instance.GetBuildingPartsTotalCount().ToString());
	}

	public void OnFinishedTweenAlphaMain()
	{
		// Refreshes the scroll elements instead of resetting like OnEnable, and expects inventory
		// to be assigned.
		inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingParts;
		inventory.gameObject.SetActive(true);
		inventory.RefreshScrollElement(null, null);
	}


	public void OnClose()
	{
		gameObject.SetActive(false);
	}
		
	public void OnClickedCardRemove(GameObject objClicked)
	{
	}

	public void OnClickedCardStorage(GameObject obj)
	{
	}

	public void OnClickedCardInfoSell(MBCardInfoPopupAdded popup)
	{
		if(popup == null) 
			return;

		if(popup.cardInfo == null) 
			return;
		
		// A card in use cannot be sold: an OK popup explains this and no request is sent.
		if(popup.cardInfo.m_bUsing)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(
				MBText.carddeck_using_card_target_title,
				MBText.carddeck_using_card_target_text,
				2, 
				34, 
				false, false, false);
			return;
		}

		// The displayed price is (grade + 1) * 50, so a grade whose int value is 2 shows 150.
		MBBasicBtn2Popup popupBasicButton2Info = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(
				MBText.carddeck_user_card_sell_popup_title,
				string.Format(MBText.carddeck_user_card_sell_popup_text, ((int)popup.cardInfo.grade + 1) * 50),
				false);
		// The sell request starts only from the m_onBtn0 callback, and the panel's own coroutine
		// runs it.
		popupBasicButton2Info.m_onBtn0 = () =>
		{
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSell(
				popup.cardInfo,
				new NetResponse((NetResponse rersult)=>{
					if(rersult.isSuccess())
					{
						MBSoundManager.Instance().PlayOneShot("sell_card", 1.0F);
						//로컬 인벤토리 갱신
						inventory.ResetInventory();
					}
				})));
		};
	}
		
	public void OnClickedArrangementBuildingCard()
	{
        inventory.inventoryGrid.RefreshScrollElement();
	}

	public void RemoveBuildingCardFrame(MBCardFrame frame)
	{
	}



	/// <summary>
	/// Sends the deck cards when the building-deck sync flag is set, and clears the flag once the
	/// server has them; onSynced runs in both branches, so callers always get their follow-up.
	/// </summary>
	public static void SyncUsingCardIfNeeded(MonoBehaviour behaviour, System.Action onSynced = null)
	{
		if(MBUserInfo.Instance.m_needToSyncBuildingDeck)
		{
		    // Capacity is the full card count, but only cards whose deck nation is not NONE are
		    // added.
		    List<MBInfoCard> syncedBuildingCards = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
            {
                if (MBUserInfo.Instance.listCard[i].m_deckNation != (int)MBCardNation.Group.NONE)
                {
                    syncedBuildingCards.Add(MBUserInfo.Instance.listCard[i]);
                }
            }

            // The flag is cleared only on success, before onSynced runs; a failed save keeps it set.
            behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveDeck(syncedBuildingCards, new NetResponse(delegate(NetResponse result)
            {
                if (result.isSuccess())
                {
                    // The flag is cleared before the deck is saved locally.
                    MBUserInfo.Instance.m_needToSyncBuildingDeck = false;
                    MBUtilBuilding.SaveBuldingDeck();
                }
                if (onSynced != null)
                    onSynced();
            })));
        }
		else
		{
			// With nothing to sync, the callback runs at once, before this method returns.
			if (onSynced != null)
				onSynced();
		}
	}
}
