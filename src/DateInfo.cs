using System;

/// <summary>
/// A calendar day that may be unset: the default value (all zero) means no date.
/// </summary>
[Serializable]
public struct DateInfo
{
    public int Year;
    public int Month;
    public int Day;

    public bool HasValue()
    {
        return Year != 0 || Month != 0 || Day != 0;
    }

    /// <summary>
    /// True when the three parts make a real day, e.g. 29.02 only in a leap year.
    /// </summary>
    public bool IsCorrect()
    {
        return Year >= 1 && Year <= 9999 && Month >= 1 && Month <= 12 && Day >= 1 && Day <= DateTime.DaysInMonth(Year, Month);
    }

    public DateTime ToDateTime()
    {
        return new DateTime(Year, Month, Day);
    }

    /// <summary>
    /// The quoted date literal of the LANVETIA filter, e.g. '2024-03-05'.
    /// </summary>
    public string GetLanvetiaString()
    {
        return string.Format("{0:0000}-{1:00}-{2:00}", Year, Month, Day).Quote();
    }

    /// <summary>
    /// The day as shown to the user (05.03.2024), or "-" when unset.
    /// </summary>
    public string ToUIString()
    {
        return HasValue() ? string.Format("{0:00}.{1:00}.{2:0000}", Day, Month, Year) : "-";
    }
}
