/*
 * Pauses configured game actions for a set delay, then runs a named completion callback. The
 * constructor loads one ActionDelay per action from MBGameActionControlData. Pause(type) decides
 * from that entry whether to pause, stores the delay and callback, sets the pause flag and
 * schedules WaitActionComplet. Resume clears that shared state, so a callback whose wait has not
 * ended finds it null and does nothing. The only registered callback is the staged game-start
 * sequence, which ends by calling Resume itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//게임액션 컨트롤러 사용시
//해당 액션들에서 tutorial 같은 상황에서 액션을 블럭시킴
//Pause() 호출하지 않으면 자동 실행됨

[Serializable]
public class MBGameActionControler
{
	//해당 액션이 호출될때 잠시 멈춘다음 호출하기여
	public class ActionDelay
	{
		public float m_fDelayTime;
		/// <summary>
		/// Counts how many times this action has paused since the last ResetData. Entries that are
		/// not always-on pause only while it is 0.
		/// </summary>
		public int m_nCount;
		/// <summary>
		/// When true, the count is ignored and the pause happens only if the current chessman's
		/// user type equals m_emUserType.
		/// </summary>
		public bool isAlways;
		public MB_USER_TYPE m_emUserType = MB_USER_TYPE.MAX;
		public Action completCallback;

		public ActionDelay( float delay, bool always, MB_USER_TYPE user_type, Action  callback)
		{
			m_fDelayTime = delay;
			isAlways = always;
			completCallback = callback;
			m_emUserType = user_type;
		}
	};

	/// <summary>
	/// Holds one entry per action type, filled by the constructor and emptied by
	/// InitActionControler, after which Pause finds no entries.
	/// </summary>
	Dictionary<MB_GAME_ACTION, ActionDelay> m_dicPauseAction = new Dictionary<MB_GAME_ACTION, ActionDelay>();
	/// <summary>
	/// Maps names to callbacks so that config rows can refer to them through complet_func_name.
	/// </summary>
	Dictionary<string, Action> m_dicCompletAction = new Dictionary<string, Action>();

	/// <summary>
	/// Pause sets these three fields together and Resume clears them together. WaitActionComplet
	/// reads completCallback only after its wait ends.
	/// </summary>
	bool isPause;
	float m_fDelayTime;
	Action completCallback;

	/// <summary>
	/// Runs the game-start intro on staggered timers. Each chessman is revealed with a land
	/// preview, then festival cities open, then competition games get an optional link step. The
	/// first-turn mark follows, and finally the state changes to FIRST_TURN and the pause is
	/// released. Direct login, or a NULL game state, skips the whole sequence.
	/// </summary>
	private Action SUPER_ROULLET_LAND_UPDATE = () =>
	{
		if (MBGlobal.Instance().IsDirectLogin == false && MBGamePlayManager.Instance().e_GameState != MB_GAME_STATE.NULL)
		{
			bool isSkipPreview = MBUtil.AddNewFucntion;//이전땅 보여주는 연출 스킵여부
			float fDelay = 0.5f;
			float fDelayShow = 0.01f;
			float fDelayHide = 3.5f;

			if(isSkipPreview)
				fDelayHide = 1f;
			
			List<MBChessMan> chessman_list = MBChessManManager.Instance().GetChessManList();
			
			MBChessMan itChessMan = MBChessManManager.Instance().GetLocalUser();
			
			MBChessMan couplechessman = null;
			
			// Finds the local user's teammate. The couple rule panel is shown for that teammate
			// during the intro and hidden at game start.
			for (int i = 0; i < chessman_list.Count; i++)
			{
				if (MBUtil.IsSameTeamWithOutMe(itChessMan.e_Order, chessman_list[i].e_Order))
				{
					couplechessman = chessman_list[i];
					break;
				}
			}
			if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM
				&& MBGamePlayManager.Instance().IsCouple
				&& couplechessman != null)
			{
				couplechessman.obj_UserInfo.CoupleRuleInfo(true);
			}
			chessman_list.Sort((obj_1, obj_2) =>
			{
				return obj_1.e_Order.CompareTo(obj_2.e_Order);
			});
			
			// Walks orders from highest to lowest, so the last order is revealed first.
			// objChessMan is declared inside the loop, so each delayed lambda keeps its own
			// chessman.
			for (int i = MBChessManManager.Instance().GetChessManCnt()-1; i > -1; i--)
			{
				MBChessMan objChessMan = MBChessManManager.Instance().GetChessManByOrder((MB_CHESSMAN)i);
				if(objChessMan != null)
				{
					MBGlobal.Instance().DelayFunc(fDelay,() =>
					{
						objChessMan.ShowChessmanArrow(true);
						objChessMan.SetRank((int)objChessMan.e_Order + 1);
						objChessMan.obj_UserInfo.SetRank((int)objChessMan.e_Order + 1);
						bool bVisibleArrow = MBGamePlayManager.Instance().GetCurrentChessMan().e_Order == objChessMan.e_Order;
						// Arrows stay hidden and names stay shown for everyone during the intro.
						// The first-turn step later turns the arrow on for ORDER_0.
						if(bVisibleArrow == true)
						{
							//연출상 화살표 숨김
							bVisibleArrow = false;
						}
						objChessMan.SetTurnArrowVisible(bVisibleArrow);
						objChessMan.SetNameVisible(!bVisibleArrow);
						
						if(isSkipPreview == false)
						{
							objChessMan.StartChessman();
							MBChessManManager.Instance().SetChessManActiveAllOff(false);
							
							//이전땅 출력
							MBGlobal.Instance().DelayFunc(fDelayShow, () =>
							{
								ShowPreviewLandMark(objChessMan);
							});

							//이전땅 슬라이드
							MBGlobal.Instance().DelayFunc(fDelayHide, () =>
							{
								HidePreviewLandMark();
							});
						}
						
						MBSoundManager.Instance().PlayCharacterVoice(objChessMan.CharacterData.m_nId , MB_SOUND_VOICE_NAME.gamestart.ToString());
					});
					
					// Without the skip, each chessman adds 0.01 + 3.5 + 0.1 = 3.61 s. With four
					// chessmen the reveals fire at 0.5, 4.11, 7.72 and 11.33, and fDelay ends at
					// 14.94.
					fDelay += isSkipPreview ? 0.1f : fDelayShow + fDelayHide + 0.1f; //이전땅 출력 대기시간 + 슬라이드 대기시간 + 쉬는시간
				}
			}
			
			if(isSkipPreview == true)
			{
				// With the skip, the staggered total is discarded and the festival step always
				// runs at 0.01 + 1 = 1.01 s, whatever the number of chessmen.
				fDelay = fDelayShow + fDelayHide;
			}
			
			MBGlobal.Instance().DelayFunc(fDelay, () =>
			{
				MBInGamePopupUi objPopup = MBPopupManager.Instance().GetGamePopupUi(MB_POPUP_TYPE.PREVIEW_LANDMARK);
				if (null != objPopup)
				{
					objPopup.ForceRemove();
				}
				
				
				SetLandOpenFestival();
			});

			// This leaves a 3 s gap after the festival step. In competition, the link popup opens
			// at that point, closes 2 s later, and pushes the game start back another 3 s.
			fDelay += 3.0f;
			if (MBGlobal.Instance().IsCompetition)
			{
				MBInGamePopupUi popup = null;
				List<MBLand> l_land = MBLandManager.Instance().GetLandList();
				
				MBGlobal.Instance().DelayFunc(fDelay, () =>
				{
					popup = MBPopupManager.Instance().AddPopupLinkMake();
					MBSoundManager.Instance().PlayOneEffect (MB_SOUND_EFFECT_NAME.selcet_link.ToString ());
					for (int n = 0; n < l_land.Count; n++)
					{
						if (l_land[n].LinkNum != -1)
						{
							l_land[n].SetLinkLand(false);
							MBLandManager.Instance().AddBirghtLand(l_land[n].n_Id);
						}
					}

					MBLandManager.Instance().ChangeLandColorExceptBirghtLand(false);
				});

				MBGlobal.Instance().DelayFunc(fDelay + 2.0f, () =>
				{
					if (popup != null)
					{
						popup.CloseStart();
					}
					
					MBLandManager.Instance().ChangeBlockToNormal();
				});

				fDelay += 3.0f;
			}

			MBGlobal.Instance().DelayFunc(fDelay, () =>
			{
				MBChessMan objChesssMan = MBChessManManager.Instance().GetChessManByOrder(MB_CHESSMAN.ORDER_0);
				if (null != objChesssMan)
				{
					objChesssMan.obj_UserInfo.ShowFirstTurnMark();
					if (MBUtil.AddNewFucntion == false)
					{
						objChesssMan.SetTurnArrowVisible(true);
						objChesssMan.SetNameVisible(false);
					}
				}
			});
			
			//게임 시작
			MBGlobal.Instance().DelayFunc(fDelay, () =>
			{
				// If the scene has changed during the intro, the state change and Resume are
				// skipped, and the pause stays set.
				if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
				{
					MBGamePlayManager.Instance().IngameSceneLoading = false;
					MBSoundManager.Instance().PlayOneShot(MB_SOUND_NAME.temp_start.ToString(), 1.0f);
					MBGamePlayManager.Instance().ChangeGameState(MB_GAME_STATE.FIRST_TURN);
					MBGamePlayManager.Instance().GetActionControler().Resume();

					DeleteAllPreviewLandMark();

					if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM
						&& MBGamePlayManager.Instance().IsCouple
						&& couplechessman != null)
					{
						couplechessman.obj_UserInfo.CoupleRuleInfo(false);
					}
				}
			});
		}
	};

	/// <summary>
	/// Shows preview landmarks for this chessman on each empty land that is not an edge land and
	/// has either event type 0 or FESTIVAL. It fills the popup counters, then spawns "best nation"
	/// effects on the lands listed in the chessman's popup data.
	/// </summary>
	private static void ShowPreviewLandMark(MBChessMan chessman) 
	{
		MBSoundManager.Instance().PlayOneShot(MB_SOUND_NAME.make_building.ToString(), 1.0f);

		int _num = int.MaxValue;
		int _cnt = 0;
		double _price = 0;
		for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++) //땅하나하나의 정보 불러와서 건물 갯수와 가격을 체크
		{
			int _id = MBLandManager.Instance().l_Land[i].n_Id;
			if (MBLandManager.Instance().IsEdgeLand(_id))
				continue;
			if (MBLandManager.Instance().l_Land[i].e_LandEventType != 0 && MBLandManager.Instance().l_Land[i].e_LandEventType != MB_LAND_EVENT_TYPE.FESTIVAL)
				continue;

			int _bCnt = MBLandManager.Instance().l_Land[i].l_Building.Count;
			if (_bCnt != 0)
				continue;

			MBLandManager.Instance().l_Land[i].ShowPreviewLandmark(chessman, false, true); //땅의 정보를 뿌려준다

			int num = MBLandManager.Instance().l_Land[i].n_Id;
			int cnt = 0;
			double price = 0f;
			MBLandManager.Instance().l_Land[i].CheckLandmarkCountAndPrice(chessman, out cnt, out price);
			if (cnt > _cnt)
			{
				_cnt = cnt;
				_price = price;
				_num = num;
			}
			else if (cnt == _cnt) //건물의 수가 같으면 땅 번호도 체크
			{
				if (price > _price) //가격이 더 높으면 그대로 적용
				{
					_price = price;
					_num = num;
				}
				else if (price == _price) //가격도 같으면 번호가 적은 땅에 이펙트
				{
					if (num < _num)
					{
						_num = num;
					}
				}
			}
		}
		
		MBInGamePopupUi objPopup = MBPopupManager.Instance().AddGamePopupUi(MB_POPUP_TYPE.PREVIEW_LANDMARK,true,true);
		if ((null != objPopup) && (objPopup.l_lable.Count > 0 ))
		{
			objPopup.l_lable[0].text = chessman.str_Name;
			objPopup.l_lable[1].text = chessman.m_nLandMarkUseCnt.ToString();
			// The two labels read together as used over total, for example "3" and "/5".
			objPopup.l_lable[2].text = string.Format("/{0}", chessman.m_nLandMarkTotalCnt);
		}
		
		// The effects appear after 0.3 + 0.2 s and are destroyed 3 s later, 3.5 s after the call.
		// That matches the default fDelayHide.
		MBGlobal.Instance().DelayFunc(0.3f, () =>
		{
			MBSoundManager.Instance().PlayOneShot(MB_SOUND_NAME.gameendprize_bad.ToString());
			MBGlobal.Instance().DelayFunc(0.2f, () => 
			{
				MBSoundManager.Instance().PlayOneEffect (MB_SOUND_EFFECT_NAME.selcet_bestland.ToString (), false, null, 0.7f);
				List<GameObject> listobjTopLandMark = new List<GameObject>();
				
				for (int i = 0; i < chessman.m_popupData.nNationIdArr.Length; i++)
				{
					MBLand _land = MBLandManager.Instance().GetLandByNation((MB_NATION)chessman.m_popupData.nNationIdArr[i]);
					string obj_path = "Landmark_Create_FX_1";
					if (_land.emLandLine == MB_LAND_LINE.LINE_2 || _land.emLandLine == MB_LAND_LINE.LINE_4)
					{
						obj_path = "Landmark_Create_FX_2";
					}
					else
					{
						obj_path = "Landmark_Create_FX_1";
					}
					GameObject obj = MBUtil.LoadPrefabOrigTransform(MBResConst.IN_GAME_PREFAB_PATH + obj_path, _land.ObjBoardOver.gameObject);
					listobjTopLandMark.Add(obj);
					Animator _ani = obj.GetComponent<Animator>();
					if (null != _ani)
					{
						if (_land.emLandLine == MB_LAND_LINE.LINE_2 || _land.emLandLine == MB_LAND_LINE.LINE_4)
						{
							_ani.Play("Landmark_BestNation_ani_1");
						}
						else
						{
							_ani.Play("Landmark_BestNation_ani");
						}
					}
				}
				
				MBGlobal.Instance().DelayFunc(3.0f, () => 
				{
					for (int i = 0; i < chessman.m_popupData.nNationIdArr.Length; i++)
					{
						if (listobjTopLandMark[i] != null)
						{
							GameObject.Destroy(listobjTopLandMark[i]);
						}
					}
				});
			});
		});	

	}
	
	private static void HidePreviewLandMark()
	{
		for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
		{
			MBLandManager.Instance().l_Land[i].HidePreviewLandmark();
		}
	}
	
	/// <summary>
	/// Runs at game start, after HidePreviewLandMark has already run on its own timer during the
	/// intro.
	/// </summary>
	private static void DeleteAllPreviewLandMark()
	{
		for (int i = 0; i < MBLandManager.Instance().l_Land.Count; i++)
		{
			MBLandManager.Instance().l_Land[i].DeletePreviewLandmark();
		}
	}

	/// <summary>
	/// Opens every buffered festival land and prepares sub-event lands. Sub-event text appears only
	/// on lands whose open type is not FESTIVAL.
	/// </summary>
	private static void SetLandOpenFestival()
	{
		//축제도시가 열린다
		foreach(MBLand objland in MBGamePlayManager.Instance().m_listFestivalLandBuf)
		{
			objland.SetLandOpenFestival();
		}
		
		List<MBLand> listLand = MBLandManager.Instance().GetLandList();
		for (int i = 0; i < listLand.Count; i++)
		{
			MBLand land = listLand[i];
			if (FM_EVENTLAND_TYPE.SubEventPlace == land.EventLandType) 
			{
				land.SubEventLandSetting(true);
				
				if (land.e_OpenType != MB_LAND_OPEN_TYPE.FESTIVAL) 
				{
					land.ShowSubEventText();
				}
			}
		}

		MBSoundManager.Instance().PlayOneEffect (MB_SOUND_EFFECT_NAME.selcet_festibalcity.ToString ());

		// Clearing the buffer keeps a later call from opening the same festival lands again.
		MBGamePlayManager.Instance().m_listFestivalLandBuf.Clear();
	}
	
	/// <summary>
	/// Field initializers run before this body, so the lambda already exists when it is registered
	/// by name.
	/// </summary>
	public MBGameActionControler()
	{
		m_dicPauseAction.Clear();
		
		m_dicCompletAction.Add("SUPER_ROULLET_LAND_UPDATE", SUPER_ROULLET_LAND_UPDATE);
		
		
		for (int nIndex = 0; nIndex < MBGameActionControlData.m_listGameActionControl.Count; nIndex++)
		{
			// Enum.Parse is case-insensitive here and throws for a name that does not match the
			// enum.
			MB_GAME_ACTION game_action_type = (MB_GAME_ACTION)Enum.Parse(typeof(MB_GAME_ACTION), MBGameActionControlData.m_listGameActionControl[nIndex].game_action_type, true); 
			float delay = MBGameActionControlData.m_listGameActionControl[nIndex].delay;
			bool loop = MBGameActionControlData.m_listGameActionControl[nIndex].loop;
			string complet_func_name = MBGameActionControlData.m_listGameActionControl[nIndex].complet_func_name;
			MB_USER_TYPE user_type = (MB_USER_TYPE)Enum.Parse(typeof(MB_USER_TYPE), MBGameActionControlData.m_listGameActionControl[nIndex].user_type, true); 
			
			Action callback = null;
			// An empty or unregistered name leaves the callback null, so that action only waits
			// and then releases nothing.
			if (string.IsNullOrEmpty(complet_func_name) == false && m_dicCompletAction.ContainsKey(complet_func_name))
			{
				callback = m_dicCompletAction[complet_func_name];
			}
			
			// Dictionary.Add throws if two config rows name the same action type.
			m_dicPauseAction.Add(game_action_type, new ActionDelay(delay, loop, user_type, callback));
		}
	}
	
	public void InitActionControler()
	{
		isPause = false;
		m_fDelayTime = 0;
		completCallback = null;
		
		if(m_dicPauseAction != null)
			m_dicPauseAction.Clear();
	}

	/// <summary>
	/// Sets every entry's count to playCount. With 0, each non-always action can pause once again.
	/// With a non-zero value, it stays silent until counts are reset.
	/// </summary>
	public void ResetData(int playCount = 0)
	{
		var _enum = m_dicPauseAction.GetEnumerator();

		while (_enum.MoveNext())
		{
			_enum.Current.Value.m_nCount = playCount;
		}
	}

	public bool IsPause()
	{
		return isPause;
	}
	
	/// <summary>
	/// Does nothing for an action type that has no entry.
	/// </summary>
	public void Pause(MB_GAME_ACTION type)
	{
		if (m_dicPauseAction.ContainsKey(type))
		{
			if (m_dicPauseAction[type].isAlways == false)
			{
				// A one-shot action pauses only the first time, and never on direct login.
				if (m_dicPauseAction[type].m_nCount != 0 || MBGlobal.Instance().IsDirectLogin == true)
					return;
			}
			else
			{
				MBChessMan chessMan = MBGamePlayManager.Instance().GetCurrentChessMan ();
				if(chessMan != null)
				{
					if (m_dicPauseAction[type].m_emUserType != chessMan.e_UserType)
						return;
				}
				else
				{
					return;
				}
			}
			
			// Records this action's delay and callback and bumps its count before scheduling the
			// wait.
			m_fDelayTime = m_dicPauseAction[type].m_fDelayTime;
			m_dicPauseAction[type].m_nCount++;
			completCallback = m_dicPauseAction[type].completCallback;
			isPause = true;
			
			FunctionCall();
		}
	}
	
	/// <summary>
	/// Clears the pause. A pending WaitActionComplet still finishes its wait but then finds no
	/// callback to run.
	/// </summary>
	public void Resume()
	{
		isPause = false;
		m_fDelayTime = 0;
		completCallback = null;
	}
	
	public void FunctionCall()
	{
		MBGlobal.Instance().DelayFunc(WaitActionComplet(m_fDelayTime));
	}
	
	/// <summary>
	/// Waits in game time via WaitForSeconds, then invokes whatever callback is stored at that
	/// moment, not the one stored when the wait was scheduled.
	/// </summary>
	public IEnumerator WaitActionComplet(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (completCallback != null)
		{
			completCallback();
		}
	}
}
