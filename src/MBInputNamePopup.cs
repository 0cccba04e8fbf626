/*
 * Name entry popup that stores the typed name in its response message, hides the X button unless
 * SetXBtn supplies an action, and resets tutorial progress when it is removed normally.
 */
using UnityEngine;

public class MBInputNamePopup : MBBasicBtn1Popup
{
    public enum Key : int
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr,
        InputText,
    }

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_InputName");
    public UIInput m_inputText;
    public UIButton m_xBtn;
    System.Action m_xActionBtn;

    /// <summary>
    /// The back key is ignored, so the player cannot leave this popup that way.
    /// </summary>
    public override void OnClickedBackKey()
    {
        return;
    }

    void Awake()
    {
        m_xBtn.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();

        string str = m_msgRequest.GetData((int)Key.InputText, string.Empty);
        if(str != null && str.Length > 0)
        {
            m_inputText.defaultText = str;
        }
    }

    /// <summary>
    /// Does nothing until SetXBtn has set an action; it calls the base RemovePopup directly, so the
    /// tutorial reset in this class's override is skipped on this path.
    /// </summary>
    public void OnclickXBtn()
    {
        if(null != m_xActionBtn)
        {
            base.RemovePopup();
            m_xActionBtn();
        }
    }

    /// <summary>
    /// Shows the X button and registers OnclickXBtn on its click list by method name.
    /// </summary>
    public void SetXBtn(System.Action xAction)
    {
        m_xBtn.gameObject.SetActive(true);
        m_xActionBtn = xAction;
        EventDelegate xBtnEvent = new EventDelegate(this, "OnclickXBtn");
        EventDelegate.Add(m_xBtn.onClick, xBtnEvent);
    }

    protected override void Update()
    {
        m_objRoot.transform.localPosition = new Vector3(0, m_inputText.isSelected ? 180 : 0, 0);
    }

    public void OnTextSubmit()
    {
        m_msgResponse.SetData((int)Key.InputText, m_inputText.value);
    }

    public void OnTextChange()
    {
        m_msgResponse.SetData((int)Key.InputText, m_inputText.value);
    }

    /// <summary>
    /// Removing the popup through this override clears the tutorial-end preference and resets
    /// tooltip, event and menu tutorial progress.
    /// </summary>
    protected override void RemovePopup()
    {
        PlayerPrefs.DeleteKey("InGameTutorialEnd");
        MBGlobal.Instance().SetToolTipReset();
        MBGlobal.Instance().SetEventTutorialReset();
        FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.None, false);
        base.RemovePopup();
    }
       
}
