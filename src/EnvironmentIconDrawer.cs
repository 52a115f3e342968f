/// <summary>
/// The Environment icon tab; its sprites are loaded from Resources/Icons/Environment.
/// </summary>
public class EnvironmentIconDrawer : IconNavigationDrawer
{
    public EnvironmentIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Environment", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Environment;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Environment;
    }
}
