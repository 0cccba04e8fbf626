/*
 * Fills a character info panel from an MBInfoCharacterData: name, level, experience bar, nation
 * flag, ally markers and a scrolling list of per-stat status bars. Awake loads the stat scroll
 * view prefab under m_parentStat, and Start places it and the anchors for the current layout.
 * SetView must run before the gauge methods, because it stores m_characterData, builds
 * m_listStatdata and creates m_listStatusBar. Every gauge method walks m_listStatdata in the same
 * order as SetView and skips stats whose current and max values are both zero, so each shown stat
 * keeps the same bar index. AnimatelevelUp is a coroutine that advances experience frame by frame
 * and redraws the level label, experience bar and gauges.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




public class MBCharacterInfoViewNew : MonoBehaviour
{
	/// <summary>
	/// Picks the layout branch in SetStat, Start, GetStatCnt and SetView. OTHER gets its own
	/// positions and shorter scroll bar sprites. Awake reads it through SetStat, so it must hold
	/// its serialized value before Awake runs.
	/// </summary>
	public FM_CHARVIEWTYPE eViewTYpe;

	public enum FM_CHARVIEWTYPE
	{
		NORMAL,
		SELECT,
		UPGRADE,
		OTHER
	}

	/// <summary>
	/// Reads m_characterData, so it throws a NullReferenceException until SetView has stored a
	/// character.
	/// </summary>
	public long InvenID
	{
		get
		{
			return m_characterData.m_i64InvenId;
		}
	}

	public UILabel m_nameText;
	public UILabel m_labelLevel;
	public UILabel m_labelExp;
	public UILabel MaterialRemainGuide;
	public UILabel MaterialExplain;
	public UILabel MaterialName;
    public UISprite m_flag;
    public UISprite m_sprScrollBg;
	public UISlider m_progressExp;
	public UIAnchor m_anchor;
    public UIAnchor m_downAnchor;
    public UIAnchor m_btObjAnchor;
    public Transform m_BTLayer;
    public GameObject m_statFrame;
    public GameObject m_parentStat;

    public GameObject m_objOffAllyGrade;
    public GameObject m_objOffAllyChar;
    public GameObject m_objOnAlly;
    public GameObject m_objApplyBtn;
    public GameObject m_objOffApplyBtn;
    public GameObject MaterialGuideObj;
    public GameObject MaterialInfoObj;

    public CharacterIcon m_icon;

    public List<UISprite> listSprAllyNation;
    /// <summary>
    /// Stored by SetView and read by every gauge method and by AnimatelevelUp's callers, so those
    /// methods need SetView to have run first.
    /// </summary>
    protected MBInfoCharacterData m_characterData;
    /// <summary>
    /// The ordered stat list from GetListStat. It is null until SetView runs, and AddGaugeMax
    /// checks for that before touching it.
    /// </summary>
    private List<MB_CHARACTER_STAT> m_listStatdata;

    /// <summary>
    /// Instance created in SetStat. Start and SetStatObj use it directly, so m_parentStat must be
    /// assigned for the panel to work.
    /// </summary>
    private FMCharStatScrollView m_statObj;

    /// <summary>
    /// Start overwrites this with MBDesignData.m_maxCharStat, so the serialized 100 only applies
    /// before Start. SetGauge(bool), AddGaugeMax and SetGuideBlue use it as the slider ceiling.
    /// </summary>
    public float SLIDERMAX = 100;

    /// <summary>
    /// One bar per slot, created by SetStatObj. Its indexes line up with the filtered stat order
    /// that SetView and the gauge methods use.
    /// </summary>
    private List<MBDiceStatusBar> m_listStatusBar = new List<MBDiceStatusBar>();

    /// <summary>
    /// Makes the first AddGaugeMax call only clear the red overlay, while later calls draw it.
    /// Nothing here sets it back to true, so this holds for the component's whole lifetime.
    /// </summary>
    private bool m_isFirst = true;

    /// <summary>
    /// Multiplier on experience gain per second in AnimatelevelUp: 1.5 for small gains, 9 when two
    /// or more levels are gained.
    /// </summary>
    private float m_exp_up_speed = 1.5f;
    public FMCharStatScrollView StatObj
    {
        get
        {
            return m_statObj;
        }
    }

    /// <summary>
    /// Builds the stat scroll view here so m_statObj exists before Start positions it and before
    /// SetView fills it.
    /// </summary>
    private void Awake()
    {
        SetStat();
    }


    /// <summary>
    /// Rebuilds the bar list: removes every grid child, creates nStatCnt new bar prefabs, then lays
    /// out the grid and resets the scroll position so the view starts at the top.
    /// </summary>
    private void SetStatObj(int nStatCnt)
    {
        Debug.Log1("SetStatObj");
        bool isNewVer = MBCameraScale.Gap > 0.15f;

        int count = m_statObj.CharGrid.transform.childCount;
        // Destroys from the last child down so the remaining indexes stay valid. DestroyImmediate
        // removes the children at once, so the Reposition below lays out only the new bars; a
        // deferred Destroy would leave the old ones in place until the frame ends.
        while (count-- > 0)
            DestroyImmediate(m_statObj.CharGrid.transform.GetChild(count).gameObject);

        if(m_listStatusBar != null) m_listStatusBar.Clear();

        string resUrl = string.Format("{0}UI_StatusBar", MBResConst.BUNDLE_PREFAB_PATH);

        for (int i = 0; i < nStatCnt; i++)
        {
            MBDiceStatusBar obj = MBUtil.LoadPrefabOrigTransform(resUrl, m_statObj.CharGrid.gameObject).GetComponent<MBDiceStatusBar>();
            // A loaded object without an MBDiceStatusBar is skipped, so the list can end up
            // shorter than nStatCnt.
            if(obj != null) m_listStatusBar.Add(obj);
        }

        m_statObj.CharGrid.Reposition();
        m_statObj.CharScrollView.ResetPosition();

        // Scaling happens after the grid layout and uses 0.8 in the new layout and 1 otherwise.
        for (int i = 0; i < m_listStatusBar.Count; i++)
        {
            m_listStatusBar[i].SetScale(isNewVer ? 0.8f : 1f);
        }
    }



	/// <summary>
	/// Loads the CharStat scroll view under m_parentStat and fits its scroll bar and clip panel to
	/// the layout and view type. Nothing happens when m_parentStat is unset.
	/// </summary>
	private void SetStat()
	{
        if (m_parentStat != null)
        {
            bool isNewVer = MBCameraScale.Gap > 0.15f;

            m_statObj = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_PREFAB_PATH + "CharStat_181231", m_parentStat).GetComponent<FMCharStatScrollView>();

            if (isNewVer)
            {
                m_statObj.ScrollBar.transform.localPosition = new Vector3(674.85f, -33f, 0);
                m_statObj.ScrollBar.backgroundWidget.height = 250;
                m_statObj.ScrollBar.foregroundWidget.height = 250;
            }

            // For OTHER, every direct child sprite of the scroll bar is made 20 pixels shorter.
            if (eViewTYpe == FM_CHARVIEWTYPE.OTHER)
            {
                if (m_statObj.ScrollBar != null)
                {
                    for (int i = 0; i < m_statObj.ScrollBar.transform.childCount; i++)
                    {
                        Transform child = m_statObj.ScrollBar.transform.GetChild(i);
                        if (child != null)
                        {
                            UISprite spr = child.GetComponent<UISprite>();
                            if (spr != null)
                            {
                                spr.height -= 20;
                            }
                        }
                    }
                }
            }

            // OTHER moves the whole stat object and raises the scroll panel depth to 500. Every
            // other view type adjusts the clip panel instead.
            if (eViewTYpe == FM_CHARVIEWTYPE.OTHER)
            {
                if (m_statObj != null)
                {
                    if (isNewVer)
                        m_statObj.transform.localPosition = new Vector3(-380, 211, 0f);
                    else
                        m_statObj.transform.localPosition = new Vector3(-408, 209, 0f);
                }
                if (m_statObj.CharScrollView != null)
                {
                    m_statObj.CharScrollView.GetComponent<UIPanel>().depth = 500;
                }
            }
            else
            {
                if (isNewVer)
                {
                    if (m_statObj.CharScrollView != null)
                    {
                        m_statObj.CharScrollView.transform.localPosition = new Vector3(22.8f, 0f, 0f);
                        UIPanel panel = m_statObj.CharScrollView.panel;
                        panel.clipOffset = new Vector2(404f, -35f);
                        panel.SetRect(0, 0, 836, 302);
                    }
                }
                else
                {
                    // Divides the safe-area ratio by 16:9, so 1.0 means exactly 16:9, then rounds
                    // it to two decimals through formatting and parsing. For example, 2436x1125
                    // gives 2.165/1.778 = 1.218, which becomes 1.22 and takes the "> 1" branch.
                    // 1024x768 gives 1.333/1.778 = 0.75, which takes the "< 0.9" branch. Values
                    // from 0.9 to 1.0 change nothing.
                    float aspect = UnityEngine.Screen.safeArea.width / UnityEngine.Screen.safeArea.height / (16f / 9f);
                    string aspectText = string.Format("{0:f2}", aspect);
                    aspect = float.Parse(aspectText);

                    if (aspect < 0.9f)
                    {
                        // With aspect 0.75: y = localY * |1 - 0.375| = 0.625 * localY, and ratio =
                        // 1 + (1 - 0.6375) = 1.3625. The clip height and both scroll bar heights
                        // therefore grow by about 36%, and the scroll bar's y is multiplied by
                        // 1.6375.
                        float y = m_statObj.transform.localPosition.y * Mathf.Abs(1f - (aspect * 0.5f));
                        float ratio = 1f + (1f - aspect * 0.85f);
                        m_statObj.CharScrollView.panel.SetRect(0, y, m_statObj.CharScrollView.panel.baseClipRegion.z, 
                                                                m_statObj.CharScrollView.panel.baseClipRegion.w * ratio);

                        m_statObj.ScrollBar.transform.localPosition = new Vector3(m_statObj.ScrollBar.transform.localPosition.x, m_statObj.ScrollBar.transform.localPosition.y * Mathf.Abs(1f + aspect * 0.85f), 0);
                        m_statObj.ScrollBar.backgroundWidget.height = Mathf.RoundToInt(m_statObj.ScrollBar.backgroundWidget.height * ratio);
                        m_statObj.ScrollBar.foregroundWidget.height = Mathf.RoundToInt(m_statObj.ScrollBar.foregroundWidget.height * ratio);
                    }
                    else if (aspect > 1f)
                        m_statObj.ScrollBar.transform.localPosition = new Vector3(m_statObj.ScrollBar.transform.localPosition.x, m_statObj.ScrollBar.transform.localPosition.y * 1.12f, 0);
                } // else
            } // else
        } // if
	}

    /// <summary>
    /// Loads the stat ceiling, then shows m_statFrame only in the new layout and positions the
    /// button layer, the stat object and the anchors. If m_statFrame is null it returns right after
    /// setting SLIDERMAX, leaving everything else at prefab values.
    /// </summary>
    public virtual void Start()
    {
        SLIDERMAX = MBDesignData.m_maxCharStat;

        bool isNewVer = MBCameraScale.Gap > 0.15f;

        if (null == m_statFrame)
        {
            return;
        }

        m_statFrame.SetActive(isNewVer);

        if (m_BTLayer != null)
        {
            Vector3 v = m_BTLayer.transform.localPosition;
            v.y = isNewVer ? -105 : -143;
            v.x = isNewVer ? 172 : 227;
            m_BTLayer.transform.localPosition = v;

            if (isNewVer)
            {
                // This offset is subtracted in place, so it relies on Start running once per
                // component.
                m_downAnchor.relativeOffset.y -= 0.12f;
            }
        }

        Vector3 origs = m_statObj.transform.localPosition;
        origs.x = isNewVer ? -345 : -380;
        m_statObj.transform.localPosition = origs;
        m_btObjAnchor.pixelOffset.y = isNewVer ? 90 : 40;

          if (m_anchor != null)
          {
              // The anchor follows the stat object. The offset depends on the view type, and OTHER
              // matches no case, so it keeps Vector2.zero.
              m_anchor.container = m_statObj.gameObject;
              Vector2 offset = Vector2.zero;
              if (isNewVer)
              {
                  switch (eViewTYpe)
                  {
                      case FM_CHARVIEWTYPE.NORMAL:
                      case FM_CHARVIEWTYPE.UPGRADE:
                          offset = new Vector2(-335f, 59f);
                          break;
                      case FM_CHARVIEWTYPE.SELECT:
                          offset = new Vector2(-266f, 59f);
                          break;
                  }

                  m_anchor.pixelOffset = offset;
              } else
              {
                  switch (eViewTYpe)
                  {
                      case FM_CHARVIEWTYPE.NORMAL:
                      case FM_CHARVIEWTYPE.UPGRADE:
                          offset = new Vector2(-228.12f, 30f);
                          break;
                      case FM_CHARVIEWTYPE.SELECT:
                          offset = new Vector2(-169.6f, 30f);
                          break;
                  }

                  m_anchor.pixelOffset = offset;
              }
          }

        // The anchor applies its placement once instead of every frame.
        m_anchor.runOnlyOnce = true;
	}

    /// <summary>
    /// Counts the stat indexes from 0 to TotalCharSkillCnt - 1 that have a positive current or max
    /// value, with a floor of five. For example, 3 active stats give 5 bars and 7 give 7. The count
    /// covers all indexes, not just GetListStat's list, so SetView hides any bars it does not fill.
    /// In the new layout, except for OTHER, it also sets the background height to 442 above five
    /// bars and 420 otherwise.
    /// </summary>
    int GetStatCnt(MBInfoCharacterData characterData)
    {
        int statCount = 0;

        for (int i = 0; i < MBGlobal.Instance().TotalCharSkillCnt; ++i)
        {
            var statUI = (MB_CHARACTER_STAT)(i);
            int stat = characterData.GetStat(statUI);
            int statMax = characterData.GetMaxStat(statUI);

            if (stat > 0 || statMax > 0)
            {
                statCount++;
            }
        }

        if (statCount < 5)
            statCount = 5;

        if (m_sprScrollBg != null)
        {
            bool isNewVer = MBCameraScale.Gap > 0.15f;

            if (isNewVer && eViewTYpe != FM_CHARVIEWTYPE.OTHER)
            {
                if(statCount > 5)
                    m_sprScrollBg.height = 442;
                else
                    m_sprScrollBg.height = 420;
            }
        }

        return statCount;
    }

    /// <summary>
    /// Converts the grade enum to a one-based value and asks MBCharacterData for the sorted stat
    /// list of that type and grade. This order sets the bar order everywhere.
    /// </summary>
    public List<MB_CHARACTER_STAT> GetListStat(MBInfoCharacterData characterData)
	{
        int grade = (int)(characterData.GetCharacterData().m_eGrade) + 1;
        int type = characterData.GetCharacterData().m_nType;

        List<MB_CHARACTER_STAT> result = MBCharacterData.GetSortList(type, grade);
        return result;
	}

    /// <summary>
    /// Main entry point. It rebuilds the bars, resets the ally markers, fills the name, flag, level
    /// and experience, chooses which ally marker and button positions to show, fills one bar per
    /// active stat with any event buff, and then decides whether the list scrolls.
    /// </summary>
    public void SetView(MBInfoCharacterData characterData, float scale = 1f, bool isInfo = false, bool isEvent = false)
    {
        bool isNewVer = MBCameraScale.Gap > 0.15f;

        // Bars are rebuilt only when MaterialType is zero. For materials the old bars stay and the
        // stat object is hidden further down.
        if (characterData.MaterialType == 0)
        {
            if (m_downAnchor != null)
            {
                // Inside this branch the condition is always true, so the anchor is activated and
                // SetStatObj always runs.
                m_downAnchor.gameObject.SetActive(characterData.MaterialType == 0);

                if(m_downAnchor.gameObject.activeSelf)
                    SetStatObj(GetStatCnt(characterData));
            }
            else
                SetStatObj(GetStatCnt(characterData));
        }


        // All three ally markers are cleared first, and the branches below turn on at most one of
        // them.
        if (m_objOffAllyGrade != null) m_objOffAllyGrade.SetActive(false);
        if (m_objOffAllyChar != null) m_objOffAllyChar.SetActive(false);
        if (m_objOnAlly != null) m_objOnAlly.SetActive(false);

        if (isNewVer)
        {
            if (m_objOffAllyGrade != null)
            {
                Vector3 v = m_objOffAllyGrade.transform.localPosition;
                m_objOffAllyGrade.transform.localPosition = new Vector3(v.x, -145f, v.z);
            }

            if (m_objOffAllyChar != null)
            {
                Vector3 v = m_objOffAllyChar.transform.localPosition;
                m_objOffAllyChar.transform.localPosition = new Vector3(v.x, -145f, v.z);
            }

            if (m_objOnAlly != null && eViewTYpe != FM_CHARVIEWTYPE.OTHER)
            {
                Vector3 v = m_objOnAlly.transform.localPosition;
                m_objOnAlly.transform.localPosition = new Vector3(v.x, -145f, v.z);
            }
        }


        m_characterData = characterData;
        MBCharacterData data = characterData.GetCharacterData();
        // Experience is measured within the current level. For example, m_nExp 1250, a level start
        // of 1000 and 500 needed give 250/500, so the bar is at 0.5.
        int needExpCur = characterData.GetExpCurToNextLv();
        int nExpCurrent = characterData.m_nExp - characterData.GetExpCurentLv();
        Debug.Log1("isInfo" + isInfo);
        if (isInfo)
        {
            m_icon.SetCharacterInScroll(characterData, scale, false, true, isEvent);
        }
        else
        {

            m_icon.SetCharacter(characterData, 1f, true, true, true);
        }

        if (m_nameText != null)
            m_nameText.text = data.m_strName;

        if (m_flag != null)
        {
            m_flag.spriteName = string.Format("{0}", MBNationData.GetNationSpriteName(characterData.m_eNation));
        }
        // The level is stored zero-based, so m_nLevel 9 with a max of 30 shows "Lv.10/30".
        m_labelLevel.text = string.Format("Lv.{0}/{1}", characterData.m_nLevel + 1, data.m_nMaxLV);

        m_labelExp.text = m_characterData.IsLevelMax ? "100%" : MBUtil.GetPerCentByString(nExpCurrent, needExpCur);

        // A zero requirement shows a full bar instead of dividing by zero.
        if (needExpCur > 0)
        {
            m_progressExp.value = (float)nExpCurrent / (float)(needExpCur);
        }
        else
        {
            m_progressExp.value = 1f;
        }


        int idx = 0;
        // Event buffs are applied further down only when this is the user's current character, an
        // event exists for it and the current dice, and isEvent is set.
        bool isOwned = characterData.m_i64InvenId == MBUserInfo.Instance.usingCharacter.m_i64InvenId;
        var eventInfo = FMCharDiceEvent.GetEventInfo(characterData.m_nId, MBUserInfo.Instance.usingDice.m_dataId);

        m_listStatdata = GetListStat(characterData);
        // A stat list that contains SKILL_18 is treated the same way as allyType 3.
        bool isHided = false;
        for (int i = 0; i < m_listStatdata.Count; i++)
        {
            if (m_listStatdata[i] == MB_CHARACTER_STAT.SKILL_18)
            {
                isHided = true;
                break;
            }
        }

        Debug.Log1("data.m_allyType : " + data.m_allyType);
        // In the OTHER view the apply buttons sit at x 175 in this branch and at x -46 in the
        // other.
        if (isHided || data.m_allyType == 3)
        {
            if(eViewTYpe == FM_CHARVIEWTYPE.OTHER)
            {
                if(m_objApplyBtn != null)
                {
                    Vector3 v = m_objApplyBtn.transform.localPosition;
                    m_objApplyBtn.transform.localPosition = new Vector3(175, v.y, v.z);
                }

                if (m_objOffApplyBtn != null)
                {
                    Vector3 v = m_objOffApplyBtn.transform.localPosition;
                    m_objOffApplyBtn.transform.localPosition = new Vector3(175, v.y, v.z);
                }
            }

            if(m_objOnAlly != null)
            {
                if(listSprAllyNation != null)
                {
                    for (int i = 0; i < listSprAllyNation.Count; i++)
                    {
                        // m_listAlly is indexed by the sprite index, so it needs at least as many
                        // entries as listSprAllyNation. An entry of zero or below logs an error
                        // and leaves that sprite unchanged.
                        if(characterData.m_listAlly != null && characterData.m_listAlly[i] > 0)
                            listSprAllyNation[i].spriteName = string.Format("{0}", MBNationData.GetNationSpriteName((MB_NATION)characterData.m_listAlly[i]));
                        else
                            Debug.LogError("Null");
                    }
                }

                m_objOnAlly.SetActive(true);
            }
        }
        else
        {
            if (eViewTYpe == FM_CHARVIEWTYPE.OTHER)
            {
                if (m_objApplyBtn != null)
                {
                    Vector3 v = m_objApplyBtn.transform.localPosition;
                    m_objApplyBtn.transform.localPosition = new Vector3(-46, v.y, v.z);
                }

                if (m_objOffApplyBtn != null)
                {
                    Vector3 v = m_objOffApplyBtn.transform.localPosition;
                    m_objOffApplyBtn.transform.localPosition = new Vector3(-46, v.y, v.z);
                }
            }

            if (data.m_allyType == 1)
            {
                if (m_objOffAllyChar != null)
                {
                    m_objOffAllyChar.SetActive(true);
                }
            }

            if (data.m_allyType == 2)
            {
                if (m_objOffAllyGrade != null)
                {
                    m_objOffAllyGrade.SetActive(true);
                }
            }
        }

        // Materials hide the stat view and return before any bars or scroll settings are touched.
        if (characterData.MaterialType > 0)
        {
            m_statObj.gameObject.SetActive(false);
            return;
        }

        // idx counts filled bars. Stats with zero current and max values take no bar. A zero-level
        // stat (zero at level 0 and zero now) gets a gray bar, text showing max/max and a hidden
        // skill.
        for (int i = 0; i < m_listStatdata.Count && (idx < m_listStatusBar.Count); i++)
        {
            var stat = m_listStatdata[i];
            int curStat = characterData.GetStat(stat);
            int maxStat = characterData.GetMaxStat(stat);

            if (curStat > 0 || maxStat > 0)
            {
                var maxLevelStat = MBDesignData.m_maxCharStat;

                if(m_listStatusBar[idx] != null) m_listStatusBar[idx].gameObject.SetActive(true);
                int levelZeroStat = characterData.GetStatByLevel(stat, 0);

                bool isZeroLevel = levelZeroStat == 0 && curStat == 0;
                m_listStatusBar[idx].InitValueMax(stat, curStat, maxStat, maxLevelStat, true, isZeroLevel);

                if(!isZeroLevel)
                    m_listStatusBar[idx].SetSliderWithColor(STATUS_BAR_COLOR.GREEN, curStat, false, STATUS_BAR_COLOR.GREEN);
                else
                    m_listStatusBar[idx].SetSliderWithColor(STATUS_BAR_COLOR.GRAY, 0, false, STATUS_BAR_COLOR.GRAY);

                if (!isZeroLevel)
                {
                    m_listStatusBar[idx].SetText(curStat, maxStat, isZeroLevel);
                }
                else
                {
                    m_listStatusBar[idx].SetText(maxStat, maxStat, isZeroLevel);
                }

                m_listStatusBar[idx].SetHideSkill(isZeroLevel);
                m_listStatusBar[idx].OffEvent();

                // Buff keys are the stat enum value plus one. For example, stat 3 with key 4 and
                // value 5 at a current value of 20 calls SetEvent(5, 25) and shows 25.
                if (isOwned && eventInfo != null && isEvent)
                {
                    foreach (var v in eventInfo.CharBuff)
                    {
                        if (v.Key == (int)stat + 1)
                        {
                            m_listStatusBar[idx].SetEvent(v.Value, curStat + v.Value);
                            m_listStatusBar[idx].SetText(curStat + v.Value, maxStat, isZeroLevel);
                        }
                    }
                }

                ++idx;
            }
        }

        if (m_statObj.CharScrollView != null && characterData.MaterialType == 0)
        {
            m_statObj.gameObject.SetActive(true);
            m_statObj.CharGrid.Reposition();
            m_statObj.CharScrollView.ResetPosition();
        }

        // Sets the number of rows that fit without scrolling: five by default, six in the new
        // layout or below 0.9 aspect, except for OTHER. With six rows, 6 filled bars stay fixed
        // and 7 turn on scrolling and the scroll bar.
        int statconut = 5;
        float aspect = UnityEngine.Screen.safeArea.width / UnityEngine.Screen.safeArea.height / (16f / 9f);
        string aspectText = string.Format("{0:f2}", aspect);
        aspect = float.Parse(aspectText);

        if (isNewVer || aspect < 0.9f)
        {
            if (eViewTYpe != FM_CHARVIEWTYPE.OTHER)
                statconut = 6;
        }
            

        if (idx > statconut)
        {
            if (m_statObj.CharScrollView != null)
            {
                m_statObj.CharScrollView.enabled = true;
            }
            if (m_statObj.ScrollBar != null)
            {
                m_statObj.ScrollBar.gameObject.SetActive(true);
            }
        }
        else
        {
            if (m_statObj.CharScrollView != null)
            {
                m_statObj.CharScrollView.enabled = false;
            }
            if (m_statObj.ScrollBar != null)
            {
                m_statObj.ScrollBar.gameObject.SetActive(false);
            }
        }

        // Unfilled bars are deactivated when more than four bars were filled; otherwise Disable is
        // called on them, so the minimum five rows stay in place.
        for(int i = idx; i < m_listStatusBar.Count; i++)
        {
            if(idx > 4)
            {
                if(m_listStatusBar[i] != null)
                {
                    m_listStatusBar[i].gameObject.SetActive(false);
                }
            }
            else
                m_listStatusBar[i].Disable();
        }
	}

    /// <summary>
    /// Redraws the bars from the stored character's current stats. With isMax the bar turns red at
    /// max with green as the second color. Otherwise it is green at the current value, with blue or
    /// red second depending on isClickMax. Zero-level stats keep their slot but are not redrawn.
    /// </summary>
    public void SetGauge(bool isClickMax, bool isMax = false, bool isAni = true)
    {
        int idx = 0;
        for (int i = 0; i < m_listStatdata.Count && idx < m_listStatusBar.Count; i++)
        {
            var stat = m_listStatdata[i];
            int curStat = m_characterData.GetStat(stat);
            int maxStat = m_characterData.GetMaxStat(stat);

            if (curStat > 0 || maxStat > 0)
            {
                int levelZeroStat = m_characterData.GetStatByLevel(stat, 0);
                bool isZeroLevel = levelZeroStat == 0 && curStat == 0;

                if (isZeroLevel)
                    ++idx;
                else
                {
                    m_listStatusBar[idx].InitValueMax(stat, curStat, maxStat, SLIDERMAX, true, isZeroLevel);

                    if (isMax)
                    {
                        m_listStatusBar[idx].SetSliderWithColor(STATUS_BAR_COLOR.RED, maxStat, isAni, STATUS_BAR_COLOR.GREEN);
                        m_listStatusBar[idx].SetText(maxStat, maxStat, isZeroLevel);
                    }
                    else
                    {
                        m_listStatusBar[idx].SetSliderWithColor(STATUS_BAR_COLOR.GREEN, curStat, isAni, isClickMax ? STATUS_BAR_COLOR.BLUE : STATUS_BAR_COLOR.RED);
                        m_listStatusBar[idx].SetText(curStat, maxStat, isZeroLevel);
                    }

                    ++idx;
                }
            }
        }

        // Disables slots from idx up to index 4 and leaves later bars alone. It relies on
        // GetStatCnt's floor of five having created at least five bars.
        for (int i = idx; i < 5; i++)
        {
            m_listStatusBar[i].Disable();
        }
    }

    /// <summary>
    /// The first call only switches off the red overlay on each active slot and returns. Later
    /// calls draw it: with isMax the bar runs from current to max plus the bar's EventBuffValue,
    /// and otherwise from max to current. Either way the text includes the buff.
    /// </summary>
    public void AddGaugeMax(bool isMax)
    {
        int idx = 0;

        if(m_isFirst)
        {
            // Returns before m_isFirst is cleared, so the first-call behavior waits until SetView
            // has built the stat list.
            if (m_listStatdata == null)
                return;

            m_isFirst = false;

            for (int i = 0; i < m_listStatdata.Count && idx < m_listStatusBar.Count; i++)
            {
                var stat = m_listStatdata[i];
                int curStat = m_characterData.GetStat(stat);
                int maxStat = m_characterData.GetMaxStat(stat);

                if (curStat > 0 || maxStat > 0)
                {
                    m_listStatusBar[idx].OffSliderWithColor(STATUS_BAR_COLOR.RED);
                    ++idx;
                }
            }

            return;
        }
        else
        {
            for (int i = 0; i < m_listStatdata.Count && idx < m_listStatusBar.Count; i++)
            {
                var stat = m_listStatdata[i];
                int curStat = m_characterData.GetStat(stat);
                int maxStat = m_characterData.GetMaxStat(stat);

                if (curStat > 0 || maxStat > 0)
                {
                    int levelZeroStat = m_characterData.GetStatByLevel(stat, 0);
                    bool isZeroLevel = levelZeroStat == 0 && curStat == 0;

                    if (isZeroLevel)
                        ++idx;
                    else
                    {
                        if (idx >= m_listStatusBar.Count) continue;
                        m_listStatusBar[idx].InitValueMax(stat, curStat, maxStat, SLIDERMAX, true, isZeroLevel);

                        if (isMax)
                        {

                            m_listStatusBar[idx].SetSliderRed(curStat, maxStat + m_listStatusBar[idx].EventBuffValue, true, false);
                            m_listStatusBar[idx].SetText(maxStat + m_listStatusBar[idx].EventBuffValue, maxStat, isZeroLevel);
                        }
                        else
                        {
                            m_listStatusBar[idx].SetSliderRed(maxStat, curStat, true, true);
                            m_listStatusBar[idx].SetText(curStat + m_listStatusBar[idx].EventBuffValue, maxStat, isZeroLevel);
                        }

                        ++idx;
                    }
                }

                
            }
        }
        

        for (int i = idx; i < 5; i++)
        {
            m_listStatusBar[i].Disable();
        }
    }

    /// <summary>
    /// Previews stat values at the given level with green bars and no animation. Its ceiling is
    /// read straight from MBDesignData, which is the same value SLIDERMAX holds after Start.
    /// </summary>
    public void SetGauge(int level)
    {
        Debug.Log1("SetGauge");
        int idx = 0;

        for (int i = 0; i < m_listStatdata.Count && idx < m_listStatusBar.Count; i++)
        {
            var stat = m_listStatdata[i];
            int curStat = m_characterData.GetStatByLevel(stat, level);
            int maxStat = m_characterData.GetMaxStat(stat);
            int maxLevelStat = MBDesignData.m_maxCharStat;

            if (curStat > 0 || maxStat > 0)
            {
                int levelZeroStat = m_characterData.GetStatByLevel(stat, 0);

                bool isZeroLevel = levelZeroStat == 0 && curStat == 0;


                if (isZeroLevel)
                    ++idx;
                else
                {
                    m_listStatusBar[idx].InitValueMax(stat, curStat, maxStat, maxLevelStat, true, isZeroLevel);
                    m_listStatusBar[idx].SetSliderWithColor(STATUS_BAR_COLOR.GREEN, curStat, false, STATUS_BAR_COLOR.GREEN);
                    m_listStatusBar[idx].SetText(curStat, maxStat, isZeroLevel);
                    ++idx;
                }




            }
        }

        for (int i = idx; i < 5; i++)
        {
            m_listStatusBar[i].Disable();
        }
    }

    /// <summary>
    /// Adds an animated blue overlay showing the stats at the target level. isUpdateText is passed
    /// through to InitValueMax, and AnimatelevelUp passes false so its own frame-by-frame text is
    /// kept.
    /// </summary>
    public void SetGuideBlue(int level, bool isUpdateText = true)
    {
        int idx = 0;

        for (int i = 0; i < m_listStatdata.Count && idx < m_listStatusBar.Count; i++)
        {
            var stat = m_listStatdata[i];
            int curStat = m_characterData.GetStatByLevel(stat, level);
            int maxStat = m_characterData.GetMaxStat(stat);

            if (curStat > 0 || maxStat > 0)
            {
                int levelZeroStat = m_characterData.GetStatByLevel(stat, 0);

                bool isZeroLevel = levelZeroStat == 0 && curStat == 0;

                if (isZeroLevel)
                    ++idx;
                else
                {
                    m_listStatusBar[idx].InitValueMax(stat, curStat, maxStat, SLIDERMAX, isUpdateText, false);
                    m_listStatusBar[idx].AddSliderWithColor(STATUS_BAR_COLOR.BLUE, curStat, true, STATUS_BAR_COLOR.BLUE);
                    ++idx;
                }
            }
        }

        for (int i = idx; i < 5; i++)
        {
            m_listStatusBar[i].Disable();
        }
    }

    /// <summary>
    /// Clears the blue overlay on the first bars by position, as many as the smaller of the stat
    /// and bar counts, without the zero-value filtering the other methods use.
    /// </summary>
    public void OffGuideBlue()
    {
        Debug.Log1("OffGuideBlue");
        for (int i = 0; i < m_listStatdata.Count && i < m_listStatusBar.Count; ++i)
        {
            m_listStatusBar[i].OffSliderWithColor(STATUS_BAR_COLOR.BLUE);
        }
    }

    /// <summary>
    /// Coroutine that moves experience from expFrom to expTo across frames. It calls onLvup each
    /// time the level changes and onEnd at the finish. The icon's button is closed during the
    /// animation and reopened afterwards. If expFrom is above expTo the loop never runs.
    /// </summary>
    public IEnumerator AnimatelevelUp(MBInfoCharacterData srcInfoChar, int expFrom, int expTo, System.Action<int> onLvup, System.Action onEnd = null)
    {
        int lvFrom = srcInfoChar.GetCharacterData().GetLVData().GetLevel(expFrom);
        int lvTo = srcInfoChar.GetCharacterData().GetLVData().GetLevel(expTo);

        int lvUpCount = lvTo - lvFrom;

        if (lvUpCount < 2)
            m_exp_up_speed = 1.5f;
        else
            m_exp_up_speed = 9f;


        m_icon.CloseBT(false);

        yield return null;

        float curExp = expFrom;
        int exLv = lvFrom;

        // On each frame it finds the level for curExp and the progress within that level, updates
        // the labels and bar, then redraws the gauges at curLv with the blue guide at lvTo.
        while (curExp <= expTo)
        {
            int curLv = srcInfoChar.GetCharacterData().GetLVData().GetLevel((int)curExp);
            float displayExp = curExp - srcInfoChar.GetCharacterData().GetLVData().GetExp(curLv);
            int displayExpMax = srcInfoChar.GetCharacterData().GetLVData().GetExpToNext(curLv);

            // lowLVAcc is nonzero only when a level needs fewer than 4 experience. For example, 2
            // gives 1 - 0.5 = 0.5, which is added to the per-second rate.
            float lowLVAcc = 1f - displayExpMax * 0.25f;
            if (lowLVAcc < 0)
                lowLVAcc = 0;

            
            // Once the target level is reached, the speed drops back to 1.5 so the last level
            // fills slowly.
            if (lvTo == curLv)
                m_exp_up_speed = 1.5f;

            if (m_labelExp != null) m_labelExp.text = MBUtil.GetPerCentByString((int)displayExp, displayExpMax);
            if (displayExpMax > 0)
            {
                if (m_progressExp != null) m_progressExp.value = (float)displayExp / (float)(displayExpMax);
            }
            else
            {
                if (m_progressExp != null) m_progressExp.value = 1f;
            }

            if (exLv != curLv)
            {
                exLv = curLv;
                if (null != onLvup)
                    onLvup(curLv);
            }

            m_labelLevel.text = string.Format("Lv.{0}/{1}", curLv + 1, srcInfoChar.GetCharacterData().m_nMaxLV);
            SetGauge(curLv);
            SetGuideBlue(lvTo, false);

            // The last pass draws exactly expTo and then stops here.
            if (curExp >= expTo)
                break;

            // The gain per second is (displayExpMax + lowLVAcc) * speed. For example, 200 needed
            // at speed 1.5 gives 300 experience per second, so one level takes about 0.67 seconds.
            // The value is clamped to expTo so the final frame lands exactly on it.
            curExp += Time.deltaTime * (displayExpMax + lowLVAcc) * m_exp_up_speed;
            if (curExp > expTo)
                curExp = expTo;

            yield return null;
        }

        // A character at max level shows "MAX" with a full bar instead of the last percentage.
        if (srcInfoChar.IsLevelMax)
        {
            if (m_labelExp != null) m_labelExp.text = "MAX";
            if (m_progressExp != null) m_progressExp.value = 1f;
        }

        m_icon.CloseBT(true);

        if (null != onEnd) onEnd();
    }


    /// <summary>
    /// Maps a card grade to an index, with several grades sharing one. LV_1 and any grade outside
    /// LV_1 to LV_10 both return 5.
    /// </summary>
    public static int GetIdxByGarde(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_1: return 5;
            case MB_CARD_GRADE.LV_2: return 1;
            case MB_CARD_GRADE.LV_3: return 0;
            case MB_CARD_GRADE.LV_4: return 0;
            case MB_CARD_GRADE.LV_5: return 3;
            case MB_CARD_GRADE.LV_6: return 3;
            case MB_CARD_GRADE.LV_7: return 2;
            case MB_CARD_GRADE.LV_8: return 2;
            case MB_CARD_GRADE.LV_9: return 2;
            case MB_CARD_GRADE.LV_10: return 2;
        }

        return 5;
    }
}
