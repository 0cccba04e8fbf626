/*
 * Fills one reward row of the channel-restore popup. It looks up the item type in the global
 * item-type table to get the icon sprite and name, then formats the amount: type 12 uses the
 * two-layer money string, and any other type shows an "x" prefix.
 */
using UnityEngine;

public class Popup_ChannelRestoreListItem : MonoBehaviour
{
    public UILabel m_lbRewardTitle;
    public UILabel m_lbRewardCount;
    public UISprite m_sprRewardIcon;

    public void SetData(FMChannelRestoreItemData data)
    {
        string itemSpritePath = string.Empty;
        string itemName = string.Empty;
        // An unknown type, or a null table entry, leaves both the icon sprite name and the title
        // as empty strings.
        if (true == MBGlobal.Instance().mDicItemTypeInfo.ContainsKey(data.nItemType))
        {
            FMItemTypeInfo itemInfo = MBGlobal.Instance().mDicItemTypeInfo[data.nItemType];
            if (null != itemInfo)
            {
                itemSpritePath = FMPackageIconData.GetIconSpriteNameById(itemInfo.nIconID);
                itemName = itemInfo.strName;
            }
        }
        m_sprRewardIcon.spriteName = itemSpritePath;
        m_lbRewardTitle.text = itemName;
        if (12 == data.nItemType) // 금화
        {
            m_lbRewardCount.text = MBUtil.GetMoneyStringTwoLayer(data.dItemAmount);
        }
        else
        {
            m_lbRewardCount.text = $"x{data.dItemAmount}";
        }
        
    }
}
