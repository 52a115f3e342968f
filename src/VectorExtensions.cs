/*
 * Formats Vector2 values as invariant-culture "x,y" text, and joins lists with single spaces, for
 * example "1.5,2 3,4", which is the tuple layout MapCacheData parses from KML. SwapXY exchanges
 * the two components. ToMarkerGroup wraps a point list in a white group marker of the Markers
 * category.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public static class VectorExtensions
{
    public static string GetAsString(this Vector2 vector2)
    {
        // Uses the invariant culture's float format, so the decimal separator is always a
        // period.
        return vector2.x.ToString(CultureInfo.InvariantCulture) + "," + vector2.y.ToString(CultureInfo.InvariantCulture);
    }

    public static string GetAsString(this List<Vector2> vector2List)
    {
        return string.Join(" ", vector2List.ConvertAll<string>(it => GetAsString(it)));
    }

    public static Vector2 SwapXY(this Vector2 vIn)
    {
        return new Vector2(vIn.y, vIn.x);
    }

    public static MapMarkerData ToMarkerGroup(this List<Vector2> points)
    {
        return new MapMarkerData()
        {
            Coordinates = points,
            IsGroupMarker = true,
            IconData = new IconData()
            {
                Category = IconCategory.Markers
            },
            Color = Color.white
        };
    }
}
