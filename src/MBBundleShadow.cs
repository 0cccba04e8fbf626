/*
 * Finds the sibling UITexture and sets its alpha together with its material's _Alpha shader float.
 */
using UnityEngine;

public class MBBundleShadow : MonoBehaviour {
	private UITexture m_uiShadow;

	public MBBundleShadow() {
    }

	private void OnEnable() {
		m_uiShadow = GetComponent<UITexture>();
	}
	
	private void UpdateAlpha(float fValue) {
		m_uiShadow.alpha = fValue;
		m_uiShadow.material.SetFloat("_Alpha", fValue);
	}
}
