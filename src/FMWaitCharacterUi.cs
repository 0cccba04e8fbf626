/*
 * Drives one seat of the wait room: the occupant's name card, character model and dice, and what
 * happens when the seat is tapped. InitData empties the seat. SetUserInfo and DisableUserInfo fill
 * or clear the card. CheckCharDice reloads the models only when the character or dice index
 * changes. Tapping your own seat fetches a profile over HTTP into a Popup_UserInfo that is kept
 * and reused. On another player's seat, the room owner gets a pop-out list of
 * FMWaitRoomFunctionIcon buttons, and other players send a TCP user-info request whose result is
 * shown by RecvUserInfoWaitRoom.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class FMWaitCharacterUi : MonoBehaviour {

	/// <summary>
	/// Set only by SetCharacter's load callback, so it stays null until the asynchronous load
	/// finishes. InitData destroys and clears it. RecvUserInfoWaitRoom borrows it for the friend
	/// info.
	/// </summary>
	MBChessMan m_chessman = null;

    /// <summary>
    /// Character index shown on this seat. CheckCharDice compares against it so the model is
    /// reloaded only on a change, and stores -1 for an empty seat.
    /// </summary>
    public int m_charIdx;

    public MB_TEAM m_eTeam;
	/// <summary>
	/// Dice index shown; compared in CheckCharDice the same way as m_charIdx.
	/// </summary>
	int m_diceIdx;
    /// <summary>
    /// Seat position. It is sent to the server on invite cancel and on non-owner taps, handed to
    /// each function icon, and compared with the sender's seat in CheckPosEmoticon.
    /// </summary>
    public int m_waitPos;
    public double UserMoney;

	GameObject m_objDice = null;
	Animator m_aniDice = null;

	public GameObject m_objParentDice;
	public GameObject m_objParentChar;

	public GameObject m_objPlus;
    public GameObject m_objInviteIcon;
	public GameObject m_objChange;

	Popup_UserInfo m_userInfo = null;

    Scene040WaitRoom.FM_WAIT_PLAY_TYPE eWaitPlayType;
    Scene040WaitRoom.FM_WAIT_USER_TYPE eWaitUserType;
    /// <summary>
    /// Created lazily on the first RecvUserInfoWaitRoom and then reused, so it keeps its chessman
    /// reference across calls.
    /// </summary>
    Scene040WaitRoom.FriendUserInfo m_friendUserinfo;

	public enum FM_WAIT_INVITE_STATE
	{
		Null = 0,
		On	= 1,
		Off	= 2
	}
	FM_WAIT_INVITE_STATE m_eInviteState = FM_WAIT_INVITE_STATE.Null;

    public FMWaitRoomUserInfo m_userinfoUi;

    #region 버튼용 변수들
    [Header("[OwnerBtn]")]
    public UIGrid m_gridfuncBnt;
    public UISprite m_sprFuncBg;
    public GameObject m_objParentFunctionIcon;
    public FMWaitRoomFunctionIcon m_modelIcon;

    /// <summary>
    /// True while the owner's function list is open. OnclickedCharter ignores taps on another
    /// player's seat until DestroyfucnBtn clears it.
    /// </summary>
    bool bFunctionBtnOn = false;
    /// <summary>
    /// Clones of m_modelIcon for the open function list; the list is created on the first owner
    /// tap.
    /// </summary>
    List<GameObject> m_objFuncIcon;
    #endregion

    #region 정보기억용
    /// <summary>
    /// Last ready state, kept so SetUserInfo can tell a change from not ready to ready.
    /// </summary>
    bool m_bReady = false;
    bool bMe = false;
    public string m_strUid = string.Empty;
    string m_strName = string.Empty;
    #endregion
    public BoxCollider m_boxChar;

    /// <summary>
    /// Chat balloon handed in through SetObjChatting; CheckPosEmoticon moves or destroys it.
    /// </summary>
    FMChatBalloon m_objChatting = null;

    /// <summary>
    /// Set once the popup is loaded and the profile request has been sent; reset on a failed
    /// response so the next tap loads and requests again.
    /// </summary>
    public bool bUserInfoSet;
    /// <summary>
    /// Blocks repeated taps on your own seat while a profile request is still running; cleared when
    /// the response arrives or when cached data is shown.
    /// </summary>
    bool bUserinfoClick;
 
	public Scene040WaitRoom.FM_WAIT_USER_TYPE WaitUserType { get { return eWaitUserType; } set { eWaitUserType = value; } }

    public bool IsReady()
    {
        return m_bReady;
    }
    public bool IsMe()
    {
        return bMe;
    }
    public bool FuctionBtnOnOff
    {
        get { return bFunctionBtnOn; }
        set { bFunctionBtnOn = value; }
    }
    
    /// <summary>
    /// Keeps this seat's chat balloon on whichever seat its sender now holds. The balloon is
    /// destroyed if this seat has no chessman, or if the scene returns -1 for the sender's uid.
    /// When the sender sits elsewhere, the balloon is re-parented under that seat at local offset
    /// (0, 360, -450) with unit scale. The m_objChatting reference stays on this seat.
    /// </summary>
    public void CheckPosEmoticon()
	{
		if(null != m_objChatting)
		{
            if (null == m_chessman)
            {
                if(null != m_objChatting && null != m_objChatting.gameObject)
                {
                    Destroy(m_objChatting.gameObject);
                    m_objChatting = null;
                }

                return;
            }

			Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
			if(null != scene)
			{
				int nPos = scene.GetWaitposByUid(m_objChatting.StrUid);
                if(-1 != nPos)
				{
                    if(nPos != m_waitPos)
                    {
                        // The scene flag is cleared before the swap, so ChangeEmoticon runs once
                        // for each time the flag is set, even if several seats check in the same
                        // pass.
                        if(true == scene.bChangeEmoTicon)
                        {
                            scene.bChangeEmoTicon = false;
                            scene.m_chatting.ChangeEmoticon(m_waitPos, nPos);
                        }

					FMWaitCharacterUi charUi = scene.GetWaitCharUiByWaitPos(nPos);
					if(null != charUi)
					{
						m_objChatting.gameObject.transform.parent = charUi.gameObject.transform;

						m_objChatting.transform.localPosition = new Vector3(0.0f, 360.0f, -450.0f);
						m_objChatting.transform.localScale = Vector3.one;
					}
                    }
				}
				else
				{
					Destroy(m_objChatting.gameObject);
					m_objChatting = null;
				}
			}
		}
	}
	public void SetObjChatting(FMChatBalloon _objCahtting)
	{
		m_objChatting = _objCahtting;
	}

	/// <summary>
	/// Closes the owner's pop-out list. It destroys each cloned icon, starting from the last, hides
	/// the parent and empties the list. The scene background is hidden and FuctionBtnOnOff is
	/// cleared even when no list was open.
	/// </summary>
	public void DestroyfucnBtn()
	{
		if(null != m_objFuncIcon)
        {
            if(m_objFuncIcon.Count > 0)
            {
                for(int idx = m_objFuncIcon.Count-1; idx >= 0; idx--)
                {
                    if(null != m_objFuncIcon)
                    {
                        Destroy(m_objFuncIcon[idx]);
                    }
                }

                if(null != m_objParentFunctionIcon)
                {
                    m_objParentFunctionIcon.SetActive(false);
                }
                m_objFuncIcon.Clear();

				if (m_sprFuncBg != null)
					m_sprFuncBg.height = 180;
            }
        }


        Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
        if(null != scene)
		{
			scene.SetVisibleBackGround(false);
		}
		
		FuctionBtnOnOff = false;
	}

	public void SetInviteState(FM_WAIT_INVITE_STATE _eState)
	{
		m_eInviteState = _eState;
	}

	/// <summary>
	/// Returns the seat to an empty state: both indexes are 0, the team is NULL, the character and
	/// dice objects are destroyed, and the plus, invite, function and change objects are hidden.
	/// _isMe decides whether a later tap opens the local player's own profile.
	/// </summary>
	public void InitData(Scene040WaitRoom.FM_WAIT_PLAY_TYPE _eWaitPlayType, Scene040WaitRoom.FM_WAIT_USER_TYPE _eWaitUserType, bool _isMe = false)
    {
		m_charIdx = 0;
		m_diceIdx = 0;
        bMe = _isMe;
		m_eTeam = MB_TEAM.NULL;

        eWaitPlayType = _eWaitPlayType;
        eWaitUserType = _eWaitUserType;

		if(null != m_objPlus)
		{
			SetAddBtn(false);
		}
        if(null != m_objInviteIcon)
        {
            m_objInviteIcon.SetActive(false);
        }

		if(null != m_chessman)
		{
			if(null != m_chessman.gameObject)
			{
				Destroy(m_chessman.gameObject);
			}
		}

		if(null != m_objDice)
		{
			if(null != m_objDice.gameObject)
			{
				Destroy(m_objDice.gameObject);
			}
		}

		m_chessman = null;
		m_objDice = null;

        if(null != m_objParentFunctionIcon)
        {
            m_objParentFunctionIcon.SetActive(false);
        }

		if(null != m_objChange)
		{
			m_objChange.SetActive(false);
		}
	}

	public void SetAddBtn(bool _bvisible)
	{

        if (null != m_objPlus)
        {
            m_objPlus.SetActive(false);
        }
    }

	/// <summary>
	/// Builds friend info for the user on this seat and shows it in the user-info popup, creating
	/// the popup first if none exists. The chessman is only attached when the friend info has none,
	/// and its uid and name are then overwritten with this seat's values. That replaces the
	/// placeholders SetCharacter wrote on the same component. CheckFriend must run after m_strUid
	/// is known, because it classifies by that uid.
	/// </summary>
	public void RecvUserInfoWaitRoom(Popup_UserInfo.UserInfo userInfo)
	{
        if(null == m_friendUserinfo)
        {
            m_friendUserinfo = new Scene040WaitRoom.FriendUserInfo(); 
        }

        if(null == m_friendUserinfo.m_chessman)
        {
            m_friendUserinfo.m_chessman = m_chessman;
        }

        m_friendUserinfo.m_chessman.str_uid = m_strUid;
        m_friendUserinfo.m_chessman.str_Name = m_strName;
        m_friendUserinfo.m_chessman.isAi = false;
        
        CheckFriend();

        if(null == m_userInfo)
        {
            LoadUserInfoPopup();
            m_userInfo.SetInWaitRoom(m_friendUserinfo, userInfo);
            m_userInfo.gameObject.SetActive(true);
        }
        else
        {
            m_userInfo.SetInWaitRoom(m_friendUserinfo, userInfo);
            m_userInfo.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Creates the user-info popup only when the current scene is the wait room. It is parented
    /// under the scene's center widget at the origin with unit scale and registered as the scene's
    /// m_userInfoPopup. The close callback hides the popup instead of destroying it so it can be
    /// reused. It starts inactive, and callers activate it after filling in data.
    /// </summary>
    private void LoadUserInfoPopup()
    {
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
            if (scene != null)
            {
                GameObject objPopup = MBUtil.LoadPrefabOrigTransform(Popup_UserInfo.StateName_01);
                objPopup.transform.parent = scene.m_widgetCENTER.transform;
                objPopup.transform.localScale = Vector3.one;
                objPopup.transform.localPosition = Vector3.zero;
                m_userInfo = objPopup.GetComponent<Popup_UserInfo>();
                scene.m_userInfoPopup = m_userInfo;
                m_userInfo.CloseCallback = () =>
                    {
                        if (null != m_userInfo)
                        {
                            m_userInfo.gameObject.SetActive(false);
                        }
                    };
                objPopup.SetActive(false);
            }
        }
    }
    /// <summary>
    /// Sets the relation type by checking in order, and the first match wins. Your own uid gives
    /// kMe. A ranker entry whose friend flag is set comes next, then the friend list gives kFriend,
    /// then a recorded friend request gives kSendRequest. Anything else gives kNoFriend.
    /// </summary>
    private void CheckFriend()
	{
		MBFriendInfo rankerinfo = null;

		if(LeaderBoardForKakao.FriendRanksGameServer != null)
		{
			string key = string.Empty;
            // The rank table is searched by the strUID stored in each value rather than by key,
            // and the first match's key is kept. An empty key means no entry.
            foreach (KeyValuePair<string, MBFriendInfo> pair in LeaderBoardForKakao.FriendRanksGameServer)
            {
				if(pair.Value.strUID == m_strUid)
				{
					key = pair.Key;
					break;
				}
			}

			if(!string.IsNullOrEmpty(key))
				rankerinfo = LeaderBoardForKakao.FriendRanksGameServer[key];
        }

		bool bFriend = Popup_UserInfo.IsMyFriend(m_strUid);

		if(MBUserInfo.Instance.strUID.Equals(m_strUid))
        {
			m_friendUserinfo.m_eType = Scene040WaitRoom.FM_Friend_Type.kMe;
		}
		else if(rankerinfo != null && rankerinfo.isKakaoFriend == true)
		{
            m_friendUserinfo.m_eType = Scene040WaitRoom.FM_Friend_Type.kKakaoFriend;
		}
		else if(bFriend == true)
		{
			m_friendUserinfo.m_eType = Scene040WaitRoom.FM_Friend_Type.kFriend;
		}
		else if ( MBUserInfo.Instance.friendRequestTimeRecord.HasRecord(m_strUid))
 		{
			m_friendUserinfo.m_eType = Scene040WaitRoom.FM_Friend_Type.kSendRequest;
		}
		else
		{
			m_friendUserinfo.m_eType = Scene040WaitRoom.FM_Friend_Type.kNoFriend;
		}
    }

    /// <summary>
    /// The first call, or the first call after a failed request, loads the popup and requests the
    /// profile over HTTP. On success the response is cached in retdata. Later calls show the cached
    /// retdata without using the network. The coroutine runs on the main frame, so it is not
    /// stopped if this seat object is deactivated.
    /// </summary>
    public void OpenUserInfoView(MBUserInfo user, bool isMe)
    {
        if (null == user.strUID)
        {
            return;
        }

        bool isKakaoFriend = false;

        if (null == m_userInfo || !bUserInfoSet)
        {
            LoadUserInfoPopup();
            bUserInfoSet = true;

            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncFriendUserInfoInMenu(user, m_userInfo, new NetResponse((NetResponse result) =>
            {
                if (result.isSuccess())
                {
                    bUserinfoClick = false;
		            if (null != m_userInfo)
		            {
			            m_userInfo.SetInRank(result.retdata, user, isMe, true, false);
		            }
                    if (null != m_userInfo)
                    {
                        m_userInfo.gameObject.SetActive(true);
                    }
                    this.retdata = result.retdata;
                }
                else
                {
                    bUserinfoClick = false;
                    bUserInfoSet = false;
                }
            })
            , isMe, true, isKakaoFriend));
        }
        else
        {
            bUserinfoClick = false;
            m_userInfo.SetInRank(retdata, user, isMe, true, false);
            if (null != m_userInfo)
            {
                m_userInfo.gameObject.SetActive(true);
            }
        }
    }
    /// <summary>
    /// Profile response from the last successful request, reused by OpenUserInfoView.
    /// </summary>
    public SimpleJSON.JSONNode retdata;
	/// <summary>
	/// Tap handler for the seat. While a match is starting in the wait room it only shows a
	/// warning. On your own seat it opens the profile once per request. On another player's seat
	/// the room owner gets the function list, unless it is already open. Other players send a TCP
	/// user-info request for this seat.
	/// </summary>
	public void OnclickedCharter()
	{
        if(MB_SCENE._040_WAIT_ROOM == MBSceneManager.Instance().GetCurrentScene())
        {
            Scene040WaitRoom wait = MBUtil.GetScene040WaitRoom();
            if(true == wait.IsMatchStarting)
            {
                wait.WarringPopup();
                return;
            }
        }

        if(IsMe())
        {
            if (bUserinfoClick)
            {
                return;
            }
            else
            {
                bUserinfoClick = true;
                OpenUserInfoView(MBUserInfo.Instance, true);
            }
        }
		else
		{
            if(FuctionBtnOnOff)
            {
				return;
			}

            if(FMMatchingInfo.Instance().m_eWaitUserType == Scene040WaitRoom.FM_WAIT_USER_TYPE.Owner)
            {
                if(null == m_objFuncIcon)
                {
                    m_objFuncIcon = new List<GameObject>();
                }

                m_objFuncIcon.Clear();

                if(null != m_objParentFunctionIcon)
                {
                    m_objParentFunctionIcon.SetActive(true);
                    int nImgHeight = m_sprFuncBg.height;
          
                    if (null != m_modelIcon)
                    {
                        m_modelIcon.gameObject.SetActive(false);

                        // The list has three buttons by default. Only in a Normal match, with four
                        // players at this player index and more than two network players, does it
                        // get a fourth, PosChange.
                        int nCount = 3;
                        if(FMMatchingInfo.Instance().m_eMatchType == Scene040WaitRoom.FM_WAIT_PLAY_TYPE.Normal)
                        {
                            int playerIdx = FMGamePlayInfoFriendly.Instance().PlayerIdx;
                            int UserCount = FMMatchingInfo.Instance().GetPlayerCntbyIdx(playerIdx);
                            if(UserCount == 4 && MBGamePlayManager.Instance().m_nNetworkPlayerNumber > 2)
                                nCount = 4;
                        }

                        FMWaitRoomFunctionIcon.FM_Btn_Type[] Data;
                        if (nCount == 3)
                            Data = new FMWaitRoomFunctionIcon.FM_Btn_Type[]{FMWaitRoomFunctionIcon.FM_Btn_Type.Profile, FMWaitRoomFunctionIcon.FM_Btn_Type.OwnerChange, FMWaitRoomFunctionIcon.FM_Btn_Type.Kick};
                        else
                            Data = new FMWaitRoomFunctionIcon.FM_Btn_Type[]{FMWaitRoomFunctionIcon.FM_Btn_Type.Profile, FMWaitRoomFunctionIcon.FM_Btn_Type.OwnerChange, FMWaitRoomFunctionIcon.FM_Btn_Type.PosChange, FMWaitRoomFunctionIcon.FM_Btn_Type.Kick};

                        for(int idx = 0; idx < nCount; idx++)
                        {
                            GameObject obj = MBUtil.CopyObj(m_modelIcon.gameObject, m_gridfuncBnt.transform);
                            if(null != obj)
                            {
                                FMWaitRoomFunctionIcon waitroomFunc = obj.GetComponent<FMWaitRoomFunctionIcon>();
                                waitroomFunc.SetIcon(Data[idx], m_waitPos);

                                if (m_sprFuncBg != null)
                                    m_sprFuncBg.height = nImgHeight + 110*idx;

                                m_objFuncIcon.Add(obj);
                            }
                        }

                        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._040_WAIT_ROOM)
                        {
                            Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
                            if (null != scene)
                            {
                                scene.SetVisibleBackGround(true);
                            }
                        }
                    }

                    // Positions the newly added clones within the grid.
                    m_gridfuncBnt.Reposition();

                    FuctionBtnOnOff = true;
                }                
            }
            else
            {
                Debug.Log1("m_waitPos : " + m_waitPos);
                MBNetworkTCP.SendUserInfoInWaitRoom(m_waitPos);
            }
        }
	}

	public void OnclickedInviteFriend(int _idx)
	{
        if (MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._040_WAIT_ROOM)
        {
            Scene040WaitRoom scene = MBUtil.GetScene040WaitRoom();
            if(null != scene)
            {
                scene.LoadInvitePopup(_idx);
            }
        }

    }

	/// <summary>
	/// Hides the card and clears the uid, name and ready flag. Because the ready flag is cleared,
	/// the next SetUserInfo that arrives ready plays the ready voice again.
	/// </summary>
	public void DisableUserInfo()
	{
		if(null != m_userinfoUi)
		{
            if(null != m_userinfoUi)
            {
                m_userinfoUi.gameObject.SetActive(false);
            }
		}

		m_strUid = string.Empty;
		m_bReady = false;
		m_strName = string.Empty;
	}

    /// <summary>
    /// The voice plays only when ready changes from false to true. A seat refreshed while already
    /// ready stays silent. The card is re-initialised before setData on every call.
    /// </summary>
    public void SetUserInfo(string _strName, double _dMoney, int _nRating, bool _bOwner, bool _bReady, string _strUid, MB_TEAM eTeam = MB_TEAM.NULL)
    {
        if(m_bReady == false && _bReady == true)
        {
            MBSoundManager.Instance().PlayOneVoice("nar_ready");    
        }

        m_bReady = _bReady;
		m_strUid = _strUid;
		m_strName = _strName;
		m_eTeam = eTeam;
        UserMoney = _dMoney;

        if (null != m_userinfoUi)
        {
            m_userinfoUi.gameObject.SetActive(true);
            m_userinfoUi.init();
            m_userinfoUi.setData(_strName, _dMoney, _nRating, _bOwner, _bReady, this.m_waitPos);
        }
    }

	public void SetBoxCollider(bool _enable)
	{
		if(null != m_boxChar)
		{
			m_boxChar.enabled = _enable;
		}
	}

	public void OnclickedInviteCancel()
	{
        Debug.Log1("OnclickedInviteCancel");
        Debug.Log1("m_waitPos : " + m_waitPos);
        // The seat position is cast to a byte for the message.
        MBNetworkTCP.SendCancelInviteWaitingRoom(m_strUid , (byte)m_waitPos);
    }

	/// <summary>
	/// An index of -1 marks an empty seat: the invite icon is shown if an invite is pending,
	/// otherwise the add button path runs, and the dice index is ignored. Otherwise the character
	/// and the dice are each reloaded only when their index differs. An unknown character id falls
	/// back to the default character. An unknown dice id keeps the old model but still stores the
	/// new index.
	/// </summary>
	public void CheckCharDice(int _nCharIdx, int _nDiceIdx, bool _bInvite, bool _bClose = false)
	{
        if(-1 == _nCharIdx)
        {
            m_charIdx = _nCharIdx;
            
            if(true == _bInvite)
            {
                if(null != m_objInviteIcon)
                {
                    m_objInviteIcon.SetActive(true);                    
                }
            }
            else
            {
                if(null != m_objPlus)
                {
                    SetAddBtn(true);
                }
            }
        }
        else
        {
            if(m_charIdx != _nCharIdx)
		    {
			    m_charIdx = _nCharIdx;

			    MB_CHESSMAN e_Order = MB_CHESSMAN.ORDER_0;

			    MBCharacterData characterData = MBCharacterData.GetCharById(m_charIdx);
			    if (characterData == null)
			    {
				    characterData = MBCharacterData.GetDefaultChar();
			    }

			    SetCharacter(characterData, e_Order);
		    }

		    if(m_diceIdx != _nDiceIdx)
		    {
			    m_diceIdx = _nDiceIdx;
			    MBDiceData diceData = MBDiceData.GetDiceById_Exception(_nDiceIdx);
			    if (diceData != null)
			    {
				    SetDice(diceData.m_strAniFileReady);
			    }
		    }
        }
	}

	/// <summary>
	/// Destroys the previous dice and loads the prefab named by the dice-idle folder plus the dice
	/// name, falling back to dice_01 if that load returns null. The dice is placed at the parent's
	/// origin, scaled by 40 and set to the "lobby" animation trigger.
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

		string diceString = MBResConst.dice_idle + "/" + dice;

		GameObject root = this.m_objParentDice;

		m_objDice = MBUtil.LoadPrefabInitTransform(diceString, root, false, false, true, 2);
		if (null == m_objDice)
		{
			m_objDice = MBUtil.LoadPrefabInitTransform(MBResConst.dice_idle + "/dice_01", root, false, false, true, 2);
		}
		if (null != m_objDice)
		{
			m_objDice.transform.localPosition = Vector3.zero;
			m_objDice.transform.localScale = Vector3.one*40f;
			m_objDice.transform.localRotation = Quaternion.identity;
			m_objDice.SetActive(true);
			m_aniDice = m_objDice.GetComponent<Animator>();
		
			// 이펙트 다꺼
			ParticleSystem[] particles = m_objDice.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < particles.Length; i++)
			{
				particles[i].gameObject.SetActive(false);
			}

			m_aniDice.SetTrigger("lobby");
		}
	}

    /// <summary>
    /// Loads the chessman through a coroutine on the main frame. The callback stores it, sets its
    /// nation from the character data and its order to ORDER_0, and scales it by 600 at the origin.
    /// The component is disabled so Unity stops calling its update methods. The "Shadow" child is
    /// removed at once.
    /// </summary>
    private void SetCharacter(MBCharacterData _characterData, MB_CHESSMAN _eOrder)
    {
		MBCharacterData characterData = _characterData;
		MBGlobal.Instance().m_MainFrame.StartCoroutine(MBUtil.LoadChessmanObject(characterData, m_objParentChar, (MBChessMan chessMan) =>
		{
			m_chessman = chessMan;
			m_chessman.m_nNation = (int)characterData.m_nationData.m_eNation;
			m_chessman.e_Order = MB_CHESSMAN.ORDER_0;
			m_chessman.enabled = false;

			m_chessman.str_uid = "222";

			m_chessman.str_Name = "안녕";

			m_chessman.transform.localScale = Vector3.one * 600;

			m_chessman.transform.localPosition = Vector3.zero;

			Transform shadow = m_chessman.transform.Find("Shadow");
			if (shadow != null)
			{
				MBUtil.DestroyImmediateObject(shadow.gameObject);
			}
		}, false));
    }
}
