// Stands in for the Kakao Game SDK's service calls: the web views (KGSupport, KGPromotion,
// KGCoupon), push settings (KGPush, KGPushOption), action logs (KGLog) and the permission
// popup (KGApplication). Nothing is shown but the coupon entry, which the host may show: a view
// answers as closed with no deep link. Push settings and action logs are kept in memory.
using System;
using System.Collections.Generic;
using KGBase = Kakaogame.Base;

namespace Kakaogame.SDK
{
    public static class KGSupport
    {
        public static void ShowNoticeView(Action<KGBase.KGApiResult, string> callback)
        {
            Closed(callback);
        }

        public static void ShowCSView(Action<KGBase.KGApiResult, string> callback)
        {
            Closed(callback);
        }

        public static void ShowCommunityView(Action<KGBase.KGApiResult, string> callback)
        {
            Closed(callback);
        }

        public static void ShowEventView(string eventKey, Action<KGBase.KGApiResult, string> callback)
        {
            Closed(callback);
        }

        public static void ShowInAppWebView(string url, Action<KGBase.KGApiResult, string> callback)
        {
            Closed(callback);
        }

        // The view was closed without following a deep link.
        internal static void Closed(Action<KGBase.KGApiResult, string> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), null));
        }
    }

    public static class KGPromotion
    {
        public static void ShowStartingPromotionPopups(Action<KGBase.KGApiResult, string> callback)
        {
            KGSupport.Closed(callback);
        }

        public static void ShowEndingPromotionPopups(Action<KGBase.KGApiResult, string> callback)
        {
            KGSupport.Closed(callback);
        }
    }

    public static class KGCoupon
    {
        // The SDK's coupon entry, which the host shows (the start gives the game's own coupon
        // popup, whose code goes to the game server); without one it answers as closed.
        public static Action<Action> ShowView;

        public static void ShowCouponPopup(Action<KGBase.KGResult> callback)
        {
            if (ShowView != null)
                KGDispatcher.Post(() => ShowView(() => callback(KGApiResult.Success())));
            else
                KGDispatcher.Post(() => callback(KGApiResult.Success()));
        }
    }

    public enum KGPushOption
    {
        NORMAL,
        NIGHT,
    }

    // Whether the player receives pushes of each kind; all on until the player turns one off.
    public static class KGPush
    {
        private static readonly Dictionary<KGPushOption, bool> s_enabled = new Dictionary<KGPushOption, bool>();

        public static void EnablePush(KGPushOption option, bool enable, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                s_enabled[option] = enable;
                callback(KGApiResult.Success());
            });
        }

        public static bool IsEnablePush(KGPushOption option)
        {
            bool enabled;
            return s_enabled.TryGetValue(option, out enabled) ? enabled : true;
        }
    }

    public static class KGLog
    {
        private static readonly List<Dictionary<string, object>> s_actionLogs = new List<Dictionary<string, object>>();

        public static void WriteActionLog(Dictionary<string, object> actionLog, Action<KGBase.KGResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                s_actionLogs.Add(actionLog);
                callback(KGApiResult.Success());
            });
        }
    }

    public static class KGApplication
    {
        // Asks the device for permissions; a desktop grants them.
        public static void RequestPermissionsWithDescriptionPopup(string title, List<string> permissions, string description, Action<KGBase.KGApiResult, bool> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), true));
        }
    }
}
