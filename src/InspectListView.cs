/// <summary>
/// Scroll view container with no behavior beyond its base.
/// </summary>
public class InspectListView : InspectScrollView
{
}
