using UnityEngine;

/// <summary>
/// Text emoticon of the chat: a fixed sentence, or a sentence the player writes (kInputText). A
/// written sentence is edited in m_input and kept in PlayerPrefs under its FM_EMOTICONTEXT slot;
/// while it is empty the input shows instead of the button.
/// </summary>
public class EmoticonText : MonoBehaviour
{
	public UIButton	m_bt;
	public UILabel	m_label;
	public UIInput	m_input;

	private FMChat.EmoticonType	m_eType = FMChat.EmoticonType.kFixedText;
	private int					m_nIdx = 0;
	private bool				m_bChatOn = true;

	public string LabelText
	{
		get { return (m_label != null) ? m_label.text : string.Empty; }
		set
		{
			if (m_label != null)
				m_label.text = value;
		}
	}

	public void SetInfo(FMChat.EmoticonType eType, int nIdx)
	{
		m_eType = eType;
		m_nIdx = nIdx;
	}

	/// <summary>
	/// Shows the button (with the sentence) or hides it.
	/// </summary>
	public void OnBT(bool bOn)
	{
		if (m_bt != null)
		{
			m_bt.gameObject.SetActive(bOn);
			m_bt.isEnabled = bOn && m_bChatOn;
		}

		if (m_label != null)
		{
			m_label.gameObject.SetActive(bOn);
		}
	}

	/// <summary>
	/// Shows the input in place of the button, to write the sentence.
	/// </summary>
	public void OnInput()
	{
		OnBT(false);

		if (m_input != null)
		{
			m_input.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Edit mode: every written sentence opens in its input.
	/// </summary>
	public void ReadyEdit()
	{
		if (m_eType != FMChat.EmoticonType.kInputText || m_input == null)
			return;

		OnInput();
		m_input.value = IsEmpty(LabelText) ? string.Empty : LabelText;
	}

	/// <summary>
	/// Ends the edit: the input's sentence becomes the emoticon and is saved. Returns whether there
	/// is a sentence to send.
	/// </summary>
	public bool CompleteEdit()
	{
		if (m_eType != FMChat.EmoticonType.kInputText || m_input == null)
			return !IsEmpty(LabelText);

		string strText = m_input.value;
		if (IsEmpty(strText))
		{
			return false;
		}

		LabelText = strText;
		PlayerPrefs.SetString(((FM_EMOTICONTEXT)m_nIdx).ToString(), strText);

		return true;
	}

	/// <summary>
	/// A written sentence shows as the button; an empty one leaves the input out to write in.
	/// </summary>
	public void CheckEmpty()
	{
		if (IsEmpty(LabelText))
		{
			OnInput();
		}
		else
		{
			if (m_input != null)
				m_input.gameObject.SetActive(false);
			OnBT(true);
		}
	}

	/// <summary>
	/// Puts the input back to the saved sentence after editing stopped without completing.
	/// </summary>
	public void UpdateInput()
	{
		if (m_eType != FMChat.EmoticonType.kInputText || m_input == null)
			return;

		m_input.value = IsEmpty(LabelText) ? string.Empty : LabelText;
		CheckEmpty();
	}

	/// <summary>
	/// With chat off the sentence can't be sent: the button is greyed.
	/// </summary>
	public void SetChatOnOff(bool bOn)
	{
		m_bChatOn = bOn;

		if (m_bt != null && m_bt.gameObject.activeSelf)
		{
			m_bt.isEnabled = bOn;
		}
	}

	bool IsEmpty(string strText)
	{
		return string.IsNullOrEmpty(strText) || strText == MBText.chat_dummy_text1;
	}
}
