// Stand-in for the Unity engine's Mesh: real geometry (vertices, triangles, uv, normals, tangents,
// bounds) kept as data; the Recalculate methods compute what the engine computes. Nothing is drawn.
using System;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private int[] m_Triangles = new int[0];
        private Vector2[] m_Uv = new Vector2[0];
        private Vector3[] m_Normals = new Vector3[0];
        private Vector4[] m_Tangents = new Vector4[0];

        public Mesh() { }

        internal Mesh(Mesh source)
        {
            name = source.name;
            m_Vertices = (Vector3[])source.m_Vertices.Clone();
            m_Triangles = (int[])source.m_Triangles.Clone();
            m_Uv = (Vector2[])source.m_Uv.Clone();
            m_Normals = (Vector3[])source.m_Normals.Clone();
            m_Tangents = (Vector4[])source.m_Tangents.Clone();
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

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_Tangents.Clone();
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

        // Area-weighted face normals summed at each vertex, then normalised.
        public void RecalculateNormals()
        {
            var n = new Vector3[m_Vertices.Length];
            for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
            {
                int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
                Vector3 face = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                n[a] += face;
                n[b] += face;
                n[c] += face;
            }
            for (int i = 0; i < n.Length; i++) n[i] = n[i].normalized;
            m_Normals = n;
        }

        // Tangents along the direction of increasing u, orthogonalised against the normal; w is
        // the handedness (+1 or -1).
        public void RecalculateTangents()
        {
            int count = m_Vertices.Length;
            if (m_Uv.Length != count || m_Normals.Length != count)
            {
                m_Tangents = new Vector4[count];
                return;
            }
            var tan = new Vector3[count];
            var bitan = new Vector3[count];
            for (int t = 0; t + 2 < m_Triangles.Length; t += 3)
            {
                int a = m_Triangles[t], b = m_Triangles[t + 1], c = m_Triangles[t + 2];
                Vector3 e1 = m_Vertices[b] - m_Vertices[a], e2 = m_Vertices[c] - m_Vertices[a];
                Vector2 d1 = m_Uv[b] - m_Uv[a], d2 = m_Uv[c] - m_Uv[a];
                float det = d1.x * d2.y - d2.x * d1.y;
                if (Math.Abs(det) < 1e-12f) continue;
                float r = 1f / det;
                Vector3 sdir = (e1 * d2.y - e2 * d1.y) * r;
                Vector3 tdir = (e2 * d1.x - e1 * d2.x) * r;
                tan[a] += sdir; tan[b] += sdir; tan[c] += sdir;
                bitan[a] += tdir; bitan[b] += tdir; bitan[c] += tdir;
            }
            var result = new Vector4[count];
            for (int i = 0; i < count; i++)
            {
                Vector3 nrm = m_Normals[i];
                Vector3 t = (tan[i] - nrm * Vector3.Dot(nrm, tan[i])).normalized;
                float w = Vector3.Dot(Vector3.Cross(nrm, tan[i]), bitan[i]) < 0f ? -1f : 1f;
                result[i] = new Vector4(t.x, t.y, t.z, w);
            }
            m_Tangents = result;
        }

        internal Vector3[] VerticesNoCopy => m_Vertices;
        internal int[] TrianglesNoCopy => m_Triangles;
    }
}
