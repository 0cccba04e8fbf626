/*
 * Shows text in a clipped, scrollable NGUI panel. Update keeps the scroll view and scroll bar
 * panels drawn above the root panel. SetText sets the label, sizes its drag collider to the text
 * and scrolls back to the top.
 */
using UnityEngine;

public class MBScrollText : MonoBehaviour {

    public UIPanel          m_PanelRoot;
    public UIPanel          m_PanelScrollView;
    public UIPanel          m_PanelScrollBar;
    public GameObject       m_objText;
   
    // Update is called once per frame
    void Update ()
    {
        if( m_PanelRoot == null)
            return;

        // Only m_PanelRoot is null-checked. Whenever the root depth rises, both panels are raised
        // to root depth + 1 on the next frame.
        if (m_PanelScrollView.depth <= m_PanelRoot.depth)
            m_PanelScrollView.depth = m_PanelRoot.depth + 1;
        if (m_PanelScrollBar.depth <= m_PanelRoot.depth)
            m_PanelScrollBar.depth = m_PanelRoot.depth + 1;
    }

    public void SetText(string strText)
    {
        UILabel text = m_objText.GetComponent<UILabel>();
        text.text = strText;

        // collider set
        BoxCollider collide = m_objText.GetComponent<BoxCollider>();
        // Treats -drawingDimensions.y as the text height, centring the collider halfway down it.
        // The collider is made 20 units taller than the text and twice as wide as z.
        collide.center = new Vector3(0, text.drawingDimensions.y / 2, 0);
        collide.size = new Vector3(text.drawingDimensions.z * 2, -text.drawingDimensions.y + 20, 0);

        // Text 400 units tall or less gets no active collider, so it cannot be dragged.
        if (-text.drawingDimensions.y <= 400)
        {
            collide.enabled = false;
        }
        else
        {
            collide.enabled = true;
        }
    
        // auto  Move
        m_PanelScrollView.gameObject.transform.localPosition = new Vector3(m_PanelScrollView.gameObject.transform.localPosition.x, 0, m_PanelScrollView.gameObject.transform.localPosition.z);
        m_PanelScrollView.clipOffset = new Vector2(m_PanelScrollView.clipOffset.x, 0);

        m_PanelScrollView.gameObject.GetComponent<UIScrollView>().ResetPosition();
        m_PanelScrollView.gameObject.GetComponent<UIScrollView>().showScrollBars = UIScrollView.ShowCondition.OnlyIfNeeded;
    }
}
