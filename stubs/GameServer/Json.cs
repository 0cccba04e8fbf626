// Small helpers over System.Text.Json.Nodes: reading request params and building answers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public static class J
    {
        public static JsonObject Obj(params (string, JsonNode)[] pairs)
        {
            JsonObject o = new JsonObject();
            foreach ((string k, JsonNode v) in pairs) o[k] = v;
            return o;
        }

        public static JsonArray Arr(IEnumerable<JsonNode> items)
        {
            JsonArray a = new JsonArray();
            foreach (JsonNode n in items) a.Add(n);
            return a;
        }

        public static JsonArray Arr(params JsonNode[] items) { return Arr((IEnumerable<JsonNode>)items); }

        public static JsonArray Ints(IEnumerable<int> items)
        {
            JsonArray a = new JsonArray();
            foreach (int n in items) a.Add(n);
            return a;
        }

        // A copy, so one node can go into several answers.
        public static JsonNode Copy(JsonNode n) { return n == null ? null : JsonNode.Parse(n.ToJsonString()); }

        public static string Str(this JsonObject o, string key, string def = "")
        {
            JsonNode n = o == null ? null : o[key];
            if (n == null) return def;
            if (n is JsonValue v && v.GetValueKind() == JsonValueKind.String) return v.GetValue<string>();
            return n.ToJsonString();
        }

        public static long Long(this JsonObject o, string key, long def = 0)
        {
            long r;
            return long.TryParse(o.Str(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out r) ? r
                : double.TryParse(o.Str(key, null), NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : def;
        }

        public static int Int(this JsonObject o, string key, int def = 0) { return (int)o.Long(key, def); }

        // The items of an array param as numbers (written as numbers or as strings).
        public static List<long> Longs(this JsonObject o, string key)
        {
            List<long> r = new List<long>();
            if (o != null && o[key] is JsonArray a)
                foreach (JsonNode n in a)
                {
                    string s = n is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : n?.ToJsonString();
                    if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) r.Add(l);
                }
            return r;
        }

        public static List<string> Strs(this JsonObject o, string key)
        {
            List<string> r = new List<string>();
            if (o != null && o[key] is JsonArray a)
                foreach (JsonNode n in a)
                    r.Add(n is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : n?.ToJsonString());
            return r;
        }

        public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }
}
