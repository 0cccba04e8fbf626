using UnityEngine;

/// <summary>
/// Badge event popup: shows a copy of the badge icon that was touched.
/// </summary>
public class FMBadgePopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Event_Badge");

	public GameObject m_objIconRoot;

	private GameObject m_objIcon = null;

	/// <summary>
	/// A copy of objIcon replaces the one shown before; the original stays where it is.
	/// </summary>
	public void SetIcon(GameObject objIcon)
	{
		if (m_objIcon != null)
		{
			Destroy(m_objIcon);
			m_objIcon = null;
		}

		if (objIcon == null || m_objIconRoot == null)
			return;

		m_objIcon = (GameObject)Instantiate(objIcon);
		m_objIcon.transform.parent = m_objIconRoot.transform;
		m_objIcon.transform.localPosition = Vector3.zero;
		m_objIcon.transform.localScale = Vector3.one;
		MBUtil.SetLayerIncludeChild(m_objIcon, m_objIconRoot.layer);
		m_objIcon.SetActive(true);
	}
}
