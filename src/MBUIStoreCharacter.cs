/*
 * Store page for character packs, set up like the other pack pages but with red gold text switched
 * on before the base Start runs.
 */
using System;

public class MBUIStoreCharacter : Scene40xStoreCurrency
{
	private void Awake()
	{
		_ItemList = MBGlobal.Instance().mListShopCharacterPack;
		strTitleFormat = string.Empty;
		strTitleFormat_premium = string.Empty;
		strDescFormat = MBText.shop_DescriptionCharacterCard_Short;
		strDescFormat_premium = MBText.shop_DescriptionPremiumCharacterCard_Short;
		strBonusFormat = MBText.shop_Bonus;
	}

	protected override void Start()
	{
		// Set before base.Start, so it is already in place for anything the base does there.
		m_bUseGoldRedText = true;
		base.Start();
	}

	protected override void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, System.Action<NetResponse> onDone = null)
	{
		if (MBUtil.CheckInven(item.eTypeItem, item.nCount + item.nCountBonus, true))
		{
			base.showBuyPopup(item, isPremium, bShowConfrimPopup, onDone);
		}
		else if (onDone != null)
		{
			onDone(null);
		}
	}
}
