/*
 * Two tile providers. One formats a public, editable template that takes x, y and zoom, and
 * fetches a version string on first use; the other builds zoom/x/y tile URLs. Both cache tiles
 * under zoom and x subfolders.
 */
using UnityEngine;

namespace WikiMapProvider
{
    [CreateAssetMenu(fileName = "New GoogleTileProvider Provider", menuName = "Map Services/Create/Tile Provider/Google")]
    public class GoogleTileProvider : TileProviderBase
    {
        private static int serverCode = 1;
        public MapType MapType;
        /// <summary>
        /// Version starts null and is filled by the first GetTileURL call, then reused by that
        /// instance.
        /// </summary>
        string Version;
        /// <summary>
        /// Because the field is public, the value set in the inspector replaces this default
        /// template.
        /// </summary>
        public string baseUrl = "https://mt2.googleapis.com/vt/lyrs=y&hl=en&x={1}&y={2}&z={3}";

        public GoogleTileProvider()
        {
            MapService = MapService.Google_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            if (Version.IsNullOrEmpty())
            {
                Version = Static.GetVersionGooleMapVersion();
            }
            // serverCode is static and cycles 1, 2, 3 across all instances, so the first call
            // yields 2.
            serverCode = (serverCode % 3) + 1;
            if (Id == 48)
            {
                // When Id is 48, the cached Version is passed as one more argument after zoom.
                return string.Format(baseUrl, serverCode, x, y, zoom, Version);
            }
            else
            {
                // baseUrl reads {1}=x, {2}=y, {3}=z; serverCode is passed first as {0}, so the shown
                // template takes x, y and zoom.
                return string.Format(baseUrl, serverCode, x, y, zoom);
            }
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                zoom.ToString(), x.ToString()
            );
        }
    }

    [CreateAssetMenu(fileName = "New Wiki Tile Provider", menuName = "Map Services/Create/Tile Provider/Wiki")]
    public class WikiTileProvider : TileProviderBase
    {
        private readonly string baseUrl = "https://maps.wikimedia.org/osm-intl/{0}/{1}/{2}.png";

        public WikiTileProvider()
        {
            MapService = MapService.Wiki_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // Arguments go in zoom, x, y order to match the template.
            return string.Format(baseUrl, zoom, x, y);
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
