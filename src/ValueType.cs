/// <summary>
/// Data value kinds: None, Date, Number and Text.
/// </summary>
public enum ValueType
{
    None,
    Date,
    Number,
    Text
}
