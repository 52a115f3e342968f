using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Day, month and year dropdowns. Every change reports the three as a DateInfo, which may name a
/// day that does not exist (31 February); the caller checks it with IsCorrect.
/// </summary>
public class InspectDropdownDatePicker : ViewContextController<InspectDropdownDateData>
{
    private const int FirstYear = 1900;

    [SerializeField] private TMP_Dropdown DayDropdown;
    [SerializeField] private TMP_Dropdown MonthDropdown;
    [SerializeField] private TMP_Dropdown YearDropdown;

    private InspectDropdownDateData data;

    /// <summary>
    /// Shows the given date, or today when it has none; nothing is reported until the user
    /// changes a dropdown.
    /// </summary>
    public override void ApplyData(InspectDropdownDateData data)
    {
        this.data = data;
        DateTime shown = data.DateInfo.HasValue() && data.DateInfo.IsCorrect() ? data.DateInfo.ToDateTime() : DateTime.Today;
        int lastYear = Math.Max(DateTime.Today.Year, shown.Year) + 10;

        var days = new List<TMP_Dropdown.OptionData>();
        for (int day = 1; day <= 31; day++)
        {
            days.Add(new TMP_Dropdown.OptionData(day.ToString()));
        }

        var months = new List<TMP_Dropdown.OptionData>();
        for (int month = 1; month <= 12; month++)
        {
            months.Add(new TMP_Dropdown.OptionData(STR.CurrentCulture.DateTimeFormat.GetMonthName(month)));
        }

        var years = new List<TMP_Dropdown.OptionData>();
        for (int year = FirstYear; year <= lastYear; year++)
        {
            years.Add(new TMP_Dropdown.OptionData(year.ToString()));
        }

        DayDropdown.options = days;
        MonthDropdown.options = months;
        YearDropdown.options = years;
        // Dropdown values are zero-based, so day 1, January and FirstYear are 0.
        DayDropdown.SetValueWithoutNotify(shown.Day - 1);
        MonthDropdown.SetValueWithoutNotify(shown.Month - 1);
        YearDropdown.SetValueWithoutNotify(Math.Max(shown.Year - FirstYear, 0));

        DayDropdown.onValueChanged.AddListener(OnDropdownChanged);
        MonthDropdown.onValueChanged.AddListener(OnDropdownChanged);
        YearDropdown.onValueChanged.AddListener(OnDropdownChanged);
    }

    private void OnDropdownChanged(int value)
    {
        data.OnValueChanged?.Invoke(new DateInfo
        {
            Day = DayDropdown.value + 1,
            Month = MonthDropdown.value + 1,
            Year = YearDropdown.value + FirstYear
        });
    }
}
