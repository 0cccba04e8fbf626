using UnityEngine;

[ExecuteInEditMode]
public class UITiledSprite : UISlicedSprite
{
	/// <summary>
	/// The type is overridden again, so this class reports Tiled rather than Sliced.
	/// </summary>
	public override Type type { get { return Type.Tiled; } }
}
