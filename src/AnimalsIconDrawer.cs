/// <summary>
/// The Animals icon tab; its sprites are loaded from Resources/Icons/Animals.
/// </summary>
public class AnimalsIconDrawer : IconNavigationDrawer
{
    public AnimalsIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Animals", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Animals;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Animals;
    }
}
