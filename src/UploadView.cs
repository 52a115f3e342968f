/*
 * Shows one row in the uploads list for a single XFile: its name, tagged while it is the wizard's
 * file in progress, and its formatted byte size. Initialize binds the file and shows the row, and
 * RefreshInfo reads both texts again. Cancelling takes the file out of the wizard's queue and
 * saves it. If that file is uploading now, it stops the upload and restarts the wizard loop. It
 * then drops the row from the window and raises the wizard's progress-completed event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MetropolisConnect.WebService.Unity.Utilities;
using Object = UnityEngine.Object;

public class UploadView : MonoBehaviour
{
    public Text NameText;
    public Text SizeText;
    public GameObject CancelButton;

    public XFile XFile;

    public UploadView Initialize(XFile xFile)
    {
        XFile = xFile;
        RefreshText();

        gameObject.SetActive(true);

        // The size is left empty when the file has no data bytes loaded.
        SizeText.text = xFile.DataBytes != null ? FileSizeFormatter.FormatSize(xFile.DataBytes.Length) : string.Empty;
        return this;
    }

    public void RefreshInfo()
    {
         SizeText.text = XFile.DataBytes != null ? FileSizeFormatter.FormatSize(XFile.DataBytes.Length) : string.Empty;
        RefreshText();
    }

    private void RefreshText()
    {
         NameText.text = FileWizard.Instance.XFileInProgress != XFile ? XFile.Name : XFile.Name + $" ({STR.UploadingNow})";
    }

   
    public void OnClicked_Cancel()
    {
        // The file is removed before Save so the saved list no longer holds it.
        FileWizard.Instance.UploadList.Remove(XFile);

        FileWizard.Instance.Save();

        if (FileWizard.Instance.XFileInProgress == XFile)
        {
            // This stops every coroutine on the wizard, not just this upload, which is why the
            // wizard loop is started again below.
            FileWizard.Instance.StopAllCoroutines();
            MetropolisHttpRequest.StopAllRequests();

            FileWizard.Instance.XFileInProgress = null;
            EventManager.OnFileUploadStopped?.Invoke();
            FileWizard.Instance.StartCoroutine(FileWizard.Instance.UploadWizard());
        }

        UploadsWindow.Instance.RemoveFile(XFile);


        FileWizard.OnAnyFileProgressCompleted?.Invoke();
    }

    public void Remove()
    {
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
