/*
 * Keeps its GameObject hidden by deactivating it on enable and start.
 */
using UnityEngine;

public class MBClockUI : MonoBehaviour
{
	public Animation	m_ClockAnimation;
	private void Start()
	{
		gameObject.SetActive(false);
	}

	private void OnEnable()
	{
		gameObject.SetActive(false);
	}
}
