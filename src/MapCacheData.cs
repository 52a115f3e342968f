/*
 * Keeps a JSON-persisted cache record made of two parts: the IDs of presentations whose map data
 * is cached, and a list of map icons imported from KML. Get loads the record from
 * PathOf.MapCacheListFile, or writes a default file when none exists. Get also stores the record
 * as the static instance that AddMapIcon appends to, so Get must run before AddMapIcon. Adding an
 * ID, or removing a single ID, saves the file straight away. Each ID that is removed raises
 * EventManager.OnRescanRequired. UpdateMapIconsData asks the user for a KML file, replaces
 * mapIcons with the point placemarks whose category is listed in iconCategories, and saves.
 */
using NaughtyAttributes;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using Altevel;

[Serializable]
public class MapCacheData
{
    /// <summary>
    /// Entries added through AddCachedPresentationID are unique, because that method goes through
    /// AddUnique.
    /// </summary>
    public List<int> presentationsID = new List<int>();
    /// <summary>
    /// UpdateMapIconsData replaces this list as a whole, while AddMapIcon appends to it without
    /// saving.
    /// </summary>
    public List<MapIconData> mapIcons = new List<MapIconData>();

    /// <summary>
    /// A placemark becomes a map icon only when its category string equals one of these entries
    /// exactly, including case.
    /// </summary>
    [HideInInspector]
    public List<string> iconCategories = new List<string> { "ruins" , "park" ,"pitch" , "tourist_info", "museum", "town_hall", "theatre", "hospital", "tower", "university", "library", "memorial", "castle", "water_tower", "viewpoint", "mall", "public_building", "embassy", "attraction" };

    /// <summary>
    /// Separator for the comma-joined longitude,latitude[,altitude] values in KML coordinates.
    /// </summary>
    private static readonly char[] comma = new char[] { ',' };
    /// <summary>
    /// Get sets this field, and the static AddMapIcon reads it.
    /// </summary>
    private static MapCacheData instance;

    public static void AddMapIcon(MapIconData mapIconData)
    {
        instance.mapIcons.Add(mapIconData);
    }

    /// <summary>
    /// Each call builds a new record and replaces the static instance, so AddMapIcon then appends
    /// to the newly loaded record.
    /// </summary>
    public static MapCacheData Get() //Instantiates the singleton
    {
        MapCacheData tempMapCacheData = new MapCacheData();

        if (FileManager.IsFileExist(PathOf.MapCacheListFile))
        {
            FileManager.FromJsonOverwrite(tempMapCacheData, PathOf.MapCacheListFile);
        }
        else
        {
            // Writes the default values so that the file exists on later loads.
            tempMapCacheData.Save();
        }
        instance = tempMapCacheData;
        return tempMapCacheData;
    }
    private void Save()
    {
        FileManager.SaveAsJson(this, PathOf.MapCacheListFile);
    }

    #region PASSIVE_USAGE
    /// <summary>
    /// Check if the presentationID (string format converted to int) is already cached.
    /// </summary>
    public bool IsPresentationCached(int presentationID)
    {
        return presentationsID.Contains(presentationID);
    }

    /// <summary>
    /// Adds presentationID (As an integer value) in the cache list and then save the list.
    /// </summary>
    public void AddCachedPresentationID(int presentationID)
    {
        // AddUnique skips the add when the ID is already present, but the file is saved in either
        // case.
        presentationsID.AddUnique(presentationID);
        Save();
    }
    #endregion

    #region ACTIVE_USAGE
    /// <summary>
    /// Removes given presentationID from the current cache list
    /// then invokes OnRescanRequired with the given presentationID as a parameter.
    /// </summary>
    public void RemoveCachedPresentationID(int presentationID)
    {
        // List.Remove returns false when the ID is absent, so in that case nothing is saved and no
        // rescan is raised.
        if (presentationsID.Remove(presentationID))
        {
            Save();
            EventManager.OnRescanRequired?.Invoke(presentationID);
        }
    }

    /// <summary>
    /// Removes the MapCache list file and invokes OnRescanRequired for each presentationID in the list.
    /// If removeTiles is true then also removes the flat_map_store folder located inside the RootData folder.
    /// </summary>
    /// <param name="removeTiles">Removes the flat_map_store folder if true</param>
    public void RemoveCaches(bool removeTiles)
    {
        if (removeTiles)
        {
            // With removeTiles set, the whole PathOf.Maps directory is deleted rather than only
            // the list file.
            FileManager.DeleteDirectory(PathOf.Maps, true);
        }
        else
        {
            FileManager.DeleteFile(PathOf.MapCacheListFile);
        }

        // The in-memory list is cleared after its IDs are copied, so the rescan events report
        // every ID that was cached.
        List<int> removedIDs = new List<int>(presentationsID);
        presentationsID.Clear();
        // Each removed ID raises its own rescan event, and an empty list raises none.
        foreach (int item in removedIDs)
        {
            EventManager.OnRescanRequired?.Invoke(item);
        }
    }
    /// <summary>
    /// Import KML map data form a KML file path, clear the Map Icons list and add new icon if its icon exist in iconCategories
    /// </summary>
    public void UpdateMapIconsData()
    {
        // The callback receives the chosen paths, and only the first path is read.
        FileManager.LoadFilePanel(new[] { "kml" }, kmlFilePaths =>
        {
            // When no path is chosen, the method returns before clearing mapIcons.
            if (kmlFilePaths.Length == 0)
                return;

            Tools.BigLoading(STR.ImportingKMLMapData, () =>
            {
                // The list is cleared before the file check, so a path that does not exist leaves
                // an empty icon list, which is then saved.
                mapIcons.Clear();

                if (FileManager.IsFileExist(kmlFilePaths[0]))
                {
                    XDocument kmlDocument;
                    // DTD processing is ignored and no resolver is set, so no external entities
                    // are fetched while the KML loads.
                    using (XmlReader reader = XmlReader.Create(kmlFilePaths[0], new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
                    {
                        kmlDocument = XDocument.Load(reader);
                    }
                    // Matching on LocalName finds Placemark elements whatever namespace the file
                    // declares.
                    IEnumerable<XElement> items = from item in kmlDocument.Descendants() where item.Name.LocalName == "Placemark" select item;
                    // Reset for each placemark; a placemark without a Point is skipped.
                    XElement pointEL = null;
                    foreach (XElement element in items)
                    {
                        pointEL = null;
                        IEnumerable<XElement> placemarkElements = element.Descendants();
                        // Takes the first name element anywhere under the placemark, in document
                        // order; if there is none, the name stays empty.
                        XElement nameEL = placemarkElements.FirstOrDefault(it => it.Name.LocalName == "name");
                        string iconName = string.Empty;
                        if (nameEL != null)
                        {
                            iconName = nameEL.Value;
                        }

                        XElement extendedDataEL = placemarkElements.FirstOrDefault(it => it.Name.LocalName == "ExtendedData");
                        string iconCategory = string.Empty;
                        if (extendedDataEL != null)
                        {
                            // Walks two levels below ExtendedData (in KML, for example, SchemaData
                            // and then SimpleData). It takes the text of any element that has an
                            // attribute whose value is "fclass". The break only leaves the
                            // attribute loop, so a later match overwrites an earlier one.
                            foreach (XElement item in extendedDataEL.Elements())
                            {
                                foreach (XElement dataEL in item.Elements())
                                {
                                    foreach (XAttribute xAttribute in dataEL.Attributes())
                                    {
                                        if (xAttribute.Value.Equals("fclass"))
                                        {
                                            iconCategory = dataEL.Value;
                                            break;
                                        }
                                    }
                                }
                            }
                        }


                        XElement pointElement = placemarkElements.FirstOrDefault(it => it.Name.LocalName == "Point");
                        if (pointElement != null)
                        {
                            pointEL = pointElement.Descendants()
                                .FirstOrDefault(it => it.Name.LocalName == "coordinates");
                        }
                        // Placemarks with no coordinates under a Point, such as lines or polygons,
                        // are skipped.
                        if (pointEL == null) continue;
                        XGeometry item2 = new XGeometry();
                        item2.ParentPlacemarkName = iconName;
                        string[] coordLines = pointEL.Value.Trim()
                                .Split(new[] { ' ' });
                        // skip is the number of values in each coordinate tuple, counted from the
                        // first space-separated tuple; for "30.1,40.2,0 30.3,40.4,0" it is 3.
                        var skip = 2;
                        if (coordLines.Length > 0)
                            skip = coordLines[0].Split(comma, StringSplitOptions.RemoveEmptyEntries).Length;

                        string[] array2 = pointEL.Value.Trim().Replace(" ", ",").Split(comma, StringSplitOptions.RemoveEmptyEntries);
                        // With the example above, array2 holds six values, and the loop reads
                        // indices 0,1 and then 3,4 as longitude,latitude pairs.
                        for (int i = 1; i < array2.Length; i += skip)
                        {
                            item2.Points.Add(GPSCalculator.Find_Meters(new GPS_Coordinate
                            {
                                longitude = Convert.ToDouble(array2[i - 1], CultureInfo.InvariantCulture),
                                latitude = Convert.ToDouble(array2[i], CultureInfo.InvariantCulture)
                            }));
                        }
                        // The category test runs only after the coordinates are converted, so a
                        // placemark with an unlisted or empty category is parsed and then dropped.
                        if (!iconCategories.Contains(iconCategory) || iconCategory.IsNullOrEmpty()) continue;
                        if (item2.Points.Count > 0)
                        {
                            // Only the first converted point becomes the icon position, using the
                            // x and y of the Find_Meters result.
                            MapIconData mapIcon = new MapIconData
                            {
                                Name = item2.ParentPlacemarkName,
                                Category = iconCategory,
                                Coordinate = new Vector2(item2.Points[0].x, item2.Points[0].y)
                            };
                            mapIcons.Add(mapIcon);
                        }
                    }
                }
                // Saves even when the chosen file was not found, which persists the cleared icon
                // list.
                Save();
            });
            Tools.WarningMessage(STR.KMLMapDataImported);
        }, null, false, STR.ImportKMLMapData, STR.Import, Directory.GetCurrentDirectory());
    }
    #endregion
}
