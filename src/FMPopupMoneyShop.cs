/*
 * Runs the money shop popup, which lists shop items, opens a purchase settings sub-popup for a
 * chosen item, and manages a limited free money refill. SetData must be called first: it fills the
 * item slots from the global shop list and computes the remaining refill count and charge amount
 * that OnClickRefillMoney and PostRefill later read and update. OnclickedItem raises the
 * background depth while the settings sub-popup is open, and OnClickedBackKey either closes that
 * sub-popup and restores the depth or closes the whole shop. m_refillResultPopup holds the refill
 * result popup until OnClickRefillClose closes and clears it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FMPopupMoneyShop : MBPopupLayer
{
	public static string StateName = string.Concat(MBResConst.UI_POPUP_PATH, "popup_MoneyShop_190521");

	[Header("[MoneyShop]")]
	public bool m_bRefillPop;

	public bool IsMoneyShopOpen;

	public FMMoneyShopSetting m_objMoneySetPopup;

	public FMMoneyShopItem RefillMoney;

	public List<FMMoneyShopItem> m_listShopItem;

	public UISprite m_sprBackground;


	public Action m_priceAction;

	public GameObject RefillTooltipObj;

	/// <summary>
	/// Free refills left: the design maximum minus the user's used count, clamped at zero by
	/// PostRefill.
	/// </summary>
	private int m_nRefillCount;

	/// <summary>
	/// Amount granted per refill, as shown in the refill label and in the completion message.
	/// </summary>
	private double m_dBasicCharge;

	private MBBasicBtn1Popup m_refillResultPopup;

	public FMPopupMoneyShop()
	{
	}

	public override void OnClickedBackKey()
	{
		IsMoneyShopOpen = false;
		// Back first closes the settings sub-popup if it is showing, and only a later back closes
		// the shop itself.
		if (!m_objMoneySetPopup.gameObject.activeInHierarchy)
		{
			CloseStart();
			if (m_bRefillPop)
			{
				MBTopInfomation.Instance.onClickedRefillMoney(false);
			}
			else
			{
				MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, false);
			}
			Scene040WaitRoom waitRoom = MBUtil.GetScene040WaitRoom();
			if (waitRoom != null)
			{
				int newbieGuideView = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("NewbieSeasonPassGuideView"), 0);
				int lastGuideMonth = PlayerPrefs.GetInt(MBSettingData.GetStringWithUID("LastSeasonPassGuideViewMonth"), 0);
				// Shows the season pass guide when it has not been seen this month and the user
				// lacks a pass, or when the newbie flag is 1; FMSeasonPassGuidePopup writes both
				// preference keys.
				if ((lastGuideMonth != DateTime.Now.Month && !MBUserInfo.Instance.SeasonPass.HasPassTicket) || newbieGuideView == 1)
				{
					Transform rootTransform = waitRoom.GetComponentInChildren<UIRoot>().transform;
					MBUIStateManager.Instance.PushSeasonPassGuidePopup(rootTransform);
				}
				waitRoom.IsRefillPopup = false;
			}
		}
		else
		{
			m_objMoneySetPopup.gameObject.SetActive(false);
			if (m_sprBackground != null)
			{
				// Undoes the depth 19 set in OnclickedItem.
				m_sprBackground.depth = 0;
			}
		}
	}

	/// <summary>
	/// Only diamond and gold balances are checked; any other price type leaves nHave at 0, so only
	/// a price of 0 passes. Example: 100 gold against a price of 150 returns false.
	/// </summary>
	private bool CheckBuyItem(MB_SHOP_TYPE_PRICE _ePriceType, double _dPrice)
	{
		bool bCanBuy = true;
		int nHave = 0;
		switch (_ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.DIAMOND:
			{
				nHave = MBUserInfo.Instance.nDiamond.Val;
				break;
			}
			case MB_SHOP_TYPE_PRICE.GOLD:
			{
				nHave = MBUserInfo.Instance.nGold.Val;
				break;
			}
		}
		if ((double)nHave < _dPrice)
		{
			bCanBuy = false;
		}
		return bCanBuy;
	}

	public void OnclickedItem(FMMoneyShopItem item)
	{
		// The cap counts game money plus safe money. Example: 900 + 50 held plus an item of 100
		// gives 1050, which is refused if the maximum is 1000.
		double currentMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
		double totalMoney = currentMoney + (double)item.GetCount();
		if (totalMoney > MBDesignData.m_ingameGetMoneyMax)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format(MBText.refill_popup_max, MBDesignData.m_ingameGetMoneyMax), 2, 34, false, true, false);
			return;
		}
		if (!CheckBuyItem(item.GetPriceType(), item.GetPrice()))
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.popup_none_text_gold, 2, 34, false, true, false);
			return;
		}
		// Given to the settings sub-popup so that item prices are refreshed after it finishes.
		Action action = () => {
			this.SetListPrice();
		};
		if (this.m_objMoneySetPopup != null)
		{
			this.m_objMoneySetPopup.gameObject.SetActive(true);
		}
		this.m_objMoneySetPopup.SetInfo(item.GetId(), item.GetCount(), item.GetPriceType(), item.GetPrice(), item.GetShopItem(), this.m_sprBackground, action);
		if (this.m_sprBackground != null)
		{
			// Lifts the background under the settings sub-popup; closing it with back resets the
			// depth to 0.
			this.m_sprBackground.depth = 19;
		}
	}

	/// <summary>
	/// Slots match the global shop list by index. Null entries and entries beyond the number of UI
	/// slots are skipped.
	/// </summary>
	public void SetListPrice()
	{
		for (int i = 0; i < MBGlobal.Instance().m_listMoneyShopItem.Count; i++)
		{
			MBShopItem item = MBGlobal.Instance().m_listMoneyShopItem[i];
			if (item != null && this.m_listShopItem.Count > i)
			{
				this.m_listShopItem[i].SetPrice();
			}
		}
	}

	public void SetData(bool _bRefill)
	{
		IsMoneyShopOpen = true;
		m_bRefillPop = _bRefill;
		if (this.m_objMoneySetPopup != null)
		{
			this.m_objMoneySetPopup.gameObject.SetActive(false);
		}
		for (int i = 0; i < MBGlobal.Instance().m_listMoneyShopItem.Count; i++)
		{
			MBShopItem item = MBGlobal.Instance().m_listMoneyShopItem[i];
			if (item != null && this.m_listShopItem.Count > i)
			{
				// Binds each UI slot to the global shop item at the same index, so the slot order
				// in the prefab follows the global list.
				this.m_listShopItem[i].SetItem(item);
			}
		}
		if (RefillMoney == null)
		{
			return;
		}
		double currentMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
		// A total charge of 0 falls back to the basic charge quantity.
		m_dBasicCharge = MBDesignData.refillMoneyResetData.game_money_charge_total;
		if (m_dBasicCharge == 0)
		{
			m_dBasicCharge = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;
		}
		// Example: a maximum of 3 with 1 already used leaves 2 refills.
		m_nRefillCount = MBDesignData.refillMoneyResetData.game_money_max_charge_cnt - MBUserInfo.Instance.nGame_Money_Charge_Cnt;
		// Users who already hold at least the basic charge quantity cannot refill: the button is
		// disabled and only the remaining count is shown.
		if (currentMoney >= MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity)
		{
			RefillMoney.RefillMoneyCount.enabled = false;
			if (m_nRefillCount <= 0)
			{
				RefillMoney.RemainCount.text = MBText.refill_popup_free_count_max;
			}
			else
			{
				RefillMoney.RemainCount.text = string.Format(MBText.refill_popup_free_count, m_nRefillCount);
			}
			RefillMoney.RefillButton.isEnabled = false;
			MBUtil.SetTextMultiLabel(RefillMoney.m_labelPrice, MBText.refill_popup_free, Color.white, new Color32(0x55, 0x55, 0x55, 0xff));
			return;
		}
		// Below the threshold with refills left, the amount that one refill will grant is shown.
		if (m_nRefillCount > 0)
		{
			RefillMoney.RemainCount.text = string.Format(MBText.refill_popup_free_count, m_nRefillCount);
			RefillMoney.RefillMoneyCount.text = MBUtil.GetMoneyStringTwoLayer(m_dBasicCharge, false);
			return;
		}
		RefillMoney.RefillMoneyCount.enabled = false;
		RefillMoney.RemainCount.text = MBText.refill_popup_free_count_max;
	}

	public void OnClickRefillTooltip()
	{
		RefillTooltipObj.SetActive(!RefillTooltipObj.activeSelf);
	}

	public void OnClickRefillMoney()
	{
		// Zero remaining shows a failure message with the cooldown. A negative count does nothing
		// here, and a positive count sends the charge request.
		if (m_nRefillCount == 0)
		{
			string message = string.Format(MBText.refill_popup_fail, MBDesignData.refillMoneyResetData.game_money_cooltime);
			m_refillResultPopup = MBUIStateManager.Instance.PushRefillMoney(false, MBText.refill_popup_title, message, new Action(OnClickRefillClose), new Action(OnClickRefillClose), string.Empty, "emti_ryan_01");
			if (m_refillResultPopup != null)
			{
				UIPanel panel = m_refillResultPopup.GetComponent<UIPanel>();
				if (panel != null)
				{
					panel.depth = 1301;
					return;
				}
			}
		}
		else if (m_nRefillCount > 0)
		{
			MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncGameMoneyCharge(null));
		}
	}

	/// <summary>
	/// Uses one refill, shows the result, and then disables the refill button just as SetData does
	/// when the user is above the threshold.
	/// </summary>
	public void PostRefill()
	{
		m_nRefillCount--;
		if (m_nRefillCount <= 0)
		{
			m_nRefillCount = 0;
			RefillMoney.RemainCount.text = MBText.refill_popup_free_count_max;
		}
		else
		{
			RefillMoney.RemainCount.text = string.Format(MBText.refill_popup_free_count, m_nRefillCount);
		}
		RefillMoney.RefillButton.isEnabled = false;
		MBUtil.SetTextMultiLabel(RefillMoney.m_labelPrice, MBText.refill_popup_free, Color.white, new Color32(0x55, 0x55, 0x55, 0xff));
		MBTopInfomation.Instance.RefreshMoney();
		string message = string.Format(MBText.refill_popup_complet, MBUtil.GetMoneyStringTwoLayer(m_dBasicCharge, false));
		string countText = string.Format(MBText.refill_popup_refillcount_2, m_nRefillCount);
		// Confirming closes the result popup. In the wait room it then reloads server design data
		// and rebuilds the UI; elsewhere it only sends a status change when TCP is connected.
		m_refillResultPopup = MBUIStateManager.Instance.PushRefillMoney(true, MBText.refill_popup_title, message, new Action(OnClickRefillClose), () => {
			this.OnClickRefillClose();
			if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerDesignDataV2(new NetResponse(new Action<NetResponse>((result2) => {
					if (result2.isSuccess())
					{
						Scene040WaitRoom scene040WaitRoom = MBUtil.GetScene040WaitRoom();
						if (!MBNetworkTcpManager.Instance().IsConnected())
						{
							scene040WaitRoom.SettingUi(false);
						}
						else
						{
							scene040WaitRoom.SettingUi(false);
							MBNetworkTCP.SendReqStatusChange();
						}
					}
				}))));
			}
			else if (MBNetworkTcpManager.Instance().IsConnected())
			{
				MBNetworkTCP.SendReqStatusChange();
			}
			// Cleared on both confirm paths after the refill result is handled.
			MBSceneManager.Instance().m_bChannelChange = false;
		}, countText, "emti_jayg_01");
		if (m_refillResultPopup != null)
		{
			UIPanel panel = m_refillResultPopup.GetComponent<UIPanel>();
			if (panel != null)
			{
				// A higher NGUI panel depth draws the result popup above the shop panels.
				panel.depth = 1301;
			}
		}
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			// Turns touch back on for the main frame.
			MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		}
	}

	public void OnClickRefillClose()
	{
		// Assumes a result popup is open; both of its buttons route here.
		m_refillResultPopup.CloseStart();
		m_refillResultPopup = null;
	}
}
