/*
 * A serializable pool for one prefab. Init creates cacheSize inactive clones in objectList;
 * CreateObject moves one into activeObjectList, and RemoveObject moves it back. The pool never
 * grows: once objectList is empty, CreateObject returns null. Apart from Init and Hide, active
 * state is left to the caller, which GameObjectManager sets.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class GameObjectCache
{
    public GameObject prefab;
    public int cacheSize = 1;

    /// <summary>
    /// Idle instances waiting to be handed out; activeObjectList holds the ones currently handed
    /// out.
    /// </summary>
    List<GameObject> objectList;
    List<GameObject> activeObjectList;

    float lastedAccessTime;
    public int ActiveCount
    {
        get
        {
            return activeObjectList.Count;
        }
    }

    public void Init(Transform parent)
    {
        // A second call only warns, so a cacheSize changed after the first Init has no effect.
        if (objectList != null)
        {
            Debug.LogWarning(string.Format("GameObjectCache, Init(), 이미 초기화 되었습니다. prefab:{0}, cacheSize:{1}", prefab.name, cacheSize));
            return;
        }

        objectList = new List<GameObject>(cacheSize);
        activeObjectList = new List<GameObject>(cacheSize);

        /** 캐쉬사이즈 만큼 리스트에 인스턴스 생성 */
        for (int i = 0; i < cacheSize; i++)
        {
            GameObject clone = MonoBehaviour.Instantiate(prefab);
            clone.name = prefab.name;

            clone.transform.parent = parent;
            clone.SetActive(false);

            objectList.Add(clone);
        }

        Debug.Log(string.Format("GameObjectCache, 캐쉬 초기화가 완료 되었습니다., prefab:{0}, cacheSize:{1}", prefab.name, cacheSize));
    }

    public GameObject CreateObject()
    {
        lastedAccessTime = Time.time;

        if (objectList.Count == 0)
        {
            Debug.LogWarning(string.Format("GameObjectCache, 캐쉬 사이즈를 초과 하였습니다. 적정 사이즈로 변경하시기 바람니다., prefabName:{0}, cacheSize:{1}", prefab.name, cacheSize));
            return null;
        }

        /** 대기중인 오브젝트 찾아서 리스트에 제거 */
        int index = objectList.Count - 1;
        // Defaults to the last entry; if any non-null entry is active, the first such entry is
        // taken instead. For example, three inactive entries give index 2.
        GameObject obj = objectList[index];
        for (int i = 0; i < objectList.Count; i++)
        {
            if (objectList[i] == null)
            {
                continue;
            }

            if (objectList[i].activeSelf)
            {
                index = i;
                obj = objectList[i];
                break;
            }
        }

        objectList.RemoveAt(index);
        activeObjectList.Add(obj);

        return obj;
    }

    /// <summary>
    /// Returns false for null or for an object this pool did not hand out; active state is never
    /// changed here.
    /// </summary>
    public bool RemoveObject(GameObject obj)
    {
        /** obj가 null 이면 activeObjectList.IndexOf(null) 에서 null이 num번째 index에 있으면 뺴버림 */
        if (obj == null)
        {
            return false;
        }

        int index = activeObjectList.IndexOf(obj);

        if (index != -1)
        {
            objectList.Add(activeObjectList[index]);
            activeObjectList.RemoveAt(index);

            return true;
        }

        return false;
    }

    /**
     * 인스턴스를 제거 합니다.
     * 주의: 사용중인 인스턴스가 없는 상태에서 호출되어야 합니다.
     */
    public bool DestroyObjects()
    {
        if (ActiveCount > 0)
        {
            Debug.LogError("GameObjectCache, DestroyObjects() 실패, 현재 사용 중인 오브젝트가 존재합니다. activeCount:" + ActiveCount);
            return false;
        }

        for (int i = 0; i < objectList.Count; i++)
        {
            // Only idle instances are destroyed, and the list is then emptied, so later
            // CreateObject calls return null.
            Object.Destroy(objectList[i]);
            objectList[i] = null;
        }

        objectList.Clear();

        return true;
    }

    /**
     * 대기중인 모든 오브젝트를 parent 밑으로 포함시킨 뒤에 비활성화시킴
     * (씬 전환시 이전 씬 오브젝트들을 DontDestory로 옮기지 않게 하기 위해)
     */
    public void Hide(Transform parent)
    {
        for (int i = 0; i < objectList.Count; i++)
        {
            if (objectList[i].transform.parent != parent)
            {
                objectList[i].transform.parent = parent;
            }

            if (objectList[i].activeSelf == true)
            {
                objectList[i].SetActive(false);
            }
        }
    }
}
