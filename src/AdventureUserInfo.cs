/*
 * Holds one participant's adventure data: the deck's character indices, start and end times,
 * remaining time and success percentage. It is built either from server JSON or from values the
 * caller already has.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public struct AdventureUserInfo
{
	public List<long> CharacterIndexList;

	public DateTime AdventureStartTime;

	public DateTime AdventureEndedTime;

	public TimeSpan RemainTime;

	public int SuccessPct;

	public static AdventureUserInfo ConvertFromJson(JSONNode _json)
	{
		AdventureUserInfo result = new AdventureUserInfo
		{
			CharacterIndexList = new List<long>(),
			AdventureStartTime = MBUtil.ConvertDateToKoreaTime(_json["advt_start_time"].AsLong),
			AdventureEndedTime = MBUtil.ConvertDateToKoreaTime(_json["advt_end_time"].AsLong),
			RemainTime = TimeSpan.FromSeconds(_json["advt_remain_ticktime"].AsDouble),
			SuccessPct = _json["success_pct"].AsInt
		};
		JSONArray asArray = _json["deck_list"].AsArray;
		// A missing deck_list yields a null array, which the loop condition checks, leaving the
		// list empty.
		for (int i = 0; asArray != null && i < asArray.Count; i++)
		{
			result.CharacterIndexList.Add(asArray[i].AsLong);
		}
		return result;
	}

	/// <summary>
	/// RemainTime is left at zero here. _nSuccessPoint is stored as SuccessPct, and the caller's
	/// array must not be null.
	/// </summary>
	public static AdventureUserInfo CreateFromData(JSONArray _charArray, DateTime _startTime, DateTime _endTime, int _nSuccessPoint)
	{
		AdventureUserInfo result = new AdventureUserInfo
		{
			CharacterIndexList = new List<long>(),
			AdventureStartTime = _startTime,
			AdventureEndedTime = _endTime,
			SuccessPct = _nSuccessPoint
		};
		for (int i = 0; i < _charArray.Count; i++)
		{
			result.CharacterIndexList.Add(_charArray[i].AsLong);
		}
		return result;
	}
}
