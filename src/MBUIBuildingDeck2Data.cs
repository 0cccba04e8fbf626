//-----------------------------------------------
//  [건물덱]의 State.
//-----------------------------------------------
public class MBUIBuildingDeck2Data
{
    public System.Collections.Generic.List<MBInfoCard> m_listNationCard;                    // 전체 카드 리스트.
    public System.Collections.Generic.List<MBInfoCard> m_listDontHaveCard;                  // 갖고있지 않은 카드 리스트.
    
    public System.Collections.Generic.List<MBInfoCard> m_buildingCards;                             // [현재 선택한 건물덱]에 들어간 카드 리스트.
    /// <summary>
    /// Starting value of the building deck's inventory card count.
    /// </summary>
    public int m_nInvenCardCount;                     //건물덱 인벤토리 카드의 초기값.
}
