/*
 * Links a player's event mission entry to a shared mission definition and stores the entry's start
 * and end timestamps. MBEventMissionData keeps definitions in a static dictionary keyed by id;
 * they are added or updated from eventlist and then refined from event_info. MBInfoEventMission
 * looks up its definition lazily by m_dataId.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBInfoEventMission : MBInfoMission
{
	public MBEventMissionData m_objData = null;
	public long startTimeStamp;        
	public long endTimeStamp;

	public MBInfoEventMission(SimpleJSON.JSONNode jsonData) {
		SetData(jsonData);
	}
	
	/// <summary>
	/// Resolves the definition on the first call and caches it; while no definition with m_dataId
	/// is loaded, this returns null and retries on the next call.
	/// </summary>
	public MBEventMissionData GetData()
	{
		if (m_objData == null)
		{
			m_objData = MBEventMissionData.GetDataById(m_dataId);
		}

		return m_objData;
	}
	
	public override MBMissionData GetMissionData()
	{
		return GetData();
	}

	public override void SetData (SimpleJSON.JSONNode jsonData)
	{
		base.SetData (jsonData);

		// start_date and end_date arrive as strings; a non-numeric value makes Convert.ToInt64
		// throw FormatException.
		startTimeStamp = System.Convert.ToInt64((string)jsonData["start_date"]);
		endTimeStamp = System.Convert.ToInt64((string)jsonData["end_date"]);
	}
}

public class MBEventMissionData : MBMissionData
{
	public MBEventMissionData()
	{
	}

	public override void SetData(SimpleJSON.JSONClass json)
	{
		base.SetData(json);
	}
	
	static Dictionary<int, MBEventMissionData> s_dicData			= new Dictionary<int, MBEventMissionData>();
	
	public static MBEventMissionData GetDataById(int nID)
	{
		if (!s_dicData.ContainsKey(nID))
			return null;
		return s_dicData[nID];
	}
	
	public static void LoadData(SimpleJSON.JSONNode jsonAsset, SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray arrData = jsonAsset["eventlist"].AsArray;
		
		for (int i = 0; i < arrData.Count; i++)
		{
			SimpleJSON.JSONClass objData = arrData[i].AsObject;
			
			int nID = objData["id"].AsInt;
			
			if (!s_dicData.ContainsKey(nID))
			{
				MBEventMissionData mission = new MBEventMissionData();
				mission.Set(objData);
				s_dicData.Add(nID, mission);
			}
			else
			{
				s_dicData[nID].Set(objData);
			}
		}

		SimpleJSON.JSONArray arrDataInfo = jsonData["event_info"].AsArray;
		
		for (int i=0; i<arrDataInfo.Count; i++){
			
			MBEventMissionData objData = GetDataById( arrDataInfo[i]["id"].AsInt);
			
			if( objData == null ) {
				
				// Info for an unknown id is logged and skipped.
				Debug.LogError("No Dice ID Error in parsing !!!");
				continue;
			}
			
			objData.SetData( arrDataInfo[i].AsObject );
		}
	}
}
