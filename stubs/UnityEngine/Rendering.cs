// Stand-in for Unity's rendering types: plain holders of their values; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_materials = { new Material() };
        [System.NonSerialized] bool m_ownMaterial;

        public bool enabled { get; set; } = true;
        public Transform probeAnchor { get; set; }
        public bool useLightProbes { get; set; }

        /// <summary>Copied for this renderer on first use, as Unity does; sharedMaterial is the asset itself.</summary>
        public Material material
        {
            get
            {
                // The copy keeps the source's name, while Unity's instance gets " (Instance)"
                // appended to it.
                if (!m_ownMaterial && m_materials.Length > 0 && m_materials[0] != null) m_materials[0] = new Material(m_materials[0]);
                m_ownMaterial = true;
                return m_materials.Length > 0 ? m_materials[0] : null;
            }
            set
            {
                m_materials = new[] { value };
                m_ownMaterial = false;
            }
        }

        public Material sharedMaterial
        {
            get { return m_materials.Length > 0 ? m_materials[0] : null; }
            set { material = value; }
        }

        public Material[] materials
        {
            // Returns a new array of the same Material objects; Unity's getter instead gives this
            // renderer its own copy of each material.
            get { return (Material[])m_materials.Clone(); }
            set { m_materials = (Material[])value.Clone(); }
        }

        /// <summary>A unit box at the object's position, scaled like it.</summary>
        public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public class LineRenderer : Renderer
    {
        /// <summary>A new line has two points at the origin, as in Unity.</summary>
        readonly List<Vector3> m_positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public Color startColor { get; private set; }
        public Color endColor { get; private set; }
        public float startWidth { get; private set; }
        public float endWidth { get; private set; }
        public int positionCount { get { return m_positions.Count; } }

        public void SetVertexCount(int count)
        {
            while (m_positions.Count < count) m_positions.Add(Vector3.zero);
            if (m_positions.Count > count) m_positions.RemoveRange(count, m_positions.Count - count);
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
        public Vector3 GetPosition(int index) { return m_positions[index]; }

        public void SetColors(Color start, Color end)
        {
            startColor = start;
            endColor = end;
        }

        public void SetWidth(float start, float end)
        {
            startWidth = start;
            endWidth = end;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        /// <summary>
        /// Unity has no parameterless Material constructor; there a material needs a Shader or a
        /// source Material.
        /// </summary>
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            mainTextureOffset = source.mainTextureOffset;
            renderQueue = source.renderQueue;
            m_properties = new Dictionary<string, object>(source.m_properties);
        }

        public Color color { get; set; } = Color.white;
        public Vector2 mainTextureOffset { get; set; }
        public int renderQueue { get; set; } = 2000;

        public void SetFloat(string property, float value) { m_properties[property] = value; }
        public float GetFloat(string property) { object v; return m_properties.TryGetValue(property, out v) ? (float)v : 0f; }
        public void SetTexture(string property, Texture texture) { m_properties[property] = texture; }
        public Texture GetTexture(string property) { object v; return m_properties.TryGetValue(property, out v) ? (Texture)v : null; }
    }

    public class Texture : Object
    {
        public int width { get; set; }
        public int height { get; set; }
    }

    public class Texture2D : Texture { }

    /// <summary>A sprite holds its texture; missing art is an empty sprite.</summary>
    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            // Pivot and pixelsPerUnit are dropped here, while Unity's sprite keeps both.
            return new Sprite { texture = texture, rect = rect };
        }
    }

    public class Font : Object { }

    public class Mesh : Object { }

    public class MeshFilter : Component { }

    public class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public Font font { get; set; }
        public float characterSize { get; set; } = 1f;
    }

    public class Light : Behaviour { }

    /// <summary>Editor drawing; does nothing here.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;

        public Bounds(Vector3 center, Vector3 size)
        {
            this.center = center;
            this.size = size;
        }

        public Vector3 extents { get { return size * 0.5f; } }
        public Vector3 min { get { return center - extents; } }
        public Vector3 max { get { return center + extents; } }

        public void Encapsulate(Bounds b)
        {
            Vector3 lo = Vector3.Min(min, b.min), hi = Vector3.Max(max, b.max);
            center = (lo + hi) * 0.5f;
            size = hi - lo;
        }

        public bool Contains(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
        }
    }
}
