using System;
using System.IO;
using System.Linq;
using Altevel.MetropolisConnect.Popup;
using ClosedXML.Excel;
using Coffee.UIExtensions;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Start;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;
using static Start.StartScenes;

/// <summary>
/// The media jobs of the program's own panels: a spreadsheet imported and shown as a table, a narration
/// recorded and read back, and the auto-play PDF of a presentation's scenes.
/// </summary>
public class PanelJobsTests : IDisposable
{
    /// <summary>
    /// Unique to each test instance, because the constructor creates a new temporary subfolder
    /// every time; Dispose removes it.
    /// </summary>
    private readonly string dataFolder;

    public PanelJobsTests()
    {
        dataFolder = Directory.CreateTempSubdirectory("metropolis-panels-").FullName;
        // The reset must come first, so that the paths derived on the next line point into this
        // test's folder.
        Player.Reset(dataFolder);
        // The paths follow the fresh data folder; nobody is signed in, so nothing is uploaded.
        PathOf.Initialize();
        FileWizard.IsLoggedIn = false;
    }

    public void Dispose()
    {
        // The recursive delete also removes everything the test wrote under the folder.
        Directory.Delete(dataFolder, true);
    }

    [Fact]
    public void ImportedSpreadsheetLoadsAsTableWithValuesAndMergedCellInPlace()
    {
        LoadFirstScene();
        string source = Path.Combine(dataFolder, "nufus.xlsx");
        using (var workbook = new XLWorkbook())
        {
            IXLWorksheet sheet = workbook.AddWorksheet("Nüfus");
            sheet.Cell(1, 1).Value = "İl";
            sheet.Cell(1, 1).Style.Font.Bold = true;
            sheet.Cell(1, 2).Value = "Nüfus";
            sheet.Cell(2, 1).Value = "Ankara";
            // A number in the sheet; the table is expected to hand it back as the text "5803482".
            sheet.Cell(2, 2).Value = 5803482;
            sheet.Cell(3, 1).Value = "Toplam";
            // Row 3 spans both columns, so the loaded table should keep two cells there, with the
            // second pointing to the first as its merge root.
            sheet.Range(3, 1, 3, 2).Merge();
            workbook.SaveAs(source);
        }

        // The gallery imports the file, then the preview loads the imported copy (EditorMediaPreviewBox).
        XFile imported = null;
        bool failed = false;
        // The failure callback also ends the wait below, so a failed import is reported by
        // Assert.False(failed) rather than as a wait that never finishes.
        FileWizard.ImportFile(FileFormat.xlsx, source, xFile => imported = xFile, () => failed = true);
        Assert.True(Player.RunUntil(() => imported != null || failed));
        Assert.False(failed);
        // The table is read from the imported copy's path, not from the source file, as the
        // preview does.
        TableData table = FileWizard.ExcelLoader(imported.DataPath_CacheId);

        Assert.Equal(3, table.RowDatas.Count);
        // Every row keeps two cells, even the merged row, whose covered cell stays in place.
        Assert.Equal(new[] { 2, 2, 2 }, table.RowDatas.Select(row => row.CellDatas.Length));
        Assert.Equal(3, table.TableConfig.RowHeights.Length);
        Assert.Equal(2, table.TableConfig.ColumnWidths.Length);
        Assert.Equal(new[] { "İl", "Nüfus" }, table.RowDatas[0].CellDatas.Select(cell => cell.Value));
        Assert.True(table.RowDatas[0].CellDatas[0].FontBold);
        Assert.Equal(new[] { "Ankara", "5803482" }, table.RowDatas[1].CellDatas.Select(cell => cell.Value));
        CellData mergeRoot = table.RowDatas[2].CellDatas[0];
        Assert.Equal("Toplam", mergeRoot.Value);
        Assert.Null(mergeRoot.MergeRoot);
        Assert.Same(mergeRoot, table.RowDatas[2].CellDatas[1].MergeRoot);
    }

    [Fact]
    public void RecordedNarrationIsSavedAsNewWavThatTheRecorderReadsBack()
    {
        LoadFirstScene();
        Tools.Instance.AudioRecorderPrefab = AudioRecorderPrefab();
        XFile saved = null;
        bool changed = false;

        // A media box's narration button opens the recorder (MediaBoxView.OnClicked_EditAudio).
        Tools.ShowAudioRecorder(new XFile(), (xFile, anyChanges) => { saved = xFile; changed = anyChanges; });
        AudioRecord recorder = Object.FindObjectOfType<AudioRecord>();
        // One frame lets the newly opened recorder start before its buttons are clicked.
        Player.RunFrame();
        Player.Click(Child(recorder, "RecordButton"));
        // 61 frames at 30 a second are a little over two seconds, which the time label shows as
        // 00:02 after the stop.
        Player.RunFrames(61);
        Player.Click(Child(recorder, "StopButton"));
        Assert.Equal("00:02", Child(recorder, "TimeText").GetComponent<TMP_Text>().text);
        Player.Click(Child(recorder, "SaveButton"));
        Player.RunFrame();

        // Unity's == treats a destroyed object as null, so this checks that saving closed the
        // recorder window.
        Assert.True(recorder == null);
        Assert.True(changed);
        Assert.Equal(FileFormat.wav, saved.Format);
        Assert.True(saved.IsLocalDataReady());
        // Saved as a new file: queued for upload, not for an update of a file the server has.
        Assert.Contains(saved, FileWizard.Instance.UploadList);
        Assert.False(saved.UpdateRequired);

        // Opened again with the saved narration, the recorder reads the WAV back through FileWizard.
        Tools.ShowAudioRecorder(saved, (xFile, anyChanges) => { });
        recorder = Object.FindObjectOfType<AudioRecord>();
        // Reading the WAV back takes frames, so the test waits until the play button appears
        // rather than for a fixed count.
        Assert.True(Player.RunUntil(() => Child(recorder, "PlayButton").activeSelf));
        Assert.True(Child(recorder, "DeleteButton").activeSelf);
        Assert.Equal("00:02", Child(recorder, "TimeText").GetComponent<TMP_Text>().text);
    }

    [Fact]
    public void AutoPlayToPdfWritesOnePagePerCapturedScene()
    {
        PopupManagerInScene();
        SimplePDF screenShot = new GameObject("ScreenShot").AddComponent<SimplePDF>();
        Static.ActivePresent = new PresentData { Name = "Kent Turu" };
        // As PresentBox starts the PDF auto-play: each scene is captured a second before it changes.
        int sceneChangeTime = 4;
        Static.IsUsePdfSave = true;
        // With scenes changing every 4 seconds, each capture happens 3 seconds into its scene.
        Static.ScreenShotTime = sceneChangeTime - 1;

        // PresenterUIController.AutoRun: one capture a scene, the last one writes the PDF.
        for (int scene = 0; scene < 3; scene++)
        {
            // Only the third call passes true, so the first two captures are only collected and
            // the last one writes the PDF.
            screenShot.StartCoroutine(screenShot.ScreenShotStart(scene == 2));
            // 4 seconds at 30 frames each, 120 frames per scene and 360 in all.
            Player.RunFrames(sceneChangeTime * 30);
        }

        string[] pdfs = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "PDF"), "*.pdf");
        // Three captures must yield exactly one PDF file, not one file per capture.
        string pdf = Assert.Single(pdfs);
        Assert.StartsWith("Kent Turu_", Path.GetFileName(pdf));
        using (PdfDocument document = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
        {
            Assert.Equal(3, document.PageCount);
            // Page width in points equals the screen width in pixels, compared to zero decimal
            // places.
            Assert.Equal(Screen.width, document.Pages[0].Width.Point, 0);
        }
        // Writing the PDF clears the flag that the test set before the captures.
        Assert.False(Static.IsUsePdfSave);
        Assert.Equal(pdf, Object.FindObjectOfType<PopupView>().TextTitle.text);
    }

    // Scene index 0 of the program (Tools, RuntimeAssets, FileWizard), loaded and started.
    private static void LoadFirstScene()
    {
        StartScenes.RegisterScenes(withLoginController: false);
        SceneManager.LoadScene(0);
        // Waits for FileWizard to exist and be enabled instead of running a fixed number of
        // frames.
        Assert.True(Player.RunUntil(() => FileWizard.Instance != null && FileWizard.Instance.isActiveAndEnabled));
    }

    // The recorder window's prefab: the AudioRecord with its audio source, buttons wired to its handlers, and
    // time label.
    private static AudioRecord AudioRecorderPrefab()
    {
        GameObject root = new GameObject("AudioRecorder", typeof(RectTransform));
        // Built inactive so that AudioRecord does not wake before its fields are set; it is
        // activated only after it has been registered as the resource.
        root.SetActive(false);
        AudioRecord recorder = root.AddComponent<AudioRecord>();
        SetSerialized(recorder, "AudioSource", root.AddComponent<AudioSource>());
        SetSerialized(recorder, "RecordButton", ButtonTo("RecordButton", root, recorder.OnClicked_Record));
        SetSerialized(recorder, "StopButton", ButtonTo("StopButton", root, recorder.OnClicked_Stop));
        SetSerialized(recorder, "PlayButton", ButtonTo("PlayButton", root, recorder.OnClicked_Play));
        SetSerialized(recorder, "DeleteButton", ButtonTo("DeleteButton", root, recorder.OnClicked_Delete));
        // Save and Close are not stored in fields; the test finds them by name through Child.
        ButtonTo("SaveButton", root, recorder.OnClicked_Save);
        ButtonTo("CloseButton", root, recorder.OnClicked_Close);
        SetSerialized(recorder, "TimeText", Ui("TimeText", root).AddComponent<TextMeshProUGUI>());
        Player.RegisterResource("Prefabs/AudioRecorder", root);
        root.SetActive(true);
        return recorder;
    }

    // The presenter scene's popup manager with its view prefab and container.
    private static void PopupManagerInScene()
    {
        GameObject viewRoot = new GameObject("PopupView", typeof(RectTransform));
        viewRoot.SetActive(false);
        PopupView view = viewRoot.AddComponent<PopupView>();
        view.ImageBackground = viewRoot.AddComponent<Image>();
        view.TextTitle = Ui("Title", viewRoot).AddComponent<TextMeshProUGUI>();
        view.ImageIcon = Ui("Icon", viewRoot).AddComponent<Image>();
        view.Shiny = viewRoot.AddComponent<UIShiny>();
        Player.RegisterResource("Prefabs/PopupView", viewRoot);
        viewRoot.SetActive(true);

        Canvas canvas = new GameObject("PopupCanvas", typeof(RectTransform)).AddComponent<Canvas>();
        PopupManager manager = canvas.gameObject.AddComponent<PopupManager>();
        // The manager gets the view built above as its prefab and places popups on its own canvas.
        SetSerialized(manager, "ViewPrefab", view);
        SetSerialized(manager, "DefaultContainer", canvas.transform);
    }

    private static GameObject Ui(string name, GameObject parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    private static GameObject ButtonTo(string name, GameObject parent, UnityAction onClick)
    {
        Button button = Ui(name, parent).AddComponent<Button>();
        // The handler goes in as a persistent listener, the kind a prefab's button stores, rather
        // than a runtime one.
        Player.AddPersistentListener(button.onClick, onClick);
        return button.gameObject;
    }

    private static GameObject Child(Component window, string name)
    {
        // Transform.Find with a plain name searches direct children only; a missing child makes
        // the .gameObject access throw.
        return window.transform.Find(name).gameObject;
    }
}
