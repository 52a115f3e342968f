/*
 * Drives the Home scene's presentation library from end to end. Each test seeds the in-process
 * data server's store with users, groups and presentations, loads the Home scene that BuildHome
 * builds in code, and clicks its buttons and answers its dialogs through Player. It then checks
 * both the rows on screen and the JSON the server stores. The constructor resets the player folder
 * and the program statics, starts the server, signs in as UserId and registers the scenes, and
 * Dispose undoes these in reverse. The list field is set only when BuildHome runs as Home loads,
 * so OpenHome or WaitForHome must run before any row or group lookup.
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
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static Start.StartScenes;

/// <summary>
/// The presentation library of the Home scene through its own controllers (PresentListController,
/// PresentBox, PresentationContextMenu, GroupWindow, PresentGroupView, PresentShareWindow), against the data server
/// running in-process. Each test begins behind the licence check: it registers its session with the data server and
/// sets what a login would leave, then loads the Home scene that BuildHome builds.
/// </summary>
public class LibraryJobsTests : IDisposable
{
    /// <summary>
    /// UserId is the signed-in user. TeamMateId shares TeamId, so it is the one other member the
    /// team views can show, since the share window's TeamUserIds holds only TeamMateId. TeamId is
    /// passed both to the server sessions and to the login data in SignIn.
    /// </summary>
    private const int UserId = 21, TeamMateId = 22, TeamId = 4;
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own temporary folder, and
    /// Dispose deletes it.
    /// </summary>
    private readonly string dataFolder;
    private readonly ServerApp server;
    /// <summary>
    /// Assigned by BuildHome each time the Home scene loads. Tests set it to null before a reload,
    /// so WaitForHome waits for the new controller and not the one being torn down.
    /// </summary>
    private PresentListController list;
    /// <summary>
    /// These references are also assigned by BuildHome, so they point at the objects of the most
    /// recently loaded Home scene.
    /// </summary>
    private PresentationContextMenu contextMenu;
    private PresentShareWindow shareWindow;
    private Button refreshButton, createButton, createGroupButton, sortButton, importButton, deleteOfflineButton, backupButton, restoreButton, quitButton;
    private Button menuDuplicate, menuDelete, menuExport;

    public LibraryJobsTests()
    {
        // The prefix only makes the folder recognisable; CreateTempSubdirectory adds a unique
        // suffix, so tests running in parallel do not collide.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-library-").FullName;
        // Reset receives this test's folder before any static below is set or any scene is loaded.
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset; the previous test's list, data source, editor
        // and scan flags are gone with its objects.
        PathOf.Initialize();
        Static.ActivePresent = null;
        SceneListView.ActiveScene = null;
        Static.IsEditor = false;
        Static.IsStandart = false;
        Static.IsdataSourceShow = false;
        Static.IsSearcPresentBox = false;
        ConnectionStatus.DataServerConnection = true;
        XCache.DataSourcePresentId = 0;
        XCache.DataSourcePresent = null;
        // A fresh list, so presentations loaded by an earlier test cannot show up as rows or
        // search results here.
        PresentListController.LoadedPresentations = new List<PresentData>();
        // Both scan flags start off, so loading the Editor scene does not begin a map scan unless
        // a cache pass asks for one.
        EditorHaritaModulu.ScanMapOnStart = false;
        EditorHaritaModulu.ScanMapLinear = false;

        // Port 0 lets the OS choose the port; later code reads the actual address from server.Url
        // instead of this string.
        server = ServerApp.Start("http://127.0.0.1:0");
        // Both sessions are in the same team; the names and foundation are what the team rows
        // display.
        server.Store.RegisterSession(UserId, "session-21", TeamId, name: "Ayşe", foundation: "Belediye");
        server.Store.RegisterSession(TeamMateId, "session-22", TeamId, name: "Mehmet", foundation: "Belediye");
        // The login data must be in place before the first scene loads, because the controllers
        // read it when they start.
        SignIn(UserId, "session-21");
        // The program's own scene list is registered without its login controller, so nothing asks
        // for credentials; SignIn has already filled in what a login would provide.
        StartScenes.RegisterScenes(withLoginController: false);
        // Home is index 2 and is built by BuildHome on every load, which gives every load a new
        // PresentListController and new buttons.
        Player.RegisterScene(STR.SceneHome, 2, BuildHome);
        // An empty root is enough for most tests: they check only the active scene's name and
        // Static.ActivePresent. The map-cache tests register this index again with
        // BuildScanEditor.
        Player.RegisterScene(STR.SceneEditor, 3, () => new GameObject("EditorRoot"));
        // Scene 0 is the program's first scene; two frames let it start up, so that Tools.Instance
        // exists on the next line.
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
        // The loading screen is a prefab built in code and handed to Tools, which shows it during
        // long jobs.
        Tools.Instance.beklemeEkraniTaslak = LoadingScreenPrefab();
    }

    /// <summary>
    /// Runs after every test, whether it passed or failed.
    /// </summary>
    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        // The server stops only after the scene objects are gone, so no request is cut off while
        // objects are still being destroyed.
        server.Stop();
        // The delete is recursive: it also removes the presentation cache, map tiles and backups
        // the test wrote under the folder.
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void HomeListsOwnPresentationsByGroupAndTeamPresentationsSharedWithUser()
    {
        // Own presentations land in the main group when groupId is left at 0, and in "Projeler"
        // when it is given. The teammate's two differ only in isShared.
        int groupId = AddGroup(UserId, "Projeler");
        AddPresent(UserId, "Kent Sunumu", "Meydan");
        AddPresent(UserId, "Gruplu Sunum", "Park", groupId);
        AddPresent(TeamMateId, "Takım Sunumu", "Köprü", isShared: true);
        AddPresent(TeamMateId, "Gizli Sunum", "Depo");

        // The listing happens during the load, and OpenHome returns only once it has finished.
        OpenHome();

        // Each own row sits in its group; only the main group is expanded.
        Assert.Equal(new[] { "Kent Sunumu" }, RowNames(GroupView(MainGroupId()).RecentTransform));
        // GroupView finds the group's view by its server id, and Single fails if the id is missing
        // or appears twice.
        PresentGroupView projects = GroupView(groupId);
        Assert.Equal("Projeler", projects.TmpGroupName.text);
        Assert.Equal(new[] { "Gruplu Sunum" }, RowNames(projects.RecentTransform));
        Assert.False(projects.RecentTransform.gameObject.activeSelf);
        // The team's row shows its owner; the teammate's unshared presentation is not listed.
        PresentBox teamRow = Assert.Single(list.RemotePresentationsContainer.GetComponentsInChildren<PresentBox>());
        Assert.Equal(("Takım Sunumu", "Mehmet", "Belediye"), (teamRow.adKutusu.text, teamRow.UserNameText.text, teamRow.FoundationText.text));
        // On a team row the share button is hidden, because only the owner may share a
        // presentation.
        Assert.False(teamRow.ShareButton.gameObject.activeSelf);
        // The team list excludes the signed-in user, leaving TeamMateId as the only entry.
        Assert.Equal(new[] { TeamMateId }, list.PresentShareWindow.TeamUserIds);
        // The date comes from the expiration_date that SignIn puts into the login data.
        Assert.Equal(string.Format(STR.LicenseInfoDate, "31.12.2027"), list.LisansInfoText.text);

        // Expanding the group fetches its presentations again and lists none twice.
        Player.Click(projects.gameObject);
        Player.RunFrames(10);
        Assert.True(projects.RecentTransform.gameObject.activeSelf);
        Assert.Equal(new[] { "Gruplu Sunum" }, RowNames(projects.RecentTransform));
        // Two own rows plus one team row gives 3. If expanding added "Gruplu Sunum" again, the
        // count with inactive rows would be 4.
        Assert.Equal(3, list.GetComponentsInChildren<PresentBox>(true).Length);

        // With the online store on, the listing also fills the online library window.
        Tools.GetInitConfig().OnlineStore = true;
        OpenHome();
        // Each label of the online window starts with the presentation's name followed by a line
        // break, so only the first line is compared. Team rows are not part of it.
        Assert.Equal(new[] { "Kent Sunumu", "Gruplu Sunum" }, list.OnlineLibraryWindow.GetComponentsInChildren<TMP_Text>().Select(t => t.text.Split('\n')[0]));
    }

    [Fact]
    public void FirstListingWithAllPresentationsInMainGroupAddsHiddenDataSourcePresentationOnce()
    {
        AddPresent(UserId, "Kent Sunumu", "Meydan");
        // Properties is a JSON string inside the stored JSON, so it is parsed a second time. A
        // missing IsDataSource reads as null and counts as false.
        bool IsDataSource(System.Text.Json.Nodes.JsonObject p) => (bool?)System.Text.Json.Nodes.JsonNode.Parse((string)p["Properties"])["obj"]["IsDataSource"] == true;

        OpenHome();
        // The first listing, with everything in the main group, makes the client create a
        // data-source presentation on the server for the signed-in user.
        var dataSource = Assert.Single(server.Store.Presents, p => DataStore.OwnerOf(p) == UserId && IsDataSource(p));
        // The data-source presentation starts with two groups, the marker sources and the grouping
        // sources, in that order.
        Assert.Equal(new[] { STR.MarkerSources, STR.GroupingSources }, dataSource["RootGroup"]["Groups"].AsArray().Select(g => (string)g["Name"]));
        // The data-source presentation is hidden from the list, so only the seeded row shows.
        Assert.Equal(new[] { "Kent Sunumu" }, RowNames(list.LocalPresentationsContainer));

        // Refresh reloads the list; clearing the field lets WaitForHome tell the new controller
        // from the old one.
        list = null;
        Player.Click(refreshButton.gameObject);
        WaitForHome();
        // The check covers every owner, so a second listing must not have created another
        // data-source presentation.
        Assert.Single(server.Store.Presents, p => IsDataSource(p));
        Assert.Equal(new[] { "Kent Sunumu" }, RowNames(list.LocalPresentationsContainer));
    }

    [Fact]
    public void SearchListsMatchingVisiblePresentationsOnEnter_ShortQueryClearsThem_ResultOpensWithItsScenes()
    {
        AddPresent(UserId, "Kent Sunumu", "Meydan");
        AddPresent(TeamMateId, "Kent Turu", "Köprü", isShared: true);
        AddPresent(TeamMateId, "Kent Gizli", "Depo");
        AddPresent(UserId, "Park", "Çim");
        OpenHome();

        // Typing alone does not search; the Return key sends the query to the server.
        Player.TypeInto(list.InputField.gameObject, "kent");
        Player.PressKey(KeyCode.Return);
        // "kent" matches three names, but the teammate's unshared presentation is not visible to
        // this user, so two results come back. Their order is not fixed, hence the sort.
        Assert.True(Player.RunUntil(() => list.SearchResultContent.childCount == 2));
        Assert.Equal(new[] { "Kent Sunumu", "Kent Turu" }, RowNames(list.SearchResultContent).OrderBy(n => n).ToArray());

        // With a query of two letters the results are cleared on the next frames, without Enter.
        Player.TypeInto(list.InputField.gameObject, "ke");
        Player.RunFrames(2);
        Assert.Equal(0, list.SearchResultContent.childCount);

        // Of the four names, only "Kent Sunumu" contains "sunumu", whatever the case.
        Player.TypeInto(list.InputField.gameObject, "sunumu");
        Player.PressKey(KeyCode.Return);
        Assert.True(Player.RunUntil(() => list.SearchResultContent.childCount == 1));
        // Clicking a result downloads it and opens the Editor scene, with the presentation's
        // single scene loaded.
        Player.Click(list.SearchResultContent.GetChild(0).gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        Assert.Equal("Meydan", Assert.Single(Static.ActivePresent.GetScenes()).Name);
    }

    [Fact]
    public void CreatedPresentationIsAddedOnServerCachedListedAndOpenedInEditor()
    {
        OpenHome();

        // The create button first asks for a name in a text prompt; nothing is sent before the
        // prompt is confirmed.
        Player.Click(createButton.gameObject);
        AnswerTextPrompt("Yeni Sunum");

        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        var stored = Assert.Single(server.Store.Presents, p => (string)p["Name"] == "Yeni Sunum");
        Assert.Equal(UserId, DataStore.OwnerOf(stored));
        // The presentation opened in the editor carries the id the server gave it, which shows
        // that creation waits for the server's answer before opening.
        Assert.Equal(DataStore.Id(stored), Static.ActivePresent.Id);
        Assert.Equal("Yeni Sunum", Static.ActivePresent.Name);
        Assert.True(Static.IsEditor);
        // Local copies are cached as PresentsFolder + id + ".xprs", for example "<folder>5.xprs"
        // for id 5.
        Assert.True(File.Exists(PathOf.PresentsFolder + DataStore.Id(stored) + ".xprs"));
    }

    [Fact]
    public void CreateWithoutDataServerConnectionWarnsAndAddsNothing()
    {
        OpenHome();
        int before = server.Store.Presents.Count();
        // The status flag is cleared only after the listing, so Home itself loaded normally.
        ConnectionStatus.DataServerConnection = false;

        Player.Click(createButton.gameObject);
        AnswerTextPrompt("Yeni Sunum");
        // The ten frames give a request time to happen if one were going to be sent.
        Player.RunFrames(10);

        Assert.Equal(STR.ConnectionProblem, Dialog<UyariPenceresi>().mesajKutusu.text);
        // The count taken before the click must still hold, and the app must stay on Home.
        Assert.Equal(before, server.Store.Presents.Count());
        Assert.Equal(STR.SceneHome, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClickedRowOpensDownloadedPresentationInEditor_CtrlClickOnlyShowsIds()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        OpenHome();
        PresentBox row = Row("Kent Sunumu");

        // The key is held across a frame, so it is already down when the click is handled.
        Player.SetKey(KeyCode.LeftControl, true);
        Player.RunFrame();
        Player.Click(row.gameObject);
        Player.SetKey(KeyCode.LeftControl, false);
        Player.RunFrames(20);
        // With Control held, the click only shows the presentation's id and owner id in a popup
        // title and does not leave Home.
        Assert.Equal($"Id {id} | UserId {UserId}", UnityEngine.Object.FindObjectOfType<PopupView>().TextTitle.text);
        Assert.Equal(STR.SceneHome, SceneManager.GetActiveScene().name);

        // The same row is clicked again with Control released.
        Player.Click(row.gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        Assert.Equal((id, "Kent Sunumu"), (Static.ActivePresent.Id, Static.ActivePresent.Name));
        Assert.Equal("Meydan", Assert.Single(Static.ActivePresent.GetScenes()).Name);
        Assert.True(Static.ActivePresent.IsEditable);
        Assert.True(File.Exists(PathOf.PresentsFolder + id + ".xprs"));
        // Opening stamps LastOpenTime. Only the date is compared, so a run that passes midnight
        // could still differ.
        Assert.Equal(DateTime.Now.Date, Static.ActivePresent.LastOpenTime.Date);
    }

    [Fact]
    public void OpenKeepsLocalEditsUnlessServerCopyIsNewer()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        OpenHome();
        Player.Click(Row("Kent Sunumu").gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        // A local edit, saved as the editor's cache does.
        Static.ActivePresent.GetScenes()[0].Name = "Yerel Sahne";
        Static.ActivePresent.SaveToCache();

        // The reload is done without the save question, so only the cached copy carries the edit.
        list = null;
        Static.LoadHomeScreenWithoutAskingToSave();
        WaitForHome();
        Player.Click(Row("Kent Sunumu").gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        // The server copy is no newer than the cache, so the local edit wins.
        Assert.Equal("Yerel Sahne", Static.ActivePresent.GetScenes()[0].Name);

        // The server copy changes (another device saved it): its newer date wins over the local copy.
        lock (server.Store.Gate)
        {
            var stored = server.Store.FindPresent(id);
            stored["RootGroup"]["Scenes"][0]["Name"] = "Sunucu Sahnesi";
            // NextDate gives the stored copy a newer date than the cached one, and that makes the
            // next open take the server's scene name.
            stored["Date"] = server.Store.NextDate();
        }
        list = null;
        Static.LoadHomeScreenWithoutAskingToSave();
        WaitForHome();
        Player.Click(Row("Kent Sunumu").gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        Assert.Equal("Sunucu Sahnesi", Static.ActivePresent.GetScenes()[0].Name);
    }

    [Fact]
    public void ExportFromContextMenuWritesXmtpWithPresentationTreeAndNoOwner_GoneFromServerWarnsAndFreesScreen()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        int gone = AddPresent(UserId, "Park", "Çim");
        OpenHome();
        // The export target is inside the test folder, so Dispose removes it.
        string target = Path.Combine(dataFolder, "kent.xmtp");

        // The row's right-click trigger opens the menu for that row.
        contextMenu.ShowContextMenu(Row("Kent Sunumu"));
        // The queued answer is returned by the next file dialog, here the export's save dialog.
        Player.QueueDialogAnswer(target);
        Player.Click(menuExport.gameObject);

        Assert.True(Player.RunUntil(() => Dialog<UyariPenceresi>() != null));
        Assert.Equal(STR.Message_PresentExportSucceed, Dialog<UyariPenceresi>().mesajKutusu.text);
        Assert.False(contextMenu.gameObject.activeSelf);
        var exported = JsonUtility.FromJson<PresentData>(File.ReadAllText(target));
        // The export clears Id and UserId to 0 and keeps Version 2, so the file can be imported
        // under a new owner.
        Assert.Equal(("Kent Sunumu", 0, 0, 2), (exported.Name, exported.Id, exported.UserId, exported.Version));
        Assert.Equal("Meydan", Assert.Single(exported.GetScenes()).Name);
        // Exporting leaves the presentation on the server.
        Assert.NotNull(server.Store.FindPresent(id));

        // "Park" is removed from the server after it was listed, so its row is still shown, but
        // its download fails.
        lock (server.Store.Gate) server.Store.RemovePresent(gone);
        contextMenu.ShowContextMenu(Row("Park"));
        Player.QueueDialogAnswer(Path.Combine(dataFolder, "park.xmtp"));
        Player.Click(menuExport.gameObject);
        // The message is the failure text followed directly by the presentation's name, for
        // example the text plus "Park".
        Assert.True(Player.RunUntil(() => Dialog<UyariPenceresi>().mesajKutusu.text == STR.Error_DownloadPresentFailedX + "Park"));
        // The progress overlay is released on failure too, so the screen is usable again.
        Assert.False(XProgress.InProgress);
    }

    [Fact]
    public void ExportOverExistingFileAsksFirst_CancelledSaveDialogWritesNothing()
    {
        AddPresent(UserId, "Kent Sunumu", "Meydan");
        OpenHome();
        PresentBox row = Row("Kent Sunumu");
        string target = Path.Combine(dataFolder, "kent.xmtp");

        // No answer: the save dialog is cancelled.
        contextMenu.ShowContextMenu(row);
        Player.Click(menuExport.gameObject);
        Player.RunFrames(10);
        Assert.False(File.Exists(target));

        // An existing file makes the export ask before it overwrites.
        File.WriteAllText(target, "eski");
        contextMenu.ShowContextMenu(row);
        Player.QueueDialogAnswer(target);
        Player.Click(menuExport.gameObject);
        // Declining leaves "eski" in the file.
        AnswerConfirm(false, STR.Confirm_OverwritePresentFile);
        Player.RunFrames(10);
        Assert.Equal("eski", File.ReadAllText(target));

        contextMenu.ShowContextMenu(row);
        Player.QueueDialogAnswer(target);
        Player.Click(menuExport.gameObject);
        // Accepting writes the export; the loop waits until the content differs from "eski".
        AnswerConfirm(true, STR.Confirm_OverwritePresentFile);
        Assert.True(Player.RunUntil(() => File.ReadAllText(target) != "eski"));
        Assert.Equal("Kent Sunumu", JsonUtility.FromJson<PresentData>(File.ReadAllText(target)).Name);
    }

    [Fact]
    public void ImportedXmtpUploadsItsPictureAndBecomesNewOwnPresentationOnServer()
    {
        // An exported presentation as the export writes it: no ids, no owner, the picture packed in Base64.
        byte[] picture = new Texture2D(64, 48).EncodeToJPG(90);
        var exported = new PresentData { Name = "Dışarıdan Sunum", Version = 2 };
        var scene = new SceneData { Name = "Liman" };
        var media = new MediaBoxData { MediaType = MediaType.Picture };
        // The picture travels inside the file as Base64 in ExportedString, with no file id, as an
        // export leaves it.
        media.MediaDatas.Add(new XFile { Format = FileFormat.jpg, Name = "liman", ExportedString = Convert.ToBase64String(picture) });
        scene.Medias.Add(media);
        exported.RootGroup.Scenes.Add(scene);
        string file = Path.Combine(dataFolder, "liman.xmtp");
        File.WriteAllText(file, JsonUtility.ToJson(exported));
        OpenHome();

        Player.QueueDialogAnswer(file);
        // The queued path answers the open-file dialog of the import button.
        Player.Click(importButton.gameObject);

        // The second argument widens RunUntil's limit; the import uploads the picture and then the
        // presentation.
        Assert.True(Player.RunUntil(() => RowNames(GroupView(MainGroupId()).RecentTransform).Contains("Dışarıdan Sunum"), 20));
        var stored = Assert.Single(server.Store.Presents, p => (string)p["Name"] == "Dışarıdan Sunum");
        Assert.Equal(UserId, DataStore.OwnerOf(stored));
        Assert.Equal("Liman", (string)stored["RootGroup"]["Scenes"][0]["Name"]);
        PresentData imported = PresentListController.LoadedPresentations.Single(p => p.Name == "Dışarıdan Sunum");
        XFile uploaded = imported.GetScenes()[0].Medias[0].MediaDatas[0];
        // The file id is filled in only after the upload, so a value above 0 shows the picture
        // reached the server.
        Assert.True(uploaded.Id > 0);
        Assert.Equal("liman", server.Store.FindFile(uploaded.Id).Name);
        // On the server the media box refers to its files through the MediaIds string, which must
        // now contain the new id.
        Assert.Contains(uploaded.Id.ToString(), (string)stored["RootGroup"]["Scenes"][0]["Medias"][0]["MediaIds"]);
        // The upload queue is empty once the import has finished.
        Assert.Empty(FileWizard.Instance.UploadList);
    }

    [Fact]
    public void DuplicateKeepsScenesLinkedOnYesAndGivesNewScenesOnNo()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        OpenHome();
        // The id of the original's only scene, compared below with the copies' scene ids.
        int sceneId = (int)server.Store.FindPresent(id)["RootGroup"]["Scenes"][0]["Id"];

        contextMenu.ShowContextMenu(Row("Kent Sunumu"));
        Player.Click(menuDuplicate.gameObject);
        AnswerTextPrompt("Bağlı Kopya");
        // Answering yes keeps the copy's scenes linked, so the copy reuses the original scene id.
        AnswerConfirm(true, STR.Confirm_ConnectScenesInDuplicatedPresent);
        Assert.True(Player.RunUntil(() => RowNames(GroupView(MainGroupId()).RecentTransform).Contains("Bağlı Kopya")));

        contextMenu.ShowContextMenu(Row("Kent Sunumu"));
        Player.Click(menuDuplicate.gameObject);
        AnswerTextPrompt("Ayrı Kopya");
        // Answering no gives the copy new scenes: a different id, but the same scene name.
        AnswerConfirm(false, STR.Confirm_ConnectScenesInDuplicatedPresent);
        Assert.True(Player.RunUntil(() => RowNames(GroupView(MainGroupId()).RecentTransform).Contains("Ayrı Kopya")));

        int SceneOf(string name) => (int)server.Store.Presents.Single(p => (string)p["Name"] == name)["RootGroup"]["Scenes"][0]["Id"];
        Assert.Equal(sceneId, SceneOf("Bağlı Kopya"));
        Assert.NotEqual(sceneId, SceneOf("Ayrı Kopya"));
        Assert.Equal("Meydan", (string)server.Store.Presents.Single(p => (string)p["Name"] == "Ayrı Kopya")["RootGroup"]["Scenes"][0]["Name"]);
        // Both copies, like the original, stay in the main group.
        Assert.True(server.Store.Presents.Where(p => DataStore.OwnerOf(p) == UserId).All(p => (int)p["GroupPresentId"] == MainGroupId()));
    }

    [Fact]
    public void RenamedRowIsRenamedOnServer_DeletedRowIsRemovedWithItsLocalCopy()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        AddPresent(UserId, "Park", "Çim");
        OpenHome();
        PresentBox row = Row("Kent Sunumu");

        // The rename button has no field on PresentBox, so it is found by its child name.
        Player.Click(row.transform.Find("ButtonRename").gameObject);
        // The prompt opens filled with the current name.
        Assert.Equal("Kent Sunumu", Dialog<ShortTextPrompt>().metinText.text);
        AnswerTextPrompt("Liman Sunumu");
        Assert.True(Player.RunUntil(() => row.adKutusu.text == "Liman Sunumu"));
        Assert.Equal("Liman Sunumu", (string)server.Store.FindPresent(id)["Name"]);
        Assert.Equal("Liman Sunumu", row.PresentData.Name);

        // Writing the cached copy makes sure there is a local file for the delete to remove.
        File.WriteAllText(row.PresentData.Path, "{}");
        contextMenu.ShowContextMenu(row);
        Player.Click(menuDelete.gameObject);
        AnswerConfirm(true, string.Format(STR.Confirm_DeletePresentX, "Liman Sunumu"));
        // A destroyed Unity object compares equal to null, so this waits until the row is removed.
        Assert.True(Player.RunUntil(() => row == null));
        Assert.Null(server.Store.FindPresent(id));
        Assert.False(File.Exists(PathOf.PresentsFolder + id + ".xprs"));
        Assert.Equal(new[] { "Park" }, RowNames(GroupView(MainGroupId()).RecentTransform));
        // Deleting also drops the presentation from the loaded list that search and import read.
        Assert.DoesNotContain(PresentListController.LoadedPresentations, p => p.Id == id);
    }

    [Fact]
    public void SharedWithTickedTeammateOnlyAndMovedToChosenGroup()
    {
        int groupId = AddGroup(UserId, "Projeler");
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        OpenHome();
        PresentBox row = Row("Kent Sunumu");
        DataStore.User teammate = server.Store.FindUser(TeamMateId);
        // Before sharing, the teammate cannot see the presentation.
        Assert.False(server.Store.CanSee(teammate, server.Store.FindPresent(id)));

        Player.Click(row.ShareButton.gameObject);
        Assert.True(shareWindow.gameObject.activeSelf);
        // The toggle template is inactive and GetComponentsInChildren skips inactive objects, so
        // the single toggle is the teammate's. Its label shows the user id.
        Toggle user = shareWindow.GetComponentsInChildren<Toggle>().Single();
        Assert.Equal(TeamMateId.ToString(), user.GetComponentInChildren<TMP_Text>().text);
        Assert.False(user.isOn);
        // Ticking the teammate and saving sends the share list; the window closes once the save
        // returns.
        Player.Click(user.gameObject);
        Player.Click(shareWindow.transform.Find("ButtonSave").gameObject);
        Assert.True(Player.RunUntil(() => !shareWindow.gameObject.activeSelf));
        Assert.Equal(new[] { TeamMateId }, server.Store.SharedUsersOf(id));
        Assert.True(server.Store.CanSee(teammate, server.Store.FindPresent(id)));
        // The frames let the row recolour its share button to SharedColor.
        Player.RunFrames(15);
        Assert.Equal(row.SharedColor, row.ShareButton.targetGraphic.color);

        // The group button opens a GroupWindow under the list, which fills its rows only after the
        // groups arrive, hence the wait on the child count.
        Player.Click(row.GroupChangeButton.gameObject);
        GroupWindow window = null;
        Assert.True(Player.RunUntil(() => (window = list.GetComponentInChildren<GroupWindow>()) != null && window.ListContainer.childCount > 0));
        // A single row, "Projeler", is offered.
        GroupsView choice = window.ListContainer.GetComponentsInChildren<GroupsView>().Single();
        Assert.Equal("Projeler", choice.NameText.text);
        Player.Click(choice.gameObject);
        // Choosing a group destroys the window once the move is saved.
        Assert.True(Player.RunUntil(() => window == null));
        Assert.Equal(groupId, (int)server.Store.FindPresent(id)["GroupPresentId"]);
        // The row is moved under the chosen group's container without a reload, and its
        // PresentData is updated to match.
        Assert.Equal(GroupView(groupId).RecentTransform, row.transform.parent);
        Assert.Equal(groupId, row.PresentData.GroupPresentId);
    }

    [Fact]
    public void GroupsAreCreatedSortedRenamedAndDeletedWithTheirRowsGoingToMainGroup()
    {
        int projectsId = AddGroup(UserId, "Projeler");
        int grouped = AddPresent(UserId, "Gruplu Sunum", "Park", projectsId);
        OpenHome();
        // Reads the group names in the order of their siblings in the container.
        string[] Order() => list.LocalPresentationsContainer.Cast<Transform>().Select(t => t.GetComponent<PresentGroupView>().TmpGroupName.text).ToArray();

        Player.Click(createGroupButton.gameObject);
        AnswerTextPrompt("Zaman");
        // The new group joins the main group and "Projeler", making three views.
        Assert.True(Player.RunUntil(() => list.presentGroupViews.Count == 3));
        int newId = server.Store.GroupsOf(server.Store.FindUser(UserId)).Single(g => g.GroupName == "Zaman").GroupPresentId;
        // A new group is placed right after the main group, ahead of the older "Projeler".
        Assert.Equal(new[] { STR.Presentations, "Zaman", "Projeler" }, Order());

        // The first click sorts the groups by name after the main group; the second click gives
        // the reverse order.
        Player.Click(sortButton.gameObject);
        Assert.Equal(new[] { STR.Presentations, "Projeler", "Zaman" }, Order());
        Player.Click(sortButton.gameObject);
        Assert.Equal(new[] { STR.Presentations, "Zaman", "Projeler" }, Order());

        // Another group's name, in any case, is refused until the warning is closed and a free name typed.
        Player.Click(GroupView(newId).ButtonEditGroup);
        Assert.Equal("Zaman", Dialog<ShortTextPrompt>().metinText.text);
        // "projeler" differs from "Projeler" only in case and is still refused.
        AnswerTextPrompt("projeler");
        Assert.Equal(STR.PresentGroupNameExists, Dialog<UyariPenceresi>().mesajKutusu.text);
        Player.Click(Dialog<UyariPenceresi>().transform.Find("ButtonClose").gameObject);
        Player.RunFrame();
        // The refusal leaves the server's name unchanged.
        Assert.Equal("Zaman", server.Store.FindGroup(server.Store.FindUser(UserId), newId).GroupName);
        // The field is active again with the caret after the refused name.
        AnswerTextPrompt(" Arşivi");
        Assert.True(Player.RunUntil(() => GroupView(newId).TmpGroupName.text == "projeler Arşivi"));
        Assert.Equal("projeler Arşivi", server.Store.FindGroup(server.Store.FindUser(UserId), newId).GroupName);

        PresentGroupView projects = GroupView(projectsId);
        // Deleting asks for confirmation, with the group text followed by a space and the confirm
        // text.
        Player.Click(projects.ButtonDeleteGroup);
        AnswerConfirm(true, STR.IsDeleteGroup + " " + STR.DoYouConfirm);
        Assert.True(Player.RunUntil(() => projects == null));
        Assert.Null(server.Store.FindGroup(server.Store.FindUser(UserId), projectsId));
        // The group's presentation moves back to the main group on the server and on screen.
        Assert.Equal(MainGroupId(), (int)server.Store.FindPresent(grouped)["GroupPresentId"]);
        Assert.Equal(new[] { "Gruplu Sunum" }, RowNames(GroupView(MainGroupId()).RecentTransform));
        Assert.Equal(new[] { STR.Presentations, "projeler Arşivi" }, Order());
    }

    [Fact]
    public void DatabaseIsBackedUpDeletedAndRestoredFromBackupFolder()
    {
        OpenHome();
        // A small local copy with id 7; backup, delete and restore are checked on this one file.
        string localCopy = PathOf.PresentsFolder + "7.xprs";
        File.WriteAllText(localCopy, "{\"Name\":\"Yerel\",\"Id\":7}");
        string backups = Directory.CreateDirectory(Path.Combine(dataFolder, "Yedekler")).FullName;

        // The queued folder answers the folder dialog of the backup button.
        Player.QueueDialogAnswer(backups);
        Player.Click(backupButton.gameObject);
        Assert.True(Player.RunUntil(() => Dialog<UyariPenceresi>() != null));
        Assert.Equal(STR.BackupSucceed, Dialog<UyariPenceresi>().mesajKutusu.text);
        // The backup is a single new folder whose name starts with the full-backup prefix.
        string backup = Assert.Single(Directory.GetDirectories(backups));
        Assert.StartsWith(STR.MetropolisFullBackup, Path.GetFileName(backup));
        // Local presentation copies are kept in the backup's "p" subfolder, with their file names
        // unchanged.
        Assert.Equal(File.ReadAllText(localCopy), File.ReadAllText(Path.Combine(backup, "p", "7.xprs")));

        // Deleting the offline files asks first, warning that changes not yet uploaded are lost,
        // and then reloads Home.
        Player.Click(deleteOfflineButton.gameObject);
        AnswerConfirm(true, STR.YouWillLoseUnuploadedChangesInPresentations + Environment.NewLine + STR.DoYouConfirm);
        list = null;
        WaitForHome();
        Assert.False(File.Exists(localCopy));
        // The files are removed, but the presentations folder itself still exists afterwards.
        Assert.True(Directory.Exists(PathOf.PresentsFolder));

        // Restore reads the chosen backup folder back and reloads Home, which brings back the
        // exact file contents.
        Player.QueueDialogAnswer(backup);
        Player.Click(restoreButton.gameObject);
        list = null;
        WaitForHome();
        Assert.Equal("{\"Name\":\"Yerel\",\"Id\":7}", File.ReadAllText(localCopy));
        Assert.Equal(STR.SceneHome, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void QuitButtonQuitsTheApplication()
    {
        OpenHome();
        Player.Click(quitButton.gameObject);
        // The quit button's handler asks the application to quit; Player records the request.
        Assert.True(Player.QuitRequested);
    }

    [Fact]
    public void MapCachePassFindsEveryTileOfThePresentationInCacheAndMarksItCached_MissingTilesAreOfferedForRetry_GoneFromServerWarns()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        int gone = AddPresent(UserId, "Park", "Çim");
        // The streamer is offline: the tiles come from the provider's file cache, and a tile missing there is
        // skipped without any request.
        RegisterWikiTileProvider();
        // The Editor scene gets the scan setup, with the map streamer offline.
        Player.RegisterScene(STR.SceneEditor, 3, () => BuildScanEditor(online: false));
        OpenHome();
        // Baseline for the check at the end that an offline pass sends no tile request.
        int requestsBefore = Tools.TileRequestCounter;

        // A presentation gone from the server since the list was loaded: a warning, and the screen is free again.
        lock (server.Store.Gate) server.Store.RemovePresent(gone);
        Player.Click(Row("Park").ButtonCache);
        // The cache button asks two questions in turn: whether to scan the map, then whether to
        // scan linearly.
        AnswerConfirm(true, STR.Confirm_MapScan);
        AnswerConfirm(true, STR.AskForLinearScan);
        Assert.True(Player.RunUntil(() => Dialog<UyariPenceresi>() != null));
        Assert.Equal(STR.PresentRequestFailed, Dialog<UyariPenceresi>().mesajKutusu.text);
        Assert.False(XProgress.InProgress);
        Assert.Equal(STR.SceneHome, SceneManager.GetActiveScene().name);
        // Closing the warning frees the general canvas for the next dialogs.
        Player.Click(Dialog<UyariPenceresi>().transform.Find("ButtonClose").gameObject);

        // First pass: nothing cached, every tile of the view is skipped and offered for retry; no.
        Player.Click(Row("Kent Sunumu").ButtonCache);
        AnswerConfirm(true, STR.Confirm_MapScan);
        AnswerConfirm(false, STR.AskForLinearScan);
        // Waits for the confirm window whose text reports the tiles that could not be downloaded;
        // the pass is still in the Editor scene.
        Assert.True(Player.RunUntil(() => Dialog<OnayPenceresi>()?.onayMetni.text.Contains("harita karesi indirilemedi") == true));
        Assert.Equal(STR.SceneEditor, SceneManager.GetActiveScene().name);
        // Declining the retry ends the pass and returns to Home without marking the presentation.
        AnswerConfirm(false);
        list = null;
        WaitForHome();
        Assert.DoesNotContain(id, MapCacheData.Get().presentationsID);
        // The cache button stays visible while the presentation is not marked as cached.
        Assert.True(Row("Kent Sunumu").ButtonCache.activeSelf);

        // The tiles of zoom 8 around the start view, as the cache holds them.
        byte[] png = new Texture2D(256, 256).EncodeToPNG();
        // x and y from -6 to 6 give a 13×13 grid, 169 tiles at zoom 8 with MapType 2, the Id of
        // the registered provider. Each gets a 256×256 PNG at its cache path.
        for (int x = -6; x <= 6; x++)
        {
            for (int y = -6; y <= 6; y++)
            {
                var tile = new TileIdentifier { ZoomLevel = 8, Coordinates = new Vector2Int(x, y), MapType = 2 };
                Directory.CreateDirectory(tile.GetFolderPath());
                File.WriteAllBytes(tile.GetFilePath(), png);
            }
        }
        // This pass finds every tile in the cache and marks the presentation, which hides its
        // cache button.
        Player.Click(Row("Kent Sunumu").ButtonCache);
        AnswerConfirm(true, STR.Confirm_MapScan);
        AnswerConfirm(true, STR.AskForLinearScan);
        list = null;
        WaitForHome();
        Assert.Contains(id, MapCacheData.Get().presentationsID);
        Assert.False(Row("Kent Sunumu").ButtonCache.activeSelf);
        // The counter is unchanged: the offline pass read only the cache.
        Assert.Equal(requestsBefore, Tools.TileRequestCounter);
    }

    [Fact]
    public void OnlineMapCachePassDownloadsEveryTileOfThePresentationIntoTheEmptyCacheAndMarksItCached()
    {
        int id = AddPresent(UserId, "Kent Sunumu", "Meydan");
        // The tiles come from the tile servers' stand-in.
        RegisterWikiTileProvider();
        // Tile requests go to the in-process server's address.
        Player.OutsideHostsAddress = server.Url;
        Player.RegisterScene(STR.SceneEditor, 3, () => BuildScanEditor(online: true));
        OpenHome();
        int requestsBefore = Tools.TileRequestCounter;

        Player.Click(Row("Kent Sunumu").ButtonCache);
        AnswerConfirm(true, STR.Confirm_MapScan);
        AnswerConfirm(true, STR.AskForLinearScan);
        list = null;
        WaitForHome();

        // No retry question: every tile was downloaded.
        Assert.Null(Dialog<OnayPenceresi>());
        Assert.Contains(id, MapCacheData.Get().presentationsID);
        Assert.False(Row("Kent Sunumu").ButtonCache.activeSelf);
        string[] cached = Directory.GetFiles(PathOf.Maps, "*.png", SearchOption.AllDirectories);
        Assert.NotEmpty(cached);
        // Each request produced exactly one cached PNG, so the count of new requests equals the
        // number of files under PathOf.Maps.
        Assert.Equal(Tools.TileRequestCounter - requestsBefore, cached.Length);
        // The tile at the origin for zoom 8 and map type 2 is among them.
        Assert.True(File.Exists(new TileIdentifier { ZoomLevel = 8, Coordinates = new Vector2Int(0, 0), MapType = 2 }.GetFilePath()));
    }

    // ---- the session, the server's data and the Home scene

    private static void RegisterWikiTileProvider()
    {
        // A provider asset made in code, registered under the path that MapsConfig loads from.
        var provider = ScriptableObject.CreateInstance<WikiMapProvider.WikiTileProvider>();
        provider.name = "Wiki";
        // Id 2 is the MapType that the test tiles and the cache paths use.
        provider.Id = 2;
        Player.RegisterResource("TileProviders/Wiki", provider);
        // Clears MapsConfig's private static isTileProvidersCollected, so the providers are
        // gathered again and this one is included.
        typeof(MapsConfig).GetField("isTileProvidersCollected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    /// <summary>What a successful licence login would have left; the licence stand-in never gives it.</summary>
    private void SignIn(int userId, string sessionToken)
    {
        // expiration_date is what the licence line on Home shows; the session token must match one
        // registered with the server store.
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = userId, session_token = sessionToken, TeamID = TeamId, expiration_date = "31.12.2027" };
        // LAN and WAN both point at the in-process server, with LAN selected, so every data
        // request reaches it whichever address the client picks.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        // Marks the file uploader as logged in, so uploads such as the import's picture are sent.
        FileWizard.IsLoggedIn = true;
    }

    private int AddGroup(int userId, string name)
    {
        // Returns the server's id for the new group, which tests pass to GroupView and compare
        // with GroupPresentId.
        return server.Store.AddGroup(server.Store.FindUser(userId), name).GroupPresentId;
    }

    /// <summary>A presentation with one scene, stored on the server as the program's web form.</summary>
    private int AddPresent(int userId, string name, string sceneName, int groupId = 0, bool isShared = false)
    {
        // Properties holds an empty "obj", so IsDataSource reads as missing and the presentation
        // is an ordinary one.
        var web = new PresentDataWeb { Name = name, UserId = userId, Version = 2, GroupPresentId = groupId, IsShared = isShared, Properties = "{\"obj\":{}}" };
        // The scene id and the insert both change the store, so they are done under its Gate.
        lock (server.Store.Gate)
        {
            // NewSceneId gives each seeded scene its own id, which the duplicate test compares.
            web.RootGroup.Scenes.Add(new SceneDataWeb { Id = server.Store.NewSceneId(), Name = sceneName, MapData = "{}", ExtraData = "{\"obj\":{}}", UserId = userId });
            // JsonUtility writes the program's web form, which is parsed into the JsonObject the
            // store keeps.
            var json = (System.Text.Json.Nodes.JsonObject)System.Text.Json.Nodes.JsonNode.Parse(JsonUtility.ToJson(web));
            return DataStore.Id(server.Store.AddPresent(server.Store.FindUser(userId), json));
        }
    }

    /// <summary>
    /// The main group is created by the server for the user; First picks the group flagged
    /// IsMainGroup.
    /// </summary>
    private int MainGroupId() => server.Store.GroupsOf(server.Store.FindUser(UserId)).First(g => g.IsMainGroup).GroupPresentId;

    private void OpenHome()
    {
        // Clearing the field makes WaitForHome wait for the controller of this load.
        list = null;
        SceneManager.LoadScene(STR.SceneHome);
        WaitForHome();
    }

    /// <summary>Runs until a newly loaded Home scene has listed the presentations.</summary>
    private void WaitForHome()
    {
        // Home has listed once the new controller exists, has at least one group view and the
        // progress overlay is hidden. Otherwise RunUntil fails with the given message.
        Assert.True(Player.RunUntil(() => list != null && list.presentGroupViews?.Count > 0 && !XProgress.Instance.Root.activeSelf), "the list did not load");
        // Two more frames let the rows finish settling after the overlay hides.
        Player.RunFrames(2);
    }

    /// <summary>
    /// Single fails the test when the group has no view or has more than one.
    /// </summary>
    private PresentGroupView GroupView(int groupId) => list.presentGroupViews.Single(g => g.groupId == groupId);

    /// <summary>
    /// Inactive rows are included, so rows inside a collapsed group are read too.
    /// </summary>
    private static string[] RowNames(Transform container) =>
        container.GetComponentsInChildren<PresentBox>(true).Select(b => b.adKutusu.text).ToArray();

    /// <summary>
    /// Searches the whole list, including collapsed groups; the name must be unique among the rows.
    /// </summary>
    private PresentBox Row(string name) =>
        list.GetComponentsInChildren<PresentBox>(true).Single(b => b.adKutusu.text == name);

    /// <summary>
    /// The Home scene: PresentListController with the containers, prefabs, windows and buttons it is wired to, the
    /// progress overlay, the popup manager, the main camera and the EventSystem.
    /// </summary>
    private void BuildHome()
    {
        // Without an EventSystem, no click would reach the buttons.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // The tag lets Camera.main find this camera.
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        BuildProgressOverlay();
        BuildPopupManager();

        GameObject canvas = Ui("HomeCanvas", null);
        canvas.AddComponent<Canvas>();
        // Saving the component here is how the tests get the controller of each Home load.
        list = canvas.AddComponent<PresentListController>();
        list.canvasTransform = canvas.transform;
        list.Canvas = canvas.GetComponent<Canvas>();
        list.kaydirmaCubugu = Ui<Scrollbar>("Scrollbar", canvas.transform);
        list.MyPresentsTitle = Ui<Text>("MyPresentsTitle", canvas.transform);
        list.LisansInfoText = Ui<Text>("LicenceInfo", canvas.transform);
        list.LocalPresentationsContainer = Ui("LocalPresentations", canvas.transform).transform;
        list.RemoteListGameObject = Ui("RemoteList", canvas.transform);
        list.RemotePresentationsContainer = Ui("RemotePresentations", list.RemoteListGameObject.transform).transform;
        list.RecentPresentationContainer = Ui("RecentPresentations", canvas.transform);
        list.RecentPresentationContent = Ui("Content", list.RecentPresentationContainer.transform).transform;
        list.InputField = Ui<TMP_InputField>("SearchInput", canvas.transform);
        list.SearchResultContent = Ui("SearchResults", canvas.transform).transform;
        list.LoadingShiny = Ui<UIShiny>("SearchLoading", canvas.transform);
        list.Prefab_LocalPresentationBox = PresentBoxPrefab("LocalPresentationBox");
        list.Prefab_RemotePresentationBox = PresentBoxPrefab("RemotePresentationBox");
        list.GroupPresentation = GroupViewPrefab();
        list.GroupsPresent_Gameobject = GroupWindowPrefab();
        list.PresentShareWindow = ShareWindow(canvas.transform);
        list.OnlineLibraryWindow = Ui<OnlineLibraryWindow>("OnlineLibraryWindow", canvas.transform);
        // ListContent and RowPrefab are set by field name through SetSerialized; the library
        // window fills its rows from them.
        SetSerialized(list.OnlineLibraryWindow, "ListContent", list.OnlineLibraryWindow.transform);
        Button libraryRow = Ui<Button>("LibraryRow", null);
        Ui<TextMeshProUGUI>("Label", libraryRow.transform);
        SetSerialized(list.OnlineLibraryWindow, "RowPrefab", libraryRow);
        // Kept separately so the share test can check the window's active state.
        shareWindow = list.PresentShareWindow;

        // Each button calls the controller method shown when clicked, as the scene's buttons
        // would.
        refreshButton = ButtonTo("ButtonRefresh", canvas.transform, list.OnClicked_Refresh);
        createButton = ButtonTo("ButtonCreate", canvas.transform, list.OnClicked_CreatePresent);
        createGroupButton = ButtonTo("ButtonCreateGroup", canvas.transform, list.OnClicked_CreatePresentGroup);
        sortButton = ButtonTo("ButtonSortByName", canvas.transform, list.OnClicked_SortByName);
        importButton = ButtonTo("ButtonImport", canvas.transform, list.tiklandi_sunum_yukle);
        // The controller is also given the import button's GameObject.
        list.ButtonImportPresent = importButton.gameObject;
        ButtonTo("ButtonSearch", canvas.transform, list.OnClickedSearch);
        deleteOfflineButton = ButtonTo("ButtonDeleteOffline", canvas.transform, list.OnClicked_DeleteOfflineFiles);
        backupButton = ButtonTo("ButtonBackup", canvas.transform, list.OnClicked_CreateDatabaseBackup);
        restoreButton = ButtonTo("ButtonRestore", canvas.transform, list.OnClicked_RestoreDatabase);
        quitButton = ButtonTo("ButtonQuit", canvas.transform, list.tiklandi_oturumu_kapat_ve_cik);

        UploadsWindow uploads = Ui<UploadsWindow>("UploadsWindow", canvas.transform);
        uploads.Window = Ui("Window", uploads.transform);
        // The uploads list starts hidden.
        uploads.Window.SetActive(false);
        uploads.Background = uploads.gameObject.AddComponent<Image>();
        uploads.ListContainer = Ui("List", uploads.Window.transform).transform;

        GameObject menuObject = Ui("PresentationContextMenu", canvas.transform);
        // The context menu is created together with its three buttons and starts hidden;
        // ShowContextMenu opens it for a given row.
        contextMenu = menuObject.AddComponent<PresentationContextMenu>();
        menuDuplicate = ButtonTo("Duplicate", menuObject.transform, contextMenu.Clicked_DuplicatePresentation);
        menuDelete = ButtonTo("Delete", menuObject.transform, contextMenu.Clicked_DeletePresentation);
        menuExport = ButtonTo("Export", menuObject.transform, contextMenu.Clicked_ExportPresentation);
        menuObject.SetActive(false);
    }

    /// <summary>
    /// The Editor scene as far as the map cache pass uses it: the map module with its tile scanner, the editor
    /// camera rig and the scanner rig whose camera looks straight down at the map's ground collider, the map
    /// streamer (disabled: it only measures the view), the maps config and the progress overlay.
    /// </summary>
    private static void BuildScanEditor(bool online)
    {
        BuildProgressOverlay();
        // The scanner's camera looks down at this ground. Its collider is 1,000,000 wide and deep
        // and 1 high, centred at -0.5, so its top surface lies at y = 0.
        GameObject ground = new GameObject("Map") { tag = "Map" };
        BoxCollider groundCollider = ground.AddComponent<BoxCollider>();
        groundCollider.size = new Vector3(1000000f, 1f, 1000000f);
        groundCollider.center = new Vector3(0f, -0.5f, 0f);

        EditorCamera rig = new GameObject("EditorCamera").AddComponent<EditorCamera>();
        // The camera rig is disabled, so it does not move on its own; the scanner drives the
        // transforms below.
        rig.enabled = false;
        rig.PlanarTransform = new GameObject("Planar").transform;
        rig.AltitudeTransform = new GameObject("Altitude").transform;
        // Altitude is a child of Planar, for both the editor rig and the scanner rig, so the
        // planar move carries the altitude with it.
        rig.AltitudeTransform.SetParent(rig.PlanarTransform, false);
        rig.ScannerPlanarTransform = new GameObject("ScannerPlanar").transform;
        rig.ScannerAltitudeTransform = new GameObject("ScannerAltitude").transform;
        rig.ScannerAltitudeTransform.SetParent(rig.ScannerPlanarTransform, false);
        // A straight line from 0 to 1 for movement. The zoom curve rises to 1 by 0.3 and stays
        // there.
        rig.MovementCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        rig.ZoomCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.3f, 1f), new Keyframe(0.7f, 1f), new Keyframe(1f, 1f));
        rig.MinimumAltitude = 100f;
        rig.MaximumAltitude = 1000f;
        // The scan camera hangs under the scanner's altitude transform. It is turned 90° about X
        // to look straight down, and its far plane reaches 100,000, which is well above the 1,000
        // altitude limit.
        Camera scanCamera = new GameObject("ScanCamera").AddComponent<Camera>();
        scanCamera.transform.SetParent(rig.ScannerAltitudeTransform, false);
        scanCamera.transform.localRotation = Quaternion.Euler(90f, 0f, 0f);
        scanCamera.farClipPlane = 100000f;

        Altevel.MapStreamer streamer = new GameObject("MapStreamer").AddComponent<Altevel.MapStreamer>();
        // The streamer is disabled and is used only to measure the view; use_online decides
        // whether missing tiles are requested or only looked up in the cache.
        streamer.enabled = false;
        streamer.use_online = online;
        // Camera distance to zoom level: every view of this pass is at zoom 8.
        streamer.ratios = new AnimationCurve(new Keyframe(10f, 8f), new Keyframe(100000f, 8f));
        streamer.tarayici_kamera = scanCamera;
        streamer.Origin = new GameObject("Origin").transform;
        new GameObject("MapsConfig").AddComponent<MapsConfig>();

        // The scanner shares the streamer, the camera and the scanner rig's transforms, and
        // EditorHaritaModulu is given the scanner to run the pass with.
        TileScanner scanner = new GameObject("TileScanner").AddComponent<TileScanner>();
        scanner.mapStreamer = streamer;
        scanner.ScanCamera = scanCamera;
        scanner.PlanarTransform = rig.ScannerPlanarTransform;
        scanner.AltitudeTransform = rig.ScannerAltitudeTransform;
        scanner.editorCamera = rig;
        new GameObject("EditorHaritaModulu").AddComponent<EditorHaritaModulu>().tileScanner = scanner;
    }

    private static BeklemeEkrani LoadingScreenPrefab()
    {
        // The loading screen's root, with its Text child set as bekleme_metni.
        GameObject go = PrefabRoot("BigLoading");
        BeklemeEkrani loading = go.AddComponent<BeklemeEkrani>();
        loading.bekleme_metni = Ui<Text>("Text", go.transform);
        return RegisterPrefab(loading);
    }

    /// <summary>A presentation row: its labels, its play/cache/share/group/rename buttons; a click opens it.</summary>
    private static PresentBox PresentBoxPrefab(string name)
    {
        GameObject go = PrefabRoot(name);
        PresentBox box = go.AddComponent<PresentBox>();
        // The row's own Button runs OnClicked_EditPresentation, so a click on the row opens the
        // presentation.
        Player.AddPersistentListener(go.AddComponent<Button>().onClick, box.OnClicked_EditPresentation);
        go.AddComponent<LayoutElement>();
        // The drag handler gets a CanvasGroup on the same object.
        go.AddComponent<PresentationDragHandler>().Group = go.AddComponent<CanvasGroup>();
        box.Background = go.AddComponent<Image>();
        box.adKutusu = Ui<Text>("Name", go.transform);
        box.tarihKutusu = Ui<Text>("Date", go.transform);
        box.ButtonPlay = ButtonTo("ButtonPlay", go.transform, box.OnClicked_PlayPresentation).gameObject;
        box.ButtonCache = ButtonTo("ButtonCache", go.transform, box.CachePresentationMap).gameObject;
        box.ShareButton = Ui<Button>("ButtonShare", go.transform);
        // The share button needs an Image as its target graphic, because the share test compares
        // that graphic's colour with SharedColor.
        box.ShareButton.targetGraphic = box.ShareButton.gameObject.AddComponent<Image>();
        box.GroupChangeButton = ButtonTo("ButtonGroup", go.transform, box.ChangeGroupPresentOnClick);
        ButtonTo("ButtonRename", go.transform, box.RenameOnClick);
        box.SaveIcon = Ui<Image>("SaveIcon", go.transform);
        // The save icon starts hidden.
        box.SaveIcon.gameObject.SetActive(false);
        box.RemotePresentStatusIcon = Ui<Image>("RemoteIcon", go.transform);
        box.UserNameText = Ui<TextMeshProUGUI>("UserName", go.transform);
        box.FoundationText = Ui<TextMeshProUGUI>("Foundation", go.transform);
        box.DataSourceIcon = Ui("DataSourceIcon", go.transform);
        return RegisterPrefab(box);
    }

    /// <summary>A group row: a click expands it; its container of rows starts collapsed.</summary>
    private static PresentGroupView GroupViewPrefab()
    {
        GameObject go = PrefabRoot("GroupPresentation");
        PresentGroupView view = go.AddComponent<PresentGroupView>();
        go.AddComponent<Image>();
        // A click on the group row runs OnClicked_Expand.
        Player.AddPersistentListener(go.AddComponent<Button>().onClick, view.OnClicked_Expand);
        view.TmpGroupName = Ui<TextMeshProUGUI>("Name", go.transform);
        // DateText is set by field name through SetSerialized.
        SetSerialized(view, "DateText", Ui<TextMeshProUGUI>("Date", go.transform));
        view.ButtonEditGroup = ButtonTo("ButtonEdit", go.transform, view.OnClicked_EditGroup).gameObject;
        view.ButtonDeleteGroup = ButtonTo("ButtonDelete", go.transform, view.OnClicked_DeleteGroup).gameObject;
        view.RecentTransform = Ui("Presentations", go.transform).transform;
        // The rows' container starts inactive, which is why only the main group shows its rows
        // after a listing.
        view.RecentTransform.gameObject.SetActive(false);
        return RegisterPrefab(view);
    }

    /// <summary>The move-to-group window: its list, the row template it holds, the wait overlay and a close button.</summary>
    private static GameObject GroupWindowPrefab()
    {
        GameObject go = PrefabRoot("GroupsPresent");
        GroupWindow window = go.AddComponent<GroupWindow>();
        window.ListContainer = Ui("List", go.transform).transform;
        window.PleaseWait = Ui("PleaseWait", go.transform);
        window.PleaseWait.SetActive(false);
        ButtonTo("ButtonClose", go.transform, window.OnClicked_ButtonClose);
        // The row template is a child of the window and stays inactive; GroupWindow makes the
        // visible rows from GroupsViewPrefab.
        GroupsView row = Ui<GroupsView>("GroupRow", go.transform);
        row.NameText = Ui<TextMeshProUGUI>("Name", row.transform);
        // Each row refers back to its window, so selecting a group can act on that window.
        row.groupWindow = window;
        Player.AddPersistentListener(row.gameObject.AddComponent<Button>().onClick, row.OnClicked_SelectedGroup);
        row.gameObject.SetActive(false);
        window.GroupsViewPrefab = row;
        return RegisterPrefab(window).gameObject;
    }

    private static PresentShareWindow ShareWindow(Transform parent)
    {
        GameObject go = Ui("PresentShareWindow", parent);
        PresentShareWindow window = go.AddComponent<PresentShareWindow>();
        Transform content = Ui("Users", go.transform).transform;
        // The toggle template is inactive, so only toggles made for team users are active and
        // found by GetComponentsInChildren.
        Toggle template = Ui<Toggle>("UserToggle", go.transform);
        Ui<TextMeshProUGUI>("Label", template.transform);
        template.gameObject.SetActive(false);
        SetSerialized(window, "UserListContent", content);
        SetSerialized(window, "UserTogglePrefab", template);
        // SaveButton is set by field name and also runs OnClicked_Save.
        SetSerialized(window, "SaveButton", ButtonTo("ButtonSave", go.transform, window.OnClicked_Save));
        ButtonTo("ButtonClose", go.transform, window.OnClicked_Close);
        // The window starts hidden and opens from a row's share button.
        go.SetActive(false);
        return window;
    }

    // ---- dialogs of the first scene's Tools

    private static T Dialog<T>() where T : Component =>
        RuntimeAssets.Instance.GeneralCanvasTransform.GetComponentsInChildren<T>().LastOrDefault();

    /// <summary>
    /// Dialog takes the last matching component under the general canvas, so the most recently
    /// opened prompt is the one answered.
    /// </summary>
    private static void AnswerTextPrompt(string text)
    {
        ShortTextPrompt prompt = Dialog<ShortTextPrompt>();
        // The test fails here if no prompt is open when an answer is expected.
        Assert.NotNull(prompt);
        // The text is typed into the prompt's field before the confirm button is clicked; one
        // frame then lets the answer be handled.
        Player.TypeInto(prompt.metinText.gameObject, text);
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrame();
    }

    /// <summary>
    /// With expectedText null, any confirm window is answered without checking its message.
    /// </summary>
    private static void AnswerConfirm(bool yes, string expectedText = null)
    {
        OnayPenceresi prompt = Dialog<OnayPenceresi>();
        Assert.NotNull(prompt);
        if (expectedText != null)
        {
            Assert.Equal(expectedText, prompt.onayMetni.text);
        }
        // Yes clicks onayButonu, no clicks iptalButonu; one frame then lets the choice be handled.
        Player.Click((yes ? prompt.onayButonu : prompt.iptalButonu).gameObject);
        Player.RunFrame();
    }
}
