/*
 * Keeps one mission definition per id in a private static dictionary. LoadData fills it from the
 * "Mission_Info" array, and callers read entries back by id or by GAME_LAND_MISSION value. Set
 * makes the type the id itself cast to the enum, so both lookups use the same key.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;

[System.Serializable]
public class MBLandMissionData
{
    private static Dictionary<int, MBLandMissionData> s_dicLandMission = new Dictionary<int, MBLandMissionData>();

    private int m_nDataId;
    private GAME_LAND_MISSION m_eType;
    private string m_strName;
    private string m_strReward;
    private int m_nSkillIconID;

    public int nDataId { get { return m_nDataId; } }
    public string strName { get { return m_strName; } }
    public string strReward { get { return m_strReward; } }
    public GAME_LAND_MISSION eType { get { return m_eType; } }
    public int nSkillIconID { get { return m_nSkillIconID; } }


    /// <summary>
    /// Returns null rather than throwing when the id was not loaded.
    /// </summary>
    public static MBLandMissionData GetLandMissionByID(int nID)
    {
        if (!s_dicLandMission.ContainsKey(nID))
        {
            return null;
        }

        return s_dicLandMission[nID];
    }

    public static MBLandMissionData GetLandMissionByType(GAME_LAND_MISSION eType)
    {
        if (!s_dicLandMission.ContainsKey((int)eType))
        {
            return null;
        }

        return s_dicLandMission[(int)eType];
    }

    public void Set(JSONClass jsonChar)
    {
        m_nDataId = jsonChar["id"].AsInt;
        m_eType = (GAME_LAND_MISSION)m_nDataId;
        m_strName = (string)jsonChar["name"];
        m_strReward = (string)jsonChar["reward"];
        m_nSkillIconID = jsonChar["icon"].AsInt;
    }

    public static void LoadData(JSONNode json)
    {

        if (s_dicLandMission != null)
            s_dicLandMission.Clear();


        JSONArray itJson = json["Mission_Info"].AsArray;
        for (int i = 0; i < itJson.Count; i++)
        {
            JSONClass jsonD = itJson[i].AsObject;

            int n_key = jsonD["id"].AsInt;

            // A repeated id does not add a new entry: the later JSON object overwrites the fields
            // of the instance already stored, so references handed out earlier see the new values.
            if (!s_dicLandMission.ContainsKey(n_key))
            {
                MBLandMissionData landMission = new MBLandMissionData();
                landMission.Set(jsonD);
                s_dicLandMission.Add(n_key, landMission);
            }
            else
                s_dicLandMission[n_key].Set(jsonD);
            
        }
    }
}
