/// <summary>
/// Map import formats, where NotCompatible is 0 and so the enum's default value.
/// </summary>
public enum ImportFormat
{
    NotCompatible,
    KML,
    KMZ,
    GML,
    GEOJSON,
    SHP,
    XML,
    JSON,
}
