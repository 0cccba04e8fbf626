/*
 * Parses one adventure from server JSON, filling its reward tables, bonus lists and
 * per-participant AdventureUserInfo entries. ConvertFromJson first sets the scalar fields. It then
 * fills the success and fail rewards and picks which table to show from State. Next it copies each
 * bonus into three lists and adds friends-group recommendations for designated-friend bonuses.
 * Last, it parses participant data and, while the adventure runs, takes RemainTime from the first
 * participant. The struct holds reference-type collections, so copies of an AdventureInfo share
 * the same lists and dictionaries.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public struct AdventureInfo
{
	public int AdventureIdx;

	public string Title;

	public TimeSpan ListExposedTime;

	public TimeSpan RemainTime;

	public TimeSpan FinishedTime;

	public DateTime ListExposedStartTime;

	public DateTime ListExposedEndTime;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> SuccessRewardDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> FailRewardDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> ShowingRewardDic;

	public int CharacterMinCount;

	public int CharacterMaxCount;

	public int BasicPct;

	public int RequiredPoint;

	public int Difficulty;

	public List<AdventureBonusInfo> BonusInfoList;

	public List<AdventureBonusInfo> BonusInfoCheckList;

	public List<AdventureBonusInfo> BonusInfoRecommendList;

	public ADVENTURE_STATE State;

	public List<AdventureUserInfo> UserInfoList;

	public Dictionary<int, MBInfoCharacterData> TempEquipDic;

	public static AdventureInfo ConvertFromJson(JSONNode _json)
	{
		// ListExposedTime and RemainTime both start from the same open_end_time seconds.
		// RemainTime is replaced further down for running adventures.
		AdventureInfo result = new AdventureInfo
		{
			AdventureIdx = _json["advt_idx"].AsInt,
			Title = (string)_json["title"],
			ListExposedTime = TimeSpan.FromSeconds(_json["open_end_time"].AsDouble),
			RemainTime = TimeSpan.FromSeconds(_json["open_end_time"].AsDouble),
			FinishedTime = TimeSpan.FromSeconds(_json["advt_time"].AsDouble),
			ListExposedStartTime = MBUtil.ConvertDateToKoreaTime(_json["start_time"].AsLong),
			ListExposedEndTime = MBUtil.ConvertDateToKoreaTime(_json["end_time"].AsLong),
			SuccessRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			FailRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			ShowingRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			CharacterMinCount = _json["deck_min_count"].AsInt,
			CharacterMaxCount = _json["deck_max_count"].AsInt,
			BasicPct = _json["basic_pct"].AsInt,
			RequiredPoint = _json["bonus_total"].AsInt,
			Difficulty = _json["diff_lv"].AsInt,
			BonusInfoList = new List<AdventureBonusInfo>(),
			BonusInfoCheckList = new List<AdventureBonusInfo>(),
			BonusInfoRecommendList = new List<AdventureBonusInfo>(),
			State = (ADVENTURE_STATE)_json["status"].AsInt,
			UserInfoList = new List<AdventureUserInfo>(),
			TempEquipDic = new Dictionary<int, MBInfoCharacterData>()
		};
		JSONArray asArray = _json["success_reward_list"].AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			// Dictionary.Add throws if the same reward type appears twice in the list.
			result.SuccessRewardDic.Add((MB_SHOP_TYPE_ITEM)asArray[i]["type"].AsInt, asArray[i]["count"].AsInt);
		}
		asArray = _json["fail_reward_list"].AsArray;
		for (int j = 0; j < asArray.Count; j++)
		{
			result.FailRewardDic.Add((MB_SHOP_TYPE_ITEM)asArray[j]["type"].AsInt, asArray[j]["count"].AsInt);
		}
		// States numbered below 4 show the success rewards and others show the fail rewards. The
		// field refers to the chosen dictionary rather than holding a separate copy.
		result.ShowingRewardDic = (((int)result.State < 4) ? result.SuccessRewardDic : result.FailRewardDic);
		asArray = _json["bonus_pct"].AsArray;
		for (int k = 0; k < asArray.Count; k++)
		{
			// Each bonus is parsed three times, so the three lists hold independent struct values.
			// Changing ConditionCheck in one list leaves the others untouched.
			result.BonusInfoList.Add(AdventureBonusInfo.ConvertFromJson(asArray[k]));
			result.BonusInfoCheckList.Add(AdventureBonusInfo.ConvertFromJson(asArray[k]));
			result.BonusInfoRecommendList.Add(AdventureBonusInfo.ConvertFromJson(asArray[k]));
		}
		for (int l = 0; l < result.BonusInfoList.Count; l++)
		{
			if (result.BonusInfoList[l].BonusType == ADVENTURE_BONUS_TYPE.DESIGNATED_FRIENDS)
			{
				// For each designated-friend bonus, the character's m_nParent becomes a
				// FRIENDS_GROUP recommendation. Contains uses struct field equality, so an entry
				// with the same type, group, zero Point and zero ConditionCount is not added
				// twice.
				MBCharacterData characterDataByVariety = MBCharacterData.GetCharacterDataByVariety(result.BonusInfoList[l].BonusInfo);
				AdventureBonusInfo item = AdventureBonusInfo.CreateFromData(ADVENTURE_BONUS_TYPE.FRIENDS_GROUP, characterDataByVariety.m_nParent);
				if (!result.BonusInfoRecommendList.Contains(item))
				{
					result.BonusInfoRecommendList.Add(item);
				}
			}
		}
		// When use_info is not an array, the node itself is parsed as a single participant.
		// UserInfoList therefore gets at least one entry unless use_info is an empty array.
		if (_json["use_info"].AsArray != null)
		{
			asArray = _json["use_info"].AsArray;
			for (int m = 0; m < asArray.Count; m++)
			{
				result.UserInfoList.Add(AdventureUserInfo.ConvertFromJson(asArray[m]));
			}
		}
		else
		{
			result.UserInfoList.Add(AdventureUserInfo.ConvertFromJson(_json["use_info"]));
		}
		// While in the ADVENTURE state, the first participant's remaining time replaces the
		// listing countdown.
		if (result.State == ADVENTURE_STATE.ADVENTURE && result.UserInfoList.Count > 0)
		{
			result.RemainTime = result.UserInfoList[0].RemainTime;
		}
		return result;
	}

	/// <summary>
	/// True while the local time lies in the half-open range [start, end), compared against the
	/// converted times.
	/// </summary>
	public bool IsListExposed()
	{
		return ListExposedStartTime <= DateTime.Now && ListExposedEndTime > DateTime.Now;
	}

	/// <summary>
	/// Treats index 0 or a missing title as empty, which also matches a default(AdventureInfo).
	/// </summary>
	public bool IsNullOrEmpty()
	{
		return AdventureIdx == 0 || string.IsNullOrEmpty(Title);
	}

	/// <summary>
	/// Comparison for List.Sort that orders bonuses by BonusType descending. For example, types 3
	/// and 1 give -(1) = -1, so type 3 comes first.
	/// </summary>
	public int SortBonusInfo(AdventureBonusInfo _bi1, AdventureBonusInfo _bi2)
	{
		return -_bi1.BonusType.CompareTo(_bi2.BonusType);
	}
}
