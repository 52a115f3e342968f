/*
 * Shows one feature field (a name and a sample value) as a row whose button opens a window of
 * scene-attribute toggles. Each checked toggle adds a LanvetiaAttributeAdaptor to the row's list,
 * and the row label lists the chosen attributes. LanvetiaServiceConnector builds the row through
 * Init, which must run before OnClicked or RefreshLabel because it stores the connector and the
 * options. When a toggle is checked, the connector's onFormatUpdated calls Kick on every other
 * row, so a scene attribute stays tied to one row. Each toggle change sets the connector's static
 * isChanged flag so the setting gets saved.
 */
using DataServer;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LanvetiaAttributeAdaptorView : MonoBehaviour
{
    public TMP_Text TextSimpleDataName;
    public TMP_Text TextSelectionNames;
    public LanvetiaSimpleData SimpleData;
    private LanvetiaServiceConnector serviceConnector;
    private List<MetropolisAttribute> sceneAttributeOptions;

    /// <summary>
    /// Adaptors chosen for this row; the connector also fills it from a saved setting and gathers
    /// every row's list on confirm.
    /// </summary>
    public List<LanvetiaAttributeAdaptor> AttributeAdaptors = new List<LanvetiaAttributeAdaptor>();
    public Button Button;

    /// <summary>
    /// Window opened by the last click, kept so the next click closes it before drawing a new one.
    /// </summary>
    InspectWindow activeAttributeSelectorInspectWindow;

    /// <summary>
    /// Returns this so the caller can chain it onto Instantiate. The sample value is shown quoted
    /// in the help text, e.g. a value 42 shows as "42".
    /// </summary>
    public LanvetiaAttributeAdaptorView Init(LanvetiaSimpleData simpleData, List<MetropolisAttribute> sceneAttributeOptions, LanvetiaServiceConnector lanvetiaServiceConnector)
    {
        serviceConnector = lanvetiaServiceConnector;
        SimpleData = simpleData;
        TextSimpleDataName.text = simpleData.Name;
        //Setting placeholder guide
        TextSimpleDataName.GetComponent<YardimMesaji>().SetCustom("\"" + simpleData.Value + "\"");
        this.sceneAttributeOptions = sceneAttributeOptions;
        gameObject.SetActive(true);
        return this;
    }

    public void OnClicked()
    {
        if (activeAttributeSelectorInspectWindow != null)
        {
            activeAttributeSelectorInspectWindow.TryExit();
        }

        activeAttributeSelectorInspectWindow = Single.SingletonBase<RuntimeInspectEditor>.Instance.DrawWindow("İçerik İlişkilendir: ");
        activeAttributeSelectorInspectWindow.transform.position = Input.mousePosition;

        foreach (MetropolisAttribute attributeOption in sceneAttributeOptions)
        {
            string attributeOptionName = STR.MetropolisAttributeName(attributeOption);
            // A toggle starts checked when this row already holds an adaptor for that option.
            bool alreadyChecked = AttributeAdaptors.Any(it => it.MetropolisAttribute == attributeOption);
            InspectToggle toggle = activeAttributeSelectorInspectWindow.Add<InspectToggle>();
            // Since C# 5 each foreach iteration captures its own variable, so each toggle reports
            // its own attribute to onToggleClicked.
            toggle.Set(attributeOptionName, alreadyChecked).OnToggleChanged.AddListener((toggleValue) => onToggleClicked(toggleValue, attributeOption));
        }
    }

    private void onImageToggleClicked(bool toggleValue, DataSource imageDataSource)
    {
        if (toggleValue)
        {
            LanvetiaAttributeAdaptor lanvetiaAttributeAdaptor = new LanvetiaAttributeAdaptor
            {
                MetropolisAttribute = MetropolisAttribute.ImageQuery,
                LanvetiaAttributeName = SimpleData.Name,
                ReferralSceneId = imageDataSource.SceneId
            };

            AttributeAdaptors.Add(lanvetiaAttributeAdaptor);
            serviceConnector.onFormatUpdated(this, MetropolisAttribute.ImageQuery);
        }
        else
        {
            AttributeAdaptors.RemoveAll(it => it.MetropolisAttribute == MetropolisAttribute.ImageQuery);
        }
        RefreshLabel();
        LanvetiaServiceConnector.isChanged = true;
    }

    private void onToggleClicked(bool toggleValue, MetropolisAttribute sceneAttribute)
    {
        if (toggleValue)
        {
            LanvetiaAttributeAdaptor lanvetiaAttributeAdaptor = new LanvetiaAttributeAdaptor
            {
                MetropolisAttribute = sceneAttribute,
                LanvetiaAttributeName = SimpleData.Name
            };

            AttributeAdaptors.Add(lanvetiaAttributeAdaptor);
            // Lets the connector Kick this attribute from every other row, keeping one owner per
            // scene attribute; unchecking below removes every adaptor for it from this row only.
            serviceConnector.onFormatUpdated(this, sceneAttribute);
        }
        else
        {
            AttributeAdaptors.RemoveAll(it => it.MetropolisAttribute == sceneAttribute);
        }
        RefreshLabel();
        LanvetiaServiceConnector.isChanged = true;
    }

    public void Kick(MetropolisAttribute sceneAttribute)
    {
        // Called by the connector on the rows that did not take the attribute. It does not set
        // isChanged itself, since the toggle handler that triggered it already does.
        AttributeAdaptors.RemoveAll(it => it.MetropolisAttribute == sceneAttribute);

        RefreshLabel();
    }

    public void RefreshLabel()
    {
        // An empty list shows a plus sign on a grey button; otherwise names are joined with
        // commas, e.g. two adaptors give "A, B" on a green-blue button.
        if (AttributeAdaptors.Count == 0)
        {
            TextSelectionNames.text = "+";
            Button.image.color = new Color(0.6f, 0.6f, 0.6f);
            return;
        }
        StringBuilder namesBuilder = new StringBuilder();
        for (int i = 0; i < AttributeAdaptors.Count; i++)
        {
            namesBuilder.Append(STR.MetropolisAttributeName(AttributeAdaptors[i].MetropolisAttribute));
            if (i != AttributeAdaptors.Count - 1)
            {
                namesBuilder.Append(", ");
            }
        }
        TextSelectionNames.text = namesBuilder.ToString();
        Button.image.color = new Color(0.41f, 0.77f, 0.66f);
    }

    public void Remove()
    {
        // Hides first so the row vanishes at once, since Destroy only takes effect at the end of
        // the frame.
        gameObject.SetActive(false);
        Destroy(gameObject);
    }
}
