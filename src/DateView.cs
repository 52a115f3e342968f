/*
 * Draws one calendar cell from a DateData. It shows the day number, uses gray text for days
 * outside the shown month, and toggles two outlines for today and for selection. Its button
 * forwards clicks to the data's OnClicked event.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DateView : MonoBehaviour
{
    [SerializeField] private Button Button;
    [SerializeField] private Image CurrentDayOutline;
    [SerializeField] private Image SelectedOutline;
    [SerializeField] private TMP_Text Text;

    public void ApplyData(DateData data)
    {
        InitView(data);
        // Clearing first stops a reused view from also firing events for data it showed earlier.
        Button.onClick.RemoveAllListeners();
        Button.onClick.AddListener(() => { data.OnClicked?.Invoke(); });
    }

    private void InitView(DateData data)
    {
        Text.text = data.Day.ToString();
        Text.color = data.IsActive ? Color.white : Color.gray;
        CurrentDayOutline.enabled = data.CurrentDay;
        SelectedOutline.enabled = data.Selected;
    }

    public void UpdateData(DateData data)
    {
        InitView(data);
    }
}
