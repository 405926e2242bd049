// Part of the stand-in for the Unity engine: renderers, materials, shaders, textures, meshes, sprites, lights,
// line/trail renderers and text meshes. Nothing is drawn; each keeps the state the scripts set and read.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        /// <summary>The shader of that name (shader code is not here: every name is one shader object).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s)) { s = new Shader { name = name }; s_Shaders[name] = s; }
                return s;
            }
        }
    }

    public class Material : Object
    {
        [NonSerialized] Dictionary<string, object> m_Props = new Dictionary<string, object>();
        Shader m_Shader;
        int m_RenderQueue = -1;
        [NonSerialized] internal Renderer m_Owner;   // the renderer whose material getter made this copy

        public Material(Shader shader) { m_Shader = shader; name = ""; }
        internal Material() : this(Shader.Find("Diffuse")) { }
        internal Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_RenderQueue = source.m_RenderQueue;
            m_Props = new Dictionary<string, object>(source.m_Props);
            name = source.name + " (Instance)";
        }

        public Shader shader { get { return m_Shader; } set { m_Shader = value; } }
        /// <summary>The queue set, else the geometry queue (2000) every shader here has.</summary>
        public int renderQueue { get { return m_RenderQueue >= 0 ? m_RenderQueue : 2000; } set { m_RenderQueue = value; } }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return Get<Texture>("_MainTex", null); } set { m_Props["_MainTex"] = value; } }
        public Vector2 mainTextureScale { get { return Get("_MainTex_Scale", new Vector2(1f, 1f)); } set { m_Props["_MainTex_Scale"] = value; } }

        /// <summary>Properties every shader here has: _Color and _MainTex, and whatever was set.</summary>
        public bool HasProperty(string propertyName)
        {
            return propertyName == "_Color" || propertyName == "_MainTex" || (propertyName != null && m_Props.ContainsKey(propertyName));
        }

        T Get<T>(string key, T def)
        {
            object v;
            return key != null && m_Props.TryGetValue(key, out v) && v is T ? (T)v : def;
        }

        public void SetFloat(string propertyName, float value) { m_Props[propertyName] = value; }
        public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
        public void SetColor(string propertyName, Color color) { m_Props[propertyName] = color; }
        /// <summary>A color set, else the usual shader default: white for _Color, half grey for particles' _TintColor.</summary>
        public Color GetColor(string propertyName)
        {
            Color def = propertyName == "_Color" ? Color.white : propertyName == "_TintColor" ? new Color(0.5f, 0.5f, 0.5f, 0.5f) : new Color(0f, 0f, 0f, 0f);
            return Get(propertyName, def);
        }
    }

    public class Texture : Object
    {
        public int width;
        public int height;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        internal Texture2D() : this(2, 2) { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture, rect = rect, name = texture != null ? texture.name : "" };
        }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector2[] m_Uv = new Vector2[0];
        int[] m_Triangles = new int[0];
        Bounds m_Bounds;

        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); } }
        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = (Vector2[])(value ?? new Vector2[0]).Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])(value ?? new int[0]).Clone(); } }
        public Bounds bounds { get { return m_Bounds; } }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = default(Bounds); return; }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices) b.Encapsulate(v);
            m_Bounds = b;
        }

        /// <summary>Area-weighted face normals summed at each vertex.</summary>
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i], b = m_Triangles[i + 1], c = m_Triangles[i + 2];
                if (a >= n.Length || b >= n.Length || c >= n.Length) continue;
                Vector3 f = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += f; n[b] += f; n[c] += f;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        public void Optimize() { }
    }

    public class MeshFilter : Component
    {
        Mesh m_Mesh;
        public Mesh mesh
        {
            get { if (m_Mesh == null) m_Mesh = new Mesh(); return m_Mesh; }
            set { m_Mesh = value; }
        }
    }

    public class Renderer : Component
    {
        bool m_Enabled = true;
        Material[] m_Materials;             // shared with the copies Instantiate makes, as Unity's sharedMaterials
        [NonSerialized] bool m_OwnMaterials;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool useLightProbes;

        // One material until told otherwise (the art's materials are not here). As in Unity, reading material(s)
        // gives this renderer its own copies first (of the materials shared with other copies of the object or
        // assigned to it, such as a loaded asset), so changing or destroying them leaves the others alone.
        Material[] Mats
        {
            get
            {
                Material[] m = OwnArray();
                for (int i = 0; i < m.Length; i++)
                    if (m[i] == null || m[i].m_Owner != this) { m[i] = m[i] == null ? new Material() : new Material(m[i]); m[i].m_Owner = this; }
                return m;
            }
        }

        Material[] OwnArray()
        {
            if (m_Materials == null) m_Materials = new Material[1];
            else if (!m_OwnMaterials) m_Materials = (Material[])m_Materials.Clone();
            m_OwnMaterials = true;
            return m_Materials;
        }

        public Material material
        {
            get { Material[] m = Mats; return m.Length > 0 ? m[0] : null; }
            set { Material[] m = OwnArray(); if (m.Length == 0) m_Materials = new[] { value }; else m[0] = value; }
        }

        public Material[] materials
        {
            get { return (Material[])Mats.Clone(); }
            set { m_Materials = value == null ? new Material[0] : (Material[])value.Clone(); m_OwnMaterials = true; }
        }

        /// <summary>A unit box around the object (no mesh geometry is here), scaled with it.</summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.one;
                for (Transform t = transform; t != null; t = t.parent) s = Vector3.Scale(s, t.localScale);
                return new Bounds(transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Transform[] bones = new Transform[0];
        public Transform rootBone;
        public bool updateWhenOffscreen;
    }

    public class ParticleSystemRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        // Unity's line starts with two positions.
        [NonSerialized] readonly Vector3[] m_Positions = new Vector3[2];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            m_Positions[index] = position;
        }
    }

    public sealed class TrailRenderer : Renderer { }

    public sealed class Light : Behaviour
    {
        public int cullingMask = -1;
        public LightShadows shadows = LightShadows.None;
    }

    public sealed class TextMesh : Component
    {
        public string text = "";
    }

    public class GUIElement : Behaviour { }

    public sealed class GUIText : GUIElement
    {
        public string text = "";
    }
}
