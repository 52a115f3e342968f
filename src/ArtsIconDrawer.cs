/// <summary>
/// The Arts icon tab; its sprites are loaded from Resources/Icons/Arts.
/// </summary>
public class ArtsIconDrawer : IconNavigationDrawer
{
    public ArtsIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Arts", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Arts;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Arts;
    }
}
