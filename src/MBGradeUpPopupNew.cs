/*
 * Runs a grade-up popup in which a main character is chosen and up to three material characters
 * are gathered. Once three are present, a result grade sprite and a gold price button are shown.
 * SetMainCharacter and UpdateList change the shared main character and material list, then route
 * through RefreshUserCharacterElement into SetStep, which rebuilds every slot highlight, label and
 * button from that state. GetMaterial and GetAutoPickList filter a caller's list against the
 * parent's main selection and the character in use. SuccessGradeUp shows the result and opens a
 * detail popup whose close callback resets the state, while the GradeUPEffect coroutine animates
 * effect clones from each icon into the result icon.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MBGradeUpPopupNew : MonoBehaviour
{
    // const
    public const int SLOTCOUNT = 3;

    [SerializeField] private Scene100CharacterManageNew m_parent;
    [SerializeField] private MBBuyButton m_buyButton;
    [SerializeField] private GameObject m_buyButtonOff;
    [SerializeField] private UIButton m_gradeUp;
    [SerializeField] private BoxCollider m_gradeUpBox;
    [SerializeField] private CharacterIcon m_selected;
    [SerializeField] private CharacterIcon m_result;
    [SerializeField] private GameObject m_originGradeUPEffect;
    /// <summary>
    /// Material icons: entry i shows m_listCharacter[i] and is hidden when the list has fewer than
    /// i+1 entries.
    /// </summary>
    [SerializeField] private List<CharacterIcon> m_list3DUI = new List<CharacterIcon>();
    
    /// <summary>
    /// Step highlights: index 0 is for the state with no main character, and index count+1 is for 0
    /// to 2 materials, so four entries cover every state below full.
    /// </summary>
    [SerializeField] private GameObject[] m_curSlot = new GameObject[4];
    /// <summary>
    /// Instruction labels indexed like m_curSlot, plus index 4 for the full state, which receives
    /// formatted text in SetStep.
    /// </summary>
    [SerializeField] private UILabel[] m_gradeUpText = new UILabel[5];
    private Vector3 m_3dCharPos;
    [SerializeField] private GameObject m_resultBox;
    [SerializeField] private GameObject m_resultMark;
    [SerializeField] private UISprite m_grade;
    private MBInfoCharacterData m_mainCharacterData ;
    
    /// <summary>
    /// Current materials; SetStep treats a count above 2 as ready to grade up.
    /// </summary>
    private List<MBInfoCharacterData> m_listCharacter = new List<MBInfoCharacterData>();

    private bool m_isGradeUp = true;
    
    public bool IsGradeUp
    {
        get { return m_isGradeUp; }
    }

    private void Awake()
    {
        // Starts the popup in its reset state before it is first shown.
        ClosePop();
    }
    
    public UIAnchor m_bottomAnchor;
    void Start()
    {
        // Aspect ratios above 0.7 move the bottom anchor down by 0.23 (for example, 0.75 gives
        // -0.23), and any other ratio leaves it at 0.
        m_bottomAnchor.relativeOffset.y = MBCameraScale.AspectRatio > 0.7 ? -0.23f : 0;
    }

    /// <summary>
    /// Hides the result icon, shows the empty result box, requests clearing through
    /// SetMainCharacter(null), then has the parent refresh its own list.
    /// </summary>
    public void ClosePop()
    {
        m_result.gameObject.SetActive(false);
        m_resultBox.SetActive(true);
        SetMainCharacter(null);
        m_parent.RefreshUserCharacterElement();
    }

    public void UseChar()
    {
    }

    /// <summary>
    /// Makes the upgraded character the parent's main selection and shows it in the result icon. It
    /// then opens a detail popup whose close callback resets this popup and the parent's selection.
    /// </summary>
    public void SuccessGradeUp(MBInfoCharacterData info)
    {
        m_parent.CharMainSelection = info;
        
        m_result.gameObject.SetActive(true);
        m_result.SetCharacter(info);
        
        m_resultBox.SetActive(false);
        
        MBOpenPackCharacterPopup packPopup = MBUIStateManager.Instance.PushOpenPackCharPopupV2(PACK_TYPE.NONE, MBOpenPackCharacterPopup.CharacterPopupType.CharacterPackDetail, info);
        packPopup.CloseCallback = () =>
        {
            ClosePop();
            MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(false);
            m_parent.CharMainSelection = null;
            m_parent.SelectMainSelection(null, false);
        };
        
        // Touch under popups stays enabled while the detail popup is open, and the close callback
        // turns it back off.
        MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);

    }

    /// <summary>
    /// Returns false and changes nothing when the popup is inactive, when info equals the character
    /// in use, or when a non-null info is below max level. The in-use comparison runs before any
    /// null check, so a null info is also compared against usingCharacter.
    /// </summary>
    public bool SetMainCharacter(MBInfoCharacterData info)
    {
        if (!gameObject.activeInHierarchy)
        {
            return false;
        }
        
        if (MBUserInfo.Instance.usingCharacter == info)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_select_main_card_error2_title,
                MBText.character_revolution_main_error_content);
            return false;
        }

        if (info != null && info.IsMaxLevel(info.m_nLevel) == false)
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.character_revolution_error_title,
                MBText.character_revolution_error_text);
            return false;
        }
        
        m_mainCharacterData = info;
        m_selected.gameObject.SetActive(info != null);
        // Both buy buttons are reset here, and SetStep then decides which one is visible from the
        // material count.
        m_buyButtonOff.SetActive(true);
        m_buyButton.gameObject.SetActive(false);
        // Clearing the main character also discards its materials and re-renders the empty icons.
        if (info == null)
        {
            m_listCharacter.Clear();
            RefreshUserCharacterElement();
        }
        else
        {
           
            m_selected.SetCharacterWithCloseBT(info, 0.85f);
        }
        SetStep();

        return true;
    }

    /// <summary>
    /// Rebuilds the visible step purely from m_mainCharacterData and the material count, so it can
    /// be called after any change to either.
    /// </summary>
    private void SetStep()
    {
        // This block dereferences m_mainCharacterData, so a list of three or more materials must
        // only exist while a main character is set.
        m_resultMark.SetActive(m_listCharacter.Count > 2);
        if (m_listCharacter.Count > 2)
        {
            // Switches on the next grade. For example, a current LV_3 becomes LV_4 and shows
            // "txt_up_A+", LV_6 through LV_10 all share one sprite, and unlisted values leave the
            // sprite unchanged.
            switch (m_mainCharacterData.GetCharacterData().m_eGrade + 1)
            {
                case MB_CARD_GRADE.LV_1:
                    m_grade.spriteName = "txt_question";
                    break;
                case MB_CARD_GRADE.LV_2:
                    m_grade.spriteName = "txt_up_B";
                    break;
                case MB_CARD_GRADE.LV_3:
                    m_grade.spriteName = "txt_up_A";
                    break;
                case MB_CARD_GRADE.LV_4:
                    m_grade.spriteName = "txt_up_A+";
                    break;
                case MB_CARD_GRADE.LV_5:
                    m_grade.spriteName = "txt_up_S";
                    break;
                case MB_CARD_GRADE.LV_6:
                case MB_CARD_GRADE.LV_7:
                case MB_CARD_GRADE.LV_8:
                case MB_CARD_GRADE.LV_9:
                case MB_CARD_GRADE.LV_10:
                    m_grade.spriteName = "txt_up_S+";
                    break;
            }
        }
        
        // Three states: no main character, main character with 0 to 2 materials, and main
        // character with three or more materials.
        if (m_mainCharacterData == null)
        {
            for (var i = 0; i < m_curSlot.Length; i++)
            {
                m_curSlot[i].SetActive(i == 0);
            }

            for (var i = 0; i < m_gradeUpText.Length; i++)
            {
                m_gradeUpText[i].gameObject.SetActive(i == 0);
            }
        }
        else if (m_listCharacter.Count < 3)
        {
            // Highlights the next empty slot. For example, one material activates index 2 in both
            // arrays.
            for (var i = 0; i < m_curSlot.Length; i++)
            {
                m_curSlot[i].SetActive(i == (m_listCharacter.Count + 1));
            }
            
            for (var i = 0; i < m_gradeUpText.Length; i++)
            {
                m_gradeUpText[i].gameObject.SetActive(i == (m_listCharacter.Count + 1));
            }
        }
        else
        {
            // Full state: no slot highlight, and only the completion label is shown.
            for (var i = 0; i < m_curSlot.Length; i++)
            {
                m_curSlot[i].SetActive(false);
            }

            for (var i = 0; i < m_gradeUpText.Length; i++)
            {
                m_gradeUpText[i].gameObject.SetActive(i == 4);
            }
            // Fills the completion label with the display text of the grade one above the main
            // character's current grade.
            m_gradeUpText[4].text = string.Format(MBText.character_revolution_step5, MBUtil.GetCharacterGradeText((int)m_mainCharacterData.GetCharacterData().m_eGrade + 1));
        }

        // The disabled buy button shows while fewer than three materials exist, and the real
        // button replaces it from three on.
        m_buyButtonOff.SetActive(m_listCharacter.Count < 3);
        int gold = 0;
        // The price comes from the parent's CharMainSelection grade rather than
        // m_mainCharacterData, and is 0 when the parent has no selection.
        if (m_parent.CharMainSelection != null)
        {
            gold = MBInfoCharacterData.GetGradeUPPrice(m_parent.CharMainSelection.GetCharacterData().m_eGrade);
        }
        
        m_buyButton.SetPriceTypeNew(MB_SHOP_TYPE_PRICE.GOLD);
        m_buyButton.SetPriceMultiLabel(gold);
        m_buyButton.gameObject.SetActive(m_listCharacter.Count > 2);
    }

    /// <summary>
    /// Copies the given list into the materials and re-renders it. The grade-up button's state
    /// follows the parent's ChaSubSelection count rather than this list.
    /// </summary>
    public void UpdateList(List<MBInfoCharacterData> dataList)
    {
        m_listCharacter.Clear();
        m_listCharacter.AddRange(dataList);
        RefreshUserCharacterElement();
        MBUtil.SetButtonState(m_gradeUp, m_parent.ChaSubSelection.Count > 0 ? UIButtonColor.State.Normal : UIButtonColor.State.Disabled);
    }
    
     /// <summary>
     /// Pairs icons with materials by index. Materials beyond the icon count are not displayed, and
     /// surplus icons are hidden.
     /// </summary>
     public void RefreshUserCharacterElement()
     {
         for (int i = 0; i < m_list3DUI.Count; i++)
         {
             if (i < m_listCharacter.Count)
             {
                 m_list3DUI[i].SetCharacterWithCloseBT(m_listCharacter[i], 0.8f);
             }
             m_list3DUI[i].gameObject.SetActive(i < m_listCharacter.Count);
         }
         SetStep();
     }
    
            /// <summary>
            /// Returns the input in its original order without the parent's main selection or the
            /// character in use. Duplicates and other entries pass through unchanged.
            /// </summary>
            public List<MBInfoCharacterData> GetMaterial(List<MBInfoCharacterData> scrollChar)
            {
                List<MBInfoCharacterData> resultData = new List<MBInfoCharacterData>();
                for (int i = 0; i < scrollChar.Count; i++)
                {
                    if (scrollChar[i] == m_parent.CharMainSelection)
                    {
                        continue;
                    }
    
                    if (scrollChar[i] == MBUserInfo.Instance.usingCharacter)
                    {
                        continue;
                    }
                    resultData.Add(scrollChar[i]);
                }
    
                return resultData;
            }
            /// <summary>
            /// Picks up to count characters in list order, skipping the main selection, the
            /// character in use and current materials. A count outside 0 to 3 returns an empty
            /// list. For example, count 2 with [main, A, B, C] where A is already a material gives
            /// [B, C].
            /// </summary>
            public List<MBInfoCharacterData> GetAutoPickList(int count, List<MBInfoCharacterData> scrollChar)
            {
                List<MBInfoCharacterData> resultData = new List<MBInfoCharacterData>();
                if (count < 0 || count > 3)
                {
                    return resultData;
                }
                for (int i = 0; i < scrollChar.Count; i++)
                {
                    // The check runs before each element is examined, so a count of 0 returns
                    // immediately with an empty list.
                    if (resultData.Count >= count)
                    {
                        return resultData;
                    }
                    if (scrollChar[i] == m_parent.CharMainSelection)
                    {
                        continue;
                    }
    
                    if (scrollChar[i] == MBUserInfo.Instance.usingCharacter)
                    {
                        continue;
                    }
                    
                    if (m_listCharacter.Contains(scrollChar[i]))
                    {
                        continue;
                    }
                    resultData.Add(scrollChar[i]);
                }
    
                return resultData;
            }
            
            /// <summary>
            /// Coroutine: clones the effect template for the main icon, each non-null material icon
            /// and the result, flies each clone to the result icon and hides its source icon. With
            /// three material icons, the waits total 0.5 + 0.5 + 0.5 + 1.0 = 2.5 seconds before
            /// every clone is destroyed.
            /// </summary>
            public IEnumerator GradeUPEffect()
            {
                List<GameObject> objList = new List<GameObject>();
                
                GameObject effectMain = Instantiate(m_originGradeUPEffect);
                effectMain.transform.parent = transform;
                effectMain.transform.localPosition = m_originGradeUPEffect.transform.localPosition;
                effectMain.transform.localScale = m_originGradeUPEffect.transform.localScale;
                // Relies on the template holding a child at this path with a TweenPosition, and
                // the lookup is repeated for every clone below.
                TweenPosition tweenPosMain = effectMain.transform.Find("Effect1/Fx-Card_grade up_01").GetComponent<TweenPosition>();
                tweenPosMain.worldSpace = true;
                // The chained assignment places the effect at the selected icon and sets that
                // world position as the tween's start.
                tweenPosMain.transform.position = tweenPosMain.from = m_selected.gameObject.transform.position;
                tweenPosMain.to = m_result.transform.position;
                m_selected.gameObject.SetActive(false);
                objList.Add(effectMain);
                yield return new WaitForSeconds(0.5f);

                for (int i =0; i < m_list3DUI.Count; i++)
                {
                    if (m_list3DUI[i] == null)
                    {
                        continue;
                    }
                    GameObject effect = Instantiate(m_originGradeUPEffect);
                    effect.transform.parent = transform;
                    effect.transform.localPosition = m_originGradeUPEffect.transform.localPosition;
                    effect.transform.localScale = m_originGradeUPEffect.transform.localScale;
                    TweenPosition tweenPos = effect.transform.Find("Effect1/Fx-Card_grade up_01").GetComponent<TweenPosition>();
                    tweenPos.worldSpace = true;
                    tweenPos.transform.position = tweenPos.from = m_list3DUI[i].gameObject.transform.position;
                    tweenPos.to = m_result.transform.position;
                    m_list3DUI[i].gameObject.SetActive(false);
                    objList.Add(effect);
                    // No wait follows the last material icon, so the result effect starts right
                    // after it.
                    if (i != (m_list3DUI.Count - 1)) {
                        yield return new WaitForSeconds(0.5f);
                    } 
                }

                GameObject effectResult = Instantiate(m_originGradeUPEffect);
                effectResult.transform.parent = transform;
                effectResult.transform.localPosition = m_originGradeUPEffect.transform.localPosition;
                effectResult.transform.localScale = m_originGradeUPEffect.transform.localScale;
                TweenPosition tweenPosResult = effectResult.transform.Find("Effect1/Fx-Card_grade up_01").GetComponent<TweenPosition>();
                tweenPosResult.worldSpace = true;
                tweenPosResult.transform.position = tweenPosResult.from = m_result.gameObject.transform.position;
                // Start and end are the same point, so the result effect plays in place on the
                // result icon.
                tweenPosResult.to = m_result.transform.position;
                m_selected.gameObject.SetActive(false);
                objList.Add(effectResult);
                yield return new WaitForSeconds(1.0f);
             
                
                for (int i = 0; i < objList.Count; i++)
                {
                    // Removes every clone created above only after the final one-second wait has
                    // let the tweens play out.
                    DestroyImmediate(objList[i]);
                }
                
            }
}
