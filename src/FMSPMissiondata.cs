/*
 * Parses the "Special_Mission_Info" JSON array into a list of special missions held by a lazily
 * created singleton. LoadData clears that list, then adds one new object per element with its id,
 * title, description, completion and reward text, focus type, and a list of focus land numbers.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class FMSPMissiondata
{	
	#region Singleton
	static FMSPMissiondata _instance;
	
	public static FMSPMissiondata Instance()
	{
		if (_instance == null)
			_instance = new FMSPMissiondata ();
		
		return _instance;
	}
	#endregion
	
	public int m_nMissionId;
	public string m_strTitle;
	public string m_strComplete;
	public string m_strReward;
	public string m_strInfo;
	public int m_nFocusType;
	public List<int> m_bFocusLand;


	public List<FMSPMissiondata> m_listSPMissionData;

	public FMSPMissiondata()
	{
	}

	/// <summary>
	/// Keeps the same list instance when one exists, so references to it stay valid across reloads.
	/// </summary>
	public void DataInit()
	{
		if ( m_listSPMissionData == null )
		{
			m_listSPMissionData = new List<FMSPMissiondata>();
		}
		else
		{
			m_listSPMissionData.Clear();
		}
	}

	public static void LoadData(JSONNode jsonData)
	{
		Instance().DataInit();

		JSONArray sp_Mission = jsonData["Special_Mission_Info"].AsArray;
		
		for (int i = 0; i < sp_Mission.Count; ++i)
		{
			JSONClass data = sp_Mission[i].AsObject;
			FMSPMissiondata _MissionData = new FMSPMissiondata();
			_MissionData.m_nMissionId = data["id"].AsInt;
			_MissionData.m_strTitle = data["title"];
			_MissionData.m_strComplete = data["complete"];
			_MissionData.m_strReward = data["reward"];
			_MissionData.m_strInfo = data["title_desc"];
			_MissionData.m_nFocusType = data["focustype"].AsInt;
			_MissionData.m_bFocusLand = new List<int>();
			string focusland = data["focusland"];
			// Splits on commas, spaces and slashes and drops empty pieces, so "3, 5/7" gives [3,
			// 5, 7]. int.Parse throws FormatException on any non-numeric piece, which ends the
			// load partway, with earlier missions already in the list.
			string[] split = focusland.Split (new char[] { ',', ' ', '/' }, StringSplitOptions.RemoveEmptyEntries);
			for (int j=0; j<split.Length; j++)
			{				
				_MissionData.m_bFocusLand.Add( int.Parse(split[j]));
			}
			Instance().m_listSPMissionData.Add(_MissionData);
		}
	}
}
