// Stand-in for the Unity engine's Transform: the hierarchy (parent, children, sibling order) and local/world
// position, rotation and scale through the parent chain.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        // ---- local values (RectTransform keeps its position as anchoredPosition) ----

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;
        internal virtual void SetLocalPosition(Vector3 value) => m_LocalPosition = value;

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        // ---- world values ----

        public Vector3 position
        {
            get => m_Parent == null ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// Multiplies the scales down the parent chain and ignores rotation; Unity derives this
        /// value from the world matrix, so the two can differ under a rotated parent with
        /// non-uniform scale.
        /// </summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = localPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            return DivideByScale(Quaternion.Inverse(m_LocalRotation) * (p - localPosition), m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        static Vector3 DivideByScale(Vector3 v, Vector3 s) =>
            new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

        // Moves along relativeTo's axes (world axes when null).
        public void Translate(Vector3 translation, Transform relativeTo)
        {
            position += relativeTo != null ? relativeTo.TransformDirection(translation) : translation;
        }

        // Turns about the local axes.
        public void Rotate(Vector3 eulers) => localRotation = m_LocalRotation * Quaternion.Euler(eulers);

        public void LookAt(Transform target, Vector3 worldUp) => LookAt(target.position, worldUp);

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            var dir = worldPosition - position;
            if (dir != Vector3.zero)
                rotation = Quaternion.LookRotation(dir, worldUp);
        }

        // ---- hierarchy ----

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public void SetParent(Transform parent) => SetParent(parent, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent || m_Destroyed) return;
            for (var t = p; t != null; t = t.m_Parent)
                if (t == this)
                {
                    Debug.LogError("Cannot set the parent of '" + m_GameObject.m_NameOfObject + "' to itself or one of its children.");
                    return;
                }
            Vector3 worldPos = default, lossy = default;
            Quaternion worldRot = default;
            if (worldPositionStays)
            {
                worldPos = position;
                worldRot = rotation;
                lossy = lossyScale;
            }
            var oldParent = m_Parent;
            var oldScene = root.m_GameObject.m_Scene;
            var go = m_GameObject;
            if (oldParent != null) oldParent.m_Children.Remove(this);
            else Engine.s_Roots.Remove(this);
            m_Parent = p;
            if (p != null)
            {
                p.m_Children.Add(this);
                if (go.m_IsAsset != p.m_GameObject.m_IsAsset) go.SetAssetTree(p.m_GameObject.m_IsAsset);
            }
            else
            {
                Engine.s_Roots.Add(this);
                go.m_Scene = oldScene;
                if (go.m_IsAsset) go.SetAssetTree(false);
            }
            if (worldPositionStays)
            {
                rotation = worldRot;
                localScale = p == null ? lossy : DivideByScale(lossy, p.lossyScale);
                position = worldPos;
            }
            Engine.SendMessage(go, "OnTransformParentChanged");
            if (oldParent != null) Engine.SendMessage(oldParent.m_GameObject, "OnTransformChildrenChanged");
            if (p != null) Engine.SendMessage(p.m_GameObject, "OnTransformChildrenChanged");
            Engine.ReconcileTree(go);
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
                throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            if (n == null) return null;
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (var c in t.m_Children)
                    if (c.m_GameObject.m_NameOfObject == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.m_Parent)
                if (t == parent) return true;
            return false;
        }

        List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : Engine.s_Roots;

        public int GetSiblingIndex()
        {
            if (m_Parent != null) return m_Parent.m_Children.IndexOf(this);
            int i = 0;
            foreach (var t in Engine.s_Roots)
            {
                if (t == this) return i;
                if (t.m_GameObject.m_Scene == m_GameObject.m_Scene) i++;
            }
            return -1;
        }

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            if (m_Parent == null)
            {
                // root order counts within the object's scene; map the index onto the shared root list
                int seen = 0, at = list.Count;
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].m_GameObject.m_Scene != m_GameObject.m_Scene) continue;
                    if (seen == index) { at = i; break; }
                    seen++;
                }
                list.Insert(index < 0 ? 0 : at, this);
            }
            else
                list.Insert(Mathf.Clamp(index, 0, list.Count), this);
            if (m_Parent != null) Engine.SendMessage(m_Parent.m_GameObject, "OnTransformChildrenChanged");
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
                yield return m_Children[i];
        }

        internal virtual void CopyLocalValues(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }

        // The engine turns a Transform into a RectTransform when a UI component is added.
        internal static void ConvertToRectTransform(GameObject go)
        {
            var old = go.m_Transform;
            var rt = new RectTransform { m_GameObject = go };
            rt.m_Parent = old.m_Parent;
            rt.m_LocalRotation = old.m_LocalRotation;
            rt.m_LocalScale = old.m_LocalScale;
            if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
            else Engine.s_Roots[Engine.s_Roots.IndexOf(old)] = rt;
            foreach (var c in old.m_Children)
            {
                c.m_Parent = rt;
                rt.m_Children.Add(c);
            }
            rt.SetLocalPosition(old.m_LocalPosition);
            go.m_Components[go.m_Components.IndexOf(old)] = rt;
            go.m_Transform = rt;
            old.m_Destroyed = true;
        }
    }

    public class UnityException : System.Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
