// Stand-in for the Unity engine's BoxCollider: an oriented box (centre and size in local space)
// that rays hit by the slab method.
using System;

namespace UnityEngine
{
    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool IntersectRay(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 dir = LocalDirection(ray);
            Vector3 o = transform.InverseTransformPoint(ray.origin);
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float tMin = 0f, tMax = maxDistance;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(dir[i]) < 1e-12f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / dir[i], t2 = (max[i] - o[i]) / dir[i];
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                if (t1 > tMin) { tMin = t1; axis = i; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            // A ray starting inside the box does not hit it, as in the engine.
            if (axis < 0) return false;
            hit = MakeHit(ray, tMin);
            return true;
        }
    }
}
