// Stand-in for the Unity engine: TextMeshPro text (TMP_Text, TextMeshProUGUI on a canvas, TextMeshPro in the
// world), FontStyles and TMP_FontAsset. Nothing is drawn; sizes are approximations from the character
// count and the font size.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    [Flags]
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32, Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512 }

    /// <summary>A font asset: blank, a placeholder for the art.</summary>
    public class TMP_FontAsset : ScriptableObject
    {
        internal TMP_FontAsset() { }
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = "";
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] float m_fontSize = 36f;
        [SerializeField] FontStyles m_fontStyle;
        [SerializeField] bool m_enableWordWrapping = true, m_isRichText = true;
        [SerializeField] Color32 m_outlineColor = new Color32(0, 0, 0, 255);
        [SerializeField] float m_outlineWidth;
        [SerializeField] Vector4 m_margin;
        [SerializeField] int m_maxVisibleCharacters = 99999;

        public virtual string text { get => m_text; set => m_text = value; }
        public TMP_FontAsset font { get => m_fontAsset; set => m_fontAsset = value; }
        public float fontSize { get => m_fontSize; set => m_fontSize = value; }
        public FontStyles fontStyle { get => m_fontStyle; set => m_fontStyle = value; }
        public bool enableWordWrapping { get => m_enableWordWrapping; set => m_enableWordWrapping = value; }
        public bool richText { get => m_isRichText; set => m_isRichText = value; }
        public Color32 outlineColor { get => m_outlineColor; set => m_outlineColor = value; }
        public float outlineWidth { get => m_outlineWidth; set => m_outlineWidth = value; }
        public Vector4 margin { get => m_margin; set => m_margin = value; }
        public int maxVisibleCharacters { get => m_maxVisibleCharacters; set => m_maxVisibleCharacters = value; }
        public float alpha { get => color.a; set { var c = color; c.a = value; color = c; } }

        public void SetText(string sourceText) => text = sourceText;
        public void SetText(string sourceText, bool syncTextInputBox) => text = sourceText;
        /// <summary>
        /// Empty in this stub. TextMeshPro rebuilds the text mesh and its text info here.
        /// </summary>
        public virtual void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) { }

        /// <summary>The text as shown: rich-text tags removed, cut at maxVisibleCharacters.</summary>
        internal string ShownText
        {
            get
            {
                var s = m_isRichText ? TextMetrics.StripTags(m_text) : m_text ?? "";
                return m_maxVisibleCharacters >= 0 && s.Length > m_maxVisibleCharacters ? s.Substring(0, m_maxVisibleCharacters) : s;
            }
        }
        float AreaWidth => rectTransform != null ? rectTransform.rect.width - m_margin.x - m_margin.z : 0;
        Vector2 Measure(string s, float width) => TextMetrics.Measure(s, m_fontSize, m_isRichText, m_enableWordWrapping ? width : 0);

        public float preferredWidth => Measure(m_text, 0).x;
        public float preferredHeight => Measure(m_text, AreaWidth).y;
        public Vector2 GetPreferredValues() => new Vector2(preferredWidth, preferredHeight);
        public Vector2 GetPreferredValues(float width, float height) => new Vector2(Measure(m_text, 0).x, Measure(m_text, width).y);
        public Vector2 GetPreferredValues(string text) => new Vector2(Measure(text, 0).x, Measure(text, AreaWidth).y);
        public Vector2 GetPreferredValues(string text, float width, float height) => new Vector2(Measure(text, 0).x, Measure(text, width).y);
        public Vector2 GetRenderedValues() => new Vector2(renderedWidth, renderedHeight);
        public float renderedWidth { get { var s = Measure(ShownText, AreaWidth); return s.x; } }
        public float renderedHeight => Measure(ShownText, AreaWidth).y;
        public bool isTextOverflowing => rectTransform != null && renderedHeight > rectTransform.rect.height;
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>TextMeshPro in the world (rendered by its own mesh rather than a canvas).</summary>
    public class TextMeshPro : TMP_Text
    {
        public int sortingOrder { get; set; }
        public int sortingLayerID { get; set; }
    }
}
