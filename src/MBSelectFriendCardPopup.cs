/*
 * Shows a popup that lists friends in an optimized grid and reports the chosen one. Start hooks
 * the grid's element callbacks, then SetFriendListinfo stores the list and inserts one grid
 * element per friend. For each index the grid calls UpdateFriendElement to fill the name, cached
 * profile image, up to three cards and the view button. UpdateRankElementImage requests the
 * profile image by URL. Pressing view begins closing the popup and passes that list entry to
 * m_onSelect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MBSelectFriendCardPopup : MBPopupLayer
{
    /// <summary>
    /// Resource path built from the popup folder constant and the prefab name.
    /// </summary>
    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_FriendCardSelect");

    public MBGridOptimized m_gridFriend;
    /// <summary>
    /// Grid element indexes map directly to positions in this list.
    /// </summary>
    private List<WaitRoomFriendInfo> m_listFriendInfos;
    /// <summary>
    /// Called with the chosen friend without a null check, so it has to be assigned before any view
    /// button is pressed.
    /// </summary>
    public Action<WaitRoomFriendInfo> m_onSelect;

    protected override void Start()
    {
        base.Start();
        m_gridFriend.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateFriendElement);
        m_gridFriend.OnSteadyElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateRankElementImage);
    }

    public void SetFriendListinfo(List<WaitRoomFriendInfo> listWaitRoomFriendInfo)
    {
        // The list is stored even when null, but in that case no grid elements are added.
        m_listFriendInfos = listWaitRoomFriendInfo;
        if (listWaitRoomFriendInfo == null)
            return;

        // Only the number of friends matters here, since each element later reads its data by
        // index.
        foreach(var friend in listWaitRoomFriendInfo)
            m_gridFriend.InsertObject(0, 0);
    }

    void UpdateFriendElement(int index, int type, GameObject obj)
    {
        // An index at or past the end of the list leaves the element untouched; for example, with
        // three friends, index 3 returns here.
        if (m_listFriendInfos.Count <= index)
            return;
        var friendInfo = m_listFriendInfos[index];
        // Binder slots used here are 0 for the name label, 1 for the level object, 2 for the
        // profile texture, 3 for the view button and 4 to 6 for card frames.
        var ui = obj.GetComponent<MBUIBinder>();

        GameObject goLevel = ui.GetUI(1);
        UITexture imgFriendProfile = ui.GetUI(2).GetComponent<UITexture>();
        UIButton btnVIew = ui.GetUI(3).GetComponent<UIButton>();

        // Master entries hide the level and use the master name and image. Other entries show the
        // level and the nickname, and use the social image when socialInfo exists, else
        // ProfileURL.
        if (friendInfo.IsMaster == true)
        {
            goLevel.SetActive(false);
            ui.GetUI(0).GetComponent<UILabel>().text = friendInfo.strMasterName;
            MBImageDownload.Instance.SetProfileFromCache(imgFriendProfile, friendInfo.strMasterImgUrl, MBImageDownload.Instance.GetDefaultProfile());
        }
        else
        {
            goLevel.SetActive(true);
            ui.GetUI(0).GetComponent<UILabel>().text = friendInfo.detailInfo.strNickname;

            if (friendInfo.detailInfo.socialInfo != null)
            {
                MBImageDownload.Instance.SetProfileFromCache(imgFriendProfile, friendInfo.detailInfo.socialInfo.ImageURL, MBImageDownload.Instance.GetDefaultProfile());
            }
            else
            {
                MBImageDownload.Instance.SetProfileFromCache(imgFriendProfile, friendInfo.detailInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile());
            }
        }

        // Slots 4, 5 and 6 show friendCards 0, 1 and 2; with two cards, slots 4 and 5 are shown
        // and slot 6 is hidden, and cards past the third are never shown.
        if(friendInfo.friendCards.Count > 0)
        {
            ui.GetUI(4).SetActive(true);
            ui.GetUI(4).GetComponent<MBCardFrame>().SetCard( friendInfo.friendCards[0], false, false, null, true);
        }
        else
        {
            ui.GetUI(4).SetActive(false);            
        }

        if (friendInfo.friendCards.Count > 1)
        {
            ui.GetUI(5).SetActive(true);
            ui.GetUI(5).GetComponent<MBCardFrame>().SetCard(friendInfo.friendCards[1], false, false, null, true);
        }
        else
        {
            ui.GetUI(5).SetActive(false);
        }

        if (friendInfo.friendCards.Count > 2)
        {
            ui.GetUI(6).SetActive(true);
            ui.GetUI(6).GetComponent<MBCardFrame>().SetCard(friendInfo.friendCards[2], false, false, null, true);
        }
        else
        {
            ui.GetUI(6).SetActive(false);
        }

        // The button callback is set through DelayFunc with zero delay, and it captures this
        // index.
        MBGlobal.Instance().DelayFunc( 0.0f, () =>
        {
            MBNGUIUtil.SetButtonCallback(btnVIew, () =>{
                // Closing starts before the selection handler runs.
                CloseStart();
                
                if (index< 0)
                    return;

                m_onSelect(m_listFriendInfos[index]);
            });
        });
    }
    
    /// <summary>
    /// Uses the same URL choice as UpdateFriendElement, but asks for a 128x128 RGB565 image from
    /// the URL or the cache. It returns early when the binder is missing.
    /// </summary>
    void UpdateRankElementImage(int index, int type, GameObject obj)
    {
        if (m_listFriendInfos.Count <= index)
            return;
        var friendInfo = m_listFriendInfos[index];
        var ui = obj.GetComponent<MBUIBinder>();
        if (ui == null)
            return;
        UITexture imgFriendProfile = ui.GetUI(2).GetComponent<UITexture>();

        if (friendInfo.IsMaster == true)
        {
            MBImageDownload.Instance.RequestProfileFromURLOrCache(imgFriendProfile, 128, 128, TextureFormat.RGB565, friendInfo.strMasterImgUrl, MBImageDownload.Instance.GetDefaultProfile());
        }
        else
        {

            // Starts from ProfileURL and switches to the social image URL when socialInfo is
            // present.
            string strProfileURL = friendInfo.detailInfo.ProfileURL;

            if (friendInfo.detailInfo.socialInfo != null)
            {
                strProfileURL = friendInfo.detailInfo.socialInfo.ImageURL;
            }
            MBImageDownload.Instance.RequestProfileFromURLOrCache(imgFriendProfile, 128, 128, TextureFormat.RGB565, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());
        }
    }
}
