// Stands in for Unity's asset types and their loading: Resources (reads the files shipped under
// UnityHost.ResourcesPath), AssetBundle (a zip archive downloaded from the CDN), TextAsset,
// Texture/Texture2D, Sprite, Material, Shader, Font, RenderTexture, Mesh, AudioClip. Assets keep the
// state set on them; nothing is drawn or played. A prefab that is not shipped loads as a placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> s_cache = new Dictionary<string, Object>();

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            string lower = path.ToLowerInvariant(), key = lower + "|" + systemTypeInstance.FullName, prefabKey = lower + "|prefab";
            if (s_cache.TryGetValue(key, out Object cached) && Object.IsAlive(cached)) return cached;
            Object o;
            // One prefab a path, whatever type it is asked as.
            if ((systemTypeInstance == typeof(GameObject) || typeof(Component).IsAssignableFrom(systemTypeInstance))
                && s_cache.TryGetValue(prefabKey, out Object prefab) && Object.IsAlive(prefab))
                o = systemTypeInstance == typeof(GameObject) ? prefab : ((GameObject)prefab).GetComponent(systemTypeInstance);
            else o = AssetFiles.Find(UnityHost.ResourcesPath, path, systemTypeInstance);
            if (o == null) return null;
            s_cache[key] = o;
            GameObject go = o as GameObject ?? (o as Component)?.gameObject;
            if (go != null) s_cache[prefabKey] = go;
            return o;
        }
        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(s_cache))
                if (ReferenceEquals(p.Value, assetToUnload)) s_cache.Remove(p.Key);
        }
        internal static void ClearCache() { s_cache.Clear(); }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset { get { return m_asset; } }
    }

    // Finds an asset by path (no extension) in a set of files and makes the object the type asks for.
    internal static class AssetFiles
    {
        static readonly string[] s_text = { ".txt", ".bytes", ".json", ".csv", ".xml" };
        static readonly string[] s_image = { ".png", ".jpg", ".jpeg" };
        static readonly string[] s_audio = { ".wav", ".ogg", ".mp3" };

        internal static Object Find(string root, string path, Type type)
        {
            return Make(path, type, exts => FindFile(root, path, exts));
        }

        // find(exts) gives the bytes of the first file with one of the extensions, or null.
        internal static Object Make(string path, Type type, Func<string[], byte[]> find)
        {
            string name = path.Replace('\\', '/');
            name = name.Substring(name.LastIndexOf('/') + 1);
            bool any = type == typeof(Object);
            if (any || typeof(TextAsset).IsAssignableFrom(type))
            {
                byte[] b = find(s_text);
                if (b != null) return new TextAsset(b) { name = name };
            }
            if (any || type.IsAssignableFrom(typeof(Texture2D)))
            {
                byte[] b = find(s_image);
                if (b != null) { Texture2D t = new Texture2D(2, 2); t.LoadImage(b); t.name = name; return t; }
            }
            if (any || type == typeof(AudioClip))
            {
                byte[] b = find(s_audio);
                // The clip's length is never set, so it stays 0. An AudioSource using this clip
                // counts as playing only while it loops, whereas Unity reads the real length from
                // the audio data.
                if (b != null) return new AudioClip { name = name };
            }
            // A path with no matching file gives a placeholder prefab, or that prefab's component,
            // instead of null. Asking for type Object ends here too, so Resources.Load(path) and
            // AssetBundle.LoadAsset never give null for a missing name. Unity returns null for an
            // asset that does not exist.
            if (any || type == typeof(GameObject)) return Placeholders.Prefab(path);
            if (typeof(Component).IsAssignableFrom(type)) return Placeholders.Prefab(path).GetComponent(type);
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                ScriptableObject so = ScriptableObject.CreateInstance(type);
                so.name = name;
                return so;
            }
            return null;
        }

        static byte[] FindFile(string root, string path, string[] exts)
        {
            string dir = root;
            string[] parts = path.Replace('\\', '/').Split('/');
            for (int i = 0; i < parts.Length - 1; i++)
            {
                dir = Match(dir, parts[i], true);
                if (dir == null) return null;
            }
            foreach (string ext in exts)
            {
                string f = Match(dir, parts[parts.Length - 1] + ext, false);
                if (f != null) return File.ReadAllBytes(f);
            }
            return null;
        }

        // The entry of that name in dir, exact or in any letter case.
        static string Match(string dir, string entry, bool directory)
        {
            if (!Directory.Exists(dir)) return null;
            string exact = Path.Combine(dir, entry);
            if (directory ? Directory.Exists(exact) : File.Exists(exact)) return exact;
            foreach (string e in directory ? Directory.GetDirectories(dir) : Directory.GetFiles(dir))
                if (string.Equals(Path.GetFileName(e), entry, StringComparison.OrdinalIgnoreCase)) return e;
            return null;
        }
    }

    public class AssetBundle : Object
    {
        // asset name (file name without extension, lower case) -> (extension, bytes)
        readonly Dictionary<string, KeyValuePair<string, byte[]>> m_entries = new Dictionary<string, KeyValuePair<string, byte[]>>();
        readonly Dictionary<string, Object> m_loaded = new Dictionary<string, Object>();

        AssetBundle() { }

        // A bundle is a zip archive of asset files (name.extension); null if the bytes are not one.
        internal static AssetBundle LoadFromMemory(byte[] binary)
        {
            if (binary == null || binary.Length < 4 || binary[0] != 'P' || binary[1] != 'K') return null;
            AssetBundle ab = new AssetBundle();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(binary), ZipArchiveMode.Read))
            {
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(ms);
                    ab.Add(e.FullName, ms.ToArray());
                }
            }
            return ab;
        }

        void Add(string relPath, byte[] bytes)
        {
            string file = relPath.Replace('\\', '/');
            string ext = Path.GetExtension(file).ToLowerInvariant();
            string noExt = file.Substring(0, file.Length - ext.Length).ToLowerInvariant();
            KeyValuePair<string, byte[]> v = new KeyValuePair<string, byte[]>(ext, bytes);
            m_entries[noExt] = v;
            m_entries[noExt.Substring(noExt.LastIndexOf('/') + 1)] = v;
        }

        public Object LoadAsset(string name, Type type)
        {
            string key = name.ToLowerInvariant() + "|" + type.FullName;
            if (m_loaded.TryGetValue(key, out Object o) && Object.IsAlive(o)) return o;
            string n = name.ToLowerInvariant();
            o = AssetFiles.Make(name, type, exts =>
            {
                if (!m_entries.TryGetValue(n, out KeyValuePair<string, byte[]> e)) return null;
                return Array.IndexOf(exts, e.Key) >= 0 ? e.Value : null;
            });
            if (o != null) m_loaded[key] = o;
            return o;
        }
        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            return new AssetBundleRequest { m_asset = LoadAsset(name, type), m_done = true };
        }
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_loaded.Values) o.m_destroyed = true;
            m_loaded.Clear();
            m_destroyed = true;
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_bytes;
        internal TextAsset(byte[] bytes) { m_bytes = bytes; }
        public byte[] bytes { get { return m_bytes; } }
        public string text
        {
            get
            {
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }
        public override string ToString() { return text; }
    }

    public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, BGRA32 = 14 }

    public class Texture : Object
    {
        internal int m_width, m_height;
        public virtual int width { get { return m_width; } set { m_width = value; } }
        public virtual int height { get { return m_height; } set { m_height = value; } }
    }

    public class Texture2D : Texture
    {
        Color[] m_pixels;
        byte[] m_encoded;
        public TextureFormat format { get; private set; }

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            m_width = width; m_height = height; format = textureFormat;
            m_pixels = new Color[Math.Max(0, width * height)];
        }

        public Color[] GetPixels() { return (Color[])m_pixels.Clone(); }
        public void SetPixels(Color[] colors) { m_pixels = (Color[])colors.Clone(); }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) SetPixel(x + i, y + j, colors[j * blockWidth + i]);
        }
        void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) m_pixels[y * m_width + x] = c; }
        // Reads from the screen, where nothing is drawn: the pixels stay as they are.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { m_encoded = null; }
        public void Apply(bool updateMipmaps) { m_encoded = null; }

        // Keeps the image bytes and reads the size from the PNG or JPEG header; pixels are not decoded.
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            m_width = w; m_height = h;
            // Pixels stay at the default all-zero colour instead of being decoded as Unity does,
            // so GetPixels after LoadImage returns only zeros. EncodeToPNG can give back the
            // original PNG bytes only until Apply clears them; after that it encodes the blank
            // pixels.
            m_pixels = new Color[w * h];
            m_encoded = data;
            return true;
        }

        static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte m = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }

        // A PNG of the pixels (8-bit RGBA, rows stored top first).
        public byte[] EncodeToPNG()
        {
            if (m_encoded != null && m_encoded.Length > 8 && m_encoded[0] == 0x89) return m_encoded;
            MemoryStream raw = new MemoryStream();
            for (int y = m_height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < m_width; x++)
                {
                    Color32 c = m_pixels[y * m_width + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] ihdr = new byte[13];
            BE(ihdr, 0, m_width); BE(ihdr, 4, m_height);
            ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int o, int v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; BE(len, 0, data.Length);
            s.Write(len);
            byte[] td = new byte[4 + data.Length];
            Encoding.ASCII.GetBytes(type, 0, 4, td, 0);
            Array.Copy(data, 0, td, 4, data.Length);
            s.Write(td);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in td)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            byte[] c = new byte[4]; BE(c, 0, (int)~crc);
            s.Write(c);
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; this.depth = depth; }
        public int depth { get; set; }
        public int antiAliasing { get; set; } = 1;
        public void Release() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
        public Rect rect { get; internal set; }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
        // Any shader name is known: a shader is only a name here.
        public static Shader Find(string name)
        {
            if (!s_shaders.TryGetValue(name, out Shader s)) s_shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
        internal Material() { }
        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
        public Material(Material source) { shader = source.shader; name = source.name; m_props = new Dictionary<string, object>(source.m_props); }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public int renderQueue { get; set; } = 2000;

        /// <summary>
        /// True only for names set through SetColor, SetFloat or SetMatrix on this material or on
        /// the material it was copied from. Unity answers from the shader's properties, so here a
        /// new material has none, not even _Color.
        /// </summary>
        public bool HasProperty(string name) { return m_props.ContainsKey(name); }
        public void SetColor(string name, Color value) { m_props[name] = value; }
        public Color GetColor(string name) { return m_props.TryGetValue(name, out object v) && v is Color c ? c : Color.white; }
        public void SetFloat(string name, float value) { m_props[name] = value; }
        public void SetMatrix(string name, Matrix4x4 value) { m_props[name] = value; }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public class Font : Object
    {
        public void RequestCharactersInTexture(string characters) { }
        public void RequestCharactersInTexture(string characters, int size) { }
    }

    public class Mesh : Object
    {
    }

    public class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    public class AnimationClip : Object
    {
        public float length { get; set; }
        public WrapMode wrapMode { get; set; }
        /// <summary>
        /// Poses nothing, unlike Unity, which samples the clip onto the object's transforms.
        /// </summary>
        public void SampleAnimation(GameObject go, float time) { }
    }
}
