// Stand-in for the Unity engine's GridLayoutGroup (UnityEngine.UI): its cell size only; no layout pass runs.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { set { } }
    }
}
