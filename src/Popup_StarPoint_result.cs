/*
 * Popup that shows a reward image and, for each reward entry, the item's display name and
 * formatted amount, playing that item's reward sound. Both the back key and the result button run
 * the stored button action first, then close the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Popup_StarPoint_result :  MBPopupLayer 
{
    public UIPanel m_panel;
    public UISprite rewardImg;
    public UILabel m_labeltext;

    private Action m_completeAction = null;
    private Action m_btnAction = null;

    public override void OnClickedBackKey()
    {
        Debug.Log1("OnClickedBackKey");
        if (null != m_btnAction)
            m_btnAction();

        CloseStart();

        return;
    }

    public void OnClickedResult()
    {
        if (null != m_btnAction)
            m_btnAction();

        CloseStart();
    }

    
    /// <summary>
    /// Each entry overwrites the same label, so with several entries the label ends up showing the
    /// last one; every entry still plays its sound. The item name stays empty when the type id is
    /// unknown.
    /// </summary>
    public void SetReward(Dictionary<int, double> itemData, string amount, string spriteName)
    {
        // A fixed high panel depth keeps this popup drawn above other panels.
        m_panel.depth = 1000;

        m_completeAction = null;
        m_btnAction = null;

        rewardImg.spriteName = spriteName;

        foreach (var item in itemData)
        {
            string itemName = string.Empty;

            if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey(item.Key) == true)
            {
                FMItemTypeInfo info = MBGlobal.Instance().mDicItemTypeInfo[item.Key];
                if (null != info)
                    itemName = info.strName;
            }

            // Gold uses the two-layer money string; other amounts are truncated to int before
            // formatting.
            if (item.Key == (int)MB_SHOP_TYPE_ITEM.GOLD)
                MBUtil.SetTextMultiLabel(m_labeltext, string.Format("{0}\n{1}", itemName, MBUtil.GetMoneyStringTwoLayer(item.Value, false)));
            else
                MBUtil.SetTextMultiLabel(m_labeltext, string.Format("{0}\n{1}", itemName, MBUtil.NumberXFormat((int)item.Value)));

            MBUtil.PlayRewardSound((MB_SHOP_TYPE_ITEM)item.Key);
        }

        if (null != m_completeAction)
            m_completeAction();
    }

    protected override void Start()
    {
        base.Start();

        return;
    }

    void Update()
    {
        return;
    }

    /// <summary>
    /// Resource path used to open this popup, built from the popup folder and the prefab name.
    /// </summary>
    public static new string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_StarPoint_result");
}
