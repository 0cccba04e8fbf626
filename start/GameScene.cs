// The game scene (Scene_013_Game) and the in-game prefabs it loads, as their asset data would hold
// them. The scene: the root with Scene013Game; the board under m_objBoard4, one object "Land_<id>" a
// square (MBLand reads its id from the name at Awake and registers with MBLandManager), each with
// its tile (and the tile's band, drawn from an atlas), name and price; the game camera; the UI parts
// that register with MBGamePlayManager at Awake (the dice, the dice button, the fever dice, the card
// UI); the money changes, the players' panels, the gold key card, the order select's dice and the
// tutorial's focus ring. Built inactive and switched on when complete.
using UnityEngine;

namespace Start
{
	public static class GameScene
	{
		public static void Build(GameObject sceneRoot)
		{
			// The dice button's square numbers ("number4" on the 9-square board): one "number<id>" a square.
			UnityHost.RegisterPrefab("number4", numbers =>
			{
				for (int id = 0; id < MBLandManager.Instance().GetLandBlockNumber(); id++)
					Part(numbers, "number" + id);
			});
			// The popup telling why the game ended (FMPopupManager finds its popups by their type).
			UnityHost.RegisterPrefab("Popup_Notice_result_competition",
				go => go.AddComponent<Popup_ReasonOfEnd>().m_eType = MB_POPUP_TYPE.REASON_OF_END);
			// The balloon over a piece whose player is choosing, its dots lit in turn.
			UnityHost.RegisterPrefab("DefaultBalloon", go =>
			{
				MbDefaultBalloon balloon = go.AddComponent<MbDefaultBalloon>();
				for (int i = 0; i < 3; i++)
					balloon.m_listball.Add(Part(go, "Ball" + i));
			});
			// A piece (the prefab named after its character's animation file) has no self camera
			// until CreateSelfCamera makes one, and no dice until LoadDice loads it.
			foreach (MBCharacterData character in MBCharacterData.s_listCharacterConfig)
			{
				// The main menu may have loaded the piece already: that copy is dropped, so the piece
				// is built anew here.
				Resources.UnloadAsset(Resources.Load(string.Format(MBResConst.chessman, character.m_strModel.ToLower()) + "/" + character.m_strAniFile, typeof(GameObject)));
				UnityHost.RegisterPrefab(character.m_strAniFile, piece =>
				{
					MBChessMan chessMan = piece.AddComponent<MBChessMan>();
					Object.DestroyImmediate(chessMan.m_camSelfCamera.gameObject);
					chessMan.m_camSelfCamera = null;
					Object.DestroyImmediate(chessMan.m_dice.gameObject);
					chessMan.m_dice = null;
				});
			}
			sceneRoot.SetActive(false);
			Scene013Game game = sceneRoot.AddComponent<Scene013Game>();
			UIAtlas tileAtlas = Part(sceneRoot, "Atlases/Tile", typeof(UIAtlas)).GetComponent<UIAtlas>();
			for (int id = 0; id < MBLandManager.Instance().GetLandBlockNumber(); id++)
			{
				GameObject land = UnityHost.CreatePlaceholder("Land_" + id);
				land.transform.SetParent(game.m_objBoard4.transform, false);
				Part(land, "_Name", typeof(UILabel), typeof(UISprite));
				Part(land, "Price", typeof(UILabel));
				// The tile is the child whose name holds "Tile": the one made for obj_TileCurrent.
				GameObject tile = land.AddComponent<MBLand>().obj_TileCurrent;
				tile.AddComponent<UISprite>();
				Part(tile, "Band", typeof(UISprite)).GetComponent<UISprite>().atlas = tileAtlas;
			}
			Part(game.m_objGame, "CameraGame", typeof(Camera), typeof(MBCameraGame));
			Part(game.m_objGameUI, "Dice", typeof(MBGameUIDice));
			Part(game.m_objGameUI, "DiceButton", typeof(MBGameDiceButton));
			Part(game.m_objDiceFeverRoot, "DiceFever", typeof(FMGameDiceFever));
			EventParts.FeverRoot(game.m_objDiceFeverRoot);
			Part(game.m_objGameCard, "CardUI", typeof(MBCardUI));
			Part(game.m_objGameCard, "Card_GoldKey");
			// The gold key card's front: its title and text, a frame and a picture a card (Goldkey data).
			foreach (string name in new[] { "Edit_1", "Edit_2" })
				Part(game.m_objGameCard, "Card_GoldKey/Front/" + name, typeof(UILabel));
			foreach (string name in new[] { "Frame/gk_frame", "Info/gk_01", "Info/gk_02", "Info/gk_03", "Info/gk_04", "Info/gk_05", "Info/gk_06", "Info/gk_07", "Info/gk_08" })
				Part(game.m_objGameCard, "Card_GoldKey/Front/" + name, typeof(UISprite));
			// The order select's dice, one a player, each part an object of its own.
			MBGameOrderSelect orderSelect = game.m_objOrderSelect;
			orderSelect.listDiceObjData = new MBGameOrderSelect.DiceObjectData[MBConst.CHESSMAN_NUMBER];
			for (int i = 0; i < orderSelect.listDiceObjData.Length; i++)
			{
				object dice = orderSelect.listDiceObjData[i];
				foreach (System.Reflection.FieldInfo f in typeof(MBGameOrderSelect.DiceObjectData).GetFields())
					f.SetValue(dice, Part(orderSelect.gameObject, "Dice" + i + "/" + f.Name));
				orderSelect.listDiceObjData[i] = (MBGameOrderSelect.DiceObjectData)dice;
			}
			// The money changes shown at the bank (0) and at each corner (FM_MoneyPos order), and the
			// stack in the middle a size of the sum (GetCenterMoneyArr).
			FMMoneyProcess money = game.m_objMoneyProcess;
			for (int i = 0; i < 4; i++)
				money.m_objMoneyAlllist.Add(Part(money.gameObject, "Center" + i, typeof(Animator)).GetComponent<Animator>());
			for (int i = 0; i < (int)FM_MoneyPos.Max; i++)
			{
				money.m_objMoneyUp.Add(Part(money.gameObject, "Up" + i, typeof(Animator)).GetComponent<Animator>());
				money.m_objMoneyDown.Add(Part(money.gameObject, "Down" + i, typeof(Animator)).GetComponent<Animator>());
				money.m_objMoneyUpText.Add(Part(money.gameObject, "Up" + i + "/Text", typeof(UILabel)).GetComponent<UILabel>());
				money.m_objMoneyDownText.Add(Part(money.gameObject, "Down" + i + "/Text", typeof(UILabel)).GetComponent<UILabel>());
				money.m_objMoneyBundleUp.Add(Part(money.gameObject, "Up" + i + "/Bundle"));
				money.m_objMoneyBundleDown.Add(Part(money.gameObject, "Down" + i + "/Bundle"));
			}
			// A player's panel a corner, with the corner its money changes show at: it hides itself
			// when the scene wakes and shows when the players are placed.
			string[] corners = { "left_top", "right_bottom", "right_top", "left_bottom" };
			FM_MoneyPos[] moneyPos = { FM_MoneyPos.LeftUp, FM_MoneyPos.RightDown, FM_MoneyPos.RightUp, FM_MoneyPos.LeftDown };
			for (int i = 0; i < corners.Length; i++)
			{
				GameObject panel = Part(game.m_objGameUI, "UI_InGame/UserInfo_" + corners[i], typeof(BoxCollider));
				panel.AddComponent<MBGameUserInfo>().m_eMoneyPos = moneyPos[i];
			}
			// The tutorial's focus ring shows only while a step points at something.
			Part(sceneRoot, "Game_ScreenShot/targetFocus").SetActive(false);
			// The order select holds a player's frame a corner (ORDERSELECT_UI_POS order).
			Transform frames = game.m_objOrderSelect.m_userFrameNewParent;
			for (int i = 0; i < (int)MBGameOrderSelect.ORDERSELECT_UI_POS.MAX_COUNT; i++)
				frames.Find("Frame" + i).gameObject.AddComponent<MBOrderSelectUserFrame>();
			sceneRoot.SetActive(true);
		}

		static GameObject Part(GameObject parent, string path, params System.Type[] components)
		{
			GameObject go = parent.transform.Find(path).gameObject;
			foreach (System.Type t in components)
				go.AddComponent(t);
			return go;
		}
	}
}
