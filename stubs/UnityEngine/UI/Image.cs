// Stand-in for the Unity engine's Image (UnityEngine.UI): sprite, fill and aspect settings. Nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Filled }

        public enum FillMethod { Horizontal, Radial360 }

        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        /// <summary>
        /// Discards what is set, as do fillMethod and fillAmount; the engine stores all three.
        /// </summary>
        public Type type
        {
            set { }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set { m_PreserveAspect = value; }
        }

        public FillMethod fillMethod
        {
            set { }
        }

        public float fillAmount
        {
            set { }
        }
    }
}
