// Stand-in for the Unity engine's Physics: Raycast against the enabled colliders on active objects
// in the scene (box, sphere, mesh), nearest hit first, skipping the Ignore Raycast layer as the
// default layer mask does.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            bool found = false;
            foreach (var hit in Hits(ray, float.PositiveInfinity, DefaultRaycastLayers))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        private static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask)
        {
            // Ray keeps its direction normalised, so distances are in world units.
            foreach (var collider in Object.FindObjectsOfType<Collider>())
            {
                if (!collider.enabled || !collider.gameObject.activeInHierarchy) continue;
                if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
                if (collider.IntersectRay(ray, maxDistance, out RaycastHit hit)) yield return hit;
            }
        }
    }
}
