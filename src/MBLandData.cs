/*
 * Describes one board tile: its type, id, buy price, nation and three mission slots. Its name and
 * tile number are looked up by n_nameIndex in static tables shared by every tile. LoadNameData
 * fills those tables from JSON. LoadLandData turns each FMLandInfoData entry into a tile and
 * registers it with MBLandManager. The name tables must be loaded before str_Name, str_BoardName
 * or n_TileNum is read. Tiles can also be built straight from JSON or copied from another tile.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

[System.Serializable]
public class MBLandData {

	public static string s_data24;
	public static string s_data28;
	public static string s_data32;

    /// <summary>
    /// These are parallel lists: position i in both belongs to the same "landName" entry, and
    /// n_nameIndex indexes into both.
    /// </summary>
    public static List<string> s_landNames = new List<string>();
    public static List<int> s_landTileNums = new List<int>();
    public int n_nameIndex;
    
    public string str_Name
    {
        get
        {
            string str = s_landNames[n_nameIndex];
            // Line breaks are removed here, while str_BoardName returns the stored text with them
            // kept.
            return str.Replace("\n", string.Empty); 
        }
    }
    
    public string str_BoardName { get { return s_landNames[n_nameIndex]; } }

    public int n_TileNum { get { return s_landTileNums[n_nameIndex]; } }

    public MB_LAND_TYPE e_Type;
    public int n_ID;
    public bool bln_AssignedToLand = false;
    public double d_PriceBuy;
    public MBNationData m_objNation;
    public int m_nationGroup;


    public GAME_LAND_MISSION[] m_emLandMissions = new GAME_LAND_MISSION[3];
    
    public MBLandData() { }
    public MBLandData(FMLandInfoData landData)
    {
        if (landData == null)
        {
            return;
        }
        bln_AssignedToLand = false;
        n_nameIndex = landData.n_nameIndex;
        e_Type = landData.e_Type;
        n_ID = landData.n_ID;
        d_PriceBuy = landData.d_PriceBuy;
        m_objNation = MBNationData.GetNationData(landData.nNationCode);
    }
    public MBLandData(JSONNode jsonData)
    {
        if (jsonData == null)
        {
            return;
        }
        bln_AssignedToLand = false;
        // Numeric fields arrive as strings and go through int.Parse and double.Parse, which throw
        // on a missing or non-numeric value.
        n_nameIndex = int.Parse((string)jsonData["nameindex"]);
        string str_type = (string)jsonData["type"];
        // Matching is exact and case-sensitive, so any other type string, such as "normal" or
        // "SHOP", falls back to NORMAL.
        if (str_type.Equals("START"))
        {
            e_Type = MB_LAND_TYPE.START;
        }
        else if (str_type.Equals("NORMAL"))
        {
            e_Type = MB_LAND_TYPE.NORMAL;
        }
        else if (str_type.Equals("PRISON"))
        {
            e_Type = MB_LAND_TYPE.PRISON;
        }
        else if (str_type.Equals("OLYMPIC"))
        {
            e_Type = MB_LAND_TYPE.OLYMPIC;
        }
        else if (str_type.Equals("TRAVEL"))
        {
            e_Type = MB_LAND_TYPE.TRAVEL;
        }
        else
        {
            e_Type = MB_LAND_TYPE.NORMAL;
        }

        n_ID = int.Parse((string)jsonData["id"]);
        d_PriceBuy = double.Parse((string)jsonData["buy_price_1"]);
        int n_code = int.Parse((string)jsonData["nation_code"]);
        m_objNation = MBNationData.GetNationData(n_code);

    }

    public void CopyData(MBLandData srcData)
    {
        if (srcData == null)
        {
            return;
        }

        n_nameIndex = srcData.n_nameIndex;
        e_Type = srcData.e_Type;
        n_ID = srcData.n_ID;
        bln_AssignedToLand = srcData.bln_AssignedToLand;
        // The price is taken from the source as is. With a current price of 100 and a source of 80,
        // it becomes 80. With a source of 150, it becomes 150.
        d_PriceBuy = srcData.d_PriceBuy;
        // The nation object is shared with the source, not duplicated.
        m_objNation = srcData.m_objNation;

        // Mission slots are copied one by one into this tile's own array, so the two tiles do not
        // share it. The loop reads from the source as many slots as this array holds.
        for (int n_idx = 0; n_idx < m_emLandMissions.Length; ++n_idx)
        {
            m_emLandMissions[n_idx] = srcData.m_emLandMissions[n_idx];
        }
    }

    public static void LoadNameData(JSONNode jsonAsset)
    {
        s_landNames.Clear();
        s_landTileNums.Clear();
        JSONArray itJson = jsonAsset["landName"].AsArray;
        for (int i = 0; i < itJson.Count; i++)
        {
            s_landNames.Add((string)itJson[i]["name"]);
            s_landTileNums.Add(itJson[i]["index"].AsInt);
        }
    }

    public static void LoadLandData()
    {
        for (int i = 0; i < FMLandInfoData.l_landInfoData.Count; i++)
        {
            FMLandInfoData landInfoData = FMLandInfoData.l_landInfoData[i];
            MBLandData landData = new MBLandData(landInfoData);

            MBLandManager.Instance().AddLandData(landData);
        }
    }

    public void Print()
    {
        if (MBBuildSetting.IS_DEBUG_MODE)
        {
            MBUtil.Log("=== LAND[" + str_Name + "][" + e_Type + "][ID:" + n_ID + "][PRICE:" + d_PriceBuy + "]");
        }
    }
}
