/*
 * Shows a popup that sells a challenge ticket for gold or for game money, with each price, a
 * colour that shows whether it is affordable, and the buy limit. SetData picks the items and fills
 * the labels. Start calls SetData once and subscribes RefreshGold so that every gold change reruns
 * it; OnDestroy removes that subscription. Both buy handlers go through RequestBuyItem, which
 * checks the ticket cap and the buy history before sending the request. On success, its callback
 * merges the returned history into MBGlobal's challenge-ticket history list and calls SetData
 * again.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMCompetitionBuyTicket : MBBasicBtn1Popup
{
	public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_CompetitionTicket");

	[Header("[FMCompetitionBuyTicket]")]
	public UILabel m_lbPrice = null;
	public UILabel m_lbGameMoneyPrice = null;
	public UILabel m_lbBuyLimit = null;
	public UILabel m_lbOffGameMoneyPrice = null;
	public UILabel m_lbOffBuyLimit = null;
	public GameObject m_objBuyBtn = null;
	public GameObject m_objOffBuyBtn = null;

	/// <summary>
	/// Both are set only by SetData and are null until it runs, or when the shop list has no item
	/// of that price type; the buy handlers close the popup instead of buying in that case.
	/// </summary>
	private MBShopItem goldShopItem;
	private MBShopItem moneyShopItem;

	/// <summary>
	/// Set on entry to RequestBuyItem and cleared when the request is not sent or when its response
	/// arrives, so clicks made while a purchase is pending are ignored.
	/// </summary>
	private bool m_bBlockPurchase = false;
	/// <summary>
	/// Read only after a successful purchase: when true, confirming the result popup closes this
	/// popup whatever the ticket count is.
	/// </summary>
	private bool m_bIntentionToGamePlay = false;
	public bool IsIntentionToGamePlay { get { return m_bIntentionToGamePlay; } set { m_bIntentionToGamePlay = value; } }

	public void SetData()
	{
		goldShopItem = null;
		moneyShopItem = null;

		// Only the first item of each price type is kept; later items with the same price type are
		// ignored.
		List<MBShopItem> _arr = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.CHALLENGE_TICKET);
		for(int i = 0; i < _arr.Count; i++)
		{
			if(_arr[i].eTypePrice == MB_SHOP_TYPE_PRICE.GAME_MONEY &&
				moneyShopItem == null)
			{
				moneyShopItem = _arr[i];
			}
			else if(_arr[i].eTypePrice == MB_SHOP_TYPE_PRICE.GOLD &&
				goldShopItem == null)
			{
				goldShopItem = _arr[i];
			}
		}

		// The popup needs both items: if either is missing, the labels show N/A and the popup
		// closes itself, even when the other item exists.
		if(goldShopItem == null || moneyShopItem == null)
		{
			MBUtil.SetTextMultiLabel(m_lbPrice, "N/A");
			MBUtil.SetTextMultiLabel(m_lbGameMoneyPrice, "N/A");
			MBUtil.SetTextMultiLabel(m_lbOffGameMoneyPrice, "N/A");
			m_lbBuyLimit.text = string.Empty;
			m_lbOffBuyLimit.text = string.Empty;

			OnClickedClose();
			return;
		}

		MBUtil.SetTextMultiLabel(m_lbPrice, MBUtil.GetNumberTwoLayer(goldShopItem.dPrice));
		MBUtil.SetTextMultiLabel(m_lbGameMoneyPrice, MBUtil.GetMoneyStringTwoLayer(moneyShopItem.dPrice, false));
		MBUtil.SetTextMultiLabel(m_lbOffGameMoneyPrice, MBUtil.GetMoneyStringTwoLayer(moneyShopItem.dPrice, false));

		// The gold check adds StartItemPriceCon to the ticket price, while the game-money check
		// below uses the ticket price alone; for example, a price of 100 plus 20 is checked as
		// 120, and the label turns red if that is not affordable.
		double _dGoldPrice = goldShopItem.dPrice + FMStartItemManager.Instance().StartItemPriceCon;
		if(MBUtil.CheckForBuyV3(MB_SHOP_TYPE_PRICE.GOLD, _dGoldPrice) == false)
		{
			MBWidgetUtil.SetColor(m_lbPrice.gameObject, MBConstUI.GoldRedTextColor);
		}
		else
		{
			MBWidgetUtil.SetColor(m_lbPrice.gameObject, Color.white);
		}

		if(MBUtil.CheckForBuyV3(MB_SHOP_TYPE_PRICE.GAME_MONEY, moneyShopItem.dPrice) == false)
		{
			MBWidgetUtil.SetColor(m_lbGameMoneyPrice.gameObject, MBConstUI.GoldRedTextColor);
			MBWidgetUtil.SetColor(m_lbOffGameMoneyPrice.gameObject, MBConstUI.GoldRedTextColor);
		}
		else
		{
			MBWidgetUtil.SetColor(m_lbGameMoneyPrice.gameObject, Color.white);
			MBWidgetUtil.SetColor(m_lbOffGameMoneyPrice.gameObject, Color.white);
		}

		bool bIsFreeBuy = false;
		FMPackageItemHistory _history = GetHistory(moneyShopItem);
		// The limit comes from the game-money item only, and 0 means unlimited. With a limit of 3,
		// a bought count of 3 shows the off button and a count of 2 shows the buy button; a
		// missing history entry counts as 0.
		if(moneyShopItem.nBuyLimitCoutn == 0)
		{
			m_objBuyBtn.SetActive(true);
			m_objOffBuyBtn.SetActive(false);
			bIsFreeBuy = true;
		}
		else if(moneyShopItem.nBuyLimitCoutn <= (_history == null ? 0 : _history.nBuyCnt))
		{
			m_objBuyBtn.SetActive(false);
			m_objOffBuyBtn.SetActive(true);
		}
		else
		{
			m_objBuyBtn.SetActive(true);
			m_objOffBuyBtn.SetActive(false);
		}

		if(bIsFreeBuy)
		{
			m_lbBuyLimit.text = MBText.shop_package_sub_unlimited;
		}
		else
		{
			// The format gets the limit, the bought count and the limit again as its three
			// arguments.
			m_lbBuyLimit.text = string.Format(MBText.competition_buy_ticket_type2_limit
												, moneyShopItem.nBuyLimitCoutn
												, (_history == null ? 0 : _history.nBuyCnt)
												, moneyShopItem.nBuyLimitCoutn);
		}

		// The off-state label always gets the limited text, even when the limit is 0.
		m_lbOffBuyLimit.text = string.Format(MBText.competition_buy_ticket_type2_limit
													, moneyShopItem.nBuyLimitCoutn
													, (_history == null ? 0 : _history.nBuyCnt)
													, moneyShopItem.nBuyLimitCoutn);
	}

	protected override void Start()
	{
		SetData();

		// RefreshGold ignores its int argument; any gold change reruns all of SetData.
		MBUserInfo.Instance.nGold.m_onChangeDelegate += RefreshGold;

		// The top back button stays hidden while this popup is open; OnDestroy shows it again.
		MBTopInfomation.Instance.SetBackButton(false);

		base.Start();
	}

	void OnDestroy()
	{
		MBUserInfo.Instance.nGold.m_onChangeDelegate -= RefreshGold;

		MBTopInfomation.Instance.SetBackButton(true);
	}


	public void RefreshGold(int n)
	{
		SetData();
	}

	public void OnClickedClose()
	{
		CloseStart();
	}

	public void OnClickedBuyGold()
	{
		if(goldShopItem == null)
		{
			onCloseStart();
			return;
		}

		RequestBuyItem(goldShopItem);
	}

	public void OnClickedBuyGameMoney()
	{
		if(moneyShopItem == null)
		{
			onCloseStart();
			return;
		}

		RequestBuyItem(moneyShopItem);
	}

	/// <summary>
	/// Refuses a null item, and refuses any item once the design data's ticket count has reached
	/// max_ticket. An nBuyType of 0 skips the history check. Otherwise the count from the history
	/// entry with the same nID is used (the last match wins), and the item is refused when that
	/// count has reached nBuyLimitCoutn.
	/// </summary>
	bool isPossibleItemBuy(MBShopItem item)
	{
		if(item == null)
		{
			return false;
		}

		int _currentTicketCount = MBDesignData.m_CompetitionDesign.challenge_ticket;
		int _maxTicketCount = MBDesignData.m_CompetitionDesign.max_ticket;
		if(_currentTicketCount >= _maxTicketCount)
		{
			return false;
		}

		List<FMPackageItemHistory> _historyList = MBGlobal.Instance().mListChallengeTicketHistory;

		int _buyType = item.nBuyType;
		int _buyLimitCount = item.nBuyLimitCoutn;
		int _currentBuyHistory = 0;

		if(_buyType == 0)
			return true;
		for(int i = 0; i < _historyList.Count; ++i)
		{
			if( _historyList[i].nID == item.nID )
				_currentBuyHistory = _historyList[i].nBuyCnt;
		}

		if(_currentBuyHistory >= _buyLimitCount ) // 한도 초과?
			return false;

		return true;
	}

	/// <summary>
	/// Returns the first history entry whose nID matches, or null when none does.
	/// </summary>
	FMPackageItemHistory GetHistory(MBShopItem item)
	{
		List<FMPackageItemHistory> _historyList = MBGlobal.Instance().mListChallengeTicketHistory;
		for(int i = 0; i < _historyList.Count; ++i)
		{
			if( _historyList[i].nID == item.nID ) return _historyList[i];
		}

		return null;
	}

	void RequestBuyItem(MBShopItem shopItem)
	{
		if(m_bBlockPurchase)
			return;
		
		m_bBlockPurchase = true;

		if(isPossibleItemBuy(shopItem))
		{
			BuyItemResponse _BuyResponse = new BuyItemResponse();
			// Runs when the server answers. On success it plays the buy sound, updates state, then
			// refreshes the competition scene and this popup. On both success and failure it shows
			// a result popup and clears the purchase block.
			_BuyResponse.onDone = delegate(NetResponse result)
			{
				if(result.isSuccess())
				{
					MBSoundManager.Instance().PlayOneShot("buy_item");

					if(shopItem.isChallengeTicket)
					{
						for(int i=0 ; i < result.retdata["user_history"].Count ; i++)
						{
							SimpleJSON.JSONNode	_json = result.retdata["user_history"][i];
							FMPackageItemHistory _history =  new FMPackageItemHistory(_json);

							if ( _history.nID == shopItem.nID )
							{
								// update local
								bool _bFoundHis = false;
								// Every local entry with this nID takes the server's lAddTime and
								// nBuyCnt; the entry is appended only when no local entry matches,
								// so the next limit check and SetData see the new count.
								for(int j = 0; j < MBGlobal.Instance().mListChallengeTicketHistory.Count; ++j )
								{
									if( MBGlobal.Instance().mListChallengeTicketHistory[j].nID == _history.nID )
									{
										MBGlobal.Instance().mListChallengeTicketHistory[j].lAddTime = _history.lAddTime;
										MBGlobal.Instance().mListChallengeTicketHistory[j].nBuyCnt	= _history.nBuyCnt;
										_bFoundHis = true;
									}
								}

								// add local
								if( _bFoundHis == false )
									MBGlobal.Instance().mListChallengeTicketHistory.Add( _history );
							}
						}

						//추가 지급처리 결과가 행아웃으로 왔을 경우
						if( null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0 )
						{
							for(int i = 0; i < result.retdata["excute_item"].Count ; ++i)
							{
								SimpleJSON.JSONNode json = result.retdata["excute_item"][i];
								// A send_mail value of 0 sets the user amount for that item type
								// right away; a value of 1 only starts a new request for the total
								// mail count.
								if (json["send_mail"].AsInt == 0)
								{
									MBUserInfo.Instance.SetAmount((MB_SHOP_TYPE_ITEM)json["item_type"].AsInt, json["item_amount"].AsDouble);
								}
								else if (json["send_mail"].AsInt == 1)
								{
									MBGlobal.Instance().m_MainFrame.StartCoroutine( MBNetworkHTTP.Instance().RequestFuncTotalMailCount(null) ) ;
								}
							}
						}

					}

					if(MBUtil.GetScene030Competition() != null)
					{
						MBUtil.GetScene030Competition().UpdateUI();
					}

					SetData();
				}

				MBBasicBtn1Popup _popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty,
				                                   result.isSuccess() ? 
				                                           string.Format(MBText.competition_buy_ticket_success, shopItem.sName)
				                                           : string.Format(MBText.competition_shop_buy_fail_new, shopItem.sName),
				                                   true);

				_popup.m_onBtn0 = delegate()
				{
					if(result.isSuccess())
					{
						if(IsIntentionToGamePlay)
						{
							OnClickedClose();
						}
						else
						{
							// When the intention flag is false, the popup closes after a purchase
							// only if that purchase brought the ticket count to max_ticket, so the
							// player can keep buying until then.
							int _currentTicketCount = MBDesignData.m_CompetitionDesign.challenge_ticket;
							int _maxTicketCount = MBDesignData.m_CompetitionDesign.max_ticket;
							if(_currentTicketCount >= _maxTicketCount)
							{
								OnClickedClose();
							}
						}
					}
				};

				m_bBlockPurchase = false;
			};

			// Both currencies are checked against the price plus StartItemPriceCon; when the check
			// fails, no request is sent and this method clears the block without showing a
			// message.
			if(MBUtil.CheckForBuy(shopItem.eTypePrice, shopItem.dPrice + FMStartItemManager.Instance().StartItemPriceCon))
				MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, _BuyResponse));
			else
				m_bBlockPurchase = false;
		}
		else
		{
			// The cap message is shown only when the ticket count has reached max_ticket; every
			// other refusal, including a reached buy limit or a null item, gets the generic
			// failure message.
			if(MBDesignData.m_CompetitionDesign.challenge_ticket >= MBDesignData.m_CompetitionDesign.max_ticket)
			{
				MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_buy_ticket_max, MBText.button_Confirm,
															 MBConstUI.BtnType.Ok, 34, false, true, false);
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.competition_shop_buy_fail_none, MBText.button_Confirm,
										    MBConstUI.BtnType.Ok, 34, false, true, false);
			}

			m_bBlockPurchase = false;
		}
	}
}
