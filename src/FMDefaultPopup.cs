/*
 * Fills the popup's labels and destroys the popup after a given delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMDefaultPopup : MonoBehaviour {

	public List<UILabel> m_listLabel;

	float m_fCloseTime;

	private IEnumerator ClosePopup()
	{
		yield return new WaitForSeconds(m_fCloseTime);

		Object.Destroy(gameObject);
	}

	public void SetData(List<string> l_strText, float fCloseTime)
	{
		// l_strText needs at least as many entries as there are labels, or the indexer throws.
		for (int i = 0; i < m_listLabel.Count; i++) 
		{
			m_listLabel[i].text = l_strText[i];
		}

		m_fCloseTime = fCloseTime;
		StartCoroutine("ClosePopup");
	}
}
