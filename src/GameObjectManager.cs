/*
 * Keeps a list of GameObjectCache pools, one per prefab, and routes creation and destruction
 * through them. CreateObject takes an instance from the prefab's pool, places and activates it,
 * and records its pool in activeCachedObjects. With no pool, or an empty one, it falls back to
 * Instantiate. DestroyObject and HideObject notify onDestroy, give recorded instances back to
 * their pool, and Destroy any other object.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjectManager : MonoBehaviour
{    
    public static System.Action<GameObject> onDestroy;    /** 외부 클래스의 임의의 오브젝트를 GameObjectManager가 허락하지 않은 다른 외부 클래스에서 소멸 시키는 경우 통보 받기 위함 */
    private static GameObjectManager instance = null;

    public List<GameObjectCache> cacheList = new List<GameObjectCache>();
    /// <summary>
    /// Maps every instance a pool has handed out to that pool. Entries stay after the instance is
    /// returned, so IsCached remains true for it.
    /// </summary>
    public Dictionary<GameObject, GameObjectCache> activeCachedObjects = new Dictionary<GameObject, GameObjectCache>(100);
    /// <summary>
    /// Unity does not serialize a Dictionary, so this list mirrors the handed-out instances for the
    /// Inspector.
    /// </summary>
    [SerializeField]
    private List<GameObject> debugActiveCachedObjects = new List<GameObject>(100);

    /// <summary>
    /// Finds an existing GameObjectManager in the scene on first access and keeps it. No object is
    /// created, so this returns null when none exists.
    /// </summary>
    public static GameObjectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameObjectManager)) as GameObjectManager;

                if (instance == null)
                {
                    Debug.Log("GameObjectManager클래스를 가진 GameObject인스턴스가 없습니다. GameObject를 생성합니다.");
                    if (instance == null)
                    {
                        Debug.LogWarning("GameObjectManager 인스턴스를 생성할 수 없습니다.");
                    }
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
    }

    private GameObjectCache GetCache(int index)
    {
        // Returns null for any index outside 0 to Count-1.
        if (-1 < index && index < cacheList.Count)
        {
            return cacheList[index];
        }

        return null;
    }

    private GameObjectCache GetCache(GameObject prefab)
    {
        if (prefab == null)
        {
            return null;
        }

        // Matches by prefab reference, so two different prefab assets get separate pools.
        for (int i = 0; i < cacheList.Count; i++)
        {
            if (cacheList[i].prefab == prefab)
            {
                return cacheList[i];
            }
        }

        return null;
    }

    public bool IsExistCache(GameObject prefab)
    {
        if (prefab == null)
        {
            return false;
        }

        for (int i = 0; i < cacheList.Count; i++)
        {
            if (cacheList[i].prefab == prefab)
            {
                return true;
            }
        }

        return false;
    }

    /**
     * 코드로 캐쉬 생성
     */
    public bool CreateCache(GameObject prefab, int cacheSize, Transform parent = null)
    {
        // Returns false without changes if the prefab already has a pool. Otherwise the clones go
        // under parent, or under this manager when parent is null.
        if (IsExistCache(prefab) == true)
        {
            return false;
        }

        GameObjectCache caching = new GameObjectCache();
        caching.prefab = prefab;
        caching.cacheSize = cacheSize;
        caching.Init((parent != null) ? parent : this.gameObject.transform);

        cacheList.Add(caching);

        return true;
    }

    /**
     * 코드로 캐쉬 삭제
     */
    public bool DestoryCache(GameObject prefab)
    {
        GameObjectCache caching = GetCache(prefab);
        if (caching != null)
        {
            // The pool is removed only when DestroyObjects succeeds, which needs every instance
            // returned first; otherwise this returns false and the pool stays.
            if (caching.DestroyObjects() == true)
            {
                cacheList.Remove(caching);

                return true;
            }
        }

        return false;
    }

    public bool IsCached(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }

        return activeCachedObjects.ContainsKey(obj);
    }

    public GameObject CreateObject(GameObject prefab)
    {
        return CreateObject(prefab, Vector3.zero, Quaternion.identity);
    }

    public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        if (prefab == null)
        {
            Debug.LogError("GameObjectManager. Prefab가 NULL입니다.");
            return null;
        }

        GameObject objectInstance = null;
        // A prefab with no pool, or whose pool is exhausted, falls through to Instantiate below.
        GameObjectCache cache = GetCache(prefab);
        if (cache != null)
        {
            objectInstance = cache.CreateObject();
            if (objectInstance != null)
            {
                // A pooled object takes the given world position and rotation, as Instantiate
                // gives a new one below.
                objectInstance.transform.position = position;
                objectInstance.transform.rotation = rotation;
                objectInstance.SetActive(true);

                // Keys are never removed, so a reused instance is already present; the check stops
                // Add from throwing on a duplicate key.
                if (activeCachedObjects.ContainsKey(objectInstance) == false)
                {
                    activeCachedObjects.Add(objectInstance, cache);
                }

                debugActiveCachedObjects.Add(objectInstance);
            }
            else
            {
                Debug.LogWarning("캐쉬 사이즈를 초과 하였습니다. name:" + prefab.name + ", size:" + cache.cacheSize);
            }
        }

        /** 캐쉬된 오브젝트가 아니라면 Instantiate로 생성 함 */
        if (objectInstance == null)
        {
            // Instances made here are not recorded, so DestroyObject will Destroy them instead of
            // pooling them.
            objectInstance = Instantiate(prefab, position, rotation);
            Debug.LogWarning("캐쉬되지 않은 오브젝트가 생성되었습니다. prefab:" + prefab.name);
        }

        return objectInstance;
    }

    public void DestroyObject(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogWarning("이미 소멸된 GameObject를 호출 하였습니다.");
            return;
        }

        // onDestroy is raised for every non-null object, pooled or not, before it is returned or
        // destroyed.
        if (onDestroy != null)
        {
            onDestroy(obj);
        }

        if (activeCachedObjects.ContainsKey(obj))
        {
            obj.SetActive(false);
            #region Trick
            // The object is moved under this manager, and the world position captured just before
            // the move is applied again.
            Vector3 tempPos = obj.transform.position;
            obj.transform.parent = this.gameObject.transform;
            obj.transform.position = tempPos;
            #endregion

            GameObjectCache cache = activeCachedObjects[obj];
            cache.RemoveObject(obj);

            debugActiveCachedObjects.Remove(obj);
        }
        else
        {
            /** 캐쉬된 오브젝트가 아니라면 Destroy로 소멸 함 */
            Destroy(obj);
        }
    }

    /// <summary>
    /// Like DestroyObject, except that pooled objects are neither deactivated nor reparented; they
    /// are only returned to their pool. The pool's CreateObject prefers active idle entries, so
    /// such an instance is handed out first.
    /// </summary>
    public void HideObject(GameObject obj)
    {
        if (obj == null)
        {
            Debug.LogWarning("이미 소멸된 GameObject를 호출 하였습니다.");
            return;
        }

        if (onDestroy != null)
        {
            onDestroy(obj);
        }

        if (activeCachedObjects.ContainsKey(obj))
        {
            GameObjectCache cache = activeCachedObjects[obj];
            cache.RemoveObject(obj);

            debugActiveCachedObjects.Remove(obj);
        }
        else
        {
            /** 캐쉬된 오브젝트가 아니라면 Destroy로 소멸 함 */
            Destroy(obj);
        }
    }

}
