/*
 * Opens the settings panel from a hand-built Home scene and drives its user, keyboard, graphics
 * and map pages through their controls. Each test then checks the static settings, PlayerPrefs and
 * the saved PlayerPrefs.json file. OpenSettings loads the start scene without login, puts a
 * hand-built Settings prefab on Tools, registers a Home scene with the settings button and
 * inspector, then clicks the button. SettingsPrefab and InspectElements assemble those prefabs
 * from UI pieces, filling private serialized fields by name. ResetStatics clears cached private
 * statics by reflection before and after each test, because they live for the whole process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DG.Tweening;
using Lean.Gui;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Start.StartScenes;

/// <summary>
/// The settings pages not covered by LoginAndSettingsJobsTests: the user, keyboard, graphics and map pages, opened
/// from the Home scene's settings button, their rows drawn from the panel's setting inputs and the inspector's
/// element prefabs.
/// </summary>
public class SettingsPagesJobsTests : IDisposable
{
    private readonly string dataFolder;

    public SettingsPagesJobsTests()
    {
        // PlayerPrefs.json is written into this folder; the language test checks that it appears
        // there.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-settings-").FullName;
        Player.Reset(dataFolder);
        ResetStatics();
        // English, whatever the machine's culture.
        PlayerPrefs.SetInt("LANGUAGE_PREF_KEY", 1);
    }

    public void Dispose()
    {
        // The caches are cleared again so this test's stored values do not stay in them after it
        // ends.
        ResetStatics();
        Player.Reset(dataFolder);
        Directory.Delete(dataFolder, true);
    }

    // Caches of stored settings that a fresh process starts without; the pages fill them.
    private static void ResetStatics()
    {
        // The float field is given -1f, because FieldInfo.SetValue does not convert a boxed int to
        // float.
        SetStatic(typeof(InitConfig), "languageValue", -1);
        SetStatic(typeof(UserSettings), "showOutlineOnImages", -1);
        SetStatic(typeof(UserSettings), "IsActiveMicrophone", -1);
        SetStatic(typeof(MapSettings), "singlePinCameraViewAltitude", -1f);
        SetStatic(typeof(KeyboardSettings), "KeySession", null);
    }

    private static void SetStatic(Type type, string name, object value)
    {
        // Only private static fields are found; a misspelt name makes GetField return null and
        // this line throw.
        type.GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
    }

    [Fact]
    public void UserPageStoresPresentModeDownloadLimitResolutionEaseOutlineAndLanguageChoiceReloadsHome()
    {
        Settings settings = OpenSettings();
        // The menu shows one item per entry in the panel's Items list, in that order.
        Assert.Equal(new[] { STR.User, STR.Keys, STR.Graphics, STR.Map },
            settings.GetComponentsInChildren<SettingsMenuItem>().Select(item => item.GetComponentInChildren<TextMeshProUGUI>().text));
        Assert.Equal(STR.UserSettings, settings.TitleText.text);

        // The rows in order: present mode, parallel downloads, image resolution, animation, favourites, count, ease, ...
        TMP_Dropdown[] rows = settings.GetComponentsInChildren<IN_InspectDropdown>().Select(row => row.GetComponentInChildren<TMP_Dropdown>()).ToArray();
        // Rows 0, 1, 2 and 6 start at 0, 1, 0 and 3. Setting a TMP_Dropdown's value raises its
        // change event at once, so the statics below update without running frames.
        Assert.Equal(new[] { 0, 1, 0, 3 }, new[] { rows[0], rows[1], rows[2], rows[6] }.Select(row => row.value));
        rows[0].value = (int)PresentMode.NORMAL;
        rows[1].value = (int)ParallelDownloadLimit.HIGH;
        rows[2].value = (int)ImageResolutionDefinition.Low;
        rows[6].value = (int)Ease.InOutSine;
        Assert.Equal(PresentMode.NORMAL, UserSettings.SelectedPresentMode);
        Assert.Equal(ParallelDownloadLimit.HIGH, UserSettings.ParallelDownloadLimit);
        Assert.Equal(ImageResolutionDefinition.Low, UserSettings.ImageResolutionLimit);
        Assert.Equal(Ease.InOutSine, UserSettings.FixedPointEasing);

        // The outline toggle is picked by its label, since the page holds several toggles; its
        // clickable part is the child named Button.
        InspectToggle outline = settings.GetComponentsInChildren<InspectToggle>().First(t => t.GetComponentInChildren<TextMeshProUGUI>().text == STR.ShowImageOutlineAtGallery);
        Player.Click(outline.transform.Find("Button").gameObject);
        Assert.True(UserSettings.ShowOutlineOnImages);
        Assert.Equal(1, PlayerPrefs.GetInt("ShowOutlineOnImages", 0));

        // Choosing Turkish stores it at once and reloads the Home scene, which closes the panel.
        SettingsController controller = UnityEngine.Object.FindObjectOfType<SettingsController>();
        InspectDropdown language = settings.GetComponentInChildren<InspectDropdown>();
        // 1 is the English choice written in the constructor.
        Assert.Equal(1, language.Value);
        language.GetComponentInChildren<TMP_Dropdown>().value = 0;
        Assert.True(Tools.GetInitConfig().IsTurkish);
        Assert.Equal(0, PlayerPrefs.GetInt("LANGUAGE_PREF_KEY", 0));
        // The file exists without any frame having run, so the language choice is saved to disk at
        // once.
        Assert.True(File.Exists(Path.Combine(dataFolder, "PlayerPrefs.json")));
        // A destroyed Unity object compares equal to null, so this waits until the old Home scene
        // is gone and a new one is loaded.
        Assert.True(Player.RunUntil(() => controller == null && UnityEngine.Object.FindObjectOfType<SettingsController>() != null));
        Assert.Empty(UnityEngine.Object.FindObjectsOfType<Settings>());

        Player.Click(GameObject.Find("ButtonSettings"));
        Player.RunFrames(2);
        settings = Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>());
        Assert.Equal(0, settings.GetComponentInChildren<InspectDropdown>().Value);
        // After the reload, the parallel download limit chosen earlier is still shown on the
        // reopened panel.
        Assert.Equal(ParallelDownloadLimit.HIGH, (ParallelDownloadLimit)settings.GetComponentsInChildren<IN_InspectDropdown>()[1].GetComponentInChildren<TMP_Dropdown>().value);
    }

    [Fact]
    public void KeyboardPageRebindsKeySavesItOnCloseAndGetKeyDownUsesIt_DefaultsRestoreOnConfirm()
    {
        // Index 1 in the menu is the keyboard page.
        Settings settings = ShowPage(OpenSettings(), 1);
        Assert.Equal(STR.KeySettings, settings.TitleText.text);
        IN_KeyInputView[] rows = settings.GetComponentsInChildren<IN_KeyInputView>();
        Assert.Equal(new[] { "Left", "Right", "Media Full Screen", "Video Play/Pause", "Navigation", "Break" }, rows.Select(row => row.Title.text));
        Assert.Equal(STR.LeftArrowKey, rows[0].FirstInput.Text.text);

        // The left binding's first key becomes A; Delete is refused; A in the second slot clears it from the first.
        Player.Click(rows[0].FirstInput.Button.gameObject);
        // Clicking a slot puts it into capture mode, which shows the prompt until a key arrives.
        Assert.Equal(STR.PressAnyKey, rows[0].FirstInput.Text.text);
        Player.PressKey(KeyCode.A);
        Player.RunFrames(2);
        Assert.Equal("A", rows[0].FirstInput.Text.text);
        // KeyDown reads the Left binding, so A now fires it and LeftArrow no longer does.
        Assert.True(KeyDown(KeyCode.A));
        Assert.False(KeyDown(KeyCode.LeftArrow));

        Player.Click(rows[1].SecondaryInput.Button.gameObject);
        Player.PressKey(KeyCode.Delete);
        Player.RunFrames(2);
        // Delete is refused, so the Right binding's second slot keeps PageDown.
        Assert.Equal("PageDown", rows[1].SecondaryInput.Text.text);
        Player.Click(rows[0].SecondaryInput.Button.gameObject);
        Player.PressKey(KeyCode.A);
        Player.RunFrames(2);
        // Binding A into Left's second slot clears it from the first, which then shows None.
        Assert.Equal(new[] { STR.None, "A" }, new[] { rows[0].FirstInput.Text.text, rows[0].SecondaryInput.Text.text });

        // Closing saves the bindings; a fresh start reads them back.
        Player.Click(settings.transform.Find("ButtonClose").gameObject);
        Player.RunFrame();
        // Each binding is stored as an int KeyCode under its name plus _id_1 or _id_2.
        Assert.Equal(new[] { (int)KeyCode.None, (int)KeyCode.A }, new[] { PlayerPrefs.GetInt("Left_id_1", 0), PlayerPrefs.GetInt("Left_id_2", 0) });
        // The file is checked as well, so the binding is on disk and not only in memory.
        Assert.Contains("\"Left_id_2\"", File.ReadAllText(Path.Combine(dataFolder, "PlayerPrefs.json")));
        // Clearing the KeySession cache acts like a fresh start; GetKeyDown then has to read the
        // bindings back from storage.
        SetStatic(typeof(KeyboardSettings), "KeySession", null);
        Assert.True(KeyDown(KeyCode.A));

        // Back to the defaults, after the confirmation.
        Player.Click(GameObject.Find("ButtonSettings"));
        Player.RunFrames(2);
        // Reopening creates a new panel, which starts on the user page, so the keyboard page is
        // chosen again.
        settings = ShowPage(Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>()), 1);
        // The keyboard page's only button row is the one that asks to restore the defaults.
        Player.Click(settings.GetComponentInChildren<IN_OnlyButton>().GetComponentInChildren<Button>().gameObject);
        OnayPenceresi confirm = Assert.Single(UnityEngine.Object.FindObjectsOfType<OnayPenceresi>());
        Assert.Equal(STR.AskUserIfWantsToClearKeyboardSettings, confirm.onayMetni.text);
        Player.Click(confirm.onayButonu.gameObject);
        Player.RunFrame();
        Assert.Equal((int)KeyCode.LeftArrow, PlayerPrefs.GetInt("Left_id_1", 0));
        // After the confirmation, the page is rebuilt with a single key selector showing the
        // default left key.
        Assert.Equal(STR.LeftArrowKey, Assert.Single(settings.GetComponentsInChildren<IN_KeySelector>()).GetComponentInChildren<IN_KeyInputView>().FirstInput.Text.text);
    }

    [Fact]
    public void GraphicsPageSetsVsyncWithWarningFullScreenAndPostProcessing()
    {
        Settings settings = ShowPage(OpenSettings(), 2);
        Assert.Equal(STR.GraphicsSettings, settings.TitleText.text);
        // The graphics page's first dropdown is vSync.
        TMP_Dropdown vsync = settings.GetComponentInChildren<IN_InspectDropdown>().GetComponentInChildren<TMP_Dropdown>();
        Assert.Equal(0, vsync.value);

        // A vSync count above 0 warns of the cost; back at 0 the warning is blanked.
        vsync.value = 2;
        // The count is applied to QualitySettings and stored under VsyncCount in the same call.
        Assert.Equal(2, QualitySettings.vSyncCount);
        Assert.Equal(2, PlayerPrefs.GetInt("VsyncCount", 0));
        // The page has exactly one text row, which is the warning.
        TextMeshProUGUI warning = settings.GetComponentsInChildren<IN_OnlyText>().Single().GetComponentInChildren<TextMeshProUGUI>();
        Assert.Contains("Vsync", warning.text);
        vsync.value = 0;
        Assert.Equal(0, QualitySettings.vSyncCount);
        // At 0 the warning text is set to empty; the row itself stays.
        Assert.Equal(string.Empty, warning.text);

        InspectToggle[] toggles = settings.GetComponentsInChildren<InspectToggle>();
        // Full screen starts off and post-processing starts on.
        Assert.Equal(new[] { false, true }, toggles.Select(toggle => toggle.IsOn));
        Player.Click(toggles[0].transform.Find("Button").gameObject);
        Assert.True(Screen.fullScreen);
        Assert.True(toggles[0].IsOn);
        Player.Click(toggles[1].transform.Find("Button").gameObject);
        Assert.False(GraphicSettings.IsPostProcessingOn);
        Assert.Equal(0, PlayerPrefs.GetInt("IsPostProcessingOn", 0));
    }

    [Fact]
    public void MapPageStoresCameraDurationPinAltitudeAndRotation()
    {
        // Index 3 in the menu is the map page.
        Settings settings = ShowPage(OpenSettings(), 3);
        Assert.Equal(STR.MapSettings, settings.TitleText.text);
        Slider[] sliders = settings.GetComponentsInChildren<InspectSlider>().Select(slider => slider.GetComponentInChildren<Slider>()).ToArray();
        // The sliders are camera duration and pin altitude: defaults 5 and 2, ranges 3 to 20 and
        // 1.5 to 15.
        Assert.Equal(new[] { 5f, 2f }, sliders.Select(slider => slider.value));
        Assert.Equal(new[] { 3f, 1.5f }, sliders.Select(slider => slider.minValue));
        Assert.Equal(new[] { 20f, 15f }, sliders.Select(slider => slider.maxValue));
        // Setting Slider.value raises onValueChanged, so the values are stored before the next
        // line.
        sliders[0].value = 12;
        sliders[1].value = 7.5f;
        Assert.Equal(12f, PlayerPrefs.GetFloat("MaxCameraDuration", 0f));
        Assert.Equal(7.5f, MapSettings.SinglePinCameraViewAltitude);
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("SinglePinCameraViewAltitude", 0f));

        InspectToggle rotate = settings.GetComponentInChildren<InspectToggle>();
        Assert.True(rotate.IsOn);
        Player.Click(rotate.transform.Find("Button").gameObject);
        Assert.False(MapSettings.CameraRotate);

        // Leaving the page removes its rows.
        ShowPage(settings, 0);
        // Showing another page removes the map page's rows from the panel.
        Assert.Empty(settings.GetComponentsInChildren<InspectSlider>());
    }

    /// <summary>
    /// Clicks the menu item at index, runs one frame to build that page, and returns the same panel
    /// so calls can be chained.
    /// </summary>
    private static Settings ShowPage(Settings settings, int index)
    {
        Player.Click(settings.GetComponentsInChildren<SettingsMenuItem>()[index].GetComponentInChildren<Button>().gameObject);
        Player.RunFrame();
        return settings;
    }

    // Presses the key for a frame and asks whether the left binding went down.
    private static bool KeyDown(KeyCode key)
    {
        // The key is pressed, one frame runs, and the binding is read in that frame. A further
        // frame then runs so the next call starts from a later frame.
        Player.PressKey(key);
        Player.RunFrame();
        bool down = KeyboardSettings.GetKeyDown(Keys.Left);
        Player.RunFrame();
        return down;
    }

    // Behind the licence check: the start's first scene without the login, then a Home scene with the settings
    // button, the inspector and its element prefabs; the settings button opens the panel.
    private static Settings OpenSettings()
    {
        // Registering without the login controller gives the start scene as it is behind the
        // licence check.
        RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
        // Tools.Instance exists only once the start scene has run its frames, so the prefab is set
        // after them.
        Tools.Instance.Settings = SettingsPrefab();
        // The element list is built once and captured by the scene builder, so the reload after a
        // language change reuses the same prefabs.
        List<InspectElement> elements = InspectElements();
        Player.RegisterScene(STR.SceneHome, 2, () =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform root = Ui<Canvas>("HomeCanvas", null).transform;
            SettingsController controller = Ui<SettingsController>("SettingsController", root);
            // The panel is created under the canvas root.
            controller.SettingsContainer = root;
            ButtonTo("ButtonSettings", root, controller.Show);
            // InspectorElements is a private serialized field, so it is filled through
            // SetSerialized.
            SetSerialized(Ui<RuntimeInspectEditor>("RuntimeInspectEditor", root), "InspectorElements", elements);
        });
        SceneManager.LoadScene(STR.SceneHome);
        // The Home scene gets three frames to load and start before its button is clicked.
        Player.RunFrames(3);
        Player.Click(GameObject.Find("ButtonSettings"));
        Player.RunFrames(2);
        return Assert.Single(UnityEngine.Object.FindObjectsOfType<Settings>());
    }

    // The settings panel with the four pages and the setting input prototypes they add.
    private static Settings SettingsPrefab()
    {
        // The Settings panel makes one menu item from this prefab per entry in Items.
        SettingsMenuItem menuItem = PrefabRoot("SettingsMenuItem").AddComponent<SettingsMenuItem>();
        SetSerialized(menuItem, "Text", Ui<TextMeshProUGUI>("Text", menuItem.transform));
        SetSerialized(menuItem, "IconImage", Ui<Image>("Icon", menuItem.transform));
        SetSerialized(menuItem, "Button", Ui<Button>("Button", menuItem.transform));
        SetSerialized(menuItem, "Toggle", menuItem.gameObject.AddComponent<LeanToggle>());

        IN_OnlyText text = PrefabRoot("IN_OnlyText").AddComponent<IN_OnlyText>();
        SetSerialized(text, "Text", Ui<TextMeshProUGUI>("Text", text.transform));
        SetSerialized(text, "defaultColor", Color.white);
        SetSerialized(text, "defaultFontSize", 30f);

        IN_OnlyButton button = PrefabRoot("IN_OnlyButton").AddComponent<IN_OnlyButton>();
        Button rowButton = Ui<Button>("Button", button.transform);
        SetSerialized(button, "Button", rowButton);
        SetSerialized(button, "Text", Ui<TextMeshProUGUI>("Text", rowButton.transform));

        IN_InspectDropdown dropdown = PrefabRoot("IN_InspectDropdown").AddComponent<IN_InspectDropdown>();
        SetSerialized(dropdown, "DropDown", Ui<TMP_Dropdown>("Dropdown", dropdown.transform));
        SetSerialized(dropdown, "Text", Ui<TextMeshProUGUI>("Text", dropdown.transform));

        // A key row has two slots, each a button with its text; the selector creates rows from
        // this prefab under KeyContent.
        IN_KeyInputView keyRow = PrefabRoot("IN_KeyInputView").AddComponent<IN_KeyInputView>();
        keyRow.Title = Ui<TextMeshProUGUI>("Title", keyRow.transform);
        foreach (string slot in new[] { "FirstInput", "SecondaryInput" })
        {
            Button slotButton = Ui<Button>(slot, keyRow.transform);
            SetSerialized(keyRow, slot, new ButtonText { Button = slotButton, Text = Ui<TextMeshProUGUI>("Text", slotButton.transform) });
        }
        IN_KeySelector keys = PrefabRoot("IN_KeySelector").AddComponent<IN_KeySelector>();
        SetSerialized(keys, "KeyInputViewPrefab", RegisterPrefab(keyRow));
        SetSerialized(keys, "KeyContent", Ui("Keys", keys.transform).transform);

        Settings settings = PrefabRoot("Settings").AddComponent<Settings>();
        settings.TitleText = Ui<TextMeshProUGUI>("Title", settings.transform);
        SetSerialized(settings, "MenuItemPrefab", RegisterPrefab(menuItem));
        SetSerialized(settings, "MenuItemContent", Ui<VerticalLayoutGroup>("Menu", settings.transform).transform);
        // The order of Items sets the menu order and so the indices ShowPage uses. The keyboard
        // settings come from Resources, while the other three are fresh instances.
        SetSerialized(settings, "Items", new List<SettingsBehaviour> { ScriptableObject.CreateInstance<UserSettings>(),
            Resources.Load<KeyboardSettings>("Settings/KeyboardSettings"), ScriptableObject.CreateInstance<GraphicSettings>(),
            ScriptableObject.CreateInstance<MapSettings>() });
        settings.SettingInputs = new List<SettingInput> { RegisterPrefab(text), RegisterPrefab(button), RegisterPrefab(dropdown), RegisterPrefab(keys) };
        // The content area is marked only by this tag; no serialized field points to it.
        Ui<VerticalLayoutGroup>("Content", settings.transform).gameObject.tag = "SettingsVerticalLayoutGroup";
        // Close_EventHandler is what saves the key bindings, as the keyboard test checks after
        // clicking it.
        ButtonTo("ButtonClose", settings.transform, settings.Close_EventHandler);
        return RegisterPrefab(settings);
    }

    // The inspector's element prefabs the pages add.
    private static List<InspectElement> InspectElements()
    {
        var elements = new List<InspectElement>();
        // The local function creates a prefab root named after the type and records it in the list
        // that is returned.
        T Element<T>() where T : InspectElement
        {
            T element = PrefabRoot(typeof(T).Name).AddComponent<T>();
            elements.Add(element);
            return element;
        }

        // Both container kinds point Container at their own transform and lay out their children
        // vertically.
        foreach (InspectContainer container in new InspectContainer[] { Element<InspectContainer>(), Element<InspectGroupContainer>() })
        {
            container.Container = container.transform;
            container.gameObject.AddComponent<VerticalLayoutGroup>();
        }
        Element<InspectDivider>();

        InspectToggle toggle = Element<InspectToggle>();
        SetSerialized(toggle, "Button", Ui<Button>("Button", toggle.transform));
        SetSerialized(toggle, "Icon", Ui<Image>("Icon", toggle.transform));
        SetSerialized(toggle, "Text", Ui<TextMeshProUGUI>("Text", toggle.transform));
        SetSerialized(toggle, "Toggle", Ui<Toggle>("Toggle", toggle.transform));

        InspectDropdown dropdown = Element<InspectDropdown>();
        SetSerialized(dropdown, "Dropdown", Ui<TMP_Dropdown>("Dropdown", dropdown.transform));
        SetSerialized(dropdown, "Title", Ui<TextMeshProUGUI>("Title", dropdown.transform));
        SetSerialized(dropdown, "Icon", Ui<Image>("Icon", dropdown.transform));

        InspectImage image = Element<InspectImage>();
        SetSerialized(image, "Button", Ui<Button>("Button", image.transform));
        SetSerialized(image, "Background", image.gameObject.AddComponent<Image>());
        image.Image = Ui<Image>("Image", image.transform);

        InspectSlider slider = Element<InspectSlider>();
        var sliderView = new SliderView { Slider = Ui<Slider>("Slider", slider.transform), Title = Ui<TextMeshProUGUI>("Title", slider.transform) };
        sliderView.InputField = Ui<TMP_InputField>("Input", slider.transform);
        // _sliderData is private, so it is set by name; Max 1 gives the view a range before any
        // page sets its own.
        SetSerialized(sliderView, "_sliderData", new SliderData { Max = 1 });
        SetSerialized(slider, "SliderView", sliderView);

        // Each element is registered as a resource under InspectElements/ plus its name, and only
        // then made active.
        foreach (InspectElement element in elements)
        {
            Player.RegisterResource("InspectElements/" + element.name, element.gameObject);
            element.gameObject.SetActive(true);
        }
        return elements;
    }
}
