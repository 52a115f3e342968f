/*
 * Builds group map markers from placemark geometry. One marker can come from the 2D origins of a
 * list of geometries. A list of placemark collections gives one marker per collection, built from
 * its points and carrying its name. Every marker gets a white color and an icon in the Markers
 * category.
 */
using System.Collections.Generic;
using UnityEngine;
using Altevel;
public static class GeomExtensions
{
    public static MapMarkerData ToMapMarkerGroup(this List<XGeometry> geoms)
    {
        var points = new List<Vector2>();
        // Adds one point per geometry, in list order, so an empty list gives a group marker with
        // no coordinates.
        geoms.ForEach(it => points.Add((it.GetOrigin2D())));

        var iconData = new IconData();
        iconData.Category = IconCategory.Markers;

        var marker = new MapMarkerData()
        {
            Coordinates = points,
            IsGroupMarker = true,
            IconData = iconData,
            Color = Color.white,
        };

        return marker;
    }


    public static List<MapMarkerData> ToMapMarkerGroups(this List<XPlacemarkCollection> placemarkCollections)
    {
        var newMarkers = new List<MapMarkerData>();

        foreach (var plmspCollection in placemarkCollections)
        {
            // A fresh IconData is created for each marker, so markers never share one icon object.
            var iconData = new IconData();
            iconData.Category = IconCategory.Markers;

            var marker = new MapMarkerData()
            {
                Name = plmspCollection.Name,
                Coordinates = plmspCollection.ToPoints(),
                IsGroupMarker = true,
                IconData = iconData,
                Color = Color.white,
            };

            newMarkers.Add(marker);
        }

        return newMarkers;
    }
}
