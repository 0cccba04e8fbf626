/*
 * Shows the season pass guide with a localized price and a buy button. InitSeasonPassGuide records
 * the current month, which FMPopupMoneyShop compares to decide whether to show this guide again.
 * Closing may chain the last season's reward popup and clears the newbie flag that also triggers
 * the guide.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class FMSeasonPassGuidePopup : MBPopupLayer
{
	[Header("FMSeasonPassGuidePopup")]
	public UILabel Title;

	public UILabel Description;

	public UILabel Price;

	public UISprite CashMark;

	public FMSeasonPassGuidePopup()
	{
	}

	public void InitSeasonPassGuide()
	{
		// Stores the month number only, so the money shop check treats the same month in another
		// year as already seen.
		PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("LastSeasonPassGuideViewMonth"), DateTime.Now.Month);
		MBShopItem seasonItem = MBGlobal.Instance().m_seasonItem;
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
		string priceText = string.Empty;
		string buyText = string.Format(MBText.SeasonStart_buy_btn, MBUtil.NumberFormat(MBGlobal.Instance().m_seasonItem.nPrice));
		priceText = string.Format("[fdd900ff]\\ [ffffffff]{0}", buyText);
		if (this.Price != null)
		{
			MBUtil.SetTextMultiLabel(this.Price, priceText);
		}
	}

	public override void OnClickedBackKey()
	{
		OnClickClose();
	}

	public void OnClickClose()
	{
		// Chains the season reward popup if one is pending and not already open.
		if (!MBUtil.GetScene040WaitRoom().IsOpenSeasonRewardPopup && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic != null && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic.Count > 0)
		{
			Scene040WaitRoom waitRoom = MBUtil.GetScene040WaitRoom();
			if (waitRoom != null)
			{
				Transform rootTransform = waitRoom.GetComponentInChildren<UIRoot>().transform;
				MBUIStateManager.Instance.PushSeasonRewardPopup(rootTransform);
			}
		}
		if (PlayerPrefs.HasKey(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView")))
		{
			// Resetting the flag to 0 stops the newbie condition in FMPopupMoneyShop from
			// reopening this guide.
			PlayerPrefs.SetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 0);
		}
		CloseStart();
	}

	public void OnClickBuyPassTicket()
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
		// Closing after a buy also runs the reward chaining and flag reset.
		OnClickClose();
	}

	public void OnClickedInfo()
	{
		if (!Kakao3.IsOpenPopup("ShowCS"))
		{
			Kakao3.ShowBuyAgreemnet();
		}
	}
}
