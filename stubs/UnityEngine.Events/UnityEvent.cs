// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime listeners.
using System.Collections.Generic;

namespace UnityEngine.Events {
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>Holds the runtime listeners of an event; invoking calls a snapshot in the order added.</summary>
    public abstract class UnityEventBase {
        protected readonly List<System.Delegate> listeners = new List<System.Delegate>();

        protected void Add(System.Delegate call) {
            if (call != null) { listeners.Add(call); }
        }

        // Like Unity, every registration of an equal delegate is removed.
        protected void Remove(System.Delegate call) {
            listeners.RemoveAll(d => d.Equals(call));
        }

        public void RemoveAllListeners() {
            listeners.Clear();
        }
    }

    public class UnityEvent : UnityEventBase {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }

        public void Invoke() {
            foreach (System.Delegate d in listeners.ToArray()) { ((UnityAction)d)(); }
        }
    }

    public class UnityEvent<T0> : UnityEventBase {
        public void AddListener(UnityAction<T0> call) { Add(call); }

        public void Invoke(T0 arg0) {
            foreach (System.Delegate d in listeners.ToArray()) { ((UnityAction<T0>)d)(arg0); }
        }
    }
}
