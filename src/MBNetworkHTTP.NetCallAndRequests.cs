/*
 * Sends the game's HTTP requests and applies their answers to the shared client state. Each
 * Request method builds its body through CallFunc. CallFunc writes the func header, lets a lambda
 * fill params, and runs NetCall to post the body and parse retcode and retdata into a NetResponse;
 * it then calls an apply step on success and result.OnDone in every case. The apply steps replace
 * lists in MBUserInfo, SocialExtension, MBDesignData and other shared objects, so screens see new
 * data by the time OnDone runs. Most Request methods only return CallFunc's enumerator, so nothing
 * is sent until the caller runs it with StartCoroutine, while code before the return runs at once.
 */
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
        // Made on first use and reused afterwards; the main frame's object must exist by then.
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
        // The outer object must already be open. CallFunc opens it before calling this and opens
        // params right after.
        writer.WritePair("func", strFunc);
        writer.WritePair("uid", MBUserInfo.Instance.strUID);
        writer.WritePair("sessionkey", MBUserInfo.Instance.strSessionKey);
        writer.WritePair("ver", MBBuildSetting.c_WEBAPIVer);
        // A FuncWeekTime request ends up as
        // {"func":"FuncWeekTime","uid":...,"sessionkey":...,"ver":...,"params":{}}.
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
        // Pushed once here and popped once after the send loop, so the indicator stays up through
        // any retry popups.
        if (bShowWaiting)
        {
            MBGlobal.Instance().m_MainFrame.PushWaiting();
        }

        // bSend is cleared at the top of each pass and only the retry path sets it again, so a
        // received answer or a refused retry ends the loop.
        bool bSend = true;
        while (bSend)
        {
            bSend = false;
            // WWW with a byte body sends a POST, and the same byteData goes out on every retry.
            WWW www = new WWW(Kakao3.SERVER_URL, byteData);
            yield return www;

            if (string.IsNullOrEmpty(www.error))
            {
                // A reply that arrives carries its own retcode; isSuccess decides later whether
                // that counts as success.
                JSONNode answer = JSON.Parse(www.text);
                result.retcode = answer["retcode"].AsInt;
                result.retdata = answer["retdata"];
            }
            else
            {
                Debug.LogError("NetCall : " + www.error);
                // A failed connection becomes an HTTP_ERROR retcode with an empty object as
                // retdata, so apply steps and callers still read keys from a non-null node.
                result.retcode = (int)MB_NETWORK_HTTP_ERROR.HTTP_ERROR;
                result.retdata = JSON.Parse("{}");

                // With bNoRetry the loop ends here, and the HTTP_ERROR result falls through to the
                // error popup below unless bNoErrorPopup is set.
                if (!bNoRetry)
                {
                    // The same body goes out again once the popup is closed.
                    bool bPopup = true;
                    MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1Btn(MBText.http_http_error_title, MBText.http_http_error, MBText.button_retry, isSystemPopup: bSystemPopup);
                    popup.onClose = () => { bPopup = false; };
                    // Polls once per frame until the popup's onClose runs. Each failure brings a
                    // new popup, so the loop lasts as long as the connection keeps failing.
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

        // An expired session gets its own popup whatever bNoErrorPopup or ignoreRetcodes say, and
        // its button restarts the game.
        if (result.retcode == (int)MB_NETWORK_HTTP_ERROR.SESSION_EXPIRE)
        {
            MBBasicBtn1Popup popup = MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_session_error_title, MBText.http_session_error, true);
            popup.m_onBtn0 = () => { MBUtil.RestartGame(); };
        }
        else if (!result.isSuccess() && !bNoErrorPopup
            && (result.ignoreRetcodes == null || Array.IndexOf(result.ignoreRetcodes, result.retcode) < 0))
        {
            // Array.IndexOf gives -1 for a retcode that is not listed, so with ignoreRetcodes set
            // to {CONDITION_FAIL} that code shows nothing while other failures still do. The
            // message is the unknown-error text followed by the retcode in parentheses.
            MBUIStateManager.Instance.PushPopupBasic1BtnOk(MBText.http_http_error_title, string.Format("{0}({1})", MBText.unknown_error, result.retcode), bSystemPopup);
        }
    }

    /// <summary>
    /// Sends strFunc with the pairs writeParams writes into the params object. On success onSuccess
    /// runs before result.OnDone; the rest of the answer is left to the caller.
    /// </summary>
    IEnumerator CallFunc(string strFunc, NetResponse result, Action<JsonWriterWrapper> writeParams = null, Action<NetResponse> onSuccess = null)
    {
        // Runs on the coroutine's first step. A caller that passed null cannot read this response,
        // but onSuccess and OnDone still receive it.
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
            // The lambda writes pairs or arrays straight into the params object; a null lambda
            // leaves "params":{}.
            writeParams(writer);
        }
        // The first end closes params and the second closes the request.
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();

        // NetCall runs with its defaults here: retries on, error popups on and no waiting
        // indicator.
        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        // The apply step runs only on success and before OnDone, so OnDone handlers already see
        // the updated state.
        if (result.isSuccess() && onSuccess != null)
        {
            onSuccess(result);
        }
        // Runs for success and failure alike.
        result.OnDone();
    }

    /// <summary>
    /// A response that runs onSuccess or onFail when the request is done.
    /// </summary>
    static NetResponse ResultActions(Action onSuccess, Action onFail)
    {
        // Either action may be null; only the one that matches the outcome runs.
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
        // A null list still writes the name with [], so the key is always in the request.
        if (list != null)
        {
            // writeItem writes each element itself. An element that is an object opens and closes
            // it there, as the deck entries in RequestFuncSaveDeck do.
            list.ForEach(writeItem);
        }
        writer.WriteArrayEnd();
    }

    #region Version, design and configuration

    public IEnumerator RequestFuncAppVersionCheck(VersionResponse result = null)
    {
        // This response is made when the method is called, not when the coroutine runs, and the
        // lambda below fills this same object, which is the ret it receives.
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
            // The image notices shown on entering their scene (MBEventQueue.EventQueueNoticeEvent).
            foreach (JSONNode node in result.retdata["notice_list"].AsArray)
            {
                // Each notice copies its fields from the node, with the int fields cast unchecked
                // to MB_NOTICE_SHOW_TYPE and MB_SCENE_SERVER.
                result.m_notices.Add(new MBNoticeInfo { id = node["id"], type = (MB_NOTICE_SHOW_TYPE)node["type"].AsInt, imageUrl = node["img_url"],
                    url = node["url"], timelimit = node["time_limit"].AsLong, showScene = (MB_SCENE_SERVER)node["show_scene"].AsInt,
                    linkAction = node["link_action"].AsInt, sceneLink = (MB_SCENE_SERVER)node["scene_link"].AsInt, openType = node["open_type"].AsInt });
            }
        });
    }

    /// <summary>
    /// Runs the version check and tells callback whether play can go on: false when the check
    /// fails or an update is forced.
    /// </summary>
    public void VersionCheck(Action<bool> callback)
    {
        VersionResponse result = new VersionResponse();
        // callback must not be null; it is called once when the request ends, whether or not it
        // succeeded.
        result.onDone = ret =>
        {
            // A failed call or a FORCED notice gives false; any other notice type gives true when
            // the call succeeded.
            callback(result.isSuccess() && result.m_eNoticeType != MB_NOTICE_TYPE.FORCED);
        };
        StartCoroutine(RequestFuncAppVersionCheck(result));
    }

    public IEnumerator RequestFuncCharacterConfig(NetResponse result = null)
    {
        // This request and the dice one below hand the whole retdata to their table loaders and
        // keep nothing here.
        return CallFunc("FuncCharacterConfig", result, null, ret => MBCharacterData.LoadData_characterlist(ret.retdata));
    }

    public IEnumerator RequestFuncDiceConfig(NetResponse result = null)
    {
        return CallFunc("FuncDiceConfig", result, null, ret => MBDiceData.LoadData_dicelist(ret.retdata));
    }

    public IEnumerator RequestFuncCardConfig(NetResponse result)
    {
        return CallFunc("FuncCardConfig", result, null, ret =>
        {
            // Which building cards are open; the card table (MBCard.LoadData) reads it next.
            MBCard.s_dicIsOpen.Clear();
            // The map was cleared just above, so an id this answer no longer lists stays closed;
            // only is_open 1 opens a card.
            foreach (JSONNode node in ret.retdata["card_config"].AsArray)
            {
                MBCard.SetCardOpen(node["id"].AsInt, node["is_open"].AsInt == 1);
            }
        });
    }

    public IEnumerator RequestFuncDayEvent(NetResponse result = null)
    {
        return CallFunc("FuncDayEvent", result, null, ret =>
        {
            // Two stores are filled from the same answer: MBDayEvent takes all of retdata, and
            // FMDayEvent takes one entry per item of "event".
            MBDayEvent.SetDataList(ret.retdata);
            // The same list keyed by the shop and play event types (FMDayEvent.DAY_EVENT_TYPE).
            JSONArray list = ret.retdata["event"].AsArray;
            // is_avaible 1 means available, and the start and end dates are read as doubles.
            for (int i = 0; i < list.Count; i++)
                FMDayEvent.AddDayEvent(new FMDayEvent(list[i]["id"].AsInt, list[i]["unit_type"].AsInt, list[i]["value"].AsInt, list[i]["is_avaible"].AsInt == 1,
                    list[i]["start_date"].AsDouble, list[i]["end_date"].AsDouble));
        });
    }

    public IEnumerator RequestFuncLobbyUiCount(NetResponse result = null)
    {
        // Nothing is parsed here; the caller reads result.retdata after the coroutine ends.
        return CallFunc("FuncLobbyUiCount", result);
    }

    public IEnumerator RequestFuncCompetitionDesign(NetResponse result)
    {
        return CallFunc("FuncCompetitionDesign", result, null, ret => MBDesignData.m_CompetitionDesign.SetData(ret.retdata));
    }

    public IEnumerator RequestFuncWeekTime(NetResponse result = null)
    {
        // The end of this ranking week: the main menu counts down to it.
        return CallFunc("FuncWeekTime", result, null, ret => MBGlobal.Instance().rankResetTime = ret.retdata["week_end_time"].AsLong);
    }

    public IEnumerator RequestFuncClientOnlineCheck(int nState, NetResponse result = null)
    {
        // nState is sent as an int under "state".
        return CallFunc("FuncClientOnlineCheck", result, w => w.WritePair("state", nState));
    }

    public IEnumerator RequestFuncUserGameSetting(bool bOpenProfile, bool bAllowSearching, Action onSuccess, Action onFail)
    {
        return CallFunc("FuncUserGameSetting", ResultActions(onSuccess, onFail), w =>
        {
            // The wire names differ from the parameter names: bOpenProfile is sent as pic_onoff
            // and bAllowSearching as back_music, each as 1 or 0.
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
        return CallFunc("FuncCoupon", result, w => w.WritePair("coupon", strCouponCode), ret =>
        {
            // A used or unknown code answers is_reward 0; the rewards of a good one go to the mail box.
            CouponResponse coupon = ret as CouponResponse;
            // Only a CouponResponse is filled; a plain NetResponse leaves the answer unread.
            if (coupon == null)
            {
                return;
            }
            coupon.isReward = ret.retdata["is_reward"].AsInt == 1;
            coupon.counponCode = strCouponCode;
            // The reward list is filled whatever is_reward says, but only a rewarded code goes to
            // consumeCouponList.
            foreach (JSONNode node in ret.retdata["reward"].AsArray)
            {
                coupon.listRewardInfo.Add(MBRewardInfo.Create(node));
            }
            if (coupon.isReward)
            {
                MBUserInfo.Instance.consumeCouponList.Add(strCouponCode);
            }
        });
    }

    #endregion

    #region Login on the main menu

    /// <summary>
    /// Connects the guest account to the SNS account, then logs in to the game server again so it
    /// knows the SNS identity; onSuccess runs when that login succeeds.
    /// </summary>
    public IEnumerator ProcessSNSLoginOnMainMenu(SocialType eSocialType, Action onSuccess)
    {
        // The method ends at once with yield break. The login happens later, inside the account
        // switch's callback, as its own coroutine on this component.
        MBGlobal.Instance().m_MainFrame.PushWaiting();
        Kakao3.SwitchAccountKakao(() =>
        {
            SNSLoginResponse result = new SNSLoginResponse();
            result.onDone = ret =>
            {
                // On failure nothing more happens here; any error popup comes from NetCall.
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
        // bInit is sent as is_init 1 or 0. The three mission lists share LoadMissionList, each
        // with its own list, factory and badge counter.
        return CallFunc("FuncDailyMissionList", result, w => w.WritePair("is_init", bInit ? 1 : 0),
            ret => LoadMissionList(ret, MBUserInfo.Instance.listDailyMission, node => new MBInfoDailyMission(node), MBUserInfo.Instance.iRewardCountDaily));
    }

    public IEnumerator RequestFuncWeekMissionList(bool bInit, NetResponse result = null)
    {
        return CallFunc("FuncWeekMissionList", result, w => w.WritePair("is_init", bInit ? 1 : 0),
            ret => LoadMissionList(ret, MBUserInfo.Instance.listWeeklyMission, node => new MBInfoWeeklyMission(node), MBUserInfo.Instance.iRewardCountWeeklyMission));
    }

    public IEnumerator RequestFuncAchieveList(bool bInit, NetResponse result = null)
    {
        return CallFunc("FuncAchieveList", result, w => w.WritePair("is_init", bInit ? 1 : 0),
            ret => LoadMissionList(ret, MBUserInfo.Instance.listAchievement, node => new MBInfoAchievement(node), MBUserInfo.Instance.iRewardCountAchievement));
    }

    /// <summary>
    /// The answer's "mission_list" replaces list; count gets the number of missions done and not
    /// yet rewarded (the mission badges).
    /// </summary>
    static void LoadMissionList<T>(NetResponse ret, List<T> list, Func<JSONNode, T> create, MBInt count) where T : MBInfoMission
    {
        // The list is emptied first, so missions missing from the answer disappear.
        list.Clear();
        foreach (JSONNode node in ret.retdata["mission_list"].AsArray)
        {
            list.Add(create(node));
        }
        // With five missions, three of them complete and one of those rewarded, the badge becomes
        // 2. count is the caller's MBInt object, so the value lands in MBUserInfo.
        count.Val = list.FindAll(mission => mission.IsComplete && !mission.m_isRewarded).Count;
    }

    /// <summary>
    /// A reward the answer grants ("result.success" 1) marks the mission rewarded and is added to
    /// the player's goods.
    /// </summary>
    static void ApplyMissionReward(MBInfoMission mission, NetResponse ret, MBInt count)
    {
        // Any other value, a missing result included, leaves the mission, badge and goods
        // untouched even though the call itself succeeded.
        if (ret.retdata["result"]["success"].AsInt != 1)
        {
            return;
        }
        mission.m_isRewarded = true;
        // Lowered by one but never below 0, so a badge already at 0 stays at 0.
        count.Val = Math.Max(0, count.Val - 1);
        MBRewardInfo.RewardArray(ret.retdata["reward"].AsArray);
    }

    public IEnumerator RequestFuncDailyMissionReward(MBInfoMission mission, NetResponse result)
    {
        // The three reward requests differ only in their func name and badge counter.
        return CallFunc("FuncDailyMissionReward", result, w => w.WritePair("mission_id", mission.m_dataId), ret => ApplyMissionReward(mission, ret, MBUserInfo.Instance.iRewardCountDaily));
    }

    public IEnumerator RequestFuncWeekMissionReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncWeekMissionReward", result, w => w.WritePair("mission_id", mission.m_dataId), ret => ApplyMissionReward(mission, ret, MBUserInfo.Instance.iRewardCountWeeklyMission));
    }

    public IEnumerator RequestFuncAchieveReward(MBInfoMission mission, NetResponse result)
    {
        return CallFunc("FuncAchieveReward", result, w => w.WritePair("mission_id", mission.m_dataId), ret => ApplyMissionReward(mission, ret, MBUserInfo.Instance.iRewardCountAchievement));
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
        // A missing key gives a null array here, so an answer without tickers adds none.
        JSONArray listId = json["achievement_ticker"].AsArray;
        if (listId == null)
        {
            return;
        }
        for (int i = 0; i < listId.Count; ++i)
        {
            // Adds one ticker per listed id, repeated ids included.
            MBMissionTickerManager.AddTicker(MissionType.Achivement, listId[i].AsInt);
        }
    }

    public IEnumerator RequestDiceMission(NetResponse result = null)
    {
        return CallFunc("FuncDiceMission", result, null, ret =>
        {
            // The first answer only records the missions; later ones announce the newly done.
            MBGlobal.Instance().CompareDiceMissionList(ret.retdata["mission_list"].AsArray, null);
            MBUserInfo.Instance.alreadyMissionCheck = true;
        });
    }

    /// <summary>
    /// Starts RequestDiceMission without waiting for it.
    /// </summary>
    public void RequestFuncDiceMission(NetResponse result)
    {
        // The caller cannot wait for the started coroutine and learns the outcome only through
        // result.
        StartCoroutine(RequestDiceMission(result));
    }

    public IEnumerator RequestFuncFriendMission(NetResponse result)
    {
        return CallFunc("FuncFriendMission", result, null, ret =>
        {
            // The missions run with one friend ("friend"); without one there is no mission friend.
            MBUserInfo user = MBUserInfo.Instance;
            // The friend mission list is rebuilt from scratch on every successful answer.
            user.listFriendMission.Clear();
            foreach (JSONNode node in ret.retdata["mission_list"].AsArray)
            {
                MBInfoFriendMission mission = new MBInfoFriendMission(node["id"].AsInt, node["step"].AsInt, node["count"].AsInt);
                mission.endtime = node["end_time"].AsLong;
                user.listFriendMission.Add(mission);
            }
            JSONNode friend = ret.retdata["friend"];
            // Only uid, nickname and profile_url are copied into the friend record.
            user.missionFriend = friend == null ? null : new MBFriendInfo { strUID = friend["uid"], strNickname = friend["nickname"], strProfileUrl = friend["profile_url"] };
        });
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
        // A NetResponse is made here around onFailType, which must not be null. No caller response
        // is involved, so the answer body is not kept.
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

    /// <summary>
    /// The dormant friends' wake-up of the lucky box event. Without uids it asks for the event (the
    /// lobby's lucky box icon): its dates, counts and dormant friends (uid_list) fill SocialExtension
    /// and the lucky box popup opens. With uids it wakes those friends: the uids the server took
    /// (uid_list) go to ComebackFriendKs_succeeded_uid and to the open lucky box popup's friend list.
    /// </summary>
    public IEnumerator RequestFuncComebackMsg(List<string> listUid, NetResponse result = null)
    {
        // listUid also picks the mode. A null list writes "uid_list":[] and asks ApplyComebackMsg
        // to load the event info; a list sends those uids and applies the wake-up result.
        return CallFunc("FuncComebackMsg", result, w => WriteArray(w, "uid_list", listUid, uid => w.Write(uid)), ret => ApplyComebackMsg(listUid == null, ret.retdata));
    }

    static void ApplyComebackMsg(bool bEventInfo, JSONNode data)
    {
        SocialExtension social = SocialExtension.Instance;
        // The uids are copied out as strings; a missing uid_list has a Count of 0 and gives an
        // empty list.
        List<string> listUid = new List<string>();
        for (int i = 0; i < data["uid_list"].Count; i++)
        {
            listUid.Add(data["uid_list"][i]);
        }

        string path = string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH);
        // The popup is found by its resource path and is null when it is not loaded, which both
        // modes allow.
        FMLuckyBoxEventPopup popup = MBUIStateManager.Instance.GetLoadedPopup(path) as FMLuckyBoxEventPopup;
        if (!bEventInfo)
        {
            // The list is replaced, not merged, so it holds only the uids from this answer.
            SocialExtension.ComebackFriendKs_succeeded_uid.Clear();
            SocialExtension.ComebackFriendKs_succeeded_uid.AddRange(listUid);
            if (popup != null)
            {
                // The popup receives the uids the server took and the answer's box count.
                popup.FriendList.SendKakaoMessage(listUid, data["box_cnt"].AsInt);
            }
            return;
        }

        // Epoch values become DateTime values and then local time.
        social.LuckyBoxStartDate = MBUtil.ToDateTimeFromEpoch(data["start_time"].AsLong).ToLocalTime();
        social.LuckyBoxEndDate = MBUtil.ToDateTimeFromEpoch(data["end_time"].AsLong).ToLocalTime();
        social.LuckyBoxKeyCount = data["key_cnt"].AsInt;
        social.LuckyBoxCount = data["box_cnt"].AsInt;
        social.RewardKeyPerFriend = data["reward_key_per_friend"].AsInt;
        social.RewardBoxBaseCount = data["reward_box_base_cnt"].AsInt;
        social.RewardBoxProvideCount = data["reward_box_provide_cnt"].AsInt;
        social.ComebackMsgTodaySendCount_Cur = data["today_send_cnt"].AsInt;
        social.ComebackMsgTodaySendCount_Max = data["today_send_max"].AsInt;
        social.ComebackMsgTotalSendCount_Cur = data["total_send_cnt"].AsInt;
        social.ComebackMsgTotalSendCount_Max = data["total_send_max"].AsInt;
        // The dormant friends are the game friends whose uid the server lists (uid_list).
        social.ComebackFriendList = social.IngameSocialFriends.FindAll(friend => listUid.Contains(friend.UID));

        Scene010MainMenu scene = MBUtil.GetScene010MainMenu();
        // A popup that is already loaded is left as it is, and outside the main menu scene none
        // opens, so the info is stored but not shown.
        if (popup == null && scene != null)
        {
            MBUIStateManager.Instance.PushLuckyBoxPopup(scene.m_objRoot.transform);
        }
    }

    public IEnumerator RequestFuncComebackReward(int nEventIdx, int nDay, NetResponse result)
    {
        return CallFunc("FuncComebackReward", result, w =>
        {
            w.WritePair("evt_idx", nEventIdx);
            // nDay is sent under the name evt_type.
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

    /// <summary>
    /// Opens a lucky box with a key; the open lucky box popup shows the reward (its confirm adds it).
    /// </summary>
    public IEnumerator RequestFuncOpenLuckyBox(NetResponse result = null)
    {
        return CallFunc("FuncOpenLuckyBox", result, null, ret =>
        {
            // The key and box counts take the server's values instead of being counted down here.
            SocialExtension.Instance.LuckyBoxKeyCount = ret.retdata["key_cnt"].AsInt;
            SocialExtension.Instance.LuckyBoxCount = ret.retdata["box_cnt"].AsInt;
            Dictionary<MB_SHOP_TYPE_ITEM, int> rewards = new Dictionary<MB_SHOP_TYPE_ITEM, int>();
            for (int i = 0; i < ret.retdata["reward"].Count; i++)
            {
                MB_SHOP_TYPE_ITEM type = (MB_SHOP_TYPE_ITEM)ret.retdata["reward"][i]["type"].AsInt;
                // Rewards of one type are summed, so two gold entries of 100 and 50 give 150.
                rewards[type] = (rewards.ContainsKey(type) ? rewards[type] : 0) + ret.retdata["reward"][i]["count"].AsInt;
            }
            FMLuckyBoxEventPopup popup = MBUIStateManager.Instance.GetLoadedPopup(string.Format("{0}Popup_Event_07", MBResConst.UI_POPUP_PATH)) as FMLuckyBoxEventPopup;
            if (popup != null)
            {
                // Without the popup loaded, the counts above still change but no reward is shown.
                popup.EventInfo.SetReward(rewards, ret.retdata);
            }
        });
    }

    /// <summary>
    /// Loads the adventure tables and, when bOpenPopup, opens the adventure popup on them.
    /// </summary>
    public IEnumerator RequestAdventureData(bool bOpenPopup, NetResponse result = null)
    {
        return CallFunc("FuncCharacterAdvtList", result, null, ret =>
        {
            FMAdventureData.InitAdventureData(ret.retdata);
            // The tables are loaded before the popup opens, so the popup can read them at once.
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
        return CallFunc("FuncTotalMailCount", result, null, ret =>
        {
            // The total counts the mails and the unread messages (the main menu's mail badge).
            MBUserInfo.Instance.iMailCount.Val = ret.retdata["total_count"].AsInt;
            MBUserInfo.Instance.iMessageCnt = ret.retdata["message_count"].AsInt;
        });
    }

    public IEnumerator RequestFuncMail(MB_LANGUAGE eLanguage, NetResponse result)
    {
        return CallFunc("FuncMail", result, w => w.WritePair("language", (int)eLanguage), ret =>
        {
            // Mails from other players go to the social tab, the rest to the normal tab.
            MBUserInfo user = MBUserInfo.Instance;
            // Both tabs are cleared before refilling, so a mail missing from the answer leaves
            // both.
            user.nowMailList.Clear();
            user.socialList.Clear();
            foreach (JSONNode node in ret.retdata["mail_list"].AsArray)
            {
                MBMailInfo mail = MBMailInfo.Create(node);
                (mail.mail_type == MAIL_TYPE.USER || mail.mail_type == MAIL_TYPE.KAKAO_MAIL ? user.socialList : user.nowMailList).Add(mail);
            }
            // The tab counts come from the lists that were just built.
            user.iNorMailCnt = user.nowMailList.Count;
            user.iSocialCnt = user.socialList.Count;
        });
    }

    public IEnumerator RequestFuncMailForEventQueue(MB_LANGUAGE eLanguage, List<MB_SHOP_TYPE_ITEM> listShopType, NetResponse result, bool bEventQueue)
    {
        return CallFunc("FuncMailForEventQueue", result, w =>
        {
            w.WritePair("language", (int)eLanguage);
            // Shop types are sent as their int values, and a null list sends an empty array.
            WriteArray(w, "shop_type_list", listShopType, type => w.Write((int)type));
            w.WritePair("is_event_queue", bEventQueue ? 1 : 0);
        }, ret =>
        {
            List<MBMailInfo> list = MBUserInfo.Instance.listMailForEventQueue;
            list.Clear();
            foreach (JSONNode node in ret.retdata["mail_list"].AsArray)
            {
                MBMailInfo mail = MBMailInfo.Create(node);
                // Each mail is tagged with the bEventQueue flag this request was made with.
                mail.tagEventQueue = bEventQueue;
                list.Add(mail);
            }
        });
    }

    public IEnumerator RequestFuncMailReward(MBMailInfo mail, Container<List<MBInfoCard>> bdCards, Container<List<MBInfoCharacterData>> chaCards, Container<List<FMNationSkillServerData>> skills, bool bAll, MailResponse result, FM_MailType eMailType)
    {
        // A single mail is wrapped in a one-item list, so both overloads take the same path.
        return RequestFuncMailReward(new List<MBMailInfo> { mail }, bdCards, chaCards, skills, bAll, result, eMailType);
    }

    public IEnumerator RequestFuncMailReward(List<MBMailInfo> listMail, Container<List<MBInfoCard>> bdCards, Container<List<MBInfoCharacterData>> chaCards, Container<List<FMNationSkillServerData>> skills, bool bAll, MailResponse result, FM_MailType eMailType)
    {
        return CallFunc("FuncMailReward", result, w =>
        {
            WriteArray(w, "mail_id_list", listMail, mail => w.Write(mail.mailID));
            // bAll is sent as is_all and also sets bGive to !bAll, so mails taken all at once are
            // not given here.
            w.WritePair("is_all", bAll ? 1 : 0);
            w.WritePair("mail_type", (int)eMailType);
        }, ret => ApplyMailReward(listMail, bdCards, chaCards, skills, result, !bAll));
    }

    /// <summary>
    /// A mail is rewarded when the answer's "reward" list names it; rewarded mails leave the mail
    /// lists and give their reward (bGive; all mails taken at once give theirs through the result
    /// popup, MBReceiveAllResultPopup). New cards, characters and skills go to the inventory and
    /// to the containers the caller gave.
    /// </summary>
    static void ApplyMailReward(List<MBMailInfo> listMail, Container<List<MBInfoCard>> bdCards, Container<List<MBInfoCharacterData>> chaCards, Container<List<FMNationSkillServerData>> skills, MailResponse result, bool bGive)
    {
        MBUserInfo user = MBUserInfo.Instance;
        JSONNode data = result.retdata;
        // Counts are copied as the server reports them rather than worked out from the lists.
        result.m_iSuccessCount = data["success_count"].AsInt;
        result.m_iFailCount = data["fail_count"].AsInt;
        result.m_not_user_mail_cnt = data["not_user_mail_cnt"].AsInt;
        result.m_max_gamemoney_mail = data["max_gamemoney_mail"].AsInt == 1;
        // IsStarPoint is true whenever star_reward is present, and in that case the shared star
        // point info is replaced.
        result.IsStarPoint = data["star_reward"] != null;
        if (result.IsStarPoint)
        {
            MBGlobal.m_starPointInfo = new StarPointInfo(data["star_reward"]);
        }
        // The answer names rewarded mails by id, and a set makes each test below a single lookup.
        HashSet<string> rewarded = new HashSet<string>();
        foreach (JSONNode node in data["reward"].AsArray)
        {
            rewarded.Add(node["mail_id"]);
        }
        foreach (MBMailInfo mail in listMail)
        {
            mail.RewardResult = rewarded.Contains(mail.mailID);
            // m_listMailInfo and m_listRewarded grow together, so index i of one matches index i
            // of the other. Sending mails A and B with only A named gives [A, B] and [true,
            // false].
            result.m_listMailInfo.Add(mail);
            result.m_listRewarded.Add(mail.RewardResult);
            if (mail.RewardResult)
            {
                // The mail is in only one of the two lists; List.Remove on the other just returns
                // false.
                user.nowMailList.Remove(mail);
                user.socialList.Remove(mail);
                if (bGive)
                    mail.reward.Reward();
            }
        }
        // New cards, characters and skills join the inventory whether or not the caller passed
        // containers.
        List<MBInfoCard> cards = new List<MBInfoCard>();
        foreach (JSONNode node in data["new_bd_cardlist"].AsArray)
        {
            MBInfoCard card = new MBInfoCard(node);
            card.tagEventQueueArrangement = true;
            user.AddBDCard(card);
            cards.Add(card);
        }
        result.m_listBuilding.AddRange(cards);
        List<MBInfoCharacterData> chars = new List<MBInfoCharacterData>();
        foreach (JSONNode node in data["new_character_cardlist"].AsArray)
        {
            MBInfoCharacterData character = new MBInfoCharacterData(node);
            character.isNewTag = true;
            user.listCharacter.Add(character);
            chars.Add(character);
        }
        List<FMNationSkillServerData> listSkill = new List<FMNationSkillServerData>();
        foreach (JSONNode node in data["new_nation_item_list"].AsArray)
        {
            FMNationSkillServerData skill = new FMNationSkillServerData(node);
            user.m_listNationSkillSeverData.Add(skill);
            listSkill.Add(skill);
        }
        // A null container skips only this hand-off; the inventory already holds the items.
        if (bdCards != null) bdCards.contents = cards;
        if (chaCards != null) chaCards.contents = chars;
        if (skills != null) skills.contents = listSkill;
        // Runs after the new cards are added, so the collection count includes them.
        user.CheckCollectionCount();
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
        return CallFunc("FuncMessage", result, null, ret =>
        {
            List<MessageInfo> list = MBUserInfo.Instance.messageList;
            list.Clear();
            foreach (JSONNode node in ret.retdata["message_list"].AsArray)
            {
                MessageInfo msg = new MessageInfo();
                msg.m_idx = node["idx"].AsInt;
                msg.m_sendUid = node["send_uid"];
                msg.m_playerID = node["player_id"];
                msg.m_senderName = node["sender_name"];
                msg.m_message = node["message"];
                // send_time goes through ConvertDateToKoreaTime before it is stored.
                msg.m_sendTime = MBUtil.ConvertDateToKoreaTime(node["send_time"].AsLong);
                list.Add(msg);
            }
            // The message badge becomes the number just loaded, replacing the message_count from
            // FuncTotalMailCount.
            MBUserInfo.Instance.iMessageCnt = list.Count;
        });
    }

    #endregion

    #region Friends

    public IEnumerator RequestFuncFriendsListWorld(MBRankingWorld.eDataType eDataType = 0, NetResponse result = null)
    {
        return CallFunc("FuncFriendsListWorld", result, w => w.WritePair("data_type", (int)eDataType), ret =>
        {
            // The friends' ranks and weekly scores from the game server, keyed by SNS player id
            // (the friend ranking of the main menu; the leaderboard updates them by that key).
            Dictionary<string, MBFriendInfo> ranks = new Dictionary<string, MBFriendInfo>();
            foreach (JSONNode node in ret.retdata["list"].AsArray)
            {
                MBFriendInfo friend = ParseFriend(node);
                friend.nFriendRanking = node["rank"].AsInt;
                friend.dScore = node["score"].AsDouble;
                friend.bPlayThisWeek = node["play_this_week"].AsInt == 1;
                // Keyed by sns_uid, or by the game uid when sns_uid is empty; a repeated key keeps
                // the later friend.
                ranks[string.IsNullOrEmpty(node["sns_uid"]) ? friend.strUID : (string)node["sns_uid"]] = friend;
            }
            // A new dictionary replaces the old one whole, so friends absent from this answer drop
            // out.
            LeaderBoardForKakao.FriendRanksGameServer = ranks;
        });
    }

    public IEnumerator RequestFuncFriendAction(string strUid, FRIEND_ACTION_TYPE eAction, Container<int> exceed, NetResponse result)
    {
        return CallFunc("FuncFriendAction", result, w =>
        {
            w.WritePair("friend_uid", strUid);
            // The action is sent as its strcode string, not as an int.
            w.WritePair("action", eAction.strcode);
        }, ret =>
        {
            if (exceed != null)
            {
                // exceed is optional, and without it the value is dropped.
                exceed.contents = ret.retdata["exceed"].AsInt;
            }
        });
    }

    /// <summary>
    /// A player of the friend lists, the recommendations and the search.
    /// </summary>
    static MBFriendInfo ParseFriend(JSONNode node)
    {
        MBFriendInfo friend = new MBFriendInfo();
        friend.strUID = node["uid"];
        friend.strNickname = node["nickname"];
        friend.strProfileUrl = node["profile_url"];
        friend.dScore = node["score"].AsDouble;
        friend.nLevel.Val = node["user_lv"].AsInt;
        friend.lLastLoginTimeStamp = node["last_login_time"].AsLong;
        // Only the character id is known, so the character is built from that alone.
        friend.usingCharacter = new MBInfoCharacterData(node["character_id"].AsInt);
        return friend;
    }

    static void LoadFriendList(JSONNode array, List<MBFriendInfo> list)
    {
        // The list is cleared even when the answer has no entries.
        list.Clear();
        foreach (JSONNode node in array.AsArray)
        {
            list.Add(ParseFriend(node));
        }
    }

    public IEnumerator RequestFuncFriendRecommend(NetResponse result)
    {
        return CallFunc("FuncFriendRecommend", result, null, ret => LoadFriendList(ret.retdata["list"], MBUserInfo.Instance.listRecommendFriends));
    }

    public IEnumerator RequestFuncFriendRequestList(int nPage, int nCount, NetResponse result)
    {
        return CallFunc("FuncFriendRequestList", result, w =>
        {
            w.WritePair("page", nPage);
            w.WritePair("count", nCount);
        }, ret =>
        {
            // The requests other players sent: the friend badge counts them.
            LoadFriendList(ret.retdata["list"], MBUserInfo.Instance.listPendingFriends);
            // Both badges take the number of requests on this page, not a server total.
            MBUserInfo.Instance.iFriendCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
            MBUserInfo.Instance.iFriendMenuCount.Val = MBUserInfo.Instance.listPendingFriends.Count;
        });
    }

    public IEnumerator RequestFuncFriendSearch(string strNickname, Container<MBFriendInfo> friend, NetResponse result)
    {
        // friend must not be null; a missing friend_info sets its contents to null rather than
        // leaving an older value.
        return CallFunc("FuncFriendSearch", result, w => w.WritePair("nickname", strNickname),
            ret => friend.contents = ret.retdata["friend_info"] == null ? null : ParseFriend(ret.retdata["friend_info"]));
    }

    public IEnumerator RequestFuncFriendUserInfoInMenu(MBFriendInfo user, Popup_UserInfo popup, NetResponse result, bool bMe, bool bFriendRanking, bool bOpen = false)
    {
        // The popup fills itself from retdata, so popup must not be null.
        return CallFunc("FuncFriendUserInfoInMenu", result, w => w.WritePair("friend_uid", user.strUID),
            ret => popup.SetInRank(ret.retdata, user, bMe, bFriendRanking, bOpen));
    }

    public IEnumerator RequestFuncOverTake(MBFriendInfo infoUp, MBFriendInfo infoDown, NetResponse result)
    {
        return CallFunc("FuncOverTake", result, w =>
        {
            w.WritePair("up_uid", infoUp.strUID);
            w.WritePair("down_uid", infoDown.strUID);
        });
    }

    /// <summary>
    /// The invitations sent, and those left today (today_available_invite_cnt), which the friends
    /// popup counts down and lets the player choose as many friends.
    /// </summary>
    public IEnumerator RequestFuncSNSFriendInviteInfo(NetResponse result)
    {
        return CallFunc("FuncSNSFriendInviteInfo", result, null, ret =>
        {
            MBUserInfo.Instance.iCountInvite.Val = ret.retdata["total_invite_count"].AsInt;
            // A static field of the invite popup, which reads it as the remaining picks.
            PopUpInviteFriends.m_today_available_invite_cnt = ret.retdata["today_available_invite_cnt"].AsInt;
        });
    }

    /// <summary>
    /// Refreshes the SNS friends (RequestFuncSNSFriend) before an invite from a wait room, and where
    /// each is (listInviteFriendUids), which the invite list reads.
    /// </summary>
    public IEnumerator RequestFuncSNSFriendAtWaitRoom(Action onSuccess, Action onFail = null)
    {
        // This NetResponse's callback runs when the friend request ends. On success it first
        // rebuilds listInviteFriendUids, and either way it then passes ret on.
        return RequestFuncSNSFriend(SocialExtension.Instance.IngameSocialFriends, SocialExtension.Instance.InvitableFriends, new NetResponse(ret =>
        {
            if (ret.isSuccess())
            {
                MBUserInfo.Instance.listInviteFriendUids.Clear();
                JSONArray rows = ret.retdata["friendlist"].AsArray;
                for (int i = 0; i < rows.Count; i++)
                {
                    MBUserInfo.Instance.listInviteFriendUids.Add(new InviteFriendUID { uid = rows[i]["uid"], game_money = rows[i]["game_money"].AsDouble,
                        game_safe_money = rows[i]["game_safe_money"].AsDouble, location = (InviteFriendUID.eOnlineInfo)rows[i]["location"].AsInt });
                }
            }
            // ResultActions checks the outcome again, so onFail runs when the request failed and
            // the list was left as it was.
            ResultActions(onSuccess, onFail).onDone(ret);
        }));
    }

    public IEnumerator RequestFuncInGameInviteCheck(List<SocialUser> appFriends, List<SocialUser> socialUsers, NetResponse result = null)
    {
        return CallFunc("FuncInGameInviteCheck", result, w =>
        {
            // Both lists are sent as arrays of user ids; a null list sends [].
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
            // All three enums are sent as ints.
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
            // strUserId is sent as present_uid.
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
        // Each card with the nation whose deck holds it.
        return CallFunc("FuncSaveDeck", result, w => WriteArray(w, "deck", listCard, card =>
        {
            // Each entry opens and closes its own object inside the array, giving
            // {"deck":[{"inven_id":...,"deck_nation":...}]}.
            w.WriteObjectStart();
            w.WritePair("inven_id", card.m_i64InvenId);
            w.WritePair("deck_nation", card.m_deckNation);
            w.WriteObjectEnd();
        }));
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
        // Only the collection's data id is sent.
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
        // A single card goes through the list overload as a one-item list.
        return RequestFuncCardSell(new List<MBInfoCard> { card }, result);
    }

    public IEnumerator RequestFuncCardSell(List<MBInfoCard> listCard, NetResponse result)
    {
        return CallFunc("FuncCardSell", result, w => WriteArray(w, "sell_list", listCard, card => w.Write(card.m_i64InvenId)), ret =>
        {
            // The sold cards leave the inventory; gold is the server's new total.
            listCard.ForEach(card =>
            {
                // Each card is removed from both lists; List.Remove does nothing where the card is
                // absent.
                MBUserInfo.Instance.listCard.Remove(card);
                MBUserInfo.Instance.listBuildingParts.Remove(card);
            });
            MBRewardInfo.SetReward(MB_SHOP_TYPE_ITEM.GOLD, ret.retdata["gold"].AsDouble);
        });
    }

    public IEnumerator RequestFuncCardSkillReset(MBInfoCard card, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, MB_CARD_SKILL_RESET_TYPE eResetType, NetResponse result)
    {
        return CallFunc("FuncCardSkillReset", result, w =>
        {
            w.WritePair("inven_id", card.m_i64InvenId);
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            w.WritePair("reset_type", (int)eResetType);
        }, ret =>
        {
            // The card takes its new skills.
            MBUserInfo.Instance.PayCost(ePriceType, nPrice);
            // The cost is charged locally with the price the caller sent, and only after the
            // server accepted it.
            card.SetData(ret.retdata);
        });
    }

    #endregion

    #region Characters

    public IEnumerator RequestFuncCharacterInven(NetResponse result = null, int nListType = (int)MBCharacterData.CharListType.MINE)
    {
        return CallFunc("FuncCharacterInven", result, w => w.WritePair("list_type", nListType), ret =>
        {
            // The server's list replaces the inventory; the one in the deck is the character in use.
            MBUserInfo user = MBUserInfo.Instance;
            user.listCharacter.Clear();
            foreach (JSONNode node in ret.retdata["character_list"].AsArray)
            {
                MBInfoCharacterData character = new MBInfoCharacterData(node);
                // Tag times are checked first; a character whose id has no table data is then left
                // out of the inventory.
                character.CheckTagsTime();
                if (character.GetCharacterData() != null)
                {
                    user.listCharacter.Add(character);
                }
            }
            // Find gives the first character with a positive deck value, or null when none is in
            // the deck.
            user.usingCharacter = user.listCharacter.Find(c => c.m_nDeck > 0);
            user.m_nCharacterSlotNumber = ret.retdata["character_inven_size"].AsInt;
        });
    }

    public IEnumerator RequestFuncSaveCharacterDeck(NetResponse result)
    {
        // usingCharacter must be set, because its inventory id is read when the coroutine writes
        // the body.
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
        }, ret =>
        {
            // The main character takes the server's exp; the materials leave the inventory.
            MBUserInfo.Instance.PayCost(ePriceType, nPrice);
            // Only the main character is updated from character_info; the materials are only
            // dropped from the local list.
            main.SetData(ret.retdata["character_info"]);
            if (listSub != null)
            {
                // A null listSub sends [] and removes nothing.
                listSub.ForEach(sub => MBUserInfo.Instance.listCharacter.Remove(sub));
            }
        });
    }

    /// <summary>
    /// listCharacter holds the main character first, then the materials. On success they leave the
    /// inventory and the new character (result.m_infoCard) joins it.
    /// </summary>
    public IEnumerator RequestFuncCharacterGradeUp(List<MBInfoCharacterData> listCharacter, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, List<MBFriendInfo> listFriend, MBCharacterInfoNetworkResult result)
    {
        return CallFunc("FuncCharacterGradeUp", result, w =>
        {
            WriteArray(w, "character_list", listCharacter, character => w.Write(character.m_i64InvenId));
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            WriteArray(w, "friend_uid_list", listFriend, friend => w.Write(friend.strUID));
        }, ret =>
        {
            MBUserInfo.Instance.PayCost(ePriceType, nPrice);
            listCharacter.ForEach(character => MBUserInfo.Instance.listCharacter.Remove(character));
            // The new character is built from character_info and added after the main character
            // and materials are removed.
            result.m_infoCard = new MBInfoCharacterData(ret.retdata["character_info"]);
            result.m_infoCard.isNewTag = true;
            MBUserInfo.Instance.listCharacter.Add(result.m_infoCard);
        });
    }

    public IEnumerator RequestFuncCharacterIsMaterialLock(long lInvenId, int nLock, Action onSuccess, Action onFail)
    {
        return CallFunc("FuncCharacterIsMaterialLock", ResultActions(onSuccess, onFail), w =>
        {
            // nLock is sent as given, under is_lock.
            w.WritePair("inven_id", lInvenId);
            w.WritePair("is_lock", nLock);
        });
    }

    public IEnumerator RequestFuncCharacterSell(List<MBInfoCharacterData> listCharacter, NetResponse result)
    {
        return CallFunc("FuncCharacterSell", result, w => WriteArray(w, "sell_list", listCharacter, character => w.Write(character.m_i64InvenId)), ret =>
        {
            // The sold characters leave the inventory; gold is the server's new total.
            listCharacter.ForEach(character => MBUserInfo.Instance.listCharacter.Remove(character));
            MBRewardInfo.SetReward(MB_SHOP_TYPE_ITEM.GOLD, ret.retdata["gold"].AsDouble);
        });
    }

    #endregion

    #region Dice

    /// <summary>
    /// onDone, when given, runs after result.onDone.
    /// </summary>
    public IEnumerator RequestFuncDiceInven(bool bSetupIssueList, Action onDone, NetResponse result)
    {
        // Unlike most requests, this method is itself a coroutine, so it can wait for CallFunc and
        // then run onDone, success or not.
        yield return StartCoroutine(CallFunc("FuncDiceInven", result, w => w.WritePair("setup_issue_list", bSetupIssueList ? 1 : 0), ret =>
        {
            // The owned dice replace the list; the one in the deck is the dice in use.
            MBUserInfo.Instance.listDice.Clear();
            foreach (JSONNode node in ret.retdata["dice_list"].AsArray)
            {
                MBUserInfo.Instance.listDice.Add(new MBInfoDiceData(node));
            }
            // The open dice not held stay listed from the table (no inventory id), to be bought.
            foreach (MBDiceData data in MBDiceData.s_listDice)
            {
                // Only dice that are open in the table and missing from the owned list get a
                // placeholder, so each data id appears once.
                if (data.m_isOpen && MBUserInfo.Instance.FindDiceInfoByDataId(data.m_nId) == null)
                {
                    MBUserInfo.Instance.listDice.Add(new MBInfoDiceData(data.m_nId));
                }
            }
            // usingDice is null when no dice has a positive deck value.
            MBUserInfo.Instance.usingDice = MBUserInfo.Instance.listDice.Find(d => d.m_nDeck > 0);
        }));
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
        }, ret =>
        {
            // The bought dice fills its table entry in the list.
            MBUserInfo.Instance.PayCost(ePriceType, nPrice);
            // Looks for this dice's table placeholder, the entry that is not retained, and makes a
            // new entry when none exists.
            MBInfoDiceData dice = MBUserInfo.Instance.listDice.Find(d => d.m_dataId == nDiceId && !d.IsRetain);
            if (dice == null)
            {
                dice = new MBInfoDiceData(nDiceId);
                MBUserInfo.Instance.listDice.Add(dice);
            }
            dice.SetData(ret.retdata["dice_info"]);
        });
    }

    public IEnumerator RequestFuncDiceLevelUp(MBInfoDiceData dice, MB_SHOP_TYPE_PRICE ePriceType, int nPrice, List<MBFriendInfo> listFriend, NetResponse result)
    {
        // The callers show their own popup when the dice cannot level up (past its top level).
        if (result != null)
        {
            // Set at call time, because this method is not a coroutine itself. A null result gets
            // a fresh response in CallFunc without this list, and CONDITION_FAIL then shows the
            // error popup.
            result.ignoreRetcodes = new int[] { (int)MB_NETWORK_HTTP_ERROR.CONDITION_FAIL };
        }
        return CallFunc("FuncDiceLevelUp", result, w =>
        {
            w.WritePair("inven_id", dice.m_i64InvenId);
            w.WritePair("price_type", (int)ePriceType);
            w.WritePair("price", nPrice);
            WriteArray(w, "friend_uid_list", listFriend, friend => w.Write(friend.strUID));
        }, ret =>
        {
            MBUserInfo.Instance.PayCost(ePriceType, nPrice);
            dice.SetData(ret.retdata["dice_info"]);
        });
    }

    public IEnumerator RequestFuncDiceSell(long lInvenId, NetResponse result)
    {
        // The caller keeps the dice's entry as not held; gold is the server's new total.
        return CallFunc("FuncDiceSell", result, w => w.WritePair("inven_id", lInvenId), ret => MBRewardInfo.SetReward(MB_SHOP_TYPE_ITEM.GOLD, ret.retdata["gold"].AsDouble));
    }

    /// <summary>
    /// The dice of lInvenId becomes the one in use; onSuccess gets the inventory id of the dice taken
    /// out (lOldInvenId).
    /// </summary>
    public IEnumerator RequestFuncSaveDiceDeck(long lInvenId, long lOldInvenId, Action<long> onSuccess, NetResponse result = null)
    {
        return CallFunc("FuncSaveDiceDeck", result, w =>
        {
            w.WritePair("inven_id", lInvenId);
            w.WritePair("old_inven_id", lOldInvenId);
        }, ret =>
        {
            // Every dice's deck value is cleared before the chosen one is set to 1, so only one
            // dice stays in the deck.
            MBUserInfo.Instance.listDice.ForEach(d => d.m_nDeck = 0);
            MBUserInfo.Instance.usingDice = MBUserInfo.Instance.FindDiceInfoByInvenId(lInvenId);
            MBUserInfo.Instance.usingDice.m_nDeck = 1;
            if (onSuccess != null)
            {
                // lOldInvenId is the caller's own value passed back; the answer is not read for
                // it.
                onSuccess(lOldInvenId);
            }
        });
    }

    #endregion
}
