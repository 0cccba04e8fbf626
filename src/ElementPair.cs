using UnityEngine;

/// <summary>
/// One slot of an MBGrid: the model type it shows, the object it holds (null while not shown),
/// its place in the list and any extra space it takes along the scroll axis.
/// </summary>
public class ElementPair
{
	public int			iType;
	public GameObject	gameObject;
	public int			index		= -1;
	public int			objIndex	= -1;
	public float		addGap		= 0f;

	public ElementPair(int type, GameObject obj, int nObjIndex)
	{
		iType		= type;
		gameObject	= obj;
		objIndex	= nObjIndex;
	}

	public ElementPair(int type, GameObject obj, int nObjIndex, float gap)
	{
		iType		= type;
		gameObject	= obj;
		objIndex	= nObjIndex;
		addGap		= gap;
	}
}
