/*
 * Window that lists the upload queue, reached through the static Instance set in Awake. Opening it
 * with Toggle creates a row for each file in the wizard's upload list. Rows are keyed by XFile, so
 * a file never gets two rows. Closing hides the window, destroys every row and clears the map.
 * RefreshFileInfo and RemoveFile each update a single row and do nothing for a file that has no
 * row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UploadsWindow : MonoBehaviour
{
    public GameObject Window;
    public Image Background;

    public Transform ListContainer;
    public UploadView UploadViewPrefab;

    public Dictionary<XFile, UploadView> UploadViews = new Dictionary<XFile, UploadView>();

    public static UploadsWindow Instance;

    private void Awake()
    {
        Instance = this;
    }

    public void RefreshFileInfo(XFile xFile)
    {
        if (UploadViews.ContainsKey(xFile))
        {
            UploadViews[xFile].RefreshInfo();
        }
    }

    public void Toggle()
    {
        if (!Window.activeSelf)
        {
            FileWizard.Instance.UploadList.ForEach(it =>
            {
                AddView(it);
            });

            Window.SetActive(true);
            Background.enabled = true;
        }
        else
        {
            OnClicked_Close();
        }
    }

    public void AddView(XFile xFile)
    {
        if (!UploadViews.ContainsKey(xFile))
        {
            // Instantiate parents the new row under ListContainer, and Initialize returns the view
            // so it can be stored directly.
            UploadViews.Add(xFile,Instantiate(UploadViewPrefab, ListContainer).Initialize(xFile));
        }
    }

    public void OnClicked_Close()
    {
        Window.SetActive(false);

        foreach (UploadView uploadView in UploadViews.Values)
        {
            uploadView.Remove();
        }

        // The map is cleared after the loop because removing entries inside the foreach would
        // break the enumeration.
        UploadViews.Clear();
        Background.enabled = false;
    }

    public void RemoveFile(XFile xFile)
    {
        // While the window is hidden, any row for the file stays in the map until OnClicked_Close
        // clears it.
        if (Window.activeSelf && UploadViews.ContainsKey(xFile))
        {

            UploadView uploadView = UploadViews[xFile];
            uploadView.gameObject.SetActive(false);
            Destroy(uploadView.gameObject);
            UploadViews.Remove(xFile);
        }
    }
}
