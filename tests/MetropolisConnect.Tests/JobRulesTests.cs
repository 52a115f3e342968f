/*
 * Checks three behaviours against the running program: the present-mode row on the settings page,
 * arrow-key scene stepping in the editor, and a data source's text filter applied through the
 * feature service. Each test gets a fresh temporary data folder, handed to Player.Reset, with
 * PathOf initialised again; Dispose deletes the folder. LoadFirstScene registers and loads scene 0
 * and pumps frames until Tools and FileWizard exist. Tests that need UI build the objects by hand
 * with Child. SceneNames runs the connection's coroutine on Tools.Instance and pumps frames until
 * the wrapped coroutine reports it has ended.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Altevel;
using Servers;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static Start.StartScenes;

/// <summary>
/// Rules that jobs rest on: the present modes the
/// settings page lists, the editor's arrow keys stepping through scenes, and a data source's text filter
/// sent to the feature service.
/// </summary>
public class JobRulesTests : IDisposable
{
    /// <summary>
    /// Unique temporary folder for this test instance; Player.Reset points the player's storage at
    /// it, and Dispose removes it.
    /// </summary>
    private readonly string dataFolder;

    public JobRulesTests()
    {
        // The prefix only names the folder; CreateTempSubdirectory adds a unique suffix, so test
        // instances never share a folder.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-rules-").FullName;
        Player.Reset(dataFolder);
        PathOf.Initialize();
    }

    public void Dispose()
    {
        // Recursive delete, because the run can leave files inside the folder.
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void SettingsPresentModeRowNamesEveryModeIncludingRecord()
    {
        LoadFirstScene();
        // The row as UserSettings.OnStart fills it.
        GameObject row = new GameObject("IN_InspectDropdown", typeof(RectTransform));
        // The row is built as the settings page holds it: the dropdown and label are children, and
        // the component's serialized fields are pointed at them.
        IN_InspectDropdown input = row.AddComponent<IN_InspectDropdown>();
        TMP_Dropdown dropdown = Child(row, "Dropdown").AddComponent<TMP_Dropdown>();
        // SetSerialized writes the named serialized field, the way the inspector would.
        SetSerialized(input, "DropDown", dropdown);
        SetSerialized(input, "Text", Child(row, "Text").AddComponent<TextMeshProUGUI>());

        // The enum values become the options, labelled by PresentModeTranslator.GetName, and the
        // current setting cast to int becomes the selected index.
        input.SetOptionsFromEnum<PresentMode>((int)UserSettings.SelectedPresentMode, PresentModeTranslator.GetName);

        // The labels follow the enum's declared order, so three modes give three options:
        // FullScreen, Default, Record.
        Assert.Equal(new[] { STR.FullScreen, STR.Default, STR.Record }, dropdown.options.Select(option => option.text));
        // With a fresh data folder the stored setting is FULL_SCREEN, so the dropdown starts on
        // that option.
        Assert.Equal((int)PresentMode.FULL_SCREEN, dropdown.value);
    }

    [Fact]
    public void EditorArrowKeysStepThroughScenesForwardAndStopAtTheEnds()
    {
        // The logged-in user id (5) matches the presentation's UserId below.
        ApplicationContainer.LicenseLoginData = new LoginResponse { user_id = 5 };
        // One group holds three scenes, so the arrow keys have a first and a last scene to stop
        // at.
        List<SceneData> scenes = new[] { "Bir", "İki", "Üç" }.Select(name => new SceneData { Name = name }).ToList();
        Static.ActivePresent = new PresentData { Name = "Sunum", UserId = 5 };
        Static.ActivePresent.RootGroup.Groups.Add(new GroupData { Name = "Grup", Scenes = scenes });
        Static.IsEditor = true;
        Static.RunOnEditorStart = null;
        EditorCamera.LockCam = false;
        EditorGroupListView();
        // One frame lets the group list view start before any key is pressed.
        Player.RunFrame();

        var visited = new List<string>();
        // The trace starts with no scene active: the first Right selects Bir, the next two select
        // İki and Üç, the fourth stays on Üç at the end, and Left goes back to İki.
        foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.LeftArrow })
        {
            Player.PressKey(key);
            // Two frames per key give the key handling and the resulting scene change time to
            // settle before the active scene is read.
            Player.RunFrames(2);
            visited.Add(SceneListView.ActiveScene.Name);
        }

        Assert.Equal(new[] { "Bir", "İki", "Üç", "Üç", "İki" }, visited);
        // Stepping through scenes never changes the active group.
        Assert.Equal("Grup", GroupListView.ActiveGroup.Name);
    }

    [Fact]
    public void DataSourceTextFilterReachesTheFeatureServiceAndKeepsMatchingFeatures()
    {
        using ServerApp server = ServerApp.Start("http://127.0.0.1:0");
        // The session id and token registered here are the ones the login data below carries, so
        // the program's requests match a known session.
        server.Store.RegisterSession(7, "session-7");
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = 7, session_token = "session-7", TeamID = -1 };
        // LAN and WAN both point at the test server, and LAN is the address type in use.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        LoadFirstScene();

        // The data source's setting: the stations of the shipped feature service, inside a polygon drawn
        // round Istanbul (in map units, as markers hold it), one scene a station named by its "Ad".
        var connection = new LanvetiaServiceConnection
        {
            Url = server.Url + FeatureService.Path,
            FeatureType = new LanvetiaFeatureType { Name = "istasyonlar", GeometryPropertyType = "geometry" },
            Type = DataSourceType.MapMarkers,
            AttributeAdaptors = { new LanvetiaAttributeAdaptor { LanvetiaAttributeName = "Ad", MetropolisAttribute = MetropolisAttribute.SceneName } }
        };
        // The four lon/lat corners are turned into map units by GPSCalculator.Find_Meters, the
        // form the query expects for the polygon.
        var polygon = new[] { (28.9, 40.9), (29.1, 40.9), (29.1, 41.1), (28.9, 41.1) }
            .Select(corner => GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = corner.Item1, latitude = corner.Item2 })).ToList();

        // With MatchCase and IfAny, a feature passes when its Ilce equals either value exactly;
        // Beyoğlu yields Taksim and Şişhane, and Kadıköy yields Kadıköy.
        var exact = new TextFilter { Name = "Ilce", IfAny = true, MatchCase = true, Values = { "Beyoğlu", "Kadıköy" } };
        Assert.Equal(new[] { "Taksim", "Şişhane", "Kadıköy" }, SceneNames(connection, polygon, exact));

        // Without match case the filter is "contains", in any case (TextFilter.CanValuePassFilter).
        var contains = new TextFilter { Name = "Ilce", IfAny = true, Values = { "beyoğ" } };
        // "beyoğ" is contained in "Beyoğlu" when case is ignored, so only the two Beyoğlu stations
        // pass.
        Assert.Equal(new[] { "Taksim", "Şişhane" }, SceneNames(connection, polygon, contains));
    }

    // Scene index 0 of the program (Tools, RuntimeAssets, FileWizard), loaded and started.
    private static void LoadFirstScene()
    {
        // withLoginController: false loads scene 0 without a login controller, so the test goes
        // straight on.
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        // RunUntil pumps frames until the condition holds; the assert fails the test if it never
        // does.
        Assert.True(Player.RunUntil(() => Tools.Instance != null && FileWizard.Instance != null));
    }

    // DataSource.UpdateDataSource's query for one polygon.
    private static IEnumerable<string> SceneNames(LanvetiaServiceConnection connection, List<Vector2> polygon, TextFilter filter)
    {
        // The holder receives both the scene list and the operation status the coroutine sets.
        var scenes = new DataHolder<List<SceneData>>();
        bool done = false;
        // The test class is not a MonoBehaviour, so the coroutine runs on Tools.Instance; Then
        // sets done only after the query coroutine has finished.
        Tools.Instance.StartCoroutine(Then(connection.GetLanvetiaScenesCoroutine(scenes, polygon, new FilterBase[] { filter }), () => done = true));
        Assert.True(Player.RunUntil(() => done));
        // Anything other than COMPLETED means the query failed, and then Data is not worth
        // reading.
        Assert.Equal(OperationStatus.COMPLETED, scenes.Status);
        return scenes.Data.Select(scene => scene.Name).ToList();
    }

    // The editor scene's group list with its group row prefab.
    private static void EditorGroupListView()
    {
        // The prefab stays inactive while its fields are filled, so EditorGroupBox does not wake
        // up with empty references.
        GameObject prefab = new GameObject("EditorGroupBox", typeof(RectTransform));
        prefab.SetActive(false);
        EditorGroupBox box = prefab.AddComponent<EditorGroupBox>();
        box.TextGroupName = Child(prefab, "Name").AddComponent<TextWrapper>();
        box.TextGroupName.gameObject.AddComponent<TextMeshProUGUI>();
        box.SubgroupHighlight = Child(prefab, "SubgroupHighlight");
        box.Tabber = Child(prefab, "Tabber");
        box.SubgroupsTransform = Child(prefab, "Subgroups").transform;
        box.Highlight = Child(prefab, "Highlight");
        box.SubgroupButton = Child(prefab, "SubgroupButton");
        box.DisabledIndicator = Child(prefab, "DisabledIndicator");
        // The group list view loads its row prefab under this resource path.
        Player.RegisterResource("Prefabs/EditorGroupBox", prefab);
        // Activated after registering, so copies made from it start active.
        prefab.SetActive(true);

        GameObject listObject = new GameObject("GroupList", typeof(RectTransform));
        EditorGroupListView list = listObject.AddComponent<EditorGroupListView>();
        list.CanvasTransform = listObject.transform;
        list.Prefab_GroupBox = box;
        list.GroupsTransform = Child(listObject, "Groups").transform;
        // The ScrollRect sits on the list object itself.
        list.GroupsScrollRect = listObject.AddComponent<UnityEngine.UI.ScrollRect>();
    }

    private static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        // worldPositionStays false keeps the child's local transform as created.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>
    /// Unity runs the nested coroutine to its end before resuming, so after runs only once
    /// coroutine has finished.
    /// </summary>
    private static IEnumerator Then(IEnumerator coroutine, Action after)
    {
        yield return coroutine;
        after();
    }
}
