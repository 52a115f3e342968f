/// <summary>
/// Marker editing states, plus MarkerType, which lists point, path, polygon, path point and POI.
/// </summary>
public enum MapStatus
{
    ReadyForNewMarker,
    BeginningMarker,
    WorkingOnMarker,
}

public enum MarkerType
{
    Point,
    Path,
    Polygon,
    PathPoint,
    POI
}
