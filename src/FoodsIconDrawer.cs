/// <summary>
/// The Foods icon tab; its sprites are loaded from Resources/Icons/Foods.
/// </summary>
public class FoodsIconDrawer : IconNavigationDrawer
{
    public FoodsIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Foods", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Foods;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Foods;
    }
}
