/*
 * Two-button popup whose info button opens the purchase agreement through Kakao3.ShowBuyAgreemnet.
 */
using UnityEngine;

public class MBBasicBtn2PopupWithInApp : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2WithInApp"}";

    public void OnClickedInfo()
    {
        Kakao3.ShowBuyAgreemnet();
    }
}
