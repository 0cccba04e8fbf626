/*
 * Builds a 3D dice model under m_trans3DParent from a dice info object and prepares it for static
 * display. SetCardInfo removes any current model and loads the prefab named by the dice's
 * ready-animation file. If that load yields null, it loads a default dice prefab instead. Either
 * result goes through _ApplyDice3D, which activates the model, refreshes its shadow, sets its
 * layer and scale and switches off its particle objects.
 */
using UnityEngine;

public class MBDiceCard3D : MonoBehaviour
{
    // 3D 카드 포지션.
    public Transform m_trans3DParent;

    // 3D card.
    public GameObject m_obj3D;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public bool SetCardInfo(MBInfoDiceData objInfoDice)
    {
        if (objInfoDice == null)
            return false;

        // The previous model is destroyed immediately, so repeated calls keep only one model under
        // the parent.
        if (m_obj3D != null)
            DestroyImmediate(m_obj3D);

        // Card3D 리소스 로드.
        var strPath = MBResConst.dice_idle + "/" + objInfoDice.GetDiceData().m_strAniFileReady;

        // Card 3D 기본값 적용.
        m_obj3D = MBUtil.LoadPrefabInitTransform(strPath,
            m_trans3DParent.gameObject, true, false, false, 2);

        if (null == m_obj3D)
        {
            m_obj3D = MBUtil.LoadPrefabInitTransform(MBResConst.dice_idle + "/" + MBResConst.default_dice,
                                                     m_trans3DParent.gameObject, true, false, false, 2);

            _ApplyDice3D(m_obj3D);

            // Returns false even though the default model is shown, so callers can tell that the
            // requested prefab was not loaded.
            return false;
        }

        _ApplyDice3D(m_obj3D);

        return true;
    }

    void _ApplyDice3D(GameObject goDice3D)
    {
        if (goDice3D != null)
        {
            goDice3D.SetActive(true);
            var objDiceBase = goDice3D.GetComponent<MBDiceIdle>();
            if (objDiceBase != null)
                objDiceBase.UpdateShadow();

            MBUtil.SetLayerIncludeChild(goDice3D, 13);
            goDice3D.transform.localScale = Vector3.one * 50.0f;

            // Every child particle system's object is deactivated, leaving only the model visible.
            var pars = goDice3D.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < pars.Length; i++)
                pars[i].gameObject.SetActive(false);
        }
    }
}
