/*
 * Pairs a player's friend mission progress with a shared definition. MBInfoFriendMission stores
 * progress in step: any nonzero step counts as complete, step 2 also marks the mission rewarded,
 * and readCount tracks whether the player has seen it. MBFriendMissionData.LoadData rebuilds the
 * definition dictionary from friendmissionlist on each call and then applies friend_mission_info
 * by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBInfoFriendMission : MBInfoMission
{
	public MBFriendMissionData m_objData;
	public int step;
	public long endtime;

	public int readCount;



	public MBInfoFriendMission(int id, int step, int count)
	{
		m_dataId = id;
		m_count = count;
		this.step = step;

		if(step == 2)
		{
			m_isRewarded = true;
		}else
		{
			m_isRewarded = false;
		}

		// For steps 1 and 2 the count is raised to the definition's maximum, so the definitions
		// must be loaded before this constructor runs.
		if(step == 1 || step == 2)
		{
			m_count = GetData().m_maxCount;
		}
	}
	
	/// <summary>
	/// Caches the first successful lookup. LoadData replaces the dictionary's objects, so a
	/// reference cached before a reload keeps the older definition.
	/// </summary>
	public MBFriendMissionData GetData()
	{
		if (m_objData == null)
		{
			m_objData = MBFriendMissionData.GetDataById(m_dataId);
		}
		return m_objData;
	}

	/// <summary>
	/// True only when an end time is set (positive) and already past; an endtime of 0 means no
	/// deadline.
	/// </summary>
	public bool IsTimeover
	{
		get
		{
			// ended && current time

			return 0 < endtime 
					&& endtime < MBUtil.UnixTimeNow();
		}
	}

	public override bool IsComplete
	{
		get
		{
			return step != 0;
		}
	}
	
	public override MBMissionData GetMissionData()
	{
		return GetData();
	}
}

public class MBFriendMissionData : MBMissionData
{
	public long time;

	public MBFriendMissionData()
	{
	}
	

	static Dictionary<int, MBFriendMissionData> s_dicData = new Dictionary<int, MBFriendMissionData>();
	
	public static MBFriendMissionData GetDataById(int nID)
	{
		if (!s_dicData.ContainsKey(nID))
			return null;
		return s_dicData[nID];
	}

	public override void SetData(SimpleJSON.JSONClass json) {

		base.SetData(json);

		time = json["expire_day"].AsInt;
	}
	
	public static void LoadData(SimpleJSON.JSONNode jsonAsset, SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray arrData = jsonAsset["friendmissionlist"].AsArray;
		
		// Clearing first means the else branch below only runs for an id repeated within the same
		// list.
		if (s_dicData != null)
			s_dicData.Clear();

		for (int i = 0; i < arrData.Count; i++)
		{
			SimpleJSON.JSONClass objData = arrData[i].AsObject;
			
			int nID = objData["id"].AsInt;
			
			if (!s_dicData.ContainsKey(nID))
			{
				MBFriendMissionData mission = new MBFriendMissionData();
				mission.Set(objData);
				s_dicData.Add(nID, mission);
			}
			else
			{
				s_dicData[nID].Set(objData);
			}
		}

		SimpleJSON.JSONArray arrDataInfo = jsonData["friend_mission_info"].AsArray;
		
		for (int i=0; i<arrDataInfo.Count; i++){
			
			MBFriendMissionData objData = GetDataById( arrDataInfo[i]["id"].AsInt);
			
			if( objData == null ) {
				
				Debug.LogError("No Dice ID Error in parsing !!!");
				continue;
			}
			
			objData.SetData( arrDataInfo[i].AsObject );
		}
	}
}
