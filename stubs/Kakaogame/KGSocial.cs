// Stands in for the Kakao Game SDK's social parts: leaderboards (KGLeaderboard,
// KGFriendLeaderboard, KGRankingInfo, KGFriendRankingInfo), invitations (KGInvitation,
// KGKakaoInvitationEvent, KGKakaoInvitationJoiner) and KakaoTalk messages (KGKakaoTalkMessage,
// KGKakaoTalkProfileHome). There are no other players here: rankings and joiners come back
// empty, one invitation event runs, and messages reach nobody (an invitation counts as sent).
// The player's own ranking properties are kept, and read back with the player's own ranking.
using System;
using System.Collections.Generic;
using KGBase = Kakaogame.Base;

namespace Kakaogame.SDK
{
    public class KGRankingInfo
    {
        public string playerId { get; internal set; }
        public int rank { get; internal set; }
        public long score { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public Dictionary<string, object> rankingProperties { get; internal set; }
    }

    public class KGFriendRankingInfo : KGRankingInfo
    {
        public KGPlayer player { get; internal set; }
    }

    public static class KGLeaderboard
    {
        // The local player's ranking properties, by key.
        private static readonly Dictionary<string, object> s_properties = new Dictionary<string, object>();

        public static void SaveRankingProperty(string key, string value, KGResultCallback callback)
        {
            KGDispatcher.Post(() =>
            {
                s_properties[key] = value;
                callback(KGApiResult.Success());
            });
        }

        public static void SaveRankingProperties(Dictionary<string, object> properties, KGResultCallback callback)
        {
            KGDispatcher.Post(() =>
            {
                foreach (KeyValuePair<string, object> p in properties)
                    s_properties[p.Key] = p.Value;
                callback(KGApiResult.Success());
            });
        }

        // The local player's entry: unranked (rank 0, score 0) with the properties saved so far.
        public static void LoadMyRanking(string leaderboardId, KGResultWithMyRankingDataCallback callback)
        {
            KGDispatcher.Post(() =>
            {
                KGLocalPlayer me = KGLocalPlayer.currentPlayer;
                if (me == null)
                {
                    callback(new KGApiResult(KGResultCode.AuthFailure, "not signed in"), null, 0);
                    return;
                }
                KGRankingInfo info = new KGRankingInfo();
                info.playerId = me.playerId;
                info.isLocalPlayer = true;
                info.rankingProperties = new Dictionary<string, object>(s_properties);
                callback(KGApiResult.Success(), info, 0);
            });
        }

        public static void LoadRankings(string leaderboardId, int start, int count, Action<KGBase.KGResult, List<KGRankingInfo>, int> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), new List<KGRankingInfo>(), 0));
        }
    }

    public static class KGFriendLeaderboard
    {
        public static void LoadPlayersRankings(List<string> playerIds, string leaderboardId, KGResultWithFriendRankingDataCallback callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), new List<KGFriendRankingInfo>()));
        }

        public static void LoadFriendRankings(string leaderboardId, KGResultWithFriendRankingDataCallback callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), new List<KGFriendRankingInfo>()));
        }
    }

    public static class KGInvitation
    {
        public static void ShowShareView(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success()));
        }

        public static void ShowRewardView(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success()));
        }

        // Whether there is a new invitation reward to see: never here.
        public static void LoadBadgeInfo(Action<KGBase.KGApiResult, bool> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), false));
        }
    }
}

namespace Kakaogame.SDK.Kakao
{
    public class KGKakaoInvitationEvent
    {
        public int eventId { get; internal set; }
        public bool isEventCardEnabled { get; internal set; }
        // Milliseconds since 1970.
        public long startTime { get; internal set; }
        public long finishTime { get; internal set; }
        public int maxHostRewardCount { get; internal set; }
        public string hostRewardCode { get; internal set; }
        public string joinRewardCode { get; internal set; }
        public string invitationUrl { get; internal set; }
        public int totalJoinerCount { get; internal set; }

        // One invitation event, running from yesterday for a month; nobody joined through it yet.
        public static void LoadInvitationEvents(Action<KGBase.KGApiResult, List<KGKakaoInvitationEvent>> callback)
        {
            KGDispatcher.Post(() =>
            {
                long now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                KGKakaoInvitationEvent running = new KGKakaoInvitationEvent();
                running.eventId = 1;
                running.isEventCardEnabled = true;
                running.startTime = now - 86400000L;
                running.finishTime = now + 30 * 86400000L;
                running.maxHostRewardCount = 10;
                running.hostRewardCode = string.Empty;
                running.joinRewardCode = string.Empty;
                running.invitationUrl = string.Empty;
                callback(KGApiResult.Success(), new List<KGKakaoInvitationEvent> { running });
            });
        }
    }

    public class KGKakaoInvitationJoiner
    {
        public KGPlayer player { get; internal set; }

        public static void LoadInvitationJoiners(int eventId, Action<KGBase.KGApiResult, List<KGKakaoInvitationJoiner>> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), new List<KGKakaoInvitationJoiner>()));
        }
    }

    public static class KGKakaoTalkMessage
    {
        // A KakaoTalk message to a friend. There is no KakaoTalk here, so it is never delivered.
        public static void SendNewGameMessage(KGKakaoProfile receiver, string templateId, Dictionary<string, object> argumentDic, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(new KGApiResult(KGResultCode.NetworkFailure, "KakaoTalk is not available")));
        }

        // An invitation to a KakaoTalk friend who may be invited counts as sent (it reaches nobody).
        public static void SendNewInviteMessage(KGKakaoProfile receiver, string templateId, Dictionary<string, object> argumentDic, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(receiver != null && receiver.isAllowedMessage ? KGApiResult.Success()
                : new KGApiResult(KGResultCode.NetworkFailure, "not an invitable friend")));
        }

        // The setting view for receiving messages; answers with the player's current setting.
        public static void ShowAllowMessageSettingView(Action<KGBase.KGApiResult, bool> callback)
        {
            KGDispatcher.Post(() =>
            {
                KGKakaoProfile profile = KGLocalPlayer.currentPlayer != null ? KGLocalPlayer.currentPlayer.idpProfile as KGKakaoProfile : null;
                callback(KGApiResult.Success(), profile != null && profile.isAllowedMessage);
            });
        }
    }

    public static class KGKakaoTalkProfileHome
    {
        // A badge on the player's KakaoTalk profile; there is no profile home here to show it.
        public static void PostBadge(string badgeId, string title, string subTitle, Dictionary<string, string> badgeImages, Dictionary<string, string> execParams, string webUrl, Dictionary<string, string> extras, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(new KGApiResult(KGResultCode.NetworkFailure, "KakaoTalk is not available")));
        }
    }
}
