using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 로그인한 유저 정보.
/// The player as the game server reports it (login, FuncUserInfo and the inventory requests fill
/// it), plus what this device keeps about the player: the tutorial steps, attendance, gift guide
/// and friend request records.
/// </summary>
public class MBUserInfo : MBFriendInfo
{
	private static MBUserInfo _instance = null;

	public static MBUserInfo Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MBUserInfo();
			}

			return _instance;
		}
	}

	// 로그아웃, 재시작. 다음 Instance가 새로 만든다.
	public static void ResetInstance()
	{
		_instance = null;
	}

	// [Device] ===========================================================
	public string strDeviceModel;
	public string strPlatform;
	public string strOS;
	public string strAppID;
	public string strCountry;
	public string strDeviceLanguage;

	// [Login] ===========================================================
	public string strSessionKey = string.Empty;
	public long loginTime;
	public int iAttendSet;
	public int iAttendDay;
	public int iAttend2Day;
	public int dormantRewardType;
	public bool IsComeBackUser;
	public bool reviewReward;
	public FM_TCP_USER_STATE TcpState;

	// [Money] ===========================================================
	public MBInt nGold = new MBInt(0);
	public MBInt nDiamond = new MBInt(0);
	public MBInt nFriendPoint = new MBInt(0);
	public MBInt nEnergy = new MBInt(0);
	public long lEnergyRemineTime;
	public int nEventMoney;
	public int BeadCount;
	public int nGiftBox;

	// 게임머니
	public double dGame_Money;
	public double dGame_Safe_Money;
	public double dGameReault_Money;
	public bool m_bChangeGameMoney;
	public int nGame_Money_Charge_Cnt;
	public long lGame_Money_Charge_Reset_Time;
	public long lGame_Money_Charge_Update_Time;

	// 바이인
	public int m_nSelectBuyInOption;
	public int m_nKnowBuyIn;
	public int m_nBuyInOpenChannel;
	public bool m_bWaitRoomBuyIn;
	public int nOpen_Best_Channel;
	public int nOpen_Best_Channel_Speed;

	// [Profile] ===========================================================
	public int nGenderType;
	public int nBornedYear;
	public bool bBlockMessage;
	public bool IsMyChattingOnOff = true;
	public FM_CHAT_TYPE userChatType = FM_CHAT_TYPE.All;
	public int m_MessageCnt;
	public int ratingbasicpt;
	public int ratingmatchingpt;
	public int nGamePlayCnt;
	public VIPInfo m_VIPinfo = new VIPInfo();
	public int emoticon_reward_status;

	// [Inventory] ===========================================================
	public List<MBInfoCard> listCard = new List<MBInfoCard>();
	public List<MBInfoCard> listBuildingParts = new List<MBInfoCard>();
	public List<MBInfoCharacterData> listCharacter = new List<MBInfoCharacterData>();
	public List<MBInfoDiceData> listDice = new List<MBInfoDiceData>();
	public List<MBInfoItem> listItem = new List<MBInfoItem>();
	public List<MBInGameOtherUserCardInfo> listInGameUserCard = new List<MBInGameOtherUserCardInfo>();
	public int m_nCardSlotNumber;
	public int m_nBuildingPartsSlotNumber;
	public int m_nCharacterSlotNumber;
	public bool isNeedToRefreshBuildingParts;
	public bool isPurchasedPackageItem;

	// 건물 평균 등급과 다음 등급까지의 진행
	public MBInt nBuildingGrade = new MBInt(0);
	public MBInt nBuildingGradeExp = new MBInt(0);
	private int m_nBuildingGradeMaxExp = 0;

	// 도감
	public HashSet<MBCard> setCardBook = new HashSet<MBCard>();
	public List<MBInfoCardCollection> listCollections = new List<MBInfoCardCollection>();
	public List<MBCardBookReward> listCardBookReward = new List<MBCardBookReward>();

	// 버프 (카드 id)
	public List<int> m_BuffList = new List<int>();
	public List<int> m_BuffList_INGAME = new List<int>();
	public List<MBInt> m_listBuffCount = new List<MBInt>();
	public List<int> m_NewCardList = new List<int>();

	// 국가 스킬
	public int m_nationskill_deck_size;
	public List<FMNationSkillServerData> m_listNationSkillSeverData = new List<FMNationSkillServerData>();
	public List<FMNationSkillSlotSeverData> m_listNationSkillSlotData = new List<FMNationSkillSlotSeverData>();

	// 올인케어
	public AllInCareItem m_infoAllInCareItem = new AllInCareItem();
	public long m_allInCareTimeStamp;
	public DateTime m_allInCareReceiveTime = DateTime.MinValue;

	// 이벤트 슬롯
	public int m_eventSlotCnt;
	public DateTime m_eventSlotDate = DateTime.MinValue;

	// 시즌
	public SeasonPassInfo SeasonPass = new SeasonPassInfo();
	public int nLastSeasonPoint;
	public bool bChangeSeasonPoint;

	// [Mission] ===========================================================
	public List<MBInfoDailyMission> listDailyMission = new List<MBInfoDailyMission>();
	public List<MBInfoWeeklyMission> listWeeklyMission = new List<MBInfoWeeklyMission>();
	public List<MBInfoAchievement> listAchievement = new List<MBInfoAchievement>();
	public List<MBInfoFriendMission> listFriendMission = new List<MBInfoFriendMission>();
	public List<MBMissionData> AchievementOnPopup = new List<MBMissionData>();
	public Dictionary<int, MBDiceMission> DiceMissionList = new Dictionary<int, MBDiceMission>();
	public bool isGetDailyMission;
	public bool isGetWeeklyMission;
	public bool isGetAchievement;
	public bool alreadyMissionCheck;

	// 보상 받을 수 있는 개수 (뱃지)
	public MBInt iRewardCountDaily = new MBInt(0);
	public MBInt iRewardCountWeeklyMission = new MBInt(0);
	public MBInt iRewardCountAchievement = new MBInt(0);
	public MBInt iRewardCountCollection = new MBInt(0);

	// 친구 미션
	public MBFriendInfo missionFriend = new MBFriendInfo();
	public bool isMisstionFriendA;
	public bool isMisstionFriendB;
	public long m_lFriendMissionEndTime;

	// [Friend] ===========================================================
	public List<MBFriendInfo> listGameFriends = new List<MBFriendInfo>();
	public List<MBFriendInfo> listPendingFriends = new List<MBFriendInfo>();
	public List<MBFriendInfo> listRecommendFriends = new List<MBFriendInfo>();
	public List<InviteFriendUID> listInviteFriendUids = new List<InviteFriendUID>();
	public MBInt iFriendCount = new MBInt(0);
	public MBInt iFriendMenuCount = new MBInt(0);
	public MBInt iCountInvite = new MBInt(0);
	public int friendCnt;
	public int NeedToSynRankingFriend;

	// [Mail] ===========================================================
	public FM_MailType mailType = FM_MailType.None;
	public List<MBMailInfo> nowMailList = new List<MBMailInfo>();
	public List<MBMailInfo> socialList = new List<MBMailInfo>();
	public List<MBMailInfo> listMailForEventQueue = new List<MBMailInfo>();
	public List<MessageInfo> messageList = new List<MessageInfo>();
	public MBInt iMailCount = new MBInt(0);
	public int iMessageCnt;
	public int iNorMailCnt;
	public int iSocialCnt;
	public List<string> consumeCouponList = new List<string>();

	// [Sync] ===========================================================
	public bool m_needToSync;
	public bool m_needToSyncUserInfo;
	public bool m_needToSyncBuildingDeck;
	public bool m_needToSyncBuildingMission;
	public bool m_bSendFeveraction;
	public bool m_is7202;

	// [Tutorial] ===========================================================
	// 진행중인 안내 튜토리얼
	public FM_TUTORIAL_DESCRIPTION CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
	// 저장된 단계 상태 ("3{"0":"1",...}": 앞의 개수 자리 뒤에 단계별 값)
	public string m_strTutorialState = string.Empty;
	public int nTutorialMaxCnt;
	public bool IsTutorialLoadComplete;
	private List<int> m_listTutorial = new List<int>();

	// [Record] ===========================================================
	// 출석 보상을 본 기록, 선물 안내를 본 기록, 친구 요청 기록 (하루)
	public TimeRecord attendRecord = new TimeRecord("AttendRecord.dat");
	public TimeRecord GiftGuideRecord = new TimeRecord("GiftGuideRecord.dat");
	public TimeRecord friendRequestTimeRecord = new TimeRecord("FriendRequestTimeRecord.dat", 60 * 60 * 24);

	private MBUserInfo()
	{
		strDeviceModel = SystemInfo.deviceModel;
		strPlatform = Application.platform.ToString();
		strOS = Environment.OSVersion.ToString();
		strAppID = MBBuildSetting.PACKAGE_NAME;
		strCountry = NativePluginManager.Instance.GetCountryCode();
		strDeviceLanguage = NativePluginManager.Instance.GetLangagueCode();
	}

	public override void SetSocialUser(SocialUser user)
	{
		base.SetSocialUser(user);

		if (user != null)
		{
			KakaoPlayerID = user.NzPlayerId;
		}
	}

	// [Check] ===========================================================

	public bool isMe(MBFriendInfo friendInfo)
	{
		return friendInfo != null && isMe(friendInfo.strUID);
	}

	public bool isMe(string uid)
	{
		return string.IsNullOrEmpty(uid) == false && uid == strUID;
	}

	public bool HasFriend(string uid)
	{
		return listGameFriends.Exists(f => f.strUID == uid);
	}

	// [Cost] ===========================================================

	public void PayCost(MB_SHOP_TYPE_PRICE ePrice, double price)
	{
		AddCost(ePrice, -price);
	}

	/// <summary>
	/// Adds price to the currency it is paid in (a negative price takes it away).
	/// </summary>
	public void AddCost(MB_SHOP_TYPE_PRICE ePrice, double price)
	{
		switch (ePrice)
		{
			case MB_SHOP_TYPE_PRICE.GOLD:					nGold.Val += (int)price; break;
			case MB_SHOP_TYPE_PRICE.DIAMOND:				nDiamond.Val += (int)price; break;
			case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:	nFriendPoint.Val += (int)price; break;
			case MB_SHOP_TYPE_PRICE.EVENT_MONEY:			nEventMoney += (int)price; break;
			case MB_SHOP_TYPE_PRICE.GAME_MONEY:				dGame_Money += price; break;
			case MB_SHOP_TYPE_PRICE.TROPHY:					MBDesignData.m_CompetitionDesign.trophy += (int)price; break;
		}
	}

	/// <summary>
	/// Adds an item given straight to the player (not by mail).
	/// </summary>
	public void SetAmount(MB_SHOP_TYPE_ITEM eItem, double amount)
	{
		switch (eItem)
		{
			case MB_SHOP_TYPE_ITEM.TROPHY:
				MBDesignData.m_CompetitionDesign.trophy += (int)amount;
				break;
			case MB_SHOP_TYPE_ITEM.CHALLENGE_TICKET:
				MBDesignData.m_CompetitionDesign.challenge_ticket += (int)amount;
				break;
			case MB_SHOP_TYPE_ITEM.MAGIC_BEAD:
				BeadCount += (int)amount;
				break;
			case MB_SHOP_TYPE_ITEM.LUCKY_BOX:
				SocialExtension.Instance.LuckyBoxCount += (int)amount;
				break;
			case MB_SHOP_TYPE_ITEM.LUCKY_BOX_KEY:
				SocialExtension.Instance.LuckyBoxKeyCount += (int)amount;
				break;
			default:
				MBRewardInfo.Reward(eItem, string.Empty, amount);
				break;
		}
	}

	// 에너지는 0 아래로 내려가지 않는다
	public void EnergyAdd(int nAdd)
	{
		nEnergy.Val = Math.Max(0, nEnergy.Val + nAdd);
	}

	public void MailAdd()
	{
		iMailCount.Val++;
	}

	// [Building card] ===========================================================

	/// <summary>
	/// Puts a building card in the inventory: parts go to the parts list, others to the card list,
	/// and the card counts in the card book.
	/// </summary>
	public void AddBDCard(MBInfoCard card)
	{
		if (card == null)
			return;

		if (card.isPartsCard)
			listBuildingParts.Add(card);
		else
			listCard.Add(card);

		MBCard objCard = card.GetCard();
		if (objCard != null)
			setCardBook.Add(objCard);
	}

	public MBInfoCard GetCardInfoById(int id)
	{
		MBInfoCard card = listCard.Find(c => c.m_nId == id);
		if (card == null)
			card = listBuildingParts.Find(c => c.m_nId == id);

		return card;
	}

	public MBInfoCard GetCardInfoByInvenId(long invenId)
	{
		MBInfoCard card = listCard.Find(c => c.m_i64InvenId == invenId);
		if (card == null)
			card = listBuildingParts.Find(c => c.m_i64InvenId == invenId);

		return card;
	}

	// 가지고 있는 건물
	public bool HasCardDeck(int id)
	{
		return listCard.Exists(c => c.m_nId == id);
	}

	// 덱에 세운 건물
	public bool IsEquipCard(int id)
	{
		return listCard.Exists(c => c.m_nId == id && c.hasDeckNation);
	}

	public bool CheckBuffList(int id)
	{
		return m_BuffList.Contains(id);
	}

	// 덱에 세우지 않은 건물 수
	public int GetUnUsingBuildingCardCount()
	{
		return listCard.FindAll(c => c.hasDeckNation == false).Count;
	}

	public int GetBuildingPartsTotalCount()
	{
		int nCount = 0;
		foreach (MBInfoCard card in listBuildingParts)
			nCount += card.partsCount;

		return nCount;
	}

	// 가진 건물의 가격 합
	public double GetBuildingTotalPrice()
	{
		double dPrice = 0;
		foreach (MBInfoCard card in listCard)
			dPrice += card.m_totalPrice;

		return dPrice;
	}

	/// <summary>
	/// Rebuilds the card book from the inventory, and counts the card book rewards reached but not
	/// yet received.
	/// </summary>
	public void CheckCollectionCount()
	{
		setCardBook.Clear();
		foreach (MBInfoCard card in listCard)
		{
			MBCard objCard = card.GetCard();
			if (objCard != null)
				setCardBook.Add(objCard);
		}

		int nReward = 0;
		foreach (MBCardBookReward reward in listCardBookReward)
		{
			if (reward.isRewarded == false && reward.progress <= setCardBook.Count)
				nReward++;
		}

		iRewardCountCollection.Val = nReward;
	}

	/// <summary>
	/// The average grade (nBuildingGrade, from the server) is the grade sum of the deck buildings
	/// over their number; the exp toward the next average is what the sum has above the current
	/// one, out of one grade per building.
	/// </summary>
	public void UpdateBuildingGradeExp()
	{
		int nSum = 0;
		int nCount = 0;
		foreach (MBInfoCard card in listCard)
		{
			if (card.hasDeckNation == false)
				continue;

			nSum += card.GradeInt;
			nCount++;
		}

		m_nBuildingGradeMaxExp = nCount;
		nBuildingGradeExp.Val = Math.Max(0, Math.Min(nCount, nSum - nBuildingGrade.Val * nCount));
	}

	public int GetBuldingGradeExp()
	{
		return nBuildingGradeExp.Val;
	}

	public int GetBuldingGradeMaxExp()
	{
		return m_nBuildingGradeMaxExp;
	}

	// [Character] ===========================================================

	public MBInfoCharacterData GetCharInfoByInvenId(long invenId)
	{
		return listCharacter.Find(c => c.m_i64InvenId == invenId);
	}

	public MBCharacterData GetCharacterData(long invenId)
	{
		MBInfoCharacterData info = GetCharInfoByInvenId(invenId);
		return info != null ? info.GetCharacterData() : null;
	}

	public bool HasCharacter(int id)
	{
		return listCharacter.Exists(c => c.m_nId == id);
	}

	public bool isUsingCharacter(MBInfoCharacterData info)
	{
		return info != null && usingCharacter != null && info.m_i64InvenId == usingCharacter.m_i64InvenId;
	}

	/// <summary>
	/// The friend cards that can be sold: copies of a friend beyond the best one (highest level),
	/// when they are not in use, in a deck, locked or on an adventure.
	/// </summary>
	public List<MBInfoCharacterData> GetSaleFriendsList()
	{
		Dictionary<int, MBInfoCharacterData> dicBest = new Dictionary<int, MBInfoCharacterData>();
		foreach (MBInfoCharacterData info in listCharacter)
		{
			MBInfoCharacterData best;
			if (dicBest.TryGetValue(info.m_nId, out best) == false || best.m_nLevel < info.m_nLevel || isUsingCharacter(info))
			{
				if (best == null || isUsingCharacter(best) == false)
					dicBest[info.m_nId] = info;
			}
		}

		List<MBInfoCharacterData> list = new List<MBInfoCharacterData>();
		foreach (MBInfoCharacterData info in listCharacter)
		{
			if (dicBest[info.m_nId] == info)
				continue;
			if (isUsingCharacter(info) || info.m_nDeck != 0 || info.m_isLockMaterial != 0 || info.IsUsedAdventure)
				continue;

			list.Add(info);
		}

		return list;
	}

	// 재료 카드 노출 시간을 1초 줄인다
	public void RefreshMaterialTime()
	{
		foreach (MBInfoCharacterData info in listCharacter)
		{
			if (info.MultiplyExposedTime > TimeSpan.Zero)
			{
				info.MultiplyExposedTime -= TimeSpan.FromSeconds(1);
				if (info.MultiplyExposedTime < TimeSpan.Zero)
					info.MultiplyExposedTime = TimeSpan.Zero;
			}
		}
	}

	// [Dice] ===========================================================

	public MBInfoDiceData FindDiceInfoByDataId(int dataId)
	{
		return listDice.Find(d => d.m_dataId == dataId);
	}

	public MBInfoDiceData FindDiceInfoByInvenId(long invenId)
	{
		return listDice.Find(d => d.m_i64InvenId == invenId);
	}

	// 주사위 미션 진행 (미션 id -> 미션)
	public void SetDiceMissionList(JSONArray array)
	{
		DiceMissionList.Clear();
		if (array == null)
			return;

		for (int i = 0; i < array.Count; i++)
		{
			MBDiceMission mission = new MBDiceMission();
			mission.SetData(array[i]);
			DiceMissionList[mission.ID] = mission;
		}
	}

	// [Mission] ===========================================================

	public void SetFriendMissionEndTime(long endTime)
	{
		m_lFriendMissionEndTime = endTime;
	}

	// [Nation skill] ===========================================================

	public List<FMNationSkillServerData> GetNationSkillServerData()
	{
		return m_listNationSkillSeverData;
	}

	public FMNationSkillServerData GetNationSkillData(int my_nation_item_idx)
	{
		return m_listNationSkillSeverData.Find(d => d.my_nation_item_idx == my_nation_item_idx);
	}

	public void SetNationSkillServerData(JSONArray array)
	{
		m_listNationSkillSeverData.Clear();
		for (int i = 0; i < array.Count; i++)
		{
			m_listNationSkillSeverData.Add(new FMNationSkillServerData(array[i]));
		}
	}

	/// <summary>
	/// Replaces the items the server sent (by my_nation_item_idx) and adds the ones not held yet;
	/// bNew marks them as new.
	/// </summary>
	public void SetNationSkillServerData_Update(JSONArray array, bool bNew = false)
	{
		for (int i = 0; i < array.Count; i++)
		{
			FMNationSkillServerData data = new FMNationSkillServerData(array[i]);
			data.isNew = bNew;

			int index = m_listNationSkillSeverData.FindIndex(d => d.my_nation_item_idx == data.my_nation_item_idx);
			if (index >= 0)
				m_listNationSkillSeverData[index] = data;
			else
				m_listNationSkillSeverData.Add(data);
		}
	}

	/// <summary>
	/// Removes the items of the listed my_nation_item_idx; bRemoveFromSlot also empties the deck
	/// slots that held them.
	/// </summary>
	public void SetNationSkillServerData_Remove(JSONArray array, bool bRemoveFromSlot = false)
	{
		for (int i = 0; i < array.Count; i++)
		{
			int idx = array[i].AsInt;
			m_listNationSkillSeverData.RemoveAll(d => d.my_nation_item_idx == idx);

			if (bRemoveFromSlot)
			{
				foreach (FMNationSkillSlotSeverData slot in m_listNationSkillSlotData)
				{
					if (slot.my_nation_item_idx == idx)
						slot.my_nation_item_idx = 0;
				}
			}
		}
	}

	public void SetNationSkillSlotData(JSONArray array)
	{
		m_listNationSkillSlotData.Clear();
		for (int i = 0; i < array.Count; i++)
		{
			m_listNationSkillSlotData.Add(ReadSlotData(array[i]));
		}
	}

	// 같은 국가, 같은 순서의 슬롯을 바꾼다
	public void SetNationSkillSlotData_Update(JSONArray array)
	{
		for (int i = 0; i < array.Count; i++)
		{
			FMNationSkillSlotSeverData data = ReadSlotData(array[i]);

			int index = m_listNationSkillSlotData.FindIndex(s => s.nation_code == data.nation_code && s.order_seq == data.order_seq);
			if (index >= 0)
				m_listNationSkillSlotData[index] = data;
			else
				m_listNationSkillSlotData.Add(data);
		}
	}

	static FMNationSkillSlotSeverData ReadSlotData(JSONNode node)
	{
		FMNationSkillSlotSeverData data = new FMNationSkillSlotSeverData();
		data.nation_code = node["nation_code"].AsInt;
		data.mission_id = node["mission_id"].AsInt;
		data.is_open = node["is_open"].AsInt;
		data.name = node["name"];
		data.max_count = node["max_count"].AsInt;
		data.user_cnt = node["user_cnt"].AsInt;
		data.my_nation_item_idx = node["my_nation_item_idx"].AsInt;
		data.order_seq = node["order_seq"].AsInt;
		data.is_active = node["is_active"].AsInt;
		return data;
	}

	public FMNationSkillSlotSeverData GetNationSkillSlotData(int my_nation_item_idx)
	{
		return m_listNationSkillSlotData.Find(s => s.my_nation_item_idx == my_nation_item_idx);
	}

	public List<FMNationSkillSlotSeverData> GetNationSkillSlotDataList(int nation_code)
	{
		return m_listNationSkillSlotData.FindAll(s => s.nation_code == nation_code);
	}

	// 스킬 슬롯이 열린 국가
	public List<MB_NATION> GetNationSkillNation()
	{
		List<MB_NATION> list = new List<MB_NATION>();
		foreach (FMNationSkillSlotSeverData slot in m_listNationSkillSlotData)
		{
			MB_NATION eNation = (MB_NATION)slot.nation_code;
			if (slot.is_open == 1 && list.Contains(eNation) == false)
				list.Add(eNation);
		}

		return list;
	}

	// 그 스킬을 덱에 세운 수
	public int GetNationSkillEquipCount(int id)
	{
		return m_listNationSkillSeverData.FindAll(d => d.id == id && d.deck_nation_code != 0).Count;
	}

	public bool HasSkill(int id, int grade)
	{
		return m_listNationSkillSeverData.Exists(d => d.id == id && d.grade == grade);
	}

	public bool IsEquipSkill(int id, int grade)
	{
		return m_listNationSkillSeverData.Exists(d => d.id == id && d.grade == grade && d.deck_nation_code != 0);
	}

	public bool IsNewNationSkill(int my_nation_item_idx)
	{
		FMNationSkillServerData data = GetNationSkillData(my_nation_item_idx);
		return data != null && data.isNew;
	}

	public void DisableNewTag(int my_nation_item_idx)
	{
		FMNationSkillServerData data = GetNationSkillData(my_nation_item_idx);
		if (data != null)
			data.isNew = false;
	}

	// 국가가 놓인 맵 라인
	public MB_NATION_GROUP GetMapLine(int nation_code)
	{
		MBNationData nationData = MBNationData.GetNationData(nation_code);
		return nationData != null ? nationData.m_eGroup : MB_NATION_GROUP.NULL;
	}

	// [Tutorial] ===========================================================

	/// <summary>
	/// Loads the tutorial steps saved for the player (Kakao leaderboard property); done when
	/// IsTutorialLoadComplete is set.
	/// </summary>
	public IEnumerator CoInitTutorial()
	{
		IsTutorialLoadComplete = false;
		LeaderBoardForKakao.LoadTutorialState();

		while (IsTutorialLoadComplete == false)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Reads the steps from m_strTutorialState (the object after the count) into the list and the
	/// device's per-player step flags.
	/// </summary>
	public void SetTutorialList()
	{
		m_listTutorial.Clear();

		JSONNode node = null;
		int nStart = (m_strTutorialState != null) ? m_strTutorialState.IndexOf('{') : -1;
		if (nStart >= 0)
			node = JSON.Parse(m_strTutorialState.Substring(nStart));

		for (int i = 0; i < nTutorialMaxCnt; i++)
		{
			int nValue = 0;
			if (node != null && node[i.ToString()] != null)
				int.TryParse(node[i.ToString()], out nValue);

			m_listTutorial.Add(nValue);
			PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(string.Format("TUTORIAL_{0}", i)), nValue);
		}
	}

	public int GetTutoValue(FM_TUTORIAL_DESCRIPTION eTuto)
	{
		int index = (int)eTuto;
		if (index >= 0 && index < m_listTutorial.Count)
			return m_listTutorial[index];

		return PlayerPrefs.GetInt(MBSettingData.GetStringWithUID(string.Format("TUTORIAL_{0}", index)), 0);
	}

	public bool IsTutorialComplete(FM_TUTORIAL_DESCRIPTION eTuto)
	{
		return GetTutoValue(eTuto) != 0;
	}

	/// <summary>
	/// Saves a step: -1 marks it done, any other value is kept as the step's value. The steps are
	/// then saved for the player again.
	/// </summary>
	public void SaveStepTutorial(FM_TUTORIAL_DESCRIPTION eTuto, int nValue)
	{
		int index = (int)eTuto;
		if (nValue == -1)
			nValue = 1;

		while (m_listTutorial.Count <= index)
			m_listTutorial.Add(0);

		m_listTutorial[index] = nValue;
		PlayerPrefs.SetInt(MBSettingData.GetStringWithUID(string.Format("TUTORIAL_{0}", index)), nValue);

		LeaderBoardForKakao.SaveTutorialState(LeaderBoardForKakao.GetMakeStringTutorial(false));
	}

	// [Record] ===========================================================

	// 이 기기에 남긴 유저 기록을 모두 지운다
	public void AllRecordClear()
	{
		attendRecord.Clear();
		GiftGuideRecord.Clear();
		friendRequestTimeRecord.Clear();
	}
}
