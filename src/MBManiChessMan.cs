using UnityEngine;

/// <summary>
/// 매니 말 구조체
/// 게임서버에서 내려오는 정보를 클라이언트 정보로 저장한다.
/// </summary>

public struct SMBChessManEndData
{
    /// <summary>
    /// 경험치 earned before bonus
    /// </summary>
    public int nEarnEXP;  // 경험치
    public int nEarnPoint;//얻은 점수(기본점수)
    public int nEarnWinGold; // 얻은 승리금
    public int nBonusEarnEXP; // 새로운 경험치(헤택적용)
    public int nBonusEarnPoint; // 보너스 보상점수(혜택 적용)
    public int nBonusEarnWinGold; // 강화된 승리금 (혜택 적용)
    public byte nBonusDiamond; // 보석 보상
    public bool bEndDataBankrupt; // 파산여부
    public bool bEndDataMVP; // mvp로 선정되었는지 여부
    public bool bEndDataLine; // 라인값 가짐 여부
    public bool bEndDataCarnival; // 졸업여부
    public byte byDiceSkillGoldPerVal; // 주사위 스킬로 인해 올라간 비율
    public byte byDiceSkillExpPerVal;
    public bool bEndDataCombo;//복권콤보 발동여부
    public byte byEndDataWinstreak; // 연승 상태
    public int lastScore; // 최종 점수
    public byte diceWinPointSkill; // 주사위결과 승점 추가점수
    public byte goldEvent;
    public byte expEvent;
    public byte cardType;
    public byte cardCnt;
    public byte basicTax;
    public int saleTax;
    public int isVIP;
    public double dVIPGoldMtp;
    public int nVIPBDPack;

    /// <summary>
    /// Total win gold is the base plus the bonus amount.
    /// </summary>
    public string GetEarnGoldStr() { return (nEarnWinGold + nBonusEarnWinGold).ToString(); }
    /// <summary>
    /// Shows "base+bonus", e.g. 100+20, or just the base when there is no bonus.
    /// </summary>
    public string GetEarnPointStr()
    {
        if (nBonusEarnPoint == 0)
            return nEarnPoint.ToString();
        else
            return nEarnPoint.ToString() + "+" + nBonusEarnPoint.ToString();
    }

    /// <summary>
    /// Sum of base and bonus points; positive totals get a leading "+", zero and negative totals do
    /// not.
    /// </summary>
    public string GetWinPointStr() // 점수
    {
        var winPoint = nEarnPoint + nBonusEarnPoint;
        if (winPoint > 0)
            return "+" + winPoint.ToString();
        else
            return winPoint.ToString();
    }
    public string GetEarnEXPStr()
    {
        if (nBonusEarnEXP == 0)
            return nEarnEXP.ToString();
        else
            return nEarnEXP.ToString() + "+" + nBonusEarnEXP.ToString();
    }
};

public class PriceRiseInfo
{
    public int nLandID;
    public double dTransferMoney;
    public double dPassageMoney;
    public double dTotalMultiplePrice;
    public int nOrigMultiplePrice;
    public byte powercutState;
    public double dUIPassageMoney;
    public double dBuildingTotalMoney;
}

public class TweenGameStartParam
{
    public int nStep;
    public Vector3 oriPos;
}
