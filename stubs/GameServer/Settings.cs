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
