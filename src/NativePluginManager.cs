using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Device services: push notifications, the app icon badge, in-app purchase and the device
/// locale. Instance is the manager of the running platform (AndroidPluginManager on Android,
/// PCPluginManager elsewhere); each lives on its own object that survives scene loads.
/// </summary>
public class NativePluginManager : MonoBehaviour
{
	public enum PushMsgType
	{
		NORMAL = 0,		// 일반 푸쉬
		FRIEND = 1,		// 친구 요청
		MAIL = 2,		// 선물 수신
		ENERGY = 3,		// 에너지 선물
	}

	// 푸쉬 내용
	public class NotificationInfo
	{
		public PushMsgType pushType;
		public string title;
		public string alertBody;
		public string soundName;
		public string senderUid;
		public string senderNick;
	}

	// 스토어 상품 정보
	public class ProductInfo
	{
		public string pid;
		public string title;
		public string description;
		public double price;
		public string locale;
		public string strPrice;		// 통화 기호가 붙은 가격
	}

	private static NativePluginManager _instance = null;

	public static NativePluginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				if (Application.platform == RuntimePlatform.Android)
				{
					_instance = AndroidPluginManager.Instance;
				}
				else
				{
					GameObject gameObject = new GameObject("PCPluginManager");
					DontDestroyOnLoad(gameObject);
					_instance = gameObject.AddComponent<PCPluginManager>();
				}
			}

			return _instance;
		}
	}

	// 스토어 라이선스 키 (영수증 검증에 같이 보낸다)
	public string PUBLIC_KEY = string.Empty;

	public Action<string> m_onRegisteredNotificationDeviceToken;
	public Action<NotificationInfo> m_onNotification;

	public Action<bool> m_onIAPInit;
	public Action<List<IAPReceipt>> m_onRestoreItem;
	public Action m_onIAPInfo;
	public IAPDelegate m_IAPDelegate;

	public Dictionary<string, ProductInfo> dicProductInfo = new Dictionary<string, ProductInfo>();

	/// <summary>
	/// Removes the manager, so the next Instance makes a new one (game restart).
	/// </summary>
	public void DestroyPluginManager()
	{
		if (_instance == this)
			_instance = null;

		Destroy(gameObject);
	}

	// [Push] ===========================================================
	public virtual void RegisterPushNotifications()
	{
	}

	public virtual void UnregisterNotifications()
	{
	}

	public virtual void ClearNotification()
	{
	}

	public virtual void SetAppIconBadge(int cnt)
	{
	}

	// [InApp] ===========================================================
	public virtual void InAppInit(Action<bool> onIAPInit = null, Action<List<IAPReceipt>> onRestore = null)
	{
	}

	/// <summary>
	/// Keeps the delegate that gets this purchase's result. False while another purchase is still
	/// waiting for its result.
	/// </summary>
	public virtual bool InAppBuyItem(string productId, IAPDelegate iapDelegate = null)
	{
		if (m_IAPDelegate != null)
			return false;

		m_IAPDelegate = iapDelegate;
		return true;
	}

	public bool InAppBuyItem(string productId, Action<IAPReceipt> onSuccess, Action onFail, Action onCancel)
	{
		IAPCallback callback = new IAPCallback();
		callback.onInAppSuccess = onSuccess;
		callback.onInAppFail = onFail;
		callback.onInAppCancel = onCancel;

		return InAppBuyItem(productId, callback);
	}

	// 결제 완료 처리 (소비)
	public virtual void InAppFinish(IAPReceipt info)
	{
	}

	/// <summary>
	/// Keeps the callback for the product list. False while an earlier request is unanswered.
	/// </summary>
	public virtual bool InAppRequestProductInfo(List<string> productIdList, Action onInfo)
	{
		if (m_onIAPInfo != null)
			return false;

		m_onIAPInfo = onInfo;
		return true;
	}

	public ProductInfo GetProductInfo(string productId)
	{
		ProductInfo info;
		if (productId != null && dicProductInfo.TryGetValue(productId, out info))
			return info;

		return null;
	}

	// [Locale] ===========================================================
	public virtual string GetCountryCode()
	{
		return string.Empty;
	}

	public virtual string GetLangagueCode()
	{
		return string.Empty;
	}
}
