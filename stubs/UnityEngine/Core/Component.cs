// Part of the stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (lifecycle, messages, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject?.m_Transform; } }
        public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
        public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
        [Obsolete] public bool active { get { return m_GameObject.activeInHierarchy; } set { m_GameObject.SetActive(value); } }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public Component GetComponent(string type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

        public Animation animation { get { return m_GameObject.animation; } }
        public Collider collider { get { return m_GameObject.collider; } }
        public Renderer renderer { get { return m_GameObject.renderer; } }
        public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }
        public AudioSource audio { get { return m_GameObject.audio; } }
        public ParticleSystem particleSystem { get { return m_GameObject.particleSystem; } }
        public Camera camera { get { return m_GameObject.camera; } }

        public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { m_GameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; (this as MonoBehaviour)?.Refresh(); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // Every MonoBehaviour that has had Awake and is not destroyed, in Awake order (the Update order).
        internal static readonly List<MonoBehaviour> s_Awake = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> s_PendingStart = new List<MonoBehaviour>();
        internal bool m_Awoken, m_Started, m_EnabledState, m_Dying;

        // Makes the lifecycle calls this behaviour is owed by its object's activity and its own enabled flag.
        internal void Refresh()
        {
            bool live = !m_Destroyed && !m_Dying && m_GameObject != null && m_GameObject.IsLive;
            if (live && !m_Awoken)
            {
                m_Awoken = true;
                s_Awake.Add(this);
                CallMessage("Awake");
                live = !m_Destroyed && !m_Dying && m_GameObject.IsLive;
            }
            bool on = live && m_Enabled;
            if (on && !m_EnabledState)
            {
                m_EnabledState = true;
                if (!m_Started) s_PendingStart.Add(this);
                CallMessage("OnEnable");
            }
            else if (!on && m_EnabledState)
            {
                m_EnabledState = false;
                CallMessage("OnDisable");
            }
            if (!live) { StopAllCoroutines(); CancelInvokes(); }
        }

        // Runs Start for every behaviour that is enabled and has not started yet.
        internal static void RunPendingStarts()
        {
            while (s_PendingStart.Count > 0)
            {
                var batch = s_PendingStart.ToArray();
                s_PendingStart.Clear();
                foreach (var mb in batch)
                {
                    if (mb.m_Started || !mb.m_EnabledState || mb.m_Destroyed) continue;
                    mb.m_Started = true;
                    var m = Reflect.Find(mb.GetType(), "Start", 0);
                    if (m == null) continue;
                    var r = Reflect.Call(mb, m, null);
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
            }
        }

        // Calls Update/LateUpdate/FixedUpdate on every started, enabled behaviour (Start runs first for new ones before
        // Update; ones made later in the frame start on the next frame).
        internal static void RunAll(string method)
        {
            if (method == "Update") RunPendingStarts();
            foreach (var mb in s_Awake.ToArray())
            {
                if (!mb.m_EnabledState || !mb.m_Started || mb.m_Destroyed) continue;
                var m = Reflect.Find(mb.GetType(), method, 0);
                if (m != null) Reflect.Call(mb, m, null);
            }
        }

        internal static void CompactAwake() { s_Awake.RemoveAll(mb => mb.m_Destroyed); }

        // Calls a message method by name (public or private, declared here or in a base class). False if there is none.
        internal bool CallMessage(string method) { return CallMessage(method, null, false); }
        internal bool CallMessage(string method, object value, bool hasValue)
        {
            // With a value, X(value) or else X(); without one, only X() (as Unity).
            var m = hasValue ? (Reflect.Find(GetType(), method, 1) ?? Reflect.Find(GetType(), method, 0)) : Reflect.Find(GetType(), method, 0);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = null;
            if (ps.Length == 1) args = new[] { Reflect.Convert(value, ps[0].ParameterType) };
            Reflect.Call(this, m, args);
            return true;
        }

        // ---- coroutines
        public Coroutine StartCoroutine(IEnumerator routine) { return StartCoroutineNamed(routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = value != null ? (Reflect.Find(GetType(), methodName, 1) ?? Reflect.Find(GetType(), methodName, 0))
                                  : (Reflect.Find(GetType(), methodName, 0) ?? Reflect.Find(GetType(), methodName, 1));
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Player.Log("Coroutine '" + methodName + "' couldn't be started! (" + GetType().Name + ")");
                return null;
            }
            var ps = m.GetParameters();
            object[] args = ps.Length == 1 ? new[] { Reflect.Convert(value, ps[0].ParameterType) } : null;
            var e = Reflect.Call(this, m, args) as IEnumerator;
            return e == null ? null : StartCoroutineNamed(e, methodName);
        }

        Coroutine StartCoroutineNamed(IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (m_GameObject == null || !m_GameObject.IsLive || m_Dying)
            {
                Player.Log("Coroutine couldn't be started because the the game object '" + name + "' is inactive! (" + GetType().Name + ")");
                return null;
            }
            var co = new Coroutine(this, routine, name);
            Coroutine.s_All.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in Coroutine.s_All.ToArray()) if (co.m_Owner == this && co.m_Name == methodName) co.Stop();
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in Coroutine.s_All.ToArray()) if (co.m_Owner == this && co.m_Routine == routine) co.Stop();
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null && routine.m_Owner == this) routine.Stop(); }
        public void StopAllCoroutines()
        {
            if (Coroutine.s_All.Count == 0) return;
            foreach (var co in Coroutine.s_All.ToArray()) if (co.m_Owner == this) co.Stop();
        }

        // ---- Invoke
        internal struct PendingInvoke { public MonoBehaviour owner; public string method; public float due; }
        internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();

        public void Invoke(string methodName, float time)
        {
            s_Invokes.Add(new PendingInvoke { owner = this, method = methodName, due = Time.time + time });
        }
        public void CancelInvoke(string methodName) { s_Invokes.RemoveAll(p => p.owner == this && p.method == methodName); }
        void CancelInvokes() { if (s_Invokes.Count > 0) s_Invokes.RemoveAll(p => p.owner == this); }

        internal static void RunInvokes()
        {
            if (s_Invokes.Count == 0) return;
            var due = new List<PendingInvoke>();
            for (int i = 0; i < s_Invokes.Count; i++)
                if (s_Invokes[i].due <= Time.time + 1e-5f) { due.Add(s_Invokes[i]); s_Invokes.RemoveAt(i); i--; }
            foreach (var p in due)
                if (!p.owner.m_Destroyed && p.owner.m_GameObject.IsLive && !p.owner.CallMessage(p.method))
                    Player.Log("Trying to Invoke method: " + p.owner.GetType().Name + "." + p.method + " couldn't be called.");
        }
    }

    // Finds and calls methods by name the way Unity's messages do (private ones too), logging what they throw.
    internal static class Reflect
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Dictionary<string, int> s_Errors = new Dictionary<string, int>();

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (s_Cache.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
            s_Cache[key] = m;
            return m;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Report(m, e.InnerException ?? e); }
            catch (Exception e) { Report(m, e); }
            return null;
        }

        internal static void Report(MethodInfo m, Exception e) { Report(m == null ? "" : m.DeclaringType?.Name + "." + m.Name, e); }
        internal static void Report(string where, Exception e)
        {
            string key = where + e.GetType().Name + e.Message;
            s_Errors.TryGetValue(key, out int n);
            s_Errors[key] = n + 1;
            // Only the first three identical exceptions are logged, followed by one notice on the
            // fourth and silence after that. Unity logs every occurrence.
            if (n < 3) Player.Log("Exception in " + where + ": " + Trim(e.ToString()));
            else if (n == 3) Player.Log("(same exception in " + where + " repeats; not shown again)");
        }

        // The stack without the reflection frames that call into the game.
        static string Trim(string trace)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var line in trace.Split('\n'))
                if (!line.Contains("System.Reflection.") && !line.Contains("InvokeStub_") && !line.Contains("System.RuntimeMethodHandle")) sb.Append(line).Append('\n');
            return sb.ToString().TrimEnd();
        }

        internal static object Convert(object value, Type to)
        {
            if (value == null) return to.IsValueType ? Activator.CreateInstance(to) : null;
            if (to.IsInstanceOfType(value)) return value;
            try { return System.Convert.ChangeType(value, to, System.Globalization.CultureInfo.InvariantCulture); }
            catch { return to.IsValueType ? Activator.CreateInstance(to) : null; }
        }
    }
}
