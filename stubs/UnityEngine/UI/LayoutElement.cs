// Stand-in for the Unity engine's LayoutElement (UnityEngine.UI): the sizes it asks of its layout group. No layout
// pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour
    {
        [SerializeField] private float m_PreferredWidth = -1;
        [SerializeField] private float m_PreferredHeight = -1;

        public virtual bool ignoreLayout { set { } }
        public virtual float minWidth { set { } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; } }
        public virtual float flexibleWidth { set { } }
    }
}
