/*
 * Holds the dice catalogue in the static s_listDice and per-grade level data in s_listLvData,
 * filled from JSON and queried by id or grade. LoadData first fills names and animation files from
 * the asset JSON by list position. It then applies server fields, skill stat rows, level data and
 * max-level price bonuses by id. LoadData_dicelist later reapplies server config and open flags,
 * adding dice it has not seen. Lookups scan the lists in order and return the first match, so a
 * duplicate id resolves to its earliest entry.
 */
using System.Collections.Generic;
using UnityEngine;


public class MBDiceData{

	public int					m_nId;
	public MB_CARD_GRADE		m_eGrade;
	public int					m_nPrice;
	public MB_SHOP_TYPE_PRICE	m_ePriceType;


	public int					m_nPrice_ByGold;
	public MB_SHOP_TYPE_PRICE	m_ePriceTypeByGold;

	public int					m_mission_id;
	public int					m_nMaxLV;
	public bool					m_isOpen;

	/// <summary>
	/// Level-up sale window; stays null until sale data is read, and is left unchanged when a later
	/// load has no lv_up_sale key.
	/// </summary>
	public DiceSale m_saleData;
	
	public string				m_strName;
	public string				m_strInfo;
	public string				m_strThumbFile;
	public string				m_strAniFileReady;
	/// <summary>
	/// Throw animation names indexed by level band in GetAniThrowStr; rebuilt by SetResData on each
	/// asset load.
	/// </summary>
	public List<string>			m_strAniFileThrow;

	/// <summary>
	/// Skill stat rows, one per diceskill entry with this dice's id, each holding that entry's
	/// skill_data integers in order.
	/// </summary>
	public List<List<int>>	m_listStat;

	/// <summary>
	/// Shared catalogue; reloads update entries in place rather than replacing them, so references
	/// held elsewhere see the new values.
	/// </summary>
	public static List<MBDiceData> s_listDice = new List<MBDiceData>();
	/// <summary>
	/// Sorted ascending by grade at the end of LoadData, which the index-based price bonus step
	/// relies on.
	/// </summary>
	public static List<MBDataLv> s_listLvData = new List<MBDataLv>();
	
	
	/// <summary>
	/// Creates both lists up front so the loaders can clear and append without null checks.
	/// </summary>
	public MBDiceData()
	{
		m_listStat = new List<List<int>>();
		m_strAniFileThrow = new List<string>();
	}

	/// <summary>
	/// Returns true as soon as any dice has sale data whose start and end pass
	/// MBUtil.IsEventTimeCheck; dice without sale data are skipped.
	/// </summary>
	public static bool IsEventLvupSaleDice()
	{
		for (int i = 0; i < s_listDice.Count; i++)
		{
			if (s_listDice[i].m_saleData != null && MBUtil.IsEventTimeCheck(s_listDice[i].m_saleData.start_date, s_listDice[i].m_saleData.end_date))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Linear search by id that returns null when nothing matches; the loaders use the null to tell
	/// new dice from known ones.
	/// </summary>
	public static MBDiceData GetDiceById(int nId)
	{
		for (int i=0; i<s_listDice.Count; i++)
		{
			if (s_listDice[i].m_nId == nId)
			{
				return s_listDice[i];
			}
		}
		
		return null;
	}

	/// <summary>
	/// For a non-empty list this never returns null: an unknown id falls back to the dice with id
	/// 91020, and if that is absent, to the first entry. On an empty list the final index throws.
	/// </summary>
	public static MBDiceData GetDiceById_Exception(int nId)
	{
		for (int i=0; i<s_listDice.Count; i++)
		{
			if (s_listDice[i].m_nId == nId)
			{
				return s_listDice[i];
			}
		}

		for (int i = 0; i < s_listDice.Count; i++)
		{
			if (s_listDice[i].m_nId == 91020)
			{
				return s_listDice[i];
			}
		}

		return s_listDice[0];
	}

	/// <summary>
	/// Returns the first level entry whose grade equals this dice's grade, or null if LoadData has
	/// supplied none for it.
	/// </summary>
	public MBDataLv GetLVData()
	{
		foreach (MBDataLv item in s_listLvData) {

			if( item.m_eGrade == m_eGrade )
				return item;
		}

		return null;
	}
	
	/// <summary>
	/// Picks a throw animation by level band: levels up to 3 use entry 0, levels 4 to 7 use entry
	/// 1, and 8 and above use entry 2. For example, lv 5 yields the dice_throw path plus "/" plus
	/// m_strAniFileThrow[1]. The list needs an entry for the band index used.
	/// </summary>
	public string GetAniThrowStr(int lv)
	{
		string strGrade = MBResConst.dice_throw + "/";

		if( lv<=3 )			strGrade += m_strAniFileThrow[0];
		else if( lv<=7 )	strGrade += m_strAniFileThrow[1];
		else				strGrade += m_strAniFileThrow[2];
		
		return strGrade;
	}


	/// <summary>
	/// Reapplies the server dice config and sets the global max skill point and the two sell
	/// percentages.
	/// </summary>
	public static void LoadData_dicelist(SimpleJSON.JSONNode jsonData) {

		SimpleJSON.JSONArray arrDataDiceList = jsonData ["dice_config"].AsArray;
		MBDesignData.m_maxDiceStat = jsonData ["max_skill_point"].AsInt;
		MBMainFrame.s_fDiceSellPercent = jsonData ["sell_percent"].AsFloat;
		MBMainFrame.s_fDiceSellUpgradePercent = jsonData ["sell_upgrade_percent"].AsFloat;

		// Closes every known dice first so that only dice listed in this config can end up open;
		// SetData_Server sets m_isOpen for each listed entry.
		for (int i = 0; i < s_listDice.Count; i++) {
			
			s_listDice[i].m_isOpen = false;
		}

		for (int i=0; i<arrDataDiceList.Count; i++){
			
			// Known ids are updated in place; unknown ids become new entries appended at the end.
			MBDiceData _data = GetDiceById (arrDataDiceList[i]["id"].AsInt);
			
			if( _data == null )
			{
				MBDiceData data = new MBDiceData();
				data.SetData_Server(arrDataDiceList[i]);
				s_listDice.Add(data);
			}
			else
			{
				_data.SetData_Server(arrDataDiceList[i]);
			}
		}
	}

	/// <summary>
	/// The asset JSON is applied before the server JSON because server entries are matched by id
	/// against dice built from the asset list; server ids missing there are logged and skipped.
	/// </summary>
	public static void LoadData(SimpleJSON.JSONNode jsonAsset, SimpleJSON.JSONNode jsonData)
	{
		SimpleJSON.JSONArray arrDataDiceList = jsonAsset["dicelist"].AsArray;
		
		for (int i = 0; i<arrDataDiceList.Count; i++)
		{
			SimpleJSON.JSONClass objDataDices = arrDataDiceList[i].AsObject;
			
			// Asset entries are matched by position, not id: entry i overwrites s_listDice[i], and
			// only entries past the current count are appended.
			if (s_listDice.Count <= i)
			{
				MBDiceData dice = new MBDiceData();
				dice.SetResData(objDataDices);
				s_listDice.Add(dice);
			}
			else
			{
				s_listDice[i].SetResData(objDataDices);
			}
		}
		
		arrDataDiceList = jsonData["dicelist"].AsArray;
		
		for (int i=0; i<arrDataDiceList.Count; i++){
			
			MBDiceData dice = GetDiceById( arrDataDiceList[i]["id"].AsInt);
			
			if( dice == null )
			{
				Debug.LogError ("No Dice ID Error in parsing !!! " + arrDataDiceList [i] ["id"]);
				continue;
			}
			
			dice.SetData(arrDataDiceList[i]);
		}
		
		
		// Runs two passes over diceskill. The first clears the stat rows of every dice named, so
		// the second can append one row per entry without keeping rows from an earlier load. Dice
		// not named keep their old rows.
		arrDataDiceList = jsonData["diceskill"].AsArray;
		
		for (int i=0; i<arrDataDiceList.Count; i++){
			
			int _ndiceSkillID = arrDataDiceList[i]["id"].AsInt;
			
			MBDiceData _diceData = MBDiceData.GetDiceById(_ndiceSkillID);
			
			if( _diceData != null && _diceData.m_listStat != null )
				_diceData.m_listStat.Clear();
		}
		
		for (int i=0; i<arrDataDiceList.Count; i++){
			
			int _ndiceSkillID = arrDataDiceList[i]["id"].AsInt;
			
			MBDiceData _diceData = MBDiceData.GetDiceById(_ndiceSkillID);
			
			if( _diceData == null ) continue;
			
			SimpleJSON.JSONArray objArr = arrDataDiceList[i]["skill_data"].AsArray;
			List<int> objList = new List<int>();
			
			for (int j=0; j<objArr.Count; j++)
			{
				objList.Add(objArr[j].AsInt);
			}

			_diceData.m_listStat.Add(objList);
		}
		
		// DicePriceInfo
		arrDataDiceList = jsonData ["dicepriceinfo"].AsArray;

		// Level data is rebuilt from scratch on each load and then sorted by grade.
		if( s_listLvData != null )
			s_listLvData.Clear();

		for (int i=0; i<arrDataDiceList.Count; i++){
			
			if( s_listLvData.Count <= i)
			{
				s_listLvData.Add(new MBDataLv(arrDataDiceList[i]));
			}
		}

		s_listLvData.Sort(delegate(MBDataLv obj_1, MBDataLv obj_2) {
			return obj_1.m_eGrade.CompareTo(obj_2.m_eGrade);
		});

		// Keys "1" to "6" set the price bonus of the first six grade-sorted level entries, so key
		// "1" goes to the lowest grade; this needs at least six level entries.
		SimpleJSON.JSONClass data = jsonData ["dicemaxlevelprice"].AsObject;

		for (int i=0; i<data.Count; i++){
			
			s_listLvData[0].m_priceBonus = data["1"].AsInt;
			s_listLvData[1].m_priceBonus = data["2"].AsInt;
			s_listLvData[2].m_priceBonus = data["3"].AsInt;
			s_listLvData[3].m_priceBonus = data["4"].AsInt;
			s_listLvData[4].m_priceBonus = data["5"].AsInt;
			s_listLvData[5].m_priceBonus = data["6"].AsInt;
		}

	}
	/// <summary>
	/// Applies one server dicelist entry; here lv_up_sale is read as a single object with value,
	/// start_date and end_date.
	/// </summary>
	public void SetData_Server(SimpleJSON.JSONNode jsonData)
	{
		if( jsonData == null )
			return;
		
		m_nId 			= jsonData["id"].AsInt;
		
		if( jsonData["name"] != null )
			m_strName = jsonData["name"];

		// Server grades start at 1 while MB_CARD_GRADE is cast from zero, so grade 1 becomes enum
		// value 0.
		m_eGrade		= (MB_CARD_GRADE)(jsonData["grade"].AsInt - 1);

		m_nMaxLV		= jsonData["max_level"].AsInt;
		m_mission_id	= jsonData["mission_id"].AsInt;

		m_nPrice 		= jsonData["price"].AsInt;
		m_ePriceType	= (MB_SHOP_TYPE_PRICE)jsonData["price_type"].AsInt;
		
		m_nPrice_ByGold	= jsonData["price_2"].AsInt;
		m_ePriceTypeByGold = (MB_SHOP_TYPE_PRICE)jsonData["price_type_2"].AsInt;

		// Only an open value of 1 opens the dice; any other value, or no key, closes it.
		if( jsonData["open"] != null )
			m_isOpen = jsonData["open"].AsInt == 1 ? true : false;
		else
			m_isOpen = false;


		if( jsonData["lv_up_sale"] != null)
		{
			if(m_saleData == null) m_saleData = new DiceSale();

			m_saleData.value = jsonData["lv_up_sale"]["value"].AsInt;
			m_saleData.start_date = jsonData["lv_up_sale"]["start_date"].AsDouble;
			m_saleData.end_date = jsonData["lv_up_sale"]["end_date"].AsDouble;			
		}
	}
	
	/// <summary>
	/// Uses the same field mapping as SetData_Server, except that lv_up_sale is read as an array.
	/// </summary>
	public void SetData(SimpleJSON.JSONNode jsonData)
	{
		if( jsonData == null )
			return;
		
		m_nId 			= jsonData["id"].AsInt;

		if( jsonData["name"] != null )
			m_strName = jsonData["name"];

		m_eGrade		= (MB_CARD_GRADE)(jsonData["grade"].AsInt - 1);
		
		m_nMaxLV		= jsonData["max_level"].AsInt;
		m_mission_id	= jsonData["mission_id"].AsInt;

		m_nPrice 		= jsonData["price"].AsInt;
		m_ePriceType	= (MB_SHOP_TYPE_PRICE)jsonData["price_type"].AsInt;
		
		m_nPrice_ByGold	= jsonData["price_2"].AsInt;
		m_ePriceTypeByGold = (MB_SHOP_TYPE_PRICE)jsonData["price_type_2"].AsInt;

		if( jsonData["open"] != null )
			m_isOpen = jsonData["open"].AsInt == 1 ? true : false;
		else
			m_isOpen = false;


		if(jsonData["lv_up_sale"] != null)
		{
			var saleArray = jsonData["lv_up_sale"].AsArray;

			if(saleArray != null)
			{

				if(m_saleData == null) m_saleData = new DiceSale();

				// Each element overwrites the same DiceSale, so with several sale entries only the
				// last one's value and dates remain.
				for (int i = 0; i < saleArray.Count; i++)
				{
					m_saleData.value = saleArray[i]["value"].AsInt;
					m_saleData.start_date = saleArray[i]["start_date"].AsDouble;
					m_saleData.end_date = saleArray[i]["end_date"].AsDouble;
				}
			}
		}
	}

	/// <summary>
	/// Sets id, name and asset file names from the asset JSON; the name can later be overwritten by
	/// server data that carries one.
	/// </summary>
	public void SetResData(SimpleJSON.JSONNode jsonData)
	{
		m_nId 			= jsonData["id"].AsInt;

		m_strName 		= jsonData["name"];

		m_strThumbFile	= jsonData["thumbnail"];
		m_strAniFileReady	= jsonData["ani_ready"];

		SimpleJSON.JSONArray data = jsonData ["ani_throw"].AsArray;
		
		// Clearing first keeps throw animations from piling up across reloads.
		if( m_strAniFileThrow != null )
			m_strAniFileThrow.Clear();

		for (int i=0; i<data.Count; i++)
		{
			m_strAniFileThrow.Add(data[i]) ;
		}
	}

	/// <summary>
	/// Sale window holding a value, with start and end times stored as doubles as read from JSON.
	/// </summary>
	public class DiceSale{
		public int value;
		public double start_date;
		public double end_date;

		public DiceSale()
		{

		}
	}

}
