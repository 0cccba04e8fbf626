/*
 * Draws one nation-skill slot as a UI list cell, in one of four looks: a skill icon, an empty
 * slot, a locked slot or an add-slot button. SetData resets every overlay, stores the view type
 * and server data, then draws the normal look either at once through SetSkillIconNoraml or later
 * through co_OpenSkillIconNoraml. The delayed path also plays a grade-based appear animation and
 * shows star points. Grade display runs through _SetGrade and _SetGradeDetail, and the S grade
 * starts a second delayed effect. Click paths through OnClickedSkillIcon and AddOnClickEvent end
 * in TouchedIcon, which clears the new marker. Depth shifts build up in m_nAddDepth so that
 * InitDepth can undo them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FMShopSkillListItem : MonoBehaviour
{
    /// <summary>
    /// Picks which of the four root objects SetData turns on. Only ViewType_Normal draws icon,
    /// grade, level and flag, and only it lets the new, check and select overlays show.
    /// </summary>
    public enum eViewType
    {
        ViewType_Normal = 0,
        ViewType_Empty,
        ViewType_Lock,
        ViewType_Plus,
    }

    public GameObject m_goViewNormal = null;
    public GameObject m_goViewEmpty = null;
    public GameObject m_goViewLock = null;
    public GameObject m_goViewPlus = null;
    public GameObject CollectionStatObj = null;
    public UISprite m_sprSkillIcon = null;
    public UILabel m_lbLevel = null;
    public UILabel CollectionDesc = null;
    public UISprite m_sprFlag = null;

    public GameObject m_goInfoBubble = null;
    public UILabel m_lbInfoTitle = null;
    public UILabel m_lbInfoDesc = null;

    /// <summary>
    /// Indexed by _SetGradeDetail: 0 is C, 1 is B, 2 is A and 3 is S. Each entry may have a
    /// "grade/txt_plus" child that marks plus grades, so grades 5 and 6 need at least four entries.
    /// </summary>
    public List<GameObject> m_listGrade = new List<GameObject>();

    public UISprite m_sprBg = null;

    public Animator m_aniAppear = null;

    [Header("[스타 포인트]")]
    public GameObject StarPointObj = null;
    public GameObject StarPointTagObj = null;
    public UISprite StarPointBG = null;
    public UILabel StarPointText = null;
    public UILabel StarPointSubText = null;
    public UILabel StarPointTagText = null;
	public Animator StarPointAppearAnim = null;

    [Header("[상황대처]")]
    public List<GameObject> m_listDontSoftClip = null;
    public List<UIWidget> ScrollDisableList = null;
    public Animator m_aniSgrade = null;

    [Header("[최상단]")]
    public UIButton m_btnClose = null;
    public GameObject m_goNew = null;
    public GameObject m_goCheck = null;
    public GameObject m_goSelect = null;
    public GameObject m_goSelect_Yellow = null;
    public GameObject m_goUse = null;

    [Header("[SillIcon_mini]")]
    public bool m_isMiniPrefab = false;

    /// <summary>
    /// Stays Empty until SetData sets it. Click handling, the new tag and check overlays all branch
    /// on it.
    /// </summary>
    private eViewType m_eViewType = eViewType.ViewType_Empty;
    private int m_nSkillID = 0;
    private FMShopSkillResultPopup m_owner = null;
    private FMNationSkillServerData m_nationSkillData = null;
    private bool m_bUseInfoBubble = true;
    /// <summary>
    /// Running total of the depth offsets applied by AddDepth, kept so InitDepth can subtract
    /// exactly that amount.
    /// </summary>
    int m_nAddDepth = 0;
    int m_nIndex = -1; // Array index
    int m_nInfoIndex = -1; // My_Nation_Item_Idx
    int m_nObjIndex = -1; // Object Index

    /// <summary>
    /// These setters are write-only. The caller must set them before the star-point display
    /// (Index), the sale toggle (InfoIndex) or the collection click (ObjIndex) reads them.
    /// </summary>
    public int Index { set { m_nIndex = value; } }
    public int InfoIndex { set { m_nInfoIndex = value; } }
    public int ObjIndex { set { m_nObjIndex = value; } }

    /// <summary>
    /// Every overlay is switched off first, so a reused item never keeps marks from its last use.
    /// Normal needs a non-null nationSkillData, because its id is read at once. The other types
    /// ignore the data except for the sale check at the end.
    /// </summary>
    public void SetData(eViewType viewType, FMNationSkillServerData nationSkillData = null, FMShopSkillResultPopup owner = null, bool bUseInfoBubble = false, float fScale = 1.0f, bool bAppearAni = false, float fAppearDelayTime = 0.0f)
    {
        m_goViewNormal.SetActive(false);
        m_goViewEmpty.SetActive(false);
        m_goViewLock.SetActive(false);
        if (m_goInfoBubble != null)
            m_goInfoBubble.SetActive(false);
        if (m_btnClose != null)
            m_btnClose.gameObject.SetActive(false);
        if (m_goNew != null)
            m_goNew.SetActive(false);
        if (m_goCheck != null)
            m_goCheck.SetActive(false);
        if (m_goSelect != null)
            m_goSelect.SetActive(false);
        if (m_goSelect_Yellow != null)
            m_goSelect_Yellow.SetActive(false);
        if (m_goViewPlus != null)
            m_goViewPlus.SetActive(false);
        if (m_aniAppear != null)
            m_aniAppear.enabled = false;
        // Rebind resets the S-grade animator, so a reused item restarts that effect from its first
        // frame when _SetGrade later turns it back on.
        if (m_aniSgrade != null)
        {
            m_aniSgrade.gameObject.SetActive(false);
            m_aniSgrade.Rebind();
        }
        if (StarPointObj != null)
        {
            StarPointObj.SetActive(false);
        }
        if (StarPointTagObj != null)
        {
            StarPointTagObj.SetActive(false);
        }
        if (StarPointText != null)
        {
            StarPointText.enabled = false;
        }
        if (StarPointTagText != null)
        {
            StarPointTagText.enabled = false;
        }

        // Stored before the switch because SetSkillIconNoraml and the delayed coroutine both read
        // m_nationSkillData.
        m_eViewType = viewType;
        m_nationSkillData = nationSkillData;

        switch (viewType)
        {
        case eViewType.ViewType_Normal:
            m_nSkillID = nationSkillData.id;

            // A positive delay defers all normal drawing to the coroutine, and only that path
            // plays the sound, the appear animation and star points. Otherwise the icon is drawn
            // synchronously with none of those.
            if (fAppearDelayTime > 0f)
            {
                StartCoroutine(co_OpenSkillIconNoraml(bAppearAni, fAppearDelayTime));
            }
            else
            {
                SetSkillIconNoraml();
            }
            break;

        // 빈슬롯
        case eViewType.ViewType_Empty:
            m_goViewEmpty.SetActive(true);
            break;

        // 잠금슬롯
        case eViewType.ViewType_Lock:
            m_goViewLock.SetActive(true);
            break;

        // 슬롯 추가버튼
        case eViewType.ViewType_Plus:
            m_goViewPlus.SetActive(true);
            break;
        }

        m_owner = owner;
        m_bUseInfoBubble = bUseInfoBubble;
        // Scale is uniform; for example 0.8 shrinks x, y and z alike.
        transform.localScale = new Vector3(fScale, fScale, fScale);

        CheckInSoftClip(false);

#region Sale
        // When the sale popup is on top, the check mark reflects whether this skill is already
        // selected for sale. nationSkillData is only read here when it is present.
        SaleNationSkillPopup saleSkillPopup = MBPopupLayer.GetTopPopup() as SaleNationSkillPopup;
        // The check mark here uses CheckType_Check, which also clears the new tag through
        // TouchedIcon when the skill is already selected for sale.
        if (saleSkillPopup != null && nationSkillData != null)
        {
            SetChecked(nationSkillData.IsSaleSelect, eCheckType.CheckType_Check);
        }
#endregion
    }

    /// <summary>
    /// Same as SetData, then _SetFlag(0) hides the nation flag and the in-use marker.
    /// </summary>
    public void SetData_NoFlag(eViewType viewType, FMNationSkillServerData nationSkillData = null, FMShopSkillResultPopup owner = null, bool bUseInfoBubble = false, float fScale = 1.0f, bool bAppearAni = false, float fAppearDelayTime = 0.0f)
    {
        SetData(viewType, nationSkillData, owner, bUseInfoBubble, fScale, bAppearAni, fAppearDelayTime);

        _SetFlag(0);
    }

    IEnumerator co_OpenSkillIconNoraml(bool bAppearAni, float fAppearDelayTime)
    {
        // 이펙트 처리를 위해 한프레임 뒤 실행
        yield return new WaitForEndOfFrame();

        // Total wait before drawing is one end-of-frame plus fAppearDelayTime seconds.
        yield return new WaitForSeconds(fAppearDelayTime);

        // Unity's overloaded equality makes a destroyed component compare equal to null. The
        // coroutine therefore stops if the item was destroyed during the wait.
        if (null == this)
        {
            yield break;
        }

        MBSoundManager.Instance().PlayOneShot("shop_skill_icon", 1f);

        m_goViewNormal.SetActive(true);
        if (m_aniAppear != null)
        {
            m_aniAppear.enabled = bAppearAni;
            m_aniAppear.Rebind();

          Debug.Log(string.Format("### Skill [{0}] Ani Grade:{1}", m_nationSkillData.id, m_nationSkillData.grade));
            // Grade picks the clip: 1 or less plays C, 2 plays B, 3 and 4 play A, and any higher
            // grade plays S. For example, grade 4 plays the A clip.
            if (m_nationSkillData.grade <= 1)
            {
                m_aniAppear.Play("SkillIcon_shop_C_ani");
            }
            else if (m_nationSkillData.grade == 2)
            {
                m_aniAppear.Play("SkillIcon_shop_B_ani");
            }
            else if (m_nationSkillData.grade == 3 || m_nationSkillData.grade == 4)
            {
                m_aniAppear.Play("SkillIcon_shop_A_ani");
            }
            else
            {
                m_aniAppear.Play("SkillIcon_shop_S_ani");
            }
        }

        if (m_nationSkillData != null)
        {
            _SetIcon(m_nationSkillData.id);
            _SetGrade(m_nationSkillData.grade);
            _SetLevel(m_nationSkillData.level);
            _SetFlag(m_nationSkillData.deck_nation_code);

            SetNewTag(MBUserInfo.Instance.IsNewNationSkill(m_nationSkillData.my_nation_item_idx));
        }

        // Star points show only when the global star-point info exists and its update total is
        // above zero.
        if (null != StarPointObj && MBGlobal.m_starPointInfo != null && MBGlobal.m_starPointInfo.m_update_total_point > 0)
        {
            StarPointObj.SetActive(true);

            if (StarPointBG != null && StarPointText != null && StarPointSubText != null)
            {
                // The background sprite and text colors follow the Popup_StarPoint UI type, and
                // any other type falls back to the first look. Color components are written as
                // 0–255 values divided by 255, because Unity's Color takes 0–1.
                if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
                {
                    StarPointBG.spriteName = "bg_sp";
                    StarPointText.effectColor = new Color(27.0f / 255f, 76.0f / 255f, 27.0f / 255f);
                    StarPointSubText.color = new Color(27.0f / 255f, 76.0f / 255f, 27.0f / 255f);
                }
                else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
                {
                    StarPointBG.spriteName = "bg_sp_1";
                    StarPointText.effectColor = new Color(111.0f / 255f, 0f, 71.0f / 255f);
                    StarPointSubText.color = new Color(111.0f / 255f, 0f, 71.0f / 255f);
                }
                else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
                {
                    StarPointBG.spriteName = "bg_sp_2";
                    StarPointText.effectColor = new Color(128.0f / 255f, 24.0f / 255f, 0f);
                    StarPointSubText.color = new Color(128.0f / 255f, 24.0f / 255f, 0f);
                }
                else
                {
                    StarPointBG.spriteName = "bg_sp";
                    StarPointText.effectColor = new Color(27.0f / 255f, 76.0f / 255f, 27.0f / 255f);
                    StarPointSubText.color = new Color(27.0f / 255f, 76.0f / 255f, 27.0f / 255f);
                }
            }

            if (StarPointText != null)
            {
                StarPointText.enabled = true;

                // The shown value is the base points times the multiplier at m_nIndex; for example
                // 30 × 2 shows 60. m_nIndex must be a valid index into both arrays.
                int starPoint = MBGlobal.m_starPointInfo.StarPoints[m_nIndex] * MBGlobal.m_starPointInfo.PointMultiplies[m_nIndex];
                MBUtil.SetTextMultiLabel(StarPointText, starPoint.ToString());
            }
            
            // The multiplier tag appears only for multipliers above 1; a multiplier of 2 shows it,
            // a multiplier of 1 does not.
            if (StarPointTagObj != null && MBGlobal.m_starPointInfo.PointMultiplies[m_nIndex] > 1)
            {
                StarPointTagObj.SetActive(true);

                if (StarPointTagText != null)
                {
                    StarPointTagText.enabled = true;
                    StarPointTagText.text = string.Format(MBText.event_starpoint_get_point_multi, MBGlobal.m_starPointInfo.PointMultiplies[m_nIndex].ToString());
                }
            }
		}
    }

    /// <summary>
    /// Immediate form of the normal draw. It fills the same icon, grade, level, flag and new-tag
    /// fields as the coroutine, but plays no sound, appear animation or star points.
    /// </summary>
    public void SetSkillIconNoraml()
    {
        m_goViewNormal.SetActive(true);

        if (m_nationSkillData != null)
        {
            _SetIcon(m_nationSkillData.id);
            _SetGrade(m_nationSkillData.grade);
            _SetLevel(m_nationSkillData.level);
            _SetFlag(m_nationSkillData.deck_nation_code);

            SetNewTag(MBUserInfo.Instance.IsNewNationSkill(m_nationSkillData.my_nation_item_idx));
        }
    }

    /// <summary>
    /// The sprite name comes from the design data's img_num, with "_mini" appended for the mini
    /// prefab. In competition mode, names containing either listed substring also get "_cpoint", so
    /// X becomes X_mini_cpoint. An unknown id leaves the sprite unchanged.
    /// </summary>
    void _SetIcon(int nID)
    {
        FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(nID);
        if (skillDesignData != null)
        {
            m_sprSkillIcon.spriteName = m_isMiniPrefab ? string.Format("{0}_mini", skillDesignData.img_num) : skillDesignData.img_num;
            if (MBGlobal.Instance().IsCompetition == true && (m_sprSkillIcon.spriteName.Contains("icon_bonus_") == true || m_sprSkillIcon.spriteName.Contains("icon_over_toll_") == true))
            {
                m_sprSkillIcon.spriteName = string.Format("{0}_cpoint", m_sprSkillIcon.spriteName);
            }
        }
    }

    /// <summary>
    /// A grade of zero or less logs a warning and returns before anything is cleared, so the
    /// previous grade display stays. Grades above 6 clear every grade object and activate none.
    /// </summary>
    void _SetGrade(int nGrade)
    {
        if (nGrade <= 0)
        {
            Debug.LogWarning("nGrade <= 0");
            return;
        }

        for (int i = 0; i < m_listGrade.Count; ++i)
        {
            m_listGrade[i].SetActive(false);
            Transform trans = m_listGrade[i].transform.Find("grade/txt_plus");
            if (null != trans)
            {
                trans.gameObject.SetActive(false);
            }
        }

        switch (nGrade)
        {
        case 1:
            // C
            _SetGradeDetail(0, false);
            break;

        case 2:
            // B
            _SetGradeDetail(1, false);
            break;

        case 3:
            // A-
            _SetGradeDetail(2, false);
            break;

        case 4:
            // A+
            _SetGradeDetail(2, true);
            break;

        case 5:
            // S-
            _SetGradeDetail(3, false);
            break;

        case 6:
            //S+, Legacy
            _SetGradeDetail(3, true);
            break;
        }
    }

    /// <summary>
    /// Turns on one grade object and sets its plus marker. S (index 3) also schedules the delayed S
    /// effect.
    /// </summary>
    void _SetGradeDetail(int nListIndex, bool bPlus)
    {
        m_listGrade[nListIndex].SetActive(true);

        Transform trans = m_listGrade[nListIndex].transform.Find("grade/txt_plus");
        if (null != trans)
        {
            trans.gameObject.SetActive(bPlus);
        }

        // The activeInHierarchy check is needed because Unity refuses to start a coroutine on an
        // inactive GameObject.
        if (nListIndex == 3 && gameObject.activeInHierarchy)
        {
            StartCoroutine(OnSGradeEffect());
        }
    }

    IEnumerator OnSGradeEffect()
    {
        // S급 이펙트 애니메이션이 끝난 다음 애니메이션하여 자연스럽게 보이게 한다
        yield return new WaitForSeconds(1f);

        // The effect object was hidden by SetData, so it appears only after this one-second wait.
        if (null != m_aniSgrade)
        {
            m_aniSgrade.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The text is always written, but the label is hidden for levels of zero or less; level 3
    /// shows "+3".
    /// </summary>
    void _SetLevel(int nLevel)
    {
        if (m_lbLevel != null)
        {
            m_lbLevel.gameObject.SetActive(nLevel > 0);
            m_lbLevel.text = string.Format("+{0}", nLevel);
        }
    }

    /// <summary>
    /// A positive nation code shows the flag, and the code is cast to MB_NATION to pick its sprite.
    /// m_goUse follows the flag's activeInHierarchy, so it is also off whenever the item's
    /// hierarchy is inactive.
    /// </summary>
    void _SetFlag(int nNationCode)
    {
        if (m_sprFlag != null)
        {
            m_sprFlag.gameObject.SetActive(nNationCode > 0);
        }

        if (m_goUse != null)
        {
            m_goUse.SetActive(m_sprFlag.gameObject.activeInHierarchy);
        }

        if (nNationCode > 0 && m_sprFlag != null)
        {
            m_sprFlag.spriteName = MBNationData.GetNationSpriteName((MB_NATION)nNationCode);
        }
    }

    /// <summary>
    /// Only the normal view opens the info bubble. The other types do nothing here, but every type
    /// still ends in TouchedIcon.
    /// </summary>
    public void OnClickedSkillIcon()
    {
        switch (m_eViewType)
        {
        case eViewType.ViewType_Normal:
            _OpenSkillInfoBubble();
            break;

        case eViewType.ViewType_Empty:
            {
            }
            break;

        case eViewType.ViewType_Lock:
            {
            }
            break;

        case eViewType.ViewType_Plus:
            {
            }
            break;
        }

        TouchedIcon();
    }

    /// <summary>
    /// Toggles whether this item's InfoIndex is in the top sale popup's list, and keeps the check
    /// mark in step. It expects a SaleNationSkillPopup to be the top popup.
    /// </summary>
    public void OnClickSkillSale()
    {
        SaleNationSkillPopup saleSkillPopup = MBPopupLayer.GetTopPopup() as SaleNationSkillPopup;
        if (saleSkillPopup.IsSaleContains(m_nInfoIndex) == true)
        {
            SetChecked(false);
            saleSkillPopup.RemoveSaleList(m_nInfoIndex);
        }
        else
        {
            SetChecked(true);
            saleSkillPopup.AddSaleList(m_nInfoIndex);
        }
    }

    /// <summary>
    /// First hides the bubble of every item in the owner's list, this one included, so at most one
    /// bubble is open. The text comes from m_nSkillID, which SetData sets only for the normal view.
    /// </summary>
    void _OpenSkillInfoBubble()
    {
        if (true == m_bUseInfoBubble)
        {
            if (null != m_owner)
            {
                for (int i = 0; i < m_owner.m_listSkillItem.Count; ++i)
                {
                    if (m_owner.m_listSkillItem[i].m_goInfoBubble != null)
                    {
                        m_owner.m_listSkillItem[i].m_goInfoBubble.SetActive(false);
                    }
                }
            }

            FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(m_nSkillID);
            if (skillDesignData != null)
            {
                if (m_goInfoBubble != null)
                {
                    m_goInfoBubble.SetActive(true);
                }

                if (m_lbInfoTitle != null)
                {
                    m_lbInfoTitle.text = skillDesignData.name;
                }

                if (m_lbInfoDesc != null)
                {
                    m_lbInfoDesc.text = skillDesignData.description;
                }
            }
        }
    }

    public void CheckInSoftClip(bool bIn)
    {
        for (int i = 0; i < m_listDontSoftClip.Count; ++i)
        {
            m_listDontSoftClip[i].SetActive(!bIn);
        }
    }

    /// <summary>
    /// Nothing here re-enables these widgets once they are turned off.
    /// </summary>
    public void ScrollDisable()
    {
        for (int i = 0; i < ScrollDisableList.Count; ++i)
        {
            ScrollDisableList[i].enabled = false;
        }
    }

    /// <summary>
    /// Replaces every click handler with the given target method followed by TouchedIcon. The
    /// target therefore runs first, while the new tag is still set.
    /// </summary>
    public void AddOnClickEvent(MonoBehaviour target, string method)
    {
        UIButton button = GetComponent<UIButton>();
        button.onClick.Clear();

        EventDelegate ed = new EventDelegate(target, method);
        EventDelegate.Add(button.onClick, ed);

        EventDelegate.Add(button.onClick, new EventDelegate(this, "TouchedIcon"));
    }

    /// <summary>
    /// Same as above, but the first parameter slot receives value, typed as type. The target method
    /// is therefore expected to take one argument.
    /// </summary>
    public void AddOnClickEvent(MonoBehaviour target, string method, object value, System.Type type)
    {
        UIButton button = GetComponent<UIButton>();
        button.onClick.Clear();

        EventDelegate ed = new EventDelegate(target, method);
        EventDelegate.Parameter param = new EventDelegate.Parameter();
        param.value = value;
        param.expectedType = type;
        ed.parameters[0] = param;
        EventDelegate.Add(button.onClick, ed);

        EventDelegate.Add(button.onClick, new EventDelegate(this, "TouchedIcon"));
    }

    /// <summary>
    /// Changes only the root widget's depth. Children keep theirs, unlike AddDepth.
    /// </summary>
    public void SetWidgetDepth(int depth)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null)
            widget.depth = depth;
    }

    /// <summary>
    /// Clears all click handlers, including the TouchedIcon one added by AddOnClickEvent.
    /// </summary>
    public void DeleteClickEvent()
    {
        UIButton button = GetComponent<UIButton>();
        button.onClick.Clear();
    }

    /// <summary>
    /// Chooses which single overlay SetChecked shows: the check mark, the plain selection
    /// background or the yellow one.
    /// </summary>
    public enum eCheckType
    {
        CheckType_Check = 0,
        CheckType_Bg = 1,
        CheckType_Bg_Yellow
    }

    /// <summary>
    /// Clears the stored new flag for this item in user info, then hides the marker.
    /// </summary>
    public void TouchedIcon()
    {
        if (m_nationSkillData != null)
        {
            MBUserInfo.Instance.DisableNewTag(m_nationSkillData.my_nation_item_idx);
        }

        SetNewTag(false);
    }

    /// <summary>
    /// Does nothing without a close button. Otherwise it replaces the button's handlers and shows
    /// it, which also clears the new tag through SetCloseButton.
    /// </summary>
    public void AddOnClickEvent_CloseButton(MonoBehaviour target, string method)
    {
        if (m_btnClose != null)
        {
            m_btnClose.onClick.Clear();

            EventDelegate ed = new EventDelegate(target, method);
            EventDelegate.Add(m_btnClose.onClick, ed);

            SetCloseButton(true);
        }
    }

    public void SetCloseButton(bool active)
    {
        if (active == true)
        {
            TouchedIcon();
        }

        m_btnClose.gameObject.SetActive(active);
    }

    public FMNationSkillServerData GetSkillData()
    {
        return m_nationSkillData;
    }

    /// <summary>
    /// Shifts the depth of this object and its children, and adds the shift to the total. For
    /// example, AddDepth(5) then AddDepth(3) leaves 8, and InitDepth applies −8.
    /// </summary>
    public void AddDepth(int depth)
    {
        MBWidgetUtil.AddDepthIncludeChild(gameObject, depth);
        m_nAddDepth += depth;
    }

    public int GetAddDepth()
    {
        return m_nAddDepth;
    }

    public void InitDepth()
    {
        MBWidgetUtil.AddDepthIncludeChild(gameObject, m_nAddDepth * -1);
        m_nAddDepth = 0;
    }

    public eViewType GetViewType()
    {
        return m_eViewType;
    }

    public bool IsSkillInfo()
    {
        return m_eViewType == eViewType.ViewType_Normal;
    }

    /// <summary>
    /// Only the normal view can show the new marker; any other type forces it off.
    /// </summary>
    public void SetNewTag(bool newtag)
    {
        if (m_goNew != null)
        {
            if (m_eViewType == eViewType.ViewType_Normal)
            {
                m_goNew.SetActive(newtag);
            }
            else
            {
                m_goNew.SetActive(false);
            }
        }
    }

    /// <summary>
    /// A false check hides all three overlays whatever checkType is. A true check first clears the
    /// new tag, then shows the chosen overlay for a normal view only and hides the other two. All
    /// three overlay objects must be assigned.
    /// </summary>
    public void SetChecked(bool check, eCheckType checkType = eCheckType.CheckType_Check)
    {
        if (check == false)
        {
            m_goCheck.SetActive(false);
            m_goSelect.SetActive(false);
            m_goSelect_Yellow.SetActive(false);

            return;
        }

        TouchedIcon();

        if (checkType == eCheckType.CheckType_Check)
        {
            if (m_eViewType == eViewType.ViewType_Normal)
            {
                m_goCheck.SetActive(check);
            }
            else
            {
                m_goCheck.SetActive(false);
            }

            m_goSelect.SetActive(false);
            m_goSelect_Yellow.SetActive(false);
        }
        else if (checkType == eCheckType.CheckType_Bg)
        {
            if (m_eViewType == eViewType.ViewType_Normal)
            {
                m_goSelect.SetActive(check);
            }
            else
            {
                m_goSelect.SetActive(false);
            }

            m_goCheck.SetActive(false);
            m_goSelect_Yellow.SetActive(false);
        }
        else if (checkType == eCheckType.CheckType_Bg_Yellow)
        {
            if (m_eViewType == eViewType.ViewType_Normal)
            {
                m_goSelect_Yellow.SetActive(check);
            }
            else
            {
                m_goSelect_Yellow.SetActive(false);
            }

            m_goCheck.SetActive(false);
            m_goSelect.SetActive(false);
        }
    }

    /// <summary>
    /// Needs the collection popup to be already loaded. It shows this skill in the popup's view,
    /// selects it in the list by ObjIndex, then shows the yellow selection and tints it with a
    /// color given as 0–255 components.
    /// </summary>
    public void OnClickedNationSkillCollectionElement()
    {
        FMNationSkillDesignData skillDesignData = MBDesignData.GetNationSkillData(GetSkillData().id);
        FMNationSkillCollectionPopup skillCollectionPopup = MBUIStateManager.Instance.GetLoadedPopup(FMNationSkillCollectionPopup.StateName) as FMNationSkillCollectionPopup;
        skillCollectionPopup.ViewControl.InitSkillView(skillDesignData, m_nationSkillData);
        skillCollectionPopup.ListControl.SelectSkill(m_nObjIndex);

        SetChecked(true, eCheckType.CheckType_Bg_Yellow);
        m_goSelect_Yellow.GetComponent<UISprite>().color = MBUtil.ColorBy256(139, 228, 0, 255);
    }
}
