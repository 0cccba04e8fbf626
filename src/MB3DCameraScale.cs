using UnityEngine;

/// <summary>
/// Keeps the 3D character views the same size on screen whatever the screen shape: the camera
/// sees more on squarer screens, and the texture that shows it grows to match.
/// </summary>
public class MB3DCameraScale
{
	public static float GetCharacterCameraSize(float orthographicSize)
	{
		return orthographicSize * MBCameraScale.GetinGameSize();
	}

	public static int GetCharacterScale(int textureHeight)
	{
		return Mathf.RoundToInt(textureHeight * MBCameraScale.GetinGameSize());
	}
}
