/*
 * Runs in-app purchases through Unity IAP. InitializePurchasing registers each entry of the global
 * product table as a consumable, and the store answers through OnInitialized or
 * OnInitializeFailed. Buy, PresentRuby and CheckTransactionRemain store the store UI objects (and,
 * for presents, a user ID) in shared fields before BuyProduct starts a store purchase and pushes a
 * waiting indicator. The store then calls ProcessPurchase, which parses the receipt, finds the
 * shop item and sends the receipt to the server through the stored UI object or the season-pass
 * request. The server result decides whether ConfirmPendingPurchase closes the store transaction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON;

/// <summary>
/// Implements IStoreListener, so Unity IAP calls OnInitialized, OnInitializeFailed, ProcessPurchase
/// and OnPurchaseFailed on this component.
/// </summary>
public class FMIAPManager : MonoBehaviour, IStoreListener
{
    public FMIAPManager()
    {
    }

    private static FMIAPManager _instance = null;
    /// <summary>
    /// The first call adds the component to the main frame's game object, and later calls return
    /// that same component.
    /// </summary>
    public static FMIAPManager Instance()
    {
        if (_instance == null)
        {
            _instance = MBGlobal.Instance().m_MainFrame.gameObject.AddComponent<FMIAPManager>();
        }
        return _instance;
    }

    /// <summary>
    /// These four fields are static, so the store state is shared across all instances.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_ExtensionProvider;
    private static IAppleExtensions m_AppleExtensions;
    /// <summary>
    /// Set to false when initialization starts and to true on both success and failure, so it only
    /// means the attempt has finished; isInitialized also checks that the controller and provider
    /// are set.
    /// </summary>
    private static bool m_isInitalized;

    private MBPopupLayer m_systemPopup;
    public MBPopupLayer SystemPopup { get { return m_systemPopup; } }

    private MBUIStoreGem m_storeGem;
    private MBUIStorePackage m_storePackage;
    private FMSeasonPassPopup m_seasonPassPopup;
    /// <summary>
    /// A non-null value marks the current purchase as a present for that user and sends
    /// ProcessPurchase down the RequestPresentItem route. The result callback resets it to null on
    /// both success and failure.
    /// </summary>
    private string m_strUserId = null;

    /// <summary>
    /// Holds product definitions whose last transaction is still open. It is rebuilt by
    /// isTransactionRemain and passed to FetchAdditionalProducts by RestoreTransaction.
    /// </summary>
    private HashSet<ProductDefinition> m_listRemainTransaction = new HashSet<ProductDefinition>();

    private int m_nInitTryCnt = 0;

    /// <summary>
    /// After a failed first initialization the flag is true but the controller is still null, so
    /// this property stays false.
    /// </summary>
    public bool isInitialized
    {
        get
        {
            bool initResult = true;
            return m_StoreController != null && m_ExtensionProvider != null && m_isInitalized == initResult;
        }
    }

    /// <summary>
    /// Reading this property has a side effect: it clears and refills m_listRemainTransaction. For
    /// example, with three store products of which one has a non-empty transactionID, the set ends
    /// up with one entry and the property returns true.
    /// </summary>
    private bool isTransactionRemain
    {
        get
        {
            if (!isInitialized)
            {
                Debug.Log("FMIAPManager - isTransactionRemain, FAIL. Not initialized.");
                return false;
            }

            m_listRemainTransaction.Clear();

            foreach (Product item in m_StoreController.products.all)
            {
                Debug.Log(string.Format("FMIAPManager - isTransactionRemain, ProductID: '{0}'", item.definition.id));

                if (!string.IsNullOrEmpty(item.transactionID))
                {
                    m_listRemainTransaction.Add(item.definition);
                    Debug.Log(string.Format("FMIAPManager - isTransactionRemain, transactionID: '{0}'", item.transactionID));
                }
            }

            Debug.Log(string.Format("FMIAPManager - isTransactionRemain, count: '{0}'", m_listRemainTransaction.Count));
            return m_listRemainTransaction.Count > 0;
        }
    }

    /// <summary>
    /// The flag is cleared first so isInitialized reads false while the asynchronous initialization
    /// is running.
    /// </summary>
    public void InitializePurchasing()
    {
        Debug.LogError("InitializePurchasing");

        m_isInitalized = false;

        Debug.Log("FMIAPManager - InitializePurchasing()");

        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);

        foreach (KeyValuePair<string, FMInAppProductInfo> pair in MBGlobal.Instance().mDicInAppProductInfo)
        {
            // Each product uses the same identifier for both the Apple and Google stores.
            builder.AddProduct(pair.Value.strProductID, ProductType.Consumable,
                new IDs
                {
                    { pair.Value.strProductID, AppleAppStore.Name },
                    { pair.Value.strProductID, GooglePlay.Name },
                });

            Debug.Log(string.Format("FMIAPManager - InitializePurchasing(), AddProduct:'{0}'", pair.Value.strProductID));
        }

        // Initialization is asynchronous. Its result arrives through OnInitialized or
        // OnInitializeFailed on this listener.
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.LogError("OnInitialized");

        Debug.Log("FMIAPManager - OnInitialized()");

        m_isInitalized = true;

        // Overall Purchasing system, configured with products for this application.
        m_StoreController = controller;
        // Store specific subsystem, for accessing device-specific store features.
        m_ExtensionProvider = extensions;
        m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

        {
            // Blanks the currency and localized price fields for table products that the store did
            // not return. Products that were found are left unchanged here.
            foreach (System.Collections.Generic.KeyValuePair<string, FMInAppProductInfo> pair in MBGlobal.Instance().mDicInAppProductInfo)
            {
                Product pro = FindStoreProduct(pair.Value.strProductID);
                if (null == pro)
                {
                    Debug.Log(string.Format("FMIAPManager - OnInitialized(), can not find product, ProductID: '{0}'", pair.Value.strProductID));
                    pair.Value.striOSappCurrency = string.Empty;
                    pair.Value.strLocalizedPrice = string.Empty;
                    continue;
                }
            }
        }

        foreach (Product product in m_StoreController.products.all)
        {
            Debug.Log("------------------------------------------------------------------------------------");
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), id: '{0}'", product.definition.id));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), type: '{0}'", product.definition.type));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), storeSpecificId: '{0}'", product.definition.storeSpecificId));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), isoCurrencyCode: '{0}'", product.metadata.isoCurrencyCode));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), localizedTitle: '{0}'", product.metadata.localizedTitle));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), localizedDescription: '{0}'", product.metadata.localizedDescription));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), localizedPrice: '{0}'", product.metadata.localizedPrice));
            Debug.Log(string.Format("FMIAPManager - OnInitialized(), localizedPriceString: '{0}'", product.metadata.localizedPriceString));
        }
    }

    /// <summary>
    /// Marks the attempt as finished even though it failed. Because no controller is stored,
    /// isInitialized stays false and BuyProduct shows the loading popup instead of buying.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        m_isInitalized = true;
        Debug.Log("FMIAPManager - OnInitializeFailed(), error: " + error);
    }

    /// <summary>
    /// Always returns Pending, so the store keeps the transaction open until ConfirmPendingPurchase
    /// runs from the server result callback. If no shop item matches, the transaction stays
    /// pending.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), Product: '{0}'", args.purchasedProduct.definition.id));

        IAPReceipt receipt = CreateReceipt(args.purchasedProduct.receipt);

        // Called with the server's answer. On success it closes the shop present popup if it is
        // active, confirms the purchase and reports revenue. On failure it confirms only for the
        // listed return codes, so any other code leaves the transaction pending. Both paths clear
        // m_strUserId and pop the waiting indicator.
        Action<NetResponse> onResult = (result) =>
        {
            if (result.isSuccess())
            {
                Debug.Log1("FMIAPManager Success");

                FMShopPresent fshop = MBUIStateManager.Instance.GetLoadedPopup(FMShopPresent.StateName) as FMShopPresent;
                if (null != fshop && fshop.gameObject.activeInHierarchy)
                {
                    fshop.CloseStart();
                }               

                m_strUserId = null;

                ConfirmPendingPurchase(args.purchasedProduct.definition.id);

                double purchase_amount = 0;
                // The store's localizedPrice is a decimal and is converted here to the double that
                // the revenue call takes.
                purchase_amount = Convert.ToDouble(args.purchasedProduct.metadata.localizedPrice);

                SingularSDK.Revenue(args.purchasedProduct.metadata.isoCurrencyCode, purchase_amount);
            }
            else
            {
                Debug.Log1("FMIAPManager Error : " + result.retcode);

                m_strUserId = null;
                if (result.retcode == 9000 ||
                   result.retcode == 9001 ||
                   result.retcode == 9002 ||
                   result.retcode == 9003 ||
                   result.retcode == 9004 ||
                   result.retcode == 1061 ||
                   result.retcode == 1310)
                {
                    ConfirmPendingPurchase(args.purchasedProduct.definition.id);
                }
            }

            MBGlobal.Instance().m_MainFrame.PopWaiting();

            Debug.Log("iapwaiting pop 1");
        };

        // Routing: when there is no present user ID, package items go to m_storePackage, the
        // season pass goes to this.RequestBuyItem, and gem and monthly items go to m_storeGem.
        // When a present user ID is set, every found item goes to m_storeGem.RequestPresentItem.
        FMIAPManager.eFindFrom findFrom = FMIAPManager.eFindFrom.none;
        MBShopItem shopItem = FindShopItem(args.purchasedProduct.definition.id, ref findFrom);
        if (null != shopItem)
        {
            Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), FindShopItem FindFrom: '{0}'", findFrom));

            if (null == m_strUserId)
            {
                if (findFrom == FMIAPManager.eFindFrom.stroePackage)
                {
                    if (null != m_storePackage)
                    {
                        m_storePackage.RequestBuyItem(shopItem, receipt, onResult);
                    }
                    else
                    {
                        MBGlobal.Instance().m_MainFrame.PopWaiting();

                        Debug.Log("iapwaiting pop 2");


                        Debug.Log("null == m_storePackage");
                    }

                }
                else if (findFrom == FMIAPManager.eFindFrom.seasonPass)
                {
                    this.RequestBuyItem(shopItem, receipt, onResult);
                }
                else
                {
                    if (null != m_storeGem)
                    {
                        m_storeGem.RequestBuyItem(shopItem, receipt, onResult);
                    }
                    else
                    {
                        MBGlobal.Instance().m_MainFrame.PopWaiting();

                        Debug.Log("iapwaiting pop 3");


                        Debug.Log("null == m_storeGem");
                    }
                }
            }
            else
            {
                if (null != m_storeGem)
                {
                    // If the stored ID is "-1" or empty, no request is sent in this branch.
                    if (m_strUserId != "-1" && m_strUserId != string.Empty)
                    {
                        m_storeGem.RequestPresentItem(shopItem, receipt, onResult, m_strUserId);
                    }
                    else
                    {
                        Debug.Log("null == m_strUserId");
                    }
                }
                else
                {
                    MBGlobal.Instance().m_MainFrame.PopWaiting();

                    Debug.Log("iapwaiting pop 3");


                    Debug.Log("null == m_storeGem");
                }
            }
        }
        else
        {
            // The product matched no shop list. Only the waiting indicator is popped, and the
            // transaction remains pending.
            Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), Find not productID: '{0}'", args.purchasedProduct.definition.id));
            MBGlobal.Instance().m_MainFrame.PopWaiting();

            Debug.Log("iapwaiting pop 4");
        }
        return PurchaseProcessingResult.Pending;
    }

    /// <summary>
    /// Pops the waiting indicator that BuyProduct pushed, then shows a one-button popup with a
    /// message chosen by failure reason. A reason not covered by the switch leaves the message
    /// empty.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        if (null != product)
        {
            Debug.Log(string.Format("FMIAPManager - OnPurchaseFailed(), Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
        }

        MBGlobal.Instance().m_MainFrame.PopWaiting();

        Debug.Log("iapwaiting pop 5");

        string szMessage = string.Empty;
        switch (failureReason)
        {
            case PurchaseFailureReason.PurchasingUnavailable:
                szMessage = MBText.popup_IAP_fail_unable_sys;
                break;
            case PurchaseFailureReason.ExistingPurchasePending:
                szMessage = MBText.popup_IAP_fail_pending;
                break;
            case PurchaseFailureReason.ProductUnavailable:
                szMessage = MBText.popup_IAP_fail_unable;
                break;
            case PurchaseFailureReason.SignatureInvalid:
                szMessage = MBText.popup_IAP_fail_recep;
                break;
            case PurchaseFailureReason.UserCancelled:
                szMessage = MBText.popup_IAP_cancel_text;
                break;
            case PurchaseFailureReason.PaymentDeclined:
                szMessage = MBText.popup_IAP_fail_payment;
                break;
            case PurchaseFailureReason.DuplicateTransaction:
                szMessage = MBText.popup_IAP_fail_text;
                break;
            case PurchaseFailureReason.Unknown:
                szMessage = MBText.popup_IAP_fail_text;
                break;
        }

        MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("PurchaseFailed",
                                                                                    szMessage,
                                                                                    true);
        this.m_systemPopup = popup;
        popup.m_onBtn0 = () =>
        {
            return;
        };
    }

    /// <summary>
    /// Needs an initialized store and a product that is available to purchase. It starts the store
    /// purchase, pushes the waiting indicator, and then sends the item ID and user ID (empty for
    /// the player's own purchase) to the server as a purchase attempt. Exceptions from the store
    /// are caught and logged only.
    /// </summary>
    private void BuyProduct(string productId, int nItemId, string userId = "")
    {
        try
        {
            if (this.isInitialized)
            {
                Debug.Log(string.Format("FMIAPManager - BuyProduct(), productId'{0}'", productId));
                Product ProductInfo = m_StoreController.products.WithID(productId);
                if (null != ProductInfo && ProductInfo.availableToPurchase)
                {
                    Debug.Log(string.Format("FMIAPManager - BuyProduct(), productID'{0}'", ProductInfo.definition.id));
                    m_StoreController.InitiatePurchase(ProductInfo);

                    MBGlobal.Instance().m_MainFrame.PushWaiting();

                    Debug.Log("iapwaiting push 1");

                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncInAppTry(nItemId, userId, null));
                }
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("FMIAPManager - BuyProduct(), FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet.
                Debug.Log("FMIAPManager - BuyProduct(), FAIL. Not initialized.");

                // Shown when the store has not finished initializing, in place of starting the
                // purchase.
                MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.shop_info_call_loading, 2, 34, false, false, false);
                popup.m_onBtn0 = () =>
                {
                    return;
                };
            }
        }
        catch (Exception e)
        {
            // ... Unity IAP에서 없는 productID로 구매시도 했을 때 FAIL Exception 발생.
            Debug.Log("FMIAPManager - BuyProduct(), FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Closes the store transaction only when the product is found and available. It then clears
    /// the stored store UI references, so a later purchase needs Buy or PresentRuby to set them
    /// again.
    /// </summary>
    public void ConfirmPendingPurchase(string productId)
    {
        try
        {
            if (this.isInitialized)
            {
                Product ProductInfo = m_StoreController.products.WithID(productId);
                if (null != ProductInfo && ProductInfo.availableToPurchase)
                {
                    Debug.Log(string.Format("FMIAPManager - ConfirmPendingPurchase(), productID: '{0}'", ProductInfo.definition.id));

                    // Asynchronously sends a message to the underlying platform store implementation notifying it that the given product should be considered complete.
                    m_StoreController.ConfirmPendingPurchase(ProductInfo);

                    InitPurchaseBuffer();
                }
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("FMIAPManager - ConfirmPendingPurchase(), FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet.
                Debug.Log("FMIAPManager - ConfirmPendingPurchase(), FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            // ... Unity IAP에서 없는 productID로 구매시도 했을 때 FAIL Exception 발생.
            Debug.Log("FMIAPManager - ConfirmPendingPurchase(), FAIL. Exception during purchase. " + e);
        }
    }

    /// <summary>
    /// Uses the set built by the most recent isTransactionRemain read. When that set is empty,
    /// nothing is requested.
    /// </summary>
    public void RestoreTransaction()
    {
        if (!this.isInitialized)
        {
            // .. report the fact Purchasing has not succeeded initializing yet.
            Debug.Log("FMIAPManager - RestoreTransaction(), FAIL. Not initialized.");
            return;
        }

        Debug.Log("FMIAPManager - RestoreTransaction(), started ...");

        // The failure callback only logs, so the set is kept for a later attempt.
        if (m_listRemainTransaction.Count > 0)
        {
            m_StoreController.FetchAdditionalProducts(
                m_listRemainTransaction,
                OnRestoreCompleted,
                error =>
                {
                    Debug.Log("FMIAPManager - RestoreTransaction(), FAIL");
                    return;
                });
        }
    }

    /// <summary>
    /// Success callback of FetchAdditionalProducts. It clears the set of open transactions.
    /// </summary>
    public void OnRestoreCompleted()
    {
        m_listRemainTransaction.Clear();
        Debug.Log("FMIAPManager - RestoreTransaction(), Completed");
    }

    /// <summary>
    /// Rejects an empty or "-1" user ID before changing any state. Otherwise it stores the UI
    /// objects and the user ID so ProcessPurchase takes the present route.
    /// </summary>
    public void PresentRuby(MBShopItem item, MBUIStoreGem storeGem, MBUIStorePackage storePackage, string strUserId)
    {
        if (strUserId == string.Empty || strUserId == "-1")
            return;

        m_storeGem = storeGem;
        m_storePackage = storePackage;

        m_strUserId = strUserId;

        BuyProduct(item.strProductID, item.nID, strUserId);
    }

    /// <summary>
    /// Keeps whatever store UI references are already stored. If none are stored, ProcessPurchase
    /// for gem, monthly or package items only pops the waiting indicator.
    /// </summary>
    public void Buy(MBShopItem item)
    {
        BuyProduct(item.strProductID, item.nID);
    }

    public void Buy(MBShopItem item, MBUIStoreGem storeGem, MBUIStorePackage storePackage = null)
    {
        m_storeGem = storeGem;
        m_storePackage = storePackage;

        BuyProduct(item.strProductID, item.nID);
    }

    /// <summary>
    /// Called after each confirmed purchase. It releases the store UI objects kept for routing.
    /// </summary>
    private void InitPurchaseBuffer()
    {
        m_storeGem = null;
        m_storePackage = null;
    }

    /// <summary>
    /// The property read refreshes the set of open transactions. The UI objects are stored and a
    /// restore is started only when at least one product has a transaction ID.
    /// </summary>
    public void CheckTransactionRemain(MBUIStoreGem storeGem, MBUIStorePackage storePackage = null)
    {
        if (this.isTransactionRemain)
        {
            m_storeGem = storeGem;
            m_storePackage = storePackage;

            this.RestoreTransaction();
        }
    }

    /// <summary>
    /// Returns null when the Store field contains "fake". Otherwise Payload is itself a JSON string
    /// whose "json" and "signature" fields are read, and "json" is parsed again for orderId and
    /// productId. All four values go into the IAPReceipt.
    /// </summary>
    private IAPReceipt CreateReceipt(string strReceipt)
    {
        Debug.Log(string.Format("FMIAPManager - CreateReceipt(), strReceipt: '{0}'", strReceipt));

        JSONNode jRoot = JSONNode.Parse(strReceipt);
        string szStore = jRoot["Store"];

        if (szStore.Contains("fake"))
            return null;

        IAPReceipt receipt = null;

        string szPayload = jRoot["Payload"];

        JSONNode jPayload = JSONNode.Parse(szPayload);
        string szJson = jPayload["json"];
        string szSignature = jPayload["signature"];

        JSONNode jPurchaseInfo = JSONNode.Parse(szJson);
        string szOrderID = jPurchaseInfo["orderId"];
        string szProductID = jPurchaseInfo["productId"];

        Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), strOrderID: '{0}'", szOrderID));
        Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), strProductID: '{0}'", szProductID));
        Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), strSignature: '{0}'", szSignature));
        Debug.Log(string.Format("FMIAPManager - ProcessPurchase(), strPurchase: '{0}'", szJson));

        receipt = new IAPReceipt(szOrderID, szProductID, szSignature, szJson);

        return receipt;
    }

    /// <summary>
    /// Records which list FindShopItem matched. In ProcessPurchase, storeMonth and none both follow
    /// the same route as storeGem.
    /// </summary>
    private enum eFindFrom
    {
        none,
        storeGem,
        storeMonth,
        stroePackage,
        seasonPass,
    }

    /// <summary>
    /// Searches the diamond list, then the monthly list, then the new package list, then the season
    /// item, and the first match wins. If a product ID appears in both the diamond and package
    /// lists, it resolves to the diamond item and is routed to m_storeGem.
    /// </summary>
    private MBShopItem FindShopItem(string productID, ref FMIAPManager.eFindFrom findFrom)
    {
        MBShopItem findItem = null;

        findItem = FindShopItem(MBGlobal.Instance().mListShopDiamond, productID);
        if (null == findItem)
        {
            findItem = this.FindShopItem(MBGlobal.Instance().mListShopMonthlyItem, productID);
            if (null == findItem)
            {
                findItem = this.FindShopItem(MBGlobal.Instance().mListShopNewPackageItem, productID);
                if (null == findItem)
                {
                    if (MBGlobal.Instance().m_seasonItem.strProductID.Equals(productID))
                    {
                        findItem = MBGlobal.Instance().m_seasonItem;
                        findFrom = FMIAPManager.eFindFrom.seasonPass;
                    }
                    else
                    {
                        findFrom = FMIAPManager.eFindFrom.none;
                        return null;
                    }
                }
                else
                {
                    findFrom = FMIAPManager.eFindFrom.stroePackage;
                }
            }
            else
            {
                findFrom = FMIAPManager.eFindFrom.storeMonth;
            }
        }
        else
        {
            findFrom = FMIAPManager.eFindFrom.storeGem;
        }

        return findItem;
    }

    /// <summary>
    /// Sends the season-pass purchase with the receipt to the server. On success it sets
    /// HasPassTicket, refreshes the loaded season pass popup or, if that popup is not loaded, may
    /// open the lobby's season reward popup, and then shows a success popup. The result is always
    /// passed on to onResult, which handles confirmation and pops the waiting indicator.
    /// </summary>
    public void RequestBuyItem(MBShopItem item, IAPReceipt info = null, Action<NetResponse> onResult = null)
    {
        BuyItemResponse response = new BuyItemResponse();
        response.onDone = (result) =>
        {
            if (result.isSuccess())
            {

                string popName = string.Format("{0}Popup_SeasonPass2", MBResConst.UI_POPUP_PATH);
                FMSeasonPassPopup fPopup = MBUIStateManager.Instance.GetLoadedPopup(popName) as FMSeasonPassPopup;

                if (fPopup != null)
                {
                    MBUserInfo.Instance.SeasonPass.HasPassTicket = true;
                    fPopup.InitSeasonPass(false);
                    fPopup.PassBuyPopup.OnClickClose();
                }
                else
                {
                    MBUserInfo.Instance.SeasonPass.HasPassTicket = true;
                    var lobby = MBUtil.GetScene040WaitRoom();
                    // The reward popup opens only when the lobby exists, has its season reward
                    // flag set, and the last season reward dictionary has entries.
                    if (lobby != null && lobby.IsOpenSeasonRewardPopup && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic != null && MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic.Count > 0)
                    {
                        Transform parent = lobby.GetComponentInChildren<UIRoot>().transform;
                        MBUIStateManager.Instance.PushSeasonRewardPopup(parent);
                    }
                    
                }
                
                string szDesc = string.Format(MBText.popup_shop_package_success_title, item.sName);
                MBBasicBtn1Popup basicPopup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(
                    string.Empty,
                    szDesc,
                    2,
                    34,
                    false,
                    false,
                    false);
            }

            if (onResult != null)
            {
                onResult.Invoke(result);
            }
        };

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(item, info, response, false));
    }

    /// <summary>
    /// Linear search that skips entries with a null or empty product ID and returns null when
    /// nothing matches.
    /// </summary>
    private MBShopItem FindShopItem(List<MBShopItem> list, string productID)
    {
        for (int i = 0; i < list.Count; ++i)
        {
            if (!string.IsNullOrEmpty(list[i].strProductID) && list[i].strProductID.Equals(productID))
            {
                return list[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Reads m_StoreController without a null check. It is only called from OnInitialized, after
    /// the controller has been stored.
    /// </summary>
    private Product FindStoreProduct(string productID)
    {
        for (int i = 0; i < m_StoreController.products.all.Length; ++i)
        {
            Product p = m_StoreController.products.all[i];
            if (p.definition.id.Equals(productID))
            {
                return p;
            }
        }

        return null;
    }
}
