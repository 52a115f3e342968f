// Stand-in for the Unity engine's Mesh: real geometry (vertices, triangles, uv, bounds) kept as data;
// RecalculateBounds computes what the engine computes. Nothing reads normals or tangents, so they are
// not kept. Nothing is drawn.
namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Vector2[] m_Uv = new Vector2[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            bounds = source.bounds;
        }

        // Getters and setters copy, as in the engine.
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                m_Vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public int[] triangles
        {
            get => (int[])m_Triangles.Clone();
            set
            {
                var t = value ?? new int[0];
                if (t.Length % 3 != 0)
                {
                    Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                    return;
                }
                foreach (int i in t)
                {
                    if (i < 0 || i >= m_Vertices.Length)
                    {
                        Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices. IndexCount: " + t.Length + ", VertexCount: " + m_Vertices.Length);
                        return;
                    }
                }
                m_Triangles = (int[])t.Clone();
            }
        }

        public Vector2[] uv
        {
            get => (Vector2[])m_Uv.Clone();
            set { var v = Channel(value, "uv"); if (v != null) m_Uv = v; }
        }

        public Bounds bounds { get; set; }

        // A channel must match the vertex count; otherwise the engine logs and keeps the old one.
        private T[] Channel<T>(T[] value, string channel)
        {
            if (value == null || value.Length == 0) return new T[0];
            if (value.Length != m_Vertices.Length)
            {
                Debug.LogError("Mesh." + channel + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
                return null;
            }
            return (T[])value.Clone();
        }

        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Vector3 min = m_Vertices[0], max = m_Vertices[0];
            foreach (var v in m_Vertices)
            {
                min = Vector3.Min(min, v);
                max = Vector3.Max(max, v);
            }
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }

        /// <summary>
        /// Empty here, unlike Unity, which computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }

        /// <summary>
        /// Empty here, unlike Unity, which computes tangents from the normals and uv.
        /// </summary>
        public void RecalculateTangents() { }

        /// <summary>
        /// Not in Unity; these return the stored arrays uncopied, so writing into them changes the
        /// mesh without the bounds update the vertices setter makes.
        /// </summary>
        internal Vector3[] VerticesNoCopy => m_Vertices;
        internal int[] TrianglesNoCopy => m_Triangles;
    }
}
