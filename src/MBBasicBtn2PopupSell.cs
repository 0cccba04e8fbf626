/*
 * Two-button popup whose sell title, price and warning labels are set directly by SetData rather
 * than read from the request message; all three labels must be assigned.
 */
using UnityEngine;

public class MBBasicBtn2PopupSell : MBBasicBtn2Popup
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtn2_sell"}";

    [Header("[MBBasicBtn2PopupSell]")]

    public UILabel m_lbSellTitle;
    public UILabel m_lbSellPrice;
    public UILabel m_lbSellWarning;

    public void SetData(string sellTitle, string sellPrice, string sellWarning)
    {
        m_lbSellTitle.text = sellTitle;
        m_lbSellPrice.text = sellPrice;
        m_lbSellWarning.text = sellWarning;
    }
}
