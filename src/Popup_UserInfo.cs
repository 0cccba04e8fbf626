/*
 * Runs a player-profile popup that shows one user's character and dice, their stat bars, record
 * figures, up to three main-nation card decks, and friend or auto-play buttons. One of three entry
 * points fills it: SetData from a live in-game chessman, SetInWaitRoom from a wait-room friend
 * entry plus a UserInfo record, or SetInRank from a ranking JSON node. Each entry point first
 * stores usingCharacter, usingDice and characterData, then calls SetCharacter, SetDiceImg,
 * SetPreview and PlayStat, which read those fields; SetData delays SetCharacter by 0.1 s.
 * BtnSetting or BtnSettingWithMsg switch the bottom buttons, and friend deletion goes through
 * AskDeleteFriend's confirm panel. CloseStart closes the innermost open sub-panel before the popup
 * itself.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Popup component built on MBInGamePopupUi. Every entry point overwrites the same instance fields,
/// so a field that one entry point does not assign keeps its value from the previous display.
/// </summary>
public class Popup_UserInfo : MBInGamePopupUi
{
  /// <summary>
  /// Selects the single bottom button that BtnSetting or BtnSettingWithMsg shows. KakaoFriend and
  /// DeleteFriend take the same branch in both methods, and Null matches no case, so every button
  /// stays hidden.
  /// </summary>
  public enum BtnType
  {
    Null,
    AutoPlay,
    AutoPlaying,
    AddFriend,
    WaitngToAccept,
    KakaoFriend,
    DeleteFriend,
    Me
  }

  /// <summary>
  /// Which stat list is shown: CHARSTAT renders character skills, DICESTAT renders dice skills, and
  /// NULL means no tab has been clicked since the popup opened.
  /// </summary>
  public enum PopStat
  {
    NULL,
    CHARSTAT,
    DICESTAT
  }

  /// <summary>
  /// Wait-room record consumed by SetInWaitRoom: character and dice ids, levels and skill values,
  /// record figures and best-nation decks. The skill lists are copied into the character and dice
  /// data, and the stat views index them by stat enum value.
  /// </summary>
  public class UserInfo
  {
    public string strUID;
    public byte eOrder;
    public int nCharacterId;
    public byte byCharacterLevel;
    public byte byNationState;
    public int nDiceId;
    public byte byDiceLevel;
    /// <summary>
    /// Copied into usingCharacter.m_listStat, which SetCharacterStat reads as
    /// m_listStat[(int)eStat], so position i must hold stat i.
    /// </summary>
    public List<int> listByCharacterSkill = new List<int>();
    public List<int> listByDiceSkill = new List<int>();
    public string cUserPicUrl;
    public byte byGrade;
    /// <summary>
    /// Shown through GetMoneyStringTwoLayer as the weekly best when competition mode is off.
    /// </summary>
    public double dWeeklyBest;
    public double dTotalBest;
    public int nWinCount;
    public int nLoseCount;
    public byte byLandmarkStarAverage;
    public int nLandmarkTotalCount;
    public int nLandmarkUseCount;
    public byte byIsFreeRoomRandomItem;
    /// <summary>
    /// Fills the landmark value label in SetInWaitRoom.
    /// </summary>
    public double dTotalSumPriceBdDeck;
    /// <summary>
    /// SetInWaitRoom writes nation slot i for each entry and pads the remaining slots, so this list
    /// must hold at most NATIONALCOUNT (3) entries.
    /// </summary>
    public List<BestNationInfo> listBestNationInfo = new List<BestNationInfo>();

    //사이코패스 추가
    public List<int> m_listAlly;

    //대회 
    public int nCmptWinCount;
    public int nCmptDefeatCount;
    public int nCmptWinPoint;
    public int nCmptHighWinPoint;
    public int nCmptWinStreak;

    /// <summary>
    /// Copied onto the chessman's m_nNation in SetInWaitRoom.
    /// </summary>
    public int m_nNation;
  }

  /// <summary>
  /// One main-nation slot: the nation code and its deck cards, which SetInWaitRoom turns into
  /// MBInfoCard entries.
  /// </summary>
  public class BestNationInfo
  {
    public byte byNationCode;
    public List<BestNationCardInfo> listCardInfo = new List<BestNationCardInfo>();
  }

  /// <summary>
  /// Card of a best-nation deck. SetInWaitRoom subtracts 1 from byGrade before casting it to
  /// MB_CARD_GRADE.
  /// </summary>
  public class BestNationCardInfo
  {
    public int nId;
    public byte byGrade;
    public byte byLevel;
    public double dPrice;
  }

  /// <summary>
  /// Resource path of the popup prefab, built from the UI popup folder and the prefab name.
  /// </summary>
  public static string StateName = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_UserInfo_new");

  /// <summary>
  /// Second prefab path, built the same way.
  /// </summary>
  public static string StateName_01 = string.Format("{0}{1}", MBResConst.UI_POPUP_PATH, "Popup_UserInfo_0516");

  /// <summary>
  /// Number of main-nation slots. It sizes the card-frame, nation image, label and deck loops.
  /// </summary>
  private const int NATIONALCOUNT = 3;

  /// <summary>
  /// Width limit for the user-name label in SetUserNameText. A name whose measured width plus 30
  /// exceeds it is clamped to this width.
  /// </summary>
  private const int NAME_LENGTH_MAX = 570;

  /// <summary>
  /// Order of the displayed chessman, copied by PlayStat when targetChessman is set.
  /// </summary>
  private MB_CHESSMAN curOrder = MB_CHESSMAN.NULL;
  /// <summary>
  /// Compared by BtnSetting and BtnSettingWithMsg so that a request for the same button type
  /// returns early.
  /// </summary>
  private BtnType curBtnType;

  /// <summary>
  /// Maps slot index 0..2 to a sorted card list. SetInWaitRoom and SetInRank rebuild it and
  /// OnClickNationInMenu reads it; every slot gets a list, which is empty when the slot has no
  /// deck.
  /// </summary>
  private Dictionary<int, List<MBInfoCard>> m_cardList = new Dictionary<int, List<MBInfoCard>>();

  /// <summary>
  /// m_obj3DRoot is the parent of the 3D chessman and dice, and SetCharacter moves it per character
  /// through GetChar3DPos.
  /// </summary>
  [Header("[Popup_UserInfo]")]
  [SerializeField]
  public GameObject m_obj3DRoot;

  /// <summary>
  /// Currently loaded 3D chessman. SetCharacter destroys it before loading the next one.
  /// </summary>
  private MBChessMan m_character3D;

  /// <summary>
  /// Dice model instance, reassigned by SetDiceImg. The entry points set its layer after SetDiceImg
  /// has run.
  /// </summary>
  private GameObject m_obj3DDice;

  /// <summary>
  /// Animator of the current dice. SetDiceImg destroys the old dice through this reference.
  /// </summary>
  private Animator m_aniDice;

  /// <summary>
  /// Character being displayed. The stat views and the event-buff lookup read it, so each entry
  /// point assigns it before PlayStat.
  /// </summary>
  private MBInfoCharacterData usingCharacter;

  /// <summary>
  /// Dice being displayed. It is needed even for the character tab, because the buff lookup takes
  /// both ids.
  /// </summary>
  private MBInfoDiceData usingDice;

  /// <summary>
  /// Static data of the displayed character. SetPreview reads the name, grade and id from it, so it
  /// must be set before SetPreview runs.
  /// </summary>
  private MBCharacterData characterData;

  /// <summary>
  /// Chessman behind an in-game view. SetProfile, SetRecode, SetMainNation, SetLandMarkInfo,
  /// OnClickNation and LateUpdate read it.
  /// </summary>
  private MBChessMan targetChessman;

  /// <summary>
  /// Tab last rendered by PlayStat.
  /// </summary>
  private PopStat curStat = PopStat.NULL;

  /// <summary>
  /// Tab last chosen by a click. OnClickCharStat and OnClickDiceStat ignore a click on the tab
  /// already chosen; OnEnable and the final CloseStart reset it to NULL.
  /// </summary>
  private PopStat m_clickState;

  public GameObject m_characterBtn;

  public GameObject m_characterBtnOn;

  public GameObject m_characterBtnOff;

  /// <summary>
  /// Last auto-play state applied to the buttons. LateUpdate compares it with the chessman's
  /// IsAutoPlay to detect changes.
  /// </summary>
  private bool bAuto;

  public GameObject m_DiceBtn;

  public GameObject m_DiceBtnOn;

  public GameObject m_DiceBtnOff;

  /// <summary>
  /// Per-row widget lists. SetStatObj clears and refills them from each instantiated row, so index
  /// i of every list refers to the same row.
  /// </summary>
  public List<UISlider> m_objBarChar;

  public List<UISlider> m_objBarDice;

  public List<UILabel> m_objStatName;

  public List<UILabel> m_objStatValue;

  public List<UISprite> m_objStatSprite;

  public List<UISlider> m_obBarLock;

  public List<GameObject> m_objLockIcon;

  public List<GameObject> m_objStatBuff;

  public List<UILabel> m_objStatBuffValue;

  public List<UISlider> m_objStatBuffGauge;

  public List<GameObject> m_listObjStat;

  /// <summary>
  /// Found inside the stat prefab by InitStatScrollView. Stat rows are created as its children.
  /// </summary>
  private UIScrollView m_scrollview;

  private UIScrollBar m_scrollBar;

  public UILabel m_charName;

  public UISprite m_gradeBg;

  public UILabel m_charGrade;

  public UISprite m_bg;

  public UISprite m_bottom1;

  public UISprite m_frame;

  public UISprite m_charGradeNew;

  public UISprite m_nationImg;

  public UILabel m_charLv;

  public UILabel m_userLv;

  public UITexture m_profileTexture;

  public GameObject m_goProfileKakaoIcon;

  public UILabel m_userName;

  public UILabel m_miniPopNationName;

  public UISprite m_miniPopNationSprite;

  /// <summary>
  /// Arrow markers under the three nation buttons. Only the arrow of the chosen slot is shown.
  /// </summary>
  public List<UISprite> m_listNationArrow;

  //신규디자인
  public UILabel labelWeekBestTitle;
  public UILabel labelWeekBestContents;
  public UISprite sprWeekBestIcon;
  public UILabel labelBestTitle;
  public UILabel labelBestContents;
  public UILabel lableWinLoseTitle;
  public UILabel lableWinLosePercent;
  public UILabel lableWinLoseContents2;
  public UILabel labelLandMarkAveageConTents;
  public UILabel labelLandMarkTotalTitle;
  public UILabel labelLandMarkTotalContents;
  public UILabel labelLandMarkTotalContents2;

  //대표국가 조회용
  public List<UISprite> nationImg;

  public List<UIButton> nationBT;

  public List<UILabel> labelNationName;

  /// <summary>
  /// Three card frames that Awake creates under m_cardGroup. The nation tooltip fills them.
  /// </summary>
  public List<MBCardFrame2> listMBCardFrame;

  /// <summary>
  /// Nation tooltip root, toggled by OnClickNation and OnClickNationInMenu.
  /// </summary>
  public GameObject m_objNationPopUpRoot;

  [Header("[하단 버튼]")]
  public GameObject m_btBG;
  /// <summary>
  /// Background that BtnSettingWithMsg uses when the delete and message buttons are shown side by
  /// side.
  /// </summary>
  public GameObject m_btBG2;

  public UIButton m_btnAutoPlay;
  public UIButton m_btnAutoPlaying;

  public UIButton m_btnAddFriend;

  public GameObject m_btnWaitingToAccept;

  public GameObject m_btnKakaoFriend;

  public UIButton m_btnDeleteFriend ;

  /// <summary>
  /// Message button, shown when MessageSendPopup.IsEnable() is true; m_messageOFFBT is shown
  /// otherwise.
  /// </summary>
  public UIButton m_messageBT;

  public UIButton m_messageOFFBT;

  public GameObject m_btnNickChange;

  public UILabel m_labelNationTitle;
  /// <summary>
  /// True when SetData's chessman is the local user. It selects the auto-play buttons and the
  /// user's own profile URL.
  /// </summary>
  private bool isMe = false;
  /// <summary>
  /// Set by SetInRank. Together with the scene check it enables the nickname-change button and
  /// OnClickedNickChange.
  /// </summary>
  private bool isRankViewMe = false;
  public UIButton m_closeBT;

  public UIButton m_closeBGBT;

  public ImageDownloader m_downLoader;

  /// <summary>
  /// Last profile URL requested. OnClickedProfilePhoto requests it again for the large view.
  /// </summary>
  private string m_strProfileURL = string.Empty;

  /// <summary>
  /// Name of the nation button whose tooltip is open, so that a second click on the same button
  /// closes the tooltip.
  /// </summary>
  private string m_openToolTipName;

  public Animator m_toolTipAnimator;

  public GameObject m_cardGroup;

  /// <summary>
  /// Popup returned by the friend-request helper. CloseStart closes it before the popup itself
  /// while it is still active.
  /// </summary>
  private MBPopupLayer m_systemPopup;

  //삭제 확인 팝업
  [Header("[삭제 확인 팝업]")]
  public GameObject m_deleteConfirmPop;

  /// <summary>
  /// OK and Cancel buttons of the delete confirm panel. AskDeleteFriend rebinds their listeners on
  /// every call.
  /// </summary>
  public UIButton m_deleteOK;

  public UIButton m_deleteCancel;

  public UILabel m_deleteText;

  //프로필 크게보기 팝업
  [Header("[프로필 크게보기]")]
  public GameObject m_bigSizeProfile;

  public UITexture m_bigPhoto;

  /// <summary>
  /// Creates the three tooltip card frames, 190 units apart: slot 0 at x -190, slot 1 at 0 and slot
  /// 2 at 190, all at y -267 and scale 0.35. listMBCardFrame must already hold three elements,
  /// because entries are assigned by index rather than added.
  /// </summary>
  private void Awake()
  {
    for (int i = 0; i < NATIONALCOUNT; ++i)
    {
      GameObject clung =
        MBUtil.LoadCardPrefab<MBCardFrame2>(m_cardGroup);
      clung.transform.localPosition =
        new Vector3(-190 + 190 * i, -267);
      clung.transform.localScale = Vector3.one * 0.35f;

      listMBCardFrame[i] =
        clung.GetComponent<MBCardFrame2>();
    }
  }

  protected override void Start()
  {
    base.Start();
  }

  /// <summary>
  /// Closes one layer per call. The delete confirm panel goes first, re-enabling the delete button
  /// that its click disabled; an active system popup goes next; only then does the popup itself
  /// close and reset the tab state.
  /// </summary>
  public override void CloseStart()
  {
    if (m_deleteConfirmPop != null & m_deleteConfirmPop.activeInHierarchy)
    {
      m_btnDeleteFriend.enabled = true;
      m_deleteConfirmPop.SetActive(false);
    }
    else if (m_systemPopup != null && m_systemPopup.gameObject.activeInHierarchy)
    {
      m_systemPopup.CloseStart();
    }
    else
    {
      base.CloseStart();
      m_clickState = PopStat.NULL;
    }

  }

  /// <summary>
  /// Closes after a nickname change. With no sub-panel open, this call reaches base.CloseStart.
  /// </summary>
  public void OnCompletNickChange()
  {
    CloseStart();
  }

  /// <summary>
  /// Runs on every activation. It resets the tab state, hides the large-profile and delete-confirm
  /// panels, turns the top menu on (OnDisable turns it off), and in the wait-room scene closes that
  /// scene's chat.
  /// </summary>
  private void OnEnable()
  {
    m_clickState = PopStat.NULL;
    m_bigSizeProfile.gameObject.SetActive(false);
    m_deleteConfirmPop.SetActive(false);
    MBTopInfomation.Instance.TopMenuControl(true);

    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
    {
      Scene012WaitRoom scene12 = MBSceneManager.Instance().GetCurrentSceneState() as Scene012WaitRoom;
      if (scene12 != null && scene12.m_chat != null)
      {
        scene12.m_chat.OnClickClose();
      }
    }
  }

  /// <summary>
  /// Uses activeInHierarchy, so this is also false while a parent object is inactive.
  /// </summary>
  public bool IsOpen()
  {
    return gameObject.activeInHierarchy;
  }

  //대기실
  public void SetInWaitRoom(Scene040WaitRoom.FriendUserInfo characterUI, Popup_UserInfo.UserInfo userInfo)
  {
    // Fills the popup from a wait-room entry and its UserInfo record. The stat area is rebuilt
    // with the wait-room panel depth, and m_isInGame is set, so buff bonuses are treated as
    // already included in the values. Friendship decides the buttons; the record texts, nation
    // slots and 3D models follow. An unknown friend type returns before any of this data is shown.
    InitStatScrollView(true, false);

    m_isInGame = true;

    MBChessMan chessMan = characterUI.m_chessman;

    chessMan.str_uid = characterUI.m_chessman.str_uid;
    chessMan.isAi = characterUI.m_chessman.isAi;
    chessMan.m_nNation = userInfo.m_nNation;

    m_objNationPopUpRoot.SetActive(false);

    // friendInfo is looked up by uid among the game-server friends, and kakaoFriend is then
    // matched to it by social UserID. kakaoFriend therefore stays null unless both lookups
    // succeed.
    MBFriendInfo kakaoFriend = null;
    MBFriendInfo friendInfo = null;
    if (LeaderBoardForKakao.FriendRanksGameServer != null)
    {
      foreach (MBFriendInfo item in LeaderBoardForKakao.FriendRanksGameServer.Values)
      {
        if (item.strUID == chessMan.str_uid)
        {
          friendInfo = item;
          break;
        }
      }
    }
    if (LeaderBoardForKakao.FriendRanks != null && friendInfo != null && friendInfo.socialInfo != null)
    {
      kakaoFriend = LeaderBoardForKakao.FriendRanks.Find(friend => friend.socialInfo != null && friend.socialInfo.UserID == friendInfo.socialInfo.UserID);
    }

    // Both close buttons only invoke popupCloseCB here, so closing is left to whoever set that
    // callback.
    MBNGUIUtil.SetButtonCallback(m_closeBT, () =>
    {
      popupCloseCB?.Invoke();
    });

    MBNGUIUtil.SetButtonCallback(m_closeBGBT, () =>
    {
      popupCloseCB?.Invoke();
    });

    switch (characterUI.m_eType)
    {
      case Scene040WaitRoom.FM_Friend_Type.kMe:
        BtnSetting(BtnType.Me);

        break;

      case Scene040WaitRoom.FM_Friend_Type.kFriend:
      case Scene040WaitRoom.FM_Friend_Type.kKakaoFriend:
        BtnSetting(BtnType.DeleteFriend);
        // After a confirmed delete, the wait-room entry is marked kNoFriend.
        SetDeleteBT(kakaoFriend, chessMan, new Action(() => { characterUI.m_eType = Scene040WaitRoom.FM_Friend_Type.kNoFriend; }));
        break;

      case Scene040WaitRoom.FM_Friend_Type.kNoFriend:
        BtnSetting(BtnType.AddFriend);

        MBNGUIUtil.SetButtonCallback(m_btnAddFriend, () =>
        {
          // On success the wait-room entry becomes kSendRequest and the button switches to
          // waiting. The returned popup is stored in either case, so CloseStart can close it.
          MBUtil.AddFriendRequestOrAccept(chessMan.str_uid, chessMan.str_Name, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, chessMan.isAi,
            (success, openPopup) =>
            {
              if (success)
              {
                characterUI.m_eType = Scene040WaitRoom.FM_Friend_Type.kSendRequest;

                BtnSetting(BtnType.WaitngToAccept);
              }

              m_systemPopup = openPopup;
            });
        });
        break;

      case Scene040WaitRoom.FM_Friend_Type.kSendRequest:
        BtnSetting(BtnType.WaitngToAccept);

        break;

      // An unrecognised friend type leaves the popup without the data set below.
      default:
        return;
    }

    // Built from the record rather than from the chessman, with the nation state and skill lists
    // copied over below.
    MBInfoCharacterData usingCharacter = new MBInfoCharacterData(userInfo.nCharacterId);
    usingCharacter.m_nNationStat = userInfo.byNationState;
    string nickName = chessMan.str_Name;
    if (m_goProfileKakaoIcon != null)
      m_goProfileKakaoIcon.SetActive(false);

    // Only kKakaoFriend entries with a matched social entry get the combined name and the icon;
    // other names are shown as they are.
    if (chessMan != null && characterUI.m_eType == Scene040WaitRoom.FM_Friend_Type.kKakaoFriend)
    {
      if (kakaoFriend != null && kakaoFriend.socialInfo != null)
      {
        nickName = MakeKakaoFriendName(nickName, kakaoFriend.socialInfo.NickName);
        if (m_goProfileKakaoIcon != null)
          m_goProfileKakaoIcon.SetActive(true);
      }
    }
    SetUserNameText(nickName);
    usingCharacter.m_listStat = userInfo.listByCharacterSkill;
    usingCharacter.m_listAlly = userInfo.m_listAlly;
    MBInfoDiceData usingDice = new MBInfoDiceData(userInfo.nDiceId);
    usingDice.m_nLevel = userInfo.byDiceLevel;
    usingDice.m_listStat = userInfo.listByDiceSkill;

    // Profile URL priority: the user's own URL when the uid is the local user, else the social
    // entry's URL, else the picture URL from the record.
    string strProfileURL = kakaoFriend == null ? userInfo.cUserPicUrl : kakaoFriend.ProfileURL;
    if (MBUserInfo.Instance.isMe(userInfo.strUID))
    {
      strProfileURL = MBUserInfo.Instance.ProfileURL;
    }

    if (m_profileTexture != null)
    {
      m_strProfileURL = strProfileURL;
      m_downLoader.RequestProfileFromURLOrCache(m_profileTexture, 128, 128, TextureFormat.RGB565, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());
    }

    m_userLv.text = userInfo.byGrade.ToString();

    SetRankInfoTitle(true,MBGlobal.Instance().IsCompetition);

    // In competition mode the score, best and win/loss figures come from the chessman's
    // competition fields, not from userInfo.
    if (MBGlobal.Instance().IsCompetition) //대회인지 아닌지 체크하여 문자열 결정
      labelWeekBestContents.text = string.Format("{0}점", chessMan.nCmptWinPoint);
    else
      labelWeekBestContents.text = MBUtil.GetMoneyStringTwoLayer(userInfo.dWeeklyBest);


    if (MBGlobal.Instance().IsCompetition)
    {
      labelBestTitle.text = MBText.popup_userinfo_info3_1;
      // With no competition games at all, the no-play text replaces a zero score.
      if (chessMan.nCmptWinCount == 0 && chessMan.nCmptDefeatCount == 0)
        labelBestContents.text = MBText.competition_play_none;
      else
        labelBestContents.text = string.Format("{0}점", chessMan.nCmptHighWinPoint);
    }
    else
    {
      labelBestTitle.text = MBText.popup_userinfo_info3;
      labelBestContents.text = MBUtil.GetMoneyStringTwoLayer(userInfo.dTotalBest);
    }

    if (MBGlobal.Instance().IsCompetition)
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1_1;
      lableWinLosePercent.text = _GetWinRateString(chessMan.nCmptWinCount, chessMan.nCmptDefeatCount);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", chessMan.nCmptWinCount, MBText.popup_userinfo_info11, chessMan.nCmptDefeatCount, MBText.popup_userinfo_info12);
    }
    else
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1;
      lableWinLosePercent.text = _GetWinRateString(userInfo.nWinCount, userInfo.nLoseCount);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", userInfo.nWinCount, MBText.popup_userinfo_info11, userInfo.nLoseCount, MBText.popup_userinfo_info12);
    }

    labelLandMarkAveageConTents.text = MBUtil.GetMoneyStringTwoLayer(userInfo.dTotalSumPriceBdDeck);

     labelLandMarkTotalTitle.text = MBText.popup_userinfo_info6;

    labelLandMarkTotalContents.text = userInfo.nLandmarkUseCount.ToString();
    labelLandMarkTotalContents2.text = string.Format("/{0}", userInfo.nLandmarkTotalCount);

    m_labelNationTitle.text = MBText.popup_userinfo_info4;

    // m_cardList is cleared and refilled for all three slots: the first listBestNationInfo.Count
    // slots come from the record and the rest become empty lists, so OnClickNationInMenu can index
    // any slot.
    m_cardList.Clear();

    for (int i = 0; i < userInfo.listBestNationInfo.Count; ++i)
    {
      BestNationInfo bestNationInfo = userInfo.listBestNationInfo[i];
      int n_nationCode = (int)bestNationInfo.byNationCode;
      List<MBInfoCard> lstCard = new List<MBInfoCard>();

      nationImg[i].spriteName = MBNationData.GetNationSpriteName((MB_NATION)n_nationCode);
      labelNationName[i].text = MBNationData.GetNationName((MB_NATION)n_nationCode);

      for (int j = 0; j < bestNationInfo.listCardInfo.Count; ++j)
      {
        BestNationCardInfo bestCardInfo =  bestNationInfo.listCardInfo[j];
        MBCard n_Card = GetCardInfoByIdx(bestCardInfo.nId);
        // The grade is passed as byGrade - 1; for example, 3 becomes (MB_CARD_GRADE)2.
        MBInfoCard cmpCard = GetInfoCard(n_Card, bestCardInfo.dPrice, bestCardInfo.byLevel, bestCardInfo.byGrade - 1);
        lstCard.Add(cmpCard);
      }

      // Sorted with Scene021CardDeck.SortBuildingCard; the tooltip shows the first three cards
      // after sorting.
      lstCard.Sort(Scene021CardDeck.SortBuildingCard);

      m_cardList.Add(i, lstCard);
    }

    // Slots without a record get no sprite, the placeholder text and an empty card list.
    for (int i = userInfo.listBestNationInfo.Count; i < NATIONALCOUNT; ++i)
    {
      nationImg[i].spriteName = null;
      labelNationName[i].text = "없음";

      m_cardList.Add(i, new List<MBInfoCard>());
    }

    this.usingCharacter = usingCharacter;
    this.usingDice = usingDice;
    targetChessman = chessMan;

    // Activated before SetCharacter, because SetCharacter starts a coroutine and Unity cannot
    // start one on an inactive object.
    gameObject.SetActive(true);

    characterData = MBCharacterData.GetCharById(usingCharacter.m_nId);

    // Falls back to the default character when the id is unknown, so SetPreview never reads a null
    // characterData.
    if (characterData == null)
    {
      characterData = MBCharacterData.GetDefaultChar();
    }

    SetCharacter(characterData);

    SetDiceImg(usingDice.GetDiceData().m_strAniFileReady);
    // Called after SetDiceImg, so the layer is applied to the newly loaded dice.
    MBUtil.SetLayerIncludeChild(m_obj3DDice, 10);

    // profile
    SetPreview(userInfo.byCharacterLevel, characterData.m_nationData.m_eNation, usingCharacter);

    ////////////////////////////////////////// statistic 

    PlayStat(PopStat.CHARSTAT);
  }

  /// <summary>
  /// Returns a leading space, the game name with any '\0' characters dropped, and then the social
  /// nickname in parentheses. For example, name "ab\0" with nickname "xy" gives " ab(xy)".
  /// </summary>
  private string MakeKakaoFriendName(string name, string kakaoName)
  {
    string nickName = kakaoName;

    StringBuilder sbBuilder = new StringBuilder();
    sbBuilder.Append(" ");
    for (int i = 0; i < name.Length; i++)
    {
      if (name[i] == '\0')
        continue;
      sbBuilder.Append(name[i]);
    }
    sbBuilder.AppendFormat("({0})", nickName);

    return sbBuilder.ToString();
  }

  /// <summary>
  /// Measures the name by letting the label resize freely from width 0, then decides. If the
  /// measured width plus 30 exceeds NAME_LENGTH_MAX (570), the label is fixed at 570 with an
  /// ellipsis: a width of 560 gives 590 and is clamped, while 500 gives 530 and keeps its natural
  /// width. Both branches end on one line at the same position.
  /// </summary>
  private void SetUserNameText(string userName)
  {
    m_userName.text = string.Empty;
    m_userName.overflowMethod = UILabel.Overflow.ResizeFreely;
    m_userName.width = 0;
    m_userName.maxLineCount = 0;
    m_userName.text = userName;

    Debug.Log($"### Name Width:{m_userName.width}");
    if (m_userName.width + 30 > NAME_LENGTH_MAX)
    {
      m_userName.text = string.Empty;
      m_userName.width = NAME_LENGTH_MAX;
      m_userName.overflowMethod = UILabel.Overflow.ClampContent;
      m_userName.overflowEllipsis = true;
      m_userName.text = userName;
      m_userName.maxLineCount = 1;

      m_userName.transform.localPosition = new Vector3(64, -1, 0);
    }
    else
    {
      m_userName.maxLineCount = 1;
      m_userName.transform.localPosition = new Vector3(64, -1, 0);
    }
  }

  /// <summary>
  /// Template row that SetStatObj clones for each stat line.
  /// </summary>
  public GameObject m_objModelStat;
  public GameObject m_objStatRoot;
  public GameObject m_objStatBg;
  /// <summary>
  /// Instance of the stat prefab, replaced each time InitStatScrollView runs.
  /// </summary>
  public GameObject m_objStatParent;
  /// <summary>
  /// Ally block. SetPreview shows it only for characters whose stat order contains SKILL_18.
  /// </summary>
  public GameObject m_objAlly;
  public List<UISprite> m_listSprAllyNation;

  /// <summary>
  /// Rebuilds the stat area from the prefab. It destroys the old scroll view and scroll bar
  /// components and the stat parent, loads a fresh prefab under m_objStatRoot, and finds its
  /// ScrollView and Scroll Bar children by name. The panel depth is 350, 600 for the wait room or
  /// 540 for an open pack (which wins if both flags are set), plus 10: 360, 610 or 550.
  /// </summary>
  private void InitStatScrollView(bool bWaitRoom = false, bool bOpenPack = false)
  {
    if (m_objStatBg != null)
      m_objStatBg.SetActive(false);
    if (m_scrollview != null)
    {
      // Only the components are destroyed here; their GameObjects belong to m_objStatParent, which
      // is destroyed below.
      Destroy(m_scrollview);
      m_scrollview = null;
    }
    if (m_scrollBar != null)
    {
      Destroy(m_scrollBar);
      m_scrollBar = null;
    }

    int depth = 350;
    if (bWaitRoom)
    {
      depth = 600;
    }
    if (bOpenPack)
    {
      depth = 540;
    }

    depth += 10;

    if (m_objStatParent != null)
    {
      Destroy(m_objStatParent);
    }
    m_objStatParent = null;
    m_objStatParent = MBUtil.LoadPrefabOrigTransform
    (string.Format("{0}userinfoStat_190108",
    MBResConst.UI_PREFAB_PATH), m_objStatRoot, true);
    // The child names must match the prefab; if the ScrollView child is missing, Find returns null
    // and GetComponent on it throws.
    if (m_scrollview == null && m_objStatParent != null)
    {
      m_scrollview = m_objStatParent.transform.Find("ScrollView").GetComponent<UIScrollView>();
      if (m_scrollBar == null)
      {
        m_scrollBar = m_objStatParent.transform.Find("Scroll Bar").GetComponent<UIScrollBar>();
      }
    }
    if (m_scrollview != null)
    {
      m_scrollview.GetComponent<UIPanel>().depth = depth;
      if (bOpenPack)
      {
        // The open-pack case also raises the sorting order to 4, matching the panels that
        // SetInRank moves in that case.
        m_scrollview.GetComponent<UIPanel>().sortingOrder = 4;
      }
    }
  }

  /// <summary>
  /// True after SetData and SetInWaitRoom, false after SetInRank. It selects how buff bonuses are
  /// drawn in the stat views.
  /// </summary>
  private bool m_isInGame = false;

  /// <summary>
  /// Friend record of a ranking view, needed by OnClickMessage. Only SetInRank assigns it.
  /// </summary>
  private MBFriendInfo m_friendInfo;

  /// <summary>
  /// Fills the popup from a ranking JSON node. Panel depths are first shifted above an open
  /// landmark-pack popup when one is on top, the stat area is rebuilt, and the nation buttons are
  /// rewired to OnClickNationInMenu. is_Me, friendRanking and friendship decide the buttons.
  /// Character, dice, record, nation slots and decks are then read from node fields; competition
  /// figures come from MBDesignData.m_CompetitionDesign instead of the node.
  /// </summary>
  public void SetInRank(SimpleJSON.JSONNode node, MBFriendInfo friendInfo, bool is_Me = false, bool friendRanking = true,bool isCompetition=false)
  {
    m_isInGame = false;
    m_friendInfo = friendInfo;

    MBFriendInfo kakaoFriend = null;

    bool bOpenOpenPack = false;
    var panels = this.transform.GetComponentsInChildren<UIPanel>();
    // With an open landmark-pack popup on top, the panels get depths 530, 560, 590 and so on in
    // child order, with sorting order 4. Otherwise each depth keeps its last two digits plus 300
    // (45 becomes 345, 1250 becomes 350), with sorting order 3.
    if (MBPopupLayer.GetTopPopup() as FMOpenLandMarkPackPopup)
    {
      bOpenOpenPack = true;
      for (int i = 0; i < panels.Length; i++)
      {
        Debug.Log1("pannels[i].depth : " + panels[i].depth);
        panels[i].depth = 530 + (i * 30);
        panels[i].sortingOrder = 4;
      }
    }
    else
    {
      for (int i = 0; i < panels.Length; i++)
      {
        panels[i].depth = panels[i].depth % 100;
        panels[i].depth += 300;
        panels[i].sortingOrder = 3;
      }
    }
    InitStatScrollView(false, bOpenOpenPack);

    m_objNationPopUpRoot.SetActive(false);

    SimpleJSON.JSONClass jc_usingCharacter = node["character_info"].AsObject;
    MBInfoCharacterData usingCharacter = new MBInfoCharacterData(jc_usingCharacter["character_id"].AsInt);

    MBNGUIUtil.SetButtonCallback(m_closeBT, () => 
    {
      popupCloseCB?.Invoke();
    });

    MBNGUIUtil.SetButtonCallback(m_closeBGBT, () => 
    {
      popupCloseCB?.Invoke();
    });

    //대표국가 버튼 이벤트 변경
    for (int i = 0; i < nationBT.Count; ++i)
    {
      // Retargets each button's first onClick delegate to OnClickNationInMenu, with the button's
      // own GameObject as the argument, so ranking views read m_cardList. SetData points the same
      // delegates at OnClickNation instead.
      nationBT[i].onClick[0].methodName = "OnClickNationInMenu";

      nationBT[i].onClick[0].parameters[0] = new EventDelegate.Parameter();
      nationBT[i].onClick[0].parameters[0].expectedType = typeof(UnityEngine.GameObject);
      nationBT[i].onClick[0].parameters[0].obj = nationBT[i].gameObject;
    }

    //////////////////////////////////////////////////////////////////////////////////////

    characterData = MBCharacterData.GetCharById(usingCharacter.m_nId);

    isRankViewMe = is_Me;
    // The user's own entry, or any view with friendRanking false, gets the Me layout; otherwise
    // friendship decides the buttons.
    if (isRankViewMe || !friendRanking)
    {
      BtnSetting(BtnType.Me);
    }
    else
    {
      if (IsMyFriend(friendInfo.strUID))
      {
        if (LeaderBoardForKakao.FriendRanks != null && friendInfo.socialInfo != null)
        {
          kakaoFriend = LeaderBoardForKakao.FriendRanks.Find(friend => friend.socialInfo != null && friend.socialInfo.UserID == friendInfo.socialInfo.UserID);
        }

        // Friend rankings use the layout with a message button next to the delete button.
        if (friendRanking)
          BtnSettingWithMsg(BtnType.DeleteFriend); //mg용
        else
          BtnSetting(BtnType.DeleteFriend); //기존

        // After a confirmed delete, this hides the button, closes the popup, and removes the
        // friend from the game-server map (found by uid, removed by key) and from listGameFriends.
        // It then refreshes the main-menu friend ranking.
        System.Action OnSuccess = () =>
        {
          m_btnDeleteFriend.gameObject.SetActive(false);
          this.CloseStart();
          if (friendInfo != null)
          {
            if (LeaderBoardForKakao.FriendRanksGameServer != null)
            {
              string removeKey = string.Empty;
              foreach (var item in LeaderBoardForKakao.FriendRanksGameServer)
              {
                if (item.Value.strUID == friendInfo.strUID)
                {
                  removeKey = item.Key;
                  break;
                }
              }

              if (!string.IsNullOrEmpty(removeKey))
              {
                LeaderBoardForKakao.FriendRanksGameServer.Remove(removeKey);
              }
            }

            if (MBUserInfo.Instance.listGameFriends != null)
            {
              MBFriendInfo removeValue = MBUserInfo.Instance.listGameFriends.Find(a => a.strUID == friendInfo.strUID);
              if (removeValue != null)
              {
                MBUserInfo.Instance.listGameFriends.Remove(removeValue);
              }
            }
            Scene010MainMenu scene10 = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
            if (scene10 != null && scene10.m_viewRank != null)
            {
              scene10.m_viewRank.SetRankFriend(MBUserInfo.Instance.listGameFriends, true);
            }
          }
        };

        // A click clears any pending request record for the uid and disables the delete button
        // until the confirm panel is answered. Cancel or CloseStart re-enables it.
        EventDelegate.Callback clickCallBack = () =>
        {
          MBUserInfo.Instance.friendRequestTimeRecord.Remove(friendInfo.strUID);
          m_btnDeleteFriend.enabled = false;
          AskDeleteFriend(friendInfo.strNickname, friendInfo.strUID, kakaoFriend, OnSuccess, -2f);
        };

        MBNGUIUtil.SetButtonCallback(m_btnDeleteFriend, clickCallBack);
      }
      else
      {
        // A recorded outgoing request shows the waiting button instead of add-friend.
        if (MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(friendInfo.strUID))
        {
          BtnSetting(BtnType.WaitngToAccept);
        }
        else
        {
          BtnSetting(BtnType.AddFriend);
          MBNGUIUtil.SetButtonCallback(m_btnAddFriend, () =>
          {
            MBUtil.AddFriendRequestOrAccept(friendInfo.strUID, friendInfo.strNickname, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, false,
              (success, openPopup) =>
              {
                if (success)
                {
                  BtnSetting(BtnType.WaitngToAccept);
                }
                m_systemPopup = openPopup;
              });
          });
        }
      }
    }


    // The level is stored zero-based. SetPreview displays it as level + 1.
    int nLevel = jc_usingCharacter["level"].AsInt;
    usingCharacter.m_nLevel = nLevel;

    List<int> listAlly = new List<int>();
    // ally is optional; a missing key leaves an empty ally list.
    if (jc_usingCharacter["ally"] != null)
    {
      SimpleJSON.JSONArray alliesArray = jc_usingCharacter["ally"].AsArray;
      for (int i = 0; i < alliesArray.Count; ++i)
      {
        listAlly.Add(alliesArray[i].AsInt);
      }
    }
    usingCharacter.m_listAlly = listAlly;

    // The user level is assigned as the node's raw text.
    m_userLv.text = node["user_lv"];

    string nickName = node["nickname"];
    if (m_goProfileKakaoIcon != null)
      m_goProfileKakaoIcon.SetActive(false);

    if (kakaoFriend != null && kakaoFriend.socialInfo != null)
    {
      nickName = MakeKakaoFriendName(nickName, kakaoFriend.socialInfo.NickName);
      if (m_goProfileKakaoIcon != null)
        m_goProfileKakaoIcon.SetActive(true);
    }
    SetUserNameText(nickName);

    // Uses the node's URL, replaced by the user's own URL in self views, or else by the social
    // entry's URL.
    string strProfileURL = node["profile_url"];

    if (isRankViewMe)
    {
      strProfileURL = MBUserInfo.Instance.ProfileURL;
    }
    else if (kakaoFriend != null)
    {
      strProfileURL = kakaoFriend.ProfileURL;
    }

    m_strProfileURL = strProfileURL;
    m_downLoader.RequestProfileFromURLOrCache(m_profileTexture, 128, 128, TextureFormat.RGB565, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());

    List<int> listStat = new List<int>();
    // Skills are read from keys skill1..skillN, where N is TotalCharSkillCnt, so list index i
    // holds skill i+1. SetCharacterStat indexes the list by stat enum value.
    for (int i = 0; i < MBGlobal.Instance().TotalCharSkillCnt; i++)
    {
      int n = i + 1;
      listStat.Add(jc_usingCharacter[string.Format("skill{0}", n)].AsInt);
    }
    usingCharacter.m_listStat = listStat;

    // dice data
    SimpleJSON.JSONClass jc_usingDice = node["dice_info"].AsObject;
    MBInfoDiceData usingDice = new MBInfoDiceData(jc_usingDice["dice_id"].AsInt);
    int diceLevel = jc_usingDice["level"].AsInt;
    usingDice.m_nLevel = diceLevel;

    List<int> listDiceStat = new List<int>();
    // Dice skills use the same one-based key pattern, skill1..skillN with N from
    // TotalDiceSkillCnt.
    for (int i = 1; i <= MBGlobal.Instance().TotalDiceSkillCnt; i++)
    {
      listDiceStat.Add(jc_usingDice[string.Format("skill{0}", i)].AsInt);
    }
    usingDice.m_listStat = listDiceStat;

    // false selects the money icon and the alternate weekly title (info17), unless competition
    // mode applies.
    SetRankInfoTitle(false, isCompetition);
    int nWinCnt = node["total_win_cnt"].AsInt;
    int nLoseCnt = node["total_defeat_cnt"].AsInt;
    // In competition mode every figure comes from the design data, not from the node.
    if (isCompetition)
      labelWeekBestContents.text = string.Format("{0}점", MBDesignData.m_CompetitionDesign.win_point);
    else
      labelWeekBestContents.text = MBUtil.GetMoneyStringTwoLayer(node["week_score"].AsDouble);

    if (isCompetition)
    {
      labelBestTitle.text = MBText.popup_userinfo_info3_1;
      if (MBDesignData.m_CompetitionDesign.win == 0 && MBDesignData.m_CompetitionDesign.defeat == 0)
        labelBestContents.text = MBText.competition_play_none;
      else
        labelBestContents.text = string.Format(MBText.competition_winpoint, MBDesignData.m_CompetitionDesign.high_win_point);
    }
    else
    {
      labelBestTitle.text = MBText.popup_userinfo_info3;
      labelBestContents.text = MBUtil.GetMoneyStringTwoLayer(node["history_score"].AsDouble);
    }

    if (isCompetition)
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1_1;

      lableWinLosePercent.text = _GetWinRateString(MBDesignData.m_CompetitionDesign.win, MBDesignData.m_CompetitionDesign.defeat);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", MBDesignData.m_CompetitionDesign.win, MBText.popup_userinfo_info11, MBDesignData.m_CompetitionDesign.defeat, MBText.popup_userinfo_info12);
    }
    else
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1;

      lableWinLosePercent.text = _GetWinRateString(nWinCnt, nLoseCnt);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", nWinCnt, MBText.popup_userinfo_info11, nLoseCnt, MBText.popup_userinfo_info12);
    }

    // double.Parse reads the node's string form, so landmark_deck_price must be present as numeric
    // text or this throws.
    double ap = double.Parse(node["landmark_deck_price"]);
    labelLandMarkAveageConTents.text = MBUtil.GetMoneyStringTwoLayer(ap);

    labelLandMarkTotalTitle.text = MBText.popup_userinfo_info6;

    labelLandMarkTotalContents.text = node["landmark_deck_cnt"];
    labelLandMarkTotalContents2.text = string.Format("/{0}", node["landmark_total_cnt"].AsInt);

    m_labelNationTitle.text = MBText.popup_userinfo_info4;

    // Nation slots come from landmark_main_nationcode_1..3. Code 0 marks an empty slot, which gets
    // the placeholder text.
    for (int i = 0; i < NATIONALCOUNT; ++i)
    {
      int n_nationCode = node[string.Format("landmark_main_nationcode_{0}", (i + 1))].AsInt;

      if (n_nationCode == 0)
      {
        nationImg[i].spriteName = null;
        labelNationName[i].text = "없음";
      }
      else
      {
        nationImg[i].spriteName = MBNationData.GetNationSpriteName((MB_NATION)n_nationCode);
        labelNationName[i].text = MBNationData.GetNationName((MB_NATION)n_nationCode);
      }
    }

    ////////////////////////////////////////////

    m_cardList.Clear();

    // Decks come from landmark_main_deck_1..3. A missing array leaves an empty list, so keys 0..2
    // always exist in m_cardList.
    for (int i = 0; i < NATIONALCOUNT; ++i)
    {
      SimpleJSON.JSONArray jo_deck = node[string.Format("landmark_main_deck_{0}", (i + 1))].AsArray;

      List<MBInfoCard> lstCard = new List<MBInfoCard>();

      if (jo_deck != null)
      {
        for (int j = 0; j < jo_deck.Count; ++j)
        {
          MBInfoCard cmpCard = new MBInfoCard(jo_deck[j]);
          lstCard.Add(cmpCard);
        }

        lstCard.Sort(Scene021CardDeck.SortBuildingCard);
      }

      m_cardList.Add(i, lstCard);
    }

    this.usingCharacter = usingCharacter;
    this.usingDice = usingDice;

    // Activated before SetCharacter for the same reason as in SetInWaitRoom: the coroutine needs
    // an active object.
    gameObject.SetActive(true);

    characterData = MBCharacterData.GetCharById(usingCharacter.m_nId);

    if (characterData == null)
    {
      characterData = MBCharacterData.GetDefaultChar();
    }

    SetCharacter(characterData);

    SetDiceImg(usingDice.GetDiceData().m_strAniFileReady);
    MBUtil.SetLayerIncludeChild(m_obj3DDice, 10);

    // profile
    SetPreview(usingCharacter.m_nLevel, (MB_NATION)jc_usingCharacter["nation"].AsInt, usingCharacter);

    ////////////////////////////////////////// statistic 

    PlayStat(PopStat.CHARSTAT);
  }

  /// <summary>
  /// Works only in the user's own ranking view in the main menu. It opens the scene's nickname
  /// change, then closes any confirm panel, any system popup and the popup itself in one call,
  /// unlike CloseStart, which closes one layer per call.
  /// </summary>
  public void OnClickedNickChange()
  {
    if(!isRankViewMe)
    {
      return;
    }
    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
    {
      Scene010MainMenu ms = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
      if (ms != null)
      {
        ms.OnClickedNickChange();

        if (m_deleteConfirmPop != null & m_deleteConfirmPop.activeInHierarchy)
        {
          m_btnDeleteFriend.enabled = true;
          m_deleteConfirmPop.SetActive(false);
        }
        if (m_systemPopup != null && m_systemPopup.gameObject.activeInHierarchy)
        {
          m_systemPopup.CloseStart();
        }
        base.CloseStart();
      }
    }
  }

  /// <summary>
  /// Opens the message-send popup for the ranking friend. It is placed under this popup's parent at
  /// z -2 with panel depth 10480 and addressed with the displayed name and uid. On close, the
  /// callback shows m_messageBT or m_messageOFFBT at x -173 according to
  /// MessageSendPopup.IsEnable(). Nothing happens when m_friendInfo is null.
  /// </summary>
  public void OnClickMessage()
  {
    Debug.Log3("flaflafla 1");
    if (m_friendInfo == null)
      return;
    Debug.Log3("flaflafla 2");
    MBUIStateMessage state = new MBUIStateMessage(MessageSendPopup.StateName, null);
    Action callBack = () =>
    {
      if (MessageSendPopup.IsEnable())
      {
        m_messageOFFBT.gameObject.SetActive(false);
        m_messageBT.gameObject.SetActive(true);
        m_messageBT.transform.localPosition = new Vector3(-173, 0);
      }
      else
      {
        m_messageBT.gameObject.SetActive(false);
        m_messageOFFBT.gameObject.SetActive(true);
        m_messageOFFBT.transform.localPosition = new Vector3(-173, 0);
      }
    };
    Debug.Log3("flaflafla 3");
    MessageSendPopup popup = MBUIStateManager.Instance.PushState(state, FM_COMMON_POPUPTYPE.Null) as MessageSendPopup;

    popup.transform.parent = transform.parent;
    popup.transform.localPosition = new Vector3(0, 0, -2.0f);

    popup.m_panel.depth = 10480;

    popup.SetTitleAndBt(false);

    popup.SetData(m_userName.text, m_friendInfo.strUID);
    popup.CloseCallback = callBack;
    Debug.Log3("flaflafla 4");
  }

  /// <summary>
  /// Binds the delete button for wait-room and in-game views. A click clears the pending request
  /// record, disables the button and opens AskDeleteFriend at depth z. On success the popup
  /// switches to add-friend and calls popupCloseCB, the chessman's uid is removed from the
  /// game-server friend map and listGameFriends, the main-menu rank tab is redrawn, and sucessCB
  /// runs last.
  /// </summary>
  private void SetDeleteBT(MBFriendInfo kakaoFriend, MBChessMan chessmanInfo, Action sucessCB = null, float z = -5.0f)
  {
    EventDelegate.Callback clickCallBack;
    Debug.Log1($"SetDeleteBT");

    Action OnSuccess = () =>
    {
      m_btnDeleteFriend.gameObject.SetActive(false);
      BtnSetting(BtnType.AddFriend);
      popupCloseCB?.Invoke();

      MBFriendInfo removeValue = null;

      // The first pass finds the entry whose uid matches the chessman, passing over null values or
      // a null chessman.
      if (LeaderBoardForKakao.FriendRanksGameServer != null)
      {
        foreach (KeyValuePair<string, MBFriendInfo> item in LeaderBoardForKakao.FriendRanksGameServer)
        {
          if (item.Value == null || chessmanInfo == null){
          	
          }
          else if (item.Value.strUID == chessmanInfo.str_uid)
          {
            removeValue = item.Value;
            break;
          }
        }
      }
      if (removeValue != null)
      {
        // The second pass finds that entry's dictionary key, because Remove needs the key, not the
        // value.
        if (LeaderBoardForKakao.FriendRanksGameServer != null)
        {
          string removeKey = string.Empty;
          foreach (var item in LeaderBoardForKakao.FriendRanksGameServer)
          {
            if (item.Value.strUID == removeValue.strUID)
            {
              removeKey = item.Key;
              break;
            }
          }
          if (!string.IsNullOrEmpty(removeKey))
          {
            LeaderBoardForKakao.FriendRanksGameServer.Remove(removeKey);
          }
        }
        if (MBUserInfo.Instance.listGameFriends != null)
        {
          MBFriendInfo removeTarget = MBUserInfo.Instance.listGameFriends.Find(a => a.strUID == removeValue.strUID);
          if (removeTarget != null)
          {
            MBUserInfo.Instance.listGameFriends.Remove(removeTarget);
          }
        }

        // Redraws the rank view on its currently selected tab.
        Scene010MainMenu scene10 = MBSceneManager.Instance().GetCurrentSceneState() as Scene010MainMenu;
        if (scene10 != null && scene10.m_viewRank != null)
        {
          scene10.m_viewRank.SetRankView(scene10.m_viewRank.m_uiTabRank.SelectIndex);
        }
      }

      if (sucessCB != null)
        sucessCB();
    };

    clickCallBack = () =>
    {
      // Without chessman info the click does nothing.
      if (chessmanInfo != null)
      {
        MBUserInfo.Instance.friendRequestTimeRecord.Remove(chessmanInfo.str_uid);
        m_btnDeleteFriend.enabled = false;

        AskDeleteFriend(chessmanInfo.str_Name, chessmanInfo.str_uid, kakaoFriend, OnSuccess, z);
      }
    };

    MBNGUIUtil.SetButtonCallback(m_btnDeleteFriend, clickCallBack);

    return;
  }

  /// <summary>
  /// Static check: true when any game-server friend entry has this uid, and false when the map is
  /// null.
  /// </summary>
  public static bool IsMyFriend(string strUID)
  {
    if (LeaderBoardForKakao.FriendRanksGameServer == null)
      return false;

    foreach (KeyValuePair<string, MBFriendInfo> item in LeaderBoardForKakao.FriendRanksGameServer)
    {
      if (item.Value.strUID == strUID) return true;
    }

    return false;
  }

  /// <summary>
  /// Full-bar value for character stats. SetCharacterStat overwrites it from
  /// MBDesignData.m_maxCharStat on each call.
  /// </summary>
  private int nCharMaxStat = 100;

  /// <summary>
  /// Full-bar value for dice stats. SetDiceStat overwrites it from MBDesignData.m_maxDiceStat on
  /// each call.
  /// </summary>
  private int nDiceMaxStat = 50;

  /// <summary>
  /// Number of rows always shown: stat lists are padded to five, and the scroll view is enabled
  /// only above five.
  /// </summary>
  private int nStatMaxCnt = 5;

  /// <summary>
  /// Dice stats that can be shown, in display order (11 entries). GetStatCnt and SetDiceStat walk
  /// only this array, so a dice stat missing here never appears.
  /// </summary>
  private MB_DICE_STAT[] diceSkill = new MB_DICE_STAT[]
  {
      MB_DICE_STAT.DICE_CONTROL,
      MB_DICE_STAT.EXP_BONUS,
      MB_DICE_STAT.JAIL_ESCAPE_TICKET,
      MB_DICE_STAT.CON_BONUS,
      MB_DICE_STAT.TRANSFER_SALE,
      MB_DICE_STAT.PASSAGE_SALE,
      MB_DICE_STAT.DONATION_SALE,
      MB_DICE_STAT.PURCHASE_COST_DISCOUNT,
      MB_DICE_STAT.SALARY_BONUS,
      MB_DICE_STAT.WORLD_TRAVEL_SALE,
      MB_DICE_STAT.JAIL_ESCAPE_SALE
  };

  /// <summary>
  /// NoHaveSkillColor is the serialized colour for the name backdrop of locked and placeholder
  /// rows.
  /// </summary>
  [Header("[없는 스킬에 대한 컬러값 지정]")]
  public Color32 NoHaveSkillColor = new Color32(50, 107, 164, 255);

  /// <summary>
  /// Counts stat indices 0..TotalCharSkillCnt-1 whose current or max value is above zero, raised to
  /// nStatMaxCnt: 3 gives 5 rows, 7 gives 7. SetStatObj creates that many rows.
  /// </summary>
  private int GetStatCnt(MBInfoCharacterData characterData)
  {
    int nCnt = 0;
    for (int i = 0; i < MBGlobal.Instance().TotalCharSkillCnt; ++i)
    {
      MB_CHARACTER_STAT eStat = (MB_CHARACTER_STAT)i;
      int nStat = characterData.GetStat(eStat);
      int maxStat = characterData.GetMaxStat(eStat);
      if (nStat > 0 || maxStat > 0)
      {
        ++nCnt;
      }
    }

    if (nCnt < nStatMaxCnt)
      nCnt = nStatMaxCnt;

    return nCnt;
  }

  /// <summary>
  /// Counts the dice stats in diceSkill whose value is above zero, with the same minimum of five.
  /// </summary>
  private int GetStatCnt(MBInfoDiceData diceData)
  {
    int nCnt = 0;
    for (int i = 0; i < diceSkill.Length; ++i)
    {
      MB_DICE_STAT eStat = diceSkill[i];
      int nStat = diceData.GetStat(eStat);
      if (nStat > 0)
      {
        ++nCnt;
      }
    }

    if (nCnt < nStatMaxCnt)
      nCnt = nStatMaxCnt;

    return nCnt;
  }

  /// <summary>
  /// Returns the scroll view to its start and the bar to 0. Both references are checked for null.
  /// </summary>
  private void ScrollReset()
  {
    if (m_scrollview != null)
      m_scrollview.ResetPosition();

    if (m_scrollBar != null)
      m_scrollBar.value = 0;
  }

  /// <summary>
  /// Destroys the existing rows under the scroll view, clears every per-row widget list, and
  /// instantiates nStatCnt copies of m_objModelStat 41 units apart (row 2 at y -82). Each row's
  /// parts are found by child path and appended, so a row that lacks a part shifts that list's
  /// indices relative to the others.
  /// </summary>
  private void SetStatObj(int nStatCnt)
  {
    for (int i = 0; i < m_scrollview.transform.childCount; i++)
    {
      // Destroy takes effect at the end of the frame, so the old rows linger until then; the lists
      // below are rebuilt only from the new copies.
      Destroy(m_scrollview.transform.GetChild(i).gameObject);
    }
    if (m_objBarChar != null)
      m_objBarChar.Clear();
    if (m_objBarDice != null)
      m_objBarDice.Clear();
    if (m_objStatName != null)
      m_objStatName.Clear();
    if (m_objStatValue != null)
      m_objStatValue.Clear();
    if (m_objStatSprite != null)
      m_objStatSprite.Clear();
    if (m_objStatBuff != null)
      m_objStatBuff.Clear();
    if (m_objStatBuffGauge != null)
      m_objStatBuffGauge.Clear();
    if (m_objStatBuffValue != null)
      m_objStatBuffValue.Clear();
    if (m_obBarLock != null)
      m_obBarLock.Clear();
    if (m_objLockIcon != null)
      m_objLockIcon.Clear();

    //캐릭터스킬갯수만큼 만들자
    for (int i = 0; i < nStatCnt; ++i)
    {
      if (m_objModelStat != null)
      {
        GameObject go1 = GameObject.Instantiate(m_objModelStat);
        if (go1 != null)
        {
          go1.transform.parent = m_scrollview.transform;
          go1.transform.localScale = Vector3.one;
          go1.transform.localPosition = new Vector3(0, -(i*41), 0);
          go1.SetActive(true);
          Transform temp = go1.transform.Find("StatusBar/Bar_charater");
          if (temp != null)
          {
            m_objBarChar.Add(temp.GetComponent<UISlider>());
          }
          Transform temp2 = go1.transform.Find("StatusBar/Bar_dice");
          if (temp2 != null)
          {
            m_objBarDice.Add(temp2.GetComponent<UISlider>());
          }
          Transform temp3 = go1.transform.Find("TextName");
          if (temp3 != null)
          {
            m_objStatName.Add(temp3.GetComponent<UILabel>());
          }
          Transform temp4 = go1.transform.Find("TextVal");
          if (temp4 != null)
          {
            m_objStatValue.Add(temp4.GetComponent<UILabel>());
          }
          Transform temp5 = go1.transform.Find("StatusBar/0backBar");
          if (temp5 != null)
          {
            m_objStatSprite.Add(temp5.GetComponent<UISprite>());
          }
          Transform temp6 = go1.transform.Find("SET_Event");
          if (temp6 != null)
          {
            m_objStatBuff.Add(temp6.gameObject);
          }
          Transform temp7 = go1.transform.Find("StatusBar/Bar_plus");
          if (temp7 != null)
          {
            m_objStatBuffGauge.Add(temp7.GetComponent<UISlider>());
          }
          Transform temp8 = go1.transform.Find("SET_Event/Label");
          if (temp8 != null)
          {
            m_objStatBuffValue.Add(temp8.GetComponent<UILabel>());
          }
          Transform temp9 = go1.transform.Find("StatusBar/Bar_Lock");
          if (temp9 != null)
          {
            m_obBarLock.Add(temp9.GetComponent<UISlider>());
          }
          Transform temp10 = go1.transform.Find("MaxLv");
          if (temp10 != null)
          {
            m_objLockIcon.Add(temp10.gameObject);
          }
        }
      }
    }
  }

  /// <summary>
  /// Asks MBCharacterData.GetSortList for the stat order of this character's type at grade + 1
  /// (grade value 0 becomes 1). SetCharacterStat and SetPreview both use the returned order.
  /// </summary>
  public List<MB_CHARACTER_STAT> GetListStat(MBInfoCharacterData characterData)
  {
    int nGrade = (int)characterData.GetCharacterData().m_eGrade + 1;
    int nStatOrderSelect = characterData.GetCharacterData().m_nType;//편법
    var listStat = MBCharacterData.GetSortList(nStatOrderSelect, nGrade);

    return listStat;
  }
  /// <summary>
  /// Fills the rows with character stats in GetListStat order, skipping stats whose value and max
  /// are both zero. Locked stats show their max value greyed, with a lock bar; event buffs from
  /// FMCharDiceEvent add a second gauge. Scrolling is enabled only above five rows, and fewer than
  /// five are padded with placeholder rows.
  /// </summary>
  public void SetCharacterStat(MBInfoCharacterData _charData)
  {
    SetStatObj(GetStatCnt(_charData));
    int count = 0;

    // The buff lookup uses the displayed character and dice fields, not the argument, so usingDice
    // must also be set before this runs.
    FMCharDiceEvent _Buff = FMCharDiceEvent.GetEventInfo(usingCharacter.m_nId, usingDice.m_dataId);

    nCharMaxStat = MBDesignData.m_maxCharStat;

    var listStat = GetListStat(_charData);

    for (int i = 0; i < listStat.Count; ++i)
    {
      MB_CHARACTER_STAT eStat = listStat[i];
      int nStat = (int)eStat;
      int maxStat = _charData.GetMaxStat(eStat);

      if (_charData.m_listStat == null)
      {
        Debug.LogError("continue");
        continue;
      }
      // A stat with a zero value but a positive max is still listed, as a locked or empty row.
      if (_charData.m_listStat[nStat] > 0 || maxStat > 0)
      {
        int n0LevelValue = _charData.GetStatByLevel(eStat, 0);
        // A stat counts as not owned when it is 0 at level 0 and 0 now. Such a row shows its max
        // value instead of 0.
        bool isNoHaveSkill = n0LevelValue == 0 && _charData.m_listStat[nStat] == 0;

        string strName = MBUtil.GetCharacterStatText(eStat);
        int nValue = _charData.m_listStat[nStat];

        if (isNoHaveSkill)
          nValue = maxStat;


        // Rows beyond those created are skipped; each widget list is checked as the row is filled.
        if (count >= m_objStatName.Count)
          continue;
        m_objStatName[count].text = strName;
        m_objStatName[count].color = new Color32(34, 82, 132, 255);
        m_objStatName[count].effectStyle = UILabel.Effect.None;
        m_objStatSprite[count].color = new Color32(34, 82, 132, 255);

        if (count >= m_objStatValue.Count)
          continue;
        m_objStatValue[count].gameObject.SetActive(true);
        m_objStatValue[count].text = nValue.ToString();
        // Bar fill is value divided by max: 40 with a max of 100 gives 0.4.
        float nPer = (float)nValue / (float)nCharMaxStat;
        if (count >= m_objBarChar.Count)
          continue;
        m_objBarChar[count].value = nPer;
        m_objBarChar[count].gameObject.SetActive(true);
        if (count >= m_objBarDice.Count)
          continue;
        m_objBarDice[count].gameObject.SetActive(false);
        m_objStatBuffGauge[count].gameObject.SetActive(false);
        m_objStatBuff[count].SetActive(false);
        m_obBarLock[count].value = 0;

        //여기서 스탯컬러변경
        if (isNoHaveSkill)
        {
          m_objStatName[count].color = new Color32(50, 107, 164, 255);
          m_objStatValue[count].color = new Color32(184, 184, 184, 255);
          m_objStatSprite[count].color = NoHaveSkillColor;

          m_objBarChar[count].gameObject.SetActive(false);
          m_objBarDice[count].gameObject.SetActive(false);
          m_obBarLock[count].gameObject.SetActive(true);
          m_objLockIcon[count].gameObject.SetActive(true);
        }
        else
        {
          m_objStatName[count].color = new Color32(34, 82, 132, 255);
          m_objStatValue[count].color = new Color32(255, 255, 255, 255);

          m_obBarLock[count].gameObject.SetActive(false);
          m_objLockIcon[count].gameObject.SetActive(false);
        }

        if (_Buff != null)
        {
          // Buff keys are one-based stat numbers, so stat enum 0 matches key 1. In game the value
          // already includes the bonus: with value 40, bonus 10 and max 100, the gauge shows 0.4
          // and the base bar 0.3. Elsewhere the bonus is added: the gauge shows min(50, 100)/100 =
          // 0.5 and the text shows 50.
          foreach (KeyValuePair<int, int> b in _Buff.CharBuff)
          {
            if (b.Key == (int)eStat + 1)
            {
              m_objStatBuff[count].SetActive(true);
              m_objStatBuffValue[count].text = string.Format("+{0}", b.Value);

              if (m_isInGame)
              {
                m_objStatBuffGauge[count].gameObject.SetActive(true);
                m_objStatBuffGauge[count].value = nPer;
                m_objBarChar[count].value = (float)(nValue - b.Value) / (float)nCharMaxStat;
              }
              else
              {
                int nBuffPoint = System.Math.Min(nValue + b.Value, nCharMaxStat);
                m_objStatBuffGauge[count].gameObject.SetActive(true);
                m_objStatBuffGauge[count].value = (float)nBuffPoint / (float)nCharMaxStat;
                m_objStatValue[count].text = (nValue + b.Value).ToString();
              }
            }
          }
        }

        ++count;
      }
    }
    // More than five filled rows enable scrolling and the bar; five or fewer lock the list in
    // place.
    if (count > nStatMaxCnt)
    {
      if (m_scrollview != null)
        m_scrollview.enabled = true;
      if (m_scrollBar != null)
        m_scrollBar.gameObject.SetActive(true);
    }
    else
    {
      if (m_scrollview != null)
        m_scrollview.enabled = false;
      if (m_scrollBar != null)
        m_scrollBar.gameObject.SetActive(false);
    }

    // For the extra stat slot objects from count onward, indices up to 4 are shown and later ones
    // are hidden.
    for (int i = count; i < m_listObjStat.Count; i++)
    {
      if(i>4)
      {
        if(m_listObjStat[i]!=null)
        {
          m_listObjStat[i].SetActive(false);
        }
        continue;
      }
      if(m_listObjStat[i]!=null)
      {
        m_listObjStat[i].SetActive(true);
      }
    }
    // Pads up to five rows with the none label, an empty character bar and no value or buff.
    if (count < nStatMaxCnt)
    {
      for (int i = count; i < nStatMaxCnt; i++)
      {
        m_objStatName[count].text = MBText.stat_name_none;
        m_objStatName[count].color = NoHaveSkillColor;
        m_objStatName[count].effectStyle = UILabel.Effect.None;
        m_objStatSprite[count].color = NoHaveSkillColor;

        m_objStatValue[count].gameObject.SetActive(false);
        float nPer = 0.0f;
        m_objBarChar[count].value = nPer;
        m_objBarChar[count].gameObject.SetActive(true);
        m_objBarDice[count].gameObject.SetActive(false);
        m_objStatBuff[count].SetActive(false);
        m_objStatBuffGauge[count].gameObject.SetActive(false);

        ++count;
      }
    }

    ScrollReset();
  }

  /// <summary>
  /// Uses the same row layout for dice. It walks diceSkill, lists only stats above zero with value
  /// divided by the dice max on the dice bar, and applies DiceBuff the same way as character buffs.
  /// Padding and scrolling follow the same five-row rule; dice rows have no lock state.
  /// </summary>
  public void SetDiceStat(MBInfoDiceData _diceData)
  {
    SetStatObj(GetStatCnt(_diceData));
    int count = 0;

    FMCharDiceEvent _Buff = FMCharDiceEvent.GetEventInfo(usingCharacter.m_nId, usingDice.m_dataId);


    nDiceMaxStat = MBDesignData.m_maxDiceStat;
    for (int i = 0; i < diceSkill.Length; ++i)
    {
      MB_DICE_STAT eStat = diceSkill[i];
      int nStat = (int)eStat;
      if (_diceData.m_listStat == null)
      {
        Debug.LogError("continue");
        continue;
      }
      // No per-list count guards here: rows exist for every positive stat, because GetStatCnt
      // counted the same condition.
      if (_diceData.m_listStat[nStat] > 0)
      {
        string strName = MBUtil.GetDiceStatText(eStat);
        int nValue = _diceData.m_listStat[nStat];

        m_objStatName[count].text = strName;
        m_objStatName[count].color = new Color32(34, 82, 132, 255);
        m_objStatName[count].effectStyle = UILabel.Effect.None;
        m_objStatSprite[count].color = new Color32(34, 82, 132, 255);


        m_objStatValue[count].gameObject.SetActive(true);
        m_objStatValue[count].text = nValue.ToString();
        float nPer = (float)nValue / (float)nDiceMaxStat;
        m_objBarDice[count].value = nPer;
        m_objBarChar[count].gameObject.SetActive(false);
        m_objBarDice[count].gameObject.SetActive(true);
        m_objStatBuffGauge[count].gameObject.SetActive(false);
        m_objStatBuff[count].SetActive(false);

        ///버프
        if (_Buff != null)
        {
          // Same one-based key match and in-game/out-of-game split as for character buffs, against
          // the dice max.
          foreach (KeyValuePair<int, int> b in _Buff.DiceBuff)
          {
            if (b.Key == (int)eStat + 1)
            {
              m_objStatBuff[count].SetActive(true);
              m_objStatBuffValue[count].text = string.Format("+{0}", b.Value);

              if (m_isInGame)
              {
                m_objStatBuffGauge[count].gameObject.SetActive(true);
                m_objStatBuffGauge[count].value = nPer;
                m_objBarDice[count].value = (float)(nValue - b.Value) / (float)nDiceMaxStat;
              }
              else
              {
                int nBuffPoint = System.Math.Min(nValue + b.Value, nDiceMaxStat);
                m_objStatBuffGauge[count].gameObject.SetActive(true);
                m_objStatBuffGauge[count].value = (float)nBuffPoint / (float)nDiceMaxStat;
                m_objStatValue[count].text = (nValue + b.Value).ToString();
              }
            }
          }
        }
        ///버프
        ++count;
      }
    }

    if (count > nStatMaxCnt)
    {
      if (m_scrollview != null)
        m_scrollview.enabled = true;
      if (m_scrollBar != null)
        m_scrollBar.gameObject.SetActive(true);
    }
    else
    {
      if (m_scrollview != null)
        m_scrollview.enabled = false;
      if (m_scrollBar != null)
        m_scrollBar.gameObject.SetActive(false);
    }

    for (int i = count; i < m_listObjStat.Count; i++)
    {
      if(i>4)
      {
        if(m_listObjStat[i]!=null)
        {
          m_listObjStat[i].SetActive(false);
        }
        continue;
      }
      if(m_listObjStat[i]!=null)
      {
      m_listObjStat[i].SetActive(true);
    }
    }
    // Pads up to five rows with the none label and an empty dice bar.
    if (count < nStatMaxCnt)
    {
      for (int i = count; i < nStatMaxCnt; i++)
      {
        m_objStatName[count].text = MBText.stat_name_none;
        m_objStatName[count].color = NoHaveSkillColor;
        m_objStatName[count].effectStyle = UILabel.Effect.None;
        m_objStatSprite[count].color = NoHaveSkillColor;

        m_objStatValue[count].gameObject.SetActive(false);
        float nPer = 0.0f;
        m_objBarDice[count].value = nPer;
        m_objBarChar[count].gameObject.SetActive(false);
        m_objBarDice[count].gameObject.SetActive(true);
        m_objStatBuff[count].SetActive(false);
        m_objStatBuffGauge[count].gameObject.SetActive(false);

        ++count;
      }
    }

    ScrollReset();
  }

  /// <summary>
  /// Ignores a repeated click on the active tab. The first click after opening always re-renders,
  /// because the entry points leave m_clickState at NULL.
  /// </summary>
  public void OnClickCharStat()
  {
    if (m_clickState == PopStat.CHARSTAT)
    {
      return;
    }

    m_clickState = PopStat.CHARSTAT;
    PlayStat(PopStat.CHARSTAT);
  }

  public void OnClickDiceStat()
  {
    if (m_clickState == PopStat.DICESTAT)
    {
      return;
    }

    m_clickState = PopStat.DICESTAT;
    PlayStat(PopStat.DICESTAT);
  }

  /// <summary>
  /// Resets the scroll, swaps the on/off tab graphics and renders the chosen list; NULL only
  /// records the state. Records curStat and, when a target chessman exists, its order.
  /// </summary>
  public void PlayStat(PopStat _eStat)
  {
    ScrollReset();
    if (_eStat == PopStat.CHARSTAT)
    {
      m_characterBtnOn.gameObject.SetActive(true);
      m_characterBtnOff.gameObject.SetActive(false);
      m_DiceBtnOn.gameObject.SetActive(false);
      m_DiceBtnOff.gameObject.SetActive(true);
      SetCharacterStat(usingCharacter);
    }
    else if (_eStat == PopStat.DICESTAT)
    {
      m_characterBtnOn.gameObject.SetActive(false);
      m_characterBtnOff.gameObject.SetActive(true);
      m_DiceBtnOn.gameObject.SetActive(true);
      m_DiceBtnOff.gameObject.SetActive(false);
      SetDiceStat(usingDice);
    }

    curStat = _eStat;

    if (null != targetChessman)
    {
      curOrder = targetChessman.e_Order;
    }
  }

  /// <summary>
  /// Replaces the 3D chessman. The old one is destroyed at once and the new one is loaded by a
  /// coroutine, so the model appears later and everything in the callback runs after the load. The
  /// popup object must be active when this is called.
  /// </summary>
  public void SetCharacter(MBCharacterData characterData)
  {
    if (characterData == null)
    {
      return;
    }

    if (m_character3D != null)
    {
      DestroyImmediate(m_character3D.gameObject);
    }

    StartCoroutine(MBUtil.LoadChessmanObject(characterData, m_obj3DRoot, (chessMan) =>
    {
      m_character3D = chessMan;

      m_character3D.enabled = false;
      m_character3D.transform.localPosition = new Vector3(50, -180, -350);

      //판 위로 뜨는 문제
      SkinnedMeshRenderer skin = m_character3D.GetComponentInChildren<SkinnedMeshRenderer>();
      for (int i = 0; i < skin.materials.Length; ++i)
      {
        // Adds 1000 to each material's render queue; a queue of 2000 becomes 3000.
        skin.materials[i].renderQueue = skin.materials[i].renderQueue + 1000;
      }

      // The shadow prefab is parented to the chessman, drawn at sorting order 4 and at half alpha.
      GameObject obj_Shadow = MBUtil.LoadPrefabInitTransform(
        string.Format("{0}chessman_shadow", MBResConst.BUNDLE_PREFAB_PATH), m_character3D.gameObject);

      SpriteRenderer renderer = obj_Shadow.GetComponent<SpriteRenderer>();
      if (renderer != null)
      {
        renderer.sortingOrder = 4;
      }

      if (obj_Shadow != null)
      {
        obj_Shadow.transform.localScale = Vector3.one;
        obj_Shadow.transform.localPosition = new Vector3(-0.014f, -0.003f, 0f);
        obj_Shadow.transform.localRotation = Quaternion.Euler(new Vector3(-77f, 180f, 180f));
      }

      Color color = MBWidgetUtil.GetColor(obj_Shadow);
      MBWidgetUtil.SetColor(obj_Shadow, new Color(color.r, color.g, color.b, 0.5f));

      // The scale is 450, multiplied by m_fCharScale when that is positive: 1.2 gives 540.
      float charScale = 450;
      if (characterData.m_fCharScale > 0f)
      {
        charScale = 450 * characterData.m_fCharScale;
      }

      // chessMan rotation
      m_character3D.transform.localRotation = Quaternion.Euler(-5f, -10f, 0f);

      m_character3D.transform.localScale = Vector3.one * charScale;
      m_obj3DRoot.transform.localPosition = GetChar3DPos(characterData);

      // Removes a child named Shadow if the loaded model has one.
      Transform childShadow = m_character3D.transform.Find("Shadow");
      if (childShadow != null)
      {
        MBUtil.DestroyImmediateObject(childShadow.gameObject);
      }
    }, false));
  }

  /// <summary>
  /// Picks the root height from the hundreds digit of m_nCollectionSort, with x always -358. For
  /// example, 512 gives 5 and y 115, while values with no case, such as 850 or 40, use y 100. The
  /// character's own X/Y offsets are then added.
  /// </summary>
  Vector3 GetChar3DPos(MBCharacterData characterData)
  {
    int n = characterData.m_nCollectionSort;
    int t = n / 100;

    Vector3 pos = Vector3.zero;

    if (t == 1)
    {
      // # 팬덤 
      pos = new Vector3(-358, 80, 0);
    }
    else if (t == 2)
    {
      // # 보스
      pos = new Vector3(-358, 90, 0);
    }
    else if (t == 3)
    {
      // # 사파리
      pos = new Vector3(-358, 100, 0);
    }
    else if (t == 4)
    {
      // # 아트
      pos = new Vector3(-358, 90, 0);
    }
    else if (t == 5)
    {
      // # 아이돌
      pos = new Vector3(-358, 115, 0);
    }
    else if (t == 6)
    {
      // # 운동선수
      pos = new Vector3(-358, 70, 0);
    }
    else if (t == 7)
    {
      // # 수면박사
      pos = new Vector3(-358, 80, 0);
    }
    else
    {
      // # default
      pos = new Vector3(-358, 100, 0);
    }

    pos.x += characterData.m_fCharPosX;
    pos.y += characterData.m_fCharPosY;

    return pos;
  }

  /// <summary>
  /// Loads dice_idle/strDice under the 3D root and falls back to dice_01 when that load returns
  /// null; the previous dice is destroyed through its Animator first. The new dice is placed,
  /// scaled by 34, and every particle child is switched off.
  /// </summary>
  public void SetDiceImg(string strDice)
  {
    if (m_aniDice != null)
    {
      DestroyImmediate(m_aniDice.gameObject);
      m_aniDice = null;
    }

    string strDicePath = MBResConst.dice_idle + "/" + strDice;

    m_obj3DDice = MBUtil.LoadPrefabInitTransform
      (strDicePath, m_obj3DRoot.gameObject, false, false, false, 2);

    if (null == m_obj3DDice)
    {
      m_obj3DDice = MBUtil.LoadPrefabInitTransform
      (MBResConst.dice_idle + "/dice_01", m_obj3DRoot.gameObject, false, false, false, 2);
    }

    if (null != m_obj3DDice)
    {
      m_obj3DDice.transform.localPosition = new Vector3(90, -151, -120);
      m_obj3DDice.transform.localRotation = Quaternion.Euler(-22, -85f, 0);
      m_obj3DDice.transform.localScale = Vector3.one * 34;

      m_obj3DDice.SetActive(true);

      m_aniDice = m_obj3DDice.GetComponent<Animator>();

      ParticleSystem[] arrParticle = m_obj3DDice.GetComponentsInChildren<ParticleSystem>();
      for (int i = 0; i < arrParticle.Length; ++i)
      {
        arrParticle[i].gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Sets the in-game profile: the user's own URL for the local user; otherwise the social entry
  /// found for the uid, or the chessman's picture URL when there is none. The user level and name
  /// are then set from the chessman.
  /// </summary>
  public void SetProfile()
  {
    string strProfileURL = null;
    MBFriendInfo assemblyProfile = null;

    if (isMe)
    {
      strProfileURL = MBUserInfo.Instance.ProfileURL;
    }
    else
    {
      assemblyProfile = LeaderBoardForKakao.GetKakaoFriendBystrUID(this.targetChessman.str_uid);
      strProfileURL = assemblyProfile == null ? targetChessman.m_strUserPicURL : assemblyProfile.ProfileURL;
    }

    m_strProfileURL = strProfileURL;
    m_downLoader.RequestProfileFromURLOrCache
      (m_profileTexture, 128, 128, TextureFormat.RGB565, strProfileURL, MBImageDownload.Instance.GetDefaultProfile());

    m_userLv.text = targetChessman.m_nUserLv.ToString();

    string nickName = targetChessman.str_Name;
    if (m_goProfileKakaoIcon != null)
      m_goProfileKakaoIcon.SetActive(false);

    MBFriendInfo friendInfo = null;
    if (LeaderBoardForKakao.FriendRanksGameServer != null)
    {
      foreach (MBFriendInfo item in LeaderBoardForKakao.FriendRanksGameServer.Values)
      {
        if (item.strUID == targetChessman.str_uid)
        {
          friendInfo = item;
          break;
        }
      }
    }
    // kakaoFriend starts as that uid lookup. It is replaced by the match through the game-server
    // friend list whenever that friend has social info.
    MBFriendInfo kakaoFriend = assemblyProfile;
    if (LeaderBoardForKakao.FriendRanks != null && friendInfo != null && friendInfo.socialInfo != null)
    {
      kakaoFriend = LeaderBoardForKakao.FriendRanks.Find(friend => friend.socialInfo != null && friend.socialInfo.UserID == friendInfo.socialInfo.UserID);
    }

    if (kakaoFriend != null && kakaoFriend.socialInfo != null)
    {
      nickName = MakeKakaoFriendName(nickName, kakaoFriend.socialInfo.NickName);
      if (m_goProfileKakaoIcon != null)
        m_goProfileKakaoIcon.SetActive(true);
    }

    SetUserNameText(nickName);
  }

  /// <summary>
  /// Fills the character card: ally nations when the stat order contains SKILL_18, the name, grade
  /// art per MB_CARD_GRADE, level text and nation flag. LV_4 and LV_6 reuse the frames of LV_3 and
  /// LV_5 with plus text. It reads characterData, so that field must be set first; lv is zero-based
  /// and shown as lv + 1. With nation NULL, the flag comes from targetChessman.m_nNation.
  /// </summary>
  public void SetPreview(int lv, MB_NATION nation = MB_NATION.NULL, MBInfoCharacterData m_charinfo = null)
  {
    if (m_objAlly != null)
      m_objAlly.SetActive(false);
    if (m_charinfo != null)
    {
      var listStat = GetListStat(m_charinfo);
      bool IsAlly = false;
      for(int i=0; i<listStat.Count; ++i)
      {
        if(listStat[i]==MB_CHARACTER_STAT.SKILL_18)
        {
          IsAlly=true;
          break;
        }
      }

      if(IsAlly)
      {
        if(m_listSprAllyNation!=null)
        {
          for (int i = 0; i < m_listSprAllyNation.Count; ++i)
          {
            // Ally sprite i takes m_listAlly[i], so the ally list needs at least as many entries
            // as there are sprites.
            if (m_charinfo.m_listAlly!=null)
            {
              m_listSprAllyNation[i].spriteName =
                string.Format("{0}", MBNationData.GetNationSpriteName((MB_NATION)m_charinfo.m_listAlly[i]));
            }
          }
        }

        if (m_objAlly != null)
          m_objAlly.SetActive(true);
      }
    }
    m_charName.text = characterData.m_strName;
    switch (characterData.m_eGrade)
    {
      case MB_CARD_GRADE.LV_1:
        m_charGradeNew.spriteName = "txt_C";
        m_bg.spriteName = "bg_w30";
        m_bg.color = new Color32(60, 193, 231, 255);
        m_bottom1.spriteName = "frame2_C";
        m_frame.spriteName = "frame1_C";
        break;

      case MB_CARD_GRADE.LV_2:
        m_charGradeNew.spriteName = "txt_B";
        m_bg.spriteName = "bg_w30";
        m_bg.color = new Color32(151, 72, 226, 255);
        m_bottom1.spriteName = "frame2_B";
        m_frame.spriteName = "frame1_B";
        break;

      case MB_CARD_GRADE.LV_3:
        m_charGradeNew.spriteName = "txt_A";
        m_bg.spriteName = "bg_w30";
        m_bg.color = new Color32(216, 72, 102, 255);
        m_bottom1.spriteName = "frame2_A";
        m_frame.spriteName = "frame1_A";
        break;

      case MB_CARD_GRADE.LV_4:
        m_charGradeNew.spriteName = "txt_A_plus";
        m_bg.spriteName = "bg_w30";
        m_bg.color = new Color32(216, 72, 102, 255);
        m_bottom1.spriteName = "frame2_A";
        m_frame.spriteName = "frame1_A";
        break;

      case MB_CARD_GRADE.LV_5:
        m_charGradeNew.spriteName = "txt_S";
        m_bg.spriteName = "frame3_S";
        m_bg.color = new Color32(255, 255, 255, 255);
        m_bottom1.spriteName = "frame2_S2";
        m_frame.spriteName = "frame1_S";
        break;

      case MB_CARD_GRADE.LV_6:
        m_charGradeNew.spriteName = "txt_S_plus";
        m_bg.spriteName = "frame3_S";
        m_bg.color = new Color32(255, 255, 255, 255);
        m_bottom1.spriteName = "frame2_S2";
        m_frame.spriteName = "frame1_S";
        break;
    }

    // Resizes the grade sprite to its new image after the switch has changed its name.
    m_charGradeNew.MakePixelPerfect();

    GetLvText(characterData.m_nId, (lv + 1), m_charLv);

    if (nation == MB_NATION.NULL)
    {
      string nationSprite = MBNationData.GetNationSpriteName((MB_NATION)targetChessman.m_nNation);
      nationSprite = string.Format("{0}", nationSprite);
      m_nationImg.spriteName = nationSprite;
    }
    else
    {
      string nationSprite = MBNationData.GetNationSpriteName(nation);
      nationSprite = string.Format("{0}", nationSprite);
      m_nationImg.spriteName = nationSprite;
    }
  }
//4월 35P 하단에 표시되는 전적 갱신관련
  public void SetRecode()
  {
    // Record figures for SetData come from the target chessman: win points and counts in
    // competition mode, otherwise weekly and all-time best revenue and win/loss counts.
    SetRankInfoTitle(true, MBGlobal.Instance().IsCompetition);

    if (MBGlobal.Instance().IsCompetition)
      labelWeekBestContents.text = string.Format("{0}점", targetChessman.nCmptWinPoint);
    else
      labelWeekBestContents.text = MBUtil.GetMoneyStringTwoLayer(targetChessman.m_dWeekBestRevenue);

    if (MBGlobal.Instance().IsCompetition)
    {
      labelBestTitle.text = MBText.popup_userinfo_info3_1;
      if (targetChessman.nCmptWinCount == 0 && targetChessman.nCmptDefeatCount == 0)
        labelBestContents.text = MBText.competition_play_none;
      else
        labelBestContents.text = string.Format(MBText.competition_winpoint, targetChessman.nCmptHighWinPoint);
    }
    else
    {
      labelBestTitle.text = MBText.popup_userinfo_info3;
      labelBestContents.text = MBUtil.GetMoneyStringTwoLayer(targetChessman.m_dBestRevenue);
    }

    if (MBGlobal.Instance().IsCompetition)
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1_1;
      lableWinLosePercent.text = _GetWinRateString(targetChessman.nCmptWinCount, targetChessman.nCmptDefeatCount);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", targetChessman.nCmptWinCount, MBText.popup_userinfo_info11, targetChessman.nCmptDefeatCount, MBText.popup_userinfo_info12);
    }
    else
    {
      lableWinLoseTitle.text = MBText.popup_userinfo_info1;
      lableWinLosePercent.text = _GetWinRateString(targetChessman.m_nWin, targetChessman.m_nLose);
      lableWinLoseContents2.text = string.Format("({0}{1}/{2}{3})", targetChessman.m_nWin, MBText.popup_userinfo_info11, targetChessman.m_nLose, MBText.popup_userinfo_info12);
    }
  }

  /// <summary>
  /// weekbest true shows the trophy icon at 42x36 with the weekly title; false shows the money icon
  /// at 40x38 with info17. Competition mode uses info2_1 in both cases.
  /// </summary>
  public void SetRankInfoTitle(bool weekbest = true, bool isCompetition = false)
  {
    if (weekbest)
    {
      if (isCompetition)
      {
        labelWeekBestTitle.text = MBText.popup_userinfo_info2_1;
      }
      else
      {
        labelWeekBestTitle.text = MBText.popup_userinfo_info2;
      }
      sprWeekBestIcon.spriteName = "icon_trophy_01";
      MBWidgetUtil.SetDimensionSize(sprWeekBestIcon.gameObject, 42, 36);
    }
    else
    {
      if (isCompetition)
      {
        labelWeekBestTitle.text = MBText.popup_userinfo_info2_1;
      }
      else
      {
        labelWeekBestTitle.text = MBText.popup_userinfo_info17;
      }
      sprWeekBestIcon.spriteName = "icon_money_01";
      MBWidgetUtil.SetDimensionSize(sprWeekBestIcon.gameObject, 40, 38);
    }
  }

  /// <summary>
  /// Linear scan of MBCard.s_listCard for a matching id; returns null when none matches.
  /// </summary>
  public MBCard GetCardInfoByIdx(int _idx)
  {
    for (int i = 0; i < MBCard.s_listCard.Count; i++)
    {
      MBCard card = MBCard.s_listCard[i];
      if (card.m_nId == _idx)
      {
        return card;
      }
    }
    return null;
  }

  /// <summary>
  /// Builds a display card with the given base price, level and grade, flagged to use the default
  /// grade, with a single count and the source MBCard attached.
  /// </summary>
  public MBInfoCard GetInfoCard(MBCard _mbCard, double _price, int _nLev, int _nGrade)
  {
    return new MBInfoCard(_mbCard.m_nId)
    {
      m_basePrice = _price,
      UseDefaultGrade = true,
      m_nLevel = _nLev,
      grade = (MB_CARD_GRADE)_nGrade,
      m_blnChanceCard = 1,
      m_nMultyCount = 1,
      m_nRouletteStartBtnType = 0,
      m_objCard = _mbCard
    };
  }

  /// <summary>
  /// Shows up to three cards of nation slot _idx from the chessman's popup data, after sorting. An
  /// index at or past the dictionary count gives no cards, and unused frames are hidden. The grade
  /// is passed here without adjustment.
  /// </summary>
  public void PlayNationCardView(int _idx)
  {
    int nationCard = (targetChessman.m_popupData.dicUserNationData.Count <= _idx) ?
        0 : targetChessman.m_popupData.dicUserNationData[_idx].Count;

    List<MBInfoCard> lstCard = new List<MBInfoCard>();

    for (int i = 0; i < nationCard; ++i)
    {
      MBChessMan.UserCardInfoData cardInfo = targetChessman.m_popupData.dicUserNationData[_idx][i];

      MBCard n_Card = GetCardInfoByIdx(cardInfo.nId);
      MBInfoCard cmpCard = GetInfoCard(n_Card, cardInfo.dPrice, cardInfo.nLv, cardInfo.nGrade);
      lstCard.Add(cmpCard);
    }

    lstCard.Sort(Scene021CardDeck.SortBuildingCard);

    for (int i = 0; i < NATIONALCOUNT; ++i)
    {
      if (lstCard.Count <= i)
      {
        listMBCardFrame[i].gameObject.SetActive(false);
      }
      else
      {
        listMBCardFrame[i].gameObject.SetActive(true);

        listMBCardFrame[i].SetCard(lstCard[i], 20, false);
      }

      listMBCardFrame[i].Set100Buff(false);
    }
  }

  /// <summary>
  /// In-game tooltip. A click on the button whose tooltip is already open closes it. Otherwise the
  /// slot index comes from the button name (contains "1" gives 0, "2" gives 1, anything else 2),
  /// the matching animation plays, and the slot's nation and cards come from
  /// targetChessman.m_popupData.
  /// </summary>
  public void OnClickNation(GameObject obj)
  {
    if (obj == null)
      return;

    if (m_objNationPopUpRoot.activeInHierarchy &&
    m_openToolTipName == obj.name)
    {
      m_objNationPopUpRoot.SetActive(false);
      return;
    }
    m_objNationPopUpRoot.SetActive(false);

    m_openToolTipName = obj.name;

    m_objNationPopUpRoot.SetActive(true);

    int nIndex = 0;
    if (obj.name.Contains("1"))
    {
      nIndex = 0;
      m_toolTipAnimator.Play("openTooltip1");
    }
    else if (obj.name.Contains("2"))
    {
      nIndex = 1;
      m_toolTipAnimator.Play("openTooltip2");
    }
    else
    {
      nIndex = 2;
      m_toolTipAnimator.Play("openTooltip3");
    }

    for (int i = 0; i < listMBCardFrame.Count; ++i)
    {
      if (nIndex == i)
      {
        // Slots past nNationIdArr show the placeholder name and hide the flag.
        if (i >= targetChessman.m_popupData.nNationIdArr.Length)
        {
          m_miniPopNationName.text = "없음";
          m_miniPopNationSprite.gameObject.SetActive(false);
        }
        else
        {
          m_miniPopNationName.text = MBNationData.GetNationName((MB_NATION)targetChessman.m_popupData.nNationIdArr[i]);
          m_miniPopNationSprite.spriteName = MBNationData.GetNationSpriteName((MB_NATION)targetChessman.m_popupData.nNationIdArr[i]);
          m_miniPopNationSprite.gameObject.SetActive(true);
        }
        PlayNationCardView(i);
        m_listNationArrow[i].gameObject.SetActive((true));
      }
      else
      {
        m_listNationArrow[i].gameObject.SetActive(false);
      }
    }
  }

  /// <summary>
  /// Follows the same toggle and index rules as OnClickNation, but the cards come from m_cardList
  /// and the nation name and flag from the first card's nationCode. An empty slot shows the
  /// placeholder and hides all three frames.
  /// </summary>
  public void OnClickNationInMenu(GameObject obj)
  {
    if (obj == null)
      return;

    if (m_objNationPopUpRoot.activeInHierarchy &&
    m_openToolTipName == obj.name)
    {
      m_objNationPopUpRoot.SetActive(false);
      return;
    }
    m_objNationPopUpRoot.SetActive(false);

    m_openToolTipName = obj.name;

    m_objNationPopUpRoot.SetActive(true);

    int nIndex = 0;
    if (obj.name.Contains("1"))
    {
      nIndex = 0;
      m_toolTipAnimator.Play("openTooltip1");
    }
    else if (obj.name.Contains("2"))
    {
      nIndex = 1;
      m_toolTipAnimator.Play("openTooltip2");
    }
    else
    {
      nIndex = 2;
      m_toolTipAnimator.Play("openTooltip3");
    }

    for (int i = 0; i < listMBCardFrame.Count; ++i)
    {
      m_listNationArrow[i].gameObject.SetActive(nIndex == i);
    }

    List<MBInfoCard> lstCard = m_cardList[nIndex];
    if (lstCard.Count == 0)
    {
      m_miniPopNationName.text = "없음";
      m_miniPopNationSprite.gameObject.SetActive(false);

      for (int i = 0; i < 3; ++i)
      {
        listMBCardFrame[i].gameObject.SetActive(false);
      }
    }
    else
    {
      m_miniPopNationSprite.gameObject.SetActive(true);

      m_miniPopNationName.text = MBNationData.GetNationName(lstCard[0].nationCode);
      m_miniPopNationSprite.spriteName = MBNationData.GetNationSpriteName(lstCard[0].nationCode);

      for (int j = 0; j < 3; ++j)
      {
        if (lstCard.Count <= j)
        {
          listMBCardFrame[j].gameObject.SetActive(false);
        }

        else
        {
          listMBCardFrame[j].gameObject.SetActive(true);

          MBInfoCard card = lstCard[j];

          listMBCardFrame[j].SetCard(card, 20, false);
        }

        listMBCardFrame[j].Set100Buff(false);
      }
    }
  }

  public void OnClickMiniPopupClose()
  {
    m_objNationPopUpRoot.SetActive(false);
  }

  /// <summary>
  /// Fills nation slots from nNationIdArr, and gives the remaining slots up to NATIONALCOUNT an
  /// empty sprite and the placeholder text.
  /// </summary>
  public void SetMainNation()
  {
    m_labelNationTitle.text = MBText.popup_userinfo_info4;

    for (int i = 0; i < targetChessman.m_popupData.nNationIdArr.Length; ++i)
    {
      nationImg[i].spriteName =
          MBNationData.GetNationSpriteName((MB_NATION)targetChessman.m_popupData.nNationIdArr[i]);
      labelNationName[i].text =
          MBNationData.GetNationName((MB_NATION)targetChessman.m_popupData.nNationIdArr[i]);
    }

    for (int i = targetChessman.m_popupData.nNationIdArr.Length; i < NATIONALCOUNT; ++i)
    {
      nationImg[i].spriteName = null;
      labelNationName[i].text = "없음";
    }
  }

  /// <summary>
  /// Shows the landmark deck value and used/total counts, for example 4 and "/12".
  /// </summary>
  public void SetLandMarkInfo()
  {
    labelLandMarkAveageConTents.text = MBUtil.GetMoneyStringTwoLayer(targetChessman.dTotalSumPriceBdDeck);

    labelLandMarkTotalTitle.text = MBText.popup_userinfo_info6;
    labelLandMarkTotalContents.text = targetChessman.m_nLandMarkUseCnt.ToString();
    labelLandMarkTotalContents2.text = string.Format("/{0}", targetChessman.m_nLandMarkTotalCnt);
  }

  /// <summary>
  /// Disables every base-class button, flags the close, and calls Remove after 0.1 s, so taps
  /// during the delay reach no button.
  /// </summary>
  public void OnClickClose()
  {
    for (int i = 0; i < m_listButton.Count; ++i)
    {
      m_listButton[i].EnableButton(false);
    }

    float _delay = 0.1f;
    bOnClickCloseBtn = true;
    MBGlobal.Instance().DelayFunc(_delay, () =>
    {
      bOnClickCloseBtn = false;
      Remove();
    });
  }

  /// <summary>
  /// Clears the global record of which player's popup is open and turns the top menu back off.
  /// MBTopInfomation.Instance is checked because it may be null.
  /// </summary>
  private void OnDisable()
  {
    MBGameUserInfo.s_curShowUserInfoPopupOrder = MB_CHESSMAN.NULL;
    if (MBTopInfomation.Instance != null)
    {
      MBTopInfomation.Instance.TopMenuControl(false);
    }
  }

  /// <summary>
  /// In-game entry point. The popup is hidden at once and shown again after 0.1 s, when the 3D
  /// character loads; a null chessman shows an error popup instead. The close buttons go through
  /// OnClickClose and the nation buttons to OnClickNation. The bottom button depends on whether the
  /// chessman is local (auto-play), an AI (add or waiting, stored in PlayerPrefs), has a pending
  /// request, or is a friend.
  /// </summary>
  public void SetData(MBChessMan chessMan, System.Action callback = null)
  {
    InitStatScrollView(true, false);

    m_isInGame = true;

    // Hidden first, so the delayed reactivation below triggers OnEnable again.
    gameObject.SetActive(false);

    if (chessMan == null)
    {
      MBUIStateManager.Instance.PushPopupBasic1Btn(string.Empty, MBText.error_user_info_popup,
        MBText.button_Confirm, 2, 34, false, false, false);
      return;
    }

    MBGlobal.Instance().DelayFunc(0.1f, () =>
    {
      gameObject.SetActive(true);

      // characterData is assigned further down, before the delay ends; the default is only a
      // fallback.
      if (characterData == null)
      {
        characterData = MBCharacterData.GetDefaultChar();
      }

      SetCharacter(characterData);
    });

    MBNGUIUtil.SetButtonCallback(m_closeBT, () => 
    {
      OnClickClose(); 
    });

    MBNGUIUtil.SetButtonCallback(m_closeBGBT, () => 
    {
      OnClickClose();
    });

    for (int i = 0; i < nationBT.Count; ++i)
    {
      nationBT[i].onClick[0].methodName = "OnClickNation";

      nationBT[i].onClick[0].parameters[0] = new EventDelegate.Parameter();
      nationBT[i].onClick[0].parameters[0].expectedType = typeof(UnityEngine.GameObject);
      nationBT[i].onClick[0].parameters[0].obj = nationBT[i].gameObject;
    }

    m_objNationPopUpRoot.SetActive(false);

    //////////////////////////////////////////////////////////////////////////////////////
    targetChessman = chessMan;
    isMe = chessMan.e_UserType == MB_USER_TYPE.LOCAL;
    usingCharacter = chessMan.obj_UserInfo.m_usingCharacter;
    usingDice = chessMan.obj_UserInfo.m_usingDiceData;
    characterData = usingCharacter.GetCharacterData();

    SetDiceImg(usingDice.GetDiceData().m_strAniFileReady);

    PlayStat(PopStat.CHARSTAT);
    // profile
    SetPreview(usingCharacter.m_nLevel, nation: MB_NATION.NULL, m_charinfo: usingCharacter);
    SetProfile();
    SetRecode();

    //대표조합에 대한 카드 리스트를 뽑아주자
    SetLandMarkInfo();
    SetMainNation();

    Debug.Log1("targetChessman.str_uid : " + targetChessman.str_uid);

    if (isMe)
    {
      if (targetChessman.IsAutoPlay)
      {
        BtnSetting(BtnType.AutoPlaying);
      }

      else
      {
        BtnSetting(BtnType.AutoPlay);
      }
      bAuto = targetChessman.IsAutoPlay;
    }
    else
    {
      if (targetChessman.isAi)
      {
        // For AI players the request state is stored in PlayerPrefs under the order as text. 0 or
        // a missing key means no request has been sent; OnClickedAddFreind stores 1.
        int popupAddfriend = PlayerPrefs.GetInt(targetChessman.e_UserInfoOrder.ToString(), 0);
        if (popupAddfriend == 0)
        {
          BtnSetting(BtnType.AddFriend);
        }
        else
        {
          BtnSetting(BtnType.WaitngToAccept);
        }
      }
      else if (targetChessman.bAddFriending ||
      MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(targetChessman.str_uid))
      {
        BtnSetting(BtnType.WaitngToAccept);
      }
      else
      {
        MBFriendInfo kakaoFriend = null;
        MBFriendInfo friendInfo = null;
        if (LeaderBoardForKakao.FriendRanksGameServer != null)
        {
          foreach (MBFriendInfo item in LeaderBoardForKakao.FriendRanksGameServer.Values)
          {
            if (item.strUID == targetChessman.str_uid)
            {
              friendInfo = item;
              break;
            }
          }
        }
        if (LeaderBoardForKakao.FriendRanks != null && friendInfo != null && friendInfo.socialInfo != null)
        {
          kakaoFriend = LeaderBoardForKakao.FriendRanks.Find(friend => friend.socialInfo != null && friend.socialInfo.UserID == friendInfo.socialInfo.UserID);
        }
        // A social friend, or a game friend confirmed by MBUserInfo.HasFriend, gets the delete
        // button, which closes the popup on success; everyone else gets add-friend.
        if (kakaoFriend != null)
        {
          BtnSetting(BtnType.DeleteFriend);
          SetDeleteBT(kakaoFriend, targetChessman, () => { OnClickClose(); }, -500);
        }
        else if (friendInfo == null)
        {
          BtnSetting(BtnType.AddFriend);
        }
        else
        {
          bool bExist = MBUserInfo.Instance.HasFriend(friendInfo.GetUserId()) ? true : false;
          if (bExist)
          {
            BtnSetting(BtnType.DeleteFriend);
            SetDeleteBT(kakaoFriend, targetChessman, () => { OnClickClose(); }, -500);
          }
          else
          {
            BtnSetting(BtnType.AddFriend);
          }
        }
      }
    }
    // Runs after SetDiceImg, so the new dice object gets layer 10.
    MBUtil.SetLayerIncludeChild(m_obj3DDice, 10);
  }

  /// <summary>
  /// Hides every bottom button, shows the background, resets the popup position, and then shows the
  /// one button for eBtnType at the origin. For Me, the nickname button appears only in the main
  /// menu, in the user's own ranking view, with no open-pack popup loaded; otherwise the background
  /// is hidden. Returns early when eBtnType equals curBtnType.
  /// </summary>
  public void BtnSetting(BtnType eBtnType)
  {
    if (curBtnType == eBtnType)
        return;

    m_btnAutoPlay.gameObject.SetActive(false);
    m_btnAutoPlaying.gameObject.SetActive(false);
    m_btnAddFriend.gameObject.SetActive(false);
    m_btnWaitingToAccept.SetActive(false);
    m_btnKakaoFriend.SetActive(false);
    m_btnDeleteFriend.gameObject.SetActive(false);
    m_messageBT.gameObject.SetActive(false);
    m_messageOFFBT.gameObject.SetActive(false);

    m_btBG.SetActive(true);
    m_btBG2.SetActive(false);
    m_btnNickChange.SetActive(false);

    transform.localPosition = Vector3.zero;

    switch (eBtnType)
    {
      case BtnType.AutoPlay:
        m_btnAutoPlay.gameObject.SetActive(true);
        m_btnAutoPlay.transform.localPosition = Vector3.zero;
        break;

      case BtnType.AutoPlaying:
        m_btnAutoPlaying.gameObject.SetActive(true);
        m_btnAutoPlaying.transform.localPosition = Vector3.zero;
        break;

      case BtnType.AddFriend:
        m_btnAddFriend.gameObject.SetActive(true);
        m_btnAddFriend.transform.localPosition = Vector3.zero;
        break;

      case BtnType.WaitngToAccept:
        m_btnWaitingToAccept.gameObject.SetActive(true);
        m_btnWaitingToAccept.transform.localPosition = Vector3.zero;
        break;

      case BtnType.KakaoFriend:
      case BtnType.DeleteFriend:
        m_btnDeleteFriend.enabled = true;
        m_btnDeleteFriend.gameObject.SetActive(true);
        m_btnDeleteFriend.transform.localPosition = Vector3.zero;
        break;

      case BtnType.Me:
        if ((MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU) && isRankViewMe && MBUIStateManager.Instance.GetLoadedPopup(MBOpenPackPopup.StateName) == null)
        {
         m_btnNickChange.SetActive(true);
        }
        else
        {
          m_btBG.SetActive(false);
          transform.localPosition = new Vector3(0, 0);
        }
        break;
    }
  }
  /// <summary>
  /// Layout used by friend rankings: the same hiding, but both backgrounds start hidden and each
  /// case turns on its own. DeleteFriend uses the second background, puts delete at x 173, and puts
  /// the message button (on or off by MessageSendPopup.IsEnable()) at x -173.
  /// </summary>
  public void BtnSettingWithMsg(BtnType eBtnType)
  {
    if (curBtnType == eBtnType)
        return;

    m_btnAutoPlay.gameObject.SetActive(false);
    m_btnAutoPlaying.gameObject.SetActive(false);
    m_btnAddFriend.gameObject.SetActive(false);
    m_btnWaitingToAccept.SetActive(false);
    m_btnKakaoFriend.SetActive(false);
    m_btnDeleteFriend.gameObject.SetActive(false);
    m_messageBT.gameObject.SetActive(false);
    m_messageOFFBT.gameObject.SetActive(false);
    m_btnNickChange.SetActive(false);

    transform.localPosition = Vector3.zero;

    m_btBG.SetActive(false);
    m_btBG2.SetActive(false);

    switch (eBtnType)
    {
      case BtnType.AutoPlay:
        m_btBG.SetActive(true);
        m_btnAutoPlay.gameObject.SetActive(true);
        m_btnAutoPlay.transform.localPosition = Vector3.zero;
        break;

      case BtnType.AutoPlaying:
        m_btBG.SetActive(true);
        m_btnAutoPlaying.gameObject.SetActive(true);
        m_btnAutoPlaying.transform.localPosition = Vector3.zero;
        break;

      case BtnType.AddFriend:
        m_btBG.SetActive(true);
        m_btnAddFriend.gameObject.SetActive(true);
        m_btnAddFriend.transform.localPosition = Vector3.zero;
        break;

      case BtnType.WaitngToAccept:
        m_btBG.SetActive(true);
        m_btnWaitingToAccept.gameObject.SetActive(true);
        m_btnWaitingToAccept.transform.localPosition = Vector3.zero;
        break;

      case BtnType.KakaoFriend:
      case BtnType.DeleteFriend:
        m_btBG2.SetActive(true);
        m_btnDeleteFriend.enabled = true;
        m_btnDeleteFriend.gameObject.SetActive(true);
        m_btnDeleteFriend.transform.localPosition = new Vector3(173, 0);
        if (MessageSendPopup.IsEnable())
        {
          m_messageBT.gameObject.SetActive(true);
          m_messageBT.transform.localPosition = new Vector3(-173, 0);
        }
        else
        {
          m_messageOFFBT.gameObject.SetActive(true);
          m_messageOFFBT.transform.localPosition = new Vector3(-173, 0);
        }
        break;

      case BtnType.Me:
        if ((MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._010_MAIN_MENU)
        && isRankViewMe && MBUIStateManager.Instance.GetLoadedPopup(MBOpenPackPopup.StateName) == null)
        {
          m_btBG.SetActive(true);
          m_btnNickChange.SetActive(true);
        }
        else
        {
          //0.12만큼 이동하여 위치 조절.
          transform.localPosition = new Vector3(0, -0.12f);
        }
        break;
    }
  }

  /// <summary>
  /// Time before which another auto-button click is ignored.
  /// </summary>
  private float m_fClickAutoBtnTime = 0.0f;

  /// <summary>
  /// Shared handler for the auto-play, auto-playing and add-friend buttons. A click within one
  /// second of the last accepted one is dropped: a click at 10.0 blocks further clicks until 11.0.
  /// The button switches before its action runs.
  /// </summary>
  public void OnclickedAutoBtn(GameObject obj)
  {
    if (Time.time <= m_fClickAutoBtnTime)
    {
      Debug.Log("### 자동진행 연속클릭 막음.");
      return;
    }

    m_fClickAutoBtnTime = Time.time + 1.0f;

    if (obj == m_btnAutoPlay.gameObject)
    {
      BtnSetting(BtnType.AutoPlaying);
      OnClickedAutoPlay();
    }
    else if (obj == m_btnAutoPlaying.gameObject)
    {
      BtnSetting(BtnType.AutoPlay);
      OnClickedAutoPlayOff();
    }
    else if (obj == m_btnAddFriend.gameObject)
    {
      BtnSetting(BtnType.WaitngToAccept);
      OnClickedAddFreind();
    }
  }

  /// <summary>
  /// Sends a friend request unless one is already marked. On success it marks the chessman, records
  /// the uid in friendRequestTimeRecord, and for AI players stores 1 in PlayerPrefs, which SetData
  /// reads.
  /// </summary>
  public void OnClickedAddFreind()
  {
    if (targetChessman.bAddFriending)
    {
      return;
    }

    MBUtil.AddFriendRequestOrAccept(targetChessman.str_uid, targetChessman.str_Name, MBNetworkHTTP.FRIEND_ACTION_TYPE.REQUEST, targetChessman.isAi,
      (success, openPopup) =>
      {
        if (success)
        {
          targetChessman.bAddFriending = true;
          MBUserInfo.Instance.friendRequestTimeRecord.Record(targetChessman.str_uid);
          //targetChessman.isAi 이 true라는거 상금카드는 친구를 여러명보낼수 없으므로 이렇게표시함
          if (targetChessman.isAi)
          {
            PlayerPrefs.SetInt(targetChessman.e_UserInfoOrder.ToString(), 1);
          }
        }
        m_systemPopup = openPopup;
      });
  }

  /// <summary>
  /// Works only in the game scene and outside the result state. It calls the scene's
  /// OnChangeAutoStateOff and sets bAuto true, so LateUpdate keeps the button unless the chessman's
  /// IsAutoPlay differs.
  /// </summary>
  public void OnClickedAutoPlay()
  {
    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
    {
      Scene013Game scene13 = MBSceneManager.Instance().GetCurrentSceneState() as Scene013Game;
      if (scene13 != null)
      {
        //게임결과 상태에서는 자동진행 변경을 막는다.
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT)
        {
          return;
        }
        scene13.OnChangeAutoStateOff();
        bAuto = true;
      }
    }
  }

  /// <summary>
  /// Counterpart of OnClickedAutoPlay: calls OnChangeAutoStateOn and sets bAuto false, under the
  /// same scene and state checks.
  /// </summary>
  public void OnClickedAutoPlayOff()
  {
    if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
    {
      Scene013Game scene13 = MBSceneManager.Instance().GetCurrentSceneState() as Scene013Game;
      if (scene13 != null)
      {
        if (MBGamePlayManager.Instance().e_GameState == MB_GAME_STATE.RESULT)
        {
          return;
        }
        scene13.OnChangeAutoStateOn();
        bAuto = false;
      }
    }
  }

  /// <summary>
  /// For the local player in the game scene, copies changes to IsAutoPlay made elsewhere into the
  /// buttons each frame.
  /// </summary>
  private void LateUpdate()
  {
    if (isMe && gameObject.activeSelf && MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._013_GAME)
    {
      if (bAuto != targetChessman.IsAutoPlay)
      {
        bAuto = targetChessman.IsAutoPlay;

        if (bAuto)
        {
          BtnSetting(BtnType.AutoPlaying);
        }

        else
        {
          BtnSetting(BtnType.AutoPlay);
        }
      }
    }
  }


  /// <summary>
  /// Win rate rounded to two decimals: 2 wins and 1 loss give 0.6667, then 6667, then "66.67%"; 1
  /// and 1 give "50%". No games or no wins returns "0%", which also avoids dividing by zero.
  /// </summary>
  private string _GetWinRateString(int nWin, int nLose)
  {
    int nSubLoot = nWin + nLose;
    if (nSubLoot == 0 || nWin == 0)
    {
      return "0%";
    }

    float f = (float)nWin / (float)nSubLoot;
    int n = (int)(f * 10000 + 0.5f);
    f = n / 100.0f;
    return string.Format("{0}%", f.ToString("##0.##"));
  }

  /// <summary>
  /// Opens the confirm panel with a text chosen by whether a social entry exists, and moves it
  /// under this popup's parent at depth z on layer 15. OK sends a DELETE friend action; on success
  /// the uid leaves listGameFriends, the panel closes, the button becomes add-friend and OnSuccess
  /// runs, while a failed result leaves the panel open. Listeners are cleared first, so repeated
  /// calls do not stack handlers.
  /// </summary>
  public void AskDeleteFriend(string nickName, string strUID, MBFriendInfo kakaoFriend, Action OnSuccess = null, float z = -2)
  {
    if (null != m_deleteConfirmPop)
    {
      if (m_deleteConfirmPop.layer != 15)
      {
        MBUtil.SetLayerIncludeChild(m_deleteConfirmPop, 15);
      }
    }

    if (kakaoFriend != null && kakaoFriend.socialInfo != null)
      m_deleteText.text = string.Format(MBText.popup_kakao_friend_delete_text, nickName);
    else
      m_deleteText.text = string.Format(MBText.popup_friend_delete_text, nickName);
    m_deleteConfirmPop.SetActive(true);
    m_deleteOK.onClick.Clear();
    EventDelegate.Add(m_deleteOK.onClick, () =>
    {
      // Runs on m_MainFrame rather than on this object, so closing the popup does not stop the
      // request.
      MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendAction(strUID, MBNetworkHTTP.FRIEND_ACTION_TYPE.DELETE, null,
        new NetResponse(
          (result) =>
          {
            if (result.isSuccess())
            {
              //삭제한 친구 정보도 친구리스트에 업데이트

              MBFriendInfo removeValue = MBUserInfo.Instance.listGameFriends.Find(x => x.strUID.Equals(strUID));
              if (removeValue != null)
              {
                MBUserInfo.Instance.listGameFriends.Remove(removeValue);
              }
              ////////////////////////////////////////////////////
              m_deleteConfirmPop.SetActive(false);

              BtnSetting(BtnType.AddFriend);
              if (OnSuccess != null)
              {
                OnSuccess();
              }
            }
          })));
    });

    m_deleteCancel.onClick.Clear();
    EventDelegate.Add(m_deleteCancel.onClick, () =>
    {
      m_btnDeleteFriend.enabled = true;
      m_deleteConfirmPop.SetActive(false);
    });

    m_deleteConfirmPop.transform.parent = transform.parent;
    Vector3 temp = m_deleteConfirmPop.transform.localPosition;
    temp.z = z;
    m_deleteConfirmPop.transform.localPosition = temp;
  }

  /// <summary>
  /// Shows "Lv.MAX" with the gradient when lv equals the character's max level, otherwise "Lv.n" in
  /// the plain colour; lv is already one-based here. An unknown id leaves the label unchanged.
  /// </summary>
  private void GetLvText(int id, int lv, UILabel label)
  {
    MBCharacterData charData = MBCharacterData.GetCharById(id);
    if (charData == null)
    {
      return;
    }

    if (charData.m_nMaxLV == lv)
    {
      label.text = "Lv.MAX";
      label.applyGradient = true;
      label.gradientBottom = MBConstUI.characterMaxLevelLabel_gradientBottom;
      label.gradientTop = MBConstUI.characterMaxLevelLabel_gradientTop;
    }
    else
    {
      label.text = string.Format("Lv.{0}", lv);
      label.applyGradient = false;
      label.color = MBConstUI.characterLevelLabel_color;
    }
  }

  /// <summary>
  /// Shows the enlarged profile at 262x262, requesting the last stored URL again at that size, with
  /// the default profile as the fallback.
  /// </summary>
  public void OnClickedProfilePhoto()
  {
    MBSoundManager.Instance().PlayOneShot("touch", 1);
    m_bigSizeProfile.gameObject.SetActive(true);
    if (m_bigSizeProfile.layer != 15)
    {
      MBUtil.SetLayerIncludeChild(m_bigSizeProfile, 15);
    }
    m_downLoader.RequestProfileFromURLOrCache(m_bigPhoto, 262, 262, TextureFormat.RGB565, m_strProfileURL, MBImageDownload.Instance.GetDefaultProfile());
    m_bigPhoto.width = 262;
    m_bigPhoto.height = 262;
  }

  public void OnClickedCloseBigPorfile()
  {
    MBSoundManager.Instance().PlayOneShot("touch", 1);
    m_bigSizeProfile.gameObject.SetActive(false);
  }

  /// <summary>
  /// Forwards the back key to a message send or view popup on top of the UI state stack; otherwise
  /// closes one layer through CloseStart.
  /// </summary>
  public override void OnClickedBackKey()
  {
    if (MBUIStateManager.Instance.m_sSceneState.Peek() is MessageSendPopup)
    {
      MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
    }
    else if (MBUIStateManager.Instance.m_sSceneState.Peek() is MessageViewPopup)
    {
      MBUIStateManager.Instance.m_sSceneState.Peek().OnClickedBackKey();
    }
    else
    {
      CloseStart();
    }
  }
}
