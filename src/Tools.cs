/*
 * A persistent helper that Awake registers as the static Instance; almost every static method
 * reads its prefab fields through Instance. Most UI helpers create a prefab under the
 * RuntimeAssets general canvas, or under a parent the caller passes, and hand their arguments to
 * that prefab's own setup method. Settings, the text editor and the progress bar are each kept as
 * a single open copy, and opening a new one replaces the old. The JSON helpers wrap values in the
 * holder classes so JsonUtility can handle them. A tile-request counter is loaded in Awake and
 * saved in OnDestroy.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Video;
using Altevel.MetropolisConnect.Toolbox.Utils;
using Evereal.URLFinderURLVerificator;

#region Holder Classes
/// <summary>
/// JsonUtility needs an object at the top level, so these holders give it one named field; the JSON
/// therefore takes the form {"list":[...]}, {"arr":[...]} or {"obj":{...}}.
/// </summary>
[Serializable]
public class ListHolder<T>
{
    public List<T> list = new List<T>();
}
[Serializable]
public class ArrayHolder<T>
{
    public T[] arr = new T[] { };
}
/// <summary>
/// The new() constraint lets obj start as a fresh T, and that fresh T is what DeserializeObject
/// returns when the JSON has no obj key.
/// </summary>
[Serializable]
public class ObjectHolder<T> where T : new()
{
    public T obj = new T();
}
#endregion

public class Tools : MonoBehaviour, IMessageController
{
    /// <summary>
    /// Set in Awake. The static helpers dereference it, so calling them before this component has
    /// woken throws a NullReferenceException.
    /// </summary>
    public static Tools Instance;
    public BasicURLText BasicURLTextPrefab;
    public AudioRecord AudioRecorderPrefab;
    public ShortTextPrompt ShortTextPromptPrefab;
    public BasicTextEditor basicTextEditorInput;
    public MetinGirisTogglePenceresi metinGirisTogglePenceresiTaslak;
    public AciklamaGirisPenceresi aciklamaGirisPenceresiTaslak;
    public MultilineGirisPenceresi multilineGirisPenceresiTaslak;
    public OnayPenceresi onayPenceresiTaslak;
    public OnayPenceresi yesOrNoPrefab;
    public MessageBoxSaveQuestion MessageBoxSaveSaveQuestionPanel;
    public MessageBoxSelectQuestion MBoxSelectQuestionPanel;
    public OnayTogglePenceresi onayTogglePenceresiTaslak;
    public UyariPenceresi uyariPenceresiTaslak;
    public VersionWarning versionWarning;
    public BeklemeEkrani beklemeEkraniTaslak;
    public TiklamaDuvari tiklamaDuvariTaslak;
    public ProgressBar progressBarTaslak;
    public Counter counterPrefab;
    public Settings Settings;
    public static bool IsInitialized = false;
    public InitConfig InitConfig;
    public UserConfig UserConfig;
    public InputMessageBoxVerifierView InputMessageBoxVerifierView;
    public VideoPlayer VideoPlayer;
    [HideInInspector]
    public bool VideoPreviewGeneratorBusy;

    /// <summary>
    /// These hold the currently open copy. Unity's overloaded == reports a destroyed object as
    /// null.
    /// </summary>
    static Settings settings;
    static BasicTextEditor basicTextEditor;
    static BasicURLText basicURLText;
    public static int TileRequestCounter;

    #region Awake
    private void Awake()
    {
        PathOf.CreatePaths();

        TileRequestCounter = PlayerPrefs.GetInt("TileReq", 0);

        IsInitialized = true;
        Instance = this;
        DontDestroyOnLoad(this);
        if (!Static.IsMobile)
        {
            // Unity ignores targetFrameRate while vSyncCount is above zero, so the 60 fps cap
            // below only takes effect when vsync is off, which is always the case on mobile.
            QualitySettings.vSyncCount = GraphicSettings.VsyncCount;
        }
        else
        {
            QualitySettings.vSyncCount = 0;
        }

        Application.targetFrameRate = 60;


        Clipboard.TimeoutControl();

        // Preallocates DOTween pools for 500 tweeners and 50 sequences.
        DOTween.SetTweensCapacity(500, 50);

        if (Static.IsMobile)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
    }
    #endregion

    public static void ShowSettings(Transform settingsContainer)
    {
        // The existing panel is destroyed first, so at most one settings panel is open.
        if (settings != null)
            CloseSettings();
        settings = Instantiate(Instance.Settings, settingsContainer);
    }
    public static void ShowBasicURLTextPrefab(Action<BasicURLTextData> data)
    {
        Debug.LogError("Code Disabled: ShowBasicURLTextPrefab()");
    }


    public static void ShowBasicTextEditor(Action<BasicTextEditorData> data)
    {
        // The same single-copy rule as settings: the previous editor is destroyed before a new one
        // is created and given the callback.
        if (basicTextEditor != null)
            Destroy(basicTextEditor.gameObject);
        basicTextEditor = Instantiate(Instance.basicTextEditorInput, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform);
        basicTextEditor.Create(data);
    }
    public static void CloseSettings()
    {
        if (settings == null)
            return;
        Destroy(settings.gameObject);
    }


    #region JSON
    /// <summary>
    /// Expects the wrapped form that SerializeObject produces. FromJsonOverwrite fills the holder
    /// in place, so text with no obj key yields a default-constructed T rather than null.
    /// </summary>
    public static T DeserializeObject<T>(string objectJson) where T : new()
    {
        ObjectHolder<T> o = new ObjectHolder<T>();
        JsonUtility.FromJsonOverwrite(objectJson, o);
        return o.obj;
    }
    public static String SerializeObject<T>(T obj) where T : new()
    {
        return JsonUtility.ToJson(new ObjectHolder<T>() { obj = obj }, FileManager.json_beautify);
    }

    /// <summary>
    /// Text with no list key returns the holder's empty list; for arrays, a missing arr key gives a
    /// zero-length array.
    /// </summary>
    public static List<T> DeserializeList<T>(string listObjectJson)
    {
        ListHolder<T> l = new ListHolder<T>();
        JsonUtility.FromJsonOverwrite(listObjectJson, l);
        return l.list;
    }
    public static T[] DeserializeArray<T>(string arrObjectJson)
    {
        ArrayHolder<T> t = new ArrayHolder<T>();
        JsonUtility.FromJsonOverwrite(arrObjectJson, t);
        return t.arr;
    }

    public static string SerializeList<T>(List<T> list)
    {
        return JsonUtility.ToJson(new ListHolder<T>() { list = list }, FileManager.json_beautify);
    }
    public static string SerializeArray<T>(T[] arr)
    {
        return JsonUtility.ToJson(new ArrayHolder<T>() { arr = arr }, FileManager.json_beautify);
    }

    #endregion

    #region Mission Control
    public static Settings GetSettings()
    {
        // Returns the inspector prefab, not the panel that ShowSettings opened.
        return Instance.Settings;
    }

    public static InitConfig GetInitConfig()
    {
        return Instance.InitConfig;
    }

    public static UserConfig GetUserConfig()
    {
        return Instance.UserConfig;
    }

    /// <summary>
    /// Real time since startup; it keeps counting while Time.timeScale is zero.
    /// </summary>
    public float Get_Run_Time()
    {
        return Time.realtimeSinceStartup;
    }

    public static void Progress_Start(string progressText, int processCount, bool isAbortable = false, Action onAbort = null, bool testConnection = false)
    {
        //if there is already a progress bar then destory it.
        #region Destroy any other progress bar
        if (ProgressBar.instance != null)
        {
            // The bar is hidden before Destroy because destruction waits until the end of the
            // frame. Clearing instance makes way for the new bar.
            ProgressBar.instance.gameObject.SetActive(false);
            Destroy(ProgressBar.instance.gameObject);
            ProgressBar.instance = null;
        }
        #endregion

        // The value Initialize returns becomes ProgressBar.instance, which the update, info and
        // cancel helpers act on.
        ProgressBar.instance = Instantiate(Instance.progressBarTaslak, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Initialize(progressText, processCount, isAbortable, onAbort, testConnection);
    }
    public static void Progress_Info_Update(string info)
    {
        if (ProgressBar.instance != null && ProgressBar.instance.gameObject != null)
            ProgressBar.instance.bekleme_metni.text = info;
    }
    public static void ProgressCancel()
    {
        if (ProgressBar.instance != null && ProgressBar.instance.gameObject != null)
        {
            // This method does not reset ProgressBar.instance; later checks rely on Unity
            // reporting the destroyed bar as null.
            ProgressBar.instance.gameObject.SetActive(false);
            Destroy(ProgressBar.instance.gameObject);
        }
    }
    public static void Progress_Update()
    {
        ProgressBar.instance?.Guncelle();
    }
    public static Counter Counter(string counterText)
    {
        return Instantiate(Instance.counterPrefab, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).StartCounter(counterText);
    }

    public static void BigLoading(string varsayilan, UnityAction islem)
    {
        Instantiate(Instance.beklemeEkraniTaslak, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Baslat(varsayilan, islem);
    }

    public static void ClickBlocker(GameObject tiklanabilirNesne, UnityAction arkayaTiklandiginda)
    {
        // The blocker goes under the same parent at the clickable object's sibling index. That
        // pushes the object one slot later, so it draws above the blocker and stays clickable,
        // while the blocker's tiklandi runs arkayaTiklandiginda. Passing false keeps the prefab's
        // local layout.
        Instantiate(Instance.tiklamaDuvariTaslak, tiklanabilirNesne.transform.parent, false).Hazirla(arkayaTiklandiginda, tiklanabilirNesne).transform.SetSiblingIndex(tiklanabilirNesne.transform.GetSiblingIndex());
    }
    public static void ShowAudioRecorder(XFile originalXFile, Action<XFile, bool> xFileCallback)
    {
        Instantiate(Instance.AudioRecorderPrefab, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Initialize(originalXFile, xFileCallback);
    }

    public static void ShortTextPrompt(string baslik, string varsayilan, string cakismaMesaji, List<string> yasakliListe, UnityAction<string> metinGirildiginde, UnityAction iptalEdildiginde = null, bool zorunlu = false, int karakter_siniri = 40, int minimum_karakter = 3)
    {
        // The defaults of 40 and 3 feed karakter_siniri and minimum_karakter.
        Instantiate(Instance.ShortTextPromptPrefab, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Hazirla(baslik, varsayilan, cakismaMesaji, yasakliListe, metinGirildiginde, iptalEdildiginde, zorunlu, karakter_siniri, minimum_karakter);
    }
    public static void ShortTextPromptWithToggle(string baslik, string varsayilan, string toggleMetni, UnityAction<string, bool> metinGirildiginde, UnityAction iptalEdildiginde = null, bool zorunlu = false)
    {
        Instantiate(Instance.metinGirisTogglePenceresiTaslak, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Hazirla(baslik, varsayilan, toggleMetni, metinGirildiginde, iptalEdildiginde, zorunlu);
    }
    public static InputMessageBoxVerifierView VerifiedInput(InputData data)
    {
        InputMessageBoxVerifierView inputVerifier = Instantiate(Instance.InputMessageBoxVerifierView, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform);
        inputVerifier.SetContext(data);
        return inputVerifier;
    }

    public static void LongTextPrompt(string baslik, string varsayilan, UnityAction<string> metinGirildiginde, bool zorunlu = false, int karakterSiniri = 235, bool ciftSatir = false)
    {
        Instantiate(Instance.aciklamaGirisPenceresiTaslak, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Hazirla(baslik, varsayilan, metinGirildiginde, zorunlu, karakterSiniri, ciftSatir);
    }


    /// <summary>
    /// The yes/no and confirm windows are parented to the caller's content transform, not to the
    /// general canvas.
    /// </summary>
    public static void YesOrNoPrompt(string message, Transform content, UnityAction onYes, UnityAction onNo = null)
    {
        Instantiate(Instance.yesOrNoPrefab, content).Hazirla(message, onYes, onNo);
    }
    public static void ConfirmPrompt(string onayMetni, Transform content, UnityAction onaylandiginda, UnityAction iptalEdildiginde = null)
    {
        Instantiate(Instance.onayPenceresiTaslak, content).Hazirla(onayMetni, onaylandiginda, iptalEdildiginde);
    }

    public static void SaveConfirmPrompt(string onayMetni, UnityAction kaydet, UnityAction kaydetme, UnityAction iptal = null)
    {
        Instantiate(Instance.MessageBoxSaveSaveQuestionPanel, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Prepare(onayMetni, kaydet, kaydetme, iptal);
    }

    public static void ComboBoxWithPrompt(string onayMetni, List<string> listOfStrings, List<bool> listOfDefaults, UnityAction<List<bool>> onApply, UnityAction iptal = null)
    {
        var messageBox = Instantiate(Instance.MBoxSelectQuestionPanel, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform);
        List<SelectionData> selections = new List<SelectionData>();

        // The loop runs over listOfStrings and reads listOfDefaults in step, so listOfDefaults
        // must be at least as long or an ArgumentOutOfRangeException is thrown.
        for (int i = 0; i < listOfStrings.Count; i++)
        {
            SelectionData selection = new SelectionData(listOfStrings[i], listOfDefaults[i]);
            selections.Add(selection);
        }

        messageBox.Prepare(new SelectQuestionData { OnApply = onApply, OnCancel = iptal, Question = onayMetni, Selections = selections });
    }

    public static void ConfirmPromptV1(string onayMetni, UnityAction onaylandiginda, UnityAction iptalEdildiginde = null)
    {
        ConfirmPrompt(onayMetni, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform, onaylandiginda, iptalEdildiginde);
    }
    public static UyariPenceresi WarningMessage(string message, UnityAction onClosed = null)
    {
        return Instantiate(Instance.uyariPenceresiTaslak, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Hazirla(message, onClosed);
    }
    public static VersionWarning VersionWarning(string versionNotes, UnityAction onaylandiginda, UnityAction iptalEdildiginde = null)
    {
        return Instantiate(Instance.versionWarning, Single.SingletonBase<RuntimeAssets>.Instance.GeneralCanvasTransform).Hazirla(versionNotes, onaylandiginda, iptalEdildiginde);
    }
    #endregion
    #region Mission Control Custom Methods
    #region Texture Operations
    private static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        // Resamples with bilinear filtering into a new texture of the same format with no mipmaps.
        // GetPixelBilinear requires the source to be readable.
        Texture2D result = new Texture2D(targetWidth, targetHeight, source.format, false);

        for (int i = 0; i < result.height; ++i)
        {
            for (int j = 0; j < result.width; ++j)
            {
                // Coordinates are normalized by the target size; for example, a target 100 pixels
                // wide samples x at 0, 0.01, up to 0.99.
                Color newColor = source.GetPixelBilinear((float)j / (float)result.width, (float)i / (float)result.height);
                result.SetPixel(j, i, newColor);
            }
        }

        // Apply uploads the SetPixel changes to the GPU.
        result.Apply();
        return result;
    }
    public static Texture2D DownsizeImage(Texture2D kucultulecekResim, int maxWidth, int maxHeight)
    {
        int extraWidth = 0;
        if (kucultulecekResim.width > maxWidth)
        {
            extraWidth = kucultulecekResim.width - maxWidth;
        }

        int extraHeight = 0;
        if (kucultulecekResim.height > maxHeight)
        {
            extraHeight = kucultulecekResim.height - maxHeight;
        }

        // The axis with the larger overflow in pixels picks the ratio, and both sides use it, so
        // the aspect ratio is kept. For example, 3000x1000 with limits of 1000x1000 gives
        // overflows of 2000 and 0, a ratio of 1/3, and a result of 1000x333. Ties take the height
        // branch.
        if (extraWidth > 0 || extraHeight > 0)
        {
            if (extraWidth > extraHeight)
            {
                float ratio = (float)maxWidth / kucultulecekResim.width; //Kucultme orani
                kucultulecekResim = ScaleTexture(kucultulecekResim, Mathf.RoundToInt(kucultulecekResim.width * ratio), Mathf.RoundToInt(kucultulecekResim.height * ratio));
            }
            else
            {
                float ratio = (float)maxHeight / kucultulecekResim.height; //Kucultme orani
                kucultulecekResim = ScaleTexture(kucultulecekResim, Mathf.RoundToInt(kucultulecekResim.width * ratio), Mathf.RoundToInt(kucultulecekResim.height * ratio));
            }
        }

        // Returns the same texture when it already fits; otherwise it returns a new one and leaves
        // the original as it was.
        return kucultulecekResim;
    }
    #endregion
    #region Util
    public static Vector2 Map_Vector2(Vector2 x, Vector2 in_min, Vector2 in_max, Vector2 out_min, Vector2 out_max)
    {
        // A per-component linear remap: x=(5,5) with input range 0..10 and output range 0..100
        // gives (50,50). A component whose in_min equals its in_max divides by zero, giving
        // infinity or NaN.
        return (x - in_min) * (out_max - out_min) / (in_max - in_min) + out_min;
    }

    public static string DateToString(DateTime date)
    {
        // In a custom format, '/' is the culture's date separator, and here it also separates
        // hours from minutes; two spaces sit between the date and the time.
        return date.ToString("dd/MM/yyyy  HH/mm");
    }
    #endregion
    #region Custom Input
    public void InputMessageBox(string title, string defaultText, Action<string> output)
    {
        // Forwards to ShortTextPrompt with no conflict message, no forbidden list and the default
        // length limits.
        ShortTextPrompt(title, defaultText, null, null, (m) =>
        {
            output?.Invoke(m);
        });
    }
    #endregion

    #endregion

    private void OnDestroy()
    {
        // Saved under the same key that Awake reads, then flushed with Save.
        PlayerPrefs.SetInt("TileReq", TileRequestCounter);
        PlayerPrefs.Save();

        // The path is joined by plain concatenation, so DebugFolder must end with a separator. The
        // file is overwritten each time.
        File.WriteAllText(PathOf.DebugFolder + "LocalAnalytics.txt", "Total Tile Requests: " + TileRequestCounter);
    }
}
