// Stand-in for the Unity engine: the plain 3D simulation behind Rigidbody and the 3D colliders.
// Each fixed step: non-kinematic bodies fall (useGravity), move and turn; colliders are world-space boxes;
// overlaps where one side is a trigger and one side has a Rigidbody send OnTriggerEnter/Stay/Exit;
// solid overlaps with a non-kinematic body push it out along the shallowest axis and send OnCollision*.
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal static class World3D
    {
        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();
        const float Skin = 1e-3f;

        class Entry { public Collider col; public Rigidbody body; public Bounds box; }
        class Pair { public Entry A, B; public bool trigger; public Vector3 normal, point, va, vb; }

        static bool Live(Collider c, out Rigidbody body)
        {
            body = null;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            body = c.attachedRigidbody;
            return true;
        }
        static bool Dynamic(Rigidbody b) => b != null && !b.isKinematic;
        static Vector3 Velocity(Rigidbody b) => Dynamic(b) ? b.m_Velocity : Vector3.zero;

        internal static Bounds WorldBounds(Collider c) => c.transform.TransformBounds(c.LocalBox);

        /// <summary>The ray against the collider's box, in the collider's local space (so rotation and scale count).
        /// A ray that starts inside does not hit, as in Unity. A collider scaled flat on an axis (a quad's box at z scale 0)
        /// has no local space; Unity keeps it a thin box, so it is tested as its world box.</summary>
        static bool Raycast(Collider c, Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default;
            var t = c.transform; var ls = t.lossyScale;
            bool flat = ls.x == 0 || ls.y == 0 || ls.z == 0;
            var lb = flat ? WorldBounds(c) : c.LocalBox;
            Vector3 o = flat ? ray.origin : t.InverseTransformPoint(ray.origin), d = flat ? ray.direction : t.InverseTransformVector(ray.direction);
            float t0 = 0, t1 = maxDistance; int axis = -1; float sign = 0;
            for (int i = 0; i < 3; i++)
            {
                float mn = lb.min[i], mx = lb.max[i];
                if (Mathf.Abs(d[i]) < 1e-9f) { if (o[i] < mn || o[i] > mx) return false; continue; }
                float a = (mn - o[i]) / d[i], b = (mx - o[i]) / d[i], s = -1;
                if (a > b) { var x = a; a = b; b = x; s = 1; }
                if (a > t0) { t0 = a; axis = i; sign = s; }
                if (b < t1) t1 = b;
                if (t0 > t1) return false;
            }
            if (axis < 0) return false;
            var n = Vector3.zero; n[axis] = sign;
            hit = new RaycastHit { collider = c, point = ray.GetPoint(t0), normal = flat ? n : t.TransformDirection(n).normalized, distance = t0 };
            return true;
        }

        internal static bool Raycast(Ray ray, float maxDistance, int mask, bool hitTriggers, out RaycastHit hit)
        {
            hit = default;
            bool any = false;
            foreach (var c in colliders.ToArray())
            {
                if (!Live(c, out _) || (mask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !hitTriggers)) continue;
                if (Raycast(c, ray, maxDistance, out var h) && (!any || h.distance < hit.distance)) { hit = h; any = true; }
            }
            return any;
        }

        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); contacts.Clear();
            Physics.ResetSettings();
        }

        static void MoveBody(Rigidbody b, Vector3 d) => b.transform.position += d;

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (var b in bodies.ToArray())
            {
                if (b == null || !b.gameObject.activeInHierarchy || b.isKinematic) continue;
                if (b.useGravity) b.m_Velocity += Physics.gravity * dt;
                b.m_Velocity *= 1f / (1f + dt * b.drag);
                b.m_AngularVelocity = Vector3.ClampMagnitude(b.m_AngularVelocity * (1f / (1f + dt * b.angularDrag)), b.maxAngularVelocity);
                MoveBody(b, b.m_Velocity * dt);
                float w = b.m_AngularVelocity.magnitude;
                if (w > 0) b.transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, b.m_AngularVelocity / w) * b.transform.rotation;
            }

            var entries = new List<Entry>();
            var byBody = new Dictionary<Rigidbody, List<Entry>>();
            foreach (var c in colliders.ToArray())
            {
                if (!Live(c, out var body)) continue;
                var e = new Entry { col = c, body = body, box = WorldBounds(c) };
                entries.Add(e);
                if (body != null) { if (!byBody.TryGetValue(body, out var l)) byBody[body] = l = new List<Entry>(); l.Add(e); }
            }

            var pairs = new List<Pair>();
            for (int i = 0; i < entries.Count; i++)
                for (int j = i + 1; j < entries.Count; j++)
                {
                    Entry a = entries[i], b = entries[j];
                    if (a.body == null && b.body == null) continue;
                    if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
                    // Overlaps use world axis-aligned bounds here, so a rotated collider touches
                    // others over a wider region than in Unity, which tests the collider's real
                    // shape.
                    if (Overlap(a.box, b.box, out _, out _) < -Skin) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body)) continue;
                    pairs.Add(new Pair { A = a, B = b, trigger = trigger, va = Velocity(a.body), vb = Velocity(b.body) });
                }

            for (int it = 0; it < 4; it++)
                foreach (var p in pairs)
                {
                    if (p.trigger) continue;
                    Entry a = p.A, b = p.B;
                    float pen = Overlap(a.box, b.box, out var n, out _);
                    if (pen < -Skin) continue;
                    float ia = Dynamic(a.body) ? 1f / a.body.mass : 0, ib = Dynamic(b.body) ? 1f / b.body.mass : 0;
                    if (pen > 0)
                    {
                        if (ia > 0) { MoveBody(a.body, n * (pen * ia / (ia + ib))); foreach (var e in byBody[a.body]) e.box = WorldBounds(e.col); }
                        if (ib > 0) { MoveBody(b.body, -n * (pen * ib / (ia + ib))); foreach (var e in byBody[b.body]) e.box = WorldBounds(e.col); }
                    }
                    float vn = Vector3.Dot(Velocity(a.body) - Velocity(b.body), n);
                    if (vn >= 0) continue;
                    // This only cancels the closing speed along the normal. There is no friction
                    // or bounce, so a body keeps sliding along a surface, whereas Unity's default
                    // physic material has friction.
                    float jn = -vn / (ia + ib);
                    if (ia > 0) a.body.m_Velocity += n * (jn * ia);
                    if (ib > 0) b.body.m_Velocity -= n * (jn * ib);
                }

            var now = new Dictionary<(int, int), Pair>();
            foreach (var p in pairs)
            {
                float pen = Overlap(p.A.box, p.B.box, out var n, out var point);
                if (pen < -Skin) continue;
                p.normal = n; p.point = point;
                now[Key(p.A.col, p.B.col)] = p;
            }

            var before = contacts;
            contacts = now;
            foreach (var kv in before) if (!now.ContainsKey(kv.Key)) Send(kv.Value, "Exit", false);
            foreach (var kv in now) Send(kv.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter", true);
        }

        static (int, int) Key(Collider a, Collider b) => a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);

        /// <summary>Depth of the overlap along the shallowest axis (negative: apart); n pushes a out of b;
        /// point is the middle of the overlapping region.</summary>
        static float Overlap(Bounds a, Bounds b, out Vector3 n, out Vector3 point)
        {
            float pen = float.MaxValue; n = Vector3.up;
            Vector3 lo = Vector3.Max(a.min, b.min), hi = Vector3.Min(a.max, b.max);
            point = (lo + hi) * 0.5f;
            for (int i = 0; i < 3; i++)
            {
                float o = hi[i] - lo[i];
                if (o < pen) { pen = o; n = Vector3.zero; n[i] = a.center[i] >= b.center[i] ? 1 : -1; }
            }
            return pen;
        }

        static void Send(Pair p, string phase, bool withContact)
        {
            if (p.trigger)
            {
                Engine.SendContact(p.A.col, p.A.body, "OnTrigger" + phase, p.B.col);
                Engine.SendContact(p.B.col, p.B.body, "OnTrigger" + phase, p.A.col);
                return;
            }
            Engine.SendContact(p.A.col, p.A.body, "OnCollision" + phase, MakeCollision(p.A, p.B, p.normal, p.vb - p.va, withContact ? p.point : (Vector3?)null));
            Engine.SendContact(p.B.col, p.B.body, "OnCollision" + phase, MakeCollision(p.B, p.A, -p.normal, p.va - p.vb, withContact ? p.point : (Vector3?)null));
        }
        static Collision MakeCollision(Entry me, Entry other, Vector3 n, Vector3 rel, Vector3? point)
        {
            var c = new Collision { collider = other.col, rigidbody = other.body, relativeVelocity = rel };
            if (point.HasValue) c.m_Contacts = new[] { new ContactPoint { point = point.Value, normal = n, thisCollider = me.col, otherCollider = other.col } };
            return c;
        }
    }
}
