/*
 * Report-and-block popup: SetInfo primes it with the opponent and the reporter's name, the player
 * picks a report category by button and may type a description. Sending a report gathers the
 * reporter and suspect names, the buffered chat history, the chosen category (m_eBtntype) and the
 * description, and fires an HTTP request. It then blocks the suspect and closes the popup.
 * Blocking alone skips the request but still flags the suspect in the wait room, adds them to the
 * ban list and closes.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FMPopupBlockWR : MBPopupLayer
{  
	MBChessMan m_reportPlayer = null;   // 신고자 : 나   
	/// <summary>
	/// Fallback reporter name, used when the local user is missing or has an empty name.
	/// </summary>
	string m_strReportName;             // 신고자 : 나 (m_reportPlayer가 없는경우)  
	MBChessMan m_criminalPlayer = null; // 피신고자 : 상대   
	
	/// <summary>
	/// Stays Null until SetBtnBg runs; SetInfo starts it at Abuse.
	/// </summary>
	FMPopupBlock.FM_ReportBtnType m_eBtntype = FMPopupBlock.FM_ReportBtnType.Null;
	/// <summary>
	/// Indexed by category: 0 Abuse, 1 Hack, 2 Helper, 3 Etc; m_listLabelInfo uses the same order.
	/// </summary>
	public List<GameObject> m_listBtnBgOn;
	public List<UILabel> m_listLabelInfo;
	public GameObject m_objTextInputOn;
	public GameObject m_objTextInputOff;
    string strEtc;
    public UILabel m_labelInputText;
	public UIInput m_inputText;

	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_Block_wr");

	/// <summary>
	/// Turns every background off and every label white first, then lights only the chosen
	/// category; a Null type leaves nothing lit. The text input is shown for every type.
	/// </summary>
	private void SetBtnBg(FMPopupBlock.FM_ReportBtnType eType)
	{
		m_eBtntype = eType;
		if ( null != m_listBtnBgOn)
		{
			for(int i=0;i<m_listBtnBgOn.Count;i++)
			{
				if ( null != m_listBtnBgOn[i])
				{
					m_listBtnBgOn[i].SetActive(false);
				}
			}
		}

		if (null != m_listLabelInfo)
		{
			for(int i=0;i<m_listLabelInfo.Count;i++)
			{
				if ( null != m_listLabelInfo[i])
				{
					m_listLabelInfo[i].color = new Color(1.0f,1.0f,1.0f);
				}
			}
		}

		switch(m_eBtntype)
		{
			case FMPopupBlock.FM_ReportBtnType.Abuse:
			{
				m_listBtnBgOn[0].SetActive(true);
				// Highlight color marks the selected label while the others stay white.
				m_listLabelInfo[0].color = new Color(1.0f,0xe2/255.0f,0x20/255.0f);
			}
				break;
			case FMPopupBlock.FM_ReportBtnType.Hack:
			{
				m_listBtnBgOn[1].SetActive(true);
				m_listLabelInfo[1].color = new Color(1.0f,0xe2/255.0f,0x20/255.0f);
			}
				break;
			case FMPopupBlock.FM_ReportBtnType.Helper:
			{
				m_listBtnBgOn[2].SetActive(true);
				m_listLabelInfo[2].color = new Color(1.0f,0xe2/255.0f,0x20/255.0f);
			}
				break;
			case FMPopupBlock.FM_ReportBtnType.Etc:
			{
				m_listBtnBgOn[3].SetActive(true);
				m_listLabelInfo[3].color = new Color(1.0f,0xe2/255.0f,0x20/255.0f);			
			}
				break;
		}

		m_objTextInputOn.SetActive(true);
	}

	public void OnclickedReportType(GameObject obj)
	{
		// Button GameObject names map to categories; an unrecognized name falls back to Abuse.
		switch(obj.name)
		{
			case "Btn1":
			{
				SetBtnBg(FMPopupBlock.FM_ReportBtnType.Abuse);
			}
				break;
			case "Btn2":
			{
				SetBtnBg(FMPopupBlock.FM_ReportBtnType.Hack);
			}
				break;
			case "Btn3":
			{
				SetBtnBg(FMPopupBlock.FM_ReportBtnType.Helper);
			}
				break;
			case "Btn4":
			{
				SetBtnBg(FMPopupBlock.FM_ReportBtnType.Etc);
			}
				break;
			default:
				SetBtnBg(FMPopupBlock.FM_ReportBtnType.Abuse);
				break;
		}
	}
	public void OnTextSubmit()
	{
		Debug.Log1("OnTextSubmit :" + m_inputText.value);
		// Newlines become spaces so the description stays on one line; OnclickedReport repeats
		// this before sending.
		m_inputText.value = m_inputText.value.Replace("\n", " ");
	}

	public void OnTextChange()
    {
		Debug.Log1("OnText Change :" + m_inputText.value);
		m_inputText.value = m_inputText.value.Replace("\n", " ");
		// Copies typed text into the visible label, replacing the prompt SetInfo put there.
		m_labelInputText.text = m_inputText.value;
	}

    

	public void SetInfo(MBChessMan _criminalPlayer, string reportName = "")
	{
		SetBtnBg(FMPopupBlock.FM_ReportBtnType.Abuse);

		// The reporter is always taken from the local user; reportName only serves as a fallback.
		m_reportPlayer = MBChessManManager.Instance().GetLocalUser();
		m_strReportName = reportName;
		m_criminalPlayer = _criminalPlayer;

		m_inputText.value = string.Empty;
		m_labelInputText.text = MBText.ingame_report_input_text;
		
		Debug.Log1("m_criminalPlayer.str_Name : " + (m_criminalPlayer != null ? m_criminalPlayer.str_Name : ""));
	}

	public void OnclickedReport()
	{
		// 신고하기 ////////////////////////////////////////////////////////////////////////////
		string sndNickname = "";
		string suspectUID = "";
		string suspectNickName = "";

		// Example: local user null or named "" gives sndNickname = m_strReportName.
		if(m_reportPlayer != null && !string.IsNullOrEmpty(m_reportPlayer.str_Name))
		{
			sndNickname = m_reportPlayer.str_Name;
		}
		else
		{
			sndNickname = m_strReportName;
		}

		Debug.Log("### NickName: " + sndNickname);

		// With no suspect set, uid and name are sent as empty strings.
		if (m_criminalPlayer != null)
		{
			suspectUID = m_criminalPlayer.str_uid;
			suspectNickName = m_criminalPlayer.str_Name;
		}

		string chat = FMChatHistory.Instance().GetChatHistory();
		// The buffer is cleared after reading, so a later report does not resend the same chat.
		FMChatHistory.Instance().Clear();
		string descValue = m_inputText.value; 
		descValue = descValue.Replace("\n", " ");

		// Runs on the main frame rather than this popup, which OnclickedBlockPlayer removes right
		// after.
		MBGlobal.Instance().m_MainFrame.StartCoroutine( MBNetworkHTTP.Instance().RequestFuncChatReport(
			sndNickname, 
			suspectUID,
			suspectNickName, 
			chat, m_eBtntype, 
			descValue
			));

		OnclickedBlockPlayer(true);	//  신고 시 차단을 자동으로 한다.
		string strContent = string.Format(MBText.ingame_report_complete, suspectNickName);
		MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame("", strContent, true);
	}

	/// <summary>
	/// bReport is passed on to the ban list to mark entries added by a report.
	/// </summary>
	public void OnclickedBlockPlayer(bool bReport=false)
	{
		if ( null != m_criminalPlayer)
		{
			string suspectUID = m_criminalPlayer.str_uid;

			// Only the wait room has per-character UI to flag; in other scenes only the ban list
			// changes.
			if ( MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
			{
				Scene012WaitRoom scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;

				if ( null != scene )
				{
					MBWaitCharacterUi waitCharacterUi = scene.GetWaitCharacterUI(suspectUID);

					if ( null != waitCharacterUi )
						waitCharacterUi.SetBlockPlayer(true);
				}
			}

			FMChatBanData.Instance.AddBanList(suspectUID,bReport);
		}	

		// Closes even when no suspect was set.
		OnclickedClose();
	}
	

	public void OnclickedClose()
	{
		Debug.Log1("OnclickedClose : ");
		RemovePopup();
	}
}
