/*
 * Builds an in-memory list of challenge missions from a JSON payload and keeps it on a lazily
 * created singleton. LoadData empties the singleton's list, then adds one new instance per element
 * of the "Challenge_Misson_Info" array, copying id, title, focus type, nation counts, completion
 * text and reward text.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FMComMissionData
{	
	#region Singleton
	static FMComMissionData _instance = null;
	
	public static FMComMissionData Instance()
	{
		if (_instance == null)
			_instance = new FMComMissionData ();
		
		return _instance; 
	}
	#endregion

	public int m_nMissionId;
	public string m_strTitle;
	public int m_nFocusType;
	public int m_nNationCnt;
	public int m_nNationRepeatCnt;
	public string m_strComplete;
	public string m_strReward;

	public List<FMComMissionData> m_listComMissionData;

	public FMComMissionData()
	{
	}

	/// <summary>
	/// Reuses an existing list instead of replacing it, so code already holding a reference to it
	/// sees the refill; LoadData calls this before every load.
	/// </summary>
	public void DataInit()
	{
		if ( m_listComMissionData == null )
		{
			m_listComMissionData = new List<FMComMissionData>();
		}
		else
		{
			m_listComMissionData.Clear();
		}
	}

	public static void LoadData(JSONNode jsonData)
	{
		Instance().DataInit();

		JSONArray chl_Mission = jsonData["Challenge_Misson_Info"].AsArray;
		for (int i = 0; i < chl_Mission.Count; ++i)
		{
			JSONClass data = chl_Mission[i].AsObject;
			// Each element becomes its own object whose list field stays null; only the
			// singleton's list holds the results, in the array's order.
			FMComMissionData _ComMissionData = new FMComMissionData();
			_ComMissionData.m_nMissionId = data["id"].AsInt;
			_ComMissionData.m_strTitle = data["title"];
			_ComMissionData.m_nFocusType = data["focustype"].AsInt;
			_ComMissionData.m_nNationCnt = data["nationcnt"].AsInt;
			_ComMissionData.m_nNationRepeatCnt = data["nationrepeatcnt"].AsInt;
			_ComMissionData.m_strComplete = data["complete"];
			_ComMissionData.m_strReward = data["reward"];
			
			Instance().m_listComMissionData.Add(_ComMissionData);
		}
	}
}
