/// <summary>
/// Supplies a title and draws its menu onto a target using a creator.
/// </summary>
public interface INavigationMenuDrawer
{
    string GetTitle();
    void Draw(IInspectCreator creator, IInspectDrawTarget target);
}
