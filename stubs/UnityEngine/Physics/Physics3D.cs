// Stand-in for the Unity engine: 3D physics API (Rigidbody, Collider, BoxCollider, MeshCollider, Physics,
// RaycastHit, Collision, ContactPoint, ForceMode). The simulation is World3D.
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public class Rigidbody : Component
    {
        [SerializeField] float m_Mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public float maxAngularVelocity = 7f;
        [NonSerialized] internal Vector3 m_Velocity, m_AngularVelocity;

        public Vector3 velocity { get => m_Velocity; set => m_Velocity = value; }
        /// <summary>In radians per second, world space.</summary>
        public Vector3 angularVelocity { get => m_AngularVelocity; set => m_AngularVelocity = value; }
        public float mass { get => m_Mass; set => m_Mass = Mathf.Max(value, 1e-7f); }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            m_Velocity += Change(force, mode, m_Mass);
        }
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Unity divides torque by the body's inertia tensor, so it turns bodies of equal mass
            // but different shape at different rates; here they turn alike.
            m_AngularVelocity += Change(torque, mode, m_Mass);
        }
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) => AddTorque(transform.TransformDirection(torque), mode);
        /// <summary>The velocity change one call makes (forces act over one fixed step; inertia is taken as the mass).</summary>
        static Vector3 Change(Vector3 v, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Impulse: return v / mass;
                case ForceMode.VelocityChange: return v;
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                default: return v * (Time.fixedDeltaTime / mass);
            }
        }

        internal override void OnAttached() => World3D.bodies.Add(this);
        internal override void EngineDisable() { m_Velocity = Vector3.zero; m_AngularVelocity = Vector3.zero; }
        internal override void EngineDestroy() => World3D.bodies.Remove(this);
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] bool m_IsTrigger;
        internal Collider() { }

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        /// <summary>The nearest Rigidbody up the hierarchy.</summary>
        public Rigidbody attachedRigidbody => gameObject?.GetComponentInParent<Rigidbody>();
        public Bounds bounds => World3D.WorldBounds(this);

        /// <summary>The collider's box in its transform's local space.</summary>
        internal virtual Bounds LocalBox => new Bounds(Vector3.zero, Vector3.one);

        internal override void OnAttached() => World3D.colliders.Add(this);
        internal override void EngineDestroy() => World3D.colliders.Remove(this);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox => new Bounds(center, size);
    }

    /// <summary>Taken as the box of its mesh's bounds (a unit box without a mesh).</summary>
    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex;
        /// <summary>
        /// Unity collides against the mesh's triangles, or their convex hull when convex is set.
        /// Here convex changes nothing, and contacts and hits land on this bounds box.
        /// </summary>
        internal override Bounds LocalBox => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    /// <summary>A contact as seen by one side: collider and rigidbody are the other side's.</summary>
    public class Collision
    {
        internal ContactPoint[] m_Contacts = new ContactPoint[0];
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public Transform transform => rigidbody != null ? rigidbody.transform : collider?.transform;
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider?.gameObject;
        public ContactPoint[] contacts => (ContactPoint[])m_Contacts.Clone();
        public int contactCount => m_Contacts.Length;
        public ContactPoint GetContact(int index) => m_Contacts[index];
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>The nearest collider along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => World3D.Raycast(ray, maxDistance, layerMask, queriesHitTriggers, out hitInfo);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        internal static void ResetSettings() { gravity = new Vector3(0, -9.81f, 0); queriesHitTriggers = true; }
    }
}
