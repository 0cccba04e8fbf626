/*
 * Builds a static table of weekly missions, keyed by id, in two passes. LoadData first creates or
 * refreshes one record per id from the text asset's "missionlist" array through Set, then passes
 * each "weeklymission_info" entry to SetData on the record with the same id, so the text pass has
 * to run first. GetDataById reads that shared table.
 */
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// Weekly mission table: texts from the Mission text asset ("missionlist"), goals and rewards from
/// weeklymissionlist ("weeklymission_info").
/// </summary>
public class MBWeeklyMissionData : MBMissionData
{
    public MissionSceneLink m_missionLink;

    public static MBWeeklyMissionData GetDataById(int nID)
    {
        // An unknown id gives null rather than the KeyNotFoundException the indexer would throw.
        if (false == s_dicData.ContainsKey(nID))
            return null;

        return s_dicData[nID];
    }

    public override void Set(JSONClass json)
    {
        base.Set(json);

        m_missionLink = (MissionSceneLink)json["link"].AsInt;
    }

    /// <summary>
    /// Text first, then numbers, which only apply to ids that have a text record.
    /// </summary>
    public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
    {
        JSONArray jsonAssetArray = jsonAsset["missionlist"].AsArray;

        // Clearing drops every record from an earlier load, so after a reload only ids in this
        // text asset remain.
        s_dicData.Clear();

        for (int i = 0; i < jsonAssetArray.Count; ++i)
        {
            JSONClass jsonRecord = jsonAssetArray[i].AsObject;

            int id = jsonRecord["id"].AsInt;

            if (false == s_dicData.ContainsKey(id))
            {
                MBWeeklyMissionData newData = new MBWeeklyMissionData();
                newData.Set(jsonRecord);
                s_dicData.Add(id, newData);
            }
            else
            {
                // A repeated id does not add a second record: Set runs again on the existing one,
                // so the later entry's fields overwrite the earlier ones.
                s_dicData[id].Set(jsonRecord);
            }
        }

        JSONArray jsonDataArray = jsonData["weeklymission_info"].AsArray;

        for (int i = 0; i < jsonDataArray.Count; ++i)
        {
            MBWeeklyMissionData Data = GetDataById(jsonDataArray[i]["id"].AsInt);

            // An id with no text record is logged and skipped, so the number pass never creates a
            // record.
            if (null == Data)
            {
                Debug.LogError("No weekly mission ID in parsing : " + jsonDataArray[i]["id"].AsInt);
                continue;
            }

            Data.SetData(jsonDataArray[i].AsObject);
        }
    }

    private static Dictionary<int, MBWeeklyMissionData> s_dicData = new Dictionary<int, MBWeeklyMissionData>();
}
