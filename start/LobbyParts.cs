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
			// The sign-in SDK's coupon entry (the options' coupon button): the game's coupon popup,
			// whose code the options popup redeems (FuncCoupon).
			Kakaogame.SDK.KGCoupon.ShowView = done => MBUtil.PushCouponPopup(code =>
			{
				Object.FindObjectOfType<PopUpOption>().OpenCouponPopup_Result(code);
				done();
			});

			// The menu tutorial's guides: the same four balloons, in the order FMMenuTutorial.Awake maps
			// them; all but the title with a tail.
			foreach (string guide in new[] { "FMMenuTutoGuide_190611", "FMMenuTutoGuide_new" })
				UnityHost.RegisterPrefab(guide, go =>
				{
					FMMenuTutorial tutorial = go.AddComponent<FMMenuTutorial>();
					foreach (string name in new[] { "RightDown", "RightUp", "Center", "Title" })
					{
						GameObject balloon = go.transform.Find(name).gameObject;
						tutorial.m_listBallonobj.Add(balloon);
						tutorial.m_listBallonText.Add(Part<UILabel>(balloon, "Text"));
						tutorial.m_listBallonImg.Add(Part<UISprite>(balloon, "Img"));
						tutorial.m_listBalloonAni.Add(Part<Animator>(balloon, ""));
						tutorial.m_listTouchIcon.Add(balloon.transform.Find("TouchIcon").gameObject);
						tutorial.m_listTouchText.Add(Part<UILabel>(balloon, "TouchIcon/Text"));
						if (name != "Title") tutorial.m_balloonTail.Add(balloon.transform.Find("Tail").gameObject);
					}
				});

			UnityHost.RegisterPrefab("Popup_Event_03_List", ReturnEventList);

			// The intro's character pick: the three characters it offers (GetSelectCharId's slots 0-2),
			// each a model named by its slot, which CharacterClick is given, with its on and off marks.
			UnityHost.RegisterPrefab("Game_Tutorial_Intro", go =>
			{
				MBIntroTutorial intro = go.AddComponent<MBIntroTutorial>();
				for (int i = 0; i < 3; i++)
				{
					GameObject model = intro.m_obj3DCharacters.transform.Find(i.ToString()).gameObject;
					intro.m_listAnmator.Add(Part<Animator>(model, ""));
					Part<SpinWithMouse>(model, "");
					intro.m_listObjSelectOn.Add(intro.m_objTotalCharSelect.transform.Find("Slot" + i + "/On").gameObject);
					intro.m_listObjSelectOff.Add(intro.m_objTotalCharSelect.transform.Find("Slot" + i + "/Off").gameObject);
				}
			});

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

		// The list of the comeback event's five days, a row each.
		static void ReturnEventList(GameObject go)
		{
			FMReturnAllPopup popup = go.AddComponent<FMReturnAllPopup>();
			for (int i = 1; i <= 5; i++)
				popup.elements.Add(Part<ElementReturnEvent>(go, "Day" + i));
		}

		// The main menu's event icons (PopupParts builds the scene): the binder of their slots
		// (SetEventIcon fills slot 0, 1, ... in turn), six of them.
		public static void EventIcons(Scene010MainMenu menu)
		{
			MBUIBinder binder = menu.EventBtnParentList;
			binder.m_UIElements = new MBUIBinder.UIElement[6];
			for (int i = 0; i < binder.m_UIElements.Length; i++)
				binder.m_UIElements[i] = new MBUIBinder.UIElement { uiKey = "", obj = binder.transform.Find("Slot" + i).gameObject };
		}

	}
}
