/*
 * Shows the contents of a shop package in a two-button confirm popup. SetData merges the package's
 * entries by item type and fills the reward slots in order. It then positions the grid by the
 * number of slots shown. Last, it sets the notice and footer text from the item's price type and
 * from the next item in its group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMShopPackagePopup : MBBasicBtn2Popup
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Shop_Package";

	public GameObject m_textTitle;

	public UIGrid m_grid;

	public FMShopPackagePopupListItem[] listReward;

	private List<FMPackageItemData> m_listPackageItemDetailInfo = new List<FMPackageItemData>();

	private Dictionary<int, FMPackageItemData> m_dicPackageItemDetailInfo = new Dictionary<int, FMPackageItemData>();

	public void SetData(MBShopItem item, MBShopItem nextGroupItem)
	{
		MBUtil.SetTextMultiLabel(this.m_textTitle, item.strName);
		// Entries that share an item type are merged into one with their amounts summed; for
		// example, entries of 100 and 50 of one type show as a single slot of 150.
		for (int i = 0; i < item.listPackageItemDetailInfo.Count; i++)
		{
			FMPackageItemData fMPackageItemData = new FMPackageItemData(item.listPackageItemDetailInfo[i]);
			if (!this.m_dicPackageItemDetailInfo.ContainsKey(fMPackageItemData.nItemType))
			{
				this.m_dicPackageItemDetailInfo.Add(fMPackageItemData.nItemType, fMPackageItemData);
			}
			else
			{
				this.m_dicPackageItemDetailInfo[fMPackageItemData.nItemType].dItemAmount += fMPackageItemData.dItemAmount;
			}
		}
		this.m_listPackageItemDetailInfo.Clear();
		// The list takes the dictionary's entries in enumeration order, and that order sets the
		// slot order.
		foreach (KeyValuePair<int, FMPackageItemData> current in this.m_dicPackageItemDetailInfo)
		{
			this.m_listPackageItemDetailInfo.Add(current.Value);
		}
		int num = 0;
		// Slot j shows merged entry j; slots beyond the number of merged entries are hidden.
		for (int j = 0; j < this.listReward.Length; j++)
		{
			if (this.m_listPackageItemDetailInfo.Count <= j)
			{
				this.listReward[j].gameObject.SetActive(false);
			}
			else
			{
				this.listReward[j].SetData(this.m_listPackageItemDetailInfo[j]);
				num++;
			}
		}
		// The grid moves right by 100 for each slot fewer than four: 1 slot sits at x 310, 2 at
		// 210, 3 at 110 and 4 at 0; any other count keeps the current position.
		switch (num)
		{
		case 1:
			this.m_grid.transform.localPosition = new Vector3(310f, this.m_grid.transform.localPosition.y, this.m_grid.transform.localPosition.z);
			break;
		case 2:
			this.m_grid.transform.localPosition = new Vector3(210f, this.m_grid.transform.localPosition.y, this.m_grid.transform.localPosition.z);
			break;
		case 3:
			this.m_grid.transform.localPosition = new Vector3(110f, this.m_grid.transform.localPosition.y, this.m_grid.transform.localPosition.z);
			break;
		case 4:
			this.m_grid.transform.localPosition = new Vector3(0f, this.m_grid.transform.localPosition.y, this.m_grid.transform.localPosition.z);
			break;
		}
		Transform transform = base.transform.Find("BtnContent/Root/Notice");
		if (null != transform)
		{
			// The notice is shown only for cash-priced items.
			if (item.eTypePrice == MB_SHOP_TYPE_PRICE.CASH)
			{
				transform.gameObject.SetActive(true);
			}
			else
			{
				transform.gameObject.SetActive(false);
			}
		}
		Transform transform2 = base.transform.Find("BtnContent/Root/Edit_2");
		if (null != transform2)
		{
			UILabel component = transform2.GetComponent<UILabel>();
			if (null != component)
			{
				// The continue-buy text with the next item's percent is used only when a next
				// group item exists and this item's package_ui_onoff is 1.
				if (nextGroupItem != null && item.package_ui_onoff == 1)
				{
					component.text = string.Format(MBText.package_continue_buy_check_text, nextGroupItem.package_ui_percent.ToString());
				}
				else
				{
					component.text = MBText.shop_package_real_buy_text;
				}
			}
		}
	}

	protected override void Start()
	{
		base.Start();
	}

	public void OnClickedClose()
	{
		CloseStart();
	}

	public void OnClickedInfo()
	{
		// The purchase agreement opens only when no popup registered as ShowCS is open.
		if (!Kakao3.IsOpenPopup("ShowCS"))
		{
			Kakao3.ShowBuyAgreemnet();
		}
	}
}
