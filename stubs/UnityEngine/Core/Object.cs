// Stand-in for the Unity engine's Object: identity, name, destroyed-is-null comparison, Instantiate (deep copy
// of the object tree, references inside the tree pointed at the copies), Destroy at the end of the frame,
// DontDestroyOnLoad and FindObject(s)OfType over the live objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextInstanceId;
        int m_InstanceID = ++s_NextInstanceId;
        string m_Name = "";
        internal bool m_Destroyed;
        internal bool m_DestroyPending;    // Destroy was called; it takes effect at the end of the frame

        public string name
        {
            get
            {
                ThrowIfDestroyed();
                return this is Component c ? c.gameObject.m_NameOfObject : m_Name;
            }
            set
            {
                ThrowIfDestroyed();
                if (this is Component c) c.gameObject.m_NameOfObject = value ?? "";
                else m_Name = value ?? "";
            }
        }

        internal string m_NameOfObject { get => m_Name; set => m_Name = value; }

        public int GetInstanceID() => m_InstanceID;

        internal void AssignNewInstanceId() => m_InstanceID = ++s_NextInstanceId;

        public override int GetHashCode() => m_InstanceID;

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            var o = other as Object;
            return !ReferenceEquals(o, null) && this == o;
        }

        public override string ToString() => IsNull(this) ? "null" : m_Name + " (" + GetType().FullName + ")";

        internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        internal void ThrowIfDestroyed()
        {
            if (m_Destroyed)
                throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = IsNull(x), yNull = IsNull(y);
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object exists) => !IsNull(exists);

        // ---- Instantiate ----

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is GameObject || original is Component)
                return Cloner.CloneTree(original, parent, worldPositionStays, position, rotation);
            return Cloner.CloneAsset(original);
        }

        // ---- Destroy ----

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);

        /// <summary>
        /// The allowDestroyingAssets argument is ignored in this stub, so an asset is destroyed
        /// like any other object; the engine refuses to destroy an asset unless that argument is
        /// true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (IsNull(target)) return;
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go == null) return;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetSceneRecursive(SceneManagement.SceneManager.s_DontDestroyScene);
        }

        // ---- Find ----

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static Object FindObjectOfType(Type type) => Engine.FindObjects(type, false).FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Engine.FindObjects(typeof(T), false).Cast<T>().ToArray();
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

}
