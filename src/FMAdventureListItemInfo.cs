/*
 * Drives one row of the adventure list. InitAdventureItem fills the title, time labels, reward
 * icon and background height from an AdventureInfo, then SetState switches the function button,
 * detail panel and difficulty display by state. RefreshAdventureItem re-applies a changed
 * AdventureInfo. RefreshRemainTime counts the stored info's RemainTime down by one second per call
 * and rewrites the matching label. The click handlers use the cached list index and AdventureIdx:
 * selecting opens the ready popup through the parent FMAdventurePopup, while reward and cancel
 * start HTTP request coroutines.
 */
using System.Collections.Generic;
using System.Text;
using System;
using UnityEngine;

public class FMAdventureListItemInfo : MonoBehaviour
{
    public UILabel          Title;
    public UILabel          ProgressTime;
    public UILabel          CloseTime;
    public UILabel          FuncBtnTitle;
    public UISprite         DifficultyBG;
    public UISprite         Background;
    public UIButton         FuncButton;
    public UIGrid           DifficultyGrid;
    public FMAdventureDetailInfo DetailInfo;
    public List<UISprite>   DifficultyList = new List<UISprite>();
    public List<FMAdventureRewardItemInfo>  RewardIconList = new List<FMAdventureRewardItemInfo>();
    public GameObject       ProgTimeObj;
    public GameObject       CloseTimeObj;

    /// <summary>
    /// Position of this row in the list control, passed both to SelectedItem and to DetailInfo so
    /// that both address the same entry.
    /// </summary>
    private int             m_nInfoListIndex;
    private int             m_nType;
    /// <summary>
    /// Holds an empty info until InitAdventureItem runs, so the properties and handlers have
    /// something to read before initialisation.
    /// </summary>
    private AdventureInfo   m_adventureInfo = new AdventureInfo();

    // Row prefab kinds of the adventure list (the grid's element type, Type).
    public enum FM_AdventureType
    {
        Small = 0,
        Big,
    }

    public int Type
    {
        get { return m_nType; }
    }
    public int AdventureIdx
    {
        get { return m_adventureInfo.AdventureIdx; }
    }

    public void InitAdventureItem(int _nInfoListIndex, int _nType, AdventureInfo _info)
    {
        m_nInfoListIndex = _nInfoListIndex;
        m_adventureInfo  = _info;
        m_nType = _nType;

        //----------------------------------------------------------------
        Title.text = _info.Title;

        // Progress and close times are shown only in READY, and their text is computed only when
        // the object is active.
        ProgTimeObj.SetActive(_info.State == ADVENTURE_STATE.READY);
        if (ProgTimeObj.activeSelf)
        {
            ProgressTime.text = GetProgTimeText();
        }
        CloseTimeObj.SetActive(_info.State == ADVENTURE_STATE.READY);
        if (CloseTimeObj.activeSelf)
        {
            CloseTime.text = GetCloseTimeText();
        }

        // Hide every reward icon first so that icons set by an earlier call do not stay visible.
        for (int i = 0; i < RewardIconList.Count; i++)
        {
            RewardIconList[i].gameObject.SetActive(false);
        }
        foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> _pair in _info.ShowingRewardDic)
        {
            RewardIconList[0].gameObject.SetActive(true);
            RewardIconList[0].InitAdventureRewardItem(_pair.Key, _pair.Value);
        }

        //----------------------------------------------------------------
        SetState();

        // Rows past READY show the detail panel, so the background grows to 318 to fit it. READY
        // rows stay at 256.
        if (_info.State != ADVENTURE_STATE.READY)
        {
            Background.height = 318;
            DetailInfo.InitDetailInfo(_nInfoListIndex, _info);
        }
        else
        {
            Background.height = 256;
        }
    }

    /// <summary>
    /// Unlike InitAdventureItem, this keeps the stored list index and re-initialises DetailInfo
    /// whatever the state.
    /// </summary>
    public void RefreshAdventureItem(AdventureInfo _info)
    {
        m_adventureInfo = _info;

        ProgressTime.text = GetProgTimeText();
        ProgTimeObj.SetActive(_info.State == ADVENTURE_STATE.READY);

        // Visibility here is toggled on the CloseTime label itself rather than on CloseTimeObj.
        CloseTime.enabled = _info.State == ADVENTURE_STATE.READY;
        if (CloseTime.enabled == true)
        {
            CloseTime.text = GetCloseTimeText();
        }

        foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> _pair in _info.ShowingRewardDic)
        {
            RewardIconList[0].gameObject.SetActive(true);
            RewardIconList[0].InitAdventureRewardItem(_pair.Key, _pair.Value);
        }

        SetState();
        DetailInfo.InitDetailInfo(m_nInfoListIndex, _info);
    }

    /// <summary>
    /// Each call removes one second from RemainTime. ADVENTURE rows then update the detail panel's
    /// remaining time and READY rows the close-time label, while other states are untouched.
    /// Example: 00:10:00 becomes 00:09:59.
    /// </summary>
    public void RefreshRemainTime()
    {
        if (m_adventureInfo.State == ADVENTURE_STATE.ADVENTURE)
        {
            m_adventureInfo.RemainTime = TimeSpan.FromSeconds(m_adventureInfo.RemainTime.TotalSeconds - 1);
            DetailInfo.RemainTime.text = DetailInfo.GetTimeText(m_adventureInfo.RemainTime);
        }
        else
        if (m_adventureInfo.State == ADVENTURE_STATE.READY)
        {
            m_adventureInfo.RemainTime = TimeSpan.FromSeconds(m_adventureInfo.RemainTime.TotalSeconds - 1);
            CloseTime.text = GetCloseTimeText();
        }
    }

    public void OnClickAdventure()
    {
        // Relies on the declaration order of ADVENTURE_STATE: any state declared after READY
        // ignores the click.
        if (m_adventureInfo.State > ADVENTURE_STATE.READY)
        {
            return;
        }
        // Marks this row selected in the parent's list control, then stores the pushed ready popup
        // in the parent's EquipPopup.
        FMAdventurePopup _fmAdventurePopup = base.gameObject.GetComponentInParent<FMAdventurePopup>();
        _fmAdventurePopup.ListControl.SelectedItem(m_nInfoListIndex);
        _fmAdventurePopup.EquipPopup = MBUIStateManager.Instance.PushAdventureReadyPopup(m_adventureInfo, _fmAdventurePopup.transform);
    }
    public void OnClickReward()
    {
        // The request coroutine runs on the main frame's MonoBehaviour, so it keeps running even
        // if this row is disabled or destroyed while it waits.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestAdventureReward(m_adventureInfo.AdventureIdx));
    }
    public void OnClickCancel()
    {
        // The cancel request is sent only when the popup's first button (m_onBtn0) is pressed,
        // through OnClickAdventureCancelConfirm.
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo("", MBText.adventure_cancel_popup);
        popup.m_onBtn0 = OnClickAdventureCancelConfirm;
    }

    public void SetState()
    {
        // READY shows the function button and hides the detail panel, while ADVENTURE and
        // ENDED_BEFORE_REWARD do the reverse. Any other state keeps what was set before.
        switch (m_adventureInfo.State)
        {
        case ADVENTURE_STATE.READY:
                FuncButton.gameObject.SetActive(true);
                DetailInfo.gameObject.SetActive(false);
            break;
        case ADVENTURE_STATE.ADVENTURE:
        case ADVENTURE_STATE.ENDED_BEFORE_REWARD:
                FuncButton.gameObject.SetActive(false);
                DetailInfo.gameObject.SetActive(true);
            break;
        }

        // Hide all difficulty icons, then show the first Difficulty of them and let the grid
        // re-lay them out. For example, Difficulty 2 shows two icons.
        for (int i = 0; i < DifficultyList.Count; i++)
        {
            DifficultyList[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_adventureInfo.Difficulty; i++)
        {
            DifficultyList[i].gameObject.SetActive(true);
        }
        DifficultyGrid.Reposition();

        // The background tint is set only for difficulties 1, 2 and 3; any other value keeps the
        // previous colour.
        if(m_adventureInfo.Difficulty == 1)
        {
            DifficultyBG.color = MBUtil.ColorBy256(177, 203, 60, 255);
        }
        else
        if (m_adventureInfo.Difficulty == 2)
        {
            DifficultyBG.color = MBUtil.ColorBy256(255, 168, 43, 255);
        }
        else
        if (m_adventureInfo.Difficulty == 3)
        {
            DifficultyBG.color = MBUtil.ColorBy256(237, 78, 78, 255);
        }
    }

    /// <summary>
    /// Builds the start-time text for READY only; other states return an empty string. The first
    /// value is FinishedTime's whole hours (days × 24 + hours) and the second is its minutes. For
    /// example, 1 day 3 hours 20 minutes gives 27 and 20 and uses the two-value format, 0 hours 45
    /// minutes uses the minute format, and all zero appends nothing.
    /// </summary>
    private string GetProgTimeText()
    {
        int nDay = m_adventureInfo.FinishedTime.Days * 24 + m_adventureInfo.FinishedTime.Hours;
        int nHour = m_adventureInfo.FinishedTime.Minutes;
        int nMinute = m_adventureInfo.FinishedTime.Seconds;

        StringBuilder sb = new StringBuilder();
        if(m_adventureInfo.State == ADVENTURE_STATE.READY)
        {
            if (nDay > 0 && nHour == 0)
            {
                sb.AppendFormat(MBText.adventure_start_time_h, nDay);
            }
            else
            if (nDay > 0 && nHour > 0)
            {
                sb.AppendFormat(MBText.adventure_start_time_hm, nDay, nHour);
            }
            else
            if (nHour > 0)
            {
                sb.AppendFormat(MBText.adventure_start_time_m, nHour);
            }
        }
        return sb.ToString();
    }

    /// <summary>
    /// Picks the exposure text from ListExposedTime's components and returns an empty string when
    /// all of them are zero. Examples: 0 days 5 hours uses the hour format with 5; 0 days 0 hours
    /// 12 minutes uses the minute format with 12; 2 days 0 hours uses the day format with 1 and 23;
    /// under a minute uses the seconds text, which takes no argument.
    /// </summary>
    private string GetCloseTimeText()
    {
        StringBuilder sb = new StringBuilder();

        TimeSpan _remainTime = m_adventureInfo.ListExposedEndTime - DateTime.Now;

        int nDay = m_adventureInfo.ListExposedTime.Days;
        int nHour = m_adventureInfo.ListExposedTime.Hours;
        int nMinute = m_adventureInfo.ListExposedTime.Minutes;
        int nSeconds = m_adventureInfo.ListExposedTime.Seconds;

        if (nDay > 0 && nHour > 0)
        {
            sb.AppendFormat(MBText.adventure_life_time_d, nDay, nHour - 1);
        }
        else
        if (nDay > 0 && nHour == 0)
        {
            if (nDay - 1 == 0)
            {
                nHour = (int)m_adventureInfo.FinishedTime.TotalHours;
                sb.AppendFormat(MBText.adventure_life_time_h, nHour - 1);
            }
            else
            if (nDay - 1 > 0)
            {
                sb.AppendFormat(MBText.adventure_life_time_d, nDay - 1, 23);
            }
        }
        else
        if (nDay == 0 && nHour > 0)
        {
            sb.AppendFormat(MBText.adventure_life_time_h, nHour);
        }
        else
        if (nDay == 0 && nHour == 0 && nMinute > 0)
        {
            sb.AppendFormat(MBText.adventure_life_time_m, nMinute);
        }
        else
        if (nDay == 0 && nHour == 0 && nMinute == 0 && nSeconds > 0)
        {
            sb.AppendFormat(MBText.adventure_life_time_s);
        }
        return sb.ToString();
    }

    /// <summary>
    /// Reached only from the cancel confirmation popup. As with the reward request, the coroutine
    /// is hosted by the main frame.
    /// </summary>
    private void OnClickAdventureCancelConfirm()
    {
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestAdventureCancel(m_adventureInfo.AdventureIdx));
    }
}
