/*
 * Wraps Kakao game SDK leaderboard calls: it saves the local player's profile, tutorial and
 * matchmaking values as properties on their ranking entry, and loads their own ranking, friend
 * rankings and the global top list into MBFriendInfo objects. Loads report through SDK callbacks,
 * and their results land in static lists, a dictionary, MBUserInfo and counters when the callback
 * runs, so callers read TopRankers, FriendRanks or LoadMyRankState only after that. Requests share
 * the static leaderloardID, which each method overwrites just before its SDK call. The property
 * keys written by the save methods are the ones the load methods read back, with fixed fallbacks
 * when a key is absent.
 */
using Kakaogame.SDK;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

// kakao3 - 카카오에서 리더보드 관련 구현
class LeaderBoardForKakao : MonoBehaviour
{
    /// <summary>
    /// Progress of the latest GetMyRanking request: kNone while it is pending (or before any call),
    /// then kSuccess or kFail once the SDK callback has run.
    /// </summary>
    public enum eSTATE
    {
        kNone = 0,
        kSuccess = 1,
        kFail = 2
    }

    /// <summary>
    /// Main leaderboard used by the tutorial, couple-info, own-ranking and top-rank loads whenever
    /// no other board ID is passed in.
    /// </summary>
    public static string LeaderBoardID = string.Empty;
    /// <summary>
    /// Board used only by the friend loads (GetFriendsRankings and GetFriendsRank).
    /// </summary>
    public static string FriendsLeaderBoardID = string.Empty;
    public static string kakao_leaderboard_id_challenge = string.Empty;
    /// <summary>
    /// Shared by every request method; each assigns it right before calling the SDK, so its value
    /// only reflects the most recent request.
    /// </summary>
    static private string leaderloardID = string.Empty;

    /// <summary>
    /// Ranking property keys: the save methods write under these names and the load methods look
    /// them up, so renaming one splits what is saved from what is read.
    /// </summary>
    public const string rankingKeyName = "nickName";
    public const string rankingKeyURL = "profileURL";
    /// <summary>
    /// Holds "1" or "0" from the open-profile setting; loaders keep the profile URL only when it
    /// reads "1", and treat a missing key as "1".
    /// </summary>
    public const string rankingKeyOption = "profileOption";
    public const string rankingKeyPRMsg = "prmessage";
    public const string rankingKeyTutorial = "tutorialState";
    public const string rankingKeyOpenAge = "openage";
    public const string rankingKeyLastLoginTime = "lastLoginTime";

    /// <summary>
    /// Challenge win and defeat counts, read back as strings with "0" when the key is absent.
    /// </summary>
    public const string rankingKey_challenge_w = "challenge_w";
    public const string rankingKey_challenge_p = "challenge_p";


    static eSTATE m_load_my_rank_state = eSTATE.kNone;
    public static eSTATE LoadMyRankState { get { return m_load_my_rank_state; } }

    /// <summary>
    /// Stay null until GetTopRank's callback first runs, and are set back to null when a new
    /// GetTopRank request starts, so null means not loaded yet.
    /// </summary>
    static List<MBFriendInfo> m_topRankers = null;
    static List<MBFriendInfo> m_topRankers_Challenge = null;
    public static List<MBFriendInfo> TopRankers { get { return m_topRankers; } }
    public static List<MBFriendInfo> TopRankers_Challenge { get { return m_topRankers_Challenge; } }

    static List<MBFriendInfo> m_worldRankersWithMe = null;
    public static List<MBFriendInfo> WorldRankersWithMe { get { return m_worldRankersWithMe; } }

    /// <summary>
    /// Friend ranking list built by GetFriendsRank; the lookup helpers below search it and return
    /// null while it is still null.
    /// </summary>
    static List<MBFriendInfo> m_friend_ranks = null;
    /// <summary>
    /// Game-server friend entries keyed by Kakao player ID; assigned from outside through
    /// FriendRanksGameServer and updated in place by GetFriendsRankings.
    /// </summary>
    static Dictionary<string, MBFriendInfo> m_friend_ranks_gamesever = null;
    /// <summary>
    /// Starts as an empty list, unlike the other collections, which start null.
    /// </summary>
    static List<MBFriendInfo> m_friend_ranks_gameserver_buffer = new List<MBFriendInfo>();
    public static List<MBFriendInfo> FriendRanks { get { return m_friend_ranks; } }
    public static Dictionary<string, MBFriendInfo> FriendRanksGameServer
    {
        get { return m_friend_ranks_gamesever; }
        set
        {
            m_friend_ranks_gamesever = value;
        }
    }

    public static List<MBFriendInfo> FriendRanksGameServerBuffer
    {
        get
        {
            return m_friend_ranks_gameserver_buffer;
        }
        set
        {
            m_friend_ranks_gameserver_buffer = value;
        }
    }

    /// <summary>
    /// Total player counts reported by GetMyRanking, for the default board and for a passed-in
    /// board respectively.
    /// </summary>
    public static long rankTotalCnt = 0;
    public static long rankTotalCnt_Challenge = 0;
    //---------------------------------------------------------------------
    static KGResultCallback onResultCallbackSetRankingProperty = null;
    static KGResultWithMyRankingDataCallback onResultCallbackLoadMyRanking = null;
    static KGResultWithMyRankingDataCallback onResultCallbackLoadMyRanking_Challenge = null;
    static KGResultWithFriendRankingDataCallback onResultCallbackLoadFriendRankings = null;

    /// <summary>
    /// 자신의 정보 저장.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    static public void SetInfo(string key, string value) //kakao3 - 카카오 리더보드 키 셋팅
    {
        // Fire-and-forget: the callback only logs, so a failed save is not retried or reported to
        // the caller.
        KGLeaderboard.SaveRankingProperty(key, value, (result) =>
        {
            if (((KGApiResult)result).isSuccess)
            {
                Debug.Log1(string.Format("===>> {0} SetInfo : {1}", key, value));
            }
            else
            {
                Debug.Log1("SetInfo Failed");
            }
        });

    }

    static public void SetInfoes()  //kakao3 - 카카오 리더보드 키 셋팅
    {
        // All three values go out in one SDK call, so they reach the server together;
        // profileOption is stored as "1" or "0" and later decides whether other players see this
        // profile URL.
        Dictionary<string, object> properties = new Dictionary<string, object>
        {
            { rankingKeyName, MBUserInfo.Instance.strNickname },
            { rankingKeyURL, MBUserInfo.Instance.ProfileURL },
            { rankingKeyOption, (MBGlobal.Instance().SettingData.m_bIsOpenProfile ? "1" : "0")}
        };

        // The success branch is empty, so the result is neither logged nor handled.
        KGLeaderboard.SaveRankingProperties(properties, result =>
        {
            if (((KGApiResult)result).isSuccess)
            {
            }
        });
    }

    // 튜토오리얼
    static public void SaveTutorialState(string _strTuto)   //kakao3 - 카카오 리더보드 키 셋팅
    {
        // The string saved here is the one GetMakeStringTutorial builds, which LoadTutorialState
        // later splits back into a count and a value.
        SetInfo(rankingKeyTutorial, _strTuto);
    }

    /// <summary>
    /// Builds a two-digit count followed by a JSON-style object with keys "0" through "32", each
    /// quoted value being the PlayerPrefs TUTORIAL_n int (default 0) or "0" on reset. For example,
    /// with only step 1 saved as 1 the result starts 33{"0":"0","1":"1", and ends ,"32":"0"}.
    /// </summary>
    static public string GetMakeStringTutorial(bool bReset) //튜토 초기화
    {
        StringBuilder sb = new StringBuilder();

        // The count prefix must stay two digits, because the readers take exactly the first two
        // characters as the count.
        sb.Append(string.Format("{0}", 33));

        // The loop bound, the prefix and the nCnt == 32 check for the closing brace must change
        // together, or the object is left unclosed or the count disagrees with the keys.
        for (int nCnt = 0; nCnt < 33; nCnt++)
        {
            if (nCnt == 0)
            {
                sb.Append("{");
            }
            else
            {
                sb.Append(",");

            }

            sb.Append(string.Format("\"{0}\"", nCnt));
            sb.Append(':');


            // Reset writes "0" for every step and also deletes the per-user PlayerPrefs key, so
            // the local copy is cleared along with the string.
            if (bReset)
            {
                sb.Append("\"0\"");

                string strTmp = string.Format("TUTORIAL_{0}", nCnt);
                PlayerPrefs.DeleteKey(MBSettingData.GetStringWithUID(strTmp));
            }
            else
            {
                string strTmp = string.Format("TUTORIAL_{0}", nCnt);
                sb.AppendFormat("\"{0}\"", PlayerPrefs.GetInt(MBSettingData.GetStringWithUID(strTmp), 0));
            }

            if (nCnt == 32)
            {
                sb.Append('}');
            }
        }

        return sb.ToString();
    }

    /// <summary>
    /// Rebuilds the tutorial string from the local PlayerPrefs values (not a reset), saves it to
    /// the leaderboard, and applies it to MBUserInfo the same way LoadTutorialState does.
    /// </summary>
    static public void InitTutorialState()
    {
        MBLogFileManager.Instance().SaveList(false);

        string strTuto = GetMakeStringTutorial(false);
        SaveTutorialState(strTuto);

        // The count is the first two characters of the string built above; int.Parse reads "33"
        // from it.
        string strCnt = strTuto.Substring(0, 2);
        string strValue = strTuto.Substring(1, strTuto.Length - 1);

        MBUserInfo.Instance.m_strTutorialState = strValue;
        MBUserInfo.Instance.nTutorialMaxCnt = int.Parse(strCnt);
        // Runs after both fields are assigned, since it works from the state string and max count
        // just set.
        MBUserInfo.Instance.SetTutorialList();
    }


    /// <summary>
    /// Reads the tutorial property from the player's own ranking entry; if the key is missing,
    /// empty or fails to parse, InitTutorialState rebuilds it from local values and saves it back.
    /// </summary>
    static public void LoadTutorialState() //kakao3 - 카카오 리더보드 키 가져오기
    {
        leaderloardID = LeaderBoardID;

        KGLeaderboard.LoadMyRanking(leaderloardID, (result, rankingInfo, totalPlayerCount) =>
        {
            // 리더보드 가져왔는지 확인하는 bool
            MBUserInfo.Instance.IsTutorialLoadComplete = true;

            if (((KGApiResult)result).isSuccess)
            {
                Dictionary<string, object> properties = rankingInfo.rankingProperties;
                if (properties.ContainsKey(rankingKeyTutorial))
                {
                    string strTutorialState = Convert.ToString(properties[rankingKeyTutorial]);
                    if (string.IsNullOrEmpty(strTutorialState))
                    {
                        MBLogFileManager.Instance().SetAddFileList("Init Tutorial", "Null Or Empty");

                        Debug.LogError("Null Or Empty");
                        InitTutorialState();
                    }
                    else
                    {
                        // A string shorter than two characters makes Substring throw, and
                        // non-digit leading characters make int.Parse throw; both land in the
                        // catch and trigger the rebuild.
                        try
                        {
                            // json 포맷 불러오기
                            string strCnt = strTutorialState.Substring(0, 2);
                            string strValue = strTutorialState.Substring(1, strTutorialState.Length - 1);

                            MBUserInfo.Instance.m_strTutorialState = strValue;
                            MBUserInfo.Instance.nTutorialMaxCnt = int.Parse(strCnt);
                            MBUserInfo.Instance.SetTutorialList();
                        }

                        catch (Exception)
                        {
                            MBLogFileManager.Instance().SetAddFileList("Init Tutorial", "Exception TutorialState");

                            Debug.LogError("Exception TutorialState");
                            InitTutorialState();
                        }
                    }
                }
                else
                {
                    MBLogFileManager.Instance().SetAddFileList("Init Tutorial", "No Have Properties");

                    Debug.LogError("No Have Properties");
                    InitTutorialState();
                }

            }
            else
            {
                MBLogFileManager.Instance().SetAddFileList("Init Tutorial", "kakao3 - GetMyRecommandCoupleInfo(), failed, result code:");

                Debug.LogError("kakao3 - GetMyRecommandCoupleInfo(), failed, result code:" + ((KGApiResult)result).code); //kakao3 - 카카오 리더보드 키 가져오기
            }
        });
    }

    /// <summary>
    /// Issues two independent SetInfo saves; neither waits for the other, and the log line runs
    /// before either result comes back.
    /// </summary>
    static public void SetMyRecommandCoupleInfo(string strPRMessage, string strOpenAge) //kakao3 - 카카오 기존 리더보드 형태에 맞춰 커플맺기에 필요한 정보 저장
    {
        SetInfo(rankingKeyPRMsg, strPRMessage);

        SetInfo(rankingKeyOpenAge, strOpenAge);

        Debug.Log(string.Format("kakao3 - SetMyRecommandCoupleInfo(), strPRMessage:{0}, strOpenAge:{1}", strPRMessage, strOpenAge));
    }

    /// <summary>
    /// 추천해줘!!!! 리스트의 자신의 소개글, open_age(공개대상: 전체 OR 친구)
    /// </summary>
    static public void GetMyRecommandCoupleInfo() //kakao3 - 카카오 리더보드에서 자기 점수 가져오기?
    {
        Debug.Log("kakao3 - GetMyRecommandCoupleInfo()");

        leaderloardID = LeaderBoardID;

        KGLeaderboard.LoadMyRanking(leaderloardID, (result, rankingInfo, totalPlayerCount) =>
        {
            if (((KGApiResult)result).isSuccess)
            {
                Dictionary<string, object> properties = rankingInfo.rankingProperties;
                if (properties.ContainsKey(rankingKeyPRMsg))
                {
                    FMRecommandCouple.s_MyData.pr_message = Convert.ToString(properties[rankingKeyPRMsg]);
                }

                if (properties.ContainsKey(rankingKeyOpenAge))
                {
                    string strOpen = Convert.ToString(properties[rankingKeyOpenAge]);

                    //빈 문자열이면, 공개대상을 친구로
                    if (!string.IsNullOrEmpty(strOpen))
                    {
                        // "1" maps to 1 and any other non-empty value, such as "0", maps to 0; an
                        // empty string falls to the else branch and also gives 1.
                        FMRecommandCouple.s_MyData.open_age = (strOpen.Equals("1")) ? 1 : 0;
                    }
                    else
                    {
                        FMRecommandCouple.s_MyData.open_age = 1;
                    }

                }
            }
            else
            {
                Debug.Log("kakao3 - GetMyRecommandCoupleInfo(), failed, result code:" + ((KGApiResult)result).code);

            }
        });
    }

    /// <summary>
    /// An empty leaderBoard loads the main board into the regular score and rank fields; any other
    /// ID loads that board into the challenge fields. Profile, nickname, last-login and challenge
    /// properties are copied in both cases, and the result is written into the passed userInfo when
    /// the callback runs.
    /// </summary>
    static public void GetMyRanking(MBFriendInfo userInfo, string leaderBoard = "") //kakao3 - 자기 점수, 글로벌 랭킹 가져오기
    {
        
        Debug.Log("kakao3 - GetMyRanking()");

        // Captured by the callback, so the board choice is kept even if leaderloardID is
        // overwritten before the response arrives.
        bool isDefault = true;
        if (string.IsNullOrEmpty(leaderBoard))
        {
            leaderloardID = LeaderBoardID;
        }
        else
        {
            leaderloardID = leaderBoard;
            isDefault = false;
        }

        // Reset before the request so a poller never sees the previous call's kSuccess or kFail
        // while this one is pending.
        m_load_my_rank_state = eSTATE.kNone;

        KGLeaderboard.LoadMyRanking(leaderloardID, (result, rankingInfo, totalPlayerCount) =>
        {
            if (((KGApiResult)result).isSuccess)
            {
                if (isDefault)
                {
                    rankTotalCnt = totalPlayerCount;

                    userInfo.dScore = rankingInfo.score;
                    userInfo.dGlobalScore = rankingInfo.score;
                    userInfo.nGlobalRanking = rankingInfo.rank;
                    userInfo.nGlobalRankingCurrent = rankingInfo.rank;
                    // Rank 0 means no entry on the board for the period, so the player is marked
                    // as not played this week.
                    userInfo.bPlayThisWeek = rankingInfo.rank == 0 ? false : true;
                }
                else
                {
                    rankTotalCnt_Challenge = totalPlayerCount;

                    userInfo.dChallengeScore = rankingInfo.score;
                    userInfo.dChallengeGlobalScore = rankingInfo.score;
                    userInfo.nChallengeGlobalRanking = rankingInfo.rank;
                    userInfo.nChallengeGlobalRankingCurrent = rankingInfo.rank;
                }


                Dictionary<string, object> properties = rankingInfo.rankingProperties;
                // Absent properties fall back to a single space for the URL, empty for the
                // nickname and "0" for the last-login time and challenge counts.
                string url = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";
                string nickname = (properties.ContainsKey(rankingKeyName)) ? (string)properties[rankingKeyName] : string.Empty;

                string strLastTime = (properties.ContainsKey(rankingKeyLastLoginTime)) ? (string)properties[rankingKeyLastLoginTime] : "0";

                // 챌린지 추가
                string strWinCnt = (properties.ContainsKey(rankingKey_challenge_w)) ? (string)properties[rankingKey_challenge_w] : "0";
                string strLoseCnt = (properties.ContainsKey(rankingKey_challenge_p)) ? (string)properties[rankingKey_challenge_p] : "0";


                userInfo.strChallengeWin = strWinCnt;
                userInfo.strChallengeDefeat = strLoseCnt;

                userInfo.strProfileUrl = url;

                // A nickname the caller already holds wins over the one stored on the leaderboard.
                if (string.IsNullOrEmpty(userInfo.strNickname))
                {
                    userInfo.strNickname = nickname;
                }

                userInfo.strLastLoginTime = strLastTime;
                // kakao3 - 랭킹 키 확인
                Debug.Log(string.Format("rank : {0} , playerId :{1} , score {2}  kakao3 - rankingProperties count {3}", rankingInfo.rank, rankingInfo.playerId, rankingInfo.score, properties.Count));
                foreach (var i in properties)
                {
                    Debug.Log(string.Format("kakao3 - rankingProperties key:{0} value{1} ",i.Key, i.Value));
                }
                m_load_my_rank_state = eSTATE.kSuccess;
                Debug.Log("kakao3 - GetMyRanking(), success, name:" + userInfo.strNickname + ", rank:" + rankingInfo.rank);
            }
            else
            {
                m_load_my_rank_state = eSTATE.kFail;
                Debug.Log("kakao3 - GetMyRanking(), failed, result code:" + ((KGApiResult)result).code + " " + ((KGApiResult)result).description);
            }
        });
    }

    /// <summary>
    /// Refreshes the given Kakao players from the friend board into both MBUserInfo.listGameFriends
    /// and FriendRanksGameServer, matching by player ID. An entry without a player object is
    /// removed from both collections; otherwise any matching entries get rank, score, name,
    /// profile, last-login, challenge and online data. OnComplet runs after success and after
    /// failure.
    /// </summary>
    static public void GetFriendsRankings(List<string> playerIds, System.Action OnComplet) //kakao3 - 특정 플레이어의 정보 가져오기(앱 실행 시, 친구와 데이터 싱크 맞추기)
    {
        leaderloardID = FriendsLeaderBoardID;

        KGFriendLeaderboard.LoadPlayersRankings(playerIds, leaderloardID, (result, friendRankingInfos) => // kakao3 - 카카오 reaaderboard에서 리스트에 있는 해당 유저 정보 리스트 전부 불러옴
        {
            if (((KGApiResult)result).isSuccess)
            {
                foreach (KGFriendRankingInfo friendRankingInfo in friendRankingInfos)
                {
                    var rank = friendRankingInfo.rank;
                    var score = friendRankingInfo.score;
                    Dictionary<string, object> properties = friendRankingInfo.rankingProperties;
                    string playerId = friendRankingInfo.playerId;
                    bool isLocalPlayer = friendRankingInfo.isLocalPlayer;
                    KGPlayer player = friendRankingInfo.player;

                    // No player object for an ID is treated as a player who is gone, so they are
                    // dropped rather than updated.
                    if (player == null)
                    {
                        MBFriendInfo findApp = MBUserInfo.Instance.listGameFriends.Find(f => f.KakaoPlayerID == playerId);
                        if (findApp != null)
                        {
                            MBUserInfo.Instance.listGameFriends.Remove(findApp);
                        }

                        if (FriendRanksGameServer.ContainsKey(playerId))
                        {
                            FriendRanksGameServer.Remove(playerId);
                        }
                    }
                    else
                    {
                        MBFriendInfo findApp = MBUserInfo.Instance.listGameFriends.Find(f => f.KakaoPlayerID == playerId);

                        // Despite its name this holds the profileOption flag, not a URL; "1" (or a
                        // missing key) keeps the profile URL, anything else blanks it to a single
                        // space.
                        string url = (properties.ContainsKey(rankingKeyOption)) ? (string)properties[rankingKeyOption] : "1";

                        if (findApp != null)
                        {

                            findApp.nGlobalRanking = rank;
                            findApp.nFriendRanking = rank;
                            findApp.nGlobalRankingCurrent = rank;
                            findApp.dScore = score;
                            findApp.dGlobalScore = score;
                            // The rank is written to the global, friend and current-global fields
                            // alike, so all three show the friend board position.
                            findApp.strNickname = (properties.ContainsKey(rankingKeyName)) ? (string)properties[rankingKeyName] : string.Empty;

                            if (url == "1")
                            {
                                findApp.strProfileUrl = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";
                            }
                            else
                            {
                                findApp.strProfileUrl = " ";
                            }

                            findApp.strLastLoginTime = (properties.ContainsKey(rankingKeyLastLoginTime)) ? (string)properties[rankingKeyLastLoginTime] : "0";

                            string strWinCnt = (properties.ContainsKey(rankingKey_challenge_w)) ? (string)properties[rankingKey_challenge_w] : "0";
                            string strLoseCnt = (properties.ContainsKey(rankingKey_challenge_p)) ? (string)properties[rankingKey_challenge_p] : "0";

                            findApp.strChallengeWin = strWinCnt;
                            findApp.strChallengeDefeat = strLoseCnt;

                            Debug.LogDarkPuple($"######### [ISONLINE][0] LoadPlayersRankings, playerID : {player.playerId}, isOnline : {player.isOnline}");
                            // Online keeps a nonzero location already known and only lifts 0 to 1;
                            // offline always resets to 0.
                            if (player.isOnline)
                            {
                                if (findApp.online_location == 0) findApp.online_location = 1;
                            }
                            else
                            {
                                findApp.online_location = 0;
                            }

                            findApp.bPlayThisWeek = rank == 0 ? false : true;
                        }

                        if (FriendRanksGameServer.ContainsKey(playerId))
                        {
                            FriendRanksGameServer[playerId].nGlobalRanking = rank;
                            FriendRanksGameServer[playerId].nFriendRanking = rank;
                            FriendRanksGameServer[playerId].nGlobalRankingCurrent = rank;
                            FriendRanksGameServer[playerId].dScore = score;
                            FriendRanksGameServer[playerId].dGlobalScore = score;
                            FriendRanksGameServer[playerId].strNickname = (properties.ContainsKey(rankingKeyName)) ? (string)properties[rankingKeyName] : "";
                            // This URL is overwritten by the profileOption branch just below.
                            FriendRanksGameServer[playerId].strProfileUrl = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";

                            if (url == "1")
                            {
                                FriendRanksGameServer[playerId].strProfileUrl = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";
                            }
                            else
                            {
                                FriendRanksGameServer[playerId].strProfileUrl = " ";
                            }

                            FriendRanksGameServer[playerId].strLastLoginTime = (properties.ContainsKey(rankingKeyLastLoginTime)) ? (string)properties[rankingKeyLastLoginTime] : "0";
                            Debug.LogDarkPuple($"######### [ISONLINE][1] LoadPlayersRankings, playerID : {player.playerId}, isOnline : {player.isOnline}");
                            string strWinCnt = (properties.ContainsKey(rankingKey_challenge_w)) ? (string)properties[rankingKey_challenge_w] : "0";
                            string strLoseCnt = (properties.ContainsKey(rankingKey_challenge_p)) ? (string)properties[rankingKey_challenge_p] : "0";

                            FriendRanksGameServer[playerId].strChallengeWin = strWinCnt;
                            FriendRanksGameServer[playerId].strChallengeDefeat = strLoseCnt;

                            // When the same player is also in listGameFriends, the location
                            // computed for it is copied over so both collections agree; otherwise
                            // the online flag is applied directly.
                            if (findApp != null)
                            {
                                 FriendRanksGameServer[playerId].online_location = findApp.online_location;
                            }
                            else
                            {
                                if (player.isOnline)
                                {
                                    if(FriendRanksGameServer[playerId].online_location == 0)FriendRanksGameServer[playerId].online_location = 1;
                                }
                                else
                                {
                                    FriendRanksGameServer[playerId].online_location = 0;
                                }
                            }

                            FriendRanksGameServer[playerId].bPlayThisWeek = rank == 0 ? false : true;
                        }
                    }
                }

                if (OnComplet != null)
                {
                    OnComplet();
                }
            }
            else
            {
                Debug.LogRed(string.Format("LoadPlayersRankings Fail. code : {0} desc : {1} message : {2}", ((KGApiResult)result).code, ((KGApiResult)result).description, ((KGApiResult)result).message));
                // The failure popup shows the unknown-error text with the SDK result code in
                // parentheses; OnComplet still runs afterwards so the caller is not left waiting.
                MBUIStateManager.Instance.PushPopupBasic1BtnOk(string.Empty, string.Format("{0}({1})", MBText.unknown_error, ((KGApiResult)result).code), 2, 34, false, true, false);

                if (OnComplet != null)
                {
                    OnComplet();
                }
            }
        });
    }

    /// <summary>
    /// Finds the entry in FriendRanks with the same NzPlayerId as friendInfo; returns null when
    /// friendInfo has no social info, the list is not loaded, or nothing matches.
    /// </summary>
    static public MBFriendInfo GetFriendInFriendRank(MBFriendInfo friendInfo) // kakao3 - 카카오 리더보드에서 현재 유저의 정보 가져옴
    {
        if (friendInfo.socialInfo == null)
            return null;

        if (m_friend_ranks == null)
            return null;

        for (int i = 0; i < m_friend_ranks.Count; ++i)
        {
            if (m_friend_ranks[i].socialInfo == null)
                continue;

            if (m_friend_ranks[i].socialInfo.NzPlayerId == friendInfo.socialInfo.NzPlayerId)
            {
                Debug.Log(friendInfo.strNickname + " ===>>  " + m_friend_ranks[i].socialInfo.NickName);
                return m_friend_ranks[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Returns the game-server entry's ProfileURL for a Kakao player ID, or an empty string when
    /// the dictionary is unset or has no such key.
    /// </summary>
    static public string GetFriendInProfileURL(string playerID)
    {
        if (FriendRanksGameServer == null)
            return string.Empty;

        if (FriendRanksGameServer.ContainsKey(playerID))
            return FriendRanksGameServer[playerID].ProfileURL;

        return string.Empty;
    }

    /// <summary>
    /// Rebuilds FriendRanks from the friend board. Without an SNS connection it only leaves an
    /// empty list, so lookups find nothing instead of seeing null.
    /// </summary>
    static public void GetFriendsRank() //kakao3 - 앱 실행 시, 카카오 친투 리더보드 불러옴(registNickname에서 호출)
    {
        if (!Kakao3.IS_SNS_CONNECT)
        {
            if (m_friend_ranks == null)
                m_friend_ranks = new List<MBFriendInfo>();
            m_friend_ranks.Clear();

            return;
        }

        leaderloardID = FriendsLeaderBoardID;

        KGFriendLeaderboard.LoadFriendRankings(leaderloardID, (result, friendRankingInfos) =>
        {
            // Cleared before the result is checked, so a failed load also leaves FriendRanks empty
            // rather than keeping the previous list.
            if (m_friend_ranks == null) // kakao3 - 1. 카카오 친구 : friend_rank(kakao friend info)
                m_friend_ranks = new List<MBFriendInfo>();
            m_friend_ranks.Clear();

            if (((KGApiResult)result).isSuccess)
            {
                Debug.Log("kakao3 - GetFriendsRank(), success, friendRankingInfos count:" + friendRankingInfos.Count);
                // Next rank handed to friends with rank 0; it grows only past ranked entries, so
                // with ranks 1, 2, 0, 0 in that order the two unranked friends both get friend
                // rank 3.
                int nCnt = 1;
                foreach (KGFriendRankingInfo friendRankingInfo in friendRankingInfos)
                {
                    MBFriendInfo userInfo = new MBFriendInfo();

                    userInfo.KakaoPlayerID = friendRankingInfo.playerId;
                    userInfo.isKakaoFriend = true;

                    userInfo.SetSocialUser(new SocialUser(friendRankingInfo.player));
                    // Score is cast to int before being stored, so any fractional part is dropped.
                    userInfo.dScore = (int)friendRankingInfo.score;                                //친구 점수
                    userInfo.dGlobalScore = (int)friendRankingInfo.score;

                    userInfo.nFriendRanking = friendRankingInfo.rank == 0
                        ? nCnt : friendRankingInfo.rank;
                    userInfo.nGlobalRankingCurrent = userInfo.nFriendRanking;
                    userInfo.nGlobalRanking = userInfo.nFriendRanking;                                              // 친구랭킹
                    Debug.Log($"kakao3 - GetFriendsRank(), add user: {userInfo.socialInfo.NickName} score {userInfo.dScore}");
                    Debug.LogDarkPuple($"######### [ISONLINE][2] LoadPlayersRankings, playerID : {friendRankingInfo.player?.playerId}, isOnline : {friendRankingInfo.player?.isOnline}");

                    // Without a player object the online location is left at its default.
                    if (friendRankingInfo.player != null)
                    {
                        if (friendRankingInfo.player.isOnline)
                        {
                            if (userInfo.online_location == 0) userInfo.online_location = 1;
                        }
                        else
                        {
                            userInfo.online_location = 0;
                        }
                    }

                    userInfo.bPlayThisWeek = friendRankingInfo.rank == 0 ? false : true;      // rank가 0이면 이번주 플레이 안함
                    Dictionary<string, object> properties = friendRankingInfo.rankingProperties;   // kakao3 - 카카오 리더보드에 각 유저의 정보를 properties를 통해 찾아냄. 프로필 사진, 이름, 기타 정보 등롤 수 있ㅇ음
                    string url = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";
                    // The fallback name is built from the rank, and the check below applies the
                    // same fallback when the stored nickname is present but empty.
                    string strName = (properties.ContainsKey(rankingKeyName)) ? (string)properties[rankingKeyName] : string.Format("{0}등 유저", friendRankingInfo.rank);

                    string strLastTime = (properties.ContainsKey(rankingKeyLastLoginTime)) ? (string)properties[rankingKeyLastLoginTime] : "0";

                    // 챌린지 추가
                    string strWinCnt = (properties.ContainsKey(rankingKey_challenge_w)) ? (string)properties[rankingKey_challenge_w] : "0";
                    string strLoseCnt = (properties.ContainsKey(rankingKey_challenge_p)) ? (string)properties[rankingKey_challenge_p] : "0";


                    userInfo.strChallengeWin = strWinCnt;
                    userInfo.strChallengeDefeat = strLoseCnt;


                    if (string.IsNullOrEmpty(strName))
                    {
                        strName = string.Format("{0}등 유저", friendRankingInfo.rank);
                    }

                    userInfo.strLastLoginTime = strLastTime;
                    userInfo.strNickname = strName;
                    userInfo.strProfileUrl = url;
                    // kakao3 - 랭킹 키 확인
                    Debug.Log(string.Format("rank : {0} , playerId :{1} , score {2}  kakao3 - rankingProperties count {3}", friendRankingInfo.rank, friendRankingInfo.playerId, friendRankingInfo.score, properties.Count));
                    foreach (var i in properties)
                    {
                        Debug.Log(string.Format("kakao3 - rankingProperties key:{0} value{1} ",i.Key, i.Value));
                    }
                    // Entries with rank 0 are kept, unlike in GetTopRank, and take the nCnt rank
                    // assigned above.
                    m_friend_ranks.Add(userInfo);

                    if (friendRankingInfo.rank != 0)
                        nCnt++;
                }
            }
            else
            {
                Debug.Log("kakao3 - GetFriendsRank(), failed, result code:" + ((KGApiResult)result).code);
            }
        });
    }

    /// <summary>
    /// True when any entry's NzPlayerId equals the local player's; a local ID of one character or
    /// less never matches.
    /// </summary>
    static public bool IsContainMyInfo(List<MBFriendInfo> friendInfos)
    {
        for (int i = 0; i < friendInfos.Count; ++i)
        {
            if (friendInfos[i].socialInfo != null)
            {
                if (friendInfos[i].socialInfo.NzPlayerId == KakaoLocalUser.Instance.nzPlayerId && KakaoLocalUser.Instance.nzPlayerId.Length > 1)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Looks up FriendRanks by social UserID; returns null when friendInfo has no social info, the
    /// list is not loaded, or nothing matches.
    /// </summary>
    static public MBFriendInfo GetKakaoFriend(MBFriendInfo friendInfo)
    {
        MBFriendInfo newInfo = null;
        if (friendInfo.socialInfo != null)
        {
            if (m_friend_ranks != null)
            {
                newInfo = m_friend_ranks.Find(friend =>
                {
                    if (friend.socialInfo != null)
                    {
                        if (friend.socialInfo.UserID == friendInfo.socialInfo.UserID)
                            return true;
                    }

                    return false;

                });
            }
        }

        return newInfo;
    }

    /// <summary>
    /// Same lookup keyed by a UserID string; a null or empty key returns null without searching.
    /// </summary>
    static public MBFriendInfo GetKakaoFriend(string _strKUUID)
    {
        MBFriendInfo newInfo = null;
        if (!string.IsNullOrEmpty(_strKUUID))
        {
            if (m_friend_ranks != null)
            {
                newInfo = m_friend_ranks.Find(friend =>
                {
                    if (friend.socialInfo != null)
                    {
                        if (friend.socialInfo.UserID == _strKUUID)
                            return true;
                    }

                    return false;
                });
            }
        }

        return newInfo;
    }

    /// <summary>
    /// Matches on strUID, yet still skips entries that have no social info.
    /// </summary>
    static public MBFriendInfo GetKakaoFriendBystrUID(string strUID)
    {
        MBFriendInfo newInfo = null;
        if (!string.IsNullOrEmpty(strUID))
        {
            if (m_friend_ranks != null)
            {
                newInfo = m_friend_ranks.Find(friend =>
                {
                    if (friend.socialInfo != null)
                    {
                        if (friend.strUID == strUID)
                            return true;
                    }
                    return false;

                });
            }
        }

        return newInfo;
    }

    /// <summary>
    /// Sets the location on every game-server entry whose strUID equals uid, not just the first;
    /// does nothing while the dictionary is unset.
    /// </summary>
    static public void UpdateUserOnlineLocation(string uid, int onlien_location)
    {
        if (FriendRanksGameServer == null)
            return;

        var enumerator = FriendRanksGameServer.GetEnumerator();
        while (enumerator.MoveNext())
        {
            if (enumerator.Current.Value.strUID.Equals(uid))
            {
                enumerator.Current.Value.online_location = onlien_location;
            }
        }
    }

    /// <summary>
    /// Loads the top of a board (range arguments 1 and 100) into TopRankers, or into
    /// TopRankers_Challenge when a board ID is passed. Each entry gets score, rank, name, profile
    /// and challenge data, plus the Kakao social details of a matching FriendRanks entry when there
    /// is one.
    /// </summary>
    static public void GetTopRank(string leaderBoard = "") //kakao3 - 자기 점수, 글로벌 랭킹 가져오기
    {
        bool isDefault = true;
        Debug.Log("kakao3 - GetTopRank()");

        if (string.IsNullOrEmpty(leaderBoard))
        {
            leaderloardID = LeaderBoardID;
            // Only the list for the chosen board is cleared, so the other one keeps its last
            // result.
            m_topRankers = null;
        }
        else
        {
            leaderloardID = leaderBoard;
            m_topRankers_Challenge = null;
            isDefault = false;
        }

        KGLeaderboard.LoadRankings(leaderloardID, 1, 100, (result, rankingInfos, totalPlayerCount) =>
        {
            // The list is recreated and emptied before the success check, so a failed request
            // leaves an empty list rather than null.
            if (isDefault)
            {
                if (m_topRankers == null)
                    m_topRankers = new List<MBFriendInfo>();
                m_topRankers.Clear();
            }
            else
            {
                if (m_topRankers_Challenge == null)
                    m_topRankers_Challenge = new List<MBFriendInfo>();
                m_topRankers_Challenge.Clear();
            }


            if (((KGApiResult)result).isSuccess)
            {
                Debug.Log("kakao3 - GetTopRank(), success, rankingInfos count:" + rankingInfos.Count);

                foreach (KGRankingInfo rankingInfo in rankingInfos)
                {
                    MBFriendInfo userInfo = new MBFriendInfo();

                    userInfo.KakaoPlayerID = rankingInfo.playerId;
                    userInfo.dScore = rankingInfo.score;
                    userInfo.dGlobalScore = rankingInfo.score;
                    userInfo.nGlobalRanking = rankingInfo.rank;
                    userInfo.nGlobalRankingCurrent = rankingInfo.rank;
                    userInfo.bPlayThisWeek = rankingInfo.rank == 0 ? false : true;

                    Dictionary<string, object> properties = rankingInfo.rankingProperties;
                    string url = (properties.ContainsKey(rankingKeyOption)) ? (string)properties[rankingKeyOption] : "1";
                    string u_url = (properties.ContainsKey(rankingKeyURL)) ? (string)properties[rankingKeyURL] : " ";
                    string strName = (properties.ContainsKey(rankingKeyName)) ? (string)properties[rankingKeyName] : string.Format("{0}등 유저", rankingInfo.rank);

                    string strLastTime = (properties.ContainsKey(rankingKeyLastLoginTime)) ? (string)properties[rankingKeyLastLoginTime] : "0";

                    // 챌린지 추가
                    string strWinCnt = (properties.ContainsKey(rankingKey_challenge_w)) ? (string)properties[rankingKey_challenge_w] : "0";
                    string strLoseCnt = (properties.ContainsKey(rankingKey_challenge_p)) ? (string)properties[rankingKey_challenge_p] : "0";

                    userInfo.strChallengeWin = strWinCnt;
                    userInfo.strChallengeDefeat = strLoseCnt;

                    if (string.IsNullOrEmpty(strName))
                    {
                        strName = string.Format("{0}등 유저", rankingInfo.rank);
                    }

                    // kakao3 - 랭킹 키 확인
                    Debug.Log(string.Format("rank : {0} , playerId :{1} , score {2}  kakao3 - rankingProperties count {3}", rankingInfo.rank, rankingInfo.playerId, rankingInfo.score, properties.Count));
                    foreach (var i in properties)
                    {
                        Debug.Log(string.Format("kakao3 - rankingProperties key:{0} value{1} ", i.Key, i.Value));
                    }
                    userInfo.strLastLoginTime = strLastTime;
                    // The profile URL is kept only when the player's profileOption is "1" or
                    // absent; otherwise it is empty.
                    userInfo.strProfileUrl = (url.Equals("1")) ? u_url : string.Empty;
                    userInfo.strNickname = strName;

                    // Needs FriendRanks to be non-null, so GetFriendsRank (or its disconnected
                    // branch) has to have run first, or Find throws.
                    MBFriendInfo kakaoFriend = FriendRanks.Find(friend =>
                    {
                        if (friend.socialInfo != null)
                        {
                            if (friend.KakaoPlayerID == userInfo.KakaoPlayerID)
                                return true;
                        }

                        return false;
                    });

                    if (kakaoFriend != null)
                    {
                        // A friend's entry reuses the Kakao user ID, nickname, image and message
                        // flags from FriendRanks, with this board's player ID.
                        userInfo.SetSocialUser(new SocialUser(
                            SocialType.Kakao,                               // social_type
                            kakaoFriend.socialInfo.UserID,				        // social_id
                            kakaoFriend.socialInfo.NickName,			        // nickname
                            kakaoFriend.socialInfo.ImageURL,				        // profile_url
                            kakaoFriend.socialInfo.isAllowedMessage,			    // isAllowMessage
                            kakaoFriend.socialInfo.isRecommendFriend,			// isRecommendFriend
                            string.Empty,							        // access_token
                            string.Empty,							        // access_token_secret
                            string.Empty,							        // renew_token
                            rankingInfo.playerId));						    // nz_player_id
                    }
                    else
                    {
                        // A non-friend gets a placeholder social ID of one space, the board
                        // nickname and messages allowed.
                        userInfo.SetSocialUser(new SocialUser(
                            SocialType.Kakao,                               // social_type
                            " ",									        // social_id
                            userInfo.strNickname,					        // nickname
                            string.Empty,							        // profile_url
                            true,									        // isAllowMessage
                            false,									        // isRecommendFriend
                            string.Empty,							        // access_token
                            string.Empty,							        // access_token_secret
                            string.Empty,							        // renew_token
                            rankingInfo.playerId));						    // nz_player_id
                    }

                    Debug.Log("kakao3 - GetTopRank(), add user: " + userInfo.strNickname);
                    // Players with rank 0 are not added to the top list.
                    if (rankingInfo.rank != 0)
                    {
                        if (isDefault)
                        {
                            m_topRankers.Add(userInfo);
                            Debug.Log(userInfo.strNickname + "kakao3 - GetTopRank(), success, m_topRankers count:" + m_topRankers.Count);
                        }
                        else
                        {
                            m_topRankers_Challenge.Add(userInfo);
                            Debug.Log(userInfo.strNickname + "kakao3 - GetTopRank(), success, m_topRankers count:" + m_topRankers_Challenge.Count);
                        }

                    }
                }
            }
            else
            {
                Debug.Log("kakao3 - GetTopRank(), failed, result code:" + ((KGApiResult)result).code);
            }
        });
    }

    /// <summary>
    /// Sets FriendRanks back to null, so the lookup helpers return null and GetTopRank must not run
    /// until GetFriendsRank has filled it again.
    /// </summary>
    static public void InitFreindRankList()
    {
        m_friend_ranks = null;
    }

    /// <summary>
    /// Returns the first game-server entry whose strUID equals uid, or null when the dictionary is
    /// unset or nothing matches.
    /// </summary>
    static public MBFriendInfo GetRankInfoKakaoAndGameFriend(string uid)
    {
        MBFriendInfo userInfo = null;

        if (FriendRanksGameServer != null)
        {
            string temp_key = string.Empty;

            var enumerator = FriendRanksGameServer.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Value.strUID == uid)
                {
                    temp_key = enumerator.Current.Key;

                    break;
                }
            }

            // The key found by the loop is used to fetch the entry again from the dictionary.
            if (!string.IsNullOrEmpty(temp_key))
            {
                userInfo = FriendRanksGameServer[temp_key];
            }
        }

        return userInfo;

    }
}
