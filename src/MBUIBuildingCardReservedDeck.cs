/*
 * Drives a reserved building-card deck panel. Enabling it puts the shared inventory view into
 * reserved mode, resets it and shows the count of unused building cards; disabling hides the
 * inventory. A static helper uploads the user's deck cards when a sync flag on the user info is
 * set. Selling a card asks for confirmation through a popup, then sends a network request and
 * resets the inventory if the request succeeds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBUIBuildingCardReservedDeck : MonoBehaviour
{
	public delegate void OnAddedBuildingCard(MBInfoCard cardInfo);

	public delegate void OnRemovedBuildingCard(int deckNation, long inventoryId);

	public delegate void OnArragementLand(int nationCode);

	public static MBUIBuildingCardReservedDeck.OnAddedBuildingCard onAdded;

	public static MBUIBuildingCardReservedDeck.OnRemovedBuildingCard onRemoved = null;

	public static MBUIBuildingCardReservedDeck.OnArragementLand onArrangementLand;

	public static bool m_isCardUsingNeedToSync;

	public UILabel labelBuildingCardCount;

	public MBUIBuildingCardInventory inventory;

	/// <summary>
	/// Sends the deck cards when the building-deck sync flag is set, and clears the flag once the
	/// server has them; onSynced runs in either branch when given.
	/// </summary>
	public static void SyncUsingCardIfNeeded(MonoBehaviour behaviour, Action onSynced = null)
	{
		if (MBUserInfo.Instance.m_needToSyncBuildingDeck)
		{
			// The list is sized to the full card count, but only cards whose m_deckNation is
			// nonzero are added and sent.
			List<MBInfoCard> list = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
			for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
			{
				if (MBUserInfo.Instance.listCard[i].m_deckNation != 0)
				{
					list.Add(MBUserInfo.Instance.listCard[i]);
				}
			}
			// The flag is cleared only on success, before onSynced runs; a failed save keeps it set.
			behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveDeck(list, new NetResponse(delegate(NetResponse result)
			{
				if (result.isSuccess())
				{
					MBUserInfo.Instance.m_needToSyncBuildingDeck = false;
					MBUtilBuilding.SaveBuldingDeck();
				}
				if (onSynced != null)
				{
					onSynced();
				}
			})));
		}
		else if (onSynced != null)
		{
			onSynced();
		}
	}

	private void Awake()
	{
	}

	private void OnEnable()
	{
		if (this.inventory != null)
		{
			this.inventory.gameObject.SetActive(true);
			// The inventory type is set before ResetInventory so the reset runs in reserved mode.
			this.inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingCardReserved;
			this.inventory.gameObject.SetActive(true);
			this.inventory.ResetInventory();
		}
		this.UpdateInfo();
	}

	private void OnDisable()
	{
		this.inventory.gameObject.SetActive(false);
	}

	public void UpdateInfo()
	{
		if (this.labelBuildingCardCount != null)
		{
			// The label is filled from the MBText format string with the user's unused
			// building-card count.
			this.labelBuildingCardCount.text = string.Format(MBText.building_parts_count, (MBUserInfo.Instance.GetUnUsingBuildingCardCount()).ToString());
		}
	}

	public void OnFinishedTweenAlphaMain()
	{
		// Once the tween ends, the same inventory switches to BuildingParts mode and refreshes its
		// scroll elements.
		this.inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingParts;
		this.inventory.gameObject.SetActive(true);
		this.inventory.RefreshScrollElement(null, null);
	}

	public void OnClose()
	{
		base.gameObject.SetActive(false);
	}

	public void OnClickedCardRemove(GameObject objClicked)
	{
	}

	public void OnClickedCardStorage(GameObject obj)
	{
	}

	public void OnClickedCardInfoSell(MBCardInfoPopupAdded popup)
	{
		if (popup == null)
		{
			return;
		}
		if (popup.cardInfo == null)
		{
			return;
		}
		// Cards marked as in use cannot be sold; the player gets an OK popup and nothing is sent.
		if (popup.cardInfo.m_bUsing)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title, MBText.carddeck_using_card_target_text, 2, 34, false, false, false);
			return;
		}
		// The price shown is (grade + 1) * 50, so grade 0 shows 50 and grade 2 shows 150.
		MBBasicBtn2Popup mbbasicBtn2Popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_user_card_sell_popup_title, string.Format(MBText.carddeck_user_card_sell_popup_text, ((int)popup.cardInfo.grade + 1) * 50), false);
		// The sell request is sent only when the first popup button is pressed.
		mbbasicBtn2Popup.m_onBtn0 = delegate()
		{
			base.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSell(popup.cardInfo, new NetResponse(delegate(NetResponse rersult)
			{
				if (rersult.isSuccess())
				{
					// The inventory reloads only on success, so a failed sale leaves the list as
					// it was.
					this.inventory.ResetInventory();
				}
			})));
		};
	}

	public void OnClickedArrangementBuildingCard()
	{
		this.inventory.inventoryGrid.RefreshScrollElement();
	}

	public void RemoveBuildingCardFrame(MBCardFrame frame)
	{
	}
}
