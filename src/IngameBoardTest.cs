using UnityEngine;

/// <summary>
/// Board of the in-game tutorial, on the game camera when no game scene is loaded: it shows the
/// money moved between players in place of Scene013Game.
/// </summary>
public class IngameBoardTest : MonoBehaviour
{
	public GameObject m_objMoneyText;

	public void MoneyTextVisible(bool _bVisible)
	{
		if (m_objMoneyText != null)
		{
			m_objMoneyText.SetActive(_bVisible);
		}
	}
}
