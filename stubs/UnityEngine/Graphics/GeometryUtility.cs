// Stand-in for the Unity engine's GeometryUtility: bounds of points and camera frustum tests, with
// the real geometry.
using System;

namespace UnityEngine
{
    public static class GeometryUtility
    {
        public static Bounds CalculateBounds(Vector3[] positions, Matrix4x4 transform)
        {
            if (positions == null) throw new ArgumentNullException(nameof(positions));
            if (positions.Length == 0) throw new ArgumentException("Zero-sized array is not allowed.", nameof(positions));
            var bounds = new Bounds(transform.MultiplyPoint3x4(positions[0]), Vector3.zero);
            foreach (var p in positions) bounds.Encapsulate(transform.MultiplyPoint3x4(p));
            return bounds;
        }

        // Left, right, bottom, top, near, far; normals point into the frustum.
        public static Plane[] CalculateFrustumPlanes(Camera camera)
        {
            float n = camera.nearClipPlane, f = camera.farClipPlane;
            Vector3 nbl = camera.ViewportToWorldPoint(new Vector3(0, 0, n)), nbr = camera.ViewportToWorldPoint(new Vector3(1, 0, n));
            Vector3 ntl = camera.ViewportToWorldPoint(new Vector3(0, 1, n)), ntr = camera.ViewportToWorldPoint(new Vector3(1, 1, n));
            Vector3 fbl = camera.ViewportToWorldPoint(new Vector3(0, 0, f)), fbr = camera.ViewportToWorldPoint(new Vector3(1, 0, f));
            Vector3 ftl = camera.ViewportToWorldPoint(new Vector3(0, 1, f)), ftr = camera.ViewportToWorldPoint(new Vector3(1, 1, f));
            Vector3 centre = (nbl + ntr + fbl + ftr) * 0.25f;
            return new[]
            {
                Inward(nbl, ntl, fbl, centre),
                Inward(nbr, fbr, ntr, centre),
                Inward(nbl, fbl, nbr, centre),
                Inward(ntl, ntr, ftl, centre),
                Inward(nbl, nbr, ntl, centre),
                Inward(fbl, ftl, fbr, centre),
            };
        }

        private static Plane Inward(Vector3 a, Vector3 b, Vector3 c, Vector3 inside)
        {
            Vector3 normal = Vector3.Cross(b - a, c - a).normalized;
            if (Vector3.Dot(normal, inside - a) < 0f) normal = -normal;
            return new Plane(normal, a);
        }

        // False when the box lies wholly behind any plane.
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
        {
            Vector3 min = bounds.min, max = bounds.max;
            foreach (var plane in planes)
            {
                Vector3 nrm = plane.normal;
                var farthest = new Vector3(nrm.x >= 0 ? max.x : min.x, nrm.y >= 0 ? max.y : min.y, nrm.z >= 0 ? max.z : min.z);
                if (plane.GetDistanceToPoint(farthest) < 0f) return false;
            }
            return true;
        }
    }
}
