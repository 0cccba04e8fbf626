/*
 * Holds one displayed result card's object, card info and info-frame object.
 */
using UnityEngine;

public class MBResultSlotData
{
    public GameObject m_objCard;
    public MBInfoCard m_cardInfo;
    public GameObject m_objInfoFrame;
}
