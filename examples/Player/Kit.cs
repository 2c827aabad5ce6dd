// The scene files' toolkit: plain builders for the objects a scene holds (cameras, canvases, UI controls),
// with their events wired the way a scene stores them (a target and a method name).
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static class Kit
    {
        public static GameObject Go(string name, Transform parent = null, params Type[] components)
        {
            var go = new GameObject(name, components);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(this GameObject go) where T : Component => go.AddComponent<T>();

        /// <summary>The camera tagged MainCamera, with the audio listener unless the scene leaves it to another (GameBase owns it beside a game's scene).</summary>
        public static Camera MainCamera(string name = "Main Camera", bool orthographic = true, float size = 5f, Vector3? position = null, bool listener = true)
        {
            var go = listener ? Go(name, null, typeof(Camera), typeof(AudioListener)) : Go(name, null, typeof(Camera));
            go.tag = "MainCamera";
            go.transform.position = position ?? new Vector3(0, 0, -10);
            var cam = go.GetComponent<Camera>();
            cam.orthographic = orthographic;
            cam.orthographicSize = size;
            return cam;
        }

        public static GameObject EventSystem(Transform parent = null) => Go("EventSystem", parent, typeof(EventSystem), typeof(StandaloneInputModule));

        public static GameObject Canvas(string name, Transform parent = null, RenderMode mode = RenderMode.ScreenSpaceOverlay, int sortingOrder = 0)
        {
            var go = Go(name, parent, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(GraphicRaycaster));
            var c = go.GetComponent<Canvas>();
            c.renderMode = mode;
            c.sortingOrder = sortingOrder;
            return go;
        }

        /// <summary>A UI object: a rect of w by h whose centre sits at (x, y) from its parent's centre.</summary>
        public static RectTransform Rect(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100, params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            var go = Go(name, parent, types);
            var rt = (RectTransform)go.transform;
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }

        /// <summary>Stretches a rect over its whole parent.</summary>
        public static RectTransform Stretch(RectTransform rt)
        {
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero; rt.anchoredPosition = Vector2.zero;
            return rt;
        }

        public static RectTransform Panel(string name, Transform parent) => Stretch(Rect(name, parent));

        public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
            => Rect(name, parent, x, y, w, h, typeof(Image)).GetComponent<Image>();

        public static TextMeshProUGUI Tmp(string name, Transform parent, string text = "", float x = 0, float y = 0, float w = 300, float h = 60)
        {
            var t = Rect(name, parent, x, y, w, h, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            t.text = text;
            return t;
        }

        public static Text Text(string name, Transform parent, string text = "", float x = 0, float y = 0, float w = 300, float h = 60)
        {
            var t = Rect(name, parent, x, y, w, h, typeof(Text)).GetComponent<Text>();
            t.text = text;
            return t;
        }

        /// <summary>A button with an image and a TMP label child named "Text"; it calls target.method(args) when clicked.</summary>
        public static Button Button(string name, Transform parent, string label = null, float x = 0, float y = 0, float w = 160, float h = 60, UnityEngine.Object target = null, string method = null, params object[] args)
        {
            var rt = Rect(name, parent, x, y, w, h, typeof(Image), typeof(Button));
            var b = rt.GetComponent<Button>();
            b.targetGraphic = rt.GetComponent<Image>();
            if (label != null) Tmp("Text", rt, label, 0, 0, w, h);
            if (target != null) On(b.onClick, target, method, args);
            return b;
        }

        public static Toggle Toggle(string name, Transform parent, bool isOn = false, float x = 0, float y = 0, float w = 60, float h = 60)
        {
            var rt = Rect(name, parent, x, y, w, h, typeof(Image), typeof(Toggle));
            var t = rt.GetComponent<Toggle>();
            t.targetGraphic = rt.GetComponent<Image>();
            t.graphic = Image("Checkmark", rt, 0, 0, w, h);
            t.isOn = isOn;
            return t;
        }

        public static Slider Slider(string name, Transform parent, float value = 0, float x = 0, float y = 0, float w = 300, float h = 40)
        {
            var rt = Rect(name, parent, x, y, w, h, typeof(Slider));
            var s = rt.GetComponent<Slider>();
            s.minValue = 0; s.maxValue = 1; s.value = value;
            return s;
        }

        /// <summary>A TMP input field with its text and placeholder children.</summary>
        public static TMP_InputField Input(string name, Transform parent, string placeholder = "", float x = 0, float y = 0, float w = 400, float h = 60)
        {
            var rt = Rect(name, parent, x, y, w, h, typeof(Image), typeof(TMP_InputField));
            var f = rt.GetComponent<TMP_InputField>();
            var area = Rect("Text Area", rt, 0, 0, w, h);
            f.placeholder = Tmp("Placeholder", area, placeholder, 0, 0, w, h);
            f.textComponent = Tmp("Text", area, "", 0, 0, w, h);
            return f;
        }

        /// <summary>Wires an event the way a scene stores it: target and method name, with fixed arguments if any.</summary>
        public static void On(UnityEventBase ev, UnityEngine.Object target, string method, params object[] args) => ev.AddPersistentListener(target, method, args);
    }
}
