/*
 * Generic base for inspector containers that bind a view object VM to a data object M through
 * SetContext. The SetProperty overloads copy values into Unity UI components. The button overloads
 * add listeners that accumulate across calls, and they invoke the event or action only if it is
 * non-null at click time.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class InspectContext<VM, M> : InspectContainer, IDataContext<M> where VM : new() where M : new()
{
    public VM View;
    public abstract void SetContext(M viewData);

    protected void SetProperty(Button button, UnityEvent @event)
    {
        button.onClick.AddListener(delegate { @event?.Invoke(); });
    }

    protected void SetProperty(Button button, Action method)
    {
        button.onClick.AddListener(delegate { method?.Invoke(); });
    }

    protected void SetProperty(Image image, Sprite sprite)
    {
        // A null sprite keeps the image's current sprite.
        if (sprite != null)
            image.sprite = sprite;
    }

    protected void SetProperty(Image image, Color color)
    {
        image.color = color;
    }

    protected void SetProperty(Toggle toggle, bool value)
    {
        // Sets the toggle without raising onValueChanged.
        toggle.SetIsOnWithoutNotify(value);
    }

    protected void SetProperty(TMP_Text text, string value)
    {
        text.text = value;
    }

    protected void SetProperty(Button button, ColorBlock colors)
    {
        button.colors = colors;
    }

    protected void SetActiveBy(UIBehaviour behaviour, bool active)
    {
        behaviour.gameObject.SetActive(active);
    }
}
