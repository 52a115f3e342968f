/*
 * Tracks whether the pointer is over this object through EventSystem enter and exit callbacks, and
 * leaves IsMouseOver for subclasses to read.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Altevel.MetropolisConnect.Behaviours
{
    public class MouseOverBehaviour : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        protected bool IsMouseOver = false;
            
        public void OnPointerEnter(PointerEventData eventData)
        {
            IsMouseOver = true;
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            IsMouseOver = false;
        }
    }
}
