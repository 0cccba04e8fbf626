/// <summary>
/// MBUIBuildingInfoPopup.cs
/// 건설 화면에서 건물 정보 및 랜드마크 장착, 강화,
/// 강화재료팝업과 획득경로팝업을 띄워주는 기능을 구현한 클래스.
/// </summary>

using UnityEngine;
using System.Collections;
using SimpleJSON;
using System;
using System.Collections.Generic;
using DataRow = System.Collections.Generic.Dictionary<string, object>;
using DataTable = System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>>;

/// <summary>
/// Popup that shows one landmark card with its current, next and fully upgraded stats, and drives
/// gold level-up, mixing it into a deck slot card, swapping it with a slot card, and shortcuts to
/// where it can be obtained. A caller picks an OpenOn* method, which starts the open tween and
/// calls SetData. SetData chooses the button layout and starts the tutorial coroutine. Each network
/// request sets one of three busy flags that IsHTTPWaiting checks. Close hands destruction to the
/// UpdateClose coroutine.
/// </summary>
public class MBUIBuildingInfoPopup : MonoBehaviour
{

    /// <summary>
    /// Resource path of the popup prefab, built from the shared popup folder prefix.
    /// </summary>
    public static string PathName = MBResConst.UI_POPUP_PATH + "Popup_Upgrade_181022";

    /// <summary>
    /// Button layouts applied by EnableChangeButton. SetData picks one from ownership, deck state,
    /// fully maxed state and the result of _isMix.
    /// </summary>
    public enum eButtonState
    {
        eNone,
        eUpgrade,
        eChange,
        eChangeAndMix,
        eChangeAndUpgrade
    }

    /// <summary>
    /// Write-only. UpdateClose invokes the stored action just before the popup destroys itself,
    /// after any inventory refresh has finished.
    /// </summary>
    public System.Action CloseCallback
    {
        set { m_closeCallback = value; }
    }

    // 기본 UI 객체
    private GameObject m_objController = null;
    private MBCardFrame2 m_cardFrame = null;
    private MBInfoCard m_infoCard = null;
    /// <summary>
    /// Gold snapshot taken in LinkObjects. LateUpdate compares it with the live gold every frame
    /// and re-runs SetData on any change, so the price colour and button state follow gold spent or
    /// gained elsewhere.
    /// </summary>
    private int m_nUserGold = 0;
    /// <summary>
    /// Set only after a successful level-up. It makes UpdateClose request the building inventory
    /// again and update the land tab before the close callback runs.
    /// </summary>
    private bool m_bUpdateInfo = false;
    /// <summary>
    /// Exp still missing for the next level. SetData computes it only on branches where exp is
    /// short; OnClickedDisableLevelUp shows it. On other branches it keeps its previous value.
    /// </summary>
    private int m_nLessCardCount;

    /// <summary>
    /// Mirrors SetData's isGrayScale argument. True means the card is not owned, which selects the
    /// upgrade-only layout and the not-owned tutorial.
    /// </summary>
    private bool m_isGrayScal = true;
    /// <summary>
    /// Read by _isMix inside SetData. OpenOnCardDeck sets it true and the other open methods set it
    /// false. Most of them assign it after calling SetData, so their first SetData pass sees the
    /// earlier value (initially true). Only later refreshes see the new value.
    /// </summary>
    private bool m_isOpenFromInvenPopup = true;
    /// <summary>
    /// Last isGetPath passed to SetData. OnClickedInfoTab reuses it to rebuild the same layout.
    /// </summary>
    private bool m_isGetPath = true;
    /// <summary>
    /// True while the selection popup is in material-mix mode and false in landmark-change mode. It
    /// decides the popup title, which confirm button _InitCheck and SetSelectCard show, and whether
    /// candidates are validated as materials.
    /// </summary>
    private bool m_isMixPopup = true;

    /// <summary>
    /// Busy flags for the change, mix and level-up requests. Each is set just before its request
    /// starts and cleared in its response path; on a successful mix it is cleared only after the
    /// exp animation ends. While any one is set, IsHTTPWaiting blocks all three actions.
    /// </summary>
    private bool isOverlapTouchInChange = false;
    private bool isOverlapTouchInCardMix = false;
    private bool isOverlapTouchInLevelUp = false;
    /// <summary>
    /// True while any of the three requests is still pending. The level-up, mix and change handlers
    /// return early on true, so repeated taps cannot send a second request.
    /// </summary>
    public bool IsHTTPWaiting()
    {
        return isOverlapTouchInChange || isOverlapTouchInCardMix || isOverlapTouchInLevelUp;
    }

    private Transform m_root = null;
    /// <summary>
    /// Tweener started by the last AnimateOpen call. OpenTutorial polls its finished flag so
    /// tutorial balloons appear only after the opening animation ends.
    /// </summary>
    private UITweener m_tweener = null;
    /// <summary>
    /// Level-up or grade-up effect object returned by the card frame. It is destroyed before a new
    /// one is created and when the popup is disabled.
    /// </summary>
    private GameObject m_levelupEff = null;
    /// <summary>
    /// Buff FX instance created by BuffEffect. Each call replaces it, and BuffDestory removes it.
    /// </summary>
    private GameObject m_objBuff = null;
    /// <summary>
    /// Frame the popup was opened from. On close its new tag is removed. After a level-up it is
    /// refreshed, but only when m_listOrginCard is null, since LevelUpResult prefers the list.
    /// </summary>
    private MBCardFrame2 m_origin = null;

    /// <summary>
    /// Result frames refreshed together after a level-up. It keeps the last non-null list passed to
    /// OpenOnResultScene or OpenOnGoldLabelCollection.
    /// </summary>
    private List<FMResultCardFrame> m_listOrginCard = null;
    /// <summary>
    /// Deck whose first three building slots serve as candidates in the selection popup and as
    /// targets in _isMix. Only OpenOnCardDeck sets it. When it is null, the selection popup builds
    /// candidates from the user's card list instead.
    /// </summary>
    private MBUIBuildingDeck2 m_buildingDeck = null;
    /// <summary>
    /// Offset passed to SetData. After a level-up, LevelUpResult hands it to the main frame's
    /// ticker. SetData calls that omit the argument reset it to 0.
    /// </summary>
    private float m_newPosY = 0.0f;
    private System.Action m_closeCallback = null;

    /// <summary>
    /// Three candidate frames of the selection popup. They are created on first open under their
    /// parent objects and reused. m_SelectCard points at the checked one, or is null.
    /// </summary>
    private MBCardFrame2 m_SelectCard_1 = null;
    private MBCardFrame2 m_SelectCard_2 = null;
    private MBCardFrame2 m_SelectCard_3 = null;
    private MBCardFrame2 m_SelectCard = null;
    public GameObject UpGradeBtnEffectObj;
    public GameObject GetPathTitleObj;
    /// <summary>
    /// Shows or hides the highlight effect on the upgrade button. LinkObjects hides it at start,
    /// and a successful level-up hides it again.
    /// </summary>
    public void SetUpgradeEffectView(bool bVisible)
    {
        UpGradeBtnEffectObj.SetActive(bVisible);
    }

    /// <summary>
    /// Links the child objects, then pushes this popup's panels above the pack-opening popup when
    /// that popup is loaded.
    /// </summary>
    private void Awake()
    {
        LinkObjects();

        // 카드 획득 팝업이 있다면, 뎁스를 더해준다.
        string popName = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
        FMOpenLandMarkPackPopup packPopup = MBUIStateManager.Instance.GetLoadedPopup(popName) as FMOpenLandMarkPackPopup;
        if (packPopup != null)
        {
            UIPanel[] p_list = this.gameObject.GetComponentsInChildren<UIPanel>();
            for (int i = 0; i < p_list.Length; i++)
            {
                // The pack popup's depth is added to every child panel, which keeps their relative
                // order while placing all of them above that popup. For example, child depths 1
                // and 2 over a pack depth of 50 become 51 and 52.
                p_list[i].depth += packPopup.GetComponent<UIPanel>().depth;
            }
        }
    }

    /// <summary>
    /// Finds Root, creates the large card frame under it, snapshots gold and hides the button
    /// effect. A non-null m_root marks that linking has happened, which is why OnEnable and SetData
    /// check it before calling here. SetData can run before the object is activated.
    /// </summary>
    private void LinkObjects()
    {
        m_root = this.transform.Find("Root");

        // cardFrame
        GameObject objCardFrame = MBUtil.LoadCardPrefab<MBCardFrame2>(m_root.gameObject);
        MBCardFrame2 cardFrame = objCardFrame.GetComponent<MBCardFrame2>();
        m_cardFrame = cardFrame;

        // Fixed placement of the large card frame inside Root: on the left side of the popup,
        // scaled to 65%.
        objCardFrame.transform.localPosition = new UnityEngine.Vector3(-402f, 90f, 0f);
        objCardFrame.transform.localScale = new UnityEngine.Vector3(0.65f, 0.65f, 1f);

        m_nUserGold = MBUserInfo.Instance.nGold.Val;

        UpGradeBtnEffectObj.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (m_root == null)
        {
            LinkObjects();
        }

        // Every showing starts with the refresh flag and all busy flags cleared, so a flag left
        // from an earlier showing cannot block requests.
        m_bUpdateInfo = false;
        isOverlapTouchInCardMix = false;
        isOverlapTouchInChange = false;
        isOverlapTouchInLevelUp = false;

        // Adjusts the top menu while this popup is shown. OnDisable calls it again with the fourth
        // argument false.
        MBTopInfomation.Instance.TopMenuControl(false, false, 0, true, false);
    }

    /// <summary>
    /// Removes the level-up effect and restores the top menu unless the shop is open. It re-shows
    /// the land tab's scroll view when the popup is not hosted inside a pack-opening popup.
    /// </summary>
    private void OnDisable()
    {
        if (m_levelupEff != null)
        {
            DestroyImmediate(m_levelupEff);
        }

        if (!MBShopPopup.IsOpenShop)
        {
            string popName = string.Format("{0}Popup_OpenPack", MBResConst.UI_POPUP_PATH);
            FMOpenLandMarkPackPopup packPopup = MBUIStateManager.Instance.GetLoadedPopup(popName) as FMOpenLandMarkPackPopup;
            // The two restore calls differ only in the second argument, which is true while a
            // pack-opening popup is still loaded.
            if (packPopup != null)
            {
                MBTopInfomation.Instance.TopMenuControl(false, true, 0, false, false);
            }
            else
            {
                MBTopInfomation.Instance.TopMenuControl(false, false, 0, false, false);
            }
        }

        Scene021CardDeck deck = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;

        // The scroll view is re-enabled and the background texture released only in the card-deck
        // scene with a land tab, and only when this popup is not a child of a pack-opening popup.
        if (null != deck && null != deck.m_landTab && this.gameObject.GetComponentInParent<FMOpenLandMarkPackPopup>() == null)
        {
            deck.m_landTab.m_scrollView.gameObject.SetActive(true);
            deck.m_landTab.DestroyBGTexture();
        }
    }

    /// <summary>
    /// Plays the open animation on Root. Type 0 slides down from y 1000 over 0.3 s, type 1 (the
    /// default) scales up from 0.3 over 0.2 s, and type 2 fades in over 0.2 s. It returns silently
    /// if Root is not linked. Any other type starts nothing and leaves m_tweener as it was.
    /// </summary>
    public void AnimateOpen(int animType = 1)
    {
        if (m_root == null)
        {
            return;
        }

        // Stops any iTween running on Root before the NGUI tweener plays, so the two do not drive
        // Root at the same time.
        iTween.Stop(m_root.gameObject);

        if (animType == 0)
        {
            // Root is put at the start position first, so the popup does not show at its final
            // spot before the slide begins.
            m_root.localPosition = new Vector3(0f, 1000f, 0f);

            TweenPosition tweenPos = m_root.gameObject.GetComponent<TweenPosition>();
            // A tweener added for the first time gets its range and duration here. On a later open
            // the existing tweener keeps those values and is rewound and replayed instead.
            if (tweenPos == null)
            {
                tweenPos = m_root.gameObject.AddComponent<TweenPosition>();
                tweenPos.from = new Vector3(0f, 1000f, 0f);
                tweenPos.to = new Vector3(0f, 0f, 0f);
                tweenPos.duration = 0.3f;
            }
            else
            {
                tweenPos.ResetToBeginning();
                tweenPos.PlayForward();
            }
            m_tweener = tweenPos;
        }
        else if (animType == 1)
        {
            TweenScale tweenScale = m_root.gameObject.GetComponent<TweenScale>();
            if (tweenScale == null)
            {
                tweenScale = m_root.gameObject.AddComponent<TweenScale>();
                tweenScale.from = new Vector3(0.3f, 0.3f, 0.5f);
                tweenScale.to = new Vector3(1f, 1f, 1f);
                tweenScale.duration = 0.2f;
            }
            else
            {
                tweenScale.ResetToBeginning();
                tweenScale.PlayForward();
            }
            m_tweener = tweenScale;
        }
        else if (animType == 2)
        {
            TweenAlpha tweenAlpha = m_root.gameObject.GetComponent<TweenAlpha>();
            if (tweenAlpha == null)
            {
                tweenAlpha = m_root.gameObject.AddComponent<TweenAlpha>();
                tweenAlpha.from = 0f;
                tweenAlpha.to = 1f;
                tweenAlpha.duration = 0.2f;
            }
            else
            {
                tweenAlpha.ResetToBeginning();
                tweenAlpha.PlayForward();
            }
            m_tweener = tweenAlpha;
        }
    }

    public UILabel m_lbTitle = null;

    [Header("[현재와 강화후 정보]")]
    public GameObject m_goInfo_Default = null;
    public UILabel m_lbGrade_Cur = null;
    public UILabel m_lbLevel_Cur = null;
    public UILabel m_lbPrice_Cur = null;
    public GameObject m_goInfo_Upgrade = null;
    public UILabel m_lbGrade_Next = null;
    public UILabel m_lbLevel_Next = null;
    public UILabel m_lbPrice_Next = null;

    [Header("[최대강화 미리보기 정보]")]
    public GameObject m_goInfo_MaxView = null;
    public UILabel m_lbGrade_MaxView = null;
    public UILabel m_lbLevel_MaxView = null;
    public UILabel m_lbPrice_MaxView = null;

    [Header("[최대강화 후 정보]")]
    public GameObject m_goInfo_Max = null;
    public UILabel m_lbGrade_Max = null;
    public UILabel m_lbLevel_Max = null;
    public UILabel m_lbPrice_Max = null;
    public GameObject m_goMaxText = null;

    [Header("[랜드마크 변경 버튼]")]
    public UIButton m_btnChange = null;                     // 변경버튼
    public UISprite m_btnChangeSprite = null;
    public UILabel m_lbBtnChangeUpgrade = null;
    [Header("[강화 버튼]")]
    public UIButton m_btnUpgrade = null;                    // 강화버튼
    public UISprite m_btnSprite = null;
    public UILabel m_lbBtnPrice = null;                     // 강화 금액표시 라벨
    public UILabel m_lbBtnUpgradeText = null;               // 강화 버튼 텍스트 라벨

    [Header("[강화 재료 팝업]")]
    public UIButton m_btnCardMix = null;                    // 강화재료 버튼
    public GameObject m_goCardSelectPopup = null;

    public GameObject m_goSelectCardParent_1 = null;
    public GameObject m_goSelectCardParent_2 = null;
    public GameObject m_goSelectCardParent_3 = null;
    public GameObject m_goSelectCardCheck_1 = null;
    public GameObject m_goSelectCardCheck_2 = null;
    public GameObject m_goSelectCardCheck_3 = null;
    public GameObject m_cardMixOn = null;
    public GameObject m_cardMixOff = null;

    public GameObject m_goBtnChangeOn = null;
    public GameObject m_goBtnChangeOff = null;
    public UILabel m_lbCardSelectTitle = null;

    public MBScrollText m_scrollTextInfo = null;

    public GameObject m_objNtfPopup = null;
    public GameObject m_objNtfText = null;
    public UISprite m_nationImage = null;
    public GameObject m_info = null;
    public GameObject m_guide = null;

    [Header("[획득경로]")]
    public GameObject m_goToStore = null;
    public GameObject m_gotoTown = null;
    public UILabel m_gotoTownLabel = null;

    public GameObject m_getPath = null;
    public GameObject m_goToStoreNew = null;
    public GameObject m_gotoTownNew = null;
    public UILabel m_gotoModeLabelNew = null;             // 게임 모드
    public UILabel m_gotoChannelLabelNew = null;             // 채널 이름

    public UILabel m_gotoOriginalModeLabel = null;             // 게임 모드
    public UILabel m_gotoOriginalChannelLabel = null;             // 채널 이름
    public UILabel m_gotoSpeedModeLabel = null;             // 게임 모드
    public UILabel m_gotoSpeedChannelLabel = null;             // 채널 이름

    public GameObject m_getPath2Old = null;
    public GameObject m_getPath2 = null;
    public GameObject m_getPath3 = null;

    public UISprite m_frame1 = null;
    public UISprite m_frame2 = null;

    /// <summary>
    /// When m_bTcpConnect is set, Update clears it first so the version check starts only once. A
    /// true result from the check switches to the waiting-room scene in channel mode.
    /// </summary>
    public void Update()
    {
        if (m_bTcpConnect)
        {
            m_bTcpConnect = false;

            System.Action<bool> callback = (bool value) =>
            {
                if (value)
                {
                    Scene012WaitRoom.OpenState = WAIT_ROOM_MODE.eChannel;
                    MBSceneManager.Instance().ChangeScene(MB_SCENE._012_WAIT_ROOM);
                }
            };

            MBNetworkHTTP.Instance().VersionCheck(callback);
        }
    }

    void LateUpdate()
    {
        // On a gold change, SetData is re-run with the current card, path visibility, gray-scale
        // flag and offset, so the price colour matches the new balance.
        if (m_nUserGold != MBUserInfo.Instance.nGold.Val)
        {
            m_nUserGold = MBUserInfo.Instance.nGold.Val;
            SetData(m_infoCard, m_getPath.activeInHierarchy, m_isGrayScal, m_newPosY);
        }
    }

    /// <summary>
    /// Close sequence run as a coroutine. It optionally refreshes the building inventory, invokes
    /// the close callback, clears the main frame's buff alert, disables the spring on the text
    /// scroll view, and finally destroys the popup.
    /// </summary>
    private IEnumerator UpdateClose()
    {

        if (m_bUpdateInfo == true)
        {
            // The inventory request runs on the main frame's coroutine host and is awaited, so the
            // land tab update below reads the refreshed inventory.
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven());
            if (m_objController != null)
            {
                MBUIBuildingTabLand kBuildingController = m_objController.GetComponent<MBUIBuildingTabLand>();
                if (kBuildingController != null)
                {
                    // 설치되있는 건물들의 UI를 업데이트 시켜준다.
                    kBuildingController.UpdateElementData();
                }
                else
                {
                    Debug.LogError("### Not Found MBUIBuildingTabLand.");
                }
            }
        }
        else
        {
            // With nothing to refresh it waits one frame, so the callback and destruction still
            // happen after Close has returned.
            yield return null;
        }

        // 닫기 콜백이 존재한다면
        if (null != m_closeCallback)
            m_closeCallback();


        MBGlobal.Instance().m_MainFrame.BuffAlert = false;


        if (null != m_scrollTextInfo && null != m_scrollTextInfo.m_PanelScrollView)
        {
            SpringPanel springPanel = m_scrollTextInfo.m_PanelScrollView.GetComponent<SpringPanel>();

            if (null != springPanel)
            {
                springPanel.enabled = false;
            }
        }

        DestroyObject(this.gameObject);
    }

    /// <summary>
    /// Removes the buff FX and disables the card frame's Animator. The frame is expected to carry
    /// an Animator, which BuffEffect also uses.
    /// </summary>
    private void BuffDestory()
    {
        if (m_objBuff != null)
        {
            Destroy(m_objBuff);
        }

        (m_cardFrame.transform.GetComponent<Animator>()).enabled = false;
    }

    /// <summary>
    /// X button handler. Closing with true lets the land tab start its shop tutorial afterwards.
    /// </summary>
    public void OnClickX()
    {
        Close(true);
    }

    /// <summary>
    /// When set, Update runs the version check once and clears it.
    /// </summary>
    private bool m_bTcpConnect = false;

    /// <summary>
    /// Closes in stages. An open selection popup is closed alone and the method returns, so the
    /// first X press only dismisses the sub-popup. Otherwise the buff FX is removed, the destroy
    /// coroutine starts, the card's new tag is cleared everywhere, and with openTuto in the
    /// card-deck scene the land tab's shop tutorial opens.
    /// </summary>
    private void Close(bool openTuto)
    {
        if (m_goCardSelectPopup.activeInHierarchy)
        {
            OnClickedCardSelectPopupClose();
            return;
        }
        BuffDestory();

        // Unity cannot start a coroutine on an inactive object, so UpdateClose starts only while
        // the popup is active in the hierarchy.
        if ((this.gameObject != null) && (this.gameObject.activeInHierarchy == true))
        {
            StartCoroutine(UpdateClose());
        }

        // The new tag is cleared on the owned card, in the user's new-card list and on the frames
        // the popup came from. A card that is not in the owned list, as in the not-owned view,
        // leaves these untouched.
        MBInfoCard li_y = MBUserInfo.Instance.listCard.Find(_cardInfo =>
        {
            return _cardInfo.m_nId == m_infoCard.m_nId;
        });

        if (li_y != null)
        {
            li_y.isNewTag = false;
            if (MBUserInfo.Instance.m_NewCardList.Contains(li_y.m_nId))
            {
                MBUserInfo.Instance.m_NewCardList.Remove(li_y.m_nId);
            }

            if (m_origin != null)
            {
                m_origin.RemoveNewTag();
            }

            if (m_listOrginCard != null)
            {
                for (int i = 0; i < m_listOrginCard.Count; i++)
                {
                    m_listOrginCard[i].RemoveNewTag();
                }
            }
        }

        Scene021CardDeck deck = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;

        if (null != deck && openTuto && null != deck.m_landTab)
        {
            deck.m_landTab.OpenShopTuto();
        }
    }

    /// <summary>
    /// Tutorial guide created lazily by OpenTutorial and reused by later calls.
    /// </summary>
    private FMEventGuide m_eventGuide = null;

    /// <summary>
    /// Rebuilds the popup from a card: card frame, price and exp checks, sync with the owned copy,
    /// stats panels, button layout, path section and tutorial. Later refreshes (gold change,
    /// level-up, info tab) call it again, so the fields it writes here are the state those
    /// refreshes reuse.
    /// </summary>
    public void SetData(MBInfoCard infoCard, bool isGetPath = false, bool isGrayScale = false, float y = 0f)
    {
        if (m_root == null)
        {
            LinkObjects();
        }

        m_isGrayScal = isGrayScale;

        m_infoCard = infoCard;
        m_isGetPath = isGetPath;
        m_newPosY = y;

        UpdateSprite(m_infoCard, isGrayScale);

        // Cards whose image type is colorNotUse take their price from a separate table. The result
        // is converted to int for the gold comparison, and Convert.ToInt32 rounds to the nearest
        // integer.
        double price = MBUtil.GetBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        if (m_infoCard.GetCard() != null && m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)//특수이미지
        {
            price = MBUtil.GetSpecialMarkBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        }
        else
        {
            price = MBUtil.GetBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        }
        int priceInt = System.Convert.ToInt32(price);

        // Exp is measured from the start of the current level. For example, total exp 150, level
        // start 100 and next level at 200 give nExp 50 and nMaxLevelExp 100, so isExp below is
        // false and 50 is missing.
        float nExp = m_infoCard.m_nExp - m_infoCard.GetExpCurentLv();
        float nMaxLevelExp = m_infoCard.GetExpToNextLv() - m_infoCard.GetExpCurentLv();
        float multiply = 1f;

        // At the last level of a grade the next-level exp is not above the current-level start.
        // The need is then taken from level 0 of the next grade's table for the same exp type.
        if (nMaxLevelExp <= 0)
        {
            int gradeInt = (int)m_infoCard.grade + 1;
            MBDataExp exp = MBCard.GetExpData(m_infoCard.GetCard().m_nExpType, (MB_CARD_GRADE)gradeInt);

            nMaxLevelExp = exp.GetExp(0) - m_infoCard.GetExpCurentLv();
        }

        // isMax needs both the last level and the card's maximum grade. The last level alone still
        // allows a grade-up.
        bool isMax = m_infoCard.IsLevelMax() && (m_infoCard.GetCard().m_eMaxGrade == m_infoCard.grade);
        // isDeck is true when m_deck is 0. The branch below where it is false covers cards with a
        // nonzero deck value, which SetNewAndUseTag marks as in use when the value is 1.
        bool isDeck = m_infoCard.m_deck == 0;
        // The owned copy in the user's list supplies deck state and new tag. These are copied into
        // m_infoCard so later code reads the same values.
        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
        {
            if (MBUserInfo.Instance.listCard[i].m_nId == m_infoCard.m_nId)
            {
                isDeck = MBUserInfo.Instance.listCard[i].m_deck == 0;
                m_cardFrame.SetNewAndUseTag(MBUserInfo.Instance.listCard[i].isNewTag, MBUserInfo.Instance.listCard[i].m_deck == 1);
                m_infoCard.m_deck = MBUserInfo.Instance.listCard[i].m_deck;
                m_infoCard.isNewTag = MBUserInfo.Instance.listCard[i].isNewTag;
                break;
            }
        }


        // multiply is 1, so the rates equal the raw exp values.
        float nExpRate = nExp / multiply;
        float nMaxLevelExpRate = nMaxLevelExp / multiply;

        // isExp decides whether the upgrade button is enabled. isGold only changes the price
        // colour in SetUpgradeButton.
        bool isExp = (nExpRate >= nMaxLevelExpRate) ? true : false;
        bool isGold = (priceInt <= MBUserInfo.Instance.nGold.Val) ? true : false;

        // _isMix is computed before the layout branches. Its result is used only on the branch for
        // cards with deck value 0.
        bool m_isMix = _isMix(m_infoCard, isMax, isExp);


        // Not owned: the default stats and an upgrade-only layout are shown, whatever the deck or
        // max state.
        if (m_isGrayScal == true) // 보유하지 않은 카드인 경우
        {
            SetUpgradeInfo(1, m_infoCard);
            SetUpgradeButton(isExp, isGold);
            EnableChangeButton(eButtonState.eUpgrade);

        }
        else
        {
            // Nonzero deck value: the layout is upgrade-only, or has no buttons at all once the
            // card is fully maxed. Change and mix are not offered on this branch.
            if (isDeck == false)
            {
                // On the deck
                if (isMax == true)
                {
                    // 카드 최대 강화 상태인 경우.
                    SetUpgradeInfo(3, m_infoCard);
                    EnableChangeButton(eButtonState.eNone);
                }
                else
                {
                    SetUpgradeInfo(1, m_infoCard);

                    if (isExp && isGold)
                    {
                        // 골드 및 강화 재료가 충분히 있을 경우.
                        // 카드 강화만 가능.
                        SetUpgradeButton(isExp, isGold);
                        EnableChangeButton(eButtonState.eUpgrade);
                    }
                    else if (isExp && !isGold)
                    {
                        // 강화재료만 충분할 경우.
                        // Dim 처리, Warning.
                        SetUpgradeButton(isExp, isGold);
                        EnableChangeButton(eButtonState.eUpgrade);
                    }
                    else
                    {
                        // Missing exp for the notice in OnClickedDisableLevelUp. With the numbers
                        // above, 100 − 50 gives 50.
                        m_nLessCardCount = Convert.ToInt32(nMaxLevelExpRate - nExpRate);

                        // 골드, 강화재료 모두 부족할 경우.
                        // Dim 처리, Warning.
                        SetUpgradeButton(isExp, isGold);
                        EnableChangeButton(eButtonState.eUpgrade);
                    }
                }
            }
            else
            {
                // Not a card on deck
                if (isMax == true)
                {
                    // 카드 최대 강화 상태인 경우.
                    // 재료장착 X, 카드 강화 X
                    SetUpgradeInfo(3, m_infoCard);

                    // Deck value 0: every layout on this branch includes the change button. Where
                    // _isMix is true, the mix button takes the upgrade button's place.
                    if (m_isMix)
                    {
                        // 강화재료 장착 O, 랜드마크 교체 O
                        EnableChangeButton(eButtonState.eChangeAndMix);
                    }
                    else
                    {
                        // 강화재료 장착 X, 랜드마크 교체 O
                        EnableChangeButton(eButtonState.eChange);
                    }
                }
                else
                {
                    SetUpgradeInfo(1, m_infoCard);

                    if (isExp && isGold)
                    {
                        // 골드 및 강화 재료가 충분히 있을 경우.
                        // 카드 강화, 강화 가능.
                        if (m_isMix)
                        {
                            // 강화재료 장착 O, 랜드마크 교체 O
                            EnableChangeButton(eButtonState.eChangeAndMix);
                        }
                        else
                        {
                            SetUpgradeButton(isExp, isGold);
                            EnableChangeButton(eButtonState.eChangeAndUpgrade);
                        }
                    }
                    else if (isExp && !isGold)
                    {
                        // 강화재료만 충분할 경우.
                        // Dim 처리, Warning.
                        if (m_isMix)
                        {
                            // 강화재료 장착 O, 랜드마크 교체 O
                            EnableChangeButton(eButtonState.eChangeAndMix);
                        }
                        else
                        {
                            SetUpgradeButton(isExp, isGold);
                            EnableChangeButton(eButtonState.eChangeAndUpgrade);
                        }
                    }
                    else
                    {
                        // 골드, 강화재료 모두 부족할 경우.
                        // Dim 처리, Warning.
                        if (m_isMix)
                        {
                            // 강화재료 장착 O, 랜드마크 교체 O
                            EnableChangeButton(eButtonState.eChangeAndMix);
                        }
                        else
                        {
                            m_nLessCardCount = Convert.ToInt32(nMaxLevelExpRate - nExpRate);
                            SetUpgradeButton(isExp, isGold);
                            EnableChangeButton(eButtonState.eChangeAndUpgrade);
                        }
                    }
                }
            }
        }

        // Each rebuild returns to the info tab with the guide hidden.
        m_info.SetActive(true);
        m_guide.SetActive(false);

        UnityEngine.Vector3 lo_v = this.transform.localPosition;
        m_getPath.SetActive(isGetPath);
        // With the path section shown, the frames are taller (960/920 instead of 770/730) and the
        // popup sits at y 0 instead of −70. The y argument does not set the position.
        if (isGetPath == true)
        {
            m_frame1.height = 960;
            m_frame2.height = 920;
            lo_v.y = 0f;
        }
        else
        {
            m_frame1.height = 770;
            m_frame2.height = 730;
            lo_v.y = -70f;
        }
        this.transform.localPosition = lo_v;

        // The tutorial coroutine runs on the main frame's coroutine host, not on this popup.
        MBGlobal.Instance().m_MainFrame.StartCoroutine(OpenTutorial(isGetPath));
    }
    /// <summary>
    /// Waits for the opening tween to finish. It then starts the not-owned or owned landmark
    /// tutorial if that tutorial is not yet complete, recording it as the current tutorial state.
    /// </summary>
    private IEnumerator OpenTutorial(bool isGetPath)
    {

        while (null != m_tweener && false == m_tweener.finished)
        {
            yield return null;
        }

        if (m_isGrayScal)
        {
            if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkNoHave))
            {
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkNoHave;

                if (m_eventGuide == null)
                {
                    m_eventGuide = MBUIBuildingTabLand.LoadGuide(gameObject);
                }

                m_eventGuide.gameObject.SetActive(true);
                // The guide and all its children are moved to layer 10 before its balloon starts.
                MBUtil.SetLayerIncludeChild(m_eventGuide.gameObject, 10);

                m_eventGuide.StartBalloon(LandMarkPart.LandMarkNoHave, 1, EventTutoBalloonType.RightDown, GetPathTitleObj, new Vector3(305, 135), MBText.event_landmark_none_step1_end, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, null, true);
            }
        }
        else
        {
            if (!MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.LandMarkHave))
            {
                // Owned-card tutorial: the step 1 balloon points at the exp gauge of the large
                // card, and step 2 is registered to appear on the next touch.
                MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.LandMarkHave;

                if (m_eventGuide == null)
                {
                    m_eventGuide = MBUIBuildingTabLand.LoadGuide(gameObject);
                }

                m_eventGuide.gameObject.SetActive(true);
                m_eventGuide.Place = FM_LandMarkPlace.Landmark;//등록되있는 위치 casting
                MBUtil.SetLayerIncludeChild(m_eventGuide.gameObject, 10);


                // 튜토리얼 1단계 설정.
                m_eventGuide.StartBalloon(LandMarkPart.LandMarkHave, 1, EventTutoBalloonType.RightDown, m_cardFrame.m_expGaugeRoot.gameObject, new Vector3(360, 146), MBText.event_landmark_use_step1_tch, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, null, false);


                // 튜토리얼 2단계 액션 설정.
                m_eventGuide.SetTouchNextStep(LandMarkPart.LandMarkHave, 2, EventTutoBalloonType.RightDown, m_cardFrame.m_expGaugeRoot.gameObject, new Vector3(900, 200), MBText.event_landmark_use_step2_end, true, 0, UIBasicSprite.Flip.Nothing, 0.5f, null, true);
            }
        }
    }

    /// <summary>
    /// Decides whether the mix button replaces the upgrade button. It is true only when all of
    /// these hold: the inventory-popup flag is set, the card has deck value 0, the card has moved
    /// past its start, it is either fully maxed or still short of exp, and one of the first three
    /// slot cards can still grow.
    /// </summary>
    bool _isMix(MBInfoCard infoCard, bool isMax, bool isExp)
    {
        if (!m_isOpenFromInvenPopup)
        {
            return false;
        }

        bool _isExpMax = true;

        // _isExpMax ends up false when the card is fully maxed or still short of exp for its next
        // level. Only then is the slot check reached.
        if (isMax)
        {
            _isExpMax = false;
        }
        else
        {
            _isExpMax = isExp;
        }

        bool _isUpgrade = false;

        MB_CARD_GRADE startGrade = infoCard.GetCard().m_eStartGrade;

        // Progress past the start means a grade above the start grade, or level index 2 or more at
        // the start grade (shown as Lv.3, since levels are displayed plus one).
        if ((int)infoCard.grade > (int)startGrade)
        {
            _isUpgrade = true;
        }
        else
        {
            if (infoCard.m_nLevel >= 2)
            {
                _isUpgrade = true;
            }
        }

        // 슬롯에 카드 장착
        if (infoCard.m_deck == 0 && _isUpgrade == true && _isExpMax == false)
        {
            if (m_buildingDeck == null)
            {
                // Without a deck reference there are no slots to check, so mix stays off.
                return false;
            }

            // Only the first three slots are checked, and only when at least three exist. A slot
            // counts if its card is below its last level or below its maximum grade. For example,
            // a slot card at its last level but under its maximum grade still returns true.
            if (m_buildingDeck.buildingSlots.Count >= 3)
            {
                for (int i = 0; i < 3; i++)
                {
                    MBInfoCard _info = m_buildingDeck.buildingSlots[i].m_infoCard;
                    if (_info != null)
                    {
                        // 슬롯의 랜드마크가 최대 강화 상태가 아닌 경우
                        if (_info.IsLevelMax() == false)
                        {
                            // 강화 재료 버튼 on
                            return true;
                        }
                        else if (_info.GetCard().m_eMaxGrade != _info.grade)
                        {
                            // 강화 재료 버튼 on
                            return true;
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Fills the stats and path section. It first hides every stats panel and path variant and sets
    /// nation, name and description. It then lays out the path from the channels where the card
    /// drops. nType 1 shows current, next and max-preview panels; 3 shows the max panel; 2 or any
    /// other value leaves the stats panels hidden.
    /// </summary>
    private void SetUpgradeInfo(int nType, MBInfoCard infoCard)
    {
        m_getPath2Old.SetActive(false);
        m_getPath2.SetActive(false);
        m_getPath3.SetActive(false);

        m_goInfo_Default.SetActive(false);
        m_goInfo_Upgrade.SetActive(false);
        m_goInfo_MaxView.SetActive(false);

        m_goInfo_Max.SetActive(false);


        MBNationData nationData = MBNationData.GetNationData(infoCard.nationCode);
        m_nationImage.spriteName = nationData.GetSpriteName();

        MBUtil.SetTextMultiLabel(m_lbTitle, infoCard.GetCard().StrName);

        m_scrollTextInfo.SetText(infoCard.GetCard().StrInfo);

        // 원속도
        int originChannel = MBDesignData.GetRoomNuminBuildingList(infoCard.m_nId, false);
        // 스피드
        int speedChannel = -1;
        // A negative channel means no drop channel was found. The speed-mode channel is looked up
        // only from user level 5; below that it stays −1.
        if (MBUserInfo.Instance.nLevel.Val >= 5)
        {
            speedChannel = MBDesignData.GetRoomNuminBuildingList(infoCard.m_nId, true);
        }

        UnityEngine.Vector3 lv_position = m_goToStoreNew.transform.localPosition;
        if (originChannel < 0 && speedChannel < 0)
        {
            // No drop channel in either mode: only the store entry is shown, moved to x 330.
            m_getPath2.SetActive(true);
            m_gotoTownNew.SetActive(false);

            lv_position.x = 330;
        }
        else if (originChannel >= 0 && speedChannel >= 0)
        {
            // Drops in both modes: the three-entry path with one mode and channel label pair per
            // mode.
            m_getPath3.SetActive(true);
            m_gotoOriginalModeLabel.text = MBText.start_button_popup_origin;
            m_gotoOriginalChannelLabel.text = string.Format(MBText.channel_drop_card_all, MBUtil.GetCardChannelName(originChannel, false));
            m_gotoSpeedModeLabel.text = MBText.start_button_popup_speed;
            m_gotoSpeedChannelLabel.text = string.Format(MBText.channel_drop_card_all, MBUtil.GetCardChannelName(speedChannel, true));
        }
        else
        {
            // Drops in exactly one mode: the store entry plus one town entry, with the store moved
            // to x 10. The global speed flag is set to that mode, which OnGoToTown relies on.
            m_getPath2.SetActive(true);
            m_gotoTownNew.SetActive(true);
            lv_position.x = 10;

            if (speedChannel >= 0)
            {
                // 스피드
                MBGlobal.Instance().IsSpeed = true;
                m_gotoModeLabelNew.text = MBText.start_button_popup_speed;
                m_gotoChannelLabelNew.text = string.Format(MBText.channel_drop_card_all, MBUtil.GetCardChannelName(speedChannel, true));
            }
            else
            {
                // 오리지널
                MBGlobal.Instance().IsSpeed = false;
                m_gotoModeLabelNew.text = MBText.start_button_popup_origin;
                m_gotoChannelLabelNew.text = string.Format(MBText.channel_drop_card_all, MBUtil.GetCardChannelName(originChannel, false));
            }
        }

        m_goToStoreNew.transform.localPosition = lv_position;

        switch (nType)
        {
            // Default
            case 1:
                m_goInfo_Default.SetActive(true);
                m_goInfo_Upgrade.SetActive(true);
                m_goInfo_MaxView.SetActive(true);

                bool isMax = false;

                // Next step is the next level index in the same grade, or at the last level the
                // next grade at level index 0. For example, grade value 2 at its last level gives
                // upgradeGrade 3, so the next labels read grade 4 and Lv.1.
                int upgradeLevel = infoCard.m_nLevel + 1;
                int upgradeGrade = (int)infoCard.grade;

                if (infoCard.IsLevelMax())
                {
                    upgradeGrade++;
                    upgradeLevel = 0;
                    isMax = true;
                }

                this.m_lbGrade_Cur.text = infoCard.GradeString + MBText.carddeck_ui_tab_manage_users_sorting_btn_2;
                // Levels are stored from 0 and shown plus one: m_nLevel 4 shows Lv.5 here and Lv.6
                // as the next level.
                this.m_lbLevel_Cur.text = "Lv." + (infoCard.m_nLevel + 1).ToString();
                this.m_lbPrice_Cur.text = MBUtil.GetMoneyStringTwoLayer(infoCard.m_basePrice);

                // Price after the next step, derived from the card's base price with the next
                // grade and level and the card's image type.
                double pPrice = infoCard.GetCard().GetPrice(infoCard.m_basePrice, upgradeGrade, upgradeLevel, infoCard.GetCard().m_imgType);

                this.m_lbGrade_Next.text = isMax ? (upgradeGrade + 1).ToString() + MBText.carddeck_ui_tab_manage_users_sorting_btn_2 : (infoCard.GradeString + MBText.carddeck_ui_tab_manage_users_sorting_btn_2);
                this.m_lbLevel_Next.text = isMax ? "Lv.1" : "Lv." + (infoCard.m_nLevel + 2).ToString();
                this.m_lbPrice_Next.text = MBUtil.GetMoneyStringTwoLayer(pPrice);

                // The button price uses the same table choice as the gold check in SetData and
                // OnClickedBuildingLevelUp, so the shown price matches what is checked.
                if (infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)//특수이미지
                {
                    MBUtil.SetTextMultiLabel(m_lbBtnPrice, MBUtil.GetSpecialMarkBuildingUpgradePrice((int)(infoCard.grade), infoCard.m_nLevel).ToString());
                }
                else
                {
                    MBUtil.SetTextMultiLabel(m_lbBtnPrice, MBUtil.GetBuildingUpgradePrice((int)(infoCard.grade), infoCard.m_nLevel).ToString());
                }

                // Max preview: total price at the maximum grade and maximum level. Both labels add
                // one to the stored values, as the other panels do.
                int maxGrade = (int)infoCard.GetCard().m_eMaxGrade;
                double maxPrice = infoCard.GetTotalPrice(maxGrade, infoCard.maxLevel, infoCard.GetCard().m_imgType);

                this.m_lbGrade_MaxView.text = (maxGrade + 1).ToString() + MBText.carddeck_ui_tab_manage_users_sorting_btn_2;
                this.m_lbLevel_MaxView.text = "Lv." + (infoCard.maxLevel + 1).ToString();
                this.m_lbPrice_MaxView.text = MBUtil.GetMoneyStringTwoLayer(maxPrice);

                break;
            // View
            case 2:
                break;
            // Max
            case 3:
                m_goInfo_Max.SetActive(true);

                // The max text appears only when the card's deck value is nonzero.
                m_goMaxText.SetActive(!(infoCard.m_deck == 0));

                this.m_lbGrade_Max.text = infoCard.GradeString + MBText.carddeck_ui_tab_manage_users_sorting_btn_2;

                this.m_lbLevel_Max.text = "Lv." + (infoCard.m_nLevel + 1).ToString();
                this.m_lbPrice_Max.text = MBUtil.GetMoneyStringTwoLayer(infoCard.m_basePrice);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Highlights the next-value label when it differs from the current one, using an outline and a
    /// bright colour. When the two are equal, it clears the effect and sets the plain colour.
    /// </summary>
    void _UpgradeInfoTextSetting(ref UILabel cur, ref UILabel next)
    {
        if (!next.text.Equals(cur.text))
        {
            next.effectStyle = UILabel.Effect.Outline8;
            next.effectColor = MBUtil.ColorBy256(115, 64, 31, 255);
            next.effectDistance = new Vector2(3, 3);
            next.color = MBUtil.ColorBy256(255f, 235f, 0f);
        }
        else
        {
            next.effectStyle = UILabel.Effect.None;
            next.color = MBUtil.ColorBy256(129f, 81f, 28f);
        }
    }

    /// <summary>
    /// Opened from a channel's card list. It uses the owned copy when one exists. Otherwise it
    /// builds a not-owned card from the id, priced as an empty card at its start grade plus one,
    /// and shows it gray.
    /// </summary>
    public void OpenOnChannel(MBCardFrame2 card)
    {
        m_origin = null;
        MBInfoCard infoCard = MBUserInfo.Instance.listCard.Find(cardInfo =>
        {
            return cardInfo.m_nId == card.m_infoCard.m_nId;
        });

        m_isGrayScal = false;
        if (infoCard == null)
        {
            infoCard = new MBInfoCard(card.m_infoCard.m_nId);

            double originPrice = infoCard.GetPriceEmptyCard(((int)infoCard.GetCard().m_eStartGrade) + 1);
            infoCard.m_basePrice = originPrice;
            m_isGrayScal = true;
        }

        AnimateOpen();
        // Position offset −25 and no path section. The scale is reset to one after activation.
        SetData(infoCard, false, m_isGrayScal, -25.0f);

        this.gameObject.SetActive(true);
        this.gameObject.transform.localScale = UnityEngine.Vector3.one;
        m_isOpenFromInvenPopup = false;
    }

    /// <summary>
    /// Opened from a result screen with an owned card. The frame becomes the origin for tag removal
    /// and post-level-up refresh. A list, when given, is refreshed instead of the single frame.
    /// </summary>
    public void OpenOnResultScene(MBCardFrame2 card, List<FMResultCardFrame> listCard = null)
    {
        m_isOpenFromInvenPopup = false;
        m_origin = card;


        if (listCard != null)
        {
            m_listOrginCard = listCard;
        }

        AnimateOpen();

        SetData(card.m_infoCard, false, false, -73.0f);
        this.gameObject.SetActive(true);
        this.gameObject.transform.localScale = UnityEngine.Vector3.one;
        m_isOpenFromInvenPopup = false;
    }

    /// <summary>
    /// Same flow as the result-screen open, but the caller decides whether the card is shown gray.
    /// </summary>
    public void OpenOnGoldLabelCollection(MBCardFrame2 card, List<FMResultCardFrame> listCard, bool _bGrayScale)
    {
        m_isOpenFromInvenPopup = false;
        m_origin = card;

        if (listCard != null)
        {
            m_listOrginCard = listCard;
        }

        AnimateOpen();

        SetData(card.m_infoCard, false, _bGrayScale, -73.0f);
        this.gameObject.SetActive(true);
        this.gameObject.transform.localScale = UnityEngine.Vector3.one;
        m_isOpenFromInvenPopup = false;
    }

    /// <summary>
    /// Opened from the building deck. It is the only open method that keeps a deck reference and
    /// shows the path section, and it leaves the popup scale unchanged.
    /// </summary>
    public void OpenOnCardDeck(MBCardFrame2 card, MBUIBuildingDeck2 deck)
    {
        Debug.LogWarning("OpenOnCardDeck");
        m_buildingDeck = deck;
        m_origin = card;
        AnimateOpen();
        SetData(card.m_infoCard, true, card.isGrayScale, 43.0f);
        this.gameObject.SetActive(true);
        m_isOpenFromInvenPopup = true;
    }

    /// <summary>
    /// 강화 버튼 활성화
    /// </summary>
    /// <param name="bEnoughExp">false인 경우 버튼 비활성화</param>
    /// <param name="bEnoughGold">false인 경우 금액 강조</param>
    private void SetUpgradeButton(bool bEnoughExp, bool bEnoughGold)
    {
        if (bEnoughExp)
        {
            if (m_btnUpgrade != null)
            {
                m_btnUpgrade.isEnabled = true;
            }
            m_btnSprite.spriteName = "btn_blue";
            m_lbBtnPrice.effectColor = MBUtil.ColorBy256(0, 71, 126);
            m_lbBtnUpgradeText.effectColor = MBUtil.ColorBy256(0, 71, 126);
        }
        else
        {
            if (m_btnUpgrade != null)
            {
                m_btnUpgrade.isEnabled = false;
            }
            m_btnSprite.spriteName = "btn_gray";
            m_lbBtnPrice.effectColor = MBUtil.ColorBy256(104, 104, 104);
            m_lbBtnUpgradeText.effectColor = MBUtil.ColorBy256(104, 104, 104);
        }

        // Enough gold only affects the price colour (red when short). The button's enabled state
        // depends on exp alone.
        if (bEnoughGold)
        {
            m_lbBtnPrice.color = UnityEngine.Color.white;
        }
        else
        {
            m_lbBtnPrice.color = MBConstUI.GoldRedTextColor;
        }
    }

    /// <summary>
    /// Redraws the large card at size 320 with this popup's glow order and gauge particles. It also
    /// sets new and in-use tags, where in use means a deck value of 1.
    /// </summary>
    public void UpdateSprite(MBInfoCard infoCard, bool isGrayScale)
    {
        if (m_cardFrame != null)
        {
            m_cardFrame.SetCard(infoCard, 320, true, MBCardFrame2.eFrameType.Normal, isGrayScale);
            m_cardFrame.ShineEffOrder = 5;
            m_cardFrame.SetGreenGaugeParticle(5, 0.02f, 0.05f);
            m_cardFrame.SetNewAndUseTag(infoCard.isNewTag, infoCard.m_deck == 1);
        }
    }

    /// <summary>
    /// Forwards the equip action for the shown card to the receiver's land tab component, if it has
    /// one.
    /// </summary>
    public void OnClickedBuildingEquip(GameObject receiver)
    {
        MBUIBuildingTabLand buildingTabLand = receiver.GetComponent<MBUIBuildingTabLand>();

        if (buildingTabLand != null)
        {
            buildingTabLand.OnClickedEquipCard(m_infoCard);
        }
    }

    /// <summary>
    /// Shows the missing-exp notice next to the upgrade button, using the count SetData computed
    /// last.
    /// </summary>
    public void OnClickedDisableLevelUp()
    {
        MBUIBuildingNtfText ntfText = m_objNtfText.GetComponent<MBUIBuildingNtfText>();
        if (ntfText != null)
        {
            ntfText.OnLessCardNotify(m_btnUpgrade.transform.position, m_nLessCardCount);
            ntfText.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Plays the buff presentation. It turns the overlay off, restarts the card-move animation from
    /// time 0, turns the overlay back on after 0.5 s, and instantiates a fresh FX prefab under the
    /// card's InfoFrame.
    /// </summary>
    void BuffEffect(int sortOrder = 1)
    {
        //카드 오버레이 이펙트 제거.
        m_cardFrame.Set100Buff(false);

        Animator animator = m_cardFrame.transform.GetComponent<Animator>();
        animator.enabled = true;
        animator.playbackTime = 0f;
        animator.Play("100_Card_Move");

        MBGlobal.Instance().DelayFunc(0.5f, () =>
        {
            m_cardFrame.Set100Buff(true);
        });

        if (m_objBuff != null)
        {
            Destroy(m_objBuff);
        }
        m_objBuff = MBUtil.LoadPrefabInitTransform(MBResConst.BUNDLE_INGAME_PATH + "100_Create_FX", m_cardFrame.transform.Find("InfoFrame").gameObject);
        m_objBuff.transform.GetComponent<PaticleScale2>().particleScale = 1.05f;
        m_objBuff.transform.localPosition = new Vector3(-134.9f, -14.6f, 1f);

        Renderer BuffWhiteFx1 = m_objBuff.transform.Find("Card_In_Reflection").GetComponent<MeshRenderer>();
        Renderer BuffWhiteFx2 = m_objBuff.transform.Find("Card_Glow_Highlight").GetComponent<MeshRenderer>();

        ParticleSystem[] p_list = m_objBuff.GetComponentsInChildren<ParticleSystem>();
        for (int i = 0; i < p_list.Length; i++)
        {
            ParticleSystemRenderer p = p_list[i].gameObject.GetComponent<ParticleSystemRenderer>();

            if (p != null)
            {
                // Particle renderers are raised by sortOrder from their prefab values, while the
                // two highlight meshes are set to sortOrder itself. With sortOrder 5, a particle
                // at 3 moves to 8 and both meshes go to 5.
                p.sortingOrder += sortOrder;
            }
        }

        BuffWhiteFx1.sortingOrder = sortOrder;
        BuffWhiteFx2.sortingOrder = sortOrder;
    }

    /// <summary>
    /// Response handler for the gold level-up request. On success it updates the card, effects,
    /// frames, gold, deck and inventory views. On failure it shows an error popup. In both cases it
    /// clears the busy flag at the end.
    /// </summary>
    private void LevelUpResult(NetResponse result)
    {
        // Read before SetCard below redraws the frame, so it reflects the state before this
        // level-up.
        bool isBuff = m_cardFrame.IsBuff;

        if (result.isSuccess())
        {
            SetUpgradeEffectView(false);
            int beforeGrade = (int)m_infoCard.grade;
            int beforeLevel = m_infoCard.m_nLevel;

            // The grade and level before the update are saved first; the response then overwrites
            // m_infoCard in place.
            m_infoCard.SetData(result.retdata["card_info"]);
            int afterGrade = (int)m_infoCard.grade;

            // A higher grade counts as a grade-up, anything else as a level-up. This choice
            // selects both the action logs and the effect.
            bool isUpgrade = beforeGrade < afterGrade;

            if (isUpgrade)
            {
                // Grade-up sends two action logs: the material entry holds the grade and level
                // before, and the result entry holds the values after.
                LogDataForKakao dataMaterial = new LogDataForKakao();
                dataMaterial.label = "등급업재료";
                dataMaterial.valueStr = m_infoCard.m_objCard.StrName;
                dataMaterial.memo = m_infoCard.nationCode.ToString();
                dataMaterial.actionAttr1 = beforeGrade.ToString();
                dataMaterial.actionAttr2 = beforeLevel.ToString();

                LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_sub, dataMaterial);

                LogDataForKakao data = new LogDataForKakao();
                data.label = "등급업결과";
                data.valueStr = m_infoCard.m_objCard.StrName;
                data.memo = m_infoCard.nationCode.ToString();
                data.actionAttr1 = m_infoCard.GradeInt.ToString();
                data.actionAttr2 = m_infoCard.m_nLevel.ToString();

                LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_upGrade, data);
            }
            else
            {
                LogDataForKakao data = new LogDataForKakao();
                data.valueStr = m_infoCard.m_objCard.StrName;
                data.memo = m_infoCard.nationCode.ToString();
                data.actionAttr1 = m_infoCard.GradeInt.ToString();
                data.actionAttr2 = m_infoCard.m_nLevel.ToString();

                LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_levelUp, data);
            }

            // Every entry in the user's list with the same card id is replaced by m_infoCard, so
            // the list and the popup share the updated object.
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                MBInfoCard info = MBUserInfo.Instance.listCard[i];
                if (info.m_nId == m_infoCard.m_nId)
                {
                    MBUserInfo.Instance.listCard[i] = m_infoCard;
                }
            }

            if (m_levelupEff != null)
            {
                DestroyImmediate(m_levelupEff);
            }

            if (isUpgrade == true)
            {
                m_levelupEff = m_cardFrame.GradeUpEffect(200, 5);
            }
            else
            {
                m_levelupEff = m_cardFrame.LevelUpEffect();
            }

            // Inside a gold label collection popup the frames get the level-up flag false and are
            // also refreshed as collection cards.
            bool isLevelUpCard = base.gameObject.GetComponentInParent<FMGoldLabelCollectionPopup>() == null;

            m_cardFrame.SetCard(m_infoCard, 320, isLevelUpCard, MBCardFrame2.eFrameType.Normal);
            m_cardFrame.SetNewAndUseTag(m_infoCard.isNewTag, m_infoCard.m_deck == 1);

            double price = 0.0;

            // The charge comes from excute_price when present, otherwise 0. LateUpdate will also
            // see the gold change on the next frame.
            if ((result.retdata["excute_price"] != null))
            {
                price = result.retdata["excute_price"].AsDouble;
            }

            MBUserInfo.Instance.PayCost(MB_SHOP_TYPE_PRICE.GOLD, price);

            // Makes UpdateClose refresh the building inventory when the popup closes.
            m_bUpdateInfo = true;

            if (m_listOrginCard != null)
            {
                // 다건 UI 재생.
                for (int i = 0; i < m_listOrginCard.Count; i++)
                {
                    FMResultCardFrame origin = m_listOrginCard[i];

                    if (isUpgrade == true)
                    {
                        Debug.Log1("Before setBuff");
                        origin.UpdateInfoByUpgrade(m_infoCard, 181, isLevelUpCard, MBCardFrame2.eFrameType.Small);
                    }
                    else
                    {
                        Debug.Log1("Before setBuff");
                        origin.UpdateInfoByLevelUp(m_infoCard, 181, isLevelUpCard, MBCardFrame2.eFrameType.Small);
                    }

                    if (!isLevelUpCard)
                    {
                        FMResultCardFrame newFrame = origin.GetComponent<FMResultCardFrame>();
                        newFrame.RefreshCollectionCard(m_infoCard);
                    }
                }
            }
            else if (m_origin != null)
            {
                // 일건 UI 재생.
                if (isUpgrade == true)
                {
                    Debug.Log1("Before setBuff");
                    m_origin.UpdateInfoByUpgrade(m_infoCard, 181, isLevelUpCard, MBCardFrame2.eFrameType.Small);
                }
                else
                {
                    Debug.Log1("Before setBuff");
                    m_origin.UpdateInfoByLevelUp(m_infoCard, 181, isLevelUpCard, MBCardFrame2.eFrameType.Small);
                }

                if (!isLevelUpCard)
                {
                    FMResultCardFrame newFrame = m_origin.GetComponent<FMResultCardFrame>();
                    newFrame.RefreshCollectionCard(m_infoCard);
                }
            }

            if (m_buildingDeck != null)
            {
                m_buildingDeck.UpdateCard();
            }

            // The buff alert, the ticker at m_newPosY and the buff effect play only when the card
            // was not already buffed before this level-up.
            if (!isBuff)
            {
                MBGlobal.Instance().m_MainFrame.BuffAlert = true;
                MBGlobal.Instance().m_MainFrame.BuffAlertText = MBText.Popup_newcard_levelup;
                MBGlobal.Instance().m_MainFrame.SetNewTickerPos(m_newPosY);
                BuffEffect(5);
            }

            // Applies each deck_update entry to every owned card with a matching card_id.
            JSONArray deckUpdate = result.retdata["deck_update"].AsArray;

            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                MBInfoCard infoCard = MBUserInfo.Instance.listCard[i];

                for (int j = 0; j < deckUpdate.Count; j++)
                {
                    if (infoCard.m_nId == deckUpdate[j]["card_id"].AsInt)
                    {
                        MBUserInfo.Instance.listCard[i].SetData(deckUpdate[j]);
                    }
                }
            }

            // Rebuilds with the default gray-scale false and offset 0, which also overwrites
            // m_isGrayScal and m_newPosY.
            SetData(m_infoCard, m_getPath.activeInHierarchy);

            MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();

            if (null != sceneState && sceneState.m_eScene == MB_SCENE._021_CARD_DECK)
            {
                Scene021CardDeck deckScene = sceneState as Scene021CardDeck;

                if (null != deckScene.m_landTab)
                {
                    deckScene.m_landTab.UpdateInvenCard();
                }
            }
        }
        else
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.carddeck_levelup_fail_title, MBText.carddeck_levelup_fail_text);
        }

        // Cleared on success and on failure, so the button works again after an error popup.
        isOverlapTouchInLevelUp = false;
    }

    /// <summary>
    /// Gold level-up click. It ignores the tap while any request is pending or no card is set, then
    /// computes the price from the same table choice as SetData.
    /// </summary>
    public void OnClickedBuildingLevelUp()
    {

        if (this.IsHTTPWaiting())
        {
            return;
        }

        if (m_infoCard == null)
        {
            return;
        }

        double price = MBUtil.GetBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        if (m_infoCard.GetCard() != null && m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)//특수이미지
        {
            price = MBUtil.GetSpecialMarkBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        }
        else
        {
            price = MBUtil.GetBuildingUpgradePrice((int)(m_infoCard.grade), m_infoCard.m_nLevel);
        }
        int priceInt = System.Convert.ToInt32(price);

        // CheckForBuy receives the int price and the request callback. The busy flag is set inside
        // the callback, just before the request starts, so a purchase that does not go through
        // leaves the actions available. The last lambda stores any popup CheckForBuy adds in the
        // store scene's system popup field.
        MBUtil.CheckForBuy(MB_SHOP_TYPE_PRICE.GOLD, priceInt, () =>
        {
            NetResponse levelUpResult = new NetResponse();
            levelUpResult.onDone = LevelUpResult;

            isOverlapTouchInLevelUp = true;

            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardLevelUp(m_infoCard, null, MB_SHOP_TYPE_PRICE.GOLD, 0, null, levelUpResult));
        }, null,
                addPopup =>
                {
                    Scene400Store1.m_systemPopup = addPopup;
                });
    }

    /// <summary>
    /// Opens the selection popup in mix mode; OnClickedChangeLandmark below opens it in change
    /// mode.
    /// </summary>
    public void OnClickedBuildingCardMix()
    {
        _OpenSelectPopup();
    }

    public void OnClickedChangeLandmark()
    {
        _OpenSelectPopup(false);
    }

    /// <summary>
    /// Opens the three-candidate selection popup. Candidates are the deck's first three slots when
    /// a deck reference exists, otherwise owned cards picked from the user's list.
    /// </summary>
    private void _OpenSelectPopup(bool mix = true)
    {
        List<MBInfoCard> lackCard = new List<MBInfoCard>();

        // Without a deck, candidates are owned cards of the shown card's nation with nonzero deck
        // and deck-nation values. Fewer than three makes the method return without opening
        // anything. The list is sorted with the card-deck scene's building comparer, and indices 0
        // to 2 are used.
        if (m_buildingDeck == null)
        {
            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; i++)
            {
                MBInfoCard card = MBUserInfo.Instance.listCard[i];
                if (card == null)
                {
                    continue;
                }
                if (m_infoCard.nationCode != card.nationCode)
                {
                    continue;
                }
                if (card.m_deck == 0)
                {
                    continue;
                }
                if (card.m_deckNation == 0)
                {
                    continue;
                }

                lackCard.Add(card);
            }

            if (lackCard.Count < 3)
            {
                return;
            }

            lackCard.Sort(Scene021CardDeck.SortBuildingCard);
        }

        // The mode is stored before _InitCheck, which reads it to pick the disabled confirm
        // button.
        m_isMixPopup = mix;
        if (m_isMixPopup)
        {
            m_lbCardSelectTitle.text = MBText.cardchoice_material;
        }
        else
        {
            m_lbCardSelectTitle.text = MBText.cardchoice_change;
        }
        m_goCardSelectPopup.SetActive(true);

        // The sub-popup's panel depth is raised by this popup's depth so it draws above it.
        m_goCardSelectPopup.GetComponentInChildren<UIPanel>().depth += this.GetComponent<UIPanel>().depth;

        _InitCheck();

        // Frames are created on first use, centred in their parents at 0.37 scale (370/1000), and
        // reused on later opens.
        if (null == m_SelectCard_1)
        {
            GameObject objSelect_1 = MBUtil.LoadCardPrefab<MBCardFrame2>(m_goSelectCardParent_1);
            objSelect_1.transform.localPosition = Vector3.zero;
            m_SelectCard_1 = objSelect_1.GetComponent<MBCardFrame2>();

            m_SelectCard_1.transform.localScale = new Vector3(370.0f / 1000.0f, 370.0f / 1000.0f, 1.0f);
        }

        if (null == m_SelectCard_2)
        {
            GameObject objSelect_2 = MBUtil.LoadCardPrefab<MBCardFrame2>(m_goSelectCardParent_2);
            objSelect_2.transform.localPosition = Vector3.zero;
            m_SelectCard_2 = objSelect_2.GetComponent<MBCardFrame2>();

            m_SelectCard_2.transform.localScale = new Vector3(370.0f / 1000.0f, 370.0f / 1000.0f, 1.0f);
        }

        if (null == m_SelectCard_3)
        {
            GameObject objSelect_3 = MBUtil.LoadCardPrefab<MBCardFrame2>(m_goSelectCardParent_3);
            objSelect_3.transform.localPosition = Vector3.zero;
            m_SelectCard_3 = objSelect_3.GetComponent<MBCardFrame2>();

            m_SelectCard_3.transform.localScale = new Vector3(370.0f / 1000.0f, 370.0f / 1000.0f, 1.0f);
        }
        Debug.Log1("m_infoCard.GetCard().StrName : " + m_infoCard.GetCard().StrName);

        if (m_buildingDeck != null)
        {

            if (m_isMixPopup)
            {
                bool isMix_1 = false;
                // In mix mode the last SetCard argument is true for a slot card whose image type
                // differs from the shown card's; an empty slot gives false. In mix mode
                // SetSelectCard rejects the same mismatched cards.
                if (m_buildingDeck.buildingSlots[0].m_infoCard == null || m_buildingDeck.buildingSlots[0].m_infoCard.GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_1 = false;
                }
                else
                {
                    isMix_1 = true;
                }

                m_SelectCard_1.SetCard(m_buildingDeck.buildingSlots[0].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_1);

                bool isMix_2 = false;
                if (m_buildingDeck.buildingSlots[1].m_infoCard == null || m_buildingDeck.buildingSlots[1].m_infoCard.GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_2 = false;
                }
                else
                {
                    isMix_2 = true;
                }
                m_SelectCard_2.SetCard(m_buildingDeck.buildingSlots[1].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_2);

                bool isMix_3 = false;
                if (m_buildingDeck.buildingSlots[2].m_infoCard == null || m_buildingDeck.buildingSlots[2].m_infoCard.GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_3 = false;
                }
                else
                {
                    isMix_3 = true;
                }
                m_SelectCard_3.SetCard(m_buildingDeck.buildingSlots[2].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_3);
            }
            else
            {
                // Change mode passes false for every slot.
                m_SelectCard_1.SetCard(m_buildingDeck.buildingSlots[0].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, false);
                m_SelectCard_2.SetCard(m_buildingDeck.buildingSlots[1].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, false);
                m_SelectCard_3.SetCard(m_buildingDeck.buildingSlots[2].m_infoCard, 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, false);
            }
        }
        else
        {
            if (m_isMixPopup)
            {
                bool isMix_1 = false;
                // The list branch uses the same image-type rule on the first three sorted cards.
                // The early return above guarantees at least three.
                if (lackCard[0].GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_1 = false;
                }
                else
                {
                    isMix_1 = true;
                }

                m_SelectCard_1.SetCard(lackCard[0], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_1);

                bool isMix_2 = false;
                if (lackCard[1].GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_2 = false;
                }
                else
                {
                    isMix_2 = true;
                }

                m_SelectCard_2.SetCard(lackCard[1], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_2);

                bool isMix_3 = false;
                if (lackCard[2].GetCard().m_imgType == m_infoCard.GetCard().m_imgType)
                {
                    isMix_3 = false;
                }
                else
                {
                    isMix_3 = true;
                }

                m_SelectCard_3.SetCard(lackCard[2], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f, isMix_3);
            }
            else
            {
                m_SelectCard_1.SetCard(lackCard[0], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f);
                m_SelectCard_2.SetCard(lackCard[1], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f);
                m_SelectCard_3.SetCard(lackCard[2], 20, true, MBCardFrame2.eFrameType.Normal, false, 1, false, 0f);
            }
        }

        // Stops any running exp animation on the three frames before the popup is used.
        m_SelectCard_1.StopExpAddAnimation();
        m_SelectCard_2.StopExpAddAnimation();
        m_SelectCard_3.StopExpAddAnimation();
    }

    /// <summary>
    /// Hides the selection popup and stops the frames' exp animations. Close and the close
    /// coroutine call it before OnClickX so that Close reaches the full close.
    /// </summary>
    public void OnClickedCardSelectPopupClose()
    {
        m_goCardSelectPopup.SetActive(false);

        m_SelectCard_1.StopExpAddAnimation();
        m_SelectCard_2.StopExpAddAnimation();
        m_SelectCard_3.StopExpAddAnimation();
    }

    /// <summary>
    /// Each candidate click shows its check mark only when SetSelectCard accepts that candidate.
    /// </summary>
    public void OnClickedSeleCard_1()
    {
        if (SetSelectCard(m_SelectCard_1))
        {
            m_goSelectCardCheck_1.SetActive(true);
        }
    }

    public void OnClickedSeleCard_2()
    {
        if (SetSelectCard(m_SelectCard_2))
        {
            m_goSelectCardCheck_2.SetActive(true);
        }
    }

    public void OnClickedSeleCard_3()
    {
        if (SetSelectCard(m_SelectCard_3))
        {
            m_goSelectCardCheck_3.SetActive(true);
        }
    }

    /// <summary>
    /// Selects one candidate after three checks: a shown card exists, no candidate exp bar is
    /// animating, and in mix mode the candidate passes the material rules. It returns true so the
    /// caller shows the check mark.
    /// </summary>
    private bool SetSelectCard(MBCardFrame2 card)
    {
        if (m_infoCard == null)
        {
            return false;
        }

        if (_isExpProgressBarAction())
        {
            return false;
        }

        if (!_ChecCardExpkAndOpenErrPopup(card.m_infoCard))
        {
            return false;
        }

        // _InitCheck clears all marks and the previous selection first, so at most one candidate
        // is checked at a time.
        _InitCheck();
        m_SelectCard = card;

        // Selection enables the active confirm button of the mode: mix-on in mix mode, change-on
        // in change mode.
        if (m_isMixPopup)
        {
            m_cardMixOff.SetActive(false);
            m_cardMixOn.SetActive(true);

            m_goBtnChangeOn.SetActive(false);
            m_goBtnChangeOff.SetActive(false);
        }
        else
        {
            m_cardMixOff.SetActive(false);
            m_cardMixOn.SetActive(false);

            m_goBtnChangeOn.SetActive(true);
            m_goBtnChangeOff.SetActive(false);
        }

        return true;
    }

    /// <summary>
    /// Returns the figure shown in the mix confirmation text: the ceiling of expCnt times a
    /// percentage divided by 100. The percentage is picked by the pair of default and selected
    /// grades. Pairs not listed, grade E as the default, and unknown grades give 0.
    /// </summary>
    public int GetMixCard(bool bSpecialCard, int nDefaultGrade, float expCnt, int selectGrade)
    {
        //강화재료풀.Phase2 : 강제
        bSpecialCard = false;

        int nBarPercentage = 0;

        if (bSpecialCard)
        {
            switch (nDefaultGrade)
            {
                case (int)MB_CARD_GRADE.MB_GRADE_A_PLUS:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 1 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = 0; }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = 0; }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_A:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 1 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = 0; }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_B:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 1 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_C:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_D:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 300 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_E:
                    nBarPercentage = 0;
                    break;

                default:
                    break;

            }
        }
        else//일반 카드
        {
            // General-card table. Equal grades use 100, and each row further from A_PLUS raises
            // every percentage. For example, default C with selected B uses 200, so expCnt 33
            // gives 66. Default A_PLUS with selected B uses 15, so 33 gives ceil(4.95) = 5.
            switch (nDefaultGrade)
            {
                case (int)MB_CARD_GRADE.MB_GRADE_A_PLUS:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 1 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_A:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 5 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_B:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 300 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 10 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_C:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 400 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 300 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 15 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_D:
                    if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A_PLUS)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 500 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_A)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 400 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_B)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 300 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_C)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 200 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_D)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 100 / 100); }
                    else if (selectGrade == (int)MB_CARD_GRADE.MB_GRADE_E)
                    { nBarPercentage = (int)Mathf.Ceil(expCnt * 20 / 100); }

                    break;

                case (int)MB_CARD_GRADE.MB_GRADE_E:
                    nBarPercentage = 0;
                    break;

                default:
                    break;

            }
        }

        return nBarPercentage;
    }

    /// <summary>
    /// Validates the selected slot card against the shown card and asks for confirmation. The shown
    /// card is sent as the material and the selected slot card as the card that receives exp. The
    /// confirmation text shows GetMixCard's figure, computed from the shown card's total exp.
    /// </summary>
    public void OnCardMix()
    {
        if (this.IsHTTPWaiting())
        {
            return;
        }

        if (m_SelectCard == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.carddeck_select_main_card_title, MBText.manage_building_reinforce_2, MBText.ingame_ok);
            return;
        }

        if (m_SelectCard != null && m_infoCard != null)
        {
            // The same inventory id means the selection is the shown card itself.
            if (m_infoCard.m_i64InvenId == m_SelectCard.m_infoCard.m_i64InvenId)
            {
                MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, "자기 자신을 재료로 사용해서 강화할 수 없습니다.", MBText.ingame_ok);
                return;
            }

            // 이미지 타입별 체크
            if (m_infoCard.GetCard().m_imgType != m_SelectCard.m_infoCard.GetCard().m_imgType)
            {
                // Both cards must share an image type, the same rule _ChecCardExpkAndOpenErrPopup
                // applies at selection time.
                MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.landmark_meterial_special_error, MBText.ingame_ok);
                return;
            }

            if ((int)m_SelectCard.m_infoCard.GetCard().m_imgType == ((int)FM_IMG_TYPE.colorUse))
            {
                if (m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse)
                {
                    MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.carddeck_select_main_card_title, MBText.landmark_meterial_special_error, MBText.ingame_ok);
                    return;
                }
            }

            // 강화 재료 강화수치 비교
            int nDefaultLevel = (int)m_infoCard.GetCard().m_eStartGrade + 1;
            // Start grades plus one serve as the grade keys for GetMixCard.
            int nSelectLevel = (int)m_SelectCard.m_infoCard.GetCard().m_eStartGrade + 1;

            float nMaterialExp = (float)m_infoCard.m_nExp;
            bool bSpecial = (m_SelectCard.m_infoCard.GetCard().m_imgType == FM_IMG_TYPE.colorNotUse) ? true : false;
            int masNum = GetMixCard(bSpecial, nDefaultLevel, nMaterialExp, nSelectLevel);

            string landmarkAlone = string.Format(MBText.landmark_upgrade_alone, m_infoCard.GetCard().StrName);
            string landmarkCount = string.Format(MBText.landmark_upgrade_count, m_SelectCard.m_infoCard.GetCard().StrName, masNum);
            string text_warning = MBText.landmark_upgrade_text_warning;

            MBBasicBtn2PopupSell popup = MBUIStateManager.Instance.PushPopupBasic2BtnSell(landmarkAlone, landmarkCount, text_warning);
            // The confirm action reads m_infoCard and m_SelectCard when it is pressed, so the
            // selection at that moment is sent.
            popup.m_onBtn0 = () =>
            {
                _OnCardMix(m_infoCard.m_i64InvenId, m_SelectCard.m_infoCard.m_i64InvenId, m_SelectCard);
            };
        }
    }

    /// <summary>
    /// Swaps the shown card with the selected slot card in one request. It sets the change busy
    /// flag, updates local deck state from the ids in the response, and then closes both popups.
    /// </summary>
    public void OnChangeLandmark()
    {
        if (this.IsHTTPWaiting())
        {
            return;
        }

        if (m_SelectCard == null)
        {
            MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.carddeck_select_main_card_title, MBText.manage_building_reinforce_2, MBText.ingame_ok);
            return;
        }

        if (m_SelectCard != null && m_infoCard != null)
        {
            isOverlapTouchInChange = true;
            Debug.Log(string.Format("랜드마크 장착 교체하기 요청. [{0}]{1} <-> [{2}]{3}", m_infoCard.m_i64InvenId, m_infoCard.GetCard().StrName, m_SelectCard.m_infoCard.m_i64InvenId, m_SelectCard.m_infoCard.GetCard().StrName));
            Debug.Log(string.Format("m_deck? [{0}]{1} <-> [{2}]{3}", m_infoCard.m_deck, m_infoCard.GetCard().StrName, m_SelectCard.m_infoCard.m_deck, m_SelectCard.m_infoCard.GetCard().StrName));
            Debug.Log(string.Format("m_deckNation? [{0}]{1} <-> [{2}]{3}", m_infoCard.m_deckNation, m_infoCard.GetCard().StrName, m_SelectCard.m_infoCard.m_deckNation, m_SelectCard.m_infoCard.GetCard().StrName));
            // The selected card's deck-nation value is saved before the request. On success it
            // goes to the card the response reports as placed.
            int deckNation = m_SelectCard.m_infoCard.m_deckNation;
            // A shown card with inventory id 0 is replaced by the user's copy with the same card
            // id, so a real inventory id is sent.
            if (0 == m_infoCard.m_i64InvenId)
            {
                m_infoCard = MBUserInfo.Instance.GetCardInfoById(m_infoCard.m_nId);
            }
            // Inventory ids pass through Convert.ToInt32, which throws OverflowException for
            // values outside the int range.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBDOnOffDeck
                (
                    System.Convert.ToInt32(m_infoCard.m_i64InvenId),
                    System.Convert.ToInt32(m_SelectCard.m_infoCard.m_i64InvenId),
                    new NetResponse(result =>
                    {
                        if (result.isSuccess())
                        {
                            int onInvenID = result.retdata["result_on_bd_idx"].AsInt;
                            int offInvenID = result.retdata["result_off_bd_idx"].AsInt;

                            Debug.Log(string.Format("교체 성공. ON[{0}] OFF[{1}]", onInvenID, offInvenID));

                            // The placed card gets deck value 1 and the saved nation. The removed
                            // card gets deck value 0 and nation 0.
                            for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
                            {
                                MBInfoCard info = MBUserInfo.Instance.listCard[i];
                                if (info.m_i64InvenId == onInvenID)
                                {
                                    info.m_deck = 1;
                                    info.m_deckNation = deckNation;
                                }

                                if (info.m_i64InvenId == offInvenID)
                                {
                                    info.m_deck = 0;
                                    info.m_deckNation = 0;
                                }
                                MBUserInfo.Instance.listCard[i] = info;
                            }

                            if (m_buildingDeck != null)
                            {
                                m_buildingDeck.UpdateCard(true);
                            }
                        }
                        // Runs on failure as well. The selection popup closes first, so OnClickX
                        // closes the main popup instead of only the sub-popup, and then the busy
                        // flag is cleared.
                        OnClickedCardSelectPopupClose();
                        OnClickX();
                        isOverlapTouchInChange = false;
                    })));
        }
    }

    /// <summary>
    /// Clears all check marks and the selection, and shows the disabled confirm button of the
    /// current mode (mix-off or change-off).
    /// </summary>
    private void _InitCheck()
    {
        m_goSelectCardCheck_1.SetActive(false);
        m_goSelectCardCheck_2.SetActive(false);
        m_goSelectCardCheck_3.SetActive(false);

        m_SelectCard = null;

        if (m_isMixPopup)
        {
            m_cardMixOff.SetActive(true);
            m_cardMixOn.SetActive(false);

            m_goBtnChangeOn.SetActive(false);
            m_goBtnChangeOff.SetActive(false);
        }
        else
        {
            m_cardMixOff.SetActive(false);
            m_cardMixOn.SetActive(false);

            m_goBtnChangeOn.SetActive(false);
            m_goBtnChangeOff.SetActive(true);
        }
    }

    /// <summary>
    /// True while any candidate frame reports an unfinished exp bar action. The frames must already
    /// exist, which opening the selection popup ensures.
    /// </summary>
    private bool _isExpProgressBarAction()
    {
        if (m_SelectCard_1.m_bExpProgressBarActionStop == false ||
            m_SelectCard_2.m_bExpProgressBarActionStop == false ||
            m_SelectCard_3.m_bExpProgressBarActionStop == false)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Mix-mode material rules for a candidate: same image type as the shown card, not fully maxed,
    /// and exp below its maximum. Each failure shows its own error popup and returns false. Change
    /// mode accepts any candidate.
    /// </summary>
    private bool _ChecCardExpkAndOpenErrPopup(MBInfoCard mainInfoCard)
    {
        Debug.Log1("m_infoCard.GetCard()" + m_infoCard.GetCard().StrName);
        if (m_isMixPopup)
        {
            if (mainInfoCard.GetCard().m_imgType != m_infoCard.GetCard().m_imgType)
            {
                MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.landmark_meterial_special_error, MBText.ingame_ok);
                return false;
            }

            if (mainInfoCard.IsLevelMax() &&
                mainInfoCard.GetCard().m_eMaxGrade == mainInfoCard.grade)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.landmark__meterial_error_title, MBText.landmark__meterial_error_text2);
                return false;
            }

            // A candidate whose exp is already at or above GetMaxExp is rejected.
            int maxExp = mainInfoCard.GetMaxExp();
            if (mainInfoCard.m_nExp >= maxExp)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.landmark__meterial_error_title, MBText.landmark__meterial_error_text1);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Waits until the frame's exp bar action finishes, then clears the mix flag and closes both
    /// popups. Because the flag is cleared here, mix, change and level-up stay blocked for the
    /// whole animation.
    /// </summary>
    private IEnumerator co_CloseSelectPopup(MBCardFrame2 cardFrame)
    {
        while (cardFrame.m_bExpProgressBarActionStop == false)
        {
            yield return null;
        }

        isOverlapTouchInCardMix = false;
        OnClickedCardSelectPopupClose();
        OnClickX();
    }

    /// <summary>
    /// Sends the mix request with int casts of the ids, main card first. On success it animates the
    /// main frame, updates the main card in the user's list, removes the consumed card, refreshes
    /// the land tab inventory and sends action logs. On failure it only clears the busy flag.
    /// </summary>
    private void _OnCardMix(long lMaterialCardID, long lMainCardID, MBCardFrame2 mainCardFrame)
    {
        if (this.IsHTTPWaiting())
        {
            return;
        }

        isOverlapTouchInCardMix = true;

        NetResponse cardMix = new NetResponse();
        cardMix.onDone = result =>
        {
            if (cardMix.isSuccess())
            {
                Debug.Log5("### CardMix! - " + cardMix.retdata.ToString());

                MBInfoCard kNewInfo = new MBInfoCard(result.retdata["card_info"]);

                int deleteCardIdx = result.retdata["delete_card_idx"].AsInt;
                int addExp = result.retdata["action_add_exp"].AsInt;

                // The bar animates from the exp before the mix to the new total. For example, a
                // new total of 500 with 120 added animates from 380 to 500.
                float data = kNewInfo.m_nExp - addExp;
                float value = kNewInfo.m_nExp;

                mainCardFrame.DoExpProgressBarAction(data, value);

                // Closing waits for this animation, and the busy flag stays set until then.
                StartCoroutine(co_CloseSelectPopup(mainCardFrame));


                // The main card's list entry is updated in place from the response, at the first
                // matching inventory id.
                for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
                {
                    if (kNewInfo.m_i64InvenId == MBUserInfo.Instance.listCard[i].m_i64InvenId)
                    {
                        MBUserInfo.Instance.listCard[i].SetData(kNewInfo);
                        break;
                    }
                }


                // The consumed card is found by delete_card_idx. It is logged and removed, and the
                // loop stops right after the removal.
                for (int i = 0; i < MBUserInfo.Instance.listCard.Count; ++i)
                {
                    if (deleteCardIdx == MBUserInfo.Instance.listCard[i].m_i64InvenId)
                    {
                        LogDataForKakao data2 = new LogDataForKakao();
                        data2.label = "강화재료";
                        data2.valueStr = MBUserInfo.Instance.listCard[i].m_objCard.StrName;
                        data2.memo = MBUserInfo.Instance.listCard[i].nationCode.ToString();
                        data2.actionAttr1 = MBUserInfo.Instance.listCard[i].GradeInt.ToString();
                        data2.actionAttr2 = MBUserInfo.Instance.listCard[i].m_nLevel.ToString();

                        LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_sub, data2);

                        var card = MBUserInfo.Instance.listCard[i].GetCard();
                        if (card != null)
                        {
                            // The grade on the object returned by GetCard is set back to the start
                            // grade before the entry is dropped.
                            card.m_eGrade = card.m_eStartGrade;
                        }

                        // 카드 강화에 성공 시 강화 재료는 바로 삭제한다.
                        MBUserInfo.Instance.listCard.RemoveAt(i);
                        break;
                    }
                }

                MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();

                if (null != sceneState && sceneState.m_eScene == MB_SCENE._021_CARD_DECK)
                {
                    Scene021CardDeck deckScene = sceneState as Scene021CardDeck;

                    if (null != deckScene.m_landTab)
                    {
                        deckScene.m_landTab.UpdateInvenCard();
                    }
                }

                LogDataForKakao data3 = new LogDataForKakao();
                data3.label = "강화재료로 강화";
                data3.valueStr = kNewInfo.m_objCard.StrName;
                data3.memo = kNewInfo.nationCode.ToString();
                data3.actionAttr1 = kNewInfo.GradeInt.ToString();
                data3.actionAttr2 = kNewInfo.m_nLevel.ToString();

                LogForKakao.SendActionLog(LogForKakao.eActionLog.landmark_mix, data3);
            }
            else
            {
                isOverlapTouchInCardMix = false;
            }
        };

        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardMix((int)lMainCardID, (int)lMaterialCardID, cardMix));
    }

    /// <summary>
    /// Type 2 hides all stats panels; OnClickedMaxViewBack below restores the default current, next
    /// and preview layout.
    /// </summary>
    public void OnClickedMaxView()
    {
        SetUpgradeInfo(2, m_infoCard);
    }

    public void OnClickedMaxViewBack()
    {
        SetUpgradeInfo(1, m_infoCard);
    }

    /// <summary>
    /// Switches to the info tab and rebuilds with the stored path and gray-scale flags. The offset
    /// defaults to 0 and overwrites m_newPosY.
    /// </summary>
    public void OnClickedInfoTab()
    {
        m_guide.SetActive(false);
        m_info.SetActive(true);

        SetData(m_infoCard, m_isGetPath, m_isGrayScal

            );
    }

    public void OnClickedGuideTab()
    {
        m_guide.SetActive(true);
        m_info.SetActive(false);
    }


    /// <summary>
    /// Store shortcut. It closes the land tab's inventory popup in the card-deck scene, opens the
    /// building pack shop, then closes this popup with false so the shop tutorial does not start.
    /// </summary>
    public void OnGoToStore()
    {
        MBSceneUIState state = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != state && state.m_eScene == MB_SCENE._021_CARD_DECK)
        {
            Scene021CardDeck deck = state as Scene021CardDeck;

            if (null != deck.m_landTab && null != deck.m_landTab.InvenPopup)
            {
                deck.m_landTab.InvenPopup.Close(false);
            }
        }

        Scene400Store1.GoBuildingPackShop();
        this.Close(false);
    }

    /// <summary>
    /// Closes the land tab's inventory popup, then this popup. When the selection frames exist, the
    /// selection popup is closed first so OnClickX reaches the full close.
    /// </summary>
    public void OnGoLandTab()
    {
        MBSceneUIState state = MBSceneManager.Instance().GetCurrentSceneState();
        if (null != state && state.m_eScene == MB_SCENE._021_CARD_DECK)
        {
            Scene021CardDeck deck = state as Scene021CardDeck;

            if (null != deck.m_landTab && null != deck.m_landTab.InvenPopup)
            {
                deck.m_landTab.InvenPopup.OnCloseBtn();
            }
        }

        if (null != m_SelectCard_1)
        {
            OnClickedCardSelectPopupClose();
        }
        OnClickX();
    }


    /// <summary>
    /// The town shortcuts set the global speed flag to their mode before entering OnGoToTown.
    /// </summary>
    public void OnGoToOriginalTown()
    {
        MBGlobal.Instance().IsSpeed = false;
        OnGoToTown();
    }
    public void OnGoToSpeedTown()
    {
        MBGlobal.Instance().IsSpeed = true;
        OnGoToTown();
    }
    /// <summary>
    /// Works only from the card-deck scene. It turns competition off, sets a rank match as owner
    /// and changes to the wait-room scene. In any other scene, or with no scene state, it does
    /// nothing.
    /// </summary>
    public void OnGoToTown()
    {
        MBSceneUIState sceneState = MBSceneManager.Instance().GetCurrentSceneState();

        if (sceneState == null)
        {
            return;
        }

        if (sceneState.m_eScene == MB_SCENE._021_CARD_DECK)
        {
            MBGlobal.Instance().IsCompetition = false;
            FMMatchingInfo.Instance().m_eMatchType = Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Rank;
            FMMatchingInfo.Instance().m_eWaitUserType = Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner;

            MBSceneManager.Instance().ChangeScene(MB_SCENE._040_WAIT_ROOM);
        }

    }

    /// <summary>
    /// Shows and positions the buttons for a layout. Single-button layouts centre the button at (0,
    /// −360) at 506×130. ChangeAndUpgrade puts change at x −200 (360 wide) and upgrade at x 160
    /// (446 wide). ChangeAndMix moves change the same way and leaves the mix button where the
    /// prefab places it. None hides all three buttons.
    /// </summary>
    public void EnableChangeButton(eButtonState type)
    {
        switch (type)
        {
            case eButtonState.eNone:

                this.m_btnUpgrade.gameObject.SetActive(false);
                this.m_btnChange.gameObject.SetActive(false);
                this.m_btnCardMix.gameObject.SetActive(false);
                break;

            case eButtonState.eUpgrade:

                this.m_btnUpgrade.gameObject.SetActive(true);
                this.m_btnChange.gameObject.SetActive(false);
                this.m_btnCardMix.gameObject.SetActive(false);

                this.m_btnUpgrade.gameObject.transform.localPosition = new Vector3(0, -360, 0);
                MBWidgetUtil.SetDimensionSize(m_btnSprite.gameObject, 506, 130);
                m_lbBtnUpgradeText.transform.localPosition = new Vector3(-145, 10, 0);
                m_lbBtnPrice.transform.localPosition = new Vector3(185, 8, 0);

                // The upgrade effect is scaled 0.85 for the wide single button; the two-button
                // layout narrows its x scale to 0.75.
                if (UpGradeBtnEffectObj != null)
                {
                    UpGradeBtnEffectObj.transform.localScale = new Vector3(0.85f, 0.85f, 0.85f);
                }

                break;

            case eButtonState.eChange:

                this.m_btnUpgrade.gameObject.SetActive(false);
                this.m_btnChange.gameObject.SetActive(true);
                this.m_btnCardMix.gameObject.SetActive(false);

                this.m_btnChange.gameObject.transform.localPosition = new Vector3(0, -360, 0);
                MBWidgetUtil.SetDimensionSize(m_btnChangeSprite.gameObject, 506, 130);
                this.m_lbBtnChangeUpgrade.transform.localPosition = new Vector3(0, 10, 0);
                break;

            case eButtonState.eChangeAndUpgrade:

                this.m_btnUpgrade.gameObject.SetActive(true);      //강화
                this.m_btnChange.gameObject.SetActive(true);   //변경
                this.m_btnCardMix.gameObject.SetActive(false);     //강화재료

                this.m_btnUpgrade.gameObject.transform.localPosition = new Vector3(160, -360, 0);
                MBWidgetUtil.SetDimensionSize(m_btnSprite.gameObject, 446, 130);
                m_lbBtnUpgradeText.transform.localPosition = new Vector3(-125, 10, 0);
                m_lbBtnPrice.transform.localPosition = new Vector3(162, 8, 0);

                this.m_btnChange.gameObject.transform.localPosition = new Vector3(-200, -360, 0);
                MBWidgetUtil.SetDimensionSize(m_btnChangeSprite.gameObject, 360, 130);
                this.m_lbBtnChangeUpgrade.transform.localPosition = new Vector3(0, 10, 0);

                if (UpGradeBtnEffectObj != null)
                {
                    UpGradeBtnEffectObj.transform.localScale = new Vector3(0.75f, 0.85f, 0.85f);
                }

                break;

            case eButtonState.eChangeAndMix:

                this.m_btnUpgrade.gameObject.SetActive(false);         //강화
                this.m_btnChange.gameObject.SetActive(true);   //변경
                this.m_btnCardMix.gameObject.SetActive(true);      //강화재료

                this.m_btnChange.gameObject.transform.localPosition = new Vector3(-200, -360, 0);
                MBWidgetUtil.SetDimensionSize(m_btnChangeSprite.gameObject, 360, 130);
                this.m_lbBtnChangeUpgrade.transform.localPosition = new Vector3(0, 10, 0);
                break;

            default:
                break;
        }
    }

}
