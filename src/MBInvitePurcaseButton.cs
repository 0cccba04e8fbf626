/*
 * Button for inviting friends toward a purchase. It shows either a social login button or an
 * invite button depending on login state. The invite opens a friend-invite popup that asks for
 * enough friends to cover a cost, and the resulting friend list is passed back through
 * m_onInvited.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBInvitePurcaseButton : MonoBehaviour 
{
	public System.Action<List<MBFriendInfo>> 	m_onInvited;
	public delegate bool ConditionCheckDelegate(); 
	public ConditionCheckDelegate				m_onConditionCheck;
	[SerializeField] private UIButton 			m_btnInvite;
	[SerializeField] private GameObject 		m_btnLogin;
	[SerializeField] private	UILabel			m_labelInviteTitle;

	private int m_nMustInviteNumber = 0;

	void Start () {
		
	}

	/// <summary>
	/// When logged in, the invite button shows only if MBDesignData.socialIsBuy is true. Otherwise
	/// only the login button shows, and it is registered through SocialExtension.SetLoginBT.
	/// </summary>
	void OnEnable () {
		bool enable = true;
		if(MBUserInfo.Instance.IsCurrentSocialLogin()) {
			m_btnInvite.gameObject.SetActive(MBDesignData.socialIsBuy == enable);
			m_btnLogin.SetActive(false);
		} else {
			m_btnInvite.gameObject.SetActive(false);
			m_btnLogin.SetActive(true);
			SocialExtension.SetLoginBT(m_btnLogin);
		}
	}

	public void SetTitle(string strTitle)
	{
		m_labelInviteTitle.text = MBText.social_invite_purchase + " " + strTitle;
	}

	/// <summary>
	/// Rounds up: needMoney 250 at 100 per friend gives 2 with remainder 50, so 3. A per-friend
	/// value of zero or less leaves the count at 0.
	/// </summary>
	public void SetInviteNumber(int needMoney)
	{
		m_nMustInviteNumber = 0;
		if(SocialExtension.Instance.m_SocialLogInfo.m_PerFriend > 0)
		{
			m_nMustInviteNumber = needMoney / SocialExtension.Instance.m_SocialLogInfo.m_PerFriend;
			if(needMoney%SocialExtension.Instance.m_SocialLogInfo.m_PerFriend != 0)
			{
				m_nMustInviteNumber++;
			}
		}
	}

	public void OnClickedLogin() {
		if(!MBUserInfo.Instance.IsCurrentSocialLogin()) {
			StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, 
				() => {
					m_btnInvite.gameObject.SetActive(false);
					m_btnLogin.SetActive(false);

					if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM) {
						MBNetworkTcpManager.Instance().Init();
						MBNetworkTcpManager.Instance().Disconnect();
					}	
				}) 
			);
		}
	}

	private void InivteComplete(List<MBFriendInfo> friendList)
	{
		if(null != m_onInvited)
		{
			m_onInvited(friendList);
		}
	}

	public void OnClickedInvite()
	{
		// m_onConditionCheck can veto the invite; when it is unset, the popup always opens.
		if(null != m_onConditionCheck && false == m_onConditionCheck())
			return;

		MBFriendRequestPopup popup = MBUIStateManager.Instance.PushFriendInvite();
		popup.SetInviteState(m_nMustInviteNumber, InivteComplete);
	}
}
