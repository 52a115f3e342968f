// Stand-in for the Unity engine's Graphic (UnityEngine.UI): colour, raycast target and the mesh a
// subclass builds in OnPopulateMesh. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public virtual bool raycastTarget
        {
            set { }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // The engine's default mesh: one quad over the rect, in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = rectTransform.rect;
            Color32 color32 = color;
            vh.Clear();
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMin), color = color32 });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMin, r.yMax), color = color32 });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMax), color = color32 });
            vh.AddVert(new UIVertex { position = new Vector3(r.xMax, r.yMin), color = color32 });
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }
}
