/*
 * Turns map files into markers, scenes and groups of the open presentation, and also holds a KML
 * marker loader, a tool that spreads KML points over the polygons of a group's scenes, and a JSON
 * record importer with a photo downloader. Import stores the callbacks and starts ImportCoroutine,
 * which picks a parser per file format. The KML, KMZ and GML paths go through ImportXMLFile and
 * ImportXmlPlacemarks, the GeoJSON path goes through ImportJsonFile, and each fills one
 * XPlacemarkCollection per file. The non-empty collections are then placed by AddByNoFilter or
 * AddByActivePolygonsFilter according to the preset's GeoFilter, Structure and TargetNode. Static
 * fields carry the callbacks, a shared StringBuilder, the comma separator and the count of markers
 * added to the active scene between these steps, while XProgress reports progress and the
 * coroutines yield so long work spreads over frames.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;


public static partial class XImporter
{
    /// <summary>
    /// Set by every Import call and invoked by ImportCoroutine and the filter methods, so a later
    /// Import replaces the callbacks of one that is still running.
    /// </summary>
    private static Action onFailedCallback;
    private static Action onCompletedCallback;

    /// <summary>
    /// Shared by LoadListYigmTespitFormuCoroutine to build progress text and dictionary keys; each
    /// use clears it afterwards so the next one starts empty.
    /// </summary>
    private static StringBuilder stringBuilder = new StringBuilder();
    /// <summary>
    /// Single comma separator reused by every comma Split in this class.
    /// </summary>
    private static char[] commaSeperator = new char[] { ',' };


    /// <summary>
    /// Reset at the start of ImportCoroutine and raised only by AddMapMarkers for the SelectedScene
    /// target; ImportCoroutine then takes this many markers from the end of the active scene's list
    /// to focus the camera on them and select them.
    /// </summary>
    private static int markersAddedToActiveScene;

    #region PLACEMARKS PARSING
    /// <summary>
    /// An empty path list fails at once through onFailed without starting a coroutine. Otherwise
    /// the callbacks are stored in the static fields before XProgress.Run starts ImportCoroutine,
    /// which reads them when it finishes.
    /// </summary>
    public static void Import(List<string> filePaths, ImportPreset importPreset, Action onFailed, Action onCompleted)
    {
        onFailedCallback = onFailed;
        onCompletedCallback = onCompleted;

        if (filePaths.Count == 0)
        {
            onFailedCallback?.Invoke();
            return;
        }

        XProgress.Run(ImportCoroutine(filePaths, importPreset));
    }

    public static IEnumerator ImportCoroutine(List<string> filePaths, ImportPreset importPreset)
    {
        // Reset per import so the range taken after placement counts only this run's markers.
        markersAddedToActiveScene = 0;
        List<XPlacemarkCollection> placemarkCollections = new List<XPlacemarkCollection>();
        XPlacemarkCollection newPlacemarkCollection;
        foreach (var mapDataFilePath in filePaths)
        {
            // Each supported format gets a fresh collection for its parser to fill, and the code
            // checks that collection only after the yielded parser enumerator has run; a file that
            // gives no placemarks is dropped. SHP, XML, JSON and unknown formats add nothing.
            switch (MapDataImporter.GetImportFormat(mapDataFilePath))
            {
                case ImportFormat.KML:
                    newPlacemarkCollection = new XPlacemarkCollection();
                    yield return GetKMLMapData(mapDataFilePath, importPreset, newPlacemarkCollection);
                    if (newPlacemarkCollection.Placemarks.Any())
                    {
                        placemarkCollections.Add(newPlacemarkCollection);
                    }
                    break;
                case ImportFormat.KMZ:
                    newPlacemarkCollection = new XPlacemarkCollection();
                    yield return GetKMZMapData(mapDataFilePath, importPreset, newPlacemarkCollection);
                    if (newPlacemarkCollection.Placemarks.Any())
                    {
                        placemarkCollections.Add(newPlacemarkCollection);
                    }
                    break;
                case ImportFormat.GML:
                    newPlacemarkCollection = new XPlacemarkCollection();
                    yield return GetGMLMapData(mapDataFilePath, importPreset, newPlacemarkCollection);
                    if (newPlacemarkCollection.Placemarks.Any())
                    {
                        placemarkCollections.Add(newPlacemarkCollection);
                    }
                    break;
                case ImportFormat.GEOJSON:
                    newPlacemarkCollection = new XPlacemarkCollection();
                    yield return GetGEOJSONMapData(mapDataFilePath, importPreset, newPlacemarkCollection);
                    if (newPlacemarkCollection.Placemarks.Any())
                    {
                        placemarkCollections.Add(newPlacemarkCollection);
                    }
                    break;
                case ImportFormat.SHP:
                    break;
                case ImportFormat.XML:
                    break;
                case ImportFormat.JSON:
                    break;
                default:
                    break;
            }
        }
        // With no non-empty collection the import fails with a warning and the presentation is not
        // touched. Otherwise GeoFilter chooses the placement; SelectedPolygons places nothing but
        // still ends as a completed import.
        if (placemarkCollections.Any())
        {
            switch (importPreset.GeoFilter)
            {
                case GeoFilter.None:
                    AddByNoFilter(importPreset, placemarkCollections);
                    break;
                case GeoFilter.ActivePolygons:
                    AddByActivePolygonsFilter(importPreset, placemarkCollections);
                    break;
                case GeoFilter.SelectedPolygons:

                    break;
            }
            XProgress.End();
            Static.ActivePresent.Save();
            // Only the SelectedScene target refreshes the current scene in place. The last
            // markersAddedToActiveScene markers are the ones AddMapMarkers appended, so 3 new
            // markers after 10 existing ones give GetRange(10, 3). Under the ActivePolygons filter
            // the count stays 0, so the range is empty. Every other target reloads the editor from
            // the saved presentation.
            if (importPreset.TargetNode == TargetNode.SelectedScene)
            {
                EventManager.OnSceneChanged?.Invoke();
                var markers = SceneListView.ActiveScene.MapData.MapMarkers.GetRange(SceneListView.ActiveScene.MapData.MapMarkers.Count - markersAddedToActiveScene, markersAddedToActiveScene);
                SingletonBase<EditorCamera>.Instance.MoveToMapMarkers(markers);
                markers.ForEach(it => it.Select());
            }
            else
            {
                Static.LoadEditor(Static.ActivePresent);
            }

            onCompletedCallback?.Invoke();
        }
        else
        {
            onFailedCallback?.Invoke();
            Tools.WarningMessage(STR.FilesAreEmptyOrIncompatible);
            XProgress.End();
        }


    }

    /// <summary>
    /// Delegates placement to the scene's Apply methods: for the active scene, for every scene of
    /// the active group, or for every scene of the presentation. The SelectedGroup and
    /// ActivePresent targets do nothing here. The scene- and group-building structures reach the
    /// default branch, which reports failure with a warning.
    /// </summary>
    private static void AddByActivePolygonsFilter(ImportPreset importPreset, List<XPlacemarkCollection> placemarkCollections)
    {
        switch (importPreset.Structure)
        {
            case Structure.GeometriesToMarkers:
                switch (importPreset.TargetNode)
                {
                    case TargetNode.SelectedScene:
                        SceneListView.ActiveScene.ApplyGeometriesAsMapMarkers(placemarkCollections.ToPlacemarkCollection().ToGeometries());
                        break;
                    case TargetNode.SelectedGroup:
                        break;
                    case TargetNode.ForEachSceneInSelectedGroup:
                        // The lambda calls ToPlacemarkCollection().ToGeometries() once per scene,
                        // so each scene receives a separately built geometry list rather than one
                        // shared list.
                        GroupListView.ActiveGroup.GetScenes().ForEach(scene => scene.ApplyGeometriesAsMapMarkers(placemarkCollections.ToPlacemarkCollection().ToGeometries()));
                        break;
                    case TargetNode.ActivePresent:
                        break;
                    case TargetNode.ForEachSceneInPresent:
                        Static.ActivePresent.RootGroup.GetScenes().ForEach(scene => scene.ApplyGeometriesAsMapMarkers(placemarkCollections.ToPlacemarkCollection().ToGeometries()));
                        break;
                    default:
                        break;
                }
                break;
            case Structure.GeometriesToMarkerGroup:
                switch (importPreset.TargetNode)
                {
                    case TargetNode.SelectedScene:
                        SceneListView.ActiveScene.ApplyGeometriesAsMarkerGroup(placemarkCollections.ToPlacemarkCollection().ToGeometries(), string.Empty);
                        break;
                    case TargetNode.SelectedGroup:
                        break;
                    case TargetNode.ForEachSceneInSelectedGroup:
                        GroupListView.ActiveGroup.GetScenes().ForEach(scene => scene.ApplyGeometriesAsMarkerGroup(placemarkCollections.ToPlacemarkCollection().ToGeometries(), string.Empty));
                        break;
                    case TargetNode.ActivePresent:
                        break;
                    case TargetNode.ForEachSceneInPresent:
                        Static.ActivePresent.RootGroup.GetScenes().ForEach(scene => scene.ApplyGeometriesAsMarkerGroup(placemarkCollections.ToPlacemarkCollection().ToGeometries(), string.Empty));
                        break;
                    default:
                        break;
                }
                break;
            case Structure.FilesToMarkerGroups:
                switch (importPreset.TargetNode)
                {
                    case TargetNode.SelectedScene:
                        // FilesToMarkerGroups passes the per-file collection list unchanged, so
                        // every scene gets the same list object.
                        SceneListView.ActiveScene.ApplyPlacemarkCollectionsAsMarkerGroups(placemarkCollections);
                        break;
                    case TargetNode.SelectedGroup:
                        break;
                    case TargetNode.ForEachSceneInSelectedGroup:
                        GroupListView.ActiveGroup.GetScenes().ForEach(scene => scene.ApplyPlacemarkCollectionsAsMarkerGroups(placemarkCollections));
                        break;
                    case TargetNode.ActivePresent:
                        break;
                    case TargetNode.ForEachSceneInPresent:
                        Static.ActivePresent.RootGroup.GetScenes().ForEach(scene => scene.ApplyPlacemarkCollectionsAsMarkerGroups(placemarkCollections));
                        break;
                    default:
                        break;
                }
                break;
            default:
                onFailedCallback?.Invoke();
                Tools.WarningMessage(STR.ErrorCodeCS4567PleaseContactWithDeveloper);
                break;
        }
    }

    /// <summary>
    /// Without a geo filter, the Geometries structures first join all files with
    /// ToPlacemarkCollection. The Files structures convert each file's collection on its own
    /// through ConvertAll, giving one marker group, scene or group per file. The chains climb from
    /// marker group to scene data to group data. The result goes to AddMapMarkers, AddScenes or
    /// AddGroups, and those check that the target fits.
    /// </summary>
    private static void AddByNoFilter(ImportPreset importPreset, List<XPlacemarkCollection> placemarkCollections)
    {
        switch (importPreset.Structure)
        {
            case Structure.GeometriesToMarkers:
                AddMapMarkers(placemarkCollections.ToPlacemarkCollection().ToMapMarkers(), importPreset.TargetNode);
                break;
            case Structure.GeometriesToMarkerGroup:
                var markers = placemarkCollections.ToPlacemarkCollection().ToMarkerGroup();
                // The single marker group is wrapped in a one-item list so that AddMapMarkers
                // takes it like any other marker list.
                AddMapMarkers(new List<MapMarkerData>() { markers }, importPreset.TargetNode);
                break;
            case Structure.FilesToMarkerGroups:
                AddMapMarkers(placemarkCollections.ConvertAll(it => it.ToMarkerGroup()), importPreset.TargetNode);
                break;
            case Structure.GeometriesToScenes:
                AddScenes(placemarkCollections.ToPlacemarkCollection().ToSceneDatas(), importPreset.TargetNode);
                break;
            case Structure.FilesToScenes:
                AddScenes(placemarkCollections.ConvertAll(it => it.ToMarkerGroup()).ConvertAll(it => it.ToSceneData()), importPreset.TargetNode);
                break;
            case Structure.GeometriesToGroups:
                // Each marker becomes its own scene and each of those scenes its own group, so N
                // markers give N groups.
                AddGroups(placemarkCollections.ToPlacemarkCollection().ToMapMarkers().ConvertAll(it => it.ToSceneData()).ConvertAll(it => it.ToGroupData()), importPreset.TargetNode);
                break;
            case Structure.FilesToGroups:
                AddGroups(placemarkCollections.ConvertAll(it => it.ToMarkerGroup()).ConvertAll(it => it.ToSceneData()).ConvertAll(it => it.ToGroupData()), importPreset.TargetNode);
                break;
            default:
                onFailedCallback?.Invoke();
                Tools.WarningMessage(STR.ErrorCodeCS4563PleaseContactWithDeveloper);
                break;
        }
    }

    /// <summary>
    /// Groups can only go under the active group or the presentation root; any other target only
    /// shows a warning, and the groups are dropped.
    /// </summary>
    private static void AddGroups(List<GroupData> groups, TargetNode targetNode)
    {
        switch (targetNode)
        {
            case TargetNode.SelectedGroup:
                GroupListView.ActiveGroup.Groups.AddRange(groups);
                break;
            case TargetNode.ActivePresent:
                Static.ActivePresent.RootGroup.Groups.AddRange(groups);
                break;
            default:
                Tools.WarningMessage(STR.ErrorCodeCS4564PleaseContactWithDeveloper);
                break;
        }
    }

    /// <summary>
    /// Scenes can only be added to the active group; every other target only warns.
    /// </summary>
    private static void AddScenes(List<SceneData> scenes, TargetNode targetNode)
    {
        switch (targetNode)
        {
            case TargetNode.SelectedGroup:
                GroupListView.ActiveGroup.Scenes.AddRange(scenes);
                break;
            default:
                Tools.WarningMessage(STR.ErrorCodeCS4565PleaseContactWithDeveloper);
                break;
        }
    }

    /// <summary>
    /// Markers can go to the active scene, or into every scene of the active group or of the
    /// presentation; other targets only warn.
    /// </summary>
    private static void AddMapMarkers(List<MapMarkerData> mapMarkers, TargetNode targetNode)
    {
        switch (targetNode)
        {
            case TargetNode.SelectedScene:
                // Counted before adding so that ImportCoroutine can later pick these markers off
                // the end of the list.
                markersAddedToActiveScene += mapMarkers.Count;
                SceneListView.ActiveScene.MapData.MapMarkers.AddRange(mapMarkers);
                break;
            case TargetNode.ForEachSceneInSelectedGroup:
                // Every scene gets its own copies of the markers.
                GroupListView.ActiveGroup.GetScenes().ForEach(it => it.MapData.MapMarkers.AddRange(mapMarkers.ConvertAll(marker => marker.GetNew())));
                break;
            case TargetNode.ForEachSceneInPresent:
                // The same per-scene copying as above, over every scene reachable from the
                // presentation root.
                Static.ActivePresent.RootGroup.GetScenes().ForEach(it => it.MapData.MapMarkers.AddRange(mapMarkers.ConvertAll(marker => marker.GetNew())));
                break;
            default:
                Tools.WarningMessage(STR.ErrorCodeCS4566PleaseContactWithDeveloper);
                break;
        }
    }

    /// <summary>
    /// KML settings: Placemark elements are the placemarks, the geometry path is outerBoundaryIs
    /// followed by coordinates, name gives the label, and number pairs are read longitude first.
    /// </summary>
    public static IEnumerator GetKMLMapData(string kmlFilePath, ImportPreset importPreset, XPlacemarkCollection placemarkCollection)
    {
        #region Variables.Init
        MapDataParseConfig parseConfig = new MapDataParseConfig()
        {
            ImportFormat = ImportFormat.KML,
            PlacemarkPath = new NodeIdentifier() { NodeTags = new string[] { "Placemark" } },

            GeometryPath = new NodeIdentifier[]
            {
                new NodeIdentifier() { NodeTags = new string[] { "outerBoundaryIs" } },
                new NodeIdentifier() { NodeTags = new string[] { "coordinates" } },
            },

            NamePath = new NodeIdentifier() { NodeTags = new string[] { "name" } },
            SwapCoords = false,
            ImportPreset = importPreset,
        };
        #endregion

        yield return ImportXMLFile(kmlFilePath, parseConfig, placemarkCollection);
    }

    /// <summary>
    /// The archive is unpacked with GZipTest.Decompress into a tempKml folder under PathOf.Maps.
    /// Every .kml found there is then parsed with the KML settings into the same collection, so the
    /// collection's Name ends up as the last KML's file name. An exception while unpacking is
    /// logged, a warning is shown and the coroutine ends at once. After parsing, the temp folder is
    /// deleted together with its contents.
    /// </summary>
    public static IEnumerator GetKMZMapData(string kmzFilePath, ImportPreset importPreset, XPlacemarkCollection placemarkCollection)
    {
        #region Variables.Init
        MapDataParseConfig kmlParseConfig = new MapDataParseConfig()
        {
            ImportFormat = ImportFormat.KML,
            PlacemarkPath = new NodeIdentifier() { NodeTags = new string[] { "Placemark" } },

            GeometryPath = new NodeIdentifier[]
            {
                new NodeIdentifier() { NodeTags = new string[] { "outerBoundaryIs" } },
                new NodeIdentifier() { NodeTags = new string[] { "coordinates" } },
            },
            NamePath = new NodeIdentifier() { NodeTags = new string[] { "name" } },
            SwapCoords = false,
            ImportPreset = importPreset,
        };
        string tempKmlFolder = PathOf.Maps + "tempKml";
        Directory.CreateDirectory(tempKmlFolder);
        bool isDecompressFailed = false;
        #endregion
        try
        {
            GZipTest.Decompress(kmzFilePath, tempKmlFolder);
        }
        catch (System.Exception e)
        {
            isDecompressFailed = true;
            Debug.LogError(e.Message);
            Tools.WarningMessage(STR.ErrorOnLoadingFileIfYouConfirmYourKMZFileIsNotCorruptedPleaseContact);
            yield break;
        }

        if (!isDecompressFailed)
        {
            var kmlFiles = Directory.GetFiles(tempKmlFolder, "*.kml");
            for (int i = 0; i < kmlFiles.Length; i++)
            {
                yield return ImportXMLFile(kmlFiles[i], kmlParseConfig, placemarkCollection);
            }
        }

        // Check if the directory exists before deleting it.
        if (Directory.Exists(tempKmlFolder))
        {
            Directory.Delete(tempKmlFolder, true);
        }
    }

    /// <summary>
    /// GML settings: member or featureMember elements are placemarks, and the geometry path is
    /// exterior followed by posList or pos. SwapCoords makes ParseGeometryPoints read the first
    /// number of each pair as latitude.
    /// </summary>
    public static IEnumerator GetGMLMapData(string gmlFilePath, ImportPreset importPreset, XPlacemarkCollection placemarkCollection)
    {
        #region Variables.Init
        MapDataParseConfig parseConfig = new MapDataParseConfig()
        {
            ImportFormat = ImportFormat.GML,
            PlacemarkPath = new NodeIdentifier() { NodeTags = new string[] { "member", "featureMember" } },

            GeometryPath = new NodeIdentifier[]
            {
                new NodeIdentifier() { NodeTags = new string[] { "exterior" } },
                new NodeIdentifier() { NodeTags = new string[] { "posList", "pos" } },
            },
            NamePath = new NodeIdentifier() { NodeTags = new string[] { "name" } },
            SwapCoords = true,
            ImportPreset = importPreset,
        };
        #endregion

        yield return ImportXMLFile(gmlFilePath, parseConfig, placemarkCollection);
    }

    /// <summary>
    /// GeoJSON settings: the last placemark tag, Feature, is matched against each object's "type",
    /// and the NamePath tags are looked up in a feature's properties.
    /// </summary>
    public static IEnumerator GetGEOJSONMapData(string geojsonFilePath, ImportPreset importPreset, XPlacemarkCollection placemarkCollection)
    {
        #region Variables.Init
        MapDataParseConfig parseConfig = new MapDataParseConfig()
        {
            ImportFormat = ImportFormat.GEOJSON,
            PlacemarkPath = new NodeIdentifier() { NodeTags = new string[] { "Feature" } },

            GeometryPath = new NodeIdentifier[]
            {
                new NodeIdentifier() { NodeTags = new string[] { "geometry" } },
                new NodeIdentifier() { NodeTags = new string[] { "coordinates" } },
            },
            NamePath = new NodeIdentifier() { NodeTags = new string[] { "name" } },
            SwapCoords = false,
            ImportPreset = importPreset,
        };
        #endregion
        yield return ImportJsonFile(geojsonFilePath, parseConfig, importPreset, placemarkCollection);
    }
    #endregion

    #region PRIVATE_METHODS
    #region JSON
    /// <summary>
    /// Streams the file with a JsonTextReader instead of loading it whole. Each object the reader
    /// starts is loaded as a JObject, which moves the reader past that object, so the loop does not
    /// visit its nested objects again. A Feature object is parsed directly. Any other object, such
    /// as a collection, is searched for items of a plural array named after the tag, and each item
    /// is filtered and parsed. A failure inside one object is logged as a warning, and reading goes
    /// on.
    /// </summary>
    public static IEnumerator ImportJsonFile(string jsonFilePath, MapDataParseConfig parseConfig, ImportPreset importPreset, XPlacemarkCollection placemarkCollection)
    {
        if (FileManager.IsFileExist(jsonFilePath))
        {
            placemarkCollection.Name = Path.GetFileName(jsonFilePath);
            XProgress.BeginFullScreen($"Dosya Okunuyor\n" + placemarkCollection.Name);
            JsonSerializer jsonSerializer = new JsonSerializer();
            Stopwatch watch = new Stopwatch();
            watch.Start();
            using (var fs = File.Open(jsonFilePath, FileMode.Open))
            {
                using (var sr = new StreamReader(fs))
                {
                    using (JsonReader jReader = new JsonTextReader(sr))
                    {
                        List<XElement> unEditedGeoJsonPlacemarks = new List<XElement>();
                        int placemarkCount = 0;
                        while (HandleRead(jReader))
                        {
                            // Yield every 250 milliseconds to keep the UI responsive.
                            if (watch.ElapsedMilliseconds > 250)
                            {
                                // Yield to the next frame to avoid blocking the main thread for too long.
                                yield return new WaitForEndOfFrame();

                                // Reset and restart the stopwatch for the next set of operations.
                                watch.Reset();
                                watch.Start();
                            }

                            if (jReader.TokenType == JsonToken.StartObject)
                            {
                                try
                                {
                                    var jObject = JObject.Load(jReader);

                                    string currentGeoJsonType = jObject.SelectToken("type").Value<string>();

                                    string placemarkToken = parseConfig.PlacemarkPath.NodeTags.Last();

                                    // Parse and handle placemarks directly if they are of a specific type.
                                    if (currentGeoJsonType == placemarkToken)
                                    {
                                        XProgress.SetInfo(STR.Process + (++placemarkCount).ToString());

                                        // continue moves on to the next read, so a feature
                                        // rejected by the content filter is counted in the
                                        // progress text but not added.
                                        if (!CanPassContentFilter(importPreset.ContentFilter, jObject.ToString()))
                                            continue;

                                        if (ParseGeoJsonPlacemark(jObject, parseConfig, out var placemark))
                                        {
                                            placemarkCollection.Placemarks.Add(placemark);
                                        }
                                    }
                                    else
                                    {
                                        // With the tag Feature the JSONPath becomes
                                        // "$..features[*]", which matches every item of any
                                        // features array at any depth of the object.
                                        string selectToken = $"$.." + placemarkToken.ToLower() + "s[*]";
                                        var properties = jObject.SelectTokens(selectToken);
                                        foreach (var item in properties)
                                        {
                                            XProgress.SetInfo(STR.Process + (++placemarkCount).ToString());
                                            var currentPlacemarkData = item.ToObject<JObject>();
                                            if (CanPassContentFilter(importPreset.ContentFilter, currentPlacemarkData.ToString())
                                                && ParseGeoJsonPlacemark(currentPlacemarkData, parseConfig, out var placemark))
                                                placemarkCollection.Placemarks.Add(placemark);
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    Debug.LogWarning(e.Message);
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            Debug.LogError($"File not found: {jsonFilePath}");
        }
    }

    /// <summary>
    /// A JsonReaderException is logged and reading simply continues from the reader's new position,
    /// so malformed spans are skipped rather than ending the import. It recurses once per
    /// consecutive failure, and returns false when Read itself reports the end of input or fails
    /// again at the same place, where the reader cannot move on.
    /// </summary>
    private static bool HandleRead(JsonReader reader, JsonReaderException lastFailure = null)
    {
        try
        {
            return reader.Read();
        }
        catch (JsonReaderException ex)
        {
            Debug.LogWarning(ex.Message);
            return (lastFailure == null || ex.LineNumber != lastFailure.LineNumber || ex.LinePosition != lastFailure.LinePosition) && HandleRead(reader, ex);
        }
    }

    /// <summary>
    /// The GeoJSON twin of XPlacemark.Parse: the name comes from the feature's properties, and each
    /// point, line and outer polygon ring of "geometry.coordinates" becomes one geometry.
    /// </summary>
    private static bool ParseGeoJsonPlacemark(JObject feature, MapDataParseConfig parseConfig, out XPlacemark placemark)
    {
        placemark = new XPlacemark();
        // A name is taken only when the preset asks for names and properties is an object; the
        // first NamePath tag present with a non-null value wins.
        if (parseConfig.ImportPreset.UseNames && feature["properties"] is JObject properties)
        {
            var nameToken = parseConfig.NamePath.NodeTags.Select(tag => properties[tag]).FirstOrDefault(token => token != null && token.Type != JTokenType.Null);
            if (nameToken != null)
            {
                // The name is trimmed and then cut to the configured maximum marker name length;
                // with a limit of 40, a 60-character name keeps its first 40 characters.
                placemark.Name = new string(nameToken.ToString().Trim().Take(Tools.GetInitConfig().MaximumMarkerNameLength).ToArray());
            }
        }

        var coordinateLists = new List<JArray>();
        CollectGeoJsonCoordinates(feature["geometry"] as JObject, coordinateLists);
        foreach (var coordinates in coordinateLists)
        {
            // Written as KML coordinates ("lon,lat,0 lon,lat,0"), so the XML path parses them.
            string geometryData = string.Join(" ", coordinates.Select(position => string.Format(CultureInfo.InvariantCulture, "{0},{1},0", position[0].Value<double>(), position[1].Value<double>())));
            if (XGeometry.Parse(geometryData, parseConfig, placemark, out var geom))
            {
                placemark.Geometries.Add(geom);
            }
        }

        // A feature counts as parsed only if at least one of its coordinate lists gave a geometry
        // through XGeometry.Parse.
        return placemark.Geometries.Any();
    }

    /// <summary>
    /// Flattens a GeoJSON geometry into lists of positions, one list per point, line or outer ring.
    /// A Point, and each MultiPoint position, is wrapped as a one-position list so that every entry
    /// has the same shape. Only ring 0 of each polygon is kept, so holes are skipped. A
    /// GeometryCollection recurses into its children, and a null geometry or an unknown type adds
    /// nothing.
    /// </summary>
    private static void CollectGeoJsonCoordinates(JObject geometry, List<JArray> into)
    {
        if (geometry == null) return;
        var coordinates = geometry["coordinates"] as JArray;
        switch (geometry.Value<string>("type"))
        {
            case "Point":
                into.Add(new JArray { coordinates });
                break;
            case "MultiPoint":
                into.AddRange(coordinates.Select(position => new JArray { position }));
                break;
            case "LineString":
                into.Add(coordinates);
                break;
            case "MultiLineString":
                into.AddRange(coordinates.Cast<JArray>());
                break;
            case "Polygon":
                into.Add((JArray)coordinates[0]);
                break;
            case "MultiPolygon":
                into.AddRange(coordinates.Select(polygon => (JArray)polygon[0]));
                break;
            case "GeometryCollection":
                foreach (var child in geometry["geometries"])
                    CollectGeoJsonCoordinates(child as JObject, into);
                break;
        }
    }

    #endregion

    #region XML

    /// <summary>
    /// A missing file, or a document that XTools.GetXDocument cannot build, is only logged; the
    /// collection stays empty, so ImportCoroutine drops it. Otherwise the file name becomes the
    /// collection's name, and every descendant element at any depth that fits PlacemarkPath is
    /// handed to ImportXmlPlacemarks.
    /// </summary>
    public static IEnumerator ImportXMLFile(string xmlFilePath, MapDataParseConfig parseConfig, XPlacemarkCollection placemarkCollection)
    {
        if (FileManager.IsFileExist(xmlFilePath))
        {
            XDocument xDocument = XTools.GetXDocument(xmlFilePath, parseConfig);

            if (xDocument != null)
            {
                placemarkCollection.Name = Path.GetFileName(xmlFilePath);
                XProgress.BeginFullScreen($"Dosya Okunuyor\n" + placemarkCollection.Name);
                List<XElement> placemarkElements = xDocument.Descendants().Where(xElement => parseConfig.PlacemarkPath.IsFit(xElement)).ToList();
                yield return ImportXmlPlacemarks(placemarkElements, parseConfig, placemarkCollection);
            }
            else
            {
                Debug.LogError("MapData parsing failed: " + xmlFilePath);
            }
        }
        else
        {
            Debug.LogError("File not found: " + xmlFilePath);
        }
        yield return null;
    }

    /// <summary>
    /// Parses all placemark elements in one pass without yielding inside the loop, so a large file
    /// is processed within a single step of the coroutine. The progress text shows the count before
    /// it is lowered: with 3 elements the first shows 3 and the last shows 1. Elements rejected by
    /// the content filter skip the rest of the loop body.
    /// </summary>
    private static IEnumerator ImportXmlPlacemarks(List<XElement> placemarkElements, MapDataParseConfig parseConfig, XPlacemarkCollection placemarkCollection)
    {
        int remainingCount = placemarkElements.Count();
        XProgress.AddProcess(remainingCount);
        foreach (var element in placemarkElements)
        {
            if (!CanPassContentFilter(parseConfig.ImportPreset.ContentFilter, element.ToString()))
                continue;
            if (XPlacemark.Parse(element, parseConfig, out var placemark))
            {
                placemarkCollection.Placemarks.Add(placemark);
                if (placemark.Name.HasValue())
                {
                    XProgress.SetInfo(placemark.Name + Environment.NewLine + "Kalan: " + remainingCount);
                }
                else
                {
                    XProgress.SetInfo("Kalan: " + remainingCount);
                }
            }
            else
            {
                XProgress.SetInfo("Kalan: " + remainingCount);
            }
            remainingCount--;
            XProgress.RemoveProcess();
        }

        yield return null;
    }


    /// <summary>
    /// None lets everything through. Without MatchCase the data is lowered with STR.CurrentCulture,
    /// while the filter strings are used as stored. Example with filters "a" and "b" and data that
    /// holds only "a": ContainsAny passes, ContainsAll fails, NotContainsAny passes because "b" is
    /// absent, and NotContainsAll fails because "a" is present. An unknown filter type rejects.
    /// </summary>
    private static bool CanPassContentFilter(ContentFilterConfig contentFilter, string data)
    {
        if (contentFilter.contentFilterType == ContentFilter.None)
            return true;

        var content = contentFilter.MatchCase ? data : data.ToLower(STR.CurrentCulture);
        switch (contentFilter.contentFilterType)
        {
            case ContentFilter.ContainsAny:
                if (contentFilter.filters.Any(filter => content.Contains(filter)))
                {
                    return true;
                }
                break;
            case ContentFilter.ContainsAll:
                if (contentFilter.filters.TrueForAll(filter => content.Contains(filter)))
                {
                    return true;
                }
                break;
            case ContentFilter.NotContainsAny:
                if (contentFilter.filters.Any(filter => !content.Contains(filter)))
                {
                    return true;
                }
                break;
            case ContentFilter.NotContainsAll:
                if (contentFilter.filters.TrueForAll(filter => !content.Contains(filter)))
                {
                    return true;
                }
                break;
        }

        return false;
    }

    /// <summary>
    /// Finds the descendants that fit the last identifier of the pattern; with forceFullPath they
    /// must also pass IsPatternCorrect.
    /// </summary>
    public static IEnumerable<XElement> FindElementByPath(XElement inElement, NodeIdentifier[] localNamesPattern, bool forceFullPath)
    {
        var outElement = inElement.Descendants().Where(xElement => localNamesPattern[localNamesPattern.Length - 1].IsFit(xElement));
        if (forceFullPath)
        {
            return outElement.Where(it => IsPatternCorrect(it, localNamesPattern));
        }
        else
        {
            return outElement;
        }
    }

    /// <summary>
    /// Checks every identifier, from last to first, against the same element and fails on the first
    /// one that does not fit; an empty pattern passes.
    /// </summary>
    private static bool IsPatternCorrect(XElement xElement, NodeIdentifier[] localNamesPattern)
    {
        for (int i = localNamesPattern.Length - 1; i >= 0; i--)
        {
            if (!localNamesPattern[i].IsFit(xElement)) return false;
        }

        return true;
    }

    /// <summary>
    /// Turns a coordinate string into map points, two numbers at a time. Example: "30,40,0 31,41,0"
    /// becomes "30,40,31,41," in GetParseToStingGeometryData and then the numbers 30, 40, 31, 41,
    /// which give points from (30, 40) and (31, 41), longitude first unless SwapCoords is set. A
    /// trailing odd number is ignored. A single point that is NaN, near zero on either axis, or
    /// beyond 99999.9 on either axis rejects the whole geometry with false, while the points read
    /// so far stay in the out list.
    /// </summary>
    public static bool ParseGeometryPoints(string geometry, out List<Vector2> geometryPoints, MapDataParseConfig parseConfig)
    {
        geometryPoints = new List<Vector2>();
        string[] str = GetParseToStingGeometryData(geometry).Trim().Replace(",0 ", " ").Replace(' ', commaSeperator[0]).Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries);

        int longitudeIndex;
        int latitudeIndex;
        // SwapCoords puts longitude at the odd positions, for input that lists latitude first.
        if (parseConfig.SwapCoords)
        {
            longitudeIndex = 1;
            latitudeIndex = 0;
        }
        else
        {
            longitudeIndex = 0;
            latitudeIndex = 1;
        }

        do
        {
            var parsed = ParseUnityCoordinates(str[longitudeIndex], str[latitudeIndex]);

            geometryPoints.Add(parsed);
            if (float.IsNaN(geometryPoints.Last().x) || float.IsNaN(geometryPoints.Last().y))
            {
                return false;
            }
            if (Mathf.Approximately(0, geometryPoints.Last().x) || Mathf.Approximately(0, geometryPoints.Last().y))
            {
                return false;
            }
            if (Mathf.Abs(geometryPoints.Last().x) > 99999.9f || Mathf.Abs(geometryPoints.Last().y) > 99999.9f)
            {
                return false;
            }

            longitudeIndex += 2;

            latitudeIndex += 2;
        } while (longitudeIndex < str.Length && latitudeIndex < str.Length);
        return geometryPoints.Any();
    }

    /// <summary>
    /// Joins the whitespace-separated tuples with commas and always leaves a trailing comma, which
    /// the caller's split drops. Example: "1,2,3 4,5" becomes "1,2,4,5,".
    /// </summary>
    private static string GetParseToStingGeometryData(string geometry)
    {
        char[] splitter = new char[] { ' ' };
        // A whitespace-separated tuple with three parts loses its altitude: "lon,lat,alt" keeps
        // "lon,lat". A "lon,lat" tuple or a lone number stays as it is.
        string[] splitted = geometry.Trim().Split(splitter, StringSplitOptions.RemoveEmptyEntries);
        string result = "";
        for (int i = 0; i < splitted.Length; i++)
        {
            if (splitted[i].Count(c => c == ',') == 2)
            {
                splitted[i] = splitted[i].Remove(splitted[i].LastIndexOf(","));
            }
            result += $"{splitted[i]}" + ",";
        }
        return result;
    }
    #endregion
    #endregion

    /// <summary>
    /// Builds markers straight from KML files without the shared parse path. Every coordinates
    /// element of each Placemark becomes one XGeometry, named after the placemark's first name
    /// element, and EditorHaritaModulu.ImportNamedMarker turns it into a marker. Markers that come
    /// back non-null get a white outline and are handed to onFinished after progress ends. Progress
    /// gets one entry per file and one per placemark, and the coroutine yields after a placemark
    /// once more than 250 milliseconds have passed.
    /// </summary>
    public static IEnumerator GetMarkersFromKmlFilesCoroutine(string[] kmlFilePaths, ImportPreset importPreset, Action<List<MapMarkerData>> onFinished)
    {
        Stopwatch watch = new Stopwatch();
        watch.Start();
        XProgress.BeginFullScreen(STR.ImportingKMLFiles);
        XProgress.AddProcess(kmlFilePaths.Length);
        List<MapMarkerData> importedMarkers = new List<MapMarkerData>();
        int fileIndex = 1;
        foreach (var kmlPath in kmlFilePaths)
        {
            if (FileManager.IsFileExist(kmlPath))
            {
                #region Variables.Init
                MapDataParseConfig parseConfig = new MapDataParseConfig()
                {
                    ImportFormat = ImportFormat.KML,
                    PlacemarkPath = new NodeIdentifier() { NodeTags = new string[] { "Placemark" } },

                    GeometryPath = new NodeIdentifier[]
                    {
                        new NodeIdentifier() { NodeTags = new string[] { "outerBoundaryIs" } },
                        new NodeIdentifier() { NodeTags = new string[] { "coordinates" } },
                    },

                    NamePath = new NodeIdentifier() { NodeTags = new string[] { "name" } },
                    ImportPreset = importPreset,
                };

                var xDocument = XTools.GetXDocument(kmlPath, parseConfig);

                if (xDocument is null)
                    continue;

                var placemarks = xDocument.Descendants().Where(it => it.Name.LocalName == "Placemark");
                XProgress.AddProcess(placemarks.Count());

                int placemarkIndex = 0;
                #endregion

                foreach (var placemark in placemarks)
                {
                    placemarkIndex++;
                    List<XElement> decodedPlacemarks = new List<XElement>();
                    var childElements = placemark.Descendants();
                    var nameElement = placemark.Descendants().FirstOrDefault(it => it.Name.LocalName == "name");
                    string placemarkName = string.Empty;
                    if (nameElement != null)
                    {
                        placemarkName = nameElement.Value;
                    }
                    var coordinatesElements = childElements.Where(it => it.Name.LocalName == "coordinates");
                    decodedPlacemarks.AddRange(coordinatesElements);
                    foreach (var decodedPlacemark in decodedPlacemarks)
                    {
                        XGeometry geometry = new XGeometry();
                        geometry.ParentPlacemarkName = placemarkName;
                        string[] innerStr = decodedPlacemark.Value.Trim().Split(' ');
                        // The tuple width comes from the first tuple, for example 3 for "30,40,0".
                        // The walk starts at index 1 so that GetUnityCoordinates reads longitude
                        // at i - 1 and latitude at i. For "30,40,0 31,41,0" the flattened list is
                        // 30, 40, 0, 31, 41, 0; i takes 1 and then 4, and the points come from
                        // (30, 40) and (31, 41).
                        int coordUnit = 2;
                        if (innerStr.Length > 0)
                        {
                            coordUnit = innerStr[0].Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries).Length;
                        }
                        string[] coordinatesSplitted = decodedPlacemark.Value.Trim().Replace(" ", ",").Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries);
                        int i = 1;
                        do
                        {
                            geometry.Points.Add(GetUnityCoordinates(coordinatesSplitted, i));
                            i += coordUnit;
                        } while (i < coordinatesSplitted.Length);
                        if (geometry.Points.Count > 0)
                        {
                            var marker = SingletonBase<EditorHaritaModulu>.Instance.ImportNamedMarker(geometry, false, false);
                            if (marker != null)
                            {
                                marker.OutlineColor = Color.white;
                                importedMarkers.Add(marker);
                            }
                        }
                    }
                    if (watch.ElapsedMilliseconds > 250)
                    {
                        // Yield to the next frame to avoid blocking the main thread for too long.
                        yield return new WaitForEndOfFrame();

                        // Reset and restart the stopwatch for the next set of operations.
                        watch.Reset();
                        watch.Start();
                    }
                    XProgress.RemoveProcess();
                    XProgress.SetInfo("Dosya " + fileIndex + " / " + kmlFilePaths.Length + Environment.NewLine + "Gösterge: " + placemarkIndex + " / " + placemarks.Count());
                }
            }
            fileIndex++;
            XProgress.RemoveProcess();
        }
        XProgress.End();
        onFinished?.Invoke(importedMarkers);
    }

    public static Vector2 GetUnityCoordinates(string[] coordinates_splitted, int i)
    {
        return Altevel.GPSCalculator.Find_Meters(new Altevel.GPS_Coordinate()
        {
            longitude = Convert.ToDouble(coordinates_splitted[i - 1], CultureInfo.InvariantCulture),
            latitude = Convert.ToDouble(coordinates_splitted[i], CultureInfo.InvariantCulture)
        });
    }
    /// <summary>
    /// The same conversion for separate longitude and latitude strings; ParseGeometryPoints checks
    /// the result for NaN, zero and range.
    /// </summary>
    public static Vector2 ParseUnityCoordinates(string lon, string lat)
    {
        return Altevel.GPSCalculator.Find_Meters(new Altevel.GPS_Coordinate()
        {
            longitude = Convert.ToDouble(lon, CultureInfo.InvariantCulture),
            latitude = Convert.ToDouble(lat, CultureInfo.InvariantCulture)
        });
    }

    /// <summary>
    /// Asks for KML files, then for four options whose order must match the selectedOptions indices
    /// read below. The first two options are on by default. The distribution coroutine then runs
    /// with the answers.
    /// </summary>
    public static void DistributeKMLPointsToGroup()
    {
        FileManager.LoadFilePanel(new string[] { "kml" }, kmlPaths =>
        {
            if (kmlPaths.Length > 0)
            {
                var options = new List<string>() { "Minimal pin grafiği kullan (gösterge isimleri olmadan)", "Mevcut poligonları sil", "Dinamik sahne açıklaması belirle", "İçerik filtresi uygula" };
                var states = new List<bool> { true, true, false, false };
                Tools.ComboBoxWithPrompt("KML dosyasını seçili kümedeki tüm poligonlara dağıt", options, states, (List<bool> selectedOptions) =>
                {
                    bool useMinimapPins = selectedOptions[0];
                    bool keepBorders = selectedOptions[1];
                    bool useDynamicSceneDescription = selectedOptions[2];
                    bool useContentFilter = selectedOptions[3];
                    XProgress.Run(DistributeKMLPointsToGroupCoroutine(kmlPaths, keepBorders, useMinimapPins, useDynamicSceneDescription,useContentFilter));
                });
            }
        }, null, false, "KML'yi Mevcut Kümelere Dağıt", "Uygula");
    }

    /// <summary>
    /// Places every KML placemark as a point marker into each scene of the active group, subscenes
    /// included, whose first marker is a polygon containing the point. Optional prompts first
    /// collect content filters and a description template. The wait flag and WaitWhile pause the
    /// coroutine until a callback clears the flag, and every callback given here clears it, so it
    /// resumes on confirm and on cancel. Only the first chosen path is read, and each placemark
    /// takes at least one frame.
    /// </summary>
    private static IEnumerator DistributeKMLPointsToGroupCoroutine(string[] kmlPaths, bool keepBorders, bool useMinimapPins, bool useDynamicSceneDescription,bool useContentFilter)
    {
        List<string> contentFilters = new List<string>();
        bool matchAllFilters = false;
        string quantityMessage = string.Empty;

        bool wait = false;
        if (useContentFilter)
        {
            wait = true;
            Tools.ShortTextPromptWithToggle("İçerik filtresi giriniz (çoklu değer için virgülle ayırınız)", string.Empty,"Tümünü eşleştir",
                (filter, matchAll) =>
                {
                    // An empty entry leaves the filter list empty, which later turns filtering
                    // off. Text with commas is split and each part trimmed; text without a comma
                    // becomes a single trimmed filter.
                    if (filter.HasValue())
                    {
                        matchAllFilters = matchAll;
                        if (filter.Contains(","))
                        {
                            contentFilters = new List<string>(filter.Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries));
                            if (contentFilters.Count > 0)
                            {
                                contentFilters = contentFilters.ConvertAll(it => it.Trim());
                                wait = false;
                            }
                            else
                            {
                                wait = false;
                            }
                        }
                        else
                        {
                            contentFilters.Add(filter.Trim());
                            wait = false;

                        }
                    }
                    else
                    {
                        wait = false;
                    }
                },
                () =>
                {
                    wait = false;
                });
        }

        yield return new WaitWhile(() => wait);
        if (useDynamicSceneDescription)
        {
            wait = true;
            Tools.ShortTextPrompt("Dinamik sahne açıklaması metni", "<sahne_ad> / <gosterge_adet>", string.Empty,
               null,
               message =>
               {
                   quantityMessage = message;
                   wait = false;
               },
               () =>
               {
                   wait = false;
               }
               );
        }
        yield return new WaitWhile(() => wait);

        XProgress.ClearProcess();
        XProgress.BeginFullScreen("KML Dosyası Taranıyor", false);
        yield return new WaitForEndOfFrame();

        XDocument openedKML;
        // The KML is loaded with DTD processing ignored and no XML resolver.
        using (var kmlReader = XmlReader.Create(kmlPaths[0], new XmlReaderSettings() { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
            openedKML = XDocument.Load(kmlReader);
        }
        List<SceneData> targetScenes = new List<SceneData>();
        GroupListView.ActiveGroup.GetAllSubscenes(targetScenes);

        Debug.Log("Total Scenes in Group: " + targetScenes.Count);

        var markers = openedKML.Descendants().Where(it => it.Name.LocalName == "Placemark");
        yield return new WaitForEndOfFrame();

        int totalCount = markers.Count();
        XProgress.AddProcess(totalCount);

        bool anyMarkerFound = false;
        foreach (var marker in markers)
        {
            var coordInfo = marker.Descendants().FirstOrDefault(it => it.Name.LocalName == "coordinates");
            if (coordInfo != null)
            {
                bool passedFilter = true;
                // The filter is checked, case-sensitively, against the whole placemark written out
                // as XML text. With matchAllFilters every filter must appear; otherwise at least
                // one must.
                if (useContentFilter && contentFilters.Count > 0)
                {
                    using (StringWriter sw = new StringWriter())
                    {
                        using (XmlTextWriter writer = new XmlTextWriter(sw))
                        {
                            marker.Save(writer);
                        }
                        if (matchAllFilters)
                        {
                            if (!contentFilters.TrueForAll(it => sw.ToString().Contains(it)))
                            {
                                passedFilter = false;
                            }
                        }
                        else
                        {
                            if (!contentFilters.Any(it => sw.ToString().Contains(it)))
                            {
                                passedFilter = false;
                            }
                        }
                    }
                }
                if (passedFilter)
                {
                    var splitted = coordInfo.Value.Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries);
                    var gps = new Altevel.GPS_Coordinate();
                    // Only the first comma-separated coordinate of the placemark is used. Index 0
                    // is parsed as longitude and index 1 as latitude. The placemark is skipped
                    // with a warning if either part does not parse.
                    if (splitted.Length >= 2 && double.TryParse(splitted[0], NumberStyles.Number, CultureInfo.InvariantCulture, out gps.longitude) && double.TryParse(splitted[1], NumberStyles.Number, CultureInfo.InvariantCulture, out gps.latitude))
                    {
                        foreach (SceneData scene in targetScenes)
                        {

                            // A scene takes part only if its first marker is a polygon; a point
                            // inside several such polygons is added to each of those scenes.
                            if (scene.MapData.MapMarkers.Count > 0 && scene.MapData.MapMarkers[0].MarkerType == MarkerType.Polygon && XMath.IsPointInPolygon(scene.MapData.MapMarkers[0].Coordinates, Altevel.GPSCalculator.Find_Meters(gps)))
                            {
                                string markerName;
                                // Minimal pins get the name "*"; otherwise the placemark's first
                                // name element is used, or an empty name if it has none.
                                if (useMinimapPins)
                                {
                                    markerName = "*";
                                }
                                else
                                {
                                    var nameInfo = marker.Descendants().FirstOrDefault(it => it.Name.LocalName == "name");
                                    markerName = nameInfo != null && nameInfo.Value.HasValue() ? nameInfo.Value : string.Empty;

                                }
                                var mapMarker = new MapMarkerData()
                                {
                                    Name = markerName,
                                    Coordinates = new List<Vector2>() { Altevel.GPSCalculator.Find_Meters(gps) },
                                    Countable = true
                                };
                                anyMarkerFound = true;
                                scene.MapData.MapMarkers.Add(mapMarker);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogWarning("Parse error: " + coordInfo.Value);
                    }
                }
            }
            else
            {
                Debug.LogWarning("No coordinates found.");
            }
            yield return new WaitForEndOfFrame();
            XProgress.RemoveProcess();
            XProgress.SetInfo("Kalan: " + (--totalCount));
        }
        XProgress.ClearProcess();
        XProgress.SetInfo("Sayısal Bilgi İşleniyor");
        if (anyMarkerFound)
        {
            foreach (var scene in targetScenes)
            {
                // Scenes with more than one marker, such as a polygon with at least one added
                // point, get that first marker made fully transparent.
                if (scene.MapData.MapMarkers.Count > 1)
                {
                    scene.MapData.MapMarkers[0].Color = scene.MapData.MapMarkers[0].Color.Alpha(0);

                    // The placeholders <sahne_ad> and <gosterge_adet> in the template are replaced
                    // by the scene name and the marker count.
                    if (useDynamicSceneDescription && quantityMessage.HasValue())
                    {
                        scene.Description = quantityMessage;
                        if (scene.Description.Contains("<sahne_ad>"))
                        {
                            scene.Description = scene.Description.Replace("<sahne_ad>", scene.Name);
                        }
                        if (scene.Description.Contains("<gosterge_adet>"))
                        {
                            // With keepBorders set the count leaves out the polygon: a polygon
                            // plus 5 points gives 5 with keepBorders and 6 without.
                            var numberToAdd = keepBorders ? scene.MapData.MapMarkers.Count - 1 : scene.MapData.MapMarkers.Count;
                            scene.Description = scene.Description.Replace("<gosterge_adet>", numberToAdd.ToString());
                        }
                    }

                }
                yield return new WaitForEndOfFrame();
            }
            // The group is saved and the editor reloaded only when at least one point was placed;
            // otherwise a warning is shown and nothing is saved.
            GroupListView.ActiveGroup.DisableNonCountableScenes();
            GroupListView.ActiveGroup.Save();
            XProgress.End();
            Static.LoadEditor(Static.ActivePresent);
        }
        else
        {
            XProgress.End();
            Tools.WarningMessage(STR.CannotFindAnyMarkersForSpecifiedFilterSettings);
        }
    }

    #region OBEB_YIGIM_LISTYIGM_TESPIT_FORMU
    /// <summary>
    /// Asks for a JSON file and runs the record importer on it.
    /// </summary>
    public static void LoadListYigmTespitFormu()
    {
        FileManager.LoadFilePanel(new string[] { "json" }, filePaths =>
        {
            if (filePaths.Length > 0)
            {
                XProgress.Run(LoadListYigmTespitFormuCoroutine(filePaths));
            }
        }, () => { }, false, "ListYigmTespitFormu.json Yükle", "İçe Aktar");
    }

    /// <summary>
    /// Builds a three-level group tree from the records of the first chosen file. There is one
    /// group per onHasarDurumu value, then one per ilce within it, then one per mahalle, and each
    /// record becomes a scene in its mahalle group. The dictionaries keep one group per key, and
    /// each level is created before the level below is attached to it, so the parent lookups always
    /// find an entry. A record whose new-scene request fails is skipped. At the end the root's
    /// groups are replaced by the onHasarDurumu groups, and the presentation is saved and reloaded.
    /// </summary>
    private static IEnumerator LoadListYigmTespitFormuCoroutine(string[] jsonPaths)
    {
        XProgress.BeginFullScreen("Hasarlı Yapılar Taranıyor", false);
        var path = jsonPaths[0];

        string json = File.ReadAllText(path);
        IstanbulDeprem.ListYigmTespitFormu listYigmTespitFormu = new IstanbulDeprem.ListYigmTespitFormu();
        JsonUtility.FromJsonOverwrite(json, listYigmTespitFormu);

        Dictionary<string, GroupData> ilcelerGroups = new Dictionary<string, GroupData>();
        Dictionary<string, GroupData> mahallelerGroups = new Dictionary<string, GroupData>();
        Dictionary<string, GroupData> hasarGroups = new Dictionary<string, GroupData>();
        XProgress.AddProcess(listYigmTespitFormu.@object.list.Count());
        foreach (var tutanak in listYigmTespitFormu.@object.list)
        {
            var sceneName = tutanak.kullanimAmaciGenel.dsc.HasValue() ? tutanak.kullanimAmaciGenel.dsc : "Kulnm. Bilg. Yok";
            // Each record asks the data server for a new scene and uses the returned Id; Failed
            // and Response are read only after the request has been yielded.
            var newSceneRequest = new DataServer.DataServer_GetNewScene(sceneName);
            yield return newSceneRequest.Process();
            if (newSceneRequest.Failed)
            {
                XProgress.RemoveProcess();
                continue;
            }
            // Progress shows the ilce description on one line and mahalle > sokak on the next; the
            // builder is cleared right after.
            stringBuilder.AppendLine(tutanak.ilce.dsc);
            stringBuilder.Append(tutanak.mahalle);
            stringBuilder.Append(" > ");
            stringBuilder.Append(tutanak.sokak);

            XProgress.SetInfo(stringBuilder.ToString());
            stringBuilder.Clear();
            #region Is Damaged Parsing
            // Records with the same onHasarDurumu share one top group. An empty value gets a fixed
            // fallback name but still serves as the key.
            if (!hasarGroups.ContainsKey(tutanak.onHasarDurumu))
            {
                var hasarGroup = new GroupData()
                {
                    Name = tutanak.onHasarDurumu.HasValue() ? tutanak.onHasarDurumu : "Hsr. Blg. Yok.",
                };
                hasarGroups.Add(tutanak.onHasarDurumu, hasarGroup);
            }
            #endregion

            #region Ilce Parsing
            stringBuilder.Clear();
            stringBuilder.Append(tutanak.onHasarDurumu);
            stringBuilder.Append('_');
            stringBuilder.Append(tutanak.ilce.id);
            stringBuilder.Append('_');
            // The keys carry the parent level, so the same ilce or mahalle under another
            // onHasarDurumu gets its own group. For example, "X", ilce id 12 and mahalle "M" give
            // "X_12_" and "X_12_M".
            var ilceKey = stringBuilder.ToString();
            stringBuilder.Clear();
            if (!ilcelerGroups.ContainsKey(ilceKey))
            {
                var ilceGroup = new GroupData()
                {
                    Name = tutanak.ilce.dsc,
                };
                ilcelerGroups.Add(ilceKey, ilceGroup);

                hasarGroups[tutanak.onHasarDurumu].Groups.Add(ilceGroup);
            }
            #endregion

            #region Mahalle Parsing 
            stringBuilder.Append(tutanak.onHasarDurumu);
            stringBuilder.Append('_');
            stringBuilder.Append(tutanak.ilce.id);
            stringBuilder.Append('_');
            stringBuilder.Append(tutanak.mahalle);
            string mahalleKey = stringBuilder.ToString();
            stringBuilder.Clear();
            if (!mahallelerGroups.ContainsKey(mahalleKey))
            {
                var mahalleGroup = new GroupData()
                {
                    Name = tutanak.mahalle.HasValue() ? tutanak.mahalle : "Mah. Bilg. Yok.",
                };
                ilcelerGroups[ilceKey].Groups.Add(mahalleGroup);
                mahallelerGroups.Add(mahalleKey, mahalleGroup);

            }
            #endregion

            // The scene is stamped with the logged-in user's id from the license login data.
            var tutanakScene = new SceneData()
            {
                Id = newSceneRequest.Response.Id,
                Description = tutanak.aciklama,
                Name = sceneName,
                Notes = "Memur: " + tutanak.memurAdi,
                UserId = MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_id,
            };

            if (tutanak.koordinat.HasValue())
            {
                string[] coordinatesSplitted = tutanak.koordinat.Split(commaSeperator, StringSplitOptions.RemoveEmptyEntries);
                Debug.Log("Parsing: " + string.Join(",", coordinatesSplitted));
                var gps = new Altevel.GPS_Coordinate();
                // Exactly two parts are needed. Here the first part is latitude and the second
                // longitude, the reverse of the KML order, so "10.5,20.25" gives latitude 10.5 and
                // longitude 20.25. A record that does not parse keeps a scene without a marker.
                if (coordinatesSplitted.Length == 2 && double.TryParse(coordinatesSplitted[1], NumberStyles.Number, CultureInfo.InvariantCulture, out gps.longitude) && double.TryParse(coordinatesSplitted[0], NumberStyles.Number, CultureInfo.InvariantCulture, out gps.latitude))
                {
                    var mapMarker = new MapMarkerData()
                    {
                        Name = tutanak.kullanimAmaciGenel.dsc,
                        Coordinates = new List<Vector2>() { Altevel.GPSCalculator.Find_Meters(gps) },
                    };
                    Debug.Log("Parsed: " + mapMarker.Coordinates[0]);
                    tutanakScene.MapData.MapMarkers.Add(mapMarker);
                }
                else
                {
                    Debug.Log("Not Parsed: " + string.Join(",", coordinatesSplitted));
                }
            }

            // The photo links are imported through FileWizard one after another, and each file
            // delivered to the callback gets its own picture media box.
            if (tutanak.fotoCount > 0)
            {
                var fotoLinks = FotoLinkleriniGetir(tutanak.fotograflarLink);
                var loadedPhotos = new List<XFile>();
                foreach (var fotoLink in fotoLinks)
                {
                    yield return FileWizard.Instance.ImportFileCoroutine(FileFormat.jpg, fotoLink, xFile => { loadedPhotos.Add(xFile); });
                }
                foreach (var loadedPhoto in loadedPhotos)
                {

                    var media = new MediaBoxData();
                    media.MediaDatas.Add(loadedPhoto);
                    media.MediaType = MediaType.Picture;
                    tutanakScene.Medias.Add(media);
                }
            }

            mahallelerGroups[mahalleKey].Scenes.Add(tutanakScene);
            XProgress.RemoveProcess();
        }


        #region DataServer Filling
        Static.ActivePresent.RootGroup.Groups = hasarGroups.Values.ToList();
        Static.ActivePresent.Save();
        XProgress.End();
        Static.LoadEditor(Static.ActivePresent);
        #endregion
    }

    /// <summary>
    /// Asks for a JSON file and runs the photo downloader on it.
    /// </summary>
    public static void DownloadListYigmTespitFormuPhotos()
    {
        FileManager.LoadFilePanel(new string[] { "json" }, filePaths =>
        {
            if (filePaths.Length > 0)
            {
                XProgress.Run(DownloadListYigmTespitFormuPhotosCoroutine(filePaths));
            }
        }, () => { }, false, "ListYigmTespitFormu.json Fotoğrafları İndir", "Başlat");
    }

    /// <summary>
    /// Saves each record's photos as JPG files in a folder next to the JSON, named after the JSON
    /// with "_Photos" added. The files are nested in folders named after onHasarDurumu, il, ilce
    /// and mahalle, with invalid file name characters removed and fixed fallback names for empty
    /// values. Files that already exist are skipped, so a stopped run can be started again and
    /// fetches only what is missing. A record whose folder would resolve outside the target folder
    /// is skipped.
    /// </summary>
    private static IEnumerator DownloadListYigmTespitFormuPhotosCoroutine(string[] jsonPaths)
    {
        XProgress.BeginFullScreen("Fotoğraflar İndiriliyor", false);
        var path = jsonPaths[0];
        string json = File.ReadAllText(path);
        IstanbulDeprem.ListYigmTespitFormu listYigmTespitFormu = new IstanbulDeprem.ListYigmTespitFormu();

        JsonUtility.FromJsonOverwrite(json, listYigmTespitFormu);
        XProgress.AddProcess(listYigmTespitFormu.@object.list.Count);
        string targetFolder = Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + "_Photos");
        int totalCount = listYigmTespitFormu.@object.list.Count;
        foreach (var tutanak in listYigmTespitFormu.@object.list)
        {
            if (tutanak.fotoCount > 0)
            {
                var hasarDurumu = tutanak.onHasarDurumu.RemoveInvalidFileNameChars().HasValue() ? tutanak.onHasarDurumu.RemoveInvalidFileNameChars() : "BilgiYok_HasarDurumu";
                var il = tutanak.il.dsc.RemoveInvalidFileNameChars().HasValue() ? tutanak.il.dsc.RemoveInvalidFileNameChars() : "BilgiYok_İl";
                var ilce = tutanak.ilce.dsc.RemoveInvalidFileNameChars().HasValue() ? tutanak.ilce.dsc.RemoveInvalidFileNameChars() : "BilgiYok_İlçe";
                var mahalle = tutanak.mahalle.RemoveInvalidFileNameChars().HasValue() ? tutanak.mahalle.RemoveInvalidFileNameChars() : "BilgiYok_Mahalle";

                var tutanakFolder = Path.Combine(targetFolder, hasarDurumu, il, ilce, mahalle);

                if (!IsInsideFolder(targetFolder, tutanakFolder))
                {
                    XProgress.RemoveProcess();
                    totalCount--;
                    continue;
                }

                Directory.CreateDirectory(tutanakFolder);

                var fotoLinks = FotoLinkleriniGetir(tutanak.fotograflarLink);

                foreach (var fotoLink in fotoLinks)
                {
                    // The file name is the part after "id=" in the link, which FotoLinkleriniGetir
                    // puts at the end of each link; the path is checked again against the record
                    // folder.
                    var filePath = Path.Combine(tutanakFolder, fotoLink.RemoveInvalidFileNameChars().Split(new string[] { "id=" }, StringSplitOptions.None)[1] + ".jpg");
                    if (IsInsideFolder(tutanakFolder, filePath) && !File.Exists(filePath))
                    {
                        using (UnityWebRequest www = UnityWebRequestTexture.GetTexture(fotoLink.PrepareAsURL()))
                        {
                            // Request and wait for the desired page.
                            yield return www.SendWebRequest();
                            // On an error the URI and message are only logged, no file is written,
                            // and the next link is tried.
                            if (!string.IsNullOrEmpty(www.error))
                            {
                                Debug.Log("Used URI: " + www.uri);
                                Debug.Log("ERR: " + www.error);
                            }
                            else
                            {
                                // The downloaded texture is re-encoded before writing, so the
                                // saved bytes come from EncodeToJPG rather than straight from the
                                // response.
                                while (!www.isDone)
                                {
                                    yield return new WaitForEndOfFrame();
                                }
                                Texture2D texture = DownloadHandlerTexture.GetContent(www);
                                if (texture != null)
                                {
                                    File.WriteAllBytes(filePath, texture.EncodeToJPG());
                                }
                            }
                        }
                        yield return new WaitForEndOfFrame();
                        XProgress.SetInfo($"{ilce}{" / "}{mahalle}{Environment.NewLine}Kalan Tutanak: {totalCount}");
                    }
                }
            }
            yield return new WaitForEndOfFrame();
            XProgress.RemoveProcess();
            // totalCount drops once per record, or once in the skip branch above, so the progress
            // text shows the records not yet handled.
            totalCount--;
        }
        XProgress.End();
    }


    /// <summary>
    /// The base gets exactly one trailing separator before the prefix test, so a sibling folder
    /// such as "photos2" does not count as inside "photos"; the comparison ignores case.
    /// </summary>
    private static bool IsInsideFolder(string baseFolder, string path)
    {
        string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string fullPath = Path.GetFullPath(path);
        return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// Strips a fixed anchor prefix and its closing text from the link field, leaving a
    /// comma-separated id list, and puts a fixed download address in front of each id. For example,
    /// an id list "5,7" gives two links ending in "id=5" and "id=7". A field without the anchor
    /// text is split as it stands.
    /// </summary>
    private static List<string> FotoLinkleriniGetir(string photoLink)
    {
        var notBoth = photoLink.Replace("<a target=\"_blank\" href=\"https://uyts.yts.gov.tr/yigm/gallery.jsp?ids=", "").Replace("\">Fotograflar</a>", "").Split(char.Parse(","));
        var photos = notBoth.ToList<string>();
        var fotoLinkler = new List<string>();
        foreach (var foto in photos)
        {
            fotoLinkler.Add(@"https://uyts.yts.gov.tr/yigm/DownloadYigmTespitDosya.do?id=" + foto);
        }

        return fotoLinkler;
    }
    #endregion
}
