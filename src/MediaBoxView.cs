/*
 * Represents one media box in the editor: it fills in the box's files, creates a preview for each,
 * and handles edit, move, copy, delete and upload controls. Init must run first, because every
 * handler reads the MediaBoxData field it stores. Edits are made only when MediaBoxData.TryToEdit
 * allows them, and each accepted edit saves the active presentation. Suspending uploads removes
 * the box's files from the FileWizard upload list. If one of those files is uploading right then,
 * the whole upload pipeline is stopped and started again.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MediaBoxView : MonoBehaviour, ITasinabilirNesne
{
    public EditorMediaPreviewBox previewBoxPrefab;
    public MediaBoxData MediaBoxData;
    public Transform content;
    public event System.Action<MediaBoxData> OnDeleteListener;
    public List<GameObject> overlays;
    public const string Key_zx98 = "KEY_PLACEHOLDER";

    /// <summary>
    /// Loads each file's saved state from its cache path first, then from its read path. If neither
    /// file exists, the XFile keeps the values it already holds. A preview box is created for every
    /// entry in either case.
    /// </summary>
    public void Init(MediaBoxData mediaBoxData)
    {
        MediaBoxData = mediaBoxData;

        //Initial Media Loading from Files
        foreach (var xFile in mediaBoxData.MediaDatas)
        {
            if (File.Exists(xFile.XFilePath_CacheId))
            {
                FileManager.FromJsonOverwrite(xFile, xFile.XFilePath_CacheId);
            }
            else if (File.Exists(xFile.ReadXFilePath))
            {
                FileManager.FromJsonOverwrite(xFile, xFile.ReadXFilePath);
            }

            InstantiatePreviewBoxAndInit(xFile, mediaBoxData.MediaType);
        }
    }





    /// <summary>
    /// Standard accounts are only offered an upgrade. Otherwise the recorder opens on the current
    /// audio file, and the result is stored and saved only when the recorder reports changes.
    /// </summary>
    public void OnClicked_EditAudio()
    {
        if (Static.IsStandart)
        {
            Tools.ConfirmPromptV1(STR.ThisIsAProfessionalAccountfeatureWouldYouLikeToUpgradeYourAccount, () =>
            {
                Application.OpenURL("https://www.vendor.example/pricing");
            });
        }
        else if (MediaBoxData.TryToEdit)
        {
            Tools.ShowAudioRecorder(MediaBoxData.Properties.AudioXFile, (xFile, anyChanges) =>
            {
                if (anyChanges)
                {
                    MediaBoxData.Properties.AudioXFile = xFile;
                    Static.ActivePresent.Save(true);
                }
            });
        }
    }

    /// <summary>
    /// Adds OnSelectionCompleted to the shared menu controller on every call, and passes the
    /// current animation type as the starting choice.
    /// </summary>
    public void ShowToggleAnimationContextMenu()
    {
        Single.SingletonBase<ToggleContextMenuController>.Instance.gameObject.SetActive(true);
        Single.SingletonBase<ToggleContextMenuController>.Instance.Setup((int)MediaBoxData.Properties.AnimationType);
        Single.SingletonBase<ToggleContextMenuController>.Instance.OnSelectionCompleted.AddListener(OnSelectionCompleted);
    }


    void OnSelectionCompleted(int value)
    {
        if (MediaBoxData.TryToEdit == false)
        {
            return;
        }

        // The enum is cast first and 1 is subtracted afterwards, so the stored type is one below
        // the chosen value. For example, a value of 3 is stored as the member whose underlying
        // value is 2.
        var type = (MediaAnimationType)value - 1;
        MediaBoxData.Properties.AnimationType = type;
        Static.ActivePresent.Save(true);
        // The listener is removed only after an accepted edit; if editing is refused it stays
        // attached until the menu is opened again.
        Single.SingletonBase<ToggleContextMenuController>.Instance.OnSelectionCompleted.RemoveListener(OnSelectionCompleted);
    }


    /// <summary>
    /// Each preview is created as a child of the content transform, so the previews appear in the
    /// same order as MediaDatas.
    /// </summary>
    public void InstantiatePreviewBoxAndInit(XFile data, MediaType type)
    {
        var view = Instantiate(previewBoxPrefab, content);
        view.Init(data, type);
    }


    public string getDataName()
    {
        throw new System.NotSupportedException();
    }

    public MediaBoxData getMedya()
    {
        return MediaBoxData;
    }

    public Transform getTransform()
    {
        return transform;
    }


    public void OnMoveClicked()
    {
        if (MediaBoxData.TryToEdit == false)
        {
            return;
        }

        SingletonBase<EditorGaleriModulu>.Instance.TasimaBaslat(this);
    }



    /// <summary>
    /// Works on the files for which GetXFileFromUploadList reports false. Each one is sent to the
    /// server again, and its upload animator, if it has one, is told that the upload resumed.
    /// </summary>
    public void OnResumeUploadClicked()
    {
        for (int i = 0; i < MediaBoxData.MediaDatas.Count; i++)
        {
            var xFile = MediaBoxData.MediaDatas[i];
            if (xFile.GetXFileFromUploadList(out _) == false)
            {
                xFile.SaveToServer(false);
                xFile.UploadAnimator?.OnUploadResumed();
            }
        }
    }

    /// <summary>
    /// Suspends only while at least one file is not yet uploaded. If every file has HasUploaded
    /// set, nothing happens.
    /// </summary>
    public void OnSuspendUploadClicked()
    {
        if (MediaBoxData.MediaDatas.Any(it => !it.HasUploaded))
        {
            SuspendUpload();
        }
    }

    public void OnDeleteClicked(bool kaydet)
    {
        if (MediaBoxData.TryToEdit == false)
        {
            return;
        }

        // Listeners are told before the uploads are suspended and the object is destroyed. Unity's
        // Destroy takes effect only after the current frame, so this component is still usable for
        // the rest of the method.
        OnDeleteListener?.Invoke(MediaBoxData);
        SuspendUpload();

        if (kaydet)
        {
            SceneListView.ActiveScene.Save();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// Runs only when at least one of this box's files matches an upload list entry by
    /// XFilePath_CacheId. When it does, every file is removed from the list and notified, and the
    /// list is saved once at the end.
    /// </summary>
    void SuspendUpload()
    {
        if (MediaBoxData.MediaDatas.Any(it => FileWizard.Instance.UploadList.Any(it2 => it.XFilePath_CacheId == it2.XFilePath_CacheId)))
        {
            MediaBoxData.MediaDatas.ForEach(xFile =>
            {
                // Yükleme listesinden çıkart
                FileWizard.Instance.UploadList.RemoveAll(it => xFile.XFilePath_CacheId == it.XFilePath_CacheId);

                // Eğer hali hazırda yükleniyorsa
                if (xFile.IsUploadingNow())
                {
                    // Stopping every FileWizard coroutine and HTTP request also halts the uploads
                    // of other boxes. For that reason the upload wizard is started again below,
                    // after the in-progress file is cleared.
                    FileWizard.Instance.StopAllCoroutines();
                    MetropolisConnect.WebService.Unity.Utilities.MetropolisHttpRequest.StopAllRequests();

                    FileWizard.Instance.XFileInProgress = null;
                    UploadsWindow.Instance.RemoveFile(xFile);
                    EventManager.OnFileUploadStopped?.Invoke();

                    FileWizard.Instance.StartCoroutine(FileWizard.Instance.UploadWizard());
                }

                FileWizard.OnAnyFileProgressCompleted?.Invoke();
                xFile.OnUploadSuspended?.Invoke();
            });

            FileWizard.Instance.Save();
        }
    }

    /// <summary>
    /// XProgress.Begin is paired with the XProgress.End call at the end of CopyCoroutine. The copy
    /// itself waits until the export coroutine has filled in the holder.
    /// </summary>
    public void Copy()
    {
        XProgress.Begin(STR.Processing);
        StartCoroutine(CopyCoroutine());
    }

    IEnumerator CopyCoroutine()
    {
        DataHolder<MediaBoxData> exportable = new DataHolder<MediaBoxData>();
        yield return MediaBoxData.GetForExport(exportable);
        Clipboard.Copy(exportable.Data);
        XProgress.End();
    }

    public void ShowHideOverlay(bool val)
    {
        Debug.Log(val + " val");
        overlays.ForEach(it => it.SetActive(val));
        // GetComponentsInChildren is called without includeInactive, so preview boxes that are
        // inactive do not get the overlay change.
        new List<EditorMediaPreviewBox>(transform.GetComponentsInChildren<EditorMediaPreviewBox>()).ForEach(it => it.ShowHideOverlays(val));
    }
}
