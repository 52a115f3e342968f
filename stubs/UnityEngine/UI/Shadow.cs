// Stand-in for the Unity engine's Shadow mesh effect (UnityEngine.UI): its colour. Nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Shadow : UIBehaviour
    {
        public Color effectColor { set { } }
    }
}
