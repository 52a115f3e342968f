/*
 * The layer kinds of the Wiki map provider: road, satellite, hybrid and terrain.
 */
namespace WikiMapProvider
{
    public enum MapType { roadmap, satellite, hybrid, terrain }
}
