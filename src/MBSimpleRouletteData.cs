/*
 * Plain data holder for one roulette entry: its card, line, type, value, and selection, buff and
 * land flags.
 */
using UnityEngine;

public class MBSimpleRouletteData
{
    public MBCard m_cardInfo;
    public int m_nLineNum;
    public int m_nCardType;

    public int m_nValue;
    public bool m_bSelect;
    public bool m_bBuff;
    public bool m_bHaveLandmark;
    public bool m_bLandMark;
    public bool m_bBuildingCard;
    public bool m_bGoldKeyLand;
}
