// Part of the stand-in for the Unity engine: Transform (hierarchy, paths, local and world position/rotation/scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        protected Transform() { }

        // ---- hierarchy
        // Keeps the world position, rotation and scale, as Unity does.
        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value); }
        }

        void SetParent(Transform parent)
        {
            if (parent == m_Parent) return;
            for (var p = parent; p != null; p = p.m_Parent) if (p == this) return;
            Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
            bool wasLive = m_GameObject.IsLive;
            SetParentRaw(parent);
            position = pos; rotation = rot;
            var ps = parent != null ? parent.lossyScale : Vector3.one;
            m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
            if (wasLive != m_GameObject.IsLive) m_GameObject.RefreshTree();
        }

        internal void SetParentRaw(Transform parent)
        {
            m_Parent?.m_Children.Remove(this);
            m_Parent = parent;
            parent?.m_Children.Add(this);
        }

        internal Transform Root { get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; } }
        public int childCount { get { return m_Children.Count; } }
        public int GetChildCount() { return m_Children.Count; }
        public Transform GetChild(int index) { return m_Children[index]; }
        public void DetachChildren() { foreach (var c in m_Children.ToArray()) c.parent = null; }
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        // A child by name or slash path ("a/b/c"), active or not.
        public Transform Find(string name) { return FindPath(name, 0); }
        public Transform FindChild(string name) { return FindPath(name, 0); }

        Transform FindPath(string path, int from)
        {
            if (path == null) return null;
            if (from >= path.Length) return this;
            int slash = path.IndexOf('/', from);
            string part = slash < 0 ? path.Substring(from) : path.Substring(from, slash - from);
            foreach (var c in m_Children)
            {
                if (c.m_GameObject.name != part) continue;
                var found = slash < 0 ? c : c.FindPath(path, slash + 1);
                if (found != null) return found;
            }
            return null;
        }

        // A path whose first part is this object's own name.
        internal Transform FindPathFromSelf(string path)
        {
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash);
            if (m_GameObject.name != first) return null;
            return slash < 0 ? this : FindPath(path, slash + 1);
        }

        internal string Path()
        {
            return m_Parent == null ? m_GameObject.name : m_Parent.Path() + "/" + m_GameObject.name;
        }

        // ---- local space
        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        // ---- world space
        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }
        /// <summary>
        /// This is internal in this stub, while Unity's lossyScale is a public read-only property.
        /// </summary>
        internal Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
        public Vector3 TransformPoint(Vector3 point) { return position + rotation * Vector3.Scale(lossyScale, point); }
        public Vector3 InverseTransformPoint(Vector3 point)
        {
            var p = Quaternion.Inverse(rotation) * (point - position);
            var s = lossyScale;
            return new Vector3(Div(p.x, s.x), Div(p.y, s.y), Div(p.z, s.z));
        }

        public void Translate(Vector3 translation) { position = position + TransformDirection(translation); }
        public void Rotate(float xAngle, float yAngle, float zAngle) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public void LookAt(Transform target) { if (target != null) LookAt(target.position, Vector3.up); }
        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-10f) return;
            rotation = Quaternion.LookRotation(dir, worldUp);
        }

        static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
    }
}
