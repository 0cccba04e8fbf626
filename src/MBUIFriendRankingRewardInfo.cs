/*
 * Fills one friend-ranking reward row from the shared reward list: a rank range label, the
 * reward-type icon and the amount text. An out-of-range index leaves the row untouched, while a
 * null entry hides it.
 */
using UnityEngine;

public class MBUIFriendRankingRewardInfo : MonoBehaviour
{
    public UILabel labelRewardRange = null;
    public UILabel labelRewardAmount = null;
    public GameObject objRewardIconRoot = null;

    public void UpdateInfo(int index)
    {
        if (index < 0)
        {
            return;
        }

        if (index >= MBRankRewardData.s_listFriendRankRewards.Count)
        {
            return;
        }

        if (MBRankRewardData.s_listFriendRankRewards[index] == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (labelRewardRange != null)
        {
            int start = MBRankRewardData.s_listFriendRankRewards[index].conditionNum;
            // The range closes only when the next entry has the same grade, and that entry's
            // conditionNum becomes the end. With two entries of one grade at 1 and 4, index 0
            // shows the formatted range 1 to 4, and index 1, the last, shows "4 ~".
            int end = -1;
            if( index < MBRankRewardData.s_listFriendRankRewards.Count -1 )
            {
                if( MBRankRewardData.s_listFriendRankRewards[index].grade
                == MBRankRewardData.s_listFriendRankRewards[index+1].grade )
                {
                    end = MBRankRewardData.s_listFriendRankRewards[index+1].conditionNum;
                }
            }
            if( end != -1 )
            {
                labelRewardRange.text = string.Format( MBText.popup_ranking_reward_board_friend_range_text,
                    start.ToString(),
                    end.ToString() );
            }
            else
            {
                labelRewardRange.text = string.Format( "{0} ~", start.ToString() );
            }
        }

        if( objRewardIconRoot != null )
        {
            MBUISelector uis = MBUtil.GetRewardIconSelector( objRewardIconRoot );
            if( uis != null )
            {
                uis.SetActiveUI( MBUtil.GetUINumByRewardType( MBRankRewardData.s_listFriendRankRewards[index].reward.itemType ) );
            }
        }

        if (labelRewardAmount != null)
        {
            // The reward type's unit string serves as the format, with amount as its argument.
            labelRewardAmount.text = string.Format(MBUtil.GetRewardQuantityUnit(MBRankRewardData.s_listFriendRankRewards[index].reward.itemType),
                MBRankRewardData.s_listFriendRankRewards[index].reward.amount );
        }
    }
}
