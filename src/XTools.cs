/*
 * Gathers static helpers for map import. Most spatial filters keep an item when at least one of
 * its test points lies inside the testing polygon, so partial overlap counts as a match; all of
 * them build on XMath.IsPointInPolygon. GetXDocument loads XML and, when parsing fails, tries to
 * cut out just the placemark region and parse that. GenerateNamedMarkersForPlacemark turns KML
 * coordinates elements into XGeometry point lists in meters. The remaining helpers build bounding
 * boxes, remove duplicates, check file sizes, map extensions to formats and pick a filter type
 * from a sample value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using DataServer;
using UnityEngine;
using Altevel;

public static class XTools
{
    /// <summary>
    /// Stops at the first point inside; an empty point list gives false.
    /// </summary>
    public static bool IsAnyPointInPolygon(List<Vector2> testPolygon, List<Vector2> pointList)
    {
        foreach (var pointPos in pointList)
        {
            if (XMath.IsPointInPolygon(testPolygon, pointPos))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns null when the normal load and every repair attempt fail; the File.ReadAllText in the
    /// catch throws on its own if the file cannot be read.
    /// </summary>
    public static XDocument GetXDocument(string path, MapDataParseConfig parseConfig)
    {
        XDocument document = null;
        try
        {
            document = XDocument.Load(path);
        }
        catch (Exception e)
        {
            string rawXmlString = File.ReadAllText(path);

            var didFail = false;
            // Each placemark tag is tried in turn, keeping the span from its first opening tag to
            // its last closing tag inside a Document root: for tag Placemark,
            // "junk<Placemark>a</Placemark><Placemark>b</Placemark>junk" becomes
            // "<Document><Placemark>a</Placemark><Placemark>b</Placemark></Document>".
            for (int i = 0; i < parseConfig.PlacemarkPath.NodeTags.Length; i++)
            {
                // Search for subset only
                var startIndex = rawXmlString.IndexOf($"<{parseConfig.PlacemarkPath.NodeTags[i]}>");

                // Second search covers an opening tag that carries attributes.
                if (startIndex == -1)
                    startIndex = rawXmlString.IndexOf($"<{parseConfig.PlacemarkPath.NodeTags[i]} ");

                var endIndex = rawXmlString.LastIndexOf($"</{parseConfig.PlacemarkPath.NodeTags[i]}>");

                StringBuilder builder = new StringBuilder();
                if (startIndex != -1 && endIndex != -1)
                {
                    // Composing base file
                    builder.Append($"<Document>");
                    // Adding the closing tag's length makes the cut end after the last closing tag
                    // instead of before it.
                    builder.Append(rawXmlString.Substring(startIndex, endIndex - startIndex + $"</{parseConfig.PlacemarkPath.NodeTags[i]}>".Length));
                    builder.Append($"</Document>");

                    // The text is overwritten, so any later tag is searched inside this extract
                    // rather than the whole file.
                    rawXmlString = builder.ToString();
                    builder.Clear();

                    try
                    {
                        // A successful parse warns that the file was repaired and stops trying
                        // further tags.
                        document = XDocument.Parse(rawXmlString);
                        Tools.WarningMessage(string.Format(STR.XMLFileRepaired, path));
                        didFail = true;
                        break; // Seems to be fixed someway
                    }
                    catch (Exception e1)
                    {
                        // repair did not work
                        File.WriteAllText(PathOf.DebugFolder + $"xmlRepairFailed_{DateTime.Now.ToString("yyyyMMdd_HHmmss")}.xml", rawXmlString);
                    }
                }
            }
            // The failure warning appears only when no tag produced a parsable extract.
            if (!didFail)
                Tools.WarningMessage(string.Format(STR.XMLRepairFailed, path));
        }

        return document;
    }

    /// <summary>
    /// Only the marker's origin is tested, not its other coordinates.
    /// </summary>
    public static bool IsMapMarkerInPolygon(List<Vector2> testPolygon, MapMarkerData mapMarker)
    {
        return XMath.IsPointInPolygon(testPolygon, mapMarker.GetOrigin2D());
    }

    public static bool IsGeomInPolygon(this List<Vector2> testPolygon, XGeometry geom)
    {
        return XMath.IsPointInPolygon(testPolygon, geom.GetOrigin2D());
    }
    public static bool IsAnyMapMarkerInPolygon(List<Vector2> testPolygon, List<MapMarkerData> mapMarkers)
    {
        foreach (var mapMarker in mapMarkers)
        {
            if (IsMapMarkerInPolygon(testPolygon, mapMarker))
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Treats each given marker's coordinates as a polygon and asks whether any scene marker's
    /// origin lies inside it.
    /// </summary>
    public static bool IsAnyMapMarkerInScene(SceneData testScene, List<MapMarkerData> mapMarkers)
    {
        foreach (var mapMarker in mapMarkers)
        {
            if (IsAnyMapMarkerInPolygon(mapMarker.Coordinates, testScene.MapData.MapMarkers))
            {
                return true;
            }
        }
        return false;
    }
    public static bool IsSceneInPolygon(List<Vector2> testPolygon, SceneData sceneData)
    {
        return IsAnyMapMarkerInPolygon(testPolygon, sceneData.MapData.MapMarkers);
    }
    /// <summary>
    /// Keeps markers whose origin is inside the polygon, in input order.
    /// </summary>
    public static List<MapMarkerData> FilterMarkersByPolygon(List<Vector2> filtererPolygon, List<MapMarkerData> mapMarkers)
    {
        var result = new List<MapMarkerData>();
        foreach (var mapMarker in mapMarkers)
        {
            if (IsMapMarkerInPolygon(filtererPolygon, mapMarker))
            {
                result.Add(mapMarker);
            }
        }
        return result;
    }
    /// <summary>
    /// A marker is added as soon as any of its coordinates falls inside the filterer's polygon; the
    /// break keeps it from being added once per matching point.
    /// </summary>
    public static List<MapMarkerData> FilterMarkersByMarker(MapMarkerData filtererMarker, List<MapMarkerData> mapMarkers)
    {
        var result = new List<MapMarkerData>();
        foreach (var mapMarker in mapMarkers)
        {
            foreach (var markerPoint in mapMarker.Coordinates)
            {
                if (XMath.IsPointInPolygon(filtererMarker.Coordinates, markerPoint))
                {
                    result.Add(mapMarker);
                    break;
                }
            }
        }
        return result;
    }
    /// <summary>
    /// Results are concatenated per filterer, so a marker matched by two filterers appears twice.
    /// </summary>
    public static List<MapMarkerData> FilterMarkersByMarkers(List<MapMarkerData> filtererMarkers, List<MapMarkerData> mapMarkers)
    {
        var result = new List<MapMarkerData>();
        foreach (var filtererMarker in filtererMarkers)
        {
            result.AddRange(FilterMarkersByMarker(filtererMarker, mapMarkers));
        }
        return result;
    }
    public static List<MapMarkerData> FilterMarkersBySceneMarkers(SceneData filtererScene, List<MapMarkerData> mapMarkers)
    {
        var result = new List<MapMarkerData>();
        result.AddRange(FilterMarkersByMarkers(filtererScene.MapData.MapMarkers, mapMarkers));
        return result;
    }

    public static List<SceneData> FilterScenesByPolygon(List<Vector2> filtererPolygon, List<SceneData> sceneDatas)
    {
        var result = new List<SceneData>();
        foreach (var sceneData in sceneDatas)
        {
            if (IsSceneInPolygon(filtererPolygon, sceneData))
            {
                result.Add(sceneData);
            }
        }
        return result;
    }
    /// <summary>
    /// The filterer marker's coordinates act as the polygon, and a scene is kept when any of its
    /// marker origins lies inside.
    /// </summary>
    public static List<SceneData> FilterScenesByMarker(MapMarkerData filtererMarker, List<SceneData> sceneDatas)
    {
        var result = new List<SceneData>();
        foreach (var sceneData in sceneDatas)
        {
            if (IsSceneInPolygon(filtererMarker.Coordinates, sceneData))
            {
                result.Add(sceneData);
            }
        }
        return result;
    }
    /// <summary>
    /// Roles flip here: each candidate's own coordinates form the polygon, and it is kept when any
    /// scene marker's origin lies inside it.
    /// </summary>
    public static List<MapMarkerData> FilterMarkersByScene(SceneData filtererScene, List<MapMarkerData> mapMarkers)
    {
        var result = new List<MapMarkerData>();
        foreach (var mapMarker in mapMarkers)
        {
            if (IsAnyMapMarkerInPolygon(mapMarker.Coordinates, filtererScene.MapData.MapMarkers))
            {
                result.Add(mapMarker);
            }
        }
        return result;
    }

    /// <summary>
    /// A scene is kept when any filterer marker's polygon contains one of the scene's marker
    /// origins.
    /// </summary>
    public static List<SceneData> FilterScenesByMarkers(List<MapMarkerData> filtererMarkers, List<SceneData> scenes)
    {
        var result = new List<SceneData>();
        foreach (var scene in scenes)
        {
            if (IsAnyMapMarkerInScene(scene, filtererMarkers))
            {
                result.Add(scene);
            }
        }
        return result;
    }

    /// <summary>
    /// When any outerBoundaryIs exists only the coordinates under it are read, so coordinates under
    /// innerBoundaryIs are left out; each coordinates element becomes one XGeometry whose
    /// longitude/latitude pairs are turned into meters by GPSCalculator.Find_Meters, and with a
    /// filter polygon a geometry is kept only if its origin lies inside.
    /// </summary>
    public static List<XGeometry> GenerateNamedMarkersForPlacemark(XElement placemark, string name, List<Vector2> filtererPolygon = null)
    {
        var descendants = placemark.Descendants();
        var hasOuterBoundary = descendants.Any(it => it.Name.LocalName.Equals("outerBoundaryIs"));
        List<XElement> coordinatesElements = new List<XElement>();
        if (hasOuterBoundary)
        {
            foreach (var outerBoundaryIsElement in descendants.Where(it => it.Name.LocalName.Equals("outerBoundaryIs")))
            {
                coordinatesElements.AddRange(
                                    outerBoundaryIsElement.Descendants()
                                    .Where(it => it.Name.LocalName.Equals("coordinates")));
            }
        }
        else
        {
            coordinatesElements.AddRange(
                                    descendants.Where(it => it.Name.LocalName.Equals("coordinates")));
        }


        var geoms = new List<XGeometry>();

        // XGeometry supports one geometry, but here multi coordinates are supported.
        if (coordinatesElements.Count > 0)
        {
            var dividerChars = new char[]
                    {
                    ',', ' ', '\n', '\r', '\t'
                    };
            foreach (var coordinatesElement in coordinatesElements)
            {
                XGeometry geom = new XGeometry();
                geom.ParentPlacemarkName = name;

                // Finding the data container size to locat latitude and longitude data with the same count in between. 
                string[] coordinatesCuttedBySpaceArray = coordinatesElement.Value.Trim().Split(new char[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                // Tuple width comes from the first whitespace-separated tuple: "30.1,40.2,0
                // 30.3,40.4,0" gives 3, so below i steps by 3 and reads tokens 0/1 and 3/4,
                // skipping the third value; text with no tuple keeps the default of 2.
                int dataContainerSize = 2;
                if (coordinatesCuttedBySpaceArray.Length != 0)
                {
                    dataContainerSize = coordinatesCuttedBySpaceArray[0].Split(dividerChars, StringSplitOptions.RemoveEmptyEntries).Length;
                }

                string[] rawPolygonBoundaries = coordinatesElement.Value.Trim().Replace(" ", ",").Split(dividerChars, StringSplitOptions.RemoveEmptyEntries);

                if (rawPolygonBoundaries.Length != 0)
                {
                    for (int i = 1; i < rawPolygonBoundaries.Length; i += dataContainerSize)
                    {
                        var longitude = Convert.ToDouble(rawPolygonBoundaries[i - 1], CultureInfo.InvariantCulture);
                        var latitude = Convert.ToDouble(rawPolygonBoundaries[i], CultureInfo.InvariantCulture);
                        GPS_Coordinate xGPS = new GPS_Coordinate { longitude = longitude, latitude = latitude};
                        geom.Points.Add(GPSCalculator.Find_Meters(xGPS));
                    }
                    if (filtererPolygon != null)
                    {
                        if (IsGeomInPolygon(filtererPolygon, geom))
                        {
                            geoms.Add(geom);
                        }
                    }
                    else
                    {
                        geoms.Add(geom);
                    }
                }
                else
                {
                    Debug.LogWarning("Koordinatları boş olduğu için Placemark içindeki 1 çizim yapılamadı.");
                }
            }
        }
        else
        {
            Debug.LogWarning("İçerisinde koordinat listesi bulunamadığı için Placemark eklenemedi.");
        }
        // The HashSet uses XGeometry's own equality, and the rebuilt list follows the set's
        // enumeration order rather than the input order.
        RemoveNamedMarkerDuplices(geoms);
        return geoms;
    }

    /// <summary>
    /// Collects the text of every SimpleData whose name attribute equals the given name, in
    /// document order; a SimpleData without a name attribute makes Value throw.
    /// </summary>
    public static List<string> GenerateSimpleDataValues(XElement kml, string simpleDataName)
    {
        var allXElements = kml.Descendants();
        var simpleDatas = new List<XElement>();

        simpleDatas.AddRange(allXElements.
                                            Where(it => it.Name.LocalName.Equals("SimpleData") &&
                                                        it.Attribute("name").Value.Equals(simpleDataName)));

        return simpleDatas.ConvertAll(it => it.Value);
    }

    /// <summary>
    /// Minimum and maximum x and y are taken separately, so the corners need not be polygon
    /// vertices; each corner goes through GPSCalculator.Find_LatLng and is formatted with the
    /// current culture, with commas then replaced by dots.
    /// </summary>
    public static LanvetiaBoundingBox ConvertPolygonToBBOX(List<Vector2> polygon)
    {
        float minX = Mathf.Min(polygon.ConvertAll(it => it.x).ToArray());
        float minY = Mathf.Min(polygon.ConvertAll(it => it.y).ToArray());

        var minVec = GPSCalculator.Find_LatLng(minX, minY);

        float maxX = Mathf.Max(polygon.ConvertAll(it => it.x).ToArray());
        float maxY = Mathf.Max(polygon.ConvertAll(it => it.y).ToArray());

        var maxVec = GPSCalculator.Find_LatLng(maxX, maxY);

        return new LanvetiaBoundingBox
        {
            MinX = minVec.x.ToString().Replace(",","."),
            MinY = minVec.y.ToString().Replace(",","."),
            MaxX = maxVec.x.ToString().Replace(",","."),
            MaxY = maxVec.y.ToString().Replace(",","."),
        };
    }

    /// <summary>
    /// Equality is whatever MapMarkerData defines; the list is rebuilt in place, so references held
    /// by callers see the change.
    /// </summary>
    public static void RemoveMarkerDuplices(List<MapMarkerData> mapMarkers)
    {
        var set = new HashSet<MapMarkerData>();
        set.UnionWith(mapMarkers);
        mapMarkers.Clear();
        mapMarkers.AddRange(set);
    }

    public static void RemoveNamedMarkerDuplices(List<XGeometry> mapMarkers)
    {
        var set = new HashSet<XGeometry>();
        set.UnionWith(mapMarkers);
        mapMarkers.Clear();
        mapMarkers.AddRange(set);
    }

    public static void RemoveVectorDuplices(List<Vector2> vectors)
    {
        var set = new HashSet<Vector2>();
        set.UnionWith(vectors);
        vectors.Clear();
        vectors.AddRange(set);
    }

    /// <summary>
    /// Refuses the batch if any single file exceeds MaxSizePerFileInitial; an empty array passes.
    /// </summary>
    public static bool CanImportFiles(string[] filePaths)
    {
        foreach (var filePath in filePaths)
        {
            if (FileManager.GetFileSize(filePath) > Tools.GetInitConfig().MaxSizePerFileInitial)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Lowercasing first lets ".JPG" map to jpg; other extensions log an error and give none.
    /// </summary>
    public static FileFormat GetFileFormatFromPath(string path)
    {
        string ext = System.IO.Path.GetExtension(path.ToLower());
        switch (ext)
        {
            case ".png":
                return FileFormat.png;

            case ".jpg":
            case ".jpeg":
                return FileFormat.jpg;

            case ".mp4":
                return FileFormat.mp4;
        }
        Debug.LogError($"FileFormat cannot produced from path: {path}");
        return FileFormat.none;
    }

    /// <summary>
    /// Dates are tried first, so a string both parsers accept gets a DateFilter; the number test
    /// uses the same parse settings as NumberFilter, and the returned filter has no name or bounds
    /// yet.
    /// </summary>
    public static FilterBase GetLanvetiaFilterAdaptorByValue(string value)
    {
        DateTime filterDate;
        if (DateTime.TryParse(value, out filterDate))
        {
            return new DateFilter();
        }
        decimal filterNumber;
        if (decimal.TryParse(value, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture, out filterNumber))
        {
            return new NumberFilter();
        }
        return new TextFilter();
    }
}
