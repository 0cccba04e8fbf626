// Stands in for the Kakao Game SDK's result types (Kakaogame.Base.KGResult/KGApiResult, the
// Kakaogame.SDK result codes and callback delegates). Part of the sign-in stand-in in this
// folder: every call answers with one of these.
using System.Collections.Generic;

namespace Kakaogame.Base
{
    public class KGResult
    {
        public bool isSuccess { get; protected set; }
    }

    public class KGApiResult : KGResult
    {
        public int code { get; protected set; }
        public string description { get; protected set; }
        public string message { get; protected set; }
    }
}

namespace Kakaogame.SDK
{
    // The result every call of this stand-in answers with.
    public class KGApiResult : Kakaogame.Base.KGApiResult
    {
        internal const int c_Success = 200;

        internal KGApiResult(int code, string description)
        {
            this.code = code;
            this.description = description ?? string.Empty;
            this.message = this.description;
            isSuccess = code == c_Success;
        }

        internal static KGApiResult Success()
        {
            return new KGApiResult(c_Success, string.Empty);
        }
    }

    public static class KGResultCode
    {
        public const int InvalidParameter = 400;
        public const int AuthFailure = 401;
        public const int Forbidden = 403;
        public const int ServerTimeout = 408;
        public const int AlreadyUsedIDPAccount = 409;
        public const int ExceedDailyUsage = 429;
        public const int ExceedMonthlyUsage = 430;
        public const int IdpAuthFailure = 2001;
        public const int NetworkFailure = 1001;
        public const int ServerConnectionFailed = 2003;
        public const int MessageSettingDisabled = 3002;
        public const int UserCanceled = 9001;
    }

    public delegate void KGResultCallback(Kakaogame.Base.KGResult result);
    public delegate void KGResultWithMyRankingDataCallback(Kakaogame.Base.KGResult result, KGRankingInfo rankingInfo, int totalPlayerCount);
    public delegate void KGResultWithFriendRankingDataCallback(Kakaogame.Base.KGResult result, List<KGFriendRankingInfo> friendRankingInfos);
}
