/*
 * Runs the land-building deck tab: one scrollable grid element per nation deck, a buff badge for
 * the player's current character, summary labels, popups, line filters and a staged tutorial. On
 * enable or on a filter change, DoEnable blocks touch, requests the building inventory, then calls
 * SelectedTap. SelectedTabCoroutine waits for isEnable, fills the grid and dicIndexToNationCode,
 * and asks the grid to refresh. The grid then calls UpdateScrollElement for each visible element,
 * which binds it to a nation and records it in m_deckList. Card clicks capture a screenshot into
 * BGTexture before opening the info popup. Update moves the buff badge between idle, disappear and
 * appear states as the list scrolls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MBUIBuildingTabLand : MonoBehaviour
{
    #region // Variables

    public const int maxCount_collectionSubBuilding = 8;

    [Header("[NationDeck]")]
    public MBGridOptimized m_grid;
    public UIScrollView m_scrollView;
    /// <summary>
    /// Template deck element. Start creates its hidden card prefab once, if none is assigned.
    /// </summary>
    public MBUIBuildingDeck2 m_model;
    public GameObject m_emptySlot;

    [Header("[FriendsBuff]")]
    public GameObject m_Buff;
    public GameObject m_BuffTip;
    public CharacterIcon m_BuffTipChar;
    public UISprite m_BuffCharMini;
    public UILabel m_buffLabel;
    public UILabel m_buffLabelMini;
    public UISprite m_buffBGMini;
    public BoxCollider m_buffBoxcollider;
    public Animator m_animator;
    public GameObject m_buffStandard;

    [Header("[UI]")]
    public GameObject m_BTShop;
    public UILabel m_totalPrice;
    public UILabel m_averageGrade;
    public UILabel m_landmarkCnt;
    public UIWidget m_guideBTWidget;

    private MBUIBuildingInfoPopup m_infoPopup = null;
    private MBUIBuildingInvenPopup m_invenPopup = null;

    [Header("[NewUI(1.2.8)]")]
    public GameObject m_btnNewShop;
    public UILabel m_lbTotalPrice;
    public UILabel m_lbAvgGrade;
    public UILabel m_lbLandmarkCount;
    public GameObject m_goLineSelect;
    public GameObject[] m_goSelectLineButton;

    /// <summary>
    /// Line-filter highlight objects. OnClickedLine indexes this list directly with 0 to 4, so it
    /// needs at least five entries.
    /// </summary>
    public List<GameObject> m_clickedLine = new List<GameObject>();

    [HideInInspector]
    public static bool enableBuildingName;

    [HideInInspector]
    public static bool enableBuildingSkill = true;

    [HideInInspector]
    public static bool enableBuildingImage = true;

    public MBUIBuildingInvenPopup InvenPopup
    {
        get
        {
            return this.m_invenPopup;
        }
    }
    /// <summary>
    /// Group most recently passed to SelectedTap. RefreshTap reloads this group instead of
    /// resetting to ALL.
    /// </summary>
    private MB_NATION_GROUP m_emPrevNationGroup = MB_NATION_GROUP.NULL;

    /// <summary>
    /// False while DoEnable is waiting on the network. SelectedTabCoroutine polls it, and OnDisable
    /// reads it to decide whether touch must be restored.
    /// </summary>
    private bool isEnable = false;

    public UITexture BGTexture;

    /// <summary>
    /// Filter index from 0 to 4 (0 means ALL). LineReset replays it, and it picks which
    /// m_goSelectLineButton entry stays visible.
    /// </summary>
    private int m_nClickedIdx = 0;

    /// <summary>
    /// Maps each nation to the grid element last bound to it by UpdateScrollElement. Recycled
    /// elements overwrite older entries, so it always holds the current binding.
    /// </summary>
    private Dictionary<MB_NATION, MBUIBuildingDeck2> m_deckList = new Dictionary<MB_NATION, MBUIBuildingDeck2>();
    /// <summary>
    /// Maps a grid slot index to a nation index from MBNationDeck.GetIndex. It is rebuilt on every
    /// tab selection, and slot 0 is the player's own nation when that nation passes the filter.
    /// </summary>
    private Dictionary<int, int> dicIndexToNationCode = new Dictionary<int, int>();
    /// <summary>
    /// Cache of per-nation deck data keyed by nation code. AddBuildingDeckData writes to it and
    /// ResetBuildingDeckData clears it.
    /// </summary>
    public Dictionary<int, MBUIBuildingDeck2Data> dicNationBuildingData = new Dictionary<int, MBUIBuildingDeck2Data>();

    private FMEventGuide m_eventGuide = null;

    private eBuffState m_buffState = eBuffState.kIdle;
    /// <summary>
    /// Buff tip's world Y from the previous frame. Update compares it with the current Y to tell
    /// the scroll direction.
    /// </summary>
    private float m_scrollPosY = 0;
    /// <summary>
    /// Buff badge animation state used by Update. kIdle plays the resting animation, and the other
    /// two states mark a hide or show in progress.
    /// </summary>
    private enum eBuffState
    {
        kIdle           = 0,
        kDisappear      = 1,
        kAppear         = 2,
    }

    [Header("Tutorial")]
    private GameObject m_objTutorial;
    private FMTutorialGuide m_tutoguide;
    /// <summary>
    /// Current tutorial step. NextTutorial increments it before SetTutorial runs, so starting from
    /// 0 shows step 1 first.
    /// </summary>
    private int m_nTutorialIdx = 0;

    private GameObject m_objTutoMoreBtn;
    private GameObject m_objFirstTutoMoreBtn;
    private GameObject m_objtutoBuildingcard;

    /// <summary>
    /// Scale factor applied to grid spacing, cells and deck elements on screens whose aspect ratio
    /// is below 0.5625. It stays 1 otherwise.
    /// </summary>
    private float m_compareRateW = 1.0f;

    #endregion

    #region // Default Function

    private void Start()
    {
        m_guideBTWidget.gameObject.SetActive(false);

        // With AspectRatio 0.45 the factor is 0.5625 / 0.45 = 1.25, so padding, cell size and
        // model scale all grow by 25%.
        if( MBCameraScale.AspectRatio < 0.5625f)
        {
            m_compareRateW = 0.5625f / MBCameraScale.AspectRatio;

            m_grid.m_fPadding *= m_compareRateW;
            m_grid.m_fCellSize *= m_compareRateW;
            m_model.transform.localScale *= m_compareRateW;
        }

        m_deckList.Clear();

        // The card prefab is created once, hidden and parked at y 5000 so it never shows.
        // SetButtonAndDrag(true) is applied before elements are built from the template.
        if (m_model.m_model == null)
        {
            m_model.m_model = MBUtil.LoadCardPrefab<MBCardFrame2>(this.gameObject);
            m_model.m_model.SetActive(false);
            m_model.m_model.transform.localPosition = new Vector3(0, 5000, 0);
            MBCardFrame2 frame = m_model.m_model.GetComponent<MBCardFrame2>();
            frame.SetButtonAndDrag(true);
        }

        // From here on, the grid calls UpdateScrollElement whenever it shows or recycles an
        // element.
        m_grid.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateScrollElement);
    }

    private void OnEnable()
    {
        // Each enable reloads the inventory and rebuilds the list with every nation group.
        StartCoroutine(this.DoEnable(MB_NATION_GROUP.ALL, true));
    }

    /// <summary>
    /// Returns null when the nation code has no cached entry.
    /// </summary>
    public MBUIBuildingDeck2Data GetBuildingDeckData(int nationCode)
    {
        if ( (dicNationBuildingData.Count > 0) && dicNationBuildingData.ContainsKey(nationCode))
        {
            return dicNationBuildingData[nationCode];
        }

        return null;
    }
    /// <summary>
    /// Inserts or replaces, so adding the same nation code twice keeps only the later data.
    /// </summary>
    public void AddBuildingDeckData(int nationCode, MBUIBuildingDeck2Data data)
    {
        if( dicNationBuildingData.ContainsKey( nationCode) )
        {
            dicNationBuildingData[nationCode] = data;
        }
        else
        {
            dicNationBuildingData.Add(nationCode, data);
        }
    }
    /// <summary>
    /// After clearing the cache, the grid is refreshed at once so elements rebuild without stale
    /// data.
    /// </summary>
    public void ResetBuildingDeckData()
    {
        dicNationBuildingData.Clear();

        UpdateElementData();
    }
    /// <summary>
    /// Redraws every deck element currently bound, then recomputes the summary labels.
    /// </summary>
    public void UpdateAll()
    {
        foreach (KeyValuePair<MB_NATION, MBUIBuildingDeck2> kvp in m_deckList)
        {
            kvp.Value.UpdateCard(false);
        }

        UpdateInfoWin();
    }

    IEnumerator DoEnable(MB_NATION_GROUP nationGroup, bool bOnEnable = false)
    {
        // Cleared first so a SelectedTabCoroutine already waiting keeps waiting until this reload
        // finishes.
        isEnable = false;

        UpdateInfoWin();     

        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        NetResponse response = new NetResponse();
        // Runs when the request completes, so slot arrangement uses the freshly received inventory
        // before the tab is rebuilt.
        response.onDone = (result) =>
        {
            MBUtilBuilding.ArrangementSolt_V2();
        };

        // The request coroutine runs on MainFrame, so Unity ties its lifetime to MainFrame, while
        // this wrapper stops if the component is disabled.
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven(response));

        MBGlobal.Instance().m_MainFrame.EnableTouch(true);

        // SelectedTabCoroutine starts here but yields at least once, so it continues next frame,
        // after isEnable is set to true below.
        SelectedTap(nationGroup, bOnEnable);

        isEnable = true;
    }

    IEnumerator FadeIn()
    {
        // Lowers the background sprite's alpha by 0.1 at the end of each frame until the alpha
        // equals 0.
        UISprite sprite = MBGlobal.Instance().m_MainFrame.ObjBG.GetComponent<UISprite>();
        while (sprite.color.a != 0)
        {
            yield return new WaitForEndOfFrame();
            Color color = sprite.color;
            color.a -= 0.1f;
            sprite.color = color;
        }
    }

    private void OnDisable()
    {
        // DoEnable stops with this component while touch is still blocked.
        if (isEnable == false)
            MBGlobal.Instance().m_MainFrame.EnableTouch(true);
        isEnable = false;
    }

    private void Update()
    {
        // Set when a hide or show starts this frame, so the settle check below waits at least one
        // more frame.
        bool stateChanged = false;

        // Worked case with the standard marker at Y 1.0: the threshold is 0.8. If the tip rises
        // from 0.75 to 0.85, it is above 0.8 and moving up, so the badge hides. If it later falls
        // from 0.85 to 0.7 while hidden, it shows again. On a following frame below 0.7 (under 1.0
        // - 0.3), the badge returns to idle.
        if (m_BuffTip.transform.position.y > m_buffStandard.transform.position.y - 0.2f &&
            m_buffState != eBuffState.kDisappear)
        {
            if (m_scrollPosY < m_BuffTip.transform.position.y)
            {
                m_buffBoxcollider.enabled = false;
                m_animator.Play("DisappearBuff");
                m_buffState = eBuffState.kDisappear;
                if (m_BuffTip.activeInHierarchy)
                    m_BuffTip.SetActive(false);
                stateChanged = true;
            }
        }
        else if (m_BuffTip.transform.position.y < m_buffStandard.transform.position.y - 0.2f &&
            m_buffState == eBuffState.kDisappear)
        {
            if (m_scrollPosY > m_BuffTip.transform.position.y)
            {
                m_buffBoxcollider.enabled = true;
                m_animator.Play("AppearBuff");
                m_buffState = eBuffState.kAppear;
                stateChanged = true;
            }
        }

        // The 0.3 margin is wider than the 0.2 trigger, so the badge only settles once it is
        // clearly below the threshold.
        if (!stateChanged && m_buffState != eBuffState.kIdle)
        {
            if (m_BuffTip.transform.position.y < m_buffStandard.transform.position.y - 0.3f)
            {
                m_buffBoxcollider.enabled = true;
                m_animator.Play("Landmark_friends");
                m_buffState = eBuffState.kIdle;
            }
        }

        // Stored last, so the next frame compares against this frame's position.
        m_scrollPosY = m_BuffTip.transform.position.y;
    }

    public void RefreshTap()
    {
        // Reloads with the last selected group and skips the enable-only path.
        StartCoroutine(this.DoEnable(m_emPrevNationGroup, false));
    }

    public void SelectedTap(MB_NATION_GROUP nationGroup, bool bOnEnable = false)
    {
        // The badge is refreshed before the coroutine rebuilds the list, because
        // UpdateScrollElement then moves this badge into the player's own nation element.
        SetMyCharIcon();
        StartCoroutine(this.SelectedTabCoroutine(nationGroup, bOnEnable));

        m_emPrevNationGroup = nationGroup;
    }

    public void SetMyCharIcon()
    {
		m_BuffTipChar.SetCharacterInScroll(MBUserInfo.Instance.usingCharacter, 0.8f, false, true);
        m_BuffTipChar.SetNewTag(false);
        m_BuffTipChar.OffUsingTag();

        MBCharacterData charData = MBUserInfo.Instance.usingCharacter.GetCharacterData();
        m_BuffCharMini.spriteName = charData.m_strThumbFile;
        m_buffBGMini.color = GetCharGradeBGColor(charData.m_eGrade);

        // The shown toll bonus is the stat times the design rate, truncated toward zero. A stat of
        // 7 with a rate of 1.5 gives 10.5, which shows as 10.
        int tollRate = MBUserInfo.Instance.usingCharacter.GetStat(MB_CHARACTER_STAT.INC_NATION_PASSAGE);
        double tollRateDouble = tollRate * MBDesignData.skillRate[MB_CHARACTER_STAT.INC_NATION_PASSAGE];
        tollRateDouble = System.Math.Truncate(tollRateDouble);

        MBNationData nationData = MBNationData.GetNationData(MBUserInfo.Instance.usingCharacter.m_eNation);


        m_buffLabel.text = string.Format(MBText.landmark_deck_text3, nationData.m_strName, System.Convert.ToInt32(tollRateDouble));
        m_buffLabelMini.text = string.Format(MBText.landmark_deck_add_toll, System.Convert.ToInt32(tollRateDouble));

        // The detailed tip always starts closed. OnClickedTip toggles it and Update hides it when
        // the badge disappears.
        m_BuffTip.SetActive(false);
    }

    private Color GetCharGradeBGColor(MB_CARD_GRADE grade)
    {
        // LV_3 and LV_4 return the same color, as do LV_5 through LV_10. Any grade not listed gets
        // the default color with full alpha.
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1:
                return new Color32(36, 192, 230, 200);
            case MB_CARD_GRADE.LV_2:
                return new Color32(151, 72, 226, 200);
            case MB_CARD_GRADE.LV_3:
                return new Color32(216, 72, 102, 200);
            case MB_CARD_GRADE.LV_4:
                return new Color32(216, 72, 102, 200);
            case MB_CARD_GRADE.LV_5:
                return new Color32(249, 224, 52, 200);
            case MB_CARD_GRADE.LV_6:
                return new Color32(249, 224, 52, 200);
            case MB_CARD_GRADE.LV_7:
                return new Color32(249, 224, 52, 200);
            case MB_CARD_GRADE.LV_8:
                return new Color32(249, 224, 52, 200);
            case MB_CARD_GRADE.LV_9:
                return new Color32(249, 224, 52, 200);
            case MB_CARD_GRADE.LV_10:
                return new Color32(249, 224, 52, 200);
            default:
                return new Color32(18, 80, 97, 255);
        }
    }

    /// <summary>
    /// Used both as the balloon callback and as the delayed auto-advance, so each call moves the
    /// tutorial exactly one step forward.
    /// </summary>
    public void NextTutorial()
    {
        m_nTutorialIdx++;
        SetTutorial();
    }

    private void SetTutorial()
    {
        string tutoPrefabName = "Tutorial_balloon";

        // The balloon prefab is loaded on the first step only and reused by later steps until step
        // 7 destroys it.
        if (m_objTutorial == null)
        {
            m_objTutorial = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + tutoPrefabName, this.gameObject);
            MBUtil.SetLayerIncludeChild(m_objTutorial, 10);

            if (m_objTutorial != null)
            {
                m_tutoguide = m_objTutorial.GetComponent<FMTutorialGuide>();
            }           
        }

        Vector3 vecBalloon = new Vector3(100, 100, 100);
        Vector3 arrowEffect = new Vector3(100, 100, 100);

        // Passed to each balloon so that tapping the balloon advances to the next step.
        System.Action action = () =>
        {
            NextTutorial();
        };

        // Steps 2 to 6 attach the balloon to objects captured by SetTutoObjElmentsBtn and to
        // m_btnNewShop. Step 7 removes the balloon and records the tutorial as done. Any index
        // outside 1 to 7 does nothing.
        switch (m_nTutorialIdx)
        {
            case 1: //제목 효과
                vecBalloon = new Vector3(0, 0, 0.0f);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Title, vecBalloon, false, arrowEffect, MBText.event_landmark_title, action);
                m_tutoguide.SetBg(true);
                MBGlobal.Instance().DelayFunc(2.0f, () =>
                {
                    NextTutorial();
                });
                break;
            case 2: //카드 설명
                vecBalloon = new Vector3(-456, 204, 0.0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_objtutoBuildingcard);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, vecBalloon, false, arrowEffect, MBText.event_landmark_step1_tch, action);
                break;
            case 3: //카드 설명
                vecBalloon = new Vector3(-456, 204, 0.0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.Right, m_objtutoBuildingcard);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Right, vecBalloon, false, arrowEffect, MBText.event_landmark_step2_tch, action);
                break;
            case 4: //카드 인벤토리
                vecBalloon = new Vector3(227, -93, 0.0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightUp, m_objFirstTutoMoreBtn);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, vecBalloon, false, arrowEffect, MBText.event_landmark_step3_tch, action);
                break;
            case 5://상점위치설명
                vecBalloon = new Vector3(-340, -355, 0.0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightUp, m_objTutoMoreBtn);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, vecBalloon, false, arrowEffect, MBText.event_landmark_step4_tch, action);
                break;
            case 6: //상점버튼
                vecBalloon = new Vector3(521, 110, 0.0f);
                m_tutoguide.ChangeParent(FMTutorialGuide.FM_Event_BallonType.RightDown, m_btnNewShop);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightDown, vecBalloon, false, arrowEffect, MBText.event_landmark_step5_end, action, true, true);
                break;

            case 7:
                if (m_objTutorial != null)
                {
                    UnityEngine.Object.Destroy(m_objTutorial);
                }
                MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.LandmarkBase, -1);
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                break;
        }
    }
    
    IEnumerator SelectedTabCoroutine(MB_NATION_GROUP nationGroup, bool bOnEnable = false)
    {
        // Polls each frame until DoEnable finishes its inventory request.
        while (isEnable == false)
            yield return null;

        // Collects every nation index that has a deck. Ordering by key then makes the grid follow
        // ascending index order.
        Dictionary<int, bool> dicNationAble = new Dictionary<int, bool>();

        foreach (MB_NATION nation in Enum.GetValues(typeof(MB_NATION)))
        {
            int indexNation = MBNationDeck.GetIndex(nation);
            if (indexNation < 0)
                continue;
            dicNationAble.Add(indexNation, true);
        }

        var sortDicNationAble = dicNationAble.OrderBy(num => num.Key);

        int myNation = MBNationDeck.GetIndex(MBUserInfo.Instance.usingCharacter.m_eNation);

        MBNationData nationData = MBNationData.GetNationData((int)MBUserInfo.Instance.usingCharacter.m_eNation);

        dicIndexToNationCode.Clear();

        int index = 0;

        // For a filtered group the grid is emptied and built fresh. For ALL, existing elements are
        // overwritten in place through SetObject.
        if (nationGroup != MB_NATION_GROUP.ALL)
        {
            m_grid.RemoveAll();
        }

        // The player's own nation always takes slot 0 under ALL, and under a group filter only
        // when that nation belongs to the group.
        if (nationGroup == MB_NATION_GROUP.ALL || (nationData != null && nationData.m_eGroup == nationGroup))
        {
            if (m_grid.Elements.Count > 0)
            {
                m_grid.SetObject(0, 0);
            }
            else
            {
                m_grid.InsertObject(0, 0);
            }

            dicIndexToNationCode.Add(0, myNation);

            index = 1;
        }

        // Adds every other nation in index order, skipping NULL, MAX, the player's own nation,
        // nations without data or group, and nations outside the filter. Each kept nation takes
        // the next slot index.
        foreach (KeyValuePair<int, bool> each in sortDicNationAble)
        {
            MB_NATION nation = (MB_NATION)MBNationDeck.GetNationCode(each.Key);

            switch (nation)
            {
                case MB_NATION.NULL:
                    continue;
                case MB_NATION.MAX:
                    continue;
                default:
                    if (myNation == each.Key)
                        continue;
                    break;
            }

            MBNationData tempNationData = MBNationData.GetNationData((int)nation);

            if (tempNationData == null || tempNationData.m_eGroup == MB_NATION_GROUP.NULL)
            {
                continue;
            }

            if (tempNationData != null && tempNationData.m_eGroup != nationGroup && nationGroup != MB_NATION_GROUP.ALL)
                continue;

            if (m_grid.Elements.Count > index)
            {
                m_grid.SetObject(index, 0);
            }
            else
            {
                m_grid.InsertObject(index, 0);
            }

            dicIndexToNationCode.Add(index, each.Key);

            ++index;
        }

        m_grid.resetPosAll();
        m_grid.m_scrollView.Press(false);
        m_grid.m_scrollView.ResetPosition();

        // An odd count gets a type-1 filler element in the final slot. For example, five decks
        // leave index at 5, so slot 5 receives the filler. That slot has no entry in
        // dicIndexToNationCode, so UpdateScrollElement skips it.
        if (index % 2 == 1)
        {
            if (m_grid.Elements.Count > index)
                m_grid.SetObject(index, 1);
            else
                m_grid.InsertObject(index, 1, true);
            // Turned off and on again so its enable handlers run again even if it was already
            // active.
            m_emptySlot.SetActive(false);
            m_emptySlot.SetActive(true);
        }
        else
        {
            m_emptySlot.SetActive(false);
        }

        // Clears the drag offset on both axes before resetting, so a new list never opens at the
        // old scroll position.
        m_scrollView.SetDragAmount(0, 0, false);
        m_scrollView.SetDragAmount(0, 0, true);
        m_scrollView.ResetPosition();

        UpdateElementData();

        // The first-run tutorial needs the element buttons captured first. Without it pending, the
        // shop tutorial may run instead.
        if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandmarkBase) == false)
        {
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandmarkBase;
            SetTutoObjElmentsBtn();
            m_nTutorialIdx = 0;
            NextTutorial();
        }
        else
        {
            OpenShopTuto();
        }
    }

    public void OpenShopTuto()
    {
        // Skipped while another UI state is stacked above this scene.
        if (MBUIStateManager.Instance.m_sSceneState.Count > 1)
            return;

        MBSceneUIState uiState = MBSceneManager.Instance().GetCurrentSceneState();

        Scene021CardDeck scene021 = uiState as Scene021CardDeck;

        if (null != scene021.m_landTab)
        {
            if (scene021.m_landTab.InvenPopup != null)
            {
                if (scene021.m_landTab.InvenPopup.gameObject.activeInHierarchy == true)
                    return;
            }
        }

        // The shop balloon shows only when the LandMarkHave and LandMarkMore steps are complete
        // and LandMarkNoHave is not. It appears after a 0.5 second delay.
        if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkNoHave))
        {
            if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkHave))
            {
                if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkMore))
                {
                    MBGlobal.Instance().DelayFunc(0.5f, () =>
                    {
                        MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkNoHave;

                        m_eventGuide = LoadGuide(this.gameObject);

                        MBUtil.SetLayerIncludeChild(m_eventGuide.gameObject, 10);

                        m_eventGuide.StartBalloon(
                            LandMarkPart.LandMarkShop,
                            1,
                            EventTutoBalloonType.RightDown,
                            m_btnNewShop,
                            new Vector3(280, 164, 0),
                            MBText.event_landmark_common_end,
                            true);
                    });
                }
            }
        }
    }
    
    public static FMEventGuide LoadGuide(GameObject parent)
    {
        GameObject prefab = null;
        FMEventGuide eventguide = null;

        if (eventguide == null)
        {
            // Creates a new guide instance under the given parent on every call.
            prefab = MBUtil.LoadPrefabOrigTransform(FMEventGuide.prefabName, parent);
            eventguide = prefab.GetComponent<FMEventGuide>();
        }

        eventguide.gameObject.SetActive(true);

        return eventguide;
    }

    // 기타 dynamic list가 갱신되는 모든 시점에는 반드시 업데이트를 수행할것.
    public void UpdateElementData()
    {
        // Touch is blocked while slots are rearranged and elements refreshed. Both run in the same
        // call, so input resumes before the next frame.
        MBGlobal.Instance().m_MainFrame.EnableTouch(false);

        MBUtilBuilding.ArrangementEmptySlot();

        m_grid.RefreshScrollElement();

        MBGlobal.Instance().m_MainFrame.EnableTouch(true);
    }

    public void ResetElements()
    {
        m_grid.RefreshScrollElement();
    }

    public void OnClickedCard(GameObject sender)
    {
        if (m_infoPopup == null)
        {
            // Loaded once and kept. Its panel depths are raised by 200, more than the inventory
            // popup's 150, so the info popup draws above it.
            GameObject prefab = MBUtil.LoadPrefabOrigTransform(MBUIBuildingInfoPopup.PathName);
            if (prefab != null)
            {
                UIPanel[] panelList = prefab.GetComponentsInChildren<UIPanel>();
                for (int i = 0; i < panelList.Length; ++i)
                {
                    panelList[i].depth = panelList[i].depth + 200;
                }

                m_infoPopup = prefab.GetComponent<MBUIBuildingInfoPopup>();
                m_infoPopup.transform.parent = transform;
                m_infoPopup.transform.localPosition = Vector3.zero;
                m_infoPopup.transform.localScale = Vector3.one;

                m_infoPopup.transform.Find("Root").localScale = Vector3.one;

                m_infoPopup.gameObject.SetActive(false);


                // On close, the inventory popup is refreshed if it is visible, so ownership
                // changes made in the info popup show there.
                m_infoPopup.CloseCallback = () =>
                {
                    OnCloseInfoPopup();
                    if ((m_invenPopup != null) && m_invenPopup.gameObject.activeInHierarchy == true)
                    {
                        m_invenPopup.UpdateHaveCard();
                    }
                };
            }
        }

        m_infoPopup.gameObject.SetActive(true);

        MBCardFrame2 cardFrame = MBUtil.GetComponent<MBCardFrame2>(sender);
        if (cardFrame.m_infoCard == null)
            return;
        // The deck element is found by the card's nation, so the nation must currently be bound in
        // m_deckList for the popup to open on a deck.
        MB_NATION nation = (MB_NATION)cardFrame.m_infoCard.GetCard().m_nNationCode;
        if (m_infoPopup != null && m_deckList.ContainsKey(nation))
        {
            m_infoPopup.OpenOnCardDeck(cardFrame, m_deckList[nation]);
        }
    }

    public void OnCloseInfoPopup()
    {
        if (this.isOpenInvenPopup())
        {
            MBTopInfomation.Instance.gameObject.SetActive(true);
            MBTopInfomation.Instance.SetBackButton(true);
        }
    }

    public void OnClickedEquipCard(MBInfoCard infoCard)
    {
        if (m_infoPopup != null && m_infoPopup.gameObject.activeSelf)
            m_infoPopup.gameObject.SetActive(false);
    }

    private void UpdateScrollElement(int index, int type, GameObject obj)
    {
        // Elements without a deck component, such as the filler, are left untouched.
        MBUIBuildingDeck2 frame = obj.GetComponent<MBUIBuildingDeck2>();

        if (frame == null)
            return;

        // Slots not mapped by SelectedTabCoroutine are ignored, so a recycled element keeps its
        // previous content.
        if (!dicIndexToNationCode.ContainsKey(index))
            return;
        int code = dicIndexToNationCode[index];
        MB_NATION nationCode = (MB_NATION)MBNationDeck.GetNationCode(code);

        if (nationCode == MB_NATION.NULL)
            return;

        // NationDeck Setting
        int deckCount = 0;
        int invenCount = 0;
        for (int iCard = 0; iCard < MBUserInfo.Instance.listCard.Count; iCard++)
        {
            MBInfoCard card = MBUserInfo.Instance.listCard[iCard];

            if (card == null)
                continue;

            if (nationCode != card.nationCode)
                continue;

            // A card whose m_deckNation is 0 is counted as loose inventory.
            if (card.m_deckNation == 0)
            {
                invenCount++;
            }
            else
            {
                deckCount++;
            }
        }

        deckCount = MBConst.CARD_DECK_INVEN_COUNT_OF_LAND;
        // The slot count is the fixed land deck size plus this nation's loose cards, so 3 loose
        // cards add 3 slots. Slots are only ever added here, never removed.
        int cellCount = invenCount + deckCount;

        if (frame.CardFrameCnt < cellCount)
            frame.CreateSlots(cellCount);

        frame.NationCode = (int)nationCode;

        MBNationData nationData = MBNationData.GetNationData(frame.NationCode);

        // The shared buff badge is reparented into the player's own nation element and toggled off
        // and on to restart it.
        if (nationData.m_eNation == MBUserInfo.Instance.usingCharacter.m_eNation)
        {
            m_Buff.transform.parent = obj.transform;
            m_Buff.transform.localPosition = new Vector3(-447, 62);

            m_Buff.SetActive(false);
            m_Buff.SetActive(true);

            if( m_animator != null )
                m_animator.Play("Landmark_friends");
        }
        else
        {
            // When an element that held the badge is reused for another nation, the badge is
            // hidden rather than moved.
            if (m_Buff.transform.parent == obj.transform)
            {
                m_Buff.SetActive(false);
            }
        }

        if (m_deckList.ContainsKey(nationData.m_eNation))
        {
            m_deckList[nationData.m_eNation] = frame;
        }
        else
        {
            m_deckList.Add(nationData.m_eNation, frame);
        }
        // Card clicks first capture the screen into BGTexture, then open the info popup.
        frame.m_click = (GameObject _card)=>
            {
                StartCoroutine(this.CoScreenShot_Info(_card));
            };

        frame.UpdateCard(false);
        // Applied after UpdateCard so the element matches the scaled grid cells set in Start.
        frame.transform.localScale = Vector3.one * m_compareRateW;
    }

    public void OnClickedTip()
    {
        m_BuffTip.SetActive(!m_BuffTip.activeInHierarchy);
    }

    public void OnClickedChar()
    {
        // A fresh scene change when at most one scene is on the stack, otherwise a top-level
        // change.
        if (MBSceneManager.Instance().m_lScene.Count <= 1)
        {
            MBSceneManager.Instance().ChangeScene(MB_SCENE._100_CHARACTER_MANAGE, null);
        }
        else
        {
            MBSceneManager.Instance().TopChangeScene(MB_SCENE._100_CHARACTER_MANAGE, null);
        }
    }

    public void OnClickedSkillManage(GameObject sender)
    {
        if(sender != null)
        {
            MBUIBuildingDeck2 frame = sender.GetComponent<MBUIBuildingDeck2>();
            if(frame != null)
            {
                // 씬을 이동하기 전에 임의로 초기화 되지 않는 스킬 씬에서 선택된 국가를 가지고있(?_- 않)는다.(방어코드)
                Debug.Log("씬 이동전에 선택된 나라 정보 저장: " + frame.NationCode.ToString());
                // Passed through a static field because the skill scene is created only after the
                // switch below.
                Scene300SkillManage.SELECT_NATION_CALL = frame.NationCode;
            }
        }

        if (MBSceneManager.Instance().m_lScene.Count <= 1)
        {
            MBSceneManager.Instance().ChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE, null);
        }
        else
        {
            MBSceneManager.Instance().TopChangeScene(MB_SCENE._300_NATION_SKILL_MANAGE, null);
        }
    }

    public void OnClickCollection()
    {
        StartCoroutine(this.CoScreenShot_Collection());
    }

    private IEnumerator CoScreenShot_Collection()
    {
        // Waits for the end of the frame so the capture includes the fully drawn tab.
        yield return new WaitForEndOfFrame();
        MBUtil.ScreenShot(BGTexture);
        MBUIStateManager.Instance.PushPopupBuildingCollection(NGUITools.GetRoot(gameObject).transform);

    }

    IEnumerator CoScreenShot_Info(GameObject _obj)
    {
        // Captures the screen before the scroll view is hidden, so BGTexture keeps showing the
        // list behind the popup.
        yield return new WaitForEndOfFrame();
        MBUtil.ScreenShot(BGTexture, null);
        m_scrollView.gameObject.SetActive(false);
        OnClickedCard(_obj);
    }

    /// <summary>
    /// Frees the captured texture and disables the widget.
    /// </summary>
    public void DestroyBGTexture()
    {
        GameObject.Destroy(BGTexture.mainTexture);
        BGTexture.mainTexture = null;
        BGTexture.enabled = false;
    }

    public void OnClickedToggleSelectLine()
    {
    }

    public void LineReset()
    {
        // Builds a throwaway object whose name is the current index, then replays that filter
        // through OnClickedLine.
        GameObject obj = new GameObject(m_nClickedIdx.ToString());
        OnClickedLine(obj);
    }

    public void OnClickedSelectLine()
    {
        m_goLineSelect.SetActive(!m_goLineSelect.activeSelf);
    }

    public void OnClickedLine(GameObject num)
    {
        Vector3 vec = num.transform.localPosition;
        vec.x = 106;

        for (int ind = 0; ind < m_clickedLine.Count; ind++)
        {
            m_clickedLine[ind].SetActive(false);
        }

        // Matches on characters contained in the sender's name, checked in order from 1 to 4. A
        // name with no such digit selects ALL, index 0.
        if (num.name.Contains("1"))
        {
            m_nClickedIdx = 1;
            m_clickedLine[1].SetActive(true);
            StartCoroutine(this.DoEnable(MB_NATION_GROUP.FIRST_LINE, false)); 
        }
        else if (num.name.Contains("2"))
        {
            m_nClickedIdx = 2;
            m_clickedLine[2].SetActive(true);
            StartCoroutine(this.DoEnable(MB_NATION_GROUP.SECOND_LINE, false)); 
        }
        else if (num.name.Contains("3"))
        {
            m_nClickedIdx = 3;
            m_clickedLine[3].SetActive(true);
            StartCoroutine(this.DoEnable(MB_NATION_GROUP.THIRD_LINE, false)); 
        }
        else if (num.name.Contains("4"))
        {
            m_nClickedIdx = 4;
            m_clickedLine[4].SetActive(true);
            StartCoroutine(this.DoEnable(MB_NATION_GROUP.FOURTH_LINE, false));
        }
        else
        {
            m_nClickedIdx = 0;
            m_clickedLine[0].SetActive(true);
            StartCoroutine(this.DoEnable(MB_NATION_GROUP.ALL, false));
        }

        // Only the button whose position equals the chosen index stays visible.
        for (int ind = 0; ind < m_goSelectLineButton.Length; ind++)
        {
            m_goSelectLineButton[ind].SetActive(m_nClickedIdx == ind);
        }

        m_goLineSelect.SetActive(false);
    }

    public void OnClickedManager(MBUIBuildingDeck2 deckInfo)
    {
        // Passing 0 closes the skill info on every element whose NationCode is not 0.
        this.OnClickedNationElementSkillInfo(0);

        if (null == m_invenPopup)
        {
            // Loaded once and kept, with panel depths raised by 150 so it sits above the tab and
            // below the info popup.
            GameObject prefab = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_POPUP_PATH + "Popup_BuildingInven_0801");
            if (prefab != null)
            {
                UIPanel[] panelList = prefab.GetComponentsInChildren<UIPanel>();
                for (int i = 0; i < panelList.Length; ++i)
                {
                    panelList[i].depth = panelList[i].depth + 150;
                }

                m_invenPopup = prefab.GetComponent<MBUIBuildingInvenPopup>();
                m_invenPopup.transform.parent = transform;
                m_invenPopup.transform.localPosition = new Vector3(0f, -10f, 0f);
                m_invenPopup.transform.localScale = Vector3.one;
                m_invenPopup.gameObject.SetActive(false);
            }
        }

        // While the LandMarkMore tutorial is pending, a guide is created and passed to the popup.
        // Otherwise the last stored guide, possibly null, is passed.
        if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkMore) == false)
        {
            m_eventGuide = LoadGuide(this.gameObject);
        }

        m_invenPopup.OpenPopup(deckInfo, m_eventGuide);
    }

    public void UpdateInvenCard()
    {
        // The summary labels are updated even when the inventory popup has never been opened.
        this.UpdateInfoWin();

        if( null == m_invenPopup )
            return;

        m_invenPopup.BuildingDeckBuff.UpdateCard(false);
        m_invenPopup.UpdateCardInfo();
    }

    private void UpdateInfoWin()
    {
        int havingCnt = 0;
        int havingGradeTotal = 0;
        float averageGrade = 0.0f;
        int totalUseCount = 0;

        m_totalPrice.text = string.Format(MBText.refill_popup_totalprice, MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.GetBuildingTotalPrice()));
        m_lbTotalPrice.text = string.Format(MBText.refill_popup_totalprice, MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.GetBuildingTotalPrice()));

        // Counts nations that have a deck index and data with a group. The capacity shown is that
        // count times the land deck size.
        foreach (MB_NATION nation in Enum.GetValues(typeof(MB_NATION)))
        {
            int indexNation = MBNationDeck.GetIndex(nation);
            if (indexNation < 0)
                continue;

            MBNationData tempNationData = MBNationData.GetNationData((int)nation);

            if (tempNationData == null || tempNationData.m_eGroup == MB_NATION_GROUP.NULL)
            {
                continue;
            }

            ++totalUseCount;
        }

        for (int iCard = 0; iCard < MBUserInfo.Instance.listCard.Count; iCard++)
        {
            MBInfoCard card = MBUserInfo.Instance.listCard[iCard];
            if (card == null)
            {
                continue;
            }

            // Only cards placed in a deck count toward the average.
            if (card.m_deckNation > 0)
            {
                // Each grade is shifted by one before averaging, so grade values 0 and 2 average
                // to (1 + 3) / 2 = 2.
                havingGradeTotal += (int)card.grade + 1;
                ++havingCnt;
            }
        }

        averageGrade = havingCnt > 0 ? (float)havingGradeTotal / (float)havingCnt : 0.0f;
        // With the "#,#.#" format, 2.5 prints as "2.5" and 2.0 prints as "2".
        m_averageGrade.text = string.Format("{0}[ffe220]{1}{2}", MBText.carddeck_grade_ave, averageGrade.ToString("#,#.#"), MBText.popup_userinfo_info15);
        m_lbAvgGrade.text = string.Format("{0}[ffe220]{1}{2}", MBText.carddeck_grade_ave, averageGrade.ToString("#,#.#"), MBText.popup_userinfo_info15);

        int totalDeckCount = totalUseCount * MBConst.CARD_DECK_INVEN_COUNT_OF_LAND;
        m_landmarkCnt.text = string.Format("{0}[ffe220]{1}/{2}", MBText.carddeck_landmark_use, havingCnt, totalDeckCount);
        m_lbLandmarkCount.text = string.Format("{0}[ffe220]{1}/{2}", MBText.carddeck_landmark_use, havingCnt, totalDeckCount);
    }

    public bool isOpenCardInfoPopup()
    {
        if(null != m_infoPopup)
            return m_infoPopup.gameObject.activeInHierarchy;
        return false;
    }

    public bool isOpenInvenPopup()
    {
        if (null != m_invenPopup)
            return m_invenPopup.gameObject.activeInHierarchy;
        return false;
    }

    public bool IsOpenPopup()
    {
        return isOpenCardInfoPopup() || isOpenInvenPopup();
    }

    public void CloseCurrentPopup()
    {
        // When both popups are open, only the info popup, which is drawn on top, is closed.
        if (this.isOpenCardInfoPopup() && this.isOpenInvenPopup() )
        {
            m_infoPopup.OnClickX();
        }
        else
        {
            if (null != m_invenPopup)
                m_invenPopup.OnCloseBtn();

            if (null != m_infoPopup)
                m_infoPopup.OnClickX();
        }
    }

    public void OnClickGuide()
    {
        Kakao3.ShowInAppWebView(Kakao3.LandmarkGuideUrl);
    }

    private void SetTutoObjElmentsBtn()
    {
        // Captures the first element's mini inventory button, then the second element's button and
        // first slot, and stops. With fewer than two elements, the second-element references keep
        // their earlier values.
        for (int nIdx = 0; nIdx < m_grid.Elements.Count; ++nIdx)
        {
            GameObject elementobj = m_grid.Elements[nIdx].gameObject;

            if (elementobj == null)
                continue;

            MBUIBuildingDeck2 eleDeck = elementobj.GetComponent<MBUIBuildingDeck2>();

            if (nIdx == 0)
            {
                m_objFirstTutoMoreBtn = eleDeck.m_invenBT_mini;
            }

            if (nIdx == 1)
            {
                m_objTutoMoreBtn = eleDeck.m_invenBT_mini;
                if (eleDeck.buildingSlots.Count > 0)
                {
                    m_objtutoBuildingcard = eleDeck.buildingSlots[0].gameObject;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Closes the skill info panel on each element bound to a nation other than the given code.
    /// </summary>
    public void OnClickedNationElementSkillInfo( int nationCode )
    {
        for (int elemCnt = 0; elemCnt < m_grid.Elements.Count; ++elemCnt)
        {
            GameObject elementObj = m_grid.Elements[elemCnt].gameObject;

            if (elementObj == null)
                continue;

            MBUIBuildingDeck2 component = elementObj.GetComponent<MBUIBuildingDeck2>();

            if (component == null)
                continue;

            if( component.NationCode != nationCode )
            {
                component.OnClickedSkillInfo_X();
            }
        }
    }
    #endregion
}
