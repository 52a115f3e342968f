/*
 * Wraps a TMP dropdown and its label with chainable setup methods. Both enum helpers build a
 * string list from an enum type and pass it to SetOptions.
 */
using TMPro;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;

public class IN_InspectDropdown : SettingInput
{
    [SerializeField] private TMP_Dropdown DropDown;
    [SerializeField] private TMP_Text Text;

    public IN_InspectDropdown SetOptions(List<string> options, int defaultSelected = 0)
    {
        // AddOptions appends, so repeated calls add to the existing entries; the default index is
        // applied without firing change listeners.
        DropDown.AddOptions(options);
        DropDown.SetValueWithoutNotify(defaultSelected);

        return this;
    }

    public IN_InspectDropdown AddOnValueChangedListener(UnityAction<int> action)
    {
        DropDown.onValueChanged.AddListener(action);
        return this;
    }

    public IN_InspectDropdown SetText(string text)
    {
        Text.alignment = TextAlignmentOptions.Left;
        // Only the left margin changes, to 20; the other three margins keep their current values.
        Text.margin = new Vector4(20,Text.margin.y,Text.margin.z,Text.margin.w);
        Text.text = text;
        return this;
    }

    public IN_InspectDropdown SetOptionsFromEnum<T>(int defaultSelected, Func<T, string> nameFunction) where T : Enum
    {
        var options = new List<string>();
        
        foreach (T val in Enum.GetValues(typeof(T)).Cast<T>())
        {
            // Options follow the order of Enum.GetValues, so the option index matches the enum
            // value's position in that order.
            options.Add(nameFunction?.Invoke(val));    
        }
        
        return SetOptions(options, defaultSelected);
    }
    
    public IN_InspectDropdown SetOptionsFromEnum<T>(int defaultSelected) where T : Enum
    {
        var options = new List<string>();
        // The declared enum names are used unchanged as option labels.
        options.AddRange(Enum.GetNames(typeof(T)));
        
        return SetOptions(options, defaultSelected);
    }
}
