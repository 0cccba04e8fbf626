using UnityEngine;

/// <summary>
/// The invite button records 2 and the refresh button records 3. On removal only the callback of
/// the pressed button runs.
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
        m_msgResponse.SetData((int)Key.ClickedBtn, 2);
        CloseStart();
    }

    public void OnBtnRefresh()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 3);
        CloseStart();
    }

    protected override void RemovePopup()
    {
        // Runs the base removal first, then the invite or refresh callback of the pressed button.
        base.RemovePopup();
        int clicked = m_msgResponse.GetData((int)Key.ClickedBtn, -1);
        if (clicked == 2)
        {
            if (m_onBtnInvite != null)
            {
                m_onBtnInvite();
            }
        }
        else if (clicked == 3)
        {
            if (m_onBtnRefresh != null)
            {
                m_onBtnRefresh();
            }
        }
    }
}
