/*
 * Generic numeric input field bound to GenericInputData; ApplyData shows the title and value, then
 * adds two listeners. While the text changes, the value is parsed, clamped to Min and Max, written
 * back and reported. This happens only when no key is held or the left mouse button is down, as
 * during a value drag. On end edit, the text is parsed and reported unclamped, and text that fails
 * to parse resets to Min. Both listeners read commas as decimal points and use the invariant
 * culture.
 */
using System;
using System.Globalization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[Serializable]
public class NumberInputView<T> : ViewContext<GenericInputData<T>>, IFocusable, Interactable
    where T : struct, IComparable, IFormattable, IConvertible, IComparable<T>, IEquatable<T>
{
    #region Fields

    [SerializeField] protected TMP_InputField inputField;

    [SerializeField] protected TMP_Text titleLabel;

    #endregion

    #region Implementation of Interactable

    public void SetInteractable(bool intractable)
    {
        inputField.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return inputField.interactable;
    }

    #endregion

    public void SetValue(T value)
    {
        // Raising onEndEdit commits the value through the same path as a user edit, so
        // OnValueChanged fires.
        inputField.text = value.ToString(CultureInfo.InvariantCulture);
        inputField.onEndEdit.Invoke(inputField.text);
    }

    #region Overrides of ViewContext<GenericInputData<T>>

    /// <summary>
    ///     Apply data to views. That means here is assigning the required parameter to good places
    /// </summary>
    /// <param name="inputData"></param>
    public override void ApplyData(GenericInputData<T> inputData)
    {
        titleLabel.SetText(inputData.Title);
        inputField.text = inputData.Value.ToString(CultureInfo.InvariantCulture);

        inputField.onValueChanged.AddListener(delegate(string stringValue)
        {
            stringValue = stringValue.Replace(",", ".");

            if (string.IsNullOrEmpty(stringValue))
                return;

            try
            {
                // Input.anyKey also counts mouse buttons. So this returns while the user is
                // typing, but lets programmatic text and mouse-held drags through.
                if (Input.anyKey && !Input.GetMouseButton(0))
                    return;

                var value = (T) Convert.ChangeType(stringValue, typeof(T), CultureInfo.InvariantCulture);

                // Example: with Min 0 and Max 10, the text "15" becomes 10 and the field shows
                // "10".
                if (value.CompareTo(inputData.Max) > 0)
                {
                    value = inputData.Max;
                }
                else if (value.CompareTo(inputData.Min) < 0)
                {
                    value = inputData.Min;
                }

                // Written without notify, so the write does not re-enter this listener.
                inputField.SetTextWithoutNotify(value.ToString(CultureInfo.InvariantCulture));
                inputData.OnValueChanged?.Invoke(value);
            }
            catch (Exception e)
            {
                //ignored
            }
        });

        // No clamping happens here. For an int field, "1.5" cannot convert, so the field is reset
        // to Min and Min is reported.
        inputField.onEndEdit.AddListener(delegate(string stringValue)
        {
            try
            {
                stringValue = stringValue.Replace(",", ".");
                var value = (T) Convert.ChangeType(stringValue, typeof(T), CultureInfo.InvariantCulture);
                inputData.OnValueChanged?.Invoke(value);
            }
            catch (Exception e)
            {
                inputField.SetTextWithoutNotify(inputData.Min.ToString(CultureInfo.InvariantCulture));
                inputData.OnValueChanged?.Invoke(inputData.Min);
            }
        });
    }

    #endregion

    #region Implementation of IFocusable

    /// <summary>
    ///     Input Field gets the focus.
    /// </summary>
    public void Focus()
    {
        // Activating and selecting puts the caret in the field, ready for typing.
        inputField.ActivateInputField();
        inputField.Select();
    }

    /// <summary>
    ///     Input field is focused.
    /// </summary>
    /// <returns></returns>
    public bool IsFocused()
    {
        return inputField.isFocused;
    }

    #endregion
}
