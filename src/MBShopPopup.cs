/*
 * Runs a tabbed shop popup: it picks a tab strip from the current scene and any open pack popups,
 * switches the selector's store panel to match a StorePopupType, and shows event tags, balloons
 * and titles from time windows and day events. The static Push*Popup helpers ask MBUIStateManager
 * to open the shop on a given type and store the result in Scene400Store1.m_shopPop; the Gem and
 * Package helpers first wait for a shop-info network request to succeed. Tab history inside one
 * popup lives in storeTypeStack: PushStore adds an entry, ChangeStore resets it to a single entry,
 * and CloseStart steps back through it before the popup really closes. Instances register in the
 * static listPopup from OnEnable to OnDisable, and IsOpenShop reads that list. Awake fills the
 * static listComp, which the back key handler, the building-pack tutorial hook and the store
 * getters all index by enum value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBShopPopup : MBPopupLayer
{
    /// <summary>
    /// Popup path prefix followed by the popup's name; OnDisable looks up another loaded popup by a
    /// name built the same way.
    /// </summary>
    public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Shop";

    [Header("[MBShopPopup]")]
    public GameObject m_objTutorialEffect;

    public GameObject m_objShopRuby;
    public GameObject m_objShopRubyNew;

    public GameObject m_conEvent_tap_2;    // 상점 2번째텝 3배 이벤트 표시
    public GameObject m_rubyEvent_tap_2;   // 상점 2번째텝 3배 이벤트 표시
    public GameObject m_conEvent_tap_5;    // 상점 5번째텝 3배 이벤트 표시
    public GameObject m_rubyEvent_tap_5;   // 상점 5번째텝 3배 이벤트 표시
    /// <summary>
    /// The _new pair is what OnEnable and Check_EventTag_Ruby_Con toggle. Either may be left
    /// unassigned in the prefab, so every use checks it for null first.
    /// </summary>
    public GameObject m_conEvent_tap_5_new;// 상점 5번째텝 3배 이벤트 표시
    public GameObject m_rubyEvent_tap_5_new;// 상점 5번째텝 3배 이벤트 표시

    /// <summary>
    /// Current tab type. Its default value is 0, which is Gold rather than Null, so an enabled
    /// popup counts as open in IsOpenShop even before any tab is set.
    /// </summary>
    private StorePopupType storeType;
    /// <summary>
    /// Tab strip chosen in OnEnable: m_tab_2 when opened over a pack popup or in the wait room,
    /// otherwise m_tab_6 if assigned, else m_tab_4.
    /// </summary>
    private MBUiTab m_tab;
    public MBUiTab m_tab_4;
    public MBUiTab m_tab_2;
    public MBUiTab m_tab_6;
    /// <summary>
    /// Taken from this object in Awake. Its panel index is the integer value of StorePopupType.
    /// </summary>
    private MBUISelector storeSelector;
    /// <summary>
    /// Static, so each instance's Awake overwrites it. GetSkillStore, GetGemStore and
    /// PushBuildingPackPopup index it by enum value, so the selector's panel order must match
    /// StorePopupType; a wrong type at an index makes their casts throw.
    /// </summary>
    private static List<Scene40xStoreCurrency> listComp;
    /// <summary>
    /// Found in Awake under the child "CameraMainTop". Without that child, Find returns null and
    /// the GetComponent call throws.
    /// </summary>
    private Camera m_mainTopCamera;

    /// <summary>
    /// One history entry: the tab type and whether closing a buy popup on that tab should also
    /// close the shop.
    /// </summary>
    public struct StorePopupStackInfo
    {
        public StorePopupType type;
        public bool isSelfClosePopup;

        public StorePopupStackInfo(StorePopupType type, bool isSelfClosePopup)
        {
            this.type = type;
            this.isSelfClosePopup = isSelfClosePopup;
        }
    }

    /// <summary>
    /// The top entry is the current tab. CloseStart pops only while more than one entry remains, so
    /// the bottom entry is removed only by ChangeStore's Clear.
    /// </summary>
    public Stack<StorePopupStackInfo> storeTypeStack = new Stack<StorePopupStackInfo>();

    /// <summary>
    /// Read by OnCloseBuyPopup. SetTab, PushStore, PopStore, ChangeStore and OnTab all overwrite
    /// it, and the last writer wins.
    /// </summary>
    public bool isSelfClosePopup = true;

    public static Dictionary<int, int> TempSaleDataDic = new Dictionary<int, int>();

    /// <summary>
    /// Holds every enabled shop popup; OnEnable adds and OnDisable removes.
    /// </summary>
    public static List<MBShopPopup> listPopup = new List<MBShopPopup>();

    /// <summary>
    /// True if any registered popup has a type above Null. An empty list gives false.
    /// </summary>
    public static bool IsOpenShop
    {
        get
        {
            foreach (MBShopPopup popup in listPopup)
            {
                if (popup.StoreType > StorePopupType.Null)
                    return true;
            }

            return false;
        }
    }

    /// <summary>
    /// Values double as selector panel indices and tab indices: Gold 0, Gem 1, CharacterPack 2,
    /// BuildingPack 3, Package 4, Skill 5, BuildingPack_Luxury 6.
    /// </summary>
    public enum StorePopupType
    {
        Null = -1,
        Gold,
        Gem,
        CharacterPack,
        BuildingPack,
        Package,
        Skill,
        BuildingPack_Luxury,
    }

    public StorePopupType StoreType
    {
        get { return storeType; }
    }

    void Awake()
    {
        // Hides the character root of a loaded pack-character popup. CloseStart shows it again
        // only on a real close, not on a step back.
        if (MBUIStateManager.Instance.IsLoadedPopup(MBOpenPackCharacterPopup.StateName))
        {
            MBOpenPackCharacterPopup packCharacter = MBUIStateManager.Instance.GetLoadedPopup(MBOpenPackCharacterPopup.StateName) as MBOpenPackCharacterPopup;
            packCharacter.objRootCharacter.SetActive(false);
        }

        if (storeSelector == null)
        {
            storeSelector = GetComponent<MBUISelector>();
        }
        // Each currency panel found here reports a finished buy back to OnCloseBuyPopup.
        listComp = storeSelector.GetListUI<Scene40xStoreCurrency>();

        if (listComp != null && listComp.Count > 0)
        {
            for (int i = 0; i < listComp.Count; i++)
            {
                Scene40xStoreCurrency comp = listComp[i].GetComponent<Scene40xStoreCurrency>();
                if (comp != null)
                {
                    comp.onCloseBuyPopup = OnCloseBuyPopup;
                }
            }
        }
        else
        {
            Debug.Log("Not Found Scene40xStoreCurrency.");
        }

        // Precondition: a child named "CameraMainTop" must exist, or this line throws before the
        // event tags are set.
        m_mainTopCamera = transform.Find("CameraMainTop").GetComponent<Camera>();

        // Also caches the tag transforms that Check_EventTag_Landmark_Friends reuses, so that
        // method does nothing useful before Awake has run.
        SetEventTag_Landmark_Friends();
    }

    // 안드로이드 Back 버튼 이벤트
    public override void OnClickedBackKey()
    {
        // Closes one layer per key press, in this order: currency system popups, then the IAP
        // system popup, then a receive-all result, a two-button popup or a skill result on top of
        // the scene stack, then a visible VIP popup. The shop itself closes only when nothing else
        // was closed.
        bool bPopupShow = false;
        // 팝업을 닫아준다.
        if (listComp != null && listComp.Count > 0)
        {
            for (int i = 0; i < listComp.Count; i++)
            {
                Scene40xStoreCurrency comp = listComp[i].GetComponent<Scene40xStoreCurrency>();
                if (comp != null)
                {
                    // The |= lets every panel try to close its popup. The flag is true if any of
                    // them closed one.
                    bPopupShow |= comp.CloseSystemPopup();
                }
            }
        }

        // Checked only when no currency panel closed anything.
        if (false == bPopupShow && null != FMIAPManager.Instance().SystemPopup &&
            FMIAPManager.Instance().SystemPopup.gameObject.activeInHierarchy)
        {
            FMIAPManager.Instance().SystemPopup.CloseStart();
            bPopupShow = true;
        }


        MBUIState loadedPopup = MBUIStateManager.Instance.m_sSceneState.Peek();
        // Closing a receive-all result sets the flag but does not return. The later checks still
        // run, and the flag only stops the shop from closing at the end.
        if (loadedPopup is MBReceiveAllResultPopup)
        {
            MBReceiveAllResultPopup popup = loadedPopup as MBReceiveAllResultPopup;
            popup.CloseStart();
            bPopupShow = true;
        }

        loadedPopup = MBUIStateManager.Instance.m_sSceneState.Peek();
        if (loadedPopup is MBBasicBtn2Popup)
        {
            MBBasicBtn2Popup popup = loadedPopup as MBBasicBtn2Popup;

            if (null != popup)
            {
                popup.CloseStart();
                return;
            }
        }

        loadedPopup = MBUIStateManager.Instance.m_sSceneState.Peek();
        if (loadedPopup is FMShopSkillResultPopup)
        {
            FMShopSkillResultPopup popup = loadedPopup as FMShopSkillResultPopup;

            if (null != popup)
            {
                // While the skill result popup is still in its Start state, the key is consumed
                // and nothing closes.
                if (popup.GetState() == FMShopSkillResultPopup.PopupState.Start)
                    return;

                popup.OnClickedClose();
            }

            return;
        }

        // 보석상점 팝업 보여줄때.
        loadedPopup = MBUIStateManager.Instance.GetLoadedPopup(Popup_VIP.StateName);
        // A visible VIP popup gets the key forwarded, and the shop stays open.
        if (loadedPopup != null && loadedPopup.gameObject.activeInHierarchy)
        {
            loadedPopup.OnClickedBackKey();
            return;
        }

        if (false == bPopupShow)
        {
            CloseStart();
        }
    }

    //------------------------------------------------------------------------------------------
    public void OnCloseBuyPopup()
    {
        // Called by each currency panel when its buy popup closes. With isSelfClosePopup true,
        // CloseStart runs, and with more than one history entry that only steps back a tab. Touch
        // under popups is turned back on in both cases.
        if (isSelfClosePopup)
        {
            CloseStart();
        }

        // MainFrame의 touch 를 켜준다.
        MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
    }

    private void OnEnable()
    {
        // Registers this popup for IsOpenShop before any tab strip exists, so the popup counts as
        // open from this point.
        listPopup.Add(this);

        MBTopInfomation.Instance.m_isOpenShopPopup = true;
        MBTopInfomation.Instance.TopMenuControl(false, true, 0, false, false);

        // Every strip is hidden first, so only the one chosen below ends up active.
        m_tab_2.gameObject.SetActive(false);
        m_tab_4.gameObject.SetActive(false);
        if (null != m_tab_6)
        {
            m_tab_6.gameObject.SetActive(false);
        }

        FMDayEvent.FM_ShopEventType eventType = FMDayEvent.IsAvaibleShopEvent();

        // Example: opened in the wait room while the day event is Con, so m_tab_2 is used and only
        // its con marker shows.
        if (MBTopInfomation.Instance.m_isOpenPackCharacterPopup || MBTopInfomation.Instance.m_isOpenPackBuildingPopup || MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
        {
            m_tab = m_tab_2;
            m_conEvent_tap_2.SetActive(false);
            m_rubyEvent_tap_2.SetActive(false);

            // Both shows both markers, Con only the con marker, Ruby only the ruby marker; any
            // other result leaves both hidden.
            if (eventType == FMDayEvent.FM_ShopEventType.Both)
            {
                m_conEvent_tap_2.SetActive(true);
                m_rubyEvent_tap_2.SetActive(true);
            }
            else
            {
                if (eventType == FMDayEvent.FM_ShopEventType.Con)
                {
                    m_conEvent_tap_2.SetActive(true);
                }

                if (eventType == FMDayEvent.FM_ShopEventType.Ruby)
                {
                    m_rubyEvent_tap_2.SetActive(true);
                }
            }
        }
        else
        {
            // The same Both/Con/Ruby mapping as above, applied to the optional _new markers.
            // Check_EventTag_Ruby_Con repeats it later.
            if (null != m_conEvent_tap_5_new)
            {
                m_conEvent_tap_5_new.SetActive(false);
            }

            if (null != m_rubyEvent_tap_5_new)
            {
                m_rubyEvent_tap_5_new.SetActive(false);
            }

            if (eventType == FMDayEvent.FM_ShopEventType.Both)
            {
                if (null != m_conEvent_tap_5_new)
                {
                    m_conEvent_tap_5_new.SetActive(true);
                }

                if (null != m_rubyEvent_tap_5_new)
                {
                    m_rubyEvent_tap_5_new.SetActive(true);
                }
            }
            else
            {
                if (eventType == FMDayEvent.FM_ShopEventType.Con && null != m_conEvent_tap_5_new)
                {
                    m_conEvent_tap_5_new.SetActive(true);
                }

                if (eventType == FMDayEvent.FM_ShopEventType.Ruby && null != m_rubyEvent_tap_5_new)
                {
                    m_rubyEvent_tap_5_new.SetActive(true);
                }
            }

            if (null != m_tab_6)
                m_tab = m_tab_6;
            else
                m_tab = m_tab_4;
        }
        // SetTab highlights only the strip chosen here, so this choice has to be made before
        // SetTab runs for the highlight to land on the visible strip.
        m_tab.gameObject.SetActive(true);

        // Paired with the OnEvent call at the start of CloseStart.
        MBTopInfomation.Instance.OffEvent();
    }

    private void OnDisable()
    {
        // After this, IsOpenShop no longer counts this popup.
        listPopup.Remove(this);

        MBTopInfomation.Instance.m_isOpenShopPopup = false;
        MBTopInfomation.Instance.RightPanelChange(true);

        string strStateName = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
        FMOpenLandMarkPackPopup loadLandMark = MBUIStateManager.Instance.GetLoadedPopup(strStateName) as FMOpenLandMarkPackPopup;
        FMPopupMoneyShop moneyShop = MBUIStateManager.Instance.GetLoadedPopup(FMPopupMoneyShop.StateName) as FMPopupMoneyShop;

        // With neither the open-pack popup nor the money shop loaded, the top menu is turned off.
        // With the money shop loaded, it is turned back on with its first flag set.
        if (null == loadLandMark && null == moneyShop)
            MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, false);

        if (null != moneyShop)
            MBTopInfomation.Instance.TopMenuControl(true, true, 0, false, false);

        Scene010MainMenu sceneMainMenu = MBUtil.GetScene010MainMenu();
        if (null != sceneMainMenu)
        {
            // Drops the main menu's screenshot and turns the lobby back on, if the main menu scene
            // exists.
            sceneMainMenu.DestroyScreenShot();
            sceneMainMenu.EnableLobby();
        }
    }

    public void PushStore(StorePopupType type, bool isSelfClosePopup)
    {
        // SetTab sets isSelfClosePopup from the type, and the argument then overrides it. Example:
        // PushStore(Gold, true) makes SetTab set false, because Gold is not a pack, and then sets
        // it to true.
        SetTab(type);

        storeType = type;
        this.isSelfClosePopup = isSelfClosePopup;
        storeTypeStack.Push(new StorePopupStackInfo(type, isSelfClosePopup));
    }

    public void PopStore()
    {
        // With one entry or none this does nothing, which keeps the bottom entry for CloseStart's
        // real close.
        if (storeTypeStack.Count > 1)
        {
            storeTypeStack.Pop();
            // The entry now on top restores both the tab and its close flag.
            StorePopupStackInfo stackInfo = storeTypeStack.Peek();

            SetTab(stackInfo.type);
            storeType = stackInfo.type;
            isSelfClosePopup = stackInfo.isSelfClosePopup;
        }
    }

    public void ChangeStore(StorePopupType type, bool isSelfClosePopup)
    {
        // The skill shop event data is refreshed before SetTab, which runs the rest of the tab
        // setup.
        if (type == StorePopupType.Skill)
            Kakao3.RefreshShopEventSkill();

        SetTab(type);

        storeType = type;
        this.isSelfClosePopup = isSelfClosePopup;

        // Replaces the whole history with this one entry, so the next CloseStart closes the popup
        // instead of stepping back.
        storeTypeStack.Clear();
        storeTypeStack.Push(new StorePopupStackInfo(type, isSelfClosePopup));

        // These two only change anything for BuildingPack and CharacterPack.
        SetEventTextBalloon_Landmark_Friends(type);
        SetEventTitle_Landmark_Friends(type);
    }

    public void SetTab(StorePopupType type)
    {
        // StorePopupType.BuildingPack and StorePopupType.CharacterPack
        isSelfClosePopup = (type == StorePopupType.BuildingPack || type == StorePopupType.CharacterPack);

        if (storeSelector != null)
        {
            storeSelector.SetActiveUI((int)type);
            // For BuildingPack the selector's last call uses index 6, BuildingPack_Luxury, instead
            // of 3; every other type uses its own value.
            if (type == StorePopupType.BuildingPack)
            {
                storeSelector.SetActiveUI((int)StorePopupType.BuildingPack_Luxury);
            }
            else
            {
                storeSelector.SetActiveUI((int)type);
            }
        }

        if (m_tab != null)
        {
            // The tab index is the enum value, for example 5 for Skill.
            m_tab.Set((int)type, true);
        }

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop)
        {
            m_objTutorialEffect.SetActive(true);
        }
        else
        {
            m_objTutorialEffect.SetActive(false);
        }

        // Shows or hides the info button and points it at this type.
        SetItemRandomInfo(type);
    }

    #region 서브뷰 정보.

    /// <summary>
    /// The button is hidden for Gem and Gold. For other types, the first call adds a delegate that
    /// calls OnClickRandomInfoInfo by name with the type as its only argument. Later calls only
    /// rewrite that argument, so one delegate is reused. Example: opening CharacterPack adds the
    /// delegate, and switching to Skill changes its argument to Skill.
    /// </summary>
    private void SetItemRandomInfo(StorePopupType type)
    {
        Transform trInfo = transform.Find("UIRoot/Stretch/Btn_info");
        if (null != trInfo)
        {
            if (type == StorePopupType.Gem || type == StorePopupType.Gold)
            {
                trInfo.gameObject.SetActive(false);
            }
            else
            {
                trInfo.gameObject.SetActive(true);

                UIButton btn = trInfo.GetComponent<UIButton>();
                if (null != btn)
                {
                    if(btn.onClick.Count == 0)
                    {
                        // The delegate finds the method by this string, so the string must stay
                        // equal to the method name below.
                        EventDelegate eventBtn = new EventDelegate(this, "OnClickRandomInfoInfo");
                        EventDelegate.Parameter param = new EventDelegate.Parameter();
                        param.value = type;
                        eventBtn.parameters[0] = param;
                        EventDelegate.Add(btn.onClick, eventBtn);
                    }
                    else
                    {
                        // Only the first delegate's first argument is updated; any other click
                        // handlers on the button keep their own arguments.
                        if (btn.onClick[0].parameters.Length > 0)
                        {
                            btn.onClick[0].parameters[0].value = type;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Opens an in-app web view at the address held by Kakao3 for the type. If that address is null
    /// or empty, a fixed fallback address is used instead, and Package and Skill share the same
    /// fallback. Types other than these four open nothing.
    /// </summary>
    void OnClickRandomInfoInfo(StorePopupType type)
    {
        if (type == StorePopupType.CharacterPack || type == StorePopupType.BuildingPack)
        {
            if (!string.IsNullOrEmpty(Kakao3.m_urlRandomItemInfo))
                Kakao3.ShowInAppWebView(Kakao3.m_urlRandomItemInfo);
            else
                Kakao3.ShowInAppWebView("https://cs.kakao.com/helps?category=198&device=490&locale=ko&service=4&articleId=1073190071&page=2");
        }
        else if (type == StorePopupType.Package)
        {
            if (!string.IsNullOrEmpty(Kakao3.m_urlRandomItemInfo_package))
                Kakao3.ShowInAppWebView(Kakao3.m_urlRandomItemInfo_package);
            else
                Kakao3.ShowInAppWebView("https://cs.kakao.com/helps?category=198&device=490&locale=ko&service=4&articleId=1073190809&page=1");
        }
        else if (type == StorePopupType.Skill)
        {
            if (!string.IsNullOrEmpty(Kakao3.m_urlRandomItemInfo_skill))
                Kakao3.ShowInAppWebView(Kakao3.m_urlRandomItemInfo_skill);
            else
                Kakao3.ShowInAppWebView("https://cs.kakao.com/helps?category=198&device=490&locale=ko&service=4&articleId=1073190809&page=1");
        }
    }

    #endregion 서브뷰 정보.

    public override void CloseStart()
    {
        // Runs on every call, including a step back, while OffEvent runs only in OnEnable.
        MBTopInfomation.Instance.OnEvent();

        // With more than one history entry, the popup stays open and shows the previous tab.
        if (storeTypeStack.Count > 1)
        {
            PopStore();
        }
        else
        {
            base.CloseStart();

            // 캐릭터 뽑기로 인해서 반납한 덱정보를 갱신하기 위해 갱신.
            Scene021CardDeck scene021 = MBSceneManager.Instance().GetSceneState(MB_SCENE._021_CARD_DECK) as Scene021CardDeck;
            if (null != scene021)
            {
                scene021.m_landTab.DestroyBGTexture();
                scene021.m_landTab.gameObject.SetActive(true);
                scene021.UpdateAllDeck();
            }

            // 캐릭터 뽑기팝업에서 띄운 상점일 경우 캐릭터 숨김 제거.
            if (MBUIStateManager.Instance.IsLoadedPopup(MBOpenPackCharacterPopup.StateName))
            {
                MBOpenPackCharacterPopup packCharacter = MBUIStateManager.Instance.GetLoadedPopup(MBOpenPackCharacterPopup.StateName) as MBOpenPackCharacterPopup;
                packCharacter.objRootCharacter.SetActive(true);
            }

            // 게임으로 넘어가야되는 씬일경우 해당씬에 처리.
            MBSceneUIState sceneUIState = MBSceneManager.Instance().GetCurrentSceneState();
            if (null != sceneUIState && sceneUIState.m_eScene == MB_SCENE._021_CARD_DECK)
            {
                Scene021CardDeck sceneDeck = sceneUIState as Scene021CardDeck;
                if (null != sceneDeck.m_landTab)
                {
                    sceneDeck.m_landTab.OpenShopTuto();
                }
            }
            else if (null != sceneUIState && sceneUIState.m_eScene == MB_SCENE._300_NATION_SKILL_MANAGE)
            {
                Scene300SkillManage scene300 = sceneUIState as Scene300SkillManage;
                if (null != scene300)
                {
                    scene300.UpdateNationSkillBuyInfo();
                }
            }
        }
    }

    // 인게임에서 상점팝업으로 들어올경우.
    public void SetCameraInGame()
    {
        // A higher camera depth draws later in Unity, so 35 puts this camera above cameras with
        // lower depth.
        m_mainTopCamera.depth = 35;
        m_mainTopCamera.gameObject.SetActive(true);
    }

    /// <summary>
    /// Opens at once and returns the popup that is now stored in Scene400Store1.m_shopPop.
    /// </summary>
    public static MBShopPopup PushGoldPopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.Gold, isSelfClosePopup, pushStack, bDeepLink);
        return Scene400Store1.m_shopPop;
    }

    /// <summary>
    /// Blocks touch on the main frame, requests monthly-amount shop info, and opens the Gem tab
    /// only if the request succeeds. Touch is turned back on in the callback whether or not the
    /// request succeeded. Nothing is returned, so callers read Scene400Store1.m_shopPop after the
    /// callback.
    /// </summary>
    public static void PushGemPopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        if (null != MBGlobal.Instance().m_MainFrame)
        {
            MBGlobal.Instance().m_MainFrame.EnableTouch(false);
        }

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP, new NetResponse((result) =>
        {
            if (result.isSuccess())
            {
                Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.Gem, isSelfClosePopup, pushStack, bDeepLink);
            }

            if (null != MBGlobal.Instance().m_MainFrame)
            {
                MBGlobal.Instance().m_MainFrame.EnableTouch(true);
            }
        }),true));
    }

    /// <summary>
    /// Returns null in every case. The popup only shows up in Scene400Store1.m_shopPop after the
    /// package shop-info request succeeds.
    /// </summary>
    public static MBShopPopup PushPackagePopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(
            MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP, new NetResponse((result) =>
            {
                if (result.isSuccess())
                {
                    Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.Package, isSelfClosePopup, pushStack, bDeepLink);
                }
            }), true));

            return null;
    }

    public static MBShopPopup PushStonePopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        // Opens the Skill type and passes false for the deep-link flag whatever bDeepLink holds.
        Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.Skill, isSelfClosePopup, pushStack, false);
        return Scene400Store1.m_shopPop;
    }

    public static MBShopPopup PushBuildingPackPopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.BuildingPack, isSelfClosePopup, pushStack, bDeepLink);

        // 돈버는 튜토리얼 마지막 튜토
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Shop)
        {
            Scene010MainMenu sceneMainMenu = MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
            if (null != sceneMainMenu)
            {
                MBUIStoreBuilding factory = (MBUIStoreBuilding)listComp[(int)StorePopupType.BuildingPack];
                sceneMainMenu.ShopNextTuto(factory.premiumShop.m_labelPrice.gameObject);
            }
        }
        return Scene400Store1.m_shopPop;
    }

    public static MBShopPopup PushCharacterPackPopup(bool isSelfClosePopup = true, bool pushStack = false, bool bDeepLink = false)
    {
        Scene400Store1.m_shopPop = MBUIStateManager.Instance.PushShopPopup(StorePopupType.CharacterPack, isSelfClosePopup, pushStack, bDeepLink);
        return Scene400Store1.m_shopPop;
    }

    public MBUIStoreStone GetSkillStore()
    {
        // Index 5. The cast throws if the selector's panel there is not an MBUIStoreStone.
        return (MBUIStoreStone)listComp[(int)StorePopupType.Skill];
    }

    public MBUIStoreGem GetGemStore()
    {
        // Index 1. The cast throws if the selector's panel there is not an MBUIStoreGem.
        return (MBUIStoreGem)listComp[(int)StorePopupType.Gem];
    }

    #region OnEvent

    /// <summary>
    /// The Gem and Package tabs switch only after their shop-info request succeeds, so a failed
    /// request leaves the previous panel showing. Both pass false, so finishing a buy there does
    /// not close the shop. Every other tab switches at once, with the close flag true only for the
    /// two pack tabs.
    /// </summary>
    public void OnTab(MBUiTab tab)
    {
        if (tab.SelectIndex == (int)StorePopupType.Gem)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(
                MB_SHOP_POSITION.MONTHLY_AMOUNT_SHOP, new NetResponse((result) =>
                {
                    if (result.isSuccess())
                    {
                        storeSelector.SetActiveUI(tab.SelectIndex);
                        ChangeStore((StorePopupType)tab.SelectIndex, false);
                    }
                }), true));
        }
        else if (tab.SelectIndex == (int)StorePopupType.Package)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(
                MB_SHOP_POSITION.PACKAGE_ITEM_AT_SHOP, new NetResponse((result) =>
                {
                    if (result.isSuccess())
                    {
                        storeSelector.SetActiveUI(tab.SelectIndex);
                        ChangeStore((StorePopupType)tab.SelectIndex, false);
                    }
                }), true));
        }
        else
        {
            isSelfClosePopup = (tab.SelectIndex == (int)StorePopupType.CharacterPack || tab.SelectIndex == (int)StorePopupType.BuildingPack);
            if (tab.SelectIndex == (int)StorePopupType.BuildingPack)
            {
                // ChangeStore's SetTab sets the selector again right after this.
                storeSelector.SetActiveUI((int)StorePopupType.BuildingPack_Luxury);
            }
            else
            {
                storeSelector.SetActiveUI(tab.SelectIndex);
            }
            ChangeStore((StorePopupType)tab.SelectIndex, isSelfClosePopup);
        }
    }
    #endregion


    #region 랜드마크 친구 이벤트 업데이트
    /// <summary>
    /// Cached by SetEventTag_Landmark_Friends. Check_EventTag_Landmark_Friends reuses them without
    /// searching again.
    /// </summary>
    private Transform tr_landmark;
    private Transform tr_friends;
    private Transform tr_skill;

    /// <summary>
    /// Shows each tag on the second tab strip while any of its event sources is active. For the
    /// landmark tag, the tutorial check binds only to the luxury time window because &amp;&amp;
    /// binds tighter than ||. The friends and skill tags are hidden during the Shop tutorial step
    /// no matter which events are on. Example: at that step, with a normal landmark day event
    /// running, the landmark tag shows while an active friends event still leaves the friends tag
    /// hidden.
    /// </summary>
    private void SetEventTag_Landmark_Friends()
    {
        // The time windows below use strict comparisons, so the exact start and end moments count
        // as outside a window.
        DateTime currentTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
        // Refreshed before the Kakao3 window fields are read below.
        Kakao3.RefreshShopEventLandmarkFriends();

        // Landmark 1, 2, 3 events.
        tr_landmark = transform.Find("UIRoot/Stretch/1 SwitchTab_2/landmark/tag_event");
        if (null != tr_landmark)
        {
            if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI) ||
                FMDayEvent.isAvalibleNormalBuildingShop() ||
                FMDayEvent.isAvaliblePrimiumBuildingShop() ||
                FMDayEvent.isAvalibleLuxuryBuildingShop() ||
                (currentTime > Kakao3.shop_event_premium_landmark_start && currentTime < Kakao3.shop_event_premium_landmark_end) ||
                (currentTime > Kakao3.shop_event_luxury_landmark_start && currentTime < Kakao3.shop_event_luxury_landmark_end &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop))
            {
                tr_landmark.gameObject.SetActive(true);
            } else
            {
                tr_landmark.gameObject.SetActive(false);
            }
        }

        // Character 1, 2 events.
        tr_friends = transform.Find("UIRoot/Stretch/1 SwitchTab_2/friends/tag_event");
        if (null != tr_friends)
        {
            if ((MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI) ||
                FMDayEvent.isAvalibleNormalCharShop() ||
                FMDayEvent.isAvaliblePrimiumCharShop() ||
                (currentTime > Kakao3.shop_event_premium_friends_start && currentTime < Kakao3.shop_event_premium_friends_end)) &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
            {
                tr_friends.gameObject.SetActive(true);
            }
            else
            {
                tr_friends.gameObject.SetActive(false);
            }
        }

        tr_skill = transform.Find("UIRoot/Stretch/1 SwitchTab_2/stone/tag_event");
        if (null != tr_skill)
        {
            if ((MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Skill_Primium_EventUI) || Kakao3.IsKaKaoEventTimeForSkillShop(currentTime)) &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
            {
                tr_skill.gameObject.SetActive(true);
            }
            else
            {
                tr_skill.gameObject.SetActive(false);
            }
        }
    }


    /// <summary>
    /// Repeats SetEventTag_Landmark_Friends' tests on the cached transforms, so the two conditions
    /// must be kept in step. A tag that Awake did not find stays untouched here.
    /// </summary>
    public void Check_EventTag_Landmark_Friends()
    {
        DateTime currentTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
        Kakao3.RefreshShopEventLandmarkFriends();

        // Landmark 1, 2, 3 events.
        if (null != tr_landmark)
        {
            if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI) ||
                FMDayEvent.isAvalibleNormalBuildingShop() ||
                FMDayEvent.isAvaliblePrimiumBuildingShop() ||
                FMDayEvent.isAvalibleLuxuryBuildingShop() ||
                (currentTime > Kakao3.shop_event_premium_landmark_start && currentTime < Kakao3.shop_event_premium_landmark_end) ||
                (currentTime > Kakao3.shop_event_luxury_landmark_start && currentTime < Kakao3.shop_event_luxury_landmark_end &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop))
            {
                tr_landmark.gameObject.SetActive(true);
            }
            else
            {
                tr_landmark.gameObject.SetActive(false);
            }
        }

        // Character 1, 2 events.
        if (null != tr_friends)
        {
            if ((MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI) ||
                MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI) ||
                FMDayEvent.isAvalibleNormalCharShop() ||
                FMDayEvent.isAvaliblePrimiumCharShop() ||
                (currentTime > Kakao3.shop_event_premium_friends_start && currentTime < Kakao3.shop_event_premium_friends_end)) &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
            {
                tr_friends.gameObject.SetActive(true);
            }
            else
            {
                tr_friends.gameObject.SetActive(false);
            }
        }

        if (null != tr_skill)
        {
            if ((MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Skill_Primium_EventUI) || Kakao3.IsKaKaoEventTimeForSkillShop(currentTime)) &&
                FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
            {
                tr_skill.gameObject.SetActive(true);
            }
            else
            {
                tr_skill.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Repeats OnEnable's mapping for the _new markers only. The markers on the second tab strip
    /// are left as they are.
    /// </summary>
    public void Check_EventTag_Ruby_Con()
    {
        FMDayEvent.FM_ShopEventType eventType = FMDayEvent.IsAvaibleShopEvent();

        if (null != m_conEvent_tap_5_new)
        {
            m_conEvent_tap_5_new.SetActive(false);
        }

        if (null != m_rubyEvent_tap_5_new)
        {
            m_rubyEvent_tap_5_new.SetActive(false);
        }

        if (eventType == FMDayEvent.FM_ShopEventType.Both)
        {
            if (null != m_conEvent_tap_5_new)
            {
                m_conEvent_tap_5_new.SetActive(true);
            }

            if (null != m_rubyEvent_tap_5_new)
            {
                m_rubyEvent_tap_5_new.SetActive(true);
            }
        }
        else
        {
            if (eventType == FMDayEvent.FM_ShopEventType.Con && null != m_conEvent_tap_5_new)
            {
                m_conEvent_tap_5_new.SetActive(true);
            }

            if (eventType == FMDayEvent.FM_ShopEventType.Ruby && null != m_rubyEvent_tap_5_new)
            {
                m_rubyEvent_tap_5_new.SetActive(true);
            }
        }
    }

    /// <summary>
    /// For BuildingPack, the three landmark items map to the normal, premium and luxury event
    /// types; for CharacterPack, the two character items map to normal and premium. Each item gets
    /// a balloon filled from its event's parameters while that event is on, and all of its balloons
    /// are hidden otherwise. Other types change nothing.
    /// </summary>
    private void SetEventTextBalloon_Landmark_Friends(StorePopupType type)
    {
        if (type == StorePopupType.BuildingPack)
        {
            Transform tr = transform.Find("UIRoot/Stretch/shop_landmark_new/Unstretch/ShopEnergyScrollView/Grid/ShopItemLandMark1");
            Transform tr1 = transform.Find("UIRoot/Stretch/shop_landmark_new/Unstretch/ShopEnergyScrollView/Grid/ShopItemLandMark2");
            Transform tr2 = transform.Find("UIRoot/Stretch/shop_landmark_new/Unstretch/ShopEnergyScrollView/Grid/ShopItemLandMark3");
            if (null != tr)
            {
                if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI))
                {
                    MBUtil.SetEventTextBalloon_Landmark_Friends(tr, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI));
                }
                else
                {
                    MBUtil.HideAllEventTextBalloon_Landmark_Friends(tr);
                }
            }

            if (null != tr1)
            {
                if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI))
                {
                    MBUtil.SetEventTextBalloon_Landmark_Friends(tr1, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI));
                }
                else
                {
                    MBUtil.HideAllEventTextBalloon_Landmark_Friends(tr1);
                }
            }

            if (null != tr2)
            {
                if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI))
                {
                    MBUtil.SetEventTextBalloon_Landmark_Friends(tr2, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI));
                }
                else
                {
                    MBUtil.HideAllEventTextBalloon_Landmark_Friends(tr2);
                }
            }
        }
        else if (type == StorePopupType.CharacterPack)
        {
            Transform tr = transform.Find("UIRoot/Stretch/shop_friends/Unstretch/ShopEnergyScrollView/Grid/ShopItemChar1");
            Transform tr1 = transform.Find("UIRoot/Stretch/shop_friends/Unstretch/ShopEnergyScrollView/Grid/ShopItemChar2");
            if (null != tr)
            {
                if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI))
                {
                    MBUtil.SetEventTextBalloon_Landmark_Friends(tr, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI));
                }
                else
                {
                    MBUtil.HideAllEventTextBalloon_Landmark_Friends(tr);
                }
            }

            if (null != tr1)
            {
                if (MBUtil.IsKaKaoEventTimeForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI))
                {
                    MBUtil.SetEventTextBalloon_Landmark_Friends(tr1, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI));
                }
                else
                {
                    MBUtil.HideAllEventTextBalloon_Landmark_Friends(tr1);
                }
            }
        }
    }

    /// <summary>
    /// Only the premium character item and the premium and luxury landmark items have a title tag.
    /// Each title shows the Kakao3 title text while its window is open and the tutorial is not at
    /// the Shop step, and is hidden otherwise.
    /// </summary>
    private void SetEventTitle_Landmark_Friends(StorePopupType type)
    {
        DateTime currentTime = MBUtil.ToDateTimeFromNow().ToLocalTime();

        if (type == StorePopupType.CharacterPack)
        {
            Transform trBalloon = transform.Find("UIRoot/Stretch/shop_friends/Unstretch/ShopEnergyScrollView/Grid/ShopItemChar2/tag_event_title");
            if (null != trBalloon)
            {
                // Refreshed before its start, end and title fields are read.
                Kakao3.RefreshShopEventFriends();

                if (currentTime > Kakao3.shop_event_premium_friends_start && currentTime < Kakao3.shop_event_premium_friends_end &&
                    FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
                {
                    trBalloon.gameObject.SetActive(true);

                    Transform trLabel = trBalloon.Find("Label");
                    if (null != trLabel)
                    {
                        UILabel uiLabel = trLabel.GetComponent<UILabel>();
                        if (null != uiLabel)
                        {
                            uiLabel.text = Kakao3.shop_event_premium_friends_title;
                        }
                    }
                }
                else
                {
                    trBalloon.gameObject.SetActive(false);
                }
            }
        }
        else if (type == StorePopupType.BuildingPack)
        {
            Transform trBalloon = transform.Find("UIRoot/Stretch/shop_landmark_new/Unstretch/ShopEnergyScrollView/Grid/ShopItemLandMark2/tag_event_title");
            if (null != trBalloon)
            {
                // Refreshed before the premium landmark window and title are read.
                Kakao3.RefreshShopEventLandmark();

                if (currentTime > Kakao3.shop_event_premium_landmark_start && currentTime < Kakao3.shop_event_premium_landmark_end &&
                    FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
                {
                    trBalloon.gameObject.SetActive(true);

                    Transform trLabel = trBalloon.Find("Label");
                    if (null != trLabel)
                    {
                        UILabel uiLabel = trLabel.GetComponent<UILabel>();
                        if (null != uiLabel)
                        {
                            uiLabel.text = Kakao3.shop_event_premium_landmark_title;
                        }
                    }
                }
                else
                {
                    trBalloon.gameObject.SetActive(false);
                }
            }

            trBalloon = transform.Find("UIRoot/Stretch/shop_landmark_new/Unstretch/ShopEnergyScrollView/Grid/ShopItemLandMark3/tag_event_title");
            if (null != trBalloon)
            {
                Kakao3.RefreshShopEventLandmark();

                if (currentTime > Kakao3.shop_event_luxury_landmark_start && currentTime < Kakao3.shop_event_luxury_landmark_end &&
                    FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Shop)
                {
                    trBalloon.gameObject.SetActive(true);

                    Transform trLabel = trBalloon.Find("Label");
                    if (null != trLabel)
                    {
                        UILabel uiLabel = trLabel.GetComponent<UILabel>();
                        if (null != uiLabel)
                        {
                            uiLabel.text = Kakao3.shop_event_luxury_landmark_title;
                        }
                    }
                }
                else
                {
                    trBalloon.gameObject.SetActive(false);
                }
            }
        }
    }
    #endregion
}
