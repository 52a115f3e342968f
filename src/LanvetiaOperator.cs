public enum LanvetiaOperator
{
    /// <summary>
    /// Comparison operators for LANVETIA filters. Like and EqualToIgnoreCase compare text.
    /// </summary>
    EqualTo,
    GreaterThan,
    SmallerThan,
    GreaterThanOrEqual,
    SmallerThanOrEqual,
    Like,
    EqualToIgnoreCase
}
