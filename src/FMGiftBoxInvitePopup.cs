/*
 * Fills the popup's dormant-friend list: InitGiftBoxInvite copies the given friends, shows their
 * count, then clones the hidden row model under the grid once per friend with the nickname, and
 * repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Friend point popup that lists dormant friends to call back.
/// </summary>
public class FMGiftBoxInvitePopup : MBPopupLayer
{
	public UIGrid m_gridFriend;
	public GameObject m_objFriendModel;
	public UILabel m_labelFriendCount;

	private List<MBFriendInfo> m_listDormant = new List<MBFriendInfo>();

	/// <summary>
	/// One row per dormant friend, showing the nickname.
	/// </summary>
	public void InitGiftBoxInvite(List<MBFriendInfo> dormantList)
	{
		// A null list counts as empty, so the label shows 0.
		m_listDormant.Clear();
		if (dormantList != null)
		{
			m_listDormant.AddRange(dormantList);
		}

		if (m_labelFriendCount != null)
		{
			m_labelFriendCount.text = m_listDormant.Count.ToString();
		}

		// Without grid or model only the count is shown.
		if (m_gridFriend == null || m_objFriendModel == null)
			return;

		// The model stays hidden as a template; each clone is switched on.
		m_objFriendModel.SetActive(false);
		for (int i = 0; i < m_listDormant.Count; i++)
		{
			GameObject row = (GameObject)Instantiate(m_objFriendModel);
			row.transform.parent = m_gridFriend.transform;
			// Reparenting keeps world scale, so local scale is reset to one.
			row.transform.localScale = Vector3.one;
			row.SetActive(true);
			UILabel label = row.GetComponentInChildren<UILabel>();
			if (label != null)
			{
				label.text = m_listDormant[i].strNickname;
			}
		}
		m_gridFriend.Reposition();
	}
}
