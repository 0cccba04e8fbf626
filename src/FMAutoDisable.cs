/*
 * Deactivates its GameObject m_delayTime seconds after every enable, restarting the timer each
 * time.
 */
using UnityEngine;
using System.Collections;

public class FMAutoDisable : MonoBehaviour
{
	public float						m_delayTime;

	void OnEnable()
	{
		StartCoroutine( DoEnable() );
	}

	IEnumerator DoEnable()
	{
		yield return new WaitForSeconds( m_delayTime );

		gameObject.SetActive( false );
	}
}
