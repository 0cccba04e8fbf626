/*
 * Groups friend point rewards into three static lists, one per eGrade value, and rebuilds them
 * from the fpreward JSON array on each load.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBFriendPointRewardData : MBRewardInfo
{
	public enum eGrade
	{
		kBronz = 0,
		kSilver = 1,
		kGold = 2,
		
		kMax    = 3,
	}
	
	public static List<MBRewardInfo>[] mRewardByType = new List<MBRewardInfo>[(int)eGrade.kMax] 
		{ new List<MBRewardInfo>(),new List<MBRewardInfo>(),new List<MBRewardInfo>()};
	
	public MBFriendPointRewardData()
	{
	}
	
	public static void LoadData(SimpleJSON.JSONNode jsonData)
	{
		for (int i = 0; i < (int)MBFriendPointRewardData.eGrade.kMax; ++i)
		{	
			mRewardByType[i].Clear();
		}
		
		SimpleJSON.JSONArray arrDataFpReward = jsonData["fpreward"].AsArray;

		for (int i=0; i<arrDataFpReward.Count; i++){

			int nGrade = arrDataFpReward[i]["target"].AsInt;
			
			MBRewardInfo objInfo = new MBRewardInfo();
			
			objInfo.itemType = (MB_SHOP_TYPE_ITEM)arrDataFpReward[i]["reward_type"].AsInt;
			objInfo.amount = arrDataFpReward[i]["reward_amount"].AsInt;
			
			// target counts from 1, so target 1 lands in kBronz's list at index 0; a target
			// outside 1 to 3 throws IndexOutOfRangeException.
			mRewardByType[nGrade-1].Add(objInfo);
		}
	}
}
