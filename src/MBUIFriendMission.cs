/*
 * Drives the friend-mission tab. It picks a tab state from the shared friend-mission list in
 * MBUserInfo, fills a reward grid and a scrolling mission list, counts down the current mission
 * each second, and walks the player through inviting a friend. refreshFriendMission is the central
 * loop: it shows a fail popup when time ran out, asks the server to reset and reload the missions,
 * then redraws through SetFriendTab. m_curfriendMission and m_curFriendMissionTime are set while
 * the reward grid is built and read by Update for its countdown. m_isRefreshing stops Update from
 * starting a second refresh while one runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MBUIFriendMission : MonoBehaviour
{
	public GameObject m_objPopupRoot;
	public MBGridOptimized m_gridAchievementForFriend;

	/// <summary>
	/// SetFriendTab switches this between the EsFriendMissionState pages.
	/// </summary>
	private MBUISelector selectorUI;

	/// <summary>
	/// Countdown label of the current mission. It is set only when SetFriendRewardGrid finds a row
	/// for that mission, and Update reads it.
	/// </summary>
	private UILabel m_curFriendMissionTime = null; //사라지는 시점
	/// <summary>
	/// Last Unix second that Update handled. SetFriendTab zeroes it so the next frame redraws at
	/// once.
	/// </summary>
	private long _time;
	private MBInfoFriendMission m_curfriendMission = null;
	/// <summary>
	/// True while RefreshFriendMissionStart runs; Update checks it so refreshes do not overlap.
	/// </summary>
	private bool m_isRefreshing = false;

	//도움말용 가이드 & 쿨타임 텍스트
	public UILabel m_guideInviteText;
	public UILabel m_guideWaitCooltimeText;

	//도움말용 가이드 셀렉터
	public MBUISelector m_selectorFriendGuide;

	//보상 그리드(미션 성공/실패에 따라 2가지 용)
	public MBGrid m_gridFriendRewards1;
	public MBGrid m_gridFriendRewards2;

	//또한, 이펙트가 켜진 그리드는 모두 꺼주어야 합니다.
	private GameObject curSelectionEffect;

	public GameObject m_layerSocial;

	/// <summary>
	/// The selector must be fetched before SetFriendTab, which uses it. The tab is first drawn from
	/// cached data, then refreshFriendMission reloads from the server and draws it again.
	/// </summary>
	void Awake()
	{
		selectorUI = GetComponent<MBUISelector>();

		SetFriendTab();
		refreshFriendMission();
	}

	/// <summary>
	/// Hides the button of the row last marked as current by SetFriendRewardGrid or
	/// OnClickedQuestion.
	/// </summary>
	public void OnClickedBackKey()
	{
		if (curSelectionEffect != null)
		{
			curSelectionEffect.SetActive(false);
		}
	}

	/// <summary>
	/// With a mission friend, this fills the help popup with a sample reward grid and a mission
	/// card built from an empty MBInfoFriendMission. Without one, it shows the other help page
	/// only.
	/// </summary>
	public void OnClickedQuestion()
	{
		if (MBUserInfo.Instance.missionFriend != null)
		{
			MBHelpScreenPopup popup = MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_520_3);
			MBUIBinder binder = popup.GetComponent<MBUIBinder>();

			MBGrid grid = binder.GetUI(0).GetComponent<MBGrid>();
			UILabel label1 = binder.GetUI(2).GetComponent<UILabel>();
			UILabel label2 = binder.GetUI(3).GetComponent<UILabel>();
			UILabel label3 = binder.GetUI(4).GetComponent<UILabel>();

			string tabName = MBText.achievement_tab_friend;
			label1.text = string.Format(MBText.helptext_520_1_2, tabName);
			label2.text = string.Format(MBText.helptext_520_1_3, tabName);
			label3.text = string.Format(MBText.helptext_520_1_4, tabName);

			// topStep stays -1 here, so every row shows its number rather than a check, and row 0
			// is treated as current with its button and cooltime shown.
			int topStep = -1;
			//현재 미션
			m_curfriendMission = null;
			for (int i = 0; i < grid.Elements.Count; ++i)
			{
				MBUIBinder elementBinder = grid.Elements[i].gameObject.GetComponent<MBUIBinder>();
				MBFriendMissionData missionData = MBUserInfo.Instance.listFriendMission[i].GetData();

				elementBinder.GetUI(0).GetComponent<MBUISelector>().SetActiveUI(MBUtil.GetUINumByRewardType(missionData.m_rewardType));
				elementBinder.GetUI(1).GetComponent<UILabel>().text = MBUtil.NumberXFormat((int)missionData.m_rewardAmount);

				//친구 미션인 경우
				if (MBUserInfo.Instance.missionFriend != null
						&& MBUserInfo.Instance.strUID.Equals(MBUserInfo.Instance.missionFriend.strUID))
				{

					elementBinder.GetUI(1).GetComponent<UILabel>().text = MBUtil.NumberXFormat(missionData.m_friendRewardAmount);
				}

				GameObject numberObj = elementBinder.GetUI(2);
				GameObject checkObj = elementBinder.GetUI(3);
				GameObject cooltimeObj = elementBinder.GetUI(4);
				GameObject buttonObj = elementBinder.GetUI(5);
				GameObject succObj = elementBinder.GetUI(6);

				if (topStep == i)
				{
					if (numberObj != null) numberObj.SetActive(false);
					if (checkObj != null) checkObj.SetActive(true);
				}
				else
				{
					if (numberObj != null) numberObj.SetActive(true);
					if (checkObj != null) checkObj.SetActive(false);
				}

				if (topStep + 1 == i)
				{
					m_curfriendMission = MBUserInfo.Instance.listFriendMission[i];

					if (cooltimeObj != null)
					{
						cooltimeObj.SetActive(true);
						cooltimeObj.GetComponent<UILabel>().text = MBUtil.TimestampToLangStr(108000L, true);
					}
					if (buttonObj != null)
					{
						buttonObj.SetActive(true);
						curSelectionEffect = buttonObj;
					}

					if (succObj != null) succObj.SetActive(false);
				}
				else
				{
					if (buttonObj != null) buttonObj.SetActive(false);
					if (succObj != null) succObj.SetActive(true);

					if (cooltimeObj != null) cooltimeObj.SetActive(false);
				}
			}

			string friendName = "Best Friend";
			if (MBUserInfo.Instance.missionFriend != null)
			{
				friendName = MBUserInfo.Instance.missionFriend.strNickname;
			}

			MBInfoFriendMission missionInfo = new MBInfoFriendMission(0, 0, 0);
			// Passing null for onBtn means a receive press on this sample card runs nothing.
			UpdateMissionData(0, 0, binder.GetUI(1), missionInfo, null, friendName);

			binder.GetUI(1).GetComponent<MBUIBinder>().GetUI(13).GetComponent<UILabel>().text = friendName;
		}
		else
		{
			MBHelpScreenPopup popup = MBUIStateManager.Instance.PushHelp(MBHelpScreenPopup.StateName_520_2);
		}
	}

	/// <summary>
	/// Does its work at most once per Unix second. It refreshes the current mission's countdown, or
	/// starts a refresh once that mission has timed out, and updates the cooldown guide from the
	/// last mission's end time.
	/// </summary>
	void Update()
	{
		long now = MBUtil.UnixTimeNow();
		if (_time != now)
		{
			_time = now;

			if (m_curFriendMissionTime != null && m_curFriendMissionTime.gameObject.activeInHierarchy
					&& m_curfriendMission != null)
			{
				if (m_curfriendMission.IsTimeover)
				{
					// The m_isRefreshing check keeps a timed-out mission from starting a new
					// refresh every second while one is still pending.
					if (MBUserInfo.Instance.missionFriend != null && m_isRefreshing == false)
					{
						refreshFriendMission();
					}
				}
				else
				{
					m_curFriendMissionTime.text = MBUtil.TimestampToLangStr(m_curfriendMission.endtime - _time, true);
				}
			}

			if (m_guideWaitCooltimeText.gameObject.activeInHierarchy)
			{
				// Reads the last entry of the list, so the list must hold at least one mission
				// while this guide is shown.
				MBInfoFriendMission lastMission = MBUserInfo.Instance.listFriendMission[MBUserInfo.Instance.listFriendMission.Count - 1];

				long cooltime = lastMission.endtime - _time;
				// Once the end time passes, the text stops updating and keeps its last value.
				if (cooltime > 0)
				{
					m_guideWaitCooltimeText.text = string.Format(MBText.achievement_friend_wait_cooltime_guide, MBUtil.TimestampToLangStr(cooltime, true));
				}
			}
		}
	}

	public void refreshFriendMission()
	{
		StartCoroutine(RefreshFriendMissionStart());
	}

	/// <summary>
	/// Clears the flag so that a refresh cut short while the object is inactive does not leave it
	/// stuck true, which would stop Update from ever refreshing again.
	/// </summary>
	private void OnDisable()
	{
		m_isRefreshing = false;
	}

	IEnumerator RefreshFriendMissionStart()
	{
		m_isRefreshing = true;

		// A timeout with missions left unfinished counts as a failure. The coroutine waits here
		// until the player closes the popup before it moves on to the reset check.
		if (IsTimeOver() && IsAllComplete() == false)
		{
			bool opendedPopup = true;
			MBBasicBtn1Popup popup = null;
			if (MBUserInfo.Instance.isMisstionFriendA)
			{
				popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendmission_fail_title, MBText.popup_friendmission_fail_desc1, true);
			}
			else
			{
				popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendmission_fail_title, MBText.popup_friendmission_fail_desc2, true);
			}
			popup.onClose = () =>
			{
				opendedPopup = false;
			};
			while (opendedPopup)
			{
				yield return null;
			}
		}
		else if (IsAllComplete() == true && MBUserInfo.Instance.isMisstionFriendA
						&& MBFriendMissionManager.isCompleteAllPlayerA == false)
		{
			// Marks a full clear only once: the saved flag stops this branch from running again,
			// and the tag makes the next SetFriendTab show the success popup.
			MBFriendMissionManager.isCompleteAllPlayerA = true;
			MBFriendMissionManager.SaveProgressData();
			MBFriendMissionManager.tagCompleteAllPlayerA = true;
		}

		// A reset is requested only when every mission has timed out and no reward is left to
		// claim. Local progress is cleared first, then the server reset is awaited before the list
		// is fetched.
		bool needToReset = CheckFriendMissionReset();
		if (needToReset)
		{
			MBFriendMissionManager.ClearProgressData();
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMissionReset(null));
		}

		NetResponse result = new NetResponse();
		// The list is fetched whether or not a reset happened. The tab is redrawn only on success,
		// but the refreshing flag is cleared either way.
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMission(result));
		if (result.isSuccess())
		{
			SetFriendTab();
		}
		m_isRefreshing = false;
	}

	public void OnTabDisable(MBUiTab tab)
	{
		// Index 3 is the tab whose disabled state shows this fixed notice.
		if (tab.CurrentClickedIndex == 3)
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk("친구미션 공사중", "친구미션은 꺼진 상태 입니다.\n(개발문구)");
		}
	}

	#region 데이터 처리

	/// <summary>
	/// Returns the highest index of a completed mission, or -1 if none is complete. Gaps are
	/// ignored: with missions 0 and 2 complete and 1 not, the result is 2.
	/// </summary>
	private int GetFriendMissionTopStep()
	{
		int topStep = -1;
		for (int i = 0; i < MBUserInfo.Instance.listFriendMission.Count; ++i)
		{
			MBInfoFriendMission missionInfo = MBUserInfo.Instance.listFriendMission[i];
			if (missionInfo.IsComplete)
			{
				topStep = i;
			}
		}

		return topStep;
	}

	/// <summary>
	/// True as soon as any mission has timed out. False without a mission friend or with an empty
	/// list.
	/// </summary>
	public static bool IsTimeOver()
	{
		if (MBUserInfo.Instance.missionFriend == null)
		{
			return false;
		}

		if (MBUserInfo.Instance.listFriendMission.Count == 0)
		{
			return false;
		}

		foreach (MBInfoFriendMission missionInfo in MBUserInfo.Instance.listFriendMission)
		{
			if (missionInfo.IsTimeover)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// True only with a mission friend, a non-empty list and every entry complete. For example, 3
	/// of 4 complete gives false.
	/// </summary>
	public static bool IsAllComplete()
	{
		if (MBUserInfo.Instance.missionFriend == null)
		{
			return false;
		}

		if (MBUserInfo.Instance.listFriendMission.Count == 0)
		{
			return false;
		}

		int completeCount = 0;

		foreach (MBInfoFriendMission missionInfo in MBUserInfo.Instance.listFriendMission)
		{
			if (missionInfo.IsComplete)
			{
				completeCount++;
			}
		}

		if (completeCount == MBUserInfo.Instance.listFriendMission.Count)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Every mission must be timed out, and none may be complete with its reward unclaimed. A
	/// mission still running, or one waiting for its reward, blocks the reset. Without a mission
	/// friend or missions, this returns false.
	/// </summary>
	private bool CheckFriendMissionReset()
	{
		if (MBUserInfo.Instance.missionFriend == null)
		{
			return false;
		}

		if (MBUserInfo.Instance.listFriendMission.Count == 0)
		{
			return false;
		}

		foreach (MBInfoFriendMission missionInfo in MBUserInfo.Instance.listFriendMission)
		{
			if (missionInfo.IsComplete && missionInfo.m_isRewarded == false)
			{
				return false;
			}
			if (missionInfo.IsTimeover == false)
			{
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// This check has no guard, so an empty list gives true. Each mission must be either completed
	/// and rewarded, or unfinished and timed out. A completed, rewarded mission passes even if its
	/// time is still running.
	/// </summary>
	private bool CheckFriendMissionAllClear()
	{
		foreach (MBInfoFriendMission missionInfo in MBUserInfo.Instance.listFriendMission)
		{
			if (missionInfo.IsComplete && missionInfo.m_isRewarded == false)
			{
				return false;
			}
			if (missionInfo.IsComplete == false && missionInfo.IsTimeover == false)
			{
				return false;
			}
		}

		return true;
	}
	#endregion

	#region 강제 탭 출력

	//강제 설정
	private void SetFriendRewardGrid(MBGrid grid)
	{
		//최상단 미션 미션
		int topStep = GetFriendMissionTopStep();

		// Cleared first, so when the last mission is the highest completed one no row becomes
		// current and Update shows no countdown.
		m_curfriendMission = null;

		// Stops at the shorter of the grid and the mission list, so extra grid rows keep their old
		// state.
		for (int i = 0; i < grid.Elements.Count && i < MBUserInfo.Instance.listFriendMission.Count; ++i)
		{
			MBUIBinder elementBinder = grid.Elements[i].gameObject.GetComponent<MBUIBinder>();
			MBFriendMissionData missionData = MBUserInfo.Instance.listFriendMission[i].GetData();

			elementBinder.GetUI(0).GetComponent<MBUISelector>().SetActiveUI(MBUtil.GetUINumByRewardType(missionData.m_rewardType));
			elementBinder.GetUI(1).GetComponent<UILabel>().text = MBUtil.NumberXFormat((int)missionData.m_rewardAmount);

			//친구 미션인 경우
			if (MBUserInfo.Instance.missionFriend != null
					&& MBUserInfo.Instance.strUID.Equals(MBUserInfo.Instance.missionFriend.strUID))
			{

				elementBinder.GetUI(1).GetComponent<UILabel>().text = MBUtil.NumberXFormat(missionData.m_friendRewardAmount);
			}

			GameObject numberObj = elementBinder.GetUI(2);
			GameObject checkObj = elementBinder.GetUI(3);
			GameObject cooltimeObj = elementBinder.GetUI(4);
			GameObject buttonObj = elementBinder.GetUI(5);
			GameObject succObj = elementBinder.GetUI(6);
			GameObject completedObj = elementBinder.GetUI(7);

			if (topStep == i)
			{
				if (numberObj != null) numberObj.SetActive(false);
				if (checkObj != null) checkObj.SetActive(true);
			}
			else
			{
				if (numberObj != null) numberObj.SetActive(true);
				if (checkObj != null) checkObj.SetActive(false);
			}

			// The row after the highest completed one is the current mission. Its cooltime label
			// is stored in m_curFriendMissionTime and left blank until Update fills it.
			if (topStep + 1 == i)
			{
				m_curfriendMission = MBUserInfo.Instance.listFriendMission[i];

				if (cooltimeObj != null)
				{
					cooltimeObj.SetActive(true);
					m_curFriendMissionTime = cooltimeObj.GetComponent<UILabel>();
					m_curFriendMissionTime.text = string.Empty;
				}
				if (buttonObj != null)
				{
					buttonObj.SetActive(true);
					curSelectionEffect = buttonObj;
				}

				if (succObj != null) succObj.SetActive(false);
				if (completedObj != null) completedObj.SetActive(false);
			}
			else
			{
				if (buttonObj != null) buttonObj.SetActive(false);

				// On other rows, a completed mission shows the completed mark only once its reward
				// is claimed, and an unfinished one shows succObj.
				if (MBUserInfo.Instance.listFriendMission[i].IsComplete)
				{
					if (succObj != null) succObj.SetActive(false);

					//아이템을 받았다면
					if (MBUserInfo.Instance.listFriendMission[i].m_isRewarded)
					{
						if (completedObj != null) completedObj.SetActive(true);
					}
					else
					{
						if (completedObj != null) completedObj.SetActive(false);
					}
				}
				else
				{
					if (succObj != null) succObj.SetActive(true);
					if (completedObj != null) completedObj.SetActive(false);
				}

				if (cooltimeObj != null) cooltimeObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Has three outcomes. With a mission friend and every mission closed (see
	/// CheckFriendMissionAllClear), the tab shows LOCK. With missions still open, it shows
	/// FORCE_LOCK, the second reward grid and the mission list. Without a friend, it shows the
	/// first reward grid, the login button and a guide that depends on social login.
	/// </summary>
	public void SetFriendTab()
	{
		_time = 0;

		//친구 미션
		if (MBUserInfo.Instance.missionFriend != null)
		{
			if (CheckFriendMissionAllClear())
			{
				selectorUI.SetActiveUI((int)EsFriendMissionState.LOCK);
			}
			else
			{
				selectorUI.SetActiveUI((int)EsFriendMissionState.FORCE_LOCK);

				// Must run before SetFriendMission, which picks the current mission by comparing
				// against the m_curfriendMission set here.
				SetFriendRewardGrid(m_gridFriendRewards2);

				SetFriendMission();
			}
		}
		else
		{
			selectorUI.SetActiveUI((int)EsFriendMissionState.HAVE_NOT_FRIEND);
			//로그인 버튼
			SocialExtension.SetLoginBT(m_layerSocial);

			SetFriendRewardGrid(m_gridFriendRewards1);

			//가이드 업데이트
			if (MBUserInfo.Instance.IsCurrentSocialLogin() == false)
			{
				m_selectorFriendGuide.SetActiveUI((int)EsLCK_STATE.LCK_NOT_LOGIN);
			}
			else
			{
				m_selectorFriendGuide.SetActiveUI((int)EsLCK_STATE.LCK_LOGIN);

				m_guideInviteText.text = string.Format(MBText.achievement_friend_guide, MBUserInfo.Instance.socialInfo.NickName);
			}
		}

		if (MBFriendMissionManager.tagCompleteAllPlayerA)
		{
			// The tag is cleared before the popup opens, so the success popup shows once per tag.
			MBFriendMissionManager.tagCompleteAllPlayerA = false;

			MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendmission_success_title, MBText.popup_friendmission_success_desc1, true);
		}
	}

	/// <summary>
	/// Comparison for List.Sort. Unrewarded missions come before rewarded ones, and among
	/// unrewarded ones completed comes first: completed-unrewarded, then unfinished, then rewarded.
	/// </summary>
	private int SortMission(MBInfoMission a, MBInfoMission b)
	{
		bool aRewarded = a.m_isRewarded;
		bool bRewarded = b.m_isRewarded;

		bool aComplete = a.IsComplete;
		bool bComplete = b.IsComplete;

		if (aRewarded && bRewarded)
			return 0;
		if (aRewarded && !bRewarded)
			return 1;
		if (!aRewarded && bRewarded)
			return -1;
		if (aComplete && bComplete)
			return 0;
		if (aComplete && !bComplete)
			return -1;
		if (!aComplete && bComplete)
			return 1;

		return 0;
	}

	/// <summary>
	/// Rows of the scroll list in display order, which the grid callbacks read by index.
	/// </summary>
	private List<MBInfoFriendMission> m_listFriendMissions = new List<MBInfoFriendMission>();
	private static Action s_callback = null;
	/// <summary>
	/// Builds the list from the highest index down, keeping completed missions and the current one
	/// and leaving out later unfinished ones. With missions 0 and 1 complete and 2 current, the
	/// rows show 2, 1, 0. The callbacks are set before rows are inserted, and one blank row is
	/// inserted per entry for them to fill.
	/// </summary>
	private void SetFriendMission()
	{
		m_gridAchievementForFriend.RemoveAll();

		m_gridAchievementForFriend.OnElementUpdate = UpdateFriendMission;
		m_gridAchievementForFriend.OnSteadyElementUpdate = UpdateFriendMissionImage;

		m_listFriendMissions.Clear();
		for (int i = MBUserInfo.Instance.listFriendMission.Count - 1; i >= 0; --i)
		{
			MBInfoFriendMission listFriendMission = MBUserInfo.Instance.listFriendMission[i];
			if (listFriendMission.IsComplete)
			{
				m_listFriendMissions.Add(listFriendMission);
			}
			else if (listFriendMission == m_curfriendMission)
			{
				m_listFriendMissions.Add(listFriendMission);
			}
		}

		for (int i = 0; i < m_listFriendMissions.Count; ++i)
		{
			m_gridAchievementForFriend.InsertObject(0, 0, true, 0);
		}

		m_gridAchievementForFriend.RefreshScrollElement();
		m_gridAchievementForFriend.SetScroll(0, false, false, 5.0f);
	}

	/// <summary>
	/// Fills a row with the friend's cached avatar and name, and hands UpdateMissionData a claim
	/// action that sends the reward request. onSuccess, which updates the row, runs only after the
	/// server reports success, and a full refresh follows it.
	/// </summary>
	private void UpdateFriendMission(int index, int type, GameObject obj)
	{
		if (index >= m_listFriendMissions.Count)
			return;
		if (m_listFriendMissions[index] == null)
			return;

		if (MBUserInfo.Instance.missionFriend == null)
			return;

		MBInfoFriendMission mission = m_listFriendMissions[index];

		//프로필
		MBUIBinder binder = obj.GetComponent<MBUIBinder>();
		MBImageDownload.Instance.SetProfileFromCache(binder.GetUI(12).GetComponent<UITexture>(), MBUserInfo.Instance.missionFriend.ProfileURL, MBImageDownload.Instance.GetDefaultProfile());
		//이름
		binder.GetUI(13).GetComponent<UILabel>().text = MBUserInfo.Instance.missionFriend.strNickname;

		UpdateMissionData(index, type, obj, mission, (Action onSuccess) =>
		{
			//서버 보내기
			StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMissionReward(mission, new NetResponse((result) =>
			{
				if (result.isSuccess())
				{
					MBSoundManager.Instance().PlayOneShot("buy_dime", 1f);
					onSuccess.Invoke();
					this.refreshFriendMission();
				}
			})));
		}, MBUserInfo.Instance.missionFriend.strNickname);
	}

	/// <summary>
	/// This callback requests the avatar by URL or cache at 128 by 128, whereas UpdateFriendMission
	/// only reads the cache.
	/// </summary>
	private void UpdateFriendMissionImage(int index, int type, GameObject obj)
	{
		if (index >= m_listFriendMissions.Count)
			return;
		if (m_listFriendMissions[index] == null)
			return;

		if (MBUserInfo.Instance.missionFriend != null)
		{
			//프로필
			MBUIBinder binder = obj.GetComponent<MBUIBinder>();
			UITexture texture = binder.GetUI(12).GetComponent<UITexture>();
			MBImageDownload.Instance.RequestProfileFromURLOrCache(texture, 128, 128, TextureFormat.RGB565, MBUserInfo.Instance.missionFriend.ProfileURL, MBImageDownload.Instance.GetDefaultProfile());
		}
	}

	/// <summary>
	/// Binder slots 0 to 11 are fixed roles in the row layout. On a receive press, onBtn, if given,
	/// gets a callback that marks the row as claimed, and the caller decides when that callback
	/// runs.
	/// </summary>
	private void UpdateMissionData(int index, int type, GameObject obj, MBInfoMission mission, Action<Action> onBtn, string name = null)
	{
		MBMissionData missionData = mission.GetMissionData();

		MBUIBinder binder = obj.GetComponent<MBUIBinder>();
		UILabel captionObj = binder.GetUI(0).GetComponent<UILabel>();
		UILabel descObj = binder.GetUI(1).GetComponent<UILabel>();
		GameObject progressObj = binder.GetUI(2);
		GameObject completedObj = binder.GetUI(3);
		UIButton btnObj_recv = binder.GetUI(4).GetComponent<UIButton>();
		MBUISelector reward_select = binder.GetUI(5).GetComponent<MBUISelector>();
		UILabel rewardamount_label = binder.GetUI(6).GetComponent<UILabel>();
		GameObject completedCover = binder.GetUI(7);
		UILabel btnText = binder.GetUI(8).GetComponent<UILabel>();
		GameObject gray = binder.GetUI(9);
		GameObject completedEffect = binder.GetUI(10);
		GameObject completedEffectRoot = binder.GetUI(11);
		//이펙트 오브젝트 리셋중
		if (completedEffectRoot != null)
		{
			// Removes effect clones left from an earlier claim, so a redrawn row starts without
			// one.
			int childCount = completedEffectRoot.transform.childCount;
			for (int i = childCount - 1; i >= 0; --i)
			{
				MonoBehaviour.DestroyImmediate(completedEffectRoot.transform.GetChild(i).gameObject);
			}
		}

		captionObj.text = missionData.m_title;
		// In the format, {0} is the target count, {1} the current count and {2} the name when one
		// is passed. The trailing empty strings fill any higher placeholders in the text.
		if (name == null)
		{
			descObj.text = string.Format(missionData.m_desc, missionData.m_maxCount, mission.m_count, string.Empty, string.Empty, string.Empty);
		}
		else
		{
			descObj.text = string.Format(missionData.m_desc, missionData.m_maxCount, mission.m_count, name, string.Empty, string.Empty, string.Empty);
		}

		if (mission.IsComplete)
		{
			progressObj.SetActive(false);
			completedObj.SetActive(true);
		}
		else
		{
			progressObj.SetActive(true);
			completedObj.SetActive(false);
		}

		reward_select.SetActiveUI(MBUtil.GetUINumByRewardType(missionData.m_rewardType));
		if (missionData.m_rewardAmount > 0)
			rewardamount_label.text = MBUtil.NumberXFormat((int)missionData.m_rewardAmount);
		else
			rewardamount_label.text = string.Empty;

		//친구 미션인 경우
		if (MBUserInfo.Instance.missionFriend != null
				&& MBUserInfo.Instance.strUID.Equals(MBUserInfo.Instance.missionFriend.strUID))
		{
			// When the player's own UID matches the mission friend's, the friend reward amount
			// replaces the normal one, and a zero amount gives an empty label.
			if (missionData.m_friendRewardAmount > 0)
				rewardamount_label.text = MBUtil.NumberXFormat(missionData.m_friendRewardAmount);
			else
				rewardamount_label.text = string.Empty;
		}

		//친구 미션인 경우
		if (MBUserInfo.Instance.missionFriend != null
				&& MBUserInfo.Instance.strUID.Equals(MBUserInfo.Instance.missionFriend.strUID))
		{
			if (missionData.m_friendRewardAmount > 0)
				rewardamount_label.text = MBUtil.NumberXFormat(missionData.m_friendRewardAmount);
			else
				rewardamount_label.text = string.Empty;
		}

		// Label priority: invite for the unfinished last mission when isMisstionFriendB is set,
		// then done, then receive, and progress for everything else.
		if (mission.IsComplete == false && IsLastFriendMission(mission) && MBUserInfo.Instance.isMisstionFriendB)
		{
			btnText.text = MBText.friend_mission_invite;
		}
		else if (mission.IsComplete == true && mission.m_isRewarded == true)
		{
			btnText.text = MBText.text_done;
		}
		else if (mission.IsComplete == true && mission.m_isRewarded == false)
		{
			btnText.text = MBText.text_receive;
		}
		else
		{
			btnText.text = MBText.text_progress;
		}

		if (btnObj_recv != null)
		{
			// Old listeners are cleared first, so a redrawn row does not keep the previous
			// mission's handler.
			btnObj_recv.onClick.Clear();
			if (mission.IsComplete == false && IsLastFriendMission(mission) && MBUserInfo.Instance.isMisstionFriendB)
			{
				btnObj_recv.enabled = true;
				btnObj_recv.SetState(UIButtonColor.State.Normal, true);
				MBNGUIUtil.SetButtonCallback(btnObj_recv, new EventDelegate.Callback(OnClickedFriendInvite));
			}
			else if (mission.IsComplete == true && mission.m_isRewarded == false)
			{
				btnObj_recv.enabled = true;
				btnObj_recv.SetState(UIButtonColor.State.Normal, true);
				MBNGUIUtil.SetButtonCallback(btnObj_recv, new EventDelegate.Callback(() =>
				{
					if (onBtn != null)
					{
						onBtn(new Action(() =>
						{
							// Runs only when onBtn calls it. It disables the button, marks the row
							// done and plays a clone of the completion effect under the effect
							// root, which the next redraw removes.
							btnObj_recv.enabled = false;
							btnObj_recv.SetState(UIButtonColor.State.Disabled, false);
							completedCover.SetActive((mission.IsComplete && mission.m_isRewarded));
							btnText.text = MBText.text_done;

							GameObject ins = GameObject.Instantiate<GameObject>(completedEffect);
							ins.transform.parent = completedEffectRoot.transform;
							ins.layer = completedEffect.layer;
							ins.transform.localPosition = completedEffect.transform.localPosition;
							ins.transform.localScale = completedEffect.transform.localScale;
							ins.transform.localRotation = completedEffect.transform.localRotation;
							ins.SetActive(true);

							MBUserInfo.Instance.MailAdd();
						}));
					}
				}));
			}
			else
			{
				btnObj_recv.enabled = false;
				btnObj_recv.SetState(UIButtonColor.State.Disabled, true);
			}
		}
		// The gray overlay and the cover show only for a completed mission whose reward has been
		// claimed.
		gray.SetActive(mission.IsComplete && mission.m_isRewarded);
		completedCover.SetActive(mission.IsComplete && mission.m_isRewarded);
	}
	#endregion

	#region 친구 초대

	public void OnClickedFriendInvite()
	{
		// Opens the friend picker only when at least one friend can be invited; otherwise a notice
		// popup opens.
		if (SocialExtension.Instance.InvitableFriends.Count > 0)
		{
			MBUIStateManager.Instance.PushSelectMissionFriendPopup();
		}
		else
		{
			MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendMission_invite_nofriend_title, MBText.popup_friendMission_invite_nofriend_text);
		}
	}

	/// <summary>
	/// The picker's answer arrives here. Whether a mission friend already exists decides which
	/// registration request the coroutine sends.
	/// </summary>
	public void OnStateResponse(MBUIStateMessage responseMsg)
	{
		//이미 등록되어 있는 경우
		if (MBUserInfo.Instance.missionFriend != null)
		{
			StartCoroutine(OnStateResponse_InviteLastMission(responseMsg, true));
		}
		else
		{
			StartCoroutine(OnStateResponse_InviteLastMission(responseMsg, false));
		}
	}

	IEnumerator OnStateResponse_InviteLastMission(MBUIStateMessage responseMsg, bool isLastMissioin)
	{
		// Each step waits for the one before: confirm popup, social invite message, server
		// registration, a success popup for the last mission, then a mission reload. The flow
		// stops at any step that is declined or fails.
		if (!responseMsg.m_stateName.Equals(MBSelectMissionFriendPopup.StateName))
			yield break;

		SocialUser friend = responseMsg.GetData<SocialUser>(0, null);
		if (friend == null)
			yield break;

		bool enableInvite = false;

		bool openedPopup = true;
		MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_friendMission_invite_confirm_title, string.Format(MBText.popup_friendMission_invite_confirm_text, friend.NickName));
		popup.m_onBtn0 = () =>
		{
			enableInvite = true;
		};
		popup.onClose = () =>
		{
			openedPopup = false;
		};
		while (openedPopup)
		{
			yield return null;
		}

		if (enableInvite == false)
			yield break;

		/* 초대 메시지 발송 */
		bool inviteResult = false;
		openedPopup = true;
		// openedPopup is reused as the wait flag for the message send, and the result callback
		// clears it.
		Action<bool, bool> onResult = (bool msgResult, bool bError) =>
		{
			openedPopup = false;

			inviteResult = msgResult;
		};
		SocialExtension.Instance.SendInviteMessage(friend, MBText.message_kakao_invite, onResult);
		while (openedPopup)
		{
			yield return null;
		}

		if (!inviteResult)
			yield break;

		/* 서버에 초대한 친구 등록 */
		bool registedSuccess = false;
		// failType 0 records the invited friend locally with a zero end time. Values 1 and 2 show
		// an error popup, any other value shows nothing, and every non-zero value stops the flow.
		Action<int> onFailType = (int failType) =>
		{
			registedSuccess = failType == 0;

			switch (failType)
			{
				case 0:
					MBUserInfo.Instance.missionFriend = new MBFriendInfo();
					MBUserInfo.Instance.missionFriend.strNickname = friend.NickName;
					MBUserInfo.Instance.missionFriend.strProfileUrl = friend.ImageURL;
					MBUserInfo.Instance.SetFriendMissionEndTime(0);
					break;
				case 1:
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendMission_invite_error_title, MBText.popup_friendMission_invite_error_cant_register);
					break;
				case 2:
					MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendMission_invite_error_title, string.Format(MBText.popup_friendMission_invite_error_cant_register, friend.NickName));
					break;
			}
		};
		if (isLastMissioin)
		{
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMissionLastRegister(friend, onFailType));
		}
		else
		{
			yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMissionRegister(friend, onFailType));
		}

		if (!registedSuccess)
			yield break;

		// 마지막 미션인 경우
		if (isLastMissioin)
		{
			openedPopup = true;
			MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friendmission_success_title, MBText.popup_friendmission_success_desc2, true);
			popup1.onClose = () =>
			{
				openedPopup = false;
			};
			while (openedPopup)
			{
				yield return null;
			}
		}

		/* 친구 미션 업데이트 */
		yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendMission(null));
		// Runs after the awaited reload above and starts the full refresh, which fetches the list
		// a second time and redraws the tab.
		refreshFriendMission();
	}

	private void InviteLastMission()
	{
	}
	#endregion

	#region 소셜 로그인

	public void OnClickedLogin()
	{
		// Starts the social login for the base social type with an empty completion callback, so
		// nothing is redrawn from here.
		StartCoroutine(MBNetworkHTTP.Instance().ProcessSNSLoginOnMainMenu(SocialExtension.BASE_SOCIAL_TYPE, () =>
		{

		}));
	}

	/// <summary>
	/// Matches by m_dataId against the list's last entry, not by reference, and returns false when
	/// the list is empty.
	/// </summary>
	public static bool IsLastFriendMission(MBInfoMission mission)
	{
		if (MBUserInfo.Instance.listFriendMission.Count > 0)
		{
			return mission.m_dataId == MBUserInfo.Instance.listFriendMission[MBUserInfo.Instance.listFriendMission.Count - 1].m_dataId;
		}

		return false;
	}
	#endregion
}
