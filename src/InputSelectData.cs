using System;
using UnityEngine.Events;

/// <summary>
/// A clickable text row with a clear button, shown while ClearButtonCondition returns true.
/// </summary>
public class InputSelectData
{
    public string Text;
    public UnityAction OnClicked;
    public UnityAction OnClearClicked;
    public Func<bool> ClearButtonCondition;
}
