/*
 * Drives the alpha of tint colors on mesh renderers under this object from a UI rect's alpha. On
 * Awake it collects every renderer in the hierarchy whose material has _TintColor and sets each
 * one's alpha to zero. Every LateUpdate then copies rootRect.alpha into those colors.
 */
using System.Collections.Generic;
using UnityEngine;

public class MBEffectAlpha : MonoBehaviour
{
	public UIRect rootRect;
	public List<MeshRenderer> listMeshRenderer = new List<MeshRenderer>();

	private void Awake()
	{
		if(rootRect == null) {
			rootRect = GetComponent<UIRect>();
		}
		SearchList();
	}

	/// <summary>
	/// Runs in LateUpdate so that alpha changes made to the rect during Update show in the same
	/// frame.
	/// </summary>
	void LateUpdate()
	{
		if(rootRect != null) {
			for(int i = 0; i < listMeshRenderer.Count; i++) {
				MeshRenderer cMeshRenderer = listMeshRenderer[i];
				if(cMeshRenderer != null) {
					if(cMeshRenderer.material.HasProperty("_TintColor")) {
						Color tempColor = cMeshRenderer.material.GetColor("_TintColor");
						tempColor.a = rootRect.alpha;
						cMeshRenderer.material.SetColor("_TintColor", tempColor);
					}
				}
			
			}
		}
	}

	void ClearList() {
		listMeshRenderer.Clear();
	}

	[ContextMenu("SearchList")]
	public void SearchList() {
		ClearList();
		SearchList(gameObject.transform);
	}

	void SearchList(Transform trans) {

		if(trans.GetComponent<MeshRenderer>() != null) {
			MeshRenderer cMeshRenderer = trans.GetComponent<MeshRenderer>();
			
			
			if(cMeshRenderer.material != null && cMeshRenderer.material.shader != null)
				if(cMeshRenderer.material.HasProperty("_TintColor")) {
					Color tempColor = cMeshRenderer.material.GetColor("_TintColor");
					// Renderers start invisible until the first LateUpdate applies the rect's
					// alpha.
					tempColor.a = 0f;
					cMeshRenderer.material.SetColor("_TintColor", tempColor);
					listMeshRenderer.Add(cMeshRenderer);
				}
		}
		
		// Recurses into each child, so renderers at any depth are collected.
		for(int i = 0; i < trans.childCount; i++) {
			SearchList(trans.GetChild(i));
		}
	}
}
