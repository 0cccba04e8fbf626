/*
 * Drives the UI of one shop entry. It holds an MBShopItem given by SetShopItem, plus rebuy and
 * chain-pricing state sent by the server, and UpdateShopInfo repaints the title, description,
 * bonus, amounts, price and buttons from them. SetPrice and _UpdatePriceTextColor pick the shown
 * and checked price, using a day-event value or a cached temporary sale for card packs and for
 * types in the 14000 range. Update polls every frame to refresh the free-pack timer, the
 * affordability colour and the expiry of event bonuses, and repaints when an event ends. A
 * purchase runs BuyItem, then showBuyPopup, then an optional ConfirmPopup, then requestBuyItem,
 * whose response replaces the pricing fields before a repaint and the result callbacks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

/// <summary>
/// SetShopItem and the title and description format strings must be assigned before UpdateShopInfo
/// runs. Most view references are optional and are checked before use. m_labelPrice is read
/// directly by the price colouring, FreePriceSet and the non-cash price paths, so any entry that
/// reaches those paths needs it assigned.
/// </summary>
public class MBShopInfomation : MonoBehaviour
{
	/// <summary>
	/// Invoked at the end of requestBuyItem with the server response, only when the purchase
	/// succeeded, and after that call's own onResult.
	/// </summary>
	public Action<BuyItemResponse> onResultBuy;
	
	/// <summary>
	/// When set, UpdateShopInfo shows the product info's price string instead of calling SetPrice,
	/// and the rebuy and chain banners are skipped.
	/// </summary>
	public bool isInAppItem = false;
	/// <summary>
	/// When set, a successful purchase of anything other than a card pack pushes a success popup
	/// whose title is built from strTitleFormat.
	/// </summary>
	public bool showSuccess = false;

	public MB_SHOP_TYPE_ITEM shopTypeItem;

	public UISprite m_sprPriceType;

	/// <summary>
	/// Child index is the MB_SHOP_TYPE_PRICE value cast to int. It is hidden for cash prices and
	/// free packs, and shown again for other paid currencies.
	/// </summary>
	public MBUISelector m_iconSelector;
	public UILabel m_labelBonus;
	public UILabel m_labelDesc;
	public UILabel m_labelPrice;
	public UISprite m_sprPriceBg;
	public UILabel m_labelTitle;
	public UILabel m_labelAmount;
	public UILabel m_labelTotalAmount;
	public UILabel m_labelTotalAmountUnit;
	public UILabel m_labelBuyFreeTime;
	public UILabel m_labelBuyFreeCount;
	public UILabel labelRebuyPriceSale;

	public UILabel labelRebuyPriceSale_new;

	public GameObject m_objBtnDone;
	public GameObject m_objBuy;
	public GameObject m_objBuyFree;
	public GameObject m_objButtonShop;

	/// <summary>
	/// Gates the buy and free-buy objects on every repaint. UpdateShopInfo turns it off once the
	/// chain reaches its last step with zero points, and only an external write turns it back on.
	/// </summary>
	[HideInInspector] public bool visibleBuyButton = true;
	[HideInInspector] public bool visibleShopButton = true;
	public bool useBBCodeForTitle = true;
	
	public MBUIBinder m_binderDayEventCharacterPackChance;

	public UILabel m_lbNewPackageInfo = null;

	[Header("[ShopEvent]")]
	public GameObject m_objBonusEventParent = null;
	public GameObject m_objEventTag = null;
	public UILabel m_labelBefore = null;
	public UILabel m_labelAfter = null;

	[HideInInspector] public MBShopItem shopItem;
	/// <summary>
	/// Server rebuy price. When positive and next_price is not, it replaces nPrice for display,
	/// colour and purchase, and it enables the discount banner.
	/// </summary>
	[HideInInspector] public int rebuyPrice = 0;
	[HideInInspector] public int index = 0;
	/// <summary>
	/// Unix seconds when the next free pack arrives. A value of 0 or less hides the timer label.
	/// </summary>
	[HideInInspector] public long nextAddTime = 0;

	/// <summary>
	/// Format strings with a {0} slot that receives the formatted count. The _premium variants are
	/// used when shopItem.isPremium is true.
	/// </summary>
	[HideInInspector] public string strTitleFormat;
	[HideInInspector] public string strTitleFormat_premium;
	[HideInInspector] public string strDescFormat;
	[HideInInspector] public string strDescFormat_premium;
	[HideInInspector] public string strBonusFormat;

	/// <summary>
	/// Null means a plain entry. Con and Ruby turn on the day-event bonus display and its expiry
	/// polling. Any non-Null value keeps IsEventBonus unchanged when SetPrice shows a plain price
	/// for other item types.
	/// </summary>
	[HideInInspector] public Scene40xStoreCurrency.FM_ShopPosType ShopPos = Scene40xStoreCurrency.FM_ShopPosType.Null;
	/// <summary>
	/// Chain state copied from the last buy response. next_price overrides every other price,
	/// next_pt and max_sale_pt feed the chain banner text, and next_repeat_cnt compared with
	/// max_order_number decides whether the last step is reached.
	/// </summary>
	[HideInInspector] public int next_price;
	[HideInInspector] public int next_pt;
	[HideInInspector] public int next_repeat_cnt;
	[HideInInspector] public int max_order_number;
	[HideInInspector] public int max_sale_pt;
	/// <summary>
	/// Unix-second window from the server, used only when both ends are non-zero. Outside it,
	/// BuyItem refuses; inside it, the rebuy discount flag is sent and rebuy card packs get a sale
	/// strike.
	/// </summary>
	[HideInInspector] public double starttime;
	[HideInInspector] public double endtime;
	public MBBasicBtn1Popup m_RebuyEventFinishPopup = null;

	private GameObject m_objSale;
	/// <summary>
	/// Outline colour captured from m_labelPrice in Awake. It is restored whenever the price
	/// becomes affordable again after being shown in the red pair.
	/// </summary>
	public Color m_orgOutlineColor;

	public GameObject m_buyButton = null;
	public GameObject m_buyButton_off = null;
	public GameObject m_loaingImg = null;
	public UITexture m_texPackageImg = null;
	public UIButton m_buyBT = null;
	public MBPopupLayer m_systemPopup = null;

	[Header("[Nation Item]")]
	public GameObject m_goNationBuyInfo_on = null;
	public UILabel m_lbNationBuyInfo_on = null;
	public GameObject m_goNationBuyInfo_off = null;
	public UILabel m_lbNationBuyInfo_off = null;

	public UILabel m_lbSkillCount = null;

	[Header("[Item Icon Img]")]
	public UISprite m_sprIconImage = null;

	[Header("[VIP]")]
	public GameObject m_objVIP = null;
	public GameObject m_objOffVIP = null;
	public UILabel m_labelVIPbonus = null;
	public UILabel m_labelOffVIPbonus = null;

	/// <summary>
	/// ShpoInfo location check. 상점정보에 용도를고려해서 가격표시 폰트색갈들 변경
	/// </summary>
	public bool m_bUseGoldRedText = true;

	private bool m_isEventBonus = false;
	/// <summary>
	/// Also gates _UpdateEventBonusCheck, so setting it true starts per-frame expiry polling for
	/// this entry.
	/// </summary>
	public bool IsEventBonus
	{
		get
		{
			return m_isEventBonus;
		}

		set
		{
			// Writes and logs only on an actual change, so the repeated assignments from Update
			// and SetPrice do not flood the log.
			if (m_isEventBonus != value)
			{
				m_isEventBonus = value;
				Debug.Log("### isEventBonus == " + m_isEventBonus);
			}
		}
	}

	/// <summary>
	/// Day event remembered by SetEventBonus for Con and Ruby slots so that _UpdateEventBonusCheck
	/// can poll it. While it is null, the Con and Ruby expiry check never fires.
	/// </summary>
	private FMDayEvent m_EventBonus = null;

	#region UnityFunction
	/// <summary>
	/// Subscribes to both global free-pack counters so any change repaints through
	/// OnChangeFreePackAmount. OnDestroy removes the same handlers so the counters stop calling
	/// into a destroyed component. The outline colour is cached here before anything recolours the
	/// label.
	/// </summary>
	void Awake()
	{
		MBGlobal.Instance().nBuildingFreePack.m_onChangeDelegate += OnChangeFreePackAmount;
		MBGlobal.Instance().nCharacterFreePack.m_onChangeDelegate += OnChangeFreePackAmount;
		if (null != m_labelPrice)
		{
			m_orgOutlineColor = m_labelPrice.effectColor;
		}
		if (null != m_buyButton)
		{
			m_buyButton.SetActive(true);
		}
		if (null != m_buyButton_off)
		{
			m_buyButton_off.SetActive(false);
		}
	}
	void OnDestroy()
	{
		MBGlobal.Instance().nBuildingFreePack.m_onChangeDelegate -= OnChangeFreePackAmount;
		MBGlobal.Instance().nCharacterFreePack.m_onChangeDelegate -= OnChangeFreePackAmount;
	}

	/// <summary>
	/// Three polls run each frame. The colour writes and IsEventBonus changes inside them happen
	/// only on a difference, so steady frames mostly just compare values.
	/// </summary>
	void Update()
	{
		UpdateNextAddTime();
		_UpdatePriceTextColor();

		_UpdateEventBonusCheck();
	}
	#endregion



	/// <summary>
	/// Skipped while any scene state is on the manager's stack unless force is set, which
	/// UpdateShopInfo uses. Remaining seconds are clamped at zero: with nextAddTime 1000 and now
	/// 1090 the label shows zero time, not minus 90.
	/// </summary>
	public void UpdateNextAddTime(bool force = false)
	{
		if (MBUIStateManager.Instance.m_sSceneState.Count > 0 && !force)
		{
			return;
		}
		long nSecTimeRemain = nextAddTime - MBUtil.UnixTimeNow();
		if (nSecTimeRemain < 0)
		{
			nSecTimeRemain = 0;
		}

		// Visibility is decided before the early exits, so clearing nextAddTime to 0 hides the
		// label even though the text is no longer rewritten.
		if (m_labelBuyFreeTime != null)
			m_labelBuyFreeTime.gameObject.SetActive(nextAddTime > 0);

		if (m_labelBuyFreeTime == null)
			return;
		if (nextAddTime <= 0)
			return;

		string strTime = MBUtil.TimestampToLangStr(nSecTimeRemain, true, true, false);
		string strText = string.Format(MBText.shop_remaintime, strTime);
		m_labelBuyFreeTime.text = strText;


	}

	//! 무료 카드/건물 카드 좌표 조정
	public void FreePriceSet()
	{
		// Turns the price area into the free label: centred text at a fixed offset, no currency
		// icon, event balloons and sale strike hidden. UpdateShopInfo calls it after the price has
		// been set, so it overrides whatever SetPrice drew.
		if(m_labelPrice != null)
		{
			MBUtil.SetTextMultiLabel(m_labelPrice, MBText.shop_cardpack_button_buy_free);
		}

		m_labelPrice.gameObject.SetActive(true);
		m_labelPrice.transform.localPosition = new Vector3(0, 10);
		m_iconSelector.gameObject.SetActive(false);
		MBUtil.HideAllEventTextBalloon_Landmark_Friends(transform);

		// sale 개념으로 이동하면서 슬래쉬 표시변경.
		MBUtil.HideEventSalePrice(transform);
	}

	public void SetItemIconImage()
	{
		if(shopItem != null)
		{
			string strSpriteName = string.Empty;
			// strBuyImgUrl is used as a sprite name only when it is a bare name: non-empty, not
			// "0" and not an http or https address. Otherwise the current sprite is left as it is.
			if (!string.IsNullOrEmpty(shopItem.strBuyImgUrl) && shopItem.strBuyImgUrl != "0" && !shopItem.strBuyImgUrl.Contains("http://") && !shopItem.strBuyImgUrl.Contains("https://"))
			{
				strSpriteName = shopItem.strBuyImgUrl;
			}

			if (m_sprIconImage != null && !string.IsNullOrEmpty(strSpriteName))
			{
				m_sprIconImage.spriteName = strSpriteName;
			}
		}
		
	}

	public void SetPriceType(MB_SHOP_TYPE_PRICE type)
	{
		if (m_iconSelector != null)
		{
			m_iconSelector.SetActiveUI((int)type);
		}
	}

	/// <summary>
	/// text is a format whose {0} gets the formatted amount, for example a format of "{0} coins"
	/// with amount 1200 and the group separators that NumberFormat adds. A null text hides the
	/// label.
	/// </summary>
	public void SetDescription(string text, int amount = 0)
	{
		if (m_labelDesc != null)
		{
			if (text == null || text.Length < 0)
			{
				m_labelDesc.gameObject.SetActive(false);
			}
			else
			{
				m_labelDesc.gameObject.SetActive(true);
				m_labelDesc.text = string.Format(text, MBUtil.NumberFormat(amount));
			}
		}
	}

	/// <summary>
	/// Cash prices get a colour-tagged prefix and are anchored inside m_sprPriceBg. Non-cash prices
	/// are resolved against day events, the chain-sale window and MBShopPopup.TempSaleDataDic, and
	/// these paths also set IsEventBonus. It ends with _UpdatePriceTextColor so the colour matches
	/// the new price at once.
	/// </summary>
	public void SetPrice(int price, bool isCash)
	{
		if (isCash)
		{
			string strPrice = string.Empty;

			{
				// NGUI colour tags wrap the prefix and the number. A price of 0 replaces the whole
				// string with empty.
				strPrice = string.Format("[fdd900ff]\\ [ffffffff]{0}", MBUtil.NumberFormat(price));
				if (m_labelPrice != null)
				{
					if (price == 0)
					{
						strPrice = string.Empty;
					}

					m_iconSelector.gameObject.SetActive(false);
					// Monthly items keep whatever price text the label already has. The anchors
					// below are still applied.
					if (!shopItem.isMonthlyItem)
					{
						MBUtil.SetTextMultiLabel(m_labelPrice, strPrice);
					}

					Vector3 orgPos = m_labelPrice.gameObject.transform.localPosition;
					m_labelPrice.gameObject.transform.localPosition = new Vector3(0, orgPos.y, orgPos.z);

					// Package and non-package items use identical left, right and bottom anchors
					// to the background sprite. Only the top inset differs: -20 for normal items,
					// -55 for packages.
					if (!shopItem.isPackageItem)
					{
						if (m_sprPriceBg != null)
						{
							m_labelPrice.leftAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.leftAnchor.relative = 0.0f;
							m_labelPrice.leftAnchor.absolute = 10;
							m_labelPrice.rightAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.rightAnchor.relative = 1.0f;
							m_labelPrice.rightAnchor.absolute = -10;
							m_labelPrice.bottomAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.bottomAnchor.relative = 0.0f;
							m_labelPrice.bottomAnchor.absolute = 35;
							m_labelPrice.topAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.topAnchor.relative = 1.0f;
							m_labelPrice.topAnchor.absolute = -20;
						}
					}
					else
					{
						if (m_sprPriceBg != null)
						{
							m_labelPrice.leftAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.leftAnchor.relative = 0.0f;
							m_labelPrice.leftAnchor.absolute = 10;
							m_labelPrice.rightAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.rightAnchor.relative = 1.0f;
							m_labelPrice.rightAnchor.absolute = -10;
							m_labelPrice.bottomAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.bottomAnchor.relative = 0.0f;
							m_labelPrice.bottomAnchor.absolute = 35;
							m_labelPrice.topAnchor.target = m_sprPriceBg.transform;
							m_labelPrice.topAnchor.relative = 1.0f;
							m_labelPrice.topAnchor.absolute = -55;
						}
					}
				}
			}
		}
		else //건물카드 랜마 캐쉬건물카드
		{
			// Card packs with a day event for this shop id show the passed price struck through
			// and the event Value as the price. This applies only while one of the five building
			// or character shop events is available.
			if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK ||
				shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
			{
				bool isDayEventPrice = false;

				FMDayEvent dayEvent = FMDayEvent.GetDayEventByShopId(shopItem.nID);
				if (dayEvent != null)
				{
					// 데이 이벤트일 떄는 Normal 또는 Premium 건물 뽑기 인것...만 적용한다.
					if (FMDayEvent.isAvalibleNormalBuildingShop() ||
						FMDayEvent.isAvaliblePrimiumBuildingShop() ||
						FMDayEvent.isAvalibleLuxuryBuildingShop() ||
						FMDayEvent.isAvalibleNormalCharShop() ||
						FMDayEvent.isAvaliblePrimiumCharShop())
					{
						MBUtil.SetEventSalePrice(m_labelPrice.transform.parent, price);

						if (m_labelPrice != null)
							MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(dayEvent.Value));

						IsEventBonus = true;
						isDayEventPrice = true;
					}
				}

				// No event price was applied, so the plain price is shown. Inside the start and
				// end window a set rebuy flag adds a strike of nPrice; outside the window the sale
				// text is hidden and the bonus cleared.
				if (!isDayEventPrice)
				{
					if(m_labelPrice != null)
						MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(price));


					long now = MBUtil.UnixTimeNow();
					// Both ends must be non-zero before the window is consulted. An unset window
					// takes the else branch and clears the sale text.
					if ((starttime != 0 && endtime != 0) && 
						(now >= starttime && now <= endtime))
					{

						// 월드 보상 체인 5% 이벤트
						if(shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK && MBMainFrame.s_bRebuy_Friends)
						{
							MBUtil.SetEventSalePrice(m_labelPrice.transform.parent, shopItem.nPrice);
							IsEventBonus = true;
						}

						// 월드 보상 5% 이벤트
						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK && MBMainFrame.s_bRebuy_Landmark)
						{
							MBUtil.SetEventSalePrice(m_labelPrice.transform.parent, shopItem.nPrice);
							IsEventBonus = true;
						}
					}
					else
					{
						MBUtil.HideEventSalePrice_SaleText(m_labelPrice.transform.parent);
						IsEventBonus = false;
					}

					// 임시저장 값이라면,할인된 금액으로 덮어씌워준다.
					if (MBShopPopup.TempSaleDataDic.ContainsKey(shopItem.nID))
					{
						// A cached temporary sale for this id wins last. The passed price is
						// struck and the cached value shown; for example, price 300 with a cached
						// 240 shows 300 struck and 240.
						MBUtil.SetEventSalePrice(m_labelPrice.transform.parent, price);
						MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(MBShopPopup.TempSaleDataDic[shopItem.nID]));
						IsEventBonus = true;
					}
				}
			}
			else if ((int)shopItem.eTypeItem >= 14000 &&
					 (int)shopItem.eTypeItem < 14999)
			{
				// 스킬점프팩 이벤트용 처리.
				FMDayEvent dayEventSkill = FMDayEvent.GetDayEventByShopId(shopItem.nID);
				// Types in the range 14000 to 14998: only shop ids 14002 and 14003 take an event
				// price, each tied to its own availability check. Any other id, or an inactive
				// event, falls back to the plain price with the sale text hidden.
				if (dayEventSkill != null)
				{
					bool isValiblePriceEvent = false;
					if ((shopItem.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
						(shopItem.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
					{
						isValiblePriceEvent = true;
					}

					if (isValiblePriceEvent == true)
					{
						MBUtil.SetEventSalePrice(m_labelPrice.transform.parent, price);

						if (m_labelPrice != null)
							MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(dayEventSkill.Value));

						IsEventBonus = true;
					}
					else
					{
						MBUtil.HideEventSalePrice_SaleText(m_labelPrice.transform.parent);

						if (m_labelPrice != null)
							MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(price));

						IsEventBonus = false;
					}
				}
				else
				{
					MBUtil.HideEventSalePrice_SaleText(m_labelPrice.transform.parent);

					if (m_labelPrice != null)
						MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(price));
					IsEventBonus = false;
				}
			}
			else
			{
				// All remaining item types show the plain price with no sale strike.
				MBUtil.HideEventSalePrice_SaleText(m_labelPrice.transform.parent);

				if (m_labelPrice != null)
					MBUtil.SetTextMultiLabel(m_labelPrice, MBUtil.NumberFormat(price));

				// 상점 위치가 지정된 경우에는 이벤트 보너스 상태를 유지한다.
				if (ShopPos == Scene40xStoreCurrency.FM_ShopPosType.Null)
				{
					IsEventBonus = false;
				}
			}
		}

		_UpdatePriceTextColor();
	}

	/// <summary>
	/// The effective price is next_price if positive, else rebuyPrice if positive, else nPrice, and
	/// is then replaced by an active day-event Value for card packs and ids 14002 or 14003. It is
	/// white with the cached outline when MBUtil.CheckForBuyV2 passes, otherwise the gold-red pair.
	/// For example, nPrice 500, rebuyPrice 400 and next_price 0 checks 400.
	/// </summary>
	void _UpdatePriceTextColor()
	{
		if (m_bUseGoldRedText == false)
			return;

		if (shopItem != null)
		{
			int checkPrice = shopItem.nPrice;
			if (next_price > 0)
				checkPrice = next_price;
			else if (rebuyPrice > 0)
				checkPrice = rebuyPrice;

			if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK ||
				shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
			{
				// 이벤트 건물뽑기 - 데일리 이벤트 설정 체크.
				if (FMDayEvent.isAvalibleNormalBuildingShop() ||
						FMDayEvent.isAvaliblePrimiumBuildingShop() ||
						FMDayEvent.isAvalibleLuxuryBuildingShop() ||
						FMDayEvent.isAvalibleNormalCharShop() ||
						FMDayEvent.isAvaliblePrimiumCharShop())
				{

					FMDayEvent dayEvent = FMDayEvent.GetDayEventByShopId(shopItem.nID);
					if (dayEvent != null)
					{
						checkPrice = dayEvent.Value;
					}

				}
			}
			// 스킬점프팩.
			else if ((int)shopItem.eTypeItem >= 14000 &&
					 (int)shopItem.eTypeItem < 14999)
			{
				// 스킬점프팩 이벤트용 처리.
				FMDayEvent dayEventSkill = FMDayEvent.GetDayEventByShopId(shopItem.nID);
				if (dayEventSkill != null)
				{
					if ((shopItem.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
						(shopItem.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
					{
						checkPrice = dayEventSkill.Value;
					}
				}
			}

			// A zero or negative effective price leaves the colour exactly as it was.
			if (checkPrice > 0)
			{
				if (MBUtil.CheckForBuyV2(shopItem.eTypePrice, checkPrice))
				{
					// 구매가능 - 흰색
					if (m_labelPrice.color != Color.white)
					{
						// Every write is guarded by a comparison, so this per-frame call assigns
						// only when affordability flips.
						m_labelPrice.color = Color.white;
					}

					if (m_labelPrice.effectColor != m_orgOutlineColor)
					{
						m_labelPrice.effectColor = m_orgOutlineColor;
					}
				}
				else
				{
					// 구매불가 - 빨강색
					if (m_labelPrice.color != MBConstUI.GoldRedTextColor)
					{
						m_labelPrice.color = MBConstUI.GoldRedTextColor;
					}

					if (m_labelPrice.effectColor != MBConstUI.GoldRedTextColor_Outline)
					{
						m_labelPrice.effectColor = MBConstUI.GoldRedTextColor_Outline;
					}
				}
			}

			// 무료는 무조건 흰색.
			if (shopItem.isFreePack == true)
			{
				// 구매가능 - 흰색
				if (m_labelPrice.color != Color.white)
				{
					// Free packs are forced white after the affordability check, overriding a red
					// result for the same frame.
					m_labelPrice.color = Color.white;
				}

				if (m_labelPrice.effectColor != m_orgOutlineColor)
				{
					m_labelPrice.effectColor = m_orgOutlineColor;
				}
			}
		}
	}

	/// <summary>
	/// Acts only while IsEventBonus is true and reverts an ended event: it clears the flag,
	/// repaints through UpdateShopInfo and asks an open shop popup to refresh its tags. Con and
	/// Ruby slots watch m_EventBonus, card packs watch the five shop-event checks, and 14000-range
	/// types watch the check for their id.
	/// </summary>
	void _UpdateEventBonusCheck()
	{
		// Shop Event 는 이벤트 시간 체크해서, 기간 지난 이벤트 폴팩 때려줘야한다.
		if (IsEventBonus == true)
		{
			// Shop Event - 루비&콘.
			if (ShopPos == Scene40xStoreCurrency.FM_ShopPosType.Con || 
				ShopPos == Scene40xStoreCurrency.FM_ShopPosType.Ruby)
			{
				// EventUI 만료 확인
				if (m_EventBonus != null && m_EventBonus.IsAvaible() == false)
				{
					Debug.Log(string.Format("#### {0} 콘, 루비 이벤트 OFF!", ShopPos.ToString()));
					IsEventBonus = false;
					m_EventBonus = null;
					// The flag is cleared before the repaint so that UpdateShopInfo and SetPrice
					// see no event and draw the plain price.
					UpdateShopInfo();
					SendUpdateEventTagToShop();
				}
			}
			else if (shopItem != null)
			{
				// Shop Event 는 이벤트 시간 체크해서, 기간 지난 이벤트 폴팩 때려줘야한다.
				if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK ||
					shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
				{
					bool isAvalible = FMDayEvent.isAvalibleNormalBuildingShop() ||
						FMDayEvent.isAvaliblePrimiumBuildingShop() ||
						FMDayEvent.isAvalibleLuxuryBuildingShop() ||
						FMDayEvent.isAvalibleNormalCharShop() ||
						FMDayEvent.isAvaliblePrimiumCharShop();

					// A card-pack event counts as ended only when all five shop-event checks are
					// off at once.
					if (isAvalible == false)
					{
						Debug.Log(string.Format("#### {0} 랜마, 캐릭 이벤트 OFF!", shopItem.eTypeItem.ToString()));
						IsEventBonus = false;
						UpdateShopInfo();
						SendUpdateEventTagToShop();
					}
				}
				else if ((int)shopItem.eTypeItem >= 14000 &&
						 (int)shopItem.eTypeItem < 14999)
				{
					bool isValiblePriceEvent = false;
					if ((shopItem.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
						(shopItem.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
					{
						isValiblePriceEvent = true;
					}

					// Any id other than 14002 or 14003 never has an event here, so reaching this
					// branch with the flag set reverts it on the first frame.
					if (isValiblePriceEvent == false)
					{
						Debug.Log(string.Format("#### {0} 스킬 이벤트 OFF!", shopItem.eTypeItem.ToString()));
						IsEventBonus = false;
						m_EventBonus = null;
						UpdateShopInfo();
						SendUpdateEventTagToShop();
					}
				}
			}
		}
	}

	/// <summary>
	/// Does nothing unless the shop popup is loaded and active in the hierarchy. Otherwise it
	/// refreshes both groups of event tags.
	/// </summary>
	void SendUpdateEventTagToShop()
	{
		MBShopPopup shopPopup = MBUIStateManager.Instance.GetLoadedPopup(MBShopPopup.StateName) as MBShopPopup;
		if (null != shopPopup && shopPopup.gameObject.activeInHierarchy)
		{
			shopPopup.Check_EventTag_Landmark_Friends();
			shopPopup.Check_EventTag_Ruby_Con();
		}
	}

	/// <summary>
	/// text is a format whose {0} receives the formatted amount. BBCode is stripped when
	/// useBBCodeForTitle is off. An empty result falls back to the raw amount, so an empty format
	/// with amount 50 shows "50".
	/// </summary>
	public void SetTitle(string text, int amount)
	{
		if (m_labelTitle != null)
		{
			string strTitle = string.Format(text, MBUtil.NumberFormat(amount));
			if (useBBCodeForTitle == false)
			{
				strTitle = MBUtil.RemoveBBCode(strTitle);
			}

			if (strTitle.Length == 0)
			{
				strTitle = amount.ToString();
			}

			MBUtil.SetTextMultiLabel(m_labelTitle, strTitle);
		}
	}
	/// <summary>
	/// Writes the given text as it is, apart from optional BBCode stripping. UpdateShopInfo uses it
	/// for package items.
	/// </summary>
	public void SetTitle(string text)
	{
		if (m_labelTitle != null)
		{
			string strTitle = text;
			if (useBBCodeForTitle == false)
			{
				strTitle = MBUtil.RemoveBBCode(strTitle);
			}

			m_labelTitle.text = strTitle;
		}
	}

	public void SetEventBonus(int nId, int dBonus)
	{
		// For Con and Ruby slots. With no day event for nId, only the flag is cleared and no
		// objects are touched. With an unavailable event, the bonus parent and tag are hidden too.
		FMDayEvent dayEvent = FMDayEvent.GetDayEventByShopId(nId);
		if (dayEvent == null)
		{
			IsEventBonus = false;
			return;
		}

		// 가능한 일일 엡이 없다면.
		if (!dayEvent.IsAvaible())
		{
			if (m_objBonusEventParent.activeInHierarchy)
			{
				m_objBonusEventParent.SetActive(false);
			}

			if (m_objEventTag != null)
			{
				m_objEventTag.SetActive(false);
			}

			IsEventBonus = false;
			return;
		}
		
		// A positive dBonus hides the plain bonus label, because the before-and-after pair below
		// replaces it.
		if (dBonus > 0 && m_labelBonus != null)
		{
			m_labelBonus.gameObject.SetActive(false);
		}


		// The before label shows the item bonus and the after label adds the event Value; for
		// example, bonus 10 with Value 5 shows 10 and 15. The labels, tag and parent must be
		// assigned on this path.
		m_labelBefore.text = dBonus.ToString();
		m_labelAfter.text = (dayEvent.Value + dBonus).ToString();

		m_labelBefore.gameObject.SetActive(true);
		m_labelAfter.gameObject.SetActive(true);

		m_objEventTag.SetActive(true);
		m_objBonusEventParent.SetActive(true);

		IsEventBonus = true;
		// Remembered so that _UpdateEventBonusCheck can detect when this event stops being
		// available.
		m_EventBonus = dayEvent;
	}

	/// <summary>
	/// Shows "+N" with the formatted bonus only when text is non-null and bonus is positive. The
	/// text argument itself is never displayed.
	/// </summary>
	public void SetBonus(string text, int bonus)
	{
		if (text == null || text.Length < 0 || bonus <= 0)
		{
			if (m_labelBonus != null)
			{
				m_labelBonus.gameObject.SetActive(false);
			}
		}
		else if (m_labelBonus != null)
		{
			m_labelBonus.gameObject.SetActive(true);
			m_labelBonus.text = string.Format("+{0}", MBUtil.NumberFormat(bonus));
		}
	}

	/// <summary>
	/// count zero shows the paid buy object and the timer. A positive count shows the free-buy
	/// object when countMax is also positive, and both are gated by visibleBuyButton. For example,
	/// count 1 and countMax 3 shows free-buy, hides the timer and prints "(1/3)".
	/// </summary>
	public void SetBuyFreeCount(int count, int countMax)
	{
		if (m_objBtnDone != null)
		{
			m_objBtnDone.SetActive(true);
		}
		if (m_objBuy != null)
		{
			m_objBuy.SetActive(visibleBuyButton && count == 0);
		}
		if (m_objBuyFree != null)
		{
			m_objBuyFree.SetActive(visibleBuyButton && countMax > 0 && count > 0);
		}
		if (m_labelBuyFreeCount != null)
		{
			if (m_labelBuyFreeTime != null)
			{
				m_labelBuyFreeTime.gameObject.SetActive(count == 0);
			}
			m_labelBuyFreeCount.text = String.Format("({0}/{1})", count, countMax);
		}
	}
	/// <summary>
	/// true repaints through UpdateShopInfo rather than enabling objects directly, so
	/// visibleBuyButton still decides. false hides all three button objects.
	/// </summary>
	public void VisibleButtons(bool value)
	{
		if (value)
		{
			UpdateShopInfo();
		}
		else
		{
			if (m_objBtnDone != null)
			{
				m_objBtnDone.SetActive(false);
			}
			if (m_objBuy != null)
			{
				m_objBuy.SetActive(false);
			}
			if (m_objBuyFree != null)
			{
				m_objBuyFree.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Scans the global free pack list for the first entry with the same category and price type,
	/// and stops there even if that entry does not qualify. It qualifies for the character
	/// category, for the building category only when the item is named BUILDING_PACK_PREMIUM_5, or
	/// for the skill category only when the id is 14003. A hit writes the entry's id into
	/// _item.FreeId.
	/// </summary>
	public bool FreeCheck(MBShopItem _item) // 무료 상품 구매 UI체크
	{
		bool isFree = false;
		FM_FREESHOP_POS eType = GetFreeShopCheck(_item.eTypeItem);
		for (int i = 0; i < MBGlobal.Instance().mListFreePackInfo.Count; i++)
		{
			MBFreePackInfo iter = MBGlobal.Instance().mListFreePackInfo[i];
			FM_FREESHOP_POS iterType = GetFreeShopCheck(iter.shopType);
			if (iterType == eType && _item.eTypePrice == iter.eTypePrice)
			{
				if ((iterType == FM_FREESHOP_POS.BUILDING_SHOP && _item.sName.Equals("BUILDING_PACK_PREMIUM_5")) ||
					iterType == FM_FREESHOP_POS.CHRACTER_SHOP)
				{
					isFree = true;
					_item.FreeId = iter.id;
				}
				else if(iterType == FM_FREESHOP_POS.SKILL_SHOP && _item.nID == 14003)
				{
					isFree = true;
					_item.FreeId = iter.id;
				}
				break;
			}
		}
		return isFree;
	}

	/// <summary>
	/// The range test runs first and includes 14999, so any type there is SKILL_SHOP before the
	/// switch is reached. The switch groups four character and four building pack types, and
	/// everything else is NONE.
	/// </summary>
	public FM_FREESHOP_POS GetFreeShopCheck(MB_SHOP_TYPE_ITEM _itemType)
	{
		if ((int)_itemType >= 14000 &&
			(int)_itemType <= 14999)
		{
			return FM_FREESHOP_POS.SKILL_SHOP;
		}

		FM_FREESHOP_POS eType = FM_FREESHOP_POS.NONE;
		switch (_itemType)
		{
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM:
				eType = FM_FREESHOP_POS.CHRACTER_SHOP;
				break;
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK:
			case MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM:
				eType = FM_FREESHOP_POS.BUILDING_SHOP;
				break;
			default:
				eType = FM_FREESHOP_POS.NONE;
				break;
		}
		return eType;
	}

	/// <summary>
	/// Only stores the item and the colour mode. Call UpdateShopInfo afterwards to repaint.
	/// </summary>
	public void SetShopItem(MBShopItem shopItem, bool bUseGoldRedText = true)
	{
		this.shopItem = shopItem;
		m_bUseGoldRedText = bUseGoldRedText;
	}
	/// <summary>
	/// Full repaint. The buy objects are reset from visibleBuyButton first, even when no item is
	/// set. FreeCheck runs before the titles and prices so that isFreePack is current; SetPrice
	/// runs before the banners; FreePriceSet runs after the price so a free pack overrides it.
	/// </summary>
	public void UpdateShopInfo()
	{
		MBShopItem shopItem = this.shopItem;
		if (m_objBuy != null)
		{
			m_objBuy.SetActive(visibleBuyButton);
		}
		if (m_objBuyFree != null)
		{
			m_objBuyFree.SetActive(visibleBuyButton);
		}

		if (shopItem == null)
		{
			return;
		}

		// isFreePack is recomputed on each repaint, so a pack stops being free once the global
		// list no longer matches it.
		if (FreeCheck(shopItem) == true)
		{
			shopItem.isFreePack = true;
		}
		else
		{
			shopItem.isFreePack = false;
		}

		if (shopItem.isPackageItem)
		{
			SetTitle(strTitleFormat);
		}
		else
		{
			SetTitle(shopItem.isPremium ? strTitleFormat_premium : strTitleFormat, shopItem.nCount);
		}
		if (!shopItem.isPremium)
		{
			SetDescription(strDescFormat, shopItem.nCount);
		}
		else
		{
			SetDescription(strDescFormat_premium, shopItem.nCount);
		}
		SetBonus(MBText.shop_Bonus, shopItem.nCountBonus);

		// Only currency slots show the day-event bonus comparison.
		if (ShopPos == Scene40xStoreCurrency.FM_ShopPosType.Con ||
			ShopPos == Scene40xStoreCurrency.FM_ShopPosType.Ruby)
		{
			Debug.Log(string.Format("### ShopPos: {0}", ShopPos.ToString()));
			SetEventBonus(shopItem.nID, shopItem.nCountBonus);
		}

		if (m_labelAmount != null)
		{
			// The base amount excludes the bonus: nCount 110 with nCountBonus 10 shows 100 plus
			// the type suffix, while the total label shows 110.
			m_labelAmount.text = MBUtil.NumberFormat(shopItem.nCount - shopItem.nCountBonus) + shopItem.GetTypeString();
		}
		if (m_labelTotalAmount != null)
		{
			m_labelTotalAmount.text = MBUtil.NumberFormat(shopItem.nCount);
		}
		if (m_labelTotalAmountUnit != null)
		{
			m_labelTotalAmountUnit.text = shopItem.GetTypeString();
		}
		if (isInAppItem)
		{
			// In-app items show the product info's price string, or empty when no product info
			// exists for this id.
			NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(shopItem.nID);
			if (m_labelPrice != null)
			{
				m_labelPrice.text = (productInfo != null) ? productInfo.strPrice : string.Empty;
			}
		}
		else
		{
			// 가격
			if (next_price > 0)
			{
				// Price precedence is next_price, then rebuyPrice, then nPrice. A CASH price type
				// selects SetPrice's cash layout.
				SetPrice(next_price, shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.CASH);
			}
			else if (rebuyPrice > 0)
			{
				// 교환
				SetPrice(rebuyPrice, shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.CASH);
			}
			else
			{
				SetPrice(shopItem.nPrice, shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.CASH);
			}

			// 교환 배너
			if (labelRebuyPriceSale != null)
			{
				// The banner's parent is shown only for a positive rebuyPrice, then hidden again
				// below unless the discount is positive.
				labelRebuyPriceSale.transform.parent.gameObject.SetActive(rebuyPrice > 0);

				if (rebuyPrice > 0)
				{
					// Discount percentage, truncated. nPrice 500 and rebuyPrice 400 give 20. A
					// rebuyPrice at or above nPrice gives 0 or less and hides the banner.
					int sale = shopItem.nPrice - rebuyPrice;
					float test = (float)sale / (float)shopItem.nPrice * 100.0f;

					labelRebuyPriceSale.transform.parent.gameObject.SetActive(test > 0);

					if (labelRebuyPriceSale.gameObject.activeSelf)
					{
						MBUtil.SetTextMultiLabel(labelRebuyPriceSale, ((int)test).ToString());
					}
				}
			}


			if (labelRebuyPriceSale_new != null)
			{
				// The chain banner is visible only with positive next_pt, and its text is rebuilt
				// only when next_price is positive.
				labelRebuyPriceSale_new.transform.parent.gameObject.SetActive(next_pt > 0);
				// 다음 가격
				if (next_price > 0)
				{
					string str = string.Empty;

					// Three cases. Points below the cap give the "over" text with next_pt and
					// max_sale_pt. Otherwise, reaching max_order_number gives the "last" text.
					// Otherwise the "under" text shows the remaining steps.
					if (next_pt != 0 && next_pt < max_sale_pt)
					{
						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
						{
							str = string.Format(MBText.shop_friends_chain_buy_over, next_pt.ToString(), max_sale_pt.ToString());
						}
						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
						{
							str = string.Format(MBText.shop_landmark_chain_buy_over, next_pt.ToString(), max_sale_pt.ToString());
						}
					}
					else if (next_repeat_cnt >= max_order_number)
					{
						// Last step with zero points ends the chain. The buy object is hidden and
						// the landmark pack popup is told so, the done button is centred, both
						// rebuy flags are cleared and the event balloons are hidden. m_objBuy must
						// be assigned for the balloon call.
						if (next_pt == 0)
						{
							if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
							{
								if (null != m_objBtnDone)
								{
									Vector3 pos = m_objBtnDone.transform.localPosition;
									pos.x = 0.0f;
									m_objBtnDone.transform.localPosition = pos;
								}

								var openPopup = this.GetComponent<FMOpenLandMarkPackPopup>();
								if (null != openPopup)
								{
									openPopup.m_visibleBuyButton = false;
								}
							}

							visibleBuyButton = false;
							if (m_objBuy != null)
							{
								m_objBuy.SetActive(visibleBuyButton);
							}

							MBMainFrame.s_bRebuy_Landmark = false;
							MBMainFrame.s_bRebuy_Friends = false;
							MBUtil.HideAllEventTextBalloon_Landmark_Friends(m_objBuy.transform.parent);
						}

						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
						{
							str = string.Format(MBText.shop_friends_chain_buy_last, next_pt.ToString());
						}
						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
						{
							str = string.Format(MBText.shop_landmark_chain_buy_last, next_pt.ToString());
						}
					}
					else
					{
						// The remaining count includes the current step: max_order_number 5 and
						// next_repeat_cnt 3 give 3.
						int under = max_order_number - next_repeat_cnt + 1;

						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
						{
							str = string.Format(MBText.shop_friends_chain_buy_under, next_pt.ToString(), under.ToString());
						}
						if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
						{
							str = string.Format(MBText.shop_landmark_chain_buy_under, next_pt.ToString(), under.ToString());
						}
					}

					MBUtil.SetTextMultiLabel(labelRebuyPriceSale_new, str);
				}
			}
		}
		SetPriceType(shopItem.eTypePrice);
		if (m_sprPriceType != null)
		{
			m_sprPriceType.spriteName = MBGlobal.GetPriceIconSpriteName(shopItem.eTypePrice);
			m_sprPriceType.MakePixelPerfect();
			// MakePixelPerfect resets the sprite to its native size, so the scale is applied
			// afterwards to shrink it to 80 percent.
			m_sprPriceType.transform.localScale = Vector3.one * 0.8f;
		}
		// Forced so that the timer text updates even while a scene state is on the stack.
		UpdateNextAddTime(true);

		if (shopItem.isFreePack)
		{
			FreePriceSet();
		}
		else
		{
			// Paid non-cash items show the currency icon and shift the price right by 40 to make
			// room for it.
			if (shopItem.eTypePrice != MB_SHOP_TYPE_PRICE.CASH)
			{
				if (m_iconSelector != null && m_iconSelector.gameObject != null)
				{
					m_iconSelector.gameObject.SetActive(true);
					m_labelPrice.transform.localPosition = new Vector3(40, 10, 0);
				}
			}
		}

		if (shopItem.isCharacterPack)
		{
			MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_CR_PACK, m_binderDayEventCharacterPackChance);
		}

		// Type values from 14000 to 14999 inclusive show the count label and the skill event
		// title.
		int itemType = (int)shopItem.eTypeItem;
		if(itemType >= 14000 && itemType <= 14999)
		{
			if( null != m_lbSkillCount)
			{
				m_lbSkillCount.text = MBUtil.NumberXFormat(shopItem.nCount);
			}
			SetEventTitle_Skill();
		}

		SetItemIconImage();
	}

	#region Public
	/// <summary>
	/// Click hook. It passes no owner, so when the chain window has expired the click returns
	/// without any notice.
	/// </summary>
	public void OnClicked(GameObject obj)
	{
		BuyItem();
	}

	/// <summary>
	/// When the start and end window is set and now is outside it, nothing is bought. With an owner
	/// popup, the chain-ended notice is shown, and its OK clears the matching rebuy flag and closes
	/// the owner. The owner is cast to the building or character pack popup by item type, so it
	/// must be of that type.
	/// </summary>
	public void BuyItem(MBPopupLayer owner = null)
	{
		MBShopItem item = shopItem;

		long now = MBUtil.UnixTimeNow();
		if ((starttime != 0 && endtime != 0) && (now < starttime || now > endtime))
		{
			if (null != owner)
			{
				string strDesc = string.Empty;
				Action onDone = () =>
				{
					if(item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
					{
						MBMainFrame.s_bRebuy_Landmark = false;
						MBOpenPackPopup popup = owner as MBOpenPackPopup;
						popup.OnClickedDone();
					}
					else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
					{
						MBMainFrame.s_bRebuy_Friends = false;
						MBOpenPackCharacterPopup popup = owner as MBOpenPackCharacterPopup;
						popup.ClosePopupWithSystemPopup();
					}
				};

				if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK)
				{
					strDesc = MBText.shop_landmark_chain_event_end;
				}
				else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
				{
					strDesc = MBText.shop_friends_chain_event_end;
				}

				// The popup is kept in m_RebuyEventFinishPopup and its first button runs onDone.
				m_RebuyEventFinishPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, strDesc, 2, 34, false, true, false);
				m_RebuyEventFinishPopup.m_onBtn0 = onDone;
			}
			return;
		}

		showBuyPopup(item, true);
	}

	/// <summary>
	/// MBUtil.CheckInven rejecting the item ends here and runs onDone. The price starts from
	/// nPriceSale, then next_price or rebuyPrice override it, then an active day-event Value does.
	/// For card packs with no shop event on, the cached temporary sale is used instead.
	/// </summary>
	void showBuyPopup(MBShopItem item, bool bShowConfrimPopup, Action onDone = null)
	{
		if (!MBUtil.CheckInven(item))
		{
			if (onDone != null)
			{
				onDone();
			}
			return;
		}

		int price = item.nPriceSale;
		if (next_price > 0)
			price = next_price;
		else if (rebuyPrice > 0)
			price = rebuyPrice;

		// 카드 랜마 시세 조절.
		if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK ||
			shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
		{
			// 이벤트 건물뽑기 - 데일리 이벤트 설정 체크.
			if (FMDayEvent.isAvalibleNormalBuildingShop() ||
				FMDayEvent.isAvaliblePrimiumBuildingShop() ||
				FMDayEvent.isAvalibleLuxuryBuildingShop() ||
				FMDayEvent.isAvalibleNormalCharShop() ||
				FMDayEvent.isAvaliblePrimiumCharShop())
			{

				FMDayEvent dayEvent = FMDayEvent.GetDayEventByShopId(item.nID);
				if (dayEvent != null)
				{
					price = dayEvent.Value;
				}
			}
			else if (MBShopPopup.TempSaleDataDic.ContainsKey(item.nID))
			{
				price = MBShopPopup.TempSaleDataDic[item.nID];
			}
		}
		// 스킬점프팩.
		else if ((int)shopItem.eTypeItem >= 14000 &&
					(int)shopItem.eTypeItem < 14999)
		{
			// 스킬점프팩 이벤트용 처리.
			FMDayEvent dayEventSkill = FMDayEvent.GetDayEventByShopId(shopItem.nID);
			if (dayEventSkill != null)
			{
				if ((shopItem.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
					(shopItem.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
				{
					price = dayEventSkill.Value;
				}
			}
		}

		// With confirmation, the confirm popup text shows the resolved price, or the free wording
		// for free packs, and touches under the popup are enabled right after it is pushed.
		// Without confirmation, the request starts at once.
		Action OnOK = () =>
		{
			if (bShowConfrimPopup)
			{
				string strDesc = string.Format(MBText.shop_popup_buy_ask, MBUtil.GetPriceTypeString(item.eTypePrice), MBUtil.NumberFormat(price), MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
				string strTitle = GetShopItemTitleString(item);
				if (item.isFreePack)
				{
					strDesc = string.Format(MBText.shop_popup_buy_ask_free, MBUtil.GetRewardTypeString(item.eTypeItem));
				}
				ConfirmPopup(item, strTitle, strDesc);
				MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);

			}
			else
			{
				StartCoroutine(requestBuyItem(item));
			}
		};
				// CheckForBuy gates the purchase on the resolved price and runs OnOK. Any popup it
				// hands back is kept in m_systemPopup.
				MBUtil.CheckForBuy(item.eTypePrice, price, OnOK, null, (popup) => {
					m_systemPopup = popup;
				});
	}

	/// <summary>
	/// Only button 0 is wired, and it starts the purchase coroutine.
	/// </summary>
	void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
	{
		Action OnOK = () =>
		{
			StartCoroutine(requestBuyItem(item));
		};

		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(strTitle, strDesc, true, false);
		popup.m_onBtn0 = OnOK;
	}

	/// <summary>
	/// Coroutine that sends the purchase and, on success, replaces all server-tracked pricing
	/// fields before repainting. The rebuy discount flag is considered only when rebuyPrice is
	/// positive and is then decided by the start and end window alone. A failed response ends it
	/// with no repaint and no callbacks.
	/// </summary>
	public IEnumerator requestBuyItem(MBShopItem item, IAPReceipt info = null, Action<NetResponse> onResult = null)
	{

		bool isRebuyDiscountItem = false;
		if (rebuyPrice > 0)
		{
			isRebuyDiscountItem = item.isRebuyDiscountItem;

			// 월드-보상 5% 이벤트, 체인 -> 가격도 5%할인됨.
			long now = MBUtil.UnixTimeNow();
			if ((starttime != 0 && endtime != 0) &&
				(now >= starttime && now <= endtime))
			{
				isRebuyDiscountItem = true;
			}
			else
			{
				isRebuyDiscountItem = false;
			}
		}

		BuyItemResponse buyResopnse = new BuyItemResponse();
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, buyResopnse, isRebuyDiscountItem));
		if (!buyResopnse.isSuccess())
		{
			yield break;
		}

		// Response values replace local state wholesale, so a response with zeros ends rebuy and
		// chain pricing on the next repaint.
		rebuyPrice = buyResopnse.re_buy_price;
		next_price = buyResopnse.next_price;
		next_pt = buyResopnse.next_pt;
		next_repeat_cnt = buyResopnse.next_repeat_cnt;
		max_order_number = buyResopnse.max_order_number;
		max_sale_pt = buyResopnse.max_sale_pt;
		starttime = buyResopnse.starttime;
		endtime = buyResopnse.endtime;

		UpdateShopInfo();

		// Card packs of every family, including the legend and nation packs, are excluded from the
		// success popup.
		bool isCardPack =
			item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK;

		if (!isCardPack && showSuccess)
		{

			string strTitle = string.Format(MBUtil.RemoveBBCode(strTitleFormat), MBUtil.NumberFormat(item.nCount));

			MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, MBText.shop_popup_success, 2, 34, false, false, false);
			if (popup != null)
			{
				// The raised panel depth draws the success popup above panels with a lower depth.
				popup.GetComponent<UIPanel>().depth = 299;
			}
		}

		// The per-call callback runs before the component-wide onResultBuy.
		if (onResult != null)
		{
			onResult(buyResopnse);
		}
		
		if (onResultBuy != null)
		{
			onResultBuy(buyResopnse);
		}
	}

	/// <summary>
	/// The amount is ignored, and any change to either free-pack counter triggers a full repaint.
	/// </summary>
	public void OnChangeFreePackAmount(int amount)
	{
		UpdateShopInfo();
	}

	/// <summary>
	/// Picks a title format by item family and premium flag, strips BBCode and fills {0} with the
	/// formatted count. Types not listed here, legend packs included, format an empty string and so
	/// return empty.
	/// </summary>
	public static string GetShopItemTitleString(MBShopItem shopItem)
	{
		string strTitle = string.Empty;
		if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM ||
			shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK ||
			shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK ||
			shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK ||
			shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK
			)
		{
			if (shopItem.isPremium)
			{
				strTitle = MBText.shop_TitleBuildingCardPremium;
			}
			else
			{
				strTitle = MBText.shop_TitleBuildingCard;
			}
		}
		else if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM ||
				 shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK)
		{
			if (shopItem.isPremium)
			{
				strTitle = MBText.shop_TitleCharacterCardPremium;
			}
			else
			{
				strTitle = MBText.shop_TitleCharacterCard;
			}
		}
		else if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.GOLD)
		{
			strTitle = MBText.shop_TitleGold;
		}
		else if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.DIAMOND)
		{
			strTitle = MBText.shop_TitleDiamond;
		}
		else if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.ENERGY)
		{
			strTitle = MBText.shop_TitleEnergy;
		}
		string strResult = string.Format(MBUtil.RemoveBBCode(strTitle), MBUtil.NumberFormat(shopItem.nCount));

		return strResult;
	}

	/// <summary>
	/// Maps the card family, premium flag and count to a pack type. Counts 1, 5, 10 and 30 have
	/// their own values, and any other count falls back to the single pack. For example, a premium
	/// character pack with nCount 10 gives CHARACTER_PREMIUM_10. Non-card types return BUILDING.
	/// </summary>
	public static PACK_TYPE GetPackType(MBShopItem item)
	{
		if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK ||
			item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK
			)
		{
			if (item.isPremium)
			{
				if (item.nCount == 1)
				{
					return PACK_TYPE.BUILDING_PREMIUM;
				}
				else if (item.nCount == 5)
				{
					return PACK_TYPE.BUILDING_PREMIUM_5;
				}
				else if (item.nCount == 10)
				{
					return PACK_TYPE.BUILDING_PREMIUM_10;
				}
				else if (item.nCount == 30)
				{
					return PACK_TYPE.BUILDING_PREMIUM_30;
				}
				else
				{
					return PACK_TYPE.BUILDING_PREMIUM;
				}
			}
			else
			{
				if (item.nCount == 1)
				{
					return PACK_TYPE.BUILDING;
				}
				else if (item.nCount == 5)
				{
					return PACK_TYPE.BUILDING_5;
				}
				else if (item.nCount == 10)
				{
					return PACK_TYPE.BUILDING_10;
				}
				else if (item.nCount == 30)
				{
					return PACK_TYPE.BUILDING_30;
				}
				else
				{
					return PACK_TYPE.BUILDING;
				}
			}
		}
		else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND ||
				item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK ||
				item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK)
		{
			if (item.isPremium)
			{
				if (item.nCount == 1)
				{
					return PACK_TYPE.CHARACTER_PREMIUM;
				}
				else if (item.nCount == 5)
				{
					return PACK_TYPE.CHARACTER_PREMIUM_5;
				}
				else if (item.nCount == 10)
				{
					return PACK_TYPE.CHARACTER_PREMIUM_10;
				}
				else if (item.nCount == 30)
				{
					return PACK_TYPE.CHARACTER_PREMIUM_30;
				}
				else
				{
					return PACK_TYPE.CHARACTER_PREMIUM;
				}
			}
			else
			{
				if (item.nCount == 1)
				{
					return PACK_TYPE.CHARACTER;
				}
				else if (item.nCount == 5)
				{
					return PACK_TYPE.CHARACTER_5;
				}
				else if (item.nCount == 10)
				{
					return PACK_TYPE.CHARACTER_10;
				}
				else if (item.nCount == 30)
				{
					return PACK_TYPE.CHARACTER_30;
				}
				else
				{
					return PACK_TYPE.CHARACTER;
				}
			}
		}
		else
		{
			return PACK_TYPE.BUILDING;
		}
	}
	#endregion

	#region IAP
	/// <summary>
	/// Index 0 to 5 maps to the six gem description texts, and any other index gives empty.
	/// </summary>
	string GetGemDescrption(int index)
	{
		string strResult = string.Empty;

		switch (index)
		{
			case 0:
				strResult = MBText.shop_DescriptionGem1;
				break;
			case 1:
				strResult = MBText.shop_DescriptionGem2;
				break;
			case 2:
				strResult = MBText.shop_DescriptionGem3;
				break;
			case 3:
				strResult = MBText.shop_DescriptionGem4;
				break;
			case 4:
				strResult = MBText.shop_DescriptionGem5;
				break;
			case 5:
				strResult = MBText.shop_DescriptionGem6;
				break;
		}
		return strResult;
	}

	/// <summary>
	/// Zero-based index 0 to 9 maps to gold title texts 1 to 10. An index out of range returns
	/// empty.
	/// </summary>
	public static string GetGoldTitle(int index)
	{
		string strResult = string.Empty;

		switch (index)
		{
			case 0:
				strResult = MBText.shop_gold_title_1;
				break;
			case 1:
				strResult = MBText.shop_gold_title_2;
				break;
			case 2:
				strResult = MBText.shop_gold_title_3;
				break;
			case 3:
				strResult = MBText.shop_gold_title_4;
				break;
			case 4:
				strResult = MBText.shop_gold_title_5;
				break;
			case 5:
				strResult = MBText.shop_gold_title_6;
				break;
			case 6:
				strResult = MBText.shop_gold_title_7;
				break;
			case 7:
				strResult = MBText.shop_gold_title_8;
				break;
			case 8:
				strResult = MBText.shop_gold_title_9;
				break;
			case 9:
				strResult = MBText.shop_gold_title_10;
				break;
		}
		return strResult;
	}
	/// <summary>
	/// Zero-based index 0 to 9 maps to gem title texts 1 to 10. An index out of range returns
	/// empty.
	/// </summary>
	public static string GetGemTitle(int index)
	{
		string strResult = string.Empty;

		switch (index)
		{
			case 0:
				strResult = MBText.shop_gem_title_1;
				break;
			case 1:
				strResult = MBText.shop_gem_title_2;
				break;
			case 2:
				strResult = MBText.shop_gem_title_3;
				break;
			case 3:
				strResult = MBText.shop_gem_title_4;
				break;
			case 4:
				strResult = MBText.shop_gem_title_5;
				break;
			case 5:
				strResult = MBText.shop_gem_title_6;
				break;
			case 6:
				strResult = MBText.shop_gem_title_7;
				break;
			case 7:
				strResult = MBText.shop_gem_title_8;
				break;
			case 8:
				strResult = MBText.shop_gem_title_9;
				break;
			case 9:
				strResult = MBText.shop_gem_title_10;
				break;
		}
		return strResult;
	}
	#endregion

	/// <summary>
	/// Needs a child named tag_event_title, and does nothing without one. The tag shows this id's
	/// event title only inside the skill shop event window and when the tutorial is not on its Shop
	/// step. The event balloon is handled separately, set from this id's option params or hidden.
	/// </summary>
	public void SetEventTitle_Skill()
	{
		if (shopItem == null)
			return;

		Transform eventTrans = gameObject.transform.Find("tag_event_title");
		if (eventTrans == null)
			return;

		// The event window is tested against the server's current time converted to local time.
		DateTime serverTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
		if (Kakao3.IsKaKaoEventTimeForSkillShop(serverTime) && FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
		{
			Kakao3.ShopEventPremiumSkill eventData = Kakao3.GetKakaoEventForSkillShop(shopItem.nID);
			if (eventData != null)
			{
				eventTrans.gameObject.SetActive(true);
				Transform eventLabelTrans = eventTrans.Find("Label");
				if (null != eventLabelTrans)
				{
					UILabel eventLabel = eventLabelTrans.GetComponent<UILabel>();
					if (null != eventLabel)
					{
						eventLabel.text = eventData.title;
					}
				}
			}
			else
			{
				eventTrans.gameObject.SetActive(false);
			}
		}
		else
		{
			eventTrans.gameObject.SetActive(false);
		}

		if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Skill_Primium_EventUI))
		{
			KakaoOptionParam kakaoOptParam = MBUtil.GetKakaoParamsForSkillShop(eKaKaoEventType.open_Shop_Skill_Primium_EventUI, shopItem.nID);
			if (kakaoOptParam != null)
			{
				MBUtil.SetEventTextBalloon_Landmark_Friends(transform, kakaoOptParam);
			}
			else
			{
				MBUtil.HideAllEventTextBalloon_Landmark_Friends(transform);
			}

		}
		else
		{
			MBUtil.HideAllEventTextBalloon_Landmark_Friends(transform);
		}
	}


	// VIP 관련 코드
	public void ShowVIPInfo()
	{
		// VIP 체크.
		if (MBGlobal.Instance().IsOpenVIP == false ||
			MBGlobal.Instance().IsVIP == false)
		{
			// Both VIP objects are hidden unless VIP is open and active, both objects are
			// assigned, and the item is DIAMOND.
			if (m_objVIP != null)
				m_objVIP.SetActive(false);

			if (m_objOffVIP != null)
				m_objOffVIP.SetActive(false);

			return;
		}

		// 오브젝트 null check.
		if (m_objVIP == null || m_objOffVIP == null)
		{
			if (m_objVIP != null)
				m_objVIP.SetActive(false);

			if (m_objOffVIP != null)
				m_objOffVIP.SetActive(false);

			return;
		}

		// 재화가 다이아 인지 체크.

		if (shopItem == null || shopItem.eTypeItem != MB_SHOP_TYPE_ITEM.DIAMOND)
		{
			if (m_objVIP != null)
				m_objVIP.SetActive(false);

			if (m_objOffVIP != null)
				m_objOffVIP.SetActive(false);

			return;
		}

		// A positive VIP bonus enables only the on object, though both labels get the same count
		// text. The off object keeps whatever state it already had.
		if (shopItem.nCountVIPbonus > 0)
		{
			m_objVIP.SetActive(true);
			m_labelVIPbonus.text = string.Format("+{0}개", shopItem.nCountVIPbonus);
			m_labelOffVIPbonus.text = string.Format("+{0}개", shopItem.nCountVIPbonus);
		}
		else
		{
			if (m_objVIP != null)
				m_objVIP.SetActive(false);

			if (m_objOffVIP != null)
				m_objOffVIP.SetActive(false);
		}
	}
}
