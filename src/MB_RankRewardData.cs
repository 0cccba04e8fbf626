/*
 * Holds two reward tables. World rewards are keyed by grade. Friend rewards are keyed by a
 * friend-count tier plus a score threshold, and s_FriendCnts holds the distinct tiers in ascending
 * order. The lookups pick the next-target or current reward from these tables.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class MBRankRewardData {
	public static List<MBRankReward> s_listWorldRankRewards = new List<MBRankReward>();
	public static List<MBRankReward> s_listFriendRankRewards = new List<MBRankReward>();
	public static List<int> s_FriendCnts =  new List<int>();
	public static void LoadData(JSONNode jsonData)
	{
		if (s_listWorldRankRewards != null) {
			s_listWorldRankRewards.Clear();
		}
		else {
			s_listWorldRankRewards = new List<MBRankReward>();
		}

		JSONArray rankReward = jsonData["ranking_reward_info"].AsArray;

		for(int i = 0; i<rankReward.Count; i++)
		{
			JSONClass json = rankReward[i].AsObject;
			MBRankReward reward = new MBRankReward();
            reward.grade = json["grade"].AsInt;
			// conditionNum and userPercentage are both read from "user_percentage".
			reward.conditionNum = json["user_percentage"].AsInt;
			reward.userPercentage = json["user_percentage"].AsInt;
			reward.reward = new MBRewardInfo();
			reward.reward.itemType = (MB_SHOP_TYPE_ITEM)json["reward_type"].AsInt;
			// The amount is read as an int and widened to double.
			reward.reward.amount = json["reward_amount"].AsInt;
			s_listWorldRankRewards.Add(reward);
		}

	}

	public static void LoadDataForFriendRank(JSONNode jsonData)
	{
		if (s_listFriendRankRewards != null) {
			s_listFriendRankRewards.Clear();
		}

		if (s_FriendCnts != null)
		{
			s_FriendCnts.Clear();
		}

		JSONArray rankReward = jsonData["friend_ranking_reward_info"].AsArray;

		for(int i = 0; i<rankReward.Count; i++)
		{
			JSONClass json = rankReward[i].AsObject;
			MBRankReward reward = new MBRankReward();
            // In friend rewards, grade holds the friend-count tier and conditionNum holds the
            // score threshold.
            reward.grade = json["friend_count"].AsInt;
			reward.conditionNum = json["score"].AsInt;
			reward.reward = new MBRewardInfo();
			reward.reward.itemType = (MB_SHOP_TYPE_ITEM)json["reward_type"].AsInt;
			reward.reward.amount = json["reward_amount"].AsInt;
			s_listFriendRankRewards.Add(reward);

			if (!s_FriendCnts.Contains(reward.grade))
			{
				s_FriendCnts.Add(reward.grade);
			}
		}

        // Sorts the distinct tiers ascending, which getFriendRewards relies on when it takes the
        // last element as the largest tier.
        s_FriendCnts.Sort((a, b) => {
                  return a - b;
                });
	}



	/// <summary>
	/// Picks the smallest tier at or above friendCnt, or the largest tier when friendCnt exceeds
	/// them all. With tiers 10, 20 and 30, a friendCnt of 15 gives 20 and 35 gives 30.
	/// </summary>
	public static List<MBRankReward> getFriendRewards(int friendCnt)
	{
		List<MBRankReward> rewards = new List<MBRankReward>();
		if (s_FriendCnts == null || s_FriendCnts.Count == 0)
		{
			return rewards;
		}

		int friendTargetCnt = s_FriendCnts[s_FriendCnts.Count-1];

		for(int i=0;i<s_FriendCnts.Count;i++)
		{
			if (s_FriendCnts[i] >= friendCnt)
			{
				friendTargetCnt = Math.Min(friendTargetCnt,s_FriendCnts[i]);
			}
		}

		foreach (MBRankReward reward in s_listFriendRankRewards)
		{
			if(reward.grade == friendTargetCnt)
			{
				rewards.Add(reward);
			}
		}
		
		return rewards;
	}

	/// <summary>
	/// Returns the next target: the smallest threshold above myScore, starting from the last entry.
	/// With thresholds 100, 200 and 300 in that order, a score of 150 gives 200, and a score of 400
	/// keeps 300.
	/// </summary>
	public static MBRankReward getFriendRankReward(int friendCnt, double myScore)
	{
		List<MBRankReward> rewards = getFriendRewards(friendCnt);
		if (rewards.Count == 0) {
			return null;
		}
		MBRankReward rewardKeep = rewards[rewards.Count-1];
		foreach (MBRankReward reward in rewards)
		{
			if(reward.conditionNum > myScore && rewardKeep.conditionNum >  reward.conditionNum)
			{
				rewardKeep = reward;
			}
		}
		
		return rewardKeep;
	}

	/// <summary>
	/// Returns the reward already reached: the largest threshold below myScore, starting from the
	/// first entry. With 100, 200 and 300, a score of 250 gives 200, and a score of 50 keeps 100.
	/// </summary>
	public static MBRankReward getFriendRankRewardCurrent(int friendCnt, double myScore)
	{
		List<MBRankReward> rewards = getFriendRewards(friendCnt);
		if (rewards.Count == 0) {
			return null;
		}
		MBRankReward rewardKeep = rewards[0];
		foreach (MBRankReward reward in rewards)
		{
			if(reward.conditionNum < myScore && rewardKeep.conditionNum <  reward.conditionNum)
			{
				rewardKeep = reward;
			}
		}
		
		return rewardKeep;
	}




	/// <summary>
	/// Returns the entry whose grade is one above the given grade as soon as it is found. Otherwise
	/// it returns the highest grade seen. With grades 1 to 5, grade 2 gives 3 and grade 5 gives 5.
	/// </summary>
	public static MBRankReward getWorldRankReward(int grade)
	{
		if (s_listWorldRankRewards.Count == 0) {
			return null;
		}

		MBRankReward rewardKeep = s_listWorldRankRewards[0];

		foreach (MBRankReward reward in s_listWorldRankRewards)
		{
			// MAX
			if(reward.grade > rewardKeep.grade)
			{
				rewardKeep = reward;
			}

			if(reward.grade == grade + 1)
			{
				return reward;
			}
		}

		return rewardKeep;
	}

    /// <summary>
    /// Exact grade match only; returns null when no entry has that grade.
    /// </summary>
    public static MBRankReward getWorldRankRewardCurrent(int grade)
    {
        if (s_listWorldRankRewards.Count == 0) {
            return null;
        }

        foreach (MBRankReward reward in s_listWorldRankRewards)
        {
            if(reward.grade == grade)
            {
                return reward;
            }
        }

        return null;
    }

}

public class MBRankReward {
	public int grade;
	public int conditionNum;	// 순위 % 기준이면 int로 변환해서 사용하자.
	public int userPercentage;
	public MBRewardInfo reward;
}
