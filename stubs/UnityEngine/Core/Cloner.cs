// Part of the stand-in for the Unity engine: the deep copy behind Object.Instantiate (references inside the copy point into the copy).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Copies a GameObject tree in two passes. CloneObject first builds every object and component
    /// and records each original-to-copy pair in the map. CopyFields then fills in the copied
    /// components, so a reference to anything inside the tree points to its copy, while references
    /// to anything outside stay shared.
    /// </summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static GameObject CloneIntoScene(GameObject src, Vector3? position, Quaternion? rotation, Dictionary<Object, Object> map = null)
        {
            map = map ?? new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            bool was = GameObject.s_MakingTemplates;
            GameObject.s_MakingTemplates = true;
            GameObject root;
            try { root = CloneObject(src, map, pairs); }
            finally { GameObject.s_MakingTemplates = was; }
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            root.name = src.name + "(Clone)";
            if (position.HasValue) root.m_Transform.m_LocalPosition = position.Value;
            if (rotation.HasValue) root.m_Transform.m_LocalRotation = rotation.Value;
            if (!was) PutInScene(root);
            return root;
        }

        // Makes a template tree part of the scene and runs the lifecycle it is owed (Awake, OnEnable).
        internal static void PutInScene(GameObject root)
        {
            foreach (var g in root.Subtree()) if (!g.m_InScene) { g.m_InScene = true; GameObject.s_Scene.Add(g); }
            root.RefreshTree();
        }

        static GameObject CloneObject(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name);
            dst.tag = src.tag; dst.layer = src.layer; dst.m_ActiveSelf = src.m_ActiveSelf; dst.hideFlags = src.hideFlags;
            var st = src.m_Transform; var dt = dst.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition; dt.m_LocalRotation = st.m_LocalRotation; dt.m_LocalScale = st.m_LocalScale;
            map[src] = dst; map[st] = dt;
            foreach (var c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = dst.NewComponent(c.GetType());
                if (copy == null) continue;
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (var ch in st.m_Children.ToArray())
                CloneObject(ch.m_GameObject, map, pairs).m_Transform.SetParentRaw(dt);
            return dst;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in Fields(src.GetType()))
            {
                var v = CopyValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        // The fields Unity would serialize: public or [SerializeField] ones of the game's types; every field of the
        // stand-ins' own types (their state lives in private fields); never the engine's bookkeeping, delegates or readonly.
        static readonly Dictionary<Type, List<FieldInfo>> s_Fields = new Dictionary<Type, List<FieldInfo>>();
        static List<FieldInfo> Fields(Type type)
        {
            if (s_Fields.TryGetValue(type, out var list)) return list;
            list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                                && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                string asm = t.Assembly.GetName().Name;
                bool standIn = asm == "UnityEngine" || asm == "Plugins";
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!standIn && !f.IsPublic && !HasAttr(f, "SerializeField")) continue;
                    list.Add(f);
                }
            }
            s_Fields[type] = list;
            return list;
        }

        static bool HasAttr(MemberInfo m, string name)
        {
            foreach (var a in m.CustomAttributes) if (a.AttributeType.Name == name || a.AttributeType.Name == name + "Attribute") return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var t = v.GetType();
            // A struct is copied as it stands, so a list or array held inside it stays shared with
            // the source, unlike Unity, which serializes a [Serializable] struct's fields into a
            // fresh copy.
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { var e = CopyValue(a.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? a.GetValue(i) : e, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) { var e = CopyValue(item, map, depth + 1); list.Add(e == Skip ? item : e); }
                return list;
            }
            if (depth < 7 && t.IsSerializable && !(v is Delegate) && t.Assembly != typeof(object).Assembly && !(v is IEnumerable))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch (MissingMethodException) { copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t); }
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
