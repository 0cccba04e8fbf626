/*
 * Parses gold-label collections, where each collection lists landmark buildings with a required
 * grade and level. ConvertFromJson counts the buildings the user owns a deck for and the owned
 * cards that meet the requirements. It combines those counts with the server's user_reward flag to
 * produce a reward state. Reward entries of the same type are summed. Building parsing reads
 * MBUserInfo.Instance, so user data must be loaded before calling it.
 */
using System.Collections.Generic;
using SimpleJSON;

public struct GoldLabelBuildingData
{
	public int LandMarkID;

	public MB_CARD_GRADE Grade;

	public int Level;

	public bool HasCardDeck;

	public static GoldLabelBuildingData ConvertFromJson(JSONNode _json)
	{
		GoldLabelBuildingData result = new GoldLabelBuildingData
		{
			LandMarkID = _json["id"].AsInt,
			Grade = (MB_CARD_GRADE)(_json["grade"].AsInt - 1),
			Level = _json["level"].AsInt,
			HasCardDeck = MBUserInfo.Instance.HasCardDeck(_json["id"].AsInt)
		};
		return result;
	}
}
public struct GoldLabelCollectionInfo
{
	public int GoldLabelIndex;

	public string CollectionTitle;

	public GOLDLABEL_COLLECTION_STATE UserRewardState;

	public Dictionary<int, GoldLabelBuildingData> BuildingDataDic;

	public Dictionary<MB_SHOP_TYPE_ITEM, int> RewardDic;

	public static GoldLabelCollectionInfo ConvertFromJson(JSONNode _json)
	{
		GoldLabelCollectionInfo result = new GoldLabelCollectionInfo
		{
			GoldLabelIndex = _json["idx"].AsInt,
			CollectionTitle = (string)_json["title"],
			UserRewardState = GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE,
			BuildingDataDic = new Dictionary<int, GoldLabelBuildingData>(),
			RewardDic = new Dictionary<MB_SHOP_TYPE_ITEM, int>()
		};
		// num counts buildings whose owned card meets the level and grade. num2 counts buildings
		// with a card deck.
		int num = 0;
		int num2 = 0;
		JSONArray asArray = _json["bd_list"].AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			GoldLabelBuildingData goldLabelBuildingData = GoldLabelBuildingData.ConvertFromJson(asArray[i]);
			// Add throws on a repeated building id.
			result.BuildingDataDic.Add(goldLabelBuildingData.LandMarkID, goldLabelBuildingData);
			if (goldLabelBuildingData.HasCardDeck)
			{
				num2++;
			}
			MBInfoCard cardInfoById = MBUserInfo.Instance.GetCardInfoById(goldLabelBuildingData.LandMarkID);
			if (cardInfoById != null && cardInfoById.m_nLevel >= goldLabelBuildingData.Level && cardInfoById.grade >= goldLabelBuildingData.Grade)
			{
				num++;
			}
		}
		int num3 = _json["user_reward"].AsInt;
		// For user_reward 0, meeting both counts for all buildings gives BEFORE_REWARD, otherwise
		// READY. For example, 3 buildings with 3 decks and 2 qualifying cards gives READY. Values
		// other than 0 or 1 keep the initial REWARD_COMPLETE.
		if (num3 == 0)
		{
			if (num2 == result.BuildingDataDic.Count)
			{
				result.UserRewardState = ((num == result.BuildingDataDic.Count) ? GOLDLABEL_COLLECTION_STATE.BEFORE_REWARD : GOLDLABEL_COLLECTION_STATE.READY);
			}
			else if (num2 < result.BuildingDataDic.Count)
			{
				result.UserRewardState = GOLDLABEL_COLLECTION_STATE.READY;
			}
		}
		else if (num3 == 1)
		{
			result.UserRewardState = GOLDLABEL_COLLECTION_STATE.REWARD_COMPLETE;
		}
		asArray = _json["reward_list"].AsArray;
		for (int j = 0; j < asArray.Count; j++)
		{
			// Repeated reward types add their counts together. For example, counts 10 and 5 of one
			// type give 15.
			if (result.RewardDic.ContainsKey((MB_SHOP_TYPE_ITEM)asArray[j]["type"].AsInt))
			{
				result.RewardDic[(MB_SHOP_TYPE_ITEM)asArray[j]["type"].AsInt] += asArray[j]["count"].AsInt;
			}
			else
			{
				result.RewardDic.Add((MB_SHOP_TYPE_ITEM)asArray[j]["type"].AsInt, asArray[j]["count"].AsInt);
			}
		}
		return result;
	}
}
