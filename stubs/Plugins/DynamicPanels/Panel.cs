// Stand-in for Dynamic Panels' Panel (DynamicPanels): a dockable panel; resizeZonesParent holds its resize
// handles, made as a child of the panel when the panel wakes, unless the scene already gave one.
using UnityEngine;

namespace DynamicPanels
{
    public class Panel : MonoBehaviour
    {
        public RectTransform resizeZonesParent;

        private void Awake()
        {
            if (resizeZonesParent == null)
            {
                resizeZonesParent = new GameObject("ResizeZones", typeof(RectTransform)).GetComponent<RectTransform>();
                resizeZonesParent.SetParent(transform, false);
            }
        }
    }
}
