
// <summary>
// 아이템 결과 패킷 처리
// </summary>
public class RcvRoomBuyItem
{
    public int nItemID; // 아이템 ID
    public bool bBuy; // 구매 여부
    /// <summary>
    /// Separate from bBuy, which only says whether a purchase was made.
    /// </summary>
    public bool bResult; // 구매 성공(에러코드)
    public int byRandomIdx; // 아이템 위치(등장 등차)
    
}
