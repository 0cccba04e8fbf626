/*
 * Drives a store grid of stone shop items whose purchases can be capped per item, reading the item
 * list and the purchase history from MBGlobal once in Awake. Start numbers each grid cell, sizes
 * and centres the grid, then _RefreshStoneItemHistory sets each cell's limit text and buy button
 * from the shared history list. That refresh reruns on enable, after a successful purchase and
 * once per real-time second in Update. showBuyPopup checks deck space, applies day-event prices
 * and hands the confirmation to ConfirmPopup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MBUIStoreStone : Scene40xStoreCurrency
{
    /// <summary>
    /// Holds MBGlobal's history list itself, not a copy, so counts updated there show up at the
    /// next refresh; each entry pairs an item nID with nBuyCnt.
    /// </summary>
    List<FMStoneItemHistory> m_listItemHistory;

    void Awake()
    {
        _ItemList = MBGlobal.Instance().mListShopStoneItem;
        strTitleFormat = string.Empty;
        strTitleFormat_premium = string.Empty;
        strBonusFormat = MBText.shop_Bonus;
        m_listItemHistory = MBGlobal.Instance().mListStoneItemHistory;
    }

    protected override void Start()
    {
        base.Start();

        // Stops at the shorter of the item list and the grid, so surplus cells or items are left
        // untouched; each cell gets its list position before UpdateShopInfo runs.
        for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; i++)
        {
            Transform item_obj = m_shopGrid.Elements[i].gameObject.transform;
            MBShopInfomation _info = item_obj.gameObject.GetComponent<MBShopInfomation>();
            _info.index = i;
            _info.UpdateShopInfo();
        }
        // Width assumes 350 per item: 4 items give 1400.
        m_shopGrid.width = _ItemList.Count * 350;
        _RefreshScrollView();
        _RefreshStoneItemHistory();
    }

    void _RefreshScrollView()
    {
        if (m_shopScrollView.panel != null)
        {
            Vector2 viewSize = m_shopScrollView.panel.GetViewSize();
            // When all cells fit, scrolling is switched off and the grid is shifted left by half
            // its total width to centre it: with cell size 300 and 3 items, 900 is under a
            // 1000-wide view, so x becomes -450.
            if (m_shopGrid.m_fCellSize * _ItemList.Count < viewSize.x)
            {
                m_shopScrollView.enabled = false;
                float _newX = (m_shopGrid.m_fCellSize * _ItemList.Count) * 0.5f;
                m_shopGrid.transform.localPosition = new Vector3(-_newX, 0f, 0f);
            }
            else
            {
                m_shopScrollView.enabled = true;
            }
        }
    }

    void _RefreshStoneItemHistory()
    {
        for (int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; i++)
        {
            Transform item_obj = m_shopGrid.Elements[i].gameObject.transform;
            MBShopInfomation _info = item_obj.gameObject.GetComponent<MBShopInfomation>();
            // Cells without a bound item are skipped and keep whatever state they had.
            if (_info.shopItem == null)
            {
                continue;
            }

            // nBuyType 0 has no limit, so both history objects are hidden; isPossibleItemBuy
            // returns true for it, so its button stays enabled.
            if (_info.shopItem.nBuyType == 0)
            {
                _SetBuyInfoHistory(_info, true);
            }
            else
            {
                _SetBuyInfoHistory(_info);
            }

            _SetBuyButtonActive(_info);
        }
    }

    /// <summary>
    /// Shows one of the on/off info objects, chosen by whether the limit is reached, and writes the
    /// same history text into whichever labels exist; bForceOff hides both and skips the text.
    /// </summary>
    void _SetBuyInfoHistory(MBShopInfomation info, bool bForceOff = false)
    {
        if (bForceOff == true)
        {
            if (info.m_goNationBuyInfo_on != null)
            {
                info.m_goNationBuyInfo_on.SetActive(false);
            }
            if (info.m_goNationBuyInfo_off != null)
            {
                info.m_goNationBuyInfo_off.SetActive(false);
            }
            return;
        }

        bool bIsPossibleBuy = isPossibleItemBuy(info.shopItem);

        if (info.m_goNationBuyInfo_on != null)
        {
            info.m_goNationBuyInfo_on.SetActive(bIsPossibleBuy);
            if (info.m_lbNationBuyInfo_on != null)
            {
                info.m_lbNationBuyInfo_on.text = _GetStoneItemBuyHistory(info.shopItem);
            }
        }

        if (info.m_goNationBuyInfo_off != null)
        {
            info.m_goNationBuyInfo_off.SetActive(!bIsPossibleBuy);
            if (info.m_lbNationBuyInfo_off != null)
            {
                info.m_lbNationBuyInfo_off.text = _GetStoneItemBuyHistory(info.shopItem);
            }
        }
    }

    void _SetBuyButtonActive(MBShopInfomation info)
    {
        if (info.m_buyBT == null)
        {
            return;
        }

        BoxCollider _box = info.m_buyBT.GetComponent<BoxCollider>();
        if (_box == null)
        {
            return;
        }

        // The collider is what accepts taps, so disabling it blocks buying; the sprite swap is
        // only the visual cue and is skipped when there is no UISprite.
        bool bIsPossibleBuy = isPossibleItemBuy(info.shopItem);
        _box.enabled = bIsPossibleBuy;

        UISprite _spr = info.m_buyBT.GetComponent<UISprite>();
        if (_spr == null)
        {
            return;
        }

        if (bIsPossibleBuy == true)
        {
            _spr.spriteName = "btn_green";
        }
        else
        {
            _spr.spriteName = "btn_gray";
        }
    }

    /// <summary>
    /// Builds the limit text: nBuyType 1 to 4 each pick a format that receives the limit as {0} and
    /// the purchase count as {1}; any other type returns the unlimited text directly.
    /// </summary>
    string _GetStoneItemBuyHistory(MBShopItem item)
    {
        if (item == null)
        {
            Debug.Log("MBUIStoreStone::_GetStoneItemBuyHistory(), null == item");
            return string.Empty;
        }

        string _formatBase = string.Empty;
        string _body = string.Empty;

        if (item.nBuyType == 1)
        {
            _formatBase = MBText.shop_package_sub_account;
        }
        else if (item.nBuyType == 2)
        {
            _formatBase = MBText.shop_package_sub_month;
        }
        else if (item.nBuyType == 3)
        {
            _formatBase = MBText.shop_package_sub_week;
        }
        else if (item.nBuyType == 4)
        {
            _formatBase = MBText.shop_land_skill_day_limit;
        }
        else
        {
            return MBText.shop_package_sub_unlimited;
        }

        int _limit = (int)item.nBuyLimitCoutn;
        int _cur = 0;

        // No break: if the history holds the same nID twice, the last entry wins; no entry leaves
        // the count at 0.
        for (int i = 0; i < m_listItemHistory.Count; i++)
        {
            if (m_listItemHistory[i].nID == item.nID)
            {
                _cur = m_listItemHistory[i].nBuyCnt;
            }
        }
        _body = string.Format(_formatBase, _limit, _cur);

        // Type 4 replaces the count text with a countdown once the limit is reached, measured to
        // the next hour 0 of the converted clock: at 13:20 it is 24-13-1 = 10 hours and 60-20 = 40
        // minutes, giving 10:40; at 13:00 the minutes would be 60, so it becomes 11:00.
        if (item.nBuyType == 4)
        {
            if (_cur >= _limit)
            {
                DateTime _kTime = MBUtil.ConvertDateToKoreaTime(MBUtil.ToDateTimeFromNow());
                int _remainHour = 24 - _kTime.Hour - 1;
                int _remainMin = 60 - _kTime.Minute;
                if (_remainMin == 60)
                {
                    _remainHour++;
                    _remainMin = 0;
                }
                string _timeString = string.Format("{0:D2}:{1:D2}", _remainHour, _remainMin);

                _body = string.Format(MBText.shop_land_skill_all_buy, _timeString);
            }
        }

        return _body;
    }

    /// <summary>
    /// Returns false for a null item and true for nBuyType 0; otherwise compares the stored count
    /// with nBuyLimitCoutn, so a limit of 3 allows buying at counts 0 to 2 and blocks at 3 or more,
    /// and a limit of 0 always blocks.
    /// </summary>
    bool isPossibleItemBuy(MBShopItem item)
    {
        if (item == null)
        {
            return false;
        }

        if (item.nBuyType == 0)
        {
            return true;
        }

        int _limit = (int)item.nBuyLimitCoutn;
        int _cur = 0;

        for (int i = 0; i < m_listItemHistory.Count; i++ )
        {
            if (m_listItemHistory[i].nID == item.nID)
            {
                _cur = m_listItemHistory[i].nBuyCnt;
            }
        }

        if (_cur >= _limit)
        {
            return false;
        }

        return true;
    }

    protected override void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup, Action<NetResponse> onDone = null)
    {
        // Refuses when the skills already held plus the pack's nCount exceed the deck size: with
        // 48 held, 5 in the pack and size 50, 53 > 50 shows the inventory-full popup.
        if(MBUserInfo.Instance.GetNationSkillServerData().Count + item.nCount > MBUserInfo.Instance.m_nationskill_deck_size)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk("", MBText.menu_skill_tap_skill_inven_full);
            return;
        }

        // Free packs skip the price check and confirmation and request the purchase at once.
        if (item.isFreePack)
        {
            requestBuyItem(item, null, onDone, null);
            return;
        }

        MBShopInfomation info = GetShopInfomationToID(item.nID);
        if (info != null)
        {
            info.SetPrice(item.nPrice, item.eTypePrice == MB_SHOP_TYPE_PRICE.CASH);
        }

        // nPriceSale is the default price checked and shown; an active day event for this item's
        // nID replaces it with the event's Value.
        int nPrice = item.nPriceSale;
        if ((item.eTypeItem == MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK) || (item.eTypeItem == MB_SHOP_TYPE_ITEM.CHARACTER_CARD_PACK))
        {
            if (FMDayEvent.isAvalibleNormalBuildingShop() || FMDayEvent.isAvaliblePrimiumBuildingShop() || FMDayEvent.isAvalibleLuxuryBuildingShop() ||
             FMDayEvent.isAvalibleNormalCharShop() || FMDayEvent.isAvaliblePrimiumCharShop())
            {
                FMDayEvent fmDayEvent = FMDayEvent.GetDayEventByShopId(item.nID);
                if (fmDayEvent != null)
                {
                    nPrice = fmDayEvent.Value;
                }
            }
        }
        else if (((int)item.eTypeItem >= 14000) && ((int)item.eTypeItem < 14999))
        {
            if ((item.nID == 14002 && FMDayEvent.isAvalibleNormalSkillShop()) ||
                (item.nID == 14003 && FMDayEvent.isAvaliblePrimiumSkillShop()))
            {
                FMDayEvent fmDayEvent = FMDayEvent.GetDayEventByShopId(item.nID);
                if (fmDayEvent != null)
                {
                    nPrice = fmDayEvent.Value;
                }
            }
        }

        // CheckForBuy gets three callbacks: the first builds the confirmation text and calls
        // ConfirmPopup, the second reports null to onDone, the third keeps the popup it is handed
        // in m_systemPopup.
        MBUtil.CheckForBuy(item.eTypePrice, nPrice, () =>
        {
            int idx = _ItemList.IndexOf(item);

            NativePluginManager.ProductInfo productInfo = InApp.GetProductInfo(item.nID);
            string bodystr = string.Format(MBText.shop_popup_buy_ask
                , MBUtil.GetPriceTypeString(item.eTypePrice)
                , MBUtil.NumberFormat(nPrice)
                , item.sName);

            string titlestr = item.strName;
            // The item name is a format string with BBCode removed, filled with the formatted
            // nCount.
            string namestr = string.Format(MBUtil.RemoveBBCode(titlestr), MBUtil.NumberFormat(item.nCount));
            ConfirmPopup(item, namestr, bodystr);

        }, () =>
        {
            if (onDone != null)
            {
                onDone(null);
            }
        }, (MBPopupLayer popup) =>
        {
            m_systemPopup = popup;
        });        
    }

    protected override void OnBuySuccessed(MBShopItem item)
    {
        base.OnBuySuccessed(item);
        // Rereads the history after the base class has handled the purchase, so counts and buttons
        // reflect it.
        _RefreshStoneItemHistory();
    }

    void OnEnable()
    {
        base.OnEnable();
        _RefreshStoneItemHistory();
    }

    float fTime = 0f;
    /// <summary>
    /// realtimeSinceStartup ignores Time.timeScale, so the refresh keeps its one-second pace even
    /// when game time is slowed or paused, which keeps the type-4 countdown current.
    /// </summary>
    void Update()
    {
        float fCurrTime = Time.realtimeSinceStartup;
        if (fCurrTime > fTime + 1f)
        {
            fTime = fCurrTime;
            _RefreshStoneItemHistory();
        }
    }

    /// <summary>
    /// Linear search for the first grid cell whose bound item has the given nID; returns null when
    /// none matches, and logs every bound cell it passes.
    /// </summary>
    public MBShopInfomation GetShopInfomationToID(int id)
    {
        for (int i = 0; i < m_shopGrid.Elements.Count; i++)
        {
            GameObject _obj = m_shopGrid.Elements[i].gameObject;
            if (_obj == null)
            {
                continue;
            }

            MBShopInfomation _info = _obj.GetComponent<MBShopInfomation>();
            if (_info == null || _info.shopItem == null)
            {
                continue;
            }

            Debug.Log(string.Format("### ID:{0} Free:{1}", _info.shopItem.nID, _info.shopItem.isFreePack));
            if (_info.shopItem.nID == id)
            {
                return _info;
            }
        }

        return null;
    }
}
