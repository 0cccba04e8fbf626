// The parts of the match scenes that the scene data would hold: the players' slots of the wait room
// (Scene_040_WaitRoom, m_listRankWaitUi, one a wait position: the room shows as many as it has
// players), the wait room's game setting popup (one button a mode, a player count and a rank or
// friendly money channel of the design data), the animation the competition's start button plays
// (Scene_030_Competition), the popup offering a land to buy and the result popups.
using UnityEngine;
using static Start.ManageParts;

namespace Start
{
	public static class MatchParts
	{
		public static void Register()
		{
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._040_WAIT_ROOM), sceneRoot =>
			{
				sceneRoot.SetActive(false);
				Scene040WaitRoom room = sceneRoot.AddComponent<Scene040WaitRoom>();
				room.m_listRankWaitUi = new System.Collections.Generic.List<FMWaitCharacterUi>();
				for (int i = 0; i < MBConst.CHESSMAN_NUMBER; i++)
				{
					FMWaitCharacterUi slot = room.m_widgetCENTER.transform.Find("WaitSlot" + i).gameObject.AddComponent<FMWaitCharacterUi>();
					slot.m_waitPos = i;
					room.m_listRankWaitUi.Add(slot);
				}
				// The room has no profile popup of its own (a player's slot loads one on the first tap
				// and hands it to the scene) and holds its money setting for unlimited channels hidden
				// until its button opens it.
				Object.DestroyImmediate(room.m_userInfoPopup.gameObject);
				room.m_userInfoPopup = null;
				room.m_objGuestInfiSetting.gameObject.SetActive(false);
				sceneRoot.SetActive(true);
			});
			UnityHost.RegisterPrefab("Popup_GameSetting_190619", go =>
			{
				FMMatchSelectManager select = go.AddComponent<FMMatchSelectManager>();
				FMMatchingInfo info = FMMatchingInfo.Instance();
				for (int i = 0; i < info.m_listModeDesignData.Count; i++)
					select.m_listobjMode.Add(go.transform.Find("Mode" + i).gameObject.AddComponent<FMMatchSubIcon>().gameObject);
				for (int i = 0; i < info.m_listMemberDesignData.Count; i++)
					select.m_listobjPlayerCnt.Add(go.transform.Find("Player" + i).gameObject.AddComponent<FMMatchSubIcon>().gameObject);
				for (int i = 0; i < info.GetChannelListByMode((int)FMMatchingInfo.FM_MATCH_MODE.RANK).Count; i++)
				{
					select.m_listRankMoney.Add(go.transform.Find("RankMoney" + i).gameObject.AddComponent<FMMatchMoneySubIcon>());
					select.m_listFriendlyMoney.Add(go.transform.Find("FriendlyMoney" + i).gameObject.AddComponent<FMMatchMoneySubIcon>());
				}
			});
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._030_COMPETITION), sceneRoot =>
			{
				sceneRoot.SetActive(false);
				Scene030Competition competition = sceneRoot.AddComponent<Scene030Competition>();
				UIPlayAnimation start = competition.m_objNormalStart.AddComponent<UIPlayAnimation>();
				start.animator = competition.m_objNormalStart.AddComponent<Animator>();
				CompetitionParts.Scene(competition);
				sceneRoot.SetActive(true);
			});
			// The popup offering the land arrived on (Scene_013_Game).
			UnityHost.RegisterPrefab("Popup_Buy_Land_skill", BuyLand);
			// The friendly match's result popup (Scene_013_Game).
			UnityHost.RegisterPrefab("Popup_Result_friendly", typeof(FMResultPopupFriendly));
			// The rank match's result popup (Scene_013_Game) with its 8 score lines.
			UnityHost.RegisterPrefab("Popup_Result", go =>
			{
				FMResultPopup result = go.AddComponent<FMResultPopup>();
				for (int i = 0; i < 8; i++)
					result.m_listScoreLabel.Add(result.m_objScoreParent.transform.Find("Score" + i).gameObject.AddComponent<UILabel>());
			});
		}

		// The popup offering a land, with its three nation skill places (skill_1..3): each its
		// parent, the skill's icon (its picture, grade and plus marks and level) and the empty place's icon, and the
		// balloon with the skill's name and text.
		internal static void BuyLand(GameObject go)
		{
			PopupBuyLand popup = go.AddComponent<PopupBuyLand>();
			popup.m_eType = MB_POPUP_TYPE.BUY_LAND;
			for (int i = 1; i <= 3; i++)
			{
				GameObject skill = go.transform.Find("Root/Skill/skill_" + i).gameObject;
				popup.m_listSkillParent.Add(skill);
				FMNationIconSkill icon = Part<FMNationIconSkill>(skill, "Icon");
				icon.m_listobjGrade = new System.Collections.Generic.List<GameObject>();
				icon.m_listobjPlus = new System.Collections.Generic.List<GameObject>();
				for (int n = 0; n < 4; n++)
					icon.m_listobjGrade.Add(icon.transform.Find("Grade" + n).gameObject);
				for (int n = 0; n < 2; n++)
					icon.m_listobjPlus.Add(icon.transform.Find("Plus" + n).gameObject);
				icon.m_labelLev = Part<UILabel>(icon.gameObject, "Lev");
				icon.m_imgIcon = Part<UISprite>(icon.gameObject, "Img");
				popup.m_listObjIcon.Add(icon);
				popup.m_listObjIconNone.Add(Part<UISprite>(skill, "None").gameObject);
				popup.m_listSkillBalloon.Add(skill.transform.Find("Balloon").gameObject);
				popup.m_listSkillBalloonTitle.Add(Part<UILabel>(skill, "Balloon/Title").gameObject);
				popup.m_listSkillBalloonInfo.Add(Part<UILabel>(skill, "Balloon/Info").gameObject);
			}
		}
	}
}
