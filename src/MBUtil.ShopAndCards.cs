using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// 상점, 인벤토리, 카드, 이벤트, 친구.
/// Currency checks before a purchase, inventory room, reward and price names, card kinds, the
/// remote event options (Kakao app options), friends and names, and the building card
/// animations.
/// </summary>
public static partial class MBUtil
{
	#region Buy check

	/// <summary>
	/// Whether the player holds price of the currency. Cash is paid in the store, so it always
	/// passes here; with bSafeMoney the kept (safe) game money counts too.
	/// </summary>
	static bool HasEnough(MB_SHOP_TYPE_PRICE ePriceType, double dPrice, bool bSafeMoney)
	{
		if (dPrice <= 0)
			return true;

		MBUserInfo user = MBUserInfo.Instance;
		switch (ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.GOLD:					return user.nGold.Val >= dPrice;
			case MB_SHOP_TYPE_PRICE.DIAMOND:				return user.nDiamond.Val >= dPrice;
			case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:
			case MB_SHOP_TYPE_PRICE.FP_BOX:					return user.nFriendPoint.Val >= dPrice;
			case MB_SHOP_TYPE_PRICE.EVENT_MONEY:			return user.nEventMoney >= dPrice;
			case MB_SHOP_TYPE_PRICE.STAR_POINT:				return MBGlobal.m_starPointInfo != null && MBGlobal.m_starPointInfo.m_total >= dPrice;
			case MB_SHOP_TYPE_PRICE.TROPHY:					return MBDesignData.m_CompetitionDesign.trophy >= dPrice;
			case MB_SHOP_TYPE_PRICE.GAME_MONEY:
				return (bSafeMoney ? user.dGame_Money + user.dGame_Safe_Money : user.dGame_Money) >= dPrice;
			case MB_SHOP_TYPE_PRICE.CASH:
			case MB_SHOP_TYPE_PRICE.SNS_INVITE:				return true;
		}
		return false;
	}

	/// <summary>
	/// Runs onSuccess when the player can pay. Otherwise plays the lack sound, opens the popup of
	/// the missing currency (gold and gems offer the way to their shop), hands it to onPopup and
	/// runs onFail.
	/// </summary>
	public static bool CheckForBuy(MB_SHOP_TYPE_PRICE ePriceType, double dPrice, Action onSuccess = null, Action onFail = null, Action<MBPopupLayer> onPopup = null)
	{
		if (HasEnough(ePriceType, dPrice, false))
		{
			if (onSuccess != null)
				onSuccess();
			return true;
		}

		MBSoundManager.Instance().PlayOneShot("lack_source", 1f);

		MBPopupLayer popup = null;
		switch (ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.GOLD:
			{
				MBBasicBtn2Popup popupGold = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_gold_title, MBText.popup_lack_gold_text, true);
				popupGold.m_onBtn0 = () => { Scene400Store1.GoGoldShop(true, true, (int)dPrice); };
				popup = popupGold;
				break;
			}
			case MB_SHOP_TYPE_PRICE.DIAMOND:
			{
				MBBasicBtn2Popup popupGem = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_dia_title, MBText.popup_lack_dia_text, true);
				popupGem.m_onBtn0 = () => { Scene400Store1.GoGemShop(true, true, (int)dPrice); };
				popup = popupGem;
				break;
			}
			default:
				popup = PushLackPopup(ePriceType);
				break;
		}

		if (onPopup != null)
			onPopup(popup);
		if (onFail != null)
			onFail();
		return false;
	}

	// 부족 알림만 (상점 이동 없음)
	public static bool CheckForBuy_OnlyNtf(MB_SHOP_TYPE_PRICE ePriceType, double dPrice, Action onSuccess)
	{
		if (HasEnough(ePriceType, dPrice, false))
		{
			if (onSuccess != null)
				onSuccess();
			return true;
		}

		MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
		PushLackPopup(ePriceType);
		return false;
	}

	// 재화 확인만 (팝업 없음)
	public static bool CheckForBuyV2(MB_SHOP_TYPE_PRICE ePriceType, double dPrice)
	{
		return HasEnough(ePriceType, dPrice, false);
	}

	// 재화 확인만, 게임머니는 금고 머니까지 포함 (경쟁전 입장권)
	public static bool CheckForBuyV3(MB_SHOP_TYPE_PRICE ePriceType, double dPrice)
	{
		return HasEnough(ePriceType, dPrice, true);
	}

	static MBPopupLayer PushLackPopup(MB_SHOP_TYPE_PRICE ePriceType)
	{
		switch (ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.GOLD:
				return MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_gold_title, MBText.popup_lack_gold_text, true);
			case MB_SHOP_TYPE_PRICE.DIAMOND:
				return MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_dia_title, MBText.popup_lack_dia_text, true);
			case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:
			case MB_SHOP_TYPE_PRICE.FP_BOX:
				return MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_friendpoint_title, MBText.popup_lack_friendpoint_text, true);
		}
		return MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_property_lack_title, MBText.popup_property_lack_text, true);
	}

	/// <summary>
	/// Buys one character inventory expansion (the shop's inventory item of that step): asks
	/// first, checks the price, then sends the purchase. onDone runs after a successful purchase,
	/// onCancel when the player says no.
	/// </summary>
	public static void CheckForBuyCharacterInven(int nStep, Action onCancel, Action onDone)
	{
		MBShopItem item = MBGlobal.Instance().CharInvenItem(nStep);
		if (item == null)
			return;

		string strDesc = string.Format(MBText.shop_popup_buy_ask, GetPriceTypeString(item.eTypePrice), NumberFormat(item.nPrice), GetRewardTypeString(item.eTypeItem), NumberFormat(item.nCount));
		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.carddeck_card_slot_add, strDesc);
		popup.m_onBtn0 = () =>
		{
			CheckForBuy(item.eTypePrice, item.nPrice, () =>
			{
				BuyItemResponse response = new BuyItemResponse();
				response.onDone = (NetResponse result) =>
				{
					if (result.isSuccess() && onDone != null)
						onDone();
				};
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(item, response));
			});
		};
		popup.onClose = () =>
		{
			if (popup.m_msgResponse.GetData(2, -1) != 0 && onCancel != null)
				onCancel();
		};
	}

	#endregion

	#region Inventory

	// 건물 카드 (팩 포함)
	public static bool IsBuildingItem(MB_SHOP_TYPE_ITEM eType)
	{
		int nType = (int)eType;
		if (nType >= (int)MB_SHOP_TYPE_ITEM.NATION_BUILDING_CARD_PACK_0 && nType <= (int)MB_SHOP_TYPE_ITEM.NATION_BUILDING_CARD_PACK_MAX)
			return true;

		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD:
			case MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_1:
			case MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_2:
			case MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_3:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS:
			case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_1:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_2:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_HIGHEST_3:
			case MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK:
				return true;
		}
		return false;
	}

	// 건물 조각
	public static bool IsBuildingPartsItem(MB_SHOP_TYPE_ITEM eType)
	{
		return eType == MB_SHOP_TYPE_ITEM.BUILDING_PARTS;
	}

	// 캐릭터 (팩 포함)
	public static bool IsCharacterItem(MB_SHOP_TYPE_ITEM eType)
	{
		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.CHARACTER:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_KPOP:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_RION:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_TUBE_AP:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_APLUS:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_RION_AP:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND:
			case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK:
				return true;
		}
		return false;
	}

	// 재화 (팩이 아닌 수량 보상)
	public static bool IsMoneyItem(MB_SHOP_TYPE_ITEM eType)
	{
		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.GOLD:
			case MB_SHOP_TYPE_ITEM.DIAMOND:
			case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
			case MB_SHOP_TYPE_ITEM.ENERGY:
			case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
			case MB_SHOP_TYPE_ITEM.EVENT_MONEY:
			case MB_SHOP_TYPE_ITEM.TROPHY:
			case MB_SHOP_TYPE_ITEM.USER_EXP_POINT:
				return true;
		}
		return false;
	}

	// 건물 인벤토리에 nAmount 장이 더 들어가는가
	public static bool CheckBuildingCardInven(int nAmount)
	{
		return MBUserInfo.Instance.listCard.Count + nAmount <= MBUserInfo.Instance.m_nCardSlotNumber;
	}

	// 건물 조각 인벤토리에 nAmount 종이 더 들어가는가
	public static bool CheckBuildingPartsInven(int nAmount)
	{
		return MBUserInfo.Instance.listBuildingParts.Count + nAmount <= MBUserInfo.Instance.m_nBuildingPartsSlotNumber;
	}

	static bool CheckCharacterInven(int nAmount)
	{
		return MBUserInfo.Instance.listCharacter.Count + nAmount <= MBUserInfo.Instance.m_nCharacterSlotNumber + MBConst.CHARACTER_DECK_COUNT;
	}

	// 이미 가진 건물 조각의 건물 id 인가
	public static bool ContainsBuildingPartsId(int nBuildingId)
	{
		return MBUserInfo.Instance.listBuildingParts.Exists(card => card.m_nId == nBuildingId);
	}

	public static bool ContainsBuildingParts(long lInvenId)
	{
		return MBUserInfo.Instance.listBuildingParts.Exists(card => card.m_i64InvenId == lInvenId);
	}

	public static bool ContainsBuilding(long lInvenId)
	{
		return MBUserInfo.Instance.listCard.Exists(card => card.m_i64InvenId == lInvenId);
	}

	/// <summary>
	/// Whether nAmount items of the kind fit the inventory they go to. When they do not,
	/// bShowPopup tells the player which inventory is full.
	/// </summary>
	public static bool CheckInven(MB_SHOP_TYPE_ITEM eType, int nAmount, bool bShowPopup = true)
	{
		bool bFit = true;
		string strDesc = string.Empty;

		if (IsBuildingItem(eType))
		{
			bFit = CheckBuildingCardInven(nAmount);
			strDesc = string.Format(MBText.popup_building_inventory_lack_desc1, MBUserInfo.Instance.listCard.Count + nAmount - MBUserInfo.Instance.m_nCardSlotNumber);
		}
		else if (IsBuildingPartsItem(eType))
		{
			bFit = CheckBuildingPartsInven(nAmount);
			strDesc = string.Format(MBText.popup_building_inventory_lack_desc2, MBUserInfo.Instance.listBuildingParts.Count + nAmount - MBUserInfo.Instance.m_nBuildingPartsSlotNumber);
		}
		else if (IsCharacterItem(eType))
		{
			bFit = CheckCharacterInven(nAmount);
			strDesc = MBText.reward_character_name + " " + MBText.reward_lackdeckspace_text;
		}

		if (bFit == false && bShowPopup)
		{
			MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_inventory_lack_title, strDesc, true);
		}
		return bFit;
	}

	public static bool CheckInven(MBShopItem item)
	{
		if (item == null)
			return false;

		return CheckInven(item.eTypeItem, item.nCount + item.nCountBonus);
	}

	#endregion

	#region Reward and price text

	// 가격 재화 이름
	public static string GetPriceTypeString(MB_SHOP_TYPE_PRICE ePriceType)
	{
		switch (ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.GOLD:					return MBText.shop_price_type_gold;
			case MB_SHOP_TYPE_PRICE.DIAMOND:				return MBText.shop_price_type_diamond;
			case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX:	return MBText.shop_price_type_friendpoint;
			case MB_SHOP_TYPE_PRICE.CASH:					return MBText.shop_price_type_cash;
		}
		return MBText.shop_price_type_gold;
	}

	/// <summary>
	/// The name of a reward item: the server's item table first, then the built-in names.
	/// </summary>
	public static string GetRewardTypeString(MB_SHOP_TYPE_ITEM eType)
	{
		Dictionary<int, FMItemTypeInfo> dicItemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo;
		if (dicItemTypeInfo != null && dicItemTypeInfo.ContainsKey((int)eType) && string.IsNullOrEmpty(dicItemTypeInfo[(int)eType].strName) == false)
			return dicItemTypeInfo[(int)eType].strName;

		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.GOLD:			return MBText.reward_gold_name;
			case MB_SHOP_TYPE_ITEM.DIAMOND:			return MBText.reward_diamond_name;
			case MB_SHOP_TYPE_ITEM.ENERGY:			return MBText.reward_energy_name;
			case MB_SHOP_TYPE_ITEM.FRIENDPOINT:		return MBText.shop_price_type_friendpoint;
			case MB_SHOP_TYPE_ITEM.TROPHY:			return MBText.trophy;
		}

		if (IsBuildingItem(eType) || IsBuildingPartsItem(eType))
			return MBText.reward_building_name;
		if (IsCharacterItem(eType))
			return MBText.reward_character_name;

		return string.Empty;
	}

	// 수량 표기 형식 : 재화는 수만, 그 밖은 개수 단위
	public static string GetRewardQuantityUnit(MB_SHOP_TYPE_ITEM eType)
	{
		if (IsMoneyItem(eType))
			return "{0}";

		return MBText.unit_quantity;
	}

	// 보상 이름과 수량 ("골드 100"), bNewLine 이면 줄을 나눈다.
	public static string GetStringByRewardItem(MB_SHOP_TYPE_ITEM eType, int nAmount, bool bNewLine)
	{
		return string.Format("{0}{1}{2}", GetRewardTypeString(eType), bNewLine ? "\n" : " ", NumberFormat(nAmount));
	}

	/// <summary>
	/// The icon of a reward in an MBUISelector, in the order of the reward icon sprites
	/// (icon_reward_01 first): gem, gold, energy, premium character pack, character pack, premium
	/// building pack, building pack, friend point.
	/// </summary>
	public static int GetUINumByRewardType(MB_SHOP_TYPE_ITEM eType)
	{
		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.DIAMOND:						return 0;
			case MB_SHOP_TYPE_ITEM.GOLD:						return 1;
			case MB_SHOP_TYPE_ITEM.ENERGY:
			case MB_SHOP_TYPE_ITEM.INGAME_MONEY:				return 2;
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_APLUS:	return 3;
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND:	return 5;
			case MB_SHOP_TYPE_ITEM.FRIENDPOINT:					return 7;
		}

		if (IsCharacterItem(eType))
			return 4;
		if (IsBuildingItem(eType))
			return 6;

		return 1;
	}

	// 보상 아이콘 선택기
	public static MBUISelector GetRewardIconSelector(GameObject obj)
	{
		if (obj == null)
			return null;

		MBUISelector selector = obj.GetComponent<MBUISelector>();
		if (selector == null)
			selector = obj.GetComponentInChildren<MBUISelector>(true);
		return selector;
	}

	// 보상 종류 수 (한 번에 받은 우편 결과창 크기)
	public static int GetMailRewardResultTypeCount(List<MBRewardInfo> list)
	{
		if (list == null)
			return 0;

		HashSet<MB_SHOP_TYPE_ITEM> setType = new HashSet<MB_SHOP_TYPE_ITEM>();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i] != null)
				setType.Add(list[i].itemType);
		}
		return setType.Count;
	}

	// 보상 획득 음성
	public static void PlayRewardSound(MB_SHOP_TYPE_ITEM eType)
	{
		string strVoiceName = "get_present";
		switch (eType)
		{
			case MB_SHOP_TYPE_ITEM.DIAMOND:		strVoiceName = "get_present_jewel"; break;
			case MB_SHOP_TYPE_ITEM.GOLD:		strVoiceName = "get_present_gold"; break;
			case MB_SHOP_TYPE_ITEM.FRIENDPOINT:	strVoiceName = "get_present_box"; break;
		}
		MBSoundManager.Instance().PlayOneShot(strVoiceName, 1.0f);
	}

	// 천사(커플) 초대의 보유 머니
	public static string GetAngelMoney(double dMoney, bool bSpace)
	{
		return GetMoneyStringTwoLayer(dMoney, bSpace);
	}

	// 월급 보너스 : 은행 단계의 가격 (경쟁전은 경쟁전 은행 가격)
	public static double GetbankPriceMoney()
	{
		if (MBGlobal.Instance().IsCompetition)
			return MBEventLand.Instance().GetComBankPrice();

		switch (MBEventLand.Instance().GetBankLevel())
		{
			case 1:	return MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_1LV);
			case 2:	return MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_2LV);
			case 3:	return MBEventLand.Instance().GetPrice(eMAP_TYPE.TYPE_BANK_3LV);
		}
		return 0d;
	}

	// 다음 레벨 강화 가격
	public static double GetBuildingUpgradePrice(int nGrade, int nLevel)
	{
		if (nGrade < 0 || nGrade >= MBCard.s_listLvData.Count)
			return 0d;

		return MBCard.s_listLvData[nGrade].GetPriceToNext(nLevel);
	}

	// 특수 이미지(골드 라벨) 건물의 다음 레벨 강화 가격
	public static double GetSpecialMarkBuildingUpgradePrice(int nGrade, int nLevel)
	{
		if (nGrade < 0 || nGrade >= MBCard.s_listLvData.Count)
			return 0d;

		MBDataLv lvData = MBCard.s_listLvData[nGrade];
		if (nLevel + 1 >= lvData.m_listSpeicalPrice.Count || nLevel + 1 >= lvData.m_nMaxLv)
			return 0d;

		return lvData.m_listSpeicalPrice[nLevel + 1];
	}

	/// <summary>
	/// The shown number of a money channel: its place (seq) in the room design's speed or normal
	/// list; the channel number itself when the design does not have it.
	/// </summary>
	public static string GetChannelName(int nChannel, bool bSpeed = false)
	{
		List<ChannelInfo> listChannel = bSpeed ? MBDesignData.m_ChannelInfoManager.SpeedChannelList : MBDesignData.m_ChannelInfoManager.NormalChannelList;
		for (int i = 0; i < listChannel.Count; i++)
		{
			if ((int)listChannel[i].ID == nChannel)
				return listChannel[i].Seq.ToString();
		}
		return nChannel.ToString();
	}

	// 카드가 나오는 채널 이름
	public static string GetCardChannelName(int nChannel, bool bSpeed)
	{
		return GetChannelName(nChannel, bSpeed);
	}

	// 국가 스킬 등급 이름 : 스톤의 등급 (N등급)
	public static string GetSkillGradeName(int nGrade)
	{
		return string.Format(MBText.building_grade_format, nGrade);
	}

	// 캐릭터 등급 글자 (0부터 : 0 = C ... 9 = SSS+, MB_CARD_GRADE 처럼)
	public static string GetCharacterGradeText(int nGrade)
	{
		string[] arrGrade = { "C", "B", "A", "A+", "S", "S+", "SS", "SS+", "SSS", "SSS+" };
		if (nGrade < 0)
			return arrGrade[0];
		if (nGrade >= arrGrade.Length)
			return arrGrade[arrGrade.Length - 1];
		return arrGrade[nGrade];
	}

	// 텍스트 표에서 키로 찾기 (없으면 키)
	static string GetTextByKey(string strKey)
	{
		return MBText.Get(strKey);
	}

	// 스탯 이름과 설명 : 텍스트 표의 char_stat_name_N, char_stat_substance_N (N 은 1부터 센 스탯 번호:
	// FMSkillBalloon 의 파산 면제는 char_stat_name_10). 주사위 스탯도 같은 번호의 dice_stat_name_N, dice_stat_substance_N
	public static string GetCharacterStatText(MB_CHARACTER_STAT eStat)
	{
		if (eStat == MB_CHARACTER_STAT.NULL)
			return MBText.stat_name_none;
		return GetTextByKey("char_stat_name_" + ((int)eStat + 1));
	}

	public static string GetCharacterStatContentText(MB_CHARACTER_STAT eStat)
	{
		if (eStat == MB_CHARACTER_STAT.NULL)
			return MBText.stat_name_none;
		return GetTextByKey("char_stat_substance_" + ((int)eStat + 1));
	}

	public static string GetDiceStatText(MB_DICE_STAT eStat)
	{
		if (eStat == MB_DICE_STAT.NULL)
			return MBText.stat_name_none;
		return GetTextByKey("dice_stat_name_" + ((int)eStat + 1));
	}

	public static string GetDiceStatContentText(MB_DICE_STAT eStat)
	{
		if (eStat == MB_DICE_STAT.NULL)
			return MBText.stat_name_none;
		return GetTextByKey("dice_stat_substance_" + ((int)eStat + 1));
	}

	// 서버 스탯 번호는 1부터, 클라이언트는 0부터
	public static MB_CHARACTER_STAT ConvertTcpServerToClient_CharStatID(int nServerId)
	{
		int nId = nServerId - 1;
		if (nId < 0 || nId >= (int)MB_CHARACTER_STAT.MAX)
			return MB_CHARACTER_STAT.NULL;
		return (MB_CHARACTER_STAT)nId;
	}

	public static MB_DICE_STAT ConvertTcpServerToClient_DiceStatID(int nServerId)
	{
		int nId = nServerId - 1;
		if (nId < 0 || nId >= (int)MB_DICE_STAT.MAX)
			return MB_DICE_STAT.NULL;
		return (MB_DICE_STAT)nId;
	}

	// 팩 열기 연출의 팩 상자
	public static string GetOpenPackResName(PACK_TYPE ePackType)
	{
		string strName = "PackBody_Character";
		switch (ePackType)
		{
			case PACK_TYPE.CHARACTER_PREMIUM:
			case PACK_TYPE.CHARACTER_PREMIUM_5:
			case PACK_TYPE.CHARACTER_PREMIUM_10:
			case PACK_TYPE.CHARACTER_PREMIUM_30:
				strName = "PackBody_Character_Premium";
				break;
			case PACK_TYPE.CHARACTER_LEGEND:
				strName = "PackBody_Character_Legend";
				break;
			case PACK_TYPE.CHARACTER_PACKAGE:
				strName = "PackBody_Character_Package";
				break;
		}
		return MBResConst.UI_COMMON_PATH + strName;
	}

	#endregion

	#region Card

	static MB_CARD_TYPE CardType(MBInfoCard infoCard)
	{
		if (infoCard == null || infoCard.GetCard() == null)
			return MB_CARD_TYPE.NORMAL;
		return infoCard.GetCard().CardType;
	}

	public static bool IsBonusCard(MBInfoCard infoCard)
	{
		return CardType(infoCard) == MB_CARD_TYPE.BONUS;
	}

	public static bool IsSuperCard(MBInfoCard infoCard)
	{
		return infoCard != null && (infoCard.m_bSuperCard || CardType(infoCard) == MB_CARD_TYPE.SUPER);
	}

	public static bool IsBonusANDSuperCard(MBInfoCard infoCard)
	{
		return IsBonusCard(infoCard) || IsSuperCard(infoCard);
	}

	// 등급 없는 카드 (찬스 값 2)
	public static bool IsFreeCard(MBInfoCard infoCard)
	{
		return infoCard != null && infoCard.m_blnChanceCard == 2;
	}

	// 유저가 가진 건물 카드 (인벤토리 id 가 있다)
	public static bool IsUserCard(MBInfoCard infoCard)
	{
		return infoCard != null && infoCard.m_i64InvenId > 0;
	}

	// 카드 그룹 : 빌라, 빌딩, 호텔, 기본 랜드마크, 랜드마크
	public static bool IsBuildingCard(MBInfoCard infoCard)
	{
		return infoCard != null && infoCard.m_nCardGroup == (int)MB_CARDGROUP_TYPE.BUILDING;
	}

	public static bool IsHotelCard(MBInfoCard infoCard)
	{
		return infoCard != null && infoCard.m_nCardGroup == (int)MB_CARDGROUP_TYPE.HOTEL;
	}

	public static bool IsBasicLandMarkCard(MBInfoCard infoCard)
	{
		return infoCard != null && infoCard.m_nCardGroup == (int)MB_CARDGROUP_TYPE.BASIC_LANDMARK;
	}

	// 랜드마크 카드 : 카드 id 끝 두 자리가 90 이상 (일반 공개 카드는 90 미만)
	public static bool IsLandMarkCard(int nCardId)
	{
		return nCardId > 0 && (nCardId % 100) >= 90;
	}

	// 기본 건물(바닥) : 등급이 없는 카드
	public static bool IsDefaultBuilding(MBCard card)
	{
		return card != null && card.m_eGrade == MB_CARD_GRADE.NULL;
	}

	public static bool IsDefaultBuilding(MBInfoCard infoCard)
	{
		return infoCard != null && (IsFreeCard(infoCard) || IsDefaultBuilding(infoCard.GetCard()));
	}

	// 찬스 카드(카드키) 값
	public static int GetCardInfoBonusNum()
	{
		return 1;
	}

	// 건물 이미지 번호 : 주인의 색 (없으면 0)
	public static int GetBuildingImageNumFromChessman(MBChessMan chessMan)
	{
		if (chessMan == null)
			return 0;

		int nSlot = ColorSlot(chessMan.nUserInfoIndex, chessMan.e_Team);
		return nSlot < 0 ? 0 : nSlot;
	}

	#endregion

	#region Card frame

	/// <summary>
	/// Fills a building card frame through its binder: the card image, name, level, price, grade
	/// and the X button.
	/// </summary>
	public static void SetCardImg(MBInfoCard infoCard, GameObject objFrame, bool bShowXBtn, int nImgNum = 0, bool bHideLevel = false, bool bHidePrice = false, bool bHideName = false)
	{
		if (infoCard == null || objFrame == null)
			return;

		MBUIBinder binder = objFrame.GetComponent<MBUIBinder>();
		MBCard card = infoCard.GetCard();
		if (binder == null || card == null)
			return;

		UITexture texImage = binder.GetUI<UITexture>("Image");
		if (texImage != null && card.m_description != null)
		{
			if (card.GetCardType() == 0)
				LoadCardImgTextureBundleOrPath(texImage, card.GetCardImgType(nImgNum), MBResConst.sprites_building);
			else
				LoadCardImgTextureBundleOrPath(texImage, card.GetCardImgType(nImgNum), string.Format(MBResConst.sprites_player, nImgNum));
		}

		MBUIBinder.SetLabelText(binder, "Name", card.StrName);
		MBUIBinder.SetActive(binder, "Name", bHideName == false);

		MBUIBinder.SetLabelText(binder, "Lv", string.Format("Lv.{0}", infoCard.m_nLevel + 1));
		MBUIBinder.SetActive(binder, "Lv", bHideLevel == false);

		SetBuildingPrice(binder, (int)infoCard.m_basePrice);
		MBUIBinder.SetActive(binder, "Price", bHidePrice == false);

		MBUIBinder.SetLabelText(binder, "Grade", infoCard.GradeString);
		MBUIBinder.SetActive(binder, "XBtn", bShowXBtn);

		SetBuildingSkills(binder, infoCard.m_cardSkill);
	}

	public static void SetBuildingPrice(MBUIBinder binder, int nPrice)
	{
		if (binder == null)
			return;

		MBUIBinder.SetLabelText(binder, "Price", GetMoneyStringTwoLayer(nPrice, false));
	}

	// 스킬 아이콘 : "Skill" 아래 자식마다 하나
	public static void SetBuildingSkills(MBUIBinder binder, MBCardSkill[] skills)
	{
		if (binder == null)
			return;

		GameObject objSkill = binder.GetUI("Skill");
		if (objSkill == null)
			return;

		for (int i = 0; i < objSkill.transform.childCount; i++)
		{
			GameObject objIcon = objSkill.transform.GetChild(i).gameObject;
			bool bHas = skills != null && i < skills.Length && skills[i] != null && skills[i].m_nSkill >= 0;
			objIcon.SetActive(bHas);
			if (bHas)
			{
				MBNGUIUtil.SetSpriteName(objIcon, "icon_building_skill_" + skills[i].m_nSkill);
			}
		}
	}

	/// <summary>
	/// Fills a character card frame through its binder: grade background and border, portrait,
	/// grade, nation flag and, with bShowLevel, the level.
	/// </summary>
	public static void SetCharacterSmallImg(MBUIBinder binder, MBInfoCharacterData characterInfo, bool bShowLevel)
	{
		if (binder == null || characterInfo == null)
			return;

		MBCharacterData characterData = characterInfo.GetCharacterData();
		if (characterData == null)
			return;

		UISprite sprBg = binder.GetUI<UISprite>("Bg");
		if (sprBg != null)
			sprBg.color = GetCharBg1ColorByIdx(characterData.m_eGrade);

		MBNGUIUtil.SetSpriteName(binder.GetUI("Frame"), string.Format("cha_border_{0}", GetUserColorName(characterData.m_eGrade)));
		MBNGUIUtil.SetSpriteName(binder.GetUI("Img"), characterData.m_strThumbFile);
		MBNGUIUtil.SetSpriteName(binder.GetUI("Flag"), MBNationData.GetNationSpriteName(characterInfo.m_eNation));

		MBUIBinder.SetLabelText(binder, "Grade", characterData.gradeString);
		MBNGUIUtil.SetOutlineColor(binder.GetUI("Grade"), GetCharGradeColor(characterData.m_eGrade));

		MBUIBinder.SetLabelText(binder, "Lv", string.Format("Lv.{0}", characterInfo.m_nLevel + 1));
		MBUIBinder.SetActive(binder, "Lv", bShowLevel);
	}

	// 새 카드 프레임 : 위와 같고 등급 바탕은 스프라이트
	public static void SetCharacterSmallImgNew(MBUIBinder binder, MBInfoCharacterData characterInfo, bool bShowLevel)
	{
		SetCharacterSmallImg(binder, characterInfo, bShowLevel);

		if (binder == null || characterInfo == null || characterInfo.GetCharacterData() == null)
			return;

		MBNGUIUtil.SetSpriteName(binder.GetUI("GradeBg"), string.Format("cha_grade_{0}", GetUserColorName(characterInfo.GetCharacterData().m_eGrade)));
	}

	/// <summary>
	/// The friend's card: the friend's nickname, the profile picture from strURL and the grade
	/// colour of the card.
	/// </summary>
	public static void SetFriendCard(GameObject obj, MB_CARD_GRADE eGrade, string strNickName, string strURL)
	{
		if (obj == null)
			return;

		UILabel label = obj.GetComponentInChildren<UILabel>(true);
		if (label != null)
			label.text = strNickName;

		UITexture texProfile = obj.GetComponentInChildren<UITexture>(true);
		if (texProfile != null)
		{
			MBImageDownload.Instance.RequestProfileFromURLOrCache(texProfile, 128, 128, TextureFormat.RGB565, strURL, MBImageDownload.Instance.GetDefaultProfile(), true);
		}

		UISprite sprFrame = obj.GetComponentInChildren<UISprite>(true);
		if (sprFrame != null)
			sprFrame.color = MBGlobal.GetProfileBgColor((int)eGrade);
	}

	#endregion

	#region Building animation

	// 건물 카드 경험치 게이지 (MBCardFrame.PARTS.EXP_PROGRESS)
	static MBTweenProgressBar GetExpBar(MBUIBinder binder)
	{
		if (binder == null)
			return null;
		return binder.GetUI<MBTweenProgressBar>((int)MBCardFrame.PARTS.EXP_PROGRESS);
	}

	static float ExpRatio(MBDataExp expData, int nLevel, int nExp)
	{
		int nStart = expData.GetExp(nLevel);
		int nNext = expData.GetExpToNext(nLevel);
		if (nNext <= nStart)
			return 1f;
		return Mathf.Clamp01((float)(nExp - nStart) / (nNext - nStart));
	}

	static IEnumerator MoveExpBar(MBTweenProgressBar bar, float fFrom, float fTo, float fTime)
	{
		if (bar == null)
		{
			if (fTime > 0f)
				yield return new WaitForSeconds(fTime);
			yield break;
		}

		bar.enabled = true;
		bar.from = fFrom;
		bar.to = fTo;
		bar.duration = fTime;
		bar.ResetToBeginning();
		bar.PlayForward();
		if (fTime > 0f)
			yield return new WaitForSeconds(fTime);
		bar.value = fTo;
	}

	/// <summary>
	/// Plays a building card's experience from nExpFrom to nExpTo: the exp bar fills level by
	/// level, each level reached runs onLevelUp (and, with bEffect, shows the level-up effect;
	/// with bSound, plays its sound), onStep runs after every fill. Touch is off while it plays;
	/// bEnableTouch gives it back at the end. isSimpleMode jumps straight to the end.
	/// </summary>
	public static IEnumerator PlayBuildingLevelUp(MBInfoCard infoCard, MBUIBinder binder, int nExpFrom, int nExpTo, float fTime,
		Action onLevelUp = null, Action onStep = null, Action onFinish = null,
		bool bEffect = true, bool bSound = true, bool bEnableTouch = false, bool isSimpleMode = false, float fDelay = 0f)
	{
		if (fDelay > 0f)
			yield return new WaitForSeconds(fDelay);

		MBMainFrame mainFrame = MBGlobal.Instance().m_MainFrame;
		if (mainFrame != null)
			mainFrame.EnableTouch(false);

		MBDataExp expData = (infoCard != null && infoCard.GetCard() != null) ? infoCard.GetCard().GetExpData() : null;
		if (expData != null && expData.m_listExp.Count > 0)
		{
			MBTweenProgressBar bar = GetExpBar(binder);
			int nLevel = expData.GetLevel(nExpFrom);
			int nExp = nExpFrom;

			while (nExp < nExpTo)
			{
				int nNext = expData.GetExpToNext(nLevel);
				if (nNext <= 0)
				{
					// 최대 레벨
					yield return MoveExpBar(bar, ExpRatio(expData, nLevel, nExp), 1f, isSimpleMode ? 0f : fTime);
					break;
				}

				int nStepTo = Math.Min(nExpTo, nNext);
				yield return MoveExpBar(bar, ExpRatio(expData, nLevel, nExp), nStepTo >= nNext ? 1f : ExpRatio(expData, nLevel, nStepTo), isSimpleMode ? 0f : fTime);
				nExp = nStepTo;

				if (onStep != null)
					onStep();

				if (nExp >= nNext)
				{
					nLevel++;
					if (onLevelUp != null)
						onLevelUp();

					if (bEffect && binder != null)
						LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "LevelUP", binder.gameObject);
					if (bSound)
						MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);

					if (bar != null)
						bar.value = 0f;
				}
			}
		}

		if (bEnableTouch && mainFrame != null)
			mainFrame.EnableTouch(true);

		if (onFinish != null)
			onFinish();
	}

	/// <summary>
	/// Level and grade up together: when the grade stays, the exp plays as a level up; when it
	/// rises, the old grade's bar fills to its top, the grade-up effect plays and the new grade's
	/// exp plays from its start.
	/// </summary>
	public static IEnumerator StartCardBuildingLevelAndGradeUp(MonoBehaviour owner, MBUIBinder binder, MBInfoCard mainCard, MBInfoCard resultCard,
		MB_CARD_GRADE eStartGrade, MB_CARD_GRADE eResultGrade, int nStartExp, int nResultExp, float fTime, Action onLevelUp)
	{
		if (eStartGrade == eResultGrade || resultCard == null)
		{
			yield return owner.StartCoroutine(PlayBuildingLevelUp(mainCard, binder, nStartExp, nResultExp, fTime, onLevelUp, null, null, true, true, false));
			yield break;
		}

		// 이전 등급 최대 경험치까지
		int nMaxExp = (mainCard != null) ? mainCard.GetMaxExp() : nStartExp;
		yield return owner.StartCoroutine(PlayBuildingLevelUp(mainCard, binder, nStartExp, Math.Max(nStartExp, nMaxExp), fTime, onLevelUp, null, null, true, true, false));

		// 등급 상승
		if (binder != null)
			LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "GDUPComplete", binder.gameObject);
		MBSoundManager.Instance().PlayOneShot("levelup_card", 1f);

		// 새 등급 처음부터
		yield return owner.StartCoroutine(PlayBuildingLevelUp(resultCard, binder, 0, nResultExp, fTime, onLevelUp, null, null, true, false, false));
	}

	/// <summary>
	/// The rent balloon's rolling price: the number runs from dFrom to dTo over fScrollSpeed, the
	/// label pops after fScaleDelay for fScaleTime, and onDone runs lastDelay later.
	/// </summary>
	public static IEnumerator StartBalloonRentPrice(UILabel label, GameObject objScroll, double dFrom, double dTo,
		float fScrollSpeed, float fScaleDelay, float fScaleTime, float fLastDelay, Action onDone)
	{
		UILabel labelScroll = (objScroll != null) ? objScroll.GetComponentInChildren<UILabel>(true) : null;

		float fTime = 0f;
		while (fTime < fScrollSpeed)
		{
			fTime += Time.deltaTime;
			double dValue = dFrom + (dTo - dFrom) * Mathf.Clamp01(fTime / fScrollSpeed);
			if (labelScroll != null)
				labelScroll.text = GetMoneyStringTwoLayer(dValue, false);
			yield return null;
		}

		string strPrice = GetMoneyStringTwoLayer(dTo, false);
		if (labelScroll != null)
			labelScroll.text = strPrice;
		if (label != null)
			label.text = strPrice;

		if (fScaleDelay > 0f)
			yield return new WaitForSeconds(fScaleDelay);

		if (objScroll != null)
			yield return PopScale(objScroll.transform, fScaleTime);

		if (fLastDelay > 0f)
			yield return new WaitForSeconds(fLastDelay);

		if (onDone != null)
			onDone();
	}

	/// <summary>
	/// The land's toll is the same as before: the scroll shows the price with a short pop, the
	/// land's label gets it and onDone runs.
	/// </summary>
	public static IEnumerator StartBoardSamePrice(UILabel label, GameObject objScroll, double dPrice, MonoBehaviour owner, Action onDone)
	{
		string strPrice = GetMoneyStringTwoLayer(dPrice, true);

		if (objScroll != null)
		{
			UILabel[] labels = objScroll.GetComponentsInChildren<UILabel>(true);
			for (int i = 0; i < labels.Length; i++)
				labels[i].text = strPrice;

			yield return PopScale(objScroll.transform, 0.2f);
		}

		if (label != null)
			label.text = strPrice;

		if (onDone != null)
			onDone();
	}

	// 크기를 1.2배로 키웠다 되돌린다.
	static IEnumerator PopScale(Transform trans, float fTime)
	{
		Vector3 vScale = trans.localScale;
		float fHalf = fTime * 0.5f;
		float fElapsed = 0f;
		while (fElapsed < fTime && fHalf > 0f)
		{
			fElapsed += Time.deltaTime;
			float fRate = fElapsed < fHalf ? fElapsed / fHalf : Mathf.Clamp01((fTime - fElapsed) / fHalf);
			trans.localScale = vScale * (1f + 0.2f * fRate);
			yield return null;
		}
		trans.localScale = vScale;
	}

	/// <summary>
	/// Where the arrow points on a corner land: corner lands are twice the size of the others, so
	/// the arrow sits twice as far below the land's place.
	/// </summary>
	public static Vector3 GetEdgeLandPos(MBLand land)
	{
		if (land == null)
			return Vector3.zero;

		return new Vector3(land.v_OrgPos.x, land.v_OrgPos.y - 42f, land.v_OrgPos.z);
	}

	// 게임 중 슈퍼 슬롯 여부
	public static bool IsSuperSlot()
	{
		MBGamePlayManager.FMSlotReelData slotData = MBGamePlayManager.Instance().m_SlotReelDataInfo;
		return slotData != null && slotData.m_bSuperSlot;
	}

	// 도감 정렬 : 받을 보상 있는 것, 진행 중(남은 수 적은 순), 받은 것
	public static void BuildingCollectionListSort(List<MBInfoCardCollection> listCollection)
	{
		if (listCollection == null)
			return;

		listCollection.Sort((a, b) =>
		{
			int nOrderA = a.isRewarded ? 2 : (a.IsCollected() ? 0 : 1);
			int nOrderB = b.isRewarded ? 2 : (b.IsCollected() ? 0 : 1);
			if (nOrderA != nOrderB)
				return nOrderA.CompareTo(nOrderB);

			if (nOrderA == 1)
			{
				int nRemain = a.GetRemainCount().CompareTo(b.GetRemainCount());
				if (nRemain != 0)
					return nRemain;
			}
			return a.GetData().m_nDataId.CompareTo(b.GetData().m_nDataId);
		});
	}

	#endregion

	#region Kakao event option

	// 카카오 앱 옵션 (JSON 문자열, 따옴표는 &quot; 로 올 수 있다)
	static JSONNode GetKakaoOption(eKaKaoEventType eEvent)
	{
		string strData = Kakao3.GetKakaoEvent(eEvent);
		if (string.IsNullOrEmpty(strData))
			return null;

		return JSONNode.Parse(strData.Replace("&quot;", "\""));
	}

	static string OptionString(JSONNode node, string strKey)
	{
		if (node == null || node[strKey] == null)
			return string.Empty;

		string strValue = node[strKey];
		return strValue ?? string.Empty;
	}

	// "2019_01_31_09_00" (년_월_일_시_분, 현지 시간)
	static bool ParseKakaoTime(string strTime, out DateTime time)
	{
		time = DateTime.MinValue;
		if (string.IsNullOrEmpty(strTime))
			return false;

		string[] arr = strTime.Split('_');
		int[] arrValue = new int[5];
		if (arr.Length < 5)
			return false;

		for (int i = 0; i < 5; i++)
		{
			if (int.TryParse(arr[i], out arrValue[i]) == false)
				return false;
		}

		time = new DateTime(arrValue[0], arrValue[1], arrValue[2], arrValue[3], arrValue[4], 0, DateTimeKind.Local);
		return true;
	}

	/// <summary>
	/// An option entry is open when it is not switched off ("active" other than "on") and now
	/// lies strictly inside its starttime..endTime window, when it has one.
	/// </summary>
	static bool IsKakaoOptionOpen(JSONNode node)
	{
		if (node == null)
			return false;

		string strActive = OptionString(node, "active");
		if (strActive.Length > 0 && strActive.ToLower() != "on")
			return false;

		DateTime start;
		DateTime end;
		if (ParseKakaoTime(OptionString(node, "starttime"), out start) && ParseKakaoTime(OptionString(node, "endTime"), out end))
		{
			DateTime now = ToDateTimeFromNow().ToLocalTime();
			return now > start && now < end;
		}
		return true;
	}

	/// <summary>
	/// The parameters of an option entry: "data" (or the plain text fields of the entry) into
	/// mapData, "url" into keyUrl, "weburl" as weburl.
	/// </summary>
	static KakaoOptionParam MakeKakaoParam(JSONNode node)
	{
		KakaoOptionParam param = new KakaoOptionParam();
		param.mapData = new Dictionary<string, string>();
		param.keyUrl = new Dictionary<string, string>();
		param.weburl = OptionString(node, "weburl");

		JSONClass objData = (node["data"] != null) ? node["data"].AsObject : node.AsObject;
		if (objData != null)
		{
			foreach (KeyValuePair<string, JSONNode> pair in objData.GetDictinary())
			{
				if (pair.Key == "url" || pair.Key == "data" || pair.Value is JSONClass || pair.Value is JSONArray)
					continue;
				param.mapData[pair.Key] = (string)pair.Value;
			}
		}

		JSONClass objUrl = (node["url"] != null) ? node["url"].AsObject : null;
		if (objUrl != null)
		{
			foreach (KeyValuePair<string, JSONNode> pair in objUrl.GetDictinary())
			{
				param.keyUrl[pair.Key] = (string)pair.Value;
			}
		}
		return param;
	}

	public static bool IsKaKaoEventTime(eKaKaoEventType eEvent)
	{
		return IsKakaoOptionOpen(GetKakaoOption(eEvent));
	}

	public static bool IsKaKaoEventTimeForShop(eKaKaoEventType eEvent)
	{
		return IsKakaoOptionOpen(GetKakaoOption(eEvent));
	}

	public static bool IsKaKaoEventTimeForEvent(eKaKaoEventType eEvent)
	{
		return IsKakaoOptionOpen(GetKakaoOption(eEvent));
	}

	// 기간과 상관없이 켜짐 여부 ("active" 또는 "state" 가 on)
	public static bool IsKaKaoEventOnOff(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (node == null)
			return false;

		string strOn = OptionString(node, "active");
		if (strOn.Length == 0)
			strOn = OptionString(node, "state");
		return strOn.ToLower() == "on";
	}

	// 방서버 교체 안내가 열려 있는가
	public static bool IsKaKaoCloseServer(eKaKaoEventType eEvent)
	{
		return IsKakaoOptionOpen(GetKakaoOption(eEvent));
	}

	// 옵션의 파라미터 (옵션이 없으면 null)
	public static KakaoOptionParam GetKakaoParams(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (node == null)
			return null;
		return MakeKakaoParam(node);
	}

	// 기간 중인 상점 이벤트의 파라미터
	public static KakaoOptionParam GetKakaoParamsForShop(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (IsKakaoOptionOpen(node) == false)
			return null;
		return MakeKakaoParam(node);
	}

	public static KakaoOptionParam GetKakaoParamsForEvent(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (IsKakaoOptionOpen(node) == false)
			return null;
		return MakeKakaoParam(node);
	}

	// 스킬 상점 : "ShopEventList" 중 그 상품(setproduct)의 기간 중인 이벤트
	public static KakaoOptionParam GetKakaoParamsForSkillShop(eKaKaoEventType eEvent, int nProductId)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (node == null || node["ShopEventList"] == null)
			return null;

		JSONArray array = node["ShopEventList"].AsArray;
		for (int i = 0; i < array.Count; i++)
		{
			if (array[i]["setproduct"] != null && array[i]["setproduct"].AsInt == nProductId && IsKakaoOptionOpen(array[i]))
				return MakeKakaoParam(array[i]);
		}
		return null;
	}

	// 리뷰 유도 : active, lv_min, lv_max, desc, url
	public static KakaoOptionParamReview GetKakaoParamsForReview(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (node == null)
			return null;

		KakaoOptionParamReview review = new KakaoOptionParamReview();
		review.bActive = OptionString(node, "active").ToLower() == "on";
		review.nLvMin = node["lv_min"] != null ? node["lv_min"].AsInt : 0;
		review.nLvMax = node["lv_max"] != null ? node["lv_max"].AsInt : int.MaxValue;
		review.desc = OptionString(node, "desc");
		review.url = OptionString(node, "url");
		return review;
	}

	// 게임 플레이 이벤트 이미지 : "url" 의 키마다 (result, playmodeselect ...)
	public static List<KakaoOptionParamGameplay> GetKakaoGamePlayEvent(eKaKaoEventType eEvent)
	{
		JSONNode node = GetKakaoOption(eEvent);
		if (IsKakaoOptionOpen(node) == false)
			return null;

		List<KakaoOptionParamGameplay> list = new List<KakaoOptionParamGameplay>();
		KakaoOptionParam param = MakeKakaoParam(node);
		foreach (KeyValuePair<string, string> pair in param.keyUrl)
		{
			KakaoOptionParamGameplay item = new KakaoOptionParamGameplay();
			item.m_strKey = pair.Key;
			item.m_strUrl = pair.Value;
			list.Add(item);
		}
		return list;
	}

	/// <summary>
	/// Shows the event balloon (tag_event_title) under tr with the event's title; hides it when
	/// there is no event.
	/// </summary>
	public static void SetEventTextBalloon_Landmark_Friends(Transform tr, KakaoOptionParam param)
	{
		if (tr == null)
			return;

		GameObject objBalloon = GetChildByName(tr.gameObject, "tag_event_title");
		if (objBalloon == null)
			return;

		if (param == null)
		{
			objBalloon.SetActive(false);
			return;
		}

		objBalloon.SetActive(true);
		string strTitle;
		if (param.mapData != null && param.mapData.TryGetValue("title", out strTitle))
		{
			SetTextLabel(GetChildByName(objBalloon, "Label"), strTitle);
		}
	}

	public static void HideAllEventTextBalloon_Landmark_Friends(Transform tr)
	{
		if (tr == null)
			return;

		Transform[] children = tr.GetComponentsInChildren<Transform>(true);
		for (int i = 0; i < children.Length; i++)
		{
			if (children[i].name == "tag_event_title")
				children[i].gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sale price under the price label's parent: the old price (SalePrice) is shown with the sale
	/// mark (SaleText).
	/// </summary>
	public static void SetEventSalePrice(Transform trParent, int nPrice)
	{
		if (trParent == null)
			return;

		GameObject objSalePrice = GetChildByName(trParent.gameObject, "SalePrice");
		if (objSalePrice != null)
		{
			objSalePrice.SetActive(true);
			SetTextLabel(objSalePrice, NumberFormat(nPrice));
		}

		GameObject objSaleText = GetChildByName(trParent.gameObject, "SaleText");
		if (objSaleText != null)
			objSaleText.SetActive(true);
	}

	// 옛 가격만 숨김
	public static void HideEventSalePrice(Transform trParent)
	{
		if (trParent == null)
			return;

		GameObject objSalePrice = GetChildByName(trParent.gameObject, "SalePrice");
		if (objSalePrice != null)
			objSalePrice.SetActive(false);
	}

	// 옛 가격과 할인 표시 모두 숨김
	public static void HideEventSalePrice_SaleText(Transform trParent)
	{
		HideEventSalePrice(trParent);

		if (trParent == null)
			return;

		GameObject objSaleText = GetChildByName(trParent.gameObject, "SaleText");
		if (objSaleText != null)
			objSaleText.SetActive(false);
	}

	#endregion

	#region Friend

	static string FriendName(MBFriendInfo info)
	{
		if (info == null)
			return string.Empty;
		if (info.socialInfo != null && string.IsNullOrEmpty(info.socialInfo.NickName) == false)
			return info.socialInfo.NickName;
		return info.strNickname ?? info.strOriNickname ?? string.Empty;
	}

	public static bool IsSocialUser(MBFriendInfo info)
	{
		return info != null && info.socialInfo != null;
	}

	public static int CompareFriendName(MBFriendInfo info1, MBFriendInfo info2)
	{
		return string.Compare(FriendName(info1), FriendName(info2), StringComparison.CurrentCulture);
	}

	// 선물하기 친구 목록 : 이름 순
	public static List<MBFriendInfo> GetPresentSortName(List<MBFriendInfo> list)
	{
		if (list == null)
			return new List<MBFriendInfo>();

		List<MBFriendInfo> listSort = new List<MBFriendInfo>(list);
		listSort.Sort(CompareFriendName);
		return listSort;
	}

	// 이름 순으로 s_listSocialUserBuffer 에 담는다.
	public static void Sort_Name(IEnumerable<SocialUser> friends)
	{
		s_listSocialUserBuffer = new List<SocialUser>();
		if (friends != null)
			s_listSocialUserBuffer.AddRange(friends);

		s_listSocialUserBuffer.Sort((a, b) => string.Compare(a.NickName, b.NickName, StringComparison.CurrentCulture));
	}

	/// <summary>
	/// Sends a friend request, acceptance, rejection or deletion. An AI player is not on the
	/// server, so a request to one succeeds at once. onDone gets the result and the popup that was
	/// opened (the friend limit or the failure), if any.
	/// </summary>
	public static void AddFriendRequestOrAccept(string strUID, string strNickName, MBNetworkHTTP.FRIEND_ACTION_TYPE eAction, bool isAi, Action<bool, MBPopupLayer> onDone)
	{
		if (isAi)
		{
			if (onDone != null)
				onDone(true, null);
			return;
		}

		Container<int> exceed = new Container<int>();
		NetResponse response = new NetResponse((result) =>
		{
			MBPopupLayer popup = null;
			bool bSuccess = false;
			if (exceed.contents > 0)
			{
				popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friends_exceed_title, MBText.popup_friends_exceed_txt);
			}
			else if (result.isSuccess())
			{
				bSuccess = true;
			}
			else
			{
				popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friend_request_fail_title, MBText.popup_friend_request_fail_text);
			}

			if (onDone != null)
				onDone(bSuccess, popup);
		});

		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendAction(strUID, eAction, exceed, response));
	}

	// AI 에게 보낸 친구 요청 기록은 게임마다 새로 시작한다.
	public static void RemoveAiTimeRecord()
	{
		TimeRecord record = MBUserInfo.Instance.friendRequestTimeRecord;
		List<string> listId = record.List();
		for (int i = 0; i < listId.Count; i++)
		{
			if (listId[i] != null && listId[i].StartsWith("xai_"))
				record.Remove(listId[i]);
		}
	}

	// 미션 목록 다시 받기 (일일, 주간, 업적)
	public static void SyncMissions(Action onDone)
	{
		MBGlobal.Instance().m_MainFrame.StartCoroutine(CoSyncMissions(onDone));
	}

	static IEnumerator CoSyncMissions(Action onDone)
	{
		yield return MBNetworkHTTP.Instance().RequestFuncDailyMissionList(true);
		yield return MBNetworkHTTP.Instance().RequestFuncWeekMissionList(true);
		yield return MBNetworkHTTP.Instance().RequestFuncAchieveList(true);

		if (onDone != null)
			onDone();
	}

	#endregion

	#region Name

	// 이름 : 비어 있지 않고 TCP 닉네임 칸(바이트)에 들어간다.
	public static bool CheckNameLength(string strName)
	{
		if (string.IsNullOrEmpty(strName) || strName.Trim().Length == 0)
			return false;

		return System.Text.Encoding.UTF8.GetByteCount(strName) <= MBConst.NETWORK_UERNAME_LENGTH;
	}

	// 한글, 영문, 숫자만
	public static bool CheckAvailablecharacters(string strName)
	{
		if (string.IsNullOrEmpty(strName))
			return false;

		for (int i = 0; i < strName.Length; i++)
		{
			char c = strName[i];
			bool bHangul = c >= '\uAC00' && c <= '\uD7A3';
			bool bAlpha = (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z');
			bool bDigit = c >= '0' && c <= '9';
			if (bHangul == false && bAlpha == false && bDigit == false)
				return false;
		}
		return true;
	}

	// 금칙어(닉네임) 가 없으면 true
	public static bool CheckSlang(string strName)
	{
		if (string.IsNullOrEmpty(strName))
			return true;

		List<string> listSlang = MBSlangData.Instance().l_Slang;
		if (listSlang == null)
			return true;

		string strLower = strName.ToLower();
		for (int i = 0; i < listSlang.Count; i++)
		{
			if (string.IsNullOrEmpty(listSlang[i]) == false && strLower.Contains(listSlang[i].ToLower()))
				return false;
		}
		return true;
	}

	// 검색어 금칙어 확인 (닉네임 금칙어와 같다)
	public static bool CheckNameBanned(string strName)
	{
		return CheckSlang(strName);
	}

	/// <summary>
	/// The first nickname popup: onInputName gets the name entered; xBtnAction, when given, is
	/// the X button.
	/// </summary>
	public static MBInputNamePopup PushNickNamePopup(Action<string> onInputName, Action xBtnAction)
	{
		MBInputNamePopup popup = MBUIStateManager.Instance.PushInputNamePopup(string.Empty, string.Empty, string.Empty);
		if (popup == null)
			return null;

		popup.m_onBtn0 = () =>
		{
			if (onInputName != null)
				onInputName(popup.m_msgResponse.GetData((int)MBInputNamePopup.Key.InputText, string.Empty));
		};

		if (xBtnAction != null)
			popup.SetXBtn(xBtnAction);

		return popup;
	}

	// 닉네임 변경 팝업 (가격 표시)
	public static MBInputNameChangePopup PushNickNameChangePopup(int nPrice)
	{
		return MBUIStateManager.Instance.PushInputNameChangePopup(string.Empty, string.Empty, string.Empty, nPrice);
	}

	// 쿠폰 입력 팝업 : 확인을 누르면 onInput 에 쿠폰 번호
	public static MBInputCouponPopup PushCouponPopup(Action<string> onInput)
	{
		MBInputCouponPopup popup = MBUIStateManager.Instance.PushInputCouponPopup();
		if (popup == null)
			return null;

		popup.m_onBtn0 = () =>
		{
			if (onInput != null)
				onInput(popup.m_inputText.value.ToUpper());
		};
		return popup;
	}

	#endregion
}
