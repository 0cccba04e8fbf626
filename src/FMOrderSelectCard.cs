/*
 * Runs a three-card pick that decides play order. Init builds one SelectCard per card object,
 * gives each a dice number from MBGamePlayManager and shows the faces, then closes them after
 * three seconds and starts a shuffle after four. The shuffle swaps two of the three slots at a
 * time: SettingMove picks the pair, Update animates it frame by frame through UpdateCardMove, and
 * MoveEnd rebases positions and either queues the next swap or, after the last one, sends a ready
 * echo. TouchStart then opens input, OnClickedSelectCard sends the pick, ChoiceCard marks picks as
 * they are reported, and EndEffect reveals the result.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FMOrderSelectCard : MonoBehaviour {
	
	public enum FM_Direction
	{
		Null,
		L1,L2,R1,R2,
	}

	/// <summary>
	/// Per-card state. idx is the 1-based number sent to the server, nOriPos is the slot the card
	/// sits in now, nTarPos is the slot it is heading to during a swap, and vOriPos is the local
	/// position the current swap starts from.
	/// </summary>
	public class SelectCard
	{
		public int idx;
		public int nOriPos;
		public int nTarPos;
		public int nOrder;
		public GameObject obj;
		public GameObject objBlack;
		public Animator ani;
		public UISprite spriteSelect;
		public UISprite spriteCheck;
		public FM_Direction direction;
		public bool bMove;
		public Vector3 vOriPos;
		public bool bOpenCard;
		public int nDiceNum;
	}

	public List<GameObject> 	objCard;
	public List<Animator> 		objCardAni;
	public List<UISprite>		listCardSprite;
	public List<UISprite> 		listSelectSprite;
	public List<GameObject> 	listObjBlack;
	public List<UISprite>		listSelectCheck;

	/// <summary>
	/// Built by Init in objCard order; the end reveal in FlipCard sorts it by dice number, so after
	/// that its indexes no longer line up with objCard.
	/// </summary>
	private List<SelectCard>	listSelectCard;
	/// <summary>
	/// Scratch list of slot numbers that SettingMove draws the swapped pair from.
	/// </summary>
	private List<int>			listValue;

	public GameObject 	m_objSelectCardInfo;
	public UILabel		m_labelSelectCardInfo;

	public GameObject	m_objOtherCardSelectInfo;

	public GameObject	m_objSideLight;

	public GameObject	m_objDelayInfo;
	public UILabel		m_labelDelayInfo;

	/// <summary>
	/// Seconds each swap takes; Init overrides the 2 here with 0.25.
	/// </summary>
	float fLastDurationTime = 2f;
	/// <summary>
	/// Horizontal gap between neighbouring slots; a swap across two slots travels twice this.
	/// </summary>
	float fDefaultDistance=230f;
	/// <summary>
	/// Arc heights for two-slot moves: the card going left dips by fMinYPos and the card going
	/// right rises by fMaxYpos, so their paths pass on opposite sides.
	/// </summary>
	float fMinYPos = -200f;
	float fMaxYpos = 200f;
	/// <summary>
	/// Swaps left in the shuffle; Init sets it to 8 and MoveEnd counts it down.
	/// </summary>
	int nMoveCnt = 5;

	bool bMoveStart = false;
	/// <summary>
	/// Time into the current swap, reset by MoveInit and used by both moving cards.
	/// </summary>
	float fLastTime = 0f;
	float fAddYpos = 0f;
	float fAddXpos = 0f;
	float fDistance = 0f;
	/// <summary>
	/// Gates OnClickedSelectCard. It is false during the reveal and the shuffle and while a pick is
	/// waiting for a reply, and set true by TouchStart, SelectFail or a refused tap.
	/// </summary>
	bool bSelectPossible = false;

	public void OffCard()
	{
		for (int i=0; i <objCard.Count; i++) {
			objCard [i].SetActive (false);
		}

		m_objSelectCardInfo.SetActive (false);
		m_objDelayInfo.SetActive (false);
	}


	/// <summary>
	/// Shows or hides the waiting notice; calling with only false also blanks the label through the
	/// empty default text.
	/// </summary>
	public void SetDelayText(bool bVisible, string strDelayText = "")
	{
		if (m_objDelayInfo != null)
			m_objDelayInfo.SetActive (bVisible);

		if (m_labelDelayInfo != null)
			m_labelDelayInfo.text = strDelayText;
	}

	public void Init()
	{
		if (m_objOtherCardSelectInfo != null)
			m_objOtherCardSelectInfo.SetActive (false);
		if (m_objSelectCardInfo != null)
			m_objSelectCardInfo.SetActive (false);
		if (m_objDelayInfo != null)
			m_objDelayInfo.SetActive (false);

		if (listSelectCard == null) {
			listSelectCard = new List<SelectCard> ();
		} else {
			listSelectCard.Clear ();
		}
		// objCardAni, listObjBlack, listSelectSprite, listSelectCheck and the manager's
		// m_listSelectOrderCard are indexed with the same i, so each must hold at least as many
		// entries as objCard. Colliders stay off until TouchStart.
		for (int i = 0; i < objCard.Count; i++) {
			if (objCard [i] != null) {
				objCard [i].GetComponent<BoxCollider>().enabled = false;
			}
			SelectCard newselectcard = new SelectCard ();
			// 1-based, so 0 never names a card.
			newselectcard.idx = i + 1;
			newselectcard.obj = objCard [i];
			newselectcard.ani = objCardAni [i];
			newselectcard.objBlack = listObjBlack [i];
			newselectcard.spriteSelect = listSelectSprite [i];
			newselectcard.spriteCheck = listSelectCheck [i];
			newselectcard.vOriPos = objCard [i].transform.localPosition;
			newselectcard.nOriPos = i;
			newselectcard.nTarPos = i;
			newselectcard.nOrder = 0;
			newselectcard.bOpenCard = false;
			newselectcard.nDiceNum = MBGamePlayManager.Instance ().m_listSelectOrderCard [i];
			listSelectCard.Add (newselectcard);
		}

		nMoveCnt = 8;
		fLastDurationTime = 0.25f;
		m_labelSelectCardInfo.text = MBText.ingame_card_select;
		if (m_objSelectCardInfo != null)
			m_objSelectCardInfo.SetActive (false);
		if (m_objDelayInfo != null)
			m_objDelayInfo.SetActive (false);

		for (int i = 0; i < listCardSprite.Count; i++) {
			int nNum = MBGamePlayManager.Instance ().m_listSelectOrderCard [i];
			// The name is built from the dice number after a fixed leading zero, e.g. 3 gives
			// img_dice_03.
			listCardSprite [i].spriteName = string.Format ("img_dice_0{0}", nNum);
			listSelectSprite [i].gameObject.SetActive (false);
			listSelectCheck [i].gameObject.SetActive (false);
		}

		// Finds the highest dice number; with an empty list it stays -1 and no card is highlighted
		// below.
		int nMaxNum = -1;
		for (int i = 0; i < MBGamePlayManager.Instance ().m_listSelectOrderCard.Count; i++) {
			if (nMaxNum < MBGamePlayManager.Instance ().m_listSelectOrderCard [i]) {
				nMaxNum = MBGamePlayManager.Instance ().m_listSelectOrderCard [i];
			}
		}

		// Because of the break, only the first card holding the maximum plays the highlight, even
		// if two cards tie.
		for (int i = 0; i < listSelectCard.Count; i++) {
			if (listSelectCard [i].nDiceNum == nMaxNum) {
				MBSoundManager.Instance ().PlayOneEffect ("card_view");
				listSelectCard [i].ani.Play ("UserFrameCompetition_card_3_ani");
				break;
			}
		}

		for (int i = 0; i < listObjBlack.Count; i++) {
			if (listObjBlack [i] != null) {
				listObjBlack [i].SetActive (false);
			}
		}

		// Taps stay blocked; the timed calls close the faces at 3 s and start the shuffle at 4 s.
		bSelectPossible = false;
		Invoke ("flipClose", 3f);
		Invoke ("PlayMixCard", 4f);
	}

	void flipOpen()
	{
		FlipCard (true);
	}

	void flipClose()
	{
		FlipCard (false);
	}

	public void SelectFail()
	{
		bSelectPossible = true;
	}

	public void SelectCardEnd()
	{
		if (MBGamePlayManager.Instance ().m_objGameOrderSelect != null) {
			MBGamePlayManager.Instance ().m_objGameOrderSelect.CompetitionEnd ();
			return;
		}		
	}

	/// <summary>
	/// Hides both notices, plays the result reveal, then reports the competition as ended.
	/// </summary>
	public void EndEffect()
	{
		if (m_objSelectCardInfo != null)
			m_objSelectCardInfo.SetActive (false);
		if (m_objOtherCardSelectInfo != null)
			m_objOtherCardSelectInfo.SetActive (false);
		FlipCard (true, true);
		SelectCardEnd ();
	}

	/// <summary>
	/// Marks the card with the given idx as taken by the player whose order is nOrder. When that
	/// order is the local user's own, the label switches to waiting, the chosen card grows to 1.2
	/// times its size and the others shift a few units away from it: choosing slot 0 pushes slot 1
	/// right by 10, choosing slot 1 moves slot 0 left and slot 2 right by 5, and choosing slot 2
	/// pulls slot 1 left by 10. An idx that matches no card changes nothing.
	/// </summary>
	public void ChoiceCard(int _idx, int nOrder)
	{
		for (int i = 0; i < listSelectCard.Count; i++) {
			if (listSelectCard [i].idx == _idx) {
				MBChessMan mychessman = MBChessManManager.Instance ().GetLocalUser ();
				//본인 인증 카드 선택 우선권이 있는지
				if (mychessman.nWaitPos == nOrder) {
					m_labelSelectCardInfo.text = MBText.ingame_user_waiting;

					//내가 선택한 카드를 제외한 다른 카드 위치에 따른 movex
					int cardmyPos = listSelectCard [i].nOriPos;

					for (int j = 0; j < listSelectCard.Count; j++) {
						if (listSelectCard [j].idx == _idx) {
							listSelectCard [j].obj.transform.localScale = Vector3.one * 1.2f;
							continue;
						} else {
							Vector3 vPos = listSelectCard [j].obj.transform.localPosition;
							switch (cardmyPos) {
							case 0:
								if (listSelectCard [j].nOriPos == 1) {
									listSelectCard [j].obj.transform.localPosition = new Vector3 (vPos.x+10f, vPos.y, vPos.z);
								}
								break;
							case 1:
								if (listSelectCard [j].nOriPos == 0) {
									listSelectCard [j].obj.transform.localPosition = new Vector3 (vPos.x-5f, vPos.y, vPos.z);
								} else {
									listSelectCard [j].obj.transform.localPosition = new Vector3 (vPos.x+5f, vPos.y, vPos.z);
								}
								break;
							case 2:
								if (listSelectCard [j].nOriPos == 1) {
									listSelectCard [j].obj.transform.localPosition = new Vector3 (vPos.x-10f, vPos.y, vPos.z);
								}
								break;
							}
						}
					}
				}
				listSelectCard [i].bOpenCard = true;
				listSelectCard [i].nOrder = nOrder;

				// Order 0 gets the red check and tint, every other order the blue one.
				if (nOrder == 0) {
					listSelectCard [i].spriteCheck.spriteName = "img_check_red";
					MBWidgetUtil.SetMultiColor (listSelectCard [i].spriteSelect.gameObject, new Color (0.98039216f, 0.28235295f, 0.27450982f));
				} else {
					listSelectCard [i].spriteCheck.spriteName = "img_check_blue";
					MBWidgetUtil.SetMultiColor (listSelectCard [i].spriteSelect.gameObject, new Color (0.19607843f, 0.41960785f, 0.7529412f));
				}
				listSelectCard[i].spriteCheck.gameObject.SetActive (true);
				listSelectCard[i].spriteSelect.gameObject.SetActive (true);
				break;
			}
		}
	}

	public void OnClickedSelectCard(GameObject obj)
	{
		if (!bSelectPossible)
			return;
	
		// Cleared at once so a second tap cannot send again before a reply arrives.
		bSelectPossible = false;
		MBSoundManager.Instance().PlayOneEffect("touch");
		MBChessMan mychessman = MBChessManManager.Instance ().GetLocalUser ();
		int nMyWaitPos = mychessman.nWaitPos;

		// Stays -1 unless the tapped card is still closed; a card already opened for the local
		// user's own order, or a name that matches no card, sends -1.
		int nSelectCardIdx = -1;
		for (int i = 0; i < listSelectCard.Count; i++) {
			if (listSelectCard [i].obj.name == obj.name) {
				if (listSelectCard [i].bOpenCard) {
					// A card opened by another player is refused with a one-second notice, and
					// taps are allowed again.
					if (nMyWaitPos != listSelectCard [i].nOrder) {
						if (m_objOtherCardSelectInfo != null && !m_objOtherCardSelectInfo.activeInHierarchy) {

							m_objOtherCardSelectInfo.SetActive (true);
							MBGlobal.Instance ().DelayFunc (1f, () => {
								m_objOtherCardSelectInfo.gameObject.SetActive (false);
							});
						}
						bSelectPossible = true;
						return;
					}
				} else {
					nSelectCardIdx = listSelectCard [i].idx;
				}
				break;
			}
		}
		//서버로 카드 선택 정보 전송
		MBNetworkTCP.SendSelectOrderSelect (nSelectCardIdx);
	}

	/// <summary>
	/// Plays the open or close animation on every card; with both flags set it does the result
	/// reveal instead.
	/// </summary>
	void FlipCard(bool bOpen, bool bEnd = false)
	{
		string opentype = "UserFrameCompetition_card_1_ani";
		if (bOpen)	opentype = "UserFrameCompetition_card_1_ani";
		else		opentype = "UserFrameCompetition_card_2_ani";
	
		if (bOpen && bEnd) {
			int nFirstIdx = 0;
			// Sorting by dice number in ascending order makes the loop below end on the opened
			// card with the highest number, or on index 0 if none is open. Example: open cards
			// holding 2 and 5 land at indexes 1 and 2, so index 2 plays card_4 with the card_first
			// sound and the rest open with their black overlay.
			listSelectCard.Sort ((SelectCard card1, SelectCard card2) => {
				return card1.nDiceNum.CompareTo(card2.nDiceNum);
			});

			for (int i = 0; i < listSelectCard.Count; i++) {
				if (listSelectCard [i].bOpenCard) {
					nFirstIdx = i;
				}
			}

			for (int i = 0; i < listSelectCard.Count; i++) {
				if (i == nFirstIdx) {
					MBSoundManager.Instance ().PlayOneEffect ("card_first");
					listSelectCard [i].ani.Play ("UserFrameCompetition_card_4_ani");
				} else {
					listSelectCard [i].ani.Play (opentype);
					listSelectCard [i].objBlack.SetActive (true);
				}
			}
		} else {
			for (int i = 0; i < objCardAni.Count; i++) {
				if (objCardAni [i] != null) {
					objCardAni [i].Play (opentype);
				}
			}
		}

	}

	void PlayMixCard()
	{
		MoveInit ();
		SettingMove ();
	}

	/// <summary>
	/// Refills the slot list with 0, 1 and 2.
	/// </summary>
	void RandomValueInit()
	{
		if (listValue == null) {
			listValue = new List<int> ();
		} else {
			listValue.Clear ();
		}
		for (int i = 0; i < 3; i++) {
			listValue.Add (i);
		}
	}

	void SettingMove()
	{
		MBSoundManager.Instance ().PlayOneEffect ("card_move");
		// Removing one random slot leaves the other two in ascending order, so fromPos is always
		// left of toPos and toDirection is 1 or 2. Example: removing index 1 leaves 0 and 2, which
		// gives a distance of 460 and the R2 and L2 arcs.
		RandomValueInit ();
		int nRandIdx = UnityEngine.Random.Range (0, 3);
		listValue.RemoveAt (nRandIdx);
		int fromPos = listValue [0];
		int toPos = listValue [1];
		int toDirection = toPos - fromPos;
		fDistance = fDefaultDistance * toDirection;
		// The left card moves right and the right card moves left; the third card keeps bMove
		// false and counts as finished in Update.
		for (int i = 0; i < listSelectCard.Count; i++) {
			if (listSelectCard [i].nOriPos == fromPos) {
				listSelectCard [i].bMove = true;
				listSelectCard [i].direction = (toDirection > 1) ? FM_Direction.R2 : FM_Direction.R1;
				listSelectCard [i].nTarPos = toPos;
			}
			if (listSelectCard [i].nOriPos == toPos) {
				listSelectCard [i].bMove = true;
				listSelectCard [i].direction = (toDirection > 1) ? FM_Direction.L2 : FM_Direction.L1;
				listSelectCard [i].nTarPos = fromPos;
			}
		}
		bMoveStart = true;
	}

	/// <summary>
	/// Opens input after the shuffle: colliders on, taps allowed, prompt shown, and the
	/// order-select object told that selection has begun.
	/// </summary>
	public void TouchStart()
	{
		Debug.Log1 ("TouchStart");
		for (int i = 0; i < objCard.Count; i++) {
			if (objCard [i] != null) {
				objCard [i].GetComponent<BoxCollider>().enabled = true;
			}
		}

		bSelectPossible = true;
		if (m_objSelectCardInfo != null)
			m_objSelectCardInfo.SetActive (true);
		if (MBGamePlayManager.Instance ().m_objGameOrderSelect != null) {
			MBGamePlayManager.Instance ().m_objGameOrderSelect.SelectStart ();
		}
	}

	void MoveEnd()
	{
		// Runs first so the next swap starts where this one stopped. From Init's 8 the count
		// reaches 0 after eight swaps, and then the local user's readiness is echoed with its wait
		// position.
		MoveInit ();
		nMoveCnt--;

		if (nMoveCnt > 0) {
			Invoke ("SettingMove", 0.1f);
		}
		else {
			MBChessMan mychessman = MBChessManManager.Instance ().GetLocalUser ();
			SetDelayText (true, MBText.ingame_shuffle_your_card);
			MBNetworkTCP.Send_RoomEcho_OrderSelectReady (mychessman.nWaitPos);
		}
	}

	void MoveInit()
	{
		// Clearing bMoveStart stops Update from calling MoveEnd again for this swap; each card's
		// current position becomes the next start and its target slot becomes its current one.
		fLastTime = 0f;
		bMoveStart = false;
		for (int i = 0; i < listSelectCard.Count; i++) {
			listSelectCard [i].direction = FM_Direction.Null;
			listSelectCard[i].vOriPos = listSelectCard [i].obj.transform.localPosition;
			listSelectCard [i].nOriPos = listSelectCard [i].nTarPos;
		}
	}

	void Update()
	{
		// Once fLastTime reaches the duration, the card is snapped to its end and stops. The swap
		// ends when the count of cards not moving reaches 3, which ties this to exactly three
		// cards.
		if (bMoveStart) {
			int nFinishCardCnt = 0;
			for (int i = 0; i < listSelectCard.Count; i++) {
				if (listSelectCard [i].bMove) {
					fLastTime += Time.deltaTime;
					if (fLastTime < fLastDurationTime) {
						UpdateCardMove (listSelectCard [i]);
					}else{
						fLastTime = fLastDurationTime;
						UpdateCardMove (listSelectCard [i], true);
					}
				} 
				if (!listSelectCard [i].bMove) {
					nFinishCardCnt++;
				}
			}
			if (nFinishCardCnt == 3) {
				MoveEnd ();
			}
		}
	}

	/// <summary>
	/// Places a card at the fraction fLastTime / fLastDurationTime of its move from vOriPos.
	/// One-slot moves are straight; two-slot moves add a sine arc that is zero at both ends and
	/// largest halfway. Example: R2 with distance 460 at half time sits at x +230, y +200. bLast
	/// stops the card and snaps it to the exact end offset with no arc.
	/// </summary>
	public void UpdateCardMove(SelectCard selectCard, bool bLast = false)
	{
		if (bLast) {
			selectCard.bMove = false;
		}
		switch (selectCard.direction) {
		case FM_Direction.R1:
			float fPer2 = fLastTime / fLastDurationTime;
			Vector3 vOriPos2 = selectCard.vOriPos;
			fAddXpos = fPer2 * fDistance;
			if (bLast) {
				fAddXpos = fDistance;
			}
			selectCard.obj.gameObject.transform.localPosition = new Vector3 (vOriPos2.x + fAddXpos, vOriPos2.y, vOriPos2.z);
			break;
		case FM_Direction.R2:
			float fPer3 = fLastTime / fLastDurationTime;
			fAddXpos = fPer3 * fDistance;
			fAddYpos = Mathf.Sin (Mathf.PI * fPer3) * fMaxYpos;
			Vector3 vOriPos3 = selectCard.vOriPos;
			if (bLast) {
				fAddXpos = fDistance;
				fAddYpos = 0f;
			}
			selectCard.obj.gameObject.transform.localPosition = new Vector3 (vOriPos3.x + fAddXpos, vOriPos3.y + fAddYpos, vOriPos3.z);
			break;
		case FM_Direction.L1:
			float fPer0 = fLastTime / fLastDurationTime;
			Vector3 vOriPos0 = selectCard.vOriPos;
			fAddXpos = fPer0 * -fDistance;
			if (bLast) {
				fAddXpos = -fDistance;
			}
			selectCard.obj.gameObject.transform.localPosition = new Vector3 (vOriPos0.x + fAddXpos, vOriPos0.y, vOriPos0.z);
			break;
		case FM_Direction.L2:
			float fPer1 = fLastTime / fLastDurationTime;
			fAddXpos = fPer1 * -fDistance;
			fAddYpos = Mathf.Sin (Mathf.PI * fPer1) * fMinYPos;
			if (bLast) {
				fAddXpos = -fDistance;
				fAddYpos = 0f;
			}
			Vector3 vOriPos1 = selectCard.vOriPos;
			selectCard.obj.transform.localPosition = new Vector3 (vOriPos1.x + fAddXpos, vOriPos1.y + fAddYpos, vOriPos1.z);
			break;
		}
	}

}
