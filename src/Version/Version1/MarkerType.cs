/*
 * Marker kinds: point, path, polygon, path point, POI and OSB.
 */
namespace Version.Version1
{
    public enum MarkerType  { Point, Path, Polygon, PathPoint, POI, OSB}
}
