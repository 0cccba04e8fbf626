/*
 * Loads two reward tables, "normalbox" and "higherbox", from JSON into shared static lists of
 * MBRewardInfo, one list per table. Each LoadData call empties both lists before refilling them,
 * so they hold only the latest data, in the same order as the JSON arrays.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBGiftRewardData {
	public static List<MBRewardInfo> normalRandoms = new List<MBRewardInfo>();
	public static List<MBRewardInfo> higherRandoms = new List<MBRewardInfo>();

	public static void LoadData(SimpleJSON.JSONNode jsonData)
	{
		normalRandoms.Clear ();
		higherRandoms.Clear ();

		SimpleJSON.JSONArray normalrandom = jsonData["normalbox"].AsArray;
		for (int i = 0; i < normalrandom.Count; i++	)
		{
			SimpleJSON.JSONClass tutoData = normalrandom[i].AsObject;
			MBRewardInfo data = new MBRewardInfo();
			// The reward number is cast to MB_SHOP_TYPE_ITEM as it stands, without conversion.
			data.itemType = (MB_SHOP_TYPE_ITEM)tutoData ["reward"].AsInt;
			data.amount = tutoData ["amount"].AsInt;
			normalRandoms.Add(data);
		}

		SimpleJSON.JSONArray higherrandom = jsonData["higherbox"].AsArray;
		for (int i = 0; i < higherrandom.Count; i++	)
		{
			SimpleJSON.JSONClass tutoData = higherrandom[i].AsObject;
			MBRewardInfo data = new MBRewardInfo();
			data.itemType = (MB_SHOP_TYPE_ITEM)tutoData ["reward"].AsInt;
			data.amount = tutoData ["amount"].AsInt;
			higherRandoms.Add(data);
		}
	}
}
