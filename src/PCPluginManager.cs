using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Device services on a computer: there are no push notifications and no store, so the badge
/// count is only kept, every purchase fails and the product list is empty. The locale is the
/// system culture.
/// </summary>
public class PCPluginManager : NativePluginManager
{
	private int m_nBadgeCount = 0;

	public override void SetAppIconBadge(int cnt)
	{
		m_nBadgeCount = cnt;
	}

	public override void InAppInit(Action<bool> onIAPInit = null, Action<List<IAPReceipt>> onRestore = null)
	{
		// 스토어가 없다
		if (onIAPInit != null)
			onIAPInit(false);
	}

	public override bool InAppBuyItem(string productId, IAPDelegate iapDelegate = null)
	{
		if (base.InAppBuyItem(productId, iapDelegate) == false)
			return false;

		Debug.Log("PCPluginManager : no store, purchase failed " + productId);

		IAPDelegate resultDelegate = m_IAPDelegate;
		m_IAPDelegate = null;

		if (resultDelegate != null)
			resultDelegate.OnInAppFail();

		return true;
	}

	public override bool InAppRequestProductInfo(List<string> productIdList, Action onInfo)
	{
		if (base.InAppRequestProductInfo(productIdList, onInfo) == false)
			return false;

		dicProductInfo.Clear();

		Action onDone = m_onIAPInfo;
		m_onIAPInfo = null;

		if (onDone != null)
			onDone();

		return true;
	}

	public override string GetCountryCode()
	{
		try
		{
			return new RegionInfo(CultureInfo.CurrentCulture.Name).TwoLetterISORegionName;
		}
		catch (ArgumentException)
		{
			// 지역이 없는 문화권
			return string.Empty;
		}
	}

	public override string GetLangagueCode()
	{
		return CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
	}
}
