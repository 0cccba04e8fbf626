/*
 * Applies shop purchase results to the local player state and sends card-related requests to the
 * game server. ResultBuyItem reads a successful buy response in a fixed order: rewards, new
 * building cards, characters and skills, inventory sizes, buffs, free-pack info, star points,
 * repeat-buy pricing, cost payment, deck refresh, executed items and VIP status. The request
 * coroutines share one pattern. Each writes a header with WriteRequestHeder and then a function
 * body object, runs NetCall with a NetResponse (creating one when the caller passed null), and on
 * success changes state on the MBUserInfo singleton, mostly listCard and currency through PayCost.
 * The building-inventory and card-upgrade requests end with result.OnDone, so callers learn the
 * outcome only after that state has changed.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Runtime.CompilerServices;


public partial class MBNetworkHTTP : MonoBehaviour
{
	/// <summary>
	/// On success the reward count comes from the server's itemcount for gold and diamond, and from
	/// nCount plus nCountBonus for everything else. For example, nCount 10 with nCountBonus 2
	/// rewards 12. Every update after the reward and package handling runs only when retdata is
	/// non-null. On failure one of three OK popups is shown, chosen by retcode.
	/// </summary>
	private void ResultBuyItem(MBShopItem item, BuyItemResponse result, MB_SHOP_POSITION eShopPosition = MB_SHOP_POSITION.NONE)
	{
		if( true == result.isSuccess() )
		{
			// Cleared first, so that only a star_reward in this response can set it again below. A
			// response without one leaves no star info left over from an earlier purchase.
			MBGlobal.m_starPointInfo = null;
			Debug.LogRed("### Result Buy Item: Success");

			int buyItemCount = 0;
			if(item.eTypeItem == MB_SHOP_TYPE_ITEM.GOLD || item.eTypeItem == MB_SHOP_TYPE_ITEM.DIAMOND)
			{
				if(result.retdata != null)
				{	
					buyItemCount = result.retdata["itemcount"].AsInt;
				}
				else
				{
					buyItemCount = 0;
				}				
			}
			else
			{
				// Non-currency items reward the catalog amount plus bonus, whatever the response
				// carries.
				buyItemCount = item.nCount + item.nCountBonus;

			}

			// The money shop path reads "itemcount" as a double and passes that to Reward, and it
			// falls back to the count worked out above when retdata is null.
			if(eShopPosition == MB_SHOP_POSITION.MONEYSHOP)
			{
				double dblBuyItemCount = result.retdata != null ? result.retdata["itemcount"].AsDouble : buyItemCount;
				MBRewardInfo.Reward(item.eTypeItem,string.Empty, dblBuyItemCount);
			}
			else 
			{
				MBRewardInfo.Reward(item.eTypeItem,string.Empty, buyItemCount);
			}

            // This local alias and MBUserInfo.Instance refer to the same object, so updates
            // through either are seen by both.
            MBUserInfo user = MBUserInfo.Instance;

			if (item.eTypeItem == MB_SHOP_TYPE_ITEM.PACKAGE)
			{
                MBUserInfo.Instance.isPurchasedPackageItem = true;
				// The mail-count request runs as a separate coroutine; this method continues
				// without waiting for it.
				StartCoroutine(RequestFuncTotalMailCount());
			}

			if (result.retdata != null)
			{
				if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK)
				{
					// Each new building card is tagged for event-queue arrangement and goes to two
					// places. It is added to result.m_cards, which the repeat-buy flag and
					// RecordBuildingPackResult read later, and to the player's inventory through
					// AddBDCard. One landmark_get action log is sent per card.
					JSONArray cardarry = result.retdata["new_bd_cardlist"].AsArray;

                    if (cardarry != null)
                    {
                        // star_reward is parsed once, before the loop, so every card's log line
                        // carries the same star totals.
                        StarPointInfo starInfo = null;
                        if (result.retdata["star_reward"] != null)
                        {
                            starInfo = new StarPointInfo(result.retdata["star_reward"]);
                        }

                        for (int i = 0; i < cardarry.Count; ++i)
                        {
                            MBInfoCard infoCard = new MBInfoCard(cardarry[i]);

                            infoCard.tagEventQueueArrangement = true;

                            result.m_cards.Add(infoCard);
                            user.AddBDCard(infoCard);

                            //log
                            LogDataForKakao logData = new LogDataForKakao();
                            // Only the paid pack label includes the price type. For example, a
                            // paid pack logs as "BUILDING_CARD_PACK(<price type>)", while the free
                            // pack logs its item type alone.
                            if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
                                logData.label = string.Format("{0}({1})", item.eTypeItem.ToString(), item.eTypePrice.ToString());
                            else
                                logData.label = item.eTypeItem.ToString();

                            logData.valueStr = infoCard.m_objCard.StrName;
                            logData.memo = infoCard.nationCode.ToString();
                            logData.actionAttr1 = infoCard.GradeInt.ToString();
                            logData.actionAttr2 = infoCard.m_nLevel.ToString();

                            if (starInfo != null)
                            {
                                // Logged as "<updated total> > <total>". For example,
                                // m_update_total_point 120 and m_total 150 give "120 > 150".
                                logData.actionAttr3 = string.Format("{0} > {1}", starInfo.m_update_total_point, starInfo.m_total);
                            }

                            LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_get, logData);
                            //log end
                        }

                        // Recounted once, after all new cards are in the inventory.
                        MBUserInfo.Instance.CheckCollectionCount();
                    }
				}
				else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
				{					
					// Characters are handled like building cards. The difference is that an entry
					// whose GetCharacterData returns null is skipped completely: it is not added
					// to result.m_chars or to the player's list, and it is not logged.
					JSONArray cardarry = result.retdata["new_character_cardlist"].AsArray;

					if(cardarry != null)
					{
						for(int i = 0; i < cardarry.Count; ++i)
						{
							MBInfoCharacterData infoCardData = new MBInfoCharacterData(cardarry[i]);

							if( infoCardData.GetCharacterData() == null )
							{
								continue;
							}
							
							infoCardData.isNewTag = true;
		
							result.m_chars.Add(infoCardData);
							user.listCharacter.Add(infoCardData);

							//log
							LogDataForKakao logData = new LogDataForKakao();
							if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
								logData.label = string.Format("{0}({1})", item.eTypeItem.ToString(), item.eTypePrice.ToString());
							else
								logData.label = item.eTypeItem.ToString();

							logData.valueStr = infoCardData.GetCharacterData().m_strName;
							logData.memo = infoCardData.GetCharacterData().gradeInt.ToString();

							// Unlike the building-card branch, star_reward is parsed again for
							// each character's log entry.
							if (result.retdata["star_reward"] != null)
							{
								StarPointInfo starInfo = new StarPointInfo(result.retdata["star_reward"]);
								logData.actionAttr3 = string.Format("{0} > {1}", starInfo.m_update_total_point, starInfo.m_total);
							}

							LogForKakao.SendActionLog(LogForKakao.eActionLog.character_get, logData);
							//log end
						}
					}
				}

				// 카드 보충팩 개수
				if (result.retdata["bdinven_size"] != null)
				{
					// Inventory slot counts are overwritten only when the key is present;
					// otherwise the previous values stay.
					user.m_nCardSlotNumber = result.retdata["bdinven_size"].AsInt;
				}
				if (result.retdata["character_inven_size"] != null)
				{
					user.m_nCharacterSlotNumber = result.retdata["character_inven_size"].AsInt;
				}
				
				// Buff counts are matched by position. Index i overwrites m_listBuffCount[i] when
				// it exists and appends otherwise, and entries past the array's length are kept.
				// With 3 stored counts and an array of 5, the first 3 are updated and 2 are
				// appended. An array of 2 updates two and leaves the third unchanged.
				JSONArray buffarry = result.retdata["buff_list"].AsArray;
				if( buffarry != null )
				{
					for( int i = 0; i < buffarry.Count; ++i )
					{
                        JSONNode node = buffarry[i];
                        if( i < MBUserInfo.Instance.m_listBuffCount.Count )
                        {
                            MBUserInfo.Instance.m_listBuffCount[i].Val = node.AsInt;
                        }
                        else
                        {
                            MBUserInfo.Instance.m_listBuffCount.Add(new MBInt(node.AsInt));
                        }
					}
				}

                // Nation 스킬
                if (result.retdata["new_nation_item_list"] != null)
                {
                    JSONArray nation_item_list = result.retdata["new_nation_item_list"].AsArray;
                    if (nation_item_list != null && result.m_skills != null)
                    {
                        if (result.m_skills != null)
                        {
                            result.m_skills = new List<FMNationSkillServerData>();
                        }

                        // The whole list goes to the player's nation skill data in one call, and
                        // the loop below then wraps each entry again for result.m_skills and the
                        // skill_get log.
                        MBUserInfo.Instance.SetNationSkillServerData_Update(nation_item_list, true);

                        StarPointInfo starInfo = null;
                        if (result.retdata["star_reward"] != null)
                        {
                            starInfo = new StarPointInfo(result.retdata["star_reward"]);
                        }

                        for (int i = 0; i < nation_item_list.Count; ++i)
                        {
                            FMNationSkillServerData skillData = new FMNationSkillServerData(nation_item_list[i]);
                            if (result.m_skills != null)
                            {
                                result.m_skills.Add(skillData);
                            }

                            //log
                            LogDataForKakao logData = new LogDataForKakao();
                            if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
                                logData.label = string.Format("{0}({1})", item.eTypeItem.ToString(), item.eTypePrice.ToString());
                            else
                                logData.label = item.eTypeItem.ToString();

                            // The log name is looked up in design data by the server's skill id.
                            logData.valueStr = MBDesignData.GetNationSkillData(skillData.id).name;
                            logData.memo = skillData.grade.ToString();

                            if (starInfo != null)
                            {
                                logData.actionAttr3 = string.Format("{0} > {1}", starInfo.m_update_total_point, starInfo.m_total);
                            }

                            LogForKakao.SendActionLog(LogForKakao.eActionLog.skill_get, logData);
                            //log end
                        }
                    }
                }

                // 무료팩 최신정보 받기
                if (result.retdata["freecardpack_info"] != null)
                {
                    // The stored free-pack list is cleared whenever the key is present, even if
                    // its value is not an array. The list is then rebuilt from the response.
                    MBGlobal.Instance().mListFreePackInfo.Clear();

                    JSONArray freePackList = result.retdata["freecardpack_info"].AsArray;
                    if (freePackList != null)
                    {
                        for (int i = 0; i < freePackList.Count; ++i)
                        {
                            MBFreePackInfo freePackInfo = new MBFreePackInfo();
                            freePackInfo.id = freePackList[i]["id"].AsInt;
                            freePackInfo.userCount = freePackList[i]["user_cnt"].AsInt;
                            freePackInfo.maxCount = freePackList[i]["max_cnt"].AsInt;
                            // next_addtime is read as a string and parsed with Convert.ToInt64; a
                            // non-numeric string makes that call throw FormatException.
                            freePackInfo.nextAddtime = Convert.ToInt64((string)freePackList[i]["next_addtime"]);
                            // Server integers are cast straight to the enums with no range check.
                            // A number outside the enum's members still becomes a value of that
                            // enum type.
                            freePackInfo.shopType = (MB_SHOP_TYPE_ITEM)freePackList[i]["type"].AsInt;
                            freePackInfo.eTypePrice = (MB_SHOP_TYPE_PRICE)freePackList[i]["price_type"].AsInt;
                            freePackInfo.nPrice = freePackList[i]["price"].AsInt;

                            Debug.Log("freePackInfo - 2");

                            Debug.Log("freePackInfo.id : " + freePackInfo.id);
                            Debug.Log("freePackInfo.maxCount : " + freePackInfo.maxCount);
                            Debug.Log("freePackInfo.nextAddtime : " + freePackInfo.nextAddtime);
                            Debug.Log("freePackInfo.shopType : " + freePackInfo.shopType);
                            Debug.Log("freePackInfo.eTypePrice : " + freePackInfo.eTypePrice);
                            Debug.Log("freePackInfo.nPrice : " + freePackInfo.nPrice);
                            Debug.Log("freePackInfo.userCount : " + freePackInfo.userCount);

                            // Only packs with a positive user count are kept, so a pack whose
                            // count is 0 drops out of the list.
                            if (freePackInfo.userCount > 0)
                            {
                                MBGlobal.Instance().mListFreePackInfo.Add(freePackInfo);
                            }
                        }

                        // Runs after the rebuild so the store sees the final list.
                        MBGlobal.Instance().UpdateStoreFreePackCount();
                    }
                }

                if (result.retdata["star_reward"] != null)
                {
                    // The only place this purchase path sets the global star point info again
                    // after the reset at the top.
                    MBGlobal.m_starPointInfo = new StarPointInfo(result.retdata["star_reward"]);
                }

                if (result.retdata["item_id"] != null)
                {
                    result.item_id = result.retdata["item_id"].AsInt;
                }

                if (result.retdata["re_buy_price"] != null)
                {
                    result.re_buy_price = result.retdata["re_buy_price"].AsInt;
                }

                // Both rebuy flags are reset on every successful response that has retdata. They
                // become true again only when repeat_buy_info has max_order_number above 0 and
                // this purchase produced building cards or characters.
                MBMainFrame.s_bRebuy_Landmark = false;
                MBMainFrame.s_bRebuy_Friends = false;

                JSONNode reBuyNode = result.retdata["repeat_buy_info"];
                if (reBuyNode != null)
                {
                    // The repeat-buy price fields, window times and flags are copied only when
                    // max_order_number is positive. The time check below still runs whenever
                    // repeat_buy_info is present.
                    int max_order_number = reBuyNode["max_order_number"].AsInt;
                    if (max_order_number > 0)
                    {
                        result.next_price = reBuyNode["next_price"].AsInt;
                        result.next_pt = reBuyNode["next_pt"].AsInt;
                        result.next_repeat_cnt = reBuyNode["next_repeat_cnt"].AsInt;
                        result.max_order_number = reBuyNode["max_order_number"].AsInt;
                        result.max_sale_pt = reBuyNode["max_sale_pt"].AsInt;
                        result.starttime = reBuyNode["starttime"].AsDouble;
                        result.endtime = reBuyNode["endtime"].AsDouble;

                        if (result.m_cards != null && result.m_cards.Count > 0)
                        {
                            MBMainFrame.s_bRebuy_Landmark = true;
                        }
                        if (result.m_chars != null && result.m_chars.Count > 0)
                        {
                            MBMainFrame.s_bRebuy_Friends = true;
                        }
                    }

                    // This runs when the current Unix time falls outside [starttime, endtime] and
                    // the item has no day event. TempSaleDataDic then stores excute_price for the
                    // item if it is positive and differs from the list price; otherwise any stored
                    // entry is removed. For example, nPrice 100 with excute_price 80 stores 80,
                    // while excute_price 100 or 0 removes the entry.
                    long cur_time = MBUtil.UnixTimeNow();
                    if (result.starttime > cur_time || result.endtime < cur_time)
                    {
                        FMDayEvent item_dayEvent = FMDayEvent.GetDayEventByShopId(item.nID);
                        if (item_dayEvent == null)
                        {
                            if(item.nPrice != result.retdata["excute_price"].AsInt && result.retdata["excute_price"].AsInt > 0)
                            {
                                if (MBShopPopup.TempSaleDataDic.ContainsKey(item.nID) == false)
                                    MBShopPopup.TempSaleDataDic.Add(item.nID,result.retdata["excute_price"].AsInt);
                                else
                                    MBShopPopup.TempSaleDataDic[item.nID] = result.retdata["excute_price"].AsInt;
                            }
                            else
                            {
                                if(MBShopPopup.TempSaleDataDic.ContainsKey(item.nID))
                                    MBShopPopup.TempSaleDataDic.Remove(item.nID);
                            }
                        }
                    }
                }
                // The amount deducted is the server's excute_price when present and the catalog
                // price otherwise. For example, nPrice 500 with excute_price 400 deducts 400.
                double dblPrice = item.nPrice;
                if (result.retdata["excute_price"] != null)
                {
                    dblPrice = result.retdata["excute_price"].AsDouble;
                }

                user.PayCost(item.eTypePrice, dblPrice);
                Debug.Log1(string.Format("#### 사용한 금액 {0}: {1}", item.eTypePrice.ToString(), dblPrice));

                //동네카드 팩
                if (MBUtil.IsBuildingItem(item.eTypeItem))
                {
                    // Passes the building cards gathered earlier in this method to the event
                    // queue.
                    MBEventQueue.RecordBuildingPackResult(result.m_cards);

                    // 카드 깡, 뽑기 팩에 동네카드가 장착되어있는 경우 처리
                    if (result.retdata["deck_update"] != null)
                    {
                        // Each owned card whose m_nId equals an entry's card_id is refreshed from
                        // that entry with SetData. The match is on m_nId, not the inventory id.
                        // The scan compares every owned card with every entry.
                        JSONArray cardarry = result.retdata["deck_update"].AsArray;
                        Debug.Log(string.Format("카드 장착 정보 갱신: {0}장", cardarry.Count));
                        for (int i = 0; i < user.listCard.Count; i++)
                        {
                            MBInfoCard infoCard = user.listCard[i];

                            for (int j = 0; j < cardarry.Count; j++)
                            {
                                if (infoCard.m_nId == cardarry[j]["card_id"].AsInt)
                                {
                                    user.listCard[i].SetData(cardarry[j]);
                                }
                            }
                        }
                    }

                    // 카드 추가를 하는 시점에서 갯수를 갱신하도록 수정
                    MBSceneUIState state = MBSceneManager.Instance().GetCurrentSceneState();
                    // If the card deck scene is current, its building tab is reset so it reflects
                    // the cards just added.
                    if (null != state && state.m_eScene == MB_SCENE._021_CARD_DECK)
                    {
                        Scene021CardDeck scene = (state as Scene021CardDeck);
                        if (null != scene.m_landTab)
                        {
                            scene.m_landTab.ResetBuildingDeckData();
                        }
                    }

                }
                if (MBUtil.IsCharacterItem(item.eTypeItem))
                {
                    MBEventQueue.RecordCharacterPackResult(result.m_chars);
                }

				// Executed items act by item_type. Codes with integer hundreds digit 9, such as
				// 905 (905/100 = 9), trigger a dice inventory refresh when send_mail is 0. Code 83
				// adds item_amount to the event money.
				JSONArray exArray = result.retdata["excute_item"].AsArray;
				if(exArray != null)
				{
					for(int i = 0; i < exArray.Count; i++)
					{
						int sendMail = exArray[i]["send_mail"].AsInt;
						int itemCode = exArray[i]["item_type"].AsInt;
						
						if( itemCode/100 == 9 && sendMail == 0 )
						{
							StartCoroutine(UpdateDiceList());
						}
						else if(itemCode == 83) // 머니렐라 이벤트
						{
							int amount = exArray[i]["item_amount"].AsInt;
							MBUserInfo.Instance.nEventMoney += amount;
						}
					}
				}



                //VIP정보 갱신

                if (result.retdata["vip_chk"] != null)
                {
                    // Two popup flags are worked out before any state changes. The upgrade popup
                    // needs the stored type to go from 1 to 2. The start popup needs IsVIP to be
                    // false before this response and the new type to be above 0. If both hold, the
                    // else-if below shows only the start popup.
                    bool isVipStartToast = false;
                    bool isVipUpdateToast = false;

                    JSONNode nodeVip = result.retdata["vip_chk"];
                    if (nodeVip["type"] != null)
                    {
                        // The old type is compared before it is overwritten two lines later, and
                        // IsVIP is read before it is reassigned; swapping either order would stop
                        // both popup flags from ever being set.
                        if (MBUserInfo.Instance.m_VIPinfo.type == 1 && nodeVip["type"].AsInt == 2)
                            isVipUpdateToast = true;
                        
                        MBUserInfo.Instance.m_VIPinfo.type = nodeVip["type"].AsInt;

                        if (!MBGlobal.Instance().IsVIP && MBUserInfo.Instance.m_VIPinfo.type > 0)
                            isVipStartToast = true;

                        // IsVIP follows the new type, so any type above 0 counts as VIP.
                        MBGlobal.Instance().IsVIP = MBUserInfo.Instance.m_VIPinfo.type > 0;
                    }

                    if (nodeVip["chk_money"] != null)
                    {
                        // Each remaining VIP field is overwritten only when its key is present.
                        MBUserInfo.Instance.m_VIPinfo.chk_money = nodeVip["chk_money"].AsInt;
                    }

                    if (nodeVip["next_need_money"] != null)
                    {
                        MBUserInfo.Instance.m_VIPinfo.next_need_money = nodeVip["next_need_money"].AsInt;
                    }
                    if (nodeVip["start_time"] != null)
                    {
                        MBUserInfo.Instance.m_VIPinfo.start_time = nodeVip["start_time"].AsDouble;
                    }
                    if (nodeVip["expire_time"] != null)
                    {
                        MBUserInfo.Instance.m_VIPinfo.expire_time = nodeVip["expire_time"].AsDouble;
                    }

                    if(isVipStartToast)
                    {
                        MBUIStateManager.Instance.PushVIPPopup(true, 11);

                        // The gem store is refreshed only when the shop popup is loaded and
                        // active. The VIP timer starts only when the main menu is the current
                        // scene.
                        MBShopPopup shopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
                        if (shopPopup != null && shopPopup.gameObject.activeInHierarchy==true)
                        {
                            MBUIStoreGem gem = shopPopup.GetGemStore();
                            if(gem != null)
                            {
                                gem.RefreshVIPInfo();
                            }
                        }

                        if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                        {
                            Scene010MainMenu sceneMain = MBUtil.GetScene010MainMenu();
                            if (sceneMain!=null)
                            {
                                sceneMain.GoVIPTimer();
                            }
                        }
						
                    }
                    else if(isVipUpdateToast)
                    {
                        MBUIStateManager.Instance.PushVIPPopup(false, 11);
                    }
                }

			}
		}
		else
		{
			Debug.LogRed(string.Format("### Result Buy Item: Fail({0})",result.errorCode()));

			// Popups are chosen by retcode: the two listed codes show a message without a title,
			// and every other code shows the generic failure title and text.
			if(result.retcode == 1307) // 조건이 충족되지 않음
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_list_refresh, 2, 34);
			}
			else if(result.retcode == 1310) // 영수증 만료
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.popup_IAP_fail_text, 2, 34);
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.popup_IAP_fail_text, 2, 34);
			}
		}
	}

	

	
	/// <summary>
	/// Requests the dice inventory and, when it succeeds, calls UpdateNow on the dice management
	/// scene. The callback checks for that scene when the response arrives, so a scene change made
	/// while waiting is respected.
	/// </summary>
	public IEnumerator UpdateDiceList()
	{
		NetResponse result = new NetResponse(delegate(NetResponse ret)
		{
			if( ret.isSuccess() )
			{
				Scene200DiceManage scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene200DiceManage;
				
				if( scene != null )
					scene.UpdateNow();
			}
		});
		
		// The request runs as a coroutine on the main frame object, so Unity ties its lifetime to
		// that object rather than to this one.
		yield return MBGlobal.Instance().m_MainFrame.StartCoroutine( Instance().RequestFuncDiceInven(false, null, result) );
	}

    // 기존 shop 정보 요청과 구분하기 위해, FuncItemCheck 함수로 요청. 
    public IEnumerator RequestStartItemCheck(MB_SHOP_POSITION _eShopPos, int _nItemId, Action successAtion, Action failAction, NetResponse result = null)
    {
        // HTTP 표준 HEADER 영역
        JsonWriterWrapper writer = new JsonWriterWrapper();
        // Sends the shop position and item id. After NetCall finishes it calls successAtion or
        // failAction, depending on result.isSuccess. Both delegates must be non-null. This method
        // does not call OnDone.
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncItemCheck");
        
        // HTTP Function 관련 영역
        writer.WriteObjectStart();
        writer.WritePair("shop", (int)_eShopPos);
        writer.WritePair("itemid", _nItemId);
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }
        // Assigned after the null check, so it replaces any ignore list already set on a
        // caller-supplied result.
        result.ignoreRetcodes = new[] { 2018, 1008, 1010, 1011, 1012 };

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess())
        {
            successAtion();
        }
        else
        {
            failAction();
        }
    }

    /// <summary>
    /// Yields the V2 enumerator directly, which runs it with setupIssueList false, so no level-up
    /// tags are worked out.
    /// </summary>
    public IEnumerator RequestFuncBuildingInven(NetResponse result = null)
    {
        yield return RequestFuncBuildingInvenV2(result);
    }

    /// <summary>
    /// Replaces the player's whole building card list with the server's bd_cardlist, then updates
    /// the slot count, collection count, grade experience, building buffs and the saved deck. When
    /// setupIssueList is true, it also flags cards whose level went up compared with before the
    /// refresh.
    /// </summary>
    public IEnumerator RequestFuncBuildingInvenV2(NetResponse result = null, bool setupIssueList = false)
	{
		MBUserInfo myInfo = MBUserInfo.Instance;
		
		// HTTP 표준 HEADER 영역
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();
		WriteRequestHeder(writer, "FuncBuildingInven");
		
		// HTTP Function 관련 영역
		writer.WriteObjectStart();
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();

		if( result == null )
		{
			result = new NetResponse();
		}
		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));
		
		if( result.isSuccess() )
		{
			myInfo.nBuildingGrade.Val = result.retdata["bdcard_avg_grade"].AsInt;
			
			Dictionary<long, MBInfoCard> before = null;
			if (setupIssueList)
			{
				// The snapshot is keyed by m_i64InvenId and must be taken before the clear,
				// because every card is rebuilt as a new object from JSON. If two old cards share
				// an id, only the first is kept.
				before = new Dictionary<long, MBInfoCard>(myInfo.listCard.Count);
				for (int i = 0; i < myInfo.listCard.Count; i++)
				{
					if (!before.ContainsKey(myInfo.listCard[i].m_i64InvenId))
					{
						before.Add(myInfo.listCard[i].m_i64InvenId, myInfo.listCard[i]);
					}
				}
			}
			
			myInfo.listCard.Clear();
			
			JSONArray cardarry = result.retdata["bd_cardlist"].AsArray;
			myInfo.listCard.Clear();
			// CheckTagsTime runs on each card before AddBDCard adds it.
			for (int i = 0; i < cardarry.Count; i++)
			{
				MBInfoCard card = new MBInfoCard(cardarry[i]);
				card.CheckTagsTime();
				myInfo.AddBDCard(card);
			}
			myInfo.m_nCardSlotNumber = result.retdata["bdinven_size"].AsInt;

            // Recomputed only after the list has been rebuilt, so they count the new cards.
            MBUserInfo.Instance.CheckCollectionCount();
            MBUserInfo.Instance.UpdateBuildingGradeExp();
			
			if (setupIssueList && before != null)
			{
				for (int i = 0; i < myInfo.listCard.Count; i++)
				{
					// Every card's level-up tag is cleared first. A card counts as levelled up
					// only when its id was in the snapshot and its level rose. For example, id 77
					// at level 3 before and level 5 now gets both tags and keeps its old
					// experience as the starting value.
					myInfo.listCard[i].isLVUPTag = false;
					if (before.ContainsKey(myInfo.listCard[i].m_i64InvenId))
					{
						long id = myInfo.listCard[i].m_i64InvenId;
						if (before[id].m_nLevel < myInfo.listCard[i].m_nLevel)
						{
							myInfo.listCard[i].isLVUPTag = true;
							myInfo.listCard[i].tagEventQueueLevelUp = true;

                            myInfo.listCard[i].tagEventQueueLevelUpExpFrom = before[id].m_nExp;
						}
					}
				}
			}

            // Building buffs are replaced completely, not merged.
            JSONArray buffarry = result.retdata["buff_bd"].AsArray;
            MBUserInfo.Instance.m_BuffList.Clear();
            for (int i = 0; i < buffarry.Count; ++i)
            {                
	            MBUserInfo.Instance.m_BuffList.Add(buffarry[i].AsInt);
	        }

            MBUtilBuilding.SaveBuldingDeck();
        }

		// Called whether or not the request succeeded, so a waiting caller is always notified.
		result.OnDone();
	}
	


	/// <summary>
	/// The body holds type 71, the main card's inventory id as a string, price_type, and the
	/// material inventory ids. It also has an invite list when the price type is SNS_INVITE and
	/// friends were given. On success the client deducts the price the caller passed, not a figure
	/// from the server, and refreshes the main card in place from retdata.
	/// </summary>
	public IEnumerator RequestFuncCardLevelUp(MBInfoCard infoCardMain, List<MBInfoCard> listInfoCardSub, MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend, NetResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();
		
		WriteRequestHeder(writer, "FuncCardLevelUp_v2");
		
		writer.WriteObjectStart();
		
        writer.WritePair("type", 71);
		writer.WritePair("mycard_id", infoCardMain.m_i64InvenId.ToString());

        writer.WritePair("price_type", (int)priceType);

        // Friends without social info are skipped both here and in the expire records after
        // success, so the two sets match.
        if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
        {
            writer.WritePropertyName("invite_list");
            writer.WriteArrayStart();
            foreach (MBFriendInfo userInfo in listFriend)
            {
                if (null == userInfo.socialInfo)
                    continue;

                writer.WriteObjectStart();
                writer.WritePair("sns_uid", userInfo.socialInfo.UserID);
                writer.WritePair("sns_name", userInfo.socialInfo.NickName);
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

		writer.WritePropertyName("material");
		writer.WriteArrayStart();
		// A null material list is sent as an empty array.
		if(listInfoCardSub != null)
		{
			for (int i = 0; i < listInfoCardSub.Count; i++)
			{
				writer.Write(listInfoCardSub[i].m_i64InvenId.ToString());
			}
		}
		writer.WriteArrayEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();

        if (null == result)
        {
            result = new NetResponse();
        }

		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));
		
		if ( result.isSuccess() )
		{
            // The deduction is made before the card update; both happen only after the server
            // reports success.
            MBUserInfo.Instance.PayCost(priceType, Convert.ToDouble(price));
			infoCardMain.SetData(result.retdata);
            if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
            {
                foreach (MBFriendInfo userInfo in listFriend)
                {
                    if (null == userInfo.socialInfo)
                        continue;

                    SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(userInfo.socialInfo.UserID, userInfo.socialInfo.NickName);
                }
            }
        }
        result.OnDone();
	}
	
	

	/// <summary>
	/// Builds the same kind of body as the level-up request, but listInfoCardSub must be non-null
	/// because it is looped over without a check. On success it deducts the caller's price and
	/// builds a new card from retdata that keeps the old card's deck nation and slot index. It then
	/// removes the main card and every material card from the player's list.
	/// </summary>
	public IEnumerator RequestFuncCardGradeUp(MBInfoCard infoCardMain, List<MBInfoCard> listInfoCardSub, MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend, MBCardInfoNetworkResult result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();
		
		WriteRequestHeder(writer, "FuncGradeUp");
		
		writer.WriteObjectStart();    
        writer.WritePair("type", 71);
		writer.WritePair("mycard_id", infoCardMain.m_i64InvenId.ToString());
        writer.WritePair("price_type", (int)priceType);

        if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
        {
            writer.WritePropertyName("invite_list");
            writer.WriteArrayStart();
            foreach (MBFriendInfo userInfo in listFriend)
            {
                if (null == userInfo.socialInfo)
                    continue;

                writer.WriteObjectStart();
                writer.WritePair("sns_uid", userInfo.socialInfo.UserID);
                writer.WritePair("sns_name", userInfo.socialInfo.NickName);
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

		writer.WritePropertyName("material");
		writer.WriteArrayStart();
		for (int i = 0; i < listInfoCardSub.Count; i++)
		{
			writer.Write(listInfoCardSub[i].m_i64InvenId.ToString());
		}
		writer.WriteArrayEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();

        if (null == result)
        {
            result = new MBCardInfoNetworkResult();
        }

		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));
		
		if ( result.isSuccess() )
		{
			MBUserInfo.Instance.PayCost(priceType, Convert.ToDouble(price));

			result.m_infoCard = new MBInfoCard(result.retdata);
			result.m_infoCard.isNewTag = true;
            result.m_infoCard.tagEventQueueArrangement = true;
			// Copying the deck position keeps the upgraded card in the deck slot the old card
			// held.
			result.m_infoCard.m_deckNation = infoCardMain.m_deckNation;
			result.m_infoCard.m_deckNationSlotIndex = infoCardMain.m_deckNationSlotIndex;
			
			MBUserInfo.Instance.listCard.Remove(infoCardMain);
			foreach(MBInfoCard mt in listInfoCardSub)
			{
				MBUserInfo.Instance.listCard.Remove(mt);
			}

            if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
            {
                foreach (MBFriendInfo userInfo in listFriend)
                {
                    if (null == userInfo.socialInfo)
                        continue;

                    SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(userInfo.socialInfo.UserID, userInfo.socialInfo.NickName);
                }
            }

			// The point gain is stored on the result for the caller to read.
			result.add_point = result.retdata["add_point"].AsInt;
		}
        result.OnDone();
	}
	
	
	
	/// <summary>
	/// Differs from the separate level and grade requests in three ways. It deducts the server's
	/// excute_price rather than the caller's price, reads the new card from card_info, and swaps it
	/// into the inventory by removing the main card and adding the new one through AddBDCard.
	/// Material cards are removed afterwards. The bonuses are read from the keys level_bouns and
	/// grade_bouns as spelled.
	/// </summary>
	public IEnumerator RequestFuncCardLevelAndGradeUp(MBInfoCard infoCardMain, List<MBInfoCard> listInfoCardSub, MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend, CardLevelAndGradeResponse result = null)
	{
		JsonWriterWrapper writer = new JsonWriterWrapper();
		writer.WriteObjectStart();
		
		WriteRequestHeder(writer, "FuncCardLevelAndGradeUp");
		
		writer.WriteObjectStart();
        writer.WritePair("type", 71);
		writer.WritePair("mycard_id", infoCardMain.m_i64InvenId.ToString());
        writer.WritePair("price_type", (int)priceType);

        if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
        {
            writer.WritePropertyName("invite_list");
            writer.WriteArrayStart();
            foreach (MBFriendInfo userInfo in listFriend)
            {
                if (null == userInfo.socialInfo)
                    continue;

                writer.WriteObjectStart();
                writer.WritePair("sns_uid", userInfo.socialInfo.UserID);
                writer.WritePair("sns_name", userInfo.socialInfo.NickName);
                writer.WriteObjectEnd();
            }
            writer.WriteArrayEnd();
        }

		writer.WritePropertyName("material");
		writer.WriteArrayStart();
		for (int i = 0; i < listInfoCardSub.Count; i++)
		{
			writer.Write(listInfoCardSub[i].m_i64InvenId.ToString());
		}
		writer.WriteArrayEnd();
		
		writer.WriteObjectEnd();
		
		writer.WriteObjectEnd();

        if (null == result)
        {
            result = new CardLevelAndGradeResponse();
        }

		yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));
		
		if (result.isSuccess())
		{
            double dblPrice = result.retdata["excute_price"].AsDouble;
			MBUserInfo.Instance.PayCost(priceType, dblPrice);
			
			MBInfoCard bdinfo = new MBInfoCard(result.retdata["card_info"]);
			bdinfo.isNewTag = true;
            bdinfo.tagEventQueueArrangement = true;
			bdinfo.m_deckNation = infoCardMain.m_deckNation;
			bdinfo.m_deckNationSlotIndex = infoCardMain.m_deckNationSlotIndex;
			
			MBUserInfo.Instance.listCard.Remove(infoCardMain);
			// The new card is added before the materials are removed, so it is already in the list
			// when they go.
			MBUserInfo.Instance.AddBDCard(bdinfo);

			result.resultBuldingInfo = bdinfo;
			result.levelBonus = result.retdata["level_bouns"].AsFloat;
			result.grade_bonus = result.retdata["grade_bouns"].AsInt;
			
			foreach(MBInfoCard mt in listInfoCardSub)
			{
				MBUserInfo.Instance.listCard.Remove(mt);
			}

            if (MB_SHOP_TYPE_PRICE.SNS_INVITE == priceType && null != listFriend)
            {
                foreach (MBFriendInfo userInfo in listFriend)
                {
                    if (null == userInfo.socialInfo)
                        continue;

                    SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(userInfo.socialInfo.UserID, userInfo.socialInfo.NickName);
                }
            }
		}
        // Called on both success and failure, matching the other upgrade requests.
        result.OnDone();
	}
}
