// Stand-in for the Unity engine's GameObject: name, active state through the hierarchy, components (added with
// Awake/OnEnable as the engine does), tags, layer, scene, and the Find family over the live scene objects.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;           // a prefab registered with the host: in no scene, never active in hierarchy
        internal SceneData m_Scene;        // meaningful for root objects
        internal bool m_Loading;           // made by a scene builder that has not returned: no messages yet
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            m_NameOfObject = name ?? "";
            bool rect = components != null && components.Contains(typeof(RectTransform));
            m_Transform = rect ? new RectTransform() : new Transform();
            m_Transform.m_GameObject = this;
            m_Components.Add(m_Transform);
            m_Scene = SceneManager.SceneForNewObjects;
            m_Loading = SceneManager.IsBuilding;
            Engine.RegisterGameObject(this);
            if (components != null)
                foreach (var type in components)
                    if (!typeof(Transform).IsAssignableFrom(type))
                        AddComponent(type);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || m_IsAsset || !m_ActiveSelf) return false;
                var parent = m_Transform.m_Parent;
                return parent == null || parent.m_GameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Any int is stored here, whereas Unity accepts only layers 0 to 31 and logs an error for
        /// other values.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get => m_Tag;
            // Any non-empty string is accepted, and null or empty becomes "Untagged". Unity
            // reports an error when the tag is not defined in the tag manager.
            set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value;
        }

        /// <summary>
        /// An undefined tag only compares unequal here, whereas Unity also logs an error that the
        /// tag is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public Scene scene => new Scene(m_Transform.root.m_GameObject.m_Scene);

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            m_ActiveSelf = value;
            Engine.ReconcileTree(this);
        }

        internal void SetSceneRecursive(SceneData scene) => m_Scene = scene;

        internal void SetAssetTree(bool isAsset)
        {
            m_IsAsset = isAsset;
            foreach (var child in m_Transform.m_Children)
                child.m_GameObject.SetAssetTree(isAsset);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + componentType);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_Transform is RectTransform))
                    Transform.ConvertToRectTransform(this);
                return m_Transform;
            }
            // Only the first required type (m_Type0) is added, whereas Unity also adds the second
            // and third types a RequireComponent can name.
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                var t = req.m_Type0;
                if (t != null && GetComponent(t) == null)
                {
                    if (t == typeof(RectTransform)) Transform.ConvertToRectTransform(this);
                    else if (!t.IsAbstract) AddComponent(t);
                }
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_GameObject = this;
            m_Components.Add(c);
            Engine.RegisterComponent(c);
            Engine.Reconcile(c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() => m_Components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)ComponentsInChildren(typeof(T), includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var c in m_Components.ToArray())
                if (type.IsInstanceOfType(c)) yield return c;
            foreach (var child in m_Transform.m_Children.ToArray())
                foreach (var c in child.m_GameObject.ComponentsInChildren(type, includeInactive))
                    yield return c;
        }

        public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)ComponentsInParent(typeof(T), includeInactive).FirstOrDefault();

        IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (var t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!includeInactive && !t.m_GameObject.activeInHierarchy) continue;
                foreach (var c in t.m_GameObject.m_Components.ToArray())
                    if (type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- find ----

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            if (!name.Contains("/"))
                return Engine.LiveGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.m_NameOfObject == name);
            bool rootOnly = name.StartsWith("/");
            var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
            foreach (var g in Engine.LiveGameObjects())
            {
                if (g.m_NameOfObject != parts[0] || (rootOnly && g.m_Transform.m_Parent != null)) continue;
                var found = parts.Length == 1 ? g.m_Transform : g.m_Transform.Find(parts[1]);
                if (found != null && found.m_GameObject.activeInHierarchy) return found.m_GameObject;
            }
            return null;
        }

        /// <summary>
        /// Here and in FindGameObjectsWithTag, an undefined tag only finds nothing; Unity throws a
        /// UnityException saying the tag is not defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) =>
            Engine.LiveGameObjects().FirstOrDefault(g => g.activeInHierarchy && g.m_Tag == tag);

        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.LiveGameObjects().Where(g => g.activeInHierarchy && g.m_Tag == tag).ToArray();
    }
}
