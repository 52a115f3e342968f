/*
 * Runs the presentation player end to end, one frame at a time through Player. The constructor
 * clears the program's statics, registers builders for the Home, Presenter and Editor scenes,
 * loads the first scene and waits for FileWizard. Each builder creates its scene's objects when
 * that scene loads and stores them in the fields the tests click and read, so these references
 * change with every load. A test sets present before the Home scene loads, or OpenHome fills it
 * from Presentation, and then waits in LoadedPresenter. Shown turns what is on screen into one
 * string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Altevel.MetropolisConnect.Popup;
using Coffee.UIExtensions;
using DataServer;
using Evereal.VideoCapture;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Servers;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;
using static Start.StartScenes;

/// <summary>
/// The player jobs: playing a presentation from the library (normal, auto-play, recorded), stepping through its
/// media and scenes, and the player's extras (media full screen, break screen, preview from the editor). The first
/// scene is the start's; the Home, Presenter and Editor scenes hold only what these jobs touch.
/// </summary>
public class PlayerJobsTests : IDisposable
{
    /// <summary>
    /// The folder Player.Reset is given; the source pictures and the video are written here before
    /// import, and Dispose deletes it with everything in it.
    /// </summary>
    private readonly string dataFolder;
    /// <summary>
    /// Null until a test or OpenHome sets it; BuildHomeScene reads it when the Home scene loads, so
    /// it must be set before that load.
    /// </summary>
    private PresentData present;
    /// <summary>
    /// Set by Presentation; the asserts compare them by reference with SceneListView.ActiveScene,
    /// so the player must be holding these same instances.
    /// </summary>
    private SceneData kale, iskele;

    // What the scene builders made and the tests click or read.
    private PresentBox box;
    /// <summary>
    /// Built inactive with the Home scene; ShowContextMenu opens it for a row, and a click on one
    /// of its buttons hides it again.
    /// </summary>
    private PresentationContextMenu contextMenu;
    /// <summary>
    /// Null until the Presenter scene is built; after a scene change it refers to a destroyed
    /// object, which Unity's equality treats as null.
    /// </summary>
    private PresenterUIController controller;
    /// <summary>
    /// Its SceneSequence lists the scenes the player steps through.
    /// </summary>
    private PlayerGroupListView groups;
    private MediaManager media;
    /// <summary>
    /// Opened picture views go under mediaContent, the top one as its last child; full-screen views
    /// move under overlayContent.
    /// </summary>
    private Transform mediaContent, overlayContent;
    private GameObject fullScreenPanel, previewModeView;
    private GameObject navigationPanel;
    private Button playButton, stopRecordButton, exitButton, navigationButton;
    /// <summary>
    /// Its status goes from READY to STARTED while recording, then STOPPED and back to READY.
    /// </summary>
    private VideoCapture capture;
    private PresenterTitleView title;
    /// <summary>
    /// Switched off by the Editor builder; only the local positions of its two transforms are used.
    /// </summary>
    private EditorCamera editorCamera;

    public PlayerJobsTests()
    {
        // The prefix only names the folder; CreateTempSubdirectory adds a unique part.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-player-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset: no presentation, scene, group, play mode, start
        // hook or open warning of a previous test, a professional account, no map providers collected yet, and the
        // key bindings not yet read (they come from this data folder).
        PathOf.Initialize();
        FileWizard.IsLoggedIn = false;
        Static.ActivePresent = null;
        SceneListView.activeScene = null;
        GroupListView.activeGroup = null;
        GroupListView.ClearActiveGroups();
        GroupListView.currentSceneIndex = -1;
        Static.IsEditor = Static.IsPresenter = false;
        Static.AutoRun = Static.IsUsePdfSave = Static.IsScreenRecord = Static.UseMicrophoneRecord = false;
        Static.RunOnPresenterStart = Static.RunOnEditorStart = null;
        Static.IsStandart = false;
        UyariPenceresi.aktif = null;
        NavigationController.PreviewMode = PresenterUIController.SelectionMode = false;
        XCache.FromPreviewReturn = Vector3.zero;
        // Private statics are reached by name through reflection; if a field is renamed, GetField
        // returns null and SetValue throws, failing every test at construction.
        typeof(MapsConfig).GetField("isTileProvidersCollected", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        typeof(KeyboardSettings).GetField("KeySession", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);

        // The first scene comes from StartScenes; the three builders below get build indices 2, 3
        // and 4 and run whenever their scene loads, by name or by index.
        StartScenes.RegisterScenes(withLoginController: false);
        Player.RegisterScene(STR.SceneHome, 2, BuildHomeScene);
        Player.RegisterScene(STR.ScenePresenter, 3, BuildPresenterScene);
        Player.RegisterScene(STR.SceneEditor, 4, BuildEditorScene);
        // Index 0 is the start scene, which brings up FileWizard; the wait below fails the test
        // rather than hanging if it never becomes active.
        SceneManager.LoadScene(0);
        Assert.True(Player.RunUntil(() => FileWizard.Instance != null && FileWizard.Instance.isActiveAndEnabled));
        // The first scene's loading screen and loading icon, which the player's loads show.
        Tools.Instance.beklemeEkraniTaslak = BigLoadingPrefab();
        // Set after the wait above, once the start scene has run; the icon is a plain 8×8 gray
        // sprite.
        RuntimeAssets.Instance.LoadingIcon = Sprite.Create(Picture(8, 8, Color.gray), new Rect(0, 0, 8, 8), Vector2.zero);
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        // Neither the sign-in nor the key bindings read from this test's data folder outlive it.
        FileWizard.IsLoggedIn = false;
        typeof(KeyboardSettings).GetField("KeySession", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        // Deleting recursively removes everything written into this folder, so no file carries
        // over to the next test.
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void PlayButtonOpensPresenterAndPlayShowsFirstSceneUnderItsGroup()
    {
        OpenHome();
        // The row's Play button leads to the Presenter through the loading screen; LoadedPresenter
        // waits for it.
        Player.Click(box.ButtonPlay);
        LoadedPresenter();

        // Prepared for the player and kept on disk; the presenter shows the title and its Play button.
        Assert.True(present.IsPlayable);
        Assert.True(File.Exists(present.Path));
        Assert.Same(present, Static.ActivePresent);
        Assert.Equal("Kent Turu", title.PresentationNameText.text);
        Assert.True(title.PresentationNameText.gameObject.activeSelf);
        Assert.True(playButton.gameObject.activeSelf);
        // Before Play no scene is active, so only the heading and the Play button show.
        Assert.Null(SceneListView.ActiveScene);

        Player.Click(playButton.gameObject);
        // Ten frames let the first scene open.
        Player.RunFrames(10);

        Assert.Same(kale, SceneListView.ActiveScene);
        Assert.False(playButton.gameObject.activeSelf);
        Assert.False(title.PresentationNameText.gameObject.activeSelf);
        Assert.True(title.SceneNameContent.activeSelf);
        // The first of the title's three group slots carries the scene's group name in capitals.
        Assert.True(title.Groups[0].activeSelf);
        Assert.Equal("MERKEZ", title.GroupTexts[0].text);
        // The scene has a camera set by its author, so its pictures wait for the next step.
        Assert.Equal("Kale", Shown());
    }

    [Fact]
    public void SignedInPlayDownloadsPresentationAndItsPictureFromDataServerThenPlaysThem()
    {
        using ServerApp server = SignedIn();
        // A 16×8 green JPG, passed as both byte arrays of the stored file.
        byte[] jpg = Picture(16, 8, Color.green).EncodeToJPG(90);
        var web = new PresentDataWeb { Name = "Sunucudaki Sunum", Version = 2, Properties = "{\"obj\":{}}" };
        int fileId, presentId;
        // The store is shared with the running server, so the test changes it under the store's
        // Gate lock.
        lock (server.Store.Gate)
        {
            // User 31 is the one SignedIn registers; the description becomes the picture's title,
            // shown in capitals as ÇEŞME.
            fileId = server.Store.AddFile(new DataStore.StoredFile { UserId = 31, Format = (int)FileFormat.jpg, Name = "meydan", Description = "Çeşme" }, jpg, jpg).Id;
            var scene = new SceneDataWeb { Id = server.Store.NewSceneId(), Name = "Meydan", MapData = "{}", ExtraData = "{\"obj\":{}}", UserId = 31 };
            // The media box names the stored file by id in a JSON list, so a file id of 5 gives
            // {"list":[5]}.
            scene.Medias.Add(new MediaBoxDataWeb { MediaType = (int)MediaType.Picture, MediaIds = "{\"list\":[" + fileId + "]}" });
            web.RootGroup.Groups.Add(new GroupDataWeb { Name = "Merkez", Scenes = { scene } });
            // The presentation goes through JsonUtility and back into a JsonObject, the form
            // AddPresent takes; DataStore.Id reads the new id from what it returns.
            presentId = DataStore.Id(server.Store.AddPresent(server.Store.FindUser(31), (JsonObject)JsonNode.Parse(JsonUtility.ToJson(web))));
        }
        // The library row as the list gives it: only the id and name, nothing of it on this computer.
        present = new PresentData { Id = presentId, Name = web.Name };
        OpenHome();
        Player.Click(box.ButtonPlay);
        LoadedPresenter();

        Assert.Equal((presentId, "Sunucudaki Sunum"), (Static.ActivePresent.Id, Static.ActivePresent.Name));
        // The downloaded presentation is saved under PresentsFolder as its id followed by .xprs,
        // so an id of 4 gives 4.xprs.
        Assert.True(File.Exists(PathOf.PresentsFolder + presentId + ".xprs"));
        XFile picture = Static.ActivePresent.GetScenes()[0].Medias[0].MediaDatas[0];
        Assert.Equal(fileId, picture.Id);
        // The picture's data is already on this computer before Play.
        Assert.True(picture.IsLocalDataReady());

        Player.Click(playButton.gameObject);
        Player.PressKey(KeyCode.RightArrow);
        Player.RunFrames(2);
        Assert.Equal("Meydan ÇEŞME", Shown());
        RawImage shown = mediaContent.GetChild(0).GetComponentInChildren<RawImage>();
        // Loading is asynchronous, so the test waits for the 16-pixel-wide picture and then checks
        // that its centre pixel (8, 4) is green.
        Assert.True(Player.RunUntil(() => shown.texture != null && shown.texture.width == 16));
        Assert.True(((Texture2D)shown.texture).GetPixel(8, 4).g > 0.9f);
    }

    [Fact]
    public void SignedInPlayOfPresentationGoneFromServerWarnsAndLeavesLibraryUsable()
    {
        using ServerApp server = SignedIn();
        // The server holds no presentation with id 99, so the request for it fails.
        present = new PresentData { Id = 99, Name = "Silinmiş Sunum" };
        OpenHome();
        Player.Click(box.ButtonPlay);

        Assert.True(Player.RunUntil(() => UyariPenceresi.aktif != null));
        Assert.Equal(STR.PresentRequestFailed, UyariPenceresi.aktif.mesajKutusu.text);
        // The progress overlay is hidden again after the failure.
        Assert.False(XProgress.Instance.Root.activeSelf);
        // Thirty frames later the Home scene is still active: the failed request does not lead to
        // the Presenter.
        Player.RunFrames(30);
        Assert.Equal(STR.SceneHome, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void AutoPlayFromContextMenuStepsEveryFixedSceneTimeAndStopsAtTheLastScene()
    {
        OpenHome();
        // The menu opens for this row; clicking one of its buttons also hides it.
        contextMenu.ShowContextMenu(box);
        Player.Click(Child(contextMenu, "ButtonPlayAuto"));
        Assert.False(contextMenu.gameObject.activeSelf);
        LoadedPresenter();
        // The popup types its text out.
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<PopupView>().TextTitle.text == STR.AutoPlay, 2));
        // Without recording, the capture object stays inactive.
        Assert.False(capture.gameObject.activeSelf);

        // Every change of what is shown, with its time, over half a minute of play.
        float start = Time.time;
        var steps = new List<(float time, string shown)>();
        // 30 × 30 frames are half a minute at thirty frames a second; each change of Shown is kept
        // with its time since start.
        for (int frame = 0; frame < 30 * 30; frame++)
        {
            Player.RunFrame();
            // The first comparison is with "", so the first non-empty display becomes the first
            // step.
            if (Shown() != (steps.Count > 0 ? steps[^1].shown : ""))
            {
                steps.Add((Time.time - start, Shown()));
            }
        }

        // Çarşı is skipped as disabled, and each picture is a step of its own.
        Assert.Equal(new[] { "Kale", "Kale KUZEY", "Kale GÜNEY", "İskele VAPUR" }, steps.Select(step => step.shown));
        Assert.True(steps[0].time <= UserSettings.FixedSceneChangeTime);
        for (int i = 1; i < steps.Count; i++)
        {
            // Each later step comes one FixedSceneChangeTime after the one before, within 0.15
            // seconds.
            Assert.Equal(UserSettings.FixedSceneChangeTime, steps[i].time - steps[i - 1].time, 0.15);
        }
        // Reaching the last scene ends auto-play by clearing AutoRun.
        Assert.False(Static.AutoRun);
    }

    [Fact]
    public void RecordedAutoPlayCapturesTheScreenUntilTheStopButton()
    {
        OpenHome();
        contextMenu.ShowContextMenu(box);
        Player.Click(Child(contextMenu, "ButtonRecordWithPlayAndAuto"));
        LoadedPresenter();

        // Recording turns on the capture object and its stop button, and keeps the application
        // running in the background.
        Assert.True(capture.gameObject.activeSelf);
        Assert.Equal(CaptureStatus.STARTED, capture.status);
        Assert.True(stopRecordButton.gameObject.activeSelf);
        Assert.True(Application.runInBackground);
        // A little over one interval of frames passes, and "Kale" is still what is shown.
        Player.RunFrames(UserSettings.FixedSceneChangeTime * 30 + 5);
        Assert.Equal("Kale", Shown());

        // The stop button ends the capture and clears IsScreenRecord.
        Player.Click(stopRecordButton.gameObject);

        Assert.Equal(CaptureStatus.STOPPED, capture.status);
        Assert.False(stopRecordButton.gameObject.activeSelf);
        Assert.False(Static.IsScreenRecord);
        // The capture encodes, then muxes, then is ready again.
        Player.RunFrames(2);
        // Two frames later the capture is READY for the next recording.
        Assert.Equal(CaptureStatus.READY, capture.status);
    }

    [Fact]
    public void PlayAndRecordRecordsWithoutStepping_NormalPlayRecordsNothing()
    {
        OpenHome();
        contextMenu.ShowContextMenu(box);
        Player.Click(Child(contextMenu, "ButtonPlayAndRecord"));
        LoadedPresenter();
        Assert.Equal(CaptureStatus.STARTED, capture.status);
        // Two intervals of frames pass with no scene active and the Play button still showing, so
        // this mode records without stepping.
        Player.RunFrames(2 * UserSettings.FixedSceneChangeTime * 30);
        Assert.Null(SceneListView.ActiveScene);
        Assert.True(playButton.gameObject.activeSelf);

        // Leaving ends the recording mode; the next normal play neither records nor steps.
        Player.Click(exitButton.gameObject);
        // After the change, box refers to the new Home scene's row; the old row compares equal to
        // null once destroyed.
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneHome && box != null));
        Assert.False(Static.IsScreenRecord);
        Player.Click(box.ButtonPlay);
        LoadedPresenter();
        // The normal play leaves the capture object inactive and READY.
        Assert.False(capture.gameObject.activeSelf);
        Assert.Equal(CaptureStatus.READY, capture.status);
        Player.RunFrames(2 * UserSettings.FixedSceneChangeTime * 30);
        Assert.Null(SceneListView.ActiveScene);
    }

    [Fact]
    public void PdfAutoPlayCapturesEveryStepIntoOnePdfAndIgnoresArrowKeys()
    {
        OpenHome();
        contextMenu.ShowContextMenu(box);
        Player.Click(Child(contextMenu, "ButtonPlayAndPdf"));
        LoadedPresenter();
        // After one interval the first scene shows; the right arrow then changes nothing, because
        // this run steps on its own.
        Player.RunFrames(UserSettings.FixedSceneChangeTime * 30);
        Assert.Equal("Kale", Shown());
        Player.PressKey(KeyCode.RightArrow);
        Player.RunFrames(2);
        Assert.Equal("Kale", Shown());

        // One capture a step, a second before it changes: the title, Kale, Kuzey, Güney, Vapur, and Vapur again at
        // the closing step, which writes the PDF.
        Player.RunFrames(30 * 30);
        Assert.Equal("İskele VAPUR", Shown());
        // The run ends on the last picture with both AutoRun and IsUsePdfSave cleared.
        Assert.False(Static.AutoRun || Static.IsUsePdfSave);
        // Assert.Single requires exactly one PDF in the PDF folder under persistentDataPath.
        string pdf = Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "PDF"), "*.pdf"));
        using PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        // Opened in import mode with PdfSharp; the six pages are the six captures.
        Assert.Equal(6, document.PageCount);
    }

    [Fact]
    public void ArrowKeysStepThroughPicturesThenScenesSkippingDisabledSceneAndStopAtBothEnds()
    {
        PlayFromHome();

        // The first entry is what Play showed.
        var shown = new List<string> { Shown() };
        // Four right presses and five left ones, with 15 frames after each; going back from
        // İskele's picture first closes it, then returns to Kale with its last picture open, and a
        // press at either end changes nothing.
        foreach (KeyCode key in new[] { KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow, KeyCode.RightArrow,
                     KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow, KeyCode.LeftArrow })
        {
            Player.PressKey(key);
            Player.RunFrames(15);
            shown.Add(Shown());
        }

        // Çarşı is disabled in its group; İskele (no markers, no camera) opens its picture with the scene.
        Assert.Equal(new[] { "Kale", "Kale KUZEY", "Kale GÜNEY", "İskele VAPUR", "İskele VAPUR",
            "İskele", "Kale GÜNEY", "Kale KUZEY", "Kale", "Kale" }, shown);
        // SceneSequence holds only Kale and İskele; Çarşı, disabled in its group, is not in it.
        Assert.Equal(new[] { kale, iskele }, groups.SceneSequence);

        // The exit button leaves for the library with nothing selected.
        Player.Click(exitButton.gameObject);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneHome));
        // Leaving clears both the active presentation and the active scene.
        Assert.Null(Static.ActivePresent);
        Assert.Null(SceneListView.ActiveScene);
    }

    [Fact]
    public void IntroKeyBeforePlayShowsIntroVideoInViewerUntilItEnds()
    {
        // The viewer belongs to the first scene, so it is built before the Home scene loads.
        PresenterImageViewer viewer = IntroViewerInFirstScene();
        string video = Path.Combine(dataFolder, "tanitim.mp4");
        // A two-second 320×240 MP4 header; the video's length is read from it.
        File.WriteAllBytes(video, Mp4(320, 240, 2));
        present = Presentation();
        // Import is asynchronous; the callback sets Intro, and the wait below lasts until it is
        // valid.
        FileWizard.ImportFile(FileFormat.mp4, video, xFile => present.Intro = xFile);
        Assert.True(Player.RunUntil(() => present.Intro.IsValid()));
        OpenHome();
        Player.Click(box.ButtonPlay);
        LoadedPresenter();
        // Before Play, the intro object shows.
        Assert.True(controller.navigationController.IntroObject.activeSelf);

        Player.PressKey(KeyCode.Space);
        // Space plays the intro in the viewer and opens the viewer's canvas.
        Assert.True(Player.RunUntil(() => viewer.View.Player.isPlaying));
        Assert.True(viewer.Canvas.gameObject.activeSelf);
        // The viewer plays from the intro's ReadDataPath, and its length is the two seconds
        // written in the header.
        Assert.Equal(present.Intro.ReadDataPath, viewer.View.Player.url);
        Assert.Equal(2, viewer.View.Player.length);
        // The viewer closes itself when the video ends; Play then hides the intro.
        Player.RunFrames(2 * 30 + 5);
        Assert.False(viewer.Canvas.gameObject.activeSelf);
        Player.Click(playButton.gameObject);
        // Play hides the intro and opens the first scene.
        Assert.False(controller.navigationController.IntroObject.activeSelf);
        Assert.Same(kale, SceneListView.ActiveScene);
    }

    [Fact]
    public void NavigationKeyBrowsesScenesAndKeepsChoice_PanelButtonReturnsToStart_F10F11EditsShownScene()
    {
        PlayFromHome();
        // Tab toggles the navigation panel; 20 frames let it open.
        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(20);
        Assert.True(navigationPanel.activeSelf);
        // In the panel, the right arrow moves to the next scene at once.
        Player.PressKey(KeyCode.RightArrow);
        Player.RunFrames(2);

        // While browsing, the heading stays and the chosen scene's group is highlighted in the panel.
        Assert.Same(iskele, SceneListView.ActiveScene);
        // The title's second group slot stays hidden, as it was for Kale.
        Assert.False(title.Groups[1].activeSelf);
        Assert.True(iskele.ParentGroup.GroupBox.Highlight.activeSelf);
        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(20);
        // A second Tab closes the panel and keeps the choice: İskele shows, with no picture open.
        Assert.False(navigationPanel.activeSelf);
        Assert.Equal("İskele", Shown());
        // İskele's group Kordon sits under Merkez, so the title now shows both group names.
        Assert.Equal(new[] { "MERKEZ", "KORDON" }, title.GroupTexts.Where(text => text.transform.parent.gameObject.activeSelf).Select(text => text.text));

        Player.PressKey(KeyCode.Tab);
        Player.RunFrames(20);
        Player.PressKey(KeyCode.LeftArrow);
        Player.RunFrames(2);
        Assert.Same(kale, SceneListView.ActiveScene);
        // The panel's button closes it and goes back to the scene shown when it opened, dropping
        // the Kale chosen in the panel.
        Player.Click(navigationButton.gameObject);
        Player.RunFrames(20);
        Assert.False(navigationPanel.activeSelf);
        Assert.Same(iskele, SceneListView.ActiveScene);
        Assert.False(PresenterUIController.SelectionMode);

        // F10 held with F11 opens the editor on the scene shown.
        Player.SetKey(KeyCode.F10, true);
        Player.PressKey(KeyCode.F11);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        Player.SetKey(KeyCode.F10, false);
        Player.RunFrames(2);
        Assert.True(Static.IsEditor);
        Assert.Same(iskele, SceneListView.ActiveScene);
        // The Editor opens with İskele selected, and its start hook has been used up.
        Assert.Null(Static.RunOnEditorStart);
    }

    [Fact]
    public void FullScreenKeyMovesShownPictureToOverlayAndBack_BreakKeyShowsLogoUntilPressedAgain()
    {
        PlayFromHome();
        Player.PressKey(KeyCode.RightArrow);
        Player.RunFrames(15);
        // The first picture view under mediaContent is Kuzey's.
        RectTransform kuzey = (RectTransform)mediaContent.GetChild(0);
        RawImage picture = kuzey.GetComponentInChildren<RawImage>();
        // Waits for Kuzey's blue 16×8 picture to load.
        Assert.True(Player.RunUntil(() => picture.texture != null && picture.texture.width == 16));
        Assert.True(((Texture2D)picture.texture).GetPixel(8, 4).b > 0.9f);
        // The anchors are kept to check later that a view returns to its place.
        Vector2 anchorMin = kuzey.anchorMin, anchorMax = kuzey.anchorMax;

        // F moves the top picture under overlayContent and stretches it to anchors (0, 0) to (1,
        // 1).
        Player.PressKey(KeyCode.F);
        Player.RunFrames(2);
        Assert.Same(overlayContent, kuzey.parent);
        Assert.True(overlayContent.gameObject.activeInHierarchy);
        Assert.False(fullScreenPanel.activeSelf);
        Assert.Equal((Vector2.zero, Vector2.one), (kuzey.anchorMin, kuzey.anchorMax));
        // The next picture opens full screen too.
        Player.PressKey(KeyCode.RightArrow);
        Player.RunFrames(15);
        // The newest full-screen view is the overlay's last child.
        Transform guney = overlayContent.GetChild(overlayContent.childCount - 1);
        Assert.Equal("GÜNEY", guney.GetComponent<SinglePictureFullView>().TitleText.text);
        // F again puts it back under mediaContent with the anchors Kuzey had, and hides the
        // overlay.
        Player.PressKey(KeyCode.F);
        Player.RunFrames(2);
        Assert.Same(mediaContent, guney.parent);
        Assert.Equal((anchorMin, anchorMax), (((RectTransform)guney).anchorMin, ((RectTransform)guney).anchorMax));
        Assert.False(overlayContent.gameObject.activeInHierarchy);

        // The break screen shows the presentation's logo, drawn at 80% once loaded.
        Player.PressKey(KeyCode.B);
        // One frame lets the break screen be created.
        Player.RunFrame();
        BreakCanvas breakScreen = Object.FindObjectOfType<BreakCanvas>();
        RawImage logo = breakScreen.GetComponentInChildren<RawImage>();
        Assert.True(Player.RunUntil(() => Mathf.Approximately(logo.color.a, 0.8f)));
        Color pixel = ((Texture2D)logo.texture).GetPixel(4, 4);
        Assert.True(pixel.r > 0.9f && pixel.g < 0.1f && pixel.b < 0.1f, pixel.ToString());
        Player.PressKey(KeyCode.B);
        Player.RunFrames(2);
        // A destroyed Unity object compares equal to null through ==.
        Assert.True(breakScreen == null);
        // The picture under the break screen is still open.
        Assert.Equal("Kale GÜNEY", Shown());
    }

    [Fact]
    public void F5InEditorPreviewsFromTheSelectedSceneAndEscapeReturnsToItInTheEditor()
    {
        // Opens the Editor on the presentation; two frames let its builder run.
        Static.LoadEditor(present = Presentation());
        Player.RunFrames(2);
        SceneListView.ActiveScene = iskele;
        // The return point takes x and z from the planar transform and y from the altitude one:
        // (120, 0, 80) and (0, 900, 0) give (120, 900, 80).
        editorCamera.PlanarTransform.localPosition = new Vector3(120, 0, 80);
        editorCamera.AltitudeTransform.localPosition = new Vector3(0, 900, 0);

        Player.PressKey(KeyCode.F5);
        LoadedPresenter();

        Assert.Equal(new Vector3(120, 900, 80), XCache.FromPreviewReturn);
        // The preview shows its mode view, while PreviewMode stays false.
        Assert.True(previewModeView.activeSelf);
        Assert.False(NavigationController.PreviewMode);
        Assert.Same(iskele, SceneListView.ActiveScene);
        // The active group is İskele's group, Kordon.
        Assert.Equal("Kordon", GroupListView.ActiveGroup.Name);
        // Played, the preview starts from that scene.
        Player.Click(playButton.gameObject);
        Player.RunFrames(2);
        // İskele has no camera, so its picture opens with the scene.
        Assert.Equal("İskele VAPUR", Shown());

        Player.PressKey(KeyCode.Escape);
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.SceneEditor));
        Player.RunFrames(2);
        Assert.True(Static.IsEditor);
        Assert.Same(iskele, SceneListView.ActiveScene);
        Assert.Null(Static.RunOnEditorStart);
    }

    // The data server in-process, and what a successful licence login would have left (the licence stand-in never
    // gives it).
    private static ServerApp SignedIn()
    {
        // Port 0 lets the system pick a free port; server.Url carries the one chosen and is used
        // from then on.
        ServerApp server = ServerApp.Start("http://127.0.0.1:0");
        // The session token must match the one in the login data below, for the same user 31.
        server.Store.RegisterSession(31, "session-31");
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = 31, session_token = "session-31", TeamID = -1 };
        // LAN and WAN both point to the local server, and LAN is the one in use.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        FileWizard.IsLoggedIn = true;
        return server;
    }

    // What the player shows: the active scene and, while the media are open, the title of the picture on top.
    private string Shown()
    {
        // Empty when no scene is active.
        string scene = SceneListView.ActiveScene?.Name ?? "";
        // Pictures count only while mediaContent is active and holds a view.
        if (!mediaContent.gameObject.activeSelf || mediaContent.childCount == 0)
        {
            return scene;
        }
        // The top view is the last child; titles show in capitals, so scene Kale with picture
        // Kuzey reads "Kale KUZEY".
        return scene + " " + mediaContent.GetChild(mediaContent.childCount - 1).GetComponent<SinglePictureFullView>().TitleText.text;
    }

    private void PlayFromHome()
    {
        OpenHome();
        Player.Click(box.ButtonPlay);
        LoadedPresenter();
        Player.Click(playButton.gameObject);
        Player.RunFrames(10);
    }

    private void OpenHome()
    {
        // Keeps a presentation that a test set before this call.
        present ??= Presentation();
        SceneManager.LoadScene(STR.SceneHome);
        // Two frames let the builder run and the new objects start.
        Player.RunFrames(2);
    }

    // After the loading screen, the presenter scene has started and its delayed set-up has run.
    private void LoadedPresenter()
    {
        // A non-null controller means this load's builder has run; the scene name alone could
        // match before the builder has run.
        Assert.True(Player.RunUntil(() => SceneManager.GetActiveScene().name == STR.ScenePresenter && controller != null));
        // Five more frames for the delayed set-up.
        Player.RunFrames(5);
    }

    // "Kent Turu": group Merkez with Kale (camera set by its author, two pictures) and Çarşı (disabled in the group),
    // and its subgroup Kordon with İskele (no markers, no camera, one picture); a red logo.
    private PresentData Presentation()
    {
        // Each PictureBox imports a blue picture and waits for it, so building the presentation
        // takes several frames.
        kale = new SceneData { Id = 1, Name = "Kale", Medias = { PictureBox("Kuzey"), PictureBox("Güney") } };
        kale.MapData.ForcedCamera = new Vector3(10, 500, 10);
        SceneData carsi = new SceneData { Id = 2, Name = "Çarşı", Medias = { PictureBox("Tezgah") } };
        iskele = new SceneData { Id = 3, Name = "İskele", Medias = { PictureBox("Vapur") } };
        GroupData kordon = new GroupData { Name = "Kordon", Scenes = { iskele } };
        // DisabledScenes holds scene ids: 2 is Çarşı.
        GroupData merkez = new GroupData { Name = "Merkez", Scenes = { kale, carsi }, Groups = { kordon }, DisabledScenes = { 2 } };
        // The red logo is what the break screen shows.
        PresentData presentation = new PresentData { Id = 7, Name = "Kent Turu", Logo = ImportedPicture("logo", Color.red) };
        // Only Merkez sits under the root group; Kordon is nested in Merkez, so İskele's groups
        // are Merkez, then Kordon.
        presentation.RootGroup.Groups.Add(merkez);
        return presentation;
    }

    private MediaBoxData PictureBox(string description)
    {
        XFile picture = ImportedPicture(description, Color.blue);
        // The description becomes the picture's title.
        picture.Description = description;
        return new MediaBoxData { MediaType = MediaType.Picture, MediaDatas = { picture } };
    }

    // A picture imported as the gallery imports it.
    private XFile ImportedPicture(string name, Color color)
    {
        // Each picture is written into the data folder under its own name before import.
        string path = Path.Combine(dataFolder, name + ".png");
        File.WriteAllBytes(path, Picture(16, 8, color).EncodeToPNG());
        XFile imported = null;
        // The callback runs later, so the wait below holds until it has given the file.
        FileWizard.ImportFile(FileFormat.jpg, path, xFile => imported = xFile);
        Assert.True(Player.RunUntil(() => imported != null));
        return imported;
    }

    private static Texture2D Picture(int width, int height, Color color)
    {
        // Uncompressed RGBA32 without mipmaps.
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
        for (int i = 0; i < width * height; i++)
        {
            // i walks the rows: x = i % width and y = i / width, so in a 16-wide picture i = 17 is
            // pixel (1, 1).
            texture.SetPixel(i % width, i / width, color);
        }
        texture.Apply();
        return texture;
    }

    // The library: the progress overlay, the presentation's row with its Play button, and the row's context menu.
    private void BuildHomeScene()
    {
        XProgressOverlay();
        box = Ui("PresentBox", null).AddComponent<PresentBox>();
        // As PresentListController.LoadPresentation leaves the row.
        box.PresentData = present;
        // The row's Play button calls OnClicked_PlayPresentation when Player.Click presses it.
        box.ButtonPlay = ButtonTo("ButtonPlay", box.gameObject, box.OnClicked_PlayPresentation).gameObject;

        // The menu's buttons are found by name with Child, so the names here must match the ones
        // the tests use.
        contextMenu = Ui("PresentationContextMenu", null).AddComponent<PresentationContextMenu>();
        ButtonTo("ButtonPlayAuto", contextMenu.gameObject, contextMenu.Clicked_PlayAuto);
        ButtonTo("ButtonRecordWithPlayAndAuto", contextMenu.gameObject, contextMenu.Clicked_RecordWithPlayAndAuto);
        ButtonTo("ButtonPlayAndRecord", contextMenu.gameObject, contextMenu.Clicked_PlayAndPDFsave);
        ButtonTo("ButtonPlayAndPdf", contextMenu.gameObject, contextMenu.Clicked_StartWithRecording);
        // Starts hidden; ShowContextMenu opens it.
        contextMenu.gameObject.SetActive(false);
    }

    // The player: progress overlay, popups, map providers, audio, media animation, the group list (navigation panel), the media manager, the title,
    // the screen capture, the navigation controller and the presenter's UI controller with its buttons.
    private void BuildPresenterScene()
    {
        XProgressOverlay();
        PopupManagerInScene();
        // MapsConfig collects map providers here, which is why the constructor clears its
        // collected flag.
        Ui("MapsConfig", null).AddComponent<MapsConfig>();
        AudioPlayer audio = Ui("AudioPlayer", null).AddComponent<AudioPlayer>();
        // SetSerialized fills private fields by name, here the player's AudioSource.
        SetSerialized(audio, "AudioSource", audio.gameObject.AddComponent<AudioSource>());
        MediaViewAnimation animation = Ui("MediaViewAnimation", null).AddComponent<MediaViewAnimation>();
        animation.Speed = 0.2f;
        // The scale animation prefab is registered as Prefabs/MediaViewScaleAnimation.
        animation.Pairs.Add(new AnimationTypeAnimationPair { Type = MediaAnimationType.Scale, AnimationBehaviour = Prefab<MediaViewScaleAnimation>("MediaViewScaleAnimation") });

        GameObject canvas = Ui("PresenterCanvas", null);
        canvas.AddComponent<Canvas>();
        // The panel holds the group and scene lists; the controller shows and hides it.
        navigationPanel = Ui("NavigationPanel", canvas.transform);
        groups = Ui("Groups", navigationPanel.transform).AddComponent<PlayerGroupListView>();
        groups.CanvasTransform = canvas.transform;
        groups.Prefab_GroupBox = GroupBoxPrefab();
        groups.GroupsTransform = Ui("Content", groups.transform).transform;
        groups.GroupsScrollRect = groups.gameObject.AddComponent<ScrollRect>();
        GameObject scenes = Ui("Scenes", navigationPanel.transform);

        media = Ui("MediaManager", canvas.transform).AddComponent<MediaManager>();
        media.gameObject.AddComponent<MediaManagerController>();
        mediaContent = Ui("MediaContent", media.transform).transform;
        // mediaContent starts inactive, and Shown reads no pictures while it is.
        mediaContent.gameObject.SetActive(false);
        GameObject overlayCanvas = Ui("OverlayCanvas", media.transform);
        overlayContent = Ui("OverlayContent", overlayCanvas.transform).transform;
        // The overlay canvas stays hidden until a picture goes full screen.
        overlayCanvas.SetActive(false);
        fullScreenPanel = Ui("FullScreenPanel", media.transform);
        // Only the picture media type has a view prefab.
        SetSerialized(media, "MediaTypes", new List<MediaKeyPair> { new MediaKeyPair { Type = MediaType.Picture, Prefab = PictureViewPrefab() } });
        SetSerialized(media, "MediaContent", mediaContent);
        SetSerialized(media, "OverlayContent", overlayContent);
        SetSerialized(media, "OverlayCanvas", overlayCanvas);
        SetSerialized(media, "FullScreenPanel", fullScreenPanel);
        SetSerialized(media, "_Fader", Ui("Fader", media.transform).AddComponent<Image>());

        title = Ui("Title", canvas.transform).AddComponent<PresenterTitleView>();
        title.gameObject.AddComponent<Image>();
        title.PresentationNameText = Ui("PresentationName", title.transform).AddComponent<TextMeshProUGUI>();
        // Three group slots, each with a text child; GroupTexts keeps the slots' order.
        title.Groups = new[] { Ui("Group0", title.transform), Ui("Group1", title.transform), Ui("Group2", title.transform) };
        title.GroupTexts = title.Groups.Select(group => (TMP_Text)Ui("Text", group.transform).AddComponent<TextMeshProUGUI>()).ToArray();
        title.GroupSeperator = Ui("GroupSeperator", title.transform);
        title.SceneNameContent = Ui("SceneName", title.transform);
        title.SceneNameContent.AddComponent<Image>();
        title.SceneNameContent.AddComponent<Outline>();
        title.SceneText = Ui("Text", title.SceneNameContent.transform).AddComponent<TextMeshProUGUI>();

        GameObject videoCapture = Ui("VideoCapture", null);
        capture = videoCapture.AddComponent<VideoCapture>();
        // The controller reaches the capture through this component.
        VideoCaptureIsActive captureIsActive = videoCapture.AddComponent<VideoCaptureIsActive>();

        controller = Ui("PresenterUI", canvas.transform).AddComponent<PresenterUIController>();
        NavigationController navigation = Ui("Navigation", canvas.transform).AddComponent<NavigationController>();
        navigation.LeftButton = Ui("LeftButton", navigation.transform);
        navigation.RightButton = Ui("RightButton", navigation.transform);
        navigation.IntroObject = Ui("Intro", navigation.transform);
        // The Play button calls navigation.Play and is also handed to the navigation controller.
        playButton = ButtonTo("PlayButton", navigation.gameObject, navigation.Play);
        navigation.PlayButton = playButton;
        SetSerialized(navigation, "controller", controller);

        SetSerialized(controller, "NavigationPanel", navigationPanel);
        SetSerialized(controller, "groupListView", groups);
        SetSerialized(controller, "_MediaManager", media);
        SetSerialized(controller, "IntroGameObject", navigation.IntroObject);
        SetSerialized(controller, "SceneNotesContet", Ui("SceneNotes", canvas.transform));
        controller.MapCopyrightText = Ui("Text", Ui("MapCopyright", canvas.transform).transform).AddComponent<TextMeshProUGUI>();
        previewModeView = Ui("PresentationPreviewModeView", canvas.transform);
        PresenterPreviewModeView preview = previewModeView.AddComponent<PresenterPreviewModeView>();
        preview.PreviewButton = Ui("PreviewButton", previewModeView.transform).AddComponent<Button>();
        // Hidden until a preview from the Editor shows it.
        previewModeView.SetActive(false);
        controller.PresentationPreviewModeView = previewModeView;
        controller.videoCapture = captureIsActive;
        controller.screenShot = Ui("ScreenShot", null).AddComponent<SimplePDF>();
        // The stop button calls StopRecordVideo and is the controller's record-stop button.
        stopRecordButton = ButtonTo("ButtonVideoRecordStop", canvas, controller.StopRecordVideo);
        controller.buttonVideoRecordStop = stopRecordButton.gameObject;
        exitButton = ButtonTo("ButtonExit", canvas, controller.OnClickedExit);
        navigationButton = ButtonTo("ButtonNavigation", canvas, controller.ToggleNavigation);
        controller.navigationController = navigation;
        controller.BreakCanvasPrefab = BreakCanvasPrefab();
        controller.GroupsParent = groups.transform;
        controller.ScenesParent = scenes.transform;
        controller.ScenesCanvasGroup = scenes.AddComponent<CanvasGroup>();
    }

    // The editor, as far as the preview touches it: the toolbar (F5), the camera rig it reads, and the group list
    // that runs the editor's start hook. The camera's own Start/Update drive the map (MapStreamer, map module),
    // which this job does not reach, so it stays switched off.
    private void BuildEditorScene()
    {
        FileToolbar toolbar = Ui("FileToolbar", null).AddComponent<FileToolbar>();
        // The toolbar's play button calls PlayPresentation.
        toolbar.PlayPresentationButton = ButtonTo("PlayPresentationButton", toolbar.gameObject, toolbar.PlayPresentation);
        toolbar.FilePanel = Ui("FilePanel", toolbar.transform);

        editorCamera = Ui("EditorCamera", null).AddComponent<EditorCamera>();
        editorCamera.enabled = false;
        editorCamera.PlanarTransform = Ui("Planar", editorCamera.transform).transform;
        editorCamera.AltitudeTransform = Ui("Altitude", editorCamera.PlanarTransform).transform;

        // The editor's group box adds a subgroup button and a disabled indicator to the parts both
        // group boxes share.
        EditorGroupBox groupBox = Prefab<EditorGroupBox>("EditorGroupBox", editorBox =>
        {
            FillGroupBox(editorBox);
            editorBox.SubgroupButton = Ui("SubgroupButton", editorBox.transform);
            editorBox.DisabledIndicator = Ui("DisabledIndicator", editorBox.transform);
        });
        EditorGroupListView list = Ui("GroupList", null).AddComponent<EditorGroupListView>();
        list.CanvasTransform = list.transform;
        list.Prefab_GroupBox = groupBox;
        list.GroupsTransform = Ui("Groups", list.transform).transform;
        list.GroupsScrollRect = list.gameObject.AddComponent<ScrollRect>();
    }

    // The first scene's full-screen viewer (kept across scenes) with its video view, the general canvas's audio
    // source the view plays through, and Tools' video player that takes an imported video's preview frame.
    private static PresenterImageViewer IntroViewerInFirstScene()
    {
        // Tools gets a video player for the preview frame of an imported video.
        Tools.Instance.VideoPlayer = Tools.Instance.gameObject.AddComponent<VideoPlayer>();
        GameObject generalCanvas = RuntimeAssets.Instance.GeneralCanvasTransform.gameObject;
        generalCanvas.tag = "GlobalCanvas";
        generalCanvas.AddComponent<AudioSource>();

        PresenterImageViewer viewer = Ui("PresenterImageViewer", null).AddComponent<PresenterImageViewer>();
        viewer.ImageCanvas = Ui("ImageCanvas", viewer.transform).AddComponent<Canvas>();
        viewer.rawImage = Ui("RawImage", viewer.ImageCanvas.transform).AddComponent<RawImage>();
        viewer.ImageCanvas.gameObject.SetActive(false);
        viewer.Canvas = Ui("Canvas", viewer.transform).AddComponent<Canvas>();
        VideoView view = viewer.View = Ui("VideoView", viewer.Canvas.transform).AddComponent<VideoView>();
        view.Player = view.gameObject.AddComponent<VideoPlayer>();
        // The 320×240 target matches the size written into the MP4 header.
        view.Player.targetTexture = new RenderTexture(320, 240, 24);
        view.TitleContainer = Ui("TitleContainer", view.transform);
        view.Title = Ui("Title", view.TitleContainer.transform).AddComponent<TextMeshProUGUI>();
        view.VideoPlayerRectTransform = (RectTransform)Ui("Video", view.transform).transform;
        view.TargetRawImage = view.VideoPlayerRectTransform.gameObject.AddComponent<RawImage>();
        view.VideoPlayerRectTransform.gameObject.AddComponent<AspectRatioFitter>();
        view.Thumbnail = Ui("Thumbnail", view.transform).AddComponent<RawImage>();
        view.PlayIcon = Ui("PlayIcon", view.transform).AddComponent<Image>();
        view.PauseIcon = Ui("PauseIcon", view.transform).AddComponent<Image>();
        view.RePlayIcon = Ui("RePlayIcon", view.transform).AddComponent<Image>();
        view.TimeSliderCanvasGroup = Ui("TimeSlider", view.transform).AddComponent<CanvasGroup>();
        view.Slider = Ui("Slider", view.TimeSliderCanvasGroup.transform).AddComponent<Slider>();
        view.TimeText = Ui("TimeText", view.TimeSliderCanvasGroup.transform).AddComponent<TextMeshProUGUI>();
        // The viewer's canvas stays hidden until something is shown in it.
        viewer.Canvas.gameObject.SetActive(false);
        return viewer;
    }

    // The header and movie box of an MP4 file that lasts the given seconds (what a video's length is read from).
    private static byte[] Mp4(int width, int height, int seconds)
    {
        // In version-0 boxes, the mvhd body has the timescale at byte 12 and the duration at byte
        // 16, so 1000 and 2 × 1000 make two seconds; the tkhd body has width and height as 16.16
        // fixed point at bytes 76 and 80, hence 320 << 16.
        byte[] mvhd = new byte[100], tkhd = new byte[84];
        BigEndian(mvhd, 12, 1000);
        BigEndian(mvhd, 16, (uint)seconds * 1000);
        BigEndian(tkhd, 76, (uint)width << 16);
        BigEndian(tkhd, 80, (uint)height << 16);
        // ftyp with brand "isom" and a zero minor version, then moov holding mvhd and a trak with
        // its tkhd; no media data follows.
        return Box("ftyp", System.Text.Encoding.ASCII.GetBytes("isom\0\0\0\0"))
            .Concat(Box("moov", Box("mvhd", mvhd).Concat(Box("trak", Box("tkhd", tkhd))).ToArray())).ToArray();
    }

    private static byte[] Box(string type, byte[] body)
    {
        // The size covers the 8 header bytes as well, so ftyp's 8-byte body gives a box of 16.
        byte[] box = new byte[8 + body.Length];
        BigEndian(box, 0, (uint)box.Length);
        System.Text.Encoding.ASCII.GetBytes(type).CopyTo(box, 4);
        body.CopyTo(box, 8);
        return box;
    }

    private static void BigEndian(byte[] bytes, int at, uint value)
    {
        for (int i = 0; i < 4; i++)
        {
            // Most significant byte first: 1000 is 0x3E8 and is written as 00 00 03 E8.
            bytes[at + i] = (byte)(value >> (24 - 8 * i));
        }
    }

    // The scene's progress overlay, which also runs the file loads (XProgress.Run).
    private static void XProgressOverlay()
    {
        XProgress progress = Ui("XProgress", null).AddComponent<XProgress>();
        progress.Root = Ui("Root", progress.transform);
        progress.Background = progress.Root.AddComponent<Image>();
        progress.MessageView = Ui("Message", progress.Root.transform).AddComponent<Text>();
        progress.InfoView = Ui("Info", progress.Root.transform).AddComponent<Text>();
        progress.ProgressView = Ui("Progress", progress.Root.transform).AddComponent<Image>();
        progress.CancelButton = Ui("Cancel", progress.Root.transform).AddComponent<Button>();
        progress.FullscreenObjects = new List<GameObject>();
        // The root is hidden until a load shows it; the failed-download test checks that it is
        // hidden again.
        progress.Root.SetActive(false);
    }

    private static GroupBox GroupBoxPrefab()
    {
        return Prefab<PlayerGroupBox>("PlayerGroupBox", FillGroupBox);
    }

    /// <summary>
    /// Shared by the player's and the editor's group boxes.
    /// </summary>
    private static void FillGroupBox(GroupBox groupBox)
    {
        groupBox.TextGroupName = Ui("Name", groupBox.transform).AddComponent<TextWrapper>();
        groupBox.TextGroupName.gameObject.AddComponent<TextMeshProUGUI>();
        groupBox.SubgroupHighlight = Ui("SubgroupHighlight", groupBox.transform);
        groupBox.Tabber = Ui("Tabber", groupBox.transform);
        groupBox.SubgroupsTransform = Ui("Subgroups", groupBox.transform).transform;
        groupBox.Highlight = Ui("Highlight", groupBox.transform);
    }

    private static SinglePictureFullView PictureViewPrefab()
    {
        return Prefab<SinglePictureFullView>("SinglePictureFullView", view =>
        {
            view.ContentImage = view.gameObject.AddComponent<Image>();
            view.verticalLayoutGroup = view.gameObject.AddComponent<VerticalLayoutGroup>();
            view.OutlineImage = Ui("Outline", view.transform).AddComponent<Image>();
            view.RawImageContent = (RectTransform)Ui("RawImageContent", view.OutlineImage.transform).transform;
            view.RawImage = Ui("RawImage", view.RawImageContent).AddComponent<RawImage>();
            view.aspectRatioFitter = view.RawImage.gameObject.AddComponent<AspectRatioFitter>();
            view.TextContent = Ui("TextContent", view.transform).transform;
            // The title sits under TextContent, where Shown reads it.
            view.TitleText = Ui("Title", view.TextContent).AddComponent<TextMeshProUGUI>();
        });
    }

    private static BreakCanvas BreakCanvasPrefab()
    {
        return Prefab<BreakCanvas>("BreakCanvas", breakCanvas =>
        {
            breakCanvas.gameObject.AddComponent<Canvas>();
            // The break screen's logo goes into its private rawImage field.
            SetSerialized(breakCanvas, "rawImage", Ui("Logo", breakCanvas.transform).AddComponent<RawImage>());
        });
    }

    private static BeklemeEkrani BigLoadingPrefab()
    {
        return Prefab<BeklemeEkrani>("BigLoading", loading => loading.bekleme_metni = Ui("Text", loading.transform).AddComponent<Text>());
    }

    private static void PopupManagerInScene()
    {
        PopupView view = Prefab<PopupView>("PopupView", popup =>
        {
            popup.ImageBackground = popup.gameObject.AddComponent<Image>();
            popup.TextTitle = Ui("Title", popup.transform).AddComponent<TextMeshProUGUI>();
            popup.ImageIcon = Ui("Icon", popup.transform).AddComponent<Image>();
            popup.Shiny = popup.gameObject.AddComponent<UIShiny>();
        });
        Canvas canvas = Ui("PopupCanvas", null).AddComponent<Canvas>();
        PopupManager manager = canvas.gameObject.AddComponent<PopupManager>();
        // The manager gets the popup prefab and places popups under its own canvas.
        SetSerialized(manager, "ViewPrefab", view);
        SetSerialized(manager, "DefaultContainer", canvas.transform);
    }

    // A prefab root: built inactive so that nothing wakes up, registered, then active so that its copies start.
    private static T Prefab<T>(string name, Action<T> fill = null) where T : Component
    {
        GameObject root = Ui(name, null);
        root.SetActive(false);
        T component = root.AddComponent<T>();
        fill?.Invoke(component);
        // Registered as "Prefabs/" plus the name, for example Prefabs/PopupView.
        Player.RegisterResource("Prefabs/" + name, root);
        root.SetActive(true);
        return component;
    }

    private static Button ButtonTo(string name, GameObject parent, UnityAction onClick)
    {
        Button button = Ui(name, parent.transform).AddComponent<Button>();
        // The callback is added to onClick as a persistent listener.
        Player.AddPersistentListener(button.onClick, onClick);
        return button;
    }

    private static GameObject Child(Component window, string name)
    {
        // Find with a plain name searches only direct children; a missing name gives null, and
        // reading gameObject then throws.
        return window.transform.Find(name).gameObject;
    }
}
