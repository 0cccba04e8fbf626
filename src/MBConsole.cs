using UnityEngine;

/// <summary>
/// Debug console of the main frame, updated in debug builds only: a four-finger touch opens it and
/// the next one closes it.
/// </summary>
public class MBConsole
{
	const int OPEN_TOUCH_COUNT = 4;

	bool m_bOpen = false;
	bool m_bTouching = false;

	public void Update()
	{
		bool bTouching = Input.touchCount == OPEN_TOUCH_COUNT;

		// Toggled once per touch, when the fourth finger comes down.
		if (bTouching && !m_bTouching)
		{
			m_bOpen = !m_bOpen;
			Debug.Log("MBConsole " + (m_bOpen ? "open" : "close"));
		}

		m_bTouching = bTouching;
	}
}
