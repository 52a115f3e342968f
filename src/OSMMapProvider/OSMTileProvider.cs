/*
 * Builds tile URLs for a chosen server while cycling through three lettered subdomains, and caches
 * tiles under the server's numeric value, then zoom and x.
 */
using UnityEngine;

namespace OSMMapProvider
{
    [CreateAssetMenu(fileName = "New Open Street Maps Tile Provider", menuName = "Map Services/Create/Tile Provider/OSM")]
    public class OSMTileProvider : TileProviderBase
    {
        public Server Server;
        private static ServerCode serverCode;
        private readonly string baseUrl = "https://{0}.tile.{1}.org/{2}/{3}/{4}.png";

        public OSMTileProvider()
        {
            MapService = MapService.OSM_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // serverCode is static and shared by all instances; each call steps a to b, b to c and
            // c back to a before formatting, so consecutive tiles spread across subdomains.
            switch (serverCode)
            {
                case ServerCode.a: serverCode = ServerCode.b; break;
                case ServerCode.b: serverCode = ServerCode.c; break;
                case ServerCode.c: serverCode = ServerCode.a; break;
            }
            // Enum member names fill the subdomain and server slots.
            return string.Format(baseUrl, serverCode, Server, zoom, x, y);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                ((int)Server).ToString(),
                zoom.ToString(), x.ToString()
            );
        }
    }
}
