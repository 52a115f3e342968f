/// <summary>
/// The Military icon tab; its sprites are loaded from Resources/Icons/Military.
/// </summary>
public class MilitaryIconDrawer : IconNavigationDrawer
{
    public MilitaryIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Military", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Military;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Military;
    }
}
