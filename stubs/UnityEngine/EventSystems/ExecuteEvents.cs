// Stand-in for the Unity engine's ExecuteEvents (UnityEngine.EventSystems), internal here: sends an event to the
// handlers on an object (enabled components of an active object only), or to the nearest object up the
// hierarchy that has one, as the engine's EventSystem does.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    internal static class ExecuteEvents
    {
        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var result = new List<T>();
            if (go == null || !go.activeInHierarchy) return result;
            foreach (Component component in go.GetComponents<Component>())
            {
                if (!(component is T handler)) continue;
                if (component is Behaviour behaviour && !behaviour.isActiveAndEnabled) continue;
                result.Add(handler);
            }
            return result;
        }

        public static bool CanHandleEvent<T>(GameObject go) where T : class, IEventSystemHandler
        {
            return Handlers<T>(go).Count > 0;
        }

        public static bool Execute<T>(GameObject target, Action<T> functor) where T : class, IEventSystemHandler
        {
            List<T> handlers = Handlers<T>(target);
            foreach (T handler in handlers)
            {
                try
                {
                    functor(handler);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            return handlers.Count > 0;
        }

        public static GameObject GetEventHandler<T>(GameObject root) where T : class, IEventSystemHandler
        {
            if (root == null) return null;
            Transform t = root.transform;
            while (t != null)
            {
                if (CanHandleEvent<T>(t.gameObject)) return t.gameObject;
                t = t.parent;
            }
            return null;
        }

        public static GameObject ExecuteHierarchy<T>(GameObject root, Action<T> functor) where T : class, IEventSystemHandler
        {
            GameObject handler = GetEventHandler<T>(root);
            if (handler != null) Execute(handler, functor);
            return handler;
        }

        // A CanvasGroup with blocksRaycasts off (up to one that ignores its parents) hides the object from raycasts.
        public static bool BlocksRaycasts(GameObject go)
        {
            Transform t = go.transform;
            while (t != null)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) return true;
                }
                t = t.parent;
            }
            return true;
        }
    }
}
