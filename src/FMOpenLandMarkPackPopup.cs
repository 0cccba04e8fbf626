/*
 * Shows the result of opening a landmark card pack, reached either from the shop or from the
 * mailbox (m_bShop). InitLandMarkPack merges the drawn cards into m_cardDic, sets the top menu and
 * starts CoAnimation. PostAppear then enables the buttons, runs the shop or mail branch and starts
 * any tutorial balloons. Retry buys the pack again and Next claims a reward mail; both call Clear
 * and then InitLandMarkPack with the new cards, so Clear must run first or old cards stay in the
 * dictionary. OnDisable undoes the top menu state set in InitLandMarkPack.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class FMOpenLandMarkPackPopup : MBPopupLayer
{
	[Header("FMOpenLandMarkPackPopup")]
	public UILabel SaleRetryCntTooltipDesc;
	public UILabel SaleTooltipDesc;
    public UILabel RetryPrice;
    public UILabel SalePrice;
    public UILabel RemainMailCount;
    public UILabel BuildingViewDesc;
    public UISprite PriceIcon;

	public UIButton ConfirmButton;
	public GameObject RetryButton;
	public UIButton NextButton;
    public UIButton BuildingViewButton;
    public UIButton CardViewButton;
    public UIAnchor BuildingViewAnchor;
    public UIAnchor CardViewAnchor;

    public GameObject SaleEventTooltip;
    public GameObject SaleRetryCtnTooltip;

    public FMStarPointInfo StarPoint;
    public MBShopInfomation ShopInfomation;
    public FMPackNationControl NationControl;
    public FMPackCardControl CardControl;

    /// <summary>
    /// This is the item that OnClickRetry buys again; it is static and assigned outside this class,
    /// so every instance shares it.
    /// </summary>
    public static MBShopItem ShopItem;

    /// <summary>
    /// Time of the last tap, shared by OnClickRetry and OnClickNextMail, so a tap on either button
    /// within 0.2 seconds of a tap on the other is also dropped.
    /// </summary>
    private float m_fRealtimeSinceStartupLast = 0;

    private PACK_TYPE m_ePackType = PACK_TYPE.NONE;
    private bool m_bShop;
    private bool m_bNormalTab;
    /// <summary>
    /// False from InitLandMarkPack until PostAppear; while it is false, the back key never reaches
    /// OnClickConfirm.
    /// </summary>
    private bool m_bClosable;
    /// <summary>
    /// Becomes true when any card of the current batch carries the server new tag, stays true until
    /// Clear, and is passed to CardControl.InitCard.
    /// </summary>
    private bool m_bNew;
    /// <summary>
    /// Added to the user's gold in PostAppear and reset to zero by Clear.
    /// </summary>
    private int m_nMaxLevelReward = 0;

    /// <summary>
    /// Landmark reward mails of the open mailbox tab, collected by PostAppearMail; OnClickNextMail
    /// always claims element 0.
    /// </summary>
    public List<MBMailInfo> m_landmarkMailList = new List<MBMailInfo>();
    /// <summary>
    /// Cards keyed by id. A repeated id is not added again; instead, m_nAddExpValue of the first
    /// card object with that id is increased, so ids 7, 7, 9 give two entries, with card 7 raised
    /// by one.
    /// </summary>
    private Dictionary<int, MBInfoCard> m_cardDic = new Dictionary<int, MBInfoCard>();

    public int MaxLevelReward { get { return m_nMaxLevelReward; } set { m_nMaxLevelReward = value; } }

    [HideInInspector]
    public bool m_visibleBuyButton;

    /// <summary>
    /// Called with the purchase response after a retry has rebuilt the popup.
    /// </summary>
    private Action<BuyItemResponse> m_onResultBuy;
    public Action<BuyItemResponse> OnResultBuy { set { m_onResultBuy = value; } }

    /// <summary>
    /// While this building info popup is open, the back key closes it and does nothing else.
    /// </summary>
    private MBUIBuildingInfoPopup m_infoPopup;
    public MBUIBuildingInfoPopup InfoPopup { set { m_infoPopup = value; } }

    [Header("Tutorial")]
    private GameObject m_objTutoGuide;
    private FMTutorialGuide m_tutoguide = null;

    /// <summary>
    /// Current 1-based step, shared by SetGuideView and SetTutorial; PostAppear sets it to 1 and
    /// each balloon action adds one.
    /// </summary>
    private int m_nTutorialIdx;
    /// <summary>
    /// Set by InitLandMarkPack during the FreeCardResult main tutorial step and not reset by Clear;
    /// it makes PostAppear run SetTutorial and makes the back key offer to quit.
    /// </summary>
    private bool m_bTutorial;

    /// <summary>
    /// Two-step guide: step 1 shows one balloon whose action calls NextGuide, and step 2 removes
    /// the balloon, sets CurrentTutoState to Max and saves step -1 for OpenCardPackGuide.
    /// </summary>
    public void SetGuideView()
    {
        string strPrefabName = "Tutorial_balloon";
        // The balloon prefab is loaded on the first step only and reused by later steps of both
        // SetGuideView and SetTutorial, which share m_objTutoGuide.
        if (m_objTutoGuide == null)
        {
            m_objTutoGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + strPrefabName, gameObject, true, 1);
            if (m_objTutoGuide != null)
            {
                m_tutoguide = m_objTutoGuide.GetComponent<FMTutorialGuide>();
                m_tutoguide.SetSortOrder(2);
                m_tutoguide.SetBg(true);
            }
        }

        // fParam2 is passed unchanged by every step; only fParam1 varies per case.
        Vector3 fParam1 = new Vector3(100f, 100f, 100f);
        Vector3 fParam2 = new Vector3(100f, 100f, 100f);
        Action action = () =>
        {
            NextGuide();
            return;
        };

        switch (m_nTutorialIdx)
        {
            case 1:
            {
                fParam1 = new Vector3(-214f,  -35f, 0);
                m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, fParam1, false, fParam2, MBText.tutorial_force_land_result_step1_tch, action);
                break;
            }
            case 2:
            {
                // The tutorial state is saved only when the balloon object exists.
                if (m_objTutoGuide != null)
                {
                    Destroy(m_objTutoGuide);

                    MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                    MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.OpenCardPackGuide, -1);
                }
                break;
            }
        }
    }

    /// <summary>
    /// The step sequence depends on the number of distinct cards. With fewer than six, step 1 uses
    /// the RightUp balloon, steps 2 and 3 use LeftDown, and step 4 removes the balloon without
    /// saving any state. With six or more, a Left balloon comes first, so removal and saving
    /// OpenCardPackGuide happen at step 5. Each balloon's action calls NextTutorial.
    /// </summary>
    public void SetTutorial()
    {
        string strPrefabName = "Tutorial_balloon";
        if (m_objTutoGuide == null)
        {
            m_objTutoGuide = MBUtil.LoadPrefabOrigTransform(MBResConst.UI_COMMON_PATH + strPrefabName, gameObject, true, 1);
            if (m_objTutoGuide != null)
            {
                m_tutoguide = m_objTutoGuide.GetComponent<FMTutorialGuide>();
                m_tutoguide.SetSortOrder(2);
                m_tutoguide.SetBg(true);
            }
        }

        Vector3 fParam1 = new Vector3(100f, 100f, 100f);
        Vector3 fParam2 = new Vector3(100f, 100f, 100f);
        Action action = () =>
        {
            NextTutorial();
            return;
        };

        // m_cardDic counts distinct ids, so five copies of one card give a count of 1 and take the
        // shorter sequence.
        if (m_cardDic.Count < 6)
        {
            switch (m_nTutorialIdx)
            {
                case 1:
                {
                    fParam1 = new Vector3(847f,  214f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, fParam1, false, fParam2, MBText.tutorial_force_land_result_step2_tch, action);
                    break;
                }
                case 2:
                {
                    fParam1 = new Vector3(423f,  -217f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, fParam1, false, fParam2, MBText.tutorial_force_land_result_step3_tch, action);
                    break;
                }
                case 3:
                {
                    fParam1 = new Vector3(423f,  -217f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, fParam1, false, fParam2, MBText.tutorial_force_land_result_step4_end, action, true, true);
                    break;
                }
                case 4:
                {
                    if (m_objTutoGuide != null)
                    {
                        Destroy(m_objTutoGuide);
                    }
                    break;
                }
            }
        }
        else
        {
            switch (m_nTutorialIdx)
            {
                case 1:
                {
                    fParam1 = new Vector3(-214f,  -35f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.Left, fParam1, false, fParam2, MBText.tutorial_force_land_result_step1_tch, action);
                    break;
                }
                case 2:
                {
                    fParam1 = new Vector3(847f,  214f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.RightUp, fParam1, false, fParam2, MBText.tutorial_force_land_result_step2_tch, action);
                    break;
                }
                case 3:
                {
                    fParam1 = new Vector3(423f,  -217f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, fParam1, false, fParam2, MBText.tutorial_force_land_result_step3_tch, action);
                    break;
                }
                case 4:
                {
                    fParam1 = new Vector3(423f,  -217f, 0);
                    m_tutoguide.SetBalloon(FMTutorialGuide.FM_Event_BallonType.LeftDown, fParam1, false, fParam2, MBText.tutorial_force_land_result_step4_end, action, true, true);
                    break;
                }
                case 5:
                {
                    if (m_objTutoGuide != null)
                    {
                        Destroy(m_objTutoGuide);

                        MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.Max;
                        MBUserInfo.Instance.SaveStepTutorial(FM_TUTORIAL_DESCRIPTION.OpenCardPackGuide, -1);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Balloon action for SetGuideView: advances one step and redraws.
    /// </summary>
    public void NextGuide()
    {
        m_nTutorialIdx++;
        SetGuideView();
    }

    public void NextTutorial()
    {
        Debug.Log1("NextTutorial");
        m_nTutorialIdx++;
        SetTutorial();
    }
    
    /// <summary>
    /// Undoes what InitLandMarkPack set on the top menu; during the FreeCardResult step it also
    /// resets the top menu, passing true as the second argument only when the popup was opened from
    /// the shop.
    /// </summary>
    void OnDisable()
    {
        MBTopInfomation.Instance.m_panelTopMenuXBtn_event.gameObject.SetActive(true);
        MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
        {
            if (m_bShop)
            {
                MBTopInfomation.Instance.TopMenuControl(false, true);
            }
            else
            {
                MBTopInfomation.Instance.TopMenuControl(false, false);
            }
        }
            
    }

    /// <summary>
    /// Called for the first batch and again after each retry or mail claim, each time after Clear.
    /// It sets the top menu, fills m_cardDic, writes the building view text and starts CoAnimation;
    /// buttons stay hidden until PostAppear.
    /// </summary>
    public void InitLandMarkPack(PACK_TYPE _packType, List<MBInfoCard> _cardList, bool _bShop)
    {
        MBTopInfomation.Instance.TopMenuControl(false,true);
        MBTopInfomation.Instance.m_panelTopMenuXBtn_event.gameObject.SetActive(false);
        MBTopInfomation.Instance.m_isOpenPackBuildingPopup = true;

        MBLandData.LoadLandData();

        SetString();

        m_ePackType = _packType;
        m_bShop = _bShop;
        m_bClosable = false;

        Dictionary<MB_NATION, int> cardByNationCode = new Dictionary<MB_NATION, int>();
        bool differentNationCodeExist = false;

        for (int i = 0; i < _cardList.Count; i++)
        {
            // Once a card with the new tag has been seen, later cards no longer change m_bNew.
            if (m_bNew == false)
            {
                m_bNew = _cardList[i].isNewTagForServer;
            }
            if (m_cardDic.ContainsKey(_cardList[i].m_nId))
            {
                m_cardDic[_cardList[i].m_nId].m_nAddExpValue++;
            }
            else
            {
                m_cardDic.Add(_cardList[i].m_nId, _cardList[i]);
            }

            // The first id seen for each nation is kept; a later card of the same nation with
            // another id sets differentNationCodeExist. For ids 10 and 11 of one nation it becomes
            // true; for id 10 twice it stays false.
            if (!cardByNationCode.ContainsKey(_cardList[i].nationCode))
            {
                cardByNationCode.Add(_cardList[i].nationCode, _cardList[i].m_nId);
            }
            else
            {
                if (cardByNationCode[_cardList[i].nationCode] != _cardList[i].m_nId)
                {
                    differentNationCodeExist = true;
                }
            }
        }

        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("화면을 닫으시려면, [FFFF00] 정보보기[-] 를 눌러주세요.");

        // The extra line is appended only when one nation drew two different landmarks.
        if (differentNationCodeExist == true)
        {
            stringBuilder.Append("\n[sub]* 한 국가에 두 종류 이상의 랜드마크가 뽑힌 경우, 가장 마지막에 뽑힌 건물이 보여집니다.");
        }
        BuildingViewDesc.text = stringBuilder.ToString();

        // Takes the item from MBOpenPackPopup, not from the static ShopItem used for retries.
        ShopInfomation.shopItem = MBOpenPackPopup.shopItem;

        // The float cast keeps the division from truncating; a 1920 by 1080 screen gives 1920 /
        // 1080 * 0.1, about 0.178, used as the negative vertical offset of both anchors.
        float padding = (float)Screen.width / Screen.height * 0.1f;
        BuildingViewAnchor.relativeOffset = new Vector2(-0.032f, -padding);
        CardViewAnchor.relativeOffset = new Vector2(-0.032f, -padding);

        NationControl.InitNation();
        StartCoroutine(CoAnimation());

        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
        {
            m_bTutorial = true;
        }
    }

    /// <summary>
    /// Three paths. During the FreeCardResult step it ends that step and closes. From the shop it
    /// closes and reopens the building pack shop, after a confirmation when the rebuy flag is set.
    /// From mail it shows the mailbox popup again and closes.
    /// </summary>
    public void OnClickConfirm()
    {
        // This path returns early, so the gold refresh at the end is skipped.
        if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
        {
            MBGlobal.Instance().m_MainFrame.BuffAlert = false;
            FMMenuTutorialData.Instance().SaveToTuto(FM_Main_Tuto_Step.MainProccess, false);
            MBEventQueue.enableEventQueue_mainMenuFirst = true;

            //탑 바는 보이게 한다. 그러나 포커스는 조정
            MBTopInfomation.Instance.m_panelTopMenuXBtn_event.gameObject.SetActive(true);
            MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;
            MBTopInfomation.Instance.TopMenuControl(false,false);
            MBTopInfomation.Instance.SetActiveOptionButton(true);
            
            CloseStart();
            return;
        }

        if (m_bShop)
        {
            MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;

            // With the rebuy flag set, nothing closes until the user presses OK, but the lines
            // after this branch still run at once.
            if (MBMainFrame.s_bRebuy_Landmark)
            {
                Action okAction = () =>
                {
                    // 상점 팝업이 무조건 열려야함
                    MBMainFrame.s_bRebuy_Landmark = false;
                    CloseStart();
                    Scene400Store1.SetVisibleShop(true, MBShopPopup.StorePopupType.BuildingPack, isSelfClosePopup: true);
                };
                MBBasicBtn2Popup popupUI = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.shop_landmark_alert_close);
                popupUI.m_onBtn0 = okAction;
            }
            else
            {
                CloseStart();
                Scene400Store1.SetVisibleShop(true, MBShopPopup.StorePopupType.BuildingPack, isSelfClosePopup: true);
            }
        }
        else
        {
            MBTopInfomation.Instance.m_isOpenPackBuildingPopup = false;

            // If the mailbox popup is still loaded, it is reactivated and faded in before this
            // popup closes.
            string strPrefab = string.Format("{0}PopUpMailBox", MBResConst.BUNDLE_INGAME_CONST_PATH);
            PopUpMailBox popup = MBUIStateManager.Instance.GetLoadedPopup(strPrefab) as PopUpMailBox;
            if (popup != null)
            {
                popup.gameObject.SetActive(true);
                popup.GetComponent<TweenAlpha>().PlayForward();
            }
            CloseStart();
        }
        MBGlobal.Instance().m_MainFrame.BuffAlert = false;

        // Both the shop and mail paths refresh the gold state, and refresh the main menu's gold
        // label only when that scene is found.
        FMGoldLabelCollectionData.RefreshState();
        var play = MBUtil.GetScene010MainMenu();
        if (play != null)
        {
            play.BottomBtnGroup.RefreshGoldLabelState();
        }
    }

    public void OnClickRetry()
    {
        // Debounce: a tap within 0.2s of the previous tap is dropped, and the timestamp is
        // updated on every tap.
        if (Time.realtimeSinceStartup - m_fRealtimeSinceStartupLast < 0.2f)
        {
            m_fRealtimeSinceStartupLast = Time.realtimeSinceStartup;
            return;
        }
        m_fRealtimeSinceStartupLast = Time.realtimeSinceStartup;

        // The purchase reuses this popup's ShopInfomation but swaps in the static ShopItem and
        // OnResultRetry as the result handler, so a successful buy rebuilds this popup with the
        // new cards.
        if (ShopInfomation != null)
        {
            ShopInfomation.shopItem = ShopItem;
            ShopInfomation.onResultBuy = OnResultRetry;
            ShopInfomation.BuyItem(this);
        }
        MBGlobal.Instance().m_MainFrame.BuffAlert = false;
    }

    /// <summary>
    /// Precondition: m_landmarkMailList is not empty. This holds while NextButton is visible,
    /// because it is shown only when the list has entries.
    /// </summary>
    public void OnClickNextMail()
    {
        if (Time.realtimeSinceStartup - m_fRealtimeSinceStartupLast < 0.2f)
        {
            m_fRealtimeSinceStartupLast = Time.realtimeSinceStartup;
            return;
        }
        m_fRealtimeSinceStartupLast = Time.realtimeSinceStartup;

        string itemName = string.Empty;
        // The item name stays empty when the reward type has no entry in mDicItemTypeInfo, and the
        // open tab picks the normal or social text.
        MBRewardInfo rewardInfo = m_landmarkMailList[0].reward;
        if (MBGlobal.Instance().mDicItemTypeInfo.ContainsKey((int)rewardInfo.itemType))
        {
            FMItemTypeInfo itemTypeInfo = MBGlobal.Instance().mDicItemTypeInfo[(int)rewardInfo.itemType];
            if (itemTypeInfo != null)
            {
                itemName = itemTypeInfo.strName;
            }
        }

        string message = string.Format(m_bNormalTab ? MBText.popup_pack_mail_text : MBText.popup_pack_snsmail_text, itemName, rewardInfo.amount);
        MBBasicBtn2Popup popupUI = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, message);

        // The claim starts only when OK is pressed, and it uses whichever mail is at index 0 at
        // that moment.
        popupUI.m_onBtn0 = () =>
        {
            MBGlobal.Instance().m_MainFrame.BuffAlert = false;
            RequestMailReward(m_landmarkMailList[0]);
        };

    }

    /// <summary>
    /// Switches to the building view: it hides the card controls and shows the building
    /// description, hiding Retry in shop mode and Next in mail mode.
    /// </summary>
    public void OnClickBuildingView()
    {
        CardViewButton.gameObject.SetActive(true);
        BuildingViewButton.gameObject.SetActive(false);
        ConfirmButton.gameObject.SetActive(false);

        if (m_bShop)
        {
            RetryButton.gameObject.SetActive(false);
        }
        else
        {
            NextButton.gameObject.SetActive(false);
        }

        CardControl.gameObject.SetActive(false);
        CardControl.DisableAllCardAnim();
        BuildingViewDesc.enabled = true;
    }

    /// <summary>
    /// Reverses OnClickBuildingView; in mail mode, Next is shown only while landmark mails remain.
    /// </summary>
    public void OnClickCardView()
    {
        CardViewButton.gameObject.SetActive(false);
        BuildingViewButton.gameObject.SetActive(true);
        ConfirmButton.gameObject.SetActive(true);

        if (m_bShop)
        {
            RetryButton.gameObject.SetActive(true);
        }
        else
        {
            NextButton.gameObject.SetActive(m_landmarkMailList.Count > 0);
        }

        CardControl.gameObject.SetActive(true);
        CardControl.DisableAllCardAnim();
        BuildingViewDesc.enabled = false;

		// During FreeCardResult, the retry button, tooltips and star points stay hidden and
		// Confirm is centred, matching PostAppearShop.
		if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
		{
			RetryButton.gameObject.SetActive(false);

			SaleEventTooltip.gameObject.SetActive(false);
			StarPoint.gameObject.SetActive(false);
			SaleRetryCtnTooltip.SetActive(false);

			ConfirmButton.transform.localPosition = new Vector3(0f, ConfirmButton.transform.localPosition.y);
		}
	}

    /// <summary>
    /// Handled in this order: the tutorial quit dialog, the rebuy finish popup, the building info
    /// popup, the system popup, a two-button popup on top of the state stack, and then closing
    /// through OnClickConfirm once m_bClosable is set. Only the tutorial, info popup and system
    /// popup cases stop here; the others fall through.
    /// </summary>
    public override void OnClickedBackKey()
    {
        if (m_bTutorial || MBUserInfo.Instance.CurrentTutoState == FM_TUTORIAL_DESCRIPTION.OpenCardPackGuide)
        {
            MBBasicBtn2Popup popupUI = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.popup_Exit_Title, MBText.popup_Exit);
            popupUI.transform.GetComponent<UIPanel>().depth = 5000;
            popupUI.transform.GetComponent<UIPanel>().sortingOrder = 12;
            popupUI.m_onBtn0 = () =>
            {
                Application.Quit();
            };

            return;
        }

        // Unity's implicit bool test is true when the rebuy finish popup exists; it is closed and
        // the flag cleared, and then handling continues.
        if (ShopInfomation.m_RebuyEventFinishPopup)
        {
            MBMainFrame.s_bRebuy_Landmark = false;
            ShopInfomation.m_RebuyEventFinishPopup.CloseStart();
        }

        if (m_infoPopup != null && m_infoPopup.gameObject.activeInHierarchy == true)
        {
            m_infoPopup.OnClickX();
            return;
        }

        if (ShopInfomation != null && ShopInfomation.m_systemPopup != null && ShopInfomation.m_systemPopup.gameObject.activeInHierarchy == true)
        {
            ShopInfomation.m_systemPopup.CloseStart();
            return;
        }

        if (MBUIStateManager.Instance.m_sSceneState.Peek() is MBBasicBtn2Popup)
        {
            MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
        }

        if (!m_bClosable) return;

        OnClickConfirm();
    }

    /// <summary>
    /// Clear runs before InitLandMarkPack so old cards, mails and buttons do not carry into the new
    /// result; shop mode is forced to true.
    /// </summary>
    void OnResultRetry(BuyItemResponse result)
    {
        Clear();
        InitLandMarkPack(m_ePackType, result.m_cards, true);

        if (m_onResultBuy != null)
        {
            m_onResultBuy(result);
        }
    }

    /// <summary>
    /// Comparison for List.Sort that orders cards by the land index GetPos finds for their nations.
    /// </summary>
    int SortCard(MBInfoCard card_1, MBInfoCard card_2)
    {
        int pos_1 = GetPos(card_1.nationCode);
        int pos_2 = GetPos(card_2.nationCode);
        return pos_1.CompareTo(pos_2);
    }

    /// <summary>
    /// Maps a nation to its tile number from the land data list, then to that tile's index in
    /// s_landTileNums. A nation with no land keeps tile number 0, and a tile number missing from
    /// the list returns 0. The loop runs to s_landNames.Count, so both static lists need the same
    /// length.
    /// </summary>
    int GetPos(MB_NATION nationalCode)
    {
        int nTileNum = 0;

        List<MBLandData> listData = MBLandManager.Instance().GetLandDataList();

        for (int i = 0; i < listData.Count; i++)
        {
            if (listData[i].m_objNation.m_eNation == nationalCode)
            {
                nTileNum = listData[i].n_TileNum;
                break;
            }
        }

        for (int i = 0; i < MBLandData.s_landNames.Count; i++)
        {
            if (nTileNum == MBLandData.s_landTileNums[i])
                return i;
        }
        return 0;
    }

    /// <summary>
    /// Enables the result controls. It makes the popup closable and shows star points only when the
    /// total point is above zero. It runs the shop or mail branch, then starts the tutorial, or the
    /// guide when OpenCardPackGuide is incomplete and more than five distinct cards were drawn.
    /// Last, it adds m_nMaxLevelReward to gold.
    /// </summary>
    public void PostAppear()
    {
        RetryButton.SetActive(true);
        m_bClosable = true;

        StarPoint.gameObject.SetActive(MBGlobal.m_starPointInfo != null && MBGlobal.m_starPointInfo.m_update_total_point > 0);
        if (StarPoint.gameObject.activeSelf)
            StarPoint.InitStarPoint();
        
        if (m_bShop)
        {
            PostAppearShop();
        }
        else
        {
            PostAppearMail();
        }

        // 튜토리얼
        if (m_bTutorial)
        {
            m_nTutorialIdx = 1;
            SetTutorial();
        }
        else if (MBUserInfo.Instance.IsTutorialComplete(FM_TUTORIAL_DESCRIPTION.OpenCardPackGuide) == false
            && m_cardDic.Count > 5)
        {
            MBUserInfo.Instance.CurrentTutoState = FM_TUTORIAL_DESCRIPTION.OpenCardPackGuide;
            m_nTutorialIdx = 1;
            SetGuideView();
        }

        // Added on every PostAppear call; Clear resets the value to zero before the next batch,
        // and only a new assignment to MaxLevelReward makes it nonzero again.
        MBUserInfo.Instance.nGold.Val += m_nMaxLevelReward;

        MBTopInfomation.Instance.UpdateUI();
    }

    /// <summary>
    /// Confirm moves to x -250 when the buy button is visible and to 0 otherwise.
    /// </summary>
    private void PostAppearShop()
    {
        ShopInfomation.VisibleButtons(true);
        ConfirmButton.gameObject.SetActive(true);
        if (ShopInfomation.m_objBuy.activeSelf)
        {
            ConfirmButton.transform.localPosition = new Vector3(-250f, ConfirmButton.transform.localPosition.y);
        }
        else
        {
            ConfirmButton.transform.localPosition = new Vector3(0f, ConfirmButton.transform.localPosition.y);
        }

        BuildingViewButton.gameObject.SetActive(true);

		Debug.Log1("FMMenuTutorialData.Instance().GetTutorialStep() " + FMMenuTutorialData.Instance().GetTutorialStep());

	 	// The event text balloon depends on the pack's item name; other packs get none.
	 	if (ShopInfomation.shopItem.sName.Equals("BUILDING_PACK_5"))
        {
            MBUtil.SetEventTextBalloon_Landmark_Friends(m_objRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Normal_EventUI));
        }
        else if (ShopInfomation.shopItem.sName.Equals("BUILDING_PACK_PREMIUM_5"))
        {
            MBUtil.SetEventTextBalloon_Landmark_Friends(m_objRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Primium_EventUI));
        }
        else if (ShopInfomation.shopItem.sName.Equals("BUILDING_PACK_LUXURY"))
        {
            MBUtil.SetEventTextBalloon_Landmark_Friends(m_objRoot.transform, MBUtil.GetKakaoParamsForShop(eKaKaoEventType.open_Shop_Landmark_Luxury_EventUI));
        }

		// The FreeCardResult step hides the retry button, tooltips and star points again after
		// PostAppear showed them, and centres Confirm.
		if (FMMenuTutorialData.Instance().GetTutorialStep() == FM_Main_Tuto_Step.FreeCardResult)
		{
			RetryButton.gameObject.SetActive(false);

			SaleEventTooltip.gameObject.SetActive(false);
			StarPoint.gameObject.SetActive(false);
			SaleRetryCtnTooltip.SetActive(false);

			ConfirmButton.transform.localPosition = new Vector3(0f, ConfirmButton.transform.localPosition.y);
		}
	}

    /// <summary>
    /// Collects landmark reward mails from whichever mailbox tab is open. If the mailbox popup is
    /// not loaded, the list stays empty and m_bNormalTab keeps its previous value.
    /// </summary>
    private void PostAppearMail()
    {
        // 우편함에 있는 건물관련 보상 메일 수
        List<MBMailInfo> mailList = new List<MBMailInfo>();

        string strPrefab = string.Format("{0}PopUpMailBox", MBResConst.BUNDLE_INGAME_CONST_PATH);
        PopUpMailBox popup = MBUIStateManager.Instance.GetLoadedPopup(strPrefab) as PopUpMailBox;
        if (popup != null)
        {
            m_bNormalTab = popup.MailType == FM_MailType.Normal;
            mailList = m_bNormalTab ? MBUserInfo.Instance.nowMailList : MBUserInfo.Instance.socialList;
        }

        for (int i = 0; i < mailList.Count; i++)
        {
            MBMailInfo mailInfo = mailList[i];

            // Only mails whose reward falls in the landmark group are kept; the list is only
            // appended to here, so Clear empties it between batches.
            if (PopUpMailBox.GetRewardGroup(mailInfo.reward.itemType) == eREWARDGROUP.kLANDMARK)
            {
                m_landmarkMailList.Add(mailInfo);
            }
        }

        BuildingViewButton.gameObject.SetActive(true);
        ConfirmButton.gameObject.SetActive(true);

        // With mails left, Confirm moves to x -250 beside a visible Next that shows the count;
        // otherwise Next is hidden and Confirm is centred.
        if (m_landmarkMailList.Count > 0)
        {
            RemainMailCount.text = string.Format(MBText.popup_pack_button_count, m_landmarkMailList.Count);
            ConfirmButton.transform.localPosition = new Vector3(-250f, ConfirmButton.transform.localPosition.y);
            NextButton.gameObject.SetActive(true);
        }
        else if (m_landmarkMailList.Count == 0)
        {
            NextButton.gameObject.SetActive(false);
            ConfirmButton.transform.localPosition = new Vector3(0f, ConfirmButton.transform.localPosition.y);
        }
    }

    /// <summary>
    /// The coroutine runs on the main frame, so disabling this popup does not stop the request.
    /// </summary>
    private void RequestMailReward(MBMailInfo _mailInfo)
    {
        MBGlobal.Instance().m_MainFrame.StartCoroutine(PlayRequestMailReward(_mailInfo));
    }

    IEnumerator PlayRequestMailReward(MBMailInfo _mailInfo)
    {
        // Stops without sending a request when MBUtil.CheckInven returns false for the reward type
        // and amount.
        if (!MBUtil.CheckInven(_mailInfo.reward.itemType, (int)_mailInfo.reward.amount))
        {
            yield break;
        }

        // RequestFuncMailReward fills these containers, and only the building cards are used here.
        Container<List<MBInfoCard>> bdCards = new Container<List<MBInfoCard>>();
        Container<List<MBInfoCharacterData>> chaCards = new Container<List<MBInfoCharacterData>>();
        Container<List<FMNationSkillServerData>> skills = new Container<List<FMNationSkillServerData>>();

        MBNetworkHTTP.MailResponse response = new MBNetworkHTTP.MailResponse();
        yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncMailReward(_mailInfo, bdCards, chaCards,
                                                                                                 skills, false, response, m_bNormalTab ? FM_MailType.Normal : FM_MailType.Social));

        // The popup is rebuilt with the received building cards only on success; on failure the
        // screen is left unchanged.
        if (response.isSuccess())
        {
            Clear();
            InitLandMarkPack(m_ePackType, bdCards.contents, false);
        }
    }

    /// <summary>
    /// Resets per-batch state and hides all buttons, star points and tooltips until PostAppear
    /// shows them again; m_bTutorial and m_bShop are left as they are.
    /// </summary>
    private void Clear()
    {
        m_nMaxLevelReward = 0;
        m_cardDic.Clear();
        m_landmarkMailList.Clear();
        CardControl.Clear();
        m_bNew = false;

        m_bClosable = false;
        NextButton.gameObject.SetActive(false);
        ConfirmButton.gameObject.SetActive(false);
        RetryButton.gameObject.SetActive(false);
        StarPoint.gameObject.SetActive(false);
        SaleEventTooltip.gameObject.SetActive(false);
        SaleRetryCtnTooltip.gameObject.SetActive(false);

        BuildingViewButton.gameObject.SetActive(false);
        CardViewButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Both steps read m_cardDic, so it must not be cleared during the 1.4-second wait.
    /// </summary>
    IEnumerator CoAnimation()
    {
        NationControl.SetBuilding(m_cardDic);
        yield return new WaitForSeconds(1.4f);
        CardControl.InitCard(m_cardDic, m_bNew);
    }

    void SetString()
    {
    }
}
