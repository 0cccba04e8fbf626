/*
 * Shows one nation's building deck: the nation name and image, the user's character when its
 * nation matches, and the card slots filled from the user's card list by deck nation and slot
 * index. Setting NationCode rebuilds everything through UpdateCard. UpdateSlots and UpdateSlot
 * offer a second path that refreshes each frame and rebinds its remove button. Removing a card
 * clears its deck fields, tells the card deck, and plays a fade/move tween with touch disabled
 * until it ends. The other buttons open the deck or the power-up popup, and both refresh the land
 * cards on close.
 */
using UnityEngine;

public class MBUIBuildingDeck : MonoBehaviour {
	
	public UILabel nationName;
	public UILabel selectedNationName;
	public UISprite nationImage;
	[HideInInspector]
	public MBUINationDeck nationDeck;
	public MBUILandCharacter characterInfo;
	public MBCardFrame[] buildingSlots;
	public MBUIBuildingDeckCard[] buildingCardSlots;
	public MBUISelector checkSelector;
	public Transform pivotTransform;

	[SerializeField]
	int nationCode;
	/// <summary>
	/// The setter rebuilds the view only when the value actually changes.
	/// </summary>
	public int NationCode {
		get { return nationCode; }
		set { if (nationCode != value) { nationCode = value; UpdateCard(); } }
	}

	bool selected = false;

	/// <summary>
	/// False when the nation has no data; otherwise true when it matches the nation of the user's
	/// current character.
	/// </summary>
	public bool isMatchedCharacterNation {
		get {
			MBNationData nationData = MBNationData.GetNationData(NationCode);
			if (nationData != null) {
				return (nationData.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation);
			}
			return false;
		}
	}

	/// <summary>
	/// True only if every slot holds a card with isMatchedNation; one empty slot makes it false,
	/// while zero slots gives 0 == 0 and so true.
	/// </summary>
	public virtual bool isAllMatchedNation {
		get {
			int nSfundCount = 0;
			for (int i=0; i<buildingSlots.Length; i++) {
				if (buildingSlots[i].currentCard != null && buildingSlots[i].currentCard.isMatchedNation == true)
				{
					++nSfundCount;
				}
			}
			if (nSfundCount == buildingSlots.Length)
			{
				return true;
			}
			
			return false;
		}
	}

	//	종속된 백업용으로 UI 기반 참조 시 사용
    void Awake() {
		// Falls back to a character panel found under the parent and hides it; UpdateCard shows it
		// again if the nation matches.
		if (characterInfo == null && this.gameObject.transform.parent != null) {
			characterInfo = this.gameObject.transform.parent.GetComponentInChildren<MBUILandCharacter>();
		}
		if (characterInfo != null) {
			characterInfo.gameObject.SetActive(false);
		}
		UpdateCard();
    }

	/// <summary>
	/// With reset true, every slot is emptied; otherwise slots are rebuilt from the user's card
	/// list.
	/// </summary>
	public virtual void UpdateCard(bool reset=false) {
		MBNationData nationData = MBNationData.GetNationData(NationCode);
		if (nationName) {
			nationName.text = (nationData != null ? nationData.m_strName : string.Empty);
		}
		if (selectedNationName) {
			selectedNationName.text = (nationData != null ? nationData.m_strName : string.Empty);
		}
		if (nationImage) {
			nationImage.spriteName = (nationData != null ? nationData.GetSpriteName() : null);
		}
		if (characterInfo != null) {
			if (nationData != null && 
				nationData.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation) {
				characterInfo.SetCharacterData(MBUserInfo.Instance.usingCharacter.GetCharacterData());
				characterInfo.gameObject.SetActive(true);
			}
			else {
				characterInfo.SetCharacterData(null);
				characterInfo.gameObject.SetActive(false);
			}
		}
		if (reset)
		{
			//slot clear
			for(int k=0; k<buildingSlots.Length; ++k)
			{
				buildingSlots[k].SetCard(null);
				buildingSlots[k].SetSubFrame();
			}

			foreach (var buildingCardSlot in buildingCardSlots) {
				buildingCardSlot.UpdateInfo(null);
			}
		}
		else
		{
			//slot clear
			for(int k=0; k<buildingSlots.Length; ++k)
			{
				buildingSlots[k].SetSubFrame();
			}

			foreach (var buildingCardSlot in buildingCardSlots) {
				buildingCardSlot.UpdateInfo(null);
			}

			int nStorageFundCount = 0;
			// Stops once CARD_DECK_INVEN_COUNT_OF_LAND cards are placed. A card is placed only if
			// its slot index passes both the constant bound and the array length.
			for(int k=0; k<MBUserInfo.Instance.listCard.Count && nStorageFundCount < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND; ++k) {
				if(nationData.m_eNation == (MB_NATION)MBUserInfo.Instance.listCard[k].m_deckNation)
				{
					int slotIndex = MBUserInfo.Instance.listCard[k].m_deckNationSlotIndex;
					if (0 <= slotIndex &&
						slotIndex <= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND &&
						slotIndex < buildingSlots.Length) {
						// The remove handler gets the slot's GameObject as its argument, so
						// OnClickedCardRemove can read the frame's id.
						EventDelegate buildingEvent = new EventDelegate(this, "OnClickedCardRemove");
						EventDelegate.Parameter buildingParam = new EventDelegate.Parameter();
						buildingParam.obj = buildingSlots[slotIndex].gameObject;
						buildingParam.expectedType = typeof(GameObject);
						buildingEvent.parameters[0] = buildingParam;
						buildingSlots[slotIndex].SetCard(MBUserInfo.Instance.listCard[k], buildingEvent);
						buildingSlots[slotIndex].SetNationMatched(MBUserInfo.Instance.listCard[k].isMatchedNation);
						buildingSlots[slotIndex].SetSubFrame(false);
						buildingSlots[slotIndex].id = MBUserInfo.Instance.listCard[k].m_i64InvenId;
						nStorageFundCount++;
					}
				}
			}

			// nStorageFundCount is reset, so this second pass counts up to the limit on its own.
			nStorageFundCount = 0;
			// Same filter as the loop above, but it fills the card info slots instead of the
			// frames.
			for(int k=0; k<MBUserInfo.Instance.listCard.Count && nStorageFundCount < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND; ++k) {
				if(nationData.m_eNation == (MB_NATION)MBUserInfo.Instance.listCard[k].m_deckNation)
				{
					int slotIndex = MBUserInfo.Instance.listCard[k].m_deckNationSlotIndex;
					if (0 <= slotIndex &&
						slotIndex <= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND &&
						slotIndex < buildingCardSlots.Length) {
						buildingCardSlots[slotIndex].UpdateInfo(MBUserInfo.Instance.listCard[k]);
						nStorageFundCount++;
					}
				}
			}

			// The first pass does not clear frames, so this sweep removes cards belonging to
			// another nation and clears frames with no card.
			for(int k=0; k<buildingSlots.Length; ++k)
			{
				if(buildingSlots[k].currentCard != null)
				{
					if(buildingSlots[k].currentCard.m_deckNation != NationCode)
					{
						buildingSlots[k].SetCard(null);
					}
				}
				else
				{
					buildingSlots[k].SetCard(null);
				}
			}
		}	
	}
	
	public void Select(bool value) {
		// Acts only on a change, so the +1000/-1000 depth offsets always pair up and never stack.
		if (selected != value) {
			selected = value;
			if (checkSelector != null) {
				if (value) {
					checkSelector.SetActiveUI(1);
					MBNGUIUtil.SetWidgetDepthOffset(this.transform, 1000);
				}
				else {
					checkSelector.SetActiveUI(0);
					MBNGUIUtil.SetWidgetDepthOffset(this.transform, -1000);
				}
			}

			if (buildingCardSlots != null) {
				foreach (var buildingCardSlot in buildingCardSlots) {
					buildingCardSlot.Select(value);
				}
			}
		}
	}
		
	public virtual void UpdateCardSlot(int slotIndex, MBInfoCard infoCard) {
		// Only the index is range-checked here.
		if (0 <= slotIndex &&
			slotIndex <= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND) {
			buildingSlots[slotIndex].SetCard(infoCard);
			buildingSlots[slotIndex].SetNationMatched(infoCard.isMatchedNation);
		}
	}
	
	public void OnClickedCardDeck() {
		if (nationDeck != null) {
			nationDeck.OpenBuildingCardDeck(nationCode);
		}
	}
	
	public void OnClickedLevelUp() {
		// Both power-up entries refresh the nation deck's land cards when the popup closes.
		System.Action onCloseAction = delegate() {
			if (nationDeck != null) {
				nationDeck.UpdateLandCard();
			}
		};
		StartCoroutine(MBUtilBuilding.OpenBuildingPowerUp(this, (MB_NATION)nationCode, onCloseAction, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP));
	}
	
	public void OnClickedSkillUp() {
		System.Action onCloseAction = delegate() {
			if (nationDeck != null) {
				nationDeck.UpdateLandCard();
			}
		};
		StartCoroutine(MBUtilBuilding.OpenBuildingPowerUp(this, (MB_NATION)nationCode, onCloseAction, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.SKILL));
	}

	public void OnClickedCardRemove(GameObject objClicked) {
		// Needs room for one building card in the inventory before a card leaves the deck.
		if (!MBUtil.CheckInven(MB_SHOP_TYPE_ITEM.BUILDING_CARD, 1, true)) {
			return;
		}

		MBCardFrame cardFrame = objClicked.GetComponent<MBCardFrame>();
		MBInfoCard infoCard = MBUserInfo.Instance.GetCardInfoByInvenId(cardFrame.id);
		if (infoCard == null) {
			return;
		}
		// The old nation is saved before the card is marked as out of any deck (nation 0, slot
		// -1), because RemoveCard needs it.
		int nationCode = infoCard.m_deckNation;
		infoCard.m_deckNation = 0;
		infoCard.m_deckNationSlotIndex = -1;
		
		MBUIBuildingCardDeck.RemoveCard(nationCode, cardFrame.id);

		// Touch stays off until the position tween finishes.
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		cardFrame.SetSubFrame();
		cardFrame.ShowLayerMatchedNation(false);
		cardFrame.HidePowerUpButton();
		cardFrame.HideLevelUpButton();
		cardFrame.HideGradeUpButton();
		TweenAlpha tweenAlpha = cardFrame.objCard.GetComponent<TweenAlpha>();
		tweenAlpha.enabled = true;
		tweenAlpha.tweenFactor = 0f;
		tweenAlpha.PlayForward();
		TweenPosition tweenPos = cardFrame.objCard.GetComponent<TweenPosition>();
		tweenPos.enabled = true;
		tweenPos.tweenFactor = 0f;
		tweenPos.PlayForward();
		// When the move ends, both tweens are rewound and disabled and touch comes back.
		tweenPos.SetOnFinished(delegate() {
			tweenAlpha.tweenFactor = 0f;
			tweenAlpha.PlayReverse();
			tweenAlpha.enabled = false;
			tweenPos.tweenFactor = 0f;
			tweenPos.PlayReverse();
			tweenPos.enabled = false;
			MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		});
	}
	
	public void UpdateSlots() {
		// Marks which slots got a card so the rest can be cleared. With slots 0 and 2 filled, slot
		// 1 gets UpdateSlot(i, null).
		bool[] updated = new bool[MBConst.CARD_DECK_INVEN_COUNT_OF_LAND];
		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
		{
			if (nationCode == MBUserInfo.Instance.listCard[i].m_deckNation) {
				int slotIndex = MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex;
				if (0 <= slotIndex && slotIndex < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND) {
	            	UpdateSlot(MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex, MBUserInfo.Instance.listCard[i]);
					updated[slotIndex] = true;
				}
	        }
		}
		for (int i = 0; i < updated.Length; i++) {
			if (!updated[i]) {
				UpdateSlot(i, null);
			}
		}
	}

	public virtual void UpdateSlot(int slotIndex, MBInfoCard infoCard) {

		if (slotIndex < 0) return ;
		if (slotIndex >= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
			return;
		
		MBCardFrame cardFrame = buildingSlots[slotIndex];
		
		if(cardFrame == null) {
			return;
		}
		MBUtil.SetLayerIncludeChild(cardFrame.layerMainSelection, 16);

		bool cardChanged = false;
		if (infoCard != null) {
			// True only for a different card, so the nation layer and the scale tween play only
			// when a new card arrives. In the null branch it stays false, so infoCard is never
			// read below.
			cardChanged = (cardFrame.id != infoCard.m_i64InvenId);
            cardFrame.id = infoCard.m_i64InvenId;
            cardFrame.SetSubFrame(false);
            cardFrame.objCard.SetActive(true);
            cardFrame.SetLVUPTag(infoCard.isLVUPTag);
            cardFrame.SetCard(infoCard, true);
			if (cardChanged) {
				cardFrame.ShowLayerMatchedNation(true);
			}
            cardFrame.SetState(CARDFRAME_STATE.NONE);
			
        } else {
			// An id of -1 marks the frame as empty.
			cardFrame.id = -1;
            cardFrame.SetSubFrame(true);
            cardFrame.objCard.SetActive(false);
            cardFrame.SetLVUPTag(false);
            cardFrame.SetState(CARDFRAME_STATE.NONE);
            cardFrame.SetCard(null);
        }
		if (cardChanged) {
			cardFrame.SetNationMatched(infoCard.isMatchedNation);
			cardFrame.TweenScaleNationImage();
		}

		if (cardFrame.obj_bdCardFrame != null) {
			MBUIBinder cardBinder = cardFrame.obj_bdCardFrame.GetComponent<MBUIBinder>();
			if (cardBinder != null && cardBinder.GetUI(15) != null) {
				UIButton removeButton = cardBinder.GetUI(15).GetComponent<UIButton>();
				if (removeButton != null) {
					// The list is cleared before adding, so repeated updates leave one handler,
					// and it is passed this frame's GameObject.
					removeButton.onClick.Clear();
					removeButton.onClick.Add(new EventDelegate(this, "OnClickedCardRemove"));
					removeButton.onClick[0].parameters[0] = new EventDelegate.Parameter();
					removeButton.onClick[0].parameters[0].expectedType 
						= typeof(GameObject);
					removeButton.onClick[0].parameters[0].obj = cardFrame.gameObject;
				}
			}
		}
	}
}
