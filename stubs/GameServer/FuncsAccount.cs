// Requests of sign-in, the player's profile and settings, and the design data sent at start-up.
using System;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace GameServer
{
    public partial class Game
    {
        // A new player: the start items and mails of catalog.json (played_*: items levelled, or cards
        // in their nation's deck); no nickname yet, so the client runs the intro and picks a
        // character and a nickname (FuncChangeNickname).
        void NewPlayer(Player p)
        {
            JsonObject start = Catalog.Instance.Design["start"].AsObject();
            p.Gold = (int)start["gold"]; p.Diamond = (int)start["diamond"]; p.Energy = (int)start["energy"];
            p.GameMoney = (double)start["game_money"]; p.NationDeckSize = (int)start["nation_deck_size"];
            foreach (JsonNode id in start["cards"].AsArray()) { Card c = p.AddCard((int)id); c.New = false; c.Exp = (int)start["card_exp"]; }
            foreach (JsonObject o in start["played_cards"].AsArray())
            {
                Card c = p.AddCard(o.Int("id")); c.New = false; c.Level = o.Int("level"); c.Exp = o.Int("exp");
                c.Deck = o.Int("deck"); c.DeckNation = c.Deck == 1 ? Catalog.Instance.Card(c.Id).Nation : 0;
            }
            foreach (JsonNode id in start["characters"].AsArray()) p.AddCharacter((int)id);
            foreach (JsonObject o in start["played_characters"].AsArray()) p.AddCharacter(o.Int("id")).Exp = o.Int("exp");
            foreach (JsonNode id in start["dice"].AsArray()) p.AddDice((int)id).Deck = 1;
            int order = 0;
            foreach (JsonNode id in start["nation_items"].AsArray())
                p.NationItems.Add(new NationItem { Idx = (int)p.NextId(), Id = (int)id, DeckNation = 1, DeckOrder = ++order });
            foreach (JsonObject o in start["played_nation_items"].AsArray())
                p.NationItems.Add(new NationItem { Idx = (int)p.NextId(), Id = o.Int("id"), Level = o.Int("level", 1) });
            foreach (CatalogMission m in Catalog.Instance.Daily) p.Daily.Add(Mission(m));
            foreach (CatalogMission m in Catalog.Instance.Weekly) p.Weekly.Add(Mission(m));
            foreach (CatalogMission m in Catalog.Instance.Achieve) p.Achieve.Add(Mission(m));
            foreach (JsonNode m in start["mails"].AsArray())
                p.Mails.Add(new Mail { Id = p.NextId(), MailType = 0, Title = (string)m["title"], Message = (string)m["message"],
                    Reward = new Reward((int)m["type"], (double)m["count"]), Expire = J.Now() + 7 * 86400, Sender = "0" });
        }

        static MissionState Mission(CatalogMission m)
        {
            return new MissionState { Id = m.Id, Max = m.Max, RewardType = m.RewardType, RewardAmount = m.RewardAmount };
        }

        [Func("FuncAppVersionCheck", NoLogin = true)]
        JsonObject AppVersionCheck(Request r)
        {
            // No update: the latest version is the one asked about. One image notice for the main menu
            // (show_scene 2), shown once a day, for a week; its image is not served.
            JsonObject notice = J.Obj(("id", "notice1"), ("type", 3), ("img_url", "http://" + m_settings.host + ":" + m_settings.httpPort + m_settings.cdnPath + "notice1.png"),
                ("url", ""), ("time_limit", J.Now() + 7 * 86400), ("show_scene", 2), ("link_action", 0), ("scene_link", 0), ("open_type", 0));
            return J.Obj(("notice_type", 0), ("assetbundle_version", m_settings.assetBundleVersion), ("download_link", ""),
                ("latest_version", ""), ("emergency_list", new JsonArray()), ("notice_list", J.Arr(notice)));
        }

        [Func("FuncCharacterConfig", NoLogin = true)]
        JsonObject CharacterConfig(Request r)
        {
            return J.Obj(("character_config", Catalog.Instance.Get("character_config")), ("max_skill_point", Catalog.Instance.Get("character_max_skill_point")));
        }

        [Func("FuncDiceConfig", NoLogin = true)]
        JsonObject DiceConfig(Request r)
        {
            return J.Obj(("dice_config", Catalog.Instance.Get("dice_config")), ("max_skill_point", Catalog.Instance.Get("dice_max_skill_point")),
                ("sell_percent", Catalog.Instance.Get("dice_sell_percent")), ("sell_upgrade_percent", Catalog.Instance.Get("dice_sell_upgrade_percent")));
        }

        // Which building cards are open (MBCard.SetCardOpen): all of them.
        [Func("FuncCardConfig", NoLogin = true)]
        JsonObject CardConfig(Request r)
        {
            return J.Obj(("card_config", J.Arr(Catalog.Instance.Cards.Select(c => (JsonNode)J.Obj(("id", c.Id), ("is_open", 1))))));
        }

        [Func("FuncSNSLogin", NoLogin = true)]
        JsonObject SNSLogin(Request r)
        {
            Player p = SignIn(r.P.Str("sns_uid"), r.P.Str("deviceid"));
            p.SessionKey = Guid.NewGuid().ToString("N");
            // The first sign-in of a day is the next day of attendance (attendlist.json's days of set
            // 1 in turn, from 1 again after the last), whose reward is given: a VIP player's from the
            // VIP set, 101. One after 14 days away or more starts the comeback event (FuncComebackEvent).
            DateTime today = DateTime.UtcNow.Date;
            if (p.LastSignIn < today)
            {
                if (p.LastSignIn > DateTime.MinValue && (today - p.LastSignIn).TotalDays >= 14)
                {
                    p.ComebackStart = J.Now(); p.ComebackCounts = new double[6]; p.ComebackRewards.Clear();
                }
                JsonArray days = Data("attendlist")["attend_info"].AsArray();
                int set = p.VipEnd > J.Now() ? 101 : 1;
                p.AttendDay = p.AttendDay % days.Count(n => (int)n["set_num"] == 1) + 1;
                JsonNode day = days.First(n => (int)n["set_num"] == set && (int)n["day_num"] == p.AttendDay);
                p.Give((int)day["reward_type"], (double)day["reward_amount"]);
                p.LastSignIn = today;
            }
            // Last week's ranking rewards are given and announced once.
            JsonObject world = p.RankingReward, friend = p.FriendRankingReward;
            foreach (JsonObject w in new[] { world, friend })
                if (w != null) p.Give((int)w["reward_type"], (double)w["reward_amount"]);
            p.RankingReward = p.FriendRankingReward = null;
            return J.Obj(("ranking_reward", world), ("friend_ranking_reward", friend), ("uid", p.Uid), ("sessionkey", p.SessionKey),
                ("attend", J.Obj(("set", 1), ("day", p.AttendDay))), ("attend_2", J.Obj(("day", 0))),
                // The TCP server is this stand-in, never the address the client was built with.
                ("tcp_server_info", J.Obj(("server_domain", m_settings.host), ("server_port", m_settings.tcpPort), ("server_name", m_settings.tcpServerName))),
                ("tcp_type", Room.GameOf(p.Uid) != null ? 1 : 0), ("dormant_reward_type", p.ComebackDay > 0 ? 1 : 0), ("freecardpack_info", new JsonArray()),
                ("game_setting_info", J.Obj(("pic_onoff", p.PicOnOff), ("back_music", p.BackMusic))));
        }

        JsonObject UserInfoData(Player p)
        {
            return J.Obj(("uid", p.Uid), ("nickname", p.Nickname), ("user_lv", p.Level), ("exp", p.Exp), ("energy", p.Energy), ("energy_remind", 0),
                ("gold", p.Gold), ("diamond", p.Diamond), ("fp", p.FriendPoint), ("event_money", p.EventMoney), ("glass_marble", p.Marble),
                ("message_block", 0), ("channel_list", J.Ints(new[] { 1, 1, 1, 1 })), ("channel_list_speed", J.Ints(new[] { 1, 1, 1, 1 })),
                ("rating_basic_pt", 1000), ("rating_matching_pt", 1000), ("tutorial", p.Tutorial), ("inven_item_list", new JsonArray()),
                ("buff_list", J.Ints(p.Buffs)), ("package_info", new JsonArray()), ("game_setting_info", J.Ints(new[] { 1, 1, 0 })),
                ("game_money", p.GameMoney), ("game_money_charge_cnt", 0), ("game_money_charge_update_time", "0"),
                ("game_money_charge_reset_time", "0"), ("game_safe_money", p.SafeMoney), ("open_best_channel", 4), ("open_best_channel_speed", 4),
                ("gender_type", p.GenderType), ("gender_catergy", p.BornYear), ("is_comebackUser", p.ComebackDay > 0), ("my_message_send_cnt", 0),
                ("is_first_percent", p.KnowBuyIn), ("g_money_percent", p.MoneyPercent), ("is_vip_start", p.VipEnd > 0 ? 1 : 0),
                ("vip_chk", J.Obj(("type", p.VipEnd > J.Now() ? 1 : 0), ("chk_money", 0), ("next_need_money", 0), ("start_time", p.VipEnd > 0 ? p.VipEnd - 30 * 86400L : 0), ("expire_time", p.VipEnd))));
        }

        [Func("FuncUserInfo")]
        JsonObject UserInfo(Request r) { return UserInfoData(r.Player); }

        // The day events of catalog.json ("day_events": id, unit_type, value), each running from a
        // day ago for a week.
        [Func("FuncDayEvent")]
        JsonObject DayEvent(Request r)
        {
            JsonArray list = Catalog.Instance.Get("day_events").AsArray();
            foreach (JsonNode e in list)
            {
                e["is_avaible"] = 1; e["start_date"] = (J.Now() - 86400).ToString(); e["end_date"] = (J.Now() + 7 * 86400).ToString();
            }
            return J.Obj(("event", list));
        }

        // A table of the data that ships with the client (src/CDN/data).
        JsonObject Data(string name)
        {
            return JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(m_settings.cdnRoot, "data", name + ".json"))).AsObject();
        }

        [Func("FuncDesignData")]
        JsonObject DesignData(Request r) { return Catalog.Instance.Get("design").AsObject(); }

        [Func("FuncServerTime")]
        JsonObject ServerTime(Request r) { return J.Obj(("server_time", J.Now())); }

        [Func("FuncLobbyUiCount")]
        JsonObject LobbyUiCount(Request r)
        {
            Player p = r.Player;
            return J.Obj(("mail_count", p.Mails.Count), ("daily_mission_count", p.Daily.Count(m => m.Count >= m.Max && !m.Rewarded)),
                ("achieve_count", p.Achieve.Count(m => m.Count >= m.Max && !m.Rewarded)), ("friend_request_count", 0));
        }

        [Func("FuncWeekTime")]
        JsonObject WeekTime(Request r)
        {
            DateTime now = DateTime.UtcNow;
            int toMonday = ((int)DayOfWeek.Monday - (int)now.DayOfWeek + 7) % 7;
            long end = new DateTimeOffset(now.Date.AddDays(toMonday == 0 ? 7 : toMonday)).ToUnixTimeSeconds();
            return J.Obj(("week_end_time", end), ("remain_time", end - J.Now()));
        }

        [Func("FuncClientOnlineCheck")]
        JsonObject ClientOnlineCheck(Request r) { return J.Obj(("state", r.P.Int("state"))); }

        [Func("FuncChangeNickname")]
        JsonObject ChangeNickname(Request r)
        {
            Player p = r.Player;
            string nick = r.P.Str("nickname").Trim();
            CheckNickname(nick, p);
            int charId = r.P.Int("selected_character");
            if (p.Characters.All(c => c.Deck == 0) || Catalog.Instance.Character(charId) != null && p.Characters.All(c => c.Id != charId))
            {
                foreach (Character c in p.Characters) c.Deck = 0;
                p.AddCharacter(Catalog.Instance.Character(charId) != null ? charId : Catalog.Instance.Characters[0].Id).Deck = 1;
            }
            p.Nickname = nick;
            return J.Obj(("nickname", p.Nickname), ("character_list", J.Arr(p.Characters.Select(c => (JsonNode)c.ToJson()))));
        }

        // 1100 length (an empty name too), 1101 symbols, 1102 taken, 1103 a banned word of the slang
        // data's nickname list (ChangeNameError, and Scene010MainMenu's change by item).
        void CheckNickname(string nick, Player p)
        {
            if (nick.Length == 0 || nick.Length > 12) throw new Refuse(1100);
            if (!Regex.IsMatch(nick, @"^[\p{L}\p{Nd}]+$")) throw new Refuse(1101);
            if (m_players.Values.Any(o => o != p && o.Nickname == nick)) throw new Refuse(1102);
            if (Data("slang")["nickname"].AsArray().Any(w => nick.ToLowerInvariant().Contains(((string)w["word"]).ToLowerInvariant()))) throw new Refuse(1103);
        }

        // type HISTORY: the price of a change; type CHANGE_NICK: the change, paid with diamonds.
        [Func("FuncChangeNickNameByItem")]
        JsonObject ChangeNickNameByItem(Request r)
        {
            Player p = r.Player;
            const int price = 50;
            if (r.P.Str("type") == "CHANGE_NICK")
            {
                string nick = r.P.Str("new_nick").Trim();
                CheckNickname(nick, p);
                if (!p.Pay(2, price)) throw new Refuse(NOT_ENOUGH_MONEY);
                p.Nickname = nick;
                return J.Obj(("nickname", nick), ("price_type", 2), ("current_item_cnt", p.Diamond), ("diamond", p.Diamond));
            }
            return J.Obj(("is_free", 0), ("price_type", 2), ("price", price), ("current_item_cnt", 0));
        }

        [Func("FuncSaveGender")]
        JsonObject SaveGender(Request r)
        {
            r.Player.GenderType = r.P.Int("type"); r.Player.BornYear = r.P.Int("category");
            return J.Obj(("type", r.Player.GenderType), ("category", r.Player.BornYear), ("is_save", 1));
        }

        [Func("FuncSaveTutorial")]
        JsonObject SaveTutorial(Request r)
        {
            int step;
            if (int.TryParse(r.P.Str("tutorial"), out step)) r.Player.Tutorial = step;
            return J.Obj(("tutorial", r.P.Str("tutorial")));
        }

        [Func("FuncUserGameSetting")]
        JsonObject UserGameSetting(Request r)
        {
            r.Player.PicOnOff = r.P.Int("pic_onoff"); r.Player.BackMusic = r.P.Int("back_music");
            return J.Obj(("pic_onoff", r.Player.PicOnOff), ("back_music", r.Player.BackMusic));
        }

        // Starts the player over (a new player of the same sign-in).
        [Func("FuncUserDataReset")]
        JsonObject UserDataReset(Request r)
        {
            Player old = r.Player;
            Player p = new Player { Uid = old.Uid, SessionKey = old.SessionKey, DeviceId = old.DeviceId, SnsUid = old.SnsUid };
            NewPlayer(p);
            m_players[p.Uid] = p;
            return new JsonObject();
        }

        [Func("FuncUnRegister")]
        JsonObject UnRegister(Request r)
        {
            m_players.Remove(r.Player.Uid);
            return new JsonObject();
        }

        // A coupon of catalog.json, once a player; its rewards go to the mail box.
        [Func("FuncCoupon")]
        JsonObject Coupon(Request r)
        {
            string code = r.P.Str("coupon").Trim().ToUpperInvariant();
            JsonNode rewards = Catalog.Instance.Design["coupons"][code];
            if (rewards == null || !r.Player.UsedCoupons.Add(code)) return J.Obj(("is_reward", 0), ("reward", new JsonArray()));
            JsonArray list = new JsonArray();
            foreach (JsonNode n in rewards.AsArray())
            {
                Reward rw = new Reward((int)n["type"], (double)n["count"]);
                r.Player.SendMail("쿠폰 " + code, rw);
                list.Add(rw.ToJson());
            }
            return J.Obj(("is_reward", 1), ("reward", list));
        }

        // The open times ("HH:mm", to the end of that minute) are today's (UTC): each goes with its
        // start and end as Unix times and whether it is open now; open_remain_timestamp counts the
        // seconds to the next start (0 while one is open), close_remain_timestamp those to its end.
        [Func("FuncCompetitionDesign")]
        JsonObject CompetitionDesign(Request r)
        {
            JsonObject o = Catalog.Instance.Get("competition_design").AsObject();
            long now = J.Now(), day = now - now % 86400, open = long.MaxValue, close = 0;
            foreach (JsonNode t in o["open_time"].AsArray())
            {
                long start = day + (long)TimeSpan.Parse((string)t["str_starttime"]).TotalSeconds;
                long end = day + (long)TimeSpan.Parse((string)t["str_endtime"]).TotalSeconds + 59;
                t["stmp_starttime"] = start; t["stmp_endtime"] = end; t["is_active"] = start <= now && now <= end;
                if (start <= now && now <= end) close = end - now;
                open = Math.Min(open, (start > now ? start : start + 86400) - now);
            }
            o["open_remain_timestamp"] = close > 0 ? 0 : open; o["close_remain_timestamp"] = close;
            Player p = r.Player;
            o["challenge_ticket"] = p.ChallengeTickets; o["win"] = p.Wins; o["defeat"] = p.Defeats; o["win_streak"] = p.WinStreak;
            o["win_point"] = p.Wins * 10; o["high_win_point"] = p.Wins * 10; o["trophy"] = p.Trophy;
            return o;
        }

        JsonObject SeasonData(Player p)
        {
            JsonObject o = J.Obj(("user_total_point", p.SeasonPoint), ("user_pass", p.SeasonPass ? 1 : 0), ("month", DateTime.UtcNow.Month));
            JsonArray tiers = J.Copy(Catalog.Instance.Design["season"]["tier_info"]).AsArray();
            foreach (JsonNode t in tiers)
            {
                int id = (int)t["tier_id"];
                t["user_grade_reward"] = p.SeasonRewards.Contains(id * 10) ? 1 : 0;
                t["user_speacial_reward"] = p.SeasonRewards.Contains(id * 10 + 1) ? 1 : 0;
            }
            o["tier_info"] = tiers;
            o["iteminfo"] = J.Copy(Catalog.Instance.Design["shops"]["20"]);
            return o;
        }

        [Func("FuncSeasonInfo")]
        [Func("RequestFuncSeasonInfo")]
        JsonObject SeasonInfo(Request r) { return SeasonData(r.Player); }

        // target 1: the tier's grade reward, 2: its pass reward (needs the pass). direct_reward
        // gives each reward's type with the player's new amount of it (cnt), direct_reward_mail
        // the rewards sent by mail (none).
        [Func("FuncSeasonReward")]
        JsonObject SeasonReward(Request r)
        {
            Player p = r.Player;
            int tier = r.P.Int("tier_id"), target = r.P.Int("target");
            JsonNode t = Catalog.Instance.Design["season"]["tier_info"].AsArray().FirstOrDefault(n => (int)n["tier_id"] == tier);
            if (t == null || p.SeasonPoint < (int)t["score"] || (target == 2 && !p.SeasonPass) || !p.SeasonRewards.Add(tier * 10 + target - 1))
                return J.Obj(("is_reward", 0));
            JsonArray rewards = new JsonArray();
            foreach (JsonNode n in t[target == 2 ? "speacial_reward" : "grade_reward"].AsArray())
            {
                p.Give((int)n["type"], (double)n["count"]);
                rewards.Add(J.Obj(("type", (int)n["type"]), ("cnt", (int)n["type"] == 1 ? p.Gold : (int)n["type"] == 2 ? p.Diamond : p.GameMoney)));
            }
            return J.Obj(("is_reward", 1), ("direct_reward", rewards), ("direct_reward_mail", 0), ("season", SeasonData(p)));
        }
    }
}
