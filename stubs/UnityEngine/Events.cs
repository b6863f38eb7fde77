// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners and persistent
// ones (target object + method name + optional argument, as the editor saves them); persistent ones run first.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        class Persistent { public Object target; public string method; public object argument; public MethodInfo found; }
        List<Persistent> persistent = new List<Persistent>();

        // what the editor saves when a listener is wired in the inspector
        public void AddPersistentListener(Object target, string methodName, object argument = null) =>
            persistent.Add(new Persistent { target = target, method = methodName, argument = argument });
        public int GetPersistentEventCount() => persistent.Count;

        protected void InvokePersistent(object[] dynamicArgs)
        {
            foreach (var p in persistent.ToList())
            {
                if (p.target == null) continue;
                var args = p.argument != null ? new[] { p.argument } : dynamicArgs;
                var methods = p.found == null ? p.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
                // A method is matched by name and parameter count only, taking the first found,
                // else a parameterless one of that name, where Unity matches the saved parameter
                // types.
                var mi = p.found ??= methods.FirstOrDefault(m => m.Name == p.method && m.GetParameters().Length == args.Length)
                    ?? methods.FirstOrDefault(m => m.Name == p.method && m.GetParameters().Length == 0);
                if (mi == null) { EngineHost.Print($"log: missing method {p.target.GetType().Name}.{p.method}"); continue; }
                mi.Invoke(p.target, mi.GetParameters().Length == 0 ? null : args);
            }
        }

        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var p in persistent)
                copy.persistent.Add(new Persistent { target = p.target != null && map.TryGetValue(p.target, out var t) ? t : p.target, method = p.method, argument = p.argument });
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        UnityAction calls;
        public void AddListener(UnityAction call) => calls += call;
        public void RemoveListener(UnityAction call) => calls -= call;
        public void RemoveAllListeners() => calls = null;
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            calls?.Invoke();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        UnityAction<T0> calls;
        public void AddListener(UnityAction<T0> call) => calls += call;
        public void RemoveListener(UnityAction<T0> call) => calls -= call;
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            calls?.Invoke(arg0);
        }
    }

    // two arguments, persistent listeners only (ProCamera2DRooms' room events)
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void Invoke(T0 arg0, T1 arg1) => InvokePersistent(new object[] { arg0, arg1 });
    }
}
