// Stand-in for the Unity engine: UnityEvent and UnityAction. Listeners wired in a scene (persistent ones, as the
// editor's UnityEventTools adds them) are copied by Instantiate; listeners added at run time are not.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    /// <summary>
    /// Listeners sit in two lists. The persistent ones come through UnityEventTools, and
    /// CopyPersistentTo copies them, rebinding any whose target the map names. The runtime ones are
    /// cleared by RemoveAllListeners. Invoke calls persistent, then runtime listeners from a
    /// snapshot and logs the inner exception of any that throws.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>();
        readonly List<Delegate> _runtime = new List<Delegate>();

        protected void Add(Delegate d) { if (d != null) _runtime.Add(d); }

        protected void Remove(Delegate d)
        {
            int i = _runtime.FindLastIndex(x => x.Equals(d));
            if (i >= 0) _runtime.RemoveAt(i);
        }

        internal void AddPersistent(Delegate d) { persistent.Add(d); }

        public void RemoveAllListeners() { _runtime.Clear(); }

        protected void Call(params object[] args)
        {
            foreach (var d in persistent.Concat(_runtime).ToList())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        internal void CopyPersistentTo(UnityEventBase copy, Dictionary<object, object> map)
        {
            foreach (var d in persistent)
            {
                if (d.Target != null && map.TryGetValue(d.Target, out var target))
                    copy.persistent.Add(Delegate.CreateDelegate(d.GetType(), target, d.Method));
                else
                    copy.persistent.Add(d);
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Call(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Call(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Call(arg0, arg1); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Call(arg0, arg1, arg2); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>What the editor does when a listener is wired in the inspector: the scene builders use it.</summary>
    public static class UnityEventTools
    {
        public static void AddPersistentListener(UnityEvent unityEvent, UnityAction call) { unityEvent.AddPersistent(call); }
    }
}
