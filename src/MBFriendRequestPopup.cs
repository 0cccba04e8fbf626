/*
 * Lists friends for either a request or an invite, lets the user toggle selections and sends to
 * the selected ones. Callers set the message type and invite count before Start runs, because
 * Start fills the list according to them. m_listFrineds backs the grid one row per entry, and
 * m_listSelection drives the check marks, the counter label and the send button. For a request,
 * sending logs the selection over HTTP. For an invite, it sends an SNS invite, then either logs or
 * hands the selection to a caller's callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBFriendRequestPopup : MBPopupLayer
{
    public GameObject m_objHide;
    public UIButton m_buttonSend;
    public UILabel m_labelTitle;
    public UILabel m_labelSendTitle;
    public UILabel m_lableSelectedNum;
    public MBGridOptimized m_gridFriends;

    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_FriendRequest_new";

    List<MBFriendInfo> m_listFrineds = new List<MBFriendInfo>();
    List<MBFriendInfo> m_listSelection = new List<MBFriendInfo>();
    MB_SNS_MESSAGE_TYPE m_emMessageType = MB_SNS_MESSAGE_TYPE.REQUEST;

    /// <summary>
    /// 0 means no required count, and the label then shows "n" instead of "n / required". For
    /// example, 3 gives "0 / 3" followed by the counter text.
    /// </summary>
    int m_nMustInviteNumber;
    Action<List<MBFriendInfo>> m_action_RequestMessage;

    public bool isSendRequest;

    public void SetInviteState(int nInviteNumber, Action<List<MBFriendInfo>> requestMessage)
    {
        m_nMustInviteNumber = nInviteNumber;
        m_action_RequestMessage = requestMessage;

        if (m_nMustInviteNumber == 0)
            m_lableSelectedNum.text = "0 " + MBText.text_friendCounter;
        else
        {
            m_lableSelectedNum.text = "0 / " + m_nMustInviteNumber + " " + MBText.text_friendCounter;
        }
    }

    public void SetSNSMessageType(MB_SNS_MESSAGE_TYPE emMessageType)
    {
        m_emMessageType = emMessageType;
    }

    protected override void Start()
    {
        base.Start();

        // The callbacks are wired before rows are inserted so each row can be filled by index.
        m_gridFriends.OnElementUpdate = this.UpdateGridFriends;
        m_gridFriends.OnSteadyElementUpdate = this.updateSnsFriendProfile;

        if (m_emMessageType == MB_SNS_MESSAGE_TYPE.REQUEST)
        {
            m_labelTitle.text = MBText.popup_sns_sendReq_title;
            m_labelSendTitle.text = MBText.button_sns_sendReq;

            foreach (MBFriendInfo info in MBUserInfo.Instance.listGameFriends)
            {
                // Only game friends whose stored timestamp is earlier than the current Unix time
                // are listed.
                if (info.lSendHelpTimeStamp < MBUtil.UnixTimeNow())
                {
                    m_listFrineds.Add(info);
                    // One row is inserted per added entry, so grid indexes match list indexes.
                    m_gridFriends.InsertObject(0, 0, false);
                }
            }

            m_gridFriends.resetPosAll();
        }
        else if (m_emMessageType == MB_SNS_MESSAGE_TYPE.INVITE)
        {
            // With a required count, sending starts disabled until enough friends are selected.
            // For a request, the button state is not set here.
            if (m_nMustInviteNumber > 0)
                m_buttonSend.isEnabled = false;
            else
                m_buttonSend.isEnabled = true;

            m_labelTitle.text = MBText.popup_sns_title_invite;
            m_labelSendTitle.text = MBText.button_friend_invite;

            List<SocialUser> listSNSFriend =
            SocialExtension.Instance.GetInvitableFriends(null);
            foreach (SocialUser info in listSNSFriend)
            {
                MBFriendInfo friendInfo = new MBFriendInfo();
                friendInfo.SetSocialUser(info);
                friendInfo.strNickname = info.NickName;
                m_listFrineds.Add(friendInfo);
                m_gridFriends.InsertObject(0, 0, false);
            }

            m_gridFriends.resetPosAll();
        }

        m_objHide.SetActive(false);

        if (m_nMustInviteNumber == 0)
            m_lableSelectedNum.text = "0 " + MBText.text_friendCounter;
        else
        {
            m_lableSelectedNum.text = "0 / " + m_nMustInviteNumber + " " + MBText.text_friendCounter;
        }
    }

    void OnClickedCancel()
    {
        CloseStart();
    }

    void OnClickedSendRequest()
    {
        // Nothing is sent with an empty selection; this also covers the case where the button is
        // enabled because no count is required.
        if (m_listSelection.Count == 0)
            return;

        isSendRequest = true;

        // The cover is shown while sending and stays until the popup closes.
        m_objHide.SetActive(true);

        SendRequests();
    }

    void RequestFuncSNSMessageLog()
    {
        // The request runs on the main frame's coroutine host, so it keeps going after this popup
        // starts closing.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(m_listSelection, m_emMessageType));
        CloseStart();
    }

    void SendRequests()
    {

        if (m_emMessageType == MB_SNS_MESSAGE_TYPE.REQUEST)
        {
            // Only the Facebook base social type takes an action in either branch.
            if (SocialExtension.BASE_SOCIAL_TYPE == SocialType.Facebook)
            {
                RequestFuncSNSMessageLog();
            }
        }
        else if (m_emMessageType == MB_SNS_MESSAGE_TYPE.INVITE)
        {
            if (SocialExtension.BASE_SOCIAL_TYPE == SocialType.Facebook)
            {
                SocialExtension.Instance.SendInviteMessage(m_listSelection, MBText.message_kakao_invite,
                    (msgResult, bError) =>
                {
                    // On success the selection is logged, or handed to the caller's callback
                    // instead of being logged; on failure the popup just closes.
                    if (msgResult)
                    {
                        if (m_action_RequestMessage == null)
                        {
                            RequestFuncSNSMessageLog();
                        }
                        else
                        {
                            m_action_RequestMessage(m_listSelection);
                            CloseStart();
                        }
                    }
                    else
                        CloseStart();
                });
            }
        }
    }

    void UpdateGridFriends(int index, int type, UnityEngine.GameObject obj)
    {
        // Binder slots: 0 is the frame button, 1 the profile texture, 2 the nickname, 3 the check
        // mark and 4 an element kept hidden.
        MBUIBinder ui = obj.GetComponent<MBUIBinder>();
        MBFriendInfo userInfo = m_listFrineds[index];

        UIButton buttonFrame = ui.GetUI(0).GetComponent<UIButton>();
        UITexture textureProfile = ui.GetUI(1).GetComponent<UITexture>();
        UILabel labelNickname = ui.GetUI(2).GetComponent<UILabel>();
        // The click handler is set again on every update, so a click always refers to the entry at
        // this index.
        MBNGUIUtil.SetButtonCallbackSafe(buttonFrame,
            delegate
            {
                OnClickedSelectFriend(ui, userInfo);
            });

        GameObject objCheck = ui.GetUI(3);
        GameObject objAniInfo = ui.GetUI(4);
        objAniInfo.SetActive(false);

        // The first row updated caches its current texture under this key as the default profile
        // image.
        if (!MBImageDownload.Instance.IsProfileCached("DefaultProfileTexture"))
            MBImageDownload.Instance.AddProfileCache("DefaultProfileTexture",
            textureProfile.mainTexture as Texture2D);

        // SNS friends use their social image URL; game friends use their profile URL.
        if (userInfo.socialInfo != null)
            MBImageDownload.Instance.SetProfileFromCache(textureProfile, userInfo.socialInfo.ImageURL, MBImageDownload.Instance.GetDefaultProfile());
        else
            MBImageDownload.Instance.SetProfileFromCache(textureProfile, userInfo.ProfileURL, MBImageDownload.Instance.GetDefaultProfile());

        labelNickname.text = userInfo.strNickname;

        // The check mark is taken from the selection on each update, so a reused row shows the
        // right state.
        if (m_listSelection.Contains(m_listFrineds[index]))
            objCheck.SetActive(true);
        else
            objCheck.SetActive(false);
    }

    void updateSnsFriendProfile(int index, int type, UnityEngine.GameObject obj)
    {
        MBUIBinder ui = obj.GetComponent<MBUIBinder>();
        // Guards against an index past the list or a row without a binder before requesting a
        // 128×128 RGB565 profile image.
        if (index >= m_listFrineds.Count)
            return;
        if (ui == null)
            return;

        UITexture textureProfile = ui.GetUI(1).GetComponent<UITexture>();

        MBImageDownload.Instance.RequestProfileFromURLOrCache(textureProfile, 128, 128, TextureFormat.RGB565, m_listFrineds[index].ProfileURL, MBImageDownload.Instance.GetDefaultProfile());
    }

    private void SelectFriend(MBFriendInfo selectedFriend)
    {
        m_listSelection.Add(selectedFriend);
        if (m_nMustInviteNumber == 0)
            m_lableSelectedNum.text = m_listSelection.Count.ToString() + " " + MBText.text_friendCounter;
        else
        {
            m_lableSelectedNum.text = m_listSelection.Count.ToString() + " / " + m_nMustInviteNumber + " " + MBText.text_friendCounter;
        }
    }

    private void DeselectFriend(MBFriendInfo selectedFriend)
    {
        m_listSelection.Remove(selectedFriend);
        if (m_nMustInviteNumber == 0)
            m_lableSelectedNum.text = m_listSelection.Count.ToString() + " " + MBText.text_friendCounter;
        else
        {
            m_lableSelectedNum.text = m_listSelection.Count.ToString() + " / " + m_nMustInviteNumber + " " + MBText.text_friendCounter;
        }
    }

    private void OnClickedSelectFriend(MBUIBinder binder, MBFriendInfo selectedFriend)
    {
        if (m_listSelection.Contains(selectedFriend))
        {
            DeselectFriend(selectedFriend);
            binder.GetUI(3).SetActive(false);
        }
        else
        {
            SelectFriend(selectedFriend);
            GameObject objRound = binder.GetUI(3);
            objRound.SetActive(true);
            MBUtil.SetLayerIncludeChild(objRound, 16);
        }

        // Sending is enabled once the selection reaches the required count. With a required count
        // of 0 it is always enabled.
        if (m_listSelection.Count >= m_nMustInviteNumber)
        {
            m_buttonSend.isEnabled = true;
        }
        else
        {
            m_buttonSend.isEnabled = false;
        }
    }
}
