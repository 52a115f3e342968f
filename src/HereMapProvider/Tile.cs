namespace HereMapProvider
{
    /// <summary>
    /// The kinds of Here tile layer that the provider can request.
    /// </summary>
    public enum Tile
    { MapTile, TruckTile, TrafficTile, XBaseTile, ALabelTile, LLTile, BaseTile, BLineTile }
}
