/*
 * Routes in-app purchase requests for shop items to inherited request methods, sending monthly
 * items down their own path and passing gift purchases on with the recipient's id.
 */
using UnityEngine;
using System;

public class FMUtilIAPItem : MBUIStoreGem
{
	public enum FM_ItemType
	{
		Ruby,
		MonthItem,
		SeasonPass
	}

	public FMUtilIAPItem()
	{
		
	}

	// ruby 구매 요청..
	public void RequestBuyItem(MBShopItem item, IAPReceipt info, Action<NetResponse> onResult)
	{
        // Monthly items take their own request and never reach the general one.
        if(item.isMonthlyItem)
        {
            requestBuyMonthItem(item, info, onResult);
            return;
        }
        requestBuyItem(item, info, onResult, null);
	}

	// ruby 선물 요청..
	public void RequestPresentItem(MBShopItem item, IAPReceipt info, Action<NetResponse> onResult, string strUid)
	{
		requestPresentItem(item, strUid, info, onResult, null);
	}
}
