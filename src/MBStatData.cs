/*
 * Holds stat names and descriptions in a static list indexed by MB_CHARACTER_STAT value, rebuilt
 * by LoadData from the JSON "statlist" array.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class MBStatData
{
    public static List<MBStatData> s_statData = new List<MBStatData>();
    public string name;
    public string info;

    public MBStatData(string name,string info)
    {
        this.name = name;
        this.info = info;
    }

    public static MBStatData GetStatData(MB_CHARACTER_STAT eStat)
    {
        // An enum value at or past the loaded count returns null instead of throwing.
        if (s_statData.Count <= (int)eStat)
            return null;

        return s_statData[(int)eStat];
    }

    public void Set(string name, string info)
    {
        this.name = name;
        this.info = info;
    }


    public static void LoadData(JSONNode json)
    {
        var arrayData = json["statlist"].AsArray;

        if (s_statData != null)
        {
            // After Clear the loop appends one entry per array element, so index i holds
            // statlist[i].
            s_statData.Clear();
        }
        else
        {
            s_statData = new List<MBStatData>();
        }

        for (int i = 0; i < arrayData.Count; ++i)
        {
            var childData = arrayData[i].AsObject;

            if (s_statData.Count <= i)
            {
                s_statData.Add(new MBStatData(childData["name"], childData["info"]));
            }
            else
            {
                s_statData[i].Set(childData["name"], childData["info"]);
            }
        }
    }
}
