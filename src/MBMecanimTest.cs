using UnityEngine;

/// <summary>
/// Mecanim mode of the game scene: a test object for making characters, set on the scene in the
/// editor.
/// </summary>
public class MBMecanimTest : MonoBehaviour
{
}
