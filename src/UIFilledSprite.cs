using UnityEngine;

/// <summary>
/// Runs in the editor too, so the sprite shows without entering play mode.
/// </summary>
[ExecuteInEditMode]
public class UIFilledSprite : UISprite
{
	public override Type type { get { return Type.Filled; } }
}
