/*
 * Shows a popup listing the invitable friends held by SocialExtension and returns the one picked.
 * Start hooks the grid callbacks and inserts one element per invitable friend. Each element shows
 * a cached profile image and the nickname. Its button stores the friend in m_msgResponse under
 * Key.SelectedFriend, then closes the popup. UpdateRankElementImage requests the image at 128x128.
 */
using System;
using UnityEngine;

public class MBSelectMissionFriendPopup : MBPopupLayer
{
    /// <summary>
    /// Slot key under which the chosen friend is placed in the popup's response data.
    /// </summary>
    public enum Key
    {
        SelectedFriend,
    }

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_SelectMissionFriend");

    public MBGridOptimized m_gridFriend;
    protected override void Start()
    {
        base.Start();
        m_gridFriend.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateFriendElement);
        m_gridFriend.OnSteadyElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateRankElementImage);

        // Rows are counted once here, while the callbacks read the live list by index, so their
        // bounds checks skip any index past its current end.
        foreach(var friend in SocialExtension.Instance.InvitableFriends)
            m_gridFriend.InsertObject(0, 0);
    }

    void UpdateFriendElement(int index, int type, GameObject obj)
    {
        if (SocialExtension.Instance.InvitableFriends.Count <= index)
            return;
        var friendInfo = SocialExtension.Instance.InvitableFriends[index];
        var ui = obj.GetComponent<MBUIBinder>();
        if (ui == null) return;

        UIButton btnSelectFriend = ui.GetUI(0).GetComponent<UIButton>();
        UITexture imgFriendProfile = ui.GetUI(1).GetComponent<UITexture>();

        // Only the cached image is set here; the download request is in UpdateRankElementImage.
        var strProfileURL = friendInfo.ImageURL;       
        MBImageDownload.Instance.SetProfileFromCache(imgFriendProfile, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());

        ui.GetUI(2).GetComponent<UILabel>().text = friendInfo.NickName;

        // The response is filled before CloseStart is called, and the closure captures this row's
        // friend.
        MBNGUIUtil.SetButtonCallbackSafe( btnSelectFriend, () =>
        {
            m_msgResponse.SetData( (int)Key.SelectedFriend, friendInfo );
            CloseStart();
        });
    }
    
    void UpdateRankElementImage(int index, int type, GameObject obj)
    {
        if (SocialExtension.Instance.InvitableFriends.Count <= index)
            return;
        var friendInfo = SocialExtension.Instance.InvitableFriends[index];
        var ui = obj.GetComponent<MBUIBinder>();
        if (ui == null) return;
        UITexture imgFriendProfile = ui.GetUI(1).GetComponent<UITexture>();
        var strProfileURL = friendInfo.ImageURL;

        MBImageDownload.Instance.RequestProfileFromURLOrCache(imgFriendProfile, 128, 128, TextureFormat.RGB565, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());
    }
}
