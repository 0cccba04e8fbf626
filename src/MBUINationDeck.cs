/*
 * Drives the per-nation building deck screen. Two scrolling grids, a main one and a small one,
 * each hold one element for every entry in MBNationDeck.nationList. Update keeps the small grid
 * scrolled to, and highlighting, the main grid's current nation. OnEnable subscribes to static
 * card events and OnDisable unsubscribes from them; each handler ends in UpdateLandCard, which
 * refreshes both grids and then UpdateInfo for totals, counts and badges. Popups for parts,
 * reserved cards, the shop and card info are opened through the MBUtilBuilding.CheckBuildingDeck
 * coroutine with callbacks. Static toggle flags decide which parts of each building card are shown
 * when grid elements are filled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MBUINationDeck : MonoBehaviour
{
	public MBGridOptimized nationDeckGrid;			// 전세계 국가 리스트 (그리드)
	public MBGridOptimized smallNationDeckGrid;		// 전세계 국가 리스트 (그리드)
	public Transform transBuildingCardDeck;			// 소유 빌딩카드 UI (deck)
   public MBBuildingBadge buildingBadge;
    public MBUIBuildingCardDeck uiBuildingCardDeck;
    public UILabel labelBuildingCardTotalPrice;
    public UILabel labelBuildingCardReservedCount;
    public UILabel labelBuildingPartsCount;
    /// <summary>
    /// Fetched in Start from this same GameObject; UpdateInfo skips it when it is absent.
    /// </summary>
    MBUIBuildingArrangement buildingArrangement;

	/// <summary>
	/// Starts as the player's character nation. It changes when the main grid scrolls or a
	/// small-grid element is tapped, and UpdateNationDeck compares against it to mark the selected
	/// element.
	/// </summary>
	MB_NATION selectedNationCode;
	/// <summary>
	/// While true, Update waits for the UI state stack to empty, then clears the flag and refreshes
	/// once.
	/// </summary>
	bool openedPopup;
	/// <summary>
	/// Time of the last accepted or rejected tap in OnClickBuildingDeck, used for the 0.2 second
	/// guard there.
	/// </summary>
	float lastInfoPopupTimeStamp;

    void Awake()
    {
		// 출발지점은 내 플레이어 닐레이 덱
		selectedNationCode = MBUserInfo.Instance.usingCharacter.m_eNation;
       if(uiBuildingCardDeck)
           uiBuildingCardDeck.gameObject.SetActive(false);
    }

    void OnEnable()
    {
		MBUIBuildingCardDeck.onAddedList += OnBuildingCardAdded;
		MBUIBuildingCardDeck.onRemovedList += OnBuildingCardRemoved;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp += MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardLevelUp.onLevelUpList += OnBuildingCardLevelUp;
		MBUIBuildingCardGradeUp.onGradeUpList += OnBuildingCardGradeUp;
        MBUIBuildingCardSkillList.onSkillUpList += OnBuildingCardSkillUp;
        MBUIBuildingCardDeck.onRearrangementList += OnRearrangementFinish;


        // Empty slots are arranged before the grids refresh, so the refresh shows the arranged
        // state.
        MBUtilBuilding.ArrangementEmptySlot();
       UpdateLandCard();

        if(nationDeckGrid != null && nationDeckGrid.m_scrollView != null)
        {
            nationDeckGrid.m_scrollView.gameObject.SetActive(true);
        }

        // Builds grid elements only when a grid is empty, so a re-enable keeps the existing
        // elements.
        ResetNationDeckList();
        UpdateBuildingToggle();

        // The deck inventory is reset only if the deck window was already open.
        if(uiBuildingCardDeck.gameObject.activeSelf)
           uiBuildingCardDeck.inventory.ResetInventory();
    }

    void OnDisable()
    {
		if(nationDeckGrid != null && nationDeckGrid.m_scrollView != null)
		{
			nationDeckGrid.m_scrollView.gameObject.SetActive(false);
		}

		// Each removal matches an addition in OnEnable. Handlers do not fire while disabled, and a
		// re-enable does not subscribe them twice.
		MBUIBuildingCardDeck.onAddedList -= OnBuildingCardAdded;
		MBUIBuildingCardDeck.onRemovedList -= OnBuildingCardRemoved;
		MBUIBuildingLevelAndGradeUp.onLevelAndGradeUp -= MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp;
		MBUIBuildingCardLevelUp.onLevelUpList -= OnBuildingCardLevelUp;
		MBUIBuildingCardGradeUp.onGradeUpList -= OnBuildingCardGradeUp;
        MBUIBuildingCardSkillList.onSkillUpList -= OnBuildingCardSkillUp;
        MBUIBuildingCardDeck.onRearrangementList -= OnRearrangementFinish;

    }
	
	void Start()
	{
		buildingArrangement = GetComponent<MBUIBuildingArrangement>();
	}

	void Update()
	{
		if (openedPopup)
		{
			// An empty scene-state stack is taken to mean every popup has closed.
			if (MBUIStateManager.Instance.m_sSceneState.Count == 0)
			{
				openedPopup = false;
				UpdateLandCard();
			}
		}

		if(nationDeckGrid != null && smallNationDeckGrid != null)
		{
			// The small grid is adjusted only in the frame where the main grid's current nation
			// changes.
			int main_index = nationDeckGrid.GetCurrentIndex();
			MB_NATION main_nation_code = (MB_NATION)MBNationDeck.GetNationCode(main_index);
			if (selectedNationCode != main_nation_code)
			{
				selectedNationCode = main_nation_code;

				int blur_index_start = smallNationDeckGrid.GetCurrentIndex();
				int blur_range_unit = smallNationDeckGrid.GetRangeUnit();
				// The small grid's window runs from start to start + range - 1. With start 10 and
				// range 5 it covers 10 to 14.
				int blur_index_end = blur_index_start + blur_range_unit - 1;

				// MainDeck 변경에 따른 BlurDeck 위치 보정
				if (main_index < blur_index_start)
				{
					// Main index 8 lies before that window, so the small grid starts at 8.
					smallNationDeckGrid.SetPosition(main_index, false);
				}
				else if (main_index > blur_index_end)
				{
					// Main index 17 lies past that window, so the small grid starts at 17 - 5 + 1
					// = 13, putting 17 at its last slot.
					smallNationDeckGrid.SetPosition(main_index - blur_range_unit + 1, false);
				}

				// MainDeck 변경에 따른 BlurDeck 선택 보정
				for (int i = 0; i < smallNationDeckGrid.Elements.Count; i++)
				{
					GameObject blur_obj = smallNationDeckGrid.Elements[i].gameObject;
					if (blur_obj == null)
					{
						continue;
					}
					MBUIBuildingDeck blur_deck = blur_obj.GetComponent<MBUIBuildingDeck>();
					if (blur_deck == null)
					{
						continue;
					}
					blur_deck.Select(blur_deck.NationCode == (int)main_nation_code);
				}
			}
		}

		// initGrid starts at 2 and is not reset in this class, so this positioning runs once, on
		// the second Update.
		if (initGrid > 0)
		{
			initGrid--;
			if (initGrid == 0)
			{
				if (MBUserInfo.Instance.usingCharacter != null && MBUserInfo.Instance.usingCharacter.m_eNation != MB_NATION.NULL)
				{
					int index = MBNationDeck.GetIndex(MBUserInfo.Instance.usingCharacter.m_eNation);
					// A nation missing from the list falls back to the first element.
					if (index < 0) index = 0;
					nationDeckGrid.SetPosition(index, false);// 스크롤 튀므로 애니메이션 금지

					if (smallNationDeckGrid != null)
						smallNationDeckGrid.SetPosition(index - 4, false);// 스크롤 튀므로 애니메이션 금지
				}
			}
		}
	}

	public void ResetNationDeckList()
	{
		if(nationDeckGrid != null && nationDeckGrid.Elements.Count == 0)
		{
			// Both grids are filled the same way: one element per nation, and the same
			// UpdateNationDeck callback for each.
			nationDeckGrid.RemoveAll();
			nationDeckGrid.OnElementUpdate = UpdateNationDeck;
			for (int i = 0; i < MBNationDeck.nationList.Count; i++)
			{
				nationDeckGrid.InsertObject(i);
			}
			nationDeckGrid.resetPosAll();
			nationDeckGrid.RefreshScrollElement();
		}

		if(smallNationDeckGrid != null && smallNationDeckGrid.Elements.Count == 0)
		{
			smallNationDeckGrid.RemoveAll();
			smallNationDeckGrid.OnElementUpdate = UpdateNationDeck;
			for (int i = 0; i < MBNationDeck.nationList.Count; i++)
			{
				smallNationDeckGrid.InsertObject(i);
			}
			smallNationDeckGrid.resetPosAll();
			smallNationDeckGrid.RefreshScrollElement();
		}
	}

	/// <summary>
	/// Countdown of Update calls before the grids are first positioned at the player's nation.
	/// </summary>
	private int initGrid = 2;

	// 국가리스트에서 그리드 업데이트 시 생성할 요소 처리
	void UpdateNationDeck(int index, int type, GameObject obj)
	{
		// Called by either grid with an index into the nation list. It returns early when the
		// index maps to MB_NATION.NULL or the object has no MBUIBuildingDeck.
		MB_NATION nationCode = (MB_NATION)MBNationDeck.GetNationCode(index);
		if(nationCode == MB_NATION.NULL) return;

		MBUIBuildingDeck deck = obj.GetComponent<MBUIBuildingDeck>();
		if(deck == null) return;
		deck.nationDeck = this;
		// Taps on any element, from either grid, go to OnClickedSmallNationDeck.
		MBNGUIUtil.SetButtonCallback(deck.gameObject, this, "OnClickedSmallNationDeck", deck.gameObject);
		deck.NationCode = (int)nationCode;
		deck.UpdateCard();
		deck.Select(selectedNationCode == nationCode);

		// 건물 덱 타일에 보안
		foreach (MBCardFrame cardFrame in deck.buildingSlots)
		{
			// 건물카드 스킬 이벤트 연결 -> 업데이트
			if(cardFrame != null && cardFrame.GetComponent<UIButton>() != null && cardFrame.GetComponent<UIButton>().onClick.Count == 0)
			{
				// A callback is attached only when the button has none, so refilled elements don't
				// gather duplicate handlers.
				MBNGUIUtil.SetButtonCallback(
					cardFrame.GetComponent<UIButton>()
					, this, "OnClickBuildingDeck"
					, cardFrame.gameObject);
			}

			if (cardFrame != null)
			{
				MBBDCardFrame building_card = cardFrame.cardFrameBuilding;
				if (building_card != null)
				{
					// 이름처리
					if (!enableBuildingName)
					{
						// Name labels are hidden only while enableBuildingName is false; when it
						// is true this code leaves them as the card set them.
						if (building_card.labelName != null)
						{
							building_card.labelName.gameObject.SetActive(enableBuildingName);
						}
						if (building_card.labelNameNoNation != null)
						{
							building_card.labelNameNoNation.gameObject.SetActive(enableBuildingName);
						}
					}
					if (building_card.skillIconGrid != null)
					{
						// Skill grids and the image follow their static flags on every fill.
						building_card.skillIconGrid.gameObject.SetActive(enableBuildingSkill);
					}
					if (building_card.skillSlotGrid != null)
					{
						building_card.skillSlotGrid.gameObject.SetActive(enableBuildingSkill);
					}
					if (building_card.texImage != null)
					{
						building_card.texImage.gameObject.SetActive(enableBuildingImage);
					}
				}
			}
		}
	}
    
	#region 덱 갱신 함수 처리

	// 덱 갱신
	public void UpdateLandCard()
	{
		// Refreshes both grids first, then recomputes the summary labels in UpdateInfo.
		if(nationDeckGrid != null)
		{
			nationDeckGrid.RefreshScrollElement();
		}

		if(smallNationDeckGrid != null)
		{
			smallNationDeckGrid.RefreshScrollElement();
		}

		UpdateInfo();
	}

	// 덱 갱신
	public void UpdateLandCard(int nationCode)
	{
		// Called by card-event handlers with the changed card's deck nation. It refreshes both
		// grids in full and then calls UpdateInfo.
		if(nationDeckGrid != null)
		{
			nationDeckGrid.RefreshScrollElement();
		}

		if(smallNationDeckGrid != null)
		{
			smallNationDeckGrid.RefreshScrollElement();
		}
		UpdateInfo();
	}

   public void UpdateInfo()
   {
      if(labelBuildingCardTotalPrice)
      {
         // The total is scaled by 0.0001 and truncated, so 123,456,789 shows as 12345.
         float value = (float)GetTotalPrice() * 0.0001f;
         labelBuildingCardTotalPrice.text = MBUtil.NumberFormat((int)value);
      }

      if(labelBuildingCardReservedCount != null)
         labelBuildingCardReservedCount.text = (MBUserInfo.Instance.GetUnUsingBuildingCardCount()+MBUserInfo.Instance.listBuildingParts.Count).ToString();

       if(labelBuildingPartsCount != null)
           labelBuildingPartsCount.text = MBUserInfo.Instance.listBuildingParts.Count.ToString();

      if(buildingBadge != null)
         buildingBadge.UpdateInfo();

	  if(buildingArrangement != null)
		  buildingArrangement.UpdateInfo();

	  if(this.GetComponent<MBUIBuildingTotalInfo>() != null)
		  this.GetComponent<MBUIBuildingTotalInfo>().UpdatePriceInfo();
      }

    /// <summary>
    /// Sums GetPriceValue over cards whose deck nation is non-zero, meaning placed cards. An empty
    /// card list gives 0.
    /// </summary>
    public double GetTotalPrice()
	{
		double result = 0;

		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
		{
			if (MBUserInfo.Instance.listCard[i].m_deckNation != 0)
			{
			    result += MBUserInfo.Instance.listCard[i].GetPriceValue();
			}
		}
		return result;
	}

    public void CloseBuildingCardDeck()
    {
       if (uiBuildingCardDeck.gameObject.activeSelf)
        {
           uiBuildingCardDeck.CloseWindow();
        }
    }

   #endregion

   #region 건물덱 처리

   // 건물덱 열기
   public void OpenBuildingCardDeck(int nationCode, bool force = false)
   {
      // Nation codes of zero or less are ignored.
      if(nationCode <= 0)
         return;

      // Without force, tapping the nation that is already current acts as a toggle and closes an
      // open deck window.
      if(force == false && MBUILandCard.currentNationCode == nationCode)
      {
		 if (uiBuildingCardDeck.gameObject.activeSelf)
          {
              uiBuildingCardDeck.CloseWindow();
          }
          return;
      }

        // Kept as a callback so that, when the window is already open, it runs through CloseWindow
        // instead of straight away.
        Action copenACB = () =>
        {

            uiBuildingCardDeck.buttonCloseBackground.gameObject.SetActive(true);
            uiBuildingCardDeck.buttonCloseBackgroundWorld.gameObject.SetActive(false);

            uiBuildingCardDeck.visibleLandCardList = false;

            if (!uiBuildingCardDeck.gameObject.activeSelf)
                uiBuildingCardDeck.gameObject.SetActive(true);

            uiBuildingCardDeck.OpenWindow();

            if (transBuildingCardDeck != null)
            {
                uiBuildingCardDeck.transform.localPosition = Vector3.zero;
                uiBuildingCardDeck.transform.localRotation = transBuildingCardDeck.localRotation;
                // The window takes the anchor's rotation, and a fixed 1.2 scale, but not its
                // position.
                uiBuildingCardDeck.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
            }

            uiBuildingCardDeck.Focus(nationCode);
            // The toggle check above reads this value on the next call.
            MBUILandCard.currentNationCode = nationCode;

            // Anchors the window's pivot to the active main-grid element for this nation; if none
            // is active, the pivot target is left unchanged.
            if (uiBuildingCardDeck.pivotRect != null)
            {
                MBUIBuildingDeck nationCardObject = null;
                for (int i = 0; i < nationDeckGrid.Elements.Count; i++)
                {
                    if (nationDeckGrid.Elements[i].gameObject != null && nationDeckGrid.Elements[i].gameObject.activeSelf)
                    {
                        MBUIBuildingDeck deck = nationDeckGrid.Elements[i].gameObject.GetComponent<MBUIBuildingDeck>();
                        if (deck != null)
                        {
                            if (nationCode == deck.NationCode)
                            {
                                nationCardObject = deck;
                                break;
                            }
                        }
                    }
                }

                if (nationCardObject != null)
                {
                    uiBuildingCardDeck.pivotRect.target = nationCardObject.pivotTransform;
                    uiBuildingCardDeck.pivotRect.UpdatePivot();
                }
            }
        };

        if (uiBuildingCardDeck.gameObject.activeSelf)
        {
            uiBuildingCardDeck.CloseWindow(false, copenACB);
        }
        else
        {
            copenACB();
        }
    }

	// 건물 파츠덱 열기
	public void OpenBuildingPartsDeck()
	{
		// The refresh callback and the open callback are both handed to CheckBuildingDeck, which
		// decides when each one runs.
		System.Action copenACB = () =>
		{
			UpdateLandCard();
		};
		System.Action cActionOkEvent = () =>
		{
			OnOpenBuildingPartsDeck();
		};

		StartCoroutine (MBUtilBuilding.CheckBuildingDeck (this, copenACB, cActionOkEvent));
	}

	void OnOpenBuildingPartsDeck()
	{
        MBBuildingCardSellPopup popup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingParts
			, false, true, 0, false);
		// When the parts popup closes, grouping is re-enabled in its inventory and the summary
		// labels refresh.
		popup.onClose = () =>{
			popup.inventory.enableGroup = true;
			UpdateInfo();
		};
	}

	// 건물 예비 덱 열기
	public void OpenBuildingCardReservedDeck()
	{
		System.Action copenACB = () =>
		{
			UpdateLandCard();
		};
		System.Action cActionOkEvent = () =>
		{
			OpenBuildingReservedDeck();
		};

		StartCoroutine (MBUtilBuilding.CheckBuildingDeck (this, copenACB, cActionOkEvent));
	}

	public MBBuildingCardSellPopup OpenBuildingReservedDeck()
	{
        MBBuildingCardSellPopup popup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingCardReserved, false, true, 0, true);
        if (popup != null)
        {
            // The record is cleared and the summary refreshed before the close sequence starts,
            // and onClose is replaced with an empty action.
            popup.onClosePreStart = () =>
            {
                MBInfoCard.RecordClear();
                UpdateInfo();
            };
            popup.onClose = () => { };
            // The inventory scroll resets so the list opens at its start.
            popup.inventory.inventoryGrid.m_scrollView.ResetPosition();
            popup.inventory.enableGroup = true;
        }

        return popup;
    }
		
	public void OpenBuildingCardShop()
	{
		System.Action copenACB = () =>
		{
			UpdateLandCard();
		};
		System.Action cActionOkEvent = () =>
		{
			OnOpenBuildingCardShop();
		};

		StartCoroutine (MBUtilBuilding.CheckBuildingDeck (this, copenACB, cActionOkEvent));
	}

	void OnOpenBuildingCardShop()
	{
		// Opens the building pack shop with its first flag set and the other two cleared.
		Scene400Store1.GoBuildingPackShop (true, false, false);
	}

	#endregion

	#region 재배치 처리

	public void OnClickRearrangement()
	{
		// The callback clears itself after its first run, so later arrangements don't repeat it.
		buildingArrangement.onFinishArrangment = () => {
			UpdateInfo ();
			buildingArrangement.onFinishArrangment = null;
		};

		StartCoroutine (buildingArrangement.Arrangement ());
		// The mission sync flag is set as soon as the arrangement coroutine starts, not when it
		// finishes.
		MBUserInfo.Instance.m_needToSyncBuildingMission = true;
	}

	void OnRearrangementFinish()
	{
		UpdateLandCard();
		UpdateInfo();
	}

	#endregion

	#region 건물카드 이벤트

	// 건물 환원(아래 메서드와 동일하게 체크해서 수정 할 것)
	void OnBuildingCardRemoved(int deckNation, long inventoryId)
	{
		// Refreshes only if the removed card still resolves by inventory id.
		MBInfoCard cardInfo = MBUserInfo.Instance.GetCardInfoByInvenId(inventoryId);
		if (cardInfo == null) return;
		UpdateLandCard(deckNation);
	}

	// 건물 적용(위,아래 메서드와 동일하게 체크해서 수정 할 것)
	void OnBuildingCardAdded(MBInfoCard cardInfo)
	{
		if (cardInfo == null)
		{
			return;
		}
		UpdateLandCard(cardInfo.m_deckNation);
	}

	// 건물 레벨 등급 업
	private void MBUIBuildingLevelAndGradeUp_onLevelAndGradeUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		// The main card refreshes the grids only if it is placed; every sub card triggers a
		// refresh whatever its deck nation.
		if (mainCard.m_deckNation > 0)
		{
			UpdateLandCard(mainCard.m_deckNation);
		}

		for (int i = 0; i < subCards.Count; i++)
		{
			UpdateLandCard(subCards[i].m_deckNation);
		}

		// 건물 덱 활성화시엔 덱 슬롯, 카드 보유리스트 갱신
		if (uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf)
		{
			// The open deck window's slots, land list and inventory are refreshed as well, because
			// the changed cards may appear there.
			uiBuildingCardDeck.UpdateSlots();
            uiBuildingCardDeck.UpdateLandCardList();
            uiBuildingCardDeck.inventory.ResetInventory();
        }
	}

	// 건물 레벨 업
	private void OnBuildingCardLevelUp(MBInfoCard mainCard, List<MBInfoCard> subCards)
	{
		if (mainCard.m_deckNation > 0)
		{
			UpdateLandCard(mainCard.m_deckNation);
		}

		for (int i = 0; i < subCards.Count; i++)
		{
			UpdateLandCard(subCards[i].m_deckNation);
		}

		// 건물 덱 활성화시엔 덱 슬롯, 카드 보유리스트 갱신
		if (uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf)
		{
			uiBuildingCardDeck.UpdateSlots();
            uiBuildingCardDeck.UpdateLandCardList();
            uiBuildingCardDeck.inventory.ResetInventory();
        }
	}

	// 건물 진화 업
	private void OnBuildingCardGradeUp(MBInfoCard resultCard, MBInfoCard mainCard, MBInfoCard subCard)
	{
		// Both cards refresh the grids only when placed; resultCard is not read here.
		if (mainCard.m_deckNation > 0)
		{
			UpdateLandCard(mainCard.m_deckNation);
		}

		if (subCard.m_deckNation > 0)
		{
			UpdateLandCard(subCard.m_deckNation);
		}

		// 건물 덱 활성화시엔 덱 슬롯, 카드 보유리스트 갱신
		if (uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf)
		{
            // Unlike the other handlers, this one refreshes the land list before the slots.
            uiBuildingCardDeck.UpdateLandCardList();
			uiBuildingCardDeck.UpdateSlots();
            uiBuildingCardDeck.inventory.ResetInventory();
        }
	}

    // 건물 스킬 업
    private void OnBuildingCardSkillUp(MBInfoCard mainCard)
    {
        if (mainCard.m_deckNation > 0)
        {
            UpdateLandCard(mainCard.m_deckNation);
        }

        // 건물 덱 활성화시엔 덱 슬롯, 카드 보유리스트 갱신
        if (uiBuildingCardDeck != null && uiBuildingCardDeck.gameObject.activeSelf)
        {
            uiBuildingCardDeck.UpdateSlots();

            uiBuildingCardDeck.UpdateLandCardList();
            uiBuildingCardDeck.inventory.ResetInventory();
        }
    }

    #endregion

    #region 건물카드 팝업 처리

    // 건물카드 선택시
    public void OnClickBuildingDeck(GameObject param)
	{
        if (param == null)
        {
            return;
        }

        MBCardFrame frame = param.GetComponent<MBCardFrame>();
		// The frame's id is treated as the card's inventory id; a card that can't be found ends
		// the tap.
		MBInfoCard curInfo = MBUserInfo.Instance.GetCardInfoByInvenId(frame.id);
        if (curInfo == null)
        {
            return;
        }

        // Two taps within 0.2 s are treated as one; the timestamp is updated on every tap.
        if ((Time.realtimeSinceStartup - lastInfoPopupTimeStamp) < 0.2f)//팝업타임가드
        {
            lastInfoPopupTimeStamp = Time.realtimeSinceStartup;
            return;
        }
        lastInfoPopupTimeStamp = Time.realtimeSinceStartup;

		// A card not in use opens the deck for the selected nation, with force bypassing the
		// toggle check.
		if (!curInfo.m_bUsing)
		{
			OpenBuildingCardDeck((int)selectedNationCode, true);//팝압 타임가드에 걸릴 수 있음
			return;
		}

		Action cPopupPopACB = () =>
		{
			// Level-up and new tags are passed to the popup and then cleared on the card, so each
			// shows only once.
			MBCardInfoPopupAdded card_info_popup = MBUIStateManager.Instance.PushCardInfoPopupAddedSkill(curInfo);
			if(card_info_popup != null)
			{
				//갱신 처리를 위한 선택 버튼틸
				card_info_popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.up);
				card_info_popup.SetLevelUpTag(curInfo.isLVUPTag, true);
				card_info_popup.SetNewTag(curInfo.isNewTag);
				curInfo.isLVUPTag = false;
				curInfo.isNewTag = false;

				//카드 정보 팝업에서 재배치 기능은 사용하지 않음
				card_info_popup.m_onRearrangement = null; //재배치 처리는 건물을 터치하여 보유한 건물 창으로 가서 처리한다.
			}
		};

		// No refresh callback is passed; only the popup callback is given to the check.
		StartCoroutine (MBUtilBuilding.CheckBuildingDeck (this, null, cPopupPopACB));
	}

	public void OnClickedCardStorage(GameObject obj)
	{
		if(uiBuildingCardDeck != null)
		{
			uiBuildingCardDeck.OnClickedCardStorage(obj);
		}
	}

	#endregion

	void OnClickedSmallNationDeck(GameObject obj)
	{
		if(obj == null) return;

		// Jumps the main grid to the tapped nation and records it as selected. If the main grid
		// then reports that same nation, Update sees no change and leaves the small grid where it
		// is.
		MBUIBuildingDeck deck = obj.GetComponent<MBUIBuildingDeck>();
		if(deck == null) return;

		int index = MBNationDeck.GetIndex(deck.NationCode);

		// An unknown nation falls back to the first element.
		if(index < 0)
			index = 0;
		nationDeckGrid.SetPosition(index, false);// 스크롤 튀므로 애니메이션 금지
		selectedNationCode = (MB_NATION)deck.NationCode;

		if(smallNationDeckGrid != null)
		{
			for(int i = 0; i < smallNationDeckGrid.Elements.Count; i++)
			{
				if(smallNationDeckGrid.Elements[i].gameObject != null)
				{
					MBUIBuildingDeck smallDeck = smallNationDeckGrid.Elements[i].gameObject.GetComponent<MBUIBuildingDeck>();
					if(smallDeck != null)
					{
						smallDeck.Select((int)selectedNationCode == smallDeck.NationCode);
					}
				}
			}
		}
	}

	#region 건물 UI 토글 처리

	// 건물 UI 토글 처리
	[HideInInspector]
	public static bool enableBuildingName = default(bool);	// 건물이름1/0 (활성화/비활성화)
	/// <summary>
	/// Like enableBuildingName, these flags are static, so every instance shares them and they keep
	/// their values across enables. Name starts off; skill and image start on.
	/// </summary>
	[HideInInspector]
	public static bool enableBuildingSkill = true;		// 건물스킬1/0 (활성화/비활성화)
	[HideInInspector]
	public static bool enableBuildingImage = true;	// 건물이미지1/0 (활성화/비활성화)

	// UI 토글 변수
	// PC전용입니다(상용엔 필요없음)
	public UILabel labelBuildingNameToggle;	// 건물이름1/0 (활성화/비활성화)
	public UILabel labelBuildingSkillToggle;	// 건물스킬1/0 (활성화/비활성화)
	public UILabel labelBuildingImageToggle;	// 건물이미지1/0 (활성화/비활성화)

	/// <summary>
	/// Writes ON or OFF after each label's prefix; a missing label is skipped.
	/// </summary>
	void UpdateBuildingToggle()
	{
		if(labelBuildingNameToggle != null)
		{
			labelBuildingNameToggle.text = string.Format("빌딩명 {0}", enableBuildingName ? "ON" : "OFF");
		}

		if(labelBuildingSkillToggle != null)
		{
			labelBuildingSkillToggle.text = string.Format("빌딩스킬 {0}", enableBuildingSkill ? "ON" : "OFF");
		}

		if(labelBuildingImageToggle != null)
		{
			labelBuildingImageToggle.text = string.Format("빌딩이미지 {0}", enableBuildingImage ? "ON" : "OFF");
		}
	}

	// 건물이름 토글
	public void ToggleBuildingName()
	{
		// Flips the flag, updates its label, then refreshes the grids so the new flag is applied
		// on the next fill.
		enableBuildingName = !enableBuildingName;

		UpdateBuildingToggle();

		UpdateLandCard();
	}

	// 건물스킬 토글
	public void ToggleBuildingSkill()
	{
		// Same sequence as the name toggle, applied to the skill grids.
		enableBuildingSkill = !enableBuildingSkill;

		UpdateBuildingToggle();

		UpdateLandCard();
	}

	// 건물이미지 토글
	public void ToggleBuildingImage()
	{
		// Same sequence as the name toggle, applied to the building image.
		enableBuildingImage = !enableBuildingImage;

		UpdateBuildingToggle();

		UpdateLandCard();
	}

	#endregion
}
