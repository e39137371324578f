// Stand-in for UnityEngine.Events (headless): UnityEvent with runtime and persistent (inspector) listeners, UnityAction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    /// <summary>
    /// Invoke calls the persistent listeners first and then a copy of the runtime listeners. Each
    /// persistent call reflects the first method with that name that takes no more parameters than
    /// were given, passes it the leading arguments, and rethrows the listener's own exception.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> calls = new List<Delegate>();
        internal readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

        // Host-facing: the inspector's wiring, a method called by name; Instantiate keeps it, pointed at the clone.
        public void AddPersistentListener(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }

        protected void InvokePersistent(params object[] args)
        {
            foreach (var p in persistent.ToArray())
            {
                if (p.Key == null) continue;
                var m = p.Key.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                    .First(x => x.Name == p.Value && x.GetParameters().Length <= args.Length);
                try { m.Invoke(p.Key, args.Take(m.GetParameters().Length).ToArray()); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void RemoveListener(UnityAction call) { calls.Remove(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction a in calls.ToArray()) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { calls.Remove(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> a in calls.ToArray()) a(arg0); }
    }
}
