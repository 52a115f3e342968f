/*
 * Combines a Toggle with a Button. A button click flips the toggle and raises OnToggleChanged with
 * the new state, while Set and SetToggle change the state silently. Set and SetFontSize return the
 * instance for chaining.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Altevel.MetropolisConnect.UnityEvents;

public class InspectToggle : InspectElement, Interactable
{
    [SerializeField]
    private Button Button;

    [SerializeField]
    private Image Icon;

    [SerializeField]
    private TextMeshProUGUI Text;

    [SerializeField]
    private Toggle Toggle;

    [SerializeField]
    private Image Background;
    
    public BoolUnityEvent OnToggleChanged = new BoolUnityEvent();

    public bool IsOn
    {
        get => Toggle.isOn;
        // Assigning here writes isOn directly and does not raise OnToggleChanged.
        set => Toggle.isOn = value;
    }

    public void SetInteractable(bool intractable)
    {
        // Both parts are switched together, but IsInteractable reads only the Button.
        Toggle.interactable = intractable;
        Button.interactable = intractable;
    }

    public bool IsInteractable()
    {
        return Button.interactable;
    }

    private void Start()
    {
        Button.onClick.AddListener(() =>
        {
            Toggle.isOn = !Toggle.isOn;
            OnToggleChanged.Invoke(Toggle.isOn);
        });
    }

    public InspectToggle Set(string title, bool startValue, Sprite icon = null)
    {
        if (icon != null)
        {
            // A null icon leaves the prefab's existing sprite in place.
            Icon.sprite = icon;
        }

        if (Text != null)
        {
            Text.text = title;
        }

        Toggle.SetIsOnWithoutNotify(startValue);
        return this;
    }

    public InspectToggle SetFontSize(float fontSize)
    {
        Text.fontSize = fontSize;
        Text.fontSizeMax = fontSize;
        return this;
    }

    public void SetToggle(bool b)
    {
        Toggle.SetIsOnWithoutNotify(b);
    }
    
    public float GetPreferredWidth()
    {
        return Text.preferredWidth;
    }

    public Image GetBackground()
    {
        return Background;
    }
    
}
