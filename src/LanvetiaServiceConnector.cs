/*
 * Runs the dialog that ties the active scene to a remote feature service: a URL is entered or
 * picked, its feature list is fetched into a dropdown, and choosing a feature fetches one sample
 * record whose extended-data fields each become a LanvetiaAttributeAdaptorView row. Awake reads
 * the data source type and sets the title, and Start runs InitializeCoroutine, which replays a
 * saved setting through the same coroutines and reattaches its saved adaptors. The static
 * isChanged flag, also set by the rows, decides whether OnClicked_Confirm saves the scene. Confirm
 * builds a LanvetiaServiceConnection from the URL, feature, format, filters and all rows' adaptors
 * and stores it on the active scene.
 */
using DataServer;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;

/// <summary>
/// Dialog that links the active scene to a LANVETIA service: fetch the feature list, pick a feature and
/// output format, map attributes, then save.
/// </summary>
public class LanvetiaServiceConnector : RayBlocker
{
    public GameObject GetFeatureListPanel;
    public TMP_InputField UrlInputField;
    public GameObject SelectFeaturePanel;
    public TMP_Dropdown FeaturesDropdown;
    public Transform FeatureListContainer;
    public GameObject AttributeAdaptorPanel;
    public LanvetiaAttributeAdaptorView Prefab_LanvetiaAttributeAdaptor;
    public Transform FormatterContainer;
    public Button ButtonShowLANVETIAHistory;
    public GameObject ConfirmButton;
    /// <summary>
    /// Set from the dropdown or the saved setting; GetExtendedDataCoroutine reads it, so it must be
    /// set before that coroutine starts.
    /// </summary>
    private LanvetiaFeatureType selectedFeature;
    /// <summary>
    /// Kept in dropdown order minus the leading placeholder, so dropdown index i maps to
    /// listedFeatures[i - 1].
    /// </summary>
    private List<LanvetiaFeatureType> listedFeatures = new List<LanvetiaFeatureType>();
    public List<LanvetiaAttributeAdaptorView> ActiveAdaptors = new List<LanvetiaAttributeAdaptorView>();
    /// <summary>
    /// Format sent with the sample request and saved on confirm; KML until the saved setting or the
    /// dropdown changes it.
    /// </summary>
    private string selectedOutputFormat = "KML";

    /// <summary>
    /// Static so rows can set it without a reference back; Awake resets it each time the dialog
    /// opens.
    /// </summary>
    public static bool isChanged;
    /// <summary>
    /// URL used by both fetch coroutines. It is copied from the input field only by the fetch
    /// button or from the saved setting, so editing the field alone changes nothing.
    /// </summary>
    private string url;

    /// <summary>
    /// Filled by GetExtendedDataCoroutine, one list per type guessed from each field's sample
    /// value, and put into the setting on confirm.
    /// </summary>
    private List<DateFilter> dateFilters = new List<DateFilter>();
    private List<NumberFilter> numberFilters = new List<NumberFilter>();
    private List<TextFilter> textFilters = new List<TextFilter>();
   
    public TMP_Text Title;
    public DataSourceType lanvetiaSourceType;
    public TMP_Dropdown OutputFormatDropdown;
    
    void Awake()
    {
        isChanged = false;
        // A type other than markers or polygons only logs an error and leaves the title unchanged.
        lanvetiaSourceType = GroupListView.ActiveGroup.ExtraData.DataSourceType;

        switch (lanvetiaSourceType)
        {
            case DataSourceType.MapMarkers:
                Title.text = "Göstergeler için LANVETIA Bağlantısı Kur";
                break;
            case DataSourceType.GroupingPolygons:
                Title.text = "Gruplama Poligonları için LANVETIA Bağlantısı Kur";
                break;
            default:
                Debug.LogError("Data Source Type Error: " + GroupListView.ActiveGroup.ExtraData.DataSourceType);
                break;
        }

        // The history button is wired only when there are known URLs; otherwise it is hidden.
        var lanvetiaUrls = Static.ActivePresent.GetAvailableLanvetiaUrls();
        if (lanvetiaUrls.Count > 0)
        {
            ButtonShowLANVETIAHistory.onClick.AddListener(() => OnClicked_HistoryLANVETIALinksButton(lanvetiaUrls));
        }
        else
        {
            ButtonShowLANVETIAHistory.gameObject.SetActive(false);
        }
    }

    void Start()
    {
        StartCoroutine(InitializeCoroutine());
    }

    /// <summary>
    /// Does nothing when the scene has no saved URL. Otherwise it sets the format first so the
    /// later sample request uses it, fetches the feature list, finds the saved feature by Name and
    /// fetches its fields.
    /// </summary>
    IEnumerator InitializeCoroutine()
    {
        var lastLanvetiaSetting = SceneListView.ActiveScene.ExtraData.LanvetiaSetting;
        if (lastLanvetiaSetting.Url.HasValue())
        {
            //Firstly Set Output Format --------------
            if (lastLanvetiaSetting.OutputFormat.HasValue())
            {
                selectedOutputFormat = lastLanvetiaSetting.OutputFormat;
                for (int i = 0; i < OutputFormatDropdown.options.Count; i++)
                {
                    if (OutputFormatDropdown.options[i].text == selectedOutputFormat)
                    {
                        // Changes the selection without raising the dropdown's change event, so no
                        // handler runs during restore.
                        OutputFormatDropdown.SetValueWithoutNotify(i);
                        break;
                    }
                }
            }

            UrlInputField.text = lastLanvetiaSetting.Url;
            url = lastLanvetiaSetting.Url;
            yield return GetFeatureListCoroutine();
            // An empty list also covers a failed fetch, because the fetch coroutine then returns
            // before filling listedFeatures.
            if (listedFeatures.Count > 0)
            {
                //Set, Get & Haydi!
                selectedFeature = lastLanvetiaSetting.FeatureType;
                int featureIndex = listedFeatures.ConvertAll(it => it.Name).IndexOf(selectedFeature.Name);
                if (featureIndex != -1)
                {
                    // The +1 skips the placeholder option at index 0.
                    FeaturesDropdown.SetValueWithoutNotify(featureIndex + 1);
                    yield return GetExtendedDataCoroutine();
                    if (ActiveAdaptors.Count > 0)
                    {
                        var adaptors = lastLanvetiaSetting.AttributeAdaptors;
                        // Saved adaptors whose field name matches no fetched field are dropped and
                        // reported, e.g. saved names A and B with fields A and C keep A and warn
                        // about B; isChanged then makes confirm save the trimmed setting.
                        var removedAttributes = adaptors.FindAll(it => !ActiveAdaptors.Any(it2 => it.LanvetiaAttributeName.Equals(it2.SimpleData.Name)));
                        adaptors.RemoveAll(it => removedAttributes.Contains(it));

                        if (removedAttributes.Count > 0)
                        {
                            string removedAttributeList = string.Join(", ", removedAttributes.ConvertAll(it => it.LanvetiaAttributeName));
                            Tools.WarningMessage(string.Format(STR.Message_RemovedUnusedXAttributes, removedAttributeList));
                            isChanged = true;
                        }
                        
                        // Hands each remaining saved adaptor to the row with the same field name.
                        foreach (var activeAdaptorView in ActiveAdaptors)
                        {
                            foreach (var activeAdaptor in adaptors)
                            {
                                if (activeAdaptorView.SimpleData.Name.Equals(activeAdaptor.LanvetiaAttributeName))
                                {
                                    activeAdaptorView.AttributeAdaptors.Add(activeAdaptor);
                                }
                                activeAdaptorView.RefreshLabel();
                            }
                        }
                        

                    }
                    else
                    {
                        Tools.WarningMessage(STR.Message_NoContentFoundForFeature);
                    }
                }
                else
                {
                    Tools.WarningMessage(STR.Message_SelectedFeatureIsNoMore);
                    ConfirmButton.SetActive(false);
                }
            }
            else
            {
                Tools.WarningMessage(STR.Error_CannotAccessSelectedLanvetiaService);
                ConfirmButton.SetActive(false);
            }
        }

    }

    /// <summary>
    /// An empty field shows a warning instead of fetching.
    /// </summary>
    public void OnClicked_GetFeatureList()
    {
        url = UrlInputField.text;
        if (url.Length > 0)
        {
            GetFeatureList();
        }
        else
        {
            Tools.WarningMessage(STR.Requirement_UrlRequiredForServiceConnection);
        }
    }
    
    public void OnClicked_HistoryLANVETIALinksButton(List<string> lanvetiaUrls)
    {
        // The window is placed at a stored location; its height grows 100 per URL up to 600, e.g.
        // 3 URLs give 300 and 8 give 600.
        InspectWindowUtils.GetTargetLocation("LANVETIAHistoryWindow", out Vector3 position);
        InspectWindow window = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow(STR.LANVETIAHistory, position, false);

        window.Width = 600;
        window.Height = Mathf.Min(lanvetiaUrls.Count * 100,600);
        
        var listView = window.Add<InspectListView>();
        foreach (var lanvetiaUrl in lanvetiaUrls)
        {
            var lanvetiaUrlView = listView.Add<InspectDataSourceListItemView>();
            DataSourceListItemData data = new DataSourceListItemData
            {
                Title = lanvetiaUrl,
                HighlightColor = new Color(0,0.58f,0.58f)
            };

            // Picking an entry closes the window and only fills the input field; the fetch button
            // still has to be pressed.
            data.OnClick.AddListener(() =>
            {
                window.TryExit();
                OnClicked_SetLANVETIAUrl(lanvetiaUrl);
            });
            lanvetiaUrlView.SetContext(data);
        }
    }

    public void OnClicked_SetLANVETIAUrl(string lanvetiaUrl)
    {
        UrlInputField.text = lanvetiaUrl;
    }

    /// <summary>
    /// Takes the caption text as the new format. When a real feature is selected (index above the
    /// placeholder), OnFeatureSelected refetches its sample in that format and marks the setting
    /// changed.
    /// </summary>
    public void OnOutputFormatChanged()
    {
        selectedOutputFormat = OutputFormatDropdown.captionText.text;

        if (FeaturesDropdown.value > 0)
        {
            OnFeatureSelected();
        }
    }

    public void GetFeatureList()
    {
        StartCoroutine(GetFeatureListCoroutine());
    }

    public IEnumerator GetFeatureListCoroutine()
    {
        XProgress.Begin(STR.Loading_FeatureListFromXUrl + url);
        yield return new WaitForSeconds(1f);

        var sentFeatures = new List<LanvetiaFeatureType>();
        var getFeatureListRequest = new DataServer_Lanvetia_GetFeatureList(url);

        yield return getFeatureListRequest.Process();
        // On failure the progress ends, the request message is shown, and listedFeatures keeps its
        // earlier contents.
        if (getFeatureListRequest.Failed)
        {
            XProgress.End();
            string errorDetails = getFeatureListRequest.Message;
            Tools.WarningMessage(string.Format(STR.Error_CannotAccessFeatureList, errorDetails));
            yield break;
        }

        sentFeatures = getFeatureListRequest.Response.FeatureTypes;
        ShowFeatureList(sentFeatures);
        XProgress.End();
    }

    /// <summary>
    /// Rebuilds the dropdown with the placeholder first, then one option per feature by Title.
    /// Features are matched later by dropdown index, and by Name when restoring.
    /// </summary>
    public void ShowFeatureList(List<LanvetiaFeatureType> featureList)
    {
        if (featureList.Count > 0)
        {
            var options = new List<TMP_Dropdown.OptionData>() { new TMP_Dropdown.OptionData() { text = STR.SelectFeature } };

            listedFeatures.Clear();
            foreach (var feature in featureList)
            {
                listedFeatures.Add(feature);
                options.Add(new TMP_Dropdown.OptionData() { text = feature.Title });
            }

            FeaturesDropdown.options = options;
            SelectFeaturePanel.SetActive(true);
        }
        else
        {
            Tools.WarningMessage(STR.Message_NoFeaturesInService);
            SelectFeaturePanel.SetActive(false);
            ConfirmButton.SetActive(false);
        }
    }

    public void OnFeatureSelected()
    {
        // Marks changed even when the placeholder is picked, which hides the adaptor panel and the
        // confirm button.
        isChanged = true;
        int optionIndex = FeaturesDropdown.value;
        if (optionIndex > 0)
        {
            selectedFeature = listedFeatures[optionIndex - 1];
            StartCoroutine(GetExtendedDataCoroutine());
        }
        else
        {
            AttributeAdaptorPanel.SetActive(false);
            ConfirmButton.SetActive(false);
        }
    }

    /// <summary>
    /// Asks the service for at most one feature in the chosen format and loads the reply as XML
    /// with DTD processing ignored and no resolver. A reply with no Placemark or featureMember
    /// element is reported as a format the feature does not support.
    /// </summary>
    public IEnumerator GetExtendedDataCoroutine()
    {
        XProgress.Begin(STR.GettingFeatureFormatForX + selectedFeature.Title);
        yield return new WaitForSeconds(1f);

        var getFeatureRequest = new XLanvetiaRequest_GetFeature(url, selectedFeature, outputFormat: selectedOutputFormat, maxFeatures: 1);

        yield return getFeatureRequest.Process();
        if (getFeatureRequest.Failed)
        {
            XProgress.End();
            AttributeAdaptorPanel.SetActive(false);
            ConfirmButton.SetActive(false);
            Tools.WarningMessage(string.Format(STR.CannotAccessToFeature, selectedFeature.Title, getFeatureRequest.Message));
            yield break;
        }

        var featureXml = getFeatureRequest.Response.Content;

        Debug.Log("Feature Content: " + featureXml);
        XDocument featureDocument;
        using (TextReader content = new StringReader(featureXml))
        using (XmlReader reader = XmlReader.Create(content, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
        {
            featureDocument = XDocument.Load(reader);
        }

        List<LanvetiaSimpleData> lanvetiaSimpleDatas = new List<LanvetiaSimpleData>();

        // Matching by LocalName ignores XML namespaces, so prefixed elements also count.
        if (!featureDocument.Descendants().Any(it => it.Name.LocalName.Equals("Placemark") || it.Name.LocalName.Equals("featureMember")))
        {
            XProgress.End();
            AttributeAdaptorPanel.SetActive(false);
            ConfirmButton.SetActive(false);
            Tools.WarningMessage(string.Format(STR.SelectedFeatureDoesntSupportSelectedOutputFormat, selectedOutputFormat));
            yield break;
        }

        // Filters are cleared only after the reply passes the checks, so a failed fetch leaves the
        // earlier filters in place.
        dateFilters.Clear();
        numberFilters.Clear();
        textFilters.Clear();
        // Only the first SchemaData element is read. Each of its descendants becomes a field named
        // by its name attribute, with its text as the sample value.
        var simpleDataElement = featureDocument.Descendants().FirstOrDefault(it => it.Name.LocalName == "SchemaData");

        if (simpleDataElement != null)
        {
            lanvetiaSimpleDatas = simpleDataElement.Descendants().ToList().ConvertAll(it => new LanvetiaSimpleData { Name = it.Attribute("name").Value, Value = it.Value });

            foreach (var lanvetiaSimpleData in lanvetiaSimpleDatas)
            {
                // Filters are sorted by the type guessed from the sample value.
                FilterBase filter = XTools.GetLanvetiaFilterAdaptorByValue(lanvetiaSimpleData.Value);
                filter.Name = lanvetiaSimpleData.Name;

                // A None type is only logged, and the field still gets a row; the other types go
                // into their own list.
                switch (filter.Type)
                {
                    case ValueType.None:
                        Debug.LogError("Filter type error!");
                        break;
                    case ValueType.Date:
                        dateFilters.Add(filter as DateFilter);
                        break;
                    case ValueType.Number:
                        numberFilters.Add(filter as NumberFilter);
                        break;
                    case ValueType.Text:
                        textFilters.Add(filter as TextFilter);
                        break;
                    default:
                        break;
                }
            }
        }

        // Runs even when no SchemaData was found, so the empty list makes ListAdaptors warn and
        // hide the panel.
        ListAdaptors(lanvetiaSimpleDatas);
        XProgress.End();
        ConfirmButton.SetActive(true);
    }

    public void ListAdaptors(List<LanvetiaSimpleData> simpleDatas)
    {
        // Old rows are destroyed before new ones are made, so a refetch never shows stale fields.
        foreach (LanvetiaAttributeAdaptorView item in ActiveAdaptors)
        {
            item.Remove();
        }

        ActiveAdaptors.Clear();

        if (simpleDatas.Count > 0)
        {
            List<MetropolisAttribute> sceneAttributeOption;
            // The options come from the active scene's parent group type: four for markers, one
            // for polygons, and none plus a logged error otherwise.
            DataSourceType dataSourceType = SceneListView.ActiveScene.ParentGroup.ExtraData.DataSourceType;
            switch (dataSourceType)
            {
                case DataSourceType.MapMarkers:
                    sceneAttributeOption = new List<MetropolisAttribute>()
                    {
                        MetropolisAttribute.MarkerName,
                        MetropolisAttribute.SceneName,
                        MetropolisAttribute.SceneDescription,
                        MetropolisAttribute.SceneNote
                    };
                    break;
                case DataSourceType.GroupingPolygons:
                    sceneAttributeOption = new List<MetropolisAttribute>()
                    {
                        MetropolisAttribute.MarkerName
                    };
                    break;
                default:
                    sceneAttributeOption = new List<MetropolisAttribute>();
                    Debug.LogError("Data Source Type Error");
                    break;
            }

            foreach (var simpleData in simpleDatas)
            {
                // Every row gets the same option list instance.
                var adaptorView = Instantiate(Prefab_LanvetiaAttributeAdaptor, FormatterContainer).Init(simpleData, sceneAttributeOption, this);
                ActiveAdaptors.Add(adaptorView);
            }

            AttributeAdaptorPanel.SetActive(true);
        }
        else
        {
            Tools.WarningMessage(STR.FeatureDoesntHaveExtendedData);
            AttributeAdaptorPanel.SetActive(false);
        }
    }

    //A scene attribute can belong to one adaptor only; removes the selected attribute from the other adaptors.
    public void onFormatUpdated(LanvetiaAttributeAdaptorView updatedAdaptor, MetropolisAttribute selectedAttribute)
    {
        // The comparison is by reference, so the row that made the change keeps its new adaptor.
        foreach (LanvetiaAttributeAdaptorView item in ActiveAdaptors)
        {
            if (item != updatedAdaptor)
            {
                item.Kick(selectedAttribute);
            }
        }
    }

    public void OnClicked_Confirm()
    {
        var lanvetiaSetting = new LanvetiaServiceConnection()
        {
            Url = url,
            FeatureType = selectedFeature,
            Type = lanvetiaSourceType,
            DateFilters = dateFilters,
            NumberFilters = numberFilters,
            TextFilters = textFilters,
            OutputFormat = selectedOutputFormat
        };

        // Gathers every row's adaptors into the new setting in row order.
        ActiveAdaptors.ForEach(it => lanvetiaSetting.AttributeAdaptors.AddRange(it.AttributeAdaptors));

        SceneListView.ActiveScene.ExtraData.LanvetiaSetting = lanvetiaSetting;

        // The setting is stored on the scene either way, but Save runs only when something
        // changed.
        if (isChanged)
        {
            SceneListView.ActiveScene.Save();
            isChanged = false;
        }
        Close();
    }

    public void Close()
    {
        // Hides first so the dialog vanishes at once, since Destroy completes at the end of the
        // frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
