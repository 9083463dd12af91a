// Stand-in for the Unity engine (UnityEngine.Events): delegates and events whose listeners really run. An event
// also holds the persistent calls that a scene or prefab file sets (see PrefabLoader); they run before the
// listeners added by code, as in the engine.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>The calls set in the scene: a method of a component, with its fixed arguments (or none).</summary>
    public abstract class UnityEventBase
    {
        private readonly List<PersistentCall> persistentCalls = new List<PersistentCall>();

        private class PersistentCall
        {
            public Object target;
            public MethodInfo method;
            public object[] arguments;
        }

        internal void AddPersistentCall(Object target, MethodInfo method, object[] arguments)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = method, arguments = arguments });
        }

        // A call whose target was destroyed is skipped.
        protected void InvokePersistentCalls()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!Object.IsNull(call.target))
                {
                    EngineHost.Call(call.target, call.method, call.arguments);
                }
            }
        }
    }

    /// <summary>A list of listeners called in the order they were added.</summary>
    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void RemoveAllListeners() { listeners.Clear(); }

        public void Invoke()
        {
            InvokePersistentCalls();
            foreach (UnityAction call in listeners.ToArray())
            {
                call();
            }
        }
    }

    /// <summary>A list of one-argument listeners called in the order they were added.</summary>
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistentCalls();
            foreach (UnityAction<T0> call in listeners.ToArray())
            {
                call(arg0);
            }
        }
    }
}
