/*
 * Shows one package offer: its price, price-type icon, and a remaining-time countdown refreshed
 * about once per second. The package is assigned from outside, through packageInfo. UpdateInfo
 * redraws everything from it, and nothing is drawn while it is null. GetShopItem looks up the shop
 * entry that matches a package id in the global package list.
 */
using UnityEngine;


public class MBUIPackageInfo : MonoBehaviour
{
	public MBUIFacebook uiFacebook;
	public MBUISelector selectorPriceType;



	public UILabel labelPrice;
	public UILabel labelRemainTime;
	public UILabel labelRemainTimeLong;


	public UIButton buttonBuy;
	public UIButton buttonCancel;


	public UITexture image;


	[HideInInspector]
	public MBPackageInfo packageInfo;

	private MBPackagePopup popupPackage;

	private float updatedTime;


	void Awake()
	{
		;
	}


	void Start()
	{
		UpdateInfo();
	}
	
	void Update()
	{
		// 남은시간 초마다 갱신
		updatedTime += Time.deltaTime;
		// Subtracting 1 instead of resetting to zero carries any overshoot into the next tick:
		// 1.02 seconds leaves 0.02, so ticks do not drift late over time.
		if(1.0f <= updatedTime)
		{
			updatedTime -= 1.0f;

			UpdateRemainTime();
		}
	}

	// 남은시간 초마다 표시
	void UpdateRemainTime()
	{
		if (null == packageInfo)
			return;


		// 짧은 표시 (일, 시)
		long lSecond = packageInfo.remainTime;
		if (null != labelRemainTime)
		{
			string str = MBUtil.TimestampToLangStr(lSecond, true, false, false);
			labelRemainTime.text = string.Format(MBText.shop_remaintime, str);
		}

		// 긴 표시 (0일 0시 0분 0초 남음)
		if (null != labelRemainTimeLong)
		{
			labelRemainTimeLong.text = string.Format(MBText.popup_package_timelimit, MBUtil.TimestampToLangStr(lSecond, true, true, false));
		}
	}

	
	public void UpdateInfo()
	{
		if (null == packageInfo)
			return;

		if (null != this.selectorPriceType)
		{
			// The price_type value is used directly as the selector's child index.
			this.selectorPriceType.SetActiveUI((int)this.packageInfo.price_type);
		}

		if (null != this.labelPrice)
		{
			// 숫자 보기 좋게 콤마 찍어서 한번 리턴
			this.labelPrice.text = MBUtil.NumberFormat(this.packageInfo.price);
		}

		if(null != this.uiFacebook)
		{
			// The login widget is shown only for offers priced by SNS invite.
			this.uiFacebook.gameObject.SetActive(this.packageInfo.price_type == MB_SHOP_TYPE_PRICE.SNS_INVITE);
		}

		UpdateRemainTime();		// 남은 시간 갱신
	}




	/// <summary>
	/// Linear scan that returns the first package item whose nID matches, or null when none
	/// matches.
	/// </summary>
	static public MBShopItem GetShopItem(int itemId)
	{
		for (int index = 0; index < MBGlobal.Instance().mListPackageItem.Count; index++)
		{
			if (MBGlobal.Instance().mListPackageItem[index].nID == itemId)
			{
				return MBGlobal.Instance().mListPackageItem[index];
			}
		}

		return null;
	}
	
	public void OnClickButtonBuy()
	{
	}

	public void OnClickButtonCancel()
	{
	}
}
