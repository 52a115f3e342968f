using System;
using System.IO;
using Altevel.MetropolisConnect.Popup;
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
using static Start.StartScenes;

/// <summary>
/// Jobs that rest on the plug-in stand-ins: the double Escape of ChangeSceneOnDoubleClick (UniRx), adding pictures to
/// the editor's gallery through the file dialog (SFB) and by dropping files on the window (the drag-and-drop hook),
/// and the popup that refuses an edit, grows in and closes itself (DOTween). The first scene (Tools, FileWizard) is
/// the start's; each test adds the few editor-scene objects its job touches.
/// </summary>
public class PluginJobsTests : IDisposable
{
    private readonly string dataFolder;

    public PluginJobsTests()
    {
        dataFolder = Directory.CreateTempSubdirectory("metropolis-plugins-").FullName;
        Player.Reset(dataFolder);
        // A fresh process starts with these program statics unset; the previous test's objects are gone.
        PathOf.Initialize();
        MediaBoxFactory.OnMediaCreated = null;
        Static.ActivePresent = null;
        SceneListView.ActiveScene = null;
        ApplicationContainer.LicenseLoginData = new LoginResponse();
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        Player.RunFrames(2);
    }

    public void Dispose()
    {
        // The objects go first, while the folder they save into on destruction (PlayerPrefs) still exists.
        Player.Reset(dataFolder);
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void DoubleEscapeAsksToGoHome_SingleEscapeDoesNot()
    {
        ChangeSceneOnDoubleClick doubleClick = null;
        LoadEditorScene(() =>
        {
            AddProgressOverlay();
            doubleClick = new GameObject("Canvas", typeof(RectTransform)).AddComponent<ChangeSceneOnDoubleClick>();
        });

        Player.PressKey(KeyCode.Escape);
        Player.RunFrames(15);
        Assert.Null(doubleClick.GetComponentInChildren<OnayPenceresi>());

        // Two presses 0.1 s apart, within the 0.25 s window.
        Player.PressKey(KeyCode.Escape);
        Player.RunFrames(3);
        Player.PressKey(KeyCode.Escape);
        Player.RunFrames(15);
        OnayPenceresi prompt = doubleClick.GetComponentInChildren<OnayPenceresi>();
        Assert.NotNull(prompt);
        Assert.Equal(STR.GoHomeScene, prompt.onayMetni.text);
    }

    [Fact]
    public void PictureChosenInFileDialogAppearsInGalleryWithItsPreview_CancelledDialogAddsNothing()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() => gallery = BuildGallery());

        Player.Click(gallery.LoadImagesButton.gameObject);
        Player.RunFrames(5);
        Assert.Empty(scene.Medias);

        Player.QueueDialogAnswer(WritePicture("kent.jpg"));
        Player.Click(gallery.LoadImagesButton.gameObject);
        Assert.True(Player.RunUntil(() => PreviewTexture(gallery)?.width == 128));

        MediaBoxData box = Assert.Single(scene.Medias);
        Assert.Equal(MediaType.Picture, box.MediaType);
        Assert.Equal("kent", Assert.Single(box.MediaDatas).Name);
        Assert.Equal(string.Format(STR.MediaCount, 1), gallery.MediaToggleText.text);
    }

    [Fact]
    public void PictureChosenAfterEditorIsReopenedReachesTheNewGallery()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() => gallery = BuildGallery());
        // Into the editor again (as after Home and Static.LoadEditor): the first gallery is destroyed.
        LoadEditorScene(() => gallery = BuildGallery());

        Player.QueueDialogAnswer(WritePicture("kent.jpg"));
        Player.Click(gallery.LoadImagesButton.gameObject);
        Assert.True(Player.RunUntil(() => gallery.icerikTutucu.GetComponentInChildren<MediaBoxView>() != null, 5f));
        Assert.Single(scene.Medias);
        // No box is made for the destroyed gallery.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<MediaBoxView>());
    }

    [Fact]
    public void PicturesDroppedOnWindowAreAddedToGallery_OtherFilesAreSkipped()
    {
        EditorGaleriModulu gallery = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            gallery = BuildGallery();
            new GameObject("FileDragAndDrop").AddComponent<FileDragAndDrop>();
            gallery.gameObject.AddComponent<GalleryFileDragHandler>();
        });

        string notes = Path.Combine(dataFolder, "notlar.txt");
        File.WriteAllText(notes, "not");
        Player.DropFiles(WritePicture("kent.jpg"), notes);
        Assert.True(Player.RunUntil(() => gallery.icerikTutucu.GetComponentInChildren<MediaBoxView>() != null));
        Player.RunFrames(5);

        Assert.Equal("kent", Assert.Single(Assert.Single(scene.Medias).MediaDatas).Name);
        Assert.Single(gallery.icerikTutucu.GetComponentsInChildren<MediaBoxView>());
    }

    [Fact]
    public void DropOnSceneOfAnotherUserShowsRefusalPopupThatGrowsInAndClosesItself()
    {
        Transform popups = null;
        SceneData scene = OpenOwnScene();
        LoadEditorScene(() =>
        {
            BuildGallery().gameObject.AddComponent<GalleryFileDragHandler>();
            new GameObject("FileDragAndDrop").AddComponent<FileDragAndDrop>();
            popups = BuildPopupManager().transform;
        });
        // A progress popup killed within its second leaves no wait behind that would keep the next popup open.
        Popup.New().Text("%50").Time(1).Pop();
        Popup.Kill();
        Player.RunFrame();
        scene.UserId = 99;

        Player.DropFiles(WritePicture("kent.jpg"));
        PopupView popup = popups.GetComponentInChildren<PopupView>();
        Assert.NotNull(popup);
        Assert.Equal(Vector3.zero, popup.transform.localScale);

        Player.RunFrames(20); // 0.67 s: the 0.5 s grow and the 0.2 s colour and text tweens are done.
        Assert.Equal(1.2f, popup.transform.localScale.x, 3);
        Assert.Equal(STR.PermissionDenied_EditScene, popup.TextTitle.text);
        Assert.Equal(Color.red, popup.ImageBackground.color);

        Player.RunFrames(120); // 4.67 s: still shown within its 5 s.
        Assert.True(popup != null);
        Player.RunFrames(30); // 5.67 s: the 0.25 s shrink is over and the view destroyed.
        Assert.True(popup == null);
        Assert.Empty(scene.Medias);
    }

    // The editor scene: the builder's objects, then an EventSystem, as the scene file holds them.
    private static void LoadEditorScene(Action build)
    {
        Player.RegisterScene(STR.SceneEditor, 2, () =>
        {
            new GameObject("EventSystem").AddComponent<EventSystem>();
            build();
        });
        Static.LoadEditor(Static.ActivePresent);
        Player.RunFrames(2);
    }

    // The editor's progress overlay, hidden.
    private static void AddProgressOverlay()
    {
        XProgress progress = new GameObject("XProgress", typeof(RectTransform)).AddComponent<XProgress>();
        progress.Root = Ui("Root", progress.transform);
        progress.Root.SetActive(false);
    }

    // The gallery of the editor scene with the references its Awake, its scene-change handler and the media box
    // prefabs need; RuntimeAssets (on Tools) gets its loading icon.
    private static EditorGaleriModulu BuildGallery()
    {
        AddProgressOverlay();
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
        gallery.RemoveAllButton = Ui<Button>("RemoveAll", root.transform);
        gallery.LoadWebPageButton = Ui<Button>("LoadWebPage", root.transform);
        gallery.MediaToggleText = Ui<TextMeshProUGUI>("MediaToggleText", root.transform);
        gallery.InfoText = Ui<TextMeshProUGUI>("InfoText", root.transform);
        gallery.ChartEditor = Ui<MediaChartEditor>("ChartEditor", root.transform);

        GameObject previewRoot = PrefabRoot("EditorMediaPreviewBox");
        EditorMediaPreviewBox preview = previewRoot.AddComponent<EditorMediaPreviewBox>();
        preview.RawImage = Ui<RawImage>("Preview", previewRoot.transform);
        preview.aciklamaButonu = Ui<Button>("Description", previewRoot.transform);
        preview.Description = Ui<TextMeshProUGUI>("DescriptionText", previewRoot.transform);
        GameObject boxRoot = PrefabRoot("MediaBoxView");
        MediaBoxView box = boxRoot.AddComponent<MediaBoxView>();
        box.content = boxRoot.transform;
        box.previewBoxPrefab = RegisterPrefab(preview);
        gallery.MediaBoxViewPrefab = RegisterPrefab(box);

        RuntimeAssets.Instance.LoadingIcon = Sprite.Create(new Texture2D(16, 16), new Rect(0, 0, 16, 16), Vector2.zero);
        return gallery;
    }

    // An own presentation with one scene, open in the editor as Static.LoadEditor and the scene list leave it.
    private static SceneData OpenOwnScene()
    {
        var present = new PresentData { Id = 1, Name = "Sunum" };
        var scene = new SceneData { Id = 1, Name = "Sahne", ParentGroup = present.RootGroup };
        present.RootGroup.Scenes.Add(scene);
        Static.ActivePresent = present;
        SceneListView.ActiveScene = scene;
        return scene;
    }

    private static Texture PreviewTexture(EditorGaleriModulu gallery)
    {
        EditorMediaPreviewBox preview = gallery.icerikTutucu.GetComponentInChildren<EditorMediaPreviewBox>();
        return preview != null ? preview.RawImage.texture : null;
    }

    private string WritePicture(string name)
    {
        var texture = new Texture2D(640, 480, TextureFormat.RGBA32, false);
        string path = Path.Combine(dataFolder, name);
        File.WriteAllBytes(path, texture.EncodeToJPG(90));
        return path;
    }
}
