// Stand-in for the Unity engine: the immediate-mode GUI (GUI, GUIStyle, GUISkin, GUIContent, Event,
// GUIUtility). Each frame OnGUI runs once for layout, once per mouse or keyboard event of the frame and
// once to repaint; controls react to those events as Unity's do. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }
    public enum FocusType { Keyboard = 1, Passive = 2 }
    public enum EventType
    {
        MouseDown = 0, MouseUp = 1, MouseMove = 2, MouseDrag = 3, KeyDown = 4, KeyUp = 5, ScrollWheel = 6, Repaint = 7, Layout = 8,
        DragUpdated = 9, DragPerform = 10, Ignore = 11, Used = 12, ValidateCommand = 13, ExecuteCommand = 14, DragExited = 15, ContextClick = 16,
    }

    public sealed class Event
    {
        public EventType type { get; set; }
        public EventType rawType { get; internal set; }
        /// <summary>GUI coordinates: pixels from the top-left of the screen.</summary>
        public Vector2 mousePosition { get; set; }
        public Vector2 delta { get; set; }
        public int button { get; set; }
        public int clickCount { get; set; }
        public KeyCode keyCode { get; set; }
        public char character { get; set; }
        public bool shift => Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        public bool control => Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl);
        public bool alt => Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt);
        public bool isMouse => type == EventType.MouseDown || type == EventType.MouseUp || type == EventType.MouseMove || type == EventType.MouseDrag || type == EventType.ContextClick;
        public bool isKey => type == EventType.KeyDown || type == EventType.KeyUp;
        public bool isScrollWheel => type == EventType.ScrollWheel;
        public static Event current { get; set; }
        public Event() { }
        public Event(Event other) { type = rawType = other.type; mousePosition = other.mousePosition; delta = other.delta; button = other.button; clickCount = other.clickCount; keyCode = other.keyCode; character = other.character; }
        public EventType GetTypeForControl(int controlID) => type;
        /// <summary>
        /// Use leaves Repaint and Layout events unchanged without any message in this stub, whereas
        /// Unity logs an error when Use is called during those passes.
        /// </summary>
        public void Use() { if (type != EventType.Repaint && type != EventType.Layout) type = EventType.Used; }
        public override string ToString() => "Event:" + type;
    }

    [Serializable]
    public sealed class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
        public GUIStyleState() { }
        internal GUIStyleState Copy() => new GUIStyleState { textColor = textColor, background = background };
    }

    [Serializable]
    public sealed class GUIContent
    {
        public string text = "", tooltip = "";
        public Texture image;
        /// <summary>
        /// Each read gives a new instance here, unlike Unity, where GUIContent.none is one shared
        /// instance.
        /// </summary>
        public static GUIContent none => new GUIContent("");
        public GUIContent() { }
        public GUIContent(string text) { this.text = text ?? ""; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) : this(text) { this.image = image; }
        public GUIContent(string text, string tooltip) : this(text) { this.tooltip = tooltip ?? ""; }
        public GUIContent(string text, Texture image, string tooltip) : this(text, tooltip) { this.image = image; }
        public GUIContent(GUIContent src) { text = src.text; image = src.image; tooltip = src.tooltip; }
    }

    [Serializable]
    public sealed class GUIStyle
    {
        public string name = "";
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState(), focused = new GUIStyleState();
        public GUIStyleState onNormal = new GUIStyleState(), onHover = new GUIStyleState(), onActive = new GUIStyleState(), onFocused = new GUIStyleState();
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool wordWrap, richText = true, stretchWidth = true, stretchHeight;
        public float fixedWidth, fixedHeight;
        public Vector2 contentOffset;

        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            name = other.name; font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
            wordWrap = other.wordWrap; richText = other.richText; stretchWidth = other.stretchWidth; stretchHeight = other.stretchHeight;
            fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; contentOffset = other.contentOffset;
            normal = other.normal.Copy(); hover = other.hover.Copy(); active = other.active.Copy(); focused = other.focused.Copy();
            onNormal = other.onNormal.Copy(); onHover = other.onHover.Copy(); onActive = other.onActive.Copy(); onFocused = other.onFocused.Copy();
        }
        internal GUIStyle(string name, TextAnchor alignment = TextAnchor.UpperLeft) { this.name = name; this.alignment = alignment; }
        /// <summary>
        /// Each read gives a new style here, unlike Unity, which hands out one cached style.
        /// </summary>
        public static GUIStyle none => new GUIStyle();
        public static implicit operator GUIStyle(string str) => GUI.skin.GetStyle(str);

        float Size => fontSize > 0 ? fontSize : font != null ? font.fontSize : 13;
        public float lineHeight => Size * 1.2f;
        public Vector2 CalcSize(GUIContent content) => UI.TextMetrics.Measure(content?.text, Size, richText, 0);
        public float CalcHeight(GUIContent content, float width) => UI.TextMetrics.Measure(content?.text, Size, richText, wordWrap ? width : 0).y;
        public override string ToString() => "GUIStyle '" + name + "'";
    }

    /// <summary>A set of GUI styles; GetStyle returns the style of that name, creating it if missing.</summary>
    public sealed class GUISkin : ScriptableObject
    {
        public Font font;
        public GUIStyle box = new GUIStyle("box", TextAnchor.UpperCenter), label = new GUIStyle("label") { wordWrap = true },
            textField = new GUIStyle("textfield"), textArea = new GUIStyle("textarea") { wordWrap = true },
            button = new GUIStyle("button", TextAnchor.MiddleCenter), toggle = new GUIStyle("toggle"), window = new GUIStyle("window", TextAnchor.UpperCenter),
            horizontalSlider = new GUIStyle("horizontalslider"), horizontalSliderThumb = new GUIStyle("horizontalsliderthumb"),
            verticalSlider = new GUIStyle("verticalslider"), verticalSliderThumb = new GUIStyle("verticalsliderthumb");
        public GUIStyle[] customStyles = new GUIStyle[0];

        IEnumerable<GUIStyle> BuiltIn => new[] { box, label, textField, textArea, button, toggle, window, horizontalSlider, horizontalSliderThumb, verticalSlider, verticalSliderThumb };

        public GUIStyle FindStyle(string styleName)
        {
            foreach (var s in BuiltIn) if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            foreach (var s in customStyles) if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }
        /// <summary>
        /// A missing name adds a new blank style to customStyles in this stub, unlike Unity, which
        /// logs an error and returns the skin's error style.
        /// </summary>
        public GUIStyle GetStyle(string styleName)
        {
            var s = FindStyle(styleName ?? "");
            if (s != null) return s;
            s = new GUIStyle { name = styleName ?? "" };
            var l = new List<GUIStyle>(customStyles) { s };
            customStyles = l.ToArray();
            return s;
        }
    }

    public static class GUIUtility
    {
        public static int hotControl { get => GUIState.hot; set => GUIState.hot = value; }
        public static int keyboardControl { get => GUIState.keyboard; set => GUIState.keyboard = value; }
        /// <summary>The system clipboard's text.</summary>
        public static string systemCopyBuffer { get; set; } = "";
        public static int GetControlID(FocusType focus) => GUIState.NextId();
        public static int GetControlID(int hint, FocusType focus) => GUIState.NextId();
        public static int GetControlID(FocusType focus, Rect position) => GUIState.NextId();
        public static int GetControlID(int hint, FocusType focus, Rect position) => GUIState.NextId();
        public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => screenPoint;
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) => guiPoint;
        public static void ExitGUI() => throw new ExitGUIException();
    }

    public sealed class ExitGUIException : Exception { }

    public static class GUI
    {
        public static GUISkin skin { get => GUIState.skin ?? (GUIState.skin = GUIState.DefaultSkin); set => GUIState.skin = value != null ? value : GUIState.DefaultSkin; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static Color contentColor { get; set; } = Color.white;
        public static bool enabled { get; set; } = true;
        public static bool changed { get; set; }
        public static int depth { get; set; }

        static Event E => Event.current ?? (Event.current = new Event { type = EventType.Layout });
        static bool MouseIn(Rect r) => r.Contains(E.mousePosition);

        public static void Label(Rect position, string text) => GUIState.Shown(position, text);
        public static void Label(Rect position, string text, GUIStyle style) => GUIState.Shown(position, text);
        public static void Label(Rect position, GUIContent content) => GUIState.Shown(position, content?.text);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => GUIState.Shown(position, content?.text);
        public static void Label(Rect position, Texture image) { }
        public static void Box(Rect position, string text) => GUIState.Shown(position, text);
        public static void Box(Rect position, string text, GUIStyle style) => GUIState.Shown(position, text);
        public static void Box(Rect position, GUIContent content) => GUIState.Shown(position, content?.text);
        public static void Box(Rect position, GUIContent content, GUIStyle style) => GUIState.Shown(position, content?.text);
        public static void DrawTexture(Rect position, Texture image) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend) { }
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect) { }

        /// <summary>Unity's press-and-release control: true on the mouse-up inside the rect when the press began there.</summary>
        static bool DoClick(Rect position, int id)
        {
            var e = E;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (enabled && MouseIn(position)) { GUIUtility.hotControl = id; e.Use(); }
                    return false;
                case EventType.MouseDrag:
                    if (GUIUtility.hotControl == id) e.Use();
                    return false;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl != id) return false;
                    GUIUtility.hotControl = 0;
                    e.Use();
                    if (!MouseIn(position)) return false;
                    changed = true;
                    return true;
            }
            return false;
        }

        public static bool Button(Rect position, string text) => GUIState.Shown(position, text, DoClick(position, GUIState.NextId()));
        public static bool Button(Rect position, string text, GUIStyle style) => GUIState.Shown(position, text, DoClick(position, GUIState.NextId()));
        public static bool Button(Rect position, GUIContent content) => GUIState.Shown(position, content?.text, DoClick(position, GUIState.NextId()));
        public static bool Button(Rect position, GUIContent content, GUIStyle style) => GUIState.Shown(position, content?.text, DoClick(position, GUIState.NextId()));
        public static bool Button(Rect position, Texture image) => DoClick(position, GUIState.NextId());

        public static bool Toggle(Rect position, bool value, string text) => Toggle(position, value, text, skin.toggle);
        public static bool Toggle(Rect position, bool value, string text, GUIStyle style) => DoClick(position, GUIState.NextId()) ? !value : value;
        public static bool Toggle(Rect position, bool value, GUIContent content) => Toggle(position, value, content?.text, skin.toggle);
        public static bool Toggle(Rect position, bool value, GUIContent content, GUIStyle style) => Toggle(position, value, content?.text, style);

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount) => SelectionGrid(position, selected, texts, xCount, skin.button);
        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount, GUIStyle style)
        {
            int id = GUIState.NextId();
            int count = texts?.Length ?? 0;
            if (!DoClick(position, id) || count == 0) return selected;
            xCount = Math.Max(1, xCount);
            int rows = (count + xCount - 1) / xCount;
            var p = E.mousePosition;
            int col = Math.Min(xCount - 1, (int)((p.x - position.x) / (position.width / xCount)));
            int row = Math.Min(rows - 1, (int)((p.y - position.y) / (position.height / rows)));
            int cell = row * xCount + col;
            return cell >= 0 && cell < count ? cell : selected;
        }
        public static int SelectionGrid(Rect position, int selected, GUIContent[] content, int xCount) => SelectionGrid(position, selected, Array.ConvertAll(content ?? new GUIContent[0], c => c.text), xCount);

        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => HorizontalSlider(position, value, leftValue, rightValue, skin.horizontalSlider, skin.horizontalSliderThumb);
        /// <summary>While pressed (the press began inside), the value follows the pointer along the rect.</summary>
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue, GUIStyle slider, GUIStyle thumb)
        {
            int id = GUIState.NextId();
            var e = E;
            bool follow = false;
            switch (e.type)
            {
                case EventType.MouseDown: if (enabled && MouseIn(position)) { GUIUtility.hotControl = id; follow = true; } break;
                case EventType.MouseDrag: follow = GUIUtility.hotControl == id; break;
                case EventType.MouseUp: if (GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); } break;
            }
            if (!follow) return value;
            e.Use();
            float t = position.width > 0 ? Mathf.Clamp01((e.mousePosition.x - position.x) / position.width) : 0;
            float v = leftValue + (rightValue - leftValue) * t;
            if (v != value) changed = true;
            return v;
        }

        public static string TextField(Rect position, string text) => DoTextField(position, text, -1);
        public static string TextField(Rect position, string text, int maxLength) => DoTextField(position, text, maxLength);
        public static string TextField(Rect position, string text, GUIStyle style) => DoTextField(position, text, -1);
        public static string TextField(Rect position, string text, int maxLength, GUIStyle style) => DoTextField(position, text, maxLength);

        /// <summary>A click gives keyboard focus; while focused, typed characters are appended and '\b' deletes.</summary>
        static string DoTextField(Rect position, string text, int maxLength)
        {
            int id = GUIState.NextId(true);
            text = text ?? "";
            var e = E;
            switch (e.type)
            {
                case EventType.MouseDown:
                    if (enabled && MouseIn(position)) { GUIUtility.keyboardControl = id; GUIUtility.hotControl = id; e.Use(); }
                    break;
                case EventType.MouseUp:
                    if (GUIUtility.hotControl == id) { GUIUtility.hotControl = 0; e.Use(); }
                    break;
                case EventType.KeyDown:
                    if (GUIUtility.keyboardControl != id || !enabled) break;
                    char c = e.character;
                    // There is no cursor or selection in this stub: Backspace always removes the
                    // last character and typed characters go to the end, unlike Unity's text
                    // field, which edits at the cursor.
                    if (c == '\b' || e.keyCode == KeyCode.Backspace) { if (text.Length > 0) text = text.Substring(0, text.Length - 1); }
                    else if (c >= ' ' && c != 127 && (maxLength < 0 || text.Length < maxLength)) text += c;
                    else break;
                    changed = true;
                    e.Use();
                    break;
            }
            return text;
        }

        public static void SetNextControlName(string name) => GUIState.nextName = name;
        public static string GetNameOfFocusedControl() => GUIState.keyboard != 0 && GUIState.names.TryGetValue(GUIState.keyboard, out var n) ? n : "";
        /// <summary>Gives keyboard focus to the control of that name; an empty name clears the focus.</summary>
        public static void FocusControl(string name)
        {
            if (string.IsNullOrEmpty(name)) { GUIState.keyboard = 0; GUIState.focusName = null; return; }
            GUIState.focusName = name;
            foreach (var kv in GUIState.names) if (kv.Value == name) { GUIState.keyboard = kv.Key; GUIState.focusName = null; return; }
        }
    }
}

namespace UnityEngine.StandIn
{
    /// <summary>IMGUI state across OnGUI passes: control ids (stable per behaviour and call order), hot and keyboard controls.</summary>
    internal static class GUIState
    {
        internal static int hot, keyboard;
        internal static GUISkin skin;
        internal static string nextName, focusName;
        internal static readonly Dictionary<int, string> names = new Dictionary<int, string>();
        static readonly Dictionary<long, int> ids = new Dictionary<long, int>();
        static GUISkin defaultSkin;
        static int owner, sequence;
        static Vector2 lastMouse;
        static List<KeyValuePair<Rect, string>> painting = new List<KeyValuePair<Rect, string>>();
        /// <summary>The texts the last repaint showed, with their GUI rects.</summary>
        internal static List<KeyValuePair<Rect, string>> shown = new List<KeyValuePair<Rect, string>>();

        /// <summary>Notes a control's text while the repaint pass draws it.</summary>
        internal static bool Shown(Rect r, string text, bool result = false)
        {
            if (Event.current != null && Event.current.type == EventType.Repaint && !string.IsNullOrEmpty(text)) painting.Add(new KeyValuePair<Rect, string>(r, text));
            return result;
        }

        internal static GUISkin DefaultSkin => defaultSkin != null ? defaultSkin : (defaultSkin = new GUISkin { name = "GameSkin" });

        internal static void Reset()
        {
            hot = keyboard = 0; skin = null; nextName = focusName = null; names.Clear(); ids.Clear(); owner = sequence = 0;
            lastMouse = Vector2.zero; Event.current = null; painting.Clear(); shown.Clear();
            GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white; GUI.enabled = true; GUI.changed = false;
        }

        internal static int NextId(bool focusable = false)
        {
            long key = ((long)owner << 32) | (uint)sequence++;
            if (!ids.TryGetValue(key, out int id)) ids[key] = id = ids.Count + 1;
            if (nextName != null) { names[id] = nextName; if (focusable && focusName == nextName) { keyboard = id; focusName = null; } nextName = null; }
            return id;
        }

        /// <summary>The events of this frame, as IMGUI sees them: GUI coordinates have y down from the top.</summary>
        static List<Event> FrameEvents()
        {
            var l = new List<Event>();
            var mp = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            var delta = mp - lastMouse;
            l.Add(new Event { type = EventType.Layout, mousePosition = mp });
            for (int b = 0; b < 3; b++)
                if (Input.GetMouseButtonDown(b)) l.Add(new Event { type = EventType.MouseDown, button = b, clickCount = 1, mousePosition = mp });
            if (delta != Vector2.zero)
                for (int b = 0; b < 3; b++)
                    if (Input.GetMouseButton(b) && !Input.GetMouseButtonDown(b)) { l.Add(new Event { type = EventType.MouseDrag, button = b, mousePosition = mp, delta = delta }); break; }
            for (int b = 0; b < 3; b++)
                if (Input.GetMouseButtonUp(b)) l.Add(new Event { type = EventType.MouseUp, button = b, clickCount = 1, mousePosition = mp });
            if (Input.mouseScrollDelta != Vector2.zero) l.Add(new Event { type = EventType.ScrollWheel, mousePosition = mp, delta = new Vector2(Input.mouseScrollDelta.x, -Input.mouseScrollDelta.y) });
            foreach (char c in Input.inputString)
                l.Add(new Event { type = EventType.KeyDown, character = c == '\r' ? '\n' : c, keyCode = c == '\b' ? KeyCode.Backspace : c == '\n' || c == '\r' ? KeyCode.Return : KeyCode.None, mousePosition = mp });
            foreach (var k in nonTextKeys)
                if (Input.GetKeyDown(k)) l.Add(new Event { type = EventType.KeyDown, keyCode = k, mousePosition = mp });
            l.Add(new Event { type = EventType.Repaint, mousePosition = mp });
            lastMouse = mp;
            return l;
        }
        static readonly KeyCode[] nonTextKeys =
        {
            KeyCode.Escape, KeyCode.Tab, KeyCode.Delete, KeyCode.UpArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.RightArrow,
            KeyCode.Home, KeyCode.End, KeyCode.PageUp, KeyCode.PageDown, KeyCode.F1, KeyCode.F2, KeyCode.F3, KeyCode.F4, KeyCode.F5,
            KeyCode.F6, KeyCode.F7, KeyCode.F8, KeyCode.F9, KeyCode.F10, KeyCode.F11, KeyCode.F12,
        };

        /// <summary>Calls OnGUI on every started, enabled, active behaviour that has it, once per event.</summary>
        internal static void Step(List<MonoBehaviour> behaviours)
        {
            var withGui = new List<KeyValuePair<MonoBehaviour, System.Reflection.MethodInfo>>();
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                var m = Engine.FindMethod(mb.GetType(), "OnGUI");
                if (m != null) withGui.Add(new KeyValuePair<MonoBehaviour, System.Reflection.MethodInfo>(mb, m));
            }
            painting.Clear();
            if (withGui.Count == 0) { lastMouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y); shown.Clear(); return; }
            foreach (var e in FrameEvents())
            {
                e.rawType = e.type;
                foreach (var kv in withGui)
                {
                    var mb = kv.Key;
                    if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    owner = mb.GetInstanceID(); sequence = 0; nextName = null;
                    skin = null; GUI.color = GUI.backgroundColor = GUI.contentColor = Color.white; GUI.enabled = true; GUI.changed = false;
                    Event.current = e;
                    try { kv.Value.Invoke(mb, null); }
                    catch (System.Reflection.TargetInvocationException ex) when (ex.InnerException is ExitGUIException) { }
                    catch (System.Reflection.TargetInvocationException ex) { Engine.LogException(ex.InnerException ?? ex); }
                }
            }
            Event.current = null;
            shown = new List<KeyValuePair<Rect, string>>(painting);
        }
    }

    public static partial class Engine
    {
        static partial void StepGUI() => GUIState.Step(behaviours);
        /// <summary>The immediate-mode GUI's texts on screen (labels, boxes, buttons), with their GUI rects.</summary>
        public static IReadOnlyList<KeyValuePair<Rect, string>> GUITexts => GUIState.shown;
    }
}
