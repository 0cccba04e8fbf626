
/*
 * Shows a weekly ranking result popup. On start it sets the title for either the world or the
 * friend ranking according to isWorldRank, then fills the rank, reward icon and reward amount from
 * the matching static MBWeeklyRankingResult. If no result is stored, the popup keeps its prefab
 * content.
 */
using UnityEngine;

public class MBWeeklyRankingResultPopup : MBPopupLayer
{
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_WeeklyRankingResult";

    public UILabel m_labelRanking;
    public UISprite m_spriteRewardIcon;
	public UILabel m_labelRewardAmount;
	public bool isWorldRank;

	public GameObject m_title;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();
		MBUtil.SetTextMultiLabel(m_title, isWorldRank ? MBText.popup_ranking_reward_board_world_title : MBText.popup_ranking_reward_board_friend_title);
		UpdateInfo();
    }

    private void UpdateInfo()
    {
        MBWeeklyRankingResult result = null;

        if (isWorldRank)
        {
            result = MBWeeklyRankingResult.worldResult;
        }
        else
        {
            result = MBWeeklyRankingResult.friendResult;
        }

        if (result == null)
        {
            return;
        }

        if (m_labelRanking != null)
        {
            m_labelRanking.text = result.ranking.ToString();
        }

        // When the reward type is a key in the item type table, that item's icon ID gives the
        // sprite; otherwise a generic reward icon for the type is used.
        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)result.rewardType))
        {
            m_spriteRewardIcon.spriteName = FMPackageIconData.GetIconSpriteNameById(MBGlobal.Instance().mDicItemTypeInfo[(int)result.rewardType].nIconID);
        }
        else
        {
            m_spriteRewardIcon.spriteName = MBGlobal.GetRewardIconSpriteName(result.rewardType);
        }

        if (m_labelRewardAmount != null)
        {
            // A reward amount of 1500 is shown as "x1500".
            m_labelRewardAmount.text = string.Format("x{0}", result.rewardAmount);
        }
    }
}
