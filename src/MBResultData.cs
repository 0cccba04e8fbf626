/*
 * Snapshot of one player's end-of-game result, copied field by field from a chess man's end data
 * and profile when it is constructed. Later reads use these fields, not the chess man. The getters
 * add base and bonus amounts for gold and win points, while both EXP getters return the base
 * amount alone.
 */
using UnityEngine;

public class MBResultData
{
    public MB_CHESSMAN m_rank;

    public int nEarnEXP;                        // 획득 EXP
    public int nEarnPoint;                      // 획득 승률
    public int nEarnWinGold;                    // 획득 우승금

    public int nBonusEarnEXP;                    // 보너스 획득 EXP
    public int nBonusEarnPoint;                    // 보너스 승률
    public int nBonusEarnWinGold;                // 보너스 우승금
    public byte nBonusDiamond;                    // 보너스 다이아몬드
    public bool bEndDataBankrupt;                // 파산하여 나갔는지
    public bool bEndDataMVP;                    // MVP인지
    public bool bEndDataLine;                    // 라인 달성 보너스
    public bool bEndDataCarnival;                // 카니발 달성 보너스
    public bool bEndDataCombo;                    // 콤보 달성 보너스
    public byte byEndDataWinstreak;                // 연승 달성수
    public int lastScore;
    public byte diceWinPointSkill;
    public byte goldEvent;
    public byte expEvent;
    public byte cardType;
    public byte cardCnt;
    public byte basicTax;
    public int saleTax;

    public MBCharacterData CharacterData = new MBCharacterData();
    public int CharGrade = 0;
    public string m_strUserPicURL = string.Empty;

    public string   str_uid;
    public string   str_Name;           // 이름
    public bool     isAi;               // AI인지
    public int  nUserInfoIndex;     // id

    public MB_TEAM team;
    public MB_CHESSMAN order;

    /// <summary>
    /// Rank and end data are read from the chess man once, and nothing keeps these fields in step
    /// with it afterwards.
    /// </summary>
    public MBResultData(MBChessMan chessMan)
    {
        SMBChessManEndData chessEndData = chessMan.GetEndData();

        m_rank = chessMan.GetMyRank();

        nEarnEXP = chessEndData.nEarnEXP;
        nEarnPoint = chessEndData.nEarnPoint;
        nEarnWinGold = chessEndData.nEarnWinGold;
        nBonusEarnEXP = chessEndData.nBonusEarnEXP;
        nBonusEarnPoint = chessEndData.nBonusEarnPoint;
        nBonusEarnWinGold = chessEndData.nBonusEarnWinGold;
        nBonusDiamond = chessEndData.nBonusDiamond;
        bEndDataBankrupt = chessEndData.bEndDataBankrupt;
        bEndDataMVP = chessEndData.bEndDataMVP;
        bEndDataLine = chessEndData.bEndDataLine;
        bEndDataCarnival = chessEndData.bEndDataCarnival;
        bEndDataCombo = chessEndData.bEndDataCombo;
        byEndDataWinstreak = chessEndData.byEndDataWinstreak;
        lastScore = chessEndData.lastScore;
        diceWinPointSkill = chessEndData.diceWinPointSkill;
        goldEvent = chessEndData.goldEvent;
        expEvent = chessEndData.expEvent;
        cardType = chessEndData.cardType;
        cardCnt = chessEndData.cardCnt;
        basicTax = chessEndData.basicTax;
        saleTax = chessEndData.saleTax;

        // CharacterData is filled through CopyData into this object's own instance rather than
        // taking the chess man's reference.
        CharacterData.CopyData(chessMan.CharacterData);
        CharGrade = chessMan.CharGrade;
        m_strUserPicURL = chessMan.m_strUserPicURL;

        str_Name = chessMan.str_Name;
        isAi = chessMan.isAi;
        nUserInfoIndex = chessMan.nUserInfoIndex;
        str_uid = chessMan.str_uid;

		team = chessMan.e_Team;
		order = chessMan.e_Order;
    }

    public string GetEarnEXPStr()
    {
        if (nBonusEarnEXP == 0)
            return nEarnEXP.ToString();

        return nEarnEXP.ToString();
    }

    public int GetEarnEXP()
    {
        return nEarnEXP;
    }

    public string GetEarnGoldStr()
    {
        // Gold adds win gold and bonus win gold, e.g. 500 + 100 gives "600".
        return (nEarnWinGold + nBonusEarnWinGold).ToString();
    }

    public int GetEarnGold()
    {
        return nEarnWinGold + nBonusEarnWinGold;
    }

    public string GetWinPointStr()
    {
        // Adds base and bonus points and prefixes '+' only when the sum is positive: 12 + 3 gives
        // "+15", −5 gives "-5" and 0 gives "0".
        int num = nEarnPoint + nBonusEarnPoint;

        if (num > 0)
            return "+" + num.ToString();
        else
            return num.ToString();
    }

    public int GetWinPoint()
    {
        // Same sum as GetWinPointStr, unformatted.
        return nEarnPoint + nBonusEarnPoint;
    }

    public void Print()
    {
    }
}
