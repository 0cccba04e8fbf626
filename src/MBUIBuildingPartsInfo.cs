/*
 * Shows a parts card's count as a count label and a "/max" label, hiding the whole root when there
 * is no card or it isn't a parts card.
 */
using UnityEngine;

public class MBUIBuildingPartsInfo : MonoBehaviour
{
    public GameObject objRoot = null;

    public UILabel labelCount = null;
    public UILabel labelMaxCount = null;

    public MBUIBuildingPartsInfo()
    {
    }

    public void UpdateInfo(MBInfoCard buildingInfo)
    {
        if (buildingInfo == null)
        {
            objRoot.SetActive(false);
            return;
        }

        if (!buildingInfo.isPartsCard)
        {
            objRoot.SetActive(false);
            return;
        }

        if (labelCount != null)
        {
            labelCount.text = buildingInfo.partsCount.ToString();
        }

        if (labelMaxCount != null)
        {
            labelMaxCount.text = "/" + buildingInfo.partsMaxCount.ToString();
        }

        objRoot.SetActive(true);
    }

    /// <summary>
    /// Sets both labels, for example 3 and 10 give "3" and "/10", without changing the root's
    /// visibility.
    /// </summary>
    public void SetPartsCount(int count, int maxCount)
    {
        if (labelCount != null)
        {
            labelCount.text = count.ToString();
        }

        if (labelMaxCount != null)
        {
            labelMaxCount.text = "/" + maxCount.ToString();
        }
    }
}
