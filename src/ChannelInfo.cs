/// <summary>
/// One money channel of the room design (FuncRoomServerChk "channel_info"): its level, display
/// order, buy-in range, the card and land buffs it gives, its safe money, whether lands without an
/// owner are skipped, and its name.
/// </summary>
public class ChannelInfo
{
    private eROOM_LEVEL m_eId;
    private int m_nSeq;
    private double m_dMin;
    private double m_dMax;
    private int m_nCardBuff;
    private int m_nLandBuff;
    private int m_nSafeMoney;
    private bool m_bNoOwnerLandSkip;
    private string m_strName;

    public ChannelInfo(eROOM_LEVEL eId, int nSeq, double dMin, double dMax, int nCardBuff, int nLandBuff, int nSafeMoney, bool bNoOwnerLandSkip, string strName)
    {
        m_eId = eId;
        m_nSeq = nSeq;
        m_dMin = dMin;
        m_dMax = dMax;
        m_nCardBuff = nCardBuff;
        m_nLandBuff = nLandBuff;
        m_nSafeMoney = nSafeMoney;
        m_bNoOwnerLandSkip = bNoOwnerLandSkip;
        m_strName = strName;
    }

    public eROOM_LEVEL ID { get { return m_eId; } }
    public int Seq { get { return m_nSeq; } }
    public double Min { get { return m_dMin; } }
    public double Max { get { return m_dMax; } }
    public int CardBuff { get { return m_nCardBuff; } }
    public bool NoOwnerLandSkip { get { return m_bNoOwnerLandSkip; } }
}
