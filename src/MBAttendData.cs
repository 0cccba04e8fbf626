/*
 * Holds attendance reward rows in one static list, which LoadData fills from the "attend_info"
 * JSON array and which GetData and GetCountOfSet query by set and day number. Lookups with
 * DataType.VIP read set 101 whatever set number is passed in.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public class MBAttendData {
    public const int newUserDefaultSetNumber = 0;

    public enum DataType {
        Default,
        NewUser,
        VIP
    }

    static List<MBAttendData> s_listData = new List<MBAttendData>();
    public MB_SHOP_TYPE_ITEM m_rewardType;
    public int m_rewardAmount;
    public int m_rewardDetail;
    public int m_setNumber = 1;
    public int m_dayNumber = 1;

    /// <summary>
    /// Returns the first row whose set and day both match, or null when none does; for example
    /// GetData(3, 2, DataType.VIP) looks for set 101, day 2.
    /// </summary>
    public static MBAttendData GetData(int setNumber, int dayNumber, DataType dataType = DataType.Default) {
        int nSet = setNumber;
        if (dataType == DataType.VIP) {
            nSet = 101;
        }

        MBAttendData data = s_listData.Find(a => (a.m_setNumber == nSet && a.m_dayNumber == dayNumber));
        return data;
    }

    public static int GetCountOfSet(int setNumber, DataType dataType = DataType.Default) {
        int nSet = setNumber;
        if (dataType == DataType.VIP) {
            nSet = 101;
        }

        List<MBAttendData> listData = s_listData.FindAll(a => a.m_setNumber == nSet);
        if (listData == null) {
            return 0;
        }

        return listData.Count;
    }

    public void SetData(JSONClass json) {
        m_setNumber = json["set_num"].AsInt;
        m_dayNumber = json["day_num"].AsInt;
        m_rewardType = (MB_SHOP_TYPE_ITEM)json["reward_type"].AsInt;
        m_rewardAmount = json["reward_amount"].AsInt;
        m_rewardDetail = json["reward_detail"].AsInt;
    }

    /// <summary>
    /// Rows are matched to array entries by position: existing rows are overwritten in order and
    /// extra entries are appended. Rows past the array's length stay in the list, so a shorter
    /// reload keeps the old tail rows.
    /// </summary>
    public static void LoadData(JSONNode jsonData, DataType dataType) {
        JSONArray jsonArrData = jsonData["attend_info"].AsArray;

        for (int i = 0; i < jsonArrData.Count; i++) {
            if (s_listData.Count <= i) {
                MBAttendData data = new MBAttendData();
                data.SetData(jsonArrData[i].AsObject);
                s_listData.Add(data);
            }
            else {
                s_listData[i].SetData(jsonArrData[i].AsObject);
            }
        }
    }
}
