// Stand-in for the Unity engine's Scrollbar (UnityEngine.UI): its value, clamped to [0, 1].
namespace UnityEngine.UI
{
    public class Scrollbar : Selectable
    {
        [Range(0f, 1f)] [SerializeField] private float m_Value;

        public float value
        {
            get { return m_Value; }
            set { m_Value = Mathf.Clamp01(value); }
        }
    }
}
