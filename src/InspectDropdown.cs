/*
 * Fills a TextMeshPro dropdown from DropdownData, with an optional title and icon, and lets
 * callers set the selection or the caption alignment without raising change events.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A titled dropdown; the value is the index into the options.
/// </summary>
public class InspectDropdown : ViewContextController<DropdownData>
{
    [SerializeField] private TMP_Dropdown Dropdown;
    [SerializeField] private TextMeshProUGUI Title;
    [SerializeField] private Image Icon;

    public int Value => Dropdown.value;

    /// <summary>
    /// Replaces the options and selects DefaultValue without raising OnValueChanged.
    /// </summary>
    public override void ApplyData(DropdownData data)
    {
        // Title and Icon are optional in the prefab; each is filled only when it is assigned.
        if (Title != null)
        {
            Title.text = data.Title;
        }

        if (Icon != null)
        {
            Icon.sprite = data.Icon;
            // An absent sprite hides the icon image instead of showing an empty slot.
            Icon.gameObject.SetActive(data.Icon != null);
        }

        // The options are copied into a new list, so the dropdown does not share the list object
        // of data.Options.
        Dropdown.options = new List<TMP_Dropdown.OptionData>(data.Options);
        Dropdown.SetValueWithoutNotify(data.DefaultValue);
        if (data.OnValueChanged != null)
        {
            Dropdown.onValueChanged.AddListener(data.OnValueChanged);
        }
    }

    public void SetValueWithoutNotify(int value)
    {
        Dropdown.SetValueWithoutNotify(value);
    }

    public void SetTextAlign(TextAlign align)
    {
        Dropdown.captionText.alignment = align.ToAlignmentOptions();
    }
}
