/*
 * Draws one nation's land card: its name and image, the player's character when the nation matches
 * the character in use, and the building slots. The slots are filled from deck cards assigned to
 * this nation. UpdateCard rebuilds all of this from nationCode and MBUserInfo; it runs in Awake
 * and whenever nationCode changes, while UpdateCardSlot redraws a single slot. Both then show
 * matched or unmatched decoration, depending on whether every slot holds a nation-matched card.
 * The static currentNationCode, shared by all land cards, drives the highlights set in
 * UpdateInfoSelection. Press and release shift the depth of every widget under the card.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUILandCard : MonoBehaviour
{
    #region PUBLIC_MEMBER_VARIABLES
    public UILabel matchedNationNameLabel;
    public UILabel unmatchedNationNameLabel;
    public UISprite nationImage;

    public MBUILandCharacter characterInfo;

    public GameObject landSelectionObject;
    public MBUILandBuildingCard[] buildingCards;

    public GameObject[] matchedGameObjects;
    public GameObject[] unmatchedGameObjects;

    public GameObject objSelectionOn;
    public GameObject objSelectionOff;

    [HideInInspector]
    public Transform pivotTransform;
    #endregion PUBLIC_MEMBER_VARIABLES

    #region PRIVATE_MEMBER_VARIABLES
    [SerializeField]
    private int _nationCode = 0;

    /// <summary>
    /// Shared by every instance. Value 0 means no nation is selected, which hides all selection
    /// objects.
    /// </summary>
    static public int currentNationCode = 0;

    private UIEventTrigger eventTrigger;
    /// <summary>
    /// Refilled on each press and each release.
    /// </summary>
    private List<UIWidget> listWidget = new List<UIWidget>();
    #endregion PRIVATE_MEMBER_VARIABLES

    #region UNITY_MONOBEHAVIOUR_METHODS

    private void Awake()
    {
        // Missing references are searched for under the parent. pivotTransform is looked up only
        // when landSelectionObject was not assigned.
        if( characterInfo == null )
            characterInfo = gameObject.transform.parent.GetComponentInChildren<MBUILandCharacter>();
        if (characterInfo != null)
            characterInfo.gameObject.SetActive(false);
        if( landSelectionObject == null )
        {
            Transform selection = gameObject.transform.parent.Find("land_Select");
            if (selection)
                landSelectionObject = selection.gameObject;
            pivotTransform = gameObject.transform.parent.Find("pivot");
        }
        if( landSelectionObject != null )
            landSelectionObject.SetActive(false);

        // The first draw uses the serialized _nationCode.
        UpdateCard();
    }

    private void OnEnable()
    {
        if ( landSelectionObject != null)
            landSelectionObject.SetActive( true );
    }

    private void OnDisable()
    {
        if (landSelectionObject != null)
            landSelectionObject.SetActive(false);
    }		

    #endregion // MONOBEHAVIOUR_METHODS

    #region PUBLIC_MEMBER_FUNCTIONS

    public int nationCode
    {
        get { return _nationCode; }
        // Redraws only on a real change, so assigning the same code does not refresh; call
        // UpdateCard for that.
        set { if (_nationCode != value) { _nationCode = value; UpdateCard(); } }
    }

    /// <summary>
    /// 캐릭터 국적 매칭 여부.
    /// </summary>
    public bool isMatchedCharacterNation
    {
        get {
            // Unknown nation codes count as not matching.
            MBNationData nation = MBNationData.GetNationData(nationCode);
            if (nation != null)
            {
                return nation.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation;
            }
            return false;
        }
    }

    /// <summary>
    /// 이 국적의 모든 건물과 국적이 완전 매칭되면 true .
    /// </summary>
    public bool isAllMatchedNation
    {
        get {
            // True only when every slot holds a card and that card is nation-matched. With no
            // slots, the count 0 equals the length 0, so it returns true.
            int countMatchedNation = 0;
            for (int i = 0; i < buildingCards.Length; i++)
            {
                if (buildingCards[i].hasCard && buildingCards[i].cardInfo.isMatchedNation)
                {
                    countMatchedNation++;
                }
            }

            if (countMatchedNation == buildingCards.Length)
                return true;

            return false;
        }
    }

    public void UpdateCard(bool reset = false)
    {
        // nationData may be null: the labels then go blank and the sprite name becomes null.
        MBNationData nationData = MBNationData.GetNationData(nationCode);

        if (matchedNationNameLabel)
        {
            matchedNationNameLabel.text = nationData != null ? nationData.m_strName : string.Empty;
        }
        if (unmatchedNationNameLabel)
        {
            unmatchedNationNameLabel.text = nationData != null ? nationData.m_strName : string.Empty;
        }
        if (nationImage)
        {
            nationImage.spriteName = nationData != null ? nationData.GetSpriteName() : null;

        }

        if (characterInfo != null)
        {
            // The character shows only when this nation is the nation of the character in use.
            if (nationData != null && nationData.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation)
            {
                characterInfo.SetCharacterData(MBUserInfo.Instance.usingCharacter.GetCharacterData());
                characterInfo.gameObject.SetActive(true);
            }
            else
            {
                characterInfo.SetCharacterData(null);
                characterInfo.gameObject.SetActive(false);
            }
        }
        // reset empties every slot without reading the deck.
        if (reset)
        {
            for (int i = 0; i < buildingCards.Length; i++)
            {
                buildingCards[i].SetBuildingCard((MBInfoCard)null);
            }
        }
        else
        { // 카드가 현재 국적을 가리키고 있으면, 현재 카드를 슬롯에 넣는다
            for (int i = 0; i < buildingCards.Length; i++)
            {
                // Clears the stored cards without redrawing, so slots not filled below read as
                // empty in the final loop.
                buildingCards[i].cardInfo = null;
            }

            // Stops after CARD_DECK_INVEN_COUNT_OF_LAND cards are placed. Without nation data no
            // card is placed, so every slot is redrawn as empty below.
            for (int i = 0, j = 0; i < MBUserInfo.Instance.listCard.Count && j < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND; i++)
            {
                if (nationData != null && (MB_NATION)MBUserInfo.Instance.listCard[i].m_deckNation == nationData.m_eNation)
                {
                    // A card goes into the slot saved in its deck slot index. If two cards share
                    // an index, the later one wins, yet both count toward j.
                    int index = MBUserInfo.Instance.listCard[i].m_deckNationSlotIndex;
                    if (0 <= index && index <= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
                    {
                        buildingCards[index].SetBuildingCard(MBUserInfo.Instance.listCard[i]);
                        j++;
                    }
                }
            }
            // Every slot whose card isn't on this nation code, or that has no card, is redrawn
            // empty. Slots keep a card only if it was placed above.
            for (int i = 0; i < buildingCards.Length; i++)
            {
                if (buildingCards[i].hasCard && buildingCards[i].cardInfo.m_deckNation != nationCode)
                {
                    buildingCards[i].SetBuildingCard((MBInfoCard)null);
                }
                else if (!buildingCards[i].hasCard)
                { // 국적이 null이어도 같음.
                    buildingCards[i].SetBuildingCard((MBInfoCard)null);
                }

            }
        }

        // An empty slot counts as unmatched. Example: three matched cards and one empty slot show
        // the unmatched decoration.
        bool isCurrentNationAllMatched = true;
        for (int i = 0; i < buildingCards.Length; i++)
        {
            if (!buildingCards[i].isMatchedNation)
            {
                isCurrentNationAllMatched = false;
                break;
            }
        }

        for (int i = 0; i < matchedGameObjects.Length; i++)
        {
            matchedGameObjects[i].SetActive(isCurrentNationAllMatched);
        }

        for (int i = 0; i < unmatchedGameObjects.Length; i++)
        {
            unmatchedGameObjects[i].SetActive(!isCurrentNationAllMatched);
        }
    }

    public void UpdateInfoSelection()
    {
        if (objSelectionOn != null)
        {		
            // The on object shows when this card is the selected nation, and the off object when
            // another nation is selected. Example: currentNationCode 5 on card 3 shows off.
            if (currentNationCode != 0)
            {
                objSelectionOn.SetActive(currentNationCode == _nationCode);
            }
            else
            {
                objSelectionOn.SetActive(false);
            }
        }

        if (objSelectionOff != null)
        {		

			if (currentNationCode != 0)
			{
				objSelectionOff.SetActive(currentNationCode != _nationCode);
			}
			else
			{
				objSelectionOff.SetActive(false);
			}
		}

        // The character's off overlay follows the same rule as objSelectionOff.
        if (characterInfo != null )
            if( characterInfo.objSelectionOff != null )
            {
			    if (currentNationCode != 0)
			    {
				    characterInfo.objSelectionOff.SetActive(currentNationCode != _nationCode);
			    }
			    else
			    {
				    characterInfo.objSelectionOff.SetActive(false);
			    }
            }
    }

    /// <summary>
    /// 슬롯에 변화가 있을 때 UI 업데이트.
    /// </summary>
    /// <param name="slotIndex">업데이트할 인덱스.</param>
    /// <param name="infoCard">추가 되는 카드 정보. null일 시 슬롯을 비어진 것으로 변경.</param>
    public void UpdateCardSlot(int slotIndex, MBInfoCard infoCard)
    {
        // An out-of-range slot index skips the redraw, but the decoration is still recomputed.
        if (0<= slotIndex && slotIndex <= MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
        {
            buildingCards[slotIndex].SetBuildingCard(infoCard);
        }

        bool isCurrentNationAllMatched = true;
        for (int i = 0; i < buildingCards.Length; i++)
        {
            if (!buildingCards[i].isMatchedNation)
            {
                isCurrentNationAllMatched = false;
                break;
            }
        }

        for (int i = 0; i < matchedGameObjects.Length; i++)
        {
            matchedGameObjects[i].SetActive(isCurrentNationAllMatched);
        }

        for (int i = 0; i < unmatchedGameObjects.Length; i++)
        {
            unmatchedGameObjects[i].SetActive(!isCurrentNationAllMatched);
        }
    }

    public void OnClickLandCard()
    {
        
    }
    #endregion PUBLIC_MEMBER_FUNCTIONS

    #region PRIVATE_MEMBER_FUNCTIONS

    /// <summary>
    /// Collects the UIWidget components on this transform and all its descendants, parent first.
    /// </summary>
    void SearchWidget(Transform trans)
    {
        if (trans == null)
            return;

        listWidget.AddRange(trans.GetComponents<UIWidget>());

        for (int i = 0; i < trans.transform.childCount; i++)
        {
            this.SearchWidget(trans.GetChild(i));
        }
    }

    private void OnPressLandCard()
    {	
        listWidget.Clear();			
        SearchWidget(gameObject.transform);

        for (int i = 0; i < listWidget.Count; i++)
        {
            // Press lowers each widget's depth by 100 and release raises it by 100, so one press
            // and one release cancel out.
            listWidget[i].depth -= 100;
        };
    }

    private void OnReleaseLandCard()
    {
        listWidget.Clear();
        SearchWidget(gameObject.transform);

        for (int i = 0; i < listWidget.Count; i++)
        {
            listWidget[i].depth += 100;
        };
    }

    #endregion PRIVATE_MEMBER_FUNCTIONS
}
