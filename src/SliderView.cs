/*
 * Slider with a title and a text field for a float within the SliderData range. ApplyData sets the
 * slider's range and value and shows the value in the field. It also replaces the slider's change
 * listener with one that rounds when Round is set and then calls OnValueChanged. Text typed into
 * the field is parsed, clamped and pushed into the slider, which runs that listener. Field text is
 * always written without notify.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class SliderData
{
    public float Max;

    public float Min;

    public UnityAction<float> OnValueChanged;

    public bool Round;

    public string Title;

    public float Value;
}

[Serializable]
public class SliderView : ViewContext<SliderData>
{
    /// <summary>
    /// Last applied data, serialized so that UpdateData can apply it again from Start.
    /// </summary>
    [SerializeField]
    private SliderData _sliderData;

    public TMP_InputField InputField;

    public Slider Slider;

    public TMP_Text Title;

    /// <summary>
    /// F2 shows two decimals, so 3.456 displays as "3.46"; Round data switches to F0, which
    /// displays "3".
    /// </summary>
    private string roundFormat = "F2";

    private UnityAction<float> _valueListener;

    public void UpdateData()
    {
        ApplyData(_sliderData);
    }

    #region Overrides of ViewContext<SliderData>

    public override void ApplyData(SliderData data)
    {
        if (data.Round)
        {
            roundFormat = "F0";
        }

        this._sliderData = data;
        Title.text = data.Title;
        Slider.maxValue = data.Max;
        Slider.minValue = data.Min;
        Slider.value = data.Value;
        // The previous listener is removed so repeated ApplyData calls keep only one listener.
        if (_valueListener != null)
            Slider.onValueChanged.RemoveListener(_valueListener);
        _valueListener = delegate(float f)
        {
            if (data.Round)
            {
                // Uses Mathf.Round, so 2.6 is reported as 3; the slider itself keeps the raw
                // value.
                f = Mathf.Round(f);
            }

            data.OnValueChanged?.Invoke(f);
        };
        Slider.onValueChanged.AddListener(_valueListener);

        // Only updates the text; the slider value was already set above.
        SliderValueChanged(data.Value);
    }
    #endregion

    public void SliderValueChanged(float value)
    {
        SetTextWithoutNotify(value);
    }

    public void OnInputFieldValueChanged(string stringValue)
    {
        float value;
        // float.TryParse here uses the invariant culture, matching the displayed text; a typed
        // comma is read as the decimal separator.
        if (float.TryParse(stringValue.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out var result))
        {
            // Example: with Min 0 and Max 10, "12,5" reads as 12.5 and clamps to 10. Any text that
            // does not parse gives Min.
            if (result > _sliderData.Max)
                result = _sliderData.Max;

            if (result < _sliderData.Min)
                result = _sliderData.Min;

            value = result;
        }
        else
        {
            // if text is empty, sets value to min. 
            value = _sliderData.Min;
        }

        // Setting the slider value runs the listener from ApplyData, so OnValueChanged fires when
        // the value changes.
        Slider.value = value;
        SetTextWithoutNotify(value);
    }

    private void SetTextWithoutNotify(float value)
    {
        // Written without notify, so setting the text does not raise the field's change event
        // again.
        InputField.SetTextWithoutNotify(value.ToString(roundFormat, CultureInfo.InvariantCulture));
    }
}
