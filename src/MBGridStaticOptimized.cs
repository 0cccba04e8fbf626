using UnityEngine;

public class MBGridStaticOptimized : MBGridOptimized
{
	public void SettingElementsData()
	{
		for (int i = 0; i < m_objElements.Count; i++)
		{
			if(OnElementUpdate != null)
			{
				if (m_objElements[i].gameObject != null)
				{
					OnElementUpdate(i, m_objElements[i].iType, m_objElements[i].gameObject);
				}
			}
		}
	}
	
	/// <summary>
	/// Takes a pooled object of the element's type for this slot; out-of-range indices return null
	/// without touching the pool.
	/// </summary>
	public override GameObject InElement(int index)
	{
		if (index < 0 || index >= m_objElements.Count)
		{
			return null;
		}
		
		m_objElements[index].gameObject = m_objPools[m_objElements[index].iType].Get(this.transform, true);

		// If this object was disabled for some reason, we should renable it
		m_objElements[index].gameObject.SetActive(true);

		// Place the cell in the correct position
		m_objElements[index].gameObject.transform.localPosition = GetPos(index);
		
		return m_objElements[index].gameObject;
	}
}
