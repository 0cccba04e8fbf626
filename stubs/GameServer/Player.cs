// The player's state, kept in memory for as long as the server runs, and how each part of it is
// written in the answers (the keys the client's parsers read).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Card
    {
        public long InvenId; public int Id; public int Level; public int Exp; public int Grade = 1;   // levels count from 0, grades from 1
        public int Group; public int Slot = 1; public int[] Skills = new int[5]; public int[] SkillLv = new int[5];
        public int Deck; public int DeckNation; public double Price; public bool New = true;

        public JsonObject ToJson()
        {
            JsonObject o = J.Obj(("mycard_id", InvenId.ToString()), ("card_id", Id), ("level", Level), ("exp", Exp), ("slot", Slot),
                ("reset", 0), ("price", Price), ("grade", Grade), ("card_group", Group), ("is_new", New ? 1 : 0),
                ("deck_nation", DeckNation), ("deck", Deck));
            for (int i = 0; i < 5; i++) { o["skill" + (i + 1)] = Skills[i]; o["skill" + (i + 1) + "_level"] = SkillLv[i]; }
            return o;
        }
    }

    public class Character
    {
        public long InvenId; public int Id; public int Exp; public int Nation; public int Deck; public int Lock;
        public int[] Skills = new int[3];

        public JsonObject ToJson()
        {
            JsonObject o = J.Obj(("mycharacter_id", InvenId.ToString()), ("character_id", Id), ("exp", Exp), ("nation", Nation),
                ("nation_exp", 0), ("reset", 0), ("deck", Deck), ("ally", new JsonArray()), ("is_lock_material", Lock),
                ("is_material", 0), ("lvup_buff_constant", 0), ("lvup_buff_remain_stmp", 0));
            for (int i = 0; i < Skills.Length; i++) o["skill" + (i + 1)] = Skills[i];
            return o;
        }
    }

    public class Dice
    {
        public long InvenId; public int Id; public int Level; public int Deck;   // levels count from 0

        public JsonObject ToJson()
        {
            return J.Obj(("mydice_id", InvenId.ToString()), ("dice_id", Id), ("level", Level), ("deck", Deck),
                ("skill1", Level + 1), ("skill2", 0), ("skill3", 0));
        }
    }

    public class NationItem
    {
        public int Idx; public int Id; public int Level = 1; public int Exp; public int Grade = 1; public int DeckNation; public int DeckOrder;

        public JsonObject ToJson()
        {
            return J.Obj(("my_nation_item_idx", Idx), ("id", Id), ("level", Level), ("exp", Exp), ("grade", Grade),
                ("deck_nation_code", DeckNation), ("skill_active_pct", 10), ("deck_order_seq", DeckOrder));
        }
    }

    // A reward: MB_SHOP_TYPE_ITEM and amount (the client's MBRewardInfo: asset_type, detail, amount).
    public class Reward
    {
        public int Type; public double Amount; public string Detail = "";
        public Reward(int type, double amount, string detail = "") { Type = type; Amount = amount; Detail = detail; }
        public JsonObject ToJson() { return J.Obj(("asset_type", Type), ("type", Type), ("detail", Detail), ("amount", Amount), ("cnt", Amount), ("send_reward_mail", 0)); }
    }

    public class Mail
    {
        public long Id; public int MailType; public string Title = ""; public string Message = ""; public Reward Reward;
        public long Expire; public string Sender = "";

        public JsonObject ToJson()
        {
            return J.Obj(("mail_id", Id.ToString()), ("mail_type", MailType), ("title", Title), ("message", Message),
                ("reward", Reward?.ToJson()), ("expire_time", Expire), ("expire_check", 1), ("remain_time", Math.Max(0, Expire - J.Now())),
                ("sender_uid", Sender), ("sender_profile_url", ""));
        }
    }

    // One mission of a list: progress and whether its reward was taken.
    public class MissionState
    {
        public int Id; public int Count; public bool Rewarded; public int Max; public int RewardType; public double RewardAmount;

        public JsonObject ToJson()
        {
            return J.Obj(("id", Id), ("count", Count), ("reward", Rewarded ? 1 : 0), ("contents_id", 0), ("max", Max),
                ("reward_type", RewardType), ("reward_amount", RewardAmount), ("current_count", Count), ("gp_id", Id));
        }
    }

    public class Player
    {
        public string Uid; public string SessionKey; public string DeviceId; public string SnsUid;
        public string Nickname = ""; public int Level = 1; public int Exp; public int Energy = 5;
        public int Gold = 10000; public int Diamond = 100; public int FriendPoint; public int EventMoney; public int Marble; public int LuckyBoxes, LuckyKeys;
        public double GameMoney = 1000000; public double SafeMoney; public int MoneyPercent = 100; public int KnowBuyIn;
        public int Tutorial; public int GenderType; public int BornYear; public int PicOnOff = 1; public int BackMusic = 1;
        public int AttendDay; public DateTime LastSignIn = DateTime.MinValue;   // the attendance day reached, on the day of the last sign-in
        public long ComebackStart; public double[] ComebackCounts = new double[6]; public HashSet<int> ComebackRewards = new HashSet<int>();   // a returning player's event: its start, what each day counts since it (by day: games played, games won, friends invited, lands bought, game money won), the days rewarded
        public long VipEnd;   // the end of the player's VIP month (0: never VIP)
        public int CardSlots = 100; public int CharacterSlots = 100; public int NationDeckSize = 4;
        public int StarPoint; public int StarRewardStep; public int GameMoneyCharges;
        public int ChallengeTickets = 3; public int Trophy; public int Wins; public int Defeats; public int WinStreak;
        public int SeasonPoint; public bool SeasonPass; public HashSet<int> SeasonRewards = new HashSet<int>();
        public HashSet<int> CollectionRewards = new HashSet<int>();
        public HashSet<string> UsedCoupons = new HashSet<string>();
        public HashSet<string> Friends = new HashSet<string>(), FriendRequests = new HashSet<string>();   // uids: friends, and who asked to be one
        public List<int> Buffs = new List<int> { 0, 0, 0, 0, 0 };
        public JsonObject RankingReward, FriendRankingReward;   // last week's, announced at the next sign-in

        public List<Card> Cards = new List<Card>();
        public List<Character> Characters = new List<Character>();
        public List<Dice> DiceList = new List<Dice>();
        public List<NationItem> NationItems = new List<NationItem>();
        public List<Mail> Mails = new List<Mail>();
        public List<MissionState> Daily = new List<MissionState>();
        public List<MissionState> Weekly = new List<MissionState>();
        public List<MissionState> Achieve = new List<MissionState>();
        public Dictionary<int, long> Adventures = new Dictionary<int, long>();   // adventure index -> end time
        public Dictionary<int, List<long>> AdventureChars = new Dictionary<int, List<long>>();
        public Dictionary<int, int> AdventurePcts = new Dictionary<int, int>();   // adventure index -> the party's success rate

        long m_nextId = 1000;
        public long NextId() { return ++m_nextId; }

        // The comeback event runs five days from its start; its day counts from 1.
        public int ComebackDay { get { return ComebackStart > 0 && J.Now() < ComebackStart + 5 * 86400 ? (int)((J.Now() - ComebackStart) / 86400) + 1 : 0; } }

        public Character UsingCharacter { get { return Characters.FirstOrDefault(c => c.Deck == 1) ?? Characters.FirstOrDefault(); } }
        public Dice UsingDice { get { return DiceList.FirstOrDefault(d => d.Deck == 1) ?? DiceList.FirstOrDefault(); } }

        public Card AddCard(int cardId)
        {
            CatalogCard c = Catalog.Instance.Card(cardId);
            Card card = new Card { InvenId = NextId(), Id = cardId, Grade = c?.Grade ?? 1, Group = c?.Group ?? 0, Price = c?.Price ?? 0 };
            card.Skills[0] = 1 + (int)(card.InvenId % 22); card.SkillLv[0] = 1;
            Cards.Add(card);
            return card;
        }

        public Character AddCharacter(int charId)
        {
            CatalogCharacter c = Catalog.Instance.Character(charId);
            Character ch = new Character { InvenId = NextId(), Id = charId, Nation = c?.Nation ?? 0 };
            ch.Skills[0] = 1;
            Characters.Add(ch);
            return ch;
        }

        public Dice AddDice(int diceId)
        {
            Dice d = new Dice { InvenId = NextId(), Id = diceId };
            DiceList.Add(d);
            return d;
        }

        // A reward to the mail box, kept there for a week.
        public void SendMail(string title, Reward reward)
        {
            Mails.Add(new Mail { Id = NextId(), Title = title, Reward = reward, Expire = J.Now() + 7 * 86400 });
        }

        // Pays a price of a MB_SHOP_TYPE_PRICE; false (and nothing paid) when it cannot be paid here.
        public bool Pay(int priceType, double price)
        {
            if (price <= 0) return true;
            switch (priceType)
            {
                case 1: if (Gold < price) return false; Gold -= (int)price; return true;
                case 2: if (Diamond < price) return false; Diamond -= (int)price; return true;
                case 3: case 6: if (FriendPoint < price) return false; FriendPoint -= (int)price; return true;
                case 7: if (EventMoney < price) return false; EventMoney -= (int)price; return true;
                case 8: if (StarPoint < price) return false; StarPoint -= (int)price; return true;
                case 12: if (GameMoney < price) return false; GameMoney -= price; return true;
                case 17: if (Trophy < price) return false; Trophy -= (int)price; return true;
                case 0: return true;
                default: return false;   // CASH and the rest: real money, never paid here
            }
        }

        // Gives a reward of a MB_SHOP_TYPE_ITEM; what the server cannot hold as a number (packs,
        // cards) is given as the thing itself.
        public void Give(int type, double amount)
        {
            switch (type)
            {
                case 1: Gold += (int)amount; break;
                case 2: Diamond += (int)amount; break;
                case 3: FriendPoint += (int)amount; break;
                case 5: Energy += (int)amount; break;
                case 12: GameMoney += amount; break;
                case 16: Exp += (int)amount; break;
                case 17: Trophy += (int)amount; break;
                case 18: ChallengeTickets += (int)amount; break;
                case 21: Marble += (int)amount; break;
                case 22: LuckyBoxes += (int)amount; break;
                case 23: LuckyKeys += (int)amount; break;
                case 83: EventMoney += (int)amount; break;
                case 9: for (int i = 0; i < Math.Max(1, (int)amount); i++) AddDice(Catalog.Instance.DiceIds[0]); break;
                case 61: case 10: for (int i = 0; i < Math.Max(1, (int)amount); i++) AddCharacter(Catalog.Instance.RandomCharacter()); break;
                case 71: for (int i = 0; i < Math.Max(1, (int)amount); i++) AddCard(Catalog.Instance.RandomCard()); break;
            }
        }
    }
}
