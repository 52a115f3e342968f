/*
 * Serializable date picker state: an optional single date and an array of selected dates.
 */
using System;
[Serializable]
public struct DatePickerData
{
    public DateTime? Date;
    public DateTime[] SelectedDates;
}
