using UnityEngine;
using FM;
using DG.Tweening;
public class FMComboMission
{
    /// <summary>
    /// Counts combo missions per chessman.
    /// </summary>
    public MB_CHESSMAN eOrder;
    public int nCnt;
}
