// Stand-in for the Unity engine: Instantiate. Clones a whole hierarchy with its components' serialized
// field values and re-points references inside the clone at the cloned parts, as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine.StandIn
{
    static class Cloner
    {
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // A plain asset (material, sprite and the like): a field-by-field copy.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.deferDepth++;
            GameObject root;
            try
            {
                root = CloneTree(srcGo, map);
                foreach (var kv in map)
                    if (kv.Key is Component sc && !(sc is Transform)) CopyFields(sc, kv.Value, map);
                root.name = srcGo.name + "(Clone)";
                var t = root.transform;
                if (parent != null) t.SetParent(parent, false);
                if (pos.HasValue) { t.position = pos.Value; t.rotation = rot ?? Quaternion.identity; }
                else if (parent != null && worldSpace) { t.position = srcGo.transform.position; t.rotation = srcGo.transform.rotation; }
            }
            finally { Engine.deferDepth--; }
            if (!Engine.Deferring) Engine.Activate(root);
            return original is GameObject ? (Object)root : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.m_active = src.m_active;
            go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic;
            map[src] = go;
            CopyTransform(src.transform, go.transform);
            map[src.transform] = go.transform;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.m_gameObject = go;
                go.components.Add(nc);
                nc.OnAttached();
                map[c] = nc;
            }
            foreach (var ch in src.transform.children)
            {
                if (ch.destroyed) continue;
                var cc = CloneTree(ch.gameObject, map);
                cc.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static void CopyTransform(Transform s, Transform d)
        {
            if (s is RectTransform sr && d is RectTransform dr)
            {
                dr.m_anchorMin = sr.m_anchorMin; dr.m_anchorMax = sr.m_anchorMax; dr.m_anchoredPosition = sr.m_anchoredPosition;
                dr.m_sizeDelta = sr.m_sizeDelta; dr.m_pivot = sr.m_pivot; dr.m_z = sr.m_z;
            }
            else d.m_localPosition = s.m_localPosition;
            d.m_localRotation = s.m_localRotation;
            d.m_localScale = s.m_localScale;
        }

        static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();

        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized].
        /// Engine types copy every field they do not mark [NonSerialized].</summary>
        static List<FieldInfo> Fields(Type t)
        {
            if (fieldCache.TryGetValue(t, out var l)) return l;
            l = new List<FieldInfo>();
            for (var ty = t; ty != null && ty != typeof(Object) && ty != typeof(object); ty = ty.BaseType)
            {
                bool eng = ty.Assembly == engineAssembly;
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) continue;
                    if (!eng && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!eng && !Serializable(f.FieldType)) continue;
                    l.Add(f);
                }
            }
            fieldCache[t] = l;
            return l;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            // Lists and arrays whose elements are themselves lists or arrays pass this check,
            // though Unity does not serialize such nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            if (t.Assembly == engineAssembly) return true;
            return t.IsSerializable && !t.IsGenericType && !t.IsInterface && !t.IsAbstract;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : uo;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (depth > 10) return null;
            if (v is Array arr)
            {
                var na = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) nl.Add(CopyValue(e, map, depth + 1));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) nd[e.Key] = CopyValue(e.Value, map, depth + 1);
                return nd;
            }
            if (v is Events.UnityEventBase ev) return ev.CloneFor(map);
            if (typeof(Delegate).IsAssignableFrom(t)) return null;
            if (t.IsValueType && t.Assembly == engineAssembly) return v;
            object copy = t.IsValueType ? Activator.CreateInstance(t) : FormatterServices.GetUninitializedObject(t);
            // Nested objects copy every field not marked [NonSerialized], private ones included,
            // and dictionaries are copied as well. Unity serializes only public or
            // [SerializeField] fields here, as on the component itself, and never dictionaries.
            foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsNotSerialized) continue;
                f.SetValue(copy, CopyValue(f.GetValue(v), map, depth + 1));
            }
            return copy;
        }
    }
}
