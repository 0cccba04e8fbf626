// What the server knows of the game's tables: ids and numbers read from the data that ships with
// src (the CDN "data" folder), and the server's own design data (catalog.json).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class CatalogCard { public int Id; public int Group; public int Grade; public int Nation; public double Price; }
    public class CatalogCharacter { public int Id; public int Grade; public int Nation; }
    public class CatalogLand { public int Id; public string Type; public double Price; public int Nation; }
    public class CatalogMission { public int Id; public int Max; public int RewardType; public double RewardAmount; }

    public class Catalog
    {
        public static Catalog Instance;

        public readonly List<CatalogCard> Cards = new List<CatalogCard>();
        public readonly List<CatalogCharacter> Characters = new List<CatalogCharacter>();
        public readonly Dictionary<int, List<int>> CharacterLevelExps = new Dictionary<int, List<int>>();   // grade -> the experience each level starts at
        public readonly List<int> DiceIds = new List<int>();
        public readonly Dictionary<int, JsonArray> DiceLevelPrices = new Dictionary<int, JsonArray>();   // grade -> price of each level
        public readonly List<CatalogLand> Lands = new List<CatalogLand>();
        public readonly List<CatalogMission> Daily = new List<CatalogMission>();
        public readonly List<CatalogMission> Weekly = new List<CatalogMission>();
        public readonly List<CatalogMission> Achieve = new List<CatalogMission>();
        public readonly Dictionary<int, JsonObject> Collections = new Dictionary<int, JsonObject>();
        public readonly Dictionary<int, JsonArray> CardLevelPrices = new Dictionary<int, JsonArray>();   // grade -> price of each level
        public JsonObject Design;   // catalog.json
        readonly Random m_rand = new Random();

        public Catalog(Settings settings, string catalogFile)
        {
            string data = Path.Combine(settings.cdnRoot, "data");
            foreach (JsonNode n in Read(data, "bdcardlist")["bdcardlist"].AsArray())
                Cards.Add(new CatalogCard { Id = (int)n["id"], Group = (int)n["card_group"], Grade = (int)n["grade"], Nation = (int)n["nation_code"], Price = (double)n["price"] });
            foreach (JsonNode n in Read(data, "bdcardlist")["bdcard_grade_info"].AsArray()) CardLevelPrices[(int)n["grade"]] = n["price_data"].AsArray();
            foreach (JsonNode n in Read(data, "characterlist")["chracterlist"].AsArray())
                Characters.Add(new CatalogCharacter { Id = (int)n["id"], Grade = (int)n["grade"], Nation = (int)n["nation_code"] });
            foreach (JsonNode n in Read(data, "characterlist")["chracter_grade_info"].AsArray())
                CharacterLevelExps[(int)n["grade"]] = n["exp_data"].AsArray().Take((int)n["max_level"]).Select(e => (int)e).ToList();
            foreach (JsonNode n in Read(data, "dicelist")["dicelist"].AsArray()) DiceIds.Add((int)n["id"]);
            foreach (JsonNode n in Read(data, "dicelist")["dicepriceinfo"].AsArray()) DiceLevelPrices[(int)n["grade"]] = n["price_data"].AsArray();
            foreach (JsonNode n in Read(data, "ingame_land")["LandInfo"].AsArray())
                Lands.Add(new CatalogLand { Id = int.Parse((string)n["id"]), Type = (string)n["type"], Price = double.Parse((string)n["buy_price_1"]), Nation = int.Parse((string)n["nation_code"]) });
            Missions(Read(data, "dayilymissionlist")["dayilymission_info"], Daily);
            Missions(Read(data, "weeklymissionlist")["weeklymission_info"], Weekly);
            Missions(Read(data, "achivemissionlist")["achievemission_info"], Achieve);
            foreach (JsonNode n in Read(data, "collectionlist")["collection_info"].AsArray()) Collections[(int)n["id"]] = n.AsObject();
            Design = JsonNode.Parse(File.ReadAllText(catalogFile)).AsObject();
        }

        static JsonObject Read(string dir, string name)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(dir, name + ".json"))).AsObject();
        }

        static void Missions(JsonNode arr, List<CatalogMission> list)
        {
            foreach (JsonNode n in arr.AsArray())
                list.Add(new CatalogMission { Id = (int)n["id"], Max = (int)n["max_count"], RewardType = (int)n["reward_type"], RewardAmount = (double)n["reward_amount"] });
        }

        public CatalogCard Card(int id) { return Cards.FirstOrDefault(c => c.Id == id); }
        public CatalogCharacter Character(int id) { return Characters.FirstOrDefault(c => c.Id == id); }
        public int RandomCard() { lock (m_rand) return Cards[m_rand.Next(Cards.Count)].Id; }
        public int RandomCharacter() { lock (m_rand) return Characters[m_rand.Next(Characters.Count)].Id; }
        public int Random(int min, int max) { lock (m_rand) return m_rand.Next(min, max); }

        // A part of catalog.json, copied so an answer can change it.
        public JsonNode Get(string key) { return J.Copy(Design[key]); }
    }
}
