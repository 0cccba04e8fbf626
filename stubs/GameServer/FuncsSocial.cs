// Mail, missions, events, friends and the room lookups. There are no other players but the ones
// signed in to this server: friend lists and rankings hold only them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Game
    {
        #region Mail

        static JsonArray MailList(Player p, Func<Mail, bool> which = null)
        {
            return J.Arr(p.Mails.Where(m => m.Expire > J.Now() && (which == null || which(m))).Select(m => (JsonNode)m.ToJson()));
        }

        [Func("FuncTotalMailCount")]
        JsonObject TotalMailCount(Request r)
        {
            int n = r.Player.Mails.Count(m => m.Expire > J.Now());
            return J.Obj(("total_count", n), ("mail_count", n), ("message_count", 0));
        }

        [Func("FuncMail")]
        JsonObject MailBox(Request r) { return J.Obj(("mail_list", MailList(r.Player)), ("not_user_mail_cnt", 0)); }

        [Func("FuncMailForEventQueue")]
        JsonObject MailForEventQueue(Request r)
        {
            List<long> types = r.P.Longs("shop_type_list");
            return J.Obj(("mail_list", MailList(r.Player, m => m.Reward != null && types.Contains(m.Reward.Type))));
        }

        // The listed mails (all with is_all) give their rewards and go.
        [Func("FuncMailReward")]
        JsonObject MailReward(Request r)
        {
            Player p = r.Player;
            List<string> ids = r.P.Strs("mail_id_list");
            List<Mail> mails = p.Mails.Where(m => m.Expire > J.Now() && (r.P.Int("is_all") == 1 || ids.Contains(m.Id.ToString()))).ToList();
            JsonArray rewards = new JsonArray(), cards = new JsonArray(), chars = new JsonArray();
            foreach (Mail m in mails)
            {
                p.Mails.Remove(m);
                if (m.Reward == null) continue;
                int t = m.Reward.Type;
                if (IsBuildingPack(t) || t == 71) for (int i = 0; i < Math.Max(1, (int)m.Reward.Amount); i++) cards.Add(p.AddCard(Catalog.Instance.RandomCard()).ToJson());
                else if (IsCharacterPack(t) || t == 61) for (int i = 0; i < Math.Max(1, (int)m.Reward.Amount); i++) chars.Add(p.AddCharacter(Catalog.Instance.RandomCharacter()).ToJson());
                else p.Give(t, m.Reward.Amount);
                JsonObject rw = m.Reward.ToJson();
                rw["mail_id"] = m.Id.ToString();
                rewards.Add(rw);
            }
            return J.Obj(("success_count", mails.Count), ("fail_count", ids.Count > mails.Count && r.P.Int("is_all") != 1 ? ids.Count - mails.Count : 0),
                ("reward", rewards), ("new_bd_cardlist", cards), ("new_character_cardlist", chars), ("new_nation_item_list", new JsonArray()), ("not_user_mail_cnt", 0),
                ("gold", p.Gold), ("diamond", p.Diamond), ("energy", p.Energy), ("mail_list", MailList(p)));
        }

        [Func("FuncMailDelete")]
        JsonObject MailDelete(Request r)
        {
            int n = r.Player.Mails.RemoveAll(m => m.Id.ToString() == r.P.Str("mail_id"));
            if (n == 0) throw new Refuse(CONDITION_FAIL);
            return J.Obj(("mail_id", r.P.Str("mail_id")));
        }

        [Func("FuncMessage")]
        JsonObject MessageBox(Request r) { return J.Obj(("message_list", new JsonArray())); }

        #endregion

        #region Missions and events

        static JsonObject MissionList(List<MissionState> list) { return J.Obj(("mission_list", J.Arr(list.Select(m => (JsonNode)m.ToJson())))); }

        [Func("FuncDailyMissionList")]
        JsonObject DailyMissionList(Request r) { return MissionList(r.Player.Daily); }

        [Func("FuncWeekMissionList")]
        JsonObject WeekMissionList(Request r) { return MissionList(r.Player.Weekly); }

        [Func("FuncAchieveList")]
        JsonObject AchieveList(Request r) { return MissionList(r.Player.Achieve); }

        // A done mission's reward, once; "result.success" 0 otherwise.
        JsonObject MissionReward(Player p, List<MissionState> list, int id, bool achievement)
        {
            MissionState m = list.FirstOrDefault(x => x.Id == id);
            if (m == null || m.Rewarded || m.Count < m.Max)
                return J.Obj(("result", J.Obj(("success", 0), ("id", id))), ("send_reward_mail", 0));
            m.Rewarded = true;
            p.Give(m.RewardType, m.RewardAmount);
            JsonObject o = J.Obj(("result", J.Obj(("success", 1), ("id", id), ("reward_type", m.RewardType), ("reward_amount", m.RewardAmount))),
                ("send_reward_mail", 0), ("reward", J.Arr(new Reward(m.RewardType, m.RewardAmount).ToJson())));
            if (achievement) o["achievement_ticker"] = J.Ints(new[] { id });
            return o;
        }

        [Func("FuncDailyMissionReward")]
        JsonObject DailyMissionReward(Request r) { return MissionReward(r.Player, r.Player.Daily, r.P.Int("mission_id"), false); }

        [Func("FuncWeekMissionReward")]
        JsonObject WeekMissionReward(Request r) { return MissionReward(r.Player, r.Player.Weekly, r.P.Int("mission_id"), false); }

        [Func("FuncAchieveReward")]
        JsonObject AchieveReward(Request r) { return MissionReward(r.Player, r.Player.Achieve, r.P.Int("mission_id"), true); }

        // A finished game (TCP, GameEnd.cs) for a player: the record, the missions' and the comeback
        // days' progress (games played and won, dice rolled, lands bought, the money won: the winnings
        // less the stake, as the result shows it, when above 0), the season points, the winnings and
        // the experience, which raises the level where userlevel.json's next level begins (its gifts
        // given: gift_n of MB_SHOP_TYPE_ITEM, count_n). Gives the experience and season points gained
        // (none without reward: a friendly game).
        public (int, int) GameEnded(string uid, bool won, int rolls, int lands, double winnings, bool reward = true, double stake = 0)
        {
            lock (m_lock)
            {
                Player p = FindPlayer(uid);
                if (p == null) return (0, 0);
                if (won) { p.Wins++; p.WinStreak++; } else { p.Defeats++; p.WinStreak = 0; }
                int exp = !reward ? 0 : (won ? 30 : 10) * ExpEvent(), season = !reward ? 0 : won ? 50 : 10;
                p.SeasonPoint += season;
                p.Exp += exp;
                p.GameMoney += winnings;
                s_levels ??= JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(m_settings.cdnRoot, "data", "userlevel.json")))["userlevel"].AsArray();
                for (JsonNode next; (next = s_levels.FirstOrDefault(l => (int)l["level"] == p.Level + 1)) != null && p.Exp >= (int)next["exp"]; )
                {
                    p.Level++;
                    for (int i = 1; i <= 5; i++)
                        if (next["gift_" + i] != null) p.Give((int)next["gift_" + i], (int)next["count_" + i]);
                }
                Progress(p.Daily, 101, 1); Progress(p.Daily, 102, rolls); Progress(p.Daily, 103, lands);
                Progress(p.Weekly, 201, 1); if (won) { Progress(p.Weekly, 202, 1); Progress(p.Achieve, 301, 1); }
                p.ComebackCounts[1]++; if (won) p.ComebackCounts[2]++; p.ComebackCounts[4] += lands; p.ComebackCounts[5] += Math.Max(0, winnings - stake);
                return (exp, season);
            }
        }

        static JsonArray s_levels;

        // The exp event (day event 1, INGAME_REWARD_EXP) multiplies a game's experience by its value.
        internal static int ExpEvent() { return (int)(Catalog.Instance.Design["day_events"].AsArray().FirstOrDefault(e => (int)e["id"] == 1)?["value"] ?? 1); }

        static void Progress(List<MissionState> list, int id, int add)
        {
            MissionState m = list.FirstOrDefault(x => x.Id == id);
            if (m != null) m.Count = Math.Min(m.Max, m.Count + add);
        }

        // The dice missions of catalog.json, counted in games played; is_complete 1 once the player
        // holds the mission's dice.
        [Func("FuncDiceMission")]
        JsonObject DiceMission(Request r)
        {
            Player p = r.Player;
            return J.Obj(("mission_list", J.Arr(Catalog.Instance.Design["dice_missions"].AsArray().Select(m => (JsonNode)J.Obj(("id", (int)m["id"]),
                ("name", (string)m["name"]), ("max_cnt", (int)m["max_cnt"]), ("cnt", Math.Min((int)m["max_cnt"], p.Wins + p.Defeats)),
                ("is_complete", Catalog.Instance.Design["dice_config"].AsArray().Any(d => (int)d["mission_id"] == (int)m["id"]
                    && p.DiceList.Any(x => x.Id == (int)d["id"])) ? 1 : 0))))));
        }

        [Func("FuncFriendMission")]
        JsonObject FriendMission(Request r) { return J.Obj(("mission_list", new JsonArray()), ("friend_list", new JsonArray())); }

        [Func("FuncFriendMissionReset")]
        JsonObject FriendMissionReset(Request r) { return J.Obj(("mission_list", new JsonArray())); }

        // A friend mission needs a registered friend: there are none.
        [Func("FuncFriendMissionReward")]
        [Func("FuncFriendMissionRegister")]
        [Func("FuncFriendMissionLastRegister")]
        JsonObject FriendMissionRefused(Request r) { throw new Refuse(CONDITION_FAIL); }

        [Func("FuncInGameTutorialReward")]
        JsonObject InGameTutorialReward(Request r)
        {
            Player p = r.Player;
            if (!p.UsedCoupons.Add("#ingame_tutorial")) return J.Obj(("reward", new JsonArray()));
            p.Give(1, 1000);
            return J.Obj(("reward", J.Arr(new Reward(1, 1000).ToJson())));
        }

        // The comeback event of a returning player (Player.ComebackStart): the day reached (evt_type),
        // what the day counts since the return (evt_count: day 1 games played, 2 games won, 3 friends
        // invited, 4 lands bought, 5 game money won), whether the day's reward was taken, and the
        // five days' missions (catalog.json "comeback": the count to reach, GOAL, and the reward, item).
        [Func("FuncComebackEvent")]
        JsonObject ComebackEvent(Request r)
        {
            Player p = r.Player;
            int day = p.ComebackDay;
            return J.Obj(("is_reward", day == 0 || p.ComebackRewards.Contains(day) ? "Y" : "N"), ("evt_type", day), ("evt_idx", day > 0 ? 1 : 0),
                ("evt_count", p.ComebackCounts[day]), ("evt_info", day > 0 ? Catalog.Instance.Get("comeback") : new JsonObject()));
        }

        // The day's reward, once, when its count reached the goal: to the mail box, a mail each item.
        [Func("FuncComebackReward")]
        JsonObject ComebackReward(Request r)
        {
            Player p = r.Player;
            int day = r.P.Int("evt_type");
            JsonNode mission = Catalog.Instance.Design["comeback"][day.ToString()];
            if (day == 0 || day != p.ComebackDay || p.ComebackCounts[day] < (double)mission["GOAL"] || !p.ComebackRewards.Add(day))
                return J.Obj(("success", false));
            foreach (JsonNode n in mission["item"].AsArray())
                p.SendMail("복귀 보상", new Reward((int)n["type"], (double)n["amount"]));
            return J.Obj(("success", true));
        }

        // The lucky box event, whose boxes come from waking dormant friends: its window and counts.
        // The player has no dormant friends, so uid_list (the dormant friends, or those woken) is
        // empty. The first visit gives the event's welcome box and key.
        [Func("FuncComebackMsg")]
        JsonObject ComebackMsg(Request r)
        {
            Player p = r.Player;
            JsonNode ev = Catalog.Instance.Design["lucky_box"];
            if (p.UsedCoupons.Add("#lucky_box")) { p.LuckyBoxes += (int)ev["welcome_box"]; p.LuckyKeys += (int)ev["welcome_key"]; }
            return J.Obj(("uid_list", new JsonArray()), ("start_time", J.Now() - 86400), ("end_time", J.Now() + (int)ev["days_left"] * 86400),
                ("key_cnt", p.LuckyKeys), ("box_cnt", p.LuckyBoxes), ("reward_key_per_friend", (int)ev["reward_key_per_friend"]),
                ("reward_box_base_cnt", (int)ev["reward_box_base_cnt"]), ("reward_box_provide_cnt", (int)ev["reward_box_provide_cnt"]),
                ("today_send_cnt", 0), ("today_send_max", (int)ev["today_send_max"]), ("total_send_cnt", 0), ("total_send_max", (int)ev["total_send_max"]));
        }

        [Func("FuncKaKaoEmotion_V3")]
        JsonObject KakaoEmotion(Request r) { return J.Obj(("is_reward", 0)); }

        #endregion

        #region Friends and ranking

        static JsonObject FriendInfo(Player p)
        {
            return J.Obj(("uid", p.Uid), ("nickname", p.Nickname), ("sns_uid", p.SnsUid ?? ""), ("profile_url", ""), ("score", p.Wins * 10),
                ("user_lv", p.Level), ("energy_send_time", "0"), ("help_send_time", "0"), ("wake_send_time", "0"), ("dormant", 0),
                ("character_id", p.UsingCharacter?.Id ?? 0));
        }

        IEnumerable<Player> Others(Player p) { return m_players.Values.Where(o => o != p && o.Nickname.Length > 0); }

        JsonArray FriendList(IEnumerable<string> uids) { return J.Arr(uids.Select(FindPlayer).Where(f => f != null).Select(f => (JsonNode)FriendInfo(f))); }

        // The game friends: players who accepted a request (FuncFriendAction), with their money and
        // where they are (the wait room's invite list reads them): every friend is in the menu.
        [Func("FuncSNSFriend")]
        JsonObject SNSFriend(Request r)
        {
            return J.Obj(("friendlist", J.Arr(r.Player.Friends.Select(FindPlayer).Where(f => f != null).Select(f =>
            {
                JsonObject o = FriendInfo(f); o["game_money"] = f.GameMoney; o["game_safe_money"] = f.SafeMoney; o["location"] = 1; return (JsonNode)o;
            }))));
        }

        // The KakaoTalk invitations a player sent and the gifts a player gave ("giver>friend"),
        // kept while the server runs (its day), and the friends a player invited ("player>friend").
        readonly Dictionary<string, int> m_invites = new Dictionary<string, int>();
        readonly HashSet<string> m_gifts = new HashSet<string>(), m_invited = new HashSet<string>();
        const int INVITES_A_DAY = 30, GIFTS_A_DAY = 20;

        // message_type 0: the friends of invite_list were invited, each friend counted once for the
        // comeback's day 3 (reward_cnt: no invitation gives a reward here). 1: a gift to the friend
        // receiver_uid, once a day: the friend gets a social mail with an energy, the giver 10 friend
        // points (send_result 1; 2 when the friend had one today).
        [Func("FuncSNSMessageLog")]
        JsonObject SNSMessageLog(Request r)
        {
            Player p = r.Player, f = FindPlayer(r.P.Str("receiver_uid"));
            int invited = r.P.Int("message_type") == 0 ? r.P["invite_list"]?.AsArray().Count ?? 0 : 0, invites = m_invites.GetValueOrDefault(p.Uid) + invited;
            m_invites[p.Uid] = invites;
            if (invited > 0) p.ComebackCounts[3] += r.P["invite_list"].AsArray().Count(n => m_invited.Add(p.Uid + ">" + (string)n["sns_uid"]));
            JsonObject o = J.Obj(("msgtime", J.Now().ToString()), ("total_invite_count", invites.ToString()), ("reward", new JsonArray()), ("send_result", 2),
                ("reward_cnt", 0), ("is_send_emoticon", 0));
            if (r.P.Int("message_type") == 1 && f != null && p.Friends.Contains(f.Uid) && m_gifts.Add(p.Uid + ">" + f.Uid))
            {
                f.Mails.Add(new Mail { Id = f.NextId(), MailType = 1, Title = p.Nickname, Message = "친구가 보낸 선물이에요", Reward = new Reward(5, 1),
                    Expire = J.Now() + 7 * 86400, Sender = p.Uid });
                p.Give(3, 10);
                o["send_result"] = 1; o["reward"] = J.Arr(new Reward(3, 10).ToJson());
            }
            o["day_energy_send_max_cnt"] = GIFTS_A_DAY;
            o["day_remain_energy_send_cnt"] = GIFTS_A_DAY - m_gifts.Count(g => g.StartsWith(p.Uid + ">"));
            return o;
        }

        // today_available_invite_cnt: the invitations left today (the stand-in's name; the
        // friends popup reads it).
        [Func("FuncSNSFriendInviteInfo")]
        JsonObject SNSFriendInviteInfo(Request r)
        {
            int invites = m_invites.GetValueOrDefault(r.Player.Uid);
            return J.Obj(("total_invite_count", invites), ("reward_cnt", 0), ("invite_list", new JsonArray()),
                ("today_available_invite_cnt", Math.Max(0, INVITES_A_DAY - invites)));
        }

        // The friends by this week's score, ranked with the player (the main menu's friend ranking);
        // play_this_week when the score is above 0.
        [Func("FuncFriendsListWorld")]
        JsonObject FriendsListWorld(Request r)
        {
            Player me = r.Player;
            List<Player> all = me.Friends.Select(FindPlayer).Where(f => f != null).Append(me).OrderByDescending(p => p.Wins).ToList();
            JsonArray list = new JsonArray();
            for (int i = 0; i < all.Count; i++)
            {
                if (all[i] == me) continue;
                JsonObject f = FriendInfo(all[i]); f["rank"] = i + 1; f["play_this_week"] = all[i].Wins > 0 ? 1 : 0; list.Add(f);
            }
            return J.Obj(("list", list), ("my_rank", all.IndexOf(me) + 1), ("my_score", me.Wins * 10), ("total_count", all.Count));
        }

        // R asks the other player, A accepts a request (both are friends then), B refuses one,
        // D ends a friendship.
        [Func("FuncFriendAction")]
        JsonObject FriendAction(Request r)
        {
            Player p = r.Player, f = FindPlayer(r.P.Str("friend_uid"));
            if (f == null || f == p) throw new Refuse(CONDITION_FAIL);
            switch (r.P.Str("action"))
            {
                case "R": if (p.Friends.Contains(f.Uid)) throw new Refuse(CONDITION_FAIL); f.FriendRequests.Add(p.Uid); break;
                case "A": if (!p.FriendRequests.Remove(f.Uid)) throw new Refuse(CONDITION_FAIL); p.Friends.Add(f.Uid); f.Friends.Add(p.Uid); break;
                case "B": p.FriendRequests.Remove(f.Uid); break;
                case "D": p.Friends.Remove(f.Uid); f.Friends.Remove(p.Uid); break;
                default: throw new Refuse(CONDITION_FAIL);
            }
            return J.Obj(("friend_uid", f.Uid), ("action", r.P.Str("action")), ("exceed", 0));
        }

        // Players who are no friend yet and have no request from or to the player.
        [Func("FuncFriendRecommend")]
        JsonObject FriendRecommend(Request r)
        {
            Player me = r.Player;
            IEnumerable<Player> list = Others(me).Where(p => !me.Friends.Contains(p.Uid) && !me.FriendRequests.Contains(p.Uid) && !p.FriendRequests.Contains(me.Uid));
            return J.Obj(("list", J.Arr(list.Take(10).Select(p => (JsonNode)FriendInfo(p)))));
        }

        [Func("FuncFriendRequestList")]
        JsonObject FriendRequestList(Request r) { return J.Obj(("list", FriendList(r.Player.FriendRequests)), ("total_count", r.Player.FriendRequests.Count)); }

        // No "friend_info" when no player has that nickname.
        [Func("FuncFriendSearch")]
        JsonObject FriendSearch(Request r)
        {
            Player f = Others(r.Player).FirstOrDefault(p => p.Nickname == r.P.Str("nickname"));
            return f == null ? new JsonObject() : J.Obj(("friend_info", FriendInfo(f)));
        }

        [Func("FuncFriendUserInfoInMenu")]
        JsonObject FriendUserInfoInMenu(Request r)
        {
            Player f = FindPlayer(r.P.Str("friend_uid")) ?? r.Player;
            return J.Obj(("uid", f.Uid), ("nickname", f.Nickname), ("user_lv", f.Level), ("profile_url", ""),
                ("character_info", f.UsingCharacter?.ToJson() ?? J.Obj(("character_id", 0))), ("dice_info", f.UsingDice?.ToJson() ?? new JsonObject()),
                ("history_score", f.Wins * 10), ("week_score", f.Wins * 10), ("total_win_cnt", f.Wins), ("total_defeat_cnt", f.Defeats),
                ("landmark_deck_cnt", f.Cards.Count(c => c.Deck == 1)), ("landmark_deck_price", f.Cards.Where(c => c.Deck == 1).Sum(c => c.Price)),
                ("landmark_total_cnt", f.Cards.Count));
        }

        [Func("FuncOverTake")]
        JsonObject OverTake(Request r) { return new JsonObject(); }

        [Func("FuncInGameInviteCheck")]
        JsonObject InGameInviteCheck(Request r) { return J.Obj(("invite_list", new JsonArray())); }

        [Func("FuncRejectInvite")]
        JsonObject RejectInvite(Request r) { return new JsonObject(); }

        // A couple invite needs the other player signed in here.
        [Func("FuncCoupleInviteMsgSend")]
        JsonObject CoupleInviteMsgSend(Request r)
        {
            return J.Obj(("invite_success", FindPlayer(r.P.Str("receiver_uid")) != null ? 1 : 0));
        }

        [Func("FuncCoupleInviteMsgRecv")]
        JsonObject CoupleInviteMsgRecv(Request r) { return J.Obj(("accept", r.P.Int("accept"))); }

        [Func("FuncChatReport")]
        JsonObject ChatReport(Request r) { return new JsonObject(); }

        #endregion

        #region Rooms

        // The room channels: a channel is open (is_enter) to a player whose game and safe money reach
        // its entry money (mieg), the buy-in a rank game takes (Rooms.cs).
        [Func("FuncRoomServerChk")]
        JsonObject RoomServerChk(Request r)
        {
            JsonObject design = Catalog.Instance.Get("room_design").AsObject();
            foreach (JsonNode c in design["list"].AsArray()) c["is_enter"] = r.Player.GameMoney + r.Player.SafeMoney >= (double)c["mieg"] ? 1 : 0;
            return design;
        }

        // The room server is this stand-in's TCP port; tcp_type 1: the player's connection dropped
        // in a game still going on (Restore.cs), else 0.
        JsonObject RoomServer(string uid)
        {
            return J.Obj(("tcp_type", Room.GameOf(uid) != null ? 1 : 0), ("server_domain", m_settings.host), ("server_ip", m_settings.host), ("server_port", m_settings.tcpPort),
                ("server_name", m_settings.tcpServerName));
        }

        [Func("FuncRoomServerInfoS2")]
        JsonObject RoomServerInfoS2(Request r) { return RoomServer(r.Uid); }

        [Func("FuncRoomServerInfo")]
        JsonObject RoomServerInfo(Request r) { return RoomServer(r.Uid); }

        #endregion
    }
}
