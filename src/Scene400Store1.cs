/*
 * Store scene with tabs, plus static helpers that open store popups from anywhere. A tab picked on
 * m_mainTab goes through PreChangeTab, which loads missing shop and inventory data for the
 * building and character tabs before ChangeTab switches the visible UI; Start restores the tab
 * saved in the static preTab. The static Go*Shop methods push a store popup and, in scene
 * _013_GAME, switch the shared m_shopPop to the in-game camera, while SetVisibleShop shows, closes
 * or opens that popup.
 */
using UnityEngine;
using System.Collections;
using System;

public class Scene400Store1 : MBSceneUIState
{
    /// <summary>
    /// Values are cast to int and used as indexes into m_mainTab and m_mainUISelector, so their
    /// order must match the tab and UI order; Null is -1, so Building is 0 and Skill is 6.
    /// </summary>
    public enum MBStoreTab
    {
        Null = -1,
        Building,
        Character,
        Energy,
        Gold,
        Gem,
        Package,
        Skill,
    }

    /// <summary>
    /// Static, so every caller shares one popup; when it is null, SetVisibleShop opens a popup
    /// through the Go*Shop methods instead.
    /// </summary>
    public static MBShopPopup m_shopPop = null;

    public static MBPopupLayer m_systemPopup = null;


    /// <summary>
    /// Starts at Null so the first ChangeTab to a real tab is never stopped by the same-tab check.
    /// </summary>
    private MBStoreTab m_eCurrentTab = MBStoreTab.Null;

    public MBStoreTab CurrentTab
    {
        get
        {
            return m_eCurrentTab;
        }
    }
    /// <summary>
    /// Static, so it outlives the scene; Start reapplies it when it is not Null, and nothing in
    /// this class writes it.
    /// </summary>
    public static MBStoreTab preTab = MBStoreTab.Null;

    public MBUISelector m_mainUISelector;
    public MBUiTab m_mainTab;

    public MBUIStoreBuilding storeBuilding;

    #region Unity Life Cycle
    protected override void Start()
    {
        base.Start();

        // Selecting the tab widget first keeps it in step with the UI that ChangeTab activates.
        if (preTab != MBStoreTab.Null)
        {
            m_mainTab.SetDefualtSelect((int)preTab);
            ChangeTab(preTab);
        }
     }
    #endregion

    #region
    /// <summary>
    /// Highlights the tab for Building through Gem, then switches; Package and Skill only switch
    /// the UI, and asking for the current tab does nothing.
    /// </summary>
    public void SetTab(MBStoreTab eTab)
    {
        if (m_eCurrentTab == eTab)
        {
            return;
        }

        switch (eTab)
        {
            case MBStoreTab.Building:
                m_mainTab.Set((int)MBStoreTab.Building, true);
                break;
            case MBStoreTab.Character:
                m_mainTab.Set((int)MBStoreTab.Character, true);
                break;
            case MBStoreTab.Energy:
                m_mainTab.Set((int)MBStoreTab.Energy, true);
                break;
            case MBStoreTab.Gold:
                m_mainTab.Set((int)MBStoreTab.Gold, true);
                break;
            case MBStoreTab.Gem:
                m_mainTab.Set((int)MBStoreTab.Gem, true);
                break;
        }

        ChangeTab(eTab);
    }

    /// <summary>
    /// Records the tab before activating its UI, so a repeated call with the same tab returns
    /// early; the switch below takes no action for any tab.
    /// </summary>
    public void ChangeTab(MBStoreTab eTab)
    {
        if (m_eCurrentTab == eTab)
        {
            return;
        }

        m_eCurrentTab = eTab;

        m_mainUISelector.SetActiveUI((int)eTab);

        switch (eTab)
        {
            
            case MBStoreTab.Building:
                break;
            case MBStoreTab.Character:
                break;
            case MBStoreTab.Energy:
                break;
            case MBStoreTab.Gold:
                break;
            case MBStoreTab.Gem:
                break;
        }

    }

    public void OnTab(MBUiTab tab)
    {
        // SelectIndex is cast straight to MBStoreTab, and the data loading runs before ChangeTab,
        // so the new tab appears only after its requests finish.
        StartCoroutine(PreChangeTab((MBStoreTab)tab.SelectIndex, ChangeTab));
    }

    /// <summary>
    /// Each request is skipped when its data is already flagged as loaded or its inventory list is
    /// non-empty; the rest run one after another on the main frame. onDone is called for every tab,
    /// including those that load nothing.
    /// </summary>
    public static IEnumerator PreChangeTab(MBStoreTab tab, Action<MBStoreTab> onDone = null)
    {
        switch (tab)
        {
            case MBStoreTab.Building:
                {
                    if (MBGlobal.Instance().m_isShopDataOnBuildingPack == false)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.BUILDING_SHOP));
                    }

                    if (MBGlobal.Instance().m_isShopDataOnFreeBuildingPack == false)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.FREE_BUILDING_SHOP));
                    }

                    // An empty card list is taken as not yet loaded, so a player holding no cards
                    // triggers the inventory request on every visit.
                    if(MBUserInfo.Instance.listCard.Count == 0)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven());
                    }
                }
                break;
            case MBStoreTab.Character:
                {
                    if (MBGlobal.Instance().m_isShopDataOnCharacterPack == false)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.CHARACTER_SHOP));
                    }

                    if (MBGlobal.Instance().m_isShopDataOnFreeCharacterPack == false)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.FREE_CHARACTER_SHOP));
                    }

                    if (MBUserInfo.Instance.listCharacter.Count == 0)
                    {
                        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterInven());
                    }
                }
                break;
            case MBStoreTab.Energy:
                break;

            case MBStoreTab.Gold:
                break;

            case MBStoreTab.Gem:
                break;
        }

        if (onDone != null)
        {
            onDone(tab);
        }

    }

    #endregion

    #region Static Funtions

    /// <summary>
    /// In the game scene the popup is pushed without the deep-link flag and, if m_shopPop is set,
    /// switched to the in-game camera; elsewhere bDeepLink is forwarded. The other Go*Shop methods
    /// follow the same pattern.
    /// </summary>
    public static void GoGoldShop(bool isSelfClosePopup = true, bool pushStack = false, int needGold = 0, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushGoldPopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushGoldPopup(isSelfClosePopup, pushStack, bDeepLink);
        }

    }

    public static void GoGemShop(bool isSelfClosePopup = true, bool pushStack = false, int needGem = 0, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushGemPopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushGemPopup(isSelfClosePopup, pushStack, bDeepLink);
        }

    }

    public static void GoPackageShop(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushPackagePopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushPackagePopup(isSelfClosePopup, pushStack, bDeepLink);
        }
    }

    public static void GoBuildingPackShop(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushBuildingPackPopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushBuildingPackPopup(isSelfClosePopup, pushStack, bDeepLink);
        }
    }

    public static void GoCharacterPackShop(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushCharacterPackPopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushCharacterPackPopup(isSelfClosePopup, pushStack, bDeepLink);
        }
    }

    /// <summary>
    /// The skill store is opened through the stone popup.
    /// </summary>
    public static void GoSkillShop(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        MB_SCENE curScene = MBSceneManager.Instance().GetCurrentScene();

        if (MB_SCENE._013_GAME == curScene)
        {
            MBShopPopup.PushStonePopup(isSelfClosePopup, pushStack);
            if (m_shopPop != null)
            {
                m_shopPop.SetCameraInGame();
            }
        }
        else
        {
            MBShopPopup.PushStonePopup(isSelfClosePopup, pushStack, bDeepLink);
        }
    }
    

    #endregion Static Funtions

    /// <summary>
    /// With an existing popup, showing activates it, selects the tab and stores isSelfClosePopup;
    /// hiding deactivates it directly in scene _021_CARD_DECK and otherwise calls CloseStart.
    /// Without a popup, hiding does nothing and showing opens one by type.
    /// </summary>
    public static void SetVisibleShop(bool visible, MBShopPopup.StorePopupType popupType, bool isSelfClosePopup = true)
    {
        if (m_shopPop != null)
        {
            if (visible)
            {
                m_shopPop.gameObject.SetActive(true);

                if (visible)
                {
                    m_shopPop.SetTab(popupType);
                }

                m_shopPop.isSelfClosePopup = isSelfClosePopup;
            }
            else
            {
                if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._021_CARD_DECK)
                {
                    m_shopPop.gameObject.SetActive(false);
                }
                else
                {
                    m_shopPop.CloseStart();
                }
            }
        }
        else
        {
            // Gem, Gold and Package open with isSelfClosePopup false, CharacterPack and
            // BuildingPack with the default true; any other type opens nothing.
            if (visible)
            {
                if (popupType == MBShopPopup.StorePopupType.Gem)
                {
                    GoGemShop(false);
                }
                else if (popupType == MBShopPopup.StorePopupType.Gold)
                {
                    GoGoldShop(false);
                }
                else if (popupType == MBShopPopup.StorePopupType.CharacterPack)
                {
                    GoCharacterPackShop();
                }
                else if (popupType == MBShopPopup.StorePopupType.BuildingPack)
                {
                    GoBuildingPackShop();
                }
                else if (popupType == MBShopPopup.StorePopupType.Package)
                {
                    GoPackageShop(false);
                }
            }
        }
    }
}
