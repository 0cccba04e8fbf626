using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One-button notice with reward icons: a title, a description and one slot per reward (icon and
/// amount). Used for mission, mail, gold label and season pass rewards.
/// </summary>
public class MBBasicBtnPopupWithIcon : MBPopupLayer
{
    public static string StateName = $"{MBResConst.UI_POPUP_PATH}{"Popup_BasicBtnWithIcon"}";

    public UILabel m_lTitle;
    public UILabel m_lDesc;
    public UILabel RewardGuide;
    public UIButton m_OKButton;
    public UIGrid m_gridReward;
    public List<GameObject> m_listRewardSlot = new List<GameObject>();
    public GameObject m_objSender;

    private string m_strSenderUID = string.Empty;

    /// <summary>
    /// Slot i shows reward i: its icon on the slot's child named iconName and its amount
    /// (in-game money as money, others as "xN"). Slots past the rewards are hidden. OK closes the
    /// popup unless the caller gives it another action.
    /// </summary>
    public void SetData(string title, string desc, string iconName, List<string> listIconSprite, List<double> listAmount,
                        List<MB_SHOP_TYPE_ITEM> listType, string senderUID)
    {
        if (m_lTitle != null)
        {
            m_lTitle.text = title;
        }

        if (m_lDesc != null)
        {
            m_lDesc.text = desc;
        }

        // The guide line is only for rewards that go to the mail box.
        if (RewardGuide != null)
        {
            RewardGuide.enabled = false;
        }

        for (int i = 0; i < m_listRewardSlot.Count; i++)
        {
            GameObject slot = m_listRewardSlot[i];
            if (slot == null)
                continue;

            bool bShow = i < listIconSprite.Count;
            slot.SetActive(bShow);
            if (!bShow)
                continue;

            Transform transIcon = slot.transform.Find(iconName);
            UISprite icon = (transIcon != null) ? transIcon.GetComponent<UISprite>() : slot.GetComponentInChildren<UISprite>();
            if (icon != null)
            {
                icon.spriteName = listIconSprite[i];
            }

            UILabel amount = slot.GetComponentInChildren<UILabel>();
            if (amount != null && i < listAmount.Count)
            {
                if (i < listType.Count && listType[i] == MB_SHOP_TYPE_ITEM.INGAME_MONEY)
                    amount.text = MBUtil.GetMoneyStringTwoLayer(listAmount[i]);
                else
                    amount.text = "x" + ((long)listAmount[i]).ToString();
            }
        }

        if (m_gridReward != null)
        {
            m_gridReward.Reposition();
        }

        // A reward sent by a friend names its sender.
        m_strSenderUID = senderUID;
        if (m_objSender != null)
        {
            m_objSender.SetActive(!string.IsNullOrEmpty(m_strSenderUID));
        }

        if (m_OKButton != null)
        {
            EventDelegate.Set(m_OKButton.onClick, OnClickedClose);
        }
    }

    public void OnClickedClose()
    {
        CloseStart();
    }
}
