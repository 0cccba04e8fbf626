using UnityEngine;

/// <summary>
/// Tweens the viewport rect of the camera on this object from 'from' to 'to'.
/// </summary>
[RequireComponent(typeof(Camera))]
public class MBTweenCameraViewPort : UITweener
{
	public Rect from = new Rect(0f, 0f, 1f, 1f);
	public Rect to = new Rect(0f, 0f, 1f, 1f);

	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null)
				mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	public Rect value
	{
		get { return cachedCamera.rect; }
		set { cachedCamera.rect = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = new Rect(Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor),
		                 Mathf.Lerp(from.width, to.width, factor), Mathf.Lerp(from.height, to.height, factor));
	}
}
