using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// The HTTP call itself and the requests the other parts of the class do not hold. Each request
/// sends {"func":..., "uid":..., "sessionkey":..., "ver":..., "params":{...}} and the server answers
/// {"retcode":..., "retdata":{...}}.
/// </summary>
public partial class MBNetworkHTTP : MonoBehaviour
{
    /// <summary>
    /// Added to the main frame's object, which is kept across scenes.
    /// </summary>
    public static MBNetworkHTTP Instance()
    {
        if (_instance == null)
        {
            _instance = MBGlobal.Instance().m_MainFrame.gameObject.AddComponent<MBNetworkHTTP>();
        }
        return _instance;
    }

    /// <summary>
    /// Writes the header pairs and then the name of the params object, which the caller opens next.
    /// </summary>
    void WriteRequestHeder(JsonWriterWrapper writer, string strFunc)
    {
        writer.WritePair("func", strFunc);
        writer.WritePair("uid", MBUserInfo.Instance.strUID);
        writer.WritePair("sessionkey", MBUserInfo.Instance.strSessionKey);
        writer.WritePair("ver", MBBuildSetting.c_WEBAPIVer);
        writer.WritePropertyName("params");
    }

    /// <summary>
    /// POSTs the body to the game server (Kakao3.SERVER_URL) and fills result from the answer. A
    /// failed connection offers a retry popup unless bNoRetry. A failed retcode shows an error
    /// popup unless bNoErrorPopup or ignoreRetcodes lists it; an expired session restarts the game.
    /// bSystemPopup puts these popups on the system layer; bShowWaiting shows the waiting
    /// indicator, which blocks touch, until the answer is in.
    /// </summary>
    public IEnumerator NetCall(byte[] byteData, NetResponse result, bool bNoRetry = false, bool bNoErrorPopup = false, bool bSystemPopup = false, bool bShowWaiting = false)
    {
        if (bShowWaiting)
        {
            MBGlobal.Instance().m_MainFrame.PushWaiting();
        }

        bool bSend = true;
        while (bSend)
        {
            bSend = false;
            WWW www = new WWW(Kakao3.SERVER_URL, byteData);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                JSONNode answer = JSON.Parse(www.text);
                result.retcode = answer["retcode"].AsInt;
                result.retdata = answer["retdata"];
            }
            else
            {
                Debug.LogError("NetCall : " + www.error);
                result.retcode = (int)MB_NETWORK_HTTP_ERROR.HTTP_ERROR;
                result.retdata = JSON.Parse("{}");

                if (!bNoRetry)
                {
                    // The same body goes out again once the popup is closed.
                    bool bPopup = true;
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.http_http_error, MBText.button_retry, isSystemPopup: bSystemPopup);
                    popup.onClose = () => { bPopup = false; };
                    while (bPopup)
                    {
                        yield return null;
                    }
                    bSend = true;
                }
            }
        }

        if (bShowWaiting)
        {
            MBGlobal.Instance().m_MainFrame.PopWaiting();
        }

        if (result.retcode == (int)MB_NETWORK_HTTP_ERROR.SESSION_EXPIRE)
        {
            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.http_session_error, true);
            popup.m_onBtn0 = () => { MBUtil.RestartGame(); };
        }
        else if (!result.isSuccess() && !bNoErrorPopup
            && (result.ignoreRetcodes == null || Array.IndexOf(result.ignoreRetcodes, result.retcode) < 0))
        {
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_http_error_title, string.Format("{0}({1})", MBText.unknown_error, result.retcode), bSystemPopup);
        }
    }

    /// <summary>
    /// Sends strFunc with the pairs writeParams writes into the params object. On success onSuccess
    /// runs before result.OnDone; the rest of the answer is left to the caller.
    /// </summary>
    IEnumerator CallFunc(string strFunc, NetResponse result, Action<JsonWriterWrapper> writeParams = null, Action<NetResponse> onSuccess = null)
    {
        if (result == null)
        {
            result = new NetResponse();
        }

        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, strFunc);
        writer.WriteObjectStart();
        if (writeParams != null)
        {
            writeParams(writer);
        }
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess() && onSuccess != null)
        {
            onSuccess(result);
        }
        result.OnDone();
    }

    /// <summary>
    /// A response that runs onSuccess or onFail when the request is done.
    /// </summary>
    static NetResponse ResultActions(Action onSuccess, Action onFail)
    {
        return new NetResponse(ret =>
        {
            Action action = ret.isSuccess() ? onSuccess : onFail;
            if (action != null)
            {
                action();
            }
        });
    }

    /// <summary>
    /// Writes list under strName as an array, each item by writeItem; a null list is empty.
    /// </summary>
    static void WriteArray<T>(JsonWriterWrapper writer, string strName, List<T> list, Action<T> writeItem)
    {
        writer.WritePropertyName(strName);
        writer.WriteArrayStart();
        if (list != null)
        {
            list.ForEach(writeItem);
        }
        writer.WriteArrayEnd();
    }

    #region Version, design and configuration

    public IEnumerator RequestFuncAppVersionCheck(VersionResponse result = null)
    {
        if (result == null)
        {
            result = new VersionResponse();
        }
        return CallFunc("FuncAppVersionCheck", result, w => w.WritePair("version", MBBuildSetting.GAME_VERSION), ret =>
        {
            result.m_eNoticeType = (MB_NOTICE_TYPE)result.retdata["notice_type"].AsInt;
            result.m_nAssetBundleVersion = result.retdata["assetbundle_version"].AsInt;
            result.m_downloadLink = result.retdata["download_link"];
            result.m_latest_version = result.retdata["latest_version"];
        });
    }

    /// <summary>
    /// Runs the version check and tells callback whether play can go on: false when the check
    /// fails or an update is forced.
    /// </summary>
    public void VersionCheck(Action<bool> callback)
    {
        VersionResponse result = new VersionResponse();
        result.onDone = ret =>
        {
            callback(result.isSuccess() && result.m_eNoticeType != MB_NOTICE_TYPE.FORCED);
        };
        StartCoroutine(RequestFuncAppVersionCheck(result));
    }

    public IEnumerator RequestFuncCharacterConfig(NetResponse result = null)
    {
        return CallFunc("FuncCharacterConfig", result, null, ret => MBCharacterData.LoadData_characterlist(ret.retdata));
    }

    public IEnumerator RequestFuncDiceConfig(NetResponse result = null)
    {
        return CallFunc("FuncDiceConfig", result, null, ret => MBDiceData.LoadData_dicelist(ret.retdata));
    }

    public IEnumerator RequestFuncCardConfig(NetResponse result)
    {
        return CallFunc("FuncCardConfig", result);
    }

    public IEnumerator RequestFuncDayEvent(NetResponse result = null)
    {
        return CallFunc("FuncDayEvent", result, null, ret => MBDayEvent.SetDataList(ret.retdata));
    }

    public IEnumerator RequestFuncLobbyUiCount(NetResponse result = null)
    {
        return CallFunc("FuncLobbyUiCount", result);
    }

    public IEnumerator RequestFuncCompetitionDesign(NetResponse result)
    {
        return CallFunc("FuncCompetitionDesign", result);
    }

    public IEnumerator RequestFuncWeekTime(NetResponse result = null)
    {
        return CallFunc("FuncWeekTime", result);
    }

    public IEnumerator RequestFuncClientOnlineCheck(int nState, NetResponse result = null)
    {
        return CallFunc("FuncClientOnlineCheck", result, w => w.WritePair("state", nState));
    }

    public IEnumerator RequestFuncUserGameSetting(bool bOpenProfile, bool bAllowSearching, Action onSuccess, Action onFail)
    {
        return CallFunc("FuncUserGameSetting", ResultActions(onSuccess, onFail), w =>
        {
            w.WritePair("pic_onoff", bOpenProfile ? 1 : 0);
            w.WritePair("back_music", bAllowSearching ? 1 : 0);
        });
    }

    public IEnumerator RequestFuncUserDataReset(NetResponse result)
    {
        return CallFunc("FuncUserDataReset", result);
    }

    public IEnumerator RequestFuncCoupon(string strCouponCode, NetResponse result = null)
    {
        return CallFunc("FuncCoupon", result, w => w.WritePair("coupon", strCouponCode));
    }

    #endregion

    #region Login on the main menu

    /// <summary>
    /// Connects the guest account to the SNS account, then logs in to the game server again so it
    /// knows the SNS identity; onSuccess runs when that login succeeds.
    /// </summary>
    public IEnumerator ProcessSNSLoginOnMainMenu(SocialType eSocialType, Action onSuccess)
    {
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        Kakao3.SwitchAccountKakao(() =>
        {
            SNSLoginResponse result = new SNSLoginResponse();
            result.onDone = ret =>
            {
                if (ret.isSuccess() && onSuccess != null)
                {
                    onSuccess();
                }
            };
            StartCoroutine(RequestFuncSNSLogin(null, result));
        });
        yield break;
    }

    #endregion

    #region Missions, achievements, events

    public IEnumerator RequestFuncDailyMissionList(bool bInit, NetResponse result = null)
    {
        return CallFunc("FuncDailyMissionList", result, w => w.WritePair("is_init", bInit ? 1 : 0));
    }

    public IEnumerator RequestFuncWeekMissionList(bool bInit, NetResponse result = null)
    {
        return CallFunc("FuncWeekMissionList", result, w => w.WritePair("is_init", bInit ? 1 : 0));
    }

    public IEnumerator RequestFuncAchieveList(bool bInit, NetResponse result = null)
    {
        return CallFunc("FuncAchieveList", result, w => w.WritePair("is_init", bInit ? 1 : 0));
    }

    public IEnumerator RequestFuncDailyMissionReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncDailyMissionReward", result, w => w.WritePair("mission_id", mission.m_dataId));
    }

    public IEnumerator RequestFuncWeekMissionReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncWeekMissionReward", result, w => w.WritePair("mission_id", mission.m_dataId));
    }

    public IEnumerator RequestFuncAchieveReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncAchieveReward", result, w => w.WritePair("mission_id", mission.m_dataId));
    }

    /// <summary>
    /// Queues a ticker for each achievement the reward answer reports completed
    /// ("achievement_ticker": the mission ids).
    /// </summary>
    public void ParseAchievementTicker(JSONNode json)
    {
        if (json == null)
        {
            return;
        }
        JSONArray listId = json["achievement_ticker"].AsArray;
        if (listId == null)
        {
            return;
        }
        for (int i = 0; i < listId.Count; ++i)
        {
            MBMissionTickerManager.AddTicker(MissionType.Achivement, listId[i].AsInt);
        }
    }

    public IEnumerator RequestDiceMission(NetResponse result = null)
    {
        return CallFunc("FuncDiceMission", result);
    }

    /// <summary>
    /// Starts RequestDiceMission without waiting for it.
    /// </summary>
    public void RequestFuncDiceMission(NetResponse result)
    {
        StartCoroutine(RequestDiceMission(result));
    }

    public IEnumerator RequestFuncFriendMission(NetResponse result)
    {
        return CallFunc("FuncFriendMission", result);
    }

    public IEnumerator RequestFuncFriendMissionReset(NetResponse result)
    {
        return CallFunc("FuncFriendMissionReset", result);
    }

    public IEnumerator RequestFuncFriendMissionReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncFriendMissionReward", result, w => w.WritePair("mission_id", mission.m_dataId));
    }

    /// <summary>
    /// onFailType gets 0 when the friend is registered, 1 when not.
    /// </summary>
    public IEnumerator RequestFuncFriendMissionRegister(SocialUser friend, Action<int> onFailType)
    {
        return CallFunc("FuncFriendMissionRegister", new NetResponse(ret => onFailType(ret.isSuccess() ? 0 : 1)), w => w.WritePair("friend_sns_uid", friend.UserID));
    }

    /// <summary>
    /// As RequestFuncFriendMissionRegister, for the last mission.
    /// </summary>
    public IEnumerator RequestFuncFriendMissionLastRegister(SocialUser friend, Action<int> onFailType)
    {
        return CallFunc("FuncFriendMissionLastRegister", new NetResponse(ret => onFailType(ret.isSuccess() ? 0 : 1)), w => w.WritePair("friend_sns_uid", friend.UserID));
    }

    public IEnumerator RequestFuncInGameTutorialReward(NetResponse result = null)
    {
        return CallFunc("FuncInGameTutorialReward", result);
    }

    public IEnumerator RequestFuncComebackEvent(bool bShowPopup, NetResponse result)
    {
        return CallFunc("FuncComebackEvent", result, w => w.WritePair("is_popup", bShowPopup ? 1 : 0));
    }

    public IEnumerator RequestFuncComebackMsg(List<string> listUid, NetResponse result = null)
    {
        return CallFunc("FuncComebackMsg", result, w => WriteArray(w, "uid_list", listUid, uid => w.Write(uid)));
    }

    public IEnumerator RequestFuncComebackReward(int nEventIdx, int nDay, NetResponse result)
    {
        return CallFunc("FuncComebackReward", result, w =>
        {
            w.WritePair("evt_idx", nEventIdx);
            w.WritePair("evt_type", nDay);
        });
    }

    public IEnumerator RequestFuncStarPointInfo(NetResponse result)
    {
        return CallFunc("FuncStarPointInfo", result);
    }

    public IEnumerator RequestFuncStarPointReward(int nStep, NetResponse result)
    {
        return CallFunc("FuncStarPointReward", result, w => w.WritePair("step", nStep));
    }

    public IEnumerator RequestFuncKaKaoEmotion_V3(string strKakaoPlayerId, NetResponse result = null, Action onOpenPopup = null, Action onClosePopup = null)
    {
        return CallFunc("FuncKaKaoEmotion_V3", result, w => w.WritePair("kakao_playerid", strKakaoPlayerId));
    }

    public IEnumerator RequestFuncOpenLuckyBox(NetResponse result = null)
    {
        return CallFunc("FuncOpenLuckyBox", result);
    }

    /// <summary>
    /// Loads the adventure tables and, when bOpenPopup, opens the adventure popup on them.
    /// </summary>
    public IEnumerator RequestAdventureData(bool bOpenPopup, NetResponse result = null)
    {
        return CallFunc("FuncCharacterAdvtList", result, null, ret =>
        {
            FMAdventureData.InitAdventureData(ret.retdata);
            if (bOpenPopup)
            {
                MBUIStateManager.Instance.PushAdventurePopup(MBUtil.GetScene010UIRoot());
            }
        });
    }

    #endregion

    #region Mail

    public IEnumerator RequestFuncTotalMailCount(NetResponse result = null)
    {
        return CallFunc("FuncTotalMailCount", result);
    }

    public IEnumerator RequestFuncMail(MB_LANGUAGE eLanguage, NetResponse result)
    {
        return CallFunc("FuncMail", result, w => w.WritePair("language", (int)eLanguage));
    }

    public IEnumerator RequestFuncMailForEventQueue(MB_LANGUAGE eLanguage, List<MB_SHOP_TYPE_ITEM> listShopType, NetResponse result, bool bEventQueue)
    {
        return CallFunc("FuncMailForEventQueue", result, w =>
        {
            w.WritePair("language", (int)eLanguage);
            WriteArray(w, "shop_type_list", listShopType, type => w.Write((int)type));
            w.WritePair("is_event_queue", bEventQueue ? 1 : 0);
        });
    }

    public IEnumerator RequestFuncMailReward(MBMailInfo mail, Container<List<MBInfoCard>> bdCards, Container<List<MBInfoCharacterData>> chaCards, Container<List<FMNationSkillServerData>> skills, bool bAll, MailResponse result, FM_MailType eMailType)
    {
        return RequestFuncMailReward(new List<MBMailInfo> { mail }, bdCards, chaCards, skills, bAll, result, eMailType);
    }

    public IEnumerator RequestFuncMailReward(List<MBMailInfo> listMail, Container<List<MBInfoCard>> bdCards, Container<List<MBInfoCharacterData>> chaCards, Container<List<FMNationSkillServerData>> skills, bool bAll, MailResponse result, FM_MailType eMailType)
    {
        return CallFunc("FuncMailReward", result, w =>
        {
            WriteArray(w, "mail_id_list", listMail, mail => w.Write(mail.mailID));
            w.WritePair("is_all", bAll ? 1 : 0);
            w.WritePair("mail_type", (int)eMailType);
        });
    }

    public IEnumerator RequestFuncMailDelete(string strMailId, FM_MailType eMailType, NetResponse result = null)
    {
        return CallFunc("FuncMailDelete", result, w =>
        {
            w.WritePair("mail_id", strMailId);
            w.WritePair("mail_type", (int)eMailType);
        });
    }

    public IEnumerator RequestFuncMessage(NetResponse result)
    {
        return CallFunc("FuncMessage", result);
    }

    #endregion

    #region Friends

    public IEnumerator RequestFuncFriendsListWorld(MBRankingWorld.eDataType eDataType = 0, NetResponse result = null)
    {
        return CallFunc("FuncFriendsListWorld", result, w => w.WritePair("data_type", (int)eDataType));
    }

    public IEnumerator RequestFuncFriendAction(string strUid, FRIEND_ACTION_TYPE eAction, Container<int> exceed, NetResponse result)
    {
        return CallFunc("FuncFriendAction", result, w =>
        {
            w.WritePair("friend_uid", strUid);
            w.WritePair("action", eAction.strcode);
        });
    }

    public IEnumerator RequestFuncFriendRecommend(NetResponse result)
    {
        return CallFunc("FuncFriendRecommend", result);
    }

    public IEnumerator RequestFuncFriendRequestList(int nPage, int nCount, NetResponse result)
    {
        return CallFunc("FuncFriendRequestList", result, w =>
        {
            w.WritePair("page", nPage);
            w.WritePair("count", nCount);
        });
    }

    public IEnumerator RequestFuncFriendSearch(string strNickname, Container<MBFriendInfo> friend, NetResponse result)
    {
        return CallFunc("FuncFriendSearch", result, w => w.WritePair("nickname", strNickname));
    }

    public IEnumerator RequestFuncFriendUserInfoInMenu(MBFriendInfo user, Popup_UserInfo popup, NetResponse result, bool bMe, bool bFriendRanking, bool bOpen = false)
    {
        return CallFunc("FuncFriendUserInfoInMenu", result, w => w.WritePair("friend_uid", user.strUID));
    }

    public IEnumerator RequestFuncOverTake(MBFriendInfo infoUp, MBFriendInfo infoDown, NetResponse result)
    {
        return CallFunc("FuncOverTake", result, w =>
        {
            w.WritePair("up_uid", infoUp.strUID);
            w.WritePair("down_uid", infoDown.strUID);
        });
    }

    public IEnumerator RequestFuncSNSFriendInviteInfo(NetResponse result)
    {
        return CallFunc("FuncSNSFriendInviteInfo", result);
    }

    /// <summary>
    /// Refreshes the SNS friends (RequestFuncSNSFriend) before an invite from a wait room.
    /// </summary>
    public IEnumerator RequestFuncSNSFriendAtWaitRoom(Action onSuccess, Action onFail = null)
    {
        return RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, ResultActions(onSuccess, onFail));
    }

    public IEnumerator RequestFuncInGameInviteCheck(List<SocialUser> appFriends, List<SocialUser> socialUsers, NetResponse result = null)
    {
        return CallFunc("FuncInGameInviteCheck", result, w =>
        {
            WriteArray(w, "app_friends", appFriends, user => w.Write(user.UserID));
            WriteArray(w, "sns_friends", socialUsers, user => w.Write(user.UserID));
        });
    }

    public IEnumerator RequestFuncRejectInvite(string strUid, int nReason, NetResponse result = null)
    {
        return CallFunc("FuncRejectInvite", result, w =>
        {
            w.WritePair("from_uid", strUid);
            w.WritePair("reason", nReason);
        });
    }

    public IEnumerator RequestFuncCoupleInviteMsgSend(int nRoomIdx, int nRoomLevel, int nRoomMaxPlayer, int nRoomType, FMRecommandCoupleInfo sender, FMRecommandCoupleInfo receiver, string strMessage, bool bSpeed, NetResponse result)
    {
        return CallFunc("FuncCoupleInviteMsgSend", result, w =>
        {
            w.WritePair("room_idx", nRoomIdx);
            w.WritePair("room_level", nRoomLevel);
            w.WritePair("room_max_player", nRoomMaxPlayer);
            w.WritePair("room_type", nRoomType);
            w.WritePair("sender_kakao_playerid", sender.kakao_playerId);
            w.WritePair("receiver_uid", receiver.uid);
            w.WritePair("receiver_kakao_playerid", receiver.kakao_playerId);
            w.WritePair("message", strMessage);
            w.WritePair("is_speed", bSpeed ? 1 : 0);
        });
    }

    public IEnumerator RequestFuncCoupleInviteMsgRecv(string strSenderKakaoPlayerId, bool bAccept, int nType, NetResponse result = null)
    {
        return CallFunc("FuncCoupleInviteMsgRecv", result, w =>
        {
            w.WritePair("sender_kakao_playerid", strSenderKakaoPlayerId);
            w.WritePair("accept", bAccept ? 1 : 0);
            w.WritePair("type", nType);
        });
    }

    public IEnumerator RequestFuncChatReport(string strReporter, string strCriminalUid, string strCriminalName, string strHistory, FMPopupBlock.FM_ReportBtnType eReportType, string strText, NetResponse result = null)
    {
        return CallFunc("FuncChatReport", result, w =>
        {
            w.WritePair("reporter", strReporter);
            w.WritePair("criminal_uid", strCriminalUid);
            w.WritePair("criminal_name", strCriminalName);
            w.WritePair("history", strHistory);
            w.WritePair("report_type", (int)eReportType);
            w.WritePair("text", strText);
        });
    }

    #endregion

    #region Rooms

    public IEnumerator RequestFuncRoomServerInfo(MB_TYPE_PLAY ePlayType, Scene011MakeRoom.TYPE_PLAYER ePlayer, MB_TYPE_CHANNEL eChannel, NetResponse result)
    {
        return CallFunc("FuncRoomServerInfo", result, w =>
        {
            w.WritePair("play_type", (int)ePlayType);
            w.WritePair("player", (int)ePlayer);
            w.WritePair("channel", (int)eChannel);
        });
    }

    public IEnumerator RequestFuncRoomServerInfoS2(NetResponse result)
    {
        return CallFunc("FuncRoomServerInfoS2", result);
    }

    public IEnumerator RequestFuncChannelGoodsBuy(int nGameType, int nChannelType, NetResponse result)
    {
        return CallFunc("FuncChannelGoodsBuy", result, w =>
        {
            w.WritePair("game_type", nGameType);
            w.WritePair("channel_type", nChannelType);
        });
    }

    #endregion

    #region Shop

    public IEnumerator RequestFuncInAppTry(int nItemId, string strUserId, NetResponse result)
    {
        return CallFunc("FuncInAppTry", result, w =>
        {
            w.WritePair("item_id", nItemId);
            w.WritePair("present_uid", strUserId);
        });
    }

    public IEnumerator RequestFuncMonthlyAmountBouns(int nItemId, NetResponse result)
    {
        return CallFunc("FuncMonthlyAmountBouns", result, w => w.WritePair("item_id", nItemId));
    }

    #endregion

    #region Building cards

    public IEnumerator RequestFuncSaveDeck(List<MBInfoCard> listCard, NetResponse result)
    {
        return CallFunc("FuncSaveDeck", result, w => WriteArray(w, "deck", listCard, card => w.Write(card.m_i64InvenId)));
    }

    public IEnumerator RequestFuncBDAutoDeck(NetResponse result)
    {
        return CallFunc("FuncBDAutoDeck", result);
    }

    public IEnumerator RequestFuncBDOnOffDeck(int nOnInvenId, int nOffInvenId, NetResponse result)
    {
        return CallFunc("FuncBDOnOffDeck", result, w =>
        {
            w.WritePair("on_bd_idx", nOnInvenId);
            w.WritePair("off_bd_idx", nOffInvenId);
        });
    }

    public IEnumerator RequestFuncBDCollectionReward(MBInfoCardCollection collection, NetResponse result)
    {
        return CallFunc("FuncBDCollectionReward", result, w => w.WritePair("collection_id", collection.GetData().m_nDataId));
    }

    public IEnumerator RequestFuncCardMix(int nMainInvenId, int nMaterialInvenId, NetResponse result)
    {
        return CallFunc("FuncCardMix", result, w =>
        {
            w.WritePair("main_inven_id", nMainInvenId);
            w.WritePair("material_inven_id", nMaterialInvenId);
        });
    }

    public IEnumerator RequestFuncCardSell(MBInfoCard card, NetResponse result)
    {
        return RequestFuncCardSell(new List<MBInfoCard> { card }, result);
    }

    public IEnumerator RequestFuncCardSell(List<MBInfoCard> listCard, NetResponse result)
    {
        return CallFunc("FuncCardSell", result, w => WriteArray(w, "sell_list", listCard, card => w.Write(card.m_i64InvenId)));
    }

    public IEnumerator RequestFuncCardSkillReset(MBInfoCard card, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, MB_CARD_SKILL_RESET_TYPE eResetType, NetResponse result)
    {
        return CallFunc("FuncCardSkillReset", result, w =>
        {
            w.WritePair("inven_id", card.m_i64InvenId);
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            w.WritePair("reset_type", (int)eResetType);
        });
    }

    #endregion

    #region Characters

    public IEnumerator RequestFuncCharacterInven(NetResponse result = null, int nListType = 1)
    {
        return CallFunc("FuncCharacterInven", result, w => w.WritePair("list_type", nListType));
    }

    public IEnumerator RequestFuncSaveCharacterDeck(NetResponse result)
    {
        return CallFunc("FuncSaveCharacterDeck", result, w => w.WritePair("inven_id", MBUserInfo.Instance.usingCharacter.m_i64InvenId));
    }

    public IEnumerator RequestFuncCharacterLevelUp(MBInfoCharacterData main, List<MBInfoCharacterData> listSub, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, List<MBFriendInfo> listFriend = null, NetResponse result = null)
    {
        return CallFunc("FuncCharacterLevelUp", result, w =>
        {
            w.WritePair("inven_id", main.m_i64InvenId);
            WriteArray(w, "material_list", listSub, character => w.Write(character.m_i64InvenId));
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            WriteArray(w, "friend_uid_list", listFriend, friend => w.Write(friend.strUID));
        });
    }

    /// <summary>
    /// listCharacter holds the main character first, then the materials.
    /// </summary>
    public IEnumerator RequestFuncCharacterGradeUp(List<MBInfoCharacterData> listCharacter, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, List<MBFriendInfo> listFriend, NetResponse result)
    {
        return CallFunc("FuncCharacterGradeUp", result, w =>
        {
            WriteArray(w, "character_list", listCharacter, character => w.Write(character.m_i64InvenId));
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            WriteArray(w, "friend_uid_list", listFriend, friend => w.Write(friend.strUID));
        });
    }

    public IEnumerator RequestFuncCharacterIsMaterialLock(long lInvenId, int nLock, Action onSuccess, Action onFail)
    {
        return CallFunc("FuncCharacterIsMaterialLock", ResultActions(onSuccess, onFail), w =>
        {
            w.WritePair("inven_id", lInvenId);
            w.WritePair("is_lock", nLock);
        });
    }

    public IEnumerator RequestFuncCharacterSell(List<MBInfoCharacterData> listCharacter, NetResponse result)
    {
        return CallFunc("FuncCharacterSell", result, w => WriteArray(w, "sell_list", listCharacter, character => w.Write(character.m_i64InvenId)));
    }

    #endregion

    #region Dice

    /// <summary>
    /// onDone, when given, runs after result.onDone.
    /// </summary>
    public IEnumerator RequestFuncDiceInven(bool bSetupIssueList, Action onDone, NetResponse result)
    {
        yield return StartCoroutine(CallFunc("FuncDiceInven", result, w => w.WritePair("setup_issue_list", bSetupIssueList ? 1 : 0)));
        if (onDone != null)
        {
            onDone();
        }
    }

    public IEnumerator RequestFuncDiceOpen(int nDiceId, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, NetResponse result)
    {
        return CallFunc("FuncDiceOpen", result, w =>
        {
            w.WritePair("dice_id", nDiceId);
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
        });
    }

    public IEnumerator RequestFuncDiceLevelUp(MBInfoDiceData dice, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, List<MBFriendInfo> listFriend, NetResponse result)
    {
        return CallFunc("FuncDiceLevelUp", result, w =>
        {
            w.WritePair("inven_id", dice.m_i64InvenId);
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            WriteArray(w, "friend_uid_list", listFriend, friend => w.Write(friend.strUID));
        });
    }

    public IEnumerator RequestFuncDiceSell(long lInvenId, NetResponse result)
    {
        return CallFunc("FuncDiceSell", result, w => w.WritePair("inven_id", lInvenId));
    }

    /// <summary>
    /// onSuccess gets the inventory id of the dice now in use.
    /// </summary>
    public IEnumerator RequestFuncSaveDiceDeck(long lInvenId, long lOldInvenId, Action<long> onSuccess, NetResponse result = null)
    {
        return CallFunc("FuncSaveDiceDeck", result, w =>
        {
            w.WritePair("inven_id", lInvenId);
            w.WritePair("old_inven_id", lOldInvenId);
        }, ret =>
        {
            if (onSuccess != null)
            {
                onSuccess(lInvenId);
            }
        });
    }

    #endregion
}
