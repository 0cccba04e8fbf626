/*
 * Lets the player pick an amount, in steps of 10 in the jo unit the fields use, from a slider
 * bounded by their combined game and safe money, and stores it for the current FMMatchingInfo
 * match type. GetTotalMoney turns the money total into that unit. Init reads the stored amount and
 * places the slider. OnvalueChange maps each slider move back to an amount and writes it to the
 * friendly or rank play info. OnDragFinidhed re-places the slider from the stored amount.
 * OnclickedSave, also reached through OnDisable, commits the value and refreshes the wait room
 * when that scene is current.
 */
using UnityEngine;

public class FMGuestInfiSetting : MonoBehaviour
{
    public UISlider m_slider;
    public BoxCollider m_boxCollider;
    public UILabel m_labelMoneyAmount;
    public UILabel m_labelTotalMoney;

    /// <summary>
    /// Starts at 10, the lowest amount the methods below write.
    /// </summary>
    public int m_nCurMoneyJo = 10;

    public void OnclickedSave()
    {
        // Normal matches write the friendly field directly; every other match type goes through
        // SaveInfiMoney on the rank info.
        if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
        {
            FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = m_nCurMoneyJo;
        }
        else
        {
            FMGamePlayInfoRank.Instance().SaveInfiMoney(m_nCurMoneyJo);
        }

        gameObject.SetActive(false);

        // The wait room UI is refreshed only while that scene is current.
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();

            scene040WaitRoom.SettingUi(false);
        }
    }

    /// <summary>
    /// Because saving runs on disable, hiding the panel by any route, including OnclickedCancel,
    /// stores m_nCurMoneyJo.
    /// </summary>
    private void OnDisable()
    {
        OnclickedSave();
    }

    public void OnclickedCancel()
    {
        gameObject.SetActive(false);
    }

    public int GetTotalMoney()
    {
        // The sum is divided by 1000000000000 and truncated to int, then rounded down to a
        // multiple of 10. For example, 57000000000000 gives 57, then 57 % 10 = 7, so the result is
        // 50.
        double dTotalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;

        int nMoneyJo = (int)((dTotalMoney / (double)1000000000000));

        int nLastNum = nMoneyJo % 10;

        nMoneyJo -= nLastNum;

        return nMoneyJo;
    }

    /// <summary>
    /// Rebuilds the slider position as stored amount divided by total. Amounts of 10 or less are
    /// pinned to 0.01, the same floor OnvalueChange enforces.
    /// </summary>
    public void OnDragFinidhed()
    {
        int nCurMoney = 0;

        if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
        {
            nCurMoney = FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo;
        }
        else
        {
            nCurMoney = FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo;
        }

        int nMoneyJo = GetTotalMoney();

        if (m_slider != null)
        {
            float fSlideValue = (float)nCurMoney / (float)nMoneyJo;

            if(nCurMoney <= 10)
            {
                fSlideValue = 0.01f;
            }

            m_slider.value = fSlideValue;
        }
    }

    public void OnvalueChange()
    {
        int nMoneyJo = GetTotalMoney();

        // The drag-finished callback is wired here on each value change, not in Init.
        m_slider.onDragFinished = OnDragFinidhed;

        float fSlideValue = 0f;

        if (m_slider != null)
        {
            fSlideValue = m_slider.value;
        }

        // This branch writes the 10 jo minimum for the current match type.
        if(nMoneyJo == 10)
        {
            m_nCurMoneyJo = 10;

            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = m_nCurMoneyJo;
            }
            else
            {
                FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo = m_nCurMoneyJo;
            }

            m_slider.value = 1f;

            return;
        }

        // Slider values at or below 0.01 are clamped to 0.01 and mean the 10 minimum.
        if(fSlideValue <= 0.01f)
        {
            m_slider.value = 0.01f;
            fSlideValue = 0.01f;
            m_nCurMoneyJo = 10;

            if (m_labelMoneyAmount != null)
            {
                m_labelMoneyAmount.text = "10조";
            }

            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = 10;
            }
            else
            {
                FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo = 10;
            }

            return;
        }

        // A total below 20 allows only the minimum. The slider is set full and m_boxCollider is
        // disabled; it is re-enabled once the total allows more.
        if(nMoneyJo < 20)
        {
            m_nCurMoneyJo = 10;

            if (m_labelMoneyAmount != null)
            {
                m_labelMoneyAmount.text = "10조";
            }

            if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
            {
                FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = 10;
            }
            else
            {
                FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo = 10;
            }

            m_slider.value = 1f;

            if (m_boxCollider != null)
            {
                m_boxCollider.enabled = false;
            }

            return;
        }
        else
        {
            if (m_boxCollider != null)
            {
                m_boxCollider.enabled = true;
            }
        }

        // The range above the minimum is scaled by the slider, rounded down to 10, and the minimum
        // is added back. With a total of 50 and a value of 0.37, 40 * 0.37 = 14.8 truncates to 14,
        // rounds down to 10, and becomes 20. A value of 1 gives back the full 50.
        nMoneyJo -= 10;

        int nMoney = (int)(nMoneyJo * fSlideValue);

        int nLastNum = nMoney % 10;

        nMoney -= nLastNum;

        nMoney += 10;

        if (m_labelMoneyAmount != null)
        {
            m_labelMoneyAmount.text = nMoney + MBText.game_ThousandMillion;
        }

        m_nCurMoneyJo = nMoney;

        if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
        {
            FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo = m_nCurMoneyJo;
        }
        else
        {
            FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo = m_nCurMoneyJo;
        }
    }

    public void Init()
    {
        int nMoneyJo = GetTotalMoney();

        if (FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
        {
            m_nCurMoneyJo = FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo;
        }
        else
        {
            m_nCurMoneyJo = FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo;
        }

        float fSlideValue = (float)m_nCurMoneyJo / (float)nMoneyJo;

        if (m_nCurMoneyJo <= 10)
        {
            fSlideValue = 0.01f;
        }

        if (m_slider != null)
        {
            // A steps count of 0 keeps the slider from snapping to fixed positions.
            m_slider.numberOfSteps = 0;
            m_slider.value = fSlideValue;
        }

        if (m_labelTotalMoney != null)
        {
            // Both labels share the MBText.game_ThousandMillion suffix: one shows the total and
            // one the current pick.
            m_labelTotalMoney.text = nMoneyJo + MBText.game_ThousandMillion;
        }

        if (m_labelMoneyAmount != null)
        {
            m_labelMoneyAmount.text = m_nCurMoneyJo + MBText.game_ThousandMillion;
        }
    }
}
