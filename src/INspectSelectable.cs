/// <summary>
/// Provides Select and Unselect calls for items that can be selected.
/// </summary>
public interface INspectSelectable
{
    void Select();
    void Unselect();
}
