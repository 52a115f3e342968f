/*
 * Inspector element that wraps a Unity Button and its label. It exposes the button colour,
 * interactability and click handling through small setters.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class InspectButton : InspectElement, Interactable
{
    [SerializeField] protected Button Button;
    [SerializeField] protected TextMeshProUGUI Text;

    public Color Color
    {
        get { return Button.colors.GetColor(); }
        set
        {
            // ColorBlock is a struct, so the changed copy must be assigned back to the button. The
            // highlight is then derived from the new colour, so set HighlightColor afterwards to
            // use a different one.
            Button.colors = Button.colors.ChangeColor(value);
            HighlightColor = value.Lighter();
        }
    }

    public Color HighlightColor
    {
        get { return Button.colors.GetHighlightColor(); }
        set { Button.colors = Button.colors.ChangeHighlightedColor(value); }
    }

    public void SetInteractable(bool intractable)
    {
        Button.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return Button.interactable;
    }

    public void AddOnClickListener(UnityAction action)
    {
        // Listeners accumulate: calling this or Set again adds another handler and does not
        // replace the old one.
        Button.onClick.AddListener(action);
    }

    /// <summary>
    /// Returns this so the label and the handler can be set in one chained expression.
    /// </summary>
    public InspectButton Set(string title, UnityAction action)
    {
        Text.text = title;
        AddOnClickListener(action);
        return this;
    }

    public void SetText(string text)
    {
        this.Text.text = text;
    }
}
