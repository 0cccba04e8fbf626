/*
 * Runs the character management screen, which has three tabs: tab 0 shows an owned card and lets
 * the player equip it, tab 1 levels a main card up with chosen material cards, and tab 2 grades a
 * main card up with at most three materials. Card taps enter through ClickedCharacter, which calls
 * SelectMainSelection or SelectSubSelection; both end in RefreshUserCharacterElement, which
 * rebuilds the filtered, sorted m_listCharacter that UpdateScrollElement draws one grid row at a
 * time. Level-up and grade-up confirm the gold price, save the equipped card to the server if it
 * changed, send the request, then play effect coroutines; while that runs, request flags and
 * disabled touch hold off the back key and further taps. Start launches two coroutines: one counts
 * material timers down every second, and one polls the friends level-up event every five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake must run before Start and before any click handler, because those use the components that
/// Awake looks up by child path.
/// </summary>
public class Scene100CharacterManageNew : MBSceneUIState
{
	/// <summary>
	/// Cap on level-up materials. ClickedCharacter adds a material only while the count is below
	/// this value, and it also passes the value to CanPickLevelUpSlot.
	/// </summary>
	public const int SUB_CARD_GROWTHUP_NUMBER_MAX = 100;

	public const int SUB_CARD_MIX_NUMBER_MAX = 1;

	//여러 씬에서 캐릭터가 필요해 static으로 정의.
	public static Scene100CharacterManageNew m_scene100Char = null;

	[HeaderAttribute("[Scene100CharacterManageNew]")] [SerializeField]
	UIWidget 				m_frame 		= null;
	
	/// <summary>
	/// Parent object for the equip event popup in OnClickedEquip; when it is null, that popup is
	/// skipped.
	/// </summary>
	public GameObject m_root;

	public Camera CollectionCharCam;
	
	/// <summary>
	/// Must be assigned in the inspector, because Awake, Start, OpenToolTip and OnClickedTab use it
	/// without a null check.
	/// </summary>
	[SerializeField]
	GameObject				m_helpTooltip = null;
	/// <summary>
	/// Taken from the tooltip's Scroll child in Awake. It stays null when that child is missing,
	/// and then m_gridTooltip also stays null and the tooltip has no rows.
	/// </summary>
	UIScrollView			m_scrollViewTooltip;
	MBGridOptimized			m_gridTooltip		= null;

	/// <summary>
	/// The main card: in tab 0 the card shown in the info view, in tabs 1 and 2 the card being
	/// upgraded. Null means no card is selected, and many handlers return early in that case.
	/// </summary>
	[HideInInspector]
	MBInfoCharacterData 	m_charMainSelection = null;

	/// <summary>
	/// The cards the grid shows now, already filtered by tab and sorted. Grid row i draws
	/// m_listCharacter[i], so the grid element count must be kept equal to this list's count.
	/// </summary>
	[HideInInspector]
	public List<MBInfoCharacterData> 	m_listCharacter 	= new List<MBInfoCharacterData>();
	
	/// <summary>
	/// Material cards chosen for the main card. It is cleared on every tab switch, on reset, and
	/// when an upgrade effect finishes.
	/// </summary>
	private   List<MBInfoCharacterData> m_charSubSelections = new List<MBInfoCharacterData>();
	public List<MBInfoCharacterData> ChaSubSelection
	{
		get { return this.m_charSubSelections; }
	}

	/// <summary>
	/// Its SelectIndex drives the branching across this class: 0 is info, 1 is level-up, 2 is
	/// grade-up.
	/// </summary>
	private MBUiTab 				m_tab				= null;
	/// <summary>
	/// The tab shown before the current one, or -1 before the first OnClickedTab. It tells
	/// OnClickedTab which panel's materials to clear on a switch.
	/// </summary>
	int								m_beforeSelectTabIdx= -1;
	MBCharacterInfoTapNew 			m_characterInfo		= null;
	MBLevelUpPopupNew 				m_levelup			= null;
	MBGradeUpPopupNew 				m_gradeup			= null;

	[HideInInspector]
	UIScrollView			m_scrollView 		= null;
	[HideInInspector]
	MBGridOptimized			m_gridCards 		= null;

	UILabel m_labelInvenCnt = null;

	/// <summary>
	/// Set whenever the equipped card changes locally. SyncUsingCardIfNeeded saves the deck to the
	/// server and clears this flag only when the save succeeds.
	/// </summary>
	bool 	m_isCardUsingNeedToSync = false;
	public	bool	IsCardUsingNeedToSync
	{
		get{ return m_isCardUsingNeedToSync; }
		set{ m_isCardUsingNeedToSync = value; }
	}
	
	public MBInfoCharacterData 	CharMainSelection
	{
		get{ return m_charMainSelection; }
		set{ m_charMainSelection = value; }
	}
	
	public UITexture	m_BGTexure = null;
	
	/// <summary>
	/// Plays the shop icon animation in OnClickedShop and also anchors the last step of the friends
	/// tutorial.
	/// </summary>
	public Animator		m_shopAni;

	// 튜토리얼 용
	[HeaderAttribute("[튜토리얼 용]")]
	public GameObject   m_StatGauge;
	public GameObject   m_friendMissionBT;
	public GameObject   m_tabLevelUp;
	public GameObject   m_tabGradeUp;
	public GameObject	m_objTutoCollection;

	public MBUiTab	m_sortTab;

	/// <summary>
	/// OnClickedTab turns on the first button only in tab 0 and the second button in the other
	/// tabs.
	/// </summary>
	GameObject m_saleFriendsBT_On;
	GameObject m_saleFriendsBT_Off;

	public MBCharacterInfoTapNew GetCharacterView()
	{
		return this.m_characterInfo;
	}


	void Awake()
	{
		// Each panel, the grid, the inventory counter and both sale buttons are found by fixed
		// child paths under UIRoot. A renamed child makes Find return null and the next call
		// throws, so prefab changes need matching path edits here.
		Transform uiTrans = this.transform.Find("UIRoot");
		//Tab Info
		m_characterInfo = uiTrans.Find("Tab0_NewCharacterInfo").GetComponent<MBCharacterInfoTapNew>();
		m_levelup		= uiTrans.Find("Tab1_NewLevelup").GetComponent<MBLevelUpPopupNew>();
		m_gradeup		= uiTrans.Find("Tab2_NewGradeup").GetComponent<MBGradeUpPopupNew>();

		m_gridCards		= uiTrans.Find("Inven/ScrollView/Grid").GetComponent<MBGridOptimized>();
		m_scrollView	= uiTrans.Find("Inven/ScrollView").GetComponent<UIScrollView>();
		m_labelInvenCnt	= uiTrans.Find("Inven/ButtonAddInven/Text").GetComponent<UILabel>();

		m_tab			= uiTrans.Find("Tab/TabElement").GetComponent<MBUiTab>();
		
		m_saleFriendsBT_On  = uiTrans.Find("Inven/ButtonSaleFriends").gameObject;
		m_saleFriendsBT_Off = uiTrans.Find("Inven/ButtonSaleFriends_off").gameObject;
		
		// The tooltip list parts are optional: each lookup is guarded, so a prefab without Scroll
		// or grid still loads.
		if (m_helpTooltip.transform.Find("Scroll") != null)
		{
			m_scrollViewTooltip = m_helpTooltip.transform.Find("Scroll").GetComponent<UIScrollView>();
		}
		
		if (m_scrollViewTooltip != null && m_scrollViewTooltip.transform.Find("grid_1.5.1") != null)
		{
			// Hides the child named grid_1.5.1 so that only the grid child, which OpenToolTip
			// fills, is shown.
			m_scrollViewTooltip.transform.Find("grid_1.5.1").gameObject.SetActive(false);	
		}
		
		if (m_scrollViewTooltip != null && m_scrollViewTooltip.transform.Find("grid") != null)
		{
			m_gridTooltip  = m_scrollViewTooltip.transform.Find("grid").GetComponent<MBGridOptimized>();
		}
		
		if (m_gridTooltip != null)
		{
			m_gridTooltip.gameObject.SetActive(true);
			m_gridTooltip.enabled = true;
			// Each tooltip row is filled by UpdateTooltipElement with the row index into
			// optionTooltip.
			m_gridTooltip.OnElementUpdate = UpdateTooltipElement;
		}
		
		// The ratio is divided by 1.7777778 (16:9) and rounded to two decimals through a string
		// round trip. For example, 0.996 becomes "1.00", so it no longer counts as below 1. A
		// result below 1 moves the tooltip and its children to layer 5; any other result moves
		// them to layer 11.
		float ratio = MBCameraScale.ReverseAspectRatio/1.7777778f;
		string strRatio = string.Format("{0:f2}", ratio);
		ratio = float.Parse(strRatio);
		
		int tooltipLayer = ratio < 1 ? 5 : 11;
		
		MBUtil.SetLayerIncludeChild(m_helpTooltip, tooltipLayer);
		
		// Stores this instance in the static field so that other code can reach this screen.
		m_scene100Char = this;
	}

	/// <summary>
	/// Stat ids shown in the tooltip, in row order. OpenToolTip fills it and UpdateTooltipElement
	/// reads it by row index.
	/// </summary>
	private List<int> optionTooltip = new List<int>();
	/// <summary>
	/// Maps a stat id to its line count when its description has two or more lines. In OpenToolTip,
	/// each line after the first adds 38 to that row's height.
	/// </summary>
	private Dictionary<int, int> longLineTooltip = new Dictionary<int, int>();
	
	protected override void Start()
	{
		// Runs after Awake. It hides the lobby, starts the coroutines, fills the counter, hooks
		// the grid and opens the tab that a pending mission link asks for.
		base.Start();

		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.DisableLobby();
		}
		
		MBTopInfomation.Instance.MoveContentsScene (true);

		// CoCheckEvent loops only while m_isEvent is true, so the flag must be set before the
		// coroutine starts; if it is false, the coroutine ends at once.
		m_isEvent = FMDayEvent.IsAvalibleFriendsLvUpEvent();

		m_coEventCheck = StartCoroutine(CoCheckEvent());
		m_materialTimerCorutine = StartCoroutine(CoMaterialTimer());

		// Shows owned cards over capacity, where capacity is purchased slots plus
		// CHARACTER_DECK_COUNT. For example, 12 cards with 20 slots and a deck count of 10 reads
		// 12/30, with the first number colored.
		m_labelInvenCnt.text = string.Format("[ffe400]{0}[-]/{1}", MBUserInfo.Instance.listCharacter.Count, 
		                                     (MBUserInfo.Instance.m_nCharacterSlotNumber + MBConst.CHARACTER_DECK_COUNT));

		// Sort tab 1 means grade ascending in OnClickedSortingTab.
		m_sortTab.Set (1, false);

		// Must be hooked before SetTab below, because SetTab fills the grid and every row is drawn
		// through this callback.
		m_gridCards.OnElementUpdate = UpdateScrollElement;
		
		MBLandData.LoadLandData();
		
		int tabIndex = 0;
		
		// Takes the first pending mission link whose flag is true: FriendGacha opens the shop, and
		// the three friend links pick tab 0, 1 or 2. The entry is removed and the loop breaks at
		// once, because changing a Dictionary during foreach throws on the next step.
		foreach (var data in MBGlobal.Instance().m_dicMissionLink)
		{
			if (data.Key == MissionSceneLink.FriendGacha)
			{
				if (data.Value)
				{
					OnClickedShop();
					MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.FriendGacha);
					break;
				}
			}
			else if (data.Key == MissionSceneLink.Frineds)
			{
				if (data.Value)
				{
					tabIndex = 0;
					MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.Frineds);
					break;
				}
			}

			else if (data.Key == MissionSceneLink.FrinedsEnhancement)
			{
				if (data.Value)
				{
					tabIndex = 1;
					MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.FrinedsEnhancement);
					break;
				}
			}

			else if (data.Key == MissionSceneLink.FrinedsSynthesis)
			{
				if (data.Value)
				{
					tabIndex = 2;
					MBGlobal.Instance().m_dicMissionLink.Remove(MissionSceneLink.FrinedsSynthesis);
					break;
				}
			}
		}
		//* 수정 [계정초기화 후 튜토리얼 진행시, 무조건 0으로 이동 하는 이슈]
		if (!FMMenuTutorialData.Instance().GetLandMarkTutoState (CharacterPart.CharacterScene) && tabIndex == 0)
			MBGlobal.Instance().m_dicMissionLink.Clear();
		
		// Before this call, when this scene's landmark tutorial is not done and tab 0 was chosen,
		// every pending mission link is cleared. The chosen tab then opens with no preset main
		// card.
		SetTab( tabIndex, null );

		//스카이박스 배경 비율에 따른 width 보정
		float ratio_Hieght = (float)Screen.height / (float)Screen.width;
		// Scales the background to the screen. If height/width is below 0.5625, the current scale
		// is multiplied by 0.5625 / ratio; for example, 2400x1080 gives 0.45 and a factor of 1.25.
		// Otherwise, if width/height is below 1.7, the scale is set outright to 1 + (1.7 − ratio);
		// for example, 4:3 gives about 1.367.
		if (ratio_Hieght < 0.5625f)
		{
			//9 : 16 비율이상의 화면비
			// (9/16) / ratio_Hieght
			Vector3 tmp = m_BGTexure.transform.localScale;
			tmp*= 0.5625f / ratio_Hieght;
			m_BGTexure.transform.localScale = tmp;
		}
		else
		{
			float ratio_width = (float)Screen.width / (float)Screen.height;
			if(ratio_width < 1.7f)
			{
				//16 : 9 비율이상의 화면비
				m_BGTexure.transform.localScale = Vector3.one*(1+(1.7f-ratio_width));
			}
		}
		// Starts the menu music only when another track is playing, so coming back with the same
		// music does not restart it.
		if(MBSoundManager.Instance().CurPlayBGMSoundName!="BGM_main_menu")
			MBSoundManager.Instance().PlayBGMInitailSound("BGM_main_menu");   

		// The tooltip starts hidden; OpenToolTip toggles it.
		m_helpTooltip.SetActive(false);
	}

	public void UpdateTooltipElement(int index, int type, GameObject obj)
	{
		// Fills one tooltip row. The child named txt2 (any letter case) gets the stat text and
		// txt1 gets the stat content text for optionTooltip[index]. An index past the list's end
		// leaves the row unchanged.
		if( obj == null ) return;
		
		if (optionTooltip == null || optionTooltip.Count <= index)
		{
			return;
		}
		
		for (int i = 0; i < obj.transform.childCount; i++)
		{
			Transform child = obj.transform.GetChild(i);
			if (child == null)
				continue;
			
			if (child.name.ToLower() == "txt2")
			{
				string statText = MBUtil.GetCharacterStatText((MB_CHARACTER_STAT)optionTooltip[index]);
				MBUtil.SetTextLabel(child.gameObject, statText);
			}
			
			if (child.name.ToLower() == "txt1")
			{
				string statText = MBUtil.GetCharacterStatContentText((MB_CHARACTER_STAT)optionTooltip[index]);
				
				MBUtil.SetTextLabel(child.gameObject, statText);
				
			}

		}
	}
	
	public void OnClickedOpenSalePopup()
	{
		// With no sellable friend cards, shows an auto-closing message; otherwise opens the sale
		// selection popup under this screen's transform.
		if (MBUserInfo.Instance.GetSaleFriendsList ().Count < 1)
		{
			//초과된 친구카드가 없음
			MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose("", MBText.character_sell_text_empty, true, 1.0f);
		}else
		{
			//판매 카드 선택 팝업
			MBUIStateManager.Instance.PushPopupSaleFriendsPopup(gameObject.transform);
		}
	}


	public override void OnClickedBackKey ()
	{
		// Back key order: during the friends tutorial, ask to quit the app; while a level-up or
		// grade-up is in flight, ignore the key; if a level-up subpopup is open, close it; only
		// after all of these does the base class handle the key.
		if (MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.FriendsScene)
		{
			//quit popup
			MBBasicBtn2Popup q = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
			// Raises the quit popup's panel depth and sorting order so it draws over the rest of
			// the screen.
			q.transform.gameObject.GetComponent<UIPanel> ().depth = 5000;
			q.transform.gameObject.GetComponent<UIPanel> ().sortingOrder = 12;
			q.m_onBtn0 = () =>
			{
				Application.Quit();
			};
			return;
		}


		if( isReqCharacterGradeUp || isReqCharacterLevelUp )
		{
			return;
		}		

		if (m_levelup.IsOpenPopup ())
		{
			m_levelup.CloseAllPopup ();
			return;
		}

		base.OnClickedBackKey ();
	}
	
	void OnDisable()
	{
		//[카드 승급]이펙트가 마무리되지 않아 입력 정지되는 이슈
		MBTopInfomation.Instance.EnableTouch(true);

		MBTopInfomation.Instance.MoveContentsScene (false);
		
		Scene010MainMenu scene010MainMenu = MBUtil.GetScene010MainMenu();
		if (scene010MainMenu != null)
		{
			scene010MainMenu.RankingObj.SetActive(true);
			scene010MainMenu.EnableLobby();
		}
	}

	void UpdateScrollElement(int index, int type, GameObject obj)	// 리스트(Scroll) 갱신 함수
	{
		// Grid row callback. Type 0 rows are cards indexed into m_listCharacter. Type 2 is the
		// slot expansion row, which shows the current slot count and the count after one purchase.
		if( obj == null ) return;

		MBUserInfo	userInfo = MBUserInfo.Instance;

		switch( type )
		{
			case 0:	// 리스트 갱신 함수 : [type == 0]
			{
				CharacterIcon 	characterIcon	= obj.GetComponent<CharacterIcon>();
				MBInfoCharacterData			characterInfo	= m_listCharacter[index];


				characterIcon.SetCharacterInScroll(characterInfo);
				characterIcon.InfoIndex	= index;
				
				// 카드 클릭
				UIButton	button		= obj.GetComponent<UIButton>();
				// EventDelegate.Set replaces earlier handlers, so a reused row object calls only
				// the current icon's click handler.
				EventDelegate.Set(button.onClick,
				                  new EventDelegate.Callback(obj.GetComponent<CharacterIcon>().OnClickedCharacter));

				//New 태그 설정
				characterIcon.SetNewTag( (userInfo.usingCharacter != characterInfo) && characterInfo.isNewTag );

				//TabStatus
				switch(m_tab.SelectIndex)
				{
					// Tab 0: with nothing selected, every card is UNTOUCH; otherwise the selected
					// card is MAIN and all others are NONE.
					case 0:
					{
						if( m_charMainSelection == null )
						{
							characterIcon.SetState(CARDFRAME_STATE.UNTOUCH);
						}
						else if( m_charMainSelection == characterInfo )
						{
							characterIcon.SetState(CARDFRAME_STATE.MAIN);
						}
						else
						{
							characterIcon.SetState(CARDFRAME_STATE.NONE);
						}
						break;
					}

					// Tab 1: the main card is MAIN, chosen materials are SUB_SELECT, and every
					// other card is SUB.
					case 1:
					{
						if( m_charMainSelection == characterInfo )
						{
							characterIcon.SetState(CARDFRAME_STATE.MAIN);
						}
						else if( m_charSubSelections.Contains(characterInfo) == true )
						{
							characterIcon.SetState(CARDFRAME_STATE.SUB_SELECT);
						}
						else
						{
							characterIcon.SetState(CARDFRAME_STATE.SUB);
						}

						break;
					}
					// Tab 2: once a main card exists, cards of another grade are UNTOUCH. The
					// grade test runs before the MAIN test; the main card matches its own grade,
					// so it still reaches MAIN.
					case 2:
					{
						if( m_charMainSelection == null )
						{
							characterIcon.SetState(CARDFRAME_STATE.NONE);
						}
						else if( m_charMainSelection.GetCharacterData().m_eGrade != characterInfo.GetCharacterData().m_eGrade )
						{
							characterIcon.SetState(CARDFRAME_STATE.UNTOUCH);
						}
						else if( m_charMainSelection == characterInfo )
						{
							characterIcon.SetState(CARDFRAME_STATE.MAIN);
						}
						else if( m_charSubSelections.Contains(characterInfo) == true )
						{
							characterIcon.SetState(CARDFRAME_STATE.SUB_SELECT);
						}
						else
						{
							characterIcon.SetState(CARDFRAME_STATE.NONE);
						}
						break;
					}
				}
				break;

			}
			case 2:
			{
				UILabel 	slotCount 		= obj.GetComponent<MBUIBinder>().GetUI(0).GetComponent<UILabel>();
				UILabel 	text 			= obj.GetComponent<MBUIBinder>().GetUI(1).GetComponent<UILabel>();

				MBShopItem item = MBGlobal.Instance().CharInvenItem(0);

				// item.nCount is the number of slots one purchase adds, shown as current→after;
				// for example, 20 slots with nCount 5 shows (20→25). At or above
				// characterInvenCntMax, only the current count is shown.
				if (userInfo.m_nCharacterSlotNumber >= MBDesignData.characterInvenCntMax)
				{
					text.text = MBText.carddeck_card_slot_max;
					slotCount.text = string.Format("({0})", userInfo.m_nCharacterSlotNumber);
				}
				else
				{
					text.text = MBText.carddeck_card_slot_add;
					slotCount.text = string.Format("({0}→{1})", userInfo.m_nCharacterSlotNumber, userInfo.m_nCharacterSlotNumber + item.nCount);
				}

				break;
			}
		}
	}

	
	public void OpenToolTip(GameObject target)
	{
		// Only when opening, the tooltip is placed at the target's position, then moved 60 units
		// right and to z -500 so it sits beside the target and in front.
		if (!m_helpTooltip.activeInHierarchy && target != null)
		{
			m_helpTooltip.transform.position = target.transform.position;
			Vector3 localPos = m_helpTooltip.transform.localPosition;
			m_helpTooltip.transform.localPosition = new Vector3(localPos.x + 60.0f, localPos.y, -500);
		}
		
		// Each call flips visibility. The list below is rebuilt only when the tooltip has just
		// been shown.
		m_helpTooltip.SetActive(!m_helpTooltip.activeInHierarchy);
		
		if (m_helpTooltip.activeInHierarchy)
		{
			optionTooltip.Clear();
			longLineTooltip.Clear();
			
			// With no skill_tooltip option data, a fixed built-in order is used. With the data,
			// the ids are read from its comma-separated character entry.
			KakaoOptionParam data = MBUtil.GetKakaoParams(eKaKaoEventType.skill_tooltip);
			
			if (data == null)
			{
				// Built-in row order; of these ids, only 9 gets a line count, marking its row as
				// two lines.
				optionTooltip.Add(11);
				optionTooltip.Add(9);
				optionTooltip.Add(14);
				optionTooltip.Add(12);
				optionTooltip.Add(5);
				optionTooltip.Add(13);
				optionTooltip.Add(2);
				optionTooltip.Add(1);
				optionTooltip.Add(3);
				optionTooltip.Add(4);
				optionTooltip.Add(6);
				optionTooltip.Add(7);
				optionTooltip.Add(10);
				optionTooltip.Add(8);
				optionTooltip.Add(15);
				
				//스탯 설명이 2줄 이상 될 경우 리스트에 시물레이션 해줌.
				longLineTooltip.Add(9, 2);
			}
			else if (data.mapData.ContainsKey("character"))
			{
				string[] optionArray = data.mapData["character"].Split(',');

				for (int i = 0; i < optionArray.Length; i++)
				{
					int nOption = System.Convert.ToInt32(optionArray[i]);

					// Repeated ids in the option string are skipped, so each stat appears once;
					// for example, "3,3,5" yields rows 3 and 5.
					if ( optionTooltip.Contains(nOption) == false )
					{
						optionTooltip.Add(nOption);

						string statText = MBUtil.GetCharacterStatContentText((MB_CHARACTER_STAT)nOption);

						// Descriptions mark breaks with the two characters backslash and n, not a
						// newline character. Splitting on that text counts lines: a description
						// with three parts gives 3, so its row gets (3 − 1) × 38 = 76 extra
						// height.
						string[] lineArray = statText.Split(new string[] { "\\n" }, System.StringSplitOptions.None);

						if (lineArray.Length >= 2)
						{
							if (longLineTooltip.ContainsKey(nOption) == true)
							{
								longLineTooltip[nOption] = lineArray.Length;
							}
							else
							{
								longLineTooltip.Add(nOption, lineArray.Length);
							}
						}
					}
				}
			}
			
			// When option data exists without a character entry, optionTooltip stays empty and the
			// grid is only emptied.
			if (m_gridTooltip != null)
			{
				m_gridTooltip.RemoveAll();
				
				for (int index = 0; index < optionTooltip.Count; index++)
				{
			    	float offsetLong = 0.0f;

		    		// The extra height is (lines − 1) × 38. Ids with no entry get 0, and the
		    		// result is clamped so it is never negative.
		    		if (longLineTooltip.ContainsKey(optionTooltip[index]) == true)
		    			offsetLong = (longLineTooltip[optionTooltip[index]] - 1) * 38;	

		    		if (offsetLong < 0.0f)
		    			offsetLong = 0.0f;
			    		
					// Reuses a grid element at this index when one exists and otherwise inserts
					// one. RefreshScrollElement then redraws all rows.
					if (index < m_gridTooltip.Elements.Count)
					{
						m_gridTooltip.SetObject(index, 0, -1, offsetLong);
					}
					else
					{
						m_gridTooltip.InsertObject(index, 0, true, offsetLong);
					}
				}
				m_gridTooltip.RefreshScrollElement();
			}
		}

	}

	public void ResetScrollPosition()
	{
		if (m_scrollView != null)
		{
			// Scrolls back to the start, then enables the scroll view only when its content
			// overflows horizontally, so a short list cannot be dragged.
			m_scrollView.ResetPosition();
						
			// 드래그 할 수 없는 상태이면(요소 개수가 적으면) 이펙트 중지
			m_scrollView.UpdatePosition();
			m_scrollView.enabled = m_scrollView.shouldMoveHorizontally;
		}
	}

	public void RefreshUserCharacterElement()	// 카드 리스트 새로 갱신
	{
		// Scroll position is reset only when tab 1 or 2 is built without a main card. Tab 0 and
		// any list built with a main card keep the current position.
		bool	reset	= true;
		
		m_listCharacter.Clear();
		
		//TabStatus&SortingList
		switch(m_tab.SelectIndex)
		{
			case 0:	// 보유 탭
			{
				m_listCharacter.AddRange( MBUserInfo.Instance.listCharacter );
				reset	= false;
				break;
			}

			case 1:	// 강화탭
			{
				// Tab 1 with no main card lists every owned card; once a main card exists, locked
				// cards (m_isLockMaterial == 1) are left out.
				if( m_charMainSelection == null )
				{
					m_listCharacter.AddRange(MBUserInfo.Instance.listCharacter);
				}
				else
				{
					reset	= false;
					
					foreach( MBInfoCharacterData charInfo in MBUserInfo.Instance.listCharacter )
					{
						if(charInfo.m_isLockMaterial == 1)
							continue;

						if( m_charMainSelection == null )
						{
							// 강화메인이 없을때는 등급대비 합 계산이 안됨
						}
						else
						{
							m_listCharacter.Add(charInfo);
						}
					}
				}
				break;
			}
			
			case 2:	// 승급탭
			{
				// Tab 2 leaves out material-type cards (MaterialType above 0). With a main card,
				// it also drops locked cards and keeps only cards that CanGradeUpMaterial accepts
				// for the main card's grade, plus the equipped card.
				if( m_charMainSelection == null )
				{
					for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; i++)
					{
						MBInfoCharacterData charInfo = MBUserInfo.Instance.listCharacter [i];
						if( charInfo.MaterialType > 0 )	continue;
						m_listCharacter.Add( charInfo );
					}
				}
				else
				{
					reset	= false;
					
					foreach( MBInfoCharacterData charInfo in MBUserInfo.Instance.listCharacter )
					{
						if(charInfo.m_isLockMaterial == 1)
							continue;
						
						if( charInfo.MaterialType > 0 )
						{
							continue;
						}
						
						if( charInfo.CanGradeUpMaterial(m_charMainSelection.GetCharacterData().m_eGrade)
						    || charInfo == MBUserInfo.Instance.usingCharacter )
						{
							m_listCharacter.Add(charInfo);
						}
					}
				}
				break;
			}
		}
		
		// Trims extra grid elements from the end, then overwrites or appends, so the grid holds
		// exactly one type 0 element per listed card. For example, 10 elements and 7 cards removes
		// indexes 9, 8 and 7.
		for (int i = m_gridCards.Elements.Count-1; i >= m_listCharacter.Count; i--)
		{
			m_gridCards.RemoveObject(i);
		}
		
		MBUserInfo userInfo = MBUserInfo.Instance;
		for (int i = 0; i < m_listCharacter.Count; i++)
		{
			if (i < m_gridCards.Elements.Count)
			{
				m_gridCards.SetObject(i, 0);	
			}
			else
			{
				m_gridCards.InsertObject(i, 0, false);
			}
		}
		m_gridCards.resetPosAll();
		// The list is first sorted by grade ascending, then OnClickedSortingTab re-sorts it by the
		// chosen sort tab and redraws the rows.
		m_listCharacter.Sort(MBSort.SortByGradeAscending);
		OnClickedSortingTab( m_sortTab );

		//캐릭터 리스트 아이콘 갱신.
		m_labelInvenCnt.text = String.Format("[ffe400]{0}[-]/{1}", MBUserInfo.Instance.listCharacter.Count, 
		                                     (MBUserInfo.Instance.m_nCharacterSlotNumber + MBConst.CHARACTER_DECK_COUNT));

		//Reset Scroll
		if( reset == true )
		{
			ResetScrollPosition();
		}
	}

	public void SelectMainSelection( MBInfoCharacterData objInfo = null, bool isUpStat = false )
	{
		//new tag bug : 기존에 선택된 상태에서 보유 캐릭터에서 다시 터치한 경우 메인 캐릭터 해제 이수 수정
		MBInfoCharacterData prevChar = m_charMainSelection;
		m_charMainSelection = objInfo;
		
		switch(m_tab.SelectIndex)
		{
			case 0:
			{
				// In tab 0, picking the equipped card or the card already selected clears the
				// selection, so a second tap toggles the info view off.
				if( m_charMainSelection == MBUserInfo.Instance.usingCharacter || prevChar == m_charMainSelection )
				{
					m_charMainSelection = null;
				}
				m_characterInfo.SetCharacter( m_charMainSelection );
				break;
			}
			case 1:	// 강화
			{
				// Tab 1 passes isUpStat through; CharacterLevelUPEffect calls this with true after
				// a level-up.
				m_levelup.SetCharacter( m_charMainSelection, isUpStat );
				ResetScrollPosition();
				break;
			}
			case 2:	// 승급
			{
				// A locked card cannot become the grade-up main card: the selection becomes null
				// and a popup explains why.
				if (objInfo != null && objInfo.m_isLockMaterial == 1)
				{
					m_charMainSelection	= null;
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.character_revolution_meterial_error_lock);
				}
				
				bool	result = m_gradeup.SetMainCharacter( m_charMainSelection );
				// When SetMainCharacter refuses, the previous main card is restored and the method
				// returns before the grid is redrawn or rebuilt.
				if( result == false )
				{
					m_charMainSelection = prevChar;
					return;
				}
				ResetScrollPosition();
				break;
			}
		}
		
		m_gridCards.RefreshScrollElement();
		RefreshUserCharacterElement();
	}
	
	// tabIdx는 SelectSubSelection이 별도로 작동하는 함수일 때 진행될 탭에 대한 정보를 주어야 하지만
	// 현재 OnClickTab()에서 호출을 하기 때문에 OnClickTab()에서 호출된 SelectSubSelection()일 때를 위해
	// 현재 탭의 정보를 바로 얻어낼 수 없어 매개변수에 넣어 어떤 탭에 대한 정보를 업데이트 할 것인가를 구분해줌
	public void SelectSubSelection( int tabIdx, bool isUpdateMainSelection=true, bool refreshScrollElement=true )
	{
		// Sends the current materials to tab tabIdx's panel: tab 1 updates price, material list,
		// status and level-up info; tab 2 updates its material list; tab 0 does nothing. Passing
		// false for refreshScrollElement skips the list rebuild.
		switch(tabIdx)
		{
			case 0:
			{
				break;
			}

			case 1:	// 강화
			{
				m_levelup.UpdateBtnUpPrice();
				m_levelup.UpdateList( m_charMainSelection, m_charSubSelections, isUpdateMainSelection );
				if( isUpdateMainSelection == true )
				{
					MBInfoCharacterData	infoCard	= null;
					
					int	expectAdd	= 0;
					
					if( m_charMainSelection != null )
					{
						expectAdd	= MBInfoCharacterData.GetExpectAddExp(m_charSubSelections);						
						infoCard	= m_charMainSelection.CreateExpectCharacter(expectAdd);
					}
					m_levelup.UpdateStatusGroup( m_charMainSelection, 0 );
				}

				m_levelup.UpdateLevelUpInfo( m_charMainSelection, m_charSubSelections, isUpdateMainSelection );
				break;
			}
			case 2:	// 승급
			{
				m_gradeup.UpdateList( m_charSubSelections );
				break;
			}
		}

		if( refreshScrollElement == true )
		{
			RefreshUserCharacterElement();
		}
	}


	public void OnClickedFriendsCollection()
	{
		//3D 캐릭터가 UI Camera 뒤에 나오는 문제가 있어서 강제로 꺼줬다가...
		m_characterInfo.UseCharNew.gameObject.SetActive (false);
		m_characterInfo.SelectCharNew.gameObject.SetActive (false);
		
		//m_cameras[1] 2D 캐릭터 보여주는 카메라
		m_cameras[1].enabled = false;

		// Builds the collection popup prefab path from the UI popup folder and opens the popup
		// under this screen.
		string prefabPath = string.Format ("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_friends_collection");
		MBUIStateManager.Instance.PushPopupFriendsInfo (prefabPath, this.transform);
	}
	
	

	public void OnClickedSortGetTime()
	{
		SortSortUsersCharacterOverlab(MB_DECK_SORT_TYPE.GET_TIME);
	}
	
	public void OnClickedSortGrade()
	{
		SortSortUsersCharacterOverlab(MB_DECK_SORT_TYPE.GRADE);
	}


	//--------------------------------------------------
	// 스롯기 보유 리스트 소팅
	//--------------------------------------------------	
	public void SortSortUsersCharacterOverlab(MB_DECK_SORT_TYPE eSortingType)
	{
		// Flips the sign of the saved reverse value for the given sort type, so 1 becomes -1 and
		// back. It does not re-sort the list or save the settings.
		switch(eSortingType)
		{
			case MB_DECK_SORT_TYPE.GRADE:
			{
				MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.GRADE] *= -1;
				break;
			}
			
			case MB_DECK_SORT_TYPE.LEVEL:
			{
				MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.LEVEL] *= -1;
				break;
			}
			
			case MB_DECK_SORT_TYPE.PASSAGE_PRICE:
			{
				MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.PASSAGE_PRICE] *= -1;
				break;
			}
			
			case MB_DECK_SORT_TYPE.GET_TIME:
			{
				MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[(int)MB_DECK_SORT_TYPE.GET_TIME] *= -1;
				break;
			}
		}
	}
	
	
	public int GetCharacterIndex( MBInfoCharacterData characterInfo )
	{
		// Searches the shown list by reference; returns -1 when the card is absent or the list is
		// null.
		if ( m_listCharacter == null )
		{
			return -1;
		}
		
		for ( int i=0; i<m_listCharacter.Count; ++i )
		{
			if ( m_listCharacter[i] == characterInfo )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	public void	OnClickedScrollAdd()
	{
		// Refuses to expand when slots plus CHARACTER_DECK_COUNT already reach
		// characterInvenCntMax. Otherwise runs the slot purchase and rebuilds the list in its
		// result callback.
		if( MBUserInfo.Instance.m_nCharacterSlotNumber + MBConst.CHARACTER_DECK_COUNT >= MBDesignData.characterInvenCntMax )
		{
			MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_http_error_title, 
			                                                                         MBText.character_slot_max_add_text);

			//Left를 눌러서는 최대치 인벤 확장이 불가능함을 알리고 함수 반환.
			return;
		}

		MBUtil.CheckForBuyCharacterInven( 0, null, () =>
		                                 {
			Debug.Log5("### Add Inventory Result.");
			RefreshUserCharacterElement();
		});
	}


	public void SetTab(int select, MBInfoCharacterData mainChar = null)
	{
		// Sets the tab on m_tab, then calls OnClickedTab directly, which is the only path that can
		// pass mainChar; only tab 2 uses it.
		m_tab.Set(select, false);
		OnClickedTab(m_tab, mainChar);
	}

	void OnClickedTab(MBUiTab tab, MBInfoCharacterData mainChar = null)
	{
		// Switching panels hides the tooltip, clears the old tab's materials and refreshes that
		// panel without rebuilding the list, then hides all three panels before the new one is
		// shown.
		m_helpTooltip.SetActive(false);


		if( m_beforeSelectTabIdx != -1 )
		{
			m_charSubSelections.Clear();
			SelectSubSelection( m_beforeSelectTabIdx, true, false );
		}

		m_characterInfo.gameObject.SetActive( false );
		m_levelup.gameObject.SetActive( false );
		m_gradeup.gameObject.SetActive( false );

		//친구 튜토리얼 진행. 튜토리얼상 강화, 승급 이벤트가 있으면 문구가 꼬이니 강화, 승급 이벤트 상관없이 튜토리얼 최우선 진행.
		//MainSceneLink.Friends 진입시
		if( MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.FriendsScene) == false )
		{
			MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.FriendsScene;
			GameObject obj = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + "EventGuide_new", transform.Find("UIRoot").gameObject, true, 1);
			FMEventGuide EventGuide = obj.GetComponent<FMEventGuide>();
			EventGuide.StartTitleBalloon(CharacterPart.CharacterScene, 1, 1.0f, null, Vector3.zero,
										 MBText.event_friends_title, true, 3.0f);
			EventGuide.SetAutoNextStep(CharacterPart.CharacterScene, 2, EventTutoBalloonType.RightDown, m_StatGauge, 
									   new Vector3(172, 205), MBText.event_friends_step1_tch, true, 0, 
									   UIBasicSprite.Flip.Nothing, 0.5f);
			EventGuide.InitTouchAction();
			EventGuide.SetTouchNextStep(CharacterPart.CharacterScene, 3, EventTutoBalloonType.RightUp, m_tabLevelUp,
										new Vector3(400, -135), MBText.event_friends_step2_tch, true, 0, 
			                            UIBasicSprite.Flip.Nothing , 0.5f);
			EventGuide.SetTouchNextStep(CharacterPart.CharacterScene, 4, EventTutoBalloonType.RightUp, m_tabGradeUp, 
										new Vector3(400, -135), MBText.event_friends_step3_tch, true, 0, 
			                            UIBasicSprite.Flip.Nothing , 0.5f);

			EventGuide.SetTouchNextStep(CharacterPart.CharacterScene, 5, EventTutoBalloonType.RightDown, m_objTutoCollection.gameObject, 
										new Vector3(400, 152), MBText.event_friends_step4_tch, true, 0, 
			                            UIBasicSprite.Flip.Nothing , 0.5f);
			EventGuide.SetTouchNextStep(CharacterPart.CharacterScene, 6, EventTutoBalloonType.RightDown, m_shopAni.gameObject, 
										new Vector3(403, 152), MBText.event_friends_step5_end, true, 0, 
			                            UIBasicSprite.Flip.Nothing , 0.5f, "img_balloon_RD_new", true);

			MBUtil.SetLayerIncludeChild(obj , 10);
		}


		// Shows the chosen panel and picks its main card: none for tabs 0 and 1, mainChar for tab
		// 2. SelectMainSelection also rebuilds the list.
		switch(tab.SelectIndex)
		{
			case 0:
			{
				m_characterInfo.gameObject.SetActive( true );
				SelectMainSelection();
				break;
			}
			
			case 1:
			{
				m_levelup.gameObject.SetActive( true );
				SelectMainSelection();
				break;
			}
			
			case 2:
			{
				m_gradeup.gameObject.SetActive( true );
				SelectMainSelection( mainChar );
				break;
			}

		}
	
		m_saleFriendsBT_On.SetActive(tab.SelectIndex == 0);
		m_saleFriendsBT_Off.SetActive(tab.SelectIndex != 0);

		// Recorded after the switch so the next call knows which panel's materials to clear.
		m_beforeSelectTabIdx	= tab.SelectIndex;

		ResetScrollPosition();

		// Turning the object off first means that, when the event is on, it is activated again and
		// its OnEnable runs once more.
		if(m_friendShopEvent != null)
		{
			m_friendShopEvent.SetActive (false);
			m_friendShopEvent.SetActive(FMDayEvent.IsAvalibleFriendsLvUpEvent());
		}
	}

	[SerializeField]
	GameObject		m_friendShopEvent;

	bool	m_isEvent = false;
	/// <summary>
	/// Handle of the event poll. CheckEventUpdate sets it to null when it stops the poll, which
	/// lets OnApplicationPause start a new one.
	/// </summary>
	Coroutine m_coEventCheck = null;
	
	public IEnumerator CoCheckEvent()
	{
		// While the friends level-up event is available, updates event prices every 5 seconds.
		// CheckEventUpdate clears m_isEvent once the event ends, which ends this loop.
		while(m_isEvent)
		{
			yield return new WaitForSeconds(5.0f);
			
			CheckEventUpdate() ;
		}
	}

	Coroutine m_materialTimerCorutine = null;
	IEnumerator CoMaterialTimer()
	{
		// Every second, refreshes material times and counts each listed material card's exposure
		// time down by one second while it is positive, then redraws the grid so the timers tick.
		while(true)
		{
			yield return new WaitForSeconds(1f);

			MBUserInfo.Instance.RefreshMaterialTime();

			for (int i = 0; i < m_listCharacter.Count; ++i )
			{
				if( m_listCharacter[i].MaterialType > 0 
				   && m_listCharacter[i].MultiplyExposedTime.TotalSeconds  > 0 )
				{
					m_listCharacter[i].MultiplyExposedTime = TimeSpan.FromSeconds(m_listCharacter[i].MultiplyExposedTime.TotalSeconds-1);
				}
			}

			m_gridCards.RefreshScrollElement();
		}
	}

	void CheckEventUpdate()
	{
		// Updates the event checks, shop badge and level-up prices. When the event is over, stops
		// the poll and sets its handle to null.
		if( m_levelup == null ) return;
		
		m_levelup.CheckLvEvent();
		
		if(m_friendShopEvent != null)
			m_friendShopEvent.SetActive(FMDayEvent.IsAvalibleFriendsLvUpEvent());

		m_levelup.CheckEventPrice();
		m_levelup.UpdateBtnUpPrice();
		
		m_isEvent = FMDayEvent.IsAvalibleFriendsLvUpEvent();
		
		if( !m_isEvent )
		{
			StopCoroutine(m_coEventCheck);
			m_coEventCheck = null;
		}
	}



	public void OnClickedSortingTab(MBUiTab 	tab)
	{
		// Sort tab 0 is grade descending, 1 grade ascending, 2 get time ascending and 3 get time
		// descending; any other index keeps the order. Afterwards, 0 is saved as the sort index,
		// the settings are saved and the rows are redrawn.
		switch(tab.SelectIndex)
		{
			case 1:
				m_listCharacter.Sort(MBSort.SortByGradeAscending);				
				break;			
			case 0:
				m_listCharacter.Sort(MBSort.SortByGradeDescending);				
				break;			
			case 2:
				m_listCharacter.Sort(MBSort.SortByGetTimeAscending);
				break;
			case 3:
				m_listCharacter.Sort(MBSort.SortByGetTimeDescending);
				break;
		}
		//Saving
		MBGlobal.Instance().SettingData.m_nCharacterDeckSortingIdx 	= 0;
		MBGlobal.Instance().SettingData.SaveUserSetting();

		m_gridCards.RefreshScrollElement();
	}



	public void OnClickedShop()
	{
		// Disables main frame touch and plays the shop icon animation, then opens the character
		// pack after 0.6 seconds so the animation plays first.
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		m_shopAni.Play("Friends_icon_selet_ani");

		MBGlobal.Instance().DelayFunc(0.6f, () =>
		{
			MBTopInfomation.Instance.OnClickedBtnCharacterPack(false);
		});
	}

	// 장착버튼
	public void OnClickedEquip()
	{
		// Equips the main card unless it is on an adventure. It flags the deck for sync, resets
		// the tab's panel, plays the card's voice, clears the selection, rebuilds the list and
		// saves the deck. It then opens the event popup defined for this card and dice pair when
		// one exists and IsOpenPopup reports it not yet opened.
		if(m_charMainSelection != null)
		{
			//Adventure 중일 경우, 장착 실패 팝업
			if (m_charMainSelection.IsUsedAdventure)
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk ("", MBText.adventure_friends_boss);
				return;
			}

			IsCardUsingNeedToSync	= true;
			MBUserInfo.Instance.usingCharacter = m_charMainSelection;
			switch(m_tab.SelectIndex)
			{
				case 0:
				{
					m_characterInfo.Init();
					break;
				}
				
				case 1:
				{

					break;
				}

				case 2:
				{
					m_gradeup.ClosePop();
					break;
				}
			}


			// Uses m_charMainSelection before the line below sets it to null.
			MBSoundManager.Instance().PlayCharacterVoice(m_charMainSelection.m_nId, "gamestart");

			m_charMainSelection = null;
			RefreshUserCharacterElement();


			SyncUsingCardIfNeeded();


			//------------------------------------------------------
			// 캐릭터 장착시 이벤트 팝업 1회.
			FMCharDiceEvent diceEvent = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId, MBUserInfo.Instance.usingDice.m_dataId);
			
			bool isPopOpen = FMCharDiceEvent.IsOpenPopup(MBUserInfo.Instance.usingCharacter.m_nId, MBUserInfo.Instance.usingDice.m_dataId);
			
			if (diceEvent != null && !string.IsNullOrEmpty(diceEvent.PopUpName) && m_root != null && !isPopOpen)
			{
				MBUIStateManager.Instance.PushPopUpEventSet(diceEvent.PopUpName, m_root);
			}
		}
	}

	public void OnclickedNone()
	{
		// Resets the info view, clears the main card and rebuilds the list.
		m_characterInfo.Init();

		m_charMainSelection = null;

		RefreshUserCharacterElement();
	}

	/// <summary>
	/// 새 캐릭터 UI
	/// </summary>
	/// <param name="objSrc">Object source.</param>
	public void OnClickedCharacterNew(GameObject objSrc)
	{
		// Looks up the owned card by the clicked icon's inventory id. If that yields null,
		// ClickedCharacter shows its error popup.
		MBUserInfo userInfo = MBUserInfo.Instance;
		
		CharacterIcon 		character 	= objSrc.GetComponent<CharacterIcon>();
		MBInfoCharacterData	characterInfo = userInfo.GetCharInfoByInvenId(character.ID);
		ClickedCharacter(characterInfo);

		//Tooltip Close.
		m_characterInfo.Init_Toggle();
	}

	public void ClickedCharacter(MBInfoCharacterData clickedData)
	{
		// Routes a card tap by tab. Tab 0 clears the card's New tag and selects it. In tabs 1 and
		// 2, the first valid tap picks the main card, tapping the main card resets both
		// selections, and later taps add or remove materials; checks run in order and the first
		// failing one shows its popup.
		if( clickedData == null )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk("ERROR", "MainSelection == NULL");
			return;
		}

		switch(m_tab.SelectIndex)
		{
			case 0:
			{
				if( clickedData != null )
				{
					clickedData.isNewTag = false;
					SelectMainSelection( clickedData );
				}
				break;
			}

			case 1:	// 강화
			{
				// Level-up main card rules: the card must not be an experience material
				// (MaterialType 1), must not be on an adventure, and must not be at max level.
				if( m_charMainSelection == null )
				{
					if( clickedData.MaterialType == 1 )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error3_title,
						                                               MBText.exp_con_lvup);
					}
					else if(clickedData.IsUsedAdventure)
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk("", MBText.adventure_friends_lvup);
					}
					else if( clickedData.IsLevelMax )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error3_title,
						                                               MBText.carddeck_select_main_card_error3_text);
					}
					else
					{
						SelectMainSelection(clickedData);	
					}
				}
				else if( m_charMainSelection == clickedData )
				{
					ResetCharSlot();
				}
				else if(clickedData.IsUsedAdventure)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk("", MBText.adventure_friends_exp);
				}
				else if( clickedData.MaterialType > 0
				        && m_charMainSelection.m_objChar.m_eGrade != clickedData.m_objChar.m_eGrade )
				{
					// A material-type card can only feed a main card of the same grade; a material
					// of another grade is refused.
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.exp_con_grade);
				}
				else if( MBUserInfo.Instance.usingCharacter == clickedData )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.carddeck_select_main_card_error2_text);
				}
				else if( clickedData.m_isLockMaterial == 1 )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.character_revolution_meterial_error_lock);
				}
				else if( m_charSubSelections.Contains(clickedData) )
				{
					// Tapping a chosen material removes it. This runs before the max-level and
					// capacity checks, so materials can still be removed when those would fail.
					m_charSubSelections.Remove(clickedData);
					SelectSubSelection( m_tab.SelectIndex );
				}
				else if( m_charMainSelection.IsLevelMax )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error3_title,
					                                               MBText.carddeck_select_main_card_error3_text);
				}
				else if( m_charSubSelections.Contains(clickedData) == false
				        && !MBCharacterManager.CanPickLevelUpSlot(m_charMainSelection, m_charSubSelections, clickedData, SUB_CARD_GROWTHUP_NUMBER_MAX) )
				{
					// CanPickLevelUpSlot decides whether one more material is allowed; the plain
					// count cap is checked after it.
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_character_levelup_enough_material_title,
					                                               MBText.popup_character_levelup_enough_material_desc);
				}
				else if( m_charSubSelections.Count < SUB_CARD_GROWTHUP_NUMBER_MAX )
				{
					m_charSubSelections.Add(clickedData);
					SelectSubSelection( m_tab.SelectIndex );
				}
				else
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_character_levelup_enough_material_title,
					                                               MBText.carddeck_select_main_card_error4_text);
				}
				break;
			}

			case 2:	// 승급
			{
				if( m_charMainSelection == null )
				{
					// Grade-up main card rules: the card must not be an experience material, must
					// be at max level, must not be on an adventure, must not be equipped and must
					// not be locked.
					if( clickedData.MaterialType == 1 )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error3_title,
						                                               MBText.exp_con_revol);
					}
					else if( clickedData != null
					        && clickedData.IsMaxLevel(clickedData.m_nLevel) == false )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.character_revolution_error_title,
						                                               MBText.character_revolution_error_text);
					}
					else if(clickedData.IsUsedAdventure)
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk("", MBText.adventure_friends_gradeup);
					}
					else if( MBUserInfo.Instance.usingCharacter == clickedData )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
						                                               MBText.carddeck_select_main_card_error2_text);
					}
					else if( clickedData.m_isLockMaterial == 1 )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
						                                               MBText.character_revolution_meterial_error_lock);
					}
					else
					{
						SelectMainSelection( clickedData );
					}

				}
				else if( m_charMainSelection == clickedData )
				{
					ResetCharSlot();
				}
				else if( clickedData.MaterialType == 1 )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error3_title,
					                                               MBText.exp_con_revol);
				}
				else if(clickedData.IsUsedAdventure)
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk("", MBText.adventure_friends_gradeup);
				}
				else if( MBUserInfo.Instance.usingCharacter == clickedData )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.carddeck_select_main_card_error2_text);
					break;
				}
				else if( clickedData.m_isLockMaterial == 1 )
				{
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
					                                               MBText.character_revolution_meterial_error_lock);
					break;
				}
				else if( m_charSubSelections.Contains(clickedData) )
				{
					m_charSubSelections.Remove(clickedData);
					SelectSubSelection(m_tab.SelectIndex);
				}
				else if (m_charSubSelections.Count < 3)
				{
					if( MBUserInfo.Instance.usingCharacter == clickedData )
					{
						MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
						                                               MBText.carddeck_select_main_card_error2_text);
					}
					else
					{
						// Grade-up holds at most three materials, the same total that
						// OnClickAutoSlotForGradeUp fills up to.
						m_charSubSelections.Add(clickedData);
						SelectSubSelection( m_tab.SelectIndex );
					}
				}
				else
				{
					//재료 카드 선택 개수 초과 시 팝업 처리
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.char_guide_select_main,
						MBText.character_revolution_meterial_error_over);
				}

				break;
			}
		}
	}



	public void ResetCharSlot()
	{
		// Tabs 1 and 2 clear the main card and all materials and refresh the panel. Tab 1 also
		// resets its button, and tab 2 passes null to the grade-up panel; tab 0 is left unchanged.
		switch( m_tab.SelectIndex )
		{
			case 1:
			{
				SelectMainSelection();
				m_charSubSelections.Clear();
				SelectSubSelection( m_tab.SelectIndex );	
				m_levelup.ResetBT ();
				break;
			}
			case 2:
			{
				SelectMainSelection();
				m_charSubSelections.Clear();
				SelectSubSelection( m_tab.SelectIndex );
				m_gradeup.SetMainCharacter( null );
				break;
			}
		}
	}

	//슬롯기 다이렉트 구매 플로우
	public void SelectAutoPick()
	{
		// If GetLevelUpSubCount reports no usable materials, offers the character pack shop and
		// returns. Otherwise the auto-pick list for the chosen grade replaces the current
		// materials.
		if( m_charMainSelection == null )
			return;

		int count = MBCharacterManager.GetLevelUpSubCount(m_charMainSelection);

		if(count <= 0)
		{
			Action OnOk = () =>
			{
				Scene400Store1.GoCharacterPackShop(true);
			};
			
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_character_material_lack_titie,
				                                                                              MBText.popup_character_material_lack_text);

			popup.m_onBtn0 = OnOk;
			MBSoundManager.Instance().PlayOneShot("lack_source");
			return;
		}
		else
		{
			List<MBInfoCharacterData> list = MBCharacterManager.GetAutoPickList(m_charMainSelection, m_levelup.GetSelectGrade());
			if(list != null)
			{
				m_charSubSelections.Clear();
				m_charSubSelections.AddRange(list);
				SelectSubSelection( m_tab.SelectIndex );
				MBSoundManager.Instance().PlayOneShot("autocount");
			}
		}


		// Preview text is set only when at least one material is chosen; the grade choice popup
		// closes only when the early return was not taken.
		if(m_charSubSelections.Count > 0 )
			m_levelup.SetLevelupText(MBLevelUpPopupNew.eTextMode.kPrewview);

        m_levelup.CloseSelectGradePop();

	}



	public void OnClickAutoSlotForGradeUp()
	{
		// With no usable grade-up materials, offers the shop. Otherwise asks for 3 minus the
		// current count; for example, one chosen material requests two more, which are appended.
		if( m_charMainSelection == null ) return;
		
		//잠금 제외하고 승급재료 중, 7등급이상 2 초과 보유 여부 채크.
		List<MBInfoCharacterData> countedListForGrade = m_gradeup.GetMaterial( m_listCharacter );
		
		if(countedListForGrade.Count <= 0)
		{
			Action OnOk = () =>
			{
				Scene400Store1.GoCharacterPackShop(true);
			};
			
			MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_character_material_lack_titie,
			                                                                              MBText.popup_character_material_lack_text);
 
			popup.m_onBtn0 = OnOk;

			MBSoundManager.Instance().PlayOneShot("lack_source");
		}
		else
		{
			List<MBInfoCharacterData> list = m_gradeup.GetAutoPickList(3 - m_charSubSelections.Count, m_listCharacter);
			if(list != null)
			{
				m_charSubSelections.AddRange(list);				
				SelectSubSelection( m_tab.SelectIndex );
				MBSoundManager.Instance().PlayOneShot("autocount");
			}
		}
	}



	public void OnClickedReinforce()
	{
		// Level-up flow: block touch, require at least one material, recompute the
		// event-discounted gold price, confirm the purchase, sync the equipped card, then send the
		// request. The touch block is lifted when the check fails, in the second CheckForBuy
		// callback, when a sync fails, or when the server reports failure.
		if( m_charMainSelection == null ) return;

		m_touchBlock.gameObject.SetActive(true);
		
		if( ReinforceConditionCheck() == true )
		{
			MB_SHOP_TYPE_PRICE	ePriceType	= MB_SHOP_TYPE_PRICE.GOLD;

			m_levelup.UpdateBtnUpPrice();
			int					price		= m_charMainSelection.GetGrowthUPPrice(m_charSubSelections, m_levelup.DiscountPriceByEvent);
           
			MBUtil.CheckForBuy(ePriceType, price, () =>
			{
				SyncUsingCardIfNeeded( () =>
				{
					RequestCharacterLevelUp(ePriceType, price);
				});
				
				m_levelup.UpdateStatusGroup( m_charMainSelection, 0 );
			},
                   () => { m_touchBlock.gameObject.SetActive(false); });

		}
		else
		{
			m_touchBlock.gameObject.SetActive(false);
		}
	}
	
	
	// 강화
	private bool	isReqCharacterLevelUp = false;
	private void RequestCharacterLevelUp( MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null )
	{
		// Experience before the request, so the effect can animate from the old value to the new
		// one.
		int exExp = m_charMainSelection.m_nExp;

		// Makes OnClickedBackKey ignore the key until the effect finishes or the request fails.
		isReqCharacterLevelUp = true;

		StartCoroutine(
			MBNetworkHTTP.Instance().RequestFuncCharacterLevelUp( m_charMainSelection, m_charSubSelections, 
		                                                      priceType, price, listFriend, 
		                                                      new NetResponse( (cardResult) =>
		                                                      {
			// On success, the materials are still in m_charSubSelections, so each is logged before
			// the list is rebuilt; CharacterLevelUPEffect clears them when it ends.
			if( cardResult.isSuccess() == true )
			{
				//AppFlyer ActionLog (강화재료)
				if (ChaSubSelection != null) {
					for (int i = 0; i < ChaSubSelection.Count; i++) {
						var logData = new LogDataForKakao ();
						logData.label = "강화재료";
						logData.valueStr = ChaSubSelection [i].GetCharacterData ().m_strName;
						logData.memo = ChaSubSelection [i].GetCharacterData ().gradeInt.ToString ();
						logData.actionAttr1 = ChaSubSelection [i].m_nLevel.ToString ();
						LogForKakao.SendActionLog (LogForKakao.eActionLog.character_sub, logData);
					}
				}

				RefreshUserCharacterElement();
				StartCoroutine(CharacterLevelUPEffect(exExp));
				
				MBSoundManager.Instance().PlayOneShot("levelup_plus");
			}
			else
			{
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_levelup_fail_title, MBText.carddeck_levelup_fail_text, 2, 34, false, false, false);
				isReqCharacterLevelUp = false;
				m_touchBlock.gameObject.SetActive(false);
			}
		}) ) );
	}
	
	private IEnumerator CharacterLevelUPEffect(int exExp)
	{
		// Starts the panel effect and waits 0.75 s, then animates experience. The level callback
		// logs each level reached. The finish callback clears materials, reselects the main card
		// with isUpStat true, rebuilds, resets the scroll and releases the request flag.
		StartCoroutine(m_levelup.LevelUPEffect(exExp));
		
		yield return new WaitForSeconds(.75f);
		
		m_levelup.StartExpAni(m_charMainSelection, exExp, m_charMainSelection.m_nExp,
		                      (curLevel) =>
		                      {

			//AppFlyer Character 강화 레벨
			var logData = new LogDataForKakao ();
			logData.valueStr = m_charMainSelection.GetCharacterData ().m_strName;
			logData.memo = m_charMainSelection.GetCharacterData ().gradeInt.ToString ();
			logData.actionAttr1 = curLevel.ToString ();
			LogForKakao.SendActionLog (LogForKakao.eActionLog.character_levelUp, logData);
		}, 
		                      () =>
		                      {

			m_charSubSelections.Clear();
			SelectSubSelection( m_tab.SelectIndex, false, false );

			SelectMainSelection( m_charMainSelection, true );
			RefreshUserCharacterElement();
			ResetScrollPosition();
			isReqCharacterLevelUp = false;
		});
		
	}

	private bool ReinforceConditionCheck()
	{
		// Fails only when a main card exists and no material is chosen. With no main card it
		// returns true, though OnClickedReinforce already returns before calling it in that case.
		if( m_charMainSelection != null && m_charSubSelections.Count < 1 )
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_character_lvup_nomaterials_title,
			                                               MBText.popup_character_lvup_nomaterials_text, 2, 34, false, false, false);
			return false;
		}

		return true;
	}

	public void SyncUsingCardIfNeeded(Action onSynced=null)
	{
		// Saves the deck only when the equipped card changed. onSynced runs at once when no save
		// is needed, or after a successful save. After a failed save the flag stays set, so the
		// next call tries again, and if a callback was given the touch block is lifted instead of
		// calling it.
		if(IsCardUsingNeedToSync)
		{
			StartCoroutine( MBNetworkHTTP.Instance().RequestFuncSaveCharacterDeck( new NetResponse( (NetResponse result) =>
			                                                                        {
				if( result.isSuccess() )
				{
					IsCardUsingNeedToSync = false;

					if(onSynced != null)
						onSynced();
				}
				else if(onSynced != null)
				{
					m_touchBlock.gameObject.SetActive(false);
				}
			})));
		}
		else if(onSynced != null)
			onSynced();
	}


	//승급
	public void OnClickedGradeUp()
	{
		// The grade-up price depends only on the main card's grade. After the purchase is
		// confirmed, the deck is synced if needed and then the request is sent.
		if( m_charMainSelection == null ) return;
		
		MB_SHOP_TYPE_PRICE	ePriceType	= MB_SHOP_TYPE_PRICE.GOLD;
		int					price		= MBInfoCharacterData.GetGradeUPPrice( m_charMainSelection.GetCharacterData().m_eGrade );
		MBUtil.CheckForBuy(ePriceType, price, () =>
		{
			SyncUsingCardIfNeeded( () =>
			{
				RequestCharacterGradeUp( ePriceType, price );
			});
		});
	}
	// 승급
	private bool	isReqCharacterGradeUp = false;
	private void RequestCharacterGradeUp( MB_SHOP_TYPE_PRICE priceType, int price, List<MBFriendInfo> listFriend = null )
	{

		// Turns off UI input on every camera and on top info for the whole request. Input comes
		// back in the failure branch below, or at the end of CharacterGradeUPEffect on success.
		for (int i = 0; i < m_cameras.Length; ++i )
		{
			UICamera cam = m_cameras[i].GetComponent<UICamera>();
			if( cam != null )
			{
				cam.enabled = false;
			}
		}
		MBTopInfomation.Instance.EnableTouch(false);
		isReqCharacterGradeUp = true;
		ResetScrollPosition();
		
		//Result Processing을 메인스레드에서 처리하게 함
		MBCharacterInfoNetworkResult objResult = new MBCharacterInfoNetworkResult();
		objResult.onDone = (NetResponse result) => {
			
			if( objResult.isSuccess() == true )
			{
				if (CharMainSelection != null) {
					//AppFlyer ActionLog (합성대상)
					LogDataForKakao logS = new LogDataForKakao ();
					logS.label = "합성대상";
					logS.valueStr = CharMainSelection.GetCharacterData ().m_strName;
					logS.memo = CharMainSelection.GetCharacterData ().gradeInt.ToString ();
					logS.actionAttr1 = CharMainSelection.m_nLevel.ToString ();
					LogForKakao.SendActionLog (LogForKakao.eActionLog.character_sub, logS);

				}

				if (ChaSubSelection != null) {
					//AppFlyer ActionLog (합성재료)
					for (int i = 0; i < ChaSubSelection.Count; i++) {
						LogDataForKakao logS = new LogDataForKakao ();
						logS.label = "합성재료";
						logS.valueStr = ChaSubSelection [i].GetCharacterData ().m_strName;
						logS.memo = ChaSubSelection [i].GetCharacterData ().gradeInt.ToString ();
						logS.actionAttr1 = ChaSubSelection [i].m_nLevel.ToString ();
						LogForKakao.SendActionLog (LogForKakao.eActionLog.character_sub, logS);
					}
				}

				// 장착 카드가 승급했을때, 갱신 필요
				if( MBUserInfo.Instance.usingCharacter.m_i64InvenId == m_charMainSelection.m_i64InvenId )
				{
					// Matched by inventory id. When the upgraded card was equipped, the returned
					// card becomes the equipped card and is saved to the server.
					MBUserInfo.Instance.usingCharacter	= objResult.m_infoCard;
					IsCardUsingNeedToSync	= true;
					SyncUsingCardIfNeeded();
				}



				//AppFlyer ActionLog (합성결과)
				LogDataForKakao logR = new LogDataForKakao ();
				logR.label = "합성결과";
				logR.valueStr = objResult.m_infoCard.GetCharacterData ().m_strName;
				logR.memo = objResult.m_infoCard.GetCharacterData ().gradeInt.ToString ();
				LogForKakao.SendActionLog (LogForKakao.eActionLog.character_get, logR);

				StartCoroutine(CharacterGradeUPEffect( objResult.m_infoCard));

				m_gridCards.RefreshScrollElement();

				RefreshUserCharacterElement();
			}
			else
			{
				Debug.Log5("### Grade Up Failed.");
				MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_evolution_fail_title, MBText.carddeck_evolution_fail_text, 2, 34, false, false, false);
				for (int i = 0; i < m_cameras.Length; ++i )
				{
					UICamera cam = m_cameras[i].GetComponent<UICamera>();
					if( cam != null )
					{
						cam.enabled = true;
					}
				}
				MBTopInfomation.Instance.EnableTouch(true);
				isReqCharacterGradeUp = false;
			}
			
		};


		Debug.Log5("### Send Grade Up");
		List<MBInfoCharacterData> charList = new List<MBInfoCharacterData>();
		charList.AddRange(m_charSubSelections);
		// The request list holds the main card first, then the materials; for example, main A with
		// materials B and C gives [A, B, C].
		charList.Insert( 0, m_charMainSelection );

		Debug.Log5(string.Format("Main Character InvenId: {0}",m_charMainSelection.m_i64InvenId));

		StartCoroutine( MBNetworkHTTP.Instance().RequestFuncCharacterGradeUp( charList, priceType, price, listFriend,
		                                                                   objResult ) );
	}

	//Grade Up Effect
	private IEnumerator CharacterGradeUPEffect( MBInfoCharacterData infoCard )
	{
		// Waits for the panel effect, clears materials and waits 1.5 s. It then shows the new
		// card, restores camera input and touch, and clears the flag so the back key works again.
		yield return StartCoroutine(m_gradeup.GradeUPEffect());
		m_charSubSelections.Clear();
		
		yield return new WaitForSeconds(1.5f);
		
		MBSoundManager.Instance().PlayOneShot("get_character2");
		m_gradeup.SuccessGradeUp(infoCard);

		for (int i = 0; i < m_cameras.Length; ++i )
		{
			UICamera cam = m_cameras[i].GetComponent<UICamera>();
			if( cam != null )
			{
				cam.enabled = true;
			}
		}
		MBTopInfomation.Instance.EnableTouch(true);
		isReqCharacterGradeUp = false;
	}

	public void OnClickedLock(GameObject obj)
	{
		if (obj == null)
			return;
		
		// In tab 0, first opens the info tooltip, passing whether the object is named Use.
		if (m_tab.SelectIndex == 0)
			m_characterInfo.ShowToolTip( obj.name.CompareTo("Use") == 0 );

		MBCharacterInfoWin infoWin = obj.GetComponent<MBCharacterInfoWin>();
		if (infoWin == null)
		{
			return;
		}
		
		// Sends lock value 1 for the window's card. On success it stores 1 under the user's
		// FriendsLock tutorial key, shows the window as locked and rebuilds the list, so the card
		// leaves the material lists.
		MBGlobal.Instance().m_MainFrame.StartCoroutine(
			MBNetworkHTTP.Instance().RequestFuncCharacterIsMaterialLock(
			infoWin.InvenID, 1,
			() =>
			{
				PlayerPrefs.SetInt(MBUtil.GetTutorialKey(MBUserInfo.Instance.strUID, FM_TOOL_TIP.FriendsLock),1);
				infoWin.Lock();
				RefreshUserCharacterElement();
			},
			null ));
	}
	
	public void OnClickedUnLock(GameObject obj)
	{
		if (obj == null)
		{
			return;
		}
		
		MBCharacterInfoWin infoWin = obj.GetComponent<MBCharacterInfoWin>();
		if (infoWin == null)
		{
			return;
		}
		
		// Same request with value 0 to remove the lock; this path writes nothing to PlayerPrefs.
		MBGlobal.Instance().m_MainFrame.StartCoroutine(
			MBNetworkHTTP.Instance().RequestFuncCharacterIsMaterialLock(
			infoWin.InvenID, 0,
			() =>
			{
				infoWin.UnLock();
				RefreshUserCharacterElement();
			},
			null ));
	}
	
	/// <summary>
	/// Static, so entries outlive any single instance of this screen.
	/// </summary>
	public static Dictionary<int, bool> m_eventOpen = new Dictionary<int, bool>();
	
	#region Static
	public static void SetOpenEvent(int idx, bool value)
	{
		if(m_eventOpen.ContainsKey(idx))
		{
			m_eventOpen[idx] = value;
		}
		else
		{
			m_eventOpen.Add(idx, value);
		}
	}
	
	/// <summary>
	/// An index that was never set counts as open; for example, GetOpenEvent(5) is true until
	/// SetOpenEvent(5, false) is called.
	/// </summary>
	public static bool GetOpenEvent(int idx)
	{
		if(m_eventOpen.ContainsKey(idx))
		{
			return m_eventOpen[idx];
		}
		return true;
	}
	#endregion

	
	public void OnApplicationPause(bool bPause)
	{
		// On resume, restarts the event poll only when it had stopped and the event is available
		// again, and starts the material timer only when its handle is null.
		if(!bPause)
		{
			//Event	
			if(m_coEventCheck == null)
			{
				m_isEvent = FMDayEvent.IsAvalibleFriendsLvUpEvent();
				if(m_isEvent)
					m_coEventCheck = StartCoroutine(CoCheckEvent());
			}

			if(m_materialTimerCorutine == null)
			{
				m_materialTimerCorutine = StartCoroutine(CoMaterialTimer());
			}
		}
	}
}
