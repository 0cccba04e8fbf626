/*
 * Builds the three lines of roulette entries that the simple roulette shows for a land.
 * StartSimpleRoulette picks the slot type and calls SetSlotReelData. SetSlotReelData clears the
 * slot selection fields, resolves the land, and rebuilds dicRouletteCard with empty "1line",
 * "2line" and "3line" lists. It then hands off to the normal builder or the tutorial builder. The
 * normal builder copies reel entries held in m_SlotReelDataInfo, reordered through GetLineSlotData
 * unless the land is a gold slot. The tutorial builder expands a template list from m_dicSlotData
 * into card ids derived from the land's nation and the player's deck. Both builders end by calling
 * SetSlotCardSetting and then clearing the land's gold flag.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class MBGamePlayManager : MonoBehaviour
{
    /// <summary>
    /// Chooses the slot type only from whose turn it is; bPlay is passed through unchanged to the
    /// builders and finally to SetSlotCardSetting.
    /// </summary>
    private void StartSimpleRoulette(bool bPlay)
    {
        MB_SlotType type = MB_SlotType.NORMAL;

        // Any turn that is not the local player's uses the MINI slot; the local player's own turn
        // keeps NORMAL.
        if (IsMyTurn() == false)
        {
            type = MB_SlotType.MINI;
        }

        // Recorded before the reels are built, so it is already in place when SetSlotReelData and
        // the SetSlotCardSetting call at its end run.
        m_eRouletteType = MB_ROULETTE_TYPE.SIMPLE;
        SetSlotReelData( type, bPlay );
    }

    /// <summary>
    /// Returns three lines with zero-based keys 0 to 2, each holding 13 entries picked from
    /// m_listLineReeldata[1] to [3] in a fixed order. Every source line must hold at least 13
    /// entries, since index 12 is read.
    /// </summary>
    public Dictionary<int, List<MBSlotReelData>> GetLineSlotData()
    {
        Dictionary<int, List<MBSlotReelData>> dic = new Dictionary<int, List<MBSlotReelData>>();

        for(int i = 0; i < 3; i++)
        {
            dic.Add( i, new List<MBSlotReelData>() );

            if( i == 0 )
            {
                dic[i].Add( m_SlotReelDataInfo.m_listLineReeldata[i + 1][12] );
                dic[i].Add( m_SlotReelDataInfo.m_listLineReeldata[i + 1][5] );
                dic[i].Add( m_SlotReelDataInfo.m_listLineReeldata[i + 1][0] );
                dic[i].Add( m_SlotReelDataInfo.m_listLineReeldata[i + 1][9] );
                dic[i].Add( m_SlotReelDataInfo.m_listLineReeldata[i + 1][6] );

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][1]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][10]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][7]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][2]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][11]);

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][8]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][3]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][4]);
            }
            else if(i == 1)
            {
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][9]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][6]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][1]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][10]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][7]);

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][2]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][11]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][8]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][3]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][4]);

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][12]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][5]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][0]);
            }
            else if(i == 2)
            {
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][10]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][7]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][2]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][11]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][8]);

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][3]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][4]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][12]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][5]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][0]);

                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][9]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][6]);
                dic[i].Add(m_SlotReelDataInfo.m_listLineReeldata[i + 1][1]);
            }
        }

        // The result always has exactly three keys and 13 entries per key; entries are the same
        // objects as in m_listLineReeldata.
        return dic;
    }

    /// <summary>
    /// Fills dicRouletteCard from the reel data and requires its three line keys to exist already,
    /// as SetSlotReelData guarantees. A normal land takes its lines from GetLineSlotData in
    /// reordered form. A gold slot land reads them in stored order and marks each entry with
    /// m_bGoldKeyLand.
    /// </summary>
    public void SetReelDataCardNoraml( MBLand obj_Land, MB_SlotType e_type, bool bPlay )
    {
        int nCurLine = 0;

        // nMaxLine bounds only the gold slot branch; the normal branch loops over the dictionary
        // count, which GetLineSlotData always makes three.
        int nMaxLine = 3;

        if (obj_Land.m_bGoldSlot == false)
        {
            Dictionary<int, List<MBSlotReelData>> dicCardData = GetLineSlotData();

            // nLine is zero-based to match the GetLineSlotData keys; nCurLine is the one-based
            // number stored on the entry and used to pick its "Nline" list.
            for (int nLine = 0; nLine < dicCardData.Count; nLine++)
            {
                nCurLine = nLine + 1;

                for (int nIndex = 0; nIndex < dicCardData[nLine].Count; nIndex++)
                {
                    MBSimpleRouletteData sData = new MBSimpleRouletteData();

                    MBSlotReelData cardInfo = dicCardData[nLine][nIndex];

                    // A user or landmark entry with value 0 carries no card and is dropped, so a
                    // line's list can hold fewer than 13 entries.
                    if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD && cardInfo.nValue == 0)
                    {
                        continue;
                    }
                    else if (cardInfo.eType == MB_SLOT_REEL_TYPE.LANDMARK_CARD && cardInfo.nValue == 0)
                    {
                        continue;
                    }

                    sData.m_nLineNum = nCurLine;
                    sData.m_nCardType = (int)cardInfo.eType;
                    sData.m_nValue = cardInfo.nValue;

                    // Flags are reset per entry and then set from the card type and the buff list
                    // below.
                    sData.m_bBuff = false;
                    sData.m_bLandMark = false;
                    sData.m_bSelect = false;

                    sData.m_bGoldKeyLand = false;
                    sData.m_bHaveLandmark = false;

                    // Chance, super, villa, BD, hotel, user and landmark entries get an MBCard;
                    // any other reel type keeps bBuilding false and carries only its type and
                    // value.
                    bool bBuilding = false;

                    switch (cardInfo.eType)
                    {
                        case MB_SLOT_REEL_TYPE.CHANCE_CARD:
                        case MB_SLOT_REEL_TYPE.SUPER_CARD:
                        case MB_SLOT_REEL_TYPE.VILLA_CARD:
                        case MB_SLOT_REEL_TYPE.BD_CARD:
                        case MB_SLOT_REEL_TYPE.HOTEL_CARD:
                            bBuilding = true;
                            break;

                        case MB_SLOT_REEL_TYPE.USER_CARD:
                        case MB_SLOT_REEL_TYPE.LANDMARK_CARD:
                            // Both user and landmark cards count as landmarks for display; only a
                            // user card also sets m_bHaveLandmark.
                            sData.m_bLandMark = true;
                            if(cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD)
                            {
                                sData.m_bHaveLandmark = true;
                            }
                            bBuilding = true;
                            break;
                    }

                    if(bBuilding)
                    {
                        MBCard card = new MBCard();
                        // The reel value is used directly as the card index here, unlike the
                        // tutorial path, which derives ids.
                        card.SetData(GetCardInfoByIdx(cardInfo.nValue));
                        if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD)
                        {
                            // Reel grades start at 1 while MB_CARD_GRADE is cast from 0: an nGrade
                            // of 3 becomes enum value 2. Only user cards take the reel grade.
                            card.m_eGrade = (MB_CARD_GRADE)(cardInfo.nGrade - 1);
                        }
                        sData.m_cardInfo = card;
                    }

                    sData.m_bBuildingCard = bBuilding;

                    int nBuffCardId = 0;

                    // The buff flag is set when any id in the land's m_listCardBuffId equals the
                    // entry value; a repeated id only sets it again.
                    for (int idx = 0; idx < obj_Land.m_listCardBuffId.Count; idx++)
                    {
                        nBuffCardId = obj_Land.m_listCardBuffId[idx];
                        if (nBuffCardId == cardInfo.nValue)
                        {
                            sData.m_bBuff = true;
                        }
                    }

                    // The line number selects the target list; the Dictionary indexer throws
                    // KeyNotFoundException if SetSlotReelData has not added these keys.
                    switch (nCurLine)
                    {
                        case 1:
                            {
                                dicRouletteCard["1line"].Add(sData);
                            }
                            break;

                        case 2:
                            {
                                dicRouletteCard["2line"].Add(sData);
                            }
                            break;

                        case 3:
                            {
                                dicRouletteCard["3line"].Add(sData);
                            }
                            break;
                    }
                }
            }
        }
        else
        {
            // The gold slot path skips the GetLineSlotData reordering and walks each stored line
            // over its full Count, whatever its length.
            for (int nLine = 0; nLine < nMaxLine; nLine++)
            {
                nCurLine = nLine + 1;

                for (int nIndex = 0; nIndex < m_SlotReelDataInfo.m_listLineReeldata[nCurLine].Count; nIndex++)
                {
                    MBSimpleRouletteData sData = new MBSimpleRouletteData();
                    // Every entry built on a gold slot land is marked as a gold key land,
                    // including entries later dropped by the value-0 check.
                    sData.m_bGoldKeyLand = true;

                    MBSlotReelData cardInfo = m_SlotReelDataInfo.m_listLineReeldata[nCurLine][nIndex];

                    if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD && cardInfo.nValue == 0)
                    {
                        continue;
                    }
                    else if (cardInfo.eType == MB_SLOT_REEL_TYPE.LANDMARK_CARD && cardInfo.nValue == 0)
                    {
                        continue;
                    }

                    sData.m_nLineNum = nCurLine;
                    sData.m_nCardType = (int)cardInfo.eType;
                    sData.m_nValue = cardInfo.nValue;

                    sData.m_bBuff = false;
                    sData.m_bLandMark = false;
                    sData.m_bSelect = false;

                    bool bBuilding = false;

                    switch (cardInfo.eType)
                    {
                        case MB_SLOT_REEL_TYPE.CHANCE_CARD:
                        case MB_SLOT_REEL_TYPE.SUPER_CARD:
                        case MB_SLOT_REEL_TYPE.VILLA_CARD:
                        case MB_SLOT_REEL_TYPE.BD_CARD:
                        case MB_SLOT_REEL_TYPE.HOTEL_CARD:
                            bBuilding = true;
                            break;

                        case MB_SLOT_REEL_TYPE.USER_CARD:
                        case MB_SLOT_REEL_TYPE.LANDMARK_CARD:
                            sData.m_bLandMark = true;
                            bBuilding = true;
                            if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD)
                            {
                                sData.m_bHaveLandmark = true;
                            }
                            break;
                    }

                    if (bBuilding)
                    {
                        MBCard card = new MBCard();
                        card.SetData(GetCardInfoByIdx(cardInfo.nValue));

                        if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD)
                        {
                            card.m_eGrade = (MB_CARD_GRADE)(cardInfo.nGrade - 1);
                        }

                        sData.m_cardInfo = card;
                    }

                    sData.m_bBuildingCard = bBuilding;

                    int nBuffCardId = 0;

                    for (int idx = 0; idx < obj_Land.m_listCardBuffId.Count; idx++)
                    {
                        nBuffCardId = obj_Land.m_listCardBuffId[idx];
                        if (nBuffCardId == cardInfo.nValue)
                        {
                            sData.m_bBuff = true;
                        }
                    }

                    switch (nCurLine)
                    {
                        case 1:
                            {
                                dicRouletteCard["1line"].Add(sData);
                            }
                            break;

                        case 2:
                            {
                                dicRouletteCard["2line"].Add(sData);
                            }
                            break;

                        case 3:
                            {
                                dicRouletteCard["3line"].Add(sData);
                            }
                            break;
                    }
                }
            }
        }

        // Runs after all three lists are filled and still receives the gold flag. The flag is
        // cleared only afterwards, so the next build on this land takes the normal path unless the
        // flag is set again.
        SetSlotCardSetting(e_type, bPlay, obj_Land.m_bGoldSlot);
        obj_Land.m_bGoldSlot = false;
    }

    /// <summary>
    /// Tutorial builder that reads the same template list from m_dicSlotData for all three lines.
    /// Deck slot n supplies the user card for line n + 1, and every other card id comes from the
    /// land's nation. It fills the same dicRouletteCard lists and ends like the normal builder.
    /// </summary>
    public void SetReelDataCardTutorial(MBLand obj_Land, MB_SlotType e_type, bool bPlay)
    {
        MBInGameOtherUserCardInfo userCardInfo = null;

        // The chess man's e_Order is matched against nOrder to find the player's in-game card
        // info.
        MBChessMan chessMan = GetCurrentChessMan();

        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            chessMan = GetCurrentChessMan();
        }

        // Scans every in-game user card info; if several share the chess man's order, the last one
        // found wins.
        for (int i = 0; i < MBUserInfo.Instance.listInGameUserCard.Count; i++)
        {
            if (MBUserInfo.Instance.listInGameUserCard[i].nOrder == (int)chessMan.e_Order)
            {
                userCardInfo = MBUserInfo.Instance.listInGameUserCard[i];
            }
        }

        // Both arrays are indexed by deck number, one slot per line; an id of 0 means that line
        // has no deck card.
        int[] arrBdCardId = new int[3] { 0, 0, 0 };
        int[] arrBdCardGrade = new int[3] { 0, 0, 0 };

        if (userCardInfo != null)
        {
            for (int i = 0; i < userCardInfo.listBdInfo.Count; i++)
            {
                MBInGameOtherUserCardInfo.MBInGameOtherUserBdInfo bdInfo = userCardInfo.listBdInfo[i];
                int nBdCardId = bdInfo.nCardID;

                for (int j = 0; j < MBCard.s_listCard.Count; ++j)
                {
                    // A deck card is kept only if s_listCard has that id with the land's nation.
                    // nDeckNum must be 0, 1 or 2, or the array write throws
                    // IndexOutOfRangeException.
                    if (nBdCardId == MBCard.s_listCard[j].m_nId && MBCard.s_listCard[j].m_objNation.m_eNation == obj_Land.obj_LandData.m_objNation.m_eNation)
                    {
                        arrBdCardId[bdInfo.nDeckNum] = nBdCardId;
                        arrBdCardGrade[bdInfo.nDeckNum] = bdInfo.nCardGrade;
                        break;
                    }
                }
            }
        }

        int nCurLine = 0;

        int nCardId = 0;
        int nCardGrade = 0;
        int nLineLength = 3;
        bool bHaveCard = false;

        // During the in-game tutorial all three slots are overwritten with the fixed ids and
        // grades from m_slotDataArr, whatever the deck lookup found.
        if (MBTutorialManager.Instance().IsIngameTutorial)
        {
            arrBdCardId[0] = m_slotDataArr.m_cardIdArr[0];
            arrBdCardGrade[0] = m_slotDataArr.m_cardGradeArr[0];
            arrBdCardId[1] = m_slotDataArr.m_cardIdArr[1];
            arrBdCardGrade[1] = m_slotDataArr.m_cardGradeArr[1];
            arrBdCardId[2] = m_slotDataArr.m_cardIdArr[2];
            arrBdCardGrade[2] = m_slotDataArr.m_cardGradeArr[2];
        }

        // bHaveCard becomes true if any slot holds a card; it decides below whether landmark
        // entries appear on any line.
        for (int i = 0; i < arrBdCardId.Length; i++)
        {
            if (arrBdCardId[i] != 0)
            {
                bHaveCard = true;
            }
        }

        string type = string.Empty;

        // Selects the template list in m_dicSlotData: "bonus" for a gold slot land, "normal"
        // otherwise.
        if (obj_Land.m_bGoldSlot)
        {
            type = "bonus";
        }
        else
        {
            type = "normal";
        }

        // Derived ids are nStartId + nation × 100 + a per-type slot id; with a nation enum value
        // of 3, a villa becomes 80000 + 300 + 99 = 80399.
        int nStartId = 80000;

        int nNationId = (int)obj_Land.obj_LandData.m_objNation.m_eNation * 100;
        int nSlotId = 0;
        // Every line walks the same template list; only the skipped entries and the user card's id
        // and grade differ from line to line.
        for (int nLine = 0; nLine < nLineLength; nLine++)
        {
            nCurLine = nLine + 1;

            for (int nIndex = 0; nIndex < m_dicSlotData[type].Count; nIndex++)
            {
                MBSimpleRouletteData sData = new MBSimpleRouletteData();
                MBSlotReelData cardInfo = m_dicSlotData[type][nIndex];

                if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD && arrBdCardId[nLine] == 0)
                {
                    continue;
                }
                else if (cardInfo.eType == MB_SLOT_REEL_TYPE.LANDMARK_CARD && bHaveCard == true)
                {
                    continue;
                }


                sData.m_nLineNum = nCurLine;
                sData.m_nCardType = (int)cardInfo.eType;
                sData.m_nValue = cardInfo.nValue;

                sData.m_bBuff = false;
                sData.m_bLandMark = false;
                sData.m_bHaveLandmark = false;
                sData.m_bSelect = false;

                bool bBuilding = false;

                switch (cardInfo.eType)
                {
                    case MB_SLOT_REEL_TYPE.USER_CARD:
                        // The skip above already ensures this slot holds a card, so the line's
                        // deck id and grade are always taken here.
                        if (arrBdCardId[nLine] != 0)
                        {
                            nCardId = arrBdCardId[nLine];
                            nCardGrade = arrBdCardGrade[nLine];
                        }
                        sData.m_bLandMark = true;
                        sData.m_bHaveLandmark = true;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.CHANCE_CARD:
                        nSlotId = 95;
                        nCardId = nStartId + nNationId + nSlotId;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.SUPER_CARD:
                        // The super card uses one fixed id for every nation instead of the derived
                        // form.
                        nCardId = 80296;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.VILLA_CARD:
                        nSlotId = 99;
                        nCardId = nStartId + nNationId + nSlotId;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.BD_CARD:
                        nSlotId = 98;
                        nCardId = nStartId + nNationId + nSlotId;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.HOTEL_CARD:
                        nSlotId = 97;
                        nCardId = nStartId + nNationId + nSlotId;
                        bBuilding = true;
                        break;

                    case MB_SLOT_REEL_TYPE.LANDMARK_CARD:
                        nSlotId = 96;
                        nCardId = nStartId + nNationId + nSlotId;
                        sData.m_bLandMark = true;
                        bBuilding = true;
                        break;
                }


                if (bBuilding)
                {
                    // For card-bearing entries the template value is replaced by the derived id;
                    // other entries keep the template value.
                    sData.m_nValue = nCardId;

                    MBCard card = new MBCard();
                    card.SetData(GetCardInfoByIdx(nCardId));


                    if (cardInfo.eType == MB_SLOT_REEL_TYPE.USER_CARD)
                    {
                        // nCardGrade is set only in the USER_CARD case, from the line's deck slot;
                        // 1 maps to enum value 0, as in the normal builder.
                        card.m_eGrade = (MB_CARD_GRADE)(nCardGrade - 1);
                    }

                    sData.m_cardInfo = card;
                }

                sData.m_bBuildingCard = bBuilding;

                int nBuffCardId = 0;

                // Buff matching compares against nCardId, the derived id, rather than the template
                // value stored in cardInfo.
                for (int idx = 0; idx < obj_Land.m_listCardBuffId.Count; idx++)
                {
                    nBuffCardId = obj_Land.m_listCardBuffId[idx];
                    if (nBuffCardId == nCardId)
                    {
                        sData.m_bBuff = true;
                    }
                }

                switch (nCurLine)
                {
                    case 1:
                        {
                            dicRouletteCard["1line"].Add(sData);
                        }
                        break;

                    case 2:
                        {
                            dicRouletteCard["2line"].Add(sData);
                        }
                        break;

                    case 3:
                        {
                            dicRouletteCard["3line"].Add(sData);
                        }
                        break;
                }
            }
        }

        // Finishes like the normal builder: the gold flag is passed on, then cleared on the land.
        SetSlotCardSetting(e_type, bPlay, obj_Land.m_bGoldSlot);
        obj_Land.m_bGoldSlot = false;
    }

    /// <summary>
    /// Prepares a fresh reel build: clears the slot selection, resolves the land, and resets the
    /// three line lists before dispatching to the matching builder.
    /// </summary>
    public void SetSlotReelData(MB_SlotType e_type, bool bPlay)
    {
        // Both values are set to -1 on the singleton before building, so no slot order or land
        // from an earlier spin stays selected.
        Instance().m_nSlotOrder = -1;
        Instance().m_nSlotLandId = -1;

        // The current land is used only during the in-game tutorial; otherwise it is replaced by
        // the land whose id the reel data carries.
        MBLand obj_Land = MBLandManager.Instance().GetCurrentLand(false);

        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            obj_Land = MBLandManager.Instance().GetLandById(m_SlotReelDataInfo.m_nLandId);
        }

        // A reused dictionary is cleared before the three keys are added again, since
        // Dictionary.Add throws ArgumentException on a key that already exists.
        if (dicRouletteCard == null)
        {
            dicRouletteCard = new Dictionary<string, List<MBSimpleRouletteData>>();
        }
        else
        {
            dicRouletteCard.Clear();
        }

        dicRouletteCard.Add("1line", new List<MBSimpleRouletteData>());
        dicRouletteCard.Add("2line", new List<MBSimpleRouletteData>());
        dicRouletteCard.Add("3line", new List<MBSimpleRouletteData>());

        // The tutorial flag is read again here; it picks the same branch as the land lookup above.
        if (MBTutorialManager.Instance().IsIngameTutorial == false)
        {
            SetReelDataCardNoraml(obj_Land, e_type, bPlay);
        }
        else
        {
            SetReelDataCardTutorial(obj_Land, e_type, bPlay);
        }
    }
}
