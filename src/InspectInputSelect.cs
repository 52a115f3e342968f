using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text row that opens an editor when clicked, with a clear button beside it.
/// </summary>
public class InspectInputSelect : ViewContextController<InputSelectData>
{
    [SerializeField] private Button SelectButton;
    [SerializeField] private Button ClearButton;
    [SerializeField] private TextMeshProUGUI Text;

    private InputSelectData data;

    public override void ApplyData(InputSelectData data)
    {
        this.data = data;
        SelectButton.onClick.AddListener(() => this.data.OnClicked?.Invoke());
        ClearButton.onClick.AddListener(() => this.data.OnClearClicked?.Invoke());
        RefreshText(data.Text);
    }

    /// <summary>
    /// Callers refresh the text after every change, so the clear button's visibility is checked
    /// here as well.
    /// </summary>
    public void RefreshText(string text)
    {
        Text.text = text;
        ClearButton.gameObject.SetActive(data.ClearButtonCondition != null && data.ClearButtonCondition());
    }
}
