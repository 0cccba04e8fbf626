/*
 * Shows the monthly shop items and lets the player either buy one or claim the bonus of the one
 * already held. It also keeps the global monthly purchase history in step with server replies.
 * SetData reads the item list and history from MBGlobal and sets each slot to held, not buyable or
 * buyable. The two click handlers then either send a bonus claim or open a purchase confirmation.
 * Purchases go through the in-app store, or straight to the server in free-shop builds, and the
 * IAPDelegate callbacks pass on the receipt and release the waiting indicator. Each successful
 * server reply replaces the stored history and calls Refresh, so the slots redraw from the new
 * state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMShopMonthPopup : MBPopupLayer, IAPDelegate
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_ShopMonth";

	/// <summary>
	/// Items cached by SetData; index 0 backs the regular button and index 1 the premium button.
	/// </summary>
	private List<MBShopItem> m_listItem;

	/// <summary>
	/// History cached by SetData; only its first entry is consulted to decide which item is held.
	/// </summary>
	private List<FMMonthlyItemHistory> m_listItemHistory;

	public Action onCloseBuyPopup;

	/// <summary>
	/// Slot views paired by index with m_listItem, so this array needs at least as many entries as
	/// the item list.
	/// </summary>
	public FMShopMonthItemData[] m_arrShopMonthItemData;

	public override void OnBackground()
	{
		// The popup closes whenever the app goes to the background.
		base.OnBackground();
		CloseStart();
	}

	protected override void Start()
	{
		base.Start();
	}

	public void Refresh()
	{
		SetData();
	}

	public void SetData()
	{
		m_listItem = MBGlobal.Instance().mListShopMonthlyItem;
		// Both buttons index items 0 and 1, so with fewer than two items the slots are left as
		// they were and the history is not cached.
		if (m_listItem.Count < 2)
		{
			Debug.LogError("FMShopMonthPopup::SetData(), m_listItem.Count < 2");
			return;
		}
		m_listItemHistory = MBGlobal.Instance().mListMonthlyItemHistory;
		// With history, only the item whose ID equals history[0].nID shows as held and every other
		// slot becomes not buyable; with no history, every slot is offered for sale. Example:
		// items 501 and 502 with history[0].nID 502 give slot 0 SetDontBuy and slot 1 SetHistory.
		if (m_listItemHistory.Count > 0)
		{
			for (int i = 0; i < m_listItem.Count; i++)
			{
				if (m_listItemHistory[0].nID == m_listItem[i].nID)
				{
					m_arrShopMonthItemData[i].SetHistory(m_listItem[i], m_listItemHistory[0], this);
				}
				else
				{
					m_arrShopMonthItemData[i].SetDontBuy(m_listItem[i], this);
				}
			}
		}
		else
		{
			for (int j = 0; j < m_listItem.Count; j++)
			{
				m_arrShopMonthItemData[j].SetBuy(m_listItem[j], this);
			}
		}
	}

	public void OnClickedMonthItem()
	{
		// A tap on the held regular item claims its bonus; in every other case it opens the
		// purchase confirmation.
		if ((m_listItemHistory.Count > 0) && (m_listItemHistory[0].nID == m_listItem[0].nID))
		{
			_RequestFuncMonthlyAmountBouns();
		}
		else
		{
			_ShowBuyPopup(m_listItem[0]);
		}
	}

	public void OnClickedMonthItem_Premium()
	{
		// Same decision as OnClickedMonthItem, made against the premium item at index 1.
		if ((m_listItemHistory.Count > 0) && (m_listItemHistory[0].nID == m_listItem[1].nID))
		{
			_RequestFuncMonthlyAmountBouns();
		}
		else
		{
			_ShowBuyPopup(m_listItem[1]);
		}
	}

	private void _RequestFuncMonthlyAmountBouns()
	{
		// The reply handler parses the rewards, replaces the history, redraws, and shows a message
		// for known failure codes.
		BuyItemResponse response = new BuyItemResponse();
		response.onDone = delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				List<MBRewardInfo> list = new List<MBRewardInfo>();
				// Each reward_item entry gives type, count and send_mail_reward; if the array is
				// missing, the reward list stays empty.
				SimpleJSON.JSONArray asArray = result.retdata["reward_item"].AsArray;
				if (asArray != null)
				{
					for (int i = 0; i < asArray.Count; i++)
					{
						SimpleJSON.JSONNode jSONNode = asArray[i];
						MBRewardInfo mBRewardInfo = new MBRewardInfo();
						mBRewardInfo.itemType = (MB_SHOP_TYPE_ITEM)jSONNode["type"].AsInt;
						mBRewardInfo.amount = jSONNode["count"].AsInt;
						mBRewardInfo.send_reward_mail = jSONNode["send_mail_reward"].AsInt;
						list.Add(mBRewardInfo);
					}
				}
				// History is replaced only when the server sends entries, so an empty user_history
				// keeps the old list.
				if (result.retdata["user_history"].Count > 0)
				{
					MBGlobal.Instance().mListMonthlyItemHistory.Clear();
				}
				for (int j = 0; j < result.retdata["user_history"].Count; j++)
				{
					SimpleJSON.JSONNode data = result.retdata["user_history"][j];
					FMMonthlyItemHistory item = new FMMonthlyItemHistory(data);
					MBGlobal.Instance().mListMonthlyItemHistory.Add(item);
				}
				// Refresh runs after the history swap so the slots show the claim.
				Refresh();
				if (list.Count > 0)
				{
					// The result popup is pushed first, then each reward is added to the local
					// totals.
					MBReceiveAllResultPopup o = MBUIStateManager.Instance.PushReceiveAllResultPopup(list, MBText.shop_Month_get);
					MBGlobal.Instance().m_MainFrame.StartCoroutine(WaitForClose(o));
					for (int k = 0; k < list.Count; k++)
					{
						_SetReward(list[k]);
					}
				}
				else
				{
					Debug.Log("FMShopMonthPopup::OnClickedMonthItem(), listReward.Count == 0");
				}
			}
			else if (result.retcode == 1226)
			{
				// Three specific failure codes each show their own message; any other failure
				// shows nothing.
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_buy_none, 2, 34, false, true, false);
			}
			else if (result.retcode == 1227)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_over_30day, 2, 34, false, true, false);
			}
			else if (result.retcode == 1228)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_Month_Error_received, 2, 34, false, true, false);
			}
		};
		// The coroutine runs on the main frame, not on this popup, and claims for the item ID in
		// history[0].
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMonthlyAmountBouns(m_listItemHistory[0].nID, response));
	}

	private void _ShowBuyPopup(MBShopItem item)
	{
		NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(item.nID);
		// The store's localized price is used when the store has product info; otherwise the
		// formatted nPrice is shown.
		string str = MBUtil.NumberFormat(item.nPrice);
		if (productInfo != null)
		{
			str = productInfo.strPrice;
		}
		string strTitle = "title";
		// The first format argument is always an empty string, followed by the price, reward type
		// name and formatted count.
		string strDesc = string.Format(MBText.shop_popup_buy_ask_cash, new object[]
		{
			string.Empty,
			str,
			MBUtil.GetRewardTypeString(item.eTypeItem),
			MBUtil.NumberFormat(item.nCount)
		});
		ConfirmPopup(item, strTitle, strDesc);
	}

	private void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
	{
		int num = m_listItem.IndexOf(item);
		if (num >= 0 && num < MBGlobal.Instance().mListShopDiamond.Count)
		{
			MBBasicBtn2PopupWithInApp popup = MBUIStateManager.Instance.PushPopupBasic2BtnWithInApp(strTitle, strDesc);
			popup.m_onBtn0 = delegate
			{
				// The waiting indicator pushed here is popped right after the free-shop request
				// starts, or else by one of the IAPDelegate callbacks.
				MBGlobal.Instance().m_MainFrame.PushWaiting();
				if (MBBuildSetting.IS_FREE_SHOP)
				{
					// Free-shop builds skip the store and send the purchase to the server with no
					// receipt.
					requestBuyItem(item, null, null, null);
					MBGlobal.Instance().m_MainFrame.PopWaiting();
				}
				else
				{
					InApp.BuyItem(item.nID, this);
				}
			};
		}
	}

	/// <summary>
	/// Linear search of the cached items by ID that skips null entries; returns null when no item
	/// matches.
	/// </summary>
	public MBShopItem GetShopItemData(int itemId)
	{
		for (int i = 0; i < m_listItem.Count; i++)
		{
			if (m_listItem[i] != null && m_listItem[i].nID == itemId)
			{
				return m_listItem[i];
			}
		}
		return null;
	}

	public void OnInAppSuccess(IAPReceipt info)
	{
		// The store product ID is mapped back to a shop item ID to find the purchased item.
		int itemId = IAPReceipt.ToItemId(info.pid);
		MBShopItem shopItemData = GetShopItemData(itemId);
		requestBuyItem(shopItemData, info, null, null);
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	public void OnInAppFail()
	{
		// Failure and cancel both pop the waiting indicator pushed in ConfirmPopup.
		MBGlobal.Instance().m_MainFrame.PopWaiting();
		MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.popup_IAP_fail_text, true);
	}

	public void OnInAppCancel()
	{
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	/// <summary>
	/// On success this shows the success popup, replaces the history and redraws; onResult, when
	/// given, is called on success and failure alike.
	/// </summary>
	protected virtual void requestBuyItem(MBShopItem item, IAPReceipt info = null, Action<NetResponse> onResult = null, Action onDone = null)
	{
		BuyItemResponse response = new BuyItemResponse();
		response.onDone = delegate(NetResponse result)
		{
			if (result.isSuccess())
			{
				OnBuySuccessed(item);
				if (result.retdata["user_history"].Count > 0)
				{
					MBGlobal.Instance().mListMonthlyItemHistory.Clear();
				}
				for (int i = 0; i < result.retdata["user_history"].Count; i++)
				{
					SimpleJSON.JSONNode data = result.retdata["user_history"][i];
					FMMonthlyItemHistory item2 = new FMMonthlyItemHistory(data);
					MBGlobal.Instance().mListMonthlyItemHistory.Add(item2);
				}
				Refresh();
			}
			if (onResult != null)
			{
				onResult(result);
			}
		};
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, response, false));
	}

	private void OnBuySuccessed(MBShopItem item)
	{
		string strTitle = "title";
		MBBasicBtn1Popup mBBasicBtn1Popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, MBText.shop_popup_success, true);
		if (mBBasicBtn1Popup != null)
		{
			mBBasicBtn1Popup.onClose = new Action(OnCloseBuyPopup);
			// Setting depth 299 draws this panel above panels with lower depth.
			mBBasicBtn1Popup.GetComponent<UIPanel>().depth = 299;
		}
	}

	private void OnCloseBuyPopup()
	{
		if (onCloseBuyPopup != null)
		{
			onCloseBuyPopup();
		}
	}

	private void _SetReward(MBRewardInfo reward)
	{
		// Rewards are added to the local totals so the top bar updates at once. Gold, diamond and
		// friend points are truncated to int, in-game money is added as is, and other types change
		// nothing here.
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
}
