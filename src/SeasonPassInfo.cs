/*
 * Parses the season pass from server JSON. Each SeasonTierInfo holds one tier's score threshold
 * and its season, grade and special rewards. SeasonPassInfo indexes the tiers by id and by group,
 * counts unclaimed rewards, and clamps the user's points. It also registers the pass product and
 * works out the current group and tier. The lookup methods read the group table from
 * MBUserInfo.Instance.SeasonPass, not from the instance they are called on, so that stored pass
 * must already be parsed. Group lookups use each group's first tier as its threshold and walk
 * groups in dictionary enumeration order, treating it as ascending score.
 */
using System.Collections.Generic;
using SimpleJSON;

public struct SeasonTierInfo
{
	public int TierID;

	public string Title;

	public int Score;

	public int IconImgIndex;

	public int GroupIndex;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> SeasonRewardDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> GradeRewardDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> SpecialRewardDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> ShowRewardDic;

	public bool IsPassReward;

	public bool IsGradeRewardComplete;

	public bool IsPassRewardComplete;

	/// <summary>
	/// IsPassReward is true when the tier has any special reward. The claimed flags for grade and
	/// pass rewards come from fields holding 1 or 0.
	/// </summary>
	public static SeasonTierInfo ConvertFromJson(JSONNode _json)
	{
		SeasonTierInfo result = new SeasonTierInfo
		{
			TierID = _json["tier_id"].AsInt,
			Title = (string)_json["title"],
			Score = _json["score"].AsInt,
			IconImgIndex = _json["icon_img"].AsInt,
			GroupIndex = _json["group_id"].AsInt,
			SeasonRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			GradeRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			SpecialRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			ShowRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>(),
			IsPassReward = (_json["speacial_reward"].AsArray.Count > 0),
			IsGradeRewardComplete = (_json["user_grade_reward"].AsInt == 1),
			IsPassRewardComplete = (_json["user_speacial_reward"].AsInt == 1)
		};
		// Each of the three reward lists sums the counts of repeated item types. For example, two
		// entries of one type with counts 10 and 5 give 15.
		JSONArray asArray = _json["season_reward"].AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			int type = asArray[i]["type"].AsInt;
			int num = asArray[i]["count"].AsInt;
			if (result.SeasonRewardDic.ContainsKey((MB_SHOP_TYPE_ITEM)type))
			{
				result.SeasonRewardDic[(MB_SHOP_TYPE_ITEM)type] += num;
			}
			else
			{
				result.SeasonRewardDic.Add((MB_SHOP_TYPE_ITEM)type, num);
			}
		}
		asArray = _json["grade_reward"].AsArray;
		for (int j = 0; j < asArray.Count; j++)
		{
			int type2 = asArray[j]["type"].AsInt;
			int num2 = asArray[j]["count"].AsInt;
			if (result.GradeRewardDic.ContainsKey((MB_SHOP_TYPE_ITEM)type2))
			{
				result.GradeRewardDic[(MB_SHOP_TYPE_ITEM)type2] += num2;
			}
			else
			{
				result.GradeRewardDic.Add((MB_SHOP_TYPE_ITEM)type2, num2);
			}
		}
		asArray = _json["speacial_reward"].AsArray;
		for (int k = 0; k < asArray.Count; k++)
		{
			int type3 = asArray[k]["type"].AsInt;
			int num3 = asArray[k]["count"].AsInt;
			if (result.SpecialRewardDic.ContainsKey((MB_SHOP_TYPE_ITEM)type3))
			{
				result.SpecialRewardDic[(MB_SHOP_TYPE_ITEM)type3] += num3;
			}
			else
			{
				result.SpecialRewardDic.Add((MB_SHOP_TYPE_ITEM)type3, num3);
			}
		}
		// A tier with grade rewards shows those; otherwise it shows its special rewards. The
		// chosen dictionary is shared by reference.
		result.ShowRewardDic = ((result.GradeRewardDic.Count > 0) ? result.GradeRewardDic : result.SpecialRewardDic);
		return result;
	}

	/// <summary>
	/// Maps IconImgIndex 0 to 16 to a sprite name. Any other index returns an empty string.
	/// </summary>
	public string GetGradeIconName()
	{
		switch (IconImgIndex)
		{
		case 0:
			return "grade_01_beginner_s";
		case 1:
			return "grade_02_bronze3_s";
		case 2:
			return "grade_02_bronze2_s";
		case 3:
			return "grade_02_bronze1_s";
		case 4:
			return "grade_03_silver3_s";
		case 5:
			return "grade_03_silver2_s";
		case 6:
			return "grade_03_silver1_s";
		case 7:
			return "grade_04_gold3_s";
		case 8:
			return "grade_04_gold2_s";
		case 9:
			return "grade_04_gold1_s";
		case 10:
			return "grade_05_platinum_s";
		case 11:
			return "grade_06_diamond_s";
		case 12:
			return "grade_07_master_s";
		case 13:
			return "grade_08_grandmaster_s";
		case 14:
			return "grade_02_bronze0_s";
		case 15:
			return "grade_03_silver0_s";
		case 16:
			return "grade_04_gold0_s";
		default:
			return string.Empty;
		}
	}
}
public struct SeasonPassInfo
{
	public int UserTotalPoint;

	public bool HasPassTicket;

	public int MaxPoint;

	public int RemainReward;

	public int CurrentTierGroupIndex;

	public int CurrentTierIndex;

	public bool IsGradeUp;

	public bool IsShort;

	public string PassProductID;

	public MBShopItem SeasonPassItem;

	public SeasonTierInfo LastSeasonReward;

	public Dictionary<int, SeasonTierInfo> SeasonTierDic;

	public Dictionary<int, List<SeasonTierInfo>> SeasonTierGroupDic;

	public static SeasonPassInfo ConvertFromJson(JSONNode _json)
	{
		SeasonPassInfo result = new SeasonPassInfo
		{
			UserTotalPoint = _json["user_total_point"].AsInt,
			HasPassTicket = (_json["user_pass"].AsInt == 1),
			MaxPoint = 0,
			RemainReward = 0,
			CurrentTierGroupIndex = 0,
			CurrentTierIndex = 0,
			IsGradeUp = false,
			IsShort = false,
			PassProductID = string.Empty,
			SeasonPassItem = null,
			LastSeasonReward = default(SeasonTierInfo),
			SeasonTierDic = new Dictionary<int, SeasonTierInfo>(),
			SeasonTierGroupDic = new Dictionary<int, List<SeasonTierInfo>>()
		};
		JSONArray asArray = _json["tier_info"].AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			SeasonTierInfo seasonTierInfo = SeasonTierInfo.ConvertFromJson(asArray[i]);
			// Add throws on a repeated tier id. The same tier value also goes into its group's
			// list in arrival order.
			result.SeasonTierDic.Add(seasonTierInfo.TierID, seasonTierInfo);
			if (result.SeasonTierGroupDic.ContainsKey(seasonTierInfo.GroupIndex))
			{
				result.SeasonTierGroupDic[seasonTierInfo.GroupIndex].Add(seasonTierInfo);
			}
			else
			{
				result.SeasonTierGroupDic.Add(seasonTierInfo.GroupIndex, new List<SeasonTierInfo>
				{
					seasonTierInfo
				});
			}
			// MaxPoint ends as the highest tier score seen.
			if (seasonTierInfo.Score > result.MaxPoint)
			{
				result.MaxPoint = seasonTierInfo.Score;
			}
			// Only tiers scoring strictly below the user's points count toward RemainReward. A
			// tier exactly at the user's score is skipped.
			if (seasonTierInfo.Score >= result.UserTotalPoint)
			{
				continue;
			}
			// A pass tier with an unclaimed reward counts only when the user holds a ticket. A
			// non-pass tier counts when its grade reward is unclaimed, and claimed tiers add
			// nothing.
			if (seasonTierInfo.IsPassReward && !seasonTierInfo.IsPassRewardComplete)
			{
				if (result.HasPassTicket)
				{
					result.RemainReward++;
				}
			}
			else if (!seasonTierInfo.IsPassReward && !seasonTierInfo.IsGradeRewardComplete)
			{
				result.RemainReward++;
			}
		}
		// Points above the top tier are cut to MaxPoint. For example, 1200 points with a top score
		// of 1000 become 1000 before the group search below.
		if (result.UserTotalPoint > result.MaxPoint)
		{
			result.UserTotalPoint = result.MaxPoint;
		}
		asArray = _json["iteminfo"].AsArray;
		// Only the first iteminfo entry becomes the pass shop item, so the array must have at
		// least one element.
		result.SeasonPassItem = new MBShopItem(asArray[0], MB_SHOP_POSITION.SEASON_PASS, -1);
		result.PassProductID = result.SeasonPassItem.strProductID;
		// Registers the pass product in the global in-app table once. A product id that is already
		// present is left unchanged.
		if (!string.IsNullOrEmpty(result.PassProductID) && !MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(result.PassProductID))
		{
			MBGlobal.Instance().mDicInAppProductInfo.Add(result.SeasonPassItem.strProductID, new FMInAppProductInfo(result.SeasonPassItem.nID, MB_SHOP_POSITION.SEASON_PASS, result.SeasonPassItem.strProductID, result.SeasonPassItem.strPackageCurrency, result.SeasonPassItem.nPackagePrice));
		}
		// A last-season reward already stored on the user's current pass, with at least one season
		// reward, is carried over. JSON is read only when none is stored.
		if (MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic != null && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic.Count > 0)
		{
			result.LastSeasonReward = MBUserInfo.Instance.SeasonPass.LastSeasonReward;
		}
		else
		{
			JSONNode jSONNode = _json["last_season_reward"];
			asArray = _json["last_season_reward"].AsArray;
			// Only the tier id, score, title, group, icon and end_reward are filled. The grade,
			// special and show dictionaries stay null.
			if (jSONNode != null)
			{
				result.LastSeasonReward.TierID = jSONNode["tier_id"].AsInt;
				result.LastSeasonReward.Score = jSONNode["score"].AsInt;
				result.LastSeasonReward.Title = (string)jSONNode["title"];
				result.LastSeasonReward.GroupIndex = jSONNode["group_id"].AsInt;
				result.LastSeasonReward.IconImgIndex = jSONNode["icon_img"].AsInt;
				result.LastSeasonReward.SeasonRewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>();
				JSONArray asArray2 = jSONNode["end_reward"].AsArray;
				for (int j = 0; j < asArray2.Count; j++)
				{
					// End rewards use the item_type and item_count keys and are summed per type,
					// like tier rewards.
					int type = asArray2[j]["item_type"].AsInt;
					int num = asArray2[j]["item_count"].AsInt;
					if (result.LastSeasonReward.SeasonRewardDic.ContainsKey((MB_SHOP_TYPE_ITEM)type))
					{
						result.LastSeasonReward.SeasonRewardDic[(MB_SHOP_TYPE_ITEM)type] += num;
					}
					else
					{
						result.LastSeasonReward.SeasonRewardDic.Add((MB_SHOP_TYPE_ITEM)type, num);
					}
				}
			}
		}
		// num2 holds the reached group key and seasonTierInfo2 that group's first tier, while list
		// keeps the group's tiers. The value -1 means no group has been reached yet.
		int num2 = -1;
		SeasonTierInfo seasonTierInfo2 = new SeasonTierInfo();
		List<SeasonTierInfo> list = new List<SeasonTierInfo>();
		Dictionary<int, List<SeasonTierInfo>>.Enumerator enumerator = result.SeasonTierGroupDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			// Stops at the first group whose first tier scores above the user's points. If that
			// happens on the very first group, group 0 and its first tier are used and list stays
			// empty. Otherwise the last reached group wins: groups 0, 1 and 2 starting at 0, 100
			// and 300 with 150 points end on group 1.
			if (enumerator.Current.Value[0].Score > result.UserTotalPoint)
			{
				if (num2 < 0)
				{
					num2 = 0;
					seasonTierInfo2 = enumerator.Current.Value[0];
				}
				break;
			}
			num2 = enumerator.Current.Key;
			seasonTierInfo2 = enumerator.Current.Value[0];
			list = enumerator.Current.Value;
		}
		// Within the last reached group (the last of all when every group is reached), the highest
		// tier whose score is within the user's points becomes CurrentTierIndex.
		for (int k = 0; k < list.Count; k++)
		{
			if (result.UserTotalPoint >= list[k].Score)
			{
				result.CurrentTierIndex = list[k].TierID;
			}
		}
		// IsGradeUp is true when the reached group is above the value GetTutoValue returns for
		// CurrentTierIndex and that group's first tier carries a season reward.
		if (result.CurrentTierGroupIndex == 0)
		{
			int tutoValue = MBUserInfo.Instance.GetTutoValue(FM_TUTORIAL_DESCRIPTION.CurrentTierIndex);
			result.IsGradeUp = (num2 > tutoValue && seasonTierInfo2.SeasonRewardDic.Count > 0);
			result.CurrentTierGroupIndex = num2;
		}
		else if (result.CurrentTierGroupIndex > 0)
		{
			result.IsGradeUp = (num2 > result.CurrentTierGroupIndex && seasonTierInfo2.SeasonRewardDic.Count > 0);
			result.CurrentTierGroupIndex = num2;
		}
		return result;
	}

	/// <summary>
	/// For each group whose first tier scores at or below _point, sets the result to whether its
	/// key is 0, so the last such group decides. It returns true when no group qualifies. For
	/// example, groups 0 and 1 starting at 0 and 100 give true for 50 and false for 150.
	/// </summary>
	public bool IsTierBasebyPoint(int _point)
	{
		SeasonPassInfo seasonPass = MBUserInfo.Instance.SeasonPass;
		Dictionary<int, List<SeasonTierInfo>> seasonTierGroupDic = seasonPass.SeasonTierGroupDic;
		bool result = true;
		Dictionary<int, List<SeasonTierInfo>>.Enumerator enumerator = seasonTierGroupDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value[0].Score <= _point)
			{
				Debug.Log1("it.Current.Key : " + enumerator.Current.Key);
				if (enumerator.Current.Key == 0)
				{
					result = true;
				}
				else
				{
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Returns the first tier of the last group whose first score is at or below _point. When none
	/// qualifies it falls back to group 0's first tier, which needs a group keyed 0.
	/// </summary>
	public SeasonTierInfo GetTierBaseInfoByPoint(int _point)
	{
		SeasonPassInfo seasonPass = MBUserInfo.Instance.SeasonPass;
		Dictionary<int, List<SeasonTierInfo>> seasonTierGroupDic = seasonPass.SeasonTierGroupDic;
		SeasonTierInfo result = default(SeasonTierInfo);
		bool flag = true;
		Dictionary<int, List<SeasonTierInfo>>.Enumerator enumerator = seasonTierGroupDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value[0].Score <= _point)
			{
				result = enumerator.Current.Value[0];
				flag = false;
			}
		}
		if (flag)
		{
			result = seasonTierGroupDic[0][0];
		}
		return result;
	}

	/// <summary>
	/// For each qualifying group, picks the first tier of the next existing higher key, or the
	/// group's final tier when it is last in enumeration; the last qualifying group decides. With
	/// no qualifying group it uses group 1's first tier. For example, groups 0, 1 and 2 starting at
	/// 0, 100 and 300 with 150 points give group 2's first tier.
	/// </summary>
	public SeasonTierInfo GetTierMaxInfoByPoint(int _point)
	{
		SeasonPassInfo seasonPass = MBUserInfo.Instance.SeasonPass;
		Dictionary<int, List<SeasonTierInfo>> seasonTierGroupDic = seasonPass.SeasonTierGroupDic;
		SeasonTierInfo result = default(SeasonTierInfo);
		bool flag = true;
		int num = 0;
		Dictionary<int, List<SeasonTierInfo>>.Enumerator enumerator = seasonTierGroupDic.GetEnumerator();
		while (enumerator.MoveNext())
		{
			if (enumerator.Current.Value[0].Score <= _point)
			{
				flag = false;
				if (num == seasonTierGroupDic.Count - 1)
				{
					result = enumerator.Current.Value[enumerator.Current.Value.Count - 1];
				}
				else
				{
					int num2;
					// Counts up past gaps in the group keys until an existing key is found.
					for (num2 = enumerator.Current.Key + 1; !seasonTierGroupDic.ContainsKey(num2); num2++)
					{
					}
					result = seasonTierGroupDic[num2][0];
				}
			}
			num++;
		}
		if (flag)
		{
			result = seasonTierGroupDic[1][0];
		}
		return result;
	}

	public Dictionary<int, SeasonTierInfo> GetSeasonTierData()
	{
		return SeasonTierDic;
	}

	/// <summary>
	/// A tier index of 0 is replaced by 1 on this instance before being used as the key, so
	/// SeasonTierDic must hold that tier id.
	/// </summary>
	public SeasonTierInfo GetCurrentTier()
	{
		if (CurrentTierIndex == 0)
		{
			CurrentTierIndex = 1;
		}
		return SeasonTierDic[CurrentTierIndex];
	}

	/// <summary>
	/// Returns a new empty list when the current group key is absent, so callers always get a list.
	/// </summary>
	public List<SeasonTierInfo> GetCurrentTierGroup()
	{
		if (SeasonTierGroupDic.ContainsKey(CurrentTierGroupIndex))
		{
			return SeasonTierGroupDic[CurrentTierGroupIndex];
		}
		return new List<SeasonTierInfo>();
	}
}
