/*
 * Runs a singleton chart editor that either creates a new chart or opens an existing chart XFile.
 * In both cases it creates a ChartLogic from the prefab inside ChartContainer and dims the
 * background with a black overlay. SaveButton.interactable serves as the unsaved-changes flag:
 * events and slider changes set it, while Save and Close clear it. Save writes the chart JSON and
 * the background value into the XFile, updates the preview box, and saves the scene and the file
 * cache. CreateNew or OpenChart must run before Save, Close or CreateMediaFromActiveChart, since
 * those all use currentChartLogic.
 */
using Chart.Scripts.BusinessLogic;
using DG.Tweening;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MediaChartEditor : SingletonBase<MediaChartEditor>
{
    private ChartLogic currentChartLogic;


    public ChartLogic ChartLogicPrefab;
    public Transform ChartContainer;
    public Sprite ChartIcon;
    internal XFile currentMediaData;

    private EditorMediaPreviewBox currentPreviewBox;
    private bool createdNew;
    public event System.Action OnCreatedBeforeExit;
    public Button ExitButton;
    public Button SaveButton;
    public GameObject RaycastHitTarget;
    public Canvas ChartCanvas;
    public Slider backgroundSlider;
    public TMP_Text TextMeshProSliderValue;
    /// <summary>
    /// Stays false during CreateNew and OpenChart, so slider changes then update the overlay but do
    /// not mark the chart unsaved. Only setTrue turns it on.
    /// </summary>
    bool ValueSaveButtonInteractable;
    void OnEnable()
    {
        // The subscription exists only while the component is enabled. Save-required events raised
        // while it is disabled do not enable the save button.
        EventManager.OnSaveRequiredOperation += OnSaveRequiredOperation_EventHandler;
    }

    void OnDisable()
    {
        EventManager.OnSaveRequiredOperation -= OnSaveRequiredOperation_EventHandler;
    }

    void OnSaveRequiredOperation_EventHandler()
    {
        SaveButton.interactable = true;
    }

    public void backgroundValueChanged()
    {
        if (ValueSaveButtonInteractable)
        {
            SaveButton.interactable = true;
        }
        // The float slider value is truncated to an int before the overlay, the label and the
        // slider are updated.
        SetSliderValue((int)backgroundSlider.value);
    }
    void SetSliderValue(int value)
    {
        SetBackgroundAlphaValue(value);
        TextMeshProSliderValue.text = value.ToString();
        backgroundSlider.value = value;
    }
    public void CreateNew()
    {
        ValueSaveButtonInteractable = false;
        ExitButton.gameObject.SetActive(true);
        SaveButton.gameObject.SetActive(true);
        ChartContainer.gameObject.SetActive(true);
        RaycastHitTarget.gameObject.SetActive(true);
        // Setting sibling index 1 places the new chart as the container's second child.
        currentChartLogic = Instantiate(ChartLogicPrefab, ChartContainer);
        currentChartLogic.transform.SetSiblingIndex(1);
        StartCoroutine(currentChartLogic.New());

        createdNew = true;
        ChartLoaded();
        // A new chart always starts at 153, which gives an overlay alpha of 0.6.
        SetSliderValue(153);
    }

    void OnDescriptionValueChanged(string arg0)
    {
        EventManager.OnSaveRequiredOperation?.Invoke();
    }

    /// <summary>
    /// When the active scene is not owned, the save button is hidden whatever OpenChart asked for.
    /// </summary>
    private void ChartLoaded()
    {
        if (!SceneListView.ActiveScene.IsOwned) SaveButton.gameObject.SetActive(false);
    }




    /// <summary>
    /// When currentMediaData is null, as it is after Close, nothing is written; only
    /// OnCreatedBeforeExit is raised for a new chart. SaveData gets false for a newly created chart
    /// and true for one that was opened.
    /// </summary>
    public void Save()
    {
        if (currentMediaData != null)
        {
            currentMediaData.DataString = currentChartLogic.GetJson();
            currentMediaData.BackgroundValue = (int)backgroundSlider.value;
            currentMediaData.SaveData(!createdNew);
            currentPreviewBox.OnEditDescriptionAccepted(currentMediaData.Description);
            SceneListView.ActiveScene.Save();
            Single.SingletonBase<FileToolbar>.Instance.SaveToCache();
        }

        if (createdNew)
            OnCreatedBeforeExit?.Invoke();

        SaveButton.interactable = false;
    }

    public void ClickedSaveAndClose()
    {
        Save();
        Close();
    }

    public void ClickedCancel()
    {
        if (SaveButton.interactable)
        {
            // Asks for confirmation only when there are unsaved changes.
            Tools.ConfirmPromptV1(STR.AskUserIfWantsToQuitWithoutSaving, () => Close());
        }
        else
        {
            Close();
        }
    }

    public void Hide()
    {
        // The three-way prompt appears only when there are unsaved changes and the scene is owned.
        // Both the save choice and the don't-save choice close the editor.
        if (SaveButton.interactable && SceneListView.ActiveScene.IsOwned)
        {
            Tools.SaveConfirmPrompt(
                STR.AskUserIfWantsToQuitWithoutSavingOrNotSaving,
                () =>
                {
                    Save();
                    Close();
                },
                Close);
        }
        else
        {
            Close();
        }
    }

    void SetBackgroundAlphaValue(int value)
    {
        // Values at or below 0 and at or above 255 are replaced by 153, so neither a fully clear
        // nor a fully opaque overlay can be set. For example, 204 gives an alpha of 0.8, and 255
        // gives 0.6.
        if (value <= 0 || value >= 255) value = 153;

        double alfa = value / 255d;
        // DOColor animates the overlay colour over 0.5 seconds instead of setting it at once.
        RaycastHitTarget.GetComponent<Image>().DOColor(new Color(0.0f, 0.0f, 0.0f, (float)alfa), 0.5f);
    }


    public void Close()
    {
        SaveButton.interactable = false;
        // Assumes a chart was opened or created earlier, because currentChartLogic is destroyed
        // without any check.
        Destroy(currentChartLogic.gameObject);
        ChartContainer.gameObject.SetActive(false);
        currentMediaData = null;
        RaycastHitTarget.gameObject.SetActive(false);
    }

    public void setTrue(bool value)
    {
        ValueSaveButtonInteractable = value;
    }

    /// <summary>
    /// The slider is set before the chart is applied. ApplyXFile then runs as a coroutine, so the
    /// chart finishes loading in later frames.
    /// </summary>
    public void OpenChart(XFile mediaBoxData, bool interactable,
                          EditorMediaPreviewBox currentPreviewBox)
    {
        ValueSaveButtonInteractable = false;
        ExitButton.gameObject.SetActive(true);
        SaveButton.gameObject.SetActive(interactable);
        ChartContainer.gameObject.SetActive(true);
        RaycastHitTarget.gameObject.SetActive(true);
        currentChartLogic = Instantiate(ChartLogicPrefab, ChartContainer);
        currentChartLogic.transform.SetSiblingIndex(1);

        currentMediaData = mediaBoxData;
        this.currentPreviewBox = currentPreviewBox;

        SetSliderValue(mediaBoxData.BackgroundValue);
        StartCoroutine(currentChartLogic.ApplyXFile(mediaBoxData, interactable));

        createdNew = false;
        ChartLoaded();
    }

    /// <summary>
    /// Builds a Chart media box that holds one new txt XFile with the current chart JSON and
    /// background value. That file is saved with SaveData(false) before the box is returned.
    /// </summary>
    public MediaBoxData CreateMediaFromActiveChart()
    {
        MediaBoxData mediaBoxData = new MediaBoxData();
        mediaBoxData.MediaType = MediaType.Chart;

        MediaBoxData mediaBoxData2 = new MediaBoxData();
        mediaBoxData2.MediaType = MediaType.Text;

        XFile chartXFile = FileWizard.CreateNewXFile(FileFormat.txt);
        chartXFile.BackgroundValue = (int)backgroundSlider.value;
        chartXFile.DataString = currentChartLogic.GetJson();
        chartXFile.SaveData(false);

        mediaBoxData.MediaDatas.Add(chartXFile);

        return mediaBoxData;
    }
}
