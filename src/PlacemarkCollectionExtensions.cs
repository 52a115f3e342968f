/*
 * Flattens placemark data in three ways, each keeping input order: several collections merge into
 * one new collection, a collection yields all its geometries, and several collections yield one
 * concatenated point list.
 */
using System.Collections.Generic;
using UnityEngine;
using Altevel;
public static class PlacemarkCollectionExtensions
{
    public static XPlacemarkCollection ToPlacemarkCollection(this List<XPlacemarkCollection> placemarkCollections)
    {
        var combinedList = new XPlacemarkCollection();

        // Only the placemarks of each source are appended into the new collection; the sources
        // themselves are not changed.
        placemarkCollections.ForEach(it => combinedList.Placemarks.AddRange(it.Placemarks));

        return combinedList;
    }

    public static List<XGeometry> ToGeometries(this XPlacemarkCollection placemarkCollection)
    {
        var combinedList = new List<XGeometry>();

        placemarkCollection.Placemarks.ForEach(it => combinedList.AddRange(it.Geometries));

        return combinedList;
    }

    public static List<Vector2> ToPoints(this List<XPlacemarkCollection> placemarkCollections)
    {
        var combinedList = new List<Vector2>();

        // Each collection's own ToPoints result is appended in turn, so collections with 2 and 3
        // points give a list of 5.
        placemarkCollections.ConvertAll(it => it.ToPoints()).ForEach(it => combinedList.AddRange(it));

        return combinedList;
    }
}
