/*
 * Drives the editor's selection properties panel end to end in a scripted player. Each test builds
 * a presentation with one scene of markers and opens a hand-built Editor scene. It then selects
 * markers through the marker list's filter toggles and select-all button, clicks the inspector
 * elements the panel added, and asserts on the marker data and on the presentation's changed flag.
 * The constructor resets the player into a fresh temporary folder and clears static selection and
 * inspector state, and Dispose resets again and deletes the folder. Because xUnit builds a new
 * instance for every test, each test starts from this clean state.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Altevel.MetropolisConnect.GroupPin;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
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
/// The marker property jobs through the editor's selection panel (SelectionPropertyDrawer): the outline colour,
/// legend, icon and picture of the markers selected in the marker list. The Editor scene holds only the marker
/// list, the selection module, the panel and the inspector with the element prefabs the panel adds.
/// </summary>
public class MarkerPropertiesJobsTests : IDisposable
{
    /// <summary>
    /// Written into the login response and, in OpenEditor, into the presentation and scene, so the
    /// opened presentation belongs to the logged-in user.
    /// </summary>
    private const int UserId = 7;
    /// <summary>
    /// A unique folder per test instance: created in the constructor, passed to both Player.Reset
    /// calls and deleted with its contents in Dispose.
    /// </summary>
    private readonly string dataFolder;

    public MarkerPropertiesJobsTests()
    {
        // The prefix plus a generated suffix gives each instance its own folder, so tests never
        // see each other's files.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-markerprops-").FullName;
        Player.Reset(dataFolder);
        // These program statics survive Player.Reset: a fresh process starts with no selection, no open scene and
        // no inspector windows.
        PathOf.Initialize();
        Static.ActivePresent = null;
        SceneListView.ActiveScene = null;
        Static.ActiveMapMarkerSelections.Clear();
        Static.ActivePathPointSelections.Clear();
        Static.ActivePOISelections.Clear();
        InspectWindow.TotalWindowCount = 0;
        RuntimeInspectEditor.InstantiatedWindows.Clear();
        // Behind the licence check: what a login of user 7 leaves.
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = UserId, session_token = "s", TeamID = -1 };
        FileWizard.IsLoggedIn = false;
        // Start scenes are registered without the login controller, so the prepared login data
        // above stands in for a real login.
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        // Lets the start scene run two frames before a test opens the editor.
        Player.RunFrames(2);
    }

    public void Dispose()
    {
        // Resets the player before the folder goes, then deletes it recursively, including the PNG
        // a test writes there.
        Player.Reset(dataFolder);
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void PinGetsPictureFromDialog_OutlineColourOfMixedSelectionPaintsOnlyItsPolygons()
    {
        // Marker places corner i at (x + 100i, 0 or 100 alternating). The pin's only corner is
        // (0,0), the park's corners are (0,0), (100,100) and (200,0), and the lake's are (500,0),
        // (600,100) and (700,0).
        MapMarkerData pin = Marker(MarkerType.Point, 1, 0f);
        MapMarkerData park = Marker(MarkerType.Polygon, 3, 0f), lake = Marker(MarkerType.Polygon, 3, 500f);
        MarkerListView list = OpenEditor(pin, park, lake);
        string photo = Path.Combine(dataFolder, "kule.png");
        // A real 8×8 RGBA PNG, so the queued dialog answer points at a loadable picture. The icon
        // name asserted below is this file's name without its extension.
        File.WriteAllBytes(photo, new Texture2D(8, 8, TextureFormat.RGBA32, false).EncodeToPNG());

        // The pin filter, then select all: the pin alone, whose panel offers a picture.
        Player.Click(list.transform.Find("PinFilter").gameObject);
        // Select-all honours the active filter, so only the pin ends up in the selection.
        Player.Click(list.SelectAllButton.gameObject);
        Player.RunFrame();
        Assert.Equal(new[] { pin }, Static.ActiveMapMarkerSelections);
        // Selecting alone must not mark the presentation as changed. Only the picture assignment
        // below does.
        Assert.False(Static.ActivePresent.IsChanged);
        // Queued before the click, so the dialog that the Select button opens returns this path.
        Player.QueueDialogAnswer(photo);
        Player.Click(Object.FindObjectOfType<InspectMediaSelector>().transform.Find("Select").gameObject);
        // Loading the picture takes frames. RunUntil keeps stepping until the icon is valid, and
        // the assertion fails if it gives up.
        Assert.True(Player.RunUntil(() => pin.Icon.IsValid()));
        Assert.Equal("kule", pin.Icon.Name);
        Assert.True(Static.ActivePresent.IsChanged);

        // The area filter, then select all: pin and polygons; the outline picker paints the polygons only, and
        // the hide-outline and legend options (all-polygon selections only) are not offered.
        Player.Click(list.transform.Find("AreaFilter").gameObject);
        Player.Click(list.SelectAllButton.gameObject);
        Player.RunFrame();
        Assert.Equal(new[] { pin, park, lake }, Static.ActiveMapMarkerSelections);
        Assert.Null(ToggleTitled(STR.HidePolygonOutline));
        Assert.Null(ToggleTitled(STR.VisibleInLejant));
        // The outline picker is the one showing its pencil image. Single throws if no picker or
        // more than one shows it.
        InspectColorPicker outline = Object.FindObjectsOfType<InspectColorPicker>().Single(picker => picker.transform.Find("Pencil").gameObject.activeSelf);
        // Clicking opens the big colour picker window, and one frame lets it appear.
        Player.Click(outline.transform.Find("Button").gameObject);
        Player.RunFrame();
        // The picker starts from the white outline, which is HSV (0,0,1). Raising saturation to 1
        // gives (0,1,1), pure red, which is written to the selected polygons.
        Object.FindObjectOfType<InspectBigColorPicker>().transform.Find("Saturation").GetComponent<Slider>().value = 1f;
        Assert.Equal(Color.red, park.OutlineColor);
        Assert.Equal(Color.red, lake.OutlineColor);
        // The point marker keeps its white outline even though it is part of the selection.
        Assert.Equal(Color.white, pin.OutlineColor);
    }

    [Fact]
    public void GroupPinIsShownInLegendAndTakesTheIconPickedInTheIconWindow()
    {
        // The pin icons of Resources/Icons/Markers (art: blank sprites).
        foreach (string name in new[] { "hastane", "okul" })
        {
            // Blank 4×4 sprites. Only their names matter, because the icon window and the
            // assertions find icons by sprite name.
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            // Registered under the Icons/Markers resource path, so loading that category finds
            // both sprites.
            Player.RegisterResource("Icons/Markers/" + name, sprite);
        }
        MapMarkerData group = Marker(MarkerType.Point, 1, 0f);
        group.IsGroupMarker = true;
        // A group texture id is set up front so the test can check that picking an icon clears it.
        group.GroupTextureId = 2;
        // A second coordinate is added to the one Marker created, giving (0,0) and (50,50).
        group.Coordinates.Add(new Vector2(50f, 50f));
        MarkerListView list = OpenEditor(group);

        Player.Click(list.SelectAllButton.gameObject);
        Player.RunFrame();
        Assert.False(Static.ActivePresent.IsChanged);
        // The legend toggle is offered for this single point selection. Clicking its button sets
        // the marker's legend flag and marks the presentation changed.
        Player.Click(ToggleTitled(STR.VisibleInLejant).transform.Find("Button").gameObject);
        Assert.True(group.VisibleInLejant);
        Assert.True(Static.ActivePresent.IsChanged);

        // Opens the icon window. The frame lets its navigation tabs be built from the
        // NavigationMenuView prefab.
        Player.Click(Object.FindObjectOfType<InspectIconPicker>().gameObject);
        Player.RunFrame();
        // Picks the tab by its label text. Single requires exactly one tab with that label.
        NavigationMenuView pinTab = Object.FindObjectsOfType<NavigationMenuView>().Single(tab => tab.GetComponentInChildren<TMP_Text>().text == STR.Pin_);
        Player.Click(pinTab.gameObject);
        Player.RunFrame();
        // Only images with a sprite are searched, so empty image elements are skipped.
        InspectImage okul = Object.FindObjectsOfType<InspectImage>().Single(image => image.Image.sprite != null && image.Image.sprite.name == "okul");
        Player.Click(okul.transform.Find("Button").gameObject);
        Player.RunFrame();

        // Compares category, index and name in one tuple, so a mismatch in any of the three fails
        // the test.
        Assert.Equal((IconCategory.Markers, 1, "okul"), (group.IconData.Category, group.IconData.CategoryIndex, group.IconData.IconName));
        // Picking a regular icon resets the group texture id from 2 to -1.
        Assert.Equal(-1, group.GroupTextureId);
        // The icon window is gone once an icon has been picked.
        Assert.Null(Object.FindObjectOfType<InspectNavigation>());
    }

    private static MapMarkerData Marker(MarkerType type, int corners, float x)
    {
        var coordinates = Enumerable.Range(0, corners).Select(i => new Vector2(x + i * 100f, i % 2 * 100f)).ToList();
        // White outline as the baseline that the outline test compares against.
        return new MapMarkerData { MarkerType = type, Coordinates = coordinates, OutlineColor = Color.white };
    }

    // The panel's toggle with this title, if it offers one.
    private static InspectToggle ToggleTitled(string title)
    {
        // Returns null when the panel offers no toggle with this title, and throws if two toggles
        // share it.
        return Object.FindObjectsOfType<InspectToggle>().SingleOrDefault(toggle => toggle.transform.Find("Text").GetComponent<TMP_Text>().text == title);
    }

    // ---- the editor scene ----

    // An own presentation with one scene holding the markers, open in the editor; its marker list filled as the
    // editor's header module does when a scene opens.
    private static MarkerListView OpenEditor(params MapMarkerData[] markers)
    {
        var present = new PresentData { Id = 1, Name = "Sunum", UserId = UserId };
        var scene = new SceneData { Id = 1, Name = "Sahne", UserId = UserId, ParentGroup = present.RootGroup };
        present.RootGroup.Scenes.Add(scene);
        scene.MapData.MapMarkers.AddRange(markers);
        Static.ActivePresent = present;
        SceneListView.ActiveScene = scene;
        // The scene opens in editor mode, the mode in which the marker list and selection panel
        // are used.
        Static.IsEditor = true;
        // The picture preview's loading icon (art: a blank placeholder).
        RuntimeAssets.Instance.LoadingIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);

        // BuildEditorScene runs whenever this scene name is loaded, standing in for the editor
        // scene's content.
        Player.RegisterScene(STR.SceneEditor, 2, BuildEditorScene);
        SceneManager.LoadScene(STR.SceneEditor);
        Player.RunFrames(2);
        // Called after the two frames so MarkerListView.Instance is set and the row template is
        // wired before the list fills.
        MarkerListView.Instance.UpdateView();
        return MarkerListView.Instance;
    }

    private static void BuildEditorScene()
    {
        // Unity UI needs one EventSystem in the scene for pointer input.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Canvas canvas = Ui<Canvas>("Canvas", null);
        BuildProgressOverlay();
        GameObject groupPins = new GameObject("GroupPins");
        groupPins.AddComponent<GroupPinResourceHandler>();
        // GroupPinFactory is created here, before the panel below looks it up with
        // FindObjectOfType.
        groupPins.AddComponent<GroupPinFactory>();

        // The marker list: select-all, the pin and area filters, the row template.
        MarkerListView list = Ui<MarkerListView>("MarkerList", canvas.transform);
        list.SelectAllButton = Ui<Button>("SelectAll", list.transform);
        // Filter order is pin, line, area. Tests reach the pin and area toggles by object name,
        // not by position in this list.
        SetSerialized(list, "FilterToggles", new List<Toggle> { Ui<Toggle>("PinFilter", list.transform), Ui<Toggle>("LineFilter", list.transform), Ui<Toggle>("AreaFilter", list.transform) });
        GameObject itemRoot = PrefabRoot("MarkerListItemView");
        MarkerListItemView item = itemRoot.AddComponent<MarkerListItemView>();
        SetSerialized(item, "NameLabel", Ui<TextMeshProUGUI>("Name", itemRoot.transform));
        SetSerialized(item, "Icon", Ui<Image>("Icon", itemRoot.transform));
        SetSerialized(item, "SelectionIndicatorImage", Ui("Selected", itemRoot.transform));
        // RegisterPrefab returns the registered prefab, which the list uses as its row template.
        SetSerialized(list, "MarkerListItemViewTemplate", RegisterPrefab(item));
        SetSerialized(list, "MarkerListItemViewContent", Ui("Content", list.transform).transform);

        // The selection module and the properties panel with its tab in the inspector's tab group.
        GostergeSecimModulu selection = Ui<GostergeSecimModulu>("GostergeSecimModulu", canvas.transform);
        SelectionPropertyDrawer drawer = Ui<SelectionPropertyDrawer>("SelectionProperties", canvas.transform);
        drawer.GostergeSecimModulu = selection;
        drawer.pinFactory = Object.FindObjectOfType<GroupPinFactory>();
        drawer.Container = Ui<InspectContainer>("Properties", drawer.transform);
        // The container parents new elements under its own transform.
        drawer.Container.Container = drawer.Container.transform;
        // The two tabs share one ToggleGroup, so turning one on turns the other off.
        ToggleGroup tabs = drawer.gameObject.AddComponent<ToggleGroup>();
        Ui<Toggle>("ScenesTab", drawer.transform).group = tabs;
        drawer.SelectionTab = Ui<Toggle>("SelectionTab", drawer.transform);
        drawer.SelectionTab.group = tabs;
        BuildInspector();
    }

    // The inspector with its window prefab and the element prefabs the selection panel and its windows add.
    private static void BuildInspector()
    {
        var elements = new List<InspectElement>();
        // Each element gets its own prefab root and is collected into the list that is registered
        // and handed to the inspector at the end.
        T Element<T>(string name) where T : InspectElement
        {
            T element = PrefabRoot(name).AddComponent<T>();
            elements.Add(element);
            return element;
        }

        GameObject windowRoot = PrefabRoot("InspectWindow");
        InspectWindow window = windowRoot.AddComponent<InspectWindow>();
        // Window content is placed under this child.
        window.Container = Ui("Container", windowRoot.transform).transform;
        SetSerialized(window, "ExitButton", Ui<Button>("Exit", windowRoot.transform));
        SetSerialized(window, "Title", Ui<TextMeshProUGUI>("Title", windowRoot.transform));
        RuntimeInspectEditor inspector = new GameObject("RuntimeInspectEditor").AddComponent<RuntimeInspectEditor>();
        inspector.WindowPrefab = RegisterPrefab(window);

        foreach (InspectContainer container in new InspectContainer[] { Element<InspectVerticalPanel>("InspectVerticalPanel"),
            Element<InspectHorizontalLayout>("InspectHorizontalLayout"), Element<InspectScrollView>("InspectScrollView"), Element<InspectGridLayout>("InspectGridLayout") })
        {
            container.Container = container.transform;
        }
        // Indices 1 and 3 are the horizontal and grid layouts, following the array order above.
        // Reordering that array breaks these two lines.
        elements[1].gameObject.AddComponent<HorizontalLayoutGroup>();
        elements[3].gameObject.AddComponent<GridLayoutGroup>();

        InspectInputText input = Element<InspectInputText>("InspectInputText");
        SetSerialized(input, "InputField", Ui<InputField>("Input", input.transform));
        SetSerialized(input, "TitleText", Ui<TextMeshProUGUI>("Title", input.transform));

        InspectFloatInput number = Element<InspectFloatInput>("InspectFloatInput");
        var numberView = new FloatInputView();
        SetSerialized(numberView, "inputField", Ui<TMP_InputField>("Input", number.transform));
        SetSerialized(numberView, "titleLabel", Ui<TextMeshProUGUI>("Title", number.transform));
        SetSerialized(number, "View", numberView);

        InspectImage image = Element<InspectImage>("InspectImage");
        SetSerialized(image, "Button", Ui<Button>("Button", image.transform));
        SetSerialized(image, "Background", image.gameObject.AddComponent<Image>());
        image.Image = Ui<Image>("Image", image.transform);

        InspectToggle toggle = Element<InspectToggle>("InspectToggle");
        SetSerialized(toggle, "Button", Ui<Button>("Button", toggle.transform));
        SetSerialized(toggle, "Icon", Ui<Image>("Icon", toggle.transform));
        SetSerialized(toggle, "Text", Ui<TextMeshProUGUI>("Text", toggle.transform));
        SetSerialized(toggle, "Toggle", Ui<Toggle>("Toggle", toggle.transform));

        InspectColorPicker color = Element<InspectColorPicker>("InspectColorPicker");
        SetSerialized(color, "ColorBoxPreview", Ui<Image>("Preview", color.transform));
        SetSerialized(color, "AlphaProgress", Ui<Image>("Alpha", color.transform));
        SetSerialized(color, "PencilImage", Ui<Image>("Pencil", color.transform));
        SetSerialized(color, "BucketImage", Ui<Image>("Bucket", color.transform));
        SetSerialized(color, "Text", Ui<TextMeshProUGUI>("Text", color.transform));
        Button colorButton = Ui<Button>("Button", color.transform);
        // A persistent listener, so a click on the "Button" child reaches the picker's handler, as
        // the outline test relies on.
        Player.AddPersistentListener(colorButton.onClick, color.OnColorPickerButtonClicked);
        SetSerialized(color, "ColorPickerButton", colorButton);

        InspectBigColorPicker bigPicker = Element<InspectBigColorPicker>("InspectBigColorPicker");
        foreach (string slider in new[] { "Hue", "Saturation", "Value", "Alpha" })
        {
            // Builds the field names HueSlider, SaturationSlider, ValueSlider and AlphaSlider,
            // each bound to a child with the short name.
            SetSerialized(bigPicker, slider + "Slider", Ui<Slider>(slider, bigPicker.transform));
        }
        SetSerialized(bigPicker, "Preview", Ui<Image>("Preview", bigPicker.transform));

        InspectMediaSelector media = Element<InspectMediaSelector>("InspectMediaSelector");
        SetSerialized(media, "PreviewImage", Ui<RawImage>("Preview", media.transform));
        SetSerialized(media, "SelectButton", Ui<Button>("Select", media.transform));
        SetSerialized(media, "ShowButton", Ui<Button>("Show", media.transform));
        SetSerialized(media, "TitleText", Ui<TextMeshProUGUI>("Title", media.transform));
        // Set directly, unlike the serialized fields set just above.
        media.DeleteButton = Ui<Button>("Delete", media.transform);

        InspectLabel label = Element<InspectLabel>("InspectLabel");
        SetSerialized(label, "Label", Ui<TextMeshProUGUI>("Label", label.transform));

        InspectIconPicker icon = Element<InspectIconPicker>("InspectIconPicker");
        SetSerialized(icon, "Button", icon.gameObject.AddComponent<Button>());
        SetSerialized(icon, "Icon", Ui<Image>("Icon", icon.transform));

        // The icon window's tabs: one menu toggle per category (its prefab), the drawn category below.
        InspectNavigation navigation = Element<InspectNavigation>("InspectNavigation");
        // The tab template is a separate prefab, registered through MenuItemView below, not part
        // of the element list.
        NavigationMenuView tab = PrefabRoot("NavigationMenuView").AddComponent<NavigationMenuView>();
        SetSerialized(tab, "NameLabel", Ui<TextMeshProUGUI>("Name", tab.transform));
        SetSerialized(tab, "MenuToggle", tab.gameObject.AddComponent<Toggle>());
        Transform content = Ui("Content", navigation.transform).transform;
        // The drawn category is laid out vertically under this content object.
        content.gameObject.AddComponent<VerticalLayoutGroup>();
        SetSerialized(navigation, "View", new NavigationView
        {
            Content = content,
            MenuItemContent = Ui("Tabs", navigation.transform).transform,
            MenuItemView = RegisterPrefab(tab),
            MenuItemToggleGroup = navigation.gameObject.AddComponent<ToggleGroup>()
        });

        // Every collected element, containers included, is registered as a prefab before the list
        // is assigned to the inspector.
        elements.ForEach(element => RegisterPrefab(element));
        SetSerialized(inspector, "InspectorElements", elements);
    }
}
