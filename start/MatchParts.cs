// The parts of the match scenes that the scene data would hold: the players' slots of the wait room
// (Scene_040_WaitRoom, m_listRankWaitUi, one a wait position: the room shows as many as it has
// players), and the animation the competition's start button plays (Scene_030_Competition).
using UnityEngine;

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
				sceneRoot.SetActive(true);
			});
			UnityHost.RegisterScene(MBSceneManager.Instance().GetSceneName(MB_SCENE._030_COMPETITION), sceneRoot =>
			{
				sceneRoot.SetActive(false);
				Scene030Competition competition = sceneRoot.AddComponent<Scene030Competition>();
				UIPlayAnimation start = competition.m_objNormalStart.AddComponent<UIPlayAnimation>();
				start.animator = competition.m_objNormalStart.AddComponent<Animator>();
				sceneRoot.SetActive(true);
			});
		}
	}
}
