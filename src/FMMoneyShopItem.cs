/*
 * Shows one shop item. SetItem copies the id, name, price type, price and count from an
 * MBShopItem, then calls SetPrice. SetPrice picks the currency icon and colors the price by
 * whether CheckBuyItem finds enough diamonds or gold. The getters return what the last SetItem
 * stored, so they mean nothing before it runs. Affordability is judged when SetPrice runs, so a
 * later balance change needs another SetPrice call to recolor the price.
 */
using UnityEngine;

public class FMMoneyShopItem : MonoBehaviour
{
    public UILabel m_labelTitle;
    public UISprite m_sprIcon;
    public UISprite m_sprPriceType;
    public UILabel m_labelPrice;

    public UILabel RemainCount;
    public UILabel RefillMoneyCount;
    public UIButton RefillButton;

    MB_SHOP_TYPE_PRICE m_ePriceType; 
    double m_dPrice;
    double m_dCount;

    MBShopItem m_shopItem;
    public MBShopItem GetShopItem()
    {
        return m_shopItem;
    }
    int m_nId;
    public int GetId()
    {
        return m_nId;
    }
    public double GetCount()
    {
        return m_dCount;
    }

    public double GetPrice()
    {
        return m_dPrice;
    }

    public MB_SHOP_TYPE_PRICE GetPriceType()
    {
        return m_ePriceType;
    }

    //아이템구매가능 여부
    public bool CheckBuyItem()
    {
        bool bCheck = true;

        int nMyMoney = 0;
        // Price types other than DIAMOND and GOLD leave the balance at 0, so any positive price
        // counts as unaffordable.
        switch (m_ePriceType)
        {
            case MB_SHOP_TYPE_PRICE.DIAMOND:
                nMyMoney = MBUserInfo.Instance.nDiamond.Val;
                break;
            case MB_SHOP_TYPE_PRICE.GOLD:
                nMyMoney = MBUserInfo.Instance.nGold.Val;
                break;
        }

        // The int balance is compared with the double price; 250 diamonds against a price of 300
        // gives false.
        if (nMyMoney < m_dPrice)
        {
            bCheck = false;
        }

        return bCheck;
    }

    public void SetPrice()
    {
        string spriteName = string.Empty;
        switch (m_ePriceType)
        {
            case MB_SHOP_TYPE_PRICE.GOLD:
                spriteName = "icon_con";
                break;
            case MB_SHOP_TYPE_PRICE.DIAMOND:
                spriteName = "icon_ruby";
                break;
        }

        // Starts with the unaffordable color and switches to the other only when CheckBuyItem
        // passes.
        Color32 color32 = new Color32(255, 5, 0, 255);

        if (CheckBuyItem())
        {
            color32 = new Color32(255, 255, 255, 255);
        }

        if (m_sprPriceType != null)
        {
            m_sprPriceType.spriteName = spriteName;
        }

        if (m_labelPrice != null)
        {
            // Price text and color are applied through MBUtil and MBNGUIUtil on the label's game
            // object.
            MBUtil.SetTextMultiLabel(m_labelPrice.gameObject, m_dPrice.ToString());
            MBNGUIUtil.SetMultyTextColor(m_labelPrice.gameObject, color32);
        }
    }

    public void SetItem(MBShopItem _shopItemInfo)
    {
        m_nId = _shopItemInfo.nID;
        string sName = _shopItemInfo.sName;

        if (m_labelTitle != null)
        {
            m_labelTitle.text = sName;
        }

        m_ePriceType = _shopItemInfo.eTypePrice;
        m_dPrice = _shopItemInfo.dPrice;
        m_dCount = _shopItemInfo.dCount;
        m_shopItem = _shopItemInfo;
        // Runs last so the price type and price it reads are already set.
        SetPrice();
    }
}
