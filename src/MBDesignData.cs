/*
 * Keeps the server's design numbers in static tables, which the rest of the game reads through
 * getters. SetData and SetNationSkillData parse a SimpleJSON answer into those tables. A list or
 * dictionary is cleared and refilled only when its key holds an array, so a partial answer keeps
 * the other tables. The getters never throw on a missing entry: a grade past a table, an unknown
 * channel or an absent key gives 0, -1 or an empty list. That is also what every getter returns
 * before any Set call.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// 디자인 데이터: the game's numbers that the server hands out.
/// SetData takes the FuncDesignData answer, SetNationSkillData the FuncNationItemDesignData
/// answer; each key is read only when it is there, so an answer without it keeps what was set.
/// Price tables by grade are arrays indexed by the grade value; tables by several keys are arrays
/// of objects.
/// </summary>
public class MBDesignData
{
	// 게임머니 충전(리필) 설정
	public class RefillMoneyResetData
	{
		public double game_money_basic_charge_quantity;	// 한번에 채워주는 양
		public double game_money_charge_total;			// 채워주는 기준 (이보다 적을 때 충전)
		public int game_money_charge_multiple;
		public int game_money_max_charge_cnt;			// 하루 충전 횟수
		public int game_money_cooltime;					// 충전 횟수가 초기화되는 시각(시)
	}

	// 채널 입장권
	public class ChannelPassport
	{
		public int game_type;		// 101 일반, 102 스피드
		public int channel_type;	// 채널 id
		public double condition;	// 이 금액보다 적으면 입장권으로 들어간다
		/// <summary>
		/// Built in SetData from the passport's own items, name and price.
		/// </summary>
		public MBShopItem shopItem;
	}

	// [Design] ===========================================================
	public static RefillMoneyResetData refillMoneyResetData = new RefillMoneyResetData();
	public static ChannelInfoManager m_ChannelInfoManager = new ChannelInfoManager();
	/// <summary>
	/// SetData clears and refills this list in place; the list object itself is never replaced.
	/// </summary>
	public static List<ChannelPassport> m_listChannelPassport = new List<ChannelPassport>();
	public static CompetitionDesign m_CompetitionDesign = new CompetitionDesign();

	public static double m_ingameGetMoneyMax = 0;		// 게임머니 보유 한도
	public static double m_dStandardBuyInMoney = 0;		// 바이인 기준 금액
	public static int m_nRandomItem_InGame = 0;			// 환불되는 랜덤 버프 id

	public static int friendPointMax = 0;
	public static int energyMax = 0;
	public static int characterInvenCntMax = 0;
	public static bool socialIsBuy = false;
	public static int randCoupleMsgSendItemAmount = 0;
	public static int randCoupleMsgRecvItemAmount = 0;

	// 캐릭터/주사위 스탯 최대치 (캐릭터, 주사위 테이블이 넣는다)
	public static int m_maxCharStat = 0;
	public static int m_maxDiceStat = 0;

	// 스탯별 효과 비율
	public static Dictionary<MB_CHARACTER_STAT, double> skillRate = new Dictionary<MB_CHARACTER_STAT, double>();

	// 건물 스킬 업그레이드 가격
	public static double buildingSkillUpPerGold = 0;
	public static double buildingSkillUpPerGoldMax = 0;
	public static int buildingSkillUpPerLucky = 0;

	// 친구(캐릭터) 판매가: 등급별 기본가 + 경험치당 가격
	public static Dictionary<MB_CARD_GRADE, int> GradeDefaultDic = new Dictionary<MB_CARD_GRADE, int>();
	public static int ExpDefaultValue = 0;

	// 등급별 가격표
	static List<int> s_listBuildingGradeUp = new List<int>();
	/// <summary>
	/// These grade tables are read through GetByIndex. With [100, 200], grade 1 gives 200 and grade
	/// 2 gives 0.
	/// </summary>
	static List<double> s_listBuildingLevelUp = new List<double>();
	static List<int> s_listBuildingMaterialNeedCount = new List<int>();
	static List<int> s_listCharacterGradeUp = new List<int>();

	// 레벨별 방 입장 에너지
	static List<int> s_listRoomLevelNeedsEnergy = new List<int>();

	// 채널별로 나오는 건물 (채널 id -> 건물 카드 id)
	static Dictionary<int, List<int>> s_dicRoomBuilding = new Dictionary<int, List<int>>();
	/// <summary>
	/// ReadRoomBuilding fills this speed table and the normal one above. GetRoomNuminBuildingList
	/// picks between them by bSpeed, while GetRoomBuildingList reads only the normal one.
	/// </summary>
	static Dictionary<int, List<int>> s_dicRoomBuildingSpeed = new Dictionary<int, List<int>>();

	// [Nation skill] ===========================================================
	public static List<FMNationSkillDesignData> m_listNationSkillDesignData = new List<FMNationSkillDesignData>();

	public static int nation_item_price_type = 0;		// 인벤 확장 가격 타입 (MB_SHOP_TYPE_PRICE)
	public static int nation_item_add_price = 0;
	public static int nation_item_add_size = 0;
	public static int nation_item_max_size = 0;

	/// <summary>
	/// Keys come from Key, so grade 2 level 7 is stored and looked up as "2_7". Writers and getters
	/// must pass the parts in the same order.
	/// </summary>
	static Dictionary<string, int> s_dicNationSkillLevelUpPrice = new Dictionary<string, int>();	// "등급_레벨"
	static Dictionary<string, int> s_dicNationSkillLevelUpPct = new Dictionary<string, int>();		// "재료등급_등급"
	static Dictionary<string, int> s_dicSkillActivePct = new Dictionary<string, int>();			// "종류_등급_레벨"
	static List<int> s_listNationSkillMergePrice = new List<int>();
	static List<int> s_listNationSkillSellPrice = new List<int>();

	// [Set] ===========================================================

	public static void SetData(JSONNode data)
	{
		// A null answer leaves every table as it was.
		if (data == null)
			return;

		// Runs first and gets the whole answer, whatever keys it holds.
		m_ChannelInfoManager.SetData(data);

		JSONNode refill = data["refill_money"];
		// When refill_money is present, all five fields are overwritten, and a field missing
		// inside it reads as 0.
		if (refill != null)
		{
			refillMoneyResetData.game_money_basic_charge_quantity = refill["game_money_basic_charge_quantity"].AsDouble;
			refillMoneyResetData.game_money_charge_total = refill["game_money_charge_total"].AsDouble;
			refillMoneyResetData.game_money_charge_multiple = refill["game_money_charge_multiple"].AsInt;
			refillMoneyResetData.game_money_max_charge_cnt = refill["game_money_max_charge_cnt"].AsInt;
			refillMoneyResetData.game_money_cooltime = refill["game_money_cooltime"].AsInt;
		}

		// AsArray gives null when the key is missing or is not an array, which is what the test
		// below checks; an empty array still clears the list.
		JSONArray arrPassport = data["channel_passport"].AsArray;
		if (arrPassport != null)
		{
			m_listChannelPassport.Clear();
			for (int i = 0; i < arrPassport.Count; i++)
			{
				JSONNode node = arrPassport[i];
				ChannelPassport passport = new ChannelPassport();
				passport.game_type = node["game_type"].AsInt;
				passport.channel_type = node["channel_type"].AsInt;
				passport.condition = node["condition"].AsDouble;

				JSONArray items = node["items"].AsArray;
				// A passport without items gets an empty JSONArray, so MBShopItem never receives
				// null.
				passport.shopItem = new MBShopItem(items != null ? items : new JSONArray(), passport.game_type, passport.channel_type, node["name"], node["price"].AsInt);

				m_listChannelPassport.Add(passport);
			}
		}

		if (data["ingame_get_money_max"] != null)		m_ingameGetMoneyMax = data["ingame_get_money_max"].AsDouble;
		if (data["standard_buy_in_money"] != null)		m_dStandardBuyInMoney = data["standard_buy_in_money"].AsDouble;
		if (data["friend_point_max"] != null)			friendPointMax = data["friend_point_max"].AsInt;
		if (data["energy_max"] != null)					energyMax = data["energy_max"].AsInt;
		if (data["character_inven_cnt_max"] != null)	characterInvenCntMax = data["character_inven_cnt_max"].AsInt;
		// Only 1 turns this on; 0, 2 or a non-number all give false.
		if (data["social_is_buy"] != null)				socialIsBuy = data["social_is_buy"].AsInt == 1;
		if (data["rand_couple_msg_send_item_amount"] != null) randCoupleMsgSendItemAmount = data["rand_couple_msg_send_item_amount"].AsInt;
		if (data["rand_couple_msg_recv_item_amount"] != null) randCoupleMsgRecvItemAmount = data["rand_couple_msg_recv_item_amount"].AsInt;
		if (data["building_skill_up_per_gold"] != null)		buildingSkillUpPerGold = data["building_skill_up_per_gold"].AsDouble;
		if (data["building_skill_up_per_gold_max"] != null)	buildingSkillUpPerGoldMax = data["building_skill_up_per_gold_max"].AsDouble;
		if (data["building_skill_up_per_lucky"] != null)	buildingSkillUpPerLucky = data["building_skill_up_per_lucky"].AsInt;
		if (data["exp_default_value"] != null)			ExpDefaultValue = data["exp_default_value"].AsInt;

		JSONArray arrSkillRate = data["skill_rate"].AsArray;
		if (arrSkillRate != null)
		{
			skillRate.Clear();
			for (int i = 0; i < arrSkillRate.Count; i++)
			{
				// Assigning through the indexer lets a repeated stat overwrite the earlier rate,
				// where Add would throw. The int is cast to the enum unchecked, so an id with no
				// name still becomes a key. A stat the answer omits has no key, and reading it
				// through the indexer throws.
				skillRate[(MB_CHARACTER_STAT)arrSkillRate[i]["stat"].AsInt] = arrSkillRate[i]["rate"].AsDouble;
			}
		}

		ReadIntList(data["building_grade_up_price"], s_listBuildingGradeUp);
		ReadIntList(data["building_material_need_count"], s_listBuildingMaterialNeedCount);
		ReadIntList(data["character_grade_up_price"], s_listCharacterGradeUp);
		ReadIntList(data["room_level_needs_energy"], s_listRoomLevelNeedsEnergy);

		// These are read as doubles rather than through ReadIntList, which reads each entry with
		// AsInt and would not keep a fractional price such as 1.5.
		JSONArray arrLevelUp = data["building_level_up_price"].AsArray;
		if (arrLevelUp != null)
		{
			s_listBuildingLevelUp.Clear();
			for (int i = 0; i < arrLevelUp.Count; i++)
				s_listBuildingLevelUp.Add(arrLevelUp[i].AsDouble);
		}

		// The normal and speed tables are filled separately, and either may be absent from the
		// answer.
		ReadRoomBuilding(data["room_building_list"], s_dicRoomBuilding);
		ReadRoomBuilding(data["room_building_list_speed"], s_dicRoomBuildingSpeed);
	}

	public static void SetNationSkillData(JSONNode data)
	{
		if (data == null)
			return;

		// The design list is replaced only when nation_item_design is an array, the same rule
		// SetData follows.
		JSONArray arrDesign = data["nation_item_design"].AsArray;
		if (arrDesign != null)
		{
			m_listNationSkillDesignData.Clear();
			for (int i = 0; i < arrDesign.Count; i++)
			{
				JSONNode node = arrDesign[i];
				FMNationSkillDesignData design = new FMNationSkillDesignData();
				// Each row becomes a new FMNationSkillDesignData; numeric fields are read with
				// AsInt and text fields take the node's string.
				design.id = node["id"].AsInt;
				design.skill_type = node["skill_type"].AsInt;
				design.start_grade = node["start_grade"].AsInt;
				design.basic_max_level = node["basic_max_level"].AsInt;
				design.max_grade = node["max_grade"].AsInt;
				design.max_level = node["max_level"].AsInt;
				design.skill_variety = node["skill_variety"].AsInt;
				design.img_num = node["img_num"];
				design.description = node["description"];
				design.description_1 = node["description_1"];
				design.description_2 = node["description_2"];
				design.description_3 = node["description_3"];
				design.description_4 = node["description_4"];
				design.description_5 = node["description_5"];
				design.description_6 = node["description_6"];
				design.description_7 = node["description_7"];
				design.deck_limit = node["deck_limit"].AsInt;
				design.name = node["name"];
				design.skill_type_name = node["skill_type_name"];
				design.is_upgrade_material = node["is_upgrade_material"].AsInt;
				design.is_open = node["is_open"].AsInt;
				design.map_line_deck = node["map_line_deck"];

				// Rows keep the answer's order. GetNationSkillData returns the first row with a
				// matching id, so a later row with the same id is never found.
				m_listNationSkillDesignData.Add(design);
			}
		}

		if (data["nation_item_price_type"] != null)	nation_item_price_type = data["nation_item_price_type"].AsInt;
		if (data["nation_item_add_price"] != null)	nation_item_add_price = data["nation_item_add_price"].AsInt;
		if (data["nation_item_add_size"] != null)	nation_item_add_size = data["nation_item_add_size"].AsInt;
		if (data["nation_item_max_size"] != null)	nation_item_max_size = data["nation_item_max_size"].AsInt;

		// Indexed by grade and read through GetByIndex, like the building tables.
		ReadIntList(data["merge_price"], s_listNationSkillMergePrice);
		ReadIntList(data["sell_price"], s_listNationSkillSellPrice);

		JSONArray arrLevelUpPrice = data["levelup_price"].AsArray;
		if (arrLevelUpPrice != null)
		{
			s_dicNationSkillLevelUpPrice.Clear();
			for (int i = 0; i < arrLevelUpPrice.Count; i++)
			{
				JSONNode node = arrLevelUpPrice[i];
				// A later row with the same grade and level overwrites the earlier price.
				s_dicNationSkillLevelUpPrice[Key(node["grade"].AsInt, node["level"].AsInt)] = node["price"].AsInt;
			}
		}

		JSONArray arrLevelUpPct = data["levelup_pct"].AsArray;
		if (arrLevelUpPct != null)
		{
			s_dicNationSkillLevelUpPct.Clear();
			for (int i = 0; i < arrLevelUpPct.Count; i++)
			{
				JSONNode node = arrLevelUpPct[i];
				// The material grade comes first in the key, matching the parameter order of
				// GetNationSkillLevelUpPct.
				s_dicNationSkillLevelUpPct[Key(node["material_grade"].AsInt, node["grade"].AsInt)] = node["pct"].AsInt;
			}
		}

		JSONArray arrActivePct = data["active_pct"].AsArray;
		if (arrActivePct != null)
		{
			s_dicSkillActivePct.Clear();
			for (int i = 0; i < arrActivePct.Count; i++)
			{
				JSONNode node = arrActivePct[i];
				// A three-part key: skill variety 1, grade 2, level 3 becomes "1_2_3".
				s_dicSkillActivePct[Key(node["skill_variety"].AsInt, node["grade"].AsInt, node["level"].AsInt)] = node["pct"].AsInt;
			}
		}
	}

	/// <summary>
	/// Fills list from a JSON array of numbers. A null node, or one that is not an array, returns
	/// before Clear, so the caller's list keeps what it had; an empty array empties it.
	/// </summary>
	static void ReadIntList(JSONNode node, List<int> list)
	{
		JSONArray array = (node != null) ? node.AsArray : null;
		if (array == null)
			return;

		list.Clear();
		for (int i = 0; i < array.Count; i++)
			list.Add(array[i].AsInt);
	}

	// [{"channel":1,"building":[id,...]}, ...]
	static void ReadRoomBuilding(JSONNode node, Dictionary<int, List<int>> dic)
	{
		// Builds one list per channel entry, so [{"channel":1,"building":[5,6]}] gives dic[1] =
		// [5, 6].
		JSONArray array = (node != null) ? node.AsArray : null;
		if (array == null)
			return;

		dic.Clear();
		for (int i = 0; i < array.Count; i++)
		{
			// Each entry gets a fresh list, so no two channels share one. An entry without
			// "building" maps to an empty list because ReadIntList leaves the list untouched.
			List<int> list = new List<int>();
			ReadIntList(array[i]["building"], list);
			// A repeated channel id replaces the earlier list.
			dic[array[i]["channel"].AsInt] = list;
		}
	}

	static string Key(params int[] values)
	{
		// Joins the parts with underscores: (3, 5) gives "3_5".
		return string.Join("_", values);
	}

	// 표에 없는 등급은 0
	static T GetByIndex<T>(List<T> list, int index)
	{
		// Both ends are guarded, so a grade of -1, or one past the last entry, gives default(T)
		// instead of throwing; that is 0 for the int and double tables.
		if (index < 0 || index >= list.Count)
			return default(T);

		return list[index];
	}

	// [Get] ===========================================================

	public static int GetBuildingGradeUp(int grade)					{ return GetByIndex(s_listBuildingGradeUp, grade); }
	public static double GetBuildingLevelUp(int grade)				{ return GetByIndex(s_listBuildingLevelUp, grade); }
	public static int GetBuildingMaterialNeedCount(int grade)		{ return GetByIndex(s_listBuildingMaterialNeedCount, grade); }
	public static int GetCharacterGradeUp(int grade)				{ return GetByIndex(s_listCharacterGradeUp, grade); }

	// 레벨의 방 입장 에너지. 표보다 높은 레벨은 마지막 값.
	public static int GetRoomLevelNeedsEnergy(int level)
	{
		// With no table loaded yet, the answer is 0 energy.
		if (s_listRoomLevelNeedsEnergy.Count == 0)
			return 0;

		// Clamps into the table. With [1, 2, 3], level 7 uses index 2 and gives 3, and level -1
		// uses index 0 and gives 1.
		int index = Math.Min(Math.Max(level, 0), s_listRoomLevelNeedsEnergy.Count - 1);
		return s_listRoomLevelNeedsEnergy[index];
	}

	// 채널에 나오는 건물 카드 id (복사본)
	public static List<int> GetRoomBuildingList(int channelLevel)
	{
		List<int> list;
		if (s_dicRoomBuilding.TryGetValue(channelLevel, out list))
			return new List<int>(list);

		// An unknown channel gives a new empty list rather than null.
		return new List<int>();
	}

	// 그 건물이 처음 나오는 채널. 없으면 -1.
	public static int GetRoomNuminBuildingList(int cardId, bool bSpeed)
	{
		Dictionary<int, List<int>> dic = bSpeed ? s_dicRoomBuildingSpeed : s_dicRoomBuilding;

		int channel = -1;
		foreach (KeyValuePair<int, List<int>> pair in dic)
		{
			// Keeps the smallest channel id that holds the card, whatever order the dictionary
			// yields, so a card listed in channels 3 and 1 gives 1.
			if (pair.Value.Contains(cardId) && (channel == -1 || pair.Key < channel))
				channel = pair.Key;
		}

		return channel;
	}

	/// <summary>
	/// The money a room of the channel needs to enter (the channel's minimum); 0 for an unknown
	/// channel.
	/// </summary>
	public static double GetRoomNeedsInitMoney(int channel, bool bSpeed = false)
	{
		// A linear scan in which the first channel whose ID, cast to int, matches wins.
		List<ChannelInfo> list = bSpeed ? m_ChannelInfoManager.SpeedChannelList : m_ChannelInfoManager.NormalChannelList;

		foreach (ChannelInfo info in list)
		{
			if ((int)info.ID == channel)
				return info.Min;
		}

		return 0;
	}

	// 그 돈으로 들어갈 수 있는 가장 높은 채널 (현재 모드). 없으면 0.
	public static int GetChannelFromMoney(double money)
	{
		return GetChannelFromMoney(m_ChannelInfoManager.ChannelList, money);
	}

	public static int GetChannelFromMoney2(double money, bool bSpeed)
	{
		return GetChannelFromMoney(bSpeed ? m_ChannelInfoManager.SpeedChannelList : m_ChannelInfoManager.NormalChannelList, money);
	}

	/// <summary>
	/// Picks the channel with the highest Min that is not above money. With Mins of 0, 10000 and
	/// 50000 and money of 20000, the 10000 channel wins; money below every Min matches nothing and
	/// returns 0.
	/// </summary>
	static int GetChannelFromMoney(List<ChannelInfo> list, double money)
	{
		int channel = 0;
		// Starting at double.MinValue means the first affordable channel is always taken, and the
		// >= lets a later channel with an equal Min replace an earlier one.
		double dMin = double.MinValue;

		foreach (ChannelInfo info in list)
		{
			if (info.Min <= money && info.Min >= dMin)
			{
				dMin = info.Min;
				channel = (int)info.ID;
			}
		}

		return channel;
	}

	// 앱 리뷰 보상을 아직 받지 않았으면 리뷰를 권할 수 있다
	public static bool CanReview()
	{
		// Reads the live user record, so the result changes as soon as reviewReward is set.
		return MBUserInfo.Instance.reviewReward == false;
	}

	// [Nation skill] ===========================================================

	public static FMNationSkillDesignData GetNationSkillData(int id)
	{
		// A linear search over the design list that returns null when no row has the id, so
		// callers must check the result.
		for (int i = 0; i < m_listNationSkillDesignData.Count; i++)
		{
			if (m_listNationSkillDesignData[i].id == id)
				return m_listNationSkillDesignData[i];
		}

		return null;
	}

	public static int GetNationSkillLevelUpPrice(int grade, int level)
	{
		int price;
		// A missing grade-level pair gives 0, the same as a table that was never loaded.
		return s_dicNationSkillLevelUpPrice.TryGetValue(Key(grade, level), out price) ? price : 0;
	}

	// 재료 등급으로 그 등급을 올릴 확률(%)
	public static int GetNationSkillLevelUpPct(int materialGrade, int grade)
	{
		int pct;
		return s_dicNationSkillLevelUpPct.TryGetValue(Key(materialGrade, grade), out pct) ? pct : 0;
	}

	// 스킬 발동 확률(%)
	public static int GetSkillActivePctData(int skillVariety, int grade, int level)
	{
		int pct;
		// Any missing combination gives 0%, including every call made before SetNationSkillData
		// has run.
		return s_dicSkillActivePct.TryGetValue(Key(skillVariety, grade, level), out pct) ? pct : 0;
	}

	/// <summary>
	/// Grades outside the table give 0 through GetByIndex.
	/// </summary>
	public static int GetNationSkillMergePrice(int grade)		{ return GetByIndex(s_listNationSkillMergePrice, grade); }
	public static int GetNationSkillSellPrice(int grade)		{ return GetByIndex(s_listNationSkillSellPrice, grade); }
}
