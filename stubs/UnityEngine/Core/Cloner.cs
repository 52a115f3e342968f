// Stand-in for the Unity engine's object copying behind Instantiate: the object tree is copied with every
// component's serialized fields (the engine's rules: public or [SerializeField], [Serializable] types, lists and
// arrays; the engine's own components keep all their state), and references that point inside the copied tree
// are pointed at the copies, as the engine does for prefabs. Awake and OnEnable run once the copy is complete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Copies field values across by reflection, building every object and component first so that
    /// the map from originals to copies is complete before any field is set; Unity instead writes
    /// the originals out through its serializer and reads that data into the copies.
    /// </summary>
    internal static class Cloner
    {
        static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object CloneTree(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var srcRoot = original as GameObject ?? ((Component)original).m_GameObject;
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copyRoot = CreateStructure(srcRoot, null, map, pairs);
            copyRoot.m_NameOfObject = srcRoot.m_NameOfObject + "(Clone)";

            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, map, 0);

            var src = srcRoot.m_Transform;
            var dst = copyRoot.m_Transform;
            if (parent != null)
            {
                Engine.s_Roots.Remove(dst);
                dst.m_Parent = parent;
                parent.m_Children.Add(dst);
                if (parent.m_GameObject.m_IsAsset) copyRoot.SetAssetTree(true);
                if (worldPositionStays && position == null)
                {
                    dst.rotation = src.rotation;
                    dst.position = src.position;
                }
            }
            else if (position == null)
            {
                dst.rotation = src.rotation;
                dst.position = src.position;
            }
            if (position != null)
            {
                dst.rotation = rotation.Value;
                dst.position = position.Value;
            }

            copyRoot.m_ActiveSelf = srcRoot.m_ActiveSelf;
            if (parent != null) Engine.SendMessage(parent.m_GameObject, "OnTransformChildrenChanged");
            Engine.ReconcileTree(copyRoot);
            return map[original];
        }

        // Creates the copy's objects and components (no messages: the copy's root stays inactive until done).
        static GameObject CreateStructure(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = src.m_Transform is RectTransform ? new GameObject(src.m_NameOfObject, typeof(RectTransform)) : new GameObject(src.m_NameOfObject);
            copy.m_ActiveSelf = parent != null && src.m_ActiveSelf;
            copy.tag = src.tag;
            copy.layer = src.layer;
            map[src] = copy;
            map[src.m_Transform] = copy.m_Transform;
            copy.m_Transform.CopyLocalValues(src.m_Transform);
            if (parent != null)
            {
                Engine.s_Roots.Remove(copy.m_Transform);
                copy.m_Transform.m_Parent = parent;
                parent.m_Children.Add(copy.m_Transform);
            }
            foreach (var c in src.m_Components)
            {
                if (c is Transform) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                Engine.RegisterComponent(cc);
                if (c is Behaviour b) ((Behaviour)cc).enabled = b.enabled;
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (var child in src.m_Transform.m_Children)
                CreateStructure(child.m_GameObject, copy.m_Transform, map, pairs);
            return copy;
        }

        // Instantiate of an asset that is not a GameObject (a ScriptableObject, a texture, a material).
        internal static Object CloneAsset(Object original)
        {
            var type = original.GetType();
            Object copy;
            if (original is ScriptableObject)
                copy = (Object)Activator.CreateInstance(type, true);
            else if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                copy = (Object)Activator.CreateInstance(type, true);
            else
            {
                copy = (Object)RuntimeHelpers.GetUninitializedObject(type);
                copy.AssignNewInstanceId();
            }
            CopyFields(original, copy, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0);
            copy.m_NameOfObject = original.m_NameOfObject + "(Clone)";
            if (copy is ScriptableObject so) Engine.StartScriptableObject(so);
            return copy;
        }

        // Copies the fields the engine would copy from one object to another of the same type.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            if (src is ISerializationCallbackReceiver before) before.OnBeforeSerialize();
            foreach (var f in FieldsToCopy(src.GetType()))
            {
                var value = f.GetValue(src);
                if (TryCopyValue(value, f.FieldType, map, depth, out var copied))
                    f.SetValue(dst, copied);
            }
            if (dst is ISerializationCallbackReceiver after) after.OnAfterDeserialize();
        }

        static FieldInfo[] FieldsToCopy(Type type)
        {
            if (s_Fields.TryGetValue(type, out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
                    || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject))
                    continue;
                bool engineType = t.Assembly == s_EngineAssembly && typeof(Object).IsAssignableFrom(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsLiteral || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engineType ? !f.IsDefined(typeof(NonSerializedAttribute), false) : IsSerializedField(f))
                        list.Add(f);
                }
            }
            var result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static bool IsSerializedField(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false));

        // The types whose values the engine serializes: primitives, enums, strings, engine objects, the engine's
        // structs, and the program's [Serializable] classes and structs (not .NET's own types such as Dictionary).
        internal static bool IsSerializableType(Type t) =>
            t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == s_EngineAssembly)
            || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition
                && !(t.Namespace != null && (t.Namespace == "System" || t.Namespace.StartsWith("System."))));

        // A field's type the engine serializes: a serializable type, or a one-dimensional array or List of one.
        internal static bool IsSerializableFieldType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableElement(t.GetGenericArguments()[0]);
            return IsSerializableType(t);
        }

        static bool IsSerializableElement(Type t) =>
            !t.IsArray && !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) && IsSerializableType(t);

        // Works out the copy of one value; false when the engine would not copy it (the field keeps the new
        // object's own value).
        static bool TryCopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out object copy)
        {
            copy = null;
            if (depth > 10) return false;
            // A null field copies as null; Unity gives a field of a program's [Serializable] class
            // type a new, default instance instead, since its serializer does not store null for
            // such classes.
            if (value == null)
                return !declared.IsValueType;
            if (value is Object o)
            {
                copy = map.TryGetValue(o, out var mapped) ? mapped : o;
                return true;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                copy = value;
                return true;
            }
            if (value is Array array)
            {
                if (array.Rank != 1) return false;
                var elementType = type.GetElementType();
                if (!IsSerializableType(elementType)) return false;
                var result = Array.CreateInstance(elementType, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopyValue(array.GetValue(i), elementType, map, depth + 1, out var e))
                        result.SetValue(e, i);
                copy = result;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.GetGenericArguments()[0];
                if (!IsSerializableType(elementType)) return false;
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                    list.Add(TryCopyValue(item, elementType, map, depth + 1, out var e) ? e : (elementType.IsValueType ? Activator.CreateInstance(elementType) : null));
                copy = list;
                return true;
            }
            if (!IsSerializableType(type)) return false;
            if (type.IsValueType && type.Namespace != null && type.Namespace.StartsWith("UnityEngine") && type.Assembly == s_EngineAssembly)
            {
                copy = value;
                return true;
            }
            // a [Serializable] class or struct: a new one with the serialized fields copied
            object fresh = type.IsValueType ? Activator.CreateInstance(type) : CreateSerializable(type);
            if (fresh == null) return false;
            CopyFields(value, fresh, map, depth + 1);
            copy = fresh;
            return true;
        }

        internal static object CreateSerializable(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
