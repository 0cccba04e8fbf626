// The parts of the in-game popups of a turn's choices (Scene_013_Game) that the prefab data would
// hold: each popup's component and type, and the buttons (Btn_1..n, their texts Edit_n) and texts
// (Edit_n) under its root that MBInGamePopupUi lists and the popup manager fills.
using UnityEngine;

namespace Start
{
	public static class TurnParts
	{
		public static void Register()
		{
			// Building on an own land: build (its price) or cancel, the land's nation, cost and sale price.
			UnityHost.RegisterPrefab("Popup_MyLand_Build", go =>
			{
				MBInGamePopupUi popup = Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.YES_OR_NO, "Btn_1/Edit_1", "Btn_1/Edit_2", "Btn_2/Edit_1");
				Part<UISprite>(popup.m_objRoot, "NationImg");
				foreach (string path in new[] { "NationText", "LandCost/Text", "LandCost/Cost", "LandSale/Text", "LandSale/Cost" })
					Part<UILabel>(popup.m_objRoot, path);
			});
			// Taking over another's land: no or take over.
			UnityHost.RegisterPrefab("Popup_Takeover_skill", go => Popup<PopupTakeOverLand>(go, MB_POPUP_TYPE.TRANSFER_SELECT, "Btn_1/Edit_1", "Btn_2/Edit_1"));
			// The cash short of a toll: give up, sell (the sale's worth) or loan; the toll and what is still short.
			UnityHost.RegisterPrefab("Popup_SellLand", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.SELL_SELECT, "Btn_1/Edit_1", "Btn_2/Edit_1", "Btn_3/Edit_1", "Edit_1", "Edit_2"));
			// Leaving the desert island: dice, pay (the price), a key (Btn_3, or Btn_4 for the second kind of ticket).
			UnityHost.RegisterPrefab("Popup_PrisonSelect", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.PRISON_SELECT, "Btn_1/Edit_1", "Btn_2/Edit_1", "Btn_2/Edit_2", "Btn_3/Edit_1", "Btn_4/Edit_1"));
			// The land choices of the travel and start lands: cancel, (unused), confirm; the title and the land chosen.
			UnityHost.RegisterPrefab("Popup_TravelSelect", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.TRAVEL_SELECT, "Btn_1/Edit_1", "Btn_2/Edit_1", "Btn_3/Edit_1", "Edit_1", "Edit_2"));
			UnityHost.RegisterPrefab("Popup_StartSelect_new", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.START_SELECT, "Btn_1/Edit_1", "Btn_2/Edit_1", "Btn_3/Edit_1", "Edit_1", "Edit_2"));
			// The notices: the desert island, the bankruptcy (title, text and text/Label) and the remaining turns.
			UnityHost.RegisterPrefab("popup_Notice_DDisland", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.INFO, "Edit_1", "Edit_2", "text/Label"));
			UnityHost.RegisterPrefab("Popup_Bankruptcy", go => Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.BANKRUPT, "Edit_1", "Edit_2", "text/Label"));
			UnityHost.RegisterPrefab("popup_Notice_BurstMode", go =>
			{
				MBInGamePopupUi popup = Popup<MBInGamePopupUi>(go, MB_POPUP_TYPE.REMAIN_TURN);
				Part<UISprite>(popup.m_objRoot, "10turn");
				Part<UISprite>(popup.m_objRoot, "5turn");
			});
			// The festival's marker on the olympic land: its two flags.
			UnityHost.RegisterPrefab("EventLand_Con", go =>
			{
				FMConAni con = Part<FMConAni>(go, "Root");
				con.l_Fire = new System.Collections.Generic.List<UISpriteAnimation>();
				con.l_FireBG = new System.Collections.Generic.List<UITexture>();
				con.m_lConClothes = new System.Collections.Generic.List<UISprite>();
				for (int i = 0; i < 2; i++)
					con.m_lConClothes.Add(Part<UISprite>(go, "Root/Clothes" + i));
			});
			// The free pass for a toll: pay, the pass, a free item.
			UnityHost.RegisterPrefab("Popup_GoldKeyTransferSelect_new", go => Popup<FMFreePassPopup>(go, MB_POPUP_TYPE.GOLDKEY_TRANSFER_SELECT));
		}

		// The popup's component of that type, with a root and the labels at the paths under it (a
		// Btn_n of a path gets its button).
		static T Popup<T>(GameObject go, MB_POPUP_TYPE type, params string[] labels) where T : MBInGamePopupUi
		{
			T popup = go.AddComponent<T>();
			popup.m_eType = type;
			foreach (string path in labels)
			{
				if (path.StartsWith("Btn_"))
					Part<UIButton>(popup.m_objRoot, path.Split('/')[0]);
				Part<UILabel>(popup.m_objRoot, path);
			}
			return popup;
		}

		static T Part<T>(GameObject root, string path) where T : Component
		{
			GameObject go = root.transform.Find(path).gameObject;
			T c = go.GetComponent<T>();
			return c != null ? c : go.AddComponent<T>();
		}
	}
}
