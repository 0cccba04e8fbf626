/*
 * Runs the game's queued popup sequences as static coroutines that a host MonoBehaviour drives
 * with StartCoroutine. These cover card and parts reveals after a match or mail claim, the
 * main-menu chain of notices, attendance, rankings, shop packages and refills, and
 * push-notification prompts. Cards and the current character carry tagEventQueue* flags:
 * GetEventQueueTagCount sizes a page counter, each step coroutine clears one tag as it shows a
 * popup, and ClearEventQueueTags drops whatever is left. Shared static state
 * (applyFastSkipEventQueue, the lock flags, eventQueueNotifyIndex/Count) ties the sequences
 * together. Most steps block by polling a local bool that a popup callback flips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBEventQueue : MonoBehaviour
{
    /// <summary>
    /// Shop item types passed to the event-queue mail request in PlayRecieveAllMailForEventQueue,
    /// so only mail carrying these building card and parts rewards is fetched for the reveal queue.
    /// </summary>
    public static readonly List<MB_SHOP_TYPE_ITEM> listShopTypeForMailEventQueue = new List<MB_SHOP_TYPE_ITEM>() {
        MB_SHOP_TYPE_ITEM.BUILDING_CARD,
        MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_1,
        MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_2,
        MB_SHOP_TYPE_ITEM.M_BUILDING_CARD_PACK_3,
        MB_SHOP_TYPE_ITEM.BUILDING_CARD_BY_PARTS,
        MB_SHOP_TYPE_ITEM.BUILDING_PARTS, };
    /// <summary>
    /// Filled by EventQueueSceneMainMenu with in-deck cards that carry a level-up tag, are grade
    /// LV_1 and are at max level; PlayBuildingFirstGradeUp uses it only to decide whether to offer
    /// a grade-up at all.
    /// </summary>
    public static List<MBInfoCard> listIssueGradeUp = new List<MBInfoCard>();
    /// <summary>
    /// True until the first main-menu pass after the tutorial reaches Max or FreeCardResult; being
    /// static, the reserved package, notice and attendance chain runs once per process.
    /// </summary>
    public static bool enableEventQueue_mainMenuFirst = true;
    /// <summary>
    /// Set by Start and cleared at the end of EventQueueSceneMainMenu; while true, Update does not
    /// poll push notifications, so they cannot interrupt the main-menu chain.
    /// </summary>
    public static bool lockedEventQueueMainMenu = false;
    /// <summary>
    /// Cleared the first time EventQueueSceneMainMenu shows the shop package list, so the list
    /// appears once per process.
    /// </summary>
    public static bool visibleShopPackageList = true;
    /// <summary>
    /// Snapshot passed together with the current character to the experience and level-up popups as
    /// the earlier state; the code here only reads it.
    /// </summary>
    public static MBInfoCharacterData usingCharacterBefore = new MBInfoCharacterData();

    public static bool applyMailIssue = false;
    /// <summary>
    /// Every step coroutine checks this and stops, after which PlayFastSkipMainMenuEventQueue plays
    /// the remaining reveals quickly. Both queue runners reset it to false when they finish.
    /// </summary>
    public static bool applyFastSkipEventQueue = false;
    /// <summary>
    /// Copied into m_fPopDuration of each pooled fast-skip popup; PlayFastSkipMainMenuEventQueue
    /// waits this long for every card it shows.
    /// </summary>
    public static float popupDuration = 0f;
    /// <summary>
    /// Seconds each step coroutine waits before pushing its popup; reset to 0 at the start and end
    /// of each queue run.
    /// </summary>
    public static float intervalEventQueue = 0f;
    /// <summary>
    /// Passed to HideStartWithDelayCoroutine during fast skip and waited on before ClearState;
    /// reset to 0 at both ends of a queue run.
    /// </summary>
    public static float mainMenuPopupCloseDelay = 0f;

    /// <summary>
    /// Polled by CoSeasonReward; the season reward popup must set it true for that wait to end.
    /// </summary>
    public static bool IsSeasonRewardClose = false;

    /// <summary>
    /// Locks notification polling from the moment this component starts until the main-menu chain
    /// finishes.
    /// </summary>
    private void Start()
    {
        lockedEventQueueMainMenu = true;
    }

    private void Update()
    {
        // Notifications are polled only once the main-menu chain has unlocked and MBUIStateManager
        // has no scene state pushed, so prompts are not started on top of another UI state.
        if (!lockedEventQueueMainMenu && MBUIStateManager.Instance.m_sSceneState.Count == 0)
        {
            UpdateNotification();
        }
    }

    /// <summary>
    /// Counts down the in-game close delay armed by onFinishedAnimation. It subtracts
    /// Time.deltaTime, so it must run once per frame for the value to be in seconds. A left click
    /// while counting restarts the full delay, and the value is clamped to 0 when it runs out. With
    /// a 2 s delay at 60 fps and no click, about 120 calls bring it to 0.
    /// </summary>
    public static void UpdateEventQueue()
    {
        if (ingameEventQueueCurrentCloseDelay > 0)
        {
            ingameEventQueueCurrentCloseDelay -= Time.deltaTime;
            if (Input.GetMouseButtonDown(0))
            {
                ingameEventQueueCurrentCloseDelay = ingameEventQueueCloseDelay;
            }
            if (ingameEventQueueCurrentCloseDelay <= 0)
            {
                ingameEventQueueCurrentCloseDelay = 0;
            }
        }
    }

    /// <summary>
    /// Drops every event-queue tag on owned building cards, building parts and the current
    /// character so nothing left unshown replays in a later queue. Called at the end of each queue
    /// run and before collecting all mail.
    /// </summary>
    public static void ClearEventQueueTags()
    {
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            card.tagEventQueueLevelUp = false;
            card.tagEventQueueNew = false;
            card.tagEventQueueNewParts = 0;
            card.tagEventQueueNewPartsComplete = false;
        }
        List<MBInfoCard> listBuilding = MBUserInfo.Instance.listBuildingParts;
        for (int i = 0; i < listBuilding.Count; ++i)
        {
            MBInfoCard card = listBuilding[i];
            card.tagEventQueueLevelUp = false;
            card.tagEventQueueNew = false;
            card.tagEventQueueNewParts = 0;
            card.tagEventQueueNewPartsComplete = false;
        }
        MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp = false;
    }

    /// <summary>
    /// Counts the popups a queue run may show, used as the page total. The current character's
    /// level-up adds one, each card adds up to three (new, parts complete, level-up), and parts
    /// cards add every pending parts reveal. Example: character levelled, one card both new and
    /// levelled, a parts card with tagEventQueueNewParts 2 gives 1 + 2 + 2 = 5.
    /// </summary>
    public static int GetEventQueueTagCount()
    {
        int result = 0;
        if (MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp) { result++; }
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (card.tagEventQueueNew) { result++; }
            if (card.tagEventQueueNewPartsComplete) { result++; }
            if (card.tagEventQueueLevelUp) { result++; }
        }
        List<MBInfoCard> listBuilding = MBUserInfo.Instance.listBuildingParts;
        for (int i = 0; i < listBuilding.Count; ++i)
        {
            MBInfoCard card = listBuilding[i];
            // Only positive counts add; each unit becomes a separate popup in
            // EventQueuePopupMailBuildingParts.
            if (card.tagEventQueueNewParts > 0) { result += card.tagEventQueueNewParts; }
        }
        return result;
    }

    /// <summary>
    /// Plays scene-entry notices for the listed management, store, mailbox, invite and mission
    /// scenes. Title and main menu are skipped here because the main menu runs its own chain in
    /// EventQueueSceneMainMenu, and any other scene does nothing.
    /// </summary>
    public static IEnumerator EventQueueScene(MonoBehaviour behaviour)
    {
        MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene();
        switch (currentScene)
        {
            case MB_SCENE._002_TITLE:
            {
                // 타이틀에 예약 처리 하지 않음.
            }
            break;
            case MB_SCENE._010_MAIN_MENU:
            {
                // 메인 예약은 여기서 처리 하지 않음.
            }
            break;
            case MB_SCENE._021_CARD_DECK:
            case MB_SCENE._100_CHARACTER_MANAGE:
            case MB_SCENE._200_DICE_MANAGE:
            case MB_SCENE._401_STORE_CHARACTER:
            case MB_SCENE._402_STORE_BUILDING:
            case MB_SCENE._403_STORE_ENERGY:
            case MB_SCENE._404_STORE_GOLD:
            case MB_SCENE._405_STORE_GEM:
            case MB_SCENE._500_MAILBOX:
            case MB_SCENE._510_INVITE_FRIENDS:
            case MB_SCENE._520_MISSION_TODAY:
            {
                yield return behaviour.StartCoroutine(EventQueueNoticeEvent(behaviour));
            }
            break;
        }
    }

    /// <summary>
    /// True while PlayInGameEventQueue is running; lets callers avoid starting a second run.
    /// </summary>
    public static bool IsPlayInGameEventQueue { get { return isPlayInGameEventQueue; } }
    /// <summary>
    /// Remaining seconds of the post-animation close delay, counted down by UpdateEventQueue and
    /// zeroed whenever a new step starts.
    /// </summary>
    private static float ingameEventQueueCurrentCloseDelay = 0;
    /// <summary>
    /// Full close delay for the current in-game run, restored by a click in UpdateEventQueue.
    /// </summary>
    private static float ingameEventQueueCloseDelay = 0;
    private static bool isPlayInGameEventQueue = false;
    /// <summary>
    /// Level of each in-deck card keyed by inventory id, captured by ResetInGameEventQueue.
    /// </summary>
    private static Dictionary<long, int> ingameBeginBuildingLevel = new Dictionary<long, int>();

    /// <summary>
    /// Clears the running flag and snapshots the level of every card in a deck, keyed by inventory
    /// id; a duplicate id overwrites the earlier entry instead of throwing.
    /// </summary>
    public static void ResetInGameEventQueue()
    {
        isPlayInGameEventQueue = false;
        ingameBeginBuildingLevel.Clear();
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (card.hasDeckNation)
            {
                if (ingameBeginBuildingLevel.ContainsKey(card.m_i64InvenId))
                {
                    ingameBeginBuildingLevel[card.m_i64InvenId] = card.m_nLevel;
                }
                else
                {
                    ingameBeginBuildingLevel.Add(card.m_i64InvenId, card.m_nLevel);
                }
            }
        }
    }

    /// <summary>
    /// Post-match reveal queue. It refreshes inventories and claims building mail, then shows
    /// character experience, new cards, level-ups, parts, parts-complete reveals and character
    /// level-up in that fixed order, each step advancing the page on a shared info popup. If a run
    /// is already active it only calls onDone and returns, so onDone fires once per call either
    /// way. closeDelay arms UpdateEventQueue after each animation; isDebugMode forces level-up tags
    /// on in-deck cards and the character.
    /// </summary>
    public static IEnumerator PlayInGameEventQueue(MonoBehaviour behaviour, System.Action onDone = null, float closeDelay = 0, float delay = 0, bool isDebugMode = false)
    {
        if (isPlayInGameEventQueue)
        {
            if (onDone != null)
            {
                onDone();
            }
            yield break;
        }
        // Shared counters are reset before the delay so a skip flag or interval left over from an
        // earlier run cannot affect this one.
        ingameEventQueueCurrentCloseDelay = 0;
        ingameEventQueueCloseDelay = closeDelay;
        isPlayInGameEventQueue = true;
        applyFastSkipEventQueue = false;
        intervalEventQueue = 0;
        mainMenuPopupCloseDelay = 0;
        eventQueueNotifyIndex = 0;
        eventQueueNotifyCount = 0;
        yield return new WaitForSeconds(delay);

        // Inventories are refreshed before mail is claimed so the inventory-space checks in
        // PlayRecieveAllMailForEventQueue see current counts.
        yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInvenV2(null, true));
        yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterInven(null, (int)MBCharacterData.CharListType.MINE));
        // Claiming mail sets tagEventQueueNewParts on parts cards, so this must finish before the
        // tags are counted below.
        yield return behaviour.StartCoroutine(PlayRecieveAllMailForEventQueue(behaviour));

        if (isDebugMode)
        {
            MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp = true;
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
            {
                if (MBUserInfo.Instance.listCard[i].m_deckNation != 0)
                {
                    MBUserInfo.Instance.listCard[i].tagEventQueueLevelUp = true;
                    MBUserInfo.Instance.listCard[i].tagEventQueueLevelUpExpFrom = 0;
                }
            }
        }

        applyMailIssue = false;
        // Counted after all tags are set so the page total matches the steps; the info popup is
        // pushed only when at least one step will show something.
        eventQueueNotifyCount = GetEventQueueTagCount();
        MBEventQueueInfoPopup eventQueueInfoPopup = null;
        if (eventQueueNotifyCount > 0)
        {
            eventQueueInfoPopup = MBUIStateManager.Instance.PushEventQueueInfoPopup();
        }

        // Arms the close-delay countdown after each popup animation, but only when closeDelay is
        // positive.
        System.Action onFinishedAnimation = () =>
        {
            if (closeDelay > 0)
            {
                ingameEventQueueCurrentCloseDelay = closeDelay;
            }
        };

        // Called once per shown item: cancels any running close delay, advances the page index and
        // updates the info popup, for example to page 3 of 5.
        System.Action onEventQueueStep = () =>
        {
            ingameEventQueueCurrentCloseDelay = 0;
            ++eventQueueNotifyIndex;
            if (eventQueueInfoPopup != null)
            {
                eventQueueInfoPopup.SetPage(eventQueueNotifyIndex, eventQueueNotifyCount);
            }
        };

        // The six steps run strictly one after another; each waits for its popup to close and
        // breaks out as soon as applyFastSkipEventQueue is set.
        yield return behaviour.StartCoroutine(EventQueueCharacterGetExp(behaviour, onEventQueueStep, onFinishedAnimation));
        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, onEventQueueStep, onFinishedAnimation));
        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardLevelUp(behaviour, onEventQueueStep, onFinishedAnimation));
        yield return behaviour.StartCoroutine(EventQueuePopupMailBuildingParts(behaviour, onEventQueueStep, onFinishedAnimation));
        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNewPartsComplete(behaviour, onEventQueueStep, onFinishedAnimation));
        yield return behaviour.StartCoroutine(EventQueueCharacterLevelUp(behaviour, onEventQueueStep, onFinishedAnimation));

        // When skipped, the remaining new-card and parts reveals play as a fast sequence;
        // ClearState then clears the UI state stack, so the info popup reference is dropped and
        // not closed again below.
        if (applyFastSkipEventQueue)
        {
            ingameEventQueueCurrentCloseDelay = 0;
            yield return behaviour.StartCoroutine(PlayFastSkipMainMenuEventQueue(behaviour, onEventQueueStep));
            yield return new WaitForSeconds(mainMenuPopupCloseDelay);
            MBUIStateManager.Instance.ClearState();
            eventQueueInfoPopup = null;
        }
        applyFastSkipEventQueue = false;
        intervalEventQueue = 0;
        mainMenuPopupCloseDelay = 0;
        // Time scale is restored to normal on every path that reaches the end of the queue.
        Time.timeScale = 1;

        // Tags that were not shown, such as level-ups left when fast skip cut the steps short, are
        // discarded here.
        ClearEventQueueTags();
        if (eventQueueInfoPopup != null)
        {
            yield return behaviour.StartCoroutine(MBPopupLayer.ClosePopup(eventQueueInfoPopup));
            eventQueueInfoPopup = null;
        }

        // The running flag is released only after the info popup has closed, so a new run cannot
        // start while it is still on screen.
        isPlayInGameEventQueue = false;
        ingameEventQueueCurrentCloseDelay = 0;
        if (onDone != null)
        {
            onDone();
        }
    }

    /// <summary>
    /// Checked at the start of EventQueueSceneMainMenu and cleared at its end.
    /// </summary>
    public static bool isPlayMenuEventQueue = false;
    /// <summary>
    /// Main-menu chain, each part waited for in order: tutorial explanation, the one-time reserved
    /// package/notice/attendance chain, first grade-up offer, inventory-shortage warning, season
    /// reward, weekly rankings, package list, app review and money refill. It does nothing while
    /// the menu tutorial is playing. At the end it unlocks notification polling, refreshes the
    /// ranking view, and, if a ban reason is pending, clears it and drops the TCP connection.
    /// </summary>
    public static IEnumerator EventQueueSceneMainMenu(MonoBehaviour behaviour,
                                bool enableIssueMail = false,
                                float delay = 0f,
                                bool isDebugMode = false)
    {
        if (MBMenuTutorialManager.isPlay)
        {
            yield break;
        }
        if (isPlayMenuEventQueue)
        {
            yield break;
        }

        yield return new WaitForSeconds(delay);
        listIssueGradeUp.Clear();
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            // Grade-up candidates are collected before any popup runs, while the level-up tags
            // from the last queue are still set.
            if (card.m_deckNation != 0 &&
                card.tagEventQueueLevelUp &&
                card.grade == MB_CARD_GRADE.LV_1 &&
                card.IsLevelMax())
            {
                listIssueGradeUp.Add(card);
            }
        }

        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        {
            Scene010MainMenu scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
            if (scene != null)
            {
                // 메인 메뉴 튜토리얼 설명 팝업
                yield return behaviour.StartCoroutine(scene.MenuTutorialCheck(false));
            }
        }

        // The first-time chain waits until the tutorial has finished or reached the free-card
        // result so it does not interrupt tutorial steps; the flag is cleared before the chain so
        // it cannot run twice.
        if (enableEventQueue_mainMenuFirst)
        {
            FM_Main_Tuto_Step eStep = FMMenuTutorialData.Instance().GetTutorialStep();
            if (eStep == FM_Main_Tuto_Step.Max || eStep == FM_Main_Tuto_Step.FreeCardResult)
            {
                enableEventQueue_mainMenuFirst = false;
                yield return behaviour.StartCoroutine(EventQueueShopPackageReserved(behaviour));
                yield return behaviour.StartCoroutine(EventQueueNoticeEvent(behaviour));
                yield return behaviour.StartCoroutine(EventQueueDailyBonus(true, true));
            }
        }

        yield return behaviour.StartCoroutine(PlayBuildingFirstGradeUp(behaviour));
        yield return behaviour.StartCoroutine(PlayBuildingInventoryLackPopup(behaviour));

        // The season reward is shown only when the last season's reward dictionary exists and
        // holds entries.
        if (MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic != null &&
            MBUserInfo.Instance.SeasonPass.LastSeasonReward.SeasonRewardDic.Count > 0)
        {
            yield return behaviour.StartCoroutine(CoSeasonReward(behaviour));
        }

        // Tutorial step is read again because popups above may have advanced it.
        FM_Main_Tuto_Step etuto = FMMenuTutorialData.Instance().GetTutorialStep();
        if (etuto == FM_Main_Tuto_Step.Max || etuto == FM_Main_Tuto_Step.FreeCardResult)
        {
            yield return behaviour.StartCoroutine(PlayWeeklyWorldRankingResult(behaviour));
            yield return behaviour.StartCoroutine(PlayWeeklyFriendRankingResult(behaviour));
        }

        if (visibleShopPackageList)
        {
            visibleShopPackageList = false;
            yield return behaviour.StartCoroutine(EventQueueShopPackage(behaviour));
        }

        yield return behaviour.StartCoroutine(PlayAppReview(behaviour));
        yield return behaviour.StartCoroutine(CoMoneyRefill());

        // Unlocks Update's notification polling now that the chain is done.
        lockedEventQueueMainMenu = false;
        isPlayMenuEventQueue = false;

        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        {
            Scene010MainMenu scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
            if (scene != null && scene.m_viewRank != null)
            {
                scene.m_viewRank.m_gridRanking.UpdateViewingElements();
            }

            if (scene != null)
            {
                scene.isMainNoticeFlow = true;
            }

            // A pending ban reason is consumed once: it is cleared, and if the TCP link is up it
            // is reset and disconnected.
            if (MBSceneManager.Instance().m_nBanReason != 0)
            {
                MBSceneManager.Instance().m_nBanReason = 0;
                if (MBNetworkTcpManager.Instance().IsConnected())
                {
                    MBNetworkTcpManager.Instance().Init();
                    MBNetworkTcpManager.Instance().Disconnect();
                }
            }
        }
    }

    /// <summary>
    /// Same reveal sequence as PlayInGameEventQueue, played from tags that are already set. It has
    /// no network refresh, mail claim, start delay, close-delay handling or character experience
    /// step, and no running-flag guard.
    /// </summary>
    public static IEnumerator PlayCardEventAnimation(MonoBehaviour behaviour)
    {
        applyFastSkipEventQueue = false;
        intervalEventQueue = 0;
        mainMenuPopupCloseDelay = 0;
        eventQueueNotifyIndex = 0;
        eventQueueNotifyCount = GetEventQueueTagCount();
        MBEventQueueInfoPopup eventQueueInfoPopup = null;
        if (eventQueueNotifyCount > 0)
        {
            eventQueueInfoPopup = MBUIStateManager.Instance.PushEventQueueInfoPopup();
        }

        // Both step callbacks do the same thing: advance the shared page index and update the info
        // popup.
        System.Action onEventQueueStep_building = () =>
        {
            ++eventQueueNotifyIndex;
            if (eventQueueInfoPopup != null)
            {
                eventQueueInfoPopup.SetPage(eventQueueNotifyIndex, eventQueueNotifyCount);
            }
        };
        System.Action onEventQueueStep_character = () =>
        {
            ++eventQueueNotifyIndex;
            if (eventQueueInfoPopup != null)
            {
                eventQueueInfoPopup.SetPage(eventQueueNotifyIndex, eventQueueNotifyCount);
            }
        };

        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, onEventQueueStep_building));
        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardLevelUp(behaviour, onEventQueueStep_building));
        yield return behaviour.StartCoroutine(EventQueuePopupMailBuildingParts(behaviour, onEventQueueStep_building));
        yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNewPartsComplete(behaviour, onEventQueueStep_building));
        yield return behaviour.StartCoroutine(EventQueueCharacterLevelUp(behaviour, onEventQueueStep_character));

        // Fast skip path as in PlayInGameEventQueue; ClearState clears the UI stack, so the info
        // popup reference is dropped.
        if (applyFastSkipEventQueue)
        {
            yield return behaviour.StartCoroutine(PlayFastSkipMainMenuEventQueue(behaviour, onEventQueueStep_building));
            yield return new WaitForSeconds(mainMenuPopupCloseDelay);
            MBUIStateManager.Instance.ClearState();
            eventQueueInfoPopup = null;
        }
        applyFastSkipEventQueue = false;
        intervalEventQueue = 0;
        mainMenuPopupCloseDelay = 0;
        Time.timeScale = 1;

        ClearEventQueueTags();
        MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp = false;
        if (eventQueueInfoPopup != null)
        {
            yield return behaviour.StartCoroutine(MBPopupLayer.ClosePopup(eventQueueInfoPopup));
            eventQueueInfoPopup = null;
        }
    }

    /// <summary>
    /// Plays the remaining new-card, new-parts and parts-complete reveals quickly with touch
    /// disabled. Three card popups are pushed once, stripped of background, buttons, effects and
    /// scale tween, hidden, then reused in rotation. When more than ten items remain only some are
    /// shown, but every tag is still consumed and every onStep still fires, so the page count
    /// reaches the total.
    /// </summary>
    public static IEnumerator PlayFastSkipMainMenuEventQueue(MonoBehaviour behaviour, System.Action onStep = null)
    {
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        // Pool of 3: currentIndex cycles 0, 1, 2, 0 and so on, so a popup is reused while the two
        // after it are still animating.
        MBCardInfoPopupAdded[] listPopupCardInfo = new MBCardInfoPopupAdded[3];
        for (int i = 0; i < listPopupCardInfo.Length; ++i)
        {
            MBCardInfoPopupAdded popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(null, null, true);
            popup.cameraEffect.gameObject.SetActive(false);
            popup.SetActiveBackground(false);
            popup.SetActiveCloseButton(false);
            popup.m_fPopDuration = popupDuration;
            popup.enableRootTweenScale = false;
            popup.enableRootTweenPosition = true;
            popup.enableNewTagEffect = false;
            popup.enableLevelUpTagEffect = false;
            popup.enableSkillInfo = false;
            popup.skipStartDuration = true;
            popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
            popup.enablePopupStart = false;
            popup.HidePopup();

            // The root scale tween is switched off so reused popups do not scale in each time.
            if (popup.m_objRoot != null && popup.m_objRoot.GetComponent<TweenScale>() != null)
            {
                popup.m_objRoot.GetComponent<TweenScale>().enabled = false;
            }
            listPopupCardInfo[i] = popup;
        }

        MBCharacterInfoPopupAdded popupCharacter = null;
        if (MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp)
        {
            popupCharacter = MBUIStateManager.Instance.PushCharacterInfoPopupAdded(MBUserInfo.Instance.usingCharacter, usingCharacterBefore, false);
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

        // step thins out long queues: with 25 items step is 25 / 10 = 2 by integer division; with
        // 10 or fewer it stays 1 and every item is shown.
        int currentIndex = 0;
        int step = 1;
        if (10 < eventQueueNotifyCount)
        {
            step = eventQueueNotifyCount / 10;
        }

        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (card.tagEventQueueNew)
            {
                if (onStep != null) { onStep(); }
                card.tagEventQueueNew = false;
                // An item is shown when it is the first, the last, or its index is a multiple of
                // step; the tag is cleared before this test, so skipped items are still consumed.
                // With 25 items and step 2, items 1, 2, 4 ... 24 and 25 show and 3, 5 ... 23 are
                // only counted.
                if (1 < eventQueueNotifyIndex &&
                    eventQueueNotifyIndex != eventQueueNotifyCount &&
                    eventQueueNotifyIndex % step != 0)
                {
                    continue;
                }

                MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
                popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
                popupCardInfo.popupStartAfterLoading = false;
                popupCardInfo.enablePopupStart = true;
                popupCardInfo.StartPopup(card);
                popupCardInfo.PopupStart();
                // Depth falls as the index rises: with 12 items, item 3 gets (12 - 3) * 100 + 200
                // = 1100 and item 12 gets 200.
                popupCardInfo.UpdatePanelDepth(((eventQueueNotifyCount - eventQueueNotifyIndex) * 100) + 200, -1);
                popupCardInfo.SetSkillInfo(0);
                popupCardInfo.SetLevelUpTag(false, true);
                popupCardInfo.SetNewTag(true);
                card.isNewTag = false;
                card.isLVUPTag = false;

                ++currentIndex;
                currentIndex %= listPopupCardInfo.Length;
                // Waits the pop duration, then runs the hide with mainMenuPopupCloseDelay before
                // moving to the next item.
                yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
                yield return behaviour.StartCoroutine(popupCardInfo.HideStartWithDelayCoroutine(mainMenuPopupCloseDelay));
            }
        }

        for (int i = 0; i < MBUserInfo.Instance.listBuildingParts.Count; ++i)
        {
            MBInfoCard buildingInfo = MBUserInfo.Instance.listBuildingParts[i];
            if (buildingInfo.tagEventQueueNewParts > 0)
            {
                if (onStep != null) { onStep(); }
                // One parts reveal is consumed per pass; the index is stepped back below while the
                // card still has reveals.
                buildingInfo.tagEventQueueNewParts -= 1;
                if (1 < eventQueueNotifyIndex &&
                    eventQueueNotifyIndex != eventQueueNotifyCount &&
                    eventQueueNotifyIndex % step != 0)
                {
                    continue;
                }

                MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
                popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
                popupCardInfo.popupStartAfterLoading = false;
                popupCardInfo.enablePopupStart = true;
                popupCardInfo.StartPopup(buildingInfo);
                popupCardInfo.PopupStart();
                popupCardInfo.UpdatePanelDepth(((eventQueueNotifyCount - eventQueueNotifyIndex) * 100) + 200, -1);
                popupCardInfo.SetSkillInfo(0);
                popupCardInfo.SetLevelUpTag(false, true);
                popupCardInfo.SetNewTag(true);
                popupCardInfo.SetNewPartsTag(true);
                buildingInfo.isNewTag = false;
                buildingInfo.isLVUPTag = false;

                ++currentIndex;
                currentIndex %= listPopupCardInfo.Length;
                yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
                yield return behaviour.StartCoroutine(popupCardInfo.HideStartWithDelayCoroutine(mainMenuPopupCloseDelay));

                // Stays on the same parts card while it still has reveals, so a count of 3 gives
                // three passes.
                if (buildingInfo.tagEventQueueNewParts > 0)
                {
                    --i;
                }
            }
        }

        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (card.tagEventQueueNewPartsComplete)
            {
                if (onStep != null) { onStep(); }
                card.tagEventQueueNewPartsComplete = false;
                if (1 < eventQueueNotifyIndex &&
                    eventQueueNotifyIndex != eventQueueNotifyCount &&
                    eventQueueNotifyIndex % step != 0)
                {
                    continue;
                }

                MBCardInfoPopupAdded popupCardInfo = listPopupCardInfo[currentIndex];
                popupCardInfo.m_objRoot.transform.localPosition = Vector3.zero;
                popupCardInfo.popupStartAfterLoading = false;
                popupCardInfo.enablePopupStart = true;
                popupCardInfo.StartPopup(card);
                popupCardInfo.PopupStart();
                popupCardInfo.UpdatePanelDepth(((eventQueueNotifyCount - eventQueueNotifyIndex) * 100) + 200, -1);
                popupCardInfo.SetSkillInfo(0);
                popupCardInfo.SetLevelUpTag(false, true);
                popupCardInfo.SetNewTag(true);
                popupCardInfo.SetNewPartsTag(false);
                card.isNewTag = false;
                card.isLVUPTag = false;

                ++currentIndex;
                currentIndex %= listPopupCardInfo.Length;
                yield return new WaitForSeconds(popupCardInfo.m_fPopDuration);
                yield return behaviour.StartCoroutine(popupCardInfo.HideStartWithDelayCoroutine(mainMenuPopupCloseDelay));
            }
        }

        // Short pause so the last hide can play before touch is re-enabled.
        yield return new WaitForSeconds(0.5f);
        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
    }

    /// <summary>
    /// Attendance and follow-up popups for the main menu. The attendance key is built from uid, set
    /// and day; if it is not yet recorded, it is recorded and the today mission popup is shown and
    /// waited for. Then, depending on the SNS connection and event windows, it shows the
    /// invite-friends popup and/or the season 2 guide, the daily ticker, the emoticon event and the
    /// comeback reward, waiting for each.
    /// </summary>
    public static IEnumerator EventQueueDailyBonus(bool reward7, bool isStampAni, System.Action endCallback = null)
    {
        // 출석 보상 팝업
        bool bNeedShowDailyBonus = false;
        {
            int set = MBUserInfo.Instance.iAttendSet;
            int day = MBUserInfo.Instance.iAttendDay;
            // Example key: uid "u1", set 2, day 5 gives "u1-2:5"; a new set or day gives a new
            // key, so the popup is due again.
            bNeedShowDailyBonus = !MBUserInfo.Instance.attendRecord.HasRecord(MBUserInfo.Instance.strUID + "-" + set + ":" + day);
            if (bNeedShowDailyBonus)
            {
                // The starting promotion popups are shown once per process, and only on a pass
                // where the attendance popup is due.
                if (MBMainFrame.s_bShowStartingPromotionPopup)
                {
                    MBMainFrame.s_bShowStartingPromotionPopup = false;
                    Kakao3.ShowStartingPromotionPopups();
                }
            }
            // 오늘 보상 받으러가기 팝업
            if (bNeedShowDailyBonus)
            {
                // Recorded before the popup opens, so a later pass with the same key skips it even
                // if this popup does not finish.
                MBUserInfo.Instance.attendRecord.Record(MBUserInfo.Instance.strUID + "-" + set + ":" + day);

                bool bOpenTodayMission = true;
                PopUpMission popup = MBUIStateManager.Instance.PushPopupTodayMission(isStampAni, 3, MBUtil.GetScene010UIRoot());
                popup.onClose = () =>
                {
                    bOpenTodayMission = false;
                };

                // The attendance reward is logged only when design data exists for this set and
                // day.
                MBAttendData attendData = MBAttendData.GetData(set, day);
                if (attendData != null)
                {
                    LogDataForKakao log = new LogDataForKakao();
                    log.label = "출석 보너스";
                    log.valueStr = attendData.m_dayNumber.ToString();
                    log.valueNo = attendData.m_rewardAmount;
                    log.memo = attendData.m_rewardType.ToString();
                    LogForKakao.SendActionLog(LogForKakao.eActionLog.mission_complet, log);
                }
                // endCallback runs through the mission popup's CloseCallback, so it fires only on
                // a pass where the attendance popup is shown.
                popup.CloseCallback = endCallback;
                MBMainFrame.m_curPopUp = popup;
                MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
                while (bOpenTodayMission)
                {
                    yield return null;
                }
            }

            // Each flag is true while its popup is open; the callbacks below clear them and the
            // while loops poll them.
            bool bOpenInviteFriends = false;
            bool bOpenSeason2Guide = false; // 시즌2 가이드 팝업
            System.Action openSeasonGuide = () =>
            {
                bOpenSeason2Guide = false;
            };
            // Runs when the invite popup closes. If the season 2 guide event is on, its tutorial
            // is not done and the main menu is current, it opens the guide and keeps
            // bOpenSeason2Guide true until the guide closes; if the event or tutorial check fails
            // it clears the flag.
            System.Action openInviteEvent = () =>
            {
                bOpenInviteFriends = false;

                if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_season2_guide) && !MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Season2Guide))
                {
                    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                    {
                        bOpenSeason2Guide = true;
                        Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
                        // The guide is marked seen before it is pushed, so it appears once.
                        MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Season2Guide, -1);
                        if (scene != null)
                        {
                            MBUIStateManager.Instance.PushSeasonGuidePoup(scene.m_objRoot.transform, openSeasonGuide);
                        }
                    }
                }
                else
                {
                    bOpenSeason2Guide = false;
                }
            };

            if (Kakao3.IS_SNS_CONNECT)
            {
                if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.open_InviteFriend))
                {
                    // On an attendance pass the invite popup opens first; the guide flag is set
                    // now so the wait below also covers the guide openInviteEvent may open
                    // afterward.
                    if(bNeedShowDailyBonus)
                    {
                        bOpenSeason2Guide = true;
                        bOpenInviteFriends = true;
                        MBUtil.GetScene010MainMenu().LeftBtnGroup.OnpenPopupInviteFriends(0, openInviteEvent, false);

                    }else if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_season2_guide) && !MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Season2Guide)
                                && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                    {
                        // Without an attendance popup the guide opens directly, under the same
                        // event, tutorial and scene conditions.
                        bOpenSeason2Guide = true;
                        Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
                        MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Season2Guide, -1);
                        if (scene != null)
                        {
                            MBUIStateManager.Instance.PushSeasonGuidePoup(scene.m_objRoot.transform, openSeasonGuide);
                        }
                    }

                    // Waits only for the invite popup; the guide wait follows further down.
                    while (bOpenInviteFriends)
                    {
                        yield return null;
                    }
                }
                else if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_season2_guide) && !MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Season2Guide)
                        && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                {
                    bOpenSeason2Guide = true;
                    Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Season2Guide, -1);
                    if (scene != null)
                    {
                        MBUIStateManager.Instance.PushSeasonGuidePoup(scene.m_objRoot.transform, openSeasonGuide);
                    }
                }
            }
            else
            { //카카오 연동 안했으면
                // Without an SNS connection only the guide can open.
                if (MBUtil.IsKaKaoEventTime(eKaKaoEventType.lobby_icon_season2_guide) && !MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.Season2Guide)
                    && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
                {
                    bOpenSeason2Guide = true;
                    Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.Season2Guide, -1);
                    if (scene != null)
                    {
                        MBUIStateManager.Instance.PushSeasonGuidePoup(scene.m_objRoot.transform, openSeasonGuide);
                    }
                }
            }

            // Holds until the guide, if one was opened, closes.
            while (bOpenSeason2Guide)
            {
                yield return null;
            }

            // The daily bonus ticker appears after the popups, and only on an attendance pass.
            if (bNeedShowDailyBonus)
            {
                MBMissionTickerManager.Instance.ShowGoDailyBonus();
            }

            bool bOpenEventBtn1Popup = false;
            // The emoticon event check needs an SNS connection, a non-empty player id, a finished
            // menu tutorial and an open event window.
            if (Kakao3.IS_SNS_CONNECT && !string.IsNullOrEmpty(MBUserInfo.Instance.KakaoPlayerID)
                && FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max
                && MBUtil.IsKaKaoEventTime(eKaKaoEventType.open_Limited2))
            {
                // 카카오 이벤트 확인
                MBUserInfo.Instance.emoticon_reward_status = PlayerPrefs.GetInt(MBUtil.GetLocalKey(MBUserInfo.Instance.strUID, FMPopupEvent2.EventKeyV4), -1);
                // PlayerPrefs returns the -1 default when the key is missing; both -1 and 0 lead
                // to the server request, and any other stored value skips it.
                if (MBUserInfo.Instance.emoticon_reward_status == 0 || MBUserInfo.Instance.emoticon_reward_status == -1)
                {
                    System.Action openEventBtn1Popup = () =>
                    {
                        bOpenEventBtn1Popup = true;
                    };
                    System.Action closeEventBtn1Popup = () =>
                    {
                        bOpenEventBtn1Popup = false;
                    };

                    // The request is given the open and close callbacks; the wait below lasts only
                    // while the open callback has fired and the close one has not.
                    yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncKaKaoEmotion_V3(MBUserInfo.Instance.KakaoPlayerID, null, openEventBtn1Popup, closeEventBtn1Popup));
                    while (bOpenEventBtn1Popup)
                    {
                        yield return null;
                    }
                }
            }

            bool bOpenReturnEventPopup = false;
            // 복귀 유저 보상 팝업
            if (MBUserInfo.Instance.IsComeBackUser)
            {
                // The response sets the waiting flag only when it pushes a popup, so a failed
                // request or an already-rewarded user does not hold the chain.
                NetResponse result = new NetResponse(ret =>
                {
                    if (ret.isSuccess())
                    {
                        string str = (string)ret.retdata["is_reward"];
                        // Any value other than "Y" counts as not yet rewarded, which opens the
                        // comeback popup.
                        bool is_reward = str.Equals("Y") ? true : false;
                        int evt_type = ret.retdata["evt_type"].AsInt;

                        // Event types 1 to 5 register a comeback local notification, once per
                        // process through m_isRegisterReturnEvent.
                        if (evt_type > 0 && evt_type <= 5)
                        { // 보상이 있는 복귀 이벤트라면...
                            if (!LocalNotificationManager.m_isRegisterReturnEvent)
                            {// 로컬 푸시 메시지 등록
                                LocalNotificationManager.m_isRegisterReturnEvent = true;
                                LocalNotificationManager.AddReturnEventLocalNoti(evt_type);
                            }
                        }

                        if (!is_reward)
                        {
                            bOpenReturnEventPopup = true;
                            FMReturnPopup popup = MBUIStateManager.Instance.PushReturnEventPopup();
                            MBUtil.SetLayerIncludeChild(popup.gameObject, 10);    //최상단으로 팝업을 위치시킴
                            popup.SetData(ret);
                            popup.CloseCallback = new System.Action(() =>
                            {//닫히면 닫힌다는 플래그값 가져옴. 팝업은 닫혔음
                                bOpenReturnEventPopup = false;
                            });
                        }
                    }
                });
                yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncComebackEvent(false, result));
                while (bOpenReturnEventPopup)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// For each day event that exists and has not expired, shows a one-button popup with its id
    /// name, numeric id and description, or a fallback text when there is no data. It waits for
    /// each popup to close before the next; a null behaviour ends at once.
    /// </summary>
    public static IEnumerator PlayDayEvent(MonoBehaviour behaviour)
    {
        if (behaviour == null)
        {
            yield break;
        }

        for (int i = 0; i < MBDayEvent.GetCount(); ++i)
        {
            MBDayEvent dayEvent = MBDayEvent.GetDayEvent(i);
            if (dayEvent != null && !dayEvent.IsExpired())
            {
                MBDayEventData data = dayEvent.GetResData();

                string desc = string.Empty;
                {
                    desc = string.Format("{0}: {1}\n", dayEvent.dayEventId.ToString(), (int)dayEvent.dayEventId);
                    if (data != null)
                    {
                        desc += data.desc;
                    }
                    else
                    {
                        desc += "정보 없음";
                    }
                }

                MBPopupLayer popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk("DAY이벤트", desc, 2, 34, false, false, false);
                yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup));
            }
        }
    }

    /// <summary>
    /// Package id remembered when the player leaves the package popup to log in or buy currency; -1
    /// means none. EventQueueShopPackageReserved reopens it.
    /// </summary>
    private static int reservedPackageItemId = -1;
    /// <summary>
    /// Reopens the remembered package only if its info still exists and it can be bought; the id is
    /// cleared first so the same reservation is not reopened again.
    /// </summary>
    public static IEnumerator EventQueueShopPackageReserved(MonoBehaviour behaviour)
    {
        if (reservedPackageItemId != -1)
        {
            MBPackageInfo packageInfo = MBGlobal.Instance().GetPackageInfo(reservedPackageItemId);
            if (packageInfo != null && packageInfo.canBuy)
            {
                MBShopItem shopItem = MBUIPackageInfo.GetShopItem(reservedPackageItemId);
                reservedPackageItemId = -1;
                yield return behaviour.StartCoroutine(EventQueueShopPackage(behaviour, shopItem));
            }
        }
    }

    /// <summary>
    /// Shows each package with open_type 0 that can be bought, one after another, and stops as soon
    /// as a package popup reserves an id, since the player is then being sent elsewhere.
    /// </summary>
    public static IEnumerator EventQueueShopPackage(MonoBehaviour behaviour)
    {
        for (int i = 0; i < MBGlobal.Instance().mListPackageItem.Count; ++i)
        {
            if (reservedPackageItemId != -1)
            {
                break;
            }

            MBPackageInfo packageInfo = MBGlobal.Instance().GetPackageInfo(MBGlobal.Instance().mListPackageItem[i].nID);
            if (packageInfo != null && packageInfo.open_type == 0 && packageInfo.canBuy)
                {
                yield return behaviour.StartCoroutine(EventQueueShopPackage(behaviour, MBGlobal.Instance().mListPackageItem[i]));
            }
        }
    }

    /// <summary>
    /// Repeats the package flow while the inner coroutine asks for a retry, which happens when an
    /// SNS-invite purchase needs a login or ends without friends; any other ending stops the loop.
    /// </summary>
    public static IEnumerator EventQueueShopPackage(MonoBehaviour behaviour, MBShopItem shopItem)
    {
        bool retryEventQueue = false;
        while (true)
        {
            retryEventQueue = false;
            System.Action onRetryEventQueue = () => { retryEventQueue = true; };
            yield return behaviour.StartCoroutine(EventQueueShopPackage(behaviour, shopItem, onRetryEventQueue));
            if (retryEventQueue == false)
            {
                break;
            }
        }
    }

    /// <summary>
    /// One pass of the package flow. It rejects expired or already-bought one-time packages with a
    /// notice, downloads the banner, shows the package popup, and on buy checks funds, collects
    /// invite targets for SNS-invite prices, buys through the in-app store or the server, and shows
    /// the result. popupOpen is the single wait flag for every step, so it is set true before each
    /// popup.
    /// </summary>
    private static IEnumerator EventQueueShopPackage(MonoBehaviour behaviour, MBShopItem shopItem, System.Action onRetryEventQueue)
    {
        // Any earlier reservation is dropped; one is set again only if this pass sends the player
        // to log in or to the currency store.
        reservedPackageItemId = -1;
        MBPackageInfo packageInfo = MBGlobal.Instance().GetPackageInfo(shopItem.nID);
        if (packageInfo == null)
        {
            yield break;
        }

        bool popupOpen = true;
        if (packageInfo.isTimeout)
        {
            popupOpen = true;
            MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_package_timeout_title,
                                                                                              MBText.popup_package_timeout, 2, 34, false, false, false);
            popup1.m_onBtn0 = delegate { popupOpen = false; };
            while (popupOpen)
            {
                yield return null;
            }
            yield break;
        }
        // For is_repeat 0 or 2, available is set true after a successful buy at the end of this
        // method, so such a package gets the timeout notice instead of a second purchase.
        if (packageInfo.is_repeat == 0 || packageInfo.is_repeat == 2)
        {
            if (packageInfo.available)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_package_timeout_title,
                                                                                              MBText.popup_package_timeout, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
                yield break;
            }
        }

        Texture2D textureImage = null;
        System.Action<Texture2D> onDoneImageDownload = (tex) => { textureImage = tex; };
        // The waiting indicator brackets the image download; PopWaiting follows once the download
        // coroutine ends.
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        {
            string platform = MBCommonData.GetPlatform();
            string lang = MBCommonData.getSuffix(MBGlobal.Instance().SettingData.m_eLanguage);
            string imageUrl = packageInfo.img;
            // The URL template carries literal "market" and "languge" tokens, replaced with the
            // platform name and the language suffix.
            imageUrl = imageUrl.Replace("market", platform);
            imageUrl = imageUrl.Replace("languge", lang);
            yield return behaviour.StartCoroutine(MBImageDownload.ImageDownload(imageUrl, onDoneImageDownload));
        }
        MBGlobal.Instance().m_MainFrame.PopWaiting();

        bool clickedButtonBuy = false;
        MBPackagePopup popup = MBUIStateManager.Instance.PushPackageShop();
        popup.uiPackageInfo.packageInfo = packageInfo;
        popup.uiPackageInfo.image.mainTexture = textureImage;
        popup.m_onBtn0 = delegate { popupOpen = false; clickedButtonBuy = true; };
        popup.m_onBtn1 = delegate { popupOpen = false; clickedButtonBuy = false; };
        // While the package popup is open, a social login stores this package id so it can be
        // reopened later; the handler is removed as soon as the popup closes so it cannot fire
        // afterward.
        System.Action MBUIFacebook_onLogin= delegate
        {
            reservedPackageItemId = shopItem.nID;
        };
        MBUIFacebook.onLogin += MBUIFacebook_onLogin;

        while (popupOpen)
        {
            yield return null;
        }
        MBUIFacebook.onLogin -= MBUIFacebook_onLogin;

        if (clickedButtonBuy == false)
        {
            yield break;
        }

        // Not enough of the price currency: plays the shortage sound, shows a popup matching the
        // price type, then ends without buying. The gold and diamond popups offer a trip to the
        // store and reserve this package for later.
        if (MBUtil.CheckForBuyV2(packageInfo.price_type, packageInfo.price) == false)
        {

            MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
            if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.CASH)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title,
                                                                                                  MBText.popup_IAP_fail_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate {
                    popupOpen = false;
                };
                Scene400Store1.m_systemPopup = popup1;
                while (popupOpen)
                {
                    yield return null;
                }
            }
            else if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.GOLD)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_gold_title,
                                                                                                  MBText.popup_lack_gold_text, false, false);
                popup1.m_onBtn0 = delegate
                {
                    reservedPackageItemId = shopItem.nID;
                    Scene400Store1.preTab = Scene400Store1.MBStoreTab.Gold;
                    popupOpen = false;
                };
                popup1.onClose = delegate { popupOpen = false; };
                Scene400Store1.m_systemPopup = popup1;
                while (popupOpen)
                {
                    yield return null;
                }
            }
            else if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.DIAMOND)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(MBText.popup_lack_dia_title,
                                                                                                  MBText.popup_lack_dia_text, false, false);
                popup1.m_onBtn0 = delegate
                {
                    reservedPackageItemId = shopItem.nID;
                    Scene400Store1.GoGemShop(true);
                    popupOpen = false;
                };
                popup1.onClose = delegate { popupOpen = false; };
                Scene400Store1.m_systemPopup = popup1;
                while (popupOpen)
                {
                    yield return null;
                }
            }
            else if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.FRIENDPOINT_GIFTBOX)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_lack_friendpoint_title,
                                                                                                  MBText.popup_lack_friendpoint_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                Scene400Store1.m_systemPopup = popup1;
                while (popupOpen)
                {
                    yield return null;
                }
            }
            yield break;
        }

        List<MBFriendInfo> listFriend = null;
        // SNS-invite packages are paid by inviting friends. Without a social login the player is
        // told and a retry is requested; otherwise the invite popup collects a friend list, and
        // closing it with none also requests a retry.
        if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.SNS_INVITE)
        {
            popupOpen = true;
            if (MBUserInfo.Instance.IsCurrentSocialLogin() == false)
            {
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title,
                                                                                                  "페이스북 로그인이 필요합니다.", 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
                if (onRetryEventQueue != null)
                {
                    onRetryEventQueue();
                }
                yield break;
            }

            popupOpen = true;
            // onInviteComplete fills listFriend, which stays null if the popup closes without
            // completing.
            System.Action<List<MBFriendInfo>> onInviteComplete = (friendList) => { listFriend = friendList; };
            System.Action onPopupInviteClose = () => { popupOpen = false; };

            MBFriendRequestPopup popupInvite = MBUIStateManager.Instance.PushFriendInvite();
            popupInvite.SetInviteState(packageInfo.price, onInviteComplete);
            popupInvite.onClose = onPopupInviteClose;

            while (popupOpen)
            {
                yield return null;
            }
            if (listFriend == null)
            {
                if (onRetryEventQueue != null)
                {
                    onRetryEventQueue();
                }
                yield break;
            }
        }

        bool isSuccessBuyItem = false;
        if (packageInfo.price_type == MB_SHOP_TYPE_PRICE.CASH)
        {
            // In free-shop builds the in-app store is bypassed and a receipt holding only the item
            // id is posted to the server.
            if (MBBuildSetting.IS_FREE_SHOP)
            {
                BuyItemResponse buyResopnse = new BuyItemResponse();
                buyResopnse.onDone = (result) =>
                {
                    popupOpen = false;
                    MBGlobal.Instance().m_MainFrame.PopWaiting();
                    isSuccessBuyItem = result.isSuccess();
                };

                popupOpen = true;
                MBGlobal.Instance().m_MainFrame.PushWaiting();
                IAPReceipt info = new IAPReceipt(string.Empty, shopItem.nID.ToString(), string.Empty, string.Empty);
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(shopItem, info, buyResopnse));

                while (popupOpen)
                {
                    yield return null;
                }
            }
            else
            {
                // Real purchase: failure and cancel callbacks clear the wait and pop the waiting
                // indicator; success sends the store receipt to the server, and the server answer
                // clears the wait.
                IAPCallback callback = new IAPCallback();

                callback.onInAppSuccess = (IAPReceipt info) =>
                {
                    BuyItemResponse buyResopnse = new BuyItemResponse();
                    buyResopnse.onDone = (result) =>
                    {
                        popupOpen = false;
                        MBGlobal.Instance().m_MainFrame.PopWaiting();
                        isSuccessBuyItem = result.isSuccess();
                    };
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItemWithIAP(shopItem, info, buyResopnse));
                };

                callback.onInAppFail = () =>
                {
                    popupOpen = false;
                    MBGlobal.Instance().m_MainFrame.PopWaiting();
                };

                callback.onInAppCancel = () =>
                {
                    popupOpen = false;
                    MBGlobal.Instance().m_MainFrame.PopWaiting();
                };

                popupOpen = true;

                // PushWaiting is paired with exactly one PopWaiting, in whichever callback ends
                // the purchase.
                MBGlobal.Instance().m_MainFrame.PushWaiting();
                InApp.BuyItem(shopItem.nID, callback);

                while (popupOpen)
                {
                    yield return null;
                }
            }

            // isSuccessBuyItem holds the server's answer; a store failure or cancel leaves it
            // false and shows the failure popup.
            if (isSuccessBuyItem)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_shop_package_success_title,
                                                                                                  MBText.popup_shop_package_success_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
            }
            else
            {
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title,
                                                                                                  MBText.popup_IAP_fail_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
            }
        }
        else
        {
            // Other price types go straight to the server together with the invite list, which is
            // null unless the price is SNS invite.
            popupOpen = true;
            System.Action<NetResponse> onDoneRequestFuncBuyItem = (result) =>
            {
                MBGlobal.Instance().m_MainFrame.PopWaiting();
                isSuccessBuyItem = result.isSuccess();
                popupOpen = false;
            };
            BuyItemResponse buyResopnse = new BuyItemResponse();
            buyResopnse.onDone = (onDoneRequestFuncBuyItem);
            behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse, listFriend));
            while (popupOpen)
            {
                yield return null;
            }

            if (isSuccessBuyItem)
            {
                popupOpen = true;
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_shop_package_success_title,
                                                                                                  MBText.popup_shop_package_success_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
            }
            else
            {
                MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_IAP_fail_title,
                                                                                                  MBText.popup_IAP_fail_text, 2, 34, false, false, false);
                popup1.m_onBtn0 = delegate { popupOpen = false; };
                while (popupOpen)
                {
                    yield return null;
                }
            }
        }

        // A successful purchase marks the package available, which the checks at the top treat as
        // already bought for one-time packages.
        if (isSuccessBuyItem)
        {
            packageInfo.available = true;
        }
    }

    /// <summary>
    /// Shows each card tagged for level-up one at a time: clears the tag, waits intervalEventQueue,
    /// plays the level-up animation in a card popup and waits for it to close. Fast skip stops it
    /// at the next card, leaving later tags set.
    /// </summary>
    public static IEnumerator EventQueuePopupBuildingCardLevelUp(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (applyFastSkipEventQueue)
            {
                break;
            }
            if (card.tagEventQueueLevelUp)
            {
                if (onStep != null) { onStep(); }
                card.tagEventQueueLevelUp = false;
                yield return new WaitForSeconds(intervalEventQueue);
                MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(card, null, true);
                popupCardInfo.PlayLevelUp(false);
                if (onFinishedAnimation != null)
                {
                    onFinishedAnimation();
                }
                yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));
            }
        }
    }

    /// <summary>
    /// Shows one popup per pending parts unit on each parts card. It decrements the count before
    /// showing and repeats the same index while units remain, so a card with 3 shows three popups
    /// in a row. Fast skip stops it at the next pass.
    /// </summary>
    public static IEnumerator EventQueuePopupMailBuildingParts(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        for (int i = 0; i < MBUserInfo.Instance.listBuildingParts.Count; ++i)
        {
            if (applyFastSkipEventQueue)
            {
                break;
            }
            if (MBUserInfo.Instance.listBuildingParts[i].tagEventQueueNewParts > 0)
            {
                if (onStep != null) { onStep(); }
                MBUserInfo.Instance.listBuildingParts[i].tagEventQueueNewParts -= 1;
                yield return new WaitForSeconds(intervalEventQueue);

                yield return behaviour.StartCoroutine(EventQueuePopupMailBuildingParts(behaviour, MBUserInfo.Instance.listBuildingParts[i], onFinishedAnimation));

                if (MBUserInfo.Instance.listBuildingParts[i].tagEventQueueNewParts > 0)
                {
                    // 연속으로 연출
                    --i;
                }
            }
        }
    }

    /// <summary>
    /// Single parts reveal: a card popup with no buttons or background, the new and new-parts tags
    /// on and the level-up tag off; the card's own level-up flag is cleared too.
    /// </summary>
    public static IEnumerator EventQueuePopupMailBuildingParts(MonoBehaviour behaviour, MBInfoCard card, System.Action onFinishedAnimation = null)
    {
        MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(card, null, true);
        popupCardInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        popupCardInfo.SetLevelUpTag(false, true);
        card.isLVUPTag = false;
        popupCardInfo.SetNewPartsTag(true);
        popupCardInfo.SetNewTag(true);
        popupCardInfo.SetActiveBackground(false);
        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));
    }

    /// <summary>
    /// Shows the parts-complete animation for each card tagged for it, clearing each tag first;
    /// fast skip stops at the next card.
    /// </summary>
    public static IEnumerator EventQueuePopupBuildingCardNewPartsComplete(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
        {
            if (applyFastSkipEventQueue)
            {
                break;
            }
            if (MBUserInfo.Instance.listCard[i].tagEventQueueNewPartsComplete)
            {
                if (onStep != null) { onStep(); }
                MBUserInfo.Instance.listCard[i].tagEventQueueNewPartsComplete = false;
                yield return new WaitForSeconds(intervalEventQueue);

                yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNewPartsComplete(behaviour, MBUserInfo.Instance.listCard[i], onFinishedAnimation));
            }
        }
    }

    /// <summary>
    /// Parts-complete reveal with touch disabled: the animation's end callback schedules, 1.5 s
    /// later, the callback that re-enables touch and ends the wait, so the popup cannot be closed
    /// before the animation plus that pause.
    /// </summary>
    public static IEnumerator EventQueuePopupBuildingCardNewPartsComplete(MonoBehaviour behaviour, MBInfoCard card, System.Action onFinishedAnimation = null)
    {
        bool enableStandByOpenAniForEventQueue = true;

        bool playPartsComplete = true;
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);
        System.Action onFinishedPartsComplete = () =>
        {
            playPartsComplete = false;
            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        };
        System.Action onFinishedPlay = () =>
        {
            MBGlobal.Instance().DelayFunc(1.5f, onFinishedPartsComplete);
        };

        // isNewTag is raised only around the push and reset right after, so the card is not left
        // marked new.
        card.isNewTag = true;
        MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(card, null, true);
        popupCardInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        popupCardInfo.SetLevelUpTag(false, true);
        popupCardInfo.SetNewPartsTag(false);
        // The comparison is with a local that is always true, so the new tag shows exactly when
        // applyFastSkipEventQueue is true.
        popupCardInfo.SetNewTag(applyFastSkipEventQueue == enableStandByOpenAniForEventQueue);
        popupCardInfo.SetActiveBackground(false);
        popupCardInfo.PlayPartsComplete(onFinishedPlay);
        card.isNewTag = false;
        card.isLVUPTag = false;
        while (playPartsComplete)
        {
            yield return null;
        }
        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));
    }

    /// <summary>
    /// Standalone parts-complete reveal outside the queue: touch returns 1.5 s after the animation
    /// ends, and the coroutine waits for the popup's m_onClose rather than WaitForClose.
    /// </summary>
    public static IEnumerator PlayBuildingNewByParts(MonoBehaviour behaviour, MBInfoCard card)
    {
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);
        System.Action onFinishedPartsComplete = () =>
        {
            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        };
        System.Action onFinishedPlay = () =>
        {
            MBGlobal.Instance().DelayFunc(1.5f, onFinishedPartsComplete);
        };

        card.isNewTag = true;
        bool openedPopup = true;
        MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(card, null, false);
        popupCardInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        popupCardInfo.SetLevelUpTag(false, true);
        popupCardInfo.SetNewTag(false);
        popupCardInfo.SetNewPartsTag(false);
        popupCardInfo.PlayPartsComplete(onFinishedPlay);
        card.isNewTag = false;
        card.isLVUPTag = false;
        popupCardInfo.m_onClose = delegate
        {
            openedPopup = false;
        };
        while (openedPopup)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Before granting items, building cards or parts that would overflow their inventory lead to
    /// the sell prompt; anything else is passed to MBUtil.CheckInven.
    /// </summary>
    public static IEnumerator PlayCheckInventory(MonoBehaviour behaviour,
        MB_SHOP_TYPE_ITEM itemType,
        int amount)
    {
        if (MBUtil.IsBuildingItem(itemType) &&
            MBUtil.CheckBuildingCardInven(amount) == false)
        {
            yield return behaviour.StartCoroutine(PlayCheckBuildingInventory(behaviour, amount));
        }
        else if (MBUtil.IsBuildingPartsItem(itemType) &&
            MBUtil.CheckBuildingPartsInven(amount) == false)
        {
            yield return behaviour.StartCoroutine(PlayCheckBuildingPartsInventory(behaviour, amount));
        }
        else
        {
            MBUtil.CheckInven(itemType, amount);
        }
    }

    /// <summary>
    /// Asks whether to sell buildings when the building inventory cannot take amount more, with
    /// negative amounts treated as 0. Yes opens the sell tutorial if it can play, otherwise the
    /// reserved-building sell popup, and waits for it to close; No simply returns.
    /// </summary>
    public static IEnumerator PlayCheckBuildingInventory(MonoBehaviour behaviour, int amount)
    {
        if (amount < 0)
        {
            amount = 0;
        }
        if (MBUtil.CheckBuildingCardInven(amount) == false)
        {
            bool openedPopupBuildingPartsSellYesNo = true;
            bool openedPopupBuildingPartsSell = false;
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_eventqueue_buildingcard_sell_title,
                                                                                         MBText.popup_eventqueue_buildingcard_sell_text, false);
            popup.m_onBtn0 = delegate
            {
                openedPopupBuildingPartsSellYesNo = false;
                openedPopupBuildingPartsSell = true;
            };
            popup.m_onBtn1 = delegate
            {
                openedPopupBuildingPartsSellYesNo = false;
            };
            while (openedPopupBuildingPartsSellYesNo)
            {
                yield return null;
            }
            if (openedPopupBuildingPartsSell)
            {
                if (MBMenuTutorialManager.CanPlay(MB_MENU_TUTORIAL_TYPE.BUILDING_SELL))
                {
                    yield return behaviour.StartCoroutine(MBMenuTutorialManager.PlayBuildingSell(behaviour, 1));
                }
                else
                {
                    MBBuildingCardSellPopup popup2 = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingCardReserved, true, false, 0, false);
                    popup2.onClose = delegate
                    {
                        openedPopupBuildingPartsSell = false;
                    };
                    while (openedPopupBuildingPartsSell)
                    {
                        yield return null;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Same prompt for building parts; Yes opens the parts sell popup directly, with no tutorial
    /// branch.
    /// </summary>
    public static IEnumerator PlayCheckBuildingPartsInventory(MonoBehaviour behaviour, int amount)
    {
        if (amount < 0)
        {
            amount = 0;
        }
        if (MBUtil.CheckBuildingPartsInven(amount) == false)
        {
            bool openedPopupBuildingPartsSellYesNo = true;
            bool openedPopupBuildingPartsSell = false;
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_eventqueue_buildingcard_sell_title,
                                                                                         MBText.popup_eventqueue_buildingcard_sell_text, false);
            popup.m_onBtn0 = delegate
            {
                openedPopupBuildingPartsSellYesNo = false;
                openedPopupBuildingPartsSell = true;
            };
            popup.m_onBtn1 = delegate
            {
                openedPopupBuildingPartsSellYesNo = false;
            };
            while (openedPopupBuildingPartsSellYesNo)
            {
                yield return null;
            }
            if (openedPopupBuildingPartsSell)
            {
                MBBuildingCardSellPopup popup2 = MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingParts, true, false, 0, false);
                popup2.onClose = delegate
                {
                    openedPopupBuildingPartsSell = false;
                };
                while (openedPopupBuildingPartsSell)
                {
                    yield return null;
                }
            }
        }
    }

    /// <summary>
    /// Shows the new-card popup for each card tagged new, calling onStep first; fast skip stops at
    /// the next card.
    /// </summary>
    public static IEnumerator EventQueuePopupBuildingCardNew(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (applyFastSkipEventQueue)
            {
                break;
            }
            if (card.tagEventQueueNew)
            {
                if (onStep != null) { onStep(); }

                yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, card, onFinishedAnimation));
            }
        }
    }

    /// <summary>
    /// Clears the tag itself, so it can also be called directly for any card, as the debug relay
    /// does, and still shows the popup.
    /// </summary>
    public static IEnumerator EventQueuePopupBuildingCardNew(MonoBehaviour behaviour, MBInfoCard card, System.Action onFinishedAnimation = null)
    {
        card.tagEventQueueNew = false;
        card.isNewTag = true;
        MBCardInfoPopupAdded popupCardInfo = MBUIStateManager.Instance.PushCardInfoPopupAdded(card, null, true);
        popupCardInfo.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        popupCardInfo.SetLevelUpTag(false, true);
        popupCardInfo.SetNewTag(true);
        popupCardInfo.SetActiveBackground(false);
        card.isNewTag = false;
        card.isLVUPTag = false;
        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popupCardInfo));
    }

    /// <summary>
    /// Counts of building-card and parts mails that PlayRecieveAllMailForEventQueue left unclaimed
    /// for lack of space; read by PlayBuildingInventoryLackPopup.
    /// </summary>
    public static int buildingInvenLackCount = 0;
    public static int buildingPartsInvenLackCount = 0;
    /// <summary>
    /// Warns about mail left in the mailbox for lack of inventory, picking the text for buildings
    /// only, parts only or both; either button closes it. Nothing is shown when both counts are 0.
    /// </summary>
    public static IEnumerator PlayBuildingInventoryLackPopup(MonoBehaviour behaviour, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        if (buildingInvenLackCount == 0 && buildingPartsInvenLackCount == 0)
        {
            yield break;
        }

        string popupTitle = MBText.popup_building_inventory_lack_title;
        string popupDesc = string.Empty;
        if (buildingInvenLackCount > 0 && buildingPartsInvenLackCount > 0)
        {
            popupDesc = string.Format(MBText.popup_building_inventory_lack_desc3, buildingInvenLackCount, buildingPartsInvenLackCount);
        }
        else if (buildingInvenLackCount > 0)
        {
            popupDesc = string.Format(MBText.popup_building_inventory_lack_desc1, buildingInvenLackCount);
        }
        else if (buildingPartsInvenLackCount > 0)
        {
            popupDesc = string.Format(MBText.popup_building_inventory_lack_desc2, buildingPartsInvenLackCount);
        }

        bool opendPopup = true;
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(popupTitle, popupDesc, false);
        popup.m_onBtn0 = () => opendPopup = false;
        popup.m_onBtn1 = () => opendPopup = false;
        while (opendPopup)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Marks the app review as showable once a pack result holds a building whose grade value is 4
    /// or more. It does nothing when reviews are off, the review reward is already taken, or the
    /// flag is already set.
    /// </summary>
    public static void RecordBuildingPackResult(List<MBInfoCard> buildingInfoList)
    {
        if (MBDesignData.CanReview() == false)
        {
            return;
        }
        if (MBUserInfo.Instance.reviewReward)
        {
            return;
        }
        if (appReview_canShowAppReview)
        {
            return;
        }
        for (int i = 0; i < buildingInfoList.Count; ++i)
        {
            if (4 <= (int)buildingInfoList[i].grade)
            {
                appReview_canShowAppReview = true;
                break;
            }
        }
    }

    /// <summary>
    /// Same for character packs, with a grade value of 3 or more.
    /// </summary>
    public static void RecordCharacterPackResult(List<MBInfoCharacterData> characterInfoList)
    {
        if (MBDesignData.CanReview() == false)
        {
            return;
        }
        if (MBUserInfo.Instance.reviewReward)
        {
            return;
        }
        if (appReview_canShowAppReview)
        {
            return;
        }
        for (int i = 0; i < characterInfoList.Count; ++i)
        {
            if (3 <= characterInfoList[i].GetCharacterData().gradeInt)
            {
                appReview_canShowAppReview = true;
                break;
            }
        }
    }

    /// <summary>
    /// Lets a caller suppress the next PlayBuildingArrangement once; it is cleared when consumed.
    /// </summary>
    public static bool isSkipOnce_buildingArrangement = false;
    /// <summary>
    /// Offers to rearrange the building deck when MBUtilBuilding reports it can. On Yes it
    /// arranges, saves the deck, runs the building mission, calls onFinishArrangement and shows the
    /// result. onResult runs after either answer, but not when the prompt is suppressed or not
    /// needed.
    /// </summary>
    public static IEnumerator PlayBuildingArrangement(MonoBehaviour behaviour, System.Action onFinishArrangement = null, System.Action onResult = null)
    {
        if (isSkipOnce_buildingArrangement)
        {
            isSkipOnce_buildingArrangement = false;
            yield break;
        }
        bool canArrangement = MBUtilBuilding.CanArrangementForEventQueue();
        if (canArrangement == false)
        {
            yield break;
        }
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.carddeck_rearrangement_title, MBText.carddeck_rearrangement_text, false);
        popup.m_onBtn0 = delegate
        {
            canArrangement = true;
        };
        popup.m_onBtn1 = delegate
        {
            canArrangement = false;
        };
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup));

        if (canArrangement)
        {
            MBUtilBuilding.ArrangeResult[] arrangementResults = MBUtilBuilding.Arrangement();
            List<MBInfoCard> listCardUsing = new List<MBInfoCard>();
            List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
            for (int i = 0; i < listUserCard.Count; ++i)
            {
                MBInfoCard card = listUserCard[i];
                if (card.m_deckNation > 0)
                {
                    listCardUsing.Add(card);
                }
            }

            yield return behaviour.StartCoroutine(MBUtilBuilding.PlaySaveBuildingDeck(behaviour));
            yield return behaviour.StartCoroutine(MBUtilBuilding.PlayBuildingMission(behaviour));

            if (onFinishArrangement != null)
            {
                onFinishArrangement();
            }
            MBBuildingArrangementResultPopup popup2 = MBUIStateManager.Instance.PushBuildingArrangementResultPopup(arrangementResults);
            yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup2));
        }
        if (onResult != null)
        {
            onResult();
        }
    }

    /// <summary>
    /// Uses the cards collected by EventQueueSceneMainMenu as the trigger list.
    /// </summary>
    public static IEnumerator PlayBuildingFirstGradeUp(MonoBehaviour behaviour, System.Action onResult = null)
    {
        yield return behaviour.StartCoroutine(PlayBuildingFirstGradeUp(behaviour, listIssueGradeUp, onResult));
    }

    /// <summary>
    /// If the trigger list has any card, offers the grade-up chance for the first in-deck card that
    /// CanGradeUp(true) accepts; at most one offer is made per call. onResult is not called when
    /// the list is empty.
    /// </summary>
    public static IEnumerator PlayBuildingFirstGradeUp(MonoBehaviour behaviour, List<MBInfoCard> listSubBuilding, System.Action onResult = null)
    {
        if (listSubBuilding.Count == 0)
        {
            yield break;
        }
        List<MBInfoCard> listMainBuilding = new List<MBInfoCard>();
        List<MBInfoCard> listUserCard = MBUserInfo.Instance.listCard;
        for (int i = 0; i < listUserCard.Count; ++i)
        {
            MBInfoCard card = listUserCard[i];
            if (card.m_deckNation > 0 && card.CanGradeUp(true))
            {
                listMainBuilding.Add(card);
            }
        }
        if (listMainBuilding.Count > 0)
        {
            yield return behaviour.StartCoroutine(PlayBuildingFirstGradeUp(behaviour, listMainBuilding[0]));
        }

        if (onResult != null)
        {
            onResult();
        }
    }

    public static IEnumerator PlayBuildingFirstGradeUp(MonoBehaviour behaviour, MBInfoCard buildingInfo, System.Action onResult = null)
    {
        yield return behaviour.StartCoroutine(MBMenuTutorialManager.PlayBuildingGradeUpChance(behaviour, buildingInfo));
        if (onResult != null)
        {
            onResult();
        }
    }

    /// <summary>
    /// Page index and total for the info popup, shared by PlayInGameEventQueue,
    /// PlayCardEventAnimation and PlayFastSkipMainMenuEventQueue; the first two reset them at their
    /// start.
    /// </summary>
    private static int eventQueueNotifyIndex = 0;
    private static int eventQueueNotifyCount = 0;

    /// <summary>
    /// If the current character is tagged for experience gain, clears the tag and shows the update
    /// popup against usingCharacterBefore. Nothing runs during fast skip.
    /// </summary>
    public static IEnumerator EventQueueCharacterGetExp(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        if (applyFastSkipEventQueue)
        {
            yield break;
        }
        if (MBUserInfo.Instance.usingCharacter.tagEventQueueGetExp == false)
        {
            yield break;
        }

        MBUserInfo.Instance.usingCharacter.tagEventQueueGetExp = false;
        if (onStep != null) { onStep(); }
        MBCharacterInfoPopupUpdate popup = MBUIStateManager.Instance.PushCharacterInfoPopupUpdate(MBUserInfo.Instance.usingCharacter, usingCharacterBefore, false);
        popup.SetActiveBackground(false);
        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup));
    }

    /// <summary>
    /// Same for the character level-up tag, using the level-up popup.
    /// </summary>
    public static IEnumerator EventQueueCharacterLevelUp(MonoBehaviour behaviour, System.Action onStep = null, System.Action onFinishedAnimation = null)
    {
        if (applyFastSkipEventQueue)
        {
            yield break;
        }
        if (MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp == false)
        {
            yield break;
        }

        MBUserInfo.Instance.usingCharacter.tagEventQueueLevelUp = false;
        if (onStep != null) { onStep(); }
        MBCharacterInfoPopupAdded popup = MBUIStateManager.Instance.PushCharacterInfoPopupAdded(MBUserInfo.Instance.usingCharacter, usingCharacterBefore, false);
        popup.SetActiveBackground(false);
        if (onFinishedAnimation != null)
        {
            onFinishedAnimation();
        }
        yield return behaviour.StartCoroutine(MBPopupLayer.WaitForClose(popup));
    }

    /// <summary>
    /// Shows, one after another, each notice with openType 0 that is not read, not in the notice
    /// log and meant for the current scene; expired log entries are removed first.
    /// </summary>
    public static IEnumerator EventQueueNoticeEvent(MonoBehaviour behaviour)
    {
        MBGlobal.Instance().RemoveExpiredNoticeLog();

        for (int i = 0; i < MBGlobal.Instance().mListNoticeInfo.Count; ++i)
        {
            MBNoticeInfo noticeInfo = MBGlobal.Instance().mListNoticeInfo[i];
            if (noticeInfo.openType == 0 &&
                !MBNoticeInfo.listNoticeRead.Contains(noticeInfo.id) &&
                !MBGlobal.Instance().mNoticeLog.ContainsKey(noticeInfo.id) &&
                CanShowNoticeOnCurrentScene(noticeInfo))
            {
                yield return behaviour.StartCoroutine(EventQueueNoticeEvent(behaviour, noticeInfo));
            }
        }
    }

    /// <summary>
    /// Downloads the notice image behind a waiting indicator, shows the image notice with its
    /// button text and time limit, and waits; closing it calls SaveLog.
    /// </summary>
    public static IEnumerator EventQueueNoticeEvent(MonoBehaviour behaviour, MBNoticeInfo noticeInfo)
    {
        if (noticeInfo == null)
        {
            yield break;
        }

        Texture2D textureImage = null;
        System.Action<Texture2D> onDoneImageDownload = (tex) => { textureImage = tex; };
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        yield return behaviour.StartCoroutine(MBImageDownload.ImageDownload(noticeInfo.imageUrl, onDoneImageDownload));
        MBGlobal.Instance().m_MainFrame.PopWaiting();

        bool popupOpen = true;
        MBImageNoticePopup popup = MBUIStateManager.Instance.PushPopupImageNotice(noticeInfo);
        popup.image.mainTexture = textureImage;
        popup.SetButtonShowText(noticeInfo.type);   //보여지는 text를 type에 따라서 다르게 하자.
        popup.SetTime(noticeInfo.timelimit);

        popup.UpdateInfo();
        popup.onClose = delegate
        {
            popupOpen = false;
            popup.SaveLog();
        };
        while (popupOpen)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Pushes the season reward popup and waits for IsSeasonRewardClose. The flag is not reset
    /// here, so it must be false before this runs or the wait ends at once.
    /// </summary>
    public static IEnumerator CoSeasonReward(MonoBehaviour behaviour)
    {
        MBUIStateManager.Instance.PushSeasonRewardPopup(MBUtil.GetScene010UIRoot());
        while (IsSeasonRewardClose == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Shows the world weekly ranking result only when a reward type and a positive amount are set;
    /// closing clears the result so it is shown once.
    /// </summary>
    public static IEnumerator PlayWeeklyWorldRankingResult(MonoBehaviour behaviour)
    {
        bool hasResult = false;
        if (MBWeeklyRankingResult.worldResult.rewardType != MB_SHOP_TYPE_ITEM.NONE &&
            MBWeeklyRankingResult.worldResult.rewardAmount > 0)
        {
            hasResult = true;
        }
        if (hasResult == false)
        {
            yield break;
        }

        bool popupOpen = true;
        MBWeeklyRankingResultPopup popup = MBUIStateManager.Instance.PushWeeklyRankingResultPopup();
        popup.isWorldRank = true;
        if (popup != null)
        {
            popup.onClose = () =>
            {
                MBWeeklyRankingResult.worldResult.Clear();
                popupOpen = false;
            };
            while (popupOpen)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Same for the friend weekly ranking result.
    /// </summary>
    public static IEnumerator PlayWeeklyFriendRankingResult(MonoBehaviour behaviour)
    {
        bool hasResult = false;
        if (MBWeeklyRankingResult.friendResult.rewardType != MB_SHOP_TYPE_ITEM.NONE &&
            MBWeeklyRankingResult.friendResult.rewardAmount > 0)
        {
            hasResult = true;
        }
        if (hasResult == false)
        {
            yield break;
        }

        bool popupOpen = true;
        MBWeeklyRankingResultPopup popup = MBUIStateManager.Instance.PushWeeklyRankingResultPopup();
        popup.isWorldRank = false;
        if (popup != null)
        {
            popup.onClose = () =>
            {
                MBWeeklyRankingResult.friendResult.Clear();
                popupOpen = false;
            };
            while (popupOpen)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Opens the money refill when money plus safe money is below the basic charge quantity, the
    /// tutorial is done and no refill popup is open, then waits until bViewRefillPopup clears.
    /// Example: base 1000, money 300, safe 400 gives 700 &lt; 1000, so the refill opens.
    /// </summary>
    private static IEnumerator CoMoneyRefill()
    {
        double dCheckBaseMoney = MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity;
        if (dCheckBaseMoney > MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money &&
            FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.Max &&
            !MBGlobal.Instance().bViewRefillPopup)
        {
            // 리필 등등
            MBTopInfomation.Instance.onClickedRefillMoney(false);
            while (MBGlobal.Instance().bViewRefillPopup)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Claims pending building card and parts mail for the reveal queue. Each pass fetches
    /// event-queue mail of the listed types, keeps what fits in the inventory and counts the rest
    /// in the lack counters, claims the kept mail in one request, and clears every fetched mail's
    /// tag. It loops again while any parts card holds at least a full set.
    /// </summary>
    public static IEnumerator PlayRecieveAllMailForEventQueue(MonoBehaviour behaviour)
    {
        bool needsRequestBuildingParts = true;
        while (needsRequestBuildingParts)
        {
            NetResponse result = new NetResponse();
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailForEventQueue(MBGlobal.Instance().SettingData.m_eLanguage,
                                                                                                                             listShopTypeForMailEventQueue,
                                                                                                                             result, true));

            List<MBMailInfo> mailInfoList = new List<MBMailInfo>();
            List<MBMailInfo> listUserMail = MBUserInfo.Instance.listMailForEventQueue;
            int newPartsInvenCount = 0;
            for (int i = 0; i < listUserMail.Count; ++i)
            {
                MBMailInfo mailInfo = listUserMail[i];

                if (mailInfo.tagEventQueue && mailInfo.IsBuildingItem())
                {
                    // A building card mail is kept while the building inventory has room for one
                    // more card.
                    if (MBUtil.CheckBuildingCardInven(1))
                    {
                        mailInfoList.Add(mailInfo);
                    }
                    else
                    {
                        ++buildingInvenLackCount;
                    }
                }
                if (mailInfo.tagEventQueue && mailInfo.IsBuildingPartsItem())
                {
                    int buildingId = 0;
                    // The reward detail is parsed as a building id, with 0 on a failed parse.
                    // Parts for an id the player already holds take no new slot and are kept
                    // without a space check; parts of a new id need room for one more kind beyond
                    // those already kept in this pass, so with 2 new kinds kept the check is for
                    // 3.
                    int.TryParse(mailInfo.reward.detail, out buildingId);
                    // 해당 건물이 없을 시만 인벤토리 수량을 체크해서 받을 수 있도록 한다.
                    if (MBUtil.ContainsBuildingPartsId(buildingId))
                    {
                        mailInfoList.Add(mailInfo);
                    }
                    else if (MBUtil.CheckBuildingPartsInven(newPartsInvenCount + 1))
                    {
                        mailInfoList.Add(mailInfo);
                        ++newPartsInvenCount;
                    }
                    else
                    {
                        ++buildingPartsInvenLackCount;
                    }
                }
            }

            // Nothing is sent when no mail fits.
            if (mailInfoList.Count > 0)
            {
                MBNetworkHTTP.MailResponse mailResponse = new MBNetworkHTTP.MailResponse();
                yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailReward(mailInfoList, null, null, null, true, mailResponse, FM_MailType.None));
            }

            // Tags are cleared on every fetched mail, kept or not, so mail left behind is not
            // taken again in this pass.
            for (int i = 0; i < listUserMail.Count; ++i)
            {
                MBMailInfo mailInfo = listUserMail[i];
                mailInfo.tagEventQueue = false;
            }

            needsRequestBuildingParts = false;
            List<MBInfoCard> listBuildingParts = MBUserInfo.Instance.listBuildingParts;
            for (int i = 0; i < listBuildingParts.Count; ++i)
            {
                MBInfoCard card = listBuildingParts[i];
                // A card at or above its set size gets the remainder as pending reveals: max 10
                // and count 23 give 3. Any such card makes the fetch repeat.
                if (card.partsMaxCount <= card.partsCount)
                {
                    needsRequestBuildingParts = true;
                    card.tagEventQueueNewParts = card.partsCount % card.partsMaxCount;
                }
            }

            if (needsRequestBuildingParts)
            {
                Dictionary<int, int> buildingParts = new Dictionary<int, int>();
                for (int i = 0; i < listBuildingParts.Count; ++i)
                {
                    MBInfoCard card = listBuildingParts[i];
                    if (card.tagEventQueueNewParts > 0)
                    {
                        buildingParts.Add(card.m_nId, card.tagEventQueueNewParts);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Claims every mail in the given list that CanRecieveAll allows, after clearing reveal tags,
    /// and adds each batch's counts and lists into response. When a batch leaves parts that can
    /// make a building, the mail list is refreshed and claimable mail is collected again; the loop
    /// ends when no refresh is asked for or nothing is claimable. The sound plays once if anything
    /// was claimable at the start.
    /// </summary>
    public static IEnumerator PlayRecieveAllMail(MonoBehaviour behaviour, MBNetworkHTTP.MailResponse response, List<MBMailInfo> _curListMail, FM_MailType _mailType)
    {
        ClearEventQueueTags();

        List<MBMailInfo> mails = new List<MBMailInfo>();
        List<MBMailInfo> listUserMail = _curListMail;
        for (int i = 0; i < listUserMail.Count; ++i)
        {
            MBMailInfo mail = listUserMail[i];
            if (mail.CanRecieveAll())
            {
                mails.Add(mail);
            }
        }

        if (mails.Count > 0)
        {
            MBSoundManager.Instance().PlayOneShot("get_present", 1f);
        }

        while (mails.Count > 0)
        {
            MBNetworkHTTP.MailResponse responseMail = new MBNetworkHTTP.MailResponse();
            yield return behaviour.StartCoroutine(PlayRecieveMail(behaviour, mails, responseMail, false, _mailType));

            if (responseMail.isSuccess())
            {
                response.m_iFailCount += responseMail.m_iFailCount;
                response.m_iSuccessCount += responseMail.m_iSuccessCount;
                response.m_listMailInfo.AddRange(responseMail.m_listMailInfo);
                response.m_listBuilding.AddRange(responseMail.m_listBuilding);
                response.m_listRewarded.AddRange(responseMail.m_listRewarded);
                // The max game money value is taken from the latest successful batch, not summed.
                response.m_max_gamemoney_mail = responseMail.m_max_gamemoney_mail;
            }

            mails.Clear();
            if (responseMail.needRefreshMailList)
            {
                NetResponse resultMailRefresh = new NetResponse();
                yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMail(MBGlobal.Instance().SettingData.m_eLanguage, resultMailRefresh));

                for (int i = 0; i < listUserMail.Count; ++i)
                {
                    MBMailInfo mail = listUserMail[i];
                    if (mail.CanRecieveAll())
                    {
                        mails.Add(mail);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Claims the given mail, clears their tags, and sets response.needRefreshMailList when any
    /// parts card can make a building, giving that card the remainder of count over set size as
    /// pending reveals. An empty list sends no request but still checks the parts.
    /// </summary>
    public static IEnumerator PlayRecieveMail(MonoBehaviour behaviour, List<MBMailInfo> mailInfoList, MBNetworkHTTP.MailResponse response, bool isDebugMode = false, FM_MailType _mailType = FM_MailType.Normal)
    {
        if (mailInfoList.Count > 0)
        {
            yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailReward(mailInfoList, null, null, null, true, response, _mailType));
        }

        for (int i = 0; i < mailInfoList.Count; ++i)
        {
            MBMailInfo mailInfo = mailInfoList[i];
            mailInfo.tagEventQueue = false;
        }
        // 조각 처리.
        bool needsRequestBuildingParts = false;
        List<MBInfoCard> listBuildingParts = MBUserInfo.Instance.listBuildingParts;
        for (int i = 0; i < listBuildingParts.Count; ++i)
        {
            MBInfoCard card = listBuildingParts[i];
            if (card.CanMakeBuilding)
            {
                needsRequestBuildingParts = true;
                card.tagEventQueueNewParts = card.partsCount % card.partsMaxCount;
            }
        }

        response.needRefreshMailList = needsRequestBuildingParts;
        if (needsRequestBuildingParts)
        {
            Dictionary<int, int> buildingParts = new Dictionary<int, int>();
            for (int i = 0; i < listBuildingParts.Count; ++i)
            {
                MBInfoCard card = listBuildingParts[i];
                if (card.tagEventQueueNewParts > 0)
                {
                    buildingParts.Add(card.m_nId, card.tagEventQueueNewParts);
                }
            }
        }
    }

    /// <summary>
    /// A notice shows only in the scene its showScene maps to; an unmapped scene matches nothing.
    /// </summary>
    private static bool CanShowNoticeOnCurrentScene(MBNoticeInfo noticeInfo)
    {
        MB_SCENE noticeScene = MBSceneManager.ToClientScene(noticeInfo.showScene);
        if (noticeScene == MB_SCENE.NULL)
        {
            return false;
        }

        MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene();
        if (noticeScene != currentScene)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Pending push notifications by type, filled by AddNotification and shown by
    /// EventQueueNotification; 100 is the initial capacity.
    /// </summary>
    public static List<NativePluginManager.NotificationInfo> listNotificationFriend = new List<NativePluginManager.NotificationInfo>(100);
    public static List<NativePluginManager.NotificationInfo> listNotificationEnergy = new List<NativePluginManager.NotificationInfo>(100);
    /// <summary>
    /// Routes a notification to the friend or energy list; other push types are dropped.
    /// </summary>
    public static void AddNotification(NativePluginManager.NotificationInfo infoNotification)
    {
        if (infoNotification.pushType == NativePluginManager.PushMsgType.FRIEND)
        {
            AddNotificationFriend(infoNotification);
        }
        else if (infoNotification.pushType == NativePluginManager.PushMsgType.ENERGY)
        {
            AddNotificationEnergy(infoNotification);
        }
    }

    /// <summary>
    /// Adds a friend notification unless one from the same senderUid is already queued, so each
    /// sender appears once.
    /// </summary>
    private static void AddNotificationFriend(NativePluginManager.NotificationInfo infoNotification)
    {
        if (infoNotification.pushType != NativePluginManager.PushMsgType.FRIEND)
        {
            return;
        }
        bool preventDuplication = false;
        for (int i = 0; i < listNotificationFriend.Count; ++i)
        {
            if (listNotificationFriend[i].senderUid == infoNotification.senderUid)
            {
                preventDuplication = true;
            }
        }
        if (preventDuplication == false)
        {
            listNotificationFriend.Add(infoNotification);
        }
    }

    /// <summary>
    /// Same rule for energy notifications: one entry per senderUid.
    /// </summary>
    private static void AddNotificationEnergy(NativePluginManager.NotificationInfo infoNotification)
    {
        if (infoNotification.pushType != NativePluginManager.PushMsgType.ENERGY)
        {
            return;
        }
        bool preventDuplication = false;
        for (int i = 0; i < listNotificationEnergy.Count; ++i)
        {
            if (listNotificationEnergy[i].senderUid == infoNotification.senderUid)
            {
                preventDuplication = true;
            }
        }
        if (preventDuplication == false)
        {
            listNotificationEnergy.Add(infoNotification);
        }
    }

    public static void ClearNotification()
    {
        listNotificationFriend.Clear();
        listNotificationEnergy.Clear();
    }

    /// <summary>
    /// True while EventQueueNotification runs; UpdateNotification sets it before starting so a
    /// second run is not started on the next frame.
    /// </summary>
    public static bool lockEventQueueNotificationUpdate = false;
    /// <summary>
    /// Shows the queued friend notifications, then the energy ones, each waiting for its popup, and
    /// releases the lock after both.
    /// </summary>
    public static IEnumerator EventQueueNotification(MonoBehaviour behaviour)
    {
        lockEventQueueNotificationUpdate = true;
        if (listNotificationFriend.Count > 0)
        {
            if (listNotificationFriend.Count == 1)
            {
                yield return behaviour.StartCoroutine(EventQueueNotificationFriendList(behaviour));
            }
            else
            {
                yield return behaviour.StartCoroutine(EventQueueNotificationFriendList(behaviour));
            }
        }
        if (listNotificationEnergy.Count > 0)
        {
            yield return behaviour.StartCoroutine(EventQueueNotificationEnergy(behaviour));
        }
        lockEventQueueNotificationUpdate = false;
    }

    /// <summary>
    /// Only the newest friend notification is shown and the rest are dropped. OK opens the invite
    /// friends scene at tab 1 and also discards queued energy notifications.
    /// </summary>
    public static IEnumerator EventQueueNotificationFriendList(MonoBehaviour behaviour)
    {
        if (listNotificationFriend.Count == 0)
        {
            yield break;
        }
        NativePluginManager.NotificationInfo info = listNotificationFriend[listNotificationFriend.Count - 1];
        listNotificationFriend.Clear();

        bool isJumpScene = false;
        bool popupOpen = true;
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(info.title, info.alertBody);
        popup.m_onBtn0 = delegate
        {
            popupOpen = false;
            isJumpScene = true;
        };
        popup.onClose = delegate
        {
            popupOpen = false;
            isJumpScene = false;
        };
        while (popupOpen)
        {
            yield return null;
        }

        if (isJumpScene == false)
        {
            yield break;
        }

        PopUpInviteFriends.startTabIndex = 1;
        MBSceneManager.Instance().AddScene(MB_SCENE._510_INVITE_FRIENDS, null);
        listNotificationEnergy.Clear();
    }

    /// <summary>
    /// Only the newest friend notification is shown; OK accepts the request through the server. A
    /// positive exceed count shows the friend-limit popup; otherwise success refreshes the main
    /// menu ranking first and names the sender, and failure shows an error popup.
    /// </summary>
    public static IEnumerator EventQueueNotificationFriend(MonoBehaviour behaviour)
    {
        if (listNotificationFriend.Count == 0)
        {
            yield break;
        }
        NativePluginManager.NotificationInfo info = listNotificationFriend[listNotificationFriend.Count - 1];
        listNotificationFriend.Clear();

        bool isAcceptFriend = false;
        bool popupOpen = true;
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(info.title, info.alertBody);
        popup.m_onBtn0 = delegate
        {
            popupOpen = false;
            isAcceptFriend = true;
        };
        popup.onClose = delegate
        {
            popupOpen = false;
            isAcceptFriend = false;
        };
        while (popupOpen)
        {
            yield return null;
        }

        if (isAcceptFriend == false)
        {
            yield break;
        }

        NetResponse result = new NetResponse();
        Container<int> nExceed = new Container<int>();

        yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendAction(info.senderUid, MBNetworkHTTP.FRIEND_ACTION_TYPE.ACCEPT, nExceed, result));

        if (nExceed.contents > 0)
        {
            popupOpen = true;
            MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friends_exceed_title, MBText.popup_friends_exceed_txt);
            popup1.onClose = delegate { popupOpen = false; };
            while (popupOpen)
            {
                yield return null;
            }
        }
        else if (result.isSuccess())
        {
            if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
            {
                Scene010MainMenu scene = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
                if (scene != null && scene.m_viewRank != null)
                {
                    yield return behaviour.StartCoroutine(scene.m_viewRank.ResetRank());
                }
            }
            popupOpen = true;
            MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friend_request_title,
                                                                                              string.Format(MBText.popup_friend_accept_txt, info.senderNick));
            popup1.onClose = delegate { popupOpen = false; };
            while (popupOpen)
            {
                yield return null;
            }
        }
        else
        {
            popupOpen = true;
            MBBasicBtn1Popup popup1 = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_friend_request_fail_title,
                                                                                              MBText.popup_friend_request_fail_text);
            popup1.onClose = delegate { popupOpen = false; };
            while (popupOpen)
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// Shows the newest energy notification, drops the rest, and waits for the popup to close.
    /// </summary>
    public static IEnumerator EventQueueNotificationEnergy(MonoBehaviour behaviour)
    {
        if (listNotificationEnergy.Count == 0)
        {
            yield break;
        }
        NativePluginManager.NotificationInfo info = listNotificationEnergy[listNotificationEnergy.Count - 1];
        listNotificationEnergy.Clear();

        bool isJumpScene = false;
        bool popupOpen = true;
        MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(info.title, info.alertBody);
        popup.m_onBtn0 = delegate
        {
            popupOpen = false;
            isJumpScene = true;
        };
        popup.onClose = delegate
        {
            popupOpen = false;
            isJumpScene = false;
        };
        while (popupOpen)
        {
            yield return null;
        }

        if (isJumpScene == false)
        {
            yield break;
        }

    }

    /// <summary>
    /// Starts the notification coroutine on this component unless one is running; the lock is set
    /// before StartCoroutine.
    /// </summary>
    private void UpdateNotification()
    {
        if (lockEventQueueNotificationUpdate == false)
        {
            lockEventQueueNotificationUpdate = true;
            StartCoroutine(EventQueueNotification(this));
        }
    }

    /// <summary>
    /// Win/loss record of games, read by CanShowAppReview and emptied by ClearAppReview.
    /// </summary>
    private static QueueRecord appReview_gameRecord = new QueueRecord("AppReviewGameRecord.dat", 100);
    /// <summary>
    /// Latches true once any review condition is met; ClearAppReview resets it.
    /// </summary>
    private static bool appReview_canShowAppReview = false;
    /// <summary>
    /// While true, a resume of the app marks the review as done in OnApplicationPause.
    /// </summary>
    private static bool appReview_goReview = false;
    public static bool appReview_doneReview = false;

    /// <summary>
    /// While reviews are enabled and unrewarded, records "w" or "l" for each game. A four-player
    /// single game ending at ORDER_0 makes the review showable at once, win or not.
    /// </summary>
    public static void RecordGameResult(bool gameResult, MB_TYPE_PLAY ePlayType, int playerCount, MB_CHESSMAN myRanking)
    {
        if (MBDesignData.CanReview() == false)
        {
            return;
        }
        if (MBUserInfo.Instance.reviewReward)
        {
            return;
        }

        appReview_gameRecord.Record(gameResult ? "w" : "l");
        if (ePlayType == MB_TYPE_PLAY.SINGLE &&
            playerCount == 4 &&
            myRanking == MB_CHESSMAN.ORDER_0)
        {
            appReview_canShowAppReview = true;
        }

        if (gameResult &&
            ePlayType == MB_TYPE_PLAY.SINGLE &&
            playerCount == 4 &&
            myRanking == MB_CHESSMAN.ORDER_0)
        {
            appReview_canShowAppReview = true;
        }
    }

    /// <summary>
    /// Returns true when any condition holds, latching the flag: already flagged, the last three
    /// records all wins, five or more records, zero energy, or five wins in the record. Example:
    /// records l, w, w, w end in three wins, so it returns true.
    /// </summary>
    public static bool CanShowAppReview()
    {
        if (MBDesignData.CanReview() == false)
        {
            return false;
        }
        if (MBUserInfo.Instance.reviewReward)
        {
            return false;
        }

        string[] queueRecord = appReview_gameRecord.m_queueRecord.ToArray();
        if (appReview_canShowAppReview == false)
        {
            int wincount = 0;
            // Walks back from the last entry and stops after three; with 7 entries it reads
            // indices 6, 5 and 4.
            for (int i = queueRecord.Length - 1; 0 <= i; --i)
            {
                if (i < (queueRecord.Length - 3))
                {
                    break;
                }

                if (queueRecord[i] == "w")
                {
                    ++wincount;
                }
            }
            if (3 <= wincount)
            {
                appReview_canShowAppReview = true;
            }
        }

        if (appReview_canShowAppReview == false && 5 <= appReview_gameRecord.Count)
        {
            appReview_canShowAppReview = true;
        }

        if (appReview_canShowAppReview == false && MBUserInfo.Instance.nEnergy.Val == 0)
        {
            appReview_canShowAppReview = true;
        }

        if (appReview_canShowAppReview == false)
        {
            int winCount = 0;
            for (int i = 0; i < queueRecord.Length; ++i)
            {
                if (queueRecord[i] == "w")
                {
                    ++winCount;
                }
            }
            if (5 <= winCount)
            {
                appReview_canShowAppReview = true;
            }
        }

        return appReview_canShowAppReview;
    }

    /// <summary>
    /// Resets all review state and empties the game record.
    /// </summary>
    public static void ClearAppReview()
    {
        appReview_doneReview = false;
        appReview_goReview = false;
        appReview_canShowAppReview = false;
        appReview_gameRecord.Clear();
    }

    public static IEnumerator PlayAppReview(MonoBehaviour behaviour)
    {
        // UI 제거
        yield break;
    }

    /// <summary>
    /// A resume (pauseStatus false) after going to the review marks it done.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        if (appReview_goReview && pauseStatus == false)
        {
            appReview_doneReview = true;
        }
    }

    /// <summary>
    /// Bounds-checked lookup of a package's available flag by list position; an out-of-range index
    /// gives false.
    /// </summary>
    public static bool CanBuyShopPackage(int index)
    {
        if (index < 0)
        {
            return false;
        }
        if (index >= MBGlobal.Instance().mListPackageInfo.Count)
        {
            return false;
        }
        return MBGlobal.Instance().mListPackageInfo[index].available;
    }

    /// <summary>
    /// Debug relay: sets fake weekly rewards, shows the world ranking result and the attendance
    /// chain, shows five new-card popups for the first card with more than one skill (or the first
    /// card), then runs a character level-up pass for grade LV_1.
    /// </summary>
    public static IEnumerator Debug_PlayRelayTest(MonoBehaviour behaviour)
    {
        MBWeeklyRankingResult.friendResult.rewardType = MB_SHOP_TYPE_ITEM.GOLD;
        MBWeeklyRankingResult.friendResult.rewardAmount = 1000;
        MBWeeklyRankingResult.worldResult.rewardType = MB_SHOP_TYPE_ITEM.DIAMOND;
        MBWeeklyRankingResult.worldResult.rewardAmount = 100;
        yield return behaviour.StartCoroutine(PlayWeeklyWorldRankingResult(behaviour));

        yield return behaviour.StartCoroutine(EventQueueDailyBonus(true, true));

        if (MBUserInfo.Instance.listCard.Count > 0)
        {
            MBInfoCard infoCard = MBUserInfo.Instance.listCard[0];
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
            {
                if (MBUserInfo.Instance.listCard[i].GetSkillNumber() > 1)
                {
                    infoCard = MBUserInfo.Instance.listCard[i];
                    break;
                }
            }
            yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, infoCard));
            yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, infoCard));
            yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, infoCard));
            yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, infoCard));
            yield return behaviour.StartCoroutine(EventQueuePopupBuildingCardNew(behaviour, infoCard));
        }

        yield return behaviour.StartCoroutine(DebugCharacterLevelUp(behaviour, MB_CARD_GRADE.LV_1));
    }

    /// <summary>
    /// Debug: opens the reserved-building sell popup, passing 3 where PlayCheckBuildingInventory
    /// passes 0.
    /// </summary>
    public void DebugBuildingCardSellPopup()
    {
        MBUIStateManager.Instance.PushBuildingCardSellPopup(MBUIBuildingCardInventory.InventoryType.BuildingCardReserved, true, false, 3, false);
    }

    public static bool debugCanBuyItem = true;
    /// <summary>
    /// Debug: buys the item up to count times, stopping at the first time it cannot be afforded;
    /// debugCanBuyItem is false while this runs.
    /// </summary>
    public static IEnumerator DebugBuyItem(MonoBehaviour behaviour, MBShopItem item, int count = 1)
    {
        debugCanBuyItem = false;
        for (int i = 0; i < count; ++i)
        {
            if (MBUtil.CheckForBuyV2(item.eTypePrice, item.nPrice))
            {
                yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(item));
            }
            else
            {
                break;
            }
        }
        debugCanBuyItem = true;
    }

    public static bool debugLockedCharacterLevelUp = false;
    /// <summary>
    /// Debug: levels up every non-max character of targetGrade by feeding it characters of other
    /// grades, never the current one, in batches until it is max or the materials run out. Each
    /// batch removes its materials from the shared list, so the loop ends.
    /// </summary>
    public static IEnumerator DebugCharacterLevelUp(MonoBehaviour behaviour, MB_CARD_GRADE targetGrade, System.Action onDone = null)
    {
        debugLockedCharacterLevelUp = true;
        List<MBInfoCharacterData> listMain = new List<MBInfoCharacterData>();
        List<MBInfoCharacterData> listSub = new List<MBInfoCharacterData>();
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; ++i)
        {
            MBInfoCharacterData character = MBUserInfo.Instance.listCharacter[i];
            if (character.GetCharacterData().m_eGrade == targetGrade &&
                character.IsLevelMax == false)
            {
                listMain.Add(character);
            }
        }
        for (int i = 0; i < MBUserInfo.Instance.listCharacter.Count; ++i)
        {
            MBInfoCharacterData character = MBUserInfo.Instance.listCharacter[i];
            if (character.GetCharacterData().m_eGrade != targetGrade &&
                character.m_i64InvenId != MBUserInfo.Instance.usingCharacter.m_i64InvenId)
            {
                listSub.Add(character);
            }
        }
        for (int i = 0; i < listMain.Count; ++i)
        {
            while (listMain[i].IsLevelMax == false && 0 < listSub.Count)
            {
                yield return behaviour.StartCoroutine(DebugCharacterLevelUp(behaviour, listMain[i], listSub));
            }
        }
        debugLockedCharacterLevelUp = false;
        if (onDone != null) { onDone(); }
    }

    /// <summary>
    /// Takes up to six materials from the front of listSub and removes them even if the gold check
    /// fails; 14 materials give batches of 6, 6 and 2.
    /// </summary>
    public static IEnumerator DebugCharacterLevelUp(MonoBehaviour behaviour, MBInfoCharacterData main, List<MBInfoCharacterData> listSub)
    {
        if (main == null)
        {
            yield break;
        }
        if (listSub.Count == 0)
        {
            yield break;
        }
        List<MBInfoCharacterData> listSub2 = new List<MBInfoCharacterData>();
        listSub2.AddRange(listSub.GetRange(0, System.Math.Min(6, listSub.Count)));
        listSub.RemoveRange(0, System.Math.Min(6, listSub.Count));
        MB_SHOP_TYPE_PRICE ePriceType = MB_SHOP_TYPE_PRICE.GOLD;
        int price = main.GetGrowthUPPrice(listSub2, 0);
        if (MBUtil.CheckForBuyV2(ePriceType, price))
        {
            yield return behaviour.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterLevelUp(main, listSub2, ePriceType, price));
        }
    }
}
