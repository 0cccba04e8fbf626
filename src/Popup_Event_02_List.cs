/*
 * Builds a selectable list of friends who can get a comeback message, limits the selection by
 * daily and total send caps, and sends the chosen friends to the server. SetData filters the
 * shared social buffer into m_Friends and fills the recycled grid. UpdateFriend draws each grid
 * row, and tapping a row goes through SetCheckBox. Each toggle refreshes the button and counters
 * through UpdateSelectInfo. On send, selected social users are mapped to game UIDs for the
 * request. The reply maps succeeded UIDs back to social users, raises the counters, drops them
 * from the comeback list and rebuilds the list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Popup_Event_02_List : MBPopupLayer
{
	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_Event_05_List"}";

	public static string StateName_01 = $"{MBResConst.UI_POPUP_PATH}{"Popup_Event_06_List"}";

	[Header("[Popup_Event_05_List]")]
	public UIScrollView m_friendScrollView;

	public MBGridOptimized m_InvitabelFriendsGrid;

	public GameObject m_goSendPresentOn;

	public GameObject m_goSendPresentOff;

	public GameObject m_goBtnTextOn;

	public GameObject m_goBtnTextOff;

	public UILabel m_lbTodayCount;

	public UILabel m_lbTotalCount;

	/// <summary>
	/// Friends shown in the grid; a row's index is its position in this list.
	/// </summary>
	private List<SocialUser> m_Friends = new List<SocialUser>();

	/// <summary>
	/// Friends ticked for sending, taken from m_Friends and cleared on each SetData.
	/// </summary>
	private List<SocialUser> m_selectFriends = new List<SocialUser>();

	public override void OnBackground()
	{
		base.OnBackground();
	}

	protected override void Start()
	{
	}

	public override void OnClickedBackKey()
	{
		OnClickClose();
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	private void OnEnable()
	{
		if (m_friendScrollView != null)
		{
			m_friendScrollView.ResetPosition();
		}
	}

	private void SetData()
	{
		MBUtil.Sort_Name(SocialExtension.Instance.IngameSocialFriends);
		// Reads MBUtil.s_listSocialUserBuffer, not the list handed to Sort_Name, so rows come in
		// whatever order that call leaves in the buffer.
		for (int i = 0; i < MBUtil.s_listSocialUserBuffer.Count; i++)
		{
			// Keeps a user only if messages are allowed and their social ID is in the comeback
			// list; the Contains check stops duplicates because m_Friends is not cleared here.
			if (MBUtil.s_listSocialUserBuffer[i].isAllowedMessage && FindSendComeBackMsgFriends(MBUtil.s_listSocialUserBuffer[i].UserID) && !m_Friends.Contains(MBUtil.s_listSocialUserBuffer[i]))
			{
				m_Friends.Add(MBUtil.s_listSocialUserBuffer[i]);
			}
		}
		m_InvitabelFriendsGrid.OnElementUpdate = UpdateFriend;
		m_selectFriends.Clear();
		// Clearing the selection and the rows before reinserting keeps grid indices aligned with
		// m_Friends; one row is inserted per friend and UpdateFriend fills it by index.
		m_InvitabelFriendsGrid.RemoveAll();
		for (int j = 0; j < m_Friends.Count; j++)
		{
			m_InvitabelFriendsGrid.InsertObject(j, 0, setToLast: true);
		}
		m_InvitabelFriendsGrid.SetScroll();
		m_friendScrollView.ResetPosition();
		m_InvitabelFriendsGrid.resetPosAll();
		UpdateSelectInfo();
		if (SocialExtension.Instance.ComebackMsgTotalSendCount_Cur < SocialExtension.Instance.ComebackMsgTotalSendCount_Max)
		{
			MBUtil.SetTextMultiLabel(m_goBtnTextOff, string.Format(MBText.event_201803_event2_count_btn, 0));
		}
		else
		{
			MBUtil.SetTextMultiLabel(m_goBtnTextOff, MBText.event_201803_event2_max_count);
		}
	}

	private bool FindSendComeBackMsgFriends(string sns_uid)
	{
		for (int i = 0; i < SocialExtension.ComebackFriends_sns_uid.Count; i++)
		{
			if (SocialExtension.ComebackFriends_sns_uid[i].Equals(sns_uid))
			{
				return true;
			}
		}
		return false;
	}

	private void UpdateFriend(int index, int type, GameObject obj)
	{
		// Row indices past the end of m_Friends are left untouched.
		if (m_Friends.Count <= index)
		{
			return;
		}
		SocialUser friendInfo = m_Friends[index];
		SelectInviteFriendElement element = obj.GetComponent<SelectInviteFriendElement>();
		string snsProfileImageSizeTo = friendInfo.ImageURL;
		element.m_downLoader.RequestProfileFromURLOrCache(element.m_profileTex, 128, 128, TextureFormat.BGRA32, snsProfileImageSizeTo, null, breakOutDefaultImage: true);
		element.m_favoriteFrame.SetActive(value: false);
		element.m_check.enabled = m_selectFriends.Contains(friendInfo);
		element.m_nameLabel.text = friendInfo.NickName;
		element.m_goMessageBlockTag.enabled = !friendInfo.isAllowedMessage;
		// EventDelegate.Set replaces any earlier handler, so a recycled row toggles only the
		// friend it now shows; message-blocked users get a notice instead of being selected.
		EventDelegate.Set(element.m_inviteAni.onFinished, delegate
		{
			if (element.m_goMessageBlockTag.enabled)
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.errormsg_kakao_16, breakOut: true, 2.5f);
			}
			else
			{
				SetCheckBox(element.m_check, friendInfo);
			}
		});
	}

	private void UpdateSelectInfo()
	{
		if (SocialExtension.Instance.ComebackMsgTotalSendCount_Cur < SocialExtension.Instance.ComebackMsgTotalSendCount_Max)
		{
			// The send button is on only with 1 to TodayMax friends selected and the total cap not
			// reached; with a daily max of 5, selecting 3 turns it on, while 0 leaves it off.
			if (m_selectFriends.Count > 0 && m_selectFriends.Count <= SocialExtension.Instance.ComebackMsgTodaySendCount_Max)
			{
				m_goSendPresentOn.SetActive(value: true);
				m_goSendPresentOff.SetActive(value: false);
			}
			else
			{
				m_goSendPresentOn.SetActive(value: false);
				m_goSendPresentOff.SetActive(value: true);
			}
			MBUtil.SetTextMultiLabel(m_goBtnTextOff, string.Format(MBText.event_201803_event2_count_btn, 0));
		}
		else
		{
			m_goSendPresentOn.SetActive(value: false);
			m_goSendPresentOff.SetActive(value: true);
			MBUtil.SetTextMultiLabel(m_goBtnTextOff, MBText.event_201803_event2_max_count);
		}
		MBUtil.SetTextMultiLabel(m_goBtnTextOn, string.Format(MBText.event_201803_event2_count_btn, m_selectFriends.Count));
		m_lbTodayCount.text = string.Format(MBText.event_201803_event2_today_count, SocialExtension.Instance.ComebackMsgTodaySendCount_Cur);
		m_lbTotalCount.text = string.Format(MBText.event_201803_event2_count, SocialExtension.Instance.ComebackMsgTotalSendCount_Cur);
	}

	private void SetCheckBox(UISprite checkMark, SocialUser user)
	{
		if (m_selectFriends.Contains(user))
		{
			m_selectFriends.Remove(user);
			checkMark.enabled = false;
		}
		else
		{
			if (SocialExtension.Instance.ComebackMsgTotalSendCount_Cur >= SocialExtension.Instance.ComebackMsgTotalSendCount_Max)
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.event_201803_popup_max, breakOut: true, 2.5f);
				return;
			}
			// Friends already selected count against the remaining allowance: with a total max of
			// 10 and 7 sent, picks go to 1, 2, 3, then 3 + 7 >= 10 rejects a fourth, so one send
			// can reach the cap exactly.
			if (m_selectFriends.Count + SocialExtension.Instance.ComebackMsgTotalSendCount_Cur >= SocialExtension.Instance.ComebackMsgTotalSendCount_Max)
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.event_201803_popup_max_member, breakOut: true, 2.5f);
				return;
			}
			if (SocialExtension.Instance.ComebackMsgTodaySendCount_Cur >= SocialExtension.Instance.ComebackMsgTodaySendCount_Max)
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.event_201803_popup_today_max, breakOut: true, 2.5f);
				return;
			}
			// Same reservation rule, applied to the daily allowance.
			if (m_selectFriends.Count + SocialExtension.Instance.ComebackMsgTodaySendCount_Cur >= SocialExtension.Instance.ComebackMsgTodaySendCount_Max)
			{
				MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.event_201803_popup_max_member, breakOut: true, 2.5f);
				return;
			}
			m_selectFriends.Add(user);
			checkMark.enabled = true;
		}
		UpdateSelectInfo();
	}

	public void OnClickedSendComeBackEvent()
	{
		// Does nothing when no friend is selected.
		if (m_selectFriends.Count != 0)
		{
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, string.Format(MBText.event_201803_event2_send, m_selectFriends.Count));
			popup.m_onBtn1 = delegate
			{
				return;
			};
			// Runs when the server replies; on success it handles each UID in
			// ComebackFriendKs_succeeded_uid, and the waiting indicator is popped whether or not
			// it succeeded.
			NetResponse result = new NetResponse(delegate(NetResponse ret)
			{
				if (ret.isSuccess())
				{
					for (int i = 0; i < SocialExtension.ComebackFriendKs_succeeded_uid.Count; i++)
					{
						SocialUser socialUser = FindSelectFriends(SocialExtension.ComebackFriendKs_succeeded_uid[i]);
						if (socialUser != null)
						{
							Kakao3.SendGameMessage(Kakao3.eGameMsg.GameMsg_ComeBack, socialUser);
						}
					}
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format(MBText.event_201803_event2_send_success, SocialExtension.ComebackFriendKs_succeeded_uid.Count));
					// Both counters grow by the number of succeeded UIDs, including any that
					// matched no selected friend.
					SocialExtension.Instance.ComebackMsgTodaySendCount_Cur += SocialExtension.ComebackFriendKs_succeeded_uid.Count;
					SocialExtension.Instance.ComebackMsgTotalSendCount_Cur += SocialExtension.ComebackFriendKs_succeeded_uid.Count;
					for (int j = 0; j < SocialExtension.ComebackFriendKs_succeeded_uid.Count; j++)
					{
						string snsUidFromUid = GetSnsUidFromUid(SocialExtension.ComebackFriendKs_succeeded_uid[j]);
						if (!string.IsNullOrEmpty(snsUidFromUid))
						{
							// Removing these social IDs makes the SetData rebuild below leave the
							// friends out.
							SocialExtension.ComebackFriends_sns_uid.Remove(snsUidFromUid);
						}
					}
					m_Friends.Clear();
					SetData();
					MBUserInfo.Instance.MailAdd();
				}
				MBGlobal.Instance().m_MainFrame.PopWaiting();
			});
			popup.m_onBtn0 = delegate
			{
				List<string> list = new List<string>();
				for (int i = 0; i < m_selectFriends.Count; i++)
				{
					// Selected friends with no matching game friend are skipped, so the request
					// can carry fewer UIDs than the count shown in the confirmation.
					string uIDFromSocialUser = GetUIDFromSocialUser(m_selectFriends[i]);
					if (!string.IsNullOrEmpty(uIDFromSocialUser))
					{
						list.Add(uIDFromSocialUser);
					}
				}
				// The request coroutine runs on the main frame rather than this popup and starts
				// before the confirmation closes; the waiting indicator pushed here is popped by
				// the reply handler.
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackMsg(list, result));
				popup.CloseStart();
				MBGlobal.Instance().m_MainFrame.PushWaiting();
			};
		}
	}

	private SocialUser FindSelectFriends(string uid)
	{
		for (int i = 0; i < m_selectFriends.Count; i++)
		{
			// Maps the game UID to a social ID and returns the selected friend with that ID, or
			// null when there is no mapping or no match.
			string snsUidFromUid = GetSnsUidFromUid(uid);
			if (!string.IsNullOrEmpty(snsUidFromUid) && m_selectFriends[i].UserID.Equals(snsUidFromUid))
			{
				return m_selectFriends[i];
			}
		}
		return null;
	}

	private string GetUIDFromSocialUser(SocialUser socialUser)
	{
		for (int i = 0; i < MBUserInfo.Instance.listGameFriends.Count; i++)
		{
			// Linear search over game friends that have social info; returns the first game UID
			// whose social ID matches, or an empty string.
			if (MBUserInfo.Instance.listGameFriends[i].socialInfo != null && MBUserInfo.Instance.listGameFriends[i].socialInfo.UserID.Equals(socialUser.UserID))
			{
				return MBUserInfo.Instance.listGameFriends[i].strUID;
			}
		}
		return string.Empty;
	}

	private string GetSnsUidFromUid(string uid)
	{
		for (int i = 0; i < MBUserInfo.Instance.listGameFriends.Count; i++)
		{
			// Reverse of GetUIDFromSocialUser: maps a game UID to a social ID, or returns empty
			// when nothing matches.
			if (MBUserInfo.Instance.listGameFriends[i].socialInfo != null && MBUserInfo.Instance.listGameFriends[i].strUID.Equals(uid))
			{
				return MBUserInfo.Instance.listGameFriends[i].socialInfo.UserID;
			}
		}
		return string.Empty;
	}
}
