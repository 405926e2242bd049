// Part of the stand-in for the Unity engine: Resources.Load (view files, text assets, blank placeholders for missing art).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Resources
    {
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();
        static readonly HashSet<string> s_Logged = new HashSet<string>();
        static readonly string[] s_TextExt = { ".txt", ".csv", ".bytes", ".xml", ".json", ".tsv", "" };

        public static Object Load(string path) { return Load(path, null); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrEmpty(path)) return null;
            path = path.Replace('\\', '/').Trim('/');
            string key = path + "|" + systemTypeInstance?.FullName;
            if (s_Cache.TryGetValue(key, out var hit) && hit) return hit;
            var o = LoadUncached(path, systemTypeInstance);
            s_Cache[key] = o;
            return o;
        }

        /// <summary>
        /// Nothing is unloaded here and the returned operation is already done, unlike Unity, which
        /// frees unused assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

        static Object LoadUncached(string path, Type type)
        {
            bool wantText = type == null || type == typeof(Object) || type == typeof(TextAsset);
            string prefab = FindFile(Player.ResourcesPath, path + ".prefab");
            if (prefab != null && (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var root = ViewLoader.LoadPrefab(prefab, System.IO.Path.GetFileNameWithoutExtension(prefab));
                if (type == null || !typeof(Component).IsAssignableFrom(type)) return root;
                var c = root.GetComponent(type);
                if (c == null) Player.Log("[Resources] " + path + ".prefab has no " + type.Name);
                return c;
            }
            if (wantText)
                foreach (var ext in s_TextExt)
                {
                    string file = FindFile(Player.ResourcesPath, path + ext);
                    if (file != null) return MakeTextAsset(File.ReadAllBytes(file), LastPart(path));
                }
            // A path with no file gives a blank placeholder of the asked type in this stub, with
            // null only for views and text assets, unlike Unity, whose Resources.Load returns null
            // for any missing asset.
            return Placeholder(path, type);
        }

        // Views (UI prefabs the game's code looks into) that have no file answer null, as in Unity: UIMgr tries
        // "UIRenewal/P_X_Eng" and falls back to "UIRenewal/P_X" on null.
        static readonly string[] s_ViewFolders = { "UIRenewal/", "UIItem/", "Prefabs/" };

        static bool IsView(string path)
        {
            foreach (var f in s_ViewFolders) if (path.StartsWith(f, StringComparison.OrdinalIgnoreCase)) return true;
            return LastPart(path).StartsWith("P_", StringComparison.Ordinal);
        }

        // Missing art: a blank object of the asked type (a bare named GameObject when the type is not known).
        static Object Placeholder(string path, Type type)
        {
            if ((type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) && IsView(path))
            {
                if (s_Logged.Add(path)) Player.Log("[Resources] no view file for '" + path + "': null");
                return null;
            }
            if (type == null || type == typeof(Object)) type = GuessType(path);
            Object o;
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = NewTemplate(LastPart(path));
                o = type == typeof(GameObject) ? go : go.AddComponent(type);
            }
            else if (type == typeof(TextAsset)) return null;
            else
            {
                o = New(type);
                o.name = LastPart(path);
            }
            if (s_Logged.Add(path)) Player.Log("[Resources] no file for '" + path + "': blank " + type.Name);
            return o;
        }

        static Type GuessType(string path)
        {
            string p = path.ToLowerInvariant();
            return p.Contains("material") ? typeof(Material) : p.Contains("texture") ? typeof(Texture2D)
                 : p.Contains("sound") || p.Contains("audio") || p.Contains("bgm") ? typeof(AudioClip) : typeof(GameObject);
        }

        internal static GameObject NewTemplate(string name)
        {
            bool was = GameObject.s_MakingTemplates;
            GameObject.s_MakingTemplates = true;
            try { return new GameObject(name); }
            finally { GameObject.s_MakingTemplates = was; }
        }

        internal static Object New(Type type)
        {
            try { return (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                var o = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                o.m_InstanceID = Object.NextId();
                return o;
            }
        }

        // A file by relative path, matched without regard to case as Unity's players do; null if there is none.
        internal static string FindFile(string root, string relative)
        {
            string exact = System.IO.Path.Combine(root, relative);
            if (File.Exists(exact)) return exact;
            string dir = root;
            var parts = relative.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                string next = null;
                foreach (var e in Directory.EnumerateFileSystemEntries(dir))
                    if (string.Equals(System.IO.Path.GetFileName(e), parts[i], StringComparison.OrdinalIgnoreCase)) { next = e; break; }
                if (next == null) return null;
                dir = next;
            }
            return File.Exists(dir) ? dir : null;
        }

        static string LastPart(string path) { int i = path.LastIndexOf('/'); return i < 0 ? path : path.Substring(i + 1); }

        internal static Object MakeTextAsset(byte[] bytes, string name)
        {
            return new TextAsset(bytes) { name = name };
        }
    }
}
