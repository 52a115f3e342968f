/// <summary>
/// Data source kinds with the values 1, 2 and 4, and None as 0.
/// </summary>
public enum DataSourceType
{
    None = 0,
    MapMarkers = 1,
    GroupingPolygons = 2,
    DataTables = 4,
}
