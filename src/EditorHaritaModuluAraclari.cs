/*
 * Geometry helpers for map markers in the editor. One tests whether a segment crosses a marker's
 * polyline, another finds a camera position that frames the coordinates of a group of markers, a
 * third checks for a lone selected path, and the last finds the point on a marker's polyline
 * nearest to a given 2D point. The crossing test and the nearest-point search walk consecutive
 * pairs of marker points as segments, so a marker with fewer than two points gives false or
 * Vector2.zero. The camera framing reads Screen.width, so the height it returns depends on the
 * current window width.
 */
using UnityEngine;
using Altevel;
using System.Collections.Generic;
using System.Linq;
using Random = UnityEngine.Random;

public static class EditorHaritaModuluAraclari
{
    /// <summary>
    /// Checks each consecutive pair of marker points, in local positions, against the segment
    /// v1–v2. On the first crossing it draws that pair as a red debug line for a quarter second and
    /// returns true.
    /// </summary>
    public static bool IsIntersectingWithMapMarker(MapMarker mapMarkerInDraw, Vector3 v1, Vector3 v2)
    {
        for (int i = 0; i < mapMarkerInDraw.Points.Count - 1; i++)
        {
            if (XMath.IsLinesIntersecting(
                mapMarkerInDraw.Points[i].transform.localPosition,
                mapMarkerInDraw.Points[i+1].transform.localPosition,
                v1,
                v2))
            {
                Debug.DrawLine(
                    mapMarkerInDraw.Points[i].transform.localPosition, 
                    mapMarkerInDraw.Points[i + 1].transform.localPosition, 
                    Color.red, 
                    .25f);
                return true;
            }
        }
        return false;
    }
    public static Vector3 GetCameraTransformForMarkers(List<MapMarkerData> gostergeGrubu)
    {
        var p = new List<Vector2>();
       // Gathers the coordinates of every marker in the group into one list, so the bounds cover
       // the whole group.
       gostergeGrubu.ForEach(it => p.AddRange(it.Coordinates));

        if (p.Count > 1)
        {
            var minX = Mathf.Infinity;
            var maxX = Mathf.NegativeInfinity;
            var minY = Mathf.Infinity;
            var maxY = Mathf.NegativeInfinity;
            p.ForEach(it =>
            {
                minX = Mathf.Min(minX, it.x);
                maxX = Mathf.Max(maxX, it.x);

                minY = Mathf.Min(minY, it.y);
                maxY = Mathf.Max(maxY, it.y);
            });

            var xDelta = Mathf.Abs(maxX - minX);
            var yDelta = Mathf.Abs(maxY - minY);
            // The larger extent sets the height so both axes fit. For example, x from 0 to 10 and
            // y from 0 to 4 give a delta of 10.
            var delta = Mathf.Max(xDelta, yDelta);

            // The height factor scales inversely with screen width: 1 at 1920 pixels and 2 at 960.
            // A delta of 10 on a 960-pixel screen therefore gives a height of 20.
            var kameraYuksekligi = 1920 / (float)Screen.width;
            kameraYuksekligi *= delta;

            // Camera x and z sit at the centre of the bounding box, and y is the computed height.
            return new Vector3(
                minX + (xDelta * .5f), 
                kameraYuksekligi, 
                minY + (yDelta * .5f));
        }
        else
        {
            // A single coordinate is centred at the fixed single-pin altitude from MapSettings
            // rather than a computed height.
            return new Vector3(
                p[0].x,
                MapSettings.SinglePinCameraViewAltitude,
                p[0].y);
        }       
    }
    public static bool IsSinglePathSelected()
    {
        return Static.ActiveMapMarkerSelections.Count == 1 &&
            Static.ActiveMapMarkerSelections[0].MarkerType == MarkerType.Path;
    }
    /// <summary>
    /// For each segment, both endpoints are moved from world space into the local space of the
    /// MapStreamer origin, and their y is dropped to make a 2D point. P is projected onto the
    /// segment, and the nearest projected point is kept.
    /// </summary>
    public static Vector2 GetClosestPoint(MapMarker kume, Vector2 P)
    {
        var minDistance = Mathf.Infinity;
        var closestPoint = Vector2.zero;

        for (int i = 0; i < kume.Points.Count - 1; i++)
        {
            var p = kume.Points[i];
            var vptr = MapStreamer.Instance.Origin.InverseTransformPoint(p.transform.position);
            var p1 = new Vector2(vptr.x, vptr.z);

            p = kume.Points[i+1];
            vptr = MapStreamer.Instance.Origin.InverseTransformPoint(p.transform.position);
            var p2 = new Vector2(vptr.x, vptr.z);

            var v = P - p1;
            var w = p2 - p1;

            var c2 = w.SqrMagnitude();
            var c1 = Vector2.Dot(v, w);

            Vector2 pointOnLine;
            // dist is how far the projection lies along w; it snaps to p1 below 0 and to p2 above
            // 1. Example: p1=(0,0), p2=(10,0) and P=(4,3) give c1=40 and c2=100, so dist is 0.4,
            // the point is (4,0) and the distance is 3.
            var dist = c1 / c2;
            if (dist < 0)
            {
                pointOnLine = p1;
            }
            else if (dist > 1)
            {
                pointOnLine = p2;
            }
            else
            {
                pointOnLine = p1 + w * dist;
            }

            var distance = Vector2.Distance(pointOnLine, P);
            if (minDistance > distance)
            {
                minDistance = distance;
                closestPoint = pointOnLine;
            }
        }
        // Stays Vector2.zero when the marker has fewer than two points, because the loop never
        // runs.
        return closestPoint;
    }
}
