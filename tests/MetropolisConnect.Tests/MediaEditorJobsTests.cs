/*
 * Drives the editor's media gallery, text and chart editors, media box actions and data-source
 * dialogs end to end with simulated clicks, typing and frames, then checks the scene data, the
 * files written into a per-test temporary folder and the UI left behind. The constructor resets
 * program statics and loads the start scene; Dispose resets the player before deleting the folder
 * and clears the statics other test classes read. Each test first opens a presentation
 * (OpenOwnScene or OpenDataSourceScene), then LoadEditorScene registers and loads an editor scene
 * whose objects the test's callback assembles from builder helpers that add components and fill
 * private fields through SetSerialized. Data-source tests start an in-process server with a
 * signed-in session and save a source presentation to it first, so the editor fetches its sources
 * from that server. File dialog answers are queued before the click that opens the dialog, and
 * work spread over frames is awaited with Player.RunUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Chart.Scripts.BusinessLogic;
using Chart.Scripts.DataModels;
using Chart.Scripts.Enums;
using Altevel;
using Chart.Scripts.Helpers;
using DataServer;
using LicenseServer;
using MetropolisConnectCommunicationTest.Assets.Scripts.Entities;
using Servers;
using Altevel.MetropolisConnect.Popup;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using Object = UnityEngine.Object;
using static Start.StartScenes;

/// <summary>
/// The editor's media and data-source jobs as the editor scene joins them: the gallery's photo pair, folder
/// import and import checks, text, rich-text and web-page slides, charts, media box management, and the data-source
/// jobs. The first scene (Tools, FileWizard) is the start's; each test adds the editor-scene objects its job touches.
/// </summary>
public class MediaEditorJobsTests : IDisposable
{
    /// <summary>
    /// The per-test folder that receives the pictures, video and sparse files the tests write, and
    /// that Player.Reset is given as its data location; Dispose deletes it with everything in it.
    /// </summary>
    private readonly string dataFolder;

    /// <summary>
    /// xUnit makes a new instance for each test, so this setup runs before every test and Dispose
    /// after it; the statics are reset before the start scene loads, so its objects start from the
    /// same state in each test.
    /// </summary>
    public MediaEditorJobsTests()
    {
        // CreateTempSubdirectory appends a random part to the prefix, so each test gets its own
        // folder even when an earlier one was left behind.
        dataFolder = Directory.CreateTempSubdirectory("metropolis-mediaeditor-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset; the previous test's objects are gone.
        PathOf.Initialize();
        // Handlers and the active presentation and scene are static, so without these resets a
        // test would see the presentation or scene, or call a handler, left by the one before it.
        MediaBoxFactory.OnMediaCreated = null;
        Static.ActivePresent = null;
        SceneListView.ActiveScene = null;
        FileWizard.IsLoggedIn = false;
        // A login response with nothing set means nobody is signed in; the narration test depends
        // on this when it expects imported files to stay in the upload queue, and the data-source
        // tests replace it in SignInBehindLicenceCheck.
        ApplicationContainer.LicenseLoginData = new LoginResponse();
        // The editor's own state: in the editor, no text editor handlers or elements left from another test.
        Static.IsEditor = true;
        // These UnityEvents are static and outlive the text editor scene that subscribed to them,
        // so a listener from an earlier test would otherwise run on save or exit.
        TextEditorFileSettings.OnSaved.RemoveAllListeners();
        TextEditorFileSettings.OnExit.RemoveAllListeners();
        // Element and window lists are static too; the rich-text test waits for Elements.Count ==
        // 1, which a stale entry would break.
        RuntimeEditorElement.Elements.Clear();
        RuntimeInspectEditor.InstantiatedWindows.Clear();
        GroupListView.ActiveGroup = null;
        // Cleared so data-source scenes gathered in an earlier test are not carried into this one.
        XCache.DataSourceScenes.Clear();
        // Scenes are registered with withLoginController false; the data-source tests supply their
        // session themselves through SignInBehindLicenceCheck.
        StartScenes.RegisterScenes(withLoginController: false);
        // Build index 0 is the start scene with Tools and FileWizard; two frames are run before
        // the test begins, and the tests read Tools.Instance and FileWizard.Instance only after
        // that.
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        // The second argument deletes recursively, taking the subfolders a test created, such as
        // the import folder and the empty folder, with it.
        Directory.Delete(dataFolder, true);
        // What the other test classes find in a fresh process: nobody signed in, not in the editor, no data sources.
        ApplicationContainer.LicenseLoginData = new LoginResponse();
        // Left true, IsEditor would carry the editor state into the next test class; the
        // data-source presentation id and cached presentation set by
        // SaveDataSourcePresentationToServer are cleared likewise.
        Static.IsEditor = false;
        XCache.DataSourcePresentId = 0;
        XCache.DataSourcePresent = null;
    }

    /// <summary>
    /// Compare import turns two chosen pictures into one ComparePicture box with two previews;
    /// folder import then adds the folder's jpg, jpeg and mp4 files as separate single-file boxes,
    /// and a direct batch call with one missing file still adds the file that exists.
    /// </summary>
    [Fact]
    public void PhotoPairBecomesOneBoxOfTwoPictures_FolderImportAddsItsJpegsAndVideos()
    {
        // Filled inside the build callback, which runs while LoadEditorScene loads the editor
        // scene; both are set by the time LoadEditorScene returns.
        EditorGaleriModulu gallery = null;
        Button folderButton = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            // The gallery has no field for a folder button, so the test makes one wired to
            // OpenFolderSelection as the folder import's entry point.
            folderButton = ButtonTo("LoadFolder", gallery.transform, gallery.OpenFolderSelection);
        });

        // Both paths are queued before the click, as the answer to the one file dialog the compare
        // button opens; a count other than two is refused, as the import checks test shows.
        Player.QueueDialogAnswer(WritePicture("once.jpg"), WritePicture("sonra.jpg"));
        Player.Click(gallery.LoadComparableImagesButton.gameObject);
        // The import completes over several frames, so the test waits for the box to appear in the
        // scene data instead of asserting at once.
        Assert.True(Player.RunUntil(() => scene.Medias.Count == 1));
        MediaBoxData pair = scene.Medias[0];
        Assert.Equal(MediaType.ComparePicture, pair.MediaType);
        // Media names are the file names without extension, in the order the dialog returned them:
        // once.jpg and sonra.jpg become once and sonra.
        Assert.Equal(new[] { "once", "sonra" }, pair.MediaDatas.Select(xFile => xFile.Name));
        // The one box view holds one preview box per picture of the pair.
        Assert.Equal(2, Boxes(gallery)[0].GetComponentsInChildren<EditorMediaPreviewBox>().Length);

        // The folder's jpg/jpeg and mp4 files are taken, pictures and videos as two batches, one box each; the png
        // and the text file are not.
        Tools.Instance.VideoPlayer = Tools.Instance.gameObject.AddComponent<VideoPlayer>();
        // The folder gets five files: a.jpg, b.jpeg, c.png, notlar.txt and tanitim.mp4; three of
        // them are expected to be imported.
        string folder = Directory.CreateDirectory(Path.Combine(dataFolder, "klasor")).FullName;
        WritePicture("klasor/a.jpg");
        WritePicture("klasor/b.jpeg");
        WritePicture("klasor/c.png");
        File.WriteAllText(Path.Combine(folder, "notlar.txt"), "not");
        // The video file holds only the headers Mp4 builds, describing a one-second 256 x 256
        // track.
        File.WriteAllBytes(Path.Combine(folder, "tanitim.mp4"), Mp4());
        Player.QueueDialogAnswer(folder);
        Player.Click(folderButton.gameObject);
        // Four boxes are the pair plus a, b and tanitim; the wait also covers the video preview
        // generator, whose work can still be running when the boxes exist.
        Assert.True(Player.RunUntil(() => scene.Medias.Count >= 4 && !Tools.Instance.VideoPreviewGeneratorBusy));
        // Ten more frames let the box views and the media count text catch up before they are
        // read.
        Player.RunFrames(10);

        // Skip(1) leaves out the pair; ordering by name makes the check independent of which of
        // the two batches, pictures or video, finished first.
        Assert.Equal(new[] { ("a", MediaType.Picture), ("b", MediaType.Picture), ("tanitim", MediaType.Video) },
            scene.Medias.Skip(1).Select(box => (box.MediaDatas.Single().Name, box.MediaType)).OrderBy(box => box.Name));
        Assert.Equal(4, Boxes(gallery).Length);
        // MediaCount is formatted with the box count, here 4: the pair and three single-file
        // boxes.
        Assert.Equal(string.Format(STR.MediaCount, 4), gallery.MediaToggleText.text);

        // A picture that is gone by the time it is read is warned about; the rest of its batch is still added.
        MediaBoxFactory.CreateMediasFromPaths(new[] { WritePicture("iskele.jpg"), Path.Combine(dataFolder, "silinen.jpg") }, MediaType.Picture);
        // The fifth box is the only one this batch adds, iskele, since the missing picture gives
        // no box.
        Assert.True(Player.RunUntil(() => scene.Medias.Count == 5), "the batch with a missing picture was not added");
        Assert.Equal("iskele", scene.Medias[4].MediaDatas.Single().Name);
    }

    // The headers of an MP4 file (no media data): a one-second movie whose one video track is 256 x 256.
    private static byte[] Mp4()
    {
        // A box is a four-byte big-endian size that counts its own eight header bytes, then the
        // four-letter type and the body; only the two low size bytes are filled, so a body must
        // stay under 65528 bytes. For mvhd: 100 + 8 = 108 gives the header 0, 0, 0, 108.
        static byte[] Box(string type, byte[] body) =>
            new byte[] { 0, 0, (byte)((8 + body.Length) >> 8), (byte)(8 + body.Length) }.Concat(System.Text.Encoding.ASCII.GetBytes(type)).Concat(body).ToArray();
        var mvhd = new byte[100];
        // In a version 0 mvhd body, bytes 12 to 15 are the time scale and 16 to 19 the duration,
        // both big-endian, so setting the last byte of each makes both 1; everything else, version
        // and flags included, stays zero.
        mvhd[15] = mvhd[19] = 1; // time scale 1, duration 1
        var tkhd = new byte[84];
        // Width is tkhd body bytes 76 to 79 and height 80 to 83; a 1 in the top byte makes each
        // value 0x01000000, which in 16.16 fixed point is 0x0100 = 256.
        tkhd[76] = tkhd[80] = 1; // width and height 256 in 16.16 fixed point
        // Sizes nest: mvhd box 108 bytes, tkhd box 92, trak 100, and moov 8 + 108 + 100 = 216
        // bytes in all.
        return Box("moov", Box("mvhd", mvhd).Concat(Box("trak", Box("tkhd", tkhd))).ToArray());
    }

    /// <summary>
    /// Each refused import shows a warning naming its limit and adds nothing: one or three pictures
    /// for a pair, 51 single pictures, a file over the per-file size limit, a batch over the total
    /// limit whose prompt is cancelled, and a folder with no usable files; the scene is checked
    /// empty at the end.
    /// </summary>
    [Fact]
    public void ImportChecks_PairCountFileCountFileSizeTotalSizeAndEmptyFolder()
    {
        EditorGaleriModulu gallery = null;
        Button folderButton = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            folderButton = ButtonTo("LoadFolder", gallery.transform, gallery.OpenFolderSelection);
        });
        // One real picture is enough for the count checks, since the same path can be queued
        // several times and each copy counts.
        string picture = WritePicture("kent.jpg");

        Player.QueueDialogAnswer(picture);
        Player.Click(gallery.LoadComparableImagesButton.gameObject);
        // AssertWarned also closes the warning, so the next check finds only its own window.
        AssertWarned(string.Format(STR.YouMustSelectXCountOfMedia, 2));

        // Three pictures for a pair are over the compare limit of 2.
        Player.QueueDialogAnswer(picture, picture, picture);
        Player.Click(gallery.LoadComparableImagesButton.gameObject);
        AssertWarned(string.Format(STR.ComparePictureLimit, 2));

        // 51 paths for the single picture button, one over the limit of 50 the warning names.
        Player.QueueDialogAnswer(Enumerable.Repeat(picture, 51).ToArray());
        Player.Click(gallery.LoadImagesButton.gameObject);
        AssertWarned(string.Format(STR.SinglePictureLimit, 50));

        // Sizes in megabytes: one file over the per-file limit blocks the batch; files within it whose total is over
        // the total limit (100 MB) ask first, and a cancelled prompt imports nothing.
        Tools.GetInitConfig().MaxSizePerFileInitial = 60;
        string big = SparseFile("buyuk.jpg", 61);
        string large = SparseFile("genis.jpg", 55);
        // One small picture with the 61 MB file: the single oversized file refuses the whole
        // batch, and the warning shows the 60 MB limit in readable form.
        Player.QueueDialogAnswer(picture, big);
        Player.Click(gallery.LoadImagesButton.gameObject);
        AssertWarned(string.Format(STR.Required_MaximumFileSizeX, STR.GetReadableMb(60)));

        // The same 55 MB file twice totals 110 MB: each is within 60, but together they are over
        // the 100 MB total, so a confirmation prompt shows the total instead of a warning.
        Player.QueueDialogAnswer(large, large);
        Player.Click(gallery.LoadImagesButton.gameObject);
        OnayPenceresi prompt = Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(string.Format(STR.ofUploadSizeMayTakeALongTimeContinueAnyway, STR.GetReadableMb(110)), prompt.onayMetni.text);
        // Cancel on the prompt; the final Assert.Empty checks that these two files were not
        // imported.
        Player.Click(prompt.iptalButonu.gameObject);

        // An empty subfolder, so nothing in it matches the accepted formats.
        Player.QueueDialogAnswer(Directory.CreateDirectory(Path.Combine(dataFolder, "bos")).FullName);
        Player.Click(folderButton.gameObject);
        AssertWarned(STR.CannotFindAnyCompatibleMediaFileInTargetedFolder);

        // Frames run first, so any import still under way would have shown up in the scene or the
        // gallery before the emptiness checks.
        Player.RunFrames(10);
        Assert.Empty(scene.Medias);
        Assert.Empty(Boxes(gallery));
    }

    /// <summary>
    /// The quick text button opens a small dialog whose confirmed text and background become a JSON
    /// slide in a .txt file; the web page button opens a URL prompt whose address becomes a WebPage
    /// box; the link's preview opens the page and its description button rewrites the address.
    /// </summary>
    [Fact]
    public void QuickTextSlideAndWebPageLinkAreAddedAsTextFileBoxes_LinkOpensAndItsAddressIsEdited()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() => gallery = BuildGallery());
        // Tools holds the prefabs these two dialogs are made from, so both are set before their
        // buttons are clicked.
        Tools.Instance.basicTextEditorInput = BasicTextEditorPrefab();
        Tools.Instance.aciklamaGirisPenceresiTaslak = LongTextPromptPrefab();

        // The quick text dialog: the text typed, the background picked red on its colour picker, then confirmed.
        Player.Click(gallery.LoadFastTexButton.gameObject);
        BasicTextEditor editor = Object.FindObjectOfType<BasicTextEditor>();
        Player.RunFrame();
        // After one frame with an empty field the confirm button is expected hidden; typing text
        // is what should bring it back.
        Assert.False(editor.ConfirmButton.gameObject.activeSelf);
        Player.TypeInto(editor.transform.Find("TextField").gameObject, "Hoş geldiniz");
        // Set on the background picker's slider, not the text picker's; with the other sliders as
        // they start, this is what gives the Color.red the saved slide is checked for.
        editor.transform.Find("BackgroundPicker/Saturation").GetComponent<Slider>().value = 1f;
        Player.Click(editor.ConfirmButton.gameObject);
        Player.RunFrame();

        // Unity's == on a destroyed object is true against null, so this checks the dialog was
        // destroyed; Assert.Null would look at the C# reference, which is still set.
        Assert.True(editor == null);
        MediaBoxData text = Assert.Single(scene.Medias);
        Assert.Equal(MediaType.Text, text.MediaType);
        XFile textFile = Assert.Single(text.MediaDatas);
        Assert.Equal(FileFormat.txt, textFile.Format);
        // The slide's file at ReadDataPath is an ElementList in JSON, read back with JsonUtility.
        var slide = JsonUtility.FromJson<ElementList>(File.ReadAllText(textFile.ReadDataPath));
        Assert.Equal(Color.red, slide.BackgroundColor);
        ElementData element = Assert.Single(slide.List);
        // One text element holding the typed text in black with font index 6, the values a quick
        // text slide is expected to save.
        Assert.Equal((ElementType.Text, "Hoş geldiniz", Color.black, 6), (element.ElementType, element.Text, element.Color, element.FontAssetIndex));

        // The web page: the address typed into the URL prompt, submitted with Enter.
        Player.Click(gallery.LoadWebPageButton.gameObject);
        AciklamaGirisPenceresi prompt = Object.FindObjectOfType<AciklamaGirisPenceresi>();
        // The prompt's title is this literal rather than a string from STR.
        Assert.Equal("URL Girin", prompt.baslikText.text);
        Player.TypeInto(prompt.metinText.gameObject, "https://harita.example/kent");
        Player.RunFrame();

        // Typing into the field is expected to submit and close the prompt within one frame, with
        // no click on Submit.
        Assert.True(prompt == null);
        // Order follows the order of adding: the text slide first, the link second.
        Assert.Equal(new[] { MediaType.Text, MediaType.WebPage }, scene.Medias.Select(m => m.MediaType));
        XFile link = scene.Medias[1].MediaDatas.Single();
        // The link's file is plain text holding just the address, not JSON.
        Assert.Equal("https://harita.example/kent", File.ReadAllText(link.ReadDataPath));
        Assert.Equal(2, Boxes(gallery).Length);
        Assert.Equal(string.Format(STR.MediaCount, 2), gallery.MediaToggleText.text);

        // The link's preview opens the page in the web view; its description button edits the address.
        EditorMediaPreviewBox linkPreview = Boxes(gallery)[1].GetComponentInChildren<EditorMediaPreviewBox>();
        Player.Click(linkPreview.PreviewButton.gameObject);
        Assert.True(Player.RunUntil(() => gallery.WebPage.webElement.activeSelf));
        // Both the view's title and the web view's Url are the address as typed.
        Assert.Equal(("https://harita.example/kent", "https://harita.example/kent"), (gallery.WebPage.Title.text, gallery.WebPage.sampleWebView.Url));
        Player.Click(linkPreview.aciklamaButonu.gameObject);
        // The description prompt opens over frames, so the test waits for it before reading its
        // field.
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<AciklamaGirisPenceresi>() != null));
        prompt = Object.FindObjectOfType<AciklamaGirisPenceresi>();
        // The prompt opens with the stored address already in its field.
        Assert.Equal("https://harita.example/kent", prompt.metinText.text);
        Player.TypeInto(prompt.metinText.gameObject, "https://harita.example/kent/tarihi-yarimada");
        // The file is rewritten when the field is submitted, with no separate save.
        Assert.Equal("https://harita.example/kent/tarihi-yarimada", File.ReadAllText(link.ReadDataPath));
        // Descriptions are shown cut to 30 characters plus an ellipsis: the new 43-character
        // address shows its first 30 followed by three dots.
        Assert.Equal("https://harita.example/kent/tarihi-yarimada".Substring(0, 30) + "...", linkPreview.Description.text);
    }

    /// <summary>
    /// The text button opens the additive TextEditor scene; one element added, the backdrop set and
    /// the slide saved and closed yield a Text box whose file holds the elements and whose XFile
    /// keeps the backdrop; reopening from the preview restores both, and saving again updates the
    /// same box and file.
    /// </summary>
    [Fact]
    public void RichTextSlideIsMadeInTextEditorSceneAndEditedInPlace()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            // The inspector and its element prefabs are added to the editor scene alongside the
            // gallery.
            InspectorInScene();
        });
        // RuntimeAssets gets one font in its private Fonts list before the text editor opens;
        // SetSerialized reaches it because the field is private.
        SetSerialized(RuntimeAssets.Instance, "Fonts", new List<TMP_FontAsset> { ScriptableObject.CreateInstance<TMP_FontAsset>() });
        // The TextEditor scene is only registered here; clicking the text button is what loads it.
        RegisterTextEditorScene();

        // A new slide: one text element added, the backdrop slider moved to 200, saved and closed.
        Player.Click(gallery.LoadTexButton.gameObject);
        // The scene loads over frames; RuntimeTextEditor.Instance is awaited instead of read at
        // once.
        Assert.True(Player.RunUntil(() => RuntimeTextEditor.Instance != null));
        // A new slide starts with the backdrop slider at 153 of the 255 maximum the scene sets.
        Assert.Equal(153f, TextEditorChild<Slider>("BackgroundSlider").value);
        Player.Click(TextEditorChild<Button>("AddText").gameObject);
        TextEditorChild<Slider>("BackgroundSlider").value = 200f;
        // Save writes the slide and Exit closes the editor scene; one frame later its instance is
        // gone.
        Player.Click(TextEditorChild<Button>("Save").gameObject);
        Player.Click(TextEditorChild<Button>("Exit").gameObject);
        Player.RunFrame();
        Assert.True(RuntimeTextEditor.Instance == null);

        MediaBoxData box = Assert.Single(scene.Medias);
        Assert.Equal(MediaType.Text, box.MediaType);
        XFile file = box.MediaDatas.Single();
        // The backdrop is kept on the XFile as BackgroundValue: 200, from the slider.
        Assert.Equal(200, file.BackgroundValue);
        // A new element's text is the default word of the current language, so the expectation
        // follows STR.IsTurkish.
        Assert.Equal(new[] { STR.IsTurkish ? "Metin" : "Text" }, JsonUtility.FromJson<ElementList>(File.ReadAllText(file.ReadDataPath)).List.Select(e => e.Text));

        // Opened again from its preview, the slide comes back with its element and slider; a second element is
        // saved into the same file.
        Player.Click(Boxes(gallery)[0].GetComponentInChildren<EditorMediaPreviewBox>().PreviewButton.gameObject);
        // Waits for both the editor and its single restored element, since the element list can
        // fill after the instance exists.
        Assert.True(Player.RunUntil(() => RuntimeTextEditor.Instance != null && RuntimeEditorElement.Elements.Count == 1));
        Assert.Equal(200f, TextEditorChild<Slider>("BackgroundSlider").value);
        Player.Click(TextEditorChild<Button>("AddText").gameObject);
        Player.Click(TextEditorChild<Button>("Save").gameObject);
        Player.Click(TextEditorChild<Button>("Exit").gameObject);
        Player.RunFrame();

        // Assert.Same: editing updates the existing box rather than adding or replacing one.
        Assert.Same(box, Assert.Single(scene.Medias));
        // The same file now holds both elements.
        Assert.Equal(2, JsonUtility.FromJson<ElementList>(File.ReadAllText(file.ReadDataPath)).List.Count);
        Assert.Single(Boxes(gallery));
    }

    /// <summary>
    /// The chart button opens the chart editor overlay with a chart made from ChartLogicPrefab; two
    /// pieces named and valued, switched to pie, recoloured and saved become a Chart box whose JSON
    /// the test reads back; reopening restores the pieces, and an edited value and a deleted piece
    /// are saved into the same file.
    /// </summary>
    [Fact]
    public void ChartIsBuiltAsPieSavedAsBoxAndEditedFromItsPreview()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            // ChartEditorInScene fills the MediaChartEditor that BuildGallery already created with
            // its buttons, slider and chart prefab.
            ChartEditorInScene(gallery.ChartEditor);
            // The editor scene gets a FileToolbar here; the last check expects the presentation's
            // cache file to exist after saving.
            new GameObject("FileToolbar").AddComponent<FileToolbar>();
        });
        MediaChartEditor chartEditor = gallery.ChartEditor;

        // A new chart: two pieces named and valued, turned into a pie, the first piece recoloured from the
        // palette, the backdrop slider set to 100, then saved and closed.
        Player.Click(gallery.LoadChartButton.gameObject);
        // Two frames for the chart to be made inside the editor's container.
        Player.RunFrames(2);
        ChartLogic chart = chartEditor.ChartContainer.GetComponentInChildren<ChartLogic>();
        Player.Click(chart.transform.Find("NewPiece").gameObject);
        Player.Click(chart.transform.Find("NewPiece").gameObject);
        // Pieces are found under the Graph object; the templates sit under Templates and are
        // inactive, so they are not counted.
        PieceLogic[] pieces = Pieces(chart);
        Player.TypeInto(pieces[0].transform.Find("Name").gameObject, "Ankara");
        Player.TypeInto(pieces[0].transform.Find("Value").gameObject, "5");
        Player.TypeInto(pieces[1].transform.Find("Name").gameObject, "İzmir");
        Player.TypeInto(pieces[1].transform.Find("Value").gameObject, "3");
        Player.Click(chart.transform.Find("ChartTypes/Pie").gameObject);
        Player.RunFrame();
        // The pieces are looked up again after the type change and its frame, rather than reusing
        // the earlier array.
        pieces = Pieces(chart);
        Player.Click(pieces[0].transform.Find("Color").gameObject);
        Transform palette = chart.transform.Find("Colors");
        Assert.True(palette.gameObject.activeSelf);
        // The palette's third entry; the saved colour is expected to be GetChartColors()[2], so
        // the palette's children follow that list's order.
        Player.Click(palette.GetChild(2).gameObject);
        Assert.False(palette.gameObject.activeSelf);
        // Setting Slider.value raises onValueChanged, so the editor's backgroundValueChanged
        // listener wired in ChartEditorInScene runs.
        chartEditor.backgroundSlider.value = 100f;
        // After these changes the save button is interactable; on the reopened chart below it
        // starts not interactable.
        Assert.True(chartEditor.SaveButton.interactable);
        Player.Click(chartEditor.SaveButton.gameObject);
        Player.RunFrame();

        // Saving destroys the chart object and hides the container.
        Assert.True(chart == null);
        Assert.False(chartEditor.ChartContainer.gameObject.activeSelf);
        MediaBoxData box = Assert.Single(scene.Medias);
        Assert.Equal(MediaType.Chart, box.MediaType);
        XFile file = box.MediaDatas.Single();
        Assert.Equal(100, file.BackgroundValue);
        // ChartHelper reads the saved JSON back into a ChartModel for the checks.
        ChartModel saved = ChartHelper.CreateChartModelFromJson(File.ReadAllText(file.ReadDataPath));
        Assert.Equal(ChartTypes.Pie, saved.ChartType);
        // Names with their typed values, 5 and 3, in the order the pieces were added.
        Assert.Equal(new[] { ("Ankara", 5d), ("İzmir", 3d) }, saved.ChartPieces.Select(piece => (piece.Name, piece.Value)));
        Assert.Equal(ChartHelper.GetChartColors()[2], saved.ChartPieces[0].Color);

        // Opened from its preview, the chart comes back; a piece deleted and saved rewrites the same file.
        Player.Click(Boxes(gallery)[0].GetComponentInChildren<EditorMediaPreviewBox>().PreviewButton.gameObject);
        // The chart is looked up right after the click; its pieces arrive over later frames, hence
        // the wait.
        chart = chartEditor.ChartContainer.GetComponentInChildren<ChartLogic>();
        Assert.True(Player.RunUntil(() => Pieces(chart).Length == 2));
        pieces = Pieces(chart);
        Assert.Equal(new[] { "Ankara", "İzmir" }, pieces.Select(piece => piece.Name));
        Assert.False(chartEditor.SaveButton.interactable);
        Assert.True(chartEditor.RaycastHitTarget.activeSelf); // the stored backdrop is shown behind it
        // 2,5 is read as 2.5, which the check after saving confirms.
        Player.TypeInto(pieces[0].transform.Find("Value").gameObject, "2,5"); // the comma is the decimal point
        // Called directly on the chart, since the piece template built here has a delete button
        // with nothing wired.
        chart.DeleteChartPiece(pieces[1]); // the piece's delete button, wired in its prefab with the piece as argument
        Player.Click(chartEditor.SaveButton.gameObject);
        Player.RunFrame();

        // Still the same single box; only the file's contents change: one piece, Ankara, with
        // value 2.5.
        Assert.Same(box, Assert.Single(scene.Medias));
        Assert.Equal(new[] { "Ankara" }, ChartHelper.CreateChartModelFromJson(File.ReadAllText(file.ReadDataPath)).ChartPieces.Select(piece => piece.Name));
        Assert.Equal(2.5, ChartHelper.CreateChartModelFromJson(File.ReadAllText(file.ReadDataPath)).ChartPieces[0].Value);
        // CachePath is the active presentation's cache file, expected to exist once the chart is
        // saved.
        Assert.True(File.Exists(Static.ActivePresent.CachePath));
    }

    /// <summary>
    /// Three pictures imported one at a time; the first gets a long caption and is moved to the end
    /// with the move placeholder, the animation menu is opened twice and applies to the last box it
    /// was opened for, and the moved box is copied and pasted as a fourth box with its own file.
    /// </summary>
    [Fact]
    public void MediaBoxesAreCaptionedReorderedAnimatedAndPastedAsCopies()
    {
        EditorGaleriModulu gallery = null;
        Button paste = null;
        ToggleContextMenuController animationMenu = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            // The paste button, an ObjectPool and the animation menu are added to the editor scene
            // for the paste, move and animation steps.
            paste = ButtonTo("Paste", gallery.transform, gallery.OnPaste);
            new GameObject("ObjectPool").AddComponent<ObjectPool>();
            animationMenu = AnimationMenuInScene();
        });
        // The description prompt is made from this prefab, so it is set on Tools before the
        // description button is clicked.
        Tools.Instance.aciklamaGirisPenceresiTaslak = LongTextPromptPrefab();
        MediaBoxView[] boxes = ImportPictures(gallery, scene, "a", "b", "c");
        // The first picture's XFile, kept so its caption, cache id and files can be checked after
        // the boxes move.
        XFile a = scene.Medias[0].MediaDatas[0];

        // A caption longer than the prompt's 140 characters is cut there; the box shows its first 30.
        string caption = string.Concat(Enumerable.Repeat("Kız Kulesi gün batımı, ", 7));
        Player.Click(boxes[0].transform.Find("EditorMediaPreviewBox(Clone)/Description").gameObject);
        Player.TypeInto(Object.FindObjectOfType<AciklamaGirisPenceresi>().metinText.gameObject, caption);
        // The XFile keeps the first 140 characters of the 161 typed.
        Assert.Equal(caption.Substring(0, 140), a.Description);
        Assert.Equal(caption.Substring(0, 30) + "...", boxes[0].GetComponentInChildren<EditorMediaPreviewBox>().Description.text);
        // ReadXFilePath is the XFile's own saved file, which holds the cut caption after the edit.
        Assert.Contains(caption.Substring(0, 140), File.ReadAllText(a.ReadXFilePath));

        // The first box is moved: its placeholder follows the pointer to the far right and is dropped there.
        Player.Click(boxes[0].transform.Find("Move").gameObject);
        NesneTasiyici placeholder = gallery.icerikTutucu.GetComponentInChildren<NesneTasiyici>();
        // The placeholder takes the moved box's place at sibling index 0.
        Assert.Equal(0, placeholder.transform.GetSiblingIndex());
        // x = 5000 lies right of every box in the content, so the placeholder should travel to the
        // last slot.
        Player.SetMousePosition(new Vector3(5000, 0));
        Player.RunFrames(4);
        // Four frames let it follow the pointer; index 2 is the last of three slots.
        Assert.Equal(2, placeholder.transform.GetSiblingIndex());
        // Clicking the placeholder drops the box at its current index.
        Player.Click(placeholder.gameObject);
        Player.RunFrame();
        // Scene data and views both become b, c, a; Boxes reads views in hierarchy order, so the
        // second check is about sibling order.
        Assert.Equal(new[] { "b", "c", "a" }, scene.Medias.Select(box => box.MediaDatas[0].Name));
        Assert.Equal(new[] { "b", "c", "a" }, Boxes(gallery).Select(box => box.MediaBoxData.MediaDatas[0].Name));

        // The animation menu, opened for box "c" and then for box "b": the third row chosen goes to "b" alone.
        Player.Click(Boxes(gallery)[1].transform.Find("Animation").gameObject);
        Player.Click(Boxes(gallery)[0].transform.Find("Animation").gameObject);
        Assert.True(animationMenu.gameObject.activeSelf);
        // The third row's trigger; the check below expects TopToBottom on b and Default still on
        // c.
        Player.Click(animationMenu.transform.GetChild(2).Find("Trigger").gameObject);
        Assert.False(animationMenu.gameObject.activeSelf);
        Assert.Equal((MediaAnimationType.TopToBottom, MediaAnimationType.Default),
            (scene.Medias[0].Properties.AnimationType, scene.Medias[1].Properties.AnimationType));

        // Box "a" copied and pasted: a new box whose picture is a new file with the same bytes and caption.
        Player.Click(Boxes(gallery)[2].transform.Find("Copy").gameObject);
        Assert.True(Player.RunUntil(() => !XProgress.Instance.Root.activeSelf));
        Player.Click(paste.gameObject);
        // Paste adds the box to the scene data at once; its file arrives later.
        Assert.Equal(4, scene.Medias.Count);
        XFile copy = scene.Medias[3].MediaDatas.Single();
        // The copy's cache id and data file are set up over frames.
        Assert.True(Player.RunUntil(() => copy.CacheId != 0 && File.Exists(copy.ReadDataPath)));
        // A different cache id and a separate file with byte-for-byte the same picture.
        Assert.NotEqual(a.CacheId, copy.CacheId);
        Assert.Equal(File.ReadAllBytes(a.ReadDataPath), File.ReadAllBytes(copy.ReadDataPath));
        Assert.Equal(("a", a.Description), (copy.Name, copy.Description));
        Assert.Equal(4, Boxes(gallery).Length);
    }

    /// <summary>
    /// Narration recorded through the recorder prefab becomes a wav on the first box; with nobody
    /// signed in the imported files wait in the upload queue, where suspend and resume take out and
    /// put back the box's file; a single delete and then delete all remove boxes, views and queued
    /// files.
    /// </summary>
    [Fact]
    public void MediaBoxNarrationUploadSuspendResumeDeleteAndDeleteAll()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() => gallery = BuildGallery());
        // Tools holds the recorder prefab the audio button instantiates.
        Tools.Instance.AudioRecorderPrefab = AudioRecorderPrefab();
        MediaBoxView[] boxes = ImportPictures(gallery, scene, "a", "b", "c");
        XFile a = scene.Medias[0].MediaDatas[0];

        // Narration: the box's audio button opens the recorder; two seconds recorded and saved become its audio.
        Player.Click(boxes[0].transform.Find("Audio").gameObject);
        AudioRecord recorder = Object.FindObjectOfType<AudioRecord>();
        // One frame for the recorder to set up before recording starts.
        Player.RunFrame();
        Player.Click(recorder.transform.Find("RecordButton").gameObject);
        // 61 frames run between record and stop.
        Player.RunFrames(61);
        Player.Click(recorder.transform.Find("StopButton").gameObject);
        Player.Click(recorder.transform.Find("SaveButton").gameObject);
        // The recording is saved as the box's AudioXFile in wav format, with its data already
        // available locally.
        XFile narration = scene.Medias[0].Properties.AudioXFile;
        Assert.Equal(FileFormat.wav, narration.Format);
        Assert.True(narration.IsLocalDataReady());

        // Nobody is signed in, so the imported files wait in the upload queue; suspending takes the box's file
        // out of the queue and its file, resuming puts it back.
        Assert.Contains(FileWizard.Instance.UploadList, queued => queued.CacheId == a.CacheId);
        // The upload list is also saved as a file; the check matches a CacheId entry in the form
        // that file writes it: key, colon, space, id and comma.
        Assert.Contains("\"CacheId\": " + a.CacheId + ",", File.ReadAllText(PathOf.UploadListFile));
        Player.Click(boxes[0].transform.Find("SuspendUpload").gameObject);
        Assert.DoesNotContain(FileWizard.Instance.UploadList, queued => queued.CacheId == a.CacheId);
        Assert.DoesNotContain("\"CacheId\": " + a.CacheId + ",", File.ReadAllText(PathOf.UploadListFile));
        Player.Click(boxes[0].transform.Find("ResumeUpload").gameObject);
        // Resume is clicked twice; Assert.Single below shows the second click does not queue the
        // file a second time.
        Player.Click(boxes[0].transform.Find("ResumeUpload").gameObject);
        Assert.Single(FileWizard.Instance.UploadList, queued => queued.CacheId == a.CacheId);

        // Deleted: the box's inspector call with its argument true (save the scene).
        boxes[0].OnDeleteClicked(true);
        Player.RunFrame();
        Assert.Equal(new[] { "b", "c" }, scene.Medias.Select(box => box.MediaDatas[0].Name));
        // Deleting the box also takes its file out of the upload queue.
        Assert.DoesNotContain(FileWizard.Instance.UploadList, queued => queued.CacheId == a.CacheId);
        Assert.Equal(2, Boxes(gallery).Length);
        Assert.Equal(string.Format(STR.MediaCount, 2), gallery.MediaToggleText.text);

        // Delete all, once confirmed.
        Player.Click(gallery.RemoveAllButton.gameObject);
        OnayPenceresi prompt = Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(STR.WarningAllGalleryContentInThisSceneWillBeDeleted, prompt.onayMetni.text);
        // Confirmed, so the delete goes through; cancelling is not checked here.
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrame();
        Assert.Empty(scene.Medias);
        Assert.Empty(Boxes(gallery));
        // No jpg remains queued: the pictures of b and c left the queue with their boxes; the wav
        // narration is not checked.
        Assert.DoesNotContain(FileWizard.Instance.UploadList, queued => queued.Format == FileFormat.jpg);
        // With no boxes the toggle text falls back to the plain Medias label instead of a count.
        Assert.Equal(STR.Medias, gallery.MediaToggleText.text);
    }

    /// <summary>
    /// In a MapMarkers data-source presentation, the connector dialog fetches the in-process
    /// service's feature list, a chosen feature fills one row per attribute, scene attributes are
    /// mapped to rows, and confirming saves the address, feature, format, mappings and filters on
    /// the scene.
    /// </summary>
    [Fact]
    public void LanvetiaFeatureIsLinkedToDataSourceSceneWithItsAttributesMapped()
    {
        using ServerApp server = SignInBehindLicenceCheck();
        // The using declaration disposes the in-process server at the end of the test; the scene
        // opened here is the one scene of a MapMarkers source group.
        SceneData scene = OpenDataSourceScene(DataSourceType.MapMarkers);
        Button connect = LanvetiaEditorScene();
        // One frame after loading before the connect button is used.
        Player.RunFrame();

        // The service's address typed, its feature list fetched, the parks and then the stations picked from it.
        Player.Click(connect.gameObject);
        LanvetiaServiceConnector connector = Object.FindObjectOfType<LanvetiaServiceConnector>();
        Assert.Equal("Göstergeler için LANVETIA Bağlantısı Kur", connector.Title.text);
        // The address is the in-process server's URL plus the feature service path, so the request
        // goes to that server.
        Player.TypeInto(connector.UrlInputField.gameObject, server.Url + FeatureService.Path);
        Player.Click(connector.transform.Find("GetFeatureList").gameObject);
        Assert.True(Player.RunUntil(() => connector.SelectFeaturePanel.activeSelf));
        // The dropdown starts with the select prompt, then the two features.
        Assert.Equal(new[] { STR.SelectFeature, "Metro istasyonları", "Parklar" }, connector.FeaturesDropdown.options.Select(option => option.text));
        // Picking the parks first and then the stations checks that changing the feature replaces
        // the rows: three rows for the stations' attributes.
        connector.FeaturesDropdown.value = 2;
        Assert.True(Player.RunUntil(() => connector.ConfirmButton.activeSelf));
        connector.FeaturesDropdown.value = 1;
        // Rows are created over frames after the feature's attributes arrive.
        Assert.True(Player.RunUntil(() => connector.ActiveAdaptors.Count == 3));
        LanvetiaAttributeAdaptorView[] rows = connector.ActiveAdaptors.ToArray();
        Assert.Equal(new[] { "Ad", "Ilce", "Yolcu" }, rows.Select(row => row.TextSimpleDataName.text));

        // A scene attribute belongs to one row: "Ilce" taking the scene name takes it from "Ad".
        MapAttribute(rows[0], MetropolisAttribute.SceneName);
        Assert.Equal(STR.MetropolisAttributeName(MetropolisAttribute.SceneName), rows[0].TextSelectionNames.text);
        MapAttribute(rows[1], MetropolisAttribute.SceneName);
        // Given to row 1, the scene name leaves row 0, which then shows + for no mapping.
        Assert.Equal("+", rows[0].TextSelectionNames.text);
        MapAttribute(rows[0], MetropolisAttribute.MarkerName);
        // ConfirmButton is a GameObject field, so it is clicked directly.
        Player.Click(connector.ConfirmButton);
        Player.RunFrame();

        // Confirming destroys the dialog, which Unity's == null reports.
        Assert.True(connector == null);
        LanvetiaServiceConnection setting = scene.ExtraData.LanvetiaSetting;
        // The setting stores the full address, the feature's name, the output format from the
        // first dropdown option and the source type of the group.
        Assert.Equal((server.Url + FeatureService.Path, "istasyonlar", "KML", DataSourceType.MapMarkers),
            (setting.Url, setting.FeatureType.Name, setting.OutputFormat, setting.Type));
        // Yolcu has no mapping and so no adaptor; the two mapped rows keep the order of the rows.
        Assert.Equal(new[] { ("Ad", MetropolisAttribute.MarkerName), ("Ilce", MetropolisAttribute.SceneName) },
            setting.AttributeAdaptors.Select(adaptor => (adaptor.LanvetiaAttributeName, adaptor.MetropolisAttribute)));
        // The attributes are also split into filters: Ad and Ilce as text, Yolcu as number.
        Assert.Equal(new[] { "Ad", "Ilce" }, setting.TextFilters.Select(filter => filter.Name));
        Assert.Equal(new[] { "Yolcu" }, setting.NumberFilters.Select(filter => filter.Name));
    }

    /// <summary>
    /// A saved setting reopened with one mapped attribute the feature lacks: the dialog fetches the
    /// feature again, keeps the Ad mapping and warns about Eski; an empty address and an address
    /// with no service are refused with warnings; a saved feature the service no longer lists is
    /// reported, and confirm stays hidden.
    /// </summary>
    [Fact]
    public void LanvetiaDialogRestoresSavedLinkReportsWhatIsGone_EmptyOrUnreachableAddressIsRefused()
    {
        using ServerApp server = SignInBehindLicenceCheck();
        SceneData scene = OpenDataSourceScene(DataSourceType.MapMarkers);
        Button connect = LanvetiaEditorScene();
        // The setting is written before the dialog opens; Eski is mapped but not among the
        // feature's attributes.
        scene.ExtraData.LanvetiaSetting = new LanvetiaServiceConnection
        {
            Url = server.Url + FeatureService.Path,
            OutputFormat = "KML",
            FeatureType = new LanvetiaFeatureType { Name = "istasyonlar" },
            AttributeAdaptors =
            {
                new LanvetiaAttributeAdaptor { LanvetiaAttributeName = "Ad", MetropolisAttribute = MetropolisAttribute.SceneName },
                new LanvetiaAttributeAdaptor { LanvetiaAttributeName = "Eski", MetropolisAttribute = MetropolisAttribute.SceneNote }
            }
        };

        // Reopened, the dialog fetches the saved feature again, keeps the mapping of "Ad" and names the mapped
        // attribute the feature no longer has.
        Player.Click(connect.gameObject);
        LanvetiaServiceConnector connector = Object.FindObjectOfType<LanvetiaServiceConnector>();
        // Opening the dialog starts the fetch, and the warning appears when it completes.
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        AssertWarned(string.Format(STR.Message_RemovedUnusedXAttributes, "Eski"));
        Assert.True(Player.RunUntil(() => connector.ConfirmButton.activeSelf));
        // The stations, index 1 after the select prompt, are selected again from the saved name.
        Assert.Equal(1, connector.FeaturesDropdown.value);
        Assert.Equal(STR.MetropolisAttributeName(MetropolisAttribute.SceneName), connector.ActiveAdaptors[0].TextSelectionNames.text);

        // An empty address is refused at once; an address with no service behind it after the request.
        connector.UrlInputField.text = ""; // the address deleted
        Player.Click(connector.transform.Find("GetFeatureList").gameObject);
        AssertWarned(STR.Requirement_UrlRequiredForServiceConnection);
        // The server has nothing at this path, so the fetch fails after the request is made.
        Player.TypeInto(connector.UrlInputField.gameObject, server.Url + "/servis-yok");
        Player.Click(connector.transform.Find("GetFeatureList").gameObject);
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        // The message starts with the format's text for an empty detail and is longer than it, so
        // some detail about the failure is filled in; the exact detail is not fixed.
        Assert.StartsWith(string.Format(STR.Error_CannotAccessFeatureList, ""), Object.FindObjectOfType<UyariPenceresi>().mesajKutusu.text);
        Assert.NotEqual(string.Format(STR.Error_CannotAccessFeatureList, ""), Object.FindObjectOfType<UyariPenceresi>().mesajKutusu.text);
        // Closed through AssertWarned with its own text, only for the close.
        AssertWarned(Object.FindObjectOfType<UyariPenceresi>().mesajKutusu.text);

        // A saved feature the service no longer lists is reported and cannot be confirmed.
        Player.Click(connector.transform.Find("Close").gameObject);
        // The dialog is closed, and the saved feature name changed to one the service does not
        // list, before reopening.
        scene.ExtraData.LanvetiaSetting.FeatureType.Name = "kaldirildi";
        Player.Click(connect.gameObject);
        connector = Object.FindObjectOfType<LanvetiaServiceConnector>();
        Assert.True(Player.RunUntil(() => Object.FindObjectOfType<UyariPenceresi>() != null));
        AssertWarned(STR.Message_SelectedFeatureIsNoMore);
        // Without a valid feature the confirm button stays hidden.
        Assert.False(connector.ConfirmButton.activeSelf);
    }

    /// <summary>
    /// A user presentation whose scene has a polygon is loaded into the editor; the stations source
    /// is added to the scene from the data sources window and filtered to at least 40000
    /// passengers, and updating all data sources adds the matching stations as new data-bound
    /// scenes in the same group.
    /// </summary>
    [Fact]
    public void DataSourceIsAttachedToSceneFilteredAndAllDataSourcesUpdateIntoScenes()
    {
        using ServerApp server = SignInBehindLicenceCheck();
        Button dataSources = null, update = null;
        // The editor scene is registered by hand because this test loads its own presentation with
        // Static.LoadEditor and adds an EditorCamera, which LoadEditorScene's base does not build.
        Player.RegisterScene(STR.SceneEditor, 2, () =>
        {
            BuildEditorSceneBase();
            InspectorInScene();
            EditorCamera camera = new GameObject("EditorCamera").AddComponent<EditorCamera>();
            // The camera component is present but disabled.
            camera.enabled = false;
            GostergeSecimModulu markers = Ui<GostergeSecimModulu>("GostergeSecimModulu", null);
            dataSources = ButtonTo("DataSources", markers.transform, markers.ShowDataSourceWindow);
            FileToolbar toolbar = Ui<FileToolbar>("FileToolbar", null);
            update = ButtonTo("UpdateDataSources", toolbar.transform, toolbar.UpdateDataSources);
        });

        // The user's presentation: a group whose one scene holds a polygon round Istanbul (in map units).
        var tour = new PresentData { Id = 8, Name = "Kent Turu", UserId = 7 };
        var group = new GroupData { Name = "Bölgeler", ParentGroup = tour.RootGroup };
        tour.RootGroup.Groups.Add(group);
        var istanbul = new SceneData { Id = 81, Name = "İstanbul", UserId = 7, ParentGroup = group };
        group.Scenes.Add(istanbul);
        var polygon = new MapMarkerData { Name = "Sınır", MarkerType = MarkerType.Polygon };
        // Corners at longitudes 28.9 to 29.1 and latitudes 40.9 to 41.1, converted with
        // GPSCalculator.Find_Meters into the meters the marker's coordinates hold.
        polygon.Coordinates = new[] { (28.9, 40.9), (29.1, 40.9), (29.1, 41.1), (28.9, 41.1) }
            .Select(corner => GPSCalculator.Find_Meters(new GPS_Coordinate { longitude = corner.Item1, latitude = corner.Item2 })).ToList();
        istanbul.MapData.MapMarkers.Add(polygon);
        // Loaded with the presentation built here; two frames let the editor scene come up.
        Static.LoadEditor(tour);
        Player.RunFrames(2);
        // The source presentation is saved to the server after the editor loads, and the active
        // group and scene are set after that.
        SaveDataSourcePresentationToServer(server);
        GroupListView.ActiveGroup = group;
        SceneListView.ActiveScene = istanbul;

        // The data sources window lists the stations source; a click adds it to the scene.
        Player.Click(dataSources.gameObject);
        // The list is fetched from the server, so the row is awaited.
        Assert.True(Player.RunUntil(() => ListRow("Metro") != null));
        Player.Click(ListRow("Metro").View.Button.gameObject);
        Player.RunFrame();
        DataSource source = Assert.Single(istanbul.ExtraData.DataSources);
        Assert.Equal(("Metro", DataSourceType.MapMarkers), (source.Name, source.Type));

        // Its filter: the number section opened, the lowest passenger count set to 40000, the window closed.
        Player.Click(ListRow("Metro").View.FilterButton.gameObject);
        Assert.True(Player.RunUntil(() => Window(STR.Filters) != null));
        // The second collapse section of the filters window holds the number filters.
        InspectCollapse numbers = Window(STR.Filters).GetComponentsInChildren<InspectCollapse>()[1];
        Player.Click(numbers.View.CollapseButton.gameObject);
        // Select opens a short text prompt for the minimum value.
        Player.Click(numbers.GetComponentInChildren<InspectInputSelect>().transform.Find("Select").gameObject);
        ShortTextPrompt prompt = Object.FindObjectOfType<ShortTextPrompt>();
        Player.TypeInto(prompt.metinText.gameObject, "40000");
        Player.Click(prompt.onayButonu.gameObject);
        Player.RunFrame();
        // The window is closed first; the filter is read from the source afterwards.
        Player.Click(Window(STR.Filters).transform.Find("Exit").gameObject);
        NumberFilter passengers = Assert.Single(source.ActiveNumberFilters);
        Assert.Equal(("Yolcu", true, 40000d), (passengers.Name, passengers.UseMin, passengers.MinValue));

        // Update all data sources: the stations inside the polygon that pass the filter become the group's scenes,
        // named by their "Ad"; the source scene stays, hidden, and the editor opens again.
        Player.Click(update.gameObject);
        // Three scenes: İstanbul and two stations; the update goes through the server and reloads,
        // so the count is awaited, then three more frames run.
        Assert.True(Player.RunUntil(() => group.Scenes.Count == 3));
        Player.RunFrames(3);
        Assert.Equal(new[] { "İstanbul", "Taksim", "Kadıköy" }, group.Scenes.Select(scene => scene.Name));
        // The added scenes are data-bound and have ids above zero.
        Assert.All(group.Scenes.Skip(1), scene => Assert.True(scene.ExtraData.IsDataBinded && scene.Id > 0));
        // The source scene is kept but listed among the group's disabled scenes.
        Assert.Contains(istanbul.Id, group.DisabledScenes);
        // The editor scene is active again after the update.
        Assert.Equal(STR.SceneEditor, SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// A scene already fed by the filtered stations source: adding the grouping source after it is
    /// refused with a popup, adding the parks marker source is accepted and appended, and clicking
    /// the filtered stations row asks before removing it.
    /// </summary>
    [Fact]
    public void DataSourceOrder_GroupingAfterMarkersIsRefused_MarkersAfterMarkersAreAdded_FilteredSourceIsRemovedOnConfirm()
    {
        using ServerApp server = SignInBehindLicenceCheck();
        Button dataSources = null;
        PopupManager popups = null;
        // A scene fed by the stations source, filtered to busy stations.
        var present = new PresentData { Id = 8, Name = "Kent Turu", UserId = 7 };
        var scene = new SceneData { Id = 81, Name = "İstanbul", UserId = 7, ParentGroup = present.RootGroup };
        present.RootGroup.Scenes.Add(scene);
        // SceneId 41 is the id of the stations scene that SaveDataSourcePresentationToServer
        // saves.
        var metro = new DataSource { Name = "Metro", Type = DataSourceType.MapMarkers, SceneId = 41 };
        metro.ActiveNumberFilters.Add(new NumberFilter { Name = "Yolcu", UseMin = true, MinValue = 40000 });
        scene.ExtraData.DataSources.Add(metro);
        Static.ActivePresent = present;
        SceneListView.ActiveScene = scene;
        // LoadEditorScene loads the editor with Static.ActivePresent, set just above.
        LoadEditorScene(() =>
        {
            InspectorInScene();
            popups = BuildPopupManager();
            GostergeSecimModulu markers = Ui<GostergeSecimModulu>("GostergeSecimModulu", null);
            dataSources = ButtonTo("DataSources", markers.transform, markers.ShowDataSourceWindow);
        });
        // The sources are saved after the editor is up and before the window is opened.
        SaveDataSourcePresentationToServer(server);

        Player.Click(dataSources.gameObject);
        Assert.True(Player.RunUntil(() => ListRow("İlçeler") != null));
        Player.Click(ListRow("İlçeler").View.Button.gameObject);
        Player.RunFrames(10); // the popup's text tween
        // The refusal leaves the scene's list as it was, which the check after the next add
        // confirms.
        Assert.Equal("Bir gösterge kaynağının ardına bir gruplama kaynağı eklenemez.", popups.GetComponentInChildren<PopupView>().TextTitle.text);
        // Parklar is a marker source with no setting of its own.
        Player.Click(ListRow("Parklar").View.Button.gameObject);
        Player.RunFrames(10);
        Assert.Equal("Eklediğiniz gösterge kaynağı \"Metro\" kaynağına işlenecek", popups.GetComponentInChildren<PopupView>().TextTitle.text);
        // Appended after Metro; the grouping source was not added.
        Assert.Equal(new[] { "Metro", "Parklar" }, scene.ExtraData.DataSources.Select(source => source.Name));

        // Removing the filtered source asks first.
        Player.Click(ListRow("Metro").View.Button.gameObject);
        OnayPenceresi prompt = Object.FindObjectOfType<OnayPenceresi>();
        Assert.Equal(STR.AreYouSureYouWantToRemoveThisDataSourceQuestion, prompt.onayMetni.text);
        // Confirmed, so the source is removed and Parklar stays.
        Player.Click(prompt.onayButonu.gameObject);
        Assert.Equal(new[] { "Parklar" }, scene.ExtraData.DataSources.Select(source => source.Name));
    }

    // The editor scene: an EventSystem, the progress overlay and the builder's objects, as the scene file holds them.
    private static void LoadEditorScene(Action build)
    {
        // The editor scene is registered at build index 2 under the editor scene's name; the base
        // objects are built before the test's own, so they exist when the test's components are
        // added.
        Player.RegisterScene(STR.SceneEditor, 2, () =>
        {
            BuildEditorSceneBase();
            build();
        });
        // Loads the editor for Static.ActivePresent, so a presentation must be opened first; two
        // frames let the scene load and its objects start.
        Static.LoadEditor(Static.ActivePresent);
        Player.RunFrames(2);
    }

    private static void BuildEditorSceneBase()
    {
        // An EventSystem for the simulated UI clicks, and the progress overlay the copy step waits
        // on.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        BuildProgressOverlay();
    }

    // The gallery of the editor scene with its buttons, the media box and preview box prefabs (their buttons wired
    // as the prefabs wire them), the chart editor reference its Awake needs and the web page view.
    private static EditorGaleriModulu BuildGallery()
    {
        // Every child of the gallery is made under root; the gallery component is added before its
        // fields are filled.
        GameObject root = Ui("Gallery", null);
        EditorGaleriModulu gallery = root.AddComponent<EditorGaleriModulu>();
        gallery.icerikTutucu = Ui("Content", root.transform).GetComponent<RectTransform>();
        gallery.LoadImagesButton = Ui<Button>("LoadImages", root.transform);
        gallery.LoadComparableImagesButton = Ui<Button>("LoadComparableImages", root.transform);
        gallery.LoadVideoButton = Ui<Button>("LoadVideo", root.transform);
        gallery.LoadChartButton = Ui<Button>("LoadChart", root.transform);
        gallery.LoadTableButton = Ui<Button>("LoadTable", root.transform);
        gallery.LoadTexButton = Ui<Button>("LoadText", root.transform);
        gallery.LoadFastTexButton = Ui<Button>("LoadFastText", root.transform);
        // Only RemoveAll gets a listener from this builder; the load buttons are clicked in the
        // tests with none added here.
        gallery.RemoveAllButton = ButtonTo("RemoveAll", root.transform, gallery.hepsiniSil);
        gallery.LoadWebPageButton = Ui<Button>("LoadWebPage", root.transform);
        gallery.MediaToggleText = Ui<TextMeshProUGUI>("MediaToggleText", root.transform);
        gallery.InfoText = Ui<TextMeshProUGUI>("InfoText", root.transform);
        gallery.ChartEditor = Ui<MediaChartEditor>("ChartEditor", root.transform);
        gallery.WebPage = Ui<WebPageView>("WebPage", root.transform);
        gallery.WebPage.Title = Ui<Text>("Title", gallery.WebPage.transform);
        gallery.WebPage.webContainer = Ui("WebContainer", gallery.WebPage.transform);
        gallery.WebPage.webElement = Ui("WebElement", gallery.WebPage.webContainer.transform);
        // The web element starts inactive, so the link test can wait for it to become active when
        // the page opens.
        gallery.WebPage.webElement.SetActive(false);
        gallery.WebPage.sampleWebView = gallery.WebPage.gameObject.AddComponent<SampleWebView>();

        // The preview box prefab: its preview and description buttons are wired to the preview
        // box's own handlers.
        GameObject previewRoot = PrefabRoot("EditorMediaPreviewBox");
        EditorMediaPreviewBox preview = previewRoot.AddComponent<EditorMediaPreviewBox>();
        preview.RawImage = Ui<RawImage>("Preview", previewRoot.transform);
        preview.PreviewButton = ButtonTo("PreviewButton", previewRoot.transform, preview.OnPreviewClicked);
        preview.PreviewImageIcon = Ui<Image>("PreviewIcon", previewRoot.transform);
        preview.PreviewMessage = preview.PreviewImageIcon.gameObject.AddComponent<YardimMesaji>();
        preview.aciklamaButonu = ButtonTo("Description", previewRoot.transform, preview.OnEditDescriptionClicked);
        preview.Description = Ui<TextMeshProUGUI>("DescriptionText", previewRoot.transform);
        GameObject boxRoot = PrefabRoot("MediaBoxView");
        MediaBoxView box = boxRoot.AddComponent<MediaBoxView>();
        box.content = boxRoot.transform;
        // The box prefab makes its preview boxes from this registered prefab, one per file, as the
        // compare test's count of two shows.
        box.previewBoxPrefab = RegisterPrefab(preview);
        ButtonTo("Move", boxRoot.transform, box.OnMoveClicked);
        ButtonTo("Audio", boxRoot.transform, box.OnClicked_EditAudio);
        ButtonTo("Copy", boxRoot.transform, box.Copy);
        ButtonTo("Animation", boxRoot.transform, box.ShowToggleAnimationContextMenu);
        ButtonTo("SuspendUpload", boxRoot.transform, box.OnSuspendUploadClicked);
        ButtonTo("ResumeUpload", boxRoot.transform, box.OnResumeUploadClicked);
        // One overlay object for the box; the preview box gets an empty list.
        box.overlays = new List<GameObject> { Ui("Overlay", boxRoot.transform) };
        preview.overlays = new List<GameObject>();
        gallery.MediaBoxViewPrefab = RegisterPrefab(box);

        // The placeholder a moved box leaves: a click drops the box where it stands.
        GameObject placeholderRoot = PrefabRoot("NesneTasiyici");
        NesneTasiyici placeholder = placeholderRoot.AddComponent<NesneTasiyici>();
        placeholder.rectTransform = placeholderRoot.GetComponent<RectTransform>();
        // A 100 x 100 size for the placeholder among the content's boxes.
        placeholder.rectTransform.sizeDelta = new Vector2(100, 100);
        // Its Button calls tiklandi_buraya_birak, which the move test clicks to drop the box.
        Player.AddPersistentListener(placeholderRoot.AddComponent<Button>().onClick, placeholder.tiklandi_buraya_birak);
        gallery.nesne_tasiyici_taslak = RegisterPrefab(placeholder);

        // A 16 x 16 sprite from a new texture is set as the loading icon in RuntimeAssets.
        RuntimeAssets.Instance.LoadingIcon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), Vector2.zero);
        return gallery;
    }

    // The quick text dialog's prefab: the text field, the text and background colour pickers, and the confirm
    // button wired to its handler.
    private static BasicTextEditor BasicTextEditorPrefab()
    {
        // Private fields of the editor are filled by name through SetSerialized, so the names must
        // match the fields exactly.
        GameObject root = PrefabRoot("BasicTextEditor");
        BasicTextEditor editor = root.AddComponent<BasicTextEditor>();
        TMP_InputField field = Ui<TMP_InputField>("TextField", root.transform);
        TextMeshProUGUI fieldText = Ui<TextMeshProUGUI>("Text", field.transform);
        // The placeholder and the text object both sit under the field.
        field.placeholder = Ui<TextMeshProUGUI>("Placeholder", field.transform);
        SetSerialized(editor, "TextField", field);
        SetSerialized(editor, "TextFieldText", fieldText);
        SetSerialized(editor, "InputBackground", field.gameObject.AddComponent<Image>());
        SetSerialized(editor, "InspectBigColorPicker", ColorPicker("TextPicker", root.transform));
        SetSerialized(editor, "BackgroundColorPicker", ColorPicker("BackgroundPicker", root.transform));
        // Wired to OnConfirmed_EventHandler; the test clicks it after typing.
        editor.ConfirmButton = ButtonTo("Confirm", root.transform, editor.OnConfirmed_EventHandler);
        return RegisterPrefab(editor);
    }

    private static InspectBigColorPicker ColorPicker(string name, Transform parent)
    {
        // Four sliders named Hue, Saturation, Value and Alpha go into the fields HueSlider to
        // AlphaSlider; the quick text test finds BackgroundPicker/Saturation by this name.
        InspectBigColorPicker picker = Ui<InspectBigColorPicker>(name, parent);
        foreach (string slider in new[] { "Hue", "Saturation", "Value", "Alpha" })
        {
            SetSerialized(picker, slider + "Slider", Ui<Slider>(slider, picker.transform));
        }
        SetSerialized(picker, "Preview", Ui<Image>("Preview", picker.transform));
        return picker;
    }

    // The long text prompt's prefab (title, text field, submit and cancel buttons).
    private static AciklamaGirisPenceresi LongTextPromptPrefab()
    {
        // Submit and Cancel are created without listeners here; the tests submit by typing.
        GameObject root = PrefabRoot("LongTextPrompt");
        AciklamaGirisPenceresi prompt = root.AddComponent<AciklamaGirisPenceresi>();
        prompt.baslikText = Ui<TextMeshProUGUI>("Title", root.transform);
        prompt.metinText = Ui<TMP_InputField>("Input", root.transform);
        prompt.SubmitButton = Ui<Button>("Submit", root.transform);
        prompt.CancelButton = Ui<Button>("Cancel", root.transform);
        return RegisterPrefab(prompt);
    }

    // The editor scene's inspector with its window prefab (the properties window a selected element opens) and the
    // element prefabs it draws into windows.
    private static void InspectorInScene()
    {
        // The window prefab: a container for element rows, and private exit button and title
        // fields.
        GameObject windowRoot = PrefabRoot("InspectWindow");
        InspectWindow window = windowRoot.AddComponent<InspectWindow>();
        window.Container = Ui("Container", windowRoot.transform).transform;
        SetSerialized(window, "ExitButton", Ui<Button>("Exit", windowRoot.transform));
        SetSerialized(window, "Title", Ui<TextMeshProUGUI>("Title", windowRoot.transform));
        // The inspector itself is a scene object, not a prefab.
        RuntimeInspectEditor inspector = Ui<RuntimeInspectEditor>("RuntimeInspectEditor", null);
        inspector.WindowPrefab = RegisterPrefab(window);

        GameObject toggleRoot = PrefabRoot("InspectToggle");
        InspectToggle toggle = toggleRoot.AddComponent<InspectToggle>();
        SetSerialized(toggle, "Button", Ui<Button>("Button", toggleRoot.transform));
        SetSerialized(toggle, "Icon", Ui<Image>("Icon", toggleRoot.transform));
        SetSerialized(toggle, "Text", Ui<TextMeshProUGUI>("Text", toggleRoot.transform));
        SetSerialized(toggle, "Toggle", Ui<Toggle>("Toggle", toggleRoot.transform));
        // The element prefabs collected in this list are handed to the inspector at the end.
        var elements = new List<InspectElement> { RegisterPrefab(toggle) };
        // InspectHeader goes into an InspectLabel array, so it derives from InspectLabel and gets
        // the same Label field.
        foreach (InspectLabel label in new[] { PrefabRoot("InspectLabel").AddComponent<InspectLabel>(), PrefabRoot("InspectHeader").AddComponent<InspectHeader>() })
        {
            SetSerialized(label, "Label", Ui<TextMeshProUGUI>("Label", label.transform));
            elements.Add(RegisterPrefab(label));
        }
        InspectHorizontalLayout layout = PrefabRoot("InspectHorizontalLayout").AddComponent<InspectHorizontalLayout>();
        layout.BackgroundImage = layout.gameObject.AddComponent<Image>();
        InspectListView list = PrefabRoot("InspectListView").AddComponent<InspectListView>();
        // Both containers hold their children directly on their own transform.
        foreach (InspectContainer container in new InspectContainer[] { layout, list })
        {
            container.Container = container.transform;
            elements.Add(RegisterPrefab(container));
        }
        InspectIconButton iconButton = PrefabRoot("InspectIconButton").AddComponent<InspectIconButton>();
        SetSerialized(iconButton, "Button", iconButton.gameObject.AddComponent<Button>());
        SetSerialized(iconButton, "Text", Ui<TextMeshProUGUI>("Text", iconButton.transform));
        SetSerialized(iconButton, "Icon", Ui<Image>("Icon", iconButton.transform));
        elements.Add(RegisterPrefab(iconButton));
        // The data source row: its View holds the add or remove button and the filter button, both
        // found through ListRow in the data-source tests.
        InspectDataSourceListItemView row = PrefabRoot("InspectDataSourceListItemView").AddComponent<InspectDataSourceListItemView>();
        row.Container = row.transform;
        row.View = new DataSourceListItemView
        {
            Button = Ui<Button>("Button", row.transform),
            Title = Ui<TextMeshProUGUI>("Title", row.transform),
            Description = Ui<TextMeshProUGUI>("Description", row.transform),
            Icon = Ui<Image>("Icon", row.transform),
            FilterButton = Ui<Button>("Filter", row.transform),
            OutlineIcon = Ui<Image>("Outline", row.transform)
        };
        elements.Add(RegisterPrefab(row));
        InspectCollapse collapse = PrefabRoot("InspectCollapse").AddComponent<InspectCollapse>();
        collapse.Container = Ui("Content", collapse.transform).transform;
        // The collapse button toggles the section; the filter step clicks it to open the number
        // filters.
        collapse.View = new CollapseDataView
        {
            CollapseButton = ButtonTo("Collapse", collapse.transform, collapse.Toggle),
            DropDownIcon = Ui<Image>("DropDownIcon", collapse.transform),
            Title = Ui<TextMeshProUGUI>("Title", collapse.transform)
        };
        elements.Add(RegisterPrefab(collapse));
        InspectInputSelect inputSelect = PrefabRoot("InspectInputSelect").AddComponent<InspectInputSelect>();
        // Select opens the value prompt in the filter step.
        SetSerialized(inputSelect, "SelectButton", Ui<Button>("Select", inputSelect.transform));
        SetSerialized(inputSelect, "ClearButton", Ui<Button>("Clear", inputSelect.transform));
        SetSerialized(inputSelect, "Text", Ui<TextMeshProUGUI>("Text", inputSelect.transform));
        elements.Add(RegisterPrefab(inputSelect));
        // Set once all prefabs are in the list.
        SetSerialized(inspector, "InspectorElements", elements);
    }

    // The additive TextEditor scene: the editor's page, backdrop slider and preview, the text element's panel
    // prefab (the element two levels below the panel), and the add, save and exit buttons.
    private static void RegisterTextEditorScene()
    {
        // The panel prefab wraps a Frame with the element inside it, two levels below the panel.
        GameObject panel = PrefabRoot("TextPanel");
        GameObject elementObject = Ui("Element", Ui("Frame", panel.transform).transform);
        EditorElement element = elementObject.AddComponent<EditorElement>();
        element.Text = elementObject.AddComponent<TextMeshProUGUI>();
        element.SelectImage = Ui<Image>("Selection", elementObject.transform);
        // Registered as the resource at Prefabs/TextPanel, then made active.
        Player.RegisterResource("Prefabs/TextPanel", panel);
        panel.SetActive(true);

        // Registered at build index 5 and built only when the text button loads it.
        Player.RegisterScene("TextEditor", 5, () =>
        {
            GameObject root = Ui("TextEditor", null);
            RuntimeTextEditor editor = root.AddComponent<RuntimeTextEditor>();
            Slider slider = Ui<Slider>("BackgroundSlider", root.transform);
            // Maximum 255, so the 153 start and the 200 the test sets are in range.
            slider.maxValue = 255;
            SetSerialized(editor, "BackgroundSlider", slider);
            SetSerialized(editor, "BackgroundPreview", Ui<Image>("BackgroundPreview", root.transform));
            SetSerialized(editor, "Page", Ui("Page", root.transform).GetComponent<RectTransform>());
            // The page's element prefabs: the text panel alone.
            SetSerialized(editor, "ElementPrefabs", new List<RectTransform> { panel.GetComponent<RectTransform>() });
            // The file settings component on the same root handles Save and Exit.
            TextEditorFileSettings settings = root.AddComponent<TextEditorFileSettings>();
            ButtonTo("AddText", root.transform, editor.AddText);
            ButtonTo("Save", root.transform, settings.OnClicked_Save);
            ButtonTo("Exit", root.transform, settings.OnClicked_Exit);
        });
    }

    private static T TextEditorChild<T>(string name) where T : Component
    {
        // Finds a named child of the open text editor; with no editor open, Instance is null and
        // this throws NullReferenceException.
        return RuntimeTextEditor.Instance.transform.Find(name).GetComponent<T>();
    }

    // The chart editor overlay of the editor scene and its chart prefab: the graph area with the bar, line and pie
    // piece templates, axis lines and inputs, the chart type, new piece and palette areas.
    private static void ChartEditorInScene(MediaChartEditor editor)
    {
        Transform root = editor.transform;
        editor.ChartContainer = Ui("ChartContainer", root).transform;
        // Hidden until a chart is opened; the chart test checks it hidden again after saving.
        editor.ChartContainer.gameObject.SetActive(false);
        editor.RaycastHitTarget = Ui<Image>("RaycastHitTarget", root).gameObject;
        editor.ExitButton = ButtonTo("Exit", root, editor.ClickedCancel);
        editor.SaveButton = ButtonTo("Save", root, editor.ClickedSaveAndClose);
        // Range 0 to 255; the test sets 100.
        editor.backgroundSlider = Ui<Slider>("BackgroundSlider", root);
        editor.backgroundSlider.maxValue = 255;
        Player.AddPersistentListener(editor.backgroundSlider.onValueChanged, editor.backgroundValueChanged);
        editor.TextMeshProSliderValue = Ui<TextMeshProUGUI>("SliderValue", root);

        GameObject chartRoot = PrefabRoot("ChartLogic");
        ChartLogic chart = chartRoot.AddComponent<ChartLogic>();
        GameObject graph = Ui("Graph", chartRoot.transform);
        // The graph area is 800 x 500.
        graph.GetComponent<RectTransform>().sizeDelta = new Vector2(800, 500);
        SetSerialized(chart, "graphArea", graph);
        GameObject templates = Ui("Templates", chartRoot.transform);
        // Three templates stored in barTemplate, lineTemplate and pieTemplate.
        foreach (string type in new[] { "bar", "line", "pie" })
        {
            SetSerialized(chart, type + "Template", PieceTemplate(type, templates.transform));
        }
        GameObject xAxis = Ui("XAxisLine", chartRoot.transform);
        Ui<Text>("Label", xAxis.transform);
        SetSerialized(chart, "xAxisLine", xAxis);
        SetSerialized(chart, "yAxisLine", Ui("YAxisLine", chartRoot.transform));
        SetSerialized(chart, "xAxisNameInput", Field("XAxisName", chartRoot.transform));
        SetSerialized(chart, "yAxisNameInput", Field("YAxisName", chartRoot.transform));
        SetSerialized(chart, "pieceValueAngle", Field("PieceValueAngle", chartRoot.transform));
        GameObject divider = Ui("YAxisDivider", chartRoot.transform);
        // The divider and dot-line templates start inactive.
        divider.SetActive(false);
        SetSerialized(chart, "yAxisDividerTemplate", divider);
        GameObject dotLine = Ui("DotLine", chartRoot.transform);
        dotLine.SetActive(false);
        SetSerialized(chart, "dotLineTemplate", dotLine);
        SetSerialized(chart, "dotLineContainer", Ui("DotLines", chartRoot.transform));
        GameObject chartTypes = Ui("ChartTypes", chartRoot.transform);
        SetSerialized(chart, "chartTypesArea", chartTypes);
        SetSerialized(chart, "lineChartButton", TypeButton("Line", chartTypes.transform, chart.LineChartOnClick));
        SetSerialized(chart, "barChartButton", TypeButton("Bar", chartTypes.transform, chart.BarChartOnClick));
        // Type buttons under ChartTypes, found by the path ChartTypes/Pie in the chart test.
        SetSerialized(chart, "pieChartButton", TypeButton("Pie", chartTypes.transform, chart.PieChartOnClick));
        SetSerialized(chart, "newPieceButton", ButtonTo("NewPiece", chartRoot.transform, chart.AddNewChartPieceOnClick));
        SetSerialized(chart, "colorChooserContainer", Ui("Colors", chartRoot.transform));
        // The chart editor makes its chart from this registered prefab.
        editor.ChartLogicPrefab = RegisterPrefab(chart);
    }

    private static Button TypeButton(string name, Transform parent, UnityAction onClick)
    {
        // Each chart type button also carries an Image.
        Button button = ButtonTo(name, parent, onClick);
        button.gameObject.AddComponent<Image>();
        return button;
    }

    // A chart piece: its shape, name and value fields (their edits wired to the piece), delete button and colour
    // indicator (a button that opens the palette for the piece).
    private static GameObject PieceTemplate(string type, Transform parent)
    {
        // The template is inactive; the pieces made from it are what the graph shows.
        GameObject root = Ui(type + "Piece", parent);
        root.SetActive(false);
        PieceLogic piece = root.AddComponent<PieceLogic>();
        SetSerialized(piece, "shapeIndicator", Ui<Image>("Shape", root.transform));
        InputField name = Field("Name", root.transform);
        // End-edit on the name and value fields calls the piece's handlers.
        Player.AddPersistentListener(name.onEndEdit, piece.OnNameChanged);
        SetSerialized(piece, "nameInput", name);
        InputField value = Field("Value", root.transform);
        Player.AddPersistentListener(value.onEndEdit, piece.OnValueChanged);
        SetSerialized(piece, "valueInput", value);
        // The delete button has no listener here, so the chart test deletes through
        // DeleteChartPiece.
        SetSerialized(piece, "deleteButton", Ui<Button>("Delete", root.transform));
        Image color = Ui<Image>("Color", root.transform);
        // The colour indicator is a button that opens the palette for this piece.
        Player.AddPersistentListener(color.gameObject.AddComponent<Button>().onClick, piece.OnColorIndicatorClicked);
        SetSerialized(piece, "colorIndicator", color);
        return root;
    }

    private static InputField Field(string name, Transform parent)
    {
        InputField field = Ui<InputField>(name, parent);
        // The field's text component is a Text child.
        field.textComponent = Ui<Text>("Text", field.transform);
        return field;
    }

    private static PieceLogic[] Pieces(ChartLogic chart)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, and the search
        // starts at Graph, so only the shown pieces come back, in hierarchy order.
        return chart.transform.Find("Graph").GetComponentsInChildren<PieceLogic>();
    }

    // Pictures chosen in the file dialog, one box each, in the order given.
    private MediaBoxView[] ImportPictures(EditorGaleriModulu gallery, SceneData scene, params string[] names)
    {
        // One dialog and one click per name, waiting each time until the box views and the scene's
        // media count both equal the number imported so far: 1, 2, then 3 for a, b, c.
        foreach (string name in names)
        {
            Player.QueueDialogAnswer(WritePicture(name + ".jpg"));
            Player.Click(gallery.LoadImagesButton.gameObject);
            // Array.IndexOf finds the first match, so a name given twice would wait for a count
            // already passed and the wait would not reach the expected count.
            Assert.True(Player.RunUntil(() => Boxes(gallery).Length == scene.Medias.Count && scene.Medias.Count == Array.IndexOf(names, name) + 1));
        }
        return Boxes(gallery);
    }

    // The editor's animation context menu: three toggle rows, each with the button that chooses it.
    private static ToggleContextMenuController AnimationMenuInScene()
    {
        // A scene object, not a prefab; each row points back to it.
        ToggleContextMenuController menu = Ui<ToggleContextMenuController>("AnimationMenu", null);
        var rows = new List<ContextToggleView>();
        for (int i = 0; i < 3; i++)
        {
            ContextToggleView row = Ui<ContextToggleView>("Row" + i, menu.transform);
            SetSerialized(row, "ContextController", menu);
            SetSerialized(row, "Toggle", Ui<Toggle>("Toggle", row.transform));
            SetSerialized(row, "ToggleTriggerButton", Ui<Button>("Trigger", row.transform));
            rows.Add(row);
        }
        // Rows go to the menu in creation order, so child 2 is the third row the animation test
        // picks.
        SetSerialized(menu, "Toggles", rows);
        return menu;
    }

    // The recorder window's prefab: the AudioRecord with its audio source, buttons wired to its handlers, and
    // time label.
    private static AudioRecord AudioRecorderPrefab()
    {
        // The audio source and the record, stop, play and delete buttons go into private fields;
        // save and close are only wired.
        GameObject root = PrefabRoot("AudioRecorder");
        AudioRecord recorder = root.AddComponent<AudioRecord>();
        SetSerialized(recorder, "AudioSource", root.AddComponent<AudioSource>());
        SetSerialized(recorder, "RecordButton", ButtonTo("RecordButton", root.transform, recorder.OnClicked_Record).gameObject);
        SetSerialized(recorder, "StopButton", ButtonTo("StopButton", root.transform, recorder.OnClicked_Stop).gameObject);
        SetSerialized(recorder, "PlayButton", ButtonTo("PlayButton", root.transform, recorder.OnClicked_Play).gameObject);
        SetSerialized(recorder, "DeleteButton", ButtonTo("DeleteButton", root.transform, recorder.OnClicked_Delete).gameObject);
        ButtonTo("SaveButton", root.transform, recorder.OnClicked_Save);
        ButtonTo("CloseButton", root.transform, recorder.OnClicked_Close);
        SetSerialized(recorder, "TimeText", Ui<TextMeshProUGUI>("TimeText", root.transform));
        return RegisterPrefab(recorder);
    }

    // What a successful licence login would have left, with the servers started in-process; the licence stand-in
    // never gives it.
    private static ServerApp SignInBehindLicenceCheck()
    {
        // Port 0 in the address; the tests use server.Url rather than a fixed port.
        ServerApp server = ServerApp.Start("http://127.0.0.1:0");
        // User 7 and its session token are registered on the server and set in the login data, so
        // both sides agree.
        server.Store.RegisterSession(7, "session-7");
        ApplicationContainer.LicenseLoginData = new LoginResponse { Result = LoginResult.Success, user_id = 7, session_token = "session-7", TeamID = -1 };
        // LAN and WAN both point to the same in-process server, with LAN in use.
        DataServerController.DataServerConfig = new DataServerConfig { LAN = server.Url, WAN = server.Url, UsedAdressType = DataServerAddressType.LAN };
        DataServerController.DataServerAdress = server.Url;
        return server;
    }

    // A data-source presentation of the user, open in the editor on the one scene of its data-source group.
    private static SceneData OpenDataSourceScene(DataSourceType type)
    {
        // Id 3, owned by user 7, flagged as a data-source presentation.
        var present = new PresentData { Id = 3, Name = "Kaynaklar", UserId = 7 };
        present.Properties.IsDataSource = true;
        var group = new GroupData { Name = "İstasyonlar", ParentGroup = present.RootGroup };
        // The source type is on the group; the saved setting's Type comes out as this value,
        // MapMarkers in these tests.
        group.ExtraData.DataSourceType = type;
        var scene = new SceneData { Id = 31, Name = "Kaynak", UserId = 7, ParentGroup = group };
        group.Scenes.Add(scene);
        present.RootGroup.Groups.Add(group);
        // Presentation, group and scene are made active before the editor scene loads.
        Static.ActivePresent = present;
        GroupListView.ActiveGroup = group;
        SceneListView.ActiveScene = scene;
        return scene;
    }

    // The editor scene of a data-source presentation: the inspector and the LANVETIA controller with its dialog
    // prefab; returns the button that opens the dialog.
    private static Button LanvetiaEditorScene()
    {
        // Set in the build callback and returned after the scene has loaded.
        Button connect = null;
        LoadEditorScene(() =>
        {
            InspectorInScene();
            EditorLANVETIAController controller = Ui<EditorLANVETIAController>("LANVETIAController", null);
            // The controller puts the dialog under its own transform.
            controller.TargetTransform = controller.transform;
            controller.Prefab_LanvetiaServiceConnector = LanvetiaConnectorPrefab();
            connect = ButtonTo("ConnectLANVETIA", controller.transform, controller.OnClicked_ConnectLANVETIA);
        });
        return connect;
    }

    // The LANVETIA connection dialog's prefab: the address field and fetch button, the feature and format
    // dropdowns, the attribute rows' container and prefab, history and confirm buttons.
    private static LanvetiaServiceConnector LanvetiaConnectorPrefab()
    {
        // The dialog's fields are public and set directly; the row prefab is built below and
        // attached before the dialog is registered.
        GameObject root = PrefabRoot("LanvetiaServiceConnector");
        LanvetiaServiceConnector connector = root.AddComponent<LanvetiaServiceConnector>();
        connector.Title = Ui<TextMeshProUGUI>("Title", root.transform);
        connector.GetFeatureListPanel = Ui("GetFeatureListPanel", root.transform);
        connector.UrlInputField = Ui<TMP_InputField>("Url", root.transform);
        ButtonTo("GetFeatureList", root.transform, connector.OnClicked_GetFeatureList);
        connector.SelectFeaturePanel = Ui("SelectFeaturePanel", root.transform);
        // The feature panel starts hidden and shows after the list is fetched, which the first
        // data-source test waits for.
        connector.SelectFeaturePanel.SetActive(false);
        connector.FeaturesDropdown = Ui<TMP_Dropdown>("Features", connector.SelectFeaturePanel.transform);
        Player.AddPersistentListener(connector.FeaturesDropdown.onValueChanged, connector.OnFeatureSelected);
        connector.FeatureListContainer = connector.SelectFeaturePanel.transform;
        connector.OutputFormatDropdown = Ui<TMP_Dropdown>("OutputFormat", root.transform);
        // Option 0 is KML, the format the saved setting is checked for.
        connector.OutputFormatDropdown.options = new List<TMP_Dropdown.OptionData> { new TMP_Dropdown.OptionData("KML"), new TMP_Dropdown.OptionData("GML") };
        Player.AddPersistentListener(connector.OutputFormatDropdown.onValueChanged, connector.OnOutputFormatChanged);
        connector.AttributeAdaptorPanel = Ui("AttributeAdaptorPanel", root.transform);
        connector.FormatterContainer = connector.AttributeAdaptorPanel.transform;
        connector.ButtonShowLANVETIAHistory = Ui<Button>("History", root.transform);
        connector.ConfirmButton = ButtonTo("Confirm", root.transform, connector.OnClicked_Confirm).gameObject;
        ButtonTo("Close", root.transform, connector.Close);
        // Confirm starts hidden and shows only when a feature is usable, as both data-source
        // dialog tests check.
        connector.ConfirmButton.SetActive(false);

        GameObject rowRoot = PrefabRoot("LanvetiaAttributeAdaptor");
        LanvetiaAttributeAdaptorView row = rowRoot.AddComponent<LanvetiaAttributeAdaptorView>();
        row.TextSimpleDataName = Ui<TextMeshProUGUI>("Name", rowRoot.transform);
        row.TextSimpleDataName.gameObject.AddComponent<YardimMesaji>();
        row.Button = ButtonTo("Button", rowRoot.transform, row.OnClicked);
        // The row's button gets an Image as its target graphic.
        row.Button.image = row.Button.gameObject.AddComponent<Image>();
        row.TextSelectionNames = Ui<TextMeshProUGUI>("Selection", row.Button.transform);
        // Registered on the dialog before the dialog itself is registered.
        connector.Prefab_LanvetiaAttributeAdaptor = RegisterPrefab(row);
        return RegisterPrefab(connector);
    }

    // A row's button opens the attribute window; the attribute's toggle is clicked there.
    private static void MapAttribute(LanvetiaAttributeAdaptorView row, MetropolisAttribute attribute)
    {
        // Click the row's button, run a frame for the attribute window, then pick the toggle whose
        // label is the attribute's display name.
        Player.Click(row.Button.gameObject);
        Player.RunFrame();
        // Single throws if no toggle or more than one carries that label, so one attribute window
        // with unique labels is expected.
        InspectToggle toggle = Object.FindObjectsOfType<InspectToggle>()
            .Single(t => t.transform.Find("Text").GetComponent<TMP_Text>().text == STR.MetropolisAttributeName(attribute));
        Player.Click(toggle.transform.Find("Button").gameObject);
    }

    // The data-source presentation of the user on the data server, as its author saved it: a marker group with one
    // scene linked to the stations of the feature service (the setting the LANVETIA dialog leaves).
    private static void SaveDataSourcePresentationToServer(ServerApp server)
    {
        // No Id is set here; sources.Id is read after the save, where the server's id is expected.
        var sources = new PresentData { Name = "Kaynaklar", UserId = 7 };
        sources.Properties.IsDataSource = true;
        var group = new GroupData { Name = "İstasyonlar", ParentGroup = sources.RootGroup };
        group.ExtraData.DataSourceType = DataSourceType.MapMarkers;
        // The two source groups get distinct UniqueId values, 11 and 12.
        group.ExtraData.UniqueId = 11;
        sources.RootGroup.Groups.Add(group);
        // Id 41: the stations scene, whose setting points at the in-process feature service.
        var metro = new SceneData { Id = 41, Name = "Metro", UserId = 7, ParentGroup = group };
        metro.ExtraData.LanvetiaSetting = new LanvetiaServiceConnection
        {
            Url = server.Url + FeatureService.Path,
            FeatureType = new LanvetiaFeatureType { Name = "istasyonlar", GeometryPropertyType = "geometry" },
            Type = DataSourceType.MapMarkers,
            OutputFormat = "KML",
            AttributeAdaptors = { new LanvetiaAttributeAdaptor { LanvetiaAttributeName = "Ad", MetropolisAttribute = MetropolisAttribute.SceneName } },
            NumberFilters = { new NumberFilter { Name = "Yolcu" } },
            TextFilters = { new TextFilter { Name = "Ilce" } }
        };
        // Parklar, id 42, joins the same marker group with no setting.
        group.Scenes.Add(metro);
        group.Scenes.Add(new SceneData { Id = 42, Name = "Parklar", UserId = 7, ParentGroup = group });
        var districts = new GroupData { Name = "İlçeler", ParentGroup = sources.RootGroup };
        // A grouping source; the order test expects it refused after a marker source.
        districts.ExtraData.DataSourceType = DataSourceType.GroupingPolygons;
        districts.ExtraData.UniqueId = 12;
        districts.Scenes.Add(new SceneData { Id = 43, Name = "İlçeler", UserId = 7, ParentGroup = districts });
        sources.RootGroup.Groups.Add(districts);
        bool saved = false;
        // An error fails the test; success sets the flag the wait below watches.
        sources.SaveToServer(() => saved = true, error => Assert.Fail(error));
        Assert.True(Player.RunUntil(() => saved));
        // The saved presentation's id becomes the one the editor uses; the cached object is set to
        // null, leaving only the id.
        XCache.DataSourcePresentId = sources.Id;
        XCache.DataSourcePresent = null;
    }

    private static InspectDataSourceListItemView ListRow(string title)
    {
        // FirstOrDefault gives null while no row has the title, which RunUntil waits through.
        return Object.FindObjectsOfType<InspectDataSourceListItemView>().FirstOrDefault(row => row.View.Title.text == title);
    }

    private static InspectWindow Window(string title)
    {
        // Matched by WindowName; null until such a window exists.
        return Object.FindObjectsOfType<InspectWindow>().FirstOrDefault(window => window.WindowName == title);
    }

    // An own presentation with one scene, open in the editor as Static.LoadEditor and the scene list leave it.
    private static SceneData OpenOwnScene()
    {
        // Id 1 for both, and no UserId, unlike the data-source presentations owned by user 7.
        var present = new PresentData { Id = 1, Name = "Sunum" };
        var scene = new SceneData { Id = 1, Name = "Sahne", ParentGroup = present.RootGroup };
        present.RootGroup.Scenes.Add(scene);
        Static.ActivePresent = present;
        SceneListView.ActiveScene = scene;
        return scene;
    }

    private static MediaBoxView[] Boxes(EditorGaleriModulu gallery)
    {
        // Views in hierarchy order under the gallery's content; the reorder check relies on this
        // matching sibling order.
        return gallery.icerikTutucu.GetComponentsInChildren<MediaBoxView>();
    }

    // The warning window shows the message; its close button takes it away.
    private static void AssertWarned(string message)
    {
        // FindObjectOfType returns the first one found; tests close each warning before the next
        // is expected, so only one should be open.
        UyariPenceresi warning = Object.FindObjectOfType<UyariPenceresi>();
        Assert.NotNull(warning);
        Assert.Equal(message, warning.mesajKutusu.text);
        Player.Click(warning.transform.Find("ButtonClose").gameObject);
        // One frame runs after the close, so the window is gone before another is looked for.
        Player.RunFrame();
    }

    private string WritePicture(string name)
    {
        // A 320 x 240 RGBA32 texture without mipmaps, encoded as JPEG at quality 90; names with a
        // subfolder, such as klasor/a.jpg, land inside it, and the full path is returned.
        var texture = new Texture2D(320, 240, TextureFormat.RGBA32, false);
        string path = Path.Combine(dataFolder, name);
        File.WriteAllBytes(path, texture.EncodeToJPG(90));
        return path;
    }

    // A file of the given size in megabytes that takes no room on disk.
    private string SparseFile(string name, int megabytes)
    {
        string path = Path.Combine(dataFolder, name);
        using (FileStream stream = File.Create(path))
        {
            // 1024L makes the product a long, so a large megabyte count cannot overflow int: 61 MB
            // gives 63963136 bytes.
            stream.SetLength(megabytes * 1024L * 1024L);
        }
        return path;
    }

    // A [SerializeField] private reference, set as the scene or prefab file sets it.
    private static void SetSerialized(object target, string fieldName, object value)
    {
        // GetField on a derived type does not return private fields declared in a base class, so
        // the walk climbs BaseType to the class that declares the field.
        Type type = target.GetType();
        while (type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic) == null)
        {
            // If no class declares the name, type becomes null after object and the loop's next
            // GetField call throws NullReferenceException; public fields are never matched by
            // these flags.
            type = type.BaseType;
        }
        // The field is looked up again on the declaring class and set on the target.
        type.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }
}
