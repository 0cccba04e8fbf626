/*
 * Shows a countdown button while MBUserInfo holds an all-in-care timestamp with time left.
 * ShowAllInCareButton toggles the object and restarts a single coroutine. That coroutine refreshes
 * the label through SetAllInCareTime once per real-time second, and the button hides itself when
 * GetCooltime reaches zero. The remaining time is the stored timestamp in seconds minus the time
 * elapsed since m_allInCareReceiveTime. A click opens one of two restore popups, depending on how
 * many items are available. A successful purchase clears the timestamp, the receive time and the
 * saved PlayerPrefs entry, and hides the button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FMAllInCare24Button : MonoBehaviour
{
    public UILabel m_lbCoolTime = null;
    public UILabel m_lbChannelName = null;

    //펑션에서 실행시킨 스코루틴을 관리하기 위한 변수
    private Coroutine m_coTimer = null;

    public void ShowAllInCareButton(bool bShow, string itemName = "")
    {
        gameObject.SetActive(bShow);

        // Any running timer is stopped first, so repeated calls never leave two timers updating
        // the label.
        if (m_coTimer != null)
        {
            StopCoroutine(m_coTimer);
            m_coTimer = null;
        }

        if (bShow == true)
        {
            m_lbChannelName.text = itemName;
            // The object was activated just above, which a coroutine needs before it can start.
            m_coTimer = StartCoroutine(UpdateAllInCareTime());
        }
    }

    //Getter
    //# 복귀권 쿨타임
    public int GetCooltime()
    {
        // A timestamp of 0 means there is no cooldown, so there is nothing to count.
        if (MBUserInfo.Instance.m_allInCareTimeStamp == 0)
        {
            return 0;
        }

        //전송받았던 시간과 현재 시간의 차이
        TimeSpan differenceTime = MBUtil.ToDateTimeFromNow() - MBUserInfo.Instance.m_allInCareReceiveTime;

        // For example, a timestamp of 3600 received 600 seconds ago gives 3000. After more than
        // 3600 seconds the result is clamped to 0.
        return (int)Mathf.Max(0, (float)(MBUserInfo.Instance.m_allInCareTimeStamp - differenceTime.TotalSeconds));
    }

    // 시간을 H,M,S의 문자열로 반환
    public string GetCooltimeString()
    {
        // Seconds are dropped whenever hours or minutes are shown. For example, 3725 gives hours
        // and minutes (1, 2), 3600 gives hours only (1), 125 gives minutes only (2), and 45 gives
        // seconds (45).
        int cooltime = GetCooltime();
        if (cooltime == 0)
            return string.Empty;
        int h = cooltime / 3600;
        int m = (cooltime % 3600) / 60;

        if (h > 0)
        {
            if (m > 0)
            {
                return string.Format(MBText.button_recovery_time_sale1, h, m);      // 시 + 분
            }
            return string.Format(MBText.button_recovery_time_sale4, h);                 //   시
        }
        else
        {
            if (m > 0)
            {
                return string.Format(MBText.button_recovery_time_sale2, (cooltime / 60));                  // 분
            }
            return string.Format(MBText.button_recovery_time_sale3, (cooltime % 60));                  // 초

        }
    }

    private IEnumerator UpdateAllInCareTime()
    {
        // The final call after the loop runs the zero branch, which hides the button once the
        // cooldown ends.
        while (GetCooltime() != 0)
        {
            SetAllInCareTime();
            //1초간격으로 계속 호출
            yield return new WaitForSecondsRealtime(1f);
        }
        SetAllInCareTime();
    }

    private void SetAllInCareTime()
    {
        float passTime = GetCooltime();
        // Zero means the cooldown has expired. The timer handle is cleared and the button hides,
        // even when this is reached from inside the coroutine itself.
        if (passTime == 0f)
        {
            if (m_coTimer != null)
            {
                StopCoroutine(m_coTimer);
                m_coTimer = null;
            }
            gameObject.SetActive(false);
        }
        else
        {
            m_lbCoolTime.text = GetCooltimeString();
        }
    }

    #region Events
    public void OnClickedAllInCare()
    {
        // The popup opens only with a non-empty item list whose first count is positive and with a
        // timestamp still set. Otherwise the button is simply hidden.
        if (MBUserInfo.Instance.m_infoAllInCareItem.available_item_list != null
            && MBUserInfo.Instance.m_infoAllInCareItem.available_item_list.Count > 0
            && MBUserInfo.Instance.m_infoAllInCareItem.available_item_list[0] > 0
            && MBUserInfo.Instance.m_allInCareTimeStamp != 0)
        {
            bool isPurchase = false;
            Popup_ChannelRestore popup = null;
            Popup_ChannelRestore_2 popup2 = null;
            if (MBUserInfo.Instance.m_infoAllInCareItem.available_item_list != null)
            {
                // Exactly two available items open the two-item popup with the whole shop list.
                // Any other count uses only the first shop item.
                if (MBUserInfo.Instance.m_infoAllInCareItem.available_item_list.Count == 2)
                {
                    List<MBShopItem> listShopItem = MBUserInfo.Instance.m_infoAllInCareItem.list_shop_item;
                    popup2 = MBUIStateManager.Instance.PushPopupChannelRestore_2(listShopItem, MBUserInfo.Instance.m_infoAllInCareItem.lasted_bankrup_channel,
                    (purchase) =>
                        {
                            isPurchase = purchase;
                            if (isPurchase == true)
                            {
                                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                                {
                                    Scene012WaitRoom ret = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                                    if (ret != null)
                                    {
                                        ret.m_objChannel.StartCoroutine(ret.m_objChannel.FlowSafeMoney(true, true, false));
                                    }
                                }
                                // On purchase the stored cooldown is wiped in three places: the
                                // timestamp, the receive time and the per-user PlayerPrefs key.
                                // This stops the button from coming back.
                                ShowAllInCareButton(false);
                                MBUserInfo.Instance.m_allInCareTimeStamp = 0;
                                MBUserInfo.Instance.m_allInCareReceiveTime = DateTime.MinValue;
                                PlayerPrefs.SetString(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "FuncAllInCareItemCheck"), string.Empty);
                                Debug.Log(string.Format("# FuncAllInCareCheck Save3: Empty"));
                            }
                        });
                }
                else
                {
                    MBShopItem shopItem = MBUserInfo.Instance.m_infoAllInCareItem.list_shop_item[0];
                    popup = MBUIStateManager.Instance.PushPopupChannelRestore(shopItem, MBUserInfo.Instance.m_infoAllInCareItem.lasted_bankrup_channel,
                    (purchase) =>
                        {
                            isPurchase = purchase;
                            if (isPurchase == true)
                            {
                                if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
                                {
                                    Scene012WaitRoom ret = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
                                    if (ret != null)
                                    {
                                        ret.m_objChannel.StartCoroutine(ret.m_objChannel.FlowSafeMoney(true, true, false));
                                    }
                                }
                                ShowAllInCareButton(false);
                                MBUserInfo.Instance.m_allInCareTimeStamp = 0;
                                MBUserInfo.Instance.m_allInCareReceiveTime = DateTime.MinValue;
                                PlayerPrefs.SetString(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, "FuncAllInCareItemCheck"), string.Empty);
                                Debug.Log(string.Format("# FuncAllInCareCheck Save3: Empty"));
                            }
                        });
                }
            }
            // Whichever popup was opened gets panel depth 220.
            if (popup != null)
            {
                popup.GetComponent<UIPanel>().depth = 220;
            }
            if (popup2 != null)
            {
                popup2.GetComponent<UIPanel>().depth = 220;
            }
            MBGlobal.Instance().bViewRestorePopup = true;
        }
        else
        {
            ShowAllInCareButton(false);
        }
    }
    #endregion
}
