/*
 * Supplies textures for image URLs from three tiers: an in-memory dictionary keyed by the full
 * URL, a PNG file in the temporary cache folder named after the URL's last path segment, and a WWW
 * download. DownLoadImageOrCach tries these in that order, stores any hit in memory and calls
 * actionFinish, after which GetImage returns the texture. A downloaded texture is copied to
 * ARGB32, written to disk and kept in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
public class FMImageDownLoadManager : Singleton<FMImageDownLoadManager>
{
	/// <summary>
	/// The private constructor keeps other code from creating instances directly.
	/// </summary>
	private FMImageDownLoadManager()  {}

    /// <summary>
    /// Entries are only ever added in this class, never removed.
    /// </summary>
    private Dictionary<string, Texture2D> m_dicImage = new Dictionary<string, Texture2D>();

    /// <summary>
    /// The first texture stored for a URL wins, and later ones for the same URL are ignored.
    /// </summary>
    private void _AddTexture(string url, Texture2D texture)
    {
        if (m_dicImage.ContainsKey(url) == false)
        {
            m_dicImage.Add(url, texture);
        }
    }

    public Texture2D GetImage(string url)
    {
        if (m_dicImage.ContainsKey(url))
        {
            return m_dicImage[url];
        }
        return null;
    }

    public IEnumerator DownLoadImageOrCach(string url, Action actionFinish)
    {
        if (m_dicImage.ContainsKey(url))
        {
            actionFinish();
            yield break;
        }

        // The disk name is the last segment, so "a/b/c.png" gives "c.png", and URLs with the same
        // last segment share one file.
        string[] split = url.Split('/');
        string strFileName = split[split.Length-1];
        Texture2D loadTexture = _LoadImage(strFileName);
        if (loadTexture != null)
        {
            _AddTexture(url, loadTexture);
            actionFinish();
            yield break;
        }

        WWW www = new WWW(url);
        yield return www;
        if (www.error == null)
        {
            // 새로운 텍스쳐를 만들어줌.
            // www로 가져온 텍스쳐가 DXT1 포맷으로 만들어져 있는데
            // 이는 요즘 지원되지 않는 포맷이라서  PNG로 인코딩하면 색이 완전 깨져 나옴.
            // 그래서 일반적으로 다룰 수 있는 ARGB32 텍스쳐를 새로 만들어서 복사해 줌
            Texture2D srcTex = www.texture;
            Texture2D newTex = new Texture2D(srcTex.width,
                srcTex.height, TextureFormat.ARGB32, false);
            newTex.SetPixels(0, 0, srcTex.width, srcTex.height, srcTex.GetPixels());
            newTex.Apply();
            // The downloaded texture is destroyed once it has been copied, so only newTex is kept.
            UnityEngine.Object.Destroy(srcTex);

            _SaveImage(newTex, strFileName);
            _AddTexture(url, newTex);
            actionFinish();
        }
        else
        {
            // On a failed download, actionFinish is not called and nothing is cached.
            Debug.LogError("FMImageDownLoadManager::DownLoadImageOrCach(), download error: " + www.error);
        }
    }

    private void _SaveImage(Texture2D texture, string strFileName)
    {
        // png(whatever) 로 인코딩
        byte[] bytes = texture.EncodeToPNG();

        string strSavePath = Application.temporaryCachePath + "/" + strFileName;
        // 저장
        File.WriteAllBytes(strSavePath, bytes);
    }

    private Texture2D _LoadImage(string strFileName)
    {
        Texture2D loadTexture = null;

        string strSavePath = Application.temporaryCachePath + "/" + strFileName;
        if (File.Exists(strSavePath))
        {
            // 파일 읽어옴.
            byte[] bytes = File.ReadAllBytes(strSavePath);
            // An empty file returns null, which sends the caller on to a fresh download.
            if (bytes.Length>0)
            {
                // 지정되지 않은 크기로 일단 생성..
                loadTexture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
                loadTexture.LoadImage(bytes);
            }
        }

        return loadTexture;
    }
}
