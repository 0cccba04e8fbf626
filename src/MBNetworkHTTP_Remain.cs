/*
 * Sends one request per coroutine to the game server and copies the reply into shared client
 * state. Each request is built the same way: an outer JSON object, a header written by
 * WriteRequestHeder with the command name, then an inner object holding the parameters. The text
 * is turned into bytes and passed to NetCall, and the coroutine yields until NetCall has filled
 * the response object. On success the reply's retdata is copied into singletons such as
 * MBUserInfo, MBGlobal, MBBuildSetting and MBSceneManager, and result.OnDone() then signals the
 * caller. Login and user-info replies both go through the parseUserInfo and parseFreePackInfo
 * helpers, which replace lists rather than append to them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

public partial class MBNetworkHTTP : MonoBehaviour
{
    /// <summary>
    /// Logs in with the stored social account and device data, then takes the uid, session key,
    /// attendance, TCP server address, rankings, free packs and profile settings from the reply.
    /// Callers can pass tcpType to receive the server's tcp_type value and can pass result to read
    /// retdata afterwards; OnDone is called whether the call succeeds or fails.
    /// </summary>
    public IEnumerator RequestFuncSNSLogin(Container<int> tcpType = null, SNSLoginResponse result = null)
    {
        // The local reference and MBUserInfo.Instance point to the same singleton, so writes
        // through myInfo are seen by the rest of the code.
        MBUserInfo myInfo = MBUserInfo.Instance;

        // 이미 저장된 프로필URL 획득.
        string lastProfileUrl = EncryptedPlayerPrefs.GetString(MBSettingData.GetStringWithUID("ProfileURL"), string.Empty);
        
        // 프로필URL 갱신 시도.
        Kakao3.GetKakaoTalkProfile();

        // 프로필URL 갱신필요 여부 조사.
        bool isUpdate = string.IsNullOrEmpty(lastProfileUrl) || !MBUserInfo.Instance.EqualsProfileUrlFromKakao(lastProfileUrl);

        // 프로필URL 비동기 갱신 대기.
        while (MBUserInfo.Instance.ProfileURL == null)
        {
            yield return null;
        }
        
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncSNSLogin");

        writer.WriteObjectStart();

        // The Kakao and player-id fields are written only when a social user with a UserID exists;
        // otherwise the four basic fields are sent as empty string or 0 and the rest are left out.
        if (myInfo.socialInfo != null && myInfo.socialInfo.UserID != null)
        {
            SocialUser socialUser = myInfo.socialInfo;
            writer.WritePair("sns_uid", socialUser.UserID);
            writer.WritePair("sns_type", (int)socialUser.socialType);
            writer.WritePair("username", socialUser.NickName);
            writer.WritePair("profileURL", MBUserInfo.Instance.ProfileURL);
            writer.WritePair("kUuid", socialUser.kUuid);
            writer.WritePair("kServiceId", socialUser.kserviceUserId);
            writer.WritePair("kAccessToken", socialUser.kAccessToken);
            writer.WritePair("nzPlayerId", socialUser.NzPlayerId);
            Debug.Log("socialUser.ImageURL: " + socialUser.ImageURL);
        }
        else
        {
            writer.WritePair("sns_uid", string.Empty);
            writer.WritePair("sns_type", 0);
            writer.WritePair("username", string.Empty);
            writer.WritePair("profileURL", string.Empty);
        }

        // The value is inverted: 1 means the SNS account is not connected (guest), 0 means
        // connected.
        writer.WritePair("IsKakaoGuest", Kakao3.IS_SNS_CONNECT ? 0 : 1);
        writer.WritePair("version", MBBuildSetting.GAME_VERSION);

        writer.WritePair("deviceid", SystemInfo.deviceUniqueIdentifier);
        writer.WritePair("devicemodel", myInfo.strDeviceModel);
        writer.WritePair("os", myInfo.strPlatform);
        writer.WritePair("osversion", myInfo.strOS);
        writer.WritePair("appid", myInfo.strAppID);
        writer.WritePair("country", myInfo.strCountry);
        writer.WritePair("language", myInfo.strDeviceLanguage);
        // Sent as 1 or 0 from the check made before the wait loop.
        writer.WritePair("updateProfileUrl", isUpdate ? 1 : 0);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        // A private response is created when the caller passes none, so the parsing below always
        // has an object to fill.
        if (result == null)
        {
            result = new SNSLoginResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess())
        {
            // When the server returns a uid different from the cached one, the new one is stored
            // and isChangeUID is set so the caller can react; an equal uid leaves the flag
            // untouched.
            string newUID = (string)(result.retdata["uid"]);
            if (myInfo.strUID != newUID)
            {
                myInfo.strUID = newUID;
                result.isChangeUID = true;
            }
            myInfo.strSessionKey = result.retdata["sessionkey"];

            //출석 데이터 파싱
            if (result.retdata["attend"].AsObject != null)
            {
                myInfo.iAttendSet = result.retdata["attend"]["set"].AsInt;
                myInfo.iAttendDay = result.retdata["attend"]["day"].AsInt;
            }

            if (result.retdata["attend_2"].AsObject != null)
            {
                myInfo.iAttend2Day = result.retdata["attend_2"]["day"].AsInt;
            }

            if (!MBBuildSetting.IS_UserSettingIP && result.retdata["tcp_server_info"].AsObject != null)
            {
                string domain = (string)(result.retdata["tcp_server_info"]["server_domain"]);
                MBBuildSetting.NETWORK_TCP_IP = domain.Replace("http://", string.Empty);
                MBBuildSetting.NETWORK_TCP_PORT = result.retdata["tcp_server_info"]["server_port"].AsInt;
                MBBuildSetting.NETWORK_TCP_SERVERNAME = (string)(result.retdata["tcp_server_info"]["server_name"]);
                Debug.Log1("MBBuildSetting.NETWORK_TCP_SERVERNAME : " + MBBuildSetting.NETWORK_TCP_SERVERNAME);
            }

            // tcpType acts as an out value through its contents field and is left alone when the
            // caller passes null.
            if (tcpType != null)
            {
                tcpType.contents = result.retdata["tcp_type"].AsInt;
            }
            Debug.Log("MBBuildSetting.NETWORK_TCP_IP : " + MBBuildSetting.NETWORK_TCP_IP);
            Debug.Log("MBBuildSetting.NETWORK_TCP_PORT : " + MBBuildSetting.NETWORK_TCP_PORT);
            if (tcpType != null)
            {
                Debug.Log("tcpType.contents: " + tcpType.contents);
            }

            myInfo.dormantRewardType = result.retdata["dormant_reward_type"].AsInt;

            // Friend and world weekly ranking data are read from the same retdata node.
            MBWeeklyRankingResult.LoadFriendData(result.retdata);
            MBWeeklyRankingResult.LoadWorldData(result.retdata);

            parseFreePackInfo(result.retdata);

            // Here game_setting_info is read as an object with named keys; any nonzero value maps
            // to true, e.g. pic_onoff 2 turns the profile on. LoadOpeion runs after both fields
            // are set.
            int nProfile = result.retdata["game_setting_info"]["pic_onoff"].AsInt;
            int nMatching = result.retdata["game_setting_info"]["back_music"].AsInt;

            MBGlobal.Instance().SettingData.m_bIsOpenProfile = nProfile == 0 ? false : true;
            MBGlobal.Instance().SettingData.m_bIsAllowSearching = nMatching == 0 ? false : true;
            MBGlobal.Instance().SettingData.LoadOpeion();
        }

        result.OnDone();
    }

    /// <summary>
    /// 삭제 요청.
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public IEnumerator RequestFuncUnRegister(NetResponse result = null)
    {
        // Sends the command with an empty parameter object.
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncUnRegister");

        writer.WriteObjectStart();

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        // OnDone is called only on success, so a caller that waits on it gets no signal after a
        // failure.
        if (result.isSuccess())
        {
            result.OnDone();
        }
    }

    /// <summary>
    /// 게임머니 충전.
    /// </summary>
    /// <returns></returns>
    public IEnumerator RequestFuncGameMoneyCharge(NetResponse result = null)
    {
        // Asks the server to refill game money with no parameters, then stores the new balance,
        // charge count and reset time and refreshes the money shop if it is loaded.
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncGameMoneyCharge");

        writer.WriteObjectStart();

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        // On failure nothing is updated.
        if (result.isSuccess())
        {
            MBUserInfo.Instance.dGame_Money = result.retdata["game_money"].AsDouble;
            MBUserInfo.Instance.nGame_Money_Charge_Cnt = result.retdata["game_money_charge_cnt"].AsInt;
            // The reset time is read as an int and then widened to long, so it is limited to int
            // range, unlike parseUserInfo, which reads the same key from its string form.
            MBUserInfo.Instance.lGame_Money_Charge_Reset_Time = System.Convert.ToInt64(result.retdata["game_money_charge_reset_time"].AsInt);


            // GetLoadedPopup yields null when the shop is not open, and then only the stored
            // values change.
            FMPopupMoneyShop moneyShop = MBUIStateManager.Instance.GetLoadedPopup(FMPopupMoneyShop.StateName) as FMPopupMoneyShop;
            if (moneyShop != null)
            {
                moneyShop.PostRefill();
            }
        }
        else
        {
            Debug.Log4("FuncGameMoneyCharge 실패.");
        }

        // Called on both paths, so callers are always released.
        result.OnDone();
    }

    /// <summary>
    /// 바이인 퍼센트 선택 설정.
    /// </summary>
    /// <param name="nPercent"></param>
    /// <param name="result"></param>
    /// <returns></returns>
    public IEnumerator RequestFuncGameMoneyPercent(int nPercent, NetResponse result = null)
    {
        // Sends the chosen buy-in percent and, on success, takes back the percent, game money and
        // safe money that the server stored.
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncGameMoneyPercent");

        writer.WriteObjectStart();

        writer.WritePair("percent", nPercent);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess())
        {
            // The uid is read only for the log line below.
            string uid = (string)(result.retdata["uid"]);

            // The change flag is raised only when the stored percent really changed, e.g. 50 to 70
            // sets it and 50 to 50 leaves it as it was; it is never cleared here.
            int oldPercent = MBUserInfo.Instance.m_nSelectBuyInOption;
            MBUserInfo.Instance.m_nSelectBuyInOption = result.retdata["g_money_percent"].AsInt;
            if (oldPercent != MBUserInfo.Instance.m_nSelectBuyInOption)
            {
                MBUserInfo.Instance.m_bChangeGameMoney = true;
            }

            MBUserInfo.Instance.dGame_Money = result.retdata["g_money"].AsDouble;
            MBUserInfo.Instance.dGame_Safe_Money = result.retdata["g_safe_money"].AsDouble;

            // 서버 저장 성공.

            Debug.Log(string.Format("# BUY-IN, UID:{0} PERCENT:{1} GMONEY:{2} SAFEMONEY:{3}", uid, MBUserInfo.Instance.m_nSelectBuyInOption, MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.dGame_Money), MBUtil.GetMoneyStringTwoLayer(MBUserInfo.Instance.dGame_Safe_Money)));

            // OnDone is reached only on success; on failure the caller gets the log line and no
            // completion call.
            result.OnDone();
        }
        else
        {
            Debug.LogRed("FuncGameMoneyPercent 실패.");
        }
    }

    /// <summary>
    /// Fetches the full user profile. m_nOldLevel below zero marks the first fetch, after which the
    /// old level and channel are set from the freshly parsed values, so old equals new. On later
    /// fetches the current level and channel are saved before parsing, so the scene manager keeps
    /// the values from before this update.
    /// </summary>
    public IEnumerator RequestFuncUserInfo(NetResponse result = null)
    {

        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncUserInfo");

        writer.WriteObjectStart();

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }
        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess())
        {
            if (MBSceneManager.Instance().m_nOldLevel < 0) // 처리전의 레벨값이-1 이면 처음 실행하는 경우이므로 현재 값으로 초기화해줌
            {
                parseUserInfo(result.retdata);

                Debug.Log5(String.Format("### 처음 정보: 채널{0} 변경{1}", MBSceneManager.Instance().m_nOldChannel, MBSceneManager.Instance().m_bChannelChange));

                MBSceneManager.Instance().m_nOldLevel = MBUserInfo.Instance.nLevel.Val;
                MBSceneManager.Instance().m_nOldChannel = MBGamePlayManager.Instance().OpenChannelLevel;

            }
            else
            {
                MBSceneManager.Instance().m_nOldLevel = MBUserInfo.Instance.nLevel.Val;
                MBSceneManager.Instance().m_nOldChannel = MBGamePlayManager.Instance().OpenChannelLevel;

                parseUserInfo(result.retdata, true);
            }



        }

        result.OnDone();
    }

    /// <summary>
    /// Copies every user field from the reply into MBUserInfo, MBGamePlayManager, MBGlobal and
    /// MBDesignData, then refreshes the top bar. Keys guarded by a null check keep their old values
    /// when absent; unguarded keys are read directly from the node.
    /// </summary>
    void parseUserInfo(SimpleJSON.JSONNode node, bool _bEndData = false)
    {
        MBUserInfo myInfo = MBUserInfo.Instance;

        myInfo.strNickname = (string)(node["nickname"]);
        myInfo.nLevel.Val = node["user_lv"].AsInt;
        myInfo.nExp.Val = node["exp"].AsInt;
        myInfo.nEnergy.Val = node["energy"].AsInt;
        myInfo.lEnergyRemineTime = node["energy_remind"].AsInt;
        myInfo.nGold.Val = node["gold"].AsInt;
        myInfo.nDiamond.Val = node["diamond"].AsInt;
        myInfo.nFriendPoint.Val = node["fp"].AsInt;
        myInfo.nEventMoney = node["event_money"].AsInt;
        myInfo.BeadCount = node["glass_marble"].AsInt;
        myInfo.bBlockMessage = node["message_block"].AsInt == 0 ? false : true;

        // Both channel lists are read first; the speed list is reset and refilled by index, and
        // the normal list is reset and refilled after the rating fields, so each call replaces
        // rather than extends them.
        SimpleJSON.JSONArray listGMChannel = node["channel_list"].AsArray;
        SimpleJSON.JSONArray listGMChannel_2 = node["channel_list_speed"].AsArray;
        MBGamePlayManager.Instance().ResetOpenChannel_Speed();
        for (int i = 0; i < listGMChannel_2.Count; i++)
        {
            int nChanndeInfo2 = listGMChannel_2[i].AsInt;
            MBGamePlayManager.Instance().AddOpenGameMoneyChannel_Speed(i, nChanndeInfo2);
        }

        // An absent rating key gives 0 instead of keeping an older value.
        if (node["rating_basic_pt"] == null)
        {
            myInfo.ratingbasicpt = 0;
        }
        else
        {
            myInfo.ratingbasicpt = node["rating_basic_pt"].AsInt;
        }
        
        if (node["rating_matching_pt"] == null)
        {
            myInfo.ratingmatchingpt = 0;
        }
        else
        {
            myInfo.ratingmatchingpt = node["rating_matching_pt"].AsInt;
        }

        MBGamePlayManager.Instance().ResetOpenChannel();

        for (int i = 0; i < listGMChannel.Count; i++)
        {
            int nChanndeInfo = listGMChannel[i].AsInt;
            MBGamePlayManager.Instance().AddOpenGameMoneyChannel(i, nChanndeInfo);
        }

        // 튜토리얼 업데이트
        FM_Main_Tuto_Step tutoDoneStep = (FM_Main_Tuto_Step)(node["tutorial"].AsInt);
        FMMenuTutorialData.Instance().SaveToTuto(tutoDoneStep, false);

        SimpleJSON.JSONArray itemInfo = node["inven_item_list"].AsArray;
        // listItem is cleared and refilled from the reply. Only item_id is filled in.
        myInfo.listItem.Clear();
        for (int i = 0; i < itemInfo.Count; i++)
        {
            // 최소아이템 등록
            MBInfoItem tempItem = new MBInfoItem();
            tempItem.nID = itemInfo[i]["item_id"].AsInt;
            myInfo.listItem.Add(tempItem);
        }

        // BuffCount
        MBUserInfo.Instance.m_listBuffCount.Clear();
        SimpleJSON.JSONArray buffList = node["buff_list"].AsArray;
        if (buffList != null)
        {
            foreach (SimpleJSON.JSONNode itemCount in buffList)
            {
                MBUserInfo.Instance.m_listBuffCount.Add(new MBInt(itemCount.AsInt));
            }
        }

        // Reset first and set true only if some package has available 1. When package_info is
        // absent, the flag ends false while mListPackageInfo keeps its earlier entries.
        MBUserInfo.Instance.isPurchasedPackageItem = false;

        // 패키지상품 구매 정보
        if (node["package_info"] != null)
        {
            MBGlobal.Instance().mListPackageInfo.Clear();

            SimpleJSON.JSONArray ary = node["package_info"].AsArray;

            if (ary != null)
            {
                for (int n = 0; n < ary.Count; n++)
                {
                    SimpleJSON.JSONNode package_info = ary[n];
                    MBPackageInfo info = new MBPackageInfo();

                    info.id = ary[n]["id"].AsInt;
                    info.available = ary[n]["available"].AsInt == 1 ? true : false;
                    info.img = (string)ary[n]["img"];
                    info.is_repeat = ary[n]["is_repeat"].AsInt;
                    info.open_type = ary[n]["open_type"].AsInt;
                    // TryParse sets expire_time to 0 when the string is not a valid long, rather
                    // than throwing.
                    long.TryParse((string)ary[n]["expire_time"], out info.expire_time);

                    info.price_type = (MB_SHOP_TYPE_PRICE)ary[n]["price_type"].AsInt;
                    info.price = ary[n]["price"].AsInt;

                    MBGlobal.Instance().mListPackageInfo.Add(info);

                    if (info.available)
                    {
                        MBUserInfo.Instance.isPurchasedPackageItem = true;
                    }
                }
            }
        }

        if (node["review_reward"] != null)
        {
            MBUserInfo.Instance.reviewReward = node["review_reward"].AsInt == 1? true : false;
        }
        

        // 게임 설정
        SimpleJSON.JSONArray optionInfo = node["game_setting_info"].AsArray;
        if (optionInfo == null)
        {
            MBGlobal.Instance().SettingData.m_eLanguage = MB_LANGUAGE.KOR; // 한국어만 지원

            MBGlobal.Instance().SettingData.m_bSoundBg = EncryptedPlayerPrefs.GetInt(MBSettingData.GetStringWithUID("SOUND_BG"), 1) == 1;

            MBGlobal.Instance().SettingData.m_bVibrate = EncryptedPlayerPrefs.GetInt(MBSettingData.GetStringWithUID("Vibrate"), 1) == 1;

            MBGlobal.Instance().SettingData.m_bSoundEffect = EncryptedPlayerPrefs.GetInt(MBSettingData.GetStringWithUID("SOUND_EFFECT"), 1) == 1;

            MBGlobal.Instance().SettingData.m_bNotification = EncryptedPlayerPrefs.GetInt(MBSettingData.GetStringWithUID("NOTIFICATION"), 1) == 1;

            MBSettingData.m_bLocalSoundOption = EncryptedPlayerPrefs.GetInt("LOCALSOUNDOPTION", 1) == 1;
        }
        else
        {
            // Values are positional: index 0 background sound, 1 effects, 2 language; a shorter
            // array leaves the later settings unchanged. Vibration always comes from local prefs.
            if (optionInfo.Count > 0)
            {//bg
                MBGlobal.Instance().SettingData.m_bSoundBg = optionInfo[0].AsInt == 1 ? true : false;
            }
            if (optionInfo.Count > 1)
            {//effect
                MBGlobal.Instance().SettingData.m_bSoundEffect = optionInfo[1].AsInt == 1 ? true : false;
            }
            if (optionInfo.Count > 2)
            {//language
                MBGlobal.Instance().SettingData.m_eLanguage = (MB_LANGUAGE)(optionInfo[2].AsInt);
            }
            MBGlobal.Instance().SettingData.m_bVibrate = EncryptedPlayerPrefs.GetInt(MBSettingData.GetStringWithUID("Vibrate"), 1) == 1;
        }

        //////////////// 게임머니 갱신

        if (node["game_money"] != null)
        {
            double nOldMoney = MBUserInfo.Instance.dGame_Money;
            MBUserInfo.Instance.dGame_Money = node["game_money"].AsDouble;
            // The change flag is updated only when a previous balance was nonzero, e.g. 0 to 1000
            // leaves it alone, 500 to 500 sets false and 500 to 800 sets true.
            if (nOldMoney != 0)
            {
                MBUserInfo.Instance.m_bChangeGameMoney = nOldMoney == MBUserInfo.Instance.dGame_Money ? false : true;
            }
        }

        //================================================//
        //유저 게임머니 보유한도 정보
        if (node["game_money_charge_cnt"] != null)
        {
            MBUserInfo.Instance.nGame_Money_Charge_Cnt = node["game_money_charge_cnt"].AsInt;
        }
        if (node["game_money_charge_update_time"] != null)
        {
            // Parsed from the string form with Convert.ToInt64, so values beyond int range are
            // kept whole.
            MBUserInfo.Instance.lGame_Money_Charge_Update_Time = System.Convert.ToInt64((string)node["game_money_charge_update_time"]);
        }

        if (node["game_money_charge_reset_time"] != null)
        {
            MBUserInfo.Instance.lGame_Money_Charge_Reset_Time = System.Convert.ToInt64((string)node["game_money_charge_reset_time"]);
        }
        //================================================//

        //////////////// 안심금 갱신
        if (node["game_safe_money"] != null)
        {
            MBUserInfo.Instance.dGame_Safe_Money = node["game_safe_money"].AsDouble;
        }

        // 몇번째까지 개방되었는지
        if (node["open_best_channel"] != null)
        {
            MBUserInfo.Instance.nOpen_Best_Channel = node["open_best_channel"].AsInt;
            Debug.LogRed("open_best_channel: " + MBUserInfo.Instance.nOpen_Best_Channel.ToString());
        }

        //////////////// 배속.
        if (node["open_best_channel_speed"] != null)
        {
            MBUserInfo.Instance.nOpen_Best_Channel_Speed = node["open_best_channel_speed"].AsInt;
            Debug.LogRed("open_best_channel_speed: " + MBUserInfo.Instance.nOpen_Best_Channel_Speed.ToString());
        }

        ////////////////  gender_type.
        if (node["gender_type"] != null)
        {
            MBUserInfo.Instance.nGenderType = node["gender_type"].AsInt;
        }

        ////////////////  gender_catergy.
        if (node["gender_catergy"] != null)
        {
            // The value of gender_catergy is stored in nBornedYear; RequestSaveGender sends the
            // same data under the key "category".
            MBUserInfo.Instance.nBornedYear = node["gender_catergy"].AsInt;
        }

        ////////////////  is_comebackUser.
        if (node["is_comebackUser"] != null)
        {
            MBUserInfo.Instance.IsComeBackUser = node["is_comebackUser"].AsBool;
        }

        ////////////////  my_message_send_cnt.
        if (node["my_message_send_cnt"] != null)
        {
            MBUserInfo.Instance.m_MessageCnt = node["my_message_send_cnt"].AsInt;
        }

        ////////////////  우정 슬롯 이벤트 cnt
        if (node["my_sp_event_info"] != null)
        {
            // Expects at least two elements: index 0 is the slot count and index 1 a numeric time
            // string, which long.Parse reads before conversion to Korea time.
            SimpleJSON.JSONArray spEventInfo = node["my_sp_event_info"].AsArray;
            MBUserInfo.Instance.m_eventSlotCnt = spEventInfo[0].AsInt;
            string sTime = (string)spEventInfo[1];
            MBUserInfo.Instance.m_eventSlotDate = MBUtil.ConvertDateToKoreaTime(long.Parse(sTime));
        }
        ////////////////  first_percent
        if (node["is_first_percent"] != null && node["g_money_percent"] != null)
        {
            MBUserInfo.Instance.m_nKnowBuyIn = node["is_first_percent"].AsInt;
            MBUserInfo.Instance.m_nSelectBuyInOption = node["g_money_percent"].AsInt;

            Debug.Log(string.Format("# BUY-IN, PERCENT:{0} FIRST:{1}", MBUserInfo.Instance.m_nSelectBuyInOption, MBUserInfo.Instance.m_nKnowBuyIn));
        }
        else
        {
            Debug.Log("# BUY-IN, 유저정보에 포함안됨.");
        }

        if(node["game_money_basic_charge_quantity"] != null)
        {
            MBDesignData.refillMoneyResetData.game_money_basic_charge_quantity = node["game_money_basic_charge_quantity"].AsDouble;
        }

        if (node["game_money_charge_total"] != null)
        {
            MBDesignData.refillMoneyResetData.game_money_charge_total = node["game_money_charge_total"].AsDouble;
        }

        if(node["game_money_charge_multiple"] != null)
        {
            MBDesignData.refillMoneyResetData.game_money_charge_multiple = node["game_money_charge_multiple"].AsInt;
        }

        // 비정상 환수의 경우 다시 뽑을 아이템 ID
        if(node["refund_random_buff_id"] != null)
        {
            MBDesignData.m_nRandomItem_InGame = node["refund_random_buff_id"].AsInt;
        }

        // IsOpenVIP is true only for is_vip_start 1; any other value or a missing key clears it.
        if(node["is_vip_start"] != null)
        {
            if(node["is_vip_start"].AsInt == 1)
                MBGlobal.Instance().IsOpenVIP = true;
            else
                MBGlobal.Instance().IsOpenVIP = false;
        }
        else
        {
            MBGlobal.Instance().IsOpenVIP = false;
        }

        // Each VIP field is overwritten only when present. IsVIP follows type > 0, e.g. type 0
        // gives false, and stays unchanged when type is absent.
        if(node["vip_chk"] != null)
        {
            var vipchkNode = node["vip_chk"];
            if(vipchkNode["type"] != null)
            {
                MBUserInfo.Instance.m_VIPinfo.type = vipchkNode["type"].AsInt;
                MBGlobal.Instance().IsVIP = MBUserInfo.Instance.m_VIPinfo.type > 0;
            }
            if (vipchkNode["chk_money"] != null)
            {
                MBUserInfo.Instance.m_VIPinfo.chk_money = vipchkNode["chk_money"].AsInt;
            }
            if (vipchkNode["next_need_money"] != null)
            {
                MBUserInfo.Instance.m_VIPinfo.next_need_money = vipchkNode["next_need_money"].AsInt;
            }
            if (vipchkNode["start_time"] != null)
            {
                MBUserInfo.Instance.m_VIPinfo.start_time = vipchkNode["start_time"].AsDouble;
            }
            if (vipchkNode["expire_time"] != null)
            {
                MBUserInfo.Instance.m_VIPinfo.expire_time = vipchkNode["expire_time"].AsDouble;
            }
        }
        
        // Runs last, so the top bar shows the values just written.
        MBTopInfomation.Instance.UpdateUI();
    }

    // 무료 팩 구매 정보를 파싱
    void parseFreePackInfo(SimpleJSON.JSONNode node)
    {
        // The null guard comes before the clear, so a null node keeps the previous list.
        if (node == null) return;
        
        // The list is replaced on every call with a node, even when freecardpack_info is missing.
        MBGlobal.Instance().mListFreePackInfo.Clear();

        SimpleJSON.JSONArray ary = node["freecardpack_info"].AsArray;

        if (ary != null)
        {
            for (int n = 0; n < ary.Count; n++)
            {
                MBFreePackInfo info = new MBFreePackInfo();
                info.id = ary[n]["id"].AsInt;
                info.userCount = ary[n]["user_cnt"].AsInt;
                info.maxCount = ary[n]["max_cnt"].AsInt;
                // The next-add time arrives as a string and is converted to long.
                info.nextAddtime = System.Convert.ToInt64((string)ary[n]["next_addtime"]);
                info.shopType = (MB_SHOP_TYPE_ITEM)ary[n]["type"].AsInt;
                info.eTypePrice = (MB_SHOP_TYPE_PRICE)ary[n]["price_type"].AsInt;
                info.nPrice = ary[n]["price"].AsInt;

                // Only packs with a user_cnt above 0 are kept, e.g. user_cnt 0 is dropped even if
                // max_cnt is 5.
                if (info.userCount > 0)
                {
                    MBGlobal.Instance().mListFreePackInfo.Add(info);
                }
            }
            
            //UI 갱신
            MBGlobal.Instance().UpdateStoreFreePackCount();
        }        
    }

    /// <summary>
    /// Sends gender type and age category; no local state changes, and OnDone follows regardless of
    /// the outcome.
    /// </summary>
    public IEnumerator RequestSaveGender(int nGenderType, int nAge, NetResponse result = null)
    {
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncSaveGender");

        writer.WriteObjectStart();

        writer.WritePair("type", nGenderType);
        writer.WritePair("category", nAge);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        result.OnDone();
    }

    public IEnumerator RequestFuncSaveTutorial(string serialData, NetResponse result = null)
    {
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncSaveTutorial");

        writer.WriteObjectStart();

        // The serialized tutorial string is sent as given, without checking.
        writer.WritePair("tutorial", serialData);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        result.OnDone();
    }

    /// <summary>
    /// 서버 시간 전송.
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    public IEnumerator RequestFuncServerTime(NetResponse result = null)
    {
        // Empty parameter object; only the command name matters.
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();
        WriteRequestHeder(writer, "FuncServerTime");
        writer.WriteObjectStart();
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        // 시간 요청에 실패하였을 경우 재시도하지 않도록 한다.(강제 업데이트 자리임.)
        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result, true, true));

        // After a success while the game scene is active, the scene is marked with bServerDie true
        // and bReadyRespone false; outside that scene nothing changes.
        if (result.isSuccess() && MBSceneManager.Instance().GetCurrentSceneState().m_eScene == MB_SCENE._013_GAME)
        {
            MBGamePlayManager.Instance().m_SceneGame.bServerDie   = true;
            MBGamePlayManager.Instance().m_SceneGame.bReadyRespone = false;
        }

        result.OnDone();
    }

    public IEnumerator RequestFuncSeasonInfo(NetResponse result = null)
    {
        // The month count is fixed at 3, and the command string sent is "RequestFuncSeasonInfo".
        int nMonth = 3;
        JsonWriterWrapper writer = new JsonWriterWrapper();
        writer.WriteObjectStart();
        WriteRequestHeder(writer, "RequestFuncSeasonInfo");
        writer.WriteObjectStart();
        writer.WritePair("month", nMonth);
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        if (result == null)
        {
            result = new NetResponse();
        }

        // 시즌 종료 상태 에러 무시.
        result.ignoreRetcodes = new int[] { 1330 };

        // With the listed code ignored, NetCall treats it as a non-error and the coroutine
        // continues to OnDone.
        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        if (result.isSuccess())
        {
            int nPoint = result.retdata["user_total_point"].AsInt;

            int nPass = result.retdata["user_pass"].AsInt;

            SimpleJSON.JSONArray ary = result.retdata["tier_info"].AsArray;
        }

        result.OnDone();
    }

    // 닉변카드 사용.
    public IEnumerator RequestFuncChangeNicknameByItem(string strNickname, Container<int> errorCode = null, NetResponse result = null)
    {
        JsonWriterWrapper writer = new JsonWriterWrapper();

        writer.WriteObjectStart();

        WriteRequestHeder(writer, "FuncChangeNickNameByItem");

        writer.WriteObjectStart();

        // The type is the constant "CHANGE_NICK"; only new_nick varies.
        writer.WritePair("type", "CHANGE_NICK");
        writer.WritePair("new_nick", strNickname);

        writer.WriteObjectEnd();

        writer.WriteObjectEnd();

        if (result == null)
        {
            result = new NetResponse();
        }

        // These codes are ignored by NetCall so that they reach the caller through errorCode
        // instead of the general error path.
        result.ignoreRetcodes = new int[] { 1100, 1101, 1102, 1103 };

        yield return StartCoroutine(NetCall(MBUtil.StrToByteArray(writer.ToString()), result));

        // errorCode always receives the server retcode after the call, whether or not it
        // succeeded.
        if (errorCode != null)
        {
            errorCode.contents = result.retcode;
        }

        if (result.isSuccess())
        {
            // On success with an empty nickname, the code is overwritten with 1103 so the caller
            // treats the attempt as rejected.
            if (string.IsNullOrEmpty(strNickname) && errorCode != null)
            {
                // 의미 없는 닉네임 설정 시도!
                errorCode.contents = 1103;
            }
        }

        // Called on every path, after errorCode is final.
        result.OnDone();
    }
}
