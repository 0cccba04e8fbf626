using UnityEngine;

public class PopUpEventSet : MonoBehaviour
{
    public GameObject m_root;

    void Start()
    {
        // 팝업은 무조건 레이어 변경 해줌.
        MBUtil.SetLayerIncludeChild(this.gameObject, 10);
    }

    void OnEnable()
    {
        // 등장 연출.
        m_root.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        iTween.ScaleTo(m_root, iTween.Hash("scale", new Vector3(1f, 1f, 1f), "time", 0.1f, "easetype", iTween.EaseType.easeOutSine, "islocal", true));
    }

    void OnDisable()
    {
        // Tweens cannot run while inactive, so disabling destroys the popup directly.
        DestoryObj();
    }

    public void Close()
    {
        // On finishing, DestoryObj is called by name on this object; renaming the method breaks
        // the close.
        iTween.ScaleTo(m_root, iTween.Hash("scale", new Vector3(0.01f, 0.01f, 0.01f), "time", 0.1f, "easetype", iTween.EaseType.easeOutSine, "oncomplete", "DestoryObj", "oncompletetarget", this.gameObject, "islocal", true));
    }

    void DestoryObj()
    {
        Destroy(this.gameObject);
    }
}
