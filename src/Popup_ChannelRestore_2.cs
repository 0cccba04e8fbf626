/*
 * Shows a channel-restore offer popup with two offer panels, A and B, filled from positions 0 and
 * 1 of the list given to SetData. SetData merges each offer's reward entries by item type, fills
 * the titles, prices and reward rows, and stores the offers in m_dicShopItem keyed by list
 * position. The purchase buttons look offers up in that dictionary by the same position. Update
 * recolors each price every frame by affordability. A confirmed purchase sends an HTTP buy
 * request, applies the granted amounts locally, shows a result popup and, on success, closes and
 * reports true to the callback.
 */
using System.Collections.Generic;
using UnityEngine;

using SimpleJSON;

public class Popup_ChannelRestore_2 : MBPopupLayer
{
    #region # Public Properties #######################################################
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}Popup_ChannelRestore2";

    [Header("[Popup_ChannelRestore_2]")]
    public UILabel m_lbContent;
    /// <summary>
    /// Captured from m_lbPrice in Start and written back as the outline color of both price labels
    /// whenever an offer is affordable.
    /// </summary>
    public Color m_orgOutlineColor;
    public UILabel m_lbTitle;
    public Animator m_animator;
    public Transform iconMoney;
    
    [Header("[A set]")]
    public UILabel m_lbTitle_A;
    public UILabel m_lbPrice;
    public UILabel m_lbPriceOutline;
    public UIGrid m_grid;
    public Popup_ChannelRestoreListItem[] listReward;
    public Transform tagChance;
    public Transform btnCash;
    
    [Header("[B set]")]
    public UILabel m_lbTitle_B;
    public UILabel m_lbPrice_2;
    public UILabel m_lbPriceOutline_2;
    public UIGrid m_grid_2;
    public Popup_ChannelRestoreListItem[] listReward_2;
    public Transform tagChance_2;
    public Transform btnCash_2;
    #endregion#####################################################################


    #region # Private Properties ######################################################
    /// <summary>
    /// Depth of the top info bar saved in OnEnable so OnDisable can put it back after this popup
    /// raised it.
    /// </summary>
    private float m_topMenuCameraDepth = 0;
    /// <summary>
    /// Receives true after a successful purchase and false on OK or back key. It is assigned inside
    /// the SetData loop, so an empty list keeps whatever callback was stored before.
    /// </summary>
    private System.Action<bool> m_callback = null;
    /// <summary>
    /// Popup layer handed back through the last CheckForBuy callback. The back key closes it first
    /// while it is active in the hierarchy.
    /// </summary>
    private MBPopupLayer m_systemPopup = null;
    /// <summary>
    /// Keys are list positions 0..n-1: key 0 feeds panel A and key 1 feeds panel B. Positions from
    /// 2 up are stored but shown nowhere.
    /// </summary>
    private Dictionary<int, MBShopItem> m_dicShopItem = new Dictionary<int, MBShopItem>();
    /// <summary>
    /// Set just before the buy request starts and cleared only in OnEnable, so further purchase
    /// clicks are ignored until the popup is enabled again.
    /// </summary>
    private bool isSendPurchase = false;

    private MBBasicBtn2Popup m_btn2popPurchaseNt = null;
    private string m_sChannelName = string.Empty;
    #endregion ####################################################################



    private void Awake()
    {
        
    }

    // Start is called before the first frame update
    protected override void Start()
    {
        base.Start();

        // The null check lets a layout without the A price label skip the capture, leaving the
        // serialized color as it is.
        if (null != m_lbPrice)
        {
            m_orgOutlineColor = m_lbPrice.effectColor;
        }
    }

    private void Update()
    {
        // Checking every frame keeps the price colors right when the player's currency changes
        // while the popup is open.
        _PriceCheckAndSetColor();
    }

    private void OnEnable()
    {
        isSendPurchase = false;
        // The current depth is read before it is overwritten with 9, so OnDisable restores the
        // value from before this popup.
        m_topMenuCameraDepth = MBTopInfomation.Instance.CameraDepth;
        MBTopInfomation.Instance.CameraDepth = 9.0f;
    }

    private void OnDisable()
    {
        MBTopInfomation.Instance.CameraDepth = m_topMenuCameraDepth;
    }

    public void SetActiveWithoutAnimator(bool active)
    {
        gameObject.SetActive(active);
        // The animator runs only while the object is inactive, so a popup shown through this
        // method appears without its animation.
        m_animator.enabled = !active;
    }

    public void SetData(int repairChannel, List<MBShopItem> itemInfos, System.Action<bool> callback = null)
    {
        // A null list returns before anything is cleared, keeping the previous offers and labels.
        if (null == itemInfos)
            return;

        m_dicShopItem.Clear();
        for (int i = 0; i < itemInfos.Count; ++i)
        {
            m_callback = callback;
            MBShopItem itemInfo = itemInfos[i];
            if (false == m_dicShopItem.ContainsKey(i))
                m_dicShopItem.Add(i, itemInfo);

            Debug.LogRed($"# Item Price: {itemInfo.nPrice}");

            // Merges detail entries that share an item type into one row by adding up their
            // amounts. For example, gold 100, gold 50 and diamond 5 give two rows: gold 150 and
            // diamond 5.
            List<FMChannelRestoreItemData> rewardList = new List<FMChannelRestoreItemData>();
            for (int j = 0; j < itemInfo.listChannelRestoreItemDetailInfo.Count; ++j)
            {
                FMChannelRestoreItemData rewardData = rewardList.Find((info) => {
                    return info.nItemType == itemInfo.listChannelRestoreItemDetailInfo[j].nItemType;
                });
                if (null != rewardData)
                {
                    rewardData.dItemAmount += itemInfo.listChannelRestoreItemDetailInfo[j].dItemAmount;
                }
                else
                {
                    rewardList.Add(new FMChannelRestoreItemData(itemInfo.listChannelRestoreItemDetailInfo[j]));
                }
            }

            // Only the first offer decides the popup title and content. IDs 13801 to 13815 each
            // have their own text, used for both labels; any other ID formats a generic title with
            // the offer name and shows the bare name as content.
            if (i == 0)
            {
                switch (itemInfo.nID)
                {
                    case 13801:
                        {m_lbTitle.text = MBText.popup_recovery_13801;
                            m_lbContent.text = MBText.popup_recovery_13801;
                            break;
                        }
                    case 13802:
                        {m_lbTitle.text = MBText.popup_recovery_13802;
                            m_lbContent.text = MBText.popup_recovery_13802;
                            break;
                        }
                    case 13803:
                        {m_lbTitle.text = MBText.popup_recovery_13803;
                            m_lbContent.text = MBText.popup_recovery_13803;
                            break;
                        }
                    case 13804:
                        {m_lbTitle.text = MBText.popup_recovery_13804;
                            m_lbContent.text = MBText.popup_recovery_13804;
                            break;
                        }
                    case 13805:
                        {m_lbTitle.text = MBText.popup_recovery_13805;
                            m_lbContent.text = MBText.popup_recovery_13805;
                            break;
                        }
                    case 13806:
                        {m_lbTitle.text = MBText.popup_recovery_13806;
                            m_lbContent.text = MBText.popup_recovery_13806;
                            break;
                        }
                    case 13807:
                        {m_lbTitle.text = MBText.popup_recovery_13807;
                            m_lbContent.text = MBText.popup_recovery_13807;
                            break;
                        }
                    case 13808:
                        {m_lbTitle.text = MBText.popup_recovery_13808;
                            m_lbContent.text = MBText.popup_recovery_13808;
                            break;
                        }
                    case 13809:
                        {m_lbTitle.text = MBText.popup_recovery_13809;
                            m_lbContent.text = MBText.popup_recovery_13809;
                            break;
                        }
                    case 13810:
                        {m_lbTitle.text = MBText.popup_recovery_13810;
                            m_lbContent.text = MBText.popup_recovery_13810;
                            break;
                        }
                    case 13811:
                        {m_lbTitle.text = MBText.popup_recovery_13811;
                            m_lbContent.text = MBText.popup_recovery_13811;
                            break;
                        }
                    case 13812:
                        {m_lbTitle.text = MBText.popup_recovery_13812; 
                            m_lbContent.text = MBText.popup_recovery_13812;
                            break;
                        }
                    case 13813:
                        {m_lbTitle.text = MBText.popup_recovery_13813;
                            m_lbContent.text = MBText.popup_recovery_13813;
                            break;
                        }
                    case 13814:
                        {m_lbTitle.text = MBText.popup_recovery_13814;
                            m_lbContent.text = MBText.popup_recovery_13814;
                            break;
                        }
                    case 13815:
                        {m_lbTitle.text = MBText.popup_recovery_13815;
                            m_lbContent.text = MBText.popup_recovery_13815;
                            break;
                        }
                    default: 
                        {m_lbTitle.text = string.Format(MBText.popup_recovery_money_new2_title, itemInfo.sName);
                            m_lbContent.text = itemInfo.sName;
                            break;
                        }
                }

                // The first child of the title label, if it carries a UILabel, gets the same text
                // so both labels match.
                if (m_lbTitle.transform.childCount > 0)
                {
                    UILabel lbTitle = m_lbTitle.transform.GetChild(0).GetComponent<UILabel>();
                    if (null != lbTitle)
                        lbTitle.text = m_lbTitle.text;
                }
            }
            // For offer B, a price of 0 hides the chance tag, the cash button and the money icon,
            // and any positive price shows them.
            if (i == 1)
            {
                if ( null != tagChance_2 )
                    tagChance_2.gameObject.SetActive( itemInfo.nPrice > 0 );
                if ( null != btnCash_2 )
                    btnCash_2.gameObject.SetActive( itemInfo.nPrice > 0 );
                if ( null != iconMoney )
                    iconMoney.gameObject.SetActive( itemInfo.nPrice > 0 );
            }

            if ( i == 0 )
            {
                // Panel A shows the offer name, the comma-formatted price duplicated into the
                // outline label, and one row per merged reward.
                m_lbTitle_A.text = itemInfo.sName;
                if (m_lbTitle_A.transform.childCount > 0)
                {
                    UILabel lbTitle = m_lbTitle_A.transform.GetChild(0).GetComponent<UILabel>();
                    if (null != lbTitle)
                        lbTitle.text = m_lbTitle_A.text;
                }
                m_lbPrice.text = MBUtil.GetCommaNumber( itemInfo.nPrice );
                m_lbPriceOutline.text = m_lbPrice.text;
                int cnt = 0;
                // Row slots beyond the reward count are hidden, and rewards beyond the slot count
                // are not shown. cnt ends as the number of rows filled.
                for (int j = 0; j < listReward.Length; ++j)
                {
                    if ( rewardList.Count <= j )
                    {
                        listReward[j].gameObject.SetActive(false);
                        continue;
                    }
                    listReward[j].SetData(rewardList[j]);
                    ++cnt;
                }
                // The grid's x position moves left by 100 for each filled row, centering the rows:
                // 1 row gives 300, 2 give 200, 3 give 100 and 4 give 0. A count of 0, or more than
                // 4, leaves the position unchanged.
                switch (cnt)
                {
                    case 1:
                        m_grid.transform.localPosition = new Vector3( 300, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z );    
                        break;
                    case 2:
                        m_grid.transform.localPosition = new Vector3( 200, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z );    
                        break;
                    case 3:
                        m_grid.transform.localPosition = new Vector3( 100, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z );    
                        break;
                    case 4:
                        m_grid.transform.localPosition = new Vector3( 0, m_grid.transform.localPosition.y, m_grid.transform.localPosition.z );    
                        break;
                }
            }
            else if ( i == 1 )
            {
                // Panel B is filled the same way as panel A, using its own labels, row slots and
                // grid.
                m_lbTitle_B.text = itemInfo.sName;
                if (m_lbTitle_B.transform.childCount > 0)
                {
                    UILabel lbTitle = m_lbTitle_B.transform.GetChild(0).GetComponent<UILabel>();
                    if (null != lbTitle)
                        lbTitle.text = m_lbTitle_B.text;
                }
                m_lbPrice_2.text = MBUtil.GetCommaNumber( itemInfo.nPrice );
                m_lbPriceOutline_2.text = m_lbPrice_2.text;
                int cnt = 0;
                for (int j = 0; j < listReward_2.Length; ++j)
                {
                    if ( rewardList.Count <= j )
                    {
                        listReward_2[j].gameObject.SetActive(false);
                        continue;
                    }
                    listReward_2[j].SetData(rewardList[j]);
                    ++cnt;
                }
                switch (cnt)
                {
                    case 1:
                        m_grid_2.transform.localPosition = new Vector3( 300, m_grid_2.transform.localPosition.y, m_grid_2.transform.localPosition.z );    
                        break;
                    case 2:
                        m_grid_2.transform.localPosition = new Vector3( 200, m_grid_2.transform.localPosition.y, m_grid_2.transform.localPosition.z );    
                        break;
                    case 3:
                        m_grid_2.transform.localPosition = new Vector3( 100, m_grid_2.transform.localPosition.y, m_grid_2.transform.localPosition.z );    
                        break;
                    case 4:
                        m_grid_2.transform.localPosition = new Vector3( 0, m_grid_2.transform.localPosition.y, m_grid_2.transform.localPosition.z );    
                        break;
                }
            }
        }

        m_sChannelName = MBUtil.GetChannelName(repairChannel);

        // Runs once here so the price colors are right before the next Update.
        _PriceCheckAndSetColor();
    }

    public string GetTitle()
    {
        return m_lbTitle.text;
    }

    /// <summary>
    /// The callback runs before CloseStart, so it sees the popup still open.
    /// </summary>
    private void ClosePopup(bool purchase)
    {
        if ( null != m_callback )
        {
            m_callback( purchase );
        }

        CloseStart();
    }

    public override void OnClickedBackKey()
    {
        // The back key first dismisses a currency-check popup opened during purchase. Otherwise it
        // acts like OK and reports false.
        if ( null != m_systemPopup && m_systemPopup.gameObject.activeInHierarchy )
        {
            m_systemPopup.CloseStart();
        }
        else
        {
            OnClickOK();
        }
    }

    public void OnClickOK()
    {
        ClosePopup( false );
    }

    public void OnClickedPurchase_A()
    {
        OnClickedPurchase( 0 );
    }

    public void OnClickedPurchase_B()
    {
        OnClickedPurchase( 1 );
    }

    public void OnClickedPurchase( int idx )
    {
        // Stops on an index with no stored offer, such as B when only one offer was given, or when
        // a buy request has already been sent.
        if ( null == m_dicShopItem || false == m_dicShopItem.ContainsKey( idx ) )
            return;
        if ( true == isSendPurchase )
            return;

        MBShopItem itemInfo = m_dicShopItem[idx];
        // Asks for confirmation with the offer's price and name. The actual purchase is attached
        // to button 0 of this popup.
        m_btn2popPurchaseNt = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty,
           string.Format(MBText.popup_recovery_check_text_dual, itemInfo.nPrice, itemInfo.sName), true, false);
        m_btn2popPurchaseNt.m_onBtn0 = () => {
            // 구매 처리. 서버요청.
            MBUtil.CheckForBuy(itemInfo.eTypePrice, itemInfo.nPrice, () => {
                BuyItemResponse buyItemResponse = new BuyItemResponse();
                buyItemResponse.onDone = (NetResponse result) => {
                    if (result.isSuccess()) {
                        // Each granted entry whose send_mail is 0 is added to local currency right
                        // away. Entries with any other send_mail value are not applied here.
                        if (null != result.retdata["excute_item"] && result.retdata["excute_item"].Count > 0) {
                            for (int i = 0; i < result.retdata["excute_item"].Count; ++i) {
                                JSONNode node = result.retdata["excute_item"][i];
                                if (node["send_mail"].AsInt == 0) {
                                    _SetAmount((MB_SHOP_TYPE_ITEM)(node["item_type"].AsInt), node["item_amount"].AsDouble);
                                }
                            }
                        }
                        // When the TCP connection is up, the server is notified of the status
                        // change after the purchase.
                        if (MBNetworkTcpManager.Instance().IsConnected())
                            MBNetworkTCP.SendReqStatusChange();

                        MBSoundManager.Instance().PlayOneShot(@"buy_item");
                    }
                    // A result popup appears on both success and failure, but the popup closes
                    // only on success. After a failure it stays open with isSendPurchase still
                    // true.
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, result.isSuccess() ? string.Format(MBText.popup_recovery_buy_success_new, itemInfo.sName) : string.Format(MBText.popup_recovery_buy_fail_new, itemInfo.sName), true);

                    if (result.isSuccess())
                    {
                        ClosePopup( true );
                    }
                };
                // The flag is set before the coroutine starts, so another confirmation cannot send
                // a second request while this one is pending.
                isSendPurchase = true;
                MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(itemInfo, buyItemResponse, null, false));
            },
            null,
            (MBPopupLayer popup) => {
                m_systemPopup = popup;
            });
        };

        
    }

    /// <summary>
    /// Gold, diamond and friend points are cast to int, which drops fractions: 12.7 adds 12.
    /// In-game money stays a double. Each applied type refreshes the top info bar, and any other
    /// type changes nothing.
    /// </summary>
    void _SetAmount(MB_SHOP_TYPE_ITEM type, double amount) {
        switch (type) {
            case MB_SHOP_TYPE_ITEM.GOLD: {
                MBUserInfo.Instance.nGold.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            }
            case MB_SHOP_TYPE_ITEM.DIAMOND: {
                MBUserInfo.Instance.nDiamond.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            }
            case MB_SHOP_TYPE_ITEM.FRIENDPOINT: {
                MBUserInfo.Instance.nFriendPoint.Val += (int)amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            }
            case MB_SHOP_TYPE_ITEM.INGAME_MONEY: {
                MBUserInfo.Instance.dGame_Money += amount;
                MBTopInfomation.Instance.UpdateUI();
                break;
            }
        }
    }

    /// <summary>
    /// Relies on m_dicShopItem keys being 0..Count-1, as SetData builds them, so indexing by loop
    /// position finds every entry. Only positions 0 and 1 have labels to color.
    /// </summary>
    void _PriceCheckAndSetColor() {
        if ( null == m_dicShopItem )
            return;

        for ( int index = 0; index < m_dicShopItem.Count; ++index )
        {
            MBShopItem _itemInfo = m_dicShopItem[index];

            if ( index == 0 ) {
                // An affordable price gets white text with the captured outline color, and an
                // unaffordable one gets the red pair. Each color is compared before it is written,
                // so no change is made while the state stays the same.
                if ( MBUtil.CheckForBuyV2( _itemInfo.eTypePrice, _itemInfo.nPrice ) ) {
                    if(m_lbPrice.color != Color.white)
                        m_lbPrice.color = Color.white;
                    if(m_lbPrice.effectColor != m_orgOutlineColor)
                        m_lbPrice.effectColor = m_orgOutlineColor;
                } else {
                    if(m_lbPrice.color != MBConstUI.GoldRedTextColor)
                        m_lbPrice.color = MBConstUI.GoldRedTextColor;
                    if(m_lbPrice.effectColor != MBConstUI.GoldRedTextColor_Outline)
                        m_lbPrice.effectColor = MBConstUI.GoldRedTextColor_Outline;
                }
            }else if ( index == 1 ) {
                if ( MBUtil.CheckForBuyV2( _itemInfo.eTypePrice, _itemInfo.nPrice ) ) {
                    if(m_lbPrice_2.color != Color.white)
                        m_lbPrice_2.color = Color.white;
                    if(m_lbPrice_2.effectColor != m_orgOutlineColor)
                        m_lbPrice_2.effectColor = m_orgOutlineColor;
                }else {
                    if(m_lbPrice_2.color != MBConstUI.GoldRedTextColor)
                        m_lbPrice_2.color = MBConstUI.GoldRedTextColor;
                    if(m_lbPrice_2.effectColor != MBConstUI.GoldRedTextColor_Outline)
                        m_lbPrice_2.effectColor = MBConstUI.GoldRedTextColor_Outline;
                }
            }
        }
    }
}
