/*
 * Sets the text of a score label when the label is assigned.
 */
using UnityEngine;

public class FMScoreText : MonoBehaviour
{
	public UILabel m_labelText;

	public FMScoreText()
	{
	}

	public void SetText(string strText)
	{
		if (this.m_labelText != null)
		{
			this.m_labelText.text = strText;
		}
	}
}
