/*
 * Shows exactly one of two mode panels: true shows the origin mode, false shows the speed mode.
 * Back and close both call CloseStart.
 */
using UnityEngine;

public class FMMatchGuidePopup : MBPopupLayer
{
    [Header("FMMatchGuidePopup")]
    public GameObject OriginModeObj;
    public GameObject SpeedModeObj;

    public void InitMatchGuide(bool _bOrigin)
    {
        OriginModeObj.SetActive(_bOrigin);
        SpeedModeObj.SetActive(!_bOrigin);
    }

    public override void OnClickedBackKey()
    {
        OnClickClose();
    }

    public void OnClickClose()
    {
        base.CloseStart();
    }
}
