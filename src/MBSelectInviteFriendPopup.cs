using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Wait room popup to invite a friend into slot m_slotNum. The friendly room (012) lists the game
/// friends, or the recommended partners (m_bRecommendList) for a couple room; the 040 wait room
/// lists the game friends for a party. Rows online come first.
/// </summary>
public class MBSelectInviteFriendPopup : MBPopupLayer
{
	public static string StateName				= $"{MBResConst.UI_POPUP_PATH}{"Popup_InviteFriend_WaitRoom"}";
	public static string StateName_Recommend	= $"{MBResConst.UI_POPUP_PATH}{"Popup_InviteFriend_WaitRoom_Recommend"}";
	public static string StateName_new			= $"{MBResConst.UI_POPUP_PATH}{"Popup_InviteFriend_WaitRoom_new"}";

	[Header("[MBSelectInviteFriendPopup]")]
	public MBGridOptimized m_gridFriend;
	public bool m_bRecommendList = false;
	public GameObject m_objEmpty;

	[HideInInspector]
	public int m_slotNum = 0;

	private Scene040WaitRoom.FM_WAIT_PLAY_TYPE m_eWaitType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Null;
	private List<MBFriendInfo> m_listFriend = new List<MBFriendInfo>();
	private List<FMRecommandCoupleInfo> m_listRecommend = new List<FMRecommandCoupleInfo>();

	/// <summary>
	/// Builds the list. eWaitType is Null for the friendly room and the party type in the 040
	/// wait room.
	/// </summary>
	public void InitSetting(Scene040WaitRoom.FM_WAIT_PLAY_TYPE eWaitType)
	{
		m_eWaitType = eWaitType;

		UpdateJoinRoomFriends();

		m_listFriend.Clear();
		m_listRecommend.Clear();

		int nCount = 0;
		if (m_bRecommendList)
		{
			m_listRecommend.AddRange(FMRecommandCouple.s_listRecommandCouple);
			nCount = m_listRecommend.Count;
		}
		else
		{
			// 접속 중인 친구 먼저
			List<MBFriendInfo> listOffline = new List<MBFriendInfo>();
			foreach (MBFriendInfo info in MBUserInfo.Instance.listGameFriends)
			{
				InviteFriendUID onAir = GetOnAirInfo(info.strUID);
				if (onAir != null && onAir.location != InviteFriendUID.eOnlineInfo.kOFFLINE)
					m_listFriend.Add(info);
				else
					listOffline.Add(info);
			}
			m_listFriend.AddRange(listOffline);
			nCount = m_listFriend.Count;
		}

		if (m_objEmpty != null)
		{
			m_objEmpty.SetActive(nCount == 0);
		}

		if (m_gridFriend == null)
			return;

		m_gridFriend.OnElementUpdate = UpdateElement;
		m_gridFriend.RemoveAll();
		for (int i = 0; i < nCount; i++)
		{
			m_gridFriend.InsertObject(i, 0, false);
		}
		m_gridFriend.resetPosAll();
	}

	/// <summary>
	/// Marks which invitable friends are already in this room (the friendly room's players or the
	/// 040 party).
	/// </summary>
	public static void UpdateJoinRoomFriends()
	{
		if (MBUserInfo.Instance.listInviteFriendUids == null)
			return;

		MB_SCENE eScene = MBSceneManager.Instance().GetCurrentScene();
		Scene012WaitRoom scene012 = (eScene == MB_SCENE._012_WAIT_ROOM) ? MBUtil.GetScene012WaitRoom() : null;
		List<FMMatchingInfo.FMMatchUserInfo> listParty = (eScene == MB_SCENE._040_WAIT_ROOM) ? FMMatchingInfo.Instance().GetListUserInfo() : null;

		foreach (InviteFriendUID friend in MBUserInfo.Instance.listInviteFriendUids)
		{
			if (scene012 != null)
			{
				friend.isSameRoom = scene012.IsUserInRoom(friend.uid);
			}
			else if (listParty != null)
			{
				friend.isSameRoom = listParty.Exists(user => user.m_strUid == friend.uid);
			}
			else
			{
				friend.isSameRoom = false;
			}
		}
	}

	void UpdateElement(int index, int type, GameObject obj)
	{
		if (m_bRecommendList)
		{
			SelectInviteRecommendElement recommend = obj.GetComponent<SelectInviteRecommendElement>();
			if (recommend == null || index >= m_listRecommend.Count)
				return;

			FMRecommandCoupleInfo receiver = m_listRecommend[index];
			recommend.SetUIView(receiver, (strInput, onSent) => InviteRecommend(receiver, strInput, onSent));
			recommend.SetInviteAble(receiver.ignore);
			return;
		}

		SelectInviteFriendElement element = obj.GetComponent<SelectInviteFriendElement>();
		if (element == null || index >= m_listFriend.Count)
			return;

		MBFriendInfo friend = m_listFriend[index];
		element.SetData(friend, GetOnAirInfo(friend.strUID), () => InviteFriend(friend));
	}

	/// <summary>
	/// The friendly room sends the invite through the room and closes on success. The 040 party
	/// invite is sent once the room server is connected, connecting first when needed.
	/// </summary>
	void InviteFriend(MBFriendInfo friend)
	{
		if (m_eWaitType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Null)
		{
			Scene012WaitRoom scene012 = MBUtil.GetScene012WaitRoom();
			if (scene012 != null)
			{
				scene012.OnClickedInviteFriend(friend, m_slotNum, CloseStart, null);
			}
			return;
		}

		Scene040WaitRoom scene040 = MBUtil.GetScene040WaitRoom();
		if (scene040 == null)
			return;

		string strUID = friend.strUID;
		scene040.m_inviteAction = () => MBNetworkTCP.SendInviteFriendS2(strUID, scene040.InviteSlot);
		scene040.IsInviting = true;

		if (MBNetworkTcpManager.Instance().IsConnected())
		{
			scene040.m_inviteAction();
			scene040.m_inviteAction = null;
			scene040.IsInviting = false;
		}
		else
		{
			scene040.StartCoroutine(scene040.ReceiveServerInfo());
		}

		CloseStart();
	}

	void InviteRecommend(FMRecommandCoupleInfo receiver, string strInput, Action onSent)
	{
		Scene012WaitRoom scene012 = MBUtil.GetScene012WaitRoom();
		if (scene012 == null)
			return;

		scene012.OnClickedRecommendFriend(receiver, m_slotNum, strInput, () =>
		{
			receiver.ignore = true;
			if (onSent != null)
				onSent();
		}, null);
	}

	static InviteFriendUID GetOnAirInfo(string strUID)
	{
		if (MBUserInfo.Instance.listInviteFriendUids == null)
			return null;

		return MBUserInfo.Instance.listInviteFriendUids.Find(friend => friend.uid == strUID);
	}
}
