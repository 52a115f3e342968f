// Stand-in for the Unity engine's AspectRatioFitter (UnityEngine.UI): aspect mode and ratio; when either changes
// it resizes its RectTransform by the engine's rules (width controls height, height controls width, fit in or
// envelope the parent).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public class AspectRatioFitter : UIBehaviour
    {
        public enum AspectMode { None, WidthControlsHeight, HeightControlsWidth, FitInParent, EnvelopeParent }

        [SerializeField] private AspectMode m_AspectMode = AspectMode.None;
        [SerializeField] private float m_AspectRatio = 1;

        /// <summary>
        /// Setter only in this stub, unlike the engine, where the mode (and the ratio below) can
        /// also be read.
        /// </summary>
        public AspectMode aspectMode
        {
            set { if (m_AspectMode == value) return; m_AspectMode = value; UpdateRect(); }
        }

        public float aspectRatio
        {
            set { if (m_AspectRatio == value) return; m_AspectRatio = value; UpdateRect(); }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateRect();
        }

        /// <summary>
        /// Runs only on enable and when the mode or ratio changes; the engine also refits whenever
        /// this rect or its parent is resized.
        /// </summary>
        private void UpdateRect()
        {
            if (!IsActive()) return;
            var rectTransform = (RectTransform)transform;
            switch (m_AspectMode)
            {
                case AspectMode.HeightControlsWidth:
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, rectTransform.rect.height * m_AspectRatio);
                    break;
                case AspectMode.WidthControlsHeight:
                    rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, rectTransform.rect.width / m_AspectRatio);
                    break;
                case AspectMode.FitInParent:
                case AspectMode.EnvelopeParent:
                {
                    var parent = rectTransform.parent as RectTransform;
                    if (parent == null) break;
                    rectTransform.anchorMin = Vector2.zero;
                    rectTransform.anchorMax = Vector2.one;
                    rectTransform.anchoredPosition = Vector2.zero;
                    Vector2 sizeDelta = Vector2.zero;
                    Vector2 parentSize = parent.rect.size;
                    if ((parentSize.y * m_AspectRatio < parentSize.x) ^ (m_AspectMode == AspectMode.FitInParent))
                        sizeDelta.y = parentSize.x / m_AspectRatio - parentSize.y;
                    else
                        sizeDelta.x = parentSize.y * m_AspectRatio - parentSize.x;
                    rectTransform.sizeDelta = sizeDelta;
                    break;
                }
            }
        }
    }
}
