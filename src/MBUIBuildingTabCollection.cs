/// <summary>
/// Shows the player's building collections in a scrolling grid and handles taps on their cards.
/// SetCollection sorts the shared list on MBUserInfo.Instance, then inserts one grid element per
/// entry. It registers UpdateCollections as the grid's per-element callback, so grid index i is
/// drawn from list index i. Each element shows a reward card, a name, status tags and up to eight
/// member building cards. Tapping the reward card either opens an info popup, or for a collected
/// but unrewarded collection requests the reward over HTTP and redraws that element on success.
/// </summary>
public class MBUIBuildingTabCollection : UnityEngine.MonoBehaviour
{ 
    /// <summary>
    /// Upper bound on member-card slots drawn per collection. Slots from the collection's card
    /// count up to this bound are hidden by scaling them to zero.
    /// </summary>
    public const int maxCount_collectionSubBuilding = 8;
    public MBGridOptimized m_grid;
    public UIScrollView m_scrollView;

    public void SetCollection()
    {
        // The list is sorted in place before the grid is built, since UpdateCollections reads this
        // same list by element index.
        MBUtil.BuildingCollectionListSort(MBUserInfo.Instance.listCollections);

        // The grid passes an element index, which UpdateCollections uses directly as an index into
        // listCollections.
        m_grid.OnElementUpdate = UpdateCollections;
        m_grid.RemoveAll();

        // Only the number of collections matters here; each inserted index i later selects
        // listCollections[i].
        int i = 0;
        foreach (var collection in MBUserInfo.Instance.listCollections)
        {
            m_grid.InsertObject(i++);
        }

        // Resets element positions, then scrolls back to the start. The second SetDragAmount call
        // repeats the first with its flag set to true.
        m_grid.resetPosAll();
		m_scrollView.SetDragAmount(0, 0, false);
		m_scrollView.SetDragAmount(0, 0, true);
    }

    /// <summary>
    /// Grid callback. It gets the binder on the element object and the collection at the same
    /// index; type is not used.
    /// </summary>
    public void UpdateCollections(int index, int type, UnityEngine.GameObject obj)
    {
        MBUIBinder b = obj.GetComponent<MBUIBinder>();
        var collection = MBUserInfo.Instance.listCollections[index];
        UpdateCollections(b, collection);
    }

    public void UpdateCollections(MBUIBinder uiBinderCollection, MBInfoCardCollection collection)
    {
        // Binder slots 0 to 5 are read by position: member grid, name label, reward card frame,
        // then the new, complete and bonus tags. tagBonus may be absent, hence the null checks
        // below.
        MBGrid grid = uiBinderCollection.GetUI(0).GetComponent<MBGrid>();
        UILabel text = uiBinderCollection.GetUI(1).GetComponent<UILabel>();
        text.text = collection.GetData().m_strName;
        MBCardFrame cardBg = uiBinderCollection.GetUI(2).GetComponent<MBCardFrame>();
        UnityEngine.GameObject tagNew = uiBinderCollection.GetUI(3);
        UnityEngine.GameObject tagComplete = uiBinderCollection.GetUI(4);
        UnityEngine.GameObject tagBonus = uiBinderCollection.GetUI(5);
        MBUtil.SetLayerIncludeChild(tagComplete, 19);
        // The reward frame's id holds the collection's data id, not a card id; OnClickedRewardCard
        // matches taps by this value.
        cardBg.id = collection.GetData().m_nDataId;
        // m_nRewardAmount is used as a card id. Skills are copied up to the shorter of the two
        // arrays, so lengths 3 and 2 copy 2 entries.
        var cardReward = MBCard.GetCardById(collection.GetData().m_nRewardAmount);
        if (cardReward != null)
        {
            var infoCard = new MBInfoCard(cardReward.m_nId);
            infoCard.m_nSlotNum = collection.GetData().m_nSlotNum;
            for (int i = 0; i < infoCard.m_cardSkill.Length && i < collection.GetData().m_cardSkill.Length; i++)
            {
                infoCard.m_cardSkill[i].m_nSkill = collection.GetData().m_cardSkill[i].m_nSkill;
                infoCard.m_cardSkill[i].m_nLv = collection.GetData().m_cardSkill[i].m_nLv;
            }
            cardBg.SetCard(infoCard);
        }
        // Collected and rewarded shows the new tag. Collected but not rewarded shows the complete
        // and bonus tags. Not collected shows no tags and makes the frame untouchable.
        if (collection.IsCollected())
        {
            cardBg.SetState(CARDFRAME_STATE.MAIN);
            if (collection.isRewarded)
            {
                tagNew.SetActive(true);
                tagComplete.SetActive(false);
                if (tagBonus)
                    tagBonus.SetActive(false);

                // tagNew is a one-shot flag: the first draw after it is set plays the animation
                // and clears the flag, and later draws stop it.
                if (collection.tagNew)
                {
                    collection.tagNew = false;
                    tagNew.GetComponentInChildren<UnityEngine.Animation>().playAutomatically = false;
                    tagNew.GetComponentInChildren<UnityEngine.Animation>().Play();
                }
                else
                {
                    tagNew.GetComponentInChildren<UnityEngine.Animation>().playAutomatically = false;
                    tagNew.GetComponentInChildren<UnityEngine.Animation>().Stop();
                }
            }
            else
            {
                tagNew.SetActive(false);
                tagComplete.SetActive(true);
                if (tagBonus)
                    tagBonus.SetActive(true);
            }
        }
        else
        {
            cardBg.SetUnTouchable(true);
            tagNew.SetActive(false);
            tagComplete.SetActive(false);
            if (tagBonus)
                tagBonus.SetActive(false);
        }

        // Member cards fill slots up to the smallest of the card count, 8 and the grid's element
        // count; for example, 5 cards with 8 elements fill slots 0 to 4.
        for (int i = 0; i < collection.GetData().m_listCard.Count && i < maxCount_collectionSubBuilding; i++)
        {
            MBCard info = collection.GetData().m_listCard[i];
            if (i >= grid.m_objElements.Count)
            {
                continue;
            }
            UnityEngine.GameObject ui = grid.m_objElements[i].gameObject;
            if (ui != null)
            {
                ui.transform.localScale = new UnityEngine.Vector3(0.9f, 0.9f);
                MBCardFrame card = ui.GetComponent<MBCardFrame>();
                if (card != null)
                {
                    card.id = info.m_nId;
                    var infoCard = new MBInfoCard(info.m_nId);
                    card.SetCard(infoCard);
                    // Members present in m_listCollection get state NONE; all others get UNTOUCH.
                    if (collection.m_listCollection.Contains(info))
                    {
                        card.SetState(CARDFRAME_STATE.NONE);
                    }
                    else
                    {
                        card.SetState(CARDFRAME_STATE.UNTOUCH);
                    }

                    if (card.cardFrameBuilding != null)
                        card.cardFrameBuilding.objParts.SetActive(false);

                    // A matching building-part entry shows its parts count and sets state NONE,
                    // even when the card is not in m_listCollection.
                    foreach (var part in MBUserInfo.Instance.listBuildingParts)
                    {
                        if (part.m_nId == info.m_nId)
                        {
                            if (card.cardFrameBuilding != null)
                            {
                                card.cardFrameBuilding.objParts.SetActive(true);
                                card.cardFrameBuilding.SetPartsCount(part.partsCount, part.partsMaxCount);
                                card.SetState(CARDFRAME_STATE.NONE);
                            }
                            break;
                        }
                    }
                }
            }
        }
        // Leftover slots are shrunk to zero scale rather than deactivated. The 0.9 scale set above
        // restores them when a later collection with more cards reuses the element.
        for (int i = collection.GetData().m_listCard.Count; i < maxCount_collectionSubBuilding; i ++)
        {
            if (i >= grid.m_objElements.Count)
            {
                continue;
            }
            UnityEngine.GameObject ui = grid.m_objElements[i].gameObject;
            if (ui != null)
                if (ui.activeSelf)
                    ui.transform.localScale = UnityEngine.Vector3.zero;
        }

        
    }

    /// <summary>
    /// clickUiCollection is the element holding the tapped reward frame; it is redrawn after a
    /// successful reward request.
    /// </summary>
    public void OnClickedRewardCard(UnityEngine.GameObject clickedUi, UnityEngine.GameObject clickUiCollection)
    {
        MBCardFrame cardUI = clickedUi.GetComponent<MBCardFrame>();
        long id = cardUI.id;

        // Finds the collection whose data id equals the frame id set in UpdateCollections and
        // stops at the first match.
        foreach (var collection in MBUserInfo.Instance.listCollections)
        {
            if (collection.GetData().m_nDataId == id)
            {
                // An already rewarded or not yet collected collection only shows its reward card
                // in a popup with no action buttons.
                if (collection.isRewarded || !collection.IsCollected())
                {

                    var cardReward = MBCard.GetCardById(collection.GetData().m_nRewardAmount);
                    if (cardReward == null)
                        return;
                    var infoCard = new MBInfoCard(cardReward.m_nId);
                    infoCard.SetMinPrice();
                    MBCardInfoPopupAdded popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(infoCard);
                    popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                }
                else
                {
                    // Otherwise the reward is claimed. The callback captures this collection and
                    // element, and plays a sound and redraws only on success; on failure the
                    // display stays unchanged.
                    MBCardInfoNetworkResult callback = new MBCardInfoNetworkResult();
                    callback.onDone = (ret) =>
                    {
                        if (ret.isSuccess())
                        {
                            MBSoundManager.Instance().PlayOneShot("buy_dime");
                            UpdateCollections(clickUiCollection.GetComponent<MBUIBinder>(), collection);
                        }
                    };
                    
                    StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBDCollectionReward(collection, callback));
                    

                }
                break;
            }
        }
        
        
    }

	/// <summary>
	/// Member-card taps: here the frame id is a card id, narrowed to int. The parts panel stays
	/// hidden unless listBuildingParts has an entry for that card, in which case its counts are
	/// shown.
	/// </summary>
	public void OnClickedCollectionCard(UnityEngine.GameObject clickedUi)
    {
        MBCardFrame cardUI = clickedUi.GetComponent<MBCardFrame>();
        long id = cardUI.id;
        var infoCard = new MBInfoCard((int)id);
        infoCard.SetMinPrice();
        MBCardInfoPopupAdded popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(infoCard);
        popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        if (popup.partsInfo != null)
        {
            popup.partsInfo.gameObject.SetActive(false);
            foreach (var part in MBUserInfo.Instance.listBuildingParts)
            {
                if (part.m_nId == infoCard.m_nId)
                {
                    popup.partsInfo.gameObject.SetActive(true);
                    popup.partsInfo.SetPartsCount(part.partsCount, part.partsMaxCount);
                    break;
                }
            }
        }
    }

}
