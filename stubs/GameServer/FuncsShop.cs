// Shop requests. An item is paid with what the player holds (gold, gems, ...); an item priced in
// real money needs a store receipt, and no receipt is taken as paid here: such a purchase is
// refused, with or without one.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Game
    {
        const int PRICE_CASH = 4, NOT_ENOUGH_PARAM = 9001;

        static bool IsCharacterPack(int t) { return t == 6 || (t >= 60 && t <= 66) || t == 76 || t == 620 || t == 621; }
        static bool IsBuildingPack(int t) { return t == 7 || (t >= 70 && t <= 75 && t != 71) || (t >= 701 && t <= 737) || t == 790 || t == 791 || (t >= 7001 && t <= 7023); }
        static bool IsNationItem(int t) { return t >= 14000 && t <= 14999; }

        static JsonArray ShopItems(int shop)
        {
            JsonNode items = Catalog.Instance.Design["shops"][shop.ToString()];
            return items == null ? new JsonArray() : J.Copy(items).AsArray();
        }

        // The item of a shop position (a free pack position looks in its paid shop).
        internal static JsonObject ShopItem(int shop, int id)
        {
            int[] shops = shop == 8 ? new[] { 8, 3 } : shop == 7 ? new[] { 7, 2 } : shop == 15 ? new[] { 15, 14 } : new[] { shop };
            foreach (int s in shops)
                foreach (JsonNode n in ShopItems(s))
                    if ((int)n["id"] == id) return n.AsObject();
            // A purchase from a screen that names another position (rebuy discount, ...) finds the item anywhere.
            foreach (KeyValuePair<string, JsonNode> s in Catalog.Instance.Design["shops"].AsObject())
                foreach (JsonNode n in s.Value.AsArray())
                    if ((int)n["id"] == id) return J.Copy(n).AsObject();
            return null;
        }

        [Func("FuncShopInfo")]
        JsonObject ShopInfo(Request r)
        {
            int shop = r.P.Int("shop");
            JsonObject o = J.Obj(("shop", shop), ("iteminfo", ShopItems(shop)), ("user_history", new JsonArray()));
            if (shop == 18) { o["refresh_remain_timestamp"] = 86400; o["refresh_ui"] = "매일"; }
            return o;
        }

        [Func("FuncItemBuy")]
        JsonObject ItemBuy(Request r)
        {
            Player p = r.Player;
            JsonObject item = ShopItem(r.P.Int("shop"), r.P.Int("itemid"));
            if (item == null) throw new Refuse(INVALID_ITEM);
            if (r.P["ia"] != null || r.P["ig"] != null) throw new Refuse(BAD_SIGNATURE);   // a store receipt is never valid here
            int priceType = (int)item["price_type"];
            if (priceType == PRICE_CASH) throw new Refuse(NOT_ENOUGH_PARAM);              // real money, and no receipt
            int repeat = Math.Max(1, r.P.Int("repeat_buy", 1));
            double price = (double)item["price"] * repeat;
            if (!p.Pay(priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);

            int type = (int)item["type"];
            double count = ((double)item["count"] + (item["count_bonus"] != null ? (double)item["count_bonus"] : 0)) * repeat;
            JsonObject o = J.Obj(("item_id", (int)item["id"]), ("itemcount", count), ("excute_price", price));
            if (IsCharacterPack(type))
            {
                Character c = p.AddCharacter(Catalog.Instance.RandomCharacter());
                o["new_character_cardlist"] = J.Arr(c.ToJson());
            }
            else if (IsBuildingPack(type))
            {
                Card c = p.AddCard(Catalog.Instance.RandomCard());
                o["new_bd_cardlist"] = J.Arr(c.ToJson());
            }
            else if (IsNationItem(type))
            {
                NationItem n = new NationItem { Idx = (int)p.NextId(), Id = type };
                p.NationItems.Add(n);
                o["new_nation_item_list"] = J.Arr(n.ToJson());
            }
            else if (type == 8)
            {
                int slot = Math.Abs((int)item["id"]) % p.Buffs.Count;
                p.Buffs[slot] += (int)count;
                o["buff_list"] = J.Ints(p.Buffs);
            }
            else if (type == 20) p.SeasonPass = true;
            else p.Give(type, count);
            // The purchase's reward (MBRewardInfo.Reward) counts gold, gems and the like; what it leaves
            // (trophies, tickets, beads, lucky boxes and keys) comes in excute_item.
            if (type == 17 || type == 18 || (type >= 21 && type <= 23))
                o["excute_item"] = J.Arr(J.Obj(("item_type", type), ("item_amount", count), ("send_mail", 0)));
            // The star point event: an item of a type that gives points (star_point.points_per_item) adds them.
            JsonNode per = Catalog.Instance.Design["star_point"]["points_per_item"].AsArray().FirstOrDefault(n => (int)n["type"] == type);
            if (per != null)
            {
                int points = (int)per["point"] * repeat;
                p.StarPoint += points;
                o["star_reward"] = J.Obj(("reward_cnt", StarRound(p)), ("total", p.StarPoint), ("update_total_point", points), ("update_point", points),
                    ("update_multiple", 1), ("arr_update_point_multipe", J.Arr(J.Obj(("update_point", points), ("multiple", 1)))));
            }
            o["bdinven_size"] = p.CardSlots; o["character_inven_size"] = p.CharacterSlots;
            o["gold"] = p.Gold; o["diamond"] = p.Diamond; o["game_money"] = p.GameMoney;
            return o;
        }

        // Can the start item be bought (it is paid in the game room, GameEnd.cs)?
        [Func("FuncItemCheck")]
        JsonObject ItemCheck(Request r)
        {
            JsonObject item = ShopItem(r.P.Int("shop"), r.P.Int("itemid"));
            if (item == null) throw new Refuse(INVALID_ITEM);
            int priceType = (int)item["price_type"];
            double price = (double)item["price"];
            bool can = priceType switch { 1 => r.Player.Gold >= price, 2 => r.Player.Diamond >= price, 12 => r.Player.GameMoney >= price, _ => false };
            if (!can) throw new Refuse(NOT_ENOUGH_MONEY);
            return J.Obj(("shop", r.P.Int("shop")), ("itemid", r.P.Int("itemid")));
        }

        // The store purchase is about to start: noted, nothing is paid or given.
        [Func("FuncInAppTry")]
        JsonObject InAppTry(Request r) { return J.Obj(("item_id", r.P.Int("item_id"))); }

        // The daily bonus of a monthly item: the player holds none (they are sold for real money).
        [Func("FuncMonthlyAmountBouns")]
        JsonObject MonthlyAmountBouns(Request r) { throw new Refuse(CONDITION_FAIL); }

        // Channel restore goods: none are sold (the design data lists no channel passport).
        [Func("FuncChannelGoodsBuy")]
        JsonObject ChannelGoodsBuy(Request r) { throw new Refuse(CONDITION_FAIL); }

        // Adds the refill to the game money, up to the day's count: the charge total, or the basic
        // amount when that is 0 (what the money shop says it refilled).
        [Func("FuncGameMoneyCharge")]
        JsonObject GameMoneyCharge(Request r)
        {
            Player p = r.Player;
            JsonObject refill = Catalog.Instance.Design["design"]["refill_money"].AsObject();
            if (p.GameMoneyCharges >= (int)refill["game_money_max_charge_cnt"]) throw new Refuse(CONDITION_FAIL);
            p.GameMoneyCharges++;
            double total = (double)refill["game_money_charge_total"];
            p.GameMoney += total != 0 ? total : (double)refill["game_money_basic_charge_quantity"];
            return J.Obj(("game_money", p.GameMoney), ("game_money_charge_cnt", p.GameMoneyCharges), ("game_money_charge_reset_time", 0));
        }

        // The share of the game money taken into a room (buy-in).
        [Func("FuncGameMoneyPercent")]
        JsonObject GameMoneyPercent(Request r)
        {
            Player p = r.Player;
            p.MoneyPercent = Math.Clamp(r.P.Int("percent", 100), 1, 100);
            p.KnowBuyIn = 1;
            return J.Obj(("uid", p.Uid), ("g_money_percent", p.MoneyPercent), ("g_money", p.GameMoney), ("g_safe_money", p.SafeMoney));
        }

        // A lucky box opens with a key: one of the event's rewards, at random.
        [Func("FuncOpenLuckyBox")]
        JsonObject OpenLuckyBox(Request r)
        {
            Player p = r.Player;
            if (p.LuckyBoxes <= 0 || p.LuckyKeys <= 0) throw new Refuse(CONDITION_FAIL);
            p.LuckyBoxes--; p.LuckyKeys--;
            JsonArray rewards = Catalog.Instance.Design["lucky_box"]["rewards"].AsArray();
            JsonNode n = rewards[Catalog.Instance.Random(0, rewards.Count)];
            p.Give((int)n["type"], (double)n["count"]);
            // The first box opened completes its achievement (303), announced by the ticker.
            MissionState first = p.Achieve.FirstOrDefault(m => m.Id == 303 && m.Count < m.Max);
            if (first != null) first.Count = first.Max;
            return J.Obj(("reward", J.Arr(J.Obj(("type", (int)n["type"]), ("count", (int)n["count"])))), ("is_send_mail", 0),
                ("key_cnt", p.LuckyKeys), ("box_cnt", p.LuckyBoxes), ("achievement_ticker", J.Ints(first != null ? new[] { 303 } : new int[0])));
        }

        // The round of the gauge, from 1: a round ends when its last tier is taken (StarRewardStep counts
        // the tiers taken in all rounds).
        static int StarRound(Player p) { return p.StarRewardStep / Catalog.Instance.Design["star_point"]["reward_info"].AsArray().Count + 1; }

        JsonObject StarPointData(Player p)
        {
            JsonObject sp = Catalog.Instance.Design["star_point"].AsObject();
            JsonArray rewards = new JsonArray();
            foreach (JsonNode n in sp["reward_info"].AsArray())
                rewards.Add(J.Obj(("target_point", (int)n["point"]), ("reward_desc", (int)n["count"] + ""),
                    ("reward_items", J.Arr(J.Obj(("item_type", (int)n["type"]), ("COUNT", (double)n["count"]))))));
            JsonArray got = new JsonArray();
            for (int i = 1; i <= p.StarRewardStep % sp["reward_info"].AsArray().Count; i++) got.Add(i);
            // The points an item bought gives; a round of the gauge ends at the last tier's points.
            JsonArray perItem = J.Arr(sp["points_per_item"].AsArray().Select(n => (JsonNode)J.Obj(("item_type", (int)n["type"]), ("point", (int)n["point"]),
                ("min", (int)n["point"]), ("max", (int)n["point"]))));
            int roundPoints = sp["reward_info"].AsArray().Max(n => (int)n["point"]);
            return J.Obj(("start_date", (J.Now() - 86400).ToString()), ("end_date", (J.Now() + 7 * 86400).ToString()),
                ("max_count", (int)sp["max_count"]), ("points_per_item", perItem), ("total_reward_point", roundPoints * (int)sp["max_count"]),
                ("my_star_point", p.StarPoint), ("reward_cnt", StarRound(p)), ("recive_info", got), ("reward_info", rewards), ("type", "landmark"));
        }

        [Func("FuncStarPointInfo")]
        JsonObject StarPointInfo(Request r) { return StarPointData(r.Player); }

        // Step n of the round once, when the player has its points in the round; 1064: already taken,
        // 1063: every round done. The reward goes to the mail box.
        [Func("FuncStarPointReward")]
        JsonObject StarPointReward(Request r)
        {
            Player p = r.Player;
            int step = r.P.Int("step"), round = StarRound(p);
            JsonArray info = Catalog.Instance.Design["star_point"]["reward_info"].AsArray();
            if (round > (int)Catalog.Instance.Design["star_point"]["max_count"]) throw new Refuse(1063);
            if (step <= p.StarRewardStep % info.Count) throw new Refuse(1064);
            int points = p.StarPoint - (round - 1) * info.Max(n => (int)n["point"]);
            if (step != p.StarRewardStep % info.Count + 1 || step > info.Count || points < (int)info[step - 1]["point"]) throw new Refuse(CONDITION_FAIL);
            p.StarRewardStep++;
            p.SendMail("스타 포인트 보상", new Reward((int)info[step - 1]["type"], (double)info[step - 1]["count"]));
            return StarPointData(p);
        }
    }
}
