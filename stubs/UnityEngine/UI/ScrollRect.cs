// Stand-in for the Unity engine's ScrollRect (UnityEngine.UI): content and viewport, and the normalized scroll
// position with the engine's maths (content bounds against view bounds, in the view's local space; setting it
// moves the content's anchoredPosition). No drag, inertia or scrollbar handling.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private RectTransform m_Content;
        [SerializeField] private RectTransform m_Viewport;

        private Bounds m_ContentBounds;
        private Bounds m_ViewBounds;
        private readonly Vector3[] m_Corners = new Vector3[4];

        public RectTransform content { get { return m_Content; } }
        public RectTransform viewport { get { return m_Viewport; } }

        // As ILayoutElement: a ScrollRect asks for no size of its own.
        public virtual float preferredHeight { get { return -1; } }

        private RectTransform viewRect
        {
            get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; }
        }

        public Vector2 normalizedPosition
        {
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return GetNormalizedPosition(1); }
            set { SetNormalizedPosition(value, 1); }
        }

        private float GetNormalizedPosition(int axis)
        {
            UpdateBounds();
            if (m_ContentBounds.size[axis] <= m_ViewBounds.size[axis] || Mathf.Approximately(m_ContentBounds.size[axis], m_ViewBounds.size[axis]))
                return m_ViewBounds.min[axis] > m_ContentBounds.min[axis] ? 1 : 0;
            return (m_ViewBounds.min[axis] - m_ContentBounds.min[axis]) / (m_ContentBounds.size[axis] - m_ViewBounds.size[axis]);
        }

        /// <summary>
        /// Unity's ScrollRect first forces any pending layout rebuild, then moves the content's
        /// localPosition and zeroes its scroll velocity. This stub rebuilds nothing and shifts
        /// anchoredPosition by the same amount.
        /// </summary>
        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            UpdateBounds();
            if (m_Content == null) return;
            float hiddenLength = m_ContentBounds.size[axis] - m_ViewBounds.size[axis];
            float contentBoundsMinPosition = m_ViewBounds.min[axis] - value * hiddenLength;
            float newAnchoredPosition = m_Content.anchoredPosition[axis] + contentBoundsMinPosition - m_ContentBounds.min[axis];
            Vector3 anchoredPosition = m_Content.anchoredPosition;
            if (Mathf.Abs(anchoredPosition[axis] - newAnchoredPosition) > 0.01f)
            {
                anchoredPosition[axis] = newAnchoredPosition;
                m_Content.anchoredPosition = anchoredPosition;
                UpdateBounds();
            }
        }

        protected void UpdateBounds()
        {
            Rect view = viewRect.rect;
            m_ViewBounds = new Bounds(view.center, view.size);
            if (m_Content == null)
            {
                m_ContentBounds = new Bounds();
                return;
            }
            m_Content.GetWorldCorners(m_Corners);
            Matrix4x4 viewWorldToLocalMatrix = viewRect.worldToLocalMatrix;
            var vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
            for (int j = 0; j < 4; j++)
            {
                Vector3 v = viewWorldToLocalMatrix.MultiplyPoint3x4(m_Corners[j]);
                vMin = Vector3.Min(v, vMin);
                vMax = Vector3.Max(v, vMax);
            }
            var bounds = new Bounds(vMin, Vector3.zero);
            bounds.Encapsulate(vMax);

            // Content smaller than the view is treated as filling it, placed by the content's pivot.
            Vector3 contentSize = bounds.size;
            Vector3 contentPos = bounds.center;
            Vector2 contentPivot = m_Content.pivot;
            Vector3 excess = m_ViewBounds.size - contentSize;
            if (excess.x > 0)
            {
                contentPos.x -= excess.x * (contentPivot.x - 0.5f);
                contentSize.x = m_ViewBounds.size.x;
            }
            if (excess.y > 0)
            {
                contentPos.y -= excess.y * (contentPivot.y - 0.5f);
                contentSize.y = m_ViewBounds.size.y;
            }
            bounds.size = contentSize;
            bounds.center = contentPos;
            m_ContentBounds = bounds;
        }
    }
}
