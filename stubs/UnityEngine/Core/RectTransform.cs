// Stand-in for the Unity engine's RectTransform: anchors, pivot, sizeDelta and anchoredPosition, with the
// rectangle and local position worked out from the parent's rectangle as the engine does (no layout pass).
using System;

namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta = new Vector2(100f, 100f);
        Vector2 m_AnchoredPosition;

        internal RectTransform() { }

        // The parent's rectangle in its own space (zero when the parent is not a RectTransform).
        Rect ParentRect => m_Parent is RectTransform p ? p.rect : new Rect(0f, 0f, 0f, 0f);

        Vector2 AnchorReference
        {
            get
            {
                var pr = ParentRect;
                float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
                float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
                return new Vector2(pr.xMin + pr.width * ax, pr.yMin + pr.height * ay);
            }
        }

        internal override Vector3 GetLocalPosition()
        {
            var a = AnchorReference;
            return new Vector3(a.x + m_AnchoredPosition.x, a.y + m_AnchoredPosition.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            var a = AnchorReference;
            m_AnchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
            m_LocalPosition = new Vector3(0f, 0f, value.z);
        }

        public Vector2 anchorMin
        {
            get => m_AnchorMin;
            set { m_AnchorMin = value; DimensionsChanged(); }
        }

        public Vector2 anchorMax
        {
            get => m_AnchorMax;
            set { m_AnchorMax = value; DimensionsChanged(); }
        }

        public Vector2 pivot
        {
            get => m_Pivot;
            set { m_Pivot = value; DimensionsChanged(); }
        }

        public Vector2 sizeDelta
        {
            get => m_SizeDelta;
            set { m_SizeDelta = value; DimensionsChanged(); }
        }

        public Vector2 anchoredPosition
        {
            get => m_AnchoredPosition;
            set => m_AnchoredPosition = value;
        }

        public Vector2 offsetMin
        {
            get => new Vector2(m_AnchoredPosition.x - m_SizeDelta.x * m_Pivot.x, m_AnchoredPosition.y - m_SizeDelta.y * m_Pivot.y);
            set
            {
                var offset = value - offsetMin;
                m_SizeDelta -= offset;
                m_AnchoredPosition += new Vector2(offset.x * (1f - m_Pivot.x), offset.y * (1f - m_Pivot.y));
                DimensionsChanged();
            }
        }

        public Vector2 offsetMax
        {
            get => new Vector2(m_AnchoredPosition.x + m_SizeDelta.x * (1f - m_Pivot.x), m_AnchoredPosition.y + m_SizeDelta.y * (1f - m_Pivot.y));
            set
            {
                var offset = value - offsetMax;
                m_SizeDelta += offset;
                m_AnchoredPosition += new Vector2(offset.x * m_Pivot.x, offset.y * m_Pivot.y);
                DimensionsChanged();
            }
        }

        public Rect rect
        {
            get
            {
                var pr = ParentRect;
                float w = pr.width * (m_AnchorMax.x - m_AnchorMin.x) + m_SizeDelta.x;
                float h = pr.height * (m_AnchorMax.y - m_AnchorMin.y) + m_SizeDelta.y;
                return new Rect(-m_Pivot.x * w, -m_Pivot.y * h, w, h);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            var pr = ParentRect;
            int i = (int)axis;
            var sd = m_SizeDelta;
            sd[i] = size - (i == 0 ? pr.width : pr.height) * (m_AnchorMax[i] - m_AnchorMin[i]);
            sizeDelta = sd;
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements.");
                return;
            }
            var r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0f);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0f);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0f);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4)
            {
                Debug.LogError("Calling GetWorldCorners with an array that is null or has less than 4 elements.");
                return;
            }
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++)
                fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }

        internal override void CopyLocalValues(Transform source)
        {
            base.CopyLocalValues(source);
            if (source is RectTransform r)
            {
                m_AnchorMin = r.m_AnchorMin;
                m_AnchorMax = r.m_AnchorMax;
                m_Pivot = r.m_Pivot;
                m_SizeDelta = r.m_SizeDelta;
                m_AnchoredPosition = r.m_AnchoredPosition;
            }
        }

        // No layout is deferred in the stand-in: every value is current when read.
        public void ForceUpdateRectTransforms() { }

        void DimensionsChanged()
        {
            if (m_GameObject == null || m_Destroyed) return;
            NotifyDimensions(this);
        }

        // The engine tells a rectangle and the stretched rectangles below it that their size changed.
        static void NotifyDimensions(RectTransform rt)
        {
            Engine.SendMessage(rt.m_GameObject, "OnRectTransformDimensionsChange");
            foreach (var c in rt.m_Children.ToArray())
                if (c is RectTransform child && child.m_AnchorMin != child.m_AnchorMax)
                    NotifyDimensions(child);
        }
    }
}
