/*
 * Holds menu slot reward data loaded from JSON: one FMMenuSlotData per menu_slot_item entry, plus
 * two parallel integer lists built from slot_spec. GetData finds a slot by nIdx with a linear scan
 * and returns null when none matches.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FMMenuSlotData
{
    public static List<FMMenuSlotData> l_menuSlotData = new List<FMMenuSlotData>();
    public static List<int> l_menuSlotMultyData = new List<int>();
    public static List<int> l_menuSlotGiftData = new List<int>();

    public int nIdx;                    // 슬롯 번호                          
    public int nRewardType;             // 아이템 번호
    public double dRewardCnt;           // 기본 보상 갯수
    public int nRewardMultyCnt;         // 곱하기 배수

    public static FMMenuSlotData GetData(int _idx)
    {
        for(int i = 0; i < l_menuSlotData.Count; i++)
        {
            if (l_menuSlotData[i].nIdx == _idx)
                return l_menuSlotData[i];
                
        }
        return null;
    }
    
    public static void LoadData(JSONNode jsonData)
    {
        // 슬롯 정보 가져오기
        JSONArray jsonArr = jsonData["menu_slot_item"].AsArray;

        // Each load replaces earlier slot data instead of appending to it.
        if (l_menuSlotData != null)
            l_menuSlotData.Clear();

        for(int i = 0; i < jsonArr.Count; i++)
        {
            JSONClass node = jsonArr[i].AsObject;

            FMMenuSlotData item = new FMMenuSlotData();

            item.nIdx = node["index"].AsInt;
            item.nRewardType = node["reward_type"].AsInt;
            // The base count is read as a double from type_value, while the multiplier comes from
            // reward_count.
            item.dRewardCnt = node["type_value"].AsDouble;

            item.nRewardMultyCnt = node["reward_count"].AsInt;
            l_menuSlotData.Add(item);

        }

        // 배수 오브젝트 위해 가져오기
        jsonArr = jsonData["slot_spec"].AsArray;

        if (l_menuSlotMultyData != null)
            l_menuSlotMultyData.Clear();

        if (l_menuSlotGiftData != null)
            l_menuSlotGiftData.Clear();

        Debug.Log1("jsonArr.Coun" + jsonArr.Count);
        // For each slot_spec entry, reward_type goes to l_menuSlotGiftData and reward_count goes
        // to l_menuSlotMultyData at the same position. This means index i in both lists describes
        // the same spec entry.
        for (int i = 0; i < jsonArr.Count; i++)
        {
            JSONClass node = jsonArr[i].AsObject;

            // 초기에 서버에서 보낸거 활성화 시키기 위해 추가
            // 코인 슬롯 정보           
            int id = node["reward_type"].AsInt;
            l_menuSlotGiftData.Add(id);           

            // 코인 슬롯 배수
            int count = node["reward_count"].AsInt;
            l_menuSlotMultyData.Add(count);
        }

    }

}
