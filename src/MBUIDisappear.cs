/*
 * Only stores a reference to a common UI root object.
 */
using UnityEngine;

public class MBUIDisappear : MonoBehaviour
{
	public	GameObject m_objCommonUiRoot;
}
