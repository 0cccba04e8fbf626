/*
 * Fills one weekly ranking result row: the rank number, the reward icon for the reward type and
 * the reward amount, skipping any label or icon root left unassigned.
 */
using UnityEngine;

public class MBUIWeeklyRankingResult : MonoBehaviour
{
    public UILabel          labelRanking;
    public GameObject       objRewardIconRoot;
    public UILabel          labelRewardAmount;

    public void UpdateInfo(MBWeeklyRankingResult result)
    {
        if (result == null)
            return;

        if (labelRanking != null)
        {
            labelRanking.text = result.ranking.ToString();
        }

        if (objRewardIconRoot != null)
        {
            MBUISelector selector = MBUtil.GetRewardIconSelector(objRewardIconRoot);
            if (selector != null)
            {
                // The selector shows the icon child whose number MBUtil maps from the reward type.
                selector.SetActiveUI(MBUtil.GetUINumByRewardType( result.rewardType ));
            }
        }

        if (labelRewardAmount != null)
        {
            // The amount gets a leading "x", so 50 reads "x50".
            labelRewardAmount.text = string.Format("x{0}", result.rewardAmount);
        }
    }
}
