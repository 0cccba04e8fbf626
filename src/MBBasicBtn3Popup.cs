/*
 * Adds a third button that records 2 as ClickedBtn. Its m_onBtn2 runs after both base removals,
 * and the back key now maps to this button instead of button 1.
 */
using UnityEngine;

public class MBBasicBtn3Popup : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn3"}";
    /// <summary>
    /// Btn2Text takes slot 8, which MBBasicBtn2Popup reads as Desc2 when m_lDesc2 is set.
    /// </summary>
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
        Btn2Text
    };

    public UILabel m_lBtn2;

    public System.Action m_onBtn2;

    protected override void Start()
    {
        base.Start();
        m_lBtn2.text = m_msgRequest.GetData((int)Key.Btn2Text, string.Empty);
    }

    public override void OnClickedBackKey()
    {
        OnBtn2();
    }

    public void OnBtn2()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 2);
        CloseStart();
    }

    protected override void RemovePopup()
    {
        base.RemovePopup();
        if (m_msgResponse.GetData((int)Key.ClickedBtn, -1) == 2)
        {
            if (m_onBtn2 != null)
            {
                m_onBtn2();
            }
        }
    }
}
