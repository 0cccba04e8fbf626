// The competition's parts that the scene and prefab data hold: the row models of the competition
// scene's grids (open times, top 100, trophy shop), the trophy shop's four buttons for the items
// that fit without the grid (Item0..3) and its top 100 panel, hidden until its button opens it;
// the guide's pages (Tutorial_Competition); the win streak popup's slots; the popup offering a land
// (Popup_Buy_Land_com); in the game scene (Scene_013_Game) the order select's card picker
// (FMOrderSelectCard on its competition frame) with its three cards, each with its animator, face,
// pick mark, check and shade, and its button calling OnClickedSelectCard with the card.
using UnityEngine;
using static Start.ManageParts;

namespace Start
{
	public static class CompetitionParts
	{
		public static void Register()
		{
			// The competition's popup offering the land arrived on.
			UnityHost.RegisterPrefab("Popup_Buy_Land_com", MatchParts.BuyLand);
			UnityHost.RegisterPrefab("Tutorial_Competition", go =>
			{
				FMCompetitionGuide guide = go.AddComponent<FMCompetitionGuide>();
				for (int i = 0; i < 2; i++)
					guide.m_pageList.Add(go.transform.Find("Page" + i).gameObject);
			});
			// The win streak popup's slots "01" to "05" (the reward of one to five wins in a row) and
			// "06" (a defeat's trophies), each with its amount and the mark of the streak reached.
			UnityHost.RegisterPrefab("Popup_CompetitionWinStreak", go =>
			{
				FMCompetitionWinStreake popup = go.AddComponent<FMCompetitionWinStreake>();
				for (int i = 1; i <= 6; i++)
				{
					GameObject slot = popup.m_gridList.Find("0" + i).gameObject;
					Part<UILabel>(slot, "Label1");
					slot.transform.Find("On").gameObject.SetActive(false);
				}
			});
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._013_GAME), sceneRoot =>
			{
				GameScene.Build(sceneRoot);
				Transform frame = sceneRoot.GetComponent<Scene013Game>().m_objOrderSelect.m_userFrameCompetition;
				FMOrderSelectCard picker = frame.gameObject.AddComponent<FMOrderSelectCard>();
				for (int i = 0; i < 3; i++)
				{
					GameObject card = frame.Find("Card" + i).gameObject;
					picker.objCard.Add(card);
					picker.objCardAni.Add(card.AddComponent<Animator>());
					picker.listCardSprite.Add(card.transform.Find("Face").gameObject.AddComponent<UISprite>());
					picker.listSelectSprite.Add(card.transform.Find("Select").gameObject.AddComponent<UISprite>());
					picker.listSelectCheck.Add(card.transform.Find("Check").gameObject.AddComponent<UISprite>());
					picker.listObjBlack.Add(card.transform.Find("Black").gameObject);
					EventDelegate click = new EventDelegate(picker, "OnClickedSelectCard");
					click.parameters[0].obj = card;
					card.AddComponent<UIButton>().onClick.Add(click);
				}
			});
		}

		// Scene_030_Competition, before the scene is switched on.
		public static void Scene(Scene030Competition competition)
		{
			Model<ElementCompetitionOpenTime>(competition.gameObject, competition.m_gridOpenTime, "OpenTimeRow");
			Model<ElementCompetitionRanker>(competition.gameObject, competition.m_gridTop100, "RankerRow");
			Model<ElementCompetitionTrophyItem>(competition.gameObject, competition.m_gridTrophyItem, "TrophyItemRow");
			for (int i = 0; i < 4; i++)
			{
				GameObject item = competition.m_objTrophyButtons.transform.Find("Item" + i).gameObject;
				item.AddComponent<UIButton>();
				competition.m_listTrophyItemObject.Add(item.AddComponent<ElementCompetitionTrophyItem>());
			}
			competition.m_goTop100.SetActive(false);
		}
	}
}
