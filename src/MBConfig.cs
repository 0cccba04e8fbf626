/*
 * Holds references to the building and character config components.
 */
using UnityEngine;

public class MBConfig : MonoBehaviour
{

	public MBConfigBuilding configBuilding;

	public MBConfigCharacter configCharacter;

}
