/// <summary>
/// The Work icon tab; its sprites are loaded from Resources/Icons/Work.
/// </summary>
public class WorkIconDrawer : IconNavigationDrawer
{
    public WorkIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Work", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Work;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Work;
    }
}
