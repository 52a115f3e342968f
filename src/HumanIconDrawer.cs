/// <summary>
/// The Humans icon tab; its sprites are loaded from Resources/Icons/Humans.
/// </summary>
public class HumanIconDrawer : IconNavigationDrawer
{
    public HumanIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Humans", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Humans;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Humans;
    }
}
