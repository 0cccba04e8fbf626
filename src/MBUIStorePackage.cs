/*
 * Shows the package items in a scrolling grid and runs their purchase flow, including
 * continuous-purchase groups, where the items sharing a package_group_id are sold one seq at a
 * time. Awake puts buyable packages ahead of sold-out ones and applies store prices. It then moves
 * every group item whose seq is not 1 out of _ItemList into m_listGroupItem, so only the seq 1
 * item of each group starts in a slot. After setup, each purchase and each re-enable, the history
 * labels and buttons are refreshed, and _RefreshGroupItem swaps a bought group slot for the next
 * unbought seq or drops the slot once the group is finished or expired. Cash items go through
 * FMIAPManager with this object as the IAPDelegate, and OnInAppSuccess passes the receipt to
 * requestBuyItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBUIStorePackage : Scene40xStoreCurrency, IAPDelegate
{
	/// <summary>
	/// Group items whose package_group_seq is not 1. They stay out of _ItemList until
	/// _RefreshGroupItem swaps one into a slot. Awake fills this list from _ItemList, and OnEnable
	/// refills it from the global package list.
	/// </summary>
	List<MBShopItem> m_listGroupItem = new List<MBShopItem>();
	/// <summary>
	/// Scratch list shared by _FindBuyPossibleItem and _FindNextItem. Each of them clears and
	/// refills it, so its contents hold only until the next call to either.
	/// </summary>
	List<MBShopItem> m_listGroupItemSeq = new List<MBShopItem>();
	/// <summary>
	/// Purchase history taken from MBGlobal in Awake. Entries are matched to items by nID, and the
	/// nBuyCnt of the last matching entry is used as the bought count.
	/// </summary>
	List<FMPackageItemHistory> m_listItemHistory;
	/// <summary>
	/// Keyed by package_group_id and holding the nPrice of that group's seq 1 item. The first seq 1
	/// item seen for a group wins, and _SetGroupBuyButton shows this value as the price before
	/// discount.
	/// </summary>
	Dictionary<int, int> m_dicOrgGroupPrice = new Dictionary<int, int>();	// 그룹아이템 원가

	/// <summary>
	/// The order of steps matters. sortItem replaces _ItemList, so it must run first. The store
	/// price override must run before m_dicOrgGroupPrice is filled, so that the recorded group
	/// price is the store price when product info exists.
	/// </summary>
	void Awake()
	{
		m_listItemHistory = MBGlobal.Instance().mListNewPackageItemHistory;
		sortItem();

		if (MBGlobal.Instance().mDicInAppProductInfo.Count > 0)
		{

			foreach (MBShopItem item in _ItemList)
			{
				// Only items with a non-empty strProductID that has store product info get nPrice,
				// strCurrency and strLocalizedPrice replaced. All other items keep their current
				// values.
				if (string.IsNullOrEmpty(item.strProductID) == false && MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(item.strProductID) == true)
				{
					item.nPrice = MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].nLocalizedPrice;
					// The iOS currency string takes precedence whenever it is not empty; otherwise
					// strCurrency is used.
					if(string.IsNullOrEmpty(MBGlobal.Instance().mDicInAppProductInfo[item.strProductID].striOSappCurrency))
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

		// Group items after seq 1 are collected in one loop and removed in a second, because
		// removing from _ItemList while a foreach enumerates it would throw.
		m_listGroupItem.Clear();
		foreach (MBShopItem item in _ItemList)
		{
			if (item.package_group_id != 0 && item.package_group_seq != 1)
				m_listGroupItem.Add(item);
		}

		foreach (MBShopItem item in m_listGroupItem)
		{
			_ItemList.Remove(item);
		}

		// Example: group 7 whose seq 1 item costs 10000 records {7: 10000}; any later seq 1 item
		// of group 7 is ignored.
		foreach (MBShopItem item in _ItemList)
		{
			if (item.package_group_id > 0 && item.package_group_seq == 1)
			{
				if (m_dicOrgGroupPrice.ContainsKey(item.package_group_id) == false)
				{
					m_dicOrgGroupPrice.Add(item.package_group_id, item.nPrice);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the global sort list in two passes over mListShopNewPackageItem: first every item
	/// that isPossibleItemBuy accepts, then every item it rejects. Buyable packages therefore keep
	/// their relative order ahead of sold-out ones. _ItemList is then set to that list.
	/// </summary>
	private void sortItem()
	{
		MBGlobal.Instance().mListShopNewPackageItemSort.Clear();

		foreach(MBShopItem item in MBGlobal.Instance().mListShopNewPackageItem)
		{
			//구매 가능
			if(isPossibleItemBuy(item,(item.package_group_id > 0)))
			MBGlobal.Instance().mListShopNewPackageItemSort.Add(item);

		}

		foreach (MBShopItem item in MBGlobal.Instance().mListShopNewPackageItem)
		{
			//이미 구매
			if (isPossibleItemBuy(item, (item.package_group_id > 0)) == false )
				MBGlobal.Instance().mListShopNewPackageItemSort.Add(item);

		}

		_ItemList = MBGlobal.Instance().mListShopNewPackageItemSort;
	}

	/// <summary>
	/// Copies listPackageItemDetailInfo from the global package list onto displayed items with the
	/// same nID. Items not currently in _ItemList are skipped.
	/// </summary>
	private void ResetPackageItemListSort()
	{
		for (int i = 0; i < MBGlobal.Instance().mListShopNewPackageItem.Count; ++i)
		{
			MBShopItem item = findShopItem(MBGlobal.Instance().mListShopNewPackageItem[i].nID);

			if (item != null)
			{
				item.listPackageItemDetailInfo = MBGlobal.Instance().mListShopNewPackageItem[i].listPackageItemDetailInfo;
			}
		}
	}

	/// <summary>
	/// Linear search by nID over _ItemList; returns the first match, or null when there is none.
	/// </summary>
	private MBShopItem findShopItem(int nID)
	{
		for (int i = 0; i < _ItemList.Count; ++i)
		{
			if(_ItemList[i].nID == nID)
			{
				return _ItemList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// For a non-group item, it is buyable while the bought count from history is below
	/// nBuyLimitCoutn. Example: limit 3 with nBuyCnt 2 is buyable, but nBuyCnt 3 is not; no history
	/// counts as 0, so a limit of 0 is never buyable. For a group item, the check is made on the
	/// group's highest seq item in the global list, so a group counts as sold out only when its
	/// last item reached its limit.
	/// </summary>
	private bool isPossibleItemBuy(MBShopItem item, bool isGroupItem = false)
	{
		if (item == null)
			return false;

		if (isGroupItem == false)
		{
			int nLimitBuyCount = item.nBuyLimitCoutn;
			int nBuyedItemCount = 0;
			for (int i = 0; i < m_listItemHistory.Count; i++)
			{
				if (m_listItemHistory[i].nID == item.nID)
				{
					nBuyedItemCount = m_listItemHistory[i].nBuyCnt;
				}
			}
			return nBuyedItemCount >= nLimitBuyCount ? false : true;
		}
		else
		{ 
			int nTempSeq = 0;
			MBShopItem currentItem = null;
			foreach (MBShopItem itemseq in MBGlobal.Instance().mListShopNewPackageItem) //같은 그룹 아이템 중 가장 마지막 seq 찾기 
			{
				if (itemseq.package_group_id == item.package_group_id && itemseq.package_group_seq > nTempSeq)
				{
					currentItem = itemseq;
					nTempSeq = itemseq.package_group_seq;
				}
			}

			// If no item of the group has a seq above 0, currentItem stays null and the group
			// counts as not buyable.
			return isPossibleItemBuy(currentItem);
		}
	}

	protected override void Start()
	{
		base.Start();

		// _ItemList shop_nproduct_info 리스트.
		CreateListItem();

		// The pending-transaction check runs only while this static flag is unset. The flag is set
		// before the call, so later Start calls skip the check.
		if (!MBMainFrame.s_bCheckedTransactionRemainPackage)
		{
			MBMainFrame.s_bCheckedTransactionRemainPackage = true;

			FMIAPManager.Instance().CheckTransactionRemain(null, this);
		}
	}

	/// <summary>
	/// Only the first min(_ItemList.Count, grid element count) slots are filled, and slot i shows
	/// _ItemList[i]. The grid width is then 350 per item; for example, 6 items give 2100.
	/// </summary>
	void CreateListItem()
	{
		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; ++i)
		{
			MBShopInfomation info = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			info.index = i;
			info.UpdateShopInfo();
			ModificationNewUI(i, m_shopGrid.Elements[i].gameObject, info);
			_RefreshPackageItemHistory();
			StartCoroutine(co_ImageDownLoad(info));
		}

		// _RefreshGroupItem runs only after all slots are set up, because _ChangeItem finds an
		// item's slot through the grid's MBShopInfomation components.
		_RefreshGroupItem();

		m_shopGrid.width = _ItemList.Count * 350;

		StartCoroutine("co_ResetScrollPos");
	}

	/// <summary>
	/// Widens each slot's background by 20 and shifts the slot right so the wider slots do not
	/// overlap. Colliders are resized to the new sprite sizes so taps cover the whole enlarged
	/// area.
	/// </summary>
	void ModificationNewUI(int nListIndex, GameObject goListItem, MBShopInfomation info)
	{
		int nAddWidth = 20;

		if (null != goListItem)
		{
			Transform transBG = goListItem.transform.Find("slotBG");
			if (null != transBG)
			{
				UISprite bgSprite = transBG.GetComponent<UISprite>();
				if (null != bgSprite)
				{
					bgSprite.width += nAddWidth;
					// The shift is 10 + 20 * index; for example, slot 3 moves right by 10 + 60 =
					// 70.
					Vector3 pos = new Vector3(goListItem.transform.localPosition.x + (int)(nAddWidth * 0.5f) + (nListIndex * nAddWidth), goListItem.transform.localPosition.y, goListItem.transform.localPosition.z);
					goListItem.transform.localPosition = pos;

					BoxCollider bc = transBG.GetComponent<BoxCollider>();
					if (null != bc)
					{
						bc.size = new Vector3(bgSprite.width, bgSprite.height, 0);
					}
				}
			}
		}

		if (null != info.m_buyBT)
		{
			UISprite buyButton = info.m_buyBT.transform.GetComponent<UISprite>();

			Transform transbuyButon_off_BG = info.m_buyButton_off.transform.Find("bg");
			if (null != transbuyButon_off_BG)
			{
				UISprite buyButton_off_sprite = transbuyButon_off_BG.GetComponent<UISprite>();
				if(null != buyButton_off_sprite)
				{
                    // The disabled button's background gets the same size, depth and 20-unit raise
                    // as the active button, so switching between them in _SetBuyButtonActive keeps
                    // the layout.
                    buyButton_off_sprite.width = 370;
                    buyButton_off_sprite.height = 170;
                    buyButton_off_sprite.depth = 150;
                    buyButton_off_sprite.transform.localPosition = new Vector3(buyButton_off_sprite.transform.localPosition.x, buyButton_off_sprite.transform.localPosition.y + 20f, buyButton_off_sprite.transform.localPosition.z);
                }
			}

			Transform transBuyButton_off = info.m_buyButton_off.transform.Find("textPrice");
			if(null != transBuyButton_off)
			{
				transBuyButton_off.transform.localPosition = new Vector3(0, 2, 0);
			}

			if (null != buyButton)
			{
				buyButton.width = 370;
				buyButton.height = 170;
				buyButton.depth = 150;

				BoxCollider bc2 = info.m_buyBT.transform.GetComponent<BoxCollider>();
				if (null != bc2)
				{
					bc2.size = new Vector3(buyButton.width, buyButton.height, 0);
				}

				buyButton.transform.localPosition = new Vector3(buyButton.transform.localPosition.x, buyButton.transform.localPosition.y + 20f, buyButton.transform.localPosition.z);

				if(null != info.m_lbNewPackageInfo && null != info.m_buyButton)
				{
					// The info label starts under the buy button at local (0, 55).
					// _SetBuyButtonActive later moves it between the active and disabled buttons
					// at the same offset.
					info.m_lbNewPackageInfo.transform.parent = info.m_buyButton.transform;
					info.m_lbNewPackageInfo.transform.localPosition = new Vector3(0, 55, 0);
					info.m_lbNewPackageInfo.transform.localScale = Vector3.one;
				}

				if(null != info.m_labelPrice)
				{
					info.m_labelPrice.transform.localPosition = new Vector3(info.m_labelPrice.transform.localPosition.x, info.m_labelPrice.transform.localPosition.y - 10f, info.m_labelPrice.transform.localPosition.z);
				}

				if(null != info.m_labelTitle)
				{
					info.m_labelTitle.enabled = false;
				}

				// The buy area stays hidden until co_ImageDownLoad gets the package texture and
				// reactivates it.
				info.m_buyButton.transform.parent.gameObject.SetActive(false);
				info.m_loaingImg.transform.localPosition = new Vector3(0, 50, 0);
			}
		}

		if (null != info.m_buyButton)
		{
			Transform tranInfoBtn = info.m_buyButton.transform.parent.Find("info_btn");
			if(null != tranInfoBtn)
			{
				UIButton uiBtn = tranInfoBtn.GetComponent<UIButton>();
				if(null != uiBtn)
				{
					// NGUI EventDelegate bound by method name, with the slot index as its single
					// parameter, so a click calls OnClickPackageInfo(nListIndex). The index is
					// fixed here, so after _ChangeItem replaces a slot, a click opens whatever
					// item sits at that index at the time.
					EventDelegate delgate = new EventDelegate(this, "OnClickPackageInfo");
					EventDelegate.Parameter param = new EventDelegate.Parameter();
					param.value = nListIndex;
					delgate.parameters[0] = param;
					EventDelegate.Add(uiBtn.onClick, delgate);
				}
			}
		}
	}

	void OnClickPackageInfo(int nListIndex)
	{
		// The bound index is checked against the current count because _ChangeItem can shrink
		// _ItemList after the delegate was bound.
		if(_ItemList.Count > nListIndex)
		{
			FMShopPackagePopupView popupView = MBUIStateManager.Instance.PushShopPackagePopupView(_ItemList[nListIndex]);
			m_packageViewPopup = popupView;
		}
	}

	IEnumerator co_ResetScrollPos()
	{
		// Waits until the end of the frame, so the reset runs after the grid width and slot
		// positions set this frame.
		yield return new WaitForEndOfFrame();

		if (null != m_shopScrollView)
		{
			m_shopScrollView.ResetPosition();
		}
	}

	/// <summary>
	/// Returns true as soon as any detail item's nItemType is a key of Popup_StarPoint.m_itemList,
	/// and logs each checked entry as a match or not. An empty detail list gives false.
	/// </summary>
	bool IsContainStartPointEventItem(MBShopItem item)
	{
		for (int count = 0; count < item.listPackageItemDetailInfo.Count; ++count)
		{
			if (Popup_StarPoint.m_itemList.ContainsKey(item.listPackageItemDetailInfo[count].nItemType))
			{
				Debug.Log3(string.Format("{0} 번째 type: {1} 당첨", count, item.listPackageItemDetailInfo[count].nItemType));
				return true;
			}
			else
			{
				Debug.Log3(string.Format("{0} 번째 type: {1} 안당첨", count, item.listPackageItemDetailInfo[count].nItemType));
			}
		}
		return false;
	}

	/// <summary>
	/// Fills each slot's price label from the native product info looked up by the item's nID, or
	/// "Not found." when there is none. Debug builds also log every known product with its price.
	/// </summary>
	void OnInAppInfo()
	{
		MBGlobal.Instance().m_MainFrame.PopWaiting();

		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; ++i)
		{
			MBShopInfomation info = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();

			NativePluginManager.ProductInfo pi = InApp.GetProductInfo(_ItemList[i].nID);

			if (null != pi)
			{
				info.m_labelPrice.text = pi.strPrice;
			}
			else
			{
				info.m_labelPrice.text = "Not found.";
			}
		}

		if (MBBuildSetting.IS_DEBUG_MODE)
		{
			foreach (KeyValuePair<string, NativePluginManager.ProductInfo> pair in NativePluginManager.Instance.dicProductInfo)
			{
				Debug.Log("Product:" + pair.Key + ", price:" + pair.Value.price);
			}
		}
	}

	/// <summary>
	/// In free-shop builds a product info failure is ignored. Otherwise an OK popup appears, and
	/// confirming it pops the current scene.
	/// </summary>
	void failProductInfo()
	{
		if (MBBuildSetting.IS_FREE_SHOP)
		{
			return;
		}

		MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.shop_popup_fail_InApp_title, MBText.shop_popup_fail_InApp_text, true);
		popup.m_onBtn0 = () =>
		{
			MBSceneManager.Instance().PopScene(null);
		};
	}

	/// <summary>
	/// Only cash items that ask for confirmation take the package popup path through ConfirmPopup;
	/// everything else uses the base class. On that cash path, onDone is called with null right
	/// after the popup is pushed, before the player confirms or pays.
	/// </summary>
	protected override void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, Action<NetResponse> onDone = null)
	{
		NativePluginManager.ProductInfo pi = InApp.GetProductInfo(item.nID);

		if (item.eTypePrice == MB_SHOP_TYPE_PRICE.CASH && bShowConfrimPopup)
		{
			// 팝업 타이틀 및 텍스트.
			string strTitle = string.Format(MBText.shop_popup_buy_ask_cash, MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
			string strBuyItemName = item.strName;
			string strDesc = string.Format(MBUtil.RemoveBBCode(strBuyItemName), MBUtil.NumberFormat(item.nCount));

			ConfirmPopup(item, strDesc, strTitle);

			if (null != onDone)
			{
				onDone(null);
			}
		}
		else
		{
			base.showBuyPopup(item, isPremium, bShowConfrimPopup, onDone);
		}
	}

	/// <summary>
	/// Nothing is shown unless the item is in _ItemList and its index is below the global package
	/// list count. A group item is checked against its end time here and again when the confirm
	/// button is pressed, since the popup can stay open past that time. An expired item gets an
	/// error popup and a group refresh that drops or replaces it.
	/// </summary>
	protected override void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
	{
		int nListIndex = _ItemList.IndexOf(item);
		
		if (nListIndex >= 0 && nListIndex < MBGlobal.Instance().mListShopNewPackageItem.Count)
		{
			if (item.package_group_id > 0 && !_CheckTime_GroupItemBuy(item))
			{
				MBBasicBtn1Popup groupPackagePopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.package_continue_buy_date_over, true);
				m_packagePopupErr = groupPackagePopup;
				_RefreshGroupItem();
				StartCoroutine("co_ResetScrollPos");
				return;
			}

			// The popup also gets the group's next seq from _FindNextItem, which is null for
			// non-group items and for the last seq.
			FMShopPackagePopup packagePopup = MBUIStateManager.Instance.PushShopPackagePopup(item, _FindNextItem(item));
			packagePopup.m_onBtn0 = () =>
			{
				if (item.package_group_id > 0 && !_CheckTime_GroupItemBuy(item))
				{
					MBBasicBtn1Popup groupPackagePopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.package_continue_buy_date_over, true);
					m_packagePopupErr = groupPackagePopup;
					_RefreshGroupItem();
					StartCoroutine("co_ResetScrollPos");
					return;
				}

				// Free-shop builds and non-cash items call requestBuyItem directly, while cash
				// items go to FMIAPManager with this object as the IAPDelegate.
				if (MBBuildSetting.IS_FREE_SHOP)
				{
					MBGlobal.Instance().m_MainFrame.PushWaiting();
					requestBuyItem(item, null, null, null);
					MBGlobal.Instance().m_MainFrame.PopWaiting();
				}
				else if (item.eTypePrice == MB_SHOP_TYPE_PRICE.CASH)
				{
					FMIAPManager.Instance().Buy(item, (MBUIStoreGem)null, this);
				}
				else
				{
					MBGlobal.Instance().m_MainFrame.PushWaiting();
					requestBuyItem(item, null, null, null);
					MBGlobal.Instance().m_MainFrame.PopWaiting();
				}
				// m_nextGroupItem is stored right after the purchase starts, whatever its outcome.
				m_nextGroupItem = _FindNextItem(item);
			};
			m_packagePopup = packagePopup;
		}
	}

	/// <summary>
	/// Linear search by nID that skips null entries; returns null when the item is not in
	/// _ItemList.
	/// </summary>
	public MBShopItem GetShopItemData(int itemId)
	{
		for (int i = 0; i < _ItemList.Count; ++i)
		{
			if (null != _ItemList[i] && _ItemList[i].nID == itemId)
			{
				return _ItemList[i];
			}
		}
		return null;
	}

	public void OnInAppSuccess(IAPReceipt info)
	{
		// The receipt's product id is mapped to an item id and looked up only among displayed
		// items. item is therefore null when that item is not in _ItemList, and it is passed to
		// requestBuyItem as it is, along with the receipt.
		int itemId = IAPReceipt.ToItemId(info.pid);

		//구매 한 아이템 찾기
		MBShopItem item = GetShopItemData(itemId);
		
		requestBuyItem(item, info, null, null);
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}

	public void OnInAppFail()
	{
		// Each IAP callback pops one waiting indicator; a failure also shows an error popup.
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
		
		// Labels and buttons are refreshed first; then _RefreshGroupItem may swap a group slot
		// whose item is now in history for the group's next seq.
		_RefreshPackageItemHistory();
		_RefreshGroupItem();

		MBSoundManager.Instance().PlayOneShot("buy_item", 1.0f);
	}

	/// <summary>
	/// Unity calls OnEnable on every activation. m_listGroupItem is rebuilt from the global package
	/// list because _ItemList holds only seq 1 items and any items swapped in.
	/// </summary>
	void OnEnable() {
		base.OnEnable();

		m_listGroupItem.Clear();
		foreach ( MBShopItem item in MBGlobal.Instance().mListShopNewPackageItem )
		{
			if (item.package_group_id != 0 && item.package_group_seq != 1)
				m_listGroupItem.Add(item);
		}

		ResetPackageItemListSort();
		_RefreshPackageItemHistory();
		_RefreshGroupItem();
	}

	void OnDisable() {
		base.OnDisable();
	}

	/// <summary>
	/// Builds the text for m_lbNewPackageInfo. A non-group item uses a format chosen by nBuyType 1,
	/// 2 or 3, filled with its limit and bought count; any other type returns the unlimited text
	/// with no counts. A group item shows the total seq count and the number bought so far.
	/// Example: for seq 1 to 3 showing an unbought seq 2, the total is 3 and bought is 1, or 2 once
	/// seq 2 is in history.
	/// </summary>
	string _GetPackageItemBuyHistory(MBShopItem item)
	{
		if (null == item)
		{
			Debug.Log("MBUIStorePackage::_GetPackageItemBuyHistory(), null == item");
			return string.Empty;
		}

		string strFormat = string.Empty;
		string strDesc = string.Empty;

		if (item.package_group_id == 0)		//기간 한정 구매 or 무제한
		{
			if (item.nBuyType == 1)
				strFormat = MBText.shop_package_sub_account;
			else if (item.nBuyType == 2)
				strFormat = MBText.shop_package_sub_month;
			else if (item.nBuyType == 3)
				strFormat = MBText.shop_package_sub_week;					
			else
				return MBText.shop_package_sub_unlimited;

			int nLimitBuyCount = item.nBuyLimitCoutn;
			int nBuyedItemCount = 0;
			for (int i = 0; i < m_listItemHistory.Count; ++i)
			{
				if (m_listItemHistory[i].nID == item.nID)
				{
					nBuyedItemCount = m_listItemHistory[i].nBuyCnt;
				}
			}

			strDesc = string.Format(strFormat, nLimitBuyCount, nBuyedItemCount);
		}
		else								//연속구매 
		{
			int nGroupItemTotalCnt = _GetGroupItemTotalCount(item);	//연속구매 묶음 아이템 전체 개수
			int nGroupItemBuyCnt = item.package_group_seq - 1;			//현재 seq 이전까지 구매한 개수

			if ( _isBuyedPackageItem(item) )	//지금 구매하려는 아이템 이력이 남아있다. === 이미 구매 했다면
			{
				nGroupItemBuyCnt++;	//하나 더 산걸로 친다.
			}

			strDesc = string.Format(MBText.shop_package_sub_continue, nGroupItemTotalCnt, nGroupItemBuyCnt);
		}

		return strDesc;
	}

	/// <summary>
	/// Activates the buy button while the item's history count is below nBuyLimitCoutn; otherwise
	/// it shows the disabled button and turns off the buy collider. The info label moves to the
	/// visible button and resets to (0, 55), which undoes the 9-unit raise from _SetGroupBuyButton
	/// so that raise does not pile up. For group items the limit checked is the slot item's own,
	/// not the last seq's as in isPossibleItemBuy.
	/// </summary>
	void _SetBuyButtonActive(MBShopInfomation info)
	{
		bool bActive = true;
		MBShopItem item = info.shopItem;

		int nLimitBuyCount = item.nBuyLimitCoutn;
		int nBuyedItemCount = 0;
		for (int i = 0; i < m_listItemHistory.Count; ++i)
		{
			if (m_listItemHistory[i].nID == item.nID)
			{
				nBuyedItemCount = m_listItemHistory[i].nBuyCnt;
			}
		}

		bActive = nBuyedItemCount >= nLimitBuyCount ? false : true;
		if (null != info.m_buyButton)
		{
			info.m_buyButton.SetActive(bActive);
		}

		BoxCollider collider = info.m_buyBT.transform.GetComponent<BoxCollider>();
		if (null != collider)
			collider.enabled = bActive;

		if (null != info.m_buyButton_off)
		{
			info.m_buyButton_off.SetActive(!bActive);
		}

		if (bActive)
		{
			info.m_lbNewPackageInfo.transform.parent = info.m_buyButton.transform;
		}
		else
		{
			info.m_lbNewPackageInfo.transform.parent = info.m_buyButton_off.transform;
		}
		info.m_lbNewPackageInfo.transform.localPosition = new Vector3(0, 55, 0);
		info.m_lbNewPackageInfo.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Slots without a shopItem are skipped. _SetBuyButtonActive must run before
	/// _SetGroupBuyButton, because the latter reads m_buyButton_off.activeInHierarchy to skip the
	/// group decorations on sold-out slots.
	/// </summary>
	void _RefreshPackageItemHistory()
	{
		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; ++i)
		{
			MBShopInfomation info = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
			if (null == info.shopItem)
				continue;

			info.m_lbNewPackageInfo.text = _GetPackageItemBuyHistory(info.shopItem);
			_SetBuyButtonActive(info);
			_SetGroupBuyButton(info);
		}
	}

	/// <summary>
	/// The texture stays hidden until the download or cache lookup finishes. The callback then
	/// shows the image at 440x608 and reactivates the buy area. If no texture comes back, only an
	/// error is logged and the buy area stays hidden.
	/// </summary>
	IEnumerator co_ImageDownLoad(MBShopInfomation info)
	{
		info.m_texPackageImg.enabled = false;

		yield return Singleton<FMImageDownLoadManager>.Instance.DownLoadImageOrCach(info.shopItem.strBuyImgUrl, () =>
		{
			Texture2D texture = Singleton<FMImageDownLoadManager>.Instance.GetImage(info.shopItem.strBuyImgUrl);

			if (null != texture)
			{
				info.m_loaingImg.SetActive(false);
				info.m_texPackageImg.enabled = true;
				info.m_texPackageImg.mainTexture = texture;
				info.m_texPackageImg.width = 440;
				info.m_texPackageImg.height = 608;
				info.m_texPackageImg.transform.localPosition = Vector3.one;

				info.m_buyButton.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				Debug.LogError("MBUIStorePackage::co_ImageDownLoad(), null == texture");
			}
		});
	}

	/// <summary>
	/// Public entry point that forwards to requestBuyItem with null as the last argument.
	/// </summary>
	public void RequestBuyItem(MBShopItem item, IAPReceipt info, Action<NetResponse> onResult)
	{
		requestBuyItem(item, info, onResult, null);
	}

	/// <summary>
	/// Runs again after every change, so the scan restarts on the modified list until nothing
	/// changes. A bought group slot is swapped for _FindBuyPossibleItem's result when that result
	/// has a different nID, and removed when the result is null. An unbought group slot past its
	/// end time is removed. Example: seq 1 is shown and in history, and seq 2 is unbought and in
	/// time, so the slot becomes seq 2; the next pass finds seq 2 unbought and changes nothing.
	/// </summary>
	void _RefreshGroupItem()
	{
		bool bChange = false;
		for (int i = 0; i < _ItemList.Count; ++i)
		{
			MBShopItem item = _ItemList[i];
			if (item.package_group_id != 0)
			{
				if (_isBuyedPackageItem(item))		// 이미 구매한 최신 아이템 입니다
				{
					MBShopItem buyPossibleItem = _FindBuyPossibleItem(item);

					if (null != buyPossibleItem)
					{
						if (item.nID != buyPossibleItem.nID)
						{
							bChange = _ChangeItem(item, buyPossibleItem);
							break;
						}
					}
					else // 구매 가능한 아이템없이 모두 구매한 상태. 목록에서 삭제한다. 
					{
						// There is no break after a removal, so the scan goes on over shifted
						// indices, and the recursive call covers any item skipped that way.
						bChange = _ChangeItem(item, buyPossibleItem);
					}
				}
				else if (!_CheckTime_GroupItemBuy(item))
				{
					bChange = _ChangeItem(item, null);
				}
			}
		}

		if (bChange)
			_RefreshGroupItem();
	}

	/// <summary>
	/// Returns the group's first unbought seq from m_listGroupItem, ordered by seq, or null when
	/// that item is past its end time. If every seq is bought, it returns the highest seq, or null
	/// when that one has expired, which makes _RefreshGroupItem drop the slot. Seq 1 is never
	/// returned, since it is not in m_listGroupItem.
	/// </summary>
	MBShopItem _FindBuyPossibleItem(MBShopItem groupItem)
	{
		m_listGroupItemSeq.Clear();

		for (int i = 0; i < m_listGroupItem.Count; ++i)
		{
			MBShopItem item = m_listGroupItem[i];
			if (groupItem.package_group_id != 0 && item.package_group_id == groupItem.package_group_id)
			{
				m_listGroupItemSeq.Add(item);
			}
		}

		m_listGroupItemSeq.Sort( new Comparison<MBShopItem>(CompareGroupSeq) );

		MBShopItem lastBuyItem = null;
		for (int i = 0; i < m_listGroupItemSeq.Count; ++i)
		{
			MBShopItem item = m_listGroupItemSeq[i];
			if (!_isBuyedPackageItem(item))
			{
				lastBuyItem = item;
				break;
			}
		}

		if (null != lastBuyItem)
		{
			if (!_CheckTime_GroupItemBuy(lastBuyItem))
			{
				return null;
			}
		}
		else
		{
			// 모두 구매한 상태. mListGroupItemSeq 목록의 마지막 아이템을 구매해야 목록에서 사라진다.
			lastBuyItem = m_listGroupItemSeq[m_listGroupItemSeq.Count - 1];

			// 모두 구매했어도, 마지막 아이템이 주장 종료인 경우.
			if (!_CheckTime_GroupItemBuy(lastBuyItem))
			{
				// 주장 종료됬다면, 구매완료 상태임으로 _ChangeItem()를 타서 목록에서 제거될 수 있도록 null을 반환한다.
				return null;
			}
		}

		return lastBuyItem;
	}
	
	/// <summary>
	/// Returns the first group item whose seq is above groupItem's, or null when there is none.
	/// Examples of null: seq 3 of a three-item group, or any non-group item.
	/// </summary>
	MBShopItem _FindNextItem(MBShopItem groupItem)
	{
		m_listGroupItemSeq.Clear();

		for (int i = 0; i < m_listGroupItem.Count; ++i)
		{
			MBShopItem item = m_listGroupItem[i];
			if (groupItem.package_group_id != 0 && item.package_group_id == groupItem.package_group_id)
			{
				m_listGroupItemSeq.Add(item);
			}
		}

		m_listGroupItemSeq.Sort( new Comparison<MBShopItem>(CompareGroupSeq) );
		MBShopItem nextBuyItem = null;
		for (int i = 0; i < m_listGroupItemSeq.Count; ++i)
		{
			MBShopItem item = m_listGroupItemSeq[i];
			if (groupItem.package_group_seq < item.package_group_seq)
			{
				nextBuyItem = item;
				break;
			}
		}

		return nextBuyItem;
	}

	int CompareGroupSeq(MBShopItem a, MBShopItem b)
	{
		// Ascending by package_group_seq; for example, seq 2 against 5 gives -3, so 2 sorts first.
		return ( a.package_group_seq - b.package_group_seq );
	}

	// 이미 구매했다면
	bool _isBuyedPackageItem(MBShopItem item)
	{
		// Any history entry with the same nID counts as bought, whatever its nBuyCnt, and a null
		// item counts as not bought.
		bool bBuyed = false;

		if(null != item)
		{
			for (int i = 0; i < m_listItemHistory.Count; ++i)
			{
				if (m_listItemHistory[i].nID == item.nID)
				{
					bBuyed = true;
				}
			}
		}

		return bBuyed;
	}

	/// <summary>
	/// Replaces the slot showing item_a with item_b at the same index. When item_b is null the slot
	/// is removed instead, and later items move up one place. Only slots below the grid element
	/// count are searched, and it returns false when item_a is null or not shown. After the list
	/// changes, base.Start() runs again, and only the changed slot gets UpdateShopInfo and a new
	/// image download, while every slot gets refreshed labels.
	/// </summary>
	bool _ChangeItem(MBShopItem item_a, MBShopItem item_b)
	{
		if (null == item_a)
		{
			Debug.LogError("MBUIStorePackage::_ChangeGroupItem(), null == item_a");
			return false;
		}
		
		int nChangeIndex = -1;
		for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; ++i)
		{
			MBShopInfomation info = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();

			if (null != info && null != info.shopItem)
			{
				if (info.shopItem.nID == item_a.nID)
				{
					nChangeIndex = i;
				}
			}
		}

		if (nChangeIndex < 0)
		{
			Debug.Log(string.Format("MBUIStorePackage::_ChangeGroupItem(), nChangeIndex < 0, item_a:{0}, item_b:{1}", item_a.nID, (null != item_b ? item_b.nID: -1) ));
			return false;
		}

		_ItemList.RemoveAt(nChangeIndex);

		if (null != item_b)
		{
			_ItemList.Insert(nChangeIndex, item_b);
		}

		base.Start();

		MBShopInfomation updateItem = m_shopGrid.Elements[nChangeIndex].gameObject.GetComponent<MBShopInfomation>();
		updateItem.index = nChangeIndex;
		updateItem.UpdateShopInfo();
		_RefreshPackageItemHistory();
		StartCoroutine( co_ImageDownLoad( updateItem ) );

		return true;
	}

	/// <summary>
	/// Counts the group's members in m_listGroupItem and adds the seq 1 item; for example, seq 2
	/// and 3 listed give 3. Non-group items give 0.
	/// </summary>
	int _GetGroupItemTotalCount(MBShopItem item)
	{
		if (item.package_group_id == 0)
		{
			return 0;
		}

		int ret = 0;
		for (int i = 0; i < m_listGroupItem.Count; ++i)
		{
			if (item.package_group_id == m_listGroupItem[i].package_group_id)
			{
				++ret;
			}
		}

		//여기서 더하기 하나는 그룹 첫번째 seq 
		return ret + 1;
	}

	/// <summary>
	/// Highest package_ui_percent among the group's items after seq 1; for example, 10, 20 and 30
	/// give 30. Gives 0 for non-group items or when no percent is positive.
	/// </summary>
	int _GetMaxGroupPercent(MBShopItem item)//tag
	{
		if (item.package_group_id == 0)
		{
			return 0;
		}

		int ret = 0;
		for (int i = 0; i < m_listGroupItem.Count; i++)
		{
			if (item.package_group_id == m_listGroupItem[i].package_group_id && ret < m_listGroupItem[i].package_ui_percent)
			{
				ret = m_listGroupItem[i].package_ui_percent;
			}
		}

		return ret;
	}

	/// <summary>
	/// The event tag is hidden first, so a slot whose item changed or sold out does not keep it.
	/// Non-group items and slots showing the disabled button stop there. The tag with the group's
	/// highest percent appears when package_ui_onoff is 1, and the discount layout only when this
	/// item's own percent is above 0.
	/// </summary>
	void _SetGroupBuyButton(MBShopInfomation info)
	{
		if(null == info)
		{
			Debug.Log("MBUIStorePackage::_SetGroupBuyButton(), null == info");
			return;
		}

		Transform tranGroupEventTag = info.transform.Find("tag_event_title");
		if(null != tranGroupEventTag)
		{
			tranGroupEventTag.gameObject.SetActive(false);
		}

		if (null == info.shopItem || info.shopItem.package_group_id == 0 || info.m_buyButton_off.activeInHierarchy)
		{
			return;
		}
		
		//tag event 
		if(null != tranGroupEventTag && info.shopItem.package_ui_onoff == 1)
		{
			Transform tranGroupEventLabel = tranGroupEventTag.Find("Label");
			if (null != tranGroupEventLabel)
			{
				UILabel groupEventLabel = tranGroupEventLabel.GetComponent<UILabel>();
				if(null != groupEventLabel)
				{
					tranGroupEventTag.gameObject.SetActive(true);

					int percent_gap = _GetMaxGroupPercent(info.shopItem);//최대값
					string percent = string.Format("{0}%",percent_gap.ToString());
                    groupEventLabel.text = string.Format(MBText.package_continue_buy_max_dis, percent);
                }
            }
		}

		//할인 꺾인 이벤트
		if(info.shopItem.package_ui_percent <= 0)
		{
			return;
		}
		
		if (null != info.m_lbNewPackageInfo)
		{
			// Raises the info label 9 units. _SetBuyButtonActive resets it to (0, 55) before each
			// call, so the raise applies once per refresh.
			info.m_lbNewPackageInfo.transform.localPosition = new Vector3(info.m_lbNewPackageInfo.transform.localPosition.x,
																		  info.m_lbNewPackageInfo.transform.localPosition.y + 9f, 
																		  info.m_lbNewPackageInfo.transform.localPosition.z);
		}

		if (null != info.m_labelPrice)
		{
			info.m_labelPrice.transform.localPosition = new Vector3(info.m_labelPrice.transform.localPosition.x,
															info.m_labelPrice.transform.localPosition.y - 4f, 
															info.m_labelPrice.transform.localPosition.z);
		}

		Transform tranSaleText = info.m_buyButton.transform.Find("sale_text");
		if(null != tranSaleText)
		{
			tranSaleText.gameObject.SetActive(true);
			Transform tranSaleDiscount = tranSaleText.Find("textPrice_1");
			if(null != tranSaleDiscount)
			{
				UILabel lbPrice1 = tranSaleDiscount.GetComponent<UILabel>();
				if(null != lbPrice1)
				{
					// The original price is the seq 1 price recorded in Awake. It is shown only
					// when above 0, that is, when the group had a seq 1 item in _ItemList. The
					// text wraps the formatted number in NGUI color markup.
					int nSalePrice = _GetOrgGroupItemPrice(info.shopItem);
					if(nSalePrice > 0)
					{
						string strPrice = string.Empty;
						strPrice = string.Format("[fdd900ff]\\ [ffffffff]{0}", MBUtil.NumberFormat(nSalePrice));
						lbPrice1.text = strPrice;
					}
				}
			}

			Transform tranSalePercent = tranSaleText.Find("img_arrow/Label_percent");
			if(null != tranSalePercent)
			{
				UILabel lbPercent = tranSalePercent.GetComponent<UILabel>();
				if(null != lbPercent)
				{
					lbPercent.text = string.Format("{0}%", info.shopItem.package_ui_percent.ToString());
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 when the item is not grouped, or when its group had no seq 1 item in _ItemList
	/// during Awake.
	/// </summary>
	int _GetOrgGroupItemPrice(MBShopItem item)
	{
		if (item.package_group_id > 0 && m_dicOrgGroupPrice.ContainsKey(item.package_group_id))
		{
			return m_dicOrgGroupPrice[item.package_group_id];
		}
		return 0;
	}

	/// <summary>
	/// An item stays purchasable up to and including package_end_date_timestamp. The two values are
	/// compared directly, so both must use the same Unix-time unit. The log only prints both times
	/// as formatted by MBUtil.ConvertDateToKoreaTime.
	/// </summary>
	bool _CheckTime_GroupItemBuy(MBShopItem groupItem)
	{
		Debug.Log( string.Format( "korea now time:{0}, end time:{1}",MBUtil.ConvertDateToKoreaTime(MBUtil.UnixTimeNow()),MBUtil.ConvertDateToKoreaTime(groupItem.package_end_date_timestamp)) );
		// 현재 시간이 종료 시간보다 크면 (지났으면) 살 수 없습니다.
		if (MBUtil.UnixTimeNow() > groupItem.package_end_date_timestamp)
		{
			return false;
		}

		return true;
	}
	
}
