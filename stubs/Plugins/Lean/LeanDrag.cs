// Stand-in for Lean GUI's LeanDrag (Lean.Gui): dragging the object moves its RectTransform with the
// pointer, its anchored position kept between the Horizontal and Vertical Min/Max when the clamps are on.
using UnityEngine;
using UnityEngine.EventSystems;

namespace Lean.Gui
{
    public class LeanDrag : MonoBehaviour, IDragHandler
    {
        public bool HorizontalClamp;
        public float HorizontalMin;
        public float HorizontalMax;

        public bool VerticalClamp;
        public float VerticalMin;
        public float VerticalMax;

        public void OnDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled) return;
            RectTransform target = transform as RectTransform;
            if (target == null) return;
            Vector2 position = target.anchoredPosition + eventData.delta;
            if (HorizontalClamp) position.x = Mathf.Clamp(position.x, HorizontalMin, HorizontalMax);
            if (VerticalClamp) position.y = Mathf.Clamp(position.y, VerticalMin, VerticalMax);
            target.anchoredPosition = position;
        }
    }
}
