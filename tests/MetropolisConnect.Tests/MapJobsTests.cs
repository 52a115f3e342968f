/*
 * Drives the map editor end to end through simulated input: each test builds an Editor scene in
 * code, loads a presentation holding one owned scene, then clicks, types and presses keys through
 * Player and checks scene data, static selections and objects in the hierarchy. LoadMapEditor
 * registers BuildEditorScene as the scene's builder, loads it and refreshes the map module so the
 * markers passed in get their views. The input helpers turn map coordinates into screen positions
 * through the camera rig. The constructor resets Player and the program's statics for every test,
 * and tests needing a server start a local ServerApp on a free port.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Altevel;
using Altevel.MetropolisConnect.GroupPin;
using Altevel.MetropolisConnect.Popup;
using Altevel.MetropolisConnect.ScriptableData;
using Altevel.MetropolisConnect.Toolbox;
using Altevel.MetropolisConnect.Toolbox.View;
using DataServer;
using Lean.Gui;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Servers;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Start.StartScenes;

/// <summary>
/// The map jobs of the Editor scene: pins, lines and polygons drawn with the mouse on the map, the marker
/// selection and clipboard keys, colours, fixed pins, the camera, the Google Maps link, location search, the
/// reference picture and the importers that distribute KML points and read damage-detection forms. The editor
/// scene is built in code with the map objects each job touches: the map plane, the camera rig looking down on it,
/// the marker and point prefabs and the toolbox.
/// </summary>
public class MapJobsTests : IDisposable
{
    /// <summary>
    /// Owner id of every presentation and scene built here, the same id the constructor's login
    /// carries; UserId + 1 is used for a scene owned by someone else, where renaming is refused.
    /// </summary>
    private const int UserId = 7;
    /// <summary>
    /// Per-test temporary folder given to Player.Reset; the pictures, KML and form files the tests
    /// write, and the downloaded photo tree, all live under it.
    /// </summary>
    private readonly string dataFolder;

    /// <summary>
    /// xUnit makes a new instance for each test, so every test starts from a new folder, cleared
    /// statics and scene 0 run for two frames.
    /// </summary>
    public MapJobsTests()
    {
        // CreateTempSubdirectory makes a new folder with a unique name after the prefix, so
        // repeated runs never share files.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-map-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset; they survive Player.Reset, so the previous
        // test's selections, copies, markers, active group and marker size are set back here.
        PathOf.Initialize();
        Static.ActivePresent = null;
        SceneListView.ActiveScene = null;
        Static.ActiveMapMarkerSelections.Clear();
        Static.ActivePathPointSelections.Clear();
        Static.ActivePOISelections.Clear();
        Static.CopiedMapMarkers = new List<MapMarkerData>();
        OtomatikBoyut.hepsi.Clear();
        EditorHaritaModulu.ActivePOIs.Clear();
        EditorHaritaModulu.BlockSelection = false;
        EditorCamera.LockCam = false;
        XCache.FromPreviewReturn = Vector3.zero;
        GroupListView.activeGroup = null;
        // 4.75 is the marker size the Ctrl + wheel test starts from: one wheel step stores 4.75 ×
        // 1.1 = 5.225.
        OtomatikBoyut.UserMarkerScaleRatio = 4.75f;
        InspectWindow.TotalWindowCount = 0;
        RayBlocker.Count = 0;
        // Behind the licence check: what a login of user 7 leaves.
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = UserId, session_token = "s", TeamID = -1 };
        FileWizard.IsLoggedIn = false;
        StartScenes.RegisterScenes(withLoginController: false);
        // Scene 0 is loaded first so each test begins from the start scene before LoadMapEditor or
        // the test switches to the Editor scene.
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        // The true argument also removes nested content, such as the photo tree and the PNG files
        // some tests write.
        Directory.Delete(dataFolder, true);
    }

    /// <summary>
    /// Choosing the pin tool and right-clicking map point (120, -80) must add one point marker
    /// there in the bucket's colour (0.03, 0.52, 0.98, 0.5), select it alone, give it a marker box
    /// and the pin visual, and mark the presentation changed.
    /// </summary>
    [Fact]
    public void RightClickWithPinToolPlacesPinInBucketColourAtTheClickedMapPoint()
    {
        MapEditor map = LoadMapEditor();
        SceneData scene = map.Scene;

        Player.Click(ToolToggle(STR.PinTool));
        // One frame runs between choosing the tool and the map click.
        Player.RunFrame();
        RightClickAt(map, 120f, -80f);

        MapMarkerData pin = Assert.Single(scene.MapData.MapMarkers);
        Assert.Equal(MarkerType.Point, pin.MarkerType);
        // Precision 1 compares to one decimal place, which allows for the error of turning a
        // screen position back into map coordinates.
        Assert.Equal(120f, pin.Coordinates[0].x, 1);
        Assert.Equal(-80f, pin.Coordinates[0].y, 1);
        Assert.Equal(new Color(0.03f, 0.52f, 0.98f, 0.5f), pin.Color);
        Assert.Equal(new[] { pin }, Static.ActiveMapMarkerSelections);
        Assert.NotNull(pin.MapMarkerBox);
        // The point's active visual is replaced from EmptyVisual by an instance of the PinVisual
        // prefab, hence the (Clone) suffix.
        Assert.Equal("PinVisual(Clone)", pin.MapMarker.Points[0].aktifGorsel.name);
        Assert.True(Static.ActivePresent.IsChanged);
    }

    /// <summary>
    /// Covers the line tool's three results in one scene: a closed polygon, an open path, and a
    /// stop snapped onto that path once it is selected.
    /// </summary>
    [Fact]
    public void LineToolDrawsPolygonAndPathThenAStopOnTheSelectedPath()
    {
        MapEditor map = LoadMapEditor();
        List<MapMarkerData> markers = map.Scene.MapData.MapMarkers;
        Player.Click(ToolToggle(STR.LineTool));

        // Right click starts, left clicks add corners, a click on the first point closes the polygon.
        RightClickAt(map, 0f, 0f);
        LeftClickAt(map, 300f, 0f);
        LeftClickAt(map, 300f, 300f);
        // After two corners nothing is stored yet: a marker is only added when the shape is closed
        // or ended.
        Assert.Empty(markers);
        LeftClickAt(map, 0f, 0f);
        // The closing click on (0, 0) adds no fourth corner, so the polygon keeps three points.
        MapMarkerData polygon = Assert.Single(markers);
        Assert.Equal(MarkerType.Polygon, polygon.MarkerType);
        AssertCoordinates(new[] { (0f, 0f), (300f, 0f), (300f, 300f) }, polygon.Coordinates);

        // A click on the last point ends a path.
        RightClickAt(map, 0f, 500f);
        LeftClickAt(map, 400f, 500f);
        // Clicking (400, 500) again hits the point just placed, which ends the path with two
        // points.
        LeftClickAt(map, 400f, 500f);
        MapMarkerData path = markers[1];
        Assert.Equal(MarkerType.Path, path.MarkerType);
        AssertCoordinates(new[] { (0f, 500f), (400f, 500f) }, path.Coordinates);

        // Selected, the path takes a stop where the cursor snaps onto it.
        LeftClickAt(map, 0f, 500f);
        Assert.Equal(new[] { path }, Static.ActiveMapMarkerSelections);
        // (200, 510) lies 10 units from the segment (0, 500)–(400, 500), close enough for the
        // cursor to show on the path.
        MoveMouseTo(map, 200f, 510f);
        Assert.True(map.Module.imlec.gameObject.activeSelf);
        // Hidden off the path and shown again, the cursor still follows the marker size (Ctrl + wheel).
        MoveMouseTo(map, 200f, 2000f);
        Assert.False(map.Module.imlec.gameObject.activeSelf);
        MoveMouseTo(map, 200f, 510f);
        Player.SetKey(KeyCode.LeftControl, true);
        Player.ScrollMouse(new Vector2(0f, 1f));
        Player.RunFrame();
        Player.SetKey(KeyCode.LeftControl, false);
        Player.RunFrames(2);
        // The cursor's local scale must equal the current marker scale ratio after the wheel step,
        // to three decimals.
        Assert.Equal(OtomatikBoyut.MarkerScaleRatio, map.Module.imlec.transform.localScale.x, 3);
        // The stop takes the snapped position, so the click at (200, 510) yields a stop at (200,
        // 500), checked to whole units.
        RightClickAt(map, 200f, 510f);
        PathPointData stop = Assert.Single(path.PathPoints);
        Assert.Equal(200f, stop.Coordinate.x, 0);
        Assert.Equal(500f, stop.Coordinate.y, 0);
        // Adding a stop adds no marker.
        Assert.Equal(2, markers.Count);
    }

    /// <summary>
    /// Both lassos are triangles closed on their first corner with a modifier held; Shift adds the
    /// markers inside to the selection and Alt takes them out.
    /// </summary>
    [Fact]
    public void LassoClosedWithShiftSelectsTheMarkersInside_WithAltDeselectsThem()
    {
        MapEditor map = LoadMapEditor(Pin("Bir", 100f, 100f), Pin("Iki", 200f, 100f), Pin("Uc", 500f, 500f));
        List<MapMarkerData> markers = map.Scene.MapData.MapMarkers;
        Player.Click(ToolToggle(STR.LineTool));

        // At y = 100 this triangle spans x from 81.25 to 268.75, so Bir (100, 100) and Iki (200,
        // 100) lie inside and Uc (500, 500) does not.
        Lasso(map, KeyCode.LeftShift, (50f, 50f), (300f, 50f), (175f, 250f));
        Assert.Equal(new[] { markers[0], markers[1] }, Static.ActiveMapMarkerSelections);
        // At y = 100 this triangle spans x from 188 to 212, so it holds only Iki, which Alt
        // removes from the selection.
        Lasso(map, KeyCode.LeftAlt, (180f, 80f), (220f, 80f), (200f, 130f));
        Assert.Equal(new[] { markers[0] }, Static.ActiveMapMarkerSelections);
        // The lassos leave no marker behind.
        Assert.Equal(3, markers.Count);
        // Counts the MapMarker components as well, so no view was built for a lasso either.
        Assert.Equal(3, Object.FindObjectsOfType<MapMarker>().Length);
    }

    // A triangle drawn with the line tool, closed on its first point while the key is held.
    private static void Lasso(MapEditor map, KeyCode key, params (float x, float z)[] corners)
    {
        RightClickAt(map, corners[0].x, corners[0].z);
        LeftClickAt(map, corners[1].x, corners[1].z);
        LeftClickAt(map, corners[2].x, corners[2].z);
        // The key is held only around the closing click; the frame after release lets the key-up
        // take effect before the next step.
        Player.SetKey(key, true);
        LeftClickAt(map, corners[0].x, corners[0].z);
        Player.SetKey(key, false);
        Player.RunFrame();
    }

    /// <summary>
    /// Runs the clipboard and selection keys in sequence on two pins; each step starts from the
    /// state the previous one left.
    /// </summary>
    [Fact]
    public void KeysSelectCopyDeletePasteDuplicateRenameAndCutMarkers()
    {
        MapEditor map = LoadMapEditor(Pin("Bir", 100f, 100f), Pin("Iki", 200f, 100f));
        List<MapMarkerData> markers = map.Scene.MapData.MapMarkers;
        List<MapMarkerData> selection = Static.ActiveMapMarkerSelections;
        MapMarkerData bir = markers[0], iki = markers[1];

        // Copying with nothing selected is refused with a warning.
        CtrlKey(KeyCode.C);
        Assert.Equal(STR.NoAnyMarkersSelected, CloseWarning());

        // Ctrl+A selects every marker, in scene order.
        CtrlKey(KeyCode.A);
        Assert.Equal(new[] { bir, iki }, selection);
        CtrlKey(KeyCode.C);
        Assert.Equal(new[] { "Bir", "Iki" }, Static.CopiedMapMarkers.Select(it => it.Name));
        // Escape empties the selection while the copied markers stay on the clipboard.
        Key(KeyCode.Escape);
        Assert.Empty(selection);

        // A click on a pin selects it alone; Delete removes it.
        LeftClickAt(map, 200f, 100f);
        Assert.Equal(new[] { iki }, selection);
        Key(KeyCode.Delete);
        Assert.Equal(new[] { bir }, markers);
        // The == null check uses Unity's overloaded equality, which is true once the marker's view
        // object is destroyed.
        Assert.True(iki.MapMarker == null);

        // Paste adds only the copies the scene does not hold yet.
        CtrlKey(KeyCode.V);
        Player.RunFrames(40);
        Assert.Equal(new[] { "Bir", "Iki" }, markers.Select(it => it.Name));
        // The pasted Iki is a separate object from the clipboard entry.
        Assert.NotSame(Static.CopiedMapMarkers[1], markers[1]);

        // Duplicate, rename (F2) and cut the single selected pin.
        LeftClickAt(map, 100f, 100f);
        CtrlKey(KeyCode.D);
        Assert.Equal(3, markers.Count);
        MapMarkerData copy = markers[2];
        Assert.Equal(new[] { copy }, selection);
        Assert.Equal(bir.Coordinates, copy.Coordinates);
        Key(KeyCode.F2);
        // F2 opens a ShortTextPrompt; typing into its field and confirming renames the selected
        // marker.
        ShortTextPrompt prompt = Object.FindObjectOfType<ShortTextPrompt>();
        Player.TypeInto(prompt.metinText.gameObject, "Kopru");
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrames(2);
        Assert.Equal("Kopru", copy.Name);
        // Ctrl+X on the selected duplicate removes it from the scene and replaces the clipboard,
        // which then holds only Kopru.
        CtrlKey(KeyCode.X);
        Assert.Equal(new[] { "Bir", "Iki" }, markers.Select(it => it.Name));
        Assert.Equal(new[] { "Kopru" }, Static.CopiedMapMarkers.Select(it => it.Name));

        // In another user's scene the rename is refused, and the map keys still answer.
        map.Scene.UserId = UserId + 1;
        // The duplicate at (100, 100) was cut, so this click picks Bir.
        LeftClickAt(map, 100f, 100f);
        Key(KeyCode.F2);
        prompt = Object.FindObjectOfType<ShortTextPrompt>();
        Player.TypeInto(prompt.metinText.gameObject, "Baska");
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrames(2);
        // The prompt still opens and takes the text, but Bir keeps its name because the scene
        // belongs to user 8.
        Assert.Equal("Bir", bir.Name);
        Key(KeyCode.Escape);
        Assert.Empty(selection);
    }

    /// <summary>
    /// Ctrl + wheel up scales markers by 10% and stores the new ratio; the colour bucket then
    /// follows the selected pin, and its picker repaints it.
    /// </summary>
    [Fact]
    public void CtrlWheelGrowsMarkersAndColourBucketRecoloursTheSelectedPin()
    {
        MapEditor map = LoadMapEditor(Pin("Bir", 0f, 0f));
        MapMarkerData pin = map.Scene.MapData.MapMarkers[0];
        Transform point = pin.MapMarker.Points[0].transform;
        float scale = point.localScale.x;

        // Ctrl + wheel up: markers 10% larger, kept as the user's setting.
        Player.SetKey(KeyCode.LeftControl, true);
        Player.ScrollMouse(new Vector2(0f, 1f));
        Player.RunFrame();
        Player.SetKey(KeyCode.LeftControl, false);
        Player.RunFrames(2);
        // 4.75 × 1.1 = 5.225, read from PlayerPrefs key "gb" with 0 as the fallback, so a missing
        // key fails the check.
        Assert.Equal(4.75f * 1.1f, PlayerPrefs.GetFloat("gb", 0f), 3);
        // The point's own local scale grows by the same factor of 1.1.
        Assert.Equal(scale * 1.1f, point.localScale.x, 3);

        // The bucket takes the selected pin's colour; its picker paints the pin.
        LeftClickAt(map, 0f, 0f);
        // The bucket is an instance of the ColorBucketToolView prefab registered for the toolbox.
        ColorBucketToolView bucket = Object.FindObjectOfType<ColorBucketToolView>();
        Assert.Equal(pin.Color, bucket.GetColor());
        Player.Click(bucket.gameObject);
        Player.RunFrame();
        InspectBigColorPicker picker = Object.FindObjectOfType<InspectBigColorPicker>();
        Assert.Equal(pin.Color, picker.CurrentColor);
        // Hue 0 with saturation 1 must give Color.red, and the picker passes it to the pin data,
        // the bucket box and the point's visual without a frame being run.
        picker.transform.Find("Hue").GetComponent<Slider>().value = 0f;
        picker.transform.Find("Saturation").GetComponent<Slider>().value = 1f;
        Assert.Equal(Color.red, pin.Color);
        Assert.Equal(Color.red, bucket.GetColor());
        Assert.Equal(Color.red, pin.MapMarker.Points[0].GetColor());
    }

    /// <summary>
    /// A path and a named pin are selected together, but only the pin becomes a fixed pin (POI);
    /// the test then gives it priority and deletes it.
    /// </summary>
    [Fact]
    public void NamedPinBecomesFixedPinAfterConfirmTakesPriorityAndIsDeleted()
    {
        // A two-point path, the marker type that the fix button leaves as an ordinary marker.
        var path = new MapMarkerData { MarkerType = MarkerType.Path, Coordinates = new List<Vector2> { new Vector2(0f, 100f), new Vector2(100f, 100f) } };
        MapEditor map = LoadMapEditor(Pin("Saat Kulesi", 50f, 50f), path);
        List<POIData> pois = Static.ActivePresent.POIs;

        // Only point markers become fixed pins; a named one is converted after a confirmation.
        CtrlKey(KeyCode.A);
        Player.Click(map.FixButton);
        // Right after the click no POI exists yet; the named pin waits for the confirmation
        // window.
        Assert.Empty(pois);
        OnayPenceresi confirm = Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(STR.AskUserIfWantsToConvertThisPinToPOI, confirm.onayMetni.text);
        Player.Click(confirm.onayButonu.gameObject);
        Player.RunFrames(2);
        POIData poi = Assert.Single(pois);
        Assert.Equal("Saat Kulesi", poi.Name);
        Assert.Equal(new Vector2(50f, 50f), poi.Coordinate);
        Assert.Equal(new[] { path }, map.Scene.MapData.MapMarkers);
        // The fixed pin has its own MapMarker view, found by its POI tag and showing an instance
        // of the POIVisual prefab.
        MapMarker poiView = Assert.Single(Object.FindObjectsOfType<MapMarker>(), marker => marker.CompareTag("POI"));
        Assert.Equal("POIVisual(Clone)", poiView.Points[0].aktifGorsel.name);

        // Selected on the map, the fixed pin takes priority, then Delete removes it from the presentation.
        Key(KeyCode.Escape);
        LeftClickAt(map, 50f, 50f);
        // A click on a fixed pin fills ActivePOISelections with the view's data, not
        // ActiveMapMarkerSelections.
        Assert.Equal(new[] { poiView.MapMarkerData }, Static.ActivePOISelections);
        // The priority toggle acts on the selected POI.
        Player.Click(map.PriorityToggle);
        Assert.True(poi.IsPrior);
        // Cut cannot copy a fixed pin, so it keeps it.
        CtrlKey(KeyCode.X);
        Assert.Equal(STR.POIsCannotBeCopied, CloseWarning());
        Assert.Single(pois);
        // Delete removes the selected POI from the presentation's list and marks the presentation
        // changed.
        Key(KeyCode.Delete);
        Assert.Empty(pois);
        Assert.True(Static.ActivePresent.IsChanged);
    }

    /// <summary>
    /// The text and shape tools each place an element on right click and open an inspector window
    /// next to it.
    /// </summary>
    [Fact]
    public void TextToolPutsALabelNamedInItsWindowAndShapeToolAHalfTransparentShape()
    {
        MapEditor map = LoadMapEditor();
        List<MapMarkerData> markers = map.Scene.MapData.MapMarkers;

        Player.Click(ToolToggle(STR.TextTool));
        RightClickAt(map, -100f, 50f);
        MapMarkerData label = Assert.Single(markers);
        Assert.True(label.IsTextElement);
        // The label's font size is the marker scale ratio × 8 rounded to two decimals, so it
        // follows the user's marker size.
        Assert.Equal((float)Math.Round(OtomatikBoyut.MarkerScaleRatio * 8f, 2), label.TextFontSize);
        // Labels are opaque, unlike the half-transparent shape below.
        Assert.Equal(1f, label.Color.a);
        // The window that opens beside the label names it as the user types.
        InspectWindow window = Object.FindObjectOfType<InspectWindow>();
        // The window's InputField comes from the InspectInputText element prefab built in
        // BuildInspector.
        Player.TypeInto(window.GetComponentInChildren<InputField>().gameObject, "Liman");
        Assert.Equal("Liman", label.Name);
        Assert.Equal("Liman", label.MapMarker.Points[0].PointText.GetComponent<TMP_Text>().text);
        // Exit closes the window before the next tool is chosen.
        Player.Click(window.transform.Find("Exit").gameObject);
        Player.RunFrames(2);

        // The shape tool (its tooltip as the code names it) puts shape 5, half transparent, with an icon picker.
        Player.Click(ToolToggle("DEneme"));
        RightClickAt(map, 100f, 50f);
        MapMarkerData shape = markers[1];
        Assert.True(shape.IsShapeElement);
        Assert.Equal(5, shape.ShapeId);
        Assert.Equal(0.5f, shape.Color.a);
        // The shape's size is the marker scale ratio × 4, to three decimals.
        Assert.Equal(OtomatikBoyut.MarkerScaleRatio * 4f, shape.ShapeSize, 3);
        // The icon picker is an instance of the InspectIconPicker element registered with the
        // inspector.
        Assert.NotNull(Object.FindObjectOfType<InspectIconPicker>());
        Assert.Equal(new[] { shape }, Static.ActiveMapMarkerSelections);
    }

    /// <summary>
    /// A typed Google Maps view link moves the camera to its centre when Go is pressed; a string
    /// without the link's numbers is refused with a warning.
    /// </summary>
    [Fact]
    public void MapLinkTypedInLocationSearchFliesTheCameraThere_MalformedLinkIsRefused()
    {
        MapEditor map = LoadMapEditor();
        LocationSearcher searcher = LocationSearchBox(map);
        GameObject go = searcher.transform.Find("Go").gameObject;

        // After the @ the link gives latitude, longitude and zoom level.
        Player.TypeInto(searcher.InputField.gameObject, "https://www.google.com/maps/@41.0082,28.9784,13z");
        Player.Click(go);
        Player.RunFrames(40);
        // Find_Meters turns the coordinate into map metres; camera x follows metres x and camera z
        // follows metres y, since the map lies in the x–z plane.
        Vector2 istanbul = GPSCalculator.Find_Meters(new GPS_Coordinate { latitude = 41.0082, longitude = 28.9784 });
        Vector3 camera = map.Camera.GetCameraTransform();
        Assert.Equal(istanbul.x, camera.x, 0);
        Assert.Equal(istanbul.y, camera.z, 0);
        // Zoom 13 becomes a height of 1000: the streamer curve built in BuildEditorScene pairs
        // distance 1000 with level 13.
        Assert.Equal(1000f, camera.y, 0);

        Player.TypeInto(searcher.InputField.gameObject, "@kadikoy");
        Player.Click(go);
        // "@kadikoy" has no numbers after the @, so Go shows the URL error.
        Assert.Equal(STR.UrlError, CloseWarning());
    }

    /// <summary>
    /// Searches through the local ServerApp, reached through Player.OutsideHostsAddress, and checks
    /// the result rows, the boundary import, the camera fit and the empty result.
    /// </summary>
    [Fact]
    public void PlaceSearchListsMatchingPlaces_AdministrativeRowAddsItsBoundary_RowClickFitsTheCamera_NoMatchSaysSo()
    {
        using ServerApp server = ServerApp.Start("http://127.0.0.1:0");
        MapEditor map = LoadMapEditor();
        // The address is set after the editor has loaded and before the search box is built.
        Player.OutsideHostsAddress = server.Url;
        LocationSearcher searcher = LocationSearchBox(map);
        // An InfoBox object that adding a boundary is expected to remove.
        new GameObject("InfoBox");

        // Typed and submitted: the places of the place-search stand-in whose name holds the text.
        Player.TypeInto(searcher.InputField.gameObject, "ankara");
        // The Shiny effect is active while a search runs; RunUntil's result is asserted, so a
        // search that never finishes fails here.
        Assert.True(Player.RunUntil(() => !searcher.Shiny.gameObject.activeSelf));
        LocationSearchResultView[] rows = searcher.SearchResultContent.GetComponentsInChildren<LocationSearchResultView>();
        // Both places whose name holds "ankara" are listed, in the order the server gives them.
        Assert.Equal(new[] { "Ankara Kalesi, Altındağ, Ankara, Türkiye", "Ankara, İç Anadolu Bölgesi, Türkiye" }, rows.Select(it => it.Title.text));
        // Only the second row, an administrative area, shows the button that adds its boundary.
        Assert.Equal(new[] { false, true }, rows.Select(it => it.AddKml.gameObject.activeSelf));

        // The administrative row's boundary becomes a polygon of the active scene.
        Player.Click(rows[1].AddKml.gameObject);
        // Waits for both the new marker and the end of the search indicator.
        Assert.True(Player.RunUntil(() => map.Scene.MapData.MapMarkers.Count > 0 && !searcher.Shiny.gameObject.activeSelf));
        MapMarkerData boundary = Assert.Single(map.Scene.MapData.MapMarkers);
        Assert.Equal("Ankara, İç Anadolu Bölgesi, Türkiye", boundary.Name);
        Assert.Equal(MarkerType.Polygon, boundary.MarkerType);
        // The third boundary vertex must equal Find_Meters of (33.00, 40.05) exactly, with no
        // tolerance.
        Assert.Equal(GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 33.00, latitude = 40.05 }), boundary.Coordinates[2]);
        // Unity's bool conversion of a GameObject is false once InfoBox is gone.
        Assert.False(GameObject.Find("InfoBox"));

        // A row click fits the camera to the place's box.
        Player.Click(rows[0].Button.gameObject);
        Player.RunFrames(40);
        Vector2 southWest = GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 32.8615, latitude = 39.9395 });
        Vector2 northEast = GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 32.8660, latitude = 39.9430 });
        Vector3 camera = map.Camera.GetCameraTransform();
        // InRange only checks that the camera centre lies inside the box between the south-west
        // and north-east corners.
        Assert.InRange(camera.x, southWest.x, northEast.x);
        Assert.InRange(camera.z, southWest.y, northEast.y);

        Player.TypeInto(searcher.InputField.gameObject, "Atlantis");
        Assert.True(Player.RunUntil(() => !searcher.Shiny.gameObject.activeSelf));
        // One more frame so the nothing-found row exists before the results are read.
        Player.RunFrame();
        Assert.Empty(searcher.SearchResultContent.GetComponentsInChildren<LocationSearchResultView>());
        // The only text under the results is the NothingFound prefab's instance.
        Assert.Equal("NothingFound(Clone)", Assert.Single(searcher.SearchResultContent.GetComponentsInChildren<TMP_Text>()).name);
    }

    /// <summary>
    /// Calls ParseGeoKml directly with a reverse-geocoding answer, so no search request is made.
    /// </summary>
    [Fact]
    public void BoundaryKmlOfASearchResultBecomesNamedPolygonsWithOrWithoutHeights()
    {
        MapEditor map = LoadMapEditor();
        // Only the searcher and its input field are built here, not the full search box.
        LocationSearcher searcher = Ui<LocationSearcher>("LocationSearcher", map.Module.ViewSceneGameObject.transform);
        searcher.InputField = Ui<TMP_InputField>("Input", searcher.transform);
        // Nominatim's reverse answer with polygon_kml: one ring of lon,lat pairs and one of lon,lat,height triples.
        string kml = "<reversegeocode><result>Kadikoy</result><geokml><MultiGeometry>" +
            "<Polygon><outerBoundaryIs><LinearRing><coordinates>29.02,40.97 29.06,40.97 29.06,41.00 29.02,40.97</coordinates></LinearRing></outerBoundaryIs></Polygon>" +
            "<Polygon><outerBoundaryIs><LinearRing><coordinates>29.07,40.95,0 29.08,40.95,0 29.08,40.96,0 29.07,40.95,0</coordinates></LinearRing></outerBoundaryIs></Polygon>" +
            "</MultiGeometry></geokml></reversegeocode>";

        // Each Polygon of the MultiGeometry becomes its own polygon with the given name; a
        // coordinate is read as lon,lat with an optional third value.
        searcher.ParseGeoKml(kml, "Kadikoy, Istanbul");
        Player.RunFrames(40);

        List<MapMarkerData> markers = map.Scene.MapData.MapMarkers;
        Assert.Equal(new[] { "Kadikoy, Istanbul", "Kadikoy, Istanbul" }, markers.Select(it => it.Name));
        Assert.All(markers, it => Assert.Equal(MarkerType.Polygon, it.MarkerType));
        // Coordinates[2] is the third listed point: (29.06, 41.00) in the first ring and (29.08,
        // 40.96) in the second, the height dropped.
        Assert.Equal(GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 29.06, latitude = 41.00 }), markers[0].Coordinates[2]);
        Assert.Equal(GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 29.08, latitude = 40.96 }), markers[1].Coordinates[2]);
        Assert.All(markers, it => Assert.NotNull(it.MapMarker));
        Vector3 camera = map.Camera.GetCameraTransform();
        // The camera's x lies between the first ring's west edge (29.02) and the second ring's
        // east edge (29.08), so the view frames both polygons.
        Assert.InRange(camera.x, markers[0].Coordinates[0].x, markers[1].Coordinates[1].x);

        // An answer without a boundary is refused with a warning.
        searcher.ParseGeoKml("<reversegeocode><error>Unable to geocode</error></reversegeocode>", "Yok");
        // An answer without geokml gives the warning and adds no polygon.
        Assert.Equal(STR.AnErrorOccuredWhileCreatingPolygonPleaseTryAgain, CloseWarning());
        Assert.Equal(2, markers.Count);
    }

    /// <summary>
    /// The link is built from the camera's map position turned back into latitude and longitude,
    /// and from the zoom level last reported through ZoomData.
    /// </summary>
    [Fact]
    public void GoogleMapsButtonOpensTheViewCentreAtTheMapZoom()
    {
        MapEditor map = LoadMapEditor();
        Button button = Ui<Button>("GoogleMaps", map.Module.CameraFunctionsPanel.transform);
        // A persistent listener, wired as a scene file would, calls GoToGoogleMaps on click.
        Player.AddPersistentListener(button.onClick, map.Module.GoToGoogleMaps);
        Vector2 galata = GPSCalculator.Find_Meters(new GPS_Coordinate { latitude = 41.0256, longitude = 28.9741 });
        // The camera is placed over the coordinate at height 500; the link's latitude and
        // longitude are computed back from this position.
        map.Camera.JumpToTarget(new Vector3(galata.x, 500f, galata.y));
        // The map streamer reports the zoom level its tiles are loaded at.
        map.ZoomData.RaiseChanged(new ZoomInfo { Zoom = 15, Distance = 500f });

        Player.Click(button.gameObject);
        // Player.OpenedUrls lists the links opened; exactly one is expected.
        string url = Assert.Single(Player.OpenedUrls);
        Assert.StartsWith("https://www.google.com/maps/@", url);
        Assert.EndsWith(",15z", url);
        // After the @ the link splits on commas into latitude, longitude and "15z".
        string[] parts = url.Substring("https://www.google.com/maps/@".Length).Split(',');
        // Invariant culture parses the decimal point the same on any machine locale; three
        // decimals absorb the round trip through metres.
        Assert.Equal(41.0256, double.Parse(parts[0], System.Globalization.CultureInfo.InvariantCulture), 3);
        Assert.Equal(28.9741, double.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture), 3);
    }

    /// <summary>
    /// Walks one camera workflow across two scenes, each step using the view the previous one left.
    /// </summary>
    [Fact]
    public void SceneCameraIsZoomedFixedCopiedToAnotherSceneAndMadeTheStartCamera()
    {
        MapEditor map = LoadMapEditor(Pin("Bir", 0f, 0f));
        EditorHaritaModulu module = map.Module;
        Transform panel = module.CameraFunctionsPanel.transform;
        // ZoomButonlari is added at run time and wired by hand, like the other camera buttons
        // below.
        ZoomButonlari zoom = panel.gameObject.AddComponent<ZoomButonlari>();
        GameObject zoomOut = ButtonTo("ZoomOut", panel, zoom.tiklandi_uzaklas);
        GameObject custom = ButtonTo("CustomCamera", panel, module.OnClicked_UseCustomSceneCamera);
        GameObject auto = ButtonTo("AutoCamera", panel, module.OnClicked_UseAutoSceneCamera);
        GameObject copy = ButtonTo("CopyCamera", panel, module.OnClicked_CopyCamera);
        GameObject paste = ButtonTo("PasteCamera", panel, module.OnClicked_PasteCamera);
        GameObject startCamera = ButtonTo("StartCamera", panel, module.SetStartCamera);
        // Marks presentation 1 as cached offline, so the test can see that fixing the camera
        // clears it.
        MapCacheData.Get().AddCachedPresentationID(1);
        Assert.True(module.CameraControlToggle.On);
        // With one pin at (0, 0) the automatic camera centres on it at the rig's MinimumAltitude
        // of 100.
        Assert.Equal(new Vector3(0f, 100f, 0f), map.Camera.GetCameraTransform());

        // Zoomed out, the view becomes the scene's own camera (the offline map cache of the presentation is void).
        Player.Click(zoomOut);
        Player.RunFrames(40);
        // One zoom-out step doubles the height from 100 to 200.
        Assert.Equal(200f, map.Camera.GetCameraTransform().y, 1);
        Player.Click(custom);
        // The custom camera stores the current view as the scene's ForcedCamera and turns
        // automatic camera control off.
        Vector3 fixedCamera = map.Scene.MapData.ForcedCamera;
        Assert.Equal(map.Camera.GetCameraTransform(), fixedCamera);
        Assert.False(module.CameraControlToggle.On);
        Assert.False(MapCacheData.Get().IsPresentationCached(1));

        // Copied, then pasted into a second scene, which the camera then shows.
        Player.Click(copy);
        // The second scene has no markers; made active and refreshed, it is shown from 1000, the
        // rig's MaximumAltitude.
        var second = new SceneData { Id = 2, Name = "Iki", UserId = UserId, ParentGroup = Static.ActivePresent.RootGroup };
        Static.ActivePresent.RootGroup.Scenes.Add(second);
        SceneListView.ActiveScene = second;
        SingletonBase<EditorHaritaModulu>.Refresh();
        Player.RunFrames(40);
        Assert.Equal(1000f, map.Camera.GetCameraTransform().y, 1);
        Player.Click(paste);
        Player.RunFrames(40);
        // Paste copies the stored view into the second scene and moves the camera to its height of
        // 200.
        Assert.Equal(fixedCamera, second.MapData.ForcedCamera);
        Assert.Equal(fixedCamera.y, map.Camera.GetCameraTransform().y, 1);

        // A scene without markers cannot go back to the automatic camera.
        Player.Click(auto);
        Assert.Equal(STR.CannotUseAutoCamera, CloseWarning());
        Assert.Equal(fixedCamera, second.MapData.ForcedCamera);

        // The presentation starts from this view once confirmed.
        Player.Click(startCamera);
        // Before the confirmation StartCam is still zero.
        Assert.Equal(Vector3.zero, Static.ActivePresent.StartCam);
        Player.Click(Object.FindObjectOfType<OnayPenceresi>().onayButonu.gameObject);
        Assert.Equal(map.Camera.GetCameraTransform(), Static.ActivePresent.StartCam);
        Assert.Equal(STR.CameraPositionSaved, CloseWarning());
    }

    /// <summary>
    /// Builds the reference plane prefab and the screen anchors by hand, then adds a 200 × 100
    /// picture through a queued dialog answer and removes it.
    /// </summary>
    [Fact]
    public void ReferencePictureChosenInDialogCoversTheViewAtItsAspectAndIsRemoved()
    {
        MapEditor map = LoadMapEditor();
        EditorHaritaModulu module = map.Module;
        // The reference plane prefab (picture and its two corner pivots) and the screen anchors it fits between.
        GameObject root = PrefabRoot("ReferansDuzlemi");
        ReferansDuzlemi plane = root.AddComponent<ReferansDuzlemi>();
        plane.referans_resmi = Child("Resim", root.transform).gameObject.AddComponent<ReferansResmi>();
        plane.referans_resmi.resim = plane.referans_resmi.gameObject.AddComponent<MeshRenderer>();
        // An unlit transparent material, so the picture's texture shows without scene lighting.
        plane.referans_resmi.resim.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        plane.bot_left_pivot = Pivot("BotLeft", root.transform);
        plane.top_right_pivot = Pivot("TopRight", root.transform);
        // Registered as a prefab so the module can instantiate the plane when a picture is added.
        module.prefab_referans_duzlemi = RegisterPrefab(plane);
        Transform canvas = Object.FindObjectOfType<Canvas>().transform;
        // The four anchors sit on a 1920 × 1080 screen: bottom corners 960 pixels apart (480 to
        // 1440), top centre at row 810 and the centre at (960, 540).
        foreach ((string name, float x, float y) in new[] { ("ref_bot_left", 480f, 270f), ("ref_bot_right", 1440f, 270f), ("ref_top_center", 960f, 810f), ("ref_center", 960f, 540f) })
        {
            Ui(name, canvas).transform.position = new Vector3(x, y, 0f);
        }
        GameObject add = ButtonTo("AddReference", canvas, module.referans_ekle);
        GameObject remove = ButtonTo("RemoveReference", canvas, module.referans_resim_sil);
        // The file name holds a space and a non-ASCII letter, which the picture path must survive.
        string picture = Path.Combine(dataFolder, "imar planı.png");
        // A 200 × 100 texture, so the picture's aspect is 2:1.
        File.WriteAllBytes(picture, new Texture2D(200, 100).EncodeToPNG());

        // The next file dialog answers with this path.
        Player.QueueDialogAnswer(picture);
        Player.Click(add);
        ReferansDuzlemi placed = Object.FindObjectOfType<ReferansDuzlemi>();
        // The texture loads over several frames; RunUntil waits until the material has one.
        Assert.True(Player.RunUntil(() => placed.referans_resmi.resim.material.mainTexture != null));
        Assert.Equal(200, placed.referans_resmi.resim.material.mainTexture.width);
        // The anchors span 960 of 1080 screen rows at 1000 m with a 60 degree view: 1026 m wide, half as deep.
        Transform image = placed.referans_resmi.transform;
        // 2 × 1000 × tan 30° ≈ 1154.7 m of view height over 1080 rows; the anchors' 960-pixel
        // width therefore covers about 1026.4 m.
        float span = 2f * 1000f * Mathf.Tan(30f * Mathf.Deg2Rad) * 960f / 1080f;
        // Abs, because the sign of the x scale is not checked; precision 0 rounds to the metre.
        Assert.Equal(span, Mathf.Abs(image.localScale.x), 0);
        Assert.Equal(image.localScale.x * 0.5f, image.localScale.y, 1);
        // The picture sits under the centre anchor, which the camera over (0, 0) sees at map x 0,
        // z 0.
        Assert.Equal(0f, image.position.x, 1);
        Assert.Equal(0f, image.position.z, 1);

        Player.Click(remove);
        Player.RunFrame();
        // Unity's equality reports the destroyed plane as null.
        Assert.True(placed == null);
    }

    /// <summary>
    /// A scene's own map overrides the presentation's until its row is unticked, and SetDefault on
    /// a row changes the presentation's map instead.
    /// </summary>
    [Fact]
    public void MapChosenForTheSceneOverridesThePresentationMapUntilUnticked_DefaultSetsThePresentationMap()
    {
        // Two released providers as Resources/TileProviders holds them; a fresh process has collected none yet.
        OSMMapProvider.OSMTileProvider osm = Provider("OSM", 1, "OpenStreetMap");
        OSMMapProvider.OSMTileProvider topo = Provider("OpenTopoMap", 2, "OpenTopoMap");
        // Clears MapsConfig's private static flag so that it collects the providers again and
        // finds the two just registered.
        typeof(MapsConfig).GetField("isTileProvidersCollected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        MapEditor map = LoadMapEditor();
        // OSM is the presentation's map at the start.
        Static.ActivePresent.Properties.MapType = osm.Id;
        // Marks presentation 1 as cached offline, so the test can see that choosing a scene map
        // clears it.
        MapCacheData.Get().AddCachedPresentationID(1);
        new GameObject("MapsConfig").AddComponent<MapsConfig>();
        MapSelectionManager manager = MapSelectionPanel();
        Player.RunFrame();
        Assert.True(manager.IsOn);
        Assert.Equal("OpenStreetMap", manager.ActiveSelectedMapText.text);
        // The OpenTopoMap row, found by its name text among the views copied from the template.
        MapSelectionView topoView = manager.GetComponentsInChildren<MapSelectionView>().Single(view => view.Text.text == "OpenTopoMap");

        Player.Click(topoView.Toggle.gameObject);
        // Ticking the row gives the scene its own map and voids the presentation's offline cache.
        Assert.Equal(topo.Id, map.Scene.MapData.MapType);
        Assert.Equal("OpenTopoMap", manager.ActiveSelectedMapText.text);
        Assert.False(MapCacheData.Get().IsPresentationCached(1));

        Player.Click(topoView.Toggle.gameObject);
        // After unticking, the scene's MapType is -1, the panel falls back to the presentation's
        // OpenStreetMap and the default box shows.
        Assert.Equal(-1, map.Scene.MapData.MapType);
        Assert.Equal("OpenStreetMap", manager.ActiveSelectedMapText.text);
        Assert.True(manager.DefaultSelectionIsActiveBox.activeSelf);

        // SetDefault writes the provider into the presentation's properties, not the scene's.
        Player.Click(topoView.transform.Find("SetDefault").gameObject);
        Assert.Equal(topo.Id, Static.ActivePresent.Properties.MapType);
        Assert.Equal("OpenTopoMap", manager.ActiveSelectedMapText.text);
    }

    /// <summary>
    /// A tile left at level 18 must load from the cache and then be destroyed while the streamer's
    /// current level is lower.
    /// </summary>
    [Fact]
    public void TileLeftAtTheTopZoomLevelIsRemovedWhileTheViewIsAtALowerLevel()
    {
        OSMMapProvider.OSMTileProvider osm = Provider("OSM", 1, "OpenStreetMap");
        typeof(MapsConfig).GetField("isTileProvidersCollected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        MapEditor map = LoadMapEditor();
        Static.ActivePresent.Properties.MapType = osm.Id;
        new GameObject("MapsConfig").AddComponent<MapsConfig>();
        MapStreamer streamer = MapStreamer.Instance;
        // The streamer reads its view from the editor camera, and tiles go under the map origin.
        streamer.tarayici_kamera = map.Camera.Camera;
        streamer.tile_transform = streamer.Origin;
        streamer.mesh_streamer_prefab = Tile();
        // Enabled only here; BuildEditorScene leaves the streamer disabled.
        streamer.enabled = true;
        Player.RunFrames(31);
        // The case needs the view below the top level, which is checked before the level-18 tile
        // is made.
        Assert.True(streamer.currentZoomLevel < MapStreamer.max_zoom_level);

        // A tile of level 18, as zooming in left it, loads from the cache and is then cleared.
        string cached = osm.GetCacheFile(256, 18, 131072, 131071);
        Directory.CreateDirectory(Path.GetDirectoryName(cached));
        File.WriteAllBytes(cached, new Texture2D(256, 256).EncodeToPNG());
        // The tile is set up at level 18 and activated by hand.
        MeshStreamer top = Tile().Initialize(new Vector2Int(0, 1), new Vector2Int(131072, 131071), 18);
        top.gameObject.SetActive(true);
        // Unity's null check becomes true once the tile is destroyed, and level 18 of the tile
        // matrix ends empty.
        Assert.True(Player.RunUntil(() => top == null));
        Assert.Empty(streamer.tile_matrix[18]);
    }

    [Fact]
    public void KmlPointsAreDistributedToTheGroupScenesWhosePolygonHoldsThem()
    {
        // A group of district scenes, each led by its district's polygon; the third holds none of the points.
        var present = new PresentData { Id = 1, Name = "Sunum", UserId = UserId };
        var group = new GroupData { Name = "Ilceler", ParentGroup = present.RootGroup };
        present.RootGroup.Groups.Add(group);
        // District() builds a rectangle polygon from degrees; Kadikoy spans 29.02–29.06 east and
        // 40.97–41.00 north.
        SceneData kadikoy = District(group, 1, "Kadikoy", 29.02, 40.97, 29.06, 41.00);
        SceneData besiktas = District(group, 2, "Besiktas", 28.99, 41.04, 29.02, 41.06);
        SceneData sariyer = District(group, 3, "Sariyer", 29.03, 41.15, 29.07, 41.20);
        // The active group is the one whose scenes receive the points.
        Static.ActivePresent = present;
        GroupListView.ActiveGroup = group;
        // This Editor scene holds only a canvas and the progress overlay; no map objects are built
        // for the import.
        Player.RegisterScene(STR.SceneEditor, 2, () => { Ui<Canvas>("Canvas", null); BuildProgressOverlay(); });
        SceneManager.LoadScene(STR.SceneEditor);
        Player.RunFrame();
        // The importer asks for its options through this question box prefab.
        Tools.Instance.MBoxSelectQuestionPanel = SelectQuestionPrefab();
        string kml = Path.Combine(dataFolder, "okullar.kml");
        // Moda (29.03, 40.98) and Fenerbahce (29.04, 40.975) lie in Kadikoy and Abbasaga (29.005,
        // 41.045) in Besiktas; Bursa at latitude 40.19 lies in no district, and the placemark Bos
        // has no point.
        File.WriteAllText(kml, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" +
            Placemark("Moda", "29.03,40.98,0") + Placemark("Fenerbahce", "29.04,40.975,0") + Placemark("Abbasaga", "29.005,41.045,0") +
            Placemark("Bursa", "29.06,40.19,0") + "<Placemark><name>Bos</name></Placemark></Document></kml>");

        Player.QueueDialogAnswer(kml);
        XImporter.DistributeKMLPointsToGroup();
        // The options: minimal pins and leaving the polygon out of the count stay on; the scene description is added.
        MessageBoxSelectQuestion options = Object.FindObjectOfType<MessageBoxSelectQuestion>();
        Player.RunFrame();
        // The third toggle row turns the scene description on; the other rows keep their defaults.
        Player.Click(options.GetComponentsInChildren<InspectToggle>()[2].transform.Find("Button").gameObject);
        Player.Click(options.transform.Find("Apply").gameObject);
        Player.RunFrames(2);
        ShortTextPrompt description = Object.FindObjectOfType<ShortTextPrompt>();
        // The description prompt opens with a template holding placeholders for the scene name and
        // the marker count.
        Assert.Equal("<sahne_ad> / <gosterge_adet>", description.metinText.text);
        // When done, the editor is loaded again; when nothing is found, a warning says so.
        bool editorReloaded = false;
        SceneManager.sceneLoaded += (scene, mode) => editorReloaded = true;
        Player.Click(description.onayButonu.gameObject);
        // Waits for either result, so a warning ends the wait at once instead of running out the
        // limit.
        Assert.True(Player.RunUntil(() => editorReloaded || Object.FindObjectOfType<UyariPenceresi>() != null));
        // The warning's text, if any, becomes the failure message.
        Assert.True(editorReloaded, Object.FindObjectOfType<UyariPenceresi>()?.mesajKutusu.text);

        // Kadikoy keeps its polygon first, then one pin named * for each of its two points.
        Assert.Equal(new[] { "Kadikoy", "*", "*" }, kadikoy.MapData.MapMarkers.Select(it => it.Name));
        Assert.Equal(2, besiktas.MapData.MapMarkers.Count);
        Assert.Single(sariyer.MapData.MapMarkers);
        // A scene's polygon is made fully transparent when the scene received points; Sariyer,
        // which received none, keeps alpha 1.
        Assert.Equal(0f, kadikoy.MapData.MapMarkers[0].Color.a);
        Assert.Equal(1f, sariyer.MapData.MapMarkers[0].Color.a);
        // The template becomes name / count: Kadikoy got two points, Besiktas one.
        Assert.Equal("Kadikoy / 2", kadikoy.Description);
        Assert.Equal("Besiktas / 1", besiktas.Description);
        // Sariyer's id 3 is listed in the group's disabled scenes.
        Assert.Equal(new[] { 3 }, group.DisabledScenes);
        Vector2 moda = GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = 29.03, latitude = 40.98 });
        // Each pin sits at its point's coordinate in map metres.
        Assert.Equal(moda, kadikoy.MapData.MapMarkers[1].Coordinates[0]);

        // A KML whose points lie in none of the scenes: the warning says so, and the full-screen progress is gone.
        File.WriteAllText(kml, "<kml xmlns=\"http://www.opengis.net/kml/2.2\"><Document>" + Placemark("Bursa", "29.06,40.19,0") + "</Document></kml>");
        Player.QueueDialogAnswer(kml);
        XImporter.DistributeKMLPointsToGroup();
        Player.RunFrame();
        // Apply with the default options; no description prompt is answered here.
        Player.Click(Object.FindObjectOfType<MessageBoxSelectQuestion>().transform.Find("Apply").gameObject);
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        Assert.Equal(STR.CannotFindAnyMarkersForSpecifiedFilterSettings, Object.FindObjectOfType<UyariPenceresi>().mesajKutusu.text);
        // The progress flag is off again once the warning shows.
        Assert.False(XProgress.InProgress);
    }

    /// <summary>
    /// Damage forms read from a JSON file become scenes nested in groups by damage, district and
    /// neighbourhood, saved through the local ServerApp.
    /// </summary>
    [Fact]
    public void DamageFormsBecomeScenesGroupedByDamageDistrictAndNeighbourhood()
    {
        using ServerApp server = ServerApp.Start("http://127.0.0.1:0");
        // The server accepts session-7 for user 7, and the login data below carries the same
        // token.
        server.Store.RegisterSession(UserId, "session-7");
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = UserId, session_token = "session-7", TeamID = -1 };
        // LAN and WAN both point to the local server, with LAN in use.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        var present = new PresentData { Id = 1, Name = "Deprem", UserId = UserId };
        // A pre-existing root group; afterwards the root holds only the two damage groups, so Eski
        // is no longer among them.
        present.RootGroup.Groups.Add(new GroupData { Name = "Eski" });
        Static.ActivePresent = present;
        Player.RegisterScene(STR.SceneEditor, 2, () => { Ui<Canvas>("Canvas", null); BuildProgressOverlay(); });
        SceneManager.LoadScene(STR.SceneEditor);
        Player.RunFrame();
        // Forms without photos (their download is a job of its own).
        string forms = Path.Combine(dataFolder, "ListYigmTespitFormu.json");
        // Two Agir Hasarli forms in Kadikoy, the second with empty use and coordinate, and one
        // Hasarsiz form in Besiktas.
        File.WriteAllText(forms, "{\"object\":{\"list\":[" +
            Form("Agir Hasarli", "Kadikoy", 5, "Moda", "Konut", "40.98,29.03") + "," +
            Form("Agir Hasarli", "Kadikoy", 5, "Caferaga", "", "") + "," +
            Form("Hasarsiz", "Besiktas", 6, "Abbasaga", "Okul", "41.045,29.005") + "]}}");

        bool editorReloaded = false;
        SceneManager.sceneLoaded += (scene, mode) => editorReloaded = true;
        Player.QueueDialogAnswer(forms);
        XImporter.LoadListYigmTespitFormu();
        // The importer ends by loading the editor again, which is the signal the wait looks for.
        Assert.True(Player.RunUntil(() => editorReloaded));

        // Groups nest damage, then district, then neighbourhood, each level in the order the forms
        // first name them.
        Assert.Equal(new[] { "Agir Hasarli", "Hasarsiz" }, present.RootGroup.Groups.Select(it => it.Name));
        GroupData kadikoy = Assert.Single(present.RootGroup.Groups[0].Groups);
        Assert.Equal("Kadikoy", kadikoy.Name);
        Assert.Equal(new[] { "Moda", "Caferaga" }, kadikoy.Groups.Select(it => it.Name));
        // The scene takes its name from the form's use and holds one pin.
        SceneData konut = Assert.Single(kadikoy.Groups[0].Scenes);
        Assert.Equal("Konut", konut.Name);
        // Notes carry the officer field with a "Memur: " prefix.
        Assert.Equal("Memur: Ayse", konut.Notes);
        // The coordinate string is read latitude first: "40.98,29.03" is latitude 40.98, longitude
        // 29.03.
        Assert.Equal(GPSCalculator.Find_Meters(new GPS_Coordinate { latitude = 40.98, longitude = 29.03 }), Assert.Single(konut.MapData.MapMarkers).Coordinates[0]);
        SceneData unknown = Assert.Single(kadikoy.Groups[1].Scenes);
        // A form with no use gets a fixed placeholder name and, having no coordinate, no marker.
        Assert.Equal("Kulnm. Bilg. Yok", unknown.Name);
        Assert.Empty(unknown.MapData.MapMarkers);
        SceneData okul = present.RootGroup.Groups[1].Groups[0].Groups[0].Scenes[0];
        // All three scene ids are positive and differ from each other.
        Assert.Equal(3, new[] { konut.Id, unknown.Id, okul.Id }.Where(id => id > 0).Distinct().Count());
    }

    /// <summary>
    /// The photos listed in one form are saved into nested folders under the data folder; an id the
    /// host lacks is passed over.
    /// </summary>
    [Fact]
    public void DamageFormPhotosAreDownloadedIntoDamageProvinceDistrictAndNeighbourhoodFolders_OneMissingOnTheHostIsSkipped()
    {
        // The damage-photo host's stand-in has photo 7, not photo 8.
        string photos = Directory.CreateDirectory(Path.Combine(dataFolder, "HostPhotos")).FullName;
        // A 64 × 48 picture filled with one colour, so a pixel's green can be checked after the
        // JPEG round trip.
        var picture = new Texture2D(64, 48);
        for (int x = 0; x < 64; x++)
        {
            for (int y = 0; y < 48; y++)
            {
                picture.SetPixel(x, y, new Color(0.2f, 0.5f, 0.8f));
            }
        }
        // Only 7.jpg exists on the host.
        File.WriteAllBytes(Path.Combine(photos, "7.jpg"), picture.EncodeToJPG());
        using ServerApp server = ServerApp.Start("http://127.0.0.1:0", photosFolder: photos);
        // Photo downloads go to the outside hosts address, here the local server.
        Player.OutsideHostsAddress = server.Url;
        Player.RegisterScene(STR.SceneEditor, 2, () => { Ui<Canvas>("Canvas", null); BuildProgressOverlay(); });
        SceneManager.LoadScene(STR.SceneEditor);
        Player.RunFrame();
        string forms = Path.Combine(dataFolder, "ListYigmTespitFormu.json");
        // One form listing photos 7 and 8.
        File.WriteAllText(forms, "{\"object\":{\"list\":[" + Form("Agir Hasarli", "Kadikoy", 5, "Moda", "Konut", "40.98,29.03", "7,8") + "]}}");

        Player.QueueDialogAnswer(forms);
        XImporter.DownloadListYigmTespitFormuPhotos();
        // The download runs over frames: progress is already on straight after the call.
        Assert.True(XProgress.InProgress);
        Assert.True(Player.RunUntil(() => !XProgress.InProgress));

        // Folders nest damage, province, district and neighbourhood under
        // ListYigmTespitFormu_Photos in the data folder.
        string folder = Path.Combine(dataFolder, "ListYigmTespitFormu_Photos", "Agir Hasarli", "Istanbul", "Kadikoy", "Moda");
        // Photo 8 is not on the host, so only 7.jpg is saved and the job still finishes.
        Assert.Equal(new[] { "7.jpg" }, Directory.GetFiles(folder).Select(Path.GetFileName));
        var saved = new Texture2D(2, 2);
        Assert.True(saved.LoadImage(File.ReadAllBytes(Path.Combine(folder, "7.jpg"))));
        Assert.Equal((64, 48), (saved.width, saved.height));
        // JPEG is lossy, so the green of 0.5 is compared to one decimal.
        Assert.Equal(0.5f, saved.GetPixel(10, 10).g, 1);
    }

    /// <summary>
    /// Builds one form's JSON with the fields the importer reads; the photo link appears only when
    /// ids are given, and fotoCount counts them: "7,8" gives 2, "" gives 0 since empty entries are
    /// removed.
    /// </summary>
    private static string Form(string damage, string district, int districtId, string neighbourhood, string use, string coordinate, string photoIds = "")
    {
        // The C# literal \\\" writes \" into the text, so the link's quotes stay escaped inside
        // the JSON string.
        string photoLink = photoIds == "" ? "" : "<a target=\\\"_blank\\\" href=\\\"https://uyts.yts.gov.tr/yigm/gallery.jsp?ids=" + photoIds + "\\\">Fotograflar</a>";
        return "{\"onHasarDurumu\":\"" + damage + "\",\"ilce\":{\"dsc\":\"" + district + "\",\"id\":" + districtId + "},\"il\":{\"dsc\":\"Istanbul\",\"id\":34}," +
            "\"mahalle\":\"" + neighbourhood + "\",\"sokak\":\"Bahariye\",\"kullanimAmaciGenel\":{\"dsc\":\"" + use + "\",\"id\":1}," +
            "\"aciklama\":\"Catlak\",\"memurAdi\":\"Ayse\",\"koordinat\":\"" + coordinate + "\",\"fotoCount\":" + photoIds.Split(',', StringSplitOptions.RemoveEmptyEntries).Length +
            ",\"fotograflarLink\":\"" + photoLink + "\"}";
    }

    /// <summary>
    /// Turns the corners south-west, south-east, north-east and north-west into map metres and adds
    /// a scene whose first marker is a polygon with the district's name.
    /// </summary>
    private static SceneData District(GroupData group, int id, string name, double west, double south, double east, double north)
    {
        var corners = new[] { (west, south), (east, south), (east, north), (west, north) }
            .Select(c => GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = c.Item1, latitude = c.Item2 })).ToList();
        var scene = new SceneData { Id = id, Name = name, UserId = UserId, ParentGroup = group };
        scene.MapData.MapMarkers.Add(new MapMarkerData { Name = name, MarkerType = MarkerType.Polygon, Coordinates = corners });
        group.Scenes.Add(scene);
        return scene;
    }

    /// <summary>
    /// KML lists coordinates as lon,lat,height.
    /// </summary>
    private static string Placemark(string name, string coordinates)
    {
        return "<Placemark><name>" + name + "</name><Point><coordinates>" + coordinates + "</coordinates></Point></Placemark>";
    }

    // The question box with one toggle row a choice (the row template is the box's own hidden child).
    private static MessageBoxSelectQuestion SelectQuestionPrefab()
    {
        GameObject root = PrefabRoot("SelectQuestion");
        MessageBoxSelectQuestion box = root.AddComponent<MessageBoxSelectQuestion>();
        SetSerialized(box, "QuestionText", Ui<TextMeshProUGUI>("Question", root.transform));
        SetSerialized(box, "ApplyButton", Ui<Button>("Apply", root.transform));
        SetSerialized(box, "CancelButton", Ui<Button>("Cancel", root.transform));
        Transform rows = Ui("Rows", root.transform).transform;
        SetSerialized(box, "ToggleContainer", rows);
        // The row is made under the box and hidden; the box copies this template once per choice.
        InspectToggle row = Ui<InspectToggle>("Row", root.transform);
        SetSerialized(row, "Button", Ui<Button>("Button", row.transform));
        SetSerialized(row, "Icon", Ui<Image>("Icon", row.transform));
        SetSerialized(row, "Text", Ui<TextMeshProUGUI>("Text", row.transform));
        SetSerialized(row, "Toggle", Ui<Toggle>("Toggle", row.transform));
        row.gameObject.SetActive(false);
        SetSerialized(box, "TogglePrefab", row);
        return RegisterPrefab(box);
    }

    // A map tile as the streamer's prefab holds it: the tile and its renderer, inactive until placed.
    private static MeshStreamer Tile()
    {
        GameObject go = new GameObject("Tile");
        // Inactive from the start, so a copy stays idle until placed, and the tile test activates
        // one by hand.
        go.SetActive(false);
        MeshStreamer tile = go.AddComponent<MeshStreamer>();
        tile.mesh_renderer = go.AddComponent<MeshRenderer>();
        tile.mesh_renderer.sharedMaterial = new Material(Shader.Find("Unlit/Transparent"));
        return tile;
    }

    /// <summary>
    /// Creates a released tile provider with an id and display name and registers it under
    /// TileProviders/ so MapsConfig finds it among the resources.
    /// </summary>
    private static OSMMapProvider.OSMTileProvider Provider(string assetName, int id, string name)
    {
        var provider = ScriptableObject.CreateInstance<OSMMapProvider.OSMTileProvider>();
        provider.name = assetName;
        provider.Id = id;
        provider.Release = true;
        // _name is a private serialized field, so it is set by reflection.
        SetSerialized(provider, "_name", name);
        SetSerialized(provider, "copyrightNote", "OpenStreetMap");
        Player.RegisterResource("TileProviders/" + assetName, provider);
        return provider;
    }

    // The map selection panel of the editor's map bar: the list (its category and provider rows are templates
    // the panel copies), the current map's preview and name.
    private static MapSelectionManager MapSelectionPanel()
    {
        GameObject root = Ui("MapSelection", Object.FindObjectOfType<Canvas>().transform);
        // Inactive while it is assembled; a component added to an inactive object gets its Awake
        // only on activation, here after every reference is set.
        root.SetActive(false);
        MapSelectionManager manager = root.AddComponent<MapSelectionManager>();
        GameObject scrollView = Ui("ScrollView", root.transform);
        manager.ScrollRect = scrollView.AddComponent<ScrollRect>();
        Transform content = Ui("Content", scrollView.transform).transform;
        SetSerialized(manager, "Content", content);
        SetSerialized(manager, "ScrollViewContent", scrollView.transform);
        manager.SelectionViewButton = Ui("SelectionViewButton", root.transform);
        manager.DefaultSelectionIsActiveBox = Ui("DefaultBox", root.transform);
        manager.NamePanel = Ui("NamePanel", root.transform);
        manager.ActiveMapSelectionPreview = Ui<Image>("Preview", root.transform);
        manager.ActiveSelectedMapText = Ui<TextMeshProUGUI>("Name", root.transform);

        MapSelectionCategoryView category = Ui<MapSelectionCategoryView>("Category", root.transform);
        SetSerialized(category, "NameLabel", Ui<TextMeshProUGUI>("Name", category.transform));
        SetSerialized(category, "ToggleVisibilityButton", Ui<Button>("Visibility", category.transform));
        SetSerialized(category, "DropdownIcon", Ui<Image>("Arrow", category.transform));
        category.gameObject.SetActive(false);
        manager.SelectionCategoryView = category;

        MapSelectionView view = Ui<MapSelectionView>("View", root.transform);
        view.PreviewImage = Ui<Image>("Preview", view.transform);
        view.Text = Ui<TextMeshProUGUI>("Name", view.transform);
        SetSerialized(view, "NameTextParent", view.Text.gameObject);
        view.Toggle = Ui<Toggle>("Toggle", view.transform);
        view.SelectionObject = Ui("Selection", view.transform);
        // The SetDefault button calls its own row's SetDefault; persistent listeners are copied
        // along when the template is instantiated.
        ButtonTo("SetDefault", view.transform, view.SetDefault);
        view.gameObject.SetActive(false);
        SetSerialized(manager, "MapSelectionViewPrefab", view);
        root.SetActive(true);
        return manager;
    }

    /// <summary>
    /// Each corner pivot has a sprite child and a sphere collider.
    /// </summary>
    private static TransformPivot Pivot(string name, Transform parent)
    {
        TransformPivot pivot = Child(name, parent).gameObject.AddComponent<TransformPivot>();
        pivot.s_renderer = Child("Sprite", pivot.transform).gameObject.AddComponent<SpriteRenderer>();
        pivot.col = pivot.gameObject.AddComponent<SphereCollider>();
        return pivot;
    }

    /// <summary>
    /// Compares each point within half a unit on both axes, the error a click's screen-to-map round
    /// trip may add; the message names the first point that differs.
    /// </summary>
    private static void AssertCoordinates((float x, float y)[] expected, List<Vector2> actual)
    {
        Assert.Equal(expected.Length, actual.Count);
        for (int i = 0; i < expected.Length; i++)
        {
            Assert.True(Mathf.Abs(expected[i].x - actual[i].x) < 0.5f && Mathf.Abs(expected[i].y - actual[i].y) < 0.5f,
                "expected " + expected[i] + " but was " + actual[i]);
        }
    }

    // ---- the editor scene ----

    private sealed class MapEditor
    {
        public EditorHaritaModulu Module;
        public EditorCamera Camera;
        public SceneData Scene;
        public ZoomScriptableData ZoomData;
        public GameObject FixButton;
        public GameObject PriorityToggle;
    }

    // An own presentation (id 1) with one scene, open in the editor as Static.LoadEditor and the scene list leave
    // it, then the Editor scene with its map objects.
    private static MapEditor LoadMapEditor(params MapMarkerData[] markers)
    {
        // Presentation and scene both have id 1 and are owned by UserId, so the editor treats them
        // as the user's own.
        var present = new PresentData { Id = 1, Name = "Sunum", UserId = UserId };
        var scene = new SceneData { Id = 1, Name = "Sahne", UserId = UserId, ParentGroup = present.RootGroup };
        present.RootGroup.Scenes.Add(scene);
        // The markers are added before loading, so the module builds their views at Refresh.
        scene.MapData.MapMarkers.AddRange(markers);
        Static.ActivePresent = present;
        SceneListView.ActiveScene = scene;
        Static.IsEditor = true;

        var map = new MapEditor { Scene = scene };
        // The builder runs when the Editor scene, index 2, is loaded.
        Player.RegisterScene(STR.SceneEditor, 2, () => BuildEditorScene(map));
        SceneManager.LoadScene(STR.SceneEditor);
        Player.RunFrames(2);
        // As the scene list does when a scene is opened.
        SingletonBase<EditorHaritaModulu>.Refresh();
        // The camera flies to the scene's markers (or the start view) within a second.
        Player.RunFrames(40);
        return map;
    }

    /// <summary>
    /// Builds the objects the map jobs reach, in the order they depend on: event system and canvas
    /// first, since the popups, marker zone and toolbox sit on the canvas; then settings, map
    /// origin and ground, camera, marker prefabs, the module that ties them together, the toolbox
    /// and the inspector.
    /// </summary>
    private static void BuildEditorScene(MapEditor map)
    {
        EventSystem eventSystem = new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = Ui<Canvas>("Canvas", null);
        GraphicRaycaster raycaster = canvas.gameObject.AddComponent<GraphicRaycaster>();
        BuildPopupManager(canvas.transform);

        EditorAyarlari settings = new GameObject("EditorAyarlari").AddComponent<EditorAyarlari>();
        settings.DefaultMarkerColor = Color.red;
        settings.DefaultOutlineColor = Color.white;
        settings.kaydirma_hiz_carpani = 1f;

        MapMarkerZone zone = Ui<MapMarkerZone>("MapMarkerZone", canvas.transform);
        zone.bot_left = Ui("BotLeft", zone.transform);
        zone.bot_right = Ui("BotRight", zone.transform);
        zone.top_center = Ui("TopCenter", zone.transform);
        // The marker zone spans the whole screen.
        zone.marker_boyutu = new Vector2Int(64, 64);
        zone.canvas = canvas;
        zone.rectTransform = zone.GetComponent<RectTransform>();
        zone.rectTransform.sizeDelta = new Vector2(Screen.width, Screen.height);

        // The map streamer only gives the map origin here: no tiles are streamed.
        MapStreamer streamer = new GameObject("MapStreamer").AddComponent<MapStreamer>();
        // Camera distance to zoom level; Awake turns it round into zoom level to altitude.
        streamer.ratios = new AnimationCurve(new Keyframe(100f, 17f), new Keyframe(1000f, 13f));
        // One ZoomData asset is shared by streamer and module, so a RaiseChanged on it reaches
        // both, as the Google Maps test needs.
        map.ZoomData = ScriptableObject.CreateInstance<ZoomScriptableData>();
        streamer.ZoomData = map.ZoomData;
        streamer.Origin = new GameObject("Origin").transform;
        // Disabled, so no tiles are streamed; the tile test enables it.
        streamer.enabled = false;
        GameObject ground = new GameObject("Map");
        ground.tag = "Map";
        BoxCollider groundCollider = ground.AddComponent<BoxCollider>();
        // A million-unit box whose top face is at y = 0 (centre -0.5, height 1), so rays from the
        // camera hit the map plane at height 0 wherever the tests click.
        groundCollider.size = new Vector3(1000000f, 1f, 1000000f);
        groundCollider.center = new Vector3(0f, -0.5f, 0f);

        map.Camera = BuildCameraRig();

        GameObject groupPins = new GameObject("GroupPins");
        groupPins.AddComponent<GroupPinResourceHandler>();
        GroupPinFactory groupPinFactory = groupPins.AddComponent<GroupPinFactory>();

        MarkerListView list = Ui<MarkerListView>("MarkerList", canvas.transform);
        list.SelectAllButton = Ui<Button>("SelectAll", list.transform);
        GameObject itemRoot = PrefabRoot("MarkerListItemView");
        MarkerListItemView item = itemRoot.AddComponent<MarkerListItemView>();
        SetSerialized(item, "NameLabel", Ui<TextMeshProUGUI>("Name", itemRoot.transform));
        SetSerialized(item, "Icon", Ui<Image>("Icon", itemRoot.transform));
        SetSerialized(item, "SelectionIndicatorImage", Ui("Selected", itemRoot.transform));
        // The list item prefab, registered and set as the list's template.
        SetSerialized(list, "MarkerListItemViewTemplate", RegisterPrefab(item));
        SetSerialized(list, "MarkerListItemViewContent", Ui("Content", list.transform).transform);

        GostergeModulu markerPanel = Ui<GostergeModulu>("GostergeModulu", canvas.transform);
        markerPanel.yapistir_button = Ui<Button>("Paste", markerPanel.transform);
        GostergeSecimModulu selectionPanel = Ui<GostergeSecimModulu>("GostergeSecimModulu", canvas.transform);
        Button fix = Ui<Button>("FixButton", selectionPanel.transform);
        // Persistent listeners, wired as a scene file would: the fix button calls
        // tiklandi_sabitle, and the toggle passes its bool to tiklandi_gorunurluk.
        Player.AddPersistentListener(fix.onClick, selectionPanel.tiklandi_sabitle);
        map.FixButton = fix.gameObject;
        Toggle priority = Ui<Toggle>("PriorityToggle", selectionPanel.transform);
        Player.AddPersistentListener<bool>(priority.onValueChanged, selectionPanel.tiklandi_gorunurluk);
        map.PriorityToggle = priority.gameObject;

        GameObject moduleObject = new GameObject("EditorHaritaModulu");
        EditorHaritaModulu module = moduleObject.AddComponent<EditorHaritaModulu>();
        map.Module = module;
        module.graphicRaycaster = raycaster;
        module.eventSystem = eventSystem;
        // Map markers are parented under the map origin.
        module.MapMarkersContainer = streamer.Origin;
        Cizgi line = LinePrefab();
        module.cizgiTaslagi = line;
        module.noktaTaslagi = PointPrefab();
        module.MapMarkerPrefab = MarkerPrefab(line);
        // The cursor object starts hidden; the line test sees it shown near a selected path.
        module.imlec = new GameObject("Imlec").AddComponent<Imlec>();
        module.imlec.gameObject.SetActive(false);
        module.fare_metni = Ui("MouseText", canvas.transform);
        module.CameraFunctionsPanel = Ui("CameraFunctions", canvas.transform);
        module.CameraControlToggle = Ui<LeanToggle>("CameraControlToggle", module.CameraFunctionsPanel.transform);
        module.ViewSceneGameObject = Ui("ViewScene", canvas.transform);
        SetSerialized(module, "groupPinFactory", groupPinFactory);
        SetSerialized(module, "ZoomData", map.ZoomData);
        SetSerialized(module, "pinCreationHelper", moduleObject.AddComponent<PinCreationHelper>());

        GameObject toolboxObject = Ui("Toolbox", canvas.transform);
        ToolBoxBehaviour toolbox = toolboxObject.AddComponent<ToolBoxBehaviour>();
        SetSerialized(toolbox, "ToolboxGeneralToggleGroup", toolboxObject.AddComponent<ToggleGroup>());
        SetSerialized(toolbox, "gostergeSecimModulu", selectionPanel);
        ToolboxBehaviourHelper toolboxHelper = moduleObject.AddComponent<ToolboxBehaviourHelper>();
        SetSerialized(toolboxHelper, "toolBoxBehaviour", toolbox);
        SetSerialized(module, "toolboxBehaviourHelper", toolboxHelper);
        // The toolbox views and the inspector are registered while the scene is built, before the
        // toolbox and the windows look for them.
        RegisterToolboxViews();
        BuildInspector();
        // The toolbox icon list (the icons themselves are art, not here).
        Player.RegisterResource("Icons/Toolbox/toolbox_icons", new TextAsset(
            "selection_tool,area_selection_tool,pin_tool,poi_icon,path_point_icon,magic_tool,color_bucket_icon,line_tool,shape_icon,text_icon,kmli_icon,group_icon"));
    }

    // The camera rig: the planar transform moves over the map, the altitude transform under it holds the height,
    // the camera under that looks straight down (north up).
    private static EditorCamera BuildCameraRig()
    {
        EditorCamera rig = new GameObject("EditorCamera").AddComponent<EditorCamera>();
        rig.PlanarTransform = Child("Planar", rig.transform);
        rig.AltitudeTransform = Child("Altitude", rig.PlanarTransform);
        rig.Camera = Child("MainCamera", rig.AltitudeTransform).gameObject.AddComponent<Camera>();
        rig.Camera.gameObject.tag = "MainCamera";
        // A 90° pitch turns the camera from looking along +z to looking down −y, with +z as screen
        // up.
        rig.Camera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        rig.Camera.farClipPlane = 100000f;
        rig.ScannerPlanarTransform = new GameObject("ScannerPlanar").transform;
        rig.ScannerAltitudeTransform = Child("ScannerAltitude", rig.ScannerPlanarTransform);
        rig.MovementCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        rig.ZoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(0.7f, 1f), new Keyframe(1f, 1f));
        // Heights 100 and 1000 are what the camera tests expect for a single pin and for a scene
        // without markers.
        rig.MinimumAltitude = 100f;
        rig.MaximumAltitude = 1000f;
        rig.TransitionSeconds = 10f;
        rig.MinimumTransitionSeconds = 0.5f;
        // Transitions are clamped between 0.5 and 1 second.
        rig.MaximumTransitionSeconds = 1f;
        return rig;
    }

    // A map point: its sphere collider, the visual it shows, the selection mark, and its text, picture and shape
    // helpers; the visuals of each marker type are prefabs named after their type.
    private static Nokta PointPrefab()
    {
        GameObject root = PrefabRoot("Nokta");
        Nokta point = root.AddComponent<Nokta>();
        point.SphereCollider = root.AddComponent<SphereCollider>();
        // EmptyVisual is only the starting visual; placing a marker swaps in an instance of the
        // visual for its type, such as PinVisual(Clone).
        point.aktifGorsel = Visual("EmptyVisual");
        point.aktifGorsel.transform.SetParent(root.transform, false);
        point.secimGostergesi = Child("Selection", root.transform).gameObject;
        point.pin_gorseli = PrefabVisual("PinVisual");
        point.hat_noktasi_gorseli = PrefabVisual("LinePointVisual");
        // The presentation line point uses the same prefab as the editor's line point.
        point.hat_noktasi_sunum = point.hat_noktasi_gorseli;
        point.sabit_pin_gorseli = PrefabVisual("POIVisual");
        point.durak_gorseli = PrefabVisual("StopVisual");
        point.PointText = Child("Text", root.transform).gameObject.AddComponent<PointTextHandler>();
        SetSerialized(point.PointText, "Text", point.PointText.gameObject.AddComponent<TextMeshProUGUI>());
        point.PointImage = Child("Image", root.transform).gameObject.AddComponent<pointImageHandler>();
        SetSerialized(point.PointImage, "ImageRenderer", point.PointImage.gameObject.AddComponent<SpriteRenderer>());
        point.PointShape = Child("Shape", root.transform).gameObject.AddComponent<PointShapeHandler>();
        point.PointShape.PinShapeViewHandlerView = point.PointShape.gameObject.AddComponent<PinShapeViewHandlerView>();
        point.PointShape.PinShapeViewHandlerView.ShapeSpriteRenderer = point.PointShape.gameObject.AddComponent<SpriteRenderer>();
        GameObject moveRoot = PrefabRoot("MoveHandler");
        MapMarkerPointEditorMoveHandler move = moveRoot.AddComponent<MapMarkerPointEditorMoveHandler>();
        SetSerialized(move, "Canvas", moveRoot.AddComponent<Canvas>());
        // The move handler is its own prefab, set as the point's template.
        SetSerialized(point, "MoveHandlerTemplate", RegisterPrefab(move));
        return RegisterPrefab(point);
    }

    /// <summary>
    /// A sprite with a child sprite named Pin, the shape all marker visuals share here.
    /// </summary>
    private static GameObject Visual(string name)
    {
        GameObject visual = new GameObject(name);
        visual.AddComponent<SpriteRenderer>();
        Child("Pin", visual.transform).gameObject.AddComponent<SpriteRenderer>();
        return visual;
    }

    /// <summary>
    /// Inactive and registered as a prefab, so the point makes copies of it on demand.
    /// </summary>
    private static GameObject PrefabVisual(string name)
    {
        GameObject visual = Visual(name);
        visual.SetActive(false);
        return RegisterPrefab(visual.transform).gameObject;
    }

    /// <summary>
    /// Two-position line renderers for the line and its selection outline.
    /// </summary>
    private static Cizgi LinePrefab()
    {
        GameObject root = PrefabRoot("Cizgi");
        Cizgi line = root.AddComponent<Cizgi>();
        line.lineRenderer = root.AddComponent<LineRenderer>();
        line.lineRenderer.positionCount = 2;
        line.lineRenderer.sharedMaterial = new Material(Shader.Find("Sprites/Default"));
        line.lineRenderer_secimGostergesi = Child("Selection", root.transform).gameObject.AddComponent<LineRenderer>();
        line.lineRenderer_secimGostergesi.positionCount = 2;
        return RegisterPrefab(line);
    }

    /// <summary>
    /// The same Cizgi prefab serves both the editor and presentation line templates.
    /// </summary>
    private static MapMarker MarkerPrefab(Cizgi line)
    {
        GameObject root = PrefabRoot("MapMarker");
        MapMarker marker = root.AddComponent<MapMarker>();
        marker.bolge_mesh = root.AddComponent<MeshRenderer>();
        marker.bolge_mesh.sharedMaterial = new Material(Shader.Find("Standard"));
        marker.outlineRenderer = root.AddComponent<LineRenderer>();
        marker.cizgiTaslagi = line;
        marker.sunumCizgiTaslagi = line;
        return RegisterPrefab(marker);
    }

    // The toolbox's view prefabs in Resources/ToolboxResources: category views with their title and tool
    // content, the toggle view of the selectable tools (its second child holds the tooltip), the colour bucket
    // and the click tools.
    private static void RegisterToolboxViews()
    {
        foreach (string name in new[] { "GridCategoryView", "VerticalCategoryView" })
        {
            GameObject root = PrefabRoot(name);
            CategoryView view = root.AddComponent<CategoryView>();
            view.TitleLabel = Ui<TextMeshProUGUI>("Title", root.transform);
            view.ToolContent = Ui("Tools", root.transform).transform;
            // Registered under its resource path in ToolboxResources, then activated.
            Player.RegisterResource("ToolboxResources/Category/" + name, root);
            root.SetActive(true);
        }

        GameObject toggleRoot = PrefabRoot("SelectableToolView");
        SelectableToolView toggleView = toggleRoot.AddComponent<SelectableToolView>();
        toggleView.IconImage = Ui<Image>("Icon", toggleRoot.transform);
        // The tooltip must be the second child, after Icon, where ToolToggle looks for it.
        Ui<YardimMesaji>("Tooltip", toggleRoot.transform);
        toggleView.Toggle = toggleRoot.AddComponent<Toggle>();
        Player.RegisterResource("ToolboxResources/Tool/SelectableToolView", toggleRoot);
        toggleRoot.SetActive(true);

        GameObject bucketRoot = PrefabRoot("ColorBucketToolView");
        ColorBucketToolView bucket = bucketRoot.AddComponent<ColorBucketToolView>();
        bucket.IconImage = Ui<Image>("Icon", bucketRoot.transform);
        bucket.ColorBox = Ui<Image>("ColorBox", bucketRoot.transform);
        SetSerialized(bucket, "SelectColorButton", bucketRoot.AddComponent<Button>());
        Player.RegisterResource("ToolboxResources/Tool/ColorBucketToolView", bucketRoot);
        bucketRoot.SetActive(true);

        GameObject clickRoot = PrefabRoot("ClickToolView");
        ClickToolView click = clickRoot.AddComponent<ClickToolView>();
        click.IconImage = Ui<Image>("Icon", clickRoot.transform);
        click.ClickButton = clickRoot.AddComponent<Button>();
        Player.RegisterResource("ToolboxResources/Tool/ClickToolView", clickRoot);
        clickRoot.SetActive(true);
    }

    // The inspector with its window prefab and the element prefabs the map jobs add to windows.
    private static void BuildInspector()
    {
        GameObject windowRoot = PrefabRoot("InspectWindow");
        InspectWindow window = windowRoot.AddComponent<InspectWindow>();
        window.Container = Ui("Container", windowRoot.transform).transform;
        SetSerialized(window, "ExitButton", Ui<Button>("Exit", windowRoot.transform));
        SetSerialized(window, "Title", Ui<TextMeshProUGUI>("Title", windowRoot.transform));
        RuntimeInspectEditor inspector = new GameObject("RuntimeInspectEditor").AddComponent<RuntimeInspectEditor>();
        inspector.WindowPrefab = RegisterPrefab(window);

        GameObject pickerRoot = PrefabRoot("InspectBigColorPicker");
        InspectBigColorPicker picker = pickerRoot.AddComponent<InspectBigColorPicker>();
        // Four sliders set into fields named slider + "Slider"; the colour test finds Hue and
        // Saturation again by these object names.
        foreach (string slider in new[] { "Hue", "Saturation", "Value", "Alpha" })
        {
            SetSerialized(picker, slider + "Slider", Ui<Slider>(slider, pickerRoot.transform));
        }
        SetSerialized(picker, "Preview", Ui<Image>("Preview", pickerRoot.transform));
        GameObject inputRoot = PrefabRoot("InspectInputText");
        InspectInputText input = inputRoot.AddComponent<InspectInputText>();
        SetSerialized(input, "InputField", Ui<InputField>("Input", inputRoot.transform));
        SetSerialized(input, "TitleText", Ui<TextMeshProUGUI>("Title", inputRoot.transform));

        GameObject iconRoot = PrefabRoot("InspectIconPicker");
        InspectIconPicker icon = iconRoot.AddComponent<InspectIconPicker>();
        SetSerialized(icon, "Button", iconRoot.AddComponent<Button>());
        SetSerialized(icon, "Icon", Ui<Image>("Icon", iconRoot.transform));
        // The three element prefabs the inspector can add to its windows.
        SetSerialized(inspector, "InspectorElements", new List<InspectElement> { RegisterPrefab(picker), RegisterPrefab(input), RegisterPrefab(icon) });
    }

    // The editor canvas's popup manager with its view prefab.
    private static void BuildPopupManager(Transform canvas)
    {
        GameObject viewRoot = PrefabRoot("PopupView");
        PopupView view = viewRoot.AddComponent<PopupView>();
        view.ImageBackground = viewRoot.AddComponent<Image>();
        view.TextTitle = Ui<TextMeshProUGUI>("Title", viewRoot.transform);
        view.ImageIcon = Ui<Image>("Icon", viewRoot.transform);
        view.Shiny = viewRoot.AddComponent<Coffee.UIExtensions.UIShiny>();
        PopupManager manager = Ui<PopupManager>("Popups", canvas);
        SetSerialized(manager, "ViewPrefab", RegisterPrefab(view));
        SetSerialized(manager, "DefaultContainer", manager.transform);
    }

    // ---- input ----

    // The toolbox toggle whose tooltip names the tool.
    private static GameObject ToolToggle(string toolName)
    {
        // First throws if no tooltip matches, so a wrong tool name fails at once.
        return Object.FindObjectsOfType<SelectableToolView>()
            .First(view => view.transform.GetChild(1).GetComponent<YardimMesaji>().mesaj == toolName).Toggle.gameObject;
    }

    // The pointer leaves the UI and goes onto the map point (x, z).
    private static void MoveMouseTo(MapEditor map, float x, float z)
    {
        Player.PointAt();
        // The map point goes into world space through the map origin, then the camera projects it
        // to a screen position.
        Player.SetMousePosition(map.Camera.Camera.WorldToScreenPoint(MapStreamer.Instance.Origin.TransformPoint(new Vector3(x, 0f, z))));
        Player.RunFrame();
    }

    private static void RightClickAt(MapEditor map, float x, float z)
    {
        // Two frames follow the press.
        MoveMouseTo(map, x, z);
        Player.PressKey(KeyCode.Mouse1);
        Player.RunFrames(2);
    }

    // A left click, then a pause longer than the camera's double-click time.
    private static void LeftClickAt(MapEditor map, float x, float z)
    {
        MoveMouseTo(map, x, z);
        Player.PressKey(KeyCode.Mouse0);
        Player.RunFrames(10);
    }

    private static void Key(KeyCode key)
    {
        Player.PressKey(key);
        // Three frames let the key's handling run before the next step.
        Player.RunFrames(3);
    }

    private static void CtrlKey(KeyCode key)
    {
        // Ctrl is held across the key press and released afterwards, with one frame for the
        // release.
        Player.SetKey(KeyCode.LeftControl, true);
        Key(key);
        Player.SetKey(KeyCode.LeftControl, false);
        Player.RunFrame();
    }

    // The search box of the editor's map bar with its Go button, result row and nothing-found prefabs.
    private static LocationSearcher LocationSearchBox(MapEditor map)
    {
        LocationSearcher searcher = Ui<LocationSearcher>("LocationSearcher", map.Module.ViewSceneGameObject.transform);
        searcher.InputField = Ui<TMP_InputField>("Input", searcher.transform);
        searcher.SearchResultContent = Ui("Results", searcher.transform).transform;
        searcher.Shiny = Ui<Coffee.UIExtensions.UIShiny>("Shiny", searcher.transform);
        // Go calls OnClickedGo.
        ButtonTo("Go", searcher.transform, searcher.OnClickedGo);
        GameObject rowRoot = PrefabRoot("SearchResultView");
        LocationSearchResultView row = rowRoot.AddComponent<LocationSearchResultView>();
        row.Title = Ui<TextMeshProUGUI>("Title", rowRoot.transform);
        row.SceneIsNotSelectedHelperText = Ui<TextMeshProUGUI>("SceneIsNotSelected", rowRoot.transform);
        row.SceneIsNotSelectedHelperText.gameObject.SetActive(false);
        row.Button = Ui<Button>("Button", rowRoot.transform);
        row.AddKml = Ui<Button>("AddKml", rowRoot.transform);
        // AddKml starts hidden; rows of administrative places show it.
        row.AddKml.gameObject.SetActive(false);
        searcher.SearchResultViewPrefab = RegisterPrefab(row);
        GameObject nothingFound = PrefabRoot("NothingFound");
        searcher.NothingFoundPrefab = RegisterPrefab(nothingFound.AddComponent<TextMeshProUGUI>());
        Player.RunFrame();
        return searcher;
    }

    private static MapMarkerData Pin(string name, float x, float y)
    {
        // A point marker with one coordinate; x and y are map metres, the y lying along the map's
        // z axis.
        return new MapMarkerData { Name = name, MarkerType = MarkerType.Point, Coordinates = new List<Vector2> { new Vector2(x, y) } };
    }

    // The text of the warning shown, which is then closed with its button.
    private static string CloseWarning()
    {
        UyariPenceresi warning = Object.FindObjectOfType<UyariPenceresi>();
        string text = warning.mesajKutusu.text;
        // FindObjectOfType returns null when no warning exists, so a missing warning fails here
        // with a NullReferenceException.
        Player.Click(warning.transform.Find("ButtonClose").gameObject);
        Player.RunFrame();
        return text;
    }

    // ---- small builders ----

    private static GameObject ButtonTo(string name, Transform parent, UnityEngine.Events.UnityAction onClick)
    {
        // A button under the parent with a persistent onClick listener, which copies of it keep.
        Button button = Ui<Button>(name, parent);
        Player.AddPersistentListener(button.onClick, onClick);
        return button.gameObject;
    }

    private static Transform Child(string name, Transform parent)
    {
        Transform child = new GameObject(name).transform;
        // SetParent with false keeps the new object's identity local transform, so the child sits
        // at its parent's origin.
        child.SetParent(parent, false);
        return child;
    }

    // A [SerializeField] private reference, set as the scene file sets it.
    private static void SetSerialized(object target, string fieldName, object value)
    {
        Type type = target.GetType();
        FieldInfo field = null;
        // GetField with NonPublic does not return private fields declared in base classes, so the
        // loop walks up the BaseType chain until the field is found.
        while (field == null && type != null)
        {
            field = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        // A name found on no type leaves field null, and SetValue then throws.
        field.SetValue(target, value);
    }
}
