/*
 * Builds tile URLs for a chosen map style with the development or release API key, depending on
 * the build, and caches tiles per style under zoom and x subfolders.
 */
using UnityEngine;

namespace ThunderforestMapProvider
{
    [CreateAssetMenu(fileName = "New Thunderforest Tile Provider", menuName = "Map Services/Create/Tile Provider/Thunderforest")]
    public class ThunderforestTileProvider : TileProviderBase
    {
        public MapType MapType;
        public ThunderforestMapsCredentials DevelopmentCredentials;
        public ThunderforestMapsCredentials ReleaseCredentials;
        private readonly string baseUrl = "http://tile.thunderforest.com/{0}/{1}/{2}/{3}.png?apikey={4}";
        public ThunderforestTileProvider()
        {
            MapService = MapService.Thunderforest_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // Style names swap underscores for hyphens, so A_B becomes A-B; Debug.isDebugBuild is
            // true in the editor and in development builds, which selects DevelopmentCredentials.
            return string.Format(baseUrl, MapType.ToString().Replace("_", "-"), zoom, x, y, Debug.isDebugBuild ? DevelopmentCredentials.ApiKey : ReleaseCredentials.ApiKey);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                ((int)MapType).ToString(),
                zoom.ToString(), x.ToString()
            );
        }
    }
}
