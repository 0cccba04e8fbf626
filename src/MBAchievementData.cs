/*
 * Keeps every achievement definition in a static dictionary keyed by id. GetDataById looks entries
 * up and returns null for an unknown id. LoadData first builds or updates entries from the
 * achievementlist asset array. It then applies matching achievemission_info server entries through
 * SetData, so the asset pass has to come first.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class MBAchievementData : MBMissionData
{
    private static Dictionary<int, MBAchievementData> s_dicData = new Dictionary<int, MBAchievementData>();

    public MissionKind      m_missonType;

    public MissionSceneLink m_missionLink;

    public static MBAchievementData GetDataById(int nID)
    {
        if (!s_dicData.ContainsKey(nID))
            return null;

        return s_dicData[nID];
    }

    public override void Set(SimpleJSON.JSONClass json)
    {
        base.Set(json);
        // Read as an int and cast straight to MissionSceneLink, after the base fields are set.
        m_missionLink   =           (MissionSceneLink) json["link"].AsInt;
    }

    /// <summary>
    /// missionlink 정보와 미션정보
    /// </summary>
    /// <param name="jsonData"></param>
    public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
    {
        JSONArray jsonArr = jsonAsset["achievementlist"].AsArray;
        if (s_dicData != null)
        {
            s_dicData.Clear();
        }

        for (int i = 0; i < jsonArr.Count; ++i)
        {
            JSONClass nodeAsset = jsonArr[i].AsObject;

            int nIdx = nodeAsset["id"].AsInt;
            if (!s_dicData.ContainsKey(nIdx))
            {
                MBAchievementData info = new MBAchievementData();
                info.Set(nodeAsset);
                s_dicData.Add(nIdx, info);
            }
            else
            {
                // Reached when achievementlist repeats an id. The later node is applied on top of
                // the existing entry.
                s_dicData[nIdx].Set(nodeAsset);
            }
        }

        JSONArray jsonArr2 = jsonData["achievemission_info"].AsArray;

        for (int i = 0; i < jsonArr2.Count; ++i)
        {
            MBAchievementData info = GetDataById(jsonArr2[i]["id"].AsInt);
            if (info == null)
            {
                Debug.LogWarning("No achievemission_info ID Error in parsing !!!");
                continue;
            }

            info.SetData(jsonArr2[i].AsObject);
        }
    }
}
