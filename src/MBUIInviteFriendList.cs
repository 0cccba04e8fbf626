/*
 * Lists friends who can still be invited in a recycled grid and sends invites after a confirmation
 * popup. Without a current social login only the login layer is shown; after a login through
 * OnClickedButtonSNSLogin the list is built again. The guide text tracks the invite count through
 * a change delegate added in Start and removed in OnDestroy. Grid rows are filled by two
 * callbacks, one for button, text and cached image and one for the profile download. A sent or
 * failed invite removes the friend from both list and grid at the same index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MBUIInviteFriendList : MonoBehaviour
{
    public GameObject m_layerSocial = null;
    public MBTextBinder m_textGuide = null;
    public MBGridOptimized m_SnsFriendsGrid;
    List<SocialUser> m_listInvite = new List<SocialUser>();

    void Start()
    {
        SetInviteScroll();

        MBUserInfo.Instance.iCountInvite.m_onChangeDelegate += RefreshInviteCount;

        RefreshInviteCount(MBUserInfo.Instance.iCountInvite.Val);
    }

    void OnDestroy()
    {
        MBUserInfo.Instance.iCountInvite.m_onChangeDelegate -= RefreshInviteCount;
    }

    void RefreshInviteCount(int n)
    {
        // Passes the current count and 20 to the guide's format.
        m_textGuide.Format(n, 20);
    }

    void SetInviteScroll()
    {
        if(!MBUserInfo.Instance.IsCurrentSocialLogin())
        {
            m_layerSocial.SetActive(true);
            return;
        }

        m_layerSocial.SetActive(false);
        m_SnsFriendsGrid.OnElementUpdate = updateSnsFriend;
        m_SnsFriendsGrid.OnSteadyElementUpdate = updateSnsFriendProfile;

        m_listInvite = SocialExtension.Instance.GetInvitableFriends(null);

        int i = 0;
        foreach(var invite in m_listInvite)
        {
            // One grid element per friend, inserted at index i with type 0.
            m_SnsFriendsGrid.InsertObject(i++, 0, true);
        }
        m_SnsFriendsGrid.SetScroll(0);
    }

    void updateSnsFriend(int index, int type, GameObject obj)
    {
        MBUIBinder binder = obj.GetComponent<MBUIBinder>();
        if (binder != null)
        {
            // Binder slots: 0 is the invite button, 1 the profile texture, 2 the nickname label.
            UIButton inviteButton = binder.GetUI(0).GetComponent<UIButton>();
            inviteButton.transform.Find("Check_off").gameObject.SetActive(false);
            // An index past the list end has no friend to show.
            if (index >= m_listInvite.Count)
                return;
            SocialUser inviteUser = m_listInvite[index];

            // The friend object, not the row index, is captured, so the click acts on whoever was
            // bound when the row was filled.
            MBNGUIUtil.SetButtonCallbackSafe(inviteButton, () => 
            {
                OnClickedInvite(inviteUser);
                m_SnsFriendsGrid.RefreshScrollElement();
            });
                
            if (index >= m_listInvite.Count)
                return;

            UITexture profile = binder.GetUI(1).GetComponent<UITexture>();
            string url = m_listInvite[index].ImageURL;
            // Only the cache or the default image is used here; the download happens in
            // updateSnsFriendProfile at 128 by 128, RGB24.
            MBImageDownload.Instance.SetProfileFromCache(profile, url, 
                MBImageDownload.Instance.GetDefaultProfile());

            UILabel nickname = binder.GetUI(2).GetComponent<UILabel>();
            nickname.text = m_listInvite[index].NickName;
        }
    }

    void updateSnsFriendProfile(int index, int type, GameObject obj)
    {
        MBUIBinder binder = obj.GetComponent<MBUIBinder>();
        if (index >= m_listInvite.Count)
            return;
        if (binder == null)
            return;

        UITexture profile = binder.GetUI(1).GetComponent<UITexture>();
        string url = m_listInvite[index].ImageURL;
        MBImageDownload.Instance.RequestProfileFromURLOrCache(profile, 128, 128,
            TextureFormat.RGB24, url, MBImageDownload.Instance.GetDefaultProfile());
    }

    void OnClickedInvite(SocialUser inviteUser)
    {
        string nickname = inviteUser.NickName;
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(
            MBText.popup_sns_title_invite,
            String.Format(MBText.popup_sns_msg_invite, nickname), 
            false, false);

        popup.m_onBtn0 = delegate() 
        {
            MBGlobal.Instance().m_MainFrame.PushWaiting();

            SocialExtension.Instance.SendInviteMessage(inviteUser, MBText.message_kakao_invite, (msgResult, bError) =>
            {
                MBGlobal.Instance().m_MainFrame.PopWaiting();
                if (msgResult)
                {
                    StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(inviteUser, MB_SNS_MESSAGE_TYPE.INVITE, 0, new NetResponse(delegate(NetResponse response)
                    {
                        // The index is looked up at response time because earlier removals may
                        // have shifted the list; list and grid are removed together to stay
                        // aligned.
                        int index = m_listInvite.IndexOf(inviteUser);
                        m_listInvite.RemoveAt(index);
                        m_SnsFriendsGrid.RemoveObject(index);
                    })));
                }
                else if (bError)
                {
                    int index = m_listInvite.IndexOf(inviteUser);
                    m_listInvite.RemoveAt(index);
                    m_SnsFriendsGrid.RemoveObject(index);
                }
            });
        };
    }

    public void OnClickedButtonSNSLogin()
    {
        StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, () =>
        {
            SetInviteScroll();
        }));
    }
}
