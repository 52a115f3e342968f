/*
 * Drives the Editor scene with the clicks, keys and typing a user would make, then checks the
 * presentation data, the rebuilt rows, the cache file and the in-process data server. xUnit makes
 * a new instance for each test, so the constructor and Dispose frame every test. The constructor
 * resets the process-wide statics, starts the server and loads the start scene; the assembly runs
 * one test class at a time because of that shared state. Each test opens a presentation through
 * OpenEditor, whose editor scene is built by BuildEditorScene. The helpers at the end find row
 * items by child path and answer prompts, confirmations and warnings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Altevel.MetropolisConnect.Popup;
using Coffee.UIExtensions;
using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Servers;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Start.StartScenes;

/// <summary>
/// The Editor scene's structure jobs (scenes and groups: add, rename, delete, move, show/hide, copy/paste, unlink,
/// name/description/notes/animations, presentation settings, leaving, revert, clean-up) and its saving jobs (cache
/// autosave, Ctrl+S, save to the data server, background uploads and their window, the connection indicator). The editor is entered as the library enters it
/// (Static.LoadEditor), behind the licence check, with the data server in-process.
/// </summary>
public class EditorStructureJobsTests : IDisposable
{
    /// <summary>
    /// The id behind the registered session and the login data. Present and OnServer stamp
    /// presentations with it, and the asserts compare owners against it; 9 is used throughout for
    /// another user.
    /// </summary>
    private const int UserId = 5;
    /// <summary>
    /// Player.Reset is given this folder, and Dispose deletes it once the player has been reset
    /// again. The logo, pictures and exports the tests write also go here.
    /// </summary>
    private readonly string dataFolder;
    /// <summary>
    /// The Store is written directly to set up stored presentations and files, and read back to
    /// check what a save, unlink or upload left there.
    /// </summary>
    private readonly ServerApp server;
    /// <summary>
    /// Raised only by the home scene's load callback registered in the constructor; the leave test
    /// waits on it.
    /// </summary>
    private bool homeLoaded;

    /// <summary>
    /// Runs before each test. The server has to be running before its Url can go into the
    /// data-server config, and the home and editor scenes are registered before LoadScene(0) starts
    /// anything.
    /// </summary>
    public EditorStructureJobsTests()
    {
        // CreateTempSubdirectory makes a new folder with a unique name under the given prefix, so
        // no two tests share files.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-structure-").FullName;
        Player.Reset(dataFolder);
        PathOf.Initialize();
        // Statics a fresh process starts with: no presentation, scene, group, selection or data-source copy;
        // online; not standard.
        Static.ActivePresent = null;
        XCache.DataSourcePresentId = 0;
        XCache.DataSourcePresent = null;
        Static.IsEditor = false;
        Static.IsStandart = false;
        Static.RunOnEditorStart = null;
        SceneListView.activeScene = null;
        GroupListView.activeGroup = null;
        GroupListView.ClearActiveGroups();
        EditorSceneListView.SelectedScenes.Clear();
        EditorCamera.LockCam = false;
        EditorHaritaModulu.ScanMapOnStart = false;
        ConnectionStatus.DataServerConnection = true;
        FileWizard.IsLoggedIn = false;

        // Port 0 lets the system pick a free port. Every later use of the address reads
        // server.Url, including the config below and the restart in the connection test.
        server = ServerApp.Start("http://127.0.0.1:0");
        // The same user id and token go into LicenseLoginData below, so the requests the client
        // makes carry a session the store has registered.
        server.Store.RegisterSession(UserId, "session-5");
        // What a successful licence login would have left; the licence stand-in never gives it.
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = UserId, session_token = "session-5", TeamID = -1 };
        // LAN and WAN are the same address and LAN is chosen, so either address reaches the
        // in-process server.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;

        StartScenes.RegisterScenes(withLoginController: false);
        // Home is build index 2 and only raises homeLoaded. Editor is index 3 and builds the scene
        // by hand, because the tests have no scene files.
        Player.RegisterScene(STR.SceneHome, 2, () => homeLoaded = true);
        Player.RegisterScene(STR.SceneEditor, 3, BuildEditorScene);
        // Loads build index 0, then runs frames until FileWizard.Instance exists and is active and
        // enabled. IsLoggedIn is set only after that.
        SceneManager.LoadScene(0);
        Assert.True(Player.RunUntil(() => FileWizard.Instance != null && FileWizard.Instance.isActiveAndEnabled));
        FileWizard.IsLoggedIn = true;
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        // The server stops after the player reset. The statics reset next are the ones tests
        // change: the standard-account test, the offline tests and the login state.
        server.Stop();
        // The next test class starts with a full account, signed out and online.
        Static.IsStandart = false;
        FileWizard.IsLoggedIn = false;
        ConnectionStatus.DataServerConnection = true;
        // Recursive, so the cache, the clipboard file, exports, logos and imported pictures
        // written during the test all go with the folder.
        Directory.Delete(dataFolder, true);
    }

    // ---- Add a scene ----------------------------------------------------------------------------------------

    [Fact]
    public void NewSceneNamedInPromptGetsServerIdJoinsActiveGroupAtCameraViewAndIsCached_WithNoActiveGroupJoinsRoot()
    {
        // Present gives group Tarih holding scenes 101 Galata and 102 Topkapı. Clicking the
        // group's row makes it the active group, so the new scene joins it.
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        // The planar transform gives x and z and its altitude child gives y. The test expects
        // ForcedCamera to be (120, 900, -40), one component from each.
        Camera().PlanarTransform.localPosition = new Vector3(120, 0, -40);
        Camera().AltitudeTransform.localPosition = new Vector3(0, 900, 0);

        Player.Click(Named("AddSceneButton"));
        Answer("Sultanahmet");

        // The id comes from the server, so the count is awaited over frames. The new scene is
        // third, and its id must be neither 0 nor one of the ids Present gave.
        Assert.True(Player.RunUntil(() => group.Scenes.Count == 3));
        SceneData added = group.Scenes[2];
        Assert.Equal(("Sultanahmet", UserId), (added.Name, added.UserId));
        Assert.DoesNotContain(added.Id, new[] { 0, 101, 102 });
        Assert.Equal(new Vector3(120, 900, -40), added.MapData.ForcedCamera);
        Assert.Same(added, SceneListView.ActiveScene);
        // One more frame runs before the rows are read. The list must show the new scene last, and
        // the cache file must already hold it.
        Player.RunFrame();
        Assert.Equal(new[] { "Galata", "Topkapı", "Sultanahmet" }, BoxNames());
        Assert.True(present.IsChanged);
        Assert.Contains("Sultanahmet", File.ReadAllText(present.CachePath));

        // Clicking the active group clears it: the next scene goes into the presentation's root.
        Player.Click(GroupBoxOf(group).gameObject);
        // A second click on the active group's row clears it, so the scene added next lands in
        // RootGroup.Scenes.
        Assert.Null(GroupListView.ActiveGroup);
        Player.Click(Named("AddSceneButton"));
        Answer("Kız Kulesi");
        Assert.True(Player.RunUntil(() => present.RootGroup.Scenes.Count == 1));
        Assert.Equal("Kız Kulesi", present.RootGroup.Scenes[0].Name);
    }

    [Fact]
    public void NewSceneNameTakenInGroupOrTooShortIsRefused_OfflineEditorWarnsInstead()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);

        // Each refusal leaves the prompt open after its warning is closed, so Answer retries in
        // the same prompt. galata clashes with Galata regardless of case, and Ab falls under the
        // three-character minimum.
        Player.Click(Named("AddSceneButton"));
        Answer("galata");
        Assert.Equal(STR.EnteredSceneTitleAlreadyExistInGroup, CloseWarning());
        Answer("Ab");
        Assert.Equal(string.Format(STR.Required_AtLeastXCharacters, 3), CloseWarning());

        // Offline, even a valid name is refused with the connection warning. Ten frames later the
        // group still has its two scenes, so nothing was added in the background.
        ConnectionStatus.DataServerConnection = false;
        Answer("Eminönü");
        Assert.Equal(STR.ConnectionProblem, CloseWarning());
        Player.RunFrames(10);
        Assert.Equal(2, group.Scenes.Count);
    }

    [Fact]
    public void EmptyPresentationOffersFirstSceneInAGroupNamedAfterIt()
    {
        // A presentation with no groups or scenes. Opening it shows the offer prompt at once,
        // titled with STR.WouldYouLikeToCreateAAndScene and holding the presentation's name in its
        // field.
        PresentData present = OpenEditor(new PresentData { Id = 43, Name = "Boğaz Turu", UserId = UserId, IsEditable = true });
        ShortTextPrompt offer = Object.FindObjectOfType<ShortTextPrompt>();
        Assert.Equal((STR.WouldYouLikeToCreateAAndScene, "Boğaz Turu"), (offer.baslikText.text, offer.metinText.text));
        Assert.NotNull(Named("HelperCreateNewSceneButton"));

        // The answer names the first scene. The group that holds it takes the presentation's name,
        // the scene gets a server id above 0, and HelperCreateNewSceneButton is destroyed once the
        // scene exists.
        Answer("Rumeli Hisarı");
        Assert.True(Player.RunUntil(() => present.RootGroup.Groups.Count == 1));
        Player.RunFrames(2);
        GroupData group = present.RootGroup.Groups[0];
        SceneData first = Assert.Single(group.Scenes);
        Assert.Equal(("Boğaz Turu", "Rumeli Hisarı", UserId), (group.Name, first.Name, first.UserId));
        Assert.True(first.Id > 0);
        Assert.Same(first, SceneListView.ActiveScene);
        Assert.Equal(new[] { "Rumeli Hisarı" }, BoxNames());
        Assert.Null(Named("HelperCreateNewSceneButton"));
        Assert.True(present.IsChanged);
    }

    // ---- Groups and subgroups -------------------------------------------------------------------------------

    [Fact]
    public void GroupIsAddedGetsRenamedSubgroupWhichIsDeletedThenGroupIsMovedToTheTop()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData history = present.RootGroup.Groups[0];

        // tarih clashes with Tarih regardless of case. The retry, Doğa, becomes the second root
        // group at depth 1 and the active group.
        Player.Click(Named("NewGroupButton"));
        Answer("tarih");
        Assert.Equal(STR.EnteredGroupNameAlreadyExistInPresentation, CloseWarning());
        Answer("Doğa");
        GroupData nature = present.RootGroup.Groups[1];
        Assert.Equal(("Doğa", 1), (nature.Name, nature.GroupDepth));
        Assert.Same(nature, GroupListView.ActiveGroup);

        // The subgroup has depth 2 and its row sits under the parent's SubgroupsTransform.
        // ActiveGroups has three slots here, filled from the top and null below the selected
        // depth.
        Player.Click(Row(GroupBoxOf(nature), "NewSubgroup"));
        Answer("Parklar");
        GroupData parks = Assert.Single(nature.Groups);
        Assert.Equal(2, parks.GroupDepth);
        Assert.Same(GroupBoxOf(nature).SubgroupsTransform, GroupBoxOf(parks).transform.parent);
        Assert.Same(parks, GroupListView.ActiveGroup);
        Assert.Equal(new[] { nature, parks, null }, GroupListView.ActiveGroups);

        // A move cancelled with Escape puts the row back in its place, its subgroups folded; selecting it opens them.
        Player.Click(Row(GroupBoxOf(nature), "Move"));
        Player.PressKey(KeyCode.Escape);
        Player.RunFrames(2);
        Transform rows = Object.FindObjectOfType<EditorGroupListView>().GroupsTransform;
        // Rows without an EditorGroupBox and inactive rows are skipped, so only the two top-level
        // names are compared.
        Assert.Equal(new[] { "Tarih", "Doğa" }, Enumerable.Range(0, rows.childCount)
            .Select(i => rows.GetChild(i).GetComponent<EditorGroupBox>()).Where(box => box != null && box.gameObject.activeSelf).Select(box => box.TextGroupName.text));
        // Clicking Doğa again shows its subgroup row under its SubgroupsTransform. Clicking
        // Parklar then makes it active again so that Rename acts on it.
        Player.Click(GroupBoxOf(nature).gameObject);
        Player.RunFrame();
        Assert.True(GroupBoxOf(parks) != null && GroupBoxOf(parks).gameObject.activeInHierarchy);
        Assert.Same(GroupBoxOf(nature).SubgroupsTransform, GroupBoxOf(parks).transform.parent);
        Player.Click(GroupBoxOf(parks).gameObject);
        Player.RunFrame();

        Player.Click(Row(GroupBoxOf(parks), "Rename"));
        Answer("Bahçeler");
        Assert.Equal("Bahçeler", parks.Name);
        Assert.Equal("Bahçeler", GroupBoxOf(parks).TextGroupName.text);
        // Header slot Group1 shows the second level's name in upper case.
        Assert.Equal("BAHÇELER", Named("Header").transform.Find("Group1").GetComponent<TMP_Text>().text);

        // Deleting the only subgroup clears the active group and hides the parent's
        // SubgroupButton.
        Player.Click(Row(GroupBoxOf(parks), "Delete"));
        Confirm();
        Assert.Empty(nature.Groups);
        Assert.Null(GroupListView.ActiveGroup);
        Assert.False(GroupBoxOf(nature).SubgroupButton.activeSelf);

        // Moving: the group's row follows the pointer over the other rows and drops where it is.
        Player.Click(Row(GroupBoxOf(nature), "Move"));
        // Pointing at Tarih's Name item places the MoveGroupButton over that row. Clicking its
        // MoveHere drops Doğa before Tarih, both in RootGroup.Groups and in the row order.
        Player.PointAt(Row(GroupBoxOf(history), "Name"));
        Player.RunFrame();
        Player.Click(Object.FindObjectOfType<MoveGroupButton>().MoveHere);
        Player.RunFrame();

        Assert.Equal(new[] { nature, history }, present.RootGroup.Groups);
        Transform groups = Object.FindObjectOfType<EditorGroupListView>().GroupsTransform;
        Assert.Equal(new[] { "Doğa", "Tarih" }, Enumerable.Range(0, groups.childCount)
            .Select(i => groups.GetChild(i).GetComponent<EditorGroupBox>()).Where(box => box != null).Select(box => box.TextGroupName.text));
        Assert.True(present.IsChanged);
        Assert.Contains("Doğa", File.ReadAllText(present.CachePath));
    }

    // ---- Rename, delete, move, show and hide a scene --------------------------------------------------------

    [Fact]
    public void SceneIsRenamedHiddenMovedAndDeleted()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı", "Ayasofya"));
        GroupData group = present.RootGroup.Groups[0];
        SceneData galata = group.Scenes[0], topkapi = group.Scenes[1], hagiaSophia = group.Scenes[2];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();

        // Present gives ids 101, 102 and 103 in list order. Rename changes only the name, so the
        // row order stays as it was.
        Player.Click(Row(SceneBoxOf(topkapi), "Rename"));
        Answer("Topkapı Sarayı");
        Assert.Equal("Topkapı Sarayı", topkapi.Name);
        Assert.Equal(new[] { "Galata", "Topkapı Sarayı", "Ayasofya" }, BoxNames());

        // The Shown toggle starts on in the prefab. Clicking it runs OnPointerClick, which flips
        // isOn to false and calls OnClicked_ShowHide with false; the scene's id goes into
        // DisabledScenes and DisabledIndicator shows.
        Player.Click(Row(SceneBoxOf(galata), "Shown"));
        Assert.Equal(new[] { galata.Id }, group.DisabledScenes);
        Assert.True(Row(SceneBoxOf(galata), "DisabledIndicator").activeSelf);

        // Moving: the scene's row is lifted out and its placeholder follows the pointer over the other rows.
        Player.Click(Row(SceneBoxOf(hagiaSophia), "Move"));
        Player.RunFrame();
        // Pointing at Galata's Name places the placeholder there, and clicking the MoveSceneButton
        // held in gorunurluk drops Ayasofya first. The moved scene becomes the active scene.
        Player.PointAt(Row(SceneBoxOf(galata), "Name"));
        Player.RunFrame();
        Player.Click(Object.FindObjectOfType<MoveSceneButton>().gorunurluk);
        Player.RunFrame();
        Assert.Equal(new[] { hagiaSophia, galata, topkapi }, group.Scenes);
        Assert.Same(hagiaSophia, SceneListView.ActiveScene);
        Assert.Equal(new[] { "Ayasofya", "Galata", "Topkapı Sarayı" }, BoxNames());

        // Deleting the hidden scene also removes its id from DisabledScenes.
        // GroupListView.Instance.SceneSequence must match the two scenes left.
        Player.Click(Row(SceneBoxOf(galata), "Delete"));
        Confirm();
        Assert.Equal(new[] { hagiaSophia, topkapi }, group.Scenes);
        Assert.Empty(group.DisabledScenes);
        Assert.Equal(new[] { "Ayasofya", "Topkapı Sarayı" }, BoxNames());
        Assert.Equal(new[] { hagiaSophia, topkapi }, GroupListView.Instance.SceneSequence);
        Assert.True(present.IsChanged);
    }

    [Fact]
    public void SceneContextMenuHidesCopiesAndPastesAnUnlinkedCopyAfterTheScene()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        // The scene list's right-click menu.
        SceneContextMenu menu = Ui("SceneContextMenu", Named("EditorCanvas").transform).AddComponent<SceneContextMenu>();
        // The menu's parts are wired by hand before its first Show: the ShowHide text, the paste
        // button that is kept, and the Copy and ShowHide buttons.
        menu.ShowHideText = Ui("ShowHideText", menu.transform).AddComponent<Text>();
        menu.PasteButton = ButtonTo("Paste", menu.transform, menu.OnClicked_Paste).GetComponent<Button>();
        ButtonTo("Copy", menu.transform, menu.OnClicked_Copy);
        ButtonTo("ShowHide", menu.transform, menu.OnClicked_ShowHide);
        menu.gameObject.SetActive(false);
        SceneData galata = group.Scenes[0];

        // For a shown scene the menu offers STR.Disable; once the scene is hidden it offers
        // STR.Enable. Paste stays non-interactable while nothing is copied, and Copy closes the
        // menu.
        menu.Show(SceneBoxOf(galata));
        Assert.Equal(STR.Disable, menu.ShowHideText.text);
        Player.Click(menu.transform.Find("ShowHide").gameObject);
        Assert.Equal(new[] { galata.Id }, group.DisabledScenes);
        menu.Show(SceneBoxOf(galata));
        Assert.Equal(STR.Enable, menu.ShowHideText.text);
        Assert.False(menu.PasteButton.interactable);
        Player.Click(menu.transform.Find("Copy").gameObject);
        Assert.False(menu.gameObject.activeSelf);

        // Pasting at Topkapı adds a third scene named Galata with a new server id and the group as
        // its ParentGroup. No logged line may begin with Exception.
        menu.Show(SceneBoxOf(group.Scenes[1]));
        Assert.True(menu.PasteButton.interactable);
        Player.Click(menu.PasteButton.gameObject);
        Assert.True(Player.RunUntil(() => group.Scenes.Count == 3));
        Assert.Equal(new[] { "Galata", "Topkapı", "Galata" }, group.Scenes.Select(scene => scene.Name));
        Assert.DoesNotContain(group.Scenes[2].Id, new[] { 0, 101, 102 });
        Assert.Same(group, group.Scenes[2].ParentGroup);
        Assert.DoesNotContain(Player.Log, line => line.StartsWith("Exception"));
    }

    // ---- Copy and paste -------------------------------------------------------------------------------------

    [Fact]
    public void CopiedScenePastesAsNewSceneNotLinked_CopiedGroupPastesLinkedOrNotIntoOtherPresentationsAndIsSaved()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();

        // Copy puts a SceneData on the clipboard. Pasting it linked into the group that already
        // holds that scene is refused with a warning, while a plain paste adds a copy owned by
        // user 5 with a new id.
        Player.Click(Row(SceneBoxOf(group.Scenes[0]), "Copy"));
        Assert.True(Clipboard.CanPaste<SceneData>());
        Player.Click(Row(SceneBoxOf(group.Scenes[1]), "PasteLinked"));
        Assert.Equal(STR.WhichSceneAlreadyExistInTheSceneCannotBePasted, CloseWarning());
        Player.Click(Row(SceneBoxOf(group.Scenes[1]), "Paste"));
        Assert.True(Player.RunUntil(() => group.Scenes.Count == 3));
        Player.RunFrame();
        SceneData copy = group.Scenes[2];
        Assert.Equal(("Galata", UserId), (copy.Name, copy.UserId));
        Assert.DoesNotContain(copy.Id, new[] { 0, 101, 102 });
        Assert.Equal(new[] { "Galata", "Topkapı", "Galata" }, BoxNames());

        // Copy puts the group on the clipboard. OpenEditor then replaces the editor with another
        // presentation while the clipboard still holds the group.
        Player.Click(Row(GroupBoxOf(group), "Copy"));
        Assert.True(Clipboard.CanPaste<GroupData>());
        PresentData other = OpenEditor(new PresentData { Id = 42, Name = "Gezi", UserId = UserId, IsEditable = true });
        // The linked paste is checked straight after the click without waiting. It keeps every
        // scene id, and its row exists.
        Player.Click(Named("PasteGroupLinkedButton"));
        GroupData linked = Assert.Single(other.RootGroup.Groups);
        Assert.Equal("Tarih", linked.Name);
        Assert.Equal(group.Scenes.Select(scene => scene.Id), linked.Scenes.Select(scene => scene.Id));
        Assert.NotNull(linked.GroupBox);
        Assert.True(other.IsChanged);

        // An unlinked paste gets new scenes from the server and is saved as well.
        PresentData third = OpenEditor(new PresentData { Id = 43, Name = "Yürüyüş", UserId = UserId, IsEditable = true });
        // The unlinked paste waits for the server, and its first scene's id must match none of the
        // source group's scene ids.
        Player.Click(Named("PasteGroupButton"));
        Assert.True(Player.RunUntil(() => third.RootGroup.Groups.Count == 1));
        Assert.DoesNotContain(third.RootGroup.Groups[0].Scenes[0].Id, group.Scenes.Select(scene => scene.Id));
        Assert.True(third.IsChanged);
    }

    [Fact]
    public void ClipboardEmptiesAnHourAfterCopying()
    {
        // Only a scene is copied, so CanPaste<GroupData> is false. clipboard_date holds the copy
        // time as a UTC file time.
        Clipboard.Copy(new SceneData { Id = 7, Name = "Galata" });
        // 59 minutes back is under the hour, so TimeoutControl keeps the scene. 61 minutes back is
        // past it, so the scene is dropped and ClipboardFile is deleted.
        PlayerPrefs.SetString("clipboard_date", DateTime.UtcNow.AddMinutes(-59).ToFileTimeUtc().ToString());
        Clipboard.TimeoutControl();
        Assert.True(Clipboard.TryPaste(out SceneData kept));
        Assert.Equal(7, kept.Id);
        Assert.False(Clipboard.CanPaste<GroupData>());

        PlayerPrefs.SetString("clipboard_date", DateTime.UtcNow.AddMinutes(-61).ToFileTimeUtc().ToString());
        Clipboard.TimeoutControl();
        Assert.False(Clipboard.TryPaste(out SceneData _));
        Assert.False(File.Exists(PathOf.ClipboardFile));
    }

    // ---- Unlink ---------------------------------------------------------------------------------------------

    [Fact]
    public void UnlinkedSceneOfAnotherUserBecomesOwnWithClonedPictureAndStaysHidden_UnlinkedGroupRenewsEveryScene()
    {
        // A scene pasted linked from another user's presentation, hidden, with a picture on the data server.
        byte[] picture = { 0xFF, 0xD8, 1, 2, 3 };
        // The bytes are stored on the server as user 9's file. Its id is kept to show that the
        // unlink makes a new file.
        int fileId = server.Store.AddFile(new DataStore.StoredFile { UserId = 9, Format = (int)FileFormat.jpg, Name = "kule" }, picture, new byte[] { 4 }).Id;
        PresentData present = Present("Tarih", "Galata", "Topkapı");
        GroupData group = present.RootGroup.Groups[0];
        SceneData galata = group.Scenes[0];
        // Galata belongs to user 9 and is hidden, and its row shows LockedSign.
        galata.UserId = 9;
        galata.Medias.Add(new MediaBoxData { MediaType = MediaType.Picture, MediaDatas = { new XFile { Id = fileId, Format = FileFormat.jpg, Name = "kule", DataBytes = picture } } });
        group.DisabledScenes.Add(galata.Id);
        OpenEditor(present);
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Assert.True(Row(SceneBoxOf(galata), "LockedSign").activeSelf);

        // Unlink replaces id 101 with one from the server. The scene then belongs to user 5 and
        // keeps hidden under its new id; its picture is a new server file owned by user 5, and its
        // local bytes match the source.
        Player.Click(Row(SceneBoxOf(galata), "Unlink"));
        Assert.True(Player.RunUntil(() => galata.Id != 101));

        Assert.Equal(UserId, galata.UserId);
        Assert.False(Row(SceneBoxOf(galata), "LockedSign").activeSelf);
        Assert.Equal(new[] { galata.Id }, group.DisabledScenes);
        XFile clone = galata.Medias[0].MediaDatas[0];
        Assert.NotEqual(fileId, clone.Id);
        Assert.Equal(UserId, server.Store.FindFile(clone.Id).UserId);
        Assert.Equal(picture, File.ReadAllBytes(clone.ReadDataPath));

        // Unlinking the group renews every scene, so none of the earlier ids may remain. The end
        // is awaited through the log line the test looks for.
        int[] before = group.Scenes.Select(scene => scene.Id).ToArray();
        Player.Click(Row(GroupBoxOf(group), "Unlink"));
        Assert.True(Player.RunUntil(() => Player.Log.Any(line => line.Contains("Tarih grubundaki tüm sahnelerin bağı kopartıldı"))));
        Assert.Empty(group.Scenes.Select(scene => scene.Id).Intersect(before));
        Assert.All(group.Scenes, scene => Assert.Equal(UserId, scene.UserId));
    }

    // ---- Scene name, description, notes and animations ------------------------------------------------------

    [Fact]
    public void ActiveSceneNameDescriptionAndNotesAreEditedWithinTheirLimits()
    {
        // The long text prompt prefab is given to Tools before the editor opens, because the
        // description and notes buttons need it.
        Tools.Instance.aciklamaGirisPenceresiTaslak = LongTextPromptPrefab();
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        SceneData galata = group.Scenes[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Player.Click(SceneBoxOf(galata).gameObject);
        Assert.Same(galata, SceneListView.ActiveScene);

        // The short prompt opens holding the current name. After the rename, the list and the
        // header's Scene text both update, the header in upper case through ToUpperLocal.
        Player.Click(Named("EditNameButton"));
        Assert.Equal("Galata", Object.FindObjectOfType<ShortTextPrompt>().metinText.text);
        Answer("Galata Kulesi");
        Assert.Equal("Galata Kulesi", galata.Name);
        Assert.Equal(new[] { "Galata Kulesi", "Topkapı" }, BoxNames());
        Assert.Equal("Galata Kulesi".ToUpperLocal(), Named("Header").transform.Find("Scene").GetComponent<TMP_Text>().text);

        Player.Click(Named("EditDescriptionButton"));
        // 320 characters are typed and 300 are kept: the description is cut at 300, and the
        // module's Text shows the stored value.
        Player.TypeInto(Object.FindObjectOfType<AciklamaGirisPenceresi>().metinText.gameObject, new string('a', 320));
        Player.RunFrame();
        Assert.Equal(new string('a', 300), galata.Description);
        Assert.Equal(galata.Description, Named("SceneDescription").GetComponent<Text>().text);

        Player.Click(Named("EditNotesButton"));
        Player.TypeInto(Object.FindObjectOfType<AciklamaGirisPenceresi>().metinText.gameObject, "Kuleye asansörle çıkılır.");
        Assert.Equal("Kuleye asansörle çıkılır.", galata.Notes);
        GameObject notes = Named("NotesText");
        Assert.Equal(galata.Notes, notes.GetComponent<Text>().text);
        bool shownBefore = notes.activeSelf;
        Player.PressKey(KeyCode.I);
        Player.RunFrames(2);
        Assert.NotEqual(shownBefore, notes.activeSelf);
        Player.Click(Named("ShowNotesButton"));
        Assert.Equal(shownBefore, notes.activeSelf);
        Assert.True(present.IsChanged);
    }

    // ---- Leave, revert and clean up -------------------------------------------------------------------------

    [Fact]
    public void LogoAsksBeforeLeavingWithUnsavedEdits_DeclineStays_ConfirmCachesAndGoesHome()
    {
        // Tools gets the loading screen prefab before the editor opens.
        Tools.Instance.beklemeEkraniTaslak = LoadingScreenPrefab();
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        // Two renames leave unsaved edits, so the logo asks STR.GoHomeScene first.
        Rename(group.Scenes[0], "Galata Kulesi");
        Rename(group.Scenes[1], "Topkapı Sarayı");

        // Cancelling keeps the same presentation open for 30 frames. Confirming then clears
        // ActivePresent, loads home, and leaves the later name in the cache file.
        Player.Click(Named("LogoButton"));
        OnayPenceresi question = Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(STR.GoHomeScene, question.onayMetni.text);
        Player.Click(question.iptalButonu.gameObject);
        Player.RunFrames(30);
        Assert.False(homeLoaded);
        Assert.Same(present, Static.ActivePresent);

        Player.Click(Named("LogoButton"));
        Confirm();
        Assert.True(Player.RunUntil(() => homeLoaded));
        Assert.Null(Static.ActivePresent);
        Assert.Contains("Topkapı Sarayı", File.ReadAllText(present.CachePath));
    }

    [Fact]
    public void RevertDropsCachedEditsAndReopensTheSavedCopy()
    {
        PresentData present = Present("Tarih", "Galata", "Topkapı");
        // The server record gives the id and Date. SaveToDisk then writes the local copy that
        // Revert goes back to.
        present.Id = OnServer(present.Name);
        present.Date = (long)server.Store.FindPresent(present.Id)["Date"];
        // The downloaded copy, as opening it from the library left it.
        present.SaveToDisk();
        OpenEditor(present);
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Rename(group.Scenes[0], "Galata Kulesi");
        Assert.True(File.Exists(present.CachePath));

        // Revert rebuilds the editor, so the test waits for an EditorGroupListView other than the
        // one before. Afterwards the cache is gone, and the same PresentData object is active,
        // unchanged, with the saved names and rebuilt rows.
        EditorGroupListView editorBefore = Object.FindObjectOfType<EditorGroupListView>();
        Player.Click(Named("RevertButton"));
        Confirm();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<EditorGroupListView>() is EditorGroupListView list && list != editorBefore));
        Player.RunFrames(2);

        Assert.False(File.Exists(present.CachePath));
        Assert.Same(present, Static.ActivePresent);
        Assert.False(present.IsChanged);
        Assert.Equal(new[] { "Galata", "Topkapı" }, present.GetScenes().Select(scene => scene.Name));
        Assert.NotNull(present.RootGroup.Groups[0].GroupBox);
    }

    [Fact]
    public void BulkCleanUpDeletesPointMarkersThenScenesWithoutMarkersAndEmptiedSubgroups()
    {
        PresentData present = Present("Tarih", "Galata", "Topkapı", "Ayasofya");
        GroupData group = present.RootGroup.Groups[0];
        // Galata gets a polygon marker and Topkapı a point marker; Ayasofya and the subgroup's
        // scene have none.
        group.Scenes[0].MapData.MapMarkers.Add(new MapMarkerData { MarkerType = MarkerType.Polygon });
        group.Scenes[1].MapData.MapMarkers.Add(new MapMarkerData { MarkerType = MarkerType.Point });
        group.Groups.Add(new GroupData { Name = "Müzeler", Scenes = { new SceneData { Id = 201, Name = "Arkeoloji", UserId = UserId } } });
        OpenEditor(present);
        Player.Click(GroupBoxOf(group).gameObject);

        Player.Click(Named("DeletePointMarkersButton"));
        // The clean-up rebuilds the lists, so the test waits until the list view and the group's
        // row exist again. Only the point marker is removed.
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<EditorGroupListView>() != null && group.GroupBox != null));
        Assert.Empty(group.Scenes[1].MapData.MapMarkers);
        Assert.Single(group.Scenes[0].MapData.MapMarkers);

        // Deleting empty scenes leaves only Galata, removes the subgroup it emptied, and keeps the
        // group active.
        Player.Click(Named("DeleteEmptyScenesButton"));
        Player.RunFrames(3);
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<EditorGroupListView>() != null));
        Assert.Equal(new[] { "Galata" }, group.Scenes.Select(scene => scene.Name));
        Assert.Empty(group.Groups);
        Assert.True(group.Active);
        Assert.True(present.IsChanged);
    }

    [Fact]
    public void SceneAnimationWindowStoresDelaySpeedAndCloudOnClose_OtherUsersSceneIsReadOnly()
    {
        PresentData present = Present("Tarih", "Galata", "Topkapı");
        // Topkapı belongs to user 9, which makes its animation window read-only further down.
        present.RootGroup.Groups[0].Scenes[1].UserId = 9;
        OpenEditor(present);
        GroupData group = present.RootGroup.Groups[0];
        SceneData galata = group.Scenes[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        // AnimationSign is off before any animation is set.
        Assert.False(Row(SceneBoxOf(galata), "AnimationSign").activeSelf);

        Player.Click(Row(SceneBoxOf(galata), "Animations"));
        Player.RunFrame();
        InspectWindow window = Object.FindObjectOfType<InspectWindow>();
        Assert.Equal(STR.SceneAnimations, window.WindowName);
        // The first two number fields are read back as delay and speed. Clicking the toggle's
        // Button child picks SceneAnimationType.Cloud.
        TMP_InputField[] numbers = window.GetComponentsInChildren<TMP_InputField>();
        Player.TypeInto(numbers[0].gameObject, "45");
        Player.TypeInto(numbers[1].gameObject, "3");
        InspectToggle cloud = window.GetComponentInChildren<InspectToggle>();
        Player.Click(cloud.transform.Find("Button").gameObject);
        // Nothing is stored while the window is open: IsChanged stays false until Exit, which
        // stores the values, shows AnimationSign and destroys the window.
        Assert.False(present.IsChanged);
        Player.Click(window.transform.Find("Exit").gameObject);
        Player.RunFrame();

        Assert.Equal((45f, 3f, SceneAnimationType.Cloud), (galata.ExtraData.AnimationDelay, galata.ExtraData.AnimationSpeed, galata.ExtraData.AnimationType));
        Assert.True(present.IsChanged);
        Assert.True(Row(SceneBoxOf(galata), "AnimationSign").activeSelf);
        Assert.Null(Object.FindObjectOfType<InspectWindow>());

        // For the other user's scene, every number field is non-interactable and the status line
        // shows STR.YouCantChangeThis.
        Player.Click(Row(SceneBoxOf(group.Scenes[1]), "Animations"));
        window = Object.FindObjectOfType<InspectWindow>();
        Assert.All(window.GetComponentsInChildren<TMP_InputField>(), field => Assert.False(field.interactable));
        Assert.Equal(STR.YouCantChangeThis, window.GetComponentInChildren<InspectStatusInfo>().GetComponentInChildren<TMP_Text>().text);
    }

    // ---- Presentation settings ------------------------------------------------------------------------------

    [Fact]
    public void PresentationSettingsWindowStoresCardTextsVisibilityLogoAndCameraSpeed()
    {
        // The loading icon the preview shows while it loads (art: a blank placeholder).
        RuntimeAssets.Instance.LoadingIcon = Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), Vector2.zero);
        // The logo source is a 16 by 8 PNG in the test folder.
        PresentData present = OpenEditor(Present("Tarih", "Galata"));
        string logo = Path.Combine(dataFolder, "logo.png");
        File.WriteAllBytes(logo, new Texture2D(16, 8, TextureFormat.RGBA32, false).EncodeToPNG());

        Player.Click(Named("PresentationSettingsButton"));
        Player.RunFrame();
        InspectWindow window = Object.FindObjectOfType<InspectWindow>();
        Assert.Equal(STR.PresentationSettings, window.WindowName);
        InputField[] texts = window.GetComponentsInChildren<InputField>();
        // The three text fields map, in order, to CompanyName, PresenterName and
        // PresenterIdentity. The toggle click turns Visibility off.
        Player.TypeInto(texts[0].gameObject, "Metropolis A.Ş.");
        Player.TypeInto(texts[1].gameObject, "Ayşe Yılmaz");
        Player.TypeInto(texts[2].gameObject, "Şehir Plancısı");
        Player.Click(window.GetComponentInChildren<InspectToggle>().transform.Find("Button").gameObject);
        // QueueDialogAnswer supplies the logo's path to the file dialog that Select opens. The
        // logo loads over frames, takes the file name without its extension, and joins
        // FileWizard's UploadList.
        Player.QueueDialogAnswer(logo);
        Player.Click(window.GetComponentsInChildren<InspectMediaSelector>()[0].transform.Find("Select").gameObject);
        Assert.True(Player.RunUntil(() => present.Logo.IsValid()));
        // The slider is set straight from code to 8, which must reach CameraSpeed.
        window.GetComponentInChildren<Slider>().value = 8;

        PresentProperties properties = present.Properties;
        Assert.Equal(("Metropolis A.Ş.", "Ayşe Yılmaz", "Şehir Plancısı", false, 8f),
            (properties.CompanyName, properties.PresenterName, properties.PresenterIdentity, properties.Visibility, properties.CameraSpeed));
        Assert.Equal("logo", present.Logo.Name);
        Assert.Contains(present.Logo, FileWizard.Instance.UploadList);
        Assert.True(present.IsChanged);
        Assert.Contains("Metropolis A.Ş.", File.ReadAllText(present.CachePath));
    }

    // ---- Save locally ---------------------------------------------------------------------------------------

    [Fact]
    public void EditsAreCachedAtMostOnceAMinuteAndOnQuit()
    {
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        // Present names the presentation Kent Turu. Before any edit there is no cache file and the
        // title has no star.
        Assert.False(File.Exists(present.CachePath));
        Assert.Equal("Kent Turu", Named("FileToolbar").transform.Find("Title").GetComponent<TMP_Text>().text);

        // The first edit is cached at once, adds the star to the title and shows RevertButton.
        Rename(group.Scenes[0], "Galata Kulesi");
        Assert.Contains("Galata Kulesi", File.ReadAllText(present.CachePath));
        Assert.Equal("Kent Turu*", Named("FileToolbar").transform.Find("Title").GetComponent<TMP_Text>().text);
        Assert.True(Named("RevertButton").activeSelf);

        // At 1 s a frame: the first rename, at t = 0, was cached. After 20 s a rename is not
        // cached; 41 frames later, 61 s after that write, the next rename is.
        Player.FrameDeltaTime = 1f;
        Player.RunFrames(20);
        Rename(group.Scenes[1], "Topkapı Sarayı");
        Assert.DoesNotContain("Topkapı Sarayı", File.ReadAllText(present.CachePath));
        Player.RunFrames(41);
        Rename(group.Scenes[1], "Topkapı Müzesi");
        Assert.Contains("Topkapı Müzesi", File.ReadAllText(present.CachePath));

        Rename(group.Scenes[0], "Galata");
        // Quitting caches the last rename even though less than a minute has passed. The cache
        // file parses back with IsChanged set.
        Application.Quit();
        PresentData cached = JsonUtility.FromJson<PresentData>(File.ReadAllText(present.CachePath));
        Assert.Equal(new[] { "Galata", "Topkapı Müzesi" }, cached.RootGroup.Groups[0].Scenes.Select(scene => scene.Name));
        Assert.True(cached.IsChanged);
    }

    // ---- Save to the data server ----------------------------------------------------------------------------

    [Fact]
    public void CtrlSSavesEditedPresentationToServerAndKeepsItAsDownloadedCopy()
    {
        PresentData present = Present("Tarih", "Galata", "Topkapı");
        present.Id = OnServer(present.Name);
        OpenEditor(present);
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Rename(group.Scenes[1], "Topkapı Sarayı");
        // The rename makes SaveButton interactable.
        Assert.True(Named("SaveButton").GetComponent<Button>().interactable);

        // LeftControl is held while S is pressed and for two more frames, then released. The save
        // runs in the background, so the test waits until IsChanged clears and XProgress is idle.
        Player.SetKey(KeyCode.LeftControl, true);
        Player.PressKey(KeyCode.S);
        Player.RunFrames(2);
        Player.SetKey(KeyCode.LeftControl, false);
        Assert.True(Player.RunUntil(() => !present.IsChanged && !XProgress.InProgress));

        // The stored JSON holds the new names and its Date matches the local one. The local copy
        // at Path exists, the cache is gone, and SaveButton is disabled again.
        var stored = server.Store.FindPresent(present.Id);
        Assert.Equal(new[] { "Galata", "Topkapı Sarayı" }, stored["RootGroup"]["Groups"][0]["Scenes"].AsArray().Select(scene => (string)scene["Name"]));
        Assert.Equal((long)stored["Date"], present.Date);
        Assert.True(File.Exists(present.Path));
        Assert.False(File.Exists(present.CachePath));
        Assert.False(Named("SaveButton").GetComponent<Button>().interactable);
        // The success popup shows after some frames.
        Player.RunFrames(10);
        Assert.Equal(STR.Message_SaveToServerSucceed, Object.FindObjectOfType<PopupView>().TextTitle.text);
    }

    [Fact]
    public void SaveWithMediaNotYetUploadedFailsWithWarning_PresentationOfAnotherUserIsNotSaved()
    {
        PresentData present = Present("Tarih", "Galata", "Topkapı");
        present.Id = OnServer(present.Name);
        // The added XFile has a format but no id. With it in a scene, the save ends in two
        // warnings in this order, progress stops, the presentation stays changed, and the server
        // keeps the old names.
        present.RootGroup.Groups[0].Scenes[0].Medias.Add(new MediaBoxData { MediaDatas = { new XFile { Format = FileFormat.jpg } } });
        OpenEditor(present);
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Rename(group.Scenes[1], "Topkapı Sarayı");

        Player.Click(Named("SaveButton"));
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        Assert.Equal(STR.Error_SaveToServerFailed, CloseWarning());
        Assert.Equal(STR.ConversionToWebPresentationfailed, CloseWarning());
        Assert.False(XProgress.InProgress);
        Assert.True(present.IsChanged);
        Assert.DoesNotContain("Topkapı Sarayı", server.Store.FindPresent(present.Id).ToJsonString());

        // This presentation belongs to user 9 and is marked changed. Saving it gives
        // STR.PermissionDenied_EditPresent and writes no local copy.
        PresentData other = Present("Tarih", "Galata");
        other.UserId = 9;
        other.IsChanged = true;
        OpenEditor(other);
        Player.Click(Named("SaveButton"));
        Player.RunFrames(10);
        Assert.Equal(STR.PermissionDenied_EditPresent, Object.FindObjectOfType<PopupView>().TextTitle.text);
        Assert.False(File.Exists(other.Path));
    }

    [Fact]
    public void StandardAccountSavesToDiskAsExport_RevertAndUploadWindowAreRefused()
    {
        // What a standard account's login leaves: no cloud saving.
        Static.IsStandart = true;
        // On a standard account the edit is still cached.
        PresentData present = OpenEditor(Present("Tarih", "Galata", "Topkapı"));
        GroupData group = present.RootGroup.Groups[0];
        Player.Click(GroupBoxOf(group).gameObject);
        Player.RunFrame();
        Rename(group.Scenes[0], "Galata Kulesi");

        // The uploads window and Revert are both refused with the same warning; the window stays
        // closed and the cache file stays.
        Player.Click(Named("UploadsButton"));
        Assert.Equal(STR.ThisFeatureIsNotAvailableOnStandardAccount, CloseWarning());
        Assert.False(UploadsWindow.Instance.Window.activeSelf);
        Player.Click(Named("RevertButton"));
        Assert.Equal(STR.ThisFeatureIsNotAvailableOnStandardAccount, CloseWarning());
        Assert.True(File.Exists(present.CachePath));

        // QueueDialogAnswer supplies the export path to the save dialog that follows the
        // confirmation.
        string export = Path.Combine(dataFolder, "Kent Turu.xmtp");
        Player.QueueDialogAnswer(export);
        Player.Click(Named("SaveButton"));
        Assert.Equal(STR.ThereIsNoCloudRecordingFeatureInTheStandardLicenseTypeConfirmToSaveToDisk, Object.FindObjectOfType<OnayPenceresi>().onayMetni.text);
        Confirm();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        Assert.Equal(STR.Message_PresentExportSucceed, CloseWarning());

        // The export holds Id 0 and UserId 0 and the edited names. The presentation is no longer
        // marked changed, and the server has no record of it.
        PresentData exported = JsonUtility.FromJson<PresentData>(File.ReadAllText(export));
        Assert.Equal((0, 0), (exported.Id, exported.UserId));
        Assert.Equal(new[] { "Galata Kulesi", "Topkapı" }, exported.GetScenes().Select(scene => scene.Name));
        Assert.False(present.IsChanged);
        Assert.Null(server.Store.FindPresent(present.Id));
    }

    // ---- Background uploads ---------------------------------------------------------------------------------

    [Fact]
    public void ImportedPicturesWaitInUploadWindowWhileOffline_CancelledOneIsDropped_OtherUploadsWhenOnline()
    {
        OpenEditor(Present("Tarih", "Galata"));
        // Offline from here. Each Import queues a picture, and the later SaveToServer(false) on
        // tower adds no second entry: the list holds each picture once, in import order.
        ConnectionStatus.DataServerConnection = false;
        XFile tower = Import("kule"), palace = Import("saray");
        tower.SaveToServer(false);
        Assert.Equal(new[] { tower, palace }, FileWizard.Instance.UploadList);

        Player.Click(Named("UploadsButton"));
        Assert.True(Named("UploadsWindow").activeSelf);
        Assert.Equal(new[] { "kule", "saray" }, UploadRows().Select(row => row.NameText.text));
        // Cancelling the second row removes it from the window and from the upload list file.
        Player.Click(UploadRows()[1].CancelButton);
        Player.RunFrame();
        Assert.Equal(new[] { "kule" }, UploadRows().Select(row => row.NameText.text));
        Assert.DoesNotContain("\"CacheId\": " + palace.CacheId, File.ReadAllText(PathOf.UploadListFile));

        // Back online, the queued picture uploads with no further action. The test waits until it
        // is uploaded and the list is empty, then compares the server's bytes and record with the
        // local files.
        ConnectionStatus.DataServerConnection = true;
        Assert.True(Player.RunUntil(() => tower.HasUploaded && FileWizard.Instance.UploadList.Count == 0));
        Player.RunFrame();
        Assert.Empty(UploadRows());
        Assert.Equal(File.ReadAllBytes(tower.DataPath_CacheId), server.Store.ReadData(tower.Id));
        Assert.Equal((UserId, "kule"), (server.Store.FindFile(tower.Id).UserId, server.Store.FindFile(tower.Id).Name));
        Assert.True(File.Exists(tower.XFilePath_Id));
        Assert.False(palace.HasUploaded);

        // The window opened above is still open, so this second click closes it.
        Player.Click(Named("UploadsButton"));
        Assert.False(UploadsWindow.Instance.Window.activeSelf);
    }

    // ---- Connection indicator -------------------------------------------------------------------------------

    [Fact]
    public void ConnectionIndicatorGoesGreyWhenDataServerStopsAndBackWhenItReturns()
    {
        OpenEditor(Present("Tarih", "Galata"));
        Image indicator = Named("ConnectionStatus").GetComponent<Image>();
        Image internet = Named("InternetStatus").GetComponent<Image>();
        // The asserts expect this colour on both images while the server answers, and Color.gray
        // while it does not.
        Color connected = new Color(0, 0.669f, 0.594f);
        Assert.Equal(connected, indicator.color);

        // The login starts the tests once it has the data server's address.
        ConnectionStatus.BeginDataServerConnectionTests();
        // Twelve frames of 1 s with the server up keep the flag true.
        Player.FrameDeltaTime = 1f;
        Player.RunFrames(12);
        Assert.True(ConnectionStatus.DataServerConnection);

        // Stopping the server makes the checks fail. A new server on the same Url makes them pass
        // again, and it is disposed at the end of the using block.
        server.Stop();
        Assert.True(Player.RunUntil(() => !ConnectionStatus.DataServerConnection, 30));
        Assert.Equal(Color.gray, indicator.color);
        Assert.Equal(Color.gray, internet.color);

        using (ServerApp restarted = ServerApp.Start(server.Url))
        {
            Assert.True(Player.RunUntil(() => ConnectionStatus.DataServerConnection, 30));
            Assert.Equal(connected, indicator.color);
            Assert.Equal(connected, internet.color);
        }
    }

    // ---- helpers: the Editor scene ----------------------------------------------------------------------

    // Stores a presentation of this user on the data server, as an earlier save left it; returns its id.
    private int OnServer(string name)
    {
        // AddPresent gets the user record and a JSON body holding only the name. The Id of the
        // record it returns is the presentation id.
        return (int)server.Store.AddPresent(server.Store.FindUser(UserId), new System.Text.Json.Nodes.JsonObject { ["Name"] = name })["Id"];
    }

    // A picture imported as the gallery imports it (stored, with its preview, and queued for upload).
    private XFile Import(string name)
    {
        // An 8 by 8 PNG is written to the test folder and imported as jpg.
        string path = Path.Combine(dataFolder, name + ".png");
        var texture = new Texture2D(8, 8, TextureFormat.RGBA32, false);
        File.WriteAllBytes(path, texture.EncodeToPNG());
        XFile imported = null;
        // ImportFile reports through its callback, so frames run until it has given the file.
        FileWizard.ImportFile(FileFormat.jpg, path, xFile => imported = xFile);
        Assert.True(Player.RunUntil(() => imported != null));
        return imported;
    }

    /// <summary>
    /// Only rows active in the hierarchy are counted.
    /// </summary>
    private static UploadView[] UploadRows() =>
        Object.FindObjectsOfType<UploadView>().Where(row => row.gameObject.activeInHierarchy).ToArray();

    // Opens the presentation in the editor as the library does, and runs until the editor has started.
    private PresentData OpenEditor(PresentData present)
    {
        // Static.LoadEditor loads the editor scene, which BuildEditorScene builds. Two more frames
        // run after the list view appears, before the test acts.
        Static.LoadEditor(present);
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<EditorGroupListView>() != null));
        Player.RunFrames(2);
        return present;
    }

    // A presentation of this user (saved on the server once: it has an id) with one group of the named scenes.
    private static PresentData Present(string groupName, params string[] sceneNames)
    {
        // Scene ids count up from 101. Present("Tarih", "Galata", "Topkapı") gives 101 and 102,
        // the ids that the add and paste tests check new scenes against.
        var present = new PresentData { Id = 41, Name = "Kent Turu", UserId = UserId, IsEditable = true };
        present.RootGroup.Groups.Add(new GroupData
        {
            Name = groupName,
            Scenes = sceneNames.Select((name, i) => new SceneData { Id = 101 + i, Name = name, UserId = UserId }).ToList()
        });
        return present;
    }

    // The Editor scene: the group and scene lists with their row prefabs and the buttons that call them, the
    // editor camera (its transforms only), the toolbar with its save buttons, the header and the scene's
    // name/description/notes modules, the progress overlay, the popup manager and the uploads window.
    private static void BuildEditorScene()
    {
        // Selectables select through EventSystem.current, so the scene needs its own EventSystem.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        Transform canvas = new GameObject("EditorCanvas", typeof(RectTransform)).AddComponent<Canvas>().transform;

        EditorCamera camera = new GameObject("EditorCamera").AddComponent<EditorCamera>();
        // The camera component is disabled. Tests only read and move its planar transform and its
        // altitude transform, which is a child of the planar one.
        camera.enabled = false;
        camera.PlanarTransform = new GameObject("Planar").transform;
        camera.AltitudeTransform = new GameObject("Altitude").transform;
        camera.AltitudeTransform.SetParent(camera.PlanarTransform, false);

        GameObject groupListObject = Ui("GroupList", canvas);
        EditorGroupListView groupList = groupListObject.AddComponent<EditorGroupListView>();
        groupList.CanvasTransform = canvas;
        // Each list gets a ScrollRect and a Content under a Viewport. The ScrollRect's own content
        // and viewport fields stay unset, so its view falls back to its own RectTransform.
        groupList.GroupsScrollRect = groupListObject.AddComponent<ScrollRect>();
        groupList.GroupsTransform = Ui("Content", Ui("Viewport", groupListObject.transform).transform).transform;
        groupList.Prefab_GroupBox = GroupBoxPrefab();
        groupList.Prefab_MoveGroupButton = MoveGroupButtonPrefab();
        ButtonTo("NewGroupButton", canvas, groupList.OnClicked_NewGroup);
        ButtonTo("PasteGroupButton", canvas, groupList.OnClicked_Paste);
        ButtonTo("PasteGroupLinkedButton", canvas, groupList.OnClicked_PasteLinked);

        GameObject sceneListObject = Ui("SceneList", canvas);
        EditorSceneListView sceneList = sceneListObject.AddComponent<EditorSceneListView>();
        sceneList.ScenesScrollRect = sceneListObject.AddComponent<ScrollRect>();
        sceneList.ScenesTransform = Ui("Content", Ui("Viewport", sceneListObject.transform).transform).transform;
        sceneList.Prefab_SceneBox = SceneBoxPrefab();
        sceneList.Prefab_MoveSceneBoxButton = MoveSceneButtonPrefab();
        sceneList.EditorInfoBox = Ui("EditorInfoBox", canvas).AddComponent<EditorInfoBox>();
        sceneList.HelperCreateNewSceneButton = Ui("HelperCreateNewSceneButton", canvas);
        ButtonTo("AddSceneButton", canvas, sceneList.OnClicked_AddNewScene);
        ButtonTo("PasteSceneButton", canvas, sceneList.OnClicked_Paste);
        ButtonTo("PasteSceneLinkedButton", canvas, sceneList.OnClicked_PasteLinked);

        // Three header levels, Group0 to Group2, each with a text and a separator. The group test
        // reads Group1 and the name test reads Scene.
        OrtaBaslikModulu header = Ui("Header", canvas).AddComponent<OrtaBaslikModulu>();
        header.groupObjects = new GameObject[3];
        header.groupTexts = new TMP_Text[3];
        header.groupSeperators = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            header.groupObjects[i] = Ui("Group" + i, header.transform);
            header.groupTexts[i] = header.groupObjects[i].AddComponent<TextMeshProUGUI>();
            header.groupSeperators[i] = Ui("Separator" + i, header.transform);
        }
        header.sceneObject = Ui("Scene", header.transform);
        header.sceneText = header.sceneObject.AddComponent<TextMeshProUGUI>();

        FileToolbar toolbar = Ui("FileToolbar", canvas).AddComponent<FileToolbar>();
        // The title label and the bottom line are private fields, so they are set by name.
        SetSerialized(toolbar, "TitleLabel", Ui("Title", toolbar.transform).AddComponent<TextMeshProUGUI>());
        SetSerialized(toolbar, "ShinyBottomLineComponent", toolbar.gameObject.AddComponent<UIShiny>());
        toolbar.PlayPresentationButton = ButtonTo("PlayButton", toolbar.transform, toolbar.PlayPresentation).GetComponent<Button>();
        toolbar.FilePanel = Ui("FilePanel", toolbar.transform);
        ButtonTo("LogoButton", toolbar.transform, toolbar.OnLogoClick);
        ButtonTo("PresentationSettingsButton", toolbar.transform, toolbar.OpenPresentationSettings);
        ButtonTo("DeletePointMarkersButton", toolbar.transform, toolbar.DeletePointMarkers);
        ButtonTo("DeleteEmptyScenesButton", toolbar.transform, toolbar.DeleteEmptyScenes);

        // The save button is both the save-to-server button and the Ctrl+S button.
        GameObject saveObject = Ui("SaveButton", toolbar.transform);
        Button saveButton = saveObject.AddComponent<Button>();
        saveButton.targetGraphic = saveObject.AddComponent<Image>();
        UIShiny saveShiny = saveObject.AddComponent<UIShiny>();
        ImageColorAnimator colorAnimator = saveObject.AddComponent<ImageColorAnimator>();
        // The animator drives the save button's own Image with an empty Gradient.
        colorAnimator.image = (Image)saveButton.targetGraphic;
        colorAnimator.gradient = new Gradient();
        SaveToServerButton saveToServer = saveObject.AddComponent<SaveToServerButton>();
        SetSerialized(saveToServer, "shiny", saveShiny);
        SetSerialized(saveToServer, "button", saveButton);
        SetSerialized(saveToServer, "revert", Ui("RevertButton", toolbar.transform).AddComponent<Button>());
        SetSerialized(saveToServer, "imageColorAnimator", colorAnimator);
        // SavePresentationButton sits on the same object as SaveToServerButton.
        saveObject.AddComponent<SavePresentationButton>();

        SceneNameModule nameModule = Ui("SceneName", canvas).AddComponent<SceneNameModule>();
        nameModule.text_ad = nameModule.gameObject.AddComponent<Text>();
        ButtonTo("EditNameButton", nameModule.transform, nameModule.tiklandi_duzenle);
        SceneDescriptionModule descriptionModule = Ui("SceneDescription", canvas).AddComponent<SceneDescriptionModule>();
        descriptionModule.text_aciklama = descriptionModule.gameObject.AddComponent<Text>();
        ButtonTo("EditDescriptionButton", descriptionModule.transform, descriptionModule.tiklandi_duzenle);
        SceneNotesModule notesModule = Ui("SceneNotes", canvas).AddComponent<SceneNotesModule>();
        notesModule.text_notlar = Ui("NotesText", notesModule.transform).AddComponent<Text>();
        // The notes text object is also NotesContent, so showing or hiding the notes acts on
        // NotesText, which the notes test checks.
        notesModule.NotesContent = notesModule.text_notlar.gameObject;
        notesModule.ButtonShowInfo = ButtonTo("ShowNotesButton", notesModule.transform, notesModule.ButtonClickedShowInfo).GetComponent<Button>();
        ButtonTo("EditNotesButton", notesModule.transform, notesModule.tiklandi_duzenle);

        MarkerListView markerList = Ui("MarkerList", canvas).AddComponent<MarkerListView>();
        // The marker list exists but is disabled.
        markerList.enabled = false;

        XProgress progress = Ui("Progress", canvas).AddComponent<XProgress>();
        progress.Root = Ui("Root", progress.transform);
        progress.Background = progress.Root.AddComponent<Image>();
        progress.MessageView = Ui("Message", progress.Root.transform).AddComponent<Text>();
        progress.InfoView = Ui("Info", progress.Root.transform).AddComponent<Text>();
        progress.ProgressView = Ui("Fill", progress.Root.transform).AddComponent<Image>();
        progress.CancelButton = Ui("Cancel", progress.Root.transform).AddComponent<Button>();
        progress.FullscreenObjects = new List<GameObject>();
        // The overlay's root starts hidden, and FullscreenObjects is an empty list rather than
        // null.
        progress.Root.SetActive(false);

        // The popup view is built as a registered prefab, and the PopupManager below takes it as
        // ViewPrefab, with the canvas as its default container.
        GameObject popupView = PrefabRoot("PopupView");
        PopupView view = popupView.AddComponent<PopupView>();
        view.ImageBackground = popupView.AddComponent<Image>();
        view.TextTitle = Ui("Title", popupView.transform).AddComponent<TextMeshProUGUI>();
        view.ImageIcon = Ui("Icon", popupView.transform).AddComponent<Image>();
        view.Shiny = popupView.AddComponent<UIShiny>();
        Register(popupView);
        UploadsWindow uploads = Ui("Uploads", canvas).AddComponent<UploadsWindow>();
        uploads.Window = Ui("UploadsWindow", uploads.transform);
        // The window starts hidden, and its rows come from the registered UploadView prefab.
        uploads.Window.SetActive(false);
        uploads.Background = uploads.gameObject.AddComponent<Image>();
        uploads.ListContainer = Ui("List", uploads.Window.transform).transform;
        GameObject row = PrefabRoot("UploadView");
        UploadView uploadView = row.AddComponent<UploadView>();
        uploadView.NameText = Ui("Name", row.transform).AddComponent<Text>();
        uploadView.SizeText = Ui("Size", row.transform).AddComponent<Text>();
        uploadView.CancelButton = ButtonTo("Cancel", row.transform, uploadView.OnClicked_Cancel);
        uploads.UploadViewPrefab = Register(uploadView);
        UploadsWindowButton uploadsButton = Ui("UploadsButton", toolbar.transform).AddComponent<UploadsWindowButton>();
        // The uploads button's click goes to UploadsWindowButton.OnClicked, which the
        // standard-account and upload tests press.
        Player.AddPersistentListener(uploadsButton.gameObject.AddComponent<Button>().onClick, uploadsButton.OnClicked);

        ConnectionStatusView connection = Ui("ConnectionStatus", canvas).AddComponent<ConnectionStatusView>();
        connection.image = connection.gameObject.AddComponent<Image>();
        connection.InternetConntectionStatusImage = Ui("InternetStatus", connection.transform).AddComponent<Image>();

        RuntimeInspectEditor inspector = Ui("RuntimeInspectEditor", canvas).AddComponent<RuntimeInspectEditor>();
        inspector.WindowPrefab = InspectWindowPrefab();
        // The element prefabs come from InspectElementPrefabs.
        SetSerialized(inspector, "InspectorElements", InspectElementPrefabs());

        PopupManager popups = Ui("Popups", canvas).AddComponent<PopupManager>();
        SetSerialized(popups, "ViewPrefab", view);
        // DefaultContainer is the editor canvas.
        SetSerialized(popups, "DefaultContainer", canvas);
    }

    // The inspector's window: its content, title and exit button.
    private static InspectWindow InspectWindowPrefab()
    {
        GameObject root = PrefabRoot("InspectWindow");
        InspectWindow window = root.AddComponent<InspectWindow>();
        window.Container = Ui("Content", root.transform).transform;
        SetSerialized(window, "Title", Ui("Title", root.transform).AddComponent<TextMeshProUGUI>());
        // The ExitButton is the Exit child that the animation test clicks to close and store.
        SetSerialized(window, "ExitButton", Ui("Exit", root.transform).AddComponent<Button>());
        return Register(window);
    }

    // The inspector's element prefabs that the settings and scene animation windows add.
    private static List<InspectElement> InspectElementPrefabs()
    {
        var elements = new List<InspectElement>();
        // A local function that makes a prefab root, adds the element, adds it to elements, and
        // hands back the root so its parts can be built under it.
        T Element<T>(string name, out Transform root) where T : InspectElement
        {
            GameObject go = PrefabRoot(name);
            root = go.transform;
            T element = go.AddComponent<T>();
            elements.Add(element);
            return element;
        }

        InspectHeader header = Element<InspectHeader>("InspectHeader", out Transform headerRoot);
        SetSerialized(header, "Label", headerRoot.gameObject.AddComponent<TextMeshProUGUI>());

        InspectInputText text = Element<InspectInputText>("InspectInputText", out Transform textRoot);
        SetSerialized(text, "TitleText", Ui("Title", textRoot).AddComponent<TextMeshProUGUI>());
        InputField field = Ui("Input", textRoot).AddComponent<InputField>();
        field.textComponent = Ui("Text", field.transform).AddComponent<Text>();
        SetSerialized(text, "InputField", field);

        InspectToggle toggle = Element<InspectToggle>("InspectToggle", out Transform toggleRoot);
        SetSerialized(toggle, "Button", Ui("Button", toggleRoot).AddComponent<Button>());
        SetSerialized(toggle, "Toggle", Ui("Toggle", toggleRoot).AddComponent<Toggle>());
        SetSerialized(toggle, "Text", Ui("Text", toggleRoot).AddComponent<TextMeshProUGUI>());
        SetSerialized(toggle, "Icon", Ui("Icon", toggleRoot).AddComponent<Image>());

        InspectMediaSelector media = Element<InspectMediaSelector>("InspectMediaSelector", out Transform mediaRoot);
        SetSerialized(media, "PreviewImage", Ui("Preview", mediaRoot).AddComponent<RawImage>());
        SetSerialized(media, "SelectButton", Ui("Select", mediaRoot).AddComponent<Button>());
        SetSerialized(media, "ShowButton", Ui("Show", mediaRoot).AddComponent<Button>());
        SetSerialized(media, "TitleText", Ui("Title", mediaRoot).AddComponent<TextMeshProUGUI>());
        media.DeleteButton = Ui("Delete", mediaRoot).AddComponent<Button>();

        InspectSlider slider = Element<InspectSlider>("InspectSlider", out Transform sliderRoot);
        // SliderView, StatusInfoView and FloatInputView are plain objects made with new, not
        // components, and are set on their elements by name. The slider data starts with Max 1.
        var sliderView = new SliderView { Slider = Ui("Slider", sliderRoot).AddComponent<Slider>(), Title = Ui("Title", sliderRoot).AddComponent<TextMeshProUGUI>() };
        sliderView.InputField = Ui("Input", sliderRoot).AddComponent<TMP_InputField>();
        SetSerialized(sliderView, "_sliderData", new SliderData { Max = 1 });
        SetSerialized(slider, "SliderView", sliderView);

        InspectStatusInfo status = Element<InspectStatusInfo>("InspectStatusInfo", out Transform statusRoot);
        var statusView = new StatusInfoView();
        SetSerialized(statusView, "DescriptionLabel", Ui("Description", statusRoot).AddComponent<TextMeshProUGUI>());
        SetSerialized(statusView, "Image", Ui("Icon", statusRoot).AddComponent<Image>());
        SetSerialized(status, "view", statusView);
        SetSerialized(status, "StatusInfoData", new StatusInfoData());

        InspectScrollView scroll = Element<InspectScrollView>("InspectScrollView", out Transform scrollRoot);
        scroll.ScrollRect = scrollRoot.gameObject.AddComponent<ScrollRect>();
        scroll.Container = Ui("Content", scrollRoot).transform;

        InspectFloatInput number = Element<InspectFloatInput>("InspectFloatInput", out Transform numberRoot);
        var numberView = new FloatInputView();
        SetSerialized(numberView, "inputField", Ui("Input", numberRoot).AddComponent<TMP_InputField>());
        SetSerialized(numberView, "titleLabel", Ui("Title", numberRoot).AddComponent<TextMeshProUGUI>());
        SetSerialized(number, "View", numberView);

        // Every element is registered at the end, once all its children exist.
        elements.ForEach(element => Register(element.gameObject));
        return elements;
    }

    // Tools' loading screen: its message.
    private static BeklemeEkrani LoadingScreenPrefab()
    {
        GameObject root = PrefabRoot("LoadingScreen");
        BeklemeEkrani loading = root.AddComponent<BeklemeEkrani>();
        loading.bekleme_metni = Ui("Text", root.transform).AddComponent<Text>();
        return Register(loading);
    }

    // Tools' long text prompt (description, notes): title, multi-line field, submit and cancel.
    private static AciklamaGirisPenceresi LongTextPromptPrefab()
    {
        GameObject root = PrefabRoot("LongTextPrompt");
        AciklamaGirisPenceresi prompt = root.AddComponent<AciklamaGirisPenceresi>();
        prompt.baslikText = Ui("Title", root.transform).AddComponent<TextMeshProUGUI>();
        prompt.metinText = Ui("Input", root.transform).AddComponent<TMP_InputField>();
        prompt.SubmitButton = Ui("Submit", root.transform).AddComponent<Button>();
        prompt.CancelButton = Ui("Cancel", root.transform).AddComponent<Button>();
        return Register(prompt);
    }

    private static EditorGroupBox GroupBoxPrefab()
    {
        GameObject root = PrefabRoot("EditorGroupBox");
        EditorGroupBox box = root.AddComponent<EditorGroupBox>();
        // The engine serializes a public [Serializable] field as an empty object, never null.
        box.GroupData = new GroupData();
        // Clicking the root's Button calls OnLeftClicked. The Row child holds the name, the
        // markers and the buttons that Row(box, name) finds by path.
        Player.AddPersistentListener(root.AddComponent<Button>().onClick, box.OnLeftClicked);
        GameObject row = Ui("Row", root.transform);
        box.TextGroupName = Ui("Name", row.transform).AddComponent<TextWrapper>();
        box.TextGroupName.gameObject.AddComponent<TextMeshProUGUI>();
        box.Highlight = Ui("Highlight", row.transform);
        box.SubgroupHighlight = Ui("SubgroupHighlight", row.transform);
        box.Tabber = Ui("Tabber", row.transform);
        box.SubgroupButton = Ui("SubgroupButton", row.transform);
        box.DisabledIndicator = Ui("DisabledIndicator", row.transform);
        // Subgroup rows go under Body/Subgroups, the parent the group test checks.
        box.SubgroupsTransform = Ui("Subgroups", Ui("Body", root.transform).transform).transform;
        ButtonTo("NewSubgroup", row.transform, box.OnClicked_NewSubgroup);
        ButtonTo("Rename", row.transform, box.OnClicked_RenameGroup);
        ButtonTo("Delete", row.transform, box.OnClicked_DeleteGroup);
        ButtonTo("Move", row.transform, box.OnClicked_MoveGroup);
        ButtonTo("Copy", row.transform, box.OnClicked_Copy);
        ButtonTo("Paste", row.transform, box.OnClicked_PasteGroup);
        ButtonTo("PasteLinked", row.transform, box.OnClicked_PasteLinked);
        ButtonTo("Unlink", row.transform, box.OnClicked_UnlinkHieararchy);
        return Register(box);
    }

    private static EditorSceneBox SceneBoxPrefab()
    {
        GameObject root = PrefabRoot("EditorSceneBox");
        EditorSceneBox box = root.AddComponent<EditorSceneBox>();
        box.SceneData = new SceneData();
        // Clicking the root selects the scene, and its Row child holds the items the tests find.
        Player.AddPersistentListener(root.AddComponent<Button>().onClick, box.OnLeftClicked);
        GameObject row = Ui("Row", root.transform);
        box.Text_Name = Ui("Name", row.transform).AddComponent<TextWrapper>();
        box.Text_Name.gameObject.AddComponent<TextMeshProUGUI>();
        foreach (string sign in new[] { "Highlight", "SelectionHighlight", "DisabledIndicator", "ConnectedSign", "LockedSign", "AnimationSign", "MediaSign", "FilterSign" })
        {
            // The sign fields are public and set by name. GetField gives null for a name the class
            // lacks, and SetValue would then throw.
            typeof(EditorSceneBox).GetField(sign).SetValue(box, Ui(sign, row.transform));
        }
        ButtonTo("Rename", row.transform, box.OnClicked_RenameScene);
        ButtonTo("Delete", row.transform, box.OnClicked_DeleteScene);
        ButtonTo("Move", row.transform, box.OnClicked_MoveScene);
        ButtonTo("Copy", row.transform, box.OnClicked_Copy);
        ButtonTo("Paste", row.transform, box.OnClicked_Paste);
        ButtonTo("PasteLinked", row.transform, box.OnClicked_PasteLinked);
        ButtonTo("Unlink", row.transform, box.OnClicked_Unlink);
        ButtonTo("Animations", row.transform, box.OnClicked_SceneAnimations);
        Toggle shown = Ui("Shown", row.transform).AddComponent<Toggle>();
        // Shown starts on, so the first click hides a scene.
        shown.isOn = true;
        Player.AddPersistentListener<bool>(shown.onValueChanged, box.OnClicked_ShowHide);
        return Register(box);
    }

    private static MoveGroupButton MoveGroupButtonPrefab()
    {
        GameObject root = PrefabRoot("MoveGroupButton");
        MoveGroupButton button = root.AddComponent<MoveGroupButton>();
        button.Tabber = Ui("Tabber", root.transform);
        button.MoveHere = ButtonTo("MoveHere", root.transform, button.OnClicked_MoveHere);
        return Register(button);
    }

    private static MoveSceneButton MoveSceneButtonPrefab()
    {
        GameObject root = PrefabRoot("MoveSceneButton");
        MoveSceneButton button = root.AddComponent<MoveSceneButton>();
        button.gorunurluk = ButtonTo("MoveHere", root.transform, button.tiklandi_buraya_tasi);
        return Register(button);
    }

    // ---- helpers: the user's side ----------------------------------------------------------------------

    // Clears the open text prompt's field (after a refusal the field keeps the focus and the caret sits at the
    // end), types into it and confirms it.
    private static void Answer(string text)
    {
        // Last() takes the newest prompt when more than one is open.
        ShortTextPrompt prompt = Object.FindObjectsOfType<ShortTextPrompt>().Last();
        prompt.metinText.text = "";
        Player.TypeInto(prompt.metinText.gameObject, text);
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrame();
    }

    private static void Rename(SceneData scene, string name)
    {
        Player.Click(Row(SceneBoxOf(scene), "Rename"));
        Answer(name);
    }

    private static void Confirm()
    {
        // Clicks the newest confirmation's confirm button, then runs a frame.
        Player.Click(Object.FindObjectsOfType<OnayPenceresi>().Last().onayButonu.gameObject);
        Player.RunFrame();
    }

    // Closes the open warning and returns its text.
    private static string CloseWarning()
    {
        // With LastOrDefault, a missing warning fails the NotNull assert instead of throwing. The
        // close button is found by its child name, ButtonClose.
        UyariPenceresi warning = Object.FindObjectsOfType<UyariPenceresi>().LastOrDefault();
        Assert.NotNull(warning);
        string text = warning.mesajKutusu.text;
        Player.Click(warning.transform.Find("ButtonClose").gameObject);
        Player.RunFrame();
        return text;
    }

    private static EditorCamera Camera() => Object.FindObjectOfType<EditorCamera>();

    private static GameObject Named(string name) => GameObject.Find(name);

    /// <summary>
    /// The boxes are cast to the editor's box types that the prefabs above use.
    /// </summary>
    private static EditorGroupBox GroupBoxOf(GroupData group) => (EditorGroupBox)group.GroupBox;

    private static EditorSceneBox SceneBoxOf(SceneData scene) => (EditorSceneBox)scene.SceneBox;

    /// <summary>
    /// Looks up box/Row/item, the layout the prefabs build. A missing item makes Find return null,
    /// and .gameObject then throws.
    /// </summary>
    private static GameObject Row(Component box, string item) => box.transform.Find("Row/" + item).gameObject;

    // The names the scene list shows, in its order.
    private static IEnumerable<string> BoxNames()
    {
        Transform content = Object.FindObjectOfType<EditorSceneListView>().ScenesTransform;
        // Inactive children and children without an EditorSceneBox are skipped. ToList takes the
        // names at once, so later changes to the list don't alter the result.
        return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
            .Where(child => child.gameObject.activeSelf && child.GetComponent<EditorSceneBox>() != null)
            .Select(child => child.GetComponent<EditorSceneBox>().Text_Name.text).ToList();
    }

    // ---- helpers: building ---------------------------------------------------------------------------------

    // Registers the built prefab (it leaves the scene) and sets it active again, so that its copies start active.
    private static T Register<T>(T component) where T : Component
    {
        Register(component.gameObject);
        return component;
    }

    private static void Register(GameObject prefab)
    {
        // Registered under Prefabs/ plus the object's name, which is why each prefab root gets a
        // distinct name.
        Player.RegisterResource("Prefabs/" + prefab.name, prefab);
        prefab.SetActive(true);
    }

    private static GameObject ButtonTo(string name, Transform parent, UnityAction onClick)
    {
        Button button = Ui(name, parent).AddComponent<Button>();
        // The listener is added as a persistent one, like those a scene file holds.
        Player.AddPersistentListener(button.onClick, onClick);
        return button.gameObject;
    }

    // A [SerializeField] private (or protected) reference, set as the scene file sets it; it may be declared on a base class.
    private static void SetSerialized(object target, string fieldName, object value)
    {
        Type type = target.GetType();
        // Walks up the base types until one declares the field. DeclaredOnly with NonPublic is
        // needed because a base class's private fields are not returned for a derived type; a name
        // no type declares runs the loop to a null type and throws.
        while (type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly) == null)
        {
            type = type.BaseType;
        }
        type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).SetValue(target, value);
    }
}
