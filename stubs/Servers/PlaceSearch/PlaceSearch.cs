// Stand-in for the place-search host (nominatim.openstreetmap.org) that LocationSearcher asks, reached through
// the engine stand-in's routing of outside hosts. /search?q=<text> answers a GeoJSON FeatureCollection of the
// places in places.json beside it whose name contains the text, ignoring case; /reverse?osm_id=<id> answers an
// XML document whose <geokml> holds that place's boundary ring as KML coordinates (404 for a place with none).
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    /// <summary>
    /// Unlike Nominatim, which geocodes against its OpenStreetMap database, ranks the results and
    /// honours parameters such as limit, format and countrycodes, Search matches only the loaded
    /// places, in file order, and reads no parameter but q; Reverse reads only osm_id, where
    /// Nominatim's reverse lookup takes lat and lon.
    /// </summary>
    public static class PlaceSearch
    {
        public const string Host = "nominatim.openstreetmap.org";

        public static void Map(IEndpointRouteBuilder app, string placesFile)
        {
            JsonArray places = JsonNode.Parse(File.ReadAllText(placesFile)).AsArray();
            app.MapGet("/" + Host + "/search", (HttpContext context) => Search(context, places));
            app.MapGet("/" + Host + "/reverse", (HttpContext context) => Reverse(context, places));
        }

        private static Task Search(HttpContext context, JsonArray places)
        {
            string text = context.Request.Query["q"].ToString();
            var features = new JsonArray();
            foreach (JsonNode place in places.Where(p => ((string)p["display_name"]).Contains(text, StringComparison.OrdinalIgnoreCase)))
            {
                JsonObject properties = place.DeepClone().AsObject();
                properties.Remove("bbox");
                properties.Remove("point");
                properties.Remove("ring");
                features.Add(new JsonObject
                {
                    ["type"] = "Feature",
                    ["properties"] = properties,
                    ["bbox"] = place["bbox"].DeepClone(),
                    ["geometry"] = new JsonObject { ["type"] = "Point", ["coordinates"] = place["point"].DeepClone() },
                });
            }
            var collection = new JsonObject { ["type"] = "FeatureCollection", ["licence"] = "Places of the local stand-in", ["features"] = features };
            context.Response.ContentType = "application/json; charset=utf-8";
            return context.Response.WriteAsync(collection.ToJsonString(DataServerEndpoints.JsonOptions));
        }

        private static Task Reverse(HttpContext context, JsonArray places)
        {
            string osmId = context.Request.Query["osm_id"].ToString();
            JsonNode place = places.FirstOrDefault(p => p["osm_id"].ToJsonString() == osmId && p["ring"] != null);
            if (place == null)
            {
                context.Response.StatusCode = 404;
                return Task.CompletedTask;
            }
            string coordinates = string.Join(" ", place["ring"].AsArray().Select(point => point[0].ToJsonString() + "," + point[1].ToJsonString()));
            var document = new XElement("reversegeocode",
                new XElement("result", new XAttribute("place_id", place["place_id"].ToJsonString()), new XAttribute("osm_type", (string)place["osm_type"]),
                    new XAttribute("osm_id", osmId), (string)place["display_name"]),
                new XElement("geokml",
                    new XElement("Polygon", new XElement("outerBoundaryIs", new XElement("LinearRing", new XElement("coordinates", coordinates))))));
            context.Response.ContentType = "text/xml; charset=utf-8";
            return context.Response.WriteAsync(new XDeclaration("1.0", "UTF-8", null) + Environment.NewLine + document);
        }
    }
}
