using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Profile picture cache by URL. Pictures are downloaded once and then set from memory; a texture
/// shows the default picture while its own is missing. Downloads run on the main frame, or on the
/// ImageDownloader of a list row (see ImageDownloader).
/// </summary>
public class MBImageDownload
{
	private static MBImageDownload _instance = null;

	public static MBImageDownload Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new MBImageDownload();
			}

			return _instance;
		}
	}

	// 기본 프로필 캐시 키 (MBFriendRequestPopup이 같은 키로 넣는다)
	const string DEFAULT_PROFILE_KEY = "DefaultProfileTexture";
	const string MANAGER_PROFILE_KEY = "ManagerProfileTexture";

	// url -> texture
	private Dictionary<string, Texture2D> m_dicProfile = new Dictionary<string, Texture2D>();
	// 받는 중인 url
	private List<string> m_listLoading = new List<string>();

	private MBImageDownload()
	{
	}

	public bool IsProfileCached(string url)
	{
		if (string.IsNullOrEmpty(url))
			return false;

		return m_dicProfile.ContainsKey(url) && m_dicProfile[url] != null;
	}

	public void AddProfileCache(string url, Texture2D texture)
	{
		if (string.IsNullOrEmpty(url) || texture == null)
			return;

		m_dicProfile[url] = texture;
	}

	public Texture2D GetProfileCache(string url)
	{
		if (IsProfileCached(url) == false)
			return null;

		return m_dicProfile[url];
	}

	/// <summary>
	/// The picture shown for users without one (Resources BACK_IMG_PATH "default_profile_user").
	/// </summary>
	public Texture2D GetDefaultProfile()
	{
		if (IsProfileCached(DEFAULT_PROFILE_KEY) == false)
			AddProfileCache(DEFAULT_PROFILE_KEY, MBUtil.LoadTexture(MBResConst.BACK_IMG_PATH + "default_profile_user") as Texture2D);

		return GetProfileCache(DEFAULT_PROFILE_KEY);
	}

	// 운영자 메일 프로필
	public Texture2D GetManagerProfile()
	{
		if (IsProfileCached(MANAGER_PROFILE_KEY) == false)
			AddProfileCache(MANAGER_PROFILE_KEY, MBUtil.LoadTexture(MBResConst.BACK_IMG_PATH + "manager_profile") as Texture2D);

		return GetProfileCache(MANAGER_PROFILE_KEY);
	}

	/// <summary>
	/// Sets the cached picture, and never downloads. Without it the default picture is shown,
	/// unless breakOutDefaultImage leaves the texture as it is.
	/// </summary>
	public void SetProfileFromCache(UITexture uiTexture, string url, Texture2D defaultTexture, bool breakOutDefaultImage = false)
	{
		if (uiTexture == null)
			return;

		Texture2D texture = GetProfileCache(url);
		if (texture != null)
		{
			uiTexture.mainTexture = texture;
		}
		else if (breakOutDefaultImage == false && defaultTexture != null)
		{
			uiTexture.mainTexture = defaultTexture;
		}
	}

	/// <summary>
	/// Sets the picture from the cache, or downloads it on the main frame and sets it when it
	/// arrives. The default picture shows until then, and stays when the download fails.
	/// </summary>
	public void RequestProfileFromURLOrCache(UITexture uiTexture, int width, int height, TextureFormat format, string url, Texture2D defaultTexture, bool breakOutDefaultImage = false)
	{
		if (uiTexture == null)
			return;

		if (IsProfileCached(url) || string.IsNullOrEmpty(url))
		{
			SetProfileFromCache(uiTexture, url, defaultTexture, breakOutDefaultImage);
			return;
		}

		if (breakOutDefaultImage == false && defaultTexture != null)
			uiTexture.mainTexture = defaultTexture;

		MBGlobal.Instance().m_MainFrame.StartCoroutine(CoRequestProfile(width, height, format, url, (Texture2D texture) =>
		{
			// The widget may be gone by the time the picture arrives.
			if (uiTexture != null && texture != null)
				uiTexture.mainTexture = texture;
		}));
	}

	/// <summary>
	/// Downloads the picture into the cache only, so it is ready when a widget asks for it.
	/// </summary>
	public void _RequestProfileFromURLOrCache(Texture texture, int width, int height, TextureFormat format, string url, Texture2D defaultTexture)
	{
		if (string.IsNullOrEmpty(url) || IsProfileCached(url))
			return;

		MBGlobal.Instance().m_MainFrame.StartCoroutine(CoRequestProfile(width, height, format, url, null));
	}

	/// <summary>
	/// Gives the picture of url to onDone, from the cache or from the network; null when the
	/// download fails. The download itself runs on the main frame, so stopping this coroutine
	/// only stops the wait.
	/// </summary>
	public IEnumerator CoRequestProfile(int width, int height, TextureFormat format, string url, Action<Texture2D> onDone)
	{
		if (IsProfileCached(url) == false && m_listLoading.Contains(url) == false)
		{
			m_listLoading.Add(url);
			MBGlobal.Instance().m_MainFrame.StartCoroutine(CoDownloadProfile(width, height, format, url));
		}

		while (m_listLoading.Contains(url))
		{
			yield return null;
		}

		if (onDone != null)
			onDone(GetProfileCache(url));
	}

	private IEnumerator CoDownloadProfile(int width, int height, TextureFormat format, string url)
	{
		WWW www = new WWW(url);
		yield return www;

		if (www.error == null)
		{
			Texture2D texture = new Texture2D(width, height, format, false);
			www.LoadImageIntoTexture(texture);
			AddProfileCache(url, texture);
		}
		else
		{
			Debug.Log("MBImageDownload : " + url + " " + www.error);
		}

		m_listLoading.Remove(url);
	}

	/// <summary>
	/// Downloads an image such as a notice picture, without caching it; onDone gets null on error.
	/// </summary>
	public static IEnumerator ImageDownload(string url, Action<Texture2D> onDone)
	{
		WWW www = new WWW(url);
		yield return www;

		Texture2D texture = null;
		if (www.error == null)
		{
			// LoadImageIntoTexture resizes the texture to the image.
			texture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			www.LoadImageIntoTexture(texture);
		}
		else
		{
			Debug.Log("MBImageDownload.ImageDownload : " + url + " " + www.error);
		}

		if (onDone != null)
			onDone(texture);
	}
}
