/*
 * Converts between longitude/latitude and flat coordinates on a square Web Mercator map of
 * map_size units centered on the origin; Find_LatLng undoes Find_Meters.
 */
using UnityEngine;
using System;


namespace Altevel
{
    public class GPSCalculator
    {
        public const double map_size = 131072;

        public static Vector2 Find_Meters(GPS_Coordinate coords)
        {
            var half = map_size / 2f;
            
            // The factor is map_size / 360, so longitude -180..180 spans 0..map_size before the
            // half shift below.
            var d = (coords.longitude + 180) * 364.0888888888889;
            var e = coords.latitude * Mathf.PI / 180;
            var f = Mathf.Log(Mathf.Tan((float) (Mathf.PI / 4 + e / 2)));
            var g = half - map_size * f / (2 * Mathf.PI);

            return new Vector2((float) d - (float)half, (float) -g + (float)half);
        }

        public static Vector2 Find_LatLng(double x, double y)
        {
            // This subtraction from 65536 (half of map_size) and the one below cancel, so c is the
            // caller's y times 2π/map_size.
            y = 65536 - y;

            
            double c = (65536 - y) * 2d * Math.PI / map_size;
            double baseAngle = (Math.Atan(Math.Pow(Math.E, c)) - Math.PI / 4d) * 2d;
            double latitude = 180 * baseAngle / Math.PI;
            double longitude = ((360 * x) / map_size);

            return new Vector2((float) longitude, (float) latitude);
        }
    }
}
