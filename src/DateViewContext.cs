/*
 * Builds a six-week grid of DateView cells inside a container and lets a month dropdown and two
 * buttons change the shown month. ApplyData fills a missing date with the current time, draws the
 * grid and sets up the dropdown. Later month changes go through OnYearDropDownChanged, which
 * clamps the day and redraws through SetDateViews. SetDateViews stores the data it draws in
 * _beginPickerData, and the month handler reads it, so a grid must be drawn before the dropdown
 * can change month. Clicking a cell toggles the selection on that cell's own DateData.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using NaughtyAttributes;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

[Serializable]
public class DateViewContext : ViewContext<DatePickerData>
{
    [SerializeField] private TMP_Dropdown _monthDropdown;
    [SerializeField] private Button _nextYearButton;
    [SerializeField] private Button _previousYearButton;
    [SerializeField] private Transform _dateViewTemplateContainer;
    [SerializeField] private DateView _dateViewTemplate;
    private DatePickerData _beginPickerData;
    private int _createdDateViewCount;
    private readonly List<DateView> _dateViews = new List<DateView>();

    public override void ApplyData(DatePickerData dataPickerData)
    {
        // Date is nullable; a missing date falls back to the system time so the grid always has a
        // month to show.
        if (dataPickerData.Date == null)
            dataPickerData.Date = DateTime.Now;
        SetDateViews(dataPickerData);


        // Set Months
        _monthDropdown.ClearOptions();
        _monthDropdown.AddOptions(GetMonths());
        // Dropdown indices start at 0 and DateTime months at 1, so March is index 2. The no-notify
        // setter keeps this from redrawing through the change handler.
        _monthDropdown.SetValueWithoutNotify(dataPickerData.Date.Value.Month - 1);
        // These listeners are added again on every ApplyData call.
        _monthDropdown.onValueChanged.AddListener(OnYearDropDownChanged);
        
        // Assigning value, unlike SetValueWithoutNotify, raises onValueChanged, so both buttons
        // redraw through OnYearDropDownChanged.
        _nextYearButton.onClick.AddListener(() =>
        {
            _monthDropdown.value += 1;
        });
        _previousYearButton.onClick.AddListener(() =>
        {
            _monthDropdown.value -= 1;
        });
        
        
        
        _dateViews.Clear();
    }

    private void OnYearDropDownChanged(int newMonth)
    {
        if (_beginPickerData.Date != null)
        {
            var year = _beginPickerData.Date.Value.Year;
            // Keeps the day but clamps it to the new month. With 31 January 2024 and index 1
            // chosen, DaysInMonth(2024, 2) = 29, so the result is 29 February 2024.
            var day = Math.Min(_beginPickerData.Date.Value.Day, DateTime.DaysInMonth(year, newMonth + 1));
            // The chained assignment also writes the new date back into the current
            // _beginPickerData before SetDateViews replaces it with this object. The selected
            // dates carry over unchanged.
            var dateTimeData = new DatePickerData()
            {
                Date = _beginPickerData.Date = new DateTime(
                    year,
                    newMonth + 1,
                    day),
                SelectedDates = _beginPickerData.SelectedDates
            };
            SetDateViews(dateTimeData);
        }
    }

    private List<TMP_Dropdown.OptionData> GetMonths()
    {
        // Only the month part is formatted, so the fixed year does not matter; each pass after the
        // first steps one month on from January.
        var dateTime = new DateTime(2000, 1, 1);
        List<TMP_Dropdown.OptionData> dropDownData = new List<TMP_Dropdown.OptionData>(12);
        for (int i = 1; i < 13; i++)
        {
            if (i != 1)
                dateTime = dateTime.AddMonths(1);
            
            // Abbreviated month names use the tr-TR culture whatever the device culture is.
            dropDownData.Add(new TMP_Dropdown.OptionData()
            {
                text = dateTime.ToString("MMM", CultureInfo.CreateSpecificCulture("TR-tr"))
            });
        }

        return dropDownData;
    }

    private void SetDateViews(DatePickerData dataPickerData)
    {
        // Create Date Views 
        for (int i = 8; i < _dateViewTemplateContainer.childCount; i++)
        {
            // Children at index 0 to 7 are kept and every later child is destroyed; the cells
            // created below are appended after the kept ones.
            GameObject.Destroy(_dateViewTemplateContainer.GetChild(i).gameObject);
            _createdDateViewCount = 0;
        }

        _beginPickerData = dataPickerData;
        var pickerNowDate = dataPickerData.Date.Value;
        var dayInMonth = DateTime.DaysInMonth(pickerNowDate.Year, pickerNowDate.Month);

        // DayOfWeek counts from Sunday = 0, so this is also the number of leading cells taken from
        // the previous month.
        var firstDayOfWeek = (int)new DateTime(pickerNowDate.Year, pickerNowDate.Month, 1).DayOfWeek;

        // The grid always has 42 cells, six rows of seven. A 31-day month that starts on Wednesday
        // (3) gets 3 leading cells and 42 - 34 = 8 trailing ones.
        int extraDaysFromNextMonth = 42 - (firstDayOfWeek + dayInMonth);

        var previousDate = pickerNowDate.AddMonths(-1);
        var previousDateMonthLength = DateTime.DaysInMonth(previousDate.Year, previousDate.Month);

        // Create date Views Previous Month
        for (int i = 0; i < firstDayOfWeek; i++)
        {
            // Counts up to the last day of the previous month. With 3 leading cells and a 30-day
            // previous month this gives 28, 29 and 30.
            var day = i + 1 + (previousDateMonthLength - firstDayOfWeek);
            CreateDateView(new DateData()
            {
                Day = day,
                IsActive = false
            });
        }

        // Create date Views Current Month
        for (int i = 0; i < dayInMonth; i++)
        {
            var day = i + 1;
            var nowDateOfSystem = DateTime.Now;
            // A cell counts as today only when its day, the shown month and the shown year all
            // match the system clock.
            CreateDateView(new DateData()
            {
                Day = day,
                CurrentDay = nowDateOfSystem.Day == day && nowDateOfSystem.Month == pickerNowDate.Month && nowDateOfSystem.Year == pickerNowDate.Year,
                IsActive = true,
            });
        }

        // Create date Views Next Month
        for (int i = 0; i < extraDaysFromNextMonth; i++)
        {
            // Trailing cells always number from 1, the start of the next month.
            var day = i + 1;
            CreateDateView(new DateData()
            {
                Day = day,
                IsActive = false
            });
        }
    }

    /// <summary>
    /// Builds a DateData for a day in date's month, marks today by comparing with the system clock,
    /// and counts each call in _createdDateViewCount. new DateTime throws
    /// ArgumentOutOfRangeException if day does not exist in that month.
    /// </summary>
    public DateData GetDateData(int day, bool isActive, DateTime date, DateTime[] selectedDates)
    {
        var specificDate = new DateTime(date.Year, date.Month, day);
        var nowDateOfSystem = DateTime.Now;
        var dateData = new DateData(){Day = day, IsActive = isActive};
        dateData.CurrentDay = specificDate.Day == nowDateOfSystem.Day && specificDate.Month == nowDateOfSystem.Month && specificDate.Year == nowDateOfSystem.Year;
        _createdDateViewCount++;
        return dateData;
    }

    private DateView CreateDateView(DateData dateData)
    {
        var dateView = Object.Instantiate(_dateViewTemplate, _dateViewTemplateContainer);
        // Each cell gets a fresh event. The listener captures this view and this data, so a click
        // updates exactly the cell that was clicked.
        dateData.OnClicked = new UnityEvent();
        dateData.OnClicked.AddListener(() => OnDateClicked(dateView, dateData));
        dateView.ApplyData(dateData);
        // The clone is activated explicitly, so an inactive template still yields visible cells.
        dateView.gameObject.SetActive(true);
        return dateView;
    }

    private void OnDateClicked(DateView dateView, DateData dateData)
    {
        // The selection lives only on this DateData, and the cell is redrawn without rebinding its
        // button.
        dateData.Selected = !dateData.Selected;
        dateView.UpdateData(dateData);
    }
}
