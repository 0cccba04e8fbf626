/*
 * Shows the building card collection: per-group progress on the region buttons, reward milestones,
 * and a popup listing one group's cards. OnEnable rebuilds five buckets from MBCard.s_listCard,
 * leaving out materials. Each card goes to the bucket of its nation group, and each bucket is
 * sorted by description id, then grade. After a short delay it turns on the ring effects and calls
 * UpdateListView. That call refills the collected sets from the user's card book and redraws
 * counts and reward states. Clicking a region opens the popup, whose grid draws elements through
 * UpdateBook until CloseBook detaches it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class MBUIBuildingTab_Collection : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES

    public MBUIBuildingTab buildingTab;

	public MBUIBinder[] m_listBtnUIs;
	public MBUIBinder[] m_rewardUIs;

    public UILabel m_labelProgress;

	public GameObject m_BookPopup;
	public UILabel m_bookName;
	public MBGridOptimized m_gridBook;

	public GameObject objHelpButton;

	#endregion PUBLIC_MEMBER_VARIABLES

	#region PRIVATE_MEMBER_VARIABLES

	/// <summary>
	/// Per-group bucket. cards holds every non-material card of the group and is filled in
	/// OnEnable. collectedCards holds those found in the user's card book and is filled in
	/// UpdateListView. Because it is a set, a card listed twice counts once.
	/// </summary>
	private class BookCounter
	{
		public List<MBCard> cards = new List<MBCard>();
		public HashSet<MBCard> collectedCards = new HashSet<MBCard>();	// 서버에서 콜렉션 된 카드 목록

		public int collectionCnt
		{
			get{ return collectedCards.Count; }
		}

		public int totalCnt
		{
			get{ return cards.Count; }
		}
	}
	private BookCounter _curBook = null;
	/// <summary>
	/// One bucket per nation group value 0 through 4; the array index is the group id.
	/// </summary>
	private BookCounter[] listCounter = new BookCounter[5];

	#endregion PRIVATE_MEMBER_VARIABLES

	#region UNITY_STANDARD_FUNCTION

	public void Awake()
	{
		for (int i = 0; i < listCounter.Length; i++)
		{
			// Buckets are created once here, so OnEnable and UpdateListView can index them
			// directly.
			listCounter[i] = new BookCounter();
		}
	}

    public void OnEnable()
    {		
		// 컬렉션에 있는 카드들로 목록을 갱신한다.
        for (int i = 0; i < listCounter.Length; i++)
		{
			if( listCounter[ i ] != null )
			{
				listCounter[ i ].cards.Clear();
				listCounter[ i ].collectedCards.Clear();
			}
		}
		// Example: a non-material card whose group is 2 goes to listCounter[2]. Groups outside 0
		// to 4 are skipped.
		for (int i = 0; i < MBCard.s_listCard.Count; i++)
		{
			if( MBCard.s_listCard[ i ].m_isMaterial )//재료는 제외한다.
				continue;

			int groupId = (int)MBCard.s_listCard[i].m_objNation.m_eGroup;
			if( groupId >= 0 && groupId < listCounter.Length )
			{
				listCounter[ groupId ].cards.Add(MBCard.s_listCard[i]);
			}			
		}
        for (int i = 0; i < listCounter.Length; i++)
		{
			// The sort order fixes the order of the popup grid; see CompareBook.
			listCounter[ i ].cards.Sort(CompareBook);
		}

		// Waits buildingTab.selectorDuration seconds (0.2 by default) before showing effects and
		// filling the counts.
		StartCoroutine(PlayEffect(buildingTab.selectorDuration));
	}

    IEnumerator PlayEffect(float delay)
    {
        // Effects are hidden at once, while the counts are only filled after the wait.
        HideEffect();
        yield return new WaitForSeconds(delay);

        foreach (MBUIBinder btn in m_listBtnUIs)
        {
            if (btn.GetUI("ring_effect") != null)
                btn.GetUI("ring_effect").SetActive(true);
        }
        UpdateListView();
    }
    public void HideEffect()
    {
        foreach (MBUIBinder btn in m_listBtnUIs)
        {
            if (btn.GetUI("ring_effect") != null)
                btn.GetUI("ring_effect").SetActive(false);
        }
        foreach (MBUIBinder btn in m_rewardUIs)
        {
            if (btn.GetUI("selection") != null)
                btn.GetUI("selection").SetActive(false);
        }
    }

    /// <summary>
    /// Sorts by m_descriptionID ascending, with ties broken by grade ascending. Example: (desc 5,
    /// grade 2) against (desc 5, grade 0) gives 2, so the grade 0 card comes first.
    /// </summary>
    int CompareBook(MBCard a, MBCard b)
    {
		if( a.m_descriptionID == b.m_descriptionID )
			return (int)a.m_eGrade - (int)b.m_eGrade;
		return a.m_descriptionID - b.m_descriptionID;
    }

	#endregion UNITY_STANDARD_FUNCTION

	#region PUBLIC_MEMBER_FUNCTIONS

	// 팝업이 열려있는지 검사
	public bool isPopupBook()
	{
		// The open state is read from the popup object's active flag, not from _curBook.
		return m_BookPopup.activeSelf;
	}

	// 팝업 닫기
	public void CloseBook()
	{
		// Clearing _curBook makes any later UpdateBook call return at once. The callback is
		// detached before RemoveAll, so the grid holds no callback into this book while it
		// empties.
		_curBook = null;

		m_BookPopup.SetActive(false);

		if( objHelpButton != null )
			objHelpButton.SetActive( true );

		m_gridBook.OnElementUpdate = null;
		m_gridBook.RemoveAll();
	}

	// 팝업 켜기
	private void OpenBook(BookCounter book, int groupId)
	{
		_curBook = book;

		m_BookPopup.SetActive(true);

		if( objHelpButton != null )
			objHelpButton.SetActive( false );

		// Group 0 is titled as the miscellaneous group. Any value outside 0 to 4 leaves the title
		// empty.
		string title = string.Empty;

		switch (groupId)
		{
		case 0: title = MBText.collection_group_etc; break;
		case 1: title = MBText.collection_group_1; break;
		case 2: title = MBText.collection_group_2; break;
		case 3: title = MBText.collection_group_3; break;
		case 4: title = MBText.collection_group_4; break;
		}
		
		MBTextBinder.SetTextVertical(m_bookName, title, true);

		// Detach, empty and reattach, so the new book's elements are drawn by UpdateBook against
		// the _curBook set above.
		m_gridBook.OnElementUpdate = null;
		m_gridBook.RemoveAll();
		m_gridBook.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateBook);

		// One grid element of type 0 is made per card in the group, collected or not.
		for (int i = 0; i < book.totalCnt; i++)
		{			
			m_gridBook.InsertObject(i, 0);
		}

		m_gridBook.resetPosAll();
		m_gridBook.SetScroll(0, false, false);
	}

	// 프리팹 만들기
	public void UpdateBook(int index, int type, GameObject obj)
	{
		// Returns early for calls after CloseBook and for indices past the current book.
		if (_curBook == null || _curBook.totalCnt <= index)
			return;

		MBCardFrame frame = obj.GetComponent <MBCardFrame> ();
		MBCard card = _curBook.cards [index];
		frame.id = card.m_nId;
		// Cards missing from the collected set are drawn untouchable.
		frame.SetUnTouchable(!_curBook.collectedCards.Contains(card));
		frame.SetCard(new MBInfoCard(card.m_nId), false, false, null, true);

	    // If the user holds parts for this card, the first matching entry's counts are shown on
	    // the building frame.
	    foreach (MBInfoCard c in MBUserInfo.Instance.listBuildingParts)
	    {
    		if( c.m_nId == card.m_nId)
			{
				if (frame.cardFrameBuilding != null)
				{
					frame.cardFrameBuilding.objParts.SetActive(true);
					frame.cardFrameBuilding.SetPartsCount(c.partsCount, c.partsMaxCount);
                    frame.SetState(CARDFRAME_STATE.NONE);
				}
				break;
			}
	    }

		// 달린 버튼, 켜기
		MBNGUIUtil.SetButtonCallback(obj, this, "OnClickBookCard", obj);
	}

	// 카드 정보 보기
	public void OnClickBookCard(GameObject obj)
	{
		MBCardFrame cardFrame = obj.GetComponent<MBCardFrame>();

		// Builds a new info card from the frame's id, with its minimum price set, and shows it
		// with no action button selected.
		MBInfoCard card = new MBInfoCard((int)cardFrame.id);
		card.SetMinPrice();

		MBCardInfoPopupAdded objectPopup = MBUIStateManager.Instance.PushCardInfoPopupAdded(card);
		if (objectPopup != null)
		{
			objectPopup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
		}
	}

	// 수집갯수 업데이트. applyEffect을 넣어주면 UI 업데이트 시에 이펙트를 적용할 지 지정할 수 있다.
	public void UpdateListView( bool applyEffect = true )
    {
		// Collected sets are rebuilt from scratch on each call, so cards gone from the book do not
		// linger.
		for (int i = 0; i < listCounter.Length; i++)
		{
			listCounter[ i ].collectedCards.Clear();
		}

		// 서버에서 정보 새로 갯수정보 갱신
		foreach (MBCard cd in MBUserInfo.Instance.setCardBook)
		{
			listCounter[ (int)cd.m_objNation.m_eGroup].collectedCards.Add(cd);
		}

		// Overall progress counts the whole card book across all groups.
		int collectCardCount = MBUserInfo.Instance.setCardBook.Count;
		m_labelProgress.text = string.Format(MBText.unit_quantity, collectCardCount);

		// 보상에 이펙트를 적용할 인덱스를 찾는다.
		int effectTargetRewardIndex = -1;
		// The next milestone is the first reward whose progress exceeds the count, and only it
		// gets the effect. It stays -1 once every milestone is reached. Example: with count 12 and
		// progress 10, 20, 30, the index is 1.
		for (int i = 0; i < m_rewardUIs.Length; i++)
		{
			MBCardBookReward rr = MBUserInfo.Instance.listCardBookReward[i];

			if( collectCardCount < rr.progress )
			{
				effectTargetRewardIndex = i;
				break;
			}
		}

		for (int i = 0; i < m_rewardUIs.Length; i++)
		{
			// Reward UIs beyond the number of reward entries are left as they are.
			if( MBUserInfo.Instance.listCardBookReward.Count <= i )
				break;

			MBCardBookReward rr = MBUserInfo.Instance.listCardBookReward[i];

			// Child 0 picks the icon by reward type, child 1 shows the amount, and child 4 shows
			// the required count.
			m_rewardUIs[i].GetUI(0).GetComponent<MBUISelector>().SetActiveUI(MBUtil.GetUINumByRewardType(rr.reward.itemType));

			m_rewardUIs[i].GetUI(1).GetComponent<UILabel>().text = MBUtil.NumberXFormat( (int)rr.reward.amount );
			m_rewardUIs[i].GetUI(4).GetComponent<UILabel>().text = string.Format(MBText.unit_quantity, rr.progress );

			// With applyEffect false, child 5 keeps its previous state.
			if( applyEffect && m_rewardUIs[i].GetUI(5) != null )
				m_rewardUIs[i].GetUI(5).SetActive( effectTargetRewardIndex == i );		// OnEnable()때 마다 딱 한번 보여주도록

			// Reached milestone. For the first three rewards, child 3 shows and child 2 hides only
			// while the next milestone is unreached. Once the next one is reached, child 3 hides.
			// Example with progress 10 and 20: count 15 shows reward 0's child 3, and count 25
			// hides it.
			if (collectCardCount >= rr.progress)
			{
				if( i < 3 )
				{
					if( collectCardCount < MBUserInfo.Instance.listCardBookReward[i + 1].progress )
					{
						if( m_rewardUIs[ i ].GetUI(2) != null )
							m_rewardUIs[i].GetUI(2).SetActive( false );
						if( m_rewardUIs[ i ].GetUI(3) != null )
							m_rewardUIs[i].GetUI(3).SetActive( true );
					}
					else
					{
						if( m_rewardUIs[ i ].GetUI(3) != null )
							m_rewardUIs[i].GetUI(3).SetActive( false );	// 다음 프로그레스를 채워서 레퍼런스가 남음
					}
				}
				else{
						if( m_rewardUIs[ i ].GetUI(2) != null )
							m_rewardUIs[i].GetUI(2).SetActive( true );
						if( m_rewardUIs[ i ].GetUI(3) != null )
							m_rewardUIs[i].GetUI(3).SetActive( false );
				}	

				m_rewardUIs[i].GetUI(7).GetComponentInChildren<Animation>().playAutomatically = false;
				// A per-reward-id encrypted pref records whether the reached tag has already
				// animated. The first time, it is set to 1 and the animation plays; afterwards the
				// animation is stopped. Turning off playAutomatically keeps the activation below
				// from starting it.
				bool result = EncryptedPlayerPrefs.GetInt("CARD_BOOK_REWARD_TAG_REWARDED" + rr.rewardId) > 0;
				if (result == false)
				{
					EncryptedPlayerPrefs.SetInt("CARD_BOOK_REWARD_TAG_REWARDED" + rr.rewardId, 1);
					m_rewardUIs[i].GetUI(7).GetComponentInChildren<Animation>().Play();
				}
				else
				{
					m_rewardUIs[i].GetUI(7).GetComponentInChildren<Animation>().Stop();
				}
				m_rewardUIs[i].GetUI(7).SetActive(true);
			}
			else // < rr.progress
			{
				// Unreached milestone: the tag is hidden, child 2 is shown and child 3 is hidden.
				m_rewardUIs[i].GetUI(7).SetActive(false);

				if( m_rewardUIs[ i ].GetUI(2) != null )
					m_rewardUIs[i].GetUI(2).SetActive( true );
				if( m_rewardUIs[ i ].GetUI(3) != null )
					m_rewardUIs[i].GetUI(3).SetActive( false );
			}
		}

        // Region buttons show "collected/total" and turn on child 1 when the group is complete.
        // Example: 7 of 7 shows "7/7" with the marker. An empty group shows "0/0" and also shows
        // the marker.
        for (int i = 0; i < m_listBtnUIs.Length && i < listCounter.Length; i++)
        {
			UILabel labelProgress = m_listBtnUIs[i].GetUI( 0 ).GetComponent<UILabel>();
			GameObject rewardable = m_listBtnUIs[i].GetUI( 1 );
			BookCounter counter = listCounter[ i ];

			if( counter.collectionCnt >= counter.totalCnt )
				rewardable.SetActive( true );
			else
				rewardable.SetActive( false );
			labelProgress.text = string.Concat("", counter.collectionCnt, "/", counter.totalCnt);
		}
    }

	public void OnClickedCollectionRegion(GameObject clickedUi)
	{
		// The button's index is also its group id and bucket index. If the same object appears
		// twice, the last match wins; an unknown object does nothing.
		int clickedIndex = -1;
		for (int i = 0; i < m_listBtnUIs.Length; i++)
		{
			if( m_listBtnUIs[ i ].gameObject == clickedUi )
				clickedIndex = i;
		}

		if( clickedIndex < 0 )
			return;

		OpenBook(listCounter[clickedIndex], clickedIndex);
	}

	#endregion PUBLIC_MEMBER_FUNCTIONS
}
