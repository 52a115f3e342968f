/// <summary>
/// Map tile service choices, with MAPSERVICE_NONE placed between TUCBS_Tile_2 and Google_Tile.
/// </summary>
public enum MapService
{
    OSM_Tile,
    Here_Tile,
    Wiki_Tile,
    Thunderforest_Tile,
    TUCBS_Tile,
    Esri_WMS,
    HGM_Tile,
    HGM_Atlas_Tile,
    TUCBS_Tile_2,
    MAPSERVICE_NONE,
    Google_Tile,
}
