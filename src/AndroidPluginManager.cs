/*
 * Bridges the shared NativePluginManager API to Java-side plugin calls on Android and turns the
 * plugin's JSON string replies into C# callbacks. Requests go out through CallJavaFunc, which does
 * nothing while unityJavaObject is null. Replies arrive in InAppBuyItemResult, InAppRestoreItems
 * and ResultProductInfo, and each fires its stored callback or delegate once and then clears it. A
 * successful purchase is consumed through InAppFinish before the delegate hears of it, and product
 * details replace dicProductInfo as a whole on each reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class AndroidPluginManager : NativePluginManager {
	static private string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

    private static AndroidPluginManager _instance = null;
    /// <summary>
    /// Creates a GameObject carrying the component on first access. Awake then keeps it alive
    /// across scene loads, so later accesses reuse the same instance.
    /// </summary>
    public static AndroidPluginManager Instance {
        get {
            if (_instance == null) {
                GameObject gameObject = new GameObject("AndroidPluginManager");
                _instance = gameObject.AddComponent<AndroidPluginManager>();
            }
            return _instance;
        }
    }

    /// <summary>
    /// Awake sets this to null, and while it stays null every Java call below is skipped.
    /// </summary>
    AndroidJavaObject unityJavaObject;
    public string strLog = "No Java Log";

    protected void Awake() {
        DontDestroyOnLoad(gameObject);

        unityJavaObject = null;
    }

    private void CallJavaFunc(string strFuncName, params object[] args) {
        if (unityJavaObject == null)
            return;
        unityJavaObject.Call(strFuncName, args);
    }
    /// <summary>
    /// Returns default(ReturnType) when there is no Java object, so GetCountryCode and
    /// GetLangagueCode yield null rather than throwing.
    /// </summary>
    private ReturnType CallJavaFunc<ReturnType>(string strFuncName, params object[] args) {
        if (unityJavaObject == null)
            return default(ReturnType);
        return unityJavaObject.Call<ReturnType>(strFuncName, args);
    }

    public override void RegisterPushNotifications() {
        CallJavaFunc("RegisterGcm");
    }
    public override void UnregisterNotifications() {
    }

    /// <summary>
    /// Passes the token to the registered handler; with no handler set, the token is dropped.
    /// </summary>
    public void OnRegisterGcm(string strDeviceToken) {
        if (m_onRegisteredNotificationDeviceToken != null)
            m_onRegisteredNotificationDeviceToken(strDeviceToken);
    }



    public override void ClearNotification() {
        CallJavaFunc("ClearNotification");
    }
    public override void SetAppIconBadge(int cnt) {
        CallJavaFunc("SetAppIconBadge", cnt);
    }



    /// <summary>
    /// Only the first call with a non-null onIAPInit takes effect. A null onIAPInit leaves the
    /// guard open, so a later call can initialize again and overwrite onRestore.
    /// </summary>
    public override void InAppInit(Action<bool> onIAPInit = null, Action<List<IAPReceipt>> onRestore = null) {
        if (m_onIAPInit != null) {
            //재탕불가
            return;
        }
        m_onIAPInit = onIAPInit;
        m_onRestoreItem = onRestore;

        // The key and a false flag go to the Java InAppInit; restored purchases come back later
        // through InAppRestoreItems.
        CallJavaFunc("InAppInit", publicKey, false);
    }
    public override bool InAppBuyItem(string productId, IAPDelegate iapDelegate = null) {
        // If the base check refuses, nothing is sent to Java and false is returned.
        if (base.InAppBuyItem(productId, iapDelegate) == false)
            return false;
        CallJavaFunc("InAppBuyItem", productId);

        return true;
    }
    /// <summary>
    /// Branches on the integer Result field. A value of 0 builds a receipt, consumes it through
    /// InAppFinish and reports success, -1005 goes to the cancel path, and any other value reports
    /// failure. The delegate is cleared afterwards, so each delegate receives at most one result.
    /// </summary>
    void InAppBuyItemResult(string strResult) {
        JSONNode jsonRoot = JSON.Parse(strResult);
        switch (jsonRoot["Result"].AsInt) {
            case 0:
                string strOrderId = (string)jsonRoot["OrderId"];
                string strSku = (string)jsonRoot["Sku"];
                string strpurchaseData = (string)jsonRoot["purchaseData"];
                string strSignature = (string)jsonRoot["signature"];
                // The constructor takes the signature before the purchase data, the reverse of the
                // order they are read above.
                IAPReceipt info = new IAPReceipt(strOrderId, strSku, strSignature, strpurchaseData);
                InAppFinish(info);
            if(m_IAPDelegate != null)
                m_IAPDelegate.OnInAppSuccess(info);
                break;
            case -1005:
                Debug.Log("InAppBuyItem Cancel");
            if (m_IAPDelegate != null)
                m_IAPDelegate.OnInAppCancel();
                break;
            default:
                Debug.Log("InAppConsume Failed");
            if (m_IAPDelegate != null)
                    m_IAPDelegate.OnInAppFail();
                break;
        }

        m_IAPDelegate = null;
    }
    void InAppRestoreItems(string strResult) {
        // Entries whose Result is not 0 are skipped, so the callback receives only successful
        // purchases, possibly an empty list.
        JSONArray jsonArray = JSON.Parse(strResult).AsArray;
        List<IAPReceipt> listReceipt = new List<IAPReceipt>();
        for (int i = 0; i < jsonArray.Count; ++i) {
            JSONClass jsonRoot = jsonArray[i].AsObject;

            int nResult = jsonRoot["Result"].AsInt;
            if (nResult != 0)
                continue;

            string strOrderId = (string)jsonRoot["OrderId"];
            string strSku = (string)jsonRoot["Sku"];
            string strpurchaseData = (string)jsonRoot["purchaseData"];
            string strSignature = (string)jsonRoot["signature"];
            listReceipt.Add(new IAPReceipt(strOrderId, strSku, strSignature, strpurchaseData));
        }
        if(m_onRestoreItem != null)
            m_onRestoreItem(listReceipt);
        // Cleared after one use, so only the first restore reply reaches the callback.
        m_onRestoreItem = null;
    }

    public override void InAppFinish(IAPReceipt info) {
        CallJavaFunc("consumePurchase", info.orderId);
    }

    void InAppConsumeResult(string strResult) {
    }


    public override bool InAppRequestProductInfo(List<string> productIdList, Action onInfo) {
        if (base.InAppRequestProductInfo(productIdList, onInfo) == false)
            return false;
        // The product ids are written as a JSON array of strings; a null list sends an array with
        // no entries.
        JsonWriterWrapper sb = new JsonWriterWrapper();

        sb.WriteArrayStart();
        if (productIdList != null) {
            for (int i = 0; i < productIdList.Count; ++i) {
                sb.Write(productIdList[i]);
            }
        }
        sb.WriteArrayEnd();
        CallJavaFunc("ProductInfos", sb.ToString());
        return true;
    }
    public void ResultProductInfo(string result) {
        Debug.Log("ResultProductInfo:" + result);
        // The dictionary is emptied first, so a null or empty reply leaves no products but still
        // fires the info callback.
        dicProductInfo.Clear();
        if (!string.IsNullOrEmpty(result)) { 
            JSONClass jsonRoot = JSON.Parse(result).AsObject;
            foreach (string key in jsonRoot.GetDictinary().Keys) {
                JSONClass jsonInfo = jsonRoot[key].AsObject;
                ProductInfo info = new ProductInfo();

                info.pid = (string)jsonInfo["pid"];
                info.title = (string)jsonInfo["title"];
                info.description = (string)jsonInfo["description"];
                info.price = jsonInfo["price"].AsDouble;
                info.locale = (string)jsonInfo["locale"];
                info.strPrice = (string)jsonInfo["localePrice"];

                // Add throws if two entries share a pid, which stops the loop before the callback
                // runs.
                dicProductInfo.Add(info.pid, info);
            }
        }
        if (m_onIAPInfo != null)
            m_onIAPInfo();
        m_onIAPInfo = null;
    }

    public override string GetCountryCode() {
        return CallJavaFunc<string>("GetCountryCode");
    }

    public override string GetLangagueCode() {
        return CallJavaFunc<string>("GetLanguageCode");
    }
}
