/*
 * Drives one seat of the waiting room: it shows a slot as locked, open, matching, inviting or
 * seated, and for a seated player it loads the chess piece model with an idle dice beside it.
 * SetUIState is the central switch. Each state turns the slot's child objects on or off, then
 * calls SetCoupleObj to re-apply the couple or normal layout. SetPlayerRoomInfo feeds a player
 * record in: it reloads model and dice only when their indexes change, moves the slot to the
 * seated state, and fills in name, money, owner and ready marks and the friend type. Slot position
 * and colors come from m_nWaitCharacterUIIndex and the play type. The block and chat-off icons
 * check the loaded piece's uid against the ban list and chat settings.
 */
using UnityEngine;
using System;

/// <summary>
/// Keeps its own state (m_eState, loaded indexes, cached couple objects), but reads mode flags such
/// as IsCouple, ePlayType and m_bPrivateRoom from the game play manager singleton on each call. A
/// slot therefore reflects the mode in effect when a method runs, not when the slot was created.
/// </summary>
public class MBWaitCharacterUi : MonoBehaviour
{
    public enum FM_picSize
    {
        Small,
        Big
    }
    /// <summary>
    /// The slot's relation to the local player. SetPlayerRoomInfo sets it in priority order, and
    /// Type reads or overrides it; it stays kNone until a player is seated.
    /// </summary>
    public enum eType
    {
        kNone,
        kMe,
        kFriend,
        kKakaoFriend,
        kNoFriend,
        kSendRequest
    }

    //====================================================================
    // Main
    //====================================================================
    [Header("[Main]")]
    public GameObject   m_objRootCharacter      = null;
    /// <summary>
    /// Fixed visual index of this slot, expected to be 0 to 3. It picks the slot's screen position
    /// in SetTeamType, its colors in SettingSlotColor and the gender text in couple mode; other
    /// values leave those settings untouched.
    /// </summary>
    public int          m_nWaitCharacterUIIndex = 0;

    //====================================================================
    // UserInfoUI
    //====================================================================
    [Header("[UserInfoUI]")]
    [SerializeField]
    private GameObject  m_userInfo          = null;
    [SerializeField]
    private UILabel     m_labelName         = null;
    [SerializeField]
    private UILabel     m_labelMoney        = null;
    [SerializeField]
    private UIButton    m_btnFriendAdd      = null;

    //====================================================================
    // SlotUI
    //====================================================================
    [Header ("[SlotUI]")]
    [SerializeField]
    private GameObject  m_objUnLocked       = null;
    [SerializeField]
    private GameObject  m_objClose          = null;
    [SerializeField]
    private GameObject  m_objLocked         = null;
    [SerializeField]
    private GameObject  m_objReady          = null;
    [SerializeField]
    private GameObject  m_objCoupleReady    = null;
    [SerializeField]
    private GameObject  m_objOwner          = null;
    [SerializeField]
    private GameObject  m_objOpenNoOwner    = null;
    /// <summary>
    /// Status text recolored per slot by SettingSlotColor; its sprite switches between the matching
    /// and the invite text for the slot's color.
    /// </summary>
    [SerializeField]
    private UISprite    m_matchingSprite    = null;
    [SerializeField]
    private GameObject  m_objSearch         = null;
    [SerializeField]
    private UISprite    m_infoBoardL        = null;
    [SerializeField]
    private UISprite    m_infoBoardR        = null;
    [SerializeField]
    private UISprite    m_infoBoardLight    = null;
    [SerializeField]
    private GameObject  m_slotNameT         = null;
    [SerializeField]
    private GameObject  m_slotNameP         = null;
    /// <summary>
    /// Shadow under the character. It is turned on when a newly loaded piece is ready and turned
    /// off in DeleteCharacterObject.
    /// </summary>
    public GameObject   m_shadow            = null;

    //====================================================================
    // 초대창
    //====================================================================
    [Header("[친구초대]")]
    [SerializeField]
    private UISprite m_sprSlotInviteText = null;
    [SerializeField]
    private UISprite m_invitingSprite;
    [SerializeField]
    private GameObject m_objSendInvite;
    [SerializeField]
    private UILabel m_inviteName;
    [SerializeField]
    private UITexture m_inviteProfile;

    //====================================================================
    // 블록 & 차단
    //====================================================================
    [Header("[채팅 차단 신고]")]
    public GameObject m_objBlockParent      = null;
    public GameObject m_objBlockNormal      = null;
    public GameObject m_objBlockBan         = null;

    //====================================================================
    // 채팅 on, off
    //====================================================================
    [Header("[채팅 ON OFF]")]
    public GameObject m_objChatOff          = null;
    //====================================================================
    // 커플 소켓용 추가 정보
    //====================================================================
    private GameObject m_objCoupleUI = null;
    /// <summary>
    /// Couple-mode objects are found by path under "2D" on first use rather than serialized. They
    /// stay null outside couple mode, so every use checks for null. m_strProfileUrl holds the last
    /// URL actually requested, which lets SetProfileImg skip repeats.
    /// </summary>
    private UITexture m_coupleUserPicture = null;
    private string m_strProfileUrl = null;
    private GameObject m_objCoupleInviteParent = null;
    private UILabel m_labelInviteText = null;

    //====================================================================
    // Member Var
    //====================================================================
    private Animator    m_aniDice       = null;
    private MBChessMan  m_ChessMan      = null;

    /// <summary>
    /// Dice prefab instance, parented to the parent of m_objRootCharacter rather than to the
    /// character root. As a sibling it is not affected by the couple layout halving the character
    /// root, so it carries its own scale.
    /// </summary>
    private GameObject  m_objDice       = null;
    
    /// <summary>
    /// Indexes of the character and dice currently loaded; -1 means none. The first
    /// SetPlayerRoomInfo after Awake or DeleteCharacterObject therefore sees a change for any real
    /// index and loads both.
    /// </summary>
    private int         m_nCurDiceIdx   = -1;
    private int         m_nCurCharIdx   = -1;

    private string      m_strUid        = string.Empty;
    private string      m_strName       = string.Empty;

    /// <summary>
    /// Slot number assigned from outside through SetSlotNumber, separate from
    /// m_nWaitCharacterUIIndex. It is what the slot reports to the wait room scene when an invite
    /// is cancelled. In team mode, slots 0 and 1 get the red team text in the open state.
    /// </summary>
    private int         m_slotNum       = 0;

    //========================================================================
    // 자리가 친구재사용 가능한지 타입채크
    //========================================================================
    private eType       m_type          = eType.kNone;
    //========================================================================
    // None끼리 섞였나 true, Real 끼리면 false
    //========================================================================
    private bool        m_ai            = false;

    /// <summary>
    /// The setter lets callers override the classification, but SetPlayerRoomInfo overwrites it on
    /// each call.
    /// </summary>
    public eType Type {get {return m_type;} set {m_type = value;}}
    public string StrUid {get { return m_strUid;}}
    public bool isAi { get{return m_ai;}}

    //========================================================================
    // 친구초대 Panel 특정모션 종료시 실행하기위해 사용
    //========================================================================
    public bool OpenSendInvitePopup { get { if (m_objSendInvite == null) return false; return m_objSendInvite.activeInHierarchy; } }

    /// <summary>
    /// Reads the label, not m_strName. Awake clears it, and nothing else here clears it, so it
    /// keeps the last seated name after the slot leaves the seated state.
    /// </summary>
    public string UserName {
        get {
            return m_labelName.text;
        }
    }

    /// <summary>
    /// Last state passed to SetUIState. SetPlayerRoomInfo reads it to tell a fresh seat from an
    /// update, and SetMaxPlayerInRoom reads it to decide whether the close button applies.
    /// </summary>
    private WAIT_CHAR_UI_STATE m_eState;
    public MBChessMan ChessMan { get { return m_ChessMan; } }

    private ImageDownloader m_downLoader;
    /// <summary>
    /// Clears the labels and forces the locked look, so every slot starts locked. Since eNone is
    /// not eNotUse, the lock toggle follows m_bPrivateRoom with meOwner false, which turns it off
    /// either way.
    /// </summary>
    private void Awake()
    {
        if (m_labelName != null)
            m_labelName.text = string.Empty;

        if (m_labelMoney != null)
            m_labelMoney.text = string.Empty;

        SetUIState(WAIT_CHAR_UI_STATE.eNone);
    }

    /// <summary>
    /// Loads the partner picture used in couple mode. A repeat of the last requested URL returns at
    /// once. The texture under "2D/couple/user_picture" and its downloader are looked up once and
    /// cached.
    /// </summary>
    public void SetProfileImg(string strProfileUrl)
    {
        if (m_strProfileUrl == strProfileUrl)
            return;


        if(m_coupleUserPicture == null)
        {
            Transform tfPkt = transform.Find("2D/couple/user_picture");
            if(tfPkt != null)
            {
                m_coupleUserPicture = tfPkt.GetComponent<UITexture>();
            } 
        }

        if (m_coupleUserPicture != null)
        {
            if(m_downLoader == null)
            {
                m_downLoader = m_coupleUserPicture.GetComponent<ImageDownloader>();
            }
            // The request runs only in couple mode with a downloader present, and only then is the
            // URL recorded, so a call made outside couple mode does not block a later request for
            // the same URL. The image is fetched at 128 by 128 in RGB565, with the default profile
            // image as fallback.
            if(m_downLoader != null && MBGamePlayManager.Instance().IsCouple)
            {
                m_strProfileUrl = strProfileUrl;
                m_downLoader.RequestProfileFromURLOrCache(m_coupleUserPicture, 128, 128, TextureFormat.RGB565, m_strProfileUrl, MBImageDownload.Instance.GetDefaultProfile(), true);
            }
        }

    }

    /// <summary>
    /// Applies the layout for the current mode on every call. The first call in couple mode finds
    /// the couple invite parent and fills its label. After that, the character root, its collider
    /// and the dice are placed for couple or normal mode. The couple panel shows only when couple
    /// mode is on and bShow is true, and among SetUIState's states only eSeatDown passes true.
    /// </summary>
    private void SetCoupleObj(bool bShow = false, bool meOwner = false)
    {
        if (m_objCoupleInviteParent == null)
        {
            if(MBGamePlayManager.Instance().IsCouple)
            {
                 Transform tfPkt = transform.Find("2D/touch_invite_couple");
                if(tfPkt != null)
                {
                    m_objCoupleInviteParent = tfPkt.gameObject;

                    m_labelInviteText = (m_objCoupleInviteParent.transform.Find("touch_invite/Label")).GetComponent<UILabel>();

                    // The invite parent ends inactive and the plain invite sprite is hidden.
                    // SetUIState turns the parent on only for an owner's open slot in couple mode.
                    m_objCoupleInviteParent.SetActive(true);
                    m_sprSlotInviteText.gameObject.SetActive(false);
                    m_objCoupleInviteParent.SetActive(false);

                    string strText = string.Empty;

                    // Slots 0 and 3 get the woman text, slots 1 and 2 the man text; any other
                    // index leaves the label empty.
                    switch (m_nWaitCharacterUIIndex)
                    {
                        case 0:strText = MBText.waitingroom_gender_woman;   break;
                        case 1:strText = MBText.waitingroom_gender_man;         break;
                        case 2:strText = MBText.waitingroom_gender_man;         break;
                        case 3:strText = MBText.waitingroom_gender_woman;   break;
                        default:  break;
                    }

                    m_labelInviteText.text = strText;
                }
            }
        }

        if (MBGamePlayManager.Instance().IsCouple)
        {
            // Couple mode halves the character root and shifts it 85 right. The collider center of
            // -170 becomes -85 after the 0.5 scale, so 85 - 85 puts the touch area at x 0, the
            // same as normal mode's 0 + 0. The 600 by 800 size covers 300 by 400 in parent units,
            // against 300 by 630 in normal mode.
            m_objRootCharacter.transform.localPosition = new Vector3(85,0,-200);
            m_objRootCharacter.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
            m_objRootCharacter.GetComponent<BoxCollider>().center = new Vector3(-170, 185, 0);
            m_objRootCharacter.GetComponent<BoxCollider>().size = new Vector3(600, 800, 10);

            if(m_objDice != null)
            {
                // The dice is smaller in couple mode: 25 instead of 40, at x 46. The normal values
                // match those SetDice applies on load, so a freshly loaded dice moves into the
                // couple layout only when SetCoupleObj runs after it.
                m_objDice.transform.localPosition = new Vector3(46,-6,-400);
                m_objDice.transform.localScale = Vector3.one * 25;
                m_objDice.transform.localRotation = new Quaternion(0, 180, 0, 0);
            }


        }
        else
        {
            m_objRootCharacter.transform.localPosition = new Vector3(0,20,-200);
            m_objRootCharacter.transform.localScale = new Vector3(1f, 1f, 1f);
            m_objRootCharacter.GetComponent<BoxCollider>().center = new Vector3(0, 185, 0);
            m_objRootCharacter.GetComponent<BoxCollider>().size = new Vector3(300, 630, 10);

            if (m_objDice != null)
            {
                m_objDice.transform.localPosition = new Vector3(0, 0, -400);
                m_objDice.transform.localScale = Vector3.one * 40;
                m_objDice.transform.localRotation = new Quaternion(0, 180, 0, 0);
            }
        }

        // Looked up once at "2D/couple". If that object is missing, the couple panel is simply
        // never toggled.
        if(m_objCoupleUI == null)
        {
            Transform tfPkt = transform.Find("2D/couple");
            if (tfPkt != null)
            {
                m_objCoupleUI = tfPkt.gameObject;
            }
        }

        if(m_objCoupleUI != null)
            m_objCoupleUI.SetActive(MBGamePlayManager.Instance().IsCouple && bShow);
    }

    /// <summary>
    /// Each time the slot is enabled in couple mode, this re-applies the couple layout and hides
    /// the couple panel. Outside couple mode nothing is reset here.
    /// </summary>
    private void OnEnable()
    {
        if(MBGamePlayManager.Instance().IsCouple)
            SetCoupleObj(false);
    }

    /// <summary>
    /// Records the state and sets every slot object for it. meOwner says whether the local player
    /// owns the room, which changes what an open or locked slot offers. Each listed branch ends
    /// with SetCoupleObj, so the character layout matches the current mode after a state change; an
    /// unlisted state only updates m_eState.
    /// </summary>
    public void SetUIState(WAIT_CHAR_UI_STATE state, bool meOwner = false)
    {
        m_eState = state;

        switch(m_eState)
        {
            case WAIT_CHAR_UI_STATE.eNone:
            case WAIT_CHAR_UI_STATE.eClose:
            case WAIT_CHAR_UI_STATE.eNotUse:
                {
                    Debug.LogRed(string.Format("# Slot:{0} State:{1}", m_slotNum, m_eState.ToString()));
                    SetInvitePannel(false);
                    m_objLocked.SetActive(true);

                    // The lock toggle is forced off for eNotUse and in public rooms. Only in a
                    // private room does it follow meOwner, so only the owner there gets the
                    // toggled variant.
                    m_objLocked.GetComponent<UIToggledObjects>().enabled = true;

                    if (m_eState == WAIT_CHAR_UI_STATE.eNotUse)
                        m_objLocked.GetComponent<UIToggledObjects>().SetToggle(false);
                    else if (!MBGamePlayManager.Instance().m_bPrivateRoom)
                        m_objLocked.GetComponent<UIToggledObjects>().SetToggle(false);
                    else
                        m_objLocked.GetComponent<UIToggledObjects>().SetToggle(meOwner);

                    // The lock collider is enabled only in these locked states. Every other branch
                    // hides m_objLocked and disables its collider, so taps reach the lock only
                    // while it is shown.
                    m_objLocked.GetComponent<BoxCollider>().enabled = true;
                    m_objUnLocked.SetActive(false);
                    m_objOwner.SetActive(false);
                    m_sprSlotInviteText.gameObject.SetActive(false);
                    if(m_objCoupleInviteParent != null)
							m_objCoupleInviteParent.SetActive(false);
                    m_objOpenNoOwner.SetActive(false);
                    m_objClose.SetActive(false);
                    SetReady(false);
                    m_userInfo.SetActive(false);
                    m_objSearch.SetActive(false);

                    SetCoupleObj(false, meOwner);

                }
                break;

            case WAIT_CHAR_UI_STATE.eOpen:
                {
                    // For an open slot, the owner sees an invite prompt and may get a close
                    // button. In couple mode that prompt is the couple invite panel; otherwise it
                    // is the plain invite sprite. Other players see either the team text or the
                    // waiting marker.
                    m_objUnLocked.SetActive(true);

                    if (meOwner)
                    {
                        m_sprSlotInviteText.spriteName = "txt_invite";
                        if(MBGamePlayManager.Instance().IsCouple)
                        {
                            m_sprSlotInviteText.gameObject.SetActive(false);
                            if (m_objCoupleInviteParent != null)
                                m_objCoupleInviteParent.SetActive(true);
                        }
                        else
                        {
                            m_sprSlotInviteText.gameObject.SetActive(true);
                            if (m_objCoupleInviteParent != null)
                                m_objCoupleInviteParent.SetActive(false);
                        }
                        m_objOpenNoOwner.SetActive(false);
                        
                        // The close button appears only when IsActiveSlotCloseBtn agrees: the
                        // local player owns the room, the room holds more than two, and the mode
                        // is not team.
                        m_objClose.SetActive(IsActiveSlotCloseBtn());
                    }
                    else
                    {
                        // For non-owners in team mode, the team text shows only outside couple
                        // mode and while the local player is not in the ready position; otherwise
                        // the waiting marker shows. Outside team mode, non-owners always see the
                        // waiting marker.
                        if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                        {
                            MBChessManRoomInfo curPlayer = MBChessManManager.Instance().GetMyRoomInfo();
                            // curPlayer is the local player's own record, not this slot's. Slots 0
                            // and 1 belong to the red team, and any other slot to the blue team.
                            m_sprSlotInviteText.spriteName = (m_slotNum == 0 || m_slotNum == 1) ? "txt_team_red" : "txt_team_blue";
                            if (MBGamePlayManager.Instance().IsCouple)
                            {
                                m_sprSlotInviteText.gameObject.SetActive(false);
                                if (m_objCoupleInviteParent != null)
                                    m_objCoupleInviteParent.SetActive(false);
                                m_objOpenNoOwner.SetActive(true);
                            }                                
                            else if (curPlayer != null && curPlayer.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
                            {
                                m_sprSlotInviteText.gameObject.SetActive(false);
                                if (m_objCoupleInviteParent != null)
                                    m_objCoupleInviteParent.SetActive(false);
                                m_objOpenNoOwner.SetActive(true);
                            }
                            else
                            {
                                m_sprSlotInviteText.gameObject.SetActive(true);
                                if (m_objCoupleInviteParent != null)
                                    m_objCoupleInviteParent.SetActive(false);
                                m_objOpenNoOwner.SetActive(false);
                            }
                        }
                        else
                        {
                            m_sprSlotInviteText.gameObject.SetActive(false);
                            if (m_objCoupleInviteParent != null)
                                m_objCoupleInviteParent.SetActive(false);
                            m_objOpenNoOwner.SetActive(true);

                        }
                        m_objClose.SetActive(false);
                    }
                    // Resizes the invite sprite to the native size of its sprite, whose name may
                    // have just changed above.
                    m_sprSlotInviteText.MakePixelPerfect();
                    m_userInfo.SetActive(false);
                    m_objOwner.SetActive(false);
                    SetReady(false);
                    m_objSearch.SetActive(false);
                    m_objLocked.SetActive(false);
                    m_objLocked.GetComponent<BoxCollider>().enabled = false;

                    SetCoupleObj(false, meOwner);

                }
                break;

            // Matching shows the search indicator over an unlocked, empty slot, with every prompt
            // and marker hidden.
            case WAIT_CHAR_UI_STATE.eMatching:
                {
                    m_objUnLocked.SetActive(true);
                    m_objSearch.SetActive(true);
                    m_userInfo.SetActive(false);
                    m_objOwner.SetActive(false);
                    m_objOpenNoOwner.SetActive(false);
                    m_sprSlotInviteText.gameObject.SetActive(false);
                    if(m_objCoupleInviteParent != null)
                            m_objCoupleInviteParent.SetActive(false);
                    m_objClose.SetActive(false);
                    SetReady(false);
                    m_objLocked.SetActive(false);
                    m_objLocked.GetComponent<BoxCollider>().enabled = false;

                    SetCoupleObj(false, meOwner);

                }
                break;
            // While an invite is being chosen, the owner sees a blank unlocked slot and other
            // players see the search indicator. Both branches close the send-invite panel.
            case WAIT_CHAR_UI_STATE.eInviteSelecting:
                {
                    if (meOwner)
                    {
                        m_objUnLocked.SetActive(true);
                        m_objSearch.SetActive(false);
                        SetInvitePannel(false);
                        m_objOwner.SetActive(false);
                        m_sprSlotInviteText.gameObject.SetActive(false);
                        if (m_objCoupleInviteParent != null)
                            m_objCoupleInviteParent.SetActive(false);
                        m_objOpenNoOwner.SetActive(false);
                        m_userInfo.SetActive(false);
                        m_objClose.SetActive(false);
                        SetReady(false);
                        m_objLocked.SetActive(false);
                        m_objLocked.GetComponent<BoxCollider>().enabled = false;
                    }
                    else
                    {
                        m_objUnLocked.SetActive(true);
                        m_objSearch.SetActive(true);

                        SetInvitePannel(false);
                        m_objOwner.SetActive(false);
                        m_sprSlotInviteText.gameObject.SetActive(false);
                        m_objOpenNoOwner.SetActive(false);
                        m_userInfo.SetActive(false);
                        m_objClose.SetActive(false);
                        SetReady(false);
                        m_objLocked.SetActive(false);
                        m_objLocked.GetComponent<BoxCollider>().enabled = false;
                    }


                    SetCoupleObj(false, meOwner);

                }
                break;
            case WAIT_CHAR_UI_STATE.eInviteWaiting:
                {
                    m_objUnLocked.SetActive(true);
                    // After an invite is sent, other players see the search indicator while the
                    // owner's slot stays blank.
                    m_objSearch.SetActive(!meOwner);
                    m_objOwner.SetActive(false);
                    m_sprSlotInviteText.gameObject.SetActive(false);
                    if(m_objCoupleInviteParent != null)
                        m_objCoupleInviteParent.SetActive(false);
                    m_objOpenNoOwner.SetActive(false);
                    m_userInfo.SetActive(false);
                    m_objClose.SetActive(false);
                    SetReady(false);
                    m_objLocked.SetActive(false);
                    m_objLocked.GetComponent<BoxCollider>().enabled = false;
                    SetCoupleObj(false, meOwner);

                }
                break;
            // The seated state only shows the user info block; SetPlayerRoomInfo sets the owner
            // and ready marks afterwards. Passing true lets SetCoupleObj show the couple panel.
            case WAIT_CHAR_UI_STATE.eSeatDown:
                {
                    m_objUnLocked.SetActive(true);
                    m_userInfo.SetActive(true);
                    m_objClose.SetActive(false);
                    m_sprSlotInviteText.gameObject.SetActive(false);
                    if(m_objCoupleInviteParent != null)
                            m_objCoupleInviteParent.SetActive(false);
                    m_objOpenNoOwner.SetActive(false);
                    m_objOwner.SetActive(false);
                    SetReady(false);
                    m_objSearch.SetActive(false);
                    m_objLocked.SetActive(false);
                    m_objLocked.GetComponent<BoxCollider>().enabled = false;

                    SetCoupleObj(true, meOwner);

                }
                break;
            default:
                {
                }
                break;
        }
    }

    /// <summary>
    /// In couple mode, the couple ready marker is used when assigned and the normal one is hidden;
    /// without a couple marker, the normal one is used. Outside couple mode, only the normal marker
    /// can show.
    /// </summary>
    private void SetReady(bool enable)
    {
        if(MBGamePlayManager.Instance().IsCouple)
        {
            if(m_objCoupleReady != null)
            {
                m_objCoupleReady.SetActive(enable);
                m_objReady.SetActive(false);
            }
            else
            {
                m_objReady.SetActive(enable);
            }
        }
        else
        {
            m_objReady.SetActive(enable);
            if(m_objCoupleReady != null)
                m_objCoupleReady.SetActive(false);
        }

        
    }
    /// <summary>
    /// Destroys the chess piece and dice and resets both loaded indexes to -1, so the next
    /// SetPlayerRoomInfo reloads both. It hides the money label and shadow but leaves m_eState and
    /// the name label as they were.
    /// </summary>
    public void DeleteCharacterObject()
    {
        m_nCurDiceIdx = -1;
        m_nCurCharIdx = -1;
        if (m_ChessMan != null)
        {
            MBUtil.DestroyImmediateObject(m_ChessMan.gameObject);
            m_ChessMan = null;
        }

        MBUtil.DestroyObject(m_objDice);

        m_labelMoney.gameObject.SetActive(false);

        m_shadow.SetActive(false);
    }

    /// <summary>
    /// Rechecks the close button only for an open slot, because the room's max player count feeds
    /// IsActiveSlotCloseBtn.
    /// </summary>
    public void SetMaxPlayerInRoom(int maxPlayer, bool meOwner)
    {
        if (m_eState == WAIT_CHAR_UI_STATE.eOpen)
        {
            m_objClose.SetActive(IsActiveSlotCloseBtn());
        }
    }

    public void SetSlotNumber(int index)
    {
        m_slotNum = index;
    }

    public int GetSlotNumber()
    {
        return m_slotNum;
    }

    /// <summary>
    /// Moves the slot for the current play type. Single mode spreads slots 0 to 2 at x -460, 0 and
    /// 460, with the middle one 29 units higher, and puts slot 3 at x 1500. Team mode places slots
    /// 0 and 1 on the left and 2 and 3 on the right, inner slots at ±276 and outer at ±625. Other
    /// play types or indexes keep the current position.
    /// </summary>
    public void SetTeamType()
    {
        if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.SINGLE)
        {
            switch(m_nWaitCharacterUIIndex)
            {
                case 0: transform.localPosition = new Vector3(-460, -41, 0);   break;
                case 1: transform.localPosition = new Vector3(   0, -12, 0);   break;
                case 2: transform.localPosition = new Vector3( 460, -41, 0);   break;
                case 3: transform.localPosition = new Vector3(1500, 000, 0);   break;
            }
        }
        else if(MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
        {
            switch(m_nWaitCharacterUIIndex)
            {
                case 0: transform.localPosition = new Vector3(-276, -12, 0);   break;
                case 1: transform.localPosition = new Vector3(-625, -41, 0);   break;
                case 2: transform.localPosition = new Vector3( 276, -12, 0);   break;
                case 3: transform.localPosition = new Vector3( 625, -41, 0);   break;
            }
        }
    }

    /// <summary>
    /// Paints the floor boards, light color and status sprites by slot index. Team mode uses red,
    /// pink, blue and sky, with red team text for slots 0 and 1 and blue for 2 and 3. Other modes
    /// use red, blue, yellow and cobal. bInvite only chooses invite versus matching text on
    /// m_matchingSprite.
    /// </summary>
    public void SettingSlotColor(bool bInvite = false)
    {
        bool bTeamMode = MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM;

        m_slotNameP.SetActive(!bTeamMode);
        m_slotNameT.SetActive(bTeamMode);

        if (bTeamMode)
        {
            // The floor light is hidden in couple mode within team mode. Outside team mode, this
            // method does not change the light's active state.
            m_infoBoardLight.gameObject.SetActive(!MBGamePlayManager.Instance().IsCouple);
            switch (m_nWaitCharacterUIIndex)
            {
                case 0:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_red";
                        m_infoBoardLight.color = MBUtil.ColorBy256(255, 132, 105, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_red" : "txt_matching_red";
                        m_invitingSprite.spriteName = "txt_invite_red";
                        m_slotNameT.transform.GetChild(0).GetComponent<UISprite>().spriteName = "txt_red";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_red";
                    }
                    break;
                case 1:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_pink";
                        m_infoBoardLight.color = MBUtil.ColorBy256(255, 96, 161, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_red" : "txt_matching_red";
                        // Only slots 1 and 3 tint the matching and inviting sprites; the other
                        // slots leave those colors as they are.
                        m_matchingSprite.color = MBUtil.ColorBy256(255, 236, 243, 255);
                        m_invitingSprite.spriteName = "txt_invite_red";
                        m_invitingSprite.color = MBUtil.ColorBy256(255, 236, 243, 255);
                        m_slotNameT.transform.GetChild(0).GetComponent<UISprite>().spriteName = "txt_red";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_red";
                    }
                    break;
                case 2:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_blue";
                        m_infoBoardLight.color = MBUtil.ColorBy256(112, 181, 255, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_blue" : "txt_matching_blue";
                        m_invitingSprite.spriteName = "txt_invite_blue";
                        m_slotNameT.transform.GetChild(0).GetComponent<UISprite>().spriteName = "txt_blue";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_blue";
                    }
                    break;
                case 3:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_sky";
                        m_infoBoardLight.color = MBUtil.ColorBy256(107, 200, 212, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_blue" : "txt_matching_blue";
                        m_matchingSprite.color = MBUtil.ColorBy256(213, 255, 233, 255);
                        m_invitingSprite.spriteName = "txt_invite_blue";
                        m_invitingSprite.color = MBUtil.ColorBy256(213, 255, 233, 255);
                        m_slotNameT.transform.GetChild(0).GetComponent<UISprite>().spriteName = "txt_blue";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_blue";
                    }
                    break;

            }
            // Re-snaps the size of the team name sprite after its sprite name changed.
            MBWidgetUtil.SetDimensionSizeSnap(m_slotNameT.transform.GetChild(0).gameObject);
        }
        else
        {
            // Outside team mode, the open-slot text is reset to the generic invite sprite.
            m_sprSlotInviteText.spriteName = "txt_invite";
            switch(m_nWaitCharacterUIIndex)
            {
                case 0:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_red";
                        m_infoBoardLight.color = MBUtil.ColorBy256(255, 132, 105, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_red" : "txt_matching_red";
                        m_invitingSprite.spriteName = "txt_invite_red";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_red";
                    }
                    break;

                case 1:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_blue";
                        m_infoBoardLight.color = MBUtil.ColorBy256(112, 181, 255, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_blue" : "txt_matching_blue";
                        m_invitingSprite.spriteName = "txt_invite_blue";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_blue";
                    }
                    break;

                case 2:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_yellow";
                        m_infoBoardLight.color = MBUtil.ColorBy256(255, 201, 53, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_yellow" : "txt_matching_yellow";
                        m_invitingSprite.spriteName = "txt_invite_yellow";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_yellow";
                    }
                    break;


                case 3:
                    {
                        m_infoBoardL.spriteName = m_infoBoardR.spriteName = "img_floor_cobal";
                        m_infoBoardLight.color = MBUtil.ColorBy256(202, 144, 255, 230);
                        m_matchingSprite.spriteName = bInvite ? "txt_invite_cobal" : "txt_matching_cobal";
                        m_invitingSprite.spriteName = "txt_invite_cobal";
                        m_objOpenNoOwner.transform.Find("txt_waiting").GetComponent<UISprite>().spriteName = "txt_wait_cobal";
                    }
                    break;
            }
        }
        m_matchingSprite.MakePixelPerfect();
    }

    /// <summary>
    /// Seats a player record in this slot. It returns true when the slot was not already seated,
    /// and false for an update of a seated slot or for a null record.
    /// </summary>
    public bool SetPlayerRoomInfo(MBChessManRoomInfo curPlayer)
    {
        if(curPlayer == null)
            return false;

        bool bNewAdd = false;
        //=====================
        // 일반 정보 처리
        //=====================

        m_strUid = curPlayer.str_uid;
        m_strName = curPlayer.str_UserName;
        m_ai = curPlayer.bAI;

        SetInvitePannel(false);

        // Uid and name are stored above so that a reused or newly loaded chess piece picks them
        // up. The model reloads only when the character index differs from the cached one; an
        // unknown id falls back to the default character, with this player's nation attached.
        if (m_nCurCharIdx != curPlayer.nCharacterIndex)
        {
            m_nCurCharIdx = curPlayer.nCharacterIndex;

            MBCharacterData characterData = MBCharacterData.GetCharById(curPlayer.nCharacterIndex);
            if (characterData == null)
                characterData = MBCharacterData.GetDefaultChar();

            characterData.m_nationData = MBNationData.GetNationData((int)curPlayer.byNation);
            SetCharacter(characterData, curPlayer.nDiceIndex, curPlayer.eOrder);
        }

        // An unknown dice id keeps the current dice but still records the id, so the same id is
        // not looked up again on later updates.
        if (m_nCurDiceIdx != curPlayer.nDiceIndex )
        {
            MBDiceData diceData = MBDiceData.GetDiceById_Exception(curPlayer.nDiceIndex);
            if (diceData != null)
            {
                SetDice(diceData.m_strAniFileReady);
            }
            m_nCurDiceIdx = curPlayer.nDiceIndex;
        }

        // This check must come before SetUIState below, which overwrites m_eState with eSeatDown.
        // A repeat call for the same seated slot therefore returns false.
        if( m_eState != WAIT_CHAR_UI_STATE.eSeatDown) //새로 만들어진것
        {
            bNewAdd = true;
        }
        
        // Switching to eSeatDown also re-runs SetCoupleObj, which moves a dice just loaded by
        // SetDice into the couple layout when couple mode is on.
        SetUIState(WAIT_CHAR_UI_STATE.eSeatDown, false);
        SetProfileImg(curPlayer.cUserPicUrl);
        ShowUserInfo(curPlayer.str_UserName);

        // The room owner shows the owner mark and never a ready mark. Other players show ready
        // only while in the ready position.
        if (curPlayer.e_RoomUserType == MB_ROOM_UER_TYPE.OWNER)
        {
            m_objOwner.SetActive(true);
            SetReady(false);
        }
        else
        {
            m_objOwner.SetActive(false);

            if(curPlayer.e_PlayerPos == MB_PLAYER_POSITION.POS_PLAYREADY)
            {
                if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
                {
                    Scene012WaitRoom scene012 = MBUtil.GetScene012WaitRoom();
                    // AI chat starts only in the wait room, when the AI chat data marks this
                    // client as owner, AI chatting is on, and this wait position is not yet
                    // flagged. The flag is set for any ready player, but chat plays only for an
                    // AI. For example, an AI at position 2 chats once, and again only after
                    // leaving the ready position clears the flag.
                    if (scene012 != null && MBGlobal.Instance().m_aiChatData.m_bOwner && !MBGlobal.Instance().m_aiChatData.bPosReady[curPlayer.byWaitPosition] && MBConst.AI_CHATTING_ONOFF)
                    {
                        MBGlobal.Instance().m_aiChatData.bPosReady[curPlayer.byWaitPosition] = true;

                        MBCharacterData characterData = MBCharacterData.GetCharById(curPlayer.nCharacterIndex);
                        if (characterData == null)
                            characterData = MBCharacterData.GetDefaultChar();
                        // m_nParent is treated as 1-based and turned into a 0-based family index,
                        // e.g. 3 becomes 2. An unknown id falls back to the default character, as above.
                        int nFamilyTypeIdx = characterData.m_nParent - 1;

                        if (curPlayer.bAI)
                        {
                            scene012.PlayAiChatting(curPlayer.byWaitPosition, FM_AI_CHATTINGTYPE.Null, nFamilyTypeIdx);
                        }

                    }
                }
                SetReady(true);
            }
            else
            {
                // Leaving the ready position clears the flag for this wait position, so the next
                // ready can trigger chat again. byWaitPosition must be a valid index into
                // bPosReady.
                if(MBGlobal.Instance().m_aiChatData != null && MBGlobal.Instance().m_aiChatData.bPosReady != null)
                {
                    MBGlobal.Instance().m_aiChatData.bPosReady[curPlayer.byWaitPosition] = false;
                }

                SetReady(false);
            }
        }

        m_labelMoney.gameObject.SetActive(true);

        //====================
        // 게임 로직 및 보상 적용 시점이 달라서 데이터가 중간에 셋팅 안되는 버그 대응
        //====================
        if (MBUserInfo.Instance.strUID.CompareTo(curPlayer.str_uid) == 0 && curPlayer.dGame_Money <= 0)
            curPlayer.dGame_Money = MBUserInfo.Instance.dGame_Money;
        // The money substitution above writes into the passed record itself, so the caller's
        // object keeps the substituted amount.
        m_labelMoney.text = MBUtil.GetMoneyStringTwoLayer(curPlayer.dGame_Money);

        MBFriendInfo friendInfo = null;

        // Scans every ranking entry for the first uid matching this player, then reads that entry
        // back by its key. Without a match, friendInfo stays null.
        if (LeaderBoardForKakao.FriendRanksGameServer != null)
        {
            string strKakaoID = string.Empty;
            foreach (var pair in LeaderBoardForKakao.FriendRanksGameServer)
            {
                if (pair.Value.strUID == curPlayer.str_uid)
                {
                    strKakaoID = pair.Key;
                    break;
                }
            }
            if(!string.IsNullOrEmpty(strKakaoID))
            {
                friendInfo = LeaderBoardForKakao.FriendRanksGameServer[strKakaoID];
            }
        }

        bool bFriend = Popup_UserInfo.IsMyFriend(curPlayer.str_uid);

        // Names sit at x -20 by default; the local player's name is centered at 0.
        m_labelName.transform.localPosition = new Vector3(-20, -41);

        // The type is chosen in priority order: self, then a Kakao friend from the ranking entry,
        // then a friend, then a recorded friend request, else no friend. A Kakao friend who is
        // also a friend ends as kKakaoFriend.
        if (MBUserInfo.Instance.strUID.Equals(curPlayer.str_uid))
        {
            m_type = eType.kMe;
            m_labelName.transform.localPosition = new Vector3(0, -41);
        }
            
        else if (friendInfo != null && friendInfo.isKakaoFriend)
            m_type = eType.kKakaoFriend;
        else if (bFriend)
            m_type = eType.kFriend;
        else if (MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(curPlayer.str_uid))
            m_type = eType.kSendRequest;
        else
            m_type = eType.kNoFriend;

        return bNewAdd;
    }

    public void UpdateAddFriendBT()
    {

    }

    /// <summary>
    /// Showing the send-invite panel first hides the invite texts, waiting marker, close button and
    /// search indicator. Hiding the panel only hides the panel itself and restores none of them.
    /// </summary>
    public void SetInvitePannel(bool value)
    {
        if (value)
        {
            m_sprSlotInviteText.gameObject.SetActive(false);
            if (m_objCoupleInviteParent != null)
                m_objCoupleInviteParent.SetActive(false);
            m_objOpenNoOwner.SetActive(false);
            m_objClose.SetActive(false);
            m_objSearch.SetActive(false);
        }
        m_objSendInvite.SetActive(value);
    }

    /// <summary>
    /// The name is set either way. An empty or null URL hides the profile texture instead of
    /// loading one from the cache.
    /// </summary>
    public void SetInvitePannelProfile(string nickName, string profileURL)
    {
        m_inviteName.text = nickName;

        if(!string.IsNullOrEmpty(profileURL) )
        {
            MBImageDownload.Instance.SetProfileFromCache(m_inviteProfile, profileURL, null, true);
            m_inviteProfile.enabled = true;
        }
        else
        {
            m_inviteProfile.enabled = false;
        }
    }

    private void ShowUserInfo(string name)
    {
        m_userInfo.SetActive(true);
        m_labelName.gameObject.SetActive(true);
        m_labelName.text = name;
    }

    /// <summary>
    /// Replaces the idle dice with the prefab at the dice_idle folder plus the given name, placed
    /// next to the character root. If that load returns null, "dice_01" is tried. The loaded dice
    /// gets the normal layout, and all its particle objects are switched off.
    /// </summary>
    private void SetDice(string dice)
    {
        if (m_aniDice != null)
        {
            MBUtil.DestroyObject(m_aniDice.gameObject);
            m_aniDice = null;
        }

        MBUtil.DestroyObject(m_objDice);
        m_objDice = null;

        string path = MBResConst.dice_idle + "/" + dice;
        GameObject rootChar = m_objRootCharacter.transform.parent.gameObject;

        m_objDice = MBUtil.LoadPrefabInitTransform(path, rootChar, false, false, true, 2);

        if(null == m_objDice)
        {
            m_objDice = MBUtil.LoadPrefabInitTransform(MBResConst.dice_idle + "/dice_01", rootChar, false, false, true, 2);
        }

        if(null != m_objDice)
        {
            m_objDice.transform.localPosition = new Vector3(0, 0, -400);
            m_objDice.transform.localScale = Vector3.one * 40;
            m_objDice.transform.localRotation = new Quaternion(0,180,0,0);
            m_objDice.SetActive(true);

            m_aniDice = m_objDice.GetComponent<Animator>();

            ParticleSystem[] particles = m_objDice.GetComponentsInChildren<ParticleSystem>();

            for (int i = 0; i < particles.Length; i++)
                particles[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Reuses the current chess piece when its model string matches, updating nation, order, uid,
    /// name and transform in place. Otherwise it destroys the piece and loads a new one
    /// asynchronously through a coroutine on the main frame. Until the load callback runs,
    /// m_ChessMan is null, so block checks see no player.
    /// </summary>
    private void SetCharacter(MBCharacterData characterData, int diceIndex, MB_CHESSMAN idx)
    {
        if(characterData == null)
            return;

        bool createNew = true;

        if (m_ChessMan != null)
        {
            if (m_ChessMan.CharacterData.m_strModel.CompareTo(characterData.m_strModel) == 0)
            {
                createNew = false;

                m_ChessMan.m_nNation = (int)characterData.m_nationData.m_eNation;
                m_ChessMan.e_Order = idx;
                m_ChessMan.enabled = false;

                m_ChessMan.str_uid = m_strUid;
                m_ChessMan.str_Name = m_strName;

                // Team mode turns the reused piece to 160 for the zero order and ORDER_1, and to
                // -140 otherwise; single mode turns it to 180.
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    m_ChessMan.transform.localRotation = Quaternion.Euler(new Vector3(0, (idx == 0 || idx == MB_CHESSMAN.ORDER_1) ? 160f : -140, 0));
                else
                    m_ChessMan.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));

                m_ChessMan.transform.localScale = Vector3.one * 600;
                m_ChessMan.transform.localPosition = Vector3.zero;

                Transform shadow = m_ChessMan.transform.Find("Shadow");
                if (shadow != null)
                    MBUtil.DestroyObject(shadow.gameObject);
              

            }
            else
            {
                createNew = true;
                DestroyObject(m_ChessMan.gameObject);
                m_ChessMan = null;
            }

        }

        if(createNew)
        {
            // The callback reads m_strUid and m_strName when the load finishes, so it applies the
            // latest SetPlayerRoomInfo values rather than those at request time. It also turns on
            // the shadow, hides the search indicator, adds the piece effect under the unlocked
            // object and refreshes the block icons.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.LoadChessmanObject(characterData, m_objRootCharacter, (chessMan) =>
            {
                m_ChessMan = chessMan;
                m_ChessMan.m_nNation = (int)characterData.m_nationData.m_eNation;
                m_ChessMan.e_Order = idx;
                m_ChessMan.enabled = false;

                m_ChessMan.str_uid = m_strUid;
                m_ChessMan.str_Name = m_strName;

                // New pieces turn to -20 or 20 by order in team mode, and to 0 in single mode.
                if (MBGamePlayManager.Instance().ePlayType == MB_TYPE_PLAY.TEAM)
                    m_ChessMan.transform.localRotation = Quaternion.Euler(new Vector3(0, (idx == 0 || idx == MB_CHESSMAN.ORDER_1) ? -20 : 20, 0));
                else
                    m_ChessMan.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));

                m_ChessMan.transform.localScale = Vector3.one * 600;
                m_ChessMan.transform.localPosition = Vector3.zero;

                Transform shadow = m_ChessMan.transform.Find("Shadow");
                if (shadow != null)
                    MBUtil.DestroyImmediateObject(shadow.gameObject);

                m_shadow.SetActive(true);
                m_objSearch.SetActive(false);
                chessMan.LoadChessmanEffect(true, m_objUnLocked, Vector3.one, Vector3.one, new Vector3(3, 50, -80), Vector3.one * 2f);

                SetBlockBtn();
            }, false));
        }
    }

    /// <summary>
    /// Forwards this slot's number to the wait room scene. In any other scene, the click does
    /// nothing.
    /// </summary>
    public void OnClickedInviteCancel()
    {
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
        {
            Scene012WaitRoom scene012 = MBUtil.GetScene012WaitRoom();
            if (scene012 != null)
            {
                scene012.OnClickedCancelInviteFriend(m_slotNum);
            }
        }
    }

    /// <summary>
    /// Returns true only in the wait room, when the local player owns the room, the max player
    /// count exceeds 2 and the mode is not team. For example, an owner in a four-player single room
    /// gets true; a guest, or an owner in a two-player room, gets false.
    /// </summary>
    private bool IsActiveSlotCloseBtn()
    {
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._012_WAIT_ROOM)
        {
            Scene012WaitRoom scene012 = MBUtil.GetScene012WaitRoom();
            if (scene012 != null && scene012.m_MyRoomInfo != null)
            {
                if (scene012.m_MyRoomInfo.e_RoomUserType != MB_ROOM_UER_TYPE.OWNER)
                    return false;

                if (scene012.m_nMaxPlayerCount > 2 && MBGamePlayManager.Instance().ePlayType != MB_TYPE_PLAY.TEAM)
                {
                    return true;
                }
            }
        }
        return false;
    }

    #region BlockAndReport
    /// <summary>
    /// Shows the block parent with all three icons hidden. Then, for a loaded piece that is not the
    /// local player, SetBlockPlayer picks either the ban icon or the normal and chat-off pair. On
    /// the local player's own slot, or without room info, every icon stays hidden.
    /// </summary>
    public void SetBlockBtn()
    {
        if (m_objBlockParent != null)
        {
            m_objBlockParent.SetActive(true);

            if (m_objBlockNormal != null)
                m_objBlockNormal.SetActive(false);
            if (m_objBlockBan != null)
                m_objBlockBan.SetActive(false);
            if (m_objChatOff != null)
                m_objChatOff.SetActive(false);
        }

        if (m_ChessMan != null)
        {
            string str_uid = m_ChessMan.str_uid;
            MBChessManRoomInfo roomInfo = MBChessManManager.Instance().GetMyRoomInfo();
            Debug.Log(string.Format("### MyRoomInfo:{0}, Chessman:{1}", roomInfo != null ? roomInfo.str_uid : null, str_uid));

            if (roomInfo == null || roomInfo.str_uid == str_uid)
                return;

            if (Singleton<FMChatBanData>.Instance.IsBanPlayer(str_uid))
            {
                SetBlockPlayer(true);
            }
            else
            {
                SetBlockPlayer(false);
            }
        }
    }

    /// <summary>
    /// Ignores empty slots and the local player's own slot. A banned player who was also reported
    /// only gets a popup and stays banned; otherwise the ban is lifted and the icons refreshed. For
    /// a player who is not banned, the block popup is pushed with the chess piece.
    /// </summary>
    public void OnclickedBlockBtn()
    {
        MBChessManRoomInfo roomInfo = MBChessManManager.Instance().GetMyRoomInfo();

        if (roomInfo == null || m_ChessMan == null || roomInfo.str_uid == m_ChessMan.str_uid)
            return;

        string Name = roomInfo.str_UserName; 
        if (IsBanPlayer())
        {
            if (Singleton<FMChatBanData>.Instance.IsReportPlayer(m_ChessMan.str_uid))
            {
                MBUIStateManager.Instance.PushPopupBasic6BtnAutoClose(string.Empty, MBText.ingame_report_unlock, true);
                return;
            }
            else
            {
                if (m_ChessMan != null)
                {
                    string str_uid = m_ChessMan.str_uid;
                    Singleton<FMChatBanData>.Instance.RemoveBanList(str_uid);
                }
                SetBlockPlayer(false);
            }
        }
        else
        {
            MBSoundManager.Instance().PlayOneEffect("touch");
            MBUIStateManager.Instance.PushBlock(m_ChessMan, Name);
        }

        Debug.Log1("OnclickedBlockBtn");
    }

    /// <summary>
    /// Returns false when no piece is loaded; otherwise it returns whether the piece's uid is on
    /// the ban list.
    /// </summary>
    public bool IsBanPlayer()
    {
        bool bBlock = false;
        if (m_ChessMan != null)
        {
            string str_uid = m_ChessMan.str_uid;
            Debug.Log("### BanPlayer Check. " + str_uid);
            if(Singleton<FMChatBanData>.Instance.IsBanPlayer(str_uid))
            {
                bBlock = true;
            }
            else
            {
                bBlock = false;
            }
        }

        return bBlock;
    }

    /// <summary>
    /// Hides all three icons first, so at most one shows afterwards. A banned player gets the ban
    /// icon. Otherwise, with both the normal and chat-off icons assigned, the piece's chat setting
    /// picks one of them; with no piece, or no chat-off icon, the normal icon shows.
    /// </summary>
    public void SetBlockPlayer(bool _bBlock)
    {
        if (m_objBlockNormal != null)
            m_objBlockNormal.SetActive(false);
        if (m_objBlockBan != null)
            m_objBlockBan.SetActive(false);
        if (m_objChatOff != null)
            m_objChatOff.SetActive(false);

        if (_bBlock)
        {
            if (m_objBlockBan != null)
                m_objBlockBan.SetActive(true);
        }
        else if (m_objBlockNormal != null && m_objChatOff != null)
        {
            if (m_ChessMan != null)
            {
                bool bChattingOn = MBChessManManager.Instance().GetChattingOn(m_ChessMan.str_uid);
                m_objChatOff.SetActive(!bChattingOn);
                m_objBlockNormal.SetActive(bChattingOn);
            }
            else
            {
                m_objChatOff.SetActive(false);
                m_objBlockNormal.SetActive(true);
            }
        }
        else if (m_objBlockNormal != null)
        {
            m_objBlockNormal.SetActive(true);
        }
    }

	//========================================
	//Player의 Block을 설정을 변경시 다시 refresh 시킨다 
	//=========================================。
	public void RefreshChatOnOff()
	{
        // Leaves banned players and the local player's own slot untouched; otherwise the chat
        // setting swaps the normal and chat-off icons. Unlike SetBlockPlayer, it never touches the
        // ban icon.
        if (IsBanPlayer())
        {
            Debug.Log("### 차단된 유저입니다.");
            return;
        }

		if(m_objBlockNormal != null && m_objChatOff != null && m_ChessMan != null)
		{
            if (m_ChessMan.str_uid == MBUserInfo.Instance.strUID)
            {
                Debug.Log("### 나 자신은 아이콘 안띄움.");
                return;
            }

            bool bChattingOn = MBChessManManager.Instance().GetChattingOn(m_ChessMan.str_uid);
			m_objChatOff.SetActive(!bChattingOn);
			m_objBlockNormal.SetActive(bChattingOn);
            
		}
	}

    #endregion
}
