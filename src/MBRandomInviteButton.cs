/*
 * Shows a button that offers one randomly picked invitable friend and sends that friend an invite.
 * RandomPick stores the pick in m_selectedFriend, which OnClickedInvite then reads. RandomPick
 * runs on Start, after login, on refresh and after each send attempt. An invite goes through the
 * optional m_onConditionCheck gate, a confirmation popup, the send call under a waiting overlay,
 * and a server log request. Only after that request responds are m_onInvited raised and a new
 * friend picked.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBRandomInviteButton : MonoBehaviour
{
    public delegate bool ConditionCheckDelegate();
    /// <summary>
    /// Null until RandomPick succeeds, and reset to null when no further friend can be picked. The
    /// current value is passed to GetInvitableFriends on each pick.
    /// </summary>
    private SocialUser m_selectedFriend = null;

    public UILabel m_text;
    /// <summary>
    /// Raised with the invited friend only after the server log request responds, never when the
    /// send fails.
    /// </summary>
    public System.Action<SocialUser> m_onInvited;
    /// <summary>
    /// Optional gate checked after a friend is known but before the confirmation popup; returning
    /// false cancels the invite with no message.
    /// </summary>
    public ConditionCheckDelegate m_onConditionCheck;

    public UIButton m_btnInvite;

    void Start()
    {
        // Index 0 is used when a social login is active and 1 otherwise; OnClickedLogin switches
        // to 0 once login completes.
        GetComponent<MBUISelector>().SetActiveUI(MBUserInfo.Instance.IsCurrentSocialLogin() ? 0 : 1);
        RandomPick();
    }
    public void OnEnable()
    {
    }

    public void OnClickedLogin()
    {
        if (MBUserInfo.Instance.IsCurrentSocialLogin() == true)
            return;

        // The callback switches to layout 0 and picks a first friend once the login coroutine
        // invokes it.
        StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, () =>
        {
            GetComponent<MBUISelector>().SetActiveUI(0);
            RandomPick();
        }));
    }
    public void OnClickedInvite()
    {
        // Reached when no pick has succeeded yet or the last pick found nobody.
        if (m_selectedFriend == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sns_title_invite, MBText.popup_sns_msg_invite_nofriend, MBPopupButton.POPUP_BT_TYPE.CLOSE);
            return;
        }
        if (m_onConditionCheck != null)
        {
            if (m_onConditionCheck() == false)
                return;
        }
        var popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_sns_title_invite, string.Format(MBText.popup_sns_msg_invite, m_selectedFriend.NickName));
        // The send runs only from the popup's first button; cancelling leaves the current pick
        // unchanged.
        popup.m_onBtn0 = delegate
        {
            // Pushed before the send and popped first thing in its callback, so the overlay covers
            // only the send itself.
            MBGlobal.Instance().m_MainFrame.PushWaiting();
            SocialExtension.Instance.SendInviteMessage(m_selectedFriend, MBText.message_kakao_invite, (bool msgResult, bool bError) =>
            {
                MBGlobal.Instance().m_MainFrame.PopWaiting();
                // A failed send makes no log request; it just picks another friend, or clears the
                // pick and shows the no-friend label.
                if (msgResult == false)
                {
                    if (RandomPick() == false)
                    {
                        m_selectedFriend = null;
                        m_text.text = MBText.button_snsrequest_nofriend;
                    }
                    return;
                }
                // m_selectedFriend is read inside the response before RandomPick replaces it, so
                // m_onInvited receives the friend who was invited.
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSNSMessageLog(m_selectedFriend, MB_SNS_MESSAGE_TYPE.INVITE, 0, new NetResponse(
                    response =>
                    {
                        if (m_onInvited != null)
                            m_onInvited(m_selectedFriend);
                        if (RandomPick() == false)
                        {
                            m_selectedFriend = null;
                            m_text.text = MBText.button_snsrequest_nofriend;
                        }
                    }
                )));
            });
        };
    }
    public void OnClickedRefresh()
    {
        if (MBUserInfo.Instance.IsCurrentSocialLogin() == false)
            return;

        // Unlike Start, a manual refresh tells the user with a popup when nobody can be picked.
        if (RandomPick() == false)
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_sns_title_invite, MBText.popup_sns_msg_invite_nofriend, MBPopupButton.POPUP_BT_TYPE.CLOSE);
    }

    /// <summary>
    /// 목록을 가져와서 한 명을 무작위 추출
    /// </summary>
    public bool RandomPick() // 갱신 버튼 눌렀을 때
    {
        // Logged out: returns false without touching the label.
        if (MBUserInfo.Instance.IsCurrentSocialLogin() == false)
            return false;

        List<SocialUser> friends = SocialExtension.Instance.GetInvitableFriends(m_selectedFriend);
        if (friends.Count == 0)
        {
            this.m_text.text = MBText.button_snsrequest_nofriend;
            return false;
        }
        // The integer Random.Range excludes its upper bound, so r is in 0..Count-1; Count 0 was
        // handled above.
        int r = Random.Range(0, friends.Count);
        m_selectedFriend = friends[r];
        string name = m_selectedFriend.NickName;
        // The label shows at most five characters, e.g. "abcdefgh" becomes "abcde..", while
        // "abcde" stays whole.
        if (name.Length > 5)
        {
            name = name.Substring(0, 5) + "..";
        }
        this.m_text.text = string.Format(MBText.button_snsrequest_friend, name);
        return true;
    }
}
