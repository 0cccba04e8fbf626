/*
 * Feeds two dice materials this object's local-to-world matrix and a per-frame shadow colour.
 * Start, Enable(true) and UpdateShadow re-read both renderers' materials and push the matrix,
 * while LateUpdate writes black with alpha m_fShadowAlpha every frame. Moving this object leaves
 * the matrix stale until UpdateShadow or a re-enable runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBDiceIdle : MonoBehaviour {
    
	public GameObject       m_objDice_1;
	public GameObject       m_objDice_2;

    private Material m_matDice_1;
	private Material m_matDice_2;
	/// <summary>
	/// Shadow alpha applied each LateUpdate; 1 gives opaque black, 0.5 half-transparent black.
	/// </summary>
	public float m_fShadowAlpha = 1;


    /// <summary>
    /// Deactivated once in Start; nothing here reactivates them.
    /// </summary>
    public List<GameObject> m_listOff = new List<GameObject>();

    // Use this for initialization
    void Start () {

		m_matDice_1 		= m_objDice_1.GetComponent<Renderer>().material;
		m_matDice_2 		= m_objDice_2.GetComponent<Renderer>().material;
        
        if (m_matDice_1) {
            m_matDice_1.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
        }
        if (m_matDice_2) {
            m_matDice_2.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
        }

		for (int i = 0; i < m_listOff.Count; i++)
		{
			m_listOff[i].SetActive(false);
		}
    }
	
    public void Enable(bool bln_Enable) {

        // Acts only on a real state change, so Enable(true) on an already active object does not
        // refresh the matrices.
        if (gameObject.activeSelf != bln_Enable) {

            gameObject.SetActive(bln_Enable);

            if (bln_Enable) {
                m_matDice_1     = m_objDice_1.GetComponent<Renderer>().material;
                m_matDice_2     = m_objDice_2.GetComponent<Renderer>().material;
                
                if (m_matDice_1) {
                    m_matDice_1.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
                }
                if (m_matDice_2) {
                    m_matDice_2.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
                }
            }

        }

    }

    public void UpdateShadow()
    {
        m_matDice_1 = m_objDice_1.GetComponent<Renderer>().material;
        m_matDice_2 = m_objDice_2.GetComponent<Renderer>().material;

        if (m_matDice_1 != null)
        {
            m_matDice_1.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
        }
        
        if (m_matDice_2 != null)
        {
            m_matDice_2.SetMatrix("_World2Receiver", transform.localToWorldMatrix);
        }
    }

    // Update is called once per frame
    void Update () {
        
		
    }

    /// <summary>
    /// Runs after every Update, so an alpha change made this frame reaches both materials before
    /// rendering; a null material is skipped.
    /// </summary>
    void LateUpdate() {

		Color c = Color.black;
		c.a = m_fShadowAlpha;

        if (m_matDice_1) {
            m_matDice_1.SetColor("_ShadowColor", c);
        }
        if (m_matDice_2) {
            m_matDice_2.SetColor("_ShadowColor", c);
        }

    }

}
