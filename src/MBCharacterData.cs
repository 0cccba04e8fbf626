/*
 * Holds the static character tables parsed from JSON and the per-character record that lookups
 * return. LoadData_characterlist or LoadData must run first. They clear and refill
 * s_listCharacterConfig from resource rows via SetResData, match game rows by id with
 * GetCharacterDataOnLogin, and apply SetData for grade, max level, nation and group. They then
 * rebuild the level, skill-point and skill-type tables. The static finders scan
 * s_listCharacterConfig linearly, and the stat methods read s_listSkillType using the grade, group
 * and max level that SetData filled in.
 */
using System.Collections.Generic;
using SimpleJSON;
using System;
using UnityEngine;
using System.Linq;

/// <summary>
/// One character definition. Resource fields such as names, files and layout come from SetResData,
/// and game fields such as grade, level cap, nation and group come from SetData; an entry added to
/// s_listCharacter is the same object as its entry in s_listCharacterConfig.
/// </summary>
public class MBCharacterData
{
	public const int outlineCount = 5;

	public int m_nId;
	public MB_CARD_GRADE m_eGrade;
	public int m_nMaxLV;
	public MBNationData m_nationData;
	public int m_nType;
	public int m_nVariety;
	public int m_nParent;

	public List<List<int>> m_listStat = new List<List<int>>();
	public string m_strName;
	public string m_strThumbFile;
	public string m_strAniFile;
	public string m_strModel;
	public string m_strSound;
	public int m_nCollectionUse;
	public int m_nCollectionSort;
	public int m_nCharBg;
	public string m_strCharText;
	public float m_fCharPosX;
	public float m_fCharPosY;
	public float m_fCharScale;
	public int m_allyType;

	/// <summary>
	/// Parsed resource rows in load order; GetCharById and GetDefaultChar read element 0, so they
	/// need at least one entry.
	/// </summary>
	public static List<MBCharacterData> s_listCharacterConfig = new List<MBCharacterData>();
	/// <summary>
	/// Filled only by LoadData_characterlist, with the config objects whose id appeared in the
	/// bundled game rows.
	/// </summary>
	public static List<MBCharacterData> s_listCharacter = new List<MBCharacterData>();
	/// <summary>
	/// Sorted by m_nGrade after each load, so the price-bonus step can write to it by index 0 to 5.
	/// </summary>
	public static List<MBDataCharacterLevel> s_listLvData = new List<MBDataCharacterLevel>();
	public static List<MBCharacterSkillAddPoInt> s_listSkillAddPoint = new List<MBCharacterSkillAddPoInt>();
	/// <summary>
	/// Rows keyed by skill_type, 1-based skill_idx and grade, each holding per-level values in
	/// skill_data; GetMaxStat and GetStatByLevel read them.
	/// </summary>
	public static List<MBCharacterSkillType> s_listSkillType = new List<MBCharacterSkillType>();
	/// <summary>
	/// Cleared on each load; GetSortList filters it by group and grade.
	/// </summary>
	public static List<FMCharStatSort> s_charStatSort = new List<FMCharStatSort>();

	public class FMCharStatSort
	{
		public int m_nGroupId;
		public int m_nSKillId;
		public int m_nGrade;
	}

	public enum OutlineType
	{
		Main,
		Wait,
		Game,
		Preview,
		Count
	}

	// Character lists FuncCharacterInven sends (list_type); 1 is the player's own characters.
	public enum CharListType
	{
		MINE = 1,
	}

	public MBCharacterData()
	{
	}

	/// <summary>
	/// Maps the grade to its display label; any value not listed, including out-of-range casts,
	/// shows "C".
	/// </summary>
	public string gradeString
	{
		get
		{
			switch (m_eGrade)
			{
				case MB_CARD_GRADE.LV_1:
					return "C";
				case MB_CARD_GRADE.LV_2:
					return "B";
				case MB_CARD_GRADE.LV_3:
					return "A";
				case MB_CARD_GRADE.LV_4:
					return "A+";
				case MB_CARD_GRADE.LV_5:
					return "S";
				case MB_CARD_GRADE.LV_6:
					return "S+";
				case MB_CARD_GRADE.LV_7:
					return "SS";
				case MB_CARD_GRADE.LV_8:
					return "SS+";
				case MB_CARD_GRADE.LV_9:
					return "SSS";
				case MB_CARD_GRADE.LV_10:
					return "SSS+";
				default:
					return "C";
			}
		}
	}

	/// <summary>
	/// SetData stores the JSON grade minus one, and this adds it back: a row with grade 3 is stored
	/// as enum value 2 and gradeInt returns 3, the value compared with each skill-type row's grade.
	/// </summary>
	public int gradeInt
	{
		get
		{
			return (int)m_eGrade + 1;
		}
	}

	/// <summary>
	/// Casts each matching skill id straight to MB_CHARACTER_STAT in table order; duplicates are
	/// kept, and an empty list comes back when nothing matches.
	/// </summary>
	public static List<MB_CHARACTER_STAT> GetSortList(int nGroupId, int nGrade)
	{
		List<MB_CHARACTER_STAT> list = new List<MB_CHARACTER_STAT>();

		for (int i = 0; i < s_charStatSort.Count; i++)
		{
			FMCharStatSort obj = s_charStatSort[i];

			if (obj.m_nGrade == nGrade && obj.m_nGroupId == nGroupId)
			{
				list.Add((MB_CHARACTER_STAT)obj.m_nSKillId);
			}
		}

		return list;
	}

	/// <summary>
	/// Returns the value at index m_nMaxLV - 1 of the first skill-type row whose group, stat and
	/// grade match this character and whose skill_data reaches that index.
	/// </summary>
	public int GetMaxStat(MB_CHARACTER_STAT eStat)
	{
		// Only stat values 0 to 20 are accepted; any other value logs and yields 0.
		if ((int)eStat <= -1 || (int)eStat >= 21)
		{
			Debug.LogError("### MaxStat Error. " + eStat);
			return 0;
		}

		for (int i = 0; i < s_listSkillType.Count; i++)
		{
			MBCharacterSkillType obj = s_listSkillType[i];

			if (obj.skill_type != m_nType)
			{
				continue;
			}
			// skill_idx is 1-based, so stat 0 matches skill_idx 1.
			if ((int)eStat != obj.skill_idx - 1)
			{
				continue;
			}
			if (obj.grade != gradeInt)
			{
				continue;
			}
			// With m_nMaxLV 5 the value at index 4 is used, which needs at least 5 entries; a
			// shorter row is skipped and the search goes on, ending in 0 if no row fits.
			if (obj.skill_data.Count > m_nMaxLV - 1)
			{
				return obj.skill_data[m_nMaxLV - 1];
			}
		}

		return 0;
	}

	/// <summary>
	/// Uses the same match as GetMaxStat but indexes skill_data by level directly, so level 0 reads
	/// the first entry; a level past the row's length falls through to 0.
	/// </summary>
	public int GetStatByLevel(MB_CHARACTER_STAT eStat, int level)
	{
		if ((int)eStat <= -1 || (int)eStat >= 21)
		{
			Debug.LogError("### MaxStat Error. " + eStat);
			return 0;
		}
		for (int i = 0; i < s_listSkillType.Count; i++)
		{
			MBCharacterSkillType obj = s_listSkillType[i];

			if (obj.skill_type != m_nType)
			{
				continue;
			}
			if ((int)eStat != obj.skill_idx - 1)
			{
				continue;
			}
			if (obj.grade != gradeInt)
			{
				continue;
			}
			if (obj.skill_data.Count > level)
			{
				return obj.skill_data[level];
			}
		}

		return 0;
	}

	/// <summary>
	/// Characters without nation data are skipped rather than compared.
	/// </summary>
	public static List<MBCharacterData> GetCharByNation(MB_NATION nation)
	{
		List<MBCharacterData> list = new List<MBCharacterData>();
		for (int i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if (s_listCharacterConfig[i].m_nationData == null)
			{
				continue;
			}

			if (s_listCharacterConfig[i].m_nationData.m_eNation == nation)
			{
				list.Add(s_listCharacterConfig[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// On an unknown id this logs and returns the first config entry instead of null, so callers
	/// get an object that may not be the character they asked for.
	/// </summary>
	public static MBCharacterData GetCharById(int nId)
	{
		for (int i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if (s_listCharacterConfig[i].m_nId == nId)
			{
				return s_listCharacterConfig[i];
			}
		}

		Debug.Log(string.Format("character id error: {0}", nId));
		return s_listCharacterConfig[0];
	}

	/// <summary>
	/// Does the same scan as GetCharById but returns null on a miss, which the loaders use to skip
	/// unknown rows.
	/// </summary>
	public static MBCharacterData GetCharacterDataOnLogin(int nId)
	{
		for (int i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if (s_listCharacterConfig[i].m_nId == nId)
			{
				return s_listCharacterConfig[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first config whose variety matches; m_nVariety is set only by SetData, so
	/// configs that no game row matched keep 0.
	/// </summary>
	public static MBCharacterData GetCharacterDataByVariety(int _nVariety)
	{
		for (int i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if (s_listCharacterConfig[i].m_nVariety == _nVariety)
			{
				return s_listCharacterConfig[i];
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the first config with this parent and a level cap of exactly 5, or null.
	/// </summary>
	public static MBCharacterData GetParentCharData(int _nParent)
	{
		for (var i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if(s_listCharacterConfig[i].m_nParent == _nParent && s_listCharacterConfig[i].m_nMaxLV == 5)
			{
				return s_listCharacterConfig[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Returns the text stored by SetResData, or an empty string when the id is unknown.
	/// </summary>
	public static string GetLimitedText(int _nID)
	{
		for (var i = 0; i < s_listCharacterConfig.Count; i++)
		{
			if(s_listCharacterConfig[i].m_nId == _nID)
			{
				return s_listCharacterConfig[i].m_strCharText;
			}
		}

		return string.Empty;
	}


	public static MBCharacterData GetDefaultChar()
	{
		return s_listCharacterConfig[0];
	}

	/// <summary>
	/// MAX yields null. NULL picks uniformly from all configs. Any other grade picks uniformly
	/// among configs of that grade, or returns null if there are none; the int overload of
	/// Random.Range excludes its upper bound, so indices run 0 to Count - 1.
	/// </summary>
	public static MBCharacterData GetRandomChar(MB_CARD_GRADE grade)
	{
		if (grade == MB_CARD_GRADE.MAX)
		{
			return null;
		}

		MBCharacterData temp = null;
		if (grade == MB_CARD_GRADE.NULL)
		{
			temp = s_listCharacterConfig[UnityEngine.Random.Range(0, s_listCharacterConfig.Count)];
		}
		else
		{
			List<MBCharacterData> arr = new List<MBCharacterData>();
			for (int i = 0; i < s_listCharacterConfig.Count; i++)
			{
				if (s_listCharacterConfig[i].m_eGrade == grade)
				{
					arr.Add(s_listCharacterConfig[i]);
				}
			}

			temp = arr.Count > 0 ? arr[UnityEngine.Random.Range(0, arr.Count)] : null;

			arr.Clear();
		}

		return temp;
	}

	/// <summary>
	/// Compares against the raw enum value, not gradeInt, and returns the first level entry with
	/// that grade or null.
	/// </summary>
	public MBDataCharacterLevel GetLVData()
	{
		for (var i = 0; i < s_listLvData.Count; i++)
		{
			var temp = s_listLvData[i];
			if (temp.m_nGrade == (int)m_eGrade)
			{
				return temp;
			}
		}

		return null;
	}

	/// <summary>
	/// node supplies the resource rows and max_skill_point; the game rows come from the bundled
	/// characterlist JSON.
	/// </summary>
	public static void LoadData_characterlist(JSONNode node)
	{
		JSONArray arr = node["character_config"].AsArray;

		MBDesignData.m_maxCharStat = node["max_skill_point"].AsInt;

		s_listCharacterConfig.Clear();
		s_listCharacter.Clear();


		for (var i = 0; i < arr.Count; i++)
		{
			JSONClass temp = arr[i].AsObject;

			MBCharacterData data = new MBCharacterData();
			// The suffix for the current language selects the localized name and text keys.
			data.SetResData(temp, MBCommonData.getSuffix(MBGlobal.Instance().SettingData.m_eLanguage));

			// The class defines no Equals, so Contains checks references, and data is a new object
			// here, so this takes the Add branch.
			if (s_listCharacterConfig.Contains(data))
			{
				s_listCharacterConfig[i] = data;
			}
			else
			{
				s_listCharacterConfig.Add(data);
			}
		}


		JSONNode json = MBCommonData.JsonParseBundle(MBResConst.data, "characterlist");

		// If the bundle is missing, the configs stay loaded, but s_listCharacter stays empty and
		// the level and skill tables keep their previous contents.
		if (json == null) return;
		arr = json["chracterlist"].AsArray;
		for (var i = 0; i < arr.Count; i++)
		{
			// Rows whose id has no config are logged and skipped; matching configs get their game
			// fields and are also added to s_listCharacter.
			var data = GetCharacterDataOnLogin(arr[i]["id"].AsInt);
			if (data == null)
			{
				Debug.LogError("No Char ID Error in parsing !!! Error Id:" + arr[i]["id"].AsInt);
				continue;
			}
			data.SetData(arr[i]);
			s_listCharacter.Add(data);
		}

		arr = json["chracter_grade_info"].AsArray;
		if (s_listLvData != null)
		{
			s_listLvData.Clear();
		}

		// The list was just cleared, so every row is appended.
		for (var i = 0; i < arr.Count; i++)
		{
			if (s_listLvData.Count <= i)
			{
				s_listLvData.Add(new MBDataCharacterLevel(arr[i]));
			}
		}

		// Sorting by grade lets the next step address grades by index.
		s_listLvData.Sort((obj_1, obj_2) => obj_1.m_nGrade.CompareTo(obj_2.m_nGrade));

		JSONClass arrPrice = json["chracter_maxlevel_price"].AsObject;

		// Keys "1" to "6" fill the bonus of the first six sorted entries, so at least six level
		// rows are needed whenever the price object has any entry; an empty object leaves the
		// bonuses unset.
		for (var i = 0; i < arrPrice.Count; i++)
		{
			s_listLvData[0].m_priceBonus = arrPrice["1"].AsInt;
			s_listLvData[1].m_priceBonus = arrPrice["2"].AsInt;
			s_listLvData[2].m_priceBonus = arrPrice["3"].AsInt;
			s_listLvData[3].m_priceBonus = arrPrice["4"].AsInt;
			s_listLvData[4].m_priceBonus = arrPrice["5"].AsInt;
			s_listLvData[5].m_priceBonus = arrPrice["6"].AsInt;
		}

		// Rebuilt from scratch, with each row parsing itself through SetData.
		arr = json["chracter_skill_add_point"].AsArray;
		if (s_listSkillAddPoint != null)
		{
			s_listSkillAddPoint.Clear();
		}

		for (var i = 0; i < arr.Count; i++)
		{
			MBCharacterSkillAddPoInt temp = new MBCharacterSkillAddPoInt();
			temp.SetData(arr[i]);
			s_listSkillAddPoint.Add(temp);
		}

		// Both the skill-type table and the stat-sort list are cleared before the rows are added.
		arr = json["chracter_skill_type"].AsArray;
		if (s_listSkillType != null)
		{
			s_listSkillType.Clear();
		}

		if (s_charStatSort != null)
		{
			s_charStatSort.Clear();
		}

		for (var i = 0; i < arr.Count; i++)
		{
			MBCharacterSkillType temp = new MBCharacterSkillType();
			temp.SetData(arr[i]);
			s_listSkillType.Add(temp);
		}
	}

	/// <summary>
	/// Takes resource and game JSON as separate nodes, uses the unlocalized SetResData keys and
	/// leaves s_listCharacter alone; the level, price and skill tables are rebuilt the same way as
	/// in LoadData_characterlist.
	/// </summary>
	public static void LoadData(JSONNode jsonAsset, JSONNode jsonData)
	{
		JSONArray arr = jsonAsset["characterlist"].AsArray;
		if (s_listCharacterConfig != null)
		{
			s_listCharacterConfig.Clear();
		}
		for (var i = 0; i < arr.Count; i++)
		{
			JSONClass temp = arr[i].AsObject;

			// After the Clear above, Count <= i holds for every row, so each row gets a new
			// object.
			if (s_listCharacterConfig.Count <= i)
			{
				MBCharacterData data = new MBCharacterData();
				data.SetResData(temp);
				s_listCharacterConfig.Add(data);
			}
			else
			{
				s_listCharacterConfig[i].SetResData(temp);
			}
		}


		// Game rows here only update existing configs; nothing is added to s_listCharacter.
		arr = jsonData["chracterlist"].AsArray;
		for (var i = 0; i < arr.Count; i++)
		{
			// GetCharacterDataOnLogin returns null for an unknown id, so that row takes the error
			// branch and is skipped.
			var data = GetCharacterDataOnLogin(arr[i]["id"].AsInt);
			if (data == null)
			{
				Debug.LogError("No Char ID Error in parsing !!!");
				continue;
			}

			data.SetData(arr[i]);
		}


		arr = jsonData["chracter_grade_info"].AsArray;
		if (s_listLvData != null)
		{
			s_listLvData.Clear();
		}
		for (var i = 0; i < arr.Count; i++)
		{
			if (s_listLvData.Count <= i)
			{
				s_listLvData.Add(new MBDataCharacterLevel(arr[i]));
			}
		}

		s_listLvData.Sort((obj_1, obj_2) => obj_1.m_nGrade.CompareTo(obj_2.m_nGrade));

		// Needs at least six level rows, as in LoadData_characterlist.
		JSONClass arrPrice = jsonData["chracter_maxlevel_price"].AsObject;

		for (var i = 0; i < arrPrice.Count; i++)
		{
			s_listLvData[0].m_priceBonus = arrPrice["1"].AsInt;
			s_listLvData[1].m_priceBonus = arrPrice["2"].AsInt;
			s_listLvData[2].m_priceBonus = arrPrice["3"].AsInt;
			s_listLvData[3].m_priceBonus = arrPrice["4"].AsInt;
			s_listLvData[4].m_priceBonus = arrPrice["5"].AsInt;
			s_listLvData[5].m_priceBonus = arrPrice["6"].AsInt;
		}

		arr = jsonData["chracter_skill_add_point"].AsArray;
		if (s_listSkillAddPoint != null)
		{
			s_listSkillAddPoint.Clear();
		}
		for (var i = 0; i < arr.Count; i++)
		{
			MBCharacterSkillAddPoInt temp = new MBCharacterSkillAddPoInt();
			temp.SetData(arr[i]);
			s_listSkillAddPoint.Add(temp);
		}

		arr = jsonData["chracter_skill_type"].AsArray;
		if (s_listSkillType != null)
		{
			s_listSkillType.Clear();
		}

		if (s_charStatSort != null)
		{
			s_charStatSort.Clear();
		}

		for (var i = 0; i < arr.Count; i++)
		{
			MBCharacterSkillType temp = new MBCharacterSkillType();
			temp.SetData(arr[i]);
			s_listSkillType.Add(temp);
		}

		Debug.Log("Asdad");

	}


	/// <summary>
	/// Copies id, grade, level cap, stats, name, files, sound, nation, parent and group, but not
	/// variety, collection, background, text, position, scale or ally type. m_listStat and
	/// m_nationData are assigned by reference, so both objects then share them, and a null source
	/// leaves this object unchanged.
	/// </summary>
	public void CopyData(MBCharacterData srcData)
	{
		if (srcData == null)
		{
			return;
		}

		m_nId = srcData.m_nId;
		m_eGrade = srcData.m_eGrade;
		m_nMaxLV = srcData.m_nMaxLV;
		m_listStat = srcData.m_listStat;
		m_strName = srcData.m_strName;
		m_strThumbFile = srcData.m_strThumbFile;
		m_strAniFile = srcData.m_strAniFile;
		m_strModel = srcData.m_strModel;
		m_strSound = srcData.m_strSound;
		m_nationData = srcData.m_nationData;
		m_nParent = srcData.m_nParent;
		m_nType = srcData.m_nType;
	}

	/// <summary>
	/// A "0" in the localized name or text column is treated as no value and stored as an empty
	/// string.
	/// </summary>
	public void SetResData(JSONNode jsonData, string suffix)
	{
		m_nId = jsonData["id"].AsInt;
		m_strThumbFile = jsonData["thumbnail"];
		m_strModel = jsonData["model"];
		m_strAniFile = jsonData["ani"];
		m_strName = jsonData["name@" + suffix];

		if (m_strName == "0") m_strName = string.Empty;

		m_strSound = jsonData["soundFolder"];
		m_nCollectionUse = jsonData["collectionUse"].AsInt;
		m_nCollectionSort = jsonData["collectionSort"].AsInt;
		m_nCharBg = jsonData["charBg"].AsInt;
		m_strCharText = jsonData["charText@"+ suffix];

		if (m_strCharText == "0") m_strCharText = string.Empty;

		m_fCharPosX = jsonData["charPosX"].AsFloat;
		m_fCharPosY = jsonData["charPosY"].AsFloat;
		// charScale and allyType are assigned only when the lookup is non-null; otherwise the
		// previous values stay.
		if (jsonData["charScale"] != null)
		{
			m_fCharScale = jsonData["charScale"].AsFloat;
		}
		if (jsonData["allyType"] != null)
		{
			m_allyType = jsonData["allyType"].AsInt;
		}

	}

	/// <summary>
	/// Reads the unlocalized name and charText keys and, unlike the suffixed overload, keeps "0" as
	/// it is.
	/// </summary>
	public void SetResData(JSONNode jsonData)
	{
		m_nId = jsonData["id"].AsInt;
		m_strThumbFile = jsonData["thumbnail"];
		m_strModel = jsonData["model"];
		m_strAniFile = jsonData["ani"];
		m_strName = jsonData["name"];
		m_strSound = jsonData["soundFolder"];
		m_nCollectionUse = jsonData["collectionUse"].AsInt;
		m_nCollectionSort = jsonData["collectionSort"].AsInt;
		m_nCharBg = jsonData["charBg"].AsInt;
		m_strCharText = jsonData["charText"];
		m_fCharPosX = jsonData["charPosX"].AsFloat;
		m_fCharPosY = jsonData["charPosY"].AsFloat;
		if (jsonData["charScale"] != null)
		{
			m_fCharScale = jsonData["charScale"].AsFloat;
		}
		if(jsonData["allyType"] != null)
		{
			m_allyType = jsonData["allyType"].AsInt;
		}
	}

	/// <summary>
	/// The grade is stored minus one, so JSON grade 1 becomes enum value 0, and the nation is
	/// resolved through MBNationData.GetNationData.
	/// </summary>
	public void SetData(JSONNode jsonData)
	{
		m_nId = jsonData["id"].AsInt;
		m_eGrade = (MB_CARD_GRADE)(jsonData["grade"].AsInt - 1);
		m_nMaxLV = jsonData["max_level"].AsInt;
		m_nationData = MBNationData.GetNationData(jsonData["nation_code"].AsInt);
		m_nType = jsonData["character_group"].AsInt;
		m_nVariety = jsonData["variety"].AsInt;
		m_nParent = jsonData["parent"].AsInt;
	}
}
