/*
 * Building shop popup. It stores an optional callback in SetData and runs it after CloseStart when
 * OK is pressed. ShowBuyPopup passes an item's price type and sale price to MBUtil.CheckForBuy
 * with an empty success action.
 */
using System;

using UnityEngine;

public class Popup_BuildingShop : MBPopupLayer
{
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_BuildingShop";
	private System.Action m_callback;

	protected override void Start()
	{
		base.Start();
	}

	public void SetData(System.Action callback = null)
	{
		m_callback =  callback;
	}

	public void OnClickOK()
	{
		CloseStart();

		if (m_callback != null)
		{
			m_callback.Invoke();
		}
	}

    protected void ShowBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup)
    {
        MBUtil.CheckForBuy(item.eTypePrice, item.nPriceSale,
        () =>
        {
        }
        , null, null);
    }
}
