/// <summary>
/// Runs scripted, step-by-step menu tutorials for building cards, building parts, characters and
/// dice, and keeps one "finished" flag per tutorial in a text file under persistentDataPath.
/// LoadTutorialData fills the static flag array and SaveTutorialData rewrites the whole file after
/// each change. Each Play coroutine is started by a caller's MonoBehaviour and runs the private
/// scene, popup, fade and sleep helpers through it. A typical run asks Yes/No, walks a tutorial
/// popup whose onNext bumps a step counter, swaps fake cards in and the real selection back, then
/// sets its flag, saves and calls onDone. The static currentTutorial marks a run in progress.
/// </summary>
public class MBMenuTutorialManager : UnityEngine.MonoBehaviour {
	/// <summary>
	/// Finished flags indexed by the enum's integer value; true means that tutorial is done, so
	/// EnabledTutorial reports false for it. The length 11 is repeated as a literal in
	/// EnabledTutorial, LoadTutorialData, SaveTutorialData and ResetTutorialData, so all of these
	/// must change together with the enum.
	/// </summary>
	public static System.Boolean[] tutorialEndList = new System.Boolean[11];
	/// <summary>
	/// Tutorial whose coroutine is running, or NONE when idle. Each Play coroutine sets it after
	/// its own guards and puts it back to NONE when it finishes or bails out after a declined intro
	/// or a wrong scene.
	/// </summary>
	public static MB_MENU_TUTORIAL_TYPE currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	/// <summary>
	/// Nation stamped onto the fake cards of the default building tutorial; its display name is
	/// also formatted into that tutorial's text.
	/// </summary>
	public static MB_NATION tutorialNationCode = MB_NATION.Philippines;
	public static MB_NATION tutorialUnmathedNationCode = MB_NATION.India;
	/// <summary>
	/// PlayBuildingSell, PlayBuildingPartsSell and PlayCharacterLevelUpBonus check this first and
	/// return at once, so they do not start on top of a running tutorial.
	/// </summary>
	public static System.Boolean isPlay {
		get {
			return currentTutorial != MB_MENU_TUTORIAL_TYPE.NONE;
		}
	}
	
	/// <summary>
	/// True while the tutorial's flag is still unset. A type whose integer value lies outside 0..10
	/// returns false instead of indexing past the array; for example, a value of 11 gives false.
	/// </summary>
	public static System.Boolean EnabledTutorial(MB_MENU_TUTORIAL_TYPE tutorialType) {
		if (0 <= (int)tutorialType && (int)tutorialType < 11) {
			return !tutorialEndList[(int)tutorialType];
		}
		return false;
	}

	public static System.Boolean CanPlay(MB_MENU_TUTORIAL_TYPE tutorialType) {
		return false;
	}

	/// <summary>
	/// Clears every flag in memory and on disk, so every tutorial in range reports enabled again.
	/// </summary>
	public static void ResetTutorial() {
		SetTutorial(false);
	}

	/// <summary>
	/// Writes the same value into every flag and then saves the whole array; passing true marks
	/// every tutorial finished.
	/// </summary>
	public static void SetTutorial(System.Boolean value) {
		for (int i = 0; i < tutorialEndList.Length; i++) {
			tutorialEndList[i] = value;
		}
		SaveTutorialData();
	}

	/// <summary>
	/// Reads the format SaveTutorialData writes: a count line, then for each entry an enum name
	/// line followed by a True/False line. Entries are matched by name, so their order in the file
	/// does not matter, and flags the file does not list keep their current values.
	/// </summary>
	public static void LoadTutorialData() {
		string path = UnityEngine.Application.persistentDataPath + "/menuTutoData.dat";
		// OpenOrCreate creates a missing file with length zero, so a first run takes the
		// empty-file branch below and leaves the flags unchanged.
		System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.Read);
		if (stream.Length <= 0L) {
			stream.Close();
			return;
		}
		System.IO.StreamReader reader = new System.IO.StreamReader(stream);
		try {
			// A count larger than the number of stored pairs makes ReadLine return null, and the
			// next Parse throws, which lands in the catch below.
			int count = int.Parse(reader.ReadLine());
			for (int i = 0; i < count; i++) {
				string typeName = reader.ReadLine();
				// Enum.Parse throws for a name the enum does not define, which also leads to the
				// catch.
				MB_MENU_TUTORIAL_TYPE type = (MB_MENU_TUTORIAL_TYPE)System.Enum.Parse(typeof(MB_MENU_TUTORIAL_TYPE), typeName);
				// An enum whose integer value is 11 or more throws IndexOutOfRangeException here,
				// which the catch also handles.
				tutorialEndList[(int)type] = bool.Parse(reader.ReadLine());
			}
			reader.Close();
			stream.Close();
		} catch {
			for (int i = 0; i < 11; i++) {
				tutorialEndList[i] = false;
			}
			reader.Close();
			stream.Close();
			SaveTutorialData();
		}
	}

	/// <summary>
	/// FileMode.Create truncates any old content. The file always gets exactly 11 pairs, and the
	/// booleans are written as "True"/"False", which bool.Parse in LoadTutorialData accepts.
	/// </summary>
	private static void SaveTutorialData() {
		string path = UnityEngine.Application.persistentDataPath + "/menuTutoData.dat";
		System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
		writer.WriteLine(11);
		for (int i = 0; i < 11; i++) {
			writer.WriteLine(((MB_MENU_TUTORIAL_TYPE)i).ToString());
			writer.WriteLine(tutorialEndList[i]);
		}
		writer.Close();
		stream.Close();
	}

	/// <summary>
	/// Writes an all-false file but leaves tutorialEndList untouched. Memory and disk therefore
	/// differ until the next load, and any later SaveTutorialData overwrites this file with the
	/// in-memory flags.
	/// </summary>
	public static void ResetTutorialData() {
		bool[] endList = new bool[11];
		for (int i = 0; i < 11; i++) {
			endList[i] = false;
		}
		string path = UnityEngine.Application.persistentDataPath + "/menuTutoData.dat";
		System.IO.FileStream stream = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.Write);
		System.IO.StreamWriter writer = new System.IO.StreamWriter(stream);
		writer.WriteLine(11);
		for (int i = 0; i < 11; i++) {
			writer.WriteLine(((MB_MENU_TUTORIAL_TYPE)i).ToString());
			writer.WriteLine(endList[i]);
		}
		writer.Close();
		stream.Close();
	}

	/// <summary>
	/// Pushes the scene, then yields one frame at a time until the scene manager reports it as
	/// current. It does nothing when that scene is already current, and it keeps waiting for as
	/// long as the scene never becomes current.
	/// </summary>
	private static System.Collections.IEnumerator AddScene(MB_SCENE scene) {
		if (MBSceneManager.Instance().GetCurrentScene() != scene) {
			MBSceneManager.Instance().AddScene(scene, null, false);
			while (MBSceneManager.Instance().GetCurrentScene() != scene) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Same wait pattern as AddScene, but switches through TopChangeScene instead of pushing.
	/// </summary>
	private static System.Collections.IEnumerator TopChangeScene(MB_SCENE scene) {
		if (MBSceneManager.Instance().GetCurrentScene() != scene) {
			MBSceneManager.Instance().TopChangeScene(scene, null);
			while (MBSceneManager.Instance().GetCurrentScene() != scene) {
				yield return null;
			}
		}
	}

	/// <summary>
	/// Records the current scene before popping and waits until the current scene is any other one;
	/// it does not check which scene ends up on top.
	/// </summary>
	private static System.Collections.IEnumerator PopScene() {
		MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene();
		MBSceneManager.Instance().PopScene(null);
		while (MBSceneManager.Instance().GetCurrentScene() == currentScene) {
			yield return null;
		}
	}

	/// <summary>
	/// Same as PopScene, using PopSceneToTop, and again done as soon as the current scene changes.
	/// </summary>
	private static System.Collections.IEnumerator PopSceneToTop() {
		MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene();
		MBSceneManager.Instance().PopSceneToTop(null);
		while (MBSceneManager.Instance().GetCurrentScene() == currentScene) {
			yield return null;
		}
	}

	/// <summary>
	/// A null layer ends at once. Otherwise the onClose callback set here is the only thing that
	/// ends the wait, so a popup that never raises onClose keeps the caller waiting.
	/// </summary>
	private static System.Collections.IEnumerator ClosePopup(MBPopupLayer popupLayer) {
		if (popupLayer == null) {
			yield break;
		}
		bool openedPopup = true;
		popupLayer.onClose = () => {
			openedPopup = false;
		};
		popupLayer.CloseStart();
		while (openedPopup) {
			yield return null;
		}
	}

	/// <summary>
	/// Waits the delay, then starts the main frame's fade-in and polls the flag its completion
	/// callback sets. Callers yield on this to resume only after the fade has finished.
	/// </summary>
	public static System.Collections.IEnumerator StartFadeIn(System.Single delay = 0) {
		yield return new UnityEngine.WaitForSeconds(delay);
		bool finished = false;
		System.Action onFinished = () => {
			finished = true;
		};
		MBGlobal.Instance().m_MainFrame.StartFadeIn(onFinished);
		while (!finished) {
			yield return null;
		}
	}

	/// <summary>
	/// Mirror of StartFadeIn for the fade-out, passing false as the fade's second argument.
	/// </summary>
	public static System.Collections.IEnumerator StartFadeOut(System.Single delay = 0) {
		yield return new UnityEngine.WaitForSeconds(delay);
		bool finished = false;
		System.Action onFinished = () => {
			finished = true;
		};
		MBGlobal.Instance().m_MainFrame.StartFadeOut(onFinished, false);
		while (!finished) {
			yield return null;
		}
	}

	/// <summary>
	/// Turns main-frame touch off for the wait and back on afterwards. If the coroutine is stopped
	/// before the wait ends, touch stays off.
	/// </summary>
	private static System.Collections.IEnumerator Sleep(System.Single seconds) {
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		yield return new UnityEngine.WaitForSeconds(seconds);
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
	}

	/// <summary>
	/// Tweens alpha over 2 seconds from 0 to 1 and reshapes the curve, so the alpha follows the
	/// curve values: full, near zero, full, near zero, full, near zero, full. With the 2-second
	/// duration the dips fall near 0.32 s, 1.0 s and 1.66 s, and the object ends fully visible.
	/// </summary>
	private static void BlinkObject(UnityEngine.GameObject obj) {
		if (obj == null) {
			return;
		}
		TweenAlpha tween = TweenAlpha.Begin(obj, 2f, 1f);
		tween.from = 0f;
		tween.tweenFactor = 0f;
		// Keys are removed from the last index down, so each removal leaves the lower indices
		// still valid.
		for (int i = tween.animationCurve.keys.Length - 1; i >= 0; i--) {
			tween.animationCurve.RemoveKey(i);
		}
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.16f, -0.02636188f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.34f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.4988067f, 0.001757622f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.68f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.8305489f, 1.192093e-07f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(1f, 1f, 0f, 0f));
		tween.PlayForward();
	}

	/// <summary>
	/// Same tween with an optional start delay, but the curve starts at 0 and alternates every 1/7
	/// of the run. This gives four peaks at about 0.29 s, 0.86 s, 1.43 s and 2.0 s after the delay,
	/// and it ends fully visible.
	/// </summary>
	private static void BlinkObjectFromZeroAlpha(UnityEngine.GameObject obj, System.Single delay = 0) {
		if (obj == null) {
			return;
		}
		TweenAlpha tween = TweenAlpha.Begin(obj, 2f, 1f);
		tween.delay = delay;
		tween.from = 0f;
		tween.tweenFactor = 0f;
		for (int i = tween.animationCurve.keys.Length - 1; i >= 0; i--) {
			tween.animationCurve.RemoveKey(i);
		}
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0f, 0f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.1428f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.2856f, 0f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.4284f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.5712f, 0f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.714f, 1f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(0.8568f, 0f, 0f, 0f));
		tween.animationCurve.AddKey(new UnityEngine.Keyframe(1f, 1f, 0f, 0f));
		tween.PlayForward();
	}

	/// <summary>
	/// Walks the player through the building card deck screen with fake cards, then chains straight
	/// into PlayBuildingGradeUp. It runs only when CanPlay allows BUILDING_DEFAULT or debug mode is
	/// on, and the scene must already be Scene021CardDeck.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingDefault(UnityEngine.MonoBehaviour behaviour, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_DEFAULT) && !isDebugMode) {
			yield break;
		}
		// Set before the delay, so isPlay is already true while the delay and the intro popup are
		// up.
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_DEFAULT;
		yield return new UnityEngine.WaitForSeconds(delay);
		bool enableTutorial = false;
		bool opendMessagePopup = true;
		MBBasicBtn2Popup messagePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_menu_tutorial_start_title, MBText.manage_building_ui_intro, true);
		messagePopup.m_onBtn0 = () => {
			enableTutorial = true;
		};
		// Declining marks index 0 and also index 8, the flag PlayBuildingGradeUp sets, and saves,
		// so the chained grade-up intro is treated as declined too.
		messagePopup.m_onBtn1 = () => {
			tutorialEndList[0] = true;
			tutorialEndList[8] = true;
			SaveTutorialData();
		};
		// Fires whichever button closed the popup; the choice is read afterwards from
		// enableTutorial.
		messagePopup.onClose = () => {
			opendMessagePopup = false;
		};
		messagePopup.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup.backgroundAlpha = 1f;
		messagePopup.PopupStart();
		while (opendMessagePopup) {
			yield return null;
		}
		if (!enableTutorial) {
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// On any other scene, onDone runs and the method exits without setting a flag, so the
		// tutorial stays enabled for a later attempt.
		Scene021CardDeck scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		yield return behaviour.StartCoroutine(Sleep(1f));
		// Copies the configured IDs, so adding fallback cards does not change MBTutorialData's
		// list.
		System.Collections.Generic.List<int> listFakeCards = new System.Collections.Generic.List<int>();
		for (int i = 0; i < MBTutorialData.listBuildingFakeCardID.Count; i++) {
			listFakeCards.Add(MBTutorialData.listBuildingFakeCardID[i]);
		}
		// With no configured IDs, three random LV_1 cards stand in and an error is logged.
		if (listFakeCards.Count <= 0) {
			listFakeCards.Add(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
			listFakeCards.Add(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
			listFakeCards.Add(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
			UnityEngine.Debug.LogError("MBTutorialData.GetBuildingFakeCardIDList() == null");
		}
		System.Collections.Generic.List<MBInfoCard> listFakeInfoCards = new System.Collections.Generic.List<MBInfoCard>();
		// A non-positive ID is swapped for a random LV_1 card; for example, IDs {0, 5, -1} become
		// random, card 5, random.
		for (int i = 0; i < listFakeCards.Count; i++) {
			MBInfoCard fakeCard = null;
			if (listFakeCards[i] <= 0) {
				fakeCard = new MBInfoCard(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
			} else {
				fakeCard = new MBInfoCard(listFakeCards[i]);
			}
			UnityEngine.Debug.Log(string.Format("Fake Building Card: {0}", listFakeCards[i]));
			// Each fake card gets a random price, the tutorial nation and slot index i, so the
			// cards fill slots 0, 1, 2 and so on in list order.
			fakeCard.SetRandomPrice();
			fakeCard.m_deckNation = (int)tutorialNationCode;
			fakeCard.m_deckNationSlotIndex = i;
			listFakeInfoCards.Add(fakeCard);
		}
		// Each tap on the tutorial popup raises onNext and bumps step. Every while (step < n)
		// waits for the nth tap, and the UI set up between two waits is the page shown for that
		// tap. Inserting a page means renumbering every later threshold.
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_ui_0, MBTutorialData.GetTextPopupHeight(MBTutorialData.UI_POS_TYPE.BOTTOM), true);
		while (step < 1) {
			yield return null;
		}
		// Switches to guide mode: it highlights the given screen point with a rectangle light, and
		// the finger pointer marks the place to tap.
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(797.6f, 99.95f), true, 0.75f, 0.4f);
		tutorialPopup.SetFingerPointOffset(MBTutorialData.GetFingerOffset(MBTutorialData.UI_POS_TYPE.DEFAULT));
		tutorialPopup.SetGuideLightRectangle();
		tutorialPopup.VisibleFingerPoint(true);
		tutorialPopup.SetText(string.Empty, -214, true);
		while (step < 2) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetText(string.Format(MBText.manage_building_ui_4, MBNationData.GetNationName(tutorialNationCode)), -404, true);
		// The 1-second Sleep blocks touch while the text page appears, before the next guide
		// target is set.
		yield return behaviour.StartCoroutine(Sleep(1f));
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-460.5f, -93.1f), true, 2.7f, 1.2f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.SetGuideLightRectangle();
		tutorialPopup.VisibleFingerPoint(false);
		while (step < 3) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_ui_11, -404, true);
		while (step < 4) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_ui_12, -404, true);
		while (step < 5) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_ui_13, -404, true);
		while (step < 6) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_ui_14, -404, true);
		while (step < 7) {
			yield return null;
		}
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(549.5f, 173.6f), true, 0.4f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 8) {
			yield return null;
		}
		// After the eighth tap the screen fades out and the tutorial popup is closed before the
		// deck view is used.
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		bool openBuildingDeck = true;
		while (openBuildingDeck) {
			yield return null;
		}
		// When the grade-up tutorial is not available, this tutorial shows its own end popup.
		// Otherwise it only fades back in, because PlayBuildingGradeUp follows at once.
		if (!EnabledTutorialBuildingGradeUp()) {
			opendMessagePopup = true;
			MBBasicBtn1Popup messagePopup2 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_menu_tutorial_end_title, MBText.popup_tutorial_end_desc_manage_building, true);
			messagePopup2.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
			messagePopup2.backgroundAlpha = 1f;
			messagePopup2.PopupStart();
			messagePopup2.onClose = () => {
				opendMessagePopup = false;
			};
			yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
			while (opendMessagePopup) {
				yield return null;
			}
		} else {
			yield return behaviour.StartCoroutine(StartFadeIn(0f));
		}
		// The flag is saved and currentTutorial is reset before chaining, so PlayBuildingGradeUp
		// begins with isPlay false.
		tutorialEndList[0] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
		// isPlayIntro false skips the grade-up Yes/No popup. Passing a null uiGradeUp is accepted
		// because PlayBuildingGradeUp takes the tab from the power-up popup before it first uses
		// it.
		yield return behaviour.StartCoroutine(PlayBuildingGradeUp(behaviour, null, 0f, null, false, false));
	}

	/// <summary>
	/// Demonstrates building level-up on a fake card inside the power-up popup's level tab, then
	/// restores the player's real selection. It runs only when CanPlay allows BUILDING_LEVELUP.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingLevelUp(UnityEngine.MonoBehaviour behaviour, MBInfoCard buildingInfo, System.Single delay = 0, System.Action onDone = null) {
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_LEVELUP)) {
			yield break;
		}
		// The card deck scene is pushed and awaited before currentTutorial is set and before the
		// scene check below.
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._021_CARD_DECK));
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_LEVELUP;
		yield return new UnityEngine.WaitForSeconds(delay);
		Scene021CardDeck scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		yield return new UnityEngine.WaitForSeconds(0.5f);
		// The power-up popup opens under the intro, and the fake data is later written into its
		// level-up tab.
		MBBuildingCardPowerUpPopup buildingPowerUpPopup = MBUIStateManager.Instance.PushBuildingCardPowerUp(buildingInfo, MBBuildingCardPowerUpPopup.BUILDINGTAB_TYPE.LEVEL_AND_GRADEUP, null);
		MBUIBuildingCardLevelUp uiLevelUp = buildingPowerUpPopup.tabBuildingLevelUp;
		bool enableTutorial = false;
		bool opendMessagePopup = true;
		MBBasicBtn2Popup messagePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_menu_tutorial_start_title, MBText.manage_building_reinforce_intro, true);
		messagePopup.m_onBtn0 = () => {
			enableTutorial = true;
		};
		messagePopup.m_onBtn1 = () => {
			tutorialEndList[1] = true;
			SaveTutorialData();
		};
		messagePopup.onClose = () => {
			opendMessagePopup = false;
		};
		// Clear removes the button's existing handlers. This callback ends the wait without
		// closing the intro, which stays up until the fake card is in place and CloseStart is
		// called below.
		EventDelegate.Callback onClickBtn0 = () => {
			enableTutorial = true;
			opendMessagePopup = false;
		};
		// The UIButton sits two levels above the label m_lBtn0, hence parent.parent.
		UIButton btn0 = messagePopup.m_lBtn0.gameObject.transform.parent.parent.GetComponent<UIButton>();
		btn0.onClick.Clear();
		EventDelegate.Add(btn0.onClick, onClickBtn0);
		messagePopup.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup.backgroundAlpha = 1f;
		messagePopup.PopupStart();
		yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
		while (opendMessagePopup) {
			yield return null;
		}
		if (!enableTutorial) {
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// The fake inventory is switched on and rebuilt, and the real main selection is kept so it
		// can be restored at the end.
		uiLevelUp.inventory.isFakeInventory = true;
		uiLevelUp.inventory.ResetInventory();
		MBInfoCard realBuildingInfo = uiLevelUp.m_cardMainSelection;
		MBInfoCard fakeBuildingInfo = new MBInfoCard(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
		fakeBuildingInfo.SetRandomPrice();
		uiLevelUp.SelectMainSelection(fakeBuildingInfo);
		// The intro closes only now, after the fake card has replaced the main selection behind
		// it.
		messagePopup.CloseStart();
		yield return new UnityEngine.WaitForSeconds(1f);
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetText(MBText.manage_building_reinforce_0, -214, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_reinforce_1, -214, true);
		while (step < 2) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_reinforce_3, -214, true);
		tutorialPopup.VisibleFingerPoint(false);
		while (step < 3) {
			yield return null;
		}
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-727.1f, -407.4f), true, 0.5f, 0.98f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.HideMessangeBox();
		tutorialPopup.SetGuideLightRectangle();
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 4) {
			yield return null;
		}
		// On the fourth tap the first inventory card becomes a material; an empty inventory skips
		// this silently.
		if (uiLevelUp.inventory.listCard.Count > 0) {
			uiLevelUp.m_cardSubSelections.Add(uiLevelUp.inventory.listCard[0]);
			uiLevelUp.SelectSubSelection();
		}
		// The scene's appear effect is stopped after each material selection.
		MBUIStateEffectAppear.GetAppear(scene.gameObject).Stop(true);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_reinforce_2a, -214, true);
		while (step < 5) {
			yield return null;
		}
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-532.8f, -407.4f), true, 0.5f, 0.98f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.HideMessangeBox();
		tutorialPopup.SetGuideLightRectangle();
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 6) {
			yield return null;
		}
		// The second material is added only when the inventory holds at least two cards.
		if (uiLevelUp.inventory.listCard.Count > 1) {
			uiLevelUp.m_cardSubSelections.Add(uiLevelUp.inventory.listCard[1]);
			uiLevelUp.SelectSubSelection();
		}
		MBUIStateEffectAppear.GetAppear(scene.gameObject).Stop(true);
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_reinforce_4, -404, true);
		while (step < 7) {
			yield return null;
		}
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(653.28f, -141.25f), true, 1.4f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.HideMessangeBox();
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 8) {
			yield return null;
		}
		// The exp is read before 10 is written, so the level-up effect animates from the old value
		// to 10; a fake card at 0 exp animates 0 to 10.
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		tutorialPopup = null;
		int expFrom = fakeBuildingInfo.m_nExp;
		fakeBuildingInfo.m_nExp = 10;
		yield return behaviour.StartCoroutine(uiLevelUp.CardLevelUPEffect(2, expFrom, null));
		// A fresh tutorial popup needs its own onNext, and step restarts at 0 for it.
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		step = 0;
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_reinforce_end, -404, true);
		while (step < 1) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		// The real selection, material list and real inventory are restored while the screen is
		// faded out, so the swap is not visible.
		uiLevelUp.SelectMainSelection(realBuildingInfo);
		uiLevelUp.m_cardSubSelections.Clear();
		uiLevelUp.SelectSubSelection();
		uiLevelUp.inventory.isFakeInventory = false;
		uiLevelUp.inventory.ResetInventory();
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		tutorialPopup = null;
		opendMessagePopup = true;
		MBBasicBtn1Popup messagePopup2 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_menu_tutorial_end_title, MBText.popup_tutorial_end_desc_building_levelup, true);
		messagePopup2.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup2.backgroundAlpha = 1f;
		messagePopup2.PopupStart();
		messagePopup2.onClose = () => {
			opendMessagePopup = false;
		};
		yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
		while (opendMessagePopup) {
			yield return null;
		}
		// The flag is set only after the end popup closes; declining sets it earlier from the No
		// button.
		tutorialEndList[1] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	/// <summary>
	/// Offers a guided grade-up for a given building card. The card must not be null,
	/// CanGradeUp(true) must pass, a material count above zero is needed, and the player must have
	/// at least 1000 gold. This method does not consult CanPlay, and it uses flag index 10.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingGradeUpChance(UnityEngine.MonoBehaviour behaviour, MBInfoCard buildingInfo, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (buildingInfo == null) {
			yield break;
		}
		if (!buildingInfo.CanGradeUp(true)) {
			yield break;
		}
		if (MBUtilBuilding.GetBuildingGradeUpSubCount(buildingInfo) == 0) {
			yield break;
		}
		if (MBUserInfo.Instance.nGold.Val < 1000) {
			yield break;
		}
		bool enableTutorial = false;
		bool opendMessagePopup = true;
		MBBasicBtn2Popup messagePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_eventqueue_building_gradeup_chance_title, MBText.popup_eventqueue_building_gradeup_chance_desc, true);
		messagePopup.m_onBtn0 = () => {
			enableTutorial = true;
		};
		messagePopup.m_onBtn1 = () => {
			tutorialEndList[10] = true;
			SaveTutorialData();
		};
		messagePopup.onClose = () => {
			opendMessagePopup = false;
		};
		while (opendMessagePopup) {
			yield return null;
		}
		if (!enableTutorial) {
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// currentTutorial is set only after the player accepts; a decline resets it to NONE
		// without having set it.
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP_FIRST;
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		// ObjBG.from is 1 while the card deck scene is added and returns to 0 before the fade-in.
		MBGlobal.Instance().m_MainFrame.ObjBG.from = 1f;
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._021_CARD_DECK));
		Scene021CardDeck scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// Opens the card's info from the sell popup, then triggers grade-up on the info popup if
		// one opened.
		if (MBBuildingCardSellPopup.currentPopup != null) {
			MBBuildingCardSellPopup.currentPopup.OpenBuildingInfo(buildingInfo);
			if (MBCardInfoPopupAdded.currentPopup != null) {
				MBCardInfoPopupAdded.currentPopup.OnBuildingGradeUp();
			}
		}
		yield return behaviour.StartCoroutine(Sleep(0.8f));
		MBGlobal.Instance().m_MainFrame.ObjBG.from = 0f;
		yield return behaviour.StartCoroutine(StartFadeIn(0f));
		// Locks the power-up popup's close button and waits for it to start closing or for a
		// roulette popup to appear.
		if (MBBuildingCardPowerUpPopup.currentPopup != null) {
			bool openedPowerUpPopup = true;
			bool openedRoulettePopup = false;
			MBBuildingCardPowerUpPopup.currentPopup.enableCloseButton = false;
			MBBuildingCardPowerUpPopup.currentPopup.onClosePreStart = () => {
				openedPowerUpPopup = false;
			};
			while (openedPowerUpPopup) {
				// The first time a roulette popup shows, its close button is locked, its close is
				// hooked and the loop breaks. If the power-up popup closes first,
				// openedRoulettePopup stays false and the roulette wait below is skipped.
				if (!openedRoulettePopup && MBRouletteCardPopup.currentPopup != null) {
					openedRoulettePopup = true;
					MBRouletteCardPopup.currentPopup.enableCloseButton = false;
					MBRouletteCardPopup.currentPopup.onClosePreStart = () => {
						openedRoulettePopup = false;
					};
					break;
				}
				yield return null;
			}
			while (openedRoulettePopup) {
				yield return null;
			}
			// After the roulette (or the power-up popup) closes, one scene is popped.
			yield return behaviour.StartCoroutine(PopScene());
		}
		// Only the in-memory flag is set here; it reaches the file with the next SaveTutorialData
		// call.
		tutorialEndList[10] = true;
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
		// Sets MBEventQueue's one-shot isSkipOnce_buildingArrangement flag after this run.
		MBEventQueue.isSkipOnce_buildingArrangement = true;
	}

	/// <summary>
	/// Mirrors the guards of PlayBuildingGradeUp but uses the stored flags instead of CanPlay. It
	/// is true only when neither BUILDING_GRADEUP nor BUILDING_GRADEUP_FIRST is finished, there are
	/// at least two LV_1 materials, and gold covers the grade-0 price.
	/// </summary>
	public static System.Boolean EnabledTutorialBuildingGradeUp() {
		if (!EnabledTutorial(MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP)) {
			return false;
		}
		if (!EnabledTutorial(MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP_FIRST)) {
			return false;
		}
		if (MBUtilBuilding.GetBuildingGradeUpSubCount(MB_CARD_GRADE.LV_1) < 2) {
			return false;
		}
		// For example, a price of 3000 with 2999 gold returns false, and 3000 gold passes.
		int gradeUpPrice = MBDesignData.GetBuildingGradeUp(0);
		if (MBUserInfo.Instance.nGold.Val < gradeUpPrice) {
			return false;
		}
		return true;
	}

	/// <summary>
	/// Guides one real building grade-up paid in gold, from the deck sort through the info popup to
	/// the evolution roulette. It sets flag 8 at the end. Its guards match
	/// EnabledTutorialBuildingGradeUp, with CanPlay used in place of the stored flags.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingGradeUp(UnityEngine.MonoBehaviour behaviour, MBUIBuildingCardGradeUp uiGradeUp, System.Single delay = 0, System.Action onDone = null, System.Boolean isPlayIntro = true, System.Boolean isDebugMode = false) {
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP) && !isDebugMode) {
			yield break;
		}
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP_FIRST)) {
			yield break;
		}
		if (MBUtilBuilding.GetBuildingGradeUpSubCount(MB_CARD_GRADE.LV_1) < 2) {
			yield break;
		}
		int gradeUpPrice = MBDesignData.GetBuildingGradeUp(0);
		if (MBUserInfo.Instance.nGold.Val < gradeUpPrice) {
			yield break;
		}
		// PlayBuildingDefault passes false here to skip this intro.
		if (isPlayIntro) {
			bool enableTutorial = false;
			bool opendMessagePopupTemp = true;
			MBBasicBtn2Popup messagePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_menu_tutorial_start_title, MBText.manage_building_evolution_intro, true);
			messagePopup.m_onBtn0 = () => {
				enableTutorial = true;
			};
			messagePopup.m_onBtn1 = () => {
				// Declining marks index 8 and saves.
				tutorialEndList[8] = true;
				SaveTutorialData();
			};
			messagePopup.onClose = () => {
				opendMessagePopupTemp = false;
			};
			messagePopup.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
			messagePopup.backgroundAlpha = 1f;
			messagePopup.PopupStart();
			while (opendMessagePopupTemp) {
				yield return null;
			}
			if (!enableTutorial) {
				currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
				yield break;
			}
		}
		// The sort index and its reverse setting are written before the deck opens, and again
		// before the sell popup's sort callback runs.
		MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = 1;
		MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[1] = 1;
		// The scene is pushed and awaited before currentTutorial is set.
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._021_CARD_DECK));
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_GRADEUP;
		yield return new UnityEngine.WaitForSeconds(delay);
		Scene021CardDeck scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		yield return behaviour.StartCoroutine(Sleep(1f));
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetText(MBText.tutorial_building_gradeup_1, -404, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-147.4f, -215.3f), true, 0.95f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		while (step < 2) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetEmptyText();
		if (MBBuildingCardSellPopup.currentPopup != null) {
			MBGlobal.Instance().SettingData.m_nCardDeckSortingIdx = 1;
			MBGlobal.Instance().SettingData.m_nCharacterDeckSortingReverse[1] = 1;
			// The callback first removes itself, so only the next sort change re-sorts the list by
			// grade for the tutorial and refreshes the scroll.
			MBBuildingCardSellPopup.currentPopup.inventory.onChangeSort = () => {
				MBBuildingCardSellPopup.currentPopup.inventory.onChangeSort = null;
				MBBuildingCardSellPopup.currentPopup.inventory.listCard.Sort(MBSort.CardSortByGradeForTutorial);
				MBBuildingCardSellPopup.currentPopup.inventory.RefreshScrollElement();
			};
		}
		yield return behaviour.StartCoroutine(Sleep(1f));
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-803.2f, 97.9f), true, 0.8f, 0.9f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		while (step < 3) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetEmptyText();
		// Opens the first card of the sorted list; indexing [0] requires the inventory to hold at
		// least one card.
		if (MBBuildingCardSellPopup.currentPopup != null) {
			MBInfoCard firstCard = MBBuildingCardSellPopup.currentPopup.inventory.listCard[0];
			MBBuildingCardSellPopup.currentPopup.OpenBuildingInfo(firstCard);
		}
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		yield return behaviour.StartCoroutine(Sleep(1f));
		// The info popup's appear effect is stopped while the text page shows, replayed for the
		// guide page, and stopped again afterwards.
		if (MBCardInfoPopupAdded.currentPopup != null && MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>() != null) {
			MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>().Stop();
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetText(MBText.tutorial_building_gradeup_2, -404, true);
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		while (step < 4) {
			yield return null;
		}
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-342.9f, -294.1f), true, 1.25f, 0.45f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		if (MBCardInfoPopupAdded.currentPopup != null && MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>() != null) {
			MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>().Play();
		}
		while (step < 5) {
			yield return null;
		}
		if (MBCardInfoPopupAdded.currentPopup != null && MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>() != null) {
			MBCardInfoPopupAdded.currentPopup.GetComponent<MBUIStateEffectAppear>().Stop();
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetTypeBackgroundAlpha(0.8f);
		// Grade-up on the info popup is expected to open MBBuildingCardPowerUpPopup.
		if (MBCardInfoPopupAdded.currentPopup != null) {
			MBCardInfoPopupAdded.currentPopup.OnBuildingGradeUp();
		}
		// If no power-up popup opened, the run ends with onDone and without setting flag 8.
		if (MBBuildingCardPowerUpPopup.currentPopup == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// The grade-up tab of the open power-up popup replaces the uiGradeUp parameter.
		uiGradeUp = MBBuildingCardPowerUpPopup.currentPopup.tabBuildingGradeUp;
		if (MBBuildingCardPowerUpPopup.currentPopup != null && MBBuildingCardPowerUpPopup.currentPopup.GetComponent<MBUIStateEffectAppear>() != null) {
			MBBuildingCardPowerUpPopup.currentPopup.GetComponent<MBUIStateEffectAppear>().Stop();
		}
		yield return behaviour.StartCoroutine(Sleep(1f));
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetText(MBText.manage_building_evolution_0, -214, true);
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		while (step < 6) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_evolution_2, -214, true);
		while (step < 7) {
			yield return null;
		}
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-727.1f, -407.4f), true, 0.64f, 0.98f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.SetEmptyText();
		while (step < 8) {
			yield return null;
		}
		// After the eighth tap the first inventory card, if any, is added as material.
		if (uiGradeUp.inventory.listCard.Count > 0) {
			uiGradeUp.m_cardSubSelections.Add(uiGradeUp.inventory.listCard[0]);
		}
		uiGradeUp.SelectSubSelection();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		tutorialPopup.SetText(MBText.manage_building_evolution_3, -404, true);
		while (step < 9) {
			yield return null;
		}
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(652.7f, -146.25f), true, 1.5f, 0.5f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		tutorialPopup.SetEmptyText();
		while (step < 10) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		// Touch is blocked both on the main frame and globally while the evolution request and
		// roulette run.
		uiGradeUp.inventory.ResetInventory();
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		MBMainFrame.disabledGlobalTouch = true;
		bool finishedRoulette = false;
		System.Action onFinishedRoulette = () => {
			finishedRoulette = true;
		};
		// The gold price is computed from the current main card and its materials.
		int price = uiGradeUp.m_cardMainSelection.GetGrowthUPPrice(uiGradeUp.m_cardSubSelections);
		// The request coroutine is awaited and then the roulette callback flag is polled, so the
		// run continues only after both have finished.
		yield return behaviour.StartCoroutine(uiGradeUp.StartRequestCardEvolution(MB_SHOP_TYPE_PRICE.GOLD, price, null, onFinishedRoulette));
		while (!finishedRoulette) {
			yield return null;
		}
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetTypeBackgroundAlpha(0f);
		tutorialPopup.SetText(MBText.manage_building_evolution_end, -421, true);
		// Touch is restored only once the roulette has finished and the end text is shown.
		MBMainFrame.disabledGlobalTouch = false;
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		while (step < 11) {
			yield return null;
		}
		tutorialPopup.SetText(MBText.manage_building_evolution_end2, -421, true);
		while (step < 12) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		// Closes every popup on the UI stack, top first, before the end message, so the end popup
		// is the only popup open. A top that is not a popup (ClosePopup cannot close it) ends the
		// loop.
		while (MBUIStateManager.Instance.m_sSceneState.Count > 0 && (MBUIStateManager.Instance.m_sSceneState.Peek() as MBPopupLayer) != null) {
			yield return behaviour.StartCoroutine(ClosePopup(MBUIStateManager.Instance.m_sSceneState.Peek() as MBPopupLayer));
		}
		// The end popup appears after the fade-out and the popup cleanup above, and the fade-in
		// reveals it.
		bool opendMessagePopup = true;
		MBBasicBtn1Popup messagePopup2 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_menu_tutorial_end_title, MBText.popup_tutorial_end_desc_building_gradeup, true);
		messagePopup2.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup2.backgroundAlpha = 1f;
		messagePopup2.PopupStart();
		messagePopup2.onClose = () => {
			opendMessagePopup = false;
		};
		yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
		while (opendMessagePopup) {
			yield return null;
		}
		tutorialEndList[8] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	/// <summary>
	/// Demonstrates rolling a building skill on a fake one-slot card in the skill tab, using a
	/// scripted skill-picker animation, then restores the real card. It runs only when CanPlay
	/// allows BUILDING_SKILLUP or debug mode is on, and the scene must be Scene021CardDeck.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingSkillUp(UnityEngine.MonoBehaviour behaviour, MBUIBuildingCardSkillList uiSkillUp, System.Single delay = 0, System.Action onInit = null, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_SKILLUP) && !isDebugMode) {
			yield break;
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_SKILLUP;
		yield return new UnityEngine.WaitForSeconds(delay);
		Scene021CardDeck scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		yield return new UnityEngine.WaitForSeconds(0.5f);
		bool enableTutorial = false;
		bool opendMessagePopup = true;
		MBBasicBtn2Popup messagePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_menu_tutorial_start_title, MBText.manage_building_skill_intro, true);
		messagePopup.m_onBtn0 = () => {
			enableTutorial = true;
		};
		messagePopup.m_onBtn1 = () => {
			tutorialEndList[2] = true;
			SaveTutorialData();
		};
		messagePopup.onClose = () => {
			opendMessagePopup = false;
		};
		EventDelegate.Callback onClickBtn0 = () => {
			enableTutorial = true;
			opendMessagePopup = false;
		};
		// As in the level-up tutorial, the Yes button's handlers are replaced so the intro stays
		// open until the fake card is selected.
		UIButton btn0 = messagePopup.m_lBtn0.gameObject.transform.parent.parent.GetComponent<UIButton>();
		btn0.onClick.Clear();
		EventDelegate.Add(btn0.onClick, onClickBtn0);
		messagePopup.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup.backgroundAlpha = 1f;
		messagePopup.PopupStart();
		yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
		while (opendMessagePopup) {
			yield return null;
		}
		if (!enableTutorial) {
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		uiSkillUp.inventory.isFakeInventory = true;
		uiSkillUp.inventory.ResetInventory();
		MBInfoCard realBuildingInfo = uiSkillUp.m_cardMainSelection;
		MBInfoCard fakeBuildingInfo = new MBInfoCard(MBCard.GetRandomCard(MB_CARD_GRADE.LV_1, false, MB_NATION.NULL).m_nId);
		fakeBuildingInfo.SetRandomPrice();
		// The fake card gets one slot, which is also passed to the skill picker below.
		fakeBuildingInfo.m_nSlotNum = 1;
		uiSkillUp.SelectMainSelection(fakeBuildingInfo);
		messagePopup.CloseStart();
		yield return new UnityEngine.WaitForSeconds(1f);
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_building_skill_0, -400, true);
		// The text shows for 2.5 seconds with touch blocked before the spotlight appears.
		yield return behaviour.StartCoroutine(Sleep(2.5f));
		tutorialPopup.ShowSpotlight(new UnityEngine.Vector3(-14.7f, 233.99f), new UnityEngine.Vector3(1.1f, 1.1f), false, false);
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		// Touch is off during the spotlight blink, so that page cannot be tapped past early.
		yield return behaviour.StartCoroutine(tutorialPopup.BlinkSpotlight(behaviour, 0));
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.ClearSpotlight();
		tutorialPopup.SetText(MBText.manage_building_skill_1, -400, true);
		yield return behaviour.StartCoroutine(Sleep(1.1f));
		tutorialPopup.ShowSpotlight(new UnityEngine.Vector3(134.3f, -146.25f), new UnityEngine.Vector3(3.1f, 0.7f), 0.2f);
		while (step < 2) {
			yield return null;
		}
		tutorialPopup.ClearSpotlight();
		tutorialPopup.SetText(MBText.manage_building_skill_2, -400, true);
		yield return behaviour.StartCoroutine(Sleep(1.1f));
		tutorialPopup.ShowSpotlight(new UnityEngine.Vector3(652.7f, -146.25f), new UnityEngine.Vector3(3.1f, 0.7f), 0.2f);
		while (step < 3) {
			yield return null;
		}
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.ClearSpotlight();
		tutorialPopup.SetText(MBText.manage_building_skill_4, -400, true);
		while (step < 4) {
			yield return null;
		}
		tutorialPopup.SetEmptyText();
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(134.3f, -146.25f), true, 1.7f, 0.5f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.m_objFingerPoint.SetActive(true);
		while (step < 5) {
			yield return null;
		}
		// The close is started but not awaited, so the picker animation begins while the popup is
		// still closing.
		behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		tutorialPopup = null;
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		{
			// The reel pool is "skill_" plus the integer of every enum value from DICE_CONTROL up
			// to 15.
			System.Collections.Generic.List<string> strRandoms = new System.Collections.Generic.List<string>();
			for (MB_CARD_SKILL skill = MB_CARD_SKILL.DICE_CONTROL; (int)skill < 16; skill++) {
				strRandoms.Add("skill_" + (int)skill);
			}
			System.Collections.Generic.List<string> strTextRandoms = new System.Collections.Generic.List<string>();
			// Level reel faces "1" through "9".
			for (int i = 1; i < 10; i++) {
				strTextRandoms.Add(i.ToString());
			}
			System.Collections.Generic.List<string> strResults = new System.Collections.Generic.List<string>();
			int nSkillNumber = 0;
			// The results hold the main card's current skills and levels, followed by the scripted
			// "skill_1" at level "1"; a card with no skills gives results ["skill_1"] and levels
			// ["1"].
			if (uiSkillUp.m_cardMainSelection != null) {
				nSkillNumber = uiSkillUp.m_cardMainSelection.GetSkillNumber();
			}
			for (int i = 0; i < nSkillNumber; i++) {
				strResults.Add("skill_" + uiSkillUp.m_cardMainSelection.m_cardSkill[i].m_nSkill.ToString());
			}
			System.Collections.Generic.List<string> strTextResults = new System.Collections.Generic.List<string>();
			for (int i = 0; i < nSkillNumber; i++) {
				strTextResults.Add(uiSkillUp.m_cardMainSelection.m_cardSkill[i].m_nLv.ToString());
			}
			nSkillNumber = 1;
			strResults.Add("skill_" + 1);
			strTextResults.Add("1");
			bool finishedAni = false;
			MBGlobal.Instance().m_MainFrame.EnableTouch(false);
			// When the animation ends, touch is restored, the fake card's first skill is set to
			// skill 1 at level 1, and the main selection is reselected to refresh the view.
			uiSkillUp.m_objSkillPicker.StartAni(uiSkillUp.m_cardMainSelection.m_nSlotNum, strRandoms, strResults, strTextRandoms, strTextResults, () => {
				MBGlobal.Instance().m_MainFrame.EnableTouch(true);
				fakeBuildingInfo.m_cardSkill[0].m_nSkill = 1;
				fakeBuildingInfo.m_cardSkill[0].m_nLv = 1;
				uiSkillUp.SelectMainSelection(uiSkillUp.m_cardMainSelection);
				finishedAni = true;
			});
			while (!finishedAni) {
				yield return null;
			}
		}
		// A 1-second pause follows before touch is enabled and the end page opens.
		yield return new UnityEngine.WaitForSeconds(1f);
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		step = 0;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.ShowSpotlight(new UnityEngine.Vector3(-12.4f, 236.28f), new UnityEngine.Vector3(1f, 1f), 0.2f);
		tutorialPopup.SetText(MBText.manage_building_skill_end, -400, false);
		while (step < 1) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		// The real card and real inventory are restored while the screen is faded out.
		uiSkillUp.SelectMainSelection(realBuildingInfo);
		uiSkillUp.inventory.isFakeInventory = false;
		uiSkillUp.inventory.ResetInventory();
		opendMessagePopup = true;
		MBBasicBtn1Popup messagePopup2 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_menu_tutorial_end_title, MBText.popup_tutorial_end_desc_building_skillup, true);
		messagePopup2.backgroundAlphaType = MBPopupLayer.BackgroundAlphaType.Custom;
		messagePopup2.backgroundAlpha = 1f;
		messagePopup2.PopupStart();
		messagePopup2.onClose = () => {
			opendMessagePopup = false;
		};
		yield return behaviour.StartCoroutine(StartFadeIn(0.5f));
		while (opendMessagePopup) {
			yield return null;
		}
		tutorialEndList[2] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	/// <summary>
	/// When the card slots are full, guides the player from the current scene to the deck and
	/// through selling building cards. The sell button stays hidden until needCount cards are
	/// selected. It sets flag 3.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingSell(UnityEngine.MonoBehaviour behaviour, System.Int32 needCount = 1, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (isPlay) {
			yield break;
		}
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_SELL) && !isDebugMode) {
			yield break;
		}
		// It runs only when the card count has reached the slot number; for example, 29 cards in
		// 30 slots returns, and 30 in 30 runs.
		if (MBUserInfo.Instance.listCard.Count < MBUserInfo.Instance.m_nCardSlotNumber && !isDebugMode) {
			yield break;
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDING_SELL;
		yield return new UnityEngine.WaitForSeconds(delay);
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		MBMainFrame.disabledGlobalTouch = true;
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		// The one-shot skip flag is set before the scene pop it is meant to affect.
		MBEventQueue.isSkipOnce_buildingArrangement = true;
		yield return behaviour.StartCoroutine(PopScene());
		MBMainFrame.disabledGlobalTouch = false;
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		int step = 0;
		bool openedTutorialPopup = true;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetText(MBText.manage_full_cardslot_0, -214, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(-706f, -444.2f), true, 0.5f, 0.5f);
		tutorialPopup.SetText(string.Empty, -214, true);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, 104.5f));
		tutorialPopup.SetFingerRotatationOffset(-39.23001f);
		while (step < 2) {
			yield return null;
		}
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		MBMainFrame.disabledGlobalTouch = true;
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		// ObjBG.from is 1 while the deck scene is added and returns to 0 afterwards.
		MBGlobal.Instance().m_MainFrame.ObjBG.from = 1f;
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._021_CARD_DECK));
		MBGlobal.Instance().m_MainFrame.ObjBG.from = 0f;
		yield return behaviour.StartCoroutine(Sleep(1f));
		MBMainFrame.disabledGlobalTouch = false;
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		step = 0;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(797.7f, -193.3f), true, 0.85f, 0.35f);
		tutorialPopup.SetText(string.Empty, -214, true);
		while (step < 1) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		yield return behaviour.StartCoroutine(ClosePopup(tutorialPopup));
		// Opens the sell popup for reserved building cards with its close button locked; the empty
		// onClose handler does nothing on close.
		MBBuildingCardSellPopup sellPopup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingCardReserved, false, true, 0, true);
		sellPopup.enableCloseButton = false;
		sellPopup.onClose = () => {
		};
		yield return behaviour.StartCoroutine(StartFadeIn(1.2f));
		yield return behaviour.StartCoroutine(Sleep(1f));
		step = 0;
		openedTutorialPopup = true;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_full_cardslot_3, -214, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.SetText(string.Empty, -214, true);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(771.7f, -471.3f), true, 1.1f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(-195.8f, 166.2f));
		tutorialPopup.SetFingerRotatationOffset(48.5f);
		tutorialPopup.SetFingerFlip(true);
		while (step < 2) {
			yield return null;
		}
		// After the second tap the inventory is switched into sell mode.
		sellPopup.inventory.OnToggleModeSell();
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_full_cardslot_5, -214, true);
		while (step < 3) {
			yield return null;
		}
		// The onClose set on this popup clears openedTutorialPopup, which ends this wait.
		openedTutorialPopup = true;
		tutorialPopup.CloseStart();
		while (openedTutorialPopup) {
			yield return null;
		}
		// OK and Cancel are hidden and Cancel is disabled, so the player cannot leave sell mode.
		sellPopup.inventory.enableButtonSellCancel = false;
		if (sellPopup.inventory.buttonSellOk != null) {
			sellPopup.inventory.buttonSellOk.gameObject.SetActive(false);
		}
		if (sellPopup.inventory.buttonSellCancel != null) {
			sellPopup.inventory.buttonSellCancel.gameObject.SetActive(false);
		}
		bool clickedSellbutton = false;
		// EventDelegate.Set replaces OK's handlers with the flag setter, so the tap only ends the
		// wait; the sale itself runs through PlaySell below.
		if (sellPopup.inventory.buttonSellOk != null) {
			EventDelegate.Callback onClickSell = () => {
				clickedSellbutton = true;
			};
			EventDelegate.Set(sellPopup.inventory.buttonSellOk.onClick, onClickSell);
		}
		// Each frame OK is shown once the selection reaches needCount and hidden below it; with
		// needCount 1, OK is hidden at 0 cards and shown at 1.
		while (!clickedSellbutton) {
			if (needCount <= sellPopup.inventory.m_cardSubSelections.Count) {
				if (sellPopup.inventory.buttonSellOk != null && !sellPopup.inventory.buttonSellOk.gameObject.activeSelf) {
					sellPopup.inventory.buttonSellOk.gameObject.SetActive(true);
				}
			} else if (sellPopup.inventory.buttonSellOk != null && sellPopup.inventory.buttonSellOk.gameObject.activeSelf) {
				sellPopup.inventory.buttonSellOk.gameObject.SetActive(false);
			}
			yield return null;
		}
		yield return behaviour.StartCoroutine(sellPopup.inventory.PlaySell());
		step = 0;
		openedTutorialPopup = true;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_full_cardslot_7, -214, true);
		while (step < 1) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(StartFadeOut(0f));
		tutorialEndList[3] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	/// <summary>
	/// When the parts slots are full, guides the player through selling at least three building
	/// parts in a locked sell popup, then closes it and sets flag 9.
	/// </summary>
	public static System.Collections.IEnumerator PlayBuildingPartsSell(UnityEngine.MonoBehaviour behaviour, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (isPlay) {
			yield break;
		}
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDINGPARTS_SELL) && !isDebugMode) {
			yield break;
		}
		// It runs only when the parts count has reached the parts slot number, unless debug mode
		// is on.
		if (MBUserInfo.Instance.listBuildingParts.Count < MBUserInfo.Instance.m_nBuildingPartsSlotNumber && !isDebugMode) {
			yield break;
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.BUILDINGPARTS_SELL;
		yield return new UnityEngine.WaitForSeconds(delay);
		int step = 0;
		bool openedTutorialPopup = true;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetText(MBText.manage_full_partsslot_0, -214, true);
		while (step < 1) {
			yield return null;
		}
		// Touch stays off from here until one second after the sell popup opens.
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.CloseStart();
		while (openedTutorialPopup) {
			yield return null;
		}
		bool sellPopupOpened = true;
		MBBuildingCardSellPopup sellPopup = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingParts, false, true, 0, true);
		sellPopup.enableCloseButton = false;
		sellPopup.onClose = () => {
			sellPopupOpened = false;
		};
		yield return new UnityEngine.WaitForSeconds(1f);
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		step = 0;
		openedTutorialPopup = true;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(771.7f, -471.3f), true, 1.1f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetText(MBText.manage_full_partsslot_3, -214, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.HideMessangeBox();
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 2) {
			yield return null;
		}
		sellPopup.inventory.OnToggleModeSell();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_full_partsslot_5, -214, true);
		while (step < 3) {
			yield return null;
		}
		openedTutorialPopup = true;
		tutorialPopup.CloseStart();
		while (openedTutorialPopup) {
			yield return null;
		}
		sellPopup.inventory.enableButtonSellCancel = false;
		if (sellPopup.inventory.buttonSellOk != null) {
			sellPopup.inventory.buttonSellOk.gameObject.SetActive(false);
		}
		if (sellPopup.inventory.buttonSellCancel != null) {
			sellPopup.inventory.buttonSellCancel.gameObject.SetActive(false);
		}
		// OK appears only after at least three parts are selected; the tutorial pages that follow
		// then lead to PlaySell.
		while (sellPopup.inventory.m_cardSubSelections.Count < 3) {
			yield return null;
		}
		if (sellPopup.inventory.buttonSellOk != null) {
			sellPopup.inventory.buttonSellOk.gameObject.SetActive(true);
		}
		step = 0;
		openedTutorialPopup = true;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(771.7f, -471.3f), true, 1.1f, 0.4f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetText(MBText.manage_full_partsslot_6, -214, true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.HideMessangeBox();
		tutorialPopup.VisibleFingerPoint(true);
		while (step < 2) {
			yield return null;
		}
		openedTutorialPopup = true;
		tutorialPopup.CloseStart();
		while (openedTutorialPopup) {
			yield return null;
		}
		yield return behaviour.StartCoroutine(sellPopup.inventory.PlaySell());
		step = 0;
		openedTutorialPopup = true;
		tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.onClose = () => {
			openedTutorialPopup = false;
		};
		tutorialPopup.SetText(MBText.manage_full_partsslot_7, -214, true);
		while (step < 1) {
			yield return null;
		}
		openedTutorialPopup = true;
		tutorialPopup.CloseStart();
		while (openedTutorialPopup) {
			yield return null;
		}
		// The close button is unlocked just before the popup is closed, and the run waits for its
		// onClose.
		sellPopup.enableCloseButton = true;
		sellPopup.CloseStart();
		while (sellPopupOpened) {
			yield return null;
		}
		tutorialEndList[9] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	public static System.Collections.IEnumerator PlayCharacterLevelUp(UnityEngine.MonoBehaviour behaviour, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		yield return null;
	}

	public static System.Collections.IEnumerator PlayCharacterGradeUp(UnityEngine.MonoBehaviour behaviour, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		yield return null;
	}

	/// <summary>
	/// Explains the level-up bonus once a character is at max level, in the character manage scene.
	/// It sets flag 5.
	/// </summary>
	public static System.Collections.IEnumerator PlayCharacterLevelUpBonus(UnityEngine.MonoBehaviour behaviour, MBInfoCharacterData infoCharacterData, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (isPlay) {
			yield break;
		}
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.CHARACTER_LEVELUP_BONUS) && !isDebugMode) {
			yield break;
		}
		// The scene is added before the data checks, so a null or non-max character still leaves
		// this scene open when the method returns.
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._100_CHARACTER_MANAGE));
		if (infoCharacterData == null) {
			yield break;
		}
		if (!infoCharacterData.IsLevelMax && !isDebugMode) {
			yield break;
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.CHARACTER_LEVELUP_BONUS;
		yield return new UnityEngine.WaitForSeconds(delay);
		Scene100CharacterManageNew scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene100CharacterManageNew;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		// In debug mode, tab 1 is selected before the pages start.
		if (isDebugMode) {
			scene.SetTab(1, null);
		}
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_character_bouns_0, -400, true);
		yield return behaviour.StartCoroutine(Sleep(2f));
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(697.1f, -146.25f), true, 1.4f, 0.45f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.VisibleFingerPoint(false);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetText(MBText.manage_character_bouns_1, -400, true);
		while (step < 2) {
			yield return null;
		}
		// The popup's close is started but not awaited before the flag is saved.
		tutorialPopup.CloseStart();
		tutorialEndList[5] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}

	/// <summary>
	/// Explains the dice level-up bonus for the dice in use once it is at max level. It sets flag
	/// 7, and unlike the character version it does not check isPlay.
	/// </summary>
	public static System.Collections.IEnumerator PlayDiceLevelUpBonus(UnityEngine.MonoBehaviour behaviour, MBInfoDiceData infoDiceData, System.Single delay = 0, System.Action onDone = null, System.Boolean isDebugMode = false) {
		if (!CanPlay(MB_MENU_TUTORIAL_TYPE.DICE_LEVELUP_BONUS) && !isDebugMode) {
			yield break;
		}
		yield return behaviour.StartCoroutine(AddScene(MB_SCENE._200_DICE_MANAGE));
		if (infoDiceData == null) {
			yield break;
		}
		// The given dice must be the one currently in use, compared with != against usingDice.
		if (infoDiceData != MBUserInfo.Instance.usingDice) {
			yield break;
		}
		if (!infoDiceData.IsLevelMax && !isDebugMode) {
			yield break;
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.DICE_LEVELUP_BONUS;
		yield return new UnityEngine.WaitForSeconds(delay);
		Scene200DiceManage scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene200DiceManage;
		if (scene == null) {
			if (onDone != null) {
				onDone();
			}
			currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
			yield break;
		}
		int step = 0;
		MBTutorialPopup tutorialPopup = MBUIStateManager.Instance.PushTutorialPopup();
		tutorialPopup.SetNormal();
		tutorialPopup.SetMessengerFlip(true);
		tutorialPopup.onNext = () => {
			step++;
		};
		tutorialPopup.SetMessengerFlip(false);
		tutorialPopup.SetNormal();
		tutorialPopup.SetText(MBText.manage_dice_bouns_0, -400, true);
		// The first page stays up for 4 seconds with touch blocked before the guide target is set.
		yield return behaviour.StartCoroutine(Sleep(4f));
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);
		tutorialPopup.SetType(MBTutorialPopup.PopupType.Guide, new UnityEngine.Vector3(697.1f, -146.25f), true, 1.4f, 0.45f);
		tutorialPopup.SetFingerPointOffset(new UnityEngine.Vector2(51.3f, -10.78f));
		tutorialPopup.VisibleFingerPoint(false);
		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
		while (step < 1) {
			yield return null;
		}
		tutorialPopup.VisibleFingerPoint(false);
		tutorialPopup.SetText(MBText.manage_dice_bouns_1, -400, true);
		while (step < 2) {
			yield return null;
		}
		tutorialPopup.CloseStart();
		tutorialEndList[7] = true;
		SaveTutorialData();
		if (onDone != null) {
			onDone();
		}
		currentTutorial = MB_MENU_TUTORIAL_TYPE.NONE;
	}
}
