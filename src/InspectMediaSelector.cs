/*
 * Inspector field for choosing, previewing, showing and deleting one media file: a picture, or an
 * mp4 video when the format is mp4. Set stores the file and format, wires the three buttons and
 * refreshes the preview, which decides whether Select or Show plus Delete are visible. Selecting
 * opens a file panel, imports the single chosen file through FileWizard and raises OnXFileChanged
 * with the new file. Deleting asks for confirmation, replaces the file with an empty one of the
 * same format and raises the same event. While selecting, every instantiated inspector window has
 * CanClose turned off until RefreshContext, a failure or an empty selection turns it back on.
 */
using System.IO;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Altevel.MetropolisConnect;
using Altevel.MetropolisConnect.Popup;
using Altevel.MetropolisConnect.UnityEvents;

public class InspectMediaSelector : InspectElement, Interactable
{
    #region Fields

    /// <summary>
    /// Raised with the current file after a successful import and after a delete.
    /// </summary>
    public XFileEvent OnXFileChanged = new XFileEvent();
    [SerializeField] private RawImage PreviewImage;
    [SerializeField] private Button SelectButton;
    [SerializeField] private Button ShowButton;
    [SerializeField] private TMP_Text TitleText;
    public Button DeleteButton;

    private FileFormat fileFormat;
    private Vector3 initialLocalScale;
    private XFile XFile;

    #endregion

    /// <summary>
    /// Returns itself so calls can be chained after creation.
    /// </summary>
    public InspectMediaSelector Set(string title, XFile xFile, FileFormat format)
    {
        fileFormat = format;
        XFile = xFile;
        TitleText.text = title;
        PreviewImage.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);

        ShowButton.onClick.AddListener(ShowMedia);
        DeleteButton.onClick.AddListener(RemoveFile);
        SelectButton.onClick.AddListener(SelectFile);
        RefreshContext(xFile);

        return this;
    }

    /// <summary>
    /// The return value of AsyncLoadPreviewAt picks the visible buttons now. OnImageLoaded sets
    /// them again once the load reports whether a texture arrived.
    /// </summary>
    private void RefreshContext(XFile xFile)
    {
        PreviewImage.transform.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        if (xFile.AsyncLoadPreviewAt(PreviewImage, MediaType.Picture, true, OnImageLoaded))
        {
            DeleteButton.gameObject.SetActive(true);
            ShowButton.gameObject.SetActive(true);
            SelectButton.gameObject.SetActive(false);
        }
        else
        {
            SelectButton.gameObject.SetActive(true);
            DeleteButton.gameObject.SetActive(false);
            ShowButton.gameObject.SetActive(false);
        }

        // Ends the closing block that SelectFile started.
        RuntimeInspectEditor.InstantiatedWindows.ForEach(t => { t.CanClose = true; });
    }

    private void OnImageLoaded(bool hasTexture, Texture arg2)
    {
        if (hasTexture)
        {
            DeleteButton.gameObject.SetActive(true);
            ShowButton.gameObject.SetActive(true);
            SelectButton.gameObject.SetActive(false);
        }
        else
        {
            DeleteButton.gameObject.SetActive(false);
            ShowButton.gameObject.SetActive(false);
            SelectButton.gameObject.SetActive(true);
        }
    }

    public void RemoveFile()
    {
        // The deletion runs only if the user confirms.
        Tools.ConfirmPromptV1(STR.AskUserIfWantsToRemoveAMedia, delegate
        {
            // The empty replacement keeps the old format, which ShowMedia reads.
            var tempFormat = XFile.Format;
            XFile.TryDelete();
            XFile = new XFile();
            XFile.Format = tempFormat;
            OnXFileChanged?.Invoke(XFile);
            RefreshContext(XFile);
        });
    }

    public void SelectFile()
    {
        // Blocks closing of inspector windows while the file panel and the import are in progress.
        RuntimeInspectEditor.InstantiatedWindows.ForEach(t => { t.CanClose = false; });

        // The extension filter allows pictures by default, and only mp4 when the field's format is
        // mp4.
        var strings = new[] {"jpg", "png", "jpeg"};
        if (fileFormat == FileFormat.mp4) strings = new[] {"mp4"};
        FileManager.LoadFilePanel(strings, delegate(string[] filepaths)
        {
            // Exactly one path starts an import. Zero paths only re-enables closing, and more than
            // one also shows an error popup.
            if (filepaths.Length == 1)
            {
                FileWizard.ImportFile(fileFormat, filepaths[0], delegate(XFile xFile)
                {
                    XFile = xFile;
                    XFile.AsyncLoadPreviewAt(PreviewImage, MediaType.Picture, true, null);
                    RefreshContext(XFile);
                    OnXFileChanged?.Invoke(XFile);
                }, delegate
                {
                    // On import failure the file stays unchanged; only closing is re-enabled.
                    Debug.LogWarning("File import failed: " + filepaths[0]);
                    RuntimeInspectEditor.InstantiatedWindows.ForEach(t => { t.CanClose = true; });
                });
            }
            else
            {
                RuntimeInspectEditor.InstantiatedWindows.ForEach(t => { t.CanClose = true; });
                if (filepaths.Length != 0)
                {
                    Popup.Pop("Bu işlem için sadece 1 tane resim veya video seçebilirsiniz.", Popup.ErrorColor, 3);
                }
            }
        }, null, false, "", "", Application.persistentDataPath);
    }

    public void ShowMedia()
    {
        // Pictures open in the image viewer and mp4 files play; any other format does nothing.
        if (XFile.Format == FileFormat.png || XFile.Format == FileFormat.jpg)
        {
            PresenterImageViewer.Instance.ShowImage(XFile);
        }
        else if (XFile.Format == FileFormat.mp4)
        {
            PresenterImageViewer.Instance.Play(XFile);
        }
    }

    /// <summary>
    /// Show stays usable either way. The field counts as interactable only when both Select and
    /// Delete are.
    /// </summary>
    public void SetInteractable(bool intractable)
    {
        SelectButton.interactable = intractable;
        DeleteButton.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return SelectButton.interactable && DeleteButton.interactable;
    }
}
