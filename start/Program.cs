// The start: the host's part of the program, what the Unity player does before and around the game's
// code. It registers each scene with the class its root holds, builds the common scene (the main frame
// and the mission ticker), loads it first and runs the player loop on console commands (Commands.cs).
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// Frames keep pace with the wall clock, so the server stand-in's answers come in game time.
			UnityHost.RealTimePacing = true;

			RegisterScenes();
			RegisterPopups();
			StorePopup.Register();
			PopupParts.Register();
			LobbyParts.Register();
			ManageParts.Register();
			MatchParts.Register();
			CompetitionParts.Register();
			RoomParts.Register();
			TurnParts.Register();
			SceneManager.LoadScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._000_COMMON));

			// The game's network threads would keep the process up: quitting ends them too.
			int code = Commands.Run(Console.In, Console.Out);
			Environment.Exit(code);
			return code;
		}

		// Loading one of these scenes creates the class its root holds.
		static void RegisterScenes()
		{
			MBSceneManager sm = MBSceneManager.Instance();
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._000_COMMON), BuildCommonScene);
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._002_TITLE), BuildTitleScene);
			Register(MB_SCENE._010_MAIN_MENU, typeof(Scene010MainMenu));
			Register(MB_SCENE._012_WAIT_ROOM, typeof(Scene012WaitRoom));
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._013_GAME), GameScene.Build);
			Register(MB_SCENE._014_CARD_VIEW, typeof(Scene014CardView));
			Register(MB_SCENE._016_CARD_INFO, typeof(Scene016CardInfo));
			Register(MB_SCENE._021_CARD_DECK, typeof(Scene021CardDeck));
			Register(MB_SCENE._030_COMPETITION, typeof(Scene030Competition));
			Register(MB_SCENE._040_WAIT_ROOM, typeof(Scene040WaitRoom));
			Register(MB_SCENE._100_CHARACTER_MANAGE, typeof(Scene100CharacterManageNew));
			Register(MB_SCENE._200_DICE_MANAGE, typeof(Scene200DiceManage));
			Register(MB_SCENE._300_NATION_SKILL_MANAGE, typeof(Scene300SkillManage));
			Register(MB_SCENE._401_STORE_CHARACTER, typeof(Scene401StoreCharacter));
			Register(MB_SCENE._402_STORE_BUILDING, typeof(Scene40xStoreCurrency));
			Register(MB_SCENE._403_STORE_ENERGY, typeof(Scene40xStoreCurrency));
			Register(MB_SCENE._404_STORE_GOLD, typeof(Scene40xStoreCurrency));
			Register(MB_SCENE._405_STORE_GEM, typeof(Scene40xStoreCurrency));
			Register(MB_SCENE._LOADING_SCENE, typeof(FMLoadingScene));
			// The mailbox, invite, mission and option "scenes" open as popups: no scene is loaded for them.

			// Scenes the code loads by name.
			UnityHost.RegisterScene("Scene_Restart", typeof(SceneRestart));
			UnityHost.RegisterScene("Scene_CharacterViewer", typeof(SceneCharacterViewer));
			UnityHost.RegisterScene("DiceViewer", typeof(DiceViewer));
			UnityHost.RegisterScene("DicePreview", typeof(MBDicePreview));
		}

		static void Register(MB_SCENE scene, Type root)
		{
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(scene), root);
		}

		// A popup prefab holds the popup class that names it in its StateName fields (MBUIStateManager
		// loads it by that path and takes its MBUIState). A class's own StateName goes before another
		// class's StateName_xx variant of the same prefab.
		static void RegisterPopups()
		{
			// A popup whose path the code builds in place (no StateName) is the prefab named after its class.
			foreach (Type type in typeof(MBUIState).Assembly.GetTypes())
				if (typeof(MBUIState).IsAssignableFrom(type) && !type.IsAbstract) UnityHost.RegisterPrefab(type.Name, type);
			for (int pass = 0; pass < 2; pass++)
			{
				foreach (Type type in typeof(MBUIState).Assembly.GetTypes())
				{
					if (!typeof(MBUIState).IsAssignableFrom(type) || type.IsAbstract) continue;
					foreach (FieldInfo f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
					{
						if (f.FieldType != typeof(string) || !f.Name.StartsWith("StateName") || (f.Name == "StateName") != (pass == 1)) continue;
						string path = null;
						try { path = (string)f.GetValue(null); }
						catch (Exception e) { Console.Error.WriteLine("start: " + type.Name + "." + f.Name + ": " + e.Message); }
						if (string.IsNullOrEmpty(path)) continue;
						UnityHost.RegisterPrefab(path.Substring(path.LastIndexOf('/') + 1), type);
					}
				}
			}
		}

		// The common scene (build index 0): the main frame with the parts its Awake looks up, and the
		// mission ticker. Each is built inactive and switched on when complete, so Awake finds it whole.
		static void BuildCommonScene(GameObject sceneRoot)
		{
			GameObject frame = UnityHost.CreatePlaceholder("MBMainFrame");
			frame.SetActive(false);
			Part(frame, "GlobalUI/Waiting");
			Part(frame, "GlobalUI/Popup_newcardsdill_new/Content Text", typeof(UILabel));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root", typeof(TweenPosition));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/Label1", typeof(UILabel));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/Label2", typeof(UILabel));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/img_apeach", typeof(UISprite));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/img_muzi", typeof(UIPanel));
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/btn_go");
			Part(frame, "GlobalUI/Popup_Toast_Achieve/root/btn_goShop");
			Part(frame, "UIRoot", typeof(UIRoot));
			Part(frame, "UIRoot/Message");
			Part(frame, "UIRoot/Popup_Loading");
			Part(frame, "UIRoot/BG", typeof(TweenAlpha));
			Part(frame, "UIRoot/BG/JoinCancelBtn");
			Part(frame, "UIRoot/BG/LoadingTip", typeof(MBUILoadingTip));
			Part(frame, "UIRoot/FPS", typeof(UILabel));
			Part(frame, "CameraMainFrame", typeof(Camera), typeof(UICamera));
			Part(frame, "CameraUI", typeof(Camera), typeof(UICamera));
			Part(frame, "Config", typeof(MBConfig));
			Part(frame, "EmptyPopup");
			// The serialized fields (TopUIPanel, the logos and their sound, ...) get blank parts; the top
			// panel holds the top menu.
			MBMainFrame mainFrame = frame.AddComponent<MBMainFrame>();
			MBTopInfomation top = mainFrame.TopUIPanel.gameObject.AddComponent<MBTopInfomation>();
			// The profile popup of the top bar is loaded on the first tap (OpenUserInfoView, when the
			// field is null), from its prefab: the blank part goes.
			top.m_userInfo.gameObject.SetActive(false);
			UnityEngine.Object.Destroy(top.m_userInfo.gameObject);
			top.m_userInfo = null;
			frame.SetActive(true);

			GameObject ticker = UnityHost.CreatePlaceholder("MBMissionTickerManager");
			ticker.SetActive(false);
			MBMissionTickerManager tickerManager = ticker.AddComponent<MBMissionTickerManager>();
			tickerManager.objTicker.AddComponent<TweenPosition>();
			ticker.SetActive(true);
		}

		// The title: its "touch to start" prompt shows only once the login is done (DONE_TOUCH).
		static void BuildTitleScene(GameObject sceneRoot)
		{
			sceneRoot.SetActive(false);
			sceneRoot.AddComponent<Scene002Title>().m_goTouchBtn.SetActive(false);
			sceneRoot.SetActive(true);
		}

		// The part at that path below root (made if missing), with the components it lacks.
		static GameObject Part(GameObject root, string path, params Type[] components)
		{
			GameObject go = root.transform.Find(path).gameObject;
			foreach (Type t in components)
				if (go.GetComponents(t).Length == 0) go.AddComponent(t);
			return go;
		}
	}
}
