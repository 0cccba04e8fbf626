using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Downloads the asset bundles from the CDN into the local cache, then registers and loads them
/// for AssetBundleManager.
/// The CDN holds, per platform folder, the bundle list "assetbundleinfo.dat"
/// ({"bundles":["data","textassets",...]}) and the bundles named in it:
///   {CDN}/Android/assetbundleinfo.dat, {CDN}/Android/{bundle}
/// Every bundle is kept at the asset bundle version the server gives; a bundle already cached at
/// that version is not downloaded again.
/// Title flow: StartDownloadAssetbundle (list) -> StartDownloadCoroutine (missing bundles) ->
/// StartCacheCoroutine (load all). IsCompleteDownload marks the end of each of the two passes.
/// </summary>
public class AssetBundleDownLoader : MonoBehaviour
{
	const string BUNDLE_INFO_FILE = "assetbundleinfo.dat";
	// 번들별로 받아둔 버전
	const string PREFS_BUNDLE_VERSION = "AssetBundleVersion_";

	private static AssetBundleDownLoader _instance = null;

	/// <summary>
	/// Lives on the main frame object, or on its own object that survives scene loads when there is
	/// no main frame.
	/// </summary>
	public static AssetBundleDownLoader Instance
	{
		get
		{
			if (_instance == null)
			{
				if (MBGlobal.Instance().IsMainFrameLoaded() == true)
				{
					_instance = MBGlobal.Instance().m_MainFrame.gameObject.AddComponent<AssetBundleDownLoader>();
				}
				else
				{
					GameObject objDownLoader = new GameObject("AssetBundleDownLoader");
					_instance = objDownLoader.AddComponent<AssetBundleDownLoader>();
					DontDestroyOnLoad(objDownLoader);
				}
			}

			return _instance;
		}
	}

	private string m_strBundleURL = string.Empty;		// 번들 폴더 주소 ('/'로 끝난다)
	private int m_nVersion = 0;

	private List<string> m_listBundle = new List<string>();		// 목록의 전체 번들
	private List<string> m_listDownload = new List<string>();	// 받아야 하는 번들

	private bool m_bCompleteDownload = false;
	private int m_nCurIndex = 0;
	private float m_fProcess = 0.0f;

	public bool IsCompleteDownload { get { return m_bCompleteDownload; } }

	// 받을 번들 수
	public int TotalDownAssetCount { get { return m_listDownload.Count; } }

	// 읽어들일 번들 수
	public int TotalCacheAssetCount { get { return m_listBundle.Count; } }

	// 지금 처리중인 번들 (0부터)
	public int CurDownAssetIndex { get { return m_nCurIndex; } }

	// 지금 단계의 진행 (0 ~ 1)
	public float ProcessValue { get { return m_fProcess; } }

	/// <summary>
	/// Reads the bundle list of the CDN and works out which bundles are missing from the cache,
	/// then calls onComplete. When the list cannot be read, no bundle is known, and the game runs
	/// on the data that ships with the app.
	/// </summary>
	public void StartDownloadAssetbundle(string strBaseURL, int nVersion, Action onComplete)
	{
		m_bCompleteDownload = false;
		m_nCurIndex = 0;
		m_fProcess = 0.0f;

		StartCoroutine(CoDownloadBundleInfo(strBaseURL, nVersion, onComplete));
	}

	// 빠진 번들을 받는다. 받는 동안 안내를 보여준다.
	public void StartDownloadCoroutine(GameObject goGuide)
	{
		if (goGuide != null)
			goGuide.SetActive(true);

		m_bCompleteDownload = false;
		StartCoroutine(CoDownloadBundles());
	}

	// 받아둔 번들을 모두 등록하고 메모리에 올린다
	public void StartCacheCoroutine()
	{
		m_bCompleteDownload = false;
		StartCoroutine(CoCacheBundles());
	}

	/// <summary>
	/// Forgets the list, so a restart reads it again. The bundles themselves are unloaded by
	/// AssetBundleManager.
	/// </summary>
	public IEnumerator AssetDestroy()
	{
		StopAllCoroutines();

		m_listBundle.Clear();
		m_listDownload.Clear();
		m_bCompleteDownload = false;
		m_nCurIndex = 0;
		m_fProcess = 0.0f;

		yield return null;
	}

	private static string GetPlatformFolder()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
			return "IOS";

		return "Android";
	}

	private IEnumerator CoDownloadBundleInfo(string strBaseURL, int nVersion, Action onComplete)
	{
		m_listBundle.Clear();
		m_listDownload.Clear();
		m_nVersion = nVersion;

		if (string.IsNullOrEmpty(strBaseURL))
		{
			Debug.LogError("AssetBundleDownLoader : no CDN address");
		}
		else
		{
			if (strBaseURL.EndsWith("/") == false)
				strBaseURL += "/";

			m_strBundleURL = strBaseURL + GetPlatformFolder() + "/";

			WWW www = new WWW(m_strBundleURL + BUNDLE_INFO_FILE);
			yield return www;

			if (www.error != null)
			{
				Debug.LogError("AssetBundleDownLoader : " + m_strBundleURL + BUNDLE_INFO_FILE + " " + www.error);
			}
			else
			{
				JSONNode root = JSON.Parse(www.text);
				JSONArray bundles = (root != null) ? root["bundles"].AsArray : null;

				if (bundles != null)
				{
					for (int i = 0; i < bundles.Count; i++)
					{
						string strName = bundles[i];
						if (string.IsNullOrEmpty(strName) || m_listBundle.Contains(strName))
							continue;

						m_listBundle.Add(strName);

						if (PlayerPrefs.GetInt(PREFS_BUNDLE_VERSION + strName, -1) != m_nVersion)
							m_listDownload.Add(strName);
					}
				}
			}
		}

		Debug.Log5(string.Format("### AssetBundle ver:{0} total:{1} download:{2}", m_nVersion, m_listBundle.Count, m_listDownload.Count));

		if (onComplete != null)
			onComplete();
	}

	private IEnumerator CoDownloadBundles()
	{
		int nTotal = m_listDownload.Count;

		for (m_nCurIndex = 0; m_nCurIndex < nTotal; m_nCurIndex++)
		{
			string strName = m_listDownload[m_nCurIndex];

			WWW www = WWW.LoadFromCacheOrDownload(m_strBundleURL + strName, m_nVersion);
			while (www.isDone == false)
			{
				m_fProcess = (m_nCurIndex + www.progress) / nTotal;
				yield return null;
			}

			if (www.error != null)
			{
				// 다음 실행에서 다시 받는다
				Debug.LogError("AssetBundleDownLoader : " + strName + " " + www.error);
			}
			else
			{
				PlayerPrefs.SetInt(PREFS_BUNDLE_VERSION + strName, m_nVersion);
			}

			m_fProcess = (float)(m_nCurIndex + 1) / nTotal;
		}

		PlayerPrefs.Save();

		m_nCurIndex = Math.Max(0, nTotal - 1);
		m_fProcess = 1.0f;
		m_bCompleteDownload = true;
	}

	private IEnumerator CoCacheBundles()
	{
		int nTotal = m_listBundle.Count;
		m_fProcess = 0.0f;

		for (m_nCurIndex = 0; m_nCurIndex < nTotal; m_nCurIndex++)
		{
			string strName = m_listBundle[m_nCurIndex];

			AssetBundleManager.Instance.AddAssetBundleToMemory(m_strBundleURL + strName, m_nVersion, strName, null);
			yield return StartCoroutine(AssetBundleManager.Instance.LoadAssetBundle(strName));

			m_fProcess = (float)(m_nCurIndex + 1) / nTotal;
		}

		m_nCurIndex = Math.Max(0, nTotal - 1);
		m_fProcess = 1.0f;
		m_bCompleteDownload = true;
	}
}
