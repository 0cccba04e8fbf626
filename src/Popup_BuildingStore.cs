/*
 * Popup offering a gold-priced and a diamond-priced building card pack. Awake registers the static
 * instance and hides the object; GetShopInfo loads both shop positions, picks the first two
 * building card pack entries and their free counterparts, fills the labels and only then sets
 * ablePurchase, which gates both click handlers. A confirmed click calls RequestBuyItem, whose
 * success handler hides this popup and opens the pack-opening popup with the returned cards.
 * Update recolours the price labels each frame by whether each pack is affordable.
 */
using UnityEngine;
using System.Collections;

public class Popup_BuildingStore : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and not cleared anywhere in this class, so Instance refers to the last object
    /// that woke, even while it is hidden.
    /// </summary>
    private static Popup_BuildingStore m_instance = null;
    public static Popup_BuildingStore Instance { get { return m_instance; } }

    public bool IsOpen { get { return gameObject.activeInHierarchy; } }

    private MBShopItem buyGoldBuildingPack;
    private MBShopItem buyDiamondBuildingPack;
    private MBShopItem buyFreeGoldBuildingPack;
    private MBShopItem buyFreeDiamondBuildingPack;
    /// <summary>
    /// False until GetShopInfo finishes; both click handlers return at once while it is false.
    /// </summary>
    private bool ablePurchase;

    private UISprite m_sprCollisionBg;
    private UIButton m_btnClose;

    public UILabel m_lbGold;
    public UILabel m_lbDiamond;
    public UILabel m_lbNormalCount;
    public UILabel m_lbPremiumCount;

    public GameObject m_target;
    public Animator m_animShopButton;

    /// <summary>
    /// The gold label's outline colour captured in Awake, restored on both price labels whenever a
    /// pack is affordable.
    /// </summary>
    private Color m_orgOutlineColor;

    //// for FX
    public GameObject[] listCardLightPackFX;
    public MBOpenPackPopup m_openPackPopup;

    void Awake()
    {
        m_instance = this;
        ablePurchase = false;
        if (null != m_lbGold)
        {
            m_orgOutlineColor = m_lbGold.effectColor;
        }
        // Every FX object is moved to the Default layer; listCardLightPackFX must be assigned,
        // since its Length is read unconditionally.
        for (int i = 0, max = listCardLightPackFX.Length; i < max; i++)
        {
            listCardLightPackFX[i].layer = LayerMask.NameToLayer("Default");
        }
        // Deactivating last means the instance is registered even though the popup starts hidden.
        gameObject.SetActive(false);
    }

    IEnumerator GetShopInfo()
    {
        // The two shop positions are requested one after the other on the main frame's coroutine
        // host; the lookups below rely on both having finished.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.BUILDING_SHOP));
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.FREE_BUILDING_SHOP));

        var itemList = MBGlobal.Instance().GetShopItemList(MB_SHOP_TYPE_ITEM.BUILDING_CARD_PACK);
        // Requires at least two BUILDING_CARD_PACK entries: index 0 is taken as the gold pack and
        // index 1 as the diamond pack.
        buyGoldBuildingPack = itemList[0];
        buyDiamondBuildingPack = itemList[1];
        buyFreeGoldBuildingPack = MBGlobal.Instance().GetFreeShopItem(buyGoldBuildingPack.eTypeItem, buyGoldBuildingPack.nID);
        buyFreeDiamondBuildingPack = MBGlobal.Instance().GetFreeShopItem(buyDiamondBuildingPack.eTypeItem, buyDiamondBuildingPack.nID);

        m_lbGold.text = buyGoldBuildingPack.nPrice.ToString();
        m_lbDiamond.text = buyDiamondBuildingPack.nPrice.ToString();
        m_lbNormalCount.text = buyGoldBuildingPack.nCount.ToString();
        m_lbPremiumCount.text = buyDiamondBuildingPack.nCount.ToString();

        ablePurchase = true;
    }

    public void SetVisibleBuildingShop(bool visible)
    {
        // PushWaiting and PopWaiting bracket the whole call and must stay paired; touch is
        // disabled around SetBuildingStore and re-enabled afterwards.
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        if (m_animShopButton != null)
        {
            m_animShopButton.ResetTrigger("touch");
            m_animShopButton.SetTrigger("touch");
        }
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        SetBuildingStore(visible);

        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        MBTopInfomation.Instance.UpdateUI();
        MBGlobal.Instance().m_MainFrame.PopWaiting();
    }


    public void SetBuildingStore(bool visible)
    {
        // Calls OnClickedBtnBuildingPack with false whatever visible is.
        MBTopInfomation.Instance.OnClickedBtnBuildingPack(false);
    }

    public void OnClickedGoldShop()
    {
        // Nothing happens until GetShopInfo has set ablePurchase and loaded the pack.
        if (!ablePurchase || buyGoldBuildingPack == null) return;

        // The confirmation popup is built inside CheckForBuy's callback; a free pack swaps in the
        // free-purchase wording, and only the popup's first button (m_onBtn0) sends the request.
        MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.GOLD, buyGoldBuildingPack.nPrice, () =>
        {
            string body = string.Format(MBText.shop_popup_buy_ask
                                        , MBUtil.GetPriceTypeString(buyGoldBuildingPack.eTypePrice)
                                        , MBUtil.NumberFormat(buyGoldBuildingPack.nPrice)
                                        , MBUtil.GetRewardTypeString(buyGoldBuildingPack.eTypeItem)
                                        , MBUtil.NumberFormat(buyGoldBuildingPack.nCount));

            string title = MBShopInfomation.GetShopItemTitleString(buyGoldBuildingPack);
            if (buyGoldBuildingPack.isFreePack)
            {
                body = string.Format(MBText.shop_popup_buy_ask_free, MBUtil.GetRewardTypeString(buyGoldBuildingPack.eTypeItem));
            }
            MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(title, body).m_onBtn0 = () =>
            {
                RequestBuyItem(buyGoldBuildingPack, buyFreeGoldBuildingPack, true, transform.parent.gameObject);
            };
        });
    }
    public void OnClickedPremiumShop()
    {
        // Same flow as OnClickedGoldShop, checked against diamonds and using the diamond pack and
        // its free counterpart.
        if (!ablePurchase || buyDiamondBuildingPack == null) return;

        MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.DIAMOND, buyDiamondBuildingPack.nPrice, () =>
        {
            string body = string.Format(MBText.shop_popup_buy_ask
                                        , MBUtil.GetPriceTypeString(buyDiamondBuildingPack.eTypePrice)
                                        , MBUtil.NumberFormat(buyDiamondBuildingPack.nPrice)
                                        , MBUtil.GetRewardTypeString(buyDiamondBuildingPack.eTypeItem)
                                        , MBUtil.NumberFormat(buyDiamondBuildingPack.nCount));

            string title = MBShopInfomation.GetShopItemTitleString(buyDiamondBuildingPack);
            if (buyDiamondBuildingPack.isFreePack)
            {
                body = string.Format(MBText.shop_popup_buy_ask_free, MBUtil.GetRewardTypeString(buyDiamondBuildingPack.eTypeItem));
            }
            MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(title, body).m_onBtn0 = () =>
            {
                RequestBuyItem(buyDiamondBuildingPack, buyFreeDiamondBuildingPack, true, transform.parent.gameObject);
            };
        });
    }

    private void RequestBuyItem(MBShopItem shopItem, MBShopItem shopItemFree, bool visibleBuyButton, GameObject beforeScene = null)
    {
        // The closure captures this object, so onDone reads m_cards and re_buy_price from the same
        // response that was passed to the request.
        var buyResopnse = new BuyItemResponse();
        buyResopnse.onDone = (result) =>
        {
            if (result.isSuccess())
            {
                PACK_TYPE type = MBShopInfomation.GetPackType(shopItem);

                // On success this popup is hidden before the pack-opening popup is pushed;
                // otherwise this handler does nothing.
                gameObject.SetActive(false);
                MBOpenPackPopup popup = MBUIStateManager.Instance.PushOpenPackBuildingPopup(type, buyResopnse.m_cards);

                popup.onClose = OnCloseBuyPopup;

                // The shop items, rebuy price and buy-button flag are set only when the opening
                // popup has shop information; MBOpenPackPopup.shopItem and shopItemFree are
                // static, so every such popup shares them.
                if(popup.shopInfomation != null)
                {
                    MBOpenPackPopup.shopItem = shopItem;
                    MBOpenPackPopup.shopItemFree = shopItemFree;
                    popup.shopInfomation.rebuyPrice = buyResopnse.re_buy_price;
                    popup.m_visibleBuyButton = visibleBuyButton;
                    popup.shopInfomation.UpdateShopInfo();
                    popup.m_fromStore = true;
                }
            }
        };
        StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(shopItem, null, buyResopnse));
    }

    /// <summary>
    /// SendMessage with default options logs an error when no component on m_target has RefreshTap.
    /// </summary>
    protected void OnCloseBuyPopup()
    {
        if (m_target != null)
        {
            m_target.SendMessage("RefreshTap");
        }
    }

    /// <summary>
    /// Each frame, a label turns white with the original outline when CheckForBuyV2 says the price
    /// can be paid, and red otherwise; colours are assigned only when they differ. Packs not yet
    /// loaded, or priced at 0 or less, are left as they are.
    /// </summary>
    void Update()
    {
        if (buyGoldBuildingPack != null && buyGoldBuildingPack.nPrice > 0)
        {
            if (MBUtil.CheckForBuyV2(buyGoldBuildingPack.eTypePrice, buyGoldBuildingPack.nPrice))
            {
                if (m_lbGold.color != Color.white)
                {
                    m_lbGold.color = Color.white;
                }
                if (m_lbGold.effectColor != m_orgOutlineColor)
                {
                    m_lbGold.effectColor = m_orgOutlineColor;
                }
            }
            else
            {
                if (m_lbGold.color != MBConstUI.GoldRedTextColor)
                {
                    m_lbGold.color = MBConstUI.GoldRedTextColor;
                }
                if (m_lbGold.effectColor != MBConstUI.GoldRedTextColor_Outline)
                {
                    m_lbGold.effectColor = MBConstUI.GoldRedTextColor_Outline;
                }
            }
        }

        if (buyDiamondBuildingPack != null && buyDiamondBuildingPack.nPrice > 0)
        {
            if (MBUtil.CheckForBuyV2(buyDiamondBuildingPack.eTypePrice, buyDiamondBuildingPack.nPrice))
            {
                if (m_lbDiamond.color != Color.white)
                {
                    m_lbDiamond.color = Color.white;
                }
                if (m_lbDiamond.effectColor != m_orgOutlineColor)
                {
                    m_lbDiamond.effectColor = m_orgOutlineColor;
                }
            }
            else
            {
                if (m_lbDiamond.color != MBConstUI.GoldRedTextColor)
                {
                    m_lbDiamond.color = MBConstUI.GoldRedTextColor;
                }
                if (m_lbDiamond.effectColor != MBConstUI.GoldRedTextColor_Outline)
                {
                    m_lbDiamond.effectColor = MBConstUI.GoldRedTextColor_Outline;
                }
            }
        }
    }
}
