/*
 * Shows the season pass price and starts the purchase when confirmed. InitSeasonPassBuy updates
 * the shared season item from the store's localized product info before formatting the price.
 * Confirming does not close the popup.
 */
using UnityEngine;

public class FMSeasonPassBuyPopup : MBPopupLayer
{
	[Header("FMSeasonGradeUpPopup")]
	public UILabel Price;

	public FMSeasonPassBuyPopup()
	{
	}

	public void InitSeasonPassBuy()
	{
		MBShopItem seasonItem = MBGlobal.Instance().m_seasonItem;
		// The store price replaces nPrice. The iOS currency is preferred when it is non-empty.
		if (!string.IsNullOrEmpty(seasonItem.strProductID) && MBGlobal.Instance().mDicInAppProductInfo.ContainsKey(seasonItem.strProductID))
		{
			seasonItem.nPrice = MBGlobal.Instance().mDicInAppProductInfo[seasonItem.strProductID].nLocalizedPrice;
			if (string.IsNullOrEmpty(MBGlobal.Instance().mDicInAppProductInfo[seasonItem.strProductID].striOSappCurrency))
			{
				seasonItem.strCurrency = MBGlobal.Instance().mDicInAppProductInfo[seasonItem.strProductID].strCurrency;
			}
			else
			{
				seasonItem.strCurrency = MBGlobal.Instance().mDicInAppProductInfo[seasonItem.strProductID].striOSappCurrency;
			}
			seasonItem.strLocalizedPrice = MBGlobal.Instance().mDicInAppProductInfo[seasonItem.strProductID].strLocalizedPrice;
		}
		string str = MBUtil.NumberFormat(seasonItem.nPrice);
		str = string.Format("[fdd900ff]\\ [ffffffff]{0}", MBUtil.NumberFormat(seasonItem.nPrice));
		MBUtil.SetTextMultiLabel(Price, str);
	}

	/// <summary>
	/// In free-shop builds the server request runs between PushWaiting and PopWaiting. Otherwise
	/// only cash-priced items go to in-app purchase.
	/// </summary>
	public void OnClickBuyConfirm()
	{
		if (MBBuildSetting.IS_FREE_SHOP)
		{
			MBGlobal.Instance().m_MainFrame.PushWaiting();
			Scene040WaitRoom waitRoom = MBUtil.GetScene040WaitRoom();
			if (waitRoom != null)
			{
				waitRoom.RequestSeasonPassBuyItem(MBGlobal.Instance().m_seasonItem, null, null);
			}
			MBGlobal.Instance().m_MainFrame.PopWaiting();
		}
		else if (!MBBuildSetting.IS_FREE_SHOP && MBGlobal.Instance().m_seasonItem.eTypePrice == MB_SHOP_TYPE_PRICE.CASH)
		{
			FMIAPManager.Instance().Buy(MBGlobal.Instance().m_seasonItem);
		}
	}

	public override void OnClickedBackKey()
	{
		OnClickClose();
	}

	public void OnClickClose()
	{
		CloseStart();
	}

	public void OnClickedInfo()
	{
		if (!Kakao3.IsOpenPopup("ShowCS"))
		{
			Kakao3.ShowBuyAgreemnet();
		}
	}
}
