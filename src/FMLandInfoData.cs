/*
 * Loads land definitions from JSON into a shared static list, one FMLandInfoData per entry, each
 * linked to its nation data. LoadData creates or clears the list and then passes each LandInfo
 * element to SetData. SetData adds to that list, so it only works after the list exists.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class FMLandInfoData
{
    public static List<FMLandInfoData> l_landInfoData;

    public int            n_nameIndex;
    public MB_LAND_TYPE   e_Type;
    public int            n_ID;
    public double         d_PriceBuy;    	
    public int			  nNationCode;
    public MBNationData   m_objNation = null;

    public static void SetData(JSONNode jsonNode)
    {
        if (jsonNode == null) return;

        FMLandInfoData landInfoData = new FMLandInfoData();

        landInfoData.n_nameIndex = int.Parse(jsonNode["nameindex"]);

        string   strLandType = jsonNode["type"];
        // The type text is matched exactly. Any other value, including a differently cased one,
        // falls back to NORMAL.
        if      (strLandType.Equals("START"))     landInfoData.e_Type = MB_LAND_TYPE.START;
        else if (strLandType.Equals("NORMAL"))    landInfoData.e_Type = MB_LAND_TYPE.NORMAL;
        else if (strLandType.Equals("PRISON"))    landInfoData.e_Type = MB_LAND_TYPE.PRISON;
        else if (strLandType.Equals("OLYMPIC"))   landInfoData.e_Type = MB_LAND_TYPE.OLYMPIC;
        else if (strLandType.Equals("TRAVEL"))    landInfoData.e_Type = MB_LAND_TYPE.TRAVEL;
        else landInfoData.e_Type = MB_LAND_TYPE.NORMAL;

        // int.Parse and double.Parse throw FormatException on non-numeric text, which ends the
        // whole LoadData loop.
        landInfoData.n_ID       = int.Parse(jsonNode["id"]);
        landInfoData.d_PriceBuy = double.Parse(jsonNode["buy_price_1"]);

        {            
            landInfoData.nNationCode    = int.Parse(jsonNode["nation_code"]);
            landInfoData.m_objNation    = MBNationData.GetNationData(landInfoData.nNationCode);
        }

        l_landInfoData.Add(landInfoData);

        // Runs after the entry is added, passing the same land node on to MBNationData.
        MBNationData.LoadJsonDataPlayer(4, jsonNode);
    }

    public static void LoadData(JSONNode jsonNode)
    {
        if (jsonNode == null)
        {
            return;
        }

        JSONArray jsonArr = jsonNode["LandInfo"].AsArray;

        if (l_landInfoData == null)
        {
            l_landInfoData = new List<FMLandInfoData>();
        }
        else
        {
            l_landInfoData.Clear();
        }

        for ( int i=0; i<jsonArr.Count; ++i )
        {
            SetData(jsonArr[i]);
        }
    }
}
