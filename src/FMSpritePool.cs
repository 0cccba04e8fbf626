/*
 * Reuses UISprite objects cloned from one template under a parent transform, treating inactive
 * ones as free. GetSprite activates the first free sprite or clones a new one into the pool.
 * AllReset frees every sprite by resizing it and deactivating it. AllDelete destroys them all.
 */
using System.Collections.Generic;
using UnityEngine;

public class FMSpritePool 
{
    public GameObject defaultObj;
    public Transform target;
    /// <summary>
    /// Every sprite created so far, whether in use or free.
    /// </summary>
    public List<UISprite> m_listSprite = new List<UISprite>();

    public FMSpritePool(GameObject obj, Transform target)
    {
        defaultObj = obj;
        this.target = target;
        m_listSprite.Clear();
    }

    public void AllDelete() // 모두 제거
    {
        for (int i = 0; i < m_listSprite.Count; i++)
        {
            GameObject.DestroyImmediate(m_listSprite[i].gameObject);
        }
        m_listSprite.Clear();
    }

    /// <summary>
    /// Resets all sprites to the given size with a TopLeft pivot and deactivates them, so later
    /// GetSprite calls hand them out again in list order.
    /// </summary>
    public void AllReset(int width, int height)
    {
        for (int i = 0; i < m_listSprite.Count; i++)
        {
            m_listSprite[i].height = height;
            m_listSprite[i].width = width;
            m_listSprite[i].pivot = UIWidget.Pivot.TopLeft;
            m_listSprite[i].gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Number of sprites now in use.
    /// </summary>
    public int ActiveCount() // 갯수 확인
    {

        int nActiveCount = 0;
        for (int i = 0; i < m_listSprite.Count; i++)
        {
            if (m_listSprite[i].gameObject.activeSelf == true)
            {
                nActiveCount++;
            }
        }
        return nActiveCount;
    }

    /// <summary>
    /// Clones the template under target with unit scale; the template needs a UISprite component.
    /// </summary>
    UISprite CreateSprite() // UISprite 생성
    {
        GameObject tmp = MonoBehaviour.Instantiate(defaultObj);
        tmp.transform.parent = target;
        tmp.transform.localScale = Vector3.one;
        return tmp.GetComponent<UISprite>();
    }

    public UISprite GetSprite() // Pool에서 Sprite 가져오기
    {

        if (m_listSprite.Count > 0)
        {
            for (int i = 0; i < m_listSprite.Count; i++)
            {
                if (m_listSprite[i].gameObject.activeSelf == false)
                {
                    m_listSprite[i].gameObject.SetActive(true);
                    return m_listSprite[i].GetComponent<UISprite>();
                }
            }
        }

        // With no free sprite the pool grows by one, and it only shrinks through AllDelete.
        UISprite pNew = CreateSprite();
        pNew.gameObject.SetActive(true);
        m_listSprite.Add(pNew);
        return pNew;
    }
}
