// Stand-in for the Unity engine: the plain 2D simulation behind Rigidbody2D and the 2D colliders.
// Each fixed step: integrate bodies (gravity, forces, drag, constraints), find overlapping collider pairs,
// push dynamic bodies out of solid contacts and remove their velocity into the contact (bounciness and
// friction from PhysicsMaterial2D), then send OnTrigger*2D / OnCollision*2D. Shapes are world-space convex
// polygons (boxes, polygons, edge segments) and circles, parted along the axis of least penetration (SAT).
using System;
using System.Collections.Generic;

namespace UnityEngine.StandIn
{
    internal sealed class Shape2D
    {
        public Vector2[] pts;
        public Vector2 c, min, max;
        public float r;
        public bool circle;

        public static Shape2D Polygon(Vector2[] p)
        {
            var s = new Shape2D { pts = p, min = p[0], max = p[0] };
            foreach (var v in p) { s.min = Vector2.Min(s.min, v); s.max = Vector2.Max(s.max, v); }
            s.c = (s.min + s.max) * 0.5f;
            return s;
        }
        public static Shape2D Circle(Vector2 c, float r) => new Shape2D { circle = true, c = c, r = r, min = c - new Vector2(r, r), max = c + new Vector2(r, r) };

        public void Project(Vector2 u, out float lo, out float hi)
        {
            if (circle) { float d = Vector2.Dot(c, u); lo = d - r; hi = d + r; return; }
            lo = hi = Vector2.Dot(pts[0], u);
            for (int i = 1; i < pts.Length; i++) { float d = Vector2.Dot(pts[i], u); if (d < lo) lo = d; else if (d > hi) hi = d; }
        }

        static Vector2 ClosestOnSegment(Vector2 p, Vector2 a, Vector2 b)
        {
            var e = b - a; float l = e.sqrMagnitude;
            return l < 1e-12f ? a : a + e * Mathf.Clamp01(Vector2.Dot(p - a, e) / l);
        }
        /// <summary>The nearest point of the outline to p.</summary>
        public Vector2 Closest(Vector2 p)
        {
            if (circle) { var d = p - c; return d.sqrMagnitude < 1e-12f ? c + new Vector2(0, r) : c + d.normalized * r; }
            Vector2 best = pts[0]; float bd = float.MaxValue;
            int n = pts.Length == 2 ? 1 : pts.Length;
            for (int i = 0; i < n; i++) { var q = ClosestOnSegment(p, pts[i], pts[(i + 1) % pts.Length]); float d = (q - p).sqrMagnitude; if (d < bd) { bd = d; best = q; } }
            return best;
        }
        /// <summary>True if p lies inside (or within skin of) the shape; segments have no inside.</summary>
        public bool Contains(Vector2 p, float skin)
        {
            if (circle) return (p - c).sqrMagnitude <= (r + skin) * (r + skin);
            if (pts.Length >= 3)
            {
                bool inside = false;
                for (int i = 0, j = pts.Length - 1; i < pts.Length; j = i++)
                    if ((pts[i].y > p.y) != (pts[j].y > p.y) && p.x < (pts[j].x - pts[i].x) * (p.y - pts[i].y) / (pts[j].y - pts[i].y) + pts[i].x) inside = !inside;
                if (inside) return true;
            }
            return skin > 0 && (Closest(p) - p).sqrMagnitude <= skin * skin;
        }

        /// <summary>Where a ray (unit direction d) from o first crosses the outline, within maxDist.</summary>
        public bool Ray(Vector2 o, Vector2 d, float maxDist, out float t, out Vector2 n)
        {
            t = float.MaxValue; n = -d;
            if (circle)
            {
                var m = o - c; float b = Vector2.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = b * b - cc;
                if (disc < 0 || (cc > 0 && b > 0)) return false;
                t = Mathf.Max(0, -b - Mathf.Sqrt(disc));
                if (t > 0) n = (o + d * t - c).normalized;
                return t <= maxDist;
            }
            int edges = pts.Length == 2 ? 1 : pts.Length;
            for (int i = 0; i < edges; i++)
            {
                Vector2 q = pts[i], e = pts[(i + 1) % pts.Length] - q;
                float den = Cross(d, e);
                if (Mathf.Abs(den) < 1e-12f) continue;
                float ti = Cross(q - o, e) / den, s = Cross(q - o, d) / den;
                if (ti < 0 || s < 0 || s > 1 || ti >= t) continue;
                t = ti;
                n = new Vector2(-e.y, e.x).normalized;
                if (Vector2.Dot(n, d) > 0) n = -n;
            }
            return t <= maxDist;
        }
        static float Cross(Vector2 a, Vector2 b) => a.x * b.y - a.y * b.x;

        /// <summary>Candidate separating axes that this shape contributes against the other.</summary>
        public void Axes(Shape2D other, List<Vector2> into)
        {
            if (circle)
            {
                var d = other.circle ? c - other.c : c - other.Closest(c);
                into.Add(d.sqrMagnitude > 1e-12f ? d.normalized : Vector2.up);
                return;
            }
            int edges = pts.Length == 2 ? 1 : pts.Length;
            for (int i = 0; i < edges; i++)
            {
                var e = pts[(i + 1) % pts.Length] - pts[i];
                if (e.sqrMagnitude < 1e-12f) continue;
                into.Add(new Vector2(-e.y, e.x).normalized);
                if (pts.Length == 2) into.Add(e.normalized);
            }
        }
    }

    internal static class World2D
    {
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        internal static readonly HashSet<(int, int)> ignored = new HashSet<(int, int)>();
        /// <summary>Pairs that touched in the last step (for IsTouching and Enter/Stay/Exit).</summary>
        static Dictionary<(int, int), Pair> contacts = new Dictionary<(int, int), Pair>();
        static readonly Dictionary<Rigidbody2D, Vector2> lastPosition = new Dictionary<Rigidbody2D, Vector2>();
        /// <summary>Distance within which shapes count as touching (world units).</summary>
        const float Skin = 1e-3f;

        class Entry
        {
            public Collider2D col; public Rigidbody2D body; public bool dirty = true;
            List<Shape2D> shapes; Vector2 min, max;
            public List<Shape2D> Shapes { get { if (dirty) Refresh(); return shapes; } }
            public Vector2 Min { get { if (dirty) Refresh(); return min; } }
            public Vector2 Max { get { if (dirty) Refresh(); return max; } }
            void Refresh() { shapes = ShapesOf(col); Union(shapes, out min, out max); dirty = false; }
        }
        class Pair
        {
            public Entry A, B; public bool trigger;
            public Vector2 normal, va, vb; public List<Vector2> points = new List<Vector2>();
        }

        internal static (int, int) Key(Collider2D a, Collider2D b) => a.instanceId < b.instanceId ? (a.instanceId, b.instanceId) : (b.instanceId, a.instanceId);

        static List<Shape2D> ShapesOf(Collider2D c) { var l = new List<Shape2D>(); c.AddShapes(l); return l; }
        static void Union(List<Shape2D> shapes, out Vector2 min, out Vector2 max)
        {
            min = new Vector2(float.MaxValue, float.MaxValue); max = -min;
            foreach (var s in shapes) { min = Vector2.Min(min, s.min); max = Vector2.Max(max, s.max); }
        }
        /// <summary>Takes part in physics: enabled, active, and not on a body that is switched off.</summary>
        static bool Live(Collider2D c, out Rigidbody2D body)
        {
            body = null;
            if (c == null || !c.enabled || !c.gameObject.activeInHierarchy) return false;
            body = c.attachedRigidbody;
            return body == null || body.simulated;
        }
        static bool Dynamic(Rigidbody2D b) => b != null && b.bodyType == RigidbodyType2D.Dynamic;
        static Vector2 Velocity(Rigidbody2D b) => b != null && b.bodyType != RigidbodyType2D.Static ? b.m_Velocity : Vector2.zero;

        // ---- queries -----------------------------------------------------------------------------
        internal static Bounds BoundsOf(Collider2D c)
        {
            var shapes = ShapesOf(c);
            float z = c.transform.position.z;
            if (shapes.Count == 0) return new Bounds(new Vector3(c.transform.position.x, c.transform.position.y, z), Vector3.zero);
            Union(shapes, out var mn, out var mx);
            var b = new Bounds();
            b.SetMinMax(new Vector3(mn.x, mn.y, z), new Vector3(mx.x, mx.y, z));
            return b;
        }
        internal static bool Contains(Collider2D c, Vector2 p) { foreach (var s in ShapesOf(c)) if (s.Contains(p, 0)) return true; return false; }

        internal static float Inertia(Rigidbody2D body)
        {
            Vector2 mn = new Vector2(float.MaxValue, float.MaxValue), mx = -mn;
            foreach (var c in colliders)
                if (c != null && c.attachedRigidbody == body) { var b = BoundsOf(c); mn = Vector2.Min(mn, b.min); mx = Vector2.Max(mx, b.max); }
            var size = mx.x >= mn.x ? mx - mn : Vector2.one;
            // Unity derives inertia from each collider's own shape and density. This takes a solid
            // rectangle spanning the bounds of all the body's colliders. For example, mass 2 over
            // a 1 x 3 box gives 2 * (1 + 9) / 12 ≈ 1.67.
            return Mathf.Max(body.mass * (size.x * size.x + size.y * size.y) / 12f, 1e-4f);
        }

        internal static bool IsTouching(Collider2D a, Collider2D b)
            => a != null && b != null && Live(a, out _) && Live(b, out _) && contacts.ContainsKey(Key(a, b));
        internal static bool IsTouching(Rigidbody2D body, Collider2D other)
        {
            if (body == null || other == null || !Live(other, out _)) return false;
            foreach (var p in contacts.Values)
            {
                if (p.A.col == other && p.A.body != body && p.B.body == body && Live(p.B.col, out _)) return true;
                if (p.B.col == other && p.B.body != body && p.A.body == body && Live(p.A.col, out _)) return true;
            }
            return false;
        }

        static bool Queryable(Collider2D c, int mask, float minDepth, float maxDepth)
        {
            if (!Live(c, out _) || (mask & (1 << c.gameObject.layer)) == 0) return false;
            if (c.isTrigger && !Physics2D.queriesHitTriggers) return false;
            float z = c.transform.position.z;
            return z >= minDepth && z <= maxDepth;
        }

        internal static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int mask, float minDepth, float maxDepth)
        {
            var hit = new RaycastHit2D();
            float bestT = float.MaxValue, bestZ = float.MaxValue;
            bool point = direction.sqrMagnitude < 1e-12f;
            var d = point ? Vector2.zero : direction.normalized;
            if (distance < 0) distance = 0;
            foreach (var c in colliders.ToArray())
            {
                if (!Queryable(c, mask, minDepth, maxDepth)) continue;
                float z = c.transform.position.z;
                foreach (var s in ShapesOf(c))
                {
                    float t; Vector2 n;
                    bool inside = s.Contains(origin, 0);
                    if (inside && !Physics2D.queriesStartInColliders) continue;
                    if (inside || point) { if (!inside) continue; t = 0; n = -d; }
                    else if (!s.Ray(origin, d, distance, out t, out n)) continue;
                    if (t > bestT || (t == bestT && z >= bestZ)) continue;
                    bestT = t; bestZ = z;
                    hit = new RaycastHit2D { collider = c, point = origin + d * t, normal = n, distance = t, fraction = distance > 0 && !float.IsInfinity(distance) ? t / distance : 0 };
                }
            }
            return hit;
        }

        /// <summary>The 2D collider nearest along a 3D ray, each collider lying in the plane of its transform's z.</summary>
        internal static RaycastHit2D RayIntersection(Ray ray, float distance, int mask)
        {
            var hit = new RaycastHit2D();
            float best = float.MaxValue;
            var dir = ray.direction;
            if (Mathf.Abs(dir.z) < 1e-6f) return hit;
            foreach (var c in colliders.ToArray())
            {
                if (!Queryable(c, mask, -Mathf.Infinity, Mathf.Infinity)) continue;
                float t = (c.transform.position.z - ray.origin.z) / dir.z;
                if (t < 0 || t > distance || t >= best) continue;
                var p = ray.GetPoint(t);
                if (!Contains(c, p)) continue;
                best = t;
                hit = new RaycastHit2D { collider = c, point = p, normal = new Vector2(-dir.x, -dir.y), distance = t };
            }
            return hit;
        }

        // ---- the step ------------------------------------------------------------------------------
        internal static void Reset()
        {
            colliders.Clear(); bodies.Clear(); ignored.Clear(); contacts.Clear(); lastPosition.Clear();
            Physics2D.ResetSettings();
        }

        static void Constrain(Rigidbody2D b)
        {
            var k = b.constraints;
            if ((k & RigidbodyConstraints2D.FreezePositionX) != 0) b.m_Velocity.x = 0;
            if ((k & RigidbodyConstraints2D.FreezePositionY) != 0) b.m_Velocity.y = 0;
            if ((k & RigidbodyConstraints2D.FreezeRotation) != 0) b.m_AngularVelocity = 0;
        }
        static Vector2 Mask(Rigidbody2D b, Vector2 d)
        {
            if ((b.constraints & RigidbodyConstraints2D.FreezePositionX) != 0) d.x = 0;
            if ((b.constraints & RigidbodyConstraints2D.FreezePositionY) != 0) d.y = 0;
            return d;
        }
        static void MoveBody(Rigidbody2D b, Vector2 d)
        {
            if (d.x == 0 && d.y == 0) return;
            var t = b.transform; var p = t.position;
            t.position = new Vector3(p.x + d.x, p.y + d.y, p.z);
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            var moved = new Dictionary<Rigidbody2D, Vector2>();
            foreach (var b in bodies.ToArray())
            {
                if (b == null || !b.gameObject.activeInHierarchy || !b.simulated || b.bodyType == RigidbodyType2D.Static) continue;
                if (lastPosition.TryGetValue(b, out var lp) && (lp - (Vector2)b.transform.position).sqrMagnitude > 1e-12f) b.WakeUp();
                moved[b] = Vector2.zero;
                if (b.sleeping) continue;
                if (b.bodyType == RigidbodyType2D.Dynamic)
                {
                    b.m_Velocity += (Physics2D.gravity * b.gravityScale + b.force / b.mass) * dt;
                    b.m_Velocity *= 1f / (1f + dt * b.drag);
                    if (b.torque != 0) b.m_AngularVelocity += b.torque / b.inertia * Mathf.Rad2Deg * dt;
                    b.m_AngularVelocity *= 1f / (1f + dt * b.angularDrag);
                }
                b.force = Vector2.zero; b.torque = 0;
                Constrain(b);
                var d = b.m_Velocity * dt;
                MoveBody(b, d);
                moved[b] = d;
                if (b.m_AngularVelocity != 0) b.transform.Rotate(0, 0, b.m_AngularVelocity * dt, Space.World);
            }

            // Colliders taking part, grouped by body.
            var entries = new List<Entry>();
            var byBody = new Dictionary<Rigidbody2D, List<Entry>>();
            foreach (var c in colliders.ToArray())
            {
                if (!Live(c, out var body)) continue;
                var e = new Entry { col = c, body = body };
                entries.Add(e);
                if (body != null) { if (!byBody.TryGetValue(body, out var l)) byBody[body] = l = new List<Entry>(); l.Add(e); }
            }

            // Candidate pairs: at least one body, not the same body, not ignored, bounding boxes touching
            // (entries sorted by left edge, so the inner loop stops at the first one beyond a's right edge).
            var sorted = new List<Entry>(entries);
            sorted.Sort((x, y) => x.Min.x.CompareTo(y.Min.x));
            var pairs = new List<Pair>();
            for (int i = 0; i < sorted.Count; i++)
                for (int j = i + 1; j < sorted.Count; j++)
                {
                    Entry a = sorted[i], b = sorted[j];
                    if (b.Min.x > a.Max.x + Skin) break;
                    if (a.body == null && b.body == null) continue;
                    if (a.body != null && ReferenceEquals(a.body, b.body)) continue;
                    if (a.Min.y > b.Max.y + Skin || b.Min.y > a.Max.y + Skin) continue;
                    if (ignored.Contains(Key(a.col, b.col))) continue;
                    bool trigger = a.col.isTrigger || b.col.isTrigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body)) continue;
                    pairs.Add(new Pair { A = a, B = b, trigger = trigger, va = Velocity(a.body), vb = Velocity(b.body) });
                }

            // Solid contacts: push dynamic bodies apart and remove the approaching velocity.
            int iterations = Math.Max(4, Physics2D.positionIterations);
            for (int it = 0; it < iterations; it++)
                foreach (var p in pairs)
                {
                    if (p.trigger) continue;
                    Entry a = p.A, b = p.B;
                    if (!Manifold(a, b, Moved(moved, a.body) - Moved(moved, b.body), out var n, out float pen, out _, out _)) continue;
                    float ia = Dynamic(a.body) ? 1f / a.body.mass : 0, ib = Dynamic(b.body) ? 1f / b.body.mass : 0;
                    if (ia + ib == 0) continue;
                    if (pen > Skin) { if (ia > 0 && a.body.sleeping) a.body.WakeUp(); if (ib > 0 && b.body.sleeping) b.body.WakeUp(); }
                    if (pen > 0)
                    {
                        // The body that moved into the contact this step takes the correction; otherwise split by mass.
                        float wa = ia > 0 ? Mathf.Max(0, -Vector2.Dot(Moved(moved, a.body), n)) : 0, wb = ib > 0 ? Mathf.Max(0, Vector2.Dot(Moved(moved, b.body), n)) : 0;
                        if (wa + wb < 1e-6f) { wa = ia; wb = ib; }
                        if (wa > 0) { MoveBody(a.body, Mask(a.body, n * (pen * wa / (wa + wb)))); foreach (var e in byBody[a.body]) e.dirty = true; }
                        if (wb > 0) { MoveBody(b.body, Mask(b.body, -n * (pen * wb / (wa + wb)))); foreach (var e in byBody[b.body]) e.dirty = true; }
                    }
                    float vn = Vector2.Dot(Velocity(a.body) - Velocity(b.body), n);
                    if (vn >= 0) continue;
                    // Normal impulse (with bounciness), then friction up to friction x normal impulse.
                    float jn = -(1 + Mathf.Max(Material(a).bounciness, Material(b).bounciness)) * vn / (ia + ib);
                    var t = new Vector2(-n.y, n.x);
                    float mu = Mathf.Sqrt(Material(a).friction * Material(b).friction);
                    float jt = Mathf.Clamp(-Vector2.Dot(Velocity(a.body) - Velocity(b.body), t) / (ia + ib), -mu * jn, mu * jn);
                    var j = n * jn + t * jt;
                    if (ia > 0) { a.body.m_Velocity += j * ia; Constrain(a.body); }
                    if (ib > 0) { b.body.m_Velocity -= j * ib; Constrain(b.body); }
                }

            // What touches now, with contact points for solid pairs.
            var now = new Dictionary<(int, int), Pair>();
            foreach (var p in pairs)
            {
                if (!Manifold(p.A, p.B, Vector2.zero, out var n, out _, out var sa, out var sb)) continue;
                if (!p.trigger) { p.normal = n; ContactPoints(sa, sb, n, p.points); }
                now[Key(p.A.col, p.B.col)] = p;
            }

            // Bodies that rest fall asleep after half a second, as in Unity.
            lastPosition.Clear();
            foreach (var b in moved.Keys)
            {
                if (b.bodyType == RigidbodyType2D.Dynamic && !b.sleeping)
                {
                    if (b.m_Velocity.sqrMagnitude < 1e-4f && Mathf.Abs(b.m_AngularVelocity) < 2f) { b.sleepTime += dt; if (b.sleepTime >= 0.5f) b.Sleep(); }
                    else b.sleepTime = 0;
                }
                lastPosition[b] = b.transform.position;
            }

            var before = contacts;
            contacts = now;
            foreach (var kv in before)
                if (!now.ContainsKey(kv.Key))
                {
                    var p = kv.Value;
                    p.points.Clear();
                    if (Dynamic(p.A.body)) p.A.body.WakeUp();
                    if (Dynamic(p.B.body)) p.B.body.WakeUp();
                    Send(p, "Exit");
                }
            foreach (var kv in now)
            {
                var p = kv.Value;
                if (!before.ContainsKey(kv.Key)) Send(p, "Enter");
                else if ((p.A.body == null || p.A.body.sleeping) && (p.B.body == null || p.B.body.sleeping)) continue;
                else Send(p, "Stay");
            }
        }
        static Vector2 Moved(Dictionary<Rigidbody2D, Vector2> moved, Rigidbody2D b) => b != null && moved.TryGetValue(b, out var d) ? d : Vector2.zero;

        static readonly PhysicsMaterial2D defaultMaterial = new PhysicsMaterial2D();
        static PhysicsMaterial2D Material(Entry e) => e.col.sharedMaterial ?? (e.body != null ? e.body.sharedMaterial : null) ?? defaultMaterial;

        /// <summary>The deepest overlap between two colliders' shapes: n pushes a out of b by pen
        /// (negative pen: apart, but within Skin). rel is a's motion relative to b in this step, so a
        /// body that passed deep into a thin collider is pushed back the way it came.</summary>
        static bool Manifold(Entry a, Entry b, Vector2 rel, out Vector2 n, out float pen, out Shape2D sa, out Shape2D sb)
        {
            n = Vector2.zero; pen = float.MinValue; sa = sb = null;
            bool any = false;
            foreach (var x in a.Shapes)
                foreach (var y in b.Shapes)
                {
                    if (x.min.x > y.max.x + Skin || y.min.x > x.max.x + Skin || x.min.y > y.max.y + Skin || y.min.y > x.max.y + Skin) continue;
                    if (!Sat(x, y, rel, out var nn, out float pp) || pp <= pen) continue;
                    n = nn; pen = pp; sa = x; sb = y; any = true;
                }
            return any;
        }

        static readonly List<Vector2> axes = new List<Vector2>();
        static bool Sat(Shape2D a, Shape2D b, Vector2 rel, out Vector2 n, out float pen)
        {
            axes.Clear(); a.Axes(b, axes); b.Axes(a, axes);
            n = Vector2.up; pen = float.MaxValue;
            Vector2 nPrev = Vector2.up; float penPrev = float.MaxValue; bool sidePrev = false;
            foreach (var u in axes)
            {
                a.Project(u, out float a0, out float a1); b.Project(u, out float b0, out float b1);
                float up = b1 - a0, down = a1 - b0;
                if (up < -Skin || down < -Skin) return false;
                if (up < pen) { pen = up; n = u; }
                if (down < pen) { pen = down; n = -u; }
                // Axes on which a was clear of b before this step's motion: the contact came across one of them.
                float r = Vector2.Dot(rel, u);
                if (up + r <= Skin && up < penPrev) { penPrev = up; nPrev = u; sidePrev = true; }
                else if (down - r <= Skin && down < penPrev) { penPrev = down; nPrev = -u; sidePrev = true; }
            }
            if (sidePrev) { n = nPrev; pen = penPrev; }
            return true;
        }

        static void ContactPoints(Shape2D a, Shape2D b, Vector2 n, List<Vector2> into)
        {
            into.Clear();
            if (a.circle) { into.Add(a.c - n * a.r); return; }
            if (b.circle) { into.Add(b.c + n * b.r); return; }
            const float tol = Skin * 4;
            foreach (var v in a.pts) if (b.pts.Length >= 3 ? b.Contains(v, tol) : (b.Closest(v) - v).sqrMagnitude <= tol * tol) AddPoint(into, v);
            foreach (var v in b.pts) if (a.pts.Length >= 3 ? a.Contains(v, tol) : (a.Closest(v) - v).sqrMagnitude <= tol * tol) AddPoint(into, v);
            if (into.Count == 0)
            {
                Vector2 sa = a.pts[0], sb = b.pts[0];
                foreach (var v in a.pts) if (Vector2.Dot(v, n) < Vector2.Dot(sa, n)) sa = v;
                foreach (var v in b.pts) if (Vector2.Dot(v, n) > Vector2.Dot(sb, n)) sb = v;
                into.Add((sa + sb) * 0.5f);
            }
            if (into.Count > 2)
            {
                // Keep the two points farthest apart along the contact surface.
                var t = new Vector2(-n.y, n.x);
                Vector2 lo = into[0], hi = into[0];
                foreach (var v in into) { if (Vector2.Dot(v, t) < Vector2.Dot(lo, t)) lo = v; if (Vector2.Dot(v, t) > Vector2.Dot(hi, t)) hi = v; }
                into.Clear(); into.Add(lo); into.Add(hi);
            }
        }
        static void AddPoint(List<Vector2> l, Vector2 p) { foreach (var q in l) if ((q - p).sqrMagnitude < Skin * Skin) return; l.Add(p); }

        // ---- messages --------------------------------------------------------------------------------
        static void Send(Pair p, string phase)
        {
            if (p.trigger)
            {
                Engine.SendContact(p.A.col, p.A.body, "OnTrigger" + phase + "2D", p.B.col);
                Engine.SendContact(p.B.col, p.B.body, "OnTrigger" + phase + "2D", p.A.col);
                return;
            }
            Engine.SendContact(p.A.col, p.A.body, "OnCollision" + phase + "2D", MakeCollision(p.A, p.B, p.normal, p.vb - p.va, p.points));
            Engine.SendContact(p.B.col, p.B.body, "OnCollision" + phase + "2D", MakeCollision(p.B, p.A, -p.normal, p.va - p.vb, p.points));
        }
        static Collision2D MakeCollision(Entry me, Entry other, Vector2 n, Vector2 rel, List<Vector2> points)
        {
            var c = new Collision2D { collider = other.col, otherCollider = me.col, rigidbody = other.body, otherRigidbody = me.body, relativeVelocity = rel };
            c.m_Contacts = new ContactPoint2D[points.Count];
            for (int i = 0; i < points.Count; i++)
                c.m_Contacts[i] = new ContactPoint2D { point = points[i], normal = n, relativeVelocity = rel, collider = other.col, otherCollider = me.col, rigidbody = other.body, otherRigidbody = me.body };
            return c;
        }
    }
}
