using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Grade choice shown before the level-up auto slot: the player ticks which grades of characters
/// may be used as material. Toggle i stands for grade LV_1 + i.
/// </summary>
public class SelectGradeInLevelUpPop : MonoBehaviour
{
	public List<UIToggle> m_listGradeToggle = new List<UIToggle>();

	private MBInfoCharacterData m_mainCharacter = null;

	/// <summary>
	/// The ticked grades, lowest first.
	/// </summary>
	public List<MB_CARD_GRADE> SELECT_GRADE
	{
		get
		{
			List<MB_CARD_GRADE> listGrade = new List<MB_CARD_GRADE>();
			for (int i = 0; i < m_listGradeToggle.Count; i++)
			{
				if (m_listGradeToggle[i] != null && m_listGradeToggle[i].value)
				{
					listGrade.Add(MB_CARD_GRADE.LV_1 + i);
				}
			}
			return listGrade;
		}
	}

	public bool IsOpen()
	{
		return gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Opens for the character being levelled up. The choice made before is kept until Reset.
	/// </summary>
	public void Open(MBInfoCharacterData mainCharacter)
	{
		if (m_mainCharacter != mainCharacter)
		{
			m_mainCharacter = mainCharacter;
			Reset();
		}
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Every grade up to the main character's own grade is ticked again; higher grades are not.
	/// Without a main character all grades are ticked.
	/// </summary>
	public void Reset()
	{
		MB_CARD_GRADE maxGrade = MB_CARD_GRADE.MAX;
		if (m_mainCharacter != null && m_mainCharacter.GetCharacterData() != null)
		{
			maxGrade = m_mainCharacter.GetCharacterData().m_eGrade;
		}

		for (int i = 0; i < m_listGradeToggle.Count; i++)
		{
			if (m_listGradeToggle[i] != null)
			{
				m_listGradeToggle[i].value = (MB_CARD_GRADE.LV_1 + i) <= maxGrade;
			}
		}
	}

	public void OnClickClose()
	{
		gameObject.SetActive(false);
	}
}
