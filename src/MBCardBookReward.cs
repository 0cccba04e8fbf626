/*
 * Reads one card-book reward from JSON: its id, the required count, whether it was already claimed
 * (1 means claimed), and the reward item type and amount.
 */
using SimpleJSON;

public class MBCardBookReward
{
    public int rewardId;
    public int progress;
    public bool isRewarded;
    public MBRewardInfo reward = new MBRewardInfo();

    public MBCardBookReward(JSONClass jsonReward)
    {
        this.rewardId = jsonReward["reward_id"].AsInt;
        this.progress = jsonReward["count"].AsInt;
        this.isRewarded = (jsonReward["is_reward"].AsInt == 1);

        reward.itemType = (MB_SHOP_TYPE_ITEM)jsonReward["reward_type"].AsInt;
        reward.amount = jsonReward["reward_amount"].AsInt;
    }
}
