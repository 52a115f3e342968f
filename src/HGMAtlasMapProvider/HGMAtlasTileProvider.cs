/*
 * Builds tile URLs for one tile service, rotating among four numbered hosts, and nests cached
 * tiles by zoom and x under the base cache folder.
 */
using UnityEngine;

namespace HGMAtlasMapProvider
{
    [CreateAssetMenu(fileName = "New HGM Atlas Tile Provider", menuName = "Map Services/Create/Tile Provider/HGM Atlas")]
    public class HGMAtlasTileProvider : TileProviderBase
    {
        private static int serverCode = 1;

        public Tile Tile;
        private readonly string baseUrl = "http://atlas{0}.harita.gov.tr/tms/{1}/{2}/{3}/{4}.png";

        public HGMAtlasTileProvider()
        {
            MapService = MapService.HGM_Atlas_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // serverCode is static, so all instances share one rotation: 1 becomes 2, 2 becomes 3,
            // 3 becomes 4 and 4 wraps to 1, and the first URL uses host 2.
            serverCode = (serverCode % 4) + 1;
            return string.Format(baseUrl, serverCode, Tile.ToString(), zoom, x, y);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                zoom.ToString(), x.ToString()
            );
        }
    }
}
