// Stand-in for the Unity engine: Resources. A TextAsset is the file under the resources folder at that path
// (any extension, case ignored); a prefab comes from the host's registry by path; art is a blank
// placeholder of the asked type named after its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        [NonSerialized] byte[] m_bytes = new byte[0];
        public TextAsset() { }
        public TextAsset(string text) { m_bytes = Encoding.UTF8.GetBytes(text ?? ""); }
        internal TextAsset(byte[] bytes, string name) { m_bytes = bytes; this.name = name; }
        public string text
        {
            get
            {
                int start = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_bytes, start, m_bytes.Length - start);
            }
        }
        public byte[] bytes => m_bytes;
        public long dataSize => m_bytes.Length;
        public override string ToString() => text;
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;
        public Object asset => m_asset;
    }

    public static class Resources
    {
        public static Object Load(string path) => Engine.LoadResource(path, null);
        public static Object Load(string path, Type systemTypeInstance) => Engine.LoadResource(path, systemTypeInstance);
        public static T Load<T>(string path) where T : Object => Engine.LoadResource(path, typeof(T)) as T;
        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, null);
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_asset = Engine.LoadResource(path, type) };
            // The request is finished before it is returned in this stub, while Unity's request
            // completes on a later frame.
            r.Finish();
            return r;
        }
        public static T[] LoadAll<T>(string path) where T : Object { var l = Engine.LoadAllResources(path, typeof(T)); var r = new T[l.Count]; for (int i = 0; i < r.Length; i++) r[i] = (T)l[i]; return r; }
        public static Object[] LoadAll(string path) => Engine.LoadAllResources(path, typeof(Object)).ToArray();
        public static Object[] LoadAll(string path, Type t) => Engine.LoadAllResources(path, t).ToArray();
        /// <summary>
        /// Does nothing in this stub; Unity frees the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object o) { }
        /// <summary>
        /// Reports done at once and frees nothing here, unlike Unity, which unloads assets nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { var op = new AsyncOperation(); op.Finish(); return op; }
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        static string resourcesRoot;
        /// <summary>The folder that plays Unity's Resources folder: RESOURCES_PATH, else Resources beside the program.</summary>
        public static string ResourcesRoot
        {
            get => resourcesRoot ?? (resourcesRoot = Environment.GetEnvironmentVariable("RESOURCES_PATH") ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Resources"));
            set => resourcesRoot = value;
        }

        static readonly Dictionary<string, Func<GameObject>> prefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Type> artTypes = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, int> sheetSizes = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Registers the builder of a prefab at a Resources path; it is built once, as an asset, when first loaded.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { prefabBuilders[path] = build; prefabs.Remove(path); }
        /// <summary>Says what kind of art lies at a path, for loads that do not name a type.</summary>
        public static void RegisterArt(Type type, params string[] paths) { foreach (var p in paths) artTypes[p] = type; }
        /// <summary>Says how many sprites a sprite sheet at a path holds (one unless registered).</summary>
        public static void RegisterSpriteSheet(string path, int count) => sheetSizes[path] = count;

        public static GameObject GetPrefab(string path)
        {
            if (prefabs.TryGetValue(path, out var go) && go != null) return go;
            if (!prefabBuilders.TryGetValue(path, out var b)) return null;
            go = BuildAsset(b);
            prefabs[path] = go;
            return go;
        }

        internal static Object LoadResource(string path, Type type)
        {
            if (path == null) return null;
            path = path.Replace('\\', '/').Trim('/');
            if (type == null || type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var go = GetPrefab(path);
                if (go != null)
                {
                    if (type == null || type == typeof(Object) || type == typeof(GameObject)) return go;
                    return go.GetComponent(type);
                }
                if (type != null && type != typeof(Object)) return null;
            }
            if (type == null || type == typeof(Object) || type == typeof(TextAsset))
            {
                var file = FindResourceFile(path);
                if (file != null) return new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                if (type == typeof(TextAsset)) return null;
                if (!artTypes.TryGetValue(path, out type)) return null;
            }
            return Placeholder(path, type);
        }

        internal static List<Object> LoadAllResources(string path, Type type)
        {
            path = path.Replace('\\', '/').Trim('/');
            var l = new List<Object>();
            if (type == typeof(Sprite))
            {
                int n = sheetSizes.TryGetValue(path, out var c) ? c : 1;
                string baseName = Path.GetFileName(path);
                for (int i = 0; i < n; i++) l.Add(Placeholder(path + "#" + i, typeof(Sprite), baseName + "_" + i));
                return l;
            }
            var one = LoadResource(path, type);
            if (one != null) l.Add(one);
            return l;
        }

        /// <summary>The file for a Resources path, matched without its extension and ignoring case; null if none.</summary>
        public static string FindResourceFile(string path)
        {
            string dir = ResourcesRoot;
            var parts = path.Split('/');
            for (int i = 0; i < parts.Length; i++)
            {
                if (!Directory.Exists(dir)) return null;
                bool last = i == parts.Length - 1;
                string found = null;
                if (last)
                {
                    foreach (var f in Directory.GetFiles(dir))
                    {
                        var fn = Path.GetFileName(f);
                        if (string.Equals(Path.GetFileNameWithoutExtension(fn), parts[i], StringComparison.OrdinalIgnoreCase) || string.Equals(fn, parts[i], StringComparison.OrdinalIgnoreCase)) { found = f; break; }
                    }
                    return found;
                }
                foreach (var d in Directory.GetDirectories(dir))
                    if (string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) { found = d; break; }
                if (found == null) return null;
                dir = found;
            }
            return null;
        }

        static Object Placeholder(string key, Type type, string name = null)
        {
            string k = type.FullName + ":" + key;
            if (placeholders.TryGetValue(k, out var o) && o != null) return o;
            if (type.IsAbstract) return null;
            o = (Object)Activator.CreateInstance(type, true);
            o.name = name ?? Path.GetFileName(key);
            placeholders[k] = o;
            return o;
        }
    }
}
