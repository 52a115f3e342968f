/// <summary>
/// The Markers icon tab; its sprites are loaded from Resources/Icons/Markers.
/// </summary>
public class PinIconDrawer : IconNavigationDrawer
{
    public PinIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Markers", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Pin_;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Markers;
    }
}
