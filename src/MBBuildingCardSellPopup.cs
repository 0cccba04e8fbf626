/*
 * Runs a building-card selling popup. Start reads its options from m_msgRequest into the inventory
 * and rebuilds it. While enabled, the popup sits on the static listPopup stack and listens to
 * static level-up, grade-up, level-and-grade-up and skill-up events, each of which rebuilds the
 * inventory. A tapped card goes through OnClickBuilding and OnOpenBuildingCardInfo to
 * OpenBuildingInfo, which opens a card info popup. That popup gets an upsell or a sell button
 * depending on canUpgrade, which the tab handler switches together with the inventory type.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBBuildingCardSellPopup : MBPopupLayer
{	
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_CardDeck_Sell";

    /// <summary>
    /// Shared by every instance and kept in OnEnable order, so the last entry is the most recently
    /// enabled popup that is still enabled.
    /// </summary>
    public static List<MBBuildingCardSellPopup> listPopup = new List<MBBuildingCardSellPopup>();

    public MBUIBuildingCardInventory inventory;

    public bool canUpgrade;

    public static MBBuildingCardSellPopup currentPopup
    {
        get
        {
            // An empty list gives null, so callers must check before use.
            if (listPopup.Count > 0)
                return listPopup[listPopup.Count - 1];
            return null;
        }
    }

    /// <summary>
    /// Holds the deck sort index saved on leaving tab 0 for tab 1. NULL means nothing is saved, so
    /// a return to tab 0 leaves the stored setting alone.
    /// </summary>
    MB_DECK_SORT_TYPE prevBuildingSortType = MB_DECK_SORT_TYPE.NULL;

    #region Mono Methods

    /// <summary>
    /// Each member's int value is the key read from m_msgRequest, so reordering members changes
    /// which value each option reads (CanUpgrade is 0, InventoryType is 1, and so on).
    /// </summary>
    public enum Key
    {
        CanUpgrade,
        InventoryType,
        EnableModeSell,
        EnableButtonSellCancel,
        PreSelectionCountGradeLow,
    }

    protected override void Start()
    {
        base.Start();

        // Each read passes a fallback of false or 0 along with its key.
        canUpgrade = m_msgRequest.GetData((int)Key.CanUpgrade, false);
        inventory.inventoryType = (MBUIBuildingCardInventory.InventoryType)m_msgRequest.GetData((int)Key.InventoryType, 0);
        inventory.enableModeSell = m_msgRequest.GetData((int)Key.EnableModeSell, false);
        inventory.enableButtonSellCancel = m_msgRequest.GetData((int)Key.EnableButtonSellCancel, false);
        inventory.preSelectionCountGradeLow = m_msgRequest.GetData((int)Key.PreSelectionCountGradeLow, 0);

        // 8 slots per line with a minimum of 24 slots gives at least three full rows. Both must be
        // set before ResetInventory builds the grid.
        inventory.slotCountPerLine = 8;
        inventory.minRequireSlotCount = 24;
        inventory.ResetInventory();
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so the popup is already on the stack when its options
        // are read.
        listPopup.Add(this);

        // Static events hold references to this instance, so every subscription here is paired
        // with a removal in OnDisable.
        MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList += OnBuildingCardLevelUp;
        MBUIBuildingCardGradeUp.onGradeUpList += OnBuildingCardGradeUp;
        MBUIBuildingCardSkillList.onSkillUpList += OnBuildingCardSkillUp;

        UpdateInfo();
    }

    void OnDisable()
    {
        listPopup.Remove(this);
        MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
        MBUIBuildingCardLevelUp.onLevelUpList -= OnBuildingCardLevelUp;
        MBUIBuildingCardGradeUp.onGradeUpList -= OnBuildingCardGradeUp;
        MBUIBuildingCardSkillList.onSkillUpList -= OnBuildingCardSkillUp;
    }

    #endregion
    #region NGUI Contorls

    public void OnClickedClose()
    {
        CloseStart();
    }

    #endregion
    #region Methods

    /// <summary>
    /// A null card is ignored. Parts open the plain info popup, and every other inventory type
    /// opens the skill variant.
    /// </summary>
    public void OpenBuildingInfo(MBInfoCard cardInfo)
    {
        if (cardInfo == null)
            return;

        MBCardInfoPopupAdded uiInfo = null;

        if(inventory.inventoryType == MBUIBuildingCardInventory.InventoryType.BuildingParts)
        {
            uiInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(cardInfo, inventory, false);

            if (uiInfo != null)
            {
                // Hides the parts info on the card frame inside the popup and shows the popup's
                // own parts panel instead.
                uiInfo.m_objCard.VisiblePartsInfo(false);

				uiInfo.VisiblePartsInfo(true);
			}
        }
        else
        {
            // The callback is passed to the skill info popup and refreshes the scroll elements of
            // this inventory.
            System.Action action = () =>
            {
                inventory.RefreshScrollElement ();
            };
            uiInfo = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(cardInfo, inventory, action);
        }

        if (uiInfo != null)
        {
            if(canUpgrade)
                uiInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.upsell);
            else
                uiInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.sell);
        }
    }

    #endregion
    #region Callbacks

    public void OnClickBuilding(GameObject obj)
    {
        OnOpenBuildingCardInfo(obj);
    }

    public void OnOpenBuildingCardInfo(GameObject obj)
    {
        // Objects without an MBCardFrame are ignored. The new tag is cleared before the info
        // opens.
        MBCardFrame cardFrame = obj.GetComponent<MBCardFrame>();

        if (cardFrame == null)
            return;

        cardFrame.SetNewTag(false);

        MBInfoCard cardInfo = cardFrame.currentCard;

        OpenBuildingInfo(cardInfo);
    }

    void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        // The card list has changed after an upgrade, so the inventory is rebuilt from scratch.
        // The other handlers do the same.
        inventory.ResetInventory();
        UpdateInfo();
    }

    void OnBuildingCardLevelUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
    {
        inventory.ResetInventory();
        UpdateInfo();
    }

    void OnBuildingCardGradeUp(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard)
    {
        inventory.ResetInventory();
        UpdateInfo();
    }

    #region Skill

    void OnBuildingCardSkillUp(MBInfoCard mainCard)
    {
        inventory.ResetInventory();
        UpdateInfo();
    }

    #endregion

    /// <summary>
    /// Tab 0 shows reserved building cards with upgrading allowed. Tab 1 shows parts for selling
    /// only. Any other index does nothing, and both tab cases clear select-all first.
    /// </summary>
    public void OnClickedTab(MBUiTab tab)
    {
        if (tab == null)
            return;

        if (inventory == null)
            return;

        inventory.isSelectAll = false;

        if (tab.SelectIndex == 0)
        {
            if(prevBuildingSortType != MB_DECK_SORT_TYPE.NULL)
            {
                // Restores the sort index saved when tab 1 was opened and persists it to the user
                // settings.
                MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = (int)prevBuildingSortType;
                MBGlobal.Instance().SettingData.SaveUserSetting();
            }

            canUpgrade = true;
            inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingCardReserved;
            inventory.ResetInventory();
            inventory.UpdateInfo();
			inventory.inventoryGrid.SetScroll (0, false, false, 5.0f, null);
        }
        else if (tab.SelectIndex == 1)
        {
            // Remembers the current sort index, then forces index 0 for parts. This change is held
            // in memory only, because SaveUserSetting is not called here.
            prevBuildingSortType = (MB_DECK_SORT_TYPE)MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx;
            MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = 0;

            canUpgrade = false;
            inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingParts;
            inventory.ResetInventory();
            inventory.UpdateInfo();
			inventory.inventoryGrid.SetScroll (0, false, false, 5.0f, null);
        }
    }

    void UpdateInfo()
    {

    }

    #endregion
}
