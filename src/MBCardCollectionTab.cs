/*
 * Shows card-collection progress split into five groups and opens a scrolling book of one group's
 * cards. Awake sorts the non-material cards into per-group counters once. UpdateListView then
 * refreshes which cards the user owns, the overall count, the reward slots and each group button's
 * tally. Clicking a group button opens the book popup; its grid fills rows through UpdateBook from
 * _curBook, which stays set until CloseBook. Clicking a card in the book pushes an info popup for
 * it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBCardCollectionTab : MonoBehaviour
{
	public MBUIBinder[] m_listBtnUIs;
    public MBUIBinder[] m_rewardUIs;
    public UILabel m_labelProgress;

    public GameObject m_BookPopup;
    public UILabel m_bookName;
    public MBGridOptimized m_gridBook;

    /// <summary>
    /// Per-group tally: cards holds the group's listed cards in book order, and collectedCards
    /// holds those the user owns, where a card added twice counts once.
    /// </summary>
    class BookCounter {
        public List<MBCard> cards = new List<MBCard>();
        public HashSet<MBCard> collectedCards = new HashSet<MBCard>();

        public int collectionCnt {
            get {
                return collectedCards.Count;
            }
        }

        public int totalCnt {
            get {
                return cards.Count;
            }
        }
    }

    /// <summary>
    /// One counter per group, indexed by the integer value of the nation group, so group values
    /// must be 0 through 4.
    /// </summary>
    BookCounter[] listCounter = new BookCounter[5];

    public void Awake() {
        for(int i = 0; i < listCounter.Length; ++i) {
            listCounter[i] = new BookCounter();
        }
        
        foreach(var c in MBCard.s_listCard) {
            // 프로필용 카드는 제외한다.
            if (c.m_isMaterial)
                continue;
            listCounter[(int)c.m_objNation.m_eGroup].cards.Add(c);
        }
        for(int i = 0; i < listCounter.Length; ++i) {
            listCounter[i].cards.Sort(CompareBook);
        }
    }
    /// <summary>
    /// Orders by description id, then grade, so variants of one description sit together from
    /// lowest grade up; e.g. (id 7, grade 2) follows (id 7, grade 0) and precedes (id 8, grade 0).
    /// </summary>
    int CompareBook(MBCard a, MBCard b) {
        if (a.m_descriptionID == b.m_descriptionID)
            return (int)a.m_eGrade - (int)b.m_eGrade;
        else
            return a.m_descriptionID - b.m_descriptionID;
    }

    public bool isPopupBook() {
        return m_BookPopup.activeSelf;
    }

    /// <summary>
    /// _curBook is cleared first, so any UpdateBook call during teardown returns early.
    /// </summary>
    public void CloseBook() {
        _curBook = null;
        m_BookPopup.SetActive(false);
        m_gridBook.OnElementUpdate = null;
        m_gridBook.RemoveAll();
    }

    BookCounter _curBook = null;

    void OpenBook(BookCounter book, int groupId) {
        _curBook = book;
            
        m_BookPopup.SetActive(true);

        string txtGroup = string.Empty;
        // Group 0 gets the 'etc' title and 1 to 4 get their own; any other id leaves the title
        // empty.
        switch(groupId) {
            case 0: txtGroup = MBText.collection_group_etc; break;
            case 1: txtGroup = MBText.collection_group_1; break;
            case 2: txtGroup = MBText.collection_group_2; break;
            case 3: txtGroup = MBText.collection_group_3; break;
            case 4: txtGroup = MBText.collection_group_4; break;
        }
        MBTextBinder.SetTextVertical(m_bookName, txtGroup, true);

        // The callback is detached while old rows are removed and reattached before inserting, so
        // each new row's index is filled from book.cards by UpdateBook.
        m_gridBook.OnElementUpdate = null; // temporally
        m_gridBook.RemoveAll();
        m_gridBook.OnElementUpdate = UpdateBook;

        for(int i = 0; i < book.totalCnt; ++i) {
            m_gridBook.InsertObject(i);
        }
        m_gridBook.resetPosAll();
        m_gridBook.SetScroll(0);
    }

    /// <summary>
    /// Grid callback, where index is the row's position in the open book's sorted list; with no
    /// book open or the index past its end, the row is left as it was.
    /// </summary>
    public void UpdateBook(int index, int type, GameObject obj) {
        if (_curBook == null || _curBook.totalCnt <= index)
            return;
        var card = obj.GetComponent<MBCardFrame>();
        var info = _curBook.cards[index];
        card.id = info.m_nId;
        // Cards the user has not collected are still shown, but made untouchable.
        card.SetUnTouchable(!_curBook.collectedCards.Contains(info));
        card.SetCard(new MBInfoCard(info.m_nId));
    }

    public void OnClickBookCard(GameObject obj) {
        var card = obj.GetComponent<MBCardFrame>();
        
        // A fresh MBInfoCard is built from the frame's id and set to its minimum price; the popup
        // opens with no action button.
        var infoCard = new MBInfoCard((int)card.id);
        infoCard.SetMinPrice();

        var popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(infoCard);
		popup.SelectBtn (MBCardInfoPopupAdded.TYPE_BUTTON.none);
    }
    

	/// <summary>
	/// Needs Awake to have filled listCounter; the owned sets are rebuilt from scratch on each
	/// call.
	/// </summary>
	public void UpdateListView()
    {
        for (int i = 0; i < listCounter.Length; ++i) {
            listCounter[i].collectedCards.Clear();
        }
        // Owned cards are binned by group without checking the group's card list, so a group's
        // owned count covers everything owned in it.
        foreach(var card in MBUserInfo.Instance.setCardBook) {
            listCounter[(int)card.m_objNation.m_eGroup].collectedCards.Add(card);
        }

        int bookSize = MBUserInfo.Instance.setCardBook.Count;
        m_labelProgress.text = string.Format(MBText.unit_quantity, bookSize);

        // Fills one reward slot per reward entry, stopping when either runs out; child 0 shows the
        // reward type, 1 the amount and 4 the card count needed.
        for(int i = 0; i < m_rewardUIs.Length; ++i) {
            if (MBUserInfo.Instance.listCardBookReward.Count <= i) break;

            var gift = MBUserInfo.Instance.listCardBookReward[i];
            var itemType = gift.reward.itemType;

            var sprite = m_rewardUIs[i].GetUI(0).GetComponent<MBUISelector>();
            sprite.SetActiveUI(MBUtil.GetUINumByRewardType(itemType));

            var countText = m_rewardUIs[i].GetUI(1).GetComponent<UILabel>();
            countText.text = MBUtil.NumberXFormat( (int)gift.reward.amount );

            var sizeText = m_rewardUIs[i].GetUI(4).GetComponent<UILabel>();
            sizeText.text = string.Format(MBText.unit_quantity, gift.progress);

            // A reached slot shows child 7. Among the first three slots, only one whose next
            // threshold is still unmet turns child 2 off and child 3 on; e.g. with thresholds 10,
            // 20, 30 and 25 cards, slot 0 keeps its prior state, slot 1 flips and slot 2 is
            // unreached. From the fourth slot on, a reached slot shows child 2 and hides child 3.
            if (bookSize >= gift.progress) {
                if (i < 3) {
                    if (bookSize < MBUserInfo.Instance.listCardBookReward[i + 1].progress) {
                        if (m_rewardUIs[i].GetUI(2) != null)
                            m_rewardUIs[i].GetUI(2).SetActive(false);
                        if (m_rewardUIs[i].GetUI(3) != null)
                            m_rewardUIs[i].GetUI(3).SetActive(true);
                    }
                } else {
                    if (m_rewardUIs[i].GetUI(2) != null)
                        m_rewardUIs[i].GetUI(2).SetActive(true);
                    if (m_rewardUIs[i].GetUI(3) != null)
                        m_rewardUIs[i].GetUI(3).SetActive(false);
                }
                m_rewardUIs[i].GetUI(7).SetActive(true);
            }
            else {
                m_rewardUIs[i].GetUI(7).SetActive(false);
                if (m_rewardUIs[i].GetUI(2) != null)
                    m_rewardUIs[i].GetUI(2).SetActive(true);
                if (m_rewardUIs[i].GetUI(3) != null)
                    m_rewardUIs[i].GetUI(3).SetActive(false);
            }
        }
        
        // Button i matches group i and shows 'owned/total'; its check appears once owned reaches
        // total, so an empty group shows 0/0 and is checked.
        for (int i = 0; i < m_listBtnUIs.Length && i < listCounter.Length; ++i)
        {
            var text = m_listBtnUIs[i].GetUI(0).GetComponent<UILabel>();
            var check = m_listBtnUIs[i].GetUI(1);
            var counter = listCounter[i];

            if (counter.collectionCnt >= counter.totalCnt) {
                check.SetActive(true);
            } else {
                check.SetActive(false);
            }

            text.text = string.Empty + counter.collectionCnt + "/" + counter.totalCnt;
        }
    }

    /// <summary>
    /// The group id is the index of the clicked object among m_listBtnUIs; a click from any other
    /// object does nothing.
    /// </summary>
    public void OnClickedCollectionRegion(GameObject clickedUi)
    {
        int groupId = -1;

        for (int i = 0; i < m_listBtnUIs.Length; ++i)
            if (m_listBtnUIs[i].gameObject == clickedUi)
                groupId = i;

        if (groupId < 0)
            return;

        OpenBook(listCounter[groupId], groupId);
    }
}
