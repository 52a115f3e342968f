/*
 * Searches places for the map editor. Typed text goes to the OpenStreetMap Nominatim search
 * service, while input containing "@" is read as a Google Maps link and moves the camera straight
 * to its coordinates and zoom. Search results arrive as GeoJSON and are parsed into the
 * serializable Properties, Geometry, Feature and RootObject classes; up to eight become
 * LocationSearchResultView rows kept in the instantiated list. A row click frames its bounding
 * box. For administrative areas, an add button fetches the boundary as KML from Nominatim's
 * reverse endpoint, and ParseGeoKml turns each coordinate ring into a named map marker in the
 * active scene. The Shiny object is shown while a request runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine;
using TMPro;
using Altevel;
using System;
using UnityEngine.UI;
using Unity.Mathematics;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Globalization;

/// <summary>
/// Field names match the GeoJSON keys so that JsonUtility can fill them.
/// </summary>
[Serializable]
public class Properties
{
    public int place_id;
    public string osm_type;
    public int osm_id;
    public string display_name;
    public int place_rank;
    public string category;
    public string type;
    public double importance;
    public string icon;
}

[Serializable]
public class Geometry
{
    public string type;
    /// <summary>
    /// Coordinates are in GeoJSON order, longitude first, so index 1 is the latitude read by
    /// LoadKMLCoroutine.
    /// </summary>
    public List<double> coordinates;
}

[Serializable]
public class Feature
{
    public string type;
    public Properties properties;
    /// <summary>
    /// Read by the row click handler as west longitude, south latitude, east longitude, north
    /// latitude.
    /// </summary>
    public List<double> bbox;
    public Geometry geometry;
}

[Serializable]
public class RootObject
{
    public string type;
    public string licence;
    public List<Feature> features;
}
public class LocationSearcher : MonoBehaviour
{
    public TMP_InputField InputField;
    public Transform      SearchResultContent;
    public LocationSearchResultView SearchResultViewPrefab;
    public Coffee.UIExtensions.UIShiny Shiny;
    public TMP_Text NothingFoundPrefab;

    private void Start()
    {
        InputField.onSubmit.AddListener(OnInputField_Submit);
        InputField .onSelect.AddListener(OnInputField_Select);
    }

    void OnInputField_Select(string arg0)
    {
        ShowList();
    }

    void OnInputField_Submit(string arg0)
    {
        // Submitting searches only when the input has three or more characters.
        if (!string.IsNullOrEmpty(arg0) && arg0.Length > 2) 
        { 
          OnClickedGo();
        }
    }

    public void OnClickedGo()
    {
        Search(InputField.text);
        Shiny.gameObject.SetActive(true);
    }

    public void Search(string input)
    {
        ClearList();
        // Stopping coroutines drops any search or KML request still pending, so its late result
        // cannot add rows.
        StopAllCoroutines();

        
        var pattern = "@";
        // Any "@" in the input routes it to link parsing instead of a web search.
        if (input.Contains(pattern))
        {
             GetLocationGoogleMaps(input);
        }
        else
        {
            StartCoroutine(StartSearchCoroutine(input));
        }
        
        
    }

    public void GetLocationGoogleMaps(string GoogleUrl)
    {
        try
        {
            // Example: a link ending in "@41.01,28.97,12z" splits into "41.01", "28.97" and "12z",
            // giving latitude 41.01, longitude 28.97 and zoom 12. The zoom becomes a camera
            // altitude through the zoomToAltitude curve.
            string[] lat1 = GoogleUrl.Split('@')[1].Split(',');
            float lat = float.Parse(lat1[0], CultureInfo.InvariantCulture);
            float lon = float.Parse(lat1[1], CultureInfo.InvariantCulture);
            float zom = float.Parse(lat1[2].Split('z')[0], CultureInfo.InvariantCulture);
            Vector2 wanted = new Vector2(lat, lon);
            // The lat/lon vector is replaced by the metre position from GPSCalculator before the
            // camera moves.
            wanted = GPSCalculator.Find_Meters(new GPS_Coordinate() { longitude = Convert.ToDouble(lon), latitude = Convert.ToDouble(lat) });
            EditorCamera.Instance.MoveToTarget(wanted.x, wanted.y, MapStreamer.Instance.zoomToAltitude.Evaluate(zom), false);
        }
        catch (Exception e)
        {
            Tools.WarningMessage(STR.UrlError);
        }

    }

    public void ClearList()
    {
        // ClearList destroys the rows, while HideList and ShowList only toggle them, so selecting
        // the input field brings back the last results.
        foreach (var item in instantiated)
        {            
            Destroy(item);
        }

        instantiated.Clear();
    }
    public void HideList()
    {
        foreach (var item in instantiated)
        {
            item.gameObject.SetActive(false);
        }

    }
    public void ShowList()
    {
        foreach (var item in instantiated)
        {
            item.gameObject.SetActive(true);
        }

    }

    public TMP_Text CreateNothingFoundText()
    {
        // The message removes itself after 2 seconds and is not added to the instantiated list, so
        // ClearList does not touch it.
        var txt = Instantiate(NothingFoundPrefab, SearchResultContent, false);
        txt.gameObject.SetActive(true);
        Destroy(txt.gameObject, 2f);
        return txt;
    }

    public IEnumerator StartSearchCoroutine(string input)
    {
        // The input is escaped and put into the search template, which asks for GeoJSON; the
        // request gives up after 5 seconds.
        string url = string.Format(LocationTemplate, Uri.EscapeDataString(input));
        UnityWebRequest www = UnityWebRequest.Get(url);
        www.timeout = 5;
        yield return www.SendWebRequest();

        // On any request error, a temporary message row is shown. A timeout gets the fixed text;
        // other errors show the error string itself.
        if (!string.IsNullOrEmpty(www.error))
        {
            var prefab = CreateNothingFoundText();
            if(www.error.Equals("Request timeout"))
            {
                prefab.text = "Bir sonuç bulunamadı.";
            }
            else
            {
                prefab.text = www.error;
            }
            
            Shiny.gameObject.SetActive(false);
            www.Dispose();
            yield break;
        }

        while (!www.isDone)
        {
            yield return new WaitForEndOfFrame();
        }



        // JsonUtility fills only the fields declared in RootObject and its nested classes; other
        // keys in the response are ignored.
        var response = JsonUtility.FromJson<RootObject>(www.downloadHandler.text);



        Shiny.gameObject.SetActive(false);

        if (response != null)
        {
            
            // At most the first eight features become rows.
            foreach (var feature in response.features.Take(8))
            {
                Feature feat = feature;

                var view = Instantiate(SearchResultViewPrefab, SearchResultContent, false);
                view.Feature = feature;
                view.Searcher = this;

                view.Button.onClick.AddListener(
                    () =>
                    {
                        // Both bbox corners are converted to metre positions, the camera frames
                        // the box between them, and then the list hides.
                        var p1 = GPSCalculator.Find_Meters(new GPS_Coordinate() { longitude = view.Feature.bbox[0], latitude = view.Feature.bbox[1] });
                        var p2 = GPSCalculator.Find_Meters(new GPS_Coordinate() { longitude = view.Feature.bbox[2], latitude = view.Feature.bbox[3] });

                        EditorCamera.Instance.MoveToBoundPosition(new Vector2[] { p1, p2 });
                        HideList();
                    } );

                // Only administrative areas offer boundary import: the add button when a scene is
                // active, otherwise a hint that no scene is selected.
                if (view.Feature.properties.type.Equals("administrative"))
                {
                    if(SceneListView.ActiveScene != null)
                    {
                        view.AddKml.gameObject.SetActive(true);
                    }
                    else
                    {
                        view.SceneIsNotSelectedHelperText.gameObject.SetActive(true);
                    }                   
                }

                view.AddKml.onClick.AddListener(() =>
                   {
                       LoadKML(feat);
                   });
                

                // Names longer than 70 characters are cut to their first 70 followed by "...", and
                // this changes the stored feature as well.
                if (feature.properties.display_name.Length > 70) feature.properties.display_name = feature.properties.display_name.Substring(0, 70) + "...";

                view.Title.text = feature.properties.display_name;
                view.gameObject.SetActive(true);
                instantiated.Add(view.gameObject);
            }
            // An empty feature list shows the temporary message row.
            if(response.features.Count == 0)
            {
                CreateNothingFoundText();
            }
        }
        else
        {
            ClearList();
        }

        www.Dispose();
    }
    private List<GameObject> instantiated = new List<GameObject>();

    void LoadKML(Feature feature)
    {
        Debug.Log("Tıklandı");
        Shiny.gameObject.SetActive(true);
        StartCoroutine(LoadKMLCoroutine(feature));
    }

    public IEnumerator LoadKMLCoroutine(Feature feature)
    {    

        // The reverse request names the place by place_id, osm_id and the feature's point.
        // Coordinates are formatted with invariant culture so decimals use a dot, and the boundary
        // polygon is requested as KML inside XML output.
        var kmlUrl = "https://nominatim.openstreetmap.org/reverse?q=Turkey&polygon_kml=1&format=xml" +
            string.Format("&place_id={0}", feature.properties.place_id) +
            string.Format("&osm_id={0}", feature.properties.osm_id) +
            "&lat=" + feature.geometry.coordinates[1].ToString(CultureInfo.InvariantCulture).Replace(",", ".") +
            "&lon=" + feature.geometry.coordinates[0].ToString(CultureInfo.InvariantCulture).Replace(",", ".") +
            "&class=boundary&type=administrative&osm_type=R";

        UnityWebRequest wwwKml = UnityWebRequest.Get(kmlUrl);
        wwwKml.timeout = 9;
        yield return wwwKml.SendWebRequest();

        if (!string.IsNullOrEmpty(wwwKml.error))
        {
            // Failures show a warning and log the used address and the error; the spinner and info
            // box are still closed below.
            Tools.WarningMessage(STR.AnErrorOccuredWhileCreatingPolygonPleaseTryAgain);
            Debug.Log("Used URI: " + wwwKml.uri);
            Debug.Log("ERR: " + wwwKml.error);


        }
        else
        {
            while (!wwwKml.isDone)
            {
                yield return new WaitForEndOfFrame();
            }

            ParseGeoKml(wwwKml.downloadHandler.text, feature.properties.display_name);
        }

        wwwKml.Dispose();

        Shiny.gameObject.SetActive(false);
        CloseInfoBox();
    }
    public void CloseInfoBox()
    {
        var infoBox = GameObject.Find("InfoBox");
        if (infoBox.activeSelf)
        {
            infoBox.SetActive(false);
        }
    }
    public void ParseGeoKml(string kmlRaw, string name)
    {
        // Nothing is imported unless the active scene allows editing.
        if (!SceneListView.ActiveScene.TryToEdit) return;

        var mapMarkerList = new List<MapMarkerData>();

        XDocument document;
        using (var src = new StringReader(kmlRaw))
        {
            document = XDocument.Load(src);
        }

        var descendants = document.Descendants();
        // Only coordinates inside the first element named geokml are read; matching on local names
        // ignores XML namespaces.
        var geokml = descendants.FirstOrDefault(it => it.Name.LocalName == "geokml");
        if (geokml == null)
        {
            Tools.WarningMessage(STR.AnErrorOccuredWhileCreatingPolygonPleaseTryAgain);
            return;
        }
        var coords = geokml.Descendants().Where(it => it.Name.LocalName == "coordinates");

        foreach (var item in coords)
        {
            XGeometry geom = new XGeometry();
            geom.ParentPlacemarkName = name;
            // Each coordinates element is one ring of space-separated tuples. The comma count of
            // the first tuple sets the stride: 2 for lon,lat, or 3 when altitude is included.
            var pointSeparator = item.Value.Trim().Split(' ');
            var seperatorIndex = 2;
            if (pointSeparator.Length > 0)
            {
                var entryCount = pointSeparator[0].Split(comma, StringSplitOptions.RemoveEmptyEntries).Length;

                seperatorIndex = entryCount;
            }

            // Example: "29,41,0 30,42,0" flattens to six values with stride 3; j = 1 reads (29,
            // 41), j = 4 reads (30, 42), and j = 7 ends the loop. Each pair is read as longitude
            // then latitude, as in KML.
            var xValues = item.Value.Trim().Replace(" ", ",").Split(comma, StringSplitOptions.RemoveEmptyEntries);

            var j = 1;
            do
            {
                geom.Points.Add(GPSCalculator.Find_Meters(new GPS_Coordinate()
                {
                    longitude = Convert.ToDouble(xValues[j-1], CultureInfo.InvariantCulture),
                    latitude = Convert.ToDouble(xValues[j], CultureInfo.InvariantCulture)
                }));
                j += seperatorIndex;
            } while (j < xValues.Length);

            if (geom.Points.Count > 0)
            {
                // Each ring becomes its own marker named after the place and is given a white
                // outline.
                var list = EditorHaritaModulu.Instance.ImportNamedMarker(geom, false ,false);
                if (list != null) list.OutlineColor = Color.white;
                if (list != null) mapMarkerList.Add(list);
            }

        }

        // The refresh and camera framing run once, after all rings are imported.
        if (mapMarkerList.Count > 0)
        {
            EditorHaritaModulu.Instance.onRefresh();
            
            EditorCamera.Instance.MoveToMapMarkers(mapMarkerList, false);
        }
    }



    private static string LocationTemplate = "https://nominatim.openstreetmap.org/search?q={0}&format=geojson&point=1";
    private static readonly char[] comma = new char[] { ',' };
}
