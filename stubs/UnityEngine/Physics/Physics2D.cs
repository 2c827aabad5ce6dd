// Stand-in for the Unity engine: 2D physics API (Rigidbody2D, the 2D colliders, Physics2D queries and
// settings, Collision2D, ContactPoint2D, RaycastHit2D, PhysicsMaterial2D). The simulation is World2D.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D { Dynamic = 0, Kinematic = 1, Static = 2 }
    public enum ForceMode2D { Force = 0, Impulse = 1 }
    [Flags] public enum RigidbodyConstraints2D { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezeRotation = 4, FreezePosition = 3, FreezeAll = 7 }

    public sealed class PhysicsMaterial2D : Object
    {
        public float bounciness;
        public float friction = 0.4f;
        public PhysicsMaterial2D() { }
        public PhysicsMaterial2D(string name) { this.name = name; }
    }

    public sealed class Rigidbody2D : Component
    {
        [SerializeField] RigidbodyType2D m_BodyType;
        [SerializeField] float m_Mass = 1f;
        [SerializeField] RigidbodyConstraints2D m_Constraints;
        [SerializeField] bool m_Simulated = true;
        public float gravityScale = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public PhysicsMaterial2D sharedMaterial;
        [NonSerialized] internal Vector2 m_Velocity, force;
        [NonSerialized] internal float m_AngularVelocity, torque, sleepTime;
        [NonSerialized] internal bool sleeping;

        public Vector2 velocity { get => m_Velocity; set { m_Velocity = value; if (value != Vector2.zero) WakeUp(); } }
        public float angularVelocity { get => m_AngularVelocity; set { m_AngularVelocity = value; if (value != 0) WakeUp(); } }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-4f); }
        /// <summary>Rotational inertia, from the size of the body's colliders.</summary>
        public float inertia => World2D.Inertia(this);
        public RigidbodyType2D bodyType { get => m_BodyType; set { if (m_BodyType == value) return; m_BodyType = value; if (value == RigidbodyType2D.Static) { m_Velocity = Vector2.zero; m_AngularVelocity = 0; } force = Vector2.zero; torque = 0; WakeUp(); } }
        public bool isKinematic { get => m_BodyType == RigidbodyType2D.Kinematic; set => bodyType = value ? RigidbodyType2D.Kinematic : RigidbodyType2D.Dynamic; }
        public RigidbodyConstraints2D constraints { get => m_Constraints; set => m_Constraints = value; }
        public bool freezeRotation
        {
            get => (m_Constraints & RigidbodyConstraints2D.FreezeRotation) != 0;
            set => m_Constraints = value ? m_Constraints | RigidbodyConstraints2D.FreezeRotation : m_Constraints & ~RigidbodyConstraints2D.FreezeRotation;
        }
        public bool simulated { get => m_Simulated; set => m_Simulated = value; }
        public Vector2 position { get => transform.position; set { var p = transform.position; transform.position = new Vector3(value.x, value.y, p.z); WakeUp(); } }
        public float rotation { get => transform.eulerAngles.z; set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); WakeUp(); } }

        public void AddForce(Vector2 f) => AddForce(f, ForceMode2D.Force);
        public void AddForce(Vector2 f, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_Velocity += f / m_Mass; else force += f;
            WakeUp();
        }
        public void AddTorque(float t) => AddTorque(t, ForceMode2D.Force);
        public void AddTorque(float t, ForceMode2D mode)
        {
            if (m_BodyType != RigidbodyType2D.Dynamic) return;
            if (mode == ForceMode2D.Impulse) m_AngularVelocity += t / inertia * Mathf.Rad2Deg; else torque += t;
            WakeUp();
        }
        /// <summary>
        /// This moves the transform at once, like setting position. Unity instead moves the body
        /// during the next physics step.
        /// </summary>
        public void MovePosition(Vector2 p) => position = p;
        /// <summary>
        /// This rotates the transform at once, like setting rotation. Unity instead applies the
        /// rotation during the next physics step.
        /// </summary>
        public void MoveRotation(float angle) => rotation = angle;
        public void Sleep() { sleeping = true; sleepTime = 0; m_Velocity = Vector2.zero; m_AngularVelocity = 0; force = Vector2.zero; torque = 0; }
        public void WakeUp() { sleeping = false; sleepTime = 0; }
        public bool IsSleeping() => sleeping;
        public bool IsAwake() => !sleeping;
        /// <summary>True if any collider of this body touched the given collider in the last physics step.</summary>
        public bool IsTouching(Collider2D collider) => World2D.IsTouching(this, collider);

        internal override void OnAttached() => World2D.bodies.Add(this);
        internal override void EngineDisable() { m_Velocity = Vector2.zero; m_AngularVelocity = 0; force = Vector2.zero; torque = 0; }
        internal override void EngineDestroy() => World2D.bodies.Remove(this);
    }

    public class Collider2D : Behaviour
    {
        [SerializeField] bool m_IsTrigger;
        public Vector2 offset;
        public PhysicsMaterial2D sharedMaterial;
        internal Collider2D() { }

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>The nearest Rigidbody2D up the hierarchy; the collider moves with it.</summary>
        public Rigidbody2D attachedRigidbody => gameObject?.GetComponentInParent<Rigidbody2D>();
        public Bounds bounds => World2D.BoundsOf(this);
        public bool IsTouching(Collider2D collider) => World2D.IsTouching(this, collider);
        public bool OverlapPoint(Vector2 point) => World2D.Contains(this, point);

        /// <summary>The collider's shapes in world space: convex polygons (or segments) and circles.</summary>
        internal virtual void AddShapes(List<Shape2D> into) { }
        internal Vector2 World(Vector2 local) => transform.TransformPoint(new Vector3(local.x + offset.x, local.y + offset.y, 0));

        internal override void OnAttached() => World2D.colliders.Add(this);
        internal override void EngineDestroy() => World2D.colliders.Remove(this);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override void AddShapes(List<Shape2D> into)
        {
            float x = size.x / 2, y = size.y / 2;
            into.Add(Shape2D.Polygon(new[] { World(new Vector2(-x, -y)), World(new Vector2(x, -y)), World(new Vector2(x, y)), World(new Vector2(-x, y)) }));
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override void AddShapes(List<Shape2D> into)
        {
            var s = transform.lossyScale;
            into.Add(Shape2D.Circle(World(Vector2.zero), radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y))));
        }
    }

    /// <summary>One path, taken as a convex polygon for contacts (points queries use the exact outline).</summary>
    public class PolygonCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };
        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = value == null ? new Vector2[0] : (Vector2[])value.Clone(); }
        internal override void AddShapes(List<Shape2D> into)
        {
            if (m_Points.Length == 0) return;
            var w = new Vector2[m_Points.Length];
            for (int i = 0; i < w.Length; i++) w[i] = World(m_Points[i]);
            into.Add(Shape2D.Polygon(w));
        }
    }

    /// <summary>A chain of segments; each segment is a shape of its own.</summary>
    public class EdgeCollider2D : Collider2D
    {
        [SerializeField] Vector2[] m_Points = { new Vector2(-0.5f, 0), new Vector2(0.5f, 0) };
        public Vector2[] points { get => (Vector2[])m_Points.Clone(); set => m_Points = value == null || value.Length < 2 ? m_Points : (Vector2[])value.Clone(); }
        internal override void AddShapes(List<Shape2D> into)
        {
            for (int i = 0; i + 1 < m_Points.Length; i++) into.Add(Shape2D.Polygon(new[] { World(m_Points[i]), World(m_Points[i + 1]) }));
        }
    }

    public struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
    }

    /// <summary>A contact as seen by one side: collider and rigidbody are the other side's.</summary>
    public class Collision2D
    {
        internal ContactPoint2D[] m_Contacts = new ContactPoint2D[0];
        public Collider2D collider { get; internal set; }
        public Collider2D otherCollider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }
        public Rigidbody2D otherRigidbody { get; internal set; }
        public Vector2 relativeVelocity { get; internal set; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public ContactPoint2D[] contacts => (ContactPoint2D[])m_Contacts.Clone();
        public int contactCount => m_Contacts.Length;
        public ContactPoint2D GetContact(int index) => m_Contacts[index];
        public int GetContacts(ContactPoint2D[] into) { int n = Math.Min(into.Length, m_Contacts.Length); Array.Copy(m_Contacts, into, n); return n; }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector2 gravity { get; set; } = new Vector2(0, -9.81f);
        public static int velocityIterations { get; set; } = 8;
        public static int positionIterations { get; set; } = 3;
        public static float baumgarteScale { get; set; } = 0.2f;
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;

        /// <summary>The first collider along the ray (a zero direction finds a collider containing the origin).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers, float minDepth = -Mathf.Infinity, float maxDepth = Mathf.Infinity)
            => World2D.Raycast(origin, direction, distance, layerMask, minDepth, maxDepth);
        public static RaycastHit2D GetRayIntersection(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => World2D.RayIntersection(ray, distance, layerMask);

        public static void IgnoreCollision(Collider2D a, Collider2D b) => IgnoreCollision(a, b, true);
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore)
        {
            if (a == null || b == null) throw new ArgumentNullException(a == null ? "collider1" : "collider2");
            var k = World2D.Key(a, b);
            if (ignore) World2D.ignored.Add(k); else World2D.ignored.Remove(k);
        }
        public static bool GetIgnoreCollision(Collider2D a, Collider2D b) => a != null && b != null && World2D.ignored.Contains(World2D.Key(a, b));

        internal static void ResetSettings()
        {
            gravity = new Vector2(0, -9.81f); velocityIterations = 8; positionIterations = 3; baumgarteScale = 0.2f;
            queriesHitTriggers = true; queriesStartInColliders = true;
        }
    }
}
