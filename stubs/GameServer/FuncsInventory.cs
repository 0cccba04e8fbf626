// Requests on what the player holds: building cards and their collections, characters and their
// adventures, dice, nation items (skill stones).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public partial class Game
    {
        const int MAX_CARD_LEVEL = 4, MAX_GRADE = 6, MAX_DICE_LEVEL = 4;   // the top level (levels count from 0)
        const int ADVENTURE_NOTEND = 1413, GOLDLABEL_RWD_OVER = 1452, GOLDLABEL_RWD_COND = 1453;   // the client's eNetRetCode
        const int CLIENT_CONDITION_FAIL = -101;   // the client's MB_NETWORK_HTTP_ERROR.CONDITION_FAIL

        static JsonArray CardList(Player p) { return J.Arr(p.Cards.Select(c => (JsonNode)c.ToJson())); }
        static JsonArray CharacterList(Player p) { return J.Arr(p.Characters.Select(c => (JsonNode)c.ToJson())); }
        static JsonArray DiceList(Player p) { return J.Arr(p.DiceList.Select(d => (JsonNode)d.ToJson())); }

        static Card FindCard(Player p, long id)
        {
            return p.Cards.FirstOrDefault(c => c.InvenId == id) ?? throw new Refuse(CONDITION_FAIL);
        }

        static Character FindCharacter(Player p, long id)
        {
            return p.Characters.FirstOrDefault(c => c.InvenId == id) ?? throw new Refuse(CONDITION_FAIL);
        }

        // Materials are taken out of the inventory; the ones that are not there are refused.
        static List<Card> TakeCards(Player p, IEnumerable<long> ids, Card main)
        {
            List<Card> list = ids.Select(id => FindCard(p, id)).ToList();
            if (list.Contains(main)) throw new Refuse(CONDITION_FAIL);
            foreach (Card c in list) p.Cards.Remove(c);
            return list;
        }

        // Experience counts up over the levels (the client reads a level's start from its table).
        static void LevelUp(Card c, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                if (c.Level < MAX_CARD_LEVEL) c.Level++;
                else if (c.Grade < MAX_GRADE) { c.Grade++; c.Level = 0; }
            }
        }

        #region Building cards

        [Func("FuncBuildingInven")]
        JsonObject BuildingInven(Request r)
        {
            Player p = r.Player;
            int avg = p.Cards.Count == 0 ? 0 : (int)Math.Round(p.Cards.Average(c => c.Grade));
            return J.Obj(("bdcard_avg_grade", avg), ("bd_cardlist", CardList(p)), ("bdinven_size", p.CardSlots), ("buff_bd", new JsonArray()));
        }

        // The deck: the listed cards ({inven_id, deck_nation}), each in its nation's deck.
        [Func("FuncSaveDeck")]
        JsonObject SaveDeck(Request r)
        {
            Player p = r.Player;
            Dictionary<long, int> deck = (r.P["deck"] as JsonArray ?? new JsonArray()).OfType<JsonObject>().ToDictionary(n => n.Long("inven_id"), n => n.Int("deck_nation"));
            foreach (Card c in p.Cards) { c.Deck = deck.ContainsKey(c.InvenId) ? 1 : 0; c.DeckNation = deck.GetValueOrDefault(c.InvenId); }
            return J.Obj(("deck_update", J.Arr(p.Cards.Where(c => c.Deck == 1).Select(c => (JsonNode)c.ToJson()))), ("bd_cardlist", CardList(p)));
        }

        // The client asks for it right after saving its deck (MBUtilBuilding.PlayBuildingMission): the
        // deck stays as saved, and the answer lists it.
        [Func("FuncBDAutoDeck")]
        JsonObject BDAutoDeck(Request r)
        {
            Player p = r.Player;
            return J.Obj(("deck_update", J.Arr(p.Cards.Where(c => c.Deck == 1).Select(c => (JsonNode)c.ToJson()))), ("bd_cardlist", CardList(p)));
        }

        [Func("FuncBDOnOffDeck")]
        JsonObject BDOnOffDeck(Request r)
        {
            Player p = r.Player;
            Card on = p.Cards.FirstOrDefault(c => c.InvenId == r.P.Long("on_bd_idx"));
            Card off = p.Cards.FirstOrDefault(c => c.InvenId == r.P.Long("off_bd_idx"));
            if (on == null && off == null) throw new Refuse(CONDITION_FAIL);
            if (on != null) { on.Deck = 1; on.DeckNation = off?.DeckNation ?? on.DeckNation; }
            if (off != null) { off.Deck = 0; off.DeckNation = 0; }
            return J.Obj(("result_on_bd_idx", on?.InvenId ?? 0), ("result_off_bd_idx", off?.InvenId ?? 0),
                ("deck_update", J.Arr(new[] { on, off }.Where(c => c != null).Select(c => (JsonNode)c.ToJson()))));
        }

        // One level a material (one level with none), paid in gold.
        [Func("FuncCardLevelUp_v2")]
        JsonObject CardLevelUp(Request r)
        {
            Player p = r.Player;
            Card main = FindCard(p, r.P.Long("mycard_id"));
            if (main.Level >= MAX_CARD_LEVEL && main.Grade >= MAX_GRADE) throw new Refuse(CONDITION_FAIL);
            List<long> mats = r.P.Longs("material");
            double price = LevelPrice(main);
            int priceType = r.P.Int("price_type", 1);
            if (priceType != 5 && !p.Pay(priceType == 0 ? 1 : priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            TakeCards(p, mats, main);
            LevelUp(main, Math.Max(1, mats.Count));
            main.New = false;
            JsonObject o = main.ToJson();
            o["card_info"] = main.ToJson();
            o["excute_price"] = price; o["bonus"] = "1"; o["deck_update"] = new JsonArray();
            o["delete_card_list"] = J.Arr(mats.Select(id => (JsonNode)id.ToString()));
            return o;
        }

        // The price of the card's next level in the game data (bdcard_grade_info), as the client shows it.
        static double LevelPrice(Card c)
        {
            JsonArray prices = Catalog.Instance.CardLevelPrices.GetValueOrDefault(c.Grade);
            return prices != null && c.Level + 1 <= MAX_CARD_LEVEL && c.Level + 1 < prices.Count ? (double)prices[c.Level + 1] : 0;
        }

        static double GradePrice(int grade)
        {
            JsonArray prices = Catalog.Instance.Design["design"]["building_grade_up_price"].AsArray();
            return (double)prices[Math.Clamp(grade - 1, 0, prices.Count - 1)];
        }

        // A new card of the next grade replaces the main card and the materials.
        Card GradeUp(Request r, out double price)
        {
            Player p = r.Player;
            Card main = FindCard(p, r.P.Long("mycard_id"));
            if (main.Grade >= MAX_GRADE) throw new Refuse(CONDITION_FAIL);
            price = GradePrice(main.Grade);
            int priceType = r.P.Int("price_type", 1);
            if (priceType != 5 && !p.Pay(priceType == 0 ? 1 : priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            TakeCards(p, r.P.Longs("material"), main);
            p.Cards.Remove(main);
            Card up = new Card { InvenId = p.NextId(), Id = main.Id, Group = main.Group, Grade = main.Grade + 1, Level = 0, Price = main.Price,
                Slot = Math.Min(5, main.Slot + 1), Deck = main.Deck, DeckNation = main.DeckNation, Skills = main.Skills, SkillLv = main.SkillLv };
            p.Cards.Add(up);
            return up;
        }

        [Func("FuncGradeUp")]
        JsonObject CardGradeUp(Request r)
        {
            Card up = GradeUp(r, out double price);
            JsonObject o = up.ToJson();
            o["add_point"] = 10; o["excute_price"] = price;
            return o;
        }

        [Func("FuncCardLevelAndGradeUp")]
        JsonObject CardLevelAndGradeUp(Request r)
        {
            Card up = GradeUp(r, out double price);
            return J.Obj(("card_info", up.ToJson()), ("excute_price", price), ("level_bouns", 1), ("grade_bouns", 1));
        }

        // The material's experience goes into the main card, at the share the mix popup shows
        // (MBUIBuildingInfoPopup.GetMixCard, by the design grades): a main card n grades above the
        // material takes (n + 1) times it, one 1-5 grades below 20, 15, 10, 5 or 1 percent; an E
        // grade material gives none.
        [Func("FuncCardMix")]
        JsonObject CardMix(Request r)
        {
            Player p = r.Player;
            Card main = FindCard(p, r.P.Long("main_inven_id"));
            Card mat = FindCard(p, r.P.Long("material_inven_id"));
            if (main == mat) throw new Refuse(CONDITION_FAIL);
            p.Cards.Remove(mat);
            int m = Catalog.Instance.Card(mat.Id)?.Grade ?? 1, g = Catalog.Instance.Card(main.Id)?.Grade ?? 1;
            int add = m <= 1 ? 0 : (int)Math.Ceiling(mat.Exp * (g >= m ? 100 * (g - m + 1) : new[] { 20, 15, 10, 5, 1 }[m - g - 1]) / 100.0);
            main.Exp += add;
            return J.Obj(("card_info", main.ToJson()), ("delete_card_idx", mat.InvenId), ("action_add_exp", add));
        }

        [Func("FuncCardSell")]
        JsonObject CardSell(Request r)
        {
            Player p = r.Player;
            List<long> ids = r.P.Longs("sell_list");
            if (ids.Count == 0) throw new Refuse(CONDITION_FAIL);
            List<Card> sold = ids.Select(id => FindCard(p, id)).ToList();
            int gold = 0;
            foreach (Card c in sold) { p.Cards.Remove(c); gold += 100 * c.Grade * (c.Level + 1); }
            p.Gold += gold;
            return J.Obj(("reward_type", 1), ("reward_price", gold), ("gold", p.Gold), ("sell_list", J.Arr(ids.Select(id => (JsonNode)id.ToString()))),
                ("reward", J.Arr(new Reward(1, gold).ToJson())));
        }

        // New skills for the card's slots.
        [Func("FuncCardSkillReset")]
        JsonObject CardSkillReset(Request r)
        {
            Player p = r.Player;
            Card c = FindCard(p, r.P.Long("inven_id"));
            if (!p.Pay(r.P.Int("price_type", 1), r.P.Int("price"))) throw new Refuse(NOT_ENOUGH_MONEY);
            for (int i = 0; i < c.Slot && i < 5; i++) { c.Skills[i] = Catalog.Instance.Random(1, 23); c.SkillLv[i] = 1; }
            JsonObject o = c.ToJson();
            o["card_info"] = c.ToJson(); o["excute_price"] = r.P.Int("price");
            return o;
        }

        // The gold label collections (catalog.json) and whether their reward was taken.
        [Func("FuncBDCollectionList")]
        JsonObject BDCollectionList(Request r)
        {
            JsonArray list = Catalog.Instance.Get("gold_label_collections").AsArray();
            foreach (JsonNode n in list) n["user_reward"] = r.Player.CollectionRewards.Contains(1000 + (int)n["idx"]) ? 1 : 0;
            return J.Obj(("list", list));
        }

        // collect_idx: a gold label collection; collection_id: a card collection (collectionlist).
        // The reward is given once, when the player holds the collection's cards; a gold label
        // collection's goes to the mail box, a mail each item, as its popup says (goldlabel_mailbox).
        [Func("FuncBDCollectionReward")]
        JsonObject BDCollectionReward(Request r)
        {
            Player p = r.Player;
            List<(int, double)> rewards = new List<(int, double)>();
            int key;
            bool ok;
            if (r.P["collect_idx"] != null)
            {
                int idx = r.P.Int("collect_idx");
                key = 1000 + idx;
                JsonNode c = Catalog.Instance.Design["gold_label_collections"].AsArray().FirstOrDefault(n => (int)n["idx"] == idx);
                ok = c != null && c["bd_list"].AsArray().All(b => p.Cards.Any(x => x.Id == (int)b["id"] && x.Grade >= (int)b["grade"] && x.Level >= (int)b["level"]));
                if (ok) foreach (JsonNode n in c["reward_list"].AsArray()) rewards.Add(((int)n["type"], (double)n["count"]));
            }
            else
            {
                int id = r.P.Int("collection_id");
                key = id;
                ok = Catalog.Instance.Collections.TryGetValue(id, out JsonObject c)
                    && c["card_list"].AsArray().All(n => p.Cards.Any(x => x.Id == (int)n));
                if (ok) rewards.Add(((int)c["reward_type"], (double)c["reward_amount"]));
            }
            // A gold label collection refuses with the codes its popup tells (1453 below the
            // grade, 1452 taken before); a card collection answers is_reward 0.
            if (r.P["collect_idx"] != null && (!ok || p.CollectionRewards.Contains(key))) throw new Refuse(ok ? GOLDLABEL_RWD_OVER : GOLDLABEL_RWD_COND);
            if (!ok || !p.CollectionRewards.Add(key)) return J.Obj(("is_reward", 0), ("result", J.Obj(("success", 0))));
            foreach ((int t, double a) in rewards) if (r.P["collect_idx"] != null) p.SendMail("컬렉션 보상", new Reward(t, a)); else p.Give(t, a);
            return J.Obj(("is_reward", 1), ("result", J.Obj(("success", 1))), ("reward", J.Arr(rewards.Select(x => (JsonNode)new Reward(x.Item1, x.Item2).ToJson()))));
        }

        #endregion

        #region Characters

        [Func("FuncCharacterInven")]
        JsonObject CharacterInven(Request r)
        {
            return J.Obj(("character_list", CharacterList(r.Player)), ("character_inven_size", r.Player.CharacterSlots));
        }

        [Func("FuncSaveCharacterDeck")]
        JsonObject SaveCharacterDeck(Request r)
        {
            Player p = r.Player;
            Character c = FindCharacter(p, r.P.Long("inven_id"));
            foreach (Character o in p.Characters) o.Deck = 0;
            c.Deck = 1;
            return J.Obj(("character_info", c.ToJson()));
        }

        // Experience from the materials.
        [Func("FuncCharacterLevelUp")]
        JsonObject CharacterLevelUp(Request r)
        {
            Player p = r.Player;
            Character main = FindCharacter(p, r.P.Long("inven_id"));
            List<Character> mats = r.P.Longs("material_list").Select(id => FindCharacter(p, id)).ToList();
            if (mats.Contains(main)) throw new Refuse(CONDITION_FAIL);
            int priceType = r.P.Int("price_type", 1), price = r.P.Int("price");
            if (priceType != 5 && !p.Pay(priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            foreach (Character m in mats) p.Characters.Remove(m);
            // What the client shows: a material gives its grade to the 4th power and half its experience.
            main.Exp += mats.Sum(m => (int)Math.Pow(Catalog.Instance.Character(m.Id)?.Grade ?? 1, 4) + m.Exp / 2);
            return J.Obj(("character_info", main.ToJson()), ("excute_price", price),
                ("delete_list", J.Arr(mats.Select(m => (JsonNode)m.InvenId.ToString()))), ("character_list", CharacterList(p)));
        }

        // The main character (first of the list) becomes a character of the next grade.
        [Func("FuncCharacterGradeUp")]
        JsonObject CharacterGradeUp(Request r)
        {
            Player p = r.Player;
            List<Character> list = r.P.Longs("character_list").Select(id => FindCharacter(p, id)).ToList();
            if (list.Count == 0) throw new Refuse(CONDITION_FAIL);
            Character main = list[0];
            int grade = Catalog.Instance.Character(main.Id)?.Grade ?? 1;
            CatalogCharacter next = Catalog.Instance.Characters.Where(c => c.Grade == grade + 1).OrderBy(c => c.Id).FirstOrDefault();
            if (next == null) throw new Refuse(CONDITION_FAIL);
            int priceType = r.P.Int("price_type", 1), price = r.P.Int("price");
            if (priceType != 5 && !p.Pay(priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            foreach (Character c in list) p.Characters.Remove(c);
            Character up = p.AddCharacter(next.Id);
            up.Deck = main.Deck;
            return J.Obj(("character_info", up.ToJson()), ("excute_price", price),
                ("delete_list", J.Arr(list.Select(m => (JsonNode)m.InvenId.ToString()))), ("character_list", CharacterList(p)));
        }

        [Func("FuncCharacterIsMaterialLock")]
        JsonObject CharacterIsMaterialLock(Request r)
        {
            Character c = FindCharacter(r.Player, r.P.Long("inven_id"));
            c.Lock = r.P.Int("is_lock");
            return J.Obj(("character_info", c.ToJson()));
        }

        // The price a grade that the sale popup shows (SaleFriendsPopup.InitSalePopup: the design data sends none).
        static readonly int[] CharacterSellPrice = { 100, 200, 300, 500, 5000, 10000 };

        [Func("FuncCharacterSell")]
        JsonObject CharacterSell(Request r)
        {
            Player p = r.Player;
            List<Character> list = r.P.Longs("sell_list").Select(id => FindCharacter(p, id)).ToList();
            if (list.Count == 0 || list.Any(c => c.Deck == 1 || c.Lock == 1)) throw new Refuse(CONDITION_FAIL);
            int gold = 0;
            foreach (Character c in list) { p.Characters.Remove(c); gold += CharacterSellPrice[Math.Clamp((Catalog.Instance.Character(c.Id)?.Grade ?? 1) - 1, 0, 5)]; }
            p.Gold += gold;
            return J.Obj(("reward_type", 1), ("reward_price", gold), ("gold", p.Gold), ("character_list", CharacterList(p)));
        }

        JsonObject Adventure(JsonNode design, Player p)
        {
            JsonObject a = J.Copy(design).AsObject();
            int idx = (int)a["advt_idx"];
            long now = J.Now();
            // The client reads the times in Korean time against the device's clock: a day's margin each side.
            a["open_end_time"] = 86400; a["start_time"] = now - 86400; a["end_time"] = now + 2 * 86400;
            a["status"] = 0;
            a["use_info"] = new JsonArray();
            if (p.Adventures.TryGetValue(idx, out long end))
            {
                a["status"] = end > now ? 1 : 2;
                a["use_info"] = J.Arr(J.Obj(("advt_start_time", end - (long)a["advt_time"]), ("advt_end_time", end),
                    ("advt_remain_ticktime", Math.Max(0, end - now)), ("success_pct", p.AdventurePcts[idx]),
                    ("deck_list", J.Arr(p.AdventureChars[idx].Select(id => (JsonNode)id)))));
            }
            return a;
        }

        // The points a character adds to a party (FMAdventureData.GetGradeLevelBonus): by its grade
        // (from 1) and by its level (from 0, to the top level, 9: characterlist max_level).
        static readonly int[] AdventureGradePt = { 10, 20, 30, 40, 50, 60 }, AdventureLevelPt = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10 };

        [Func("FuncCharacterAdvtList")]
        JsonObject CharacterAdvtList(Request r)
        {
            return J.Obj(("add_pt_by_character_grade", J.Ints(AdventureGradePt)), ("add_pt_by_character_lv", J.Ints(AdventureLevelPt)),
                ("add_pt_by_option", new JsonArray()),
                ("advt_list", J.Arr(Catalog.Instance.Design["adventures"].AsArray().Select(a => (JsonNode)Adventure(a, r.Player)))));
        }

        static JsonNode AdventureDesign(int idx)
        {
            return Catalog.Instance.Design["adventures"].AsArray().FirstOrDefault(a => (int)a["advt_idx"] == idx) ?? throw new Refuse(CONDITION_FAIL);
        }

        // The party's success rate as its ready popup computes it (FMAdventureReadyEquipControl.
        // RefreshSucceccRate): its characters' points over the adventure's bonus_total, at most 1, in
        // whole percent cut down, in the client's float. The adventures ask no bonus conditions
        // (bonus_pct) and add_pt_by_option is empty: no points for conditions.
        static int AdventurePct(JsonNode design, Player p, List<long> chars)
        {
            int pt = 0;
            foreach (Character c in chars.Select(id => FindCharacter(p, id)))
            {
                // The level as the client reads it from the experience (MBDataCharacterLevel.GetLevel).
                int grade = Catalog.Instance.Character(c.Id)?.Grade ?? 1;
                pt += AdventureGradePt[grade - 1] + AdventureLevelPt[Math.Max(0, Catalog.Instance.CharacterLevelExps[grade].FindLastIndex(e => c.Exp >= e))];
            }
            return (int)Math.Floor(Math.Min((float)pt / (int)design["bonus_total"], 1.0f) * 100f);
        }

        [Func("FuncCharacterAdvtSet")]
        JsonObject CharacterAdvtSet(Request r)
        {
            Player p = r.Player;
            int idx = r.P.Int("advt_index");
            JsonNode design = AdventureDesign(idx);
            List<long> chars = r.P.Longs("list");
            if (p.Adventures.ContainsKey(idx) || chars.Count < (int)design["deck_min_count"] || chars.Any(id => p.Characters.All(c => c.InvenId != id)))
                throw new Refuse(CONDITION_FAIL);
            long now = J.Now(), end = now + (long)design["advt_time"];
            p.Adventures[idx] = end; p.AdventureChars[idx] = chars; p.AdventurePcts[idx] = AdventurePct(design, p, chars);
            return J.Obj(("advt_index", idx), ("success_pct", p.AdventurePcts[idx]), ("advt_start_time", now), ("advt_end_time", end),
                ("deck_list", J.Arr(chars.Select(id => (JsonNode)id))));
        }

        // The reward of an ended adventure (quick_complete ends it at once for diamonds).
        [Func("FuncCharacterAdvtReward")]
        JsonObject CharacterAdvtReward(Request r)
        {
            Player p = r.Player;
            int idx = r.P.Int("advt_index");
            JsonNode design = AdventureDesign(idx);
            if (!p.Adventures.TryGetValue(idx, out long end)) throw new Refuse(CONDITION_FAIL);
            int ruby = 0;
            if (end > J.Now())
            {
                if (r.P.Int("quick_complete") == 0) throw new Refuse(ADVENTURE_NOTEND);
                ruby = 10;
                if (!p.Pay(2, ruby)) throw new Refuse(NOT_ENOUGH_MONEY);
            }
            bool success = Catalog.Instance.Random(0, 100) < p.AdventurePcts[idx];
            JsonArray rewards = new JsonArray();
            foreach (JsonNode n in design[success ? "success_reward_list" : "fail_reward_list"].AsArray())
            {
                p.Give((int)n["type"], (double)n["count"]);
                rewards.Add(new Reward((int)n["type"], (double)n["count"]).ToJson());
            }
            p.Adventures.Remove(idx); p.AdventureChars.Remove(idx); p.AdventurePcts.Remove(idx);
            return J.Obj(("advt_index", idx), ("is_success_reward", success ? 1 : 0), ("used_ruby_amount", ruby), ("reward", rewards));
        }

        [Func("FuncCharacterAdvtCancle")]
        JsonObject CharacterAdvtCancle(Request r)
        {
            int idx = r.P.Int("advt_index");
            bool cancel = r.Player.Adventures.Remove(idx);
            r.Player.AdventureChars.Remove(idx); r.Player.AdventurePcts.Remove(idx);
            return J.Obj(("advt_index", idx), ("is_cancle", cancel ? 1 : 0));
        }

        #endregion

        #region Dice

        [Func("FuncDiceInven")]
        JsonObject DiceInven(Request r) { return J.Obj(("dice_list", DiceList(r.Player))); }

        [Func("FuncDiceOpen")]
        JsonObject DiceOpen(Request r)
        {
            Player p = r.Player;
            int id = r.P.Int("dice_id");
            if (!Catalog.Instance.DiceIds.Contains(id)) throw new Refuse(INVALID_ITEM);
            int priceType = r.P.Int("price_type", 2), price = r.P.Int("price");
            if (priceType == PRICE_CASH) throw new Refuse(NOT_ENOUGH_PARAM);
            if (!p.Pay(priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            Dice d = p.AddDice(id);
            JsonObject o = d.ToJson();
            o["dice_info"] = d.ToJson(); o["excute_price"] = price; o["dice_list"] = DiceList(p);
            return o;
        }

        [Func("FuncDiceLevelUp")]
        JsonObject DiceLevelUp(Request r)
        {
            Player p = r.Player;
            Dice d = p.DiceList.FirstOrDefault(x => x.InvenId == r.P.Long("inven_id")) ?? throw new Refuse(CONDITION_FAIL);
            if (d.Level >= MAX_DICE_LEVEL) throw new Refuse(CLIENT_CONDITION_FAIL);
            int priceType = r.P.Int("price_type", 1), price = r.P.Int("price");
            if (priceType != 5 && !p.Pay(priceType, price)) throw new Refuse(NOT_ENOUGH_MONEY);
            d.Level++;
            JsonObject o = d.ToJson();
            o["dice_info"] = d.ToJson(); o["excute_price"] = price;
            return o;
        }

        // The client's quote (Scene200DiceManage.OnClickedDiceSell): the sell share (catalog.json) of the
        // gold price, cut to whole gold, plus the upgrade share of the level prices of levels 0 to the
        // dice's (the grade's dicepriceinfo), cut to whole gold; in the client's float and double.
        static int DiceSellPrice(Dice d)
        {
            JsonNode dice = Catalog.Instance.Design["dice_config"].AsArray().First(n => (int)n["id"] == d.Id);
            JsonArray prices = Catalog.Instance.DiceLevelPrices[(int)dice["grade"]];
            double paid = 0.0;
            for (int lv = 0; lv <= d.Level && lv < prices.Count; lv++) paid += (int)prices[lv];
            return (int)((float)Catalog.Instance.Design["dice_sell_percent"] * (int)dice["price_2"])
                + (int)(paid * (float)Catalog.Instance.Design["dice_sell_upgrade_percent"]);
        }

        [Func("FuncDiceSell")]
        JsonObject DiceSell(Request r)
        {
            Player p = r.Player;
            Dice d = p.DiceList.FirstOrDefault(x => x.InvenId == r.P.Long("inven_id")) ?? throw new Refuse(CONDITION_FAIL);
            if (d.Deck == 1 || p.DiceList.Count == 1) throw new Refuse(CONDITION_FAIL);
            p.DiceList.Remove(d);
            int gold = DiceSellPrice(d);
            p.Gold += gold;
            return J.Obj(("reward_type", 1), ("reward_price", gold), ("gold", p.Gold), ("dice_list", DiceList(p)));
        }

        [Func("FuncSaveDiceDeck")]
        JsonObject SaveDiceDeck(Request r)
        {
            Player p = r.Player;
            Dice d = p.DiceList.FirstOrDefault(x => x.InvenId == r.P.Long("inven_id")) ?? throw new Refuse(CONDITION_FAIL);
            foreach (Dice o in p.DiceList) o.Deck = 0;
            d.Deck = 1;
            return J.Obj(("inven_id", d.InvenId.ToString()), ("dice_list", DiceList(p)));
        }

        #endregion

        #region Nation items (skill stones)

        // result_price and reward_price are the balance after the request: the client sets its
        // gold or diamonds (result_price_type, reward_type) to them.

        // A slot a nation (the client shows one main slot a nation), open for each nation whose deck
        // holds a card of the player's.
        JsonArray NationSlots(Player p)
        {
            JsonArray a = new JsonArray();
            foreach (int nation in p.Cards.Where(c => c.Deck == 1).Select(c => c.DeckNation).Distinct().OrderBy(n => n))
            {
                NationItem held = p.NationItems.FirstOrDefault(n => n.DeckNation == nation && n.DeckOrder == 1);
                a.Add(J.Obj(("nation_code", nation), ("mission_id", 0), ("is_open", 1), ("name", "Slot 1"), ("max_count", 1),
                    ("user_cnt", held == null ? 0 : 1), ("my_nation_item_idx", held?.Idx ?? 0), ("order_seq", 1), ("is_active", 1)));
            }
            return a;
        }

        // The prices of the design data (catalog.json nation_item_design) that the client shows, in gold:
        // levelup_price by grade and level, merge_price and sell_price indexed by grade.
        static JsonArray NationDesign(string key) { return Catalog.Instance.Design["nation_item_design"][key].AsArray(); }
        static int ByGrade(string key, int grade) { JsonArray a = NationDesign(key); return grade < a.Count ? (int)a[grade] : 0; }

        static NationItem FindNationItem(Player p, int idx)
        {
            return p.NationItems.FirstOrDefault(n => n.Idx == idx) ?? throw new Refuse(1210);
        }

        [Func("FuncNationItemDesignData")]
        JsonObject NationItemDesignData(Request r) { return Catalog.Instance.Get("nation_item_design").AsObject(); }

        [Func("FuncNationItemList")]
        JsonObject NationItemList(Request r)
        {
            return J.Obj(("deck_size", r.Player.NationDeckSize), ("nation_item_list", J.Arr(r.Player.NationItems.Select(n => (JsonNode)n.ToJson()))));
        }

        [Func("FuncNationItemSlotInfo")]
        JsonObject NationItemSlotInfo(Request r) { return J.Obj(("nation_item_slot_list", NationSlots(r.Player))); }

        // Puts the item into the slot (nation_code, order_seq); item 0 empties the slot.
        [Func("FuncNationItemSaveDeck")]
        JsonObject NationItemSaveDeck(Request r)
        {
            Player p = r.Player;
            int idx = r.P.Int("my_nation_item_idx"), nation = r.P.Int("nation_code"), order = r.P.Int("order_seq");
            if (order < 1 || order > p.NationDeckSize) throw new Refuse(1308);
            List<NationItem> changed = new List<NationItem>();
            foreach (NationItem n in p.NationItems.Where(n => n.DeckNation == nation && n.DeckOrder == order)) { n.DeckNation = 0; n.DeckOrder = 0; changed.Add(n); }
            if (idx != 0)
            {
                NationItem item = FindNationItem(p, idx);
                item.DeckNation = nation; item.DeckOrder = order;
                changed.Add(item);
            }
            return J.Obj(("req_deck_nation_item_list", J.Arr(changed.Distinct().Select(n => (JsonNode)n.ToJson()))),
                ("req_nation_item_slot_list", J.Arr(NationSlots(p).Where(s => (int)s["nation_code"] == nation && (int)s["order_seq"] == order).Select(J.Copy))));
        }

        [Func("FuncNationItemLevelUp")]
        JsonObject NationItemLevelUp(Request r)
        {
            Player p = r.Player;
            NationItem item = FindNationItem(p, r.P.Int("object_nation_item_idx"));
            List<NationItem> mats = r.P.Longs("arr_material_nation_item_idx").Select(i => FindNationItem(p, (int)i)).ToList();
            if (mats.Contains(item) || mats.Count == 0) throw new Refuse(1218);
            if (item.Level >= 10) throw new Refuse(1216);
            JsonObject row = NationDesign("levelup_price").OfType<JsonObject>().FirstOrDefault(n => n.Int("grade") == item.Grade && n.Int("level") == item.Level);
            int price = row?.Int("price") ?? 0;
            if (!p.Pay(1, price)) throw new Refuse(1215);
            foreach (NationItem m in mats) p.NationItems.Remove(m);
            item.Level = Math.Min(10, item.Level + mats.Count);
            return J.Obj(("is_level_up", 1), ("object_nation_item", J.Arr(item.ToJson())), ("delete_idx_list", J.Ints(mats.Select(m => m.Idx))),
                ("result_price_type", 1), ("result_price", p.Gold));
        }

        [Func("FuncNationItemGradeUp")]
        JsonObject NationItemGradeUp(Request r)
        {
            Player p = r.Player;
            List<NationItem> mats = r.P.Longs("arr_material_nation_item_idx").Select(i => FindNationItem(p, (int)i)).ToList();
            if (mats.Count < 2) throw new Refuse(1218);
            if (mats.Any(m => m.Grade >= MAX_GRADE)) throw new Refuse(1220);
            if (!p.Pay(1, ByGrade("merge_price", mats[0].Grade))) throw new Refuse(1215);
            foreach (NationItem m in mats) p.NationItems.Remove(m);
            NationItem up = new NationItem { Idx = (int)p.NextId(), Id = mats[0].Id, Grade = mats[0].Grade + 1 };
            p.NationItems.Add(up);
            return J.Obj(("new_nation_item", J.Arr(up.ToJson())), ("delete_idx_list", J.Ints(mats.Select(m => m.Idx))),
                ("result_price_type", 1), ("result_price", p.Gold));
        }

        [Func("FuncNationItemSell")]
        JsonObject NationItemSell(Request r)
        {
            Player p = r.Player;
            List<NationItem> list = r.P.Longs("arr_sell_idx").Select(i => FindNationItem(p, (int)i)).ToList();
            if (list.Count == 0) throw new Refuse(1221);
            int gold = list.Sum(n => ByGrade("sell_price", n.Grade));
            foreach (NationItem n in list) p.NationItems.Remove(n);
            p.Gold += gold;
            return J.Obj(("reward_type", 1), ("reward_price", p.Gold), ("delete_idx_list", J.Ints(list.Select(n => n.Idx))));
        }

        [Func("FuncNationItemAddDeckSize")]
        JsonObject NationItemAddDeckSize(Request r)
        {
            Player p = r.Player;
            JsonObject d = Catalog.Instance.Design["nation_item_design"].AsObject();
            if (p.NationDeckSize + (int)d["nation_item_add_size"] > (int)d["nation_item_max_size"]) throw new Refuse(1223);
            if (!p.Pay((int)d["nation_item_price_type"], (int)d["nation_item_add_price"])) throw new Refuse(NOT_ENOUGH_MONEY);
            p.NationDeckSize += (int)d["nation_item_add_size"];
            int type = (int)d["nation_item_price_type"];
            return J.Obj(("deck_size", p.NationDeckSize), ("result_price_type", type), ("result_price", type == 1 ? p.Gold : p.Diamond));
        }

        #endregion
    }
}
