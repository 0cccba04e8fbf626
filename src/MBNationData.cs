/*
 * Nation registry kept in the static m_listNationData list and rebuilt by LoadData from the
 * "nations" array. The static lookups scan that list linearly by MB_NATION and return the first
 * match, or a fallback of FIRST_LINE, null or an empty string. LoadJsonDataPlayer ties land data
 * to a registered nation, so the registry must be loaded before it runs.
 */
using UnityEngine;
using SimpleJSON;
using System;
using System.Collections.Generic;

public class MBNationData
{
    public string m_strName;
    public string m_strSpriteName;
    public MB_NATION m_eNation;
    public MB_NATION_GROUP m_eGroup;
    public bool enablePlayer2 = false;
    public bool enablePlayer3 = false;
    public bool enablePlayer4 = false;
    /// <summary>
    /// Shared by every static lookup. Until LoadData fills it, each lookup returns its fallback.
    /// </summary>
    public static List<MBNationData> m_listNationData = new List<MBNationData>();

    public MBNationData()
    {
    }

    public MBNationData(JSONNode json)
    {
        Set(json);
    }

    /// <summary>
    /// The int is cast straight to MB_NATION, so a code with no loaded entry yields null.
    /// </summary>
    public static MBNationData GetNationData(int code)
    {
        return GetNationData((MB_NATION)code);
    }

    public static MB_NATION_GROUP GetNationGroup(MB_NATION eNation)
    {
        for (int i = 0; i < m_listNationData.Count; i++)
        {
            if (m_listNationData[i].m_eNation == eNation)
            {
                return m_listNationData[i].m_eGroup;
            }
        }
        // An unknown nation falls back to FIRST_LINE rather than failing.
        return MB_NATION_GROUP.FIRST_LINE;
    }

    public static MBNationData GetNationData(MB_NATION eNation)
    {
        for (int i = 0; i < m_listNationData.Count; i++)
        {
            if (m_listNationData[i].m_eNation == eNation)
            {
                return m_listNationData[i];
            }
        }
        return null;
    }

	
    public static string GetNationName(MB_NATION eNation)
    {
        for (int i = 0; i < m_listNationData.Count; i++)
        {
            if (m_listNationData[i].m_eNation == eNation)
            {
                return m_listNationData[i].m_strName;
            }
        }
        return string.Empty;
    }

    public static string GetNationSpriteName(MB_NATION eNation)
    {
        for (int i = 0; i < m_listNationData.Count; i++)
        {
            if (m_listNationData[i].m_eNation == eNation)
            {
                return m_listNationData[i].m_strSpriteName;
            }
        }
        return string.Empty;
    }


    public static void LoadData(JSONNode json)
    {
        JSONArray arrNation = json["nations"].AsArray;
        // The list is emptied before the loop, so each array entry is appended in array order.
        // Duplicate ids are all kept, and lookups return the first.
        if (m_listNationData != null )
            m_listNationData.Clear ();
        else
            m_listNationData = new List<MBNationData> ();

        for (int i = 0; i < arrNation.Count; i++) {
            if (m_listNationData.Count <= i) {
                m_listNationData.Add (new MBNationData (arrNation [i]));
            } else {
                m_listNationData[i].Set (arrNation [i]);
            }
        } 

    }

    /// <summary>
    /// Builds MBLandData from the node, marks its nation with enablePlayer4 and registers the land
    /// with MBLandManager. The land's nation must already be in the registry, because GetNationData
    /// returns null otherwise.
    /// </summary>
    public static void LoadJsonDataPlayer(int playerCount, SimpleJSON.JSONNode jsonNode)
    {
        if (jsonNode == null) return;

        MBLandData data = new MBLandData(jsonNode);
        MBNationData nationdata = GetNationData(data.m_objNation.m_eNation);
        nationdata.enablePlayer4 = true;
        MBLandManager.Instance().AddLandData(data);
    }

    /// <summary>
    /// Copies only the id, group, name and sprite; the enablePlayer flags are left unchanged.
    /// </summary>
    public void Set(MBNationData other)
    {
        m_eNation = other.m_eNation;
        m_eGroup = other.m_eGroup;
        m_strName = other.m_strName;
        m_strSpriteName = other.m_strSpriteName;
    }

    

    public void Set(JSONNode json)
    {
        // The JSON "id" becomes the MB_NATION value that all lookups match on.
        m_eNation = (MB_NATION)json["id"].AsInt;
        m_eGroup = (MB_NATION_GROUP)json["group"].AsInt;
        m_strName = (string)json["name"];
        m_strSpriteName = (string)json["spriteName"];
    }

    public void SetNationSprite(string sNation)
    {
        m_strSpriteName = sNation;
    }

    public string GetSpriteName()
    {
        return m_strSpriteName;
    }
}
