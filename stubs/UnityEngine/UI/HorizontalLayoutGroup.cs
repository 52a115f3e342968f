// Stand-in for the Unity engine's HorizontalLayoutGroup (UnityEngine.UI): its settings only; no layout pass runs.
namespace UnityEngine.UI
{
    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }
}
