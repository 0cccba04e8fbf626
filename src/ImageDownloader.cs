using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Profile picture loader of one list row or widget. It shares the MBImageDownload cache, but
/// runs its download on this object, so a download stops with the row, and a row reused for
/// another user only ever shows the picture it asked for last.
/// </summary>
public class ImageDownloader : MonoBehaviour
{
	private Coroutine m_coRequest = null;
	private string m_strRequestUrl = null;

	public void RequestProfileFromURLOrCache(UITexture uiTexture, int width, int height, TextureFormat format, string url, Texture2D defaultTexture = null, bool breakOutDefaultImage = false)
	{
		Reset();

		if (uiTexture == null)
			return;

		MBImageDownload imageDownload = MBImageDownload.Instance;

		if (imageDownload.IsProfileCached(url) || string.IsNullOrEmpty(url) || gameObject.activeInHierarchy == false)
		{
			imageDownload.SetProfileFromCache(uiTexture, url, defaultTexture, breakOutDefaultImage);
			return;
		}

		if (breakOutDefaultImage == false && defaultTexture != null)
			uiTexture.mainTexture = defaultTexture;

		m_strRequestUrl = url;
		m_coRequest = StartCoroutine(imageDownload.CoRequestProfile(width, height, format, url, (Texture2D texture) =>
		{
			if (m_strRequestUrl != url)
				return;

			m_coRequest = null;
			m_strRequestUrl = null;

			if (uiTexture != null && texture != null)
				uiTexture.mainTexture = texture;
		}));
	}

	// 받는 중인 사진을 버린다
	public void Reset()
	{
		if (m_coRequest != null)
		{
			StopCoroutine(m_coRequest);
			m_coRequest = null;
		}

		m_strRequestUrl = null;
	}
}
