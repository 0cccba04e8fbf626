/*
 * Loads per-level user data from the JSON "userlevel" array into a static dictionary keyed by
 * level. Each entry holds its exp and bg values and a reward table.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class UserLevelData
{
    public int level = 0;
    public int exp = 0;
    public int bg = 0;
    /// <summary>
    /// Maps gift id to count and is filled by MBUserLevelData.LoadData.
    /// </summary>
    public Dictionary<int, int> rewardDic = new Dictionary<int, int>();
}

public class MBUserLevelData
{
    public static Dictionary<int, UserLevelData> dicUserLevelData = new Dictionary<int, UserLevelData>();

    public MBUserLevelData()
    {

    }

    public static void LoadData(JSONNode jsonData)
    {
        if (dicUserLevelData != null)
        {
            dicUserLevelData.Clear();
        }
        else
        {
            dicUserLevelData = new Dictionary<int, UserLevelData>();
        }

        var arrayData = jsonData["userlevel"].AsArray;
        for (int i = 0; i < arrayData.Count; ++i)
        {
            var childData = arrayData[i].AsObject;

            UserLevelData userLevelData = new UserLevelData();
            userLevelData.level = childData["level"].AsInt;
            userLevelData.exp = childData["exp"].AsInt;
            userLevelData.bg = childData["bg"].AsInt;
            userLevelData.rewardDic.Clear();

            // Reads the pairs gift_1/count_1 through gift_5/count_5. A pair is kept only when both
            // values are positive, and a repeated gift id keeps its first count.
            for (int j = 1; j < 6; ++j)
            {
                int gift = childData[string.Format("gift_{0}", j)].AsInt;
                int count = childData[string.Format("count_{0}", j)].AsInt;
                if (0 < gift && 0 < count)
                {
                    if (false == userLevelData.rewardDic.ContainsKey(gift))
                    {
                        userLevelData.rewardDic.Add(gift, count);
                    }
                }
            }
            // A level that appears twice keeps its first row.
            if (false == dicUserLevelData.ContainsKey(userLevelData.level))
            {
                dicUserLevelData.Add(userLevelData.level, userLevelData);
            }
        }
    }
}
