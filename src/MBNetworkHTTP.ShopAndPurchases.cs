/*
 * Builds JSON requests for the game server, sends them through the NetCall coroutine and copies
 * the replies into the shared MBGlobal, MBUserInfo and MBMainFrame state. Every request follows
 * the same order: an outer object, the header from WriteRequestHeder, an inner object of
 * parameters, a NetResponse created when the caller passes none, a yield on NetCall, parsing of
 * retdata on success, and finally OnDone. The requests cover friend message logs, design data,
 * shop catalogues and item purchases with or without store receipts. RestoreIAPItems matches
 * receipts only against whatever mListShopDiamond holds at that moment, so its lookups depend on
 * that list having been filled earlier.
 */
using System;
using UnityEngine;
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;

/// 데이터 통신용
public partial class MBNetworkHTTP : MonoBehaviour {
    ///-----------------------------------------------------------------------
    //									SNS 메시지
    ///-----------------------------------------------------------------------
    public IEnumerator RequestFuncSNSMessageLog(MBFriendInfo receiver, MB_SNS_MESSAGE_TYPE msgType, int push_onoff, NetResponse result = null) {
        // REQUEST and NONE messages are never logged. The coroutine ends here with no network call
        // and no OnDone, so a caller waiting on the response gets no callback for these types.
        if( msgType == MB_SNS_MESSAGE_TYPE.REQUEST || msgType == MB_SNS_MESSAGE_TYPE.NONE) {
            yield break ;
        }
        
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncSNSMessageLog");

        writer.WriteObjectStart();
        // When the sender has no social account, the numeric 0 is sent for both the uid and the
        // type instead of leaving the keys out.
        if( MBUserInfo.Instance.socialInfo != null ) {
            writer.WritePair("sns_uid", MBUserInfo.Instance.socialInfo.UserID);
            writer.WritePair("sns_type", (int)MBUserInfo.Instance.socialInfo.socialType);
        }else {
            writer.WritePair("sns_uid", 0);
            writer.WritePair("sns_type", 0);
        }
        
        if( receiver.socialInfo != null ) {
            var targetId = receiver.socialInfo.UserID;
            // A receiver id that starts with '-' is sent without that sign, so "-12345" goes out
            // as "12345". The null and length checks keep an empty or missing id from reaching the
            // index and Substring calls.
            if( targetId != null && targetId.Length > 0 && targetId[0] == '-') {
                targetId = targetId.Substring(1);
            }
            
            writer.WritePair("receiver_sns_uid", targetId);
        } else {
            // A receiver without social info is sent as 0, but receiver_uid below is always
            // written from strUID.
            writer.WritePair("receiver_sns_uid", 0);
        }
        
        writer.WritePair("receiver_uid", receiver.strUID);
        writer.WritePair("message_type", (int)msgType);
        writer.WritePair("push_onoff", push_onoff);
        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if( result == null ) {
            result = new NetResponse();
        }
        
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        if (result.isSuccess()) {
            // msgtime arrives as a string and is converted to a long timestamp. It is stored on
            // the receiver only for SEND and WAKE, the two types that have their own timestamp
            // fields.
            long nTime = Convert.ToInt64( (string)result.retdata["msgtime"]);
            if(msgType == MB_SNS_MESSAGE_TYPE.SEND) {
                receiver.lSendEnergyTimeStamp = nTime;
            }else if(msgType == MB_SNS_MESSAGE_TYPE.WAKE ) {
                receiver.lSendWakeTimeStamp = nTime;
            }

            // Rewards are applied for every successful message type, not only for SEND.
            JSONArray rewardArray = result.retdata["reward"].AsArray;
            MBRewardInfo.RewardArray(rewardArray);

            if(msgType == MB_SNS_MESSAGE_TYPE.SEND) {
                MBFriendMissionManager.needToSync = true;
                // send_result drives the rest: 1 updates the daily counters and shows the
                // confirmation popup, 3 shows the failure popup, and any other value ends
                // silently. Every non-1 result leaves through the yield break below and skips
                // OnDone.
                int nSendTicketResult = result.retdata["send_result"].AsInt;

                if(nSendTicketResult == 1) {//1 success send
                    int nkakaoTicket_max = result.retdata["day_energy_send_max_cnt"].AsInt;
                    // The same day_energy_send_max_cnt value is stored in the connected-account
                    // slot or the guest slot, depending on whether the social connection is up at
                    // the moment of the reply.
                    if(Kakao3.IS_SNS_CONNECT == true) {
                        MBGlobal.Instance().m_nSendKakaoTicket_max = nkakaoTicket_max;
                    } else {
                        MBGlobal.Instance().m_nSendGuestTicket_max = nkakaoTicket_max;
                    }
                    // The remaining daily send count is set from the server before the popup is
                    // built, so the popup shows the updated number.
                    MBMainFrame.s_nTodaySendTicketCount = result.retdata["day_remain_energy_send_cnt"].AsInt;

                    // The popup prefers the nickname of the matching friend from the leaderboard
                    // list. It falls back to the receiver's own strNickname when no match is
                    // found.
                    MBFriendInfo friend = LeaderBoardForKakao.GetKakaoFriend(receiver);
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_friendpoint_title, 
                        string.Format(MBText.popup_friendpoint_request_txt, friend == null ? receiver.strNickname : friend.socialInfo.NickName, MBMainFrame.s_nTodaySendTicketCount), true);
                    
                    // The reward array is walked again, and only MAGIC_BEAD entries are added
                    // straight to BeadCount. For example, two bead entries with cnt 3 and 2 raise
                    // BeadCount by 5.
                    var itemList = result.retdata["reward"].AsArray;
                    for(int i = 0; i < itemList.Count; i++) {
                        if(itemList[i]["type"].AsInt == (int)MB_SHOP_TYPE_ITEM.MAGIC_BEAD ) {
                            MBUserInfo.Instance.BeadCount += itemList[i]["cnt"].AsInt;
                        }
                    }
                } else {
                    if(nSendTicketResult == 3 ) { //3 아마도 코인 부족 
                        MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_friendpoint_title, MBText.popup_friendpoint_fail_txt, true);
                    }
                    yield break ;
                }
            }
        }
        // OnDone is reached only after a failed call, a successful WAKE, or a successful SEND
        // whose send_result was 1.
        result.OnDone();
    }
    
    ///-----------------------------------------------------------------------
    //디자인에서 맨처음 요청하는 사항을 모아둠
    public IEnumerator RequestFuncDesignData(NetResponse result = null) {
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        // FuncDesignData takes no parameters, so the inner object is written empty.
        WriteRequestHeder(writer, "FuncDesignData");
        writer.WriteObjectStart();

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();
        
        if( result == null ) {
            result = new NetResponse();
        }
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        if ( result.isSuccess()) {
            // The whole retdata is handed to MBDesignData first. The item type table below is then
            // read from the same reply.
            MBDesignData.SetData(result.retdata);

	        // Item Type Info
            JSONArray itemTypeInfoArray = result.retdata["item_type_info"].AsArray;
            // A reply without item_type_info leaves the existing mDicItemTypeInfo untouched.
            if (itemTypeInfoArray != null)
            {
                // The dictionary is cleared before it is refilled, so a repeated call does not hit
                // Add's duplicate-key exception on types that are already stored.
                MBGlobal.Instance().mDicItemTypeInfo.Clear();

                for (int i = 0; i < itemTypeInfoArray.Count; ++i)
                {
                    // 인벤에 저장하는 것이 아니라, mDicItemTypeInfo에 별도로 저장하는 디자인 데이터.
                    FMItemTypeInfo info = new FMItemTypeInfo(itemTypeInfoArray[i]);

                    // Entries are keyed by nType. Two entries in one reply with the same nType
                    // make Dictionary.Add throw and stop the loop partway.
                    MBGlobal.Instance().mDicItemTypeInfo.Add(info.nType, info);
                }
            }
        }
        result.OnDone();
    }
    
    /// <summary>
    /// Purchasing is re-initialised only when the caller asks for it and the build is not a
    /// free-shop build.
    /// </summary>
    public IEnumerator RequestFuncShopInfo(MB_SHOP_POSITION eShopID, NetResponse result = null, bool bInitializePurchasing = false) {
        if(MBBuildSetting.IS_FREE_SHOP == false) {
            // Re-Initialize Purchasing
            if(bInitializePurchasing == true) FMIAPManager.Instance().InitializePurchasing();
        }

        // The lists for the requested position are emptied before the request is sent, so they
        // stay empty if the call fails. The loaded flags are set here, before the reply, so they
        // are set whether or not the call succeeds. A position with no case here, such as
        // FREE_NATION_ITEM_SHOP, clears nothing.
        switch (eShopID)
        {
            case MB_SHOP_POSITION.MAIN_MENU:
                // MAIN_MENU covers five lists at once: gold, diamond, energy, ticket and
                // inventory. Items from the reply are routed into them by their own item type in
                // the final else branch below.
                MBGlobal.Instance().mListShopGold.Clear();
                MBGlobal.Instance().mListShopDiamond.Clear();
                MBGlobal.Instance().mListShopEnergy.Clear();
                MBGlobal.Instance().mListShopTicket.Clear();
                MBGlobal.Instance().mListInvenItem.Clear();
                MBGlobal.Instance().m_isShopDataOnMainMenu = true;
                break;
            case MB_SHOP_POSITION.CHARACTER_SHOP:
                MBGlobal.Instance().mListShopCharacterPack.Clear();
                MBGlobal.Instance().m_isShopDataOnCharacterPack = true;
                break;
            case MB_SHOP_POSITION.BUILDING_SHOP:
                MBGlobal.Instance().mListShopBuildingPack.Clear();

                MBGlobal.Instance().m_isShopDataOnBuildingPack = true;
                break;
            case MB_SHOP_POSITION.DICE_SHOP:
                MBGlobal.Instance().mListShopDice.Clear();
                MBGlobal.Instance().m_isShopDataOnDice = true;
                break;
            case MB_SHOP_POSITION.IN_GAME:
                MBGlobal.Instance().mListShopItem.Clear();
                MBGlobal.Instance().m_isShopDataOnInGameItem = true;
                break;
            case MB_SHOP_POSITION.PACKAGE_ITEM:
                MBGlobal.Instance().mListPackageItem.Clear();
                MBGlobal.Instance().m_isShopDataOnPackageItem = true;
                break;
            case MB_SHOP_POSITION.FREE_CHARACTER_SHOP:
                MBGlobal.Instance().mListShopFreeCharacterPack.Clear();
                MBGlobal.Instance().m_isShopDataOnFreeCharacterPack = true;
                break;
            case MB_SHOP_POSITION.FREE_BUILDING_SHOP:
                MBGlobal.Instance().mListShopFreeBuildingPack.Clear();
                MBGlobal.Instance().m_isShopDataOnFreeBuildingPack = true;
                break;
            case MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP:
                // Each monthly item's detail list is cleared before the outer list is cleared, so
                // the old item objects are emptied even if they are still referenced elsewhere.
                for (int i = 0; i < MBGlobal.Instance().mListShopMonthlyItem.Count; i++)
                    MBGlobal.Instance().mListShopMonthlyItem[i].listMonthlyItemDetailInfo.Clear();
                MBGlobal.Instance().mListShopMonthlyItem.Clear();
                MBGlobal.Instance().mListMonthlyItemHistory.Clear();
                MBGlobal.Instance().m_isShopDataOnMonthlyItem = true;
                break;
            case MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP:
                for (int i = 0; i < MBGlobal.Instance().mListShopNewPackageItem.Count; i++)
                    MBGlobal.Instance().mListShopNewPackageItem[i].listPackageItemDetailInfo.Clear();
                MBGlobal.Instance().mListShopNewPackageItem.Clear();
                MBGlobal.Instance().mListNewPackageItemHistory.Clear();
                MBGlobal.Instance().m_isShopDataOnNewPackageItem = false;
                break;
            case MB_SHOP_POSITION.NATION_ITEM_SHOP:
                MBGlobal.Instance().mListShopStoneItem.Clear();
                MBGlobal.Instance().mListStoneItemHistory.Clear();
                MBGlobal.Instance().m_isShopDataOnStone = true;
                break;
            case MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP:
                MBGlobal.Instance().mListShopChallengeTicket.Clear();
                MBGlobal.Instance().mListChallengeTicketHistory.Clear();
                MBGlobal.Instance().m_isShopDataOnChallengeTicket = true;
                break;
            case MB_SHOP_POSITION.TROPHY_SHOP:
                MBGlobal.Instance().mListShopTrophy.Clear();
                MBGlobal.Instance().mListShopTrophyHistory.Clear();
                MBGlobal.Instance().m_isShopDataOnTrophyShop = true;
                break;

		    case MB_SHOP_POSITION.INGAME_STARTITEM_SHOP:
				MBGlobal.Instance().m_listStartItem.Clear();
			    break;
            case MB_SHOP_POSITION.MONEYSHOP:
                MBGlobal.Instance().m_listMoneyShopItem.Clear();
                break;
            case MB_SHOP_POSITION.SEASON_PASS: //season pass 
                // The season pass is a single item rather than a list, so it is reset to null.
                MBGlobal.Instance().m_seasonItem = null;
                break;
        }

        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncShopInfo");

        writer.WriteObjectStart();
        // The shop position's enum value is the only parameter the server receives.
        writer.WritePair("shop", (int)eShopID);
        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if( result == null ) {
            result = new NetResponse();
        }
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        if (result.isSuccess()) {
            // Each entry in iteminfo becomes an MBShopItem built with its index i, then goes to
            // the list of the requested position.
            for( int i = 0; i < result.retdata["iteminfo"].Count; ++i ) {
                JSONNode node = result.retdata["iteminfo"][i];
                if (eShopID == MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP)
                {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().mListShopMonthlyItem.Add(item);
                    // A product id is registered for in-app lookup only when it is non-empty and
                    // not already present. The first registration wins, and this method never
                    // clears the dictionary, so entries persist across calls.
                    if (!string.IsNullOrEmpty(item.strProductID) && !MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(item.strProductID)) {
                        MBGlobal.Instance().mDicInAppProductInfo.Add(item.strProductID, new FMInAppProductInfo(item.nID, eShopID, item.strProductID, item.strPackageCurrency, item.nPackagePrice));
                    }
                }
                else if (eShopID == MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP)
                {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().mListShopNewPackageItem.Add(item);
                    if (!string.IsNullOrEmpty(item.strProductID) && !MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(item.strProductID)) {
                        MBGlobal.Instance().mDicInAppProductInfo.Add(item.strProductID, new FMInAppProductInfo(item.nID, eShopID, item.strProductID, item.strPackageCurrency, item.nPackagePrice));
                    }
                }
                else if (eShopID == MB_SHOP_POSITION.NATION_ITEM_SHOP)
                {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    // Stone, challenge ticket, trophy, start item, money shop and season pass
                    // items are stored without registering an in-app product.
                    MBGlobal.Instance().mListShopStoneItem.Add(item);      
                }
                else  if (eShopID == MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP)
                {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().mListShopChallengeTicket.Add(item);
                }
                else  if (eShopID == MB_SHOP_POSITION.TROPHY_SHOP)
                {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().mListShopTrophy.Add(item);
                }
                else if (eShopID == MB_SHOP_POSITION.INGAME_STARTITEM_SHOP) {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().m_listStartItem.Add(item);
                }
                else if(eShopID == MB_SHOP_POSITION.MONEYSHOP) {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    MBGlobal.Instance().m_listMoneyShopItem.Add(item);
                }
                else if(eShopID == MB_SHOP_POSITION.SEASON_PASS){ // seasonpass
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    // Each season pass node overwrites the previous one, so when iteminfo holds
                    // several entries the last one is kept.
                    MBGlobal.Instance().m_seasonItem = item;
                }
                else {
                    MBShopItem item = new MBShopItem(node, eShopID, i);
                    // This default branch picks the destination list from item.eTypeItem, not from
                    // the shop position. A mixed MAIN_MENU reply is split into its gold, diamond,
                    // energy and other lists this way.
                    MBGlobal.Instance().GetShopItemList(item.eTypeItem).Add(item);
                    if (!string.IsNullOrEmpty(item.strProductID) && !MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(item.strProductID)) {
                        MBGlobal.Instance().mDicInAppProductInfo.Add(item.strProductID, new FMInAppProductInfo(item.nID, eShopID, item.strProductID, item.strPackageCurrency, item.nPackagePrice));
                    }
                }
            }

            // The free pack count is recalculated after every successful shop fetch, whichever
            // position was requested.
            MBGlobal.Instance().UpdateStoreFreePackCount();
            if (eShopID == MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP)
            {
                // user_history is parsed only for the positions below. Each position uses its own
                // history list, and challenge ticket and trophy reuse the FMPackageItemHistory
                // type.
                for (int i = 0; i < result.retdata["user_history"].Count; ++i)
                {
                    JSONNode node = result.retdata["user_history"][i];
                    FMMonthlyItemHistory history = new FMMonthlyItemHistory(node);
                    MBGlobal.Instance().mListMonthlyItemHistory.Add(history);
                }
            }
            if (eShopID == MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP)
            {
                for (int i = 0; i < result.retdata["user_history"].Count; ++i)
                {
                    JSONNode node = result.retdata["user_history"][i];
                    FMPackageItemHistory history = new FMPackageItemHistory(node);
                    MBGlobal.Instance().mListNewPackageItemHistory.Add(history);
                }
            }
            if (eShopID == MB_SHOP_POSITION.NATION_ITEM_SHOP)
            {

                for (int i = 0; i < result.retdata["user_history"].Count; ++i)
                {
                    JSONNode node = result.retdata["user_history"][i];
                    FMStoneItemHistory history = new FMStoneItemHistory(node);
                    MBGlobal.Instance().mListStoneItemHistory.Add(history);
                }

            }
            if (eShopID == MB_SHOP_POSITION.CHALLENGE_TICKET_SHOP)
            {

                for (int i = 0; i < result.retdata["user_history"].Count; ++i)
                {
                    JSONNode node = result.retdata["user_history"][i];
                    FMPackageItemHistory history = new FMPackageItemHistory(node);
                    MBGlobal.Instance().mListChallengeTicketHistory.Add(history);
                }
            }
            if (eShopID == MB_SHOP_POSITION.TROPHY_SHOP)
            {

                for (int i = 0; i < result.retdata["user_history"].Count; ++i)
                {
                    JSONNode node = result.retdata["user_history"][i];
                    FMPackageItemHistory history = new FMPackageItemHistory(node);
                    MBGlobal.Instance().mListShopTrophyHistory.Add(history);
                }

                // The trophy refresh value is stored together with the local time it was received,
                // so the two fields can later be read as a pair.
                if (result.retdata["refresh_remain_timestamp"] != null)
                {
                    MBGlobal.Instance().m_dTrophyShopRefreshTime = result.retdata["refresh_remain_timestamp"].AsDouble;
                    MBGlobal.Instance().m_dTrophyShopRecvTime = MBUtil.ToDateTimeFromNow();
                }

                // refresh_ui is kept only when present. Otherwise the previous string stays in
                // place.
                if (result.retdata["refresh_ui"] != null)
                {
                    MBGlobal.Instance().m_strTrophyShopRefreshUi = (string)result.retdata["refresh_ui"];
                }
            }
        }
        result.OnDone();
    }
    
    /// <summary>
    /// Receipts are processed one at a time. Each purchase request finishes before the next receipt
    /// is looked at.
    /// </summary>
    public IEnumerator RestoreIAPItems(List<IAPReceipt> listItems) {
        foreach(var iter in listItems) {
            // A per-iteration copy is captured by the onDone lambda, so each callback finishes its
            // own receipt.
            IAPReceipt info = iter;
            var buyResopnse = new BuyItemResponse();
            // A successful call finishes the receipt. Any of the five listed retcodes finishes it
            // too, and any other failure leaves the receipt unfinished.
            buyResopnse.onDone = (NetResponse result) => {
                if (result.isSuccess()) {
                    NativePluginManager.Instance.InAppFinish(info);
                } else {
                    switch(result.retcode) {
                    case (int)eHTTP_RESULT_CODE.NET_ERROR_BAD_REQUEST:
                    case (int)eHTTP_RESULT_CODE.NET_ERROR_NOT_ENOUGH_PARAM:
                    case (int)eHTTP_RESULT_CODE.NET_ERROR_FAILDE_SIGNATURE:
                    case (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_PACKAGE_ITEM:
                    case (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_ITEM_ID:
                        NativePluginManager.Instance.InAppFinish(info);
                        break;
                    }
                }                
            };
            MBShopItem itemData = null;
            // The receipt is matched by item id against the diamond list only. A receipt with no
            // match sends no request and is not finished.
            int itemId = info.ToItemId();
            for(int i = 0; i < MBGlobal.Instance().mListShopDiamond.Count; i++) {
                if(MBGlobal.Instance().mListShopDiamond[i] != null && MBGlobal.Instance().mListShopDiamond[i].nID == itemId) {
                    itemData = MBGlobal.Instance().mListShopDiamond[i];
                    break;
                }
            }
            if(itemData != null) {
                yield return StartCoroutine(RequestFuncBuyItemWithIAP(itemData, info, buyResopnse));
            }
        }
    }
    /// <summary>
    /// Sends FuncItemBuy with the item's derived shop position, an optional store receipt and the
    /// friend_uid of the recipient.
    /// </summary>
    public IEnumerator RequestFuncPresentItemWithIAP(MBShopItem item, IAPReceipt receipt = null, BuyItemResponse result = null, bool applyRebuyDiscount = false, string strUid = "") {
        
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncItemBuy");

        writer.WriteObjectStart();
        {
            // The shop position is derived in layers: base position, then rebuy discount, then the
            // free-pack swap, then monthly, then package. A later rule overrides an earlier one,
            // so an item flagged both monthly and package is sent as PACKAGE_ITEM_AT_SHOP.
            MB_SHOP_POSITION shopPos = item.GetShopPos();
            if(applyRebuyDiscount && item.isRebuyDiscountItem) {
                shopPos = item.GetShopPosRebuyDiscount();
            }

            int itemId = item.nID;
            // Free packs are sent with FreeId instead of nID. Only BUILDING_SHOP is remapped to
            // its free position here, unlike the buy method below, which also remaps
            // NATION_ITEM_SHOP.
            if(item.isFreePack == true){
                itemId = item.FreeId;
                if (shopPos == MB_SHOP_POSITION.BUILDING_SHOP) {
                    shopPos = MB_SHOP_POSITION.FREE_BUILDING_SHOP;
                }
            }

            if(item.isMonthlyItem) {
                shopPos = MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP;
            }

            if(item.isPackageItem) {
                shopPos = MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP;
            }
            writer.WritePair("shop", (int)shopPos);
            writer.WritePair("itemid", itemId);
        }

        // friend_uid is written on every call, as an empty string when the default is used.
        writer.WritePair("friend_uid", strUid);
        
        if (receipt != null)
        {
            // A receipt without a signature goes under "ia" as a single base64 receipt field. A
            // signed receipt goes under "ig" with base64 tdata and signature.
            if (string.IsNullOrEmpty(receipt.signature))
            {
                writer.WritePropertyName("ia");
                writer.WriteObjectStart();
                writer.WritePair("receipt", MBUtil.Base64Encoding(receipt.data, null));
                writer.WriteObjectEnd();
            }
            else
            {
                writer.WritePropertyName("ig");
                writer.WriteObjectStart();
                writer.WritePair("tdata", MBUtil.Base64Encoding(receipt.data, null));
                writer.WritePair("signature", MBUtil.Base64Encoding(receipt.signature, null));
                writer.WriteObjectEnd();
            }
        }

        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        
        if (result == null) {
            result = new BuyItemResponse();
        }
        
        // This assignment replaces any ignoreRetcodes array the caller set on the response. The
        // list differs from the plain IAP purchase in having no INAPP_ALREADY_BUYED.
        result.ignoreRetcodes = new int[] {
            (int)eHTTP_RESULT_CODE.NET_ERROR_BAD_REQUEST,
            (int)eHTTP_RESULT_CODE.NET_ERROR_NOT_ENOUGH_PARAM,
            (int)eHTTP_RESULT_CODE.NET_ERROR_FAILDE_SIGNATURE,
            (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_PACKAGE_ITEM,
            (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_ITEM_ID,
        };


        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        // ResultBuyItem runs after every call, success or not, and OnDone follows it.
        ResultBuyItem(item, result);
        result.OnDone();
    }
    /// <summary>
    /// Same request shape as the gift purchase, but with no friend_uid, an optional VIP type, and
    /// the free-pack remap of NATION_ITEM_SHOP to FREE_NATION_ITEM_SHOP.
    /// </summary>
    public IEnumerator RequestFuncBuyItemWithIAP(MBShopItem item, IAPReceipt receipt = null, BuyItemResponse result = null, bool applyRebuyDiscount = false) {
        Debug.Log("RequestFuncBuyItemWithIAP");

        Debug.Log(string.Format("# 요청  RequestFuncBuyItemWithIAP: {0}", item.eTypeItem));
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncItemBuy");

        writer.WriteObjectStart();
        {
            MB_SHOP_POSITION shopPos = item.GetShopPos();
            if(applyRebuyDiscount && item.isRebuyDiscountItem) {
                shopPos = item.GetShopPosRebuyDiscount();
            }

            int itemId = item.nID;
            if(item.isFreePack == true){
                itemId = item.FreeId;
                if (shopPos == MB_SHOP_POSITION.BUILDING_SHOP) {
                    shopPos = MB_SHOP_POSITION.FREE_BUILDING_SHOP;
                } else if (shopPos == MB_SHOP_POSITION.NATION_ITEM_SHOP) {
                    shopPos = MB_SHOP_POSITION.FREE_NATION_ITEM_SHOP;
                }
            }

            // As in the gift purchase, the package check comes last and wins over monthly. The
            // rebuy position is also overridden whenever either flag is set.
            if(item.isMonthlyItem) {
                shopPos = MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP;
            }

            if(item.isPackageItem) {
                shopPos = MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP;
            }
            writer.WritePair("shop", (int)shopPos);
            writer.WritePair("itemid", itemId);
        }

        // req_vip_type is sent only when VIP info exists. Otherwise the key is left out entirely.
        if (MBUserInfo.Instance.m_VIPinfo != null) {
            writer.WritePair("req_vip_type", MBUserInfo.Instance.m_VIPinfo.type);
        }

        if (receipt != null)
        {
            if (string.IsNullOrEmpty(receipt.signature))
            {
                writer.WritePropertyName("ia");
                writer.WriteObjectStart();
                writer.WritePair("receipt", MBUtil.Base64Encoding(receipt.data, null));
                writer.WriteObjectEnd();
            }
            else
            {
                writer.WritePropertyName("ig");
                writer.WriteObjectStart();
                writer.WritePair("tdata", MBUtil.Base64Encoding(receipt.data, null));
                writer.WritePair("signature", MBUtil.Base64Encoding(receipt.signature, null));
                writer.WriteObjectEnd();
            }
        }
        
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();

        if (result == null) {
            result = new BuyItemResponse();
        }
        
        // The caller's ignoreRetcodes is overwritten. Here INAPP_ALREADY_BUYED is included
        // alongside the signature and item-id errors.
        result.ignoreRetcodes = new int[] {
            (int)eHTTP_RESULT_CODE.NET_ERROR_BAD_REQUEST,
            (int)eHTTP_RESULT_CODE.NET_ERROR_NOT_ENOUGH_PARAM,
            (int)eHTTP_RESULT_CODE.NET_ERROR_FAILDE_SIGNATURE,
            (int)eHTTP_RESULT_CODE.NET_ERROR_INAPP_ALREADY_BUYED,
            (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_ITEM_ID,
            (int)eHTTP_RESULT_CODE.NET_ERROR_INVALID_PACKAGE_ITEM
        };
        
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        ResultBuyItem(item, result);

        result.OnDone();
    }
    /// <summary>
    /// The shop position comes from the caller rather than from the item. _itemCnt is sent as
    /// repeat_buy for buying several of one item in a single request.
    /// </summary>
    public IEnumerator RequestFuncMoneyShopBuyItem(MBShopItem item, MB_SHOP_POSITION _shopPosition, int _itemCnt, BuyItemResponse result = null) {
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncItemBuy");

        writer.WriteObjectStart();
        writer.WritePair("shop", (int)_shopPosition);
        writer.WritePair("itemid", item.nID);
        writer.WritePair("repeat_buy", _itemCnt);
        writer.WriteObjectEnd();

        writer.WriteObjectEnd();
        
        if (result == null) {
            result = new BuyItemResponse();
        }
        
        result.ignoreRetcodes = new int[] {
            (int)eHTTP_RESULT_CODE.NET_ERROR_NOT_ENOUGH_SIGN,
            (int)eHTTP_RESULT_CODE.NET_ERROR_MONEY_SHOP_ALREADY_BUY,
        };
        
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        // The explicit shop position is passed on to ResultBuyItem as well, so the result is
        // handled for the same position the request used.
        ResultBuyItem(item, result, _shopPosition);
        result.OnDone();
    }

    /// <summary>
    /// Buys with in-game currency: no receipt, and no free-pack, monthly or package remapping. Only
    /// the rebuy discount can change the item's position.
    /// </summary>
    public IEnumerator RequestFuncBuyItem(MBShopItem item, BuyItemResponse result = null, List<MBFriendInfo> listFriend = null, bool applyRebuyDiscount = false) {
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncItemBuy");

        writer.WriteObjectStart();
        {
            MB_SHOP_POSITION shopPos = item.GetShopPos();
            if(applyRebuyDiscount && item.isRebuyDiscountItem) {
                shopPos = item.GetShopPosRebuyDiscount();
            }
            writer.WritePair("shop", (int)shopPos);
        }

        writer.WritePair("itemid", item.nID);
        
        // invite_list is written only for SNS_INVITE prices with a non-null list. Friends without
        // social info are skipped, so the array can be sent empty.
        if(item.eTypePrice == MB_SHOP_TYPE_PRICE.SNS_INVITE && listFriend != null) {
            writer.WritePropertyName("invite_list");
            writer.WriteArrayStart();
            foreach(var iter in listFriend) {
                if(iter.socialInfo == null) {
                    continue;
                }

                writer.WriteObjectStart();
                writer.WritePair("sns_uid", iter.socialInfo.UserID);
                writer.WritePair("sns_name", iter.socialInfo.NickName);
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        
        if (result == null) {
            result = new BuyItemResponse();
        }
        
        // Uses the same ignoreRetcodes as the money shop purchase, replacing any array already set
        // on the response.
        result.ignoreRetcodes = new int[] {
            (int)eHTTP_RESULT_CODE.NET_ERROR_NOT_ENOUGH_SIGN,
            (int)eHTTP_RESULT_CODE.NET_ERROR_MONEY_SHOP_ALREADY_BUY,
        };
        
        yield return StartCoroutine( NetCall( MBUtil.StrToByteArray( writer.ToString () ), result, false, false, false, false ) ) ;
        // ResultBuyItem runs on every outcome, before OnDone, just as in the other purchase
        // requests.
        ResultBuyItem(item, result);
        result.OnDone();
    }
}
