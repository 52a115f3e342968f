/// <summary>
/// Geo filter choices, where PleaseSelectFiles is 0 and so the default value.
/// </summary>
public enum GeoFilter
{
    PleaseSelectFiles,
    None,
    ActivePolygons,
    SelectedPolygons
}
