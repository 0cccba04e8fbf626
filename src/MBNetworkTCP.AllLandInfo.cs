/*
 * Decodes the server packets that rebuild a running board after a start, retry or reconnect, and
 * sends the bonus reward, item purchase, repurchase and destroy requests. Each receive handler
 * reads byte_Body in strict order through one cursor passed by ref, so the order of reads is the
 * wire layout. RecvGameAllLandInfo and ReGameStart fill shared state: m_dicAddLandChessman,
 * m_reconnectStruct.dLuckyMoney, and the bank, airport and tax owners on MBLandManager.
 * RecvGameAllLandInfoDeTail reads that state when it applies each land, so the info packet is
 * expected before the detail packet. The MBGlobal ReGameStart flag sends both receive paths to
 * their restart handlers.
 */
using System;
using System.Collections.Generic;

using System.Net.Sockets;


public partial class MBNetworkTCP
{
    /// <summary>
    /// Applies the per-land detail record to each land object: data, event type, prices,
    /// multipliers, owner, event buildings, card buildings, alliance combo and extra multipliers.
    /// After the land loop it reads optional trailing blocks: an alliance list gated by
    /// RoomSerVersion, and a mission value list when ISNewRule is off. When the retry flag is 3, it
    /// replays the piece placement stored by the info handler and runs the scene at a raised time
    /// scale for a short while.
    /// </summary>
    public static void RecvGameAllLandInfoDeTail(MBTcpPacket obj_Packet)
    {
        // A null packet returns before any state changes.
        if (obj_Packet == null)
        {
            return;
        }

        // Shared read cursor. Each MBUtil.GetX call advances it by the width it read, so adding,
        // removing or reordering one read shifts every field after it.
        int nIdx = 0;

        // In restart mode the whole packet goes to RecvReGameAllLandInfoDeTail, and this handler
        // reads nothing itself.
        if (MBGlobal.Instance().ReGameStart == true)
        {
            RecvReGameAllLandInfoDeTail(obj_Packet);
            return;
        }

        //리시브 순서
        //1. 땅이 몇개 정보가 왔던지 - 보유하고 있는 땅이 땅의 개수
        //2. 보유하고 있는 땅의 개수의 땅 인덱스
        //3. 땅에 건물 정보

        int bRetryGameFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);       //0 : 처음 게임 시작 1 : 동계 올림픽 팝업 출력 이후 다시 땅 정보 수신

        // The count is a single byte, so a packet carries at most 255 land records. With zero
        // records the loop is skipped and reading goes straight to the trailing blocks.
        int nLandCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        byte m_id;
        byte m_byInt1;
        byte m_byInt2;
        MBLand land = null;
        // Each record is read in this order: data byte, id byte, event type byte, three Int64
        // values (buy, transfer, passage), two Int32 multipliers, an Int64 building total, an
        // owner byte, the building list, an ally byte, six Int32 multiplier values, and two Int32
        // special values.
        for (int i = 0; i < nLandCount; ++i)
        {
            m_byInt1 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            m_byInt2 = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // The land id comes from the second byte. The first byte goes to SetLandData.
            m_id = m_byInt2;
            int land_event_type = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            // The id has to resolve to an existing land, because the result is used straight away
            // with no null check.
            land = MBLandManager.Instance().GetLandById(m_id);
            land.SetLandData(m_byInt1);
            land.SetLandEventType(land_event_type);

            long purchase_price = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);

            land.obj_LandData.d_PriceBuy = purchase_price;

            land.SetLandTransferPrice(MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx));

            // The passage money arrives as a 64-bit integer and is widened to double before it is
            // stored.
            double passageMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);
            land.SetPassageMoney(passageMoney, true);

            // The server sends this multiplier scaled by 100. For example, 250 becomes 2.5. The
            // next Int32 is stored unscaled in m_nOriginalMultipleValue.
            double originalMultipleValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            originalMultipleValue /= 100d;
            land.SetTotalMultiplePrice(originalMultipleValue, true);

            land.m_nOriginalMultipleValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            land.SetBuildingTotalMoney(MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx));

            // Festival lands get the FESTIVAL open type and are added to l_LandOpened. Bank lands
            // keep their current open type. Every other land gets START_OPEN.
            if (land.e_LandEventType == MB_LAND_EVENT_TYPE.FESTIVAL)
            {
                land.e_OpenType = MB_LAND_OPEN_TYPE.FESTIVAL;
                MBGamePlayManager.Instance().l_LandOpened.Add(land);
            }
            else if (land.e_LandEventType != MB_LAND_EVENT_TYPE.BANK)
            {
                land.e_OpenType = MB_LAND_OPEN_TYPE.START_OPEN;
            }

            land.DirectOpenLand();

            land.bln_Opened = true;

            // Both MB_CHESSMAN.NULL and 255 mean "no owner" for the ownership change below.
            MB_CHESSMAN eChessMan = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            // Outside competition, any land with a real owner changes owner. In competition, the
            // land with id 24, bank lands and tax refund lands are left out here, because their
            // owners are set in the event branches below.
            if (MBGlobal.Instance().IsCompetition == false)
            {
                if (eChessMan != MB_CHESSMAN.NULL && eChessMan != (MB_CHESSMAN)255)
                {
                    land.ChangeOwner(eChessMan, true);
                }
            }
            else
            {
                //랜드 건물에 대한 내부 이벤트를 처리하기 위해섯 컴피티션인 경우엔 랜드 
                //강제 변경을
                if (land.n_Id != 24 &&
                    land.e_LandEventType != MB_LAND_EVENT_TYPE.BANK &&
                    land.e_LandEventType != MB_LAND_EVENT_TYPE.TAXREFUND &&
                    eChessMan != MB_CHESSMAN.NULL && eChessMan != (MB_CHESSMAN)255)
                {
                    land.ChangeOwner(eChessMan, true);
                }
            }

            // Bank lands map 255 to NULL, then create their event building. If the info packet set
            // no BankOrder, the per-land owner byte is passed to ChangeBank. Otherwise BankOrder
            // wins through EventChangeOwner.
            if (land.e_LandEventType == MB_LAND_EVENT_TYPE.BANK)
            {
                if (eChessMan == (MB_CHESSMAN)255)
                {
                    eChessMan = MB_CHESSMAN.NULL;
                }

                land.CreateEventBuilding();

                if (MBLandManager.Instance().BankOrder == MB_CHESSMAN.NULL)
                {
                    if (eChessMan != MB_CHESSMAN.NULL)
                    {
                        land.ChangeBank(eChessMan);
                    }
                }
                else
                {
                    land.EventChangeOwner(MBLandManager.Instance().BankOrder, 0, 0);
                }

                land.DirectOpenLand();
            }
            else if (land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXPAMENT)
            {
                // Tax payment lands only get their event building and are reopened. No owner is
                // applied.
                land.CreateEventBuilding();
                land.DirectOpenLand();
            }
            else if (land.e_LandEventType == MB_LAND_EVENT_TYPE.TAXREFUND)
            {
                // The lucky money comes from m_reconnectStruct, which the info handler filled. It
                // is also mirrored into LuckyMoney on the land manager.
                double luckymoney = MBGamePlayManager.Instance().m_reconnectStruct.dLuckyMoney;

                MBLandManager.Instance().LuckyMoney = luckymoney;

                // The tax panel is built once, on the first pass while LandPanel is null. Later
                // passes show the existing panel again and reset its text.
                if (MBLandManager.Instance().LandPanel == null)
                {
                    MBLandManager.Instance().TaxPanelMake(land, luckymoney);
                }
                else
                {
                    MBLandManager.Instance().TaxPanelView(true);
                    MBLandManager.Instance().TaxSetText(luckymoney, 0f);
                }

                land.CreateEventBuilding();

                // TaxOrder stays NULL unless the info packet carried a value other than 255. In
                // that case the refund land is reassigned to that piece.
                if (MBLandManager.Instance().TaxOrder != MB_CHESSMAN.NULL)
                {
                    land.EventChangeOwner(MBLandManager.Instance().TaxOrder, 0, 0);
                }

                land.DirectOpenLand();
            }
            else if (land.n_Id == 24)
            {
                // The land with id 24 takes its owner and owner type from the airport values that
                // the info handler stored.
                if (MBLandManager.Instance().AirPortOrder != MB_CHESSMAN.NULL)
                {
                    land.EventChangeOwner(MBLandManager.Instance().AirPortOrder, MBLandManager.Instance().nAirPortOwnerType, 0);
                }
            }

            // Each building record is an Int32 card id, an owner byte, a level byte, a grade byte
            // and an Int64 price. The price fills both m_basePrice and m_totalPrice.
            byte building_num = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            for (int j = 0; j < building_num; ++j)
            {
                MBInfoCard info_card = new MBInfoCard();
                info_card.m_nId = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
                MB_CHESSMAN e_by_obj_order = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                info_card.m_nLevel = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                info_card.UseDefaultGrade = true;
                // The grade is 1-based on the wire and the enum is 0-based. For example, a byte of
                // 3 becomes (MB_CARD_GRADE)2.
                info_card.grade = ((MB_CARD_GRADE)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) - 1);
                info_card.m_basePrice = (info_card.m_totalPrice = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx));
                // The building is placed first and then added to the card list, once per record.
                land.BuildCardBuilding(info_card, e_by_obj_order, false);

                land.AddCardList(info_card);
            }

            // Sorting and the name position run once, after every building of this land has been
            // placed.
            land.SortBuilding(false);
            land.DirectLoadSetNamePos();

            // An ally byte of 1 registers a combo under the owner byte read earlier. For a bank
            // land this is the value after 255 was mapped to NULL.
            byte b_allyInfo = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            if (b_allyInfo == 1)
            {
                MBLandManager.Instance().AddCombo(land.n_Id, eChessMan, false, true);
            }

            // This value uses the same /100 scaling and is kept as a double. For example, 150
            // becomes 1.5.
            double olympicMultiplyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            olympicMultiplyValue /= 100d;
            land.m_nOlympicMultiplyValue = olympicMultiplyValue;

            // Five Int32 values are read in wire order and passed to SetAddMultyValue in that same
            // order.
            int n_CurAddMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            int n_nWeatherMultyVlaue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            int n_nWorldMultyValue1 = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            int n_nWorldMultyValue2 = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            int m_nSpecialWorldTourMultyValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);

            land.SetAddMultyValue(n_CurAddMultyValue,
                                    n_nWeatherMultyVlaue,
                                    n_nWorldMultyValue1,
                                    n_nWorldMultyValue2,
                                    m_nSpecialWorldTourMultyValue);

            // The special mission value is read first and its multiplier text value second.
            // Swapping them would assign each one to the other setter.
            int m_nSpecialWorldTourValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            land.SetAddSPMissionValue(m_nSpecialWorldTourValue);

            int m_nSpecialWorldTourMultyValueText = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
            land.SetAddSPMissionMultyValue(m_nSpecialWorldTourMultyValueText);

            land.DirectLogin = true;
        }

        // This alliance block is read only when RoomSerVersion is at least 181228. Reading it for
        // a lower version would take bytes that belong to the next block. Each entry is three
        // bytes: land id, ally type and exp.
        if (MBUtil.RoomSerVersion >= 181228)
        {
            int nAllyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            for (int i = 0; i < nAllyCount; ++i)
            {
                int nLandId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                // The land lookup has to succeed, because SetAllyNationInfo is called on its
                // result.
                var getLand = MBLandManager.Instance().GetLandById(nLandId);

                int nAllyType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                int nExp = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

                if (nLandId == 27)
                {
                    Debug.LogError("nAllyType" + nAllyType);
                    Debug.LogError("nAllyExp" + nExp);
                }

                getLand.SetAllyNationInfo(nAllyType, nExp);
            }
        }

        // Under the old rule, a second list follows with the same count as the land loop. Each
        // entry is a land id byte and an Int32, passed to SetAddSPMissionValue again.
        if (MBGlobal.Instance().ISNewRule == false)
        {           
            for (int i = 0; i < nLandCount; ++i)
            {
                int nLandId = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                land = MBLandManager.Instance().GetLandById(nLandId);

                int sp_nMissionValue = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
                land.SetAddSPMissionValue(sp_nMissionValue);
            }
        }

        // Flag 3 moves each piece straight to the land index that the info handler stored in
        // m_dicAddLandChessman. That dictionary has to exist from an earlier info packet.
        if (bRetryGameFlag == 3)
        {
            var val = m_dicAddLandChessman.GetEnumerator();

            while (val.MoveNext())
            {
                MBChessMan chess = val.Current.Key;
                int nIndex = val.Current.Value;

                chess.SetDirectLand(nIndex);
            }

            MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = true;
            // The main frame time scale goes to 5000 while bSetTimeScale is on, so the placement
            // plays out at speed.
            MBGlobal.Instance().m_MainFrame.f_TimeScale = 5000f;

            // After the 1.5 delay, the scale returns to 1000, the flag clears, and the game state
            // switches to DIRECT_SCENE_LOAD.
            MBGlobal.Instance().DelayFunc(1.5f,
                () =>
                {
                    
                    MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000f;
                    MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = false;
                    MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.DIRECT_SCENE_LOAD, MB_GAME_ACTION.NONE);
                });

            // At 2, the scale and flag are reset again, this time without a state change.
            MBGlobal.Instance().DelayFunc(2f,
                () =>
                {
                    
                    MBGlobal.Instance().m_MainFrame.f_TimeScale = 1000f;
                    MBGamePlayManager.Instance().m_SceneGame.bSetTimeScale = false;
                });
        }
    }
    /// <summary>
    /// Restart version of RecvGameAllLandInfo, with the same wire layout. Unlike the normal
    /// handler, it first destroys and resets existing super key structs. It also plays the mission
    /// animation only when the current land owner differs from the mission holder. A flag of 0
    /// restarts the game and reads nothing further.
    /// </summary>
    public static void ReGameStart(MBTcpPacket obj_Packet)
    {
        int nIdx = 0;

        // A flag of 0 takes the early restart. Any other value continues. A value of 3 is acted on
        // later by the detail handler.
        int bRetryGameFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);       //0 : 처음 게임 시작 1 : 동계 올림픽 팝업 출력 이후 다시 땅 정보 수신

        if (bRetryGameFlag == 0)
        {
            // PopWaiting runs before RestartGame.
            MBGlobal.Instance().m_MainFrame.PopWaiting();
            MBGamePlayManager.Instance().RestartGame(false);

            return;
        }

        // A new dictionary replaces the previous one, so only pieces from this packet are placed
        // later.
        m_dicAddLandChessman = new Dictionary<MBChessMan, int>();
        int n_superkeyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        // Each existing super key struct is destroyed and reset before InitSuperKeyList receives
        // the new count.
        if (MBGamePlayManager.Instance().m_superkeyStructArr != null)
        {
            for (int ii = 0; ii < MBGamePlayManager.Instance().m_superkeyStructArr.Length; ii++)
            {
                MBGamePlayManager.Instance().m_superkeyStructArr[ii].DestoryObj();
                MBGamePlayManager.Instance().m_superkeyStructArr[ii].SetBase();
            }
        }

        MBGamePlayManager.Instance().InitSuperKeyList(n_superkeyCount);

        // Arrows, effects and gold key flags are cleared on every non-null land, so only lands
        // named in the next loop are marked again.
        List<MBLand> arrLandList = MBLandManager.Instance().GetLandList();

        for (int ll = 0; ll < arrLandList.Count; ll++)
        {
            if (arrLandList[ll] != null)
            {
                arrLandList[ll].RemoveCheckArrow();
                arrLandList[ll].DestoryMyEffect();

                arrLandList[ll].m_bGoldKeyLand = false;
                arrLandList[ll].m_bGoldSlot = false;
            }
        }

        // One land byte is read for each element of m_superkeyStructArr. The array length after
        // InitSuperKeyList therefore has to match the number of bytes the server sent. Only slots
        // whose land number changed reload their gold key object.
        for (int i = 0; i < MBGamePlayManager.Instance().m_superkeyStructArr.Length; ++i)
        {
            int nlandValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            if (MBGamePlayManager.Instance().m_superkeyStructArr[i].GetLandNum() != nlandValue)
            {
                MBGamePlayManager.Instance().m_superkeyStructArr[i].SetLandNum(nlandValue);

                MBLand land = MBLandManager.Instance().GetLandById(nlandValue);
                land.m_bGoldKeyLand = true;
                land.m_bGoldSlot = true;

                MBGamePlayManager.Instance().LoadGoldKeyObject(land, false, nlandValue);
            }
        }

        int n_PrisonCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBLandManager.Instance().SetPrisonCnt((byte)n_PrisonCount);

        MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(false);

        // Each piece record has six bytes: order, current land index, bankrupt flag, auto play
        // flag, rank and prison dice.
        int nChessMan = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MB_CHESSMAN eChessMan = MB_CHESSMAN.NULL;
        for (int i = 0; i < nChessMan; ++i)
        {
            eChessMan = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(eChessMan);
            chessMan.Enable(true);

            int nCurLandIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            // Dictionary.Add throws if the same piece appears twice in one packet.
            m_dicAddLandChessman.Add(chessMan, nCurLandIndex);

            // A bankrupt byte of 1 bankrupts the piece and deactivates it. Its rank, auto play and
            // dice bytes are still read, which keeps the cursor aligned.
            if (MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1)
            {
                chessMan.Bankrupt(0);
                MBChessManManager.Instance().SetChessManActive(chessMan, false);
            }

            chessMan.SetAutoPlay(MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1 ? true : false);
            chessMan.SetMyRank((MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx));
            // The rank is 0-based on the wire. A rank byte of 0 shows as rank 1 on both the user
            // info and the piece.
            chessMan.obj_UserInfo.SetRank((int)chessMan.GetMyRank() + 1);
            chessMan.SetRank((int)chessMan.GetMyRank() + 1);
            // The dice byte is stored minus one. For example, 0 becomes -1 and 3 becomes 2.
            chessMan.SetPrisonDiceNum(MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) - 1);
        }

        int nRemainTurn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().InitRemainTurn(nRemainTurn);

        MBGamePlayManager.Instance().m_SceneGame.IngamePlayBgm();
        MBGamePlayManager.Instance().SetRefreshUserInfoOff();

        // eChessMan is reused here for the mission holder. It is checked against NULL and 255 at
        // the end.
        eChessMan = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        double dLuckyMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().m_reconnectStruct.dLuckyMoney = dLuckyMoney;

        // Any non-zero emotion byte turns the turn background on.
        byte m_nCurrentChessManEmotion = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (MBGamePlayManager.Instance() != null)
        {
            MBGamePlayManager.Instance().SetTurnBG(m_nCurrentChessManEmotion > 0);
        }

        if (MBGamePlayManager.Instance().m_bLastPang)
        {
            if (MBLandManager.Instance().m_aniPrison != null)
            {
                MBLandManager.Instance().m_aniPrison.Play("EventLand_Prison_limit_ani");
            }
        }

        // The bank order is read here but applied only when the bank owner flag further down is 1.
        MB_CHESSMAN bankOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);

        MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetbankPriceMoney();

        // The current turn piece and the remaining turns are also copied into m_reconnectStruct
        // for later reconnect use.
        byte nCurTurnChess = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().e_ChessManCurrent = (MB_CHESSMAN)nCurTurnChess;
        MBGamePlayManager.Instance().m_reconnectStruct.m_byRemainTurn = (byte)nRemainTurn;
        MBGamePlayManager.Instance().m_reconnectStruct.m_eOrder = (MB_CHESSMAN)nCurTurnChess;

        // The fever point is always read. It is applied to the local user's gauge only in speed
        // mode, and only when the dice fever object exists.
        int feverPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);

        Debug.Log(string.Format("재접속 시 피버게이지 정보: {0}", feverPoint));

        if (MBGlobal.Instance().IsSpeed)
        {
            if (MBGamePlayManager.Instance().obj_GameDiceFever != null)
            {
                MBGamePlayManager.Instance().obj_GameDiceFever.SetFeverGauge(MBChessManManager.Instance().GetLocalUser().e_Order, eFEVER_GAUGE.FEVERGAUGE_INIT, 0, 0, feverPoint);
            }
        }

        // ConMissionOrder gets the holder read above only when this flag is 1. Otherwise it is
        // reset to NULL.
        bool bIsMissionCon = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1 ? true : false;

        MBGamePlayManager.Instance().IsMissionCon = bIsMissionCon;

        if (MBGamePlayManager.Instance().IsMissionCon == true)
        {
            MBGamePlayManager.Instance().ConMissionOrder = eChessMan;
        }
        else
        {
            MBGamePlayManager.Instance().ConMissionOrder = MB_CHESSMAN.NULL;
        }

        int nBankOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nBankOwner == 1)
        {
            MBLandManager.Instance().BankOrder = bankOrder;
        }

        // The airport and tax bytes use 255 for "none". In that case the earlier AirPortOrder or
        // TaxOrder is left as it was.
        int nAirPortOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nAirPortOwner != 255)
        {
            MBLandManager.Instance().AirPortOrder = (MB_CHESSMAN)nAirPortOwner;
        }

        // The owner type is stored even when the airport owner byte was 255.
        int nAirPortOwnerType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        MBLandManager.Instance().nAirPortOwnerType = nAirPortOwnerType;

        int nTaxOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nTaxOwner != 255)
        {
            MBLandManager.Instance().TaxOrder = (MB_CHESSMAN)nTaxOwner;
        }

        int n_nSuperKeyMultyValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        // The holder lookup runs before the NULL/255 check. Its result is used only inside that
        // check.
        MBChessMan eConMissionChessMan = MBChessManManager.Instance().GetChessManByOrder(eChessMan);

        if (eChessMan != MB_CHESSMAN.NULL && eChessMan != (MB_CHESSMAN)255)
        {
            // The scan looks for the list position of the land with id 16. If no land matches,
            // nLandIndex stays 0 and the first list entry is tested instead.
            List<MBLand> arrLand = MBLandManager.Instance().GetLandList();

            int nLandIndex = 0;
            for (int ll = 0; ll < arrLand.Count; ll++)
            {
                if (arrLand[ll].n_Id == 16)
                {
                    nLandIndex = ll;
                    break;
                }
            }

            // Besides the null test, the animation and olympic owner update also require
            // GetLandOwner to differ from the mission holder.
            if (arrLand[nLandIndex] != null && MBLandManager.Instance().GetLandOwner() != eChessMan)
            {
                MBGamePlayManager.Instance().bDirectConAni = true;

                MBGamePlayManager.Instance().PlayConAni(eConMissionChessMan);

                MBLandManager.Instance().SetOlympicOwner(eConMissionChessMan.e_Order);
            }
        }
    }

    #region MMA_MOD
    /// <summary>
    /// Handles a competition cancel. It reads one result byte, resets and disconnects the TCP
    /// manager, and turns vibration off. A result of 1 shows the reconnect popup, and any other
    /// value shows the matching cancel popup.
    /// </summary>
    public static void RecvCompetitionCancel(MBTcpPacket obj_packet)
    {
        int nIdx = 0;

        int result = MBUtil.GetUInt8(obj_packet.byte_Body, ref nIdx);

        // Init runs before Disconnect on the same manager instance.
        MBNetworkTcpManager.Instance().Init();
        MBNetworkTcpManager.Instance().Disconnect();

        MBGlobal.Instance().bVibrate = false;

        if (result == 1)
        {
            string msg = MBText.popup_network_reconnect_text;

            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, msg, 2, 34, false, true, false);
            // Both branches set the popup panel depth to 429 right after the popup is pushed.
            popup.GetComponent<UIPanel>().depth = 429;

            if (MBGlobal.Instance().IsCompetitionJoinRoom == true)
            {
                // The OK button restarts the game only when IsCompetitionJoinRoom is true.
                // Otherwise the popup closes without a callback.
                popup.m_onBtn0 = () =>
                {
                    MBUtil.RestartGame();
                };
            }

            // The as cast returns null when another scene is current, so the connect view is
            // updated only inside the competition scene.
            Scene030Competition scene030Competition = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

            if (scene030Competition != null)
            {
                scene030Competition.SetTcpConnectView(false);
            }
        }
        else
        {
            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.competition_matching_cancel, true);
            popup.GetComponent<UIPanel>().depth = 429;

            Scene030Competition scene030Competition = MBSceneManager.Instance().GetCurrentSceneState() as Scene030Competition;

            if (scene030Competition != null)
            {
                scene030Competition.SetTcpConnectView(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// Replaces nation skills for each listed land. After a flag byte and a land count, each land
    /// entry has an order byte, a land id byte and a skill count byte, followed by that many skill
    /// records.
    /// </summary>
    public static void RecvGameAllLandNationSkill(MBTcpPacket obj_Packet)
    {
        if (obj_Packet == null)
        {
            return;
        }

        int nIdx = 0;

        byte bRetryGameFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        int nLandCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        for (int i = 0; i < nLandCount; ++i)
        {
            int nChessmanOrder = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            int nLandIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            int nSkillCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            MBLand land = MBLandManager.Instance().GetLandById(nLandIndex);

            if (land != null)
            {
                // Clearing before adding makes the packet replace the land's whole skill list, not
                // add to it.
                land.ClearNationSkill();
            }

            // Each skill record is seven bytes: an Int32 price and three single bytes. Two skills
            // therefore take 14 bytes. The fifth AddNationSkill argument is always 0 here.
            for (int j = 0; j < nSkillCount; ++j)
            {
                int nstarbuy_price = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);
                int nn_cur_star = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                int nstarbuy_tur_num = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
                int netc_price_land_num = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

                land.AddNationSkill(nstarbuy_price, nn_cur_star, nstarbuy_tur_num, netc_price_land_num, 0);
            }
        }
    }

    /// <summary>
    /// Rebuilds super keys, pieces, turn, fever, mission and the bank, airport and tax owners from
    /// the info packet, and stores the results that the detail handler reads later. In restart mode
    /// it hands the packet to ReGameStart instead. Unlike ReGameStart, it does not destroy existing
    /// super key structs, and it plays the mission animation without comparing the land owner.
    /// </summary>
    public static void RecvGameAllLandInfo(MBTcpPacket obj_Packet)
    {
        if (obj_Packet == null)
        {
            return;
        }

        int nIdx = 0;

        if (MBGlobal.Instance().ReGameStart == true)
        {
            ReGameStart(obj_Packet);
            return;
        }

        //리시브 순서
        //1. 땅이 몇개 정보가 왔던지 - 보유하고 있는 땅이 땅의 개수
        //2. 보유하고 있는 땅의 개수의 땅 인덱스
        //3. 땅에 건물 정보

        int bRetryGameFlag = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);       //0 : 처음 게임 시작 1 : 동계 올림픽 팝업 출력 이후 다시 땅 정보 수신
        // A flag of 0 pops the waiting indicator, restarts, and leaves the rest of the packet
        // unread.
        if (bRetryGameFlag == 0)
        {
            MBGlobal.Instance().m_MainFrame.PopWaiting();
            MBGamePlayManager.Instance().RestartGame(false);

            return;
        }

        // The dictionary is recreated so the detail handler with flag 3 places only the pieces
        // listed in this packet.
        m_dicAddLandChessman = new Dictionary<MBChessMan, int>();

        int n_superkeyCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        MBGamePlayManager.Instance().InitSuperKeyList(n_superkeyCount);

        List<MBLand> arrLandList = MBLandManager.Instance().GetLandList();

        for (int ll = 0; ll < arrLandList.Count; ll++)
        {
            if (arrLandList[ll] != null)
            {
                arrLandList[ll].RemoveCheckArrow();
                arrLandList[ll].DestoryMyEffect();

                arrLandList[ll].m_bGoldKeyLand = false;
                arrLandList[ll].m_bGoldSlot = false;
            }
        }

        // One byte per super key slot. Only slots whose land number changed are marked gold and
        // reload their object.
        for (int i = 0; i < MBGamePlayManager.Instance().m_superkeyStructArr.Length; ++i)
        {
            int nlandValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            if (MBGamePlayManager.Instance().m_superkeyStructArr[i].GetLandNum() != nlandValue)
            {
                MBGamePlayManager.Instance().m_superkeyStructArr[i].SetLandNum(nlandValue);

                MBLand land = MBLandManager.Instance().GetLandById(nlandValue);

                land.m_bGoldKeyLand = true;
                land.m_bGoldSlot = true;

                MBGamePlayManager.Instance().LoadGoldKeyObject(land, false, nlandValue);
            }
        }

        int n_PrisonCount = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBLandManager.Instance().SetPrisonCnt((byte)n_PrisonCount);

        MBGamePlayManager.Instance().m_SceneGame.m_objHighlightObject.SetActive(false);

        int nChessMan = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MB_CHESSMAN eChessMan = MB_CHESSMAN.NULL;
        // The same six-byte piece record as in ReGameStart. For example, a rank byte of 2 gives
        // SetRank(3), and a dice byte of 1 gives 0.
        for (int i = 0; i < nChessMan; ++i)
        {
            eChessMan = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

            MBChessMan chessMan = MBChessManManager.Instance().GetChessManByOrder(eChessMan);
            chessMan.Enable(true);

            int nCurLandIndex = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
            m_dicAddLandChessman.Add(chessMan, nCurLandIndex);

            if (MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1)
            {
                chessMan.Bankrupt(0);
                MBChessManManager.Instance().SetChessManActive(chessMan, false);
            }

            chessMan.SetAutoPlay(MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1 ? true : false);
            chessMan.SetMyRank((MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx));
            chessMan.obj_UserInfo.SetRank((int)chessMan.GetMyRank() + 1);
            chessMan.SetRank((int)chessMan.GetMyRank() + 1);
            chessMan.SetPrisonDiceNum(MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) - 1);
        }

        int nRemainTurn = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().InitRemainTurn(nRemainTurn);

        MBGamePlayManager.Instance().m_SceneGame.IngamePlayBgm();
        MBGamePlayManager.Instance().SetRefreshUserInfoOff();

        eChessMan = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        // The holder lookup runs before the NULL/255 test below.
        MBChessMan eConMissionChessMan = MBChessManManager.Instance().GetChessManByOrder(eChessMan);

        // The lucky money is stored in m_reconnectStruct so the tax refund branch of the detail
        // handler can show it.
        double dLuckyMoney = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().m_reconnectStruct.dLuckyMoney = dLuckyMoney;

        byte m_nCurrentChessManEmotion = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (MBGamePlayManager.Instance() != null)
        {
            MBGamePlayManager.Instance().SetTurnBG(m_nCurrentChessManEmotion > 0);
        }

        if (MBGamePlayManager.Instance().m_bLastPang)
        {
            if (MBLandManager.Instance().m_aniPrison != null)
            {
                MBLandManager.Instance().m_aniPrison.Play("EventLand_Prison_limit_ani");
            }
        }

        MB_CHESSMAN bankOrder = (MB_CHESSMAN)MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetInt64(obj_Packet.byte_Body, ref nIdx);

        MBPopupManager.Instance().m_dSalaryBonus = MBUtil.GetbankPriceMoney();

        byte nCurTurnChess = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);
        MBGamePlayManager.Instance().e_ChessManCurrent = (MB_CHESSMAN)nCurTurnChess;
        MBGamePlayManager.Instance().m_reconnectStruct.m_byRemainTurn = (byte)nRemainTurn;
        MBGamePlayManager.Instance().m_reconnectStruct.m_eOrder = (MB_CHESSMAN)nCurTurnChess;

        int feverPoint = MBUtil.GetInt32(obj_Packet.byte_Body, ref nIdx);

        Debug.Log(string.Format("재접속 시 피버게이지 정보: {0}", feverPoint));
        // The fever gauge is set only in speed mode, for the local user, through FEVERGAUGE_INIT.
        if (MBGlobal.Instance().IsSpeed)
        {
            if (MBGamePlayManager.Instance().obj_GameDiceFever != null)
            {
                MBGamePlayManager.Instance().obj_GameDiceFever.SetFeverGauge(MBChessManManager.Instance().GetLocalUser().e_Order, eFEVER_GAUGE.FEVERGAUGE_INIT, 0, 0, feverPoint);
            }
        }
        
        bool bIsMissionCon = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx) == 1 ? true : false;

        MBGamePlayManager.Instance().IsMissionCon = bIsMissionCon;

        if (MBGamePlayManager.Instance().IsMissionCon == true)
        {
            MBGamePlayManager.Instance().ConMissionOrder = eChessMan;
        }
        else
        {
            MBGamePlayManager.Instance().ConMissionOrder = MB_CHESSMAN.NULL;
        }

        // The bank order from the earlier byte becomes BankOrder only when this flag equals 1.
        // With any other value, BankOrder keeps its previous value.
        int nBankOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nBankOwner == 1)
        {
            MBLandManager.Instance().BankOrder = bankOrder;
        }

        // The airport owner is ignored when it is 255. The owner type that follows is stored in
        // every case.
        int nAirPortOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nAirPortOwner != 255)
        {
            MBLandManager.Instance().AirPortOrder = (MB_CHESSMAN)nAirPortOwner;
        }

        int nAirPortOwnerType = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        MBLandManager.Instance().nAirPortOwnerType = nAirPortOwnerType;

        int nTaxOwner = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        if (nTaxOwner != 255)
        {
            MBLandManager.Instance().TaxOrder = (MB_CHESSMAN)nTaxOwner;
        }

        int n_nSuperKeyMultyValue = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        // A real holder starts the direct mission animation and sets the olympic owner, provided
        // the list entry found for id 16 is not null.
        if (eChessMan != MB_CHESSMAN.NULL && eChessMan != (MB_CHESSMAN)255)
        {
            List<MBLand> arrLand = MBLandManager.Instance().GetLandList();

            int nLandIndex = 0;
            // If no land has id 16, nLandIndex stays 0 and the first list entry decides.
            for (int ll = 0; ll < arrLand.Count; ll++)
            {
                if (arrLand[ll].n_Id == 16)
                {
                    nLandIndex = ll;
                    break;
                }
            }

            if (arrLand[nLandIndex] != null)
            {
                MBGamePlayManager.Instance().bDirectConAni = true;

                MBGamePlayManager.Instance().PlayConAni(eConMissionChessMan); // 동계 올림픽 보상 - 명예

                MBLandManager.Instance().SetOlympicOwner(eConMissionChessMan.e_Order);
            }
        }
    }

    /// <summary>
    /// Sends GAME_BONUSREWARD with no body.
    /// </summary>
    public static void SendGameBonusReward()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_BONUSREWARD);
    }

    /// <summary>
    /// Stores the chosen reward on MBPopupManager, where SendGameBonusRewardExpand reads it later.
    /// It then sends a five-byte body: the type byte at offset 0 and a four-byte id from offset 1.
    /// A null reward sends nothing and leaves the stored reward unchanged.
    /// </summary>
    public static void SendSelectGameBonusReward(GameResultReward resultReward)
    {
        if (resultReward == null)
        {
            return;
        }

        MBPopupManager.Instance().m_curGameResultReward = resultReward;

        byte[] cBuf = new byte[5];

        byte type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE.NONE;

        // Luxury card, normal card and chance building rewards send BUILDING with the card id.
        // Every other reward type sends COMMON with nDataID.
        if (resultReward.emType == MB_REWARD_TYPE.LUXURY_CARD ||
            resultReward.emType == MB_REWARD_TYPE.NORMAL_CARD ||
            resultReward.emType == MB_REWARD_TYPE.CHANCE_BUILDING)
        {
            type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE.BUILDING;

            MBUtil.WriteData(ref cBuf, 0, type);
            MBUtil.WriteData(ref cBuf, 1, resultReward.infoCard.GetCard().m_nId);
        }
        else
        {
            type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE.COMMON;

            MBUtil.WriteData(ref cBuf, 0, type);
            MBUtil.WriteData(ref cBuf, 1, resultReward.nDataID);
        }

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_S2BONUSREWARD, cBuf);

        // The waiting indicator is pushed after the send.
        MBGlobal.Instance().m_MainFrame.PushWaiting();
    }

    /// <summary>
    /// Sends a one-byte expand request for the reward stored by SendSelectGameBonusReward. If no
    /// reward is stored, nothing is sent.
    /// </summary>
    public static void SendGameBonusRewardExpand()
    {
        if (MBPopupManager.Instance().m_curGameResultReward == null)
        {
            return;
        }

        byte[] cBuf = new byte[1];

        byte type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE_EXPAND.NONE;

        // A stored nDataID of 30004 selects TICKET. Any other id selects MONEY.
        if (MBPopupManager.Instance().m_curGameResultReward.nDataID == 30004)
        {
            type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE_EXPAND.TICKET;
        }
        else
        {
            type = (byte)MB_GAMEBONUSREWARD_SELECT_TYPE_EXPAND.MONEY;
        }

        MBUtil.WriteData(ref cBuf, 0, type);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_S2BONUSREWARD_EXPAND, cBuf);
    }

    /// <summary>
    /// Sends the add ticket request with no body.
    /// </summary>
    public static void SendGameBonusRewardAddTicket()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.GAME_S2BONUSREWARD_ADDTICKET);
    }

    /// <summary>
    /// A result byte of 1 means success. Any other value, including 0, shows the failure version of
    /// the popup.
    /// </summary>
    public static void RecvGameBonusRewardAddTicket(MBTcpPacket obj_Packet)
    {
        if (obj_Packet == null)
        {
            return;
        }

        int nIdx = 0;

        byte result = MBUtil.GetUInt8(obj_Packet.byte_Body, ref nIdx);

        bool isSuccess = result == 1 ? true : false;

        MBPopupManager.Instance().AddPopup_AddTicket(isSuccess);
    }

    /// <summary>
    /// The buffer is 2 + NETWORK_UID_LENGTH bytes. Only the item id is written, at offset 0, and a
    /// new byte array is zero-filled, so the other bytes go out as zeros.
    /// </summary>
    public static void SendRoomBuyItemS2(int nItemID)
    {
        byte[] cBuf = new byte[2 + MBConst.NETWORK_UID_LENGTH];

        int nIdx = 0;

        nIdx += MBUtil.WriteData(ref cBuf, nIdx, nItemID);

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.S2ROOM_BUY_ITEM, cBuf);
    }

    /// <summary>
    /// Body layout: buy flag byte, Int32 item id, price type byte, friend count byte, then one
    /// fixed-width slot per friend. Each slot holds the user id in NETWORK_UID_LENGTH bytes
    /// followed by the nickname in NETWORK_UERNAME_LENGTH bytes.
    /// </summary>
    public static void SendRoomBuyItem(int nItemID, MB_SHOP_TYPE_PRICE ePriceType, List<MBFriendInfo> listFriend = null, bool bIsBuy = false)
    {
        byte bySend = (byte)(bIsBuy == true ? 1 : 0);

        int nSendCount = 0;

        if (listFriend != null)
        {
            nSendCount = listFriend.Count;
        }

        // The fixed part is 7 bytes: 1 + 4 + 1 + 1. With two friends the buffer is 7 + 2 × (UID
        // length + name length).
        byte[] cBuf = new byte[7 + nSendCount * (MBConst.NETWORK_UID_LENGTH + MBConst.NETWORK_UERNAME_LENGTH)];

        int nIdx = 0;

        nIdx += MBUtil.WriteData(ref cBuf, nIdx, bySend);
        nIdx += MBUtil.WriteData(ref cBuf, nIdx, nItemID);
        nIdx += MBUtil.WriteData(ref cBuf, nIdx, (byte)ePriceType);

        if (listFriend != null)
        {
            // The count is cast to a byte, so only list sizes up to 255 are represented correctly
            // in this field.
            nIdx += MBUtil.WriteData(ref cBuf, nIdx, (byte)listFriend.Count);

            foreach (MBFriendInfo info in listFriend)
            {
                // The cursor moves by the fixed field widths, not by what WriteData returns, so
                // each friend slot starts at a fixed offset whatever the string length.
                MBUtil.WriteData(ref cBuf, nIdx, info.socialInfo.UserID);
                nIdx += MBConst.NETWORK_UID_LENGTH;

                MBUtil.WriteData(ref cBuf, nIdx, info.socialInfo.NickName);
                nIdx += MBConst.NETWORK_UERNAME_LENGTH;

                // Each listed friend is also recorded through AddExpireInfo as the buffer is
                // built.
                SocialExtension.Instance.m_SocialLogInfo.AddExpireInfo(info.socialInfo.UserID, info.socialInfo.NickName);
            }
        }
        else
        {
            // A null friend list writes a count of 0 and no slots, so the body is exactly 7 bytes.
            nIdx += MBUtil.WriteData(ref cBuf, nIdx, (byte)0);
        }

        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.S2ROOM_BUY_ITEM, cBuf);

    }

    /// <summary>
    /// Sends the repurchase request with no body.
    /// </summary>
    public static void SendRoomItemRepurchase()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.S2ROOM_ITEM_REPURCHASE);
    }

    /// <summary>
    /// Sends S2GDESTROY with no body.
    /// </summary>
    public static void SendGameDestroy()
    {
        MBNetworkTcpManager.Instance().Send(MB_TCP_MSG_TYPE.S2GDESTROY);
    }
}
