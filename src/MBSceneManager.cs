using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// <br>Scene stack</br>
/// Every screen is its own Unity scene, loaded additively next to the common scene, whose root
/// holds an MBSceneUIState. m_lScene keeps the open screens, the current one at index 0; the
/// screens under it stay loaded but inactive. A request (change, add, pop, ...) is queued and run
/// one at a time from LateUpdate:
/// 1. m_blnSceneChangeCompleted goes false;
/// 2. the current screen plays its disappear tweens (ChangeSceneUiState) while the background
///    fades out, and the transition waits for the longer of the two;
/// 3. screens leaving the stack are unloaded, a screen staying under the new one is deactivated,
///    and the next scene is loaded;
/// 4. its root MBSceneUIState gets m_eScene and goes to the front of m_lScene;
/// 5. m_blnSceneChangeCompleted goes true;
/// 6. the screen's IsSkipFadeInOnSceneEnable runs (it starts the scene's event queue), and the
///    background fades back in unless the screen does that itself.
/// The mailbox, invite, mission and option "scenes" are popups over the current screen.
/// </summary>
public class MBSceneManager
{
	// [Inst] ===========================================================

	private static MBSceneManager _instance = null;

	public static MBSceneManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MBSceneManager();
		}

		return _instance;
	}

	private MBSceneManager()
	{
	}

	// [Request] ===========================================================

	private class SceneRequest
	{
		public MB_SCENE_CHANGE_TYPE m_eType;
		public MB_SCENE m_eScene;
		public MBUIStateMessage m_msg;
		public bool m_bWaitUiChange;	// 현재 씬의 사라지는 연출과 페이드아웃을 기다린다
	}

	private List<SceneRequest> m_listRequest = new List<SceneRequest>();
	private bool m_bRunning = false;

	// 로드 중인 씬 (루트가 생기면 바로 스택에 올린다)
	private MB_SCENE m_eLoadingScene = MB_SCENE.NULL;

	// 마지막으로 PopScene으로 닫은 씬. PushCachedScene이 다시 연다.
	private MB_SCENE m_eCachedScene = MB_SCENE.NULL;

	// [Data] ===========================================================

	// 열려있는 씬. 0번이 현재 씬.
	public List<MBSceneUIState> m_lScene = new List<MBSceneUIState>();

	public bool m_blnSceneChangeCompleted = true;
	public MB_SCENE m_eCurrentScene = MB_SCENE.NULL;
	public MB_SCENE m_ePrevScene = MB_SCENE.NULL;

	// 게임방을 나간 뒤 갈 씬 (NULL이면 기본 흐름)
	public MB_SCENE m_eSceneMoveResultToOther = MB_SCENE.NULL;

	// 채널 변경 / 레벨업 확인용. 음수면 아직 받은 적 없음.
	public bool m_bChannelChange = false;
	public int m_nOldLevel = -1;
	public int m_nOldChannel = -1;
	public int m_nBanReason = 0;

	// 다음 씬 전환이 끝나면 한번 실행된다.
	public Action m_CB = null;

	/// <summary>
	/// True while a transition runs or waits in the queue.
	/// </summary>
	public bool IsSceneMove
	{
		get { return m_bRunning || m_listRequest.Count > 0; }
	}

	// [Scene] ===========================================================

	public MB_SCENE GetCurrentScene()
	{
		CheckLoadingScene();
		return m_eCurrentScene;
	}

	// null before the first screen is up
	public MBSceneUIState GetCurrentSceneState()
	{
		CheckLoadingScene();

		if (m_lScene.Count == 0)
			return null;

		return m_lScene[0];
	}

	// An open screen of that scene (current or under it); null when it is not open.
	public MBSceneUIState GetSceneState(MB_SCENE eScene)
	{
		CheckLoadingScene();

		for (int i = 0; i < m_lScene.Count; i++)
		{
			if (m_lScene[i] != null && m_lScene[i].m_eScene == eScene)
				return m_lScene[i];
		}

		return null;
	}

	public string GetSceneName(MB_SCENE eScene)
	{
		switch (eScene)
		{
			case MB_SCENE._000_COMMON:				return "Scene_000_Common";
			case MB_SCENE._002_TITLE:				return "Scene_002_Title";
			case MB_SCENE._010_MAIN_MENU:			return "Scene_010_MainMenu";
			case MB_SCENE._010_MAIN_MENU_RANKING:	return "Scene_010_MainMenu";
			case MB_SCENE._012_WAIT_ROOM:			return "Scene_012_WaitRoom";
			case MB_SCENE._013_GAME:				return "Scene_013_Game";
			case MB_SCENE._014_CARD_VIEW:			return "Scene_014_CardView";
			case MB_SCENE._016_CARD_INFO:			return "Scene_016_CardInfo";
			case MB_SCENE._021_CARD_DECK:			return "Scene_021_CardDeck";
			case MB_SCENE._030_COMPETITION:			return "Scene_030_Competition";
			case MB_SCENE._040_WAIT_ROOM:			return "Scene_040_WaitRoom";
			case MB_SCENE._100_CHARACTER_MANAGE:	return "Scene_100_CharacterManage";
			case MB_SCENE._200_DICE_MANAGE:			return "Scene_200_DiceManage";
			case MB_SCENE._300_NATION_SKILL_MANAGE:	return "Scene_300_SkillManage";
			case MB_SCENE._401_STORE_CHARACTER:		return "Scene_401_StoreCharacter";
			case MB_SCENE._402_STORE_BUILDING:		return "Scene_402_StoreBuilding";
			case MB_SCENE._403_STORE_ENERGY:		return "Scene_403_StoreEnergy";
			case MB_SCENE._404_STORE_GOLD:			return "Scene_404_StoreGold";
			case MB_SCENE._405_STORE_GEM:			return "Scene_405_StoreGem";
			case MB_SCENE._500_MAILBOX:				return "Scene_500_MailBox";
			case MB_SCENE._510_INVITE_FRIENDS:		return "Scene_510_InviteFriends";
			case MB_SCENE._520_MISSION_TODAY:		return "Scene_520_MissionToday";
			case MB_SCENE._530_SYSTEM_SETTING:		return "Scene_530_SystemSetting";
			case MB_SCENE._540_MISSION_FRIEND:		return "Scene_540_MissionFriend";
			case MB_SCENE._LOADING:					return "Scene_Loading";
			case MB_SCENE._LOADING_SCENE:			return "Scene_Loading";
		}

		return string.Empty;
	}

	/// <summary>
	/// The client scene of a server scene number (deep links, notices). The two enums are numbered
	/// apart, so they are matched by name; NULL when the client has no such scene.
	/// </summary>
	public static MB_SCENE ToClientScene(MB_SCENE_SERVER eServerScene)
	{
		switch (eServerScene)
		{
			case MB_SCENE_SERVER._002_TITLE:				return MB_SCENE._002_TITLE;
			case MB_SCENE_SERVER._010_MAIN_MENU:			return MB_SCENE._010_MAIN_MENU;
			case MB_SCENE_SERVER._021_CARD_DECK:			return MB_SCENE._021_CARD_DECK;
			case MB_SCENE_SERVER._100_CHARACTER_MANAGE:		return MB_SCENE._100_CHARACTER_MANAGE;
			case MB_SCENE_SERVER._200_DICE_MANAGE:			return MB_SCENE._200_DICE_MANAGE;
			case MB_SCENE_SERVER._401_STORE_CHARACTER:		return MB_SCENE._401_STORE_CHARACTER;
			case MB_SCENE_SERVER._402_STORE_BUILDING:		return MB_SCENE._402_STORE_BUILDING;
			case MB_SCENE_SERVER._403_STORE_ENERGY:			return MB_SCENE._403_STORE_ENERGY;
			case MB_SCENE_SERVER._404_STORE_GOLD:			return MB_SCENE._404_STORE_GOLD;
			case MB_SCENE_SERVER._405_STORE_GEM:			return MB_SCENE._405_STORE_GEM;
			case MB_SCENE_SERVER._500_MAILBOX:				return MB_SCENE._500_MAILBOX;
			case MB_SCENE_SERVER._510_INVITE_FRIENDS:		return MB_SCENE._510_INVITE_FRIENDS;
			case MB_SCENE_SERVER._520_MISSION_TODAY:		return MB_SCENE._520_MISSION_TODAY;
			case MB_SCENE_SERVER._010_MAIN_MENU_RANKING:	return MB_SCENE._010_MAIN_MENU_RANKING;
			case MB_SCENE_SERVER._300_NATION_SKILL_MANAGE:	return MB_SCENE._300_NATION_SKILL_MANAGE;
			case MB_SCENE_SERVER._030_COMPETITION:			return MB_SCENE._030_COMPETITION;
		}

		// NULL, _400_STORE
		return MB_SCENE.NULL;
	}

	// 팝업으로 여는 씬
	private static bool IsPopupScene(MB_SCENE eScene)
	{
		switch (eScene)
		{
			case MB_SCENE._500_MAILBOX:
			case MB_SCENE._510_INVITE_FRIENDS:
			case MB_SCENE._520_MISSION_TODAY:
			case MB_SCENE._530_SYSTEM_SETTING:
			case MB_SCENE._540_MISSION_FRIEND:
				return true;
		}

		return false;
	}

	// [Change] ===========================================================

	// 모든 씬을 닫고 연다
	public void ChangeScene(MB_SCENE eScene, MBUIStateMessage msg = null)
	{
		Request(MB_SCENE_CHANGE_TYPE.CHANGE, eScene, msg, true);
	}

	/// <summary>
	/// As ChangeScene, without the disappear tweens and the fade out (start-up, where the logo is
	/// still up).
	/// </summary>
	public void ChangeSceneWithoutWaiting(MB_SCENE eScene)
	{
		Request(MB_SCENE_CHANGE_TYPE.CHANGE, eScene, null, false);
	}

	// 현재 씬 위에 연다
	public void AddScene(MB_SCENE eScene, MBUIStateMessage msg = null, bool bWaitUiChange = true)
	{
		Request(MB_SCENE_CHANGE_TYPE.ADD, eScene, msg, bWaitUiChange);
	}

	// 현재 씬을 닫고 그 자리에 연다
	public void TopChangeScene(MB_SCENE eScene, MBUIStateMessage msg = null)
	{
		Request(MB_SCENE_CHANGE_TYPE.POP_AND_ADD, eScene, msg, true);
	}

	/// <summary>
	/// Closes the current screen and shows the one under it, which gets msg as a response. False
	/// when there is no screen under it (nothing happens).
	/// </summary>
	public bool PopScene(MBUIStateMessage msg = null)
	{
		if (StackCountAfterRequests() <= 1)
			return false;

		Request(MB_SCENE_CHANGE_TYPE.POP, MB_SCENE.NULL, msg, true);
		return true;
	}

	// 맨 아래 씬만 남긴다
	public void PopSceneToTop(MBUIStateMessage msg = null)
	{
		Request(MB_SCENE_CHANGE_TYPE.POP_TO_TOP, MB_SCENE.NULL, msg, true);
	}

	// 맨 아래 씬만 남기고 그 위에 연다
	public void PopSceneToTopAndAddScene(MB_SCENE eScene, MBUIStateMessage msg = null)
	{
		Request(MB_SCENE_CHANGE_TYPE.POP_TO_TOP_AND_ADD, eScene, msg, true);
	}

	/// <summary>
	/// Opens a scene the server names (notice links, deep links): the main menu, title and
	/// competition replace everything, the other screens open over the main menu.
	/// </summary>
	public void ChangeSceneBySceneServer(MB_SCENE_SERVER eServerScene)
	{
		MB_SCENE eScene = ToClientScene(eServerScene);

		switch (eScene)
		{
			case MB_SCENE.NULL:
				Debug.LogWarning("ChangeSceneBySceneServer : no client scene for " + eServerScene);
				return;

			case MB_SCENE._002_TITLE:
			case MB_SCENE._010_MAIN_MENU:
			case MB_SCENE._010_MAIN_MENU_RANKING:
			case MB_SCENE._030_COMPETITION:
				ChangeScene(eScene == MB_SCENE._010_MAIN_MENU_RANKING ? MB_SCENE._010_MAIN_MENU : eScene);
				return;
		}

		if (IsPopupScene(eScene))
		{
			AddScene(eScene);
		}
		else if (GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
		{
			AddScene(eScene);
		}
		else if (GetSceneState(MB_SCENE._010_MAIN_MENU) != null)
		{
			PopSceneToTopAndAddScene(eScene);
		}
		else
		{
			ChangeScene(eScene);
		}
	}

	/// <summary>
	/// Loads a scene outside the scene stack (viewers, previews): after fDelay, with the background
	/// faded out first when bFadeOut; onProgress gets 0 when the load starts and 1 when it is done,
	/// and onLoaded runs when the scene is up.
	/// </summary>
	public IEnumerator LoadSceneAsync(string sceneName, bool bAdditive, Action onLoaded, float fDelay, Action<float> onProgress, bool bFadeOut)
	{
		if (fDelay > 0.0f)
			yield return new WaitForSeconds(fDelay);

		MBMainFrame mainFrame = MBGlobal.Instance().m_MainFrame;
		if (bFadeOut && mainFrame != null && mainFrame.ObjBG != null)
		{
			bool bFadeOutDone = false;
			mainFrame.StartFadeOut(() => { bFadeOutDone = true; });
			while (bFadeOutDone == false)
				yield return null;
		}

		AsyncOperation load = SceneManager.LoadSceneAsync(sceneName, bAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
		if (load == null)
		{
			Debug.LogError("MBSceneManager : cannot load " + sceneName);
			yield break;
		}

		if (onProgress != null)
			onProgress(0.0f);

		while (load.isDone == false)
		{
			yield return null;
		}

		if (onProgress != null)
			onProgress(1.0f);

		if (onLoaded != null)
			onLoaded();
	}

	// 마지막으로 닫은 씬을 다시 연다
	public void PushCachedScene()
	{
		if (m_eCachedScene == MB_SCENE.NULL)
			return;

		MB_SCENE eScene = m_eCachedScene;
		m_eCachedScene = MB_SCENE.NULL;

		AddScene(eScene);
	}

	/// <summary>
	/// Forgets every screen and request (restart; the scenes themselves go with the single load
	/// of the common scene that follows).
	/// </summary>
	public void SceneInitData()
	{
		m_listRequest.Clear();
		m_lScene.Clear();
		m_bRunning = false;
		m_eLoadingScene = MB_SCENE.NULL;
		m_eCachedScene = MB_SCENE.NULL;

		m_blnSceneChangeCompleted = true;
		m_eCurrentScene = MB_SCENE.NULL;
		m_ePrevScene = MB_SCENE.NULL;
		m_eSceneMoveResultToOther = MB_SCENE.NULL;

		m_bChannelChange = false;
		m_nOldLevel = -1;
		m_nOldChannel = -1;
		m_nBanReason = 0;
		m_CB = null;
	}

	/// <summary>
	/// Called by the main frame every frame: starts the next queued transition.
	/// </summary>
	public void LateUpdate()
	{
		if (m_bRunning || m_listRequest.Count == 0)
			return;

		MBMainFrame mainFrame = MBGlobal.Instance().m_MainFrame;
		if (mainFrame == null)
			return;

		SceneRequest request = m_listRequest[0];
		m_listRequest.RemoveAt(0);

		m_bRunning = true;
		mainFrame.StartCoroutine(CoChangeScene(request));
	}

	// [Inner] ===========================================================

	private void Request(MB_SCENE_CHANGE_TYPE eType, MB_SCENE eScene, MBUIStateMessage msg, bool bWaitUiChange)
	{
		SceneRequest request = new SceneRequest();
		request.m_eType = eType;
		request.m_eScene = eScene;
		request.m_msg = msg;
		request.m_bWaitUiChange = bWaitUiChange;

		m_listRequest.Add(request);
	}

	// 대기중인 요청까지 처리했을 때의 스택 크기
	private int StackCountAfterRequests()
	{
		int nCount = m_lScene.Count;

		for (int i = 0; i < m_listRequest.Count; i++)
		{
			SceneRequest request = m_listRequest[i];
			if (IsPopupScene(request.m_eScene))
				continue;

			switch (request.m_eType)
			{
				case MB_SCENE_CHANGE_TYPE.CHANGE:				nCount = 1; break;
				case MB_SCENE_CHANGE_TYPE.ADD:					nCount++; break;
				case MB_SCENE_CHANGE_TYPE.POP:					nCount = Math.Max(1, nCount - 1); break;
				case MB_SCENE_CHANGE_TYPE.POP_TO_TOP:			nCount = Math.Min(1, nCount); break;
				case MB_SCENE_CHANGE_TYPE.POP_TO_TOP_AND_ADD:	nCount = Math.Min(1, nCount) + 1; break;
			}
		}

		return nCount;
	}

	/// <summary>
	/// Puts the scene being loaded on the stack as soon as its root exists. The new screen's own
	/// Awake and Start run before the transition resumes, and they already find themselves as the
	/// current scene.
	/// </summary>
	private void CheckLoadingScene()
	{
		if (m_eLoadingScene == MB_SCENE.NULL)
			return;

		Scene scene = SceneManager.GetSceneByName(GetSceneName(m_eLoadingScene));
		if (scene.isLoaded == false)
			return;

		MBSceneUIState state = null;
		foreach (GameObject root in scene.GetRootGameObjects())
		{
			state = root.GetComponentInChildren<MBSceneUIState>(true);
			if (state != null)
				break;
		}

		MB_SCENE eScene = m_eLoadingScene;
		m_eLoadingScene = MB_SCENE.NULL;

		if (state == null)
		{
			Debug.LogError("MBSceneManager : no MBSceneUIState in " + GetSceneName(eScene));
			return;
		}

		state.m_eScene = eScene;
		m_lScene.Insert(0, state);

		m_ePrevScene = m_eCurrentScene;
		m_eCurrentScene = eScene;
	}

	private IEnumerator CoChangeScene(SceneRequest request)
	{
		MBMainFrame mainFrame = MBGlobal.Instance().m_MainFrame;

		if (IsPopupScene(request.m_eScene))
		{
			yield return mainFrame.StartCoroutine(CoOpenPopupScene(request.m_eScene));
			m_bRunning = false;
			yield break;
		}

		m_blnSceneChangeCompleted = false;

		MB_SCENE eCurScene = m_eCurrentScene;
		MBSceneUIState curState = GetCurrentSceneState();

		// 1. 사라지는 연출과 배경 페이드아웃
		bool bHasBG = mainFrame.ObjBG != null;
		if (request.m_bWaitUiChange)
		{
			float fUiTime = 0.0f;
			if (curState != null)
			{
				fUiTime = curState.ChangeSceneUiState(eCurScene, request.m_eScene, request.m_eType);
			}

			bool bFadeOut = (bHasBG == false);
			if (bHasBG)
			{
				mainFrame.StartFadeOut(() => { bFadeOut = true; }, request.m_eType == MB_SCENE_CHANGE_TYPE.CHANGE);
			}

			float fStartTime = Time.realtimeSinceStartup;
			while (bFadeOut == false || Time.realtimeSinceStartup - fStartTime < fUiTime)
			{
				yield return null;
			}
		}
		else if (bHasBG)
		{
			mainFrame.SceneOut();
		}

		// 2. 닫을 씬은 내리고, 남을 씬은 끈다
		int nKeep = 0;
		switch (request.m_eType)
		{
			case MB_SCENE_CHANGE_TYPE.CHANGE:
				nKeep = 0;
				MBUIStateManager.Instance.ClearState();
				break;
			case MB_SCENE_CHANGE_TYPE.ADD:
				nKeep = m_lScene.Count;
				break;
			case MB_SCENE_CHANGE_TYPE.POP:
			case MB_SCENE_CHANGE_TYPE.POP_AND_ADD:
				nKeep = Math.Max(0, m_lScene.Count - 1);
				break;
			case MB_SCENE_CHANGE_TYPE.POP_TO_TOP:
			case MB_SCENE_CHANGE_TYPE.POP_TO_TOP_AND_ADD:
				nKeep = Math.Min(1, m_lScene.Count);
				break;
		}

		// POP은 하나만 남아있으면 닫지 않는다
		if (request.m_eType == MB_SCENE_CHANGE_TYPE.POP && nKeep == 0)
			nKeep = m_lScene.Count;

		if (request.m_eType == MB_SCENE_CHANGE_TYPE.POP && m_lScene.Count > nKeep)
			m_eCachedScene = m_lScene[0].m_eScene;

		while (m_lScene.Count > nKeep)
		{
			MBSceneUIState state = m_lScene[0];
			m_lScene.RemoveAt(0);

			if (state != null)
			{
				AsyncOperation unload = SceneManager.UnloadSceneAsync(GetSceneName(state.m_eScene));
				while (unload != null && unload.isDone == false)
				{
					yield return null;
				}
			}
		}

		bool bLoad = (request.m_eType == MB_SCENE_CHANGE_TYPE.CHANGE
			|| request.m_eType == MB_SCENE_CHANGE_TYPE.ADD
			|| request.m_eType == MB_SCENE_CHANGE_TYPE.POP_AND_ADD
			|| request.m_eType == MB_SCENE_CHANGE_TYPE.POP_TO_TOP_AND_ADD);

		if (bLoad && m_lScene.Count > 0 && m_lScene[0] != null)
		{
			m_lScene[0].gameObject.SetActive(false);
		}

		// 3. 다음 씬 로드
		MBSceneUIState nextState = null;
		if (bLoad)
		{
			string strSceneName = GetSceneName(request.m_eScene);
			AsyncOperation load = SceneManager.LoadSceneAsync(strSceneName, LoadSceneMode.Additive);

			if (load != null)
			{
				m_eLoadingScene = request.m_eScene;
				while (load.isDone == false)
				{
					yield return null;
				}

				// 4. 씬 루트를 스택 맨 앞에
				CheckLoadingScene();
				if (m_lScene.Count > 0 && m_lScene[0] != null && m_lScene[0].m_eScene == request.m_eScene)
				{
					nextState = m_lScene[0];
				}
			}
			else
			{
				Debug.LogError("MBSceneManager : cannot load " + strSceneName);
			}
		}

		if (nextState != null)
		{
			if (request.m_msg != null)
			{
				nextState.m_msgRequest = request.m_msg;
				nextState.OnStateRequest(request.m_msg);
			}
		}
		else if (m_lScene.Count > 0 && m_lScene[0] != null)
		{
			// 아래 씬이 다시 앞으로 (POP, 또는 로드 실패)
			nextState = m_lScene[0];
			nextState.gameObject.SetActive(true);

			m_ePrevScene = m_eCurrentScene;
			m_eCurrentScene = nextState.m_eScene;

			if (request.m_msg != null)
			{
				nextState.OnStateResponse(request.m_msg);
			}
		}
		else
		{
			m_ePrevScene = m_eCurrentScene;
			m_eCurrentScene = MB_SCENE.NULL;
		}

		// 5. 완료
		m_blnSceneChangeCompleted = true;
		m_bRunning = false;

		// 6. 씬 진입 처리와 배경 페이드인
		bool bSkipFadeIn = false;
		if (nextState != null)
		{
			bSkipFadeIn = nextState.IsSkipFadeInOnSceneEnable();
		}

		if (bSkipFadeIn == false && bHasBG)
		{
			mainFrame.StartFadeIn();
		}

		if (m_CB != null)
		{
			Action callback = m_CB;
			m_CB = null;
			callback();
		}
	}

	// 메일함, 친구초대, 미션, 옵션은 현재 씬 위의 팝업이다
	private IEnumerator CoOpenPopupScene(MB_SCENE eScene)
	{
		MBSceneUIState curState = GetCurrentSceneState();
		if (curState == null)
		{
			Debug.LogError("MBSceneManager : no scene to open " + GetSceneName(eScene) + " on");
			yield break;
		}

		Transform parent = curState.transform;

		switch (eScene)
		{
			case MB_SCENE._500_MAILBOX:
				// On close the main menu's mail badge shows the mails left.
				MBUIStateManager.Instance.PushPopupMailBox(parent, () =>
				{
					Scene010MainMenu menu = MBUtil.GetScene010MainMenu();
					if (menu != null)
						menu.LeftBtnGroup.RefreshMailCount(MBUserInfo.Instance.iMailCount.Val);
				});
				break;
			case MB_SCENE._510_INVITE_FRIENDS:
				yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUIStateManager.Instance.PushPopupInviteFriends(parent, null, PopUpInviteFriends.startTabIndex));
				PopUpInviteFriends.startTabIndex = -1;
				break;
			case MB_SCENE._520_MISSION_TODAY:
			case MB_SCENE._540_MISSION_FRIEND:
				MBUIStateManager.Instance.PushPopupTodayMission(false, (int)FMCommonRule.TodayMissionPopupType.EVERY, parent);
				break;
			case MB_SCENE._530_SYSTEM_SETTING:
				MBUIStateManager.Instance.PushPopupOption(parent);
				break;
		}
	}
}
