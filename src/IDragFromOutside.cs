/// <summary>
/// Receives the paths of items dropped onto the implementer from outside.
/// </summary>
public interface IDragFromOutside
{
    void OnDropFromOutside(string [] paths);
}
