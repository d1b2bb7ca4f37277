// Stand-in for the Unity engine: meshes, materials, textures, renderers and immediate GUI. Nothing
// is drawn; what the last frame drew is kept for the host to show.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public int[] triangles = new int[0];
        public Vector2[] uv = new Vector2[0];
        public Color[] colors = new Color[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            triangles = new int[0];
            uv = new Vector2[0];
            colors = new Color[0];
        }

        /// <summary>
        /// Does nothing, unlike Unity, which computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }

        public void RecalculateBounds() { }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Texture> s_GlobalTextures = new Dictionary<string, Texture>();

        /// <summary>
        /// Returns a new shader with the given name for any name. Unity returns null for a shader
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
        public static void SetGlobalTexture(string name, Texture value) { s_GlobalTextures[name] = value; }
        public static Texture GetGlobalTexture(string name) { return s_GlobalTextures.TryGetValue(name, out Texture t) ? t : null; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            foreach (KeyValuePair<string, float> pair in source.m_Floats) m_Floats[pair.Key] = pair.Value;
        }

        public void SetFloat(string name, float value) { m_Floats[name] = value; }
    }

    public enum TextureFormat { RGBA32 = 4, R8 = 63 }
    public enum FilterMode { Point, Bilinear }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width, m_Height;
        public FilterMode filterMode = FilterMode.Bilinear;
    }

    public class Texture2D : Texture
    {
        [SerializeField] Color[] m_Pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format, mip chain and linear arguments are ignored, and pixels are always held as
        /// Color values.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false)
        {
            m_Width = width;
            m_Height = height;
            m_Pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { m_Pixels[y * m_Width + x] = color; }
        public Color GetPixel(int x, int y) { return m_Pixels[y * m_Width + x]; }
        public void Apply() { }
    }

    public class Renderer : Component
    {
        [SerializeField] Material[] m_Materials = new Material[0];
        bool m_Instanced;

        /// <summary>The world box of a unit cube centred on the transform, as a default cube shows.</summary>
        public Bounds bounds
        {
            get
            {
                Matrix4x4 m = transform.localToWorldMatrix;
                var b = new Bounds(m.MultiplyPoint3x4(new Vector3(-0.5f, -0.5f, -0.5f)), Vector3.zero);
                for (int i = 1; i < 8; i++) b.Encapsulate(m.MultiplyPoint3x4(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f)));
                return b;
            }
        }

        public Material[] sharedMaterials { get { return (Material[])m_Materials.Clone(); } set { m_Materials = (Material[])value.Clone(); } }
        public Material sharedMaterial { get { return m_Materials.Length > 0 ? m_Materials[0] : null; } set { m_Materials = new[] { value }; } }

        /// <summary>The renderer's own copies, made on first access as Unity does.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    // The copies keep the source's name, while Unity's instanced materials get "
                    // (Instance)" appended to theirs.
                    for (int i = 0; i < m_Materials.Length; i++) m_Materials[i] = new Material(m_Materials[i]);
                    m_Instanced = true;
                }
                return sharedMaterials;
            }
            set { sharedMaterials = value; m_Instanced = true; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// mesh and sharedMesh share one field. Unity's mesh getter copies a shared mesh into the
        /// filter on first access.
        /// </summary>
        public Mesh sharedMesh { get { return mesh; } set { mesh = value; } }
    }

    public static class Graphics
    {
        /// <summary>Host: the meshes drawn in the last frame.</summary>
        public static readonly List<(Mesh mesh, Vector3 position, Quaternion rotation, Material material)> drawn = new List<(Mesh, Vector3, Quaternion, Material)>();

        public static void DrawMesh(Mesh mesh, Vector3 position, Quaternion rotation, Material material, int layer)
        {
            drawn.Add((mesh, position, rotation, material));
        }
    }

    public enum TextAnchor { MiddleCenter = 4 }
    public enum FontStyle { Bold = 1 }

    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public FontStyle fontStyle;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            alignment = other.alignment;
            fontSize = other.fontSize;
            fontStyle = other.fontStyle;
        }
    }

    public class GUISkin : ScriptableObject
    {
        /// <summary>
        /// Gives a fresh default style for any name, so changes made to it are lost. Unity returns
        /// the skin's own named style.
        /// </summary>
        public GUIStyle GetStyle(string styleName) { return new GUIStyle(); }
    }

    /// <summary>IMGUI: labels and textures are recorded, with their rects in GUI space (origin top left).</summary>
    public static class GUI
    {
        static GUISkin s_Skin;

        /// <summary>Host: what OnGUI drew in the last frame.</summary>
        public static readonly List<(Rect rect, string text)> drawnLabels = new List<(Rect, string)>();
        public static readonly List<(Rect rect, Texture texture)> drawnTextures = new List<(Rect, Texture)>();

        public static GUISkin skin { get { return s_Skin ? s_Skin : (s_Skin = ScriptableObject.CreateInstance<GUISkin>()); } }

        public static void Label(Rect position, GUIContent content, GUIStyle style) { drawnLabels.Add((position, content.text)); }
        public static void DrawTexture(Rect position, Texture image) { drawnTextures.Add((position, image)); }
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode = RenderMode.ScreenSpaceOverlay;
        public Camera worldCamera;
        public float planeDistance = 100f;
    }
}
