/*
 * Pairs a chessman value with a count as a plain data record.
 */
using UnityEngine;
public class FMComboMission
{
    public MB_CHESSMAN eOrder;
    public int nCnt;
}
