using UnityEngine;

/// <summary>
/// Marker on a bottom menu button: the event mark while an event or sale runs, the update mark
/// when the menu has something new. Each Init replays the marker's tweens from the start.
/// </summary>
public class FMBottomBtnEventInfo : MonoBehaviour
{
	public GameObject m_objEvent;
	public GameObject m_objUpdate;

	public void InitEvent()
	{
		Show(m_objEvent, m_objUpdate);
	}

	public void InitUpdate()
	{
		Show(m_objUpdate, m_objEvent);
	}

	void Show(GameObject objOn, GameObject objOff)
	{
		if (objOff != null)
			objOff.SetActive(false);

		if (objOn != null)
			objOn.SetActive(true);

		UITweener[] tweens = GetComponentsInChildren<UITweener>();
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].ResetToBeginning();
			tweens[i].PlayForward();
		}
	}
}
