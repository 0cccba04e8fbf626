/*
 * Reads a JSON node into star point totals and update values, plus two parallel arrays holding
 * each entry's point and multiplier from "arr_update_point_multipe".
 */
using UnityEngine;
using SimpleJSON;

public class StarPointInfo
{
    public int m_reward_cnt;
    public int m_total;
    public int m_update_total_point;
    public int m_update_point;
    public int m_update_multiple;
    public int[] StarPoints;
    public int[] PointMultiplies;

    public StarPointInfo(JSONNode node)
    {
        m_reward_cnt = node["reward_cnt"].AsInt;
        m_total = node["total"].AsInt;
        m_update_total_point = node["update_total_point"].AsInt;
        m_update_point = node["update_point"].AsInt;
        m_update_multiple = node["update_multiple"].AsInt;

        // Both arrays take the entry count, so index i refers to the same entry in each.
        JSONArray StarPointDatas = node["arr_update_point_multipe"].AsArray;
        StarPoints = new int[StarPointDatas.Count];
        PointMultiplies = new int[StarPointDatas.Count];
        for (int i = 0; i < StarPointDatas.Count; i++)
        {
            JSONNode inob = StarPointDatas[i];
            if(inob == null)
            {
                // A null entry is skipped, leaving 0 at that index in both arrays.
                continue;
            }

            StarPoints[i] = inob["update_point"].AsInt;
            PointMultiplies[i] = inob["multiple"].AsInt;
        }              
    }
}
