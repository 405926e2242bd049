// Part of the stand-in for the Unity engine: GameObject (components, activity, tags and layers, finding, messages).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        // Every object in the scene (templates loaded by Resources.Load are not in it).
        internal static readonly List<GameObject> s_Scene = new List<GameObject>();
        // Objects made while this is set are templates: kept out of the scene, no Awake.
        internal static bool s_MakingTemplates;

        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_InScene;
        internal bool m_Dying;
        internal bool m_DontDestroy;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, null) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Transform = (Transform)NewComponent(typeof(Transform));
            if (!s_MakingTemplates) { m_InScene = true; s_Scene.Add(this); }
            if (components != null) foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is accepted here, and null becomes "Untagged". Unity throws for a tag that is
        /// not defined in its tag manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        /// <summary>
        /// A plain field, so any int is kept. Unity's layer setter rejects values outside 0 to 31
        /// with an error.
        /// </summary>
        public int layer;

        // ---- activity
        public bool activeSelf { get { return m_ActiveSelf; } }
        public bool activeInHierarchy
        {
            get
            {
                for (var t = m_Transform; t != null; t = t.m_Parent) if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }
        [Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool IsLive { get { return m_InScene && !m_Dying && !m_Destroyed && activeInHierarchy; } }

        public void SetActive(bool value)
        {
            // A destroyed object silently ignores the call here, whereas Unity throws a
            // MissingReferenceException when a destroyed GameObject is used.
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            RefreshTree();
        }

        // Brings every MonoBehaviour under this object in line with its object's activity (Awake/OnEnable/OnDisable).
        internal void RefreshTree()
        {
            foreach (var go in Subtree())
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb) mb.Refresh();
        }

        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.m_GameObject); foreach (var ch in t.m_Children.ToArray()) Walk(ch); }
            Walk(m_Transform);
            return list;
        }

        internal void DestroyTree()
        {
            var all = Subtree();
            foreach (var g in all) g.m_Dying = true;
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb) { mb.m_Dying = true; mb.Refresh(); }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken) mb.CallMessage("OnDestroy");
            m_Transform.SetParentRaw(null);
            foreach (var g in all)
            {
                foreach (var c in g.m_Components) c.m_Destroyed = true;
                g.m_Destroyed = true;
                if (g.m_InScene) GameObject.s_SceneDirty = true;
            }
        }
        internal static bool s_SceneDirty;
        internal static void CompactScene()
        {
            if (!s_SceneDirty) return;
            s_SceneDirty = false;
            s_Scene.RemoveAll(g => g.m_Destroyed);
        }

        // ---- components
        internal Component NewComponent(Type type)
        {
            Component c;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type))
            { Player.Log("AddComponent: can't add " + type.Name + " (abstract or not a component)"); return null; }
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                c = (Component)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                c.m_InstanceID = NextId();
                if (c is Behaviour b) b.m_Enabled = true;
            }
            catch (System.Reflection.TargetInvocationException e) { Reflect.Report(type.Name + " constructor", e.InnerException ?? e); return null; }
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            var t = ViewLoader.ResolveType(className);
            if (t == null || !typeof(Component).IsAssignableFrom(t)) { Player.Log("AddComponent: no component class named '" + className + "'"); return null; }
            return AddComponent(t);
        }
        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            // [RequireComponent] types come first, as in Unity.
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            var c = NewComponent(componentType);
            if (c is MonoBehaviour mb) mb.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components)
                for (var t = c.GetType(); t != null; t = t.BaseType)
                    if (t.Name == type || t.FullName == type) return c;
            return null;
        }

        public T GetComponentInChildren<T>()
        {
            foreach (var go in Subtree())
                if (go.activeInHierarchy) { var c = go.GetComponent<T>(); if (c != null) return c; }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            foreach (var go in Subtree())
                if (includeInactive || go.activeInHierarchy)
                    foreach (var c in go.m_Components) if (c is T t) list.Add(t);
            return list.ToArray();
        }

        // Unity 4 shortcut properties.
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }

        // ---- finding
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (name.IndexOf('/') >= 0)
            {
                var parts = name.TrimStart('/');
                foreach (var root in Roots())
                {
                    var t = root.m_Transform.FindPathFromSelf(parts);
                    if (t != null && t.m_GameObject.IsLive) return t.m_GameObject;
                }
                return null;
            }
            foreach (var go in s_Scene) if (go.name == name && go.IsLive) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            // A tag that is not defined matches nothing here and gives an empty array, whereas
            // Unity throws for it.
            foreach (var go in s_Scene) if (go.m_Tag == tag && go.IsLive) list.Add(go);
            return list.ToArray();
        }

        internal static List<GameObject> Roots()
        {
            var list = new List<GameObject>();
            foreach (var go in s_Scene) if (!go.m_Destroyed && go.m_Transform.m_Parent == null) list.Add(go);
            return list;
        }

        // ---- messages
        public void SendMessage(string methodName) { Send(methodName, null, false, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { Send(methodName, value, true, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName, null, false, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { Send(methodName, value, true, options); }

        void Send(string methodName, object value, bool hasValue, SendMessageOptions options)
        {
            bool any = false;
            foreach (var c in m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed)
                    any |= mb.CallMessage(methodName, value, hasValue);
            if (!any && options == SendMessageOptions.RequireReceiver)
                Player.Log("SendMessage " + methodName + " has no receiver! (" + name + ")");
        }
    }
}
