/*
 * Runs the building-card grade-up panel, where the player picks a main card and one sub card from
 * the inventory and pays gold or friend invites to evolve them. Inventory clicks go through
 * OnClickedCardStorage into SelectMainSelection and SelectSubSelection. Both then rebuild the slot
 * frames, effects, price and button visibility from the shared fields m_cardMainSelection and
 * m_cardSubSelections. A purchase runs a buy check, then a deck sync, then the
 * StartRequestCardEvolution coroutine. On success that coroutine adds the result card to the user,
 * raises onGradeUpList, shows the roulette popup and clears both selections.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using System;

public class MBUIBuildingCardGradeUp : MonoBehaviour
{

    /// <summary>
    /// Named as the sub card limit; the selection code in this class keeps m_cardSubSelections at
    /// one entry or fewer by clearing the list before it adds a card.
    /// </summary>
    public const int SUB_CARD_EVOLUTION_NUMBER_MAX = 1 ;

    /// <summary>
    /// Gets the new card returned by the server, the main card that was evolved, and the first sub
    /// card used as material.
    /// </summary>
    public delegate void OnGradeUp(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard);

    /// <summary>
    /// Static, so listeners hear every panel instance; it is raised only after a successful server
    /// result and before the roulette popup is pushed.
    /// </summary>
    public static event OnGradeUp onGradeUpList;

    /// <summary>
    /// When true, clicking the main slot does not clear it, and closing the roulette popup pops
    /// three UI states instead of one.
    /// </summary>
    [HideInInspector]
    public bool                     isLockMainSlot = true ;

    public MBUIBuildingCardInventory    inventory = null ;
    public MBUIBuildingCardDeck         buildingCardDeck = null ;

    // 진화 카드 관련 변수 ------------------------------------------------------------
    public MBCardFrame          m_objCardEvolutionMain = null ;             // 진화 우측 카드 프레임
    /// <summary>
    /// Slot frames are hidden while their selection is empty; the matching effect objects below are
    /// shown in their place.
    /// </summary>
    public MBCardFrame          m_objCardEvolutionSub = null ;             // 진화 좌측 카드 프레임


    public GameObject           m_objCardEvolutionMainEffect = null ;
    public GameObject           m_objCardEvolutionSubEffect = null ;

    public MBBuyButton          buttonGradeUp ;

    public MBInvitePurcaseButton        m_btnEvolutionInvite ;

    public MBUIBinder           binderDayEventGradeupChance;
    public MBUIBinder           binderDayEventGradeupSale;

    /// <summary>
    /// Null means no main card is chosen; price, button visibility and inventory highlighting are
    /// all computed from this and m_cardSubSelections.
    /// </summary>
    public MBInfoCard           m_cardMainSelection = null ;
    public List<MBInfoCard>     m_cardSubSelections = new List<MBInfoCard>() ;
    // 진화 카드 관련 변수 ------------------------------------------------------------



    // Use this for initialization
    void Start ()
    {
        // The invite button calls ConditionCheckEveolution before inviting and
        // OnClickedEvolutionByInvite afterwards, so it checks the same rules as the gold path.
        m_btnEvolutionInvite.m_onConditionCheck = ConditionCheckEveolution;
        m_btnEvolutionInvite.m_onInvited = OnClickedEvolutionByInvite;

        m_btnEvolutionInvite.SetTitle(MBText.carddeck_tab_evolution_btn);
    }

    void OnEnable()
    {
        // The type must be set before ResetInventory so the grid is rebuilt for grade-up mode.
        inventory.inventoryType = MBUIBuildingCardInventory.InventoryType.GradeUp;

        inventory.ResetInventory();

        inventory.inventoryGrid.SetScroll(0, false, false);

        // Subs are cleared first so that the refreshes inside SelectMainSelection(null) already
        // see an empty selection; each time the panel is enabled it starts with nothing chosen.
        m_cardSubSelections.Clear();
        SelectMainSelection(null);
        SelectSubSelection();
    }

    public void OnClickedCardStorage(GameObject obj)
    {
        // Only card frames are handled; the frame id is used as the inventory id to look up the
        // user's card.
        MBCardFrame   frame = obj.GetComponent<MBCardFrame>();
        if (frame == null)
        {
            return;
        }


        MBUserInfo   user = MBUserInfo.Instance;
        long   invenId = frame.id;
        MBInfoCard  slotInvenCard = user.GetCardInfoByInvenId(invenId);


        // 장착 중인 카드 선택한 경우
        if (m_cardSubSelections.Contains(slotInvenCard) == true)
        {
            // Clicking the card that is already the sub deselects it; a card that is the sub is
            // not also checked as a main candidate.
            m_cardSubSelections.Clear();


            SelectSubSelection();
        }
        else
        {
            // 우측카드가 선택되어 있지 않은 경우
            if (m_cardMainSelection == null)
            {
                // The card must be at its max level or one below it: with m_nLvMax 10, levels 9
                // and 10 pass and level 8 is rejected.
                if (slotInvenCard.m_nLevel < slotInvenCard.GetCard().m_nLvMax - 1)
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_lv_lack_title,
                                                                   MBText.carddeck_evolution_lv_lack_text,
                                                                   true);
                }
                else if ((int)slotInvenCard.grade >= ((int)MBCard.s_OpenGradeMax - 1))
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_grade_max_title,
                                                                   MBText.carddeck_evolution_grade_max_text,
                                                                   true);
                }
                else if ((m_cardSubSelections.Count >= 1) && (m_cardSubSelections[0].grade != slotInvenCard.grade))
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_sub_card_grade_title,
                                                                   MBText.carddeck_sub_card_grade_text,
                                                                   true);
                }
                else 
                {
                    SelectMainSelection(slotInvenCard);
                }
            }
            else
            {
                // Clicking the current main card again clears it, and the sub stays selected.
                if (m_cardMainSelection == slotInvenCard)
                {
                    SelectMainSelection(null);
                }
                else if (m_cardMainSelection.grade != slotInvenCard.grade)
                {
                    // 선택한 카드의 등급이 다른 경우 
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_sub_card_grade_title,
                                                                   MBText.carddeck_sub_card_grade_text,
                                                                   true);
                }
                else if (slotInvenCard.m_bUsing == true)
                {
                    // 장착 중인 카드 선택
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_using_card_target_title,
                                                                   MBText.carddeck_using_card_target_text,
                                                                   true);
                }
                else if (slotInvenCard.m_nLevel < slotInvenCard.GetCard().m_nLvMax - 1)
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_lv_lack_title,
                                                                   MBText.carddeck_evolution_lv_lack_text,
                                                                   true);
                }
                else if(m_cardSubSelections.Count >= 1)
                {
                    m_cardSubSelections.Clear();
                    m_cardSubSelections.Add(slotInvenCard);


                    SelectSubSelection();
                }
                else
                {
                    m_cardSubSelections.Add(slotInvenCard);


                    SelectSubSelection();
                }
            }
        }

    }

    public void SelectMainSelection( MBInfoCard card, bool skipMateiralLackMessageBox = false)
    {
        // The checks run only when a card is placed into an empty main slot; clearing with null,
        // or replacing an existing main, skips them.
        if ((card != null) && (m_cardMainSelection == null))
        {
            if (card.m_nLevel < card.GetCard().m_nLvMax - 1)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_lv_lack_title,
                                                               MBText.carddeck_evolution_lv_lack_text,
                                                               true);

                // On rejection the frames are refreshed with the unchanged selection so the
                // inventory matches the current state again.
                inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);       // 프레임의 데이터 갱신
                inventory.ResetInventory();             // 그리드의 실제 게임 오브젝트 갱신

                return ;
            }
            else if ((int)card.grade >= ((int)MBCard.s_OpenGradeMax - 1))
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_grade_max_title,
                                                               MBText.carddeck_evolution_grade_max_text,
                                                               true);

                inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);       // 프레임의 데이터 갱신
                inventory.ResetInventory();             // 그리드의 실제 게임 오브젝트 갱신     

                return;
            }
            else if ((m_cardSubSelections.Count >= 1) && (m_cardSubSelections[0].grade != card.grade))
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_sub_card_grade_title,
                                                               MBText.carddeck_sub_card_grade_text,
                                                               true);

                inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);       // 프레임의 데이터 갱신
                inventory.ResetInventory();             // 그리드의 실제 게임 오브젝트 갱신     

                return;
            }
        }

        // Every later step in this method reads this field, so it is assigned before the slots and
        // buttons are updated.
        m_cardMainSelection = card;

        if (m_cardMainSelection == null)
        {
            m_objCardEvolutionMain.gameObject.SetActive(false);
            m_objCardEvolutionMainEffect.SetActive(true);
        }
        else
        {
            m_objCardEvolutionMain.gameObject.SetActive(true);
            m_objCardEvolutionMainEffect.SetActive(false);

            m_objCardEvolutionMain.SetCard(m_cardMainSelection);
        }
        // Order matters only in that all three updates read the new main selection; the sub effect
        // set on the line above is overridden by UpdateSelectionEffect.
        UpdateSelectionEffect();
        UpdatePriceButtonText();
        UpdateButtonColor(true);

        // RefreshScrollElement updates the frame data, and ResetInventory then rebuilds the grid
        // objects from it.
        inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);       // 프레임의 데이터 갱신
        inventory.ResetInventory();             // 그리드의 실제 게임 오브젝트 갱신     


        if (card != null)
        {
            // The card stays selected even when no material card exists; only a warning and the
            // lack sound are given, and a caller can pass skipMateiralLackMessageBox to silence
            // both.
            if (MBUtilBuilding.GetBuildingGradeUpSubCount(card) == 0)
            {
                if (skipMateiralLackMessageBox == false)
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_building_gradeup_material_lack_title,
                                                                   MBText.popup_building_gradeup_material_lack_text,
                                                                   true);

                    MBSoundManager.Instance().PlayOneShot("lack_source", 1.0f);
                }
            }
        }


    }

    /// <summary>
    /// Redraws the sub slot from the first list entry, then updates effects, price and buttons;
    /// unlike SelectMainSelection it refreshes frame data without rebuilding the grid.
    /// </summary>
    public void SelectSubSelection()
    {
        // 채우기 선택 없음
        if (m_cardSubSelections.Count <= 0)
        {
            m_objCardEvolutionSub.gameObject.SetActive(false);
            m_objCardEvolutionSubEffect.SetActive(true);
        }
        else
        {
            m_objCardEvolutionSub.gameObject.SetActive(true);
            m_objCardEvolutionSub.SetCard(m_cardSubSelections[0]);
        }
        UpdateSelectionEffect();
        UpdatePriceButtonText();
        UpdateButtonColor(true);

        inventory.RefreshScrollElement(m_cardMainSelection, m_cardSubSelections);       // 프레임의 데이터 갱신
    }

    /// <summary>
    /// The sub slot effect acts as a prompt: it is visible only when a main card is chosen and no
    /// sub card is.
    /// </summary>
    private void UpdateSelectionEffect()
    {
        // 비었을 때는 이펙트 보이기      

        if (m_cardMainSelection == null)
        {
            m_objCardEvolutionSubEffect.SetActive(false);
        }
        else if (m_cardSubSelections.Count == 0)
        {
            m_objCardEvolutionSubEffect.SetActive(true);
        }        
        else
        {
            m_objCardEvolutionSubEffect.SetActive(false);
        }
    }

    private void UpdatePriceButtonText()
    {
        // With no main card the price shown is 0.
        int price = 0;
        if (m_cardMainSelection != null)
        {
            price = m_cardMainSelection.GetEvolutionPrice(m_cardSubSelections);
        }

        // The day-event binders are refreshed with each price update, so sale and chance banners
        // follow the current selection.
        MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_AND_CR_GRADE_MONEY, binderDayEventGradeupSale);
        MBDayEvent.UpdateBinder(MB_DAY_EVENT_ID.MENU_BD_GRADE_PERCENT, binderDayEventGradeupChance);

        buttonGradeUp.SetPriceType(MB_SHOP_TYPE_PRICE.GOLD);
        buttonGradeUp.SetPrice(price);


        // The invite button's required invite count is set to the same number as the gold price.
        m_btnEvolutionInvite.SetInviteNumber(price);
    }

    /// <summary>
    /// Both purchase buttons are hidden unless a main card and at least one sub card are chosen,
    /// every sub matches the main's grade and has m_bUsing false, and the main grade is below
    /// s_OpenGradeMax - 1.
    /// </summary>
    private void UpdateButtonColor(bool blnDirect = false)
    {
        bool    isAvailable = true;
        if ( m_cardMainSelection == null )
        {
            isAvailable = false;
		}
		else if (m_cardSubSelections.Count <= 0)
        {
            isAvailable = false;
		}
		else
        {
            for (int i = 0; i < m_cardSubSelections.Count; i++)
            {
                if (m_cardMainSelection.grade != m_cardSubSelections[i].grade)
                {
                    isAvailable = false;

                    break;
                }
                else if (m_cardSubSelections[i].m_bUsing == true)
                {
                    isAvailable = false;

                    break;
                }
            }

            if ((int)m_cardMainSelection.grade >= ((int)MBCard.s_OpenGradeMax - 1))
            {
                isAvailable = false;
            }
        }

        buttonGradeUp.gameObject.SetActive(isAvailable);
        m_btnEvolutionInvite.gameObject.SetActive(isAvailable);
    }

    /// <summary>
    /// Returns true only when an evolution request may be sent, and shows a popup naming the first
    /// rule that fails; used by both the gold path and the invite button.
    /// </summary>
    private bool    ConditionCheckEveolution()
    {
        if (m_cardMainSelection == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_title, 
                                                           MBText.carddeck_select_main_card_text, 
                                                           true);

            return false;
        }

        if (m_cardSubSelections.Count <= 0)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_sub_card_title, 
                                                           MBText.carddeck_select_sub_card_text, 
                                                           true);

            return false;
        }

        for (int i = 0; i < m_cardSubSelections.Count; i++)
        {
            if (m_cardMainSelection.grade != m_cardSubSelections[i].grade)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_sub_card_grade_title, 
                                                               MBText.carddeck_sub_card_grade_text,
                                                               true);

                return false;
            }
        }

        // This is the same grade ceiling as in SelectMainSelection, checked again just before
        // purchase.
        if ((int)m_cardMainSelection.grade >= ((int)MBCard.s_OpenGradeMax - 1))
        {
            MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_evolution_grade_max_title,
                                                           MBText.carddeck_evolution_grade_max_text,
                                                           true);

            return false;
        }

        return true;
    }

    public void OnClickedEvolutionGold()
    {
        if (ConditionCheckEveolution() == false)
        {
            return;
        }


        if (m_cardMainSelection == null)
        {
            return;
        }

        // The price is recomputed from the current selection at click time rather than read from
        // the button.
        MB_SHOP_TYPE_PRICE price_type = MB_SHOP_TYPE_PRICE.GOLD;
        int price = m_cardMainSelection.GetEvolutionPrice(m_cardSubSelections);



        // 구매 확인 체크
        MBUtil.CheckForBuy(price_type, price, OnCheckForBuy);
    }

    public void OnClickedEvolutionCardMain()
    {
        // With the main slot locked, clicks on it leave the selection as it is.
        if (isLockMainSlot == false)
        {
            SelectMainSelection(null);
        }
    }

    /// <summary>
    /// Clicking the sub slot always clears the sub selection, with no lock flag.
    /// </summary>
    public void OnClickedEvolutionCardSub()
    {
        m_cardSubSelections.Clear();
        SelectSubSelection();
    }

    void OnClickedEvolutionByInvite(List<MBFriendInfo> listFriend)
    {
        // The deck is synced before the request, and the price is computed inside the callback
        // from the selection as it stands when the sync completes.
        MBUtilBuilding.SyncBuildingDeck(this, () =>
        {
            int         price = m_cardMainSelection.GetEvolutionPrice(m_cardSubSelections);

            RequestCardEvolution(MB_SHOP_TYPE_PRICE.SNS_INVITE, price, listFriend);
        });
    }

    void OnCheckForBuy()
    {
        // Gold path: once the buy check passes, the deck is synced, and OnSyncUsingCardIfNeeded
        // then sends the request.
        MBUtilBuilding.SyncBuildingDeck(this, OnSyncUsingCardIfNeeded);
    }

     void OnSyncUsingCardIfNeeded()
     {
         int   price = m_cardMainSelection.GetEvolutionPrice(m_cardSubSelections);
     
         RequestCardEvolution(MB_SHOP_TYPE_PRICE.GOLD, price);
     }

    void RequestCardEvolution(MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null)
    {
        StartCoroutine(StartRequestCardEvolution(priceType, price, listFriend));
    }

    /// <summary>
    /// The server call fills objResult; on failure a popup is shown and both selections are kept,
    /// so the player can retry.
    /// </summary>
    public IEnumerator  StartRequestCardEvolution(MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null, System.Action onFinishedRoulette = null)
    {
        MBCardInfoNetworkResult      objResult = new MBCardInfoNetworkResult();
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardGradeUp(m_cardMainSelection, m_cardSubSelections, priceType, price, listFriend, objResult));


        if (objResult.isSuccess() == false)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_fail_title, 
                                                           MBText.carddeck_evolution_fail_text,
                                                           true);

            yield break;
        }


        //-------------------------------------------------------------------------
        // 상자 등로 유저 정보에 새로운 카드 정보 추가
        //-------------------------------------------------------------------------
        MBUserInfo.Instance.AddBDCard(objResult.m_infoCard);
        // The collection count is checked right after the new card is added to the user's cards.
        MBUserInfo.Instance.CheckCollectionCount();

        if (onGradeUpList != null)
        {
            // Listeners get only the first sub card, which matches the one-sub selection kept by
            // this class.
            onGradeUpList(objResult.m_infoCard, m_cardMainSelection, m_cardSubSelections[0]);
        }

        // The deck is synced again because the request changed the user's cards.
        MBUtilBuilding.SyncBuildingDeck(this);

        // The first callback forwards to onFinishedRoulette when one was given; the second runs
        // when the popup closes and rebuilds the inventory grid and pops UI states.
        MBUIStateManager.Instance.PushRouletteCardPopup(objResult.m_infoCard,
                                                   m_cardMainSelection, 
                                                   m_cardSubSelections, 
                                                   () => { if(onFinishedRoulette != null) onFinishedRoulette(); },
                                                   () =>
                                                    {
                                                        inventory.ResetInventory();             // 그리드의 실제 게임 오브젝트 갱신         

                                                        // An unlocked main slot pops one state; a locked one
                                                        // pops three, but if a roulette popup is still
                                                        // current that happens only when its close button is
                                                        // enabled.
                                                        if (isLockMainSlot == false)
                                                        {
                                                            MBUIStateManager.Instance.PopState();
                                                        }
                                                        else
                                                        {
                                                            if (MBRouletteCardPopup.currentPopup != null)
                                                            {
                                                                if ( MBRouletteCardPopup.currentPopup.enableCloseButton == true )
                                                                {
                                                                    MBUIStateManager.Instance.PopState();
                                                                    MBUIStateManager.Instance.PopState();
                                                                    MBUIStateManager.Instance.PopState();
                                                                }
                                                            }
                                                            else
                                                            {
                                                            MBUIStateManager.Instance.PopState();
                                                            MBUIStateManager.Instance.PopState();
                                                            MBUIStateManager.Instance.PopState();
                                                            }
                                                        }
                                                    }, objResult.add_point);


        // These lines run right after the popup is pushed, not after it closes; the main is
        // cleared before the subs, then the sub slot and frames are refreshed with both selections
        // empty.
        SelectMainSelection(null);
        m_cardSubSelections.Clear();
        SelectSubSelection();
    }


}
