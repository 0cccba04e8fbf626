/*
 * Holds the day event entries from the "day_event" array in a static list. LoadData clears the
 * list and appends one entry per element, in array order. A null table leaves the current list as
 * it is.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class MBDayEventData
{
    public int dayEventId;
    public string desc;
    public static List<MBDayEventData> listData = new List<MBDayEventData>(); 

    public MBDayEventData() { }
    public MBDayEventData(JSONNode jsonNode)
    {
        SetData(jsonNode);
    }

    public void SetData(JSONNode jsonNode)
    {
        if (jsonNode == null)
        {
            return;
        }

        // A missing "id" reads as 0 through AsInt.
        dayEventId = jsonNode["id"].AsInt;
        desc = jsonNode["desc"];
    }

    public static void LoadData(JSONNode jsonNode)
    {
        if (jsonNode == null)
        {
            return;
        }
        // Clearing first means each load replaces the whole list instead of adding to it.
        listData.Clear();
        var array = jsonNode["day_event"].AsArray;

        for (int i = 0; i < array.Count; ++i)
        {
            listData.Add(new MBDayEventData(array[i]));
        }
    }
}
