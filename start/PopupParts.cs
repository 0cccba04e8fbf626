// The parts of popup prefabs that the prefab data would put in their lists (tab toggles, the row
// model of a grid): the blank placeholder leaves such lists empty, and the popups index them.
using System;
using UnityEngine;
using static Start.ManageParts;

namespace Start
{
	public static class PopupParts
	{
		public static void Register()
		{
			// The mail box: the tabs Normal, Social and Message (FM_MailType order) and a mail row.
			UnityHost.RegisterPrefab("PopUpMailBox", go =>
			{
				PopUpMailBox box = go.AddComponent<PopUpMailBox>();
				for (int i = 0; i < 3; i++)
				{
					box.TabButtonList.Add(Part<UIToggle>(go, "Tab" + i));
					box.TabTogTitleList.Add(Part<UILabel>(go, "Tab" + i + "/Title"));
				}
				Model<ElementMail>(go, box.m_grid, "ElementMail");
			});

			// The take-all result: a slot a reward type, with its effect, icon, icon animation and amount.
			UnityHost.RegisterPrefab("Popup_BasicBtn5_NEW_170707", go =>
			{
				MBReceiveAllResultPopup result = go.AddComponent<MBReceiveAllResultPopup>();
				foreach (MBUIBinder slot in new[] { result.energyRewardBinder, result.friendPointRewardBinder, result.gemRewardBinder,
					result.goldRewardBinder, result.buildingByPartsRewardBinder, result.moneyBinder })
					Binder(go, slot.name, "reward_eff", "reward_icon", "iconAni", "reward_amount");
			});

			// The attendance popup (its path is a property, which RegisterPopups does not read): the
			// days of the set, every seventh in the second grid; a day shows its number, the reward
			// icon and amount, and the stamp. With VIP open the days are fixed slots instead, a week
			// in the regular form and a week in the VIP form: a slot shows its mark, the reward icon
			// and amount, the stamp, the VIP reward and the day.
			Action<GameObject> dailyBonus = go =>
			{
				MBDailyBonusPopup popup = go.AddComponent<MBDailyBonusPopup>();
				GameObject day = Binder(go, "DayCell", "Day", "Icon", "Reward", "Stamp", "StampEffect");
				foreach (string grid in new[] { "UIRoot/Root/Grid1", "UIRoot/Root/Grid2" })
					Part<MBGrid>(go, grid).m_objModels.Add(day);
				for (int i = 1; i <= 7; i++)
				{
					popup.m_listAttendReward.Add(DaySlot(popup.m_objGeneral, "Day" + i));
					popup.m_listAttendRewardVIP.Add(DaySlot(popup.m_objVIP, "Day" + i));
				}
			};
			UnityHost.RegisterPrefab("Popup_DailyBonus2_180802", dailyBonus);
			UnityHost.RegisterPrefab("Popup_DailyBonus2_181224", dailyBonus);

			// The star point event: the gauge's background, along which the reward tiers are placed.
			UnityHost.RegisterPrefab("Popup_StarPoint", go =>
			{
				Popup_StarPoint star = go.AddComponent<Popup_StarPoint>();
				star.m_slider.backgroundWidget = Part<UISprite>(star.m_slider.gameObject, "Background");
				// A tier's button takes its reward (the tier is given).
				EventDelegate tap = new EventDelegate(star, "ReceiveReward");
				tap.parameters[0].obj = star.m_elementReward.gameObject;
				star.m_elementReward.m_bt.onClick.Add(tap);
			});

			// The comeback event: the day's mission, a label under its title.
			UnityHost.RegisterPrefab("Popup_Event_03_Return", go =>
			{
				FMReturnPopup comeback = go.AddComponent<FMReturnPopup>();
				Part<UILabel>(comeback.m_missionTitle, "Label");
			});

			// The options: a tap on the button of option i (Root/Lgrid/0-4, Root/Lgrid2/5-8, its
			// ButtonOn) switches the option.
			UnityHost.RegisterPrefab("PopUpOption_190514", go =>
			{
				PopUpOption option = go.AddComponent<PopUpOption>();
				for (int i = 0; i < 9; i++)
				{
					GameObject toggle = Part<UIToggle>(go, (i < 5 ? "Root/Lgrid/" : "Root/Lgrid2/") + i).gameObject;
					EventDelegate tap = new EventDelegate(option, "OnclickedOptionOn");
					tap.parameters[0].obj = toggle;
					Part<UIButton>(toggle, "ButtonOn").onClick.Add(tap);
				}
			});

			// A player's profile (both prefabs): the three main nations, each a button with its flag,
			// name and arrow, and the slots of their card frames (made by the popup).
			Action<GameObject> userInfo = go =>
			{
				Popup_UserInfo info = go.AddComponent<Popup_UserInfo>();
				for (int i = 0; i < 3; i++)
				{
					UIButton nation = Part<UIButton>(go, "Nation" + i);
					EventDelegate tap = new EventDelegate(info, "OnClickNation");
					tap.parameters[0].obj = nation.gameObject;
					nation.onClick.Add(tap);
					info.nationBT.Add(nation);
					info.nationImg.Add(Part<UISprite>(go, "Nation" + i + "/Flag"));
					info.labelNationName.Add(Part<UILabel>(go, "Nation" + i + "/Name"));
					info.m_listNationArrow.Add(Part<UISprite>(go, "Nation" + i + "/Arrow"));
					info.listMBCardFrame.Add(null);
				}
			};
			UnityHost.RegisterPrefab("Popup_UserInfo_new", userInfo);
			UnityHost.RegisterPrefab("Popup_UserInfo_0516", userInfo);

			// The friend point gift box: the small box, tag and tooltip of each grade (bronze, silver,
			// gold).
			UnityHost.RegisterPrefab("Popup_FriendPoint_new", go =>
			{
				MBGiftPopup box = go.AddComponent<FMGiftBoxEventPopup>();
				for (int i = 0; i < 3; i++)
				{
					box.m_smallBoxGroup.Add(go.transform.Find("SmallBox" + i).gameObject);
					box.m_tagGroup.Add(go.transform.Find("Tag" + i).gameObject);
					box.m_toolTipGroup.Add(go.transform.Find("ToolTip" + i).gameObject);
				}
			});

			// The main menu's ranking view: the tabs Friends and World, a row of the ranking (the
			// player's own, a login and an invite row use it too) and the friend point gauge. It loads
			// the profile popup on the first tap (its field is null till then): the blank part goes.
			// Built inactive, so the parts are there when it wakes.
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._010_MAIN_MENU), root =>
			{
				root.SetActive(false);
				MBRankViewTab rank = root.AddComponent<Scene010MainMenu>().m_viewRank;
				rank.m_userInfo.gameObject.SetActive(false);
				UnityEngine.Object.Destroy(rank.m_userInfo.gameObject);
				rank.m_userInfo = null;
				Tabs(rank.m_uiTabRank, rank, "OnRankSelect", "Friends", "World");
				GameObject row = Part<ElementRankUser>(rank.gameObject, "RankRow").gameObject;
				row.SetActive(false);
				for (int i = 0; i < 3; i++)
					rank.m_gridRanking.m_objModels.Add(row);
				GameObject points = Binder(rank.gameObject, "FriendPoint", "Point", "Gauge", "Boxes");
				points.SetActive(true);
				rank.m_UiBinderFriendPoint = points.GetComponent<MBUIBinder>();
				LobbyParts.EventIcons(root.GetComponent<Scene010MainMenu>());
				// The friends' and the mail badge each hold their count, which hides with it.
				LeftMenu left = root.GetComponent<Scene010MainMenu>().LeftBtnGroup;
				left.FriendsNewCount.transform.SetParent(left.FriendsNewObj.transform, false);
				left.MailNewCount.transform.SetParent(left.MailNewObj.transform, false);
				root.SetActive(true);
			});

			// The friends: the tabs Invite (SNS friends) and Search (requests and recommendations),
			// and the rows of their lists.
			UnityHost.RegisterPrefab("PopUpInviteFriends", go =>
			{
				PopUpInviteFriends friends = go.AddComponent<PopUpInviteFriends>();
				Tabs(friends.m_tabObj, friends, "OnSelectTab", "Invite", "Search");
				GameObject reward = Binder(go, "RewardRow", "Title", "Icon", "Count", "Button", "Done");
				friends.m_RewardGrid.m_objModels.Add(reward);
				Model<SelectInviteFriendElement>(go, friends.m_InvitabelFriendsGrid, "InvitableRow");
				friends.m_InvitabelAcceptFriendsGrid.m_objModels.Add(friends.m_InvitabelFriendsGrid.m_objModels[0]);
				Model<InviteFriendElement>(go, friends.m_RecommendFriendsGrid, "FriendRow");
				friends.m_PendingFriendsGrid.m_objModels.Add(friends.m_RecommendFriendsGrid.m_objModels[0]);
				// A request's accept and refuse buttons: their animation, rewound when the row is reused.
				foreach (string button in new[] { "ButtonAcept/Animation", "ButtonRefuse/Animation" })
					Part<Animation>(friends.m_PendingFriendsGrid.m_objModels[0], button).clip = new AnimationClip();
			});

			// The missions: the list of missions and achievements, a row each; the reward notice closed.
			UnityHost.RegisterPrefab("PopupMission_170706", go =>
			{
				PopUpMission mission = go.AddComponent<PopUpMission>();
				mission.completPopup.gameObject.SetActive(false);
				Tabs(Part<MBUiTab>(go, "UIRoot/PopupRoot/1 SwitchTab"), mission, "OnTab", "Daily", "Weekly", "Achievement", "Attendance");
				Model<ElementAchieve>(go, Part<MBGridOptimized>(go, "UIRoot/PopupRoot/Scroll/ScrollView/Grid"), "ElementAchieve");
			});
		}

		// An inactive row model right under root whose MBUIBinder holds the named children, in order.
		static GameObject Binder(GameObject root, string name, params string[] parts)
		{
			MBUIBinder binder = Part<MBUIBinder>(root, name);
			binder.m_UIElements = new MBUIBinder.UIElement[parts.Length];
			for (int i = 0; i < parts.Length; i++)
				binder.m_UIElements[i] = new MBUIBinder.UIElement { uiKey = parts[i], obj = binder.transform.Find(parts[i]).gameObject };
			binder.gameObject.SetActive(false);
			return binder.gameObject;
		}

		// An attendance slot under root: as a row model, but shown.
		static MBUIBinder DaySlot(GameObject root, string name)
		{
			GameObject slot = Binder(root, name, "Mark", "Icon", "Reward", "Stamp", "StampEffect", "VipReward", "Day");
			slot.SetActive(true);
			return slot.GetComponent<MBUIBinder>();
		}

		// The tab buttons of an MBUiTab, in order; choosing one calls handler on target.
		static void Tabs(MBUiTab tab, MonoBehaviour target, string handler, params string[] names)
		{
			foreach (string name in names)
				tab.m_listElement.Add(tab.transform.Find(name).gameObject);
			tab.onSelect.Add(new EventDelegate(target, handler));
		}
	}
}
