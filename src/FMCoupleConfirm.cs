/*
 * Confirmation popup for a sex and birth year. SetData fills the two labels. Confirm runs
 * m_confirmAction if set and then closes, while cancel calls CloseStart directly.
 */
using UnityEngine;
public class FMCoupleConfirm : MBPopupLayer
{
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_CoupleConfirm";

    public UILabel m_labelSex;
    public UILabel m_labelAge;

    public System.Action m_confirmAction;
    public System.Action m_cancelAction;

    public void SetData(FMCoupleRegist.FM_SexType _eSexType, int bornedYear)
    {
        // Any value other than Female shows the male label.
        if(_eSexType == FMCoupleRegist.FM_SexType.Female)
            m_labelSex.text = MBText.popup_join_couple_gender_woman;
        else
            m_labelSex.text = MBText.popup_join_couple_gender_man;

        m_labelAge.text = bornedYear.ToString();
    }

    public void OnClickedConfirm()
    {
        if(m_confirmAction != null)
            m_confirmAction();

        CloseStart();
    }

    public void OnClickedCancel()
    {
        CloseStart();
    }
}
