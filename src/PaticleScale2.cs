using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scales the particle systems under this effect by particleScale, from the sizes they had when the
/// effect started.
/// </summary>
public class PaticleScale2 : MonoBehaviour
{
	public float particleScale = 1f;

	float m_fAppliedScale = 1f;
	Dictionary<Transform, Vector3> m_dicOrigScale = null;

	void LateUpdate()
	{
		if (Mathf.Approximately(m_fAppliedScale, particleScale))
			return;

		if (m_dicOrigScale == null)
		{
			m_dicOrigScale = new Dictionary<Transform, Vector3>();
			ParticleSystem[] systems = GetComponentsInChildren<ParticleSystem>(true);
			for (int i = 0; i < systems.Length; i++)
			{
				m_dicOrigScale[systems[i].transform] = systems[i].transform.localScale;
			}
		}

		foreach (KeyValuePair<Transform, Vector3> pair in m_dicOrigScale)
		{
			if (pair.Key != null)
			{
				pair.Key.localScale = pair.Value * particleScale;
			}
		}

		m_fAppliedScale = particleScale;
	}
}
