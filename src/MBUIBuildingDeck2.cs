/*
 * Displays one nation's card deck: up to three card slots, the nation's name and image, a
 * highlighted group line, an ally marker, the active nation skill icon and an owned/total card
 * count. CreateSlots clones m_model into slot frames. UpdateCard then clears the slots, refreshes
 * the header and calls UpdateCardAsync. UpdateCardAsync scans the card catalogue and the user's
 * cards for this nation and fills the slots with placed owned cards first, then with cards not
 * owned. Changing NationCode closes the skill popups. OnClickedSkillIcon toggles one of three
 * popups based on the icon's view type.
 */
using UnityEngine;
using System.Collections.Generic;

public class MBUIBuildingDeck2 : MonoBehaviour
{
    /// <summary>
    /// Widget depth given to m_skillIcon on every update so the icon draws at a fixed depth.
    /// </summary>
    public const int            BUILDINGDECK_SKILLICON_DEPTH    = 100;          // BUILDINGDECK Depth Height
    /// <summary>
    /// Vertical distance between slot rows in GetSlotPosition; only indexes of 3 and above reach a
    /// second row.
    /// </summary>
    private const float         SLOT_HEIGHT         = 354;

    /// <summary>
    /// Horizontal distance between slot columns; being public, the inspector value replaces this
    /// default.
    /// </summary>
    public float                SLOT_WIDTH          = 250;
    public UILabel              nationName;
    public UISprite             nationImage;
    public GameObject           slotsParent;
    /// <summary>
    /// UpdateCard writes to entries 0 to 3 by nation group, so this list needs at least four lines
    /// for those groups.
    /// </summary>
    public List<UISprite>       m_lines             = new List<UISprite>();
    public UILabel              totalCardCount;
    /// <summary>
    /// Template cloned for each slot, so it must be assigned before CreateSlots runs.
    /// </summary>
    [HideInInspector]
    public GameObject           m_model;

    public GameObject           m_loading;

    /// <summary>
    /// Slot frames in the order CreateSlotInstance added them; UpdateCardAsync addresses them by
    /// position.
    /// </summary>
    [HideInInspector]
    public List<MBCardFrame2>   buildingSlots       = new List<MBCardFrame2>();

    /// <summary>
    /// Owned cards of this nation with m_deck equal to 0, rebuilt on each update and added to the
    /// owned count shown.
    /// </summary>
    [HideInInspector]
    public List<MBInfoCard>     m_buildingCards     = new List<MBInfoCard>();

    /// <summary>
    /// Open catalogue cards of this nation that are not in the owned list and whose id modulo 100
    /// is below 90, each priced as an empty card; used to fill the remaining slots.
    /// </summary>
    [HideInInspector]
    public List<MBInfoCard>     m_listDontHaveCard  = new List<MBInfoCard>();

    /// <summary>
    /// Number of owned cards that have both a nonzero m_deck and a nonzero m_deckNation, as of the
    /// last update.
    /// </summary>
    [HideInInspector]
    public int                  m_nCollectCnt       = 0;
    /// <summary>
    /// Open catalogue cards of this nation whose id modulo 100 is below 90; the denominator of the
    /// count labels.
    /// </summary>
    private int                 m_nNationCardCount  = 0;
    private int                 nationCode;

    public int CardFrameCnt
    {
        get
        {
            return buildingSlots.Count;
        }
    }

    public int NationCode
    {
        get
        {
            return this.nationCode;
        }

        // The popups are closed only when the value really changes. Cards are not refreshed here,
        // so callers must run UpdateCard afterwards.
        set
        {
            if (nationCode != value)
            {
                // 국적이 변경되었다면, 국적 스킬 팝업 OFF
                OnClickedSkillInfo_X();

                this.nationCode = value;
            }
        }
    }

    /// <summary>
    /// False when the code maps to no nation data; otherwise compares the nation with the character
    /// in use.
    /// </summary>
    public bool isMatchedCharacterNation
    {
        get
        {
            MBNationData nationData = MBNationData.GetNationData(this.NationCode);
            if (nationData != null)
            {
                return nationData.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation;
            }
            return false;
        }
    }

    /// <summary>
    /// Click callback handed to each slot that receives a card.
    /// </summary>
    public System.Action<GameObject>        m_click;
    public GameObject m_invenBT;

    [Header("[SkillIconView(1.2.8)]")]
    public GameObject                       m_invenBT_mini;                    // 국적(활성)_스킬 버튼
    public FMShopSkillListItem              m_skillIcon;                      // 국적(활성)_스킬 아이템
    public GameObject                       m_goSkillDefault;                 // 국적(활성)_국적명 (스킬위치에 국적명 표기)
    public UILabel                          m_lbTotalCardCount;               // 국적(활성)_카드점유수

    [Header(">>[NationSkillPopup]")]
    public GameObject                       m_goNotifySkillOn;                // NationSkillPopup
    public GameObject                       m_goNotifySkillAdd;               // NationSkillPopup
    public GameObject                       m_goNotifySkillLock;              // NationSkillPopup
    public FMShopSkillListItem              m_skillOnSkillIcon;               // 국적스킬 표기(아이템)
    public UILabel                          m_lbSkillName;                    // 국적스킬 표기(스킬명)
    public UILabel                          m_lbSkillDesc;                    // 국적스킬 표기(스킬설명)
    public UILabel                          m_lbLockSkillDesc;                // 국적스킬 표기(스킬없음)

    [Header("[AllyNation(1.5.2)]")]
    public GameObject                       m_goAlly;                         // 동맹국 UI
    public UILabel                          m_labelAlly;                      // 동맹국 Text

    /// <summary>
    /// Fixes the initial layout: the mini button and skill icon are shown and the full inventory
    /// button is hidden.
    /// </summary>
    void Start()
    {
        // 신 SkillIconView(1.2.8) 에서는 일반국적은 SkillIcon 고정, 땅주인 국적에서 m_invenBT 을 표지.
        m_invenBT_mini.gameObject.SetActive(true);
        m_invenBT.gameObject.SetActive(false);
        m_skillIcon.gameObject.SetActive(true);
    }

    void OnDisable()
    {
        // Stops coroutines so none keep running while the deck is hidden.
        StopAllCoroutines();
    }

    //읽어들일려는 카드 슬롯의 size 가 보유제한 카드수가 넘지않으면
    //읽어들이지 않는다.
    public void CreateSlots(int maxCount)
    {
        // With 3 slots already made, CreateSlots(3) returns at once and also skips the UpdateCard
        // refresh.
        if (maxCount <= 0 || buildingSlots.Count >= maxCount)
        {
            return;
        }

        // Calls are made for every index, but existing names and indexes of 3 or more are skipped,
        // so repeat calls only add missing frames.
        for (int i = 0; i < maxCount; ++i)
        {
            CreateSlotInstance(i);
        }
        UpdateCard();
    }

    //같은 이름의 카드 슬롯이 이미 있으면
    //읽어들이지 않는다
    private void CreateSlotInstance(int index)
    {
        // The lookup by name keeps a second frame with the same index from being created.
        Transform child = slotsParent.transform.Find("CardFrame_" + index.ToString());
        if (child != null)
        {
            return;
        }

        // index 값이 3 이상이면 카드 슬롯 오브젝트를 넣지 않음.
        if (index >= 3)
            return;

        //카드 슬롯 오브젝트 인스턴스를 생성함
        GameObject item         = Object.Instantiate(m_model);
        // Parent is set before scale and position so that both are local to slotsParent.
        item.transform.parent   = slotsParent.transform;
        item.name               = "CardFrame_" + index.ToString();
        item.transform.localScale   = Vector3.one * 0.45f;
        item.transform.localPosition= GetSlotPosition(index);

        MBCardFrame2 cardFrame  = MBUtil.GetComponent<MBCardFrame2>(item);
        // A new frame starts empty until UpdateCardAsync assigns a card.
        cardFrame.SetCard(
              null
            , 20
        );

        // The list position equals the slot index only when frames are made in order from 0.
        buildingSlots.Add(cardFrame);
        cardFrame.SetSlotIdx(index);
    }

    public void RemoveNewTag()
    {
        // Clears the new tag on every slot; does nothing when no slots exist.
        if (buildingSlots != null && buildingSlots.Count > 0)
        {
            for (int i = 0; i < this.buildingSlots.Count; i++)
            {
                this.buildingSlots[i].RemoveNewTag();
            }
        }
    }

    private Vector3 GetSlotPosition(int index)
    {
        // Column is index mod 3 and row is index div 3. x = SLOT_WIDTH*(column-1) centres column
        // 1, e.g. index 0 gives (-250, -25), index 2 gives (250, -25) and index 4 gives (0, -379).
        int denominater = index % 3;
        int num         = index / 3;
        return new Vector3(SLOT_WIDTH * (denominater - 1), -SLOT_HEIGHT * num - 25.0f, 0.0f);
    }

    /// <summary>
    /// Returns without touching the slots when the nation code has no data. Otherwise every slot is
    /// hidden and emptied before the refill, and the slots are shown again at the end of
    /// UpdateCardAsync.
    /// </summary>
    public virtual void UpdateCard(bool forceUpdate = false)
    {
        // CardDeck 슬롯 초기화, 카드 정보는 삭제 할 수 없음
        MBNationData nationData = MBNationData.GetNationData(this.NationCode);
        if (null == nationData)
            return;

        for (int i = 0; i < buildingSlots.Count; ++i)
        {
            this.buildingSlots[i].gameObject.SetActive(false);
            this.buildingSlots[i].SetCard(null, 20);
        }

        if (this.nationName != null)
        {
            this.nationName.text = nationData != null ? nationData.m_strName : string.Empty;
        }

        if (this.nationImage != null)
        {
            this.nationImage.spriteName = nationData != null ? nationData.GetSpriteName() : null;
        }

        // All lines return to the light colour first, so only the current group's line stays dark;
        // a group outside the four cases leaves every line light.
        for (int i = 0; i < m_lines.Count; ++i)
        {
            m_lines[i].color    = MBUtil.ColorBy256(173, 199, 222, 255);
        }

        if (nationData != null)
        {
            switch (nationData.m_eGroup)
            {
                case MB_NATION_GROUP.FIRST_LINE:
                    m_lines[0].color = MBUtil.ColorBy256(30, 80, 134, 255);
                    break;
                case MB_NATION_GROUP.SECOND_LINE:
                    m_lines[1].color = MBUtil.ColorBy256(30, 80, 134, 255);
                    break;
                case MB_NATION_GROUP.THIRD_LINE:
                    m_lines[2].color = MBUtil.ColorBy256(30, 80, 134, 255);
                    break;
                case MB_NATION_GROUP.FOURTH_LINE:
                    m_lines[3].color = MBUtil.ColorBy256(30, 80, 134, 255);
                    break;
            }

            // The nation counts as an ally when its enum value is in m_listAlly; with no character
            // in use, the ally UI is left unchanged.
            if (null != MBUserInfo.Instance.usingCharacter)
            {
                bool isAlly = false;

                if ( null != MBUserInfo.Instance.usingCharacter.m_listAlly && 0 < MBUserInfo.Instance.usingCharacter.m_listAlly.Count )
                {
                    for (int i=0; i< MBUserInfo.Instance.usingCharacter.m_listAlly.Count; i++)
                    {
                        int ally    = MBUserInfo.Instance.usingCharacter.m_listAlly[i];
                        if ((int)nationData.m_eNation == ally)
                        {
                            isAlly      = true;
                            break;
                        }
                    }
                }

                if ( null != m_goAlly )
                    m_goAlly.SetActive(isAlly);

                if ( null != m_labelAlly )
                {
                    // Ally text is the SKILL_18 stat times 0.4, truncated toward zero; e.g. 57
                    // gives 22.8, which shows as 22.
                    int total       = MBUserInfo.Instance.usingCharacter.GetStat(MB_CHARACTER_STAT.SKILL_18);
                    double val      = total * 0.4;
                            val     = System.Math.Truncate(val);
                    string str_val  = string.Format("{0}", val);
                    m_labelAlly.text= string.Format(MBText.char_alliance_money, str_val);
                }
            }
        }

        UpdateCardAsync(nationData, forceUpdate);
    }

    //내가 가지고있는 카드중에 state 값이 보유중이고 slot 값이 -1이 아닌
    //카드정보를 읽어들여 slot 정보를 업데이트함수

    private void UpdateCardAsync(MBNationData nationData, bool forceUpdate = false)
    {
        bool read = true;
        //카드 포함 유무
        bool cardInclude = false;
        List<MBInfoCard> list = null;

        int nCollectCnt = 0;

        //속성으로 그룹핑  캐시 초기화
        if (list == null)
        {
            read = true;
            list = new List<MBInfoCard>(); //속성으로 그룹핑
            m_listDontHaveCard.Clear();
            m_buildingCards.Clear();
        }
        else
        {
            read = false;
        }

        //카드 변경 상태 확인
        if (!read && forceUpdate)
        {
            read = true;
            if (list == null)
            {
                list = new List<MBInfoCard>();
            }
            else
            {
                list.Clear();
            }
            m_listDontHaveCard.Clear();
            m_buildingCards.Clear();
        }

        if (read)
        {
            // The catalogue count is reset and rebuilt on each read so that changing nation does
            // not add onto the old total.
            m_nNationCardCount = 0;
            for (int i = 0; i < MBCard.s_listCard.Count; i++)
            {
                MBCard card = MBCard.s_listCard[i];
                if (card == null || !card.m_isOpen)
                    continue;

                if (nationData.m_eNation != card.m_objNation.m_eNation)
                    continue;

                // Only ids whose last two digits are below 90 count, e.g. 1205 counts and 1293
                // does not.
                if (card.m_nId % 100 < 90)
                    m_nNationCardCount++;
            }

            // The user's cards split three ways: m_deck of 0 goes to m_buildingCards, zero
            // m_deckNation is dropped, and the rest go into list and nCollectCnt.
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                MBInfoCard card = MBUserInfo.Instance.listCard[i];
                if (card == null)
                {
                    continue;
                }

                if (nationData.m_eNation != card.nationCode)
                {
                    continue;
                }
               
                //내가 가지고 있는 카드가 지역편의 보유카드(보유중 또는 강화시도중)가 아니면,
                if (card.m_deck == 0)
                {
                    m_buildingCards.Add(card);
                    continue;
                }

                if (card.m_deckNation == 0)
                {
                    continue;
                }

                ++nCollectCnt;
                list.Add(card);
            }

            // Sorting decides which three cards reach the slots, since later loops stop after
            // three.
            list.Sort(Scene021CardDeck.SortBuildingCard);

            cardInclude = false;
            //현재 데크에 들어가지 않는 카드 소유자 리스트(예약전 리스트)
            //예약대기중에 들어있는 카드 리스트를 제외
            for (int i = 0; i < MBCard.s_listCard.Count; i++)
            {
                // For each catalogue card of the nation, a linear scan checks whether the user
                // already has that id in list; a card that is missing, open and has an id modulo
                // 100 below 90 becomes a placeholder entry.
                if (nationData.m_eNation == MBCard.s_listCard[i].m_objNation.m_eNation)
                {
                    cardInclude = false;
                    for (int j = 0; j < list.Count; j++)
                    {
                        if (list[j].m_nId == MBCard.s_listCard[i].m_nId)
                        {
                            cardInclude = true;
                        }
                    }

                    if (!cardInclude && MBCard.s_listCard[i].m_isOpen && MBCard.s_listCard[i].m_nId % 100 < 90)
                    {
                        MBInfoCard cardInfo     = new MBInfoCard(MBCard.s_listCard[i].m_nId);
                        // The empty-card price is taken at the card's start grade plus one.
                        double m = cardInfo.GetPriceEmptyCard((int)(cardInfo.GetCard().m_eStartGrade + 1));
                        cardInfo.m_basePrice    = m;
                        m_listDontHaveCard.Add(cardInfo);
                    }
                }
            }

            m_listDontHaveCard.Sort(Scene021CardDeck.SortBuildingCard);
        }

        m_nCollectCnt   = nCollectCnt; 

        //현재 카드 슬롯의 index
        int index           = 0;
        // Cards with a negative m_deckNation are placed from this slot index upward; the error
        // below is logged when that index is past the last slot.
        int listIdx         = MBConst.CARD_DECK_INVEN_COUNT_OF_LAND;

        for (int i = 0; i < list.Count; ++i)
        {
            // Only the first three sorted cards are considered, matching the three slots.
            if (i >= 3)
                break;

            MBInfoCard card = list[i];
            if (card == null)
            {
                continue;
            }

            if (nationData.m_eNation != card.nationCode)
            {
                continue;
            }

            //내가 가지고 있는 카드가 지역편에 배치(카드덱 또는 강화시도중)되어 있으면,
            if (card.m_deckNation > 0)
            {
                // Placed cards fill slots from 0 upward; index ends as the number shown and feeds
                // the owned count.
                if (0 <= index && index < MBConst.CARD_DECK_INVEN_COUNT_OF_LAND)
                {
                    if (index < buildingSlots.Count)
                    {
                        buildingSlots[index].SetCard(
                              card
                            , 20
                            , true
                            , MBCardFrame2.eFrameType.Normal
                        );
                        buildingSlots[index].ShineEffOrder = 1;
                        buildingSlots[index].SetNewAndUseTag(card.isNewTag);
                        buildingSlots[index].SetClick(m_click);
                        ++index;
                    }
                    else
                    {
                        Debug.LogError("### Nation Deck Slot Error. " + index);
                    }
                }
                else
                {
                    Debug.LogError("### Nation Deck Slot Index Error. " + index);
                }
            }
            //지역에 배치되어 있는 않으면(미배치카드)
            else
            {
                if (listIdx < buildingSlots.Count)
                {
                    buildingSlots[listIdx].SetCard(
                          card
                        , 20
                        , true
                        , MBCardFrame2.eFrameType.Normal
                    );
                    buildingSlots[index].SetNewAndUseTag(card.isNewTag);
                    ++listIdx;
                }
                else
                {
                    Debug.LogError(string.Format("### Add Slot Index Over. SlotIdx:{0} AddIdx:{1} SlotCnt:{2}", index, listIdx, buildingSlots.Count));
                }
            }
        }

        // 예약카드의 개수 + 배치된 지역편 카드개수가 슬롯 개수(3개)를 채울 수 있으면,
        if (m_listDontHaveCard.Count >= 3 - list.Count)
        {
            // Remaining slots from list.Count to 2 take not-owned cards in sorted order, shown
            // unowned. With one owned card, two not-owned cards are needed, otherwise those slots
            // stay empty. With three owned cards, the loop does not run.
            int index2 = 0;
            for (int i = list.Count; i < 3; ++i)
            {
                MBInfoCard card = m_listDontHaveCard[index2];
                ++index2;
                // A skipped entry still advances index2, so that slot stays empty.
                if (card == null)
                {
                    continue;
                }

                if (nationData.m_eNation != card.nationCode)
                {
                    continue;
                }
                
                buildingSlots[i].SetCard(
                      card
                    , 20
                    , false
                    , MBCardFrame2.eFrameType.Normal
                    , true  //채굴 못함
                );
                buildingSlots[index].SetNewAndUseTag(card.isNewTag);
                buildingSlots[i].SetClick(m_click);
            }
        }

        // Shows every slot again after the clear in UpdateCard, including slots that stayed empty.
        for (int i = 0; i < buildingSlots.Count; ++i)
        {
            this.buildingSlots[i].gameObject.SetActive(true);
        }


        // <<[NationSkill(1.5.0)]
        List<FMNationSkillSlotSeverData> listData = MBUserInfo.Instance.GetNationSkillSlotDataList((int)nationData.m_eNation);
        // Only the first active skill slot sets the icon: a nonzero item index shows that skill
        // and hides the nation name, and zero shows the plus view with the name. With no active
        // slot the icon is left as it was.
        for (int i=0; i<listData.Count; i++)
        {
            // 활성화 스킬
            if (listData[i].is_active == 1)
            {
                if (listData[i].my_nation_item_idx != 0)
                {
                    FMNationSkillServerData data = MBUserInfo.Instance.GetNationSkillData(listData[i].my_nation_item_idx);
                    m_skillIcon.SetData(FMShopSkillListItem.eViewType.ViewType_Normal, data);
                    m_goSkillDefault.SetActive(false);
                }
                else
                {
                    m_skillIcon.SetData(FMShopSkillListItem.eViewType.ViewType_Plus, null);
                    m_goSkillDefault.SetActive(true);
                }

                // The click handler is registered by method name on every update.
                m_skillIcon.AddOnClickEvent(this, "OnClickedSkillIcon");
                m_skillIcon.SetWidgetDepth(BUILDINGDECK_SKILLICON_DEPTH);
                break;
            }
        }
        // >>

        // <<[Pvp_Dack]
        int userCnt = index + m_buildingCards.Count;
        // Owned count = placed cards shown (index) plus m_buildingCards, e.g. 2 placed, 3
        // undeployed and 10 nation cards give 5/10, with a colour tag around each part.
        totalCardCount.text       = string.Format("[ffcf17]{0}[ffffff]/{1}", userCnt.ToString(), m_nNationCardCount);    // 기존 국적 카드덱
        m_lbTotalCardCount.text   = string.Format("[ffcf17]{0}[ffffff]/{1}", userCnt.ToString(), m_nNationCardCount);    // 신규 국적 카드덱
        // >>
    }

    //국적 스킬 빌드인 버튼 오브젝트 클릭 핸들러
    public void OnClickedSkillIcon()
    {
        // Acts as a toggle: if any popup is open, all are closed and the method returns before the
        // scene is notified.
        FMShopSkillListItem pSkillIcon = m_skillIcon;

        // 포커스를 제거
        if (m_goNotifySkillOn.activeSelf || m_goNotifySkillAdd.activeSelf || m_goNotifySkillLock.activeSelf )
        {
            m_goNotifySkillOn.SetActive(false);
            m_goNotifySkillAdd.SetActive(false);
            m_goNotifySkillLock.SetActive(false);
            return;
        }

        // ON
        if (pSkillIcon.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Normal)
        {
            // Normal view shows the skill popup 158 units above the icon, with the design data's
            // name.
            m_goNotifySkillOn.SetActive(true);
            m_goNotifySkillAdd.SetActive(false);
            m_goNotifySkillLock.SetActive(false);

            m_goNotifySkillOn.transform.localPosition = new Vector3(0, 158, 0);

            // 국정스킬 표기
            FMNationSkillDesignData data = MBDesignData.GetNationSkillData(pSkillIcon.GetSkillData().id);
            m_lbSkillName.text = data.name;

            // 국정스킬 표기(설명)
            int nSkillPct = 0;
            // The activation percent comes from the skill's variety, grade and level and fills the
            // description's {0} placeholder.
            nSkillPct = MBDesignData.GetSkillActivePctData(data.skill_variety, pSkillIcon.GetSkillData().grade, pSkillIcon.GetSkillData().level);
            m_lbSkillDesc.text = string.Format(data.description, nSkillPct);

            // 국적스킬 표기(아이템)
            m_skillOnSkillIcon.SetData_NoFlag(FMShopSkillListItem.eViewType.ViewType_Normal, pSkillIcon.GetSkillData(), null, false, 0.92f);
        }
        // Empty
        else if (pSkillIcon.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Empty)
        {
            // An empty view keeps all popups closed, so the scene below is not notified.
            m_goNotifySkillOn.SetActive(false);
            m_goNotifySkillAdd.SetActive(false);
            m_goNotifySkillLock.SetActive(false);
        }
        // ADD
        else if (pSkillIcon.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Plus)
        {
            // The plus view shows only the add popup.
            m_goNotifySkillOn.SetActive(false);
            m_goNotifySkillAdd.SetActive(true);
            m_goNotifySkillLock.SetActive(false);

            m_goNotifySkillAdd.transform.localPosition = new Vector3(0, 158, 0);
        }
        // Lock
        else if (pSkillIcon.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Lock)
        {
            // The lock text depends on the slot's is_active flag: 0 gives fixed text, and any
            // other value shows the mission id; with no skill data the fixed text is used.
            m_goNotifySkillOn.SetActive(false);
            m_goNotifySkillAdd.SetActive(false);
            m_goNotifySkillLock.SetActive(true);
            
            m_goNotifySkillLock.transform.localPosition = new Vector3(0, 158, 0);

            if (pSkillIcon.GetSkillData() != null)
            {
                FMNationSkillSlotSeverData data = MBUserInfo.Instance.GetNationSkillSlotData(pSkillIcon.GetSkillData().my_nation_item_idx);
                if (data.is_active == 0)
                {
                    m_lbLockSkillDesc.text = "비공개 스킬슬롯 입니다.";
                }
                else
                {
                    m_lbLockSkillDesc.text = string.Format("잠김 미션아이디: {0}", data.mission_id);
                }
            }
            else
            {
                m_lbLockSkillDesc.text = "비공개 스킬슬롯 입니다.";
            }
        }

        // Once a popup is open and the current scene is the card deck scene, its land tab receives
        // this nation code.
        if (m_goNotifySkillOn.activeSelf || m_goNotifySkillAdd.activeSelf || m_goNotifySkillLock.activeSelf)
        {
            MBSceneUIState pCurScene = MBSceneManager.Instance().GetCurrentSceneState();
            if (null != pCurScene)
            {
                if (pCurScene.m_eScene == MB_SCENE._021_CARD_DECK)
                {
                    Scene021CardDeck pScene021 = pCurScene as Scene021CardDeck;
                    if (null != pScene021.m_landTab)
                    {
                        pScene021.m_landTab.OnClickedNationElementSkillInfo(NationCode);
                    }
                }
            }
        }
    }

    //국가 클릭시 국적 스킬팝업을 닫음
    public void OnClickedSkillInfo_X()
    {
        // Closes all three popups; the NationCode setter calls this whenever the nation changes.
        m_goNotifySkillOn.SetActive(false);
        m_goNotifySkillAdd.SetActive(false);
        m_goNotifySkillLock.SetActive(false);
    }
}
