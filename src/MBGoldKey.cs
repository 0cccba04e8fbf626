/*
 * Holds the card definitions read from a JSON asset in one static list shared by all callers.
 * LoadData walks the "goldkey" array and, through the JSON constructor or Set, creates one
 * instance per copy an entry asks for, so the list can hold several equal cards. CopyData
 * duplicates a card without sharing its text and value lists.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class MBGoldKey
{
    [System.NonSerialized] public static List<MBGoldKey> l_GoldKey = new List<MBGoldKey>();

    public MB_CHESSMAN e_Owner = MB_CHESSMAN.NULL;
    public string str_Name;
    public string str_CardText;
    public string str_OtherUserText;
    public int n_Id;
    public string m_strImgFrameName;
    public string m_strImgInfoName;

    public List<string> l_strText = new List<string>();
    public List<int> l_Value = new List<int>();

    public MB_GOLDKEY_TYPE e_Type = MB_GOLDKEY_TYPE.NULL;
    
    public MBGoldKey() { }
    public MBGoldKey(JSONNode jsonData) { Set(jsonData); }

    public static void LoadData(JSONNode json)
    {
        l_GoldKey.Clear();
        JSONArray itJson = json["goldkey"].AsArray;

		if( l_GoldKey != null )
            l_GoldKey.Clear();
        else
            l_GoldKey = new List<MBGoldKey>();

        int n_idx = 0;
		for (int i = 0; i < itJson.Count; i++)
        {
            // The entry's "number" sets how many cards it yields: entries with numbers 2 and 3
            // give five cards, indexes 0 to 1 from the first and 2 to 4 from the second, while a
            // number of 0 yields none.
            int n_num = itJson[i]["number"].AsInt;

			for (int j = 0; j < n_num; j++)
            {
                // Grows the list when the running index reaches its end, and otherwise reuses the
                // card already at that index.
                if ( l_GoldKey.Count <= n_idx )
                    l_GoldKey.Add(new MBGoldKey(itJson[i]));
                else
                    l_GoldKey[n_idx].Set(itJson[i]);

                ++n_idx;
            }
        }


    }

    public void CopyData(MBGoldKey srcData)
    {
        if (srcData == null)
        {
            return;
        }

        e_Owner = srcData.e_Owner;
        str_Name = srcData.str_Name;
        str_CardText = srcData.str_CardText;
        str_OtherUserText = srcData.str_OtherUserText;
        n_Id = srcData.n_Id;
        // Fresh lists are built so that later edits to either card's texts or values do not show
        // up in the other card.
        l_strText = new List<string>();
        foreach (string p in srcData.l_strText)
        {
            l_strText.Add(p);
        }
        l_Value = new List<int>();
        foreach (int p in srcData.l_Value)
        {
            l_Value.Add(p);
        }
        e_Type = srcData.e_Type;
        m_strImgInfoName = srcData.m_strImgInfoName;
        m_strImgFrameName = srcData.m_strImgFrameName;
    }
    
    public void Set(JSONNode jsonData)
    {
        if (jsonData == null)
        {
            return;
        }

        str_Name = (string)jsonData["name"];
        str_CardText = (string)jsonData["cardtext"];
        str_OtherUserText = (string)jsonData["othertext"];

        // Only non-empty "text0" and "text1" strings are appended, so l_strText gets zero, one or
        // two items, in that order.
        string str_text = (string)jsonData["text0"];
        if (str_text != null && str_text.Length > 0)
        {
            l_strText.Add(str_text);
        }

        str_text = (string)jsonData["text1"];
        if (str_text != null && str_text.Length > 0)
        {
            l_strText.Add(str_text);
        }

        if (jsonData["value0"] != null)
        {            
            l_Value.Add(jsonData["value0"].AsInt); 
        }

        n_Id = jsonData["id"].AsInt;
        // Enum.Parse throws when the "type" string is missing or names no member of
        // MB_GOLDKEY_TYPE.
        e_Type = (MB_GOLDKEY_TYPE)System.Enum.Parse(typeof(MB_GOLDKEY_TYPE), (string)jsonData["type"]);
        m_strImgFrameName = (string)jsonData["frame"];
        m_strImgInfoName = (string)jsonData["info"];
    }

}
