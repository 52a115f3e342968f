// Stand-in for the Unity engine's Collider: a shape in the scene that Physics.Raycast hits. Each
// shape intersects a world-space ray with real geometry.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // Nearest hit of the ray within maxDistance, in world space.
        internal virtual bool IntersectRay(Ray ray, float maxDistance, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            return false;
        }

        // The ray's direction in this object's local space, not normalised, so a distance along the
        // local ray equals the distance along the world ray.
        internal Vector3 LocalDirection(Ray ray)
        {
            return transform.InverseTransformPoint(ray.origin + ray.direction) - transform.InverseTransformPoint(ray.origin);
        }

        internal RaycastHit MakeHit(Ray ray, float distance)
        {
            return new RaycastHit
            {
                point = ray.origin + ray.direction * distance,
                distance = distance,
                collider = this,
            };
        }
    }
}
