/*
 * Read-only view of a shop package's contents in a one-button popup. SetData merges entries by
 * item type and fills the reward slots in that order. It then hides the unused slots and positions
 * the grid by how many slots are shown. The layout matches the package purchase popup, minus its
 * notice and footer text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMShopPackagePopupView : MBBasicBtn1Popup
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Shop_PackageView";

	public GameObject m_textTitle;

	public UIGrid m_grid;

	public FMShopPackagePopupListItem[] listReward;

	private List<FMPackageItemData> m_listPackageItemDetailInfo = new List<FMPackageItemData>();

	private Dictionary<int, FMPackageItemData> m_dicPackageItemDetailInfo = new Dictionary<int, FMPackageItemData>();

	public void SetData(MBShopItem item)
	{
		MBUtil.SetTextMultiLabel(this.m_textTitle, item.strName);
		// Amounts of entries with the same item type are summed into the first entry for that
		// type; for example, 10 and 20 of one type become one slot of 30.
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
		foreach (KeyValuePair<int, FMPackageItemData> current in this.m_dicPackageItemDetailInfo)
		{
			this.m_listPackageItemDetailInfo.Add(current.Value);
		}
		int num = 0;
		// Slot j shows merged entry j; slots with no matching entry are hidden.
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
		// Each missing slot shifts the grid 100 further right: 1 slot sits at 310 and 4 at 0; a
		// count of 0 or above 4 leaves the grid where it is.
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
	}

	protected override void Start()
	{
		base.Start();
	}

	public void OnClickedClose()
	{
		CloseStart();
	}
}
