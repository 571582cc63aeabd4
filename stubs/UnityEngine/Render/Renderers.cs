// Stands in for UnityEngine.Renderer and its kinds (MeshRenderer, LineRenderer, TrailRenderer, SpriteRenderer,
// ParticleSystemRenderer, ParticleRenderer), MeshFilter, Mesh, TextMesh, Light and LensFlare. Nothing is drawn; they
// keep what is set. Renderer.bounds is worked out from the object's mesh or text, placed by its transform; a Mesh's
// bounds follow its vertices.
using System;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Enabled = true;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public ShadowCastingMode shadowCastingMode { get; set; } = ShadowCastingMode.On;
        public bool receiveShadows { get; set; } = true;

        // Nothing is culled or drawn, so an enabled renderer on an active object counts as seen.
        public bool isVisible { get { return m_Enabled && gameObject.activeInHierarchy; } }

        // No per-renderer copies are made: material and sharedMaterial are the first slot, materials are the slots.
        public Material sharedMaterial
        {
            get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
            }
        }

        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }

        public Material[] materials
        {
            get { return (Material[])m_Materials.Clone(); }
            set { m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }
        }

        // World bounds: the mesh's bounds on this object (or the text's size for a TextMesh) scaled and moved
        // by the transform; a renderer with neither is a point at its position.
        public Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                Vector3 center = Vector3.zero, size = Vector3.zero;
                var filter = GetComponent<MeshFilter>();
                var text = GetComponent<TextMesh>();
                if (filter != null && filter.sharedMesh != null)
                {
                    Bounds local = filter.sharedMesh.bounds;
                    center = local.center;
                    size = local.size;
                }
                else if (text != null)
                {
                    size = text.EstimateSize();
                }
                return new Bounds(t.TransformPoint(center),
                    new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
            }
        }
    }

    public class MeshRenderer : Renderer { }
    public class TrailRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }
    public class ParticleRenderer : Renderer { }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[0];

        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public void SetVertexCount(int count) { Array.Resize(ref m_Positions, Math.Max(0, count)); }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }

        public void SetPosition(int index, Vector3 position)
        {
            if (index >= 0 && index < m_Positions.Length) m_Positions[index] = position;
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;

        public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }

        // Unity gives this object its own copy of a shared mesh the first time; here the mesh is not shared
        // with anything else, so the same one is answered.
        public Mesh mesh { get { return m_Mesh; } set { m_Mesh = value; } }
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        int[] m_Triangles = new int[0];
        Vector2[] m_Uv = new Vector2[0];
        Vector2[] m_Uv2 = new Vector2[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Color[] m_Colors = new Color[0];
        Bounds m_Bounds;

        // As in Unity, the arrays come and go as copies.
        public Vector3[] vertices
        {
            get { return (Vector3[])m_Vertices.Clone(); }
            set { m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; RecalculateBounds(); }
        }

        public int[] triangles
        {
            get { return (int[])m_Triangles.Clone(); }
            set { m_Triangles = Copy(value); }
        }

        public Vector2[] uv { get { return (Vector2[])m_Uv.Clone(); } set { m_Uv = Copy(value); } }
        public Vector2[] uv2 { get { return (Vector2[])m_Uv2.Clone(); } set { m_Uv2 = Copy(value); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = Copy(value); } }
        public Vector4[] tangents { get { return (Vector4[])m_Tangents.Clone(); } set { m_Tangents = Copy(value); } }
        public Color[] colors { get { return (Color[])m_Colors.Clone(); } set { m_Colors = Copy(value); } }

        public Bounds bounds { get { return m_Bounds; } set { m_Bounds = value; } }

        void RecalculateBounds()
        {
            if (m_Vertices.Length == 0) { m_Bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = new Vector3(Math.Min(min.x, v.x), Math.Min(min.y, v.y), Math.Min(min.z, v.z));
                max = new Vector3(Math.Max(max.x, v.x), Math.Max(max.y, v.y), Math.Max(max.z, v.z));
            }
            m_Bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        static T[] Copy<T>(T[] value) { return value != null ? (T[])value.Clone() : new T[0]; }
    }

    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Font font { get; set; }
        public int fontSize { get; set; }
        public float characterSize { get; set; } = 1f;
        public Color color { get; set; } = Color.white;
        public TextAlignment alignment { get; set; } = TextAlignment.Left;

        // No glyphs: each character is taken as half the font size wide and a line as the font size high,
        // in units of a tenth of the character size (font size 0 means the font's own size, taken as 16).
        internal Vector3 EstimateSize()
        {
            if (string.IsNullOrEmpty(text)) return Vector3.zero;
            string[] lines = text.Split('\n');
            int longest = 0;
            foreach (string l in lines) if (l.Length > longest) longest = l.Length;
            float em = (fontSize > 0 ? fontSize : 16) * characterSize * 0.1f;
            return new Vector3(longest * em * 0.5f, lines.Length * em, 0f);
        }
    }

    public sealed class Light : Behaviour { }
    public sealed class LensFlare : Behaviour { }
}

namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off, On, TwoSided, ShadowsOnly }
}
