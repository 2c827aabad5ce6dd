// Stand-in for the Unity engine: Input, whose state the host sets (keys, mouse, touches, typed text).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
    public enum TouchType { Direct, Indirect, Stylus }
    public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
        public TouchType type { get; set; }
        public float pressure { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<KeyValuePair<KeyCode, bool>> queuedKeys = new List<KeyValuePair<KeyCode, bool>>();
        static string queuedText = "", frameText = "";
        static Vector3 m_mouse;
        static Vector2 m_scroll, queuedScroll;
        static Touch[] m_touches = new Touch[0];
        static readonly List<Touch[]> queuedTouches = new List<Touch[]>();

        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        /// <summary>
        /// These are fixed values in this stub; Unity reports them from the running device.
        /// </summary>
        public static bool touchSupported => false;
        public static bool mousePresent => true;
        public static Vector3 acceleration => Vector3.zero;
        public static DeviceOrientation deviceOrientation => DeviceOrientation.LandscapeLeft;
        public static bool anyKey => held.Count > 0;
        public static bool anyKeyDown => down.Count > 0;
        public static string inputString => frameText;
        public static Vector3 mousePosition => m_mouse;
        public static Vector2 mouseScrollDelta => m_scroll;
        public static Touch[] touches => (Touch[])m_touches.Clone();
        public static int touchCount => m_touches.Length;
        public static Touch GetTouch(int i) => m_touches[i];

        public static bool GetKey(KeyCode k) => held.Contains(k);
        public static bool GetKeyDown(KeyCode k) => down.Contains(k);
        public static bool GetKeyUp(KeyCode k) => up.Contains(k);
        public static bool GetKey(string name) => GetKey(KeyFromName(name));
        public static bool GetKeyDown(string name) => GetKeyDown(KeyFromName(name));
        public static bool GetKeyUp(string name) => GetKeyUp(KeyFromName(name));
        public static bool GetMouseButton(int b) => held.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonDown(int b) => down.Contains(KeyCode.Mouse0 + b);
        public static bool GetMouseButtonUp(int b) => up.Contains(KeyCode.Mouse0 + b);
        public static bool GetButton(string n) => Buttons(n, held);
        public static bool GetButtonDown(string n) => Buttons(n, down);
        public static bool GetButtonUp(string n) => Buttons(n, up);
        /// <summary>
        /// This stub does no smoothing; Unity's GetAxis eases toward the raw value by the axis's
        /// sensitivity and gravity.
        /// </summary>
        public static float GetAxis(string n) => GetAxisRaw(n);
        public static float GetAxisRaw(string n)
        {
            switch (n)
            {
                case "Horizontal": return (held.Contains(KeyCode.RightArrow) || held.Contains(KeyCode.D) ? 1 : 0) - (held.Contains(KeyCode.LeftArrow) || held.Contains(KeyCode.A) ? 1 : 0);
                case "Vertical": return (held.Contains(KeyCode.UpArrow) || held.Contains(KeyCode.W) ? 1 : 0) - (held.Contains(KeyCode.DownArrow) || held.Contains(KeyCode.S) ? 1 : 0);
                // An unknown axis gives 0 here; Unity throws ArgumentException for an axis that is
                // not set up.
                default: return 0;
            }
        }
        public static void ResetInputAxes() { held.Clear(); }
        static bool Buttons(string n, HashSet<KeyCode> set)
        {
            switch (n)
            {
                case "Fire1": return set.Contains(KeyCode.Mouse0) || set.Contains(KeyCode.LeftControl);
                case "Jump": return set.Contains(KeyCode.Space);
                case "Submit": return set.Contains(KeyCode.Return) || set.Contains(KeyCode.KeypadEnter);
                case "Cancel": return set.Contains(KeyCode.Escape);
                // An unknown button gives false here; Unity throws ArgumentException.
                default: return false;
            }
        }
        static KeyCode KeyFromName(string name)
        {
            switch (name.ToLowerInvariant())
            {
                case "space": return KeyCode.Space;
                case "return": case "enter": return KeyCode.Return;
                case "escape": return KeyCode.Escape;
                case "left": return KeyCode.LeftArrow;
                case "right": return KeyCode.RightArrow;
                case "up": return KeyCode.UpArrow;
                case "down": return KeyCode.DownArrow;
                case "tab": return KeyCode.Tab;
                // An unknown name gives KeyCode.None here, so the key reads as not held; Unity
                // throws ArgumentException.
                default: return Enum.TryParse(name, true, out KeyCode k) ? k : KeyCode.None;
            }
        }

        // ---- the host's side ------------------------------------------------------------------------
        /// <summary>Presses or releases a key (or a mouse button as Mouse0..6); it shows in the next frame.</summary>
        public static void SimulateKey(KeyCode k, bool pressed) => queuedKeys.Add(new KeyValuePair<KeyCode, bool>(k, pressed));
        public static void SimulateMouseButton(int b, bool pressed) => SimulateKey(KeyCode.Mouse0 + b, pressed);
        public static void SimulateMousePosition(Vector2 p) { m_mouse = new Vector3(p.x, p.y, 0); }
        public static void SimulateScroll(Vector2 d) { queuedScroll += d; }
        /// <summary>Text typed by the player; it shows as inputString in the next frame.</summary>
        public static void SimulateText(string text) { queuedText += text; }
        /// <summary>The touches of the next frame (queued: one array a frame).</summary>
        public static void SimulateTouches(params Touch[] t) => queuedTouches.Add(t ?? new Touch[0]);

        internal static void BeginFrame()
        {
            down.Clear(); up.Clear();
            // A key pressed and released before a frame still counts as down in that frame and up in the next.
            var later = new List<KeyValuePair<KeyCode, bool>>();
            var pressedNow = new HashSet<KeyCode>();
            foreach (var kv in queuedKeys)
            {
                if (kv.Value) { if (!held.Contains(kv.Key)) { held.Add(kv.Key); down.Add(kv.Key); pressedNow.Add(kv.Key); } }
                else if (pressedNow.Contains(kv.Key)) later.Add(kv);
                else if (held.Remove(kv.Key)) up.Add(kv.Key);
            }
            queuedKeys.Clear(); queuedKeys.AddRange(later);
            frameText = queuedText; queuedText = "";
            m_scroll = queuedScroll; queuedScroll = Vector2.zero;
            if (queuedTouches.Count > 0) { m_touches = queuedTouches[0]; queuedTouches.RemoveAt(0); }
            else
            {
                var l = new List<Touch>();
                foreach (var t in m_touches) if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled) { var s = t; s.phase = TouchPhase.Stationary; s.deltaPosition = Vector2.zero; l.Add(s); }
                m_touches = l.ToArray();
            }
        }
        internal static void Reset()
        {
            held.Clear(); down.Clear(); up.Clear(); queuedKeys.Clear(); queuedTouches.Clear();
            queuedText = frameText = ""; m_mouse = Vector3.zero; m_touches = new Touch[0]; m_scroll = queuedScroll = Vector2.zero;
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Delete = 127, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
        Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        KeypadPeriod = 266, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
        F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Exclaim = 33, DoubleQuote, Hash, Dollar, Percent, Ampersand, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
        Colon = 58, Semicolon, Less, Equals, Greater, Question, At,
        LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        LeftCurlyBracket = 123, Pipe, RightCurlyBracket, Tilde,
        Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
        RightCommand = 309, RightApple = 309, LeftCommand = 310, LeftApple = 310, LeftWindows = 311, RightWindows = 312,
        AltGr = 313, Help = 315, Print = 316, SysReq = 317, Break = 318, Menu = 319,
        Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6,
    }
}
