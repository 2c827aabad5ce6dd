// Stand-in for the Unity engine: GameObject.CreatePrimitive (a named object with a built-in mesh, renderer and collider).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject
    {
        static readonly Dictionary<PrimitiveType, Mesh> primitiveMeshes = new Dictionary<PrimitiveType, Mesh>();
        internal static void ResetPrimitiveMeshes() => primitiveMeshes.Clear();

        static Mesh PrimitiveMesh(PrimitiveType type)
        {
            if (primitiveMeshes.TryGetValue(type, out var m) && m != null) return m;
            Vector3 size;
            switch (type)
            {
                case PrimitiveType.Quad: size = new Vector3(1, 1, 0); break;
                case PrimitiveType.Plane: size = new Vector3(10, 0, 10); break;
                case PrimitiveType.Capsule: case PrimitiveType.Cylinder: size = new Vector3(1, 2, 1); break;
                default: size = Vector3.one; break;
            }
            m = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, size) };
            if (type == PrimitiveType.Quad)
            {
                m.vertices = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) };
                m.uv = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) };
                m.triangles = new[] { 0, 3, 1, 3, 0, 2 };
            }
            return primitiveMeshes[type] = m;
        }

        /// <summary>An object named after the primitive ("Cube", "Quad"...) with a MeshFilter holding the
        /// built-in mesh, a MeshRenderer with the default material, and the matching collider.</summary>
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var mesh = PrimitiveMesh(type);
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>().sharedMaterial = Renderer.DefaultMaterial;
            // The stand-in has no SphereCollider or CapsuleCollider: a sphere, capsule or cylinder gets no collider.
            if (type == PrimitiveType.Cube) go.AddComponent<BoxCollider>();
            else if (type == PrimitiveType.Quad || type == PrimitiveType.Plane) go.AddComponent<MeshCollider>().sharedMesh = mesh;
            return go;
        }
    }
}
