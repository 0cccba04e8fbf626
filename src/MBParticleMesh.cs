/*
 * Scales the start speed, start size and gravity of child particle systems, and optionally the
 * object's own transform, by particleMeshScale on each enable, then applies the per-renderer
 * sorting orders. OnEnable captures the unscaled particle values and transform scale once, so
 * SetScale always multiplies those originals instead of compounding earlier scaling. The cached
 * list is matched to the child systems by their position in GetComponentsInChildren.
 */
using UnityEngine;
using System.Collections.Generic;
public class MBParticleMesh : MonoBehaviour {
    public class ParticleData {
        public float m_fStartSpeed;
        public float m_startSize;
        public float m_gravityModifier;
    }

    public List<MeshRenderer>  m_objMesh;
    public List<int>  m_nSortingOrder;
    public List<ParticleData> m_particleData;
    public float particleMeshScale = 1;
    public bool alsoScaleGameobject = true;

    private Vector3 vOriScale = Vector3.zero;

    void OnEnable()
    {
        if ( m_particleData == null ) {
            m_particleData = new List<ParticleData>();

            // Particle System 초기 데이터 저장
            ParticleSystem[] listParticle = gameObject.GetComponentsInChildren<ParticleSystem>();
            if ( listParticle.Length > 0 ) {
                for ( int i = 0 ; i < listParticle.Length ; ++i ) {
                    ParticleData pData = new ParticleData();
                    pData.m_fStartSpeed = listParticle[i].startSpeed;
                    pData.m_startSize = listParticle[i].startSize;
                    pData.m_gravityModifier = listParticle[i].gravityModifier;
                    m_particleData.Add(pData);
                }
            }

        }

        // A zero x scale marks the original as not yet captured, so it is read on the first enable
        // only.
        if ( vOriScale.x == 0 ) {
            vOriScale = transform.localScale;
        }

        SetScale();

        if ( m_objMesh.Count > 0 ) {
            MeshRanderSorting();
        }
    }

	// Use this for initialization
	void Start ()
    {
    }
    private void SetScale()
    {
        if ( alsoScaleGameobject ) {
            transform.localScale = new Vector3(vOriScale.x * particleMeshScale, vOriScale.y * particleMeshScale, vOriScale.z * particleMeshScale);
        }
       

        // Particle  Scale

        ParticleSystem[] listParticle = gameObject.GetComponentsInChildren<ParticleSystem>();
        int nCount = 0;
        if ( listParticle.Length > 0 ) {
            // nCount pairs each system with the entry cached at the same position, so the children
            // must have the same count and order as when cached; for example, startSize 0.5 with
            // scale 2 becomes 1.0.
            foreach (ParticleSystem particleObj in listParticle ) {

                // particle Speed Scale
                particleObj.startSpeed = m_particleData[nCount].m_fStartSpeed * particleMeshScale;

                // particle StartSize 
                particleObj.startSize = m_particleData[nCount].m_startSize * particleMeshScale;

                // particle Gravity Modifier
                particleObj.gravityModifier = m_particleData[nCount].m_gravityModifier * particleMeshScale;
                ++nCount;
            }
        }

       
    }

    private void MeshRanderSorting()
    {
        // m_nSortingOrder is a parallel list indexed like m_objMesh and must have at least as many
        // entries.
        for ( int i = 0 ; i < m_objMesh.Count ; ++i ) {
            m_objMesh[i].sortingOrder = m_nSortingOrder[i];
        }
    }

    public void SetSortingOrder( int nSortingOrder )
    {
        // Records the new order in every slot so a later enable reapplies it, but only assigns it
        // to renderers that are not null.
        for ( int i = 0 ; i < m_objMesh.Count ; ++i ) {
            m_nSortingOrder[i] = nSortingOrder;
            if ( m_objMesh[i] != null ) {
                m_objMesh[i].sortingOrder = m_nSortingOrder[i];
            }
        }
    }
}
