// Stand-in for the Unity engine's UnityEventBase: the listener lists shared by UnityEvent and UnityEvent<T...>.
// Persistent calls (what the inspector wires up; the host adds them with Player.AddPersistentListener) are kept as
// target object + method name, so Instantiate's copy points them at the copied target, as the engine does. Runtime
// listeners (AddListener) are not serialized and so are not copied by Instantiate, as in the engine. Persistent calls
// run first, then runtime listeners, over a snapshot of the lists.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [Serializable]
        private class PersistentCall
        {
            public Object m_Target;
            public string m_MethodName;
        }

        [SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> m_RuntimeCalls;

        private List<Delegate> RuntimeCalls => m_RuntimeCalls ?? (m_RuntimeCalls = new List<Delegate>());

        protected abstract Type[] ArgumentTypes { get; }

        public int GetPersistentEventCount()
        {
            return m_PersistentCalls == null ? 0 : m_PersistentCalls.Count;
        }

        public void RemoveAllListeners()
        {
            RuntimeCalls.Clear();
        }

        protected void AddCall(Delegate call)
        {
            if (call != null) RuntimeCalls.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            if (call != null) RuntimeCalls.RemoveAll(d => d.Equals(call));
        }

        internal void AddPersistentCall(Delegate call)
        {
            if (call == null) throw new ArgumentNullException(nameof(call));
            var target = call.Target as Object;
            if (target == null || call.Method.IsStatic)
                throw new ArgumentException("A persistent listener must be a method of a UnityEngine.Object, as in the inspector.");
            if (m_PersistentCalls == null) m_PersistentCalls = new List<PersistentCall>();
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = call.Method.Name });
        }

        protected void InvokeCalls(object[] args)
        {
            if (m_PersistentCalls != null)
            {
                foreach (var call in m_PersistentCalls.ToArray())
                {
                    if (call.m_Target == null) continue;
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    MethodInfo method = call.m_Target.GetType().GetMethod(call.m_MethodName, flags, null, ArgumentTypes, null);
                    if (method != null)
                    {
                        Call(method, call.m_Target, args);
                        continue;
                    }
                    method = call.m_Target.GetType().GetMethod(call.m_MethodName, flags, null, Type.EmptyTypes, null);
                    if (method != null) Call(method, call.m_Target, new object[0]);
                }
            }
            if (m_RuntimeCalls == null) return;
            foreach (var call in m_RuntimeCalls.ToArray()) Call(call, args);
        }

        private static void Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        private static void Call(Delegate call, object[] args)
        {
            try
            {
                call.DynamicInvoke(args);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }
}
