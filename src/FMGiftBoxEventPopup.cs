using UnityEngine;

/// <summary>
/// Friend point gift box popup (Popup_FriendPoint_new); the boxes and their opening are those of
/// MBGiftPopup.
/// </summary>
public class FMGiftBoxEventPopup : MBGiftPopup
{
	/// <summary>
	/// Called right after the push: guides and tooltips stay hidden until Start has read the
	/// player's boxes and friends.
	/// </summary>
	public void InitGiftBox()
	{
		if (m_objGuide != null)
			m_objGuide.SetActive(false);

		if (m_objGuideNew != null)
			m_objGuideNew.SetActive(false);

		for (int i = 0; i < m_toolTipGroup.Count; i++)
		{
			if (m_toolTipGroup[i] != null)
				m_toolTipGroup[i].SetActive(false);
		}
	}
}
