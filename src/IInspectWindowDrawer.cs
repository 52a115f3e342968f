/// <summary>
/// Provides Draw and Refresh entry points for an inspect window.
/// </summary>
public interface IInspectWindowDrawer
{
    void Draw();
    void Refresh();
}
