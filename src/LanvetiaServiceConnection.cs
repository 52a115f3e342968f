/*
 * Requests features from a feature service, in KML by default, and turns the returned placemarks
 * into either preview map markers or SceneData entries. ShowPreview runs a coroutine on
 * Tools.Instance that fetches features inside the editor camera view and replaces the markers from
 * the previous preview. GetLanvetiaScenesCoroutine builds a text filter from content filters plus
 * a BBOX clause and fetches features. It then checks each placemark against the same filters and
 * maps the attribute adaptors to scene name, description, notes and marker name. Its results and
 * status go back to the caller through the DataHolder passed in.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;
using DataServer;
using UnityEngine;
using System.Linq;
using NaughtyAttributes;
using DG.Tweening;
using static DataServer.DataServerExtensions;

[System.Serializable]
public class LanvetiaServiceConnection
{
    /// <summary>
    /// Maps service attribute names to roles. The preview takes the first MarkerName match, while
    /// scene loading keeps the last adaptor for each role.
    /// </summary>
    public List<LanvetiaAttributeAdaptor> AttributeAdaptors = new List<LanvetiaAttributeAdaptor>();
    public string Url;
    public LanvetiaFeatureType FeatureType;
    public string OutputFormat = "KML";
    public DataSourceType Type;
    public List<DateFilter> DateFilters = new List<DateFilter>();
    public List<NumberFilter> NumberFilters = new List<NumberFilter>();
    public List<TextFilter> TextFilters = new List<TextFilter>();

    /// <summary>
    /// Blocks overlapping preview runs. It is reset on the failed, empty and completed paths of the
    /// preview coroutine.
    /// </summary>
    private bool isBusy = false;
    /// <summary>
    /// Markers from the last preview that returned placemarks. They are removed only when a later
    /// preview returns placemarks of its own.
    /// </summary>
    private List<MapMarkerData> previewingMarkers = new List<MapMarkerData>();
    
    public void ShowPreview()
    {
        // The class has no MonoBehaviour base, so Tools.Instance hosts the coroutine.
        Tools.Instance.StartCoroutine(ShowPreviewCoroutine());
    }

    public IEnumerator ShowPreviewCoroutine()
    {
        // A call made while a preview is still running returns at once and is not queued.
        if (isBusy)
        {
            yield break;
        }

        isBusy = true;

        // Corner 3 of the camera view polygon supplies the minimum and corner 1 the maximum.
        // Decimal commas from culture-dependent ToString are turned into points so that the
        // coordinates read as numbers.
        var bbox = XMath.MetersToCoordinates(XMath.Vectors3DToVectors(SingletonBase<EditorCamera>.Instance.GetViewPolygon3D().ToArray()));
        LanvetiaBoundingBox viewBBOX = new LanvetiaBoundingBox()
        {
            MinX = bbox[3].x.ToString().Replace(",", "."),
            MinY = bbox[3].y.ToString().Replace(",", "."),
            MaxX = bbox[1].x.ToString().Replace(",", "."),
            MaxY = bbox[1].y.ToString().Replace(",", ".")
        };

        // Only the view bounding box limits this request, and no text filter is sent.
        var getFeatureRequest = new XLanvetiaRequest_GetFeature(Url, FeatureType, OutputFormat, viewBBOX, null, 30);
        yield return getFeatureRequest.Process();

        // On failure the markers from the previous preview stay on the map.
        if (getFeatureRequest.Failed)
        {
            Debug.LogError("GetFeature Failed for Service: " + Url + "    FeatureType: " + FeatureType.Name);
            isBusy = false;
            yield break;
        }

        XDocument xmlDocumentResponse;
        using (StringReader stringReader = new StringReader(getFeatureRequest.Response.Content))
        {
            xmlDocumentResponse = XDocument.Load(stringReader);
        }

        // Null when no adaptor has the MarkerName role, in which case only the Name element is
        // used.
        LanvetiaAttributeAdaptor nameAdaptor = AttributeAdaptors.Find(it => it.MetropolisAttribute == MetropolisAttribute.MarkerName);

        // Matching by LocalName ignores XML namespaces, which lets both KML Placemark and GML
        // featureMember elements through.
        IEnumerable<XElement> placemarks = xmlDocumentResponse.Descendants().Where(it => it.Name.LocalName.Equals("Placemark") || it.Name.LocalName.Equals("featureMember"));
        // An empty response keeps the current preview visible, because old markers are cleared
        // only once new placemarks have arrived.
        if (placemarks.Count() > 0)
        {
            previewingMarkers.ForEach(it => it.Remove());
            previewingMarkers.Clear();
            foreach (XElement placemark in placemarks)
            {
                string markerName = string.Empty;
                if (nameAdaptor != null)
                { 
                    var schemaData = placemark.Descendants().FirstOrDefault(it => it.Name.LocalName.Equals("SchemaData"));
                    if (schemaData != null)
                    {
                        // Every SchemaData descendant must carry a name attribute. The first one
                        // whose name equals the adaptor's attribute name supplies the marker name.
                        var simpleData = schemaData .Descendants().FirstOrDefault(it => it.Attribute("name").Value.Equals(nameAdaptor.LanvetiaAttributeName));
                        if (simpleData != null)
                        {
                            markerName = simpleData.Value;
                        }
                    }
                }
                // Falls back to the first descendant named exactly "Name" when no adaptor is set
                // or the adaptor found no text.
                if (!markerName.HasValue())
                {
                    var name = placemark.Descendants().FirstOrDefault(it => it.Name.LocalName == "Name");
                    if (name != null)
                    {
                        markerName = name.Value;
                    }
                }

                // Preview markers are drawn without any polygon filter.
                previewingMarkers.AddRange(ShowLanvetiaPlacemark(placemark, markerName));
            }
        }
        else
        {
            isBusy = false;
            yield break;
        }
        isBusy = false;
    }

    /// <summary>
    /// Returns false at the first filter whose attribute is absent from the schema data or whose
    /// value the filter rejects, and an empty filter list passes. Attribute lookup compares each
    /// name attribute to filter.Name exactly.
    /// </summary>
    bool CanPassFilters(IEnumerable<XElement> schemaDescendants, IEnumerable<FilterBase> filters)
    {
        foreach(var filter in filters)
        {
            var schemaData = schemaDescendants.FirstOrDefault(it => it.Attribute("name").Value == filter.Name);
            if (schemaData != null)
            {
                if (!filter.CanValuePassFilter(schemaData.Value))
                {
                    Debug.LogError("LANVETIA Sunucudan bu değer gelmemeliydi: " + filter.Name + ": " + schemaData.Value);
                    return false;
                }
            }
            else//BBOX FİLTERIYLA GELEN DE BURAYA BÖYLE GELİYOR
            {
                Debug.LogWarning("LANVETIA Sunucuda bu değer yok: " + filter.Name);
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Builds one XGeometry for each coordinates element and has the map module draw it as a named
    /// marker, returning every marker drawn. When outerBoundaryIs elements exist, only coordinates
    /// beneath them are used, so coordinates elsewhere in that placemark are ignored.
    /// </summary>
    public List<MapMarkerData> ShowLanvetiaPlacemark(XElement placemark, string name, List<Vector2> filtererPolygon = null)
    {
        char[] seperators = { ',', ' ', '\n', '\r', '\t' };
        List<MapMarkerData> markers = new List<MapMarkerData>();

        var descendants = placemark.Descendants();
        bool isMultiGeometry = descendants.Any((it) => it.Name.LocalName.Equals("outerBoundaryIs"));

        List<XElement> geometriesOfPoints = new List<XElement>();
        if (isMultiGeometry)
        {
            foreach (XElement outer in descendants.Where(it => it.Name.LocalName.Equals("outerBoundaryIs")))
            {
                geometriesOfPoints.AddRange(outer.Descendants().Where(it => it.Name.LocalName.Equals("coordinates")));
            }
        }
        else
        {
            geometriesOfPoints.AddRange(descendants.Where(it => it.Name.LocalName.Equals("coordinates")));
        }
        
        if (geometriesOfPoints.Count > 0)
        {
            foreach (XElement geometry in geometriesOfPoints)
            {
                XGeometry constructedGeometry = new XGeometry();
                constructedGeometry.ParentPlacemarkName = name;
                
                // Tuples are separated by whitespace.
                string[] coordinateLine = geometry.Value.Trim().Split(new char[] { ' ', '\n', '\r', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                
                // The number of values per tuple comes from the first tuple, so "29.1,41.0" gives
                // 2 and "29.1,41.0,0" gives 3. The default of 2 applies when the text is empty.
                int count = 2;
                if(coordinateLine.Length > 0)
                {
                    count = coordinateLine[0].Split(seperators, StringSplitOptions.RemoveEmptyEntries).Length;
                }

                // All values are flattened into one list and stepped through by count. With count
                // 3 and "29.1,41.0,0 29.2,41.1,0" the list has six entries, so i visits 1 and 4
                // and reads (29.1, 41.0) and (29.2, 41.1), skipping altitude. InvariantCulture
                // below expects a point as the decimal separator.
                string[] splittedPoint = geometry.Value.Trim().Replace(" ", ",").Split(seperators, StringSplitOptions.RemoveEmptyEntries);
                if (splittedPoint.Length > 0)
                {
                    for (int i = 1; i < splittedPoint.Length; i += count)
                    {
                        constructedGeometry.Points.Add(Altevel.GPSCalculator.Find_Meters(new Altevel.GPS_Coordinate()
                                                    {
                                                        //GeoServerdan KML lerden gelen enlem boylam olduğundan ötürü 'longitude' <- 'latiude'
                                                        longitude = Convert.ToDouble(splittedPoint[i - 1], CultureInfo.InvariantCulture), latitude = Convert.ToDouble(splittedPoint[i], CultureInfo.InvariantCulture)
                                                    }));
                    }

                    // When a polygon is given, a geometry is drawn only if IsGeomInPolygon accepts
                    // it; otherwise every parsed geometry is drawn.
                    if (filtererPolygon != null)
                    {
                        if (XTools.IsGeomInPolygon(filtererPolygon, constructedGeometry))
                        {
                            markers.Add(SingletonBase<EditorHaritaModulu>.Instance.ShowNamedMarker(constructedGeometry));
                        }
                    }
                    else
                    {
                        markers.Add(SingletonBase<EditorHaritaModulu>.Instance.ShowNamedMarker(constructedGeometry));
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

        return markers;
    }

    private Dictionary<int, SceneData> referralScenes = new Dictionary<int, SceneData>();

    /// <summary>
    /// Fills dataHolder.Data with one SceneData per placemark that passes the content filters and
    /// yields geometry. Status is set to COMPLETED before any work and later changes only to
    /// FAILED, so callers must wait on the coroutine itself rather than on Status.
    /// </summary>
    public IEnumerator GetLanvetiaScenesCoroutine(DataHolder<List<SceneData>> dataHolder, List<Vector2> filtererPolygon, IEnumerable<FilterBase> contentDataFilters = null)
    {
        dataHolder.Data = new List<SceneData>();
        dataHolder.Status = OperationStatus.COMPLETED;

        if (contentDataFilters == null)
            contentDataFilters = new List<FilterBase>();

        // The polygon's bounding box goes either into the request's bbox parameter or into a BBOX
        // filter clause, never into both.
        LanvetiaBoundingBox filterBBOX = XTools.ConvertPolygonToBBOX(filtererPolygon);

        bool isThereAnyFilter = false;

        string filterText = LanvetiaFilterBuilder.And(contentDataFilters.ToList());
        string resultFilter = string.Empty;
        bool polygonFilterAdded = false;

        string polygonFilter = string.Empty;
        if (filterText.HasValue())
        {
            isThereAnyFilter = true;

            Debug.Log("GEOMETRY: " + FeatureType.GeometryPropertyType);
            if (FeatureType.GeometryPropertyType.HasValue())
            {
                polygonFilterAdded = true;
                polygonFilter = string.Format("BBOX({0}, {1}, {2}, {3}, {4}, 'EPSG:4326')",
                    FeatureType.GeometryPropertyType,
                    filterBBOX.MinX,
                    filterBBOX.MinY,
                    filterBBOX.MaxX,
                    filterBBOX.MaxY);
            }

            // With a geometry property, the content filters are bracketed and AND-ed with the BBOX
            // clause, giving for example "[pop>5] AND BBOX(geom, 28.9, 40.9, 29.1, 41.1,
            // 'EPSG:4326')". Without one, the filter text is sent alone and the server gets no
            // spatial limit.
            if (isThereAnyFilter && polygonFilterAdded)
            {
                filterText = LanvetiaFilterBuilder.Group(filterText);
                resultFilter = filterText + " AND " + polygonFilter;
            }
            else if (isThereAnyFilter)
            {
                resultFilter = filterText;
            }
            else if (polygonFilterAdded)
            {
                resultFilter = polygonFilter;
            }
        }

        // Any text filter replaces the bbox parameter. With no content filters, resultFilter stays
        // empty and only the polygon's bounding box is sent.
        var getFeatureRequest = new XLanvetiaRequest_GetFeature(Url, FeatureType, OutputFormat, isThereAnyFilter ? null : filterBBOX, resultFilter, 0);
        yield return getFeatureRequest.Process();

        if (getFeatureRequest.Failed)
        {
            Debug.LogError("GetFeature Failed for Service: " + Url + "    FeatureType: " + FeatureType.Name);
            // Data keeps the empty list created at the start.
            dataHolder.Status = OperationStatus.FAILED;
            yield break;
        }

        XDocument xmlDocumentResponse;
        using (StringReader stringReader = new StringReader(getFeatureRequest.Response.Content))
        {
            xmlDocumentResponse = XDocument.Load(stringReader);
        }

        IEnumerable<XElement> placemarks = xmlDocumentResponse.Descendants().Where(it => it.Name.LocalName == "Placemark" || it.Name.LocalName == "featureMember");
        // An empty response leaves Data empty with Status still COMPLETED and only logs a warning.
        if (placemarks.Count() > 0)
        {
            LanvetiaAttributeAdaptor sceneMarkerNameAdaptor = null;
            LanvetiaAttributeAdaptor sceneNameAdaptor = null;
            LanvetiaAttributeAdaptor sceneDescriptionAdaptor = null;
            LanvetiaAttributeAdaptor sceneNoteAdaptor = null;

            // Later adaptors overwrite earlier ones for the same role. The three roles with empty
            // cases do not feed any scene field.
            foreach (var adaptor in AttributeAdaptors)
            {
                switch (adaptor.MetropolisAttribute)
                {
                    case MetropolisAttribute.SceneName:
                        sceneNameAdaptor = adaptor;
                        break;
                    case MetropolisAttribute.SceneDescription:
                        sceneDescriptionAdaptor = adaptor;
                        break;
                    case MetropolisAttribute.MarkerName:
                        sceneMarkerNameAdaptor = adaptor;
                        break;
                    case MetropolisAttribute.SceneNote:
                        sceneNoteAdaptor = adaptor;
                        break;
                    case MetropolisAttribute.ShowMapSelectionPanel:
                        break;
                    case MetropolisAttribute.QueryTarget:
                        break;
                    case MetropolisAttribute.ImageQuery:
                        break;
                }
            }

            foreach (XElement placemark in placemarks)
            {
                var schemaData = placemark.Descendants().FirstOrDefault(it => it.Name.LocalName.Equals("SchemaData"));
                List<XElement> schemaDateDescendants = new List<XElement>();

                if (schemaData != null)
                {
                    schemaDateDescendants = schemaData.Descendants().ToList();
                }

                // Placemarks are checked locally against the filters that were sent to the server,
                // and one missing attribute or rejected value drops the placemark. A placemark
                // without SchemaData passes only when there are no content filters.
                if (CanPassFilters(schemaDateDescendants, contentDataFilters))
                {
                    string markerName = string.Empty;
                    if (sceneMarkerNameAdaptor != null)
                    {
                        XElement xElement = schemaDateDescendants.FirstOrDefault(it => it.Attribute("name").Value.Equals(sceneMarkerNameAdaptor.LanvetiaAttributeName));

                        if (xElement != null)
                        {
                            markerName = xElement.Value.ReplaceUnsupportedCharacters();
                        }
                    }

                    if (!markerName.HasValue())
                    {
                        XElement nameElement = placemark.Descendants().FirstOrDefault(it => it.Name.LocalName == "Name");
                        if (nameElement != null)
                        {
                            markerName = nameElement.Value.ReplaceUnsupportedCharacters();
                        }
                    }

                    // The polygon is passed on here, and a placemark that yields no geometries is
                    // skipped without creating a scene.
                    List<XGeometry> geometries = XTools.GenerateNamedMarkersForPlacemark(placemark, markerName, filtererPolygon);
                    if (geometries.Count == 0)
                    {
                        continue;
                    }

                    string sceneName = string.Empty;
                    if (sceneNameAdaptor != null)
                    {
                        XElement xElement = schemaDateDescendants.FirstOrDefault(it => it.Attribute("name").Value.Equals(sceneNameAdaptor.LanvetiaAttributeName));
                        if (xElement != null)
                        {
                            sceneName = xElement.Value.ReplaceUnsupportedCharacters();
                        }
                    }
                    else
                    {
                        // Without a scene-name adaptor, only MapMarkers sources reuse the marker
                        // name, and other types leave the scene name empty.
                        if (
                            Type == DataSourceType.MapMarkers
                            && markerName.HasValue()
                            )
                        {
                            sceneName = markerName;
                        }
                    }

                    string sceneDescription = string.Empty;
                    if (sceneDescriptionAdaptor != null)
                    {
                        XElement xElement = schemaDateDescendants.FirstOrDefault(it => it.Attribute("name").Value.Equals(sceneDescriptionAdaptor.LanvetiaAttributeName));
                        if (xElement != null)
                        {
                            sceneDescription = xElement.Value.ReplaceUnsupportedCharacters();
                        }
                    }

                    string sceneNote = string.Empty;
                    if (sceneNoteAdaptor != null)
                    {
                        XElement xElement = schemaDateDescendants.FirstOrDefault(it => it.Attribute("name").Value.Equals(sceneNoteAdaptor.LanvetiaAttributeName));
                        if (xElement != null)
                        {
                            sceneNote = xElement.Value.ReplaceUnsupportedCharacters();
                        }
                    }


                    #region Sahneyi Oluştur
                    // Names longer than 40 characters are cut to 36 characters plus "...", exactly
                    // 40 in all. For example, a 50-character name keeps its first 36 characters.
                    SceneData sceneData = new SceneData();
                    List<MapMarkerData> markerDataList = geometries.ConvertAll<MapMarkerData>(it => it.ToMapMarker());

                    // Each scene is attributed to the user from the current license login.
                    sceneData.UserId = MetropolisConnectCommunicationTest.Assets.Scripts.Entities.ApplicationContainer.LicenseLoginData.user_id;
                    sceneData.ExtraData.IsDataBinded = true;
                    sceneData.MapData.MapMarkers = markerDataList;

                    //20 karakterle Name çok kısalıyordu onu 40 a çıkardık.
                    if (sceneName.Length <= 40)
                        sceneData.Name = sceneName;
                    else
                        sceneData.Name = sceneName.Substring(0, 36) + "...";

                    // Descriptions of up to 200 characters become the scene description. Longer
                    // ones go into a text media box and leave Description unset, and texts over
                    // 3000 characters are cut to 2996 plus "...", which makes 2999 characters.
                    if (sceneDescription.Length <= 200)
                        sceneData.Description = sceneDescription;
                    else if (sceneDescription.Length <= 3000)
                    {
                        sceneData.Medias.Add(EditorGaleriModulu.GetNewTextMediaBoxData(sceneDescription, CONST.Color_TransparentBlack_35, CONST.Color_ConnectBlue));
                    }
                    else
                    {
                        sceneData.Medias.Add(EditorGaleriModulu.GetNewTextMediaBoxData(sceneDescription.Substring(0, 2996) + "...", CONST.Color_TransparentBlack_35, CONST.Color_ConnectBlue));
                    }

                    // Notes have the same 3000-character limit and are cut to 2996 characters plus
                    // "...".
                    if (sceneNote.Length <= 3000)
                        sceneData.Notes = sceneNote;
                    else
                        sceneData.Notes = sceneNote.Substring(0, 2996) + "...";

                    #endregion Sahneyi Oluştur
                    // Scenes are appended in the order the placemarks appear in the response.
                    dataHolder.Data.Add(sceneData);

                }
            }
        }
        else
        {
            Debug.LogWarning("No LANVETIA placemarks found");
            yield break;
        }
    }
}
