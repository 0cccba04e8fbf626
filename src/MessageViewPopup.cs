using System;
using UnityEngine;

/// <summary>
/// Shows one message of the mail box: sender, text and sending time. The delete callback of the
/// mail list removes it.
/// </summary>
public class MessageViewPopup : MBPopupLayer
{
	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_MessageView"}";

	public UILabel m_labelName;
	public UILabel m_labelMessage;
	public UILabel m_labelTime;

	private MessageInfo m_messageInfo = null;
	private Action<MessageInfo> m_onDelete = null;

	public void SetData(MessageInfo messageInfo, Action<MessageInfo> onDelete)
	{
		m_messageInfo = messageInfo;
		m_onDelete = onDelete;

		if (messageInfo == null)
			return;

		if (m_labelName != null)
			m_labelName.text = messageInfo.m_senderName;

		if (m_labelMessage != null)
			m_labelMessage.text = messageInfo.m_message;

		if (m_labelTime != null)
			m_labelTime.text = messageInfo.m_sendTime.ToString("yyyy.MM.dd HH:mm");
	}
}
