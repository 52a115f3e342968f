// Stand-in for the Unity engine's player loop and object bookkeeping: the live objects, the lifecycle messages
// (found by reflection, private ones included), the frame order, and destruction at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        internal static readonly List<Transform> s_Roots = new List<Transform>();
        internal static readonly List<Component> s_Components = new List<Component>();
        internal static readonly List<ScriptableObject> s_ScriptableObjects = new List<ScriptableObject>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        // Operations whose completed event has listeners; finished ones raise it at the start of a frame.
        internal static readonly List<AsyncOperation> s_WatchedOperations = new List<AsyncOperation>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        static float s_FixedAccumulator;
        internal static bool s_InFrame;

        // ---- registration ----

        internal static void RegisterGameObject(GameObject go)
        {
            s_GameObjects.Add(go);
            s_Roots.Add(go.m_Transform);
            if (go.m_Loading) s_Loading.Add(go);
        }

        // Objects a scene builder made: like a scene file's objects they get Awake/OnEnable once the whole
        // scene is there (after the builder returns), with the fields the builder set.
        static readonly List<GameObject> s_Loading = new List<GameObject>();

        internal static void FinishLoading()
        {
            var made = s_Loading.ToArray();
            s_Loading.Clear();
            foreach (var go in made) go.m_Loading = false;
            foreach (var go in made)
                if (!go.m_Destroyed) ReconcileTree(go);
        }

        internal static void RegisterComponent(Component c) => s_Components.Add(c);

        internal static void RegisterScriptableObject(ScriptableObject so) => s_ScriptableObjects.Add(so);

        internal static void StartScriptableObject(ScriptableObject so)
        {
            CallMessage(so, "Awake");
            if (!so.m_Destroyed && !so.m_EnabledCalled)
            {
                so.m_EnabledCalled = true;
                CallMessage(so, "OnEnable");
            }
        }

        internal static IEnumerable<GameObject> LiveGameObjects() =>
            s_GameObjects.Where(g => !g.m_Destroyed && !g.m_IsAsset).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool includeInactive)
        {
            if (type == typeof(GameObject))
                return LiveGameObjects().Where(g => includeInactive || g.activeInHierarchy).Cast<Object>().ToList();
            var found = new List<Object>();
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object))
                found.AddRange(s_ScriptableObjects.Where(s => !s.m_Destroyed && type.IsInstanceOfType(s)));
            if (!typeof(ScriptableObject).IsAssignableFrom(type))
                foreach (var go in LiveGameObjects())
                    if (includeInactive || go.activeInHierarchy)
                        foreach (var c in go.m_Components)
                            if (type.IsInstanceOfType(c)) found.Add(c);
            return found;
        }

        internal static Type FindTypeByName(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var t = Type.GetType(name, false);
            if (t != null) return t;
            var assemblies = AppDomain.CurrentDomain.GetAssemblies();
            foreach (var a in assemblies)
            {
                t = a.GetType(name, false);
                if (t != null) return t;
            }
            foreach (var a in assemblies)
            {
                Type[] types;
                try { types = a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var x in types)
                    if (x.Name == name) return x;
            }
            return null;
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (s_Methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
                foreach (var candidate in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (candidate.Name == name && candidate.GetParameters().Length == parameterCount && !candidate.IsGenericMethodDefinition)
                    {
                        m = candidate;
                        break;
                    }
            s_Methods[key] = m;
            return m;
        }

        internal static object Call(Object target, MethodInfo method, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static object CallMessage(Object target, string name)
        {
            var m = FindMethod(target.GetType(), name, 0);
            return m == null ? null : Call(target, m, null);
        }

        // Sends a message to the active, awake components of one object.
        internal static void SendMessage(GameObject go, string name)
        {
            if (go == null || go.m_Destroyed || !go.activeInHierarchy) return;
            foreach (var c in go.m_Components.ToArray())
                if (c.m_Awoken && !c.m_Destroyed && (!(c is Behaviour b) || b.enabled))
                    CallMessage(c, name);
        }

        internal static void SendToAll(string name)
        {
            foreach (var c in s_Components.ToArray())
                if (c.m_EnabledCalled && !c.m_Destroyed)
                    CallMessage(c, name);
        }

        // ---- lifecycle ----

        // Brings one component's Awake/OnEnable/OnDisable state in line with its object's active state.
        internal static void Reconcile(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject == null || c.m_GameObject.m_Loading) return;
            var go = c.m_GameObject;
            if (!c.m_Awoken && go.activeInHierarchy)
            {
                c.m_Awoken = true;
                CallMessage(c, "Awake");
                if (c.m_Destroyed) return;
            }
            bool active = go.activeInHierarchy;
            bool shouldEnable = c.m_Awoken && active && (!(c is Behaviour b) || b.enabled);
            if (shouldEnable && !c.m_EnabledCalled)
            {
                c.m_EnabledCalled = true;
                CallMessage(c, "OnEnable");
            }
            else if (!shouldEnable && c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                CallMessage(c, "OnDisable");
            }
            if (!active && c is MonoBehaviour mb && mb.m_Coroutines.Count > 0)
                mb.StopAllCoroutines();
        }

        internal static void ReconcileTree(GameObject go)
        {
            if (go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                Reconcile(c);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                ReconcileTree(child.m_GameObject);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (delay <= 0f) obj.m_DestroyPending = true;
            s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, delay <= 0f ? float.NegativeInfinity : Time.time + delay));
        }

        static void ProcessDestroys()
        {
            for (int round = 0; round < 100; round++)
            {
                var due = s_PendingDestroy.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due)
                    DestroyNow(p.Key);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                case ScriptableObject so:
                    if (so.m_EnabledCalled)
                    {
                        so.m_EnabledCalled = false;
                        CallMessage(so, "OnDisable");
                    }
                    CallMessage(so, "OnDestroy");
                    so.m_Destroyed = true;
                    s_ScriptableObjects.Remove(so);
                    break;
                default:
                    obj.m_Destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_EnabledCalled)
            {
                c.m_EnabledCalled = false;
                CallMessage(c, "OnDisable");
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
            if (c.m_Awoken) CallMessage(c, "OnDestroy");
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
            s_Components.Remove(c);
        }

        static void DestroyGameObject(GameObject go)
        {
            var all = new List<GameObject>();
            CollectTree(go, all);
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                {
                    if (c.m_EnabledCalled)
                    {
                        c.m_EnabledCalled = false;
                        CallMessage(c, "OnDisable");
                    }
                    if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                }
            foreach (var g in all)
                foreach (var c in g.m_Components.ToArray())
                    if (c.m_Awoken) CallMessage(c, "OnDestroy");
            var parent = go.m_Transform.m_Parent;
            if (parent != null) parent.m_Children.Remove(go.m_Transform);
            else s_Roots.Remove(go.m_Transform);
            var gone = new HashSet<Object>();
            foreach (var g in all)
            {
                g.m_Destroyed = true;
                gone.Add(g);
                foreach (var c in g.m_Components)
                {
                    c.m_Destroyed = true;
                    gone.Add(c);
                }
            }
            s_GameObjects.RemoveAll(gone.Contains);
            s_Components.RemoveAll(gone.Contains);
            s_Roots.RemoveAll(gone.Contains);
            if (parent != null && !parent.m_Destroyed)
                SendMessage(parent.m_GameObject, "OnTransformChildrenChanged");
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            if (go.m_Destroyed) return;
            into.Add(go);
            foreach (var child in go.m_Transform.m_Children.ToArray())
                CollectTree(child.m_GameObject, into);
        }

        // ---- the frame ----

        internal static void RunFrame(float frameSeconds)
        {
            if (s_InFrame) throw new InvalidOperationException("A frame cannot be run from inside a frame.");
            s_InFrame = true;
            try
            {
                Time.Advance(frameSeconds);
                Input.BeginFrame();
                SceneManagement.SceneManager.ProcessPendingLoads();
                foreach (var op in s_WatchedOperations.ToArray())
                    if (op.isDone)
                    {
                        s_WatchedOperations.Remove(op);
                        op.Complete();
                    }

                s_FixedAccumulator += Time.deltaTime;
                // At most 10 fixed steps run in a frame, and the reset below then discards any
                // remainder above one step. For example, a 0.5 s frame with fixedDeltaTime 0.02
                // runs 10 steps, which leaves 0.3, and that is zeroed, so the time of 15 steps is
                // lost. Unity limits catch-up with Time.maximumDeltaTime instead.
                for (int steps = 0; s_FixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f && steps < 10; steps++)
                {
                    s_FixedAccumulator -= Time.fixedDeltaTime;
                    CallStarts();
                    CallOnRunning("FixedUpdate");
                }
                if (s_FixedAccumulator > Time.fixedDeltaTime) s_FixedAccumulator = 0f;

                CallStarts();
                CallOnRunning("Update");
                ResumeCoroutines(false);
                CallOnRunning("LateUpdate");
                ResumeCoroutines(true);
                // Destruction happens after the end-of-frame coroutine pass, so WaitForEndOfFrame
                // code still finds the objects destroyed this frame. Unity carries out Destroy
                // after the update loop and before rendering, which is before end-of-frame
                // coroutines resume.
                ProcessDestroys();
            }
            finally
            {
                s_InFrame = false;
            }
        }

        static void CallStarts()
        {
            foreach (var c in s_Components.ToArray())
            {
                if (c.m_Started || !c.m_EnabledCalled || c.m_Destroyed || DestroyPending(c)) continue;
                c.m_Started = true;
                var result = CallMessage(c, "Start");
                if (result is IEnumerator routine && c is MonoBehaviour mb && mb.gameObject.activeInHierarchy)
                    mb.StartCoroutine(routine);
            }
        }

        // An object destroyed before its first frame never starts.
        static bool DestroyPending(Component c)
        {
            if (c.m_DestroyPending) return true;
            for (var t = c.m_GameObject.m_Transform; t != null; t = t.m_Parent)
                if (t.m_GameObject.m_DestroyPending) return true;
            return false;
        }

        static void CallOnRunning(string message)
        {
            foreach (var c in s_Components.ToArray())
            {
                if (!c.m_Started || !c.m_EnabledCalled || c.m_Destroyed) continue;
                var m = FindMethod(c.GetType(), message, 0);
                if (m != null) Call(c, m, null);
            }
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var co in s_Coroutines.ToArray())
                if (co.Ready(endOfFrame))
                    co.Step();
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (var root in s_Roots.ToArray())
                if (!root.m_Destroyed) DestroyNow(root.m_GameObject);
            foreach (var go in s_GameObjects.ToArray())
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null) DestroyNow(go);
            foreach (var so in s_ScriptableObjects.ToArray())
                DestroyNow(so);
            s_GameObjects.Clear();
            s_Roots.Clear();
            s_Components.Clear();
            s_ScriptableObjects.Clear();
            s_Coroutines.Clear();
            s_PendingDestroy.Clear();
            s_Loading.Clear();
            s_WatchedOperations.Clear();
            s_FixedAccumulator = 0f;
        }
    }
}
