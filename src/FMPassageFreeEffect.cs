/*
 * Flies the effect along an arc in local space. SetPos fixes the start point. StartMove stores the
 * target and has iTween drive a value from 0 to 1 over 0.55 s with easeInQuart, calling
 * UpdateEffect on every step. Only x and y move; z stays at the start.
 */
using UnityEngine;

public class FMPassageFreeEffect : MonoBehaviour
{
    private Vector3         vOriPos;
    private Vector3         vTargetPos;

    public float            fDurationTime = 0.5f;

    public void SetPos(Vector3 vPos)
    {
        vOriPos = vPos;
        transform.localPosition = new Vector3(vOriPos.x, vOriPos.y, vOriPos.z);
    }


    public void StartMove(Vector3 vPos2, int nLinkNum = 1)
    {
        // Any value set in the Inspector is replaced by 0.55 s each time StartMove runs.
        fDurationTime = 0.55f;

        vTargetPos = vPos2;

        iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", 1, "easetype", iTween.EaseType.easeInQuart,
                                               "onupdate", "UpdateEffect", "time", this.fDurationTime));
    }


    void UpdateEffect(float _fValue)
    {
        float value = _fValue;
        float fAngle = 150;
        float fdis_x = value * (vTargetPos.x - vOriPos.x);
        float fdis_y = value * (vTargetPos.y - vOriPos.y);

        // The sine term is 0 at value 0 and 1 and peaks at 150 when value is 0.5. The effect
        // therefore leaves the start, rises 150 units above the straight line at the midpoint and
        // lands exactly on the target.
        float fnow_y = Mathf.Sin(Mathf.PI * value) * fAngle + fdis_y;
        transform.localPosition = new Vector3(vOriPos.x + fdis_x, vOriPos.y + fnow_y, vOriPos.z);
    }
}
