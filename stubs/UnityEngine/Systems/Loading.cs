// Part of the stand-in for the Unity engine: WWW (file:// from disk, http:// for real), AssetBundle (a zip of
// named assets) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;

        public TextAsset() : this(new byte[0]) { }
        public TextAsset(byte[] bytes) { m_Bytes = bytes ?? new byte[0]; }

        public byte[] bytes { get { return (byte[])m_Bytes.Clone(); } }
        public string text { get { return DecodeText(m_Bytes); } }

        internal static string DecodeText(byte[] b)
        {
            if (b == null) return "";
            string s = Encoding.UTF8.GetString(b);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }

        public override string ToString() { return text; }
    }

    /// <summary>An asset bundle is a zip: each entry is an asset named by its file name without extension. A .prefab
    /// entry is a view (same format as Resources) and loads as a GameObject; any other entry loads as a TextAsset of
    /// its bytes; another asked type gets a blank object of that type.</summary>
    public sealed class AssetBundle : Object
    {
        [NonSerialized] Dictionary<string, byte[]> m_Entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        [NonSerialized] Dictionary<string, string> m_Ext = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        [NonSerialized] Dictionary<string, string> m_Alias = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        [NonSerialized] Dictionary<string, Object> m_Loaded = new Dictionary<string, Object>();
        [NonSerialized] bool m_Unloaded;

        AssetBundle() { }

        public static AssetBundle CreateFromMemoryImmediate(byte[] binary)
        {
            if (binary == null) return null;
            try
            {
                var ab = new AssetBundle();
                // Reads the data as a zip archive rather than Unity's own bundle format, so real
                // Unity bundles are not read here; data that is not a zip logs an error and gives
                // null.
                using (var zip = new ZipArchive(new MemoryStream(binary, false), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        string key = Path.GetFileNameWithoutExtension(e.Name);
                        using (var s = e.Open())
                        using (var ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            ab.m_Entries[key] = ms.ToArray();
                        }
                        ab.m_Ext[key] = Path.GetExtension(e.Name).ToLowerInvariant();
                        if (e.Name != key) ab.m_Alias[e.Name] = key;
                    }
                }
                return ab;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("AssetBundle: the data is not an asset bundle (zip)");
                return null;
            }
        }

        public static AssetBundle CreateFromFile(string path)
        {
            if (path == null || !File.Exists(path)) return null;
            AssetBundle ab = CreateFromMemoryImmediate(File.ReadAllBytes(path));
            if (ab != null) ab.name = Path.GetFileNameWithoutExtension(path);
            return ab;
        }

        // An asset's name, or its entry's file name with the extension.
        string Key(string name)
        {
            if (name == null) return null;
            string key;
            return m_Entries.ContainsKey(name) ? name : m_Alias.TryGetValue(name, out key) ? key : null;
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        public Object Load(string name, Type type)
        {
            name = Key(name);
            if (m_Unloaded || name == null) return null;
            byte[] data = m_Entries[name];
            if (type == null) type = typeof(Object);
            string cacheKey = name.ToLowerInvariant() + "|" + type.FullName;
            Object o;
            if (m_Loaded.TryGetValue(cacheKey, out o) && o != null) return o;

            bool isView = m_Ext[name] == ".prefab";
            if (isView && (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                string tmp = Path.Combine(Path.GetTempPath(), "unity-standin-" + Guid.NewGuid().ToString("N") + ".prefab");
                try
                {
                    File.WriteAllBytes(tmp, data);
                    GameObject root = ViewLoader.LoadPrefab(tmp, name);
                    o = typeof(Component).IsAssignableFrom(type) ? root.GetComponent(type) : root;
                }
                finally { try { File.Delete(tmp); } catch (IOException) { } }
            }
            else if (type == typeof(Object) || type == typeof(TextAsset))
            {
                o = new TextAsset(data) { name = name };
            }
            else if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            else
            {
                o = Resources.New(type);
                o.name = name;
            }
            if (o != null) m_Loaded[cacheKey] = o;
            return o;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // GameObjects loaded from the bundle stay alive here, while Unity's Unload(true)
            // destroys every object loaded from the bundle.
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Loaded.Values) if (o != null && !(o is GameObject)) Destroy(o);
            m_Loaded.Clear();
            m_Entries.Clear();
            m_Unloaded = true;
        }
    }

    /// <summary>A download: file:// (and plain paths) read from disk, http(s):// goes over the network in the
    /// background. Yielding it in a coroutine waits until isDone.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient();

        readonly object m_Lock = new object();
        volatile bool m_Done;
        string m_Error;
        byte[] m_Bytes;
        long m_Received, m_Total = -1;
        AssetBundle m_AssetBundle;
        volatile bool m_Disposed;

        public WWW(string url)
        {
            if (url == null) { Finish(null, "URL is null"); return; }
            Uri uri;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !Uri.TryCreate(url, UriKind.Absolute, out uri)
                || uri.Scheme == Uri.UriSchemeFile)
            {
                // A local file is read in full inside the constructor, so isDone is already true
                // when it returns, while Unity's WWW loads files in the background like downloads.
                ReadFile(url);
                return;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                Finish(null, "Unsupported URL");
                return;
            }
            Task.Run(() => Fetch(uri));
        }

        void ReadFile(string url)
        {
            string path = url;
            if (path.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(7);
                // file:///C:/x on Windows style; file:///abs/path on Unix keeps its leading slash
                if (path.Length > 3 && path[0] == '/' && path[2] == ':') path = path.Substring(1);
                path = Uri.UnescapeDataString(path);
            }
            try
            {
                byte[] data = File.ReadAllBytes(path);
                lock (m_Lock) { m_Total = data.Length; m_Received = data.Length; }
                Finish(data, null);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                Finish(null, "Couldn't open file " + path);
            }
        }

        async Task Fetch(Uri uri)
        {
            try
            {
                using (HttpResponseMessage resp = await s_Http.GetAsync(uri, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false))
                {
                    lock (m_Lock) m_Total = resp.Content.Headers.ContentLength ?? -1;
                    var ms = new MemoryStream();
                    using (Stream s = await resp.Content.ReadAsStreamAsync().ConfigureAwait(false))
                    {
                        var buf = new byte[81920];
                        int n;
                        while ((n = await s.ReadAsync(buf, 0, buf.Length).ConfigureAwait(false)) > 0)
                        {
                            if (m_Disposed) return;
                            ms.Write(buf, 0, n);
                            lock (m_Lock) m_Received += n;
                        }
                    }
                    if (!resp.IsSuccessStatusCode) Finish(ms.ToArray(), (int)resp.StatusCode + " " + resp.ReasonPhrase);
                    else Finish(ms.ToArray(), null);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
            }
        }

        void Finish(byte[] data, string error)
        {
            lock (m_Lock)
            {
                m_Bytes = data ?? new byte[0];
                m_Error = error;
            }
            m_Done = true;
        }

        public bool isDone { get { return m_Done; } }

        public string error { get { if (!m_Done) return null; lock (m_Lock) return m_Error; } }

        public float progress
        {
            get
            {
                if (m_Done) return 1f;
                lock (m_Lock) return m_Total > 0 ? Math.Min(0.99f, (float)m_Received / m_Total) : 0f;
            }
        }

        public byte[] bytes
        {
            get
            {
                if (!m_Done) { Debug.LogError("WWW is not ready downloading yet"); return new byte[0]; }
                lock (m_Lock) return m_Bytes;
            }
        }

        public string text { get { return m_Done ? TextAsset.DecodeText(bytes) : ""; } }

        public AssetBundle assetBundle
        {
            get
            {
                if (!m_Done) return null;
                if (m_AssetBundle == null && m_Error == null) m_AssetBundle = AssetBundle.CreateFromMemoryImmediate(bytes);
                return m_AssetBundle;
            }
        }

        public void Dispose() { m_Disposed = true; }

        /// <summary>Form-style escaping: spaces become '+', other reserved bytes %xx (lower-case hex).</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*')
                    sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(((int)b).ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
