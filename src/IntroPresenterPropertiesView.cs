/*
 * On start, shows the active presentation's company name, presenter name, presenter identity and
 * logo. The view hides itself when a scene is active, when the presentation's properties are
 * marked invisible, or when all three texts are empty. The logo loads asynchronously, and if it is
 * invalid or yields no texture, the logo is hidden and the text panel widened to take its place.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class IntroPresenterPropertiesView : MonoBehaviour
{
    public TextMeshProUGUI CompanyNameText;
    public TextMeshProUGUI PresenterNameText;

    public TextMeshProUGUI PresenterIdentity;
    public RawImage Logo;
    public RectTransform TextPanel;
    public AspectRatioFitter LogoAspectRatioFitter;


    void Start()
    {
        if (SceneListView.activeScene == null)
        {
            SetView(Static.ActivePresent);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    private void SetView(PresentData activePresentation)
    {
        if (!activePresentation.Properties.Visibility)
        {
            gameObject.SetActive(false);
            return;
        }

        // One non-empty text is enough to keep the panel, and the empty texts are still assigned
        // below.
        if (string.IsNullOrEmpty(activePresentation.Properties.CompanyName) && string.IsNullOrEmpty(activePresentation.Properties.PresenterName) && string.IsNullOrEmpty(activePresentation.Properties.PresenterIdentity))
        {
            gameObject.SetActive(false);
            return;
        }

        CompanyNameText.text = activePresentation.Properties.CompanyName;
        PresenterNameText.text = activePresentation.Properties.PresenterName;
        PresenterIdentity.text = activePresentation.Properties.PresenterIdentity;

        if (activePresentation.Logo.IsValid())
        {
            // The callback only handles failure, because the RawImage to fill is passed to the
            // load call itself.
            activePresentation.Logo.AsyncLoadAt(Logo, true, (hasTexture, texture) =>
            {
                if (!hasTexture)
                {
                    RemoveLogo();
                }
            });
        }
        else
        {
            RemoveLogo();
        }
    }

    private void RemoveLogo()
    {
        Logo.gameObject.SetActive(false);

        // Only the width changes, to 1020, and the panel keeps its current height.
        TextPanel.sizeDelta = new Vector2(1020, TextPanel.sizeDelta.y);
    }
}
