// Part of the stand-in for the Unity engine: Object (identity, null when destroyed, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        internal int m_InstanceID = ++s_NextId;
        internal static int NextId() { return ++s_NextId; }
        internal bool m_Destroyed;
        string m_Name;

        public virtual string name { get { return m_Name ?? ""; } set { m_Name = value; } }
        public HideFlags hideFlags;

        public int GetInstanceID() { return m_InstanceID; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
        public override int GetHashCode() { return m_InstanceID; }

        internal static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        // ---- Instantiate: a copy of the object (a GameObject with its children and components), placed in the scene.
        public static Object Instantiate(Object original)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneIntoScene(go, null, null);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Cloner.CloneIntoScene(c.gameObject, null, null, map);
                return map.TryGetValue(c, out var copy) ? copy : null;
            }
            // Any object that is neither a GameObject nor a Component gets a shallow
            // MemberwiseClone in this stub, so lists and other reference fields stay shared with
            // the original, unlike Unity, which copies the serialized data into the clone.
            var clone = (Object)original.MemberwiseClone();
            clone.m_InstanceID = NextId();
            clone.name = original.name + "(Clone)";
            return clone;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject go) return Cloner.CloneIntoScene(go, position, rotation);
            if (original is Component c)
            {
                var map = new Dictionary<Object, Object>();
                Cloner.CloneIntoScene(c.gameObject, position, rotation, map);
                return map.TryGetValue(c, out var copy) ? copy : null;
            }
            return Instantiate(original);
        }

        // ---- Destroy: at the end of the frame (or after t seconds); DestroyImmediate: now.
        internal struct PendingDestroy { public Object obj; public float due; }
        internal static readonly List<PendingDestroy> s_DestroyQueue = new List<PendingDestroy>();

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            s_DestroyQueue.Add(new PendingDestroy { obj = obj, due = Time.time + Math.Max(0f, t) });
        }
        public static void DestroyObject(Object obj) { Destroy(obj, 0f); }
        public static void DestroyImmediate(Object obj) { DestroyNow(obj); }

        internal static void RunDestroyQueue()
        {
            if (s_DestroyQueue.Count == 0) return;
            var due = new List<Object>();
            for (int i = 0; i < s_DestroyQueue.Count; i++)
                if (s_DestroyQueue[i].due <= Time.time + 1e-5f) { due.Add(s_DestroyQueue[i].obj); s_DestroyQueue.RemoveAt(i); i--; }
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) { go.DestroyTree(); return; }
            if (obj is Transform) { Player.Log("Can't destroy Transform component of '" + obj.name + "'."); return; }
            if (obj is Component c)
            {
                var mb = c as MonoBehaviour;
                if (mb != null) { mb.m_Dying = true; mb.Refresh(); if (mb.m_Awoken) mb.CallMessage("OnDestroy"); }
                c.m_Destroyed = true;
                c.m_GameObject?.m_Components.Remove(c);
                return;
            }
            obj.m_Destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.Root.gameObject.m_DontDestroy = true;
        }

        // ---- Finding objects in the scene (active objects only, as Unity does).
        public static Object FindObjectOfType(Type type)
        {
            foreach (var o in Live(type)) return o;
            return null;
        }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>(Live(type));
            var arr = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) arr.SetValue(list[i], i);
            return (Object[])arr;
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

        static IEnumerable<Object> Live(Type type)
        {
            foreach (var go in GameObject.s_Scene.ToArray())
            {
                if (!go.IsLive) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }
    }
}
