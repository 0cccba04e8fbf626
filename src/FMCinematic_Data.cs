/*
 * Holds the scripted data for an in-game cinematic sequence in static lists: starting characters,
 * starting board tiles, and per-step instructions. FMCinematicData.LoadData parses the JSON arrays
 * InitChar, InitMap and GoCinema into those lists, turning delimited strings into vectors and int
 * arrays. Lookups scan a list linearly and return the first match or null. LoadData appends
 * without clearing, so after a second load the earlier entries still come first and lookups keep
 * returning them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using SimpleJSON;

/// <summary>
/// One starting player from an InitChar entry; eOrder is cast straight from the JSON order integer.
/// </summary>
public class FMCinematicCharData
{
    public int id = 0;
    public MB_CHESSMAN eOrder;
    public int char_id = 0;
    public int nation = 0;
    public string nickname = null;
    public double cash = 0;
    public int dice_id = 0;
    public int dice_lv = 0;
    public int land_idx = 0;
}

/// <summary>
/// One starting tile from InitMap; GetMapData finds it by land_id, not by id.
/// </summary>
public class FMCinematicMapData
{
    public int id = 0;
    public int land_id = 0;
    public int land_event_type = 0;
}

/// <summary>
/// One cinematic step from a GoCinema entry, with its position, focus, dice and card-slot settings
/// parsed from delimited strings by LoadData.
/// </summary>
public class FMInGameCinematicData
{
    public int m_nIdx = 0;
    public int m_nCharTarger = 0;
    public int m_nMentTarget = 0;
    public int m_nTutoType = 0;
    public string m_ment;
    public int m_option = 0;
    public string m_CharImg;       // 이미지 폴더 + 이미지
    /// <summary>
    /// Stays zero when the Position string has fewer than three parts.
    /// </summary>
    public Vector3 m_vPos = new Vector3();
    public float m_fScale = 0f;
    public Vector3 m_vRotation = new Vector3();
    public string m_charAniName;
    public Vector3 m_vFocusPos = new Vector3();
    public Vector2 m_vFocusScale = new Vector2();
    public Vector2 m_vDiceNum = new Vector2();
    public Dictionary<string, float[]> m_OutlineDic = new Dictionary<string, float[]>();
    /// <summary>
    /// Folder part of m_CharImg, set by LoadData.
    /// </summary>
    public string m_strCharFolder;
    public int m_nSelectCard = 0;
    public int m_nSlotEnd = 0;
    /// <summary>
    /// Each card array has one element per delimited part of its JSON string and stays null until
    /// LoadData sets it.
    /// </summary>
    public int[] m_nCardIdArr = null;
    public int[] m_nCardGradeArr = null;
    public int[] m_nSlotSelectArr = null;
    public int[] m_nSlotResultCardIdArr = null;
    public int[] m_nSlotResultCardGradeArr = null;

    /// <summary>
    /// All steps in load order, shared by GetData and GetCancleData.
    /// </summary>
    public static List<FMInGameCinematicData> l_InGametutoData = new List<FMInGameCinematicData>();

    /// <summary>
    /// Returns the first step whose m_nIdx matches, or null.
    /// </summary>
    public static FMInGameCinematicData GetData(int _idx)
    {
        for (int i = 0; i < l_InGametutoData.Count; ++i)
        {
            if (l_InGametutoData[i].m_nIdx == _idx)
            {
                return l_InGametutoData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the first step whose m_nTutoType is 15, or null if there is none.
    /// </summary>
    public static FMInGameCinematicData GetCancleData()
    {
        for (int i = 0; i < l_InGametutoData.Count; ++i)
        {
            if(l_InGametutoData[i].m_nTutoType == 15)
            {
                return l_InGametutoData[i];
            }
        }

        return null;
    }
};

/// <summary>
/// Static store and loader for the cinematic's starting characters and tiles.
/// </summary>
public class FMCinematicData
{
    public static List<FMCinematicCharData> l_charData = new List<FMCinematicCharData>();
    public static List<FMCinematicMapData> l_mapData = new List<FMCinematicMapData>();

    /// <summary>
    /// Returns the first character whose id matches, or null.
    /// </summary>
    public static FMCinematicCharData GetCharData(int _id)
    {
        for (int i = 0; i < l_charData.Count; ++i)
        {
            if (l_charData[i].id == _id)
            {
                return l_charData[i];
            }
        }

        return null;
    }

    public static FMCinematicMapData GetMapData(int _land_id)
    {
        for (int i = 0; i < l_mapData.Count; ++i)
        {
            if (l_mapData[i].land_id == _land_id)
            {
                return l_mapData[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Entries are appended to the existing lists in JSON order.
    /// </summary>
    public static void LoadData(JSONNode jsonData)
    {
        // JSONClass를 사용하여 데이터 가져옴 
        JSONArray initchar_data = jsonData["InitChar"].AsArray;

        for (int i = 0; i < initchar_data.Count; ++i)
        {
            JSONClass arrOne = initchar_data[i].AsObject;

            FMCinematicCharData tempCT3TutoDataOne = new FMCinematicCharData();

            tempCT3TutoDataOne.id = arrOne["id"].AsInt;
            tempCT3TutoDataOne.eOrder = (MB_CHESSMAN)arrOne["order"].AsInt;
            tempCT3TutoDataOne.char_id = arrOne["char_id"].AsInt;
            tempCT3TutoDataOne.nation = arrOne["nation"].AsInt;
            tempCT3TutoDataOne.nickname = arrOne["nickname"];
            tempCT3TutoDataOne.cash = arrOne["cash"].AsDouble;
            tempCT3TutoDataOne.dice_id = arrOne["dice_id"].AsInt;
            tempCT3TutoDataOne.dice_lv = arrOne["dice_lv"].AsInt;
            tempCT3TutoDataOne.land_idx = arrOne["land_idx"].AsInt;

            l_charData.Add(tempCT3TutoDataOne);
        }

        JSONArray initmap_data = jsonData["InitMap"].AsArray;

        for (int i = 0; i < initmap_data.Count; ++i)
        {
            JSONClass arrOne = initmap_data[i].AsObject;

            FMCinematicMapData tempCT3TutoDataOne = new FMCinematicMapData();

            tempCT3TutoDataOne.id = arrOne["id"].AsInt;
            tempCT3TutoDataOne.land_id = arrOne["land_id"].AsInt;
            tempCT3TutoDataOne.land_event_type = arrOne["land_event_type"].AsInt;

            l_mapData.Add(tempCT3TutoDataOne);
        }

        JSONArray gocinema_data = jsonData["GoCinema"].AsArray;

        for (int i = 0; i < gocinema_data.Count; ++i)
        {
            JSONClass arrOne = gocinema_data[i].AsObject;

            FMInGameCinematicData tempCT3TutoDataOne = new FMInGameCinematicData();

            tempCT3TutoDataOne.m_nIdx = arrOne["TutoIdx"].AsInt;
            tempCT3TutoDataOne.m_nCharTarger = arrOne["CharTarget"].AsInt;
            tempCT3TutoDataOne.m_nMentTarget = arrOne["MentTarget"].AsInt;
            tempCT3TutoDataOne.m_nTutoType = arrOne["TutoType"].AsInt;
            tempCT3TutoDataOne.m_ment = arrOne["Ment"];
            tempCT3TutoDataOne.m_option = arrOne["Option"].AsInt;
            tempCT3TutoDataOne.m_CharImg = arrOne["CharImg"];
            tempCT3TutoDataOne.m_charAniName = arrOne["Animation"];
            string strPos = arrOne["Position"];
            // Numbers must be separated by single ',', ' ' or '/' characters, e.g. "1,2.5,0" gives
            // (1, 2.5, 0); the buffer holds three values, and fewer than three parts leave the
            // vector at zero.
            string[] cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            float[] fTmpArr = new float[3];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                // InvariantCulture keeps '.' as the decimal point whatever the device locale is.
                fTmpArr[j] = float.Parse(cTmpCutOne[j], CultureInfo.InvariantCulture);
            }
            if (cTmpCutOne.Length > 2)
                tempCT3TutoDataOne.m_vPos = new Vector3(fTmpArr[0], fTmpArr[1], fTmpArr[2]);
            else
                tempCT3TutoDataOne.m_vPos = Vector3.zero;

            tempCT3TutoDataOne.m_fScale = arrOne["Scale"].AsFloat;

            // Rotation and FocusPos follow the same three-part rule as Position.
            strPos = arrOne["Rotation"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            fTmpArr = new float[3];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                fTmpArr[j] = float.Parse(cTmpCutOne[j], CultureInfo.InvariantCulture);
            }
            if (cTmpCutOne.Length > 2)
                tempCT3TutoDataOne.m_vRotation = new Vector3(fTmpArr[0], fTmpArr[1], fTmpArr[2]);
            else
                tempCT3TutoDataOne.m_vRotation = Vector3.zero;

            strPos = arrOne["FocusPos"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            fTmpArr = new float[3];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                fTmpArr[j] = float.Parse(cTmpCutOne[j], CultureInfo.InvariantCulture);
            }
            if (cTmpCutOne.Length > 2)
                tempCT3TutoDataOne.m_vFocusPos = new Vector3(fTmpArr[0], fTmpArr[1], fTmpArr[2]);
            else
                tempCT3TutoDataOne.m_vFocusPos = Vector3.zero;

            strPos = arrOne["FocusScale"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            // FocusScale and DiceNum use a two-value buffer and need at least two parts; otherwise
            // they become zero.
            fTmpArr = new float[2];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                fTmpArr[j] = float.Parse(cTmpCutOne[j], CultureInfo.InvariantCulture);
            }
            if (cTmpCutOne.Length > 1)
                tempCT3TutoDataOne.m_vFocusScale = new Vector2(fTmpArr[0], fTmpArr[1]);
            else
                tempCT3TutoDataOne.m_vFocusScale = Vector2.zero;

            strPos = arrOne["DiceNum"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            fTmpArr = new float[2];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                fTmpArr[j] = float.Parse(cTmpCutOne[j], CultureInfo.InvariantCulture);
            }
            if (cTmpCutOne.Length > 1)
                tempCT3TutoDataOne.m_vDiceNum = new Vector2(fTmpArr[0], fTmpArr[1]);
            else
                tempCT3TutoDataOne.m_vDiceNum = Vector2.zero;

            // Only the text before the first '_' is kept, e.g. "hero_01" gives "hero", and a name
            // without '_' is kept whole.
            cTmpCutOne = tempCT3TutoDataOne.m_CharImg.Split(new char[] { '_' });
            tempCT3TutoDataOne.m_strCharFolder = cTmpCutOne[0];

            tempCT3TutoDataOne.m_nSelectCard = arrOne["CardSelect"].AsInt;
            strPos = arrOne["CardId"];
            // Unlike the vectors, the int arrays are sized to the number of parts, so any count is
            // kept; int.Parse uses the current culture, e.g. "3/7/12" gives {3, 7, 12}.
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            tempCT3TutoDataOne.m_nCardIdArr = new int[cTmpCutOne.Length];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                tempCT3TutoDataOne.m_nCardIdArr[j] = int.Parse(cTmpCutOne[j]);
            }

            strPos = arrOne["CardGrade"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            tempCT3TutoDataOne.m_nCardGradeArr = new int[cTmpCutOne.Length];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                tempCT3TutoDataOne.m_nCardGradeArr[j] = int.Parse(cTmpCutOne[j]);
            }

            strPos = arrOne["SlotSelect"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            tempCT3TutoDataOne.m_nSlotSelectArr = new int[cTmpCutOne.Length];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                tempCT3TutoDataOne.m_nSlotSelectArr[j] = int.Parse(cTmpCutOne[j]);
            }

            tempCT3TutoDataOne.m_nSlotEnd = arrOne["SlotEnd"].AsInt;

            strPos = arrOne["ResultCardId"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            tempCT3TutoDataOne.m_nSlotResultCardIdArr = new int[cTmpCutOne.Length];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                tempCT3TutoDataOne.m_nSlotResultCardIdArr[j] = int.Parse(cTmpCutOne[j]);
            }

            strPos = arrOne["ResultGrade"];
            cTmpCutOne = strPos.Split(new char[] { ',', ' ', '/' });
            tempCT3TutoDataOne.m_nSlotResultCardGradeArr = new int[cTmpCutOne.Length];
            for (int j = 0; j < cTmpCutOne.Length; ++j)
            {
                tempCT3TutoDataOne.m_nSlotResultCardGradeArr[j] = int.Parse(cTmpCutOne[j]);
            }

            // Steps go into the shared list on FMInGameCinematicData, not into a list on
            // FMCinematicData.
            FMInGameCinematicData.l_InGametutoData.Add(tempCT3TutoDataOne);
        }
    }
};
