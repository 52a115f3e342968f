/*
 * Shows a chart media element. SetContext stores the box data and shows the first file's
 * description in upper case, or hides the label when there is none. On enable, that first file is
 * handed to the chart logic's coroutine.
 */
using Chart.Scripts.BusinessLogic;
using TMPro;
using UnityEngine;

public class ChartView : MediaElement
{
    [SerializeField] private ChartLogic Chart;

    public GameObject ChartDescription;
    public TextMeshProUGUI ChartDescriptionText;

    private MediaBoxData mediaBoxData;

    private void OnEnable()
    {
        // SetContext must have run before the object is enabled, since mediaBoxData is assigned
        // only there.
        StartCoroutine(Chart.ApplyXFile(mediaBoxData.MediaDatas[0], false));
    }

    public override void SetContext(MediaBoxData data)
    {
        mediaBoxData = data;

        var desc = data.MediaDatas[0].Description;

        if (!desc.IsNullOrEmpty())
        {
            ChartDescription.gameObject.SetActive(true);
            ChartDescriptionText.text = desc.ToUpperLocal();
        }
        else
        {
            ChartDescription.gameObject.SetActive(false);
        }
    }
}
