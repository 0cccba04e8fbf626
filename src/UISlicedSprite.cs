using UnityEngine;

[ExecuteInEditMode]
public class UISlicedSprite : UISprite
{
	/// <summary>
	/// Overriding the getter always reports Sliced for this component.
	/// </summary>
	public override Type type { get { return Type.Sliced; } }
}
