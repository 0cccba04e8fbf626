using UnityEngine;

/// <summary>
/// Button that reports which of a row of buttons it is: a click calls the target's function with
/// this button's BtnType, so one handler serves the whole row.
/// </summary>
public class FMButtonType : MonoBehaviour
{
	public enum BtnType
	{
		Button_1 = 0,
		Button_2,
	}

	public BtnType		m_eBtnType		= BtnType.Button_1;
	public GameObject	m_objTarget;
	public string		m_strFunctionName;

	void OnClick()
	{
		if (m_objTarget == null || string.IsNullOrEmpty(m_strFunctionName))
			return;

		m_objTarget.SendMessage(m_strFunctionName, m_eBtnType);
	}
}
