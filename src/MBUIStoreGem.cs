/*
 * Runs the gem store page. Awake builds the item list from the global diamond list, puts the first
 * monthly item in front when needed, and overlays prices from the in-app product table. Start lays
 * out the grid cells, wires the present buttons and draws the monthly-item panel, whose state
 * comes from the shared monthly history list. Cash purchases open a confirm popup whose accept
 * action either calls the server directly (free-shop builds) or goes through FMIAPManager with
 * this page as IAPDelegate, whose callbacks then send the receipt to the server. Later daily
 * claims of the monthly item use a separate request, and a coroutine keeps the reset countdown
 * current.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBUIStoreGem : Scene40xStoreCurrency, IAPDelegate
{
	public GameObject m_goDate;

	public GameObject m_goTime;

	public UILabel m_lbDate;

	public UILabel m_lbTime;

	public UILabel m_lbMonthItemInfo;

	/// <summary>
	/// Set in Awake to the global monthly history list; only its count and its element 0 are read
	/// on this page.
	/// </summary>
	private List<FMMonthlyItemHistory> m_listItemHistory;

	private void Awake()
	{
		_ItemList = MBGlobal.Instance().mListShopDiamond;
		// The ID comparison keeps the monthly item from being inserted again when it already leads
		// the list; if either list is empty, nothing is inserted.
		if (_ItemList.Count > 0 && MBGlobal.Instance().mListShopMonthlyItem.Count > 0 && _ItemList[0].nID != MBGlobal.Instance().mListShopMonthlyItem[0].nID)
		{
			_ItemList.Insert(0, MBGlobal.Instance().mListShopMonthlyItem[0]);
		}
		// Overlays platform store data on each item whose product ID is in the table: the price, a
		// currency code (the iOS one when it is set, else the general one) and the localized price
		// string. Items without a match keep their own values.
		if (MBGlobal.Instance().mDicInAppProductInfo.Count > 0)
		{
			foreach (MBShopItem item in _ItemList)
			{
				if (!string.IsNullOrEmpty(item.strProductID) && MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(item.strProductID))
				{
					item.nPrice = MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].nLocalizedPrice;
					if (string.IsNullOrEmpty(MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].striOSappCurrency))
					{
						item.strCurrency = MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].strCurrency;
					}
					else
					{
						item.strCurrency = MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].striOSappCurrency;
					}
					item.strLocalizedPrice = MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].strLocalizedPrice;
				}
			}
		}
		m_listItemHistory = MBGlobal.Instance().mListMonthlyItemHistory;
		strTitleFormat = MBText.shop_TitleDiamond;
		strTitleFormat_premium = MBText.shop_TitleDiamond;
		strBonusFormat = MBText.shop_Bonus;
		shopPos = Scene40xStoreCurrency.FM_ShopPosType.Ruby;
	}

	protected override void Start()
	{
		base.Start();
		// Bounded by both counts, so items without a cell and cells without an item are both
		// skipped.
		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; i++)
		{
			MBShopInfomation component = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			component.index = i;
			component.UpdateShopInfo();
			if (component.gameObject != null)
			{
				Transform transform = component.gameObject.transform.Find("icon_present");
				if (transform != null)
				{
					transform.gameObject.SetActive(true);
					UIButton component2 = transform.GetComponent<UIButton>();
					// Binds the present icon by method name to OnClickedPresent and passes this
					// cell's GameObject as the parameter, so the handler can find which item was
					// tapped.
					EventDelegate eventDelegate = new EventDelegate(this, "OnClickedPresent");
					eventDelegate.parameters[0] = new EventDelegate.Parameter();
					eventDelegate.parameters[0].expectedType = typeof(GameObject);
					eventDelegate.parameters[0].obj = m_shopGrid.Elements[i].gameObject;
					EventDelegate.Set(component2.onClick, eventDelegate);
				}
			}
			component.ShowVIPInfo();
		}
		_SetMonthItemInfo();
		// 350 units per item; for example, 7 items give a grid width of 2450.
		m_shopGrid.width = _ItemList.Count * 350;
		// The coroutine is started by name and waits until the end of the frame, so the scroll
		// reset comes after this frame's grid changes.
		StartCoroutine("co_ResetScrollPos");
		// A static flag stays set across page instances, so the check for unfinished transactions
		// runs only the first time a gem page starts.
		if (!MBMainFrame.s_bCheckedTransactionRemainGem)
		{
			MBMainFrame.s_bCheckedTransactionRemainGem = true;
			FMIAPManager.Instance().CheckTransactionRemain(this);
		}
	}

	public void OnClickedPresent(GameObject _obj)
	{
		// Checks in order: a level below 10 shows the level message; otherwise an empty friend
		// rank list shows the no-friends message; only when both checks pass does the present
		// popup open for the tapped item.
		if (MBUserInfo.Instance.nLevel.Val < 10)
		{
			MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, MBText.ShopPresent_level_fail, true, 2.5f);
		}
		else if (LeaderBoardForKakao.FriendRanksGameServer.Count > 0)
		{
			MBShopItem clickItem = GetClickItem(_obj);
			FMShopPresent fMShopPresent = MBUIStateManager.Instance.PushPopupShopPresent(clickItem, this);
		}
		else
		{
			MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose_Ingame(string.Empty, MBText.ShopPresent_friend_null, true, 2.5f);
		}
	}

	private IEnumerator co_ResetScrollPos()
	{
		yield return new WaitForEndOfFrame();
		if (null != m_shopScrollView)
		{
			m_shopScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Writes the platform price string into each cell's price label, matching items to cells by
	/// index and looking up product info by item ID.
	/// </summary>
	private void OnInAppInfo()
	{
		MBGlobal.Instance().m_MainFrame.PopWaiting();
		for (int i = 0; i < _ItemList.Count; i++)
		{
			if (i >= m_shopGrid.Elements.Count)
			{
				break;
			}
			MBShopInfomation component = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(_ItemList[i].nID);
			if (productInfo != null)
			{
				component.m_labelPrice.text = productInfo.strPrice;
			}
			else
			{
				component.m_labelPrice.text = "Not found. test code.";
			}
		}
	}

	private void failProductInfo()
	{
		// Only builds that are not free-shop show the failure popup, and its OK button leaves the
		// scene.
		if (!MBBuildSetting.IS_FREE_SHOP)
		{
			MBBasicBtn1Popup mBBasicBtn1Popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.shop_popup_fail_InApp_title, MBText.shop_popup_fail_InApp_text, true);
			mBBasicBtn1Popup.m_onBtn0 = delegate
			{
				MBSceneManager.Instance().PopScene();
			};
		}
	}

	/// <summary>
	/// Maps index 0 to 5 onto a description text; any other index returns an empty string.
	/// </summary>
	private string GetGemDescrption(int index)
	{
		string result = string.Empty;
		switch (index)
		{
		case 0:
			result = MBText.shop_DescriptionGem1;
			break;
		case 1:
			result = MBText.shop_DescriptionGem2;
			break;
		case 2:
			result = MBText.shop_DescriptionGem3;
			break;
		case 3:
			result = MBText.shop_DescriptionGem4;
			break;
		case 4:
			result = MBText.shop_DescriptionGem5;
			break;
		case 5:
			result = MBText.shop_DescriptionGem6;
			break;
		}
		return result;
	}

	protected override void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, System.Action<NetResponse> onDone = null)
	{
        Debug.Log1("bShowConfrimPopup" + bShowConfrimPopup);
		// A monthly item that already has history is not bought again: the day's bonus is
		// requested instead, and onDone is called with null right away, before the server answers.
		if (item.isMonthlyItem && m_listItemHistory.Count > 0)
		{
			_RequestFuncMonthlyAmountBouns();
			if (onDone != null)
			{
				onDone(null);
			}
			return;
		}
		int num = _ItemList.IndexOf(item);
		NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(item.nID);
		Debug.Log1("item.eTypePrice : " + item.eTypePrice);
		// Only cash items with confirmation on get the custom text built here; every other
		// combination goes to the base flow.
		if (item.eTypePrice == MB_SHOP_TYPE_PRICE.CASH && bShowConfrimPopup)
		{
			string text = string.Empty;
			if (MBGlobal.Instance().IsOpenVIP && item.eTypeItem == MB_SHOP_TYPE_ITEM.DIAMOND)
			{
				// The bonus shown adds an active day event's value, but only when the item's own
				// bonus is already positive. Example: bonus 50 with event value 20 gives 70; with
				// bonus 0 the event is ignored.
				int num2 = item.nCountBonus;
				FMDayEvent dayEventByShopId = FMDayEvent.GetDayEventByShopId(item.nID);
				if (dayEventByShopId != null && dayEventByShopId.IsAvaible() && num2 > 0)
				{
					num2 = dayEventByShopId.Value + item.nCountBonus;
				}
				if (!item.isMonthlyItem)
				{
					if (num2 > 0 || item.nCountVIPbonus > 0)
					{
						// A VIP user with both bonuses sees the total extra first and then each
						// part, for example 70 + 30 = 100 followed by 70 and 30. A VIP bonus alone
						// falls back to the plain text.
						if (MBGlobal.Instance().IsVIP && item.nCountVIPbonus > 0)
						{
							if (num2 > 0)
							{
								text = string.Format(MBText.shop_popup_buy_ask_cash_vip_on, MBUtil.NumberFormat(item.nCount), num2 + item.nCountVIPbonus, num2, item.nCountVIPbonus);
							}
							else
							{
								text = string.Format(MBText.shop_popup_buy_ask_cash, MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
							}
						}
						else if (num2 > 0)
						{
							// Without VIP, or without a VIP bonus, the regular bonus is passed to
							// the format twice.
							text = string.Format(MBText.shop_popup_buy_ask_cash_vip_off, MBUtil.NumberFormat(item.nCount), num2, num2);
						}
						else
						{
							text = string.Format(MBText.shop_popup_buy_ask_cash, MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
						}
					}
					else
					{
						text = string.Format(MBText.shop_popup_buy_ask_cash, MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
					}
				}
				else
				{
					// The monthly item's text uses the monthly list name and a quantity of 1.
					text = string.Format(MBText.shop_popup_buy_ask_cash, MBText.shop_Month_List1, "1");
				}
			}
			else if (!item.isMonthlyItem)
			{
				text = string.Format(MBText.shop_popup_buy_ask_cash, MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
			}
			else
			{
				text = string.Format(MBText.shop_popup_buy_ask_cash, MBText.shop_Month_List1, "1");
			}
			string format = strTitleFormat;
			if (isPremium)
			{
				format = strTitleFormat_premium;
			}
			// BBCode is removed from the format string before the formatted count goes in; both
			// title formats are the same diamond title on this page.
			string strTitle = string.Format(MBUtil.RemoveBBCode(format), MBUtil.NumberFormat(item.nCount));
			ConfirmPopup(item, strTitle, text);
			// onDone fires as soon as the popup is open, not when the purchase ends.
			if (onDone != null)
			{
				onDone(null);
			}
		}
		else
		{
			base.showBuyPopup(item, isPremium, bShowConfrimPopup, onDone);
		}
	}

	protected override void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
	{
		// The popup opens only if the item's index also fits within the global diamond list's
		// count; an item not in _ItemList gives -1 and no popup.
		int num = _ItemList.IndexOf(item);
		if (num >= 0 && num < MBGlobal.Instance().mListShopDiamond.Count)
		{
			MBBasicBtn2PopupWithInApp mBBasicBtn2PopupWithInApp = MBUIStateManager.Instance.PushPopupBasic2BtnWithInApp(strTitle, strDesc);
			mBBasicBtn2PopupWithInApp.m_onBtn0 = delegate
			{
				// Free-shop builds skip the platform store and send the buy request without a
				// receipt. The waiting indicator is popped as soon as the request call returns,
				// not when the server answers.
				if (MBBuildSetting.IS_FREE_SHOP)
				{
					MBGlobal.Instance().m_MainFrame.PushWaiting();
					if (item.isMonthlyItem)
					{
						requestBuyMonthItem(item);
					}
					else
					{
						requestBuyItem(item);
					}
					MBGlobal.Instance().m_MainFrame.PopWaiting();
				}
				else
				{
					// Otherwise the platform purchase starts, and its outcome comes back through
					// the OnInApp callbacks of this page.
					FMIAPManager.Instance().Buy(item, this);
				}
			};
			m_systemPopup = mBBasicBtn2PopupWithInApp;
		}
	}

	/// <summary>
	/// A linear search by ID that skips null entries and returns null when no entry matches.
	/// </summary>
	public MBShopItem GetShopItemData(int itemId)
	{
		for (int i = 0; i < _ItemList.Count; i++)
		{
			if (_ItemList[i] != null && _ItemList[i].nID == itemId)
			{
				return _ItemList[i];
			}
		}
		return null;
	}

	public void OnInAppSuccess(IAPReceipt info)
	{
		// The platform product ID is turned back into a shop item ID. A monthly item goes to the
		// monthly request; anything else, including a null result for an unknown ID, goes to
		// requestBuyItem with the receipt.
		int tid = IAPReceipt.ToItemId(info.pid);
		MBShopItem shopItemData = GetShopItemData(tid);
		if (shopItemData != null && shopItemData.isMonthlyItem)
		{
			requestBuyMonthItem(shopItemData, info);
		}
		else
		{
			requestBuyItem(shopItemData, info);
		}
		// The waiting indicator closes once the request has been started, not when it completes.
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	public void OnInAppFail()
	{
		MBGlobal.Instance().m_MainFrame.PopWaiting();
		MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.popup_IAP_fail_text, true);
	}

	public void OnInAppCancel()
	{
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	protected override void OnBuySuccessed(MBShopItem item)
	{
		base.OnBuySuccessed(item);
		MBSoundManager.Instance().PlayOneShot("buy_item", 1f);
	}

	/// <summary>
	/// Sends the purchase, with the receipt if there is one, through the IAP buy endpoint. On
	/// success it updates history and balances, and onResult receives the response whether or not
	/// the call succeeded.
	/// </summary>
	protected virtual void requestBuyMonthItem(MBShopItem item, IAPReceipt info = null, Action<NetResponse> onResult = null)
	{
		BuyItemResponse buyItemResponse = new BuyItemResponse();
		buyItemResponse.onDone = delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				OnBuySuccessed(item);
				// The global history is replaced only when the response carries entries; an empty
				// user_history leaves the old list in place. _SetMonthItemInfo then reads the
				// entries through m_listItemHistory.
				if (result.retdata["user_history"].Count > 0)
				{
					MBGlobal.Instance().mListMonthlyItemHistory.Clear();
				}
				for (int i = 0; i < result.retdata["user_history"].Count; i++)
				{
					JSONNode jsonData = result.retdata["user_history"][i];
					FMMonthlyItemHistory item2 = new FMMonthlyItemHistory(jsonData);
					MBGlobal.Instance().mListMonthlyItemHistory.Add(item2);
				}
				LocalNotificationManager.SetRubyForAMonth();
				_SetMonthItemInfo();
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount());
				// Only excute_item entries with send_mail equal to 0 are applied to local amounts
				// here; the mail count request above runs in every success case.
				if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
				{
					for (int j = 0; j < result.retdata["excute_item"].Count; j++)
					{
						JSONNode jsonData2 = result.retdata["excute_item"][j];
						if (jsonData2["send_mail"].AsInt == 0)
						{
							_SetAmount((MB_SHOP_TYPE_ITEM)jsonData2["item_type"].AsInt, jsonData2["item_amount"].AsDouble);
						}
					}
				}
			}
			if (onResult != null)
			{
				onResult(result);
			}
		};
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, buyItemResponse));
	}

	/// <summary>
	/// Claims the bonus for the first history entry's ID. On success it builds the reward list from
	/// reward_item, refreshes history the same way as a purchase, cancels today's reminder and
	/// shows the rewards popup.
	/// </summary>
	private void _RequestFuncMonthlyAmountBouns()
	{
		BuyItemResponse buyItemResponse = new BuyItemResponse();
		buyItemResponse.onDone = delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				List<MBRewardInfo> listReward = new List<MBRewardInfo>();
				JSONArray jsonData = result.retdata["reward_item"].AsArray;
				if (jsonData != null)
				{
					for (int i = 0; i < jsonData.Count; i++)
					{
						JSONNode jsonData2 = jsonData[i];
						MBRewardInfo mBRewardInfo = new MBRewardInfo();
						mBRewardInfo.itemType = (MB_SHOP_TYPE_ITEM)jsonData2["type"].AsInt;
						mBRewardInfo.amount = jsonData2["count"].AsInt;
						mBRewardInfo.send_reward_mail = jsonData2["send_mail_reward"].AsInt;
						listReward.Add(mBRewardInfo);
					}
				}
				if (result.retdata["user_history"].Count > 0)
				{
					MBGlobal.Instance().mListMonthlyItemHistory.Clear();
				}
				for (int j = 0; j < result.retdata["user_history"].Count; j++)
				{
					JSONNode jsonData3 = result.retdata["user_history"][j];
					FMMonthlyItemHistory item = new FMMonthlyItemHistory(jsonData3);
					MBGlobal.Instance().mListMonthlyItemHistory.Add(item);
				}
				LocalNotificationManager.CancelTodayRubyForAMonth();
				_SetMonthItemInfo();
				if (listReward.Count > 0)
				{
					MBReceiveAllResultPopup popup = MBUIStateManager.Instance.PushReceiveAllResultPopup(listReward, MBText.shop_Month_get);
					MBGlobal.Instance().m_MainFrame.StartCoroutine(MBPopupLayer.WaitForClose(popup));
				}
				else
				{
					Debug.Log("FMShopMonthPopup::OnClickedMonthItem(), listReward.Count == 0");
				}
			}
			else if (result.retcode == 1226)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_buy_none, 2, 34);
			}
			else if (result.retcode == 1227)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_over_30day, 2, 34);
			}
			else if (result.retcode == 1228)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_received, 2, 34);
			}
		};
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMonthlyAmountBouns(m_listItemHistory[0].nID, buyItemResponse));
	}

	/// <summary>
	/// Adds a reward to the matching local balance and redraws the top bar. The three integer
	/// balances receive the amount cast to int, and item types not listed are ignored.
	/// </summary>
	private void _SetReward(MBRewardInfo reward)
	{
		switch (reward.itemType)
		{
		case MB_SHOP_TYPE_ITEM.GOLD:
			MBUserInfo.Instance.nGold.Val += (int)reward.amount;
			MBTopInfomation.Instance.UpdateUI();
			break;
		case MB_SHOP_TYPE_ITEM.DIAMOND:
			MBUserInfo.Instance.nDiamond.Val += (int)reward.amount;
			MBTopInfomation.Instance.UpdateUI();
			break;
		case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
			MBUserInfo.Instance.nFriendPoint.Val += (int)reward.amount;
			MBTopInfomation.Instance.UpdateUI();
			break;
		case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
			MBUserInfo.Instance.dGame_Money += reward.amount;
			MBTopInfomation.Instance.UpdateUI();
			break;
		}
	}

	/// <summary>
	/// Draws the monthly panel from history entry 0. If the bonus was last taken on today's local
	/// calendar date, the buy button is disabled and a countdown to midnight is shown; otherwise
	/// the button is enabled. With no history, the button is enabled and the introductory text is
	/// shown.
	/// </summary>
	private void _SetMonthItemInfo()
	{
		m_goDate.SetActive(false);
		m_goTime.SetActive(false);
		if (m_listItemHistory.Count > 0)
		{
			FMMonthlyItemHistory fMMonthlyItemHistory = m_listItemHistory[0];
			bool flag = true;
			DateTime dateTime = MBUtil.ToDateTimeFromEpoch(fMMonthlyItemHistory.lBonusGetTime).ToLocalTime();
			DateTime dateTime2 = MBUtil.ToDateTimeFromNow().ToLocalTime();
			// A timestamp of 0 or less counts as never taken, whatever the date.
			flag = ((0 >= fMMonthlyItemHistory.lBonusGetTime || dateTime.Year != dateTime2.Year || dateTime.Month != dateTime2.Month || dateTime.Day != dateTime2.Day) ? false : true);
			if (!flag)
			{
				_ButtonSetting(bActive: true);
			}
			else
			{
				m_goDate.SetActive(true);
				m_goTime.SetActive(true);
				_ButtonSetting(bActive: false);
				m_goTime.SetActive(true);
				// Example at 14:20: 9 hours and 40 minutes. At 14:00 the minute part is 59 rather
				// than 60.
				int num = (dateTime2.Minute != 0) ? (60 - dateTime2.Minute) : 59;
				int num2 = 23 - dateTime2.Hour;
				m_lbTime.text = string.Format(MBText.shop_Month_reset_time, num2, num);
				StartCoroutine("co_UpdateMonthItemTime");
			}
			m_goDate.SetActive(true);
			m_lbDate.text = string.Format(MBText.shop_Month_end_day, fMMonthlyItemHistory.nBonusRemainCnt);
			// A remaining count below 1 hides the days label again and switches to the last-day
			// text.
			if (fMMonthlyItemHistory.nBonusRemainCnt < 1)
			{
				m_lbMonthItemInfo.text = MBText.shop_Month_List_1day_text;
				m_goDate.SetActive(false);
			}
			else
			{
				m_lbMonthItemInfo.text = MBText.shop_Month_List_30day_text;
			}
		}
		else
		{
			_ButtonSetting(bActive: true);
			m_lbMonthItemInfo.text = MBText.shop_Month_List1_text;
		}
	}

	/// <summary>
	/// Refreshes the countdown once per frame. At local 00:00 it requests the monthly shop info and
	/// redraws the panel when that request succeeds.
	/// </summary>
	public IEnumerator co_UpdateMonthItemTime()
	{
		while (true)
		{
			yield return new WaitForEndOfFrame();
			DateTime nowDate = MBUtil.ToDateTimeFromNow().ToLocalTime();
			if (nowDate.Hour == 0 && nowDate.Minute == 0)
			{
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP, new NetResponse(delegate(NetResponse result)
				{
					if (result.isSuccess())
					{
						_SetMonthItemInfo();
					}
				})));
				continue;
			}
			int num = (nowDate.Minute != 0) ? (60 - nowDate.Minute) : 59;
			int num2 = 23 - nowDate.Hour;
			m_lbTime.text = string.Format(MBText.shop_Month_reset_time, num2, num);
		}
	}

	/// <summary>
	/// Styles the first grid cell. The collider, the background sprite and the text colors follow
	/// bActive, while the price label shows the claim text when history exists and the price
	/// otherwise. If the button background or its collider is missing, nothing changes.
	/// </summary>
	private void _ButtonSetting(bool bActive)
	{
		Transform transform = m_shopGrid.Elements[0].gameObject.transform.Find("0information/buyBT/bg");
		if (null == transform)
		{
			return;
		}
		BoxCollider component = transform.GetComponent<BoxCollider>();
		if (null == component)
		{
			return;
		}
		component.enabled = bActive;
		MBShopInfomation component2 = m_shopGrid.Elements[0].gameObject.GetComponent<MBShopInfomation>();
		if (m_listItemHistory.Count > 0)
		{
			MBUtil.SetTextMultiLabel(component2.m_labelPrice, MBText.shop_Month_get);
			component2.m_labelPrice.gameObject.transform.localPosition = new Vector3(0f, component2.m_labelPrice.gameObject.transform.localPosition.y, component2.m_labelPrice.gameObject.transform.localPosition.z);
			component2.m_iconSelector.gameObject.SetActive(value: false);
			m_bUseGoldRedText = false;
		}
		else
		{
			string text = string.Empty;
			// The price text carries inline color tags; a price of 0 clears it.
			text = string.Format("[fdd900ff]\\ [ffffffff]{0}", MBUtil.NumberFormat(_ItemList[0].nPrice));
			if (component2.m_labelPrice != null)
			{
				if (_ItemList[0].nPrice == 0)
				{
					text = string.Empty;
				}
				component2.m_iconSelector.gameObject.SetActive(value: false);
				MBUtil.SetTextMultiLabel(component2.m_labelPrice, text);
			}
			m_bUseGoldRedText = true;
		}
		Transform transform2 = component2.gameObject.transform.Find("0information/buyBT/bg");
		if ((bool)transform2)
		{
			UISprite component3 = transform2.GetComponent<UISprite>();
			if ((bool)component3)
			{
				component3.spriteName = ((!bActive) ? "btn_gray" : "btn_yellow");
			}
		}
		Transform transform3 = component2.gameObject.transform.Find("0information/buyBT/textPrice");
		if ((bool)transform3)
		{
			UILabel component4 = transform3.GetComponent<UILabel>();
			if ((bool)component4)
			{
				// Uses RGB 85,85,85 when disabled and 118,64,16 when enabled, on a 0 to 255 scale.
				component4.effectColor = ((!bActive) ? MBUtil.ColorBy256(85f, 85f, 85f, 255f) : MBUtil.ColorBy256(118f, 64f, 16f, 255f));
			}
		}
		Transform transform4 = component2.gameObject.transform.Find("0information/buyBT/textPrice/textPrice (1)");
		if ((bool)transform4)
		{
			UILabel component5 = transform4.GetComponent<UILabel>();
			if ((bool)component5)
			{
				component5.effectColor = ((!bActive) ? MBUtil.ColorBy256(85f, 85f, 85f, 255f) : MBUtil.ColorBy256(118f, 64f, 16f, 255f));
				component5.color = ((!bActive) ? MBUtil.ColorBy256(85f, 85f, 85f, 255f) : MBUtil.ColorBy256(118f, 64f, 16f, 255f));
			}
		}
	}

	private void OnEnable()
	{
		base.OnEnable();
		// The monthly panel is redrawn every time the page is enabled.
		_SetMonthItemInfo();
	}

	private void OnDisable()
	{
		base.OnDisable();
		StopCoroutine("co_UpdateTime");
	}

	/// <summary>
	/// Public entry point that sends monthly items to the monthly request and all others to the
	/// base request, passing onResult through.
	/// </summary>
	public void RequestBuyItem(MBShopItem item, IAPReceipt info, Action<NetResponse> onResult)
	{
		if (item.isMonthlyItem)
		{
			requestBuyMonthItem(item, info, onResult);
		}
		else
		{
			requestBuyItem(item, info, onResult);
		}
	}

	public void RequestPresentItem(MBShopItem item, IAPReceipt info, Action<NetResponse> onResult, string strUid)
	{
		// The base method takes the uid before the receipt, unlike this method's parameter order.
		requestPresentItem(item, strUid, info, onResult);
	}

	/// <summary>
	/// Reapplies the VIP display to every cell that has an MBShopInfomation component and skips
	/// cells without one.
	/// </summary>
	public void RefreshVIPInfo()
	{
		for (int i = 0; i < m_shopGrid.Elements.Count; i++)
		{
			MBShopInfomation component = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			if (component != null)
			{
				component.ShowVIPInfo();
			}
		}
	}

	public void RefreshShopInfo()
	{
		for (int i = 0; i < m_shopGrid.Elements.Count; i++)
		{
			MBShopInfomation component = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			if (component != null)
			{
				component.UpdateShopInfo();
			}
		}
	}
}
