/*
 * Plays the reveal of characters from an opened pack. The pack box tweens open, the character
 * model is loaded and cached by model name onto a grade-coloured floor, an info panel with an
 * optional star-point banner slides in, and the buy and equip buttons appear. Start sets the shop
 * item and the pack box, then starts the Play coroutine once. Each later entry of
 * listInfoCharacterData is shown by EventQueueOpenNextCharacter, which advances currentIndex and
 * runs PlayNext; PlayNext skips the pack box and shortens every delay. A repeat purchase restarts
 * the reveal with the bought character, and equipping goes through the live character-management
 * scene or a deck-save request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Start reads packType, and every reveal step reads infoCharacterData, so values given through the
/// write-only properties below take effect only if they are assigned before Start runs.
/// </summary>
public class MBOpenPackCharacterPopup : MBPopupLayer
{
    /// <summary>
    /// CharacterPack waits for the pack and the model one after the other and never shows the info
    /// panel. CharacterPackDetail starts all steps at the same moment and includes the info panel.
    /// </summary>
    public enum CharacterPopupType
    {
        CharacterPack,
        CharacterPackDetail
    }

    static public string StateName = MBResConst.UI_POPUP_PATH + "Popup_OpenPackCharacter3";

    [Header("[MBOpenPackCharacterPopup]")]
    public CharacterPopupType   characterPopupType = CharacterPopupType.CharacterPackDetail;
    /// <summary>
    /// Starts at 1, so the first EventQueueOpenNextCharacter shows the list's second entry. The
    /// first reveal uses infoCharacterData instead of the list.
    /// </summary>
    private int currentIndex = 1;

    public PACK_TYPE PackType { set { packType = value; } }
    public MBInfoCharacterData InfoCharacterData { set { infoCharacterData = value; } }
    public List<MBInfoCharacterData> ListInfoCharacterData {set { listInfoCharacterData = value; } }

    /// <summary>
    /// NONE means no pack box: Start passes noPackImage = true, and Play skips the pack-open tween.
    /// </summary>
    private PACK_TYPE packType = PACK_TYPE.CHARACTER;
    private List<MBInfoCharacterData> listInfoCharacterData = new List<MBInfoCharacterData>();
    private MBInfoCharacterData infoCharacterData;
    public MBInfoCharacterData infoCharacterDataMain = null;
    public MBInfoCharacterData infoCharacterDataSub = null;

    [Tooltip("캐릭터 팩 클릭 이펙트")]
    public float delayCharacterPackOpenEffect = 0.5f;

    [Tooltip("반짝이는 이펙트 시작 시간")]
    public  float delayOpenEffectBackground = 2.3f;

    [Tooltip("케릭터 이펙트 사운드")]
    public  float delayPlayCharacterSound = 2f;

    [Tooltip("캐릭터 모델 생성 시간")]
    public  float delayCharacterModel = 2f;

    [Tooltip("캐릭터 모델 뒤에 나오는 이펙트 생성 시간")]
    public  float delayCharacterModelEffect = 2f;

    [Tooltip("버튼 생성 시간")]
    public  float delayCameraMovement = 5f;

    [Tooltip("캐릭터 정보 연출 시작 시간")]
    public  float delayCharacterInfo = 6f;

    [Tooltip("캐릭터 정보 생성 시간")]
    public  float delayCharacterNameUI = 2f;

    [Tooltip("버튼 생성 시간")]
    public  float delayOpenButton = 2f;

    [Tooltip("캐릭터 등급 스크롤 시작 시간")]
    public float delayGradeScroll = 4f;

    [Tooltip("캐릭터 등급 스크롤 시간")]
    public float durationGradeScroll = 0.5f;

    /// <summary>
    /// Subtracted from each delay in PlayNext so that follow-up characters appear sooner. With the
    /// defaults, the model delay becomes 2 - 2 = 0 and the info delay becomes 6 - 2 = 4 seconds.
    /// </summary>
    public float durationCharacterPackOpen = 2f;
    public float eventQueue_durationCharacterGradeUpOpen = 2f;

    public UITexture m_foorBg = null;
    /// <summary>
    /// Both sprites get the same grade sprite name in SetFloor, but only index 0 is ever switched
    /// on or off here.
    /// </summary>
    public UISprite[] m_floor = new UISprite[2];

    public GameObject objButtonRoot;
    public GameObject objPackbodyRoot;
    public GameObject objCharacterPack;
    public GameObject objRootCharacter;
    public GameObject m_shadowImg;
    public GameObject m_premiumEFF;
    public GameObject m_nomalEff;
    
    public Action<BuyItemResponse> onBuyItem;

    [Header("[정보 팝업]")]
    public MBCharacterInfoViewNew m_charInfoView = null;
    public GameObject objOkButtonCenter;
    public GameObject objEquipBtnOn;
    public GameObject objEquipBtnOff;
    public GameObject objEquipBtnOnBT;

    [Header("[상점 모음]")]
    public MBShopInfomation shopInfomation;

    [Header("[스타포인트]")]
    public UILabel m_starPointTagLabel;

    public GameObject m_starPoint;
    public GameObject m_starPointTag;
    public GameObject m_starPointLabel;
    public UILabel m_starPointLabelSub = null;
    public UISprite m_starPointBg = null;

    /// <summary>
    /// Guards AnimateOpenPack so that Play starts only once. EventQueueRestart clears it so the
    /// next AnimateOpenPack can start Play again.
    /// </summary>
    private bool clickedCharacterPack = false;

    private bool m_isOptionOn = false;

    /// <summary>
    /// Loaded character objects keyed by lower-case model name. A repeat reveal of the same model
    /// reuses the object instead of loading it again. All of them stay under objRootCharacter, and
    /// only the one in objCharacter is active.
    /// </summary>
    private Dictionary<string, GameObject> dicObjCharacter = new Dictionary<string, GameObject>();
    
    /// <summary>
    /// The model currently on display. It is deactivated, not destroyed, before another model
    /// replaces it.
    /// </summary>
    private GameObject objCharacter;
    private GameObject objPackbody;
    /// <summary>
    /// Confirmation popup created by OnClickedBackKey during a rebuy. Once it is set, a later back
    /// key closes it instead of opening another.
    /// </summary>
    private MBBasicBtn2Popup popup = null;

    /// <summary>
    /// Channel-restore popup found in the state stack. Start hides it while this popup is shown,
    /// and OnClickCharacterScene shows it again.
    /// </summary>
    private Popup_ChannelRestore    m_channelRestorePop = null;
    
    /// <summary>
    /// Every tweener under objPackbodyRoot, collected when the pack box is loaded.
    /// PlayOpenCharacterPack plays them.
    /// </summary>
    private UITweener[] listTweenPackbody;
    
    void OnEnable()
    {
        // Raised while this popup is enabled and cleared again in OnDisable.
        MBTopInfomation.Instance.m_isOpenPackCharacterPopup = true;

        switch (MBSceneManager.Instance().GetCurrentScene())
        {
            case MB_SCENE._010_MAIN_MENU:
                break;
            case MB_SCENE._013_GAME:
                break;
            default:
                break;
        }
    }

    void OnDisable()
    {
        MBTopInfomation.Instance.m_isOpenPackCharacterPopup = false;

        switch (MBSceneManager.Instance().GetCurrentScene())
        {
            case MB_SCENE._010_MAIN_MENU:
                break;
            case MB_SCENE._013_GAME:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The order matters here. SetupShop must run before SetupCharacterPack, which reads
    /// shopInfomation.visibleBuyButton. The pack box must be loaded before AnimateOpenPack, because
    /// Play's pack-open step uses listTweenPackbody.
    /// </summary>
    protected override void Start()
    {
        // 배경 어둡게 하는 기능 active
        base.Start();

        currentIndex = 1;
       
        // Star-point UI stays hidden until PlayCharacterInfo decides whether the banner applies.
        m_starPoint.SetActive(false);
        m_starPointTag.SetActive(false);
        
        SetupShop();
        SetupCharacterPack(packType == PACK_TYPE.NONE);
        AnimateOpenPack();
        // Touch is allowed under this popup; Update turns it back on if something else turns it
        // off.
        MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);

        m_isOptionOn = MBTopInfomation.Instance.GetOptionButton().activeInHierarchy;

        // [Kor50841] 캐릭터 뽑기 이벤트 채널 마이그레이션
        // 팝업 중에 이벤트베너 확인 가능하도록 한다.
        for (int i = 0; i < MBUIStateManager.Instance.m_sSceneState.Count; i++)
        {
            // Scans the whole state collection. If more than one channel-restore popup is present,
            // the last match in enumeration order is kept.
            MBUIState _tempSceneState = MBUIStateManager.Instance.m_sSceneState.ElementAt(i);
            if (_tempSceneState is Popup_ChannelRestore)
            {
                m_channelRestorePop = _tempSceneState as Popup_ChannelRestore;
            }
        }

        // [Kor50841] 캐릭터 뽑기 이벤트 채널 마이그레이션
        // 팝업 중에 이벤트베너 확인 가능하도록 한다.
        if (m_channelRestorePop != null)
        {
            // Hidden without playing its animator, so it disappears immediately while this popup
            // is up.
            m_channelRestorePop.SetActiveWithoutAnimator(false);
        }
    }

    protected override void Update()
    {
        base.Update();

        // Runs only while this popup is the top one; the `as` cast yields null otherwise. In that
        // case it restores under-popup touch every frame it finds it turned off.
        if (MBPopupLayer.GetTopPopup() as MBOpenPackCharacterPopup)
        {
            if (MBGlobal.Instance().m_MainFrame.IsEnableTouchUnderPopup() == false)
            {
                MBGlobal.Instance().m_MainFrame.EnableTouchUnderPopup(true);
            }
        }
    }

    public override void CloseStart()
    {
        // Clearing the shared star-point info makes a later PlayCharacterInfo find null and hide
        // the banner unless new info is stored first.
        MBGlobal.m_starPointInfo = null;
        base.CloseStart();
    }

    /// <summary>
    /// Puts the popup back in its pre-reveal state: the current model, star point and buttons are
    /// hidden, and the pack box is reloaded unless noPackImage is true. PlayNext and the NONE pack
    /// type pass true.
    /// </summary>
    private void SetupCharacterPack(bool noPackImage = false)
    {
        if (objCharacter != null)
            objCharacter.SetActive(false);

        m_starPoint.SetActive(false);
        m_starPointTag.SetActive(false);
        
        objButtonRoot.SetActive(false);

        objCharacterPack.SetActive(!noPackImage);

        if (objOkButtonCenter != null)
        {
            // The centre OK button exists only in detail mode.
            objOkButtonCenter.SetActive(characterPopupType == CharacterPopupType.CharacterPackDetail);

            // With no buy button shown, the OK button moves to a fixed local x of 328.
            if(shopInfomation.visibleBuyButton == false)
            {
                Vector3 pos = objOkButtonCenter.transform.localPosition;
                pos.x = 328;
                objOkButtonCenter.transform.localPosition = pos;
            }
        }

        // 업그레이드 오픈 시, 투르바테크, 축하합니다 표시 삭제
        if (null != infoCharacterData)
        {
            // The info panel and the first floor stay hidden until the reveal turns them back on:
            // PlayCharacterInfo re-shows the panel and SetFloor re-shows floor 0.
            m_charInfoView.gameObject.SetActive(false);
            m_floor[0].gameObject.SetActive(false);
        }
        LoadCharPackBox(noPackImage);
    }

    /// <summary>
    /// The previous box is destroyed first, so a restart never leaves two boxes under the root.
    /// With noPackImage set, the box is only removed.
    /// </summary>
    private void LoadCharPackBox(bool noPackImage = false)
    {
        MBUtil.DestroyImmediateObject(objPackbody);
        objPackbody = null;
        if (noPackImage == false)
        {
            objCharacterPack.SetActive(true);
            objPackbody = MBUtil.LoadPrefabInitTransform(MBUtil.GetOpenPackResName(packType), objPackbodyRoot);
            objPackbody.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            objPackbody.transform.localPosition = new Vector3(0, -30f, 0);

            // GetComponentsInChildren also returns tweeners on the root object itself, not only on
            // its descendants.
            listTweenPackbody = objPackbodyRoot.transform.GetComponentsInChildren<UITweener> ();
            
            for(int i=0;i<listTweenPackbody.Length;i++)
            {
                // UIWidgetComponent 용
                if(listTweenPackbody[i] is TweenAlpha)
                {
                    // A disabled tween does not update, so the alpha is set to its start value by
                    // hand so the widget does not show its old value.
                    TweenAlpha alpha = listTweenPackbody[i] as TweenAlpha;
                    alpha.value = alpha.from;
                }

                // Factor 0 and disabled keep the box frozen at its start pose until
                // PlayOpenCharacterPack enables the tweens.
                listTweenPackbody[i].tweenFactor = 0;
                listTweenPackbody[i].enabled = false;
            }
        }
    }

    /// <summary>
    /// During a rebuy, the first back press asks for confirmation, and confirming runs _action. If
    /// the rebuy-finish popup exists instead, it is closed and the popup leaves without asking.
    /// Another press while the confirmation is open closes the confirmation. Outside a rebuy, the
    /// shared close path runs directly.
    /// </summary>
    public override void OnClickedBackKey()
    {
        if (MBMainFrame.s_bRebuy_Friends)
        {
            Action _action = () =>
            {
                MBMainFrame.s_bRebuy_Friends = false;

                base.OnClickedBackKey();
                _OnClickedBackKey();

                // 재구매 종료시 보유 카드 갱신
                if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._100_CHARACTER_MANAGE)
                {
                    Scene100CharacterManageNew _charManageScene = MBSceneManager.Instance().GetCurrentSceneState()
                        as Scene100CharacterManageNew;

                    if (_charManageScene != null)
                    {
                        _charManageScene.RefreshUserCharacterElement();
                    }
                }
            };

            if (null == popup)
            {
                if (shopInfomation.m_RebuyEventFinishPopup)
                {
                    MBMainFrame.s_bRebuy_Friends = false;

                    shopInfomation.m_RebuyEventFinishPopup.CloseStart();
                    _OnClickedBackKey();
                }
                else
                {
                    popup = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.shop_friends_alert_close, true);
                    popup.m_onBtn0 = _action;
                }
            }
            else
            {
                popup.CloseStart();
            }
        }
        else
        {
            _OnClickedBackKey();
        }
    }

    private void _OnClickedBackKey()
    {
        // If a two-button popup is on top of the state stack, the back key goes to it and this
        // popup stays open.
        if (MBUIStateManager.Instance.m_sSceneState.Peek() is MBBasicBtn2Popup)
        {
            MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
        }
        else
        {
            if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._100_CHARACTER_MANAGE)
            {
                Scene100CharacterManageNew _charManageScene = MBSceneManager.Instance().GetCurrentSceneState()
                    as Scene100CharacterManageNew;

                if (_charManageScene != null)
                {
                    _charManageScene.RefreshUserCharacterElement();
                    _charManageScene.ResetScrollPosition();
                }
            }

            // The adventure popup is looked up by its resource path. If it is loaded with an equip
            // popup, its character list and bonus view are rebuilt after the reveal.
            string viewname = string.Format("{0}Popup_Adventure", MBResConst.UI_POPUP_PATH);

            FMAdventurePopup _fmAdventurePopup =
                    MBUIStateManager.Instance.GetLoadedPopup(viewname) as FMAdventurePopup;

            if (_fmAdventurePopup != null)
            {
                if (_fmAdventurePopup.EquipPopup != null)
                {
                    // 오픈팩 끝났을 때도 강화재행으로 목록 한번 더 갱신
                    _fmAdventurePopup.EquipPopup.CharControl.RefreshList();
                    _fmAdventurePopup.EquipPopup.CharControl.InitCharacter(_fmAdventurePopup.EquipPopup.CharControl.BonusInfo);
                }
            }

            base.OnClickedBackKey();
        }
    }

    /// <summary>
    /// Both grade effects stay off until PlayCharacterInfo picks one. The equip button returns to
    /// its enabled state for the new character.
    /// </summary>
    private void AnimateOpenPack()
    {
        m_premiumEFF.SetActive(false);
        m_nomalEff.SetActive(false);
        SetEquipFriendBT(true);
        if (clickedCharacterPack == false)
        {
            clickedCharacterPack = true;
            StartCoroutine(Play());
        }
    }

    /// <summary>
    /// For a list of 3, clicks show list[1], then list[2], then close when currentIndex reaches 3.
    /// A list of 0 or 1 entries closes on the first click.
    /// </summary>
    public void OnClickDone()
    {
        if (currentIndex < listInfoCharacterData.Count)
        {
            EventQueueOpenNextCharacter();
        }
        else
        {
            CloseStart();
        }
    }

    public void OnClickCharacterScene()
    {
        Debug.LogRed(" # 확인 버튼 클릭");
        OnClickedBackKey();

        // [Kor50841] 캐릭터 뽑기 이벤트 채널 마이그레이션
        // 팝업 중에 이벤트베너 확인 가능하도록 한다.
        if (m_channelRestorePop != null)
        {
            m_channelRestorePop.SetActiveWithoutAnimator(true);
        }
    }

    public void ClosePopupWithSystemPopup()
    {
        base.OnClickedBackKey();

        OnClickCharacterScene();
    }

    /// <summary>
    /// Checks the bounds again, so direct callers cannot read past the end; an exhausted list makes
    /// the call do nothing.
    /// </summary>
    public void EventQueueOpenNextCharacter()
    {
        if (currentIndex < listInfoCharacterData.Count)
        {
            infoCharacterData = listInfoCharacterData[currentIndex];
            currentIndex++;
            StartCoroutine(PlayNext());
        }
    }

    /// <summary>
    /// Only resets the pack and clears the start guard; a following AnimateOpenPack is what starts
    /// Play again.
    /// </summary>
    [ContextMenu("연출 재시작")]
    public void EventQueueRestart()
    {
        SetupCharacterPack();
        clickedCharacterPack = false;
    }

    public void OnClickCardPack()
    {
    }

    /// <summary>
    /// In pack mode, each step waits for the one before it. With the defaults, the model appears
    /// 0.5 seconds after the box and then 2 seconds later, and the buttons come 2 seconds after the
    /// model. In detail mode, every step starts at the same moment, so each delay counts from the
    /// start: with the defaults, the box at 0, the model at 2, the buttons at 2 and the info at 6
    /// seconds.
    /// </summary>
    IEnumerator Play()
    {
        // Yields before any step, so the rest of Start finishes before the first reveal step runs.
        yield return new WaitForSeconds(0f);

        if (characterPopupType == CharacterPopupType.CharacterPack)
        {
            if (packType != PACK_TYPE.NONE)
                yield return StartCoroutine(PlayOpenCharacterPack(delayCharacterPackOpenEffect));

            yield return StartCoroutine(PlayOpenCharacterModel(delayCharacterModel));
            
            StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect));
            
            StartCoroutine(PlayOpenButton(delayOpenButton));
        }
        else if (characterPopupType == CharacterPopupType.CharacterPackDetail)
        {
            if (packType == PACK_TYPE.NONE)
            {
                StartCoroutine(PlayOpenCharacterModel(delayCharacterModel));

                StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect));

                StartCoroutine(PlayCharacterInfo(infoCharacterData, infoCharacterData, delayCharacterInfo));

                StartCoroutine(PlayOpenButton(delayOpenButton));
            }
            else
            {
                StartCoroutine(PlayOpenCharacterPack(delayCharacterPackOpenEffect));

                StartCoroutine(PlayOpenCharacterModel(delayCharacterModel));

                StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect));

                StartCoroutine(PlayCharacterInfo(infoCharacterData, infoCharacterData, delayCharacterInfo));

                StartCoroutine(PlayOpenButton(delayOpenButton));
            }
        }
    }

    /// <summary>
    /// The pack box is dropped with noPackImage = true, and every delay is shortened by
    /// durationCharacterPackOpen, because no box has to open first.
    /// </summary>
    IEnumerator PlayNext()
    {
        yield return new WaitForSeconds(0f);

        SetupCharacterPack(true);
        
        // 이벤트 큐런터 연출은 진동 및 등급업 연출 이펙트가 없음
        if (characterPopupType == CharacterPopupType.CharacterPack)
        {
            // With the defaults this is 2 - 2 = 0, so the next model loads at once, and the
            // buttons follow after 2 - 2 = 0 seconds.
            yield return StartCoroutine(PlayOpenCharacterModel(delayCharacterModel - durationCharacterPackOpen));

            StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect - durationCharacterPackOpen));
            
            StartCoroutine(PlayOpenButton(delayOpenButton - durationCharacterPackOpen));
        }
        else if (characterPopupType == CharacterPopupType.CharacterPackDetail)
        {
            StartCoroutine(PlayOpenCharacterModel(delayCharacterModel - durationCharacterPackOpen));
            
            StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect - durationCharacterPackOpen));

            // The info panel for the next character comes after 6 - 2 = 4 seconds with the
            // defaults.
            StartCoroutine(PlayCharacterInfo(infoCharacterData, infoCharacterData, delayCharacterInfo - durationCharacterPackOpen));

            StartCoroutine(PlayOpenButton(delayOpenButton - durationCharacterPackOpen));
        }
        else
        {
            StartCoroutine(PlayOpenCharacterModel(delayCharacterModel - durationCharacterPackOpen));

            StartCoroutine(PlayOpenCharacterModelEffect(delayCharacterModelEffect - durationCharacterPackOpen));

            StartCoroutine(PlayOpenButton(delayOpenButton - durationCharacterPackOpen));
        }
    }
    
    /// <summary>
    /// Restarts every collected tween from 0 and plays the opening sound. It waits afterwards, so a
    /// caller that yields on it is held for the given delay.
    /// </summary>
    IEnumerator PlayOpenCharacterPack(float delay)
    {
        for(int i =0;i<listTweenPackbody.Length;i++)
        {
            listTweenPackbody[i].tweenFactor = 0;
            listTweenPackbody[i].enabled = true;
            listTweenPackbody[i].PlayForward();
        }
        MBSoundManager.Instance().PlayOneShot("open_card2", 1);
        yield return new WaitForSeconds(delay);
    }

    IEnumerator PlaySoundCharacter(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        if (characterPopupType == CharacterPopupType.CharacterPack)
        {
            // Pack 연출 시 이펙트 사운드가 주어지지 않음
        }
        else if (characterPopupType == CharacterPopupType.CharacterPackDetail)
        {
            // 승급 연출 시 이펙트 사운드가 주어지지 않음
        }
        else
        {
            // 이벤트 큐런터 연출은 진동 및 등급업 연출 이펙트가 없음
        }
    }

    IEnumerator PlayOpenCharacterModel(float delay)
    {
        yield return new WaitForSeconds(delay);

        // The model root gets a fixed position, a small yaw and unit scale before each reveal.
        objRootCharacter.transform.localPosition = new Vector3(0f, 0f, -400f);
        objRootCharacter.transform.localRotation = Quaternion.Euler(new Vector3(0f, -10f, 0f));
        objRootCharacter.transform.localScale = new Vector3(1, 1, 1);

        SetFloor(infoCharacterData.GetCharacterData().m_eGrade);

        objCharacterPack.SetActive(false);

        MBChessMan _chessMan = null;

        // Lower-casing the key makes model names that differ only in case share one cached object.
        string modelName = infoCharacterData.GetCharacterData().m_strModel.ToLower();
        if (dicObjCharacter.ContainsKey(modelName))
        {
            _chessMan = dicObjCharacter[modelName].GetComponent<MBChessMan>();
        }
        else
        {
            // The loader's callback keeps the new object inactive and its component disabled until
            // scale and shadow are set. The yield waits for loading to finish.
            yield return StartCoroutine(MBUtil.LoadChessmanObject(infoCharacterData.GetCharacterData(), objRootCharacter, delegate (MBChessMan chessMan)
            {
                _chessMan = chessMan;
                _chessMan.gameObject.SetActive(false);
                _chessMan.enabled = false;
            }));

            // Checked again after the yield, because another PlayOpenCharacterModel running at the
            // same time may have added the same key; Add throws on a duplicate.
            if (!dicObjCharacter.ContainsKey(modelName))
                dicObjCharacter.Add(modelName, _chessMan.gameObject);
        }

        // Base scale is 1000, multiplied by a positive m_fCharScale. For example, 1.2 gives 1200,
        // while 0 or a negative value keeps 1000.
        float fScale = 1000f;
        if (infoCharacterData.GetCharacterData().m_fCharScale > 0)
        {
            fScale = 1000f * infoCharacterData.GetCharacterData().m_fCharScale;
        }

        // Material-type characters get a narrower shadow, 130 wide against 268 for the others; the
        // height follows from the width.
        if (infoCharacterData.MaterialType > 0)
        {
            m_shadowImg.GetComponent<UISprite>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            m_shadowImg.GetComponent<UISprite>().width = 130;
        }
        else
        {
            m_shadowImg.GetComponent<UISprite>().keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
            m_shadowImg.GetComponent<UISprite>().width = 268;
        }

        _chessMan.transform.localScale = Vector3.one * fScale;

        // The previous model is only hidden; it stays in dicObjCharacter for reuse.
        if (objCharacter != null)
            objCharacter.SetActive(false);

        objCharacter = _chessMan.gameObject;
        objCharacter.SetActive(true);
        
        _chessMan.SetAppearance();
        // The component is disabled again after SetAppearance, so the model only plays its
        // animator here.
        _chessMan.enabled = false;
        Animator anim = objCharacter.GetComponent<Animator>();
        // AlwaysAnimate keeps the animator running even when its renderers are culled.
        anim.cullingMode = AnimatorCullingMode.AlwaysAnimate;
        // Only the model's own rotation is zeroed; the root keeps its -10 degree yaw.
        objCharacter.transform.localRotation = Quaternion.Euler(Vector3.zero);
    }

    private void SetFloor(MB_CARD_GRADE grade)
    {
        m_floor[0].gameObject.SetActive(true);
        m_floor[1].spriteName = m_floor[0].spriteName = GetFloorSpriteName(grade);
    }

    /// <summary>
    /// LV_2 maps to cobalt, LV_3 and LV_4 to red, and LV_5 and LV_6 to yellow. Any other grade
    /// falls through to the sky floor.
    /// </summary>
    public static string GetFloorSpriteName(MB_CARD_GRADE grade)
    {
        string spriteName;
        switch (grade)
        {
            case MB_CARD_GRADE.LV_2:
                spriteName = "img_floor_cobal";
                break;

            case MB_CARD_GRADE.LV_3:
            case MB_CARD_GRADE.LV_4:
                spriteName = "img_floor_red";
                break;

            case MB_CARD_GRADE.LV_5:
            case MB_CARD_GRADE.LV_6:
                spriteName = "img_floor_yellow";
                break;

            default:
                spriteName = "img_floor_sky";
                break;
        }

        return spriteName;
    }

    IEnumerator PlayOpenCharacterModelEffect(float delay)
    {
        yield return new WaitForSeconds(delay);
    }

    /// <summary>
    /// Shop info is refreshed before the buttons appear. When the buy button is visible, a
    /// price-specific event balloon is attached for gold or diamond items; other price types get
    /// none.
    /// </summary>
    IEnumerator PlayOpenButton(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        objButtonRoot.SetActive(true);
        shopInfomation.UpdateShopInfo();
        if (shopInfomation.shopItem != null && shopInfomation.visibleBuyButton)
        {
            if(shopInfomation.shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.GOLD)
            {
                MBUtil.SetEventTextBalloon_Landmark_Friends(objButtonRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Friends_Normal_EventUI));
            }

            if (shopInfomation.shopItem.eTypePrice == MB_SHOP_TYPE_PRICE.DIAMOND)
            {
                MBUtil.SetEventTextBalloon_Landmark_Friends(objButtonRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Friends_Primium_EventUI));
            }
        }
    }

    /// <summary>
    /// The parameter hides the field of the same name, so this shows the character passed in, even
    /// if the field changes during the delay.
    /// </summary>
    IEnumerator PlayCharacterInfo(MBInfoCharacterData infoCharacterData, MBInfoCharacterData infoCharacterDataBefore, float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        if (m_charInfoView != null)
        {
            // The banner appears only when stored star-point info has a positive total; otherwise
            // both banner parts are hidden.
            if (MBGlobal.m_starPointInfo != null && MBGlobal.m_starPointInfo.m_update_total_point > 0)
            {
                m_starPoint.SetActive(true);

                // Shows the point times the multiplier; for example, 10 × 2 shows 20. The
                // multiplier tag appears only when the multiplier is above 1.
                MBUtil.SetTextMultiLabel(m_starPointLabel, (MBGlobal.m_starPointInfo.m_update_point * MBGlobal.m_starPointInfo.m_update_multiple).ToString());
                if (MBGlobal.m_starPointInfo.m_update_multiple > 1)
                {
                    m_starPointTag.SetActive(true);
                    m_starPointTagLabel.text = string.Format(MBText.event_starpoint_get_point_multi, MBGlobal.m_starPointInfo.m_update_multiple);
                }
                else
                {
                    m_starPointTag.SetActive(false);
                }

                if (m_starPointBg != null && m_starPointLabelSub != null)
                {
                    // m_starPointLabel is a GameObject, so its UILabel is fetched to set the
                    // outline colour.
                    UILabel lbLabel = m_starPointLabel.GetComponent<UILabel>();

                    // Background sprite and text colours follow the star-point UI type; any type
                    // not listed falls back to the landmark look.
                    if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eLandmark)
                    {
                        m_starPointBg.spriteName = "bg_sp";
                        // 漆칠 RGB (27,76,27)
                        lbLabel.effectColor = new Color(27f / 255f, 76f / 255f, 27f / 255f);
                        m_starPointLabelSub.color = new Color(27f / 255f, 76f / 255f, 27f / 255f);
                    }
                    else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eCharacter)
                    {
                        // 캐릭은 핑크,보라+그라데이션
                        m_starPointBg.spriteName = "bg_sp_1";
                        // 漆칠 RGB (111,0,71)
                        lbLabel.effectColor = new Color(111f / 255f, 0f / 255f, 71f / 255f);
                        m_starPointLabelSub.color = new Color(111f / 255f, 0f / 255f, 71f / 255f);
                    }
                    else if (Popup_StarPoint.GetUIType() == Popup_StarPoint.eUIType.eSkill)
                    {
                        // 스킬은 핑크+그라데이션
                        m_starPointBg.spriteName = "bg_sp_2";
                        // 漆칠 RGB (128,24,0)
                        lbLabel.effectColor = new Color(128f / 255f, 24f / 255f, 0f / 255f);
                        m_starPointLabelSub.color = new Color(128f / 255f, 24f / 255f, 0f / 255f);
                    }
                    else
                    {
                        // 초기화
                        m_starPointBg.spriteName = "bg_sp";
                        // 漆칠 RGB (27,76,27)
                        lbLabel.effectColor = new Color(27f / 255f, 76f / 255f, 27f / 255f);
                        m_starPointLabelSub.color = new Color(27f / 255f, 76f / 255f, 27f / 255f);
                    }

                }

            }
            else
            {
                m_starPoint.SetActive(false);
                m_starPointTag.SetActive(false);
            }

            // Material characters hide the name, experience, flag, apply button and stats, and
            // show the material guide instead.
            bool isCon = (infoCharacterData.MaterialType > 0);
            m_charInfoView.m_nameText.enabled = !isCon;
            m_charInfoView.m_progressExp.gameObject.SetActive(!isCon);
            m_charInfoView.m_flag.gameObject.SetActive(!isCon);
            m_charInfoView.m_objApplyBtn.SetActive(!isCon);
            m_charInfoView.StatObj.gameObject.SetActive(!isCon);
            m_charInfoView.MaterialGuideObj.SetActive(isCon);

            if (m_charInfoView.MaterialGuideObj.activeSelf)
            {
                m_charInfoView.MaterialName.text = "콘";

                // Grade LV_6 uses its own explanation text; every other grade uses the short one.
                string _strExp = infoCharacterData.m_objChar.m_eGrade == MB_CARD_GRADE.LV_6 ?
                    MBText.exp_con_explanation : MBText.exp_con_explanation_s;

                m_charInfoView.MaterialExplain.text = string.Format(_strExp, infoCharacterData.MaterialMultiply);

                TimeSpan elapsed = infoCharacterData.MultiplyExposedTime;
                // Picks the largest units that are set: 1 day 5 hours uses format 04; 2 days 0
                // hours uses 05 whatever the minutes; 3 hours 20 minutes uses 03; 3 hours 0
                // minutes uses 01; 45 minutes uses 02. Under a minute matches no branch, and the
                // label keeps its earlier text.
                if (elapsed.Days > 0 && elapsed.Hours > 0)
                {
                    m_charInfoView.MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_04, infoCharacterData.MaterialMultiply, elapsed.Days, elapsed.Hours);
                }
                else if (elapsed.Days > 0 && elapsed.Hours == 0)
                {
                    m_charInfoView.MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_05, infoCharacterData.MaterialMultiply, elapsed.Days);
                }
                else if (elapsed.Hours > 0 && elapsed.Minutes > 0)
                {
                    m_charInfoView.MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_03, infoCharacterData.MaterialMultiply, elapsed.Hours, elapsed.Minutes);
                }
                else if (elapsed.Hours > 0 && elapsed.Minutes == 0)
                {
                    m_charInfoView.MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_01, infoCharacterData.MaterialMultiply, elapsed.Hours);
                }
                else if (elapsed.Minutes > 0)
                {
                    m_charInfoView.MaterialRemainGuide.text = string.Format(MBText.exp_con_buff_time_02, infoCharacterData.MaterialMultiply, elapsed.Minutes);
                }
            }

            // The panel is activated before SetView, and each tween that is present is then
            // replayed from factor 0.
            m_charInfoView.gameObject.SetActive(true);
            m_charInfoView.SetView(infoCharacterData, 1, false, true);

            TweenPosition tweenPos = m_charInfoView.GetComponent<TweenPosition>();
            if (tweenPos != null)
            {
                tweenPos.tweenFactor = 0f;
                tweenPos.PlayForward();
            }
            TweenRotation tweenRot = m_charInfoView.GetComponent<TweenRotation>();
            if (tweenRot != null)
            {
                tweenRot.tweenFactor = 0f;
                tweenRot.PlayForward();
            }
            TweenAlpha tweenAlpha = m_charInfoView.GetComponent<TweenAlpha>();
            if (tweenAlpha != null)
            {
                tweenAlpha.tweenFactor = 0f;
                tweenAlpha.PlayForward();
            }

            // The grade's integer value decides the effect: above 3 shows the premium effect, and
            // 3 or below shows the normal one.
            bool ismhero = (int)infoCharacterData.GetCharacterData().m_eGrade > 3;
            m_premiumEFF.SetActive(ismhero);
            m_nomalEff.SetActive(!ismhero);
        }
    }

    /// <summary>
    /// Equipping takes one of two paths. If the character-management scene exists, it is updated
    /// locally and syncs when it needs to. Otherwise, a deck-save request is sent, and the main
    /// menu and open scenes are updated only after it succeeds.
    /// </summary>
    public void EquipCharacter()
    { 
        // 보유 캐릭터 씬이 살아있는지 확인
        Scene100CharacterManageNew _charManageScene = Scene100CharacterManageNew.m_scene100Char;

        // 캐릭터 보유 씬 진입했을 때
        if (_charManageScene != null)
        {
            Scene100CharacterManageNew _instance = Scene100CharacterManageNew.m_scene100Char;

            // The equipped character is stored first, because the tab refresh, voice, sync and
            // event lookup below all read it.
            MBUserInfo.Instance.usingCharacter = infoCharacterData;

            // 보유 캐릭터 탭으로 갱신
            _instance.SetTab(0, null);

            // 보유 캐릭터 씬이 살아있으면 카드 동기화를 팝업 닫힐 때 해준다.
            _instance.IsCardUsingNeedToSync = true;

            // 캐릭터 착용 보이스 사운드 설정
            MBSoundManager.Instance().PlayCharacterVoice(infoCharacterData.m_nId, "gamestart", 0f);

            // 보유 캐릭터 씬이 살아있으면 팝업 삭제 후, 선택한 캐릭터 UI로 갱신을 위해, UI 갱신
            _instance.CharMainSelection = null;
            _instance.RefreshUserCharacterElement();

            // 보유 캐릭터 씬이 살아 있으면, 팝업 닫힐 때 카드 동기화를 하도록 listener 달아준다.
            _instance.SyncUsingCardIfNeeded();

            // 캐릭터 카드 다른 씬에 있어도 전용 이벤트 가져와서 돈다.
            FMCharDiceEvent _eventData = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId,
                MBUserInfo.Instance.usingDice.m_dataId);

            bool _isOpenPopup = FMCharDiceEvent.IsOpenPopup(MBUserInfo.Instance.usingCharacter.m_nId,
                MBUserInfo.Instance.usingDice.m_dataId);

            // The event popup opens only if the character and dice pair has an event with a popup
            // name, the scene root exists, and the event popup has not been opened already.
            if (_eventData != null && string.IsNullOrEmpty(_eventData.PopUpName) == false &&
                _instance.m_root != null && _isOpenPopup == false)
            {
                MBUIStateManager.Instance.PushPopUpEventSet(_eventData.PopUpName, _instance.m_root);
            }
        }
        else
        {
            // 보유 캐릭터 씬 진입하기전, 캐릭터 착용할 수 있다.
            MBUserInfo.Instance.usingCharacter = infoCharacterData;

            // 카드덱 닫을 때 DB에 갱신하도록
            StartCoroutine(MBNetworkHTTP.Instance().RequestFuncSaveCharacterDeck(new NetResponse(delegate(NetResponse result)
            {
                if (result.isSuccess())
                {
                    if (MBUtil.GetScene010MainMenu().CharacterUI != null)
                    {
                        MBUtil.GetScene010MainMenu().CharacterUI.SetCharacter(MBUserInfo.Instance.usingCharacter.GetCharacterData());
                        MBUtil.GetScene010MainMenu().CharacterUI.SetDice(MBUserInfo.Instance.usingDice.GetDiceData().m_strAniFileReady);
                    }

                    FMCharDiceEvent _eventData = FMCharDiceEvent.GetEventInfo(MBUserInfo.Instance.usingCharacter.m_nId,
                        MBUserInfo.Instance.usingDice.m_dataId);

                    bool _isOpenPopup = FMCharDiceEvent.IsOpenPopup(MBUserInfo.Instance.usingCharacter.m_nId,
                        MBUserInfo.Instance.usingDice.m_dataId);

                    if (_eventData != null && string.IsNullOrEmpty(_eventData.PopUpName) == false &&
                        this.gameObject != null && _isOpenPopup == false)
                    {
                        MBUIStateManager.Instance.PushPopUpEventSet(_eventData.PopUpName, this.gameObject);
                    }

                    // 캐릭터 보유 씬이 살아있는 지 검사
                    if (MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck)
                    {
                        Scene021CardDeck _scene021CardDeck = MBSceneManager.Instance().GetCurrentSceneState() as Scene021CardDeck;
                        _scene021CardDeck.m_landTab.SetMyCharIcon();
                    }

                    if (MBSceneManager.Instance().GetCurrentSceneState() as Scene200DiceManage)
                    {
                        Scene200DiceManage _scene200DiceManage = MBSceneManager.Instance().GetCurrentSceneState() as Scene200DiceManage;
                        _scene200DiceManage.UpdateUsedDice();
                    }
                }
            })));
        }

        // The equip button switches to its done state right after the call, without waiting for
        // the save response.
        SetEquipFriendBT(false);
    }

    private void SetupShop()
    {
        // Falls back to an MBShopInfomation component on the same object when none was assigned.
        if (null == shopInfomation) { shopInfomation = GetComponent<MBShopInfomation>(); }
        if (null != shopInfomation)
        {
            shopInfomation.shopItem = MBOpenPackPopup.shopItem;
        }
    }

    private void SetEquipFriendBT(bool visible)
    {
        objEquipBtnOn.SetActive(visible);
        objEquipBtnOff.SetActive(!visible);
        // The equip button's scale is reset to 0.9 each time the state changes.
        objEquipBtnOnBT.transform.localScale = Vector3.one * 0.9f;

        // After equipping, the info view is drawn again for the current character.
        if (!visible)
            m_charInfoView.SetView(infoCharacterData, 1, false, true);
    }

    /// <summary>
    /// The shop item is copied again before buying, so the purchase uses the current value of
    /// MBOpenPackPopup.shopItem.
    /// </summary>
    public void OnClickBuyItem()
    {
        if (null != shopInfomation)
        {
            shopInfomation.shopItem = MBOpenPackPopup.shopItem;
            shopInfomation.onResultBuy = OnBuyItem;
            shopInfomation.BuyItem(this);
        }
        else
        {
            throw new NullReferenceException("shopInfomation is Null.");
        }
    }

    /// <summary>
    /// The floor and shadow fades replay on every result. Only a result with at least one character
    /// restarts the reveal with the first one: EventQueueRestart clears the start guard, and
    /// AnimateOpenPack then starts Play.
    /// </summary>
    void OnBuyItem(BuyItemResponse result)
    {
        TweenAlpha alpha = m_foorBg.GetComponent<TweenAlpha>();
        alpha.ResetToBeginning();
        alpha.Play(true);

        TweenAlpha shadowAlpha = m_shadowImg.GetComponent<TweenAlpha>();
        shadowAlpha.ResetToBeginning();
        shadowAlpha.Play(true);

        // 한정판이라서 하나만 받아온다.
        if (result.m_chars.Count > 0)
        {
            infoCharacterData = result.m_chars[0];

            if(onBuyItem != null)
            {
                onBuyItem(result);
            }

            //상점 구매한 결과를 받으면 EventQueueRestart 호출.
            EventQueueRestart();
            AnimateOpenPack();
        }
    }
}
