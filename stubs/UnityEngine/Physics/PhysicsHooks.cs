// Stand-in for the Unity engine: the physics hooks of the frame loop, and the mouse messages (OnMouseEnter,
// Over, Exit, Down, Drag, Up, UpAsButton) sent like Unity's SendMouseEvents after a raycast from each camera.
namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        static partial void StepPhysics()
        {
            World2D.Step();
            World3D.Step();
        }

        static partial void ResetPhysics()
        {
            World2D.Reset();
            World3D.Reset();
            for (int i = 0; i < 2; i++) { mouseOver[i] = null; mouseDown[i] = null; }
        }

        /// <summary>A trigger or collision message to the collider's object and, when it differs, to its rigidbody's object.</summary>
        internal static void SendContact(Component collider, Component body, string message, object arg)
        {
            if (collider == null) return;
            var go = collider.gameObject;
            SendEvent(go, message, arg);
            if (body != null && body.gameObject != go) SendEvent(body.gameObject, message, arg);
        }

        // One slot for the 3D hit and one for the 2D hit, as in Unity.
        static readonly GameObject[] mouseOver = new GameObject[2], mouseDown = new GameObject[2];

        static partial void StepMouseEvents()
        {
            var hits = new GameObject[2];
            Vector3 mp = Input.mousePosition;
            // Cameras by depth: a nearer camera's hit wins; one that clears the screen hides those behind it.
            foreach (var cam in Camera.allCameras)
            {
                if (cam.targetTexture != null || !cam.pixelRect.Contains(mp)) continue;
                var ray = cam.ScreenPointToRay(mp);
                float dist = cam.farClipPlane - cam.nearClipPlane;
                int mask = cam.cullingMask & cam.eventMask & Physics.DefaultRaycastLayers;
                bool opaque = cam.clearFlags == CameraClearFlags.Skybox || cam.clearFlags == CameraClearFlags.SolidColor;
                if (World3D.Raycast(ray, dist, mask, Physics.queriesHitTriggers, out var h3)) hits[0] = h3.collider.gameObject;
                else if (opaque) hits[0] = null;
                var h2 = World2D.RayIntersection(ray, dist, mask);
                if (h2) hits[1] = h2.collider.gameObject;
                else if (opaque) hits[1] = null;
            }
            for (int i = 0; i < 2; i++) SendMouseEvents(i, hits[i]);
        }

        static void SendMouseEvents(int slot, GameObject hit)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (hit != null) { mouseDown[slot] = hit; SendMouse(hit, "OnMouseDown"); }
            }
            else if (!Input.GetMouseButton(0))
            {
                var down = mouseDown[slot];
                mouseDown[slot] = null;
                if (down != null)
                {
                    if (down == hit) SendMouse(down, "OnMouseUpAsButton");
                    SendMouse(down, "OnMouseUp");
                }
            }
            else if (mouseDown[slot] != null) SendMouse(mouseDown[slot], "OnMouseDrag");

            var last = mouseOver[slot];
            if (hit == last) { if (hit != null) SendMouse(hit, "OnMouseOver"); }
            else
            {
                if (last != null) SendMouse(last, "OnMouseExit");
                if (hit != null) { SendMouse(hit, "OnMouseEnter"); SendMouse(hit, "OnMouseOver"); }
            }
            mouseOver[slot] = hit;
        }

        /// <summary>Like Unity's SendMessage: every behaviour of an active object, enabled or not.</summary>
        static void SendMouse(GameObject go, string message)
        {
            if (go != null && go.activeInHierarchy) SendMessageTo(go, message);
        }
    }
}
