// The player's registry: the scene builders and Resources prefabs of the app, found by their attributes.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

namespace Player
{
    /// <summary>Marks a static method that builds a scene's objects (what the scene file holds).</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SceneAttribute : Attribute
    {
        public readonly string Name; public readonly int Order;
        public SceneAttribute(string name, int order = 100) { Name = name; Order = order; }
    }

    /// <summary>Marks a static method returning the GameObject of a prefab at a Resources path.</summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class PrefabAttribute : Attribute
    {
        public readonly string Path;
        public PrefabAttribute(string path) { Path = path; }
    }

    /// <summary>Marks a static method that registers art kinds and sprite sheets with the engine.</summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssetsAttribute : Attribute { }

    public static class Registry
    {
        public static void RegisterAll()
        {
            var methods = typeof(Registry).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).ToList();
            foreach (var m in methods.Where(m => m.GetCustomAttribute<SceneAttribute>() != null).OrderBy(m => m.GetCustomAttribute<SceneAttribute>().Order))
            {
                var mm = m;
                Engine.RegisterScene(m.GetCustomAttribute<SceneAttribute>().Name, () => mm.Invoke(null, null));
            }
            foreach (var m in methods)
                foreach (var p in m.GetCustomAttributes<PrefabAttribute>())
                {
                    var mm = m;
                    Engine.RegisterPrefab(p.Path, () => (GameObject)mm.Invoke(null, null));
                }
            foreach (var m in methods.Where(m => m.GetCustomAttribute<AssetsAttribute>() != null)) m.Invoke(null, null);
        }
    }
}
