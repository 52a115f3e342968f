/// <summary>
/// Parsing settings for map data: the format, node paths for placemarks, geometry and names, the
/// SwapCoords flag and a preset.
/// </summary>
public struct MapDataParseConfig
{
    public ImportFormat ImportFormat;
    public NodeIdentifier PlacemarkPath;
    public NodeIdentifier[] GeometryPath;
    public NodeIdentifier NamePath;
    public bool SwapCoords;
    public ImportPreset ImportPreset;
}
