/*
 * Holds daily mission definitions and the per-user mission entries that point to them.
 * MBDailyMissionData keeps every definition in a static dictionary keyed by id. LoadData fills it
 * in two passes: records from the "missionlist" text table create or update entries through Set,
 * then records from "dayilymission_info" add numeric fields through SetData. MBInfoDailyMission
 * looks up its definition by m_dataId the first time it is asked and caches it.
 */
using System.Collections.Generic;
using SimpleJSON;

public class MBInfoDailyMission : MBInfoMission
{
    public MBDailyMissionData m_objData;

    public MBInfoDailyMission(JSONNode jsonData)
    {
        SetData(jsonData);
    }

    public MBDailyMissionData GetData()
    {
        // The lookup is retried on each call until it returns a definition, because a null result
        // is not cached.
        if (m_objData == null)
        {
            m_objData = MBDailyMissionData.GetDataById(m_dataId);
        }

        return m_objData;
    }

    public override MBMissionData GetMissionData()
    {
        return GetData();
    }
}

public class MBDailyMissionData : MBMissionData
{
    public int m_day;
    public MissionKind m_missonType;
    public MissionSceneLink m_missionLink;

    public static MBDailyMissionData GetDataById(int nID)
    {
        // Returns null for an unknown id, so callers must check for null.
        if (false == s_dicData.ContainsKey(nID))
            return null;

        return s_dicData[nID];
    }

    public override void Set(JSONClass json)
    {
        base.Set(json);

        // The "link" value is stored as an integer cast to MissionSceneLink.
        m_missionLink = (MissionSceneLink)json["link"].AsInt;
    }

    public override void SetData(JSONClass json)
    {
        base.SetData(json);

        m_day = json["day"].AsInt;
    }


    public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
    {
        JSONArray jsonAssetArray = jsonAsset["missionlist"].AsArray;

        // Clearing first means a reload replaces all earlier definitions. Right after clearing,
        // the update branch below is reached only when an id appears twice in the array; the later
        // record is then applied over the same object.
        if (s_dicData != null)
            s_dicData.Clear();

        for (int i = 0; i < jsonAssetArray.Count; ++i)
        {
            JSONClass jsonRecord = jsonAssetArray[i].AsObject;

            int id = jsonRecord["id"].AsInt;

            if (false == s_dicData.ContainsKey(id))
            {
                MBDailyMissionData newData = new MBDailyMissionData();
                newData.Set(jsonRecord);
                s_dicData.Add(id, newData);
            }
            else
            {
                s_dicData[id].Set(jsonRecord);
            }
        }

        // Second pass: numeric data is applied only to ids created in the first pass, and unknown
        // ids are logged and skipped.
        JSONArray jsonDataArray = jsonData["dayilymission_info"].AsArray;

        for (int i = 0; i < jsonDataArray.Count; ++i)
        {
            MBDailyMissionData Data = GetDataById(jsonDataArray[i]["id"].AsInt);

            if (null == Data)
            {
                Debug.LogError("No Dice ID Error in parsing !!! : " + jsonDataArray[i]["id"].AsInt);
                continue;
            }

            Data.SetData(jsonDataArray[i].AsObject);
        }
    }

    private static Dictionary<int, MBDailyMissionData> s_dicData = new Dictionary<int, MBDailyMissionData>();
}
