// Stands in for HighlightingSystem (outline/flash highlighting of 3D objects). Nothing is
// drawn: a highlightable object keeps whether it flashes and with which colours.
using UnityEngine;

// The highlighting state of one object.
public class HighlightableObject : MonoBehaviour
{
    private bool flashing;
    private Color flashingColorMin;
    private Color flashingColorMax;
    private float flashingFrequency;

    public void FlashingOn(Color color1, Color color2, float freq)
    {
        flashingColorMin = color1;
        flashingColorMax = color2;
        flashingFrequency = freq;
        flashing = true;
    }

    public void FlashingOff()
    {
        flashing = false;
    }
}

// Base for scripts that drive the highlighting of their object through ho.
public class HighlightingController : MonoBehaviour
{
    private HighlightableObject m_ho;

    // The object's highlightable part, added on first use.
    protected HighlightableObject ho
    {
        get
        {
            if (m_ho == null)
            {
                m_ho = gameObject.GetComponent<HighlightableObject>();
                if (m_ho == null)
                    m_ho = gameObject.AddComponent<HighlightableObject>();
            }
            return m_ho;
        }
    }
}
