/*
 * Two tile providers for differing services that set the same MapService value; both build URLs
 * with zoom, then y, then x, and cache tiles under zoom and x subfolders.
 */
using UnityEngine;

namespace TUCBSMapProvider
{
    [CreateAssetMenu(fileName = "New CBS Tile 2 Provider", menuName = "Map Services/Create/Tile Provider/TUCBS 2")]
    public class TUCBSTile2Provider : TileProviderBase
    {
        private readonly string baseUrl = "https://tucbs.atlas.gov.tr/geoapi/csbbasemap/{0}/{1}/{2}.png";

        public TUCBSTile2Provider()
        {
            MapService = MapService.TUCBS_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // The template takes zoom, then y, then x, so x and y swap places relative to the
            // parameter order.
            return string.Format(baseUrl, zoom, y, x);
        }

        public override string GetCacheFolder(int resolution, int zoom, int x)
        {
            return FileManager.CombinePaths(
                base.GetCacheFolder(resolution, zoom, x),
                zoom.ToString(), x.ToString()
            );
        }
    }

    [CreateAssetMenu(fileName = "New CBS Tile Provider", menuName = "Map Services/Create/Tile Provider/TUCBS")]
    public class TUCBSTileProvider : TileProviderBase
    {
        /// <summary>
        /// Tile paths here carry no file extension, while cached files are given .png.
        /// </summary>
        private readonly string baseUrl = "http://ecbsservis.csb.gov.tr/arcgis/rest/services/CSBNAV_Basemap/MapServer/tile/{0}/{1}/{2}";
        public TUCBSTileProvider()
        {
            MapService = MapService.TUCBS_Tile;
            fileExtension = "." + STR.ex_png;
        }

        public override string GetTileURL(int resolution, int zoom, int x, int y)
        {
            // Uses the same zoom, y, x order as TUCBSTile2Provider, with no host rotation.
            return string.Format(baseUrl, zoom, y, x);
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
