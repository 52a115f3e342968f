// Stand-in for a LANVETIA / OGC WFS feature service (such as GeoServer) that the data server's
// /api/lanvetia/* endpoints call. Each KML or GML file of its folder is a feature type (named after the
// file; a type may come in both formats). GET /wfs?service=WFS&request=GetCapabilities lists the types,
// DescribeFeatureType gives a type's attributes and geometry property, GetFeature returns a type's
// features in the asked format, narrowed by bbox, cql_filter (=, <>, <, >, <=, >=, LIKE, BETWEEN, BBOX,
// AND, OR, NOT, () and [] grouping) and count.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;

namespace Servers
{
    public static class FeatureService
    {
        public const string Path = "/wfs";

        private static readonly XNamespace Wfs = "http://www.opengis.net/wfs/2.0";
        private static readonly XNamespace Ows = "http://www.opengis.net/ows/1.1";
        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";

        public static void Map(IEndpointRouteBuilder app, string folder)
        {
            // Only GET with key-value parameters is answered here; a WFS server also accepts POST
            // requests with an XML body, which get no route in this stub.
            app.MapGet(Path, (HttpContext context) => Handle(context, folder));
        }

        private static Task Handle(HttpContext context, string folder)
        {
            IQueryCollection query = context.Request.Query;
            string request = Parameter(query, "request");
            try
            {
                if (!Parameter(query, "service").Equals("WFS", StringComparison.OrdinalIgnoreCase))
                {
                    throw new WfsException("InvalidParameterValue", "service must be WFS");
                }
                switch (request.ToLowerInvariant())
                {
                    case "getcapabilities":
                        // The capabilities document holds only the feature type list, without the
                        // ServiceIdentification or OperationsMetadata sections a WFS 2.0 server
                        // sends, and every type claims EPSG:4326 whatever its file holds.
                        return Write(context, 200, "text/xml", Capabilities(folder).ToString());
                    case "describefeaturetype":
                        return Write(context, 200, "text/xml", Describe(folder, Parameter(query, "typeNames", "typeName")).ToString());
                    case "getfeature":
                        return GetFeature(context, folder, query);
                    default:
                        throw new WfsException("OperationNotSupported", "Unknown request: " + request);
                }
            }
            catch (WfsException exception)
            {
                var report = new XElement(Ows + "ExceptionReport", new XAttribute("version", "2.0.0"),
                    new XElement(Ows + "Exception", new XAttribute("exceptionCode", exception.Code),
                        new XElement(Ows + "ExceptionText", exception.Message)));
                return Write(context, 400, "text/xml", report.ToString());
            }
        }

        // ---- the types in the folder

        private sealed class FeatureFile
        {
            public string TypeName;
            public string Format; // "KML" or "GML"
            public string FilePath;
        }

        private static List<FeatureFile> Files(string folder)
        {
            if (!Directory.Exists(folder))
            {
                return new List<FeatureFile>();
            }
            return Directory.GetFiles(folder)
                .Where(f => f.EndsWith(".kml", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".gml", StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => new FeatureFile
                {
                    TypeName = System.IO.Path.GetFileNameWithoutExtension(f),
                    Format = System.IO.Path.GetExtension(f).TrimStart('.').ToUpperInvariant(),
                    FilePath = f
                })
                .ToList();
        }

        private static List<FeatureFile> FilesOf(string folder, string typeName)
        {
            List<FeatureFile> files = Files(folder).Where(f => f.TypeName == typeName).ToList();
            if (files.Count == 0)
            {
                throw new WfsException("InvalidParameterValue", "Unknown feature type: " + typeName);
            }
            return files;
        }

        private static XElement Capabilities(string folder)
        {
            var list = new XElement(Wfs + "FeatureTypeList");
            foreach (IGrouping<string, FeatureFile> type in Files(folder).GroupBy(f => f.TypeName))
            {
                XDocument first = XDocument.Load(type.First().FilePath);
                XElement container = first.Root.Elements().FirstOrDefault(e => e.Name.LocalName == "Document") ?? first.Root;
                string title = container.Elements().FirstOrDefault(e => e.Name.LocalName == "name")?.Value ?? type.Key;
                list.Add(new XElement(Wfs + "FeatureType",
                    new XElement(Wfs + "Name", type.Key),
                    new XElement(Wfs + "Title", title),
                    new XElement(Wfs + "DefaultCRS", "EPSG:4326"),
                    new XElement(Wfs + "OutputFormats", type.Select(f => new XElement(Wfs + "Format", f.Format)))));
            }
            return new XElement(Wfs + "WFS_Capabilities", new XAttribute("version", "2.0.0"), list);
        }

        private static XElement Describe(string folder, string typeName)
        {
            XDocument document = XDocument.Load(FilesOf(folder, typeName).First().FilePath);
            List<XElement> features = Features(document).ToList();
            var attributes = features.SelectMany(f => Attributes(f).Keys).Distinct().ToList();
            var geometries = features.Select(GeometryKind).Distinct().ToList();
            string geometryType = geometries.Count == 1 ? geometries[0] : "Geometry";

            // Every attribute is declared xsd:string in this stub, while a WFS server gives each
            // property the type its data has, such as a number or a date.
            var sequence = new XElement(Xsd + "sequence",
                attributes.Select(a => new XElement(Xsd + "element", new XAttribute("name", a), new XAttribute("type", "xsd:string"))),
                new XElement(Xsd + "element", new XAttribute("name", "geometry"), new XAttribute("type", "gml:" + geometryType + "PropertyType")));
            return new XElement(Xsd + "schema",
                new XAttribute(XNamespace.Xmlns + "xsd", Xsd.NamespaceName),
                new XAttribute(XNamespace.Xmlns + "gml", "http://www.opengis.net/gml"),
                new XElement(Xsd + "complexType", new XAttribute("name", typeName + "Type"),
                    new XElement(Xsd + "complexContent",
                        new XElement(Xsd + "extension", new XAttribute("base", "gml:AbstractFeatureType"), sequence))),
                new XElement(Xsd + "element", new XAttribute("name", typeName), new XAttribute("type", typeName + "Type")));
        }

        // ---- GetFeature

        private static Task GetFeature(HttpContext context, string folder, IQueryCollection query)
        {
            string typeName = Parameter(query, "typeNames", "typeName");
            string outputFormat = Parameter(query, "outputFormat");
            // An empty outputFormat gives KML in this stub, whereas a WFS 2.0 server answers in
            // GML when no format is asked.
            string wanted = outputFormat.Length == 0 || outputFormat.IndexOf("kml", StringComparison.OrdinalIgnoreCase) >= 0 ? "KML"
                : outputFormat.IndexOf("gml", StringComparison.OrdinalIgnoreCase) >= 0 || outputFormat.IndexOf("xml", StringComparison.OrdinalIgnoreCase) >= 0 ? "GML"
                : outputFormat.ToUpperInvariant();
            FeatureFile file = FilesOf(folder, typeName).FirstOrDefault(f => f.Format == wanted)
                               ?? throw new WfsException("InvalidParameterValue", "Feature type " + typeName + " is not available as " + outputFormat);

            double[] box = null;
            string bbox = Parameter(query, "bbox");
            if (bbox.Length > 0)
            {
                // Only the first four values are read, so a fifth crs value is ignored and the box
                // is never reprojected, unlike a WFS server, which takes a box in another CRS into
                // account.
                box = bbox.Split(',').Take(4).Select(v => double.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.NaN).ToArray();
                if (box.Length != 4 || box.Any(double.IsNaN))
                {
                    throw new WfsException("InvalidParameterValue", "bbox must be minx,miny,maxx,maxy[,crs]");
                }
            }
            string filterText = Parameter(query, "cql_filter");
            Func<(XElement Feature, Dictionary<string, string> Attributes), bool> filter = filterText.Length > 0 ? new CqlParser(filterText).Parse() : null;
            int count = int.TryParse(Parameter(query, "count", "maxFeatures"), out int n) && n > 0 ? n : int.MaxValue;

            XDocument document = XDocument.Load(file.FilePath);
            int kept = 0;
            foreach (XElement feature in Features(document).ToList())
            {
                // A feature passes the box test when any one of its vertices lies inside, unlike a
                // WFS bbox, which keeps every feature whose geometry intersects the box, so a line
                // crossing the box with no vertex inside is dropped here but kept by such a
                // server.
                bool keep = kept < count
                            && (box == null || InBox(feature, box))
                            && (filter == null || filter((feature, Attributes(feature))));
                if (keep)
                {
                    kept++;
                }
                else
                {
                    feature.Remove();
                }
            }
            string contentType = file.Format == "KML" ? "application/vnd.google-earth.kml+xml" : "text/xml; subtype=gml/3.1.1";
            // The reply is the stored file itself with the dropped features cut out, so its root
            // and any other content stay as in the file; a WFS server builds a new response, in
            // GML a wfs:FeatureCollection.
            return Write(context, 200, contentType, document.Declaration + document.ToString());
        }

        /// <summary>Whether a point of the feature lies in the box (minx, miny, maxx, maxy).</summary>
        private static bool InBox(XElement feature, double[] box) =>
            Coordinates(feature).Any(c => c[0] >= box[0] && c[0] <= box[2] && c[1] >= box[1] && c[1] <= box[3]);

        /// <summary>KML Placemarks, or the GML featureMember/member elements.</summary>
        private static IEnumerable<XElement> Features(XDocument document) =>
            document.Descendants().Where(e => e.Name.LocalName == "Placemark" || e.Name.LocalName == "featureMember" || e.Name.LocalName == "member");

        /// <summary>KML SimpleData/Data values and the name; GML the feature's simple child elements.</summary>
        private static Dictionary<string, string> Attributes(XElement feature)
        {
            var attributes = new Dictionary<string, string>();
            if (feature.Name.LocalName == "Placemark")
            {
                foreach (XElement data in feature.Descendants().Where(e => e.Name.LocalName == "SimpleData" || e.Name.LocalName == "Data"))
                {
                    string name = (string)data.Attribute("name");
                    if (name != null)
                    {
                        attributes[name] = data.Name.LocalName == "Data" ? data.Elements().FirstOrDefault(e => e.Name.LocalName == "value")?.Value ?? string.Empty : data.Value;
                    }
                }
            }
            else
            {
                foreach (XElement property in feature.Elements().SelectMany(f => f.Elements()).Where(e => !e.HasElements))
                {
                    attributes[property.Name.LocalName] = property.Value;
                }
            }
            return attributes;
        }

        /// <summary>Point, LineString or Polygon, from the first geometry element found.</summary>
        private static string GeometryKind(XElement feature)
        {
            string[] kinds = { "Point", "LineString", "Polygon" };
            return feature.Descendants().Select(e => e.Name.LocalName).FirstOrDefault(kinds.Contains) ?? "Geometry";
        }

        /// <summary>Every lon,lat pair of the feature (KML or GML coordinates "x,y[,z] ...", GML pos/posList "x y ...").</summary>
        private static IEnumerable<double[]> Coordinates(XElement feature)
        {
            foreach (XElement element in feature.Descendants())
            {
                string name = element.Name.LocalName;
                if (name == "coordinates")
                {
                    foreach (string tuple in element.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] parts = tuple.Split(',');
                        if (parts.Length >= 2 && TryNumber(parts[0], out double x) && TryNumber(parts[1], out double y))
                        {
                            yield return new[] { x, y };
                        }
                    }
                }
                else if (name == "pos" || name == "posList")
                {
                    string[] parts = element.Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                    for (int i = 0; i + 1 < parts.Length; i += 2)
                    {
                        if (TryNumber(parts[i], out double x) && TryNumber(parts[i + 1], out double y))
                        {
                            yield return new[] { x, y };
                        }
                    }
                }
            }
        }

        private static bool TryNumber(string text, out double value) =>
            double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

        // ---- common

        private static string Parameter(IQueryCollection query, params string[] names)
        {
            foreach (string name in names)
            {
                foreach (KeyValuePair<string, Microsoft.Extensions.Primitives.StringValues> pair in query)
                {
                    if (pair.Key.Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        return pair.Value.ToString();
                    }
                }
            }
            return string.Empty;
        }

        private static Task Write(HttpContext context, int status, string contentType, string text)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            return context.Response.WriteAsync(text, Encoding.UTF8);
        }

        private sealed class WfsException : Exception
        {
            public string Code { get; }

            public WfsException(string code, string message) : base(message)
            {
                Code = code;
            }
        }

        /// <summary>
        /// The CQL subset the program's LanvetiaFilterBuilder writes: attr op value (=, &lt;&gt;, &lt;, &gt;,
        /// &lt;=, &gt;=), attr LIKE pattern (% and _; a pattern without them matches as a part of the value;
        /// case is ignored, as the program's TextFilter does), attr BETWEEN a AND b, BBOX(geometry, minx, miny,
        /// maxx, maxy[, crs]), AND, OR, NOT, and grouping with () or []. Values are 'quoted' text, numbers or
        /// bare words; two numbers compare as numbers.
        /// </summary>
        private sealed class CqlParser
        {
            private readonly List<string> tokens = new List<string>();
            private int position;

            public CqlParser(string text)
            {
                int i = 0;
                while (i < text.Length)
                {
                    char c = text[i];
                    if (char.IsWhiteSpace(c))
                    {
                        i++;
                    }
                    else if (c == '\'')
                    {
                        var value = new StringBuilder("'");
                        i++;
                        while (true)
                        {
                            if (i >= text.Length)
                            {
                                throw new WfsException("InvalidParameterValue", "Unclosed quote in cql_filter");
                            }
                            if (text[i] == '\'' && i + 1 < text.Length && text[i + 1] == '\'')
                            {
                                value.Append('\'');
                                i += 2;
                            }
                            else if (text[i] == '\'')
                            {
                                i++;
                                break;
                            }
                            else
                            {
                                value.Append(text[i++]);
                            }
                        }
                        tokens.Add(value.ToString());
                    }
                    else if ("()[],".IndexOf(c) >= 0)
                    {
                        tokens.Add(c.ToString());
                        i++;
                    }
                    else if ("<>=!".IndexOf(c) >= 0)
                    {
                        int start = i;
                        while (i < text.Length && "<>=!".IndexOf(text[i]) >= 0)
                        {
                            i++;
                        }
                        tokens.Add(text.Substring(start, i - start));
                    }
                    else
                    {
                        int start = i;
                        while (i < text.Length && !char.IsWhiteSpace(text[i]) && "()[],<>=!'".IndexOf(text[i]) < 0)
                        {
                            i++;
                        }
                        tokens.Add(text.Substring(start, i - start));
                    }
                }
            }

            public Func<(XElement Feature, Dictionary<string, string> Attributes), bool> Parse()
            {
                Func<(XElement Feature, Dictionary<string, string> Attributes), bool> expression = Or();
                if (position != tokens.Count)
                {
                    throw new WfsException("InvalidParameterValue", "Unexpected '" + tokens[position] + "' in cql_filter");
                }
                return expression;
            }

            private Func<(XElement Feature, Dictionary<string, string> Attributes), bool> Or()
            {
                var left = And();
                while (IsKeyword("OR"))
                {
                    position++;
                    var first = left;
                    var right = And();
                    left = a => first(a) || right(a);
                }
                return left;
            }

            private Func<(XElement Feature, Dictionary<string, string> Attributes), bool> And()
            {
                var left = Factor();
                while (IsKeyword("AND"))
                {
                    position++;
                    var first = left;
                    var right = Factor();
                    left = a => first(a) && right(a);
                }
                return left;
            }

            private Func<(XElement Feature, Dictionary<string, string> Attributes), bool> Factor()
            {
                string token = Next();
                if (token == "(" || token == "[")
                {
                    var inner = Or();
                    Expect(token == "(" ? ")" : "]");
                    return inner;
                }
                if (token.Equals("NOT", StringComparison.OrdinalIgnoreCase))
                {
                    var inner = Factor();
                    return a => !inner(a);
                }

                if (token.Equals("BBOX", StringComparison.OrdinalIgnoreCase))
                {
                    Expect("(");
                    Next();
                    var box = new double[4];
                    for (int k = 0; k < 4; k++)
                    {
                        Expect(",");
                        box[k] = TryNumber(Next(), out double d) ? d : throw new WfsException("InvalidParameterValue", "BBOX needs four numbers in cql_filter");
                    }
                    if (IsKeyword(","))
                    {
                        position += 2;
                    }
                    Expect(")");
                    // The geometry name and any crs argument are read past and not used, and the
                    // same any-vertex test as the bbox parameter applies, whereas a GeoServer BBOX
                    // filter tests the named geometry property for intersection and honours the
                    // crs.
                    return f => InBox(f.Feature, box);
                }

                string attribute = token;
                if (IsKeyword("LIKE") || IsKeyword("ILIKE"))
                {
                    position++;
                    // Both LIKE and ILIKE fold case in this stub; in GeoServer's CQL only ILIKE
                    // ignores case, and a LIKE pattern without a wildcard must equal the whole
                    // value.
                    string pattern = Fold(Value(Next()));
                    if (pattern.IndexOf('%') < 0 && pattern.IndexOf('_') < 0)
                    {
                        pattern = "%" + pattern + "%";
                    }
                    var regex = new Regex("^" + Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$", RegexOptions.Singleline);
                    return f => f.Attributes.TryGetValue(attribute, out string v) && regex.IsMatch(Fold(v));
                }
                if (IsKeyword("BETWEEN"))
                {
                    position++;
                    string low = Value(Next());
                    if (!IsKeyword("AND"))
                    {
                        throw new WfsException("InvalidParameterValue", "BETWEEN needs AND in cql_filter");
                    }
                    position++;
                    string high = Value(Next());
                    return f => f.Attributes.TryGetValue(attribute, out string v) && Compare(v, low) >= 0 && Compare(v, high) <= 0;
                }

                string op = Next();
                string operand = Value(Next());
                Func<int, bool> test = op switch
                {
                    "=" => r => r == 0,
                    "<>" => r => r != 0,
                    "!=" => r => r != 0,
                    "<" => r => r < 0,
                    ">" => r => r > 0,
                    "<=" => r => r <= 0,
                    ">=" => r => r >= 0,
                    _ => throw new WfsException("InvalidParameterValue", "Unknown operator '" + op + "' in cql_filter")
                };
                return f => f.Attributes.TryGetValue(attribute, out string v) && test(Compare(v, operand));
            }

            /// <summary>LIKE ignores case, the Turkish dotted and dotless i included.</summary>
            private static string Fold(string text) =>
                text.ToLowerInvariant().Replace('ı', 'i').Replace("i\u0307", "i");

            private static int Compare(string value, string operand)
            {
                if (TryNumber(value, out double x) && TryNumber(operand, out double y))
                {
                    return x.CompareTo(y);
                }
                return string.CompareOrdinal(value, operand);
            }

            /// <summary>A quoted token loses its quote mark; a bare one (a number) stays as is.</summary>
            private static string Value(string token) => token.StartsWith("'") ? token.Substring(1) : token;

            private bool IsKeyword(string keyword) =>
                position < tokens.Count && tokens[position].Equals(keyword, StringComparison.OrdinalIgnoreCase);

            private string Next()
            {
                if (position >= tokens.Count)
                {
                    throw new WfsException("InvalidParameterValue", "cql_filter ends too early");
                }
                return tokens[position++];
            }

            private void Expect(string token)
            {
                if (Next() != token)
                {
                    throw new WfsException("InvalidParameterValue", "Expected '" + token + "' in cql_filter");
                }
            }
        }
    }
}
