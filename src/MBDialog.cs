using System;

/// <summary>
/// Handle on an open basic popup with buttons: m_onBtn0 is the action of its first (OK) button.
/// Any MBBasicBtn1Popup or popup derived from it converts to this handle.
/// </summary>
public class MBDialog
{
	private MBBasicBtn1Popup m_popup;

	public MBDialog(MBBasicBtn1Popup popup)
	{
		m_popup = popup;
	}

	public Action m_onBtn0
	{
		get { return m_popup.m_onBtn0; }
		set { m_popup.m_onBtn0 = value; }
	}

	public static implicit operator MBDialog(MBBasicBtn1Popup popup)
	{
		return (popup != null) ? new MBDialog(popup) : null;
	}
}
