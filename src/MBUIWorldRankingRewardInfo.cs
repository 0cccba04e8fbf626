/*
 * Renders one row of the world ranking reward board from the shared
 * MBRankRewardData.s_listWorldRankRewards list, picked by index. The row shows a percentage range,
 * the reward icon and the reward amount. An out-of-range index leaves the row untouched. A null
 * entry hides the row.
 */
using UnityEngine;

public class MBUIWorldRankingRewardInfo : MonoBehaviour
{
    public UILabel labelRewardRange;
    public UILabel labelRewardAmount;
    public GameObject objRewardIconRoot;

    public void UpdateInfo(int index)
    {
        // An index outside the list returns without hiding or changing the row, so it keeps
        // whatever it showed before.
        if (index < 0)
            return;

        if (index >= MBRankRewardData.s_listWorldRankRewards.Count)
            return;

        // A null entry hides this row's GameObject and returns, so the range, icon and amount are
        // never filled.
        if (MBRankRewardData.s_listWorldRankRewards[index] == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (labelRewardRange != null)
        {
            // The lower bound comes from the next entry, with 0 past the end. If entry 2 holds 10
            // and entry 3 holds 5, row 2 shows 5 to 10. A null next entry also gives 0.
            int prevValue = index + 1 < MBRankRewardData.s_listWorldRankRewards.Count && MBRankRewardData.s_listWorldRankRewards[index + 1] != null ? MBRankRewardData.s_listWorldRankRewards[index + 1].userPercentage : 0;
            int curValue = MBRankRewardData.s_listWorldRankRewards[index].userPercentage;

            // The last entry has no lower neighbour, so prevValue is 0 and it uses the "top" range
            // text instead of the normal range text. With three entries, index 2 takes this
            // branch.
            if (index == MBRankRewardData.s_listWorldRankRewards.Count - 1)
            {
                labelRewardRange.text = string.Format(
                    MBText.popup_ranking_reward_board_world_top_range_text,
                    prevValue,
                    curValue);
            }
            else
            {
                labelRewardRange.text = string.Format(
                    MBText.popup_ranking_reward_board_world_range_text,
                    prevValue,
                    curValue);
            }
        }

        if (objRewardIconRoot != null)
        {
            MBUISelector selector = MBUtil.GetRewardIconSelector(objRewardIconRoot);
            if (selector != null)
            {
                // The icon is chosen from the reward item type, the same way the weekly row picks
                // its icon.
                selector.SetActiveUI(MBUtil.GetUINumByRewardType(MBRankRewardData.s_listWorldRankRewards[index].reward.itemType));
            }
        }

        if (labelRewardAmount != null)
        {
            // The format string comes from the item type's quantity unit, and the reward amount
            // fills its first placeholder.
            labelRewardAmount.text = string.Format(MBUtil.GetRewardQuantityUnit(MBRankRewardData.s_listWorldRankRewards[index].reward.itemType), MBRankRewardData.s_listWorldRankRewards[index].reward.amount);
        }
    }
}
