// Stand-in for the Unity engine: art assets (textures, sprites, materials, shaders, fonts, meshes).
// Nothing is drawn: each holds its state; a blank one stands in for missing art.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum FilterMode { Point, Bilinear, Trilinear }
    public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }
    public enum SpriteMeshType { FullRect, Tight }

    public class Texture : Object
    {
        [SerializeField] internal int m_width = 64, m_height = 64;
        public virtual int width { get => m_width; set => m_width = value; }
        public virtual int height { get => m_height; set => m_height = value; }
        public FilterMode filterMode { get; set; } = FilterMode.Bilinear;
        public TextureWrapMode wrapMode { get; set; }
        public int anisoLevel { get; set; }
    }

    public class Texture2D : Texture
    {
        [NonSerialized] Color[] pixels;
        public TextureFormat format { get; private set; } = TextureFormat.RGBA32;
        internal Texture2D() { }
        public Texture2D(int width, int height) { m_width = width; m_height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { this.format = format; }
        /// <summary>
        /// Each call makes a new 4x4 texture whose pixels read as Color.clear, unlike Unity's
        /// shared white or black texture.
        /// </summary>
        public static Texture2D whiteTexture => new Texture2D(4, 4);
        public static Texture2D blackTexture => new Texture2D(4, 4);
        Color[] Pixels => pixels ?? (pixels = new Color[Math.Max(0, m_width * m_height)]);
        public Color GetPixel(int x, int y) => x >= 0 && y >= 0 && x < m_width && y < m_height ? Pixels[y * m_width + x] : Color.clear;
        public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < m_width && y < m_height) Pixels[y * m_width + x] = c; }
        public Color[] GetPixels() => (Color[])Pixels.Clone();
        public void SetPixels(Color[] c) { pixels = (Color[])c.Clone(); }
        public void Apply() { }
        public void Apply(bool updateMipmaps, bool makeNoLongerReadable = false) { }
        /// <summary>Reads the screen: nothing is drawn, so the pixels are blank.</summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps) { }
        public bool Resize(int w, int h) { m_width = w; m_height = h; pixels = null; return true; }
        /// <summary>
        /// This gives no bytes, where Unity returns the encoded PNG.
        /// </summary>
        public byte[] EncodeToPNG() => new byte[0];
        /// <summary>
        /// Nothing is decoded, so size and pixels stay as they were, whereas Unity replaces them
        /// with the image.
        /// </summary>
        public bool LoadImage(byte[] data) => data != null;
    }

    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
        public RenderTexture(int width, int height, int depth) { m_width = width; m_height = height; }
        public static RenderTexture active { get; set; }
        public bool Create() => true;
        public void Release() { }
    }

    public sealed class Sprite : Object
    {
        [SerializeField] Texture2D m_texture;
        [SerializeField] Rect m_rect;
        [SerializeField] Vector2 m_pivot;
        [SerializeField] float m_ppu = 100f;
        internal Sprite() { m_texture = new Texture2D(64, 64); m_rect = new Rect(0, 0, 64, 64); m_pivot = new Vector2(32, 32); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
            => new Sprite { m_texture = texture, m_rect = rect, m_pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), m_ppu = pixelsPerUnit, name = texture != null ? texture.name : "" };
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType) => Create(texture, rect, pivot, pixelsPerUnit);
        public Texture2D texture => m_texture;
        public Rect rect => m_rect;
        public Rect textureRect => m_rect;
        public Vector2 pivot => m_pivot;
        public float pixelsPerUnit => m_ppu;
        public Bounds bounds => new Bounds(new Vector3((m_rect.width / 2 - m_pivot.x) / m_ppu, (m_rect.height / 2 - m_pivot.y) / m_ppu, 0), new Vector3(m_rect.width / m_ppu, m_rect.height / m_ppu, 0));
        public Vector4 border => Vector4.zero;
    }

    public sealed class Shader : Object
    {
        internal Shader() { }
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        /// <summary>Any shader name gives a (blank) shader of that name.</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            if (!found.TryGetValue(name, out var s) || s == null) found[name] = s = new Shader { name = name };
            return s;
        }
        public static int PropertyToID(string name) => name.GetHashCode();
        public bool isSupported => true;
    }

    public class Material : Object
    {
        [SerializeField] Shader m_shader;
        [SerializeField] Dictionary<string, object> props = new Dictionary<string, object>();
        [NonSerialized] readonly HashSet<string> keywords = new HashSet<string>();
        internal Material() { m_shader = Shader.Find("Standard"); }
        public Material(Shader shader) { m_shader = shader; }
        public Material(Material source) { m_shader = source.m_shader; props = new Dictionary<string, object>(source.props); name = source.name; renderQueue = source.renderQueue; keywords.UnionWith(source.keywords); }
        public Shader shader { get => m_shader; set => m_shader = value; }
        public int renderQueue { get; set; } = 2000;
        T Get<T>(string n, T def) => props.TryGetValue(n, out var v) && v is T t ? t : def;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
        public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
        public Color GetColor(string n) => Get(n, Color.white);
        public void SetColor(string n, Color c) => props[n] = c;
        public float GetFloat(string n) => Get(n, 0f);
        public void SetFloat(string n, float f) => props[n] = f;
        public int GetInt(string n) => Get(n, 0);
        public void SetInt(string n, int v) => props[n] = v;
        public Vector4 GetVector(string n) => Get(n, Vector4.zero);
        public void SetVector(string n, Vector4 v) => props[n] = v;
        public Texture GetTexture(string n) => Get<Texture>(n, null);
        public void SetTexture(string n, Texture t) => props[n] = t;
        public Vector2 GetTextureOffset(string n) => Get(n + "_ST_offset", Vector2.zero);
        public void SetTextureOffset(string n, Vector2 v) => props[n + "_ST_offset"] = v;
        public Vector2 GetTextureScale(string n) => Get(n + "_ST_scale", Vector2.one);
        public void SetTextureScale(string n, Vector2 v) => props[n + "_ST_scale"] = v;
        /// <summary>
        /// This is true for any name, while Unity answers true only for properties the shader has.
        /// </summary>
        public bool HasProperty(string n) => true;
        public void EnableKeyword(string k) => keywords.Add(k);
        public void DisableKeyword(string k) => keywords.Remove(k);
        public bool IsKeywordEnabled(string k) => keywords.Contains(k);
        public void CopyPropertiesFromMaterial(Material m) { props = new Dictionary<string, object>(m.props); }
    }

    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public sealed class Font : Object
    {
        internal Font() { }
        public Font(string name) { this.name = name; }
        public int fontSize => 16;
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) => new Font(fontname);
    }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public int[] triangles { get; set; } = new int[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color[] colors { get; set; } = new Color[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Bounds bounds { get; set; } = new Bounds(Vector3.zero, Vector3.one);
        public int vertexCount => vertices.Length;
        public void Clear() { vertices = new Vector3[0]; triangles = new int[0]; uv = new Vector2[0]; colors = new Color[0]; }
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
            var b = new Bounds(vertices[0], Vector3.zero);
            foreach (var v in vertices) b.Encapsulate(v);
            bounds = b;
        }
        public void MarkDynamic() { }
        public void SetVertices(List<Vector3> v) => vertices = v.ToArray();
        public void SetTriangles(int[] t, int submesh) => triangles = t;
        public void SetUVs(int channel, List<Vector2> u) => uv = u.ToArray();
    }
}
