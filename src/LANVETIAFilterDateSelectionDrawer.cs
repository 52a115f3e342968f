/*
 * Lets the user pick a single date in a dropdown picker and save it. Each change replaces the held
 * DateInfo and enables the save button only while IsCorrect holds for it. Saving raises OnSave
 * with that date and then closes the window.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class DateInfoEvent : UnityEvent<DateInfo> { }
public class LANVETIAFilterDateSelectionDrawer : InspectWindowDrawer
{
    public DateInfoEvent OnSave = new DateInfoEvent();

    private DateInfo CurrentDate;

    private InspectWindow Window;
    private InspectButton saveButton;

    public LANVETIAFilterDateSelectionDrawer(InspectWindow window, DateInfo dateInfo) : base(window)
    {
        CurrentDate = dateInfo;
    }

    public override void Draw()
    {
        // Window and saveButton are set only in Draw, so Exit and OnValueChanged rely on Draw
        // having run first.
        Window = window;
        window.Add<InspectDropdownDatePicker>().ApplyData(new InspectDropdownDateData
        {
            DateInfo = CurrentDate,
            OnValueChanged = new UnityAction<DateInfo>(OnValueChanged)
        });

        window.Add<InspectSpacer>();
        saveButton = window.Add<InspectButton>();
        saveButton.Set(STR.Save, Exit);
        saveButton.LayoutElement.flexibleWidth = 1;
        saveButton.LayoutElement.preferredHeight = 50;
        saveButton.Color = new Color(0, 0.58f, 0);
        saveButton.HighlightColor = Color.green;
        saveButton.SetInteractable(CurrentDate.IsCorrect());
    }

    private void Exit()
    {
        OnSave?.Invoke(CurrentDate);
        Window.Exit();
    }

    private void OnValueChanged(DateInfo newDateInfo)
    {
        CurrentDate = newDateInfo;
        saveButton.SetInteractable(CurrentDate.IsCorrect());
    }
}
