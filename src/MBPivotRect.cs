using UnityEngine;

/// <summary>
/// Pivot of a window that opens from a card: UpdatePivot moves this object onto the target so the
/// window's open and close tweens start from it.
/// </summary>
public class MBPivotRect : MonoBehaviour
{
	public Transform target;

	public void UpdatePivot()
	{
		if (target == null)
			return;

		Vector3 pos = target.position;
		pos.z = transform.position.z;
		transform.position = pos;
	}
}
