/*
 * Inspector control for a float input that delegates data binding, value setting, interactability
 * and focus to its serialized FloatInputView. SetValue goes through the view, which writes
 * invariant-culture text and raises the field's end-edit event. As a result, the owner's
 * OnValueChanged callback runs as if the user had committed the value.
 */
using UnityEngine;

public class InspectFloatInput : ViewContextController<GenericInputData<float>>, Interactable, IFocusable
{
    #region Fields

    [SerializeField] private FloatInputView View;

    #endregion

    #region Overrides of ViewContextController<GenericInputData<float>>

    public override void ApplyData(GenericInputData<float> inputData)
    {
        View.ApplyData(inputData);
    }

    #endregion

    #region Implementation of Interactable

    public void SetValue(float value)
    {
        View.SetValue(value);
    }

    public void SetInteractable(bool intractable)
    {
        View.SetInteractable(intractable);
    }

    public bool IsInteractable()
    {
        return View.IsInteractable();
    }

    /// <summary>
    ///     Input Field gets the focus.
    /// </summary>
    public void Focus()
    {
        View.Focus();
    }

    /// <summary>
    ///     Input field is focused.
    /// </summary>
    /// <returns></returns>
    public bool IsFocused()
    {
        return View.IsFocused();
    }

    #endregion
}
