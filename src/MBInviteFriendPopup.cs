/*
 * Invite friends popup whose close handler starts the shared popup closing sequence.
 */
using UnityEngine;

public class MBInviteFriendPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_InviteFriends");

    public void OnClickClose()
    {
        this.CloseStart();
    }
}
