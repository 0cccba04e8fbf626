using UnityEngine;

/// <summary>
/// Event slot machine popup, opened from the slot event icon of the main menu; the result shows in
/// FMSlotEventResult.
/// </summary>
public class FMGiftSlot : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Event_Slot";
}
