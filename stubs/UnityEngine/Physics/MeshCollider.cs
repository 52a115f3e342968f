// Stand-in for the Unity engine's MeshCollider: the triangles of its mesh, under the object's
// transform, that rays hit on their front faces (clockwise seen from the ray), as the engine's
// queries skip back faces.
namespace UnityEngine
{
    public sealed class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        internal override bool IntersectRay(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (sharedMesh == null) return false;
            Vector3[] v = sharedMesh.VerticesNoCopy;
            int[] t = sharedMesh.TrianglesNoCopy;
            var world = new Vector3[v.Length];
            for (int i = 0; i < v.Length; i++) world[i] = transform.TransformPoint(v[i]);
            bool found = false;
            float best = maxDistance;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 a = world[t[i]], b = world[t[i + 1]], c = world[t[i + 2]];
                if (Triangle(ray, a, b, c, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    // The hit carries only point, distance and collider; Unity's mesh hits also
                    // give the normal, triangleIndex and barycentric coordinates.
                    hit = MakeHit(ray, d);
                }
            }
            return found;
        }

        // Möller-Trumbore.
        private static bool Triangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance)
        {
            distance = 0f;
            Vector3 e1 = b - a, e2 = c - a;
            Vector3 p = Vector3.Cross(ray.direction, e2);
            float det = Vector3.Dot(e1, p);
            if (Vector3.Dot(Vector3.Cross(e1, e2), ray.direction) >= 0f) return false;
            if (det > -1e-9f && det < 1e-9f) return false;
            float inv = 1f / det;
            Vector3 s = ray.origin - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f) return false;
            Vector3 q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(ray.direction, q) * inv;
            if (w < 0f || u + w > 1f) return false;
            distance = Vector3.Dot(e2, q) * inv;
            return distance >= 0f;
        }
    }
}
