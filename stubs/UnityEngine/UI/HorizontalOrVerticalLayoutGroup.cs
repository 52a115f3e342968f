// Stand-in for the Unity engine's HorizontalOrVerticalLayoutGroup (UnityEngine.UI): spacing and the child
// expansion flags. No layout pass runs.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { set { } }
        public bool childForceExpandWidth { set { } }
        public bool childForceExpandHeight { set { } }
    }
}
