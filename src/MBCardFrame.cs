/*
 * Shows a single building card or character card inside a UI frame. It instantiates a frame object
 * under objCard and fills it through MBBDCardFrame, MBUIBinder slots or MBUtil helpers. SetCard
 * and the three character setters share obj_bdCardFrame: each keeps it when the new data counts as
 * the same card, and otherwise destroys it and builds a fresh one. When SetCard opens a pack for
 * certain grades, it adds a back face and a finger object and turns the card face down; SelectCard
 * later tweens it face up, after which EndCardFlipRotate cleans up and calls the stored callback.
 * Overlay layers are toggled through SetState and small setters, and UpdateExp drives a
 * level-by-level exp bar animation with coroutines and sound counters shared across frames.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class MBCardFrame : MonoBehaviour
{
    public long id;
    public GameObject layerUnTouchable;					// 검은 화면
    public GameObject layerMainSelection;				// 선택 테두리
    public GameObject layerSubSelection;				// 서브 테두리
    public GameObject layerUsing;						// 반투명
    public GameObject layerNewTag;						// 신규 태그
    public GameObject layerLevelUpTag;					// 레벨업 태그
    public GameObject layerMatchedNation;				// 맞춤 국가 태그
    public GameObject layerEmptyCard;					// 빈카드 이미지
    public GameObject layerExpUpIcon;					// 경험치 증가 아이콘
    
    // 스마트 UI 바인더
    private MBUIBinder card_binder = null;
    public bool isLargeFrame = true;                    // 큰 사이즈의 카드 프레임인지
    private GameObject m_levelupObj;                    // 레벨업 오브젝트 인스턴스화 한 것을 담은 오브젝트
    /// <summary>
    /// Level-up completion effect spawned by AnimateLevelUp; Init destroys it together with
    /// m_levelupObj.
    /// </summary>
    private GameObject m_expEff;

    // Binder slots of the card frame: the exp progress bar and the bar under it (the exp or
    // building parts preview).
    public enum PARTS
    {
        /// <summary>
        /// SetExpBar reads its progress bar from binder slot 10, the same number as EXP_PROGRESS.
        /// </summary>
        EXP_PROGRESS = 10,
        BUILDING_PARTS_PROGRESS = 17,
    }
    
    /// <summary>
    /// Root that receives the frame instance as its child, and whose Y rotation is driven for the
    /// pack-open flip. Awake reads a binder from it, so it must be assigned before the component
    /// wakes.
    /// </summary>
    [SerializeField] public GameObject objCard;						// 카드 이미지
    /// <summary>
    /// Maps a grade to one of the InfoFrame_Small prefabs and loads it under parent with its
    /// transform reset. NULL and MAX reuse the grade 1 prefab, and LV_2 through LV_10 each use the
    /// prefab with their own number. A grade that no case matches leaves the result null, so
    /// callers must check it. The method is static and touches none of this component's fields.
    /// </summary>
    public static GameObject LoadFrameSmallObj(MB_CARD_GRADE grade, GameObject parent = null)
    {
        GameObject frameSmallObj = null;
        switch (grade)
        {
            case MB_CARD_GRADE.NULL:
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.MAX:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_1", parent);
                break;
            case MB_CARD_GRADE.LV_2:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_2"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_3:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_3"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_4:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_4"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_5:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_5"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_6:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_6"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_7:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_7"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_8:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_8"
                    , parent);
                break; 
            case MB_CARD_GRADE.LV_9:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_9"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_10:
                frameSmallObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Small_10"
                    , parent);
                break;
        }
        return frameSmallObj;
    }
    /// <summary>
    /// Same mapping as LoadFrameSmallObj, but for the InfoFrame_Large prefabs: NULL, LV_1 and MAX
    /// load InfoFrame_Large_1, LV_n loads InfoFrame_Large_n, and an unmatched grade returns null.
    /// </summary>
    public static GameObject LoadFrameLargeObj(MB_CARD_GRADE grade, GameObject parent = null)
    {
        GameObject frameLargeObj = null;
        switch (grade)
        {
            case MB_CARD_GRADE.NULL:
            case MB_CARD_GRADE.LV_1:
            case MB_CARD_GRADE.MAX:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_1"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_2:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_2"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_3:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_3"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_4:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_4"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_5:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_5"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_6:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_6"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_7:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_7"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_8:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_8"
                                    , parent);
                break;
            case MB_CARD_GRADE.LV_9:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_9"
                    , parent);
                break;
            case MB_CARD_GRADE.LV_10:
                frameLargeObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "InfoFrame_Large_10"
                    , parent);
                break;
        }
        return frameLargeObj;
    }

    /// <summary>
    /// Looks up MBBDCardFrame on the current frame instance at each access, so it follows whatever
    /// frame SetCard or a character setter last created; it is null while no frame exists.
    /// SetNationMatched and VisiblePartsInfo use it to hand the work to the frame component when
    /// there is one.
    /// </summary>
    public MBBDCardFrame cardFrameBuilding
    {
        get
        {
            if (obj_bdCardFrame != null)
            {
                return obj_bdCardFrame.GetComponent<MBBDCardFrame>();
            }
            return null;
        }
    }
    /// <summary>
    /// Binder of the current frame instance, fetched on each access and null when no frame exists.
    /// It is distinct from card_binder, which Awake takes from objCard itself.
    /// </summary>
    public MBUIBinder binder
    {
        get
        {
            if (obj_bdCardFrame != null)
            {
                return obj_bdCardFrame.GetComponent<MBUIBinder>();
            }
            return null;
        }
    }
    /// <summary>
    /// Hides the untouchable, main selection, sub selection and matched nation layers so the frame
    /// starts in the look of CARDFRAME_STATE.NONE, the initial value of state. This matters because
    /// SetState returns early when asked for the state it already holds. The tag, using and
    /// empty-card layers are left as authored.
    /// </summary>
    void Awake()
    {
        if (layerUnTouchable != null)
        {
            layerUnTouchable.SetActive(false);
        }
        if (layerMainSelection != null)
        {
            layerMainSelection.SetActive(false);
        }
        if (layerSubSelection != null)
        {
            layerSubSelection.SetActive(false);
        }
        if (layerMatchedNation != null)
        {
            layerMatchedNation.SetActive(false);
        }

        // 스마트 UI 바인더
        card_binder = objCard.GetComponent<MBUIBinder>();
    }
    /// <summary>
    /// Shortcut used where the frame shows its X button. It passes isShowXBtn true, no pack
    /// opening, no callback, card image applied, no sort type and no total price. It forwards
    /// btnFunc, which SetCard attaches only if the X button has no click handlers yet.
    /// </summary>
    public void SetCard(MBInfoCard srcInfoCard, EventDelegate btnFunc)
    {
        SetCard(srcInfoCard, true, false, null, true,MB_DECK_SORT_TYPE.NULL, false, btnFunc);
    }
    /// <summary>
    /// Back face shown while the card is face down during a pack opening; SetCard creates it and
    /// EndCardFlipRotate destroys it.
    /// </summary>
    public GameObject obj_bdCardFrameBack = null;
    /// <summary>
    /// Extra object created next to the back face during a pack opening. It starts hidden, and
    /// UpdateFlipState hides it again whenever the front faces the viewer.
    /// </summary>
    public GameObject obj_bdCardFrameFinger = null;
    /// <summary>
    /// The frame instance shared by SetCard, SetCardCharacter, SetCardCharacterNew and
    /// SetCardCharacter3D. Each of them destroys it when the new data is not the same card and
    /// creates a replacement under objCard.
    /// </summary>
    public GameObject obj_bdCardFrame = null;
    /// <summary>
    /// Set by a pack-opening SetCard and cleared when SelectCard starts the flip tween; Update
    /// spins the card only while it is set.
    /// </summary>
    public bool m_isOpenPackEffect = false;
    public MBInfoCard currentCard = null;
    /// <summary>
    /// Frame templates. SetCard and the two 2D character setters instantiate entry 0. The entry at
    /// the grade's integer index is what SetCard passes as the optimized template and what
    /// SetCardCharacter3D instantiates.
    /// </summary>
    public GameObject[] optimizedFrames = null;
    public MBInfoCharacterData m_characterCardInfo = null;
    /// <summary>
    /// Callback given to SetCard; EndCardFlipRotate calls it with this frame once the flip ends.
    /// Every SetCard that gets past the frame checks replaces it, null included.
    /// </summary>
    private Action<MBCardFrame> m_CheckOpenCardPackState = null;
    /// <summary>
    /// Current overlay state; SetState compares against it and returns early on a repeated value.
    /// </summary>
    public CARDFRAME_STATE state = CARDFRAME_STATE.NONE;
    [HideInInspector]
    public GameObject buildingImageObject = null;
    public GameObject objCheckBoxSellOn = null;
    public GameObject objCheckBoxSellOff = null;
    public GameObject objButtonPowerUp = null;                  // 강화 가능?
    public GameObject objButtonLevelUp = null;
    public GameObject objButtonGradeUp = null;
    /// <summary>
    /// Counts UpdateExp calls on this frame since the last isNeedInit reset. It is compared with
    /// the static counters on MBCharacterInfoPopupUpdate to decide whether this frame plays the
    /// shared sound.
    /// </summary>
    private int m_SoundCnt = 0;
    /// <summary>
    /// Shows srcInfoCard in the frame in this order: action buttons and empty-card layer, reuse or
    /// replacement of the frame instance, then name and image through MBBDCardFrame or
    /// MBUtil.SetCardImg. After that come the X button wiring, the matched-nation layer and, if
    /// isOpenPack is set, the face-down setup. A null card hides the matched-nation layer and
    /// returns before the callback and pack flag are touched, so both keep their previous values.
    /// </summary>
    public void SetCard(MBInfoCard srcInfoCard, bool isShowXBtn = false, bool isOpenPack = false, Action<MBCardFrame> checkAction = null, bool applyCardImage = true, MB_DECK_SORT_TYPE sortType = MB_DECK_SORT_TYPE.NULL, bool applyTotalPrice = false, EventDelegate btnFunc = null)
    {
        if (objButtonPowerUp != null)
        {
			// The power-up button is visible only for a card that can level up or grade up; a null
			// card hides it.
			objButtonPowerUp.SetActive(srcInfoCard != null && (srcInfoCard.CanLevelUp() || srcInfoCard.CanGradeUp(true)));
        }
        if (objButtonLevelUp != null)
        {
            if (srcInfoCard != null)
            {
                // Resets the level-up button to full alpha, since HideLevelUpButton fades it out
                // by reversing its alpha tween.
                objButtonLevelUp.GetComponent<UIWidget>().alpha = 1f;
            }
            objButtonLevelUp.SetActive(srcInfoCard != null);
        }
        if (objButtonGradeUp != null)
        {
        }
        // The empty-card image shows only when there is no card.
        if (layerEmptyCard != null)
        {
            layerEmptyCard.SetActive(srcInfoCard == null);
        }

        // Decides whether the existing frame instance is kept for the new card or destroyed so a
        // fresh one is built.
        bool isSameCard = false;
        if (currentCard != null && srcInfoCard != null)
        {
            if (currentCard.m_i64InvenId == srcInfoCard.m_i64InvenId)
            {
                isSameCard = true;
            }
            isSameCard = true;
        }
        currentCard = srcInfoCard;
        
        if (!isSameCard && obj_bdCardFrame != null)
        {
            // Unparenting before Destroy removes the old frame from objCard's hierarchy at once.
            // Destroy itself only takes effect later in the frame, while the replacement is
            // parented under objCard right away.
            obj_bdCardFrame.transform.parent = null;
            Destroy(obj_bdCardFrame);
            obj_bdCardFrame = null;
        }
        if (srcInfoCard == null)
        {
            if (layerMatchedNation != null)
            {
                layerMatchedNation.SetActive(false);
            }
            return;
        }
        // A new instance is built from optimizedFrames[0] through GameObjectManager and placed at
        // objCard's origin with unit scale and no rotation. AdaptForMainmenu then strips and
        // relayers it.
        if (obj_bdCardFrame == null && optimizedFrames != null)
        {
            obj_bdCardFrame = GameObjectManager.Instance.CreateObject(optimizedFrames[0]);
            obj_bdCardFrame.transform.parent = objCard.transform;
            obj_bdCardFrame.transform.localPosition = Vector3.zero;
            obj_bdCardFrame.transform.localScale = Vector3.one;
            obj_bdCardFrame.transform.localRotation = Quaternion.identity;
            AdaptForMainmenu(obj_bdCardFrame, objCard.layer);
		}

        // Without templates no frame can be built. The card stays in currentCard, but nothing is
        // drawn and the remaining setup, including the pack-open setup, is skipped.
        if (obj_bdCardFrame == null)
        {
            return;
        }

        // 스마트 UI 바인더
        MBBDCardFrame cf = obj_bdCardFrame.GetComponent<MBBDCardFrame>();
        // Frames with MBBDCardFrame fill themselves, and the grade's integer value selects a
        // template from optimizedFrames. When the array is too short, or that template has no
        // MBBDCardFrame, the plain SetCardImage path runs instead. Frames without the component
        // fall back to MBUtil.SetCardImg.
        if( cf != null)
        {
            if (cf.labelName != null)
            {
                cf.labelName.text = srcInfoCard.GetCard().StrName;
            }
            if (optimizedFrames != null && optimizedFrames.Length > (int)srcInfoCard.grade)
            { // 메인메뉴에서만 쓰는 최적화 버전 프레임이 존재하는가?
                MBBDCardFrame o = optimizedFrames[(int)srcInfoCard.grade].GetComponent<MBBDCardFrame>();
                if (o != null)
                {
                    cf.SetCardImageOptimizeForMainMenu(srcInfoCard, isLargeFrame, isShowXBtn, o, applyCardImage, sortType, applyTotalPrice);
                }
                else
                {
                    cf.SetCardImage(srcInfoCard, isLargeFrame, isShowXBtn );
                }
            }
            else
            {
                cf.SetCardImage(srcInfoCard, isLargeFrame, isShowXBtn);
            }
        }
        else
        {
            MBUtil.SetCardImg(srcInfoCard, obj_bdCardFrame, isShowXBtn, 0, false, false, false);
        }

        // When the button in binder slot 15 already has click delegates, the first delegate's
        // first parameter is replaced with this frame's GameObject, so that delegate must already
        // carry at least one parameter. btnFunc is added only when the list is empty, so repeated
        // SetCard calls on the same frame do not stack handlers.
        if (isShowXBtn)
        {
            MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
            if( binder != null && binder.GetUI( 15 ) != null )
            {
                UIButton btn = binder.GetUI(15).GetComponent<UIButton>();
                if (btn != null)
                {
                    if (btn.onClick.Count > 0)
                    {
                        btn.onClick[0].parameters[0] = new EventDelegate.Parameter();
                        btn.onClick[0].parameters[0].expectedType = typeof(GameObject);
                        btn.onClick[0].parameters[0].obj = gameObject;
                    }
                    else
                    {
                        if (btnFunc != null)
                        {
                            EventDelegate.Add(btn.onClick, btnFunc);
                        }
                    }
                }
            }
        }
        // The matched-nation layer follows currentCard.isMatchedNation.
        if (currentCard != null)
        {
            if (layerMatchedNation != null)
            {
                layerMatchedNation.SetActive(currentCard.isMatchedNation);
            }
        }
        else
        {
            if (layerMatchedNation != null)
            {
                layerMatchedNation.SetActive(false);
            }
        }
        // Each SetCard that reaches this point replaces the callback and clears the pack flag, so
        // Update stops spinning an earlier pack card once a new card is set.
        m_CheckOpenCardPackState = checkAction;
        m_isOpenPackEffect = false;
        // Pack opening applies only to grades LV_5 to LV_10. Both branches create the back face
        // and a hidden finger under objCard and turn the card to Y 180, which UpdateFlipState
        // treats as face down. LV_5, LV_6, LV_9 and LV_10 then wait still, while Update spins LV_7
        // and LV_8 each frame; other grades show face up with no effect.
        if (isOpenPack)
        {
            if (currentCard.grade == MB_CARD_GRADE.LV_5 || currentCard.grade == MB_CARD_GRADE.LV_6 || currentCard.grade == MB_CARD_GRADE.LV_9 || currentCard.grade == MB_CARD_GRADE.LV_10)
            {
                m_isOpenPackEffect = true;
                // The back face is scaled to 1.04 on X and Y and rotated 180 degrees about Z; the
                // finger gets a fixed scale and offset and starts hidden.
                obj_bdCardFrameBack = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "Back", objCard);
                obj_bdCardFrameBack.transform.localScale = new Vector3(1.04f, 1.04f, 1f);
                obj_bdCardFrameBack.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                obj_bdCardFrameFinger = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "finger", objCard);
                obj_bdCardFrameFinger.transform.localScale = new Vector3(700f, 700f, 1f);
                obj_bdCardFrameFinger.transform.localPosition = new Vector3(-48f, 0f, 0f);
                obj_bdCardFrameFinger.SetActive(false);	
                UpdateCardFlipRotate(180f);
            }
            else if (currentCard.grade == MB_CARD_GRADE.LV_7 || currentCard.grade == MB_CARD_GRADE.LV_8)
            {
                m_isOpenPackEffect = true;
                obj_bdCardFrameBack = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "Back", objCard);
                obj_bdCardFrameBack.transform.localScale = new Vector3(1.04f, 1.04f, 1f);
                obj_bdCardFrameBack.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                obj_bdCardFrameFinger = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "finger", objCard);
                obj_bdCardFrameFinger.transform.localScale = new Vector3(700f, 700f, 1f);
                obj_bdCardFrameFinger.transform.localPosition = new Vector3(-48f, 0f, 0f);
                obj_bdCardFrameFinger.SetActive(false);	
                UpdateCardFlipRotate(180f);
            }
        }
    }

    // 카드 셀랙트 창에서 +버튼 보이고 안보이고 처리
    public void SetAtctiveBT_X(bool active)
    {
        // Toggles binder slot 15 of the current frame, the object whose button SetCard wires for
        // the X button; nothing happens when there is no frame or no slot.
        if (binder != null && binder.GetUI(15) != null)
        {
            binder.GetUI( 15 ).SetActive( active );
        }
    }

    /// <summary>
    /// True while the card waits face down for a pack opening, or while any iTween runs on this
    /// GameObject, which covers the flip started by SelectCard until it completes.
    /// </summary>
    public bool IsOpenPackEffect()
    {
        if (m_isOpenPackEffect)
        {
            return true;
        }
        if (iTween.Count(gameObject) != 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Spins LV_7 and LV_8 cards during a pack opening by lowering the Y angle by 2000 degrees per
    /// second. At 60 frames per second that is about 33 degrees a frame, so the front and back
    /// alternate several times a second until SelectCard clears m_isOpenPackEffect.
    /// </summary>
    void Update()
    {
        if (!m_isOpenPackEffect)
        {
            return;
        }
        if(currentCard != null)
        {
            if (currentCard.grade == MB_CARD_GRADE.LV_7 || currentCard.grade == MB_CARD_GRADE.LV_8)
            {
                UpdateCardFlipRotate(objCard.transform.localRotation.eulerAngles.y - Time.deltaTime * 2000f);
            }
        }
    }

    /// <summary>
    /// Applies a pure Y rotation to objCard and immediately updates which face is visible. It is
    /// also the onupdate target of the SelectCard tween, which passes the tweened angle.
    /// </summary>
    void UpdateCardFlipRotate(float fValue)
    {
        objCard.transform.localRotation = Quaternion.Euler(0f, fValue, 0f);
        UpdateFlipState();
    }

    /// <summary>
    /// Angles from 90 to 270 degrees inclusive count as face down: the frame is hidden and the back
    /// is shown. For example, 180 shows the back, while 45 or 300 show the front and also hide the
    /// finger. Relies on obj_bdCardFrameBack and obj_bdCardFrameFinger, which the pack-opening
    /// branch of SetCard creates.
    /// </summary>
    void UpdateFlipState()
    {
        if (objCard.transform.localRotation.eulerAngles.y >= 90f && objCard.transform.localRotation.eulerAngles.y <= 270f)
        {
            obj_bdCardFrame.SetActive(false);
            obj_bdCardFrameBack.SetActive(true);
        }
        else
        {
            obj_bdCardFrame.SetActive(true);
            obj_bdCardFrameBack.SetActive(false);
            obj_bdCardFrameFinger.SetActive(false);
        }
    }

    /// <summary>
    /// The oncomplete target of the SelectCard tween. It activates a sibling named LVUPComplete if
    /// one exists, destroys the back face and finger at once, then notifies the callback stored by
    /// SetCard.
    /// </summary>
    void EndCardFlipRotate()
    {
        if (transform.parent != null)
        {
            // Transform.Find with a plain name searches only direct children of the parent, so
            // LVUPComplete must be a sibling of this frame.
            Transform levelup = transform.parent.Find("LVUPComplete");
            if (levelup != null)
            {
                levelup.gameObject.SetActive(true);
            }
        }
        MBUtil.DestroyImmediateObject(obj_bdCardFrameBack);
        MBUtil.DestroyImmediateObject(obj_bdCardFrameFinger);
        if (m_CheckOpenCardPackState != null)
        {
            m_CheckOpenCardPackState(this);
        }
    }

    /// <summary>
    /// With a back face present, this is the tap that reveals a pack card. It is ignored while any
    /// tween on this GameObject runs; otherwise it tweens the Y angle from its current value to 0
    /// in 0.1 s, clears m_isOpenPackEffect so Update stops spinning, and plays a sound. Without a
    /// back face it hides the finger and, when asked, opens the card info popup for currentCard.
    /// </summary>
    public void SelectCard(bool visibleBuildingInfoPopup = true)
    {
        if (obj_bdCardFrameBack != null)
        {
            if (iTween.Count(gameObject) != 0)
            {
                return;
            }
            float animTime = 0.1f;
            iTween.EaseType easeType = iTween.EaseType.easeInExpo;
            // LV_7 and LV_8 tween linearly from whatever angle the spin reached; the other grades
            // start at 180 and use easeInExpo.
            if (currentCard.grade == MB_CARD_GRADE.LV_7 || currentCard.grade == MB_CARD_GRADE.LV_8)
            {
                easeType = iTween.EaseType.linear;
            }
            // The tween calls UpdateCardFlipRotate with the angle at each step and
            // EndCardFlipRotate when done, both by method name, so renaming either method breaks
            // the flip.
            iTween.ValueTo(gameObject, iTween.Hash(new object[]
			{
				"from",
				objCard.transform.localRotation.eulerAngles.y,
				"to",
				0f,
				"easetype",
				easeType,
				"time",
				animTime,
				"onupdate",
				"UpdateCardFlipRotate",
				"oncomplete",
				"EndCardFlipRotate"
			}));
            m_isOpenPackEffect = false;
            MBSoundManager.Instance().PlayOneShot("card_slow");
        }
        else
        {
            if (obj_bdCardFrameFinger != null)
            {
                obj_bdCardFrameFinger.SetActive(false);
            }
            if (visibleBuildingInfoPopup)
            {
                MBCardInfoPopupAdded popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(currentCard);
                if (popup != null)
                {
                    popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
                }
            }
        }
    }
	
    /// <summary>
    /// Builds a 3D character frame. Unlike the other setters, it instantiates the template at the
    /// character grade's integer index and strips UIPanel and Rigidbody itself, without the layer
    /// change AdaptForMainmenu would make. The card counts as the same only when both inventory ids
    /// match, and MBCharacterCard3D on the instance, if present, receives the data.
    /// </summary>
    public void SetCardCharacter3D(MBInfoCharacterData characterCardInfo)
    {
        bool isSameCard = false;
        if (m_characterCardInfo != null && characterCardInfo != null)
        {
            if (m_characterCardInfo.m_i64InvenId == characterCardInfo.m_i64InvenId)
            {
                isSameCard = true;
            }
        }
        m_characterCardInfo = characterCardInfo;

        if (obj_bdCardFrame && !isSameCard)
        {            
            obj_bdCardFrame.transform.parent = null;
            Destroy(obj_bdCardFrame);
            obj_bdCardFrame = null;
        }
        if (obj_bdCardFrame == null && optimizedFrames != null)
        {
            if (characterCardInfo != null)
            {
                // When optimizedFrames is shorter than the grade's integer value requires, no
                // frame is created and the method returns below.
                if (optimizedFrames.Length > (int)characterCardInfo.GetCharacterData().m_eGrade)
                {
                    obj_bdCardFrame = Instantiate(optimizedFrames[(int)characterCardInfo.GetCharacterData().m_eGrade]);
                }
            }
            if (obj_bdCardFrame != null)
            {
                obj_bdCardFrame.transform.parent = objCard.transform;
                obj_bdCardFrame.transform.localPosition = Vector3.zero;
                obj_bdCardFrame.transform.localScale = Vector3.one;
                obj_bdCardFrame.transform.localRotation = Quaternion.identity;
                obj_bdCardFrame.gameObject.SetActive(true);
                UIPanel panel = obj_bdCardFrame.GetComponent<UIPanel>();
                if (panel != null)
                {
                    Destroy(panel);
                }
                if (obj_bdCardFrame.GetComponent<Rigidbody>() != null)
                {
                    Destroy(obj_bdCardFrame.GetComponent<Rigidbody>());
                }
            }
        }
        if (obj_bdCardFrame == null)
        {
            return;
        }

        // 3D 캐릭터 이미지 갱신
        MBCharacterCard3D characterFrame = obj_bdCardFrame.GetComponent<MBCharacterCard3D>();
        if (characterFrame == null)
        {
            return;
        }
        if (characterCardInfo == null)
        {
            characterFrame.gameObject.SetActive(false);
            return;
        }
        characterFrame.gameObject.SetActive(true);
        characterFrame.SetCardInfo(characterCardInfo);
    }

    /// <summary>
    /// 2D character frame with an optional uniform scale for the new instance; for example, scale
    /// 0.8 gives localScale (0.8, 0.8, 0.8). It instantiates optimizedFrames[0] directly, so
    /// templates are required whenever a character is given. It fills the frame through
    /// MBUtil.SetCharacterSmallImgNew. A null character returns after any existing frame is
    /// destroyed.
    /// </summary>
    public void SetCardCharacterNew(MBInfoCharacterData characterCardInfo, float scale = 1)
    {
        bool isSameCard = false;
        if (m_characterCardInfo != null && characterCardInfo != null)
        {
            if (m_characterCardInfo.m_i64InvenId == characterCardInfo.m_i64InvenId)
            {
                isSameCard = true;
            }
            isSameCard = true;
        }
        m_characterCardInfo = characterCardInfo;

        if (!isSameCard && obj_bdCardFrame != null)
        {
            obj_bdCardFrame.transform.parent = null;
            Destroy(obj_bdCardFrame);
            obj_bdCardFrame = null;
        }

        if (characterCardInfo == null)
        {
            return;
        }
        if (obj_bdCardFrame == null)
        {
            obj_bdCardFrame = Instantiate(optimizedFrames[0]);
            obj_bdCardFrame.transform.parent = objCard.transform;
            obj_bdCardFrame.transform.localPosition = Vector3.zero;
            obj_bdCardFrame.transform.localScale = Vector3.one * scale;
            obj_bdCardFrame.transform.localRotation = Quaternion.identity;

            AdaptForMainmenu(obj_bdCardFrame, objCard.layer);
        }
        
        MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        if (binder != null)
        {
            MBUtil.SetCharacterSmallImgNew(binder, characterCardInfo, true);
        }
    }
    /// <summary>
    /// Same flow as SetCardCharacterNew at unit scale, filling the frame through
    /// MBUtil.SetCharacterSmallImg instead.
    /// </summary>
    public void SetCardCharacter(MBInfoCharacterData characterCardInfo)
    {
        bool isSameCard = false;
        if (m_characterCardInfo != null && characterCardInfo != null)
        {
            if (m_characterCardInfo.m_i64InvenId == characterCardInfo.m_i64InvenId)
            {
                isSameCard = true;
            }
            isSameCard = true;
        }
        m_characterCardInfo = characterCardInfo;
        
        if (!isSameCard && obj_bdCardFrame != null)
        {
            obj_bdCardFrame.transform.parent = null;
            Destroy(obj_bdCardFrame);
            obj_bdCardFrame = null;
        }
        
        if (characterCardInfo == null)
        {
            return;
        }
        if (obj_bdCardFrame == null)
        {
            obj_bdCardFrame = Instantiate(optimizedFrames[0]);
            obj_bdCardFrame.transform.parent = objCard.transform;
            obj_bdCardFrame.transform.localPosition = Vector3.zero;
            obj_bdCardFrame.transform.localScale = Vector3.one;
            obj_bdCardFrame.transform.localRotation = Quaternion.identity;

			AdaptForMainmenu(obj_bdCardFrame, objCard.layer);
		}
		
		MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        if (binder != null)
        {
            MBUtil.SetCharacterSmallImg(binder, characterCardInfo, true);
        }
    }

	/// <summary>
	/// Prepares a freshly created frame by removing its Rigidbody as well as the UIPanel. It then
	/// sets the layer of the frame and all its children to the given layer, which every call site
	/// passes as objCard's layer, and activates it.
	/// </summary>
	private void AdaptForMainmenu(GameObject cardFrame, int layer)
	{
		// 카드 카메라가 Mask에 의해 짤려서 강제로 UIPanel을 없애버림
		UIPanel panel = cardFrame.GetComponent<UIPanel>();
		if (panel != null)
		{
			Destroy(panel);
		}
		if (cardFrame.GetComponent<Rigidbody>() != null)
		{
			Destroy(cardFrame.GetComponent<Rigidbody>());
		}
		MBUtil.SetLayerIncludeChild(cardFrame.gameObject, layer);
		cardFrame.gameObject.SetActive(true);
	}
	
    /// <summary>
    /// Shows or hides layerUsing; SetBackFrame forwards here, so both names control the same
    /// overlay.
    /// </summary>
    public void SetSubFrame(bool val = false)
    {
        if (layerUsing != null)
        {
            layerUsing.SetActive(val);
        }
    }
    public void SetBackFrame(bool val)
    {
        SetSubFrame(val);
    }
    public void SetNewTag(bool val)
    {
        if (layerNewTag != null)
        {
            layerNewTag.SetActive(val);
        }
    }
    public void SetLVUPTag(bool val)
    {
        if (layerLevelUpTag != null)
        {
            layerLevelUpTag.SetActive(val);
        }
    }
    /// <summary>
    /// True maps to UNTOUCH and false to NONE, so calling it with false also clears any main or sub
    /// selection.
    /// </summary>
    public void SetUnTouchable(bool val)
    {
        if (val)
        {
            SetState(CARDFRAME_STATE.UNTOUCH);
        }
        else
        {
            SetState(CARDFRAME_STATE.NONE);    
        }
    }
    /// <summary>
    /// Each handled state sets all three overlay layers explicitly, so switching never leaves an
    /// earlier overlay visible. SUB, SUB_SELECT and ELEMENT all show the sub-selection layer and
    /// differ only in its first two children, which are touched only when it has at least two. SUB
    /// hides both children, SUB_SELECT shows child 0, and ELEMENT shows child 1. A repeat of the
    /// current state returns before any layer is touched.
    /// </summary>
    public void SetState(CARDFRAME_STATE val)
    {
        if (state == val)
        {
            return;
        }
        state = val;
        switch(val)
        {
            case CARDFRAME_STATE.NONE:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(false);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(false);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(false);
                    }
                }
                break;
            case CARDFRAME_STATE.UNTOUCH:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(true);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(false);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(false);
                    }
                }
                break;
            case CARDFRAME_STATE.MAIN:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(false);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(true);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(false);
                    }
                }
                break;
            case CARDFRAME_STATE.SUB:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(false);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(false);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);
                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(false);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                }
                break;
            case CARDFRAME_STATE.SUB_SELECT:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(false);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(false);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);
                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(true);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(false);
                        }
                    }
                }
                break;
            case CARDFRAME_STATE.ELEMENT:
                {
                    if (layerUnTouchable != null)
                    {
                        layerUnTouchable.SetActive(false);
                    }
                    if (layerMainSelection != null)
                    {
                        layerMainSelection.SetActive(false);
                    }
                    if (layerSubSelection != null)
                    {
                        layerSubSelection.SetActive(true);
                        if (layerSubSelection.transform.childCount > 1)
                        {
                            layerSubSelection.transform.GetChild(0).gameObject.SetActive(false);
                            layerSubSelection.transform.GetChild(1).gameObject.SetActive(true);
                        }
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Reloads the card texture by the card's image name into the frame's MBBDCardFrame texture. It
    /// needs a card with card data and a frame instance, and does nothing for frames without that
    /// component or texture.
    /// </summary>
    public void UpdateCardImage()
    {
        if (currentCard == null)
        {
            return;
        }
        if (currentCard.GetCard() == null)
        {
            return;
        }
        if (obj_bdCardFrame == null)
        {
            return;
        }
        MBBDCardFrame cf = obj_bdCardFrame.GetComponent<MBBDCardFrame>();
        if (cf != null && cf.texImage != null)
        {
            MBUtil.LoadCardImgTextureBundleOrPath(cf.texImage, currentCard.GetCard().StrCardImgName, string.Empty);
        }
    }
    /// <summary>
    /// Resets binder slot 9 to unit scale, then restarts its scale tween when the card's nation
    /// matches and disables the tween otherwise. Requires obj_bdCardFrame to exist whenever
    /// currentCard is set.
    /// </summary>
    public void TweenScaleNationImage()
    {
        if (currentCard == null)
        {
            return;
        }
        MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        if (binder == null)
        {
            return;
        }
        if (binder.GetUI(9) == null)
        {
            return;
        }
        GameObject nation = binder.GetUI(9);
        nation.transform.localScale = Vector3.one;
        MBTweenScale tweenScale = nation.GetComponent<MBTweenScale>();
        if (tweenScale != null)
        {
            if (currentCard.isMatchedNation)
            {
                tweenScale.enabled = true;
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }
            else
            {
                tweenScale.enabled = false;
            }
        }
    }
    /// <summary>
    /// Acts only while the matched-nation layer is already active. Showing restarts the first
    /// TweenAlpha in group 0, and only for a matched card; hiding restarts the first TweenAlpha in
    /// group 1 regardless of the card.
    /// </summary>
    public void ShowLayerMatchedNation(bool value)
    {
        if (layerMatchedNation == null)
        {
            return;
        }
        if (!layerMatchedNation.activeSelf)
        {
            return;
        }
        if (value)
        {
            if (currentCard != null)
            {
                if (currentCard.isMatchedNation)
                {
                    TweenAlpha[] alphas = layerMatchedNation.GetComponents<TweenAlpha>();
                    for (int i = 0; i < alphas.Length; i++)
                    {
                        if (alphas[i].tweenGroup == 0)
                        {
                            alphas[i].ResetToBeginning();
                            alphas[i].PlayForward();
                            break;
                        }
                    }
                }
            }
        }
        else            
        {
            TweenAlpha[] alphas = layerMatchedNation.GetComponents<TweenAlpha>();
            for (int i = 0; i < alphas.Length; i++)
            {
                if (alphas[i].tweenGroup == 1)
                {
                    alphas[i].ResetToBeginning();
                    alphas[i].PlayForward();
                    break;
                }
            }
        }
    }
    /// <summary>
    /// Opens the card info popup for cardInfo with the level-up and new tags cleared and no button
    /// preselected; null does nothing.
    /// </summary>
    public void OpenBuildingCardInfo(MBInfoCard cardInfo)
    {
        if (cardInfo == null)
        {
            return;
        }
        MBCardInfoPopupAdded popup = MBUIStateManager.Instance.PushCardInfoPopupAdded(cardInfo);
        if (popup != null)
        {
            popup.SetLevelUpTag(false, true);
            popup.SetNewTag(false);
            popup.SelectBtn(MBCardInfoPopupAdded.TYPE_BUTTON.none);
        }
    }
    /// <summary>
    /// Accepts a GameObject, the parameter type SetCard sets on the X button's click delegate, and
    /// opens the info popup for that object's currentCard. Objects without MBCardFrame are ignored.
    /// </summary>
    public void OnOpenBuildingCardInfo(GameObject obj)
    {        
        MBCardFrame card = obj.GetComponent<MBCardFrame>();
        if (card == null)
        {
            return;
        }
        OpenBuildingCardInfo(card.currentCard);
    }

    /// <summary>
    /// A frame with MBBDCardFrame handles this itself. Otherwise grayscale is turned on for an
    /// unmatched nation (value false) and off for a match, on slots 1 and 9 and on every sprite
    /// under each active child of slot 18. The image in slot 6 swaps between the matched and
    /// unmatched shaders from the building config. Widgets without a main texture are skipped.
    /// </summary>
    public void SetNationMatched(bool value)
    {
        if (cardFrameBuilding != null)
        {
            cardFrameBuilding.SetNationMatched(value);
            return;
        }
        if (obj_bdCardFrame == null)
        {
            return;
        }
        MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        if (binder == null)
        {
            return;
        }
        // GRADE_BG
        if (binder.GetUI(1) != null)
        {
            UISprite spriteGradeBg = binder.GetUI(1).GetComponent<UISprite>();
            if (spriteGradeBg != null && spriteGradeBg.mainTexture != null)
            {
                spriteGradeBg.GrayScale(!value);
            }
        }
        if (binder.GetUI(6) != null)
        {
            UITexture imageCard = binder.GetUI(6).GetComponent<UITexture>();
            if (imageCard != null && imageCard.mainTexture != null)
            {
                if (value)
                {
                    imageCard.shader = MBGlobal.Instance().config.configBuilding.shaderNationMatched;
                }
                else
                {
                    imageCard.shader = MBGlobal.Instance().config.configBuilding.shaderNationUnmatched;
                }
            }
        }
        if (binder.GetUI(9) != null)
        {
            UISprite spriteNation = binder.GetUI(9).GetComponent<UISprite>();
            if (spriteNation != null && spriteNation.mainTexture != null)
            {
                spriteNation.GrayScale(!value);
            }
        }
        if (binder.GetUI(18) != null)
        {
            Transform trans = binder.GetUI(18).transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                if (trans.GetChild(i).gameObject.activeSelf)
                {
                    UISprite[] sprites = trans.GetChild(i).GetComponentsInChildren<UISprite>();
                    if (sprites != null)
                    {
                        for (int j = 0; j < sprites.Length; j++)
                        {
                            if (sprites[j] != null)
                            {
                                sprites[j].GrayScale(!value);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Fades out a visible power-up button by setting its MBTweenAlpha factor to 1 and playing it
    /// backwards, so the button needs that component. A hidden button is left alone.
    /// </summary>
    public void HidePowerUpButton()
    {
        if (objButtonPowerUp != null)
        {
            if (objButtonPowerUp.activeSelf)
            {
                MBTweenAlpha tween = objButtonPowerUp.GetComponent<MBTweenAlpha>();
                tween.tweenFactor = 1f;
                tween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Same fade as HidePowerUpButton for the level-up button; SetCard restores its alpha to 1 for
    /// the next card.
    /// </summary>
    public void HideLevelUpButton()
    {
        if (objButtonLevelUp != null)
        {
            if (objButtonLevelUp.activeSelf)
            {
                MBTweenAlpha tween = objButtonLevelUp.GetComponent<MBTweenAlpha>();
                tween.tweenFactor = 1f;
                tween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Same fade for the grade-up button.
    /// </summary>
    public void HideGradeUpButton()
    {
        if (objButtonGradeUp != null)
        {
            if (objButtonGradeUp.activeSelf)
            {
                MBTweenAlpha tween = objButtonGradeUp.GetComponent<MBTweenAlpha>();
                tween.tweenFactor = 1f;
                tween.PlayReverse();
            }
        }
    }

    /// <summary>
    /// Delegates to MBBDCardFrame when the frame has one. Otherwise it toggles the parent of the
    /// label in binder slot 19, which requires a frame instance with a binder.
    /// </summary>
    public void VisiblePartsInfo(bool value)
    {
        if (cardFrameBuilding != null)
        {
            cardFrameBuilding.VisiblePartsInfo(value);
        }
        else
        {
            MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
            UILabel classIconBg = binder.GetUI<UILabel>(19);
            if (classIconBg != null)
            {
                classIconBg.transform.parent.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Creates the exp-up icon under this object on the first show and keeps it in layerExpUpIcon,
    /// so later calls only toggle it. Hiding before any creation does nothing.
    /// </summary>
    public void VisibleExpUpIcon(bool value)
    {
        if (value)
        {
            if (layerExpUpIcon == null)
            { // 처음 생성이면 경험치 증가 아이콘 생성
                layerExpUpIcon = MBUtil.LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "sale12", gameObject, false, true, true, 1);
            }
            if (layerExpUpIcon != null)
            {
                layerExpUpIcon.SetActive(true);
            }
        }
        else
        {
            if (layerExpUpIcon != null)
            { // 비활성화
                layerExpUpIcon.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Animates the exp bar from data's earlier level and exp to its final level and exp, one level
    /// at a time. Both exp values are made relative by subtracting GetExp at the earlier level:
    /// with GetExp(3) = 100, ExLv = Lv = 3, ExExp = 130 and Exp = 180, the bar runs from 30 to 80
    /// out of GetExpToNext(3). When the levels differ, the bar fills to GetExpToNext(ExLv), and the
    /// callback plays the level-up effects and recurses with the next level.
    /// </summary>
    public void UpdateExp(MBCharacterInfoPopupUpdate.ExData data, bool isNeedInit = false)
    {
        MBInfoCard card = MBUserInfo.Instance.GetCardInfoByInvenId(data.InvenID);
        MBCard cData = MBCard.GetCardById(card.m_nId);
        int startExp = data.ExExp - cData.GetExpData().GetExp(data.ExLv);
        int endExp = data.Exp - cData.GetExpData().GetExp(data.ExLv);
        // isNeedInit starts a new sequence by zeroing only this frame's counter; the static
        // counters on MBCharacterInfoPopupUpdate are not reset here.
        if (isNeedInit)
        {
            m_SoundCnt = 0;
        }
        // The static counter is shared by all frames, so only the first frame to reach a given
        // step plays the XP sound. If it is 0 and two frames update together, neither plays on the
        // first call (0 is not greater than 0). On the second call the first frame plays and
        // raises the counter to 1, and the other frame's 1 no longer exceeds it.
        if (m_SoundCnt > MBCharacterInfoPopupUpdate.curXPSoundCnt)
        {
            MBCharacterInfoPopupUpdate.curXPSoundCnt = m_SoundCnt;
            MBSoundManager.Instance().PlayOneShot("levelup_card_XP");
        }
        if (data.ExLv == data.Lv)
        {
            StartCoroutine(AnimateGauge(data.InvenID, startExp, endExp, cData.GetExpData().GetExpToNext(data.Lv)));
        }
        else
        {
            int maxExp = cData.GetExpData().GetExpToNext(data.ExLv);
            // Next step of the recursion: it passes ExLv + 1 and GetExp(ExLv + 1) with the
            // unchanged target Lv and Exp, so each completed level moves the starting point up by
            // one until the levels meet.
            MBCharacterInfoPopupUpdate.ExData newData = new MBCharacterInfoPopupUpdate.ExData(data.InvenID,
                data.ExLv + 1, cData.GetExpData().GetExp(data.ExLv + 1), data.Lv, data.Exp, false);
            StartCoroutine(AnimateGauge(data.InvenID, startExp, maxExp, maxExp, () =>
            {
                if (m_SoundCnt > MBCharacterInfoPopupUpdate.curLvUpSoundCnt)
                {
                    MBCharacterInfoPopupUpdate.curLvUpSoundCnt = m_SoundCnt;
                    MBSoundManager.Instance().PlayOneShot("levelup_card");
                }
                // The level-up labels receive the next level and the price GetPriceValue gives for
                // that level.
                StartCoroutine(AnimateLevelUp(data.ExLv + 1, (int)card.GetPriceValue(cData, data.ExLv + 1)));
                UpdateExp(newData);
            }));
        }
        // Counted after the checks, so the first call after a reset compares 0 against the shared
        // counters.
        m_SoundCnt++;
    }

    /// <summary>
    /// Destroys the level-up effect and level-up object at once so a reused frame starts without
    /// them.
    /// </summary>
    public void Init()
    {
        DestroyImmediate(m_expEff);
        DestroyImmediate(m_levelupObj);
    }

    /// <summary>
    /// Spawns the completion effect and waits 0.3 s. It then creates the LevelUP object only if
    /// none exists yet, and writes the level and price labels through SetInfo.
    /// </summary>
    private IEnumerator AnimateLevelUp(int lv, int price)
    {
        m_expEff = MBUtil.LoadPrefabInitTransform(MBResConst.UI_COMMON_PATH + "LVUPComplete", gameObject);
        yield return new WaitForSeconds(0.3f);
        if (m_levelupObj == null)
        {
            m_levelupObj = MBUtil.LoadPrefabInitTransform(MBResConst.IN_GAME_PREFAB_PATH + "LevelUP", gameObject);
        }
        SetInfo(lv, price);
    }

    /// <summary>
    /// Moves the bar from startExp to endExp in about 0.5 s, whatever the distance, because each
    /// frame adds deltaTime times the range divided by 0.5. For 30 to 80 that is 100 per second,
    /// about 1.7 per frame at 60 fps, or roughly 30 frames. The value is clamped to endExp, the
    /// loop ends when it equals endExp, and only then does the callback run.
    /// </summary>
    private IEnumerator AnimateGauge(long id, float startExp, float endExp, float max, Action callback = null)
    {
        float value = startExp;
        while (true)
        {
            yield return null;

            float addValue = Time.deltaTime * (endExp - startExp) / 0.5f;
            value += addValue;
            SetExpBar(value, max);
            if (value > endExp)
            {
                value = endExp;
            }

            if (value == endExp)
            {
                break;
            }
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The label in slot 4 shows lv + 1, so SetInfo(5, price) writes 6. The label in slot 13 shows
    /// the price formatted by MBUtil.GetMoneyStringTwoLayer. Needs a frame instance whose binder
    /// has both labels.
    /// </summary>
    public void SetInfo(int lv, int price)
    {
        MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        UILabel lbCurLv = binder.GetUI<UILabel>(4);
        UILabel preLbCurLv = lbCurLv.gameObject.transform.GetComponent<UILabel>();
        preLbCurLv.text = (lv + 1).ToString();

        UILabel lbCradeUpInitGold = binder.GetUI<UILabel>(13);
        UILabel preLbInitGold = lbCradeUpInitGold.gameObject.transform.GetComponent<UILabel>();
        preLbInitGold.text = MBUtil.GetMoneyStringTwoLayer(price, false);
    }

    /// <summary>
    /// Writes exp / max, clamped to 0..1, into the progress bar in slot 10 and hides the bar when
    /// the ratio is exactly 0. For example, 80 of 200 gives 0.4, 250 of 200 gives 1, and 0 of 200
    /// hides the bar.
    /// </summary>
    public void SetExpBar(float exp, float max)
    {
        MBUIBinder binder = obj_bdCardFrame.GetComponent<MBUIBinder>();
        MBProgressBar progressBar = binder.GetUI<MBProgressBar>(10);
        progressBar.value = Mathf.Max(0, Mathf.Min(1, exp / max));
        progressBar.gameObject.SetActive(progressBar.value != 0);
    }
}
