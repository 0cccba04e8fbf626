// Stands in for NGUI's UIAnchor: keeps an object at a point of its container (or of the screen),
// given as a fraction of its size (relativeOffset) plus pixels (pixelOffset). It keeps those
// settings; with no screen to fit, it moves nothing.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public GameObject container;
	public Vector2 relativeOffset = Vector2.zero;
	public Vector2 pixelOffset = Vector2.zero;
	public bool runOnlyOnce = true;
}
