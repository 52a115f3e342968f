/// <summary>
/// The Health icon tab; its sprites are loaded from Resources/Icons/Health.
/// </summary>
public class HealthIconDrawer : IconNavigationDrawer
{
    public HealthIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Health", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Health;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Health;
    }
}
