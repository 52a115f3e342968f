// Stand-in for the Unity engine's LineRenderer: keeps its positions (growing or cutting them with
// positionCount) and width; its bounds enclose the positions. Nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class LineRenderer : Renderer
    {
        private Vector3[] m_Positions = new Vector3[0];

        public float widthMultiplier { get; set; } = 1f;

        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                var resized = new Vector3[Math.Max(0, value)];
                Array.Copy(m_Positions, resized, Math.Min(m_Positions.Length, resized.Length));
                m_Positions = resized;
            }
        }

        // Positions are replaced, not changed in place, so a copied object never shares them.
        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            var copy = (Vector3[])m_Positions.Clone();
            copy[index] = position;
            m_Positions = copy;
        }

        public Vector3 GetPosition(int index)
        {
            if (index < 0 || index >= m_Positions.Length)
            {
                Debug.LogError("LineRenderer.GetPosition index out of bounds!");
                return Vector3.zero;
            }
            return m_Positions[index];
        }

        public override Bounds bounds
        {
            get
            {
                if (m_Positions.Length == 0) return base.bounds;
                var result = new Bounds(m_Positions[0], Vector3.zero);
                foreach (var p in m_Positions) result.Encapsulate(p);
                return result;
            }
        }
    }
}
