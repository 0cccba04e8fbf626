// Stands in for NGUI's UIRect: the base of widgets and panels, with its alpha and its four anchors
// (each a target transform, a relative point on it and a pixel offset). Anchors are kept as state;
// nothing is laid out from them here.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[System.Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		internal AnchorPoint(float relative) { this.relative = relative; }

		internal void Set(Transform target, float relative, int absolute)
		{
			this.target = target;
			this.relative = relative;
			this.absolute = absolute;
		}
	}

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);

	public abstract float alpha { get; set; }

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }

	/// <summary>Anchors all four sides to the target's edges (null: no anchoring).</summary>
	public void SetAnchor(Transform t)
	{
		leftAnchor.Set(t, 0f, 0);
		rightAnchor.Set(t, 1f, 0);
		bottomAnchor.Set(t, 0f, 0);
		topAnchor.Set(t, 1f, 0);
	}

	/// <summary>Anchors the sides to the object's edges with these pixel offsets.</summary>
	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, left);
		rightAnchor.Set(t, 1f, right);
		bottomAnchor.Set(t, 0f, bottom);
		topAnchor.Set(t, 1f, top);
	}

	/// <summary>Anchor targets are read afresh where used, so there is nothing cached to reset.</summary>
	public void ResetAnchors() { }

	/// <summary>Nothing is cached from the parent (panels are looked up when needed).</summary>
	public virtual void ParentHasChanged() { }
}
