// The parts of the match wait room's scene (Scene_040_WaitRoom) that the scene data would hold: the
// players' slots of m_listRankWaitUi, one a wait position (the room shows as many as it has players).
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
		}
	}
}
