/*
 * Holds nested data types for MBGamePlayManager: a reconnect snapshot, a score record, an AI delay
 * speed and a join state.
 */
using UnityEngine;
public partial class MBGamePlayManager
{
    public struct ReconnectStruct
    {
        public MB_CHESSMAN m_eOrder;
        /// <summary>
        /// A byte limits the remaining turn count to the range 0 to 255.
        /// </summary>
        public byte m_byRemainTurn;
        public double dLuckyMoney;
    }
    public struct FMScoreData
    {
        public int m_nScoreId;
        public int m_nMultiValue;
        public int m_nScoreValue;
    };
    public enum FM_AiDelayType
    {
        Default = 0,  // 기본속도.
        Speed = 1,  // 광속인 티켓을 사용하거나 캐쉬스킬써서 광속이면 여기로옴.
    }
    public enum FM_Join_State
    {
        Null = 0,
        Scene011 = 1,
        Scene012 = 2,
    }
}
