/*
 * Colour field that shows a preview swatch and an alpha bar and, when clicked, opens a separate
 * window with a large colour picker. Changes made in that window are copied into the swatch and
 * DefaultColor and raised through OnColorChanged. SetColor does the same from code, while
 * SetColorWithoutNotify and Set only update the display. The window reference is kept until this
 * field is destroyed, and the window is then asked to close.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class InspectColorPicker : InspectElement, Interactable
{
    [SerializeField] public Color DefaultColor;

    [SerializeField] private string ColorBoxTitle;
    [SerializeField] private Image ColorBoxPreview;

    [SerializeField] private Button ColorPickerButton;

    [SerializeField] private Image AlphaProgress;

    private InspectWindow colorPickerWindow;
    private RuntimeInspectEditor editor;
    private InspectBigColorPicker picker;

    internal void SetColor(Color c)
    {
        SetColorWithoutNotify(c);
        OnColorChanged?.Invoke(c);
    }

    internal void SetColorWithoutNotify(Color c)
    {
        DefaultColor = c;
        // The swatch always shows the colour fully opaque; the alpha bar shows transparency
        // instead, so alpha 0.25 fills a quarter of it.
        ColorBoxPreview.color = c.Alpha(1);
        AlphaProgress.fillAmount = c.a;
    }

    public Color CurrentColor
    {
        get
        {
            // Until the picker window has been opened there is no picker, and Color.clear is
            // returned.
            if (picker != null)
            {
                return picker.CurrentColor;
            }

            return Color.clear;
        }
    }

    public bool ShowAlpha;

    public void OnValidate()
    {
        ColorBoxPreview.color = DefaultColor.Alpha(1);
        AlphaProgress.fillAmount = DefaultColor.a;
    }

    [SerializeField] private Image PencilImage;
    [SerializeField] private Image BucketImage;
    [SerializeField] private TextMeshProUGUI Text;

    public Altevel.MetropolisConnect.UnityEvents.ColorUnityEvent OnColorChanged =
        new Altevel.MetropolisConnect.UnityEvents.ColorUnityEvent();

    public object OnExit { get; internal set; }

    /// <summary>
    /// True once a picker window has been opened; the reference is cleared only in OnDestroy.
    /// </summary>
    public bool IsOn => colorPickerWindow != null;

    public void Set(string text, Color color, string colorPickerTitle = "", bool showAlpha = false)
    {
        // An empty picker title falls back to the field label.
        if (string.IsNullOrEmpty(colorPickerTitle))
        {
            colorPickerTitle = text;
        }

        ColorBoxTitle = colorPickerTitle;
        // The label is optional here, but the swatch and the alpha bar are used without checks.
        if (Text != null)
        {
            Text.text = text;
        }

        DefaultColor = color;
        ColorBoxPreview.color = color.Alpha(1);
        AlphaProgress.fillAmount = color.a;
        ShowAlpha = showAlpha;
        // Every Set resets the icon to the bucket.
        SetBucketIcon();
    }

    public void SetPencilIcon()
    {
        PencilImage.gameObject.SetActive(true);
        BucketImage.gameObject.SetActive(false);
    }

    public void SetBucketIcon()
    {
        // Missing images are tolerated here, unlike in SetPencilIcon.
        if (BucketImage != null)
            BucketImage.gameObject.SetActive(true);

        if (PencilImage != null)
            PencilImage.gameObject.SetActive(false);
    }

    public void OnColorPickerButtonClicked()
    {
        // Uses STR.Color as the window title when none has been set.
        if (string.IsNullOrEmpty(ColorBoxTitle))
        {
            ColorBoxTitle = STR.Color;
        }

        // Each click opens a new window on the general canvas and replaces the stored reference.
        colorPickerWindow = RuntimeInspectEditor.Instance.DrawWindow(ColorBoxTitle,
            RuntimeAssets.Instance.GeneralCanvasTransform, false);
        picker = colorPickerWindow.Add<InspectBigColorPicker>();
        picker.Setup.ShowAlpha = ShowAlpha;
        picker.CurrentColor = DefaultColor;
        // Updates the same fields as SetColorWithoutNotify, then raises OnColorChanged.
        picker.onValueChanged.AddListener((Color c) =>
        {
            DefaultColor = c;
            ColorBoxPreview.color = c.Alpha(1);
            AlphaProgress.fillAmount = c.a;
            OnColorChanged?.Invoke(c);
        });
    }

    private void OnDestroy()
    {
        if (colorPickerWindow != null)
        {
            // Closes the open window so that it does not outlive this field.
            colorPickerWindow.TryExit();
            colorPickerWindow = null;
        }
    }

    public void SetInteractable(bool intractable)
    {
        ColorPickerButton.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return ColorPickerButton.interactable;
    }
}
