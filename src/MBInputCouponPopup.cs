/*
 * Coupon entry popup with two buttons: it shows a placeholder taken from the request, forces typed
 * text to upper case, and ignores the back key.
 */
using UnityEngine;

public class MBInputCouponPopup : MBBasicBtn2Popup
{
    public enum Key : int
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr,
        Btn1Text,
        Desc1,
        InputText,
    }

    public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_coupon");
    public UIInput m_inputText;

    protected override void Start()
    {
        base.Start();

        // The request's InputText entry, when it is not empty, becomes the placeholder text.
        string str = m_msgRequest.GetData((int)Key.InputText, string.Empty);
        if (str != null && str.Length > 0)
        {
            m_inputText.defaultText = str;
        }
    }

    public override void OnClickedBackKey()
    {
        return;
    }

    public void OnTextSubmit()
    {
        m_inputText.value = m_inputText.value.ToUpper();
    }

    public void OnTextChange()
    {
        // Upper-casing on every change means the value stays upper case while the player types.
        m_inputText.value = m_inputText.value.ToUpper();
    }
    
    protected override void RemovePopup()
    {
        base.RemovePopup();
    }
}
