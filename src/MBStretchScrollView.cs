/*
 * Cancels an MBStretch object's scale on a scroll view so the content keeps its original size.
 * Awake saves the original local scales of the scroll view and the optional grid, and Start
 * applies UpdateStretch once. Because UpdateStretch divides those saved values, it relies on Awake
 * having run first, including when called from the context menu.
 */
using UnityEngine;

public class MBStretchScrollView : MonoBehaviour
{
	public MBStretch stretch;
	public UIScrollView scrollView;
	public MBGrid grid;

	Vector3 localScaleOriginalScrollView;
	Vector3 localScaleOriginalGrid;

	void Awake()
	{
		localScaleOriginalScrollView = scrollView.gameObject.transform.localScale;
		if (grid != null)
			localScaleOriginalGrid = grid.gameObject.transform.localScale;
	}

	void Start()
	{
		UpdateStretch();
	}

	void Update()
	{
	}

	[ContextMenu("UpdateStretch")]
	void UpdateStretch()
	{
		if (stretch == null)
			return;

		// A vertical grid's y scale is multiplied by the stretch y/x ratio: a stretch scale of (2,
		// 1) halves the grid's original y scale.
		if ( grid !=null && grid.m_direction == MBGrid.DIRECTION.VERTICAL)
		{
			Vector3 localScaleGrid = localScaleOriginalGrid;
			localScaleGrid.y = stretch.gameObject.transform.localScale.y / (stretch.gameObject.transform.localScale.x)
				* localScaleOriginalGrid.y;
			grid.gameObject.transform.localScale = localScaleGrid;
		}

		Vector3 localScaleScrollView = Vector3.one;
		// Each axis is divided by the stretch scale, so a stretch of 2 on x leaves the scroll view
		// at half its original x scale; the product on that axis stays at the original value.
		localScaleScrollView.x = localScaleOriginalScrollView.x
			/ stretch.gameObject.transform.localScale.x;
		localScaleScrollView.y = localScaleOriginalScrollView.y
			/ stretch.gameObject.transform.localScale.y;
		localScaleScrollView.z = localScaleOriginalScrollView.z
			/ stretch.gameObject.transform.localScale.z;
		scrollView.gameObject.transform.localScale = localScaleScrollView;

		// Invalidate(true) makes the panel rebuild with the new scale.
		scrollView.GetComponent<UIPanel>().Invalidate(true);
	}
}
