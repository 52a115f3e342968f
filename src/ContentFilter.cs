/// <summary>
/// Filter modes: none, or contains or does not contain any or all of the terms.
/// </summary>
public enum ContentFilter
{
    None,
    ContainsAny,
    ContainsAll,
    NotContainsAny,
    NotContainsAll
}
