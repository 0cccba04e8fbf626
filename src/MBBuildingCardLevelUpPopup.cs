/*
 * Opens the card growth screen and sets its main card slot. Both overloads clear the reserved main
 * slots first. Given a card, it selects that card; given a nation, it resets the inventory.
 */
using UnityEngine;

public class MBBuildingCardLevelUpPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CardDeck_GrowthUp");

	public MBUIBuildingCardLevelUp uiLevelUp;

	public void SetMainCardSelection(MBInfoCard infoCard)
	{
		uiLevelUp.inventory.listReservedMainSlots.Clear();
		if(infoCard != null)
		{
			uiLevelUp.SelectMainSelection(infoCard);
		}
	}

	public void SetMainCardSelection(MB_NATION nationCode)
	{
		uiLevelUp.inventory.listReservedMainSlots.Clear();
		uiLevelUp.inventory.ResetInventory();
	}
}
