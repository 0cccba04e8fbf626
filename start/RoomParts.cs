// The parts of the room popups that the prefab data would put in their lists: the friend row of the
// invite popup (Popup_InviteFriend_WaitRoom_new, its MBGridOptimized shows copies of it), and the
// four report reasons of the block popup (Popup_Block: buttons Btn1-Btn4, each with its highlight
// and label). And the channel wait room (Scene_012_WaitRoom): its four wait seats, its three daily
// mission rows (label and stamp), the three parts of its automatic matching toggle (the third stops
// the matching), the match type highlights (one a Scene011MakeRoom.FM_MATCH_BTN_TYPE from Single_2)
// and the channel row its grid copies, whose picture is drawn from an atlas.
using UnityEngine;

namespace Start
{
	public static class RoomParts
	{
		public static void Register()
		{
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._012_WAIT_ROOM), sceneRoot =>
			{
				sceneRoot.SetActive(false);
				Scene012WaitRoom room = sceneRoot.AddComponent<Scene012WaitRoom>();
				// The scene is saved showing the wait room: opening it on the channels switches them in.
				room.m_eState = WAIT_ROOM_MODE.eWaitRoom;
				room.m_waitCharUI = new MBWaitCharacterUi[MBConst.CHESSMAN_NUMBER];
				for (int i = 0; i < room.m_waitCharUI.Length; i++)
				{
					room.m_waitCharUI[i] = room.m_objWaitRoom.transform.Find("WaitSlot" + i).gameObject.AddComponent<MBWaitCharacterUi>();
					room.m_waitCharUI[i].m_nWaitCharacterUIIndex = i;
				}
				for (int i = 0; i < room.m_OpenRoomChange.Length; i++)
					room.m_OpenRoomChange[i] = room.m_objWaitRoom.transform.Find("OpenRoomChange" + i).gameObject;
				room.m_OpenRoomChange[2].AddComponent<UIButton>();
				for (int i = 0; i < 3; i++)
					room.m_listMissionGo.Add(room.m_objWaitRoom.transform.Find("Mission" + i).gameObject);
				Scene011MakeRoom channel = room.m_objChannel;
				for (int i = 0; i < 4; i++)
					channel.m_listMatchBtnSelect.Add(channel.transform.Find("MatchBtn" + i + "/Select").gameObject);
				ChannelItem row = channel.m_objChannelModel.AddComponent<ChannelItem>();
				Object.DestroyImmediate(row.kOwner.gameObject);
				row.kOwner = channel;
				row.channelImage.atlas = channel.transform.Find("Atlas").gameObject.AddComponent<UIAtlas>();
				sceneRoot.SetActive(true);
			});
			UnityHost.RegisterPrefab("Popup_InviteFriend_WaitRoom_new", go =>
			{
				MBSelectInviteFriendPopup popup = go.AddComponent<MBSelectInviteFriendPopup>();
				GameObject row = go.transform.Find("FriendRow").gameObject;
				row.AddComponent<SelectInviteFriendElement>();
				row.SetActive(false);
				popup.m_gridFriend.m_objModels.Add(row);
			});
			UnityHost.RegisterPrefab("Popup_Block", go =>
			{
				FMPopupBlock block = go.AddComponent<FMPopupBlock>();
				block.m_eType = MB_POPUP_TYPE.BLOCK;
				for (int i = 1; i <= 4; i++)
				{
					Transform button = go.transform.Find("Btn" + i);
					block.m_listBtnBgOn.Add(button.Find("On").gameObject);
					block.m_listLabelInfo.Add(button.Find("Label").gameObject.AddComponent<UILabel>());
				}
			});
		}
	}
}
