/// <summary>
/// The Buildings icon tab; its sprites are loaded from Resources/Icons/Buildings.
/// </summary>
public class BuildingsIconDrawer : IconNavigationDrawer
{
    public BuildingsIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Buildings", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Buildings;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Buildings;
    }
}
