/*
 * Inspector label wrapping a TextMeshPro text. The Set overloads layer text, font size and
 * alignment, each building on the previous one. The remaining setters adjust alignment, container
 * auto-size and the auto-size font range.
 */
using TMPro;
using UnityEngine;

public class InspectLabel : InspectElement
{
    #region Properties

    [SerializeField]
    private TextMeshProUGUI Label;

    public float FontSize
    {
        get => Label.fontSize;
        set => Label.fontSize = value;
    }

    #endregion

    public void Set(string title)
    {
        Label.text = title;
    }

    public void Set(string title, float fontSize)
    {
        Set(title);
        Label.fontSize = fontSize;
    }

    /// <summary>
    /// The int font size is widened to float when passed to the two-argument Set.
    /// </summary>
    public void Set(string title, int fontSize, TextAlignmentOptions align)
    {
        Set(title, fontSize);
        Label.alignment = align;
    }

    public void SetAlign(TextAlignmentOptions align)
    {
        Label.alignment = align;
    }

    public void SetBestFit(bool fit)
    {
        Label.autoSizeTextContainer = fit;
    }

    public void SetFontSizeMax(float size)
    {
        Label.fontSizeMax = size;
    }

    public void SetFontSizeMin(float size)
    {
        Label.fontSizeMin = size;
    }
}
