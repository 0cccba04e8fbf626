/*
 * Adds one button to the basic popup: a press records 0 as ClickedBtn in the response and starts
 * closing. The stored m_onBtn0 runs only later, when the popup is removed, while m_closeCB runs
 * right away. Extra labels and a sprite are filled from the request in Start.
 */
using UnityEngine;

public class MBBasicBtn1Popup : MBBasicBtn0Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn1"}";
    public static string StateName_01 = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn1_1"}";
    public static string StateName_02 = $"{MBResConst.UI_POPUP_PATH}{"Popup_Credit"}";
    public static string StateName_03 = $"{MBResConst.LOCAL_ASSET_BUNDLE_PATH}{"Prefab/UIPopup/Popup_Refill_Fail"}"; // 해독제(광고) 실패 팝업
    public static string StateName_04 = $"{MBResConst.LOCAL_ASSET_BUNDLE_PATH}{"Prefab/UIPopup/Popup_Refill_Success"}"; // 해독제(광고) 성공 팝업

    /// <summary>
    /// Slots 0 and 1 match MBBasicBtn0Popup.Key; derived classes append after Spr.
    /// </summary>
    public enum Key
    {
        Title,
        Desc,
        ClickedBtn,
        Btn0Text,
        Desc0,
        Spr
    };

    public enum buttonType
    {
        NULL,
        INIT,
    }

    public buttonType m_btnType = buttonType.NULL;
    public UILabel m_lBtn0;
    public UILabel m_lDesc0;
    public System.Action m_onBtn0;
    public UISprite m_Spr;
    public System.Action m_closeCB = null;

    protected override void Start()
    {
        base.Start();
        if (m_lDesc0 != null)
        {
            m_lDesc0.text = m_msgRequest.GetData((int)Key.Desc0, string.Empty);
        }

        if (m_Spr != null)
        {
            m_Spr.spriteName = m_msgRequest.GetData((int)Key.Spr, string.Empty);
        }

        if (m_lBtn0 != null)
        {
            m_lBtn0.text = m_msgRequest.GetData((int)Key.Btn0Text, string.Empty);
        }

        if (null != m_lDesc)
        {
            // Lets the description grow in height to fit its text.
            m_lDesc.overflowMethod = UILabel.Overflow.ResizeHeight;
        }
    }

    /// <summary>
    /// The back key counts as pressing button 0.
    /// </summary>
    public override void OnClickedBackKey()
    {
        OnBtn0();
    }

    public void OnBtn0()
    {
        m_msgResponse.SetData((int)Key.ClickedBtn, 0);
        CloseStart();

        if (m_closeCB != null)
            m_closeCB();
    }

    protected override void RemovePopup()
    {
        // -1 is the default when no button was recorded, so any other way of closing skips
        // m_onBtn0; the callback runs before the base removal.
        if (m_msgResponse.GetData((int)Key.ClickedBtn, -1) == 0)
        {
            if (m_onBtn0 != null)
            {
                m_onBtn0();
            }
        }

        base.RemovePopup();
    }


    /// <summary>
    /// Binds a callback straight to the UIButton that owns the button-0 label, outside the
    /// ClickedBtn and m_onBtn0 path.
    /// </summary>
    public void SetEventButton0(EventDelegate.Callback onCallback)
    {
        var BtnObject = m_lBtn0.gameObject.transform.parent.parent;  // 마우스 클릭 감지하는 오브젝트
        UIButton BtnClick = BtnObject.GetComponent<UIButton>();
        EventDelegate.Set(BtnClick.onClick, onCallback);
    }
}
