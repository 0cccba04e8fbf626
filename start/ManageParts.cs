// The parts of the management screens' prefabs and scenes (cards, collections, characters, dice,
// nation skills, adventure) that the prefab data would hold: the popup class a prefab path carries,
// the row models of their grids, the entries of their lists and fixed arrays, and the wiring of a few
// buttons, which the blank placeholder leaves empty. Its Part and Model serve the other parts too.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Start
{
	public static class ManageParts
	{
		public static void Register()
		{
			MBSceneManager sm = MBSceneManager.Instance();
			// The characters: the three tabs (owned, level-up, grade-up), whose choice the scene
			// takes, a card row of the inventory grid and a row of the stat tooltip.
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._100_CHARACTER_MANAGE), root =>
			{
				root.SetActive(false);
				Scene100CharacterManageNew scene = root.AddComponent<Scene100CharacterManageNew>();
				// The tab panels: their m_parent is the scene; the level-up panel's material grid holds
				// card rows and empty rows.
				Part<MBCharacterInfoTapNew>(root, "UIRoot/Tab0_NewCharacterInfo");
				MBLevelUpPopupNew levelUp = Part<MBLevelUpPopupNew>(root, "UIRoot/Tab1_NewLevelup");
				Link(levelUp, "m_parent", scene);
				Link(Part<MBGradeUpPopupNew>(root, "UIRoot/Tab2_NewGradeup"), "m_parent", scene);
				MBGridOptimized materials = (MBGridOptimized)Field(levelUp, "m_gridCharacter").GetValue(levelUp);
				for (int i = 0; i < 2; i++)
					Part<CharacterIcon>(Model<Transform>(root, materials, "MaterialRow" + i).gameObject, "N_CardCharacter_Small_0518").gameObject.AddComponent<UIButton>();
				// The grade choice of the auto pick: a toggle a grade, all ticked.
				for (int i = 0; i < 6; i++)
				{
					UIToggle grade = Part<UIToggle>(levelUp.m_selectGradePop.gameObject, "Grade" + i);
					grade.value = true;
					levelUp.m_selectGradePop.m_listGradeToggle.Add(grade);
				}
				// The level-up discount event's badges, a grade each, under the hidden model holder
				// (CheckLvEvent puts those of the grades on discount into the event grid).
				GameObject eventModels = (GameObject)Field(levelUp, "m_eventModels").GetValue(levelUp);
				eventModels.SetActive(false);
				List<GameObject> eventGrades = (List<GameObject>)Field(levelUp, "m_leftLvEventGrade").GetValue(levelUp);
				for (int i = 0; i < 6; i++)
					eventGrades.Add(eventModels.transform.Find("Grade" + i).gameObject);
				// The cards deep in the panels get their parts too, and the fixed arrays of the panels
				// (the stage's two floors, the grade-up slots) their entries; the scene's cameras
				// are the 3D and the 2D one.
				foreach (CharacterIcon icon in root.GetComponentsInChildren<CharacterIcon>(true))
					Fill(icon);
				foreach (MonoBehaviour c in root.GetComponentsInChildren<MonoBehaviour>(true))
					Elements(c);
				scene.m_cameras = new[] { Part<Camera>(root, "Camera3D"), Part<Camera>(root, "Camera2D") };
				MBUiTab tab = Part<MBUiTab>(root, "UIRoot/Tab/TabElement");
				for (int i = 0; i < 3; i++)
					tab.m_listElement.Add(root.transform.Find("UIRoot/Tab/TabElement/Tab" + i).gameObject);
				tab.onSelect.Add(new EventDelegate(scene, "OnClickedTab"));
				Model<CharacterIcon>(root, Part<MBGridOptimized>(root, "UIRoot/Inven/ScrollView/Grid"), "CharacterIcon").gameObject.AddComponent<UIButton>();
				TooltipRow(root, (GameObject)Field(scene, "m_helpTooltip").GetValue(scene));
				root.SetActive(true);
			});

			// The building deck: the tab bar on the scene's root (all cards, lines 1-4, the shop),
			// and the land tab's grid, a nation's deck a row (type 0) and the empty half of a row
			// (type 1); a deck colours its line among four and shows its nation skill's grade.
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._021_CARD_DECK), root =>
			{
				root.SetActive(false);
				Scene021CardDeck scene = root.AddComponent<Scene021CardDeck>();
				MBUIBuildingTab tab = root.AddComponent<MBUIBuildingTab>();
				Link(scene, "buildingTab", tab);
				foreach (string name in new[] { "All", "Line1", "Line2", "Line3", "Line4", "Shop" })
				{
					tab.m_tabRoot.m_listElement.Add(tab.m_tabRoot.transform.Find(name).gameObject);
					tab.m_tabRoot.m_listElementEnable.Add(true);
				}
				tab.m_tabRoot.onSelect.Add(new EventDelegate(tab, "OnClickedTab"));
				MBUIBuildingTabLand land = scene.m_landTab;
				for (int i = 0; i < 4; i++)
					land.m_model.m_lines.Add(Part<UISprite>(land.m_model.gameObject, "Line" + i));
				// The deck's inventory button opens the inventory of that deck.
				EventDelegate inven = new EventDelegate(land, "OnClickedManager");
				inven.parameters[0].obj = land.m_model;
				Part<UIButton>(land.m_model.m_invenBT_mini, "").onClick.Add(inven);
				// The deck's card slots are made under a plain object (their frames are looked up by
				// name), and its card model is loaded on start (its field is null till then).
				UnityEngine.Object.DestroyImmediate(land.m_model.slotsParent);
				land.m_model.slotsParent = Slot(land.m_model.gameObject, "slotsParent").gameObject;
				UnityEngine.Object.DestroyImmediate(land.m_model.m_model);
				land.m_model.m_model = null;
				Grades(land.m_model.m_skillIcon);
				Grades(land.m_model.m_skillOnSkillIcon);
				land.m_model.gameObject.SetActive(false);
				land.m_grid.m_objModels.Add(land.m_model.gameObject);
				GameObject empty = Slot(root, "EmptyRow").gameObject;
				empty.SetActive(false);
				land.m_grid.m_objModels.Add(empty);
				root.SetActive(true);
			});

			// The dice: a dice card a row of the list (its card's binder holds the parts 0-7: ..., in
			// use, price, price type, owned mark, price text), a tap selecting it; a row of the
			// option tooltip holds its two texts.
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._200_DICE_MANAGE), root =>
			{
				root.SetActive(false);
				Scene200DiceManage scene = root.AddComponent<Scene200DiceManage>();
				MBDiceCardFrame card = Model<MBDiceCardFrame>(root, scene.m_gridCards, "DiceCard");
				GameObject face = (GameObject)Field(card, "objCard").GetValue(card);
				MBUIBinder binder = Part<MBUIBinder>(face, "");
				binder.m_UIElements = new MBUIBinder.UIElement[8];
				for (int i = 0; i < 8; i++)
					binder.m_UIElements[i] = new MBUIBinder.UIElement { uiKey = "UI" + i, obj = face.transform.Find("UI" + i).gameObject };
				EventDelegate tap = new EventDelegate(scene, "OnClickedUserDice");
				tap.parameters[0].obj = card.gameObject;
				card.gameObject.AddComponent<UIButton>().onClick.Add(tap);
				TooltipRow(root, (GameObject)Field(scene, "m_toolTip").GetValue(scene));
				root.SetActive(true);
			});

			// The nation items: a stone a row of the inventory; a nation a row of the nation list (its
			// line coloured among four) and a slot a row of a nation's detail, each showing its stone
			// by a small icon; the two
			// stones of a level-up (the one raised and the material) and the three of a merge (two
			// materials and the result), with the merge's two turns.
			UnityHost.RegisterScene(sm.GetSceneName(MB_SCENE._300_NATION_SKILL_MANAGE), root =>
			{
				root.SetActive(false);
				Scene300SkillManage scene = root.AddComponent<Scene300SkillManage>();
				Grades(Model<FMShopSkillListItem>(root, scene.m_gridInventory, "SkillIcon"));
				FMElementNation nation = Model<FMElementNation>(root, scene.m_gridNation, "NationRow");
				Grades(Part<FMShopSkillListItem>(nation.m_prefabSkillIconMini, ""));
				for (int i = 0; i < 4; i++)
					nation.m_lines.Add(Part<UISprite>(nation.gameObject, "Line" + i));
				Grades(Part<FMShopSkillListItem>(Model<FMElementNationDetail>(root, scene.m_gridNationDetail, "NationDetailRow").m_objSkill, ""));
				scene.m_listLevelUpInfoSkill = new FMShopSkillListItem[2];
				scene.m_listMergeInfoSkill = new FMShopSkillListItem[3];
				scene.m_listMergeTurn = new GameObject[2];
				Elements(scene);
				foreach (FMShopSkillListItem icon in scene.m_listLevelUpInfoSkill.Concat(scene.m_listMergeInfoSkill))
					Grades(icon);
				// The tabs: the player's stones, level-up and merge.
				for (int i = 0; i < 3; i++)
					scene.m_tab.m_listElement.Add(Part<Transform>(scene.m_tab.gameObject, "Tab" + i).gameObject);
				scene.m_tab.onSelect.Add(new EventDelegate(scene, "OnClickedTab"));
				// The preview's buttons act on the stone it shows: equip, level up and merge.
				Grades(scene.m_previewSkillIcon);
				foreach ((GameObject button, string handler) in new[] { (scene.m_objEquipBtn, "OnClickedEquipSkill"),
					(scene.m_btnPreviewLevelUp.gameObject, "OnClickedGoLevelUp"), (scene.m_btnPreviewMerge.gameObject, "OnClickedGoMerge") })
				{
					EventDelegate call = new EventDelegate(scene, handler);
					call.parameters[0].obj = scene.m_previewSkillIcon;
					Part<UIButton>(button, "").onClick.Add(call);
				}
				root.SetActive(true);
			});

			// A card's info popup opens without its card picker.
			UnityHost.RegisterPrefab("Popup_Upgrade_181022", go => go.AddComponent<MBUIBuildingInfoPopup>().m_goCardSelectPopup.SetActive(false));
			// A deck's inventory: the nation skill icon it shows.
			UnityHost.RegisterPrefab("Popup_BuildingInven_0801", go => Grades(Part<FMShopSkillListItem>(go.AddComponent<MBUIBuildingInvenPopup>().m_goSkillIcon, "")));

			// The sale popups of surplus characters and of nation items: a toggle with its title and
			// count for each grade bucket (the top three grades and the rest), and their list's row.
			UnityHost.RegisterPrefab("Popup_sale_friend", go =>
			{
				SaleFriendsPopup popup = go.AddComponent<SaleFriendsPopup>();
				GradeBuckets(go, popup.GradeCountList, popup.CountTitleList, popup.ToggleTitleList, popup.ToggleList);
				Model<CharacterIcon>(go, popup.m_grid, "CharacterIcon").gameObject.AddComponent<UIButton>();
			});
			UnityHost.RegisterPrefab("Popup_sale_skill", go =>
			{
				SaleNationSkillPopup popup = go.AddComponent<SaleNationSkillPopup>();
				GradeBuckets(go, popup.GradeCountList, popup.CountTitleList, popup.ToggleTitleList, popup.ToggleList);
				Grades(Model<FMShopSkillListItem>(go, popup.m_grid, "SkillIcon"));
			});

			// The adventure list: a row for an adventure that can start (type 0) and one that runs or
			// has ended (type 1).
			UnityHost.RegisterPrefab("Popup_Adventure", go =>
			{
				FMAdventurePopup popup = go.AddComponent<FMAdventurePopup>();
				foreach (string name in new[] { "AdventureItem", "AdventureItemRunning" })
				{
					FMAdventureListItemInfo row = Model<FMAdventureListItemInfo>(go, popup.ListControl.AdventureGrid, name);
					row.RewardIconList.Add(Part<FMAdventureRewardItemInfo>(row.gameObject, "RewardIcon"));
					for (int i = 0; i < 5; i++)
						row.DifficultyList.Add(Part<UISprite>(row.gameObject, "Difficulty" + i));
					for (int i = 0; i < 3; i++)
						row.DetailInfo.IconParentList.Add(Slot(row.DetailInfo.gameObject, "CharSlot" + i));
				}
			});

			// The party of an adventure: the player's characters (a card each) and the party's slots.
			UnityHost.RegisterPrefab("Popup_Adventure_Friends", go =>
			{
				FMAdventureReadyPopup popup = go.AddComponent<FMAdventureReadyPopup>();
				Model<CharacterIcon>(go, popup.CharControl.CharacterGrid, "CharacterIcon").gameObject.AddComponent<UIButton>();
				for (int i = 0; i < 3; i++)
					popup.EquipControl.CharParentList.Add(Slot(go, "CharSlot" + i));
			});
			// The start and result popup of an adventure: the places of the party's models.
			UnityHost.RegisterPrefab("popup_Adventure_result", go =>
			{
				FMAdventureRewardPopup popup = go.AddComponent<FMAdventureRewardPopup>();
				for (int i = 0; i < 3; i++)
					popup.CharParentList.Add(Slot(go, "CharModel" + i));
			});

			// The friends collection: a character a row, with the toggles and titles of its five
			// grade filters.
			UnityHost.RegisterPrefab("Popup_friends_collection", go =>
			{
				FMFriendsCollectionListControl list = go.AddComponent<Popup_FriendsCollection>().ListControl;
				for (int i = 0; i < 5; i++)
				{
					list.ToggleList.Add(Part<UIToggle>(list.SortSetObj, "Grade" + i));
					list.ToggleTitleList.Add(Part<UILabel>(list.SortSetObj, "Grade" + i + "/Title"));
				}
				Model<CharacterIcon>(go, list.CharacterGrid, "CharacterIcon").gameObject.AddComponent<UIButton>();
			});

			// The nation skill collection: a stone a row, and the titles of its five grade filters.
			UnityHost.RegisterPrefab("Popup_skill_collection", go =>
			{
				FMNationSkillCollectionListControl list = go.AddComponent<FMNationSkillCollectionPopup>().ListControl;
				for (int i = 0; i < 5; i++)
					list.ToggleTitleList.Add(Part<UILabel>(list.SortSetObj, "Grade" + i + "/Title"));
				FMShopSkillListItem icon = Model<FMShopSkillListItem>(go, list.SkillGrid, "SkillIcon");
				Grades(icon);
				icon.gameObject.AddComponent<UIButton>();
			});
			// The results of a nation item's level-up and merge: the item's icon.
			UnityHost.RegisterPrefab("Popup_SkillLevelUp", go => Grades(Part<FMShopSkillListItem>(go.AddComponent<FMNationSkillLevelUpPopup>().m_prefabSkillIcon, "")));
			UnityHost.RegisterPrefab("Popup_SkillMerge", go => Grades(Part<FMShopSkillListItem>(go.AddComponent<FMNationSkillMergePopup>().m_prefabSkillIcon, "")));
			// A nation item's large icon (the collection's chosen one).
			UnityHost.RegisterPrefab("SkillIcon", go => Grades(go.AddComponent<FMShopSkillListItem>()));

			// The landmark collection: a nation a row, and the titles of the four line buttons.
			UnityHost.RegisterPrefab("Popup_building_collection_190318", go =>
			{
				FMLandMarkCollectionPopup popup = go.AddComponent<FMLandMarkCollectionPopup>();
				for (int i = 0; i < 4; i++)
					popup.NationSelect.LineTogTitleList.Add(Part<UILabel>(popup.NationSelect.gameObject, "Line" + i + "/Title"));
				Model<FMLandMarkCollectionNationListItem>(go, popup.NationList.NationGrid, "NationItem");
			});

			// The gold label collections: a row a collection, with places for its rewards.
			UnityHost.RegisterPrefab("Popup_GoldLabelCollection", go =>
			{
				FMGoldLabelCollectionPopup popup = go.AddComponent<FMGoldLabelCollectionPopup>();
				FMGoldLabelCollectionItem row = Model<FMGoldLabelCollectionItem>(go, popup.CollectionGrid, "CollectionItem");
				for (int i = 0; i < 3; i++)
					row.RewardItemList.Add(Part<FMGoldLabelCollectionRewardItem>(row.gameObject, "Reward" + i));
			});
			// A building card (and the landmark collection's card): the four corners of its frame.
			foreach (string name in new[] { "MBCardFrame2", "Building_Card_00_0614" })
				UnityHost.RegisterPrefab(name, go =>
				{
					MBCardFrame2 card = go.AddComponent<MBCardFrame2>();
					for (int i = 0; i < card.m_sprFrameCorner.Length; i++)
						card.m_sprFrameCorner[i] = Part<UISprite>(go, "Corner" + i);
				});
			// A small character card.
			UnityHost.RegisterPrefab("N_CardCharacter_Small_0518", go =>
			{
				go.AddComponent<CharacterIcon>();
				go.AddComponent<UIButton>();
			});
		}

		// The part at that path below root (made if missing; "" is root itself), with the component.
		internal static T Part<T>(GameObject root, string path) where T : Component
		{
			GameObject go = path.Length == 0 ? root : root.transform.Find(path).gameObject;
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}

		static void GradeBuckets(GameObject go, List<UILabel> counts, List<UILabel> countTitles, List<UILabel> toggleTitles, List<UIToggle> toggles)
		{
			for (int i = 0; i < 4; i++)
			{
				counts.Add(Part<UILabel>(go, "Grade" + i + "/Count"));
				countTitles.Add(Part<UILabel>(go, "Grade" + i + "/CountTitle"));
				UIToggle toggle = Part<UIToggle>(go, "Grade" + i + "/Toggle");
				toggle.gameObject.AddComponent<UIButton>();
				toggles.Add(toggle);
				toggleTitles.Add(Part<UILabel>(toggle.gameObject, "Title"));
			}
		}

		// The row model of a stat tooltip's grid: a stat a row, its description (txt1) and name (txt2).
		static void TooltipRow(GameObject root, GameObject tooltip)
		{
			GameObject tip = Slot(root, "TooltipRow").gameObject;
			Slot(tip, "txt1").gameObject.AddComponent<UILabel>();
			Slot(tip, "txt2").gameObject.AddComponent<UILabel>();
			tip.SetActive(false);
			Part<MBGridOptimized>(tooltip, "Scroll/grid").m_objModels.Add(tip);
		}

		// A nation skill icon's grade badges C, B, A and S.
		static void Grades(FMShopSkillListItem icon)
		{
			for (int i = 0; i < 4; i++)
				icon.m_listGrade.Add(icon.transform.Find("Grade" + i).gameObject);
		}

		static FieldInfo Field(Component c, string name)
		{
			return c.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}

		// Points a serialized reference at the object the prefab links, in place of the blank part
		// made for it.
		static void Link(Component c, string name, Component value)
		{
			FieldInfo f = Field(c, name);
			Component blank = f.GetValue(c) as Component;
			f.SetValue(c, value);
			if (blank != null && blank != value) UnityEngine.Object.DestroyImmediate(blank.gameObject);
		}

		// Blank parts for the serialized object fields of a component that the placeholder left
		// empty (it makes them only near the root).
		static void Fill(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				if (f.GetValue(c) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
				if (f.FieldType == typeof(GameObject)) f.SetValue(c, c.transform.Find(f.Name).gameObject);
				else if (typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
					f.SetValue(c, c.transform.Find(f.Name).gameObject.AddComponent(f.FieldType));
			}
		}

		// The entries of a component's fixed-size arrays of parts (left null by the placeholder):
		// blank parts named after the array and the index.
		static void Elements(Component c)
		{
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				Type type = f.FieldType.GetElementType();
				if (!f.FieldType.IsArray || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))) continue;
				Array a = (Array)f.GetValue(c);
				for (int i = 0; a != null && i < a.Length; i++)
				{
					if (a.GetValue(i) != null) continue;
					GameObject part = c.transform.Find(f.Name + i).gameObject;
					a.SetValue(type == typeof(GameObject) ? part : (object)(part.GetComponent(type) ?? part.AddComponent(type)), i);
				}
			}
		}

		// A plain object under root, where a card is put: the card a slot holds is looked up in its
		// children, which a blank placeholder would make up.
		static Transform Slot(GameObject root, string name)
		{
			GameObject slot = new GameObject(name);
			slot.transform.SetParent(root.transform, false);
			return slot.transform;
		}

		// A grid's row model, kept inactive right under the root (the blank parts of a row are made
		// only near the root); the grid shows copies of it.
		internal static T Model<T>(GameObject root, MBGrid grid, string name) where T : Component
		{
			T model = Part<T>(root, name);
			model.gameObject.SetActive(false);
			grid.m_objModels.Add(model.gameObject);
			return model;
		}
	}
}
