/*
 * ToggleData carries a label and an initial state. IN_Toggle applies them without firing change
 * events and forwards later toggle changes to its own OnValueChanged event.
 */
using System.Security;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Altevel.MetropolisConnect.UnityEvents;

[System.Serializable]
public class ToggleData
{
    public string LabelText;
    public bool ToggleValue;
}

public class IN_Toggle : SettingInput
{
    [SerializeField] private TMP_Text Label;
    [SerializeField] private Toggle Toggle;

    public BoolUnityEvent OnValueChanged = new BoolUnityEvent();

    public IN_Toggle Set(ToggleData data)
    {
        Label.text = data.LabelText;
        Toggle.SetIsOnWithoutNotify(data.ToggleValue);
        // Each Set call adds another forwarding listener to the toggle.
        Toggle.onValueChanged.AddListener((bool newValue)=>
        {
            OnValueChanged?.Invoke(newValue);
        });

        return this;
    }
}
