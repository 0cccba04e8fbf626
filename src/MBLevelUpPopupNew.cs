/*
 * Drives a character level-up panel: a main character set through SetCharacter, plus a list of
 * material characters that UpdateList copies into m_listCharacter and lays out in an optimized
 * grid. The grid fills each slot through UpdateScrollElement. UpdateLevelUpInfo works out the
 * predicted experience (m_resultExp) and whether the level will change (m_isChangeLv). SetPreview,
 * LevelUPEffect, SetCharacter and StartExpAni read those two values, so UpdateLevelUpInfo must run
 * before them. Day-event discount rates are looked up per card grade by GetDiscountRate and feed
 * both the sale label and the gold price from UpdateBtnUpPrice. After the experience gauge
 * animation, StartExpAni opens either a hidden-stat popup or a max-level popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MBLevelUpPopupNew : MonoBehaviour
{
    /// <summary>
    /// Chooses which of the three step objects SetLevelupText shows; kMaxWarning activates the same
    /// object as kSelectCharacter.
    /// </summary>
    public enum eTextMode
    {
        kSelectCharacter,
        kPrewview,
        kResult,
        kMaxWarning,
    }

    /// <summary>
    /// kNone only stops the current tweens and animator, kBounce also resets the animator's
    /// rotation after 0.4 seconds, and kTwinkle replays the "Profile_ani" state.
    /// </summary>
    public enum eAni
    {
        kNone,
        kBounce,
        kTwinkle,
    }

    /// <summary>
    /// Hides the hidden-stat popup that StartExpAni opens when a character reaches max level.
    /// </summary>
    public void OnClickedCloseSKillPopup()
    {
        if (m_objHideSkillInfoPopup != null)
        {
            m_objHideSkillInfoPopup.SetActive(false);
        }
    }

    [SerializeField] private Scene100CharacterManageNew m_parent = null;
    [SerializeField] private List<GameObject> m_leftLvEventGrade = new List<GameObject>();

    [SerializeField] private MBCharacterInfoViewNew m_characterInfoViewNew = null;
    public SelectGradeInLevelUpPop m_selectGradePop = null;
    /// <summary>
    /// Material characters copied in by UpdateList; its count sets how many filled grid slots exist
    /// and chooses between the select and preview text modes.
    /// </summary>
    private List<MBInfoCharacterData> m_listCharacter = new List<MBInfoCharacterData>();
    [SerializeField] private GameObject m_none = null;
    [SerializeField] private GameObject m_step1 = null;
    [SerializeField] private UILabel m_stepText = null;
    [SerializeField] private GameObject m_step2 = null;
    [SerializeField] private UILabel m_now = null;
    [SerializeField] private UILabel m_after = null;
    /// <summary>
    /// True when the level predicted by UpdateLevelUpInfo is above the current level; it is only
    /// written when materials are present, and SetCharacter and StartExpAni read it to pick the
    /// result text.
    /// </summary>
    private bool m_isChangeLv = false;
    [SerializeField] private GameObject m_step3 = null;
    [SerializeField] private UILabel m_resultLabel = null;
    private UILabel m_labelState = null;
    [SerializeField] private UILabel m_labelSelectCount = null;
    [SerializeField] private GameObject m_countOn = null;
    [SerializeField] private MBGridOptimized m_gridCharacter = null;
    public UIPanel m_gridCharacterPanel = null;
    [SerializeField] private MBBuyButton m_buyButton = null;
    [SerializeField] private UIButton m_autoAdd = null;
    [SerializeField] private UIButton m_levelUp = null;
    [SerializeField] private GameObject m_disableAutoAdd = null;
    [SerializeField] private GameObject m_disableLevelUp = null;
    [SerializeField] private GameObject m_maxLvNtfPopup = null;
    [SerializeField] private UILabel m_maxLvText = null;
    [SerializeField] private GameObject m_scrollBG = null;
    [SerializeField] private UIToggle m_maxToggle = null;
    /// <summary>
    /// Minimum number of grid slots, padded with empty elements; 8 until UpDateAnchor recomputes it
    /// from the panel height.
    /// </summary>
    int m_scrollViewCnt = 8;

    [SerializeField] private GameObject m_target = null;
    [SerializeField] private GameObject m_originLVUPEffect = null;
    private MBInfoCharacterData m_selectData = null;

    [SerializeField] private TweenScale m_tweenScale = null;
    [SerializeField] private TweenRotation m_tweenRotation = null;
    [SerializeField] private Animator m_Animation = null;
    public UISprite m_dot;

    [SerializeField] private GameObject m_goButtonOK = null;
    [SerializeField] private GameObject m_goButtonGoToGradeUp = null;

    /// <summary>
    /// Predicted total experience after the selected materials are consumed, written by
    /// UpdateLevelUpInfo.
    /// </summary>
    private int m_resultExp;

    [Header("[강화 할인 이벤트]")]

    ////강화 할인 이벤트의 전체 묶음
    [SerializeField] private GameObject m_objLvUpEvent = null;

    ////강화 할인 이벤트의 상세 내용
    [SerializeField] private UILabel m_lvUpEventLabel = null;

    [SerializeField] private GameObject m_leftLvEventObj = null;
    [SerializeField] private GameObject m_frodo = null;
    [SerializeField] private UIGrid m_eventGrid = null;
    [SerializeField] private GameObject m_eventModels = null;


    ////강화 할인 할인 적용된 금액
    [SerializeField] private GameObject m_objLvUpEventDiscount = null;
    [SerializeField] private UILabel m_lvUpEventDiscountLabel = null;

    /// <summary>
    /// Holds the value returned by GetDiscountRate for the current main character's grade, 0 when
    /// no event applies; it is passed to GetGrowthUPPrice and formatted into the sale label.
    /// </summary>
    private int m_discountPriceByEvent;

    public int DiscountPriceByEvent
    {
        get { return m_discountPriceByEvent; }
    }

    private void Start()
    {
        // The grid calls UpdateScrollElement whenever it needs an element filled, so material
        // icons are drawn only through that callback.
        m_gridCharacter.OnElementUpdate = new MBGridOptimized.ElementUpdateDelegate(UpdateScrollElement);

        m_selectGradePop.gameObject.SetActive(false);

        // When GetSize(1) exceeds 1, the dot width scales by the aspect ratio relative to 9:16.
        // For example, a width of 100 at aspect 0.5 gives 100 * (0.5 / 0.5625) = 88 after int
        // truncation, and another 30 is added when Gap exceeds 0.15.
        if (MBCameraScale.GetSize(1.0f) > 1.0f)
        {
            int size = (int)(m_dot.width * (MBCameraScale.AspectRatio / (9f / 16f)));
            m_dot.width = size;

            if (MBCameraScale.Gap > 0.15f)
            {
                m_dot.width += 30;
            }
        }

        // On screens narrower than 9:16 with a nonzero gap, the horizontal padding grows. For
        // example, at aspect 0.5 the padding is -210 - (0.5625 / 0.5 * 25) = -238.125.
        if (MBCameraScale.AspectRatio < (9f / 16f) && Mathf.Abs(MBCameraScale.Gap) > 0.001f)
        {
            m_gridCharacter.m_fPadding = new Vector2(-210.0f - ((float)(9.0f / 16.0f) / MBCameraScale.AspectRatio * 25.0f), 0.0f);
        }

        // Slot count and grid position depend on the panel's final size, so they are measured in a
        // coroutine instead of here.
        StartCoroutine(UpDateAnchor());

        // 강화 할인 이벤트
        if (m_objLvUpEvent != null)
            m_objLvUpEvent.SetActive(false);

    }

    /// <summary>
    /// Waits until the object is active in the hierarchy, then waits two frame ends so anchored
    /// widgets have updated before the panel height is read.
    /// </summary>
    private IEnumerator UpDateAnchor()
    {
        while (!gameObject.activeInHierarchy)
        {
            yield return null;
        }
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Counts whole visible rows plus one, times the column count. For example, a height of
        // 500, a cell size of 120 and 4 columns give (4 + 1) * 4 = 20 slots.
        m_scrollViewCnt = ((int)(m_gridCharacterPanel.height / m_gridCharacter.m_fCellSize) + 1) * m_gridCharacter.m_nColumns;

        Vector3 pos = m_gridCharacter.transform.localPosition;

        // Aligns the grid's x with the panel's clip region so the first column starts at the
        // visible edge.
        pos.x = m_gridCharacterPanel.baseClipRegion.x;

        m_gridCharacter.transform.localPosition = pos;

        RefreshUserCharacterElement();
    }

    private MBInfoCharacterData m_checkCharacterData;

    /// <summary>
    /// Reports true if either the grade-select popup or the max-level popup is showing.
    /// </summary>
    public bool IsOpenPopup()
    {
        if (m_selectGradePop != null && m_selectGradePop.IsOpen())
        {
            return true;
        }
        else if (m_maxLvNtfPopup != null && m_maxLvNtfPopup.activeInHierarchy)
        {
            return true;
        }

        return false;
    }

    public void CloseAllPopup()
    {
        if (m_selectGradePop != null)
        {
            m_selectGradePop.OnClickClose();
        }

        if (m_maxLvNtfPopup != null)
        {
            m_maxLvNtfPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Walks grades from LV_6 down to LV_1 and uses each grade's integer value as an index into
    /// m_leftLvEventGrade. A grade with a positive discount has its badge moved under the event
    /// grid; any other badge is parked under m_eventModels. Reposition then lays out only the
    /// discounted badges.
    /// </summary>
    public void CheckLvEvent()
    {
        if (FMDayEvent.IsAvalibleFriendsLvUpEvent())
        {
            m_frodo.SetActive(false);
            m_leftLvEventObj.SetActive(true);
            for (int i = (int)MB_CARD_GRADE.LV_6; i >= (int)MB_CARD_GRADE.LV_1; i--)
            {
                int rate = GetDiscountRate((MB_CARD_GRADE)i);
                if (rate > 0 && i < m_leftLvEventGrade.Count)
                {
                    m_leftLvEventGrade[i].transform.parent = m_eventGrid.transform;
                }
                else
                {
                    m_leftLvEventGrade[i].transform.parent = m_eventModels.transform;
                }
            }
            m_eventGrid.Reposition();
        }
        else
        {
            m_frodo.SetActive(true);
            m_leftLvEventObj.SetActive(false);
        }

    }

    /// <summary>
    /// Stores the main character for CheckEventPrice and resets the profile animation. A null
    /// character shows the empty view and refreshes the event badges instead of the character view.
    /// When isUpStat is set after a level-up, the result text shows first and is replaced 1.5
    /// seconds later.
    /// </summary>
    public void SetCharacter(MBInfoCharacterData info, bool isUpStat = false)
    {
        m_checkCharacterData = info;
        SetAni(eAni.kNone);

        m_none.SetActive(info == null);

        m_characterInfoViewNew.gameObject.SetActive(info != null);

        m_selectData = info;

        m_countOn.SetActive(false);

        if (info != null)
        {
            m_characterInfoViewNew.SetView(info);
            m_characterInfoViewNew.OffGuideBlue();

            m_selectGradePop.Reset();
        }
        else
        {
            CheckLvEvent();
        }

        if (isUpStat)
        {
            if (m_isChangeLv)
            {
                SetLevelupText(eTextMode.kResult);

                SetAni(eAni.kTwinkle);

                // The delay keeps the result text visible; afterwards a character still below max
                // level returns to select or preview mode, depending on whether materials remain.
                MBGlobal.Instance().DelayFunc(1.5f, () =>
                {
                    if (!info.IsMaxLevel(info.m_nLevel))
                    {
                        SetLevelupText(m_listCharacter.Count <= 0 ? eTextMode.kSelectCharacter : eTextMode.kPrewview);
                    }
                    else
                    {
                        SetLevelupText(eTextMode.kMaxWarning);
                    }
                });
            }
            else
            {
                MBGlobal.Instance().DelayFunc(1.5f, () =>
                {
                    SetLevelupText(eTextMode.kMaxWarning);
                });
            }
        }
        else
        {
            SetLevelupText(m_listCharacter.Count <= 0 ? eTextMode.kSelectCharacter : eTextMode.kPrewview);
        }

        // Auto-add is offered only when the parent has characters, a main character is selected
        // and it is not at max level; the disabled placeholder uses exactly the negated condition,
        // so one of the two is always shown.
        m_autoAdd.gameObject.SetActive(m_parent.m_listCharacter.Count > 0 && m_selectData != null && !info.IsMaxLevel(info.m_nLevel));
        m_disableAutoAdd.gameObject.SetActive(m_parent.m_listCharacter.Count <= 0 || m_selectData == null || info.IsMaxLevel(info.m_nLevel));

        m_maxLvNtfPopup.SetActive(false);

        if (info == null)
        {
            m_objLvUpEvent.SetActive(false);
            m_discountPriceByEvent = 0;
        }
        else
        {
            // Looks up the discount for the main character's grade; a nonzero rate is formatted
            // into the sale text and its group is shown.
            m_discountPriceByEvent = GetDiscountRate(info.GetCharacterData().m_eGrade);
            if (m_discountPriceByEvent == 0)
                m_objLvUpEvent.SetActive(false);
            else
            {
                m_lvUpEventLabel.text = string.Format(MBText.character_levelup_sale_text, m_discountPriceByEvent);
                m_objLvUpEvent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Repeats SetCharacter's event-label step for the stored m_checkCharacterData, so the sale
    /// display can be refreshed without reselecting the character.
    /// </summary>
    public void CheckEventPrice()
    {
        if (m_checkCharacterData == null)
        {
            m_objLvUpEvent.SetActive(false);
            m_discountPriceByEvent = 0;
        }
        else
        {
            m_discountPriceByEvent = GetDiscountRate(m_checkCharacterData.GetCharacterData().m_eGrade);
            if (m_discountPriceByEvent == 0)
                m_objLvUpEvent.SetActive(false);
            else
            {
                m_lvUpEventLabel.text = string.Format(MBText.character_levelup_sale_text, m_discountPriceByEvent);
                m_objLvUpEvent.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Maps each grade from LV_1 to LV_6 to its own day-event type. The event's Value is returned
    /// only when the event exists and IsAvaible reports true; otherwise, including for grades
    /// outside the switch, the result is 0.
    /// </summary>
    private int GetDiscountRate(MB_CARD_GRADE grade)
    {
        FMDayEvent eventInfo = null;
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_C); break;
            case MB_CARD_GRADE.LV_2: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_B); break;
            case MB_CARD_GRADE.LV_3: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_A); break;
            case MB_CARD_GRADE.LV_4: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_A_P); break;
            case MB_CARD_GRADE.LV_5: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_S); break;
            case MB_CARD_GRADE.LV_6: eventInfo = FMDayEvent.GetDayEvent(FMDayEvent.DAY_EVENT_TYPE.EVENT_FRIENDS_LVUP_S_P); break;
        }
        if (eventInfo != null && eventInfo.IsAvaible())
        {
            return eventInfo.Value;
        }
        return 0;
    }

    /// <summary>
    /// Does nothing unless all three step objects are assigned; otherwise exactly one of them is
    /// left active.
    /// </summary>
    public void SetLevelupText(eTextMode mode)
    {
        if (null == m_step1 || null == m_step2 || null == m_step3)
        {
            return;
        }
        switch (mode)
        {
            case eTextMode.kSelectCharacter:
                m_step1.SetActive(true);
                m_step2.SetActive(false);
                m_step3.SetActive(false);
                break;
            case eTextMode.kPrewview:
                m_step1.SetActive(false);
                m_step2.SetActive(true);
                m_step3.SetActive(false);
                break;
            case eTextMode.kResult:
                m_step1.SetActive(false);
                m_step2.SetActive(false);
                m_step3.SetActive(true);
                break;
            case eTextMode.kMaxWarning:
                m_step1.SetActive(true);
                m_step2.SetActive(false);
                m_step3.SetActive(false);
                break;
        }
    }

    /// <summary>
    /// Disabling both tweens and stopping the animator first means each call starts from rest,
    /// whatever animation was running before.
    /// </summary>
    private void SetAni(eAni aniType)
    {
        m_tweenScale.enabled = false;
        m_tweenRotation.enabled = false;

        m_Animation.StopPlayback();

        switch (aniType)
        {
            case eAni.kBounce:
                MBGlobal.Instance().DelayFunc(0.4f, () =>
                {
                    m_Animation.transform.localRotation = Quaternion.identity;
                });
                break;
            case eAni.kTwinkle:
                m_Animation.enabled = true;
                m_Animation.Rebind();
                m_Animation.Play("Profile_ani");
                break;
        }
    }

    public void ClosePopup()
    {
        m_maxLvNtfPopup.SetActive(false);
    }

    /// <summary>
    /// Passes the max toggle's state to the gauge. The blue guide level is derived from
    /// m_resultExp, so UpdateLevelUpInfo must already have run; the guide appears only when
    /// materials are chosen and the max toggle is off.
    /// </summary>
    public void SetPreview()
    {
        m_characterInfoViewNew.AddGaugeMax(m_maxToggle.value);

        if (m_parent.ChaSubSelection.Count > 0 && !m_maxToggle.value)
        {
            int nLv = m_selectData.GetCharacterData().GetLVData().GetLevel(m_resultExp);
            m_characterInfoViewNew.SetView(m_selectData);
            m_characterInfoViewNew.SetGuideBlue(nLv, true);
        }
        else
        {
            m_characterInfoViewNew.OffGuideBlue();
        }
    }

    /// <summary>
    /// Puts the panel back to its no-selection state: both action buttons disabled, price 0,
    /// select-character text and no material count.
    /// </summary>
    public void ResetBT()
    {
        m_disableLevelUp.gameObject.SetActive(true);
        m_levelUp.gameObject.SetActive(false);

        m_disableAutoAdd.gameObject.SetActive(true);
        m_autoAdd.gameObject.SetActive(false);

        m_buyButton.SetPrice(0);

        SetLevelupText(eTextMode.kSelectCharacter);

        m_countOn.SetActive(false);
    }

    /// <summary>
    /// Sets the gauge to the level at expFrom and the guide to the predicted level. The grid is
    /// scrolled back to the start and one frame is yielded so the element positions apply before
    /// they are read. Then up to eight effects fly from material icons to m_target, staggered 0.1
    /// seconds apart.
    /// </summary>
    public IEnumerator LevelUPEffect(int expFrom)
    {
        int lvFrom = m_selectData.GetCharacterData().GetLVData().GetLevel(expFrom);
        int nResultLv = m_selectData.GetCharacterData().GetLVData().GetLevel(m_resultExp);

        m_characterInfoViewNew.SetGauge(lvFrom);
        m_characterInfoViewNew.SetGuideBlue(nResultLv, false);

        m_gridCharacter.resetPosAll();
        m_gridCharacter.m_scrollView.ResetPosition();

        yield return null;

        List<GameObject> objList = new List<GameObject>();

        // The loop stops at whichever is smallest: the grid elements, eight, or the material
        // count, so at most eight effects spawn.
        for (int i = 0; i < m_gridCharacter.m_objElements.Count && i < 8 && i < m_listCharacter.Count; i++)
        {
            if (m_gridCharacter.m_objElements[i] == null)
            {
                continue;
            }

            // The icon's world position becomes the effect's start point, and the icon is hidden
            // while the effect flies.
            Transform icon = m_gridCharacter.m_objElements[i].gameObject.transform.Find("N_CardCharacter_Small_0518");

            GameObject effect = Instantiate(m_originLVUPEffect) as GameObject;
            effect.transform.parent = transform;
            effect.transform.localPosition = m_originLVUPEffect.transform.localPosition;
            effect.transform.localScale = m_originLVUPEffect.transform.localScale;

            /* TweenPosition 트윈 확인 */
            TweenPosition tweenPos = effect.transform.Find("Effect1/Fx-Card_build up_01").GetComponent<TweenPosition>();

            if (tweenPos == null)
            {
                continue;
            }

            tweenPos.worldSpace = true;
            // The chained assignment makes the tween's start point and the effect's current
            // position the same icon world position, so the effect does not jump on its first
            // frame.
            tweenPos.transform.position = tweenPos.from = icon.position;
            tweenPos.to = m_target.transform.position;

            icon.gameObject.SetActive(false);

            objList.Add(effect);

            // Each effect schedules its own bounce 0.8 seconds after it spawns, so the bounces
            // follow the same 0.1-second stagger.
            MBGlobal.Instance().DelayFunc(0.8f, () =>
            {
                SetAni(eAni.kBounce);
            });

            yield return new WaitForSeconds(0.1f);
        }

        UpdateBtnUpPrice();

        // 이펙트 삭제
        MBGlobal.Instance().DelayFunc(10.0f, () =>
        {
            for (int i = 0; i < objList.Count; i++)
            {
                DestroyImmediate(objList[i]);
            }
        });
    }

    /// <summary>
    /// Rebuilds the grid from a copy of dataList. A null main character stops right after the
    /// refresh, and a max-level main character clears the list and resets the buttons. The level-up
    /// button follows the parent's ChaSubSelection count rather than dataList.
    /// </summary>
    public void UpdateList(MBInfoCharacterData mainCharacter, List<MBInfoCharacterData> dataList, bool isUpdateMainSelection)
    {
        m_gridCharacter.RemoveAll();
        m_listCharacter.Clear();
        m_listCharacter.AddRange(dataList);
        RefreshUserCharacterElement();

        if (mainCharacter == null)
        {
            return;
        }

        m_countOn.SetActive(dataList.Count > 0);
        m_labelSelectCount.text = string.Format("{0}", dataList.Count);

        if (mainCharacter.IsLevelMax)
        {
            m_listCharacter.Clear();
            ResetBT();
            return;
        }

        if (isUpdateMainSelection)
        {
            SetLevelupText(m_listCharacter.Count <= 0 ? eTextMode.kSelectCharacter : eTextMode.kPrewview);
        }
        m_levelUp.gameObject.SetActive(m_parent.ChaSubSelection.Count > 0);
        m_disableLevelUp.gameObject.SetActive(m_parent.ChaSubSelection.Count <= 0);
    }

    /// <summary>
    /// Fills slots 0 to count-1 with type 0 (material) and pads with type 1 (empty) up to rowCount,
    /// reusing existing elements via SetObject and inserting new ones past the end. Above
    /// m_scrollViewCnt, the count is rounded up to a multiple of 4: 10 materials give 12 slots with
    /// 2 empty, 12 materials give no padding, and 5 materials with a minimum of 8 give 3 empty
    /// slots.
    /// </summary>
    public void RefreshUserCharacterElement()
    {
        for (int i = 0; i < m_listCharacter.Count; i++)
        {
            if (i < m_gridCharacter.Elements.Count)
            {
                m_gridCharacter.SetObject(i, 0, -1);
            }
            else
            {
                m_gridCharacter.InsertObject(i, 0);
            }
        }

        int rowCount = m_scrollViewCnt;
        if (m_listCharacter.Count > m_scrollViewCnt)
        {
            int remain = m_listCharacter.Count % 4;
            if (remain > 0)
            {
                rowCount = m_listCharacter.Count + (4 - remain);
            }
        }

        for (int i = m_listCharacter.Count; i < rowCount; i++)
        {
            if (i < m_gridCharacter.Elements.Count)
            {
                m_gridCharacter.SetObject(i, 1, -1);
            }
            else
            {
                m_gridCharacter.InsertObject(i, 1);
            }
        }

        m_gridCharacter.resetPosAll();
        // Releases any press on the scroll view before resetting it, so a drag in progress does
        // not carry over into the rebuilt list.
        m_gridCharacter.m_scrollView.Press(false);
        m_gridCharacter.m_scrollView.ResetPosition();
    }

    /// <summary>
    /// Padding slots have indices at or past the list count and return early untouched. Only type 0
    /// elements inside the list receive a character; any other type in range is logged as an error.
    /// </summary>
    private void UpdateScrollElement(int index, int type, GameObject obj)
    {
        if (obj == null || index >= m_listCharacter.Count)
        {
            return;
        }

        MBUserInfo user = MBUserInfo.Instance;
        CharacterIcon icon = obj.transform.Find("N_CardCharacter_Small_0518").GetComponent<CharacterIcon>();

        if (type == 0)
        {
            MBInfoCharacterData info = null;

            info = m_listCharacter[index];
            icon.SetCharacterWithCloseBT(info, 0.8f, true);
            icon.Off_S_Effect();
            icon.SetNewTag(false);
            icon.SetState(CARDFRAME_STATE.ELEMENT);

            // EventDelegate.Set replaces the existing handler, so a reused grid element does not
            // accumulate click callbacks.
            EventDelegate.Set(icon.GetComponent<UIButton>().onClick, icon.OnClickedCharacter);
        }
        else
        {
            Debug.LogError("### LevelUp Material Element Type Error. " + type);
        }
    }

    //대표 카드 스텟 그룹 갱신
    public void UpdateStatusGroup(MBInfoCharacterData srcInfoChar, int iExpectAddExp = 0)
    {
        // If the max toggle is on, it is switched off and the preview is recomputed with the
        // normal guide.
        if (m_maxToggle.value)
        {
            m_maxToggle.value = false;
            SetPreview();
        }
    }

    //버튼 금액 갱신
    public void UpdateBtnUpPrice()
    {
        // The price stays 0 when no main character is selected.
        int iAfterGold = 0;

        if (m_buyButton == null || m_parent == null)
        {
            return;
        }

        if (m_parent.CharMainSelection != null)
        {
            if (m_selectData != null && m_selectData.GetCharacterData() != null)
            {
                // The discount rate is refreshed from the selected character's grade before
                // pricing, so a change in event state since SetCharacter is reflected.
                m_discountPriceByEvent = GetDiscountRate(m_selectData.GetCharacterData().m_eGrade);
            }
            iAfterGold = m_parent.CharMainSelection.GetGrowthUPPrice(m_parent.ChaSubSelection, m_discountPriceByEvent);
        }

        m_buyButton.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
        m_buyButton.SetPriceMultiLabel(iAfterGold);

        // 이전 가격 라벨 데이터 세팅
        if (m_objLvUpEventDiscount != null)
        {
            m_objLvUpEventDiscount.SetActive(false);
            if (m_discountPriceByEvent > 0 && m_parent.CharMainSelection != null)
            {
                m_objLvUpEventDiscount.SetActive(true);
                if (m_lvUpEventDiscountLabel != null)
                {
                    // The undiscounted price (rate 0) is shown next to the discounted one only
                    // while a discount applies.
                    m_lvUpEventDiscountLabel.text = MBUtil.GetCommaNumber(m_parent.CharMainSelection.GetGrowthUPPrice(m_parent.ChaSubSelection, 0));
                }
            }
            else if (m_objLvUpEventDiscount.activeSelf)
            {
                m_objLvUpEventDiscount.SetActive(false);
            }
        }
    }

    //보여지는 내용 갱신
    public void UpdateLevelUpInfo(MBInfoCharacterData mainCard, List<MBInfoCharacterData> subCards, bool isUpdateMainSelection = true)
    {
        // Returns at once when there is no main card.
        if (mainCard == null)
            return;

        MBInfoCharacterData info = mainCard;
        int iLevelAfter = 0;
        if (subCards.Count > 0)
        {
            // Predicted experience is the current experience plus what the materials give; the
            // level table turns it into a level.
            m_resultExp = info.m_nExp + MBInfoCharacterData.GetExpectAddExp(subCards, false);
            int iLevelResult = info.GetCharacterData().GetLVData().GetLevel(m_resultExp);

            // Levels are stored zero-based and displayed plus one: a stored level of 4 shows
            // "Lv.5".
            m_now.text = string.Format("Lv.{0}", m_selectData.m_nLevel + 1);
            m_resultLabel.text = m_after.text = string.Format("Lv.{0}", iLevelResult + 1);

            m_characterInfoViewNew.SetGuideBlue(iLevelResult, true);
            m_isChangeLv = iLevelResult > m_selectData.m_nLevel;
        }
        else
        {
            // Without materials, the view is redrawn from the main card, and the guide is cleared
            // only when the main selection is being updated.
            iLevelAfter = info.m_nLevel;

            m_characterInfoViewNew.SetView(mainCard);
            if (isUpdateMainSelection)
            {
                m_characterInfoViewNew.OffGuideBlue();
            }

            m_characterInfoViewNew.SetView(mainCard);
        }

        if (mainCard.m_nLevel < iLevelAfter)
        {
            MBInfoCharacterData tempMainSelection = new MBInfoCharacterData(mainCard);
            tempMainSelection.SetStatByLevelTable(iLevelAfter);
            tempMainSelection.SetSkillData(iLevelAfter, mainCard.GetCharacterData().gradeInt, mainCard.GetCharacterData().m_nType);
        }
    }

    public GameObject m_objHideSkillInfoPopup = null;
    public UILabel m_labelHideSKill = null;

    /// <summary>
    /// Walks the stats in GetSortList order for the character's type and grade index plus one. It
    /// returns the first stat whose level-0 value is 0 but whose maximum is positive, or NULL if
    /// none qualifies.
    /// </summary>
    public MB_CHARACTER_STAT GetHideSkill(MBInfoCharacterData characterData)
    {
        int characterGrade = (int)characterData.GetCharacterData().m_eGrade + 1;
        int characterType = characterData.GetCharacterData().m_nType;

        MB_CHARACTER_STAT returnStat = MB_CHARACTER_STAT.NULL;

        List<MB_CHARACTER_STAT> tempStats = MBCharacterData.GetSortList(characterType, characterGrade);
        for (int i = 0; i < tempStats.Count; i++)
        {
            MB_CHARACTER_STAT temp = tempStats[i];
            int stat = characterData.GetStatByLevel(temp, 0);
            int max = characterData.GetMaxStat(temp);
            if (stat == 0 && max > 0)
            {
                returnStat = temp;
                break;
            }
        }

        return returnStat;
    }

    /// <summary>
    /// After the gauge animation finishes, onEnd runs immediately, before the 0.9-second delay.
    /// After that delay, a max-level character gets either the hidden-stat popup or the max-level
    /// popup, and the parent's touch block is hidden in every case.
    /// </summary>
    public void StartExpAni(MBInfoCharacterData srcInfoChar, int expFrom, int expTo, System.Action<int> onLvup = null, System.Action onEnd = null)
    {
        StartCoroutine(m_characterInfoViewNew.AnimatelevelUp(srcInfoChar, expFrom, expTo, onLvup, () =>
        {
            if (m_isChangeLv)
            {
                SetLevelupText(eTextMode.kMaxWarning);
            }

            MBGlobal.Instance().DelayFunc(0.9f, () =>
            {
                if (srcInfoChar.IsLevelMax)
                {
                    MB_CHARACTER_STAT stat = GetHideSkill(srcInfoChar);

                    Debug.Log1("eHideStat" + stat);

                    m_objHideSkillInfoPopup.SetActive(false);
                    m_maxLvNtfPopup.SetActive(false);

                    if (stat != MB_CHARACTER_STAT.NULL)
                    {
                        // The hidden stat's display text is wrapped in single quotes before it
                        // goes into the popup label.
                        string hideStatString = MBUtil.GetCharacterStatText(stat);
                        hideStatString = string.Format("'{0}'", hideStatString);

                        if (m_labelHideSKill != null)
                        {
                            m_labelHideSKill.text = hideStatString;
                        }

                        if (m_objHideSkillInfoPopup != null)
                        {
                            m_objHideSkillInfoPopup.SetActive(true);
                        }
                    }
                    else
                    {
                        m_maxLvNtfPopup.SetActive(true);

                        // Grades above LV_5 get the popup3 text, and all lower grades get popup2.
                        m_maxLvText.text = (int)(srcInfoChar.GetCharacterData().m_eGrade) > (int)(MB_CARD_GRADE.LV_5) ? MBText.character_levelup_max_popup3 : MBText.character_levelup_max_popup2;

                        ButtonSetting();
                    }
                }

                if (null != m_parent && null != m_parent.m_touchBlock && null != m_parent.m_touchBlock.gameObject)
                {
                    m_parent.m_touchBlock.gameObject.SetActive(false);
                }
            });

            if (onEnd != null)
            {
                onEnd.Invoke();
            }
        }));
    }

    /// <summary>
    /// The character currently in use cannot be taken to the grade-up tab; instead a one-button
    /// error popup is shown. Otherwise the parent switches to tab 2 with this character.
    /// </summary>
    public void GoToGradeUp()
    {
        ClosePopup();
        if (MBUserInfo.Instance.usingCharacter == m_selectData)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title, MBText.carddeck_select_main_card_error2_text, true);
            return;
        }

        m_parent.SetTab(2, m_selectData);
    }

    /// <summary>
    /// Counts owned characters, other than the one in use, that can serve as grade-up material for
    /// the selected grade; fewer than four, or a selected character that is the one in use, clears
    /// isAllMaterial.
    /// </summary>
    private void ButtonSetting()
    {
        bool isAllMaterial = true;

        if (m_selectData != null)
        {
            if (MBUserInfo.Instance.usingCharacter == m_selectData)
            {
                isAllMaterial = false;
            }
            else
            {
                int count = 0;
                foreach (MBInfoCharacterData data in MBUserInfo.Instance.listCharacter)
                {
                    if (MBUserInfo.Instance.usingCharacter != data)
                    {
                        if (data.CanGradeUpMaterial(m_selectData.GetCharacterData().m_eGrade))
                        {
                            count++;
                        }
                    }
                }

                if (count < 4)
                {
                    isAllMaterial = false;
                }
            }
        }
    }

    //자동슬롯[강화] 버튼 누를 때 맨 처음 등급선택 창 여는 메소드!
    public void OnClickAutoSlotForLevelUp()
    {
        // Opens the grade-select popup for the parent's current main selection.
        m_selectGradePop.Open(m_parent.CharMainSelection);
    }
    public void CloseSelectGradePop()
    {
        m_selectGradePop.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns null when the grade-select popup is not assigned; otherwise returns the popup's
    /// chosen grades.
    /// </summary>
    public List<MB_CARD_GRADE> GetSelectGrade()
    {
        if (m_selectGradePop == null)
        {
            return null;
        }
        return m_selectGradePop.SELECT_GRADE;
    }
}
