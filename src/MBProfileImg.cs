/*
 * Finds profile character sprites among this object's children and maps profile ids to sprite
 * names.
 */
using UnityEngine;

public class MBProfileImg : MonoBehaviour {
	

	
	void Awake () {
	
	}
	
	void Start () {
	
	}

	public UISprite GetSprite(int nSrcId)
	{
		int nMax = transform.childCount;
		if(nSrcId < 0 || nSrcId >= nMax) return null;
		
		// Id 0 finds child "Char_1"; the range check counts children, not names.
		return transform.Find("Char_"+(nSrcId+1)).gameObject.GetComponent<UISprite>();
	}

	public string GetSpriteName(int nSrcId)
	{
		switch(nSrcId)
		{
			case 0:
				return "m_01";
			case 1:
				return "f_01";
			case 2:
				return "m_02";
			case 3:
				return "f_02";	
		}
		return "m_01";
	}
}
