/*
 * Fills one NGUI character card (grade background, frame, grade text sprite, thumbnail, level
 * label, lock, in-use, event and ally-nation markers, selection frames) and routes its clicks to
 * the current scene or popup. The info-based SetCharacter stores the card and draws most visuals,
 * then hides the flag, level label and bottom strip. SetCharacterInScroll calls it and shows those
 * parts again according to MaterialType. Click handlers read state set earlier: the stored card
 * info, InfoIndex, ObjIndex, the static data from the other SetCharacter overload, and the
 * adventure flag from SetUsedAdventure. A card must therefore be set, and those indices assigned,
 * before its button is clicked.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterIcon : MonoBehaviour
{
    public UISprite m_bg;
    public UISprite m_bottom1;
    public UISprite m_img;
    public UISprite m_frame;
    public UISprite m_grade;
    public UISprite m_flag;
    public UISprite RecommendIcon;
    public UISprite AdventureSelect;
    public UILabel m_labelLv;
    public UILabel UseAdventureCoverTitle;
    public UILabel CollectionDesc;
    public UILabel MaterialDesc;
    public GameObject m_lock;
    public GameObject m_unLock;
    public GameObject m_newTag;
    public GameObject m_usingTag;
    public GameObject m_selectMain;
    public GameObject m_selectSub;
    public BoxCollider m_boxCollider;
    public GameObject m_closeBT;
    public GameObject m_evnetIcon;
    public GameObject m_gradeS_Eff;
    public GameObject UseAdventureCover;
    public GameObject CollectionStateObj;

    public List<GameObject> m_listObjAlly;
    public List<UISprite> m_listSprAllyNation;

    /// <summary>
    /// SetState returns early when the requested value equals this field. If the field is assigned
    /// directly, the selection objects are not toggled, and a later SetState with the same value
    /// leaves them out of sync.
    /// </summary>
    public CARDFRAME_STATE m_state;
    /// <summary>
    /// Filled only by the info-based SetCharacter when an ally list exists and the call is not for
    /// the character info view; it decides whether the ally objects are shown.
    /// </summary>
    private List<MB_CHARACTER_STAT> m_listStatdata;

    /// <summary>
    /// Set by SetUsedAdventure; OnClickSelectCharacter uses it to choose between selecting and
    /// deselecting this card.
    /// </summary>
    private bool m_bAdventureSelect = false;
    /// <summary>
    /// Set only by the MBCharacterData overload of SetCharacter; OnClickCharCollection passes it to
    /// the collection view.
    /// </summary>
    private MBCharacterData m_characterData;
    private MBInfoCharacterData m_characterCardInfo;
    /// <summary>
    /// Cleared to 0 by ResetCharacterData; not otherwise read here.
    /// </summary>
    private int m_nAdventureEquipIndex = 0;
    /// <summary>
    /// Key this icon uses for the sale popup's list in OnClickCharSale.
    /// </summary>
    private int m_nInfoIndex = 0;
    /// <summary>
    /// Index passed to the collection list in OnClickCharCollection.
    /// </summary>
    private int m_nObjIndex = 0;

    public MBInfoCharacterData CharacterCardInfo
    {
		get { return m_characterCardInfo; }
		set { m_characterCardInfo = value; }
    }

    public int AdventureEquipIndex
    {
        get { return m_nAdventureEquipIndex; }
        set { m_nAdventureEquipIndex = value; }
    }

    public int InfoIndex
    {
        get { return m_nInfoIndex; }
        set { m_nInfoIndex = value; }
    }
    
    public int ObjIndex
    {
        get { return m_nObjIndex; }
        set { m_nObjIndex = value; }
    }


    /// <summary>
    /// Inventory id of the card, or -1 when no card info is held, for example after
    /// ResetCharacterData.
    /// </summary>
    public long ID
    {
        get
        {
            if (m_characterCardInfo != null)
            {
                return m_characterCardInfo.m_i64InvenId;
            }

            return -1;
        }
    }


    /// <summary>
    /// Returns the sorted stat list for the character's type and grade. Below max level, it finds
    /// the first stat whose current value is 0 and whose max is above 0, then inserts it again at
    /// the front. For example, with [A,B,C] where B is 0 with max 5, the result is [B,A,B,C]. At
    /// max level, or when no such stat exists, the list is returned as GetSortList gave it.
    /// </summary>
    public List<MB_CHARACTER_STAT> GetListStat(MBInfoCharacterData characterData)
    {
        // The grade enum's numeric value plus one is passed as the grade argument, so a value of 4
        // becomes 5.
        int num = (int)characterData.GetCharacterData().m_eGrade + 1;
        int m_nType = characterData.GetCharacterData().m_nType;
        MB_CHARACTER_STAT firstEmptyStat = MB_CHARACTER_STAT.NULL;
        List<MB_CHARACTER_STAT> list = MBCharacterData.GetSortList(m_nType, num);
        if (characterData.m_nLevel != characterData.GetCharacterData().m_nMaxLV)
        {
            for (int i = 0; i < list.Count; i++)
            {
                MB_CHARACTER_STAT key = list[i];
                int stat = characterData.GetStat(key);
                int maxStat = characterData.GetMaxStat(key);
                if (stat == 0 && maxStat > 0)
                {
                    firstEmptyStat = key;
                    break;
                }
            }
            if (firstEmptyStat != MB_CHARACTER_STAT.NULL)
            {
                list.Insert(0, firstEmptyStat);
            }
        }
        return list;
    }

	/// <summary>
	/// Draws a card from static character data only, with no inventory card. It hides the flag,
	/// level label and bottom strip, and leaves the lock and tag objects as they were.
	/// </summary>
	public void SetCharacter (MBCharacterData _data ) {
        m_characterData = _data;

        SetGradeBG ( _data.m_eGrade, m_bg );
        m_frame.spriteName = GetFrameSpriteName(_data.m_eGrade);

        // S 이펙트
        if (m_gradeS_Eff != null)
        {
            // The S effect shows for grade values of 4 or more and is turned off otherwise, so a
            // reused icon does not keep the effect from an earlier card.
            if ((int)_data.m_eGrade >= 4)
            {
                m_gradeS_Eff.SetActive(true);
            }
            else
            {
                m_gradeS_Eff.SetActive(false);
            }
        }
        
        // 캐릭터
        m_img.spriteName = _data.m_strThumbFile;

        // 별 사이즈 등급에 따라 조절
        m_grade.spriteName = GetGradeSpriteName(_data.m_eGrade);
        // Resizes the widget to the sprite's native size, so it must come after spriteName is
        // assigned.
        m_grade.MakePixelPerfect();

        m_flag.enabled = false;
        m_labelLv.enabled = false;
        m_bottom1.enabled = false;
    }
    
    /// <summary>
    /// The card and scale are stored before the null check. A null card therefore makes ID return
    /// -1 and applies the scale, but leaves the previous visuals in place and does not activate the
    /// object.
    /// </summary>
    public void SetCharacter(MBInfoCharacterData characterCardInfo, float scale = 1f, bool sEffect = true, bool isEvent = false, bool isCharInfo = false)
    {
        m_characterCardInfo = characterCardInfo;

        base.transform.localScale = Vector3.one * scale;

        if (characterCardInfo == null)
        {
            return;
        }

        gameObject.SetActive(true);

        // Ally objects are shown only when SKILL_18 appears in the list from GetListStat. This
        // section is skipped for the character info view or when no ally list is assigned.
        if (m_listObjAlly != null && !isCharInfo)
        {
            m_listStatdata = this.GetListStat(characterCardInfo);
            bool flag = false;
            for (int i = 0; i < m_listStatdata.Count; i++)
            {
                if (m_listStatdata[i] == MB_CHARACTER_STAT.SKILL_18)
                {
                    flag = true;
                    break;
                }
            }
            for (int j = 0; j < m_listObjAlly.Count; j++)
            {
                m_listObjAlly[j].SetActive(flag);
            }
            if (flag && m_listSprAllyNation != null)
            {
                for (int k = 0; k < m_listSprAllyNation.Count; k++)
                {
                    // Each nation sprite k reads m_listAlly[k], so the card's ally list needs at
                    // least as many entries as there are sprites.
                    m_listSprAllyNation[k].spriteName = string.Format("{0}", MBNationData.GetNationSpriteName((MB_NATION)characterCardInfo.m_listAlly[k]));
                }
            }
        }

        // 캐릭터 데이타
        MBCharacterData totalData = characterCardInfo.GetCharacterData();

        // Ally icons are already applied when this returns, but grade visuals, labels and tags
        // keep their previous state.
        if (totalData == null)
        {
            return;
        }

        // 배경 색
        SetGradeBG(totalData.m_eGrade, m_bg);

        // 프레임
        m_frame.spriteName = GetFrameSpriteName(totalData.m_eGrade);

        // S 이펙트
        if (m_gradeS_Eff != null && sEffect == true)
        {
            if ((int)totalData.m_eGrade >= 4)
            {
                m_gradeS_Eff.SetActive(true);
            }
            else
            {
                m_gradeS_Eff.SetActive(false);
            }
        }

        m_img.spriteName = totalData.m_strThumbFile;

        // At max level the label reads "Lv.MAX" with a gradient. Otherwise it shows m_nLevel plus
        // one, so m_nLevel 9 reads "Lv.10"; the gradient is turned off and a plain color is set so
        // a reused label loses the max styling.
        if ( m_labelLv != null )
        {
            if (characterCardInfo.IsLevelMax == true)
            {
                m_labelLv.text = "Lv.MAX";

                m_labelLv.applyGradient = true;
                m_labelLv.gradientBottom = MBConstUI.characterMaxLevelLabel_gradientBottom;
                m_labelLv.gradientTop = MBConstUI.characterMaxLevelLabel_gradientTop;
            }
            else
            {
                m_labelLv.text = "Lv." + (characterCardInfo.m_nLevel+1);

                m_labelLv.applyGradient = false;
                m_labelLv.color = MBConstUI.characterLevelLabel_color;
            }
        }

        // 잠금 마크
        if (characterCardInfo.m_isLockMaterial == 1)
        {
            m_lock.SetActive(true);
        }
        else
        {
            m_lock.SetActive(false);
        }

        // 별 사이즈 등급에 따라 조절
        m_grade.spriteName = GetGradeSpriteName(totalData.m_eGrade);
        m_grade.MakePixelPerfect();

        // 사용안함
        m_flag.enabled = false;
        // The label is hidden right after being filled; SetCharacterInScroll enables it again when
        // MaterialType is 0.
        m_labelLv.enabled = false;
        // CloseBT(false) also disables the box collider; SetCharacterInScroll sets the collider
        // again at its end.
        CloseBT(false);
        m_newTag.SetActive(false);
        m_bottom1.enabled = false;

        // 사용중 표시.
        m_usingTag.SetActive(MBUserInfo.Instance.usingCharacter == characterCardInfo);
        
        // 이벤트 캐릭터 on/off
        if (m_evnetIcon != null
            && isEvent == true)
        {
            FMCharDiceEvent charDiceEvent = FMCharDiceEvent.GetEventInfoByCharID(characterCardInfo.GetCharacterData().m_nId);

            if (charDiceEvent == null)
            {
                m_evnetIcon.SetActive(false);
            }
            else
            {
                m_evnetIcon.SetActive(true);
            }
        }
      
        // The adventure friends popup is looked up by its resource path. When it is loaded, the
        // recommend icon appears for RecommendCount above 0: a count of 1 uses recommend_01, and 2
        // or more uses recommend_02. Without the popup, the adventure cover is shown only in the
        // character manage scene, for cards used in an adventure.
        string POPUP_FRIENDS_NAME = string.Format ("{0}Popup_Adventure_Friends", MBResConst.UI_POPUP_PATH);
        FMAdventureReadyPopup popup = MBUIStateManager.Instance.GetLoadedPopup(POPUP_FRIENDS_NAME) as FMAdventureReadyPopup;
        
        if (popup != null)
        {
            if (RecommendIcon != null)
            {
                RecommendIcon.enabled = characterCardInfo.RecommendCount > 0;
                RecommendIcon.spriteName = characterCardInfo.RecommendCount > 1 ? "recommend_02" : "recommend_01";
            }
        }
        else if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._100_CHARACTER_MANAGE
            && UseAdventureCover != null)
        {
            UseAdventureCoverTitle.text = MBText.adventure_progress;
            UseAdventureCover.SetActive(characterCardInfo.IsUsedAdventure);
        }
        
        // While the sale popup is on top, the frame state follows IsSaleSelect, so cards already
        // chosen for sale show the sub selection frame.
        SaleFriendsPopup friendsSalePopup = MBPopupLayer.GetTopPopup() as SaleFriendsPopup;

        if (friendsSalePopup != null)
        {
            SetState(characterCardInfo.IsSaleSelect ? CARDFRAME_STATE.SUB_SELECT : CARDFRAME_STATE.SUB);
        }
    }

    #region LOCK

    public void SetBoxColliderSize(Vector3 size)
    {
        m_boxCollider.size = size;
    }

    // 사용중 마크 제거
    public void OffUsingTag ()
    {
        m_usingTag.SetActive (false);
    }

    public void SetLock(bool active)
    {
        m_lock.SetActive(active);
    }
    #endregion


    /// <summary>
    /// Calls SetCharacter with isCharInfo false, so ally icons are always evaluated here. It then
    /// repeats the level label logic and shows the flag and level label only for MaterialType 0;
    /// material cards show MaterialDesc instead. The card must not be null, because its fields are
    /// read right after SetCharacter returns.
    /// </summary>
    public void SetCharacterInScroll(MBInfoCharacterData characterCardInfo, float scale = 1f, bool isBoxCollider = true, bool sEffect = true, bool isEvent = false)
    {
        m_characterCardInfo = characterCardInfo;

        this.SetCharacter(characterCardInfo, scale, sEffect, isEvent, false);

        // 국가 아이콘 변경
        m_flag.spriteName = string.Format("{0}", MBNationData.GetNationSpriteName(characterCardInfo.m_eNation));

        // 레벨 표시
        if (m_labelLv != null)
        {
            if (characterCardInfo.IsLevelMax)
            {
                m_labelLv.text = "Lv.MAX";
                m_labelLv.applyGradient = true;
                m_labelLv.gradientBottom = MBConstUI.characterMaxLevelLabel_gradientBottom;
                m_labelLv.gradientTop = MBConstUI.characterMaxLevelLabel_gradientTop;
            }
            else
            {
                m_labelLv.text = "Lv." + (characterCardInfo.m_nLevel + 1);
                m_labelLv.applyGradient = false;
                m_labelLv.color = MBConstUI.characterLevelLabel_color;
            }
        }

        m_flag.enabled = characterCardInfo.MaterialType == 0;
        m_labelLv.enabled = characterCardInfo.MaterialType == 0;
        MaterialDesc.enabled = characterCardInfo.MaterialType > 0;

        MB_CARD_GRADE grade = characterCardInfo.GetCharacterData().m_eGrade;

        // 이미지 아래에 붙어 있는 이미지
        m_bottom1.spriteName = GetBottom1SpriteName(grade);
        // The bottom strip uses the grade sprite for normal cards; for material cards it is
        // replaced just below.
        m_bottom1.enabled = true;

        if (characterCardInfo.MaterialType > 0)
        {
            m_bottom1.enabled = true;
            m_bottom1.spriteName = "frame2_Con";

            // A positive remaining time shows the buff text formatted with MaterialMultiply in
            // yellow; zero or negative time shows the end text in white.
            if (characterCardInfo.MultiplyExposedTime.TotalSeconds > 0)
            {
                MaterialDesc.text = string.Format(MBText.exp_con_buff_name, characterCardInfo.MaterialMultiply);
                MaterialDesc.color = Color.yellow;
            }
            else if (characterCardInfo.MultiplyExposedTime.TotalSeconds <= 0)
            {
                MaterialDesc.text = MBText.exp_con_buff_endname;
                MaterialDesc.color = Color.white;
            }
        }

        // 콜라이더 설정
        m_boxCollider.enabled = isBoxCollider;
    }

    /// <summary>
    /// isBoxCollider is passed as true, and CloseBT(true) then shows the close button and keeps the
    /// collider enabled; isEvent stays at its default of false.
    /// </summary>
    public void SetCharacterWithCloseBT (MBInfoCharacterData characterCardInfo, float scale = 1f, bool sEffect = true )
    {
        SetCharacterInScroll (characterCardInfo, scale, true, sEffect);
        CloseBT (true);
    }


    public void SetNewTag ( bool val )
    {
        if (m_newTag != null)
        {
            m_newTag.SetActive(val);
        }
    }

    /// <summary>
    /// The close button and the box collider are toggled together. The collider has no null check,
    /// so it must be assigned.
    /// </summary>
    public void CloseBT(bool onoff)
    {
        if (m_closeBT != null)
        {
            m_closeBT.SetActive(onoff);
        }

        m_boxCollider.enabled = onoff;
    }

    #region CARDFRAME_STATE ===

    /// <summary>
    /// Only MAIN shows the main frame and only SUB_SELECT shows the sub frame. NONE, UNTOUCH, SUB
    /// and ELEMENT hide both. Missing selection objects are skipped.
    /// </summary>
    public void SetState ( CARDFRAME_STATE val )
    {
        if ( m_state == val ) 
            return;

        m_state = val;

        switch (val) { // 초기 상태
            case CARDFRAME_STATE.NONE: // 틀 안보임
                if (m_selectMain != null) {
                    m_selectMain.SetActive (false);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (false);
                }
                break;

            case CARDFRAME_STATE.UNTOUCH: // 틀만 보임
                if (m_selectMain != null) {
                    m_selectMain.SetActive (false);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (false);
                }
                break;

            case CARDFRAME_STATE.MAIN: // 메인 틀
                if (m_selectMain != null) {
                    m_selectMain.SetActive (true);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (false);
                }
                break;

            case CARDFRAME_STATE.SUB: // 서브 틀
                if (m_selectMain != null) {
                    m_selectMain.SetActive (false);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (false);
                }
                break;

            case CARDFRAME_STATE.SUB_SELECT: // 서브 틀이 초록색으로 켜짐
                if (m_selectMain != null) {
                    m_selectMain.SetActive (false);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (true);
                }
                break;

            case CARDFRAME_STATE.ELEMENT: // 속성 틀
                if (m_selectMain != null) {
                    m_selectMain.SetActive (false);
                }

                if (m_selectSub != null) {
                    m_selectSub.SetActive (false);
                }
                break;
        }
    }
    

    #endregion


    #region ICON COLOR

    /// <summary>
    /// Any grade not listed, LV_1 included, falls back to txt_C.
    /// </summary>
    public static string GetGradeSpriteName(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2: return "txt_B";
            case MB_CARD_GRADE.LV_3: return "txt_A";
            case MB_CARD_GRADE.LV_4: return "txt_A_plus";
            case MB_CARD_GRADE.LV_5: return "txt_S";
            case MB_CARD_GRADE.LV_6: return "txt_S_plus";
        }

        return "txt_C";
    }

    /// <summary>
    /// LV_3 and LV_4 share the A frame, and LV_5 and LV_6 share the S frame; other grades get the C
    /// frame.
    /// </summary>
    public static string GetFrameSpriteName(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2: return "frame1_B";
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4: return "frame1_A";
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6: return "frame1_S";
        }

        return "frame1_C";
    }

    /// <summary>
    /// Same grouping as the frame; SetCharacterInScroll replaces this sprite for material cards.
    /// </summary>
    public static string GetBottom1SpriteName(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2: return "frame2_B";
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4: return "frame2_A";
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6: return "frame2_S";
        }

        return "frame2_C";
    }

    /// <summary>
    /// Matches GetBottom1SpriteName except that LV_5 and LV_6 use frame2_S2.
    /// </summary>
    public static string GetBottom2SpriteName(MB_CARD_GRADE grade)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2: return "frame2_B";
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4: return "frame2_A";
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6: return "frame2_S2";
        }

        return "frame2_C";
    }

    /// <summary>
    /// LV_5 and LV_6 switch to the frame3_S sprite with a white tint, so the sprite's own colors
    /// show. All other grades use bg_w30 with a per-grade tint, and the default branch covers any
    /// grade not listed.
    /// </summary>
    public static void SetGradeBG(MB_CARD_GRADE grade, UISprite bg)
    {
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2:
                bg.spriteName = "bg_w30";
                bg.color = new Color32((byte)151, (byte)72, (byte)226, 255);
                break;
            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
                bg.spriteName = "bg_w30";
                bg.color = new Color32((byte)216, (byte)72, (byte)102, 255);
                break;
            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                bg.spriteName = "frame3_S";
                bg.color = new Color32((byte)255, (byte)255, (byte)255, 255);
                break;
            default:
                bg.spriteName = "bg_w30";
                bg.color = new Color32((byte)60, (byte)193, (byte)231, 255);
                break;
        }
    }

    /// <summary>
    /// Unlike SetCharacter, this does not check the effect object for null.
    /// </summary>
    public void Off_S_Effect ()
    {
        m_gradeS_Eff.SetActive (false);
    }


    /// <summary>
    /// Moves only the sub selection frame; the main frame keeps its position.
    /// </summary>
    public void SetPosCheck(Vector3 pos)
    {
        m_selectSub.transform.localPosition = pos;
    }

    #endregion


    #region SELECT_MODE

    /// <summary>
    /// The current scene is cast to Scene100CharacterManageNew and used without a null check, so
    /// this handler only works in that scene. It reinitializes the view's toggles after forwarding
    /// the click.
    /// </summary>
    public void OnClickedCharacter()
    {
        Scene100CharacterManageNew curSceneState = MBSceneManager.Instance().GetCurrentSceneState() as Scene100CharacterManageNew;
        curSceneState.ClickedCharacter(m_characterCardInfo);
        //변경된 UI 
        curSceneState.GetCharacterView().Init_Toggle();
    }

    /// <summary>
    /// Toggles this card's InfoIndex in the top sale popup's list. The frame state is updated
    /// first, matching what SetCharacter derives from IsSaleSelect.
    /// </summary>
    public void OnClickCharSale()
    {
        SaleFriendsPopup friendsSalePopup = MBPopupLayer.GetTopPopup() as SaleFriendsPopup;

        if (friendsSalePopup.IsSaleContains(m_nInfoIndex) == true)
        {
            // 판매 목록에서 제거하는 코드
            SetState(CARDFRAME_STATE.SUB);

            friendsSalePopup.RemoveSaleList(m_nInfoIndex);
        }
        else
        {
            SetState(CARDFRAME_STATE.SUB_SELECT);

            friendsSalePopup.AddSaleList(m_nInfoIndex);
        }
    }

    /// <summary>
    /// A click is ignored while the main frame is already active. Otherwise the frame is shown and
    /// tinted, the collection view is refreshed from m_characterData, and ObjIndex is selected in
    /// the list.
    /// </summary>
    public void OnClickCharCollection()
    {
        if (m_selectMain.activeSelf)
        {
            return;
        }

        m_selectMain.SetActive(true);
        m_selectMain.GetComponent<UISprite>().color = MBUtil.ColorBy256(139f, 228f, 0f, 255f);

        Popup_FriendsCollection popup = MBPopupLayer.GetTopPopup() as Popup_FriendsCollection;

        popup.ViewControl.RefreshView(m_characterData);
        popup.ListControl.SelectCharacter(m_nObjIndex);
    }
    
    /// <summary>
    /// When this card is not marked as selected for the adventure, it is added only if the equip
    /// slots are not full and no equipped character has the same type. A full list shows the max
    /// message, and a duplicate type does nothing. When marked, it is removed unless the card is
    /// already used in an adventure.
    /// </summary>
    public void OnClickSelectCharacter()
    {
        string POPUP_FRIENDS_NAME = string.Format("{0}Popup_Adventure_Friends", MBResConst.UI_POPUP_PATH);
        FMAdventureReadyPopup popup = MBUIStateManager.Instance.GetLoadedPopup(POPUP_FRIENDS_NAME) as FMAdventureReadyPopup;

        if (m_bAdventureSelect == false)
        {
            if (popup.EquipControl.IsFull() == true)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.adventure_friends_max, true);
            }
            else
            {
                if (popup.EquipControl.IsDuplicate(m_characterCardInfo.m_objChar.m_nType) == false)
                {
                    popup.EquipControl.SelectCharacter(m_characterCardInfo);
                    popup.CharControl.SelectCharacter(m_characterCardInfo.m_i64InvenId);
                }
            }
        }
        else
        {
            if (m_characterCardInfo.IsUsedAdventure == true)
            {
                return;
            }

            popup.EquipControl.DeselectCharacter(m_characterCardInfo);
            popup.CharControl.DeselectCharacter(m_characterCardInfo.m_i64InvenId, m_characterCardInfo.m_objChar.m_nType);
        }
    }

    /// <summary>
    /// The list is deselected using the card returned by EquipControl.DeselectCharacter rather than
    /// this icon's own card.
    /// </summary>
    public void OnClickUnselectCharacter()
    {
        string POPUP_FRIENDS_NAME = string.Format("{0}Popup_Adventure_Friends", MBResConst.UI_POPUP_PATH);
        FMAdventureReadyPopup popup = MBUIStateManager.Instance.GetLoadedPopup(POPUP_FRIENDS_NAME) as FMAdventureReadyPopup;

        // 장착 캐릭터 제거
        MBInfoCharacterData deselectCharacterInfo = popup.EquipControl.DeselectCharacter(m_characterCardInfo);

        // 하단 캐릭터 리스트 선택 해제
        popup.CharControl.DeselectCharacter(deselectCharacterInfo.m_i64InvenId, deselectCharacterInfo.m_objChar.m_nType);
    }

    public void SetUsedAdventure(bool _bEnable)
    {
        m_bAdventureSelect = _bEnable;

        AdventureSelect.enabled = _bEnable;
    }

    /// <summary>
    /// Clears the stored card, so ID returns -1, and replaces the button's onClick delegates with
    /// an empty list. Visuals are not reset, and a UIButton must be on the same object.
    /// </summary>
    public void ResetCharacterData()
    {
        m_nAdventureEquipIndex = 0;
        m_characterCardInfo = null;
        
        gameObject.GetComponent<UIButton>().onClick = new List<EventDelegate>();
    }

    #endregion
}
