/// <summary>
/// Map element kinds: Point, LinePoint, Fixed, Overlay and LinePointLeft.
/// </summary>
public enum MapElementType
{
    Point,
    LinePoint,
	Fixed,
	Overlay,
    LinePointLeft
}
