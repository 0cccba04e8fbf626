/*
 * Shows download progress. Callers set the description text and progress, which drive the slider
 * and a percentage label, and onRemoved fires after the base removal.
 */
using System;
using UnityEngine;

public class MBDownloadCDNPopup : MBBasicBtn0Popup
{
	public enum Key
	{
		Title,
		Desc,
		DownloadSuccess
	}

	public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_DownloadCDN"}";

	public UISlider m_sliderProgress;

	public GameObject m_objProgressText;

	public Action onRemoved;

	protected override void Start()
	{
		enableRootTweenScale = false;
		base.Start();
		m_sliderProgress.value = 0f;
	}

	public void SetDescrition(int num, int total, bool isDownLoad)
	{
		// num is shown plus one: num 0 with total 3 formats with (3, 1). A total of 0 or less
		// shows the update-check text, and isDownLoad false shows the game data loading text.
		if (total > 0)
		{
			if (isDownLoad)
			{
				m_lDesc.text = string.Format(MBText.popup_downloading, total, num + 1);
			}
			else
			{
				m_lDesc.text = MBText.popup_loading_gamedata;
			}
		}
		else
		{
			m_lDesc.text = MBText.popup_loading_updatecheck;
		}
	}

	public void SetDescrition(string str)
	{
		m_lDesc.text = str;
	}

	public void SetProgress(float progress)
	{
		// The cast truncates, so 0.456 shows 45%; the raw 0 to 1 value goes straight to the
		// slider.
		int num = (int)(progress * 100f);
		MBNGUIUtil.SetLabelText(m_objProgressText, $"{num}%");
		m_sliderProgress.value = progress;
	}

	protected override void RemovePopup()
	{
		base.RemovePopup();
		// The callback runs only after the base removal has finished.
		if (onRemoved != null)
		{
			onRemoved();
		}
	}
}
