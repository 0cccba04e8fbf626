/*
 * Recycles clones of one template GameObject. Get pops a pooled object, or creates a new one with
 * Instantiate from Origin when the pool is empty or recycling is off. Store either pushes an
 * object back under the pool's root or destroys it. The constructor prefills the pool only when an
 * origParent root is given, and it then parks and deactivates the template under that root. Init
 * and Release destroy every stored object; Release also drops the template.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBGameObjectPool
{
	public GameObject Origin;
	
	private GameObject rootObj; 
	private Stack<GameObject> _stack = new Stack<GameObject>();
	
	public MBGameObjectPool(GameObject obj, int reserved = 0, GameObject parent = null, GameObject origParent = null)
	{
		Origin = obj; 

		if (origParent != null)
		{
			rootObj = origParent;
		}
		
		if (reserved > 0 && rootObj != null)
		{
			Origin.transform.parent = rootObj.transform;
			Origin.transform.localScale = Vector3.one;
			Origin.transform.localPosition = Vector3.zero;
			Origin.name = "Origin";
			Origin.SetActive(false);

			for (int i = 0; i < reserved; i++)
			{
				// With recycling off, Get always makes a new clone, which Store then pushes, so
				// each pass adds one object. Clones of the deactivated template start inactive.
				Store(Get(rootObj.transform, false), true);
			}
		}
	}

	public int GetStack()
	{
		if (_stack == null)
			return 0;
		else
			return _stack.Count;
	}

	public void Init()
	{
		// Store with false destroys each popped object instead of pushing it back.
		while (_stack.Count > 0)
		{
			GameObject obj = _stack.Pop();
			if (obj != null)
				Store(obj, false);
		}

		_stack.Clear();
	}
	
	public void Release()
	{
		while (_stack.Count > 0)
		{
			GameObject obj = _stack.Pop();
			if (obj != null)
				Store(obj, false);
		}
		
		_stack.Clear();

		Origin = null;
	}

	public void Store(GameObject obj, bool isRecycle = true)
	{
		if (obj == null)
			return;
		
		if (isRecycle == true)
		{
			if (rootObj != null)
				obj.transform.parent = rootObj.transform; 
			
			// Only the local scale and position are reset; rotation and active state are kept.
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = Vector3.zero;
			
			_stack.Push(obj);

            Debug.Log(string.Format("##### Push Pool, {0}", obj.name));
        }
		else
		{
            Debug.Log(string.Format("##### Pop & Destroy, {0}", obj.name));

            Object.DestroyImmediate(obj);
			obj = null;
		}
	}
	
	public GameObject Get(Transform parent, int nLayer, bool isRecycle )
	{
		GameObject obj = Get(parent,isRecycle);
		// The layer is set only on the root object, after Get has given the whole hierarchy the
		// parent's layer.
		obj.layer = nLayer;
		return obj;
	}

	public GameObject Get(Transform parent, bool isRecycle = true)
	{
        // A recycled object is moved under the new parent and takes the parent's layer.
        if (_stack.Count > 0 && isRecycle == true)
        {
            GameObject pooled = _stack.Pop();
            // Reparenting keeps the world scale by changing localScale, so the old local scale is
            // saved and put back.
            Vector3 pooledScale = pooled.transform.localScale;
            pooled.transform.parent = parent;
            pooled.transform.localScale = pooledScale;
            MBUtil.SetLayerIncludeChild(pooled, parent.gameObject.layer);
            return pooled;
        }

        // parent must not be null, because its layer is read below.
        GameObject obj = Object.Instantiate(Origin);

        Vector3 localScale = obj.transform.localScale;
        obj.transform.parent = parent;
        obj.transform.localScale = localScale;

        MBUtil.SetLayerIncludeChild(obj.transform.gameObject, parent.gameObject.layer);

        return obj; 
	}
}
