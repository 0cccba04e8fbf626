// The stand-in's settings (settings.json): addresses, ports, the CDN folder and bundle version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    // A player who played before: a later sign-in with the same SNS id is this player, with a nickname,
    // a character, the experience and the menu tutorial step reached.
    public class KnownPlayer
    {
        public string snsUid { get; set; }
        public string nickname { get; set; }
        public int character { get; set; }
        public int level { get; set; } = 1;
        public int exp { get; set; }
        public int tutorial { get; set; }
        // Last week's ranking rewards not yet announced: {"ranking", "score", "reward_type", "reward_amount"}.
        public JsonObject rankingReward { get; set; }
        public JsonObject friendRankingReward { get; set; }
        // The players (SNS ids) this player is friends with, and those it asked to be, waiting for their answer.
        public string[] friends { get; set; } = new string[0];
        public string[] friendRequests { get; set; } = new string[0];
        // The days since the last sign-in (0: signed in today already), the attendance day reached
        // then, and the days of VIP left (0: no VIP).
        public int daysAway { get; set; }
        public int attendDay { get; set; } = 1;
        public int vipDays { get; set; }
    }

    public class Settings
    {
        public string host { get; set; } = "127.0.0.1";
        public int httpPort { get; set; } = 18080;
        public string cdnPath { get; set; } = "/cdn/";
        public string cdnRoot { get; set; } = "CDN";
        public int assetBundleVersion { get; set; } = 1;
        public int tcpPort { get; set; } = 18090;
        public string tcpServerName { get; set; } = "local";
        public int matchWaitSeconds { get; set; } = 2;      // a rank match waits this long for other players, then takes AI players
        public double aiStepSeconds { get; set; } = 1.5;     // the pause between an AI player's steps
        public int turnTimeoutSeconds { get; set; } = 30;    // a player who does not act is played for after this
        public int startTimeoutSeconds { get; set; } = 5;    // the game starts after this when no client asks for it
        public int gameTurns { get; set; } = 5;              // turns of each player in a game
        public int[][] dice { get; set; }                    // the dice of the game's rolls in turn ([die 1, die 2] each), or random
        public int[] goldKeys { get; set; }                 // the ids of the gold key cards drawn in turn, or the Goldkey table's in its order
        public double startMoney { get; set; }               // each seat's money at the start of a game, or the channel's (GameEnd.cs)
        public KnownPlayer[] players { get; set; } = new KnownPlayer[0];   // players who signed in before this start
        public EventSettings events { get; set; } = new EventSettings();   // the turns of the in-game events (GameEvents.cs)

        // A relative cdnRoot is taken from the settings file's folder.
        public static Settings Load(string file)
        {
            JsonObject o = JsonNode.Parse(File.ReadAllText(file)).AsObject();
            Settings s = o.Deserialize<Settings>();
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!Path.IsPathRooted(s.cdnRoot)) s.cdnRoot = Path.GetFullPath(Path.Combine(dir, s.cdnRoot));
            if (!s.cdnPath.EndsWith("/")) s.cdnPath += "/";
            return s;
        }
    }
}
