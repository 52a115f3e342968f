/*
 * Holds placemarks read from XML map data and turns them into the app's marker and scene records.
 * XPlacemark.Parse reads an optional name and the geometry elements located by a
 * MapDataParseConfig, and the placemark counts as parsed only when at least one geometry parses.
 * XPlacemarkCollection groups placemarks and flattens their geometries into marker lists, point
 * lists, a group marker or one scene per placemark. Spatial checks rely on XGeometry.IsInside and
 * XMath.IsPointInPolygon.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using UnityEngine;

public class XPlacemark
{
    public string Name = string.Empty;
    public List<XGeometry> Geometries = new List<XGeometry>();

    /// <summary>
    /// Used by Distinct in Parse so that geometry elements sharing a name and identical text
    /// collapse to the first one met; only the text is compared, not child order or attributes.
    /// </summary>
    private class XElementValueComparer : IEqualityComparer<XElement>
    {
        public bool Equals(XElement x, XElement y)
        {
            // order of nodes are not the same
            if (x is null)
            {
                return y is null;
            }

            if (y is null)
            {
                return false;
            }

            return x.Value == y.Value;
        }

        /// <summary>
        /// Hashing by element name puts same-named elements in one bucket, where Equals then
        /// compares their text.
        /// </summary>
        public int GetHashCode(XElement obj) => obj.Name.GetHashCode();
    }

    /// <summary>
    /// Returns false when no geometry parses; the out placemark is still assigned in that case,
    /// holding any name that was read.
    /// </summary>
    public static bool Parse(XElement placemarkElement, MapDataParseConfig parseConfig, out XPlacemark placemark)
    {
        placemark = new XPlacemark();
        var allDescendants = placemarkElement.Descendants();

        // A name is read only when the import preset asks for names, taken from the first
        // descendant that NamePath accepts.
        if (parseConfig.ImportPreset.UseNames)
        {
            XElement nameElement = allDescendants.FirstOrDefault(xElement => parseConfig.NamePath.IsFit(xElement));
            if (nameElement is not null)
            {
                placemark.Name = nameElement.Value.Trim();
                // Result failsaife
                placemark.Name = new string(nameElement.Value.Take(Tools.GetInitConfig().MaximumMarkerNameLength).ToArray());
            }
        }

        // Repeated geometry blocks with the same text are dropped here, before parsing, so each
        // distinct geometry is parsed once.
        var geomElements = XImporter
            .FindElementByPath(placemarkElement, parseConfig.GeometryPath, forceFullPath: false)
            .Distinct(new XElementValueComparer());

        foreach (var element in geomElements)
        {
            // Elements that XGeometry.Parse rejects are skipped without a message.
            if (XGeometry.Parse(element.Value, parseConfig, placemark: placemark, out var geom))
            {
                placemark.Geometries.Add(geom);
            }
        }

        return placemark.Geometries.Any();
    }

    /// <summary>
    /// Appends instead of replacing, so a caller can gather the matches of many placemarks into one
    /// list.
    /// </summary>
    public void GetFilteredInto(List<XGeometry> filterPolygons, List<XGeometry> into)
    {
        into.AddRange(
            Geometries.Where(geom => geom.IsInside(filterPolygons))
            );
    }

    public bool IsAnyGeomInside(List<XGeometry> filterGeoms)
    {
        return Geometries.Any(geom => geom.IsInside(filterGeoms));
    }

    /// <summary>
    /// TrueForAll returns true for a placemark with no geometries, while IsAnyGeomInside returns
    /// false for it.
    /// </summary>
    public bool IsAllGeomsInside(List<XGeometry> filterGeoms)
    {
        return Geometries.TrueForAll(geom => geom.IsInside(filterGeoms));
    }

    public List<MapMarkerData> ToMapMarkers()
    {
        return Geometries.ConvertAll(it => it.ToMapMarker());
    }

    /// <summary>
    /// One origin per geometry, not every vertex.
    /// </summary>
    public List<Vector2> ToPoints()
    {
        var points = new List<Vector2>();
        Geometries.ForEach(it => points.Add(it.GetOrigin2D()));
        return points;
    }

    /// <summary>
    /// The scene's user comes from the current license login data.
    /// </summary>
    public SceneData ToSceneData()
    {
        return new SceneData()
        {
            Name = Name,
            MapData = new MapData()
            {
                MapMarkers = ToMapMarkers()
            },
            UserId = ApplicationContainer.LicenseLoginData.user_id
        };
    }
}

public class XPlacemarkCollection
{
    public string Name = string.Empty;

    public List<XPlacemark> Placemarks = new List<XPlacemark>();

    /// <summary>
    /// Returns with all the vertices in all geometries
    /// </summary>
    public List<MapMarkerData> ToMapMarkers()
    {
        // One marker per geometry, in placemark order and then geometry order within each
        // placemark.
        var combinedList = new List<MapMarkerData>();
        Placemarks
            .ConvertAll(it => it.ToMapMarkers())
            .ForEach(it => combinedList.AddRange(it));
        return combinedList;
    }

    /// <summary>
    /// Exports <see cref="XGeometry"/>s as single group marker.
    /// </summary>
    public MapMarkerData ToMarkerGroup()
    {
        // The coordinates hold one origin per geometry across all placemarks, drawn as a single
        // white group marker.
        return new MapMarkerData()
        {
            Name = Name,
            Coordinates = this.ToPoints(),
            IsGroupMarker = true,

            IconData = new IconData()
            {
                Category = IconCategory.Markers
            },
            Color = Color.white,
        };
    }

    public MapMarkerData ToFilteredMarkerGroup()
    {
        return new MapMarkerData()
        {
            Name = Name,
            Coordinates = this.ToPoints(),
            IsGroupMarker = true,

            IconData = new IconData()
            {
                Category = IconCategory.Markers
            },
            Color = Color.white,
        };
    }

    public List<SceneData> ToSceneDatas()
    {
        return Placemarks.ConvertAll(it => it.ToSceneData());
    }

    public List<Vector2> ToPoints()
    {
        var points = new List<Vector2>();
        Placemarks.ForEach(it => points.AddRange(it.ToPoints()));
        return points;
    }

    /// <summary>
    /// A point is kept when it lies in at least one filter polygon, so an empty filter list yields
    /// an empty result.
    /// </summary>
    public List<Vector2> ToFilteredPoints(List<List<Vector2>> filterPolygons)
    {
        List<Vector2> points = new();
        Placemarks.ForEach(it => points.AddRange(it.ToPoints()));
        return points.FindAll(p => filterPolygons.Any(filter => XMath.IsPointInPolygon(filter, p)));
    }
}
