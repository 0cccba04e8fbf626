/*
 * Lays out one tier group of the season pass as a horizontal progress bar with pooled reward nodes
 * placed along it. Each node's x position is its score's share of the group's score span times the
 * bar's width, measured from the last score of the previous group. The bar shows full for earlier
 * groups, empty for later ones, and a partial fill with thumb and score label for the current
 * group. A glow effect chosen from the group's icon index is then turned on.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMSeasonPassListControl : MonoBehaviour
{
    public UILabel Score;
    public UILabel UserTierName;
    public UISprite UserTierIcon;
    public UIProgressBar ScoreProg;

    public Transform RewardParent;
    public GameObject TierDescTooltipObj;

    /// <summary>
    /// Tiers of the group being shown, in the order from the parent popup; index 0 gives the
    /// group's title and icon, the last entry the span end.
    /// </summary>
    List<SeasonTierInfo> m_tierInfoList = new List<SeasonTierInfo>();
    public List<SeasonTierInfo> TierInfoList
    {
        set { m_tierInfoList = value; }
        get { return m_tierInfoList; }
    }

    /// <summary>
    /// Pooled nodes reused across InitPassList calls; it only grows and entries match tiers by
    /// index.
    /// </summary>
    List<FMSeasonPassItem> m_passItemList = new List<FMSeasonPassItem>();
    public List<FMSeasonPassItem> PassItemList
    {
        get { return m_passItemList; }
    }

    /// <summary>
    /// Expected to hold three effect objects, indexed by EnableGradeEff.
    /// </summary>
    public List<GameObject> GradeEffList = new List<GameObject>();

    /// <summary>
    /// _nIndex selects the group to show and _nCurrentGroupIndex is the group holding the user's
    /// score; comparing them decides the bar fill.
    /// </summary>
    public void InitPassList(int _nIndex, int _nCurrentGroupIndex)
    {
        m_tierInfoList = gameObject.GetComponentInParent<FMSeasonPassPopup>().GetSeasonTierListForUI(_nIndex);

        UserTierName.text = m_tierInfoList[0].Title;

        UserTierIcon.spriteName = m_tierInfoList[0].GetGradeIconName();

        List<SeasonTierInfo> tierInfoList = gameObject.GetComponentInParent<FMSeasonPassPopup>().GetSeasonTierListForUI(_nIndex - 1);

        // Group 0 starts from zero; later groups start at the last tier score of the group before.
        int nLastGradePoint = _nIndex == 0 ? 0 : tierInfoList[tierInfoList.Count - 1].Score;

        List<int> pos = new List<int>();

        // Span of this group, e.g. base 1000 and last tier 2000 give 1000.
        int temp = m_tierInfoList[m_tierInfoList.Count - 1].Score - nLastGradePoint;

        for (int i = 0; i < m_tierInfoList.Count; ++i)
            pos.Add(m_tierInfoList[i].Score - nLastGradePoint);

        List<float> posList = new List<float>();
        for (int i = 0; i < pos.Count; ++i)
        {
            // Converts each tier to a pixel offset, e.g. span 1000, bar width 500 and tiers at
            // 1200, 1500 and 2000 give 100, 250 and 500.
            float value = (float)pos[i] / (float)temp * ScoreProg.foregroundWidget.width;
            posList.Add(value);
        }

        string rPath = string.Format("{0}UI_SeasonPassParentItem", MBResConst.UI_PREFAB_PATH);

        // Adds inactive nodes only when the pool is smaller than the tier list.
        if (m_passItemList.Count < m_tierInfoList.Count)
        {
            int newItemCount = m_tierInfoList.Count - m_passItemList.Count;

            for (int i = 0; i < newItemCount; ++i)
            {
                GameObject obj = MBUtil.LoadPrefabOrigTransform(rPath, RewardParent.gameObject, true);

                FMSeasonPassItem item = obj.GetComponent<FMSeasonPassItem>();

                item.gameObject.SetActive(false);

                m_passItemList.Add(item);
            }
        }
        // After growing, the pool always has at least as many nodes as tiers, so every node is
        // hidden before the needed ones are shown again.
        if (m_passItemList.Count >= m_tierInfoList.Count)
        {
            for (int i = 0; i < m_passItemList.Count; ++i)
            {
                m_passItemList[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_tierInfoList.Count; ++i)
        {
            // Tiers with neither grade nor special rewards keep their node hidden.
            if (m_tierInfoList[i].GradeRewardDic.Count <= 0 && m_tierInfoList[i].SpecialRewardDic.Count <= 0)
                continue;

            m_passItemList[i].gameObject.SetActive(true);
            m_passItemList[i].transform.localPosition = new Vector3(posList[i], 0);

            m_passItemList[i].InitPassItem(i, nLastGradePoint, m_tierInfoList[0].Title, m_tierInfoList[i]);

            // The connecting line is drawn on every node but the last tier.
            m_passItemList[i].ScoreLine.enabled = (i < m_tierInfoList.Count - 1);
        }

        if (_nIndex < _nCurrentGroupIndex)
        {
            ScoreProg.value = 1;
            ScoreProg.thumb.gameObject.SetActive(false);
        }
        else if (_nIndex > _nCurrentGroupIndex)
        {
            ScoreProg.value = 0;
            ScoreProg.thumb.gameObject.SetActive(false);
        }
        else
        {
            // User points within this group, e.g. 1500 total with base 1000 gives 500.
            int curScore = MBUserInfo.Instance.SeasonPass.UserTotalPoint - nLastGradePoint;

            ScoreProg.value = (float)curScore / (float)temp;

            // Takes 46 pixels of bar width off the fill; with 500 of 1000 points and width 500 the
            // value goes from 0.5 to 0.408, below the 0.464 step, so no extra is added.
            ScoreProg.value -= 46f / ScoreProg.foregroundWidget.width;

            if (ScoreProg.value >= 0.464f)
            {
                ScoreProg.value += 0.00078125f * (curScore * 0.017f);
            }

            ScoreProg.thumb.gameObject.SetActive(true);

            // Thumb children move to the left side only when the fill is exactly zero.
            float proX = ScoreProg.value == 0 ? -20f : 20f;
            for(int i = 0; i< ScoreProg.thumb.childCount; ++i)
            {
                ScoreProg.thumb.GetChild(i).localPosition = new Vector3(proX, ScoreProg.thumb.GetChild(i).localPosition.y);
            }

            Score.text = (MBUserInfo.Instance.SeasonPass.UserTotalPoint - nLastGradePoint).ToString();
        }

        EnableGradeEff();
    }

    void EnableGradeEff()
    {
        for(int i = 0; i < GradeEffList.Count; ++i)
        {
            if (GradeEffList[i].activeSelf == true)
                GradeEffList[i].SetActive(false);
        }

        // Every effect is hidden first, then only the one matching the first tier's icon index is
        // shown; indices not listed leave all effects hidden.
        switch (m_tierInfoList[0].IconImgIndex)
        {
            // 루비
            case 0:
            case 4:
            case 5:
            case 6:
            case 10:
            case 11:
            case 14:
            case 15:
                GradeEffList[0].SetActive(true);
                break;
            // 사파이어
            case 1:
            case 2:
            case 3:
            case 7:
            case 8:
            case 9:
            case 16:
                GradeEffList[1].SetActive(true);
                break;
            // 다이아
            case 12:
            case 13:
                GradeEffList[2].SetActive(true);
                break;
        }
    }
}
