using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's side of the SNS (Kakao through Kakao3): log in and out, the player's friend lists as
/// SocialUser, invitations, and the state of the SNS events (comeback messages, lucky box,
/// emoticon reward) that the server hands out.
/// </summary>
public class SocialExtension
{
	// 게임이 쓰는 SNS
	public static SocialType BASE_SOCIAL_TYPE = SocialType.Kakao;

	// Init을 마쳤는지 (로그인은 그 뒤에만 된다)
	public static bool s_isInit = false;

	// 초대 메시지 결과 (Kakao3.SendInviteMessage가 채운다)
	public static List<SocialUser> m_sendSuccessList = new List<SocialUser>();
	public static List<SocialUser> m_sendFailList1 = new List<SocialUser>();	// 메시지 수신 거부
	public static List<SocialUser> m_sendFailList2 = new List<SocialUser>();	// 일일 한도 초과
	public static List<SocialUser> m_sendFailList3 = new List<SocialUser>();	// 월간 한도 초과
	public static List<SocialUser> m_sendFailList4 = new List<SocialUser>();	// 그 밖의 실패

	// 휴면 친구 깨우기 (sns uid / 서버가 성공으로 돌려준 uid)
	public static List<string> ComebackFriends_sns_uid = new List<string>();
	public static List<string> ComebackFriendKs_succeeded_uid = new List<string>();

	private static SocialExtension _instance = null;

	public static SocialExtension Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new SocialExtension();
			}

			return _instance;
		}
	}

	/// <summary>
	/// Messages sent to friends (help, energy, wake up, invitation), by friend, with the time
	/// they were sent.
	/// </summary>
	public class SocialLogInfo
	{
		public class ExpireInfo
		{
			public string m_strUserID;
			public string m_strNickName;
			public DateTime m_sendTime;
		}

		// 친구 한 명 초대당 보상 (초대로 살 때 필요한 친구 수 계산)
		public int m_PerFriend = 0;

		public Dictionary<string, ExpireInfo> m_dicExpireInfo = new Dictionary<string, ExpireInfo>();

		public void AddExpireInfo(string strUserID, string strNickName)
		{
			if (string.IsNullOrEmpty(strUserID))
				return;

			ExpireInfo info = new ExpireInfo();
			info.m_strUserID = strUserID;
			info.m_strNickName = strNickName;
			info.m_sendTime = DateTime.Now;

			m_dicExpireInfo[strUserID] = info;
		}
	}

	public SocialLogInfo m_SocialLogInfo = new SocialLogInfo();

	// 게임을 하는 SNS 친구 / 초대할 수 있는 친구 / 초대를 받아들인 친구
	public List<SocialUser> IngameSocialFriends = new List<SocialUser>();
	public List<SocialUser> InvitableFriends = new List<SocialUser>();
	public List<SocialUser> InvitedAcceptFriends = new List<SocialUser>();

	// 휴면 친구 깨우기 이벤트
	public List<SocialUser> ComebackFriendList = new List<SocialUser>();
	public int ComebackMsgTodaySendCount_Cur = 0;
	public int ComebackMsgTodaySendCount_Max = 0;
	public int ComebackMsgTotalSendCount_Cur = 0;
	public int ComebackMsgTotalSendCount_Max = 0;

	// 럭키박스 이벤트
	public DateTime LuckyBoxStartDate = DateTime.MinValue;
	public DateTime LuckyBoxEndDate = DateTime.MinValue;
	public int LuckyBoxKeyCount = 0;
	public int LuckyBoxCount = 0;
	public int RewardKeyPerFriend = 0;
	public int RewardBoxBaseCount = 0;
	public int RewardBoxProvideCount = 0;

	// 초대 이모티콘 이벤트
	public bool IsEmoticonEvent = false;
	public bool IsEmoticonReward = false;
	public bool IsSendEmiticon = false;
	public DateTime EmoticonStartDate = DateTime.MinValue;
	public DateTime EmoticonEndDate = DateTime.MinValue;

	private SocialExtension()
	{
	}

	// [Login] ===========================================================

	/// <summary>
	/// Gets the SNS ready after the SDK session has started (Kakao3.Init). onDone gets the player
	/// when the session is already logged in, otherwise null.
	/// </summary>
	public void Init(SocialType type, Action<SocialUser> onDone)
	{
		s_isInit = true;

		if (Kakao3.IsLoggedIn() == false)
		{
			onDone(null);
			return;
		}

		RequestLocalUser(onDone);
	}

	/// <summary>
	/// Logs in through KakaoTalk, or as a guest when isConnectKakao is false. onDone gets the
	/// player, or null when the login failed or was cancelled.
	/// </summary>
	public void Login(bool isConnectKakao, SocialType type, Action<SocialUser> onDone)
	{
		Kakao3.Login(isConnectKakao,
			() =>
			{
				RequestLocalUser(onDone);
			},
			(string code, string description) =>
			{
				Debug.LogError("SocialExtension.Login : " + code + " " + description);
				onDone(null);
			});
	}

	public void Logout(SocialType type, Action onDone)
	{
		Kakao3.Logout(
			() =>
			{
				if (onDone != null)
					onDone();
			},
			(string code, string description) =>
			{
				Debug.LogError("SocialExtension.Logout : " + code + " " + description);
			});
	}

	/// <summary>
	/// Removes the SDK account after the server account is gone, and restarts the game, which then
	/// starts from the title without a player.
	/// </summary>
	public void Unregister(SocialType type)
	{
		Kakao3.Unregister(
			() =>
			{
				ClearAllFriendsData();
				MBUserInfo.Instance.SetSocialUser(null);
				MBUtil.RestartGame();
			},
			() =>
			{
				Debug.LogError("SocialExtension.Unregister : failed");
			});
	}

	public bool IsLogin(SocialType type)
	{
		if (type != BASE_SOCIAL_TYPE)
			return false;

		return Kakao3.IsLoggedIn();
	}

	private void RequestLocalUser(Action<SocialUser> onDone)
	{
		Kakao3.LocalUser(
			() =>
			{
				onDone(SocialUser.CreateKakaoUser(KakaoLocalUser.Instance));
			},
			(string code, string description) =>
			{
				Debug.LogError("SocialExtension.LocalUser : " + code + " " + description);
				onDone(null);
			});
	}

	// [Friends] ===========================================================

	/// <summary>
	/// Reloads the friends who play the game. onDone is called also when loading fails (the list
	/// then keeps what it had).
	/// </summary>
	public void RequestFriends(Action onDone)
	{
		Kakao3.Friends(
			() =>
			{
				IngameSocialFriends.Clear();
				foreach (Kakaogame.SDK.KGPlayer player in KakaoFriends.Instance.GetGameFriends())
				{
					IngameSocialFriends.Add(new SocialUser(player));
				}

				if (onDone != null)
					onDone();
			},
			(string code, string description) =>
			{
				Debug.LogError("SocialExtension.RequestFriends : " + code + " " + description);
				if (onDone != null)
					onDone();
			});
	}

	/// <summary>
	/// Loads the friends that can be invited (from the first page when bInit). complete is called
	/// when the list is whole; notComplete while more pages follow.
	/// </summary>
	public void RequestInvitableFriends(bool bInit, Action complete, Action notComplete)
	{
		Kakao3.InvitableFriends(bInit,
			() =>
			{
				RefreshInvitableFriends();
				if (complete != null)
					complete();
			},
			() =>
			{
				RefreshInvitableFriends();
				if (notComplete != null)
					notComplete();
			},
			(string code, string description) =>
			{
				Debug.LogError("SocialExtension.RequestInvitableFriends : " + code + " " + description);
				if (complete != null)
					complete();
			});
	}

	private void RefreshInvitableFriends()
	{
		InvitableFriends.Clear();
		foreach (Kakaogame.SDK.KGKakaoProfile profile in KakaoFriends.Instance.GetInvitableFriends())
		{
			InvitableFriends.Add(new SocialUser(SocialType.Kakao, profile.idpUserId, profile.nickname, profile.thumbnailImageUrl,
				profile.isAllowedMessage, profile.isRecommended, profile.uuid, profile.serviceUserId.ToString()));
		}
	}

	// The invitable friends, without exceptUser (null keeps them all).
	public List<SocialUser> GetInvitableFriends(SocialUser exceptUser)
	{
		List<SocialUser> list = new List<SocialUser>(InvitableFriends.Count);

		foreach (SocialUser user in InvitableFriends)
		{
			if (exceptUser != null && user.UserID == exceptUser.UserID)
				continue;

			list.Add(user);
		}

		return list;
	}

	public void ClearAllFriendsData()
	{
		IngameSocialFriends.Clear();
		InvitableFriends.Clear();
		InvitedAcceptFriends.Clear();
		ComebackFriendList.Clear();
	}

	// 남은 깨우기 횟수
	public int GetReaminWakeCount()
	{
		return Math.Max(0, ComebackMsgTotalSendCount_Max - ComebackMsgTotalSendCount_Cur);
	}

	// [Invite] ===========================================================

	public void SendInviteMessage(SocialUser friend, string message, Action<bool, bool> onResult)
	{
		List<SocialUser> friends = new List<SocialUser>();
		if (friend != null)
			friends.Add(friend);

		SendInviteMessage(friends, message, onResult);
	}

	// 친구들의 SNS 계정으로 보낸다
	public void SendInviteMessage(List<MBFriendInfo> friendInfos, string message, Action<bool, bool> onResult)
	{
		List<SocialUser> friends = new List<SocialUser>();
		foreach (MBFriendInfo info in friendInfos)
		{
			if (info != null && info.socialInfo != null)
				friends.Add(info.socialInfo);
		}

		SendInviteMessage(friends, message, onResult);
	}

	/// <summary>
	/// Sends the invitation (the SDK's invitation template; message is the text shown for it) to
	/// every friend, and calls onResult(any sent, any failed) once all have answered. The results
	/// per friend are in m_sendSuccessList and m_sendFailList1..4.
	/// </summary>
	private void SendInviteMessage(List<SocialUser> friends, string message, Action<bool, bool> onResult)
	{
		m_sendSuccessList.Clear();
		m_sendFailList1.Clear();
		m_sendFailList2.Clear();
		m_sendFailList3.Clear();
		m_sendFailList4.Clear();

		List<SocialUser> listSend = new List<SocialUser>();
		foreach (SocialUser friend in friends)
		{
			// 초대 이벤트가 없거나 SNS 연동이 아니거나 초대 목록에 없는 친구는 보낼 수 없다
			if (Kakao3.IS_SNS_CONNECT == false || Kakao3.m_nInvitationEventID == 0 || KakaoFriends.Instance.GetInvitableFriend(friend) == null)
				m_sendFailList4.Add(friend);
			else
				listSend.Add(friend);
		}

		if (listSend.Count == 0)
		{
			if (onResult != null)
				onResult(false, m_sendFailList4.Count > 0);
			return;
		}

		Kakao3.m_nInvitedFriend = listSend.Count;
		foreach (SocialUser friend in listSend)
		{
			Kakao3.SendInviteMessage(friend, () =>
			{
				bool bError = m_sendFailList1.Count + m_sendFailList2.Count + m_sendFailList3.Count + m_sendFailList4.Count > 0;
				if (onResult != null)
					onResult(m_sendSuccessList.Count > 0, bError);
			});
		}
	}

	// [Button] ===========================================================

	/// <summary>
	/// Shows, in a login button group, only the button of the game's SNS (children named after the
	/// SocialType: "Kakao", "Facebook", "Google").
	/// </summary>
	public static void SetLoginBT(GameObject objButtons)
	{
		SetSocialButton(objButtons);
	}

	public static void SetLogoutBT(GameObject objButtons)
	{
		SetSocialButton(objButtons);
	}

	private static void SetSocialButton(GameObject objButtons)
	{
		if (objButtons == null)
			return;

		for (SocialType type = SocialType.Kakao; type < SocialType.MAX; type++)
		{
			Transform button = objButtons.transform.Find(type.ToString());
			if (button != null)
				button.gameObject.SetActive(type == BASE_SOCIAL_TYPE);
		}
	}
}
