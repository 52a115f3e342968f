/*
 * Names the Esri base map services that a map provider can request.
 */
namespace EsriWMSProvider
{
    public enum Source 
    {World_Street_Map, World_Imagery, World_Physical_Map, World_Topo_Map, World_Shaded_Relief, NatGeo_World_Map, World_Terrain_Base, USA_Topo_Maps }
}
