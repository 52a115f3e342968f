/*
 * Serializable dropdown settings: options, initial index, title, icon and change callback.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class DropdownData
{
    public TMPro.TMP_Dropdown.OptionData[] Options;
    public int DefaultValue;
    public string Title;
    public Sprite Icon;
    public UnityAction<int> OnValueChanged;
}
