// Stand-in for the Unity engine: the host-side control of the stand-in (not a Unity type).
// It keeps the live objects, runs the frame loop (Start, FixedUpdate and physics, input events, Update,
// coroutines, Invoke, LateUpdate, rendering messages, OnGUI, end of frame, destroys) and sends messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.StandIn
{
    public static partial class Engine
    {
        internal class Invocation { public string method; public float due; public float rate; }

        static readonly List<GameObject> all = new List<GameObject>();
        static readonly List<Transform> roots = new List<Transform>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Behaviour> startQueue = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
        internal static int deferDepth;
        static int assetDepth;

        /// <summary>Length of one frame in seconds (1/60 unless the host says otherwise).</summary>
        public static float FrameDuration = 1f / 60f;
        /// <summary>Exceptions thrown by game code during messages and coroutines, in order.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        /// <summary>When set, every Debug.Log line is written to standard error as well.</summary>
        public static bool EchoLog = Environment.GetEnvironmentVariable("STANDIN_LOG") == "1";

        internal static bool Deferring => deferDepth > 0;
        internal static bool BuildingAsset => assetDepth > 0;

        // ---- registry ----------------------------------------------------------------------------
        internal static void RegisterGameObject(GameObject go)
        {
            if (BuildingAsset) { go.isAsset = true; return; }
            go.sceneHandle = TargetSceneHandle();
            all.Add(go);
        }
        internal static void AddRoot(Transform t) { if (!t.gameObject.isAsset && !roots.Contains(t)) roots.Add(t); }
        internal static void RemoveRoot(Transform t) => roots.Remove(t);
        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var r in roots) { if (r == t) return i; if (r.gameObject.sceneHandle == t.gameObject.sceneHandle) i++; }
            return -1;
        }
        internal static void SetRootIndex(Transform t, int index)
        {
            roots.Remove(t);
            int n = 0, at = roots.Count;
            for (int i = 0; i < roots.Count; i++)
            {
                if (roots[i].gameObject.sceneHandle != t.gameObject.sceneHandle) continue;
                if (n == index) { at = i; break; }
                n++;
            }
            roots.Insert(at, t);
        }
        /// <summary>Live scene objects (not assets, not destroyed), active or not, in creation order.</summary>
        public static IEnumerable<GameObject> LiveObjects() { foreach (var g in all.ToArray()) if (!g.destroyed) yield return g; }
        /// <summary>Root objects of every loaded scene, in hierarchy order.</summary>
        public static IEnumerable<GameObject> RootObjects() { foreach (var r in roots.ToArray()) if (!r.destroyed) yield return r.gameObject; }

        internal static List<GameObject> Subtree(GameObject go, bool includeInactive)
        {
            var l = new List<GameObject>();
            void Walk(GameObject g) { l.Add(g); foreach (var c in g.m_transform.children.ToArray()) if (includeInactive || c.gameObject.m_active) Walk(c.gameObject); }
            Walk(go);
            return l;
        }
        /// <summary>Every object in hierarchy order (roots, then depth first).</summary>
        public static List<GameObject> HierarchyOrder(bool includeInactive)
        {
            var l = new List<GameObject>();
            foreach (var r in roots.ToArray()) if (!r.destroyed && (includeInactive || r.gameObject.m_active)) l.AddRange(Subtree(r.gameObject, includeInactive));
            return l;
        }

        internal static GameObject FindGameObject(string name)
        {
            if (name == null) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                var parts = name.Trim('/').Split(new[] { '/' }, 2);
                foreach (var g in HierarchyOrder(false))
                {
                    if (g.name != parts[0] || (rooted && g.transform.parent != null)) continue;
                    var t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (var g in HierarchyOrder(false)) if (g.name == name) return g;
            return null;
        }

        internal static List<Object> FindObjects(Type t, bool includeInactive)
        {
            var l = new List<Object>();
            foreach (var g in HierarchyOrder(includeInactive))
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (t == typeof(GameObject) || t == typeof(Object)) { l.Add(g); if (t == typeof(GameObject)) continue; }
                foreach (var c in g.components) if (t.IsInstanceOfType(c) && !c.destroyed) l.Add(c);
            }
            return l;
        }

        /// <summary>Builds objects as assets (prefabs): they get no messages and are not in any scene.</summary>
        public static GameObject BuildAsset(Func<GameObject> build)
        {
            assetDepth++;
            try { return build(); } finally { assetDepth--; }
        }

        internal static void ReplaceTransform(GameObject go, Transform nt)
        {
            var old = go.m_transform;
            nt.m_gameObject = go;
            nt.m_localRotation = old.m_localRotation; nt.m_localScale = old.m_localScale;
            nt.m_parent = old.m_parent;
            if (old.m_parent != null) { int i = old.m_parent.children.IndexOf(old); old.m_parent.children[i] = nt; }
            else { int i = roots.IndexOf(old); if (i >= 0) roots[i] = nt; }
            foreach (var c in old.children) { c.m_parent = nt; nt.children.Add(c); }
            go.components[0] = nt;
            go.m_transform = nt;
            nt.localPosition = old.m_localPosition;
            old.destroyed = true;
        }

        // ---- lifecycle ---------------------------------------------------------------------------
        internal static void Activate(GameObject go)
        {
            if (Deferring || go.isAsset || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) return;
                if (!c.destroyed) ActivateComponent(c);
            }
            foreach (var ch in go.m_transform.children.ToArray())
                if (ch.gameObject.m_active && go.activeInHierarchy) Activate(ch.gameObject);
        }

        internal static void ActivateComponent(Component c)
        {
            var go = c.gameObject;
            if (c is Behaviour b)
            {
                if (!b.awoken)
                {
                    b.awoken = true;
                    if (b is MonoBehaviour mb) { behaviours.Add(mb); Send(mb, "Awake"); }
                    if (c.destroyed || !go.activeInHierarchy) return;
                }
                if (b.enabled && !b.enabledState)
                {
                    b.enabledState = true;
                    b.EngineEnable();
                    if (b is MonoBehaviour) Send(b, "OnEnable");
                    if (!b.started && !b.startQueued && !c.destroyed) { b.startQueued = true; startQueue.Add(b); }
                }
            }
            else c.EngineEnable();
        }

        internal static void DisableComponent(Behaviour b)
        {
            if (!b.enabledState) return;
            b.enabledState = false;
            b.EngineDisable();
            if (b is MonoBehaviour) Send(b, "OnDisable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.destroyed) continue;
                if (c is Behaviour b) { DisableComponent(b); if (b is MonoBehaviour mb) foreach (var co in mb.coroutines.ToArray()) StopCoroutine(co); }
                else c.EngineDisable();
            }
            foreach (var ch in go.m_transform.children.ToArray()) if (ch.gameObject.m_active) Deactivate(ch.gameObject);
        }

        internal static void ScheduleDestroy(Object o, float t)
        {
            if (t > 0) { delayedDestroys.Add(new KeyValuePair<Object, float>(o, Time.time + t)); return; }
            if (o.destroyPending) return;
            o.destroyPending = true;
            destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var g in Subtree(go, true))
                {
                    foreach (var c in g.components.ToArray()) DestroyComponentState(c);
                    g.destroyed = true;
                    all.Remove(g);
                }
                var t = go.m_transform;
                if (t.m_parent != null) t.m_parent.children.Remove(t); else roots.Remove(t);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is Behaviour b && b.enabledState) DisableComponent(b);
                else if (!(c is Behaviour) && c.gameObject != null && c.gameObject.activeInHierarchy) c.EngineDisable();
                DestroyComponentState(c);
                c.gameObject?.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyComponentState(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken) Send(mb, "OnDestroy");
                foreach (var co in mb.coroutines.ToArray()) StopCoroutine(co);
                mb.invokes.Clear();
                behaviours.Remove(mb);
            }
            c.EngineDestroy();
            c.destroyed = true;
        }

        // ---- messages ----------------------------------------------------------------------------
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo FindMethod(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var m)) return m;
            for (var ty = t; ty != null && ty != typeof(MonoBehaviour) && ty != typeof(object); ty = ty.BaseType)
            {
                foreach (var mi in ty.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.IsGenericMethodDefinition && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length > m.GetParameters().Length)) m = mi;
                if (m != null) break;
            }
            methodCache[(t, name)] = m;
            return m;
        }

        /// <summary>Sends a Unity message to one behaviour; true if it has a method of that name.</summary>
        public static bool Send(Object target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return false;
            Invoke(target, m, arg);
            return true;
        }

        static void Invoke(Object target, MethodInfo m, object arg)
        {
            try
            {
                var ps = m.GetParameters();
                object r = m.Invoke(target, ps.Length == 1 ? new[] { arg } : null);
                // Any message whose method returns IEnumerator runs as a coroutine here, Update
                // and Awake included. Unity does this only for Start and event messages, and logs
                // an error for the others.
                if (r is IEnumerator e && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) StartCoroutine(mb, e, null);
            }
            catch (TargetInvocationException ex) { LogException(ex.InnerException ?? ex); }
            catch (ArgumentException ex) { LogException(ex); }
        }

        /// <summary>Sends a message to every enabled behaviour on one object (Unity's messages from the engine).</summary>
        public static bool SendMessageTo(GameObject go, string name, object arg = null)
        {
            bool any = false;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) any |= Send(mb, name, arg);
            return any;
        }
        /// <summary>Sends an engine event message (mouse, trigger, collision, visibility) to the active behaviours of one object.</summary>
        public static void SendEvent(GameObject go, string name, object arg = null)
        {
            if (go == null || go.destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && (mb.enabled || IsCollisionMessage(name)) && go.activeInHierarchy)
                    Send(mb, name, arg);
        }
        static bool IsCollisionMessage(string n) => n.StartsWith("OnCollision") || n.StartsWith("OnTrigger");

        public static void LogException(Exception ex)
        {
            Errors.Add(ex);
            Debug.LogException(ex);
        }

        // ---- coroutines --------------------------------------------------------------------------
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator e, string methodName)
        {
            var c = new Coroutine { owner = owner, root = e, methodName = methodName };
            c.stack.Push(e);
            owner.coroutines.Add(c);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (c.done) return;
            c.done = true;
            coroutines.Remove(c);
            c.owner?.coroutines.Remove(c);
        }

        static void Advance(Coroutine c)
        {
            c.waitFor = null;
            while (!c.done)
            {
                if (c.stack.Count == 0) { StopCoroutine(c); return; }
                var top = c.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { LogException(ex); StopCoroutine(c); return; }
                if (c.done) return;
                if (!moved) { c.stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitFor = y;
                c.suspendedFrame = Time.frameCount;
                if (y is WaitForSeconds w) c.resumeAt = Time.time + w.m_Seconds;
                return;
            }
        }

        static bool Ready(Coroutine c, bool endOfFrame, bool fixedStep)
        {
            var y = c.waitFor;
            if (y is WaitForEndOfFrame) return endOfFrame;
            if (y is WaitForFixedUpdate) return fixedStep;
            if (endOfFrame || fixedStep) return false;
            if (c.suspendedFrame >= Time.frameCount) return false;
            switch (y)
            {
                case WaitForSeconds _: return Time.time >= c.resumeAt;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                default: return true;
            }
        }

        static void ResumeCoroutines(bool endOfFrame, bool fixedStep)
        {
            foreach (var c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner == null || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { StopCoroutine(c); continue; }
                if (Ready(c, endOfFrame, fixedStep)) Advance(c);
            }
        }

        // ---- the frame -----------------------------------------------------------------------------
        static partial void StepPhysics();
        static partial void StepMouseEvents();
        static partial void StepUIEvents();
        static partial void StepAnimation();
        static partial void StepRendering();
        static partial void StepGUI();
        static partial void StepAudio();
        static partial void ResetPhysics();
        static partial void ResetUI();
        static partial void ResetRendering();
        static partial void ResetAudio();

        static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var q = startQueue.ToArray();
                startQueue.Clear();
                foreach (var b in q)
                {
                    b.startQueued = false;
                    if (b.destroyed || b.started || !b.enabled || !b.gameObject.activeInHierarchy) continue;
                    b.started = true;
                    if (b is MonoBehaviour) Send(b, "Start");
                }
            }
        }

        static void CallAll(string name)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                var m = FindMethod(mb.GetType(), name);
                if (m != null) Invoke(mb, m, null);
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || mb.invokes.Count == 0) continue;
                foreach (var inv in mb.invokes.ToArray())
                {
                    if (inv.due > Time.time || mb.destroyed) continue;
                    if (inv.rate > 0) inv.due += inv.rate; else mb.invokes.Remove(inv);
                    var m = FindMethod(mb.GetType(), inv.method);
                    if (m != null) Invoke(mb, m, null); else Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + inv.method + " couldn't be called.");
                }
            }
        }

        /// <summary>Runs one frame of the game.</summary>
        public static void Step()
        {
            Time.BeginFrame(FrameDuration);
            ProcessSceneLoads();
            Input.BeginFrame();
            RunStarts();
            while (Time.fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
            {
                Time.BeginFixed();
                try
                {
                    RunStarts();
                    CallAll("FixedUpdate");
                    StepPhysics();
                    ResumeCoroutines(false, true);
                }
                finally { Time.EndFixed(); }
            }
            StepMouseEvents();
            StepUIEvents();
            RunStarts();
            CallAll("Update");
            ResumeCoroutines(false, false);
            RunInvokes();
            foreach (var d in delayedDestroys.ToArray())
                if (d.Value <= Time.time) { delayedDestroys.Remove(d); ScheduleDestroy(d.Key, 0); }
            StepAnimation();
            CallAll("LateUpdate");
            StepAudio();
            StepRendering();
            StepGUI();
            ResumeCoroutines(true, false);
            ProcessDestroys();
        }

        public static void Frames(int n) { for (int i = 0; i < n; i++) Step(); }

        /// <summary>Runs frames until the condition holds (or the limit passes); true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 3600)
        {
            for (int i = 0; i < maxFrames; i++) { if (condition()) return true; Step(); }
            return condition();
        }

        static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var q = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in q) DestroyNow(o);
            }
        }

        /// <summary>Destroys every object and clears the engine's state: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var r in roots.ToArray()) if (!r.destroyed) DestroyNow(r.gameObject);
            all.Clear(); roots.Clear(); behaviours.Clear(); startQueue.Clear(); coroutines.Clear();
            destroyQueue.Clear(); delayedDestroys.Clear(); Errors.Clear();
            deferDepth = 0; assetDepth = 0;
            ResetScenes();
            Time.Reset();
            Input.Reset();
            Application.ResetState();
            PlayerPrefs.Reload();
            ResetPhysics(); ResetUI(); ResetRendering(); ResetAudio();
        }
    }
}
