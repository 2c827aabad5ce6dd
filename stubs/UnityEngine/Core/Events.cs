// Stand-in for the Unity engine: UnityEvent. Listeners added by the scene (persistent ones: a target and a
// method name) are cloned with Instantiate and re-pointed at the clone; runtime listeners are not, as in Unity.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    public abstract class UnityEventBase
    {
        internal class Persistent { public Object target; public string method; public object[] args; }
        [NonSerialized] internal List<Persistent> persistent = new List<Persistent>();
        [NonSerialized] internal List<Delegate> runtime = new List<Delegate>();

        /// <summary>A listener as the scene file stores it: a target object, a method name and fixed arguments.
        /// With no fixed arguments the event's own argument is passed to a one-parameter method.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) => persistent.Add(new Persistent { target = target, method = method, args = args });
        public int GetPersistentEventCount() => persistent.Count;
        public Object GetPersistentTarget(int i) => persistent[i].target;
        public string GetPersistentMethodName(int i) => persistent[i].method;
        public void RemoveAllListeners() => runtime.Clear();

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var c = (UnityEventBase)MemberwiseClone();
            c.runtime = new List<Delegate>();
            c.persistent = new List<Persistent>();
            foreach (var p in persistent)
                c.persistent.Add(new Persistent { target = p.target != null && map.TryGetValue(p.target, out var m) ? m : p.target, method = p.method, args = p.args });
            return c;
        }

        /// <summary>
        /// A listener that throws is logged here and the remaining listeners still run; in Unity
        /// the exception leaves Invoke and later listeners are skipped.
        /// </summary>
        protected void InvokeAll(object[] eventArgs)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.target == null) continue;
                object[] a = p.args != null && p.args.Length > 0 ? p.args : eventArgs;
                MethodInfo m = null;
                foreach (var mi in p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                    if (mi.Name == p.method && mi.GetParameters().Length == a.Length) { m = mi; break; }
                if (m == null)
                    foreach (var mi in p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (mi.Name == p.method && mi.GetParameters().Length == 0) { m = mi; a = new object[0]; break; }
                if (m == null)
                {
                    var prop = p.target.GetType().GetProperty(p.method);
                    if (prop != null && a.Length == 1) { prop.SetValue(p.target, a[0]); continue; }
                    Debug.LogError("UnityEvent: no method " + p.method + " on " + p.target.GetType().Name);
                    continue;
                }
                try { var r = m.Invoke(m.IsStatic ? null : p.target, a); if (r is System.Collections.IEnumerator e && p.target is MonoBehaviour mb) mb.StartCoroutine(e); }
                catch (TargetInvocationException ex) { StandIn.Engine.LogException(ex.InnerException ?? ex); }
            }
            foreach (var d in runtime.ToArray())
            {
                try { d.DynamicInvoke(eventArgs); }
                catch (TargetInvocationException ex) { StandIn.Engine.LogException(ex.InnerException ?? ex); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);
        public void RemoveListener(UnityAction call) => runtime.Remove(call);
        public void Invoke() => InvokeAll(new object[0]);
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0> call) => runtime.Remove(call);
        public void Invoke(T0 arg0) => InvokeAll(new object[] { arg0 });
    }

    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) => runtime.Add(call);
        public void RemoveListener(UnityAction<T0, T1> call) => runtime.Remove(call);
        public void Invoke(T0 arg0, T1 arg1) => InvokeAll(new object[] { arg0, arg1 });
    }
}
