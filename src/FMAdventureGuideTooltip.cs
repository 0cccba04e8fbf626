/*
 * Guide tooltip holding title, description and scroll references; InitGuideTooltip simply calls
 * SetString.
 */
using UnityEngine;

public class FMAdventureGuideTooltip : MonoBehaviour
{
    public UILabel Title;
    public UILabel Description;
    public UIScrollView DescScroll;

    public void InitGuideTooltip()
    {
        SetString();
    }

    void SetString()
    {
    }
}
