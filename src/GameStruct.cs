/*
 * Holds the client-side records that shop, package, monthly, restore and event screens build from
 * server JSON, plus two stateful helpers. Most classes copy fields out of a SimpleJSON node in
 * their constructor and guard only against a null node, so missing keys fall back to zero, empty
 * or null values. MBShopItem is the hub: its constructor uses the shop position passed in and its
 * own item type to decide which flags and detail lists to fill, and its getters map it back to a
 * shop position and label strings. MBDayEvent keeps one static event list that SetDataList
 * replaces and every static lookup scans. FMAiChattingData tracks AI chat state and sends chat or
 * emoticons over TCP.
 */
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// One shop product parsed from a server entry. The same class serves every shop position, and
/// flags such as isPackageItem or isTrophyShopItem record which constructor branches filled the
/// extra fields.
/// </summary>
public class MBShopItem
{
    public MB_SHOP_EVENTTAG eEventTag;
    public MB_SHOP_TYPE_ITEM eTypeItem;
    public int nID;
    public string sName;
    
    public int nOrder;
    public int nGameType;
    public int nChannelType;

    public MB_SHOP_TYPE_PRICE eTypePrice;
    /// <summary>
    /// Set only for MONEYSHOP entries, where count is read as a double and nCount is zero; every
    /// other position uses nCount and leaves this at zero.
    /// </summary>
    public double dCount;
    public int nCount;
    public int nCountBonus;
    public int nCountVIPbonus;
    /// <summary>
    /// Not read from JSON; it changes only through isFreePack.
    /// </summary>
    bool m_bFree;
    public int nPrice;
    public int nPriceSale;
    /// <summary>
    /// Reads the same price key as nPrice but as a double, so a fractional price is kept here while
    /// nPrice holds the integer form.
    /// </summary>
    public double dPrice;
    public string strCurrency;

    public string strLocalizedPrice;

    /// <summary>
    /// Not read from JSON; it changes only through FreeId.
    /// </summary>
    int m_nFreeId;

    //Monthly Item
    public bool isMonthlyItem = false;
    public List<FMMonthlyItemData> listMonthlyItemDetailInfo = new List<FMMonthlyItemData>();

    //package item
    public bool isPackageItem = false;
    public List<FMPackageItemData> listPackageItemDetailInfo = new List<FMPackageItemData>();
    public List<FMChannelRestoreItemData> listChannelRestoreItemDetailInfo = new List<FMChannelRestoreItemData>();

    //challenge item
    public bool isChallengeTicket = false;

    //trophy item
    public bool isTrophyShopItem = false;

    public string strBuyImgUrl = string.Empty;
    public string strName = string.Empty;

    //national festival item
    public bool isNationItem = false;

    //package item list
    public string strProductID = string.Empty;
    public string strPackageName = string.Empty;
    public string strPackageCurrency = string.Empty;

    //season pass ticket
    public bool isSeasonPassTicket = false;

    public int nBuyType;
    /// <summary>
    /// Filled only by the challenge, trophy, package, 14000 to 14999 type range and season pass
    /// branches of the JSON constructor; otherwise it stays zero.
    /// </summary>
    public int nBuyLimitCoutn;

    public int nPackagePrice = 0;
    public int package_group_id;       //패키지상품 판매 묶음 시퀀스
    public int package_group_seq;      //패키지상품 판매 순서
    public long package_end_date_timestamp = 0;        // 판매종료 남은 시간 체크
    public int package_ui_percent = 0;      // 판매율 %
    public int package_ui_onoff = 0;            //판매상품 표시 여부

    /// <summary>
    /// A null node returns at once and leaves every field at its initializer. eShopID picks the
    /// count format and which position branch runs, but the later checks on eTypeItem run whatever
    /// eShopID is. One entry can therefore pass through several branches, and each later branch
    /// re-reads nBuyType, nBuyLimitCoutn, strBuyImgUrl and strName from the same keys.
    /// </summary>
    public MBShopItem(JSONNode data, MB_SHOP_POSITION eShopID = MB_SHOP_POSITION.NONE, int order = 0)
    {
        if (data == null)
        {
            return;
        }

        nOrder = order;
        nID = data["id"].AsInt;
        sName = data["name"];
        eTypeItem = (MB_SHOP_TYPE_ITEM)data["type"].AsInt;

        

        // Example: a MONEYSHOP count of 1.5 gives dCount 1.5 and nCount 0; at any other position
        // the same key is read as an int and dCount stays 0.
        if(eShopID == MB_SHOP_POSITION.MONEYSHOP)
        {
            nCount = 0;
            dCount = data["count"].AsDouble;
        }
        else
        {
            nCount = data["count"].AsInt;
            dCount = 0;
        }


        nCountBonus = data["count_bonus"].AsInt;
        // Reset before the optional read, so an entry without vip_bonus shows no VIP bonus.
        nCountVIPbonus = 0;

        if (data["vip_bonus"] != null)
        {
            nCountVIPbonus = data["vip_bonus"].AsInt;
        }

        eTypePrice = (MB_SHOP_TYPE_PRICE)data["price_type"].AsInt;
        dPrice = data["price"].AsDouble;
        nPrice = data["price"].AsInt;
        nPriceSale = data["price_sale"].AsInt;
        eEventTag = (MB_SHOP_EVENTTAG)data["tag"].AsInt;
        strProductID = data["product_id"];
        strPackageName = data["package_name"];
        strPackageCurrency = data["package_currency"];


        nPackagePrice = data["package_price"].AsInt;
        
        // Each optional package field is read only when its key is present, so missing keys keep
        // their defaults of zero.
        if (data["package_group_id"] != null)
        {
            package_group_id = data["package_group_id"].AsInt;
        }
        if (data["package_group_seq"] != null)
        {
            package_group_seq = data["package_group_seq"].AsInt;
        }
        if (data["package_end_date_timestamp"] != null)
        {
            // Convert.ToInt64 parses the raw string, so a non-numeric value throws here instead of
            // defaulting to zero as the history classes' TryParse does.
            package_end_date_timestamp = Convert.ToInt64(data["package_end_date_timestamp"].Value);
        }
        if (data["package_ui_percent"] != null)
        {
            package_ui_percent = data["package_ui_percent"].AsInt;
        }
        if (data["package_ui_onoff"] != null)
        {
            package_ui_onoff = data["package_ui_onoff"].AsInt;
        }

        // Monthly entries get one FMMonthlyItemData per detail_item element, in array order; an
        // absent or empty array leaves the list empty.
        if (eShopID == MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP)
        {
            isMonthlyItem = true;
            
            //detail
            if(null != data["detail_item"] && data["detail_item"].Count > 0)
            {
                for (int i = 0; i < data["detail_item"].Count; i++)
                {
                    FMMonthlyItemData monthlyItemInfo = new FMMonthlyItemData(data["detail_item"][i]);
                    listMonthlyItemDetailInfo.Add(monthlyItemInfo);
                }
            }
        }

        // Besides the detail list, package entries read the purchase limits, the buy image and a
        // second copy of name into strName.
        if(eShopID == MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP)
        {
            isPackageItem = true;

            nBuyType = data["buy_type"].AsInt;
            nBuyLimitCoutn = data["buy_limit_count"].AsInt;

            strBuyImgUrl = data["buy_img_url"];
            strName = data["name"];

            if (null != data["detail_item"] && data["detail_item"].Count > 0)
            {
                for (int i = 0; i < data["detail_item"].Count; i++)
                {
                    FMPackageItemData itemInfo = new FMPackageItemData(data["detail_item"][i]);
                    listPackageItemDetailInfo.Add(itemInfo);
                }
            }
        }

        //challenge tickekt
        if (eShopID == MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP)
        {
            isChallengeTicket = true;

            nBuyType = data["buy_type"].AsInt;
            nBuyLimitCoutn = data["buy_limit_count"].AsInt;

            strBuyImgUrl = data["buy_img_url"];
            strName = data["name"];

            Debug.Log(string.Format("### Price:{0} Limit:{1}", eTypePrice.ToString(), nBuyLimitCoutn));

            if (data["buy_enable"] != null)
            {
                bool bIs_Buy = data["buy_enable"].AsBool;
            }
        }


        //trophy item
        if (eShopID == MB_SHOP_POSITION.TROPHY_SHOP)
        {
            isTrophyShopItem = true;

            nBuyType = data["buy_type"].AsInt;
            nBuyLimitCoutn = data["buy_limit_count"].AsInt;

            strBuyImgUrl = data["buy_img_url"];
            strName = data["name"];

            if (data["buy_enable"] != null)
            {
                bool bIs_Buy = data["buy_enable"].AsBool;
            }
        }
        
        // This check uses the item type, not eShopID. An entry at the PACKAGE_ITEM_AT_SHOP
        // position that also has this type has the same detail_item array parsed a second time,
        // into the restore list as FMChannelRestoreItemData.
        if (eTypeItem == MB_SHOP_TYPE_ITEM.PACKAGE_ITEM_AT_SHOP)
        {
            //detail
            if (null != data["detail_item"] && data["detail_item"].Count > 0)
            {
                for (int i = 0; i < data["detail_item"].Count; i++)
                {
                    FMChannelRestoreItemData itemInfo = new FMChannelRestoreItemData(data["detail_item"][i]);
                    listChannelRestoreItemDetailInfo.Add(itemInfo);
                }
            }
        }

        // Any item type from 14000 to 14999 inclusive is flagged isNationItem, whatever position
        // it came from; GetShopPos applies the same range test first.
        if(((int)eTypeItem) >= 14000 && ((int)eTypeItem) <= 14999)
        {
            isNationItem = true;

            nBuyType = data["buy_type"].AsInt;
            nBuyLimitCoutn = data["buy_limit_count"].AsInt;

            strBuyImgUrl = data["buy_img_url"];
            strName = data["name"];
        }

        // Season pass tickets are recognised by item type alone and read only the purchase limits,
        // not the image or name.
        if(eTypeItem == MB_SHOP_TYPE_ITEM.SEASON_PASS_TICKET)
        {
            isSeasonPassTicket = true;

            nBuyType = data["buy_type"].AsInt;
            nBuyLimitCoutn = data["buy_limit_count"].AsInt;
        }
    }

    

    //상점 MBShopManager.listRestoreShop 에 들어가는 struct (상품복구 아이템, 상점에서 안보임)
    public MBShopItem(JSONArray array, int gameType, int channelType, string name, int price)
    {
        // Builds a restore-only entry from an array of item objects rather than from a shop node.
        // The id is fixed at 0, the price is always a diamond price, and each element becomes an
        // FMChannelRestoreItemData read from its type and count keys.
        nID = 0;
        sName = name;
        eTypePrice = MB_SHOP_TYPE_PRICE.DIAMOND;
        nPrice = price;
        nGameType = gameType;
        nChannelType = channelType;

        for(int i = 0; i < array.Count; i++)
        {
            FMChannelRestoreItemData itemRestore = new FMChannelRestoreItemData(array[i], nID);
            listChannelRestoreItemDetailInfo.Add(itemRestore);

            string itemImgUrl = array[i]["imgUrl"];
            int countBonus = array[i]["count_bonus"].AsInt;
        }
    }

    public bool isPremium
    {
        get
        {
            // True only for diamond prices; every other price type counts as not premium.
            return eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND;
        }
    }

    public int FreeId
    {
        get
        {
            return m_nFreeId;
        }
        set
        {
            m_nFreeId = value;
        }
    }

    public bool isFreePack
    {
        get
        {
            return m_bFree;
        }
        set
        {
            m_bFree = value;
        }
    }


    /// <summary>
    /// A membership test over ten character pack types, free and paid alike; isRebuyDiscountItem
    /// and GetShopPosRebuyDiscount build on it.
    /// </summary>
    public bool isCharacterPack
    {
        get
        {
            if (
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND ||
                eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK ||
                eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_KPOP ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_APLUS ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_RION ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_RION_AP ||
                eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_TUBE_AP)
            {
                return true;
            }

            return false;
        }
    }

    //빌딩 카드 팩.
    public bool isBuildingPack
    {
        get
        {
            // Five building pack types count here, including the two free ones.
            if (
                eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK ||
                eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM ||
                eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND ||
                eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK  ||
                eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK)
            {
                return true;
            }

            return false;
        }
    }

    /// <summary>
    /// True exactly when GetShopPosRebuyDiscount returns something other than NONE: the price is
    /// diamonds and the item is a building or character pack.
    /// </summary>
    public bool isRebuyDiscountItem
    {
        get
        {
            if (eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
            {
                if (isBuildingPack)
                {
                    return true;
                }

                if (isCharacterPack)
                {
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Checks run in priority order: the 14000 to 14999 type range, then a trophy price, then the
    /// item type switch, with MAIN_MENU for any unlisted type. Example: a CHARACTER_CARD_PACK
    /// priced in TROPHY maps to TROPHY_SHOP, not CHARACTER_SHOP, because the price check runs
    /// before the switch.
    /// </summary>
    public MB_SHOP_POSITION GetShopPos()
    {
        if (((int)eTypeItem) >= 14000 && ((int)eTypeItem) <= 14999)
        {
            return MB_SHOP_POSITION.NATION_ITEM_SHOP;
        }

        if (eTypePrice == MB_SHOP_TYPE_PRICE.TROPHY)
        {
            return MB_SHOP_POSITION.TROPHY_SHOP;
        }

        switch (eTypeItem)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
            case MB_SHOP_TYPE_ITEM.DIAMOND:
            case MB_SHOP_TYPE_ITEM.TICKET:
            case MB_SHOP_TYPE_ITEM.ENERGY:
            case MB_SHOP_TYPE_ITEM.INVEN_ITEM:
                return MB_SHOP_POSITION.MAIN_MENU;
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
            case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
                return MB_SHOP_POSITION.CHARACTER_SHOP;
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
            case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
                return MB_SHOP_POSITION.BUILDING_SHOP;
            case MB_SHOP_TYPE_ITEM.DICE:
                return MB_SHOP_POSITION.DICE_SHOP;
            case MB_SHOP_TYPE_ITEM.INGAME_ITEM:
                return MB_SHOP_POSITION.IN_GAME;
            case MB_SHOP_TYPE_ITEM.PACKAGE:
                return MB_SHOP_POSITION.PACKAGE_ITEM;
            case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK:
            case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK:
                return MB_SHOP_POSITION.FREE_CHARACTER_SHOP;
            case MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK:
            case MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK:
                return MB_SHOP_POSITION.FREE_BUILDING_SHOP;
            // INGAME_MONEY and PACKAGE_ITEM_AT_SHOP both resolve to ALLIN_CARE_SHOP.
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                return MB_SHOP_POSITION.ALLIN_CARE_SHOP;
            case MB_SHOP_TYPE_ITEM.PACKAGE_ITEM_AT_SHOP:
                return MB_SHOP_POSITION.ALLIN_CARE_SHOP;
            case MB_SHOP_TYPE_ITEM.CHALLENGE_TICKET:
                return MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP;
            case MB_SHOP_TYPE_ITEM.TROPHY:
                return MB_SHOP_POSITION.TROPHY_SHOP;
            case MB_SHOP_TYPE_ITEM.SEASON_PASS_TICKET:
                return MB_SHOP_POSITION.SEASON_PASS;
        }

        return MB_SHOP_POSITION.MAIN_MENU;
    }

    public MB_SHOP_POSITION GetShopPosRebuyDiscount()
    {
         // Building packs are tested before character packs. The two type sets share no member, so
         // the order does not change the result.
         if (eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
        {
            if (isBuildingPack)
            {
                return MB_SHOP_POSITION.SALE_DIAMOND_BUILDING_SHOP;
            }

            if (isCharacterPack)
            {
                return MB_SHOP_POSITION.SALE_DIAMOND_CHARACTER_SHOP;
            }
        }

        return MB_SHOP_POSITION.NONE;
    }

    //UI상 어떤 타입인지 표시하기 위한 것입니다.
    public string GetTypeString()
    {
        // Only gold, diamond and energy have a type label; every other type returns an empty
        // string, so the UI should expect blank text.
        switch (eTypeItem)
        {
            case MB_SHOP_TYPE_ITEM.GOLD: return MBText.reward_gold_name;

            case MB_SHOP_TYPE_ITEM.DIAMOND: return MBText.reward_diamond_name;

            case MB_SHOP_TYPE_ITEM.ENERGY: return MBText.reward_energy_name;

        }
        return string.Empty;
    }

    public string GetPriceTypeString()
    {
        // Price types outside these four, such as TROPHY, fall back to the gold label.
        switch (eTypePrice)
        {
            case MB_SHOP_TYPE_PRICE.GOLD: return MBText.shop_price_type_gold;

            case MB_SHOP_TYPE_PRICE.DIAMOND: return MBText.shop_price_type_diamond;

            case MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX: return MBText.shop_price_type_friendpoint;

            case MB_SHOP_TYPE_PRICE.CASH: return MBText.shop_price_type_cash;
        }
        return MBText.shop_price_type_gold;
    }
}


/// <summary>
/// One rewarded item inside a restore or package entry. It can be built from a copy, from a detail
/// node keyed by item_type and item_amount, or from a restore array node keyed by type and count.
/// </summary>
public class FMChannelRestoreItemData
{
    public int nID;

    public string strPaymentMothod = string.Empty;           //전체,apple,google,one
    public int nItemType;               //골드,다이아,티켓,에너지,주사위
    public double dItemAmount;            //아이템량

    public FMChannelRestoreItemData(FMChannelRestoreItemData data)
    {
        // A null source leaves nID 0, an empty payment method and zero amounts.
        if (data == null)
        {
            return;
        }

        nID = data.nID;
        strPaymentMothod = data.strPaymentMothod;
        nItemType = data.nItemType;
        dItemAmount = data.dItemAmount;
    }

    public FMChannelRestoreItemData(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        nID = data["id"].AsInt;
        strPaymentMothod = data["payment_mothod"];
        nItemType = data["item_type"].AsInt;
        dItemAmount = data["item_amount"].AsDouble;
    }

    public FMChannelRestoreItemData(JSONNode data, int id)
    {
        if (data == null)
        {
            return;
        }

        // The id argument is not stored: nID and the payment method are always reset, so restore
        // items carry only a type and an amount.
        nID = 0;
        strPaymentMothod = string.Empty;
        nItemType = data["type"].AsInt;
        dItemAmount = data["count"].AsDouble;
    }
}

public class FMMonthlyItemData
{
    public int nID;

    //월정액 결제수단 (상점에서는 구글, 애플, 원스토어 분리되어 있으나 내부 로직은 아래와 같음)
    //MBConst.PAYMENT_METHOD_GOOGLE : 전체/구글인앱
    //MBConst.PAYMENT_METHOD_APPLE : 전체/애플인앱
    //MBConst.PAYMENT_METHOD_ONESTORE : 전체/원스토어인앱
    
    public string strPaymentMothod = string.Empty;           //전체,apple,google,one
    public int nItemType;               //골드,다이아,티켓,에너지,주사위
    public double dItemAmount;            //아이템량

    /// <summary>
    /// Reads the same four keys as FMPackageItemData's JSON constructor, once for each detail_item
    /// element of a monthly shop entry.
    /// </summary>
    public FMMonthlyItemData(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        nID = data["id"].AsInt;
        strPaymentMothod = data["payment_mothod"];
        nItemType = data["item_type"].AsInt;
        dItemAmount = data["item_amount"].AsDouble;
    }
}

public class FMMonthlyItemHistory
{
    public int nID; //호출한 아이템 id
    public long lAddTime;
    public long lBonusGetTime;
    public int nBonusGetCnt;
    public int nBonusRemainCnt; //보너스 아이템을 받을 수 있는 횟수

    public FMMonthlyItemHistory(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        //서버로부터 받은값 저장
        nID = data["item_id"].AsInt;

        // long.TryParse leaves the field at zero when the key is missing or non-numeric, instead
        // of throwing as Convert.ToInt64 does elsewhere in this file.
        long.TryParse(data["addtime"], out lAddTime);
        long.TryParse(data["bonus_get_time"], out lBonusGetTime);

        nBonusGetCnt = data["bonus_get_cnt"].AsInt;
        nBonusRemainCnt = data["bonus_remain_cnt"].AsInt;
    }
}

public class FMPackageItemData
{
    public int nID;             //id = bag_seq 

    //결제수단 (상점에서는 구글, 애플, 원스토어 분리되어 있으나 내부 로직은 아래와 같음)
    //MBConst.PAYMENT_METHOD_GOOGLE : 전체/구글인앱
    //MBConst.PAYMENT_METHOD_APPLE : 전체/애플인앱
    //MBConst.PAYMENT_METHOD_ONESTORE : 전체/원스토어인앱
    
    public string strPaymentMothod = string.Empty;           //전체,apple,google,one
    public int nItemType;               //골드,다이아,티켓,에너지,주사위
    public double dItemAmount;            //아이템량

    public FMPackageItemData(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        nID = data["id"].AsInt;
        strPaymentMothod = data["payment_mothod"];
        nItemType = data["item_type"].AsInt;
        dItemAmount = data["item_amount"].AsDouble;
    }

    /// <summary>
    /// The source must be non-null: unlike the JSON constructor, this one dereferences it without a
    /// check.
    /// </summary>
    public FMPackageItemData(FMPackageItemData data)
    {
        nID = data.nID;
        strPaymentMothod = data.strPaymentMothod;
        nItemType = data.nItemType;
        dItemAmount = data.dItemAmount;
    }
}

public class FMPackageItemHistory
{
    public int nID; //호출한 아이템 id
    public long lAddTime;
    public int nBuyCnt;

    public FMPackageItemHistory(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        //서버로부터 받은값 저장
        nID = data["item_id"].AsInt;
        // An unreadable addtime becomes zero through TryParse, while buy_cnt falls back to zero
        // through AsInt.
        long.TryParse(data["addtime"], out lAddTime);
        nBuyCnt = data["buy_cnt"].AsInt;
    }
}

public class FMStoneItemHistory
{
    public int nID; //호출한 아이템 id
    public long lAddTime;
    public int nBuyCnt;

    /// <summary>
    /// Reads the same keys in the same way as FMPackageItemHistory.
    /// </summary>
    public FMStoneItemHistory(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        //서버로부터 받은값 저장
        nID = data["item_id"].AsInt;

        long.TryParse(data["addtime"], out lAddTime);
        nBuyCnt = data["buy_cnt"].AsInt;
    }
}

public class FMItemTypeInfo
{
    public int nType;
    public int nIconID;
    public string strName = string.Empty;

    public FMItemTypeInfo(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        // The server's id becomes nType and img_num becomes the icon number.
        nType = data["id"].AsInt;
        strName = data["name"];
        nIconID = data["img_num"].AsInt;
    }
}

#region InAppPurchasingHelper 
/**
 * 구매하고 있는 인앱의 타입을 구별하기 위해 구매했던 상품 정보를 기억하고 있는 클래스 
 */ 
public class FMInAppProductInfo
{
    public int nItemID;
    public MB_SHOP_POSITION eShopPos;
    public string strProductID = string.Empty;
    public string strCurrency = string.Empty;

    public string striOSappCurrency = string.Empty;

    public int nLocalizedPrice;
    public string strLocalizedPrice = string.Empty;

    /// <summary>
    /// Only the item, shop position, product id, currency and integer price are set;
    /// striOSappCurrency and strLocalizedPrice keep their empty initial values until assigned.
    /// </summary>
    public FMInAppProductInfo(int itemID, MB_SHOP_POSITION shopPos, string productID, string currency, int localizedPrice)
    {
        nItemID = itemID;
        eShopPos = shopPos;
        strProductID = productID;
        strCurrency = currency;
        nLocalizedPrice = localizedPrice;
    }
}
#endregion

public class MBInfoItem
{
    public int nID;
    public int nCount;

    /// <summary>
    /// Both fields start at -1 rather than zero, so an unfilled instance can be told apart from one
    /// holding id 0 or count 0.
    /// </summary>
    public MBInfoItem()
    {
        nID = -1;
        nCount = -1;
    }
}

/// <summary>
/// Each getter compares expire_time with MBUtil.UnixTimeNow on every read, so results change over
/// time without any update call.
/// </summary>
public class MBPackageInfo
{
    public int id;
    public bool available;
    public string img;
    public int is_repeat;
    public int open_type;
    public long expire_time;
    public MB_SHOP_TYPE_PRICE price_type;
    public int price;

    public long remainTime
    {
        get
        {
            // Clamped at zero. Example: expire_time 1000 with now at 940 gives 60; with now at
            // 1100 it gives 0 rather than -100.
            var remain = expire_time - MBUtil.UnixTimeNow();
            if (remain <= 0)
                remain = 0;
            return remain;
        }
    }

    public bool isTimeout
    {
        get { return remainTime <= 0; }
    }

    /// <summary>
    /// Refuses in this order: is_repeat 0 or 2 with available set, then an expired package, then a
    /// price_type of 0. Anything that passes all three can be bought. Example: is_repeat 1,
    /// available true, ten seconds left and a nonzero price type returns true.
    /// </summary>
    public bool canBuy
    {
        get
        {
            if ((is_repeat == 0 || is_repeat == 2))
            {
                if (available)
                {
                    return false;
                }
            }

            if (remainTime <= 0)
            {
                return false;
            }

            if (price_type == 0)
            {
                return false;
            }

            return true;
        }
    }
}

public class MBEventPageInfo
{
    /// <summary>
    /// Holds an event page button's category, id, type and value, plus its float position and size.
    /// </summary>
    public int category;
    public int id;
    public int button_type; 
    public int value;

    public float buttonX;
    public float buttonY;
    public float buttonCx;
    public float buttonCy;
}

public class MBDayEvent
{
    /// <summary>
    /// The single event registry. SetDataList replaces its contents, and every static lookup scans
    /// it linearly and takes the first matching id, so a later duplicate id is never reached.
    /// </summary>
    static List<MBDayEvent> listDayEvent = new List<MBDayEvent>();

    public MB_DAY_EVENT_ID dayEventId;
    public float value;
    MB_DAY_UNIT_TYPE unitType;
    int isAvaible;
    public long startTimeStamp;
    public long endTimeStamp;

    /// <summary>
    /// Leaves every field at its default, so the instance is inactive because isAvaible is 0.
    /// </summary>
    public MBDayEvent()
    {

    }
    public MBDayEvent(JSONNode data)
    {
        SetData(data);
    }

    public int valueToInt
    {
        get
        {
            return (int)value;
        }
    }

    public void SetData(JSONNode data)
    {
        if (data == null)
        {
            return;
        }

        dayEventId = (MB_DAY_EVENT_ID)data["id"].AsInt;
        // value is read as an int and widened to float, so a fractional server value loses its
        // fraction.
        value = data["value"].AsInt;
        unitType = (MB_DAY_UNIT_TYPE)data["unit_type"].AsInt;
        isAvaible = data["is_avaible"].AsInt;
        // Convert.ToInt64 throws if either date value is not a number, and a throw here also
        // aborts SetDataList partway.
        startTimeStamp = Convert.ToInt64(data["start_date"].Value);
        endTimeStamp = Convert.ToInt64(data["end_date"].Value);
    }

    //현재 시간 체크해서 이벤트 가능 여부 판단
    public bool IsActive()
    {
        // Active only when is_avaible is exactly 1 and the current Unix time lies between start
        // and end, both bounds inclusive; the clock is read once for each bound.
        if(isAvaible == 1)
        {
            if(startTimeStamp <= MBUtil.UnixTimeNow() && MBUtil.UnixTimeNow() <= endTimeStamp)
            {
                return true;
            }
        }
        return false;
    }
    public bool IsExpired()
    {
        // The exact negation of IsActive, so an unavailable event, or one whose start time has not
        // yet come, counts as expired.
        return !IsActive();
    }

    public MBDayEventData GetResData()
    {
        // Linear search of MBDayEventData.listData for the entry whose integer id equals this
        // event's id; null when none matches.
        foreach (MBDayEventData res in MBDayEventData.listData)
        {
            if(res.dayEventId == (int)dayEventId)
            {
                return res;
            }
        }
        return null;
    }

    public int ApplyValue(int val)
    {
        // Runs the float overload and truncates toward zero. Example: 999 with a PERCENT value of
        // 4 gives 999 - 249.75 = 749.25, returned as 749.
        return (int)ApplyValue((float)val);
    }

    /// <summary>
    /// Changes the input only while the event is active, only for the two money event ids, and only
    /// for the PERCENT unit; every other combination returns the input unchanged.
    /// </summary>
    public float ApplyValue(float val)
    {

        if (IsExpired())
        {
            return val;
        }
        else
        {
            if (dayEventId == MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVEL_MONEY)
            {

                switch (unitType)
                {
                    case MB_DAY_UNIT_TYPE.NUMBER:
                    case MB_DAY_UNIT_TYPE.MULTIPLE:
                    case MB_DAY_UNIT_TYPE.MONEY:
                        {
                        }
                        break;
                    case MB_DAY_UNIT_TYPE.PERCENT:
                        {
                            // value acts as a divisor here: with value 4, an input of 1000 becomes
                            // 1000 - 250 = 750, and with value 1 it drops to 0.
                            val -= val / value;
                        }
                        break;
                }


            }
            else if (dayEventId == MB_DAY_EVENT_ID.MENU_BD_AND_CR_GRADE_MONEY)
            {
                switch (unitType)
                {
                    case MB_DAY_UNIT_TYPE.MULTIPLE:
                    case MB_DAY_UNIT_TYPE.NUMBER:
                    case MB_DAY_UNIT_TYPE.MONEY:
                        {
                        }
                        break;
                    case MB_DAY_UNIT_TYPE.PERCENT:
                        {
                            val -= val / value;
                        }
                        break;
                }
            }
        }
        // Only the active path reaches this clamp. Any negative result, including a negative input
        // left unchanged by a non-matching id or unit, comes back as 0, while the expired path has
        // already returned the raw input.
        if (val <= 0)
            val = 0;
        return val;
    }

    public static void ClearDataList()
    {
        // After this every static lookup finds nothing, so the static IsActive reports false and
        // IsExpired reports true for every id.
        listDayEvent.Clear();
    }

    public static void SetDataList(JSONNode data)
    {
        // A null node leaves the current list untouched. Otherwise the list is cleared first and
        // then refilled from the event array in array order.
        if (data == null)
        {
            return;
        }

        listDayEvent.Clear();

        JSONArray jArray = data["event"].AsArray;
        for (int i = 0; i < jArray.Count; i++)
        {
            listDayEvent.Add(new MBDayEvent(jArray[i]));
        }
    }

    //포함 중인가?
    public static bool ContaninsDayEvent(MB_DAY_EVENT_ID dayEventId)
    {
        // Reports only whether an entry with this id is present, whether or not it is active.
        foreach (MBDayEvent item in listDayEvent)
        {
            if (item.dayEventId == dayEventId)
            {
                return true;
            }
        }
        return false;
    }

    public static bool IsActive(MB_DAY_EVENT_ID dayEventId)
    {
        // An id with no entry is treated as inactive.
        var dayEvent = GetDayEvent(dayEventId);
        if (dayEvent != null)
        {
            return dayEvent.IsActive();
        }
        return false;
    }

    public static bool IsExpired(MB_DAY_EVENT_ID dayEventId)
    {
        // An id with no entry counts as expired, the mirror of IsActive returning false.
        var dayEvent = GetDayEvent(dayEventId);
        if (dayEvent != null)
        {
            return dayEvent.IsExpired();
        }
        return true;
    }

    //계산된 값으로 다시 표시해주기
    public static int CalcValue(MB_DAY_EVENT_ID dayEventId, int value)
    {
        // Passes value through the float path and truncates the result, giving callers the
        // adjusted whole number to display.
        return (int)ApplyValue(dayEventId, value);
    }

    public static float ApplyValue(MB_DAY_EVENT_ID dayEventId, float value)
    {
        // When no event has this id, the value comes back as passed in.
        var dayEvent = GetDayEvent(dayEventId);
        if (dayEvent != null)
        {
            value = dayEvent.ApplyValue(value);
        }
        return value;
    }

    public static MBDayEvent GetDayEvent(MB_DAY_EVENT_ID dayEventId)
    {
        foreach (MBDayEvent item in listDayEvent)
        {
            if (item.dayEventId == dayEventId)
            {
                return item;
            }
        }
        return null;
    }

    public static MBDayEvent GetDayEvent(int index)
    {
        // Both bounds are checked, so an out-of-range index returns null instead of throwing.
        if(index < 0)
        {
            return null;
        }
        if(index >= listDayEvent.Count)
        {
            return null;
        }
        return listDayEvent[index];
    }

    public static int GetCount()
    {
        return listDayEvent.Count;
    }

    public static void UpdateBinder(MB_DAY_EVENT_ID dayEventId, MBUIBinder binder)
    {
        if (binder == null)
        {
            return;
        }
        
        MBDayEvent dayEvent = GetDayEvent(dayEventId);
        if (dayEvent == null)
        {
            return;
        }

        // The binder is shown only while the event is active. An expired event hides it and
        // returns before any label is written.
        binder.gameObject.SetActive(dayEvent.IsActive());

        if(dayEvent.IsExpired())
        {
            return;
        }

        //update labels
        if(dayEventId == MB_DAY_EVENT_ID.MENU_BD_AND_CR_LEVELUP_PERCENT ||
           dayEventId == MB_DAY_EVENT_ID.MENU_BD_GRADE_PERCENT ||
           dayEventId == MB_DAY_EVENT_ID.MENU_BD_SKILL_RESET)
        {
            binder.SetLabelText("value", "x" + dayEvent.valueToInt); 
        }
        else if(dayEventId == MB_DAY_EVENT_ID.MENU_CR_PACK)
        {
            binder.SetLabelText("value", "x2");
        }
        else
        {
            binder.SetLabelText("value", dayEvent.valueToInt.ToString());
        }
    }
}

public class MBInGameOtherUserCardInfo
{
    /// <summary>
    /// Groups one other user's MBInGameOtherUserBdInfo entries under nOrder. The nested class holds
    /// each card's id, deck number, buff flag and grade.
    /// </summary>
    public int nOrder;
    public List<MBInGameOtherUserBdInfo> listBdInfo = new List<MBInGameOtherUserBdInfo>();

    public class MBInGameOtherUserBdInfo
    {
        public int nCardID;
        public int nDeckNum;
        public bool bBuff;
        public int nCardGrade;
    }
}

#region FM_INGAME_AICHATTING
/// <summary>
/// Holds AI chat state: the AI order, chat state, target, land order and four ready flags. Init and
/// ResetData differ: Init clears the ready flags but keeps AiTarget, while ResetData clears
/// AiTarget but keeps the ready flags.
/// </summary>
public class FMAiChattingData
{
    bool bOtherChat;
    int m_nLandOrder = 0;
    int m_nAiOrder;
    /// <summary>
    /// Stays null until Init or InitReady runs, so it must not be indexed before one of them.
    /// </summary>
    public bool[] bPosReady;
    public bool m_bOwner = false;
    FM_INGAME_AICHAT_STATE m_eAiState;
    FM_INGAME_CHAT_TARGET m_eAiTaget;
    
    public FMAiChattingData() { }

    public void Init()
    {
        AiOrder = 0;
        Aistate = FM_INGAME_AICHAT_STATE.Null;
        OtherChat = false;
        InitReady();

        LandOrder = 0;
    }

    public void ResetData()
    {
        AiOrder = 0;
        Aistate = FM_INGAME_AICHAT_STATE.Null;
        AiTarget = FM_INGAME_CHAT_TARGET.Null;
        OtherChat = false;

        LandOrder = 0;
    }

    public int LandOrder
    {
        get
        {
            return m_nLandOrder;
        }
        set
        {
            m_nLandOrder = value;
        }
    }

    public bool OtherChat
    {
        get { return bOtherChat; }
        set { bOtherChat = value; }
    }

    public int AiOrder
    {
        get { return m_nAiOrder; }
        set { m_nAiOrder = value; }
    }
    public FM_INGAME_AICHAT_STATE Aistate
    {
        get { return m_eAiState; }
        set { m_eAiState = value; }
    }
    public FM_INGAME_CHAT_TARGET AiTarget
    {
        get { return m_eAiTaget; }
        set { m_eAiTaget = value; }
    }
    public void InitReady()
    {
        // The first call allocates four slots, all false. Later calls clear the existing array in
        // place, so its length never changes and references held elsewhere see the cleared values.
        if (bPosReady == null)
            bPosReady = new bool[4];
        else
        {
            for (int i = 0; i < bPosReady.Length; ++i)
            {
                bPosReady[i] = false;
            }
        }
    }

    public void PlayAiChatting(int _nOrder, FM_AI_CHATTINGTYPE eChatType, int _nCharacterIdx, MB_SCENE _scene, string _ingameChat = "", int _nEmoType = 0, bool bFinished = true)
    {

        // When the global switch is off the method returns before sending and before ResetData, so
        // the turn state is also left as it was.
        if (!MBConst.AI_CHATTING_ONOFF)
        {
            return;
        }
        // In the wait room the method picks from fixed lists built on each call; in any other
        // scene it sends the text or emoticon index the caller supplied.
        if (_scene == MB_SCENE._012_WAIT_ROOM)
        {
            List<string> listNormalChat = new List<string>();
            listNormalChat.Add("도윤님 메롱!");
            listNormalChat.Add("방법이 있어요~");

            listNormalChat.Add("몰래(단품추가)");
            listNormalChat.Add("나Ai아니다");
            listNormalChat.Add("......");
            listNormalChat.Add("그만행..");
            listNormalChat.Add("왜집에를안가!");
            listNormalChat.Add("프마꿀잼!");
            listNormalChat.Add("모마노잼(?)");
            listNormalChat.Add("방법이 있어요~");
            listNormalChat.Add("(퇴근)먹는건가요?");
            listNormalChat.Add("준밤(?)먹는건가");

            listNormalChat.Add("ㅎㅎㅎ");
            listNormalChat.Add("안녕!");
            listNormalChat.Add("심심하다");


            List<string> listReadyChat = new List<string>();
            listReadyChat.Add("나 래디했지롱!");
            listReadyChat.Add("나 래디했어연!");
            listReadyChat.Add("고고고고!");
            listReadyChat.Add("방장시작해!");

            List<string> listSelectChat = null;
            FM_AI_EMOTICONTYPE eType = FM_AI_EMOTICONTYPE.Null;

            // A chat type equal to 0 picks the ready list and leaves eType Null, so it falls
            // through to the text send below. Normal flips a coin between text and image. Any
            // other type selects no list, so nothing is sent.
            if (eChatType == 0)
            {

                listSelectChat = listReadyChat;
            }
            else if (eChatType == FM_AI_CHATTINGTYPE.Normal)
            {
                int rand = UnityEngine.Random.Range(0, 2);

                eType = (rand == 0) ? FM_AI_EMOTICONTYPE.Text : FM_AI_EMOTICONTYPE.Img;
                listSelectChat = listNormalChat;

            }
            int rand_v = 0;

            if (eType == FM_AI_EMOTICONTYPE.Img)
            {
                // Unity's integer Random.Range excludes its upper bound, so the image index is 0
                // to 3.
                rand_v = UnityEngine.Random.Range(0, 4);

                MBNetworkTCP.SendEmoticon(_nCharacterIdx, 0, rand_v, _nOrder);
            }
            else if (listSelectChat != null)
            {
                // Picks one string uniformly from the selected list; the general list holds one
                // entry twice, which doubles that line's chance.
                rand_v = UnityEngine.Random.Range(0, listSelectChat.Count);

                // Text sends pass 0 and 4 as the first two arguments and the chat string last,
                // while image sends pass the character index, 0 and the emoticon index.
                MBNetworkTCP.SendEmoticon(0, 4, 0, _nOrder, listSelectChat[rand_v]);
            }

        }
        else
        {
            FM_AI_EMOTICONTYPE eType = FM_AI_EMOTICONTYPE.Null;

            // Outside the wait room the coin flip alone decides. A 0 sends _ingameChat as text and
            // a 1 sends the caller's _nEmoType as an image, so the caller should supply both.
            int rand = UnityEngine.Random.Range(0, 2);
            eType = (rand == 0) ? FM_AI_EMOTICONTYPE.Text : FM_AI_EMOTICONTYPE.Img;

            if (eType == FM_AI_EMOTICONTYPE.Img)
            {
                MBNetworkTCP.SendEmoticon(_nCharacterIdx, 0, _nEmoType, _nOrder);
            }
            else
            {
                MBNetworkTCP.SendEmoticon(0, 4, 0, _nOrder, _ingameChat);
            }

        }

        // With bFinished false the AI order, state, target and land order are kept for the next
        // call.
        if (bFinished)
            ResetData();

    }
}
#endregion
