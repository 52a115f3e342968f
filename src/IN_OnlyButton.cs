/*
 * Wraps a button and its label with chainable methods. OnClick adds a listener without removing
 * earlier ones, so repeated calls add more handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;

public class IN_OnlyButton : SettingInput
{
    [SerializeField]
    private Button Button;
    [SerializeField]
    private TextMeshProUGUI Text;

    public IN_OnlyButton OnClick(UnityAction action)
    {
        Button.onClick.AddListener(action);
        
        return this;
    }

    public IN_OnlyButton Set(string text)
    {
        Text.text = text;
        
        return this;
    }
}
