// Stand-in for the Unity engine (Renderer, SpriteRenderer, Sprite, Texture, Material, Shader, Mesh, LineRenderer, TrailRenderer): state holders, no drawing; not Unity's code.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Shader : Object
    {
        /// <summary>
        /// This stub never returns null: every call gives a new Shader with the requested name.
        /// Unity returns null when no shader of that name exists.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Width and height are dropped, so this texture keeps no size or pixels. A Unity Texture2D
        /// keeps both.
        /// </summary>
        public Texture2D(int width, int height) { }
    }

    public class Sprite : Object
    {
        private Rect m_Rect;
        private Vector2 m_Pivot;            // in pixels, as Unity reports it
        private float m_PixelsPerUnit = 100f;

        public Rect rect { get { return m_Rect; } }

        public Bounds bounds
        {
            get
            {
                Vector3 size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
                Vector3 center = new Vector3((m_Rect.width * 0.5f - m_Pivot.x) / m_PixelsPerUnit, (m_Rect.height * 0.5f - m_Pivot.y) / m_PixelsPerUnit, 0f);
                return new Bounds(center, size);
            }
        }

        // pivot is normalized (0..1) as in Unity's Sprite.Create.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
        {
            Sprite s = new Sprite();
            s.m_Rect = rect;
            s.m_Pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            s.m_PixelsPerUnit = pixelsPerUnit;
            if (texture != null) s.name = texture.name;
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Texture mainTexture;
        public Vector2 mainTextureOffset;
        public Vector2 mainTextureScale = new Vector2(1f, 1f);
        public int renderQueue = -1;
        private Color m_Color = Color.white;
        private Dictionary<string, float> floats = new Dictionary<string, float>();
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();
        private Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : "Material";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            renderQueue = source.renderQueue;
            m_Color = source.m_Color;
            floats = new Dictionary<string, float>(source.floats);
            colors = new Dictionary<string, Color>(source.colors);
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }

        public Color color { get { return m_Color; } set { m_Color = value; } }

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { float v; return floats.TryGetValue(name, out v) ? v : 0f; }

        public void SetColor(string name, Color value)
        {
            if (name == "_Color") m_Color = value; else colors[name] = value;
        }
    }

    public class Renderer : Component
    {
        // Which renderer made a material instance through `.material` (Unity's copy-on-first-read), so that clones
        // made by Instantiate, which share the reference, each get their own copy on their first read.
        private static readonly ConditionalWeakTable<Material, Renderer> instanceOwner = new ConditionalWeakTable<Material, Renderer>();

        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material[] m_Materials = new Material[1];
        public int sortingOrder;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        protected virtual Material DefaultMaterial() { return null; }

        // The array is replaced, never changed in place: a clone made by Instantiate shares it at first.
        private void Put(int i, Material m)
        {
            Material[] arr = m_Materials == null || m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
            arr[i] = m;
            m_Materials = arr;
        }

        private Material Shared(int i)
        {
            if (m_Materials == null || m_Materials.Length == 0) m_Materials = new Material[1];
            if (m_Materials[i] == null) Put(i, DefaultMaterial());
            return m_Materials[i];
        }

        private Material Owned(int i)
        {
            Material m = Shared(i);
            if (m == null) return null;
            Renderer owner;
            if (instanceOwner.TryGetValue(m, out owner) && ReferenceEquals(owner, this)) return m;
            Material copy = new Material(m);
            copy.name = m.name.EndsWith(" (Instance)") ? m.name : m.name + " (Instance)";
            instanceOwner.AddOrUpdate(copy, this);
            Put(i, copy);
            return copy;
        }

        public Material sharedMaterial { get { return Shared(0); } set { Put(0, value); } }
        public Material material { get { return Owned(0); } set { sharedMaterial = value; } }

        public Material[] sharedMaterials
        {
            get { Shared(0); return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null && value.Length > 0 ? (Material[])value.Clone() : new Material[1]; }
        }

        public Material[] materials
        {
            get
            {
                Shared(0);
                Material[] result = new Material[m_Materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = m_Materials[i] != null ? Owned(i) : null;
                return result;
            }
            set { sharedMaterials = value; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        private static Material spritesDefault;

        public Sprite sprite;
        public Color color = Color.white;

        protected override Material DefaultMaterial()
        {
            if (spritesDefault == null) spritesDefault = new Material(Shader.Find("Sprites/Default"));
            return spritesDefault;
        }
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];

        public int vertexCount { get { return vertices.Length; } }

        public void Clear()
        {
            vertices = new Vector3[0];
        }

        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
        /// <summary>
        /// Triangles are ignored, so only vertices are kept. Unity's Mesh stores the indices for
        /// the given submesh.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh) { }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
        public Mesh mesh { get { if (sharedMesh == null) sharedMesh = new Mesh(); return sharedMesh; } set { sharedMesh = value; } }
    }

    public class MeshRenderer : Renderer
    {
        protected override Material DefaultMaterial() { return new Material(Shader.Find("Standard")); }
    }

    public class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];
        public bool useWorldSpace = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get { return m_Positions.Length; }
            set
            {
                Vector3[] p = new Vector3[Math.Max(0, value)];
                Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length));
                m_Positions = p;
            }
        }

        // As Unity: copies min(positions.Length, positionCount) points; positionCount is unchanged.
        public void SetPositions(Vector3[] positions)
        {
            Vector3[] p = (Vector3[])m_Positions.Clone();
            Array.Copy(positions, p, Math.Min(positions.Length, p.Length));
            m_Positions = p;
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5f;
        /// <summary>
        /// Clear does nothing here because the stub keeps no trail points. Unity's
        /// TrailRenderer.Clear removes all points of the trail.
        /// </summary>
        public void Clear() { }
    }
}
