using UnityEngine;

/// <summary>
/// Holds an animation object for the waiting display.
/// </summary>
public class MBWaitingUI : MonoBehaviour 
{
	public GameObject m_objAni;
	
	// Use this for initialization
	protected  void Start () 
	{
	}
}
