// Stand-in for the Unity engine's VerticalLayoutGroup (UnityEngine.UI): its settings only; no layout pass runs.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
