using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Interactable state lives entirely on the wrapped dropdown; these methods never touch the Title
/// label.
/// </summary>
public class InspectLegacyDropdown : InspectElement, Interactable
{
    #region Fields

    public TMP_Dropdown Dropdown;
    public TextMeshProUGUI Title;

    #endregion

    #region Implementation of Interactable

    /// <summary>
    ///     Sets selectable object interactable status.
    /// </summary>
    /// <param name="intractable"></param>
    public void SetInteractable(bool intractable)
    {
        Dropdown.interactable = intractable;
    }

    /// <summary>
    ///     Objects interactable status.
    /// </summary>
    /// <returns></returns>
    public bool IsInteractable()
    {
        return Dropdown.interactable;
    }

    #endregion
}
