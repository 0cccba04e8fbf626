/*
 * Drives the board game's slot roulette and card roulette. SetSlotCardSetting picks the full or
 * mini slot popup and places it, then fills its three reels from the "1line", "2line" and "3line"
 * lists of dicRouletteCard. SetSlotData then reads the selected card on each reel, rolls the
 * random weights that set the result positions and the AI chat state, and passes them all to
 * MBSimpleRoulette.DataSet. SetSlotData works on m_objOtherBuildPop, which SetSlotCardSetting
 * assigns, so the setup call has to come first. SetRouletteState shows or hides the card roulette.
 * When it shows it, it either echoes the picked card to the server and stores it for
 * SkipExpSetRoulette, or, in the tutorial, spins at once.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public partial class MBGamePlayManager
{
	#region SlotReelSet
	/// <summary>
	/// Builds the slot popup for the current turn. MINI uses the small popup placed above a board
	/// piece, and any other type uses the full popup, centred. The reels are reset, each slot is
	/// filled from dicRouletteCard, and the popup is activated last.
	/// </summary>
	public void SetSlotCardSetting( MB_SlotType e_type, bool bPlay, bool bGoldkeyLand)
	{
		if (e_type == MB_SlotType.MINI)
		{
			m_objOtherBuildPop = Instance().m_SceneGame.m_objSimpleSlotMini;			
		}
		else
		{
			m_objOtherBuildPop = Instance().m_SceneGame.m_objSimpleSlot;
			// Only the full-size slot dims the board behind it.
			m_SceneGame.SetBlackBgView(true, true);
		}
		bool[] arrLandMark = { false, false, false };

		// Both ids are reset to -1 first. The in-game tutorial therefore leaves them at -1, and
		// only a real game copies them from m_SlotReelDataInfo.
		Instance().m_nSlotOrder = -1;
		Instance().m_nSlotLandId = -1;
		MBChessMan currentChessMan = GetCurrentChessMan();
		if (!MBTutorialManager.Instance().IsIngameTutorial)
		{
			Instance().m_nSlotOrder = m_SlotReelDataInfo.m_nOrder;
			Instance().m_nSlotLandId = m_SlotReelDataInfo.m_nLandId;
		}
               
		Vector3 pos = MBChessManManager.Instance().GetChessManByOrder(currentChessMan.e_Order).transform.localPosition;
		// The mini popup sits 278 units above the current piece and is capped at 413. For example,
		// pos.y 200 gives 478, which is clamped to 413, while pos.y 50 gives 328.
		float fy = 278.0f;
		float posy = (pos.y + fy);
		posy = Mathf.Min(413f, posy);
		// When another player's linked land purchase or building triggered the slot, the popup is
		// anchored to that player's clicked land instead, with a smaller offset of 100. For
		// example, a land at y 350 gives 450, which is clamped to 413.
		if ((LinkBuyLand && IsMyTurn() == false) || (OtherMakeBuilding && IsMyTurn() == false)) {
			int id = Instance().GetCurrentChessMan().n_ClickLandId;
			MBLand m_land = MBLandManager.Instance().GetLandById(id);
			pos = m_land.transform.localPosition;
			fy = 100.0f;
			posy = (pos.y + fy);
			posy = Mathf.Min(413f, posy);
		}
		// Both flags are consumed here, so the next slot goes back to anchoring on the piece
		// unless they are set again.
		OtherMakeBuilding = false;
		LinkBuyLand = false;
		if(e_type == MB_SlotType.MINI)
		{
			// The mini popup is nudged 12 units left of the anchor and keeps its own z.
			m_objOtherBuildPop.transform.localPosition = new Vector3(pos.x - 12.0f, posy, m_objOtherBuildPop.transform.localPosition.z);			
		}
		else
		{
			m_objOtherBuildPop.transform.localPosition = Vector3.zero;
		}

		MBCard simpleCard;

		MBSimpleRoulette simpleRoulette = m_objOtherBuildPop.GetComponent<MBSimpleRoulette>();

		// Without the roulette component nothing can be shown. The method returns before the popup
		// is activated, but the two flags above have already been cleared.
		if(null == simpleRoulette)
		{
            Debug.LogError("null == simpleRoulette, slot type: " + e_type);

			return;
		}
		// Each reel grid is moved back to its origin and told to lay out its children again, so a
		// new spin starts from a fresh layout.
		simpleRoulette.m_bTotalStart = false;
		GameObject line1 = simpleRoulette.goLine1;
		line1.transform.localPosition = Vector3.zero;
		GameObject line2 = simpleRoulette.goLine2;
		line2.transform.localPosition = Vector3.zero;
		GameObject line3 = simpleRoulette.goLine3;
		line3.transform.localPosition = Vector3.zero;
		line1.GetComponent< UIGrid >().repositionNow = true;
		line2.GetComponent< UIGrid >().repositionNow = true;
		line3.GetComponent< UIGrid >().repositionNow = true;

		// This is the same component as simpleRoulette, fetched a second time.
		MBSimpleRoulette simpleROul = m_objOtherBuildPop.GetComponent<MBSimpleRoulette>();
		simpleROul.m_eRouletteType = e_type;
		simpleROul.SetFrameVisibleOff();
		simpleROul.BackGroundViewOff();


		MBLand m_nowLand;
		// A nonzero clicked land id takes priority over the piece's current land. The flag label
		// and sprite come from that land's nation.
		if(Instance().GetCurrentChessMan().n_ClickLandId != 0)
		{
			int id = Instance().GetCurrentChessMan().n_ClickLandId;
			m_nowLand = MBLandManager.Instance().GetLandById(id);
		}
		else
		{
			m_nowLand = Instance().GetCurrentChessMan().GetCurrentLand();
		}
		simpleRoulette.lbFlagName.text = m_nowLand.obj_LandData.m_objNation.m_strName;
		simpleRoulette.sprFlagImage.spriteName = m_nowLand.obj_LandData.m_objNation.m_strSpriteName;

		// 1.
		for( int i = 0; i < dicRouletteCard["1line"].Count; ++i )
		{
			// Child i of the reel grid shows entry i of the list, so the grid needs at least as
			// many children as the list has entries. Each slot has its rotation zeroed and all its
			// children hidden before one display path switches the right parts back on.
			MB_CARD_TYPE e_cardtype = (MB_CARD_TYPE)dicRouletteCard["1line"][i].m_nCardType;
			// Any card on this reel that carries a landmark marks the whole reel for the landmark
			// check at the end.
			if( dicRouletteCard["1line"][i].m_bHaveLandmark )
			{
				arrLandMark[0] = true;
			}
			GameObject obj;
			line1.transform.GetChild(i).gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			for( int j = 0; j < line1.transform.GetChild(i).childCount; j++ )
			{
				obj = line1.transform.GetChild(i).GetChild(j).gameObject;
				obj.SetActive(false);
			}
			// Multy and Gold cards are drawn by type. Other cards with card info get a full card
			// frame, and entries without info get an empty frame.
			if( e_cardtype == MB_CARD_TYPE.Multy )
			{
				SetSimpleRouletteByType(line1.transform.GetChild(i).gameObject, dicRouletteCard["1line"][i], e_type);
			}
			else if( e_cardtype == MB_CARD_TYPE.Gold )
			{
				SetSimpleRouletteByType(line1.transform.GetChild(i).gameObject, dicRouletteCard["1line"][i], e_type);
			}
			else if( dicRouletteCard["1line"][i].m_cardInfo != null )
			{
				simpleCard = dicRouletteCard["1line"][i].m_cardInfo;
				simpleCard.CardType = e_cardtype;

				MBSimpleCard simpleCarding = line1.transform.GetChild(i).GetComponent<MBSimpleCard>();
				if(null == simpleCarding)
                {
                    Debug.LogError("null == simpleCard, card id: " + simpleCard.m_nId + ", card type: " + e_cardtype);

					// Skipping leaves this slot with every child hidden by the loop above.
					continue;
				}
                SetSimpleRouletteCard(simpleCarding.goCardFrame, simpleCard, e_type, dicRouletteCard["1line"][i].m_bBuff);
			}
			else
			{
				EmptyCardSet(line1.transform.GetChild(i).Find("CardFrame").gameObject, e_type);
			}
		}

		// 2.
		for( int i = 0; i < dicRouletteCard["2line"].Count; ++i )
		{
			// Reel 2 is filled by the same steps as reel 1 and reports landmarks into
			// arrLandMark[1].
			MB_CARD_TYPE e_cardtype = (MB_CARD_TYPE)dicRouletteCard["2line"][i].m_nCardType;
			if( dicRouletteCard["2line"][i].m_bHaveLandmark )
			{
				arrLandMark[1] = true;
			}
			GameObject obj;
			line2.transform.GetChild(i).gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			for( int j = 0; j < line2.transform.GetChild(i).childCount; j++ )
			{
				obj = line2.transform.GetChild(i).GetChild(j).gameObject;
				obj.SetActive(false);
			}
			if( e_cardtype == MB_CARD_TYPE.Multy )
			{
				SetSimpleRouletteByType(line2.transform.GetChild(i).gameObject, dicRouletteCard["2line"][i], e_type);
			}
			else if( e_cardtype == MB_CARD_TYPE.Gold )
			{
				SetSimpleRouletteByType(line2.transform.GetChild(i).gameObject, dicRouletteCard["2line"][i], e_type);
			}
			else if( dicRouletteCard["2line"][i].m_cardInfo != null )
			{
				simpleCard = dicRouletteCard["2line"][i].m_cardInfo;
				simpleCard.CardType = e_cardtype;
				MBSimpleCard simpleCarding = line2.transform.GetChild(i).GetComponent<MBSimpleCard>();
				if(null == simpleCarding)
				{
					Debug.LogError("null == simpleCard, card id: " + simpleCard.m_nId + ", card type: " + e_cardtype);
					
					continue;
				}
                SetSimpleRouletteCard(simpleCarding.goCardFrame, simpleCard, e_type, dicRouletteCard["2line"][i].m_bBuff);
			}
			else
			{
				EmptyCardSet(line2.transform.GetChild(i).Find("CardFrame").gameObject, e_type);
			}
		}

		// 3.
		for( int i = 0; i < dicRouletteCard["3line"].Count; ++i )
		{
			// Reel 3 is filled by the same steps as reel 1 and reports landmarks into
			// arrLandMark[2].
			MB_CARD_TYPE e_cardtype = (MB_CARD_TYPE)dicRouletteCard["3line"][i].m_nCardType;
			if( dicRouletteCard["3line"][i].m_bHaveLandmark )
			{
				arrLandMark[2] = true;
			}
			GameObject obj;
			line3.transform.GetChild(i).gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
			for( int j = 0; j < line3.transform.GetChild(i).childCount; j++ )
			{
				obj = line3.transform.GetChild(i).GetChild(j).gameObject;
				obj.SetActive(false);
			}
			if( e_cardtype == MB_CARD_TYPE.Multy )
			{
				SetSimpleRouletteByType(line3.transform.GetChild(i).gameObject, dicRouletteCard["3line"][i], e_type);
			}
			else if( e_cardtype == MB_CARD_TYPE.Gold )
			{
				SetSimpleRouletteByType(line3.transform.GetChild(i).gameObject, dicRouletteCard["3line"][i], e_type);
			}
			else if( dicRouletteCard["3line"][i].m_cardInfo != null )
			{
				simpleCard = dicRouletteCard["3line"][i].m_cardInfo;
				simpleCard.CardType = e_cardtype;
				MBSimpleCard simpleCarding = line3.transform.GetChild(i).GetComponent<MBSimpleCard>();
				if(null == simpleCarding)
				{
					Debug.LogError("null == simpleCard, card id: " + simpleCard.m_nId + ", card type: " + e_cardtype);
					
					continue;
				}
                SetSimpleRouletteCard(simpleCarding.goCardFrame, simpleCard, e_type, dicRouletteCard["3line"][i].m_bBuff);
			}
			else
			{
				EmptyCardSet(line3.transform.GetChild(i).Find("CardFrame").gameObject, e_type);
			}
		}

		// Only the full slot runs the landmark check. With bGoldkeyLand set, a second check runs
		// with all three reels marked.
		if( e_type.Equals(MB_SlotType.NORMAL) )
		{
			simpleROul.LandMarkCheck(arrLandMark);
            if (bGoldkeyLand)
            {
                for (int i = 0; i < arrLandMark.Length; i++)
                {
                    arrLandMark[i] = true;
                }
                simpleROul.LandMarkCheck(arrLandMark);
            }
		}

		// The effects are reset before the popup becomes visible, so the previous spin's effects
		// are not shown.
		m_objOtherBuildPop.GetComponent< MBSimpleRoulette >().ResetEffect( e_type );
		m_objOtherBuildPop.SetActive( true );
	}// SetSlotCardSetting()

	/// <summary>
	/// Returns false when the type matches NORMAL, SUPER or BONUS, or passes the combined SELECTKEY
	/// and SELECTOR test, and true otherwise. SetSlotData only runs its last-two-digit value check
	/// on cards for which this returns true.
	/// </summary>
	public bool IsDefaultCard( int _nCardType )
	{
		bool bRet = false;
		if (_nCardType == (int)MB_CARD_TYPE.NORMAL || _nCardType == (int)MB_CARD_TYPE.SUPER || _nCardType == (int)MB_CARD_TYPE.BONUS || 
		   _nCardType == (int)MB_CARD_TYPE.SELECTKEY && _nCardType == (int)MB_CARD_TYPE.SELECTOR)
		{
			bRet = false;
		}
		else
		{
			bRet = true;
		}
		return bRet;
	}

	/// <summary>
	/// Works out the spin result for the popup that SetSlotCardSetting prepared. The reel type is
	/// MINI whenever it is not the local player's turn. nSelectCards is only used in the tutorial,
	/// and only when it is non-empty.
	/// </summary>
	public void SetSlotData( int[] nSelectCards = null )
	{
		MB_SlotType e_type = MB_SlotType.NORMAL;

		if( !IsMyTurn() )
		{
			e_type = MB_SlotType.MINI;
		}

		MBChessMan currentChessMan = GetCurrentChessMan();

		int[] arrSelectCards = new int[3];							// 각 줄 별로 선택된 카드
		int[] arrResultCardIndex = { 1, 2, 3 };						// bonus의 결과 카드 위치
		int[] arrBaseRandomRange = { 8, 6, 4 };						// bonus를 선택할 확률
		int[] arrOneLineCardCount = new int[3];						// 각 줄이 돌아가는 횟수
		bool[] arrIsLandMarkLine = new bool[3];						// 각 줄 별로 땅 효과가 존재하는 지 체크
		bool[] arrIsBonusLine = new bool[3];							// 각 줄 별로 보석 효과가 존재하는 지 체크
		int[] arrSelectCardInfo = { -1, -1, -1 };					// 각 줄 별로 선택된 카드 정보를 저장.
		bool bIsLandMark = false;									// 땅 효과가 존재하는 지 체크.
		bool bIsNormal = false;										// 모두 일반 토지가 나왔는 지 체크.
		bool bIsMulty = false;
		bool bIsBonus = false;
		bool bIsLandMarkLockMachine = false;
		int nBonusResult = 0;
		// The per-reel flags come from bIsSelectResultCard. Since the target holds three entries,
		// that array can hold no more than three.
		for( int nIndex = 0; nIndex < bIsSelectResultCard.Length; ++nIndex )
		{
			arrIsLandMarkLine[nIndex] = bIsSelectResultCard[nIndex];
		}
		arrOneLineCardCount[0] = dicRouletteCard["1line"].Count;
		arrOneLineCardCount[1] = dicRouletteCard["2line"].Count;
		arrOneLineCardCount[2] = dicRouletteCard["3line"].Count;

		// 무조건 멀티 or 황금 열쇠 효과를 가진 카드가 나오는 조건 체크 변수
		bool bAlwaysMulty = false;
		// This is an integer roll from 0 to 99, which the always-multy test below uses.
		int nWorldRandomvalue = UnityEngine.Random.Range(0, 100);
		int cardCnt = 0;

		// For the first selected card on each reel, cardCnt gains one for a Gold or Multy card and
		// one more when the value check below matches. A single reel can therefore add two.
		for (int i = 0; i < dicRouletteCard["1line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["1line"][i].m_nCardType;
			if (dicRouletteCard["1line"][i].m_bSelect)
			{
				if (eCardType == MB_CARD_TYPE.Gold || eCardType == MB_CARD_TYPE.Multy)
				{
					cardCnt++;
				}
				if (IsDefaultCard(dicRouletteCard["1line"][i].m_nCardType))
				{
					// Only the last two digits of m_nValue are tested, so 1298 % 100 = 98 counts
					// while 1296 does not. The line loops each stop at the first selected card.
					int eCardOwner = dicRouletteCard["1line"][i].m_nValue % 100;
					switch(eCardOwner)
					{
						case 97: case 98: case 99:
						cardCnt++;
						break;
					}
				}

				break;
			}
		}
		for (int i = 0; i < dicRouletteCard["2line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["2line"][i].m_nCardType;
			if (dicRouletteCard["2line"][i].m_bSelect)
			{
				if (eCardType == MB_CARD_TYPE.Gold || eCardType == MB_CARD_TYPE.Multy)
				{
					cardCnt++;
				}
				if (IsDefaultCard(dicRouletteCard["2line"][i].m_nCardType))
				{
					int eCardOwner = dicRouletteCard["2line"][i].m_nValue % 100;
					switch(eCardOwner)
					{
					case 97: case 98: case 99:
						cardCnt++;
						break;
					}
				}
				
				break;
			}
		}
		for (int i = 0; i < dicRouletteCard["3line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["3line"][i].m_nCardType;
			if (dicRouletteCard["3line"][i].m_bSelect)
			{
				if (eCardType == MB_CARD_TYPE.Gold || eCardType == MB_CARD_TYPE.Multy)
				{
					cardCnt++;
				}
				if (IsDefaultCard(dicRouletteCard["3line"][i].m_nCardType))
				{
					int eCardOwner = dicRouletteCard["3line"][i].m_nValue % 100;
					switch(eCardOwner)
					{
					case 97: case 98: case 99:
						cardCnt++;
						break;
					}
				}
				
				break;
			}
		}
		// Always-multy is off only when cardCnt reaches 3 and the roll is 70 or higher. For
		// example, cardCnt 3 with a roll of 85 turns it off, while cardCnt 2 turns it on whatever
		// the roll.
		int worldNormalness = 70;
		if (cardCnt < 3 || nWorldRandomvalue < worldNormalness)
		{
			bAlwaysMulty = true;		
		}
		// The tutorial never uses always-multy.
		if (MBTutorialManager.Instance().IsIngameTutorial)
		{
			bAlwaysMulty = false;
		}
        // nSlotCnt counts every slot set up, and nLapAdd counts those set up with always-multy on.
        nSlotCnt++;
        if (bAlwaysMulty)
        {
            nLapAdd++;
        }

		// Always-multy starts every result index at 0 and replaces the base ranges 8, 6, 4 with
		// 10, 6, 3.
		if (bAlwaysMulty)
		{
			arrResultCardIndex[0] = arrResultCardIndex[1] = arrResultCardIndex[2] = 0;
			arrBaseRandomRange[0] = 10;
			arrBaseRandomRange[1] = 6;
			arrBaseRandomRange[2] = 3;
		}
		else
		{
			// Without always-multy, only reel 1's selected card picks the starting indices. A card
			// whose value ends in 99 gives 1, 2, 3, and any other card gives 0, 1, 2.
			bool bIsSuper = false;
			for (int i = 0; i < dicRouletteCard["1line"].Count; ++i)
			{
				if (dicRouletteCard["1line"][i].m_bSelect)
				{
					if (IsDefaultCard(dicRouletteCard["1line"][i].m_nCardType))
					{
						int eCardOwner = dicRouletteCard["1line"][i].m_nValue % 100;
						if (eCardOwner == 99)
						{
							bIsSuper = true;
						}
						else
						{
							// 일반 덱의 맨 왼쪽은 무조건 일반 토지.
						}
					}
					else
					{
						// 기본 덱이 아닌 다른 카드도 무조건 일반 토지.
					}
					
					break;
				}
			}
			if (bIsSuper)
			{
				arrResultCardIndex[0] = 1;
				arrResultCardIndex[1] = 2;
				arrResultCardIndex[2] = 3;
			}
			else
			{
				arrResultCardIndex[0] = 0;
				arrResultCardIndex[1] = 1;
				arrResultCardIndex[2] = 2;
			}
		}

		// These overrides run after the choice above. The tutorial forces 1, 2, 3. A super slot
		// forces 2, 3, 4 and turns always-multy off after nLapAdd has already counted it.
		if (MBTutorialManager.Instance().IsIngameTutorial)
		{
			arrResultCardIndex[0] = 1;
			arrResultCardIndex[1] = 2;
			arrResultCardIndex[2] = 3;
		}
		else if (MBUtil.IsSuperSlot())
		{
			bAlwaysMulty = false;
			arrResultCardIndex[0] = 2;
			arrResultCardIndex[1] = 3;
			arrResultCardIndex[2] = 4;
		}

		int nPercent = 0;

		// Reel 1 records its selected index and type. It also feeds the landmark, normal and bonus
		// flags, but only when this reel's flag from bIsSelectResultCard is set. The bonus-line
		// flag does not depend on that reel flag.
		for (int i = 0; i < dicRouletteCard["1line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["1line"][i].m_nCardType;

			if (dicRouletteCard["1line"][i].m_bSelect)
			{
				if (dicRouletteCard["1line"][i].m_bLandMark || eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					if (arrIsLandMarkLine[0])
						bIsLandMark = true;
				}

				if (eCardType != MB_CARD_TYPE.Gold && eCardType != MB_CARD_TYPE.Multy && arrIsLandMarkLine[0])
				{
					bIsNormal = true;
				}

				arrSelectCards[0] = i;
				arrSelectCardInfo[0] = (int)eCardType;

				if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					arrIsBonusLine[0] = true;
				}

				// On a flagged reel, bonus outranks multy, and otherwise the reel counts toward
				// the land-and-multy AI state once any landmark has been seen so far.
				if (arrIsLandMarkLine[0])
				{	
					if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
					{
						bIsBonus = true;
					}
					else if (eCardType == MB_CARD_TYPE.Multy)
					{
						bIsMulty = true;
					}
					else if (bIsLandMark)
					{
						bIsLandMarkLockMachine = true;
					}
				}

				break;
			}
		}


		nPercent = 0;
		for (int i = 0; i < dicRouletteCard["2line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["2line"][i].m_nCardType;
			if (dicRouletteCard["2line"][i].m_bSelect)
			{
				if (dicRouletteCard["2line"][i].m_bLandMark || eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					if (arrIsLandMarkLine[1])
						bIsLandMark = true;
				}

				if (eCardType != MB_CARD_TYPE.Gold && eCardType != MB_CARD_TYPE.Multy && arrIsLandMarkLine[1])
				{
					bIsNormal = true;
				}

				arrSelectCards[1] = i;
				arrSelectCardInfo[1] = (int)eCardType;

				if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					arrIsBonusLine[1] = true;
				}

				// 1번줄에서 도는 카드 개수를 보고 밸런스 조절.
				if ((arrSelectCards[0]) > 2)
				{
					// This is a balance step comparing neighbouring reels. If reel 1 stopped
					// beyond index 2 and reel 2 stops at index 0 to 2, nBonusResult goes up by
					// one. If reel 1 stopped at 0 to 2 and reel 2 stops at 3 to 7, it goes down by
					// one.
					if (i < 3)
					{
						nBonusResult++;
					}
				}
				else if (i > 2 && i < 8)
				{
					nBonusResult--;
				}

				// Reel 2 gets a 10 percent chance of an extra bonus step for a Multy or BONUS card
				// or an unflagged reel, and 3 percent otherwise.
				if (eCardType == MB_CARD_TYPE.Multy || eCardType == MB_CARD_TYPE.BONUS || !arrIsLandMarkLine[1])
				{
					nPercent += 10;
				}
				else
				{
					nPercent += 3;
				}

				nWorldRandomvalue = UnityEngine.Random.Range(0, 100);

				if (nWorldRandomvalue < nPercent)
				{
					nBonusResult++;
				}

				// 모두 정상적으로 카드들이 나왔다면.
				if (!bAlwaysMulty)
                {
                    // nBonusResult is added to reel 2's result index only when always-multy is
                    // off. The value keeps accumulating and carries over into reel 3.
                    arrResultCardIndex[1] += nBonusResult;
                }

				if (arrIsLandMarkLine[1])
				{
					if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
					{
						bIsBonus = true;
					}
					else if (eCardType == MB_CARD_TYPE.Multy)
					{
						bIsMulty = true;
					}
					else if (bIsLandMark)
					{
						bIsLandMarkLockMachine = true;
					}
				}

				break;
			}
		}

		nPercent = 0;
		for (int i = 0; i < dicRouletteCard["3line"].Count; ++i)
		{
			MB_CARD_TYPE eCardType = (MB_CARD_TYPE)dicRouletteCard["3line"][i].m_nCardType;
			if (dicRouletteCard["3line"][i].m_bSelect)
			{
				if (dicRouletteCard["3line"][i].m_bLandMark || eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					if (arrIsLandMarkLine[2])
						bIsLandMark = true;
				}

				if (eCardType != MB_CARD_TYPE.Gold && eCardType != MB_CARD_TYPE.Multy && arrIsLandMarkLine[2])
				{
					bIsNormal = true;
				}

				arrSelectCardInfo[2] = (int)eCardType;
				
				// These read the cards selected on reels 1 and 2. A reel with no selected card
				// leaves its index at 0, so entry 0 is read.
				MB_CARD_TYPE eCardType1 = (MB_CARD_TYPE)dicRouletteCard["1line"][arrSelectCards[0]].m_nCardType;
				MB_CARD_TYPE eCardType2 = (MB_CARD_TYPE)dicRouletteCard["2line"][arrSelectCards[1]].m_nCardType;

				arrSelectCards[2] = i;
				// The same balance step as on reel 2 runs here, comparing reel 2's stop with reel
				// 3's.
				if (arrSelectCards[1] > 2)
				{
					if (i < 3)
					{
						nBonusResult++;
					}
				}
				else if (i > 2 && i < 8)
				{
					nBonusResult--;
				}

				if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
				{
					arrIsBonusLine[2] = true;
				}

				// Reel 3's chance starts at 10 or 3. It gains 30 when a flagged earlier reel
				// stopped on Multy or BONUS, 15 when neither earlier reel is flagged, and 3 more
				// for a BONUS card. For example, a BONUS card here with a flagged Multy on reel 1
				// gives 10 + 30 + 3 = 43.
				if (eCardType == MB_CARD_TYPE.Multy || eCardType == MB_CARD_TYPE.BONUS)
				{
					nPercent += 10;
				}
				else
				{
					nPercent += 3;
				}

				if ((eCardType1 == MB_CARD_TYPE.Multy || eCardType1 == MB_CARD_TYPE.BONUS) && arrIsLandMarkLine[0] || 
				    (eCardType2 == MB_CARD_TYPE.Multy || eCardType2 == MB_CARD_TYPE.BONUS) && arrIsLandMarkLine[1])
				{
					nPercent += 30;
				}

				if (!arrIsLandMarkLine[0] && !arrIsLandMarkLine[1])
				{
					nPercent += 15;
				}

				if (eCardType == MB_CARD_TYPE.BONUS)
				{
					nPercent += 3;
				}

				nWorldRandomvalue = UnityEngine.Random.Range(0, 100);
				
				if (nWorldRandomvalue < nPercent)
				{
					nBonusResult++;
				}

				// Reel 3 adds the running total. For example, from 0, 1, 2, a balance step of +1
				// and a hit roll on reel 2 give 1 + 2 = 3. A balance step of -1 and a missed roll
				// on reel 3 then give 2 + 1 = 3.
				if (!bAlwaysMulty)
                {
                    arrResultCardIndex[2] += nBonusResult;
                }

				if (arrIsLandMarkLine[2])
				{
					if (eCardType == MB_CARD_TYPE.BONUS || eCardType == MB_CARD_TYPE.SUPER)
					{
						bIsBonus = true;
					}
					else if (eCardType == MB_CARD_TYPE.Multy)
					{
						bIsMulty = true;
					}
					else if (bIsLandMark)
					{
						bIsLandMarkLockMachine = true;
					}
				}
				
				break;
			}
		}

		// The popup is reopened with fresh effects if it was hidden after SetSlotCardSetting ran.
		if (!m_objOtherBuildPop.activeSelf)
		{
			m_objOtherBuildPop.GetComponent<MBSimpleRoulette>().ResetEffect(e_type);
			m_objOtherBuildPop.SetActive(true);
		}

		// Only the selected indices are replaced by the tutorial's values. Every flag and index
		// above still comes from the real selections.
		if (MBTutorialManager.Instance().IsIngameTutorial && nSelectCards != null && nSelectCards.Length > 0)
		{
			arrSelectCards = nSelectCards;
		}

		// The card state is 0 when a flagged landmark was seen, 1 when only normal cards appeared
		// on flagged reels, and 2 otherwise.
		int aiChatCardState = 0;

		if (bIsLandMark)
		{
			aiChatCardState = 0;
		}
		else if (bIsNormal)
		{
			aiChatCardState = 1;
		}
		else
		{
			aiChatCardState = 2;
		}

		// Aistate is written only for a bonus or for landmark plus multy. In every other case it
		// keeps whatever value it already had.
		if (bIsBonus)
		{
			MBGlobal.Instance().m_aiChatData.Aistate = FM_INGAME_AICHAT_STATE.BonusCard;
		}
		else if (bIsLandMarkLockMachine && bIsMulty)
		{
			MBGlobal.Instance().m_aiChatData.Aistate = FM_INGAME_AICHAT_STATE.LandAndMulty;
		}

		MBGlobal.Instance().m_aiChatData.AiTarget = FM_INGAME_CHAT_TARGET.MeAndOther;
		MBGlobal.Instance().m_aiChatData.AiOrder = (int)currentChessMan.e_Order;

		// DataSet receives every per-reel array built above, along with the slot type, the card
		// state and the always-multy choice.
		m_objOtherBuildPop.GetComponent<MBSimpleRoulette>().DataSet(
			arrSelectCards, arrResultCardIndex, arrOneLineCardCount, e_type, arrIsLandMarkLine, arrIsBonusLine, arrSelectCardInfo, aiChatCardState, bAlwaysMulty, arrBaseRandomRange);
	}//SetSlotData()
	#endregion SlotReelSet

	#region SlotResult
	/// <summary>
	/// Replays the card roulette with the hand list and card id that SetRouletteState stored when
	/// it sent the server echo.
	/// </summary>
	public void SkipExpSetRoulette()
	{
		m_currentCardRoulette.SetRoulette( m_listHandDeckInfo, m_drawingCardID,rouletteSkip ,ROULETTE_SPEED.NORMAL );
	}

	// 카드 아이디로 cardInfo 찾아오기
	MBInfoCard FindCardInfoByCurrentID( List<MBInfoCard> listInfoCard, byte _drawingCardID )
	{
		// This is a linear search on m_currentCardID. It returns the first match, or null when no
		// card has that id.
		for ( int i = 0; i < listInfoCard.Count; ++i )
		{
			MBInfoCard cardinfo = listInfoCard[i];
			if ( cardinfo.m_currentCardID == _drawingCardID ) // 해당 카드 아이디의 정보를 넘김
			{
				return listInfoCard[i];
			}
		}
		return null;
	}	

	/// <summary>
	/// With bShow false, the method stops any tween on the picked card, hides the roulette and
	/// turns off the render texture. The show path reads m_listHandDeckInfo[0], so the hand list
	/// must not be empty.
	/// </summary>
	public void SetRouletteState( bool bShow )
	{
		if (bShow)
		{
            // The roulette type picks an entry from m_CardRouletteList. Its value plus one is kept
            // for the fireworks test below.
            int rouletType = m_listHandDeckInfo[0].m_nRouletteType + 1;
			m_currentCardRoulette = m_CardRouletteList[m_listHandDeckInfo[0].m_nRouletteType];
            // The board render texture is copied only for the local player and only while the game
            // scene exists. It then stays visible only if the copy succeeds.
            if (m_renderTexture != null)
            {
                MBChessMan currentChessMan = GetCurrentChessMan();
                if (currentChessMan.e_UserType == MB_USER_TYPE.LOCAL)
				{
					if(MBUtil.GetScene013Game() != null)
					{
						Vector3 renderSrc = MBUtil.GetScene013Game().m_texRenderTexture.transform.position;
						m_renderTexture.transform.position = new Vector3(renderSrc.x, renderSrc.y, m_renderTexture.transform.position.z);
						m_renderTexture.gameObject.SetActive( MBUtil.GetScene013Game().CopyRenderTexture(m_renderTexture) );
					}
				}
				else
				{
					m_renderTexture.gameObject.SetActive(false);
				}

				if( m_renderTexture.gameObject.activeSelf && MBUtil.GetScene013Game() != null)
				{
					MBUtil.GetScene013Game().RenderTextureActive(true);
				}
			}

			// The picked card defaults to entry 0. Outside the tutorial, the first entry marked as
			// selected wins. In the tutorial, the first entry whose chance-card value differs from
			// the bonus number selects index nCardSelectNum, not that entry.
			int nSelectcard = 0;
			for ( int i = 0; i < m_listHandDeckInfo.Count; ++i )
			{
				if ( m_listHandDeckInfo[i].m_nSelectCard == 1 && !MBTutorialManager.Instance().IsIngameTutorial ) // 내가 고른 카드를 찾음
				{
					nSelectcard = i;
					break;
				}
				if ( MBTutorialManager.Instance().IsIngameTutorial && m_listHandDeckInfo[i].m_blnChanceCard != MBUtil.GetCardInfoBonusNum() )
				{
					nSelectcard = nCardSelectNum;
					break;
				}
			}

			GameObject m_objFirewarks;
			// Roulette type index 4 gives rouletType 5. That type spawns a fireworks prefab, which
			// a delayed call destroys after 2 seconds.
			if ( rouletType == 5 )//슈퍼카드
			{
				float fFirewarksDelay = 2.0f;
				m_objFirewarks = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + "Firewarks_FFFFFF", Instance().m_SceneGame.gameObject, true, 1);
				MBGlobal.Instance().DelayFunc(fFirewarksDelay, () => {
					MBUtil.DestroyObject(m_objFirewarks);
				});
			}
			byte _cardId				= m_listHandDeckInfo[nSelectcard].m_currentCardID;		// 클릭한 카드 아이디
			// Outside the tutorial, the roulette is not started here. The picked id goes to the
			// server, and the hand and id are kept for SkipExpSetRoulette. The tutorial stores the
			// result card and spins at once.
			if( !MBTutorialManager.Instance().IsIngameTutorial )
			{
				MBNetworkTCP.Send_RoomEcho_SelectCard( m_listHandDeckInfo[nSelectcard].m_currentCardID );	// 서버에 룰렛 에코 보냄.
				m_listInfoCard = m_listHandDeckInfo;
				m_drawingCardID = _cardId;
				bExpEffectSkip = true;
			}
			else
			{
				m_currentCardRoulette.m_rouletteResultCard = FindCardInfoByCurrentID( m_listHandDeckInfo, _cardId );	// 그려줄 result card 정보 저장
				m_currentCardRoulette.SetRoulette( m_listHandDeckInfo, _cardId,rouletteSkip,ROULETTE_SPEED.NORMAL );	// 클릭한 카드 아이디를 보냄.
				bExpEffectSkip = false;
			}
		}
		else
		{
			if(m_SelectRouletteCard != null)
				iTween.Stop(m_SelectRouletteCard.gameObject);

			m_SelectRouletteCard = null;
			if ( m_currentCardRoulette != null )
			{
				m_currentCardRoulette.HideCardRoulette();
			}
			m_currentCardRoulette = null;
			if( m_renderTexture != null )
			{
				m_renderTexture.gameObject.SetActive(false);
				if( m_renderTexture.gameObject.activeSelf && MBUtil.GetScene013Game() != null)
				{
					MBUtil.GetScene013Game().RenderTextureActive(true);
				}
			}
		}
	}

	// 결과카드를 보여주기
	private void ShowResultCard( int totalMoney, MB_GAME_ACTION startType = MB_GAME_ACTION.NONE )
	{
		// The result-card helper is created on first use and re-initialised after that. It is then
		// filled from listRouletteResultCard and framed with the total money and the start action.
		if( m_objSlotResultCard == null )
			m_objSlotResultCard = new MBSimpleResultCard();
        else
            m_objSlotResultCard.init();
		m_objSlotResultCard.SetCardData(listRouletteResultCard);
		m_objSlotResultCard.SetCardFrame( totalMoney, startType );
	}
	#endregion SlotResult

	#region FieldInfoAndFunc
	/// <summary>
	/// These properties read and write a single field each, with no checks and no side effects.
	/// </summary>
	public bool IsRematch
	{
		get { return m_bRematch; }
		set { m_bRematch = value; }
	}
	public int InfiGamemoneyJo
	{
		get { return m_nInfiGameMoneyJo; }
		set { m_nInfiGameMoneyJo = value; }
	}
	public bool ClickedGoldKey
	{
		get { return m_bClickedGoldKey; }
		set { m_bClickedGoldKey = value; }
	}
    public bool ClickedGoldKeyPossible
    {
        get { return m_bClickGoldKeyPossible; }
        set { m_bClickGoldKeyPossible = value; }
    }
	public bool IsReceiveOrderInfo
	{
		get { return m_ReceiveOrderInfo; }
		set { m_ReceiveOrderInfo = value; }
	}
	//드래곤볼 땅인지 체크 함수
	public bool IsDragonballLand(int _landId)
	{
		// Returns true when the land id appears in m_listDragonBall. A null list or no match gives
		// false.
		bool bCheck = false;
		if (m_listDragonBall != null) {
			for (int i = 0; i < m_listDragonBall.Count; i++) {
				if (m_listDragonBall[i] == _landId){
					bCheck = true;
					break;
				}
			}
		}
		return bCheck;
	}
	public bool IsSetReconnect
	{
		get { return bSetReconnect; }
		set { bSetReconnect = value; }
	}

	public bool IsTaxEffectView
	{
		get { return bTaxEffectView; }
		set { bTaxEffectView = value; }
	}
	public bool IsFriendMatch
	{
		get {return m_bFriendMatchRankOnOff; }
		set { m_bFriendMatchRankOnOff = value; }
	}
	public bool IsSendCheat
	{
		get { return m_bSendCheat; }
		set { m_bSendCheat = value; }
	}
	public bool IsCheatOn
	{
		get { return m_bCheatOn; }
		set { m_bCheatOn = value; }
	}
	public bool IsFirstAirPlan
	{
		get { return m_bFirstItemUseAir; }
		set { m_bFirstItemUseAir = value; }
	}
	public bool IsFirstSelectDice
	{
		get { return m_bFirstSelectDice; }
		set { m_bFirstSelectDice = value; }
	}
	public bool IsSPMissionPrison
	{
		get { return bSPMissionPrison; }
		set { bSPMissionPrison = value; }
	}
	public bool IsTravelSelect
	{
		get { return m_bTravelSelect; }
		set { m_bTravelSelect = value; }
	}
	public bool IsStartPosSound
	{
		get { return bStartPosSoundOff; }
		set { bStartPosSoundOff = value; }
	}

	public bool IsCouple
	{
		get{ return m_bCoupleType; }
		set{ m_bCoupleType = value; }
	}

	public bool IsClinetCouple
	{
		get{ return m_bClientCoupleType; }
		set{ m_bClientCoupleType = value; }
	}

	public FM_Join_State ServerJoinState
	{
		get{ return m_serverJoinState; }
		set{ m_serverJoinState = value; }
	}

	public bool IsMissionPlaying
	{
		get { return m_bMissionPlaying; }
		set { m_bMissionPlaying = value; }
	}

	public bool IngameSceneLoading
	{
		get { return m_bIngameSceneLoading; }
		set { m_bIngameSceneLoading = value; }
	}

	public bool ReconnectMission
	{
		get { return m_bReconnectMission; }
		set { m_bReconnectMission = value; }
	}
	public bool bDirectConAni
	{
		get { return m_bDirectConAni; }
		set { m_bDirectConAni = value; }
	}

	public bool ForceDiceUi
	{
		get { return m_bForceDiceUi; }
		set { m_bForceDiceUi = value; }
	}

	public bool SkipBuyLand
	{
		get { return m_bSkipBuyLand; }
		set { m_bSkipBuyLand = value; }
	}

	/// <summary>
	/// SetSlotCardSetting reads this flag with LinkBuyLand to anchor the mini slot on the clicked
	/// land, and then clears both.
	/// </summary>
	public bool OtherMakeBuilding
	{
		get { return m_bOtherMakeBuilding; }
		set { m_bOtherMakeBuilding = value; }
	}

	public bool LinkBuyLand
	{
		get { return m_bLinkBuyLand; }
		set { m_bLinkBuyLand = value; }
	}
	
	public double SlotByLandBuyMoney
	{
		get { return m_dSlotByLandBuyMoney; }
		set { m_dSlotByLandBuyMoney = value; }
	}

	/// <summary>
	/// Only gold key ids 33, 34 and 37 count as select-type keys.
	/// </summary>
	public bool IsGoldKeySelect(int _nGoldkeyId)
	{
        bool bRet = false;

        if( _nGoldkeyId == 33 || _nGoldkeyId == 34 || _nGoldkeyId == 37 )
		{
            bRet = true;
		}

        return bRet;
	}
	
	/// <summary>
	/// Returns false when the Olympic cap is 0. Otherwise it counts the lands owned by eChessman
	/// (single play) or by its team (other modes), along with how many of them have reached the
	/// cap.
	/// </summary>
	public bool IsPossibleOlympic(MB_CHESSMAN eChessman)
	{
		if (MBGlobal.Instance().MaxMultyOlympic == 0)
		{
			return false;
		}

		bool bRet = false;
		System.Collections.Generic.List<MBLand> landList = MBLandManager.Instance().GetLandList();
		int nCnt = 0;
		int nLandCnt = 0;

		for (int i = 0; i < landList.Count; i++)
		{
			MBLand land = landList[i];
			if (Instance().m_eTypePlay == MB_TYPE_PLAY.SINGLE)
			{
				if (land.e_Owner == eChessman)
				{
					nLandCnt++;
					if (land.OlympicCnt == MBGlobal.Instance().MaxMultyOlympic)
					{
						nCnt++;
					}
				}
			}
			else
			{
				if (MBUtil.IsSameTeam(land.e_Owner, eChessman))
				{
					nLandCnt++;
					if (land.OlympicCnt == MBGlobal.Instance().MaxMultyOlympic)
					{
						nCnt++;
					}
				}
			}
		}

		// The result is false only when there is at least one such land and every one of them is
		// at the cap. For example, 3 lands with 2 capped gives true, and owning no lands also
		// gives true.
		if (nLandCnt == nCnt && nLandCnt > 0)
		{
			bRet = false;
		}
		else
		{
			bRet = true;
		}
		return bRet;
	}
	public bool RouletteStart
	{
		set {bRouleteStart = value;}
		get {return bRouleteStart;}
	}
	public MB_TYPE_PLAY ePlayType
	{
		// Read-only: the play type can only be changed through m_eTypePlay inside the class.
		get { return m_eTypePlay; }		
	}

    public MB_GAME_STATE e_GameState
    {
		set 
		{
			// The value is assigned only when it differs, which leaves the stored state the same
			// as a plain assignment would.
			if( m_eGameState != value )
			{
				m_eGameState = value;
			}
		}
		
		get 
		{
			return m_eGameState; 
		}
    }
	#endregion FieldInfoAndFunc
}
