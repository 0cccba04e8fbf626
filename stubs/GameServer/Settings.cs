// The stand-in's settings (settings.json): addresses, ports, the CDN folder and bundle version.
using System;
using System.IO;
using System.Text.Json;

namespace GameServer
{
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

        // A relative cdnRoot is taken from the settings file's folder.
        public static Settings Load(string file)
        {
            Settings s = JsonSerializer.Deserialize<Settings>(File.ReadAllText(file));
            string dir = Path.GetDirectoryName(Path.GetFullPath(file));
            if (!Path.IsPathRooted(s.cdnRoot)) s.cdnRoot = Path.GetFullPath(Path.Combine(dir, s.cdnRoot));
            if (!s.cdnPath.EndsWith("/")) s.cdnPath += "/";
            return s;
        }
    }
}
