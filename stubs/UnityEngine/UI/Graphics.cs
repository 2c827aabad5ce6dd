// Stand-in for the Unity engine: UI graphics (Graphic, Image, RawImage, Text), mesh effects (Shadow,
// Outline), CanvasScaler and GraphicRaycaster. Nothing is drawn; each holds its state. Text sizes are
// approximations from the character count and the font size.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;
        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        public static Material defaultGraphicMaterial => s_DefaultUI ?? (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });
        public virtual Color color { get => m_Color; set => m_Color = value; }
        public virtual bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }
        public virtual Material defaultMaterial => defaultGraphicMaterial;
        public virtual Material material { get => m_Material != null ? m_Material : defaultMaterial; set => m_Material = value; }
        public virtual Material materialForRendering => material;
        public virtual Texture mainTexture => null;
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas
        {
            get
            {
                for (var t = transform; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null && c.isActiveAndEnabled) return c; }
                return null;
            }
        }
        public CanvasRenderer canvasRenderer { get { var r = GetComponent<CanvasRenderer>(); return r != null ? r : gameObject.AddComponent<CanvasRenderer>(); } }
        /// <summary>
        /// Always -1 in this stub, where Unity gives the canvas renderer's absolute depth once the
        /// graphic has been drawn.
        /// </summary>
        public int depth => -1;
        /// <summary>The frame the graphic was last enabled in: its canvas draws it at that frame's end, and until
        /// then the input module's raycast passes it by, as Unity's skips a graphic its canvas has not drawn.</summary>
        [NonSerialized] internal int enabledFrame = -1;
        internal override void EngineEnable() => enabledFrame = Time.frameCount;

        /// <summary>
        /// These do nothing here, where Unity queues the graphic for a layout, vertex or material
        /// rebuild.
        /// </summary>
        public virtual void SetAllDirty() { }
        public virtual void SetLayoutDirty() { }
        public virtual void SetVerticesDirty() { }
        public virtual void SetMaterialDirty() { }
        public virtual void SetNativeSize() { }
        public virtual void Rebuild(int update) { }
        /// <summary>
        /// The rect is given unsnapped here, unlike Unity, which snaps it to pixels on a
        /// pixel-perfect screen-space canvas.
        /// </summary>
        public Rect GetPixelAdjustedRect() => rectTransform.rect;
        /// <summary>
        /// The point and camera are ignored here and only the active state counts. Unity also asks
        /// raycast filters such as masks, and an image's alpha threshold.
        /// </summary>
        public virtual bool Raycast(Vector2 sp, Camera eventCamera) => isActiveAndEnabled;

        /// <summary>Tints the canvas renderer (not color), at once: nothing is drawn, so there is nothing to fade.</summary>
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) => CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var cr = canvasRenderer; var c = cr.GetColor();
            if (useRGB) { c.r = targetColor.r; c.g = targetColor.g; c.b = targetColor.b; }
            if (useAlpha) c.a = targetColor.a;
            cr.SetColor(c);
        }
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => CrossFadeColor(new Color(1, 1, 1, alpha), duration, ignoreTimeScale, true, false);
    }

    public abstract class MaskableGraphic : Graphic
    {
        [SerializeField] bool m_Maskable = true;
        public bool maskable { get => m_Maskable; set => m_Maskable = value; }
        public virtual void RecalculateMasking() { }
        public virtual void RecalculateClipping() { }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public enum OriginHorizontal { Left, Right }
        public enum OriginVertical { Bottom, Top }
        public enum Origin360 { Bottom, Right, Top, Left }

        [SerializeField] Sprite m_Sprite;
        [NonSerialized] Sprite m_OverrideSprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] bool m_PreserveAspect, m_FillCenter = true, m_FillClockwise = true, m_UseSpriteMesh;
        [SerializeField] FillMethod m_FillMethod = FillMethod.Radial360;
        [SerializeField] float m_FillAmount = 1f;
        [SerializeField] int m_FillOrigin;
        [SerializeField] float m_PixelsPerUnitMultiplier = 1f;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Sprite overrideSprite { get => activeSprite; set => m_OverrideSprite = value; }
        Sprite activeSprite => m_OverrideSprite != null ? m_OverrideSprite : m_Sprite;
        public Type type { get => m_Type; set => m_Type = value; }
        public bool preserveAspect { get => m_PreserveAspect; set => m_PreserveAspect = value; }
        public bool fillCenter { get => m_FillCenter; set => m_FillCenter = value; }
        public FillMethod fillMethod { get => m_FillMethod; set => m_FillMethod = value; }
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
        public bool fillClockwise { get => m_FillClockwise; set => m_FillClockwise = value; }
        public int fillOrigin { get => m_FillOrigin; set => m_FillOrigin = value; }
        public bool useSpriteMesh { get => m_UseSpriteMesh; set => m_UseSpriteMesh = value; }
        public float pixelsPerUnitMultiplier { get => m_PixelsPerUnitMultiplier; set => m_PixelsPerUnitMultiplier = value; }
        public float alphaHitTestMinimumThreshold { get; set; }
        /// <summary>
        /// Always false in this stub, where Unity reports true for a sprite with a nonzero border.
        /// </summary>
        public bool hasBorder => false;
        public override Texture mainTexture => activeSprite != null ? activeSprite.texture : null;
        public override void SetNativeSize()
        {
            var s = activeSprite;
            if (s == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0, 0, 1, 1);
        public Texture texture { get => m_Texture; set => m_Texture = value; }
        public Rect uvRect { get => m_UVRect; set => m_UVRect = value; }
        public override Texture mainTexture => m_Texture;
        public override void SetNativeSize()
        {
            if (m_Texture == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
        }
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] FontStyle m_FontStyle;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true, m_BestFit, m_AlignByGeometry;
        [SerializeField] int m_MinSize = 10, m_MaxSize = 40;
        [SerializeField] float m_LineSpacing = 1f;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow;
        [SerializeField] VerticalWrapMode m_VerticalOverflow;

        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
        public Font font { get => m_Font; set => m_Font = value; }
        public int fontSize { get => m_FontSize; set => m_FontSize = value; }
        public FontStyle fontStyle { get => m_FontStyle; set => m_FontStyle = value; }
        public TextAnchor alignment { get => m_Alignment; set => m_Alignment = value; }
        public bool supportRichText { get => m_RichText; set => m_RichText = value; }
        public bool resizeTextForBestFit { get => m_BestFit; set => m_BestFit = value; }
        public int resizeTextMinSize { get => m_MinSize; set => m_MinSize = value; }
        public int resizeTextMaxSize { get => m_MaxSize; set => m_MaxSize = value; }
        public bool alignByGeometry { get => m_AlignByGeometry; set => m_AlignByGeometry = value; }
        public float lineSpacing { get => m_LineSpacing; set => m_LineSpacing = value; }
        public HorizontalWrapMode horizontalOverflow { get => m_HorizontalOverflow; set => m_HorizontalOverflow = value; }
        public VerticalWrapMode verticalOverflow { get => m_VerticalOverflow; set => m_VerticalOverflow = value; }
        public float pixelsPerUnit => 1f;
        /// <summary>
        /// Null in this stub, where Unity gives the font's texture.
        /// </summary>
        public override Texture mainTexture => null;
        public virtual float preferredWidth => TextMetrics.Measure(m_Text, m_FontSize, m_RichText, 0, m_LineSpacing).x;
        public virtual float preferredHeight => TextMetrics.Measure(m_Text, m_FontSize, m_RichText, m_HorizontalOverflow == HorizontalWrapMode.Wrap ? rectTransform.rect.width : 0, m_LineSpacing).y;
    }

    /// <summary>Approximate text metrics: a character is half the font size wide, a line 1.2 font sizes high.</summary>
    internal static class TextMetrics
    {
        internal static string StripTags(string s)
        {
            if (string.IsNullOrEmpty(s) || s.IndexOf('<') < 0) return s ?? "";
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '<') { int end = s.IndexOf('>', i); if (end > i && end - i < 64 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/' || s[i + 1] == '#')) { i = end; continue; } }
                sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>Width and height of the text; wrapWidth above zero wraps lines at word ends.</summary>
        internal static Vector2 Measure(string text, float fontSize, bool rich, float wrapWidth, float lineSpacing = 1f)
        {
            text = rich ? StripTags(text) : text ?? "";
            if (text.Length == 0) return Vector2.zero;
            float cw = fontSize * 0.5f, lh = fontSize * 1.2f * lineSpacing;
            int lines = 0; float width = 0;
            foreach (var raw in text.Replace("\r", "").Split('\n'))
            {
                float w = raw.Length * cw;
                if (wrapWidth > 0 && w > wrapWidth)
                {
                    int perLine = Math.Max(1, (int)(wrapWidth / cw)), n = 0, len = 0;
                    foreach (var word in raw.Split(' '))
                    {
                        int wl = word.Length;
                        if (len > 0 && len + 1 + wl <= perLine) { len += 1 + wl; continue; }
                        if (len > 0) n++;
                        while (wl > perLine) { n++; wl -= perLine; }
                        len = wl;
                    }
                    lines += n + 1; width = Math.Max(width, Math.Min(w, perLine * cw));
                }
                else { lines++; width = Math.Max(width, w); }
            }
            return new Vector2(width, lines * lh);
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        protected Graphic graphic => GetComponent<Graphic>();
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField] Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField] Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField] bool m_UseGraphicAlpha = true;
        public Color effectColor { get => m_EffectColor; set => m_EffectColor = value; }
        public Vector2 effectDistance { get => m_EffectDistance; set => m_EffectDistance = value; }
        public bool useGraphicAlpha { get => m_UseGraphicAlpha; set => m_UseGraphicAlpha = value; }
    }

    public class Outline : Shadow { }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }

        [SerializeField] ScaleMode m_UiScaleMode;
        [SerializeField] float m_ScaleFactor = 1f, m_ReferencePixelsPerUnit = 100f, m_MatchWidthOrHeight;
        [SerializeField] Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [SerializeField] ScreenMatchMode m_ScreenMatchMode;

        public ScaleMode uiScaleMode { get => m_UiScaleMode; set { m_UiScaleMode = value; Apply(); } }
        public float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = Math.Max(0.01f, value); Apply(); } }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
        public Vector2 referenceResolution { get => m_ReferenceResolution; set { m_ReferenceResolution = value; Apply(); } }
        public ScreenMatchMode screenMatchMode { get => m_ScreenMatchMode; set { m_ScreenMatchMode = value; Apply(); } }
        public float matchWidthOrHeight { get => m_MatchWidthOrHeight; set { m_MatchWidthOrHeight = value; Apply(); } }

        internal override void EngineEnable() => Apply();
        internal override void EngineDisable() => Apply();
        void Apply() { var c = GetComponent<Canvas>(); if (c != null) c.UpdateRootRect(); }

        internal float ComputeScaleFactor()
        {
            // ConstantPhysicalSize falls back to the fixed scale factor here, where Unity derives
            // the scale from the screen's DPI.
            if (m_UiScaleMode != ScaleMode.ScaleWithScreenSize) return m_ScaleFactor;
            float w = Screen.width, h = Screen.height, rw = m_ReferenceResolution.x, rh = m_ReferenceResolution.y;
            if (rw <= 0 || rh <= 0) return 1f;
            switch (m_ScreenMatchMode)
            {
                case ScreenMatchMode.Expand: return Math.Min(w / rw, h / rh);
                case ScreenMatchMode.Shrink: return Math.Max(w / rw, h / rh);
                default:
                    double lw = Math.Log(w / rw, 2), lh = Math.Log(h / rh, 2);
                    return (float)Math.Pow(2, lw + (lh - lw) * m_MatchWidthOrHeight);
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics = true;
        public BlockingObjects blockingObjects;
        public override Camera eventCamera { get { var c = GetComponent<Canvas>(); return c != null ? c.EventCamera : null; } }
        public override int sortOrderPriority { get { var c = GetComponent<Canvas>(); return c != null && c.renderMode == RenderMode.ScreenSpaceOverlay ? c.sortingOrder : base.sortOrderPriority; } }
        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (var r in UIInput.Raycast(eventData.position)) if (r.module == this) resultAppendList.Add(r);
        }
    }
}
