/*
 * Drives the competition mission panel and the mission markers on the board. Callers first fill
 * the target lands (ClearLandInfo/AddLandInfo) and reward lands
 * (ClearRewardLandInfo/AddRewardLandInfo), then call setData with a state, mission id and success
 * type. Depending on the state, setData rebuilds the mission text and markers through MissionInit,
 * refreshes progress through SetMissionRenewal, or plays the timed success sequence.
 * GetSuccessOrder works out which players or teams satisfy every target land, and that result
 * drives the completion mark, user icons and board focus. The shared state is m_listLandInfo,
 * m_dicIconClass (marker components keyed by land id), m_listCheckSprite (visit check marks) and
 * the manager's m_SPMissionArr slots; InitData creates the lists, so it, or the matching Clear
 * method, must run before any Add call.
 */
using UnityEngine;
using System.Collections.Generic;

public class FMCompetitionMission : MonoBehaviour
{
	/// <summary>
	/// setData casts its integer success type straight into this enum, so the numeric values (Null
	/// 0, Visit 1, Own 2, Landmark 3, Combo 4) are part of the caller contract; setData also tests
	/// the raw value 4 to pick the text panel.
	/// </summary>
	public enum FM_MissonSuccessType
	{
		Null = 0,
		Visit ,
		Own,
		Landmark,
		Combo,
	};
	/// <summary>
	/// Selects which pair of left/right star groups SetComboIconInit, AllOffComboIcon and
	/// SetComboIcon use; NONE matches no case, so no stars are shown or changed.
	/// </summary>
	public enum FM_COMBO_ICON_TYPE
	{
		NONE = 0, 
		TWO,
		THREE,
		FOUR,
		FIVE,
	};
	/// <summary>
	/// setData casts the caller's integer state into this enum; Null is only the reset value
	/// written by InitData and matches no case in setData's switch.
	/// </summary>
	private enum FM_MissionState
	{
		Null = -1,
		Start = 0,
		Renewal,
		Success,
		Reconnect,
	}

	public GameObject m_objMissionRoot;
	public GameObject m_objMissionBtn;
	public GameObject m_objXBtn;
	public Animator m_aniMainMission;
	public FMCompetitionMission.FM_MissonSuccessType eSuccessType = FM_MissonSuccessType.Visit;



	/// <summary>
	/// Reconnect changes behaviour in several places: SetComplete skips the sound and long delays,
	/// SetMissionRenewal shows completion at once, SetIcon refreshes progress, and MissionInit
	/// skips the automatic popup.
	/// </summary>
	private FM_MissionState eState = FM_MissionState.Null; 
	/// <summary>
	/// Success orders remembered by the Own/Landmark branch of SetMissionRenewal; when success is
	/// later lost, the user icon of its first entry is removed and the list is emptied.
	/// </summary>
	private List<int> m_listCompleteOrder;
	
	/// <summary>
	/// Marker components keyed by land id, filled only by LoadGoldKeyObject and emptied by InitData
	/// and SetIcon; lookups elsewhere check the key before indexing.
	/// </summary>
	public Dictionary<int,FMCompetitionMissionIcon> m_dicIconClass;
 	public List<UISprite> m_listNationImg;
	public List<UISprite> m_listMoldImg;
	public List<UILabel> m_listNationText;
	public List<UISprite> m_listSuccessImg;
	
	/// <summary>
	/// Check-mark slots for one target land in Visit mode. The three lists are parallel, and an
	/// index is a player or team slot; MB_CHESSMAN.NULL in listOrder marks a slot that is still
	/// free.
	/// </summary>
	public class CheckSprite
	{
		public int nLandId;
		public List<UISprite> listSprite;
		public List<UILabel> listLabel;
		public List<MB_CHESSMAN> listOrder;

		public CheckSprite()
		{
			nLandId = -1;
			listSprite = new List<UISprite>(); 
			listLabel = new List<UILabel>(); 
			listOrder = new List<MB_CHESSMAN>(); 
		}
	}
	/// <summary>
	/// Built by InitCheckObj with one entry per target land, and searched by land id rather than by
	/// index.
	/// </summary>
	public List<CheckSprite> m_listCheckSprite;
	/// <summary>
	/// Flat pool for two-player layouts; InitCheckObj hands each land a consecutive run of two
	/// entries, and the matching text list must be indexed the same way.
	/// </summary>
	public List<UISprite> m_listCheckImgTwo;
	public List<UILabel> m_listCheckTextTwo;
	/// <summary>
	/// Same as the two-player pool but in runs of three entries per land.
	/// </summary>
	public List<UISprite> m_listCheckImgThree;
	public List<UILabel> m_listCheckTextThree;

	public List<GameObject> m_listObjCheckParentTwo;
	public List<GameObject> m_listObjCheckParentThree;

	/// <summary>
	/// One target land and the chessman orders, stored as ints, currently counting toward it. An
	/// empty or null listOrder means nobody satisfies that land yet.
	/// </summary>
	public class SpMissionLandInfo
	{
		public int nlandId;
		public List<int> listOrder;
	}

	public UILabel m_labelTitle;
	public UILabel m_labelGoal;
	public UILabel m_labelReward;
	public UILabel m_labelInfo;
	public GameObject m_objComplete;
	public Animator m_aniComplete;

	/// <summary>
	/// True only while the panel was opened automatically by PlaySubMission; while it is set,
	/// OnclickedMissionOff does nothing.
	/// </summary>
	public bool bAutoOpenPopup;

	public GameObject m_objMissionImg;
	public GameObject m_objMissionText;
	public UILabel m_labelInfoText;

	public FM_COMBO_ICON_TYPE eComboIconType;
	public GameObject m_objLeftTwoParent;
	public List<UISprite> m_listLeftTwoStar;
	public GameObject m_objRightTwoParent;
	public List<UISprite> m_listRightTwoStar;
	public GameObject m_objLeftThreeParent;
	public List<UISprite> m_listLeftThreeStar;
	public GameObject m_objRightThreeParent;
	public List<UISprite> m_listRightThreeStar;
	public GameObject m_objLeftFourParent;
	public List<UISprite> m_listLeftFourStar;
	public GameObject m_objRightFourParent;
	public List<UISprite> m_listRightFourStar;
	public GameObject m_objLeftFiveParent;
	public List<UISprite> m_listLeftFiveStar;
	public GameObject m_objRightFiveParent;
	public List<UISprite> m_listRightFiveStar;

	/// <summary>
	/// Set for the three-second automatic display of the panel; OnclickedMissionOn ignores clicks
	/// while it is true.
	/// </summary>
	public bool IsMissionEffecting;
	/// <summary>
	/// Reset to -1 by InitData and matched against FMComMissionData entries to find titles, rewards
	/// and focus type.
	/// </summary>
	public int m_nMissionId;

	/// <summary>
	/// Index i of this list is also used as index i into m_listSuccessImg, m_listNationImg and the
	/// gold key slots, so the order of AddLandInfo calls decides which UI slot shows which land.
	/// </summary>
	private List<SpMissionLandInfo> m_listLandInfo;

	private List<int> m_listRewardLand;

	/// <summary>
	/// Board line compared with each land's line when the focus type is 5.
	/// </summary>
	private int m_nFocusLine;

	/// <summary>
	/// The mission button stays hidden until InitData turns it on.
	/// </summary>
	void Awake()
	{
		MissionBtnOnOff(false);
	}

	/// <summary>
	/// Hides every star group so that only the one enabled later by SetComboIconInit can appear.
	/// The star lists are iterated without null checks, so they must be assigned even when their
	/// parent objects are not.
	/// </summary>
	private void StartInit()
	{
		// Looks for a sibling named MissionBtn; if none is found, m_objMissionBtn keeps whatever
		// was assigned before.
		Transform trMissionBtn = transform.parent.Find("MissionBtn");
		if (trMissionBtn != null) {
			m_objMissionBtn = trMissionBtn.gameObject;
			m_objMissionBtn.GetComponent<UIPanel> ().depth = 10;
			// Once moved under the grandparent, the button is no longer found under the parent, so
			// a later StartInit keeps the reference from the first call and does not set the depth
			// again.
			m_objMissionBtn.transform.parent = transform.parent.parent;
		}

		if (m_objLeftTwoParent != null)
		{
			m_objLeftTwoParent.SetActive(false);
		}
		for (int i = 0; i < m_listLeftTwoStar.Count; ++i)
 		{
			m_listLeftTwoStar[i].gameObject.SetActive(false);
		}
		if (m_objRightTwoParent != null)
		{
			m_objRightTwoParent.SetActive(false);
		}
		for (int i = 0; i < m_listRightTwoStar.Count; ++i)
 		{
			m_listRightTwoStar[i].gameObject.SetActive(false);
		}

		if (m_objLeftThreeParent != null)
		{
			m_objLeftThreeParent.SetActive(false);
		}
		for (int i = 0; i < m_listLeftThreeStar.Count; ++i)
		{
			m_listLeftThreeStar[i].gameObject.SetActive(false);
		}
		if (m_objRightThreeParent != null)
		{
			m_objRightThreeParent.SetActive(false);
		}
		for (int i = 0; i < m_listRightThreeStar.Count; ++i)
		{
			m_listRightThreeStar[i].gameObject.SetActive(false);
		}

		if (m_objLeftFourParent != null)
		{
			m_objLeftFourParent.SetActive(false);
		}
		for (int i = 0; i < m_listLeftFourStar.Count; ++i)
		{
			m_listLeftFourStar[i].gameObject.SetActive(false);
		}
		if (m_objRightFourParent != null)
		{
			m_objRightFourParent.SetActive(false);
		}
		for (int i = 0; i < m_listRightFourStar.Count; ++i)
		{
			m_listRightFourStar[i].gameObject.SetActive(false);
		}

		if (m_objLeftFiveParent != null)
		{
			m_objLeftFiveParent.SetActive(false);
		}
		for (int i = 0; i < m_listLeftFiveStar.Count; ++i)
		{
			m_listLeftFiveStar[i].gameObject.SetActive(false);
		}
		if (m_objRightFiveParent != null)
		{
			m_objRightFiveParent.SetActive(false);
		}
		for (int i = 0; i < m_listRightFiveStar.Count; ++i)
		{
			m_listRightFiveStar[i].gameObject.SetActive(false);
		}


	}

	/// <summary>
	/// Resets the panel for a new mission: hides both goal panels, shows the button, clears the
	/// state and id, and creates or empties every list, so the Add methods cannot hit a null list
	/// afterwards.
	/// </summary>
	public void InitData()
	{
		StartInit();
		
		if (m_objMissionImg != null)
		{
			m_objMissionImg.SetActive(false);
		}
		
		if (m_objMissionText != null)
		{
			m_objMissionText.SetActive(false);
		}
		MissionBtnOnOff (true);

		eState = FM_MissionState.Null;
		m_nMissionId = -1;
		
		if (m_listLandInfo == null)
		{
			m_listLandInfo = new List<SpMissionLandInfo>(); 
		} else 
		{
			m_listLandInfo.Clear();
		}
		
		if (m_listRewardLand == null)
		{
			m_listRewardLand = new List<int> (); 
		} else 
		{
			m_listRewardLand.Clear();
		}
		
		if (m_listCheckSprite == null)
		{
			m_listCheckSprite = new List<CheckSprite>(); 
		} else 
		{
			m_listCheckSprite.Clear ();
		}
		
		if (m_dicIconClass == null)
		{
			m_dicIconClass = new  Dictionary<int, FMCompetitionMissionIcon>();
		} else {
			m_dicIconClass.Clear();
		}
		
		if (m_listCompleteOrder == null)
		{
			m_listCompleteOrder = new List<int>();
		} else 
		{
			m_listCompleteOrder.Clear();
		}
	}

	/// <summary>
	/// Team games colour by team, other games by user slot; the returned name becomes a sprite
	/// suffix, and the value "yellow" also picks the label colour in SetMissionRenewal.
	/// </summary>
	public string GetColorString(MBChessMan curChessman)
	{
		string strName = null; 
		if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) { 
			strName = MBUtil.GetUserTeamColorName(curChessman.e_Team);
		} else { 
			strName = MBUtil.GetUserColorName(curChessman.nUserInfoIndex);
		}
		return strName; 
	}

	/// <summary>
	/// Creates the list on first use, so AddRewardLandInfo may follow even if InitData never ran.
	/// </summary>
	public void ClearRewardLandInfo()
	{
		if (m_listRewardLand == null)
		{
			m_listRewardLand = new List<int> (); 
		} else 
		{
			m_listRewardLand.Clear();
		}
	}

	/// <summary>
	/// Duplicates are kept; MissionInit lists every entry, so the same land name can appear twice
	/// in the reward text.
	/// </summary>
	public void AddRewardLandInfo(int _landId)
	{
		m_listRewardLand.Add (_landId);
	}

	/// <summary>
	/// Creates the list on first use, so AddLandInfo may follow even if InitData never ran.
	/// </summary>
	public void ClearLandInfo()
	{
		if (m_listLandInfo == null)
		{
			m_listLandInfo = new List<SpMissionLandInfo>(); 
		} else 
		{
			m_listLandInfo.Clear();
		}
	}

	/// <summary>
	/// The caller's list is stored by reference, so later changes the caller makes to it are seen
	/// by every method here.
	/// </summary>
	public void AddLandInfo(int _landId, List<int> _listOrder)
	{
		SpMissionLandInfo info = new SpMissionLandInfo (); 
		info.nlandId = _landId; 
 		info.listOrder = _listOrder; 
		m_listLandInfo.Add(info);
	}

	/// <summary>
	/// Recolours each land's marker: an occupied land shows its main icon in the colour of its
	/// first order's player or team, and an empty land resets it with an empty name. Lands without
	/// a registered marker are skipped, so markers must be loaded (SetIcon) before this has an
	/// effect.
	/// </summary>
	public void ChangeMissionIcon()
	{
		for (int i = 0 ; i < m_listLandInfo.Count ; ++i) {
			if(m_listLandInfo[i].listOrder != null && m_listLandInfo[i].listOrder.Count > 0){			
				if(m_dicIconClass != null && m_dicIconClass.Count > 0){
					MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)m_listLandInfo[i].listOrder[0]);
					string strName = null; 
					if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) { 
						strName = MBUtil.GetUserTeamColorName(curChessman.e_Team);
					} else { 
						strName = MBUtil.GetUserColorName(curChessman.nUserInfoIndex);
					}

					bool bExist = false;
					// A linear scan over the keys, equivalent to a key lookup; it only guards the
					// indexer below against missing keys.
					foreach(KeyValuePair<int,FMCompetitionMissionIcon> pair in m_dicIconClass) {
						if(pair.Key == m_listLandInfo[i].nlandId)
						{
							bExist = true;
							break;
						}
					}

					if (bExist)
					{
						m_dicIconClass[m_listLandInfo[i].nlandId].ChangeMainIcon(false, strName);
					}
				}
			}else{
				if(m_dicIconClass != null && m_dicIconClass.Count > 0){
					bool bExist = false;
					foreach(KeyValuePair<int,FMCompetitionMissionIcon> pair in m_dicIconClass) {
						if(pair.Key == m_listLandInfo[i].nlandId)
						{
							bExist = true;
							break;
						}
					}
					
					if (bExist)
					{
						m_dicIconClass[m_listLandInfo[i].nlandId].ChangeMainIcon(true, string.Empty);
					}
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the shown progress from m_listLandInfo. Visit missions add a sub-icon or check
	/// mark per visitor; Own and Landmark missions colour each land's success image and then test
	/// for overall success. bInit only decides whether the success animation plays. Combo and Null
	/// fall through the switch and change nothing.
	/// </summary>
	public void SetMissionRenewal(bool bInit = false)
	{
		switch (eSuccessType) 
		{
			case FM_MissonSuccessType.Visit:
				for (int i = 0; i < m_listLandInfo.Count; ++i )
				{
					if (m_listLandInfo[i].listOrder != null && m_listLandInfo[i].listOrder.Count > 0) 
					{
						for (int j = 0; j < m_listLandInfo[i].listOrder.Count; ++j) 
						{
							MB_CHESSMAN eOrder = (MB_CHESSMAN)m_listLandInfo[i].listOrder[j]; 
							if (m_dicIconClass != null && m_dicIconClass.Count > 0) 
							{
								bool bExist = false;
								foreach(KeyValuePair<int,FMCompetitionMissionIcon> pair in m_dicIconClass) 
								{
									if(pair.Key == m_listLandInfo[i].nlandId)
									{
										bExist = true;
									}
								}
								
								// Defaults to true, so a land with no registered marker never gets
								// a check mark; a mark is placed only when the marker exists and
								// AddSubIcon returns false.
								bool bSuccess = true;
								if (bExist)
								{
									bSuccess = m_dicIconClass[m_listLandInfo[i].nlandId].AddSubIcon(eOrder);
								}


								if (!bSuccess)
								{
									for (int cs = 0; cs < m_listCheckSprite.Count; ++cs)
									{
										if (m_listCheckSprite[cs].nLandId == m_listLandInfo[i].nlandId)
										{
											bool bAddOrder = false;
											for (int ld = 0; ld < m_listCheckSprite[cs].listOrder.Count; ++ld) 
											{
												// Finding any free slot only allows a single write
												// per order; the slot actually written is worked out
												// below from the player's team or seat.
												if (!bAddOrder)
												{
													if (m_listCheckSprite[cs].listOrder[ld] == MB_CHESSMAN.NULL)
													{
														bAddOrder = true;
														int nAddIndex = -1;
														MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder(eOrder);

														// In team games, TEAM_A_1 and TEAM_A_2 share slot 0
														// and every other team uses slot 1, which matches
														// the two slots per land that InitCheckObj builds in
														// team mode.
														if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) 													
														{ 
															if (curChessman.e_Team == MB_TEAM.TEAM_A_1 || curChessman.e_Team == MB_TEAM.TEAM_A_2) 
															{
																nAddIndex = 0;
															} else 
															{ 
																nAddIndex = 1;
															}
														} else 
														{ 
														
															// Otherwise the slot comes from the player's wait
															// position, remapped through GetSlotIdx when exactly
															// two chessmen exist; any result above 2 becomes -1
															// and no mark is placed, for example a wait position
															// of 3 in a four-player game.
															int nWaitIndex = MBUtil.GetWaitPosition(curChessman.nUserInfoIndex);							
															nAddIndex = nWaitIndex;
															if (MBChessManManager.Instance().GetChessManCnt() == 2 
																&& MBChessManManager.Instance().GetChessManCnt() == 2)
															{
																nAddIndex = MBUtil.GetSlotIdx(nWaitIndex);
															}

															if (nAddIndex > 2)
															{
																nAddIndex = -1;
															}
														}


														if (nAddIndex != -1)
														{
															m_listCheckSprite[cs].listOrder[nAddIndex] = eOrder;
															m_listCheckSprite[cs].listSprite[nAddIndex].gameObject.SetActive(true);
															m_listCheckSprite[cs].listLabel[nAddIndex].gameObject.SetActive(true);

															// A yellow sprite gets a darker label colour and
															// every other colour gets white text.
															if (GetColorString(curChessman) == "yellow") {
																m_listCheckSprite[cs].listLabel[nAddIndex].color = new Color (0.5803922f, 0.28627452f, 0.0f);
															} else {
																m_listCheckSprite[cs].listLabel[nAddIndex].color = new Color (1.0f, 1.0f, 1.0f);
															}

															m_listCheckSprite[cs].listLabel[nAddIndex].text = MBText.ingame_landinfo_buff_visit;
															m_listCheckSprite[cs].listSprite[nAddIndex].spriteName = "img_visit_" + GetColorString(curChessman);
														}
													}
												}
											}
										}
									}
								}
							}
						}
					}
				}
			break;
			// Own and Landmark share one path: success image i takes the mold sprite in the colour
			// of land i's first order, and images of unoccupied lands are hidden.
			case FM_MissonSuccessType.Own:
			case FM_MissonSuccessType.Landmark:			
				for (int i = 0; i < m_listLandInfo.Count; ++i )
				{
					if ( m_listLandInfo[i].listOrder != null && m_listLandInfo[i].listOrder.Count > 0 )
					{
						
						MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder( (MB_CHESSMAN)m_listLandInfo[i].listOrder[0] ); 
						
						string strName = null; 
						if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM) { 
							strName = MBUtil.GetUserTeamColorName(curChessman.e_Team);
						} else { 
							strName = MBUtil.GetUserColorName(curChessman.nUserInfoIndex);
						}

						string strSpriteName = string.Format("img_nation_mold_{0}" , strName);
						m_listSuccessImg[i].spriteName = strSpriteName;
						
						// On the initial call the success animation plays and is switched off
						// again two seconds later; on later refreshes it stays off.
						if ( bInit )
 						{
							Animator SuccessAni = m_listSuccessImg[i].GetComponent<Animator>(); 
							if ( SuccessAni != null)
							{
								SuccessAni.enabled = true; 
							
								MBGlobal.Instance ().DelayFunc (2.0f, 
                                                                delegate()   {
	                                SuccessAni.enabled =false;
	                            }

	                            );
							}
						}
						else
						{
							Animator SuccessAni = m_listSuccessImg[i].GetComponent<Animator>(); 
							if ( SuccessAni != null )
							{
								SuccessAni.enabled = false; 
							}
						}

						// This checks for a null list and entry but not the list length, so
						// m_listNationText needs at least as many entries as there are target
						// lands.
						if ( m_listNationText != null 
							 && m_listNationText[i] != null )
						{
							UILabel label = m_listNationText[i];
							label.color = MBUtil.GetMissionNationTextColor ( curChessman.nUserInfoIndex );			
							label.effectColor = MBUtil.GetMissionLineTextColor ( curChessman.nUserInfoIndex );			
									
						}

						m_listSuccessImg[i].gameObject.SetActive(true);
					}
					else
					{
						m_listSuccessImg[i].gameObject.SetActive(false);
					}

					// Runs once per land inside the loop, and each call recolours every marker, so
					// the final state matches a single call made after the loop.
					ChangeMissionIcon ();
				}
				// Nobody satisfies every land any more: the icon of the previous first winner is
				// removed and the completion mark is hidden.
				if (GetSuccessOrder().Count == 0)
				{
						
					if ( m_listCompleteOrder.Count > 0 ) {
						RemoveUserIcon(m_listCompleteOrder[0]);
						m_listCompleteOrder.Clear();
					}

					SetComplete(false);


					// Undoes the control-land owner and the IsMissionCon and ConMissionOrder
					// values that setData sets for this mission id when it succeeds.
					if (m_nMissionId == 151) 
					{
					
						if (MBGamePlayManager.Instance().m_ScriptConLand != null) {
							MBGamePlayManager.Instance().m_ScriptConLand.SetActiveOwner (false, MB_CHESSMAN.NULL); //컨트롤장치 원래대로 돌려줌
						}
						
						MBGamePlayManager.Instance().IsMissionCon = false; //절대 권한 처리
						MBGamePlayManager.Instance().ConMissionOrder = MB_CHESSMAN.NULL; //절대 권한 처리
					}
				}
				else
				{
					// Keeps the winners so their icon can be removed if success is lost later; on
					// a reconnect no success sequence runs, so the completion mark is shown
					// straight away.
					m_listCompleteOrder = GetSuccessOrder();
					if (eState == FM_MissionState.Reconnect) 
					{
						SetComplete( true );			
					}
				}
			break;
		}
	}

	/// <summary>
	/// Candidates are the orders on the first target land. A candidate is kept when every land
	/// holds it or a teammate, with each land counted at most once. For example, with lands [1,3]
	/// and [3], candidate 3 matches both lands (count 2 of 2) and is kept, while 1 matches only the
	/// first land (count 1) and is dropped. The result is empty when there are no lands or the
	/// first land is empty, and it can hold several teammates from the same team.
	/// </summary>
	public List<int> GetSuccessOrder()
	{
		List<int> listOrder = new List<int>();
		List<int> listCombineOrder = new List<int>();

		if (m_listLandInfo != null 
			&& m_listLandInfo.Count > 0)
		{
			if (m_listLandInfo[0].listOrder.Count > 0)
			{
				for (int i = 0;i < m_listLandInfo[0].listOrder.Count ; ++i)
				{
					listCombineOrder.Add(m_listLandInfo[0].listOrder[i]);				
				}
			}
		}

		for (int i = 0; i < listCombineOrder.Count ; ++i)
		{
			int nCheckOrder = listCombineOrder[i];

			int nCheckCnt = 0;
			
			for (int j = 0; j < m_listLandInfo.Count; ++j )
			{
				for (int k = 0; k < m_listLandInfo[j].listOrder.Count ; ++k ) 
				{
					if (MBUtil.IsSameTeam((MB_CHESSMAN)nCheckOrder, (MB_CHESSMAN)m_listLandInfo[j].listOrder[k]))
					{
						nCheckCnt += 1;
						break;
					}
				}
			}
			
			// Each land adds at most one match, so the count reaches the land total only if the
			// order or a teammate is on every land.
			if (m_listLandInfo.Count == nCheckCnt)
			{
				listOrder.Add(nCheckOrder);
			}
		}
		return listOrder;
	}

	/// <summary>
	/// Clears the visual progress after the success display. For Visit, it removes the winners'
	/// sub-icons from every marker and frees their check-mark slots, and those of their teammates,
	/// on every land, then hides the completion mark. For Own and Landmark, it only stops the
	/// success animations and leaves the images shown.
	/// </summary>
	public void SetSuccessAfter()
	{
		switch (eSuccessType) 
		{
		case FM_MissonSuccessType.Visit:
			List<int> listOrder = GetSuccessOrder();
			
			// GetSuccessOrder always returns a list, so this branch always runs, even when the
			// list is empty; in that case only the OffSubIcon calls and SetComplete(false) have an
			// effect.
			if ( listOrder != null )
			{
				foreach(KeyValuePair<int,FMCompetitionMissionIcon> pair in m_dicIconClass) 
				{
					pair.Value.OffSubIcon(listOrder);
				}

				for(int i = 0; i < listOrder.Count ; ++i)
				{
					int nCheckOrder = listOrder[i];					
					
					for (int j = 0; j < m_listLandInfo.Count ; ++j )
					{
						if ( m_listLandInfo[j].listOrder != null && m_listLandInfo[j].listOrder.Count > 0) 
						{
							for (int k = 0; k < m_listLandInfo[j].listOrder.Count; ++k) 
							{
								int nLandOrder = m_listLandInfo[j].listOrder[k]; 
								
								if (MBUtil.IsSameTeam((MB_CHESSMAN)nLandOrder, (MB_CHESSMAN)nCheckOrder))
								{

									for (int h=0; h < m_listCheckSprite.Count ; ++h )
									{
										if (m_listCheckSprite[h].nLandId == m_listLandInfo[j].nlandId)
										{
											for (int m =0 ;m <m_listCheckSprite[h].listOrder.Count ; ++m) 
											{
												if (MBUtil.IsSameTeam(m_listCheckSprite[h].listOrder[m], (MB_CHESSMAN)nCheckOrder )) 
												{
													// Writing NULL back returns the slot to the free
													// pool that SetMissionRenewal searches, so the same
													// player can be marked again on a later visit.
													m_listCheckSprite[h].listOrder[m] = MB_CHESSMAN.NULL; 
													m_listCheckSprite[h].listSprite[m].gameObject.SetActive(false);
													m_listCheckSprite[h].listLabel[m].gameObject.SetActive(false);
	 
												}
											}
										}
									}
								}
							}
						}
					}
				}
				SetComplete( false );
			}
			break;
		case FM_MissonSuccessType.Own:
		case FM_MissonSuccessType.Landmark:
			for (int i = 0; i < m_listLandInfo.Count; ++i )
			{
				if ( m_listLandInfo[i].listOrder != null && m_listLandInfo[i].listOrder.Count > 0) 
				{
					Animator SuccessAni = m_listSuccessImg[i].GetComponent<Animator>(); 
					if ( SuccessAni != null ) 
					{
						SuccessAni.enabled = false; 
					}
				}
			}
		break;
		}
	}
	
	/// <summary>
	/// Shows or hides the mission panel. Visible and automatic means an announcement: narration
	/// plays, the panel animator and Fx-Get effect run, and both the close button and the mission
	/// button are hidden. Every other combination leaves the effect off and the buttons on.
	/// </summary>
	public void PlaySubMission( bool _bVisible, bool bAuto )
	{
		if ( _bVisible
            && bAuto )
		{
            bAutoOpenPopup = true;
		} 
		else
		{
            bAutoOpenPopup = false;
		}
	
		if (_bVisible) 
		{
			// Opening the panel first closes any open selection popup so the two do not overlap.
			MBPopupManager.Instance().CloseSelectPopup(MB_POPUP_TYPE.NULL);
		} 
		else 
		{
			MissionBtnOnOff (true);
		}

		if (_bVisible && bAuto) {
			MBSoundManager.Instance ().PlayOneShot ("nar_mission_gen", 1.0f);
		}

		if (m_objMissionRoot != null )
		{
			m_objMissionRoot.SetActive(_bVisible);
		}
		if (bAuto && _bVisible == true) {			
			m_aniMainMission.enabled = true;
			m_objMissionRoot.transform.Find("Fx-Get").gameObject.SetActive(true);
		}
		else
		{
			m_aniMainMission.enabled = false;
			m_objMissionRoot.transform.Find("Fx-Get").gameObject.SetActive(false);
		}

		if ( bAuto == true && _bVisible == true )
 		{
			if (m_objXBtn != null )
			{
				m_objXBtn.SetActive( false );
			}
			MissionBtnOnOff(false);
		}
		else
		{
			MissionBtnOnOff (true);
			if (m_objXBtn != null )
			{
				m_objXBtn.SetActive( true );
			}
		}
	}


	/// <summary>
	/// Acts as a toggle: if this object is active in the hierarchy it asks to close, otherwise it
	/// opens the panel manually, which leaves the close button usable.
	/// </summary>
	public void OnclickedMissionOn()
	{
		if ( IsMissionEffecting == true )
		{
			return; 
		}
		
		if (transform.gameObject.activeInHierarchy == true) {
			OnclickedMissionOff ();
		}else{
			PlaySubMission( true, false );
		}
	}
	
	/// <summary>
	/// A null button reference is ignored, so this is harmless before StartInit has found the
	/// button.
	/// </summary>
	public void MissionBtnOnOff( bool _bVisible )
	{
		Debug.Log1 ("_bVisible" + _bVisible);
		if (m_objMissionBtn != null) {
			m_objMissionBtn.SetActive(_bVisible);
		}
	}

	/// <summary>
	/// Manual close is ignored while the panel was auto-opened; the timed callback that opened it
	/// is expected to close it through PlaySubMission(false, false).
	/// </summary>
	public void OnclickedMissionOff()
	{		
		if ( bAutoOpenPopup == false )
		{		
			m_objMissionRoot.SetActive( false );
 		}
	}


	/// <summary>
	/// Shows both star groups for the current combo type; it only ever turns groups on, and
	/// StartInit is what turns them off.
	/// </summary>
	public void SetComboIconInit()
	{
		switch (eComboIconType) 
		{
		case FM_COMBO_ICON_TYPE.TWO:
			m_objLeftTwoParent.SetActive(true);
			m_objRightTwoParent.SetActive(true);
			break;
		case FM_COMBO_ICON_TYPE.THREE:
			m_objLeftThreeParent.SetActive(true);
			m_objRightThreeParent.SetActive(true);
			break;
		case FM_COMBO_ICON_TYPE.FOUR:
			m_objLeftFourParent.SetActive(true);
			m_objRightFourParent.SetActive(true);
			break;
		case FM_COMBO_ICON_TYPE.FIVE:
			m_objLeftFiveParent.SetActive(true);
			m_objRightFiveParent.SetActive(true);
			break;
		}
	}

	/// <summary>
	/// Hides only the stars of the current combo type, so stars left over from a different type are
	/// not touched.
	/// </summary>
	public void AllOffComboIcon()
	{
		switch (eComboIconType) 
		{
		case FM_COMBO_ICON_TYPE.TWO:
			for (int i = 0; i < m_listLeftTwoStar.Count; ++i)
 			{
				m_listLeftTwoStar[i].gameObject.SetActive(false);
			}
			
			for (int i = 0; i < m_listRightTwoStar.Count; ++i)
 			{
				m_listRightTwoStar[i].gameObject.SetActive(false);
			}
			break;
		case FM_COMBO_ICON_TYPE.THREE:
			for (int i = 0; i < m_listLeftThreeStar.Count; ++i)
			{
				m_listLeftThreeStar[i].gameObject.SetActive(false);
			}
			
			for (int i = 0; i < m_listRightThreeStar.Count; ++i)
			{
				m_listRightThreeStar[i].gameObject.SetActive(false);
			}
			break;
		case FM_COMBO_ICON_TYPE.FOUR:
			for (int i = 0; i < m_listLeftFourStar.Count; ++i)
			{
				m_listLeftFourStar[i].gameObject.SetActive(false);
			}
			
			for (int i = 0; i < m_listRightFourStar.Count; ++i)
			{
				m_listRightFourStar[i].gameObject.SetActive(false);
			}
			break;
		case FM_COMBO_ICON_TYPE.FIVE:
			for (int i = 0; i < m_listLeftFiveStar.Count; ++i)
			{
				m_listLeftFiveStar[i].gameObject.SetActive(false);
			}

			for (int i = 0; i < m_listRightFiveStar.Count; ++i)
			{
				m_listRightFiveStar[i].gameObject.SetActive(false);
			}
			break;
		}
	}

	/// <summary>
	/// Redraws combo progress from the manager's combo list: the local player's entry fills
	/// right-hand stars and every other entry fills left-hand stars, with nCnt stars each. Counts
	/// beyond the star list are ignored. Several non-local entries write to the same left stars, so
	/// with counts 3 then 1, left stars 0 to 2 stay on and star 0 takes the second entry's colour.
	/// </summary>
	public void SetComboIcon()
	{
		if (MBGamePlayManager.Instance ().m_listComboMission == null) {
			return;
		}


		List<FMComboMission> listComboMission = MBGamePlayManager.Instance ().m_listComboMission;

		AllOffComboIcon ();
		MB_CHESSMAN eLocalOrder = MBChessManManager.Instance().e_LocalUserOrder;

		foreach (var item in listComboMission)
		{
			string strStarImgName = "mission_star_icon3";
			
			FMComboMission spInfo = item; 
			if (spInfo.eOrder == eLocalOrder)
			{		
				MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder(spInfo.eOrder);
				// The star colour comes from the chessman's wait position: position 0 gets the red
				// sprite and every other position the blue one.
				if (curChessman.nWaitPos == 0) {		
					strStarImgName += "_red";
				} else {		
					strStarImgName += "_blue";
					
				}				

				switch (eComboIconType) 
				{
				case FM_COMBO_ICON_TYPE.TWO:
					for (int i = 0; i < spInfo.nCnt; ++i )
 					{
                        if (i < m_listRightTwoStar.Count)
                        {
                            m_listRightTwoStar[i].spriteName = strStarImgName;
                            m_listRightTwoStar[i].gameObject.SetActive(true);
                        }
					}
					break;
				case FM_COMBO_ICON_TYPE.THREE:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listRightThreeStar.Count)
                        {
                            m_listRightThreeStar[i].spriteName = strStarImgName;
                            m_listRightThreeStar[i].gameObject.SetActive(true);
                        }
                    }
					break;
				case FM_COMBO_ICON_TYPE.FOUR:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listRightFourStar.Count)
                        {
                            m_listRightFourStar[i].spriteName = strStarImgName;
                            m_listRightFourStar[i].gameObject.SetActive(true);
                        }
                    }
					break;
				case FM_COMBO_ICON_TYPE.FIVE:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listRightFiveStar.Count)
                        {
                            m_listRightFiveStar[i].spriteName = strStarImgName;
                            m_listRightFiveStar[i].gameObject.SetActive(true);
                        }
					}
					break;
				}
			}
			else 
			{
				MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder(spInfo.eOrder);
				if (curChessman.nWaitPos == 0) {		
					strStarImgName += "_red";
				} else {		
					strStarImgName += "_blue";
					
				}

				switch (eComboIconType) 
				{
				case FM_COMBO_ICON_TYPE.TWO:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listLeftTwoStar.Count)
                        {
                            m_listLeftTwoStar[i].spriteName = strStarImgName;
                            m_listLeftTwoStar[i].gameObject.SetActive(true);
                        }
					}
					break;
				case FM_COMBO_ICON_TYPE.THREE:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listLeftThreeStar.Count)
                        {
                            m_listLeftThreeStar[i].spriteName = strStarImgName;
                            m_listLeftThreeStar[i].gameObject.SetActive(true);
                        }
					}
					break;
				case FM_COMBO_ICON_TYPE.FOUR:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listLeftFourStar.Count)
                        {
                            m_listLeftFourStar[i].spriteName = strStarImgName;
                            m_listLeftFourStar[i].gameObject.SetActive(true);
                        }
					}
					break;
				case FM_COMBO_ICON_TYPE.FIVE:
					for (int i = 0; i < spInfo.nCnt; ++i )
					{
                        if (i < m_listLeftFiveStar.Count)
                        {
                            m_listLeftFiveStar[i].spriteName = strStarImgName;
                            m_listLeftFiveStar[i].gameObject.SetActive(true);
                        }
                    }
					break;
				}
			}
			
		}

	}

	/// <summary>
	/// Main entry point; the call order inside matters. The combo type is set from the mission id
	/// before the stars are drawn, and eSuccessType is assigned before MissionInit because
	/// InitCheckObj and LoadGoldKeyObject read it. bInit rebuilds text, markers and check slots,
	/// and the state then chooses between a plain refresh and the success sequence.
	/// </summary>
	public void setData(int _state , int _id, int _nSuccessType, bool bInit, int nFocusLine)
	{
		m_nMissionId = _id;

		eState = (FM_MissionState)_state;

		// Only these two ids set the star layout; any other id keeps the type left over from an
		// earlier call.
		if (m_nMissionId == 160) {
			eComboIconType = FM_COMBO_ICON_TYPE.TWO;
		} else if (m_nMissionId == 161) {
			eComboIconType = FM_COMBO_ICON_TYPE.FOUR;
		}

		// Success type 4 (Combo) shows the text goal panel and every other type shows the image
		// panel; InitData hides both beforehand, so only one is visible.
		if (_nSuccessType == 4) 
		{
			if (m_objMissionText != null)
			{
				m_objMissionText.SetActive(true);
			}
		} 
		else 
		{
			if (m_objMissionImg != null)
			{
				m_objMissionImg.SetActive(true);
			}
		}

		SetComboIconInit ();
		SetComboIcon ();

 		eSuccessType = (FMCompetitionMission.FM_MissonSuccessType)_nSuccessType;

		m_nFocusLine = nFocusLine;
		if (bInit == true) 
		{
			MissionInit();
		}

		if (eState == FM_MissionState.Renewal) 
		{
			MissionBtnOnOff(true);
		}

		switch (eState) 
		{
			case FM_MissionState.Start:
				SetMissionRenewal();
			break;			
			case FM_MissionState.Renewal:
				SetMissionRenewal();
			break;			
			// Success runs two timers. After 3 s the popup closes, progress is cleared by
			// SetSuccessAfter and the current action is finished. After 1 s (initial call) or 0.2
			// s (later call), user icons are added for Own and Landmark and the completion mark is
			// requested. Because SetComplete itself waits 1 s, the mark appears at about 2 s or
			// 1.2 s.
			case FM_MissionState.Success:
				if (bInit == true) {
					SetMissionRenewal (); 
					IsMissionEffecting = true;
					PlaySubMission (true, true);
					MBGlobal.Instance ().DelayFunc (3.0f, 
	                delegate() {
						IsMissionEffecting = false;
						PlaySubMission (false, false);
						SetSuccessAfter ();
		                
		                if ( MBGamePlayManager.Instance().m_CurAction != null )
		                {
		                   MBGamePlayManager.Instance().m_CurAction.ActionFinished (MB_GAME_ACTION.COMPETITION_MISSION_INFO, string.Empty); 
		                }
		            }
		            
		            ); 

                    MBGlobal.Instance().DelayFunc(1f, delegate() {
                        if (eSuccessType != FM_MissonSuccessType.Visit
                            && eSuccessType != FM_MissonSuccessType.Combo)
                        {
                            SetAddUserIcon();
                        }

                        SetComplete(true);
                    });
                } 
				else 
				{
					SetMissionRenewal ();
					PlaySubMission(true, true);
					IsMissionEffecting = true;
					MBGlobal.Instance ().DelayFunc (3.0f,
                    delegate() {
					        
                        PlaySubMission(false, false);
						SetSuccessAfter ();
						IsMissionEffecting = false;
						
						if ( MBGamePlayManager.Instance().m_CurAction != null )
		                {
		                    MBGamePlayManager.Instance().m_CurAction.ActionFinished (MB_GAME_ACTION.COMPETITION_MISSION_INFO, string.Empty); 
		                }

					});
                    
                    MBGlobal.Instance().DelayFunc(0.2f, delegate () {
                        if (eSuccessType != FM_MissonSuccessType.Visit
                            && eSuccessType != FM_MissonSuccessType.Combo)
                        {
                            SetAddUserIcon();
                        }

                        SetComplete(true);
                    });
                }

                // For this mission id, the first winner becomes ConMissionOrder and IsMissionCon
                // is set; SetMissionRenewal clears both when success is lost.
                if (m_nMissionId == 151)
				{
					List<int> listOrder = GetSuccessOrder();
					
					
					if ( listOrder.Count > 0 )
					{
						MBGamePlayManager.Instance().ConMissionOrder = (MB_CHESSMAN)listOrder[0]; 
					}
					
					MBGamePlayManager.Instance().IsMissionCon = true; 
				}



				// Board focus is applied only when the success is not part of an initial rebuild.
				// The mission's focus type selects lands to highlight: 1 means every target land,
				// 2 means the reward lands, 4 means lands owned by anyone outside the first
				// winner's team, and 5 means non-edge lands on m_nFocusLine; 0, 3 and unknown
				// types select nothing.
				if(bInit == false)
				{
						FMComMissionData selectData = null; 
						// The first matching mission entry is used.
						for (int i = 0; i < FMComMissionData.Instance().m_listComMissionData.Count ; ++i )
						{
							FMComMissionData infoData = FMComMissionData.Instance().m_listComMissionData[i]; 
							if (infoData.m_nMissionId == m_nMissionId )
							{
								selectData = infoData; 
								break; 
							}
						}
	
						if (selectData != null)
						{
							Debug.Log1("selectData.m_nFocusType : " + selectData.m_nFocusType);

							List<int> listLandId = new List<int>();
							
							switch (selectData.m_nFocusType)
							{
							case 0:
								break;
							case 1:	
								for (int i = 0; i < m_listLandInfo.Count; ++i)
								{
									listLandId.Add(m_listLandInfo[i].nlandId);
								} 
								break;
							case 2:			
								for (int i = 0 ; i < m_listRewardLand.Count; ++i) 
								{
									listLandId.Add(m_listRewardLand[i]);
								}
								
								break;
							case 3:			
								break;
							case 4:
								List<int> listOrder = GetSuccessOrder();
								if (listOrder != null && listOrder.Count > 0) 
								{
									MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)(listOrder[0])); 
									List<MBLand> tempList = MBLandManager.Instance().GetLandList();
									for (int i = 0; i < tempList.Count; ++i) 
									{
										if (!MBUtil.IsSameTeam(tempList[i].e_Owner, curChessman.e_Order) && tempList[i].e_Owner != MB_CHESSMAN.NULL) {
											listLandId.Add(tempList[i].n_Id);
										}
									}
								}
							break;
							case 5:
								for (int i = 0; i < MBLandManager.Instance().GetLandList().Count; ++i) 
								{
									MBLand tempLand = MBLandManager.Instance().GetLandList()[i];
									
									if (m_nFocusLine == (int)tempLand.emLandLine) 
									{
										Debug.Log1("land.n_Id : " + tempLand.n_Id);
										if(!MBLandManager.Instance().IsEdgeLand(tempLand.n_Id)) 
										{
											listLandId.Add(tempLand.n_Id);
										}
									}
								}
							break;
							}
							
							// An empty selection skips SetDarkBright entirely. Land id 8 in the
							// selection sets bPrisonAniPlaying on the manager before the highlight
							// is applied.
							if (listLandId.Count > 0)
							{
								for(int i = 0 ; i < listLandId.Count;++i)
								{
									if(listLandId[i] == 8){
										MBGamePlayManager.Instance().bPrisonAniPlaying = true;
									}
								}
								MBLandManager.Instance().SetDarkBright(listLandId);
							}
						}
				}
				// Set on every Success path, whatever bInit and the focus type are.
				MBGamePlayManager.Instance().IsMissionPlaying = true; 
			break;
			case FM_MissionState.Reconnect:
				SetMissionRenewal ();
			break;
		}
		
	}
	

	/// <summary>
	/// Shows or hides the completion mark, with the animator enabled only while the mark is not
	/// complete. Normal play with true plays a sound, shows the object after 1 s and disables the
	/// animator at 2 s; with false it hides the object at once and enables the animator through a
	/// zero delay. On reconnect the animator switches immediately and the object follows 0.1 s
	/// later, with no sound.
	/// </summary>
	public void SetComplete( bool _bComplete )
	{
		if (m_objComplete != null)
		{						
			bool bIsRecon = false; 
			if (eState == FM_MissionState.Reconnect) 
			{
				bIsRecon = true; 
			}

			if ( bIsRecon == false )
			{
				float fDelay = 0.0f; 

				if ( _bComplete ) {
					MBSoundManager.Instance ().PlayOneEffect ("smission_complete", false);
					fDelay = 1.0f; 
					MBGlobal.Instance ().DelayFunc (fDelay,
	                                               delegate() {
						m_objComplete.gameObject.SetActive (_bComplete);
						}
		            );
					fDelay += 1.0f; 
				} else {
					m_objComplete.gameObject.SetActive (_bComplete);
				}
                        
				MBGlobal.Instance ().DelayFunc (fDelay, 
                                               delegate() {
					m_aniComplete.enabled = !_bComplete; 
	               }
	               ); 
			}
			else
			{
				m_aniComplete.enabled = !_bComplete; 

				MBGlobal.Instance ().DelayFunc (0.1f, 
            	delegate() {                
					 m_objComplete.gameObject.SetActive (_bComplete);
				}
                );
			}
		}
	} 

	/// <summary>
	/// Shows one nation image, mold and label per target land and hides the rest, then places the
	/// images on fixed x positions symmetric around 0, for example -210, 0 and 210 for three lands.
	/// Lands that GetLandById cannot find keep their previous sprite, text and position.
	/// </summary>
	public void SetNation()
	{
		int nCnt = m_listLandInfo.Count; 
		for (int i = 0; i < m_listNationImg.Count; ++i )
		{
			if (nCnt <= i)
			{
 				m_listNationImg[i].gameObject.SetActive(false);
				m_listMoldImg[i].gameObject.SetActive(false);
				m_listNationText[i].gameObject.SetActive(false);
			}
			else
 			{
 				m_listNationImg[i].gameObject.SetActive(true);
				m_listMoldImg[i].gameObject.SetActive(true);
				m_listNationText[i].gameObject.SetActive(true);
			}
		}

		// Positions exist only for two, three or four lands.
		float[] fXPos = null; 

		switch (m_listLandInfo.Count)  
		{
		case 2:
			fXPos = new float[] { -120.0f, 120.0f }; 
		break;
		case 3:
			fXPos = new float[] { -210.0f, 0.0f, 210.0f }; 
		break;
		case 4:
			fXPos = new float[] { -270.0f, -90.0f,  90.0f, 270.0f }; 
		break;
		}

		Debug.Log1("m_listLandInfo : " + m_listLandInfo.Count);
		for (int i = 0; i < m_listLandInfo.Count; ++i )
		{		
			MBLand land = MBLandManager.Instance().GetLandById(m_listLandInfo[i].nlandId);
 			if (land != null)
			{
				m_listNationImg[i].spriteName = land.obj_LandData.m_objNation.m_strSpriteName;

				m_listNationText[i].text = land.obj_LandData.str_BoardName;

				m_listNationImg[i].transform.localPosition = new Vector3( fXPos[i], 4.0f, 0.0f); 
			}
		}
	}

	/// <summary>
	/// Returns true when at least one gold key slot holds a land number other than 0; InitGoldKey
	/// and SetIcon use 0 to mean an empty slot.
	/// </summary>
	public bool CheckIcon()
	{
		bool bOpen = false;
		if (MBGamePlayManager.Instance ().m_SPMissionArr != null) {
			for (int i = 0; i < MBGamePlayManager.Instance().m_SPMissionArr.Length; ++i) {
				if (MBGamePlayManager.Instance ().m_SPMissionArr[i].GetLandNum () != 0) {
					bOpen = true;
				}
			}
		}
		
		return bOpen;
	}

	/// <summary>
	/// Creates the manager's slot array if needed, then empties every slot and destroys its marker
	/// object.
	/// </summary>
	public void InitGoldKey()
	{
		if (MBGamePlayManager.Instance ().m_SPMissionArr == null) {
			MBGamePlayManager.Instance (). InitSpMissionKeyList (MBConst.INGAME_SPMISSON_TOTALCNT);
		}
		
		for (int i = 0; i < MBGamePlayManager.Instance().m_SPMissionArr.Length; ++i) {			
			 
			
			MBGamePlayManager.Instance ().m_SPMissionArr [i].SetLandNum (0);
			MBGamePlayManager.Instance ().m_SPMissionArr [i].DestoryObj ();
		}
	}
	/// <summary>
	/// Rebuilds the board markers: when there are target lands the slots are emptied, the marker
	/// dictionary is cleared, and slot i is given land i and a freshly loaded marker. Lands beyond
	/// the slot count get no marker. On reconnect, progress is then reapplied, because the new
	/// markers start without sub-icons.
	/// </summary>
	public void SetIcon()
	{
		if ( m_listLandInfo != null && m_listLandInfo.Count > 0)
		{
			if (MBGamePlayManager.Instance ().m_SPMissionArr == null) {
				MBGamePlayManager.Instance (). InitSpMissionKeyList (MBConst.INGAME_SPMISSON_TOTALCNT);
			}
			
			for (int i = 0; i < MBGamePlayManager.Instance().m_SPMissionArr.Length; ++i) {							
				MBGamePlayManager.Instance ().m_SPMissionArr [i].SetLandNum (0);
				MBGamePlayManager.Instance ().m_SPMissionArr [i].DestoryObj ();
			}
		}

		if (m_dicIconClass == null)
		{
			m_dicIconClass = new  Dictionary<int, FMCompetitionMissionIcon>();
		} else {
			m_dicIconClass.Clear();
		}


		for (int i = 0; i < MBGamePlayManager.Instance().m_SPMissionArr.Length; ++i)	
		{			
			if (i < m_listLandInfo.Count)
			{
				int nLandId = m_listLandInfo[i].nlandId;	
				
				// Right after the reset every slot holds 0, so this check only skips a land whose
				// id is 0.
				if (MBGamePlayManager.Instance ().m_SPMissionArr [i].GetLandNum () != nLandId) {
					MBGamePlayManager.Instance ().m_SPMissionArr [i].SetLandNum (nLandId);

					MBLand land = MBLandManager.Instance().GetLandById (nLandId);
					LoadGoldKeyObject (land, nLandId);
				} 
			}
		}
		
		if ( eState == FM_MissionState.Reconnect ) 
		{			
			SetMissionRenewal ();	
		}
	}

	/// <summary>
	/// Expects a chessman to exist for the order; there is no null check here, unlike
	/// SetAddUserIcon.
	/// </summary>
	public void RemoveUserIcon(int nOrder)
	{
		MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)nOrder);
		curChessman.obj_UserInfo.SetActiveMissionIcon (false,false);
	}

	/// <summary>
	/// Turns on the mission icon for every current winner that still has a chessman; winners
	/// without one are skipped.
	/// </summary>
	public void SetAddUserIcon()
	{
		List<int> listSuccessOrder = GetSuccessOrder (); 
		for( int i = 0;i < listSuccessOrder.Count ; ++i)
		{
			MBChessMan curChessman = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)listSuccessOrder[i]);
			
			if (curChessman != null)
			{
				curChessman.obj_UserInfo.SetActiveMissionIcon (true,false);
			}			
		}
	}

	/// <summary>
	/// Rebuilds the Visit check-mark slots. It hides every parent group, then gives each target
	/// land a CheckSprite holding the pool entries i*n through (i+1)*n-1, where n is 2 in team
	/// games and otherwise the chessman count. For example, land 1 with three players takes entries
	/// 3, 4 and 5. Only n of 2 or 3 is handled; other counts leave the land without check slots.
	/// </summary>
	public void InitCheckObj()
	{
		for (int i = 0; i < m_listObjCheckParentTwo.Count; ++i)
 		{
            m_listObjCheckParentTwo[i].gameObject.SetActive(false);
        }
		for (int i = 0; i < m_listObjCheckParentThree.Count; ++i)
		{
            m_listObjCheckParentThree[i].gameObject.SetActive(false);
        }

		if (eSuccessType == FM_MissonSuccessType.Visit) 
		{		
			for (int i = 0; i < m_listLandInfo.Count; ++i)
			{
				CheckSprite checkSprite = new CheckSprite();

				// Slots start as NULL and hidden, so SetMissionRenewal treats them all as free
				// until a visit is recorded.
				checkSprite.nLandId = m_listLandInfo[i].nlandId; 
				int nWaitCnt = 0;

				if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
				{
					nWaitCnt = 2;

				}else
				{
					nWaitCnt = MBChessManManager.Instance().GetChessManList().Count;
				}

				switch(nWaitCnt)
				{
					case 2: 
						for (int j = 0; j < m_listCheckImgTwo.Count; ++j ) 
						{
							m_listCheckImgTwo[j].gameObject.SetActive( false ); 
							
							int nIndex = i  * nWaitCnt ; 
							int nNextIndex = (i + 1) * nWaitCnt; 
							
							if ( j >= nIndex && j < nNextIndex)
							{
								checkSprite.listSprite.Add(m_listCheckImgTwo[j]);	
								checkSprite.listLabel.Add(m_listCheckTextTwo[j]);
								checkSprite.listOrder.Add(MB_CHESSMAN.NULL);								
							}
						}
						m_listCheckSprite.Add(checkSprite);					
						
						
						for (int j = 0; j < m_listObjCheckParentTwo.Count; ++j ) 
						{
							m_listObjCheckParentTwo[i].gameObject.SetActive(true);
						}
											
					break;
					case 3: 
						for (int j = 0; j < m_listCheckImgThree.Count; ++j ) 
						{
							m_listCheckImgThree[j].gameObject.SetActive( false );  
							
							int nIndex = i  * nWaitCnt ; 
							int nNextIndex = (i + 1) * nWaitCnt; 
							
							if ( j >= nIndex && j < nNextIndex)
							{
								checkSprite.listSprite.Add(m_listCheckImgThree[j]);
								checkSprite.listLabel.Add(m_listCheckTextThree[j]);
								checkSprite.listOrder.Add(MB_CHESSMAN.NULL);								
							}
						}					
					m_listCheckSprite.Add(checkSprite);	
						
						for (int j = 0; j < m_listObjCheckParentThree.Count; ++j ) 
						{
							m_listObjCheckParentThree[i].gameObject.SetActive(true);
						}
				break;
				}
			}
		}
	}	

	/// <summary>
	/// Hides every success image and stops its animator, so no mold shows until SetMissionRenewal
	/// colours an occupied land.
	/// </summary>
	public void InitSuccess()
	{
		for (int i = 0 ; i < m_listSuccessImg.Count ; ++i )
		{
			if( m_listSuccessImg[ i ] != null ) {
				m_listSuccessImg[ i ].gameObject.SetActive( false );
				
				Animator SuccessAni = m_listSuccessImg[ i ].GetComponent<Animator>();
				
				if( SuccessAni != null ) {
					SuccessAni.enabled = false; 
				}	
			}
		}
	}

	/// <summary>
	/// Builds the panel for the current mission id. Land names are joined as "[A][B]" for the goal
	/// label; when the mission's focus type is 2, reward land names are joined the same way and
	/// replace them in the reward text. The reward string is then formatted with the names once or
	/// twice, depending on m_nNationRepeatCnt. After that come the announcement popup, nation
	/// images, markers, check slots and success images, in that order.
	/// </summary>
	public void MissionInit()
	{
		string strLandName = string.Empty;
		string strRLandName = string.Empty;

		string strCompleteText = string.Empty;

		bool bRewardChange = false;

		for (int i = 0 ; i < FMComMissionData.Instance().m_listComMissionData.Count ; ++i )
		{
			FMComMissionData infoData = FMComMissionData.Instance().m_listComMissionData[i]; 
			// The focus type alone decides whether reward lands appear in the text, so reward
			// lands passed in for other missions are only used for focus.
			if (infoData.m_nMissionId == m_nMissionId && infoData.m_nFocusType == 2)
			{
				bRewardChange = true;
				break;
			}
		}

 		for (int i = 0 ; i < m_listLandInfo.Count ; ++i )
		{
			MBLand tempLand = MBLandManager.Instance().GetLandById (m_listLandInfo[i].nlandId);
			
			if (tempLand != null)
			{
				if (strLandName == string.Empty) 
				{
					strLandName = "[" + tempLand.obj_LandData.str_BoardName + "]";
				} 
				else 
				{ 
					strLandName = string.Format( "{0}[{1}]" , strLandName, tempLand.obj_LandData.str_BoardName); 
				}
			}	
		}
		
		if (bRewardChange) {
			for (int i = 0 ; i < m_listRewardLand.Count ; ++i )
		 	{
				MBLand tempLand = MBLandManager.Instance().GetLandById (m_listRewardLand[i]);
				
				if (tempLand != null)
				{
					if (strRLandName == string.Empty) 
					{
						strRLandName = "[" + tempLand.obj_LandData.str_BoardName + "]";
					} 
					else 
					{ 
						strRLandName = string.Format( "{0}[{1}]" , strRLandName, tempLand.obj_LandData.str_BoardName); 
					}
				}	
			}
		}

		// Every entry with the matching id is applied, so if there are several, the last one's
		// labels win.
		for (int i = 0 ; i < FMComMissionData.Instance().m_listComMissionData.Count ; ++i )
		{
			FMComMissionData infoData = FMComMissionData.Instance().m_listComMissionData[i]; 
			
			if (infoData.m_nMissionId == m_nMissionId)
 			{
				m_labelTitle.text = infoData.m_strTitle;
				m_labelGoal.text = string.Format("{0}\n{1}", infoData.m_strComplete, strLandName);
				m_labelInfoText.text = infoData.m_strComplete;

                
                strCompleteText = infoData.m_strReward;

                if (bRewardChange) {
                    // This replacement happens after the goal label is built, so the goal keeps
                    // the mission lands and only the reward text uses the reward lands.
                    strLandName = strRLandName;
                }
				// A nation repeat count other than 1 or 2 leaves the reward template unformatted.
				if(infoData.m_nNationCnt > 0)
			    {
   				    switch (infoData.m_nNationRepeatCnt)
				    {
				    case 1:
					    strCompleteText =  string.Format (strCompleteText, strLandName);
					    break;
				    case 2:
					    strCompleteText =  string.Format (strCompleteText, strLandName, strLandName);
					    break;
    				}
                }
				else
				{
					strCompleteText = infoData.m_strReward;
				}

				m_labelReward.text = strCompleteText;
 			}
		}

		// Hides the completion mark left from a previous mission before the new one is announced.
		SetComplete (false);

        // Reconnects skip the three-second announcement and do not finish a SPECIAL_MISSION_INFO
        // action.
        if ( eState != FM_MissionState.Reconnect)
        {
            IsMissionEffecting = true;
            MissionBtnOnOff(true);
            PlaySubMission(true, true);

            MBGlobal.Instance().DelayFunc(3.0f,
                delegate ()
                {
                    IsMissionEffecting = false;
                    PlaySubMission(false, false);

                    if (MBGamePlayManager.Instance().m_CurAction != null)
                    {
                        MBGamePlayManager.Instance().m_CurAction.ActionFinished(MB_GAME_ACTION.SPECIAL_MISSION_INFO, string.Empty);
                    }

                });
        }

		SetNation(); 
		
		// InitGoldKey and SetIcon both clear the slots, so SetIcon always starts from empty slots
		// here.
		InitGoldKey();
		SetIcon(); 
				
		InitCheckObj(); 
		InitSuccess ();
	}

	/// <summary>
	/// Creates the board marker for one land under its board overlay. It initialises the marker
	/// with the success type and slot count (2 in team games, otherwise the chessman count),
	/// registers it in m_dicIconClass and attaches it to every slot holding this land id.
	/// Dictionary.Add throws if the land id is already registered, so SetIcon clears the dictionary
	/// before loading.
	/// </summary>
	public void LoadGoldKeyObject(MBLand land, int _nLandId)
	{
		string goldKeyPath = string.Format("{0}{1}", MBResConst.IN_GAME_PREFAB_PATH, "Com_Mission_Icon");

		float fLandPosZ = MBLandManager.Instance ().GetLandPosZ (land.n_Id) ; 
		
		// The marker's z is placed 50 units below the land's z before loading.
		fLandPosZ -= 50.0f; 

 		GameObject mainObj = land.ObjBoardOver;
		
		GameObject objSPMissionkey = MBUtil.LoadBuildingSkillObject (goldKeyPath, mainObj, fLandPosZ, Vector3.one);
        
		objSPMissionkey.name = "COM_MissionKey";


        FMCompetitionMissionIcon objCompetitionMissionIcon = objSPMissionkey.GetComponent<FMCompetitionMissionIcon>();
        if (objCompetitionMissionIcon != null)
        {
			int nWaitCnt = 0;
			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
			{
				nWaitCnt = 2;
			}
			else
			{
				nWaitCnt = MBChessManManager.Instance().GetChessManList().Count;
			}
            objCompetitionMissionIcon.Init(eSuccessType, nWaitCnt);
			objCompetitionMissionIcon.SetDepth( _nLandId );
        } 

		// The entry is added even when the prefab has no marker component, so lookups can return
		// null for this land.
		m_dicIconClass.Add(_nLandId, objCompetitionMissionIcon);


		GameObject objEffect = null;
		// Except on a direct login, the marker is hidden while an entry effect plays: the effect
		// and its two line textures are placed by board line, and the marker appears 1 s later. A
		// direct login shows the marker at once.
		if (!MBGamePlayManager.Instance().bMissionDirectLogin) {
			string effectPath = string.Format ("{0}{1}", MBResConst.IN_GAME_PREFAB_PATH, "ComMission_icon_ani"); 
					
			Debug.Log1 ("effectPath : " + effectPath);
			objSPMissionkey.SetActive (false);
			objEffect = MBUtil.LoadBuildingSkillObject (effectPath, mainObj, 0.0f, Vector3.one); 

			if (land.emLandLine == MB_LAND_LINE.LINE_1 
			    || land.emLandLine == MB_LAND_LINE.LINE_3) {		
				objEffect.transform.localPosition =  new Vector3(12.0f, 80.0f, 0.0f);  						
				UITexture textureLine = objEffect.transform.Find("effect/tile_line").GetComponent<UITexture>();			
				textureLine.transform.localPosition =  new Vector3(-22.4f, -80.0f, 0.0f);  		
				textureLine.flip = UIBasicSprite.Flip.Nothing; 
				UITexture textureLineOne = objEffect.transform.Find("effect/tile_line_1").GetComponent<UITexture>();
				textureLineOne.transform.localPosition =  new Vector3(-8.7f, -80.0f, 0.0f);  		
				textureLineOne.flip = UIBasicSprite.Flip.Nothing; 
		
			} else {		
				objEffect.transform.localPosition =  new Vector3(-121.0f, 80.0f, 0.0f);  								
				UITexture textureLine = objEffect.transform.Find("effect/tile_line").GetComponent<UITexture>();
				textureLine.transform.localPosition =  new Vector3(33.8f, -77.9f, 0.0f);  
				UITexture textureLineOne = objEffect.transform.Find("effect/tile_line_1").GetComponent<UITexture>();
 				textureLineOne.transform.localPosition =  new Vector3(17.5f, -82.5f, 0.0f);  
			}
					
			MBGlobal.Instance ().DelayFunc (1.0f,
			                                delegate() {
				objSPMissionkey.SetActive (true);
			            } 
			        ); 
		}
		else
		{	
			objSPMissionkey.SetActive (true);
		}
		
		
		// Divides out the parent's scale and the main root scale so the marker keeps its own size;
		// for example, a parent scale of 0.5 and a root scale of 2 give a factor of 1/0.5 × 1/2 =
		// 1, leaving the scale unchanged. z is not compensated.
		objSPMissionkey.transform.localScale = new Vector3 (
		objSPMissionkey.transform.localScale.x * (1.0f / mainObj.transform.localScale.x) * (1.0f/MBGlobal.Instance().v_MainRootScale.x),
		objSPMissionkey.transform.localScale.y * (1.0f / mainObj.transform.localScale.y) * (1.0f /MBGlobal.Instance().v_MainRootScale.y),
		objSPMissionkey.transform.localScale.z);
 		
		// Seven- and eight-size boards use fixed offsets scaled by the root's x scale; other
		// boards place the marker by board line and move the effect's x to match.
		if( MBConst.BOARD_SIZE == 7 ) {
			objSPMissionkey.transform.localPosition = new Vector3( 0, 15.0f * MBGlobal.Instance().v_MainRootScale.x, -100 );		
		} else if( MBConst.BOARD_SIZE == 8 ) {
			objSPMissionkey.transform.localPosition = new Vector3( 7.0f, 14.0f * MBGlobal.Instance().v_MainRootScale.x, -100 );
		} else {
			float fPosX = land.emLandLine == MB_LAND_LINE.LINE_1 || land.emLandLine == MB_LAND_LINE.LINE_3 ? 12 : -12;
			float fPosY = land.emLandLine == MB_LAND_LINE.LINE_1 || land.emLandLine == MB_LAND_LINE.LINE_3 ? 80 : 80;
						
			Vector3 orignalPos = objSPMissionkey.transform.localPosition;
			objSPMissionkey.transform.localPosition = new Vector3(fPosX , fPosY , orignalPos.z); 
			if (objEffect != null) {
				orignalPos = objEffect.transform.localPosition;
				objEffect.transform.localPosition = new Vector3 (fPosX, orignalPos.y, 0.0f);
			}
		}

		// z is forced to 0 whatever the branches above or the loader set.
		objSPMissionkey.transform.localPosition = new Vector3 (objSPMissionkey.transform.localPosition.x,
		                                                       objSPMissionkey.transform.localPosition.y,
		                                                       0.0f
		                                                       );

		Debug.Log1 ("MBGamePlayManager.Instance().m_SPMissionArr.Length" + MBGamePlayManager.Instance().m_SPMissionArr.Length); 



		// Every slot whose land number matches gets this object, so the slot must already hold the
		// land id, as SetIcon and MissionKeySet ensure before loading.
		for (int i = 0; i < MBGamePlayManager.Instance ().m_SPMissionArr.Length; ++i) 
		{
						
			if (MBGamePlayManager.Instance().m_SPMissionArr[i].GetLandNum() == _nLandId) 
			{
				MBGamePlayManager.Instance().m_SPMissionArr[i].SetGameObject(objSPMissionkey);
			}
		}
	}
	 
	/// <summary>
	/// Like the loading loop in SetIcon, but it neither empties the slots nor clears
	/// m_dicIconClass, and it leaves loading to the manager's own LoadGoldKeyObject. Slots that
	/// already hold the right land are kept as they are.
	/// </summary>
	public void MissionKeySet()
	{
		for (int i = 0; i < MBGamePlayManager.Instance().m_SPMissionArr.Length; ++i) 
		{
			if (i < m_listLandInfo.Count)
			{
				int nLandId = m_listLandInfo[i].nlandId;		

				if (MBGamePlayManager.Instance().m_SPMissionArr[i].GetLandNum() != nLandId) {
					MBGamePlayManager.Instance().m_SPMissionArr[i].SetLandNum(nLandId);							
					MBLand land = MBLandManager.Instance().GetLandById(nLandId);
					
					MBGamePlayManager.Instance().LoadGoldKeyObject(land, true, nLandId);
				}  
			}
		}
	}
}
