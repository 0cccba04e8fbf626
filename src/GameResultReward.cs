using UnityEngine;
/// <summary>
/// 게임팡 결과창에서 얻은 상자들, 별
/// </summary>

public class GameResultReward
{
    public byte byCardType = 0; // 미니카드를 얻었을때 어떤걸 가져왔는지 서버 타입
    public int nOrder;
    public int nDataID;
    public int nAmount;
    public bool bSelected;
    public MB_REWARD_TYPE emType;
    public MBInfoCard infoCard; 

    /// <summary>
    /// Every field keeps its default (0, false or null) until assigned.
    /// </summary>
    public GameResultReward()
    {
        
    }

  
}
