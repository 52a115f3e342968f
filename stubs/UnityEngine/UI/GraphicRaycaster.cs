// Stand-in for the Unity engine's GraphicRaycaster (UnityEngine.UI): reports the objects the host points at
// (Player.PointAt) that lie under its canvas; see BaseRaycaster.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
    }
}
