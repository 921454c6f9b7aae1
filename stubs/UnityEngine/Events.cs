// Stands in for the engine's UnityEngine.Events: UnityEvent with listeners and prefab-set calls.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        // Calls set by a prefab: copied (and re-targeted) by Instantiate, unlike runtime listeners.
        internal readonly List<(Object target, MethodInfo method)> persistent = new List<(Object, MethodInfo)>();
        protected readonly List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(Object target, MethodInfo method) => persistent.Add((target, method));
        /// <summary>
        /// Only a method with no parameters, or one that takes the event's own argument, is called
        /// here, while Unity's persistent calls can also pass a fixed argument set in the
        /// Inspector.
        /// </summary>
        protected void CallPersistent(object arg)
        {
            foreach (var (target, method) in persistent.ToArray())
                if (target)
                    try { method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { arg }); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
        internal UnityEventBase CloneFor(Func<Object, Object> remap)
        {
            var c = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent) c.persistent.Add((remap(p.target), p.method));
            return c;
        }
        public void RemoveAllListeners() => listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveListener(UnityAction call) => listeners.Remove(call);
        public void Invoke()
        {
            CallPersistent(null);
            foreach (UnityAction d in listeners.ToArray()) d();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveListener(UnityAction<T0> call) => listeners.Remove(call);
        public void Invoke(T0 arg0)
        {
            CallPersistent(arg0);
            foreach (UnityAction<T0> d in listeners.ToArray()) d(arg0);
        }
    }
}
