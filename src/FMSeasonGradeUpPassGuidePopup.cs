/*
 * Offers the season pass after a grade up by listing the pass reward tiers the user has reached,
 * with a buy button. InitGradeUpPassGuide fills a pooled grid whose rows call
 * OnElementDetailUpdate by index into the stored tier list. It also refreshes the shared season
 * item's price and currency from in-app product info. Buying goes through the server in free-shop
 * builds and through in-app purchase for cash-priced items, and then the popup closes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMSeasonGradeUpPassGuidePopup : MBPopupLayer
{
	[Header("FMSeasonPassGuidePopup")]
	public UILabel Title;

	public UILabel Description;

	public UILabel Price;

	public UISprite GradeIcon;

	public UISprite CashMark;

	public UIScrollView PassItemScroll;

	public MBGridOptimized PassItemGrid;

	public UnityEngine.Animator PassIconAnim;

	private List<SeasonTierInfo> m_seasonPassItemList = new List<SeasonTierInfo>();

	public FMSeasonGradeUpPassGuidePopup()
	{
	}

	public void InitGradeUpPassGuide(List<SeasonTierInfo> _seasonPassItemList)
	{
		this.m_seasonPassItemList = _seasonPassItemList;
		// Reverses the list it was given in place, so the caller's list changes order too.
		this.m_seasonPassItemList.Reverse();
		string str = string.Empty;
		if (this.Title != null)
		{
			str = string.Format(MBText.SeasonGradeUp_Title, MBUserInfo.Instance.SeasonPass.GetCurrentTierGroup()[0].Title);
			MBUtil.SetTextMultiLabel(this.Title, str);
		}
		str = string.Format(MBText.SeasonGradeUp_buy_btn, MBUtil.NumberFormat(MBGlobal.Instance().m_seasonItem.nPrice));
		MBUtil.SetTextMultiLabel(this.Price, str);
		if (this.GradeIcon != null)
		{
			this.GradeIcon.spriteName = MBUserInfo.Instance.SeasonPass.GetCurrentTierGroup()[0].GetGradeIconName();
		}
		this.PassItemGrid.OnElementDetailUpdate = new MBGridOptimized.ElementDetailUpdateDelegate(this.OnElementDetailUpdate);
		for (int i = 0; i < this.m_seasonPassItemList.Count; i++)
		{
			// Each grid row's index matches the index into m_seasonPassItemList.
			this.PassItemGrid.InsertObject(i, 0, i, false, 0f);
			this.PassItemGrid.SetObject(i, 0, i, 0f);
		}
		this.PassItemGrid.resetPosAll();
		// With fewer than 6 items the list is centered rather than scrollable from one edge.
		if (this.m_seasonPassItemList.Count < 6)
		{
			this.PassItemScroll.contentPivot = UIWidget.Pivot.Center;
		}
		this.PassItemScroll.ResetPosition();
		MBShopItem seasonItem = MBGlobal.Instance().m_seasonItem;
		// Prefers the store's localized price. The iOS currency is used whenever it is non-empty.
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
		str = string.Format(MBText.SeasonGradeUp_buy_btn, MBUtil.NumberFormat(MBGlobal.Instance().m_seasonItem.nPrice));
		priceText = string.Format("[fdd900ff]\\ [ffffffff]{0}", str);
		MBUtil.SetTextMultiLabel(this.Price, priceText);
	}

	public override void OnClickedBackKey()
	{
		OnClickClose();
	}

	public void OnClickClose()
	{
		base.CloseStart();
	}

	/// <summary>
	/// Price types other than cash do nothing in non-free builds, but the popup closes in every
	/// case.
	/// </summary>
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
		OnClickClose();
	}

	/// <summary>
	/// Opens the purchase agreement view unless a popup keyed "ShowCS" is already open.
	/// </summary>
	public void OnClickedInfo()
	{
		if (!Kakao3.IsOpenPopup("ShowCS"))
		{
			Kakao3.ShowBuyAgreemnet();
		}
	}

	private void OnElementDetailUpdate(int _nIndex, int _nType, GameObject _obj, int _nObjIndex)
	{
		// Only the first entry of ShowRewardDic is shown for each tier.
		SeasonTierInfo item = this.m_seasonPassItemList[_nIndex];
		foreach (KeyValuePair<MB_SHOP_TYPE_ITEM, int> showRewardDic in item.ShowRewardDic)
		{
			_obj.GetComponent<FMSeasonPassRewardItem>().InitPassGuideItem(showRewardDic.Key, showRewardDic.Value);
			break;
		}
	}
}
