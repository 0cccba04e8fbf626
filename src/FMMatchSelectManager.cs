/*
 * Drives the wait-room match settings popup, where the player picks a player count, a game mode
 * and money channels: Rank allows several channels, Normal (friendly) allows one. Init must run
 * first; it fixes the wait-room type, builds the mode and player-count buttons, sizes
 * m_matchMoneyArr from the mode-1 channel list and wires the money buttons. It then calls
 * SetDataUI, which loads the saved choices and may start a chained tutorial. Taps update
 * m_nPlayerIdx, m_nModeIdx and m_matchMoneyArr, whose indices line up with m_listMoneyIcon.
 * OnclickedSave writes them to the rank or friendly play-info singleton, refreshes the wait room
 * when offline or sends them over TCP when connected, and then closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

// 대결 방식 선택
public class FMMatchSelectManager : MonoBehaviour
{
	/// <summary>
	/// Mode buttons in display order. Entry i is paired with m_listModeDesignData[i] and becomes
	/// button type i in InitModeUi, so this list must not be longer than the mode design data.
	/// </summary>
	public List<GameObject> m_listobjMode;
	/// <summary>
	/// Player-count buttons in display order. Entry i is paired with m_listMemberDesignData[i] and
	/// becomes button type i in InitPlayerCntUi.
	/// </summary>
	public List<GameObject> m_listobjPlayerCnt;

	public UILabel m_labelTitle;

	/// <summary>
	/// Info panel shown when no rank channel is being inspected. SetMoneyText hides it before
	/// showing any other panel.
	/// </summary>
	public GameObject m_objRankDefaultInfo;
	public GameObject m_objFriendlyDefaultInfo;

	/// <summary>
	/// Channel panels receive a channel index, a button state and a re-tap action from
	/// SetMoneyText. At most one info panel is active at a time.
	/// </summary>
	public FMMatchRequired m_objRankChannelInfo;
	public FMMatchRequired m_objFriendlyChannelInfo;
	public FMMatchRequired m_objInfinityChannelNotEnough;
	public FMMatchRequired m_objInfinityChannelEnough;
	public GameObject m_objNormalPlayerCnt;
	public GameObject m_objRankPlayerCnt;
	/// <summary>
	/// Shown together with m_labelOtherInfi for the two no-entry popup types. SetMoneyText picks
	/// the label text.
	/// </summary>
	public GameObject m_objFriendNotEnter;
	public UILabel m_labelOtherInfi;
	public GameObject m_objToolTip;

	/// <summary>
	/// Buttons grouped by kind. Init always adds GameMode but adds GamePlayer only in Rank, and
	/// lookups use the indexer, so reading GamePlayer in Normal throws KeyNotFoundException.
	/// </summary>
	[HideInInspector]
	public Dictionary<FMMatchSubIcon.SubIconType, List<FMMatchSubIcon>> m_dicSubIcon;
	/// <summary>
	/// Set by Init or SetWaitRoomType. The button callbacks read it at click time, so changing it
	/// redirects later taps.
	/// </summary>
	private Scene040WaitRoom.FM_WAIT_PLAY_TYPE m_eWaitRoomType;

	/// <summary>
	/// Roots of the two money button sets. After InitIconMoneyList only the one for the current
	/// type is active.
	/// </summary>
	public GameObject m_objRankChannel;
	public GameObject m_objFriendlyChannel;
	public List<FMMatchMoneySubIcon> m_listRankMoney;
	public List<FMMatchMoneySubIcon> m_listFriendlyMoney;

	/// <summary>
	/// Active money buttons, copied from the rank or friendly list by InitIconMoneyList. Entry i is
	/// button type i and corresponds to m_matchMoneyArr[i] and to channel i of the mode-1 channel
	/// list.
	/// </summary>
	public List<FMMatchMoneySubIcon> m_listMoneyIcon;

	/// <summary>
	/// Position of the selected player-count button. It also indexes each channel's m_nArrMulty in
	/// SetMultyEventValue.
	/// </summary>
	[HideInInspector]
	public int m_nPlayerIdx;

	/// <summary>
	/// One flag per mode-1 channel marking it as chosen. Init allocates it, so its length can
	/// differ from m_listMoneyIcon.Count, which is why writes check i &lt; Length.
	/// </summary>
	[HideInInspector]
	public bool[] m_matchMoneyArr;

	/// <summary>
	/// Position of the selected mode button. SetMultyEventValue uses it to pick the channel list.
	/// </summary>
	[HideInInspector]
	public int m_nModeIdx;
	public int m_nMoneyIdx;

	/// <summary>
	/// Balloon prefab instance, loaded on the first tutorial step and destroyed on the last.
	/// </summary>
	private GameObject m_objTutorial;
	private FMTutorialGuide m_tutoguide;
	/// <summary>
	/// Current tutorial step. It is 0 until NextTutorial first runs, so the first step shown is 1.
	/// </summary>
	private int m_nTutorialIdx;


	/// <summary>
	/// Selects which panel SetMoneyText shows; every other panel is hidden first.
	/// </summary>
	public enum FM_Popup_Type
	{
		RankDefault,
		RankChannelInfo,
		FriendlyDefault,
		FriendlyChannelInfo,
		InfinityChannelNotEnough,
		InfinityChannelEnough,
		InFinitNotEnterFriend,
		RankNotEnterFriend,
	}

	/// <summary>
	/// Passed unchanged to FMMatchRequired.SetData. The handlers use Enable to offer applying,
	/// Cancel when removal is possible, Disable when entry fails and None when nothing can change.
	/// </summary>
	public enum FM_Required_BtnType
	{
		Enable,
		Disable,

		Cancel,
		None,
	}
	/// <summary>
	/// Sets the title by type and swaps in the matching money button set. Both Init and SetDataUI
	/// call it, so it clears and refills m_listMoneyIcon instead of appending. Both channel roots
	/// are hidden first, leaving at most one active.
	/// </summary>
	public void InitIconMoneyList()
	{
		if(m_labelTitle != null)
		{	
			if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
			{
				MBUtil.SetTextMultiLabel(m_labelTitle, MBText.popup_setting_friend_title);
			}
			else
			{
				MBUtil.SetTextMultiLabel(m_labelTitle, MBText.popup_setting_season_title);
			}		
		}
	
		if(m_objRankChannel != null)
			m_objRankChannel.SetActive(false);

		if(m_objFriendlyChannel != null)
			m_objFriendlyChannel.SetActive(false);
		
		if(m_listMoneyIcon == null)
		{
			m_listMoneyIcon = new List<FMMatchMoneySubIcon>();
		}
		else
		{
			m_listMoneyIcon.Clear();
		}

		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			if(m_objFriendlyChannel != null)
				m_objFriendlyChannel.SetActive(true);

			for(int i = 0; i < m_listFriendlyMoney.Count; i++)
			{
				m_listMoneyIcon.Add(m_listFriendlyMoney[i]);
			}
		}
		else
		{
			if(m_objRankChannel != null)
				m_objRankChannel.SetActive(true);

			for(int i = 0; i < m_listRankMoney.Count; i++)
			{
				m_listMoneyIcon.Add(m_listRankMoney[i]);
			}			
		}	
	}

	/// <summary>
	/// Copies the rank selections into FMGamePlayInfoRank and rebuilds its money list from the true
	/// flags; for example, flags {true,false,true} add 0 and 2. Offline it also persists the flags
	/// and the infinity stake and redraws the wait room. When connected it skips those writes and
	/// sends the matching info to the server instead.
	/// </summary>
	private void SaveRank()
	{
		// TCP 접속처리를 하지 않았을 경우 : 1인 플레이
		if(false == MBNetworkTcpManager.Instance().IsConnected())
		{
			FMGamePlayInfoRank.Instance().PlayIdx = m_nPlayerIdx;
			FMGamePlayInfoRank.Instance().ModeIdx = m_nModeIdx;
			FMGamePlayInfoRank.Instance().ClearMoneyList();
			for(int i = 0; i < m_matchMoneyArr.Length; i++)
			{
				bool check = m_matchMoneyArr[i];
				if(true == check)
				{
					FMGamePlayInfoRank.Instance().AddMoneyList(i);
				}
			}
			FMGamePlayInfoRank.Instance().SaveFileMoneyLev(m_matchMoneyArr);

			// 채널의 참가 금액 저장
			FMGamePlayInfoRank.Instance().SaveInfiMoney(FMGamePlayInfoRank.Instance().m_nInfinityMoneyJo);
					
			// 대기실 정보 갱신
			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				// The wait room is redrawn only while it is the current scene.
				Scene040WaitRoom sceneWaitRoom = MBUtil.GetScene040WaitRoom();			
				sceneWaitRoom.SettingUi(false);			
			}
		}
		else
		{
			FMGamePlayInfoRank.Instance().PlayIdx = m_nPlayerIdx;
			FMGamePlayInfoRank.Instance().ModeIdx = m_nModeIdx;
			FMGamePlayInfoRank.Instance().ClearMoneyList();
			for(int i = 0; i < m_matchMoneyArr.Length; i++)
			{
				bool check = m_matchMoneyArr[i];
				if(true == check)
				{
					FMGamePlayInfoRank.Instance().AddMoneyList(i);
				}
			}
			// TCP 서버로 정보 전달 요청
			MBNetworkTCP.SendMatchingInfoChange();
		}		
	}

	/// <summary>
	/// Friendly settings keep a single money index, and the first true flag wins; for example,
	/// flags {false,true,true} give 1. Offline it writes the player index and derives the room type
	/// (index 1 means Team, any other means Single). Online it converts the player index to a head
	/// count and the money index to a channel id, then asks the server to resize the room.
	/// </summary>
	private void SaveNormal()
	{
		// TCP 접속처리를 하지 않았을 경우 : 1인 플레이
		if(false == MBNetworkTcpManager.Instance().IsConnected())
		{
			FMGamePlayInfoFriendly.Instance().PlayerIdx = m_nPlayerIdx;
			if(m_nPlayerIdx == 1)
			{
				FMGamePlayInfoFriendly.Instance().WaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.Team;
			}
			else
			{
				FMGamePlayInfoFriendly.Instance().WaitRoomType = Scene040WaitRoom.FM_WAIT_ROOM_TYPE.Single;
			}
			FMGamePlayInfoFriendly.Instance().ModeIdx = m_nModeIdx;

			for(int i = 0; i < m_matchMoneyArr.Length; i++)
			{
				bool check = m_matchMoneyArr[i];
				if(true == check)
				{
					// If no flag is true, MoneyIdx keeps its previous value.
					FMGamePlayInfoFriendly.Instance().MoneyIdx = i;
					break;
				}
			}		

			// 채널의 참가 금액 저장
			FMGamePlayInfoFriendly.Instance().SaveInfiMoney(FMGamePlayInfoFriendly.Instance().m_nInfinityMoneyJo);

			// 대기실 정보 갱신
			if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
			{
				Scene040WaitRoom sceneWaitRoom = MBUtil.GetScene040WaitRoom();			
				sceneWaitRoom.SettingUi(false);			
			}
		}
		else
		{
			int nPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(m_nPlayerIdx);
			// Defaults to channel 0 when no flag is set.
			int nMoneyIdx = 0;
			for(int i = 0; i < m_matchMoneyArr.Length; i++)
			{
				bool check = m_matchMoneyArr[i];
				if(true == check)
				{
					nMoneyIdx = i;
					break;
				}
			}	

			FMGamePlayInfoFriendly.Instance().PlayerIdx = m_nPlayerIdx;
			FMGamePlayInfoFriendly.Instance().ModeIdx = nMoneyIdx; // TCP->SessionManager::GetChannelList(int UserIdx) 에서 mode 0으로 채널정보를 세팅하므로...
			FMGamePlayInfoFriendly.Instance().MoneyIdx = nMoneyIdx;

			// The channel id comes from the money index, while the mode sent to the server is
			// m_nModeIdx, not the ModeIdx stored above.
			int nChanneIdx = FMMatchingInfo.Instance().GetChannelIdbyIdx(nMoneyIdx);
			// TCP 서버로 정보 전달 요청
			MBNetworkTCP.SendRoomSizeChangeV2(nPlayerCnt, m_nModeIdx, nChanneIdx);
		}		
	}

	/// <summary>
	/// Only Rank goes to SaveRank; every other type is saved through SaveNormal. The popup closes
	/// right after the save call in both cases.
	/// </summary>
	public void OnclickedSave()
	{
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			SaveRank();
		}
		else
		{
			SaveNormal();
		}
		
		OnclickedClose();
	}

	/// <summary>
	/// Shows friendly tutorial step m_nTutorialIdx. The balloon prefab is loaded once and reused,
	/// and each balloon's action calls NextTutorial, so tapping a balloon moves to the next case.
	/// Steps 1–4 show balloons, and only step 1 turns on the background. Step 5 destroys the
	/// balloon, saves step -1 for this tutorial and sets the tutorial state to Max. Higher steps do
	/// nothing.
	/// </summary>
	private void FriendlyEvent()
	{
		const string EFFECTPATH = "Tutorial_balloon";
		if(m_objTutorial == null)
		{
			m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + EFFECTPATH, this.gameObject, true, 1);
			if(m_objTutorial != null)
			{
				m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
			}
		}		

		// 이 둘은 초기화값 - 뉴비를 위한 기본 튜토리얼
		Vector3 balloonPosition = new Vector3(100f, 100f, 100f);
		// targetPosition is never reassigned, so every step passes this same value; only
		// balloonPosition varies.
		Vector3 targetPosition = new Vector3(100f, 100f, 100f);
		// Handed to every balloon, so continuing re-enters this method through NextTutorial with
		// the next index.
		System.Action action = () => { NextTutorial(); };

		switch(m_nTutorialIdx)
		{
			case 1:
			{
				balloonPosition = new Vector3(-308f, 101f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_friend_setting_step1_tch, action, true);

				m_tutoguide.SetBg(true);
				break;
			}
			case 2:
			{
				balloonPosition = new Vector3(168f, -10f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_friend_setting_step3_tch, action, true);
				break;
			}
			case 3:
			{
				balloonPosition = new Vector3(0f, -116f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_friend_setting_step4_tch, action, true);
				break;
			}
			case 4:
			{
				balloonPosition = new Vector3(694f, 154f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, balloonPosition, false, targetPosition, MBText.event_friend_setting_step5_end, action, true, true);			
				break;
			}
			case 5:
			{
				if(m_objTutorial != null)
					Destroy(m_objTutorial);
				
				MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyGameSetting, -1);	
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
				break;
			}
		}	
	}

	/// <summary>
	/// Follows the same chained-balloon flow as FriendlyEvent with one extra step: steps 1–5 show
	/// balloons, and step 6 destroys the balloon and records completion of the rank tutorial.
	/// Unlike the friendly version, the newly loaded prefab and its children are moved to layer 10.
	/// </summary>
	private void RankEventTutorial()
	{	
		const string EFFECTPATH = "Tutorial_balloon";
		if(m_objTutorial == null)
		{
			m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + EFFECTPATH, this.gameObject, true, 1);
			MBUtil.SetLayerIncludeChild(m_objTutorial, 10);

			if(m_objTutorial != null)
			{
				m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
			}
		}
				
		// 이 둘은 초기화값 - 뉴비를 위한 기본 튜토리얼
		Vector3 balloonPosition = new Vector3(100f, 100f, 100f);
		Vector3 targetPosition = new Vector3(100f, 100f, 100f);
		System.Action action = () => { NextTutorial(); };

		switch(m_nTutorialIdx)
		{
			case 1:
			{
				balloonPosition = new Vector3(-308f, 101f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_season_setting_step1_tch, action, true);

				m_tutoguide.SetBg(true);
				break;
			}
			
			case 2:
			{
				balloonPosition = new Vector3(320f, 101f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_season_setting_step2_tch, action, true);
				break;
			}
			case 3:
			{
				balloonPosition = new Vector3(168f, -10f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_season_setting_step3_tch, action, true);
				break;
			}
			case 4:
			{
				balloonPosition = new Vector3(0f, -116f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, balloonPosition, false, targetPosition, MBText.event_season_setting_step4_tch, action, true);
				break;
			}
			case 5:
			{	
				balloonPosition = new Vector3(694f, 154f, 0f);
				m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, balloonPosition, false, targetPosition, MBText.event_season_setting_step5_end, action, true, true);			
				break;
			}
			case 6:
			{
				if(m_objTutorial != null)
					Destroy(m_objTutorial);
				
				MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.WaitRoomRankGameSetting, -1);	
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
				break;
			}
				
		}				
	}
	/// <summary>
	/// Advances the step counter and dispatches by type: Normal runs the friendly script and any
	/// other type runs the rank script.
	/// </summary>
	public void NextTutorial()
	{
		++m_nTutorialIdx;
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			FriendlyEvent();
		}
		else
		{
			RankEventTutorial();
		}
	}

	/// <summary>
	/// Reloads the saved selections and redraws the popup. It rebuilds the money list, shows the
	/// default panel, resets every icon's tap state to Normal, and reads the player, mode and
	/// channel choices from the rank or friendly singleton. These values overwrite any recommended
	/// indices set during Init. It needs the dictionary entries and flag array built by Init, and
	/// it ends by starting this type's tutorial if that tutorial is not yet complete.
	/// </summary>
	public void SetDataUI()
	{	
		InitIconMoneyList();
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			SetMoneyText(FM_Popup_Type.FriendlyDefault, 0);
		}
		else
		{
			SetMoneyText(FM_Popup_Type.RankDefault, 0);
		}
				
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Normal;
		}

		// 각 모드에 맞게 저장된 값 불러오기
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			m_nPlayerIdx = FMGamePlayInfoRank.Instance().PlayIdx;
			m_nModeIdx = FMGamePlayInfoRank.Instance().ModeIdx;
			
			List<int> MoneychannelIdxList = FMGamePlayInfoRank.Instance().GetMoneychannelIdxList();
			// With no saved list, the flags keep the values InitGameMoneyUi set from the channels'
			// enter flags.
			if(MoneychannelIdxList != null)
			{
				for(int i = 0; i < m_matchMoneyArr.Length; ++i)
				{
					m_matchMoneyArr[i] = false;
				}
				for(int i = 0; i < MoneychannelIdxList.Count; ++i)
				{
					int value = MoneychannelIdxList[i];
					// Saved indices beyond the current channel count are dropped; for example, a
					// saved 5 with 4 channels is ignored.
					if(value >= m_matchMoneyArr.Length)
						continue;
					
					m_matchMoneyArr[value] = true;
				}
			}
		}
		else
		{
			m_nPlayerIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;
			m_nModeIdx = FMGamePlayInfoFriendly.Instance().ModeIdx;
			int nMoneyIdx = FMGamePlayInfoFriendly.Instance().MoneyIdx;
			// Only the saved index is set, so an out-of-range or negative saved index leaves every
			// flag false.
			for(int i = 0; i < m_matchMoneyArr.Length; i++)
			{
				m_matchMoneyArr[i] = false;
				if(nMoneyIdx == i)
				{
					m_matchMoneyArr[i] = true;
				}
			}
		}
		

		// 대전 인원 버튼
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			// Player-count buttons exist only in Rank, so this step is skipped for other types.
			SetCheckPlayerCntUi();
		}

		// 게임 모드 버튼
		SetCheckModeUi();


		// 게임 방식 버튼
		SetCheckMoneyUi();

		// 튜토리얼
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
		{
			if(false == MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyGameSetting))
			{	
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.WaitRoomFriendlyGameSetting;
				m_nTutorialIdx = 0;
				NextTutorial();	
			}
		}
		else
		{
			if(false == MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.WaitRoomRankGameSetting))
			{
				MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.WaitRoomRankGameSetting;
				m_nTutorialIdx = 0;
				NextTutorial();	
			}
		}
	}
	/// <summary>
	/// Changes only the type and rebuilds nothing; the existing buttons keep their labels and money
	/// list until Init runs again.
	/// </summary>
	public void SetWaitRoomType(Scene040WaitRoom.FM_WAIT_PLAY_TYPE _waitRoomType)
	{
		m_eWaitRoomType = _waitRoomType;
	}
	/// <summary>
	/// Builds the popup for the given type, and the order of steps matters. InitIconMoneyList must
	/// fill m_listMoneyIcon before InitGameMoneyUi wires it, and SetDataUI needs the icons and
	/// dictionary entries created earlier. The dictionary is cleared first because the Init helpers
	/// use Add, which throws on a key that is already present.
	/// </summary>
	public void Init(Scene040WaitRoom.FM_WAIT_PLAY_TYPE _waitRoomType)
	{
		m_eWaitRoomType = _waitRoomType;

		// init dictionary
		if(m_dicSubIcon == null)
		{
			m_dicSubIcon = new Dictionary<FMMatchSubIcon.SubIconType, List<FMMatchSubIcon>>();
		}
		else
		{
			m_dicSubIcon.Clear();
		}
		// init chanel money
		List< FMMatchingInfo.FMChannelDesignData > listChanneldata = FMMatchingInfo.Instance().GetChannelListByMode(1);
		
		// Sized by the same mode-1 channel list that InitGameMoneyUi uses for labels, so flag i,
		// icon i and channel i refer to the same channel.
		m_matchMoneyArr = new bool[listChanneldata.Count];
		for(int i = 0; i < m_matchMoneyArr.Length; i++)
		{
			m_matchMoneyArr[i] = false;
		}
		// init friend cnt
		if(m_objNormalPlayerCnt != null)
			m_objNormalPlayerCnt.SetActive(false);
		if(m_objRankPlayerCnt != null)
			m_objRankPlayerCnt.SetActive(false);

		// Only Rank shows and builds the player-count buttons; Normal just activates
		// m_objNormalPlayerCnt and adds no GamePlayer entry.
		if(_waitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			if(m_objRankPlayerCnt != null)
				m_objRankPlayerCnt.SetActive(true);		

			InitPlayerCntUi();
		}
		else
		{
			if(m_objNormalPlayerCnt != null)
				m_objNormalPlayerCnt.SetActive(true);	
		}
		
		// init Money icons
		InitIconMoneyList();

		// init Mode
		InitModeUi();

		// init Money


		InitGameMoneyUi();

		// init read defaule
		SetDataUI();
		#region 다중이벤트 
		// Refreshes the event badges for the loaded mode and player index. It returns at once
		// outside Rank.
		SetMultyEventValue();
		#endregion 다중이벤트

	}
	/// <summary>
	/// Radio-style selection: unchecks every player-count button, checks the one whose type matches
	/// and stores its position. Event badges are then refreshed because the bonus depends on the
	/// player index.
	/// </summary>
	public void OnclickedPlayer(FMButtonType.BtnType _eBtnType)
	{
		List< FMMatchSubIcon > listSubIcons = m_dicSubIcon[FMMatchSubIcon.SubIconType.GamePlayer];
		for(int i = 0; i < listSubIcons.Count; i++)
		{
			listSubIcons[i].CheckOnOff(false);

			if(listSubIcons[i].GetBtnType() == _eBtnType)
			{
				m_nPlayerIdx = i;
				listSubIcons[i].CheckOnOff(true);				
			}
		}
		#region 다중이벤트
		SetMultyEventValue();
        #endregion 다중이벤트
	}

	/// <summary>
	/// Marks money icons whose channel has an event bonus for the selected player index. All badges
	/// are turned off first; then icon i shows channel i's m_nArrMulty[m_nPlayerIdx] when that
	/// value is positive. Mode 0 reads the mode-1 list, so m_nModeIdx 0 and 1 both use mode 1 while
	/// 2 uses mode 2. Icons with no matching channel stay off.
	/// </summary>
	private void SetMultyEventValue()
	{
		if(m_eWaitRoomType != Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank) return;

		List<FMMatchingInfo.FMChannelDesignData> listChanneldata = new List<FMMatchingInfo.FMChannelDesignData>();
		listChanneldata = FMMatchingInfo.Instance().GetChannelListByMode( m_nModeIdx == 0? 1: m_nModeIdx);//본섭에서는 혼합모드에서만 나옴
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{		
			FMMatchMoneySubIcon moneySubIcon = m_listMoneyIcon[i];
			if(moneySubIcon != null)
				moneySubIcon.SetEventOff();
		}
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(i >= listChanneldata.Count)
				continue;

			FMMatchMoneySubIcon moneySubIcon =  m_listMoneyIcon[i];
		    FMMatchingInfo.FMChannelDesignData channelData = listChanneldata[i];			
			
			// m_nPlayerIdx indexes the multiplier array directly, so it must be within that
			// array's length.
			if(channelData.m_nArrMulty[m_nPlayerIdx] > 0)
			{
				float nUnit = (float)channelData.m_nArrMulty[m_nPlayerIdx]/(float)channelData.m_dMultyTran;

				moneySubIcon.SetEventOn(channelData.m_nArrMulty[m_nPlayerIdx]);
			}
		}
	}
	/// <summary>
	/// Redraws the player-count buttons from m_nPlayerIdx, falling back to the first button when
	/// the index is past the end. The Rank test reads the scene's own play type, not
	/// m_eWaitRoomType. Outside the wait room scene, the enable states are left unchanged and only
	/// the checks are redrawn.
	/// </summary>
	public void SetCheckPlayerCntUi()
	{
		List< FMMatchSubIcon > listSubIcons = m_dicSubIcon[FMMatchSubIcon.SubIconType.GamePlayer];

		int nPlayerIdx = m_nPlayerIdx;
		if(nPlayerIdx >= listSubIcons.Count)
			nPlayerIdx = 0;
		// 4인 방에 제목이나 게스트 없이 입장한 케이스에 
		// 2:2 or 3인 선택창이 활성화되면 안됨
		if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
		{
			Scene040WaitRoom sceneObj = MBUtil.GetScene040WaitRoom();	

			if(sceneObj.WaitPlayType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
			{

				// 현재 내가 선택한 인원 수를 체크하자!
				int nSelectType = FMGamePlayInfoRank.Instance().PlayIdx;
				// The saved rank choice, not m_nPlayerIdx, is converted to a head count. Locking
				// applies only when that count is 4, TCP is connected and the room holds exactly
				// two users.
				int nCurrPlayerCnt = FMMatchingInfo.Instance().GetPlayerCntbyIdx(nSelectType);
				
				if(nCurrPlayerCnt == 4 
					&& MBNetworkTcpManager.Instance().IsConnected()
					&& FMMatchingInfo.Instance().GetUserCnt(sceneObj.WaitPlayType) == 2)
				{		
					for(int i = 0 ; i < listSubIcons.Count; i++){
						// 모든 버튼 잠시 비활성화 시키기
						listSubIcons[i].CheckEnable(false);
						listSubIcons[i].SetActiveBtn(false);
						if(i == nPlayerIdx)
						{
							// 체크되어있는 버튼만 활성화
							listSubIcons[i].CheckEnable(true);
							listSubIcons[i].SetActiveBtn(true);
						}
					}
				}
				else{ 
					// 모두 활성화 시킴
					for(int i = 0 ; i < listSubIcons.Count; i++){
						listSubIcons[i].CheckEnable(true);
						listSubIcons[i].SetActiveBtn(true);
					}
				}
			}
			else
			{
				// 모두 활성화 시킴
				for(int i = 0 ; i < listSubIcons.Count; i++)
				{
					// Unlike the Rank branches, this branch does not change SetActiveBtn.
					listSubIcons[i].CheckEnable(true);
				}			
			}
		}

		// 체크 되어있는 버튼 튜토리얼도 마찬가지로 널어주고 설정
		for(int i = 0 ; i < listSubIcons.Count; i++)
		{
			listSubIcons[i].CheckOnOff(false);

			if(i == nPlayerIdx)
			{
				listSubIcons[i].CheckOnOff(true);
			}
		}
	}

	/// <summary>
	/// Creates the GamePlayer group and configures each button from the member design data at the
	/// same index. Indices 0–2 get fixed localized labels in place of m_strMemberName. A
	/// recommended entry sets m_nPlayerIdx, and if several are flagged, the last one wins. Calling
	/// this twice without clearing the dictionary throws.
	/// </summary>
	public void InitPlayerCntUi()
	{
		m_dicSubIcon.Add(FMMatchSubIcon.SubIconType.GamePlayer, new List<FMMatchSubIcon>());
		for(int i = 0; i < m_listobjPlayerCnt.Count; i++)
		{
			GameObject subObj = m_listobjPlayerCnt[i];
			FMMatchSubIcon subicon = subObj.GetComponent<FMMatchSubIcon>();

			
			FMMatchingInfo.FMMemberDesignData memberData = FMMatchingInfo.Instance().m_listMemberDesignData[i];
			string strText = memberData.m_strMemberName;
			switch(i)
			{
				case 0:
				{
					strText = MBText.text_2people_play;
					break;
				}
				case 1:
				{
					strText = MBText.text_3people_play;
					break;
				}
				case 2:
				{
					strText = MBText.text_team_play;
					break;
				}
			}
			
			// 사용 여부
			bool bEnable = memberData.m_nEnable == 1;
			bool bIsRecommend = memberData.m_nRecommend == 1;

            // 추천 여부
            if(bIsRecommend)
			{
				m_nPlayerIdx = i;
			}
            
			subicon.SetData(FMMatchSubIcon.SubIconType.GamePlayer, strText, (FMButtonType.BtnType)i, bEnable, false, bIsRecommend);
			UIButton uibtn = subicon.GetUiButton();
			if(uibtn != null)
			{
				// The lambda captures this iteration's subicon, so each button reports its own
				// type.
				MBNGUIUtil.AddButtonCallback(uibtn, () => {OnclickedPlayer(subicon.GetBtnType()); });
			}
			m_dicSubIcon[FMMatchSubIcon.SubIconType.GamePlayer].Add(subicon);
		}			
	}

	/// <summary>
	/// Hides only the tooltip; every other panel stays as it is.
	/// </summary>
	public void OnclickedQuestionMarkClose()
	{
		if(this.m_objToolTip != null)
		{
			this.m_objToolTip.SetActive(false);
		}
	}

	/// <summary>
	/// Shows exactly one info panel for a money channel. It first hides every panel, the no-entry
	/// pieces and the tooltip, then activates the panel for ePopupType. Channel panels get an
	/// action that replays a tap on the same button through the rank or friendly handler, so
	/// pressing the panel's button acts like a second tap. The default and no-entry types ignore
	/// the action.
	/// </summary>
	private void SetMoneyText(FM_Popup_Type ePopupType, int _channelIdx, FM_Required_BtnType _requireBtnType = FM_Required_BtnType.Cancel, FMButtonType.BtnType _btnType = FMButtonType.BtnType.Button_1, bool _bNotEnoughMoney = false)
	{
		if(m_objRankDefaultInfo != null)
		{
			m_objRankDefaultInfo.SetActive(false);
		}
		if(m_objRankChannelInfo != null)
		{
			m_objRankChannelInfo.gameObject.SetActive(false);
		}
		if(m_objFriendlyDefaultInfo != null)
		{
			m_objFriendlyDefaultInfo.gameObject.SetActive(false);
		}
		if(m_objFriendlyChannelInfo != null)
		{
			m_objFriendlyChannelInfo.gameObject.SetActive(false);
		}
		if(m_objInfinityChannelNotEnough != null)
		{
			m_objInfinityChannelNotEnough.gameObject.SetActive(false);
		}
		if(m_objInfinityChannelEnough != null)
		{
			m_objInfinityChannelEnough.gameObject.SetActive(false);
		}
		if(m_objFriendNotEnter != null)
		{
			m_objFriendNotEnter.SetActive(false);
		}
		
		if(m_labelOtherInfi != null)
		{
			m_labelOtherInfi.gameObject.SetActive(false);
		}
		

		if(m_objToolTip != null)
		{
			m_objToolTip.SetActive(false);
		}

		FMButtonType.BtnType actionBtn = _btnType;
		// The wait-room type is checked when the action runs, not when it is built.
		System.Action action = () => { 
			if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
			{
				OnclickedRankMoney(actionBtn);
			}
			else
			{
				OnclickedFriendLy(actionBtn);
			} 
		};

		switch(ePopupType)
		{
			case FM_Popup_Type.RankDefault:
			{
				if(m_objRankDefaultInfo != null)
				{
					m_objRankDefaultInfo.SetActive(true);
				}
				break;
			}
			case FM_Popup_Type.RankChannelInfo:
			{
				if(m_objRankChannelInfo != null)
				{
					m_objRankChannelInfo.gameObject.SetActive(true);
					// Only the rank channel panel receives the not-enough-money flag; the other
					// SetData calls leave it out.
					m_objRankChannelInfo.SetData(FM_Popup_Type.RankChannelInfo, _channelIdx, _requireBtnType, action, _bNotEnoughMoney);
				}
				break;
			}
			case FM_Popup_Type.FriendlyDefault:
			{
				if(m_objFriendlyDefaultInfo != null)
				{
					m_objFriendlyDefaultInfo.SetActive(true);				
				}
				break;
			}
			case FM_Popup_Type.FriendlyChannelInfo:
			{
				if(m_objFriendlyChannelInfo != null)
				{
					m_objFriendlyChannelInfo.gameObject.SetActive(true);
					m_objFriendlyChannelInfo.SetData(FM_Popup_Type.FriendlyChannelInfo, _channelIdx, _requireBtnType, action);
				
				}

				break;
			}
			case FM_Popup_Type.InfinityChannelNotEnough:
			{
				if(m_objInfinityChannelNotEnough != null)
				{
					m_objInfinityChannelNotEnough.gameObject.SetActive(true);
					m_objInfinityChannelNotEnough.SetData(FM_Popup_Type.InfinityChannelNotEnough, _channelIdx, _requireBtnType, action);
				}
				break;
			}
			case FM_Popup_Type.InfinityChannelEnough:
			{
				if(m_objInfinityChannelEnough != null)
				{
					m_objInfinityChannelEnough.gameObject.SetActive(true);
					m_objInfinityChannelEnough.SetData(FM_Popup_Type.InfinityChannelEnough, _channelIdx, _requireBtnType, action);
				}
				break;
			}
			case FM_Popup_Type.InFinitNotEnterFriend:
			{
				if(m_objFriendNotEnter != null)
				{
					m_objFriendNotEnter.SetActive(true);
				}
				if(m_labelOtherInfi != null)
				{
					m_labelOtherInfi.gameObject.SetActive(true);
					m_labelOtherInfi.text = MBText.text_unlimited_no_entry;
				}
				break;
			}
			case FM_Popup_Type.RankNotEnterFriend:
			{
				if(m_objFriendNotEnter != null)
				{
					m_objFriendNotEnter.SetActive(true);
				}
				if(m_labelOtherInfi != null)
				{
					FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(_channelIdx);
	
					m_labelOtherInfi.gameObject.SetActive(true);

					FMWaitCharacterUi otherCharUi = null;
					if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._040_WAIT_ROOM)
					{
						Scene040WaitRoom sceneWaitRoom = MBUtil.GetScene040WaitRoom();
						otherCharUi = sceneWaitRoom.GetOtherCharUi();
					}
					// Shows the minimum stake when there is no opponent UI or the opponent has
					// less than m_minMoney; otherwise it shows the maximum stake, m_dMaxMoney.
					if(null == otherCharUi) {
						m_labelOtherInfi.text = string.Format(MBText.text_limit_lack_money, MBUtil.GetMoneyStringTwoLayer(channelData.m_minMoney));
					}
					else {	
						if(otherCharUi.UserMoney < channelData.m_minMoney) {
							m_labelOtherInfi.text = string.Format(MBText.text_limit_lack_money, MBUtil.GetMoneyStringTwoLayer(channelData.m_minMoney));
						} else { // 보유금 초과
							m_labelOtherInfi.text = string.Format(MBText.text_limit_lack_money1, MBUtil.GetMoneyStringTwoLayer(channelData.m_dMaxMoney));
						}
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Reads only the channel's design enter flag, and always returns false outside Rank. The rank
	/// handlers call it after IsEnterPossibleChannel fails, to choose the RankNotEnterFriend panel
	/// instead of the plain disabled channel panel.
	/// </summary>
	private bool IsEnterPossibleChannelSingle(int _idx)
	{
		bool bEnterChannel = false;

		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			
			FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);
			bEnterChannel = channelData.m_nEnterChannel == 1? true : false;
		}

		return bEnterChannel;

	}
	
	/// <summary>
	/// Decides whether channel _idx may be applied. In Rank, it asks FMGamePlayInfoRank about the
	/// channel id when online and reads the design enter flag when offline. In friendly play
	/// online, only an INF channel can pass, and only while InfiFriendEnable is 0; every other
	/// channel returns false. In friendly play offline, it reads the design enter flag.
	/// </summary>
	private bool IsEnterPossibleChannel(int _idx)
	{
		bool bEnterChannel = false;
		if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
		{
			if(MBNetworkTcpManager.Instance().IsConnected())
			{
				int nCurrChannel = FMMatchingInfo.Instance().GetChannelIdbyIdx(_idx);
				bEnterChannel = FMGamePlayInfoRank.Instance().IsEnterChannel(nCurrChannel);
				Debug.Log1("bEnterChannel"+bEnterChannel);
			}
			else
			{
				FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);
				bEnterChannel = channelData.m_nEnterChannel == 1? true : false;
				Debug.Log1("bEnterChannel : " + bEnterChannel);
			}
		}
		else
		{
			if(MBNetworkTcpManager.Instance().IsConnected())
			{
				// 친선전의 경우 기본적으로 들어 갈 수 없음
				// 그렇지만 2:2의 경우 또는 집중플레이 모드의 경우, 친선전이어도 무한채널에 들어 갈 수 있다.
				FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);
				if(channelData.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
				{
					if(FMMatchingInfo.Instance().InfiFriendEnable == 0)
					{
						bEnterChannel = true;
					}
				}
			}
			else
			{
				FMMatchingInfo.FMChannelDesignData channelData = FMMatchingInfo.Instance().GetChannelInfobyIdx(_idx);
				bEnterChannel = channelData.m_nEnterChannel == 1? true : false;
			}
		}
		return bEnterChannel;
	}

	/// <summary>
	/// Un-applies the first infinity icon and clears its flag, stopping at that first match. The
	/// rank handler calls it when a regular channel is applied, so infinity and regular channels
	/// are never chosen together.
	/// </summary>
	public void DisableInfi()
	{
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity)
			{
				m_listMoneyIcon[i].ApplyOnOff(false);
				if(i < m_matchMoneyArr.Length)
				{
					m_matchMoneyArr[i] = false;
				}
				break;
			}
		}
	}
	/// <summary>
	/// Clears every selection: all flags become false, all icons are un-applied and all tap states
	/// return to Normal. The next tap on any icon, including one just applied, is therefore handled
	/// as a first tap.
	/// </summary>
	public void AllDisibleIconApply()
	{
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Normal;
			m_listMoneyIcon[i].ApplyOnOff(false);
			if(i < m_matchMoneyArr.Length)
			{
				m_matchMoneyArr[i] = false;
			}
			
		}
	}
	/// <summary>
	/// Counts applied money icons; the rank handler uses the count to keep at least one channel
	/// chosen.
	/// </summary>
	public int GetApplyBtnCnt()
	{
		int result = 0;
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].IsApply)
				++result;
		}
		return result;
	}
	/// <summary>
	/// Handles taps on a friendly money button in two stages. Other icons are reset to Normal and
	/// deselected. A first tap (Normal) only shows the matching info panel and moves the icon to
	/// Select; a second tap applies it. Only one channel may be applied, so applying first clears
	/// everything through AllDisibleIconApply, which also returns this icon to Normal. A second tap
	/// on an already applied icon changes nothing.
	/// </summary>
	public void OnclickedFriendLy(FMButtonType.BtnType _eBtnType)
	{
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].GetBtnType() != _eBtnType)
			{
				m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Normal;
				m_listMoneyIcon[i].SelectOnOff(false);
			}
		}

		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].GetBtnType() == _eBtnType)
			{
				switch(m_listMoneyIcon[i].TouchType)
				{
					case FMMatchMoneySubIcon.FM_Touch_Type.Normal:
					{
						if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity)
						{
							// 입장권 있음
							if(IsEnterPossibleChannel(i))
							{
								// Possible : Already Apply
								if(m_listMoneyIcon[i].IsApply)
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.None, _eBtnType);
								}
								// Possible : Not Apply
								else
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.Enable, _eBtnType);
								}	
							}
							// 입장권 없음
							else
							{
								// 로비에는 무한 친선전이 허용되지만 TCP 서버에는 무한 친선전이 입장불가능인 경우
								if(MBNetworkTcpManager.Instance().IsConnected())
								{
									// 무한 친선전 활성화 시
									if(FMMatchingInfo.Instance().InfiFriendEnable == 1)
									{
										// InfiFriendEnable 1 shows the not-enough panel; any other
										// value shows the no-entry text.
										SetMoneyText(FM_Popup_Type.InfinityChannelNotEnough, i, FM_Required_BtnType.None, _eBtnType);
									}
									// 무한 친선전 비활성화 시
									else
									{
										SetMoneyText(FM_Popup_Type.InFinitNotEnterFriend, i, FM_Required_BtnType.None, _eBtnType);
									}
								}
								else
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelNotEnough, i, FM_Required_BtnType.None, _eBtnType);
								}
							}
						}
						else
						{
							FM_Required_BtnType requireType = FM_Required_BtnType.None;

							if(m_listMoneyIcon[i].IsApply == false){
								requireType = FM_Required_BtnType.Enable;
							}
							else{
								requireType = FM_Required_BtnType.None;
							}
							SetMoneyText(FM_Popup_Type.FriendlyChannelInfo, i, requireType, _eBtnType);
						}
						// Set after the panel is shown, so the next tap on this icon takes the
						// apply path.
						m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Select;
						
						break;
					}
					default:
					{
						if(m_listMoneyIcon[i].IsApply == false){
							// 무한채널
							if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity)
							{
								// An infinity channel that fails the check is not applied, and no
								// panel is shown.
								if(IsEnterPossibleChannel(i))
								{
									AllDisibleIconApply();
									m_listMoneyIcon[i].ApplyOnOff(true);
									if(i < m_matchMoneyArr.Length)
									{
										m_matchMoneyArr[i] = true;
									}
								}
							}
							else
							{
								FM_Required_BtnType requireType = FM_Required_BtnType.None; // 친선전 방은 Alread Apply 일 수는 없다

								// The panel is refreshed before applying, whereas an infinity
								// channel is applied without refreshing it.
								SetMoneyText(FM_Popup_Type.FriendlyChannelInfo, i, requireType, _eBtnType);

								AllDisibleIconApply();
								m_listMoneyIcon[i].ApplyOnOff(true);
								if(i < m_matchMoneyArr.Length)
								{
									m_matchMoneyArr[i] = true;
								}
							}
						}
						
						break;
					}
				}
				m_listMoneyIcon[i].SelectOnOff(true);
				break;
			}
		}
	}


	/// <summary>
	/// Handles taps on a rank money button in two stages: several regular channels may be applied,
	/// but the infinity channel is exclusive. A first tap shows the panel and sets Select. On a
	/// second tap, an enterable infinity channel clears all others and is applied alone, and an
	/// enterable regular channel is added and drops any infinity choice. An applied regular channel
	/// is removed only while at least two are applied, so one always stays. Entry failures show the
	/// disabled panel instead.
	/// </summary>
	public void OnclickedRankMoney(FMButtonType.BtnType _eBtnType)
	{
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].GetBtnType() != _eBtnType)
			{
				m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Normal;
				m_listMoneyIcon[i].SelectOnOff(false);
			}
		}

		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(m_listMoneyIcon[i].GetBtnType() == _eBtnType)
			{
				switch(m_listMoneyIcon[i].TouchType)
				{
					case FMMatchMoneySubIcon.FM_Touch_Type.Normal:
					{
						if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity)
						{
							// 입장권 있음
							if(IsEnterPossibleChannel(i))
							{
								// Is Apply
								if(m_listMoneyIcon[i].IsApply)
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.None, _eBtnType);
								}
								// Is Not Apply
								else
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.Enable, _eBtnType);
								}	
							}
							// 입장권 없음
							else
							{
								// 로비에는 무한 친선전이 허용되지만 TCP 서버에는 무한 친선전이 입장불가능인 경우
								if(MBNetworkTcpManager.Instance().IsConnected())
								{
									// 무한채널 활성화 시(대기실 캐릭터 돈 보여주기)
									if(FMMatchingInfo.Instance().InfiFriendEnable == 1)
									{
										SetMoneyText(FM_Popup_Type.InfinityChannelNotEnough, i, FM_Required_BtnType.None, _eBtnType);
									}
									// 무한 친선전 비활성화 시
									else if(FMMatchingInfo.Instance().InfiFriendEnable == 2)
									{
										SetMoneyText(FM_Popup_Type.InFinitNotEnterFriend, i, FM_Required_BtnType.None, _eBtnType);
									}
								}
								else
								{
									SetMoneyText(FM_Popup_Type.InfinityChannelNotEnough, i, FM_Required_BtnType.None, _eBtnType);
								}
							}
						}
						else
						{
							FM_Required_BtnType requireType = FM_Required_BtnType.Cancel;
							if(m_listMoneyIcon[i].IsApply == false) { // 하나라도 선택이 안되어 있으면
								if(IsEnterPossibleChannel(i))
								{
									// 입장권 있음
									requireType = FM_Required_BtnType.Enable;
									SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType);
								}
								else{
									// 입장권 없음
									requireType = FM_Required_BtnType.Disable;										

									bool bNotEnoughMoney = true;	
									// A channel that is open by its design flag but fails the live
									// check gets the RankNotEnterFriend panel, which explains the
									// money limit.
									if(IsEnterPossibleChannelSingle(i)) {
										SetMoneyText(FM_Popup_Type.RankNotEnterFriend, i, requireType, _eBtnType, bNotEnoughMoney);																		
									}
									else {								
										SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType, bNotEnoughMoney);											
									}
								}
							}
							else
							{
								// For example, with channels 0 and 2 applied, tapping 2 offers
								// Cancel; with only 2 applied it shows None, because the last
								// channel cannot be removed.
								if(GetApplyBtnCnt() > 1) // 두 개 이상 선택되어 있으면
								{
									requireType = FM_Required_BtnType.Cancel;
								}
								else
								{
									requireType = FM_Required_BtnType.None;
								}
								SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType);
							}
						}
						m_listMoneyIcon[i].TouchType = FMMatchMoneySubIcon.FM_Touch_Type.Select;
						break;
					}
					default:
					{
						FM_Required_BtnType requireType = FM_Required_BtnType.Cancel;
						
						if(m_listMoneyIcon[i].IsApply == false){ // 체크되어있지 않으면
							if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity)
							{
								// 입장권 있으면
								if(IsEnterPossibleChannel(i))
								{
									// 돈 int max인 경우 하나 이상 체크하면 안됨
									AllDisibleIconApply();
									// AllDisibleIconApply has already returned this icon to
									// Normal, so its next tap shows the panel again.
									if(i < m_matchMoneyArr.Length)
									{
										m_matchMoneyArr[i] = true;
									}
									m_listMoneyIcon[i].ApplyOnOff(true);
									SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.None, _eBtnType);
								}
							}
							else
							{
								bool bNotEnoughMoney = false;
								// 입장권 있으면
								if(IsEnterPossibleChannel(i))
								{
									if(i < m_matchMoneyArr.Length)
									{
										m_matchMoneyArr[i] = true;
									}
									// Applying a regular channel is followed by DisableInfi, so
									// infinity and regular choices never coexist.
									m_listMoneyIcon[i].ApplyOnOff(true);
									requireType = FM_Required_BtnType.Cancel;
									
                                    // 무한채널의 버튼만 해제
									DisableInfi();

									SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType, bNotEnoughMoney);
								}
								else
								{
									// 요구조건 부족!
									bNotEnoughMoney = true;
									requireType = FM_Required_BtnType.Disable;		
									
									if(IsEnterPossibleChannelSingle(i)) {
										SetMoneyText(FM_Popup_Type.RankNotEnterFriend, i, requireType, _eBtnType, bNotEnoughMoney);	
									}
									else {								
										SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType, bNotEnoughMoney);											
									}																
								}
							}
						} 
						else{
							if(m_listMoneyIcon[i].ChannelType == FMMatchMoneySubIcon.FM_ChannelType.Infinity){
								SetMoneyText(FM_Popup_Type.InfinityChannelEnough, i, FM_Required_BtnType.None, _eBtnType);
							}
							else{ // 체크 되어 있으면서 무한 채널이 아니어야만 삭제 될 수 있음

								// 무한 채널이면 두 개 이상 체크 못함 따라서
								// 친선전은 두 개 이상일 때만 체크 해제될 수 있도록...
								if(GetApplyBtnCnt() > 1)
								{
									// The icon stays in Select after removal, so the next tap
									// re-applies it if the channel can still be entered.
									m_listMoneyIcon[i].ApplyOnOff(false);
									if(i < m_matchMoneyArr.Length)
									{
										m_matchMoneyArr[i] = false;
									}
									requireType = FM_Required_BtnType.Enable;
								}
								else
								{
									requireType = FM_Required_BtnType.None;
								}
								// 해제될 조건일 경우
								SetMoneyText(FM_Popup_Type.RankChannelInfo, i, requireType, _eBtnType);
							}
							
						}
						
						break;
					}
				}
				m_listMoneyIcon[i].SelectOnOff(true);
				break;
			}
		}
	}

	/// <summary>
	/// Copies m_matchMoneyArr onto the icons and clears every highlight. Icons beyond the flag
	/// array keep their current state.
	/// </summary>
	public void SetCheckMoneyUi()
	{
		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(i >= m_matchMoneyArr.Length)
				continue;
			bool check = m_matchMoneyArr[i];
			m_listMoneyIcon[i].ApplyOnOff(check);
			m_listMoneyIcon[i].SelectOnOff(false);
		}
	}

	/// <summary>
	/// Labels and wires each money icon from the mode-1 channel list. Flag i starts true when
	/// channel i's enter flag is 1. The main text is the start stake, or the unlimited label for
	/// INF channels, and the sub text formats m_dMultyTran. Icons past the channel count are left
	/// unconfigured. A null list returns early and leaves the flags as Init set them.
	/// </summary>
	public void InitGameMoneyUi()
	{		
		List< FMMatchingInfo.FMChannelDesignData > listChanneldata = FMMatchingInfo.Instance().GetChannelListByMode(1);
		if(listChanneldata == null)
			return;

		for(int i = 0; i < m_listMoneyIcon.Count; i++)
		{
			if(i >= listChanneldata.Count)
				continue;

			FMMatchMoneySubIcon moneySubIcon =  m_listMoneyIcon[i];
			FMMatchingInfo.FMChannelDesignData channelData = listChanneldata[i];
			// 채널 입장 가능 여부
			bool bEnterChannel = channelData.m_nEnterChannel == 1? true : false;

			if(i < m_matchMoneyArr.Length)
			{
				m_matchMoneyArr[i] = false;
				if(bEnterChannel)
					m_matchMoneyArr[i] = true;
			}
			
			bool bIsInfi = false;
			string mainString = MBUtil.GetMoneyStringTwoLayer(channelData.m_dstartMoney);
			string subString = string.Format(MBText.button_channel_sub_text, channelData.m_dMultyTran);

			if(channelData.m_eMoneyType == FMMatchingInfo.FM_ROOM_MONEY_TYPE.INF)
			{
				mainString = MBText.button_unlimited_channel;
				bIsInfi = true;
			}

			moneySubIcon.SetData(mainString, subString, (FMButtonType.BtnType)i, bEnterChannel, bIsInfi);

			moneySubIcon.Init();

			UIButton uibtn = moneySubIcon.GetUiButton();
			if(uibtn != null)
			{				
				// moneySubIcon is declared inside the loop, so each callback reports its own
				// button. The wait-room type is read at click time.
				MBNGUIUtil.AddButtonCallback(uibtn, 
				() => {
					if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
					{
						OnclickedRankMoney(moneySubIcon.GetBtnType());
					}
					else
					{
						OnclickedFriendLy(moneySubIcon.GetBtnType());
					}
				} );
			}
		}
	}
	/// <summary>
	/// Radio-style selection of a mode button; the matching position becomes m_nModeIdx. Event
	/// badges are refreshed because SetMultyEventValue picks its channel list by mode.
	/// </summary>
	public void OnclickedMode(FMButtonType.BtnType _eBtnType)
	{
		List< FMMatchSubIcon > listSubIcons = m_dicSubIcon[FMMatchSubIcon.SubIconType.GameMode];
		for(int i = 0; i < listSubIcons.Count; i++)
		{
			listSubIcons[i].CheckOnOff(false);

			if(listSubIcons[i].GetBtnType() == _eBtnType)
			{
				m_nModeIdx = i;
				listSubIcons[i].CheckOnOff(true);
				#region 이벤트
				SetMultyEventValue();
				#endregion 이벤트
			}
		}
	}

	/// <summary>
	/// Creates the GameMode group from m_listModeDesignData by index. Indices 0–2 get localized
	/// labels, and index 0 reads as quick in Rank and random otherwise. A recommended mode sets
	/// m_nModeIdx, with the last one winning, until SetDataUI loads the saved mode.
	/// </summary>
	public void InitModeUi()
	{
		m_dicSubIcon.Add(FMMatchSubIcon.SubIconType.GameMode, new List<FMMatchSubIcon>());
		for(int i = 0; i < m_listobjMode.Count; i++)
		{
			GameObject subObj = m_listobjMode[i];
			FMMatchSubIcon subicon = subObj.GetComponent<FMMatchSubIcon>();

			
			FMMatchingInfo.FMModeDesignData modeData = FMMatchingInfo.Instance().m_listModeDesignData[i];
			string strText = modeData.m_strModeName;
			// 사용 여부
			bool bEnable = modeData.m_nEnable == 1;
			bool bIsRecommend = modeData.m_nRecommend == 1;
			if(bIsRecommend)
			{
				m_nModeIdx = i;
			}

			
			switch(i)
			{
				case 0:
				{
					if(m_eWaitRoomType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank)
					{
						strText = MBText.text_mode_quick;
					}
					else
					{
						strText = MBText.text_mode_random;
					}
					break;
				}
				case 1:
				{
					strText = MBText.text_mode_origin;
					break;
				}
				case 2:
				{
					strText = MBText.text_mode_speed;
					break;
				}
			}

			

			subicon.SetData(FMMatchSubIcon.SubIconType.GameMode, strText, (FMButtonType.BtnType)i, bEnable, false, bIsRecommend);
			UIButton uibtn = subicon.GetUiButton();
			if(uibtn != null)
			{
				MBNGUIUtil.AddButtonCallback(uibtn, () => {OnclickedMode(subicon.GetBtnType()); });
			}
			m_dicSubIcon[FMMatchSubIcon.SubIconType.GameMode].Add(subicon);
		}		
	}

	/// <summary>
	/// Checks only the button at m_nModeIdx, or the first one when the index is past the end.
	/// m_nModeIdx itself is not clamped.
	/// </summary>
	public void SetCheckModeUi()
	{
		// 게임모드 준비
		List< FMMatchSubIcon > listModeSubIcon = m_dicSubIcon[FMMatchSubIcon.SubIconType.GameMode];
		// 현재 스마트폰에 저장되어 있는 '게임 모드 설정'을 읽어온다.
		int nModeIdx = m_nModeIdx;
		if(nModeIdx >= listModeSubIcon.Count)
			nModeIdx = 0;

		for(int i = 0 ; i < listModeSubIcon.Count; i++)
		{
			listModeSubIcon[i].CheckOnOff(false);

			if(i == nModeIdx)
			{
				listModeSubIcon[i].CheckOnOff(true);
			}
		}
	}

	/// <summary>
	/// Hides the popup without saving; OnclickedSave calls this after saving.
	/// </summary>
	public void OnclickedClose()
	{
		this.gameObject.SetActive(false);
	}

	/// <summary>
	/// Only resets the global matching state; it does not read this popup's selections.
	/// </summary>
	public void OnClickedGameStart()
	{
		MBGlobal.Instance().InitMatchingState();
	}

}
