using UnityEngine;
using System.Collections.Generic;

public class MBIngameTutorialInfo
{
    public int                      nTutorialIndex;                     /// 활성화된 튜토리얼 번호, 0부터 시작
    /// <summary>
    /// Prices live only for the tutorial, keyed by land asset id, and are never saved.
    /// </summary>
    public Dictionary<int,double>   dicLandBuildingPrice = new Dictionary<int, double>();       /// key: MBLand의 에셋ID, value: 받을 변화된 젠트, 1회성이므로 저장 안함(튜토리얼시 캐쉬스킬사용 방지)
}
