/// <summary>
/// The Shapes icon tab; its sprites are loaded from Resources/Icons/Shapes.
/// </summary>
public class ShapeIconDrawer : IconNavigationDrawer
{
    public ShapeIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Shapes", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Shapes;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Shapes;
    }
}
