/*
 * Holds the points of one placemark geometry and derives its marker type, origin and map marker
 * from them. Parse wraps the point parser and stamps the placemark name. DetectMarkerType
 * classifies the geometry by point count and closure, and GetOrigin2D and ToMapMarker build on it.
 * Equality and hashing go by the ordered point sequence.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;

public class XGeometry
{
    public string ParentPlacemarkName = string.Empty;
    public List<Vector2> Points = new List<Vector2>();

    public static bool Parse(string geometryData, MapDataParseConfig parseConfig, XPlacemark placemark, out XGeometry geometry)
    {
        // On a parse failure the out value is null and the result is false.
        if (XImporter.ParseGeometryPoints(geometryData, out List<Vector2> parsedPoints, parseConfig))
        {
            geometry = new XGeometry() { ParentPlacemarkName = placemark.Name, Points = parsedPoints };
            return true;
        }
        geometry = null;
        return false;
    }

    /// <summary>
    /// True when this geometry lies in any filter polygon; an empty list gives false.
    /// </summary>
    public bool IsInside(List<XGeometry> filterGeometries)
    {
        //Eğer geometrimiz filtre geometrilerinden herhangi biri içinde kalıyorsa
        return filterGeometries.Any(filterGeometry => XTools.IsGeomInPolygon(filterGeometry.Points, this));
    }

    public Vector3 GetOrigin3D()
    {
        var parentVec2 = GetOrigin2D();
        // Maps 2D x and y onto 3D x and z, with height zero.
        return new Vector3(parentVec2.x, 0, parentVec2.y);
    }

    public Vector2 GetOrigin2D()
    {
        MarkerType markerType = DetectMarkerType();

        switch (markerType)
        {
            case MarkerType.Point:
                return Points.First();
            case MarkerType.Path:
                // A path's origin is the midpoint of its end points, e.g. (0,0) and (4,2) give
                // (2,1).
                return (Points.First() + Points.Last()) * 0.5f;
            default:
                return XMath.FindCentroid(Points);
        }
    }

    public MapMarkerData ToMapMarker()
    {
        MarkerType markerType = DetectMarkerType();
        // The type is taken before duplicate removal, so it reflects the points as parsed.
        XTools.RemoveVectorDuplices(Points);

        RandomColor colorGenerator = new RandomColor(0.5f);
        var newMapMarker = new MapMarkerData { Name = ParentPlacemarkName, Coordinates = Points, MarkerType = markerType, Color = colorGenerator };
        Vector3 origin = newMapMarker.GetOrigin3D();

        return newMapMarker;
    }

    public MarkerType DetectMarkerType()
    {
        MarkerType markerType;

        // One point is a Point, and zero or two points are a Path. Three or more points are a
        // Polygon only when the first equals the last, e.g. a square given as five points with the
        // start repeated.
        if (Points.Count <= 2)
        {
            markerType = Points.Count == 1 ? MarkerType.Point : MarkerType.Path;
        }
        else if (Points.First() == Points.Last())
        {
            markerType = MarkerType.Polygon;
        }
        else
        {
            markerType = MarkerType.Path;
        }

        return markerType;
    }

    /// <summary>
    /// Equality and the hash both use only the points. Objects that are
    /// not XGeometry throw on the cast.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }
        XGeometry objAsGeometry = (XGeometry)obj;
        return Points.SequenceEqual(objAsGeometry.Points);
    }

    public bool Equals(XGeometry other)
    {
        if (other == null)
        {
            return false;
        }
        return Points.SequenceEqual(other.Points);
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // The hash depends on point order, matching the order-sensitive SequenceEqual used by
            // Equals.
            int hash = 17;
            foreach (Vector2 point in Points)
            {
                hash = hash * 31 + point.GetHashCode();
            }
            return hash;
        }
    }
}
