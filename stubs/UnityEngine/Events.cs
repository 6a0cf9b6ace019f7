// Stand-in for the Unity engine: UnityEvent and UnityAction; listeners are called in the order they were added.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// Keeps the runtime listeners of an event. Invoke calls a copy of the list, so a listener that
    /// adds or removes listeners changes the next call only (as in Unity).
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        // Made on first use: a copy made without running constructors (cloning) starts with none.
        private List<Delegate> _listeners;

        private List<Delegate> Listeners => _listeners ?? (_listeners = new List<Delegate>());

        protected void AddDelegate(Delegate d)
        {
            if (d != null) Listeners.Add(d);
        }

        /// <summary>Removes every registration of the listener (Unity removes all matches).</summary>
        protected void RemoveDelegate(Delegate d)
        {
            Listeners.RemoveAll(l => l.Equals(d));
        }

        protected Delegate[] Snapshot() => Listeners.ToArray();

        public void RemoveAllListeners() => Listeners.Clear();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);

        public void Invoke()
        {
            foreach (Delegate d in Snapshot()) ((UnityAction)d)();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in Snapshot()) ((UnityAction<T0>)d)(arg0);
        }
    }
}
