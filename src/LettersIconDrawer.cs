/// <summary>
/// The Letters icon tab; its sprites are loaded from Resources/Icons/Letters.
/// </summary>
public class LettersIconDrawer : IconNavigationDrawer
{
    public LettersIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Letters", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Letters;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Letters;
    }
}
