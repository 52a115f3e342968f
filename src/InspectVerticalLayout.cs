/// <summary>
/// Inherits all behaviour from InspectContainer unchanged and adds no members.
/// </summary>
public class InspectVerticalLayout : InspectContainer
{

}
