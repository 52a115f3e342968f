/*
 * Builds JPEG tile URLs while rotating among four numbered hosts, and caches tiles under zoom and
 * x subfolders.
 */
using UnityEngine;

namespace HGMMapProvider
{
    [CreateAssetMenu(fileName = "New HGM Tile Provider", menuName = "Map Services/Create/Tile Provider/HGM")]
    public class HGMTileProvider : TileProviderBase
    {
        private static int serverCode = 1;
        private readonly string baseUrl = "https://tucbs.atlas.gov.tr/geo.sys?https://atlast{0}.akbisbase/{1}/{2}/{3}.jpg";

        public HGMTileProvider()
        {
            MapService = MapService.HGM_Tile;
            fileExtension = "." + STR.ex_jpg;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // A static counter shared by all instances: starting at 1 it yields 2, 3, 4, 1, 2 and
            // so on, one step per URL.
            serverCode = (serverCode % 4) + 1;
            // The host number fills {0}, then zoom, x and y follow.
            return string.Format(baseUrl, serverCode, zoom, x, y);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                zoom.ToString(),
                x.ToString()
            );
        }
    }
}
