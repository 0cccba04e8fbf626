/*
 * Character card shop screen that reuses the currency store base with the character pack list and
 * title formats. It picks a per-item description by price type and checks inventory room before
 * buying.
 */
using UnityEngine;

public class Scene401StoreCharacter : Scene40xStoreCurrency
{
    /// <summary>
    /// Awake runs before Start in Unity, so the list and format strings are assigned before
    /// base.Start runs.
    /// </summary>
    void Awake()
    {
        _ItemList = MBGlobal.Instance().mListShopCharacterPack;
        strTitleFormat = MBText.shop_TitleCharacterCard;
        strTitleFormat_premium = MBText.shop_TitleCharacterCardPremium;
        strBonusFormat = MBText.shop_Bonus;
    }
    
    protected override void Start()
    {
        base.Start();

        // Bounded by both counts, so extra items or extra grid elements are ignored; gold-priced
        // items get the normal description and all other price types the premium one.
        for(int i = 0; i < _ItemList.Count && i < m_shopGrid.Elements.Count; ++i)
        {
            MBShopInfomation info = m_shopGrid.Elements[i].gameObject.GetComponent<MBShopInfomation>();
            MBShopItem item = _ItemList[i];

            if(item.eTypePrice == MB_SHOP_TYPE_PRICE.GOLD)
            {
                info.SetDescription(MBText.shop_DescriptionCharacterCard, item.nCount);
            }
            else
            {
                info.SetDescription(MBText.shop_DescriptionPremiumCharacterCard, item.nCount);
            }               
        }
    }

    override protected void showBuyPopup(MBShopItem item, bool isPremium, bool bShowConfrimPopup , System.Action<NetResponse> onDone = null )
    {
        // Forwards to the base purchase flow only when the inventory check passes for base count
        // plus bonus. When it fails, nothing is shown and onDone is not invoked here.
        if (MBUtil.CheckInven(item.eTypeItem,  item.nCount + item.nCountBonus))
            base.showBuyPopup(item, isPremium, bShowConfrimPopup, onDone);
    }
}
