/*
 * Two-button popup with a buff counter whose description label reads request slot 9; the base
 * Start also reads slots 8 and 9 into m_lDesc2 and m_lDesc3 when those labels are set.
 */
using UnityEngine;

public class MBBasicBtn2AndBuffPopup : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2AndBuff"}";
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
        BuffList,
        BuffDesc
    };
	public MBBuffCounter m_buffCounter;
    public UILabel m_descriptionBuff;
    protected override void Start()
    {
        base.Start();
        m_descriptionBuff.text = m_msgRequest.GetData((int)Key.BuffDesc, string.Empty);
    }
}
