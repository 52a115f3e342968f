/*
 * Builds map tile URLs from enums and credentials set in the inspector and rotates the host
 * number. Style and congestion query parameters are added only when they differ from Default, and
 * the development or release API key is picked by build type. The cache folder encodes server, map
 * type, tile, style and congestion, so tiles from differing layers are not cached together.
 */
using UnityEngine;

namespace HereMapProvider
{
    [CreateAssetMenu(fileName = "New Here Tile Provider", menuName = "Map Services/Create/Tile Provider/Here")]
    public class HereTileProvider : TileProviderBase
    {
        private static int serverCode = 1;

        public MapServer MapServer;
        public Tile Tile;
        public MapType MapType;
        public Style Style;
        public Congestion Congestion;
        public HereMapsCredentials DevelopmentCredentials;
        public HereMapsCredentials ReleaseCredentials;

        private readonly string baseUrl = "https://{0}.{1}.maps.ls.hereapi.com/maptile/2.1/{2}/newest/{3}/{4}/{5}/{6}/{7}/png8?{8}apiKey={9}";

        public HereTileProvider()
        {
            MapService = MapService.Here_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            serverCode = (serverCode % 4) + 1;
            string extra = string.Empty;

            if (Style != Style.Default)
            {
                // ToString gives the enum member name, so a style member X adds "style=X&"; the
                // trailing & leaves the apiKey parameter to follow.
                extra += "style=" + Style + "&";
            }
            if (Congestion != Congestion.Default)
            {
                extra += "congestion=" + Congestion + "&";
            }
            // MapType names turn underscores into dots, and all names are lowercased, so A_B
            // becomes a.b; resolution fills the slot just before the query.
            return string.Format(baseUrl, serverCode, MapServer.ToString().ToLower(), Tile.ToString().ToLower(), MapType.ToString().Replace("_", ".").ToLower(), zoom, x, y, resolution, extra, Debug.isDebugBuild ? DevelopmentCredentials.apiKey : ReleaseCredentials.apiKey);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                ((int)MapServer).ToString() + "_" + ((int)MapType) + "_" + ((int)Tile) + "_" + ((int)Style) + "_" + ((int)Congestion),
                zoom.ToString(), x.ToString()
            );
        }
    }
}
