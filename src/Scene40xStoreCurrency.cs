/*
 * A store screen that lists shop items in a grid of slots and turns a tap on a slot into a
 * purchase or present request. Start fills each slot from _ItemList through UpdateShopInfo, which
 * binds every buy button to OnClicked with that slot's GameObject. OnClicked matches the slot back
 * to its item and hands it to showBuyPopup. showBuyPopup either sends a free pack at once, or
 * works out the effective price and runs MBUtil.CheckForBuy, which leads to ConfirmPopup or
 * straight to requestBuyItem. On a successful response, requestBuyItem and requestPresentItem open
 * pack-result popups or update global purchase histories, currencies and success popups.
 * m_isBuyRequest and m_bBuyCharacter are shared across these callbacks to block overlapping
 * purchases, and m_systemPopup tracks the latest popup so back input can close it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Scene40xStoreCurrency : MBSceneUIState
{
    /// <summary>
    /// Groups the inspector fields that follow under one heading.
    /// </summary>
    [Header("[Scene40xStoreCurrency]")]
    public UIScrollView m_shopScrollView;
    /// <summary>
    /// Its Elements are matched to _ItemList by index: slot i shows item i, and a tap on slot i
    /// buys item i.
    /// </summary>
    public MBGrid m_shopGrid;
    /// <summary>
    /// Gates the success popups. Those popups also clear m_isBuyRequest.
    /// </summary>
    public bool m_showSuccess = false;

    /// <summary>
    /// Read by Start, UpdateShopInfo, OnClicked and the response handlers, so it has to be filled
    /// before Start runs whenever m_shopGrid is set, since Start reads its Count.
    /// </summary>
    protected List<MBShopItem> _ItemList = null;

    /// <summary>
    /// Format strings copied into every slot that is neither a package nor in the 14000–14999 type
    /// range. strTitleFormat also builds the success popup titles by formatting it with the item
    /// count.
    /// </summary>
    protected string strTitleFormat;
    protected string strTitleFormat_premium;
    protected string strDescFormat;
    protected string strDescFormat_premium;
    protected string strBonusFormat;

    /// <summary>
    /// Slot position kind handed to each regular (non-package, non-14000-range) slot through
    /// ShopPos.
    /// </summary>
    public enum FM_ShopPosType
    {
        Null,
        Con,
        Ruby
    }

    public FM_ShopPosType shopPos = FM_ShopPosType.Null;

    public BoxCollider m_boxCollider;
    /// <summary>
    /// Holds the most recently shown popup: the confirm popup, a success popup, or any popup that
    /// MBUtil.CheckForBuy reports through popupAction. CloseSystemPopup checks it first.
    /// </summary>
    public MBPopupLayer m_systemPopup;
    /// <summary>
    /// Checked after m_systemPopup by CloseSystemPopup, in the order package, package error,
    /// package view.
    /// </summary>
    protected MBPopupLayer m_packagePopup;
    protected MBPopupLayer m_packagePopupErr;
    protected MBPopupLayer m_packageViewPopup;
    /// <summary>
    /// When set and its package_ui_percent is above zero, OnBuySuccessed writes its end date and
    /// percent into the description for a grouped package purchase.
    /// </summary>
    protected MBShopItem m_nextGroupItem;

    /// <summary>
    /// Passed to every slot's SetShopItem together with its item.
    /// </summary>
    public bool m_bUseGoldRedText = true;

    /// <summary>
    /// Rebuilt from "new_nation_item_list" on each nation item purchase and handed to the skill
    /// result popup.
    /// </summary>
    protected List<FMNationSkillServerData> m_listNationSkillBuyResult = new List<FMNationSkillServerData>();

    #region Cancel / Back 입력 처리
    /// <summary>
    /// Closes at most one popup per call, trying them in a fixed order and stopping at the first
    /// that is active in the hierarchy. It returns true when it started closing one, and false when
    /// none was open, which leaves the caller free to treat the back input some other way.
    /// </summary>
    public bool CloseSystemPopup()
    {
        if (m_systemPopup != null && m_systemPopup.gameObject.activeInHierarchy)
        {
            m_systemPopup.CloseStart();
            return true;
        }

        if (m_packagePopup != null && m_packagePopup.gameObject.activeInHierarchy)
        {
            m_packagePopup.CloseStart();
            return true;
        }
        if (m_packagePopupErr != null && m_packagePopupErr.gameObject.activeInHierarchy)
        {
            m_packagePopupErr.CloseStart();
            return true;
        }
        if (m_packageViewPopup != null && m_packageViewPopup.gameObject.activeInHierarchy)
        {
            m_packageViewPopup.CloseStart();
            return true;
        }
        return false;
    }
    #endregion

    #region Shop OX Function
    /// <summary>
    /// Configures every grid slot from _ItemList by index. Slots past the end of the list are
    /// deactivated. For example, with 6 slots and 4 items, slots 4 and 5 are hidden. Each remaining
    /// slot gets its title and description formats chosen by item kind, then its item, a refresh
    /// and a click binding. It is safe to call again after a purchase because it rewrites each slot
    /// in place.
    /// </summary>
    void UpdateShopInfo()
    {
        if (null == m_shopGrid)
        {
            return;
        }
        for (int i = 0; i < m_shopGrid.Elements.Count; i++)
        {
            // Hides surplus slots only; this branch does not reactivate anything.
            if (i >= _ItemList.Count)
            {
                m_shopGrid.Elements[i].gameObject.SetActive(false);
            }
            else
            {
                // Every slot that has an item is expected to carry an MBShopInfomation component.
                MBShopInfomation shopInfomation = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
                // Package items take their title straight from the item name, and their
                // description and ShopPos are left as they were.
                if (_ItemList[i].isPackageItem)
                {
                    shopInfomation.strTitleFormat = _ItemList[i].strName;
                }
                else
                {
                    // Types 14000 to 14999 inclusive use the item name for both the normal and the
                    // premium title, and keep the slot's own description formats.
                    int itemType = (int)_ItemList[i].eTypeItem;
                    if (itemType >= 14000 && itemType <= 14999)
                    {
                        shopInfomation.strTitleFormat = _ItemList[i].strName;
                        shopInfomation.strTitleFormat_premium = _ItemList[i].strName;
                    }
                    else
                    {
                        shopInfomation.strTitleFormat = strTitleFormat;
                        shopInfomation.strTitleFormat_premium = strTitleFormat_premium;
                        shopInfomation.strDescFormat = strDescFormat;
                        shopInfomation.strDescFormat_premium = strDescFormat_premium;

                        shopInfomation.ShopPos = shopPos;
                    }
                }

                // The item has to be set before UpdateShopInfo so the slot refreshes from the new
                // data.
                shopInfomation.SetShopItem(_ItemList[i], m_bUseGoldRedText);
                shopInfomation.UpdateShopInfo();
                // NGUI finds the handler by the method name "OnClicked" on this object. Renaming
                // OnClicked without updating this string leaves the buttons unbound. The single
                // parameter carries the slot GameObject, which OnClicked uses to find the item
                // index.
                EventDelegate del = new EventDelegate(this, "OnClicked");
                del.parameters[0] = new EventDelegate.Parameter();
                del.parameters[0].expectedType = typeof(GameObject);
                del.parameters[0].obj = m_shopGrid.Elements[i].gameObject;
                // EventDelegate.Set replaces the button's handler list instead of adding to it, so
                // repeated UpdateShopInfo calls do not stack several OnClicked calls on one tap.
                EventDelegate.Set(shopInfomation.m_buyBT.onClick, del);
            }
        }
    }
    #endregion

    #region Override Functions
    /// <summary>
    /// Shows the list again each time the screen is enabled and resets its scroll position so it
    /// opens from the start.
    /// </summary>
    protected void OnEnable()
    {
        if (m_shopScrollView == null)
        {
            return;
        }
        m_shopScrollView.gameObject.SetActive(true);
        m_shopScrollView.ResetPosition();
    }

    /// <summary>
    /// Clearing m_isBuyRequest here keeps taps working when the screen is shown again, even if a
    /// confirmed purchase never reached a success popup or a response.
    /// </summary>
    protected void OnDisable()
    {
        if (m_shopScrollView != null)
        {
            m_shopScrollView.gameObject.SetActive(false);
        }
        m_isBuyRequest = false;
    }

    /// <summary>
    /// base.Start runs first, then the slots are filled, then the grid column count is set to the
    /// number of items. Because this reads _ItemList.Count, a null list throws here whenever
    /// m_shopGrid is set.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        UpdateShopInfo();
        if (m_shopScrollView != null)
        {
            m_shopScrollView.gameObject.SetActive(true);
        }

        if (null != m_shopGrid)
        {
            m_shopGrid.m_nColumns = _ItemList.Count;
        }

        // Starts with no character-pack purchase marked as in progress.
        m_bBuyCharacter = false;
    }

    /// <summary>
    /// Runs every frame so the free pack's remaining time is updated while this screen is active.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        // 무료팩 남은시간 체크
        MBGlobal.Instance().UpdateFreePackTime();
    }

    /// <summary>
    /// Same slot-to-item lookup as OnClicked, with no side effects. It returns null while a
    /// confirmed purchase is pending, when there is no grid, when obj is not a slot, or when the
    /// slot index is past the end of _ItemList.
    /// </summary>
    public MBShopItem GetClickItem(GameObject obj)
    {
        if (m_isBuyRequest)
        {
            return null;
        }

        if (null == m_shopGrid)
        {
            return null;
        }
        // -1 means not found. The loop does not break, so if obj appeared twice the last matching
        // index would win.
        int index = -1;
        for (int i = 0; i < m_shopGrid.Elements.Count; i++)
        {
            if (m_shopGrid.Elements[i].gameObject == obj)
            {
                index = i;
            }
        }
        if (index < 0)
        {
            return null;
        }
        if (index >= _ItemList.Count)
        {
            return null;
        }
        MBShopItem shopItem = _ItemList[index];
        Debug.Log1("shopItem : " + shopItem.eTypeItem);
        Debug.Log1("shopItem : " + shopItem.nCount);
        Debug.Log1("shopItem : " + shopItem.nCountBonus);

        return shopItem;
    }

    /// <summary>
    /// Entry point for a slot's buy button, bound in UpdateShopInfo. Taps are ignored while
    /// m_isBuyRequest is set. The slot's collider is disabled until onDone runs, so a second tap on
    /// the same slot cannot start another flow while the first is still being checked or sent.
    /// </summary>
    public void OnClicked(GameObject obj)
    {
        if (m_isBuyRequest)
        {
            return;
        }

        if (null == m_shopGrid)
        {
            return;
        }
        int index = -1;
        for (int i = 0; i < m_shopGrid.Elements.Count; i++)
        {
            if (m_shopGrid.Elements[i].gameObject == obj)
            {
                index = i;
            }
        }
        if (index < 0)
        {
            return;
        }
        MBShopItem shopItem = _ItemList[index];

        // Card pack types are stored in the static shopItem fields of the two pack popups before
        // the flow starts, so those popups can read the item being bought.
        if (shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK ||
            shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || shopItem.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK)
        {
            MBOpenPackPopup.shopItem = _ItemList[index];
            FMOpenLandMarkPackPopup.ShopItem = _ItemList[index];
        }

        // The first BoxCollider found on the slot or its children. It is switched back on by
        // onDone, which every path in showBuyPopup calls with either the server result or null.
        BoxCollider collider = obj.GetComponentInChildren<BoxCollider>();
        collider.enabled = false;
        System.Action<NetResponse> onDone = delegate (NetResponse result)
        {
            collider.enabled = true;
        };
        // The price type picks the premium title: a DIAMOND-priced item gives isPremium true. Free
        // packs skip the confirmation, so for example a paid gold-priced pack arrives with
        // isPremium false and bShowConfrimPopup true.
        showBuyPopup(shopItem, (shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND), (shopItem.isFreePack == false), onDone);
    }

    /// <summary>
    /// Free packs go straight to requestBuyItem without a price check. Character packs set
    /// m_bBuyCharacter, which is cleared when the response arrives. Paid items get an effective
    /// price and then pass through MBUtil.CheckForBuy, which calls doneAction or failAction and
    /// reports any popup it opens through popupAction.
    /// </summary>
    protected virtual void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, System.Action<NetResponse> onDone = null)
    {
        if (item.isFreePack)
        {
            if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
            {
                m_bBuyCharacter = true;
            }
            // The free pack response clears the character flag before forwarding the result, so
            // onDone still re-enables the slot.
            requestBuyItem(item, null, (NetResponse result) =>
            {
                m_bBuyCharacter = false;
                if (onDone != null)
                {
                    onDone(result);
                }
            });
        }
        else
        {
            // The sale price is the starting point and may be replaced below. Later rules win: for
            // a basic pack with nPriceSale 300, a day event value of 200 and a TempSaleDataDic
            // entry of 150, the price used is 150.
            int nPrice = item.nPriceSale;

            // Only the basic building and character packs check the day events and the temporary
            // sale table. The event price applies only when at least one building or character
            // day-event shop is active and an event exists for this shop id.
            if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK)
            {
                if (FMDayEvent.isAvalibleNormalBuildingShop() || FMDayEvent.isAvaliblePrimiumBuildingShop() || FMDayEvent.isAvalibleLuxuryBuildingShop() ||
                FMDayEvent.isAvalibleNormalCharShop() || FMDayEvent.isAvaliblePrimiumCharShop())
                {
                    FMDayEvent eventInfo = FMDayEvent.GetDayEventByShopId(item.nID);
                    if (eventInfo != null)
                    {
                        nPrice = eventInfo.Value;
                    }
                }
                // A temporary sale entry overrides both the sale price and any day event price for
                // this id.
                if (MBShopPopup.TempSaleDataDic.ContainsKey(item.nID))
                {
                    nPrice = MBShopPopup.TempSaleDataDic[item.nID];
                }
            }
            else if ((int)item.eTypeItem >= 14000 && (int)item.eTypeItem < 14999)
            {
                // Within types 14000 to 14998, only shop ids 14002 and 14003 can take an event
                // price, each gated by its own day-event check.
                if ((item.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) || (item.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
                {
                    FMDayEvent eventInfo = FMDayEvent.GetDayEventByShopId(item.nID);
                    if (eventInfo != null)
                    {
                        nPrice = eventInfo.Value;
                    }
                }
            }

            // Runs once MBUtil.CheckForBuy accepts the price. If a character pack flow is already
            // marked in progress, it only re-enables the slot and stops.
            System.Action doneAction = delegate ()
            {
                if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
                {
                    if (m_bBuyCharacter == true)
                    {
                        if (onDone != null)
                        {
                            onDone(null);
                        }
                        return;
                    }
                }
                if (bShowConfrimPopup)
                {
                    if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
                    {
                        m_bBuyCharacter = true;
                    }

                    // The question text uses the effective nPrice worked out above, not
                    // nPriceSale, so a discounted price is what the player confirms.
                    string strDsecFormat = string.Format(MBText.shop_popup_buy_ask, MBUtil.GetPriceTypeString(item.eTypePrice), MBUtil.NumberFormat(nPrice), MBUtil.GetRewardTypeString(item.eTypeItem), MBUtil.NumberFormat(item.nCount));
                    string strTitleFormat_ = strTitleFormat;
                    if (isPremium)
                    {
                        strTitleFormat_ = strTitleFormat_premium;
                    }
                    // The popup title comes from the shared slot title helper rather than from the
                    // local format strings.
                    string strTitle = MBShopInfomation.GetShopItemTitleString(item);

                    if (item.isFreePack)
                    {
                        strDsecFormat = string.Format(MBText.shop_popup_buy_ask_free, MBUtil.GetRewardTypeString(item.eTypeItem));
                    }

                    Debug.Log("### ConfirmPopup 1");
                    // ConfirmPopup sends nothing by itself; the request is sent only when the
                    // player presses the confirm button.
                    ConfirmPopup(item, strTitle, strDsecFormat);

                    // onDone runs as soon as the confirm popup is shown, so the slot collider is
                    // re-enabled before the player answers, and m_isBuyRequest takes over blocking
                    // taps after confirmation.
                    if (onDone != null)
                    {
                        onDone(null);
                    }
                }
                else
                {
                    if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
                    {
                        m_bBuyCharacter = true;
                    }
                    // In this path onDone is forwarded as onResult, so the slot is re-enabled only
                    // when the server responds. From OnClicked, bShowConfrimPopup is always true
                    // on the paid path, so this runs only when a caller passes false.
                    requestBuyItem(item, null, onDone);
                }
            };

            // A rejected price check still has to re-enable the slot. m_bBuyCharacter has not been
            // set yet at this point, so there is nothing else to undo.
            System.Action failAction = delegate ()
            {
                if (onDone != null)
                {
                    onDone(null);
                }
            };

            // Keeps any popup CheckForBuy opens in m_systemPopup so CloseSystemPopup can close it
            // on back input.
            System.Action<MBPopupLayer> popupAction = delegate (MBPopupLayer popup)
            {
                m_systemPopup = popup;
            };

            MBUtil.CheckForBuy(item.eTypePrice, nPrice, doneAction, failAction, popupAction);
        }
    }

    /// <summary>
    /// Pushes an OK/Cancel popup. OK marks a purchase as pending and sends the request. Cancel
    /// clears the character flag for character packs. The popup becomes m_systemPopup so back input
    /// closes it.
    /// </summary>
    protected virtual void ConfirmPopup(MBShopItem item, string strTitle, string strDesc)
    {
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(strTitle, strDesc, true, false);

        // Clears the character-pack and buy-request flags after any response, success or failure.
        System.Action<NetResponse> onDone = (NetResponse result) =>
        {
            m_bBuyCharacter = false;
            m_isBuyRequest = false;
        };

        // m_isBuyRequest is set before the request goes out, so OnClicked and GetClickItem ignore
        // taps until onDone clears it.
        popup.m_onBtn0 = delegate ()
        {
            m_isBuyRequest = true;
            requestBuyItem(item, null, onDone);
        };
        // Cancel only resets the character flag; m_isBuyRequest was never set for this popup.
        popup.m_onBtn1 = delegate ()
        {
            if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK)
            {
                m_bBuyCharacter = false;
            }
        };
        m_systemPopup = popup;
    }

    
    /// <summary>
    /// Sends a present (gift) request for item, with strUid and an optional receipt, through
    /// RequestFuncPresentItemWithIAP. The success handling mirrors requestBuyItem: card packs open
    /// pack popups, and other items update package history and local amounts before
    /// onPresentSuccessed. The onDone parameter is used only by the building pack popup.
    /// </summary>
    protected virtual void requestPresentItem(MBShopItem item, string strUid = "", IAPReceipt info = null, System.Action<NetResponse> onResult = null, System.Action onDone = null)
    {
        BuyItemResponse buyResopnse = new BuyItemResponse();
        // The handler calls result.isSuccess() directly, so it expects a non-null result. onResult
        // is called after the success handling, and also on failure.
        buyResopnse.onDone = (NetResponse result) =>
        {
            if (result.isSuccess())
            {
                // The slots are refreshed only while the store popup exists, since
                // Scene400Store1.m_shopPop being null means there is nothing to redraw.
                if (Scene400Store1.m_shopPop != null)
                {
                    UpdateShopInfo();
                }

                // 팩종류
                if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK
                    ||
                    item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK)
                {
                    // The pack popup's OnResultBuy refreshes the slots after a buy made from
                    // inside the popup, while onClose shows the store again.
                    PACK_TYPE packType = MBShopInfomation.GetPackType(item);

                    System.Action<BuyItemResponse> OnResultBuy = delegate (BuyItemResponse response)
                    {
                        if (Scene400Store1.m_shopPop != null)
                        {
                            UpdateShopInfo();
                        }
                    };
                    // Shows the cards returned in the response. The re-buy pricing fields from the
                    // same response are then copied into the popup's slot so a second purchase
                    // uses the server's next price.
                    MBOpenPackPopup packPopup = MBUIStateManager.Instance.PushOpenPackBuildingPopup(packType, buyResopnse.m_cards);
                    packPopup.m_visibleBuyButton = true;
                    packPopup.onResultBuy = OnResultBuy;
                    packPopup.onDone = onDone;
                    packPopup.onClose = delegate ()
                    {
                        Scene400Store1.SetVisibleShop(true, MBShopPopup.StorePopupType.BuildingPack);
                    };
                    if (packPopup.shopInfomation != null)
                    {
                        packPopup.shopInfomation.rebuyPrice = buyResopnse.re_buy_price;
                        packPopup.shopInfomation.next_price = buyResopnse.next_price;
                        packPopup.shopInfomation.next_pt = buyResopnse.next_pt;
                        packPopup.shopInfomation.next_repeat_cnt = buyResopnse.next_repeat_cnt;
                        packPopup.shopInfomation.max_order_number = buyResopnse.max_order_number;
                        packPopup.shopInfomation.max_sale_pt = buyResopnse.max_sale_pt;
                        packPopup.shopInfomation.starttime = buyResopnse.starttime;
                        packPopup.shopInfomation.endtime = buyResopnse.endtime;
                    }

                   // The store is hidden while the pack result is on screen. onClose above shows
                   // it again.
                   Scene400Store1.SetVisibleShop(false, MBShopPopup.StorePopupType.BuildingPack);


                }
                else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK
                    || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK)
                {
                    // Same pattern for character packs. The V2 popup takes the re-buy pricing as
                    // arguments instead of having it copied in afterwards.
                    PACK_TYPE packType = MBShopInfomation.GetPackType(item);

                    System.Action<BuyItemResponse> OnResultBuy = delegate (BuyItemResponse response)
                    {
                        if (Scene400Store1.m_shopPop != null)
                        {
                            UpdateShopInfo();
                        }
                    };
                    Transform parent = MBSceneManager.Instance().GetCurrentSceneState().GetComponentInChildren<UIRoot>().transform;
                    MBOpenPackCharacterPopup packPopup = MBUIStateManager.Instance.PushOpenPackCharPopupV2(parent, packType, MBOpenPackCharacterPopup.CharacterPopupType.CharacterPackDetail, buyResopnse.m_chars, true,
                        buyResopnse.re_buy_price, buyResopnse.next_price, buyResopnse.next_pt, buyResopnse.next_repeat_cnt, buyResopnse.max_order_number, buyResopnse.max_sale_pt, buyResopnse.starttime, buyResopnse.endtime);
                    packPopup.onBuyItem = OnResultBuy;
                    packPopup.onClose = delegate ()
                    {
                        Scene400Store1.SetVisibleShop(true, MBShopPopup.StorePopupType.CharacterPack);
                    };

                    Scene400Store1.SetVisibleShop(false, MBShopPopup.StorePopupType.CharacterPack);
                }
                else
                {
                    // 패키지 아이템이면
                    if (item.isPackageItem)
                    {
                        // Merges the server's purchase history into the global package list, but
                        // only entries whose id matches this item. A matching global entry gets
                        // its add time and buy count overwritten, and a new entry is appended only
                        // when no id matched. For example, a global entry for id 5 with count 1
                        // and a server entry for id 5 with count 2 leaves one entry with count 2.
                        for (int iter = 0; iter < result.retdata["user_history"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["user_history"][iter];
                            FMPackageItemHistory buyHistory = new FMPackageItemHistory(hNode);
                            if (buyHistory.nID == item.nID)
                            {
                                // The inner loop does not break, so every global entry with this
                                // id is updated.
                                bool isKeyMatched = false;
                                for (int i = 0; i < MBGlobal.Instance().mListNewPackageItemHistory.Count; i++)
                                {
                                    if (MBGlobal.Instance().mListNewPackageItemHistory[i].nID == buyHistory.nID)
                                    {
                                        MBGlobal.Instance().mListNewPackageItemHistory[i].lAddTime = buyHistory.lAddTime;
                                        MBGlobal.Instance().mListNewPackageItemHistory[i].nBuyCnt = buyHistory.nBuyCnt;
                                        isKeyMatched = true;
                                    }
                                }

                                if (!isKeyMatched)
                                {
                                    MBGlobal.Instance().mListNewPackageItemHistory.Add(buyHistory);
                                }
                            }
                        }

                        // Asks the server for the mail count again, since some rewards of the
                        // package are sent to the mailbox.
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount());

                        // Only executed rewards with send_mail 0 are applied locally. Mailed
                        // rewards are skipped because they arrive through the mailbox. For
                        // example, item_type GOLD, item_amount 1000 and send_mail 0 adds 1000 gold
                        // at once.
                        if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
                        {
                            for (int i = 0; i < result.retdata["excute_item"].Count; i++)
                            {
                                SimpleJSON.JSONNode node = result.retdata["excute_item"][i];

                                if (node["send_mail"].AsInt == 0)
                                {
                                    _SetAmount((MB_SHOP_TYPE_ITEM)node["item_type"].AsInt, node["item_amount"].AsDouble);
                                }
                            }
                        }
                    }

                    // The success popup is reached only for items that are not card packs; pack
                    // purchases show their own result popup instead.
                    onPresentSuccessed(item);
                }
            }

            // Runs whether or not the request succeeded, after any success handling, so callers
            // can re-enable input on failure too.
            if (onResult != null)
            {
                onResult(result);
            }
        };

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncPresentItemWithIAP(item, info, buyResopnse, false, strUid));
    }

    /// <summary>
    /// Sends a buy request and handles the response. On success it leaves the shop tutorial step if
    /// active and refreshes the slots. Building and character card packs then open result popups.
    /// Other items run each flag branch that applies (currency refresh, season pass, package,
    /// nation, challenge ticket, trophy) before OnBuySuccessed. These are separate ifs, so an item
    /// with several flags runs each matching branch.
    /// </summary>
    protected virtual void requestBuyItem(MBShopItem item, IAPReceipt info = null, System.Action<NetResponse> onResult = null, System.Action onDone = null)
    {
        // Captured before the request so the nation result popup receives the free-pack state of
        // the item as it was when sent.
        bool isFreePack = item.isFreePack;

        BuyItemResponse buyResopnse = new BuyItemResponse();
        buyResopnse.onDone = (NetResponse result) =>
        {
            if (result.isSuccess())
            {
                // While the main menu tutorial is on its shop step, a successful purchase removes
                // the tutorial object from the main menu scene if that scene is loaded.
                if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop)
                {
                    Scene010MainMenu scene = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
                    if (scene != null)
                        scene.DestroyTutoObj();
                }

                if (Scene400Store1.m_shopPop != null)
                {
                    UpdateShopInfo();
                }

                // 팩종류
                int nIndex = _ItemList.IndexOf(item);
                if (item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK_LEGEND || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_BUILDING_PRIMIUM_CARD_PACK 
                    || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP1_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP2_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP3_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_NATION_GROUP4_CARD_PACK)
                {
                    PACK_TYPE packType = MBShopInfomation.GetPackType(item);

                    System.Action<BuyItemResponse> OnResultBuy = delegate (BuyItemResponse response)
                    {
                        if (Scene400Store1.m_shopPop != null)
                        {
                            UpdateShopInfo();
                        }
                    };

                    // The landmark pack popup is parented under the current scene's UIRoot, and
                    // the re-buy pricing from the response is copied into its slot as in the
                    // present path.
                    Transform parent = MBSceneManager.Instance().GetCurrentSceneState().GetComponentInChildren<UIRoot>().transform;
                    FMOpenLandMarkPackPopup packPopup = MBUIStateManager.Instance.PushOpenLandMarkPackPopup(packType, buyResopnse.m_cards, parent, true);
                    packPopup.m_visibleBuyButton = true;
                    packPopup.OnResultBuy = OnResultBuy;
                    if (packPopup.ShopInfomation != null)
                    {
                        packPopup.ShopInfomation.rebuyPrice = buyResopnse.re_buy_price;
                        packPopup.ShopInfomation.next_price = buyResopnse.next_price;
                        packPopup.ShopInfomation.next_pt = buyResopnse.next_pt;
                        packPopup.ShopInfomation.next_repeat_cnt = buyResopnse.next_repeat_cnt;
                        packPopup.ShopInfomation.max_order_number = buyResopnse.max_order_number;
                        packPopup.ShopInfomation.max_sale_pt = buyResopnse.max_sale_pt;
                        packPopup.ShopInfomation.starttime = buyResopnse.starttime;
                        packPopup.ShopInfomation.endtime = buyResopnse.endtime;
                    }

                    Scene400Store1.SetVisibleShop(false, MBShopPopup.StorePopupType.BuildingPack);
                }
                else if (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_PREMIUM || item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK_LEGEND || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_CARD_PACK 
                    || item.eTypeItem == MB_SHOP_TYPE_ITEM.FREE_CHARACTER_PRIMIUM_CARD_PACK)
                {
                    PACK_TYPE packType = MBShopInfomation.GetPackType(item);

                    System.Action<BuyItemResponse> OnResultBuy = delegate (BuyItemResponse response)
                    {
                        if (Scene400Store1.m_shopPop != null)
                        {
                            UpdateShopInfo();
                        }
                    };

                    Transform parent = MBSceneManager.Instance().GetCurrentSceneState().GetComponentInChildren<UIRoot>().transform;
                    MBOpenPackCharacterPopup packPopup = MBUIStateManager.Instance.PushOpenPackCharPopupV2(parent, packType, MBOpenPackCharacterPopup.CharacterPopupType.CharacterPackDetail, buyResopnse.m_chars, true,
                        buyResopnse.re_buy_price, buyResopnse.next_price, buyResopnse.next_pt, buyResopnse.next_repeat_cnt, buyResopnse.max_order_number, buyResopnse.max_sale_pt, buyResopnse.starttime, buyResopnse.endtime);
                    packPopup.onBuyItem = OnResultBuy;
                    packPopup.onClose = delegate ()
                    {
                        Scene400Store1.SetVisibleShop(true, MBShopPopup.StorePopupType.CharacterPack);
                    };

                    // Reparenting under UIRoot, then zeroing local position and using unit scale,
                    // places the popup at the root's origin at its normal size.
                    packPopup.transform.parent = parent;
                    packPopup.transform.localPosition = Vector3.zero;
                    packPopup.transform.localScale = Vector3.one;

                    Scene400Store1.SetVisibleShop(false, MBShopPopup.StorePopupType.CharacterPack);
                }
                else
                {
                    // A gold purchase changes the prices that the loaded money shop and start item
                    // popups display, so each is refreshed if it is loaded.
                    if(item.eTypeItem == MB_SHOP_TYPE_ITEM.GOLD)
                    {
                        FMPopupMoneyShop gold_popup = MBUIStateManager.Instance.GetLoadedPopup(FMPopupMoneyShop.StateName) as FMPopupMoneyShop;
                        if(gold_popup != null)
                        {
                            gold_popup.SetListPrice();
                        }

                        FMStartItemPopup pop = MBUIStateManager.Instance.GetLoadedPopup(FMStartItemPopup.StateName) as FMStartItemPopup;
                        if(pop!=null)
                        {
                            pop.SetPrice();
                        }
                    }
                    // A diamond purchase refreshes only the start item popup's prices.
                    if (item.eTypeItem == MB_SHOP_TYPE_ITEM.DIAMOND)
                    {
                        FMStartItemPopup pop = MBUIStateManager.Instance.GetLoadedPopup(FMStartItemPopup.StateName) as FMStartItemPopup;
                        if (pop != null)
                        {
                            pop.SetPrice();
                        }
                    }

                    // The pass ticket is marked owned locally without waiting for a reload, and
                    // the season pass popup is rebuilt if it is currently loaded.
                    if (item.isSeasonPassTicket)
                    {
                        MBUserInfo.Instance.SeasonPass.HasPassTicket = true;
                        // The popup's state name is its prefab path: the UI popup folder followed
                        // by "Popup_SeasonPass2".
                        string stateName = string.Format("{0}Popup_SeasonPass2", MBResConst.UI_POPUP_PATH);
                        FMSeasonPassPopup popup = MBUIStateManager.Instance.GetLoadedPopup(stateName) as FMSeasonPassPopup;
                        if (popup != null)
                            popup.InitSeasonPass(false);
                    }

                    // Same history merge, mail refresh and local reward application as in
                    // requestPresentItem, applied to the package history list.
                    if (item.isPackageItem)
                    {
                        for (int iter = 0; iter < result.retdata["user_history"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["user_history"][iter];
                            FMPackageItemHistory buyHistory = new FMPackageItemHistory(hNode);
                            if(buyHistory.nID == item.nID)
                            {
                                bool isKeyMatched = false;
                                for (int i = 0; i < MBGlobal.Instance().mListNewPackageItemHistory.Count; i++)
                                {
                                    if (MBGlobal.Instance().mListNewPackageItemHistory[i].nID == buyHistory.nID)
                                    {
                                        MBGlobal.Instance().mListNewPackageItemHistory[i].lAddTime = buyHistory.lAddTime;
                                        MBGlobal.Instance().mListNewPackageItemHistory[i].nBuyCnt = buyHistory.nBuyCnt;
                                        isKeyMatched = true;
                                    }
                                }

                                if(!isKeyMatched)
                                {
                                    MBGlobal.Instance().mListNewPackageItemHistory.Add(buyHistory);
                                }
                            }
                        }

                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount());

                        if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
                        {
                            for (int i = 0; i < result.retdata["excute_item"].Count; i++)
                            {
                                SimpleJSON.JSONNode node = result.retdata["excute_item"][i];

                                if(node["send_mail"].AsInt == 0)
                                {
                                    _SetAmount((MB_SHOP_TYPE_ITEM)node["item_type"].AsInt, node["item_amount"].AsDouble);
                                }
                            }                           
                        }
                    }

                    // Nation items merge their history into the stone history list. The newly
                    // granted skills are then collected from "new_nation_item_list", each marked
                    // isNew, saved to user info, and shown in the skill result popup. Premium
                    // items use the second effect sprite and others the first.
                    if (item.isNationItem)
                    {
                        for (int iter = 0; iter < result.retdata["user_history"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["user_history"][iter];
                            FMStoneItemHistory buyHistory = new FMStoneItemHistory(hNode);
                            if (buyHistory.nID == item.nID)
                            {
                                bool isKeyMatched = false;
                                for (int i = 0; i < MBGlobal.Instance().mListStoneItemHistory.Count; i++)
                                {
                                    if (MBGlobal.Instance().mListStoneItemHistory[i].nID == buyHistory.nID)
                                    {
                                        MBGlobal.Instance().mListStoneItemHistory[i].lAddTime = buyHistory.lAddTime;
                                        MBGlobal.Instance().mListStoneItemHistory[i].nBuyCnt = buyHistory.nBuyCnt;
                                        isKeyMatched = true;
                                    }
                                }

                                if (!isKeyMatched)
                                {
                                    MBGlobal.Instance().mListStoneItemHistory.Add(buyHistory);
                                }
                            }
                        }

                        // Cleared first so the result popup lists only this purchase's skills.
                        m_listNationSkillBuyResult.Clear();

                        for (int iter = 0; iter < result.retdata["new_nation_item_list"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["new_nation_item_list"][iter];
                            FMNationSkillServerData skillItemData = new FMNationSkillServerData(hNode);
                            skillItemData.isNew = true;

                            m_listNationSkillBuyResult.Add(skillItemData);
                        }

                        // 구매 actor저장
                        MBUserInfo.Instance.SetNationSkillServerData_Update(result.retdata["new_nation_item_list"].AsArray);

                        // 구매한 스톤 띄우자
                        MBUIStateManager.Instance.PushShopSkillResultPopup(m_listNationSkillBuyResult,
                                                                        (item.isPremium) ? BUFF_STONE_EFFECT_SPRITENAME.img_skill_02.ToString() : BUFF_STONE_EFFECT_SPRITENAME.img_skill_01.ToString(),
                                                                        item, isFreePack);
                    }

                    // Challenge tickets keep their own history list and apply executed rewards
                    // locally, with the same send_mail 0 rule.
                    if (item.isChallengeTicket)
                    {
                        for (int iter = 0; iter < result.retdata["user_history"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["user_history"][iter];
                            FMPackageItemHistory buyHistory = new FMPackageItemHistory(hNode);
                            if (buyHistory.nID == item.nID)
                            {
                                bool isKeyMatched = false;
                                for (int i = 0; i < MBGlobal.Instance().mListChallengeTicketHistory.Count; i++)
                                {
                                    if (MBGlobal.Instance().mListChallengeTicketHistory[i].nID == buyHistory.nID)
                                    {
                                        MBGlobal.Instance().mListChallengeTicketHistory[i].lAddTime = buyHistory.lAddTime;
                                        MBGlobal.Instance().mListChallengeTicketHistory[i].nBuyCnt = buyHistory.nBuyCnt;
                                        isKeyMatched = true;
                                    }
                                }

                                if (!isKeyMatched)
                                {
                                    MBGlobal.Instance().mListChallengeTicketHistory.Add(buyHistory);
                                }
                            }
                        }

                        if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
                        {
                            for (int i = 0; i < result.retdata["excute_item"].Count; i++)
                            {
                                SimpleJSON.JSONNode node = result.retdata["excute_item"][i];

                                if (node["send_mail"].AsInt == 0)
                                {
                                    _SetAmount((MB_SHOP_TYPE_ITEM)node["item_type"].AsInt, node["item_amount"].AsDouble);
                                }
                            }
                        }
                    }

                    // Trophy shop items keep their own history list, refresh the mail count, and
                    // apply executed rewards with the same send_mail 0 rule.
                    if (item.isTrophyShopItem)
                    {
                        for (int iter = 0; iter < result.retdata["user_history"].Count; iter++)
                        {
                            SimpleJSON.JSONNode hNode = result.retdata["user_history"][iter];
                            FMPackageItemHistory buyHistory = new FMPackageItemHistory(hNode);
                            if (buyHistory.nID == item.nID)
                            {
                                bool isKeyMatched = false;
                                for (int i = 0; i < MBGlobal.Instance().mListShopTrophyHistory.Count; i++)
                                {
                                    if (MBGlobal.Instance().mListShopTrophyHistory[i].nID == buyHistory.nID)
                                    {
                                        MBGlobal.Instance().mListShopTrophyHistory[i].lAddTime = buyHistory.lAddTime;
                                        MBGlobal.Instance().mListShopTrophyHistory[i].nBuyCnt = buyHistory.nBuyCnt;
                                        isKeyMatched = true;
                                    }
                                }

                                if (!isKeyMatched)
                                {
                                    MBGlobal.Instance().mListShopTrophyHistory.Add(buyHistory);
                                }
                            }
                        }

                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncTotalMailCount());

                        if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0)
                        {
                            for (int i = 0; i < result.retdata["excute_item"].Count; i++)
                            {
                                SimpleJSON.JSONNode node = result.retdata["excute_item"][i];

                                if (node["send_mail"].AsInt == 0)
                                {
                                    _SetAmount((MB_SHOP_TYPE_ITEM)node["item_type"].AsInt, node["item_amount"].AsDouble);
                                }
                            }
                        }
                    }



                    // For nation items this only clears m_isBuyRequest (when m_showSuccess is
                    // set), since the skill result popup has already been shown.
                    OnBuySuccessed(item);
                }
            }

            // Called after all success handling, and also on failure.
            if (onResult != null)
            {
                onResult(result);
            }
        };

        // For nation items bought from the skill management scene, that scene's
        // OnClickedSortingEquip is called with "0" before the request is sent, not after the
        // response.
        if ((item.isNationItem == true))
        {
            MB_SCENE eCurScene = MBSceneManager.Instance().GetCurrentScene();
            if (eCurScene == MB_SCENE._300_NATION_SKILL_MANAGE)
            {
                Scene300SkillManage scene300SkillManage = MBSceneManager.Instance().GetCurrentSceneState() as Scene300SkillManage;
                if (scene300SkillManage != null)
                {
                    scene300SkillManage.OnClickedSortingEquip("0");
                }
            }
        }

        // The coroutine runs on the main frame object, not on this component, so it keeps running
        // and the response handler still fires even if this screen is disabled meanwhile.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, buyResopnse, false));
    }

    /// <summary>
    /// Shows the present success popup when m_showSuccess is set. The title is strTitleFormat with
    /// BBCode removed, formatted with the item count.
    /// </summary>
    private void onPresentSuccessed(MBShopItem item)
    {
        if (m_showSuccess == true)
        {
            string strTitle = string.Empty;
            string strDesc = string.Empty;
            strTitle = string.Format(MBUtil.RemoveBBCode(strTitleFormat), MBUtil.NumberFormat(item.nCount));
            strDesc = MBText.ShopPresent_success;

            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, strDesc);
            if (popup != null)
            {
                popup.onClose = OnCloseBuyPopup;
                // The fixed panel depth of 299 is meant to draw the popup above the store panels.
                // The popup is kept in m_systemPopup so back input can close it.
                popup.GetComponent<UIPanel>().depth = 299;
                m_systemPopup = popup;
            }
            m_isBuyRequest = false;
        }
    }

    /// <summary>
    /// Builds the buy success popup when m_showSuccess is set. Packages get a description only and
    /// an empty title. Nation items get no popup, because requestBuyItem already showed the skill
    /// result. Other items get the formatted count title and the standard success text.
    /// </summary>
    protected virtual void OnBuySuccessed(MBShopItem item)
    {
        if (m_showSuccess == true)
        {
            string strTitle = string.Empty;
            string strDesc = string.Empty;

            if (item.isPackageItem)
            {
                string strPackageName = item.strName;
                // Grouped packages show the continue-to-buy text only when a next group item
                // exists with a percent above zero. Otherwise they fall back to the same text as
                // ungrouped packages.
                if (item.package_group_id > 0)
                {
                    if (m_nextGroupItem != null && m_nextGroupItem.package_ui_percent > 0)
                    {
                        System.DateTime dt = MBUtil.ConvertDateToKoreaTime(m_nextGroupItem.package_end_date_timestamp);
                        // Month and day are printed without padding and hour and minute with two
                        // digits, so month 3, day 7, 09:05 gives "3/7 09:05".
                        string timeStr = string.Format("{0}/{1} {2:D2}:{3:D2}", dt.Month.ToString(), dt.Day.ToString(), dt.Hour, dt.Minute);
                        strDesc = string.Format(MBText.package_continue_buy_complete_text, strPackageName, timeStr, m_nextGroupItem.package_ui_percent.ToString());
                    }
                    else
                    {
                        string strFormat = string.Format(MBText.popup_shop_package_success_title, strPackageName);
                        strFormat += "\n";
                        strDesc = strFormat + MBText.popup_shop_package_success_text;
                    }
                }
                else
                {
                    string strFormat = string.Format(MBText.popup_shop_package_success_title, strPackageName);
                    strFormat += "\n";
                    strDesc = strFormat + MBText.popup_shop_package_success_text;
                }
            }
            else if (item.isNationItem == true)
            {
                // Clears the pending flag here because this path returns before the shared popup
                // code below.
                m_isBuyRequest = false;
                return;
            }
            else
            {
                // The regular title is the slot title format without BBCode, filled with the
                // purchased count.
                strTitle = string.Format(MBUtil.RemoveBBCode(strTitleFormat), MBUtil.NumberFormat(item.nCount));
                strDesc = MBText.shop_popup_success;
            }

            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(strTitle, strDesc);
            if (popup != null)
            {
                popup.onClose = OnCloseBuyPopup;
                popup.GetComponent<UIPanel>().depth = 299;
                m_systemPopup = popup;
            }
            m_isBuyRequest = false;
        }
    }

    /// <summary>
    /// Called when a success popup closes. It runs the external onCloseBuyPopup hook first, then
    /// closes the present popup if it is loaded and active.
    /// </summary>
    protected virtual void OnCloseBuyPopup()
    {
        if(onCloseBuyPopup != null)
        {
            onCloseBuyPopup();
        }

        FMShopPresent startPopup = MBUIStateManager.Instance.GetLoadedPopup(FMShopPresent.StateName) as FMShopPresent;
        if(null != startPopup && startPopup.gameObject.activeInHierarchy)
        {
            startPopup.CloseStart();
            return;
        }
    }

    /// <summary>
    /// Optional hook called each time a success popup closes, before the present popup is closed.
    /// </summary>
    public System.Action onCloseBuyPopup;

    /// <summary>
    /// True while a character-pack purchase is in flight. It makes doneAction return early, so a
    /// second character-pack flow cannot start. ConfirmPopup's callbacks, the free-pack response
    /// and Start clear it.
    /// </summary>
    private bool m_bBuyCharacter = false;
    /// <summary>
    /// Set when the player confirms a purchase. While true, OnClicked and GetClickItem ignore taps.
    /// The success popups (when m_showSuccess is true), the confirm popup's response callback and
    /// OnDisable clear it.
    /// </summary>
    private bool m_isBuyRequest = false;

    /// <summary>
    /// Applies one executed reward to the local state. Gold, diamond and friend points are cast to
    /// int before adding, which drops any fraction (2.9 adds 2), and then refresh the top bar.
    /// In-game money is added as a double. Challenge tickets and trophies change the design data
    /// without a UI refresh. Any other type is ignored.
    /// </summary>
    protected void _SetAmount(MB_SHOP_TYPE_ITEM type, double amount)
    {
        switch(type)
        {
            case MB_SHOP_TYPE_ITEM.GOLD:
                MBUserInfo.Instance.nGold.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            case MB_SHOP_TYPE_ITEM.DIAMOND:
                MBUserInfo.Instance.nDiamond.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            case MB_SHOP_TYPE_ITEM.FRIENDPOINT:
                MBUserInfo.Instance.nFriendPoint.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            // The only case that keeps fractional amounts, because the field itself is a double.
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                MBUserInfo.Instance.dGame_Money += amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            // These two update competition design data directly and do not touch the top bar.
            case MB_SHOP_TYPE_ITEM.CHALLENGE_TICKET:
                MBDesignData.m_CompetitionDesign.challenge_ticket += (int)amount;
                break;
            case MB_SHOP_TYPE_ITEM.TROPHY:
                MBDesignData.m_CompetitionDesign.trophy += (int)amount;
                break;
        }
    }

    #endregion 
}
