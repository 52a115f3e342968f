using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the chosen icon; a click opens the icon window, and the icon picked there is shown and
/// reported through OnIconSelected.
/// </summary>
public class InspectIconPicker : ViewContextController<IconPickerData>
{
    [SerializeField] private Button Button;
    [SerializeField] private Image Icon;
    [SerializeField] private TextMeshProUGUI Title;

    public event Action<IconData> OnIconSelected;

    private IconLoader IconLoader => RuntimeAssets.Instance.IconLoader;

    public override void ApplyData(IconPickerData data)
    {
        if (Title != null)
        {
            Title.text = data.Title;
        }

        Icon.sprite = IconLoader.GetSprite(data.SelectedIcon);
        Button.onClick.AddListener(OpenIconWindow);
    }

    private void OpenIconWindow()
    {
        // The loader's event is shared by every picker, so this one listens only while its window
        // is open.
        IconLoader.OnIconSelected.RemoveListener(OnIconSelected_EventHandler);
        IconLoader.OnIconSelected.AddListener(OnIconSelected_EventHandler);
        IconLoader.Show();
    }

    private void OnIconSelected_EventHandler(IconData iconData)
    {
        IconLoader.OnIconSelected.RemoveListener(OnIconSelected_EventHandler);
        IconLoader.Hide();
        Icon.sprite = IconLoader.GetSprite(iconData);
        OnIconSelected?.Invoke(iconData);
    }

    private void OnDestroy()
    {
        if (RuntimeAssets.Instance != null)
        {
            IconLoader.OnIconSelected.RemoveListener(OnIconSelected_EventHandler);
        }
    }
}
