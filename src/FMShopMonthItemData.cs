/*
 * Drives one row of the monthly shop popup by switching its buttons, price or bonus labels,
 * images, and date and time objects. Each Set call stores the owning FMShopMonthPopup. SetBuy and
 * SetDontBuy show the price. SetHistory shows the remaining bonus count, and when the bonus time
 * is today it also shows a countdown that co_UpdateTime keeps current. At local midnight that
 * coroutine requests monthly shop info and refreshes the owner on success. Enabling the row also
 * refreshes the owner, and disabling it stops the countdown.
 */
using UnityEngine;
using System.Collections;

public class FMShopMonthItemData : MonoBehaviour {

    public GameObject m_goBtnEnable;
    public GameObject m_goBtnDisable;

    public GameObject m_goImgEnable;
    public GameObject m_goImgDisable;

    public GameObject m_goDate;
    public UILabel m_lbDate;

    public GameObject m_goTime;
    public UILabel m_lbTime;

    public UILabel m_lbMoneyEnable;
    public UILabel m_lbBonusEnable;

    public UILabel m_lbMoneyDisable;
    public UILabel m_lbBonusDisable;

    FMShopMonthPopup m_Owner = null;

    public void SetBuy(MBShopItem item, FMShopMonthPopup owner)
    {
        m_Owner = owner;

        m_goBtnEnable.SetActive(true);
        m_lbMoneyEnable.gameObject.SetActive(true);
        MBUtil.SetTextMultiLabel(m_lbMoneyEnable, MBUtil.NumberFormat(item.nPrice));
        m_lbBonusEnable.gameObject.SetActive(false);

        m_goBtnDisable.SetActive(false);

        m_goDate.SetActive(false);
        m_goTime.SetActive(false);

        m_goImgEnable.SetActive(true);
        m_goImgDisable.SetActive(false);
    }

    public void SetDontBuy(MBShopItem item, FMShopMonthPopup owner)
    {
        m_Owner = owner;

        m_goBtnDisable.SetActive(true);
        m_lbMoneyDisable.gameObject.SetActive(true);
        MBUtil.SetTextMultiLabel(m_lbMoneyDisable, MBUtil.NumberFormat(item.nPrice));
        m_lbBonusDisable.gameObject.SetActive(false);

        m_goBtnEnable.SetActive(false);

        m_goDate.SetActive(false);
        m_goTime.SetActive(false);

        m_goImgEnable.SetActive(false);
        m_goImgDisable.SetActive(true);
    }

    public void SetHistory(MBShopItem item, FMMonthlyItemHistory history, FMShopMonthPopup owner)
    {
        m_Owner = owner;
        bool bCanBonus = true;
        System.DateTime bonusTime = MBUtil.ToDateTimeFromEpoch(history.lBonusGetTime).ToLocalTime();
        System.DateTime nowDate = MBUtil.ToDateTimeFromNow().ToLocalTime();
        // The bonus is treated as unavailable when no bonus time is stored, or when it falls on
        // a different date than today; only the same day counts as available.
        if (0 >= history.lBonusGetTime
            || bonusTime.Date != nowDate.Date)
        {
            bCanBonus = false;
        }
        else
        {
            bCanBonus = true;
        }

        // When bCanBonus is false, the enabled button is shown with its bonus label. When it is
        // true, the disabled button is shown with its bonus label and the countdown.
        if (!bCanBonus)
        {
            m_goBtnEnable.SetActive(true);
            m_goBtnDisable.SetActive(false);
            m_lbMoneyEnable.gameObject.SetActive(false);
            m_lbBonusEnable.gameObject.SetActive(true);
            m_goTime.SetActive(false);
        }
        else
        {
            m_goBtnEnable.SetActive(false);
            m_goBtnDisable.SetActive(true);
            m_lbMoneyDisable.gameObject.SetActive(false);
            m_lbBonusDisable.gameObject.SetActive(true);
            m_goTime.SetActive(true);

            // Counts hours and minutes toward midnight: at 22:15 this gives hour 1 and min 45, and
            // at 22:00 it gives hour 1 and min 59.
            int min = nowDate.Minute == 0 ? (59) : (60 - nowDate.Minute);
            int hour = (23 - (nowDate.Hour));

            m_lbTime.text = string.Format(MBText.shop_Month_reset_time, hour, min);
            // Stopping by name first keeps only one countdown running when SetHistory is called
            // again.
            StopCoroutine("co_UpdateTime");
            StartCoroutine("co_UpdateTime");
        }
        m_goDate.SetActive(true);
        m_lbDate.text = string.Format(MBText.shop_Month_end_day, history.nBonusRemainCnt);
    }

    public IEnumerator co_UpdateTime()
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            System.DateTime nowDate = MBUtil.ToDateTimeFromNow().ToLocalTime();
            if (nowDate.Hour == 0 && nowDate.Minute == 0)
            {
                // The request runs on the main frame's coroutine, so it goes on after this row is
                // disabled. It is started on each frame while local time reads 00:00.
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(
                    MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP,
                    new NetResponse((result) =>
                    {
                        if (result.isSuccess())
                        {
                            // Refreshes only when an owner has been set.
                            if(m_Owner)
                                m_Owner.Refresh();
                        }
                    }), false));
            }
            else
            {
                int min = nowDate.Minute == 0 ? (59) : (60 - nowDate.Minute);
                int hour = (23 - (nowDate.Hour));
                m_lbTime.text = string.Format(MBText.shop_Month_reset_time, hour, min);
            }
        }
    }

    /// <summary>
    /// Before any Set call the owner is null, so nothing happens.
    /// </summary>
    void OnEnable()
    {
        if (m_Owner)
            m_Owner.Refresh();
    }

    void OnDisable()
    {
        StopCoroutine("co_UpdateTime");
    }
}
