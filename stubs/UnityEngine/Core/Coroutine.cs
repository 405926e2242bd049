// Part of the stand-in for the Unity engine: coroutines and the things they yield (WaitForSeconds, AsyncOperation, ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Only isDone is here, unlike Unity's AsyncOperation, which also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal static readonly List<Coroutine> s_All = new List<Coroutine>();
        internal enum Phase { Update, Fixed, EndOfFrame }

        internal readonly MonoBehaviour m_Owner;
        internal readonly IEnumerator m_Routine;
        internal readonly string m_Name;
        internal bool m_Done;
        Phase m_Phase;
        int m_YieldFrame;
        float m_Until;
        object m_WaitOn;      // a Coroutine, or an object with a public bool isDone (WWW, AsyncOperation)
        bool m_Running;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            m_Owner = owner; m_Routine = routine; m_Name = name;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            s_All.Remove(this);
        }

        // Runs the routine to its next yield and records what it waits for.
        internal void Step()
        {
            if (m_Done || m_Running) return;
            m_Running = true;
            bool more;
            try { more = m_Routine.MoveNext(); }
            catch (Exception e) { Reflect.Report(m_Owner.GetType().Name + " coroutine " + (m_Name ?? m_Routine.GetType().Name), e); more = false; }
            m_Running = false;
            if (m_Done) return;
            if (!more) { Finish(); return; }
            var y = m_Routine.Current;
            m_YieldFrame = Time.frameCount;
            // Any other yield resumes next frame, except that an object with a public bool isDone
            // is waited on until it reads true or reading it throws; Unity waits one frame on such
            // an object unless it is one of its own yield types.
            m_Phase = Phase.Update; m_Until = 0; m_WaitOn = null;
            if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
            else if (y is WaitForFixedUpdate) m_Phase = Phase.Fixed;
            else if (y is WaitForEndOfFrame) m_Phase = Phase.EndOfFrame;
            else if (y is Coroutine c) { if (!c.m_Done) m_WaitOn = c; }
            else if (y is IEnumerator e) { var inner = m_Owner.StartCoroutine(e); if (inner != null && !inner.m_Done) m_WaitOn = inner; }
            else if (y != null && IsDoneMember(y.GetType()) != null) m_WaitOn = y;
        }

        void Finish()
        {
            m_Done = true;
            s_All.Remove(this);
            foreach (var co in s_All.ToArray())
                if (co.m_WaitOn == this && !co.m_Done) { co.m_WaitOn = null; co.Step(); }
        }

        bool Ready(Phase phase)
        {
            if (m_Done || m_Phase != phase) return false;
            if (m_WaitOn is Coroutine) return false;
            if (m_WaitOn != null) return IsDone(m_WaitOn);
            if (phase != Phase.EndOfFrame && m_YieldFrame >= Time.frameCount) return false;
            return Time.time + 1e-5f >= m_Until;
        }

        // Resumes every coroutine that waits for this point of the frame.
        internal static void Run(Phase phase)
        {
            if (s_All.Count == 0) return;
            foreach (var co in s_All.ToArray())
                if (co.Ready(phase)) co.Step();
        }

        static readonly Dictionary<Type, MemberInfo> s_IsDone = new Dictionary<Type, MemberInfo>();
        static MemberInfo IsDoneMember(Type t)
        {
            if (!s_IsDone.TryGetValue(t, out var m))
            {
                m = (MemberInfo)t.GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance) ?? t.GetField("isDone", BindingFlags.Public | BindingFlags.Instance);
                s_IsDone[t] = m;
            }
            return m;
        }
        static bool IsDone(object o)
        {
            var m = IsDoneMember(o.GetType());
            try { return m is PropertyInfo p ? (bool)p.GetValue(o) : (bool)((FieldInfo)m).GetValue(o); }
            catch { return true; }
        }
    }
}
