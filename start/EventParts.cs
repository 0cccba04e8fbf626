// The in-game event popups (Scene_013_Game) as their prefab data would hold them: each popup's class
// and type (FMPopupManager finds its popups by their type), and the parts a class indexes: the
// mission popups (Popup_Mission, the speed mode's Popup_Mission_new with its special mission, the
// competition's Popup_CompetitionMission, with the lands' nations and the combo stars); the last
// pang and its end notice; the ladder game with its lines' buttons, places and rewards (named by
// their line, 1-5) and the players' reward tags; the building skill popup's slots; the skill, lucky
// and bank popups; the speed delivery and special mission choices and the angel's (a teammate pays
// a toll) with their Edit_n texts and Btn_n buttons (the yes/no popup of the card refill is
// TurnParts'), the angel's notice with its label; the speed mode's popup offering a land and its
// fever dice root with its animation.
using UnityEngine;

namespace Start
{
	public static class EventParts
	{
		public static void Register()
		{
			UnityHost.RegisterPrefab("Popup_Mission", go => go.AddComponent<MBInGameMission>());
			UnityHost.RegisterPrefab("Popup_Mission_new", go =>
			{
				go.AddComponent<MBInGameMission>();
				Mission(go.transform.Find("SPMission").gameObject.AddComponent<FMSpecialMission>());
			});
			UnityHost.RegisterPrefab("Popup_CompetitionMission", go => Mission(go.transform.Find("SPMission").gameObject.AddComponent<FMCompetitionMission>()));
			Popup<Popup_LastPang>("Popup_LastPang", MB_POPUP_TYPE.LAST_PANG);
			Popup<MBInGamePopupUi>("Popup_LastPang_End", MB_POPUP_TYPE.LAST_PANG_END);
			Popup<FMPopupNationSelect>("Popup_NationSkillSelect_new", MB_POPUP_TYPE.NATION_SKILL_SELECT);
			Popup<FMSkillSelect>("Popup_SkillSelect", MB_POPUP_TYPE.NATION_SKILL_SELECT_V2);
			Popup<FMLuckySelect>("Popup_LuckySelect", MB_POPUP_TYPE.LUCKY_SELECT);
			Popup<MBInGamePopupUi>("Popup_BuildSkill", MB_POPUP_TYPE.BUILD_SKILL_SELECT);
			Popup<FMPopupBank>("Popup_Event_Bank", MB_POPUP_TYPE.BANK_POPUP);
			UnityHost.RegisterPrefab("Popup_skill", go =>
			{
				MBInGamePopupSkill skill = Popup<MBInGamePopupSkill>(go, MB_POPUP_TYPE.BUILD_SKILL);
				skill.m_skillSprite = new UISprite[3];
				skill.m_skillLabel = new UILabel[3];
				for (int i = 0; i < 3; i++)
				{
					skill.m_skillSprite[i] = go.transform.Find("Skill" + i).gameObject.AddComponent<UISprite>();
					skill.m_skillLabel[i] = go.transform.Find("Skill" + i + "/Name").gameObject.AddComponent<UILabel>();
				}
			});
			UnityHost.RegisterPrefab("Popup_SpeedSelect", go => Choice<MBInGamePopupUi>(go, MB_POPUP_TYPE.SPEED_SELECT, 2, 3));
			UnityHost.RegisterPrefab("Popup_SPMissionSelect", go => Choice<MBInGamePopupUi>(go, MB_POPUP_TYPE.SPMISSION_SELECT, 2, 3));
			UnityHost.RegisterPrefab("Popup_Angel", go => Choice<FMAngelPopup>(go, MB_POPUP_TYPE.ANGEL_SELECTING_HELPER, 0, 2));
			UnityHost.RegisterPrefab("popup_Angel_Toast", go =>
				Choice<MBInGamePopupUi>(go, MB_POPUP_TYPE.ANGEL_SELECTING_OTHER, 0, 0).m_objRoot.transform.Find("Label").gameObject.AddComponent<UILabel>());
			UnityHost.RegisterPrefab("Popup_Buy_Land_skill_speed", go => go.AddComponent<PopupBuyLand>().m_eType = MB_POPUP_TYPE.BUY_LAND);
			UnityHost.RegisterPrefab("Popup_LadderGame_new", Ladder);
		}

		static void Popup<T>(string name, MB_POPUP_TYPE type) where T : MBInGamePopupUi
		{
			UnityHost.RegisterPrefab(name, go => Popup<T>(go, type));
		}

		static T Popup<T>(GameObject go, MB_POPUP_TYPE type) where T : MBInGamePopupUi
		{
			T popup = go.AddComponent<T>();
			popup.m_eType = type;
			return popup;
		}

		// The competition's and the special mission's panel: a nation's picture, mold, name and
		// success mark for each of up to four lands, and the combo stars of each side.
		static void Mission(FMCompetitionMission mission)
		{
			// The panel shows and hides itself.
			mission.m_objMissionRoot = mission.gameObject;
			for (int i = 0; i < 4; i++)
			{
				Transform nation = mission.m_objMissionImg.transform.Find("Nation" + i);
				mission.m_listNationImg.Add(nation.gameObject.AddComponent<UISprite>());
				mission.m_listMoldImg.Add(nation.Find("Mold").gameObject.AddComponent<UISprite>());
				mission.m_listNationText.Add(nation.Find("Name").gameObject.AddComponent<UILabel>());
				mission.m_listSuccessImg.Add(nation.Find("Success").gameObject.AddComponent<UISprite>());
			}
			for (int i = 0; i < 5; i++)
			{
				mission.m_listLeftTwoStar.Add(mission.m_objLeftTwoParent.transform.Find("Star" + i).gameObject.AddComponent<UISprite>());
				mission.m_listRightTwoStar.Add(mission.m_objRightTwoParent.transform.Find("Star" + i).gameObject.AddComponent<UISprite>());
			}
		}

		// A popup of Edit_1..n texts and Btn_1..n buttons under its root.
		static T Choice<T>(GameObject go, MB_POPUP_TYPE type, int texts, int buttons) where T : MBInGamePopupUi
		{
			GameObject root = go.transform.Find("Root").gameObject;
			for (int i = 1; i <= texts; i++)
				root.transform.Find("Edit_" + i).gameObject.AddComponent<UILabel>();
			for (int i = 1; i <= buttons; i++)
				root.transform.Find("Btn_" + i).gameObject.AddComponent<UIButton>();
			T popup = Popup<T>(go, type);
			popup.m_objRoot = root;
			return popup;
		}

		// The speed mode's fever dice root (Scene_013_Game m_objDiceFeverRoot): its animation turns
		// the dice button in (DiceButtonRoot_in_ani) and out (DiceButtonRoot_out_ani).
		public static void FeverRoot(GameObject root)
		{
			root.AddComponent<Animator>();
			root.AddComponent<FMFeverDiceRoot>();
			root.AddComponent<FeverRootClips>();
		}

		// The event of the out clip's end: the dice are hidden (FMFeverDiceRoot.HideDice).
		class FeverRootClips : MonoBehaviour
		{
			bool m_bEnded;

			void Update()
			{
				AnimatorStateInfo state = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);
				bool bEnded = state.IsName("DiceButtonRoot_out_ani") && state.normalizedTime >= 1f;
				if (bEnded && !m_bEnded)
					GetComponent<FMFeverDiceRoot>().HideDice();
				m_bEnded = bEnded;
			}
		}

		// The ladder game: the ladder's span and the players' waiting places, a line's sprite; under
		// the root the places at the top, the buttons and reward backgrounds at the bottom; over the
		// pieces the notices, the rewards and the players' reward tags.
		static void Ladder(GameObject go)
		{
			GameObject root = go.transform.Find("Root").gameObject;
			Popup_LadderGameWnd ladder = Popup<Popup_LadderGameWnd>(go, MB_POPUP_TYPE.LADDER_GAME);
			ladder.m_objRoot = root;
			ladder.sprPositionInfo.width = 1192;
			ladder.sprPositionInfo.height = 1500;
			ladder.linePrefab.AddComponent<UISprite>();
			ladder.nameTagPrefab.transform.Find("text").gameObject.AddComponent<UILabel>();
			for (int line = 1; line <= 5; line++)
			{
				root.transform.Find("start_up/place_" + line).gameObject.AddComponent<UISprite>().spriteName = "img_ladder_place_idle";
				GameObject button = root.transform.Find("start_down_btn/btn_" + line).gameObject;
				button.AddComponent<UIButton>();
				button.AddComponent<Animator>();
				root.transform.Find("start_down_reward/bg_" + line + "/bg").gameObject.AddComponent<UISprite>().spriteName = "img_ladder_reward_bg_red";
				GameObject reward = ladder.objChessmanOver.transform.Find("start_down_reward/reward_" + line).gameObject;
				reward.AddComponent<Animator>();
				reward.transform.Find("object").gameObject.AddComponent<UISprite>().spriteName = "img_ladder_reward_0";
				reward.transform.Find("price").gameObject.AddComponent<UILabel>();
			}
			for (int i = 0; i < MBConst.CHESSMAN_NUMBER; i++)
			{
				Transform tag = ladder.objChessmanOver.transform.Find("notice_reward_" + i);
				tag.Find("bg").gameObject.AddComponent<UISprite>().spriteName = "img_ladder_tag_red";
				tag.Find("text").gameObject.AddComponent<UILabel>();
			}
		}
	}
}
