using System;
using Altevel.MetropolisConnect.UnityEvents;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Full colour picker: hue, saturation, value and alpha sliders with a preview. Setting
/// CurrentColor moves the sliders without raising onValueChanged; moving a slider raises it.
/// </summary>
public class InspectBigColorPicker : InspectElement
{
    [Serializable]
    public class PickerSetup
    {
        /// <summary>
        /// When false the alpha slider is hidden and the colour keeps the alpha it was given.
        /// </summary>
        public bool ShowAlpha = true;
    }

    [SerializeField] private Slider HueSlider;
    [SerializeField] private Slider SaturationSlider;
    [SerializeField] private Slider ValueSlider;
    [SerializeField] private Slider AlphaSlider;
    [SerializeField] private Image Preview;

    public PickerSetup Setup = new PickerSetup();

    public ColorUnityEvent onValueChanged = new ColorUnityEvent();

    private Color currentColor = Color.white;

    public Color CurrentColor
    {
        get => currentColor;
        set
        {
            currentColor = value;
            Color.RGBToHSV(value, out float h, out float s, out float v);
            HueSlider.SetValueWithoutNotify(h);
            SaturationSlider.SetValueWithoutNotify(s);
            ValueSlider.SetValueWithoutNotify(v);
            AlphaSlider.SetValueWithoutNotify(value.a);
            Preview.color = value;
        }
    }

    private void Start()
    {
        AlphaSlider.gameObject.SetActive(Setup.ShowAlpha);
        HueSlider.onValueChanged.AddListener(OnSliderChanged);
        SaturationSlider.onValueChanged.AddListener(OnSliderChanged);
        ValueSlider.onValueChanged.AddListener(OnSliderChanged);
        AlphaSlider.onValueChanged.AddListener(OnSliderChanged);
    }

    private void OnSliderChanged(float value)
    {
        currentColor = Color.HSVToRGB(HueSlider.value, SaturationSlider.value, ValueSlider.value).Alpha(AlphaSlider.value);
        Preview.color = currentColor;
        onValueChanged.Invoke(currentColor);
    }
}
