// Stand-in for the Unity engine's SphereCollider: a sphere (centre in local space, radius scaled
// by the largest axis of the object's scale) that rays hit.
using System;

namespace UnityEngine
{
    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override bool IntersectRay(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            Vector3 scale = transform.lossyScale;
            float r = radius * Math.Max(Math.Abs(scale.x), Math.Max(Math.Abs(scale.y), Math.Abs(scale.z)));
            Vector3 c = transform.TransformPoint(center);
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float t = -b - (float)Math.Sqrt(disc);
            // A ray starting inside the sphere does not hit it, as in the engine.
            if (t < 0f || t > maxDistance) return false;
            hit = MakeHit(ray, t);
            return true;
        }
    }
}
