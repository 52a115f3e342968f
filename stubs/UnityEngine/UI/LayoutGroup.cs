// Stand-in for the Unity engine's LayoutGroup (UnityEngine.UI): padding. No layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { set { } }
    }
}
