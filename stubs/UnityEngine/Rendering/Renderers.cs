// Stand-in for the Unity engine: renderers (mesh, sprite, line, text mesh) and the visibility messages.
// Nothing is drawn: each renderer holds its state; every frame it is visible when a camera sees its bounds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] internal Material[] m_Materials = new Material[0];
        [SerializeField] int m_SortingOrder;
        [SerializeField] string m_SortingLayerName = "Default";
        [SerializeField] int m_SortingLayerID;
        [SerializeField] bool m_ReceiveShadows = true;
        /// <summary>Materials this renderer copied for itself (what .material hands out).</summary>
        [NonSerialized] readonly List<Material> instances = new List<Material>();
        [NonSerialized] internal bool visible;

        static Material defaultMaterial, spriteMaterial;
        internal static Material DefaultMaterial => defaultMaterial ?? (defaultMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" });
        static Material SpriteMaterial => spriteMaterial ?? (spriteMaterial = new Material(Shader.Find("Sprites/Default")) { name = "Sprites-Default" });
        internal static void ResetDefaults() { defaultMaterial = null; spriteMaterial = null; }

        internal override void OnAttached() { if (m_Materials.Length == 0) m_Materials = new[] { this is SpriteRenderer ? SpriteMaterial : DefaultMaterial }; }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>Seen by some camera in the last frame (see Engine.StepRendering).</summary>
        public bool isVisible => visible;
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        /// <summary>
        /// Unity looks the ID up among the project's sorting layers; this stub derives it from the
        /// name's hash code, so any name is accepted and gets an ID.
        /// </summary>
        public string sortingLayerName { get => m_SortingLayerName; set { m_SortingLayerName = value ?? "Default"; m_SortingLayerID = m_SortingLayerName == "Default" ? 0 : m_SortingLayerName.GetHashCode(); } }
        public int sortingLayerID { get => m_SortingLayerID; set { m_SortingLayerID = value; if (value == 0) m_SortingLayerName = "Default"; } }
        public bool receiveShadows { get => m_ReceiveShadows; set => m_ReceiveShadows = value; }

        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set { if (m_Materials.Length == 0) m_Materials = new Material[1]; m_Materials[0] = value; }
        }
        public Material[] sharedMaterials { get => (Material[])m_Materials.Clone(); set => m_Materials = value != null ? (Material[])value.Clone() : new Material[0]; }

        Material Instance(int i)
        {
            var m = m_Materials[i];
            if (m == null || instances.Contains(m)) return m;
            var copy = new Material(m) { name = m.name + " (Instance)" };
            instances.Add(copy);
            return m_Materials[i] = copy;
        }
        /// <summary>This renderer's own copy of its first material, made on first use as Unity does.</summary>
        public Material material { get => m_Materials.Length > 0 ? Instance(0) : null; set => sharedMaterial = value; }
        public Material[] materials
        {
            get { var a = new Material[m_Materials.Length]; for (int i = 0; i < a.Length; i++) a[i] = Instance(i); return a; }
            set => sharedMaterials = value;
        }
        /// <summary>
        /// Unity refreshes the renderer's global illumination data here; this stub does nothing.
        /// </summary>
        public void UpdateGIMaterials() { }

        /// <summary>World-space box around what the renderer shows.</summary>
        public Bounds bounds => transform.TransformBounds(LocalBounds());
        /// <summary>The shown shape's box in the object's own space.</summary>
        internal virtual Bounds LocalBounds() => new Bounds(Vector3.zero, Vector3.one);
        /// <summary>False when the renderer has nothing to show (a sprite renderer without a sprite).</summary>
        internal virtual bool HasContent => true;

        /// <summary>True when one of the (enabled) cameras sees the centre or a corner of the bounds.</summary>
        internal bool SeenBy(Camera[] cameras)
        {
            if (!m_Enabled || !HasContent || !gameObject.activeInHierarchy) return false;
            var b = bounds;
            foreach (var cam in cameras)
            {
                if ((cam.cullingMask & (1 << gameObject.layer)) == 0) continue;
                // Unity tests the whole bounds against the camera frustum; this stub tests only
                // the centre and the eight corners, so a box that spans the view with none of
                // those points seen counts as unseen.
                if (cam.Sees(b.center)) return true;
                for (int i = 0; i < 8; i++)
                    if (cam.Sees(b.Corner(i))) return true;
            }
            return false;
        }
    }

    public class MeshRenderer : Renderer
    {
        internal override Bounds LocalBounds()
        {
            var mf = GetComponent<MeshFilter>();
            return mf != null && mf.sharedMesh != null ? mf.sharedMesh.bounds : base.LocalBounds();
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        [SerializeField] Mesh m_Mesh;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        internal override Bounds LocalBounds() => m_Mesh != null ? m_Mesh.bounds : base.LocalBounds();
    }

    public sealed class MeshFilter : Component
    {
        [SerializeField] Mesh m_Mesh;
        [NonSerialized] Mesh instance;
        public Mesh sharedMesh { get => m_Mesh; set => m_Mesh = value; }
        /// <summary>This filter's own copy of its mesh, made on first use as Unity does.</summary>
        public Mesh mesh
        {
            get
            {
                if (m_Mesh == null) m_Mesh = new Mesh();
                if (m_Mesh != instance) { var n = m_Mesh.name; m_Mesh = instance = Object.Instantiate(m_Mesh); m_Mesh.name = n + " Instance"; }
                return m_Mesh;
            }
            set { m_Mesh = value; instance = value; }
        }
    }

    public enum SpriteDrawMode { Simple, Sliced, Tiled }

    public sealed class SpriteRenderer : Renderer
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_FlipX, m_FlipY;
        [SerializeField] SpriteDrawMode m_DrawMode;
        [SerializeField] Vector2 m_Size = Vector2.one;

        public Sprite sprite
        {
            get => m_Sprite;
            set { m_Sprite = value; if (value != null && m_DrawMode == SpriteDrawMode.Simple) m_Size = value.bounds.size; }
        }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
        public bool flipY { get => m_FlipY; set => m_FlipY = value; }
        public SpriteDrawMode drawMode { get => m_DrawMode; set => m_DrawMode = value; }
        /// <summary>The drawn size in local units when the draw mode is Sliced or Tiled.</summary>
        public Vector2 size { get => m_Size; set => m_Size = value; }

        internal override bool HasContent => m_Sprite != null;
        internal override Bounds LocalBounds()
        {
            if (m_Sprite == null) return new Bounds(Vector3.zero, Vector3.zero);
            if (m_DrawMode != SpriteDrawMode.Simple) return new Bounds(Vector3.zero, new Vector3(m_Size.x, m_Size.y, 0));
            var b = m_Sprite.bounds;
            var c = b.center;
            return new Bounds(new Vector3(m_FlipX ? -c.x : c.x, m_FlipY ? -c.y : c.y, c.z), b.size);
        }
    }

    public sealed class LineRenderer : Renderer
    {
        [SerializeField] Vector3[] m_Positions = { Vector3.zero, new Vector3(0, 0, 1) };
        [SerializeField] bool m_UseWorldSpace = true, m_Loop;
        [SerializeField] float m_StartWidth = 1, m_EndWidth = 1, m_WidthMultiplier = 1;
        [SerializeField] Color m_StartColor = Color.white, m_EndColor = Color.white;

        public int positionCount
        {
            get => m_Positions.Length;
            set { var p = new Vector3[Math.Max(0, value)]; Array.Copy(m_Positions, p, Math.Min(p.Length, m_Positions.Length)); m_Positions = p; }
        }
        public void SetPosition(int index, Vector3 position) => m_Positions[index] = position;
        public Vector3 GetPosition(int index) => m_Positions[index];
        public void SetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(positions, m_Positions, n); }
        public int GetPositions(Vector3[] positions) { int n = Math.Min(positions.Length, m_Positions.Length); Array.Copy(m_Positions, positions, n); return n; }
        public bool useWorldSpace { get => m_UseWorldSpace; set => m_UseWorldSpace = value; }
        public bool loop { get => m_Loop; set => m_Loop = value; }
        public float startWidth { get => m_StartWidth; set => m_StartWidth = value; }
        public float endWidth { get => m_EndWidth; set => m_EndWidth = value; }
        public float widthMultiplier { get => m_WidthMultiplier; set => m_WidthMultiplier = value; }
        public Color startColor { get => m_StartColor; set => m_StartColor = value; }
        public Color endColor { get => m_EndColor; set => m_EndColor = value; }

        internal override bool HasContent => m_Positions.Length > 1;
        internal override Bounds LocalBounds()
        {
            if (m_Positions.Length == 0) return new Bounds(Vector3.zero, Vector3.zero);
            var b = new Bounds(ToLocal(m_Positions[0]), Vector3.zero);
            foreach (var p in m_Positions) b.Encapsulate(ToLocal(p));
            return b;
        }
        Vector3 ToLocal(Vector3 p) => m_UseWorldSpace ? transform.InverseTransformPoint(p) : p;
    }

    public enum TextAlignment { Left, Center, Right }

    /// <summary>3D text. Its MeshRenderer decides its visibility.</summary>
    [RequireComponent(typeof(MeshRenderer))]
    public sealed class TextMesh : Component
    {
        [SerializeField] string m_Text = "Hello World";
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] int m_FontSize;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] float m_CharacterSize = 1, m_LineSpacing = 1;
        [SerializeField] TextAlignment m_Alignment;
        [SerializeField] Font m_Font;
        [SerializeField] bool m_RichText = true;

        public string text { get => m_Text; set => m_Text = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public float characterSize { get => m_CharacterSize; set => m_CharacterSize = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public TextAlignment alignment { get => m_Alignment; set => m_Alignment = value; }
        public Font font { get => m_Font; set => m_Font = value; }
        public bool richText { get => m_RichText; set => m_RichText = value; }
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        /// <summary>After LateUpdate: each renderer's visibility by the enabled cameras; a change sends
        /// OnBecameVisible or OnBecameInvisible to the renderer's object. A renderer starts invisible.</summary>
        static partial void StepRendering()
        {
            var cameras = Camera.allCameras;
            foreach (Renderer r in FindObjects(typeof(Renderer), true))
            {
                if (r.destroyed) continue;
                bool now = r.SeenBy(cameras);
                if (now == r.visible) continue;
                r.visible = now;
                SendEvent(r.gameObject, now ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        static partial void ResetRendering()
        {
            Renderer.ResetDefaults();
            GameObject.ResetPrimitiveMeshes();
        }
    }
}
