/// <summary>
/// Vertical container with no behavior beyond its base.
/// </summary>
public class InspectVerticalPanel : InspectContainer
{
}
