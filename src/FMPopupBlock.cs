/*
 * Runs the in-game popup for reporting or blocking another player. SetInfo comes first: it stores
 * the local user as reporter and the given player as target, empties the input and selects the
 * Abuse reason. The reason buttons and the text input then change the selection and the free text.
 * Reporting sends chat history, reason and text through MBNetworkHTTP, then blocks the target and
 * closes the popup; blocking alone skips the request.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMPopupBlock : MBInGamePopupUi
{
    /// <summary>
    /// Values 0 to 3 are the indexes SetBtnBg lights in both lists; Null lights none.
    /// </summary>
    public enum FM_ReportBtnType
    {
        Null = -1,
        Abuse = 0,
        Hack = 1,
        Helper = 2,
        Etc = 3,
    }

    private FM_ReportBtnType m_eBtntype     = FM_ReportBtnType.Null;
    private MBChessMan m_reportPlayer       = null;
    private MBChessMan m_criminalPlayer     = null;

    public List<GameObject> m_listBtnBgOn;
    public List<UILabel> m_listLabelInfo;
    public GameObject m_objTextInputOn;     //타자기 그림자 끄기(비활성화)
    public GameObject m_objTextInputOff;    //타자기 그림자 켜기(활성화)

    private string strEtc; //기타 사유
    public UILabel m_labelInputText;
    public UIInput m_inputText;

    /// <summary>
    /// Clears every highlight and turns every label white, then lights only the entry for eType.
    /// Both lists need at least four entries, in Abuse, Hack, Helper, Etc order. The text input
    /// object is switched on for every type.
    /// </summary>
    void SetBtnBg(FM_ReportBtnType eType)
    {
        m_eBtntype = eType;

        if (null != m_listBtnBgOn)
        {
            for (int i = 0; i < m_listBtnBgOn.Count; ++i)
            {
                if (null != m_listBtnBgOn[i])
                    m_listBtnBgOn[i].SetActive(false);
            }
        }


        if (null != m_listLabelInfo)
        {
            for (int i = 0; i < m_listLabelInfo.Count; ++i)
            {
                if(null != m_listLabelInfo[i])
                    m_listLabelInfo[i].color = new Color(1f, 1f, 1f);
            }
        }

        switch (m_eBtntype)
        {
            case FM_ReportBtnType.Abuse:
                m_listBtnBgOn[0].SetActive(true);
                m_listLabelInfo[0].color = new Color(1f, 0.8862745f, 0.1254902f);
                break;
            case FM_ReportBtnType.Hack:
                m_listBtnBgOn[1].SetActive(true);
                m_listLabelInfo[1].color = new Color(1f, 0.8862745f, 0.1254902f);
                break;
            case FM_ReportBtnType.Helper:
                m_listBtnBgOn[2].SetActive(true);
                m_listLabelInfo[2].color = new Color(1f, 0.8862745f, 0.1254902f);
                break;
            case FM_ReportBtnType.Etc:
                m_listBtnBgOn[3].SetActive(true);
                m_listLabelInfo[3].color = new Color(1f, 0.8862745f, 0.1254902f);
                break;
        }

        m_objTextInputOn.SetActive(true);

    }
    #region util
    public void OnclickedReportType(GameObject obj)
    {
        // Buttons are matched by object name Btn1 to Btn4, and any other name falls back to Abuse.
        switch (obj.name)
        {
            case "Btn1":
                SetBtnBg(FM_ReportBtnType.Abuse);
                break;
            case "Btn2":
                SetBtnBg(FM_ReportBtnType.Hack);
                break;
            case "Btn3":
                SetBtnBg(FM_ReportBtnType.Helper);
                break;
            case "Btn4":
                SetBtnBg(FM_ReportBtnType.Etc);
                break;
            default:
                SetBtnBg(FM_ReportBtnType.Abuse);
                break;
        }

    }

    public void OnTextSubmit()
    {
        Debug.Log1("OnTextSubmit :" + m_inputText.value);
        // Newlines become spaces here and on every change, so both the value and the mirrored
        // label stay on one line.
        m_inputText.value = m_inputText.value.Replace("\n", " ");
    }
    public void OnTextChange()
    {
        Debug.Log1("OnText Change :" + m_inputText.value);
        m_inputText.value   = m_inputText.value.Replace("\n", " ");
        m_labelInputText.text = m_inputText.value;
    }

    #endregion

    #region init
    /// <summary>
    /// Must run before OnclickedReport or OnclickedBlockPlayer, which read m_reportPlayer and
    /// m_criminalPlayer. Without it, a report goes out with empty names and blocking only closes
    /// the popup.
    /// </summary>
    public void SetInfo(MBChessMan _criminalPlayer)
    {
        SetBtnBg(FM_ReportBtnType.Abuse);

        m_reportPlayer = MBChessManManager.Instance().GetLocalUser();
        m_criminalPlayer = _criminalPlayer;

        m_inputText.value = string.Empty;
        m_labelInputText.text = MBText.ingame_report_input_text;

        Debug.Log1("m_criminalPlayer.str_Name : " + m_criminalPlayer.str_Name);

    }

    #endregion

    #region Request

    public void OnclickedReport()
    {
        // Each field stays an empty string when its player is unset; the target is sent by uid and
        // by name.
        string strReporter = string.Empty;
        string strCriminal = string.Empty;
        string strCriminalName = string.Empty;
        if (null != m_reportPlayer)
            strReporter = m_reportPlayer.str_Name;
        if (null != m_criminalPlayer)
        {
            strCriminal = m_criminalPlayer.str_uid;
            strCriminalName = m_criminalPlayer.str_Name;
        }


        // History is read and then cleared, so the next report only carries chat typed after this
        // one.
        string strHistory = FMChatHistory.Instance().GetChatHistory();

        FMChatHistory.Instance().Clear();
        string strInputText = m_inputText.value;
        strInputText = strInputText.Replace("\n", " ");

        // The request coroutine runs on m_MainFrame rather than this popup, so its life is tied to
        // that object and not to the popup closed just after.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncChatReport(strReporter, strCriminal, strCriminalName, strHistory, m_eBtntype, strInputText, null));
        // Passing true records the ban as coming from a report; this call also closes the popup.
        OnclickedBlockPlayer(true);

        string strComplete = string.Format(MBText.ingame_report_complete, strCriminalName);
        MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, strComplete, true, 2.5f);
    }


    /// <summary>
    /// Marks the target's user info as blocked and adds its uid to FMChatBanData with the report
    /// flag; a plain button call uses false. The popup closes even when no target is set.
    /// </summary>
    public void OnclickedBlockPlayer(bool bReport = false)
    {
        if (null != m_criminalPlayer)
        {
            string strTargetUid = m_criminalPlayer.str_uid;
            m_criminalPlayer.obj_UserInfo.SetBlockPlayer(true);
            Singleton<FMChatBanData>.Instance.AddBanList(strTargetUid, bReport);
        }
        OnclickedClose();
        
    }


    public void OnclickedClose()
    {
        Debug.Log1("OnclickedClose : ");

        RemovePopup();
    }

    #endregion


}
