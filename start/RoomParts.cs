// The parts of the room popups that the prefab data would put in their lists: the friend row of the
// invite popup (Popup_InviteFriend_WaitRoom_new, its MBGridOptimized shows copies of it), and the
// four report reasons of the block popup (Popup_Block: buttons Btn1-Btn4, each with its highlight
// and label).
using UnityEngine;

namespace Start
{
	public static class RoomParts
	{
		public static void Register()
		{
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
