// Stand-in for the Unity engine's ContentSizeFitter (UnityEngine.UI): present on objects; no layout pass runs.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
    }
}
