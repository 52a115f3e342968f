/*
 * Inspector slider that validates its data before handing it to SliderView. It reapplies the
 * serialized slider data in Start and forwards the slider's and input field's change events to the
 * view.
 */
using System;
using UnityEngine;

public class InspectSlider : ViewContextController<SliderData>
{
    #region Fields

    [SerializeField] private SliderView SliderView;

    #endregion

    #region Overrides of ViewContextController<SliderData>

    public override void ApplyData(SliderData data)
    {
        // Requires Min < Max and Min <= Value <= Max. For example, Min 0 with Max 0 throws, and so
        // does Value 11 with Max 10.
        if (data.Max <= data.Min)
        {
            throw new InvalidOperationException(
                "InspectSlider Max value can't be lower or equal to Slider min value.");
        }
        else if (data.Value > data.Max || data.Value < data.Min)
        {
            throw new InvalidOperationException(
                "InspectSlider initialize value can't be lower or higher than max&min values");
        }
        
        SliderView.ApplyData(data);
    }
    
    public void Start()
    {
        SliderView.UpdateData();
    }

    public void SliderValueChanged()
    {
        SliderView.SliderValueChanged(SliderView.Slider.value);
    }

    public void OnInputFieldValueChanged()
    {
        SliderView.OnInputFieldValueChanged(SliderView.InputField.text);
    }
    #endregion
}
