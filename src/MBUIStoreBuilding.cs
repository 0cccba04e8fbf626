/*
 * Store page for building packs: Awake points the shared store base at the building pack list and
 * its text formats, and the base then drives display and purchase.
 */
using UnityEngine;

public class MBUIStoreBuilding : Scene40xStoreCurrency
{
	public MBShopInfomation normalShop;

	public MBShopInfomation premiumShop;

	private void Awake()
	{
		_ItemList = MBGlobal.Instance().mListShopBuildingPack;
		strTitleFormat = string.Empty;
		strTitleFormat_premium = string.Empty;
		strDescFormat = MBText.shop_DescriptionBuildingCard_Short;
		strDescFormat_premium = MBText.shop_DescriptionPremiumBuildingCard_Short;
		strBonusFormat = MBText.shop_Bonus;
	}

	protected override void Start()
	{
		base.Start();
	}

	protected override void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, System.Action<NetResponse> onDone = null)
	{
		// The room check counts bonus units too; when it fails, nothing else happens and onDone is
		// not called.
		if (MBUtil.CheckInven(item.eTypeItem, item.nCount + item.nCountBonus, true))
		{
			base.showBuyPopup(item, isPremium, bShowConfrimPopup, onDone);
		}
	}
}
