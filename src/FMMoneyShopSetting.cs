/*
 * Runs a quantity picker for buying game money from the shop. SetInfo stores the unit money, unit
 * price and currency, resets the count to 1 and draws the panel. The left and right handlers step
 * the count between 1 and 9, and UpdateContens redraws the labels after each change. Raising the
 * count first checks that the player's diamonds or gold cover the cost, and that current money
 * plus safe money plus the purchase stays within the design maximum. Confirm sends one buy
 * request, and its callback closes the panel and runs the stored action.
 */
using UnityEngine;

public class FMMoneyShopSetting : MonoBehaviour {

	/// <summary>
	/// Set on confirm and cleared in the response callback or by SetInfo, so taps while a request
	/// is pending are ignored.
	/// </summary>
	private bool m_bPushConfirm = false;

	private int m_nitemCnt;
	private double m_dDefaultMoney = 0;
	private MBShopItem m_shopItem;
	private MB_SHOP_TYPE_PRICE m_ePriceType;
	private double m_dPrice = 0;

	public UILabel m_labelMoney;
	public UILabel m_labelPrice;
	private UISprite m_sprBackGround;

	public GameObject m_objLeftBtn;
	public GameObject m_objRightBtn;

	public System.Action m_confirmAction;
	

	/// <summary>
	/// Applies the same two checks as OnclickedRight to the next count; a failing check also pushes
	/// its popup.
	/// </summary>
	bool RightBtnMoneyCheck() {
		
		bool _result = true;
		
		if(false == CheckBuyItem(m_nitemCnt+1)) {
			_result = false;
		}

		if (true == CheckMaxMoney(m_nitemCnt+1)) {
			_result = false;
		}
		return _result;
	}

	public void OnclickedRight() {

		// The count's upper bound, matching where UpdateContens hides the right button.
		if (9 == m_nitemCnt) {
			return;
		}

		if(false == CheckBuyItem(m_nitemCnt+1)) {
			return;
		}

		if (true == CheckMaxMoney(m_nitemCnt+1)) {
			return;
		}
		
		m_nitemCnt++;

		UpdateContens();
	}	
	
	public void OnclickedLeft() {

		if (1 == m_nitemCnt) {
			return;
		}

		m_nitemCnt--;

		UpdateContens();
	}
	
	
	public void OnclickedConfirm() {
		
		if (true == m_bPushConfirm) {
			return;
		}
		
	
		m_bPushConfirm = true;

		
		// Runs on every response. Only on success does it reload design data in the wait room,
		// refresh the parent popup and show the success message. The flag reset, panel close and
		// stored action happen either way.
		System.Action<NetResponse> cfn = delegate(NetResponse result) {
		
			if( result.isSuccess() )
			{
				
				if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM )
				{
					 
					MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerDesignDataV2(
						new NetResponse(delegate(NetResponse result2) 
					{
						if( result2.isSuccess() )
						{
							Scene040WaitRoom _040 = MBUtil.GetScene040WaitRoom();
							if( MBNetworkTcpManager.Instance().IsConnected() == true )
							{
								_040.SettingUi(false); 
								MBNetworkTCP.SendReqStatusChange();
							}
							else
							{
								_040.SettingUi(false); 
							}
						}
					})));
				}
				
				base.gameObject.GetComponentInParent<FMPopupMoneyShop>().SetData(false);
				
				
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(
					string.Empty,
					MBText.shop_popup_success,
					2
				); 
			}

	

			
			m_bPushConfirm = false;
			base.gameObject.SetActive(false);

			if( null != m_sprBackGround )
				m_sprBackGround.depth = 0;
			

			if (null != m_confirmAction) {
				m_confirmAction();
			}
		};
		
	
		
		
		StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMoneyShopBuyItem(m_shopItem, MB_SHOP_POSITION.MONEYSHOP, m_nitemCnt, new BuyItemResponse(){onDone = cfn}));
	}

	public void OnclickedCancel() {
		base.gameObject.SetActive(false);
		
		if( null != m_sprBackGround )
			m_sprBackGround.depth = 0;
	}
	
	/// <summary>
	/// Returns true when the purchase would exceed the cap. Example: unit money 1000, count 3,
	/// money 500, safe money 200 gives 3000 + 700 = 3700, which is compared with
	/// m_ingameGetMoneyMax.
	/// </summary>
	public bool CheckMaxMoney(int _itemCnt) {
		
		bool _result = false;

		double _prevMoney = 0;
		double _prevSafeMoney = 0;
		
		_prevMoney = MBUserInfo.Instance.dGame_Money;
		_prevSafeMoney = MBUserInfo.Instance.dGame_Safe_Money;
		
		double _prevTotalMoney = 0;
		_prevTotalMoney = _prevMoney + _prevSafeMoney;
		
		double _curMoney = 0;
		
		_curMoney = m_dDefaultMoney * _itemCnt;
		
		double _totalMoney = _curMoney + _prevTotalMoney;

				
		if (_totalMoney > MBDesignData.m_ingameGetMoneyMax) {
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(
				string.Empty,
				string.Format(MBText.refill_popup_max, MBDesignData.m_ingameGetMoneyMax),
				2
			);

			_result = true;			
		}

		return _result;
	}
	
	/// <summary>
	/// A count of 0 means the current count. Example: price 50 and count 4 need 200, so holding 150
	/// fails. For a price type other than diamond or gold, the balance stays 0, so any positive
	/// cost fails.
	/// </summary>
	public bool CheckBuyItem(int _itemCnt = 0)
	{	
		bool _result = true;
		int _result1 = 0;
		int _result2 = 0;
	
		if (0 == _itemCnt) {
			_result2 = m_nitemCnt;
		}
		else {
			_result2 = _itemCnt;
		}
	
		switch (m_ePriceType)
		{
			case MB_SHOP_TYPE_PRICE.DIAMOND:	
				_result1 = MBUserInfo.Instance.nDiamond.Val;
				break;
			case MB_SHOP_TYPE_PRICE.GOLD:
				_result1 = MBUserInfo.Instance.nGold.Val;
				break;	
		}

		if(_result1 < _result2 * m_dPrice)
		{
		
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(
				string.Empty,
				string.Format(MBText.popup_none_text_gold, MBDesignData.m_ingameGetMoneyMax),
				2
			);

			_result = false;
	
		}
		
		return _result;
	}

	 

	void UpdateContens() {
		
		// Both buttons are shown first, then hidden at the count's bounds.
		if( null != m_objLeftBtn )
				m_objLeftBtn.SetActive(true);
		
		if( null != m_objRightBtn )
				m_objRightBtn.SetActive(true);
		
		
		if (1 == m_nitemCnt) {
			if( null != m_objLeftBtn )
				m_objLeftBtn.SetActive(false);
			
			
		}
		else 
		{
			if( null != m_objLeftBtn )
				m_objLeftBtn.SetActive(true);
		}
		
		if( 9 == m_nitemCnt )
		{
			if( null != m_objRightBtn )
				m_objRightBtn.SetActive(false);
		}
		
		
		// The labels show totals for the whole count, not unit values.
		m_labelMoney.text = MBUtil.GetMoneyStringTwoLayer(m_dDefaultMoney * m_nitemCnt, false);

		string _str = string.Format(MBText.text_buy_gamemoney, m_nitemCnt * m_dPrice);

		m_labelPrice.text = _str;
		
	}
	

	public void SetInfo(int _itemId, double _defaultMoney, MB_SHOP_TYPE_PRICE _priceType, double _dPrice, MBShopItem _shopItem, UISprite _sprBackGround, System.Action _action) {
		m_dDefaultMoney = _defaultMoney;
		m_ePriceType = _priceType;
		m_dPrice = _dPrice;
		// Each opening starts at one item with no confirm pending.
		m_nitemCnt = 1;
		m_bPushConfirm = false;
		m_shopItem = _shopItem;
		m_sprBackGround = _sprBackGround;
		m_confirmAction = _action;
		
		UpdateContens();
	}
}
