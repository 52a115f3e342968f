/// <summary>
/// Gives an implementer focus and reports whether it currently has focus.
/// </summary>
public interface IFocusable
{
    void Focus();
    bool IsFocused();
}
