/*
 * Displays a table from a box's first media file. It loads the file from its data path, or from
 * its cache path when that file is missing. It then shows the table view and sets the description.
 * When neither file exists it logs an error and hides itself.
 */
using System.IO;
using TMPro;
using UnityEngine;

public class TableElement : MediaElement
{
    [SerializeField]
    TableData TableData;

    public GameObject TableDescription;

    public TextMeshProUGUI TableDescriptionText;

    public TableView TableView;

    private MediaBoxData mediaBoxData;

    public override void SetContext(MediaBoxData data)
    {
        mediaBoxData = data;

        if (File.Exists(mediaBoxData.MediaDatas[0].DataPath_Id))
        {
            TableData = FileWizard.ExcelLoader(mediaBoxData.MediaDatas[0].DataPath_Id);
            gameObject.SetActive(true);
            TableView.ShowTable(TableData);
            SetDescription(data);
        }
        else if (File.Exists(mediaBoxData.MediaDatas[0].DataPath_CacheId))
        {
            TableData = FileWizard.ExcelLoader(mediaBoxData.MediaDatas[0].DataPath_CacheId);
            gameObject.SetActive(true);
            TableView.ShowTable(TableData);
            SetDescription(data);
        }
        else
        {
            Debug.LogError("Table file not found!",this);
            gameObject.SetActive(false);
        }
    }

    void SetDescription(MediaBoxData data)
    {
        // The description label is shown in upper case only when the text is non-empty; otherwise
        // it is hidden.
        var desc = data.MediaDatas[0].Description;

        if (!desc.IsNullOrEmpty())
        {
            TableDescription.gameObject.SetActive(true);
            TableDescriptionText.text = desc.ToUpperLocal();
        }
        else
        {
            TableDescription.gameObject.SetActive(false);
        }
    }
}
