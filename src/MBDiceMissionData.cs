/*
 * Keeps mission definitions in a static dictionary keyed by id. LoadData adds or updates one
 * definition per achievementlist entry, then applies achievemission_info entries to matching ids.
 * Entries are never removed, so ids from earlier loads stay available.
 */
using System.Collections.Generic;
using UnityEngine;


public class MBDiceMissionData : MBMissionData
{
	public MBDiceMissionData()
	{
	}


	static Dictionary<int, MBDiceMissionData> s_dicData = new Dictionary<int, MBDiceMissionData>();

	/// <summary>
	/// Returns null for unknown ids.
	/// </summary>
	public static MBDiceMissionData GetDataById(int nID)
	{
		if (!s_dicData.ContainsKey(nID))
			return null;

		return s_dicData[nID];
	}
	
	public static void LoadData(SimpleJSON.JSONNode jsonAsset, SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray arrData = jsonAsset["achievementlist"].AsArray;
		
		for (int i = 0; i < arrData.Count; i++)
		{
			SimpleJSON.JSONClass objData = arrData[i].AsObject;

			int nID = objData["id"].AsInt;
			
			if (!s_dicData.ContainsKey(nID))
			{
				MBDiceMissionData mission = new MBDiceMissionData();
				mission.Set(objData);
				s_dicData.Add(nID, mission);
			}
			else
			{
				s_dicData[nID].Set(objData);
			}
		}

		SimpleJSON.JSONArray arrDataInfo = jsonData["achievemission_info"].AsArray;

		for (int i=0; i<arrDataInfo.Count; i++){
			
			MBDiceMissionData objData = GetDataById( arrDataInfo[i]["id"].AsInt);
			
			if( objData == null ) {
				
				// Info for an id absent from the asset list only triggers a warning and is
				// skipped.
				Debug.LogWarning("No achievemission_info ID Error in parsing !!!");
				continue;
			}
			
			objData.SetData( arrDataInfo[i].AsObject );
		}
	}
}
