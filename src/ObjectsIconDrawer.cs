/// <summary>
/// The Objects icon tab; its sprites are loaded from Resources/Icons/Objects.
/// </summary>
public class ObjectsIconDrawer : IconNavigationDrawer
{
    public ObjectsIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Objects", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Objects;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Objects;
    }
}
