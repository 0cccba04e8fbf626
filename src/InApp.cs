/*
 * Loads store product details for the game's shop items and runs purchases through
 * NativePluginManager.Instance. Init collects item ids from the diamond shop and package lists,
 * maps each one with ItemToProductId and requests details. OnProductInfo then marks the products
 * as loaded and runs the stored onInit. The private BuyItem allows only one purchase at a time
 * through canBuy, which is reset on failure, on cancellation or when the server's validation reply
 * arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;


public class InApp
{
	/// <summary>
	/// Shared by Init and OnProductInfo, so a second Init before the details arrive replaces the
	/// earlier callback.
	/// </summary>
	static Action onInit;

	static bool _hasProduct = false;
	static public bool hasProduct {
		get {
			return _hasProduct;
		}
	}

	static public void Init(Action onInit = null) {
		InApp.onInit = onInit;

		// Once the details have loaded, later calls skip the request and run the callback at once.
		if (_hasProduct == false) {
			List<int> itemIdList = new List<int>();
			for(int i=0; i<MBGlobal.Instance().mListShopDiamond.Count; ++i) {
				itemIdList.Add(MBGlobal.Instance().mListShopDiamond[i].nID);
			}
			for(int i=0; i<MBGlobal.Instance().mListPackageItem.Count; ++i) {
				itemIdList.Add(MBGlobal.Instance().mListPackageItem[i].nID);
			}
			RequestProductInfo(itemIdList);
		}
		else {
			if(onInit != null)
				onInit();
		}
	}

	static public bool ContainsProduct(int itemId) {
		string productId = ItemToProductId(itemId);
		if(NativePluginManager.Instance.dicProductInfo.ContainsKey(productId))
			return true;
		else
			return false;
	}

	static public string ItemToProductId(int itemId) {
		// The product id is a fixed prefix followed by the item id, so item 12 maps to an id
		// ending in ".item.12". ContainsProduct and GetProductInfo use the same mapping to look up
		// dicProductInfo.
		return string.Format("com.teldelor.mybuilding.item.{0}", itemId);
	}

	static public NativePluginManager.ProductInfo GetProductInfo(int itemId) {
		string productId = ItemToProductId(itemId);
		return NativePluginManager.Instance.GetProductInfo(productId);
	}



	static void RequestProductInfo(List<int> itemIdList) {
		List<string> productIdList = new List<string>();
		int length = itemIdList.Count;
		for (int i=0; i<length; ++i) {
			string productId = ItemToProductId(itemIdList[i]);
			productIdList.Add(productId);
		}
		NativePluginManager.Instance.InAppRequestProductInfo(productIdList, OnProductInfo);
	}

	static void RestoreProduct(List<IAPReceipt> receipts) {
		int length = receipts.Count;
		for (int i=0; i<length; ++i) {
			NativePluginManager.Instance.InAppFinish(receipts[i]);
		}
	}

	static void OnProductInfo() {
		foreach (KeyValuePair<string, NativePluginManager.ProductInfo> pair in NativePluginManager.Instance.dicProductInfo) {
			Debug.Log ("inapp product:" + pair.Key);
		}
		_hasProduct = true;
		if(onInit != null)
			onInit();
	}

	/// <summary>
	/// canBuy gates the private BuyItem, and currentShopId and currentItemId hold the pending
	/// purchase for OnPurchaseSuccess.
	/// </summary>
	static bool canBuy = true;
	static int currentShopId = -1;
	static int currentItemId = -1;

	static public bool BuyItem(int itemId, IAPDelegate iapDelegate = null) {
		string productId = ItemToProductId (itemId);
		return NativePluginManager.Instance.InAppBuyItem (productId, iapDelegate);
	}
	static void BuyItem(int shopId, int itemId) {
		// A purchase started while another is pending is ignored, and none of its callbacks run.
		if(canBuy == false)
			return;
		canBuy = false;
		
		currentShopId = shopId;
		currentItemId = itemId;

		NativePluginManager.Instance.InAppBuyItem (ItemToProductId (itemId), OnPurchaseSuccess, OnPurchaseFail, OnPurchaseCancel);
	}

	static void OnPurchaseSuccess(IAPReceipt receipt) {
		BuyItemResponse response = new BuyItemResponse();
		response.ShopId = currentShopId;
		response.ItemId = currentItemId;
		response.ReceiptData = receipt.transactionData;
		response.Currency = (int)response.CURRENCY_TYPE_NONE;

		// The purchase is consumed before the validation request is sent, and canBuy stays false
		// until ReceiveFuncBuyItemWithIAP runs.
		NativePluginManager.Instance.InAppFinish(receipt);
		
		MBGlobal.Instance().GetEvxController().RequestBuyResultValidation(response, ReceiveFuncBuyItemWithIAP, receipt.transactionData, NativePluginManager.Instance.PUBLIC_KEY);
		StaticData.SetRemoteConfigBool (BanADs.AD_USE_US, false);
	}
	static void OnPurchaseFail() {
		canBuy = true;
		MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title, MBText.popup_IAP_fail_text,2,34, false, false, false);
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}
	static void OnPurchaseCancel() {
		canBuy = true;
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}
	static void ReceiveFuncBuyItemWithIAP(NetResponse result)
	{
		canBuy = true;
		MBGlobal.Instance().m_MainFrame.PopWaiting();
	}
}
