// The parts of the lobby's guide prefabs that the prefab data would put in their lists: the
// blank placeholder leaves them empty, and the guides index them.
using UnityEngine;
using static Start.ManageParts;

namespace Start
{
	public static class LobbyParts
	{
		public static void Register()
		{
			// The event guide's balloons, in the order FMEventGuide.Awake maps them (RightDown,
			// RightUp, Center, Title): each with its text, image, animation and touch icon, whose
			// label says "touch".
			UnityHost.RegisterPrefab("EventGuide_new", go =>
			{
				FMEventGuide guide = go.AddComponent<FMEventGuide>();
				foreach (string name in new[] { "RightDown", "RightUp", "Center", "Title" })
				{
					GameObject balloon = go.transform.Find(name).gameObject;
					guide.m_listBallonobj.Add(balloon);
					guide.m_listBallonText.Add(Part<UILabel>(balloon, "Text"));
					guide.m_listBallonImg.Add(Part<UISprite>(balloon, "Img"));
					guide.m_listBalloonAni.Add(Part<Animator>(balloon, ""));
					guide.m_listTouchIcon.Add(balloon.transform.Find("TouchIcon").gameObject);
					guide.m_listTouchText.Add(Part<UILabel>(balloon, "TouchIcon/Text"));
				}
			});
		}
	}
}
