using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A button with an icon beside (or instead of) its title.
/// </summary>
public class InspectIconButton : InspectButton
{
    [SerializeField]
    private Image Icon;

    public InspectIconButton Set(string title, Sprite icon, UnityAction action)
    {
        Set(title, action);
        Icon.sprite = icon;
        return this;
    }
}
