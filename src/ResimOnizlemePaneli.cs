/*
 * Shows a picture preview with its description and a slider for background opacity. The slider
 * value is stored on the XFile and saved with the active scene whenever it changes. Close clears
 * the panel, and Escape or Space close it from Update.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ResimOnizlemePaneli : MonoBehaviour
{

    public Image resimCercevesi;
    public Image backgroundImage;
    public Text metin;
    public Slider backgroundSlider;
    public XFile XFile;
    public TMP_Text TextMeshProSliderValue;

    public void PictureShow(Sprite sprite, string description, XFile xFile)
    {
        // An empty description keeps the current text, which Close has already cleared.
        if (!description.IsNullOrEmpty())
        {
            metin.text = description;
        }

        resimCercevesi.sprite = sprite;
        XFile = xFile;
        // Values at or beyond 0 and 255 are replaced by 153, which the slider turns into an alpha
        // of 0.6.
        if (xFile.BackgroundValue <= 0 || xFile.BackgroundValue >= 255)
        {
            xFile.BackgroundValue = 153;
        }

        backgroundSlider.value = xFile.BackgroundValue;
        gameObject.SetActive(true);
        transform.SetAsLastSibling();
    }

    public void backgroundValueChanged()
    {
        backgroundImage.color = new Color(backgroundImage.color.r, backgroundImage.color.g, backgroundImage.color.b, backgroundSlider.value / 255);
        TextMeshProSliderValue.text = backgroundSlider.value.ToString();
        // Saves only when the whole-number value differs, so slider moves within one step write
        // nothing.
        if (XFile.BackgroundValue != (int)backgroundSlider.value)
        {
            XFile.BackgroundValue = (int)backgroundSlider.value;
            XFile.SaveData(true);
            SceneListView.ActiveScene.Save();
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
        resimCercevesi.sprite = null;
        metin.text = string.Empty;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Space))
        {
            Close();
        }
    }

}
