/*
 * Shows a summary popup for rewards collected all at once, and grants those rewards when it
 * closes. SetRewardInfo(list, title) sums the list into one total per reward type and counts how
 * many totals are non-zero. It then lays out one binder per type, and the private overload fills
 * each binder and records its effect object. OnClickedClose reads the same totals to grant the
 * rewards, turns on the recorded effects and closes after m_closeTime seconds. CloseStart is
 * routed through OnClickedClose, so every close passes the one-shot guard m_isClose.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBReceiveAllResultPopup : MBPopupLayer
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BasicBtn5_NEW_170707");
	public static string StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BasicBtn5_NEW_170707");
	public static string StateName_02 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_BasicBtn5_NEW_170707");

	public UIGrid rewardItemGrid;
	public GameObject m_goTitleText;

	public MBUIBinder energyRewardBinder;
	public MBUIBinder friendPointRewardBinder;
	public MBUIBinder gemRewardBinder;
	public MBUIBinder goldRewardBinder;
	public MBUIBinder buildingByPartsRewardBinder;
	public MBUIBinder moneyBinder;

	public UISprite[] m_rewardSprite = new UISprite[6];

	[SerializeField] UIButton m_OKButton;

	/// <summary>
	/// idx is the slot for the next visible reward. cnt is how many reward types have a non-zero
	/// total, and it shifts the whole row.
	/// </summary>
	int idx = 0;
	int cnt = 0;

	int energyAmount = 0;
	int friendPointAmount = 0;
	int gemAmount = 0;
	int goldAmount = 0;
	int buildingPartsAmount = 0;
	int buildingByPartsAmount = 0;
	double money = 0;
	/// <summary>
	/// Set on the first close, so later close calls neither grant rewards again nor start another
	/// delayed close.
	/// </summary>
	public bool m_isClose = false;

	/// <summary>
	/// Holds each shown reward's "reward_eff" object; these are switched on when the popup closes.
	/// </summary>
	[SerializeField] List<GameObject> m_rewardEffs = new List<GameObject>();
	public float m_closeTime = 0.45f;


	/// <summary>
	/// Skips a null binder and hides a binder whose amount is zero. Otherwise it sets both icon
	/// sprites from the item type, writes the amount, places the binder and advances idx.
	/// </summary>
	private void SetRewardInfo(MBUIBinder rewardBinder, MB_SHOP_TYPE_ITEM itemType, double amount)
	{
		if (rewardBinder == null)
		{
			return;
		}

		rewardBinder.gameObject.SetActive(amount > 0);

		if (amount > 0)
		{
			m_rewardEffs.Add(rewardBinder.GetUI("reward_eff"));

			UISprite icon = rewardBinder.GetUI("reward_icon").GetComponent<UISprite>();
			UISprite ani = rewardBinder.GetUI("iconAni").GetComponent<UISprite>();
			if(icon != null)
				icon.spriteName = MBGlobal.GetRewardIconSpriteName(itemType);
			if (ani)
				ani.spriteName = MBGlobal.GetRewardIconSpriteName(itemType);

			UILabel amn = rewardBinder.GetUI<UILabel>("reward_amount");
			// Money is a double and uses the two-layer money string. Other types are truncated to
			// int and shown as "x" plus the formatted number.
			if (itemType == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
				amn.text = MBUtil.GetMoneyStringTwoLayer(amount);
			else
				amn.text = "x" + MBUtil.NumberFormat((int)amount);

			Vector3 vtPos = rewardBinder.gameObject.transform.localPosition;
			// Places slots 166 apart and shifts them left by 83 per counted type. With idx
			// starting at 0, the row centres on x = 175: one type sits at 175, and two types sit
			// at 92 and 258.
			vtPos.x = 258 + 166 * idx - 83 * cnt;
			rewardBinder.gameObject.transform.localPosition = vtPos;

			idx++;
		}
		m_OKButton.enabled = true;
	}

	public void SetRewardInfo(List<MBRewardInfo> list, string textTitle)
	{
		energyAmount = 0;
		friendPointAmount = 0;
		gemAmount = 0;
		goldAmount = 0;
		buildingPartsAmount = 0;
		buildingByPartsAmount = 0;
		money = 0;

		// Entries of the same type are added together, and each non-money amount is truncated to
		// int per entry. Types not listed here are ignored.
		foreach(MBRewardInfo info in list)
		{
			if (info.itemType == MB_SHOP_TYPE_ITEM.ENERGY)
				energyAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.FRIENDPOINT)
				friendPointAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.DIAMOND)
				gemAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.GOLD)
				goldAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.BUILDING_PARTS)
				buildingPartsAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS)
				buildingByPartsAmount += (int)info.amount;
			else if (info.itemType == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
				money += info.amount;
		}

		cnt = 0;
		if (energyAmount > 0) ++cnt;
		if (friendPointAmount > 0) ++cnt;
		if (gemAmount > 0) ++cnt;
		if (goldAmount > 0) ++cnt;
		if (buildingPartsAmount > 0) ++cnt;
		if (buildingByPartsAmount > 0) ++cnt;
		if (money > 0) ++cnt;

		// Cleared before the binders are filled, so closing only activates effects for this list.
		m_rewardEffs.Clear();

		SetRewardInfo(energyRewardBinder, MB_SHOP_TYPE_ITEM.ENERGY, energyAmount);
		SetRewardInfo(friendPointRewardBinder, MB_SHOP_TYPE_ITEM.FRIENDPOINT, friendPointAmount);
		SetRewardInfo(gemRewardBinder, MB_SHOP_TYPE_ITEM.DIAMOND, gemAmount);
		SetRewardInfo(goldRewardBinder, MB_SHOP_TYPE_ITEM.GOLD, goldAmount);
		SetRewardInfo(buildingByPartsRewardBinder, MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS, buildingByPartsAmount);
		SetRewardInfo(moneyBinder, MB_SHOP_TYPE_ITEM.INGAME_MONEY, money);


		if (rewardItemGrid != null)
			rewardItemGrid.repositionNow = true;

		MBUtil.SetTextMultiLabel(m_goTitleText, textTitle);
	}

	/// <summary>
	/// Returns true at the first entry that passes CanRecieveAllMail with a positive amount. An
	/// empty list gives false.
	/// </summary>
	public static bool HasRewardItem(List<MBRewardInfo> list)
	{
		foreach (MBRewardInfo info in list)
		{
			if (info.CanRecieveAllMail() && info.amount > 0)
				return true;
		}
		return false;
	}

	public void OnClickedClose()
	{
		if (m_isClose)
			return;

		m_isClose = true;
		m_OKButton.enabled = false;

		for(int i = 0 ; i < m_rewardEffs.Count ; i++)
		{
			m_rewardEffs[i].SetActive(true);
		}

		// Grants from the totals that SetRewardInfo computed, so that method must run first. A
		// zero total is still passed.
		MBRewardInfo.Reward(MB_SHOP_TYPE_ITEM.FRIENDPOINT, string.Empty, friendPointAmount);
		MBRewardInfo.Reward(MB_SHOP_TYPE_ITEM.ENERGY, string.Empty, energyAmount);
		MBRewardInfo.Reward(MB_SHOP_TYPE_ITEM.DIAMOND, string.Empty, gemAmount);
		MBRewardInfo.Reward(MB_SHOP_TYPE_ITEM.GOLD, string.Empty, goldAmount);
		MBRewardInfo.Reward(MB_SHOP_TYPE_ITEM.INGAME_MONEY, string.Empty, money);


		MBSoundManager.Instance().PlayOneShot("get_present");
		// The base close runs after m_closeTime seconds, while the effects and the sound play.
		MBGlobal.Instance().DelayFunc(m_closeTime, () =>
		{
			base.CloseStart();
		});

		
	}

	/// <summary>
	/// Every close request comes here and so goes through the grant and the m_isClose guard. The
	/// real base close runs later, from the delayed callback.
	/// </summary>
	public override void CloseStart()
	{
		OnClickedClose();
	}
}
