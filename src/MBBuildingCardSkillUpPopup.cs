/*
 * Wraps a skill-up list: both SetMainCardSelection overloads clear the reserved main slots. The
 * nation overload then rebuilds the inventory, and the card overload selects the given card when
 * it is not null.
 */
using UnityEngine;

public class MBBuildingCardSkillUpPopup : MBPopupLayer
{
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_CardDeck_Skill";

    public MBUIBuildingCardSkillList uiSkillUp;

	#region Methods

	public void SetMainCardSelection(MB_NATION nationCode)
	{
        uiSkillUp.inventory.listReservedMainSlots.Clear();
        uiSkillUp.inventory.ResetInventory();
    }

    public void SetMainCardSelection(MBInfoCard mainBuildingCardInfo)
    {
        uiSkillUp.inventory.listReservedMainSlots.Clear();

        if (mainBuildingCardInfo != null)
        {
            uiSkillUp.SelectMainSelection(mainBuildingCardInfo);
        }
    }

    #endregion
}
