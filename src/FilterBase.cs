/*
 * Provides serializable filters that decide whether a raw string value falls inside a range and
 * render that range as a LANVETIA expression through LanvetiaFilterBuilder. The base type accepts
 * everything and reports no value, while DateFilter and NumberFilter keep an optional lower and
 * upper bound, and HasValue tells callers whether any bound is set. The setters refuse a bound
 * that would meet or cross the opposite one, and each successful set or clear persists the active
 * preset through Static.ActivePresent.Save(true).
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The base filter passes every value and produces an empty LANVETIA string.
/// </summary>
[Serializable]
public class FilterBase
{
    /// <summary>
    /// Passed as the field argument to LanvetiaFilterBuilder when the subclasses build their
    /// expressions.
    /// </summary>
    public string Name;
    /// <summary>
    /// Set by the subclass constructors so callers can tell the filter kind without a type check.
    /// </summary>
    public ValueType Type;

    public virtual bool HasValue()
    {
        return false;
    }

    public virtual bool CanValuePassFilter(string nonParsedValue)
    {
        return true;
    }

    public virtual string GetLanvetiaString()
    {
        return string.Empty;
    }
}
/// <summary>
/// Bounds a date value; a DateInfo bound counts as unset while its own HasValue() returns false.
/// </summary>
[Serializable]
public class DateFilter : FilterBase
{
    public DateInfo MinValue;
    public DateInfo MaxValue;

    public DateFilter()
    {
        Type = ValueType.Date;
    }

    public override bool HasValue()
    {
        return MaxValue.HasValue() || MinValue.HasValue();
    }

    /// <summary>
    /// Picks the expression by which bounds are set: both give Between, only the min gives &gt;=,
    /// anything else gives &lt;= with the max, so callers should check HasValue first because with
    /// no bounds the last branch still renders the unset max.
    /// </summary>
    public override string GetLanvetiaString()
    {
        if (MinValue.HasValue() && MaxValue.HasValue())
            return LanvetiaFilterBuilder.Between(Name, MinValue.GetLanvetiaString(), MaxValue.GetLanvetiaString());

        if (MinValue.HasValue())
            return LanvetiaFilterBuilder.Comparison(Name, LanvetiaOperator.GreaterThanOrEqual, MinValue.GetLanvetiaString());

        return LanvetiaFilterBuilder.Comparison(Name, LanvetiaOperator.SmallerThanOrEqual, MaxValue.GetLanvetiaString());
    }

    /// <summary>
    /// Anything that does not parse as a DateTime is rejected; a parsed value passes when inside
    /// the set bounds, and a value equal to a bound passes because only strict &lt; and &gt;
    /// reject.
    /// </summary>
    public override bool CanValuePassFilter(string rawValue)
    {
        DateTime value;
        // This TryParse overload reads the text with the current culture, so the accepted formats
        // depend on the machine's settings.
        if (DateTime.TryParse(rawValue, out value))
        {
            if (MinValue.HasValue() && value < MinValue.ToDateTime())
                return false;
            if (MaxValue.HasValue() && value > MaxValue.ToDateTime())
                return false;
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A min equal to or later than an existing max is refused, leaving the filter unchanged and
    /// skipping the save; with no max set, any min is accepted.
    /// </summary>
    public bool SetMin(DateInfo min)
    {
        if (MaxValue.HasValue() && MaxValue.ToDateTime() <= min.ToDateTime())
        {
            return false;
        }
        else
        {
            MinValue = min;
            Static.ActivePresent.Save(true);
            return true;
        }
    }
    /// <summary>
    /// Mirror of SetMin: a max equal to or earlier than an existing min is refused without saving.
    /// </summary>
    public bool SetMax(DateInfo max)
    {
        if (MinValue.HasValue() && MinValue.ToDateTime() >= max.ToDateTime())
        {
            return false;
        }
        else
        {
            MaxValue = max;
            Static.ActivePresent.Save(true);
            return true;
        }
    }

    public void ClearMax()
    {
        MaxValue = default;
        Static.ActivePresent.Save(true);
    }
    public void ClearMin()
    {
        MinValue = default;
        Static.ActivePresent.Save(true);
    }
    /// <summary>
    /// Each clear saves on its own, so a reset triggers two saves.
    /// </summary>
    public void Reset()
    {
        ClearMin();
        ClearMax();
    }
}
/// <summary>
/// Unlike the date bounds, numeric bounds mark their presence with UseMin and UseMax, so 0 is a
/// usable bound.
/// </summary>
[Serializable]
public class NumberFilter : FilterBase
{
    public bool UseMin;
    public bool UseMax;
    public double MinValue;
    public double MaxValue;

    public NumberFilter()
    {
        Type = ValueType.Number;
    }

    /// <summary>
    /// Values are written in invariant culture so the LANVETIA filter always uses a dot.
    /// </summary>
    public override string GetLanvetiaString()
    {
        // Same branch choice as the date filter; with both flags false this renders <= with
        // MaxValue, which is 0 after a clear.
        if (UseMin && UseMax)
            return LanvetiaFilterBuilder.Between(Name, MinValue.ToString(CultureInfo.InvariantCulture), MaxValue.ToString(CultureInfo.InvariantCulture));

        if (UseMin)
            return LanvetiaFilterBuilder.Comparison(Name, LanvetiaOperator.GreaterThanOrEqual, MinValue.ToString(CultureInfo.InvariantCulture));

        return LanvetiaFilterBuilder.Comparison(Name, LanvetiaOperator.SmallerThanOrEqual, MaxValue.ToString(CultureInfo.InvariantCulture));
    }
    public override bool CanValuePassFilter(string rawValue)
    {
        decimal value;
        // NumberStyles.Any with the invariant culture treats a comma as a group separator, so
        // "1,234.5" parses as 1234.5, and exponent forms such as "1e3" are accepted; text beyond
        // decimal's range fails to parse and is rejected.
        if (decimal.TryParse(rawValue, style: NumberStyles.Any, provider: CultureInfo.InvariantCulture, out value))
        {
            // Converted to double to compare with the double bounds; both bounds are inclusive.
            double doubleValue = (double)value;
            if (UseMin)
            {
                if (doubleValue < MinValue)
                    return false;
            }
            if (UseMax)
            {
                if (doubleValue > MaxValue)
                    return false;
            }
        }
        else
        {
            return false;
        }
        return true;
    }
    public override bool HasValue()
    {
        return UseMin || UseMax;
    }

    /// <summary>
    /// With UseMax set and MaxValue 5, SetMin(5) is refused because the bounds must differ; on
    /// success UseMin is switched on along with the value.
    /// </summary>
    public bool SetMin(double min)
    {
        if (UseMax && MaxValue <= min)
        {
            return false;
        }
        else
        {
            UseMin = true;
            MinValue = min;
            Static.ActivePresent.Save(true);
            return true;
        }
    }
    public bool SetMax(double max)
    {
        if (UseMin && MinValue >= max)
        {
            return false;
        }
        else
        {
            UseMax = true;
            MaxValue = max;
            Static.ActivePresent.Save(true);
            return true;
        }
    }

    /// <summary>
    /// Resetting both the value and the flag keeps HasValue and GetLanvetiaString consistent with a
    /// cleared bound.
    /// </summary>
    public void ClearMax()
    {
        MaxValue = default;
        UseMax = default;
        Static.ActivePresent.Save(true);
    }
    public void ClearMin()
    {
        MinValue = default;
        UseMin = default;
        Static.ActivePresent.Save(true);
    }
    public void Reset()
    {
        ClearMin();
        ClearMax();
    }
}
