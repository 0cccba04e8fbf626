/*
 * Runs the in-game tutorial as a numbered sequence of steps. SetNextTutorialIndex loads each
 * step's data into TutoData and acts on its type. It calls itself again when a step sets bNextTuto
 * or must be skipped, so one call can pass through several steps. Scripted game actions such as
 * the turn start, a fixed dice roll, a card reveal, bankruptcy and the price rise go through
 * AddGameTutorialAction, and many of them are deferred with MBGlobal.DelayFunc. Money changes go
 * through _SetMoneyInfo or FMMoneyFlow and are followed by SetRank.
 * m_tutoInfo.dicLandBuildingPrice is filled when a card is revealed and later read by the land
 * price updates.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Runtime;

public partial class MBGamePlayManager {

	/// <summary>
	/// nSelectType 0 advances currentTutoIdx by one and loads that step. 1 loads the cancel step
	/// from GetCancleData. Any other value keeps the current TutoData and only sets m_nTutoIdx back
	/// to its m_nIdx.
	/// </summary>
	public void SetNextTutorialIndex(int nSelectType = 0)
	{
		m_fOldValue = 0f;
		if( nSelectType == 0)
		{
			m_nTutoIdx = currentTutoIdx;
			m_nTutoIdx++;
			currentTutoIdx = m_nTutoIdx;
			// If currentTutoIdx was -1, the increment gives 0. No data is loaded then, and the
			// index-0 branch below does the reset.
			if(m_nTutoIdx > 0)
			{
				TutoData = MBInGameTutoData.GetData(m_nTutoIdx);
				// On a normal advance, type-15 steps are skipped: the recursive call moves on to
				// the next index and this call returns. Case 15 in the switch is therefore reached
				// only when nSelectType is not 0.
				if(TutoData.m_nTutoType == 15)
				{
					SetNextTutorialIndex(0);
					return;
				}
			}
		}else
		{
			if(nSelectType == 1)
				TutoData = MBInGameTutoData.GetCancleData();
			m_nTutoIdx = TutoData.m_nIdx;
		}

		Debug.Log1("================== m_nTutoIdx " + m_nTutoIdx);
		// Index 0 turns off the dice button, ends the order selection and starts a fade-in after
		// 1.5 s. It returns before anything below reads TutoData.
		if(m_nTutoIdx == 0)
		{
			// 초기화
			obj_GameDiceButton.Enable(false);
			if(null != m_objTutorialManager)
				m_objTutorialManager.SetFocusData();
			m_objGameOrderSelect.MoveEnd();
			MBGlobal.Instance().DelayFunc(1.5f, ()=>
			{
				MBGlobal.Instance().m_MainFrame.StartFadeIn(onFadeInFinished);
			});
			m_nResultSlotType = 0;
			return;
		}else if( m_nTutoIdx == 1 && null != m_objTutorialManager)
		{
			m_objTutorialManager.ShowTitleBalloon(TutoData.m_ment);
			return;
		}else if(m_nTutoIdx == 3)
		{
			MBGlobal.Instance().DelayFunc(MBConst.POPUP_MY_TURN_WAIT_TIME - 0.5f , ()=> 
			{	
				obj_GameDiceButton.Enable(true);
				obj_GameDiceButton.SetDiceGaugeOff();
			});
		}

		// An m_nSelectCard of 1 pauses the double-dice animation, and any other value resumes it,
		// so each step sets this state again.
		if(TutoData.m_nSelectCard == 1)
		{
			obj_Dice.PauseDiceDoubleAni();
		}else{
			obj_Dice.ResumeDiceDoubleAni();
		}

		if(TutoData.m_nCharTarger == 2 && TutoData.m_nTutoType == 3)
		{
			// 첫번째 튜토라면 한바퀴 빼주셈
			m_nCurTurn--;
		}

		// Refreshes the remaining-turn text after a possible decrement above, only while a
		// tutorial manager exists.
		if(TutoData.m_nCharTarger == 1 && TutoData.m_nTutoType == 2)
		{
            if (null != m_objTutorialManager)
                Instance().m_SceneGame.SetRemainTurnText(m_nCurTurn);
		}

		#region 포컷 버튼 끄기
        if (null != m_objTutorialManager)
            m_objTutorialManager.FocusOff();
		#endregion
        if (null != m_objTutorialManager)
        m_objTutorialManager.CheckMiniBalloon();

		// 튜토링 타입 셋팅
		Debug.Log1("========= TutoData.m_nTutoType"+TutoData.m_nTutoType);
        // Types with no case here, such as 10, 11 and 13, change nothing in the switch.
        switch (TutoData.m_nTutoType)
		{
		case 1: // 포커스
			// A focus rectangle is set only when the step's focus scale has a positive x.
			if(TutoData.m_vFocusScale.x > 0 && null != m_objTutorialManager)
				m_objTutorialManager.SetFocus(TutoData.m_vFocusPos, TutoData.m_vFocusScale);

			string comp = string.Empty;
			comp = TutoData.m_ment;
			// A ment of "0" means the step shows no explanation panel.
			if(comp != "0")
			{
                if (null != m_objTutorialManager)
				    m_objTutorialManager.ShowExplainOjbect(true);
			}else{
                if (null != m_objTutorialManager)
                    m_objTutorialManager.ShowExplainOjbect(false);
			}
            break;
		case 2: // 원캐릭터
			// For target 1 the local player's turn starts. After the popup wait, ORDER_0 becomes
			// current, TURN_START is applied and the state moves to DICE_START.
			if(TutoData.m_nCharTarger == 1)
			{
				MBPopupManager.Instance().AddPopup_Info(MB_POPUP_INFO.MY_TURN_LOGO, 0);
				MBSoundManager.Instance().PlayOneVoice("nar_myturn", false);
				MBGlobal.Instance().DelayFunc(MBConst.POPUP_MY_TURN_WAIT_TIME - 0.5f, ()=>
				{
					m_nRankArrow = true;		// 화살표.
					MBUtil.GetScene013Game().SetUpMyRenderTexture();		// 랭킹보드 아이
					obj_GameDiceButton.Enable(false);

					e_ChessManCurrent = MB_CHESSMAN.ORDER_0;
					AddGameTutorialAction(MB_GAME_ACTION.TURN_START);
					Instance().ChangeGameState(MB_GAME_STATE.DICE_START, MB_GAME_ACTION.NONE);
				});
			}else
			{
				// For any other target, ORDER_1 takes the turn. Its dice balloon appears after 1 s
				// and is removed at t = 2 s, when the scripted DICE_ROLL runs.
				e_ChessManCurrent = MB_CHESSMAN.ORDER_1;
				AddGameTutorialAction(MB_GAME_ACTION.TURN_START);
                if (null != m_objTutorialManager)
                {
                    m_objTutorialManager.ShowExplainOjbect(false);
                }
				float t = 0f;
                var buf = 16;
                if (MBGlobal.Instance().IsForceBuyTuto)
                {
                    buf = 17;
                }
                if (m_nTutoIdx == buf)
                {
                    MBGlobal.Instance().DelayFunc(1f, () =>
                    {
                        GetCurrentChessMan().BalloonApear(MB_BALLON_TYPE.DICE);
                    });
                    t = 2f;
                }
				else
				{
					MBGlobal.Instance().DelayFunc(1f, () =>
					{
						GetCurrentChessMan().BalloonApear(MB_BALLON_TYPE.DICE);
					});
					t = 2f;
				}

				MBGlobal.Instance().DelayFunc(t, ()=>
				{
					GetCurrentChessMan().BalloonDisApear();
					AddGameTutorialAction( MB_GAME_ACTION.DICE_ROLL );
				});
			}

			break;
        case 3: // 주사위 굴리고 나서 쩍쩍 자동 굴릴때
			// Starts movement with the dice values already set by DICE_ROLL, then hides the dice
			// overlays.
			AddGameTutorialAction (MB_GAME_ACTION.LAND_ARRIVAL);
			if (obj_Dice.isActiveDiceDouble()) {
				obj_Dice.HideDiceDouble();
			}
			if (obj_Dice.isActiveDiceControl()) {
				obj_Dice.HideDiceDouble();
			}
                break;

		case 4: // 구입버튼 눌렀을때
			// Buys the current land for the mover: owner and tile change, and the price is taken
			// off with a negative delta. bNextTuto chains straight on to the next step at the end
			// of this call.
			GetCurrentChessMan().GetCurrentLand().ChangeOwner(GetCurrentChessMan().e_Order);
			GetCurrentChessMan().GetCurrentLand().ChangeTile(MBLandManager.Instance().GetLandTile(GetCurrentChessMan().GetCurrentLand()));
			var tmpLand = GetCurrentChessMan().GetCurrentLand();
			var price = tmpLand.GetPrice();
			_SetMoneyInfo(GetCurrentChessMan(), -price);
			bNextTuto = true;
                break;

		case 5: // 루렛 슬롯이 나올때
			// Fills the slot data, then either lets the local player choose a building roulette
			// card or opens the roulette at once for the other side.
			SetTutorialSlotData();
			if(TutoData.m_nCharTarger == 1)
			{
				m_SelectRouletteCard = null;
				MBSoundManager.Instance().PlayCharacterVoice(GetCurrentChessMan().CharacterData.m_nId, "buyland");
				Instance().AddGameTutorialAction(MB_GAME_ACTION.BUILDING_ROULETTE_SELECTING);
				Instance().SetCombackCamera();
			}else{
				MBSoundManager.Instance().PlayCharacterVoice(GetCurrentChessMan().CharacterData.m_nId, "buyland");
				Instance().ChangeGameState(MB_GAME_STATE.SHOW_ROULETTE, MB_GAME_ACTION.NONE);
			}
			bNextTuto = true;
                break;
		case 6: // 슬롯 결과 카드 보여주기
			// Step index 32 chains on at once with no delay. Other steps close the result card and
			// wait 1.2 s. Either way the toll becomes land price plus m_nTotalBuildingPrice, for
			// example 100 + 50 = 150.
			var t1 = 0f;
			if(TutoData.m_nIdx != 32)
			{
				t1 = 1.2f;
				m_objSlotResultCard.CardEnd();
			}else{
				bNextTuto = true;
			}
			MBGlobal.Instance().DelayFunc(t1, ()=>
			{
				var chess = GetCurrentChessMan();
				var land = chess.GetCurrentLand();
				land.SetPassageMoney(land.GetPrice() + m_nTotalBuildingPrice,true);
			});

                break;

		case 7: // 파산 연출
			// Bankruptcy runs at WIN_POPUP_TIME - 2 s and the game finishes 1 s later. A practice
			// tutorial then returns to the main menu, otherwise the sequence advances.
			MBGlobal.Instance().DelayFunc(MBConst.WIN_POPUP_TIME - 2f, ()=>
			{
				AddGameTutorialAction( MB_GAME_ACTION.BANKRUPT );
				GetCurrentChessMan().SetAniState(MB_CHESSMAN_ANI_STATE.GOOD, true);
				MBGlobal.Instance().DelayFunc(1f, ()=>
				{
					Instance().ChangeGameState(MB_GAME_STATE.FINISH, MB_GAME_ACTION.NONE);
					if(null != m_objTutorialManager)
						m_objTutorialManager.bGameEnd = true;
					if(bPracticeTutorial)
					{
						Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
						MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
						MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
					}else
						SetNextTutorialIndex();

				});

			});
                break;
		case 8: // 지하철 슬롯
			// Copies the three selected slot values into new slot data before starting the
			// roulette spin.
			Instance().SetSlotData(new int[3] {m_slotDataArr.m_slotSelectArr[0],
				m_slotDataArr.m_slotSelectArr[1],
				m_slotDataArr.m_slotSelectArr[2]});
			m_objOtherBuildPop.GetComponent<MBSimpleRoulette>().TotalSlotStart();
                break;
		case 9: // 게임 엔딩 슬롯
			// If the tutorial-end preference is 1 or the player already has experience, the
			// tutorial is ended and the main menu loaded. Otherwise the result screen is shown.
			if(PlayerPrefs.GetInt("InGameTutorialEnd", 0) == 1 || 
				MBUserInfo.Instance.GetLvInfo(0).m_exp > 0)
			{ // 튜토리얼 끝나고 
				Instance().ChangeGameState(MB_GAME_STATE.NULL, MB_GAME_ACTION.NONE);
				MBTutorialManager.Instance().SetTutorialState(TutorialType.END);
				MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
				InitTutorialData(false);
            }else
			{
				AddGameTutorialAction( MB_GAME_ACTION.GAME_RESULT );
			}
			break;
            

            case 12: // 아시안 게임 룰렛 돌리기
				// The roulette is stopped only when the step's m_nSlotEnd is 2 and the popup
				// exists.
				if(TutoData.m_nSlotEnd == 2 && m_objOtherBuildPop != null)
				 m_objOtherBuildPop.GetComponent<MBSimpleRoulette>().SlotStopEnd();

                // A slot with a result id of 0 or less is empty and adds no card. The others are
                // added to listRouletteResultCard in slot order.
                MBCard card1 = null;
                if (m_slotDataArr.m_slotResultCardIdArr[0] > 0)
				{
                    card1 = GetCardInfoByIdx(m_slotDataArr.m_slotResultCardIdArr[0]);
                    var infoCard1 = GetInfoCard(card1, m_slotDataArr.m_slotResultCardGradeArr[0]);
                    listRouletteResultCard.Add(infoCard1); // card1
                }

                MBCard card2 = null;
                if (m_slotDataArr.m_slotResultCardIdArr[1] > 0)
				{
                    card2 = GetCardInfoByIdx(m_slotDataArr.m_slotResultCardIdArr[1]);
                    var infoCard2 = GetInfoCard(card2, m_slotDataArr.m_slotResultCardGradeArr[1]);
                    listRouletteResultCard.Add(infoCard2); // card2
                }

                MBCard card3 = null;
                if (m_slotDataArr.m_slotResultCardIdArr[2] > 0)
				{
                    card3 = GetCardInfoByIdx(m_slotDataArr.m_slotResultCardIdArr[2]);
                    var infoCard3 = GetInfoCard(card3, m_slotDataArr.m_slotResultCardGradeArr[2]);
                    listRouletteResultCard.Add(infoCard3); // card3
                }

				// Sums the default prices of the filled slots, which case 6 reads later. For
				// example 30 + (empty) + 20 gives 50.
				m_nTotalBuildingPrice = 0;
                if (card1 != null) m_nTotalBuildingPrice += card1.m_dDefaultPrice;
                if (card2 != null) m_nTotalBuildingPrice += card2.m_dDefaultPrice;
                if (card3 != null) m_nTotalBuildingPrice += card3.m_dDefaultPrice;

                // 슬롯 결과 보여주기
				ShowOtherResultCard();
				// Counts shown slot results. The index-0 step resets the counter to 0.
				m_nResultSlotType++;
                break;

	    case 14: // 빵점이면
			SetSlotDataSetting();
			Instance().SetCombackCamera();

			if(GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
			{
				GetCurrentChessMan().SetAniState(MB_CHESSMAN_ANI_STATE.GOOD, false);
			}

			// The buy popup is shown only outside the forced-buy tutorial, which goes on through
			// bNextTuto.
			if(!MBGlobal.Instance().IsForceBuyTuto){
			var ulandData = MBLandManager.Instance().GetLandDataByID(GetCurrentChessMan().GetCurrentLand().n_Id);
			MBPopupManager.Instance().AddPopup_Buy_Land(GetCurrentChessMan(), GetCurrentChessMan().GetCurrentLand(), ulandData.d_PriceBuy, ulandData.d_PriceBuy, 0, 0);
			}

			bNextTuto = true;

				break;
	    case 15: // 주사위에서 캐릭터 보여주기
			// Puts the current chessman's info panel in its tutorial position and shows the
			// chessman.
			MBChessMan m = GetCurrentChessMan();
			m.obj_UserInfo.m_bSetTutoPosition = true;
			m.gameObject.SetActive(true);
				break;
		case 16: // 강제구입 튜토리얼
			// Chains on only in the forced-buy tutorial, otherwise the step waits for some other
			// trigger.
			if(MBGlobal.Instance().IsForceBuyTuto)
			{
				bNextTuto = true;
			}
			break;
		case 99:
			break;
		}

        // Every step except a focus step hides the explanation panel here, even if a case above
        // showed it.
        if (TutoData.m_nTutoType != 1 && null != m_objTutorialManager)
            m_objTutorialManager.ShowExplainOjbect (false);
		Debug.Log1("bNextTuto"+bNextTuto);
		// The flag is cleared before recursing so the next step starts with it off. Steps keep
		// chaining while they set it again.
		if(bNextTuto)
		{
			bNextTuto = false;
			SetNextTutorialIndex();
		}
	}

	/// <summary>
	/// Adds nPrice to both cash and total money, shows the gold effect, plays the matching
	/// animation and recomputes ranks.
	/// </summary>
	private void _SetMoneyInfo(MBChessMan chessman, double nPrice, bool setAll = true)
	{
		var chess = chessman;
		double resultVal = 0;
		
		var chessCash = chess.GetMoneyCash();
		var chessGold = chess.GetMoneyTotal();
		var newCash = chessCash + nPrice;
		var newGold = chessGold + nPrice;
		
		// Example: cash 1000 and delta -300 give newCash 700 and resultVal -300. A delta of 0
		// leaves both values equal, and the method returns with nothing changed.
		if(newCash != chessCash)
		{
			resultVal = newCash - chessCash;
		}else if(newGold != chessGold)
		{
			resultVal = newGold - chessGold;
		}else
			return;
		// A chessman with a nonzero m_dBonusSalary is left unchanged unless the action state is
		// TRAVEL_SELECT.
		if(resultVal == 0 || chess.m_dBonusSalary != 0)
		{
			if(Instance().GetActionState()!= MB_ACTION_STATE.TRAVEL_SELECT)
				return;
		}
		if(chess != null)
		{
			double tota = 0;
			tota = newGold - chessGold;
				chess.obj_UserInfo.SetGoldEffect(tota);
		}
		
		chess.SetMoneyData(newGold, newCash);

		// The cash animation plays when cash changed, otherwise the total-money animation.
		if(newCash != chessCash)
		{
			chess.CashMoneyAni();
		}else
		{
			chess.TotalMoneyAni();
		}
		
		SetRank();
	}


	/// <summary>
	/// Moves on only in MOVE_FINISHED, so calls in any other state do nothing.
	/// </summary>
	public void UpdateTutorialAction()
	{
		if(e_GameState == MB_GAME_STATE.MOVE_FINISHED)
		{
			// For target 2 the mover pays the toll to the land's first listed chessman, capped at
			// the cash it has. Cash 200 against a toll of 500 pays 200.
			if(TutoData.m_nCharTarger == 2)
			{
				MBChessMan chess = GetCurrentChessMan();
				MBLand tLand = chess.GetCurrentLand();
				chess.RentCostPopup(tLand.GetLandUIPassagePrice(), null);

				double _nPaymentPassageMoney;
				if(chess.GetMoneyCash() < tLand.GetLandUIPassagePrice())
					_nPaymentPassageMoney = chess.GetMoneyCash();
				else
					_nPaymentPassageMoney = tLand.GetLandUIPassagePrice();
				chess.PayPassageMoneyTo(tLand.e_Owner, _nPaymentPassageMoney, false);
				_SetMoneyInfo(chess, -_nPaymentPassageMoney, false);
				_SetMoneyInfo(tLand.GetLandChessman()[0], _nPaymentPassageMoney, false);

				MBChessMan cm = MBChessManManager.Instance().GetChessManByOrder(MB_CHESSMAN.ORDER_0);
				cm.SetAniState(MB_CHESSMAN_ANI_STATE.PROVOKE, false);
				GetCurrentChessMan().SetAniState(MB_CHESSMAN_ANI_STATE.BAD, false);
			}

			SetNextTutorialIndex();
		}


	}


	/// <summary>
	/// Compares b to a, so sorting with it orders money from highest to lowest.
	/// </summary>
	static int MoneySort(double a, double b)
	{
		return b.CompareTo(a);
	}
	
	/// <summary>
	/// Gives ranks by total money in descending order. Equal totals are handled once in the outer
	/// loop, but each matching chessman still gets its own next rank. Totals 500, 300, 300 give
	/// ranks 1, 2, 3, the tie in dictionary enumeration order.
	/// </summary>
	private void SetRank()
	{
		Dictionary<MB_CHESSMAN, double> dic = new Dictionary<MB_CHESSMAN, double>();
		List<double> list = new List<double>();
		
		for ( int i = 0; i < Instance().n_ChessManNumber; i++)
		{
			MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
			if(chessman != null)
			{
				dic.Add(chessman.e_Order, chessman.GetMoneyTotal());
				list.Add(chessman.GetMoneyTotal());
			}
		}
		list.Sort(MoneySort);
		
		int rank = 1;
		
		for ( int i = 0; i < list.Count; i++)
		{
			if(i > 0 && list[i] == list[i - 1])
				continue;
			foreach(KeyValuePair<MB_CHESSMAN, double> pair in dic)
			{
				if(pair.Value == list[i])
				{
					MBChessMan chessman = MBChessManManager.Instance().GetChessManByOrder(pair.Key);						
					chessman.obj_UserInfo.SetRank(rank);
					chessman.SetRank(rank);

					rank++;
				}
			}
		}
	}


	// 내 턴이 시작하기 직전
	public void AddGameTutorialAction(MB_GAME_ACTION emAction)
	{
		// Actions with no case here are ignored.
		switch (emAction)
		{
		// Marks only the current chessman as current, brings the camera back to it unless already
		// in COMEBACK_CAMERA, then shows only that chessman.
		case MB_GAME_ACTION.TURN_START:
			// 케릭터 일단 전부 끄고
			for(int i =0; i < n_ChessManNumber; i++)
			{
				MBChessMan _obj_NewChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
				if(_obj_NewChessMan != null)
				{
					_obj_NewChessMan.obj_UserInfo.SetCurrent(_obj_NewChessMan.e_Order == e_ChessManCurrent);
				}
			}

			if( e_GameState != MB_GAME_STATE.COMEBACK_CAMERA)
			{
				if(GetCurrentChessMan() != null)
				GetCurrentChessMan().TutoComBackCamera();
			}

			// 켜줄 케릭터
			MBChessManManager.Instance().SetChessManActiveAllOff();

			// After every chessman is turned off, this pass turns on only the one matching
			// e_ChessManCurrent.
			for(int i = 0; i < n_ChessManNumber; i++)
			{
				MBChessMan _obj_NewChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
				if(_obj_NewChessMan != null)
				{
					_obj_NewChessMan.obj_UserInfo.SetCurrent(_obj_NewChessMan.e_Order == e_ChessManCurrent);
					if(_obj_NewChessMan.e_Order == e_ChessManCurrent)
					{
						MBChessManManager.Instance().SetChessManActive(_obj_NewChessMan, true);
					}
				}
			}
			break;

		case MB_GAME_ACTION.GOLD_KEY_LAND_UPDATE:
			MBLand landLive;
			// The gold-key land is id 19 when the tutorial index is 6 and id 29 otherwise. Nothing
			// loads if that land is not found.
			if(m_tutoInfo.nTutorialIndex == 6)
			{
				landLive = MBLandManager.Instance().GetLandById(19);
			}else{
				landLive = MBLandManager.Instance().GetLandById(29);
			}
			
			if(null != landLive)
			{
				LoadGoldKeyObject(landLive, true);
				MBSoundManager.Instance().PlayOneVoice("nar_goldkey");
			}
			break;
		case MB_GAME_ACTION.DICE_ROLL:
				// Reloads the step data so the dice come from its m_vDiceNum. For example (3, 4)
				// gives a move count of 7.
				ChangeGameState(MB_GAME_STATE.DICE_ROLL, MB_GAME_ACTION.NONE);

				MBChessMan chessMan = GetCurrentChessMan();

				TutoData = MBInGameTutoData.GetData(m_nTutoIdx);

				n_Dice[0] = (int)TutoData.m_vDiceNum.x;
				n_Dice[1] = (int)TutoData.m_vDiceNum.y;

				chessMan.m_nMoveCount = n_Dice[0] + n_Dice[1];
				chessMan.SetDiceNumber(n_Dice[0], n_Dice[1]);
				
				m_CurrentDice3D = chessMan.Get3DDice();
				if(m_CurrentDice3D != null)
				{
					m_CurrentDice3D.ShowDice(GetDice(0), GetDice(1));
				}
			break;
			
		case MB_GAME_ACTION.LAND_ARRIVAL:
			// Starts movement only if not already moving, so repeated calls do not restart it.
			if(e_GameState != MB_GAME_STATE.MOVING)
				ChangeGameState(MB_GAME_STATE.MOVING, MB_GAME_ACTION.LAND_ARRIVAL);
			break;
			
		case MB_GAME_ACTION.OPEN_CARD_INFO: // 뤌렛 카드 오픈
			// Ignored while the card result or roulette card is already showing, so one reveal
			// applies its money and ownership once.
			if(e_GameState == MB_GAME_STATE.CARD_RESULT || e_GameState == MB_GAME_STATE.SHOW_ROULETTE_CARD)
				break;
			
			var chessMan_ = GetCurrentChessMan();
			var land = chessMan_.GetCurrentLand();
			MBInfoCard infoCard = new MBInfoCard();
			// ORDER_0 reveals its chosen roulette card and flags building parts when the
			// chance-card value equals the bonus number. Other chessmen use otherCard.
			if(GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
			{
				if(m_SelectRouletteCard.InfoCard.m_blnChanceCard == MBUtil.GetCardInfoBonusNum())
				{
					Instance().m_bBuildingParts = true;
				}
				infoCard.SetData(m_SelectRouletteCard.InfoCard);
			}else
				infoCard.SetData(otherCard);
			
			// Ownership moves to the mover when the land is unowned or held by another team. The
			// buy voice plays only for unowned land.
			if(land.e_Owner == MB_CHESSMAN.NULL || !MBUtil.IsSameTeam(chessMan_.e_Order,land.e_Owner))
			{
				
				if(land.e_Owner == MB_CHESSMAN.NULL)
				{
					MBSoundManager.Instance().PlayCharacterVoice(chessMan_.CharacterData.m_nId, "buyland");
				}
				
				land.ChangeOwner(chessMan_.e_Order);
			}
			
			land.f_objNameTimer = 0.0001f;
			chessMan_.ChangeState(MB_CHESSMAN_STATE.READY, MB_GAME_ACTION.OPEN_CARD_INFO);
            
			m_objCardUi.SetCard(land.n_Id, chessMan_.e_Order, infoCard);

			// Adds up card base prices per land id. BusterModeEffect and UpdateLandPrice read this
			// by direct index, so they throw KeyNotFoundException for a land that never had a card
			// revealed.
			if(m_tutoInfo.dicLandBuildingPrice.ContainsKey(land.n_Id))
			{
				m_tutoInfo.dicLandBuildingPrice[land.n_Id] += infoCard.m_basePrice;
			}else
				m_tutoInfo.dicLandBuildingPrice.Add(land.n_Id, infoCard.m_basePrice);

			if(GetCurrentChessMan().e_Order == MB_CHESSMAN.ORDER_0)
			{
				ChangeGameState(MB_GAME_STATE.SHOW_ROULETTE_CARD, MB_GAME_ACTION.OPEN_CARD_INFO);
			}else
				ChangeGameState(MB_GAME_STATE.SHOW_ROULETTE_CARD, MB_GAME_ACTION.OPEN_CARD_INFO);
			
			// Example: cash 1000, land price 200 and roulette cost 50 give cash 750. A total of
			// 1000 with base price 300 gives 1250.
			var changeCash = chessMan_.GetMoneyCash() - land.GetPrice() - m_dTutoRoulleteCost;
			var changeGold = chessMan_.GetMoneyTotal() + infoCard.m_basePrice - m_dTutoRoulleteCost;
			
			FMMoneyFlow.Instance().SetMoney(chessMan_.e_Order, changeCash, changeGold, false);
			
			SetRank();

			
			break;
			
		case MB_GAME_ACTION.BUILDING_ROULETTE_SELECTING: 
			var chessman = GetCurrentChessMan();
			// Opens the roulette only for a local player who has not yet selected a card.
			if(chessman.e_UserType == MB_USER_TYPE.LOCAL)
			{
				if(m_SelectRouletteCard != null)
					break;
				MBSoundManager.Instance().PlayCharacterVoice(chessman.CharacterData.m_nId, "buyland");
				ChangeGameState(MB_GAME_STATE.SHOW_ROULETTE, MB_GAME_ACTION.NONE);
			}
			break;
		case MB_GAME_ACTION.LAND_INFO_UPDATE:
			// Reuses chessMan_ and land declared in the OPEN_CARD_INFO case, because all cases
			// share the switch scope.
			chessMan_ = GetCurrentChessMan();
			land = chessMan_.GetCurrentLand();
			
			UpdateLandPrice(land);
			break;
		case MB_GAME_ACTION.GAME_RESULT:
			// Hides the dice and auto controls, swaps in the user's card list as the result list
			// and shows the end-reason popup. The result-card popup follows 3 s later.
			Instance().m_SceneGame.SetExitBtn(false);
			m_SceneGame.HideAutoOffButton();
			Hide3DDice();
			obj_GameDiceButton.Enable(false);
			obj_Dice.PlayDiceUIAni(false);
			if(obj_GameDiceFever != null)
				obj_GameDiceFever.gameObject.SetActive(false);
			Instance().m_SceneGame.SetAutoStateButton(false);
			Instance().m_SceneGame.HideAutoOffButton();
			if(Instance().listResultCard == null)  Instance().listResultCard = new List<MBInfoCard>();
			Instance().listResultCard.Clear();
			Instance().listResultCard = MBUserInfo.Instance.listCard;
			var popup = MBPopupManager.Instance().AddPopup_ReasonOfEnd();
			popup.GetComponent<Popup_ReasonOfEnd>().SetData(Popup_ReasonOfEnd.eReasonOfEnd.eBankrupt);
			MBGlobal.Instance().DelayFunc(3.0f, () =>
			                              {
											MBPopupManager.Instance().AddPopup_ResultCard(popup.GetComponent<Popup_ReasonOfEnd>()); 
				});
			break;

		case MB_GAME_ACTION.BANKRUPT:
			// Other chessmen play the provoke animation before the current one goes bankrupt. Its
			// money flow is then set and any running action is told it has finished.
			var ea = GetCurrentChessMan();
			ea.RemoveSellPanel();
			var chars = MBChessManManager.Instance().GetChessManList();
			foreach(var item in chars)
			{
				if(item == ea)
					continue;
				
				item.SetAniState(MB_CHESSMAN_ANI_STATE.PROVOKE, true);
			}
			MBSoundManager.Instance().PlayOneVoice("nar_bankrupt", true, ea, 0.7f);
			ea.Bankrupt(ea.GetMoneyTotal());
			FMMoneyFlow.Instance().SetMoney(ea.e_Order, 0,-1280000, false);
			if(m_CurAction != null)
				m_CurAction.ActionFinished(MB_GAME_ACTION.BANKRUPT);
			break;

		case MB_GAME_ACTION.LAND_ARRIVAL_OLYMPIC_SELECT:
			// 올림픽 선택하기.
			MBChessMan losChessMan = GetCurrentChessMan();
			losChessMan.ChangeState(MB_CHESSMAN_STATE.READY, MB_GAME_ACTION.NONE);
			MBSoundManager.Instance().PlayOneShot("pricerocket");
			BusterModeStart();
			break;
		}
	}
	
	/// <summary>
	/// Sets total money to cash plus dTotalMoney, which BusterModeEffect adds up.
	/// </summary>
	void SetUserMoney(MB_CHESSMAN eChessMan)
	{
		var ch = MBChessManManager.Instance().GetChessManByOrder(eChessMan);
		var changeCash = ch.GetMoneyCash();
		var changeGold = ch.GetMoneyCash() + dTotalMoney;

		FMMoneyFlow.Instance().SetMoney(eChessMan, changeCash, changeGold, false);
		
		SetRank();
	}


	/// <summary>
	/// Example: price 100, building 50 and an original multiple of 1 give origin 150 and a multiple
	/// of 2. 150 × 3 = 450 is added to dTotalMoney. The visual effect plays 1.3 s later.
	/// </summary>
	void BusterModeEffect(MBLand _obj_Land)
	{
		var obj_Land = _obj_Land;
		double origin = obj_Land.GetPrice() + m_tutoInfo.dicLandBuildingPrice[obj_Land.n_Id];
		
		obj_Land.m_nOlympicMultiplyValue = 1.0f;
		double _nMultipleValue = obj_Land.m_nOriginalMultipleValue  + obj_Land.m_nOlympicMultiplyValue;
		double _nPassageTollMoney = origin;
		
		MBGlobal.Instance().DelayFunc(1.3f, ()=>{
			obj_Land.BusterEffect();
		});
		

		obj_Land.SetPassageMoney(_nPassageTollMoney, true);
		obj_Land.SetTotalMultiplePrice(_nMultipleValue+1,false);

		dTotalMoney += origin * (_nMultipleValue+1);
		obj_Land.SetBuildingTotalMoney(m_tutoInfo.dicLandBuildingPrice[obj_Land.n_Id]);
	}
	/// <summary>
	/// dTotalMoney is cleared first so each price rise adds up only its own lands.
	/// </summary>
	void BusterModeStart()
	{
		var chessMan = GetCurrentChessMan().e_Order;
		dTotalMoney = 0;
		BusterLandUpdateTutorial(true, chessMan);
	}


	/// <summary>
	/// The bBust pass highlights lands: with an owner it applies the effect to that owner's lands,
	/// with NULL it only highlights every owned land. Two seconds later the normal pass restores
	/// the blocks and advances the tutorial before SetUserMoney applies the money.
	/// </summary>
	void BusterLandUpdateTutorial(bool bBust = false, MB_CHESSMAN eChassMan = MB_CHESSMAN.NULL)
	{
		if(bBust)
		{
			Instance().SetCombackCamera();
			MBLandManager.Instance().ClearBrightLand();
			if(eChassMan != MB_CHESSMAN.NULL)
			{
				for(var i =0; i < MBLandManager.Instance().l_Land.Count; ++i)
				{
					if(MBLandManager.Instance().l_Land[i].e_Owner == eChassMan)
					{
						MBLandManager.Instance().l_Land[i].bBustRent = false;
						MBLandManager.Instance().AddBirghtLand(MBLandManager.Instance().l_Land[i].n_LandDataIdx);
						BusterModeEffect(MBLandManager.Instance().l_Land[i]);
					}
				}
				Instance().ChangeGameState(MB_GAME_STATE.PRICE_RISE_EFFECT, MB_GAME_ACTION.NONE);
			}
			else
			{
				for(var i =0; i < MBLandManager.Instance().l_Land.Count; ++i)
				{
					if(MBLandManager.Instance().l_Land[i].e_Owner != MB_CHESSMAN.NULL)
					{
						MBLandManager.Instance().l_Land[i].bBustRent = false;
						MBLandManager.Instance().AddBirghtLand(MBLandManager.Instance().l_Land[i].n_LandDataIdx);
					}
				}
			}
			MBGlobal.Instance().DelayFunc(2, ()=>
			{
				BusterLandUpdateTutorial();
				SetUserMoney(eChassMan);
			});
		}
		else
		{
			MBLandManager.Instance().ChangeBlockToNormal();
			Instance().ChangeGameState(MB_GAME_STATE.PRICE_RISE_EFFECT_FINISHED, MB_GAME_ACTION.NONE);
			SetNextTutorialIndex();
		}
		
		
	}

	/// <summary>
	/// Applies the same toll and multiplier display as BusterModeEffect, but changes neither the
	/// Olympic value nor dTotalMoney.
	/// </summary>
	void UpdateLandPrice(MBLand obj_Land)
	{
		var totalBuildingLandPrice = obj_Land.GetPrice() + m_tutoInfo.dicLandBuildingPrice[obj_Land.n_Id];
		var _nMultipleValue = obj_Land.m_nOriginalMultipleValue  + obj_Land.m_nOlympicMultiplyValue;
		var _nPassageTollMoney = totalBuildingLandPrice;
		obj_Land.SetTotalMultiplePrice(_nMultipleValue+1,false);
		obj_Land.SetPassageMoney(_nPassageTollMoney, true);
		obj_Land.SetBuildingTotalMoney(m_tutoInfo.dicLandBuildingPrice[obj_Land.n_Id]);
	}

	void setTutoSlotCard(int _lineNum)
	{
		var lineNum = _lineNum;
		int nCardType;
		int nValue;
		bool bSelect;
		
		switch(lineNum)
		{
		case 1:
			if (dicRouletteCard == null)
			{
				dicRouletteCard = new Dictionary<string, List<MBSimpleRouletteData>>();				
			}else
				dicRouletteCard.Clear();
			
			dicRouletteCard.Add("1line", new List<MBSimpleRouletteData>());

			if (bIsSelectResultCard == null)
			{
				bIsSelectResultCard = new bool[3];
			}else
				for(var i = 0; i < bIsSelectResultCard.Length; ++i)
				{
					bIsSelectResultCard[i] = false;
				}
			
			if (listRouletteResultCard == null)
			{
				listRouletteResultCard = new List<MBInfoCard>();				
			}else
				listRouletteResultCard.Clear();
			
			bIsSelectResultCard[0] = true;	
			break;
			
		case 2:
			dicRouletteCard.Add("2line", new List<MBSimpleRouletteData>());
			bIsSelectResultCard[1] = true;
			break;
			
		case 3:
			dicRouletteCard.Add("3line", new List<MBSimpleRouletteData>());
			bIsSelectResultCard[2] = true;
			break;
		}
		
		// Each line gets ten identical entries, each with card type 0, the same fixed value,
		// marked selected and linked to its card info.
		for(int i = 0; i < 10; i++)
		{
			nCardType = 0;
			nValue = 81499;
			bSelect = true;
			
			MBSimpleRouletteData data = new MBSimpleRouletteData();
			data.m_nLineNum = lineNum;
			data.m_nCardType = nCardType;
			data.m_nValue = nValue;
			data.m_bSelect = bSelect;

			if (data.m_nCardType == 0 || data.m_nCardType == 1)
			{
				MBCard card = GetCardInfoByIdx(nValue);
				data.m_cardInfo = card;
			}

			switch(lineNum)
			{
			case 1:
			dicRouletteCard["1line"].Add(data);
			break;
			
			case 2:
			dicRouletteCard["2line"].Add(data);
			break;
			
			case 3:
			dicRouletteCard["3line"].Add(data);
			break;
			}
		}
	}
}
