// Part of the stand-in for the Unity engine: PlayerPrefs kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value keeps its kind, as Unity does: GetInt on a float or string key answers the default.
        static readonly object s_Lock = new object();
        static Dictionary<string, object> s_Values;
        static string s_Path;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                string path = FilePath;
                if (s_Values == null || s_Path != path)
                {
                    s_Path = path;
                    s_Values = Load(path);
                }
                return s_Values;
            }
        }

        static Dictionary<string, object> Load(string path)
        {
            var values = new Dictionary<string, object>();
            if (!File.Exists(path)) return values;
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), val = Unescape(parts[2]);
                switch (parts[0])
                {
                    case "i": int i; if (int.TryParse(val, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) values[key] = i; break;
                    case "f": float f; if (float.TryParse(val, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) values[key] = f; break;
                    case "s": values[key] = val; break;
                }
            }
            return values;
        }

        static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException("key");
            lock (s_Lock)
            {
                object old;
                if (Values.TryGetValue(key, out old) && old.Equals(value)) return;
                Values[key] = value;
                // This stub writes the file on every change; Unity keeps changes in memory and
                // writes them on Save or a normal quit.
                Write();
            }
        }

        static T Get<T>(string key, T defaultValue)
        {
            if (key == null) return defaultValue;
            lock (s_Lock)
            {
                object v;
                if (Values.TryGetValue(key, out v) && v is T) return (T)v;
                return defaultValue;
            }
        }

        static void Write()
        {
            var sb = new StringBuilder();
            foreach (var kv in Values)
            {
                string kind, text;
                if (kv.Value is int) { kind = "i"; text = ((int)kv.Value).ToString(CultureInfo.InvariantCulture); }
                else if (kv.Value is float) { kind = "f"; text = ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture); }
                else { kind = "s"; text = (string)kv.Value; }
                sb.Append(kind).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(text)).Append('\n');
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(s_Path));
                string tmp = s_Path + ".tmp";
                File.WriteAllText(tmp, sb.ToString(), new UTF8Encoding(false));
                File.Move(tmp, s_Path, true);
            }
            catch (Exception e)
            {
                Debug.LogWarning("PlayerPrefs: could not save " + s_Path + ": " + e.Message);
            }
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { return Get(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Get(key, defaultValue); }
        public static float GetFloat(string key) { return Get(key, 0f); }
        public static float GetFloat(string key, float defaultValue) { return Get(key, defaultValue); }
        public static string GetString(string key) { return Get(key, ""); }
        public static string GetString(string key, string defaultValue) { return Get(key, defaultValue); }

        public static bool HasKey(string key)
        {
            if (key == null) return false;
            lock (s_Lock) return Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            if (key == null) return;
            lock (s_Lock) { if (Values.Remove(key)) Write(); }
        }

        public static void DeleteAll()
        {
            lock (s_Lock) { Values.Clear(); Write(); }
        }

        public static void Save()
        {
            lock (s_Lock) { var v = Values; Write(); }
        }
    }
}
