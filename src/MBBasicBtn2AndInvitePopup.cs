using UnityEngine;

/// <summary>
/// Both extra buttons record 1, the same value as button 1. On removal both callbacks run if they
/// are set.
/// </summary>
public class MBBasicBtn2AndInvitePopup : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2AndInvite"}";
    public enum Key
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr,
        Btn1Text,
        Desc1,
        BtnInviteText
    };

    public UILabel m_lBtnInvite;

    public System.Action m_onBtnInvite;
    public System.Action m_onBtnRefresh;

    protected override void Start()
    {
        base.Start();
        m_lBtnInvite.text = m_msgRequest.GetData((int)Key.BtnInviteText, string.Empty);
    }

    public void OnBtnInvite()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 1);
        CloseStart();
    }

    public void OnBtnRefresh()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 1);
        CloseStart();
    }

    protected override void RemovePopup()
    {
        // Runs the base removal first, so m_onBtn1 also fires before the invite and refresh
        // callbacks.
        base.RemovePopup();
        if (m_msgResponse.GetData((int)Key.ClickedBtn, -1) == 1)
        {
            if (m_onBtnInvite != null)
            {
                m_onBtnInvite();
            }

            if (m_onBtnRefresh != null)
            {
                m_onBtnRefresh();
            }
        }
    }
}
