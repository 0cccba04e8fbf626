/*
 * Drives one row in the friend invite lists, which fill it in one of two ways. SetData(SocialUser)
 * fills a checkbox row used by the social invite and wake-up selection handlers, which toggle the
 * check through their owning popups. SetData(MBFriendInfo, ...) fills an in-game invite row and
 * starts a coroutine that refreshes its online state every second. Clicking an in-game row opens a
 * Yes/No confirmation, and the static m_bClicked flag keeps any row from opening a second one
 * until that popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class SelectInviteFriendElement : MonoBehaviour
{
	public UILabel m_nameLabel;                                // 이름
	public UISprite m_check;                            // 체크 이미지
	public UISprite m_favoriteOn;                        // On 이미지
	public UISprite m_goLock;
	public UISprite m_on;                                // 들어온 상태
	public UISprite m_goMessageBlockTag;
	public UITexture m_profileTex;
	public UIButton m_favoriteBT;
	public UIButton FriendButton;
	public GameObject m_favoriteFrame;                    // 관심친구 버튼 On 일때만 뜨는 이미지짜리
	public GameObject m_sended;                                // 보낸 상태
	public GameObject m_inGame;                                // 게임중 상태
	public GameObject m_joined;                                // 게임중 & 들어온 상태
	public GameObject m_goRecommendTag;                        // 데려오기 대상이면 활성화.
	public GameObject m_goInviteEndTag;                        // 이달에 > 친구에게 5일 초대됐던 친구면 활성화.

	public UIPlayAnimation m_inviteAni;
	public ImageDownloader m_downLoader;

	private MBFriendInfo m_friendInfo;
	private InviteFriendUID m_onAirFriendInfo;
	private Action m_onFinished = null;

	private SocialUser m_socialUser;

	/// <summary>
	/// Shared by every row: set when a confirmation opens and cleared by that popup's onCloseStart,
	/// so invite taps on all rows are ignored in between.
	/// </summary>
	[HideInInspector]
	public static bool m_bClicked = false;

	public SocialUser SocialUserInfo
	{
		set { m_socialUser = value; }
	}

	/// <summary>
	/// The nickname and profile URL come from the Kakao friend entry when one exists and from the
	/// social user otherwise; with neither URL usable the texture is hidden.
	/// </summary>
	public void SetData(SocialUser _user, bool _bSeleted)
	{
		m_socialUser = _user;
		m_check.enabled = _bSeleted;
		m_profileTex.enabled = true;

		m_favoriteFrame.SetActive(false);

		MBFriendInfo info = LeaderBoardForKakao.GetKakaoFriend(_user.kUuid);

		m_nameLabel.text = (info == null) ? _user.NickName : info.socialInfo.NickName;

		if (info != null)
		{
			m_downLoader.RequestProfileFromURLOrCache(m_profileTex, 128, 128, TextureFormat.RGB565, info.ProfileURL);
		}
		else
		{
			// URLs of two characters or fewer count as absent.
			if (string.IsNullOrEmpty(_user.ImageURL) == false && _user.ImageURL.Length > 2)
			{
				m_downLoader.RequestProfileFromURLOrCache(m_profileTex, 128, 128, TextureFormat.RGB565, _user.ImageURL);
			}
			else
			{
				m_profileTex.enabled = false;
			}
		}

		// The block tag shows when the chosen source disallows messages; the selection handlers
		// read it to refuse such users.
		this.m_goMessageBlockTag.enabled = (info != null) ? false == info.socialInfo.isAllowedMessage : false == _user.isAllowedMessage;
	}

	// 친구를 보고 초대했을때 벌어지는 일.
	public void SetData(MBFriendInfo info, InviteFriendUID onAirFriendInfo, Action onFinished)
	{
		if (info == null)
		{
			return;
		}

		// The button stays disabled until SetState finds the friend reachable.
		FriendButton.enabled = false;

		m_onAirFriendInfo = onAirFriendInfo;
		m_friendInfo = info;
		m_onFinished = onFinished;


		m_nameLabel.enabled = true;
		m_profileTex.enabled = true;
		m_favoriteBT.gameObject.SetActive(true);
		m_inviteAni.enabled = false;

		m_favoriteOn.enabled = false;
		m_on.enabled = false;
		m_sended.SetActive(false);
		m_inGame.SetActive(false);
		m_joined.SetActive(false);

		if (null != m_goRecommendTag)
			m_goRecommendTag.SetActive(false);
		if (null != m_goMessageBlockTag)
			m_goMessageBlockTag.enabled = false;
		if (null != m_goInviteEndTag)
			m_goInviteEndTag.SetActive(false);

		if (m_check != null)
		{
			m_check.enabled = false;
		}

		MBFriendInfo kfInfo = LeaderBoardForKakao.GetKakaoFriend(m_friendInfo);

		// Falls back to strOriNickname when strNickname is null or empty; a Kakao friend's
		// nickname still wins over both.
		var str = info.strNickname;
		if (string.IsNullOrEmpty(str))
			str = info.strOriNickname;

		m_nameLabel.text = (kfInfo == null) ? str : kfInfo.socialInfo.NickName;

		MBFriendInfo userInfo = LeaderBoardForKakao.GetRankInfoKakaoAndGameFriend(m_friendInfo.strUID);
		// The single-space placeholder is only one character long, so it fails the length check
		// below and the texture is hidden.
		string purl = (userInfo != null) ? userInfo.ProfileURL : " ";

		if (null != purl && 2 < purl.Length)
		{
			m_profileTex.enabled = true;
			MBImageDownload.Instance.SetProfileFromCache(m_profileTex, purl, MBImageDownload.Instance.GetDefaultProfile(), true);
		}
		else
		{
			m_profileTex.enabled = false;
		}

		m_favoriteOn.enabled = FavoriteManager.Contains(info.strUID);
		m_goLock.enabled = false;

		StartCoroutine(UpdateState());
	}

	/// <summary>
	/// Does nothing before the friend overload of SetData has run or without a downloader; with no
	/// rank entry it passes the single-space placeholder and the default profile.
	/// </summary>
	public void UpdateProfile()
	{
		if (m_friendInfo == null)
			return;

		if (m_downLoader == null)
			return;

		MBFriendInfo userInfo = LeaderBoardForKakao.GetRankInfoKakaoAndGameFriend(m_friendInfo.strUID);
		string purl = (userInfo != null) ? userInfo.ProfileURL : " ";
		m_downLoader.RequestProfileFromURLOrCache(m_profileTex, 128, 128, TextureFormat.RGB565, purl, MBImageDownload.Instance.GetDefaultProfile(), true);
	}

	/// <summary>
	/// Each pass runs SetState, waits a second and starts a fresh coroutine instead of looping;
	/// Unity stops it when the row's GameObject is deactivated or destroyed.
	/// </summary>
	IEnumerator UpdateState()
	{
		SetState();
		yield return new WaitForSeconds(1f);
		StartCoroutine(UpdateState());
	}

	//업데이트에서 초대 캐릭터 위치 보고 설정
	void SetState()
	{
		// An offline friend returns before the flags are cleared, so the row keeps what an earlier
		// tick showed.
		if (m_onAirFriendInfo == null)
		{
			Debug.Log1("m_onAirFriendInfo");
			return;
		}
		if (InviteFriendUID.eOnlineInfo.kOFFLINE == m_onAirFriendInfo.location)
			return;

		m_sended.SetActive(false);
		m_inGame.SetActive(false);
		m_joined.SetActive(false);
		m_inviteAni.enabled = false;

		// Runs on every tick before isSameRoom and location are read.
		MBSelectInviteFriendPopup.UpdateJoinRoomFriends();

		m_on.enabled = true;
		// In the same room only "joined" shows. Otherwise "sent" shows in the wait room for
		// friends already invited. A friend in play or on the reward screen shows "in game" with
		// the button disabled; any other online location enables the button and the invite
		// animation.
		if (m_onAirFriendInfo.isSameRoom == true)
		{
			m_joined.SetActive(true);
		}
		else // 대기실에서만.
		{
			if (MB_SCENE._040_WAIT_ROOM == MBSceneManager.Instance().GetCurrentScene())
			{
				if (FMGamePlayInfoFriendly.Instance().IsInviteId(m_onAirFriendInfo.uid) == true)
				{
					m_sended.SetActive(true);
				}
			}

			if (m_onAirFriendInfo.location == InviteFriendUID.eOnlineInfo.kGAME_PLAY ||
				m_onAirFriendInfo.location == InviteFriendUID.eOnlineInfo.kGAME_REWARD)
			{
				m_inGame.SetActive(true);
				FriendButton.enabled = false;
			}
			else
			{
				m_inviteAni.enabled = true;
				FriendButton.enabled = true;
			}
		}
	}

	/// <summary>
	/// Ignored while any confirmation is open or this friend already shows "sent"; a friend already
	/// in the same room is marked joined with no popup.
	/// </summary>
	public void OnClickedInviteFriend()
	{
		if (m_bClicked)
			return;

		if (m_sended.activeInHierarchy)
		{
			return;
		}

		MBSelectInviteFriendPopup.UpdateJoinRoomFriends();

		MBFriendInfo kfInfo = LeaderBoardForKakao.GetKakaoFriend(m_friendInfo);

		if (m_onAirFriendInfo.isSameRoom == true)
		{
			m_joined.SetActive(true);
		}
		else
		{
			string nickname = (kfInfo == null) ? m_friendInfo.strNickname : kfInfo.socialInfo.NickName;

			string sMessage = string.Empty;

			// Finds this friend's entry in the user's invite list by uid, then sums its two money
			// fields to get a channel.
			InviteFriendUID friend= MBUserInfo.Instance.listInviteFriendUids.Find(findObj =>
			{
				return findObj.uid == m_friendInfo.strUID;
			});

			var money = friend.game_money + friend.game_safe_money;
			var channelId = MBDesignData.GetChannelFromMoney(money);

			int iStartChannelId = 0;
			List<int> lsChannelId = new List<int>();
			// Keeps every channel whose GetOpenGameMoneyChannel result is not 2.
			foreach (var info in MBDesignData.m_ChannelInfoManager.ChannelList)
			{
				int nChannelId = (int)info.ID;
				var other = MBGamePlayManager.Instance().GetOpenGameMoneyChannel(nChannelId);
				if (other != 2)
					lsChannelId.Add(nChannelId);
			}
			if (lsChannelId.Count > 0)
			{
				// After sorting ascending, picks the highest kept channel not above the money
				// channel, or the lowest one if all are higher. With channels {1, 3, 5} and
				// channel 4 the scan takes 1, then 3, and stops at 5, giving 3; with channel 0 it
				// stays 1.
				lsChannelId.Sort(delegate (int x, int y)
				{
					if (x > y) return 1;
					else if (x < y) return -1;
					else return 0;
				});
				iStartChannelId = lsChannelId[0];
				for (int i = 0; i < lsChannelId.Count; i++)
				{
					if (channelId == lsChannelId[i])
					{
						iStartChannelId = lsChannelId[i];
						break;
					}
					else if (channelId > lsChannelId[i])
					{
						iStartChannelId = lsChannelId[i];
					}
					else
					{
						break;
					}
				}
			}

			sMessage = string.Format(MBText.invite_game_kakao1, nickname);

			// Set before the popup opens so a second tap on any row cannot open another.
			m_bClicked = true;
			var popup = MBUIStateManager.Instance.PushPopupBasic2Btn(MBText.ingame_invite, sMessage, MBText.button_Yes, MBText.button_No, false, false);
			popup.GetComponent<UIPanel>().sortingOrder = 10;
			// Yes closes the popup, runs the row's finish callback, then scans the game-server
			// rank table for an entry with this friend's UID.
			popup.m_onBtn0 = () =>
			{
				if (m_friendInfo == null)
					return;

				popup.CloseStart();

				if (m_onFinished != null)
					m_onFinished();


				if (m_friendInfo != null)
				{
					string findKey = string.Empty;
					MBFriendInfo rankFriend = null;

					if (LeaderBoardForKakao.FriendRanksGameServer != null)
					{
						var dicEnum = LeaderBoardForKakao.FriendRanksGameServer.GetEnumerator();
						while (dicEnum.MoveNext())
						{
							if (dicEnum.Current.Value.strUID == m_friendInfo.strUID)
							{
								findKey = dicEnum.Current.Key;
								rankFriend = dicEnum.Current.Value;
								break;
							}
						}
					}

					if (rankFriend == null && !string.IsNullOrEmpty(findKey))
					{
						LeaderBoardForKakao.FriendRanksGameServer.Add(findKey, m_friendInfo);
					}
				}
				
			};

			// Any close, including No, clears the shared flag.
			popup.onCloseStart = () => { m_bClicked = false; };

		}
	}

	/// <summary>
	/// Toggles the favourite in FavoriteManager and mirrors the new state on the star sprite.
	/// </summary>
	public void OnClickedFavorite()
	{
		if (m_friendInfo == null || m_friendInfo.strUID == null)
			return;

		if (FavoriteManager.Contains(m_friendInfo.strUID))
		{
			FavoriteManager.Delete(m_friendInfo.strUID);
			m_favoriteOn.enabled = false;
		}
		else
		{
			FavoriteManager.Add(m_friendInfo.strUID);
			m_favoriteOn.enabled = true;
		}
	}

	/// <summary>
	/// A message-blocked or invite-ended user gets a notice that closes itself after 2.5 seconds,
	/// stored on the popup's SystemPopup; otherwise the owning popup toggles the check for this
	/// user.
	/// </summary>
	public void OnClickInviteSelect()
	{
		PopUpInviteFriends kPopup = MBUIStateManager.Instance.GetLoadedPopup(PopUpInviteFriends.StateName) as PopUpInviteFriends;
		if (kPopup == null)
			return;

		//-초대-//	1. 탭에서 푸쉬 차단 유저 선택
		if (m_goMessageBlockTag.enabled == true)
		{
			kPopup.SystemPopup = MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.errormsg_kakao_16, true, 2.5f);
		}
		//-초대-//	2. 초대금지 유저 선택
		else if (m_goInviteEndTag.activeInHierarchy == true)
		{
			kPopup.SystemPopup = MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, string.Format(MBText.popup_max_msg_invite_month, m_socialUser.NickName), true, 2.5f);
		}
		else
		{
			kPopup.SetCheckBox(m_check, m_socialUser);
		}
	}

	/// <summary>
	/// Selecting a new friend is refused when today's count or the total count equals the daily
	/// maximum, while unchecking is always allowed. With a maximum of 5 and a today count of 5, an
	/// unchecked row returns, but a checked one unchecks and the count drops by one.
	/// </summary>
	public void OnClickWakUpSelect()
	{
		bool _bTootleState = true;

		//소셜 체크
		//-초대-//	1. 탭에서 푸쉬 차단 유저 선택
		if (m_goMessageBlockTag.enabled == true)
		{
			MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(MBText.popup_sns_title_invite, MBText.errormsg_kakao_16, true, 2.5f);
			return;
		}

		//깨우기[일수,명수] 체크
		string _strStateName = string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH);

		FMLuckyBoxEventPopup kPopup = MBUIStateManager.Instance.GetLoadedPopup(_strStateName) as FMLuckyBoxEventPopup;
		if (m_check.enabled == false && (kPopup.FriendList.TodayCount == SocialExtension.Instance.ComebackMsgTodaySendCount_Max || kPopup.FriendList.TotalCount == SocialExtension.Instance.ComebackMsgTodaySendCount_Max))
		{
			return;
		}

		//클릭, 취소
		m_check.enabled = !m_check.enabled;

		// With the toggle state fixed at true, both comparisons equal the new check state, so a
		// check adds the friend and 1 and an uncheck removes them and 1.
		kPopup.SelectFriend(m_check.enabled == _bTootleState, m_socialUser);
		kPopup.FriendList.SetTodayCount(m_check.enabled == _bTootleState ? 1 : -1);
	}
}
