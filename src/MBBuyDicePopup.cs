/*
 * Asks the player to confirm buying a dice with gold or gems. SetData fills the text, shows one
 * price button and wires it by method name to BuyDiceByGold or BuyDiceByGem. Each buy method first
 * checks the balance: a shortfall opens a dialog that leads to the shop, and otherwise it sends
 * one open request. The popup closes when that request's response reports done.
 */
using UnityEngine;

public class MBBuyDicePopup : MBPopupLayer {
	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_DiceBuy";



	public UILabel m_contents;

	public UIButton m_GemBT;
	public UILabel m_priceGem;

	/// <summary>
	/// Shows the buy mode label, such as instant buy or fast buy.
	/// </summary>
	public UILabel m_buyKind;	// 즉시 바로 구매, 빠른 구매등...

	public UIButton m_GoldBT;
	public UILabel m_priceGold;

	private MBDiceData m_diceData;
	private NetResponse m_callback;
	private bool m_isClicked;

    public override void OnBackground()
    {
        base.OnBackground();

        CloseStart();
    }

    protected override void Start ()
    {
		base.Start ();
    }

	public void SetData(bool isGold, MBDiceData diceData, NetResponse callback)
	{
		m_contents.text = string.Format (MBText.dice_buy, diceData.m_strName);
		m_diceData = diceData;
		m_callback = callback;
		// Closes this popup when the purchase response completes.
		m_callback.onDone += OnClickClose;

        // Old delegates are cleared so that repeated SetData calls do not stack several buy
        // handlers on one button.
        m_GemBT.onClick.Clear ();
		m_GoldBT.onClick.Clear ();

		m_GoldBT.gameObject.SetActive (isGold);
		m_GemBT.gameObject.SetActive (!isGold);
		if (isGold) {
			m_priceGold.text = m_diceData.m_nPrice_ByGold.ToString ();
			// The delegate is bound by method name, so renaming BuyDiceByGold breaks this button
			// silently.
			m_GoldBT.onClick.Add (new EventDelegate (this, "BuyDiceByGold"));
		} else {
			m_priceGem.text = m_diceData.m_nPrice.ToString ();
			m_GemBT.onClick.Add (new EventDelegate (this, "BuyDiceByGem"));

			// A completed dice mission shows the plain buy label; otherwise the label offers a
			// fast buy.
			MBDiceMission mission = MBUserInfo.Instance.DiceMissionList [m_diceData.m_mission_id];
			if (mission != null && mission.IsComplete)
				m_buyKind.text = MBText.button_buy;
			else
				m_buyKind.text = MBText.shop_dice_fast_buy1;
		}
	}

	public void OnClickClose(NetResponse res = null)
	{
		CloseStart ();
	}

	// 빠른 구매 (젬 사용으로 구매)
	public void BuyDiceByGem()
	{
		// The balance is checked before m_isClicked is set, so a failed check leaves the popup
		// free to buy later.
		if (MBUserInfo.Instance.nDiamond.Val < m_diceData.m_nPrice)
		{
			// 젬 부족 팝업 띄워서 젬구매로 이동하도록..
			MBDialog dialog = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel (
                MBText.popup_lack_dia_title, MBText.popup_lack_dia_text, true);
            dialog.m_onBtn0 = () =>
            {
                Scene400Store1.GoGemShop(true, true, m_diceData.m_nPrice);
            };
        }
		else
		{
            // m_isClicked is never reset, so each popup instance sends at most one purchase
            // request.
            if (m_isClicked)
                return;
            m_isClicked = true;

			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceOpen(
				m_diceData.m_nId, m_diceData.m_ePriceType, m_diceData.m_nPrice, m_callback));
		}
	}

	// 골드로 구매
	public void BuyDiceByGold()
	{
		// Gold purchases use their own price and price type, separate from the gem fields.
		if (MBUserInfo.Instance.nGold.Val < m_diceData.m_nPrice_ByGold)
		{
			// 골드 부족 팝업 띄워서 골드구매로 이동하도록..
			MBDialog dialog = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel (
                MBText.popup_lack_gold_title, MBText.popup_lack_gold_text, true);
            dialog.m_onBtn0 = () =>
            {
                Scene400Store1.GoGoldShop(true, true);
            };
        }
		else{
			if (m_isClicked)
				return;
			m_isClicked = true;

			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDiceOpen(
				m_diceData.m_nId, m_diceData.m_ePriceTypeByGold, m_diceData.m_nPrice_ByGold, m_callback));
		}
	}
}
