/*
 * Plays the reward presentation that follows a game result, one popup per pending event-queue tag.
 * PlayGameResultEventQueue refreshes the building and character inventories and receives mail,
 * then counts tags on the using character, the cards and the building parts. If any are found, it
 * pushes this popup and runs PlayInGameEventQueue, which shows each building-part unit and then
 * each parts-complete card, waiting for each popup to close. Close-all, from the button or from
 * the idle countdown in Update, sets isFastPlayMode and raises Time.timeScale. The loop then
 * breaks and hands the remaining tags to PlayFastSkipMainMenuEventQueue, which cycles three
 * reusable card popups. The counters, the timers and the isPlay flag are shared between these
 * coroutines and Update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class MBEventQueueInfoPopup : MBPopupLayer
{
	public static readonly List<MB_SHOP_TYPE_ITEM> listShopTypeForMailEventQueue = new List<MB_SHOP_TYPE_ITEM>() 
	{
		MB_SHOP_TYPE_ITEM.BUILDING_CARD
		, MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_1
		, MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_2
		, MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_3
		, MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS
		, MB_SHOP_TYPE_ITEM.BUILDING_PARTS
		};

	public enum Key
	{
		ClickedBtn
	}

	public enum TYPE_BUTTON
	{
		none,
		sell,
		change,
		up,
		upsell
	}

	public GameObject objCloseAllButton;

	public UILabel labelPageInfo;
	public GameObject objPageInfoRoot;

	/// <summary>
	/// number counts the steps shown so far and is incremented by onEventQueueStep; totalNumber is
	/// the tag count taken at the start of a run. The hide handlers and the fast-mode sampling both
	/// compare these two values.
	/// </summary>
	private int number = 0;
	private int totalNumber = 0;

	public static string StateName = MBResConst.UI_POPUP_PATH + "Popup_Number_Added";

	/// <summary>
	/// Each instance is appended in OnEnable and removed in OnDisable, so currentPopup is the most
	/// recently enabled instance that is still active, or null when there is none.
	/// </summary>
	public static List<MBEventQueueInfoPopup> listPopup = new List<MBEventQueueInfoPopup>();
	public static MBEventQueueInfoPopup currentPopup
	{
		get
		{
			if (listPopup != null && 0 < listPopup.Count)
			{
				return listPopup[listPopup.Count - 1];
			}
			return null;
		}
	}

	void OnEnable()
	{
		// These are static events, so the matching unsubscribes in OnDisable are what stop a
		// disabled instance from still receiving them and being kept alive by them.
		MBPopupLayer.onCloseStartEvent += MBPopupLayer_onCloseStartEvent;
		MBPopupLayer.onHideStartEvent += MBPopupLayer_onHideStartEvent;
		listPopup.Add(this);
	}

	void OnDisable()
	{
		MBPopupLayer.onCloseStartEvent -= MBPopupLayer_onCloseStartEvent;
		MBPopupLayer.onHideStartEvent -= MBPopupLayer_onHideStartEvent;
		listPopup.Remove(this);
	}

	/// <summary>
	/// Fires when any popup starts closing, not only this one, because the argument is ignored. The
	/// page info is hidden only once the step counter has reached the total; at the start of a run
	/// both are 0, so it hides at once.
	/// </summary>
	private void MBPopupLayer_onCloseStartEvent (MBPopupLayer popup)
	{
		if (number == totalNumber)
		{
			HidePageInfoRoot();
		}
	}

	void MBPopupLayer_onHideStartEvent (MBPopupLayer obj)
	{
		if (number == totalNumber)
		{
			HidePageInfoRoot();
		}
	}

	void HidePageInfoRoot ()
	{
		if (objPageInfoRoot != null)
		{
			// Plays every tweener on the root in reverse, animating it back to its start state
			// instead of deactivating it.
			UITweener[] listTweener = objPageInfoRoot.GetComponents<UITweener>();
			foreach (UITweener tweener in listTweener)
			{
				tweener.PlayReverse();
			}
		}
	}

	public void SetPage(int number, int totalNumber)
	{
		this.number = number;
		this.totalNumber = totalNumber;
		UpdatePage();
	}

	/// <summary>
	/// Only deactivates the page label; the counter values are not written into it.
	/// </summary>
	public void UpdatePage ()
	{
		labelPageInfo.gameObject.SetActive(false);
	}

	public void OnClickNextStep ()
	{
		if (!isLockCloseChildrenPopup)
		{
			StartCoroutine(CloseChildrenPopup());
		}
	}

	/// <summary>
	/// Set while the top popup is closing and for 0.5 s after, so a quick second tap cannot close
	/// the next popup as well. The wait uses scaled time.
	/// </summary>
	private bool isLockCloseChildrenPopup = false;
	System.Collections.IEnumerator CloseChildrenPopup()
	{
		if (isLockCloseChildrenPopup)
		{
			yield break;
		}

		isLockCloseChildrenPopup = true;
		// Closing the top popup lets a pending WaitForClose in PlayInGameEventQueue resume when
		// that popup is the card being shown.
		yield return StartCoroutine(MBPopupLayer.ClosePopup(MBPopupLayer.GetTopPopup()));
		yield return new WaitForSeconds(0.5f);
		isLockCloseChildrenPopup = false;

	}

	public bool isFastPlayMode = false;

	/// <summary>
	/// Per-popup display time in fast mode, copied into each reusable card popup.
	/// </summary>
	public float popupDuration = 0f;
	/// <summary>
	/// Wait before each normal step; every run resets it to 0.
	/// </summary>
	public float intervalEventQueue = 0f;
	/// <summary>
	/// Extra time each fast-mode card stays up before it starts hiding.
	/// </summary>
	public float mainMenuPopupCloseDelay = 0f;

	/// <summary>
	/// Idle seconds before close-all fires automatically; 0 disables the countdown.
	/// currentCloseAllDelay is the running countdown, and 0 means not armed.
	/// </summary>
	public float closeAllDelay = 0f;
	private float currentCloseAllDelay = 0f;

	public void OnClickCloseAll()
	{
		// Makes repeat calls no-ops until the run resets the flag.
		if (isFastPlayMode)
		{
			return;
		}

		if (objCloseAllButton != null)
		{
			objCloseAllButton.SetActive(false);
		}

		isFastPlayMode = true;

		popupDuration = MBGlobal.Instance().m_MainFrame.eventQueuePopupDuration;
		mainMenuPopupCloseDelay = MBGlobal.Instance().m_MainFrame.eventQueuePopupCloseDelay;
		// Changes the global time scale; it is set back to 1 only at the end of
		// PlayInGameEventQueue.
		Time.timeScale = MBGlobal.Instance().m_MainFrame.timeScaleEventQueue;

		// Closing this popup's children ends the WaitForClose the queue is blocked on, so the loop
		// sees isFastPlayMode and breaks.
		StartCoroutine(MBPopupLayer.CloseChildrenPopup(this, this));
	}

	public bool IsPlay
	{
		get
		{
			return isPlay;
		}
	}

	protected override void Update()
	{
		base.Update();

		// The countdown runs only while armed by onFinishedAnimation and is disarmed by each new
		// step. Any mouse or touch press restarts it from closeAllDelay. With closeAllDelay 5 and
		// no input, close-all fires after 5 s of scaled time.
		if (0 < currentCloseAllDelay)
		{
			currentCloseAllDelay -= Time.deltaTime;

			if (Input.GetMouseButtonDown(0))
			{
				currentCloseAllDelay = closeAllDelay;
			}

			if (0 >= currentCloseAllDelay)
			{
				currentCloseAllDelay = 0;
				if (currentPopup != null)
				{
					// If the top UI state is the character update popup, only that popup is
					// closed, and the countdown is re-armed from its completion callback instead
					// of skipping everything.
					MBUIState state = MBUIStateManager.Instance.m_sSceneState.Peek();
					if (state is MBCharacterInfoPopupUpdate)
					{
						StartCoroutine((state as MBCharacterInfoPopupUpdate).Close(() =>
						{
							currentCloseAllDelay = closeAllDelay;
						}));
					}
					else
					{
						OnClickCloseAll();
					}
				}
			}
		}
    }

	/// <summary>
	/// Unity also calls a method named Reset in the editor when the component is added or reset.
	/// </summary>
	public void Reset()
	{
		ResetInGameEventQueue();
	}

	public void Play()
	{
		StartCoroutine(PlayInGameEventQueue(this));
	}

	public static int GetEventQueueTagCount()
	{
		// Each boolean tag adds 1, and each building part adds its positive unit count. For
		// example, a character level-up, two new cards and one part with 3 units give 1 + 2 + 3 =
		// 6.
		int count = 0;

		if (MBUserInfo.Instance.usingCharacter.tagEventQueueGetExp)
		{
			count++;
		}

		if (MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp)
		{
			count++;
		}

		foreach (MBInfoCard card in MBUserInfo.Instance.listCard)
		{
			if (card.tagEventQueueNew)
			{
				count++;
			}

			if (card.tagEventQueueNewPartsComplete)
			{
				count++;
			}

			if (card.tagEventQueueLevelUp)
			{
				count++;
			}
		}

		foreach (MBInfoCard card in MBUserInfo.Instance.listBuildingParts)
		{
			if (0 < card.tagEventQueueNewParts)
			{
				count += card.tagEventQueueNewParts;
			}
		}

		return count;
	}

	//인게임 수령 연출.
	public void ResetInGameEventQueue()
	{
		// Records the level of each card with hasDeckNation, keyed by inventory id. Dictionary.Add
		// throws if two cards share an id, and clearing first lets repeated resets work.
		isPlay = false;
		ingameBeginBuildingLevel.Clear();
		foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
		{
			if (info.hasDeckNation)
			{
				ingameBeginBuildingLevel.Add(info.m_i64InvenId, info.m_nLevel);
			}
		}
	}

	private Dictionary<long, int> ingameBeginBuildingLevel = new Dictionary<long, int>();
	private bool isPlay = false;

	public System.Collections.IEnumerator PlayInGameEventQueue(MonoBehaviour mb, float delay = 0f)
	{
		// A second call while a run is active reports finished at once and leaves the running one
		// untouched.
		if (isPlay)
		{
			if (onPlayFinished != null)
			{
				onPlayFinished();
			}
			yield break;
		}

		currentCloseAllDelay = 0;

		isPlay = true;
		isFastPlayMode = false;
		intervalEventQueue = 0;
		mainMenuPopupCloseDelay = 0;

		number = 0;
		totalNumber = 0;

		yield return new WaitForSeconds(delay);

		MBEventQueue.applyMailIssue = false;
		totalNumber = GetEventQueueTagCount();

		#region --- action

		// Arms the idle countdown after a popup starts, but only when closeAllDelay is positive;
		// PlayGameResultEventQueue sets it to REWARD_SELECT_TIME.
		System.Action onFinishedAnimation = () =>
			{
				if (0 < closeAllDelay)
				{
					currentCloseAllDelay = closeAllDelay;
				}
			};

		// Disarms the countdown while the next popup is prepared and advances the step counter.
		System.Action onEventQueueStep = () =>
			{
				currentCloseAllDelay = 0;
				number++;
				UpdatePage();
			};

		#endregion

		// New cards get no popup of their own here; their tag becomes isNewTag and they are passed
		// to MBCharacterInfoPopupUpdate.ExInfoAdd. Clearing the tag also means the fast-mode
		// new-card loop finds nothing when called from this run.
		foreach (MBInfoCard data in MBUserInfo.Instance.listCard)
		{
			if (data.tagEventQueueNew)
			{
				data.tagEventQueueNew = false;
				data.isNewTag = true;
				MBCharacterInfoPopupUpdate.ExInfoAdd(data);
			}
		}

		// One popup is shown per unit of tagEventQueueNewParts, and --i revisits the same part
		// until its count reaches 0; a part with 3 units shows three popups. Fast mode is checked
		// on each pass.
		for (int i = 0; i < MBUserInfo.Instance.listBuildingParts.Count; i++)
		{
			if (isFastPlayMode)
			{
				break;
			}

			MBInfoCard info = MBUserInfo.Instance.listBuildingParts[i];
			if (0 < info.tagEventQueueNewParts)
			{
				onEventQueueStep();
				// The count is lowered before the popup is shown, so after a close-all the shown
				// unit is not replayed in fast mode.
				info.tagEventQueueNewParts--;
				yield return new WaitForSeconds(intervalEventQueue);
				
				MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(info, null, true);
				StartCoroutine(popupCardInfo.PlayBuildingParts(0f));
				onFinishedAnimation();

				// The wait runs on mb, while the popup's own animation runs on this component.
				yield return mb.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));

				if (0 < info.tagEventQueueNewParts)
				{
					--i;
				}
			}
		}

		for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
		{
			if (isFastPlayMode)
			{
				break;
			}

			MBInfoCard info = MBUserInfo.Instance.listCard[i];
			if (info.tagEventQueueNewPartsComplete)
			{
				onEventQueueStep();
				info.tagEventQueueNewPartsComplete = false;
				yield return new WaitForSeconds(intervalEventQueue);

				MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(info, null, true);
				StartCoroutine(popupCardInfo.PlayBuldingPartsComplete(0f));
				onFinishedAnimation();

				yield return mb.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));
			}
		}

		if (isFastPlayMode)
		{
			currentCloseAllDelay = 0;

			// The remaining tags are replayed with the same step callback, so number keeps
			// counting from where the normal loop stopped.
			yield return mb.StartCoroutine(PlayFastSkipMainMenuEventQueue(mb, onEventQueueStep));

			yield return new WaitForSeconds(mainMenuPopupCloseDelay);

			MBUIStateManager.Instance.ClearState();
		}

		// Restores normal mode whether or not fast mode ran, including the time scale, then clears
		// the queue tags.
		isFastPlayMode = false;
		intervalEventQueue = 0f;
		mainMenuPopupCloseDelay = 0f;
		Time.timeScale = 1f;

		MBEventQueue.ClearEventQueueTags();
		isPlay = false;

		currentCloseAllDelay = 0;

		Debug.Log5("끝!!");

		if (onPlayFinished != null)
		{
			onPlayFinished();
		}
	}

	public System.Action onPlayFinished = null;

	public System.Collections.IEnumerator PlayFastSkipMainMenuEventQueue(MonoBehaviour mb, System.Action onStep = null)
	{
		// Touch stays disabled for the whole fast replay and is re-enabled only after the final
		// 0.5 s wait.
		MBGlobal.Instance().m_MainFrame.EnableTouch(false);

		// Three card popups are created up front and configured hidden. They are then reused
		// round-robin through currentIndex % 3, so at most three are on screen.
		MBCardInfoPopupAdded[] listPopupCardInfo = new MBCardInfoPopupAdded[3];
		for (int i = 0; i < listPopupCardInfo.Length; i++)
		{
			MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(null, null, true);

			popupCardInfo.cameraEffect.gameObject.SetActive(false);
			popupCardInfo.SetActiveBackground(false);
			popupCardInfo.SetActiveCloseButton(false);
			popupCardInfo.m_fPopDuration = popupDuration;
			popupCardInfo.enableRootTweenScale = false;
			popupCardInfo.enableRootTweenPosition = true;
			popupCardInfo.enableNewTagEffect = false;
			popupCardInfo.enableLevelUpTagEffect = false;
			popupCardInfo.enableSkillInfo = false;
			popupCardInfo.skipStartDuration = true;
			popupCardInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
			popupCardInfo.enablePopupStart = false;
			popupCardInfo.HidePopup();

			if (popupCardInfo.m_objRoot != null && popupCardInfo.m_objRoot.GetComponent<TweenScale>() != null)
			{
				popupCardInfo.m_objRoot.GetComponent<TweenScale>().enabled = false;
			}

			listPopupCardInfo[i] = popupCardInfo;
		}

		MBCharacterInfoPopupAdded popupCharacter = null;
		// The character popup is only created, configured and hidden in this method.
		if (MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp)
		{
			popupCharacter = MBUIStateManager.Instance.PushCharacterInfoPopupAdded(MBUserInfo.Instance.usingCharacter, MBEventQueue.usingCharacterBefore, false);

			popupCharacter.cameraEffect.gameObject.SetActive(false);
			popupCharacter.SetActiveBackground(false);
			popupCharacter.enableRootTweenScale = false;
			popupCharacter.enableRootTweenPosition = true;
			popupCharacter.skipStartDuration = true;
			popupCharacter.enablePopupStart = false;
			popupCharacter.HidePopup();

			if (popupCharacter.m_objRoot != null && popupCharacter.m_objRoot.GetComponent<TweenScale>() != null)
			{
				popupCharacter.m_objRoot.GetComponent<TweenScale>().enabled = false;
			}
		}

		int currentIndex = 0;

		int step = 1;
		// Shows a sample when there are many steps: a step is shown when number is 0 or 1, equals
		// totalNumber, or is a multiple of step. With totalNumber 25, step is 2 by integer
		// division, so steps 1, 2, 4, … 24 and 25 appear. Skipped steps still count and have their
		// tags cleared. With 10 or fewer, every step shows.
		if (10 < totalNumber) { step = (totalNumber / 10); }

		foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
		{
			if (info.tagEventQueueNew)
			{
				if (onStep != null)
				{
					onStep();
				}

				info.tagEventQueueNew = false;

				if (1 < number && number != totalNumber)
				{
					if ((float)number % step != 0)
					{
						continue;
					}
				}

				MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
				// A missing slot skips the display, but the tag is already cleared.
				if (popupCardInfo == null) { continue; }

				popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
				popupCardInfo.popupStartAfterLoading = false;
				popupCardInfo.enablePopupStart = true;
				popupCardInfo.StartPopup(info);
				popupCardInfo.PopupStart();
				// Depth falls as steps progress: with totalNumber 25, step 1 gets 2600 and step 25
				// gets 200.
				popupCardInfo.UpdatePanelDepth((totalNumber - number) * 100 + 200, -1);
				popupCardInfo.SetSkillInfo(0);
				popupCardInfo.SetLevelUpTag(false, true);
				popupCardInfo.SetNewTag(true);
				info.isNewTag = false;
				info.isLVUPTag = false;

				currentIndex++;
				currentIndex %= listPopupCardInfo.Length;

				// After this wait the card starts hiding, while the next card uses the next slot,
				// so hiding and showing overlap.
				yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
				yield return new WaitForSeconds(mainMenuPopupCloseDelay);
				popupCardInfo.HideStart();
			}
		}

		for (int i = 0; i < MBUserInfo.Instance.listBuildingParts.Count; i++)
		{
			MBInfoCard info = MBUserInfo.Instance.listBuildingParts[i];
			if (0 < info.tagEventQueueNewParts)
			{
				if (onStep != null)
				{
					onStep();
				}

				info.tagEventQueueNewParts--;

				if (1 < number && number != totalNumber)
				{
					if ((float)number % step != 0)
					{
						if (0 < info.tagEventQueueNewParts)
						{
							// Moving i back keeps skipped units of a multi-unit part in the
							// sampling, one step per unit.
							--i;
						}
						continue;
					}
				}

				MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
				if (popupCardInfo == null) { continue; }

				popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
				popupCardInfo.popupStartAfterLoading = false;
				popupCardInfo.enablePopupStart = true;
				popupCardInfo.StartPopup(info);
				popupCardInfo.PopupStart();
				popupCardInfo.UpdatePanelDepth((totalNumber - number) * 100 + 200, -1);
				popupCardInfo.SetSkillInfo(0);
				popupCardInfo.SetLevelUpTag(false, true);
				popupCardInfo.SetNewTag(true);
				popupCardInfo.SetNewPartsTag(true);
				info.isNewTag = false;
				info.isLVUPTag = false;

				currentIndex++;
				currentIndex %= listPopupCardInfo.Length;

				yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
				yield return new WaitForSeconds(mainMenuPopupCloseDelay);
				popupCardInfo.HideStart();

				if (0 < info.tagEventQueueNewParts)
				{
					--i;
				}
			}
		}

		foreach (MBInfoCard info in MBUserInfo.Instance.listCard)
		{
			if (info.tagEventQueueNewPartsComplete)
			{
				if (onStep != null)
				{
					onStep();
				}

				info.tagEventQueueNewPartsComplete = false;

				if (1 < number && number != totalNumber)
				{
					if ((float)number % step != 0)
					{
						continue;
					}
				}

				MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
				if (popupCardInfo == null) { continue; }

				popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
				popupCardInfo.popupStartAfterLoading = false;
				popupCardInfo.enablePopupStart = true;
				popupCardInfo.StartPopup(info);
				popupCardInfo.PopupStart();
				popupCardInfo.UpdatePanelDepth((totalNumber - number) * 100 + 200, -1);
				popupCardInfo.SetSkillInfo(0);
				popupCardInfo.SetLevelUpTag(false, true);
				popupCardInfo.SetNewTag(true);
				popupCardInfo.SetNewPartsTag(false);
				info.isNewTag = false;
				info.isLVUPTag = false;

				currentIndex++;
				currentIndex %= listPopupCardInfo.Length;

				yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
				yield return new WaitForSeconds(mainMenuPopupCloseDelay);
				popupCardInfo.HideStart();
			}
		}

		// Runs while the fast-mode time scale is still in effect, because it is restored only
		// after this coroutine returns.
		yield return new WaitForSeconds(0.5f);

		MBGlobal.Instance().m_MainFrame.EnableTouch(true);
	}

	public static System.Collections.IEnumerator PlayGameResultEventQueue(MonoBehaviour mb, System.Action onDone = null, bool isDebugMode = false)
	{
		yield return mb.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInvenV2(null, true));
		yield return mb.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterInven(null, (int)MBCharacterData.CharListType.MINE));
		yield return mb.StartCoroutine(MBEventQueue.PlayRecieveAllMailForEventQueue(mb));

		// Fabricates a "before" character with level 0, exp 0 and every positive stat set to 1. It
		// also marks every card as levelled up from 0 exp, so the level-up presentation has gains
		// to show.
		if (isDebugMode)
		{
			MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp = true;
			MBInfoCharacterData cachedCharacterData = new MBInfoCharacterData(MBUserInfo.Instance.usingCharacter);
			cachedCharacterData.m_nExp = 0;
			cachedCharacterData.m_nLevel = 0;
			for (int i = 0; i < cachedCharacterData.m_listStat.Count; i++)
			{
				if (0 < cachedCharacterData.m_listStat[i])
				{
					cachedCharacterData.m_listStat[i] = 1;
				}
			}
			MBEventQueue.usingCharacterBefore = cachedCharacterData;

			for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
			{
				MBUserInfo.Instance.listCard[i].tagEventQueueLevelUp = true;
				MBUserInfo.Instance.listCard[i].tagEventQueueLevelUpExpFrom = 0;
			}
		}

		// With no tags, onDone runs at once and no popup is pushed.
		if (GetEventQueueTagCount() == 0)
		{
			if (onDone != null)
			{
				onDone();
			}
			yield break;
		}

		MBEventQueueInfoPopup popup = MBUIStateManager.Instance.PushEventQueueInfoPopup();
		popup.closeAllDelay = MBConst.REWARD_SELECT_TIME;
		popup.onClose = () =>
			{
			};
		// Hosting the run on the popup ties its coroutine to the popup's GameObject.
		yield return popup.StartCoroutine(popup.PlayInGameEventQueue(popup));

		if (onDone != null)
		{
			onDone();
			// Unity's null check also catches a popup whose object was destroyed; the popup is
			// closed only when onDone was given.
			if (popup != null)
			{
				popup.CloseStart();
			}
		}
	}

	public static MBInfoCharacterData usingCharacterBefore = new MBInfoCharacterData();
}
