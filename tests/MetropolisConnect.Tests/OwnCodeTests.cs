/*
 * Exercises the program's map import, date filter, marker colour and open-dialog helpers through
 * xUnit facts that build their own Unity objects and advance frames with Player. The constructor
 * gives each fact a fresh temporary data folder, resets Player to it and clears the static login,
 * editor and active-presentation state. Dispose deletes that folder afterwards. The import and
 * prompt facts first load scene 0 and wait for FileWizard, while the date and colour facts work
 * only on objects they create.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Start.StartScenes;

/// <summary>
/// The rules of the program's own helper classes that its jobs rest on: a map file import (XImporter with
/// NodeIdentifier and GZipTest), the LANVETIA date filter (DateInfo), a marker's colours (the colour helpers) and
/// the open-dialog count (RayBlocker).
/// </summary>
public class OwnCodeTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance of the class for each fact, so every fact gets a folder of its
    /// own.
    /// </summary>
    private readonly string dataFolder;

    public OwnCodeTests()
    {
        // The prefix is followed by a unique generated name, so facts never share a folder.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-owncode-").FullName;
        // These statics outlive a single fact and are reset here. A fact that needs an active
        // presentation must build its own PresentData.
        Player.Reset(dataFolder);
        PathOf.Initialize();
        FileWizard.IsLoggedIn = false;
        Static.IsEditor = false;
        Static.ActivePresent = null;
    }

    public void Dispose()
    {
        // The delete is recursive, so imported files and any folders made under the data folder go
        // with it.
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void GeoJsonAndKmzImportBecomeNamedMarkersInEveryScene()
    {
        LoadFirstScene();
        // The editor scene is registered under build index 2, the scene that must be active after
        // the import.
        Player.RegisterScene(STR.SceneEditor, 2, () => { });
        // The overlay is built hidden before the import starts.
        XProgressOverlay();
        var scene = new SceneData();
        var secondScene = new SceneData();
        // ForEachSceneInPresent should fill both scenes in the root group, which is why a second
        // scene is added.
        Static.ActivePresent = new PresentData();
        Static.ActivePresent.RootGroup.Scenes.Add(scene);
        Static.ActivePresent.RootGroup.Scenes.Add(secondScene);

        string geoJson = Path.Combine(dataFolder, "ilceler.geojson");
        // The polygon ring lists four positions, with the first repeated at the end, yet the
        // imported marker keeps three coordinates.
        File.WriteAllText(geoJson, "{\"type\":\"FeatureCollection\",\"features\":[{\"type\":\"Feature\",\"properties\":{\"name\":\"Kadikoy\"}," +
            "\"geometry\":{\"type\":\"Polygon\",\"coordinates\":[[[29.0,40.98],[29.05,40.98],[29.05,41.0],[29.0,40.98]]]}}]}");
        string kmz = Path.Combine(dataFolder, "duraklar.kmz");
        // The KMZ is a zip holding doc.kml with two placemarks, and the second point has only
        // longitude and latitude.
        using (ZipArchive zip = ZipFile.Open(kmz, ZipArchiveMode.Create))
        using (var writer = new StreamWriter(zip.CreateEntry("doc.kml").Open()))
        {
            writer.Write("<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document><Placemark><name>Moda</name>" +
                "<Point><coordinates>29.025,40.981,0</coordinates></Point></Placemark>" +
                "<Placemark><name>Fenerbahce</name><Point><coordinates>29.04,40.975</coordinates></Point></Placemark></Document></kml>");
        }
        // A file the JSON reader stops in, at the same place each time it is asked to read on.
        string broken = Path.Combine(dataFolder, "bozuk.geojson");
        File.WriteAllText(broken, "{\"type\":\"FeatureCollection\",\"features\":[1, }");

        // The import panel's settings (MapDataImporter.OnClickedImport): every geometry a marker, in every scene.
        var preset = new ImportPreset { TargetNode = TargetNode.ForEachSceneInPresent, Structure = Structure.GeometriesToMarkers, GeoFilter = GeoFilter.None, UseNames = true };
        bool completed = false, failed = false;
        // The callbacks are failure first, then completion. The broken file is last in the list,
        // and the import must still complete without calling failure.
        XImporter.Import(new List<string> { geoJson, kmz, broken }, preset, () => failed = true, () => completed = true);
        Assert.True(Player.RunUntil(() => completed || failed));

        Assert.False(failed);
        List<MapMarkerData> markers = scene.MapData.MapMarkers;
        // Markers come in file order, then in placemark order within the KMZ.
        Assert.Equal(new[] { "Kadikoy", "Moda", "Fenerbahce" }, markers.Select(it => it.Name));
        Assert.Equal(new[] { MarkerType.Polygon, MarkerType.Point, MarkerType.Point }, markers.Select(it => it.MarkerType));
        Assert.Equal(3, markers[0].Coordinates.Count);
        // Marker coordinates are stored in metres and converted back to longitude (x) and latitude
        // (y), compared to three decimals to allow for float rounding.
        Vector2 moda = XMath.MetersToCoordinates(markers[1].Coordinates.ToArray())[0];
        Assert.Equal(29.025f, moda.x, 3);
        Assert.Equal(40.981f, moda.y, 3);
        // A point written without its altitude keeps both its longitude and latitude.
        Vector2 fenerbahce = XMath.MetersToCoordinates(markers[2].Coordinates.ToArray())[0];
        Assert.Equal(29.04f, fenerbahce.x, 3);
        Assert.Equal(40.975f, fenerbahce.y, 3);
        // Each scene gets markers of its own: moving a point in one scene leaves the other's in place.
        Assert.Equal(markers.Select(it => it.Name), secondScene.MapData.MapMarkers.Select(it => it.Name));
        // This shifts only the first scene's point by (1, 1). The second scene's point must not
        // move, so the two scenes hold separate coordinate lists.
        markers[1].Coordinates[0] += Vector2.one;
        Assert.NotEqual(markers[1].Coordinates[0], secondScene.MapData.MapMarkers[1].Coordinates[0]);
        // No tempKml folder may be left under the maps path once the import has finished.
        Assert.False(Directory.Exists(PathOf.Maps + "tempKml"));
        // One more frame lets the scene load take effect before the active scene is read.
        Player.RunFrame();
        Assert.Equal(STR.SceneEditor, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void NodeIdentifierMatchesLocalNamesWhateverThePrefix()
    {
        // A GML feature as GetGMLMapData reads it: "member" or "featureMember", then exterior/posList or pos.
        XElement feature = XElement.Parse(
            "<gml:featureMember xmlns:gml='http://www.opengis.net/gml' xmlns:m='urn:m'><m:ilce><m:name>Kadikoy</m:name>" +
            "<gml:Polygon><gml:exterior><gml:LinearRing><gml:posList>40.98 29.0 40.98 29.05 41.0 29.05</gml:posList></gml:LinearRing></gml:exterior></gml:Polygon>" +
            "</m:ilce></gml:featureMember>");
        // NodeTags lists alternative local names. The element here is gml:featureMember and
        // matches "featureMember" without its prefix.
        var placemarkPath = new NodeIdentifier { NodeTags = new[] { "member", "featureMember" } };
        var geometryPath = new[] { new NodeIdentifier { NodeTags = new[] { "exterior" } }, new NodeIdentifier { NodeTags = new[] { "posList", "pos" } } };

        Assert.True(placemarkPath.IsFit(feature));
        // The test expects a tag written with its prefix to fail the identifier, even though
        // "member" is also in the list.
        Assert.False(new NodeIdentifier { NodeTags = new[] { "gml:featureMember", "member" } }.IsFit(feature));
        // The path passes over the LinearRing between exterior and posList and returns the raw
        // posList text. With the last argument true, the same path finds nothing in this feature.
        Assert.Equal(new[] { "40.98 29.0 40.98 29.05 41.0 29.05" }, XImporter.FindElementByPath(feature, geometryPath, false).Select(it => it.Value));
        Assert.Empty(XImporter.FindElementByPath(feature, geometryPath, true));
    }

    [Fact]
    public void DatePickedInPickerBecomesLanvetiaMinimumFilter()
    {
        Static.ActivePresent = new PresentData();
        TMP_Dropdown day = new GameObject("Day").AddComponent<TMP_Dropdown>();
        TMP_Dropdown month = new GameObject("Month").AddComponent<TMP_Dropdown>();
        TMP_Dropdown year = new GameObject("Year").AddComponent<TMP_Dropdown>();
        InspectDropdownDatePicker picker = new GameObject("DatePicker").AddComponent<InspectDropdownDatePicker>();
        // The picker keeps its dropdowns in serialized fields, so they are set by name.
        SetSerialized(picker, "DayDropdown", day);
        SetSerialized(picker, "MonthDropdown", month);
        SetSerialized(picker, "YearDropdown", year);
        DateInfo picked = default;
        // The callback stores each date the picker reports, so picked always holds the latest one.
        picker.ApplyData(new InspectDropdownDateData { DateInfo = default, OnValueChanged = info => picked = info });

        // Dropdown values are zero-based: 30 February 2024 is offered, but is no day (the save button stays off).
        year.value = 2024 - 1900;
        month.value = 1;
        day.value = 29;
        Assert.False(picked.IsCorrect());
        month.value = 2;
        day.value = 4;
        Assert.True(picked.IsCorrect());
        Assert.Equal("05.03.2024", picked.ToUIString());

        // The filter window's save (LANVETIAFilterWindowDrawer), then the data source's query (DataSource.UpdateDataSource).
        var start = new DateFilter { Name = "tarih" };
        Assert.True(start.SetMin(picked));
        // 1 March is earlier than the 5 March minimum, so the maximum is refused.
        Assert.False(start.SetMax(new DateInfo { Year = 2024, Month = 3, Day = 1 }));
        var source = new DataSource();
        // "bitis" has no bounds set and adds nothing to the query, which holds only the "tarih"
        // minimum in year-month-day form.
        source.ApplyFilters(new List<DateFilter> { start, new DateFilter { Name = "bitis" } }, new List<NumberFilter>(), new List<TextFilter>());
        IEnumerable<FilterBase> filters = source.ActiveDateFilters.Cast<FilterBase>().Concat(source.ActiveNumberFilters).Concat(source.ActiveTextFilters);
        Assert.Equal("tarih>='2024-03-05'", LanvetiaFilterBuilder.And(filters.ToList()));
    }

    [Fact]
    public void MarkerRegionKeepsAtLeastThirdAlphaAndPointPinIsOpaque()
    {
        // An alpha of 0.1 is below the lowest the region is drawn with.
        var data = new MapMarkerData { MarkerType = MarkerType.Polygon, Color = new Color(1f, 0f, 0f, 0.1f) };
        MapMarker marker = new GameObject("Marker").AddComponent<MapMarker>();
        marker.bolge_mesh = new GameObject("Region").AddComponent<MeshRenderer>();
        // rengi_guncelle sets the material's colour, so the region needs a material of its own.
        marker.bolge_mesh.material = new Material(Shader.Find("Standard"));
        marker.MapMarkerData = data;
        Nokta point = PointPrefabCopy();
        marker.AddPoint(point.Initialize(marker));

        marker.rengi_guncelle();
        // The region's alpha is raised from 0.1 to 0.3, while the pin is drawn fully opaque.
        Assert.Equal(new Color(1f, 0f, 0f, 0.3f), marker.bolge_mesh.material.color);
        Assert.Equal(new Color(1f, 0f, 0f, 1f), point.GetColor());
        // The shape sprite takes the data colour unchanged, alpha 0.1 included.
        Assert.Equal(data.Color, point.PointShape.PinShapeViewHandlerView.ShapeSpriteRenderer.color);

        data.Color = new Color(0f, 0f, 1f, 0.6f);
        data.IsVisible = false;
        marker.rengi_guncelle();
        // A hidden marker's region is drawn at alpha 0.1 although its colour's alpha is 0.6, while
        // the pin stays opaque.
        Assert.Equal(new Color(0f, 0f, 1f, 0.1f), marker.bolge_mesh.material.color);
        Assert.Equal(new Color(0f, 0f, 1f, 1f), point.GetColor());
    }

    [Fact]
    public void ConfirmPromptCountsAsOpenDialogUntilConfirmed()
    {
        LoadFirstScene();
        // The count is read after the scene loads, since the scene may already hold blockers of
        // its own.
        int before = RayBlocker.Count;
        bool confirmed = false;

        Tools.ConfirmPromptV1("Silinsin mi?", () => confirmed = true);
        OnayPenceresi prompt = UnityEngine.Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(before + 1, RayBlocker.Count);

        // Unity destroys objects at the end of a frame, so a frame must pass before the prompt is
        // gone.
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrame();
        Assert.True(confirmed);
        // Unity's overloaded equality makes a destroyed object compare equal to null.
        Assert.True(prompt == null);
        Assert.Equal(before, RayBlocker.Count);
    }

    private static void LoadFirstScene()
    {
        // Scenes are registered without the login controller. The wait ends once FileWizard exists
        // and is active and enabled.
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        Assert.True(Player.RunUntil(() => FileWizard.Instance != null && FileWizard.Instance.isActiveAndEnabled));
    }

    // The editor scene's progress overlay.
    private static void XProgressOverlay()
    {
        // The RectTransform gives the UI children a layout parent. The overlay root is hidden at
        // the end, as it is before any import.
        XProgress progress = new GameObject("XProgress", typeof(RectTransform)).AddComponent<XProgress>();
        progress.Root = Ui("Root", progress.transform);
        progress.Background = progress.Root.AddComponent<Image>();
        progress.MessageView = Ui("Message", progress.Root.transform).AddComponent<Text>();
        progress.InfoView = Ui("Info", progress.Root.transform).AddComponent<Text>();
        progress.ProgressView = Ui("Progress", progress.Root.transform).AddComponent<Image>();
        progress.CancelButton = Ui("Cancel", progress.Root.transform).AddComponent<Button>();
        progress.FullscreenObjects = new List<GameObject> { Ui("Logo", progress.Root.transform) };
        progress.Root.SetActive(false);
    }

    // A copy of the map point prefab: the pin visual, its collider, and the text, shape and image parts.
    private static Nokta PointPrefabCopy()
    {
        GameObject root = new GameObject("Nokta");
        // The root stays inactive while parts are added, so Unity calls the components' Awake and
        // OnEnable only at activation, after every reference is assigned.
        root.SetActive(false);
        Nokta point = root.AddComponent<Nokta>();
        point.SphereCollider = root.AddComponent<SphereCollider>();
        point.aktifGorsel = Ui("Pin", root.transform);
        point.aktifGorsel.AddComponent<SpriteRenderer>();
        point.secimGostergesi = Ui("Selection", root.transform);
        point.PointText = Ui("Text", root.transform).AddComponent<PointTextHandler>();
        // The text and image handlers keep their renderers in serialized fields, which are set by
        // name.
        SetSerialized(point.PointText, "Text", point.PointText.gameObject.AddComponent<TextMeshProUGUI>());
        point.PointImage = Ui("Image", root.transform).AddComponent<pointImageHandler>();
        SetSerialized(point.PointImage, "ImageRenderer", point.PointImage.gameObject.AddComponent<SpriteRenderer>());
        point.PointShape = Ui("Shape", root.transform).AddComponent<PointShapeHandler>();
        point.PointShape.PinShapeViewHandlerView = point.PointShape.gameObject.AddComponent<PinShapeViewHandlerView>();
        point.PointShape.PinShapeViewHandlerView.ShapeSpriteRenderer = Ui("ShapeSprite", point.PointShape.transform).AddComponent<SpriteRenderer>();
        root.SetActive(true);
        return point;
    }
}
