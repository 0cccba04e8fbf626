/*
 * Loads emoticon entries from the emoticon JSON array into the static list l_EmoData, replacing
 * whatever an earlier load left there.
 */
using UnityEngine;
using System.Collections.Generic;

public class MbEmoData
{
	public int m_nIdx;
	public int m_charIdx;
	public int m_balloonType;
	public int m_EmoticonIdx;
	public string m_aniName;
	public string m_text;

	public bool	m_bUse;
}


public class MBEmoticonData : MonoBehaviour {

	public static List<MbEmoData>	l_EmoData = new List<MbEmoData>();
		
	public static void LoadData(SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray arrData = jsonData["emoticon"].AsArray;
		
		if (l_EmoData != null)
			l_EmoData.Clear();

		for (int i = 0; i < arrData.Count; i++)
		{
			SimpleJSON.JSONClass objData = arrData[i].AsObject;
			
			MbEmoData data = new MbEmoData();

			// The JSON key balloonidx fills m_EmoticonIdx.
			data.m_nIdx = 		objData["idx"].AsInt;
			data.m_charIdx = 	objData["charidx"].AsInt;
			data.m_balloonType = objData["balloontype"].AsInt;
			data.m_EmoticonIdx = objData["balloonidx"].AsInt;
			data.m_aniName = 	objData["aniname"];
			data.m_text = 		objData["text"];

			// Only a use value of 1 marks the entry usable; any other value leaves it unused.
			int useFlag = objData["use"].AsInt;

			if(useFlag == 1)
			{
				data.m_bUse = true;

			}else
			{
				data.m_bUse = false;
			}

			l_EmoData.Add(data);
		}
	}	
}
