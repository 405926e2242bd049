// Part of the stand-in for the Unity engine: Time, Input (fed by the console) and Application (levels, folders, platform).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeSinceLevelLoad { get { return time - s_LevelLoadTime; } }
        internal static float s_LevelLoadTime;
        internal static float s_FixedTime;
    }

    public sealed class Input
    {
        static readonly HashSet<string> s_Held = new HashSet<string>(), s_Down = new HashSet<string>(), s_Up = new HashSet<string>();
        static readonly HashSet<string> s_NextDown = new HashSet<string>(), s_NextUp = new HashSet<string>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) { return s_Held.Contains(Name(key)); }
        public static bool GetKeyDown(KeyCode key) { return s_Down.Contains(Name(key)); }
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(Name(key)); }
        public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
        public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }

        static string Name(KeyCode key) { return key.ToString().ToLowerInvariant(); }

        // Unity's key names ("up", "escape", "a", "`") and KeyCode names ("UpArrow", "BackQuote") both work.
        internal static string Name(string name)
        {
            string n = (name ?? "").Trim().ToLowerInvariant();
            switch (n)
            {
                case "up": return "uparrow";
                case "down": return "downarrow";
                case "left": return "leftarrow";
                case "right": return "rightarrow";
                case "esc": return "escape";
                case "enter": return "return";
                case "`": return "backquote";
                case "mouse 0": return "mouse0";
            }
            if (n.Length == 1 && n[0] >= '0' && n[0] <= '9') return "alpha" + n;
            return n;
        }

        // The console presses and releases keys between frames; GetKeyDown/Up hold for the frame that follows
        // (pressing a held key again counts as a new press).
        internal static void Press(string name, bool down)
        {
            string n = Name(name);
            if (down) s_NextDown.Add(n); else s_NextUp.Add(n);
        }
        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Up.Clear();
            foreach (var k in s_NextDown) { s_Held.Add(k); s_Down.Add(k); }
            foreach (var k in s_NextUp) { if (s_Held.Remove(k)) s_Up.Add(k); }
            s_NextDown.Clear(); s_NextUp.Clear();
        }
    }

    public sealed class Application
    {
        /// <summary>
        /// The platform is fixed at Android here, while Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        /// <summary>
        /// This always gives true, while Unity gives false in the editor outside Play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string dataPath { get { return Folder("data"); } }

        static string Folder(string sub)
        {
            string path = System.IO.Path.Combine(Player.DataPath, sub);
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>
        /// Unlike Unity, which closes the player, this stub only logs the call and sets a flag on
        /// Player.
        /// </summary>
        public static void Quit() { Player.Log("[Application] Quit"); Player.s_Quit = true; }
        /// <summary>
        /// The URL is only logged here; Unity hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Player.Log("[Application] OpenURL " + url); }

        public static void LoadLevel(string name) { Request(name, false); }
        public static AsyncOperation LoadLevelAsync(string name) { return Request(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Request(name, true); }

        internal struct LevelRequest { public string name; public bool additive; public AsyncOperation op; }
        internal static readonly List<LevelRequest> s_Requests = new List<LevelRequest>();

        static AsyncOperation Request(string name, bool additive)
        {
            var op = new AsyncOperation();
            s_Requests.Add(new LevelRequest { name = name, additive = additive, op = op });
            return op;
        }

        // At the end of the frame: the requested levels replace (or join) the scene.
        internal static void RunLevelLoads()
        {
            for (int i = 0; i < s_Requests.Count; i++)
            {
                var r = s_Requests[i];
                s_Requests.RemoveAt(i--);
                Player.LoadScene(r.name, r.additive);
                r.op.isDone = true;
            }
        }
    }
}
