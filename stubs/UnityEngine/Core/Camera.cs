// Stand-in for the Unity engine: Camera, with Unity's projection between world, viewport and screen.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f, farClipPlane = 1000f;
        public float depth;
        public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public int cullingMask = -1;
        public int eventMask = -1;
        public Rect rect = new Rect(0, 0, 1, 1);
        public RenderTexture targetTexture;
        public bool useOcclusionCulling = true, allowHDR, allowMSAA;
        [SerializeField] float m_aspect = -1;

        public float aspect { get => m_aspect > 0 ? m_aspect : pixelHeight > 0 ? pixelWidth / pixelHeight : 1f; set => m_aspect = value; }
        public void ResetAspect() => m_aspect = -1;
        public Rect pixelRect { get => new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        public float pixelWidth => rect.width * Screen.width;
        public float pixelHeight => rect.height * Screen.height;
        public int scaledPixelWidth => (int)pixelWidth;
        public int scaledPixelHeight => (int)pixelHeight;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine.FindObjects(typeof(Camera), false)) { var cam = (Camera)c; if (cam.enabled && cam.CompareTag("MainCamera")) return cam; }
                return null;
            }
        }
        /// <summary>
        /// Always the main camera in this stub; in Unity it is the camera now rendering, null
        /// outside rendering.
        /// </summary>
        public static Camera current => main;
        public static Camera[] allCameras { get { var l = new List<Camera>(); foreach (var c in Engine.FindObjects(typeof(Camera), false)) if (((Camera)c).enabled) l.Add((Camera)c); l.Sort((a, b) => a.depth.CompareTo(b.depth)); return l.ToArray(); } }
        public static int allCamerasCount => allCameras.Length;

        float HalfHeightAt(float z) => orthographic ? orthographicSize : Math.Abs(z) * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var t = transform;
            var v = Quaternion.Inverse(t.rotation) * (p - t.position);
            float hh = HalfHeightAt(v.z);
            if (hh == 0) hh = 1e-6f;
            return new Vector3(v.x / (hh * aspect * 2) + 0.5f, v.y / (hh * 2) + 0.5f, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 vp)
        {
            var t = transform;
            float hh = HalfHeightAt(vp.z);
            var v = new Vector3((vp.x - 0.5f) * hh * aspect * 2, (vp.y - 0.5f) * hh * 2, vp.z);
            return t.position + t.rotation * v;
        }
        public Vector3 ScreenToViewportPoint(Vector3 p) { var r = pixelRect; return new Vector3((p.x - r.x) / r.width, (p.y - r.y) / r.height, p.z); }
        public Vector3 ViewportToScreenPoint(Vector3 p) { var r = pixelRect; return new Vector3(p.x * r.width + r.x, p.y * r.height + r.y, p.z); }
        public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
        public Vector3 ScreenToWorldPoint(Vector3 p) => ViewportToWorldPoint(ScreenToViewportPoint(p));
        public Ray ViewportPointToRay(Vector3 vp)
        {
            if (orthographic) return new Ray(ViewportToWorldPoint(new Vector3(vp.x, vp.y, nearClipPlane)), transform.forward);
            var far = ViewportToWorldPoint(new Vector3(vp.x, vp.y, 1f));
            return new Ray(ViewportToWorldPoint(new Vector3(vp.x, vp.y, nearClipPlane)), far - transform.position);
        }
        public Ray ScreenPointToRay(Vector3 p) => ViewportPointToRay(ScreenToViewportPoint(p));
        /// <summary>True if a world point lies inside the camera's view (its frustum, between the clip planes).</summary>
        internal bool Sees(Vector3 p, float margin = 0)
        {
            var v = WorldToViewportPoint(p);
            return v.z >= nearClipPlane - margin && v.z <= farClipPlane && v.x >= -margin && v.x <= 1 + margin && v.y >= -margin && v.y <= 1 + margin;
        }
        /// <summary>
        /// Draws nothing in this stub; in Unity it renders the camera's view.
        /// </summary>
        public void Render() { }
    }
}
