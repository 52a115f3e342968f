/*
 * Drives the editor's gallery panel, which shows, adds, reorders and removes the media boxes of
 * the active scene. Every add path ends the same way: build a MediaBoxData, append it to
 * SceneListView.ActiveScene.Medias, spawn a MediaBoxView under icerikTutucu through
 * InstantiateMediaBox, then save the scene. File imports instead go through MediaBoxFactory, whose
 * OnMediaCreated event feeds back into InstantiateMediaBox. Text editing runs in the additively
 * loaded "TextEditor" scene, and the static _textEditorCurrentXFile records whether a save there
 * updates an existing file or creates a new media. Drag reordering uses a NesneTasiyici and
 * rewrites the scene's media list from the on-screen child order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Random = UnityEngine.Random;

// Galeri menü
public class EditorGaleriModulu : SingletonBase<EditorGaleriModulu>, ITasinabilirNesneTutucu, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// Prefab cloned once per media entry; each clone is parented under icerikTutucu.
    /// </summary>
    public MediaBoxView MediaBoxViewPrefab;
    /// <summary>
    /// Parent of all media boxes; its child order is the order written back to the scene after a
    /// drag.
    /// </summary>
    public RectTransform icerikTutucu;
    /// <summary>
    /// Template instantiated for each drag in TasimaBaslat.
    /// </summary>
    public NesneTasiyici nesne_tasiyici_taslak;


    [Header("Buttons")] public Button LoadImagesButton;
    public Button LoadComparableImagesButton;
    public Button LoadVideoButton;
    public Button LoadChartButton;
    public Button LoadTableButton;
    public Button LoadTexButton;
    public Button LoadFastTexButton;
    public Button RemoveAllButton;
    public Button LoadWebPageButton;
    [Header("KOD")] public TMP_Text MediaToggleText;
    public MediaChartEditor ChartEditor;
    public WebPageView WebPage;
    public TableView TableView;
    /// <summary>
    /// Extensions accepted when a whole folder is imported; png is not in this list, so
    /// OpenFolderSelection skips png files even though imageExtensions contains png.
    /// </summary>
    [ReadOnly]
    private List<string> compatibleMediaExtensions = "jpg jpeg mp4".Split(' ').ToList();
    /// <summary>
    /// Extensions used for the image file filter, and to sort folder files into the picture group.
    /// </summary>
    [ReadOnly]
    private List<string> imageExtensions = "jpg jpeg png".Split(' ').ToList();
    [ReadOnly]
    private List<string> videoExtensions = "mp4".Split(' ').ToList();
    [ReadOnly]
    private List<string> tableExtensions = "xlsx".Split(' ').ToList();
    private SFB.ExtensionFilter[] uyumluVideolar = new[]
    {
        new SFB.ExtensionFilter("Video", "mp4"),
    };
    
    /// <summary>
    /// Text editor file being edited: null means the next save creates a new text media. After that
    /// first save it holds the new file, so later saves in the same session overwrite that file
    /// instead of adding more boxes.
    /// </summary>
    private static XFile _textEditorCurrentXFile = null;
    protected bool isMouseOver;
    public TMP_Text InfoText;

    /// <summary>
    /// Wires the add buttons, chart saves, factory-created media and scene changes to this panel.
    /// </summary>
    private void Awake()
    {
        LoadImagesButton.onClick.AddListener(() => { OpenMediaSelection(MediaType.Picture); });
        LoadComparableImagesButton.onClick.AddListener(() => { OpenMediaSelection(MediaType.ComparePicture); });
        LoadVideoButton.onClick.AddListener(() => { OpenMediaSelection(MediaType.Video); });
        LoadChartButton.onClick.AddListener(() => { OpenMediaSelection(MediaType.Chart); });
        LoadTableButton.onClick.AddListener(() => { OpenMediaSelection(MediaType.Table); });
        LoadTexButton.onClick.AddListener(OpenTextEditor);
        LoadFastTexButton.onClick.AddListener(OpenFastTextEditor);
        LoadWebPageButton.onClick.AddListener(OpenWebPageEditor);

        ChartEditor.OnCreatedBeforeExit += OnChartSaved;
        MediaBoxFactory.OnMediaCreated += InstantiateMediaBox;
        
        EventManager.OnSceneChanged += OnSceneChanged_EventHandler;
    }

    /// <summary>
    /// The static events would keep calling this destroyed instance unless unsubscribed here.
    /// </summary>
    private void OnDestroy()
    {
        EventManager.OnSceneChanged -= OnSceneChanged_EventHandler;
        ChartEditor.OnCreatedBeforeExit -= OnChartSaved;
        MediaBoxFactory.OnMediaCreated -= InstantiateMediaBox;
    }

    /// <summary>
    /// Rebuilds the panel for the newly active scene: button visibility follows ownership, old
    /// boxes are removed, and one box is created per stored media.
    /// </summary>
    private void OnSceneChanged_EventHandler()
    {
        if (SceneListView.ActiveScene != null)
        {
            if (SceneListView.ActiveScene.IsOwned)
            {
                SetMediaControlButtonsVisibility(true);
            }
            else
            {
                SetMediaControlButtonsVisibility(false);
            }
        }
        else
        {
            SetMediaControlButtonsVisibility(false);
        }

        // Destroy is deferred to the end of the frame, so each child is deactivated first and
        // disappears at once. Deleting during the loop is fine because the children still exist
        // until then.
        foreach (Transform child in icerikTutucu.transform)
        {
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        var items = SceneListView.ActiveScene?.Medias;
        if (items != null)
        {
            var len = items.Count;
            if (len > 0)
            {
                for (int i = 0; i < len; i++)
                {
                    MediaBoxData itemData = items[i];
                    InstantiateMediaBox(itemData);
                }
            }
            else
            {
                // With media present, InstantiateMediaBox refreshes the count label, so only the
                // empty case needs this call; with no active scene the label is left as it was.
                UpdateMediaCountView();
            }
        }
    }

    /// <summary>
    /// Shows the plain label for an empty list, otherwise the formatted count, e.g. 3 media gives
    /// STR.MediaCount with 3. It reads ActiveScene directly, so it needs a non-null active scene.
    /// </summary>
    private void UpdateMediaCountView()
    {
        if (SceneListView.ActiveScene.Medias.Count == 0)
        {
            MediaToggleText.text = STR.Medias;
        }
        else
        {
            MediaToggleText.text = string.Format(STR.MediaCount, SceneListView.ActiveScene.Medias.Count);
        }
    }

    /// <summary>
    /// Shows or hides the add/remove buttons, and shows InfoText in the opposite state, but only
    /// while a scene is active.
    /// </summary>
    public void SetMediaControlButtonsVisibility(bool visible)
    {
        LoadImagesButton.gameObject.SetActive(visible);
        LoadComparableImagesButton.gameObject.SetActive(visible);
        LoadVideoButton.gameObject.SetActive(visible);
        LoadChartButton.gameObject.SetActive(visible);
        RemoveAllButton.gameObject.SetActive(visible);
        LoadWebPageButton.gameObject.SetActive(visible);
        LoadTexButton.gameObject.SetActive(visible);

        
        if (SceneListView.ActiveScene != null)
        {
            InfoText.gameObject.SetActive(!visible);
        }
    }

    /// <summary>
    /// Asks for a URL in a text prompt and stores it as a web page media; nothing happens when
    /// TryToEdit is false.
    /// </summary>
    private void OpenWebPageEditor()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        Tools.LongTextPrompt($"URL Girin", string.Empty, url =>
        {
            CreateWebTextMedia(url);
        });
    }

    public void CreateWebTextMedia(String text)
    {
        var mediaBoxData = GetNewURLMediaBoxData(text);
        // The data is added to the scene before the box is created, whose count label reads the
        // list, and the scene is saved after both, so the count label and the saved list agree.
        SceneListView.ActiveScene.Medias.Add(mediaBoxData);
        InstantiateMediaBox(mediaBoxData);
        SceneListView.ActiveScene.Save();
    }
    /// <summary>
    /// Opens the simple text editor, and its result becomes a text media with the chosen colours.
    /// </summary>
    private void OpenFastTextEditor()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        Tools.ShowBasicTextEditor(d =>
        {
            CreateTextMedia(d.Text, d.BackgroundColor, d.TextColor);
        });
    }

    public void CreateTextMedia(string text, Color backgroundColor, Color foregroundColor)
    {
        var mediaBoxData = GetNewTextMediaBoxData(text, backgroundColor, foregroundColor);
        SceneListView.ActiveScene.Medias.Add(mediaBoxData);
        InstantiateMediaBox(mediaBoxData);
        SceneListView.ActiveScene.Save();
    }

    /// <summary>
    /// Stores the URL string as the data of a new txt XFile and wraps it in a WebPage media. The
    /// media is not added to any scene here.
    /// </summary>
    public static MediaBoxData GetNewURLMediaBoxData(String text)
    {
        var mediaBoxData = new MediaBoxData
        {
            MediaType = MediaType.WebPage
        };
        var xFile = FileWizard.CreateNewXFile(FileFormat.txt);
        xFile.DataString = text;
        xFile.SaveData();
        mediaBoxData.MediaDatas.Add(xFile);
        return mediaBoxData;
    }
    /// <summary>
    /// Builds a single centred text element whose anchors keep it inside the box's edges. It
    /// serializes the element as an ElementList JSON with the given background, saves that JSON in
    /// a new txt XFile and wraps it in a Text media. The caller adds the result to a scene.
    /// </summary>
    public static MediaBoxData GetNewTextMediaBoxData(string text, Color backgroundColor, Color foregroundColor)
    {
        var elementData = new ElementData();
        elementData.Color = foregroundColor;
        elementData.Text = text;
        elementData.TextAlign = TextAlignmentOptions.Center;
        elementData.FontAssetIndex = 6;
        elementData.ElementType = ElementType.Text;
        elementData.RectTransformData = new();
        elementData.RectTransformData.LocalPosition = new Vector3(0f, 0f, 0f);
        elementData.RectTransformData.Pivot = Vector2.zero;
        elementData.RectTransformData.AnchorMin = new Vector2(0.08715149f, 0.09271377f);
        elementData.RectTransformData.AnchorMax = new Vector2(0.9028485f, 0.9072862f);
        elementData.RectTransformData.AnchoredPosition = Vector2.zero;
        elementData.RectTransformData.SizeDelta = new Vector2(0.0f, 0.0f);
        elementData.RectTransformData.Rotation = Quaternion.identity;
    
        elementData.RectTransformData.Scale = new Vector3(1f, 1f, 0f);
    
        // The JSON layout here is what the text media stores as its file content.
        var newJson = JsonUtility.ToJson(new ElementList()
        {
            BackgroundColor = backgroundColor,
            ContentType = false,
            List = { elementData }
        },FileManager.json_beautify);
    
        var mediaBoxData = new MediaBoxData
        {
            MediaType = MediaType.Text
        };
        var xFile = FileWizard.CreateNewXFile(FileFormat.txt);
        xFile.DataString = newJson;
        xFile.SaveData();
        mediaBoxData.MediaDatas.Add(xFile);
        
        return mediaBoxData;
    }

    /// <summary>
    /// Opens the full text editor for a new text. The save and exit listeners are added before the
    /// scene loads and are removed again by OnTextEditorQuit_EventHandler.
    /// </summary>
    private void OpenTextEditor()
    {
        TextEditorFileSettings.OnSaved.AddListener(OnTextEditorSaved_EventHandler);
        TextEditorFileSettings.OnExit.AddListener(OnTextEditorQuit_EventHandler);
        SceneManager.LoadSceneAsync("TextEditor", LoadSceneMode.Additive).completed
            += _ =>
            {
                RuntimeTextEditor.Instance.SetSliderValue(153);
                XProgress.End();
            };
    }

    /// <summary>
    /// Entry point for editing an existing text file, reached through the singleton Instance. It
    /// registers the same save and exit handlers as a new text, then loads the file's content.
    /// </summary>
    public static void OnTextEditor_Edit(XFile xFile)
    {
        TextEditorFileSettings.OnSaved.AddListener(Instance.OnTextEditorSaved_EventHandler);
        TextEditorFileSettings.OnExit.AddListener(Instance.OnTextEditorQuit_EventHandler);
        Instance.StartOpenTextPanelCoroutine(xFile);
    }
    public static void OnWebPageEditor_Edit(XFile xFile, EditorMediaPreviewBox previewBox)
    {
        Instance.StartOpenWebPageCoroutine(xFile, previewBox);
    }

    private void StartOpenWebPageCoroutine(XFile data, EditorMediaPreviewBox previewBox)
    {
        StartCoroutine(OpenWebPage(data, previewBox));
    }
    /// <summary>
    /// Shows the loading indicator and waits 0.1 s before reading the file. On success it opens the
    /// web page view for this file and preview box; on failure it only logs. The indicator is ended
    /// on both branches.
    /// </summary>
    private IEnumerator OpenWebPage(XFile xFile, EditorMediaPreviewBox previewBox)
    {
        XProgress.Begin(STR.Loading);
        yield return new WaitForSeconds(.1f);
        xFile.GetData<String>((hasData, dataString) =>
        {
            if (hasData)
            {
                WebPage.OpenWebPage(xFile, true, previewBox);
                XProgress.End();
            }
            else
            {
                Debug.Log("Url Not Found!! ");
                XProgress.End();
            }
        });
    }

    private void StartOpenTextPanelCoroutine(XFile data)
    {
        StartCoroutine(OpenTextPanel(data));
    }
    
    /// <summary>
    /// Reads the stored text first and loads the editor scene only when data exists. After the
    /// scene loads it fills the editor with the content and background value and marks this file as
    /// the current one, so saves overwrite it.
    /// </summary>
    private IEnumerator OpenTextPanel(XFile xFile)
    {
        XProgress.Begin(STR.Loading);
        yield return new WaitForSeconds(.1f);
        xFile.GetData<String>((hasData, data) =>
        {
            if (!hasData)
            {
                Debug.LogError("No data");
                XProgress.End();
                return;
            }
            SceneManager.LoadSceneAsync("TextEditor", LoadSceneMode.Additive).completed
                += _ =>
                {
                    TextEditorFileSettings.Load(data, xFile.BackgroundValue);
                    _textEditorCurrentXFile = xFile;
                    XProgress.End();
                };
        });
    }

    /// <summary>
    /// Adds a media copied to the clipboard to the active scene; when the clipboard holds no media,
    /// or editing is refused, nothing changes.
    /// </summary>
    public void OnPaste()
    {
        if (Clipboard.TryPaste(out MediaBoxData mediaBoxData))
        {
            if (!SceneListView.ActiveScene.TryToEdit)
            {
                return;
            }

            StartCoroutine(mediaBoxData.ImportDataCoroutine());
            SceneListView.ActiveScene.Medias.Add(mediaBoxData);
            InstantiateMediaBox(mediaBoxData);
            SceneListView.ActiveScene.Save();
        }
    }
    /// <summary>
    /// Undoes what OpenTextEditor or OnTextEditor_Edit registered and clears the current file, so
    /// the next editor session starts as a new text.
    /// </summary>
    private void OnTextEditorQuit_EventHandler()
    {
        TextEditorFileSettings.OnSaved.RemoveListener(OnTextEditorSaved_EventHandler);
        TextEditorFileSettings.OnExit.RemoveListener(OnTextEditorQuit_EventHandler);
        _textEditorCurrentXFile = null;
    }

    private void OnWebPageEditorQuit_EventHandler()
    {
        TextEditorFileSettings.OnSaved.RemoveListener(OnWebPageEditorSaved_EventHandler);
        TextEditorFileSettings.OnExit.RemoveListener(OnWebPageEditorQuit_EventHandler);
        _textEditorCurrentXFile = null;
    }

    /// <summary>
    /// Called on each save in the text editor. The first save of a new text creates the file and
    /// the media box; later saves, or saves of an opened file, overwrite the current file together
    /// with the slider's background value.
    /// </summary>
    private void OnTextEditorSaved_EventHandler()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        var json = TextEditorFileSettings.LastSavedJson;
        
        if (_textEditorCurrentXFile != null)
        {
            _textEditorCurrentXFile.DataString = json;
            _textEditorCurrentXFile.BackgroundValue = RuntimeTextEditor.Instance.GetSliderValue();
            _textEditorCurrentXFile.SaveData(true);
        }
        else
        {
            var mediaBoxData = new MediaBoxData();
            mediaBoxData.MediaType = MediaType.Text;
            _textEditorCurrentXFile = FileWizard.CreateNewXFile(FileFormat.txt);
            _textEditorCurrentXFile.DataString = TextEditorFileSettings.LastSavedJson;
            _textEditorCurrentXFile.BackgroundValue = RuntimeTextEditor.Instance.GetSliderValue();
            _textEditorCurrentXFile.SaveData();
            mediaBoxData.MediaDatas.Add(_textEditorCurrentXFile);
            SceneListView.ActiveScene.Medias.Add(mediaBoxData);
            InstantiateMediaBox(mediaBoxData);
            SceneListView.ActiveScene.Save();
        }
    }

    /// <summary>
    /// Same flow as the text save handler, but it creates WebPage media and stores no background
    /// value.
    /// </summary>
    private void OnWebPageEditorSaved_EventHandler()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        var json = TextEditorFileSettings.LastSavedJson;
        
        if (_textEditorCurrentXFile != null)
        {
            _textEditorCurrentXFile.DataString = json;
            _textEditorCurrentXFile.SaveData(true);
        }
        else
        {
            var mediaBoxData = new MediaBoxData();
            mediaBoxData.MediaType = MediaType.WebPage;
            _textEditorCurrentXFile = FileWizard.CreateNewXFile(FileFormat.txt);
            _textEditorCurrentXFile.DataString = TextEditorFileSettings.LastSavedJson;
            _textEditorCurrentXFile.SaveData();
            mediaBoxData.MediaDatas.Add(_textEditorCurrentXFile);
            SceneListView.ActiveScene.Medias.Add(mediaBoxData);
            InstantiateMediaBox(mediaBoxData);
            SceneListView.ActiveScene.Save();
        }
    }
    
    #region EditorMouseHover

    /// <summary>
    /// The hover flag is only set by these two pointer handlers.
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData)
    {
        isMouseOver = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        isMouseOver = false;
    }

    #endregion
    /// <summary>
    /// Runs when the chart editor raises OnCreatedBeforeExit, and turns the active chart into a new
    /// media of the scene.
    /// </summary>
    public void OnChartSaved()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        var mediaData = ChartEditor.CreateMediaFromActiveChart();
        SceneListView.ActiveScene.Medias.Add(mediaData);
        InstantiateMediaBox(mediaData);
        SceneListView.ActiveScene.Save();
    }
    
    /// <summary>
    /// Spawns and initialises one box and hooks its delete so the data leaves the scene list. It
    /// does not add the data to the list; callers add it before this call so the count label
    /// already includes it.
    /// </summary>
    public void InstantiateMediaBox(MediaBoxData mediaBoxData)
    {
        var media = Instantiate(MediaBoxViewPrefab, icerikTutucu);
        media.Init(mediaBoxData);
        media.OnDeleteListener += (data) =>
        {
            // Removes from whatever scene is active when the delete happens.
            SceneListView.ActiveScene.Medias.Remove(data);
            UpdateMediaCountView();
        };
        UpdateMediaCountView();
    }

    /// <summary>
    /// Starts the add-media flow for one type. Charts go to the chart editor, whose result arrives
    /// via OnChartSaved. Other types open a file picker whose results reach
    /// MediaBoxFactory.CreateMediasFromPaths; the new boxes then appear through OnMediaCreated,
    /// which Awake wired to InstantiateMediaBox.
    /// </summary>
    public void OpenMediaSelection(MediaType type)
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }

        if (type == MediaType.Chart)
        {
            ChartEditor.CreateNew();
            return;
        }
        var panelTitle = "";
        var config = Tools.GetInitConfig();

        
        SFB.ExtensionFilter filter;

        string fileType;
        switch (type)
        {
            case MediaType.Picture:
            {
                fileType = config.IsTurkish ? "Resimler" : "Images";
                panelTitle = config.IsTurkish ? "Fotoğraf Ekle" : "Add Photo";
                filter = new SFB.ExtensionFilter(fileType, imageExtensions.ToArray());
                break;
            }
            case MediaType.ComparePicture:
            {
                fileType = config.IsTurkish ? "Resimler" : "Images";
                panelTitle = config.IsTurkish ? "Çift Kare Fotoğraf Ekle" : "Add Photo Pair";
                filter = new SFB.ExtensionFilter(fileType, imageExtensions.ToArray());
                break;
            }
            case MediaType.Video:
            {
                fileType = config.IsTurkish ? "Videolar" : "Videos";
                panelTitle = config.IsTurkish ? "Çift Kare Fotoğraf Ekle" : "Add Photo Pair";
                filter = new SFB.ExtensionFilter(fileType, videoExtensions.ToArray());
                break;
            }
            
            case MediaType.Table:
            {
                fileType = config.IsTurkish ? "Tablolar" : "Spreadsheets";
                panelTitle = config.IsTurkish ? "Tablo Ekle" : "Add Spreadsheet";
                filter = new SFB.ExtensionFilter(fileType, tableExtensions.ToArray());
                break;
            }
            // Types without a picker here, such as Text or WebPage, end up in this branch and
            // throw.
            default:
                throw new ArgumentOutOfRangeException(nameof(type), type, null);
        }
        
        // A compare picture needs exactly two files (min 2, max 2); every other type allows 1 to
        // 50.
        var maxFileCount = type == MediaType.ComparePicture ? 2 : 50;
        var minFileCount = type == MediaType.ComparePicture ? 2 : 1;

        // On mobile the phone gallery is used, and only pictures, pairs and videos are handled
        // there, so choosing a spreadsheet does nothing. The maximum is passed to the image
        // picker and the minimum is checked in its callback.
        if (Static.IsMobile)
        {
            if (type == MediaType.ComparePicture || type == MediaType.Picture)
            {
                NativeGallery.GetImagesFromGallery(imagePaths =>
                {
                    // The warning fires only when some but too few images came back, e.g. one
                    // image for a pair with minFileCount 2.
                    if (imagePaths != null && imagePaths.Length > 0 && imagePaths.Length < minFileCount)
                    {
                        Tools.WarningMessage(string.Format(STR.YouMustSelectXCountOfMedia, minFileCount));
                        return;
                    }
                    MediaBoxFactory.CreateMediasFromPaths(imagePaths, type);
                }, panelTitle, "image/*", maxFileCount);
            }
            else if (type == MediaType.Video)
            {
                NativeGallery.GetVideosFromGallery(videoPaths =>
                {
                    MediaBoxFactory.CreateMediasFromPaths(videoPaths, type);
                }, panelTitle, "video/*");
            }
        }   
        else // Standalone
        {
            // Multi-select file dialog starting in the working directory, limited to the filter
            // chosen above.
            var externalPaths = SFB.StandaloneFileBrowser.OpenFilePanel(
                panelTitle,
                Directory.GetCurrentDirectory(),
                new[] {filter},
                true);

            // An empty array or an empty first path means the dialog was cancelled.
            if (externalPaths.Length == 0 || string.IsNullOrEmpty(externalPaths[0]))
            {
                return;
            }

            // For example, three files for a compare picture exceed the maximum of 2 and stop with
            // the pair limit message.
            if (externalPaths.Length > maxFileCount)
            {
                Tools.WarningMessage(type == MediaType.ComparePicture ? string.Format(STR.ComparePictureLimit, maxFileCount) : string.Format(STR.SinglePictureLimit, maxFileCount));
                return;
            }

            // Below the minimum: a pair gets the exact-count message, other types get the
            // minimum-count message.
            if (externalPaths.Length < minFileCount)
            {
                if (externalPaths.Length != 0)
                {
                    if (type == MediaType.ComparePicture)
                    {
                        Tools.WarningMessage(string.Format(STR.YouMustSelectXCountOfMedia, minFileCount));
                    }
                    else
                    {
                        Tools.WarningMessage(string.Format(STR.YouMustSelectMinimumCountOfMedia, minFileCount));
                    }
                }
                return;
            }

            // When CanImportFiles refuses the selection, the warning cites the per-file size limit
            // from the init config.
            if (XTools.CanImportFiles(externalPaths))
            {
                float totalSelectedSizeMB = FileManager.GetFilesSize(externalPaths);
                var limit = CONST.ImportFiles_SizeWarningTotalMb;
                // Over the total size limit, import happens only after the user confirms; the
                // return keeps it from running twice.
                if (totalSelectedSizeMB > limit)
                {
                    var readableSizeInfo = STR.GetReadableMb(totalSelectedSizeMB);
                    Tools.ConfirmPromptV1(string.Format(STR.ofUploadSizeMayTakeALongTimeContinueAnyway,
                        readableSizeInfo), () =>
                    {
                        MediaBoxFactory.CreateMediasFromPaths(externalPaths, type);
                    });
                    return;
                }
                
                MediaBoxFactory.CreateMediasFromPaths(externalPaths, type);
            }
            else
            {
                string limitText = STR.GetReadableMb(Tools.GetInitConfig().MaxSizePerFileInitial);
                Tools.WarningMessage(string.Format(STR.Required_MaximumFileSizeX, limitText));
            }
        }
    }

    /// <summary>
    /// Imports every jpg, jpeg and mp4 file directly inside the chosen folder. Images and videos
    /// are sent to the factory as two separate batches, so pictures are created before videos.
    /// </summary>
    public void OpenFolderSelection()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        FileManager.SelectFolderPanel(f =>
        {
            var filePaths = Directory.GetFiles(f).Where(it =>
                compatibleMediaExtensions.Contains(it.GetFileExtension())).ToArray();
            if (filePaths.Length > 0)
            {
                List<String> imagePaths = new List<string>();
                List<String> videoPaths = new List<string>();
                foreach (var filePath in filePaths)
                {
                    var extension = filePath.GetFileExtension();
                    if (imageExtensions.Contains(extension))
                    {
                        imagePaths.Add(filePath);
                    }
                    else if (videoExtensions.Contains(extension))
                    {
                        videoPaths.Add(filePath);
                    }
                }
                MediaBoxFactory.CreateMediasFromPaths(imagePaths.ToArray(), MediaType.Picture);
                MediaBoxFactory.CreateMediasFromPaths(videoPaths.ToArray(), MediaType.Video);
            }
            else
            {
                Tools.WarningMessage(STR.CannotFindAnyCompatibleMediaFileInTargetedFolder);
            }
        }, null, STR.SelectFolder, STR.Select,  Directory.GetCurrentDirectory());
    }

    /// <summary>
    /// Deletes every active box under the container and saves the scene once at the end rather than
    /// per box.
    /// </summary>
    public void hepsiniSilOnaylandi()
    {
        var medyalar = icerikTutucu.GetComponentsInChildren<MediaBoxView>();
        foreach (var medya in medyalar)
        {
            medya.OnDeleteClicked(false);
        }

        SceneListView.ActiveScene.Save();
    }
    /// <summary>
    /// Asks for confirmation before clearing the gallery of the current scene.
    /// </summary>
    public void hepsiniSil()
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }
        Tools.ConfirmPromptV1(STR.WarningAllGalleryContentInThisSceneWillBeDeleted, () =>
        {
            hepsiniSilOnaylandi();
        });
    }

    #region TasimaMetodlari

    /// <summary>
    /// Begins a drag: overlays on every box are hidden and a new carrier takes the item, with this
    /// panel as its holder.
    /// </summary>
    public void TasimaBaslat(ITasinabilirNesne tasinabilir_nesne)
    {
        if (!SceneListView.ActiveScene.TryToEdit)
        {
            return;
        }

        butonlari_goster_gizle(false);
        var nesne_tasiyici = Instantiate(nesne_tasiyici_taslak);
        nesne_tasiyici.Hazirla(tasinabilir_nesne,this);
    }

    /// <summary>
    /// Called after a drop. It rebuilds the scene's media list from the boxes' current hierarchy
    /// order, so the on-screen order becomes the saved order, then saves and shows the overlays
    /// again.
    /// </summary>
    public void bir_nesne_tasindiginda()
    {
        List<ITasinabilirNesne> medyalar =
            new List<ITasinabilirNesne>(icerikTutucu.GetComponentsInChildren<ITasinabilirNesne>());
        SceneListView.ActiveScene.Medias = medyalar.ConvertAll(it => it.getMedya());
        SceneListView.ActiveScene.Save();
        butonlari_goster_gizle(true);
    }

    /// <summary>
    /// Applies the overlay state to every draggable box currently under the container.
    /// </summary>
    public void butonlari_goster_gizle(bool deger)
    {
        List<ITasinabilirNesne> medyalar =
            new List<ITasinabilirNesne>(icerikTutucu.GetComponentsInChildren<ITasinabilirNesne>());
        medyalar.ForEach(it => it.ShowHideOverlay(deger));
    }

    /// <summary>
    /// Container the carrier works in for the dragged items.
    /// </summary>
    public Transform nesne_transformu()
    {
        return icerikTutucu;
    }

    /// <summary>
    /// Returns a constant true for every caller.
    /// </summary>
    public bool yataymi()
    {
        return true;
    }

    #endregion
}
