/// <summary>
/// The Science icon tab; its sprites are loaded from Resources/Icons/Science.
/// </summary>
public class ScienceIconDrawer : IconNavigationDrawer
{
    public ScienceIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Science", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Science;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Science;
    }
}
