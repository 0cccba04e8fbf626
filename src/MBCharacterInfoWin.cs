/*
 * Fills a character or material info window and switches it between the info view and a 3D
 * preview. SetCharacter fills labels and toggles widgets from MaterialType: 0 shows the card-only
 * widgets, and 1 shows the material guide with its remaining-buff text. Set3DCharacter hides the
 * info panel, destroys any earlier model and loads a new one through a coroutine, then sets its
 * scale, layer, position and effects in the load callback. m_characterData is set by SetCharacter
 * and Set3DCharacter and read by OnClickedPreview, Lock, UnLock and CloseEventMiniPopup, so one of
 * the two must run before those handlers.
 */
using System.Collections;
using UnityEngine;

public class MBCharacterInfoWin : MBCharacterInfoViewNew
{
    [Header("MBCharacterInfoWin")]
    public UILabel m_eventTitle;
    public UILabel m_eventSubTitle;
    public UISprite previewIcon;

    public UISprite MaterialGuideBG;

    public UISprite CharacterShadow; // 무대 그림자 (3D 때문에 둘로 나눔)
    public UISprite[] m_floor = new UISprite[2]; // 무대 (3D 때문에 둘로 나눔)

    public GameObject m_preview; // 3D 프리뷰
    public GameObject m_info; // 뒷배경 제외한 카드 정보
    public GameObject m_closeBT; // 무대 닫기
    public GameObject m_previewBTEnable; // 3D 보기 활성
    public GameObject m_previewBTDiable; // 3D 보기 비활성
    public GameObject m_equipFriendBT; // 장착 전용 버튼
    public GameObject m_closePreviewBT; // 프리뷰 무대 닫기
    public GameObject m_lockBT; // 잠금 버튼
    public GameObject m_unLockBT; // 잠금 해제 버튼
    public GameObject m_eventMiniPop; // 기획전 안내 메시지

    /// <summary>
    /// Model currently shown in the preview; each Set3DCharacter call replaces it, and its
    /// EnabledAnimator value is carried over to the next model.
    /// </summary>
    private MBChessMan m_ChessMan;

    public override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// A null info only hides the name text and the button anchor and returns, leaving
    /// m_characterData and all other widgets as they were; visibleBT drives both the close button
    /// and the preview button pair.
    /// </summary>
    public void SetCharacter(MBInfoCharacterData info, bool visibleBT)
    {
        if (m_nameText != null)
            m_nameText.enabled = (info != null);

        m_btObjAnchor.gameObject.SetActive(info != null);

        if (info == null)
        {
            return;
        }

        m_characterData = info;

        m_closeBT.SetActive(visibleBT);
        SetPreviewBT(visibleBT);

        MBCharacterData charData = info.GetCharacterData();

        m_info.SetActive(true);

        if (m_preview != null)
        {
            m_preview.SetActive(false);
        }

        if (m_nameText != null)
            m_nameText.text = charData.m_strName;

        SetView(info, 1, false, true);

        // 0 shows the lock button and 1 shows the unlock button; any other value hides both.
        m_lockBT.SetActive(info.m_isLockMaterial == 0);
        m_unLockBT.SetActive(info.m_isLockMaterial == 1);

        if (m_equipFriendBT != null)
            m_equipFriendBT.transform.localScale = Vector3.one;

        // NOTE: 기획전 캐릭터
        if (m_eventMiniPop != null)
        {
            m_eventMiniPop.SetActive(false);

            // NOTE: 기획전 텍스트를 가지고 있는지 확인.
            FMCharDiceEvent diceEvent = FMCharDiceEvent.GetEventInfoByCharIDPassTextIDZero(charData.m_nId);
            // The mini popup stays hidden unless both an event and its alert text are found; its
            // visibility then comes from GetOpenEvent for this character id, the same id
            // CloseEventMiniPopup records.
            if (diceEvent != null)
            {
                FMCharDiceEventAlert eventAlert = FMCharDiceEventAlert.Get(diceEvent.TextID);

                if (eventAlert != null)
                {
                    m_eventTitle.text = eventAlert.Title;
                    m_eventSubTitle.text = eventAlert.SubTitle;

                    // NOTE: 닫은 기록이 있으면 비활성화.
                    m_eventMiniPop.SetActive(Scene100CharacterManageNew.GetOpenEvent(m_characterData.m_nId));
                }
            }
        }
        // Any MaterialType other than 0 hides these card widgets and makes the flag fully
        // transparent.
        m_progressExp.gameObject.SetActive(info.MaterialType == 0); // 경험치 진행바 NOTE: 카드일때만 보이기
        m_equipFriendBT.SetActive(info.MaterialType == 0); // 장착 전용 버튼
        m_BTLayer.gameObject.SetActive(info.MaterialType == 0); // 콘 게이지바 및 버튼들 NOTE: 카드일때만 보이기
        m_flag.alpha = (info.MaterialType == 0 ? 1f : 0f);

        // 스탯 확인 및 왼쪽 무대 노출
        if (MaterialGuideObj != null)
        {
            // Only MaterialType 1 shows the guide and info objects, so a type that is neither 0
            // nor 1 shows neither group.
            MaterialGuideObj.SetActive(info.MaterialType == 1); // 배경 NOTE: 콘일때만 보이기
            MaterialInfoObj.SetActive(info.MaterialType == 1); // 배경 NOTE: 콘일때만 보이기

            // NOTE: 콘일때만
            if (MaterialGuideObj.activeSelf)
            {
                // The material view shows MaterialName instead, so the regular name text is hidden
                // here.
                m_nameText.enabled = false;
                // NOTE: 미확정 문구라네
                MaterialName.text = "콘";
                // Picks the text from the largest units left, e.g. 1 day 3 hours uses format 04, 2
                // days 0 hours uses 05, 2 h 30 min uses 03, 2 h 0 min uses 01 and 45 min uses 02;
                // a positive time under one minute matches no branch and leaves the previous text.
                if (info.MultiplyExposedTime.TotalSeconds > 0)
                {
                    var ts = info.MultiplyExposedTime;
                    if (ts.Days > 0 && ts.Hours > 0)
                    {
                        MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_04, info.MaterialMultiply, ts.Days, ts.Hours);
                    }
                    else if (ts.Days > 0 && ts.Hours == 0)
                    {
                        MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_05, info.MaterialMultiply, ts.Days);
                    }
                    else if (ts.Hours > 0 && ts.Minutes > 0)
                    {
                        MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_03, info.MaterialMultiply, ts.Hours, ts.Minutes);
                    }
                    else if (ts.Hours > 0 && ts.Minutes == 0)
                    {
                        MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_01, info.MaterialMultiply, ts.Hours);
                    }
                    else if (ts.Minutes > 0)
                    {
                        MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_02, info.MaterialMultiply, ts.Minutes);
                    }
                }
                else
                {
                    MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_end, info.MaterialMultiply);
                }
                // NOTE: 콘은 등급 6이 이미 정해져있다. 그래서 바로 버프 Key사용
                string key = (info.m_objChar.m_eGrade == MB_CARD_GRADE.LV_6) ? MBText.exp_con_explanation : MBText.exp_con_explanation_s;
                MaterialExplain.text = string.Format(key, info.MaterialMultiply);

                // Safe-area aspect divided by 16:9, rounded to two decimals through format and
                // parse; e.g. 1440x1080 gives 1.33/1.78 = 0.75, so the background height is
                // adjusted, while 2400x1080 gives 1.25 and leaves it.
                float ratio = Screen.safeArea.width / Screen.safeArea.height / (16f / 9f);
                string ratioClip = string.Format("{0:f2}", ratio);
                ratio = float.Parse(ratioClip); // NOTE: 서식문자를 붙인 형태로 비율을 스트링에 2자리까지 반올림하여 저장하여 처리

                if (ratio < 1)
                {
                    // Counts stats of MBUserInfo's usingCharacter, not of info, whose current or
                    // max value is positive; more than 5, e.g. 6, sets the height to 442,
                    // otherwise 420.
                    int count = 0;

                    for (int i = 0; i < MBGlobal.Instance().TotalCharSkillCnt; ++i)
                    {
                        MB_CHARACTER_STAT skillGaugeType = (MB_CHARACTER_STAT)i;
                        int value_1 = MBUserInfo.Instance.usingCharacter.GetStat(skillGaugeType);
                        int value_2 = MBUserInfo.Instance.usingCharacter.GetMaxStat(skillGaugeType);

                        if (value_1 > 0 || value_2 > 0)
                        {
                            count += 1;
                        }
                    }
                    MaterialGuideBG.height = count > 5 ? 442 : 420;
                }

                if(m_objOffAllyChar.activeSelf)
                {
                    m_objOffAllyChar.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Exactly one of the enabled and disabled preview buttons is active at a time.
    /// </summary>
    public void SetPreviewBT(bool enabled)
    {
        m_previewBTEnable.SetActive(enabled);
        m_previewBTDiable.SetActive(!enabled);
    }

    /// <summary>
    /// Reverses the panel swap of Set3DCharacter; the loaded model is not destroyed here.
    /// </summary>
    public void OffPreview()
    {
        m_info.SetActive(true);
        m_preview.SetActive(false);
    }

    public void OnClickedPreview()
    {
        Set3DCharacter(m_characterData);
    }

    /// <summary>
    /// The animator flag is read before the old model is destroyed, so the new model inherits it
    /// (true when none exists yet); removeInfo also hides the name, the anchor and the
    /// close-preview button.
    /// </summary>
    public void Set3DCharacter(MBInfoCharacterData info, bool removeInfo = false)
    {
        bool isActiveAnimation = (m_ChessMan == null) ? true : m_ChessMan.EnabledAnimator;
        if (removeInfo)
        {
            m_nameText.enabled = false;
            m_btObjAnchor.gameObject.SetActive(false);
        }
        m_closePreviewBT.SetActive(!removeInfo);

        m_info.SetActive(false);
        m_preview.SetActive(true);
        m_characterData = info;

        // Removed immediately so the old model is gone from m_preview before the new one is
        // parented there.
        if (m_ChessMan != null)
        {
            DestroyImmediate(m_ChessMan.gameObject);
        }

        // With null info the panels still swap and the old model is destroyed, but nothing loads
        // and the floor sprites keep their last values.
        if (info != null)
        {
            StartCoroutine(MBUtil.LoadChessmanObject(info.GetCharacterData(), m_preview, (chessMan) => {
                m_ChessMan = chessMan;
                m_ChessMan.enabled = false;

                // Base scale 700 multiplied by a positive m_fCharScale, e.g. 1.2 gives 840; zero
                // or negative keeps 700.
                float charScale = 700.0f;
                if (info.GetCharacterData().m_fCharScale > 0.0f)
                {
                    charScale = 700.0f * info.GetCharacterData().m_fCharScale;
                }

                m_ChessMan.transform.localRotation = Quaternion.Euler(new Vector3(-10, 0, 0));
                m_ChessMan.transform.localScale = Vector3.one * charScale;

                float ratio = MBCameraScale.ReverseAspectRatio / (16f / 9f);
                string ratioClip = string.Format("{0:f2}", ratio);
                ratio = float.Parse(ratioClip); // NOTE: 서식문자를 붙인 형태로 비율을 스트링에 2자리까지 반올림하여 저장하여 처리

                // Rounded aspect ratio below 1 uses layer 5, otherwise 11; the same layer is
                // passed to the stage effects below.
                int rayerName = (ratio < 1) ? 5 : 11;
                MBUtil.SetLayerIncludeChild(m_ChessMan.gameObject, rayerName);

                // Cards sit at y -345 with a 200-wide shadow sprite; other types sit at -330 with
                // width 100.
                if (info.MaterialType == 0)
                {
                    m_ChessMan.transform.localPosition = new Vector3(0, -345, -200); // 카드는 위치를 내림
                    CharacterShadow.width = 200;
                }
                else
                {
                    m_ChessMan.transform.localPosition = new Vector3(0, -330, -200);
                    CharacterShadow.width = 100;
                }

                // The model's own "Shadow" child is removed; the CharacterShadow sprite sized
                // above is shown instead.
                Transform shadow = m_ChessMan.gameObject.transform.Find("Shadow");
                if (shadow != null)
                {
                    MBUtil.DestroyImmediateObject(shadow.gameObject);
                }

                StartCoroutine(EnabledAnimtor(isActiveAnimation));

                // Preview Mode에서는 아래 옵션을 적용 (각 Rect Info Param format은 "POS_X, POS_Y, POS_Z, SizeX, SizeY, SizeZ" )
                chessMan.LoadChessmanEffect(
                    false
                    , m_preview
                    , new Vector3(0, -358, -405)
                    , new Vector3(charScale, charScale, charScale)
                    , new Vector3(0, -248, -300)
                    , new Vector3(1, 1, 1));

                chessMan.SetEffect2Layer(rayerName); // 무대 이펙트에 오브젝트 레이어 따라주기
            }, false));

            // Runs right away, before the load callback, so the floor changes even while the model
            // is still loading.
            m_floor[0].spriteName = m_floor[1].spriteName = MBOpenPackCharacterPopup.GetFloorSpriteName(info.GetCharacterData().m_eGrade);
        }
    }

    // NOTE: 갑자기 Animator가 비활성화 될 수 있기에 인풋 처리 Wait 추가
    private IEnumerator EnabledAnimtor(bool isActiveAnimation)
    {
        yield return new WaitForEndOfFrame();
        m_ChessMan.EnabledAnimator = isActiveAnimation;
    }

    /// <summary>
    /// Passes the value of the first UIToggle found under the button anchor to AddGaugeMax.
    /// </summary>
    public void OnClickedMax()
    {
        AddGaugeMax(m_btObjAnchor.GetComponentInChildren<UIToggle>().value);
    }

    /// <summary>
    /// Requires m_characterData; changes its lock flag, the button pair and the icon together so
    /// they stay in step.
    /// </summary>
    public void Lock()
    {
        m_characterData.m_isLockMaterial = 1;
        m_lockBT.SetActive(false);
        m_unLockBT.SetActive(true);

        m_icon.SetLock(true);
    }

    public void UnLock()
    {
        m_characterData.m_isLockMaterial = 0;
        m_lockBT.SetActive(true);
        m_unLockBT.SetActive(false);

        m_icon.SetLock(false);
    }

    /// <summary>
    /// Hides the popup and records false for this character id through SetOpenEvent.
    /// </summary>
    public void CloseEventMiniPopup()
    {
        m_eventMiniPop.SetActive(false);
        Scene100CharacterManageNew.SetOpenEvent(m_characterData.m_nId, false);
    }

}
