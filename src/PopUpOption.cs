/*
 * Drives the options popup. Start finds its labels and nine toggle buttons by hierarchy path and
 * fills them from the global setting data, the SDK's push and message state and the social
 * connection. OnclickedOptionOn routes each toggle press by the pressed object's name to a handler
 * that saves, sends or asks the SDK before the toggle flips. Other handlers open login, logout and
 * unregister confirmations, SDK web views, the coupon flow and tools shown under goDevBtnRoot.
 * Several buttons use one-second debounce flags and a touch blocker cleared through
 * MBGlobal.DelayFunc, and CloseStart closes a child popup held in creaditPopup or
 * m_popRecheckLogout before closing this popup.
 */
using System.Collections;
using System;
using UnityEngine;
using Kakaogame.SDK;
using Kakaogame.Base;
using System.Linq;

/// <summary>
/// Inherits open and close handling from MBPopupLayer; Start and Update call the base versions
/// first so the layer's own setup still runs.
/// </summary>
public class PopUpOption : MBPopupLayer
{
    public const string SELECT_BGM = "selectBGM";
    

    /// <summary>
    /// Shows NzPlayerId, or an empty string when no social info or player ID is loaded.
    /// </summary>
    private UILabel m_kakaoId = null;
    private MBUISelector m_socialOptionLayer = null;
    private UILabel m_lableVersion = null;
    /// <summary>
    /// Filled only in Start, so OnEnable on first activation still sees null here and has to check
    /// before writing the cheat label.
    /// </summary>
    private UILabel m_label3TurnEnd = null;

    /// <summary>
    /// Start shows this only when MBBuildSetting.TEST_OPTION is set; the reset, cheat and viewer
    /// handlers check the same flag again.
    /// </summary>
    public GameObject  goDevBtnRoot = null;
    /// <summary>
    /// Its step count equals the number of Unity quality levels, and its 0 to 1 value maps linearly
    /// onto a level index.
    /// </summary>
    public UISlider        m_QualitySetting = null;
    public UILabel         m_lbCurQualitySetting = null;

    /// <summary>
    /// Shown for one second by SetTouchBlock while an SDK view opens, and hidden on every enable.
    /// </summary>
    public GameObject m_touchBlock;

    /// <summary>
    /// Last logout or unregister confirmation pushed; CloseStart closes it first while it is active
    /// in the hierarchy.
    /// </summary>
    private MBBasicBtn2Popup m_popRecheckLogout = null;
    public GameObject m_eventCoupon = null;
    public GameObject m_goGuestLogoutBtn = null;
    public GameObject m_goUnregisteBtn = null;
    public GameObject m_goGuestUnregisteBtn = null;

    /// <summary>
    /// Set by PlayCreadit so repeated presses and the back path can tell whether credits are still
    /// open.
    /// </summary>
    private PopUpCreadit creaditPopup = null;

    /// <summary>
    /// Indices 0-4 are children named "0" to "4" under Root/Lgrid and 5-8 are named "5" to "8"
    /// under Root/Lgrid2; OnclickedOptionOn parses the pressed object's name into this index, so
    /// names and switch cases must stay in step. 0 BGM, 1 effects, 2 messages, 3 profile, 4 search,
    /// 5 vibration, 6 local notifications, 7 normal push, 8 night push.
    /// </summary>
    private UIToggle[] m_toggleOptions = new UIToggle[9];
    /// <summary>
    /// Each flag is set on press and cleared by a one-second DelayFunc; OnEnable clears them all,
    /// so a popup reopened within that second does not stay locked.
    /// </summary>
    private bool m_isClickedCS;
    private bool m_isClickedNotice;
    private bool m_isClickedGuide;
    private bool m_isClickedCommunity;
    private bool m_isClickedCoupon;

    private void OnEnable()
    {
        m_isClickedCS = m_isClickedNotice = m_isClickedGuide = m_isClickedCommunity = m_isClickedCoupon = false;
        m_touchBlock.SetActive(false);

        // Unity calls OnEnable before Start on first activation, so the label is written only on
        // later enables; the cheat state itself lives in MBGlobal.
        if (MBGlobal.Instance().m_bCheat)
        {
            if (m_label3TurnEnd != null)
                m_label3TurnEnd.text = "CheatOn";
        }
        else
        {
            if (m_label3TurnEnd != null)
                m_label3TurnEnd.text = "CheatOff";
        }
    }

    protected override void Start()
    {
        base.Start();

        // These paths must exist in the prefab, because Find returns null for a missing child and
        // the GetComponent call on it then fails.
        m_kakaoId = transform.Find("Root/bottomMenu/idLabel").GetComponent<UILabel>();
        m_socialOptionLayer = transform.Find("Root/SocialBT/SocialOptionLayer").GetComponent<MBUISelector>();
        m_lableVersion = transform.Find("Root/bottomMenu/ver").GetComponent<UILabel>();
        m_label3TurnEnd = transform.Find("Root/CheatLayer(For Test)/ButtonTestView/text1").GetComponent<UILabel>();

        var test = false;
        if (MBBuildSetting.KAKAO_SERVERTYPE.Equals("qa") == true)
        {
            test = true;
        }

        var buildInfo = string.Format(MBText.version_text, MBBuildSetting.GAME_VERSION);
        var testMark = string.Empty;
        // Only the "qa" server type marks the build, and the QA text is placed directly before the
        // formatted version with no separator.
        if (test == true)
            testMark = string.Format("{0}{1}", "QA", buildInfo);
        else
            testMark = buildInfo;

        m_lableVersion.text = testMark;

        Transform grid = transform.Find("Root/Lgrid");
        // The first grid fills indices 0-4 and the second fills 5 up to the array length, 8.
        for (int i = 0; i < 5; i++)
        {
            m_toggleOptions[i] = grid.Find(i.ToString()).GetComponent<UIToggle>();
        }

        grid = transform.Find("Root/Lgrid2");
        for (int i = 5; i < m_toggleOptions.Length; i++)
        {
            m_toggleOptions[i] = grid.Find(i.ToString()).GetComponent<UIToggle>();
        }

        // Swaps the social login/logout and unregister buttons before any toggle value is set.
        SetSnsOption();
        m_toggleOptions[0].value = MBGlobal.Instance().SettingData.m_bSoundBg;
        m_toggleOptions[1].value = MBGlobal.Instance().SettingData.m_bSoundEffect;

        // Message and profile toggles show saved state only while connected; otherwise both are
        // forced off and their rows are greyed out further down.
        if (Kakao3.IS_SNS_CONNECT) 
        {
            SetMsgAllow(Kakao3.isAllowedMessage());
            m_toggleOptions[3].value = MBGlobal.Instance().SettingData.m_bIsOpenProfile;
        }
        else
        {
            m_toggleOptions[2].value = false;
            m_toggleOptions[3].value = false;
        }

        // Push toggles 7 and 8 come from the SDK's push state, not from the local setting data;
        // one wrapper is reused by switching pushType from NORMAL to NIGHT.
        KGPushOptionWrapper pushWrapper;
        pushWrapper = new KGPushOptionWrapper();
        pushWrapper.pushType = KGPushOption.NORMAL;
        Debug.Log1("Kakao3.PushEnableState(pushWrapper) : " + Kakao3.PushEnableState(pushWrapper));
        m_toggleOptions[7].value = Kakao3.PushEnableState(pushWrapper);
        pushWrapper.pushType = KGPushOption.NIGHT;
        m_toggleOptions[8].value = Kakao3.PushEnableState(pushWrapper);
        Debug.Log1("Kakao3.PushEnableState(pushWrapper) 2 : " + Kakao3.PushEnableState(pushWrapper));
        

        m_toggleOptions[4].value = MBGlobal.Instance().SettingData.m_bIsAllowSearching;
        m_toggleOptions[5].value = MBGlobal.Instance().SettingData.m_bVibrate;
        m_toggleOptions[6].value = MBGlobal.Instance().SettingData.m_bNotification;


        // Rows 2 and 3 go through the private SetActive overload, which greys them out and makes
        // them ignore taps when not connected.
        Transform tr = transform.Find("Root");
        SetActive(tr.Find("Lgrid/2").gameObject, Kakao3.IS_SNS_CONNECT);
        SetActive(tr.Find("Lgrid/3").gameObject, Kakao3.IS_SNS_CONNECT);

        m_kakaoId = tr.Find("bottomMenu/idLabel").GetComponent<UILabel>();
        if (MBUserInfo.Instance.socialInfo == null || MBUserInfo.Instance.socialInfo.NzPlayerId == null)
            m_kakaoId.text = string.Empty;
        else
            m_kakaoId.text = MBUserInfo.Instance.socialInfo.NzPlayerId;

        goDevBtnRoot.SetActive(MBBuildSetting.TEST_OPTION);

        // Fills the slider only if it is active in the hierarchy at this point.
        InitQualitySettign();

        // The coupon entry is shown for every social type; OpenCouponPopup picks the flow.
        m_eventCoupon.SetActive(true);
    }

    /// <summary>
    /// Back handling closes one layer per call: open credits first, then an open confirmation, and
    /// only a call with neither active closes this popup through the base layer.
    /// </summary>
    public override void CloseStart()
    {
        if (creaditPopup != null && creaditPopup.gameObject.activeInHierarchy)
        {
            creaditPopup.CloseStart();
            return;
        }

        if (m_popRecheckLogout != null && m_popRecheckLogout.gameObject.activeInHierarchy)
        {
            m_popRecheckLogout.CloseStart();
            return;
        }

        base.CloseStart();
    }

    /// <summary>
    /// Stores the callback as the layer's CloseCallback; calling with no argument clears any
    /// earlier one.
    /// </summary>
    public void SetData(Action callback = null)
    {
        this.CloseCallback = callback;
    }

    /// <summary>
    /// A row helper, not GameObject.SetActive. It shows ButtonOn and on when active, and off
    /// otherwise. An inactive row also recolours its textName label to RGB 34,81,132 with no
    /// outline, swaps the off sprite to "btn3_gray", tints its text to RGB 82,126,178 and disables
    /// the ButtonOn collider so taps are ignored. An active row returns before that, so it does not
    /// undo earlier greying. A null row is ignored.
    /// </summary>
    private void SetActive(GameObject obj, bool active)
    {
        if (obj == null)
            return;

        obj.transform.Find("ButtonOn").gameObject.SetActive(active);
        obj.transform.Find("on").gameObject.SetActive(active);
        obj.transform.Find("off").gameObject.SetActive(!active);
        if(active == true)
            return;

        UILabel label = obj.transform.Find("textName").GetComponent<UILabel>();
        if(label != null)
        {
            Color color = label.color;
            color = new Color(34f/255f, 81f/255f, 132f/255f);
            label.color = color;
            label.effectStyle = UILabel.Effect.None;
        }

        UISprite sprite = obj.transform.Find("off").GetComponent<UISprite>();
        if (sprite != null)
        {
            sprite.spriteName = "btn3_gray";
        }
        label = sprite.transform.Find("text").GetComponent<UILabel>();
        if (label != null)
        {
            Color color = label.color;
            color = new Color(82f / 255f, 126f / 255f, 178f / 255f);
            label.color = color;
        }

        BoxCollider collider = obj.transform.Find("ButtonOn").GetComponent<BoxCollider>();
        collider.enabled = false;
    }

    /// <summary>
    /// Does nothing while not connected, so a late SDK answer cannot set the message toggle for an
    /// unconnected user.
    /// </summary>
    private void SetMsgAllow(bool allow)
    {
        if (Kakao3.IS_SNS_CONNECT == false)
            return;

        m_toggleOptions[2].value = allow;
    }

    /// <summary>
    /// Selector index 1 is the connected layout with logout and the member unregister button; index
    /// 0 is the unconnected layout with login plus guest logout and guest unregister.
    /// </summary>
    private void SetSnsOption()
    {
        if (Kakao3.IS_SNS_CONNECT == true) // 연동 상태
        {
            m_socialOptionLayer.SetActiveUI(1);
            SocialExtension.SetLogoutBT(m_socialOptionLayer.CurrentObject());
            m_goGuestLogoutBtn.SetActive(false);
            m_goGuestUnregisteBtn.SetActive(false);
            m_goUnregisteBtn.SetActive(true);
        }
        else
        {
            // 미연동 상태
            m_socialOptionLayer.SetActiveUI(0);
            SocialExtension.SetLoginBT(m_socialOptionLayer.CurrentObject());
            m_goGuestLogoutBtn.SetActive(true);
            m_goGuestUnregisteBtn.SetActive(true);
            m_goUnregisteBtn.SetActive(false);
        }
        
    }

    /// <summary>
    /// Buys diamond shop entry 5 until the balance reaches 20000, then building inventory item 5
    /// until card slots reach 300, then character inventory item 5 until character slots reach 300.
    /// Each purchase is awaited, and each loop stops at its first failed purchase instead of
    /// retrying.
    /// </summary>
    IEnumerator ExpandDeck()
    {
        while (MBUserInfo.Instance.nDiamond.Val < 20000)
        {
            MBShopItem shopItem = MBGlobal.Instance().mListShopDiamond[5];
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }

        while (MBUserInfo.Instance.m_nCardSlotNumber < 300)
        {
            MBShopItem shopItem = MBGlobal.Instance().BuildingInvenItem(5);
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }

        while (MBUserInfo.Instance.m_nCharacterSlotNumber < 300)
        {
            MBShopItem shopItem = MBGlobal.Instance().CharInvenItem(5);
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }
    }

    /// <summary>
    /// Loads the building inventory first if the card list is empty. Cards with m_bUsing set are
    /// not sent to the server. The index advances only when result does not report success; after a
    /// successful sale the same index is read again, so the loop ends only if each sale shrinks
    /// listCard.
    /// </summary>
    IEnumerator SellAllCard()
    {
        if (MBUserInfo.Instance.listCard.Count == 0)
        {
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven());
        }

        for (int i = 0; i < MBUserInfo.Instance.listCard.Count; )
        {
            MBInfoCard card = MBUserInfo.Instance.listCard[i];
            NetResponse result = new NetResponse();

            if (card.m_bUsing == false)
                yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCardSell(card, result));

            if (result.isSuccess())
            {
            }
            else
                i++;
        }
    }

    /// <summary>
    /// Tops diamonds up to 20000 with shop entry 4, and fetches building and character shop data
    /// and inventories only when not already loaded. It then buys entry 5 of each pack list while
    /// count + 30 &lt; 300. Example: at 240 cards 270 &lt; 300 holds and a pack is bought; at 270
    /// the test 300 &lt; 300 fails, so buying stops once a list holds 270 or more.
    /// </summary>
    IEnumerator BuyCardFull()
    {
        while (MBUserInfo.Instance.nDiamond.Val < 20000)
        {
            MBShopItem shopItem = MBGlobal.Instance().mListShopDiamond[4];
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }

        if (!MBGlobal.Instance().m_isShopDataOnBuildingPack)
        {
            NetResponse result = new NetResponse();
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.BUILDING_SHOP, result));
        }

        if (!MBGlobal.Instance().m_isShopDataOnCharacterPack)
        {
            NetResponse result = new NetResponse();
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncShopInfo(MB_SHOP_POSITION.CHARACTER_SHOP, result));
        }

        if (MBUserInfo.Instance.listCard.Count == 0)
        {
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuildingInven());
        }

        if (MBUserInfo.Instance.listCharacter.Count == 0)
        {
            yield return MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCharacterInven());
        }

        while (MBUserInfo.Instance.listCard.Count + 30 < 300)
        {
            MBShopItem shopItem = MBGlobal.Instance().mListShopBuildingPack[5];
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }

        while (MBUserInfo.Instance.listCharacter.Count + 30 < 300)
        {
            MBShopItem shopItem = MBGlobal.Instance().mListShopCharacterPack[5];
            BuyItemResponse buyResopnse = new BuyItemResponse();
            yield return MBNetworkHTTP.Instance().StartCoroutine(MBNetworkHTTP.Instance().RequestFuncBuyItem(shopItem, buyResopnse));

            if (!buyResopnse.isSuccess())
                break;
        }
    }

    protected override void Update()
    {
        base.Update();
    }

    /// <summary>
    /// Writes the choice to the static local flag, to the setting data and to PlayerPrefs
    /// "LocalBGSoundOption" as 1 or 0, then saves. Music starts at volume 0.4 only when enabled
    /// with a non-empty name; disabling, or enabling with an empty name, stops the BGM.
    /// </summary>
    public void OnSelectOptionBgm(bool value, string bgmName)
    {
        MBSettingData.m_bLocalBGSoundOption = MBGlobal.Instance().SettingData.m_bSoundBg = value;
        PlayerPrefs.SetInt("LocalBGSoundOption", value ? 1 : 0);
        MBGlobal.Instance().SettingData.SaveUserSetting();
        if (value == true && string.IsNullOrEmpty(bgmName) == false)
        {
            MBSoundManager.Instance().PlayBGMInitailSound(bgmName, 0.4f);
        }
        else
        {
            MBSoundManager.Instance().StopBGM();
        }
    }

    /// <summary>
    /// Saves the flag, and plays the "touch" sound only when vibration is turned on.
    /// </summary>
    public void OnSelectOptionVibrate(bool value)
    {
        MBGlobal.Instance().SettingData.m_bVibrate = value;
        MBGlobal.Instance().SettingData.SaveUserSetting();

        if (value)
        {
            MBSoundManager.Instance().PlayOneShot("touch", 1f);
        }
    }

    /// <summary>
    /// NGUI's sound volume stays at 1 and effects are muted through the sound manager's
    /// EffectVolume (1 or 0), so the touch sound only plays after turning effects on, when it can
    /// be heard.
    /// </summary>
    public void OnSelectOptionEffect(bool value)
    {
        MBSettingData.m_bLocalSoundOption = MBGlobal.Instance().SettingData.m_bSoundEffect = value;
        NGUITools.soundVolume = 1f;
        MBGlobal.Instance().SettingData.SaveUserSetting();

        MBSoundManager.Instance().EffectVolume = value ? 1f : 0f;

        if (value)
        {
            MBSoundManager.Instance().PlayOneShot("touch", 1f);
        }
    }

    /// <summary>
    /// Saves the flag and restores or clears scheduled local notifications. It then shows an
    /// auto-closing popup with the block or agree text, formatted with today's date from
    /// MBUtil.ToDateTimeFromNow as yyyy.MM.dd.
    /// </summary>
    public void OnSelectLocalPushNotice(bool value)
    {
        MBGlobal.Instance().SettingData.m_bNotification = value;
        MBGlobal.Instance().SettingData.SaveUserSetting();

        if (value)
        {
            LocalNotificationManager.RevivalLocalNotification();
        }
        else
        {
            LocalNotificationManager.ClearLocalNotification();
        }

        DateTime serverTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
        string msg = string.Format((value == false ? MBText.push_block : MBText.push_agree), serverTime.ToLocalTime().ToString("yyyy.MM.dd"));
        MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, msg);
    }

    /// <summary>
    /// Asks the SDK to change one push type. On success and on failure alike, the toggle (7 for
    /// NORMAL, 8 for any other type) is reloaded from the SDK's reported state rather than set to
    /// value. Only success formats text, a format string, with the date as yyyy.MM.dd and shows it.
    /// </summary>
    public void OnSelectOptionPushNotice(KGPushOptionWrapper pushWrapper, bool value, string text)
    {
        Debug.Log1("value : "+value);
        Kakao3.SetPushEnableState(pushWrapper, value,
        ()=>
        {
            Debug.Log1("성공");

            m_toggleOptions[pushWrapper.pushType == KGPushOption.NORMAL ? 7 : 8].value = Kakao3.PushEnableState(pushWrapper);
            Debug.Log1("Kakao3.PushEnableState(pushWrapper) : " + Kakao3.PushEnableState(pushWrapper));

            DateTime serverDateTimeForStandardKoreaTimeZone = MBUtil.ToDateTimeFromNow();
            text = string.Format(text, serverDateTimeForStandardKoreaTimeZone.ToLocalTime().ToString("yyyy.MM.dd"));
            MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, text);
        },
        ()=>
        {
            Debug.Log1("실패");

            m_toggleOptions[pushWrapper.pushType == KGPushOption.NORMAL ? 7 : 8].value = Kakao3.PushEnableState(pushWrapper);
        });
    }

    /// <summary>
    /// Restarts the login flow on the main frame only when no social account is connected.
    /// </summary>
    public void OnClickedLogin()
    {
        Debug.DeviceLog("OnClickedLogin()");
        if (Kakao3.IS_SNS_CONNECT == false)
            MBGlobal.Instance().m_MainFrame.RestartKakaoLogin();
    }

    /// <summary>
    /// The confirmation is kept in m_popRecheckLogout so back closes it. The connection is checked
    /// again when OK is pressed, so a change while the popup is open cancels the logout. After the
    /// SDK logout completes, local notifications are cleared, the social user is set to null and
    /// the game restarts.
    /// </summary>
    public void OnClickedLogout()
    {
        Debug.DeviceLog("OnClickedLogout()");

        if (Kakao3.IS_SNS_CONNECT == true)
        {
            var popup = m_popRecheckLogout = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.option_popup_logout_remind, showCloseBtn: false);
            popup.m_onBtn0 = () =>
            {
                if (Kakao3.IS_SNS_CONNECT == true)
                {
                    Debug.DeviceLog("IS_SNS_CONNECT");
                    SocialExtension.Instance.Logout(MBUserInfo.Instance.socialInfo.socialType,
                    ()=>
                    {
                        LocalNotificationManager.ClearLocalNotification();
                        MBUserInfo.Instance.SetSocialUser(null);
                        MBUtil.RestartGame();
                    });
                }
            };
        }
    }

    /// <summary>
    /// Mirrors OnClickedLogout but runs only while IS_SNS_CONNECT is false, both on press and on
    /// OK, and logs out with the current social type.
    /// </summary>
    public void OnClickedGuestLogout()
    {
        Debug.DeviceLog("OnClickedGuestLogout()");
        if (Kakao3.IS_SNS_CONNECT == false)
        {
            var popup = m_popRecheckLogout = MBUIStateManager.Instance.PushPopupBasic2BtnOkOrCancel(string.Empty, MBText.option_popup_logout_remind, showCloseBtn: false);
            popup.m_onBtn0 = () =>
            {
                if (Kakao3.IS_SNS_CONNECT == false)
                {
                    SocialExtension.Instance.Logout(MBUserInfo.Instance.socialInfo.socialType,
                            () =>
                            {
                                LocalNotificationManager.ClearLocalNotification();
                                MBUserInfo.Instance.SetSocialUser(null);
                                MBUtil.RestartGame();
                            });
                }
            };
        }
    }

    /// <summary>
    /// On Yes, local notifications are cleared and the server unregister request starts on the main
    /// frame, so it keeps running if this popup is deactivated. The SDK unregister for the current
    /// social type runs only from the response's onDone, after the server call. The popup plays
    /// "lack_source" and is held in m_popRecheckLogout for the back path.
    /// </summary>
    public void OnClickedUnregister()
    {
        Debug.DeviceLog("OnClickedUnregister()");

        Action OnOkClick = () =>
        {
            NetResponse response = new NetResponse();
            response.onDone = (result) =>
            {
                SocialExtension.Instance.Unregister(MBUserInfo.Instance.socialInfo.socialType);
            };

            LocalNotificationManager.ClearLocalNotification();
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUnRegister(response));
        };

        var basic2Btn = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, MBText.popup_friendsmarble_withdrawal);
        basic2Btn.m_onBtn0 = OnOkClick;
        MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
        m_popRecheckLogout = basic2Btn;
    }

    /// <summary>
    /// Same flow with the guest withdrawal text; this path does not clear local notifications
    /// before the request.
    /// </summary>
    public void OnClickedGuestUnregister()
    {
        Debug.DeviceLog("OnClickedGuestUnregister()");

        Action OnOkClick = () =>
        {
            NetResponse response = new NetResponse();
            response.onDone = (result) =>
            {
                SocialExtension.Instance.Unregister(MBUserInfo.Instance.socialInfo.socialType);
            };

            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUnRegister(response));
        };

        var basic2Btn = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, MBText.popup_friendsmarble_withdrawal_guest);
        basic2Btn.m_onBtn0 = OnOkClick;
        MBSoundManager.Instance().PlayOneShot("lack_source", 1f);
        m_popRecheckLogout = basic2Btn;
    }

    /// <summary>
    /// Opens credits through MBUIStateManager.PushCredits; unlike PlayCreadit, the result is not
    /// tracked in creaditPopup.
    /// </summary>
    public void OnClickedR1()
    {
        MBUIStateManager.Instance.PushCredits();
    }


    public void OnClickedR2()
    {
        Kakao3.ShowCS();
    }

    /// <summary>
    /// Rebuilds and saves the tutorial string, then splits it: the first two characters parse as
    /// the max count and the text from index 1 on becomes the state string. Example: "05ab" gives
    /// maxTutorial "05" (5) and states "5ab". The string needs at least two characters, the first
    /// two being digits, or Substring or Int32.Parse throws. The app quits after the user info is
    /// updated.
    /// </summary>
    public void OnclickedTutoInit()
    {
        // 튜토리얼에서 저장된 로컬 정보를 삭제한다. (로컬: 어플리케이션 캐시 데이터)
        string tutorial = LeaderBoardForKakao.GetMakeStringTutorial(true);
        LeaderBoardForKakao.SaveTutorialState(tutorial);

        string maxTutorial = tutorial.Substring(0, 2);
        string states = tutorial.Substring(1, tutorial.Length - 1);

        MBUserInfo.Instance.m_strTutorialState = states;
        MBUserInfo.Instance.nTutorialMaxCnt = Int32.Parse(maxTutorial);
        MBUserInfo.Instance.SetTutorialList();

        Application.Quit();
    }

    /// <summary>
    /// Pressing again while already in LandscapeLeft test mode turns the test off, returns to
    /// Portrait and resets the notch. Otherwise the test and IsIPhoneX flags are set, and the
    /// orientation becomes LandscapeLeft only when it was LandscapeRight; from any other
    /// orientation it becomes Portrait.
    /// </summary>
    public void OnClickNotchTest_Left()
    {
        if (MBGlobal.Instance().m_MainFrame.TestOrientation == (int)ScreenOrientation.LandscapeLeft && MBGlobal.Instance().m_MainFrame.IsNotchTest == true)
        {
            MBGlobal.Instance().m_MainFrame.IsNotchTest = false;
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.Portrait;
            MBGlobal.Instance().m_MainFrame.ResetNotch();
            return;
        }

        MBGlobal.Instance().m_MainFrame.IsNotchTest = true;
        MBGlobal.Instance().m_MainFrame.IsIPhoneX = true;
        if (MBGlobal.Instance().m_MainFrame.TestOrientation == (int)ScreenOrientation.LandscapeRight)
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.LandscapeLeft;
        else
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.Portrait;
    }

    /// <summary>
    /// Same toggle for the right side: LandscapeLeft switches to LandscapeRight, and any other
    /// orientation goes to PortraitUpsideDown.
    /// </summary>
    public void OnClickNotchTest_Right()
    {
        if (MBGlobal.Instance().m_MainFrame.TestOrientation == (int)ScreenOrientation.LandscapeRight && MBGlobal.Instance().m_MainFrame.IsNotchTest == true)
        {
            MBGlobal.Instance().m_MainFrame.IsNotchTest = false;
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.Portrait;
            MBGlobal.Instance().m_MainFrame.ResetNotch();
            return;
        }

        MBGlobal.Instance().m_MainFrame.IsNotchTest = true;
        MBGlobal.Instance().m_MainFrame.IsIPhoneX = true;
        if (MBGlobal.Instance().m_MainFrame.TestOrientation == (int)ScreenOrientation.LandscapeLeft)
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.LandscapeRight;
        else
            MBGlobal.Instance().m_MainFrame.TestOrientation = (int)ScreenOrientation.PortraitUpsideDown;
    }

    /// <summary>
    /// After confirmation, the server reset request runs on this popup. Its callback clears
    /// mission, tutorial and record data, restarts the main frame and calls Application.Quit. Quit
    /// only requests shutdown and returns, so the remaining statements still run, including
    /// deleting "InGameTutorialEnd", the tooltip and guide resets and OnclickedTutoInit.
    /// </summary>
    public void OnClickedDEVReset()
    {
        if (MBBuildSetting.TEST_OPTION)
        {
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo("경고!", "모든 데이터가 초기화 됩니다. 정말 초기화 하시겠습니까?", false);
            popup.m_onBtn0 = new Action(() =>
            {
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncUserDataReset(new NetResponse(result =>
                {
                    MBFriendMissionManager.ClearProgressData();
                    MBMenuTutorialManager.ResetTutorialData();
                    MBIngameTutorialManager.ResetInegameEventTutorial();
                    MBTutorialManager.Instance().ResetState();
                    MBUserInfo.Instance.AllRecordClear();
                    MBGlobal.Instance().m_MainFrame.Restart();
                    Application.Quit();
                    PlayerPrefs.DeleteKey("InGameTutorialEnd");
                    MBGlobal.Instance().DelayFunc(1f, new Action(() =>
                    {
                        MBEventQueueIngameInvite.m_check_mission_achive = false;
                    }));
                    MBGlobal.Instance().SetToolTipReset();
                    MBGlobal.Instance().SetEventTutorialReset();
                    MBGlobal.Instance().SetEventGuideReset();
                    OnclickedTutoInit();
                })));
            });
        }
    }


    /// <summary>
    /// Flips m_bCheat and rewrites the label; OnEnable shows the same state when the popup is
    /// reopened.
    /// </summary>
    public void OnClicked3TurnEnd()
    {
        if (MBBuildSetting.TEST_OPTION)
        {
            MBGlobal.Instance().m_bCheat = MBGlobal.Instance().m_bCheat == true ? false : true;

            if (MBGlobal.Instance().m_bCheat)
                m_label3TurnEnd.text = "CheatOn";
            else
                m_label3TurnEnd.text = "Cheatoff";
        }
    }

    /// <summary>
    /// After confirmation, starts the async DiceViewer scene load on the main frame and then
    /// deactivates the main frame object.
    /// </summary>
    public void OnClickedDEVDiceViewer()
    {
        if (MBBuildSetting.TEST_OPTION)
        {
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, "주사위 미리보기 화면으로\n이동 하시겠습니까?", false);
            popup.m_onBtn0 = new Action(() =>
            {MBGlobal.Instance().m_MainFrame.StartCoroutine(MBSceneManager.Instance().LoadSceneAsync("DiceViewer", true, null, 0f, null, false));
                MBGlobal.Instance().m_MainFrame.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Same as the dice viewer, loading "Scene_CharacterViewer".
    /// </summary>
    public void OnClickedDEVCharacterViewer()
    {
        if (MBBuildSetting.TEST_OPTION)
        {
            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, "캐릭터 미리보기 화면으로\n이동 하시겠습니까?", false);
            popup.m_onBtn0 = new Action(() =>
            {MBGlobal.Instance().m_MainFrame.StartCoroutine(MBSceneManager.Instance().LoadSceneAsync("Scene_CharacterViewer", true, null, 0f, null, false));
                MBGlobal.Instance().m_MainFrame.gameObject.SetActive(false);
            });
        }
    }
    
    public void PopupUnimplement()
    {
        MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, MBText.popup_unimplemented);
    }

    /// <summary>
    /// Ignores presses within one second of the last. A Kakao base social type opens the SDK coupon
    /// popup behind the touch blocker and ignores its result; any other type opens the game's own
    /// input popup, which passes the entered code to OpenCouponPopup_Result.
    /// </summary>
    public void OpenCouponPopup()
    {
        if (m_isClickedCoupon)
            return;

        m_isClickedCoupon = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_isClickedCoupon = false;
        });

        if(SocialExtension.BASE_SOCIAL_TYPE == SocialType.Kakao)
        {
            SetTouchBlock();
            KGCoupon.ShowCouponPopup((KGResult result) =>
            {
            });
        }
        else
        {
            MBUtil.PushCouponPopup(this.OpenCouponPopup_Result);
        }
    }

    /// <summary>
    /// Codes already in consumeCouponList fail locally, without a server call.
    /// </summary>
    public void OpenCouponPopup_Result(string couponCode)
    {
        if (MBUserInfo.Instance.consumeCouponList.Contains(couponCode))
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_coupon_fail_title, MBText.popup_coupon_fail_text);
            return;
        }

        StartCoroutine(RequestFuncCoupon(couponCode));
    }

    /// <summary>
    /// Success with isReward shows the success popup, and success without a reward shows the
    /// failure popup; a failed request shows nothing here.
    /// </summary>
    IEnumerator RequestFuncCoupon(string couponCode)
    {
        MBNetworkHTTP.CouponResponse response = new MBNetworkHTTP.CouponResponse();
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCoupon(couponCode, response));

        if(response.isSuccess())
        {
            if(response.isReward)
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_coupon_success_title, MBText.popup_coupon_success_text);
            }
            else
            {
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.popup_coupon_fail_title, MBText.popup_coupon_fail_text);
            }
        }
    }

    /// <summary>
    /// Builds a response whose onDone handler calls CloseStart on this popup.
    /// </summary>
    public void OnClickedBackKey()
    {
        NetResponse netResponse = new NetResponse();
        netResponse.onDone = delegate (NetResponse result)
        {
            this.CloseStart();
        };
    }

    /// <summary>
    /// value is the inverse of the current toggle. Local options (0, 1, 5, 6) apply the change and
    /// then set the toggle. SDK and server options (2, 3, 4) set it only inside their success
    /// callbacks, so a failed call leaves it unchanged. The push options (7, 8) let the SDK
    /// responses decide it.
    /// </summary>
    public void OnclickedOptionOn(GameObject obj)
    {
        int idx = Int32.Parse(obj.name);
        var value = !m_toggleOptions[idx].value;

        switch (idx)
        {
            case 0:     // BGM
                OnSelectOptionBgm(value, value ? "BGM_main_menu" : string.Empty);
                m_toggleOptions[idx].value = value;
                break;
            case 1:     // SFX
                OnSelectOptionEffect(value);
                m_toggleOptions[idx].value = value;
                break;
            case 2:     // 메시지 수신
                // The dialog callback first sets the toggle to value, and SetMsgAllow then
                // overwrites it with the allow result the dialog reports while connected.
                Kakao3.ShowMessageBlockDialog(
                    (allow) =>
                    {
                        m_toggleOptions[idx].value = value;
                        SetMsgAllow(allow);
                    });
                break;
            case 3:     // profile 공개
                // The request carries both flags, so the new profile value goes with the current
                // search flag; case 4 does the reverse. Only the success callback updates the
                // toggle, the saved flag and the leader board "profileOption" entry ("1" or "0").
                StartCoroutine
                    (
                        MBNetworkHTTP.Instance().RequestFuncUserGameSetting
                        (
                            value, MBGlobal.Instance().SettingData.m_bIsAllowSearching,
                                () =>
                                {
                                    m_toggleOptions[idx].value = value;
                                    MBGlobal.Instance().SettingData.m_bIsOpenProfile = value;
                                    MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, value ? MBText.option_popup_profile_on : MBText.option_popup_profile_off);
                                    LeaderBoardForKakao.SetInfo("profileOption", MBGlobal.Instance().SettingData.m_bIsOpenProfile ? "1" : "0");
                                },
                                null
                        )
                    );
                break;
            case 4:     // 검색 허용
                StartCoroutine
                    (
                        MBNetworkHTTP.Instance().RequestFuncUserGameSetting
                        (
                            MBGlobal.Instance().SettingData.m_bIsOpenProfile, value,
                                () =>
                                {
                                    m_toggleOptions[idx].value = value;
                                    MBGlobal.Instance().SettingData.m_bIsAllowSearching = value;
                                    MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, value ? MBText.option_search_friends_on : MBText.option_search_friends_off);
                                },
                                null
                        )
                    );
                break;
            case 5:     // 진동켜기
                OnSelectOptionVibrate(value);
                m_toggleOptions[idx].value = value;
                break;
            case 6:     // 알림허용
                OnSelectLocalPushNotice(value);
                m_toggleOptions[idx].value = value;
                break;
            case 7:     // 미스터리 박스알림
                KGPushOptionWrapper pushWrapper
                = new KGPushOptionWrapper();
                pushWrapper.pushType = KGPushOption.NORMAL;
                // Turning normal push off while night push is on disables NORMAL and then NIGHT in
                // sequence, so night push is not left on alone. Both toggles go off only when both
                // calls succeed, and a failure at either step sets both back on. With night
                // already off, OnSelectOptionPushNotice handles it alone.
                if (value == false)
                {
                    if (m_toggleOptions[8].value == true)
                    {
                        Kakao3.SetPushEnableState(pushWrapper, false,
                        () =>
                        {
                            Kakao3.SetPushEnableState(new KGPushOptionWrapper() { pushType = KGPushOption.NIGHT }, false,
                            () =>
                            {
                                m_toggleOptions[7].value = m_toggleOptions[8].value = false;
                                DateTime serverTime = MBUtil.ToDateTimeFromNow().ToLocalTime();
                                string mes = string.Format(MBText.public_push_dual_block, serverTime.ToLocalTime().ToString("yyyy.MM.dd"));
                                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, mes);
                            },
                            () =>
                            {
                                m_toggleOptions[7].value = m_toggleOptions[8].value = true;
                            });
                        },
                        () =>
                        {
                            m_toggleOptions[7].value = m_toggleOptions[8].value = true;
                        });
                    }
                    else
                    { OnSelectOptionPushNotice(pushWrapper, value, MBText.public_push_block); }
                }
                else
                { OnSelectOptionPushNotice(pushWrapper, value, MBText.public_push_agree); }
                break;
            case 8:     // (야간) 미스터리 박스
                KGPushOptionWrapper pushWrapper2
                = new KGPushOptionWrapper();
                pushWrapper2.pushType = KGPushOption.NIGHT;
                // Turning night push on while normal push is off enables NIGHT and then NORMAL, so
                // both end up on together. Success shows the dual-agree popup with the date, and a
                // failure at either step sets both toggles off. With normal push already on,
                // OnSelectOptionPushNotice handles it alone.
                if (value == true)
                {
                    if (m_toggleOptions[7].value == false)
                    {
                        Kakao3.SetPushEnableState(pushWrapper2, true,
                        () =>
                        {
                            Kakao3.SetPushEnableState(new KGPushOptionWrapper() { pushType = KGPushOption.NORMAL }, true,
                            () =>
                            {
                                m_toggleOptions[7].value = m_toggleOptions[8].value = true;
                                DateTime serverTime = MBUtil.ToDateTimeFromNow().ToLocalTime().ToLocalTime();
                                string mes = string.Format(MBText.public_push_dual_agree, serverTime.ToLocalTime().ToString("yyyy.MM.dd"));
                                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, mes);
                            },
                            () =>
                            {
                                m_toggleOptions[7].value = m_toggleOptions[8].value = false;
                            });
                        },
                        () =>
                        {
                            m_toggleOptions[7].value = m_toggleOptions[8].value = false;
                        });
                    }
                    else
                    { OnSelectOptionPushNotice(pushWrapper2, value, MBText.public_push_night_agree); }
                }
                else
                { OnSelectOptionPushNotice(pushWrapper2, value, MBText.public_push_night_block); }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 고객센터 버튼 이벤트
    /// </summary>
    public void OnClickCS()
    {
        // A second press within one second returns early, and the touch blocker covers the same
        // second while the SDK view opens.
        if (m_isClickedCS)
            return;

        m_isClickedCS = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_isClickedCS = false;
        });

        SetTouchBlock();
        Kakao3.ShowCS();
    }

    public void OnClickNotice()
    {
        // 킬 패닉현상 
        // 버튼을 너무 빨리 연속해서 누를경우 AlwayePop() 호출이 제대로 이루어지지 않아서 발생된 문제로 추측됨.
        if (m_isClickedNotice)
            return;

        m_isClickedNotice = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_isClickedNotice = false;
        });

        SetTouchBlock();
        Kakao3.ShowNoticeView(null);
    }

    /// <summary>
    /// Agreement and privacy views only raise the touch blocker, with no debounce flag.
    /// </summary>
    public void OnClickAgreement()
    {
        SetTouchBlock();
        Kakao3.ShowAgreement();
    }

    public void OnClickPrivacy()
    {
        SetTouchBlock();
        Kakao3.ShowPrivacy();
    }

    /// <summary>
    /// Guide and community pages are debounced for one second like CS, but open without the touch
    /// blocker.
    /// </summary>
    public void OnClickGuide()
    {
        if (m_isClickedGuide)
            return;

        m_isClickedGuide = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_isClickedGuide = false;
        });

        Kakao3.ShowInAppWebView(Kakao3.GameGuideUrl);
    }

    public void OnClickCommunity()
    {
        if (m_isClickedCommunity)
            return;

        m_isClickedCommunity = true;
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_isClickedCommunity = false;
        });

        Kakao3.ShowInAppWebView(Kakao3.CommunityUrl);
    }

    /// <summary>
    /// Copies the player ID to the clipboard and shows an auto-closing confirmation.
    /// </summary>
    public void OnClickCopy()
    {
        UniClipboard.SetText(MBUserInfo.Instance.socialInfo.NzPlayerId);
        MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.popup_id_copy);
    }

    /// <summary>
    /// Sets the step count to the number of levels and places the handle at level / (count - 1).
    /// Example: with 5 levels and level 2, the value is 2 / 4 = 0.5. Nothing is done while the
    /// slider is inactive.
    /// </summary>
    private void InitQualitySettign()
    {
        if (m_QualitySetting.gameObject.activeInHierarchy)
        {
            string[] names = QualitySettings.names;
            m_QualitySetting.numberOfSteps = names.Length;
            int level = QualitySettings.GetQualityLevel();
            m_lbCurQualitySetting.text = names[level];
            m_QualitySetting.value = (float)level / (float)(names.Length - 1);
        }
    }

    /// <summary>
    /// Reverses the mapping by truncation: value 0.5 with 5 steps gives (int)(0.5 * 4) = 2. The
    /// level is applied with expensive changes allowed, and its name is shown.
    /// </summary>
    public void OnChangeQualitySettingSlider()
    {
        string[] names = QualitySettings.names;
        int level = (int)(m_QualitySetting.value * (m_QualitySetting.numberOfSteps - 1));
        QualitySettings.SetQualityLevel(level, true);
        m_lbCurQualitySetting.text = names[level];
    }

    /// <summary>
    /// Shows the blocker and schedules a hide one second later through DelayFunc; each call
    /// schedules its own hide.
    /// </summary>
    private void SetTouchBlock()
    {
        m_touchBlock.SetActive(true);
        MBGlobal.Instance().DelayFunc(1f, () =>
        {
            m_touchBlock.SetActive(false);
        });
    }

    /// <summary>
    /// Returns while a credits popup is still active, so presses do not stack copies; otherwise the
    /// new popup is stored for CloseStart.
    /// </summary>
    public void PlayCreadit()
    {
        if (creaditPopup != null && creaditPopup.gameObject.activeInHierarchy)
            return;

        creaditPopup = MBUIStateManager.Instance.PushPopupCreadit();
    }

    /// <summary>
    /// State name formed from the in-game bundle path constant plus this popup's asset name.
    /// </summary>
    public static string StateName = MBResConst.BUNDLE_INGAME_CONST_PATH + "PopUpOption_190514";
}
