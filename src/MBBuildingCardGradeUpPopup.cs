/*
 * Opens the card evolution screen and sets its main card slot. Both overloads clear the reserved
 * main slots. The nation overload also resets the inventory, and the card overload selects the
 * given card.
 */
using UnityEngine;

public class MBBuildingCardGradeUpPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CardDeck_Evolution");

	public MBUIBuildingCardGradeUp uiGradeUp;

	public void SetMainCardSelection(MB_NATION nationCode)
	{
		uiGradeUp.inventory.listReservedMainSlots.Clear();
		uiGradeUp.inventory.ResetInventory();
	}
	
	public void SetMainCardSelection(MBInfoCard mainBuildingCardInfo)
	{
		uiGradeUp.inventory.listReservedMainSlots.Clear();
		if(mainBuildingCardInfo != null)
		{
			uiGradeUp.SelectMainSelection(mainBuildingCardInfo, false);
		}
	}
}
