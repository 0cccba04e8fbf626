using UnityEngine;

/// <summary>
/// Screen shape against the 16:9 landscape screen the UI was laid out for.
/// AspectRatio is height / width, so 16:9 gives 0.5625, 4:3 gives 0.75 and longer phones less
/// than 0.5625.
/// On a camera it widens the camera's view on squarer screens, so the 16:9 layout stays inside
/// the screen.
/// </summary>
public class MBCameraScale : MonoBehaviour
{
	// 기준 해상도 16:9
	const float BASE_ASPECT_RATIO = 9.0f / 16.0f;

	public static float AspectRatio
	{
		get { return (float)Screen.height / (float)Screen.width; }
	}

	// width / height
	public static float ReverseAspectRatio
	{
		get { return (float)Screen.width / (float)Screen.height; }
	}

	// 1 on a 16:9 screen, above 1 on wider-than-tall screens such as 4:3
	public static float AspectPerBase
	{
		get { return AspectRatio / BASE_ASPECT_RATIO; }
	}

	// 기준 비율과의 차이. 16:9이면 0
	public static float Gap
	{
		get { return AspectRatio - BASE_ASPECT_RATIO; }
	}

	void Start()
	{
		Camera cam = GetComponent<Camera>();
		if (cam != null && cam.orthographic)
		{
			cam.orthographicSize *= GetinGameSize();
		}
	}

	/// <summary>
	/// A size laid out on 16:9 scaled to this screen: 1 gives 1 on 16:9 and 1.33 on 4:3.
	/// </summary>
	public static float GetSize(float size)
	{
		return size * AspectPerBase;
	}

	/// <summary>
	/// Orthographic size factor for the board camera. The board is fitted by height on 16:9 and
	/// longer screens; on squarer screens the width runs short, so the view grows with the ratio.
	/// </summary>
	public static float GetinGameSize()
	{
		return Mathf.Max(1.0f, AspectPerBase);
	}
}
