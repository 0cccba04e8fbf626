/*
 * Holds a weekly ranking outcome (position, score and reward) in two shared instances, one for
 * friends and one for the world list. Each instance is filled from its own subnode of a server
 * JSON reply.
 */
using SimpleJSON;
using UnityEngine;

public class MBWeeklyRankingResult
{
    public int ranking;
    public int score;
    public MB_SHOP_TYPE_ITEM rewardType;
    public int rewardAmount;

    public MBWeeklyRankingResult()
    {
    }

    public void Clear()
    {
        ranking = 0;
        score = 0;
        rewardType = MB_SHOP_TYPE_ITEM.NONE;
        rewardAmount = 0;
    }

    public void LoadData(JSONNode jsonData, bool bTest = false)
    {
        // Clearing first means a null node leaves zeros and a NONE reward instead of earlier
        // values.
        Clear();

        if (jsonData == null)
        {
            return;
        }

        ranking = jsonData["ranking"].AsInt;
        score = jsonData["score"].AsInt;
        rewardType = (MB_SHOP_TYPE_ITEM)jsonData["reward_type"].AsInt;
        rewardAmount = jsonData["reward_amount"].AsInt;
    }

    public static MBWeeklyRankingResult friendResult = new MBWeeklyRankingResult();
    public static MBWeeklyRankingResult worldResult = new MBWeeklyRankingResult();

    public static void LoadFriendData(JSONNode jsonData)
    {
        var bTest = false;
        friendResult.LoadData(jsonData["friend_ranking_reward"], bTest);
    }

    public static void LoadWorldData(JSONNode jsonData)
    {
        var bTest = true;
        worldResult.LoadData(jsonData["ranking_reward"], bTest);
    }
}
