// Stand-in for the Unity engine's BaseRaycaster (UnityEngine.EventSystems). Nothing is drawn, so what lies under
// the pointer is what the host says it points at (Player.PointAt); a raycaster reports those of the pointed
// objects that lie in its own hierarchy (a GraphicRaycaster: under its canvas), front-most first.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
        public virtual void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            foreach (GameObject hit in EventSystem.PointedAt())
            {
                if (!hit.transform.IsChildOf(transform)) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = hit,
                    module = this
                });
            }
        }
    }
}
