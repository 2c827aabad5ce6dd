// Stand-in for the Unity engine: Canvas, CanvasGroup, CanvasRenderer and RectTransformUtility.
// A root canvas in screen space is sized to the screen (divided by its scale factor) and placed so that
// the world positions of its children are screen pixels; nothing is drawn.
using System;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        [SerializeField] int m_SortingOrder;
        [SerializeField] bool m_OverrideSorting;
        [SerializeField] float m_ScaleFactor = 1f;
        [SerializeField] float m_ReferencePixelsPerUnit = 100f;
        [NonSerialized] bool m_SizedByCanvas;
        public bool pixelPerfect;
        public string sortingLayerName = "Default";
        public int sortingLayerID;
        public int targetDisplay;

        public RenderMode renderMode { get => m_RenderMode; set { m_RenderMode = value; UpdateRootRect(); } }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float planeDistance { get => m_PlaneDistance; set => m_PlaneDistance = value; }
        public int sortingOrder { get => m_SortingOrder; set => m_SortingOrder = value; }
        public bool overrideSorting { get => m_OverrideSorting; set => m_OverrideSorting = value; }
        public float referencePixelsPerUnit { get => m_ReferencePixelsPerUnit; set => m_ReferencePixelsPerUnit = value; }
        public float scaleFactor { get => m_ScaleFactor; set { m_ScaleFactor = value; UpdateRootRect(); } }
        public bool isRootCanvas => ParentCanvas() == null;
        public Canvas rootCanvas { get { var c = this; for (var p = ParentCanvas(); p != null; p = p.ParentCanvas()) c = p; return c; } }
        public Rect pixelRect => m_RenderMode != RenderMode.WorldSpace || m_Camera == null ? new Rect(0, 0, Screen.width, Screen.height) : m_Camera.pixelRect;
        public int renderOrder => m_SortingOrder;
        public static void ForceUpdateCanvases() => UIInput.RefreshCanvases();

        Canvas ParentCanvas()
        {
            for (var t = transform?.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) return c; }
            return null;
        }
        /// <summary>The camera that maps this canvas to the screen (null: its world positions are screen pixels).</summary>
        internal Camera EventCamera { get { var r = rootCanvas; return r.m_RenderMode == RenderMode.WorldSpace ? (r.m_Camera != null ? r.m_Camera : Camera.main) : null; } }

        internal override void EngineEnable() => UpdateRootRect();

        /// <summary>Sizes and places a root screen-space canvas: its children's world positions are screen pixels.</summary>
        internal void UpdateRootRect()
        {
            if (!(transform is RectTransform rt)) return;
            bool screen = m_RenderMode != RenderMode.WorldSpace && isRootCanvas;
            if (!screen)
            {
                if (m_SizedByCanvas) { rt.fixedSize = null; m_SizedByCanvas = false; }
                return;
            }
            var scaler = GetComponent<CanvasScaler>();
            if (scaler != null && scaler.enabled) m_ScaleFactor = scaler.ComputeScaleFactor();
            float s = m_ScaleFactor > 0 ? m_ScaleFactor : 1f;
            var size = new Vector2(Screen.width / s, Screen.height / s);
            rt.fixedSize = size; m_SizedByCanvas = true;
            rt.m_sizeDelta = size; rt.m_anchorMin = rt.m_anchorMax = Vector2.zero; rt.m_pivot = new Vector2(0.5f, 0.5f);
            if (rt.rotation != Quaternion.identity) rt.rotation = Quaternion.identity;
            var ps = rt.parent != null ? rt.parent.lossyScale : Vector3.one;
            var scale = new Vector3(ps.x != 0 ? s / ps.x : s, ps.y != 0 ? s / ps.y : s, ps.z != 0 ? s / ps.z : s);
            if (rt.localScale != scale) rt.localScale = scale;
            var centre = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            if (rt.position != centre) rt.position = centre;
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        [SerializeField] bool m_Interactable = true, m_BlocksRaycasts = true, m_IgnoreParentGroups;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public bool blocksRaycasts { get => m_BlocksRaycasts; set => m_BlocksRaycasts = value; }
        public bool ignoreParentGroups { get => m_IgnoreParentGroups; set => m_IgnoreParentGroups = value; }
        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera) => m_BlocksRaycasts;
    }

    /// <summary>The draw state of a UI graphic: the tint and alpha that transitions and cross-fades set.</summary>
    public sealed class CanvasRenderer : Component
    {
        [SerializeField] Color m_Color = Color.white;
        public bool cull { get; set; }
        public bool cullTransparentMesh { get; set; }
        public void SetColor(Color c) => m_Color = c;
        public Color GetColor() => m_Color;
        public void SetAlpha(float a) => m_Color.a = a;
        public float GetAlpha() => m_Color.a;
        /// <summary>
        /// Empty in this stub. Unity's renderer drops the geometry it holds.
        /// </summary>
        public void Clear() { }
    }

    public static class RectTransformUtility
    {
        /// <summary>The rect's four corners in screen pixels (bottom-left, top-left, top-right, bottom-right).</summary>
        internal static void ScreenCorners(RectTransform rt, Camera cam, Vector3[] c)
        {
            rt.GetWorldCorners(c);
            if (cam != null) for (int i = 0; i < 4; i++) c[i] = cam.WorldToScreenPoint(c[i]);
        }

        internal static Camera CameraFor(RectTransform rt, Camera given)
        {
            var canvas = rt.GetComponentInParent<Canvas>();
            return canvas != null ? canvas.EventCamera : given;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) => RectangleContainsScreenPoint(rect, screenPoint, null);
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            if (rect == null) return false;
            var c = new Vector3[4];
            ScreenCorners(rect, CameraFor(rect, cam), c);
            return InQuad(screenPoint, c);
        }

        internal static bool InQuad(Vector2 p, Vector3[] c)
        {
            bool pos = false, neg = false;
            for (int i = 0; i < 4; i++)
            {
                Vector2 a = c[i], b = c[(i + 1) % 4];
                float cross = (b.x - a.x) * (p.y - a.y) - (b.y - a.y) * (p.x - a.x);
                if (cross > 0) pos = true; else if (cross < 0) neg = true;
            }
            float area = Math.Abs((c[2].x - c[0].x) * (c[1].y - c[3].y) - (c[2].y - c[0].y) * (c[1].x - c[3].x));
            return area > 1e-6f && !(pos && neg);
        }

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out var world)) return false;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }

        public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
        {
            worldPoint = screenPoint;
            if (rect == null) return false;
            cam = CameraFor(rect, cam);
            if (cam == null) { worldPoint = new Vector3(screenPoint.x, screenPoint.y, rect.position.z); return true; }
            var ray = cam.ScreenPointToRay(screenPoint);
            var n = rect.rotation * Vector3.back;
            float den = Vector3.Dot(ray.direction, n);
            if (Math.Abs(den) < 1e-9f) return false;
            float d = Vector3.Dot(rect.position - ray.origin, n) / den;
            worldPoint = ray.GetPoint(d);
            return true;
        }

        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }
}
