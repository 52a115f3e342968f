/*
 * Drives one progress overlay through static calls on the Instance set in Awake, so this component
 * must have woken before any of those calls. Begin and BeginFullScreen show the Root with a
 * half-transparent or an opaque background and an optional cancel button, and End hides it and
 * resets the counters. Work is counted with AddProcess and RemoveProcess. LateUpdate turns the
 * counters into a fill amount while the overlay is shown, or into short popups while it is hidden.
 * Run starts coroutines on this component so that cancelling can stop them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect;
using Popup = Altevel.MetropolisConnect.Popup;

public class XProgress : MonoBehaviour
{
    public GameObject Root;
    public Image Background;
    public Text MessageView;
    public Text InfoView;
    public Image ProgressView;
    public Button CancelButton;
    public List<GameObject> FullscreenObjects;

    public static XProgress Instance;
    /// <summary>
    /// These counters are shared by every caller; RemoveProcess never lets CurrentProcess exceed
    /// TotalProcess.
    /// </summary>
    private static int CurrentProcess, TotalProcess;
    private void Awake()
    {
        Instance = this;
    }
    #region PUBLIC STATIC FUNCTIONS
    public static void Run(IEnumerator coroutine)
    {
        Instance.StartCoroutine(coroutine);
    }

    public static void BeginFullScreen(string message, bool cancellable = false, System.Action cancelled = null)
    {
        Instance.Background.color = new Color (0, 0, 0, 1f);
        Instance.FullscreenObjects.ForEach(it =>
        {
            it.gameObject.SetActive(true);
        });
        _Begin(message, cancellable, cancelled);
    }

    public static void Begin(string message = "", bool cancellable = false, System.Action cancelled = null)
    {
        Instance.Background.color = new Color(0, 0, 0, 0.5f);
        Instance.FullscreenObjects.ForEach(it =>
        {
            it.gameObject.SetActive(false);
        });
        _Begin(message, cancellable, cancelled);
    }

    static void _Begin(string message, bool cancellable = false, System.Action cancelled = null)
    {
        Instance.ProgressView.fillAmount = 0;

        ClearInfo();

        // Listeners from the previous Begin are dropped, so cancel runs only the latest callback.
        Instance.CancelButton.onClick.RemoveAllListeners();
        if (cancellable)
        {
            Instance.CancelButton.onClick.AddListener(() =>
            {
                // Stops every coroutine started through Run and hides the overlay before calling
                // the caller's callback.
                Instance.StopAllCoroutines();
                End();
                cancelled?.Invoke();

            });
        }

        Instance.CancelButton.gameObject.SetActive(cancellable);
        Instance.ProgressView.gameObject.SetActive(false);
        Instance.MessageView.text = message.HasValue() ? message : STR.PleaseWait;

        Instance.show();
    }

    public static void ClearInfo()
    {
        Instance.InfoView.gameObject.SetActive(false);
    }
    public static void SetInfo(string info)
    {
        // Info text changes only while the overlay is shown; calls made while it is hidden are
        // ignored.
        if (Instance.Root.activeSelf)
        {
            if (info.HasValue())
            {
                Instance.InfoView.text = info;
                Instance.InfoView.gameObject.SetActive(true);
            }
            else
                Instance.InfoView.gameObject.SetActive(false);
        }
    }

    public static void ClearProcess()
    {
        TotalProcess = 0;
        CurrentProcess = 0;
    }

    public static void RemoveProcess()
    {
        CurrentProcess = Mathf.Min(CurrentProcess + 1, TotalProcess);
    }

    public static void AddProcess(int count)
    {
        TotalProcess += count;
    }
    #endregion

    #region MONOBEHAVIOUR FUNCTIONS
    private void LateUpdate()
    {
        // While work remains, the display refreshes every frame. Once all counted work is done,
        // both counters drop back, so a total of 5 with a current of 5 becomes 0 and 0, and the
        // next AddProcess starts a new run.
        if (TotalProcess > CurrentProcess)
        {
            UpdateProgress();
        }
        else
        {
            if (CurrentProcess > 0)
            {
                TotalProcess -= CurrentProcess;
                CurrentProcess = 0;
            }
        }
    }
    #endregion

    #region PUBLIC STATIC FUNCTION
    public static void UpdateProgress()
    {
        // Both values are floored at 1, so a current of 0 out of a total of 4 already shows 0.25,
        // and a total of 0 shows 1.
        float progress = (Mathf.Max((float)CurrentProcess, 1f) / Mathf.Max((float)TotalProcess, 1f));
        Instance.ProgressView.fillAmount = progress;
        if (Instance.Root.activeSelf)
        {
            Instance.ProgressView.gameObject.SetActive(true);
        }
        else
        {
            // While the overlay is hidden, each call pops a one-second popup with the rounded
            // percentage; for example, a progress of 0.25 appends 25 to the text.
            string progressPercentStr = STR.ProcessingPercentage + Mathf.RoundToInt(progress * 100f).ToString();

            //Popup initiation
            Popup.Popup.New()
                .Text(progressPercentStr)                //Text content
                .Time(1)                                 //Duration of popup
                .Pop();

            if (progress >= 1)
            {
                Popup.Popup.Kill();
            }
        }
    }

    public static void End()
    {
        Instance.hide();
        ClearProcess();
    }
    #endregion

    #region PRIVATE FUNCTIONS
    private void show()
    {
        Instance.Root.SetActive(true);
    }
    private void hide()
    {
        Instance.Root.SetActive(false);
        Instance.InfoView.gameObject.SetActive(false);
        Instance.ProgressView.gameObject.SetActive(false);
    }
    #endregion

    #region STATIC VARIABLES
    public static bool InProgress
    {
        get
        {
            // Uses activeInHierarchy, so it reads false when the Root is active but a parent is
            // not, unlike the activeSelf checks elsewhere.
            return Instance.Root.activeInHierarchy;
        }
    }
    #endregion

    #region MONOBEHAVIOUR FUNCTIONS
    private void OnApplicationQuit()
    {
        // On quit, invoking the cancel click runs the handler registered by a cancellable Begin,
        // which stops coroutines and calls its callback.
        if (Instance.Root.activeSelf)
            Instance.CancelButton.onClick?.Invoke();
    }
    #endregion
}
