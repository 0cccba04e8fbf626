/*
 * Builds and drives the season pass screen. InitSeasonPass copies the user's tier groups from
 * MBUserInfo into m_seasonGroupList and finds the group the user's total points have reached. It
 * then fills the list control, the reward panel, the pass ticket state, the days-left label and
 * one page dot per group. The page buttons move m_nTierPage around the groups with wrap-around,
 * and the reward panel reads that page back through GetPrePageData and GetNextPageData, so the
 * page must change before the panel refreshes. Claimed rewards and purchases come back through
 * PostReward and RequestBuyItem, and a first visit runs a step-by-step tutorial before any
 * requested buy popup opens.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using SimpleJSON;

public class FMSeasonPassPopup : MBPopupLayer
{
    [Header("FMSeasonPassPopup")]
    public UILabel SeasonCloseRenainDate = null;
    public UILabel ShopBtnTitle = null;
    public UIButton SeasonPassBuyButton = null;
    public UIButton PreTierButton = null;
    public UIButton NextTierButton = null;
    public UIButton UserTierViewButton = null;
    public UIGrid PageDotGrid = null;
    public GameObject PassTicket = null;
    public FMSeasonPassRewardInfo RewardInfo = null;
    public FMSeasonPassListControl ListControl = null;

    /// <summary>
    /// One dot sprite per tier group, in the same order as m_seasonGroupList; the displayed page's
    /// dot is white and the page buttons dim the others.
    /// </summary>
    private List<UISprite> m_pageDotList = new List<UISprite>();
    /// <summary>
    /// Tier groups in the order the user info dictionary enumerates them, each a list of tiers;
    /// every InitSeasonPass rebuilds it from scratch.
    /// </summary>
    private List<List<SeasonTierInfo>> m_seasonGroupList = new List<List<SeasonTierInfo>>();

    private int m_nPageDotIndex = 0;
    /// <summary>
    /// Index of the highest group whose first tier score the user has reached; it is -1 only
    /// between Clear and the clamp in InitSeasonPass.
    /// </summary>
    private int m_nCurrentGroupIndex = -1;
    /// <summary>
    /// Set by InitSeasonPass when the buy popup was requested; while the tutorial runs it stays set
    /// until the last step opens the popup.
    /// </summary>
    private bool m_bOpenTicketPopup = false;

    /// <summary>
    /// Group index currently shown; it starts at the user's group and wraps around in both
    /// directions through the page buttons.
    /// </summary>
    public int TierPage
    {
        get { return m_nTierPage; }
        set { m_nTierPage = value; }
    }
    private int m_nTierPage = 0;

    /// <summary>
    /// Stored by OnClickBuySeasonPass so that RequestBuyItem can close the buy popup after a
    /// successful purchase.
    /// </summary>
    private FMSeasonPassBuyPopup m_passBuyPopup = null;
    public FMSeasonPassBuyPopup PassBuyPopup
    {
        get { return m_passBuyPopup; }
    }
    public List<List<SeasonTierInfo>> SeasonGroupList
    {
        get { return m_seasonGroupList; }
    }

    #region Tutorial변수
    [Header("Tutorial")]
    public GameObject m_objTier; //티어 정보 라인
    public GameObject m_objGraph; //진행 그래프
    public GameObject m_objRewardIcon; //보상아이콘 컨테이너
    public GameObject m_objSeasonReward; //시즌 보상 컨테이너
    public GameObject m_objRightArrow; //우측 화살표
    int m_nTutorialIdx = 0; //현재 튜토리얼 인덱스
    GameObject m_objTutorial = null;
    FMTutorialGuide m_tutoguide = null;
    int m_nTutoCurrentScore = 0;
    int m_nTutoNextScore = 0;
    #endregion

    #region tutorial
    //////////////////////////////////////////////////////////////////////////
    /// tutorial
    //////////////////////////////////////////////////////////////////////////
    public void NextTutorial()
    {
        // The index starts at 0, so the first call from InitSeasonPass shows step 1; each
        // balloon's action and the delayed call in step 1 also route here.
        m_nTutorialIdx++;
        SetTutorial();
    }

    /// <summary>
    /// Computes the two numbers the tutorial balloons show: the user's points and the next target.
    /// Outside group 0 both are counted from the start of the current group. The loop takes the
    /// first tier in the group that scores above the user. Example: group 1 has tiers at 100, 200
    /// and 300 and the user has 150, so the target is 200 and the balloons show 50 and 100. In
    /// group 0 with tiers at 0, 50 and 100 and 70 points, they show 70 and 100.
    /// </summary>
    void CheckTutoSeasonPoint()
    {
        SeasonPassInfo seassonTicket = MBUserInfo.Instance.SeasonPass;
        // Stays 0 when the user has passed every tier of the group; the branches below then fall
        // back to the next group's first tier.
        int nMinScore = 0;
        int nUserPoint = seassonTicket.UserTotalPoint;
        for (int i = 0; i < m_seasonGroupList[m_nCurrentGroupIndex].Count; i++)
        {
            if (m_seasonGroupList[m_nCurrentGroupIndex][i].Score > nUserPoint)
            {
                nMinScore = m_seasonGroupList[m_nCurrentGroupIndex][i].Score;
                break;
            }
        }

        if (m_nCurrentGroupIndex == 0)
        {
            m_nTutoCurrentScore = nUserPoint;
            // No tier is left in group 0, so the target becomes the next group's first score, or 0
            // when there is only one group.
            if (nMinScore == 0)
            {
                if (m_nCurrentGroupIndex + 1 < m_seasonGroupList.Count)
                {
                    m_nTutoNextScore = m_seasonGroupList[m_nCurrentGroupIndex + 1][0].Score;
                }
                else
                {
                    m_nTutoNextScore = 0;
                }
            }
            else
            {
                m_nTutoNextScore = nMinScore;
            }
        }
        else
        {
            // Later groups also fall back to the next group's first tier, and then both values are
            // made relative to this group's first score.
            if (nMinScore == 0 && (m_nCurrentGroupIndex + 1 < m_seasonGroupList.Count))
            {
                nMinScore = m_seasonGroupList[m_nCurrentGroupIndex + 1][0].Score;
            }
            int ntemp = m_seasonGroupList[m_nCurrentGroupIndex][0].Score;
            m_nTutoCurrentScore = nUserPoint - ntemp;
            m_nTutoNextScore = nMinScore - ntemp;
        }
    }

    //튜토리얼 설정
    void SetTutorial()
    {
        // Shows the balloon for the current step index. The balloon prefab is loaded once under
        // this popup and reused. Each step re-parents it to its target object, positions it and
        // hands over the objects it highlights. Steps 2 to 7 advance only through the balloon's
        // action, and step 8 tears the tutorial down.
        string TutorialName = "Tutorial_balloon";
        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + TutorialName, gameObject);
            MBUtil.SetLayerIncludeChild(m_objTutorial, 10);
            if (m_objTutorial != null) m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
        }
        // vRatio is never changed, so every balloon gets 100, 100, 100; every step that draws a
        // balloon overwrites vPos.
        Vector3 vPos = new Vector3(100, 100, 100);
        Vector3 vRatio = new Vector3(100, 100, 100);
        Action act = () => { NextTutorial(); };
        // Built anew on every call, so each step hands SetChangeLayer only the objects it names.
        List<GameObject> listChangeLayer = new List<GameObject>();
        switch (m_nTutorialIdx)
        {
            case 1:
                vPos = new Vector3(0, 0, 0);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Title, vPos, false, vRatio, MBText.event_season_grade_title, act);
                m_tutoguide.SetBg(true);
                // Step 1 also moves on by itself after two seconds.
                MBGlobal.Instance().DelayFunc(2f, () => { NextTutorial(); });
                break;
            case 2:
                vPos = new Vector3(658, -23, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Left, m_objTier);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, vPos, false, vRatio, string.Format(MBText.event_season_grade_step1_tch, m_seasonGroupList[m_nCurrentGroupIndex][0].Title), act);
                break;
            case 3:
                vPos = new Vector3(699, -126, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.LeftUp, m_objGraph);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftUp, vPos, false, vRatio, string.Format(MBText.event_season_grade_step2_tch, m_seasonGroupList[m_nCurrentGroupIndex][0].Title, m_nTutoCurrentScore), act);
                listChangeLayer.Add(m_objGraph);
                m_tutoguide.SetChangeLayer(listChangeLayer);
                m_tutoguide.SetBackgroundColor(true);
                break;
            case 4:
                vPos = new Vector3(1017, -323, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Con, m_objRewardIcon);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Con, vPos, false, vRatio, string.Format(MBText.event_season_grade_step3_tch, m_nTutoNextScore), act);
                listChangeLayer.Add(m_objGraph);
                listChangeLayer.Add(m_objRewardIcon);
                m_tutoguide.SetChangeLayer(listChangeLayer);
                m_tutoguide.SetBackgroundColor(true);
                break;
            case 5:
                vPos = new Vector3(1017, -150, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Con, m_objRewardIcon);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Con, vPos, false, vRatio, MBText.event_season_grade_step4_tch, act);
                listChangeLayer.Add(m_objGraph);
                listChangeLayer.Add(m_objRewardIcon);
                m_tutoguide.SetChangeLayer(listChangeLayer);
                m_tutoguide.SetBackgroundColor(true);
                break;
            case 6:
                // Adding a month and then subtracting today's day number gives the date used for
                // the count. For 15 January this is 15 February minus 15 days, which is 31
                // January, so the balloon shows 16 days.
                DateTime kTime = (DateTime.Now.Date.AddMonths(1)).AddDays(-DateTime.Now.Date.Day);
                vPos = new Vector3(236, -100, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightDown, m_objSeasonReward);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, vPos, false, vRatio, string.Format(MBText.event_season_grade_step5_tch, (kTime - DateTime.Now.Date).Days), act);
                m_tutoguide.SetBackgroundColor(false);
                break;
            case 7:
                vPos = new Vector3(-151, -39, 0);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_objRightArrow);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, vPos, false, vRatio, MBText.event_season_grade_step6_end, act);
                break;
            case 8:
                if (m_objTutorial != null) Destroy(m_objTutorial);
                // Marks the season pass tutorial done and moves the current tutorial state off
                // SeasonPass, which lets the back key close the popup again.
                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.SeasonPass, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;

                //튜토리얼 끝나고나서 티켓bg가 표시될수있게 수정
                if (m_bOpenTicketPopup == true)
                {
                    // The flag is cleared once the popup opens, so the request produces only one
                    // buy popup.
                    OnClickBuySeasonPass();
                    m_bOpenTicketPopup = false;
                }
                break;
        }
    }
    #endregion

    //UI 설정
    public void InitSeasonPass(bool _bOpenTicketPopup = false)
    {
        // Rebuilds the whole screen from MBUserInfo.Instance.SeasonPass and also runs again after
        // a purchase. If the tutorial is pending, a requested buy popup waits for the tutorial's
        // last step; otherwise it opens at the end of this call.
        m_bOpenTicketPopup = _bOpenTicketPopup;

        // This must run first. It resets the group index to -1 and removes the old groups and
        // dots; without it a second call would append another copy of every group and dot.
        Clear();
        //시상 단계 그룹 리스트 회수 & 현재 유저 그룹 체크 - 서버에서 그룹별로 점수를 오름차순으로 받아옴,
        //시즌정보를 딕셔너리 형태로 관리하는게 더 효율적일거같다....
        Dictionary<int, List<SeasonTierInfo>> seasonTierGrDic = MBUserInfo.Instance.SeasonPass.SeasonTierGroupDic;
        var enumerator = seasonTierGrDic.GetEnumerator();
        while (enumerator.MoveNext())
        {
            List<SeasonTierInfo> tierGroup = new List<SeasonTierInfo>();
            for (int nIdx = 0; nIdx < enumerator.Current.Value.Count; nIdx++)
            {
                SeasonTierInfo seasonTierInfo = enumerator.Current.Value[nIdx];
                tierGroup.Add(seasonTierInfo);
            }
            m_seasonGroupList.Add(tierGroup);

            // Counts the groups whose first score the user has reached; with groups in ascending
            // order this ends on the user's highest group. Example: groups starting at 0, 100 and
            // 300 with 150 points count twice, which gives index 1. Every group must hold at least
            // one tier.
            if (enumerator.Current.Value[0].Score <= MBUserInfo.Instance.SeasonPass.UserTotalPoint)
            {
                m_nCurrentGroupIndex++;
            }
        }

        // Below every group's first score nothing was counted, so the user is shown group 0.
        if (m_nCurrentGroupIndex < 0)
        {
            m_nCurrentGroupIndex = 0;
        }

        //UI Data Init
        m_nTierPage = m_nCurrentGroupIndex;
        // The screen opens on the user's own group, so the jump-back button is hidden and the tier
        // tooltip is shown.
        UserTierViewButton.gameObject.SetActive(false);
        ListControl.InitPassList(m_nCurrentGroupIndex, m_nCurrentGroupIndex);
        ListControl.TierDescTooltipObj.SetActive(true);

        //보상 정보 (+시상 단계 선택 버튼 데이터 Init)
        if (m_nCurrentGroupIndex == 0)
        {
            // Group 0 also passes the next group's first tier, whose title the reward panel shows
            // when the page has no rewards; other pages pass an empty tier.
            RewardInfo.InitRewardInfo(m_seasonGroupList[m_nCurrentGroupIndex][0], m_seasonGroupList[m_nCurrentGroupIndex + 1][0]);
        }
        else
        {
            RewardInfo.InitRewardInfo(m_seasonGroupList[m_nCurrentGroupIndex][0], new SeasonTierInfo());
        }

        //패스권 정보
        PassTicket.SetActive(MBUserInfo.Instance.SeasonPass.HasPassTicket);
        // The ticket badge and the buy button are shown in exclusion to each other.
        SeasonPassBuyButton.gameObject.SetActive(!MBUserInfo.Instance.SeasonPass.HasPassTicket);

        //시즌 종료일
        var lastDay = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
        // The remaining days compare the month length with the converted current day. Example: a
        // 30-day month on day 28 shows 2; on the month's last day the end-day text is shown
        // instead.
        DateTime kCurrentDate = FMUtil.Instance().UtilTimer.KoreaTimeConvertFromUnixTimeStamp(FMUtil.Instance().UtilTimer.UnixTimeNow());
        if (lastDay == kCurrentDate.Day)
        {
            SeasonCloseRenainDate.text = string.Format(MBText.season_end_day_text);
        }
        else
        {
            SeasonCloseRenainDate.text = string.Format(MBText.season_end_date_text, lastDay - kCurrentDate.Day);
        }

        //시상 단계 그룹 페이지 닷(Page Dot)
        string pageDotPrefabName = string.Format("{0}UI_PageDot", MBResConst.UI_PREFAB_PATH);
        for (int nGroup = 0; nGroup < m_seasonGroupList.Count; nGroup++)
        {
            // One dot is made per group; only the user's group is whitened here, and the rest keep
            // the prefab's colour.
            UISprite dotInstance = MBUtil.LoadPrefabOrigTransform(pageDotPrefabName, PageDotGrid.gameObject).GetComponent<UISprite>();
            if (nGroup == m_nCurrentGroupIndex)
            {
                dotInstance.color = Color.white;
            }
            m_pageDotList.Add(dotInstance);
        }
        PageDotGrid.Reposition();

        if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.SeasonPass) == false)
        {
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.SeasonPass;
            // Scores must be computed before the first step, because later balloons format them
            // into their text.
            CheckTutoSeasonPoint();
            NextTutorial();
        }
        else
        {
            // No tutorial is pending, so a requested buy popup opens right away.
            if (_bOpenTicketPopup == true)
            {
                OnClickBuySeasonPass();
                m_bOpenTicketPopup = false;
            }
        }
    }

    /// <summary>
    /// Applies a claimed tier reward. _nTarget 1 marks the grade reward complete and 2 the pass
    /// reward; the other flag keeps its current value.
    /// </summary>
    public void PostReward(JSONNode _rewardJson, int _nTierID, int _nTarget)
    {
        //보상 메일
        int mailcount = _rewardJson["direct_reward_mail"].AsInt;
        // Mail rewards only raise the mail counter by the count the server reports.
        MBUserInfo.Instance.iMailCount.Val += mailcount;

        //바로 보상
        JSONArray rewardlist = _rewardJson["direct_reward"].AsArray;
        for (int i = 0; i < rewardlist.Count; i++)
        {
            JSONNode reward = rewardlist[i];
            // Each direct reward assigns its cnt value to the matching currency; other reward
            // types are not handled here.
            switch ((MB_SHOP_TYPE_ITEM)reward["type"].AsInt)
            {
                case MB_SHOP_TYPE_ITEM.GOLD:
                    MBUserInfo.Instance.nGold.Val = reward["cnt"].AsInt; break;
                case MB_SHOP_TYPE_ITEM.DIAMOND:
                    MBUserInfo.Instance.nDiamond.Val = reward["cnt"].AsInt; break;
                case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                    MBUserInfo.Instance.dGame_Money = reward["cnt"].AsInt; break;
            }
        }
        // Refreshes the top bar after the currency values change.
        MBTopInfomation.Instance.UpdateUI();

        SeasonTierInfo newTierInfo;
        // Finds the claimed tier by ID among the tiers the list control is showing; nothing
        // changes if the ID is absent.
        for (int nIndex = 0; nIndex < ListControl.TierInfoList.Count; nIndex++)
        {
            if (ListControl.TierInfoList[nIndex].TierID == _nTierID)
            {
                newTierInfo = ListControl.TierInfoList[nIndex];

                newTierInfo.IsGradeRewardComplete = (_nTarget == 1) ? true : newTierInfo.IsGradeRewardComplete;
                newTierInfo.IsPassRewardComplete = (_nTarget == 2) ? true : newTierInfo.IsPassRewardComplete;

                // Re-initialises only the claimed item and keeps its base point and title.
                int nBasePoint = ListControl.PassItemList[nIndex].BasePoint;
                ListControl.PassItemList[nIndex].InitPassItem(nIndex, nBasePoint, ListControl.PassItemList[nIndex].TierTitle, newTierInfo);

                // Maps the displayed index back to a group slot, mirroring the layout
                // GetSeasonTierListForUI builds. Page 0 shows group 0 and then the next group's
                // first tier; other pages drop their own first tier. Example: on page 2 with five
                // tiers in group 2, displayed indices 0 to 3 are group 2 slots 1 to 4, and index 4
                // is group 3 slot 0.
                int nPrePageIndex = 0;
                if (TierPage == 0)
                {
                    if (nIndex < m_seasonGroupList[TierPage].Count)
                    {
                        m_seasonGroupList[TierPage][nIndex] = newTierInfo;
                        nPrePageIndex = nIndex;
                    }
                    else
                    {
                        m_seasonGroupList[TierPage + 1][0] = newTierInfo;
                        nPrePageIndex = 0;
                    }
                }
                else
                {
                    if (nIndex + 1 < m_seasonGroupList[TierPage].Count)
                    {
                        m_seasonGroupList[TierPage][nIndex + 1] = newTierInfo;
                        nPrePageIndex = nIndex + 1;
                    }
                    else
                    {
                        m_seasonGroupList[TierPage + 1][0] = newTierInfo;
                        nPrePageIndex = 0;
                    }
                }
                // Writes the update back to the user's dictionary, keyed by the tier's own group
                // index, so a later InitSeasonPass keeps the claim.
                MBUserInfo.Instance.SeasonPass.SeasonTierGroupDic[newTierInfo.GroupIndex][nPrePageIndex] = newTierInfo;
                break;
            }
        }
    }

    //테이블 리스트 데이터 셋팅(5개의 데이터)
    public List<SeasonTierInfo> GetSeasonTierListForUI(int _nIndex)
    {
        // Builds the rows for one page: the group's tiers, minus its first tier on every page but
        // page 0, then the next group's first tier as the last row. A negative index wraps to the
        // last group. Example: with groups A0 to A4 and B0 to B4, page 0 lists A0 to A4 and B0,
        // and page 1 lists B1 to B4.
        List<SeasonTierInfo> tierListForUI = new List<SeasonTierInfo>();

        if (_nIndex < 0)
        {
            _nIndex = m_seasonGroupList.Count - 1;
        }

        List<SeasonTierInfo> tierGroup = new List<SeasonTierInfo>();
        if (_nIndex < m_seasonGroupList.Count)
        {
            for (int nIdx = 0; nIdx < m_seasonGroupList[_nIndex].Count; nIdx++)
            {
                SeasonTierInfo seasonTierInfo = m_seasonGroupList[_nIndex][nIdx];
                tierListForUI.Add(seasonTierInfo);
            }

            if (_nIndex > 0)
            {
                //맨 처음페이지만 제외하고 매 페이지 첫 데이터는 전 페이지 마지막 데이터 이기 때문에 삭제
                tierListForUI.RemoveAt(0);
            }

            //다음 페이지의 첫 데이터는 현재 페이지의 마지막 데이터 이기 때문에 다음 페이지 첫 데이터 삽입
            List<SeasonTierInfo> nextTierGroup = new List<SeasonTierInfo>();
            // The last group has no following group, so its page gets no appended row.
            if (_nIndex + 1 < m_seasonGroupList.Count)
            {
                SeasonTierInfo seasonTierInfo = m_seasonGroupList[_nIndex + 1][0];
                tierListForUI.Add(seasonTierInfo);
            }
        }
        else
        {
            // A page index past the end yields a single default tier.
            tierListForUI = new List<SeasonTierInfo>() { new SeasonTierInfo() };
        }

        return tierListForUI;
    }

    /// <summary>
    /// Returns the first tier of the group before the current page, wrapping from page 0 to the
    /// last group, and feeds the reward panel's left button. With one group it returns that group's
    /// own first tier.
    /// </summary>
    public SeasonTierInfo GetPrePageData()
    {
        //전단계 보상 불러오기
        if (m_nTierPage == 0)
        {
            return m_seasonGroupList[m_seasonGroupList.Count - 1][0];
        }
        else
        {
            if (((m_nTierPage - 1) < 0))
            {
                return m_seasonGroupList[m_seasonGroupList.Count - 1][0];
            }
            else
            {
                return m_seasonGroupList[m_nTierPage - 1][0];
            }
        }
    }

    /// <summary>
    /// Returns the first tier of the following group, wrapping from the last group back to group 0.
    /// </summary>
    public SeasonTierInfo GetNextPageData()
    {
        //다음단계 보상 불러오기
        if (m_nTierPage == m_seasonGroupList.Count - 1)
        {
            return m_seasonGroupList[0][0];
        }
        else
        {
            return m_seasonGroupList[m_nTierPage + 1][0];
        }
    }

    /////////////////
    //UI 버튼 이벤트
    /////////////////
    public void OnClickPreTier()
    {
        // Steps one page back, wrapping from group 0 to the last group. The old page's dot is
        // dimmed before the index moves, and the new one is whitened after. m_nTierPage must
        // change before RefreshRewardInfo, which reads it through GetPrePageData and
        // GetNextPageData.
        m_pageDotList[m_nTierPage].color = MBUtil.ColorBy256(70f, 70f, 70f, 255f);
        m_nTierPage--;
        if (m_nTierPage < 0)
        {
            m_nTierPage = m_seasonGroupList.Count - 1;
        }
        m_pageDotList[m_nTierPage].color = Color.white;

        ListControl.InitPassList(m_nTierPage, m_nCurrentGroupIndex);
        // The jump-back button appears only away from the user's group, and the tooltip appears
        // only on it.
        UserTierViewButton.gameObject.SetActive(!(m_nTierPage == m_nCurrentGroupIndex));
        ListControl.TierDescTooltipObj.SetActive(m_nTierPage == m_nCurrentGroupIndex);

        //보상 정보 갱신
        if (m_nTierPage == 0)
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], m_seasonGroupList[m_nTierPage + 1][0]);
        }
        else
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], new SeasonTierInfo());
        }
    }

    /// <summary>
    /// Works like OnClickPreTier but moves forward; stepping past the last group returns to group
    /// 0.
    /// </summary>
    public void OnClickNextTier()
    {
        m_pageDotList[m_nTierPage].color = MBUtil.ColorBy256(70f, 70f, 70f, 255f);
        m_nTierPage++;
        if (m_nTierPage == m_seasonGroupList.Count)
        {
            m_nTierPage = 0;
        }
        m_pageDotList[m_nTierPage].color = Color.white;

        ListControl.InitPassList(m_nTierPage, m_nCurrentGroupIndex);
        UserTierViewButton.gameObject.SetActive(!(m_nTierPage == m_nCurrentGroupIndex));
        ListControl.TierDescTooltipObj.SetActive(m_nTierPage == m_nCurrentGroupIndex);

        //보상 정보 갱신
        if (m_nTierPage == 0)
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], m_seasonGroupList[m_nTierPage + 1][0]);
        }
        else
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], new SeasonTierInfo());
        }
    }

    /// <summary>
    /// Returns to the user's own group. The old dot is dimmed before the user's dot is whitened, so
    /// when both are the same dot it ends up white.
    /// </summary>
    public void OnClickUserTier()
    {
        m_pageDotList[m_nTierPage].color = MBUtil.ColorBy256(70f, 70f, 70f, 255f);
        m_pageDotList[m_nCurrentGroupIndex].color = Color.white;
        m_nTierPage = m_nCurrentGroupIndex;

        ListControl.InitPassList(m_nCurrentGroupIndex, m_nCurrentGroupIndex);
        UserTierViewButton.gameObject.SetActive(false);
        ListControl.TierDescTooltipObj.SetActive(true);

        //보상 정보 갱신
        if (m_nTierPage == 0)
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], m_seasonGroupList[m_nTierPage + 1][0]);
        }
        else
        {
            RewardInfo.RefreshRewardInfo(m_seasonGroupList[m_nTierPage][0], new SeasonTierInfo());
        }
    }

    /// <summary>
    /// Opens the buy popup and keeps its reference for RequestBuyItem. On the first day of the
    /// month in converted time, the season pass shop info is requested first, and the popup opens
    /// only if that request succeeds. On other days it opens at once.
    /// </summary>
    public void OnClickBuySeasonPass()
    {
        //해당 월이 시작된지 얼마 안됐다면 상점 갱신 - 최초로 결제 팝업이 뜰 때만 값넣어줌
        if (MBUtil.ConvertDateToKoreaTime(DateTime.Now).Day == 1)
        {
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.SEASON_PASS,
                                                                        new NetResponse((NetResponse _result) =>
                                                                        {
                                                                            if (_result.isSuccess())
                                                                            {
                                                                                m_passBuyPopup = MBUIStateManager.Instance.PushSeasonPassBuyPopup(transform);
                                                                            }
                                                                        })));
        }
        else
        {
            m_passBuyPopup = MBUIStateManager.Instance.PushSeasonPassBuyPopup(transform);
        }
    }

    //시즌패스 겔러리 팝업 BackKey 입력 처리
    public override void OnClickedBackKey()
    {
        //튜토리얼중에는 백버튼으로 창 닫힐수 없도록 수정
        if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.SeasonPass)
        {
            // While the season pass tutorial runs, the back key shows a yes/no exit dialog instead
            // of closing, and its first button quits the application.
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
            popup.transform.GetComponent<UIPanel>().depth = 5000;
            popup.transform.GetComponent<UIPanel>().sortingOrder = 12;

            popup.m_onBtn0 = () => { Application.Quit(); ; };
        }
        else
        {
            // Outside the tutorial, the back key closes the popup the same way as the close
            // button.
            OnClickClose();
            return;
        }
    }
    /////////////////////////////////////////////////////////
    public void OnClickClose()
    {
        CloseStart();
    }

    //구매 요청
    public void RequestBuyItem(MBShopItem item, IAPReceipt info = null, Action<NetResponse> onResult = null)
    {
        // Sends the purchase through a network coroutine started on the main frame object. On
        // success it marks the ticket owned and rebuilds the screen with InitSeasonPass, so the
        // badge replaces the buy button. It then closes the buy popup through the reference
        // OnClickBuySeasonPass stored; a failed result changes nothing here.
        bool isFreePack = item.isFreePack;
        BuyItemResponse _buyItemResponse = new BuyItemResponse();
        _buyItemResponse.onDone = ((NetResponse result) =>
        {
            if (result.isSuccess())
            {
                MBUserInfo.Instance.SeasonPass.HasPassTicket = true;
                InitSeasonPass();

                m_passBuyPopup.OnClickClose();
            }
        });
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, _buyItemResponse));
    }

    /// <summary>
    /// Resets state before InitSeasonPass rebuilds. The dots are removed with DestroyImmediate, so
    /// they are gone before PageDotGrid.Reposition lays out the new dots later in the same call.
    /// </summary>
    private void Clear()
    {
        m_nCurrentGroupIndex = -1;
        m_seasonGroupList.Clear();
        for (int nIndex = m_pageDotList.Count; --nIndex >= 0;)
        {
            DestroyImmediate(m_pageDotList[nIndex].gameObject);
        }

        m_pageDotList.Clear();
    }

    private static Action cge;
}
