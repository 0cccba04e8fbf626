using UnityEngine;

/// <summary>
/// Popup to write a message to a friend, opened from the user info popup. The receiver is set by
/// SetData; sending needs the player's chat to be on.
/// </summary>
public class MessageSendPopup : MBPopupLayer
{
	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_MessageSend"}";

	public UIPanel		m_panel;
	public UILabel		m_labelName;
	public UIInput		m_input;
	public GameObject	m_objTitleSend;
	public GameObject	m_objTitleReply;

	private string m_strReceiverUID = string.Empty;

	/// <summary>
	/// Messages can be written while the player's chat is on.
	/// </summary>
	public static bool IsEnable()
	{
		return MBUserInfo.Instance.IsMyChattingOnOff;
	}

	/// <summary>
	/// bReply shows the reply title instead of the new message title.
	/// </summary>
	public void SetTitleAndBt(bool bReply)
	{
		if (m_objTitleSend != null)
			m_objTitleSend.SetActive(!bReply);

		if (m_objTitleReply != null)
			m_objTitleReply.SetActive(bReply);
	}

	public void SetData(string strName, string strUID)
	{
		m_strReceiverUID = strUID;

		if (m_labelName != null)
			m_labelName.text = strName;

		if (m_input != null)
			m_input.value = string.Empty;
	}
}
