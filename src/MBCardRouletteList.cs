/*
 * Builds a fixed pool of roulette card objects under a scrolling list object, fills them from a
 * card info list, lays them out in a row spaced by the roulette's card gap, and moves cards from
 * one end of the row to the other as the list scrolls. The list's x position also serves as the
 * selection cursor: the current card is the one whose local x most nearly cancels it. Awake must
 * run before SetRouletteCard, which marks the first N pool entries in use. Most loops stop at the
 * first unused entry, so in-use cards must stay contiguous from index 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBCardRouletteList : MonoBehaviour
{
	[SerializeField]
	private GameObject m_objCardList;
	/// <summary>
	/// Pool of MBConst.ROULETTE_MAX_CARD_CNT cards created in Awake; entries are reused rather than
	/// destroyed, and m_bUse marks which ones hold data.
	/// </summary>
	List<MBDeckRouletteCard> m_listRouleteCard = new List<MBDeckRouletteCard>();


	/// <summary>
	/// -1 means no selection; set by SetSelectRouletteCard and reset to -1 by SetRouletteCard.
	/// </summary>
	int m_nSelectedCardIndex = -1;

	int m_nChanceCardCount = 0;

	/// <summary>
	/// List x seen by the previous CheckOutCardPos call, compared with the current x to tell the
	/// scroll direction.
	/// </summary>
	float m_fOldCardListPos;

	public int nChanceCardCount
	{
		get { return m_nChanceCardCount; }
	}

	/// <summary>
	/// Setting through this property is what triggers CheckOutCardPos, so moving m_objCardList's
	/// transform directly skips the card wrapping.
	/// </summary>
	public Vector3 vCardListLocalPos
	{
		get { return m_objCardList.transform.localPosition; }
		set
		{
			m_objCardList.transform.localPosition = value;
			CheckOutCardPos();
		}
	}

	public MBDeckRouletteCard SelectRouletteCard
	{
		get
		{
			if (m_nSelectedCardIndex == -1)
				return null;
			return m_listRouleteCard[m_nSelectedCardIndex];
		}
	}

	public MBDeckRouletteCard GetIndexRouletteCard(int nIndex)
	{
		return m_listRouleteCard[nIndex];
	}



	void Awake()
	{
		m_listRouleteCard.Clear();

		// Each card is parented under the list object so that scrolling the list moves every card
		// with it.
		for (int i = 0; i < MBConst.ROULETTE_MAX_CARD_CNT; ++i)
		{
			GameObject objHand = new GameObject("HandCard_" + i);
			objHand.transform.parent = m_objCardList.transform;
			objHand.layer = this.gameObject.layer;
			MBDeckRouletteCard cCard = objHand.gameObject.AddComponent<MBDeckRouletteCard>();
			cCard.m_bUse = true;
			cCard.LoadDeckObject(true);

			var panel = cCard.m_ObjFrontCard.GetComponent<UIPanel>();
			if (panel != null)
			{
				// SetRouletteCard raises this depth to 413 for the cards it fills.
				panel.depth = 412;
				panel.sortingOrder = 0;
				panel.renderQueue = UIPanel.RenderQueue.Automatic;
			}

			m_listRouleteCard.Add(cCard);
		}
	}

	/// <summary>
	/// Moves cards whose on-screen x (local x plus list x) leaves the ±790 band to the far end of
	/// the row. When the list x decreased, a card below -790 goes one CARD_GAP right of the
	/// rightmost other card; when it increased, a card above 790 goes one gap left of the leftmost.
	/// Example: old x 0, new x -100, card local x -700 gives -800 &lt; -790; if the other cards
	/// reach at most 900, the card moves to 900 + CARD_GAP.
	/// </summary>
	void CheckOutCardPos()
	{
		float fCurrentPos = m_objCardList.transform.localPosition.x;
		// An unchanged position gives no direction, so no card is moved.
		if (fCurrentPos == m_fOldCardListPos)
			return;

		bool bRight = false;
		if (m_fOldCardListPos > fCurrentPos)
		{
			bRight = true;
		}

		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			if (m_listRouleteCard[i].m_bUse == false)
				break;

			if (bRight)
			{
				if (m_listRouleteCard[i].transform.localPosition.x + fCurrentPos < -790f)
				{
					float MaxPosX = -100000;
					for (int j = 0; j < m_listRouleteCard.Count; ++j)
					{
						if (m_listRouleteCard[j].m_bUse == false)
							break;

						if (i == j)
							continue;

						if (m_listRouleteCard[j].transform.localPosition.x > MaxPosX || MaxPosX == 100000)
							MaxPosX = m_listRouleteCard[j].transform.localPosition.x;
					}

					m_listRouleteCard[i].transform.localPosition = new Vector3(MaxPosX + MBCardRoulette.CARD_GAP, 0, 0);
				}
			}
			else
			{
				if (m_listRouleteCard[i].transform.localPosition.x + fCurrentPos > 790f)
				{
					float MinPosX = 100000;
					for (int j = 0; j < m_listRouleteCard.Count; ++j)
					{
						if (m_listRouleteCard[j].m_bUse == false)
							break;

						if (i == j)
							continue;

						if (m_listRouleteCard[j].transform.localPosition.x < MinPosX || MinPosX == 100000)
							MinPosX = m_listRouleteCard[j].transform.localPosition.x;
					}

					m_listRouleteCard[i].transform.localPosition = new Vector3(MinPosX - MBCardRoulette.CARD_GAP, 0, 0);
				}
			}
		}
		// Stored only after the pass, so the next call measures movement from this position.
		m_fOldCardListPos = fCurrentPos;
	}

	/// <summary>
	/// Sets the front panel alpha of each card in use to fValue, and the back texture alpha when a
	/// back card exists. With bLandMark, the selected card keeps full alpha.
	/// </summary>
	public void UpdateCardListAlpha(float fValue, bool bLandMark)
	{
		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			if (m_listRouleteCard[i].m_bUse == false)
				break;

			var panel = m_listRouleteCard[i].m_ObjFrontCard.GetComponent<UIPanel>();
			if (panel == null)
				continue;

			if (i == m_nSelectedCardIndex && bLandMark == true)
				panel.alpha = 1f;
			else
				panel.alpha = fValue;

			if (m_listRouleteCard[i].m_ObjBackCard != null)
			{
				var backButton = m_listRouleteCard[i].m_ObjBackCard.GetComponent<UITexture>();
				backButton.alpha = fValue;
			}
		}
	}

	#region Set Roulette Card
	/// <summary>
	/// With bHigh, returns the first card that is bonus/super or has grade E or higher, or null if
	/// none qualifies. Without bHigh, returns the first card that is neither. If every card
	/// qualifies, it falls back to the lowest-grade card with m_blnChanceCard 0, seeded with the
	/// first card. An empty list gives null in both cases.
	/// </summary>
	MBInfoCard FindGradeSortCard(List<MBInfoCard> listInfoCard, bool bHigh)
	{
		foreach (MBInfoCard cCard in listInfoCard)
		{
			if((MBUtil.IsBonusANDSuperCard(cCard) || cCard.grade >= MB_CARD_GRADE.MB_GRADE_E))
			{
				if (bHigh)
					return cCard;
			}
			else if (bHigh == false )
			{
				return cCard;
			}
		}
		if (bHigh == false)
		{
			MBInfoCard cFindCard = null;
			foreach (MBInfoCard cCard in listInfoCard)
			{
				if (cFindCard == null || ( cCard.m_blnChanceCard == 0 && cCard.grade < cFindCard.grade ) )
					cFindCard = cCard;
			}
			return cFindCard;
		}
		
		return null;
	}
	
	
	public void ExpSkipCardSet(GameObject frontCardObj, MBInfoCard RouletteResultCard, bool bLvUp)
	{
		MBProgressBar ExpBar = frontCardObj.transform.Find ("Gage").GetComponent<MBProgressBar> ();
		frontCardObj.transform.Find ("Gage").gameObject.SetActive (true);
		// The bar shows progress inside the current level: exp above the current level's threshold
		// divided by the exp span to the next level. A span of zero or less shows a full bar
		// instead of dividing.
		float tmpValue = RouletteResultCard.m_nExp - RouletteResultCard.GetExpCurentLv ();
		float tmpValue2 = RouletteResultCard.GetExpToNextLv ();
		if (tmpValue2 <= 0) {
			ExpBar.value = 1;
		} else {
			ExpBar.value = tmpValue / tmpValue2;
		}
		
		var LvText =  frontCardObj.transform.Find ("Lv").GetComponent<UILabel>();
		
		// The displayed level is one higher than m_nLevel.
		LvText.text = (RouletteResultCard.m_nLevel+1).ToString ();
		var PriceText = frontCardObj.transform.Find ("Price").GetComponent<UILabel>();
		MBNGUIUtil.SetLabelText(PriceText, MBUtil.GetMoneyStringTwoLayer(RouletteResultCard.m_basePrice));
	}
	
	
	/// <summary>
	/// Re-binds the pool to listInfoCard. The first Count entries are activated and marked in use,
	/// and the rest are hidden. Cards beyond the pool size are ignored. Each card in use receives
	/// its info plus the total count of bonus/super cards. When a card's id matches
	/// resulteCardInfo, the game manager's exp effect skip flag is raised.
	/// </summary>
	public void SetRouletteCard(List<MBInfoCard> listInfoCard, MBCardRoulette cardRoulette, bool isSkip = false, MBInfoCard resulteCardInfo = null, bool bLvUp = false )
	{
		m_nSelectedCardIndex = -1;
		if(isSkip == false)
		{
			// Unless skipping, every child of this object is re-activated before the cards are
			// filled.
			for (int i = 0; i < this.transform.childCount; i++)
			{
				this.transform.GetChild(i).gameObject.SetActive(true);
			}
		}
		// The copy is the list that is cleared at the end, so the caller's list stays untouched.
		List<MBInfoCard> listCardTemp = new List<MBInfoCard>( listInfoCard.ToArray() );

		int nBonusCardCnt = listCardTemp.FindAll(MBUtil.IsBonusANDSuperCard).Count;
		
		bool changeColor = true;
		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			if (i > listInfoCard.Count-1)
			{
				m_listRouleteCard[i].m_bUse = false;
				m_listRouleteCard[i].gameObject.SetActive(false);
			}
			else
			{
				m_listRouleteCard[i].m_bUse = true;
				m_listRouleteCard[i].gameObject.SetActive(true);
			}
		}

		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			if (m_listRouleteCard[i].m_bUse == false)
				break;

			MBInfoCard tempCard = listCardTemp[i];

			m_listRouleteCard[i].SetHandCard(tempCard, nBonusCardCnt, isSkip);

			if (resulteCardInfo != null)
			{
				if (m_listRouleteCard[i].InfoCard.m_nId == resulteCardInfo.m_nId)
				{
					MBGamePlayManager.Instance().bExpEffectSkip = true;

				}
			}

			changeColor = !changeColor;

			var panel = m_listRouleteCard[i].m_ObjFrontCard.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.depth = 413;
				panel.sortingOrder = 0;
				panel.alpha = 1f;
			}
		}


		listCardTemp.Clear();
		
		// Derived from the first card's m_nRouletteType plus one, e.g. type 2 gives 3 chance
		// cards.
		m_nChanceCardCount = m_listRouleteCard[0].InfoCard.m_nRouletteType + 1;
	}
	
	
	
	#endregion
	
	/// <summary>
	/// Places cards so the card at nPosZeroIndex takes slot 0 and earlier cards wrap to the end.
	/// Slot n sits at x = CARD_GAP*(n-2), or CARD_GAP*(n-1.5) when bStartCenter is false. Example
	/// with 5 cards and nPosZeroIndex 2: indices 2,3,4,0,1 take slots 0..4, so index 2 sits at -2
	/// gaps and index 0 at +1 gap.
	/// </summary>
	public void SetPositionCard(int nPosZeroIndex, bool bStartCenter = true)
	{
		int nIndex = 0;
		
		int nCount = 0;
		for ( int i = 0 ; i < m_listRouleteCard.Count ; ++i )
		{
			if ( m_listRouleteCard[i].m_bUse )
				nCount++;
		}
		for ( int i = 0 ; i < m_listRouleteCard.Count ; ++i )
		{ // fIndex 가 0, GetCardCount 가 5 라고 가정했을 경우 fIndex 0 (5-0) fIndex 1 (1-0), 2 (2-0), 3 (3-0), 4 (4-0)
			if ( m_listRouleteCard[i].m_bUse == false )
				break;

			if ( i < nPosZeroIndex)
			{
				nIndex = i + (GetCardCount() - nPosZeroIndex);
			}
			else
			{
				nIndex = ( i - nPosZeroIndex );
			}

			Vector3 vPos = Vector3.zero;
			
			if (bStartCenter) 
				vPos.x = -MBCardRoulette.CARD_GAP * 2f;
			else
				vPos.x = -MBCardRoulette.CARD_GAP * 1.5f;
			vPos.x += MBCardRoulette.CARD_GAP * nIndex;
			m_listRouleteCard[i].transform.localPosition = vPos;
		}
	}
	
	public int GetCardCount()
	{
		int nCount = 0;
		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			if (m_listRouleteCard[i].m_bUse)
				nCount += 1;
		}
		
		return nCount;
	}
	
	
	public int SetSelectRouletteCard()
	{
		return m_nSelectedCardIndex = GetCurrentRouletteCard();
	}
	
	public int GetCurrentRouletteCard()
	{
		return GetCurrentRouletteCard(m_objCardList.transform.localPosition.x);
	}
	
	/// <summary>
	/// Returns the in-use card whose local x is closest to -fDist, i.e. nearest the origin once the
	/// list offset is applied. Ties keep the lower index. The result is -1 only when no card is in
	/// use.
	/// </summary>
	public int GetCurrentRouletteCard(float fDist)
	{
		float denominator = 0;
		float fDe = fDist;
		int nCur = -1;
		
		for ( int i = 0 ; i < m_listRouleteCard.Count ; ++i )
		{
			if (m_listRouleteCard[i].m_bUse == false)
				break;
			
			float numerator = Mathf.Abs(m_listRouleteCard[i].transform.localPosition.x + fDe);
			if ( i == 0 || denominator > numerator)
			{
				nCur = i;
				denominator = numerator;
			}
		}

		return nCur;
	}

	/// <summary>
	/// Goes through every pool entry, including unused ones.
	/// </summary>
	public void CardDisappear()
	{
		for (int i = 0; i < m_listRouleteCard.Count; ++i)
		{
			var panel = m_listRouleteCard[i].m_ObjFrontCard.GetComponent<UIPanel>();
			if (panel != null)
			{
				panel.sortingOrder = 0;
			}
		}
	}
	
	/// <summary>
	/// Maps a step count onto the cards in use, e.g. step 7 with 5 cards gives index 2.
	/// </summary>
	public int GetDistCardIndex(int nDistIndex)
	{
		return nDistIndex % GetCardCount();
	}
	
	public MBDeckRouletteCard GetDistCardInfo(int nDistIndex)
	{
		return m_listRouleteCard[GetDistCardIndex(nDistIndex)];
	}

	/// <summary>
	/// Scans every pool entry, in use or not, and returns -1 when no InfoCard has a matching
	/// m_currentCardID.
	/// </summary>
	public int FindCardIndexByID(int charID)
	{
		for ( int i = 0 ; i < m_listRouleteCard.Count ; ++i )
		{
			if (m_listRouleteCard[i].InfoCard.m_currentCardID == charID)
				return i;
		}
		return -1;
	}
}
