// Stand-in for the Unity engine's Canvas: render mode, camera and scale factor. A root canvas in
// screen-space overlay drives its RectTransform as the engine does: centred on the screen, sized to the screen
// divided by the scale factor, scaled by it; so one canvas unit is scaleFactor screen pixels. Nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    [DisallowMultipleComponent]
    public sealed class Canvas : Behaviour
    {
        [SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
        [SerializeField] private float m_ScaleFactor = 1f;

        public RenderMode renderMode
        {
            get { return m_RenderMode; }
        }

        public Camera worldCamera { set { } }

        public float scaleFactor
        {
            get { return m_ScaleFactor; }
            set
            {
                if (value <= 0) return;
                m_ScaleFactor = value;
                UpdateRootTransform();
            }
        }

        public bool isRootCanvas
        {
            get { return transform.parent == null || transform.parent.GetComponentInParent<Canvas>() == null; }
        }

        // The engine lays out and rebuilds every canvas here; nothing is laid out or drawn, so only the root
        // canvases' transforms follow the screen.
        public static void ForceUpdateCanvases()
        {
            foreach (Canvas canvas in FindObjectsOfType<Canvas>()) canvas.UpdateRootTransform();
        }

        private void OnEnable()
        {
            UpdateRootTransform();
        }

        // The engine updates its canvases every frame before drawing; here the root follows the screen size.
        private void LateUpdate()
        {
            UpdateRootTransform();
        }

        internal void UpdateRootTransform()
        {
            var rt = transform as RectTransform;
            if (rt == null || m_RenderMode != RenderMode.ScreenSpaceOverlay || !isRootCanvas) return;
            float s = m_ScaleFactor;
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.pivot = new Vector2(0.5f, 0.5f);
            rt.sizeDelta = new Vector2(Screen.width / s, Screen.height / s);
            rt.localScale = new Vector3(s, s, s);
            rt.localRotation = Quaternion.identity;
            rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
        }
    }
}
