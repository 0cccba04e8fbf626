/*
 * Receives in-game room invitations from friends and from couple recommendations, decides whether
 * each can be shown, and turns the player's answer into server calls. An incoming invite goes
 * through InGameInvite (or InGameInviteS2), which first runs IsInvitePossible to auto-reject with
 * a reason code. It then runs InGameInvitePopupCheck, which either queues the invite in
 * inviteQueue because a popup is already open, or records the sender in invitePlayer. Only then is
 * a yes/no or couple popup shown. Accepting rejects queued normal invites, optionally requests a
 * buy-in, then connects over TCP to the inviter's server and sends the invite response. Declining
 * sends a reject and lets NextInvite replay one queued invite. All of this state is static, so it
 * is shared across scenes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using KakaoGame_SDK.Kakao;
using System.Linq;

public class MBEventQueueIngameInvite : MonoBehaviour
{
    /// <summary>
    /// Set to true as soon as CheckMissionAndAchive starts, so Update launches that refresh once;
    /// nothing here sets it back to false.
    /// </summary>
    public static bool m_check_mission_achive = false;
    /// <summary>
    /// Pending invites consumed by PlayInviteEvent; SetData refills it and PlayInviteEvent empties
    /// it when it finishes.
    /// </summary>
    public static System.Collections.Generic.List<MBIngameInviteData> listData = new System.Collections.Generic.List<MBIngameInviteData>();
    /// <summary>
    /// Holds a realtimeSinceStartup stamp, or float.MaxValue while PlayInviteEvent is running;
    /// Reset2 uses that sentinel to tell the two apart.
    /// </summary>
    private static float checkTime = 0;

    private static MBIngameInviteData acceptedInviteData = null;
    /// <summary>
    /// Friend whose normal invite popup is currently shown; InGameInvitePopupCheck sets it before
    /// InGameInvite_Normal or InGameInvite_NormalS2 reads it, and accept or decline clears it.
    /// </summary>
    private static MBFriendInfo invitePlayer = null;
    /// <summary>
    /// Last normal invite popup; its activeInHierarchy state is how the code tells that a normal
    /// invite is on screen.
    /// </summary>
    public static MBBasicBtn2Popup invitePopup = null;
    /// <summary>
    /// Last couple invite popup; checked the same way for couple invites.
    /// </summary>
    public static FMCoupleInvite coupleInvitePopup = null;

    /// <summary>
    /// Time.time at which the player chose to ignore couple invites for a minute; 0 means no ignore
    /// window is active.
    /// </summary>
    private static float ignoreTime = 0;

    /// <summary>
    /// Reason codes sent as ints with RequestFuncRejectInvite, so their numeric values must stay as
    /// they are.
    /// </summary>
    public enum eRejectReason
    {
        eNull = 0,
        eNormal = 1,
        eInGame = 2,
        eTutorial = 3,
        ePicOff = 4,
        eJoinOtherRoom = 5,
        eTimeOut = 6,
        eSendFailed = 7,
        eChallenge_Matching = 8,
    }

    public static string invitePlayerUID = string.Empty;                 //스타트버튼 눌른사람 

    /// <summary>
    /// Written only through EnableTouchInInviting, which also sets the main frame's back key to the
    /// same value.
    /// </summary>
    public static bool bDisableTouchInviting = true;
    /// <summary>
    /// Read-only view of acceptedInviteData; it is assigned only immediately before Reset, which
    /// nulls it again.
    /// </summary>
    public static MBIngameInviteData AcceptedInviteData
    {
        get
        {
            return acceptedInviteData;
        }
    }

    void Awake()
    {
        // checkTime is static and outlives this component, so it is reset each time the behaviour
        // is created.
        checkTime = 0;

    }

    // Update is called once per frame
    void Update()
    {
        // Polled every frame. StartCoroutine runs CheckMissionAndAchive up to its first yield at
        // once, so the flag is already true on the next frame and the refresh starts only once.
        MB_SCENE currentScene = MBSceneManager.Instance().GetCurrentScene();
        if(currentScene == MB_SCENE._010_MAIN_MENU || currentScene == MB_SCENE._012_WAIT_ROOM)
        {
            if (!m_check_mission_achive)
            {
                StartCoroutine(CheckMissionAndAchive());
            }
        }
        


    }

    /// <summary>
    /// 인게임 초대 이벤트를 재생하고 초대 큐를 비운다.
    /// </summary>
    /// <returns></returns>
    IEnumerator PlayInviteEvent()
    {
        // Marks the check as in progress for the whole coroutine; Reset2 only restores the
        // timestamp while this sentinel is set.
        checkTime = float.MaxValue;
        // The invite check request is awaited before listData is read.
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncInGameInviteCheck(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends));
        for (int i = 0; i < listData.Count; i++)
        {
            MBIngameInviteData data = listData[i];

            // Invites from senders who are not in listGameFriends are skipped silently.
            MBFriendInfo friendInfo = GetFriendInfo(data.from_uid);

            if (friendInfo == null)
            {
                //친구정보 없음
                continue;
            }

            //튜토리얼 중
            if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
            {
                // During the menu tutorial each invite is rejected with eTutorial and the loop
                // continues to the next one without showing anything.
                acceptedInviteData = data;
                Reset();

                //무시하고 거부
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(friendInfo.strUID, (int)eRejectReason.eTutorial));
                continue;
            }


            string nickName = friendInfo.strNickname;
            string desc = string.Format("{0}{1}", nickName, MBText.make_room_invite_friend);

            MBBasicBtn2Popup popup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(MBText.make_room_invite, desc);

            string strUID = friendInfo.strUID;
            // The accept handler prices the room at the friend's level plus one. Example: a friend
            // at level 4 needs GetRoomLevelNeedsEnergy(5); if the player has less energy, an OK
            // popup is shown and nothing is joined.
            popup.m_onBtn0 = () =>
            {
                int needsEnergy = MBDesignData.GetRoomLevelNeedsEnergy(friendInfo.nLevel.Val + 1);

                if (MBUserInfo.Instance.nEnergy.Val < needsEnergy)
                {
                    MBUIStateManager.Instance.PushPopupBasic1BtnOk
                    (
                         MBText.popup_lack_energy_title,
                         MBText.popup_not_enough_Energy,
                         (int)MB_DEFINE._filter_popup._filter_canvas_28,
                         (int)MBGlobal.eDepthUI._top_orange,
                         false,
                         false,
                         false
                    );

                    Reset();
                    return;
                }

                acceptedInviteData = data;
                Reset();

                AcceptInviteGame(data);
            };

            // Declining from this popup reports eTimeOut, not eNormal.
            popup.m_onBtn1 = () =>
            {
                acceptedInviteData = data;
                Reset();

                //거부 메시지 보내자.
                StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(strUID, (int)eRejectReason.eTimeOut));
            };

            // Raises the popup panel to _high_1 so it draws above other UI.
            if (popup.GetComponent<UIPanel>() != null)
            {
                popup.GetComponent<UIPanel>().depth = (int)MBGlobal.eDepthUI._high_1;
            }

            // Blocks until the popup closes, then breaks, so at most one invite per check is
            // shown; any remaining entries are discarded by the Clear below.
            yield return StartCoroutine(MBPopupLayer.WaitForClose(popup));
            break;
        }
        listData.Clear();
        // Restores the timestamp, replacing the float.MaxValue sentinel set at the start.
        checkTime = Time.realtimeSinceStartup;
    }

    /// <summary>
    /// 초대를 받고 웨이팅룸으로 이동
    /// </summary>
    /// <param name="data"></param>
    static void AcceptInviteGame(MBIngameInviteData data)
    {
        // Picks between two accept paths depending on whether the player is already sitting in the
        // wait room.
        Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom();

        // In the wait room the current room must be left first. The callback is stored on the
        // scene manager before SendExitRoom is sent. It connects to the inviter's server and, once
        // connected, starts the coroutine that waits for channel selection before responding.
        if (waitRoom && waitRoom.m_eState == WAIT_ROOM_MODE.eWaitRoom)
        {
            //현재 WaitRoom에서 체크

            MBSceneManager.Instance().m_CB = () =>
            {
                string ip = data.from_ip;
                // int.Parse throws FormatException if from_port is not numeric, so that field must
                // hold a plain integer string.
                int port = int.Parse(data.from_port);
                int nRoomIdx = data.index;

                MBNetworkTcpManager.Instance().StartServerChangeHttpToTcp(ip, port, () =>
                {
                    MBGlobal.Instance().m_MainFrame.StartCoroutine(co_ChangeScene_WaitRoom_And_SendInviteRespond(true , nRoomIdx));
                });
                acceptedInviteData = data;
                Reset();
            };


            MBNetworkTCP.SendExitRoom();
        }
        else
        {
            //다른 씬에서 체크
            ChangeServer(data);
        }
    }

    /// <summary>
    /// Polls once per frame until the wait room's channel selection is open, then sends the accept
    /// response for the given room index.
    /// </summary>
    static IEnumerator co_ChangeScene_WaitRoom_And_SendInviteRespond(bool bOK , int nRoomIndex)
    {
        //씬 기다려서 보낸다.
        Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom();

        while (!waitRoom.IsOpenSelectChannel())
        {
            yield return null;
        }

        // Sending only after the channel selection is open keeps the response from being sent
        // while the scene is still setting up.
        MBNetworkTCP.SendInviteRespond(bOK , nRoomIndex);
    }

    /// <summary>
    /// 초대승락하고 서버 접속함.
    /// </summary>
    /// <param name="data"></param>
    static void ChangeServer(MBIngameInviteData data)
    {
        // Used from any scene except an open wait room: it switches from HTTP to a TCP connection
        // on the inviter's address and sends the accept as soon as the connection callback fires.
        string ip = data.from_ip;
        int port = int.Parse(data.from_port);
        int nRoomIdx = data.index;

        MBNetworkTcpManager.Instance().StartServerChangeHttpToTcp(ip, port, () =>
        {
            MBNetworkTCP.SendInviteRespond(true , nRoomIdx);
        });
        acceptedInviteData = data;
        Reset();
    }

    /// <summary>
    /// Requests the daily mission, weekly mission and achievement lists one after another, each
    /// awaited before the next.
    /// </summary>
    IEnumerator CheckMissionAndAchive()
    {
        m_check_mission_achive = true;

        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncDailyMissionList(true));
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncWeekMissionList(true));
        yield return StartCoroutine(MBNetworkHTTP.Instance().RequestFuncAchieveList(true));
    }

    /// <summary>
    /// Linear search of listGameFriends by exact uid; returns true on the first match.
    /// </summary>
    static bool HasFriend(string uid)
    {
        List<MBFriendInfo> listFriend = MBUserInfo.Instance.listGameFriends;
        for (int i = 0; i < listFriend.Count; i++)
        {
            MBFriendInfo friendInfo = listFriend[i];

            if (friendInfo.strUID.Equals(uid))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Same linear search as HasFriend but returns the first matching friend, or null when none
    /// matches or the list is empty.
    /// </summary>
    static MBFriendInfo GetFriendInfo(string uid)
    {
        List<MBFriendInfo> listFriend = MBUserInfo.Instance.listGameFriends;
        for (int i = 0; i < listFriend.Count; i++)
        {
            MBFriendInfo friendInfo = listFriend[i];

            if (friendInfo.strUID.Equals(uid))
            {
                return friendInfo;
            }
        }
        return null;
    }
    /// <summary>
    /// Clears the accepted invite and stamps checkTime with the current real time, whatever value
    /// it held before.
    /// </summary>
    public static void Reset()
    {
        acceptedInviteData = null;
        checkTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Unlike Reset, only overwrites checkTime when it still holds the float.MaxValue sentinel, so
    /// a check that is already timestamped keeps its stamp.
    /// </summary>
    public static void Reset2()
    {
        acceptedInviteData = null;

        if (checkTime == float.MaxValue)
        {
            checkTime = Time.realtimeSinceStartup;
        }
    }
    public static void ClearData()
    {
    }
    /// <summary>
    /// A null node returns early and leaves the previous listData untouched; otherwise the list is
    /// replaced by one entry per element of the invite_info array.
    /// </summary>
    public static void SetData(JSONNode data)
    {
        if (data == null)
        {
            return;
        }
        listData.Clear();

        JSONArray arr = data["invite_info"] as JSONArray;
        for (int i = 0; i < arr.Count; i++)
        {
            listData.Add(new MBIngameInviteData(arr[i]));
        }
    }

    /// <summary>
    /// Variant entry point for incoming invites. It applies the same rejection checks and
    /// popup-open check as InGameInvite, but does no friend lookup, no couple ignore window and no
    /// wait-room ready reset, and it always uses the normal popup.
    /// </summary>
    public static void InGameInviteS2( MBIngameInviteData data)
    {
        if (IsInvitePossible(data) == false)
            return;
        if (InGameInvitePopupCheck(data) == true)
            return;

        InGameInvite_NormalS2(data);
    }

    /// <summary>
    /// Waits up to about 30 seconds for the TCP connection. It checks every 0.1 s, and once nCnt
    /// passes 300 it gives up and resets the TCP manager.
    /// </summary>
    static IEnumerator CoCheckCourutin( int _nRoomIdx , int _nType )
    {
        int nCnt = 0;
        bool bConnect = false;

        while (!bConnect)
        {
            yield return new WaitForSeconds(0.1f);
            ++nCnt;

            // The counter is checked before the connection, so on the 301st tick the loop exits
            // without a final connection check.
            if (nCnt > 300)
                break;

            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                bConnect = true;
                break;
            }
        }

        if (bConnect == true)
        {
            if (MBNetworkTcpManager.Instance().IsConnected())
            {
                // Type 3 invites use SendInviteRespondS2. If member design data has not been
                // loaded, it is fetched first; on failure an OK popup is shown whose button
                // returns to the main menu.
                if (_nType == 3)
                {
                    if (FMMatchingInfo.Instance().m_listMemberDesignData == null)
                    {
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncServerDesignDataV2(new NetResponse((NetResponse result) =>
                        {
                            if (result.isSuccess() == true)
                            {
                                MBNetworkTCP.SendInviteRespondS2(true, _nRoomIdx);
                            }else
                            {
                                MBBasicBtn1Popup pop = MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, "정보를 받을수 없습니다 다시 시도해주세요!!"
                              , (int)MB_DEFINE._filter_popup._filter_canvas_28, (int)MBGlobal.eDepthUI._top_orange, false, false);

                                pop.m_onBtn0 = () =>
                                {
                                    MBSceneManager.Instance().ChangeScene(MB_SCENE._010_MAIN_MENU);
                                };
                            }
                        }
                        )));
                    }
                    else
                        MBNetworkTCP.SendInviteRespondS2(true, _nRoomIdx);
                }
                else
                    MBNetworkTCP.SendInviteRespond(true, _nRoomIdx);
            }
        }
        else
        {//연결 타임아웃 임시.
            // Timeout path: the connection is dropped and the manager re-initialised, and no
            // reject is sent to the inviter.
            MBNetworkTcpManager.Instance().Disconnect();
            MBNetworkTcpManager.Instance().Init();
        }
    }

    /// <summary>
    /// Stores the inviter's address in the global TCP build settings before Connection, then hands
    /// the room index and invite type to the polling coroutine.
    /// </summary>
    public static void AcceptInviteGameS2( MBIngameInviteData data)
    {
        MBBuildSetting.NETWORK_TCP_IP = data.from_ip;
        MBBuildSetting.NETWORK_TCP_PORT = int.Parse(data.from_port);
        int nRoomIndex = data.index;
        MBNetworkTcpManager.Instance().Connection();

        MBGlobal.Instance().m_MainFrame.StartCoroutine(CoCheckCourutin(nRoomIndex, data.type));
    }

    public static void InGameInvite_NormalS2(MBIngameInviteData data)
    {
        // invitePlayer stays null when InGameInvitePopupCheck found no matching friend, so such
        // invites are rejected here with eNormal.
        if (invitePlayer == null)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eNormal));
            return;
        }
        string strUID = invitePlayer.strUID;
        MBFriendInfo kakaoFriend = LeaderBoardForKakao.GetKakaoFriend(invitePlayer);
        string inviteNickName = kakaoFriend == null ? invitePlayer.strNickname : kakaoFriend.socialInfo.NickName;
        string desc = inviteNickName + string.Format(MBText.make_room_invite_friend);
        
        // Both tutorial states are checked; being in either one rejects with eTutorial.
        if (MBUserInfo.Instance.CurrentTutoState != FM_TUTORIAL_DESCRIPTION.Max || FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(strUID, (int)eRejectReason.eTutorial));
            return;
        }
        
        invitePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, desc);
        // The popup closes by itself after 30 seconds when no button is pressed.
        invitePopup.m_fCloseTime = 30f;
        invitePopup.m_blnAutoClose = true;

        invitePopup.m_onBtn0 = () =>
        {
            MBGlobal.Instance().IsCompetition = false;

            invitePlayerUID = invitePlayer.strUID;

            // Accepting rejects every queued normal invite with eJoinOtherRoom and drops it from
            // the queue. Keys are collected first because the dictionary cannot be changed while
            // it is being enumerated. Queued couple invites stay in the queue.
            if (inviteQueue.Count > 0)
            {
                List<string> removeList = new List<string>();
                //초대 거부 메세지를 보내야 한다?
                foreach (KeyValuePair<string, MBIngameInviteData> item in inviteQueue)
                {
                    if (item.Value.is_recommend == 0)
                    {
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(item.Value.from_uid, (int)eRejectReason.eJoinOtherRoom));
                        removeList.Add(item.Key);
                    }
                }
                for (int i = 0; i < removeList.Count; i++)
                {
                    inviteQueue.Remove(removeList[i]);
                }                
            }
               
            invitePlayer = null;

            AcceptInviteGameS2(data);
        };
        invitePopup.m_onBtn1 = () =>
        {
            Debug.Log1("strUID : " + strUID);
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(strUID, (int)eRejectReason.eNormal));

            invitePlayer = null;
            // After a decline the popup is hidden and NextInvite replays one queued invite after
            // its delay.
            invitePopup.gameObject.SetActive(false);

            MBGlobal.Instance().m_MainFrame.StartCoroutine(NextInvite());
        };
    }

    /// <summary>
    /// Runs the checks in order: title scene, menu tutorial, couple registration popup, unfinished
    /// scene change, joining a room in the wait room, and challenge matching. The first one that
    /// applies sends its reject reason and returns false; if none applies it returns true.
    /// </summary>
    public static bool IsInvitePossible( MBIngameInviteData data)
    {
        bool bIsPossibleProc = true;

        //로비Scene이 아니라서 초대 못받음. 
        if ( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._002_TITLE )
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eSendFailed));
            return false;
        }

        //튜토리얼 중
        if (FMMenuTutorialData.Instance().GetTutorialStep() != FM_Main_Tuto_Step.Max)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eTutorial));
            return false;
        }

        //커플추가 페이지 중
        FMCoupleRegist fmCoupleRegist = MBUIStateManager.Instance.GetLoadedPopup(FMCoupleRegist.StateName) as FMCoupleRegist;
        if (fmCoupleRegist != null && fmCoupleRegist.gameObject.activeInHierarchy)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eNormal));
            return false;
        }

        //씬이 아직 변경중인 상태
        if( MBSceneManager.Instance().m_blnSceneChangeCompleted == false)
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eSendFailed));
            return false;
        }

        //방 입장 중 (대기실)
        if( MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM )
        {
            Scene012WaitRoom waitroom = MBUtil.GetScene012WaitRoom();
            if ( waitroom != null && waitroom.m_objChannel.ClickJoinRoom)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eJoinOtherRoom));
                return false;
            }
        }
        
        //챌린지 매칭 중
        if(MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._030_COMPETITION)
        {
            Scene030Competition comp = MBUtil.GetScene030Competition();
            if (comp != null  && comp.IsConnecting)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(data.from_uid, (int)eRejectReason.eChallenge_Matching));
                return false;
            }
        }
        return bIsPossibleProc;
    }

    public static void InGameInvite(MBIngameInviteData data)
    {
        if (data == null)
            return;

        MBFriendInfo friendInfo = null;
        // Normal invites (is_recommend 0) from senders who are not game friends are dropped
        // without any reject message.
        if (data.is_recommend == 0)
        {
            friendInfo = GetFriendInfo(data.from_uid);
            if (friendInfo == null)
            {
                Debug.Log("MBEventQueueIngameInvite::InGameInvite(), friendInfo == null");
                return;     //타유저 이므로 표시하지 않는다.
            }
        }

        // bIsPossibleProc starts true, so IsInvitePossible always runs here.
        bool bIsPossibleProc = true;
        if (bIsPossibleProc == true)
        {
            bIsPossibleProc = IsInvitePossible(data);
        }

        if (bIsPossibleProc == false)
            return;

        if (InGameInvitePopupCheck(data) == true)
            return;

        // Couple invites arriving within 60 seconds of ignoreTime are dropped. Example: ignoring
        // at Time.time 100 drops an invite at 130 (30 < 60) and shows one at 161. A non-positive
        // ignoreTime is forced to 0, which means no ignore window.
        if (data.is_recommend == 1)
        {
            if (ignoreTime <= 0)
            {
                ignoreTime = 0;
            }
            if (ignoreTime > 0 && (Time.time - ignoreTime) < (60))
            {
                //무시한다.
                return;
            }
        }

        //(대기실) 초대 받은거 처리
        if (MBSceneManager.Instance().GetCurrentScene() == MB_SCENE._012_WAIT_ROOM)
        {
            // An invite that reaches this point while in the wait room clears the player's ready
            // state before the popup appears.
            Scene012WaitRoom waitRoom = MBUtil.GetScene012WaitRoom();
            if (waitRoom != null)
            {
                waitRoom.FalseReadyState();
            }
        }

        // is_recommend 0 goes to the normal friend popup; any other value goes to the couple
        // popup.
        if (data.is_recommend == 0)
        {
            InGameInvite_Normal(data);
        }
        else
        {
            InGameInvite_Couple(data);
        }

    }

    /// <summary>
    /// Returns true when the invite has been fully handled because a popup is already open, and
    /// false when the caller should show a new popup.
    /// </summary>
    public static bool InGameInvitePopupCheck(MBIngameInviteData data)
    {
        MBFriendInfo friendInfo = null;
        if (data.is_recommend == 0)
        {
            friendInfo = GetFriendInfo(data.from_uid);
        }

        bool bIsOpenNormalPopup = false;
        bool bIsOpenCouplePopup = true;
        // The couple popup is checked first. If both popups were active, the invite would be
        // handled as if the couple popup were the one open. When neither is open,
        // bIsOpenNormalPopup stays false and the initial true of bIsOpenCouplePopup is never read.
        if (coupleInvitePopup != null && coupleInvitePopup.gameObject.activeInHierarchy == true)
        {
            bIsOpenCouplePopup = true;
            bIsOpenNormalPopup = true;
        }
        else if (invitePopup != null && invitePopup.gameObject.activeInHierarchy == true)
        {
            bIsOpenCouplePopup = false;
            bIsOpenNormalPopup = true;
        }

        if (bIsOpenNormalPopup == true)
        {
            //삼각 초대 방지.
            // 1. 기존에 온 초대자 정보와 같은경우
            //      -> 초대자 시간 초기화. 끝
            // 2.기존에 온 초대자와 다른 경우
            //      -> 큐에 넣는다.
            if (bIsOpenCouplePopup == false)
            {
                //일반친구 초대 중.
                if (invitePlayer != null)
                {
                    // The same sender inviting again only restarts the open popup's expiry timer.
                    // A different sender is queued, keyed by uid, so each sender has at most one
                    // pending entry and the first one received is kept.
                    if (invitePlayer.strUID.CompareTo(data.from_uid) == 0)
                    {
                        invitePopup.ResetExpireTime();
                        return true;
                    }
                    else
                    {
                        if (!inviteQueue.ContainsKey(data.from_uid))
                        {
                            inviteQueue.Add(data.from_uid, data);
                        }
                        return true;
                    }
                }
                else
                {
                    //이상할때 팝업 닫자.
                    Debug.LogError("[Error] Invite Popup have not Info.");
                    // An open normal popup with no recorded invitePlayer is closed, and the
                    // incoming invite is treated as handled.
                    invitePopup.CloseStart();
                    return true;
                }
            }
            else    //커플초대 중.
            {
                // A repeat from the sender shown in the couple popup restarts its timer; other
                // senders are queued like in the normal branch.
                if( coupleInvitePopup.m_inviteData.from_uid == data.from_uid)
                {
                    coupleInvitePopup.ResetExpireTime();
                    return true;
                }
                else
                {
                    if (!inviteQueue.ContainsKey(data.from_uid))
                    {
                        inviteQueue.Add(data.from_uid, data);
                    }
                    return true;
                }
                
            }

        }
        if (data.is_recommend == 0)
        {
            // This runs only when no invite popup is open. It records who the upcoming normal
            // popup is for; InGameInvite_Normal reads invitePlayer without checking it for null,
            // and InGameInvite_NormalS2 rejects the invite when it is null.
            invitePlayer = friendInfo;
        }
        return false;
    }

    /// <summary>
    /// Expects invitePlayer to be set by InGameInvitePopupCheck beforehand.
    /// </summary>
    public static void InGameInvite_Normal(MBIngameInviteData data)
    {
        string strUID = invitePlayer.strUID;
        MBFriendInfo kakaoFriend = LeaderBoardForKakao.GetKakaoFriend(invitePlayer);
        string inviteNickName = kakaoFriend == null ? invitePlayer.strNickname : kakaoFriend.socialInfo.NickName;

        // The room channel is the lower of the inviter's channel (data.lv) and the highest channel
        // the player's total money allows. Example: inviter 5, player max 3 gives 3; inviter 2,
        // player max 3 gives 2. game_mode 1 means speed mode.
        int fromPlayerChannelIndex = data.lv;
        bool bIsSpeedMode = data.game_mode == 1;
        bool bIsMaxOver = false;
        //내채널이 최대채널보다높으면 높은사람꺼로 표시
        int myMaxChannel = MBDesignData.GetChannelFromMoney2(MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money, bIsSpeedMode);

        if (fromPlayerChannelIndex >= myMaxChannel)
            bIsMaxOver = true;

        string desc = inviteNickName + string.Format(MBText.make_room_invite_friend);

        bool bBuyinSuccess = false;
        int nPercent = 100;
        double needMoney = MBDesignData.GetRoomNeedsInitMoney(bIsMaxOver? myMaxChannel : fromPlayerChannelIndex , bIsSpeedMode);

        Debug.Log(string.Format("### 초대한사람 채널:{0} 입장금액:{1} 내소지량:{2} 초대자채널:{3} 내채널:{4}", (bIsMaxOver ? myMaxChannel : fromPlayerChannelIndex) , MBUtil.GetMoneyStringTwoLayer(needMoney) , MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.dGame_Money) , fromPlayerChannelIndex , myMaxChannel));
        // When game money alone is short but game plus safe money covers the entry cost, a buy-in
        // is offered instead. The percentage is 50 if half the total covers it, otherwise 70 if 70
        // % covers it, otherwise 100. Example: total 1000 and need 400 gives 50; need 600 gives
        // 70; need 800 gives 100.
        if (MBUserInfo.Instance.dGame_Money < needMoney)
        {
            double totalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
            Debug.Log(string.Format("### 총 머니:{0}", totalMoney));
            if (totalMoney >= needMoney)
            {
                double hundPercent = totalMoney * 0.5;
                double seventyPercent = totalMoney * 0.7;

                if (hundPercent >= needMoney)
                {
                    nPercent = 50;
                }
                else if (seventyPercent >= needMoney)
                {
                    nPercent = 70;
                }

                // The buy-in message names the inviter, the mode with its channel, and the
                // percentage, and replaces the plain invite text.
                desc = string.Format(MBText.make_room_invite_friend_buy_in, inviteNickName,string.Format("[{0}-{1}]", (bIsSpeedMode ? MBText.start_button_popup_speed : MBText.start_button_popup_origin), (bIsMaxOver ? MBUtil.GetChannelName(myMaxChannel, bIsSpeedMode) : MBUtil.GetChannelName(fromPlayerChannelIndex, bIsSpeedMode))), nPercent);
                bBuyinSuccess = true;
            }
        }

        invitePopup = MBUIStateManager.Instance.PushPopupBasic2BtnYesOrNo(string.Empty, desc);
        invitePopup.m_fCloseTime = 30f;
        invitePopup.m_blnAutoClose = true;

        invitePopup.m_onBtn0 = () =>
        {
            MBGlobal.Instance().IsCompetition = false;

            // invitePlayer is read before it is cleared a few lines below, so the uid is captured
            // first.
            invitePlayerUID = invitePlayer.strUID;

            // Queued normal invites are rejected with eJoinOtherRoom and removed; queued couple
            // invites stay.
            if (inviteQueue.Count > 0)
            {
                List<string> removeList = new List<string>();
                //초대 거부 메세지를 보내야 한다?
                foreach (KeyValuePair<string, MBIngameInviteData> item in inviteQueue)
                {
                    if (item.Value.is_recommend == 0)
                    {
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(item.Value.from_uid, (int)eRejectReason.eJoinOtherRoom));
                        removeList.Add(item.Key);
                    }
                }
                for (int i = 0; i < removeList.Count; i++)
                {
                    inviteQueue.Remove(removeList[i]);
                }
            }
            

            invitePlayer = null;

            // Passing false stores false in the touch flag and turns the main frame's back key off
            // while the join is in progress.
            EnableTouchInInviting(false);

            // With a buy-in, the money-percent request is awaited first. AcceptInviteGame runs
            // whether or not that request succeeds; only success resets m_nKnowBuyIn.
            if (bBuyinSuccess)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncGameMoneyPercent(nPercent, new NetResponse((result) =>
                    {
                        Debug.Log("## BUY-IN, 결과도착.");
                        if (result.isSuccess())
                        {
                            MBUserInfo.Instance.m_nKnowBuyIn = 0;
                        }
                        AcceptInviteGame(data);
                    })));
            }
            else
            {
                AcceptInviteGame(data);
            }
        };
        // Declining sends eNormal, hides the popup and replays one queued invite after
        // NextInvite's delay.
        invitePopup.m_onBtn1 = () =>
        {
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(strUID, (int)eRejectReason.eNormal));

            invitePlayer = null;
            invitePopup.gameObject.SetActive(false);

            MBGlobal.Instance().m_MainFrame.StartCoroutine(NextInvite());
        };

        if (invitePopup.GetComponent<UIPanel>() != null)
        {
            invitePopup.GetComponent<UIPanel>().depth = (int)MBGlobal.eDepthUI._high_1;
        }
    }

    /// <summary>
    /// Uses the same channel and buy-in rules as InGameInvite_Normal, but passes the result to the
    /// couple popup instead of building the text here.
    /// </summary>
    public static void InGameInvite_Couple(MBIngameInviteData data)
    {
        bool bBuyinSuccess = false;
        int nPercent = 100;

        int fromPlayerChannelIndex = data.lv;
        bool bIsSpeedMode = data.game_mode == 1;
        bool bIsMaxOver = false;
        //내채널이 최대채널보다높으면 높은사람꺼로 표시
        int myMaxChannel = MBDesignData.GetChannelFromMoney2(MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money, bIsSpeedMode);

        if (fromPlayerChannelIndex >= myMaxChannel)
            bIsMaxOver = true;

        double needMoney = MBDesignData.GetRoomNeedsInitMoney((bIsMaxOver) ? myMaxChannel :fromPlayerChannelIndex, bIsSpeedMode);
        Debug.Log(string.Format("### 초대한사람 채널:{0} 입장금액:{1} 내소지량:{2} 초대자채널:{3} 내채널:{4}", (bIsMaxOver ? myMaxChannel : fromPlayerChannelIndex), needMoney, MBUserInfo.Instance.dGame_Money, MBUtil.GetChannelName(fromPlayerChannelIndex), MBUtil.GetChannelName(myMaxChannel)));
        if (MBUserInfo.Instance.dGame_Money < needMoney)
        {
            double totalMoney = MBUserInfo.Instance.dGame_Money + MBUserInfo.Instance.dGame_Safe_Money;
            if (totalMoney >= needMoney)
            {
                double hundPercent = totalMoney * 0.5;
                double seventyPercent = totalMoney * 0.7;

                if (hundPercent >= needMoney)
                {
                    nPercent = 50;
                }
                else if (seventyPercent >= needMoney)
                {
                    nPercent = 70;
                }
                bBuyinSuccess = true;
            }
        }

        // The couple popup closes itself automatically; the invite data, buy-in flag and
        // percentage are handed to it for display.
        coupleInvitePopup = MBUIStateManager.Instance.PushPopupCoupleInvite(null);
        coupleInvitePopup.SetData_Response(data, bBuyinSuccess, nPercent);
        coupleInvitePopup.SetAutoClose(true);

        coupleInvitePopup.m_onBtnOK = () =>
        {
            invitePlayerUID = data.from_uid;
            // Accepting reports acceptance of the couple message for the sender's player id before
            // joining.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCoupleInviteMsgRecv(data.sender_kakao_playerid, true, 0));

            // If the popup's one-minute ignore option is ticked, ignoreTime is stamped. When the
            // SNS is connected, the player's couple data is also sent with 0.
            bool ignoreOneMin = false;
			//한번더 터치 몇분동안 초대받지 않기 체크
			if (coupleInvitePopup.isIgnoreOneMin())
			{
                if(Kakao3.IS_SNS_CONNECT)
                {
                    FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance, 0);
                }
				ignoreTime = Time.time;
                ignoreOneMin = true;
			}

            // Queued normal invites are rejected with eJoinOtherRoom. Queued couple invites are
            // dropped without a message, but only when the ignore option was ticked.
            if (inviteQueue.Count > 0)
            {
                List<string> removeList = new List<string>();

                //초대 거부 메세지를 보내야 한다?
                foreach (KeyValuePair<string, MBIngameInviteData> item in inviteQueue)
                {
                    if (item.Value.is_recommend == 0)       //일반 초대
                    {
                        MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncRejectInvite(item.Value.from_uid, (int)eRejectReason.eJoinOtherRoom));
                        removeList.Add(item.Key);
                    }
                    else if(ignoreOneMin) //커플초대
                    {
                        removeList.Add(item.Key);
                    }
                }
                for (int i = 0; i < removeList.Count; i++)
                {
                    inviteQueue.Remove(removeList[i]);
                }
            }
               
            invitePlayer = null;
            EnableTouchInInviting(false);

            if (bBuyinSuccess)
            {
                MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncGameMoneyPercent(nPercent, new NetResponse((result) =>
                    {
                        Debug.Log("## BUY-IN, 결과도착.");
                        if (result.isSuccess())
                        {
                            MBUserInfo.Instance.m_nKnowBuyIn = 0;
                        }
                        AcceptInviteGame(data);
                    })));
            }
            else
            {
                AcceptInviteGame(data);
            }
        };

        //취소 버튼
        coupleInvitePopup.m_onBtnClose = () =>
        {
            // The close button reports the couple message as declined, with false and 1.
            MBGlobal.Instance().m_MainFrame.StartCoroutine(MBNetworkHTTP.Instance().RequestFuncCoupleInviteMsgRecv(data.sender_kakao_playerid, false, 1));
            invitePlayer = null;
            
            bool ignoreOneMin = false;
			//한번더 터치 몇분동안 초대받지 않기 체크
			if (coupleInvitePopup.isIgnoreOneMin())
			{
                if(Kakao3.IS_SNS_CONNECT)
                {
                    FMRecommandCouple.MyDataSettingAndSend(MBUserInfo.Instance,0);
                }
				ignoreTime = Time.time;
                ignoreOneMin = true;
			}

            // With the ignore option ticked, every queued invite of either type is dropped without
            // sending rejects. Otherwise one queued invite is replayed.
            if(ignoreOneMin == true)
            {
                if (inviteQueue.Count > 0)
                {
                    List<string> removeList = new List<string>();
                    foreach (KeyValuePair<string, MBIngameInviteData> item in inviteQueue)
                    {
                        removeList.Add(item.Key);
                    }
                    for (int i = 0; i < removeList.Count; i++)
                    {
                        inviteQueue.Remove(removeList[i]);
                    }

                    inviteQueue.Clear();
                }
            }
            else
            {
                //초대 거부 메세지를 보내야 한다?
                MBGlobal.Instance().m_MainFrame.StartCoroutine(NextInvite());
            }
        };

        if (coupleInvitePopup.GetComponent<UIPanel>() != null)
        {
            coupleInvitePopup.GetComponent<UIPanel>().depth = (int)MBGlobal.eDepthUI._high_1;
        }
    }







    /// <summary>
    /// Stores the given value in bDisableTouchInviting and sets the main frame's back key to the
    /// same value.
    /// </summary>
    public static void EnableTouchInInviting(bool enable)
    {
        bDisableTouchInviting = enable;
        MBGlobal.Instance().m_MainFrame.enableBackKey = enable;
    }

    /// <summary>
    /// True when either the normal or the couple invite popup exists and is active in the
    /// hierarchy.
    /// </summary>
    public static bool IsOpenInvitePopup()
    {
        return (invitePopup != null && invitePopup.gameObject.activeInHierarchy) || (coupleInvitePopup != null && coupleInvitePopup.gameObject.activeInHierarchy);
    }

    //딜레이까지 넣어서 푸시 할 수도 있으니 딜레이 다음에 큐 체크
    public static IEnumerator NextInvite(float delay = 0.5f)
    {
        // The delay lets a popup finish closing before the next queued invite is shown.
        yield return new WaitForSeconds(delay);
        if (inviteQueue.Count > 0)
        {
            // Takes whichever entry the dictionary enumerates first and passes it back through
            // InGameInvite with the full set of checks.
            foreach (KeyValuePair<string, MBIngameInviteData> item in inviteQueue)
            {
                //우선 체크는 하지 않음 
                InGameInvite(item.Value);
                // The entry is removed after InGameInvite returns. The break is required, because
                // continuing a foreach after changing the dictionary throws
                // InvalidOperationException.
                inviteQueue.Remove(item.Key);
                break;
            }
        }
    }

    /// <summary>
    /// Drops every queued invite without sending any reject message.
    /// </summary>
    public static void ClearInviteQueue()
    {
        inviteQueue.Clear();
    }

    //초대 리스트 받을 때만 호출 됨 join과 create room에서 span request를 보내므로
    static Dictionary<string, MBIngameInviteData> inviteQueue = new Dictionary<string, MBIngameInviteData>();
}
