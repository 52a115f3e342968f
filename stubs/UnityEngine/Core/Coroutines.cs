// Stand-in for the Unity engine's coroutines and yield instructions: a coroutine runs to its first yield when
// started and is resumed by the frame loop (Engine.RunFrame) when what it waits for has come.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float m_WaitUntil = -1f;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }

        public override bool keepWaiting
        {
            get
            {
                if (m_WaitUntil < 0f) m_WaitUntil = Time.realtimeSinceStartup + waitTime;
                bool wait = Time.realtimeSinceStartup < m_WaitUntil;
                if (!wait) m_WaitUntil = -1f;
                return wait;
            }
        }

        public override void Reset() { m_WaitUntil = -1f; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => !m_Predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting => m_Predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public virtual bool isDone => m_IsDone;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else
                {
                    m_Completed += value;
                    if (!Engine.s_WatchedOperations.Contains(this)) Engine.s_WatchedOperations.Add(this);
                }
            }
            remove => m_Completed -= value;
        }

        // Marks the operation done and raises completed (stand-ins of other operations call this too).
        internal protected void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            var handler = m_Completed;
            m_Completed = null;
            handler?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal readonly List<Coroutine> m_Waiters = new List<Coroutine>();
        object m_Wait;           // what the coroutine waits for
        int m_ResumeFrame;       // for yield null: the first frame it may resume in
        float m_ResumeTime;      // for WaitForSeconds

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            owner.m_Coroutines.Add(c);
            Engine.s_Coroutines.Add(c);
            c.Step();
            return c;
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
            Engine.s_Coroutines.Remove(this);
        }

        // Whether what the coroutine waits for has come (phase: the normal resume after Update, or end of frame).
        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (m_Wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            switch (m_Wait)
            {
                case null: return Time.frameCount >= m_ResumeFrame;
                case WaitForSeconds _: return Time.frameCount >= m_ResumeFrame && Time.time >= m_ResumeTime;
                case Coroutine other: return other.m_Done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes in the next frame's pass after Update, and that
                // includes WaitForFixedUpdate; Unity resumes a WaitForFixedUpdate after the next
                // physics step.
                default: return Time.frameCount >= m_ResumeFrame;
            }
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        internal void Step()
        {
            int guard = 0;
            while (!m_Done)
            {
                if (m_Stack.Count == 0) { Finish(); return; }
                var top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Finish();
                    return;
                }
                if (m_Done) return;   // stopped from inside
                if (!moved)
                {
                    m_Stack.Pop();
                    continue;
                }
                if (top is CustomYieldInstruction)
                {
                    // MoveNext returned keepWaiting == true: ask again next frame
                    Wait(null);
                    return;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    if (++guard > 10000) { Wait(null); return; }
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is Coroutine other && other.m_Done)
                {
                    if (++guard > 10000) { Wait(null); return; }
                    continue;
                }
                if (current is Coroutine running && !running.m_Done)
                    running.m_Waiters.Add(this);
                if (current is AsyncOperation op && op.isDone)
                {
                    if (++guard > 10000) { Wait(null); return; }
                    continue;
                }
                Wait(current);
                return;
            }
        }

        void Wait(object what)
        {
            m_Wait = what;
            m_ResumeFrame = Time.frameCount + 1;
            if (what is WaitForSeconds w) m_ResumeTime = Time.time + w.m_Seconds;
        }

        // A coroutine that waited for this one goes on in the same frame, as in the engine.
        void Finish()
        {
            if (m_Done) return;
            m_Done = true;
            m_Stack.Clear();
            m_Owner.m_Coroutines.Remove(this);
            Engine.s_Coroutines.Remove(this);
            var waiters = m_Waiters.ToArray();
            m_Waiters.Clear();
            foreach (var w in waiters)
                if (!w.m_Done && w.m_Wait == this)
                    w.Step();
        }
    }
}
