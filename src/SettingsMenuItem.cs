/*
 * Row in the settings menu that shows a label, an icon and a toggle. Set and OnClick return the
 * item, so calls can be chained.
 */
using Lean.Gui;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class SettingsMenuItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI Text;
    [SerializeField] private Image IconImage;
    [SerializeField] private Button Button;
    [SerializeField] private LeanToggle Toggle;

    public SettingsMenuItem Set(string text, Sprite icon, bool active = false)
    {
        Text.text = text;
        IconImage.sprite = icon;
        Toggle.Set(active);
        return this;
    }

    public void SetToggle(bool toggle)
    {
        Toggle.On = toggle;
    }

    public SettingsMenuItem OnClick(UnityAction action)
    {
        // Listeners accumulate: each OnClick call adds another one without removing earlier ones.
        Button.onClick.AddListener(action);
        return this;
    }
}
