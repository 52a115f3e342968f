/// <summary>
/// The Activities icon tab; its sprites are loaded from Resources/Icons/Activities.
/// </summary>
public class ActivitiesIconDrawer : IconNavigationDrawer
{
    public ActivitiesIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Activities", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Activities;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Activities;
    }
}
