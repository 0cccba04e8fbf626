using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 씬, 유저 색상.
/// Getters of the scene states and of the game scene's roots, and the colours and sprite names of
/// the players. A player's colour follows the wait position of the seat in single play and the
/// team in team play: red, blue, yellow, cobalt, pink and sky by wait position 0 to 5; team A
/// red and pink, team B blue and sky.
/// </summary>
public static partial class MBUtil
{
	#region Scene

	public static Scene010MainMenu GetScene010MainMenu()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._010_MAIN_MENU) as Scene010MainMenu;
	}

	public static Scene012WaitRoom GetScene012WaitRoom()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._012_WAIT_ROOM) as Scene012WaitRoom;
	}

	public static Scene013Game GetScene013Game()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._013_GAME) as Scene013Game;
	}

	public static Scene030Competition GetScene030Competition()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._030_COMPETITION) as Scene030Competition;
	}

	public static Scene040WaitRoom GetScene040WaitRoom()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._040_WAIT_ROOM) as Scene040WaitRoom;
	}

	public static Scene100CharacterManageNew GetScene100Charater()
	{
		return MBSceneManager.Instance().GetSceneState(MB_SCENE._100_CHARACTER_MANAGE) as Scene100CharacterManageNew;
	}

	// 메인메뉴 팝업 부모
	public static Transform GetScene010UIRoot()
	{
		Scene010MainMenu scene = GetScene010MainMenu();
		if (scene == null || scene.m_objRoot == null)
			return null;

		return scene.m_objRoot.transform;
	}

	// 게임씬 UI 오브젝트 (이름으로)
	public static GameObject GetGameObjectUi(string strName)
	{
		Scene013Game scene = GetScene013Game();
		if (scene == null || scene.m_objGameUI == null)
			return null;

		if (scene.m_objGameUI.name == strName)
			return scene.m_objGameUI;

		return GetChildByName(scene.m_objGameUI, strName);
	}

	// 게임씬 루트, 이름을 주면 루트 아래의 그 오브젝트
	public static GameObject GetGameObject(string strName = null)
	{
		Scene013Game scene = GetScene013Game();
		if (scene == null)
			return null;

		if (string.IsNullOrEmpty(strName))
			return scene.m_objGame;

		return GetChildByName(scene.m_objGame, strName);
	}

	// 게임씬 카드 오브젝트 (이름으로)
	public static GameObject GetGameCardObject(string strName)
	{
		Scene013Game scene = GetScene013Game();
		if (scene == null)
			return null;

		return GetChildByName(scene.m_objGameCard, strName);
	}

	// 게임씬 말 부모
	public static GameObject GetGameObjectChessMan()
	{
		Scene013Game scene = GetScene013Game();
		if (scene == null)
			return null;

		return scene.m_objGameChessMan;
	}

	// 게임 재시작 : 메인프레임을 정리하고 재시작 씬을 띄운다.
	public static void RestartGame()
	{
		if (MBGlobal.Instance().m_MainFrame != null)
		{
			MBGlobal.Instance().m_MainFrame.DestoryMainframe();
		}
	}

	#endregion

	#region Seat

	// 유저 정보 인덱스(방 자리) -> 대기실 위치. 없으면 -1
	public static int GetWaitPosition(int nUserInfoIndex)
	{
		List<MBChessManRoomInfo> listRoomInfo = MBChessManManager.Instance().l_ChessManRoomInfo;
		if (listRoomInfo == null || nUserInfoIndex < 0 || nUserInfoIndex >= listRoomInfo.Count || listRoomInfo[nUserInfoIndex] == null)
			return -1;

		return listRoomInfo[nUserInfoIndex].byWaitPosition;
	}

	/// <summary>
	/// The slot of a wait position among the seats in use: the number of players sitting at a
	/// lower wait position, so two players at positions 0 and 2 take slots 0 and 1.
	/// </summary>
	public static int GetSlotIdx(int nWaitPosition)
	{
		if (nWaitPosition < 0)
			return -1;

		int nSlot = 0;
		List<MBChessManRoomInfo> listRoomInfo = MBChessManManager.Instance().l_ChessManRoomInfo;
		if (listRoomInfo != null)
		{
			for (int i = 0; i < listRoomInfo.Count; i++)
			{
				if (listRoomInfo[i] != null && listRoomInfo[i].byWaitPosition < nWaitPosition)
					nSlot++;
			}
		}
		return nSlot;
	}

	static bool IsTeamPlay()
	{
		return MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM;
	}

	// 팀 A : TEAM_A_1, TEAM_A_2 / 팀 B : TEAM_B_1, TEAM_B_2
	static int TeamSide(MB_TEAM eTeam)
	{
		switch (eTeam)
		{
			case MB_TEAM.TEAM_A_1:
			case MB_TEAM.TEAM_A_2:
				return 0;
			case MB_TEAM.TEAM_B_1:
			case MB_TEAM.TEAM_B_2:
				return 1;
		}
		return -1;
	}

	public static bool IsSameTeam(MB_TEAM eTeam1, MB_TEAM eTeam2)
	{
		int nSide = TeamSide(eTeam1);
		return nSide >= 0 && nSide == TeamSide(eTeam2);
	}

	/// <summary>
	/// Two seats are on one team when they are the same seat, or in team play when their teams
	/// are on one side. An empty seat is on no team.
	/// </summary>
	public static bool IsSameTeam(MB_CHESSMAN eOrder1, MB_CHESSMAN eOrder2)
	{
		if (eOrder1 == MB_CHESSMAN.NULL || eOrder2 == MB_CHESSMAN.NULL)
			return false;

		if (eOrder1 == eOrder2)
			return true;

		if (IsTeamPlay() == false)
			return false;

		MBChessMan chessMan1 = MBChessManManager.Instance().GetChessManByOrder(eOrder1);
		MBChessMan chessMan2 = MBChessManManager.Instance().GetChessManByOrder(eOrder2);
		if (chessMan1 == null || chessMan2 == null)
			return false;

		return IsSameTeam(chessMan1.e_Team, chessMan2.e_Team);
	}

	// 나를 뺀 같은 팀 (팀전의 짝)
	public static bool IsSameTeamWithOutMe(MB_CHESSMAN eOrder1, MB_CHESSMAN eOrder2)
	{
		return eOrder1 != eOrder2 && IsSameTeam(eOrder1, eOrder2);
	}

	#endregion

	#region Color table

	// 색 슬롯 : 대기실 위치 0~5
	const int COLOR_RED		= 0;
	const int COLOR_BLUE	= 1;
	const int COLOR_YELLOW	= 2;
	const int COLOR_COBAL	= 3;
	const int COLOR_PINK	= 4;
	const int COLOR_SKY		= 5;

	static readonly string[] s_arrColorName = { "red", "blue", "yellow", "cobal", "pink", "sky" };

	// 글자, 이름 색 (밝은 색)
	static readonly Color32[] s_arrColorLight =
	{
		new Color32(255, 137, 137, 255),
		new Color32(154, 196, 255, 255),
		new Color32(255, 233, 84, 255),
		new Color32(176, 150, 255, 255),
		new Color32(255, 144, 229, 255),
		new Color32(114, 249, 255, 255),
	};

	// 바탕, 외곽선 색 (어두운 색)
	static readonly Color32[] s_arrColorDark =
	{
		new Color32(159, 40, 24, 255),
		new Color32(45, 81, 137, 255),
		new Color32(138, 77, 37, 255),
		new Color32(132, 29, 157, 255),
		new Color32(215, 65, 119, 255),
		new Color32(28, 120, 145, 255),
	};

	static int ColorSlotByIndex(int nUserInfoIndex)
	{
		int nWaitPosition = GetWaitPosition(nUserInfoIndex);
		if (nWaitPosition < 0 || nWaitPosition >= s_arrColorName.Length)
			return COLOR_RED;

		return nWaitPosition;
	}

	static int ColorSlotByTeam(MB_TEAM eTeam)
	{
		switch (eTeam)
		{
			case MB_TEAM.TEAM_A_2:	return COLOR_PINK;
			case MB_TEAM.TEAM_B_1:	return COLOR_BLUE;
			case MB_TEAM.TEAM_B_2:	return COLOR_SKY;
		}
		return COLOR_RED;
	}

	// 팀전이면 팀, 아니면 자리로 고른다. 둘 다 없으면 -1
	static int ColorSlot(int nUserInfoIndex, MB_TEAM eTeam)
	{
		if (eTeam != MB_TEAM.NULL && IsTeamPlay())
			return ColorSlotByTeam(eTeam);

		if (nUserInfoIndex >= 0)
			return ColorSlotByIndex(nUserInfoIndex);

		return -1;
	}

	static Color ColorMid(int nSlot)
	{
		return Color.Lerp(s_arrColorLight[nSlot], s_arrColorDark[nSlot], 0.5f);
	}

	// 등급 색 : C,B 하늘 / A 파랑 / A+,S 빨강 / S+,SS 보라 / SS+ 이상 노랑 (프로필 바탕과 같은 구분)
	static int GradeColorGroup(int nGrade)
	{
		if (nGrade >= (int)MB_CARD_GRADE.LV_8) return 4;
		if (nGrade >= (int)MB_CARD_GRADE.LV_6) return 3;
		if (nGrade >= (int)MB_CARD_GRADE.LV_4) return 2;
		if (nGrade >= (int)MB_CARD_GRADE.LV_3) return 1;
		return 0;
	}

	static readonly string[] s_arrGradeColorName = { "sky", "blue", "red", "purple", "yellow" };

	#endregion

	#region Color name

	public static string GetUserColorName(int nUserInfoIndex)
	{
		return s_arrColorName[ColorSlotByIndex(nUserInfoIndex)];
	}

	// 등급 테두리 색 이름
	public static string GetUserColorName(MB_CARD_GRADE eGrade)
	{
		return s_arrGradeColorName[GradeColorGroup((int)eGrade)];
	}

	public static string GetUserTeamColorName(MB_TEAM eTeam)
	{
		return s_arrColorName[ColorSlotByTeam(eTeam)];
	}

	// 점령 연출 색 이름
	public static string GetConTeamColorName(MB_TEAM eTeam)
	{
		return s_arrColorName[ColorSlotByTeam(eTeam)];
	}

	// 땅 타일 색 : 주인 없는 땅은 gray
	public static string GetTileColorName(MB_LAND_TILE eTile)
	{
		switch (eTile)
		{
			case MB_LAND_TILE.ID_2:	return s_arrColorName[COLOR_RED];
			case MB_LAND_TILE.ID_3:	return s_arrColorName[COLOR_BLUE];
			case MB_LAND_TILE.ID_4:	return s_arrColorName[COLOR_YELLOW];
			case MB_LAND_TILE.ID_5:	return s_arrColorName[COLOR_COBAL];
			case MB_LAND_TILE.ID_6:	return s_arrColorName[COLOR_PINK];
			case MB_LAND_TILE.ID_7:	return s_arrColorName[COLOR_SKY];
		}
		return "gray";
	}

	public static string GetMissionSpriteName(MB_LAND_TILE eTile)
	{
		return "mission_icon_" + GetTileColorName(eTile);
	}

	public static string GetMissionArrowName(MB_LAND_TILE eTile)
	{
		return "mission_icon_arrow_" + GetTileColorName(eTile);
	}

	public static string GetCoupleCircleColorName(int nUserInfoIndex)
	{
		return "couple_circle_" + GetUserColorName(nUserInfoIndex);
	}

	public static string GetCoupleCircleColorNameTeam(MB_TEAM eTeam)
	{
		return "couple_circle_" + GetUserTeamColorName(eTeam);
	}

	public static string GetResultWin4Bg_1SpriteName(int nUserInfoIndex)
	{
		return "result_win4_bg_1_" + GetUserColorName(nUserInfoIndex);
	}

	// 사다리 게임 : 유저가 없으면(-1, NULL) 기본 이미지
	static string LadderSpriteName(string strPrefix, int nUserInfoIndex, MB_TEAM eTeam)
	{
		int nSlot = ColorSlot(nUserInfoIndex, eTeam);
		if (nSlot < 0)
			return strPrefix + "default";

		return strPrefix + s_arrColorName[nSlot];
	}

	public static string GetBgRibbonImageName(int nUserInfoIndex, MB_TEAM eTeam)
	{
		return LadderSpriteName("img_ladder_game_ribbon_", nUserInfoIndex, eTeam);
	}

	public static string GetSelectBoxTopImageName(int nUserInfoIndex, MB_TEAM eTeam)
	{
		return LadderSpriteName("img_ladder_game_select_top_", nUserInfoIndex, eTeam);
	}

	public static string GetSelectBoxBottomImageName(int nUserInfoIndex, MB_TEAM eTeam)
	{
		return LadderSpriteName("img_ladder_game_select_bottom_", nUserInfoIndex, eTeam);
	}

	public static string GetBalloonBgImageName(int nUserInfoIndex, MB_TEAM eTeam)
	{
		return LadderSpriteName("img_ladder_game_balloon_", nUserInfoIndex, eTeam);
	}

	// 사다리 게임 당첨금(만 단위) 아이콘 : 많을수록 큰 돈다발
	public static string GetMoneyImageName(int nMoney)
	{
		if (nMoney >= 1000)
			return "icon_money_03";
		if (nMoney >= 100)
			return "icon_money_02";
		return "icon_money_01";
	}

	#endregion

	#region Color (user)

	public static Color GetLandNameColor(int nUserInfoIndex)		{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetLandNameColor(MB_TEAM eTeam)				{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }
	public static Color GetLandNameDarkColor(int nUserInfoIndex)	{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetLandNameDarkColor(MB_TEAM eTeam)			{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }

	// 축제 도시 이름 (축제 타일은 초록)
	public static Color GetFestivalNationNameDarkColor()
	{
		return new Color32(24, 84, 40, 255);
	}

	public static Color GetUserInfoRankTextColor(int nUserInfoIndex)			{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetUserInfoRankTextOutlineColor(int nUserInfoIndex)		{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetUserInfoRankTextTeamColor(MB_TEAM eTeam)				{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }
	public static Color GetUserInfoRankTextOutlineTeamColor(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }

	public static Color GetRankBgColorByIdx(int nUserInfoIndex)		{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetRankBgTeamColorByIdx(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }
	public static Color GetUserNameTextColor(int nUserInfoIndex)	{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetUserNameTextTeamColor(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }
	public static Color GetUserMoneyTextColor(int nUserInfoIndex)	{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetUserMoneyTextTeamColor(MB_TEAM eTeam)	{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }

	public static Color GetCharGradeColor(int nUserInfoIndex)	{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetCharGradeTeamColor(MB_TEAM eTeam)	{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }

	public static Color GetMissionNationTextColor(int nUserInfoIndex)	{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetMissionNationTextTeamColor(MB_TEAM eTeam)	{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }
	public static Color GetMissionLineTextColor(int nUserInfoIndex)		{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetMissionLineTextTeamColor(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }

	// 점령(Con) 연출
	public static Color GetConFireBgSingleColor(int nUserInfoIndex)	{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetConFireBgTeamColor(MB_TEAM eTeam)		{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }
	public static Color GetConLineColor(int nUserInfoIndex)			{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetConLineTeamColor(MB_TEAM eTeam)			{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }

	// 콤보 단계별 : 1단계 밝은 색, 2단계 중간, 3단계 어두운 색
	public static Color GetComboColor(int nUserInfoIndex)		{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetComboTeamColor(MB_TEAM eTeam)		{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }
	public static Color GetComboColor2(int nUserInfoIndex)		{ return ColorMid(ColorSlotByIndex(nUserInfoIndex)); }
	public static Color GetComboTeamColor2(MB_TEAM eTeam)		{ return ColorMid(ColorSlotByTeam(eTeam)); }
	public static Color GetComboColor3(int nUserInfoIndex)		{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetComboTeamColor3(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }

	// 커플(팀 짝) 표시
	public static Color GetCoupleBgColor(int nUserInfoIndex)	{ return s_arrColorDark[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetCoupleBgColorTeam(MB_TEAM eTeam)		{ return s_arrColorDark[ColorSlotByTeam(eTeam)]; }
	public static Color GetCoupleFontColor(int nUserInfoIndex)	{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetCoupleFontColorTeam(MB_TEAM eTeam)	{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }

	// 사다리 게임
	public static Color GetLadderGameUserUIColor(int nUserInfoIndex)	{ return s_arrColorLight[ColorSlotByIndex(nUserInfoIndex)]; }
	public static Color GetLadderGameUserUIColor(MB_TEAM eTeam)			{ return s_arrColorLight[ColorSlotByTeam(eTeam)]; }

	public static Color GetLadderGameTextEffectColor(int nUserInfoIndex, MB_TEAM eTeam)
	{
		int nSlot = ColorSlot(nUserInfoIndex, eTeam);
		if (nSlot < 0)
			return Color.black;

		return s_arrColorDark[nSlot];
	}

	// 랜드마크 미리보기 : 주인 색을 반투명으로
	public static Color GetLandmarkPreviewColor(MBChessMan chessMan)
	{
		if (chessMan == null)
			return new Color(1f, 1f, 1f, 0.6f);

		Color color = s_arrColorLight[ColorSlot(chessMan.nUserInfoIndex, chessMan.e_Team)];
		color.a = 0.6f;
		return color;
	}

	#endregion

	#region Color (grade)

	// 캐릭터 등급 바탕 (프로필 바탕과 같은 색)
	public static Color GetCharBg1ColorByIdx(MB_CARD_GRADE eGrade)
	{
		return MBGlobal.GetProfileBgColor((int)eGrade);
	}

	// 등급 외곽선 : 등급 바탕색을 어둡게
	public static Color GetCharGradeColor(MB_CARD_GRADE eGrade)
	{
		return Color.Lerp(MBGlobal.GetProfileBgColor((int)eGrade), Color.black, 0.5f);
	}

	// 특수 건물 등급 원
	public static Color GetGradeSpecialCircleColor(MB_CARD_GRADE eGrade)
	{
		return MBGlobal.GetProfileBgColor((int)eGrade);
	}

	// gradeInt 는 1부터 시작 (LV_1 = 1)
	public static Color GetOutGameUIFriendsGradeBgColor(int nGradeInt)
	{
		return MBGlobal.GetProfileBgColor(nGradeInt - 1);
	}

	public static Color GetOutGameUIFriendsGradeTextColor(int nGradeInt)
	{
		return Color.Lerp(MBGlobal.GetProfileBgColor(nGradeInt - 1), Color.black, 0.5f);
	}

	#endregion
}
