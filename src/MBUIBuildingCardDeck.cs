/*
 * Drives a per-nation building card deck screen in Unity. It shows which of the user's cards sit
 * in the deck slots of the nation in focus, lets the user step between nations, and moves cards
 * between the inventory and the slots with tween animations. It can also run an animated automatic
 * rearrangement. The deck state lives on each card in MBUserInfo.Instance.listCard as m_deckNation
 * and m_deckNationSlotIndex, and removal sets these to 0 and -1. Focus and most actions redraw
 * from that data through UpdateSlots and inventory.ResetInventory, and static events tell other
 * listeners about adds, removals and rearrangements.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBUIBuildingCardDeck : MonoBehaviour {
    #region Events
    /// <summary>
    /// Raised only through RemoveCard, with the nation the card just left and its inventory id; by
    /// then the card's deck fields are already cleared.
    /// </summary>
    public delegate void OnRemovedBuildingCard(int deckNation, long inventoryId);
    public static event OnRemovedBuildingCard onRemovedList;

    /// <summary>
    /// Raised from OnClickedCardStorage with the frame's current card, right after that card's deck
    /// nation and slot index are assigned.
    /// </summary>
    public delegate void OnAddedBuildingCard(MBInfoCard cardInfo);
    public static event OnAddedBuildingCard onAddedList;

    public delegate void OnArragementLand(int nationCode);
    /// <summary>
    /// Fired at the end of OnRearrangement, after slots, land cards and inventory have been
    /// redrawn.
    /// </summary>
    public static event System.Action onRearrangementList;
    #endregion

    /// <summary>
    /// Invoked from CloseWindow's finish callback, after the caller's onDone and before the object
    /// is deactivated.
    /// </summary>
    public System.Action onClose;
    public MBUIBuildingCardInventory inventory;
    public MBUINationDeck nationDeck;

    public int slotMaxCount = 3;
    /// <summary>
    /// UpdateSlot indexes this with values below MBConst.CARD_DECK_INVEN_COUNT_OF_LAND, so it needs
    /// at least that many entries.
    /// </summary>
    public MBCardFrame[] slots;
    public UILabel currentLandName;
    public UILabel NextLandName;
    public UILabel PrevLandName;
    public UISprite currentNationImage;
    /// <summary>
    /// Floating card shown during a fly-in: its binder holds a small and a large card frame, its
    /// TweenPosition carries it from the source to the target slot, and it is hidden again when the
    /// move ends.
    /// </summary>
    public GameObject m_objStorageToUsing;
    /// <summary>
    /// Taken from the same GameObject in Awake; Focus forwards the new nation to it when it exists.
    /// </summary>
    private MBUIBuildingArrangement buildingArrangement;
    /// <summary>
    /// The three player markers follow nationData.enablePlayer2..4, and the three name objects
    /// below show according to how many of those flags are set.
    /// </summary>
    public GameObject objMapPlayer2;
    public GameObject objMapPlayer3;
    public GameObject objMapPlayer4;
    public GameObject objMapPlayerName3;
    public GameObject objMapPlayerName2;
    public GameObject objMapPlayerName1;
    public UIGrid gridMapPlayer;

    public UIButton buttonCloseBackground;
    public UIButton buttonCloseBackgroundWorld;

    /// <summary>
    /// Index into MBNationDeck.nationList, -1 until the first Focus; every slot lookup goes through
    /// nationCode, which turns it into a nation code.
    /// </summary>
    int currentNationIndex = -1;
    /// <summary>
    /// When false, UpdateLandCardList hides every land card, including the one for the current
    /// nation.
    /// </summary>
    public bool visibleLandCardList = true;
    /// <summary>
    /// Entry j is bound to nationList[j], and only the entry at currentNationIndex is kept active.
    /// </summary>
    public MBUILandCard[] landCardList;

    /// <summary>
    /// Set in Awake and whenever the inventory reports a sale; OnEnable consumes it so the
    /// inventory is rebuilt only once per change.
    /// </summary>
    private bool changedBuldingList;
    /// <summary>
    /// Shared by OnClickedCardMain and OnClickedCardStorage, so a click on either within 0.2 s of a
    /// click on the other is ignored as well.
    /// </summary>
    private float lastInfoPopupTimeStamp;

    public MBPivotRect pivotRect;
    public UITweener[] closeTweenList;

    #region Properties
    /// <summary>
    /// Falls back to 0 when the index is out of range. Example: nationList {3, 1, 5} with index 1
    /// gives 1, while index -1 gives 0.
    /// </summary>
    public int nationCode {
        get {
            if (0 <= currentNationIndex && currentNationIndex < MBNationDeck.nationList.Count) {
                return MBNationDeck.nationList[currentNationIndex];
            }

            return 0;
        }
    }

    /// <summary>
    /// True when one step back stays inside nationList. Example: index 0 gives false, and index 2
    /// of 3 gives true.
    /// </summary>
    public bool canMovePrevNation {
        get {
            return (MBNationDeck.nationList.Count > 0 && 0 <= (currentNationIndex - 1) && ((currentNationIndex - 1) < MBNationDeck.nationList.Count));
        }
    }

    /// <summary>
    /// Example with 3 nations: index 2 gives false. If currentNationIndex is -1 and the list is not
    /// empty, this is true and stepping next lands on the first nation.
    /// </summary>
    public bool canMoveNextNation {
        get {
            return (MBNationDeck.nationList.Count > 0 && 0 <= (currentNationIndex + 1) && ((currentNationIndex + 1) < MBNationDeck.nationList.Count));
        }
    }
    #endregion

    /// <summary>
    /// The order matters: the arrangement component and the inventory type are set before Focus,
    /// because Focus forwards the nation to the former and resets the latter.
    /// </summary>
    void Awake()
    {
        for (int i = 0; i < landCardList.Length; i++)
        {
            // GetComponentInParent also checks the land card's own object, so the scale effect is
            // disabled there or on the nearest ancestor that has one.
            UIButtonScale cScale = landCardList[i].gameObject.GetComponentInParent<UIButtonScale>();
            if (cScale != null)
                cScale.enabled = false;
        }

        buildingArrangement = this.GetComponent<MBUIBuildingArrangement>();

        this.inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.BuildingCardReserved;
        this.inventory.visibleMaterialCard = false;

        // 중립에 초기 카드 셋팅
        MBUtilBuilding.ArrangementEmptySlot();

        var userInfo = MBUserInfo.Instance;
        // Falls back to nation code 1 when no character is in use.
        if (userInfo.usingCharacter != null)
            this.Focus((int)userInfo.usingCharacter.m_eNation);
        else
            this.Focus(1);

        //인벤토리 상태 변경.
        MBUIBuildingCardInventory.onSell += MBUIBuildingCardInventory_onSell;
        // Makes the first OnEnable rebuild the inventory and reset its scroll.
        this.changedBuldingList = true;
    }

    /// <summary>
    /// The sell event is static, so without this the destroyed component would stay subscribed.
    /// </summary>
    void OnDestroy()
    {
        MBUIBuildingCardInventory.onSell -= MBUIBuildingCardInventory_onSell;
    }

    void OnEnable () {
        this.inventory.enableBuyButton = true;

        // The inventory is rebuilt only after a sale or on the first enable; otherwise re-enabling
        // keeps the current list and scroll position.
        if(this.changedBuldingList) {
            this.changedBuldingList = false;
            this.inventory.ResetInventory();

            bool animation = false;
            float operationTime = 5f;            
            this.inventory.inventoryGrid.SetScroll(0, animation, false, operationTime, null);
        }
    }

    void MBUIBuildingCardInventory_onSell()
    {
        changedBuldingList = true;
    }

    /// <summary>
    /// Two passes. The first draws each card whose deck nation matches the current one into its
    /// slot and marks that index; the second clears the unmarked slots. Example with 3 slots: cards
    /// in 0 and 2 leave slot 1 drawn empty. Cards with an out-of-range index are skipped, and if
    /// two cards claim the same index the later one in listCard is drawn last.
    /// </summary>
    public void UpdateSlots()
    {
        bool[] isAssigned = new bool[MBConst.CARD_DECK_INVEN_COUNT_OF_LAND];

        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
        {
            if (nationCode == MBUserInfo.Instance.listCard[i].m_deckNation)
            {
                int index = MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex;
                if (0 <= index && (index < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND))
                {
                    UpdateSlot(MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex, MBUserInfo.Instance.listCard[i]);
                    isAssigned[index] = true;
                }
            }
        }

        // 남는 슬롯에 빈 슬롯으로 대체함.
        for (int i = 0; i < isAssigned.Length; i++)
        {
            if (isAssigned[i] == false)
            {
                UpdateSlot(i, null);
            }
        }
    }

    /// <summary>
    /// Out-of-range indexes and missing frames are ignored. A null card draws an empty frame, and
    /// any card draws its face; both paths rebind the remove button on the frame.
    /// </summary>
    public void UpdateSlot(int slotIndex, MBInfoCard infoCard)
    {
        if (slotIndex < 0) {
            return;
        }

        if (slotIndex >= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND) {
            return;
        }

        MBCardFrame frame = slots[slotIndex];
        if (frame == null) {
            return;
        }

        MBUtil.SetLayerIncludeChild(frame.layerMainSelection, 16);

        bool new_card = false;

        if(infoCard != null) {
            // The nation-match effect plays only when the frame changes card. Example: frame.id -1
            // and card id 42 gives true, and redrawing card 42 again gives false.
            new_card = frame.id != infoCard.m_i64InvenId;
            frame.id = infoCard.m_i64InvenId;
            frame.SetSubFrame(false);
            frame.objCard.SetActive(true);
            frame.SetLVUPTag(infoCard.isLVUPTag);
            frame.SetCard(infoCard);
            if(new_card) frame.ShowLayerMatchedNation(true);
            frame.SetState(CARDFRAME_STATE.NONE);
        }
        else
        {
            // -1 marks the frame as empty; the click handlers look up cards by frame.id and stop
            // when no card is found.
            frame.id = -1;
            frame.SetSubFrame(true);
            frame.objCard.SetActive(false);
            frame.SetLVUPTag(false);
            frame.SetState(CARDFRAME_STATE.NONE);
            frame.SetCard(null, false);
        }

        // new_card can only be true on the non-null branch, so infoCard is set here.
        if(new_card) {
            frame.SetNationMatched(infoCard.isMatchedNation);
            frame.TweenScaleNationImage();
        }

        if (frame.obj_bdCardFrame != null)
        {
            MBUIBinder binder = frame.obj_bdCardFrame.GetComponent<MBUIBinder>();
            if (binder != null && binder.GetUI((int)MBUIBuildingCardDeckSlot.CardRemove) != null)
            {
                UIButton button = binder.GetUI((int)MBUIBuildingCardDeckSlot.CardRemove).GetComponent<UIButton>();
                if (button != null)
                {
                    // Clearing first keeps exactly one handler after repeated redraws. Parameter 0
                    // is then pointed at this frame's GameObject so OnClickedCardRemove receives
                    // the frame that was clicked.
                    button.onClick.Clear();
                    button.onClick.Add(new EventDelegate(this, "OnClickedCardRemove"));
                    button.onClick[0].parameters[0] = new EventDelegate.Parameter();
                    button.onClick[0].parameters[0].expectedType = typeof(UnityEngine.GameObject);
                    button.onClick[0].parameters[0].obj = frame.gameObject;
                }
            }
        }
    }

    /// <summary>
    /// Redraws the nation name, image and neighbour labels from MBNationData, then the opponent
    /// markers. When no nation data is found, the texts are empty and all markers are hidden.
    /// </summary>
    public void UpdateCurrentNation() {
        MBNationData nationData = MBNationData.GetNationData(nationCode);

        if(currentLandName)
        {
            currentLandName.text = nationData != null ? nationData.m_strName : string.Empty;
        }

        if(currentNationImage)
        {
            currentNationImage.spriteName = nationData != null ? nationData.GetSpriteName() : null;
        }

        // The previous label hides when currentNationIndex is 0 or -1.
        if ((0 <= currentNationIndex - 1))
        {
            if (PrevLandName)
            {
                PrevLandName.transform.parent.gameObject.SetActive(true);
                int prevLand = MBNationDeck.nationList[currentNationIndex - 1];
                MBNationData prevData = MBNationData.GetNationData(prevLand);
                PrevLandName.text = prevData != null ? "<< " + prevData.m_strName : string.Empty;
            }
        }
        else
        {
            if (PrevLandName)
            {
                PrevLandName.transform.parent.gameObject.SetActive(false);
            }
        }

        // With currentNationIndex -1 and a non-empty list, this shows nationList[0] as the next
        // nation.
        if(currentNationIndex + 1 < MBNationDeck.nationList.Count) 
        {
            if(NextLandName) {
                NextLandName.transform.parent.gameObject.SetActive(true);
                int nextLand = MBNationDeck.nationList[currentNationIndex + 1];
                MBNationData nextData = MBNationData.GetNationData(nextLand);
                NextLandName.text = nextData != null ? nextData.m_strName + " >>" : string.Empty;
            }
        }
        else
        {
            if (NextLandName)
            {
                NextLandName.transform.parent.gameObject.SetActive(false);
            }
        }

        // 국가 아틀라스에 상대국가 표기
        // 상대국가가 존재하지 않는다면 상대국가 텍스트 출력 X
        if (objMapPlayer2 != null)
        {
            if (nationData != null)
            {
                objMapPlayer2.SetActive(nationData.enablePlayer2);
            }
            else
            {
                objMapPlayer2.SetActive(false);
            }
        }
        if (objMapPlayer3 != null)
        {
            if (nationData != null)
            {
                objMapPlayer3.SetActive(nationData.enablePlayer3);
            }
            else
            {
                objMapPlayer3.SetActive(false);
            }
        }
        if (objMapPlayer4 != null)
        {
            if (nationData != null)
            {
                objMapPlayer4.SetActive(nationData.enablePlayer4);
            }
            else
            {
                objMapPlayer4.SetActive(false);
            }
        }

        // Counts the enabled opponents so that exactly one name layout matches. Example:
        // enablePlayer2 and enablePlayer4 set gives 2, so only objMapPlayerName2 is shown.
        int playerCount = 0;
        if(nationData != null && nationData.enablePlayer2)
        {
            playerCount++;
        }
        if (nationData != null && nationData.enablePlayer3)
        {
            playerCount++;
        }
        if (nationData != null && nationData.enablePlayer4)
        {
            playerCount++;
        }

        if (objMapPlayerName3 != null)
        {
            objMapPlayerName3.SetActive(playerCount == 3);
        }
        if (objMapPlayerName2 != null)
        {
            objMapPlayerName2.SetActive(playerCount == 2);
        }
        if (objMapPlayerName1 != null)
        {
            objMapPlayerName1.SetActive(playerCount == 1);
        }

        if (gridMapPlayer != null)
        {
            // Asks the grid to lay out again after its children were toggled.
            gridMapPlayer.repositionNow = true;
        }
    }

    /// <summary>
    /// Reads nationList[j] for each non-null entry, so nationList must have at least as many
    /// entries as landCardList. The visible card is refreshed on every call, even when it was
    /// already active.
    /// </summary>
    public void UpdateLandCardList()
    {
        for (int j = 0; j < landCardList.Length; j++)
        {
            if (landCardList[j] != null)
            {
                landCardList[j].nationCode = MBNationDeck.nationList[j];
                bool visibled = false;
                if (visibleLandCardList && j == currentNationIndex)
                {
                    visibled = true;
                }

                if (visibled)
                {
                    if (landCardList[j].gameObject.activeSelf == false)
                    {
                        landCardList[j].gameObject.SetActive(true);
                    }

                    landCardList[j].UpdateCard(false);
                }
                else if (landCardList[j].gameObject.activeSelf == true)
                {
                    landCardList[j].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Marks the slots that cards of the given nation occupy and returns the lowest free one, or -1
    /// when all are taken. Example with 3 slots: slots 0 and 1 taken gives 2.
    /// </summary>
    public static int GetEmptySlotIndex(int nationCode) {
        bool[] slotList = new bool[MBConst.CARD_DECK_INVEN_COUNT_OF_LAND];
        for(int i = 0; i < MBUserInfo.Instance.listCard.Count; i++) {
            if(nationCode == MBUserInfo.Instance.listCard[i].m_deckNation) {
                if(0 <= MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex
                   && (MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)) {
                    slotList[MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex] = true;
                }
            }
        }

        for (int i = 0; i < slotList.Length; i++) {
            if(slotList[i] == false) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Same search as the static overload, but for the nation in focus.
    /// </summary>
    public int GetEmptySlotIndex()
    {
        bool[] slotList = new bool[MBConst.CARD_DECK_INVEN_COUNT_OF_LAND];
        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
        {
            if (nationCode == MBUserInfo.Instance.listCard[i].m_deckNation)
            {
                if (0 <= MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex
                   && (MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND))
                {
                    slotList[MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex] = true;
                }
            }
        }

        for (int i = 0; i < slotList.Length; i++)
        {
            if (slotList[i] == false)
            {
                return i;
            }
        }
        return -1;
    }

    #region Focus
    /// <summary>
    /// Stores the index from MBNationDeck.GetIndex, then redraws slots, header and land cards from
    /// it. It then resets the inventory and scroll for the same nation and passes the nation on to
    /// the arrangement component.
    /// </summary>
    public void Focus(int nationCode) {
        int index = MBNationDeck.GetIndex(nationCode);
        currentNationIndex = index;

        UpdateSlots();
        UpdateCurrentNation();
        UpdateLandCardList();

        if(inventory != null)
        {
            inventory.nationCode = (MB_NATION)nationCode;
            inventory.ResetInventory();

            bool animation = false;
            float operationTime = 5f;            
            this.inventory.inventoryGrid.SetScroll(0, animation, false, operationTime, null);
        }

        // 블록 배치
        if (buildingArrangement != null) {
            buildingArrangement.nationCode = (MB_NATION)nationCode;
        }
    }
    #endregion

    #region OnClicked
    /// <summary>
    /// Steps only when canMoveNextNation allows it; Focus then redraws everything for that nation.
    /// </summary>
    public void OnClickedNextNation() {
        if (this.canMoveNextNation)
            Focus(MBNationDeck.nationList[currentNationIndex + 1]);
    }

    public void OnClickedPrevNation() {
        if (this.canMovePrevNation)
            Focus(MBNationDeck.nationList[currentNationIndex - 1]);
    }

    /// <summary>
    /// Looks up the card shown in the clicked frame; an empty frame finds none and nothing happens.
    /// Otherwise, after the shared debounce, it runs MBUtilBuilding.CheckBuildingDeck as a
    /// coroutine with a callback that redraws the deck and one that opens the info popup.
    /// </summary>
    public void OnClickedCardMain(GameObject objClicked) {
        MBCardFrame frame = objClicked.GetComponent<MBCardFrame>();
        MBInfoCard curInfo = MBUserInfo.Instance.GetCardInfoByInvenId(frame.id);

        if (curInfo != null)
        {
            // Ignores a second click that comes within 0.2 s of the previous guarded click. The
            // timestamp is updated on every click.
            if ((Time.realtimeSinceStartup - this.lastInfoPopupTimeStamp) < 0.2f)
            {
                this.lastInfoPopupTimeStamp = Time.realtimeSinceStartup;
                return;
            }
            this.lastInfoPopupTimeStamp = Time.realtimeSinceStartup;

            System.Action onLoadError = () => {
                this.OnRearrangement();
            };
            System.Action OnLoadOk = () => {
                this.OpenBuildingInfoPopup(curInfo);
            };
            StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, onLoadError, OnLoadOk));
        }
    }

    /// <summary>
    /// Opens the card info popup with a callback that redraws the slots. The level-up and new tags
    /// are passed to the popup and then cleared on the card, so each shows once.
    /// </summary>
    void OpenBuildingInfoPopup(MBInfoCard curInfo)
    {
        System.Action callback = () =>
        {
            this.UpdateSlots();
        };

        MBCardInfoPopupAdded cardInfoPopup = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(curInfo, this.inventory, callback);
        if (cardInfoPopup != null)
        {
            cardInfoPopup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.up);

            cardInfoPopup.SetLevelUpTag(curInfo.isLVUPTag, true);
            cardInfoPopup.SetNewTag(curInfo.isNewTag);
            curInfo.isLVUPTag = false;
            curInfo.isNewTag = false;
            
            // Lets actions inside the popup trigger the same full redraw and event as this
            // screen's own rearrangement.
            cardInfoPopup.m_onRearrangement = this.OnRearrangement;
        }
    }

    public void OpenWindow(System.Action onDone = null) {
        MBTweenWindow.OpenWindow(gameObject, null);
    }

    /// <summary>
    /// After the close tween finishes, the callback runs in this order: reset
    /// MBUILandCard.currentNationCode to 0, call onDone, call onClose, and deactivate the object
    /// only when selfClose is true.
    /// </summary>
    public void CloseWindow(bool selfClose = true, System.Action onDone = null) {
        System.Action onCloseFinished = () => {
            MBUILandCard.currentNationCode = 0;
            if (onDone != null) {
                onDone();
            }

            if(onClose != null) {
                onClose();
            }

            if(selfClose) {
                gameObject.SetActive(false);
            }
        };
        MBTweenWindow.CloseWindow(this.gameObject, onCloseFinished);
    }

    public void OnClose() {
        this.CloseWindow();
    }
    #endregion

    #region BuildingArrangement
    /// <summary>
    /// Snapshots the nation slots, blocks touch and waits. It then flies every slot's card out with
    /// staggered delays; for example, an each-delay of 0.1 and 3 slots gives starts at 0, 0.1 and
    /// 0.2 and a wait of 0.3 plus the fly-out duration. After that it arranges the cards, flies the
    /// chosen ones in one at a time, restores touch, redraws, and shows a popup comparing the
    /// result with the snapshot.
    /// </summary>
    IEnumerator PlayBuildingArrangement() {
        var listPrev = MBUtilBuilding.GetNationSlots();

        MBGlobal.Instance().m_MainFrame.EnableTouch(false);
        yield return new WaitForSeconds(MBGlobal.Instance().config.configBuilding.rearrangementLand_delayFlyOut);
        int countCardFlyOut = 0;
        for (int i = 0; i < slots.Length; i++) {
            if (slots[i] != null) {
                float delayCard = MBGlobal.Instance().config.configBuilding.rearrangementLand_delayFlyOutEach * countCardFlyOut;
                StartCoroutine(StartEffectRearrangementLocalFlyOut(i, delayCard));
                countCardFlyOut++;
            }
        }

        float durationFlyOutTotal = MBGlobal.Instance().config.configBuilding.rearrangementLand_delayFlyOutEach * countCardFlyOut;
        durationFlyOutTotal += MBGlobal.Instance().config.configBuilding.rearrangementLand_durationFlyOut;
        yield return new WaitForSeconds(durationFlyOutTotal);

        List<MBInfoCard> result = MBUtilBuilding.Arrangement((MB_NATION)nationCode);

        int countCardFlyIn = 0;
        for (int i = 0; i < result.Count; i++) {
            if (result[i].m_deckNation == nationCode) {
                // Clears the deck nation first, because the fly-in coroutine exits early for any
                // card whose m_deckNation is already above 0, and then assigns it a slot itself.
                result[i].m_deckNation = 0;
                // Each fly-in is awaited so its slot assignment lands in listCard before the next
                // card's empty-slot search, which keeps two cards from taking the same slot.
                yield return StartCoroutine(StartEffectRearrangementLocalFlyIn(this.inventory.gameObject, result[i], 0f));
				yield return new WaitForSeconds(MBGlobal.Instance().config.configBuilding.rearrangementLand_delayFlyInEach);
                countCardFlyIn++;
            }
        }

        float durationFlyInTotal = MBGlobal.Instance().config.configBuilding.rearrangementLand_durationFlyIn;
        yield return new WaitForSeconds(durationFlyInTotal);

        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        this.inventory.ResetInventory();
        this.UpdateLandCardList();
        this.OnRearrangement();

        //정리 후 결과 표시.
        MBUtilBuilding.ArrangeResult[] arrangementResults = MBUtilBuilding.GetArrangementResult(listPrev);
        MBUIStateManager.Instance.PushBuildingArrangementResultPopup(arrangementResults);
    }

	/// <summary>
	/// Checks that the slot index is valid, that a frame exists and that it shows a card. After the
	/// stagger delay it clears the card's deck fields and plays the fade and move tweens, so the
	/// card still counts as placed until its own delay has passed.
	/// </summary>
	IEnumerator StartEffectRearrangementLocalFlyOut(int slotIndex, float delay) {
        //error check
        if (slotIndex < 0) {
            yield break;
        }
        if (slotIndex >= slots.Length) {
            yield break;
        }

        MBCardFrame frame = slots[slotIndex];
        if (frame == null) {
            yield break;
        }

        MBInfoCard curInfo = MBUserInfo.Instance.GetCardInfoByInvenId(frame.id);
        if (curInfo == null) {
            yield break;
        }

        yield return new WaitForSeconds(delay);

        curInfo.m_deckNation = 0;
        curInfo.m_deckNationSlotIndex = -1;

        frame.SetSubFrame(true);
        frame.ShowLayerMatchedNation(false);

        TweenAlpha tweenAlpha = frame.objCard.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.tweenFactor = 0f;
        tweenAlpha.PlayForward();

        TweenPosition tweenPos = frame.objCard.GetComponent<TweenPosition>();
        tweenPos.enabled = true;
        tweenPos.tweenFactor = 0f;
        tweenPos.PlayForward();

        // On finish, both tweens are rewound and disabled so the next move starts from their
        // original pose, and the slot is redrawn empty.
        tweenPos.SetOnFinished(() => {
            tweenAlpha.tweenFactor = 0f;
            tweenAlpha.PlayReverse();
            tweenAlpha.enabled = false;

            tweenPos.tweenFactor = 0f;
            tweenPos.PlayReverse();
            tweenPos.enabled = false;

            this.UpdateSlot(slotIndex, null);
        });
    }

    /// <summary>
    /// Places one card into the lowest free slot of the current nation. It exits early when the
    /// card is null, already in a deck, no slot is free, or the inventory reports no unequipped
    /// cards. It then flies the floating card from objSource to that slot and waits for the move
    /// tween before drawing the slot.
    /// </summary>
    IEnumerator StartEffectRearrangementLocalFlyIn(GameObject objSource, MBInfoCard infoCard, float delay) {
        MBUserInfo myInfo = MBUserInfo.Instance;
        MBInfoCard curInfoCard = infoCard;

        if (curInfoCard == null) {
            yield break;
        }
        if (curInfoCard.m_deckNation > 0) {
            yield break;
        }

        int emptySlotIndex = GetEmptySlotIndex();
        if (emptySlotIndex == -1) {
            yield break;
        }

        if (this.inventory.GetUnEquipCardCount() == 0) {
            yield break;
        }

        yield return new WaitForSeconds(delay);

        // The card is assigned before the animation, so anything that reads listCard during the
        // flight already sees it in the slot.
        curInfoCard.m_deckNation = nationCode;
        curInfoCard.m_deckNationSlotIndex = emptySlotIndex;

        m_objStorageToUsing.SetActive(true);

        MBUIBinder stuBinder = m_objStorageToUsing.GetComponent<MBUIBinder>();
        bool isEqualsNation = curInfoCard.EqualsNation((MB_NATION)nationCode);
        MBCardFrame cardFrameSmall = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Small).GetComponent<MBCardFrame>();
        if (cardFrameSmall != null) {
            cardFrameSmall.SetCard(curInfoCard, false);
            cardFrameSmall.SetNationMatched(isEqualsNation);
        }
        MBCardFrame cardFrameLarge = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large).GetComponent<MBCardFrame>();
        if (cardFrameLarge != null) {
            cardFrameLarge.SetCard(curInfoCard, false);
            cardFrameLarge.SetNationMatched(isEqualsNation);
        }

        MBCardFrame toCardFrame = null;

        if (0 <= emptySlotIndex && emptySlotIndex < slots.Length) {
            toCardFrame = slots[emptySlotIndex];
        }

        if (toCardFrame != null) {
            // The completion effect runs as its own coroutine alongside the flight, after its
            // configured delay.
            StartCoroutine(StartEffectRearrangementLocalFlyInComplete(toCardFrame.gameObject, MBGlobal.Instance().config.configBuilding.rearrangementLand_delayFlyInEachCompleteEffect));
        }

        bool isFinished = false;

        TweenPosition _tweenPos = m_objStorageToUsing.GetComponent<TweenPosition>();
        _tweenPos.enabled = true;
        _tweenPos.worldSpace = true;
        _tweenPos.tweenFactor = 0f;
        _tweenPos.from = objSource.gameObject.transform.position;
        // The tween works in world space, and it targets the world origin when the slot has no
        // frame.
        _tweenPos.to = toCardFrame != null ? toCardFrame.transform.position : Vector3.zero;
        _tweenPos.delay = 0f;
        _tweenPos.SetOnFinished(() => { isFinished = true; });
        _tweenPos.PlayForward();

        // small to large
        if (stuBinder != null && stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large)) {
            GameObject objLarge = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large);
            MBTweenAlpha tweenAlpha = objLarge.GetComponent<MBTweenAlpha>();
            if(tweenAlpha != null) {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
            MBTweenScale tweenScale = objLarge.GetComponent<MBTweenScale>();
            if(tweenScale != null) {
                objLarge.transform.localScale = Vector3.one;
                Vector3 from = new Vector3(1f / 2.4f, 1f / 2.95f, 1f);
                Vector3 to = new Vector3(1f / 1.95f, 1f / 1.95f, 1f);

                // The scale tween ends up using these fixed values, running the large card from
                // (0.39, 0.34, 1) to (0.51, 0.51, 1).
                from.x = 0.39f;
                from.y = 0.34f;
                from.z = 1f;
                to.x = 0.51f;
                to.y = 0.51f;
                to.z = 1f;

                tweenScale.from = from;
                tweenScale.to = to;
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }
        }

        // Polls each frame until the move tween's finish callback sets the flag.
        while (isFinished == false) {
            yield return null;
        }

        this.UpdateSlot(emptySlotIndex, curInfoCard);
        m_objStorageToUsing.SetActive(false);
    }

    /// <summary>
    /// After the delay, loads the "LVUPComplete" prefab from the common UI path under the given
    /// parent.
    /// </summary>
    IEnumerator StartEffectRearrangementLocalFlyInComplete(GameObject parent, float delay) {
        yield return new WaitForSeconds(delay);
        MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "LVUPComplete", parent, false, 1);
    }

    /// <summary>
    /// Does nothing when MBUtil.CheckInven reports no room for one building card. Otherwise it
    /// clears the card's deck fields before raising onRemovedList, so listeners see it already
    /// removed. Touch stays blocked until the fly-out tween finishes and the slots and inventory
    /// are redrawn, while the land cards refresh right away.
    /// </summary>
    public void OnClickedCardRemove(GameObject objClicked) {
        if (MBUtil.CheckInven(MB_SHOP_TYPE_ITEM.BUILDING_CARD,1) == false)
            return;

        MBCardFrame frame = objClicked.GetComponent<MBCardFrame>();
        MBInfoCard curInfo = MBUserInfo.Instance.GetCardInfoByInvenId(frame.id);

        if (curInfo == null)
        {
            return;
        }

        int removedNationCode = curInfo.m_deckNation;
        curInfo.m_deckNation = 0;
        curInfo.m_deckNationSlotIndex = -1;
        RemoveCard(removedNationCode, frame.id);

        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        frame.SetSubFrame(true);
        frame.ShowLayerMatchedNation(false);

        frame.HidePowerUpButton();
        frame.HideLevelUpButton();
        frame.HideGradeUpButton();

        TweenAlpha tweenAlpha = frame.objCard.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.tweenFactor = 0f;
        tweenAlpha.PlayForward();

        TweenPosition tweenPos = frame.objCard.GetComponent<TweenPosition>();
        tweenPos.enabled = true;
        tweenPos.tweenFactor = 0f;
        tweenPos.PlayForward();

        tweenPos.SetOnFinished(() => {
            tweenAlpha.tweenFactor = 0f;
            tweenAlpha.PlayReverse();
            tweenAlpha.enabled = false;

            tweenPos.tweenFactor = 0f;
            tweenPos.PlayReverse();
            tweenPos.enabled = false;

            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
            this.UpdateSlots();
            this.inventory.ResetInventory();
        });

        UpdateLandCardList();
    }
    #endregion

    #region OnClickBuilding
    public void OnClickBuilding(GameObject obj) {
        this.OnClickedCardStorage(obj);
    }

    /// <summary>
    /// Runs CheckBuildingDeck with a callback that redraws the slots and the nation deck's land
    /// card when that deck is active, and one that opens the building pack shop.
    /// </summary>
    public void OnClickBuildingShop(GameObject obj)
    {
        System.Action OnLoaded = () =>
        {
            UpdateSlots();
            if (nationDeck != null)
            {
                if (nationDeck.gameObject.activeSelf)
                {
                    nationDeck.UpdateLandCard();
                }
            }
        };
        System.Action OnFatalError = () =>
        {
            Scene400Store1.GoBuildingPackShop(true, false, false);
        };

        StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, OnLoaded, OnFatalError));
    }

    /// <summary>
    /// Equips a stored card into the lowest free slot with a fly animation. When there is no free
    /// slot or no unequipped card, it opens the card's info popup instead. The button chosen there
    /// is none for an in-use card, and otherwise upsell only when listCard.Count exceeds
    /// MBConst.CARD_DECK_INVEN_USING_MAX. Cards in use or in the UNTOUCH state are not moved.
    /// </summary>
    public void OnClickedCardStorage(GameObject obj) {
        MBCardFrame frame = obj.GetComponent<MBCardFrame>();
        if (frame == null)
        {
            return;
        }

        frame.SetNewTag(false);

        MBUserInfo myInfo = MBUserInfo.Instance;
        long curInvenId = frame.id;
        MBInfoCard curInfoCard = myInfo.GetCardInfoByInvenId(curInvenId);        
        if (curInfoCard == null) {
            return;
        }

        if ((Time.realtimeSinceStartup - this.lastInfoPopupTimeStamp) < 0.2f)
        {
            this.lastInfoPopupTimeStamp = Time.realtimeSinceStartup;
            return;
        }
        this.lastInfoPopupTimeStamp = Time.realtimeSinceStartup;

        int emptySlotIndex = GetEmptySlotIndex();
        if (emptySlotIndex == -1 || inventory.GetUnEquipCardCount() == 0) {
            System.Action onClose = () => {
                this.inventory.RefreshScrollElement();
            };
            MBCardInfoPopupAdded cardInfoPopup = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(curInfoCard, this.inventory, onClose);
            if (cardInfoPopup != null) {
                if(curInfoCard.m_bUsing) {
                    cardInfoPopup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                } else {
                    if (myInfo.listCard.Count > MBConst.CARD_DECK_INVEN_USING_MAX) {
                        cardInfoPopup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.upsell);
                    } else {
                        cardInfoPopup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                    }
                }

                cardInfoPopup.m_onClose = () => {
                };
                cardInfoPopup.m_onRearrangement = this.OnRearrangement;
            }
            return;
        }

        if (curInfoCard.m_bUsing) {
            return;
        }

        if (frame.state == CARDFRAME_STATE.UNTOUCH) {
            return;
        }

        if (emptySlotIndex == -1) {
            return;
        }

        curInfoCard.isNewTag = false;
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        // Built and called at once: the card's deck fields are set and onAddedList is raised
        // before the flight starts, and UpdateLandCardList below already sees the card placed.
        System.Action effect = () => {
            curInfoCard.m_deckNation = nationCode;
            curInfoCard.m_deckNationSlotIndex = emptySlotIndex;

            if (onAddedList != null) {
                onAddedList(frame.currentCard);
            }

            m_objStorageToUsing.SetActive(true);

            MBUIBinder stuBinder = m_objStorageToUsing.GetComponent<MBUIBinder>();
            bool isEqualsNation = curInfoCard.EqualsNation((MB_NATION)nationCode);
            MBCardFrame cardFrameSmall = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Small).GetComponent<MBCardFrame>();
            if (cardFrameSmall != null) {
                cardFrameSmall.SetCard(curInfoCard, false);
                cardFrameSmall.SetNationMatched(isEqualsNation);
            }
            MBCardFrame cardFrameLarge = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large).GetComponent<MBCardFrame>();
            if (cardFrameLarge != null) {
                cardFrameLarge.SetCard(curInfoCard, false);
                cardFrameLarge.SetNationMatched(isEqualsNation);
            }

            MBCardFrame toCardFrame = null;

            if (0 <= emptySlotIndex && emptySlotIndex < slots.Length) {
                toCardFrame = slots[emptySlotIndex];
            }

            TweenPosition tweenPos = m_objStorageToUsing.GetComponent<TweenPosition>();
            tweenPos.enabled = true;
            tweenPos.worldSpace = true;
            tweenPos.tweenFactor = 0f;
            tweenPos.from = obj.transform.position;
            tweenPos.to = toCardFrame != null ? toCardFrame.transform.position : Vector3.zero;
            tweenPos.delay = 0f;
            // After the flight, slots and inventory are redrawn; touch comes back and the floating
            // card hides 0.1 s later.
            tweenPos.SetOnFinished(() => {
                UpdateSlots();
                this.inventory.ResetInventory();
                MBGlobal.Instance().DelayFunc(0.1f, () => {
                    MBGlobal.Instance().m_MainFrame.EnableTouch(true);
                    m_objStorageToUsing.SetActive(false);
                });
            });
            tweenPos.PlayForward();

            // small to large
            if(stuBinder != null && stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large))
            {
                GameObject objLarge = stuBinder.GetUI((int)MBBuildingCardDeckAnimationUI.Large);

                MBTweenAlpha tweenAlpha = objLarge.GetComponent<MBTweenAlpha>();
                if (tweenAlpha != null) {
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }

                MBTweenScale tweenScale = objLarge.GetComponent<MBTweenScale>();
                if(tweenScale != null) {
                    //NOTE : Card_vc 프리팹의 스케일 값이 각각 다름.
                    Vector3 sizePlus = new Vector3(1.0416666f, 0.91549295f, 0f);

                    objLarge.transform.localScale = Vector3.one;
                    Vector3 from = objLarge.transform.lossyScale;
                    Vector3 gatchaCardScale = obj.transform.lossyScale;
                    Vector3 to = toCardFrame != null ? toCardFrame.transform.lossyScale : Vector3.one;

                    gatchaCardScale.x /= from.x;
                    gatchaCardScale.y /= from.y;
                    gatchaCardScale.z /= from.z;

                    gatchaCardScale.x *= sizePlus.x;
                    gatchaCardScale.y *= sizePlus.y;
                    gatchaCardScale.z *= sizePlus.z;

                    to.x /= from.x;
                    to.y /= from.y;
                    to.z /= from.z;

                    // The tween ends up using these fixed values, (0.39, 0.34, 1) to (0.51, 0.51,
                    // 1), the same pair as in StartEffectRearrangementLocalFlyIn.
                    gatchaCardScale.x = 0.39f;
                    gatchaCardScale.y = 0.34f;
                    gatchaCardScale.z = 1f;
                    to.x = 0.51f;
                    to.y = 0.51f;
                    to.z = 1f;

                    tweenScale.from = gatchaCardScale;
                    tweenScale.to = to;
                    tweenScale.ResetToBeginning();
                    tweenScale.PlayForward();
                }
            }
        };
        
        effect();
        UpdateLandCardList();
    }

    /// <summary>
    /// A card in use only gets an informational popup. Any other card gets a yes/no confirm showing
    /// the price (grade + 1) * 50; for example, grade value 0 shows 50 and grade value 2 shows 150.
    /// </summary>
    public void OnClickedCardInfoSell(MBCardInfoPopupAdded popup) {
        if (popup == null)
        {
            return;
        }

        MBInfoCard cardInfoToSell = popup.cardInfo;

        if (cardInfoToSell == null) {
            return;
        }

        if (cardInfoToSell.m_bUsing) {
            // 사용중인 카드는 판매가 불가능 하다고 팝업 출력.(팝업 출력 후 리턴)
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(
                MBText.carddeck_using_card_target_title, MBText.carddeck_using_card_target_text, 2, 34, false, false, false);
        }
        else {
            MBBasicBtn2Popup popupDraftSellConfirm =
                MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_user_card_sell_popup_title,
                    string.Format(MBText.carddeck_user_card_sell_popup_text, (((int)cardInfoToSell.grade + 1) * 50)), false);

            // Confirming sends the sell request; on success it plays the sell sound and rebuilds
            // the inventory.
            popupDraftSellConfirm.m_onBtn0 = () => {
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSell(cardInfoToSell, 
                    new NetResponse((NetResponse rersult) => {
                    if (rersult.isSuccess())
                    {
                        MBSoundManager.Instance().PlayOneShot("sell_card", 1f);
                        inventory.ResetInventory();
                    }
                })));
            };
        }
    }

    /// <summary>
    /// The sync flag is set as soon as the coroutine starts, not when the rearrangement finishes.
    /// </summary>
    public void OnClickedArrangementBuildingCard() {
        StartCoroutine(PlayBuildingArrangement());
        // 건물카드 디테일정보 싱크플로우 추가
        MBUserInfo.Instance.m_needToSyncBuildingMission = true;
    }

    /// <summary>
    /// Static so other screens can raise the removal event without an instance.
    /// </summary>
    public static void RemoveCard(int deckNation, long id) {
        if (onRemovedList != null) {
            onRemovedList(deckNation, id);
        }
    }

    /// <summary>
    /// Follows the same removal path as OnClickedCardRemove but without the inventory capacity
    /// check. It also does not hide the frame's buttons, the nation-match layer or refresh the land
    /// cards.
    /// </summary>
    public void RemoveBuildingCardFrame(MBCardFrame frame)
    {
        if (frame == null)
        {
            return;
        }

        MBInfoCard curInfo = MBUserInfo.Instance.GetCardInfoByInvenId(frame.id);

        if (curInfo == null)
        {
            return;
        }

        int removedNationCode = curInfo.m_deckNation;
        curInfo.m_deckNation = 0;
        curInfo.m_deckNationSlotIndex = -1;
        RemoveCard(removedNationCode, frame.id);

        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        frame.SetSubFrame(true);

        TweenAlpha tweenAlpha = frame.objCard.GetComponent<TweenAlpha>();
        tweenAlpha.enabled = true;
        tweenAlpha.tweenFactor = 0f;
        tweenAlpha.PlayForward();

        TweenPosition tweenPos = frame.objCard.GetComponent<TweenPosition>();
        tweenPos.enabled = true;
        tweenPos.tweenFactor = 0f;
        tweenPos.PlayForward();

        tweenPos.SetOnFinished(() => {
            tweenAlpha.tweenFactor = 0f;
            tweenAlpha.PlayReverse();
            tweenAlpha.enabled = false;

            tweenPos.tweenFactor = 0f;
            tweenPos.PlayReverse();
            tweenPos.enabled = false;

            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
            UpdateSlots();
            this.inventory.ResetInventory();
        });
    }

    /// <summary>
    /// GetComponent may return null here; OpenBuildingPowerUp checks the frame and its card before
    /// opening anything.
    /// </summary>
    public void OnBuildingPowerUp(GameObject param)
    {
        if (param == null)
        {
            return;
        }
        MBCardFrame cardFrame = param.GetComponent<MBCardFrame>();

        System.Action OnLoadError = () =>
        {
            this.OnRearrangement();
        };
        System.Action OnLoaded = () =>
        {
            this.OpenBuildingPowerUp(cardFrame);
        };
        StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, OnLoadError, OnLoaded));
    }

    private void OpenBuildingPowerUp(MBCardFrame cardFrame)
    {
        if (cardFrame != null && cardFrame.currentCard != null)
        {
            // 팝업에 그레이드업 체크
            MBUIStateManager.Instance.PushBuildingCardPowerUp(cardFrame.currentCard,
                MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP, null);
        }
    }

    /// <summary>
    /// Like the grade-up and skill-up handlers below, opens its popup for the current nation
    /// through CheckBuildingDeck, passing a full deck redraw as the other callback.
    /// </summary>
    public void OnBuildingCardLevelUp()
    {
        System.Action OnLoadError = () =>
        {
            this.OnRearrangement();
        };
        System.Action OnLoaded = () =>
        {
            MBUIStateManager.Instance.PushBuildingCardLevelUp((MB_NATION)nationCode);
        };

        StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, OnLoadError, OnLoaded));
    }

    public void OnBuildingCardGradeUp()
    {
        System.Action OnLoadError = () =>
        {
            this.OnRearrangement();
        };
        System.Action OnLoaded = () =>
        {
            MBUIStateManager.Instance.PushBuildingCardGradeUp((MB_NATION)nationCode);
        };

        StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, OnLoadError, OnLoaded));
    }

    public void OnBuildingCardSkillUp()
    {
        System.Action OnLoadError = () =>
        {
            this.OnRearrangement();
        };
        System.Action OnLoaded = () =>
        {
            MBUIStateManager.Instance.PushBuildingCardSkillUp((MB_NATION)nationCode);
        };

        StartCoroutine(MBUtilBuilding.CheckBuildingDeck(this, OnLoadError, OnLoaded));
    }
    #endregion

    /// <summary>
    /// Redraws slots, land cards and inventory from listCard, then notifies static listeners; deck
    /// checks and info popups use it as their redraw callback.
    /// </summary>
    private void OnRearrangement()
    {
        this.UpdateSlots();

        this.UpdateLandCardList();
        if (this.inventory != null)
            this.inventory.ResetInventory();

        if (onRearrangementList != null)
        {
            onRearrangementList();
        }
    }
}
