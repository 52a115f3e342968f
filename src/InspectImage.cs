/*
 * A clickable picture element: its private button passes every click on to the public OnClick
 * event, its background can be tinted, and its interactable state is read from and written to that
 * button.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A clickable picture on a tinted background.
/// </summary>
public class InspectImage : InspectElement, Interactable
{
    [SerializeField]
    private Button Button;

    [SerializeField]
    private Image Background;

    public Image Image;

    public UnityEvent OnClick = new UnityEvent();

    public Color BackgroundColor
    {
        set => Background.color = value;
    }

    private void Start()
    {
        // Listeners go on OnClick because Button is private, and this relay fires OnClick for each
        // click.
        Button.onClick.AddListener(() => OnClick.Invoke());
    }

    public void Set(Sprite sprite)
    {
        Image.sprite = sprite;
    }

    public void SetInteractable(bool intractable)
    {
        Button.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return Button.interactable;
    }
}
