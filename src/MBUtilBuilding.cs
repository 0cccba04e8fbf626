/*
 * Static helpers that place the player's building cards into per-nation decks and choose sub cards
 * for level and grade ups, working on the shared MBUserInfo.Instance.listCard. Deck membership
 * lives on each card as m_deckNation (0 for none) plus m_deckNationSlotIndex (-1 for unslotted),
 * and the methods read and rewrite those fields directly. Arrangement clears every assignment and
 * refills each nation's deck in MBSort.CardSortByPriceIgnoreReverseV2 order, and the
 * CanArrangement family predicts whether doing so would change anything. The Play* save coroutines
 * send the decked cards to the server and, on success, clear m_needToSyncBuildingDeck and snapshot
 * membership into currentBuldingDeck, which IsChangeBuildingDeck later compares against.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class MBUtilBuilding
{
    /// <summary>
    /// Deck placement of a card (MBInfoCard.m_deckNation): 0 is a card in no nation deck.
    /// </summary>
    public enum ArrangeType
    {
        NOT_EXIST = 0,
    }

    /// <summary>
    /// Snapshot of the last successfully saved deck, keyed by inventory id with the deck's nation
    /// as value. It is rebuilt only by SaveBuldingDeck.
    /// </summary>
    public static Dictionary<long, MB_NATION> currentBuldingDeck = new Dictionary<long, MB_NATION>();

    public static int deckCount
    {
        get
        {
            // Flat slot count at three slots per nation; with four nations in
            // MBNationDeck.nationList this gives 12.
            return MBNationDeck.nationList.Count * 3;
        }
    }
    public static void SaveBuldingDeck()
    {
        // Cleared first so cards that have left every deck do not linger from an earlier snapshot;
        // Add would also throw on a repeated id without the clear.
        currentBuldingDeck.Clear();
        foreach(var card in MBUserInfo.Instance.listCard)
        {
            if(card.deckNationCode != MB_NATION.NULL)
            {
                currentBuldingDeck.Add(card.m_i64InvenId, card.deckNationCode);
            }
        }
    }
    public static bool IsChangeBuildingDeck()
    {
        // Walks only the snapshot and returns true as soon as a snapshotted card now sits in a
        // different deck or no longer exists in the card list.
        foreach(var deck in currentBuldingDeck)
        {
            bool findCard = false;
            foreach(var card in MBUserInfo.Instance.listCard)
            {
                if(deck.Key == card.m_i64InvenId)
                {
                    if(deck.Value != card.deckNationCode)
                    {
                        return true;
                    }
                    findCard = true;
                    break;
                }
            }
            if(!findCard)
            {
                return true;
            }
        }
        return false;

    }


	public static bool IsAbleLevelUpCard(MBInfoCard infoCard)
	{
        // Both values are relative to the start of the current level: nextExp is what this level
        // needs and currExp is what has been earned into it. For example, m_nExp 150 with
        // GetExpCurentLv 100 gives currExp 50, which is enough for a nextExp of 40.
        float nextExp   = infoCard.GetExpToNextLv();
        float currExp   = infoCard.m_nExp - infoCard.GetExpCurentLv();

        // A non-positive requirement is treated as no level up being possible, so the
        // division-free comparison below never sees it.
        if (nextExp <= 0)
            return false;

        if (currExp >= nextExp)
        {
            return true;
        }
        else
        {
            return false;
        }
	}

    public static bool IsLackBuildingDeck()
    {
        return false;
    }

    public static bool IsLackBuildingDeck(MB_NATION nationCode)
    {
        // Counts cards whose deck (not own nation) is nationCode, and stops early once the deck
        // holds CARD_DECK_INVEN_COUNT_OF_LAND cards. With that constant at 3 and two cards in the
        // deck, the loop finishes and the deck is reported as lacking.
        int cnt = 0;
        foreach (MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if (card.m_deckNation == (int)nationCode)
            {
                cnt++;
            }

            if (cnt >= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Counts by each card's own nation, not by its deck assignment; passing MB_NATION.NULL counts
    /// the nation-less cards that can fill any deck.
    /// </summary>
    public static int GetBuildingCount(MB_NATION nationCode)
    {
        int count = 0;
        foreach(var card in MBUserInfo.Instance.listCard)
        {
            if(card.nationCode == nationCode)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// Sums every nation's shortfall of own-nation cards and checks that the nation-less cards can
    /// cover it. With a deck size of 3, nation A owning 1 card and nation B owning 3 gives a need
    /// of 2, so two nation-less cards are enough and the result is true.
    /// </summary>
    public static bool CheckBuildingDeckCount()
    {
        int countOfNeedBuilding = 0;

        foreach(MB_NATION nationCode in MBNationDeck.nationList)
        {
            int countOfNationCard = GetBuildingCount(nationCode);
            if (countOfNationCard < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
            {
                countOfNeedBuilding += MBConst.CARD_DECK_INVEN_COUNT_OF_LAND - countOfNationCard;
            }
        }

        int countOfEmpty = GetBuildingCount(MB_NATION.NULL);
        if (countOfNeedBuilding <= countOfEmpty)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same shortfall test as the overload above but for one nation only; MB_NATION.NULL is
    /// rejected because it is the pool of fillers, not a deck.
    /// </summary>
    public static bool CheckBuildingDeckCount(MB_NATION nationCode)
    {
        if (nationCode == MB_NATION.NULL)
            return false;

        int countOfNationCard = GetBuildingCount(nationCode);
        int countOfNeedBuilding = 0;
        if (countOfNationCard < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
        {
            countOfNeedBuilding += MBConst.CARD_DECK_INVEN_COUNT_OF_LAND - countOfNationCard;
        }

        int countOfEmpty = GetBuildingCount(MB_NATION.NULL);
        if (countOfNeedBuilding <= countOfEmpty)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// When the deck is reported lacking, asks the player whether to auto-arrange; declining ends
    /// the coroutine before onDone runs, which OpenBuildingPowerUp relies on. Accepting rearranges,
    /// saves, calls onArrangement and then shows the before/after result popup.
    /// </summary>
    public static IEnumerator CheckBuildingDeck(MonoBehaviour behaviour, System.Action onArrangement = null, System.Action onDone = null)
    {
        
        if (IsLackBuildingDeck())
        {
            bool applyArrangement = false;
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_using_lack_title, MBText.carddeck_using_lack_text);
            // Only the first button marks acceptance; closing the popup any other way leaves
            // applyArrangement false.
            popup.m_onBtn0 = () =>
            {
                applyArrangement = true;
            };
            MBSoundManager.Instance().PlayOneShot("lack_source");
            yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup));

            if (!applyArrangement)
                yield break;

            // Arrangement sets m_needToSyncBuildingDeck, so the save below actually sends the new
            // deck.
            MBUtilBuilding.ArrangeResult[] arrangementResults = MBUtilBuilding.Arrangement();

            yield return behaviour.StartCoroutine(MBUtilBuilding.PlaySaveBuildingDeck(behaviour));

            if (onArrangement != null)
                onArrangement();

            MBBuildingArrangementResultPopup popup2 = MBUIStateManager.Instance.PushBuildingArrangementResultPopup(arrangementResults);
            yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup2));
        }
        else
        {
            if (MBUtilBuilding.IsChangeBuildingDeck())
            {
                // The flag is set explicitly because the save below is not forced and sends only
                // when this flag is up.
                MBUserInfo.Instance.m_needToSyncBuildingDeck = true;
                yield return behaviour.StartCoroutine(MBUtilBuilding.PlaySaveBuildingDeck(behaviour, null, false));
            }
        }

        if (onDone != null)
            onDone();
    }

    #region Auto Arrengement


    /// <summary>
    /// Answers whether any tagged card that is outside every deck could be auto-placed. The tags
    /// are consumed here: the second loop clears every tag even after an early match, so each tag
    /// is evaluated once.
    /// </summary>
    public static bool CanArrangementForEventQueue()
    {
        bool canRes = false;

        //tag 확인
        foreach(MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if(card.tagEventQueueArrangement && !card.hasDeckNation && CanArrangement(card))
            {
                canRes = true;
                break;
            }
        }

        //전부 tag off
        foreach(MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if(card.tagEventQueueArrangement)
            {
                card.tagEventQueueArrangement = false;
            }
        }

        return canRes;
    }

    /// <summary>
    /// The global shortfall check gates everything, so no nation is examined when the nation-less
    /// cards cannot cover the total shortfall.
    /// </summary>
    public static bool CanArrangement()
    {
        if (!CheckBuildingDeckCount())
        {
            return false;
        }
        foreach (MB_NATION nationCode in MBNationDeck.nationList)
        {
            if (CanArrangement(nationCode))
            {
                return true;
            }
        }

        return false;
    }

    public static bool CanArrangement(MB_NATION nationCode)
    {
        if (nationCode == MB_NATION.NULL)
            return false;

        if (!CheckBuildingDeckCount(nationCode))
            return false;


        // A rearrangement would change the deck if it currently holds a nation building from
        // another nation or a material card, since Arrangement admits neither.
        foreach (MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if (card.m_deckNation == (int)nationCode)
            {
                if (card.IsNationBuilding && card.m_deckNation != (int)card.nationCode)
                {
                    return true;
                }
                if (card.isMaterial)
                {
                    return true;
                }
            }
        }

        if (IsLackBuildingDeck(nationCode))
        {
            return true;
        }

        // Otherwise looks for a card outside every deck that belongs to this nation or to none and
        // would sort ahead of a card now in the deck.
        foreach (MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if (false == card.hasDeckNation)
            {
                if (card.nationCode == nationCode || card.IsNoNationBuilding)
                {
                    if (MBUtilBuilding.CanArrangement(nationCode, card))
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the card may be equipped here and either a slot is free or the card sorts
    /// ahead of at least one deck card under CardSortByPriceIgnoreReverseV2, a negative result
    /// meaning it comes first.
    /// </summary>
    private static bool CanArrangement(MB_NATION nationCode, MBInfoCard newBuildingInfo)
    {
        if (nationCode == MB_NATION.NULL)
            return false;

        if (false == newBuildingInfo.CanEquipDeck(nationCode))
            return false;


        if (IsLackBuildingDeck(nationCode))
        {
            return true;
        }

        foreach (MBInfoCard card in MBUserInfo.Instance.listCard)
        {
            if (card.m_deckNation == (int)nationCode)
            {
                if (0 > MBSort.CardSortByPriceIgnoreReverseV2(newBuildingInfo, card))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Nation buildings are tested only against their own nation; nation-less ones succeed if any
    /// nation in the list would accept them.
    /// </summary>
    private static bool CanArrangement(MBInfoCard newBuildingInfo)
    {
        if (newBuildingInfo.IsNationBuilding)
        {
            return MBUtilBuilding.CanArrangement(newBuildingInfo.nationCode, newBuildingInfo);
        }
        else
        {
            foreach (MB_NATION nationCode in MBNationDeck.nationList)
            {
                if (CanArrangement(nationCode, newBuildingInfo))
                {
                    return true;
                }
            }
        }
        return false;
    }

    #endregion
    #region   Auto Arrange Algorithm


    /// <summary>
    /// Gives every decked card that lacks a slot the lowest free slot of its deck; walking a sorted
    /// copy means cards that sort first receive the lower indexes. A full deck yields -1 from
    /// GetEmptyDeckSlotIndex.
    /// </summary>
    public static void ArrangementEmptySlot()
    {
        List<MBInfoCard> listSortInfoCard = new List<MBInfoCard>(MBUserInfo.Instance.listCard);
        listSortInfoCard.Sort(MBSort.CardSortByPriceIgnoreReverseV2);

        foreach (MBInfoCard pInfoCard in listSortInfoCard)
        {
            if (pInfoCard.m_deckNation != 0 &&
                pInfoCard.m_deckNationSlotIndex == -1)
                pInfoCard.m_deckNationSlotIndex = GetEmptyDeckSlotIndex((MB_NATION)pInfoCard.m_deckNation);
        }
    }

    public static void ArrangementSolt_V2()
    {
        // Sorts the shared card list in place, so any view that reads listCard sees the new order.
        MBUserInfo.Instance.listCard.Sort(MBSort.CardSortByPriceIgnoreReverseV2);
    }

    public static MBInfoCard[] GetNationSlots()
    {
        // Index is nation position times three plus slot; a card in the deck at position 2, slot 1
        // lands at index 7.
        MBInfoCard[] listDeckNationPrev = new MBInfoCard[MBNationDeck.nationList.Count * 3];
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            if(info.deckNationCode != MB_NATION.NULL)
            {
                int index = MBNationDeck.GetIndex(info.deckNationCode) * 3 + info.m_deckNationSlotIndex;

                //기존 덱과 비교  (NationCode -> 소속 국가 데이터와 비교)
                //이미 세팅이 되어있다면 이전 건물
                listDeckNationPrev[index] = info;
            }
        }

        return listDeckNationPrev;
    }

    /// <summary>
    /// One changed slot after an arrangement: the card now in the slot and the card that held it
    /// before, or null when the slot was empty.
    /// </summary>
    public struct ArrangeResult
    {
        public MBInfoCard buildingInfo;
        public MBInfoCard buildingInfoBefore;

        public ArrangeResult Set(MBInfoCard buildingInfo, MBInfoCard buildingInfoBefore)
        {
            this.buildingInfo = buildingInfo;
            this.buildingInfoBefore = buildingInfoBefore;
            return this;
        }
    }
    /// <summary>
    /// Compares each decked card's slot with the earlier slot array; unchanged slots are omitted,
    /// and slots emptied by the rearrangement produce no entry because only current cards are
    /// walked.
    /// </summary>
    public static MBUtilBuilding.ArrangeResult[] GetArrangementResult(MBInfoCard[] listDeckNationPrev)
    {
        List<ArrangeResult> listResult = new List<ArrangeResult>();
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            if (info.deckNationCode == MB_NATION.NULL)
                continue;

            int indexNew = MBNationDeck.GetIndex(info.deckNationCode) * 3 + info.m_deckNationSlotIndex;

            //기존 덱과 비교, 변경된 덱 갱신
            if (listDeckNationPrev[indexNew] != null)
            {
                if (info.m_i64InvenId != listDeckNationPrev[indexNew].m_i64InvenId)
                {
                    listResult.Add( 
                        new ArrangeResult().Set(info, listDeckNationPrev[indexNew])
                    );
                }
            }
            else
            {
                listResult.Add(
                    new ArrangeResult().Set(info, null)
                );
            }
        }

        return listResult.ToArray();
    }

    public static MBUtilBuilding.ArrangeResult[] Arrangement(bool reverseMode = false)
    {
        // The earlier layout must be captured before the reset below wipes every card's deck
        // fields.
        MBInfoCard[] listDeckNationPrev = GetNationSlots();

        //덱 초기 화
        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
        {
            MBUserInfo.Instance.listCard[i].m_deckNation = 0;
            MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex = -1;
        }

        //재료 카드 제외한 리스트

        List<MBInfoCard> listSortInfoCard = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            if (!info.isMaterial)
                listSortInfoCard.Add(info);
        }

        //UI Sort 영향을 주면 안됨
        listSortInfoCard.Sort(MBSort.CardSortByPriceIgnoreReverseV2);


        if (reverseMode)
            listSortInfoCard.Reverse();

        // Nations are filled in list order and each call only takes cards still outside every
        // deck, so nation-less cards go to whichever nation comes first.
        foreach (MB_NATION nationCode in MBNationDeck.nationList)
        {
            Arrangement(nationCode);

        }

        //자동 배치되는것도 New Tag 초기화
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            // Cards that ended up in a deck lose their new tag, the same as cards placed by hand.
            if (info.m_deckNation > 0)
            {
                if(info.isNewTag)
                    info.isNewTag = false;
            }
        }

        MBUserInfo.Instance.m_needToSyncBuildingDeck = true;
        return GetArrangementResult(listDeckNationPrev);
    }

    static public List<MBInfoCard> Arrangement(MB_NATION nationCode)
    {
        // Candidates are this nation's cards and nation-less ones that are not yet decked and are
        // not materials.
        List<MBInfoCard> listSortInfoCard = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            if (info.nationCode == MB_NATION.NULL || info.nationCode == nationCode)
            {
                if(info.m_deckNation == 0 && false == info.isMaterial)
                    listSortInfoCard.Add(info);
            }
        }

        listSortInfoCard.Sort(MBSort.CardSortByPriceIgnoreReverseV2);

        List<MBInfoCard> slotList = new List<MBInfoCard>(MBConst.CARD_DECK_INVEN_COUNT_OF_LAND);
        // Takes the first CARD_DECK_INVEN_COUNT_OF_LAND candidates in sort order and gives each
        // the slot equal to its position.
        for (int i = 0; i < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND && i < listSortInfoCard.Count; i++)
        {
            MBInfoCard pInfoCard = listSortInfoCard[i];
            pInfoCard.m_deckNation = (int)nationCode;
            pInfoCard.m_deckNationSlotIndex = i;

            slotList.Add(pInfoCard);
        }

        // Pads with nulls so the returned list always has the full slot count; with a size of 3
        // and two candidates it is [first, second, null].
        for (int i = slotList.Count; i < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND; i++)
        {
            slotList.Add(null);
        }

        MBUserInfo.Instance.m_needToSyncBuildingDeck = true;

        return slotList;
    }

    static public int GetEmptyDeckSlotIndex(MB_NATION nationCode)
    {
        // Marks occupied slots of this deck, ignoring indexes outside the valid range such as the
        // unslotted -1, then returns the first free one or -1 when the deck is full.
        bool[] excludeSlots = new bool[MBConst.CARD_DECK_INVEN_COUNT_OF_LAND];

        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            if (info.m_deckNation == (int)nationCode &&
                info.m_deckNationSlotIndex >= 0 &&
                info.m_deckNationSlotIndex < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
                excludeSlots[info.m_deckNationSlotIndex] = true;
        }

        for (int i = 0; i < excludeSlots.Length; i++)
        {
            if (false == excludeSlots[i])
                return i;
        }

        return -1;
    }

    /// <summary>
    /// Adds the card only when it may be equipped to this nation, the nation is in the deck list
    /// and the deck still has room; it never displaces an existing card and does not set the sync
    /// flag.
    /// </summary>
    public static bool AppendDeckSlot(MB_NATION nationCode, MBInfoCard buildingInfo)
    {
        if (nationCode == MB_NATION.NULL)
            return false;

        if (buildingInfo.CanEquipDeck(nationCode) == false)
            return false;

        if(MBNationDeck.Contanins(nationCode) == false)
        {
            return false;
        }

        if (IsLackBuildingDeck(nationCode))
        {
            buildingInfo.m_deckNation = (int)nationCode;
            buildingInfo.m_deckNationSlotIndex = GetEmptyDeckSlotIndex(nationCode);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Swaps both the deck nation and the slot index between the two cards.
    /// </summary>
    static private void ChangeDeckSlot(MBInfoCard from, MBInfoCard to)
    {
        int tmpSlotindex = from.m_deckNation;
        int tmpNation = from.m_deckNationSlotIndex;

        from.m_deckNation = to.m_deckNation;
        from.m_deckNationSlotIndex = to.m_deckNationSlotIndex;

        to.m_deckNation = tmpSlotindex;
        to.m_deckNationSlotIndex = tmpNation;
    }

    /// <summary>
    /// A nation building may join only its own nation's deck; a nation-less card joins the first
    /// nation in list order that accepts it.
    /// </summary>
    public static bool AppendDeckSlot(MBInfoCard buildingInfo)
    {
        if (buildingInfo.nationCode != MB_NATION.NULL)
        {
            return AppendDeckSlot(buildingInfo.nationCode, buildingInfo);
        }
        else
        {
            foreach (int nationCode in MBNationDeck.nationList)
            {
                if (AppendDeckSlot((MB_NATION)nationCode, buildingInfo))
                    return true;
            }
        }
        return false;
    }

    public static List<MBInfoCard> GetBuildingCardByNationCode(MB_NATION nationCode)
    {
        // Selects by deck assignment rather than by the card's own nation; the capacity is only an
        // initial size.
        List<MBInfoCard> list = new List<MBInfoCard>(3);
        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
        {
            if ((int)nationCode == MBUserInfo.Instance.listCard[i].m_deckNation)
            {
                list.Add(MBUserInfo.Instance.listCard[i]);
            }
        }

        return list;
    }



    #endregion

    /// <summary>
    /// Counts every card outside all decks except the main card itself, with no further filtering.
    /// </summary>
    public static int GetBuildingLevelUpSubCount(MBInfoCard infoCard)
    {
        int count = 0;
        foreach (MBInfoCard tempSub in MBUserInfo.Instance.listCard)
        {
            if (infoCard.m_i64InvenId != tempSub.m_i64InvenId && tempSub.m_deckNation == 0)
            {
                ++count;
            }
        }

        return count;
    }

    public static int GetBuildingGradeUpSubCount(MB_CARD_GRADE grade)
    {
        int count = 0;
        foreach (MBInfoCard tempSub in MBUserInfo.Instance.listCard)
        {
            // Counts spare cards of the given grade that can still grade up.
            if (tempSub.m_deckNation == 0 && tempSub.grade == grade && tempSub.CanGradeUp())
            {
                ++count;
            }
        }

        return count;
    }

    public static int GetBuildingGradeUpSubCount(MBInfoCard mainBuildingInfo)
    {
        int count = 0;
        foreach (MBInfoCard tempSub in MBUserInfo.Instance.listCard)
        {
            // Counts spare cards other than the main card that the main card accepts as grade-up
            // material.
            if (mainBuildingInfo.m_i64InvenId != tempSub.m_i64InvenId && tempSub.m_deckNation == 0 && mainBuildingInfo.CanGradeUp(tempSub))
            {
                ++count;
            }
        }

        return count;
    }

    /// <summary>
    /// Picks uniformly among spare grade-F cards that can still grade up. Expects at least one such
    /// card; with none, indexing the empty list throws.
    /// </summary>
    public static MBInfoCard GetRandomSubBuildingForGradeUp()
    {
        List<MBInfoCard> listCard = new List<MBInfoCard>();
        foreach (MBInfoCard tempSub in MBUserInfo.Instance.listCard)
        {
            if (tempSub.m_deckNation == 0 && tempSub.grade == MB_CARD_GRADE.MB_CARD_GRADE_F && tempSub.CanGradeUp())
            {
                listCard.Add(tempSub);
            }
        }

        MBInfoCard infoCard = listCard[UnityEngine.Random.Range(0, listCard.Count)];

        return infoCard;
    }

    /// <summary>
    /// True when one more sub card may be added: there is a main card, it is not already at both
    /// max grade and max level, the sub list has room, and the current subs do not already take it
    /// to both maxima.
    /// </summary>
    public static bool CanPickLevelAndGradeSlot(MBInfoCard main, List<MBInfoCard> listSub, int maxSlotCount = 6)
    {
        if (main == null)
            return false;

        if (main.IsMaxGrade() && main.IsLevelMax())
            return false;

        if (listSub == null)
            return false;

        if (listSub.Count >= maxSlotCount)
            return false;

        MBInfoCard.LevelAndGradeUpResult levelAndGradeUpResult = MBInfoCard.GetLevelAndGradeUp(main, listSub);

        if(levelAndGradeUpResult.IsMaxGrade && levelAndGradeUpResult.IsMaxLevel)
            return false;

        return true;
    }

    /// <summary>
    /// Projects the level reached from current exp plus the growth exp of listSub and refuses
    /// another sub once that projection reaches maxLevel. A non-null material is also required.
    /// </summary>
    public static bool CanPickLevelUpSlot(MBInfoCard main, List<MBInfoCard> listSub, MBInfoCard material, int maxSlotCount = 6)
    {
        if (main == null)
            return false;


        if (main.IsLevelMax())
            return false;


        if (listSub == null)
            return false;

        if (listSub.Count >= maxSlotCount)
            return false;

        if (material == null)
            return false;

        {
            // Growth exp of the whole sub list is added to the main card's exp before the level
            // lookup, so the check reflects the result after using all current subs.
            int lvUpExp = main.m_nExp + main.GetGrowthUPExp(listSub);
            int nCurLevel = main.GetCard().GetExpData().GetLevel(lvUpExp);
            if (main.maxLevel <= nCurLevel)
                return false;
        }
        return true;
    }

    public static List<MBInfoCard> GetAutoPickList(
        MBInfoCard main,
        List<MBInfoCard> listSub,
        int maxSlotCount = 6,
        bool sortDesc = false,
        List<MBInfoCard> listException = null
    )
    {
        // Returns null when no pick is possible, but an empty list when the checks pass and no
        // candidate is found.
        if (main == null)
            return null;


        if (main.IsLevelMax())
            return null;


        if (listSub == null)
            return null;

        if (listSub.Count >= maxSlotCount)
            return null;


        MBInfoCard.LevelAndGradeUpResult levelAndGradeUpResult = MBInfoCard.GetLevelAndGradeUp(main, listSub);

        if(levelAndGradeUpResult.IsMaxGrade && levelAndGradeUpResult.IsMaxLevel)
            return null;


        List<MBInfoCard> listSortInfoCard = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
        foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
        {
            bool addList = true;


            // Candidates must be outside every deck and must not be the main card, a chosen sub or
            // a card in listException.
            if (info.m_deckNation != 0)
            {
                addList = false;
            }
            else if (info.m_i64InvenId == main.m_i64InvenId)
            {
                addList = false;
            }
            else
            {
                foreach (MBInfoCard sub in listSub)
                {
                    if (info.m_i64InvenId == sub.m_i64InvenId)
                    {
                        addList = false;
                        break;
                    }
                }

                if(listException != null)
                {
                    foreach (MBInfoCard sub in listException)
                    {
                        if (info.m_i64InvenId == sub.m_i64InvenId)
                        {
                            addList = false;
                            break;
                        }
                    }
                }
            }

            if (addList)
            {
                listSortInfoCard.Add(info);
            }
        }

        // Ascending order spends the lowest grades first; sortDesc spends the highest first.
        if (sortDesc)
            listSortInfoCard.Sort(MBSort.BuildingSortByGradeDesc);
        else
            listSortInfoCard.Sort(MBSort.BuildingSortByGradeAsc);

        List<MBInfoCard> listSubAddBack = new List<MBInfoCard>(maxSlotCount);
        List<MBInfoCard> listPackList = new List<MBInfoCard>(maxSlotCount);

        {
            // Existing subs count toward maxSlotCount, so with 6 slots and 2 subs at most 4 cards
            // are picked.
            listSubAddBack.AddRange(listSub);
            foreach (MBInfoCard info in listSortInfoCard)
            {
                if (listSubAddBack.Count < maxSlotCount)
                {
                    listSubAddBack.Add(info);
                    listPackList.Add(info);

                    MBInfoCard.LevelAndGradeUpResult levelAndGradeUpResult2 = MBInfoCard.GetLevelAndGradeUp(main, listSubAddBack);

                    // Stops once the projected result reaches both max grade and max level, so no
                    // card is picked beyond what is needed.
                    if(levelAndGradeUpResult2.IsMaxGrade && levelAndGradeUpResult2.IsMaxLevel)
                        break;
                }
                else
                {
                    break;
                }
            }
        }



        // Only the newly picked cards are returned; listSub itself is not changed.
        return listPackList;
    }

    public static void SyncBuildingDeck(MonoBehaviour behaviour, System.Action onSynced = null)
    {
        // Starts the sync without waiting; the caller learns of completion only through onSynced.
        behaviour.StartCoroutine(PlaySyncBuildingDeck(behaviour, onSynced));
    }

    public static IEnumerator PlaySyncBuildingDeck(MonoBehaviour behaviour, System.Action onSynced = null)
    {
        yield return behaviour.StartCoroutine(PlaySaveBuildingDeck(behaviour));

        // The mission flag is cleared before its request, so a failed mission request is not
        // repeated by this path.
        if (MBUserInfo.Instance.m_needToSyncBuildingMission)
        {
            MBUserInfo.Instance.m_needToSyncBuildingMission = false;
            yield return behaviour.StartCoroutine(PlayBuildingMission(behaviour));
        }

        if (onSynced != null)
            onSynced();
    }

    public static IEnumerator PlaySaveBuildingDeck(MonoBehaviour behaviour, System.Action onSynced = null, bool force = false)
    {
        // Nothing is sent while the nation-less cards cannot cover the deck shortfall, and this
        // early exit also skips onSynced.
        if (false == CheckBuildingDeckCount())
        {
            yield break;
        }

        // Sends only the cards that are in a deck, and only when the deck is marked dirty or the
        // caller forces it.
        if (MBUserInfo.Instance.m_needToSyncBuildingDeck || force)
        {
            List<MBInfoCard> listCard = new List<MBInfoCard>(MBUserInfo.Instance.listCard.Count);
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                if (MBUserInfo.Instance.listCard[i].m_deckNation != 0)
                {
                    listCard.Add(MBUserInfo.Instance.listCard[i]);
                }
            }


            NetResponse response = new NetResponse();

            yield return behaviour.StartCoroutine(
                MBNetworkHTTP.Instance().RequestFuncSaveDeck(
                listCard,
                response
                )
            );

            // On success the dirty flag drops and the snapshot is rebuilt, so IsChangeBuildingDeck
            // compares against what the server now holds. On failure the flag stays set for the
            // next attempt.
            if (response.isSuccess())
            {
                MBUserInfo.Instance.m_needToSyncBuildingDeck = false;
                MBUtilBuilding.SaveBuldingDeck();
            }
        }

        // Runs whether or not the request succeeded.
        if (onSynced != null)
            onSynced();

        yield break;
    }

    /// <summary>
    /// Sends the given list as is, without the shortfall check or the dirty flag, then updates the
    /// flag and snapshot the same way on success.
    /// </summary>
    public static IEnumerator PlaySaveBuildingDeck2(MonoBehaviour behaviour, List<MBInfoCard> equipList)
    {
        NetResponse response = new NetResponse();
        Debug.Log(MBDebug.TEXT_COLOR.ORANGE, "### PlaySaveBuildingDeck2");
        yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveDeck(equipList, response));
        if (response.isSuccess()){
            MBUserInfo.Instance.m_needToSyncBuildingDeck = false;
            MBUtilBuilding.SaveBuldingDeck();
        }
    }

    /// <summary>
    /// Requests the server-side auto deck and calls onDone whatever the response.
    /// </summary>
    public static IEnumerator PlayBuildingMission(MonoBehaviour behaviour, System.Action onDone = null)
    {
        NetResponse response = new NetResponse();

        yield return behaviour.StartCoroutine(
            MBNetworkHTTP.Instance().RequestFuncBDAutoDeck(response)
        );

        if (response.isSuccess())
        {
        }

        if (onDone != null)
            onDone();
    }

    public static string LevelToString(int level)
    {
        // Levels are stored from zero and shown from one, so level 0 displays as "1".
        return (level + 1).ToString();
    }

    public static string GradeToString(MB_CARD_GRADE grade)
    {
        // The grade's enum value is shown one higher, so the first value displays as "1".
        return (((int)grade) + 1).ToString();
    }

    public static IEnumerator OpenBuildingPowerUp(MonoBehaviour behaviour, MB_NATION nationCode,
        System.Action onArrangement = null,
        MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE tabType = MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP)
    {
        // Set only by CheckBuildingDeck's onDone, which is skipped when the player declines the
        // arrangement popup.
        bool canOpen = false;

        yield return behaviour.StartCoroutine(
            CheckBuildingDeck(
                behaviour,
                onArrangement,
                () => {
                    canOpen = true;
                }
            )
        );

        if (!canOpen)
            yield break;

        // Reached only after the deck check and any save have finished.
        MBUIStateManager.Instance.PushBuildingCardPowerUp(nationCode, tabType);
    }
}
