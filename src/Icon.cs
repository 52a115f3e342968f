/// <summary>
/// Three icon kinds, ContextMenu, Question and Load, numbered from zero.
/// </summary>
public enum Icon
{
    ContextMenu,
    Question,
    Load
}
