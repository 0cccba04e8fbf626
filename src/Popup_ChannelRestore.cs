/*
 * Shows a purchase popup for restoring a channel (eAllInCare) or buying a channel pass
 * (ePassPort). SetData merges reward entries of the same type, switches the free and paid elements
 * by item price, fills the title, content and price labels and reward slots, and shifts the grid
 * by the number of filled slots. OnClickedPurchase opens a confirm popup. On confirm,
 * MBUtil.CheckForBuy gates an HTTP request whose response adds non-mailed rewards to the user's
 * balances, shows a result popup and, on success, closes with true. Update repaints the price
 * label every frame depending on whether the user can afford the item.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;

public class Popup_ChannelRestore : MBPopupLayer
{
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_ChannelRestore";
    public static string StateName_2 = MBResConst.UI_POPUP_PATH + "Popup_ChannelPass";

    /// <summary>
    /// These serialized references are assigned on the prefab and are used without null checks in
    /// SetData.
    /// </summary>
    [Header("[SafeMoney]")]
    public UILabel m_lbContent;
    public UILabel m_lbPrice;
    public UILabel m_lbPriceOutline;

    float m_topMenuCameraDepth;
    string m_sChannelName = string.Empty;
    Action<bool> m_callback;
    
    /// <summary>
    /// The mode selects the label texts, the confirm text, the HTTP request and the response keys
    /// read back.
    /// </summary>
    ePopupMode m_eMode;
    MBShopItem m_ShopItem;

    public enum ePopupMode
    {
        eAllInCare = 0,
        ePassPort
    }

    public UIGrid m_grid;
    public Popup_ChannelRestoreListItem[] listReward;

    /// <summary>
    /// Captured in Start so _PriceCheckAndSetColor can restore the outline after showing it in red.
    /// This overwrites any inspector value whenever m_lbPrice exists.
    /// </summary>
    public Color m_orgOutlineColor;
    public UILabel m_lbTitle;
    /// <summary>
    /// Set through the last callback of CheckForBuy, so the back key can close that child popup
    /// first.
    /// </summary>
    MBPopupLayer m_systemPopup;

    public Animator m_animator;

    Transform tagChance;
    Transform tagFree;
    Transform btnCash;
    Transform btnFree;
    Transform iconMoney;
    Transform iconFree;

    /// <summary>
    /// Set just before the request starts and cleared only in OnEnable. Further purchase taps do
    /// nothing until the popup is enabled again, including after a failed request.
    /// </summary>
    bool isSendPurchase = false;
    private MBBasicBtn2Popup m_btn2popPurchaseNt;

    void Awake()
    {
        // These children are optional; every use is null-checked, so a layout without one still
        // works.
        tagChance = transform.Find("Popup/tag_chance");
        tagFree = transform.Find("Popup/tag_free");
        btnCash = transform.Find("Popup/Btn_cash");
        btnFree = transform.Find("Popup/Btn_free");
        iconMoney = transform.Find("Popup/Icon_money");
        iconFree = transform.Find("Popup/Icon_free");
    }

    protected override void Start()
    {
        base.Start();

        if ( null != m_lbPrice ) 
        {
            m_orgOutlineColor = m_lbPrice.effectColor;
        }
    }

    void Update()
    {
        // Checking every frame keeps the price color in step with balance changes made while the
        // popup is open.
        _PriceCheckAndSetColor();
    }

    #region Show Hide
    void OnEnable()
    {
        isSendPurchase = false;

        m_topMenuCameraDepth = MBTopInfomation.Instance.CameraDepth;
        MBTopInfomation.Instance.CameraDepth = 9.0f;
    }
    void OnDisable()
    {
        
        MBTopInfomation.Instance.CameraDepth = m_topMenuCameraDepth;
    }

    public void SetActiveWithoutAnimator(bool active)
    {
        gameObject.SetActive(active);
        // The animator runs only while the object is inactive, so activating through this method
        // shows the popup without animation.
        m_animator.enabled = !active;
    }
    #endregion

    public void SetData(ePopupMode mode, int repairChannel, MBShopItem itemInfo, Action<bool> callback = null)
    {
        // With a null item nothing is stored, including the callback, so the previous item and
        // mode stay in effect.
        if ( itemInfo == null)
        {
            return;
        }

        m_callback = callback;

        m_ShopItem = itemInfo;

        m_eMode = mode;

        Debug.LogRed(string.Format("Item Price: {0}", m_ShopItem.nPrice));

        // Entries with the same nItemType are summed, in order of first appearance. For example,
        // gold 100, diamond 5, gold 50 becomes gold 150, diamond 5.
        List<FMChannelRestoreItemData> list = new List<FMChannelRestoreItemData>();

        for (int i = 0; i < itemInfo.listChannelRestoreItemDetailInfo.Count; i++)
        {
            FMChannelRestoreItemData item = list.Find(info => info.nItemType == itemInfo.listChannelRestoreItemDetailInfo[i].nItemType);
            if (item != null)
            {
                item.dItemAmount += itemInfo.listChannelRestoreItemDetailInfo[i].dItemAmount;
            }
            else
            {
                list.Add(new FMChannelRestoreItemData(itemInfo.listChannelRestoreItemDetailInfo[i]));
            }
        }

        // Both modes set the same free and paid visibility. They differ only in the paid branch's
        // title and content texts.
        switch (m_eMode)
        {
            case ePopupMode.eAllInCare: //buy_money
                {
                    m_sChannelName = MBUtil.GetChannelName(repairChannel);

                    // A price above 0 shows the paid tag, button and icon; 0 or less shows the
                    // free ones, so exactly one of each pair is active.
                    if ( null != tagChance ) tagChance.gameObject.SetActive( m_ShopItem.nPrice > 0 );
                    if ( null != tagFree ) tagFree.gameObject.SetActive( m_ShopItem.nPrice <= 0 );
                    if (null != btnCash) btnCash.gameObject.SetActive(m_ShopItem.nPrice > 0);
                    if (null != btnFree) btnFree.gameObject.SetActive(m_ShopItem.nPrice <= 0);
                    if ( null != iconMoney ) iconMoney.gameObject.SetActive(m_ShopItem.nPrice > 0);
                    if ( null != iconFree ) iconFree.gameObject.SetActive(m_ShopItem.nPrice <= 0);

                    if (m_ShopItem.nPrice <= 0)
                    {
                        m_lbTitle.text = string.Format(MBText.popup_recovery_free_new_title, m_ShopItem.sName); //채널 복구 확인
                        
                        // A first child label, if present, mirrors the title text.
                        if ( null != m_lbTitle && m_lbTitle.transform.childCount > 0 )
                        {
                            UILabel child = m_lbTitle.transform.GetChild(0).GetComponent<UILabel>();
                            if (null != child) child.text = m_lbTitle.text;
                        } 
                        
                        m_lbContent.text = string.Format(MBText.popup_recovery_free_new, m_ShopItem.sName);

                        m_lbPrice.text = MBText.invite_room_botton_randomitem_free;
                        m_lbPriceOutline.text = m_lbPrice.text;
                    }
                    else
                    {
                        m_lbTitle.text = string.Format(MBText.popup_recovery_money_new2_title, m_ShopItem.sName); //채널 관리(오픈)
                        
                        if ( null != m_lbTitle && m_lbTitle.transform.childCount > 0 )
                        {
                            UILabel child = m_lbTitle.transform.GetChild(0).GetComponent<UILabel>();
                            if (null != child) child.text = m_lbTitle.text;
                        } 
                        
                        m_lbContent.text = string.Format(MBText.popup_recovery_money_new2, m_ShopItem.sName);

                        m_lbPrice.text = MBUtil.GetCommaNumber(m_ShopItem.nPrice);
                        m_lbPriceOutline.text = m_lbPrice.text;
                    }
                }
                break;

            case ePopupMode.ePassPort:
                m_sChannelName = MBUtil.GetChannelName(repairChannel);
                
                if ( null != tagChance ) tagChance.gameObject.SetActive( m_ShopItem.nPrice > 0 );
                if ( null != tagFree ) tagFree.gameObject.SetActive( m_ShopItem.nPrice <= 0 );
                if ( null != btnCash ) btnCash.gameObject.SetActive(m_ShopItem.nPrice > 0);
                if ( null != btnFree ) btnFree.gameObject.SetActive(m_ShopItem.nPrice <= 0);
                if ( null != iconMoney ) iconMoney.gameObject.SetActive(m_ShopItem.nPrice > 0);
                if ( null != iconFree ) iconFree.gameObject.SetActive(m_ShopItem.nPrice <= 0);
                
                if (m_ShopItem.nPrice <= 0)
                {
                    m_lbTitle.text = string.Format(MBText.popup_recovery_free_new_title, m_ShopItem.sName); //채널 복구 확인
                    
                    if ( null != m_lbTitle && m_lbTitle.transform.childCount > 0 )
                    {
                        UILabel child = m_lbTitle.transform.GetChild(0).GetComponent<UILabel>();
                        if (null != child) child.text = m_lbTitle.text;
                    } 
                    
                    m_lbContent.text = string.Format(MBText.popup_recovery_free_new, m_ShopItem.sName);
                    
                    m_lbPrice.text = MBText.invite_room_botton_randomitem_free;
                    m_lbPriceOutline.text = m_lbPrice.text;
                }
                else
                {
                    m_lbTitle.text = string.Format(MBText.popup_channel_pass_title, m_ShopItem.sName); //채널 관리(닫힘)

                    if ( null != m_lbTitle && m_lbTitle.transform.childCount > 0 )
                    {
                        UILabel child = m_lbTitle.transform.GetChild(0).GetComponent<UILabel>();
                        if (null != child) child.text = m_lbTitle.text;
                    } 

                    m_lbContent.text = string.Format(MBText.popup_channel_pass_text, m_ShopItem.sName);

                    m_lbPrice.text = MBUtil.GetCommaNumber(m_ShopItem.nPrice);
                    m_lbPriceOutline.text = m_lbPrice.text;
                }
                break;
        }

        int cntItem = 0;
        // Slots beyond the merged list are hidden. Filled slots get data but are not re-activated
        // here.
        for (int i = 0; i < listReward.Length; i++)
        {
            if (list.Count <= i)
            {
                listReward[i].gameObject.SetActive(false);
            }
            else
            {
                listReward[i].SetData(list[i]);
                cntItem++;
            }            
        }

        // The x offset grows by 100 for each filled slot fewer than four: 1 gives 300 and 4 gives
        // 0. With 0 or more than 4 items the position is left unchanged.
        switch (cntItem)
        {
            case 1:
                m_grid.transform.localPosition = new Vector3(300, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
                break;
            case 2:
                m_grid.transform.localPosition = new Vector3(200, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
                break;
            case 3:
                m_grid.transform.localPosition = new Vector3(100, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
                break;
            case 4:
                m_grid.transform.localPosition = new Vector3(0, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z);
                break;
        }

        // Colors the price immediately instead of waiting for the next Update.
        _PriceCheckAndSetColor();
    }

    /// <summary>
    /// Starts closing and then reports whether a purchase succeeded. Only the success path of the
    /// response passes true.
    /// </summary>
    void ClosePopup(bool purchase)
    {
        CloseStart();

        if (m_callback != null)
        {
            m_callback(purchase);
        }
    }

    /// <summary>
    /// The back key first closes an active child popup from the purchase check; otherwise it closes
    /// this popup as a cancel.
    /// </summary>
    public override void OnClickedBackKey()
    {
        // 열려 있는 하위 팝업이 있으면 무시 하는 팝업 있으면 닫아주기..
        if ( null != m_systemPopup && m_systemPopup.gameObject.activeInHierarchy )
        {
            m_systemPopup.CloseStart();
            return;
        }

        OnClickOK();
    }

    public void OnClickOK()
    {
        ClosePopup(false);
    }

    public void OnClickedPurchase()
    {
        if (m_ShopItem == null)
            return;

        if (isSendPurchase) return;

        string strContent = string.Empty;

        // Both texts take the price as argument 0 and the item name as argument 1.
        switch (m_eMode)
        {
            case ePopupMode.ePassPort:
                strContent = string.Format(MBText.popup_recovery_check_text_dual, m_ShopItem.nPrice, m_ShopItem.sName);
                break;

            default:
                strContent = string.Format(MBText.popup_recovery_check_text, m_ShopItem.nPrice, m_ShopItem.sName);
                break;
        }

        m_btn2popPurchaseNt = 
        MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, strContent, true);
        // Runs when the confirm popup's first button is chosen. CheckForBuy receives the price
        // type, the amount, the action to run when the purchase may proceed, null, and a callback
        // whose popup is kept in m_systemPopup.
        m_btn2popPurchaseNt.m_onBtn0 =
            ()=>
            {
                //"다이아몬드나 골드가 부족하면 구매 실패
                MBUtil.CheckForBuy( m_ShopItem.eTypePrice, m_ShopItem.nPrice,
                () =>
                {
                    BuyItemResponse res = new BuyItemResponse();
                    // Rewards with send_mail 0 are added to local balances right away; others are
                    // skipped here. The response keys differ by mode: excute_item with item_type
                    // for eAllInCare, iteminfo with type for ePassPort.
                    res.onDone = ((NetResponse result) =>
                        {
                            if (result.isSuccess()) 
                            {
                                if (m_eMode == ePopupMode.eAllInCare)
                                {
                                    if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0 )
                                    {
                                        for (int i = 0; i < result.retdata["excute_item"].Count; i++)
                                        {
                                            var item = result.retdata["excute_item"][i];
                                            if ( item["send_mail"].AsInt == 0 )
                                            {
                                                _SetAmount((MB_SHOP_TYPE_ITEM)item["item_type"].AsInt, item["item_amount"].AsDouble);
                                            }
                                        }
                                    }
                                }
                                else //ePassPort
                                {
                                    if (null != result.retdata["iteminfo"] && result.retdata["iteminfo"].Count > 0)
                                    {
                                        for (int i = 0; i < result.retdata["iteminfo"].Count; i++)
                                        {
                                            var item = result.retdata["iteminfo"][i];
                                            if ( item["send_mail"].AsInt == 0 )
                                            {
                                                _SetAmount((MB_SHOP_TYPE_ITEM)item["type"].AsInt, item["item_amount"].AsDouble);
                                            }
                                        }
                                    }
                                }

                                // The status change is sent only when the TCP connection is up.
                                if(MBNetworkTcpManager.Instance().IsConnected())
                                {
                                    MBNetworkTCP.SendReqStatusChange();
                                }
                            }

                            // A result popup appears for success and failure alike. Only success
                            // closes this popup; after a failure it stays open with isSendPurchase
                            // still set.
                            switch (m_eMode)
                            {
                                case ePopupMode.ePassPort:
                                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, result.isSuccess() ? ( string.Format(MBText.popup_channel_pass_buy_success, m_ShopItem.sName)) : string.Format(MBText.popup_channel_pass_buy_fail, m_ShopItem.sName), true);
                                    break;

                                default:
                                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, result.isSuccess() ? ( string.Format(MBText.popup_recovery_buy_success_new, m_ShopItem.sName)) : string.Format(MBText.popup_recovery_buy_fail_new, m_ShopItem.sName), true);
                                    break;
                            }

                            // 구매가 성공하면 상위 팝업까지 같이 닫는다
                            if ( result.isSuccess() ) 
                            {
                                ClosePopup( true );
                            } 


                            
                        });
                    // The coroutine runs on the HTTP manager's object, so its lifetime follows
                    // that object rather than this popup.
                    isSendPurchase = true;
                    if ( m_eMode == ePopupMode.eAllInCare )
                    {
                        // eAllInCare buys the shop item itself, while the pass mode sends the
                        // item's game type and channel type.
                        MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(m_ShopItem, res));
                    }
                    else
                    {
                        MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncChannelGoodsBuy(m_ShopItem.nGameType, m_ShopItem.nChannelType, res));
                    }
            
                }
                , null, 
                (MBPopupLayer popup) => { m_systemPopup = popup; });
            };
    }

    /// <summary>
    /// Gold, diamond and friend point are cast to int, which drops any fraction (12.9 adds 12);
    /// in-game money stays double. Other item types change nothing, and each handled case refreshes
    /// the top UI.
    /// </summary>
    void _SetAmount( MB_SHOP_TYPE_ITEM type, double amount )
    {
        switch ( type )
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
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY:
                MBUserInfo.Instance.dGame_Money += amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
        }
    }

    void _PriceCheckAndSetColor()
    {
        if ( m_ShopItem == null)
        {
            return;
        }

        // If the user can afford the item, the label uses white text with the original outline;
        // otherwise it uses the red pair. Each value is compared before it is assigned, so an
        // unchanged label is not written every frame.
        if( MBUtil.CheckForBuyV2(m_ShopItem.eTypePrice, (double)m_ShopItem.nPrice) )
        {
            if ( null != m_lbPrice && Color.white != m_lbPrice.color )
            {
                m_lbPrice.color = Color.white;
            }
            if ( null != m_lbPrice && m_orgOutlineColor != m_lbPrice.effectColor )
            {
                m_lbPrice.effectColor = m_orgOutlineColor;
            }
        }
        else
        {
            if ( null != m_lbPrice && MBConstUI.GoldRedTextColor != m_lbPrice.color )
            {
                m_lbPrice.color = MBConstUI.GoldRedTextColor;
            }

            if ( null != m_lbPrice && MBConstUI.GoldRedTextColor_Outline != m_lbPrice.effectColor )
            {
                m_lbPrice.effectColor = MBConstUI.GoldRedTextColor_Outline;
            }
        }
    }
}
