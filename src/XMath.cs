/*
 * Provides plane geometry and conversion helpers: polygon centroid and area, point-in-polygon and
 * segment intersection tests, and linear range mapping. It also converts between GPS coordinates
 * and meters, and between 2D points and the 3D ground plane, where 2D y corresponds to 3D z.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;
using Altevel;

public static class XMath
{
    //https://en.wikipedia.org/wiki/Centroid#Of_a_polygon
    public static Vector2 FindCentroid(List<Vector2> Points)
    {
        // One point returns itself and two return their midpoint, since the polygon formula would
        // have zero area there. An empty list throws on Points[0].
        if (Points.Count == 1)
        {
            return Points[0];
        }
        else if (Points.Count == 2)
        {
            return (Points[0] + Points[1]) / 2;
        }
        int _TotalPoints = Points.Count;
        // One extra slot repeats the first point, so edge i always runs from point i to point i+1,
        // including the closing edge.
        Vector2[] _Points = new Vector2[_TotalPoints + 1];
        Points.ToArray().CopyTo(_Points, 0);
        _Points[_TotalPoints] = Points[0];
        float _CentroidX = 0, _CentroidY = 0;
        float _C;
        for (int _PointCounter = 0; _PointCounter < _TotalPoints; _PointCounter++)
        {
            // _C is the cross product of consecutive vertices, which is twice the signed area of
            // the triangle they form with the origin.
            _C = ((_Points[_PointCounter].x * _Points[_PointCounter + 1].y) - (_Points[_PointCounter + 1].x * _Points[_PointCounter].y));
            _CentroidX += (_Points[_PointCounter].x + _Points[_PointCounter + 1].x) * _C;
            _CentroidY += (_Points[_PointCounter].y + _Points[_PointCounter + 1].y) * _C;
        }
        // The trapezoid sum has the opposite sign to the cross-product sum, hence the minus. For
        // the unit square (0,0),(1,0),(1,1),(0,1), the area is -(-1)=1 and both sums are 3, so the
        // centroid is 3/6=(0.5,0.5). Zero area divides by zero and gives NaN or infinity.
        float _Area2 = -SignedPolygonArea(_Points);
        _CentroidX /= 6 * _Area2;
        _CentroidY /= 6 * _Area2;
        return new Vector2(_CentroidX, _CentroidY);
    }

    private static float SignedPolygonArea(Vector2[] Points)
    {
        int _TotalPoints = Points.Length;
        // Closes the ring by repeating the first point; an array that already ends with that point
        // only gains a zero-width edge.
        Vector2[] _Points = new Vector2[_TotalPoints + 1];
        Points.CopyTo(_Points, 0);
        _Points[_TotalPoints] = Points[0];
        float _Area = 0;
        for (int _PointCounter = 0; _PointCounter < _TotalPoints; _PointCounter++)
        {
            // Trapezoid rule: each edge adds its width times its mean height. Clockwise order
            // gives a positive total and counter-clockwise a negative one.
            _Area += (_Points[_PointCounter + 1].x - _Points[_PointCounter].x) * (_Points[_PointCounter + 1].y + _Points[_PointCounter].y) / 2;
        }
        return _Area;
    }

    public static float PolygonArea(Vector2[] Points)
    {
        // The absolute value makes the result independent of vertex order.
        return Math.Abs(SignedPolygonArea(Points));
    }

    public static bool IsPointInPolygon(List<Vector2> poly, Vector2 p)
    {
        bool isInside = false;

        // Fewer than three vertices is never inside.
        if (poly.Count < 3) return isInside;

        Vector2 left, right;

        // Starts from the last vertex, so the first edge checked is the closing one.
        Vector2 p1 = new Vector2(poly[poly.Count - 1].x, poly[poly.Count - 1].y);
        for (int i = 0; i < poly.Count; i++)
        {
            Vector2 p2 = new Vector2(poly[i].x, poly[i].y);
            // left and right order the endpoints by x, so the side test below always compares
            // against the edge in one direction.
            if (p2.x > p1.x)
            {
                left = p1;
                right = p2;
            }
            else
            {
                left = p2;
                right = p1;
            }
            // The first test holds when p.x lies within the edge's x span, half-open so a shared
            // vertex counts once. The second holds when p lies below the edge. Each such edge
            // toggles the result, so an odd count of edges above p means inside; for the unit
            // square and p=(0.5,0.5), only the top edge counts.
            if ((p2.x < p.x) == (p.x <= p1.x) && (p.y - left.y) * (right.x - left.x) < (right.y - left.y) * (p.x - left.x))
            {
                isInside = !isInside;

            }
            p1 = p2;
        }

        return isInside;
    }


    public static float Map(float x, float in_min, float in_max, float out_min, float out_max)
    {
        // Linear map between ranges, so Map(5,0,10,0,100)=50. Values outside the input range
        // extrapolate, and equal in_min and in_max divide by zero.
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public static double Map(double x, double in_min, double in_max, double out_min, double out_max)
    {
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public static int Map(int x, int in_min, int in_max, int out_min, int out_max)
    {
        // Integer arithmetic multiplies before dividing and truncates, so Map(1,0,3,0,10)=10/3=3.
        // Equal in_min and in_max throw.
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public static Vector2[] CoordinatesToMeters(Vector2[] coordinates)
    {
        Vector2[] meters = new Vector2[coordinates.Length];

        for (int i = 0; i < coordinates.Length; i++)
        {
            // 2D x is read as longitude and 2D y as latitude.
            var coordinate = new GPS_Coordinate()
            {  
                longitude = Convert.ToDouble(coordinates[i].x, CultureInfo.InvariantCulture), // lng
                latitude = Convert.ToDouble(coordinates[i].y, CultureInfo.InvariantCulture), // lat
            };

            meters[i] = GPSCalculator.Find_Meters(coordinate);
        }

        return meters;
    }

    public static Vector2[] MetersToCoordinates(Vector2[] meters)
    {
        // The output keeps the input's length and order.
        Vector2[] coordinates = new Vector2[meters.Length];
      
        for (int i = 0; i < meters.Length; i++)
        {
            coordinates[i] = GPSCalculator.Find_LatLng(meters[i].x, meters[i].y);
        }

        return coordinates;
    }

    /// <summary>
    /// VectorArray2 to VectorArray3
    /// </summary>
    public static Vector3[] VectorsToVectors3D(this Vector2[] vectors)
    {
        Vector3[] vectors3D = new Vector3[vectors.Length];

        for (int i = 0; i < vectors.Length; i++)
        {
            // 2D y becomes z, at height 0.
            vectors3D[i] = new Vector3(vectors[i].x, 0, vectors[i].y);
        }

        return vectors3D;
    }

    /// <summary>
    /// VectorArray3 to VectorArray2
    /// </summary>
    public static Vector2[] Vectors3DToVectors(Vector3[] vectors3D)
    {
        Vector2[] vectors = new Vector2[vectors3D.Length];

        for (int i = 0; i < vectors3D.Length; i++)
        {
            // A Vector3 of (x,z) is narrowed to a Vector2, so world z becomes 2D y and the height
            // is dropped.
            vectors[i] = new Vector3(vectors3D[i].x, vectors3D[i].z);
        }

        return vectors;
    }

    public static List<Vector2> Vectors3DToVectors(List<Vector3> vectors3D)
    {
        var vectors = new List<Vector2>();

        for (int i = 0; i < vectors3D.Count; i++)
        {
            vectors.Add(new Vector3(vectors3D[i].x, vectors3D[i].z));
        }

        return vectors;
    }

    public static List<Vector3> VectorsToVectors3D(List<Vector2> vectors, float height)
    {
        var vectors3D = new List<Vector3>();

        for (int i = 0; i < vectors.Count; i++)
        {
            // Same layout as the array version, but every point is placed at the given height.
            vectors3D.Add(new Vector3(vectors[i].x, height, vectors[i].y));
        }

        return vectors3D;
    }

    public static bool IsLinesIntersecting(Vector3 L1_start, Vector3 L1_end, Vector3 L2_start, Vector3 L2_end)
    {
        bool isIntersecting = false;

        // Only x and z are used, so segments are compared as seen from above and height is
        // ignored.
        Vector2 p1 = new Vector2(L1_start.x, L1_start.z);
        Vector2 p2 = new Vector2(L1_end.x, L1_end.z);
        Vector2 p3 = new Vector2(L2_start.x, L2_start.z);
        Vector2 p4 = new Vector2(L2_end.x, L2_end.z);

        // A zero denominator means parallel or collinear segments, which are reported as not
        // intersecting.
        float denominator = (p4.y - p3.y) * (p2.x - p1.x) - (p4.x - p3.x) * (p2.y - p1.y);
        if (denominator != 0)
        {
            // u_a and u_b are the fractions along each segment where the lines meet. Strict bounds
            // exclude touching at endpoints. For example, (0,0)-(2,2) and (0,2)-(2,0) give 0.5 and
            // 0.5.
            float u_a = ((p4.x - p3.x) * (p1.y - p3.y) - (p4.y - p3.y) * (p1.x - p3.x)) / denominator;
            float u_b = ((p2.x - p1.x) * (p1.y - p3.y) - (p2.y - p1.y) * (p1.x - p3.x)) / denominator;

            if (0 < u_a && u_a < 1 && 0 < u_b && u_b < 1)
            {
                isIntersecting = true;
            }
        }

        return isIntersecting;
    }

    public static float Remap(float value, float from1, float to1, float from2, float to2)
    {
        // Same mapping as Map, but it divides before multiplying, so Remap(2,0,4,10,20)=15.
        return (value - from1) / (to1 - from1) * (to2 - from2) + from2;
    }
}
