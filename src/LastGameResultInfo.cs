/*
 * Reads the summary of the last finished game from JSON, including win and friend flags stored as
 * 1 or 0 and a list of reward cards.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public struct LastGameResultInfo
{
	public int GameMode;

	public int MemberCount;

	public int Rank;

	public int Rating;

	public int Score;

	public int Exp;

	public int Con;

	public long GameMoney;

	public bool IsWin;

	public bool IsFriend;

	public DateTime EndedTime;

	public List<MBInfoCard> RewardCardList;

	public static LastGameResultInfo ConvertFromJson(JSONNode _json)
	{
		LastGameResultInfo result = new LastGameResultInfo
		{
			GameMode = _json["mode"].AsInt,
			MemberCount = _json["mem_cnt"].AsInt,
			Rank = _json["rank"].AsInt,
			Rating = _json["rating_pt"].AsInt,
			Score = _json["season_pt"].AsInt,
			Exp = _json["exp"].AsInt,
			Con = _json["kon"].AsInt,
			GameMoney = _json["gamemoney"].AsLong,
			IsWin = (_json["is_win"].AsInt == 1),
			IsFriend = (_json["is_fri"].AsInt == 1),
			EndedTime = MBUtil.ConvertDateToKoreaTime(_json["end_time"].AsDouble),
			RewardCardList = new List<MBInfoCard>()
		};
		JSONArray asArray = _json["bd"].AsArray;
		for (int i = 0; i < asArray.Count; i++)
		{
			// Each bd entry becomes an MBInfoCard with its id, cnt stored in m_nExp and kon stored
			// in m_nMaxRewardAmount. m_objCard is looked up by the same id.
			MBInfoCard item = new MBInfoCard
			{
				m_nId = asArray[i]["id"].AsInt,
				m_nExp = asArray[i]["cnt"].AsInt,
				m_nAddExpValue = 0,
				m_nMaxRewardAmount = asArray[i]["kon"].AsInt,
				m_objCard = MBCard.GetCardById(asArray[i]["id"].AsInt)
			};
			result.RewardCardList.Add(item);
		}
		return result;
	}
}
