using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Which tutorial the player is in (TutorialType) and how far the connection of a tutorial game
/// has got (PRATICE_CONNECT).
/// INGAME is the scripted first game (MBGamePlayManager.InitTutorialData); after it comes the
/// menu tutorial, which the main menu runs from FMMenuTutorialData; END means no tutorial.
/// A practice game is a tutorial game played over the game server: while its connection state is
/// set, the game runs without auto play and user info popups.
/// </summary>
public class MBTutorialManager
{
	private static MBTutorialManager _instance = null;

	public static MBTutorialManager Instance()
	{
		if (_instance == null)
		{
			_instance = new MBTutorialManager();
		}

		return _instance;
	}

	private TutorialType m_eTutorialType = TutorialType.NULL;
	private PRATICE_CONNECT m_ePracticeConnect = PRATICE_CONNECT.NULL;

	// 튜토리얼 게임의 카드 (카드 id -> 카드)
	public Dictionary<int, MBInfoCard> m_dicTutorialCard = new Dictionary<int, MBInfoCard>();

	// 튜토리얼이 기다리는 행동을 마쳤는지 (다음 단계로 넘어갈 때 지운다)
	public bool CompleteAction = false;

	public bool IsIngameTutorial		{ get { return m_eTutorialType == TutorialType.INGAME; } }
	public bool IsMenuTutorial			{ get { return m_eTutorialType == TutorialType.MENU_TUTORIAL; } }
	public bool IsChannelTutorial		{ get { return m_eTutorialType == TutorialType.CHANNEL_TUTORIAL; } }
	public bool IsReadyRoomTutorial		{ get { return m_eTutorialType == TutorialType.READYROOM_TUTORIAL; } }
	public bool IsResultTutorial		{ get { return m_eTutorialType == TutorialType.RESULT_TUTORIAL; } }
	public bool IsPraticeTutorial		{ get { return m_ePracticeConnect != PRATICE_CONNECT.NULL; } }

	private MBTutorialManager()
	{
	}

	/// <summary>
	/// Moves to a tutorial. Leaving the in-game tutorial marks it done on the device
	/// (InGameTutorialEnd); ending the tutorials also ends a practice game's connection state.
	/// </summary>
	public void SetTutorialState(TutorialType eType)
	{
		Debug.Log1("MBTutorialManager.SetTutorialState : " + m_eTutorialType + " -> " + eType);

		// The in-game tutorial is done: the title skips it from now on (a new nickname clears it).
		if (m_eTutorialType == TutorialType.INGAME && eType != TutorialType.INGAME)
		{
			PlayerPrefs.SetInt("InGameTutorialEnd", 1);
		}

		m_eTutorialType = eType;
		CompleteAction = false;

		if (eType == TutorialType.END)
		{
			m_ePracticeConnect = PRATICE_CONNECT.NULL;
		}
	}

	public void SetPracticeConnectState(PRATICE_CONNECT eState)
	{
		m_ePracticeConnect = eState;
	}

	/// <summary>
	/// Starts what the current tutorial needs at this point: the scripted game for INGAME. The menu
	/// tutorial is run by the main menu itself (FMMenuTutorialData, from its event queue's
	/// MenuTutorialCheck), so reaching the main menu hands it over, starts that queue and ends this
	/// manager's part.
	/// </summary>
	public void ProcessCurrentTutorial()
	{
		switch (m_eTutorialType)
		{
			case TutorialType.INGAME:
				MBGamePlayManager.Instance().InitTutorialData(false);
				break;

			case TutorialType.MENU_TUTORIAL:
				SetTutorialState(TutorialType.END);
				if (MBUtil.GetScene010MainMenu() != null)
					MBUtil.GetScene010MainMenu().EventQueue();
				break;

			case TutorialType.READYROOM_TUTORIAL:
				// 대기실 튜토리얼은 바로 게임을 시작한다
				StartMenuTutorial();
				break;
		}
	}

	/// <summary>
	/// The tutorial game starts as soon as the room is made, without waiting in the room.
	/// </summary>
	public void StartMenuTutorial()
	{
		MBNetworkTCP.SendRoomGameStart();
	}

	// 처음 상태로 (계정 초기화)
	public void ResetState()
	{
		m_eTutorialType = TutorialType.NULL;
		m_ePracticeConnect = PRATICE_CONNECT.NULL;
		m_dicTutorialCard.Clear();
		CompleteAction = false;
	}
}
