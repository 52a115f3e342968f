// Stand-in for the Unity engine's CanvasScaler (UnityEngine.UI): sets its root canvas's scale factor each frame
// with the engine's maths (constant pixel size, or scale with screen size matching width or height).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    [ExecuteAlways]
    [DisallowMultipleComponent]
    public class CanvasScaler : UIBehaviour
    {
        /// <summary>
        /// Only two of the engine's modes; the engine also has ConstantPhysicalSize and, for screen
        /// size, Expand and Shrink matching besides width-or-height.
        /// </summary>
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }

        [SerializeField] private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
        [SerializeField] protected Vector2 m_ReferenceResolution = new Vector2(800, 600);
        [Range(0, 1)] [SerializeField] protected float m_MatchWidthOrHeight;

        public Vector2 referenceResolution
        {
            set
            {
                m_ReferenceResolution = value;
                const float k_MinimumResolution = 0.00001f;
                if (m_ReferenceResolution.x > -k_MinimumResolution && m_ReferenceResolution.x < k_MinimumResolution)
                    m_ReferenceResolution.x = k_MinimumResolution * Mathf.Sign(m_ReferenceResolution.x);
                if (m_ReferenceResolution.y > -k_MinimumResolution && m_ReferenceResolution.y < k_MinimumResolution)
                    m_ReferenceResolution.y = k_MinimumResolution * Mathf.Sign(m_ReferenceResolution.y);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Handle();
        }

        protected virtual void Update()
        {
            Handle();
        }

        protected virtual void Handle()
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null || !canvas.isRootCanvas || canvas.renderMode == RenderMode.WorldSpace) return;
            if (m_UiScaleMode == ScaleMode.ScaleWithScreenSize)
            {
                float logWidth = (float)System.Math.Log(Screen.width / m_ReferenceResolution.x, 2);
                float logHeight = (float)System.Math.Log(Screen.height / m_ReferenceResolution.y, 2);
                float logWeightedAverage = Mathf.Lerp(logWidth, logHeight, m_MatchWidthOrHeight);
                canvas.scaleFactor = (float)System.Math.Pow(2, logWeightedAverage);
            }
            else
            {
                // Always 1 here, unlike the engine, whose constant pixel size applies its own
                // adjustable scale factor.
                canvas.scaleFactor = 1;
            }
        }
    }
}
