/*
 * Fills the reward panel of the season pass screen for one tier group. It shows the grade icon,
 * then either one slot per reward of the group's first tier or a line naming the next tier when
 * that tier has none, and finally the icons and titles on the previous and next page buttons. Page
 * data comes from the parent FMSeasonPassPopup, found in InitRewardInfo, and the panel's buttons
 * forward to that popup's page handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMSeasonPassRewardInfo : MonoBehaviour
{
    public UILabel Description = null;
    public UILabel PreTierName = null;
    public UILabel NextTierName = null;
    public UISprite GradeIcon = null;
    public UIButton PreTierButton = null;
    public UIButton NextTierButton = null;
    public UIGrid RewardGrid = null;
    /// <summary>
    /// Pre-placed reward slots filled by index; there must be at least as many slots as the largest
    /// reward dictionary has entries.
    /// </summary>
    public List<FMSeasonPassRewardItem> RewardList = new List<FMSeasonPassRewardItem>();

    /// <summary>
    /// Found by InitRewardInfo; RefreshRewardInfo and the buttons rely on it, so InitRewardInfo
    /// must run first.
    /// </summary>
    private FMSeasonPassPopup m_parentClass = null;

    public void InitRewardInfo(SeasonTierInfo _stTierInfo, SeasonTierInfo _stNextTierInfo)
    {
        m_parentClass = gameObject.GetComponentInParent<FMSeasonPassPopup>();

        //Init
        Description.enabled = false;
        GradeIcon.enabled = true;
        GradeIcon.spriteName = _stTierInfo.GetGradeIconName();

        //보상목록 전체 비활성
        for (int i = 0; i < RewardList.Count; i++)
        {
            RewardList[i].gameObject.SetActive(false);
        }

        // A tier with no rewards shows a description with _stNextTierInfo's title in place of the
        // slots.
        if (_stTierInfo.SeasonRewardDic.Count == 0)
        {
            Description.enabled = true;
            Description.text = string.Format(MBText.season_end_next_grade_text1, _stNextTierInfo.Title);
        }
        else
        {
            int nRewardCount = 0;
            var enumerator = _stTierInfo.SeasonRewardDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Slots fill in dictionary enumeration order, one per reward.
                RewardList[nRewardCount].gameObject.SetActive(true);
                RewardList[nRewardCount].InitRewardItem(enumerator.Current.Key, enumerator.Current.Value);
                nRewardCount++;
            }
        }
        RewardGrid.Reposition();

        //Grade Button Data Init;
        SetPreTierGrade(m_parentClass.GetPrePageData());
        // Both calls read the parent's current page, so the parent must set it before calling in.
        SetNextTierGrade(m_parentClass.GetNextPageData());
    }

    //보상 정보 갱신
    public void RefreshRewardInfo(SeasonTierInfo _stTierInfo, SeasonTierInfo _stNextTierInfo)
    {
        //Init
        Description.enabled = false;
        // Does the same as InitRewardInfo, except that the parent popup is not looked up again.
        GradeIcon.enabled = true;
        GradeIcon.spriteName = _stTierInfo.GetGradeIconName();

        //보상목록 전체 비활성
        for (int i = 0; i < RewardList.Count; i++)
        {
            RewardList[i].gameObject.SetActive(false);
        }

        if (_stTierInfo.SeasonRewardDic.Count == 0)
        {
            Description.enabled = true;
            Description.text = string.Format(MBText.season_end_next_grade_text1, _stNextTierInfo.Title);
        }
        else
        {
            int nRewardCount = 0;
            var enumerator = _stTierInfo.SeasonRewardDic.GetEnumerator();
            while (enumerator.MoveNext())
            {
                RewardList[nRewardCount].gameObject.SetActive(true);
                RewardList[nRewardCount].InitRewardItem(enumerator.Current.Key, enumerator.Current.Value);
                nRewardCount++;
            }
        }
        RewardGrid.Reposition();

        //Grade Button Data Init;
        SetPreTierGrade(m_parentClass.GetPrePageData());
        SetNextTierGrade(m_parentClass.GetNextPageData());
    }

    public void SetPreTierGrade(SeasonTierInfo _stTierInfo)
    {
        PreTierButton.normalSprite = _stTierInfo.GetGradeIconName();
        PreTierName.text = _stTierInfo.Title;
    }

    public void SetNextTierGrade(SeasonTierInfo _stTierInfo)
    {
        NextTierButton.normalSprite = _stTierInfo.GetGradeIconName();
        NextTierName.text = _stTierInfo.Title;
    }

    //UI버튼 클릭처리
    public void OnClickPreTier()
    {
        // Page changes run in the parent popup, which refreshes this panel afterwards.
        m_parentClass.OnClickPreTier();
    }

    public void OnClickNextTier()
    {
        m_parentClass.OnClickNextTier();
    }
}
