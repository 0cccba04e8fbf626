// The CDN: <platform>/assetbundleinfo.dat ({"bundles":[names]}) and <platform>/<bundle>, a zip
// archive of the files in the folder of that name under settings.cdnRoot. Every platform folder
// (Android, IOS) serves the same bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
    public class Cdn
    {
        const string INFO_FILE = "assetbundleinfo.dat";
        readonly Settings m_settings;
        readonly Dictionary<string, byte[]> m_zips = new Dictionary<string, byte[]>();

        public Cdn(Settings settings)
        {
            m_settings = settings;
        }

        // path: what follows the CDN prefix, "<platform>/<file>"; null when there is no such file.
        public byte[] Get(string path)
        {
            string[] parts = Uri.UnescapeDataString(path).Split('/', StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2) return null;
            if (parts[1] == INFO_FILE) return Info();
            string dir = Path.Combine(m_settings.cdnRoot, parts[1]);
            if (parts[1].Contains("..") || !Directory.Exists(dir)) return null;
            lock (m_zips)
            {
                byte[] zip;
                if (!m_zips.TryGetValue(parts[1], out zip)) m_zips[parts[1]] = zip = Zip(dir);
                return zip;
            }
        }

        byte[] Info()
        {
            JsonArray bundles = new JsonArray();
            if (Directory.Exists(m_settings.cdnRoot))
            {
                List<string> names = new List<string>();
                foreach (string d in Directory.GetDirectories(m_settings.cdnRoot)) names.Add(Path.GetFileName(d));
                names.Sort(StringComparer.Ordinal);
                foreach (string n in names) bundles.Add(n);
            }
            return Encoding.UTF8.GetBytes(new JsonObject { ["bundles"] = bundles }.ToJsonString());
        }

        static byte[] Zip(string dir)
        {
            MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (string f in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
                {
                    string name = Path.GetRelativePath(dir, f).Replace('\\', '/');
                    using (Stream s = zip.CreateEntry(name).Open()) s.Write(File.ReadAllBytes(f));
                }
            }
            return ms.ToArray();
        }
    }
}
