/*
 * Two-button popup that differs from its base only in the prefab path it loads.
 */
using UnityEngine;

public class MBBasicBtn2PopupWithoutTitle : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2_mini"}";
}
