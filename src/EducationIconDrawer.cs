/// <summary>
/// The Education icon tab; its sprites are loaded from Resources/Icons/Education.
/// </summary>
public class EducationIconDrawer : IconNavigationDrawer
{
    public EducationIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Education", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Education;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Education;
    }
}
