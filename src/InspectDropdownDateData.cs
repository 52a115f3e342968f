using UnityEngine.Events;

/// <summary>
/// The date a picker starts on and the handler told of every change.
/// </summary>
public class InspectDropdownDateData
{
    public DateInfo DateInfo;
    public UnityAction<DateInfo> OnValueChanged;
}
