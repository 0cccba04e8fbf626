using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 건물카드 정보 표시
/// </summary>
public class MBUIBuildingInvenPopup : MonoBehaviour
{
	/// <summary>
	/// 건물 스킬 슬롯 아이템들의 깊이 조정
	/// </summary>
	public const int BUILDINGINFO_SKILLICON_DEPTH = 100;

	public TweenScale m_tsOpenAction;	//!< 오픈 액션

	public UISprite m_sprTitleFlag;		//!< 타이틀 국가 깃발
	public UILabel m_lbTitleCountry;	//!< 타이틀 국가 이름
	public UILabel m_lbTitleNum;	//!< 타이틀 카드 숫자
	public UIGrid m_uiGridEquip;	//!< 장착 카드 그리드
	public GameObject m_goEquipList;//!< 장착 카드 리스트 오브젝트
	public UIScrollView m_uiScrollView;	//!< 카드 리스트 스크롤뷰
	public UIGrid m_uiGrid;			//!< 카드 리스트 그리드
	public GameObject m_goInvenList;		//!< 카드 리스트 오브젝트
	public GameObject m_goShopBtn;	//!< 상점 버튼 오브젝트
	public GameObject m_toolTip;	//!< 툴팁

	[Header( "[NationSkill(1.2.8)]" )]
	public GameObject m_goSkillIcon;	//!< 스킬 슬롯 아이템 인스턴스 원본
	public Transform m_tfSkillRoot;		//!< 스킬 슬롯에 인스턴스 될 부모
	public UILabel m_lbNoneSkill;		//!< 스킬 미장착 표시 라벨

	private FMShopSkillListItem m_skillIcon;                //!< 건물 텝에 표시 될 스킬 슬롯 아이템
	[Header( ">>[NationSkillPopup]" )]
	public GameObject m_goNotifySkillOn;    //!< 장착된 스킬 정보 팝업
	public GameObject m_goNotifySkillAdd;   //!< 스킬 장착하기 팝업
	public GameObject m_goNotifySkillLock;  //!< 잠금된 스킬 팝업

	public UILabel m_lbSkillName;           //!< 스킬 이름
	public UILabel m_lbSkillDesc;           //!< 스킬 설명
	public UILabel m_lbLockSkillDesc;       //!< 잠금된 스킬 설명

	private FMShopSkillListItem m_skillSlotInNotifySkillOn; //!< 스킬 장착 됐을때 나타나는 스킬 슬롯

	public float m_fRightSkillIconScale = 0.66f;            //!< 우측 스킬 아이콘 크기 ( 스킬 슬롯 프리팹 Scale.x 가 0.66f 도록 되어 있어서 그냥 하드코딩 )
	private Vector3 m_vecRightSkillIconPos = new Vector3(0, -149, 0);   //!< 우측 스킬 아이콘 위치 기준 Bound 위치가 아닌 ,오브젝트 origin 위치로 설정해야 함. 
	public Vector3 m_vecSkillIconPos = new Vector3(-552, -35, 0);   //!< 스킬 아이콘 위치 기준 Bound 위치가 아닌 ,오브젝트 origin 위치로 설정해야 함.
	public float m_fSkillIconScale = 0.92f;                         //!< 스킬 아이콘 크기

	List<MBUIBuildingInvenListItem> m_listBuildingList = new List<MBUIBuildingInvenListItem>();	//!< 카드 리스트 아이템들
	List<MBInfoCard> m_listEquipCard = new List<MBInfoCard>();		//< 장착하고 있는 카드 리스트

	private MBUIBuildingDeck2 m_BuildingDeckBuff;   //!< 건물 정보
	public MBUIBuildingDeck2 BuildingDeckBuff { get { return m_BuildingDeckBuff; } }
	private bool isTuto = false;

	/// <summary>
	/// 팝업 오픈
	/// </summary>
	/// <param name="deckInfo">덱 정보</param>
	public void OpenPopup( MBUIBuildingDeck2 deckInfo, FMEventGuide eventGuide )
	{
		m_BuildingDeckBuff = deckInfo;

		gameObject.SetActive( true );
		MBTopInfomation.Instance.SetType( MBTopInfomation.eType.kLevel );

		_OpenAction();

		m_sprTitleFlag.spriteName = deckInfo.nationImage.spriteName;
		MBUtil.SetTextMultiLabel( m_lbTitleCountry, deckInfo.nationName.text );
		MBUtil.SetTextMultiLabel( m_lbTitleNum, deckInfo.totalCardCount.text );
		
		_CreateAllCard( deckInfo );

		m_toolTip.SetActive( false );

		// 건물 스킬 슬롯 셋팅
		_CreateSkillSlot();

		// A non-null guide marks this opening as a tutorial run, which blocks closing and the shop
		// until the step is complete.
		isTuto = eventGuide != null ? true : false;
		StartCoroutine(PlayTutorial(eventGuide));
	}

	System.Collections.IEnumerator PlayTutorial(FMEventGuide eventGuide)
	{
		// Waiting one frame and then for the open tween lets grid children be placed before the
		// tutorial balloons point at them.
		yield return new WaitForEndOfFrame();


		while (m_tsOpenAction.finished == false)
		{
			yield return null;
		}

		// The step runs only once; after LandMarkMore is complete, later openings show no guide.
		if (eventGuide != null && MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkMore) == false)
        {            
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkMore;
            List<GameObject> cardObjectList1 = new List<GameObject>();
			List<GameObject> cardObjectList2 = new List<GameObject>();
			eventGuide.gameObject.SetActive(true);
			// Layer 10 is applied to the guide and all its children so it renders with this popup.
			MBUtil.SetLayerIncludeChild(eventGuide.gameObject, 10);
			
			// Step 1 highlights every inventory card and step 2 every equipped slot, collected
			// from the grids as they are now.
			for (int i = 0; i < m_uiGrid.GetChildList().Count; i++)
			{
                cardObjectList1.Add(m_uiGrid.GetChildList()[i].gameObject);
            }

            for (int i = 0; i < m_uiGridEquip.GetChildList().Count; i++)
            {
                cardObjectList2.Add(m_uiGridEquip.GetChildList()[i].gameObject);
            }

            eventGuide.StartBalloon(LandMarkPart.LandMarkMore, 1, EventTutoBalloonType.RightDown, m_goInvenList, new Vector3(292, 207, 0), MBText.event_landmark_show_step1_tch, true, 0f, UIBasicSprite.Flip.Nothing, 0.5f, cardObjectList1);
            eventGuide.InitTouchAction();
            eventGuide.SetTouchNextStep(LandMarkPart.LandMarkMore, 2, EventTutoBalloonType.Center, m_goEquipList, new Vector3(0, -200, 0), MBText.event_landmark_show_step2_end, true, 0f, UIBasicSprite.Flip.Nothing, 0.5f, cardObjectList2, true);
        }
    }

	/// <summary>
	/// 건물 스킬 슬롯 아이템 존재여부 체크 후 스킬 슬롯 아이템 생성
	/// </summary>
	void _CreateSkillSlot()
	{
		// Both skill slots are created once and reused; later openings only refresh their data.
		if (null == m_skillIcon)
		{
			// 우측 스킬 슬롯
			GameObject goIcon = GameObject.Instantiate( m_goSkillIcon );
			goIcon.transform.parent = m_tfSkillRoot;
			goIcon.transform.localPosition = m_vecRightSkillIconPos;
			goIcon.transform.localScale = Vector3.one * m_fRightSkillIconScale;

			m_skillIcon = goIcon.GetComponent<FMShopSkillListItem>();
		}

		if (null == m_skillSlotInNotifySkillOn)
		{
			// 팝업 스킬 슬롯
			GameObject goSkillOn = GameObject.Instantiate( m_goSkillIcon );
			goSkillOn.transform.parent = m_goNotifySkillOn.transform;
			goSkillOn.transform.localPosition = m_vecSkillIconPos;
			goSkillOn.transform.localScale = Vector3.one * m_fSkillIconScale;

			m_skillSlotInNotifySkillOn = goSkillOn.GetComponent<FMShopSkillListItem>();
		}

		// 나라 코드에 등록된 스킬을 확인 해서 슬롯에 셋팅 ( UI에는 슬롯1개 만 표시 ) 
		List<FMNationSkillSlotSeverData> slotDataList = MBUserInfo.Instance.GetNationSkillSlotDataList( m_BuildingDeckBuff.NationCode );

		// Only the first slot with is_active == 1 is shown. If none is active, the right icon
		// keeps its previous data and no click handler is added.
		for (int i = 0; i < slotDataList.Count; i++)
		{
			// 열려 있는 슬롯을 발견
			if (slotDataList[i].is_active == 1)
			{
				// 스킬 장착 뷰
				if (slotDataList[i].my_nation_item_idx != 0)
				{
					FMNationSkillServerData data = MBUserInfo.Instance.GetNationSkillData( slotDataList[i].my_nation_item_idx );
					m_skillIcon.SetData_NoFlag( FMShopSkillListItem.eViewType.ViewType_Normal, data, null, false, m_fRightSkillIconScale );
					m_lbNoneSkill.gameObject.SetActive( false );
				}
					// 스킬 미장착 뷰
				else
				{
					m_skillIcon.SetData_NoFlag( FMShopSkillListItem.eViewType.ViewType_Plus, null, null, false, m_fRightSkillIconScale );
					m_lbNoneSkill.gameObject.SetActive( true );
				}

				m_skillIcon.AddOnClickEvent( this, "OnClickedSkillIcon" );
				m_skillIcon.SetWidgetDepth( BUILDINGINFO_SKILLICON_DEPTH );
				break;
			}
		}
	}

	/// <summary>
	/// 모든 건물 카드를 생성/갱신 한다.
	/// </summary>
	private void _CreateAllCard( MBUIBuildingDeck2 deckInfo )
	{
		// Clearing first keeps UpdateCardInfo from stacking duplicate items and equip entries on
		// rebuild.
		RemoveAllListItem();

		// 장착한 리스트
		{
			int nSize = deckInfo.buildingSlots.Count;
			MBCardFrame2 cardFrame;
			for (int i = 0; i < nSize; i++)
			{
				// 카드 슬롯은 최대 3개.
				if (i >= 3)
				{
					continue;
				}
				cardFrame = deckInfo.buildingSlots[i];
				EquipBuildingCard( cardFrame.m_infoCard, i ); // 장착 리스트
				if (null != cardFrame.m_infoCard)
				{
					m_listEquipCard.Add( cardFrame.m_infoCard );
				}
			}
		}

		// Equipped cards go into the inventory grid first and get the equipped mark, then the
		// building cards after them.
		int nEquipSize = m_listEquipCard.Count;
		int buildingCardSize = deckInfo.m_buildingCards.Count;
		int dontHaveCardSize = deckInfo.m_listDontHaveCard.Count;

		m_goInvenList.SetActive( true );
		m_goShopBtn.SetActive( false );

		// 장착 카드 리스트
		for (int i = 0; i < nEquipSize; i++)
		{
			CreateBuildingCardListItem( m_listEquipCard[i], true );
		}

		// 보유 및 미보유 카드
		for (int i = 0; i < buildingCardSize; i++)
		{
			CreateBuildingCardListItem( deckInfo.m_buildingCards[i], false );
		}

		// 생성 카운트
		int nDontHaveListItemCount = 0;
		// 미보유 카드(장착중인 카드는 미보유로 표시되지 않아야 한다.)(3가지 카드만 장착할 수 있다.)
		for (int i = 0; i < dontHaveCardSize; i++)
		{
			MBInfoCard element = deckInfo.m_listDontHaveCard[i];

			// 미보유 카드면서, 현재 장착되지 않은 카드만 표시.
			if ( false == isHaveCard( ref m_listEquipCard, element ) && 
				 false == isHaveCard( ref deckInfo.m_buildingCards, element ) )
			{
				CreateBuildingCardListItem( deckInfo.m_listDontHaveCard[i], false );
				nDontHaveListItemCount++;
			}
		}

		// 스크롤뷰 위치 갱신
		// 카드가 5개를 넘을 경우에만 스크롤 뷰 사용
		int nInvenSize = buildingCardSize + nEquipSize + nDontHaveListItemCount;
		if (nInvenSize > 5)
		{
			m_uiScrollView.transform.localPosition = new Vector3( 0, -251, 0 );
			#region 클리핑문제가 있어서 우선 소스 복구.
			UIPanel uiPanel = m_uiScrollView.transform.GetComponent<UIPanel>();
			if (null != uiPanel)
			{
				uiPanel.clipOffset = Vector2.zero;
			}
			#endregion
			m_uiScrollView.enabled = true;

			// 인벤토리 갱신
			m_uiScrollView.ResetPosition();

			m_uiScrollView.UpdatePosition();
			m_uiScrollView.UpdateScrollbars();
		}
		else
		{
			if (4 >= nInvenSize)
			{
				#region 클리핑문제가 있어서 우선 소스 복구.
				m_uiScrollView.transform.localPosition = new Vector3( 0, -251, 0 );
				UIPanel uiPanel = m_uiScrollView.transform.GetComponent<UIPanel>();
				if (null != uiPanel)
				{
					uiPanel.clipOffset = Vector2.zero;
				}
				#endregion
			}
			else
			{
				m_uiScrollView.transform.localPosition = new Vector3( -106, -251, 0 );
				UIPanel uiPanel = m_uiScrollView.transform.GetComponent<UIPanel>();
				if (null != uiPanel)
				{
					uiPanel.clipOffset = new Vector2( 100, 0 );
				}
			}

			// UIDrag 막아준다.
			// UIPanel 의 SpringPanel 도 꺼준다.
			m_uiScrollView.enabled = false;
			SpringPanel uiSpringPanel = m_uiScrollView.transform.GetComponent<SpringPanel>();
			if (null != uiSpringPanel)
			{
				uiSpringPanel.enabled = false;
			}
		}
	}

	/// <summary>
	/// Compares by m_nId only; a null entry in either list would throw.
	/// </summary>
	bool isHaveCard( ref List<MBInfoCard> listCard, MBInfoCard card)
	{
		for (int i = 0; i < listCard.Count; i++)
		{
			if (listCard[i].m_nId == card.m_nId)	
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 카드 정보 갱신
	/// </summary>
	public void UpdateCardInfo()
	{
		_CreateAllCard(m_BuildingDeckBuff);
	}

	/// <summary>
	/// 팝업 포지션 애니메이션
	/// </summary>
	void _OpenAction()
	{
		if (m_tsOpenAction)
		{
			m_tsOpenAction.ResetToBeginning();
			m_tsOpenAction.PlayForward();
		}
	}

	/// <summary>
	/// 팝업 닫기
	/// </summary>
	public void ClosePopup()
	{
		MBTopInfomation.Instance.SetType( MBTopInfomation.eType.kAddBuilding );

		gameObject.SetActive( false );

		RemoveAllListItem();
		// Closing also hides all skill notices so none are still showing when the popup opens
		// again.
		OnClickedSkillInfo_X();
	}

	void RemoveAllListItem()
	{
		int nListCount = m_listBuildingList.Count;
		for (int i = 0; i < nListCount; i++)
		{
			m_listBuildingList[i].RemoveListItem();
		}

		m_listBuildingList.Clear();
		m_listEquipCard.Clear();
	}

	//>>>>>>>>>>>>>>>> 버튼 메서드 [_BTN_]

	/// <summary>
	/// 닫기 버튼이 눌렸을 때
	/// </summary>
	public void OnCloseBtn()
	{		
		Close(true);
	}

	public void Close(bool openTuto)
	{
		// While the tutorial is running and LandMarkMore is not yet done, the close request is
		// ignored.
		if (isTuto && FMMenuTutorialData.Instance().GetLandMarkTutoState(LandMarkPart.LandMarkMore) == false) { return; }

		ClosePopup();

		MBSceneUIState	_curState = MBSceneManager.Instance().GetCurrentSceneState();
		// The shop tutorial on the land tab opens only when asked for and only in the card deck
		// scene.
		if( null != _curState && MB_SCENE._021_CARD_DECK == _curState.m_eScene && openTuto )
		{
			Scene021CardDeck	_curScene021 = _curState as Scene021CardDeck;

			if (null != _curScene021.m_landTab)
			{
				_curScene021.m_landTab.OpenShopTuto();
			}
		}		
	}

	/// <summary>
	/// 상점 버튼이 눌렸을 때
	/// </summary>
	public void OnShopBtn()
	{
		if (isTuto && FMMenuTutorialData.Instance().GetLandMarkTutoState(LandMarkPart.LandMarkMore) == false) { return; }
		ClosePopup();
		Scene400Store1.GoBuildingPackShop(true);
	}

	//<<<<<<<<<<<<<<<< 버튼 메서드 [_BTN_]


	//>>>>>>>>>>>>>>>> 리스트 관련 [_LIST_]
	/// <summary>
	/// 장착 카드 리스트 생성
	/// </summary>
	public void EquipBuildingCard( MBInfoCard infoCard, int nSlotIndex )
	{
		GameObject goListItem = MBUtil.LoadPrefabOrigTransform( MBResConst.UI_COMMON_PATH + "BuildingInven_ListItem", m_uiGridEquip.gameObject, true, 1 );
		// The suffix is the grid child count at creation time, so names number up in the order
		// items are made.
		goListItem.name = string.Format( "BuildingInven_ListItem{0}", m_uiGridEquip.GetChildList().Count );
		if (null == goListItem)
		{
			Debug.LogError( "MBUIBuildingInvenPopup::EquipBuildingCard(), null == goListItem" );
			return;
		}
		MBUIBuildingInvenListItem item = goListItem.GetComponent<MBUIBuildingInvenListItem>();

		m_listBuildingList.Add( item );

		// Equipped slots get a slot index and no equipped mark; inventory items get slot index -1.
		item.Create( infoCard, 0.45f, false, nSlotIndex );
		m_uiGridEquip.enabled = true;
	}

	/// <summary>
	/// 리스트 아이템 생성
	/// </summary>
	public void CreateBuildingCardListItem( MBInfoCard infoCard, bool bEquipCardMark )
	{
		GameObject goListItem = MBUtil.LoadPrefabOrigTransform( MBResConst.UI_COMMON_PATH + "BuildingInven_ListItem", m_uiGrid.gameObject, true, 1 );
		goListItem.name = string.Format( "BuildingInven_ListItem{0}", m_uiGrid.GetChildList().Count );
		if (null == goListItem)
		{
			Debug.LogError( "MBUIBuildingInvenPopup::CreateBuildingCardListItem(), null == goListItem" );
			return;
		}
		MBUIBuildingInvenListItem item = goListItem.GetComponent<MBUIBuildingInvenListItem>();

		m_listBuildingList.Add( item );

		item.Create( infoCard, 0.38f, bEquipCardMark, -1 );
		m_uiGrid.enabled = true;
	}
	//<<<<<<<<<<<<<<<< 리스트 관련 [_LIST_]

	public void ClickedToolTip()
	{
		m_toolTip.SetActive( !m_toolTip.activeInHierarchy );
	}

    /// <summary>
    /// 사면서 카드 정보 갱신, 신규 카드 여부 갱신 및 업데이트
    /// </summary>
    public void UpdateHaveCard()
    {
        UpdateCardInfo();
        // The list is rebuilt before the deck is told to update its cards.
        m_BuildingDeckBuff.UpdateCard(false);
    }
  
    //---------------------------------------------------------------------------------------------------
    #region [NationSkill(1.2.8)]

    #region 메서드/우측 스킬 슬롯 액션 [_ACT_]

    public void OnClickedSkillIcon()
    {
        FMShopSkillListItem clickedSkillItem = m_skillIcon;

        // 스킬이 장착 되어 있을때는 스킬 정보 확인 / 해제를 노출
        if (clickedSkillItem.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Normal)
        {
            // 잠금 해제 혹은 잠금이 보여지고 있을때는 꺼버리고
            if (m_goNotifySkillOn.activeInHierarchy == false)
            {
                m_goNotifySkillOn.SetActive(true);
                m_goNotifySkillAdd.SetActive(false);
                m_goNotifySkillLock.SetActive(false);

                //!< 내려가는 것 때문에 어쩔 수 없이 슬롯 아래에 있는 노드의 위치를 잡아 주었다.
                m_goNotifySkillOn.transform.position = clickedSkillItem.transform.position;
                m_goNotifySkillOn.transform.localPosition += Vector3.left * 85;

                // 스킬 정보 셋팅
                FMNationSkillDesignData SkillData = MBDesignData.GetNationSkillData( clickedSkillItem.GetSkillData().id );
                m_lbSkillName.text = SkillData.name;

                // The skill percent comes from variety, grade and level and is put into the
                // description's {0}.
                int skillPct = MBDesignData.GetSkillActivePctData( SkillData.skill_variety, clickedSkillItem.GetSkillData().grade, clickedSkillItem.GetSkillData().level );
                m_lbSkillDesc.text = string.Format( SkillData.description, skillPct );
                
                // 스킬 아이템 셋팅
                m_skillSlotInNotifySkillOn.SetData_NoFlag( FMShopSkillListItem.eViewType.ViewType_Normal, clickedSkillItem.GetSkillData(), null, false, m_fSkillIconScale );
            }
            // 보여지고 있다면 꺼 버리고
            else
            {
                m_goNotifySkillOn.SetActive( false );
                m_goNotifySkillAdd.SetActive( false );
                m_goNotifySkillLock.SetActive( false );
            }
        }
        // 장착 허용된 슬롯이 비어 있을 때
        else if (clickedSkillItem.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Empty)
        {
            // 잠금 or 스킬 정보창 끄기
            m_goNotifySkillOn.SetActive( false );
            m_goNotifySkillAdd.SetActive( false );
            m_goNotifySkillLock.SetActive( false );
        }
        // 슬롯 개방은 되었지만 스킬이 장착 안 된 경우
        else if (clickedSkillItem.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Plus)
        {
            if (m_goNotifySkillAdd.activeInHierarchy == false)
            {
                m_goNotifySkillOn.SetActive( false );
                m_goNotifySkillAdd.SetActive( true );
                m_goNotifySkillLock.SetActive( false );

                m_goNotifySkillAdd.transform.position = clickedSkillItem.transform.position;
                m_goNotifySkillAdd.transform.localPosition += Vector3.left * 85;
            }
            else
            {
                m_goNotifySkillOn.SetActive( false );
                m_goNotifySkillAdd.SetActive( false );
                m_goNotifySkillLock.SetActive( false );
            }
        }
        // 슬롯 개방이 안 된경우
        else if (clickedSkillItem.GetViewType() == FMShopSkillListItem.eViewType.ViewType_Lock)
        {
            if (m_goNotifySkillLock.activeInHierarchy == false)
            {
                m_goNotifySkillOn.SetActive( false );
                m_goNotifySkillAdd.SetActive( false );
                m_goNotifySkillLock.SetActive( true );

                m_goNotifySkillLock.transform.position = clickedSkillItem.transform.position;
                m_goNotifySkillLock.transform.localPosition += Vector3.left * 85;

                if(clickedSkillItem.GetSkillData() != null)
                {  
                    FMNationSkillSlotSeverData skillSlotData = MBUserInfo.Instance.GetNationSkillSlotData( clickedSkillItem.GetSkillData().my_nation_item_idx );
	                            
                    // 이벤트로 잠금된 슬롯인지 추후 미션으로 잠금된 슬롯이 풀리는 경우를 대비해 분기를 나눔
                    if (skillSlotData.is_active == 0)
                    {
                        m_lbLockSkillDesc.text = "비공개 스킬슬롯 입니다.";                        
                    }
                    else
                    {
                        m_lbLockSkillDesc.text = string.Format("잠김 미션아이디: {0}", skillSlotData.mission_id);                        
                    }
                }
                else
                {
                    m_lbLockSkillDesc.text = "비공개 스킬슬롯 입니다.";
                }

            }
            else
            {
                m_goNotifySkillOn.SetActive( false );
                m_goNotifySkillAdd.SetActive( false );
                m_goNotifySkillLock.SetActive( false );
            }
        }
    }

    // X 버튼을 누르면 스킬 팝업들을 모두 꺼 버린다.
    public void OnClickedSkillInfo_X()
    {
        m_goNotifySkillOn.SetActive( false );
        m_goNotifySkillAdd.SetActive( false );
        m_goNotifySkillLock.SetActive( false );
    }

    // 스킬 관리로 넘어간다.
    public void OnClickedSkillManage()
    {
		// 씬 이동에 나라 정보를 알려주지 못해서 정적 변수로 넘긴다.
		if (m_BuildingDeckBuff != null)
		{
			Debug.Log("씬 이동전에 선택된 나라 정보 저장: " + m_BuildingDeckBuff.NationCode.ToString());
			Scene300SkillManage.SELECT_NATION_CALL = m_BuildingDeckBuff.NationCode;	
		}

		// With one scene or none on the stack the scene is replaced; otherwise the change goes
		// through TopChangeScene.
		if (MBSceneManager.Instance().m_lScene.Count <= 1)
		{
			MBSceneManager.Instance().ChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE, null);	
		}
		else
		{
			MBSceneManager.Instance().TopChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE, null);
		}
	}

    #endregion

    #endregion
    //---------------------------------------------------------------------------------------------------
}
