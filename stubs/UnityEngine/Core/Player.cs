// Part of the stand-in for the Unity engine: the player (host loop at a fixed step, scene loading) and the console device.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    // How the console's touches reach the UI kit (the NGUI stand-in fills these); null: plain messages are sent.
    public static class DeviceHooks
    {
        public static Action<GameObject> Tap;
        public static Action<GameObject, bool> Press;
        public static Action<GameObject, Vector2> Drag;
        public static Action<GameObject, string> Type;
        public static Func<GameObject, string> Describe;
    }

    public static class Player
    {
        // Folders: what Resources.Load reads, where scenes are, and the root of persistentDataPath/dataPath/temporaryCachePath.
        public static string ResourcesPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static string ScenesPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Scenes");
        public static string DataPath { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerData");
        // Seconds of game time per frame.
        public static float FrameTime { get; set; } = 1f / 30f;
        // Where the console and the engine's own messages go (standard output unless set).
        public static TextWriter Out { get { return s_Out ?? Console.Out; } set { s_Out = value; } }
        static TextWriter s_Out;

        internal static bool s_Quit;
        internal static event Action AfterUpdate;
        static Action s_PhysicsStep;
        static bool s_HooksFound;

        internal static void Log(string text) { lock (Out) Out.WriteLine(text); }

        // ---- scenes
        // Loads a scene now: unless additive, every root object not kept by DontDestroyOnLoad is destroyed first.
        public static void LoadScene(string name) { LoadScene(name, false); }
        internal static void LoadScene(string name, bool additive)
        {
            if (!additive)
                foreach (var root in GameObject.Roots())
                    if (!root.m_DontDestroy && !root.m_Destroyed) Object.DestroyNow(root);
            GameObject.CompactScene();
            MonoBehaviour.CompactAwake();
            string file = Resources.FindFile(ScenesPath, name + ".scene");
            Time.s_LevelLoadTime = Time.time;
            if (file == null) { Log("[Player] no scene file for '" + name + "': empty scene"); return; }
            Log("[Player] loading scene " + name);
            var roots = ViewLoader.LoadScene(file);
            foreach (var r in roots) foreach (var g in r.Subtree()) if (!g.m_InScene) { g.m_InScene = true; GameObject.s_Scene.Add(g); }
            foreach (var r in roots) r.RefreshTree();
        }

        // ---- frames
        public static void Step(int frames)
        {
            for (int i = 0; i < frames && !s_Quit; i++) Frame();
        }

        public static void RunFor(float seconds)
        {
            float end = Time.realtimeSinceStartup + seconds - FrameTime * 0.5f;
            while (Time.realtimeSinceStartup < end && !s_Quit) Frame();
        }

        public static bool QuitRequested { get { return s_Quit; } }

        static void FindHooks()
        {
            if (s_HooksFound) return;
            s_HooksFound = true;
            var physics = typeof(Object).Assembly.GetType("UnityEngine.Physics");
            var m = physics?.GetMethod("Simulate", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            // Physics runs only when this assembly holds a UnityEngine.Physics with a
            // parameterless static Simulate; without one, frames step no physics at all, unlike
            // Unity, which simulates physics after every FixedUpdate by default.
            if (m != null) s_PhysicsStep = (Action)Delegate.CreateDelegate(typeof(Action), m);
        }

        // One frame: input, FixedUpdate (+ physics), Update, coroutines and Invoke, LateUpdate, end of frame, destroys, level loads.
        static void Frame()
        {
            FindHooks();
            Time.frameCount++;
            // realtimeSinceStartup here grows by a fixed FrameTime on each frame instead of
            // following the wall clock as Unity's does, so RunFor and the `wait` command count
            // simulated frames and not elapsed real seconds.
            Time.realtimeSinceStartup += FrameTime;
            Input.BeginFrame();
            // deltaTime is the same scaled FrameTime on every frame, unlike Unity, where it is the
            // measured length of the previous frame; at FrameTime 1/30 and timeScale 1 it is
            // always about 0.0333.
            float dt = FrameTime * Time.timeScale;
            float frameEnd = Time.time + dt;

            MonoBehaviour.RunPendingStarts();
            while (Time.fixedDeltaTime > 0 && Time.s_FixedTime + Time.fixedDeltaTime <= frameEnd + 1e-6f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.time = Time.s_FixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                MonoBehaviour.RunAll("FixedUpdate");
                Guard(s_PhysicsStep);
                Coroutine.Run(Coroutine.Phase.Fixed);
            }
            Time.time = frameEnd;
            Time.deltaTime = dt;

            MonoBehaviour.RunAll("Update");
            Guard(AfterUpdate);
            MonoBehaviour.RunInvokes();
            Coroutine.Run(Coroutine.Phase.Update);
            MonoBehaviour.RunAll("LateUpdate");
            Coroutine.Run(Coroutine.Phase.EndOfFrame);
            Object.RunDestroyQueue();
            Application.RunLevelLoads();
            GameObject.CompactScene();
            MonoBehaviour.CompactAwake();
        }

        static void Guard(Action a)
        {
            if (a == null) return;
            try { a(); } catch (Exception e) { Reflect.Report(a.Method, e); }
        }

        // ---- the console run
        // Loads the first scene, then runs frames paced to the clock (when realTime) and the console commands read from
        // `commands` (standard input or a script), until `quit`, Application.Quit or the end of the commands
        // (with no commands, until Application.Quit).
        public static int Run(string firstScene, TextReader commands, bool realTime = true)
        {
            s_Quit = false;
            var queue = new BlockingCollection<string>();
            if (commands != null)
                new Thread(() =>
                {
                    try { string l; while ((l = commands.ReadLine()) != null) queue.Add(l); }
                    catch (Exception e) { Log("[Player] input: " + e.Message); }
                    queue.CompleteAdding();
                }) { IsBackground = true, Name = "console" }.Start();

            LoadScene(firstScene);
            var clock = Stopwatch.StartNew();
            double next = 0;
            float waitUntil = -1;
            while (!s_Quit)
            {
                while (Time.realtimeSinceStartup >= waitUntil && !s_Quit)
                {
                    if (!queue.TryTake(out var line))
                    {
                        if (queue.IsCompleted) { s_Quit = true; }
                        break;
                    }
                    float wait = 0;
                    try { wait = Execute(line); }
                    catch (Exception e) { Reflect.Report("the command '" + line + "'", e); }
                    if (wait > 0) waitUntil = Time.realtimeSinceStartup + wait;
                }
                if (s_Quit) break;
                // A tap is handled inside the frame on the device: what its handler destroyed is gone, and the level it loads
                // is there, before FixedUpdate.
                Object.RunDestroyQueue();
                Application.RunLevelLoads();
                try { Frame(); }
                catch (Exception e) { Reflect.Report("the frame", e); }
                if (realTime)
                {
                    next += FrameTime;
                    double ahead = next - clock.Elapsed.TotalSeconds;
                    if (ahead > 0) Thread.Sleep(TimeSpan.FromSeconds(ahead));
                    else if (ahead < -1) next = clock.Elapsed.TotalSeconds;
                }
            }
            Quit();
            return 0;
        }

        // Calls OnApplicationQuit on every live behaviour, then destroys every object (OnDisable, OnDestroy).
        static void Quit()
        {
            foreach (var mb in MonoBehaviour.s_Awake.ToArray())
                if (!mb.m_Destroyed && mb.m_GameObject.IsLive) mb.CallMessage("OnApplicationQuit");
            foreach (var root in GameObject.Roots()) Object.DestroyNow(root);
            Log("[Player] quit");
        }

        // Runs one console command; returns the seconds to wait before the next one (the `wait` command).
        public static float Execute(string line)
        {
            line = line?.Trim() ?? "";
            if (line.Length == 0 || line[0] == '#') return 0;
            Log("> " + line);
            int sp = line.IndexOf(' ');
            string cmd = (sp < 0 ? line : line.Substring(0, sp)).ToLowerInvariant();
            string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
            GameObject go;
            switch (cmd)
            {
                case "quit": s_Quit = true; break;
                case "wait":
                    if (float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float s)) return s;
                    Log("wait SECONDS"); break;
                case "tap":
                    if ((go = Target(rest)) == null) break;
                    if (DeviceHooks.Tap != null) DeviceHooks.Tap(go);
                    else { go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver); go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver); go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
                    break;
                case "press":
                case "release":
                    if ((go = Target(rest)) == null) break;
                    if (DeviceHooks.Press != null) DeviceHooks.Press(go, cmd == "press");
                    else go.SendMessage("OnPress", cmd == "press", SendMessageOptions.DontRequireReceiver);
                    break;
                case "drag":
                {
                    var parts = rest.Split(' ');
                    if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        || !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) { Log("drag PATH DX DY"); break; }
                    if ((go = Target(string.Join(" ", parts, 0, parts.Length - 2))) == null) break;
                    if (DeviceHooks.Drag != null) DeviceHooks.Drag(go, new Vector2(dx, dy));
                    else go.SendMessage("OnDrag", new Vector2(dx, dy), SendMessageOptions.DontRequireReceiver);
                    break;
                }
                case "type":
                {
                    // The longest leading run of words that names an object is the path; the rest is the text.
                    var parts = rest.Split(' ');
                    go = null; int n;
                    for (n = parts.Length; n > 0 && go == null; n--) go = FindPath(string.Join(" ", parts, 0, n));
                    if (go == null) { Log("no object at " + rest); break; }
                    string text = string.Join(" ", parts, n + 1, parts.Length - n - 1);
                    if (DeviceHooks.Type != null) DeviceHooks.Type(go, text);
                    else Log("no text input hook for " + Path(go));
                    break;
                }
                case "key": Input.Press(rest, true); break;
                case "keyup": Input.Press(rest, false); break;
                case "mouse":
                {
                    var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                    if (parts.Length >= 3 && float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float mx)
                        && float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float my))
                        Input.mousePosition = new Vector3(mx, my, 0f);
                    if (parts.Length > 0 && (parts[0] == "down" || parts[0] == "up")) Input.Press("mouse0", parts[0] == "down");
                    else Log("mouse down|up [X Y]");
                    break;
                }
                case "screen": Screen(); break;
                case "find": Find(rest); break;
                default: Log("unknown command: " + cmd + " (tap press release drag type key keyup mouse wait screen find quit)"); break;
            }
            return 0;
        }

        static GameObject Target(string path)
        {
            var go = FindPath(path);
            if (go == null) Log("no active object at " + path);
            return go;
        }

        // An active object by hierarchy path from a root, or from any object whose name is the path's first part.
        // Where several children share a name, the active ones are tried in order; "Name#n" is the n-th (from 0) of them.
        public static GameObject FindPath(string path)
        {
            path = (path ?? "").Trim().Trim('/');
            if (path.Length == 0) return null;
            string[] parts = path.Split('/');
            foreach (var root in GameObject.Roots())
            {
                var t = LivePath(new List<Transform> { root.m_Transform }, parts, 0);
                if (t != null) return t.m_GameObject;
            }
            foreach (var go in GameObject.s_Scene.ToArray())
            {
                if (!go.IsLive) continue;
                var t = LivePath(new List<Transform> { go.m_Transform }, parts, 0);
                if (t != null) return t.m_GameObject;
            }
            return null;
        }

        static Transform LivePath(List<Transform> candidates, string[] parts, int i)
        {
            string part = parts[i];
            int n = -1, hash = part.LastIndexOf('#');
            if (hash > 0 && int.TryParse(part.Substring(hash + 1), out int k)) { n = k; part = part.Substring(0, hash); }
            int seen = 0;
            foreach (var c in candidates)
            {
                if (c.m_GameObject.name != part || !c.m_GameObject.IsLive) continue;
                if (n >= 0 && seen++ != n) continue;
                var found = i + 1 == parts.Length ? c : LivePath(c.m_Children, parts, i + 1);
                if (found != null || n >= 0) return found;
            }
            return null;
        }

        static string Path(GameObject go) { return go.m_Transform.Path(); }

        static string Describe(GameObject go)
        {
            if (DeviceHooks.Describe == null) return "";
            try { return DeviceHooks.Describe(go) ?? ""; } catch (Exception e) { return "(" + e.Message + ")"; }
        }

        // Prints the path of every active object under the roots, indented by depth, with what the UI kit says about it.
        static void Screen()
        {
            var sb = new StringBuilder();
            void Walk(Transform t, int depth)
            {
                if (!t.m_GameObject.m_ActiveSelf) return;
                sb.Append(' ', depth * 2).Append(t.Path());
                string d = Describe(t.m_GameObject);
                if (d.Length > 0) sb.Append("  ").Append(d);
                sb.Append('\n');
                foreach (var c in t.m_Children) Walk(c, depth + 1);
            }
            foreach (var root in GameObject.Roots()) Walk(root.m_Transform, 0);
            Log(sb.ToString().TrimEnd('\n'));
        }

        static void Find(string text)
        {
            int n = 0;
            foreach (var go in GameObject.s_Scene.ToArray())
            {
                if (!go.IsLive) continue;
                string d = Describe(go);
                if (go.name.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0 && d.IndexOf(text, StringComparison.OrdinalIgnoreCase) < 0) continue;
                Log(Path(go) + (d.Length > 0 ? "  " + d : ""));
                n++;
            }
            if (n == 0) Log("nothing matches " + text);
        }
    }
}
