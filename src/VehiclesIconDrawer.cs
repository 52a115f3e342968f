/// <summary>
/// The Vehicles icon tab; its sprites are loaded from Resources/Icons/Vehicles.
/// </summary>
public class VehiclesIconDrawer : IconNavigationDrawer
{
    public VehiclesIconDrawer(IconClickedDelegate onIconClicked) : base("Icons/Vehicles", onIconClicked)
    {
    }

    public override string GetTitle()
    {
        return STR.Transport;
    }

    public override IconCategory GetCategory()
    {
        return IconCategory.Vehicles;
    }
}
