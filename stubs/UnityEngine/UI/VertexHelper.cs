// Stand-in for the Unity engine's VertexHelper (UnityEngine.UI): the vertices a Graphic fills in OnPopulateMesh.
// Nothing is drawn from them.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        private readonly List<UIVertex> m_Vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return m_Vertices.Count; }
        }

        public void Clear()
        {
            m_Vertices.Clear();
        }

        public void AddVert(UIVertex v)
        {
            m_Vertices.Add(v);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
        }
    }
}
