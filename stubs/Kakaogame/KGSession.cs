// Stands in for the Kakao Game SDK's session and players (KGSession, KGSessionForCustomUI,
// KGPlayer, KGLocalPlayer, KGIdpProfile, KGKakaoProfile, KGIdpCode) and its app options
// (KGAppOption). A plain sign-in stand-in: the session starts unauthorized, and a login, as
// guest or through KakaoTalk, signs in one local player made on this machine; through KakaoTalk
// it has two KakaoTalk friends who do not play, to invite. App options are read from
// KGAppOption.json next to the built stand-ins.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using KGBase = Kakaogame.Base;

namespace Kakaogame.SDK
{
    public enum KGIdpCode
    {
        KGIdpCodeNone,
        KGIdpCodeKakaotalk,
    }

    public class KGIdpProfile
    {
        // The KGIdpCode name of the sign-in: "KGIdpCodeNone" for a guest.
        public string idpCode { get; internal set; }
        public string idpUserId { get; internal set; }
        public string idpAccessToken { get; internal set; }
    }

    public class KGPlayer
    {
        public string playerId { get; internal set; }
        public bool isOnline { get; internal set; }
        public KGIdpProfile idpProfile { get; internal set; }

        // The player's game friends: none here.
        public static void LoadFriendPlayers(Action<KGBase.KGApiResult, List<KGPlayer>> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), new List<KGPlayer>()));
        }
    }

    public class KGLocalPlayer : KGPlayer
    {
        // The signed-in player, or null while nobody is.
        public static KGLocalPlayer currentPlayer { get; private set; }

        private static int s_nUnregistered;

        // Signs in the local player of this machine, as guest or with a KakaoTalk profile.
        internal static void SignIn(KGIdpCode idpCode)
        {
            string id = MachineId() + (s_nUnregistered > 0 ? "-" + s_nUnregistered.ToString() : string.Empty);
            KGIdpProfile profile;
            if (idpCode == KGIdpCode.KGIdpCodeKakaotalk)
            {
                KGKakaoProfile kakao = new KGKakaoProfile();
                kakao.nickname = "Player";
                kakao.thumbnailImageUrl = string.Empty;
                kakao.isAllowedMessage = true;
                kakao.uuid = "uuid-" + id;
                kakao.serviceUserId = (long)(BitConverter.ToUInt32(SHA256.HashData(Encoding.UTF8.GetBytes(id)), 0) & 0x7FFFFFFF);
                profile = kakao;
            }
            else
            {
                profile = new KGIdpProfile();
            }
            profile.idpCode = idpCode.ToString();
            profile.idpUserId = (idpCode == KGIdpCode.KGIdpCodeKakaotalk ? "kakao-" : "guest-") + id;
            profile.idpAccessToken = Guid.NewGuid().ToString("N");

            KGLocalPlayer player = new KGLocalPlayer();
            player.playerId = id;
            player.isOnline = true;
            player.idpProfile = profile;
            currentPlayer = player;
            KGSession.accessToken = Guid.NewGuid().ToString("N");
        }

        internal static void SignOut(bool unregister)
        {
            currentPlayer = null;
            KGSession.accessToken = null;
            if (unregister)
                s_nUnregistered++;
        }

        private static string MachineId()
        {
            // One player a device: the machine, the user and the game's data folder (an install),
            // kept in the install's saved settings after its first sign-in.
            string saved = UnityEngine.PlayerPrefs.GetString(SavedIdKey, string.Empty);
            if (saved.Length > 0)
                return saved;
            byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName + "/" + UnityEngine.Application.persistentDataPath));
            string id = Convert.ToHexString(hash, 0, 8).ToLowerInvariant();
            UnityEngine.PlayerPrefs.SetString(SavedIdKey, id);
            return id;
        }

        private const string SavedIdKey = "KGLocalPlayerId";
    }

    public class KGKakaoProfile : KGIdpProfile
    {
        public string nickname { get; internal set; }
        public string thumbnailImageUrl { get; internal set; }
        public bool isAllowedMessage { get; internal set; }
        public bool isRecommended { get; internal set; }
        public string uuid { get; internal set; }
        public long serviceUserId { get; internal set; }

        // The KakaoTalk friends of a player signed in through KakaoTalk who do not play the game:
        // the ones the player may invite, a page (offset, limit) of them.
        private static readonly string[] s_invitable = { "Dana", "Eli" };

        public static void LoadInvitableFriendProfiles(int recommendLimit, int offset, int limit, Action<KGBase.KGApiResult, int, List<KGKakaoProfile>> callback)
        {
            KGDispatcher.Post(() =>
            {
                List<KGKakaoProfile> profiles = new List<KGKakaoProfile>();
                bool kakao = KGLocalPlayer.currentPlayer != null && KGLocalPlayer.currentPlayer.idpProfile is KGKakaoProfile;
                for (int i = offset; kakao && i < s_invitable.Length && i < offset + limit; i++)
                {
                    KGKakaoProfile friend = new KGKakaoProfile();
                    friend.idpCode = KGIdpCode.KGIdpCodeKakaotalk.ToString();
                    friend.idpUserId = "kakao-" + s_invitable[i].ToLowerInvariant();
                    friend.nickname = s_invitable[i];
                    friend.thumbnailImageUrl = string.Empty;
                    friend.isAllowedMessage = true;
                    friend.uuid = "uuid-" + s_invitable[i].ToLowerInvariant();
                    friend.serviceUserId = 900001 + i;
                    profiles.Add(friend);
                }
                callback(KGApiResult.Success(), kakao ? s_invitable.Length : 0, profiles);
            });
        }
    }

    public static class KGSession
    {
        public static string accessToken { get; internal set; }

        private static readonly List<Action<Dictionary<string, object>>> s_pushListeners = new List<Action<Dictionary<string, object>>>();

        // Starts the SDK; authorized when a player is still signed in.
        public static void Start(Action<KGBase.KGApiResult, bool> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success(), KGLocalPlayer.currentPlayer != null));
        }

        public static void Pause(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success()));
        }

        public static void Resume(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() => callback(KGApiResult.Success()));
        }

        // Listeners for pushes that arrive while the game runs (none arrive here).
        public static void RegisterOnlinePushListener(Action<Dictionary<string, object>> listener)
        {
            s_pushListeners.Add(listener);
        }

        public static void UnregisterOnlinePushListener(Action<Dictionary<string, object>> listener)
        {
            s_pushListeners.Remove(listener);
        }
    }

    public static class KGSessionForCustomUI
    {
        public static void Login(KGIdpCode idpCode, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                KGLocalPlayer.SignIn(idpCode);
                callback(KGApiResult.Success());
            });
        }

        // Links the signed-in player to an IdP account; the player keeps its id.
        public static void Connect(KGIdpCode idpCode, Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                if (KGLocalPlayer.currentPlayer == null)
                {
                    callback(new KGApiResult(KGResultCode.AuthFailure, "not signed in"));
                    return;
                }
                KGLocalPlayer.SignIn(idpCode);
                callback(KGApiResult.Success());
            });
        }

        public static void Logout(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                KGLocalPlayer.SignOut(false);
                callback(KGApiResult.Success());
            });
        }

        // Deletes the account: the next login makes a new player.
        public static void Unregister(Action<KGBase.KGApiResult> callback)
        {
            KGDispatcher.Post(() =>
            {
                KGLocalPlayer.SignOut(true);
                callback(KGApiResult.Success());
            });
        }
    }

    // The app's options, set up on the developer site for the real SDK; here they come from
    // KGAppOption.json next to the built stand-ins (a JSON object: text values as they are,
    // object and array values as their JSON text).
    public static class KGAppOption
    {
        private const string c_FileName = "KGAppOption.json";

        private static Dictionary<string, string> s_values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (s_values == null)
                {
                    Dictionary<string, string> values = new Dictionary<string, string>();
                    string path = Path.Combine(AppContext.BaseDirectory, c_FileName);
                    JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip };
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path), options))
                    {
                        foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                        {
                            if (p.Value.ValueKind == JsonValueKind.String)
                                values[p.Name] = p.Value.GetString();
                            else if (p.Value.ValueKind != JsonValueKind.Null)
                                values[p.Name] = p.Value.GetRawText();
                        }
                    }
                    s_values = values;
                }
                return s_values;
            }
        }

        // The option's value, or null when the app has no such option.
        public static string GetValue(string key)
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : null;
        }

        public static string gameServerAddress
        {
            get { return GetValue("gameServerAddress"); }
        }

        public static string cdnAddress
        {
            get { return GetValue("cdnAddress"); }
        }

        public static bool isInReview
        {
            get { return GetValue("isInReview") == "true"; }
        }
    }
}
