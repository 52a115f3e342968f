// Stand-in for the Unity engine's GridLayoutGroup (UnityEngine.UI): its cell size only; no layout pass runs.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        [SerializeField] protected Vector2 m_CellSize = new Vector2(100, 100);

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }

        protected GridLayoutGroup() { }
    }
}
