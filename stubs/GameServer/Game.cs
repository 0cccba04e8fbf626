// The game server's HTTP requests: one POST body {"func", "uid", "sessionkey", "ver", "params"}
// is dispatched on "func" to the method marked [Func("...")] of that name, and answered
// {"retcode", "retdata"}. retcode 1 is success (the client's MB_NETWORK_HTTP_ERROR.SUCESS), -1 an
// unknown session, -2 an unknown request or a body that is not one; the others are the refusals
// the client knows.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json.Nodes;

namespace GameServer
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class FuncAttribute : Attribute
    {
        public readonly string Name;
        public bool NoLogin;   // asked before the player has signed in
        public FuncAttribute(string name) { Name = name; }
    }

    // Thrown by a request to answer with a failure retcode (and retdata, when the client reads some).
    public class Refuse : Exception
    {
        public readonly int Code; public readonly JsonObject Answer;
        public Refuse(int code, JsonObject data = null) : base("retcode " + code) { Code = code; Answer = data; }
    }

    public class Request
    {
        public string Func; public JsonObject P; public Player Player; public string Uid;
    }

    public partial class Game
    {
        public const int SUCCESS = 1, SESSION_EXPIRE = -1, PACKET_ERROR = -2;
        public const int NOT_ENOUGH_MONEY = 1008, CONDITION_FAIL = 1307, BAD_SIGNATURE = 9002, INVALID_ITEM = 9004;

        public static Game Instance;

        readonly Settings m_settings;
        readonly Dictionary<string, (MethodInfo, FuncAttribute)> m_funcs = new Dictionary<string, (MethodInfo, FuncAttribute)>();
        readonly Dictionary<string, Player> m_players = new Dictionary<string, Player>();
        readonly object m_lock = new object();
        int m_nextUid = 100000;

        public Game(Settings settings)
        {
            m_settings = settings;
            foreach (MethodInfo m in typeof(Game).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                foreach (FuncAttribute f in m.GetCustomAttributes<FuncAttribute>())
                    m_funcs[f.Name] = (m, f);
            foreach (KnownPlayer k in settings.players)
            {
                Player p = SignIn(k.snsUid, "");
                p.AddCharacter(k.character).Deck = 1;
                p.Nickname = k.nickname; p.Level = k.level; p.Exp = k.exp; p.Tutorial = k.tutorial;
                p.RankingReward = k.rankingReward; p.FriendRankingReward = k.friendRankingReward;
                p.LastSignIn = DateTime.UtcNow.Date.AddDays(-k.daysAway); p.AttendDay = k.attendDay;
                if (k.vipDays > 0) p.VipEnd = J.Now() + k.vipDays * 86400L;
            }
            foreach (KnownPlayer k in settings.players)
            {
                Player p = SignIn(k.snsUid, "");
                foreach (string to in k.friendRequests) SignIn(to, "").FriendRequests.Add(p.Uid);
                foreach (string to in k.friends) { Player f = SignIn(to, ""); f.Friends.Add(p.Uid); p.Friends.Add(f.Uid); }
            }
        }

        public object Lock { get { return m_lock; } }

        public Player FindPlayer(string uid)
        {
            lock (m_lock) return uid != null && m_players.TryGetValue(uid, out Player p) ? p : null;
        }

        public JsonObject Call(string body)
        {
            JsonObject req;
            try { req = JsonNode.Parse(body) as JsonObject; }
            catch (Exception) { req = null; }
            if (req == null) return Answer(PACKET_ERROR, null);

            Request r = new Request { Func = req.Str("func"), P = req["params"] as JsonObject ?? new JsonObject(), Uid = req.Str("uid") };
            if (!m_funcs.TryGetValue(r.Func, out (MethodInfo, FuncAttribute) f))
            {
                Console.WriteLine("http: unknown request " + r.Func);
                return Answer(PACKET_ERROR, null);
            }
            lock (m_lock)
            {
                m_players.TryGetValue(r.Uid ?? "", out r.Player);
                if (r.Player != null && r.Player.SessionKey != req.Str("sessionkey")) r.Player = null;
                if (r.Player == null && !f.Item2.NoLogin) return Answer(SESSION_EXPIRE, null);
                try
                {
                    JsonObject data = (JsonObject)f.Item1.Invoke(this, new object[] { r });
                    Console.WriteLine("http: " + r.Func);
                    return Answer(SUCCESS, data ?? new JsonObject());
                }
                catch (TargetInvocationException e) when (e.InnerException is Refuse refuse)
                {
                    Console.WriteLine("http: " + r.Func + " refused " + refuse.Code);
                    return Answer(refuse.Code, refuse.Answer);
                }
            }
        }

        static JsonObject Answer(int code, JsonObject data)
        {
            return J.Obj(("retcode", code), ("retdata", data ?? new JsonObject()));
        }

        // The player of a sign-in: one per device (guest) or per SNS id.
        Player SignIn(string snsUid, string deviceId)
        {
            string key = string.IsNullOrEmpty(snsUid) ? "dev:" + deviceId : "sns:" + snsUid;
            foreach (Player p in m_players.Values)
                if ((string.IsNullOrEmpty(p.SnsUid) ? "dev:" + p.DeviceId : "sns:" + p.SnsUid) == key) return p;
            Player n = new Player { Uid = (++m_nextUid).ToString(), DeviceId = deviceId, SnsUid = snsUid };
            NewPlayer(n);
            m_players[n.Uid] = n;
            return n;
        }
    }
}
