/*
 * Holds stretch option flags and fields for an original scale, position and clipping;
 * MBStretchScrollView uses the localScale of this component's GameObject as its stretch factor.
 */
using UnityEngine;

public class MBStretch : MonoBehaviour
{
    private bool _isInit = false;

	UnityEngine.Vector3 originScale;
	UnityEngine.Vector3 originLocalPostion;

	UnityEngine.Vector4 baseCliping;	
	UnityEngine.Vector2 baseClipOffset;	

	public bool StretchY;
	public bool UnStretch;
	public bool Stretch = true;
	public bool PositionRatioFix = true;
	public bool AdjustClippingSize;

	public bool CameraSizeStretch;
	public bool CameraPosRatioFix;

    private float m_fCamSize = 1f;

    private bool activeUpdateStretch = true;
	/// <summary>
	/// Static, so a single value is shared by every instance.
	/// </summary>
	public static float fScaleRatio = 0;

	void Awake()
	{
	}

	void LateUpdate()
	{
	}

    void OnDrawGizmos()
    {
    }

	void UpdateStretch()
	{
	}
}
