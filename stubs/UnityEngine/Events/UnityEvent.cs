// Stand-in for the Unity engine's UnityEvent and UnityEvent<T0>, UnityEvent<T0, T1> (UnityEngine.Events).
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        protected override Type[] ArgumentTypes => Type.EmptyTypes;

        public void AddListener(UnityAction call) { AddCall(call); }

        public void RemoveListener(UnityAction call) { RemoveCall(call); }

        public void Invoke() { InvokeCalls(new object[0]); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0) };

        public void AddListener(UnityAction<T0> call) { AddCall(call); }

        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

        public void Invoke(T0 arg0) { InvokeCalls(new object[] { arg0 }); }
    }

    /// <summary>
    /// Unlike Unity's, this two-argument event has no RemoveListener; only RemoveAllListeners drops
    /// its listeners.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase
    {
        protected override Type[] ArgumentTypes => new[] { typeof(T0), typeof(T1) };

        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }

        public void Invoke(T0 arg0, T1 arg1) { InvokeCalls(new object[] { arg0, arg1 }); }
    }
}
