/*
 * Shows an upload progress panel driven by static upload events. Each status update opens the
 * panel and the toolbar loading state, then writes the remaining size and file count. The stop
 * event hides both again.
 */
using UnityEngine;
using TMPro;
using Single;

public class WebLoadingUINotifier : SingletonBase<WebLoadingUINotifier>
{
    public GameObject ChildPanel;

    public TextMeshProUGUI SizeLeftMB;
    public TextMeshProUGUI FilesLeftMB;

    void Awake()
    {
        // Handlers are added in Awake and removed in OnDestroy, so the static events stop calling
        // this object once it is destroyed.
        EventManager.OnFileUploadStopped += OnFileTransferStopped_EventHandler;
        EventManager.OnFileUploadStatusChanged += OnFileUploadStatusChanged_EventHandler;
    }

    void OnDestroy()
    {
        EventManager.OnFileUploadStopped -= OnFileTransferStopped_EventHandler;
        EventManager.OnFileUploadStatusChanged -= OnFileUploadStatusChanged_EventHandler;
    }

    private void OnFileUploadStatusChanged_EventHandler(UploadStatus obj)
    {
        OnFileTransferStarted_EventHandler();

        // Converts by 10^6, so 2,500,000 gives "2.50 MB".
        var sizeLeftMB = obj.SizeLeft * 0.000001f;

        // When nothing is left, the texts keep their last values, although the panel has already
        // been opened above.
        if (sizeLeftMB < Mathf.Epsilon)
            return;

        SizeLeftMB.text = sizeLeftMB.ToString("0.00") + " MB";
        FilesLeftMB.text = "Kalan dosya: " + obj.FilesLeft;
    }

    private void OnFileTransferStarted_EventHandler()
    {
        ChildPanel.gameObject.SetActive(true);

        // The toolbar is optional; its loading state is only touched when an instance exists.
        if (FileToolbar.Instance != null)
        {
            FileToolbar.Instance.ShowLoading();
        }
    }

    private void OnFileTransferStopped_EventHandler()
    {
        ChildPanel.gameObject.SetActive(false);

        if (FileToolbar.Instance != null)
        {
            FileToolbar.Instance.CloseLoading();
        }
    }
}
